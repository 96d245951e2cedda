/*
 * Picks a language from the system setting and fills UI labels and a table of runtime strings from
 * the matching text assets. It also swaps a mission text asset for its counterpart in the chosen
 * language.
 */
using UnityEngine.UI;
using UnityEngine;


[System.Serializable]
public class GameText : MonoBehaviour {

	public MissionLangugage	[]	missionLangs;
	public TextAsset		[]	txtStatic;
	public TextAsset		[]	txtDynamic;
	public string			[]	tarrStatic;
	public string			[]	tarrDynamic;
	public UnityEngine.UI.Text[]	uiTexts;
	public int	lang_i;
	public virtual void Init () {
		// Index 0 is the default; Chinese variants use 1, Japanese 2 and Korean 3. Each language
		// array needs an entry at the chosen index.
		lang_i = 0;
		if (Application.systemLanguage == SystemLanguage.Chinese
		    || Application.systemLanguage == SystemLanguage.ChineseTraditional
		    || Application.systemLanguage == SystemLanguage.ChineseSimplified) {
			lang_i = 1;
		} else if (Application.systemLanguage == SystemLanguage.Japanese) {
			lang_i = 2;
		} else if (Application.systemLanguage == SystemLanguage.Korean) {
			lang_i = 3;
		}

		if (txtStatic [lang_i]) {
			tarrStatic = txtStatic [lang_i].text.Split ('\n'); 
			for (int i = 0; i < uiTexts.Length; i ++) {
				// Static line i goes to uiTexts[i], so the asset needs at least as many lines as
				// there are labels. A literal backslash-n becomes a real line break.
				uiTexts [i].text = tarrStatic [i].Replace ("\\n", "\n");
			} 
		} 
		if (txtDynamic [lang_i]) {
			tarrDynamic= txtDynamic [lang_i].text.Split ('\n'); 
			for (int i = 0; i < tarrDynamic.Length; i ++) {
				tarrDynamic [i] = tarrDynamic [i].Replace ("\\n", "\n");
			}
		} 
	}

	public virtual TextAsset FindText (TextAsset textA) {
		// Finds textA's position in language 0's list and returns the asset at the same position
		// for the current language. Returns null if textA is not in that list.
		for (int i = 0; i < missionLangs [0].missionTexts.Length; i ++) {
			if (textA == missionLangs [0].missionTexts [i]) {
				return missionLangs [lang_i].missionTexts [i];
			}
		}
		return null;
	}

	public virtual void Main () {
	}
}
