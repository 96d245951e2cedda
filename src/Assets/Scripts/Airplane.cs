/*
 * Flies one plane, either the player's or an AI, as a Target that can be hit. Awake turns the four
 * spec bars into maxSpeed, turnRate, blood and gun damage. Start finds GameControl and, for the
 * player in replay mode, loads the recorded inputs. Each FixedUpdate reads height and speed, then
 * does one of three things: drops a dead plane under gravity, steers an AI toward its goal, or
 * reads the player's input (touch, tilt or replay), records it and integrates flight. After
 * moving, the plane runs its weapons. Planes with isMenu do nothing in Start or FixedUpdate.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class Airplane : Target {
	/// <summary>
	/// Start looks this up when it is not assigned, and FixedUpdate does nothing while it is null,
	/// so a plane outside a mission stays still.
	/// </summary>
	public GameControl GCtrl;
	public bool isAI = true;
	public bool isMenu;		//stands in the hanger
	/// <summary>
	/// In Fly this auto-levels the wings when the stick is near centre, and it lets a landing
	/// succeed below 200 knots instead of 140.
	/// </summary>
	public bool isArcade = true;	//the forgiving model
	public int type;
	/// <summary>
	/// InitSpec maps each bar linearly, so speed 0.6 gives maxSpeed 100 + 150 × 0.6 = 190 m/s,
	/// about 368 knots.
	/// </summary>
	public float[] spec = new float[4];	//speed, agility, armour, firepower: the hanger's bars
	public Collider[] collisions;
	public AudioSource EAudio;
	public Vector3 ThirdCam = new Vector3(0, 4, -20);
	public Vector3 FPCam = new Vector3(0, 1, 2);
	public Vector3 GroundOffset;	//standing on its gear: x pitch, y height, z forward
	/// <summary>
	/// In tilt mode, atan2(calibrate.y, calibrate.x) is the neutral phone angle that pitch is
	/// measured from.
	/// </summary>
	public Vector2 calibrate;
	/// <summary>
	/// This is the fraction of maxSpeed that speed eases toward. It comes from the UI slider or
	/// from the replay.
	/// </summary>
	public float throttle;
	public int knots;
	public int feet;
	public float height;
	/// <summary>
	/// A gear request starts a 30-step move (0 to -1, or 1 to 2). When the move ends, -1 becomes 1
	/// and 2 becomes 0. ShowGear shows the up icon for both 1 and -1.
	/// </summary>
	public int gearState;		//0 down, 1 up, -1 going up, 2 going down
	/// <summary>
	/// This is a one-step request that FixedUpdate clears. It is ignored while the gear is already
	/// moving.
	/// </summary>
	public bool gearMove;
	public bool gunOn;
	public bool gunOnTouch;
	public bool gunOnPC;
	public bool bombdrop;
	/// <summary>
	/// Value 4 also blocks the gun in Weapons.
	/// </summary>
	public int sec_weapon;		//0 none, 1 rockets, 2 bomb, 3 guided bomb, 4 no weapons
	public int rocketAmmo = 8;
	/// <summary>
	/// ReEnable reads waypoint[0], so a plane that can be re-enabled needs at least one waypoint.
	/// </summary>
	public Transform[] waypoint;
	public Transform enemy;
	/// <summary>
	/// Steer only handles 2, 3 and 4; any other value flies straight ahead. For the player, 6
	/// freezes the stick until the current objective's type is no longer 13.
	/// </summary>
	public int ai_state;		//2 route, 3 chase enemy, 4 leave along route, 6 fly on
	public bool isTurret;
	/// <summary>
	/// The AI's turn cap is turnRate × (0.5 + this), so 0.5 gives the full turnRate.
	/// </summary>
	public float ai_strenthR = 0.5f;	//turning
	public float ai_strenthP = 0.5f;	//aim
	/// <summary>
	/// A same-side escort holds station chaseDistance behind its enemy and half of it to the right:
	/// 80 and 40 m by default.
	/// </summary>
	public float chaseDistance = 80;
	
	float maxSpeed;
	float turnRate;
	float gunDamage;
	float speed;
	int gearCount;
	/// <summary>
	/// The gun fires only on steps where this count is a multiple of 3.
	/// </summary>
	int gunCount;
	int wp_i;
	int hitCount;
	int bombs = 1;
	/// <summary>
	/// Steer finds this target and Weapons reuses it in the same step as the AI's gun target.
	/// </summary>
	Target aimed;
	Target guided;
	/// <summary>
	/// This is a bare transform moved by hand in Weapons, and there is only one in flight per
	/// plane.
	/// </summary>
	Transform bomb;
	Vector3 bombVel;
	Rigidbody rb;
	/// <summary>
	/// Each entry holds four floats: pitch, roll, throttle and packed flags, one entry per physics
	/// step.
	/// </summary>
	List<float[]> record = new List<float[]>();
	int replay_i;
	
	public virtual void Awake () {
		// The specs are set here, before Start, because Start uses maxSpeed for the AI's launch
		// speed.
		rb = GetComponent<Rigidbody>();
		InitSpec();
	}
	
	public virtual void Start () {
		if (isMenu) {
			return;
		}
		if (GCtrl == null) {
			GCtrl = (GameControl)FindObjectOfType(typeof(GameControl));
		}
		EAudio.Play();
		// A stationary AI is launched at 70% of maxSpeed along its nose. Turrets stay still.
		if (isAI && (rb.velocity == Vector3.zero) && !isTurret) {
			rb.velocity = 0.7f * maxSpeed * transform.forward;
		}
		if (!isAI && (GCtrl.isReplay != 0)) {
			LoadReplay();
		}
	}
	
	//the four spec bars set its speed, turning, blood and gun
	public virtual void InitSpec (float s0, float s1, float s2, float s3) {
		// For example, specs 0.6, 0.5, 0.5, 0.5 give maxSpeed 190, turnRate 60°/s, fullblood 250
		// and gunDamage 10. Refilling blood and clearing isDead also revives the plane.
		spec = new float[] {s0, s1, s2, s3};
		maxSpeed = 100 + 150 * s0;
		turnRate = 30 + 60 * s1;
		fullblood = 100 + 300 * s2;
		blood = fullblood;
		gunDamage = 4 + 12 * s3;
		isDead = false;
	}
	
	public virtual void InitSpec () {
		InitSpec(spec[0], spec[1], spec[2], spec[3]);
	}
	
	public virtual void SetGearUp () {
		// This sets the gear at once, with no 30-step move.
		gearState = 1;
		ShowGear();
	}
	
	public virtual void SetGearDown () {
		gearState = 0;
		ShowGear();
	}
	
	void ShowGear () {
		if (GCtrl != null) {
			GCtrl.ui_gear.sprite = GCtrl.ui_gearIcon[((gearState == 1) || (gearState == -1)) ? 1 : 0];
		}
	}
	
	//back at its first waypoint with full blood
	public virtual void ReEnable () {
		// This revives the plane at the start of its route, facing the way waypoint[0] faces, and
		// restarts the route index.
		transform.position = waypoint[0].position;
		transform.rotation = waypoint[0].rotation;
		InitSpec();
		wp_i = 0;
		gameObject.SetActive(true);
		GetComponent<Rigidbody>().velocity = 0.7f * maxSpeed * transform.forward;
	}
	
	public override void Hit (float damage, Airplane by) {
		base.Hit(damage, by);
		if (!isAI && (GCtrl != null) && !isInvincible) {
			// For the player, each hit shows the next blood-hit image in turn: hitCount 0, 1, 2, …
			// modulo the number of images.
			GCtrl.InitBH(hitCount++ % GCtrl.ui_BH.Length);
		}
	}
	
	public virtual void FixedUpdate () {
		if (isMenu || (GCtrl == null)) {
			return;
		}
		float dt = Time.fixedDeltaTime;
		speed = rb.velocity.magnitude;
		height = transform.position.y - GroundOffset.y;
		// Speed is in m/s and height in metres, so 100 m/s reads 194 knots and 300 m reads 984
		// feet.
		knots = (int)(speed * 1.94f);
		feet = (int)(height * 3.28f);
		if (isDead) {
			// A dead plane keeps its horizontal velocity and gains 9.8 m/s² downward. It stops
			// once the next step would go below y 0.
			Vector3 v = rb.velocity + 9.8f * dt * Vector3.down;
			if (transform.position.y + v.y * dt < 0) {
				v = Vector3.zero;
			}
			rb.velocity = v;
			return;
		}
		if (isAI) {
			Steer(dt);
		} else {
			float[] input = Controls();
			// Only a live flight appends to the record, so a replay reads the recording without
			// growing it.
			if (GCtrl.isReplay == 0) {
				record.Add(input);
			}
			Fly(input[0], input[1], dt);
			if (gearMove) {
				gearMove = false;
				if ((gearState == 0) || (gearState == 1)) {
					gearState = (gearState == 0) ? -1 : 2;
					gearCount = 30;
				}
			}
			// The pre-decrement means the move finishes on the 30th step after the request.
			if ((gearCount > 0) && (--gearCount == 0)) {
				gearState = (gearState == -1) ? 1 : 0;
				ShowGear();
			}
			// This adds the current speed once per physics step.
			GCtrl.distance += speed;
			Vector3 fromBase = transform.position - GCtrl.mission.transform.position;
			fromBase.y = 0;
			// While gameState is 2, straying more than 20 km horizontally from the mission object
			// fails the mission.
			if ((GCtrl.gameState == 2) && (fromBase.magnitude > 20000)) {
				GCtrl.MissionFailOut();
			}
		}
		// This runs for both AI and player, after movement, so weapons aim from this step's
		// position.
		Weapons(dt);
	}
	
	//stick or tilt, throttle, gun, bomb and gear for this step: read from the controls, or from the replay
	float[] Controls () {
		// The result is [pitch, roll, throttle, flags], with flags bits 1 gun, 2 bomb and 4 gear.
		// The replay stores and reads back exactly this array.
		float pitch = 0;
		float roll = 0;
		if (GCtrl.isReplay != 0) {
			// Past the end of the recording, every step reads zeros: level stick, throttle 0 and
			// no triggers.
			float[] input = (replay_i < record.Count) ? record[replay_i++] : new float[4];
			throttle = input[2];
			gunOn = ((int)input[3] & 1) != 0;
			bombdrop = ((int)input[3] & 2) != 0;
			gearMove = ((int)input[3] & 4) != 0;
			return input;
		}
		// The stick stays at zero and throttle keeps its value. Once the current objective is not
		// type 13, the state is cleared and control returns on the next step.
		if (ai_state == 6) {
			if (GCtrl.objectives[GCtrl.obj_index].type != 13) {
				ai_state = 0;
			}
		} else if (GCtrl.gameState == 2) {
			if (GCtrl.controlMode == 1) {
				// Dividing by 0.41 makes a 0.41 deflection full stick, so 0.2 gives 0.49. The
				// clamp below caps larger values.
				pitch = -GCtrl.ui_touchStick.joystick.y / 0.41f;
				roll = GCtrl.ui_touchStick.joystick.x / 0.41f;
			} else {
				Vector3 acc = Input.acceleration;
				// The tilt away from the calibrated angle, in degrees, is doubled and divided by
				// 57.3 degrees per radian, so 28.65° of tilt is full pitch. Roll is full at acc.x
				// 0.5.
				pitch = -2 * Mathf.DeltaAngle(Mathf.Atan2(calibrate.y, calibrate.x) * Mathf.Rad2Deg, Mathf.Atan2(acc.z, acc.y) * Mathf.Rad2Deg) / 57.3f;
				roll = 2 * acc.x;
			}
			if (GCtrl.invertY == 1) {
				pitch = -pitch;
			}
			throttle = GCtrl.ui_throttle.value;
			gunOnPC = Input.GetKey(KeyCode.Space);
		}
		// The flags travel as a float in the record and are cast back to int when replayed.
		int flags = ((gunOn || gunOnTouch || gunOnPC) ? 1 : 0) + (bombdrop ? 2 : 0) + (gearMove ? 4 : 0);
		return new float[] {Mathf.Clamp(pitch, -1, 1), Mathf.Clamp(roll, -1, 1), throttle, flags};
	}
	
	//flight: speed from throttle and specs, turning from specs, stall below 60 knots, the ground at height 0
	void Fly (float pitch, float roll, float dt) {
		// Grounded means less than 0.5 m above GroundOffset.y. Take-off needs over 90 knots and a
		// nose-up stick. A stall needs under 60 knots and more than 4 m of height.
		bool grounded = height < 0.5f;
		bool takeoff = (knots > 90) && (pitch > 0);
		bool stall = (knots < 60) && (height > 4);
		if (!grounded || takeoff) {
			// Pitch turns at turnRate, and roll at twice that: with turnRate 60, full roll is
			// 120°/s.
			transform.rotation = transform.rotation * Quaternion.Euler(-pitch * turnRate * dt, 0, -2 * roll * turnRate * dt);
		}
		if (isArcade && (Mathf.Abs(roll) < 0.05f)) {
			transform.rotation = transform.rotation * Quaternion.Euler(0, 0, -transform.right.y * 60 * dt);
		}
		// Bank turns the heading. At 30° of bank, right.y is -0.5, so with turnRate 60 the plane
		// yaws 30°/s toward the low wing.
		transform.rotation = Quaternion.Euler(0, -transform.right.y * turnRate * dt, 0) * transform.rotation;
		if (stall) {
			// A stall swings the nose toward forward plus straight down (45° below the horizon
			// from level) at 30°/s.
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(transform.forward + Vector3.down, transform.up), 30 * dt);
		}
		// Speed closes 30% of the gap to throttle × maxSpeed per second, and climbing costs
		// gravity along the nose. With maxSpeed 190, throttle 0.8 and 100 m/s in level flight,
		// speed gains 15.6 m/s per second.
		speed += ((throttle * maxSpeed - speed) * 0.3f - 9.8f * transform.forward.y) * dt;
		if (grounded && (throttle < 0.3f)) {
			speed -= 10 * dt;
		}
		speed = Mathf.Max(speed, 0);
		Vector3 v = speed * transform.forward;
		// Below 31 m/s (about 60 knots) the plane sinks extra, up to 18.6 m/s when stopped.
		if (speed < 31) {
			v.y -= (31 - speed) * 0.6f;
		}
		if (grounded && (gearState == 0) && !takeoff && (v.y > 0)) {
			v.y = 0;	//on its gear it rolls until the player pulls up above take-off speed
		}
		if (transform.position.y + v.y * dt < GroundOffset.y) {
			// Touching down succeeds only with the gear down, under the knot limit, and no more
			// than about 17° nose-down (forward.y > -0.3). Anything else is a crash that skips
			// Hit, so no kill is credited.
			if ((gearState == 0) && (knots < (isArcade ? 200 : 140)) && (transform.forward.y > -0.3f)) {
				transform.position = new Vector3(transform.position.x, GroundOffset.y, transform.position.z);
				// The plane snaps to the ground-standing pitch, keeps its heading and loses all
				// roll.
				transform.rotation = Quaternion.Euler(GroundOffset.x, transform.eulerAngles.y, 0);
				v = speed * transform.forward;
				v.y = 0;
			} else {
				blood = 0;
				isDead = true;
				EAudio.Stop();
				v = Vector3.zero;
			}
		}
		// The physics body is given this velocity outright each step; nothing else accumulates it.
		rb.velocity = v;
	}
	
	//the AI: flies its route, chases its enemy or keeps it company, leaves, or flies on
	void Steer (float dt) {
		if ((ai_state == 3) && (enemy == null)) {
			// A chasing AI with no enemy is given the player.
			enemy = GCtrl.player.transform;
		}
		// The default goal is straight ahead at 70% of maxSpeed. Any ai_state not handled below
		// keeps this.
		Vector3 goal = transform.position + 1000 * transform.forward;
		float cruise = 0.7f * maxSpeed;
		if ((ai_state == 2) || (ai_state == 4)) {
			// Coming within 300 m advances to the next waypoint. State 2 loops back to the first;
			// state 4 runs past the last and then keeps the default goal.
			if ((waypoint.Length > 0) && (wp_i < waypoint.Length)) {
				goal = waypoint[wp_i].position;
				if ((goal - transform.position).magnitude < 300) {
					wp_i++;
					if ((ai_state == 2) && (wp_i == waypoint.Length)) {
						wp_i = 0;
					}
				}
			}
		} else if ((ai_state == 3) && (enemy != null)) {
			goal = enemy.position;
			// A same-side enemy is escorted, not attacked. The escort matches its speed, plus 0.1
			// m/s per metre its station lies ahead: 50 m ahead adds 5 m/s.
			if (Side(enemy) == Side(transform)) {
				goal += 0.5f * chaseDistance * enemy.right - chaseDistance * enemy.forward;
				cruise = enemy.GetComponent<Rigidbody>().velocity.magnitude + 0.1f * Vector3.Dot(goal - transform.position, transform.forward);
			}
		}
		if (isTurret) {
			goal = GCtrl.player.transform.position;
			cruise = 0;
			speed = 0;
		}
		if (!isTurret && (transform.position.y < 300)) {
			// Below 300 m, the goal is raised to at least 600 m so the AI climbs away from the
			// ground.
			goal.y = Mathf.Max(goal.y, 600);
		}
		// The turn is capped at turnRate × (0.5 + ai_strenthR) degrees per second.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(goal - transform.position), turnRate * (0.5f + ai_strenthR) * dt);
		// Speed closes half the gap to cruise per second, with cruise clamped to 0..maxSpeed.
		speed += (Mathf.Clamp(cruise, 0, maxSpeed) - speed) * 0.5f * dt;
		rb.velocity = speed * transform.forward;
		// The AI holds its trigger whenever a hostile target is within 600 m and 10° of its nose.
		aimed = Aimed(transform.forward, 600, 10);
		gunOn = (aimed != null);
	}
	
	//gun, rockets and bombs
	void Weapons (float dt) {
		// While any trigger is held, a shot lands every third step. The player's gun reaches 800 m
		// within 2° of the nose, or 300 m along GCtrl.lockRotation when the gun is locked.
		if ((gunOn || gunOnTouch || gunOnPC) && (sec_weapon != 4) && (++gunCount % 3 == 0)) {
			Target t;
			if (isAI) {
				t = aimed;
			} else if (GCtrl.gunLock) {
				t = Aimed(GCtrl.lockRotation * Vector3.forward, 300, 2);
			} else {
				t = Aimed(transform.forward, 800, 2);
			}
			if (t != null) {
				// An AI shot does 0.2 × gunDamage × ai_strenthP: with gunDamage 10 and strength
				// 0.5, that is 1 per shot.
				t.Hit(isAI ? 0.2f * gunDamage * ai_strenthP : gunDamage, this);
			}
		}
		if (bombdrop) {
			bombdrop = false;
			// A rocket hits at once for 100 on the nearest hostile within 1500 m and 5°. It is
			// spent even when nothing is in range.
			if ((sec_weapon == 1) && (rocketAmmo > 0)) {
				rocketAmmo--;
				GCtrl.ui_weapon.text = rocketAmmo.ToString();
				Target t = Aimed(transform.forward, 1500, 5);
				if (t != null) {
					t.Hit(100, this);
				}
			} else if (((sec_weapon == 2) || (sec_weapon == 3)) && (bombs > 0)) {
				bombs--;
				GCtrl.ui_weapon.text = bombs.ToString();
				// The bomb starts 2 m below the plane with the plane's velocity, and the game
				// camera follows it.
				bomb = new GameObject("Bomb").transform;
				bomb.position = transform.position - 2 * transform.up;
				bombVel = rb.velocity;
				guided = (sec_weapon == 3) ? Marked() : null;
				GCtrl.GameCam.bomb = bomb;
			}
		}
		if (bomb != null) {
			bombVel += 9.8f * dt * Vector3.down;
			if ((guided != null) && !guided.isDead) {
				//weapon 3 steers to the marked target: over it when it reaches the ground
				float fall = (bombVel.y + Mathf.Sqrt(bombVel.y * bombVel.y + 19.6f * Mathf.Max(bomb.position.y, 0))) / 9.8f;
				// fall is the root of y + vy·t − 4.9t² = 0: from 1000 m in level flight it is
				// about 14.3 s. Max(fall, dt) keeps the division finite at the ground.
				Vector3 to = (guided.transform.position - bomb.position) / Mathf.Max(fall, dt);
				bombVel = new Vector3(to.x, bombVel.y, to.z);
			}
			bomb.position += bombVel * dt;
			if (bomb.position.y <= 0) {
				foreach (Target t in (Target[])FindObjectsOfType(typeof(Target))) {
					// The blast hits every Target within 100 m except the bomber, whatever its
					// side.
					if ((t != this) && ((t.transform.position - bomb.position).magnitude < 100)) {
						t.Hit(400, this);
					}
				}
				Destroy(bomb.gameObject);
				bomb = null;
				GCtrl.GameCam.bomb = null;
			}
		}
	}
	
	//the objective's first enemy that GameControl marks for weapon 3: a ground target of an objective of type 1 or 11
	Target Marked () {
		Objective o = GCtrl.objectives[GCtrl.obj_index];
		// When null comes back, a weapon-3 bomb simply falls unguided.
		if ((o.enemy.Length == 0) || (o.enemy[0] == null) || (o.enemy[0].tag == "AirR") || ((o.type != 1) && (o.type != 11))) {
			return null;
		}
		return o.enemy[0].GetComponent<Target>();
	}
	
	//red against green: the player flies with the green side
	static char Side (Transform t) {
		Airplane a = t.GetComponent<Airplane>();
		if ((a != null) && !a.isAI) {
			return 'G';
		}
		// The side is the last letter of the tag, so "AirR" is red. Any other tag gives ' ', which
		// is never aimed at and never aims.
		return (t.tag.EndsWith("R") || t.tag.EndsWith("G")) ? t.tag[t.tag.Length - 1] : ' ';
	}
	
	//the nearest live target of the other side within range and angle of a direction
	Target Aimed (Vector3 dir, float range, float angle) {
		Target best = null;
		// Starting at range, each accepted target narrows the search, so the nearest one in the
		// cone wins.
		float bestDist = range;
		char side = Side(transform);
		foreach (Target t in (Target[])FindObjectsOfType(typeof(Target))) {
			Vector3 to = t.transform.position - transform.position;
			char other = Side(t.transform);
			if ((t == this) || t.isDead || (other == ' ') || (other == side) || (side == ' ')
				|| (to.magnitude > bestDist) || (Vector3.Angle(dir, to) > angle)) {
				continue;
			}
			best = t;
			bestDist = to.magnitude;
		}
		return best;
	}
	
	//what the player did each step, to fly the same flight again
	public virtual void SaveReplay () {
		BinaryWriter writer = new BinaryWriter(new FileStream(Application.persistentDataPath + "/Replay.dat", FileMode.Create));
		// The file holds an Int32 step count, then four floats per step, overwriting the previous
		// file at the path LoadReplay reads.
		writer.Write(record.Count);
		foreach (float[] input in record) {
			foreach (float f in input) {
				writer.Write(f);
			}
		}
		writer.Close();
	}
	
	//no recording: the replay has no steps
	void LoadReplay () {
		string path = Application.persistentDataPath + "/Replay.dat";
		// With no file, the record stays empty, and Controls replays zeros every step.
		if (!File.Exists(path)) {
			return;
		}
		using (BinaryReader reader = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read))) {
			int n = reader.ReadInt32();
			for (int i = 0; i < n; i++) {
				record.Add(new float[] {reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()});
			}
		}
	}
}
