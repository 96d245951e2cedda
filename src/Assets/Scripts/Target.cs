using UnityEngine;

[System.Serializable]
public class Target : MonoBehaviour {
	public float blood = 100;
	public float fullblood = 100;
	public bool isDead;
	public bool isInvincible;	//a boss can't be hurt until its objective starts
	public float deathCamZ = -60;	//camera distance when it has fallen
	
	//weapons hurt it; at no blood it falls, and a kill by the player counts by its kind (tag)
	public virtual void Hit (float damage, Airplane by) {
		if (isDead || isInvincible) {
			return;
		}
		blood -= damage;
		if (blood > 0) {
			return;
		}
		blood = 0;
		isDead = true;
		if ((by == null) || by.isAI || (by.GCtrl == null)) {
			return;
		}
		if (tag.StartsWith("Air")) {
			by.GCtrl.planeKills++;
		}
		if (by.GCtrl.isReplay == 0) {
			if (tag.StartsWith("Air")) {
				GameData.gameSave.planeKills++;
			} else if (tag.StartsWith("Ship")) {
				GameData.gameSave.shipKills++;
			} else if (tag.StartsWith("Dot")) {
				GameData.gameSave.carKills++;
			} else {
				GameData.gameSave.buildingKills++;
			}
		}
	}
}
