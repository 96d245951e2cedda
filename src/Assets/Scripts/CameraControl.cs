/*
 * Positions and aims the camera in LateUpdate, after objects have moved, relative to the target
 * transform. CameraMode 0 follows the target: a bomb view comes first if there is one, otherwise
 * UICamMode picks the view. Any other CameraMode gives a cinematic view chosen by CineCamMode.
 * CamSet works as a one-shot flag: while it is false, the next frame places starting positions and
 * resets the orbit angle. Every frame that has a target ends by setting CamSet and counting
 * TargetCamCount.
 */
using UnityEngine;

[System.Serializable]
public class CameraControl : MonoBehaviour {
	public Transform target;
	public Vector3 ThirdCam;
	public Vector3 FPCam;
	public Transform homeCam;
	public int compCamDir = 1;
	public int CameraMode;		//0 follows target, 1 cinematic
	public int UICamMode;		//0 behind, 1 cockpit, 2 and 3 replay views
	public int CineCamMode;		//0 fly-by, 1 round the target, 2 the fallen target, 3 free map
	public bool CamSet;		//false: set the view anew
	public int TargetCamCount;
	public Transform bomb;
	public Vector3 newTargetPosition;
	public Vector3 FlyVel;
	
	float angle;
	
	//places itself after the planes have moved
	public virtual void LateUpdate () {
		if (target == null) {
			return;
		}
		if (!CamSet) {
			angle = 0;
		}
		if (CameraMode == 0) {
			if (bomb != null) {
				transform.position = bomb.position + new Vector3(0, 15, -40);
				transform.LookAt(bomb);
			} else if ((UICamMode == 0) || (UICamMode == 1)) {
				transform.position = target.TransformPoint((UICamMode == 0) ? ThirdCam : FPCam);
				transform.rotation = target.rotation;
			} else if (UICamMode == 2) {
				if (!CamSet) {
					// Placed once per reset: at homeCam if it is set, otherwise 400 ahead of the
					// target and 30 up. After that the camera stays put and only turns to watch
					// the target.
					transform.position = (homeCam != null) ? homeCam.position : target.position + 400 * target.forward + 30 * Vector3.up;
				}
				transform.LookAt(target);
			} else {
				transform.position = target.position + 40 * target.right + 5 * Vector3.up;
				transform.LookAt(target);
			}
		} else if (CineCamMode == 0) {
			if (!CamSet) {
				transform.position = newTargetPosition;
			}
			transform.position += FlyVel * Time.deltaTime;
			transform.LookAt(target);
		} else if ((CineCamMode == 1) || (CineCamMode == 2)) {
			if (CineCamMode == 1) {
				// At compCamDir 1 the orbit turns 15 degrees a second, so a full circle takes 24
				// seconds.
				angle += compCamDir * 15 * Time.deltaTime;
			}
			if ((CineCamMode == 1) || !CamSet) {
				// An offset of 10 up and 60 behind (or ThirdCam.z behind for the fallen target) is
				// turned by the target's heading plus the orbit angle.
				transform.position = target.position + Quaternion.Euler(0, target.eulerAngles.y + angle, 0) * new Vector3(0, 10, (CineCamMode == 1) ? -60 : ThirdCam.z);
			}
			transform.LookAt(target);
		} else {
			transform.position = target.TransformPoint(ThirdCam);
			transform.LookAt(target);
		}
		CamSet = true;
		TargetCamCount++;
	}
}
