// The menu's jobs, run from the start as a player would press them.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// activeSelf is the object's own flag, so a panel counts as shown even when a parent is
    /// inactive.
    /// </summary>
    static bool On(Component c) => c.gameObject.activeSelf;
    static GameSave Save => GameData.gameSave;
    /// <summary>
    /// minutes times TicksPerMinute is computed as long, so the result is UTC ticks that many
    /// minutes back, used to make a timer already expired.
    /// </summary>
    static long Ago(int minutes) => DateTime.UtcNow.Ticks - minutes * TimeSpan.TicksPerMinute;

    // a new player whose save the test shapes before the menu opens
    static MenuControl Menu(Action<GameSave> save)
    {
        Play.Fresh();
        GameData.Init();
        save(Save);
        return Play.Menu();
    }

    [Fact]
    public void OpeningTheGameMakesASaveAndShowsTheMainMenu()
    {
        Play.Fresh();
        MenuControl m = Play.Menu();
        Assert.Equal(new long[] { 10000, 50, 20 }, new long[] { Save.funds, Save.diamonds, Save.fuel });
        Assert.True(On(m.canvasMain));
        Assert.False(On(m.canvasHanger));
        // Funds are shown with thousands separators, and fuel is shown as current over the maximum
        // of 20.
        Assert.Equal(new[] { "10,000", "50", "20/20" }, new[] { m.textFund.text, m.textDiamond.text, m.textFuel.text });
        Assert.True(Save.isAds);
        foreach (var c in Save.campaignSave)
            Assert.Equal(new[] { 0, -1 }, c.missionState[..2]);
        Assert.Equal(new[] { 10, 20, 20 }, Array.ConvertAll(Save.campaignSave, c => c.missionState.Length));
        Assert.Equal(new[] { 1, 0 }, new[] { Save.planeSave[0].state, Save.planeSave[1].state });
        Assert.Equal(new[] { 1, 0, 0, 0, 0, 0 }, Save.sceneUnlock);
        Assert.Equal("Trainer T-1", m.textModel.text);   // MenuText loaded when the scene woke
    }

    [Fact]
    public void CampaignsShowTheirPercent()
    {
        // Five passed missions out of campaign 2's twenty give 5 / 20 = 25%, the second percent
        // text.
        MenuControl m = Menu(s => { for (int i = 0; i < 5; i++) s.campaignSave[1].missionState[i] = 1; });
        m.ButtonCampaigns();
        Play.Frames(1);
        Assert.True(On(m.canvasCampaign));
        Assert.Equal("Campaigns", m.textTitle.text);
        Assert.Equal(new[] { "0%", "25%", "0%" }, new[] { m.textPercent[0].text, m.textPercent[1].text, m.textPercent[2].text });
    }

    [Fact]
    public void MissionsGoLeftAndRightAndUnlockWithDiamonds()
    {
        Play.Fresh();
        MenuControl m = Play.Menu();
        m.ButtonCampaigns();
        m.ButtonCampaign(0);
        Play.Frames(1);
        Image[] images = m.menuMission.imageMissions;
        Assert.Equal("Campaign 1: Training", m.textTitle.text);
        // The sprite follows the mission state: open (0) shows spriteStates[1] and locked (−1)
        // shows spriteStates[0]. Campaign 1 has ten missions, so image slot 9 is shown and slot 10
        // is not.
        Assert.Same(m.menuMission.spriteStates[1], images[0].sprite);
        Assert.Same(m.menuMission.spriteStates[0], images[1].sprite);
        Assert.True(On(images[9]) && !On(images[10]));

        m.ButtonMissionR();
        Assert.Equal(1, m.missionID[0]);
        Assert.True(On(m.menuLocked) && !On(m.menuUnlocked));
        // Unlocking costs 10 diamonds: 50 becomes 40, the state goes from −1 to 0, and the slot
        // changes to the open sprite.
        Assert.Equal("10", m.textUnlockGold.text);
        m.ButtonUnlockMission();
        Assert.Equal(40, Save.diamonds);
        Assert.Equal(0, Save.campaignSave[0].missionState[1]);
        Assert.True(On(m.menuUnlocked) && !On(m.menuLocked));
        Assert.Same(m.menuMission.spriteStates[1], images[1].sprite);
        m.ButtonMissionL();
        Assert.Equal(0, m.missionID[0]);

        // 9 diamonds is one short of the price. After two steps right, mission 2 is selected;
        // trying to unlock it opens the Not Enough Diamonds dialog and changes neither its state
        // nor the diamonds.
        Save.diamonds = 9;
        m.ButtonMissionR();
        m.ButtonMissionR();
        m.ButtonUnlockMission();
        Assert.True(On(m.dialog) && On(m.buttonDialDiam));
        Assert.Equal("Not Enough Diamonds", m.dialogTitle.text);
        Assert.Equal(-1, Save.campaignSave[0].missionState[2]);
        Assert.Equal(9, Save.diamonds);
    }

    [Fact]
    public void SurvivalAndFreeFlightMapsWithTheirSky()
    {
        Play.Fresh();
        PlayerPrefs.SetInt("MapID", 5);   // the last map played: its scroll sits at the end
        MenuControl m = Play.Menu();
        m.ButtonSurvival(10);
        Play.Frames(30);
        Assert.True(On(m.canvasScene));
        // Game mode 10 is titled Survival and mode 20 Free Flight. The map comes from the stored
        // MapID. A new save unlocks only scene 0, so map 5 shows the locked panel and picsLocked,
        // while slot 0 shows its own picture.
        Assert.Equal(new object[] { "Survival", 10, 5 }, new object[] { m.textTitle.text, m.gameMode, m.mapID });
        Assert.True(On(m.panelSceneLocked) && !On(m.panelSceneUnlocked));
        Assert.Same(m.picsScene[0], m.imageScene[0].sprite);
        Assert.Same(m.picsLocked, m.imageScene[5].sprite);

        m.scrollScene.velocity = new Vector2(600, 0);   // a swipe to the right: the map before
        Play.Frames(1);
        m.scrollScene.velocity = Vector2.zero;
        Play.Frames(1);
        // The swipe moves the selection from map 5 to map 4.
        Assert.Equal(4, m.mapID);
        m.ToggleSky(2);
        m.ButtonBack();
        m.ButtonSurvival(20);
        // Going back and entering Free Flight keeps the map and the sky chosen in Survival.
        Assert.Equal(new object[] { "Free Flight", 20, 4, 2 }, new object[] { m.textTitle.text, m.gameMode, m.mapID, m.skyID });
        Assert.True(m.toggleSky[2].isOn);

        // Map 0 is the only one a new save unlocks, so UpdateMap switches to the unlocked panel.
        m.mapID = 0;
        m.UpdateMap();
        Assert.True(On(m.panelSceneUnlocked) && !On(m.panelSceneLocked));
    }

    [Fact]
    public void HangarBuysAPlaneWithFundsAndFinishesIt()
    {
        Play.Fresh();
        MenuControl m = Play.Menu();
        m.ButtonHanger();
        m.ButtonRight();
        // One step right reaches plane 2, whose price of 20,000 is more than the 10,000 a new save
        // holds. Pressing buy therefore offers the funds button instead of buy.
        Assert.Equal(new object[] { 4, 2, "Fighter F-3", "20,000" }, new object[] { m.menuID, m.planeID, m.textModel.text, m.textBPrice[0].text });
        Assert.True(On(m.panelBuy));
        m.ButtonBuyPlane();
        Assert.True(On(m.dialog) && On(m.buttonDialFund) && !On(m.buttonDialBuy));
        m.ButtonBack();

        // With 30,000 funds the purchase leaves 10,000 and puts the plane in state 2 on a clock
        // under 30 minutes. Finishing it now costs 6 diamonds, so 50 becomes 44 and the state
        // becomes 1.
        Save.funds = 30000;
        m.ButtonBuyPlane();
        Assert.True(On(m.buttonDialBuy));
        m.ButtonDialBuy();
        Assert.Equal(10000, Save.funds);
        Assert.Equal(2, Save.planeSave[2].state);
        Assert.True(On(m.panelFinish) && !On(m.panelBuy) && !On(m.dialog));
        Assert.StartsWith("Ready in 00:29:", m.textFinishTime.text);
        Assert.Equal(6, m.finishBD);
        m.ButtonBuyFin();
        Assert.Equal(1, Save.planeSave[2].state);
        Assert.Equal(44, Save.diamonds);
        Assert.True(On(m.panelUpgrade) && !On(m.panelFinish));

        m.ButtonRight();
        Save.funds = 50000;
        m.ButtonBuyPlane();
        m.ButtonDialBuy();
        // Moving the finish time a minute into the past lets the menu's frames complete the plane:
        // state 1 and an empty timer text.
        Save.planeSave[4].finishTime = Ago(1);   // its clock runs out
        Play.Frames(30);
        Assert.Equal(1, Save.planeSave[4].state);
        Assert.Equal("", m.textFinishTime.text);
        Assert.Same(m.dotSprite[2], m.dots[2].sprite);
    }

    [Fact]
    public void UpgradesWithFundsOnAClockWithDiamondsAndFinishedWithDiamonds()
    {
        Play.Fresh();
        MenuControl m = Play.Menu();
        PlaneSave plane = Save.planeSave[0];
        m.ButtonHanger();
        m.ButtonUpgrade();
        // Upgrade 0 costs 1,000 funds, so 10,000 becomes 9,000, and it moves to state 2 on a clock
        // under ten minutes. Once that clock has run out the menu's frames raise it to stage 1 of
        // 5 and reset the state to 0.
        Assert.Equal(42, m.menuID);
        Assert.True(On(m.menuUpgrade) && On(m.buttonUpgradeBuy[0]));
        Assert.Equal("1,000", m.textUPrice[0].text);

        m.ButtonBuyUpgrade(0);
        Assert.Equal(9000, Save.funds);
        Assert.Equal(2, plane.upgradeState[0]);
        Assert.True(On(m.buttonUpgradeFin[0]) && !On(m.buttonUpgradeBuy[0]));
        Assert.StartsWith("Upgrading 00:09:", m.textUTime[0].text);
        plane.upgradeTime[0] = Ago(1);
        Play.Frames(30);
        Assert.Equal(new[] { 1, 0 }, new[] { plane.upgradeStage[0], plane.upgradeState[0] });
        Assert.Equal("1<size=30>/ 5</size>", m.textSpecStages[0].text);

        m.ButtonBuyUpgrade(0);         // 20 minutes: 5 diamonds, while upgrade 1 takes 10: 4
        m.ButtonBuyUpgrade(1);
        Assert.Equal(new long[] { 5, 4 }, m.finishUD[..2]);
        m.ButtonUpgradeFin(0);
        // Finishing upgrade 0 early costs 5 diamonds (50 to 45), then upgrade 1 costs 4 (45 to
        // 41).
        Assert.Equal(45, Save.diamonds);
        m.ButtonUpgradeFin(1);
        Assert.Equal(new[] { 1, 0 }, new[] { plane.upgradeStage[1], plane.upgradeState[1] });
        Assert.Equal(41, Save.diamonds);

        plane.upgradeStage[2] = 4;   // the last stage costs diamonds
        m.ButtonSpecs();
        Assert.True(On(m.buttonUpgradeBuyGold[2]) && !On(m.buttonUpgradeBuy[2]));
        // The diamond-priced last stage costs 10, so 41 becomes 31. The 8 is the stages now done:
        // two on upgrade 0, one on upgrade 1 and five on upgrade 2.
        m.ButtonBuyUpgradeGold(2);
        Assert.Equal(5, plane.upgradeStage[2]);
        Assert.Equal(31, Save.diamonds);
        Assert.Equal("8/20", m.textUFinished[0].text);
    }

    [Fact]
    public void FuelComesBackOnItsClockAndRefillsForFiveDiamonds()
    {
        Play.Fresh();
        MenuControl m = Play.Menu();
        m.ButtonFuel();
        // A full tank of 20 shows only the full-tank button.
        Assert.True(On(m.dialog) && On(m.buttonDialFuelFull) && !On(m.buttonDialFuel));
        Assert.Equal("Your fuel tank is full.", m.dialogDesc.text);
        m.ButtonBack();

        Save.fuel = 10;
        Save.fuelTime = Ago(25);   // one came at the time, two more in the 25 minutes since
        Play.Frames(30);
        Assert.Equal(13, Save.fuel);
        // A unit arriving at the time and two more in 25 minutes means one unit every ten minutes.
        // The next is then due at 30 minutes, so it falls 4 to 5 minutes from now.
        Assert.InRange(Save.fuelTime - DateTime.UtcNow.Ticks, 4 * TimeSpan.TicksPerMinute, 5 * TimeSpan.TicksPerMinute);
        m.ButtonFuel();
        Assert.True(On(m.buttonDialFuel) && On(m.textTime) && !On(m.buttonDialFuelFull));
        m.ButtonRefill();
        // A refill always tops the tank up to 20 for 5 diamonds, so 50 becomes 45.
        Assert.Equal(20, Save.fuel);
        Assert.Equal(45, Save.diamonds);
        Assert.True(On(m.buttonDialFuelFull) && !On(m.buttonDialFuel));

        Save.fuel = 3;
        Save.diamonds = 4;
        m.ButtonRefill();
        // With 4 diamonds, less than the 5 needed, the refill points to buying diamonds and leaves
        // fuel at 3.
        Assert.True(On(m.buttonDialDiam));
        Assert.Equal(3, Save.fuel);
    }

    [Fact]
    public void StartingAMissionChecksPowerAndFuelAndLoadsTheMission()
    {
        MenuControl m = Menu(s => s.campaignSave[1].missionState[3] = 0);
        m.ButtonCampaigns();
        m.ButtonCampaign(1);
        m.missionID[1] = 3;   // requires 26 power: the trainer has 25
        m.ButtonMission();
        m.ButtonStart();
        Assert.Equal("Plane Too Weak", m.dialogTitle.text);
        Assert.True(On(m.buttonDialOK));
        m.ButtonBack();
        m.ButtonBack();
        // Three steps left go from mission 3 back to mission 0, which the trainer can fly; it
        // needs 3 fuel, so 2 is refused.
        m.ButtonMissionL();
        m.ButtonMissionL();
        m.ButtonMissionL();
        m.ButtonMission();
        Save.fuel = 2;
        m.ButtonStart();
        Assert.Equal("You need 3 fuel to start this mission.", m.dialogDesc.text);
        Assert.True(On(m.buttonDialFuel));
        Assert.Equal(2, Save.fuel);
        m.ButtonBack();

        Save.fuel = 20;
        m.ButtonStart();
        // The start takes 3 fuel (20 to 17), counts the start, and records the mode, mission,
        // plane and replay flag in PlayerPrefs for the mission scene.
        Assert.Equal(17, Save.fuel);
        Assert.Equal(1, Save.missionStarts);
        Assert.Equal(new[] { 1, 0, 0, 0 }, new[] { PlayerPrefs.GetInt("GameMode"), PlayerPrefs.GetInt("MissionID1"), PlayerPrefs.GetInt("PlaneID"), PlayerPrefs.GetInt("Replay") });
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("playerSpec0"));
        Assert.Equal(44, new FileInfo(Application.persistentDataPath + "/Mission.dat").Length);
        Play.Frames(60);
        // By frame 60 the splash shows the first tip and the stored tip index has moved to 1.
        Assert.True(On(m.splashImage));
        Assert.Equal(m.menuText.tips[0], m.textTips.text);
        Assert.Equal(1, PlayerPrefs.GetInt("tips_i"));
        Play.Frames(299);
        // After 60 + 299 = 359 frames the fade counter is 359 and the scene is still 1. On frame
        // 360 scene 2 is loaded and the fade direction returns to 0.
        Assert.Equal(new[] { 1, 359, 1 }, new[] { m.fadeDir, m.fadeCount, Host.scene });
        Play.Frames(1);
        Assert.Equal(new[] { 0, 360, 2 }, new[] { m.fadeDir, m.fadeCount, Host.scene });
    }

    [Fact]
    public void SettingsAreKeptAfterBack()
    {
        Play.Fresh();
        MenuControl m = Play.Menu();
        m.ButtonSettings();
        Assert.True(On(m.canvasSetting) && m.toggleSettings[0].isOn);
        m.ToggleTouch(true);
        m.ToggleInvertY(true);
        m.barVolume.value = 0.25f;
        m.BarVolume();
        m.ToggleIGM(true);
        m.ToggleRPM(false);
        m.ButtonBack();
        Assert.True(On(m.canvasMain));

        // A second Play.Menu builds a new menu, so these values must come from the kept settings.
        // ToggleTouch(true) shows up as control mode 1, and the 0.25 volume is also set on the
        // menu music.
        m = Play.Menu();
        Assert.Equal(1, m.controlMode);
        Assert.True(m.toggleCMode[1].isOn && m.toggleInvertY.isOn && m.toggleIGM.isOn && !m.toggleRPM.isOn);
        Assert.Equal(0.25f, m.barVolume.value);
        Assert.Equal(0.25f, m.menu_music.volume);
    }

    [Fact]
    public void StatsListTheSave()
    {
        MenuControl m = Menu(s => { s.totalPlayTime = 3725; s.missionCompletes = 4; s.planeKills = 12; s.totalFundsSpent = 20000; });
        m.ButtonStats();
        Assert.True(On(m.canvasStats) && !On(m.canvasMain));
        Assert.Equal("Stats", m.textTitle.text);
        string[] lines = m.textStats.text.Split('\n');
        Assert.Equal(new[] { "0.0%", "01:02:05", "0.0 千米", "4", "0", "0", "12" }, lines[..7]);
        Assert.Equal("G20,000", lines[16]);
    }

    [Fact]
    public void AchievementsAndLeaderboardsShowAfterSigningIn()
    {
        Play.Fresh();
        MenuControl m = Play.Menu();
        // Play.Shown collects what the three presses displayed. After them the local user must be
        // signed in and both the achievements and leaderboards views must have been shown.
        string shown = Play.Shown(() => { m.ButtonAchievement(); m.ButtonAchievement(); m.ButtonLeaderboard(); });
        Assert.True(Social.localUser.authenticated);
        Assert.Contains("[achievements]", shown);
        Assert.Contains("[leaderboards]", shown);
    }

    [Fact]
    public void BackWalksUpTheMenusAndFromTheMainMenuExits()
    {
        Play.Fresh();
        MenuControl m = Play.Menu();
        m.ButtonCampaigns();
        m.ButtonCampaign(2);
        m.ButtonMission();
        m.ButtonUpgrade();
        var seen = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 4; i++)
        {
            Input.keysUp.Add(KeyCode.Escape);   // Android's back
            Play.Frames(1);
            seen.Add(m.menuID + " " + m.textTitle.text);
        }
        // Each Escape climbs one level: hangar upgrade (11), campaign 3's missions (10), campaigns
        // (1), then the main menu (0) with an empty title.
        Assert.Equal(new[] { "11 Hangar", "10 Campaign 3: Counterattack", "1 Campaigns", "0 " }, seen);
        Assert.True(On(m.canvasMain) && !On(m.canvasCampaign));
        try
        {
            // On the main menu Back opens an Exit Game dialog. The finally block puts Host.quit
            // back to false for the tests that follow.
            m.ButtonBack();
            Assert.Equal("Exit Game", m.dialogTitle.text);
            Assert.True(On(m.canvasMain));
        }
        finally { Host.quit = false; }
    }

    [Fact]
    public void RateOpensTheStorePageAndGoesOnToTheNextMission()
    {
        Play.Fresh();
        GameData.Init();
        // Missions 0 to 4 of campaign 2 are passed and mission 5 is open, so returning from a
        // passed mission 4 leads to the rate dialog (reward state 6). Pressing rate closes the
        // dialog, and after the sequence ends mission 5 is selected.
        for (int i = 0; i < 5; i++) Save.campaignSave[1].missionState[i] = 1;
        Save.campaignSave[1].missionState[5] = 0;
        PlayerPrefs.SetInt("MissionPassed", 1);
        PlayerPrefs.SetInt("MenuID", 10);
        PlayerPrefs.SetInt("GameMode", 1);
        PlayerPrefs.SetInt("MissionID1", 4);
        MenuControl m = Play.Menu();
        Play.Frames(80);
        Assert.Equal(6, m.rewardState);
        Assert.True(On(m.dialog) && On(m.buttonDialRate));
        Assert.Contains("market://details?id=com.example.flightgame", Play.Shown(m.ButtonRate));
        Assert.False(On(m.dialog));
        Play.Frames(80);
        Assert.Equal(0, m.rewardState);
        Assert.Equal(5, m.missionID[1]);
    }

    [Fact]
    public void AWonMissionRewardsDiamondsThenUnlocksTheMapThenShowsTheCampaigns()
    {
        Play.Fresh();
        GameData.Init();
        // All ten missions of campaign 1 are passed and the menu opens after winning mission 9.
        // The reward state starts at 1, the completed image appears by frame 46, and by frame 77
        // the reward dialog shows 100% and 20 diamonds. That brings 50 to 70 and clears
        // MissionPassed.
        for (int i = 0; i < 10; i++) Save.campaignSave[0].missionState[i] = 1;
        Save.sceneUnlock[1] = 1;   // the mission scene opened it with the win
        PlayerPrefs.SetInt("MissionPassed", 1);
        PlayerPrefs.SetInt("MenuID", 10);
        PlayerPrefs.SetInt("MissionID0", 9);
        MenuControl m = Play.Menu();
        Assert.Equal(1, m.rewardState);
        Assert.False(On(m.imageCompleted));
        Play.Frames(46);
        Assert.True(On(m.imageCompleted));
        Play.Frames(31);
        Assert.Equal("Campaign Reward", m.dialogTitle.text);
        Assert.Equal(new[] { "100% completed", "20" }, new[] { m.textRewardPercent.text, m.textRewardGold.text });
        Assert.True(On(m.buttonDialReward));
        Assert.Equal(70, Save.diamonds);
        Assert.Equal(0, PlayerPrefs.GetInt("MissionPassed"));

        m.ButtonCancel();
        Play.Frames(1);
        // Closing the reward shows the map that sceneUnlock[1] opened. Back then ends the sequence
        // on the campaigns menu (1).
        Assert.Equal("New Map Unlocked!", m.dialogTitle.text);
        Assert.True(On(m.dialog) && On(m.buttonDialUnlock));
        Assert.Same(m.picsScene[1], m.imageSceneUnlocked.sprite);
        m.ButtonBack();
        Play.Frames(80);
        Assert.Equal(0, m.rewardState);
        Assert.Equal(1, m.menuID);
        Assert.True(On(m.canvasCampaign));
    }
}
