/// <summary>
/// A set of mission text assets kept per language slot.
/// </summary>
[System.Serializable]
public class MissionLangugage {
	public UnityEngine.TextAsset[] missionTexts;
}
