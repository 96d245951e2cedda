/*
 * Runs one mission scene: it loads the mission prefab, sky, player aircraft and saved settings,
 * then drives the mission through an ordered array of objectives. Awake picks what to spawn from
 * PlayerPrefs and GameData, and Start turns on the matching canvas and music. FixedUpdate checks
 * the fail conditions and the current objective, then calls ObjInit to move to the next one.
 * ObjInit rebuilds the HUD and radar markers through InitHUD, and Update repositions those markers
 * every frame. Shared fields such as gameState, obj_index, msgCountdown and the fade counters link
 * the per-frame methods to the UI button handlers, which save progress, spend fuel and load other
 * scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

[Serializable]
public class GameControl : MonoBehaviour {
	/// <summary>
	/// Holds lists of mission prefab names, looked up under Resources/Missions. Entries 3 and 4
	/// serve modes 20 and 10, entry 5 serves the touch-control variants of campaign 0 missions 0
	/// and 1, and lower entries are indexed by the campaign gameMode.
	/// </summary>
	public MAPSTRINGS[] mapStrings;
	
	//global control
	public bool isTest = false;
	/// <summary>
	/// Found in Awake, and every use of it is guarded, so the scene also works when no JSInterface
	/// object exists.
	/// </summary>
	public JSInterface jsInterface;
	/// <summary>
	/// Sky prefabs. Modes 10 and 20 index this with skyID and campaign missions index it with the
	/// mission's own skyID.
	/// </summary>
	public Sky[] skies;
	/// <summary>
	/// Aircraft prefabs, indexed by the saved PlaneID for the player and by each survival wave's
	/// planeID for spawned enemies.
	/// </summary>
	public Airplane[] airplanes;
	public Mission mission;
	/// <summary>
	/// Current mission number per campaign, indexed by gameMode. Only entries 0 to 2 are restored
	/// from PlayerPrefs.
	/// </summary>
	public int[] missionID;
	/// <summary>
	/// Fuel that UIRetry charges for another attempt: the campaign mission's fuel value, 0 in mode
	/// 20 and 3 in any other mode.
	/// </summary>
	public int fuelcost;

	//mission control
	public Sky sky;
	/// <summary>
	/// Values below 10 select a campaign and index campaignData, missionID and mapStrings. Value 10
	/// is the survival mode used by the wave objectives and the survival result canvas. Value 20
	/// has no fuel cost, no secondary weapon and an elapsed-time readout.
	/// </summary>
	public int gameMode;
	public int mapID;
	public int skyID;
	public int playerID;
	public Airplane player;
	public float[] playerSpec;
	/// <summary>
	/// Copied to the player in Awake and to every survival enemy spawned in ObjInit.
	/// </summary>
	public bool isArcade = true;
	/// <summary>
	/// Value 1 switches to the touch layout through TouchInit and selects the alternative prefabs
	/// for campaign 0 missions 0 and 1.
	/// </summary>
	public int controlMode = 0;
	public int invertY = 0;
	/// <summary>
	/// Tilt reference. It is read from CalibX/CalibY, with a fixed default when those keys are
	/// absent, and UICalibrate overwrites it from the accelerometer.
	/// </summary>
	public Vector2 calibrate;
	/// <summary>
	/// Phase of the scene: 1 after Awake, 2 while playing, 3 after success, 4 after failure, and 10
	/// while paused. FixedUpdate runs objective logic only in state 2.
	/// </summary>
	public int gameState;
	/// <summary>
	/// Index of the current objective. It normally only grows, but the survival objective steps it
	/// back by one so that the wave-control objective runs again.
	/// </summary>
	public int obj_index;
	public Objective[] objectives;
	/// <summary>
	/// Set to 1 by boss objectives, and by location objectives whose gearState is 1. FixedUpdate's
	/// boss branch waits for all enemies while it is 1 and for all friendlies while it is 2.
	/// Reaching a waypoint resets it to 0.
	/// </summary>
	public int bossState;
	
	public SurvivalWave[] survivalWaves;
	/// <summary>
	/// Number of survival waves cleared so far. It keeps growing past the number of defined waves,
	/// and waveClamp maps it back into range.
	/// </summary>
	public int wave;
	/// <summary>
	/// Index into survivalWaves for the next wave to spawn. It stays below survivalWaves.Length by
	/// repeating the last waveRepeat waves.
	/// </summary>
	public int waveClamp;
	
	//UI control
	//GUI_cross is shared in both Control and Replay Canvas
	public CameraControl GameCam;
	public Transform GUI_cross;
	public Transform mark;
	public TouchStick ui_touchStick;
	public Slider ui_throttle;
	public Button ui_gun;
	public Button ui_bomb;
	public Image ui_circle;
	public Sprite[] ui_icon;
	public Text ui_speed;
	public Text ui_alt;
	public Text ui_weapon;
	public Image ui_gear;
	public Sprite[] ui_gearIcon;
	public RectTransform ui_blood;
	public RectTransform ui_eblood;
	public RectTransform ui_stall;
	public Transform ui_msgbox;
	public Text ui_msg;
	public Text ui_msgCine;
	public Text ui_reason;
	public Image[] ui_BH;
	public Transform ui_letterH;
	public Transform ui_letterL;
	public Transform ui_result;
	public Text[] textInfo;
	public Text textObjective;
	public Text textMissionTime;
	public Text textDistance;
	public Text textBonus;
	public Text textReward;
	public Text textSuvivalTime;
	public Text textSuvivalWaves;
	public Text textSuvivalKills;
	public Text textSuvivalReward;
	/// <summary>
	/// Counts 0 to 59 in Update, so certain work runs once per 60 rendered frames.
	/// </summary>
	public int frameCount = 0;
	/// <summary>
	/// Set from the objective's countdown in ObjInit and lowered by one each FixedUpdate until it
	/// reaches 0. Objectives that wait on it move on when it reaches 1 or 0.
	/// </summary>
	public int msgCountdown = 0;
	/// <summary>
	/// Counts up by one whenever msgCountdown goes down. At value 1 it shows the message text.
	/// </summary>
	public int msgCountUp = 0;
	/// <summary>
	/// Filled by InitHUD from the current objective's targets. hud_targets and radar_targets always
	/// have the same length and order, and Update walks all three in step.
	/// </summary>
	public Transform[] targets; //mission target list
	public Transform hud_target_pb;
	public Transform[] hud_targets;
	public Sprite[] hud_sprites;
	public Transform radar;
	public Transform radar_target_pb;
	public Transform[] radar_targets;
	public Sprite[] radar_sprites;
	public RectTransform canvasControl;
	public RectTransform canvasReplay;
	public RectTransform canvasResult;
	public RectTransform canvasDead;
	public RectTransform canvasSurvival;
	public RectTransform textFail;
	public RectTransform canvasPause;
	public RectTransform panelCalib;
	public RectTransform panelTop;
	public Image fadeImage;
	/// <summary>
	/// Direction of the full-screen fade: -1 fades out toward clear, 1 fades in toward opaque, and
	/// 0 is idle.
	/// </summary>
	public int fadeDir;
    /// <summary>
    /// Fade step from 0 to 60. UpdateFade uses fadeCount/60 as the overlay alpha, so a full fade
    /// lasts 60 Update calls.
    /// </summary>
    public int fadeCount;
	public Transform dialog;
	public Text dialogTitle;
	public Text dialogDesc;
    public Text textDebug;
	public Text textTime;
	public Text textFuelDial;
	public Transform buttonDialFuel;
	public Transform buttonDialFuelFull;
	public Transform buttonDialOK;
	
	//SFX control
	public float volume_music = 1.0f;
	/// <summary>
	/// When 1, music plays during live play.
	/// </summary>
	public int IGM;
	/// <summary>
	/// When 1, music plays during a replay.
	/// </summary>
	public int RPM = 1;
	public AudioClip[] B;
	public AudioClip[] C;
	/// <summary>
	/// Mission music source. Start loads a clip from B, and MissionFail and success swap in clips
	/// C[1] and C[0] played once.
	/// </summary>
	public AudioSource BGM;
	public AudioSource sndDialog;
	
	/// <summary>
	/// Shared loop counter used by Update, FixedUpdate, UpdateLock and UpdateBH. A method that
	/// loops over i must not be called from inside another loop over i.
	/// </summary>
	int i;
	/// <summary>
	/// Index of the next line to show in a message-type objective. ObjInit resets it to 0.
	/// </summary>
	int msg_i;

	Vector3 viewPos;
	Vector3 viewPosLead;
	float targetDist;
	float leadTime;
	Vector3 leadPos;
	Vector3 localPos;
	float localEZ;
	/// <summary>
	/// Set by UpdateLock each FixedUpdate when a red air target lies within 1 degree of the nose,
	/// after leading it for its velocity.
	/// </summary>
	public bool gunLock;
	/// <summary>
	/// Rotation toward the best lead point found by UpdateLock. It is valid only while gunLock is
	/// true.
	/// </summary>
	public Quaternion lockRotation;
	
	Vector3 dir;
	int screenshotCount = 0;
	
	/// <summary>
	/// Countdown in FixedUpdate steps before the success result panel appears. Success sets it to
	/// 90, so the panel shows 89 steps later.
	/// </summary>
	public int resultCount = 0;
	/// <summary>
	/// Nonzero when the scene is replaying a recording. It is read from the Replay pref, and a
	/// nonzero value suppresses save updates, dialog boxes and live-only UI.
	/// </summary>
	public int isReplay;
	/// <summary>
	/// Counts FixedUpdate calls in the scene.
	/// </summary>
	public long frame_i;
	/// <summary>
	/// Time.fixedTime when play begins. Mission time limits, the mode 20 clock and gameEndTime are
	/// all measured from it.
	/// </summary>
	public float gameStartTime;
	public float gameEndTime;
	/// <summary>
	/// Reset in ObjInit unless the new objective inherits the previous time limit, so a chain of
	/// inheriting objectives shares one clock.
	/// </summary>
	public float objectiveStartTime;
	public int planeKills;
	/// <summary>
	/// Reset to zero here and not increased anywhere in this class. It is divided by 30000 both
	/// when shown in the result panel and when added to totalDistance.
	/// </summary>
	public double distance;
	public GameText gameText;
	
	/// <summary>
	/// Order matters: the save data and prefs load first, then the mission prefab, then the Mission
	/// lookup, the sky and the player. The player spawns at objectives[0].initTrans, and ObjInit(0)
	/// needs the player, camera and UI already wired.
	/// </summary>
	public virtual void Awake () {
		// Registers this controller with the interface and clears the menu link, so calls routed
		// through the interface reach the game scene.
		jsInterface = (JSInterface)FindObjectOfType(typeof(JSInterface));
		if (jsInterface) {
			jsInterface.menuControl = null;
			jsInterface.gameControl = this;
		}
		
		// Loads the save only when no save is in memory yet, for example when the scene is started
		// directly rather than from the menu.
		if (GameData.gameSave == null) {
			GameData.Init();
			GameData.LoadGame();
		}
		
		if (PlayerPrefs.HasKey("GameMode")) {
			gameMode = PlayerPrefs.GetInt("GameMode");
		}
		if (PlayerPrefs.HasKey("MapID")) {
			mapID = PlayerPrefs.GetInt("MapID");
		}
		if (PlayerPrefs.HasKey("MissionID0")) {
			missionID[0] = PlayerPrefs.GetInt("MissionID0");
		}
		if (PlayerPrefs.HasKey("MissionID1")) {
			missionID[1] = PlayerPrefs.GetInt("MissionID1");
		}
		if (PlayerPrefs.HasKey("MissionID2")) {
			missionID[2] = PlayerPrefs.GetInt("MissionID2");
		}
		if (PlayerPrefs.HasKey("SkyID")) {
			skyID = PlayerPrefs.GetInt("SkyID");
		}
		
		if (PlayerPrefs.HasKey("ControlMode")) {
			controlMode = PlayerPrefs.GetInt("ControlMode");
		}
		if (PlayerPrefs.HasKey("InvertY")) {
			invertY = PlayerPrefs.GetInt("InvertY");
		}
		
		// Worked values: a campaign mission charges its data-defined fuel, mode 20 charges 0, and
		// mode 10 falls into the last branch and charges 3.
		if (gameMode < 10) {
			fuelcost = GameData.campaignData[gameMode].missionData[missionID[gameMode]].fuel;
		} else if (gameMode == 20) {
			fuelcost = 0;
		} else {
			fuelcost = 3;
		}
		
		gameText.Init();
		if (!isTest) {
			// Checks run in order. With gameMode 0, missionID[0] set to 1 and controlMode 1, the
			// third and fourth tests pick mapStrings[5].names[1] before the general campaign
			// branch is reached.
			if (gameMode == 20) {
				Instantiate(Resources.Load("Missions/" + mapStrings[3].names[mapID]));
			} else if (gameMode == 10) {
				Instantiate(Resources.Load("Missions/" + mapStrings[4].names[mapID]));
			} else if ((gameMode == 0) && (missionID[0] == 0) && (controlMode == 1)) {
					Instantiate(Resources.Load("Missions/" + mapStrings[5].names[0]));
			} else if ((gameMode == 0) && (missionID[0] == 1) && (controlMode == 1)) {
					Instantiate(Resources.Load("Missions/" + mapStrings[5].names[1]));
			} else if (gameMode < 10) {
					Instantiate(Resources.Load("Missions/" + mapStrings[gameMode].names[missionID[gameMode]]));
			}
		}
		
		// Takes whichever Mission is in the scene, either the one created above or, in test mode,
		// one placed by hand. The scene must contain one.
		mission = (Mission)FindObjectOfType(typeof(Mission));
		// Replaces the mission's text keys with their localized strings before Init runs.
		mission.texts = gameText.FindText(mission.texts);
		mission.Init();
		objectives = mission.objectives;
		survivalWaves = mission.survivalWaves;

		if ((gameMode == 10) || (gameMode == 20)) {
			sky = (Sky)Instantiate(skies[skyID]);
		} else {
			sky = (Sky)Instantiate(skies[mission.skyID]);
		}
		// Copies the chosen sky's fog, ambient light and shader globals into the scene. The camera
		// background takes the fog color so distant geometry blends into it.
		RenderSettings.fogMode = sky.fogMode;
		RenderSettings.fogColor = sky.fogColor;
		RenderSettings.fogDensity = sky.fogDensity;
		RenderSettings.ambientLight = sky.ambientLight;
		GameCam.GetComponent<Camera>().backgroundColor = sky.fogColor;
		Shader.SetGlobalColor("GlobalColor", sky.globalColor);
		Shader.SetGlobalTexture("CubeMap", sky.cubeMap);
		Shader.SetGlobalTexture("FogMap", sky.fogMap);
		
		if (PlayerPrefs.HasKey("PlaneID")) {
			playerID = PlayerPrefs.GetInt("PlaneID");
		}
		// The first objective's initTrans is the spawn point, so every mission needs at least one
		// objective with an initTrans.
		player = (Airplane)Instantiate(airplanes[playerID], objectives[0].initTrans.position, objectives[0].initTrans.rotation);
		player.isAI = false;
		player.type = -1;
		player.GCtrl = this;
		player.collisions[0].gameObject.layer = 0;
		player.collisions[1].gameObject.layer = 0;
		// Some aircraft have only two collision objects, so the third one is moved only when it
		// exists.
		if (player.collisions.Length > 2) {
			player.collisions[2].gameObject.layer = 0;
		}
		player.isArcade = isArcade;
		
		// Mode 10 starts with secondary weapon 0 and mode 20 with 4. Both hide the bomb button
		// further down, and weapon 4 also hides the gun button.
		if (gameMode == 10) {
			player.sec_weapon = 0;
		} else if (gameMode == 20) {
			player.sec_weapon = 4;
		} else {
			player.sec_weapon = mission.sec_weapon;
		}
		
		if (PlayerPrefs.HasKey("CalibX")) {
			calibrate.x = PlayerPrefs.GetFloat("CalibX");
			calibrate.y = PlayerPrefs.GetFloat("CalibY");
		} else {
			calibrate = new Vector2(-0.7071f, -0.7071f);
		}
		player.calibrate = calibrate;
		
		// Each of the four spec values keeps its serialized default unless a pref of that name
		// exists. All four are then handed to the player in one InitSpec call.
		if (PlayerPrefs.HasKey("playerSpec0")) {
			playerSpec[0] = PlayerPrefs.GetFloat("playerSpec0");
		}
		if (PlayerPrefs.HasKey("playerSpec1")) {
			playerSpec[1] = PlayerPrefs.GetFloat("playerSpec1");
		}
		if (PlayerPrefs.HasKey("playerSpec2")) {
			playerSpec[2] = PlayerPrefs.GetFloat("playerSpec2");
		}
		if (PlayerPrefs.HasKey("playerSpec3")) {
			playerSpec[3] = PlayerPrefs.GetFloat("playerSpec3");
		}
		player.InitSpec(playerSpec[0], playerSpec[1], playerSpec[2], playerSpec[3]);
	
		// A missing Replay key reads as 0, so the scene plays live by default.
		isReplay = PlayerPrefs.GetInt("Replay");
		
		if (PlayerPrefs.HasKey("volume_music")) {
			volume_music = PlayerPrefs.GetFloat("volume_music");
		}
		if (PlayerPrefs.HasKey("IGM")) {
			IGM = PlayerPrefs.GetInt("IGM");
		}
		if (PlayerPrefs.HasKey("RPM")) {
			RPM = PlayerPrefs.GetInt("RPM");
		}		
		
		// Points the camera at the player and takes the mission's home and comparison camera
		// settings before the first objective may retarget it.
		GameCam.target = player.transform;
		GameCam.ThirdCam = player.ThirdCam;
		GameCam.FPCam = player.FPCam;
		GameCam.homeCam = mission.homeCam;
		GameCam.compCamDir = mission.compCamDir;
		// Runs the first objective. It must not have a time limit of -1, because that would read
		// the objective before index 0.
		ObjInit(0);

		((Image)ui_bomb.GetComponent(typeof(Image))).sprite = ui_icon[player.sec_weapon];
		if ((player.sec_weapon == 0) || (player.sec_weapon == 4)) {
			ui_weapon.text = "";
			ui_bomb.gameObject.SetActive(false);
			if (player.sec_weapon == 4) {
				ui_gun.gameObject.SetActive(false);
			}
		} else if (player.sec_weapon == 1) {
			ui_weapon.text = player.rocketAmmo.ToString();
		} else {
			ui_weapon.text = "1";
		}

		// Gives the player a one-entry waypoint list at the spawn transform, used before any
		// objective supplies another.
		player.waypoint = new Transform[1]; //initial waypoint
		player.waypoint[0] = objectives[0].initTrans;
		
		// Both canvases stay hidden until Start shows the one that fits live or replay mode.
		canvasControl.gameObject.SetActive(false);
		canvasReplay.gameObject.SetActive(false);
		
		gameState = 1;
		
		// Undoes any pause left over from the previous scene, because timeScale and audio pause
		// persist across scene loads.
		Time.timeScale = 1.0f;
		AudioListener.pause = false;
		
		if (controlMode == 1) {
			TouchInit();
		}
		
		// Modifier and ChangeUI run last, after the UI has been placed.
		Modifier();
		ChangeUI();
		
	}

    /// <summary>
    /// Replaces three HUD label texts using fixed positions in the hierarchy: children 2 and 5
    /// under the stall indicator's parent, and child 1 under the stall indicator.
    /// GetComponentsInChildren lists the root first and then its descendants depth first, so
    /// reordering those objects changes which labels get the text.
    /// </summary>
    public void Modifier()
    {
        RectTransform[] components = ui_stall.transform.parent.gameObject.transform.GetComponentsInChildren<RectTransform>();
        RectTransform[] stallComponents = ui_stall.transform.GetComponentsInChildren<RectTransform>();
        components[2].gameObject.GetComponent<Text>().text = "速度";
        components[5].gameObject.GetComponent<Text>().text = "高度";
        stallComponents[1].gameObject.GetComponent<Text>().text = "失速";



    }
	/// <summary>
	/// Moves the controls for touch play. The throttle is shrunk to 0.8 and anchored to the right
	/// edge between 135 and 15 pixels in from it and 30 to 390 up, and the gun and gear buttons are
	/// offset to sit beside it. It also shows the touch stick and hides the calibration panel.
	/// </summary>
	public virtual void TouchInit () {
		ui_throttle.transform.localScale = new Vector3(0.8f, ui_throttle.transform.localScale.y, ui_throttle.transform.localScale.z);
		ui_throttle.transform.localScale = new Vector3(ui_throttle.transform.localScale.x, 0.8f, ui_throttle.transform.localScale.z);
		ui_throttle.GetComponent<RectTransform>().anchorMin = new Vector2(1, ui_throttle.GetComponent<RectTransform>().anchorMin.y);
		ui_throttle.GetComponent<RectTransform>().anchorMax = new Vector2(1, ui_throttle.GetComponent<RectTransform>().anchorMax.y);
		ui_throttle.GetComponent<RectTransform>().pivot = new Vector2(1, ui_throttle.GetComponent<RectTransform>().pivot.y);
		ui_throttle.GetComponent<RectTransform>().offsetMin = new Vector2(-135, ui_throttle.GetComponent<RectTransform>().offsetMin.y);
		ui_throttle.GetComponent<RectTransform>().offsetMax = new Vector2(-15, ui_throttle.GetComponent<RectTransform>().offsetMax.y);
		ui_throttle.GetComponent<RectTransform>().offsetMin = new Vector2(ui_throttle.GetComponent<RectTransform>().offsetMin.x, +30);
		ui_throttle.GetComponent<RectTransform>().offsetMax = new Vector2(ui_throttle.GetComponent<RectTransform>().offsetMax.x, +390);
		
		ui_gun.GetComponent<RectTransform>().offsetMin = new Vector2(-325, ui_gun.GetComponent<RectTransform>().offsetMin.y);
		ui_gun.GetComponent<RectTransform>().offsetMax = new Vector2(-135, ui_gun.GetComponent<RectTransform>().offsetMax.y);
		ui_gun.GetComponent<RectTransform>().offsetMin = new Vector2(ui_gun.GetComponent<RectTransform>().offsetMin.x, +142);
		ui_gun.GetComponent<RectTransform>().offsetMax = new Vector2(ui_gun.GetComponent<RectTransform>().offsetMax.x, +332);
		
		ui_gear.rectTransform.anchorMin = new Vector2(1, ui_gear.rectTransform.anchorMin.y);
		ui_gear.rectTransform.anchorMax = new Vector2(1, ui_gear.rectTransform.anchorMax.y);
		ui_gear.rectTransform.offsetMin = new Vector2(-460, ui_gear.rectTransform.offsetMin.y);
		ui_gear.rectTransform.offsetMax = new Vector2(-340, ui_gear.rectTransform.offsetMax.y);
		
		ui_touchStick.gameObject.SetActive(true);
		panelCalib.gameObject.SetActive(false);		

	}
	
	/// <summary>
	/// Runs after every Awake in the scene. It shows the live or replay canvas, enters gameState 2,
	/// resets the kill and distance counters, and starts a 60-step fade out of the black overlay.
	/// </summary>
	public virtual void Start () {
		GameCam.CameraMode = 0;
		if (isReplay != 0) {
			canvasControl.gameObject.SetActive(false);
			canvasReplay.gameObject.SetActive(true);
			GameCam.UICamMode = 2;
		} else {
			canvasControl.gameObject.SetActive(true);
			canvasReplay.gameObject.SetActive(false);
			GameCam.UICamMode = 0;
		}
		gameState = 2;
			
		canvasPause.gameObject.SetActive(false);
		canvasResult.gameObject.SetActive(false);
		canvasSurvival.gameObject.SetActive(false);
		canvasDead.gameObject.SetActive(false);
		panelTop.gameObject.SetActive(false);
		
		fadeDir = -1;
		fadeCount = 60;
		
		gameStartTime = Time.fixedTime;
		planeKills = 0;
		distance = 0;
		
		// Music plays when replaying with RPM set to 1 or playing live with IGM set to 1. The clip
		// rotates through B by missionStarts; for example, 7 starts with 3 clips gives B[1]. A
		// volume of 0 leaves the clip loaded but silent.
		if (((isReplay != 0) && (RPM == 1))
			|| ((isReplay == 0) && (IGM == 1)) ) {
			BGM.volume = volume_music;
			BGM.loop = true;
			BGM.clip = B[GameData.gameSave.missionStarts % B.Length];
			if (volume_music > 0) {
				BGM.Play();
			}
		}
	}
	
	/// <summary>
	/// Per-rendered-frame work: the screenshot key, the pause key, the HUD and radar marker
	/// positions, the radar rotation, the fade, and the crosshair position.
	/// </summary>
	public virtual void Update () {
		frameCount++;
		if (frameCount == 60) {
			frameCount = 0;
		}
		
	    // F10 captures only on Windows player or editor builds. Files are numbered with five
	    // zero-padded digits starting from 0 each time the scene loads, for example
	    // Screenshot00003.png for the fourth capture.
	    if ((Application.platform == RuntimePlatform.WindowsPlayer) || (Application.platform == RuntimePlatform.WindowsEditor)) {
	         if (Input.GetKeyDown(KeyCode.F10)) {
	             Application.CaptureScreenshot(Application.persistentDataPath + "/capture/Screenshot" + string.Format("{0:D5}", screenshotCount) + ".png");
	             screenshotCount++;
	         }
	    }
		
		// Escape pauses only during play, and never during a cinematic objective, whose camera
		// sequence is timed by msgCountdown.
		if ((gameState == 2) && (objectives[obj_index].type != 3) && (Input.GetKeyUp(KeyCode.Escape))) {
			PauseGame();
		}
		
		// The three arrays are parallel, sized together in InitHUD, so index i refers to the same
		// target in each.
		for (i = 0; i < hud_targets.Length; i++) {
			UpdateHUD(hud_targets[i], targets[i]);
			UpdateRadar(radar_targets[i], targets[i]);
		}
		
		// Rotates the radar by the player's yaw so that the radar's up direction turns with the
		// aircraft's heading.
		float yaw = player.transform.localEulerAngles.y;
		radar.localEulerAngles = new Vector3(radar.localEulerAngles.x, radar.localEulerAngles.y, yaw);
		
		UpdateFade();
		
		// The crosshair tracks the screen position of a point 200 units ahead of the nose. It does
		// this only in live play with the default camera modes and is centered otherwise. Viewport
		// coordinates are shifted by 0.5 and scaled by the canvas size; for example, x = 0.6 on a
		// 1280-wide canvas gives 128.
		if ((isReplay == 0) &&
			(GameCam.CameraMode == 0) && (GameCam.UICamMode == 0)) {
			viewPos = GameCam.GetComponent<Camera>().WorldToViewportPoint(player.transform.position + (200.0f * player.transform.forward));
			localPos.x = canvasControl.sizeDelta.x*(viewPos.x - 0.5f);
			localPos.y = canvasControl.sizeDelta.y*(viewPos.y - 0.5f);
			localPos.z = 0;
			GUI_cross.localPosition = localPos;
		} else {
			GUI_cross.localPosition = Vector3.zero;
		}

		// Once gameplay has ended or paused, the fuel timer text is refreshed once per 60 frames.
		if ((frameCount == 0) && (gameState > 2)) {
			UpdateTime();
		}
		
	}
	
	/// <summary>
	/// Steps fadeCount by one per call toward 0 or 60 and applies it as alpha. Fading out ends at 0
	/// and disables the overlay, while fading in ends at 60 and leaves the overlay opaque.
	/// </summary>
	public virtual void UpdateFade () {
		if (fadeDir != 0) {
			if (fadeDir > 0) {
				fadeCount++;
			} else {
				fadeCount--;
			}
			fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, fadeCount / 60.0f);
			if ((fadeDir == -1) && (fadeCount == 0)) {
				fadeDir = 0;
				fadeImage.gameObject.SetActive(false);
			} else if ((fadeDir == 1) && (fadeCount == 60)) {
				fadeDir = 0;
			}
		}
	}
	
	/// <summary>
	/// Searches live red air targets within 300 units for the one whose lead point is closest to
	/// the nose. Lead time is distance times 0.001, so a target at 250 units is aimed 0.25 s along
	/// its velocity. Lowering maxLock to each hit's angle keeps the smallest angle under 1 degree,
	/// and the crosshair turns red when any target qualifies.
	/// </summary>
	public virtual void UpdateLock () {
		Quaternion mlockRotation = new Quaternion();
		float maxLock = 1.0f; //angle in degree
		gunLock = false;
		((Image)GUI_cross.GetComponent(typeof(Image))).color = Color.white;
		for (i = 0; i < targets.Length; i++) {
			if ((targets[i] != null) && (targets[i].tag == "AirR")
				&& !((Target)targets[i].GetComponent(typeof(Target))).isDead) {
				targetDist = (targets[i].position - player.transform.position).magnitude;
				if (targetDist < 300.0f) {
					leadTime = targetDist * 0.001f;
					leadPos = targets[i].position + leadTime * targets[i].GetComponent<Rigidbody>().velocity;
					mlockRotation = Quaternion.LookRotation(leadPos - player.transform.position, player.transform.up);
					float angle = Quaternion.Angle(player.transform.rotation, mlockRotation);
					if (angle < maxLock) {
						gunLock = true;
						lockRotation = mlockRotation;
						maxLock = angle;
						((Image)GUI_cross.GetComponent(typeof(Image))).color = Color.red;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Per-physics-step mission logic. It updates the HUD readouts, runs the message timers,
	/// updates hit effects and gun lock, then, while playing, checks the fail conditions before the
	/// current objective's completion rule. A failure returns early so the objective cannot also
	/// advance in the same step.
	/// </summary>
	public virtual void FixedUpdate () {
		
		// Shows the time left with one second added, so a 60-second limit displays 01:00 at the
		// start instead of 00:59. The text turns red under 30 seconds.
		if (objectives[obj_index].timeLimit > 0) {
			float displayTime = objectives[obj_index].timeLimit+1 - (Time.fixedTime - objectiveStartTime);
			textInfo[3].text = "";
			if (displayTime < 30.0f) {
				textInfo[1].text = "<color=#FF0000C0>"+DisplayTime(displayTime)+"</color>";
			} else {
				textInfo[1].text = "<color=#FFFFFFC0>"+DisplayTime(displayTime)+"</color>";
			}
		} else if (gameMode == 10) {
			textInfo[1].text = "<color=#FFFFFFC0>"+(wave+1).ToString()+"</color>";
			textInfo[3].text = "<color=#FFFFFFC0>"+planeKills.ToString()+"</color>";
		} else if (gameMode == 20) {
			textInfo[1].text = "<color=#FFFFFFC0>"+DisplayTime((Time.fixedTime - gameStartTime))+"</color>";
			textInfo[3].text = "";
		} else {
			textInfo[1].text = "";
			textInfo[3].text = "";
		}
	
		// msgCountdown is tested before it is decremented. The message text hides when the count
		// is 2 and the box when it is 1, so the text disappears one step before the box.
		if (msgCountUp == 1) {
			ui_msg.gameObject.SetActive(true);
		}
		if (msgCountdown == 1) {
			ui_msgbox.gameObject.SetActive(false);
		} else if (msgCountdown == 2) {
			ui_msg.gameObject.SetActive(false);
		}
		if (msgCountdown > 0) {
			msgCountdown--;
			msgCountUp++;
		}
		
		UpdateBH();
		UpdateLock();
		
		if (gameState == 2) {
			//in game
			if (player.isDead) {
				MissionFail(gameText.tarrDynamic[0]);
				return;
			}
			// Two separate time limits: one for the whole mission measured from gameStartTime, and
			// one for the current objective measured from objectiveStartTime.
			if ((mission.timeLimit > 0) && ((Time.fixedTime - gameStartTime) > mission.timeLimit)) {
				MissionFail(gameText.tarrDynamic[1]);
				return;
			}
			if ((objectives[obj_index].timeLimit > 0) && ((Time.fixedTime - objectiveStartTime) > objectives[obj_index].timeLimit)) {
				MissionFail(gameText.tarrDynamic[1]);
				return;
			}
			// A location objective with a nonzero initVel.y treats it as an altitude ceiling in
			// feet. It fails as soon as player.feet exceeds it, and while the ceiling applies the
			// critical-unit checks below are skipped.
			if ((objectives[obj_index].type == 0) && (objectives[obj_index].initVel.y != 0)) {
				textInfo[1].text = "<color=#FF0000C0>"+objectives[obj_index].initVel.y.ToString()+" ft</color>";
				if (player.feet > objectives[obj_index].initVel.y) {
					MissionFail(gameText.tarrDynamic[2]);
					return;
				}
			} else {
				// Any critical object that is destroyed or marked dead fails the mission. A dead
				// one also becomes the camera target at its deathCamZ distance.
				for (i = 0; i < mission.criticals.Length; i++) {
					if (mission.criticals[i] == null) {
						if (mission.failText == "") {
							MissionFail(gameText.tarrDynamic[3]);
						} else {
							MissionFail(mission.failText);
						}
						return;
					} else if (((Target)mission.criticals[i].GetComponent(typeof(Target))).isDead) {
						GameCam.target = mission.criticals[i].transform;
						GameCam.ThirdCam.z = mission.criticals[i].deathCamZ;
						if (mission.failText == "") {
							MissionFail(gameText.tarrDynamic[3]);
						} else {
							MissionFail(mission.failText);
						}
						return;
					}
				}
			}
			
			if (objectives[obj_index].type == 0) { //location
				// A bombR waypoint is moved every step to 1200 units from initTrans, on the
				// horizontal line toward the player, so the approach marker stays between the
				// player and the target.
				if ((objectives[obj_index].waypoint.tag == "bombR") && (objectives[obj_index].initTrans != null)) {
					dir = player.transform.position - objectives[obj_index].initTrans.position;
					dir.y = 0;
					dir.Normalize(); //direction s.t. it's pointing at the target X-Z plane
					objectives[obj_index].waypoint.position = objectives[obj_index].initTrans.position + dir*1200.0f; //update its position every frame
				}
				// With enemies present, completion measures how far the first enemy is from the
				// waypoint rather than the player. The readout divides by 1000, so 2500 units
				// shows 2.5.
				if (objectives[obj_index].enemy.Length > 0) {
					dir = objectives[obj_index].enemy[0].position - objectives[obj_index].waypoint.position;
				} else {
					dir = player.transform.position - objectives[obj_index].waypoint.position;
				}
				float dispDist = dir.magnitude * 0.001f;
				textInfo[3].text = "<color=#FFFFFFC0>"+dispDist.ToString("#,##0.0")+" 千米</color>";
				if ((objectives[obj_index].waypoint.tag == "WP") || (objectives[obj_index].waypoint.tag == "bombR")) {
					objectives[obj_index].waypoint.LookAt(GameCam.transform, Vector3.up);
				}
				// Inside the radius, the marker is hidden and bossState is cleared before the next
				// objective starts.
				if (dir.magnitude < objectives[obj_index].radius) {
					if ((objectives[obj_index].waypoint.tag == "WP") || (objectives[obj_index].waypoint.tag == "bombR")) {
						objectives[obj_index].waypoint.gameObject.SetActive(false);
					}
					bossState = 0;
					obj_index++;
					ObjInit(obj_index);
				}
			} else if (objectives[obj_index].type == 1) { //elliminate
				// Counts enemies that still exist and are alive. The objective clears when that
				// count falls to gearState, which is used here as the number allowed to survive.
				// With 5 enemies and gearState 1, the fourth kill completes it.
				int curPlanes = 0;
				for (i = 0; i < objectives[obj_index].enemy.Length; i++) {
					if ((objectives[obj_index].enemy[i] != null)
						&& !((Target)objectives[obj_index].enemy[i].GetComponent(typeof(Target))).isDead) {
						curPlanes++;
					}
				}
				if (objectives[obj_index].timeLimit > 0) {
					textInfo[3].text = "<color=#FF0000C0>"+curPlanes.ToString()+"/"+objectives[obj_index].enemy.Length.ToString()+"</color>";
				} else {
					textInfo[1].text = "<color=#FF0000C0>"+curPlanes.ToString()+"/"+objectives[obj_index].enemy.Length.ToString()+"</color>";
				}
				// The count appears in the second readout when a time limit already fills the
				// first one.
				if (curPlanes <= objectives[obj_index].gearState) {
					obj_index++;
					ObjInit(obj_index);
				}
			} else if (objectives[obj_index].type == 2) {
				int curFriend = 0;
				for (i = 0; i < objectives[obj_index].friendly.Length; i++) {
					if ((objectives[obj_index].friendly[i] != null)
						&& !((Target)objectives[obj_index].friendly[i].GetComponent(typeof(Target))).isDead) {
						curFriend++;
					}
				}
				// Protection: the mission fails once fewer than gearState friendlies remain, using
				// msgs[1] as the reason when the objective supplies one. It succeeds when no enemy
				// remains alive.
				if (curFriend < objectives[obj_index].gearState) {
					if (objectives[obj_index].msgs.Length > 1) {
						MissionFail(objectives[obj_index].msgs[1]);
					} else {
						MissionFail(gameText.tarrDynamic[3]);
					}
					return;
				}
				int curPlanes = 0;
				for (i = 0; i < objectives[obj_index].enemy.Length; i++) {
					if ((objectives[obj_index].enemy[i] != null)
						&& !((Target)objectives[obj_index].enemy[i].GetComponent(typeof(Target))).isDead) {
						curPlanes++;
					}
				}
				textInfo[1].text = "<color=#00FF00C0>"+curFriend.ToString()+"/"+objectives[obj_index].friendly.Length.ToString()+"</color>";
				textInfo[3].text = "<color=#FF0000C0>"+curPlanes.ToString()+"/"+objectives[obj_index].enemy.Length.ToString()+"</color>";
				if (curPlanes == 0) {
					obj_index++;
					ObjInit(obj_index);
				}
			} else if (objectives[obj_index].type == 11) { //boss elliminate
				// In state 1 the objective clears once every enemy is destroyed or dead. In state
				// 2 it clears once every friendly is, and in that case bossState is not reset.
				if (bossState == 1) {
					int flag = 1;
					for (i = 0; i < objectives[obj_index].enemy.Length; i++) {
						if ((objectives[obj_index].enemy[i] != null)
							&& !((Target)objectives[obj_index].enemy[i].GetComponent(typeof(Target))).isDead) {
							flag = 0;
							break;
						}
					}
					if (flag == 1) {
						bossState = 0;
						obj_index++;
						ObjInit(obj_index);
					}					
				} else if (bossState == 2) {
					int flag = 1;
					for (i = 0; i < objectives[obj_index].friendly.Length; i++) {
						if ((objectives[obj_index].friendly[i] != null)
							&& !((Target)objectives[obj_index].friendly[i].GetComponent(typeof(Target))).isDead) {
							flag = 0;
							break;
						}
					}
					if (flag == 1) {
						obj_index++;
						ObjInit(obj_index);
					}					
				}
			} else if (objectives[obj_index].type == 3) { //cinematic
				// When the cinematic countdown reaches 1, control returns to the player camera and
				// canvas. For gearState 1 or 2, the player hidden during the scene is re-enabled
				// with velocity rebuilt from its knots, guns released and gear restored.
				if (msgCountdown == 1) {
					GameCam.CameraMode = 0;
					
					GameCam.target = player.transform;
					GameCam.CamSet = false;
					
					if (isReplay == 0) {
						canvasControl.gameObject.SetActive(true);
					} else {
						canvasReplay.gameObject.SetActive(true);
					}
					ui_letterH.gameObject.SetActive(false);
					ui_letterL.gameObject.SetActive(false);
					
					if ((objectives[obj_index].gearState == 1) || (objectives[obj_index].gearState == 2)) {
						player.gameObject.SetActive(true);
						// Converts knots to the Rigidbody's velocity by dividing by 1.94. For
						// example, 194 knots becomes 100 along the nose.
						player.GetComponent<Rigidbody>().velocity = player.knots/1.94f * player.transform.forward;
						player.EAudio.Play();
						player.gunOn = false;
						player.gunOnTouch = false;
						player.gunOnPC = false;
						if ((player.gearState == 1) || (player.gearState == -1)) {
						player.SetGearUp();
						} else {
							player.SetGearDown();
						}
					}
					
					obj_index++;
					ObjInit(obj_index);
				}
			} else if (objectives[obj_index].type == 13) { //free map
				// Like the cinematic exit, but it also restores the player's third-person offset
				// that the free-map scene replaced, and resets the target camera counter.
				if (msgCountdown == 1) {
					GameCam.CameraMode = 0;
					
					GameCam.target = player.transform;
					GameCam.ThirdCam = player.ThirdCam;
					GameCam.CamSet = false;
					GameCam.TargetCamCount = 0;
                    
					if (isReplay == 0) {
						canvasControl.gameObject.SetActive(true);
					} else {
						canvasReplay.gameObject.SetActive(true);
					}
					ui_letterH.gameObject.SetActive(false);
					ui_letterL.gameObject.SetActive(false);
					
					obj_index++;
					ObjInit(obj_index);
				}
			} else if (objectives[obj_index].type == 4) { //message
				// Each time the countdown reaches 1, shows the next line, resets the countdown and
				// moves msg_i on. An empty line hides the box, and running out of lines advances
				// the objective. For example, three lines with countdown 100 advance after about
				// 400 steps.
				if (msgCountdown == 1) {
					if (msg_i >= objectives[obj_index].msgs.Length) {
						ui_msgbox.gameObject.SetActive(false);
						obj_index++;
						ObjInit(obj_index);
					} else {
						ui_msg.text = objectives[obj_index].msgs[msg_i].Replace("\\n","\n");
						if (objectives[obj_index].msgs[msg_i] != "") {
							if (isReplay == 0) {
								ui_msgbox.gameObject.SetActive(true);
								sndDialog.Play();
							}
						} else {
							ui_msgbox.gameObject.SetActive(false);
						}
					}					
					msgCountdown = objectives[obj_index].countdown;
					msgCountUp = 1;
					msg_i++;
				}
			} else if (objectives[obj_index].type == 5) { //enemy control
				if (msgCountdown == 0) {
					obj_index++;
					ObjInit(obj_index);
				}
			} else if (objectives[obj_index].type == 6) { //survival
				// Once every enemy of the wave is gone, it counts the wave, picks the next wave
				// index and steps back to the wave-control objective before this one, which spawns
				// that wave.
				int flag = 1;
				for (i = 0; i < objectives[obj_index].enemy.Length; i++) {
					if ((objectives[obj_index].enemy[i] != null)
						&& !((Target)objectives[obj_index].enemy[i].GetComponent(typeof(Target))).isDead) {
						flag = 0;
						break;
					}
				}
				if (flag == 1) {
					wave++;
					if (wave < survivalWaves.Length) {
						waveClamp = wave;
					} else {
						// Past the defined waves it cycles through the last waveRepeat entries.
						// For example, with 5 waves and waveRepeat 2, fWave is 3, so wave 5 maps
						// to 3, wave 6 to 4 and wave 7 to 3 again.
						int fWave = survivalWaves.Length - mission.waveRepeat;
						waveClamp = ((wave - fWave) % mission.waveRepeat) + fWave;
					}
					obj_index--;
					ObjInit(obj_index);
				}
				
			} else if (objectives[obj_index].type == 7) { //wave control
				// Builds the wave announcement text at four countdown points 30 steps apart, then
				// starts the wave when the countdown reaches 0.
				if (msgCountdown == 120) {
					ui_msg.text = gameText.tarrDynamic[4]
						+(wave+1).ToString()
						+gameText.tarrDynamic[6];
				} else if (msgCountdown == 90) {
					ui_msg.text = gameText.tarrDynamic[4]
						+(wave+1).ToString()
						+gameText.tarrDynamic[7];
				} else if (msgCountdown == 60) {
					ui_msg.text = gameText.tarrDynamic[4]
						+(wave+1).ToString()
						+gameText.tarrDynamic[8];
				} else if (msgCountdown == 30) {
					ui_msg.text = gameText.tarrDynamic[4]
						+(wave+1).ToString()
						+gameText.tarrDynamic[9];
				} else if (msgCountdown == 0) {
					obj_index++;
					ObjInit(obj_index);
				}
			} else if (objectives[obj_index].type == 8) { //end mission
				
			} else if (objectives[obj_index].type == 9) { //escort control
				if (msgCountdown == 0) {
					obj_index++;
					ObjInit(obj_index);
				}
			} else if (objectives[obj_index].type == 10) { //landing
				// Landing completes only within the objective radius and below 1 knot, so the
				// aircraft must have stopped.
				dir = player.transform.position - objectives[obj_index].waypoint.position;
				float dispDist = dir.magnitude * 0.001f;
				textInfo[3].text = "<color=#FFFFFFC0>"+dispDist.ToString("#,##0.0")+" 千米</color>";
				if ((dir.magnitude < objectives[obj_index].radius) && (player.knots < 1)) {
					obj_index++;
					ObjInit(obj_index);
				}
			} else if (objectives[obj_index].type == 20) { //continue
				// Once the countdown ends in live play, this objective's enemies are deactivated
				// before moving on.
				if (msgCountdown == 0) {
					if (isReplay == 0) {
						for (i = 0; i < objectives[obj_index].enemy.Length; i++) {
							objectives[obj_index].enemy[i].gameObject.SetActive(false);
						}
					}
					obj_index++;
					ObjInit(obj_index);
				}
			} else if (objectives[obj_index].type == 100) { //preset
				if (msgCountdown == 0) {
					obj_index++;
					ObjInit(obj_index);
				}
			} else if (objectives[obj_index].type == 101) { //success
				
			}
		} else if (gameState == 3) { //mission complete
			// After success, the result panel and dialog sound wait until resultCount counts down
			// to 1.
			if (resultCount > 0) {
				if (resultCount == 1) {
					ui_result.gameObject.SetActive(true);
					sndDialog.Play();
				}
				resultCount--;
			}
		} else if (gameState == 4) { //mission failed
			
		}
		
		frame_i++;
	}
	
	/// <summary>
	/// Fails the mission with a fixed reason text, at index 35 of the dynamic text table.
	/// </summary>
	public virtual void MissionFailOut () {
		MissionFail(gameText.tarrDynamic[35]);
	}
	
	/// <summary>
	/// Stops play with a reason. It sets gameState 4, shows the survival or standard failure
	/// canvas, starts the failure music and death camera, and in live play updates the save totals
	/// and writes the save.
	/// </summary>
	public virtual void MissionFail (string msg) {
		// Moves the first objective's start transform to the player's position, raised to at least
		// 1000 in height, and sets its z scale to 100. The success branch in ObjInit does the
		// same.
		objectives[0].initTrans.position = player.transform.position; 
		if (objectives[0].initTrans.position.y < 1000.0f) {
			objectives[0].initTrans.position = new Vector3(objectives[0].initTrans.position.x, 1000.0f, objectives[0].initTrans.position.z);
		}
		objectives[0].initTrans.localScale = new Vector3(objectives[0].initTrans.localScale.x, objectives[0].initTrans.localScale.y, 100.0f);
		
		UpdateTime();
		gameState = 4;
		gameEndTime = Time.fixedTime - gameStartTime;
		ui_reason.text = msg;
		canvasControl.gameObject.SetActive(false);
		canvasReplay.gameObject.SetActive(false);
		
		long reward = 0;
		if (gameMode == 10) {
			// Survival reward is kills to the power 1.3, truncated, times 400, capped at 128000.
			// For example, 10 kills gives 19 × 400 = 7600. The cap is reached from 85 kills, since
			// 85^1.3 truncates to 322 and 322 × 400 is over 128000.
			reward = (long) Mathf.Pow(planeKills, 1.3f);
			reward = (long) Mathf.Clamp(reward * 400, 0, 128000);
			canvasSurvival.gameObject.SetActive(true);
			// The "00:" prefix turns DisplayTime's minutes:seconds into a three-part clock.
			textSuvivalTime.text = "00:"+DisplayTime(gameEndTime);
			textSuvivalWaves.text = wave.ToString("#,##0");
			textSuvivalKills.text = planeKills.ToString("#,##0");
			textSuvivalReward.text = reward.ToString("#,##0");
		} else {
			canvasDead.gameObject.SetActive(true);
			if (gameMode == 20) {
				textFail.gameObject.SetActive(false);
			} else {
				textFail.gameObject.SetActive(true);
			}
		}
		panelTop.gameObject.SetActive(true);
		ui_msgbox.gameObject.SetActive(false);
		
		GameCam.CameraMode = 1;
		GameCam.CineCamMode = 2;
		GameCam.CamSet = false;
		
		BGM.volume = 0.75f;
		BGM.loop = false;
		BGM.clip = C[1];
		BGM.Play();
		
		if (isReplay == 0) {
			GameData.gameSave.totalPlayTime += gameEndTime;
			// Only campaign modes count as failed missions. Survival adds its reward and wave and
			// kill records instead, and a death counts in every mode.
			if (gameMode < 10) {
				GameData.gameSave.missionFails++;
			}
			if (gameMode == 10) {
				GameData.gameSave.funds += reward;
				GameData.gameSave.totalFundsEarned += reward;
				if (wave > GameData.gameSave.maxSurvivalWaves) {
					GameData.gameSave.maxSurvivalWaves = wave;
				}
				if (planeKills > GameData.gameSave.maxSurvivalKills) {
					GameData.gameSave.maxSurvivalKills = planeKills;
				}
				GameData.gameSave.totalSurvivalWaves += wave;
				GameData.gameSave.totalSurvivalKills += planeKills;
			}
			if (player.isDead) {
				GameData.gameSave.totalDeath++;
			}
			GameData.SaveGame();
		}
        print("任务失败");
        // Requests an interstitial ad from the ad manager singleton each time a mission fails,
        // replays included.
        BrarefenSdkManager.instance.ShowInterstitialAds();



    }
	
	/// <summary>
	/// Refreshes speed, altitude and health each GUI event. The stall warning shows above height 4
	/// under 60 knots and hides below height 4 or above 70 knots. Between 60 and 70 knots it keeps
	/// its state, so it does not flicker at the threshold.
	/// </summary>
	public virtual void OnGUI () {
		ui_speed.text = player.knots.ToString();
		ui_alt.text = player.feet.ToString();
		
		// The health bar is scaled by blood over fullblood. The 1.0f factor forces floating-point
		// division, so 75 of 100 gives 0.75.
		float bloodScale = 1.0f* player.blood / player.fullblood;
		ui_blood.localScale = new Vector3(bloodScale, ui_blood.localScale.y, ui_blood.localScale.z);
		if ((player.height > 4) && (player.knots < 60) && !ui_stall.gameObject.activeSelf) {
			ui_stall.gameObject.SetActive(true);
		} else if ((player.height < 4) || (player.knots > 70)) {
			if (ui_stall.gameObject.activeSelf) {
				ui_stall.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Cycles the UI camera mode through 0 to 1 in live play and 0 to 3 in replay. The crosshair
	/// shows in mode 1, and in mode 0 only during live play.
	/// </summary>
	public virtual void UICamera () {
		GameCam.CamSet = false;
		GameCam.UICamMode++;
		if ((isReplay == 0) && (GameCam.UICamMode == 2)) {
			GameCam.UICamMode = 0;
		} else if ((isReplay != 0) && (GameCam.UICamMode == 4)) {
			GameCam.UICamMode = 0;
		}

		if (GameCam.UICamMode == 1) {
			((Image)GUI_cross.GetComponent(typeof(Image))).enabled = true;
		} else if ((isReplay == 0) && (GameCam.UICamMode == 0)) {
			((Image)GUI_cross.GetComponent(typeof(Image))).enabled = true;
		} else {
			((Image)GUI_cross.GetComponent(typeof(Image))).enabled = false;
		}
		
	}
	
	public virtual void UIThrottle (float throttle) {
		
	}
	
	/// <summary>
	/// Cycles the secondary weapon 0 to 4 and back to 0, then applies the same button and label
	/// rules as Awake after re-enabling both buttons. The target mark shows only for weapon 3 in
	/// live play, and only when the current eliminate or boss objective's first enemy is not tagged
	/// AirR.
	/// </summary>
	public virtual void UISwitch () {
		if (player.sec_weapon == 4) {
			player.sec_weapon = 0;
		} else {
			player.sec_weapon = player.sec_weapon + 1;
		}
		((Image)ui_bomb.GetComponent(typeof(Image))).sprite = ui_icon[player.sec_weapon];
		
		ui_gun.gameObject.SetActive(true);
		ui_bomb.gameObject.SetActive(true);
		if ((player.sec_weapon == 0) || (player.sec_weapon == 4)) {
			ui_weapon.text = "";
			ui_bomb.gameObject.SetActive(false);
			if (player.sec_weapon == 4) {
				ui_gun.gameObject.SetActive(false);
			}
		} else if (player.sec_weapon == 1) {
			ui_weapon.text = player.rocketAmmo.ToString();
		} else {
			ui_weapon.text = "1";
		}
		
		if (objectives[obj_index].enemy.Length > 0) {
			if ((player.sec_weapon == 3) && (isReplay == 0)
				&& (objectives[obj_index].enemy[0].tag != "AirR")
				&& ((objectives[obj_index].type == 1)||(objectives[obj_index].type == 11))) {
				mark.gameObject.SetActive(true);
			} else {
				mark.gameObject.SetActive(false);
			}
		} else {
			mark.gameObject.SetActive(false);
		}
	}
	
	public virtual void UIGunDown () {
		player.gunOnTouch = true;
	}
	
	public virtual void UIGunUp () {
		player.gunOnTouch = false;
	}
	
	public virtual void UIBomb () {
		player.bombdrop = true;
	}
	
	public virtual void UIGear () {
		player.gearMove = true;
	}
	
	/// <summary>
	/// Stores the current device tilt, from the y and z acceleration, as the neutral position,
	/// saves it to prefs, passes it to the player and resumes from the calibration pause.
	/// </summary>
	public virtual void UICalibrate () {
		calibrate.x = Input.acceleration.y;
		calibrate.y = Input.acceleration.z;
		PlayerPrefs.SetFloat("CalibX", calibrate.x);
		PlayerPrefs.SetFloat("CalibY", calibrate.y);
		player.calibrate = calibrate;
		ResumeGame();
	}
	
	/// <summary>
	/// Leaves to scene 1 with the screen blacked out. MenuID chooses which menu to open: 10 after a
	/// campaign, 2 after mode 10, 3 after mode 20. The distance total is saved first, and
	/// achievements are reported.
	/// </summary>
	public virtual void UIFinish () {
		PlayerPrefs.SetInt("Replay", 0);
		fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 1.0f);
		fadeImage.gameObject.SetActive(true);
		if (jsInterface) { jsInterface.jsHideBanner(); }
		if (jsInterface) { jsInterface.jsShowInterstitial(); }
        
          if (gameMode < 10) {
			PlayerPrefs.SetInt("MenuID", 10);
		} else if (gameMode == 10) {
			PlayerPrefs.SetInt("MenuID", 2);
		} else if (gameMode == 20) {
			PlayerPrefs.SetInt("MenuID", 3);
		}
		if (isReplay == 0) {
			// Adds the distance only when it was flown live, then clears it so a later exit path
			// cannot add it again.
			GameData.gameSave.totalDistance += distance/30000.0f;
		}
		distance = 0;
		GameData.SaveGame();
		AchievementLeaderboard();
		SceneManager.LoadScene(1);
	}
	
	/// <summary>
	/// Saves the player's recording only when leaving live play. A replay keeps the recording it
	/// loaded. It then reloads the game scene with Replay set to 1.
	/// </summary>
	public virtual void UIReplay () {
		if (isReplay == 0) {
			player.SaveReplay();
		}
		PlayerPrefs.SetInt("Replay", 1);
		fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 1.0f);
		fadeImage.gameObject.SetActive(true);
		
		if (jsInterface) { jsInterface.jsHideBanner(); }
		if (jsInterface) { jsInterface.jsShowInterstitial(); }
		
		if (isReplay == 0) {
			GameData.gameSave.totalDistance += distance/30000.0f;
		}
		distance = 0;
		GameData.SaveGame();
		AchievementLeaderboard();
		SceneManager.LoadScene(2);
	}
	
	/// <summary>
	/// A retry costs fuelcost from the saved fuel and reloads scene 2 in live mode. If fuel is
	/// short, it opens the fuel dialog with the cost in its text and refreshes the refill timer.
	/// </summary>
	public virtual void UIRetry () {
		if (GameData.gameSave.fuel >= fuelcost) {
			GameData.gameSave.fuel = GameData.gameSave.fuel - fuelcost;
			if (isReplay == 0) {
				GameData.gameSave.totalDistance += distance/30000.0f;
			}
			distance = 0;
			GameData.SaveGame();
			
			Time.timeScale = 1.0f;
			PlayerPrefs.SetInt("Replay", 0);
			fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 1.0f);
			fadeImage.gameObject.SetActive(true);
			
			if (jsInterface) { jsInterface.jsHideBanner(); }
			if (jsInterface) { jsInterface.jsShowInterstitial(); }
			AchievementLeaderboard();
			SceneManager.LoadScene(2);
		} else {
			dialogTitle.text = gameText.tarrDynamic[10];
			dialogDesc.text = gameText.tarrDynamic[11]+fuelcost.ToString("#,##0")+gameText.tarrDynamic[12];
			if (jsInterface) { jsInterface.jsHideBanner(); }
			UpdateTime();
			dialog.gameObject.SetActive(true);
			panelTop.gameObject.SetActive(true);
			DialogButton(4); //fuel dial with button
		}
	}
	
	/// <summary>
	/// Hides all three dialog buttons, then shows the one for this dialog. Dialog 4 shows the
	/// refill button, or the full-tank button and no timer when fuel is at maximum. Dialog 6 shows
	/// only OK.
	/// </summary>
	public virtual void DialogButton (int dial) {
		buttonDialFuel.gameObject.SetActive(false);
		buttonDialFuelFull.gameObject.SetActive(false);
		buttonDialOK.gameObject.SetActive(false);
		
		if (dial == 4) { //fuel dial with button
			if (jsInterface) { jsInterface.jsHideBanner(); }
			if (GameData.gameSave.fuel == GameData.maxFuel) {
				dialogDesc.text = gameText.tarrDynamic[14];
				textTime.gameObject.SetActive(false);
				buttonDialFuelFull.gameObject.SetActive(true);
			} else {
				textTime.gameObject.SetActive(true);
				buttonDialFuel.gameObject.SetActive(true);
			}
		} else if (dial == 6) { //fuel dial OK
			buttonDialOK.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Rebuilds the marker set for the current objective. It destroys the previous HUD and radar
	/// markers and creates a pair of markers for each non-null target. A null target leaves null
	/// entries, which UpdateHUD and UpdateRadar then skip.
	/// </summary>
	public virtual void InitHUD () {
		for (int i = 0; i < hud_targets.Length; i++) {
			if (hud_targets[i] != null) {
				Destroy(hud_targets[i].gameObject);
			}
			if (radar_targets[i] != null) {
				Destroy(radar_targets[i].gameObject);
			}
		}
		targets = new Transform[objectives[obj_index].targets.Length];
		hud_targets = new Transform[objectives[obj_index].targets.Length];
		radar_targets = new Transform[objectives[obj_index].targets.Length];
		
		for (int i = 0; i < objectives[obj_index].targets.Length; i++) {
			if (objectives[obj_index].targets[i] != null) {
				targets[i] = objectives[obj_index].targets[i];
				hud_targets[i] = ((Transform)Instantiate(hud_target_pb));
				hud_targets[i].SetParent(canvasControl, false);
				radar_targets[i] = ((Transform)Instantiate(radar_target_pb));
				radar_targets[i].SetParent(radar, false);
				// Child 2 of the HUD marker is the lead indicator, used by UpdateHUD only for AirR
				// targets, so every other kind drops it.
				if (targets[i].tag != "AirR") { //no speed for ground / water/ station target
					Destroy(hud_targets[i].transform.GetChild(2).gameObject);
				}
				// The tag sets the marker colors and radar sprite. Yellow waypoints and green land
				// markers hide children 0 and 1, which UpdateHUD fills as health bar parts.
				if (targets[i].tag == "WP") { //yellow
					((Image)hud_targets[i].GetComponent(typeof(Image))).color = Color.yellow;
					hud_targets[i].transform.GetChild(0).gameObject.SetActive(false);
					hud_targets[i].transform.GetChild(1).gameObject.SetActive(false);
					((Image)radar_targets[i].GetComponent(typeof(Image))).color = Color.yellow;
					((Image)radar_targets[i].GetComponent(typeof(Image))).sprite = radar_sprites[0];
				} else if (targets[i].tag == "Land") { //green
					((Image)hud_targets[i].GetComponent(typeof(Image))).color = new Color(0.25f, 1.0f, 0.25f, 0.66f);
					hud_targets[i].transform.GetChild(0).gameObject.SetActive(false);
					hud_targets[i].transform.GetChild(1).gameObject.SetActive(false);
					((Image)radar_targets[i].GetComponent(typeof(Image))).color = new Color(0.0f, 1.0f, 0.0f, 1.0f);
					((Image)radar_targets[i].GetComponent(typeof(Image))).sprite = radar_sprites[1];
				} else if (targets[i].tag == "AirR") { //red
					((Image)hud_targets[i].GetComponent(typeof(Image))).color = new Color(1.0f, 0.25f, 0.25f, 0.66f);
					((Image)hud_targets[i].transform.GetChild(1).GetComponent(typeof(Image))).color = new Color(1.0f, 0.25f, 0.25f, 0.66f);
					((Image)hud_targets[i].transform.GetChild(2).GetComponent(typeof(Image))).color = new Color(1.0f, 0.25f, 0.25f, 0.66f);
					((Image)radar_targets[i].GetComponent(typeof(Image))).color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
					((Image)radar_targets[i].GetComponent(typeof(Image))).sprite = radar_sprites[2];
				} else if (targets[i].tag == "ShipR") { //red
					((Image)hud_targets[i].GetComponent(typeof(Image))).color = new Color(1.0f, 0.25f, 0.25f, 0.66f);
					((Image)hud_targets[i].transform.GetChild(1).GetComponent(typeof(Image))).color = new Color(1.0f, 0.25f, 0.25f, 0.66f);
					((Image)radar_targets[i].GetComponent(typeof(Image))).color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
					((Image)radar_targets[i].GetComponent(typeof(Image))).sprite = radar_sprites[3];
				} else if (targets[i].tag == "DotR") { //red
					((Image)hud_targets[i].GetComponent(typeof(Image))).color = new Color(1.0f, 0.25f, 0.25f, 0.66f);
					((Image)hud_targets[i].transform.GetChild(1).GetComponent(typeof(Image))).color = new Color(1.0f, 0.25f, 0.25f, 0.66f);
					((Image)radar_targets[i].GetComponent(typeof(Image))).color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
					((Image)radar_targets[i].GetComponent(typeof(Image))).sprite = radar_sprites[4];
				} else if (targets[i].tag == "AirG") { //green
					((Image)hud_targets[i].GetComponent(typeof(Image))).color = new Color(0.25f, 1.0f, 0.25f, 0.66f);
					((Image)hud_targets[i].transform.GetChild(1).GetComponent(typeof(Image))).color = new Color(0.25f, 1.0f, 0.25f, 0.66f);
					((Image)radar_targets[i].GetComponent(typeof(Image))).color = new Color(0.0f, 1.0f, 0.0f, 1.0f);
					((Image)radar_targets[i].GetComponent(typeof(Image))).sprite = radar_sprites[2];
				} else if (targets[i].tag == "ShipG") { //green
					((Image)hud_targets[i].GetComponent(typeof(Image))).color = new Color(0.25f, 1.0f, 0.25f, 0.66f);
					((Image)hud_targets[i].transform.GetChild(1).GetComponent(typeof(Image))).color = new Color(0.25f, 1.0f, 0.25f, 0.66f);
					((Image)radar_targets[i].GetComponent(typeof(Image))).color = new Color(0.0f, 1.0f, 0.0f, 1.0f);
					((Image)radar_targets[i].GetComponent(typeof(Image))).sprite = radar_sprites[3];
				} else if (targets[i].tag == "DotG") { //green
					((Image)hud_targets[i].GetComponent(typeof(Image))).color = new Color(0.25f, 1.0f, 0.25f, 0.66f);
					((Image)hud_targets[i].transform.GetChild(1).GetComponent(typeof(Image))).color = new Color(0.25f, 1.0f, 0.25f, 0.66f);
					((Image)radar_targets[i].GetComponent(typeof(Image))).color = new Color(0.0f, 1.0f, 0.0f, 1.0f);
					((Image)radar_targets[i].GetComponent(typeof(Image))).sprite = radar_sprites[4];
				} else if (targets[i].tag == "bombR") { //red
					((Image)hud_targets[i].GetComponent(typeof(Image))).color = new Color(1.0f, 0.0f, 0.0f, 0.66f);
					hud_targets[i].transform.GetChild(0).gameObject.SetActive(false);
					hud_targets[i].transform.GetChild(1).gameObject.SetActive(false);
					((Image)radar_targets[i].GetComponent(typeof(Image))).color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
					((Image)radar_targets[i].GetComponent(typeof(Image))).sprite = radar_sprites[0];
				} else if (targets[i].tag == "ShipW") { //yellow
					((Image)hud_targets[i].GetComponent(typeof(Image))).color = Color.yellow;
					((Image)hud_targets[i].transform.GetChild(1).GetComponent(typeof(Image))).color = Color.yellow;
					((Image)radar_targets[i].GetComponent(typeof(Image))).color = Color.yellow;
					((Image)radar_targets[i].GetComponent(typeof(Image))).sprite = radar_sprites[3];
				} else if (targets[i].tag == "DotW") { //yellow
					((Image)hud_targets[i].GetComponent(typeof(Image))).color = Color.yellow;
					((Image)hud_targets[i].transform.GetChild(1).GetComponent(typeof(Image))).color = Color.yellow;
					((Image)radar_targets[i].GetComponent(typeof(Image))).color = Color.yellow;
					((Image)radar_targets[i].GetComponent(typeof(Image))).sprite = radar_sprites[4];
				}
			}
		}
		
	}
	
	/// <summary>
	/// Starts objective index. It sets the timer and HUD captions, the countdown and message, and
	/// the target mark, then does the type-specific setup and finally rebuilds the HUD markers.
	/// Cinematic, survival and inherited-time objectives read index-1, so none of them can be
	/// first.
	/// </summary>
	public virtual void ObjInit (int index) {
		
		// A time limit of -1 copies the previous objective's limit and keeps its start time, so
		// the countdown carries on rather than restarting.
		if (objectives[index].timeLimit == -1.0f) {
			objectives[index].timeLimit = objectives[index-1].timeLimit;
		} else {
			objectiveStartTime = Time.fixedTime;
		}
		
		if (objectives[index].timeLimit > 0) {
			textInfo[0].text = gameText.tarrDynamic[16];
			textInfo[2].text = "";
		} else if (gameMode == 10) {
			textInfo[0].text = gameText.tarrDynamic[17];
			textInfo[2].text = gameText.tarrDynamic[18];
		} else if (gameMode == 20) {
			textInfo[0].text = gameText.tarrDynamic[19];
			textInfo[2].text = "";
		} else {
			textInfo[0].text = "";
			textInfo[2].text = "";
		}
		
		// Every objective restarts the message countdown. A countdown of 0 never ticks, so
		// objectives that wait for 0 advance on the next step.
		msgCountdown = objectives[index].countdown;
		msgCountUp = 1;
		// Cinematic text goes to the letterbox caption. Other non-empty text opens the message box
		// with a sound, except during replay.
		if (objectives[index].type == 3) {
			ui_msgCine.text = objectives[index].texts.Replace("\\n","\n");
		} else if (objectives[index].texts != "") {
			ui_msg.text = objectives[index].texts.Replace("\\n","\n");
			if (isReplay == 0) {
				ui_msgbox.gameObject.SetActive(true);
				sndDialog.Play();
			}
		}
		
		// Same mark rule as UISwitch, with a null check on the first enemy because the objective
		// may not have spawned it.
		if ((objectives[index].enemy.Length > 0) && (objectives[index].enemy[0] != null)) {
			if ((player.sec_weapon == 3) && (isReplay == 0)
				&& (objectives[index].enemy[0].tag != "AirR")
				&& ((objectives[index].type == 1)||(objectives[index].type == 11))) {
				mark.gameObject.SetActive(true);
			} else {
				mark.gameObject.SetActive(false);
			}
		} else {
			mark.gameObject.SetActive(false);
		}

		
		if (objectives[index].type == 0) { //location
			textInfo[2].text = gameText.tarrDynamic[20];//"Distance";
			if (objectives[index].initVel.y != 0) {
				textInfo[0].text = gameText.tarrDynamic[21];
			}
			if (objectives[index].msgs.Length > 0) {
				textObjective.text = objectives[index].msgs[0];
			} else {
				textObjective.text = gameText.tarrDynamic[24];//"reach waypoint";
			}
			objectives[index].waypoint.gameObject.SetActive(true);
			// A location objective with gearState 1 also sets bossState 1, and it is cleared when
			// the waypoint is reached.
			if (objectives[index].gearState == 1) {
				bossState = 1;
			}
		} else if (objectives[index].type == 1) { //elliminate
			if (objectives[index].timeLimit > 0) {
				textInfo[2].text = gameText.tarrDynamic[22];//"Target";
			} else {
				textInfo[0].text = gameText.tarrDynamic[22];
			}
			if (objectives[index].msgs.Length > 0) {
				textObjective.text = objectives[index].msgs[0];
			} else {
				textObjective.text = gameText.tarrDynamic[25];//"destroy all enemy planes";
			}
			// Enemies that are inactive are reset with InitSpec when they are airplanes and then
			// activated. Ones already active are left as they are.
			for (int i = 0; i < objectives[index].enemy.Length; i++) {
				if ((objectives[index].enemy[i] != null) && !objectives[index].enemy[i].gameObject.activeSelf) {
					if (objectives[index].enemy[i].GetComponent(typeof(Airplane)) != null) {
						((Airplane)objectives[index].enemy[i].GetComponent(typeof(Airplane))).InitSpec();
					}
					objectives[index].enemy[i].gameObject.SetActive(true);
				}
			}
			// Friendly airplanes with no assigned enemy are given the player's transform and set
			// to AI state 3. Every friendly entry must be non-null and have an Airplane.
			for (int i = 0; i < objectives[index].friendly.Length; i++) {
				if (((Airplane)objectives[index].friendly[i].GetComponent(typeof(Airplane))).enemy == null) {
					((Airplane)objectives[index].friendly[i].GetComponent(typeof(Airplane))).enemy = player.transform;
				}
				((Airplane)objectives[index].friendly[i].GetComponent(typeof(Airplane))).ai_state = 3;
			}
			for (int i = 0; i < objectives[index].targets.Length; i++) {
				if (objectives[index].targets[i] != null) {
					objectives[index].targets[i].gameObject.SetActive(true);
				}
			}
		} else if (objectives[index].type == 2) { //elliminate friendly
			textInfo[0].text = gameText.tarrDynamic[23];
			textInfo[2].text = gameText.tarrDynamic[22];
			if (objectives[index].msgs.Length > 0) {
				textObjective.text = objectives[index].msgs[0];
			} else {
				textObjective.text = gameText.tarrDynamic[26];//"protect friendly planes";
			}
			for (int i = 0; i < objectives[index].enemy.Length; i++) {
				if (objectives[index].enemy[i].GetComponent(typeof(Airplane)) != null) {
					((Airplane)objectives[index].enemy[i].GetComponent(typeof(Airplane))).InitSpec();
				}
				objectives[index].enemy[i].gameObject.SetActive(true);
			}
			for (int i = 0; i < objectives[index].friendly.Length; i++) {
				if (objectives[index].friendly[i] != null) {
					if (objectives[index].friendly[i].GetComponent(typeof(Airplane)) != null) {
						((Airplane)objectives[index].friendly[i].GetComponent(typeof(Airplane))).InitSpec();
					}
					objectives[index].friendly[i].gameObject.SetActive(true);
				}
			}
		} else if (objectives[index].type == 11) { //boss elliminate
			bossState = 1;
			if (objectives[index].msgs.Length > 0) {
				textObjective.text = objectives[index].msgs[0];
			} else {
				textObjective.text = gameText.tarrDynamic[27];//"destroy target tower";
			}
			for (int i = 0; i < objectives[index].enemy.Length; i++) {
				// Clears invincibility on boss parts so they can now be damaged, and resets and
				// activates every enemy and friendly in the list.
				if (objectives[index].enemy[i].GetComponent(typeof(Target)) != null) {
					((Target)objectives[index].enemy[i].GetComponent(typeof(Target))).isInvincible = false;
				}
				if (objectives[index].enemy[i].GetComponent(typeof(Airplane)) != null) {
					((Airplane)objectives[index].enemy[i].GetComponent(typeof(Airplane))).InitSpec();
				}
				objectives[index].enemy[i].gameObject.SetActive(true);
			}
			for (int i = 0; i < objectives[index].friendly.Length; i++) {
				if (objectives[index].friendly[i].GetComponent(typeof(Airplane)) != null) {
					((Airplane)objectives[index].friendly[i].GetComponent(typeof(Airplane))).InitSpec();
				}
				objectives[index].friendly[i].gameObject.SetActive(true);
			}
		} else if (objectives[index].type == 3) { //cinematic
			ui_msgbox.gameObject.SetActive(false);
			textObjective.text = gameText.tarrDynamic[28];//"cut scene";
			GameCam.CameraMode = 1;
			GameCam.CineCamMode = 0;
			GameCam.TargetCamCount = 0;
			GameCam.bomb = null;
			// The cinematic camera follows the first enemy when there is one, otherwise the
			// player. radius is reused as the field of view and initTrans as the camera's start
			// position.
			if (objectives[index].enemy.Length > 0) {
				GameCam.target = objectives[index].enemy[0];
			} else {
				GameCam.target = player.transform;
			}
			GameCam.GetComponent<Camera>().fieldOfView = objectives[index].radius;
			GameCam.CamSet = false;
			GameCam.newTargetPosition = objectives[index].initTrans.position;
			// With gearState 2, initVel is taken in the target's local axes (right, up, forward).
			// Otherwise it is a world velocity.
			if (objectives[index].gearState == 2) {
				GameCam.FlyVel = objectives[index].initVel.x*GameCam.target.right + objectives[index].initVel.y*GameCam.target.up + objectives[index].initVel.z*GameCam.target.forward;
			} else {
				GameCam.FlyVel = objectives[index].initVel;
			}
			
			for (int i = 0; i < objectives[index].enemy.Length; i++) {
				if (objectives[index].enemy[i].GetComponent(typeof(Airplane)) != null) {
					((Airplane)objectives[index].enemy[i].GetComponent(typeof(Airplane))).InitSpec();
				}
				objectives[index].enemy[i].gameObject.SetActive(true);
			}
			for (int i = 0; i < objectives[index].friendly.Length; i++) {
				if (objectives[index].friendly[i] != null) {
					objectives[index].friendly[i].gameObject.SetActive(false);
				}
			}
			canvasControl.gameObject.SetActive(false);
			canvasReplay.gameObject.SetActive(false);
			ui_letterH.gameObject.SetActive(true);
			ui_letterL.gameObject.SetActive(true);
			if ((objectives[index].gearState == 1) || (objectives[index].gearState == 2)) {
				player.gameObject.SetActive(false);
			}
			// Fades in from black unless the previous objective was a boss fight or another
			// cinematic, so chained scenes do not flash.
			if ((objectives[index-1].type != 11) && (objectives[index-1].type != 3)) {
				fadeImage.gameObject.SetActive(true);
				fadeDir = -1;
				fadeCount = 60;
			}
		} else if (objectives[index].type == 13) { //free map
			ui_msgbox.gameObject.SetActive(false);
			textObjective.text = gameText.tarrDynamic[28];
			GameCam.CameraMode = 1;
			GameCam.CineCamMode = 3;
			GameCam.TargetCamCount = 0;
			GameCam.bomb = null;

			// Free map points the camera at the first enemy, or the player when there is none, and
			// sets that airplane's AI state to 6.
			if (objectives[index].enemy.Length > 0) {
				GameCam.target = objectives[index].enemy[0];
				GameCam.ThirdCam = ((Airplane)objectives[index].enemy[0].GetComponent(typeof(Airplane))).ThirdCam;
                ((Airplane)objectives[index].enemy[0].GetComponent(typeof(Airplane))).ai_state = 6;
			} else {
				GameCam.target = player.transform;
				GameCam.ThirdCam = player.ThirdCam;
                player.ai_state = 6;
            }
			GameCam.CamSet = false;

			canvasControl.gameObject.SetActive(false);
			canvasReplay.gameObject.SetActive(false);
			ui_letterH.gameObject.SetActive(true);
			ui_letterL.gameObject.SetActive(true);
		} else if (objectives[index].type == 4) { //message
			textObjective.text = gameText.tarrDynamic[28];
			msg_i = 0;
		} else if (objectives[index].type == 5) { //enemy control
			textObjective.text = gameText.tarrDynamic[28];
			// gearState 0 deactivates the listed enemies. gearState 1 brings them back through
			// ReEnable when they are airplanes, or by activation otherwise.
			for (int i = 0; i < objectives[index].enemy.Length; i++) {
				if (objectives[index].gearState == 0) {
					if (objectives[index].enemy[i] != null) {
						objectives[index].enemy[i].gameObject.SetActive(false);
					}
				} else if (objectives[index].gearState == 1) {
					if (objectives[index].enemy[i] != null) {
						if (objectives[index].enemy[i].GetComponent(typeof(Airplane)) != null) {
							((Airplane)objectives[index].enemy[i].GetComponent(typeof(Airplane))).ReEnable();
						} else {
							objectives[index].enemy[i].gameObject.SetActive(true);
						}
					}
				}
			}
		} else if (objectives[index].type == 6) { //survival	
			textObjective.text = gameText.tarrDynamic[29];//"survive";
			// Takes over the enemies spawned by the wave-control objective just before it and
			// makes them the HUD targets, then activates them.
			objectives[index].enemy = objectives[index-1].enemy;
			objectives[index].targets = objectives[index].enemy;
			for (int i = 0; i < objectives[index].enemy.Length; i++) {
				objectives[index].enemy[i].gameObject.SetActive(true);
			}
		} else if (objectives[index].type == 7) { //wave control
			textObjective.text = gameText.tarrDynamic[29];//"survive";
			ui_msg.text = gameText.tarrDynamic[4]
				+(wave+1).ToString()
				+gameText.tarrDynamic[5];
			// Spawns the wave inactive at the mission's enemy transforms. The following survival
			// objective activates them.
			objectives[index].enemy = new Transform[survivalWaves[waveClamp].enemyCount];
			for (int i = 0; i < survivalWaves[waveClamp].enemyCount; i++) {
				Airplane aircraft = (Airplane) Instantiate(airplanes[survivalWaves[waveClamp].planeID[i]],
					mission.enemyTrans[survivalWaves[waveClamp].transID[i]].position,
					mission.enemyTrans[survivalWaves[waveClamp].transID[i]].rotation);
				aircraft.isAI = true;
				// ai_strenth selects behavior. 0 gives AI state 2, and -1 gives AI state 2 fixed
				// as a turret. Any other value gives AI state 3 with that strength and 0.7 of it
				// for the second strength field.
				if (survivalWaves[waveClamp].ai_strenth[i] == 0) {
					aircraft.ai_state = 2;
					aircraft.isTurret = false;
				} else if (survivalWaves[waveClamp].ai_strenth[i] == -1) {
					aircraft.ai_state = 2;
					aircraft.isTurret = true;
				} else {
					aircraft.ai_state = 3;
					aircraft.ai_strenthR = survivalWaves[waveClamp].ai_strenth[i];
					aircraft.ai_strenthP = survivalWaves[waveClamp].ai_strenth[i] * 0.7f;
				}
				// Each enemy in the wave chases from farther back: 80, 120, 160 and so on.
				aircraft.chaseDistance = i * 40 + 80;
				aircraft.waypoint = new Transform[1]; //initial
				aircraft.waypoint[0] = mission.enemyTrans[survivalWaves[waveClamp].transID[i]];
				aircraft.InitSpec(survivalWaves[waveClamp].planeSpec[i], survivalWaves[waveClamp].planeSpec[i], survivalWaves[waveClamp].planeSpec[i], survivalWaves[waveClamp].planeSpec[i]);
				aircraft.GCtrl = this;
				aircraft.isArcade = isArcade;
				aircraft.transform.tag = "AirR";
				aircraft.gameObject.SetActive(false);
				objectives[index].enemy[i] = aircraft.transform;
			}
		} else if (objectives[index].type == 8) { //end mission	
			textObjective.text = gameText.tarrDynamic[30];
		} else if (objectives[index].type == 9) { //escort control
			textObjective.text = gameText.tarrDynamic[28]; //cut scene
			for (int i = 0; i < objectives[index].friendly.Length; i++) {
				if (((Airplane)objectives[index].friendly[i].GetComponent(typeof(Airplane))).enemy == null) {
					((Airplane)objectives[index].friendly[i].GetComponent(typeof(Airplane))).enemy = player.transform;
				}
				((Airplane)objectives[index].friendly[i].GetComponent(typeof(Airplane))).ai_state = 3;
			}
			for (int i = 0; i < objectives[index].enemy.Length; i++) {
				((Airplane)objectives[index].enemy[i].GetComponent(typeof(Airplane))).ai_state = 4;
			}
			// gearState -1 fades out of black and gearState 1 fades to black over 60 frames.
			if (objectives[index].gearState == -1) {
				fadeImage.gameObject.SetActive(true);
				fadeDir = -1;
				fadeCount = 60;
			} else if (objectives[index].gearState == 1) {
				fadeImage.gameObject.SetActive(true);
				fadeDir = 1;
				fadeCount = 0;
			}
		} else if (objectives[index].type == 10) { //landing
			textInfo[2].text = gameText.tarrDynamic[20];//"Distance";
			if (objectives[index].msgs.Length > 0) {
				textObjective.text = objectives[index].msgs[0];
			} else {
				textObjective.text = gameText.tarrDynamic[31];//"Land on runway";
			}
		} else if (objectives[index].type == 20) { //continue
			textObjective.text = gameText.tarrDynamic[28];//"cut scene";
			if (isReplay == 0) {
				for (int i = 0; i < objectives[index].enemy.Length; i++) {
					objectives[index].enemy[i].gameObject.SetActive(true);
				}
			}
		} else if (objectives[index].type == 100) { //preset
			textObjective.text = gameText.tarrDynamic[28]; //cut scene
			// Places the player at initTrans with forward speed initVel.z and the objective's
			// throttle, which also moves the on-screen slider.
			player.transform.position = objectives[index].initTrans.position;
			player.transform.rotation = objectives[index].initTrans.rotation;
			player.GetComponent<Rigidbody>().velocity = objectives[index].initVel.z * player.transform.forward;
			player.throttle = objectives[index].throttle;
			ui_throttle.value = objectives[index].throttle;
			if (objectives[index].gearState == 1) {
				player.SetGearUp();
			} else if (objectives[index].gearState == 2) {
				Vector3 mgroundOffset = player.GroundOffset;
				player.SetGearDown();
				player.transform.position += mgroundOffset.y*Vector3.up + mgroundOffset.z*player.transform.forward;
				player.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x + player.GroundOffset.x, player.transform.eulerAngles.y, player.transform.eulerAngles.z);
			}
			// Every preset except the first fades in from black, because Start already fades in
			// the first.
			if (index != 0) {
				fadeImage.gameObject.SetActive(true);
				fadeDir = -1;
				fadeCount = 60;
			}
		}  else if (objectives[index].type == 101) { //success
			// Success: freezes the mission time, shows the result canvas, and computes the reward
			// plus a bonus scaled by remaining health. For example, bonusMul 0.5, reward 1000 and
			// 60 of 100 health give a bonus of 300.
			UpdateTime();
			ui_msgbox.gameObject.SetActive(false);
			textObjective.text = gameText.tarrDynamic[32];
			gameEndTime = Time.fixedTime - gameStartTime;
			textMissionTime.text = "00:"+DisplayTime(gameEndTime);
			textDistance.text = (distance/30000.0f).ToString("#,##0.0")+" 千米";
			canvasControl.gameObject.SetActive(false);
			canvasReplay.gameObject.SetActive(false);
			canvasResult.gameObject.SetActive(true);
			panelTop.gameObject.SetActive(true);
			long reward = GameData.campaignData[gameMode].missionData[missionID[gameMode]].rewardFund;
			long bonus = (long)(GameData.campaignData[gameMode].missionData[missionID[gameMode]].bonusMul * reward * player.blood/ player.fullblood);
			textReward.text = reward.ToString("#,##0");
			textBonus.text = bonus.ToString("#,##0");
			
			// Only a live win changes the save. A first clear marks the mission passed, unlocks
			// the next mission if it is still locked (state -1 to 0) and sets the first matching
			// scene unlock. Every win adds funds and counts.
			if (isReplay == 0) {
				if (GameData.gameSave.campaignSave[gameMode].missionState[missionID[gameMode]] != 1) {
					GameData.gameSave.campaignSave[gameMode].missionState[missionID[gameMode]] = 1;
					PlayerPrefs.SetInt("MissionPassed", 1);
					
					if ((missionID[gameMode] < GameData.campaignData[gameMode].missionData.Length-1) &&
						(GameData.gameSave.campaignSave[gameMode].missionState[missionID[gameMode]+1] == -1)) {
						GameData.gameSave.campaignSave[gameMode].missionState[missionID[gameMode]+1] = 0;
					}
					
					for (int j = 0; j < GameData.sceneUnlock.Length; j++) {
						if ((GameData.sceneUnlock[j].gameMode == gameMode)
							&& (GameData.sceneUnlock[j].missionID == missionID[gameMode])) {
							GameData.gameSave.sceneUnlock[j] = 1;
							break;
						}
					}
					
				}
				GameData.gameSave.funds += reward + bonus;
				GameData.gameSave.totalFundsEarned += reward + bonus;
				GameData.gameSave.missionCompletes++;
				GameData.gameSave.totalPlayTime += gameEndTime;
				GameData.SaveGame();
			}
			
			GameCam.CameraMode = 1;
			GameCam.CineCamMode = 1;
			GameCam.CamSet = false;
			gameState = 3;
			objectives[0].initTrans.position = player.transform.position; 
			if (objectives[0].initTrans.position.y < 1000.0f) {
				objectives[0].initTrans.position = new Vector3(objectives[0].initTrans.position.x, 1000.0f, objectives[0].initTrans.position.z);
			}
			objectives[0].initTrans.localScale = new Vector3(objectives[0].initTrans.localScale.x, objectives[0].initTrans.localScale.y, 100.0f);
			
			BGM.volume = 0.75f;
			BGM.loop = false;
			BGM.clip = C[0];
			BGM.Play();
			// The result panel appears after this many FixedUpdate steps.
			resultCount = 90;
		}
		
		// Markers are rebuilt after the type-specific setup, because the survival branch replaces
		// the targets array.
		InitHUD();

		// Boss objectives enlarge the markers of targets that are also boss enemies to 1.5 times.
		if (objectives[index].type == 11) { //boss elliminate
			for (int i = 0; i < objectives[index].enemy.Length; i++) {
				for (int j = 0; j < targets.Length; j++) {
					if (objectives[index].enemy[i] == targets[j]) {
						hud_targets[j].localScale = new Vector3(1.5f, 1.5f, 1.0f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Places a radar blip from the target's offset to the player at a scale of 0.025, with world x
	/// as blip x and world z as blip y. Blips beyond 96 are pinned to the rim. For example, 2000
	/// units ahead gives 50, and anything past 3840 units sits at the edge.
	/// </summary>
	public virtual void UpdateRadar (Transform radarObj,Transform target) {
		if (radarObj != null) {
			// A destroyed target compares equal to null, so its blip is destroyed too. A dead but
			// existing target only hides its blip until it is alive again.
			if (target == null) {
				Destroy(radarObj.gameObject);
			} else {
				if (target.GetComponent(typeof(Target)) != null) {
					if (((Target)target.GetComponent(typeof(Target))).isDead) {
						if (radarObj.gameObject.activeSelf) {
							radarObj.gameObject.SetActive(false);
						}
						return;
					} else if (!((Target)target.GetComponent(typeof(Target))).isDead && !radarObj.gameObject.activeSelf) {
						radarObj.gameObject.SetActive(true);
					}
				}
				localPos = ((target.position - player.transform.position)*0.025f);
				localPos.y = localPos.z;
				localPos.z = 0;
				if (localPos.magnitude < 96.0f) {
					radarObj.localPosition = localPos;
				} else {
					radarObj.localPosition = localPos.normalized * 96.0f;
				}
				float ez = -target.localEulerAngles.y;
				radarObj.localEulerAngles = new Vector3(radarObj.localEulerAngles.x, radarObj.localEulerAngles.y, ez);
			}
		}
	}
	
	/// <summary>
	/// Moves a target's HUD marker to its screen position. The marker becomes an edge arrow, a far
	/// marker or a near box with health and lead indicator, depending on screen distance and world
	/// distance.
	/// </summary>
	public virtual void UpdateHUD (Transform hudObj,Transform target) {
		if (hudObj != null) {
			if (target == null) {
				Destroy(hudObj.gameObject);
			} else {
				if (target.GetComponent(typeof(Target)) != null) {
					if (((Target)target.GetComponent(typeof(Target))).isDead) {
						if (hudObj.gameObject.activeSelf) {
							hudObj.gameObject.SetActive(false);
						}
						return;
					} else if (!((Target)target.GetComponent(typeof(Target))).isDead && !hudObj.gameObject.activeSelf) {
						hudObj.gameObject.SetActive(true);
					}
				}
				
				viewPos = GameCam.GetComponent<Camera>().WorldToViewportPoint(target.position);
				localPos.x = canvasControl.sizeDelta.x*(viewPos.x - 0.5f);
				localPos.y = canvasControl.sizeDelta.y*(viewPos.y - 0.5f);
				localPos.z = 0;
				
				// Off-screen means more than 280 from the center, or behind the camera. The marker
				// is pinned to a 280 circle and, when behind, mirrored so it points the right way.
				// It is rotated by its angle from straight up, negated on the right side.
				if ((localPos.magnitude > 280.0f) || (viewPos.z < 0.0f)) { //out of range
					localPos = 280.0f * Vector3.Normalize(localPos);
					
					if (viewPos.z < 0.0f) {
						localPos *= -1.0f;
					}
					
					localPos.z = 0;
					localEZ = Vector2.Angle(new Vector2(localPos.x,localPos.y), new Vector2(0.0f, 1.0f));
					if (localPos.x > 0) {
						localEZ *= -1.0f;
					}
					hudObj.localPosition = localPos;
					hudObj.localEulerAngles = new Vector3(hudObj.localEulerAngles.x, hudObj.localEulerAngles.y, localEZ);
					
					((Image)hudObj.GetComponent(typeof(Image))).sprite = hud_sprites[0];
					Color outColor = ((Image)hudObj.GetComponent(typeof(Image))).color;
					outColor.a = 0.66f;
					((Image)hudObj.GetComponent(typeof(Image))).color = outColor;
					hudObj.transform.GetChild(0).gameObject.SetActive(false);
					hudObj.transform.GetChild(1).gameObject.SetActive(false);
					if (target.tag == "AirR") {
						hudObj.transform.GetChild(2).gameObject.SetActive(false);
					}
					
				} else { //in range
					localPos.z = 0;
					hudObj.localPosition = localPos;
					targetDist = (target.position - player.transform.position).magnitude;
					// Beyond 2000 units, any target but land shows as a far marker rotated 45
					// degrees, with its health bar and lead indicator hidden.
					if ((targetDist > 2000.0f) && (target.tag != "Land")) { //dist. indicator
						hudObj.localEulerAngles = new Vector3(hudObj.localEulerAngles.x, hudObj.localEulerAngles.y, 45);
						if (target.tag == "WP") {
							((Image)hudObj.GetComponent(typeof(Image))).sprite = hud_sprites[3];
						} else {
							((Image)hudObj.GetComponent(typeof(Image))).sprite = hud_sprites[2];
						}
						Color farColor = ((Image)hudObj.GetComponent(typeof(Image))).color;
						farColor.a = 0.66f;
						((Image)hudObj.GetComponent(typeof(Image))).color = farColor;
						hudObj.transform.GetChild(0).gameObject.SetActive(false);
						hudObj.transform.GetChild(1).gameObject.SetActive(false);
						if (target.tag == "AirR") {
							hudObj.transform.GetChild(2).gameObject.SetActive(false);
						}
					} else { //target
						hudObj.localEulerAngles = new Vector3(hudObj.localEulerAngles.x, hudObj.localEulerAngles.y, 0);
						((Image)hudObj.GetComponent(typeof(Image))).sprite = hud_sprites[1];
						Color nearColor = ((Image)hudObj.GetComponent(typeof(Image))).color;
						// Near markers fade toward the target: alpha is (distance - 300) × 0.0025,
						// clamped to 0..0.66. That gives 0 at 300 units, 0.25 at 400 and the full
						// 0.66 from about 564.
						nearColor.a = Mathf.Clamp((targetDist-300.0f)*0.0025f, 0.0f, 0.66f);
						((Image)hudObj.GetComponent(typeof(Image))).color = nearColor;
						if (target.GetComponent(typeof(Target)) != null) {
							hudObj.transform.GetChild(0).gameObject.SetActive(true);
							hudObj.transform.GetChild(1).gameObject.SetActive(true);
							// Child 1 shows remaining health and child 0 the missing part, so
							// their widths always add up to 1.
							float bloodScale = 1.0f* ((Target)target.GetComponent(typeof(Target))).blood / ((Target)target.GetComponent(typeof(Target))).fullblood;
							hudObj.transform.GetChild(1).localScale = new Vector3(bloodScale, hudObj.transform.GetChild(1).localScale.y, hudObj.transform.GetChild(1).localScale.z);
							hudObj.transform.GetChild(0).localScale = new Vector3(1.0f- hudObj.transform.GetChild(1).localScale.x, hudObj.transform.GetChild(0).localScale.y, hudObj.transform.GetChild(0).localScale.z);
						}
						
						if (target.tag == "AirR") {
							// Lead time is distance times 0.001 seconds. From 1000 units, which
							// gives 1 second, the lead indicator is hidden. Otherwise its offset
							// from the marker is the screen distance between target and lead
							// point, in canvas units.
							leadTime = targetDist * 0.001f; //hackish
							if (leadTime > 1.0f) {
								hudObj.transform.GetChild(2).gameObject.SetActive(false);
							} else {
								leadPos = target.position + leadTime * target.GetComponent<Rigidbody>().velocity;
								viewPosLead = GameCam.GetComponent<Camera>().WorldToViewportPoint(leadPos);
								viewPosLead -= viewPos;
								hudObj.transform.GetChild(2).gameObject.SetActive(true);
								hudObj.transform.GetChild(2).localPosition = new Vector3(canvasControl.sizeDelta.x*(viewPosLead.x), hudObj.transform.GetChild(2).localPosition.y, hudObj.transform.GetChild(2).localPosition.z);
								hudObj.transform.GetChild(2).localPosition = new Vector3(hudObj.transform.GetChild(2).localPosition.x, canvasControl.sizeDelta.y*(viewPosLead.y), hudObj.transform.GetChild(2).localPosition.z);
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Shows hit-effect overlay index at full opacity. UpdateBH then fades it.
	/// </summary>
	public virtual void InitBH (int index) {
		ui_BH[index].gameObject.SetActive(true);
		ui_BH[index].color = new Color(ui_BH[index].color.r, ui_BH[index].color.g, ui_BH[index].color.b, 1.0f);
	}
	
	/// <summary>
	/// Lowers each visible overlay's alpha by 0.01 per FixedUpdate, so a full flash lasts 100
	/// steps, and disables the overlay when the alpha reaches 0.
	/// </summary>
	public virtual void UpdateBH () {
		for (i = 0; i < ui_BH.Length; i++) {
			if (ui_BH[i].color.a > 0) {
				ui_BH[i].color = new Color(ui_BH[i].color.r, ui_BH[i].color.g, ui_BH[i].color.b, ui_BH[i].color.a - 0.01f);
				if (ui_BH[i].color.a <= 0) {
					ui_BH[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Requests an interstitial ad, refreshes the fuel timer, then freezes time and audio and shows
	/// the pause canvas and the banner.
	/// </summary>
	public virtual void PauseGame () {
        print("暂停游戏");
        BrarefenSdkManager.instance.ShowInterstitialAds();
        UpdateTime();
		gameState = 10;
		canvasControl.gameObject.SetActive(false);
		canvasReplay.gameObject.SetActive(false);
		canvasPause.gameObject.SetActive(true);
		ui_msgbox.gameObject.SetActive(false);
		
		Time.timeScale = 0.0f;
		AudioListener.pause = true;
		
		if (jsInterface) { jsInterface.jsShowBanner(); }
	}
	
	public virtual void ResumeGame () {
		Time.timeScale = 1.0f;
		AudioListener.pause = false;
		
		gameState = 2;
		canvasPause.gameObject.SetActive(false);
		if (isReplay != 0) {
			canvasControl.gameObject.SetActive(false);
			canvasReplay.gameObject.SetActive(true);
		} else {
			canvasControl.gameObject.SetActive(true);
			canvasReplay.gameObject.SetActive(false);
			// Reopens the message box only if a message is still counting down, meaning the
			// countdown is past the step that would hide it.
			if (msgCountdown > 1) {
				ui_msgbox.gameObject.SetActive(true);
			}
		}
        
		if (jsInterface) { jsInterface.jsHideBanner(); }
	}
	
	//toggle pause/play
	public virtual void PauseTime () {
		if (gameState == 2) {
			gameState = 10;
			Time.timeScale = 0.0f;
			AudioListener.pause = true;
		} else if (gameState == 10) {
			Time.timeScale = 1.0f;
			AudioListener.pause = false;
			gameState = 2;
		}
	}
	
	/// <summary>
	/// Same exit path as UIFinish, but it also resets timeScale first, since it can be reached
	/// while paused.
	/// </summary>
	public virtual void AbortGame () {
		Time.timeScale = 1.0f;
		fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 1.0f);
		fadeImage.gameObject.SetActive(true);
		
		if (jsInterface) { jsInterface.jsHideBanner(); }
		if (jsInterface) { jsInterface.jsShowInterstitial(); }
        
		if (gameMode < 10) {
			PlayerPrefs.SetInt("MenuID", 10);
		} else if (gameMode == 10) {
			PlayerPrefs.SetInt("MenuID", 2);
		} else if (gameMode == 20) {
			PlayerPrefs.SetInt("MenuID", 3);
		}
		if (isReplay == 0) {
			GameData.gameSave.totalDistance += distance/30000.0f;
		}
		distance = 0;
		GameData.SaveGame();
		
		AchievementLeaderboard();
		
		SceneManager.LoadScene(1);
	}
	
	/// <summary>
	/// Formats seconds as MM:SS, dropping fractions. For example, 125.7 gives "02:05". Anything
	/// over 60 minutes gives "--:--", while exactly 60 minutes still shows "60:00". Negative input
	/// gives negative parts.
	/// </summary>
	public virtual String DisplayTime (float ss_f) {
		int mm_i = (int)(ss_f/60);
		ss_f = ss_f - (mm_i*60);
		int ss_i = (int)(ss_f/1);
		ss_f = ss_f - ss_i;
		if (mm_i > 60) {
			return "--:--";
		} else {
			return mm_i.ToString("D2")+":"+ss_i.ToString("D2");
		}
	}
	
	/// <summary>
	/// Closes the dialog. When paused, it also hides the top panel and brings back the banner.
	/// </summary>
	public virtual void ButtonCancel () {
		dialog.gameObject.SetActive(false);
		if (gameState == 10) {
			panelTop.gameObject.SetActive(false);
			if (jsInterface) { jsInterface.jsShowBanner(); }
		}
	}
	
	/// <summary>
	/// Spends 5 diamonds to fill fuel to the maximum and switches the dialog to its full-tank
	/// state. Without enough diamonds it shows the not-enough dialog with only an OK button.
	/// </summary>
	public virtual void ButtonRefill () {
		if (GameData.gameSave.diamonds >= 5) {
			GameData.gameSave.diamonds -= 5;
			GameData.gameSave.totalGoldSpent += 5;
			GameData.gameSave.fuel = GameData.maxFuel;
			GameData.SaveGame();
			dialogDesc.text = gameText.tarrDynamic[14];
			textTime.gameObject.SetActive(false);
			buttonDialFuelFull.gameObject.SetActive(true);
			buttonDialFuel.gameObject.SetActive(false);
		} else {
			dialogTitle.text = gameText.tarrDynamic[33];
			dialogDesc.text = gameText.tarrDynamic[34];
			dialog.gameObject.SetActive(true);
			DialogButton(6);
		}
	}
	
	public virtual void ShowRewardedAd () {
		if (jsInterface) { jsInterface.jsShowReward(); }
	}
	
	/// <summary>
	/// Grants one fuel up to the maximum and updates the dialog text to match.
	/// </summary>
	public virtual void HandleReward () {
		if (GameData.gameSave.fuel < GameData.maxFuel) {
			GameData.gameSave.fuel++;
			GameData.SaveGame();
		}
		if (GameData.gameSave.fuel == GameData.maxFuel) {
			dialogDesc.text = gameText.tarrDynamic[14];
			textTime.gameObject.SetActive(false);
			buttonDialFuelFull.gameObject.SetActive(true);
			buttonDialFuel.gameObject.SetActive(false);
		} else {
			dialogDesc.text = gameText.tarrDynamic[11]+fuelcost.ToString("#,##0")+gameText.tarrDynamic[12]+gameText.tarrDynamic[13];
		}
	}
	
	public virtual void DialogNoFill () {
		dialogDesc.text = gameText.tarrDynamic[15];
		sndDialog.Play();
	}
	
	public virtual void DialogFill () {
		dialogDesc.text = gameText.tarrDynamic[11]+fuelcost.ToString("#,##0")+gameText.tarrDynamic[12];
	}
	
	/// <summary>
	/// fuelTime holds the tick when the next fuel unit is due. For each interval passed it adds one
	/// unit plus one for the due time itself, then schedules the next unit from the remainder. With
	/// fuelTicks 100 and now 250 past fuelTime, it adds 3 and the next unit is due in 50. At the
	/// cap, the next is a full interval away.
	/// </summary>
	public virtual void UpdateFuel () {
		long deltaTime = DateTime.UtcNow.Ticks - GameData.gameSave.fuelTime;
		if (deltaTime > 0) {
			long j = deltaTime / GameData.fuelTicks;
			GameData.gameSave.fuel += (int)j+1; //added one fuel
			deltaTime -= GameData.fuelTicks * j;
			GameData.gameSave.fuelTime = DateTime.UtcNow.Ticks + GameData.fuelTicks - deltaTime;
			if (GameData.gameSave.fuel > GameData.maxFuel) {
				GameData.gameSave.fuel = GameData.maxFuel;
				GameData.gameSave.fuelTime = DateTime.UtcNow.Ticks + GameData.fuelTicks;
			}
		}
	}
	
	/// <summary>
	/// Shows the time until the next fuel unit as HH:MM:SS, then applies the same refill rule as
	/// UpdateFuel. When fuel reaches the maximum it saves and switches the dialog to its full-tank
	/// state. It also always rewrites the fuel counter text.
	/// </summary>
	public virtual void UpdateTime () {
		TimeSpan timeSpan;
		long deltaTime = DateTime.UtcNow.Ticks - GameData.gameSave.fuelTime;
		// Negating the elapsed time gives the time still to wait. TimeSpan.Hours drops whole days.
		timeSpan = new TimeSpan(-deltaTime);
		textTime.text = timeSpan.Hours.ToString("D2")+":"+timeSpan.Minutes.ToString("D2")+":"+timeSpan.Seconds.ToString("D2");
		if (deltaTime > 0) {
			long j = deltaTime / GameData.fuelTicks;
			GameData.gameSave.fuel += (int)j+1; //added one fuel
			deltaTime -= GameData.fuelTicks * j;
			GameData.gameSave.fuelTime = DateTime.UtcNow.Ticks + GameData.fuelTicks - deltaTime;
			if (GameData.gameSave.fuel > GameData.maxFuel) {
				GameData.gameSave.fuel = GameData.maxFuel;
				GameData.gameSave.fuelTime = DateTime.UtcNow.Ticks + GameData.fuelTicks;
			}
			GameData.SaveGame();
	
			if (GameData.gameSave.fuel == GameData.maxFuel) {
				dialogDesc.text = gameText.tarrDynamic[14];
				textTime.gameObject.SetActive(false);
				buttonDialFuelFull.gameObject.SetActive(true);
				buttonDialFuel.gameObject.SetActive(false);
			}
		}
		textFuelDial.text = "<color=brown><size=80>"+GameData.gameSave.fuel.ToString("#,##0")+"</size></color>/"+GameData.maxFuel.ToString("#,##0");
	}
	
	/// <summary>
	/// Reports only for live play with a signed-in social user. Each campaign counts as complete
	/// when every mission state is 1, which is also true when a campaign has no missions. Kill and
	/// mission thresholds and four leaderboard scores are reported on every call.
	/// </summary>
	public virtual void AchievementLeaderboard () {
		if ((isReplay == 0) && Social.localUser.authenticated) {
			bool allPerfect = true;
			for (int i = 0; i < GameData.gameSave.campaignSave[0].missionState.Length; i++) {
				if (GameData.gameSave.campaignSave[0].missionState[i] != 1) {
					allPerfect = false;
					break;
				}
			}
			if (allPerfect) { //就位, 预备, 开始
				Social.ReportProgress("ACHIEVEMENT_ID_CAMPAIGN_1", 100.0f, (bool success) => {});
			}
			
			allPerfect = true;
			for (int i = 0; i < GameData.gameSave.campaignSave[1].missionState.Length; i++) {
				if (GameData.gameSave.campaignSave[1].missionState[i] != 1) {
					allPerfect = false;
					break;
				}
			}
			if (allPerfect) { //小试牛刀
				Social.ReportProgress("ACHIEVEMENT_ID_CAMPAIGN_2", 100.0f, (bool success) => {});
			}
			
			allPerfect = true;
			for (int i = 0; i < GameData.gameSave.campaignSave[2].missionState.Length; i++) {
				if (GameData.gameSave.campaignSave[2].missionState[i] != 1) {
					allPerfect = false;
					break;
				}
			}
			if (allPerfect) { //一战成名
				Social.ReportProgress("ACHIEVEMENT_ID_CAMPAIGN_3", 100.0f, (bool success) => {});
			}
			
			if (GameData.gameSave.planeKills > 0) { //击落第一架敌机
				Social.ReportProgress("ACHIEVEMENT_ID_KILLS_1", 100.0f, (bool success) => {});
			}
			if (GameData.gameSave.planeKills >= 10) { //十尽其善
				Social.ReportProgress("ACHIEVEMENT_ID_KILLS_10", 100.0f, (bool success) => {});
			}
			if (GameData.gameSave.planeKills >= 100) { //百折不挠
				Social.ReportProgress("ACHIEVEMENT_ID_KILLS_100", 100.0f, (bool success) => {});
			}
			if (GameData.gameSave.planeKills >= 1000) { //千夫所指
				Social.ReportProgress("ACHIEVEMENT_ID_KILLS_1000", 100.0f, (bool success) => {});
			}
			
			if (GameData.gameSave.missionCompletes > 0) { //初战告捷
				Social.ReportProgress("ACHIEVEMENT_ID_MISSIONS_1", 100.0f, (bool success) => {});
			}
			if (GameData.gameSave.missionCompletes >= 10) { //初露锋芒
				Social.ReportProgress("ACHIEVEMENT_ID_MISSIONS_10", 100.0f, (bool success) => {});
			}
			if (GameData.gameSave.missionCompletes >= 100) { //如鱼得水
				Social.ReportProgress("ACHIEVEMENT_ID_MISSIONS_100", 100.0f, (bool success) => {});
			}
			if (GameData.gameSave.missionCompletes >= 500) { //所向披靡
				Social.ReportProgress("ACHIEVEMENT_ID_MISSIONS_500", 100.0f, (bool success) => {});
			}
			
			Social.ReportScore(GameData.gameSave.missionCompletes, "LEADERBOARD_ID_MISSIONS", (bool success) => {});
			Social.ReportScore(GameData.gameSave.planeKills, "LEADERBOARD_ID_KILLS", (bool success) => {});
			Social.ReportScore(GameData.gameSave.maxSurvivalKills, "LEADERBOARD_ID_SURVIVAL_KILLS", (bool success) => {});
			Social.ReportScore((long)GameData.gameSave.totalDistance, "LEADERBOARD_ID_DISTANCE", (bool success) => {});
		}
	}
	
	public virtual void Main () {
	}
    /// <summary>
    /// Hides parts of the fuel dialog by object name: the video icon, the button named Button-free,
    /// and a Label whose text is exactly "FREE  FUEL", with two spaces. GetComponentsInChildren
    /// lists only active objects by default, so anything already inactive is skipped.
    /// </summary>
    private void ChangeUI()
    {
        RectTransform[] components = dialog.gameObject.transform.GetComponentsInChildren<RectTransform>();
		for (int i = 0; i < components.Length; i++) {
            if (components[i].gameObject.name == "icon-video")
            {
                components[i].gameObject.SetActive(false);
            }
            if (components[i].GetComponent<Text>() != null && components[i].gameObject.name == "Label" && components[i].GetComponent<Text>().text == "FREE  FUEL")
            {
                components[i].gameObject.SetActive(false);
            }
            if (components[i].gameObject.name == "Button-free")
            {
                components[i].gameObject.SetActive(false);
            }



        }
    }

}
