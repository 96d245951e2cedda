/*
 * Checks GameData's shared static save against three paths: storage round trips, fuel refill by
 * elapsed time, and purchase grants. The first test changes a save field by field and expects it
 * back unchanged after SaveGame and LoadGame, and again after the cloud byte path. Saves are
 * compared as JSON strings, so any field lost on the way makes the strings differ. Each test
 * starts from Play.Fresh() and reaches the save only through GameData, which is why Reload clears
 * gameSave before Init and LoadGame.
 */
using System;
using System.Text.Json;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameDataTests
{
    /// <summary>
    /// IncludeFields is needed because the test treats GameSave's data as public fields (it walks
    /// them with GetFields); without it those values would not be in the JSON and changes to them
    /// would go unnoticed.
    /// </summary>
    static string Json(GameSave s) => JsonSerializer.Serialize(s, new JsonSerializerOptions { IncludeFields = true });

    // reloads the save as the menu and the mission do
    static GameSave Reload()
    {
        // Clearing gameSave first means the returned save is the one Init and LoadGame produce,
        // not the instance the test just edited.
        GameData.gameSave = null;
        GameData.Init();
        GameData.LoadGame();
        return GameData.gameSave;
    }

    /// <summary>
    /// The GameObject is deactivated before AddComponent, so Unity does not run the component's
    /// Awake or OnEnable; only the methods the test calls act on GameData.
    /// </summary>
    static T Inactive<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void AChangedSaveSurvivesSaveGameLoadGameAndTheCloudBytes()
    {
        Play.Fresh();
        var s = Reload();
        int n = 1;   // each field its own value, so one left out of the encoding shows
        foreach (var f in typeof(GameSave).GetFields())
        {
            // Numbers are handed out in field order, so the first int, long and float fields get
            // 1, 2000 and 3.5. No two numeric fields share a value, so two fields swapped in the
            // encoding would also show.
            if (f.FieldType == typeof(long)) f.SetValue(s, 1000L * n++);
            else if (f.FieldType == typeof(int)) f.SetValue(s, n++);
            else if (f.FieldType == typeof(float)) f.SetValue(s, n++ + .5f);
            else if (f.FieldType == typeof(double)) f.SetValue(s, n++ + .25);
            else if (f.FieldType == typeof(bool)) f.SetValue(s, false);
        }
        // The field loop only reaches GameSave's own fields, so a few slots inside the campaign,
        // plane and scene arrays are set by hand.
        s.campaignSave[2].missionState[19] = 1;
        s.campaignSave[1].missionState[3] = 0;
        var p = s.planeSave[13];
        p.state = 2; p.finishTime = 77; p.upgradeStage[3] = 4; p.upgradeState[2] = 2; p.upgradeTime[1] = 99;
        s.sceneUnlock[5] = 1;
        // The expected JSON is taken before SaveGame, so both checks compare against the state the
        // test built.
        string expected = Json(s);
        GameData.SaveGame();

        Assert.Equal(expected, Json(Reload()));

        // In the second leg the bytes from GameSaveToBytes go through jsCloudToLocal after a fresh
        // Init, and jsCloudToLocal must restore the same save.
        byte[] bytes = GameData.GameSaveToBytes();
        GameData.Init();
        var js = Inactive<JSInterface>();
        js.jsCloudToLocal(bytes);
        Assert.Equal(expected, Json(GameData.gameSave));
        Object.Destroy(js.gameObject);
    }

    [Fact]
    public void UpdateFuelGivesBackOneUnitPerFuelTickPassedPlusTheOneDueUpToMaxFuel()
    {
        Play.Fresh();
        GameData.Init();
        var gc = Inactive<GameControl>();
        // fuelTime is the tick at which the next unit is due. Take fuelTime = now − 2.5 ticks: the
        // unit already due plus two whole ticks gives 5 + 3 = 8, and the next unit falls half a
        // tick ahead. The one-second range allows for time passing during the test. With maxFuel −
        // 1 and five ticks owed, fuel stops at maxFuel and the clock is set a full tick ahead.
        long tick = GameData.fuelTicks, now = DateTime.UtcNow.Ticks, second = TimeSpan.TicksPerSecond;
        try
        {
            GameData.gameSave.fuel = 5;
            GameData.gameSave.fuelTime = now + tick / 2;   // not due yet
            gc.UpdateFuel();
            Assert.Equal(5, GameData.gameSave.fuel);
            Assert.Equal(now + tick / 2, GameData.gameSave.fuelTime);

            GameData.gameSave.fuelTime = now - 2 * tick - tick / 2;
            gc.UpdateFuel();
            Assert.Equal(8, GameData.gameSave.fuel);
            Assert.InRange(GameData.gameSave.fuelTime, now + tick / 2, now + tick / 2 + second);

            GameData.gameSave.fuel = GameData.maxFuel - 1;
            GameData.gameSave.fuelTime = now - 5 * tick;
            gc.UpdateFuel();
            Assert.Equal(GameData.maxFuel, GameData.gameSave.fuel);
            Assert.InRange(GameData.gameSave.fuelTime, now + tick, now + tick + second);
        }
        finally { Object.Destroy(gc.gameObject); }
    }

    [Fact]
    public void BuyItemSuccessGrantsEachProductAndSavesAndAnUnknownIdNothing()
    {
        // Each entry is a product id with the diamonds and funds it must add. "JB.004" is the id
        // that grants 400000, while "JB.04" is expected to grant nothing and covers an unknown id.
        var grants = new (string id, long diamonds, long funds)[] {
            ("HJ01", 20, 0), ("HJ02", 50, 0), ("HJ03", 150, 0), ("HJ04", 400, 0), ("HJ05", 1000, 0), ("HJ06", 3000, 0),
            ("JB.01", 0, 20000), ("JB.02", 0, 50000), ("JB.03", 0, 150000), ("JB.004", 0, 400000),
            ("JB.05", 0, 1000000), ("JB.06", 0, 3000000), ("JB.04", 0, 0) };
        var js = Inactive<JSInterface>();
        try
        {
            foreach (var (id, diamonds, funds) in grants)
            {
                // A fresh save for every product keeps the earned totals at zero before the call,
                // so they must equal this single grant.
                Play.Fresh();
                long d0 = Reload().diamonds, f0 = GameData.gameSave.funds;
                js.BuyItemSuccess(id);
                // Reloading after the purchase shows the grant was saved, not only applied in
                // memory.
                var s = Reload();
                // The id is put in each tuple so that a failing assert names the product.
                Assert.Equal((id, d0 + diamonds, f0 + funds), (id, s.diamonds, s.funds));
                Assert.Equal((id, diamonds, funds), (id, s.totalGoldEarned, s.totalFundsEarned));
            }
        }
        finally { Object.Destroy(js.gameObject); }
    }
}
