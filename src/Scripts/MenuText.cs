using UnityEngine;

// The menu's texts: GameText's, plus the loading tips and the plane names, a TextAsset per language.
[System.Serializable]
public class MenuText : GameText
{
    public TextAsset[] txtTips;
    public TextAsset[] txtModels;
    public string[] tips;
    public string[] tarrModels;

    // loaded when the scene wakes: MenuControl reads them in Start
    public virtual void Awake()
    {
        Init();
    }

    public override void Init()
    {
        base.Init();
        if (txtTips[lang_i])
        {
            tips = txtTips[lang_i].text.Split('\n');
        }
        if (txtModels[lang_i])
        {
            tarrModels = txtModels[lang_i].text.Split('\n');
        }
    }
}
