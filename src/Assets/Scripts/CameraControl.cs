using UnityEngine;

[System.Serializable]
public class CameraControl : MonoBehaviour {
	public Transform target;
	public Vector3 ThirdCam;
	public Vector3 FPCam;
	public Transform homeCam;
	public int compCamDir = 1;
	public int CameraMode;
	public int UICamMode;
	public int CineCamMode;
	public bool CamSet;
	public int TargetCamCount;
	public Transform bomb;
	public Vector3 newTargetPosition;
	public Vector3 FlyVel;
}
