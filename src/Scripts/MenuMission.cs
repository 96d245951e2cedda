using UnityEngine;
using UnityEngine.UI;

// The campaign's mission list: each mission's state (locked, open, passed) from the save.
[System.Serializable]
public class MenuMission : MonoBehaviour
{
    public Image[] imageMissions;               // one per mission
    public Sprite[] spriteStates;               // locked, open, passed

    public virtual void InitMission()
    {
        int[] states = GameData.gameSave.campaignSave[MenuControl.Instance.gameMode].missionState;
        for (int i = 0; i < imageMissions.Length; i++)
        {
            imageMissions[i].gameObject.SetActive(i < states.Length);
            if (i < states.Length)
            {
                imageMissions[i].sprite = spriteStates[states[i] + 1];
            }
        }
    }
}
