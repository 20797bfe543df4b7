/*
 * Developer-only IMGUI overlay. When debug mode is on and the panel has been toggled open, it
 * draws one of three pages of buttons that edit the shared UserData or set static UserData debug
 * values. A static, size-capped log, which PrintMessage fills from any caller, is shown on the
 * first page. Awake caches UserData and the screen size. Start finds the SystemScene component,
 * which page 1 and SwitchDebugDisplay both use, so those paths depend on Start having run. The
 * PageChange button cycles through pages 0, 1 and 2 and back to 0.
 */
using UnityEngine;
using System;
using System.Text;

/// <summary>
/// リリース時はisDebugDisplayのスクリプト実体化を外すこと
/// </summary>
public class DebugDisplay : MonoBehaviour
{
    /// <summary>
    /// Maximum log length in characters. PrintMessage trims any text beyond it from the end.
    /// </summary>
    private const int logMax = 2048;
    /// <summary>
    /// Full-screen rect for the log label, captured once in Awake, so later screen-size changes are
    /// not picked up.
    /// </summary>
    private Rect client;

    private Rect buttonPage = new Rect(0, 410, 140, 50);
    private Rect buttonOshiraseCheckReset = new Rect(200, 400, 140, 50);
	
	private Rect _1sec = new Rect(0,20,50,50);
	private Rect _30sec = new Rect(50,20,50,50);
	private Rect def = new Rect(150,20,50,50);

    #region 添付表示位置用変数のうち、よく使用する値はここで定義
    /// <summary>
    /// Height and width shared by most of the control rects.
    /// </summary>
    private const int h = 50;
    private const int w = 150;
    private const int sukimaTate = 20;
    private const int sukimaYoko = 50;
    #endregion

    #region Page0 もっかんリソース更新用ボタン等
    private Rect nmkAppear1 = new Rect(0, 120, w, h);
	private Rect nmkAppear2 = new Rect(0, 180, w, h);
	private Rect nmkAppear3 = new Rect(0, 240, w, h);
    private Rect nmkAppear4 = new Rect(0, 300, w, h);
	private Rect nmkAppear5 = new Rect(0, 360, w, h);
	private Rect nmkAppear6 = new Rect(160, 120, w, h);

    /// <summary>
    /// Slider value, ranging from 0.001 to 1.0. It is copied into UserData.DbgKuuhukuRate on every
    /// OnGUI pass while page 0 is shown.
    /// </summary>
    private float kuuhuku = 1.0f;
    private Rect kuuhukuSlider = new Rect(200, 20, w, h);
    private Rect kuuhukuSliderVal = new Rect(200, 20, w, h);
    #endregion
	
	
	#region Page1 
    private Rect buttonZukanMaxNameko = new Rect(0, 20, w, h);
    private Rect buttonZukanMaxTabemono = new Rect(200, 20, w, h);
    private Rect buttonUnlockMap = new Rect(0, 90, w, h) ;
    private Rect unlockMapLabel = new Rect(w, 90, w, h);
    private Rect buttonZukanMaxShokuzai = new Rect(200, 90, w, h);
    private Rect buttonQuestClear = new Rect(0, 160, w, h);
    
    private Rect buttonTutorialReset = new Rect(0, 230, w, h);
    private Rect buttonOpeningReset = new Rect(200, 230, w, h);
    private Rect buttonOshiraseReset = new Rect(0, 300, w, h);

    private Rect buttonMaxReizouko = new Rect(200, 160, w, h);

    /// <summary>
    /// Controls whether the overlay is drawn. Awake clears it, so at runtime only
    /// SwitchDebugDisplay turns it on.
    /// </summary>
    public bool isDebugDisplay;
	/// <summary>
	/// Static, so it gates PrintMessage for every caller. Awake resets it to false.
	/// </summary>
	private static bool isFreezing;
    #endregion

    #region Page1 音まわりのコントロールパネル
    public GUISkin skin;

    private Rect bgmSlider = new Rect(0, 160, w, h);
    private Rect bgmSliderVal = new Rect(0, 160, w, h);
    private Rect jngSlider = new Rect(0, 230, w, h);
    private Rect jngSliderVal = new Rect(0, 230, w, h);
    private Rect seSlider = new Rect(0, 300, w, h);
    private Rect seSliderVal = new Rect(0, 300, w, h);

    //プラスボタン
    private Rect ambPlusBtn = new Rect(270, 90, 50, 50);
    private Rect bgmPlusBtn = new Rect(270, 160, 50, 50);
    private Rect jngPlusBtn = new Rect(270, 230, 50, 50);
    private Rect sePlusBtn = new Rect(270, 300, 50, 50);

    //マイナスボタン  
    private Rect ambMinusBtn = new Rect(220, 90, 50, 50);
    private Rect bgmMinusBtn = new Rect(220, 160, 50, 50);
    private Rect jngMinusBtn = new Rect(220, 230, 50, 50);
    private Rect seMinusBtn = new Rect(220, 300, 50, 50);

    private Rect ambPlayBtn = new Rect(0, 0, 50, 50);
    private Rect bgmPlayBtn = new Rect(70, 0, 50, 50);
    private Rect jngPlayBtn = new Rect(140, 0, 50, 50);
    private Rect sePlayBtn = new Rect(210, 0, 50, 50);
    private Rect soundStopBtn = new Rect(280, 0, 50, 50);

    private Rect ambIndexVal = new Rect(170, 90, 150, 50);
    private Rect bgmIndexVal = new Rect(170, 160, 150, 50);
    private Rect jngIndexVal = new Rect(170, 230, 150, 50);
    private Rect seIndexVal = new Rect(170, 300, 150, 50);

    private int ambIndex;
    private int bgmIndex;
    private int jngIndex;
    private int seIndex;

    private float bgmVol;
    private float jngVol;
    private float seVol;

    #endregion

    #region Page 2
    private float kenkou;
    private Rect kenkouSlider = new Rect(0, 90, 150, 50);
    private Rect kenkouSliderVal = new Rect(0, 90, 150, 50);
    private float manpuku;
    private Rect manpukuSlider = new Rect(200, 90, 150, 50);
    private Rect manpukuSliderVal = new Rect(200, 90, 150, 50);

    //マップBGM変更
    private Rect mapBgmVal = new Rect(10, 370, 150, 50);
    private Rect mapBgmChangeBtn = new Rect(170 , 370, 150, 50);

    private Rect resetAll = new Rect(0, 20, 150, 50);
    private Rect pickupAll = new Rect(160, 20, 150, 50);

    private Rect mugenObikiyoseButton = new Rect(0, 120, 150, 50);
    private Rect mugenObikiyoseButtonLabel = new Rect(150, 120, 150, 50);

    private Rect switchShareButton = new Rect(0, 220, 150, 50);
    private Rect switchShareButtonLabel = new Rect(150, 220, 150, 50);
    private Rect afterQuestCommentCheckButton = new Rect(0, 320, 150, 50);
    private Rect afterQuestCommentCheckLabel = new Rect(150, 320, 150, 50);

    private Rect extListDel= new Rect(160, 180, 150, 50);
    private Rect extListBreak= new Rect(160, 240, 150, 50);
    private Rect cacheDel= new Rect(0, 180, 150, 50);
    private Rect cacheDelEnd= new Rect(0, 240, 150, 50);

    private Rect ServerSwitch = new Rect(0,300,150,50);
    private Rect AdmobSwitch = new Rect(160,300,150,50);
    private Rect ServerPathLabel = new Rect(0,360,500,50);

    private Rect interstitialMinMoguPlusBtn = new Rect(0, 90, 50, 50);
    private Rect interstitialMinMoguMinsBtn = new Rect(50, 90, 50, 50);
    private Rect InterstitialWaitCountPlusBtn = new Rect(0, 160, 50, 50);
    private Rect InterstitialWaitCountMinusBtn = new Rect(50, 160, 50, 50);
    private Rect interstitialMinMoguVal = new Rect(110, 90, 200, 50);
    private Rect InterstitialWaitCountVal = new Rect(110, 160, 200, 50);
    #endregion

    private Rect test = new Rect(0, 50, 300, 200);
    private Rect test2 = new Rect(0, 100, 300, 200);
    private UserData userData;
    private int mapBgmNum;


    private int prevMoguNum;
    private int moguNum;
    private SystemScene systemScene;
    /// <summary>
    /// Current page: 0 and 1 select their own blocks, and any other value draws page 2.
    /// </summary>
    private int page;
	
	#region ログ文字列保持
	/// <summary>
	/// Static buffer shared by all callers, with the newest message first.
	/// </summary>
	private static StringBuilder log;
	public static void PrintMessage (object str) {

		if (isFreezing) {
			return;
		}


		if (log == null)
		{
			log = new StringBuilder();
		}
		// Inserting at index 0 keeps the newest line at the top of the label.
		log.Insert(0, string.Format("{0}\n",str));
		if(log.Length > logMax){
			// Trimming cuts the tail. For example, a length of 2100 removes 52 characters starting
			// at 2048, which drops the oldest text and can split a line.
			int removeLength = log.Length - logMax;
			log.Remove(logMax,removeLength);
		}
	}
	#endregion

    private void Awake()
    {
        userData = AppHelper.GetUserData();
        client = new Rect(0, 0, Screen.width, Screen.height);
		// targetFrameRate is application-wide, so this sets the frame rate for the whole game, not
		// just this overlay.
		Application.targetFrameRate = 30;
        isDebugDisplay = false;
		isFreezing = false;
    }

	private void Start(){

		// Throws NullReferenceException if no active object named SystemScene exists.
		systemScene = GameObject.Find ("SystemScene").GetComponent<SystemScene>();
		// Gets the current activity from Android's UnityPlayer class and writes its string form
		// into the overlay log.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		PrintMessage (jo.Call<string>("toString"));
	}

    private void OnApplicationQuit()
    {
    }

    private void OnApplicationFocus(bool focus)
    {
    }

    #region マップＳｃｅｎｅ保持
    private void tryGetMapScene() {

    }
    #endregion

    private void Update(){

    }

    private void OnGUI()
    {
        // Checked before the skin is applied, so in non-debug mode OnGUI changes nothing and draws
        // nothing.
        if (!DebugFlgChecker.IsDebugMode)
        {
            return;
        }
        GUI.skin = skin;
        if (!isDebugDisplay)
        {
            return;
        }
        #region Page0
        if (page == 0)
        {

            if (GUI.Button(buttonPage, "PageChange"))
            {
                page = 1;
            }
            if (log != null)
            {
                // The log label covers the whole screen. The page 0 controls are drawn after it,
                // so they appear on top.
                GUI.Label(client, log.ToString());
            }

			if (GUI.Button (_1sec, "1s")) {
				// These three buttons set a static on UserData, so the chosen cycle applies to
				// every UserData reader.
				UserData.DbgTansakuFlg = UserData.EnumDbgTansakuCycle._1Sec;
			}

			if (GUI.Button (_30sec, "30s")) {
				UserData.DbgTansakuFlg = UserData.EnumDbgTansakuCycle._30Sec;
			}

			if (GUI.Button (def, "def")) {
				UserData.DbgTansakuFlg = UserData.EnumDbgTansakuCycle.Default;
			}

            if (GUI.Button(nmkAppear1, "AddNameko"))
            {
                // Each click calls DebugAppearNameko once with a fixed id. Add10Nameko calls it
                // ten times with the same id.
                userData.DebugAppearNameko("nmk_00000");
            }
			if (GUI.Button(nmkAppear2, "AddNekoNmk"))
			{
				userData.DebugAppearNameko("nmk_00009");
			}
			if (GUI.Button(nmkAppear3, "AddWaruNmk"))
			{
				userData.DebugAppearNameko("nmk_00011");
			}
            if (GUI.Button(nmkAppear4, "AddMasaru"))
            {
                userData.DebugAppearNameko("nmk_00007");
            }
			if (GUI.Button(nmkAppear5, "AddOusama"))
			{
				userData.DebugAppearNameko("nmk_00029");
			}

			if (GUI.Button(nmkAppear6, "Add10Nameko"))
			{
				for(var i=0;i<10;i++)
                	userData.DebugAppearNameko("nmk_00000");
			}

            kuuhuku = GUI.HorizontalSlider(kuuhukuSlider, kuuhuku, 0.001f, 1.0f);
            GUI.Label(kuuhukuSliderVal, "kuuhuku=" + kuuhuku);

            // Assigned on every OnGUI call while page 0 is shown, not only when the slider moves.
            UserData.DbgKuuhukuRate = kuuhuku;
        }
        #endregion


        #region Page1
        else if (page == 1)
        {
            if (GUI.Button(buttonPage, "PageChange"))
            {
                page = 2;
            }
            if (GUI.Button(buttonZukanMaxNameko, "NamekoZknMAX"))
            {
                // Walks the master NamekoData list and writes into NamekoZukanList at each entry's
                // LocalNo, setting the state to New and OpenLevel to 5. Every LocalNo must
                // therefore be a valid index into that list.
                for (int i = 0; i < systemScene.NamekoDataListProp.Data.Count; i++)
                {
                    NamekoData data = systemScene.NamekoDataListProp.Data[i];
                    string id = data.Id;
                    print("id = " + id);
                    userData.NamekoZukanList[data.LocalNo].State = NamekoZukanData.OpenState.New;
                    userData.NamekoZukanList[data.LocalNo].OpenLevel = 5;
                }
            }
            if (GUI.Button(buttonZukanMaxTabemono, "RyouriZknMAX"))
            {
                FoodDataList fdl = systemScene.FoodDataListProp;
                // Same pattern for food, indexed by each FoodData.No, which also marks each dish
                // as cooked.
                for (int i = 0; i < fdl.Data.Count; i++)
                {
                    FoodData data = fdl.Data[i];
                    int no = data.No;
                    userData.FoodZukanListProp[no].State = FoodZukanData.OpenState.New;
                    userData.FoodZukanListProp[no].IsCooked = true;
                }
            }
            if (GUI.Button(buttonUnlockMap, "UnlockMap"))
            {
                // Flips the flag each click, and the label beside it shows the current value on
                // every redraw.
                userData.DebugUnlockHakensaki = !userData.DebugUnlockHakensaki;
            }
            GUI.Label(unlockMapLabel, userData.DebugUnlockHakensaki.ToString());

            if (GUI.Button(buttonZukanMaxShokuzai, "ShokuzaiMAX"))
            {
                // Passes the number of ShokuzaiData master entries.
                userData.DbgShokuzaiMax(systemScene.ShokuzaiDataListProp.Data.Count);
            }

            if (GUI.Button(buttonTutorialReset, "ResetTuto"))
            {
                userData.ResetTutorial();
            }
            if (GUI.Button(buttonOshiraseReset, "ResetOshirase"))
            {
                userData.ResetOshirase();
            }
            if (GUI.Button(buttonOpeningReset, "ResetOP"))
            {
                userData.ResetOpening();
            }

            if (GUI.Button(buttonMaxReizouko, "ReizoukoMAX"))
            {
                userData.DebugReizoukoMax();
            }

            if (GUI.Button(buttonQuestClear, "QuestClear"))
            {
                // Marks every quest from 0 to QuestNumMax-1 as clear and calls SetClear on each of
                // its QuestPhaseNumMax phases.
                for (int questNo = 0; questNo < UserData.QuestNumMax; questNo++)
                {
                    for (int j = 0; j < UserData.QuestPhaseNumMax; j++)
                    {
                        userData.QuestSaveDataProp[questNo].IsClear = true;
                        userData.QuestSaveDataProp[questNo].Phase[j].SetClear();
                    }
                }

            }
        }
        #endregion

        #region page2
        else
        {
            if (GUI.Button(buttonPage, "PageChange"))
            {
                page = 0;
            }

            if (GUI.Button(pickupAll, "PickupAll"))
            {
                // DebugPickupAll is set before ParamSet(true) and ForceEndHaken are called.
                userData.DebugPickupAll = true;
                userData.ParamSet(true);
                userData.ForceEndHaken();
            }

			// Each of these three buttons flips a boolean on userData, and the label beside it
			// shows the current value.
			if (GUI.Button(switchShareButton,"ShareButtonSwitch")) {
                userData.DebugIsUseShareButton = !userData.DebugIsUseShareButton;
            }
            GUI.Label(switchShareButtonLabel, "isUse : " + userData.DebugIsUseShareButton);

            if (GUI.Button(mugenObikiyoseButton, "MugenObikiyose"))
            {
                userData.MugenObikiyose = !userData.MugenObikiyose;
            }
            GUI.Label(mugenObikiyoseButtonLabel, "isUse : " + userData.MugenObikiyose);


            if (GUI.Button(afterQuestCommentCheckButton, "AfterQuestMsg"))
            {
                userData.DbgQuestAfterCommentTestFlg = !userData.DbgQuestAfterCommentTestFlg;
            }
            GUI.Label(afterQuestCommentCheckLabel, "isUse : " + userData.DbgQuestAfterCommentTestFlg);

        }
        #endregion
    }


    public void SwitchDebugDisplay()
    {
        // Each call flips visibility, and the branch below follows the new state.
        isDebugDisplay = !isDebugDisplay;

        if (isDebugDisplay)
        {
            // On opening, this snapshots the debug volumes at the current indexes (0 unless
            // changed) and the configured map BGM enum as an int.
            bgmVol = userData.DbgBgm[bgmIndex];
            jngVol = userData.DbgJng[jngIndex];
            seVol = userData.DbgSe[seIndex];
            mapBgmNum = (int)userData.ConfigSaveDataProp.Bgm;

            // systemScene is assigned in Start, so a call before Start throws
            // NullReferenceException. Both branches pass empty callbacks.
            systemScene.Fpp.PrepareHalfFadeOutState(delegate
            {

            });
        }
        else
        {
            systemScene.Fpp.PrepareFadeInState(delegate
            {

            });
        }
    }

}
