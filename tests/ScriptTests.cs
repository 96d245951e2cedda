using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScriptTests
{
    static TextAsset Asset(string text) => new TextAsset(text);

    [Fact]
    public void GameTextPicksTheLanguageAndFindsTheMissionText()
    {
        Play.Fresh();
        var text = new GameObject("text").AddComponent<GameText>();
        // The arrays are indexed by language: English at 0 and Chinese at 1. The two null slots
        // cover languages that have no static text.
        text.txtStatic = new[] { Asset("Start\nQuit"), Asset("开始\n退出"), null, null };
        text.txtDynamic = new[] { Asset("Fuel\\nfull\nWave"), Asset("燃料\\n满\n波"), Asset("燃料"), null };
        text.uiTexts = new[] { new GameObject("a").AddComponent<Text>(), new GameObject("b").AddComponent<Text>() };
        TextAsset en = Asset("en"), zh = Asset("zh"), other = Asset("other");
        // Each language lists its mission texts in the same order. The assertions below expect
        // FindText to look its argument up in the English list and return the entry at the same
        // position for the current language. So zh, absent from the English list, gives null.
        text.missionLangs = new[] { new MissionLangugage { missionTexts = new[] { other, en } }, new MissionLangugage { missionTexts = new[] { other, zh } } };

        Application.systemLanguage = SystemLanguage.ChineseSimplified;
        text.Init();
        Assert.Equal(1, text.lang_i);
        Assert.Equal("退出", text.uiTexts[1].text);
        Assert.Equal(new[] { "燃料\n满", "波" }, text.tarrDynamic);
        Assert.Same(zh, text.FindText(en));
        Assert.Null(text.FindText(zh));

        Application.systemLanguage = SystemLanguage.Japanese;
        text.Init();
        // Japanese falls to index 2, where the static slot is null but a dynamic asset exists.
        Assert.Equal(2, text.lang_i);
        Assert.Equal(new[] { "燃料" }, text.tarrDynamic);
        Assert.Equal("退出", text.uiTexts[1].text);   // no Japanese static texts: the last ones stay

        Application.systemLanguage = SystemLanguage.English;
        text.Init();
        Assert.Equal(0, text.lang_i);
        Assert.Equal("Quit", text.uiTexts[1].text);
        Assert.Same(en, text.FindText(en));
    }

    [Fact]
    public void MissionInitSpreadsItsTextOverTheObjectives()
    {
        var mission = new GameObject("mission").AddComponent<Mission>();
        mission.objectives = new[] { new Objective { msgs = new string[2] }, new Objective { msgs = new string[0] } };
        mission.texts = Asset("Reach the base\nClimb\nTurn left\nShoot down all\nThe base fell");
        mission.Init();
        Assert.Equal("Reach the base", mission.objectives[0].texts);
        Assert.Equal(new[] { "Climb", "Turn left" }, mission.objectives[0].msgs);
        Assert.Equal("Shoot down all", mission.objectives[1].texts);
        Assert.Equal("The base fell", mission.failText);

        mission.failText = "kept";
        // The trailing newline leaves an empty fifth line, and the assertion expects an empty line
        // not to overwrite failText.
        mission.texts = Asset("a\nb\nc\nd\n");
        mission.Init();
        Assert.Equal("kept", mission.failText);
    }

    [Fact]
    public void TouchStickFollowsATouchInsideItsAreaAndReturnsWhenReleased()
    {
        Play.Fresh();
        var go = new GameObject("stick", typeof(RectTransform));
        // The object stays inactive until the nub is set, so the stick's start-up code, which
        // Unity defers for inactive objects, already finds its nub.
        go.SetActive(false);
        var rt = go.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(200, 200);
        rt.position = new Vector3(300, 300, 0);
        var stick = go.AddComponent<TouchStick>();
        stick.nub = new GameObject("nub", typeof(RectTransform)).GetComponent<RectTransform>();
        go.SetActive(true);

        // The offset from the centre is (20, -40). The expected values fit a division by 0.91 ×
        // 200 = 182, giving about 0.11 and -0.22, with the nub placed at the raw offset.
        Input.touches.Add(new Touch { position = new Vector2(320, 260) });
        Play.Frames(1);
        Assert.Equal(0.11f, stick.joystick.x, 3);
        Assert.Equal(-0.22f, stick.joystick.y, 3);
        Assert.Equal(0.91f * 200 * 0.11f, stick.nub.localPosition.x, 2);

        // An offset of 150 would give about 0.82.
        Input.touches.Add(new Touch { position = new Vector2(450, 300) });
        Play.Frames(1);
        Assert.Equal(0.41f, stick.joystick.x, 3);   // clamped

        Play.Frames(1);                               // released
        // A frame with no touch added counts as a release, and the value decays by 0.9 per frame.
        Assert.Equal(0.41f * 0.9f, stick.joystick.x, 3);

        Input.touches.Add(new Touch { position = new Vector2(600, 300) });   // outside its area
        Play.Frames(1);
        Assert.Equal(0.41f * 0.81f, stick.joystick.x, 3);
        Object.Destroy(go);
    }
}
