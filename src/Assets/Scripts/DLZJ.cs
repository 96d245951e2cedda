/*
 * Connects the game to platform services for ads, cloud saves and purchases, and holds mission
 * data. JSInterface keeps one copy alive across scene loads. Outgoing requests go out by
 * SendMessage to methods named "cs..." on its own GameObject. Callbacks for rewards, ad fill and
 * cloud state go to menuControl if it is set, otherwise to gameControl. jsProductReceived turns a
 * shop index into a product id for payment, and BuyItemSuccess credits the currency for that same
 * id and saves. Mission fills its objectives' texts from a line-split text asset.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

[System.Serializable]
public class MAPSTRINGS
{
	public string[] names;
}

[System.Serializable]
public class JSInterface : MonoBehaviour
{
    public MenuControl menuControl;
    public GameControl gameControl;

    public int init;
    public string sname = "";

    /// <summary>
    /// Set only by the copy that survives the duplicate check in Awake.
    /// </summary>
    public static JSInterface instance;

    public virtual void Awake(){
		// The duplicate check below counts the object being woken as well, so any second copy that
		// wakes later sees at least two and destroys itself, leaving the first one in place.
		DontDestroyOnLoad (this.gameObject);

		if (FindObjectsOfType (typeof(JSInterface)).Length > 1) {
			Destroy (this.gameObject);
			return;
		}
        instance = this;
		init++;
    }

    public virtual void jsShowInterstitial()
    {
        if (GameData.gameSave.isAds)
        {
            SendMessage("csShowInterstitial");
        }
    }

    public virtual void jsShowReward()
    {
        SendMessage("csShowReward");
    }

    public virtual void jsHandleReward()
    {
        // menuControl wins when both are set; if neither is set, the callback is dropped. The same
        // routing is used by the fill and no-fill handlers below.
        if (menuControl)
        {
            menuControl.HandleReward();
        }
        else if (gameControl)
        {
            gameControl.HandleReward();
        }
    }

    public virtual void jsHandleNoFill()
	{
        if (menuControl)
        {
            menuControl.DialogNoFill();
        }
        else if(gameControl)
        {
            gameControl.DialogNoFill();
        }
	}

	public virtual void jsHandleFill()
	{
        if (menuControl)
        {
            menuControl.DialogFill();
        }
        else if (gameControl)
        {
            gameControl.DialogFill();
        }
    }

    public virtual void jsShowBanner()
    {
    }

    public virtual void jsHideBanner()
    {
    }

    public virtual void jsSaveGame()
    {
        // Time and progress go out before the serialized save bytes, so any receiver of csSaveGame
        // has already been given both values.
        SendMessage("csSetTime",GameData.gameSave.totalPlayTime);
        SendMessage("csSetProgress",GameData.gameSave.totalPercent);
        SendMessage("csSaveGame", GameData.GameSaveToBytes());
    }

    public virtual void jsLoadGame()
    {
        SendMessage("csLoadGame");
    }

    public virtual void jsCloudSaveUI()
    {
        SendMessage("csCloudSaveUI");
    }
		
    public virtual void jsCloudToLocal(byte[] data)
    {
        // Replaces the local save with the received bytes, with no merge or comparison against the
        // current data.
        GameData.BytesToGameSave(data);
    }

	public virtual void jsCloudButtons(int state)
	{
		menuControl.buttonCloud [0].interactable = true;
		menuControl.buttonCloud [1].interactable = true;
		switch (state) {
		case 4:
			menuControl.textCloud.text = menuControl.menuText.tarrDynamic [52];
			break;
		case 1:
			menuControl.textCloud.text = menuControl.menuText.tarrDynamic [53];
			break;
		case 2:
			menuControl.textCloud.text = menuControl.menuText.tarrDynamic [54];
			break;
		case 3:
			menuControl.textCloud.text = menuControl.menuText.tarrDynamic [55];
			break;
		}
	}

    /// <summary>
    /// Indices 0 to 5 start gold purchases HJ01 to HJ06, and 6 to 11 start coin purchases with JB
    /// ids. Any other index does nothing. Each id here must match BuyItemSuccess exactly, including
    /// "JB.004".
    /// </summary>
    public void jsProductReceived(int product_i)
	{
		if (product_i == 0) {
			BrarefenSdkManager.instance.Pay("HJ01", "600", "20个黄金");
			return;
		}
		if (product_i == 1) {
			BrarefenSdkManager.instance.Pay("HJ02", "1000", "50个黄金");
			return;
		}
		if (product_i == 2) {
			BrarefenSdkManager.instance.Pay("HJ03", "1500", "150个黄金");
			return;
		}
		if (product_i == 3) {
			BrarefenSdkManager.instance.Pay("HJ04", "3000", "400个黄金");
			return;
		}
		if (product_i == 4) {
			BrarefenSdkManager.instance.Pay("HJ05", "6000", "1000个黄金");
			return;
		}
		if (product_i == 5) {
			BrarefenSdkManager.instance.Pay("HJ06", "9900", "3000个黄金");
			return;
		}
		if (product_i == 6) {
			BrarefenSdkManager.instance.Pay("JB.01", "600", "20000金币");
			return;
		}
		if (product_i == 7) {
			BrarefenSdkManager.instance.Pay("JB.02", "1000", "50000金币");
			return;
		}
		if (product_i == 8) {
			BrarefenSdkManager.instance.Pay("JB.03", "1500", "150000金币");
			return;
		}
		if (product_i == 9) {
			BrarefenSdkManager.instance.Pay("JB.004", "3000", "400000金币");
			return;
		}
		if (product_i == 10) {
			BrarefenSdkManager.instance.Pay("JB.05", "6000", "1000000金币");
			return;
		}
		if (product_i == 11) {
			BrarefenSdkManager.instance.Pay("JB.06", "9900", "3000000金币");
			return;
		}
    }

    public virtual void Main() {}
    //免费获得
    public void FreeGet()
    {
        // Adds 30 diamonds and 30000 funds and raises the lifetime totals by the same amounts,
        // then saves. The button is hidden through the static MenuControl.Instance rather than the
        // menuControl field.
        GameData.gameSave.diamonds+=30;
        GameData.gameSave.funds += 30000;
        GameData.gameSave.totalGoldEarned += 30;
        GameData.gameSave.totalFundsEarned += 30000;

        GameData.SaveGame();
        MenuControl.Instance.HideFreeGetButton();
    }
    //购买
    public void BuyItemSuccess(string id)
    { 
        // Gold ids add to diamonds and totalGoldEarned, while coin ids add to funds and
        // totalFundsEarned. For example, HJ03 adds 150 to each gold counter.
        if (id == "HJ01")
        {
            GameData.gameSave.diamonds += 20;
            GameData.gameSave.totalGoldEarned += 20;
        } 
        else if (id == "HJ02")
        {
            GameData.gameSave.diamonds += 50;
            GameData.gameSave.totalGoldEarned += 50;
        }
        else if (id == "HJ03")
        {
            GameData.gameSave.diamonds += 150;
            GameData.gameSave.totalGoldEarned += 150;
        }
        else if (id == "HJ04")
        {
            GameData.gameSave.diamonds += 400;
            GameData.gameSave.totalGoldEarned += 400;
        }
        else if (id == "HJ05")
        {
            GameData.gameSave.diamonds += 1000;
            GameData.gameSave.totalGoldEarned += 1000;
        }
        else if (id == "HJ06")
        {
            GameData.gameSave.diamonds += 3000;
            GameData.gameSave.totalGoldEarned += 3000;
        }
        else if (id == "JB.01")
        {
            GameData.gameSave.funds += 20000;
            GameData.gameSave.totalFundsEarned += 20000;
        }
        else if (id == "JB.02")
        {
            GameData.gameSave.funds += 50000;
            GameData.gameSave.totalFundsEarned += 50000;
        }
        else if (id == "JB.03")
        {
            GameData.gameSave.funds += 150000;
            GameData.gameSave.totalFundsEarned += 150000;
        }
        else if (id == "JB.004")
        {
            GameData.gameSave.funds += 400000;
            GameData.gameSave.totalFundsEarned += 400000;
        }
        else if (id == "JB.05")
        {
            GameData.gameSave.funds += 1000000;
            GameData.gameSave.totalFundsEarned += 1000000;
        }
        else if (id == "JB.06")
        {
            GameData.gameSave.funds += 3000000;
            GameData.gameSave.totalFundsEarned += 3000000;
        }

        // Runs for unknown ids too, so the save is rewritten even when nothing was credited.
        GameData.SaveGame();
    }
}

[System.Serializable]
public class Mission : MonoBehaviour {
	public int			skyID;
	public int			gameMode;
	public int			playerID;
	public int			sec_weapon;
	public TextAsset	texts;
	public string[]		textarr;
	public Objective[]	objectives;
	public SurvivalWave[] survivalWaves;
	public int			waveRepeat;
	public Transform[]	enemyTrans;
	public Transform	homeCam;
	public int			compCamDir = 1;
	public Target[]		criticals;

	public float		timeLimit;
		
	public string		failText;

	public virtual void Init () {
		Debug.Log ("初始化 completion ");
		// Logs textarr as it is before being replaced below, so textarr must not be null here.
		foreach (string s in textarr) {
			Debug.Log ("文本 " + s);
		}
		if (texts) {
			textarr = texts.text.Split ('\n'); 
			int temp_i = 0;
			for (int i = 0; i < objectives.Length; i ++) {
				objectives [i].texts = textarr [temp_i];
				temp_i ++;
				for (int j = 0; j < objectives [i].msgs.Length; j ++) {
					objectives [i].msgs [j] = textarr [temp_i];
					temp_i ++;
				}
			}
			// failText keeps its inspector value when no line is left or the next line is empty.
			if (temp_i < textarr.Length && textarr [temp_i] != "") {
				failText = textarr [temp_i];
			}
		}
	}
	public virtual void Main () {
	}
}

[System.Serializable]
public class Objective {
	public int type;
	public string texts;
	public string[] msgs;

	public Transform waypoint;
	public float	radius;
	public int		countdown = 120;

	public Transform[] enemy;
	public Transform[] friendly;
	public Transform[] targets;

	public Transform initTrans;
	public Vector3 initVel;
	public float throttle;
	public int gearState;

	public float timeLimit;
}

[System.Serializable]
public class SurvivalWave {
	public int enemyCount;
	public int[] planeID;
	public int[] transID;
	public float[] planeSpec;
	public float[] ai_strenth;
}
