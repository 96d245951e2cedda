/*
 * Runs the main menu scene: it shows a slowly orbiting plane behind a set of canvases and handles
 * campaign, survival and hangar selection, upgrades, store, settings and stats. Awake binds to the
 * active JSInterface object and loads the save through GameData; Start restores the last
 * selections from PlayerPrefs and opens the screen named by the saved menu ID. Update moves the
 * orbit camera, animates the currency counters and the screen fade, and runs one extra behaviour
 * chosen by menuID: scene-scroll snapping, the credit roll, or the reward sequence after a won
 * mission. Button handlers change menuID and switch canvases, and ButtonBack maps menuID to
 * menuBackID to go back. Purchases change GameData.gameSave and save it, while timed plane and
 * upgrade jobs and fuel refills finish in UpdateTime by comparing stored UTC tick deadlines.
 */
using System;
using System.IO;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

/// <summary>
/// One menu controller per scene. Awake stores it in the static Instance. Nearly all of its state
/// is public and set in the inspector or by the button handlers below, and menuID, rewardState and
/// fadeDir act as small state machines that Update polls every frame.
/// </summary>
[System.Serializable]
public class MenuControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the first JSInterface in the scene whose init is 1. Banner calls check it
    /// for null first; ButtonBuyProduct and the cloud buttons call it directly.
    /// </summary>
    public JSInterface jsInterface;                    // platform interface

    /// <summary>
    /// Taken in Awake from the same GameObject as the chosen JSInterface, so it is only reassigned
    /// when such an interface is found.
    /// </summary>
    public MyIAPManager myIAP;                  // IAP manager
  
    /// <summary>
    /// InitMission is called on it after ButtonCampaign builds the mission dots and after
    /// ButtonUnlockMission changes a mission state.
    /// </summary>
    public MenuMission menuMission;

    public Airplane[] airplanes;                // list of airplanes

    /// <summary>
    /// Performance value per plane, indexed by plane ID. InitPlane and ButtonSpecs set it to 25
    /// times the sum of the four upgraded specs, and it is compared with a mission's PV using a
    /// 0.001 tolerance.
    /// </summary>
    public float[] planePV;

    /// <summary>
    /// Index shared by airplanes, GameData.planeData and GameData.gameSave.planeSave; InitPlane
    /// sets it.
    /// </summary>
    public int planeID = 0;                     // selected plane ID
    
    public int mapID = 0;                       // selected map ID
    
    /// <summary>
    /// Selected mission per campaign, indexed by gameMode 0 to 2. Stored under the keys MissionID0,
    /// MissionID1 and MissionID2.
    /// </summary>
    public int[] missionID;                     // selected mission ID

    /// <summary>
    /// Loaded from the MissionPassed key in Start. When it is nonzero, ButtonCampaign starts the
    /// reward sequence; the sequence sets it back to 0 and writes 0 to PlayerPrefs.
    /// </summary>
    public int missionPassed = 0;
    
    /// <summary>
    /// Set in reward state 1 to the number of missions with state 1 in the current campaign. The
    /// reward tables are then searched with missionsPassed - 1, so three completed missions look up
    /// entries whose missionID is 2.
    /// </summary>
    public int missionsPassed = 0;
    
    /// <summary>
    /// Per campaign, the number of completed missions times (100 / mission count) in integer
    /// arithmetic. For example, 20 missions with 7 completed gives 7 * 5 = 35.
    /// </summary>
    public int[] campaignPercent;
    
    public Text[] textPercent;                  // UI text
    
    /// <summary>
    /// Index into toggleSky; restored from the SkyID key and saved again by ButtonStart.
    /// </summary>
    public int skyID = 0;                       // sky ID (0: clear, 1: partial, 2: overast)

    /// <summary>
    /// ButtonHanger also sets 30. Throughout the class, gameMode &lt; 10 means a campaign whose
    /// index is gameMode; 10 and 20 are the two survival modes.
    /// </summary>
    public int gameMode = 0;                    // game mode (0: campaign 1, 1: campaign 2, 2: campaign 3, 10: survival mode 1, 20: survival mode 2)

    /// <summary>
    /// Current screen. Values set here: 0 main, 1 campaign list, 2 and 3 survival scene picker, 4
    /// hangar opened from main, 5 settings, 7 stats, 10 mission list, 11/21/31 hangar for
    /// campaign/survival 1/survival 2, 12/22/32/42 their upgrade views, and -1 store. Update uses
    /// it to choose the camera tilt and the per-frame behaviour.
    /// </summary>
    public int menuID = 0;                      // menu ID

    /// <summary>
    /// Screen that ButtonBack opens next. ButtonStore stores the screen that was open before
    /// entering the store here, and ButtonBack keeps that value when leaving the store.
    /// </summary>
    public int menuBackID = 0;                  // back to menu ID

    public int specID = 0;                      // plane spec tabs ID

    /// <summary>
    /// Four spec values handed to the game scene through the keys playerSpec0 to playerSpec3 and
    /// through Mission.dat. Each value is the base spec plus upgradeStage times the per-stage plus.
    /// </summary>
    public float[] playerSpec;                  // survival mode 1 player spec

    public int controlMode = 0;                 // Input mode (Mobile Tilt=0; Mobile Touch=1)

    public int invertY = 0;                     // invert Y (0: no, 1: yes)

    public Toggle[] toggleCMode;                // control mode toggle

    public Toggle toggleInvertY;                // invert Y toggle

    /// <summary>
    /// Restored from and saved to the volume_music key, and applied to menu_music when it is loaded
    /// and whenever the bar moves.
    /// </summary>
    public float volume_music = 0.6f;           // music volume

    /// <summary>
    /// 0 or 1, driven by toggleIGM and saved under the IGM key when settings are left.
    /// </summary>
    public int IGM;                             // player engine sound

    public int RPM = 1;                         // player RPM indicator

    public Scrollbar barVolume;                 // volume bar

    public Toggle toggleIGM;                    // engine mode toggle

    public Toggle toggleRPM;                    // rpm indicator toggle

    /// <summary>
    /// Plane IDs the hangar can show. ButtonScene sets it either to a fixed list (survival and main
    /// hangar) or to the current mission's own list.
    /// </summary>
    public int[] hangerPlanes;                  // planes accessible in current hanger

    /// <summary>
    /// Kept within 0 to hangerPlanes.Length - 1 by ButtonLeft and ButtonRight; it also picks which
    /// dot is drawn enlarged.
    /// </summary>
    public int hanger_i = 0;                    // 当前飞机库的飞机下标
    
    public Image hangerDot;                     // UI dot

    public Image sceneDot;                      // UI dot

    /// <summary>
    /// Created from hangerDot, one per hangar plane, under menuPlane. ButtonScene destroys and
    /// rebuilds them, and only when the hangar holds more than one plane.
    /// </summary>
    public Image[] dots;                        // UI dots

    public Image[] dotsMission;                 // UI dots

    public Image[] dotsScene;                   // UI dots

    /// <summary>
    /// Index 0 marks locked entries, 1 marks entries in progress or unlocked but unfinished, and 2
    /// marks finished or owned entries, as used by UpdateMap, UpdateMission and UpdateHanger.
    /// </summary>
    public Sprite[] dotSprite;                  // dot sprites

    public Image[] imageScene;                  // scene images

    public Sprite picsLocked;                   // locked scene image

    public Sprite[] picsScene;                  // scene images

    public Sprite[] picsCampaign;               // campaign images

    public Airplane player;                     // player

    public Transform initTrans;                 // player initial position

    public Transform Orbit;                     // orbital camera target

    /// <summary>
    /// Automatic swing direction of the orbit camera: 1 or -1 sets the yaw direction, and 0 stops
    /// the automatic swing (set when a hangar opens).
    /// </summary>
    private int dir = 1;                        // 初始化方向,1表示右

    public Transform camPos;                    // camera target

    public Transform menuCam;                   // main camera

    /// <summary>
    /// Mouse position from the previous frame. It is also reset when a press starts, so the first
    /// drag frame produces no jump.
    /// </summary>
    public Vector2 lastXY;                      // last X,Y

    /// <summary>
    /// Smoothed yaw (x) and pitch (y) change that Update adds to the Orbit angles each frame.
    /// </summary>
    public Vector2 orbitXY;                     // X,Y

    /// <summary>
    /// Set and cleared by the DragBegin and DragEnd event handlers. While it is true, mouse
    /// movement steers the camera instead of the automatic swing.
    /// </summary>
    public bool dragPlane = false;              // drag plane in hanger

    public Cubemap cubeMap;                     // reflection probe, cube map

    /// <summary>
    /// Mouse X recorded when a mission-list drag begins; MissionDragEnd compares against it.
    /// </summary>
    public float missionX;                      // mission menu drag X
    
    public Text textTitle;                      // UI text
    
    public Text textFund;                       // UI text
    
    public Text textDiamond;                    // UI text
    
    public Text textFuel;                       // UI text
    
    public Text textFuelDial;                   // UI text
    
    public Text[] textPrice;                    // UI text
    
    public Transform canvasMain;                // main menu
    
    public Transform canvasHanger;              // hanger menu
    
    public Transform canvasStore;               // store menu
    
    public Transform canvasScene;               // scene selection
    
    public Transform canvasCampaign;            // campaign menu
    
    public Transform canvasMission;             // mission menu

    public Transform canvasSetting;             // settings menu
    
    public Transform canvasCredit;              // credit menu

    public Transform canvasStats;               // stats menu

    public Text textCredit;                     // UI text

    public Text textStats;                      // UI text

    public ScrollRect scrollDiamond;            // store diamond UI

    public ScrollRect scrollFund;               // store fund UI

    public Transform scrollPack;                // store pack UI

    public ScrollRect scrollScene;              // scroll rect

    public Image fadeImage;                     // fade image
    
    /// <summary>
    /// Values handled by UpdateFade: -1 fades from black down to clear, 1 fades to black, then
    /// shows a splash and loads the game scene, 2 fades to black and then reverses to -1, and 0
    /// means idle.
    /// </summary>
    public int fadeDir;                         // fade direction (offscreen, fadeout, fadein)
    
    /// <summary>
    /// UpdateFade turns it into alpha as fadeCount / 60, clamped to 0..1, so 60 frames make a full
    /// fade.
    /// </summary>
    public int fadeCount;                       // fade frame count
    
    public Transform[] uiTutorial;              // UI object
    
    public Transform menuLocked;                // 任务 - 锁定
    
    public Transform menuUnlocked;              // 任务 - 开始
    
    public Transform imageCompleted;            // 任务完成图像
    
    /// <summary>
    /// Step of the post-mission reward sequence run by UpdateReward: 1 completed badge, 2 reward
    /// lookup, 3 folding arrows, 4 gold dialog open, 5 scene-unlock dialog open, 6
    /// campaign-complete dialog open, -1 pause before moving to the next mission.
    /// </summary>
    public int rewardState = 0;                 // 0: no reward >0: rewarding

    /// <summary>
    /// Index 0 and 1 are the upper and lower parts pushed to y = 60 and y = -60 when the sequence
    /// starts and folded back to 0 at its end; 2 and 3 are hidden meanwhile.
    /// </summary>
    public RectTransform[] rewardHide;          // 折叠 - UI objects

    public Image imageSceneUnlocked;            // 解锁 - 场景图像

    public Text textRewardPercent;              // 奖励 - 完成度数字

    public Text textRewardGold;                 // 奖励 - 钻石数字

    public Text textUnlockGold;                 // 奖励 - 任务解锁金币

    public Image imageRewardCampaign;           // 奖励 - 战役图像

    /// <summary>
    /// Set when the credits are opened after a campaign is finished, so the end of the credit roll
    /// goes to the campaign list instead of going back.
    /// </summary>
    public bool isEndCredit = false;            // Credit 结束

    public Transform menuPlane;                 // UI object - plane

    public Transform panelStart;                // UI object - 任务开始按钮

    public Transform panelUpgrade;              // UI object - 升级菜单按钮

    public Transform panelTraining;             // UI object - 练习模式按钮

    public Transform panelInfo;                 // UI object - 任务信息

    public Transform panelBuy;                  // UI object - 购买飞机按钮

    public Transform panelFinish;               // UI object - 完成飞机按钮

    public RectTransform panelSpec;             // UI object - 飞机规格

    public Transform panelSceneLocked;          // UI object - 场景锁定

    public Transform panelSceneUnlocked;        // UI object - 场景解锁

    /// <summary>
    /// Index 0 is used outside the main-menu hangar and index 1 inside it (menuID 4). The disabled
    /// variant is shown for plane IDs 10, 11 and 12.
    /// </summary>
    public Transform[] upgradeEnabled;          // UI object - 升级按钮区域

    public Transform[] upgradeDisabled;         // UI object - 升级按钮禁用区域
    
    public Text textFinishTime;                 // UI text

    public Transform menuUpgrade;               // UI object

    public Text textModel;                      // UI text

    public Text textPV;                         // UI text

    public Text textMissionCost;                // UI text

    public Text textMissionPV;                  // UI text

    public Text[] textUTime;                    // UI text

    public Text[] textSpecStages;               // UI text

    public Text[] textBPrice;                   // UI text

    public Text[] textUPrice;                   // UI text

    public Text[] textUPriceGold;               // UI text

    public Text textBFPrice;                    // UI text

    public Text[] textUFPrice;                  // UI text

    public Text[] textUFinished;                // UI text
    
    public Text textTime;                       // UI text
    
    public Transform dialog;                    // UI dialog
    
    public Text dialogTitle;                    // UI text
    
    public Text dialogDesc;                     // UI text
    
    public Transform dialogStore;               // UI dialog
    
    public Transform buttonDialBuy;             // UI buttons
    
    public Transform buttonDialDiam;            // UI buttons
    
    public Transform buttonDialFund;            // UI buttons
    
    public Transform buttonDialFuel;            // UI buttons

    public Transform buttonDialFuelFull;        // UI buttons
    
    public Transform buttonDialQuit;            // UI buttons
    
    public Transform buttonDialOK;              // UI buttons
    
    public Transform buttonDialRate;            // UI buttons

    public Transform buttonDialUnlock;          // UI buttons

    public Transform buttonDialReward;          // UI buttons
    
    public Transform[] buttonUpgradeBuy;        // UI button
    
    public Transform[] buttonUpgradeBuyGold;    // UI button
    
    public Transform[] buttonUpgradeFin;        // UI button
    
    public Transform buttonLeft;                // UI button
    
    public Transform buttonRight;               // UI button
    
    public Toggle toggleDiamond;                // UI toggle
    
    public Toggle toggleFund;                   // UI toggle
    
    public Toggle togglePack;                   // UI toggle
    
    public Toggle[] toggleSky;                  // UI toggle
    
    public Toggle[] toggleSettings;             // UI toggle
    
    public Transform[] panelSettings;           // UI panel

    public Button[] buttonCloud;            // UI buttons

    public Text textCloud;                  // UI text

    /// <summary>
    /// X scale of each bar is set to that spec's value, so a spec of 0.6 draws a bar at 60 percent
    /// width.
    /// </summary>
    public RectTransform[] uiSpec;          // UI spec scale
    
    /// <summary>
    /// Preview bars behind uiSpec. In the upgrade views the x scale is set to the value after the
    /// next stage; everywhere else it is reset to 0.
    /// </summary>
    public RectTransform[] uiDelta;         // UI spec scale
    
    /// <summary>
    /// Displayed values only. UpdateNumbers moves them toward GameData.gameSave each frame, and all
    /// purchases check and change the save instead.
    /// </summary>
    public long funds = 0;                  // available amount of funds

    public long diamonds = 0;               // available amount of diamonds

    public int fuel = 0;                    // available amount of fuel

    /// <summary>
    /// Diamond cost to finish the selected plane's build at once. UpdateTime sets it to 2 *
    /// remainingMinutes^0.33, with a minimum of 1.
    /// </summary>
    public long finishBD = 0;               // finish button cost

    /// <summary>
    /// Same finish cost as finishBD, but one entry per upgrade slot of the selected plane.
    /// </summary>
    public long[] finishUD = new long[4];   // finish button cost of each upgrade

    public long startTicks = 0;             // dail start ticks

    /// <summary>
    /// Counts FixedUpdate steps from 0 to 29. Update calls UpdateTime only when it is 0, which
    /// keeps the clock work off most frames.
    /// </summary>
    public int frameCount = 0;              // frame counter

    /// <summary>
    /// Incremented in FixedUpdate only on the mission list and while rewardState &lt; 4. States 4,
    /// 5 and 6 therefore wait until a dialog button sets it to 31.
    /// </summary>
    public int rewardCount = 0;             // reward frame counter

    public bool dragScene = false;          // drag scene

    /// <summary>
    /// Target normalized scroll position of the scene picker, in steps of 0.2 (mapID * 0.2) across
    /// six maps.
    /// </summary>
    public float dragSnap = 0f;             // Snap input

    public int dragState = 0;               // Snap state: 0 - ready for input, 1 - cooldown to prevent multiples

    public Transform splashImage;           // UI image
    
    public Texture[] splashPics;            // loading screen pictures
    
    public Text textTips;                   // UI text

    /// <summary>
    /// Next tip to show. It wraps at the end of menuText.tips and is saved under the tips_i key.
    /// </summary>
    public int tips_i = 0;                  // tips iterator
    
    public AudioSource menu_music;          // AudioSource
    
    public AudioSource menu_sound;          // AudioSource

    public AudioSource menu_sound2;         // AudioSource

    public AudioClip[] sound_clips;         // AudioClip

    /// <summary>
    /// The three flags below track the counter sounds. menu_sound2 is shared by funds and diamonds
    /// and stops only when neither counter is still moving.
    /// </summary>
    public bool isDiamPlay = false;         // is Diamond sound playing?

    public bool isFundPlay = false;         // is Funds sound playing?

    public bool isFuelPlay = false;         // is Fuel sound playing?

    /// <summary>
    /// Set in Awake; with several controllers, the last one to wake is stored.
    /// </summary>
    public static MenuControl Instance;

    /// <summary>
    /// Button found by index in the store hierarchy by Modifier4. It is hidden by HideFreeGetButton
    /// and shown again by Timer.
    /// </summary>
    private Button freeGetButton;//免费领取按钮

    public MenuText menuText;               // Menu Text

    /// <summary>
    /// Static, so it survives scene reloads within the process. Start uses it to create the YkSDK
    /// object at most once.
    /// </summary>
    private static bool initflag; // SDK 初始化标志

    /// <summary>
    /// Texture drawn by OnGUI. LoadTexture fills it from StreamingAssets after startup.
    /// </summary>
    public Texture AdsButton;               //广告按钮


    /// <summary>
    /// Runs before Start. It binds the platform interface, makes sure the save is loaded, prepares
    /// the fade-in and patches the prefab UI.
    /// </summary>
    public virtual void Awake()
    {
        // Set first so that any code reached during Awake can already find this controller.
        Instance = this;
        // Find JSInterface in the scene and set its parameters
        JSInterface[] jsInterfaces = (JSInterface[])FindObjectsOfType(typeof(JSInterface));

        // Only the first interface with init == 1 is used, and the loop breaks after it. Pointing
        // its menuControl at this controller and clearing gameControl sends its callbacks to the
        // menu and not to a game controller.
        for (int i = 0; i < jsInterfaces.Length; i++)
        {
            if (jsInterfaces[i].init == 1)
            {
                this.jsInterface = jsInterfaces[i];
                jsInterfaces[i].menuControl = this;
                jsInterfaces[i].gameControl = null;
                // IAP manager
                this.myIAP = (MyIAPManager)jsInterfaces[i].gameObject.GetComponent(typeof(MyIAPManager));
             break;
            }
        }

        // GameData.gameSave stays loaded across scene changes, so init and load run only the first
        // time a menu opens in the process.
        if (GameData.gameSave == null)
        {
            GameData.Init();
            GameData.LoadGame();
        }

        // turn on tutorial
        if (GameData.gameSave.missionStarts == 0)
        {
            // The first two tutorial markers appear only while no mission has ever been started.
            uiTutorial[0].gameObject.SetActive(true);
            uiTutorial[1].gameObject.SetActive(true);
        }

        // Sets the global shader tint to white and the global cube map, both read by the menu
        // materials.
        Shader.SetGlobalColor("GlobalColor", new Color(1f, 1f, 1f, 1f));
        Shader.SetGlobalTexture("CubeMap", cubeMap);
        // Starts fully black (60 of 60) and counts down, so the menu fades in over 60 Update
        // frames.
        fadeDir = -1;
        fadeCount = 60;
        fadeImage.gameObject.SetActive(true);
        // The Modifier calls hide and relabel UI elements by their position in
        // GetComponentsInChildren. That list includes the root at index 0 and only active objects,
        // in hierarchy order, so these indices only match the current prefab layout and active
        // states.
        Modifier();
        Modifier1();
        Modifier2();
        Modifier4();
        ChangeUI();
        // Starts loading the privacy button image; OnGUI draws it once AdsButton is set.
        StartCoroutine(LoadTexture(Application.streamingAssetsPath + "/PrivayButton.png"));
    }

    /// <summary>
    /// Hides the first three active descendants of the main canvas (index 0 is the canvas itself).
    /// </summary>
    public void Modifier()
    {
        RectTransform[] components = canvasMain.gameObject.transform.GetComponentsInChildren<RectTransform>();
        components[1].gameObject.SetActive(false); // 关闭控制界面
        components[2].gameObject.SetActive(false); // 关闭背景界面
        components[3].gameObject.SetActive(false); // 社区
    }
    /// <summary>
    /// Hides three settings elements chosen by their index in the settings canvas's active
    /// descendants.
    /// </summary>
    public void Modifier1()
    {
        RectTransform[] components = canvasSetting.gameObject.transform.GetComponentsInChildren<RectTransform>();
        components[14].gameObject.SetActive(false);//云
        components[32].gameObject.SetActive(false);//云
        components[34].gameObject.SetActive(false);//云
    }
    /// <summary>
    /// Replaces the text and font size of one hangar label chosen by its index.
    /// </summary>
    public void Modifier2()
    {
        RectTransform[] components = canvasHanger.gameObject.transform.GetComponentsInChildren<RectTransform>();
        components[135].gameObject.transform.GetComponent<Text>().text = "性能";
        components[135].gameObject.transform.GetComponent<Text>().fontSize = 60;
    }
    /// <summary>
    /// Hides two elements inside the fuel dialog button by index; Awake does not call it.
    /// </summary>
    public void Modifier3()
    {
        RectTransform[] components = buttonDialFuel.GetComponentsInChildren<RectTransform>();
        components[11].gameObject.SetActive(false);//免费
        components[12].gameObject.SetActive(false);//免费

    }
    /// <summary>
    /// Rewrites the twelve price labels of the store's two product rows, then wires the free-reward
    /// button and relabels it, hiding two more elements. Every index refers to the store canvas's
    /// active descendants at Awake time.
    /// </summary>
    public void Modifier4()
    {
        RectTransform[] components = canvasStore.gameObject.transform.GetComponentsInChildren<RectTransform>();
        components[23].transform.GetComponent<Text>().text = "￥6";
        components[29].transform.GetComponent<Text>().text = "￥10";
        components[35].transform.GetComponent<Text>().text = "￥15";
        components[41].transform.GetComponent<Text>().text = "￥30";
        components[47].transform.GetComponent<Text>().text = "￥60";
        components[53].transform.GetComponent<Text>().text = "￥99";
        components[64].transform.GetComponent<Text>().text = "￥6";
        components[70].transform.GetComponent<Text>().text = "￥10";
        components[76].transform.GetComponent<Text>().text = "￥15";
        components[82].transform.GetComponent<Text>().text = "￥30";
        components[88].transform.GetComponent<Text>().text = "￥60";
        components[94].transform.GetComponent<Text>().text = "￥99";

        // The button is cached so HideFreeGetButton and Timer can toggle it later.
        freeGetButton = components[104].gameObject.GetComponent<Button>();
        freeGetButton.onClick.AddListener(FreeGetButtonOnClick);  //设置按钮事件
        
        components[105].transform.GetComponent<Text>().text = "看广告领金币";
        components[106].gameObject.SetActive(false);
        components[113].gameObject.SetActive(false);
    }
    /// <summary>
    /// Asks the SDK manager singleton to show a rewarded video; any reward is handled outside this
    /// class.
    /// </summary>
    void FreeGetButtonOnClick()
    {
        Debug.Log("免费领取");
        BrarefenSdkManager.instance.ShowRewardVideoAd();
    }

    /// <summary>
    /// Coroutine started by HideFreeGetButton. It waits 60 scaled seconds and then shows the free
    /// button again.
    /// </summary>
    IEnumerator Timer()
    {
        yield return new WaitForSeconds(60);//广告倒计时
        freeGetButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Creates the SDK object once, restores the saved selections and settings, spawns the showcase
    /// plane, computes campaign percentages, and opens the screen named by the saved MenuID.
    /// </summary>
    public virtual void Start()
    {
        if (!initflag) //只初始化一次
        {
            // Looks the object up by name so that an instance left over from an earlier scene is
            // reused rather than duplicated.
            if (GameObject.Find("YkSDK") == null)
            {
                new GameObject("YkSDK").AddComponent<BrarefenSdkManager>();
            }
            initflag = true;
        }
        // Falls back to plane 0 when no PlaneID has been saved.
        int pID = 0;

        // load last used menu settings
        if (PlayerPrefs.HasKey("GameMode"))
        {
            this.gameMode = PlayerPrefs.GetInt("GameMode");
        }
        if (PlayerPrefs.HasKey("MapID"))
        {
            this.mapID = PlayerPrefs.GetInt("MapID");
        }
        if (PlayerPrefs.HasKey("MissionID0"))
        {
            this.missionID[0] = PlayerPrefs.GetInt("MissionID0");
        }
        if (PlayerPrefs.HasKey("MissionID1"))
        {
            this.missionID[1] = PlayerPrefs.GetInt("MissionID1");
        }
        if (PlayerPrefs.HasKey("MissionID2"))
        {
            this.missionID[2] = PlayerPrefs.GetInt("MissionID2");
        }
        if (PlayerPrefs.HasKey("MissionPassed"))
        {
            this.missionPassed = PlayerPrefs.GetInt("MissionPassed");
        }
        if (PlayerPrefs.HasKey("SkyID"))
        {
            this.skyID = PlayerPrefs.GetInt("SkyID");
        }
        if (PlayerPrefs.HasKey("MenuID"))
        {
            this.menuID = PlayerPrefs.GetInt("MenuID");
        }
        if (PlayerPrefs.HasKey("PlaneID"))
        {
            pID = PlayerPrefs.GetInt("PlaneID");
        }
        if (PlayerPrefs.HasKey("volume_music"))
        {
            this.volume_music = PlayerPrefs.GetFloat("volume_music");
        }
        if (PlayerPrefs.HasKey("IGM"))
        {
            this.IGM = PlayerPrefs.GetInt("IGM");
        }
        if (PlayerPrefs.HasKey("RPM"))
        {
            this.RPM = PlayerPrefs.GetInt("RPM");
        }
        if (PlayerPrefs.HasKey("tips_i"))
        {
            this.tips_i = PlayerPrefs.GetInt("tips_i");
        }
        if (PlayerPrefs.HasKey("ControlMode"))
        {
            this.controlMode = PlayerPrefs.GetInt("ControlMode");
        }
        if (PlayerPrefs.HasKey("InvertY"))
        {
            this.invertY = PlayerPrefs.GetInt("InvertY");
        }

        // settings buttons
        if (this.controlMode == 0)
        {
            toggleCMode[0].isOn = true;
        }
        else if (this.controlMode == 1)
        {
            toggleCMode[1].isOn = true;
        }
        if (this.invertY == 1)
        {
            toggleInvertY.isOn = true;
        }
        else
        {
            toggleInvertY.isOn = false;
        }
        barVolume.value = this.volume_music;
        menu_music.volume = this.volume_music;
        if (this.IGM == 1)
        {
            toggleIGM.isOn = true;
        }
        else
        {
            toggleIGM.isOn = false;
        }
        if (this.RPM == 1)
        {
            toggleRPM.isOn = true;
        }
        else
        {
            toggleRPM.isOn = false;
        }

        // init plane
        this.InitPlane(pID);
        
        // reset menu ID
        PlayerPrefs.SetInt("MenuID", 0);

        // campaign data
        for (int c = 0; c < GameData.campaignData.Length; c++)
        {
            campaignPercent[c] = 0;
            for (int d = 0; d < GameData.gameSave.campaignSave[c].missionState.Length; d++)
            {
                if (GameData.gameSave.campaignSave[c].missionState[d] == 1)
                {
                    campaignPercent[c]++;
                }
            }
            campaignPercent[c] *= 100 / GameData.gameSave.campaignSave[c].missionState.Length;
            textPercent[c].text = campaignPercent[c] + menuText.tarrDynamic[12];
        }
        // Weighted total across the three campaigns; for example 100, 50 and 0 percent give 20 +
        // 20 + 0 = 40.
        GameData.gameSave.totalPercent = 0.2f * campaignPercent[0] + 0.4f * campaignPercent[1] + 0.4f * campaignPercent[2];

        // save data
        funds = GameData.gameSave.funds;
        diamonds = GameData.gameSave.diamonds;
        fuel = GameData.gameSave.fuel;
        textFund.text = funds.ToString("#,##0");
        textDiamond.text = diamonds.ToString("#,##0");
        textFuel.text = fuel.ToString("#,##0") + "/" + GameData.maxFuel.ToString("#,##0");
        textFuelDial.text = "<color=brown><size=80>" + fuel.ToString("#,##0") + "</size></color>" + "/" + GameData.maxFuel.ToString("#,##0");

        // reset game settings
        AudioListener.pause = false;

        // menu camera default position
        Vector3 orbitAngles = Orbit.eulerAngles;
        orbitAngles.x = 2;
        Orbit.eulerAngles = orbitAngles;

        orbitAngles = Orbit.eulerAngles;
        orbitAngles.y = 150;
        Orbit.eulerAngles = orbitAngles;

        Vector3 camLocalPos = camPos.localPosition;
        camLocalPos.z = -30;
        camPos.localPosition = camLocalPos;

        dir = 1;

        // scene selection
        dragSnap = mapID * 0.2f;
        scrollScene.horizontalNormalizedPosition = dragSnap + 0.2f;
        scrollFund.horizontalNormalizedPosition = -2f;
        scrollDiamond.horizontalNormalizedPosition = -2f;

        // start screen
        HideAllMenu();
        menu_music.Play();
        // Screens 2, 3 and 10 are rebuilt through their button handlers, so the dots, titles and
        // reward sequence come out as if they had been pressed. Any other value falls back to the
        // main menu.
        switch (menuID)
        {
            case 0:
                canvasMain.gameObject.SetActive(true);
                break;
            case 2:
                ButtonSurvival(10);
                break;
            case 3:
                ButtonSurvival(20);
                break;
            case 10:
                ButtonCampaign(gameMode);
                break;
            default:
                menuID = 0;
                canvasMain.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Fixed-rate timers: frameCount gates UpdateTime, and rewardCount paces the reward sequence
    /// independently of frame rate.
    /// </summary>
    public virtual void FixedUpdate()
    {
        // frame counter
        frameCount++;
        if (frameCount == 30)
        {
            frameCount = 0;
        }

        // reward rolling number frames
        if (menuID == 10 && rewardState < 4)
        {
            rewardCount++;
        }
    }

    /// <summary>
    /// Per frame: back key, orbit camera, zoom, counters, fade, and the behaviour for the current
    /// menuID.
    /// </summary>
    public virtual void Update()
    {
        // back button
        if (rewardState == 0 && Input.GetKeyUp(KeyCode.Escape))
        {
            ButtonBack();
        }

        // mouse drag
        if (Input.GetMouseButtonDown(0))
        {
            this.lastXY = Input.mousePosition;
        }

        // change X,Y
        if (dragPlane == true)
        {
            // Moves orbitXY 80 percent of the way toward 0.2 times the mouse movement this frame.
            // Example: a 50 px move right from rest gives 0.8 * (10 - 0) = 8 degrees of yaw this
            // frame.
            orbitXY += (0.8f * (0.2f * (new Vector2(Input.mousePosition.x, Input.mousePosition.y) - lastXY) - orbitXY));

            // 左右摆动
            if (menuID == 0)
            {
                if (orbitXY.x > 0) dir = 1;
                else dir = -1;
            }
            else
            {
                dir = 0;
            }
        }
        else
        {
            // 自动摆动
            orbitXY += (0.1f * (dir * Time.deltaTime * new Vector2(10f, 0f) - orbitXY));
        }

        lastXY = Input.mousePosition;

        // Y follow plane's Y
        Vector3 orbitPos = Orbit.position;
        // Orbit height moves 2 percent per frame toward the plane's GroundOffset.y, so the camera
        // target follows the plane smoothly.
        orbitPos.y = Orbit.position.y + (0.02f * (player.GroundOffset.y - Orbit.position.y));
        Orbit.position = orbitPos;

        // update orbit
        float y = Orbit.eulerAngles.y + orbitXY.x;
        Vector3 orbitAngles = Orbit.eulerAngles;
        orbitAngles.y = y;
        Orbit.eulerAngles = orbitAngles;

        // 角度
        float x = Mathf.Clamp(Orbit.eulerAngles.x - orbitXY.y, 0f, 40f);
        orbitAngles = Orbit.eulerAngles;
        orbitAngles.x = x;
        Orbit.eulerAngles = orbitAngles;

        // update zoom
        if (player.ThirdCam.z > -24)
        {
            float z = camPos.localPosition.z + (Time.deltaTime * (1.5f * player.ThirdCam.z - camPos.localPosition.z));
            Vector3 camLocalPos = camPos.localPosition;
            camLocalPos.z = z;
            camPos.localPosition = camLocalPos;
        }
        else
        {
            float z = camPos.localPosition.z + (Time.deltaTime * (-36f - camPos.localPosition.z));
            Vector3 camLocalPos = camPos.localPosition;
            camLocalPos.z = z;
            camPos.localPosition = camLocalPos;
        }

        // update transform
        menuCam.position = camPos.position;
        menuCam.LookAt(Orbit);
        // Outside the main menu and the credits the camera is pitched 1.5 degrees further,
        // shifting the plane in the frame to leave room for the panels.
        if ((menuID != 0) && (menuID != 6))
        {
            Vector3 camAngles = menuCam.eulerAngles;
            camAngles.x = menuCam.eulerAngles.x + 1.5f;
            menuCam.eulerAngles = camAngles;
        }

        // update numbers
        if (frameCount == 0) UpdateTime();
        UpdateNumbers();

        // update fade
        UpdateFade();

        // update context
        if (menuID == 2 || menuID == 3)
        {
            // Snapping runs only while the scroll is inside 0..1 and not held. A fling faster than
            // 500 moves dragSnap one 0.2 step (negative velocity means next map), and mapID
            // becomes dragSnap * 5, so 0.4 selects map 2.
            if (scrollScene.horizontalNormalizedPosition >= 0f && scrollScene.horizontalNormalizedPosition <= 1f && dragScene == false)
            {
                if (dragState == 0)
                {
                    if (dragSnap < 1f && scrollScene.velocity.x < -500f)
                    {
                        dragSnap += 0.2f;
                        dragState = 1;
                        mapID = (int)(dragSnap * 5f);
                        UpdateMap();
                    }
                    else if (dragSnap > 0f && scrollScene.velocity.x > 500f)
                    {
                        dragSnap -= 0.2f;
                        dragState = 1;
                        mapID = (int)(dragSnap * 5f);
                        UpdateMap();
                    }
                }
                else if (dragState == 1)
                {
                    // dragState 1 blocks further steps until the fling slows below 500, so one
                    // swipe moves one map only.
                    if (Mathf.Abs(scrollScene.velocity.x) < 500f)
                    {
                        dragState = 0;
                    }
                }
                // Eases the scroll toward dragSnap at a rate of 8 per second, which centres the
                // chosen map.
                scrollScene.horizontalNormalizedPosition += Time.deltaTime * 8f * (dragSnap - scrollScene.horizontalNormalizedPosition);
            }
        }
        else if (menuID == 6)
        {
            // credit
            Vector3 creditPos = textCredit.transform.localPosition;
            // Credits scroll up 60 units per second while their alpha rises 0.5 per second, capped
            // at 0.78.
            creditPos.y += Time.deltaTime * 60f;
            textCredit.transform.localPosition = creditPos;
            if (textCredit.color.a < 0.78f)
            {
                Color c = textCredit.color;
                c.a += Time.deltaTime * 0.5f;
                textCredit.color = c;
            }
            else
            {
                Color c = textCredit.color;
                c.a = 0.78f;
                textCredit.color = c;
            }

            // credit over 2150
            if (textCredit.transform.localPosition.y > 2150)
            {
                // After a campaign ending, the credits hand over to the campaign list; otherwise
                // they leave through the normal back path.
                if (isEndCredit == true)
                {
                    HideAllMenu();
                    ButtonCampaigns();
                    isEndCredit = false;
                }
                else
                {
                    ButtonBack();
                }
            }
        }
        else if (menuID == 10)
        {
            // 更新任务奖励
            UpdateReward();
        }
    }
    // 退出游戏时调用
    public virtual void OnExitGame()
    {
        BrarefenSdkManager.instance.OnExit();
        Debug.Log("退出游戏");
    }
    // change map
    public virtual void UpdateMap()
    {
        for (int i = 0; i < 6; i++)
        {
            dotsScene[i].transform.localScale = 1f * Vector3.one;
            if (GameData.gameSave.sceneUnlock[i] == 1)
            {
                dotsScene[i].sprite = dotSprite[2];
            }
            else
            {
                dotsScene[i].sprite = dotSprite[0];
            }
        }
        dotsScene[mapID].transform.localScale = 1.5f * Vector3.one;
        if (GameData.gameSave.sceneUnlock[mapID] == 1)
        {
            panelSceneLocked.gameObject.SetActive(false);
            panelSceneUnlocked.gameObject.SetActive(true);
        }
        else
        {
            panelSceneLocked.gameObject.SetActive(true);
            panelSceneUnlocked.gameObject.SetActive(false);
        }
    }
    // update fade
    public virtual void UpdateFade()
    {
        if (fadeDir != 0)
        {
            // update fade

            if (fadeDir > 0)
            {
                fadeCount++;
            }
            else
            {
                fadeCount--;
            }
            // Example: fadeCount 30 gives alpha 0.5. Counts above 60 clamp to 1, which keeps the
            // splash hold fully covered.
            float a = Mathf.Clamp01(fadeCount / 60.0f);
            Color c = fadeImage.color;
            c.a = a;
            fadeImage.color = c;

            // called on fading start
            if (fadeDir == -1 && fadeCount == 0)
            {
                fadeDir = 0;
                fadeImage.gameObject.SetActive(false);
                return;
            }

            // called on fadeout end
            if (fadeDir == 2 && fadeCount == 60)
            {
                fadeDir = -1;
                return;
            }

            // fadein
            if (fadeDir == 1 && fadeCount == 60)
            {
                // display random image
                ((RawImage)splashImage.GetComponent(typeof(RawImage))).texture = splashPics[GameData.gameSave.missionStarts % splashPics.Length];
                splashImage.gameObject.SetActive(true);
                // change tip
                textTips.text = menuText.tips[tips_i];
                // The tip index wraps to 0 after the last tip and is saved, so the next loading
                // screen shows the following tip.
                tips_i++;
                if (tips_i > menuText.tips.Length - 1) tips_i = 0;
                PlayerPrefs.SetInt("tips_i", tips_i);
            }

            // load level
            if (fadeDir == 1 && fadeCount == 360)
            {
                fadeDir = 0;
                SceneManager.LoadScene(2);
            }
        }
    }
    // update time
    public virtual void UpdateTime()
    {
        TimeSpan t;

        // update next fuel
        long nextticks = DateTime.UtcNow.Ticks - GameData.gameSave.fuelTime;
        t = new TimeSpan(-nextticks);
        textTime.text = t.Hours.ToString("D2") + ":" + t.Minutes.ToString("D2") + ":" + t.Seconds.ToString("D2");
        // Once the deadline has passed, one unit is added for the deadline itself plus one for
        // every whole refill period after it. Example: a 10-minute period and a deadline 25
        // minutes ago give 2 + 1 = 3 units, and the next deadline is 5 minutes from now.
        if (nextticks > 0)
        {
            long fuelticks = nextticks / GameData.fuelTicks;
            GameData.gameSave.fuel += (int)(fuelticks + 1);
            nextticks -= GameData.fuelTicks * fuelticks;
            GameData.gameSave.fuelTime = DateTime.UtcNow.Ticks + GameData.fuelTicks - nextticks;
            // When over the cap, fuel is set to maxFuel and the timer restarts a full period
            // ahead, so no time is banked while full.
            if (GameData.gameSave.fuel > GameData.maxFuel)
            {
                GameData.gameSave.fuel = GameData.maxFuel;
                GameData.gameSave.fuelTime = DateTime.UtcNow.Ticks + GameData.fuelTicks;
            }
            GameData.SaveGame();
            // end fill fuel button dialog
            if (GameData.gameSave.fuel == GameData.maxFuel && rewardState == 0)
            {
                dialogDesc.text = menuText.tarrDynamic[19];
                textTime.gameObject.SetActive(false);
                buttonDialFuelFull.gameObject.SetActive(true);
                buttonDialFuel.gameObject.SetActive(false);
            }
        }

        // update end finish
        for (int b = 0; b < GameData.planeData.Length; b++)
        {
            // finish plane (2: finishing)
            if (GameData.gameSave.planeSave[b].state == 2)
            {
                if (GameData.gameSave.planeSave[b].finishTime < DateTime.UtcNow.Ticks)
                {
                    // 1: available
                    GameData.gameSave.planeSave[b].state = 1;
                    GameData.gameSave.planeSave[b].finishTime = 0;
                    // refresh hanger
                    if (menuID == 11 || menuID == 21 || menuID == 31 || menuID == 4)
                    {
                        UpdateHanger();
                    }
                    // tell player
                    if (b == planeID)
                    {
                        textFinishTime.text = string.Empty;

                        if (menuID == 4)
                        {
                            panelStart.gameObject.SetActive(false);
                            panelUpgrade.gameObject.SetActive(true);
                            if (b == 10 || b == 11 || b == 12) // 禁用直升机升级
                            {
                                upgradeEnabled[1].gameObject.SetActive(false);
                                upgradeDisabled[1].gameObject.SetActive(true);
                            }
                            else
                            {
                                upgradeEnabled[1].gameObject.SetActive(true);
                                upgradeDisabled[1].gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            panelStart.gameObject.SetActive(true);
                            if (b == 10 || b == 11 || b == 12) // 禁用直升机升级
                            {
                                upgradeEnabled[0].gameObject.SetActive(false);
                                upgradeDisabled[0].gameObject.SetActive(true);
                            }
                            else
                            {
                                upgradeEnabled[0].gameObject.SetActive(true);
                                upgradeDisabled[0].gameObject.SetActive(false);
                            }

                            panelUpgrade.gameObject.SetActive(false);
                        }
                        panelTraining.gameObject.SetActive(false);
                        panelBuy.gameObject.SetActive(false);
                        panelFinish.gameObject.SetActive(false);
                    }
                    // update specs for plane availability
                    if (b == planeID)
                    {
                        ButtonSpecs();
                    }
                    GameData.SaveGame();
                }
                else
                {
                    // update finish time label
                    if (b == planeID)
                    {
                        t = new TimeSpan(GameData.gameSave.planeSave[b].finishTime - DateTime.UtcNow.Ticks);
                        // TotalHours is used so that builds longer than a day show, for example,
                        // 30:05:00 rather than wrapping at 24.
                        long hours = (long)t.TotalHours;
                        textFinishTime.text = menuText.tarrDynamic[16] + hours.ToString("D2") + ":" + t.Minutes.ToString("D2") + ":" + t.Seconds.ToString("D2");
                        // update current finish button diamond
                        finishBD = (long)(2 * Mathf.Pow((float)t.TotalMinutes, 0.33f));
                        if (finishBD < 1) finishBD = 1;
                        textBFPrice.text = finishBD.ToString("#,##0");
                    }
                }
            }
            // end plane upgrading
            for (int c = 0; c < GameData.gameSave.planeSave[b].upgradeState.Length; c++)
            {
                // 2: upgrading
                if (GameData.gameSave.planeSave[b].upgradeState[c] == 2)
                {
                    // update upgrade data for finished and available
                    if (GameData.gameSave.planeSave[b].upgradeTime[c] < DateTime.UtcNow.Ticks)
                    {
                        // 0: available
                        GameData.gameSave.planeSave[b].upgradeState[c] = 0;
                        GameData.gameSave.planeSave[b].upgradeStage[c]++;
                        GameData.gameSave.planeSave[b].upgradeTime[c] = 0;
                        // update specs for completed and available
                        if (b == planeID)
                        {
                            ButtonSpecs();
                        }

                        GameData.SaveGame();
                    }
                    else
                    {
                        // update upgrade finish time label
                        if (b == planeID)
                        {
                            t = new TimeSpan(GameData.gameSave.planeSave[b].upgradeTime[c] - DateTime.UtcNow.Ticks);
                            long hours = (long)t.TotalHours;
                            this.textUTime[c].text = menuText.tarrDynamic[18] + hours.ToString("D2") + ":" + t.Minutes.ToString("D2") + ":" + t.Seconds.ToString("D2");
                            // update current finish button diamond
                            this.finishUD[c] = (long)(2 * Mathf.Pow((float)t.TotalMinutes, 0.33f));
                            if (finishUD[c] < 1) finishUD[c] = 1;
                            this.textUFPrice[c].text = finishUD[c].ToString("#,##0");
                        }
                    }
                }
            }
        }
    }
    // update funds, diamonds, fuel
    public virtual void UpdateNumbers()
    {
        if (funds != GameData.gameSave.funds)
        {
            // Funds close 5 percent of the gap each frame and jump to the target once within 20.
            // Example: going from 0 to 10000, the first frame shows 500.
            funds = (long)(funds + 0.05f * (GameData.gameSave.funds - funds));
            if (Mathf.Abs((float)(GameData.gameSave.funds - funds)) < 20f) funds = GameData.gameSave.funds;
            textFund.text = funds.ToString("#,##0");
            if (isFundPlay == false)
            {
                menu_sound2.Play();
                isFundPlay = true;
            }
        }
        else
        {
            if (isFundPlay == true)
            {
                if (isDiamPlay == false)
                {
                    // menu_sound2 is stopped only if the diamond counter is also idle, because
                    // both counters share it.
                    menu_sound2.Stop();
                }
                isFundPlay = false;
            }
        }
        if (diamonds != GameData.gameSave.diamonds)
        {
            // Diamond gaps over 100 close 5 percent per frame; smaller gaps count by one per
            // frame.
            if (Mathf.Abs((float)(GameData.gameSave.diamonds - diamonds)) > 100f)
            {
                diamonds = (long)(diamonds + 0.05f * (GameData.gameSave.diamonds - diamonds));
            }
            else
            {
                if (diamonds < GameData.gameSave.diamonds) diamonds++;

                if (diamonds > GameData.gameSave.diamonds) diamonds--;
            }
            textDiamond.text = diamonds.ToString("#,##0");
            if (isDiamPlay == false)
            {
                menu_sound2.Play();
                isDiamPlay = true;
            }
        }
        else
        {
            if (isDiamPlay == true)
            {
                if (isFundPlay == false)
                {
                    menu_sound2.Stop();
                }
                isDiamPlay = false;
            }
        }
        if (fuel != GameData.gameSave.fuel)
        {
            // Fuel always counts by one per frame. The refill sound plays only when fuel rises,
            // once per run of changes.
            if (fuel < GameData.gameSave.fuel)
            {
                fuel++;
                if (isFuelPlay == false)
                {
                    PlaySound(3);
                    isFuelPlay = true;
                }
            }
            if (fuel > GameData.gameSave.fuel) fuel--;

            textFuel.text = fuel.ToString("#,##0") + "/" + GameData.maxFuel.ToString("#,##0");
            textFuelDial.text = "<color=brown><size=80>" + fuel.ToString("#,##0") + "</size></color>" + "/" + GameData.maxFuel.ToString("#,##0");
        }
        else
        {
            if (isFuelPlay == true)
            {
                isFuelPlay = false;
            }
        }
    }
    // drag scene begin
    public virtual void SceneDragBegin()
    {
        dragScene = true;
        dragState = 0;
    }
    // drag scene end
    public virtual void SceneDragEnd()
    {
        dragScene = false;
    }
    // drag X,Y
    public virtual void DragBegin()
    {
        dragPlane = true;
    }
    // drag X,Y
    public virtual void DragEnd()
    {
        dragPlane = false;
    }
    // drag mission menu
    public virtual void MissionDragBegin()
    {
        missionX = Input.mousePosition.x;
    }
    // drag mission menu
    public virtual void MissionDragEnd()
    {
        if (Input.mousePosition.x - missionX > 10)
        {
            ButtonMissionL();
        }
        else if (Input.mousePosition.x - missionX < -10)
        {
            ButtonMissionR();
        }
    }
    // change plane
    public virtual void InitPlane(int pID)
    {
       
        Vector3 offset;
        int  stagesDone = 0;

        this.planeID = pID;

        // recreate player
        if (player != null)
        {
            // The previous instance is destroyed so only one plane stands in the hangar.
            Destroy(player.gameObject);
        }
        player = (Airplane)Instantiate(airplanes[pID], initTrans.position, initTrans.rotation);

        // Marked as AI and menu plane, with gear down, so it stands parked and is not controlled
        // by the player.
        player.isAI = true;
        player.SetGearDown();

        // ground offset
        offset = player.GroundOffset;
        // Only the vertical and depth parts of GroundOffset move the plane; its x part is used as
        // a pitch angle instead, so the plane rests on its gear.
        offset.x = 0;
        player.transform.position += offset;
        Vector3 angles = player.transform.eulerAngles;
        angles.x += player.GroundOffset.x;
        player.transform.eulerAngles = angles;

        player.isMenu = true;

        textModel.text = menuText.tarrModels[pID];
        planePV[pID] = 0f;
        // specs
        for (int d = 0; d < 4; d++)
        {
            // Example: base spec 0.5, plus 0.05 and stage 2 give a bar of 0.6.
            float bonus = GameData.gameSave.planeSave[pID].upgradeStage[d] * GameData.planeData[pID].plus[d];

            Vector3 specScale = uiSpec[d].localScale;
            specScale.x = GameData.planeData[pID].spec[d] + bonus;
            uiSpec[d].localScale = specScale;
            planePV[pID] += uiSpec[d].localScale.x;
            Vector3 deltaScale = uiDelta[d].localScale;
            deltaScale.x = 0;
            uiDelta[d].localScale = deltaScale;
            // stages
            textSpecStages[d].text = GameData.gameSave.planeSave[pID].upgradeStage[d].ToString()  + "<size=30>/ 5</size>";
            stagesDone += GameData.gameSave.planeSave[pID].upgradeStage[d];
        }

        // PV is 25 times the sum of the four specs; specs of 0.5, 0.6, 0.4 and 0.5 give 50.
        planePV[pID] *= 25;

        // campaign mode 1
        if (gameMode == 0)
        {
            // specs
            for (int e = 0; e < 4; e++)
            {
                Vector3 specScale = uiSpec[e].localScale;
                specScale.x = GameData.planeData[pID].spec[e];
                uiSpec[e].localScale = specScale;
                Vector3 deltaScale = uiDelta[e].localScale;
                deltaScale.x = 0;
                uiDelta[e].localScale = deltaScale;
            }

            panelStart.gameObject.SetActive(false);
            panelUpgrade.gameObject.SetActive(false);
            panelTraining.gameObject.SetActive(true);
            panelBuy.gameObject.SetActive(false);
            panelFinish.gameObject.SetActive(false);
        }
        // available
        else if (GameData.gameSave.planeSave[pID].state == 1)
        {
            if (menuID == 4)
            {
                panelStart.gameObject.SetActive(false);
                panelUpgrade.gameObject.SetActive(true);
                if (pID == 10 || pID == 11 || pID == 12) // 禁用直升机升级
                {
                    upgradeEnabled[1].gameObject.SetActive(false);
                    upgradeDisabled[1].gameObject.SetActive(true);
                }
                else
                {
                    upgradeEnabled[1].gameObject.SetActive(true);
                    upgradeDisabled[1].gameObject.SetActive(false);
                }
            }
            else
            {
                panelStart.gameObject.SetActive(true);
                panelUpgrade.gameObject.SetActive(false);
                if (pID == 10 || pID == 11 || pID == 12) // 禁用直升机升级
                {
                    upgradeEnabled[0].gameObject.SetActive(false);
                    upgradeDisabled[0].gameObject.SetActive(true);
                }
                else
                {
                    upgradeEnabled[0].gameObject.SetActive(true);
                    upgradeDisabled[0].gameObject.SetActive(false);
                }
            }
            panelTraining.gameObject.SetActive(false);
            panelBuy.gameObject.SetActive(false);
            panelFinish.gameObject.SetActive(false);
            // Upgrade progress out of 20, since there are four specs with five stages each.
            textUFinished[0].text = stagesDone + "/20";
            textUFinished[1].text = textUFinished[0].text;
        }
        // locked
        else if (GameData.gameSave.planeSave[pID].state == 0)
        {
            panelStart.gameObject.SetActive(false);
            panelUpgrade.gameObject.SetActive(false);
            panelTraining.gameObject.SetActive(false);
            textBPrice[0].text = GameData.planeData[pID].priceFund.ToString("#,##0");
            textBPrice[1].text = GameData.planeData[pID].priceFund.ToString("#,##0");
            panelBuy.gameObject.SetActive(true);
            panelFinish.gameObject.SetActive(false);
        }
        // finishing
        else if (GameData.gameSave.planeSave[pID].state == 2)
        {
            panelStart.gameObject.SetActive(false);
            panelUpgrade.gameObject.SetActive(false);
            panelTraining.gameObject.SetActive(false);
            panelBuy.gameObject.SetActive(false);
            panelFinish.gameObject.SetActive(true);
        }

        // mission info
        if (gameMode < 10)
        {
            panelInfo.gameObject.SetActive(true);
            textMissionCost.text = menuText.tarrDynamic[14] + "<b>" + GameData.campaignData[gameMode].missionData[missionID[gameMode]].fuel.ToString() + "</b>";
            if (planePV[pID] + 0.001f < GameData.campaignData[gameMode].missionData[missionID[gameMode]].PV)
            {
                textPV.text = "<color=red>" + planePV[pID].ToString("#,##0.0") + "</color>";
                textMissionPV.text = menuText.tarrDynamic[15] + "<color=red><b>" + GameData.campaignData[gameMode].missionData[missionID[gameMode]].PV.ToString("#,##0.0") + "</b></color>";
            }
            else
            {
                textPV.text = planePV[pID].ToString("#,##0.0");
                textMissionPV.text = menuText.tarrDynamic[15] + "<b>" + GameData.campaignData[gameMode].missionData[missionID[gameMode]].PV.ToString("#,##0.0") + "</b>";
            }
        }
        else
        {
            textPV.text = planePV[pID].ToString("#,##0.0");
            panelInfo.gameObject.SetActive(false);
        }

        UpdateTime();
    }
    // play sound
    public virtual void PlaySound(int c)
    {
        menu_sound.clip = sound_clips[c];
        menu_sound.Play();
    }
    // campaigns
    public virtual void ButtonCampaigns()
    {
        canvasMain.gameObject.SetActive(false);
        canvasCampaign.gameObject.SetActive(true);
        textTitle.text = menuText.tarrDynamic[0];
        menuID = 1;
        PlaySound(0);
        for (int i = 0; i < GameData.campaignData.Length; i++)
        {
            campaignPercent[i] = 0;
            for (int j = 0; j < GameData.gameSave.campaignSave[i].missionState.Length; j++)
            {
                if (GameData.gameSave.campaignSave[i].missionState[j] == 1) campaignPercent[i]++;
            }
            campaignPercent[i] *= (100 / GameData.gameSave.campaignSave[i].missionState.Length);
            textPercent[i].text = campaignPercent[i] + menuText.tarrDynamic[12];
        }

        // start tutorial
        if (GameData.gameSave.missionStarts != 0)
        {
            uiTutorial[0].gameObject.SetActive(false);
            uiTutorial[1].gameObject.SetActive(false);
        }
        Debug.Log("ButtonCampaigns");
    }
    // survival menu
    public virtual void ButtonSurvival(int mode)
    {
        canvasMain.gameObject.SetActive(false);
        canvasScene.gameObject.SetActive(true);
        PlaySound(0);
        if (mode == 10)
        {
            textTitle.text = menuText.tarrDynamic[1];
            gameMode = 10;
            menuID = 2;
        }
        else if (mode == 20)
        {
            textTitle.text = menuText.tarrDynamic[2];
            gameMode = 20;
            menuID = 3;
        }

        // scene selection
        dragSnap = mapID * 0.2f;
        scrollScene.horizontalNormalizedPosition = dragSnap + 0.2f;
        for (int i = 0; i < dotsScene.Length; i++)
        {
            if (dotsScene[i] != null)
            {
                Destroy(dotsScene[i].gameObject);
            }
        }
        dotsScene = new Image[6];
        for (int i = 0; i < 6; i++)
        {
            dotsScene[i] = (Image)Instantiate(sceneDot);
            dotsScene[i].transform.SetParent(canvasScene, false);
            // Dots are spaced 40 apart around 0: i from 0 to 5 gives x = -100, -60, -20, 20, 60,
            // 100.
            int xpos = 20 * (i * 2 - 6 + 1);
            Vector3 dotPos = dotsScene[i].transform.localPosition;
            dotPos.x = xpos;
            dotsScene[i].transform.localPosition = dotPos;
            if (GameData.gameSave.sceneUnlock[i] == 1)
            {
                imageScene[i].sprite = picsScene[i];
            }
            else
            {
                imageScene[i].sprite = picsLocked;
            }
        }

        UpdateMap();

        // selected sky
        toggleSky[skyID].isOn = true;
        Debug.Log("ButtonSurvival");
    }
    // hanger menu
    public virtual void ButtonHanger()
    {
        gameMode = 30;
        canvasMain.gameObject.SetActive(false);
        PlaySound(0);
        ButtonScene(6);
        Debug.Log("ButtonHanger");
    }
    // settings menu
    public virtual void ButtonSettings()
    {
        canvasMain.gameObject.SetActive(false);
        canvasSetting.gameObject.SetActive(true);
        textTitle.text = menuText.tarrDynamic[4];
        textCloud.text = string.Empty;
        menuID = 5;
        PlaySound(0);
        toggleSettings[0].isOn = true;
    }
    // credit menu
    public virtual void ButtonCredit()
    {
    }
    // stats menu
    public virtual void ButtonStats()
    {
        canvasMain.gameObject.SetActive(false);
        canvasStats.gameObject.SetActive(true);
        textTitle.text = menuText.tarrDynamic[5];
        menuID = 7;
        PlaySound(0);
        if (jsInterface)
        {
            jsInterface.jsShowBanner();
        }
        // totalPlayTime is in seconds and is cut to whole seconds for display.
        TimeSpan t = new TimeSpan(0, 0, (int)GameData.gameSave.totalPlayTime);
        textStats.text = GameData.gameSave.totalPercent.ToString("#,##0.0") + "%\n";
        textStats.text += t.ToString() + "\n";
        textStats.text += GameData.gameSave.totalDistance.ToString("#,##0.0") + " 千米\n"; // km
        textStats.text += GameData.gameSave.missionCompletes.ToString("#,##0") + "\n";
        textStats.text += GameData.gameSave.missionFails.ToString("#,##0") + "\n";
        textStats.text += GameData.gameSave.missionStarts.ToString("#,##0") + "\n";
        textStats.text += GameData.gameSave.planeKills.ToString("#,##0") + "\n";
        textStats.text += GameData.gameSave.shipKills.ToString("#,##0") + "\n";
        textStats.text += GameData.gameSave.carKills.ToString("#,##0") + "\n";
        textStats.text += GameData.gameSave.buildingKills.ToString("#,##0") + "\n";
        textStats.text += GameData.gameSave.totalDeath.ToString("#,##0") + "\n";
        textStats.text += GameData.gameSave.maxSurvivalKills.ToString("#,##0") + "\n";
        textStats.text += GameData.gameSave.maxSurvivalWaves.ToString("#,##0") + "\n";
        textStats.text += GameData.gameSave.totalSurvivalKills.ToString("#,##0") + "\n";
        textStats.text += GameData.gameSave.totalSurvivalWaves.ToString("#,##0") + "\n";
        textStats.text += "G" + GameData.gameSave.totalFundsEarned.ToString("#,##0") + "\n";
        textStats.text += "G" + GameData.gameSave.totalFundsSpent.ToString("#,##0") + "\n";
        textStats.text += GameData.gameSave.totalGoldEarned.ToString("#,##0") + "\n";
        textStats.text += GameData.gameSave.totalGoldSpent.ToString("#,##0") + "\n";
        Debug.Log("ButtonStats");
    }
    // achievements
    public virtual void ButtonAchievement()
    {
       
        PlaySound(0);
        // If the user is not signed in, this press only starts authentication with an empty
        // callback, and the UI opens on a later press.
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Social.localUser.Authenticate(delegate (bool success)
            {
            });
        }
    }
    // leader board
    public virtual void ButtonLeaderboard()
    {
        
        PlaySound(0);
        // Same sign-in rule as ButtonAchievement.
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Social.localUser.Authenticate(delegate (bool success)
            {
            });
        }
    }
    // facebook button
    public virtual void ButtonFacebook()
    {
        // Opens an external page in the system browser.
        PlaySound(0);
        Application.OpenURL("http://flightgame.example/");
    }
    
    /// <summary>
    /// Opens the mission list of campaign mID. It rebuilds one dot per mission, picks a default
    /// mission, and starts the reward sequence if a mission was just won.
    /// </summary>
    public virtual void ButtonCampaign(int mID)
    {
        PlaySound(0);
        menuID = 10;
        gameMode = mID;
        
        canvasCampaign.gameObject.SetActive(false);
        canvasMission.gameObject.SetActive(true);

        // Mission tutorial markers are hidden first and shown again only for the first campaign
        // before any mission has started.
        uiTutorial[2].gameObject.SetActive(false);
        uiTutorial[3].gameObject.SetActive(false);

        if (mID == 0)
        {
            textTitle.text = menuText.tarrDynamic[7];
            // start tutorial
            if (GameData.gameSave.missionStarts == 0)
            {
                uiTutorial[2].gameObject.SetActive(true);
                uiTutorial[3].gameObject.SetActive(true);
            }
        }
        else if (mID == 1)
        {
            textTitle.text = menuText.tarrDynamic[8];
        }
        else if (mID == 2)
        {
            textTitle.text = menuText.tarrDynamic[9];
        }
        textPercent[3].text = campaignPercent[mID] + menuText.tarrDynamic[12];

        for (int c = 0; c < dotsMission.Length; c++)
        {
            if (dotsMission[c] != null)
            {
                Destroy(dotsMission[c].gameObject);
            }
        }
        dotsMission = new Image[GameData.campaignData[gameMode].missionData.Length];
        for (int c = 0; c < GameData.campaignData[gameMode].missionData.Length; c++)
        {
            dotsMission[c] = (Image)Instantiate(hangerDot);
            dotsMission[c].transform.SetParent (canvasMission, false);
            int xpos = 20 * (c * 2 - GameData.campaignData[gameMode].missionData.Length + 1);
            Vector3 dotPos = dotsMission[c].transform.localPosition;
            dotPos.x = xpos;
            dotsMission[c].transform.localPosition = dotPos;
            // set default missionID
            if (missionPassed == 0)
            {
                if (GameData.gameSave.campaignSave[gameMode].missionState[c] == 0)
                {
                    missionID[gameMode] = c;
                }
            }
        }

        // Must come after the dots are created, because UpdateMission indexes into dotsMission.
        UpdateMission();
        menuMission.InitMission();

        // returned from winning mission
        if (missionPassed != 0)
        {
            // prepare for UI elements
            Vector2 upperPos = rewardHide[0].anchoredPosition;
            upperPos.y = 60;
            rewardHide[0].anchoredPosition = upperPos;
            Vector2 lowerPos = rewardHide[1].anchoredPosition;
            lowerPos.y = -60;
            rewardHide[1].anchoredPosition = lowerPos;
            rewardHide[2].gameObject.SetActive(false);
            rewardHide[3].gameObject.SetActive(false);
            imageCompleted.gameObject.SetActive(false);

            rewardCount = 0;
            rewardState = 1;
            Debug.Log("ButtonCampaign");
        }
    }
    // 更新任务奖励
    public virtual void UpdateReward()
    {
        int percent = 0;
        int gold = 0;
        // 任务完成
        if (rewardState == 1)
        {
            // After 45 fixed steps the completed badge appears, and missionsPassed is counted for
            // the reward lookups.
            if (rewardCount > 45)
            {
                imageCompleted.gameObject.SetActive(true);
                // sound
                PlaySound(2);
                // state
                rewardCount = 0;
                rewardState = 2;
                missionsPassed = 0;
                for (int i = 0; i < GameData.gameSave.campaignSave[gameMode].missionState.Length; i++)
                {
                    if (GameData.gameSave.campaignSave[gameMode].missionState[i] == 1)
                    {
                        missionsPassed++;
                    }
                }
            }
        }
        // 检查金币和场景解锁
        else if (rewardState == 2)
        {
            if (rewardCount > 30)
            {
                // 检查金币和场景解锁
                int reward_i = 0;
                int scene_i = 0;
                // Gold rewards and scene unlocks are keyed by campaign and by missionsPassed - 1.
                // A gold reward takes priority, and its scene unlock is then checked in state 4
                // after the dialog closes.
                for (int j = 0; j < GameData.goldReward.Length; j++)
                {
                    if (GameData.goldReward[j].gameMode == gameMode && GameData.goldReward[j].missionID == missionsPassed - 1)
                    {
                        percent = GameData.goldReward[j].percent;
                        gold = GameData.goldReward[j].gold;
                        imageRewardCampaign.sprite = picsCampaign[gameMode];
                        reward_i = 4;
                        break;
                    }
                }
                for (int j = 0; j < GameData.sceneUnlock.Length && reward_i == 0; j++)
                {
                    if (GameData.sceneUnlock[j].gameMode == gameMode && GameData.sceneUnlock[j].missionID == missionsPassed - 1)
                    {
                        GameData.gameSave.sceneUnlock[j] = 1;
                        scene_i = j;
                        reward_i = 5;
                        break;
                    }
                }
                // 显示奖励对话框
                if (reward_i == 4)
                {
                    // The gold is added to the save at once and saved. The counter animation then
                    // shows it rising.
                    GameData.gameSave.diamonds += gold;
                    GameData.gameSave.totalGoldEarned += gold;
                    dialogTitle.text = menuText.tarrDynamic[23];
                    textRewardPercent.text = percent + menuText.tarrDynamic[24];
                    textRewardGold.text = gold.ToString();
                    dialogDesc.text = string.Empty;
                    dialog.gameObject.SetActive(true);
                    // play sound
                    PlaySound(3);
                    DialogButton(9);
                    // state
                    rewardCount = 0;
                    // State 4 stops rewardCount in FixedUpdate, so the sequence waits here until a
                    // dialog button sets rewardCount to 31.
                    rewardState = 4;
                    missionPassed = 0;
                    PlayerPrefs.SetInt("MissionPassed", 0);
                    GameData.SaveGame();
                }
                // 显示场景解锁对话框
                else if (reward_i == 5)
                {
                    dialogTitle.text = menuText.tarrDynamic[25];
                    imageSceneUnlocked.sprite = picsScene[scene_i];
                    dialogDesc.text = string.Empty;
                    dialog.gameObject.SetActive(true);
                    // play sound
                    PlaySound(3);
                    DialogButton(8);
                    // state
                    rewardCount = 0;
                    rewardState = 5;
                }
                // 任务完成全部显示
                else if ((gameMode == 0 && missionsPassed == 5) || (gameMode == 1 && missionsPassed == 5) || (gameMode == 2 && missionsPassed == 5))
                {
                    dialogTitle.text = menuText.tarrDynamic[26];
                    dialogDesc.text = menuText.tarrDynamic[27];
                    dialog.gameObject.SetActive(true);
                    PlaySound(0);
                    DialogButton(7);
                    // state
                    rewardCount = 0;
                    rewardState = 6;
                }
                // 显示下一个任务
                else
                {
                    // With no reward, the selection moves on to the next mission and the arrows
                    // fold at once.
                    ButtonMissionR();
                    // state
                    rewardCount = 0;
                    rewardState = 3;
                }
            }
        }
        // 任务折叠箭头
        else if (rewardState == 3)
        {
            // Between fixed steps 15 and 45 both fold parts ease toward y = 0 at a rate of 5 per
            // second; at 45 they snap to 0 and the hidden parts return.
            if (rewardCount > 15)
            {
                // fold arrows
                Vector2 upperPos = rewardHide[0].anchoredPosition;
                upperPos.y = rewardHide[0].anchoredPosition.y + 5f * Time.deltaTime * (0 - rewardHide[0].anchoredPosition.y);
                rewardHide[0].anchoredPosition = upperPos;
                Vector2 lowerPos = rewardHide[1].anchoredPosition;
                lowerPos.y = rewardHide[1].anchoredPosition.y + 5f * Time.deltaTime * (0 - rewardHide[1].anchoredPosition.y);
                rewardHide[1].anchoredPosition = lowerPos;
            }
            // end
            if (rewardCount > 45)
            {
                Vector2 upperPos = rewardHide[0].anchoredPosition;
                upperPos.y = 0;
                rewardHide[0].anchoredPosition = upperPos;
                Vector2 lowerPos = rewardHide[1].anchoredPosition;
                lowerPos.y = 0;
                rewardHide[1].anchoredPosition = lowerPos;
                rewardHide[2].gameObject.SetActive(true);
                rewardHide[3].gameObject.SetActive(true);
                // state
                rewardCount = 0;
                // The sequence ends here: the escape key works again and the pending reward flag
                // is cleared in memory and in PlayerPrefs.
                rewardState = 0;
                missionPassed = 0;
                PlayerPrefs.SetInt("MissionPassed", 0);
                // 显示 credit
                if ((gameMode == 1 && missionsPassed == 20) || (gameMode == 2 && missionsPassed == 20))
                {
                    HideAllMenu();
                    ButtonCredit();
                    isEndCredit = true;
                }
                else if (gameMode == 0 && missionsPassed == 10)
                {
                    HideAllMenu();
                    ButtonCampaigns();
                }

            }
        }

        // 解锁场景
        else if (rewardState == 4)
        {
            // Runs once the gold dialog is closed (rewardCount 31). It applies the matching scene
            // unlock, if any; otherwise it goes to the -1 pause.
            if (rewardCount > 30)
            {
                // 检查场景解锁
                int scene_i = 0;
                int found = 0;
                for (int j = 0; j < GameData.sceneUnlock.Length; j++)
                {
                    if (GameData.sceneUnlock[j].gameMode == gameMode && GameData.sceneUnlock[j].missionID == missionsPassed - 1)
                    {
                        GameData.gameSave.sceneUnlock[j] = 1;
                        scene_i = j;
                        found = 5;
                        break;
                    }
                }
                // 显示场景解锁对话框
                if (found == 5)
                {
                    dialogTitle.text = menuText.tarrDynamic[25];
                    imageSceneUnlocked.sprite = picsScene[scene_i];
                    dialogDesc.text = string.Empty;
                    dialog.gameObject.SetActive(true);
                    // play sound
                    PlaySound(3);
                    DialogButton(8);
                    // state
                    rewardCount = 0;
                    rewardState = 5;
                }
                else
                {
                    rewardCount = 0;
                    rewardState = -1;
                }
            }
        }
        // 场景解锁
        else if (rewardState == 5)
        {
            // States 5 and 6 also wait for a dialog button, then pass to the -1 pause.
            if (rewardCount > 30)
            {
                // state
                rewardCount = 0;
                rewardState = -1;
            }
        }
        // 检查其他战役任务是否完成
        else if (rewardState == 6)
        {
            if (rewardCount > 30)
            {
                // state
                rewardCount = 0;
                rewardState = -1;
            }
        }
        // 切换到下一个任务
        else if (rewardState == -1)
        {
            // rewardCount counts again in state -1, so after 30 fixed steps the next mission is
            // selected and the arrows fold.
            if (rewardCount > 30)
            {
                ButtonMissionR();
                // state
                rewardCount = 0;
                rewardState = 3;
            }
        }
    }
    // left mission
    public virtual void ButtonMissionL()
    {
        PlaySound(0);
        if (missionID[gameMode] > 0)
        {
            missionID[gameMode]--;
        }
        UpdateMission();
        BrarefenSdkManager.instance.ShowInterstitialAdsControl();
    }
    // right mission
    public virtual void ButtonMissionR()
    {
        PlaySound(0);
        if (missionID[gameMode] < GameData.campaignData[gameMode].missionData.Length - 1)
        {
            missionID[gameMode]++;
        }
        UpdateMission();
        BrarefenSdkManager.instance.ShowInterstitialAdsControl();
    }
    /// <summary>
    /// Mission state -1 is locked, 1 is completed, and anything else is unlocked. The selected dot
    /// is drawn at 1.5 times size, and a locked selection shows its diamond unlock price.
    /// </summary>
    public virtual void UpdateMission()
    {
        for (int i = 0; i < GameData.campaignData[gameMode].missionData.Length; i++)
        {
            dotsMission[i].transform.localScale = 1f * Vector3.one;
            if (GameData.gameSave.campaignSave[gameMode].missionState[i] == -1)
            {
                dotsMission[i].sprite = dotSprite[0];
            }
            else if (GameData.gameSave.campaignSave[gameMode].missionState[i] == 1)
            {
                dotsMission[i].sprite = dotSprite[2];
            }
            else
            {
                dotsMission[i].sprite = dotSprite[1];
            }
        }
        dotsMission[missionID[gameMode]].transform.localScale = 1.5f * Vector3.one;
        if (GameData.gameSave.campaignSave[gameMode].missionState[missionID[gameMode]] >= 0)
        {
            menuLocked.gameObject.SetActive(false);
            menuUnlocked.gameObject.SetActive(true);
        }
        else
        {
            textUnlockGold.text = GameData.campaignData[gameMode].missionData[missionID[gameMode]].unlockGold.ToString();
            menuLocked.gameObject.SetActive(true);
            menuUnlocked.gameObject.SetActive(false);
        }
    }
    // mission menu
    public virtual void ButtonMission()
    {
        PlaySound(0);
        menuID = 11;
        canvasMission.gameObject.SetActive(false);
        ButtonScene(missionID[gameMode]);
    }
    // 解锁任务
    public virtual void ButtonUnlockMission()
    {
        // Spends diamonds to change the mission from locked (-1) to unlocked (0). If there are too
        // few diamonds, the not-enough-diamonds dialog opens.
        if (GameData.gameSave.diamonds >= GameData.campaignData[gameMode].missionData[missionID[gameMode]].unlockGold)
        {
            PlaySound(0);
            
            // decrease diamonds
            GameData.gameSave.diamonds -= GameData.campaignData[gameMode].missionData[missionID[gameMode]].unlockGold;
            GameData.gameSave.totalGoldSpent += GameData.campaignData[gameMode].missionData[missionID[gameMode]].unlockGold;
            GameData.gameSave.campaignSave[gameMode].missionState[missionID[gameMode]] = 0;
            
            UpdateMission();
            menuMission.InitMission();
            GameData.SaveGame();
        }
        else
        {
            PlaySound(1);
            
            dialogTitle.text = menuText.tarrDynamic[28];
            dialogDesc.text = menuText.tarrDynamic[29];
            dialog.gameObject.SetActive(true);
            DialogButton(2);
        }
    }
    // game menu
    public virtual void ButtonScene(int sID)
    {
        PlaySound(0);
        if (gameMode < 10)
        {
            missionID[gameMode] = sID;
        }
        else if (sID != 6) // 禁用hanger场景
        {
            mapID = sID;
        }

        // 恢复旋转
        for(int c=0; c<4; c++){
           Vector3 deltaScale = uiDelta[c].localScale;
           deltaScale.x = 0;
           uiDelta[c].localScale = deltaScale;
        }

        // move specs to upgrade position
        menuPlane.gameObject.SetActive(true);
        Vector3 panelPos = panelSpec.transform.localPosition;
        panelPos.y = -215;
        panelSpec.transform.localPosition = panelPos;
        menuUpgrade.gameObject.SetActive(false);

        // change menu
        canvasScene.gameObject.SetActive(false);
        canvasHanger.gameObject.SetActive(true);
        textTitle.text = menuText.tarrDynamic[3];

        // update menu ID
        if (menuID == 2)
        {
            menuID = 21;
        }
        else if (menuID == 3)
        {
            menuID = 31;
        }
        else if (menuID == 0)
        {
            menuID = 4;
        }

        // HANGER menu only
        for (int i = 0; i < dots.Length; i++)
        {
            if (dots[i] != null)
            {
                Destroy(dots[i].gameObject);
            }
        }
        // Survival 1 offers 11 planes; survival 2 and the main hangar add plane IDs 10, 11 and 12
        // for 14 in total. Campaigns use the mission's own list.
        if (menuID == 21)
        {
            hangerPlanes = new int[] { 0, 2, 4, 13, 6, 8, 1, 3, 5, 7, 9 };
        }
        else if (menuID == 31 || menuID == 4)
        {
            hangerPlanes = new int[] { 0, 2, 4, 13, 6, 8, 10, 12, 1, 3, 5, 7, 9, 11 };
        }
        else
        {
            hangerPlanes = GameData.campaignData[gameMode].missionData[missionID[gameMode]].hangerPlanes;
        }

        // check hanger_i
        if (menuID == 4)
        {
            for (int i = 0; i < hangerPlanes.Length; i++)
            {
                if (planeID == hangerPlanes[i])
                {
                    hanger_i = i;
                    break;
                }
            }
        }
        else if (menuID == 11 && gameMode > 0)
        {
            // campaign mode 2 & 3 show only finished planes
            hanger_i = 0;
            for (int i = 0; i < hangerPlanes.Length; i++)
            {
                if (GameData.gameSave.planeSave[hangerPlanes[i]].state == 1)
                {
                    hanger_i = i;
                }
            }
        }
        else
        {
            // survival mode and campaign mode 1 show default plane
            hanger_i = 0;
        }

        // update hanger
        InitPlane(hangerPlanes[hanger_i]);

        // update dot UI
        if (hangerPlanes.Length > 1)
        {
            dots = new Image[hangerPlanes.Length];
            for (int i = 0; i < hangerPlanes.Length; i++)
            {
                dots[i] = (Image)Instantiate(hangerDot);
                dots[i].transform.SetParent(menuPlane, false);
                int xpos = 20 * (i * 2 - hangerPlanes.Length + 1);
                Vector3 dotPos = dots[i].transform.localPosition;
                dotPos.x = xpos;
                dots[i].transform.localPosition = dotPos;
            }
            UpdateHanger();
            buttonLeft.gameObject.SetActive(true);
            buttonRight.gameObject.SetActive(true);
        }
        else
        {
            buttonLeft.gameObject.SetActive(false);
            buttonRight.gameObject.SetActive(false);
        }

        // stop menu animation
        Vector3 orbitAngles = Orbit.eulerAngles;
        orbitAngles.x = 5;
        Orbit.eulerAngles = orbitAngles;

        orbitAngles = Orbit.eulerAngles;
        orbitAngles.y = 150;
        Orbit.eulerAngles = orbitAngles;

        Vector3 camLocalPos = camPos.localPosition;
        camLocalPos.z = -30;
        camPos.localPosition = camLocalPos;

        Vector3 orbitPos = Orbit.position;
        orbitPos.y = 2;
        Orbit.position = orbitPos;
        dir = 0;
    }
    // select texture
    public virtual void ToggleSky(int sID)
    {
        PlaySound(0);
        skyID = sID;
    }
    // update hanger
    public virtual void UpdateHanger()
    {
        if (hangerPlanes.Length >= 2)
        {
            for (int i = 0; i < hangerPlanes.Length; i++)
            {
                dots[i].transform.localScale = 1f * Vector3.one;
                if (GameData.gameSave.planeSave[hangerPlanes[i]].state == 1)
                {
                    dots[i].sprite = dotSprite[2];
                }
                else if (GameData.gameSave.planeSave[hangerPlanes[i]].state == 2)
                {
                    dots[i].sprite = dotSprite[1];
                }
                else
                {
                    dots[i].sprite = dotSprite[0];
                }
            }
            dots[hanger_i].transform.localScale = 1.5f * Vector3.one;
        }
    }
    // left hanger
    public virtual void ButtonLeft()
    {
        PlaySound(0);
        if (hanger_i > 0)
        {
            hanger_i--;
            InitPlane(hangerPlanes[hanger_i]);
            UpdateHanger();
        }
        BrarefenSdkManager.instance.ShowInterstitialAdsControl();
    }
    // right hanger
    public virtual void ButtonRight()
    {
        PlaySound(0);
        if (hanger_i < hangerPlanes.Length-1)
        {
            hanger_i++;
            InitPlane(hangerPlanes[hanger_i]);
            UpdateHanger();
        }
        BrarefenSdkManager.instance.ShowInterstitialAdsControl();
    }
    // start button
    public virtual void ButtonStart()
    {
        // plane PV check
        if ((gameMode > 0) && (gameMode < 10))
        {
            PlaySound(1);
            if (planePV[planeID] + 0.001f < GameData.campaignData[gameMode].missionData[missionID[gameMode]].PV)
            {
                dialogTitle.text = menuText.tarrDynamic[30];
                dialogDesc.text = menuText.tarrDynamic[31];
                dialog.gameObject.SetActive(true);
                DialogButton(6);
                return;
            }
        }
        // Fuel cost: the mission's own cost in campaigns, 0 in survival mode 20, and 3 in any
        // other mode.
        int fuelCost;
        if (gameMode < 10)
        {
            fuelCost = GameData.campaignData[gameMode].missionData[missionID[gameMode]].fuel;
        }
        else if (gameMode == 20)
        {
            fuelCost = 0;
        }
        else
        {
            fuelCost = 3;
        }
        if (GameData.gameSave.fuel >= fuelCost)
        {
            PlaySound(0);
            GameData.gameSave.fuel -= fuelCost;

            PlayerPrefs.SetInt("GameMode", gameMode);
            PlayerPrefs.SetInt("MapID", mapID);
            PlayerPrefs.SetInt("MissionID0", missionID[0]);
            PlayerPrefs.SetInt("MissionID1", missionID[1]);
            PlayerPrefs.SetInt("MissionID2", missionID[2]);
            PlayerPrefs.SetInt("SkyID", skyID);
            PlayerPrefs.SetInt("PlaneID", planeID);

            // Only campaign starts set the secondary weapon and count toward missionStarts, which
            // also chooses the splash picture.
            if (gameMode < 10)
            {
                PlayerPrefs.SetInt("SecWeapon", GameData.campaignData[gameMode].missionData[missionID[gameMode]].sec_weapon);
                GameData.gameSave.missionStarts++;
            }

            // 设置飞机的附加参数（SPEC）
            for (int d = 0; d < 4; d++)
            {
                float plus = GameData.gameSave.planeSave[planeID].upgradeStage[d] * GameData.planeData[planeID].plus[d];
                this.playerSpec[d] = GameData.planeData[planeID].spec[d] + plus;
            }
            PlayerPrefs.SetFloat("playerSpec0", this.playerSpec[0]);
            PlayerPrefs.SetFloat("playerSpec1", this.playerSpec[1]);
            PlayerPrefs.SetFloat("playerSpec2", this.playerSpec[2]);
            PlayerPrefs.SetFloat("playerSpec3", this.playerSpec[3]);
            // Replay 0 marks a fresh start; LoadMission writes 1 for the same settings.
            PlayerPrefs.SetInt("Replay", 0);

            SaveMission();
            GameData.SaveGame();
            fadeDir = 1;
            fadeCount = 0;
            fadeImage.gameObject.SetActive(true);
        }
        else
        {
            PlaySound(1);

            dialogTitle.text = menuText.tarrDynamic[32];
            dialogDesc.text = menuText.tarrDynamic[33] + fuelCost.ToString("#,##0") + menuText.tarrDynamic[34];
            dialog.gameObject.SetActive(true);
            ChangeUI();
            DialogButton(4);
           
        }
         Debug.Log("开始任务");
        // The interstitial call runs after both a start and a fuel refusal, but not after a PV
        // refusal, which returns earlier.
        BrarefenSdkManager.instance.ShowInterstitialAds();
    }
    // save
    public virtual void SaveMission()
    {
        FileStream fileStream = new FileStream(Application.persistentDataPath + "/Mission.dat", FileMode.Create, FileAccess.ReadWrite);
        BinaryWriter binaryWriter = new BinaryWriter(fileStream);
        binaryWriter.Write(this.gameMode);
        binaryWriter.Write(this.mapID);
        binaryWriter.Write(this.skyID);
        binaryWriter.Write(this.planeID);
        for (int i = 0; i < 3; i++)
        {
            binaryWriter.Write(this.missionID[i]);
        }
        for (int j = 0; j < 4; j++)
        {
            binaryWriter.Write(this.playerSpec[j]);
        }
        binaryWriter.Close();
        fileStream.Close();
    }
    // load
    public virtual void LoadMission()
    {
        FileStream fileStream = new FileStream(Application.persistentDataPath + "/Mission.dat", FileMode.Open, FileAccess.Read);
        BinaryReader binaryReader = new BinaryReader(fileStream);
        this.gameMode = binaryReader.ReadInt32();
        this.mapID = binaryReader.ReadInt32();
        this.skyID = binaryReader.ReadInt32();
        this.planeID = binaryReader.ReadInt32();
        for (int i = 0; i < 3; i++)
        {
            this.missionID[i] = binaryReader.ReadInt32();
        }
        for (int j = 0; j < 4; j++)
        {
            this.playerSpec[j] = binaryReader.ReadSingle();
        }
        binaryReader.Close();
        fileStream.Close();

        PlayerPrefs.SetInt("GameMode", gameMode);
        PlayerPrefs.SetInt("MapID", mapID);
        PlayerPrefs.SetInt("MissionID0", missionID[0]);
        PlayerPrefs.SetInt("MissionID1", missionID[1]);
        PlayerPrefs.SetInt("MissionID2", missionID[2]);
        PlayerPrefs.SetInt("SkyID", skyID);
        PlayerPrefs.SetInt("PlaneID", planeID);
        PlayerPrefs.SetFloat("playerSpec0", this.playerSpec[0]);
        PlayerPrefs.SetFloat("playerSpec1", this.playerSpec[1]);
        PlayerPrefs.SetFloat("playerSpec2", this.playerSpec[2]);
        PlayerPrefs.SetFloat("playerSpec3", this.playerSpec[3]);
        PlayerPrefs.SetInt("Replay", 1);

        fadeDir = 1;
        fadeCount = 0;
        fadeImage.gameObject.SetActive(true);
    }
    // upgrade button
    public virtual void ButtonUpgrade()
    {
        PlaySound(0);
        textTitle.text = menuText.tarrDynamic[10];
        if (menuID == 11)
        {
            menuID = 12;
        }
        else if (menuID == 21)
        {
            menuID = 22;
        }
        else if (menuID == 31)
        {
            menuID = 32;
        }
        else if (menuID == 4)
        {
            menuID = 42;
        }

        ButtonSpecs();
        // 开启升级
        menuPlane.gameObject.SetActive(false);

        menuUpgrade.gameObject.SetActive(true);

        // Moves the spec panel up to y = 200 for the upgrade layout; ButtonScene and ButtonBack
        // put it back at -215.
        Vector3 panelPos = panelSpec.transform.localPosition;
        panelPos.y = 200;
        panelSpec.transform.localPosition = panelPos;

    }
    // buy button
    public virtual void ButtonBuyPlane()
    {
        if (GameData.gameSave.funds >= GameData.planeData[planeID].priceFund)
        {
            PlaySound(0);
            dialogTitle.text = menuText.tarrDynamic[35];
            dialogDesc.text = menuText.tarrDynamic[36];
            dialog.gameObject.SetActive(true);
            DialogButton(1);
        }
        else
        {
            PlaySound(1);
            dialogTitle.text = menuText.tarrDynamic[37];
            dialogDesc.text = menuText.tarrDynamic[38];
            dialog.gameObject.SetActive(true);
            DialogButton(3);
        }
         Debug.Log("ButtonBuyPlane");
        BrarefenSdkManager.instance.ShowInterstitialAds();
    }
    // finish button
    public virtual void ButtonBuyFin()
    {
        if (GameData.gameSave.diamonds >= finishBD)
        {
            PlaySound(0);
            GameData.gameSave.diamonds -= finishBD;
            GameData.gameSave.totalGoldSpent += finishBD;
            // 1: available
            GameData.gameSave.planeSave[planeID].state = 1;
            GameData.gameSave.planeSave[planeID].finishTime = 0;

            if (menuID == 4)
            {
                panelStart.gameObject.SetActive(false);
                panelUpgrade.gameObject.SetActive(true);
                if (planeID == 10 || planeID == 11 || planeID == 12) // 禁用直升机升级
                {
                    upgradeEnabled[1].gameObject.SetActive(false);
                    upgradeDisabled[1].gameObject.SetActive(true);
                }
                else
                {
                    upgradeEnabled[1].gameObject.SetActive(true);
                    upgradeDisabled[1].gameObject.SetActive(false);
                }

            }
            else
            {
                panelStart.gameObject.SetActive(true);
                if (planeID == 10 || planeID == 11 || planeID == 12) // 禁用直升机升级
                {
                    upgradeEnabled[0].gameObject.SetActive(false);
                    upgradeDisabled[0].gameObject.SetActive(true);
                }
                else
                {
                    upgradeEnabled[0].gameObject.SetActive(true);
                    upgradeDisabled[0].gameObject.SetActive(false);
                }

                panelUpgrade.gameObject.SetActive(false);
            }
            panelTraining.gameObject.SetActive(false);
            panelBuy.gameObject.SetActive(false);
            panelFinish.gameObject.SetActive(false);

            UpdateHanger();
            ButtonSpecs();
            GameData.SaveGame();
        }
        else
        {
            PlaySound(1);
            dialogTitle.text = menuText.tarrDynamic[28];
            dialogDesc.text = menuText.tarrDynamic[29];
            dialog.gameObject.SetActive(true);
            DialogButton(2);
        }
        Debug.Log("ButtonBuyFin");
        BrarefenSdkManager.instance.ShowInterstitialAds();
    }
    // confirm buy plane
    public virtual void ButtonDialBuy()
    {
        PlaySound(0);
        dialog.gameObject.SetActive(false);

        // decrease funds
        GameData.gameSave.funds -= GameData.planeData[planeID].priceFund;
        GameData.gameSave.totalFundsSpent += GameData.planeData[planeID].priceFund;
        // 2: finishing
        GameData.gameSave.planeSave[planeID].state = 2;
        GameData.gameSave.planeSave[planeID].finishTime = DateTime.UtcNow.Ticks + GameData.planeData[planeID].time;
        // show finish time remaining & reset finish button cost
        TimeSpan t = new TimeSpan(GameData.planeData[planeID].time);
        // This label is a plain HH:MM:SS. The UpdateTime call that follows replaces it with the
        // prefixed remaining-time text.
        textFinishTime.text = t.Hours.ToString("D2") + ":" + t.Minutes.ToString("D2") + ":" + t.Seconds.ToString("D2");
        panelFinish.gameObject.SetActive(true);
        panelStart.gameObject.SetActive(false);
        panelBuy.gameObject.SetActive(false);
        // update time
        UpdateTime();

        // refresh hanger
        UpdateHanger();
        GameData.SaveGame();
        Debug.Log("ButtonDialBuy");

    }
    // spec buttons
    public virtual void ButtonSpecs()
    {
        int stagesDone = 0;
        this.planePV[planeID] = 0f;
        for (int i = 0; i < 4; i++)
        {
            // calculate
            int upgradestage = GameData.gameSave.planeSave[planeID].upgradeStage[i] + 1;
            float bonus = GameData.gameSave.planeSave[planeID].upgradeStage[i] * GameData.planeData[planeID].plus[i];

            Vector3 specScale = uiSpec[i].localScale;
            specScale.x = GameData.planeData[planeID].spec[i] + bonus;
            uiSpec[i].localScale = specScale;
            this.planePV[planeID] += GameData.planeData[planeID].spec[i] + bonus;
            Vector3 deltaScale = uiDelta[i].localScale;
            deltaScale.x = 0;
            uiDelta[i].localScale = deltaScale;

            // stages
            textSpecStages[i].text = GameData.gameSave.planeSave[planeID].upgradeStage[i].ToString() + "<size=30>/ 5</size>";
            stagesDone += GameData.gameSave.planeSave[planeID].upgradeStage[i];

            // upgrade buttons
            if (upgradestage <= 5)
            {
                // available button
                if (GameData.gameSave.planeSave[planeID].upgradeState[i] == 0)
                {
                    textUTime[i].text = menuText.tarrDynamic[17];
                    bonus = upgradestage * GameData.planeData[planeID].plus[i];

                    // show the +x
                    if (menuID == 12 || menuID == 22 || menuID == 32 || menuID == 42)
                    {
                        Vector3 deltaScale2 = uiDelta[i].localScale;
                        deltaScale2.x = GameData.planeData[planeID].spec[i] + bonus;
                        uiDelta[i].localScale = deltaScale2;
                    }

                    // A slot whose fund price is 0 is sold for diamonds instead.
                    if (GameData.planeData[planeID].upgradeData[upgradestage - 1].priceFund != 0)
                    {
                        textUPrice[i].text = GameData.planeData[planeID].upgradeData[upgradestage - 1].priceFund.ToString("#,##0");
                        buttonUpgradeBuy[i].gameObject.SetActive(true);
                        buttonUpgradeBuyGold[i].gameObject.SetActive(false);
                        buttonUpgradeFin[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        textUPriceGold[i].text = GameData.planeData[planeID].upgradeData[upgradestage - 1].priceDiamond.ToString("#,##0");
                        buttonUpgradeBuy[i].gameObject.SetActive(false);
                        buttonUpgradeBuyGold[i].gameObject.SetActive(true);
                        buttonUpgradeFin[i].gameObject.SetActive(false);
                    }
                }
                // inprogress button
                else if (GameData.gameSave.planeSave[planeID].upgradeState[i] == 2)
                {
                    // show the +x
                    bonus = upgradestage * GameData.planeData[planeID].plus[i];
                    if (menuID == 12 || menuID == 22 || menuID == 32 || menuID == 42)
                    {
                        Vector3 deltaScale3 = uiDelta[i].localScale;
                        deltaScale3.x = GameData.planeData[planeID].spec[i] + bonus;
                        uiDelta[i].localScale = deltaScale3;
                    }

                    buttonUpgradeBuy[i].gameObject.SetActive(false);
                    buttonUpgradeBuyGold[i].gameObject.SetActive(false);
                    buttonUpgradeFin[i].gameObject.SetActive(true);
                }
            }
            // none available if > 5
            else
            {
                textUTime[i].text = string.Empty;
                buttonUpgradeBuy[i].gameObject.SetActive(false);
                buttonUpgradeBuyGold[i].gameObject.SetActive(false);
                buttonUpgradeFin[i].gameObject.SetActive(false);
            }
        }
        this.planePV[planeID] *= 25;
        // Same PV display as InitPlane, refreshed because an upgrade may have raised it past the
        // mission requirement.
        if (gameMode < 10)
        {
            if (planePV[planeID] + 0.001f < GameData.campaignData[gameMode].missionData[missionID[gameMode]].PV)
            {
                textPV.text = "<color=red>" + planePV[planeID].ToString("#,##0.0") + "</color>";
                textMissionPV.text = menuText.tarrDynamic[15] + "<color=red><b>" + GameData.campaignData[gameMode].missionData[missionID[gameMode]].PV.ToString("#,##0.0") + "</b></color>";
            }
            else
            {
                textPV.text = planePV[planeID].ToString("#,##0.0");
                textMissionPV.text = menuText.tarrDynamic[15] + "<b>" + GameData.campaignData[gameMode].missionData[missionID[gameMode]].PV.ToString("#,##0.0") + "</b>";
            }
        }
        else
        {
            textPV.text = planePV[planeID].ToString("#,##0.0");
        }

        // update upgrade time
        UpdateTime();
        textUFinished[0].text = stagesDone + "/20";
        textUFinished[1].text = textUFinished[0].text;
    }
    // buy a plane upgrade button
    public virtual void ButtonBuyUpgrade(int sID)
    {
        int upgradestage = GameData.gameSave.planeSave[planeID].upgradeStage[sID];
        if (GameData.gameSave.funds >= GameData.planeData[planeID].upgradeData[upgradestage].priceFund)
        {
            PlaySound(0);

            //decrease funds
            GameData.gameSave.funds -= GameData.planeData[planeID].upgradeData[upgradestage].priceFund;
            GameData.gameSave.totalFundsSpent += GameData.planeData[planeID].upgradeData[upgradestage].priceFund;
            // 2: upgrading
            GameData.gameSave.planeSave[planeID].upgradeState[sID] = 2;
            GameData.gameSave.planeSave[planeID].upgradeTime[sID] = DateTime.UtcNow.Ticks + GameData.planeData[planeID].upgradeData[upgradestage].time;

            // update panel
            ButtonSpecs();

            GameData.SaveGame();
        }
        else
        {
            PlaySound(1);
            dialogTitle.text = menuText.tarrDynamic[37];
            dialogDesc.text = menuText.tarrDynamic[38];
            dialog.gameObject.SetActive(true);
            DialogButton(3);
        }
        Debug.Log("ButtonBuyUpgrade");
        BrarefenSdkManager.instance.ShowInterstitialAds();
    }
    // buy a plane upgrade gold button
    public virtual void ButtonBuyUpgradeGold(int sID)
    {
        int upgradestage = GameData.gameSave.planeSave[planeID].upgradeStage[sID];
        if (GameData.gameSave.diamonds >= GameData.planeData[planeID].upgradeData[upgradestage].priceDiamond)
        {
            PlaySound(0);
            
            // decrease diamonds
            GameData.gameSave.diamonds -= GameData.planeData[planeID].upgradeData[upgradestage].priceDiamond;
            GameData.gameSave.totalGoldSpent += GameData.planeData[planeID].upgradeData[upgradestage].priceDiamond;
            GameData.gameSave.planeSave[planeID].upgradeStage[sID]++;

            // update panel
            ButtonSpecs();

            GameData.SaveGame();
        }
        else
        {
            PlaySound(1);
            
            dialogTitle.text = menuText.tarrDynamic[28];
            dialogDesc.text = menuText.tarrDynamic[29];
            dialog.gameObject.SetActive(true);
            DialogButton(2);
        }
        Debug.Log("ButtonBuyUpgradeGold");
    }
    // finish a plane upgrade button
    public virtual void ButtonUpgradeFin(int sID)
    {
        if (GameData.gameSave.diamonds >= finishUD[sID])
        {
            PlaySound(0);
            
            GameData.gameSave.diamonds -= finishUD[sID];
            GameData.gameSave.totalGoldSpent += finishUD[sID];
            // 0: available
            GameData.gameSave.planeSave[planeID].upgradeState[sID] = 0;
            GameData.gameSave.planeSave[planeID].upgradeStage[sID]++;
            GameData.gameSave.planeSave[planeID].upgradeTime[sID] = 0;

            ButtonSpecs();

            GameData.SaveGame();
        }
        else
        {
            PlaySound(1);
           
            dialogTitle.text = menuText.tarrDynamic[28];
            dialogDesc.text = menuText.tarrDynamic[29];
            dialog.gameObject.SetActive(true);
            DialogButton(2);
            Debug.Log("ButtonUpgradeFin");
        }
    }
    /// <summary>
    /// 标签切换钻石商店
    /// </summary>
    public void ButtonStore(int tab)
    {
       
        PlaySound(0);
        HideAllMenu();
        // hide banner
        if (menuID == 7 && jsInterface)
        {
            jsInterface.jsHideBanner();
        }
        // back to previous page
        if (menuID != -1)
        {
            menuBackID = menuID;
        }
        menuID = -1;
        textTitle.text = menuText.tarrDynamic[11];

        // menu display UI
        canvasStore.gameObject.SetActive(true);

        // store selection
        scrollFund.horizontalNormalizedPosition = -2f;
        scrollDiamond.horizontalNormalizedPosition = -2f;
        // store tabs
        if (tab == 0)
        //packs
        {
            toggleDiamond.isOn = false;
            toggleFund.isOn = false;
            togglePack.isOn = true;
            ToggleDiamond(false);
            ToggleFund(false);
            TogglePack(true);
        }
        if (tab == 1)
        // funds
        {
            toggleDiamond.isOn = false;
            toggleFund.isOn = true;
            togglePack.isOn = false;
            ToggleDiamond(false);
            ToggleFund(true);
            TogglePack(false);
        }
        if (tab == 2)
        // diamonds
        {
            toggleDiamond.isOn = true;
            toggleFund.isOn = false;
            togglePack.isOn = false;
            ToggleDiamond(true);
            ToggleFund(false);
            TogglePack(false);
        }
    }
    /// <summary>
    /// iap product 
    /// </summary>
    public virtual void ButtonBuyProduct(int product_i)
    {
        
        PlaySound(0);
         jsInterface.jsProductReceived(product_i);
        Debug.Log("ButtonBuyProduct "+product_i);
    }
    // iap success 
    public virtual void ProductSuccess(int kind, long amountG, long amountC)
    {
         
        //1=金币 2=钻石  3=大礼包
        if (kind >= 1 && kind <= 3)
        {
            PlaySound(0);
            dialogTitle.text = menuText.tarrDynamic[41];
            if (kind == 1)
            {
                dialogDesc.text = menuText.tarrDynamic[43].Replace("GG", amountG.ToString("#,##0"));
            }
            else if (kind == 2)
            {
                dialogDesc.text = menuText.tarrDynamic[44].Replace("CC", amountC.ToString("#,##0"));
            }
            else if (kind == 3)
            {
                dialogDesc.text = menuText.tarrDynamic[45].Replace("GG", amountG.ToString("#,##0"));
            }
            dialogDesc.text = dialogDesc.text.Replace("CC", amountC.ToString("#,##0"));
            dialog.gameObject.SetActive(true);
            DialogButton(6);
        }
    }
    // buy fuel button
    public virtual void ButtonFuel()
    {
        PlaySound(0);
        dialogTitle.text = menuText.tarrDynamic[32];
        dialogDesc.text = string.Empty;
        dialog.gameObject.SetActive(true);
        DialogButton(4);

    }
    // refil button
    public virtual void ButtonRefill()
    {
        if (GameData.gameSave.diamonds >= 5)
        {
            PlaySound(0);
            
            GameData.gameSave.diamonds -= 5;
            GameData.gameSave.totalGoldSpent += 5;
            GameData.gameSave.fuel = GameData.maxFuel;
            GameData.SaveGame();
            dialogDesc.text = menuText.tarrDynamic[19];
            textTime.gameObject.SetActive(false);
            buttonDialFuelFull.gameObject.SetActive(true);
            buttonDialFuel.gameObject.SetActive(false);
        }
        else
        {
            PlaySound(1);
           
            dialogTitle.text = menuText.tarrDynamic[28];
            dialogDesc.text = menuText.tarrDynamic[29];
            dialog.gameObject.SetActive(true);
            DialogButton(2);
        }

    }
    // set up dialogs
    public virtual void DialogButton(int dial)
    {
        buttonDialBuy.gameObject.SetActive(false);
        buttonDialDiam.gameObject.SetActive(false);
        buttonDialFund.gameObject.SetActive(false);
        buttonDialFuel.gameObject.SetActive(false);
        buttonDialFuelFull.gameObject.SetActive(false);
        buttonDialQuit.gameObject.SetActive(false);
        buttonDialOK.gameObject.SetActive(false);
        buttonDialRate.gameObject.SetActive(false);
        buttonDialUnlock.gameObject.SetActive(false);
        buttonDialReward.gameObject.SetActive(false);
        // buy plane
        if (dial == 1)
        {
            buttonDialBuy.gameObject.SetActive(true);
        }
        // not enough diamonds
        else if (dial == 2)
        {
            buttonDialDiam.gameObject.SetActive(true);
        }
        // not enough funds
        else if (dial == 3)
        {
            buttonDialFund.gameObject.SetActive(true);
        }
        // fuel
        else if (dial == 4)
        {
            // hide banner
            if (menuID == 7 && jsInterface)
            {
                jsInterface.jsHideBanner();
            }
            // At full fuel the countdown is hidden and the full button is shown; otherwise the
            // countdown and refill button are shown.
            if (GameData.gameSave.fuel == GameData.maxFuel)
            {
                dialogDesc.text = menuText.tarrDynamic[19];
                textTime.gameObject.SetActive(false);
                buttonDialFuelFull.gameObject.SetActive(true);
            }
            else
            {
                textTime.gameObject.SetActive(true);
                buttonDialFuel.gameObject.SetActive(true);
            }
        }
        // exit game
        else if (dial == 5)
        {
            BrarefenSdkManager.instance.OnExit();
            Debug.Log("退出游戏");
        }
        // OK
        else if (dial == 6)
        {
            buttonDialOK.gameObject.SetActive(true);
        }
        // rate
        else if (dial == 7)
        {
            buttonDialRate.gameObject.SetActive(true);
        }
        // scene unlocked
        else if (dial == 8)
        {
            buttonDialUnlock.gameObject.SetActive(true);
        }
        // 任务完成奖励
        else if (dial == 9)
        {
            buttonDialReward.gameObject.SetActive(true);
        }
    }
    // rate button
    public virtual void ButtonRate()
    {
        
        PlaySound(0);
         Application.OpenURL("market://details?id=com.example.flightgame");
        dialog.gameObject.SetActive(false);
        // dialog back to menu
        if (menuID == 10 && rewardState > 3)
        {
            rewardCount = 31;
        }
    }
    // yes button
    public virtual void ButtonYes()
    {
        PlaySound(0);
      
        GameData.SaveGame();
        Application.Quit();
    }
    // cancel button
    public virtual void ButtonCancel()
    {
       
        PlaySound(0);
        dialog.gameObject.SetActive(false);
        // dialog back to menu
        if (menuID == 10 && rewardState > 3)
        {
            rewardCount = 31;
            return;
        }
        // show banner
        if (menuID == 7 && jsInterface)
        {
            jsInterface.jsShowBanner();
        }
    }
    // back button
    public virtual void ButtonBack()
    {

        PlaySound(0);
        if (dialog.gameObject.activeSelf)
        {
            dialog.gameObject.SetActive(false);
            // dialog back to menu
            if (menuID == 10 && rewardState > 3)
            {
                rewardCount = 31;
            }
            // show banner
            else if (menuID == 7 && jsInterface)
            {
                jsInterface.jsShowBanner();
            }
        }
        else
        {
            HideAllMenu();
            // exit to dialog
            if (menuID == 0)
            {
                dialogTitle.text = menuText.tarrDynamic[48];
                dialogDesc.text = menuText.tarrDynamic[49];
                dialog.gameObject.SetActive(false);

                DialogButton(5);
            }
            else if (menuID != -1)
            {
                if (menuID == 1)  //战役
                {
                    menuBackID = 0;
                }
                else if (menuID == 2) //禁用
                {
                    menuBackID = 0;
                }
                else if (menuID == 3)  //
                {
                    menuBackID = 0;
                }
                else if (menuID == 4)  //禁用
                {
                    menuBackID = 0;
                }
                else if (menuID == 5)  //设置
                {
                    // Settings are written to PlayerPrefs only when the settings screen is left
                    // with back.
                    PlayerPrefs.SetInt("ControlMode", this.controlMode);
                    PlayerPrefs.SetInt("InvertY", this.invertY);
                    PlayerPrefs.SetFloat("volume_music", this.volume_music);
                    PlayerPrefs.SetInt("IGM", this.IGM);
                    PlayerPrefs.SetInt("RPM", this.RPM);
                    menuBackID = 0;
                }
                else if (menuID == 6) //禁用
                {
                    if (isEndCredit)
                    {
                        menuBackID = 1;
                        isEndCredit = false;
                    }
                    else
                    {
                        menuBackID = 5;
                    }
                }
                else if (menuID == 7) //状态
                {
                    menuBackID = 0;
                    // hide banner
                    if (jsInterface)
                    {
                        jsInterface.jsHideBanner();
                    }
                }
                else if (menuID == 10)  //战役关卡
                {
                    menuBackID = 1;
                }
                else if (menuID == 11)  //战役飞机
                {
                    menuBackID = 10;
                }
                else if (menuID == 21)  //禁用
                {
                    menuBackID = 2;
                }
                else if (menuID == 31)  //禁用
                {
                    menuBackID = 3;
                }
                else if (menuID == 12)  //战解关卡/飞机升级
                {
                    menuBackID = 11;
                }
                else if (menuID == 22)  //飞机升级
                {
                    menuBackID = 21;
                }
                else if (menuID == 32)  //飞机升级
                {
                    menuBackID = 31;
                }
                else if (menuID == 42)  //飞机升级
                {
                    menuBackID = 4;
                }
            }
            // main menu
            if (menuBackID == 0)
            {
                textTitle.text = string.Empty;
                canvasMain.gameObject.SetActive(true);
                // Returning from the credits keeps the current camera angles; every other return
                // resets the main-menu view and its swing.
                if (menuID != 6) // not from credit
                {
                    // reset offsets
                    Vector3 orbitAngles = Orbit.eulerAngles;
                    orbitAngles.x = 2;
                    Orbit.eulerAngles = orbitAngles;
                    orbitAngles = Orbit.eulerAngles;
                    orbitAngles.y = 150;
                    Orbit.eulerAngles = orbitAngles;
                    Vector3 camLocalPos = camPos.localPosition;
                    camLocalPos.z = -30;
                    camPos.localPosition = camLocalPos;
                    dir = 1;
                    orbitXY = new Vector2(0, 0);
                }
            }
            // campaigns
            else if (menuBackID == 1)
            {
                canvasCampaign.gameObject.SetActive(true);
                textTitle.text = menuText.tarrDynamic[0];
            }
            // survivals
            else if (menuBackID == 2)
            {
                canvasScene.gameObject.SetActive(true);
                // scene selection
                dragSnap = mapID * 0.2f;
                scrollScene.horizontalNormalizedPosition = dragSnap + 0.2f;
                textTitle.text = menuText.tarrDynamic[1];
            }
            else if (menuBackID == 3)
            {
                canvasScene.gameObject.SetActive(true);
                // scene selection
                dragSnap = mapID * 0.2f;
                scrollScene.horizontalNormalizedPosition = dragSnap + 0.2f;
                textTitle.text = menuText.tarrDynamic[2];
            }
            // settings
            else if (menuBackID == 5)
            {
                textTitle.text = menuText.tarrDynamic[4];
                canvasSetting.gameObject.SetActive(true);
            }
            // credits
            else if (menuBackID == 6)
            {
                textTitle.text = menuText.tarrDynamic[6];
                canvasCredit.gameObject.SetActive(true);
            }
            // stats
            else if (menuBackID == 7)
            {
                textTitle.text = menuText.tarrDynamic[5];
                canvasStats.gameObject.SetActive(true);
                // update banner
                if (jsInterface)
                {
                    jsInterface.jsShowBanner();
                }
            }
            // campaign mission
            else if (menuBackID == 10)
            {
                // campaign 1, 2, 3
                if (gameMode == 0)
                {
                    textTitle.text = menuText.tarrDynamic[7];
                }
                else if (gameMode == 1)
                {
                    textTitle.text = menuText.tarrDynamic[8];
                }
                else if (gameMode == 2)
                {
                    textTitle.text = menuText.tarrDynamic[9];
                }
                canvasMission.gameObject.SetActive(true);
            }
            // hanger panel
            else if (menuBackID == 11 || menuBackID == 21 || menuBackID == 31 || menuBackID == 4)
            {
                // restore spec rotation
                for(int c=0; c<4; c++){
                   Vector3 deltaScale = uiDelta[c].localScale;
                   deltaScale.x = 0;
                   uiDelta[c].localScale = deltaScale;
                }
                if(menuBackID==11) textTitle.text = menuText.tarrDynamic[3];
                else if(menuBackID==21) textTitle.text = menuText.tarrDynamic[3];
                else if(menuBackID==31) textTitle.text = menuText.tarrDynamic[3];
                else if(menuBackID==4)  textTitle.text = menuText.tarrDynamic[3];
                menuPlane.gameObject.SetActive(true);
                menuUpgrade.gameObject.SetActive(false);
                canvasHanger.gameObject.SetActive(true);
                Vector3 panelPos = panelSpec.transform.localPosition;
                panelPos.y = -215;
                panelSpec.transform.localPosition = panelPos;
            }
            // campaign upgrade panel
            else if (menuBackID == 12)
            {
                textTitle.text = menuText.tarrDynamic[10];
                canvasHanger.gameObject.SetActive(true);
            }
            else if (menuBackID == 22)
            {
                textTitle.text = menuText.tarrDynamic[10];
                canvasHanger.gameObject.SetActive(true);
            }
            else if (menuBackID == 32)
            {
                textTitle.text = menuText.tarrDynamic[10];
                canvasHanger.gameObject.SetActive(true);
            }
            else if (menuBackID == 42) // 飞机库
            {
                textTitle.text = menuText.tarrDynamic[10];
                canvasHanger.gameObject.SetActive(true);
            }
            // Updating menuID last lets the branches above read the screen being left.
            menuID = menuBackID;
        }
    }
    // store toggle钻石切换
    public virtual void ToggleDiamond(bool isOn)
    {
        PlaySound(0);
        if (isOn)
        {
            if (scrollDiamond.gameObject.activeSelf == false)
            {
                scrollDiamond.gameObject.SetActive(true);
                scrollDiamond.horizontalNormalizedPosition = -2f;
            }
        }
        else
        {
            scrollDiamond.horizontalNormalizedPosition = -2f;
            scrollDiamond.gameObject.SetActive(false);
        }
        Debug.Log("ToggleDiamond");
    }
    // store toggle 金币切换
    public virtual void ToggleFund(bool isOn)
    {
        PlaySound(0);
        if (isOn)
        {
            if (scrollFund.gameObject.activeSelf == false)
            {
                scrollFund.gameObject.SetActive(true);
                scrollFund.horizontalNormalizedPosition = -2f;
            }
        }
        else
        {
            scrollFund.horizontalNormalizedPosition = -2f;
            scrollFund.gameObject.SetActive(false);
        }
        Debug.Log("ToggleFund");
    }
    // store toggle 礼包切换
    public virtual void TogglePack(bool isOn)
    {
        PlaySound(0);
        if (isOn)
        {
            scrollPack.gameObject.SetActive(true);
        }
        else
        {
            scrollPack.gameObject.SetActive(false);
        }
        Debug.Log("TogglePack");
    }
    // setting toggle
    public virtual void ToggleControl(bool isOn)
    {
        PlaySound(0);
        if (isOn)
        {
            panelSettings[0].gameObject.SetActive(true);
        }
        else
        {
            panelSettings[0].gameObject.SetActive(false);
        }
    }
    // setting toggle
    public virtual void ToggleAudio(bool isOn)
    {
        PlaySound(0);
        if (isOn)
        {
            panelSettings[1].gameObject.SetActive(true);
        }
        else
        {
            panelSettings[1].gameObject.SetActive(false);
        }
    }
    // setting toggle
    public virtual void ToggleCloud(bool isOn)
    {
    }
    // toggle tilt控制模式切换倾斜模式
    public virtual void ToggleTilt(bool isOn)
    {
        if (isOn)
        {
            controlMode = 0; // tilt
        }
    }
    // toggle touch控制模式切换触摸模式
    public virtual void ToggleTouch(bool isOn)
    {
        if (isOn)
        {
            controlMode = 1; // touch
        }
    }
    // toggle invert Y
    public virtual void ToggleInvertY(bool isOn)
    {
        if (isOn)
        {
            invertY = 1;
        }
        else
        {
            invertY = 0;
        }
    }
    // hide all menu 
    public virtual void HideAllMenu()
    {
        canvasMain.gameObject.SetActive(false);
        canvasScene.gameObject.SetActive(false);
        canvasHanger.gameObject.SetActive(false);
        canvasStore.gameObject.SetActive(false);
        canvasCampaign.gameObject.SetActive(false);
        canvasMission.gameObject.SetActive(false);
        canvasSetting.gameObject.SetActive(false);
        canvasCredit.gameObject.SetActive(false);
        canvasStats.gameObject.SetActive(false);
        dialog.gameObject.SetActive(false);
    }
    /// <summary>
    /// Requests a rewarded video through the platform interface, if one is bound.
    /// </summary>
    public virtual void ShowRewardedAd()
{
    if(jsInterface){
        jsInterface.jsShowReward();
    }
}
// reward fuel
public virtual void HandleReward()
{
    if (GameData.gameSave.fuel < GameData.maxFuel)
    {
        GameData.gameSave.fuel++;
        GameData.SaveGame();
    }
    if (GameData.gameSave.fuel == GameData.maxFuel)
    {
        dialogDesc.text = menuText.tarrDynamic[20];
        textTime.gameObject.SetActive(false);
        buttonDialFuelFull.gameObject.SetActive(true);
        buttonDialFuel.gameObject.SetActive(false);
    }
    else
    {
        dialogDesc.text = menuText.tarrDynamic[21];
    }
}
// no reward
public virtual void DialogNoFill()
{
    dialogDesc.text = menuText.tarrDynamic[22];
    PlaySound(1);
}
// max fuel
public virtual void DialogFill() // Max Fuel
{
    dialogDesc.text = string.Empty;
}
// cloud save
public virtual void ButtonCloudSave()
{
    PlaySound(0);
    if (Social.localUser.authenticated)
    {
        buttonCloud[0].interactable = false;
        buttonCloud[1].interactable = false;
        textCloud.text = menuText.tarrDynamic[50];
        // save normal
        jsInterface.jsSaveGame();
    }
    else
    {
        Social.localUser.Authenticate(delegate (bool success)
        {
        });
    }
}
// cloud load
public virtual void ButtonCloudLoad()
{
    PlaySound(0);
    if (Social.localUser.authenticated)
    {
        buttonCloud[0].interactable = false;
        buttonCloud[1].interactable = false;
        textCloud.text = menuText.tarrDynamic[50];
        // load normal
        jsInterface.jsLoadGame();
    }
    else
    {
        Social.localUser.Authenticate(delegate (bool success)
        {
        });
    }
}
// cloud
public virtual void ButtonCloudSaveUI()
{
    PlaySound(0);
    jsInterface.jsCloudSaveUI();
}
// change volume bar
public virtual void BarVolume()
{
    volume_music = barVolume.value;
    menu_music.volume = this.volume_music;
}
// toggle engine sound
public virtual void ToggleIGM(bool isOn)
{
    if (isOn)
    {
        IGM = 1;
    }
    else
    {
        IGM = 0;
    }
}
// toggle RPM indicator
public virtual void ToggleRPM(bool isOn)
{
    if (isOn)
    {
        RPM = 1;
    }
    else
    {
        RPM = 0;
    }
}
     /// <summary>
     /// Searches the dialog's active descendants by name and hides the video icon, the label
     /// reading FREE  FUEL, and the free button. Called in Awake and again before the fuel dialog
     /// opens on a fuel refusal.
     /// </summary>
     private void ChangeUI()
    {
        RectTransform[] components = dialog.gameObject.transform.GetComponentsInChildren<RectTransform>();
        for (int i = 0; i < components.Length; i++)
        {
            // 关闭视频图标
            if (components[i].gameObject.name == "icon-video")
            {
                components[i].gameObject.SetActive(false);
            }
            // 隐藏FREE FUEL标题
            if (components[i].GetComponent<Text>() != null && components[i].gameObject.name == "Label"
                		&& components[i].GetComponent<Text>().text == "FREE  FUEL")
                    {
                        components[i].gameObject.SetActive(false);
                    }
                     // 关闭FREE按钮
                     if (components[i].gameObject.name == "Button-free")
                     {
                        components[i].gameObject.SetActive(false);
                     }
        }

    }
    /// <summary>
    /// Hides the free-reward button and starts Timer, which shows it again after 60 seconds.
    /// </summary>
    public void HideFreeGetButton()
    {
        Debug.Log("隐藏按钮");
        freeGetButton.gameObject.SetActive(false);
        StartCoroutine(Timer());
    }
    /// <summary>
    /// Draws the image button every GUI pass at a fixed pixel rect (1300, 60, 116 by 120), whatever
    /// the screen size, on a clear background so only the texture shows. A click asks the SDK
    /// manager to show the privacy page.
    /// </summary>
    private void OnGUI()
        {
            GUI.color = Color.white;
            GUI.backgroundColor = Color.clear;

            if (GUI.Button(new Rect(1300,60,116,120), AdsButton))
            {
                Debug.Log("点击更多游戏");
                BrarefenSdkManager.instance.ShowPrivacy();
            }
        }
    IEnumerator LoadTexture(string path)
    {
        WWW www = new WWW(path);
        yield return www;
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            //加载成功
            this.AdsButton = www.texture;
            Debug.Log("获取图片");

        }
         if (www.isDone)
         {
            //请求完毕，释放内存
            www.Dispose();
         }
    }
}
