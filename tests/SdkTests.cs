/*
 * These tests drive the channel SDK manager through menu buttons and frames. ChannelControl's
 * static switches stand in for payment results and the banner setting. Results are read from the
 * save and from console output captured by Play.Shown. Restart rebuilds the manager to act as the
 * next app start. The frame counts fit 30 frames per second: for example, 25 frames grant nothing
 * and 35 pass the 1 s check.
 */
using com.calralor.channelSDK.Android;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class SdkTests
{
    /// <summary>
    /// Splitting on the text gives one more piece than it has occurrences, so two "ad 2 shown" give
    /// three pieces and a count of 2.
    /// </summary>
    static int Count(string log, string what) => log.Split(what).Length - 1;

    // the app's next start: the SDK manager made again as MenuControl.Start makes it
    static BrarefenSdkManager Restart()
    {
        // Unity destroys objects at the end of the frame, so a frame runs before the old manager
        // is gone and a new one is made.
        Object.Destroy(GameObject.Find("YkSDK"));
        Play.Frames(1);
        BrarefenSdkManager.instance = null;
        new GameObject("YkSDK").AddComponent<BrarefenSdkManager>();
        return BrarefenSdkManager.instance;
    }

    /// <summary>
    /// These static switches outlive each test, so each test that sets them restores the defaults
    /// here: no payment, and the banner on.
    /// </summary>
    static void Reset()
    {
        ChannelControl.testPays = ChannelControl.testLeavesUndelivered = false;
        ChannelControl.bannerSwitch = 1;
    }

    [Fact]
    public void MenuStartsTheSdkWhoseChecksAfter1And6sGrantWaitingOrders()
    {
        Play.Fresh();
        MenuControl menu = Play.Menu();
        Assert.Same(BrarefenSdkManager.instance, GameObject.Find("YkSDK").GetComponent<BrarefenSdkManager>());
        Assert.NotNull(BrarefenSdkManager.instance.channelControl);
        long diamonds = GameData.gameSave.diamonds, funds = GameData.gameSave.funds;
        try
        {
            ChannelControl.testPays = ChannelControl.testLeavesUndelivered = true;
            menu.ButtonBuyProduct(1);      // HJ02 paid, not delivered: it waits
            menu.ButtonBuyProduct(0);      // ignored while one waits
            Restart();                     // the next start
            Assert.Equal(diamonds, GameData.gameSave.diamonds);
            Play.Frames(25);
            Assert.Equal(diamonds, GameData.gameSave.diamonds);
            Play.Frames(10);               // the check after 1 s
            Assert.Equal(diamonds + 50, GameData.gameSave.diamonds);
            menu.ButtonBuyProduct(6);      // JB.01 left waiting
            Play.Frames(130);
            Assert.Equal(funds, GameData.gameSave.funds);
            Play.Frames(20);               // the check after 6 s
            // The save is read back so the assertions see what the grants stored.
            GameData.LoadGame();
            Assert.Equal(funds + 20000, GameData.gameSave.funds);
            // The first order is not granted a second time at the 6 s check.
            Assert.Equal(diamonds + 50, GameData.gameSave.diamonds);
        }
        finally { Reset(); Restart(); }
    }

    [Fact]
    public void StorePurchaseGrantsOnlyWhatIsPaid()
    {
        Play.Fresh();
        MenuControl menu = Play.Menu();
        menu.ButtonStore(2);
        long diamonds = GameData.gameSave.diamonds, funds = GameData.gameSave.funds;
        try
        {
            // Without testPays, the channel reports the order unpaid and nothing is granted.
            Assert.Contains("pay HJ01 unpaid", Play.Shown(() => menu.ButtonBuyProduct(0)));
            Assert.Equal(diamonds, GameData.gameSave.diamonds);
            ChannelControl.testPays = true;
            menu.ButtonBuyProduct(0);      // a new purchase may start
            menu.ButtonBuyProduct(11);
            GameData.LoadGame();
            Assert.Equal(diamonds + 20, GameData.gameSave.diamonds);
            Assert.Equal(funds + 3000000, GameData.gameSave.funds);
        }
        finally { Reset(); }
    }

    [Fact]
    public void FreeButtonPlaysTheRewardVideoGrantsAndComesBackAfter60s()
    {
        Play.Fresh();
        MenuControl menu = Play.Menu();
        menu.ButtonStore(2);
        // The free button is found by its position among the store canvas's RectTransforms, so any
        // change to that hierarchy moves this index.
        Button free = menu.canvasStore.GetComponentsInChildren<RectTransform>()[104].GetComponent<Button>();
        long diamonds = GameData.gameSave.diamonds, funds = GameData.gameSave.funds;
        Assert.Contains("ad 3 shown", Play.Shown(() => free.onClick.Invoke()));
        GameData.LoadGame();
        Assert.Equal(diamonds + 30, GameData.gameSave.diamonds);
        Assert.Equal(funds + 30000, GameData.gameSave.funds);
        Assert.False(free.gameObject.activeSelf);
        // 1790 frames fall just short of 60 s at 30 per second, and 20 more pass it.
        Play.Frames(1790);
        Assert.False(free.gameObject.activeSelf);
        Play.Frames(20);
        Assert.True(free.gameObject.activeSelf);
    }

    [Fact]
    public void InterstitialsShowWhereAskedAndAbout40PercentOfHangarTurns()
    {
        Play.Fresh();
        MenuControl menu = Play.Menu();
        Assert.Equal(1, Count(Play.Shown(() => menu.ButtonBuyPlane()), "ad 2 shown"));
        string log = Play.Shown(() => { for (int i = 0; i < 200; i++) menu.ButtonRight(); });
        // 200 turns at 40% give about 80 ads. The range is wide because the choice is random.
        Assert.InRange(Count(log, "ad 2 shown"), 50, 110);
    }

    [Fact]
    public void BannerShowsAfter10sThenEvery60sOnlyWithTheSwitchOn()
    {
        Play.Fresh();
        Play.Menu();
        try
        {
            ChannelControl.bannerSwitch = 0;
            Restart();
            Assert.DoesNotContain("shown", Play.Shown(() => Play.Frames(330)));
            ChannelControl.bannerSwitch = 1;
            Restart();
            // The first banner is due after 10 s, which is frame 300. It is missing after 290
            // frames and appears within the next 1800, and the following one falls at frame 2100,
            // reached by the final 30.
            Assert.Equal(0, Count(Play.Shown(() => Play.Frames(290)), "ad 1 shown"));
            Assert.Equal(1, Count(Play.Shown(() => Play.Frames(1800)), "ad 1 shown"));
            Assert.Equal(1, Count(Play.Shown(() => Play.Frames(30)), "ad 1 shown"));
        }
        finally { Reset(); Restart(); }
    }

    [Fact]
    public void PrivacyButtonAndExitReachTheChannel()
    {
        Play.Fresh();
        MenuControl menu = Play.Menu();
        // Host.click is a screen position for the next frame. Only the first point lands on the
        // privacy button.
        Host.click = new Vector2(1350, 100);
        Assert.Contains("privacy", Play.Shown(() => Play.Frames(1)));
        Host.click = new Vector2(1200, 100);
        Assert.DoesNotContain("privacy", Play.Shown(() => Play.Frames(1)));
        try
        {
            // Back on the main menu quits, and the static quit flag is cleared so later tests
            // start with it unset.
            menu.ButtonBack();
            Assert.True(Host.quit);
        }
        finally { Host.quit = false; }
    }
}
