using UnityEngine;

[System.Serializable]
public class Airplane : Target {
	public GameControl GCtrl;
	public bool isAI = true;
	public bool isMenu;
	public bool isArcade = true;
	public int type;
	public Collider[] collisions;
	public AudioSource EAudio;
	public Vector3 ThirdCam = new Vector3(0, 4, -20);
	public Vector3 FPCam = new Vector3(0, 1, 2);
	public Vector3 GroundOffset;
	public Vector2 calibrate;
	public float throttle;
	public int knots;
	public int feet;
	public float height;
	public int gearState;
	public bool gearMove;
	public bool gunOn;
	public bool gunOnTouch;
	public bool gunOnPC;
	public bool bombdrop;
	public int sec_weapon;
	public int rocketAmmo = 8;
	public Transform[] waypoint;
	public Transform enemy;
	public int ai_state;
	public bool isTurret;
	public float ai_strenthR;
	public float ai_strenthP;
	public float chaseDistance;

	public virtual void InitSpec (float s0, float s1, float s2, float s3) {
	}

	public virtual void InitSpec () {
	}

	public virtual void SetGearUp () {
	}

	public virtual void SetGearDown () {
	}

	public virtual void ReEnable () {
	}

	public virtual void SaveReplay () {
	}
}
