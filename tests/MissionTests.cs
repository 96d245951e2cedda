/*
 * Plays missions frame by frame through the menu and the mission scene: plane, sky and spec
 * choice, winning, stalling, landing, gear, pause and abort, retry with fuel, weapons, camera and
 * free flight. Each test starts from Play.Fresh(), gets a GameControl through the menu or
 * Play.Mission, and advances with Play.Frames or Play.Until. The tests read gameState as 2 while
 * flying, 3 won, 4 lost and 10 paused. Play.WithMissions edits the mission objects before
 * Play.Mission loads them.
 */
using UnityEngine;
using Xunit;

public class MissionTests
{
    [Fact]
    public void AMissionLoadsWithTheChosenPlaneSkyAndSpecs()
    {
        Play.Fresh();
        MenuControl menu = Play.Menu();
        // Plane 2 is made owned with its third upgrade at stage 3 before the start. One step right
        // in the scene menu then selects it.
        GameData.gameSave.planeSave[2].state = 1;
        GameData.gameSave.planeSave[2].upgradeStage[2] = 3;
        menu.ButtonSurvival(10);
        menu.ToggleSky(2);
        menu.ButtonScene(1);
        menu.ButtonRight();
        menu.ButtonStart();
        GameControl game = Play.Scene2();

        Assert.Equal("Plane2(Clone)", game.player.name);
        Assert.Equal(game.skies[2].fogColor, RenderSettings.fogColor);
        // The expected armour is the plane's base spec plus three stages of its per-stage gain.
        // Health is 100 + 300 × armour, and the plane starts at full health.
        float armour = GameData.planeData[2].spec[2] + 3 * GameData.planeData[2].plus[2];
        Assert.Equal(armour, game.playerSpec[2], 4);
        Assert.Equal(100 + 300 * armour, game.player.fullblood, 2);
        Assert.Equal(game.player.fullblood, game.player.blood);
        Assert.Equal(0, game.player.sec_weapon);
    }

    [Fact]
    public void FlyingToTheWaypointWinsTheMission()
    {
        Play.Fresh();
        GameControl game = Play.Mission(0, 9);
        long funds = GameData.gameSave.funds;
        Play.Until(() => game.gameState == 3);

        Assert.Equal(3, game.gameState);
        Assert.True(game.canvasResult.gameObject.activeSelf);
        MissionData data = GameData.campaignData[0].missionData[9];
        // The bonus is bonusMul × rewardFund truncated to a whole number; for example 0.5 × 300
        // adds 150, so funds rise by 450.
        long bonus = (long)(data.bonusMul * data.rewardFund);
        Assert.Equal(funds + data.rewardFund + bonus, GameData.gameSave.funds);
        Assert.Equal(1, GameData.gameSave.campaignSave[0].missionState[9]);
        // Winning campaign 1's last mission also unlocks scene 1 and sets MissionPassed for the
        // menu to read. The LoadGame that follows shows the win was saved.
        Assert.Equal(1, GameData.gameSave.sceneUnlock[1]);
        Assert.Equal(1, PlayerPrefs.GetInt("MissionPassed"));
        Assert.Equal(1, GameData.gameSave.missionCompletes);
        GameData.LoadGame();
        Assert.Equal(1, GameData.gameSave.campaignSave[0].missionState[9]);

        Social.localUser.Authenticate(success => { });   // signed in, as the achievements button does
        game.UIFinish();
        Assert.Contains("ACHIEVEMENT_ID_MISSIONS_1", Social.achievements.Keys);
        Assert.True(Social.scores["LEADERBOARD_ID_MISSIONS"] >= 1);
        MenuControl menu = (MenuControl)Object.FindObjectOfType(typeof(MenuControl));
        Play.Frames(2);
        menu = (MenuControl)Object.FindObjectOfType(typeof(MenuControl));
        // The menu returns on the mission menu (10) with its reward sequence running. The test
        // waits up to 600 frames for it to end or open a dialog, by which time the completed image
        // is shown.
        Assert.Equal(10, menu.menuID);
        Assert.True(menu.rewardState > 0);
        Play.Until(() => menu.rewardState == 0 || menu.dialog.gameObject.activeSelf, 600);
        Assert.True(menu.imageCompleted.gameObject.activeSelf);
    }

    [Fact]
    public void PassingAMissionOpensTheNext()
    {
        Play.Fresh();
        GameControl game = Play.Mission(0, 0);
        Play.Until(() => game.gameState == 3);
        // Passing mission 0 opens mission 1 but leaves scene 1 locked, unlike the win on mission
        // 9.
        Assert.Equal(0, GameData.gameSave.campaignSave[0].missionState[1]);
        Assert.Equal(0, GameData.gameSave.sceneUnlock[1]);
    }

    [Fact]
    public void TiltingTheNoseUpFromTheCalibratedHoldClimbsAndWithInvertYDescends()
    {
        foreach (bool invert in new[] { false, true })
        {
            Play.Fresh();
            MenuControl menu = Play.Menu();
            menu.ButtonSettings();
            menu.ToggleInvertY(invert);
            menu.ButtonBack();
            GameControl game = Play.Mission(0, 0);
            try
            {
                Input.acceleration = new Vector3(0, -0.5f, -0.866f);   // the phone held at 60 degrees
                game.PauseGame();
                // Calibrating while paused makes the current tilt the level hold.
                game.UICalibrate();
                float before = game.player.transform.position.y;
                Play.Frames(30);
                Assert.InRange(game.player.transform.position.y - before, -1, 1);   // held as calibrated, it flies level
                Input.acceleration = new Vector3(0, -0.643f, -0.766f);   // tilted 10 degrees towards the player: nose up
                Play.Frames(60);
                // With InvertY the same tilt must give a descent of more than 10 units instead of
                // a climb.
                Assert.Equal(!invert, game.player.transform.position.y > before + 10);
                Assert.Equal(invert, game.player.transform.position.y < before - 10);
            }
            finally { Input.acceleration = new Vector3(0, -0.7071f, -0.7071f); }
        }
    }

    [Fact]
    public void WithoutThrottleItStallsAndCrashes()
    {
        Play.Fresh();
        GameControl game = Play.Mission(0, 0);
        // With no throttle the plane slows below 60 knots, and five frames later the stall warning
        // must be shown. It then crashes to state 4 with reason text 0, and both the fail and
        // death counters reach 1.
        game.ui_throttle.value = 0;
        Play.Until(() => game.player.knots < 60);
        Play.Frames(5);
        Assert.True(game.ui_stall.gameObject.activeSelf);
        Play.Until(() => game.gameState == 4);

        Assert.True(game.player.isDead);
        Assert.True(game.canvasDead.gameObject.activeSelf);
        Assert.Equal(game.gameText.tarrDynamic[0], game.ui_reason.text);
        Assert.Equal(1, GameData.gameSave.missionFails);
        Assert.Equal(1, GameData.gameSave.totalDeath);
    }

    [Fact]
    public void OnItsGearItLandsAndRollsToAStopWithTheGearUpItCrashes()
    {
        foreach (int gear in new[] { 0, 1 })
        {
            Play.Fresh();
            GameControl game = null;
            Play.WithMissions(m =>
            {
                Objective preset = m.objectives[0];
                preset.initTrans.position = new Vector3(0, 6, 0);
                preset.initTrans.rotation = Quaternion.Euler(4, 0, 0);   // a shallow descent at 155 kn, throttle 0
                preset.initVel = new Vector3(0, 0, 80);
                preset.throttle = 0;
                preset.gearState = gear;
                // Objective 1 becomes a type 10 waypoint at the start point with a 2000 radius, so
                // the plane is already inside it when it touches down.
                m.objectives[1] = new Objective { type = 10, waypoint = preset.initTrans, radius = 2000 };
            }, () => game = Play.Mission(0, 0));
            Play.Until(() => game.player.height < 0.5f);
            Assert.InRange(game.player.knots, 120, 150);
            float highest = 0;
            Play.Until(() => { highest = System.Math.Max(highest, game.player.height); return game.gameState != 2; });
            // The test expects gear value 0 to end in a win and value 1 in death; either way the
            // plane comes to 0 knots without climbing back above 0.5.
            Assert.Equal(gear == 0 ? 3 : 4, game.gameState);
            Assert.Equal(gear == 1, game.player.isDead);
            Assert.Equal(0, game.player.knots);
            Assert.True(highest < 0.5f);   // it stays on the ground
        }
    }

    [Fact]
    public void TheGearGoesUpAndDown()
    {
        Play.Fresh();
        GameControl game = Play.Mission(0, 0);
        Assert.Equal(1, game.player.gearState);
        game.UIGear();
        Play.Frames(1);
        // The gear passes through state 2 for about 30 frames, then settles at 0 with icon 0. A
        // second press returns it to 1 with icon 1.
        Assert.Equal(2, game.player.gearState);
        Play.Frames(30);
        Assert.Equal(0, game.player.gearState);
        Assert.Same(game.ui_gearIcon[0], game.ui_gear.sprite);
        game.UIGear();
        Play.Frames(31);
        Assert.Equal(1, game.player.gearState);
        Assert.Same(game.ui_gearIcon[1], game.ui_gear.sprite);
    }

    [Fact]
    public void PauseResumeAndAbortBackToTheMenu()
    {
        Play.Fresh();
        GameControl game = Play.Mission(0, 0);
        game.PauseGame();
        Vector3 at = game.player.transform.position;
        Play.Frames(10);
        Assert.Equal(10, game.gameState);
        Assert.True(game.canvasPause.gameObject.activeSelf);
        // While paused, state 10 keeps the plane where it was; resuming to state 2 lets it move
        // again.
        Assert.Equal(at, game.player.transform.position);

        game.ResumeGame();
        Play.Frames(10);
        Assert.Equal(2, game.gameState);
        Assert.NotEqual(at, game.player.transform.position);

        game.PauseGame();
        game.AbortGame();
        Play.Frames(1);
        Assert.Equal(1, Host.scene);
        Assert.True(JSInterface.instance && JSInterface.instance.init == 1);   // the menu's new one was the duplicate
        MenuControl menu = (MenuControl)Object.FindObjectOfType(typeof(MenuControl));
        // Abort returns to scene 1 with the menu on the mission menu (10).
        Assert.Equal(10, menu.menuID);
        Assert.True(menu.canvasMission.gameObject.activeSelf);
    }

    [Fact]
    public void RetryCostsFuelAndAsksForFuelWhenShort()
    {
        Play.Fresh();
        GameControl game = Play.Mission(0, 0);
        game.player.transform.position = new Vector3(0, 1000, 25000);   // out of the mission area
        Play.Frames(2);
        // The reason text shown is dynamic text 35.
        Assert.Equal(game.gameText.tarrDynamic[35], game.ui_reason.text);
        int fuel = GameData.gameSave.fuel;
        game.UIRetry();
        // Retry takes the mission's fuel cost and reloads the mission into flying state.
        Assert.Equal(fuel - game.fuelcost, GameData.gameSave.fuel);
        game = Play.Scene2();
        Assert.Equal(2, game.gameState);

        game.MissionFailOut();
        GameData.gameSave.fuel = 1;
        game.UIRetry();
        // With 1 fuel a retry opens the fuel dialog and takes nothing. The refill fills the tank
        // to maxFuel for 5 diamonds; with only 4 diamonds it shows dynamic text 33 and an OK
        // button.
        Assert.True(game.dialog.gameObject.activeSelf);
        Assert.True(game.buttonDialFuel.gameObject.activeSelf);
        Assert.Equal(1, GameData.gameSave.fuel);
        long diamonds = GameData.gameSave.diamonds;
        game.ButtonRefill();
        Assert.Equal(GameData.maxFuel, GameData.gameSave.fuel);
        Assert.Equal(diamonds - 5, GameData.gameSave.diamonds);
        Assert.True(game.buttonDialFuelFull.gameObject.activeSelf);

        GameData.gameSave.diamonds = 4;
        game.ButtonRefill();
        Assert.Equal(game.gameText.tarrDynamic[33], game.dialogTitle.text);
        Assert.True(game.buttonDialOK.gameObject.activeSelf);
    }

    /// <summary>
    /// Places a tagged Target the given distance along the plane's forward direction and, for a
    /// positive below, that far beneath it.
    /// </summary>
    static Target Ahead(GameControl game, string tag, float distance, float below)
    {
        var target = new GameObject(tag).AddComponent<Target>();
        target.tag = tag;
        target.transform.position = game.player.transform.position + distance * game.player.transform.forward + below * Vector3.down;
        return target;
    }

    [Fact]
    public void TheGunAndABombDestroyTargets()
    {
        Play.Fresh();
        GameControl game = null;
        Play.WithMissions(m =>
        {
            Transform car = new GameObject("DotR").transform;
            car.gameObject.AddComponent<Target>().tag = "DotR";
            car.SetParent(m.transform, false);
            // A DotR ground target parented to the mission becomes both the enemy and the target
            // of a type 1 objective 1 in mission 5.
            m.objectives[1] = new Objective { type = 1, enemy = new[] { car }, targets = new[] { car } };
        }, () => game = Play.Mission(0, 5));
        // Both ships sit ahead of the plane on its forward line, the boss 100 further and
        // invincible. The gun is held until the nearer ship dies and then 30 frames more, and the
        // boss must stay at full health.
        Target ship = Ahead(game, "ShipR", 600, 0), boss = Ahead(game, "ShipR", 700, 0);
        boss.isInvincible = true;
        game.UIGunDown();
        Play.Until(() => ship.isDead, 200);
        Play.Frames(30);
        game.UIGunUp();
        Assert.True(ship.isDead);
        Assert.Equal(boss.fullblood, boss.blood);       // a boss can't be hurt until its objective starts
        Assert.Equal(1, GameData.gameSave.shipKills);

        for (int i = 0; i < 3; i++) game.UISwitch();
        // Three switches step the secondary weapon from 0 to 3.
        Assert.Equal(3, game.player.sec_weapon);
        Assert.True(game.mark.gameObject.activeSelf);   // weapon 3 marks the objective's ground target
        Vector3 at = game.player.transform.position, v = game.player.GetComponent<Rigidbody>().velocity;
        Target car = game.objectives[1].enemy[0].GetComponent<Target>();
        // The car is placed where a bomb falling from height y lands: fall time √(2y / 9.8) times
        // the horizontal velocity, plus 400 to the side. For example, from 490 up it falls for 10
        // s, so at 80 horizontal the point is 800 ahead.
        car.transform.position = new Vector3(at.x, 0, at.z) + (float)System.Math.Sqrt(2 * at.y / 9.8f) * new Vector3(v.x, 0, v.z) + 400 * game.player.transform.right;
        game.UIBomb();
        Play.Frames(2);
        Assert.NotNull(game.GameCam.bomb);
        // After the drop the weapon count reads 0. The bomb is followed for up to 600 frames until
        // it is gone, and by then the car is dead and counted.
        Assert.Equal("0", game.ui_weapon.text);
        Play.Until(() => game.GameCam.bomb == null, 600);
        Assert.True(car.isDead);
        Assert.Equal(1, GameData.gameSave.carKills);
    }

    [Fact]
    public void TheCameraFollowsThePlaneAndFilmsTheEnd()
    {
        Play.Fresh();
        GameControl game = Play.Mission(0, 0);
        Transform cam = game.GameCam.transform, plane = game.player.transform;
        // The camera starts at the ThirdCam offset, and one UICamera press moves it to FPCam by
        // the next frame. A second press returns the camera mode to 0.
        Assert.True((cam.position - plane.TransformPoint(game.player.ThirdCam)).magnitude < 0.01f);
        game.UICamera();
        Play.Frames(1);
        Assert.True((cam.position - plane.TransformPoint(game.player.FPCam)).magnitude < 0.01f);
        game.UICamera();
        Assert.Equal(0, game.GameCam.UICamMode);

        Play.Until(() => game.gameState == 3);
        Play.Frames(30);
        Assert.Equal(1, game.GameCam.CineCamMode);
        // After the win, cinematic mode 1 holds the camera √(60² + 10²) ≈ 60.83 from the plane and
        // aimed at it within one degree.
        Assert.Equal((float)System.Math.Sqrt(60 * 60 + 10 * 10), (cam.position - plane.position).magnitude, 2);
        Assert.True(Vector3.Angle(cam.forward, plane.position - cam.position) < 1);
    }

    [Fact]
    public void FreeFlightHasNoWeaponsNorFuelCostAndReturnsToItsMaps()
    {
        Play.Fresh();
        MenuControl menu = Play.Menu();
        int fuel = GameData.gameSave.fuel;
        menu.ButtonSurvival(20);
        menu.ButtonScene(0);
        menu.ButtonStart();
        GameControl game = Play.Scene2();
        // Free Flight (mode 20) takes no fuel, sets the secondary weapon to 4, hides the gun
        // button and shows info text 19. Aborting returns to the scene menu (3).
        Assert.Equal(fuel, GameData.gameSave.fuel);
        Assert.Equal(4, game.player.sec_weapon);
        Assert.False(game.ui_gun.gameObject.activeSelf);
        Assert.Equal(game.gameText.tarrDynamic[19], game.textInfo[0].text);
        game.AbortGame();
        menu = Play.Menu();
        Assert.Equal(3, menu.menuID);
        Assert.True(menu.canvasScene.gameObject.activeSelf);
    }
}
