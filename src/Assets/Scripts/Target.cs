using UnityEngine;

[System.Serializable]
public class Target : MonoBehaviour {
	public float blood = 100;
	public float fullblood = 100;
	public bool isDead;
	public bool isInvincible;
	public float deathCamZ = -30;
}
