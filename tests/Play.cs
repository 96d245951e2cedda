// The tests' fixture: the example's scenes on the engine stand-in, a new player each time.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The scenes are set up once, before any helper runs; the tests share global state, so parallel
/// runs are turned off.
/// </summary>
public static class Play
{
    static Play() { Scenes.Setup(); }

    // a new player: an empty data folder, no save loaded, the clock running
    public static void Fresh()
    {
        // Each test gets its own new folder, so no save file from an earlier test is found.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "fg-tests", Guid.NewGuid().ToString("N"));
        // Clearing the save keeps the next scene from reusing the previous test's save in memory.
        GameData.gameSave = null;
        Time.timeScale = 1;
        Application.systemLanguage = SystemLanguage.English;
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Host.Frame();
    }

    // loads the menu scene as the game starts, and runs its first frame
    public static MenuControl Menu()
    {
        SceneManager.LoadScene(1);
        Host.Frame();
        return (MenuControl)Object.FindObjectOfType(typeof(MenuControl));
    }

    // runs the frames of the fade until the mission scene has loaded, and its first frame
    public static GameControl Scene2()
    {
        // The fade gets at most 400 frames; if scene 2 never loads, whatever GameControl exists is
        // returned, possibly null.
        for (int i = 0; i < 400 && Host.scene != 2; i++) Host.Frame();
        Host.Frame();
        return (GameControl)Object.FindObjectOfType(typeof(GameControl));
    }

    // a campaign's mission started from the menu as the player does: campaigns, the campaign, the mission, start
    public static GameControl Mission(int campaign, int mission)
    {
        MenuControl menu = Menu();
        // The mission state is set to 0 before the menu reads it, whatever earlier tests did.
        GameData.gameSave.campaignSave[campaign].missionState[mission] = 0;
        menu.ButtonCampaigns();
        menu.ButtonCampaign(campaign);
        // The mission is selected by writing it directly rather than by browsing to it.
        menu.missionID[campaign] = mission;
        menu.ButtonMission();
        menu.ButtonStart();
        return Scene2();
    }

    // what the game and the channel's stand-in print while act runs
    public static string Shown(Action act)
    {
        TextWriter old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        // Console output is restored even when act throws.
        try { act(); } finally { Console.SetOut(old); }
        return log.ToString();
    }

    // runs with the missions' placeholders changed as the test needs them
    public static void WithMissions(Action<Mission> change, Action run)
    {
        var loader = Host.ResourceLoader;
        // Every prefab loaded while run executes passes through change first; the original loader
        // comes back even if run throws.
        Host.ResourceLoader = path =>
        {
            var prefab = (GameObject)loader(path);
            change(prefab.GetComponent<Mission>());
            return Host.MarkAsset(prefab);
        };
        try { run(); }
        finally { Host.ResourceLoader = loader; }
    }

    public static void Until(Func<bool> done, int max = 3000)
    {
        // This returns after max frames without failing; the caller's next assert reports the
        // timeout.
        for (int i = 0; i < max && !done(); i++) Host.Frame();
    }
}
