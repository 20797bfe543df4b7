/*
 * Serves as the persistent root object: it swaps whole screen prefabs, shows one message dialog at
 * a time, ticks userData timers every frame and holds the shared game data lists. changeScene and
 * OpenDialog only start asynchronous prefab loads and set state. onUpdate polls those loaders,
 * instantiates the result once it is ready, then returns to Update, where an open dialog receives
 * mouse and back-key input. Each frame also runs RenjituCheck and the stock update on userData,
 * plus periodic cycle processing while userData.HakenState is Haken. The data lists are write-once
 * properties paired with Clear methods, and static fields expose this instance, the fader and the
 * audio master.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LocalExt;

/// <summary>
/// ゲームの最初からあるオブジェクトであり、画面の切り替えを行ったり、ダイアログを表示したり、
/// ゲームデータを保持したりして、ゲーム内で使ってもらうために集約している
/// </summary>
public class SystemScene : LocalMono
{
	private State state;			//ステート変数。switch文で内容の切り替えに使っている
	public TeamManager TeamManagerProp;			//ゲーム内の各パーティの足並みをそろえるマネージャ
	public bool MemberHenkouFlg;
	public TutorialCode TutorialCodeProp;
	public NamekoSpriteSetWhole HakenNamekoWhole;
	private FoodData fd;

	protected override void onAwake()
	{
		// This is set first, but the changeScene call below overwrites it with Loading, so the
		// first frames poll the title scene load.
		state = State.Update;
		Input.gyro.enabled = false;
		Application.targetFrameRate = 30;
		
		base.onAwake();
		
		TeamManagerProp = GameObject.Find("TeamManager").GetComponent<TeamManager>();
		// sceneLoader must exist before the changeScene call below, which starts loading through
		// it. instantiateObjLoader is already built by its field initializer.
		sceneLoader = new ResourceLoader<GameObject>();
		dialogLoader = new ResourceLoader<GameObject>();
		dekiagariDialogLoader = new ResourceLoader<GameObject>();
		
		ForCoroutineObj = GameObject.Find("ForCoroutine").GetComponent<MonoBehaviour>();
		TutorialCodeProp = GameObject.Find("TutorialCode").GetComponent<TutorialCode>();
		fpp = GameObject.Find("GlobalFader").GetComponent<FadingPlainPolygon>();
		aamc = GameObject.Find("AppAudioMaster").GetComponent<AppAudioMasterComponent>();
		
		// Publishes this instance through the static sys field, alongside the static fpp and aamc
		// handles set above.
		sys = this;
		
		changeScene("common/Prefabs/Scenes/TitleSceneRoot");
		// Assigned after changeScene. onUpdate dereferences userData on every frame, so it has to
		// be set here, before the first update.
		userData = AppHelper.GetUserData();
		ResetHakenCycle();
		// Outside debug mode debugDisplay stays null, and DebugDisp returns null.
		if (DebugFlgChecker.IsDebugMode)
		{
			debugDisplay = GameObject.Find("SystemScene").GetComponent<DebugDisplay>();
		}
	}
	
	public void ResetHakenCycle()
	{
		DateTime nowTime = DateTime.UtcNow;
	}

	#region シーンの変更用
	public static MapScene MapSceneProp = null;
	public static bool IsNoneState = false;			//mapからbosscryst、battleに以降する際にupdateを止め、lateupdateに入らないようにする
	public static bool IsExtDataReset = false;		//外部ファイルをリセットしたか
	public static GameObject InstantiateObjects = null;	//シーン移動の時にインスタンスするオブジェクト置き場のプレハブ
	
	/// <summary>
	/// onUpdate calls this only after both loaders report IsDone. It instantiates the object
	/// container first, then the scene, and unloads only the scene asset.
	/// </summary>
	private void setupScene()
	{
		InstantiateObjects = (GameObject)Instantiate(instantiateObjLoader.Resource);
		CurrentScene = (GameObject)Instantiate(sceneLoader.Resource);
		sceneLoader.UnLoadAsset();
	}
	
	public void changeScene(string path)
	{
		// The old screen and its object container are destroyed before the new loads start, so
		// none of the previous screen remains while state is Loading.
		destroySafety(CurrentScene);
		destroySafety(InstantiateObjects);
		sceneLoader.StartLoading(this, path, false);
		instantiateObjLoader.StartLoading(this, "common/Prefabs/InstantiateObjects", false);
		// On every screen change, unused assets are unloaded and a full GC is forced, right after
		// the previous scene objects are destroyed.
		Resources.UnloadUnusedAssets();
		GC.Collect();
		state = State.Loading;
		// Every scene change also saves instance data through GameDataInstance.
		GameDataInstance.TryLoad().SaveInstanceData();
	}
	private ResourceLoader<GameObject> sceneLoader;
	private ResourceLoader<GameObject> instantiateObjLoader = new ResourceLoader<GameObject>();
	public GameObject CurrentScene;
	#endregion
	
	#region ダイアログ変更用
	private MessageDialogCode dialog;
	private ResourceLoader<GameObject> dialogLoader;
	private ResourceLoader<GameObject> dekiagariDialogLoader;
	private System.Action onDialogClose;
	private bool isDialogLoaded = false;
	
	/// <summary>
	/// Fades back in, and only inside the fade's callback clears dialog, unloads the prefab and
	/// calls the caller's callback. OpenDialog therefore keeps rejecting requests until the fade
	/// ends. onDialogClose is invoked directly, so the odc passed to OpenDialog must not be null.
	/// </summary>
	private void onCloseDialog()
	{
		fpp.PrepareFadeInState(new Action(() =>
		{
			dialog = null;
			dialogLoader.UnLoadAsset();
			onDialogClose();
		}));
	}
	private GameObject go;
	/// <summary>
	/// onUpdate runs this once, after dialogLoader is done. go keeps the instance so
	/// destroySafetyDialog can destroy it later, and the fader's half fade-out starts with an empty
	/// follow-up action.
	/// </summary>
	private void setupDialog()
	{
		go = (GameObject)Instantiate(dialogLoader.Resource);
		dialog = go.GetComponent<MessageDialogCode>();
		dialog.SetDialogMessage(message);
		dialog.OnClose = new Action(() =>
		{
			onCloseDialog();
		});
		fpp.PrepareHalfFadeOutState(new Action(() =>
		{
		}));
	}
	/// <summary>
	/// 外部系にダイアログを呼び出す用の関数
	/// </summary>
	/// <param name='mes'>
	/// 改行等を行っていないメッセージ
	/// </param>
	/// <param name='isKaigyou'>
	/// メッセージを改行するか
	/// </param>
	/// <param name='odc'>
	/// ダイアログを閉じた時に呼ぶ処理
	/// </param>
	public void OpenDialog(string mes, bool isKaigyou, System.Action odc)
	{
		//他のダイアログを開いている時は開けなくする
		if(dialog != null)
		{
			// The request is dropped silently: neither message nor odc is stored, so odc is never
			// called. dialog stays null while the prefab is still loading, so a second call in
			// that window replaces the message and callback and restarts the load.
			return;
		}
		
		if(isKaigyou)
		{
			// The message is reflowed by StringExt.Kaigyou with the arguments 13 and 25 before
			// setupDialog uses it.
			message = LocalExt.StringExt.Kaigyou(mes, 13, 25);
		}
		else
		{
			message = mes;
		}
		
		onDialogClose = odc;
        // Reset so that the LoadingDialog case in onUpdate instantiates exactly one dialog per
        // request.
        isDialogLoaded = false;
		dialogLoader.StartLoading(this, "common/Prefabs/MessageDialog", false);
        // Setting the state hands control to onUpdate. Nothing is shown until dialogLoader reports
        // IsDone.
        state = State.LoadingDialog;
	}
	
	/// <summary>
	/// Shorthand overload that always reflows the message.
	/// </summary>
	public void OpenDialog(string mes, System.Action odc)
	{
		OpenDialog(mes, true, odc);
	}
	
	#endregion
	
	protected override void onUpdate()
	{
		base.onUpdate();
		
		// prevFrameDate starts as DateTime.MaxValue, so the first frame skips RenjituCheck. Every
		// later frame passes the previous frame's local time.
		if(prevFrameDate != DateTime.MaxValue)
		{
			userData.RenjituCheck(prevFrameDate);
		}
		prevFrameDate = DateTime.Now;
		switch (state)
		{
		case State.Loading:
			// The scene prefab and the object container must both finish before setupScene runs.
			// Until then this check repeats on the next frame.
			if (!sceneLoader.IsDone)
			{
				break;
			}
			
			if (!instantiateObjLoader.IsDone)
			{
				break;
			}
			
			setupScene();
			state = State.Update;
			break;
		case State.Update:
			// While a dialog exists, every frame forwards mouse handling and all three back-key
			// phases to it. With no dialog, the Update state does nothing here.
			if(dialog != null)
			{
				dialog.MouseProcessForDialog();
				
				onBackKeyDown(new Action(() =>
				{
					dialog.OnBackButtonDown();
				}));
				onBackKeyButton(new Action(() =>
				{
					dialog.OnBackButtonButton();
				}));
				onBackKeyUp(new Action(() =>
				{
					dialog.OnBackButtonUp();
				}));
			}
			break;
        case State.LoadingDialog:
            // Guards against running setupDialog twice for a single request.
            if (isDialogLoaded)
            {
                break;
            }
			
            if (!dialogLoader.IsDone)
            {
                break;
            }
			
            setupDialog();
            isDialogLoaded = true;
            state = State.Update;
            break;
		}
		
		//リアルタイムで経過時間を確認
		userData.UpdateObikiyoseStock();
		
		// This part runs in every state, including Loading and LoadingDialog. Elapsed time is
		// measured in UTC, whereas prevFrameDate holds local time.
		DateTime nowTime = DateTime.UtcNow;
		if(userData.HakenState == UserData.EnumHakenState.Haken)
		{
			// The cycle length comes from userData, based on the current destination list.
			int cycleSecond = userData.GetHakenGetItemCycleSecond(HakensakiDataListProp);
			double a = (nowTime - userData.HakenStart).TotalSeconds;
			// Elapsed time is truncated to whole seconds; for example, 125.7 s becomes 125.
			int pastSecond = (int)a;
			if(HakensakiDataListProp != null)
			{
				// Fires once per boundary. With cycleSecond 60, pastSecond stays at 120 for
				// roughly 30 frames at 30 fps, and only the first of those frames differs from
				// prevCycleSecond. The pastSecond > 0 test keeps the start moment itself from
				// counting as a cycle.
				if((pastSecond % cycleSecond) == 0 && prevCycleSecond != pastSecond && pastSecond > 0)
				{
					Debug.Log("140629_2_prevCycleSecond = "+prevCycleSecond+" pastSecond = "+pastSecond);
					HakensakiDataList hakensakiDataList = HakensakiDataListProp;
					// When a sprite set is present, the overload that also receives the sprites
					// and MapSceneProp is used. Otherwise only the list is passed.
					if(HakenNamekoWhole != null)
					{
						userData.HirouCycle(hakensakiDataList, HakenNamekoWhole, MapSceneProp, true);
					}
					else
					{
						userData.HirouCycle(hakensakiDataList, true);
					}
				}
				// Updated only while the list is loaded, so the check compares against the last
				// frame that had a list.
				prevCycleSecond = pastSecond;
			}
			// The end check's result is only logged here.
			bool b = userData.HakenEndCheck(nowTime);
			if(b)
			{
				Debug.Log("140629_2_prevCycleSecond = "+prevCycleSecond+" pastSecond = "+pastSecond);
			}
		}
	}
	
	/// <summary>
	/// Destroys the last instantiated dialog object and clears dialog, so OpenDialog accepts a new
	/// request at once. This skips the fade-in and the onDialogClose call that the normal close
	/// path runs.
	/// </summary>
	public void destroySafetyDialog()
	{
		destroySafety(go);
		this.dialog = null;
	}
	
	/// <summary>
	/// 入力できなくなった場合などに、タイトル画面へ強制的に戻すための関数
	/// </summary>
	public void ForceChangeSceneToTitle()
	{
		//音の停止
		aamc.StopBgmAll();
		aamc.StopAmbAll();
		
		//アセットバンドル削除
		ExtAssetBundleMaster.ReleaseAll();
		// The dummy scene replaces the current screen while the OK dialog is up, and the title
		// scene loads only from the dialog's callback. The message is read from dialogMsgDataList,
		// so that list must not have been cleared beforehand.
		changeScene("common/Prefabs/Scenes/DummySceneRoot");
		MesWin05Component.OpenOKDialog(this,
		                               new Action(() =>
		{
			changeScene("common/Prefabs/Scenes/TitleSceneRoot");
		}),
		new string[]{dialogMsgDataList.getData("gamen09_204").Msg});
	}
	/// <summary>
	/// Empties Data and drops the reference so that the matching setter will accept a new list. It
	/// does nothing when no list is held. Most Clear methods below follow the same pattern.
	/// </summary>
	public void ClearOshiraseDataListExt()
	{
		if(oshiraseDataListExt == null)
		{
			return;
		}
		
		oshiraseDataListExt.Data.Clear();
		oshiraseDataListExt = null;
	}
	public void ClearHakensakiDataList()
	{
		if(hakensakiDataList == null)
		{
			return;
		}
		hakensakiDataList.Data.Clear();
		hakensakiDataList = null;
	}
	public void ClearQuestInfoDataList()
	{
		if(questInfoDataList == null)
		{
			return;
		}
		questInfoDataList.Data.Clear();
		questInfoDataList = null;
	}
	public void ClearTutorialDataList()
	{
		if(tutorialDataList == null)
		{
			return;
		}
		tutorialDataList.Data.Clear();
		tutorialDataList = null;
	}
	public void ClearKamishibaiDataList()
	{
		if(kamishibaiDataList == null)
		{
			return;
		}
		kamishibaiDataList.Data.Clear();
		kamishibaiDataList = null;
	}
	public void ClearQuestProEpiDataList()
	{
		if(questProEpiDataList == null)
		{
			return;
		}
		questProEpiDataList.Data.Clear();
		questProEpiDataList = null;
	}
	public void ClearShokuzaiDataList()
	{
		if(shokuzaiDataList == null)
		{
			return;
		}
		shokuzaiDataList.Data.Clear();
		shokuzaiDataList = null;
	}
	public void ClearFoodDataList()
	{
		if(foodDataList == null)
		{
			return;
		}
		foodDataList.Data.Clear();
		foodDataList = null;
	}
	public void ClearStuffDataList()
	{
		if(stuffDataList == null)
		{
			return;
		}
		stuffDataList.Data.Clear();
		stuffDataList = null;
	}
	public void ClearNamekoDataList()
	{
		if(namekoDataList == null)
		{
			return;
		}
		namekoDataList.Data.Clear();
		namekoDataList = null;
	}
	public void ClearLevelDataList()
	{
		if(levelDataList == null)
		{
			return;
		}
		levelDataList.Data.Clear();
		levelDataList = null;
	}
    public void ClearDialogMsgDataList()
	{
		if(dialogMsgDataList == null)
		{
			return;
		}
		dialogMsgDataList.Data.Clear();
		dialogMsgDataList = null;
	}
    public void ClearHakenBgDataList()
	{
		if(hakenBgDataList == null)
		{
			return;
		}
		hakenBgDataList.Data.Clear();
		hakenBgDataList = null;
	}
    public void ClearMoguUpdateDataList()
	{
		if(moguUpdateDataList == null)
		{
			return;
		}
		moguUpdateDataList.Data.Clear();
		moguUpdateDataList = null;
	}
    public void ClearStoryImgLocalizeDataList()
	{
		if(storyImgLocalizeDataList == null)
		{
			return;
		}
		storyImgLocalizeDataList.Data.Clear();
		storyImgLocalizeDataList = null;
	}
    public void ClearQuestDataParentList()
	{
		if(eventDataList == null)
		{
			return;
		}
		eventDataList.Data.Clear();
	}
	
	#region InstanceData
	//ゲーム内の演出など様々なルールを持つクラス
	public ShokuzaiDataList ShokuzaiDataListProp
	{
		get
		{
			return this.shokuzaiDataList;
		}
		// The setter is write-once: any assignment while the field is non-null is silently
		// ignored, and every list property below follows this rule. To replace a list, its field
		// must first become null.
		set
		{
			if(this.shokuzaiDataList != null)
			{
				return;
			}
			this.shokuzaiDataList = value;
		}
	}
	public FoodDataList FoodDataListProp
	{
		get
		{
			return this.foodDataList;
		}
		set
		{
			if(this.foodDataList != null)
			{
				return;
			}
			this.foodDataList = value;
		}
	}
	public StuffDataList StuffDataListProp
	{
		get
		{
			return this.stuffDataList;
		}
		set
		{
			if(this.stuffDataList != null)
			{
				return;
			}
			this.stuffDataList = value;
		}
	}
	public NamekoDataList NamekoDataListProp
	{
		get
		{
			return this.namekoDataList;
		}
		set
		{
			if(this.namekoDataList != null)
			{
				return;
			}
			this.namekoDataList = value;
		}
	}
	public LevelDataList LevelDataListProp
	{
		get
		{
			return this.levelDataList;
		}
		set
		{
			if(this.levelDataList != null)
			{
				return;
			}
			this.levelDataList = value;
		}
	}
	public DialogMsgDataList DialogMsgDataListProp
	{
		get
		{
			return this.dialogMsgDataList;
		}
		set
		{
			if(this.dialogMsgDataList != null)
			{
				return;
			}
			this.dialogMsgDataList = value;
		}
	}
    public HakenBgDataList HakenBgDataListProp
	{
		get
		{
			return this.hakenBgDataList;
		}
		set
		{
			if(this.hakenBgDataList != null)
			{
				return;
			}
			this.hakenBgDataList = value;
		}
	}
	public MoguUpdateDataList MoguUpdateDataListProp
	{
		get
		{
			return this.moguUpdateDataList;
		}
		set
		{
			if(this.moguUpdateDataList != null)
			{
				return;
			}
			this.moguUpdateDataList = value;
		}
	}
	public StoryImgLocalizeDataList StoryImgLocalizeDataListProp
	{
		get
		{
			return this.storyImgLocalizeDataList;
		}
		set
		{
			if(this.storyImgLocalizeDataList != null)
			{
				return;
			}
			this.storyImgLocalizeDataList = value;
		}
	}
	/// <summary>
	/// Backed by the eventDataList field.
	/// </summary>
	public QuestDataParentList QuestDataParentListProp
	{
		get
		{
			return this.eventDataList;
		}
		set
		{
			if(this.eventDataList != null)
			{
				return;
			}
			this.eventDataList = value;
		}
	}
	public OshiraseDataList OshiraseDataListInnerProp
	{
		get
		{
			return this.oshiraseDataListInner;
		}
		set
		{
			if(this.oshiraseDataListInner != null)
			{
				return;
			}
			this.oshiraseDataListInner = value;
		}
	}
	public OshiraseDataList OshiraseDataListExtProp
	{
		get
		{
			return this.oshiraseDataListExt;
		}
		set
		{
			if(this.oshiraseDataListExt != null)
			{
				return;
			}
			this.oshiraseDataListExt = value;
		}
	}
    public HakensakiDataList HakensakiDataListProp
	{
		get
		{
			return this.hakensakiDataList;
		}
		set
		{
			if(this.hakensakiDataList != null)
			{
				return;
			}
			this.hakensakiDataList = value;
		}
	}
	public QuestInfoDataList QuestInfoDataListProp
	{
		get
		{
			return this.questInfoDataList;
		}
		set
		{
			if(this.questInfoDataList != null)
			{
				return;
			}
			this.questInfoDataList = value;
		}
	}
	public QuestProEpiDataList QuestProEpiDataListProp
	{
		get
		{
			return this.questProEpiDataList;
		}
		set
		{
			if(this.questProEpiDataList != null)
			{
				return;
			}
			this.questProEpiDataList = value;
		}
	}
	public TutorialDataList TutorialDataListProp
	{
		get
		{
			return this.tutorialDataList;
		}
		set
		{
			if(this.tutorialDataList != null)
			{
				return;
			}
			this.tutorialDataList = value;
		}
	}
	public KamishibaiDataList KamishibaiDataListProp
	{
		get
		{
			return this.kamishibaiDataList;
		}
		set
		{
			if(this.kamishibaiDataList != null)
			{
				return;
			}
			this.kamishibaiDataList = value;
		}
	}
	ShokuzaiDataList shokuzaiDataList;
	HakensakiDataList hakensakiDataList;
	FoodDataList foodDataList;
	HakensakiDataList shukakuDataList;
	StuffDataList stuffDataList;
	NamekoDataList namekoDataList;
	LevelDataList levelDataList;
	DialogMsgDataList dialogMsgDataList;
	HakenBgDataList hakenBgDataList;
	MoguUpdateDataList moguUpdateDataList;
	StoryImgLocalizeDataList storyImgLocalizeDataList;
	OshiraseDataList oshiraseDataListInner;
	OshiraseDataList oshiraseDataListExt;
	QuestInfoDataList questInfoDataList;
	QuestProEpiDataList questProEpiDataList;
	TutorialDataList tutorialDataList;
	KamishibaiDataList kamishibaiDataList;
	QuestDataParentList eventDataList;
	#endregion
	
	/// <summary>
	/// Instance access to the static fader that onAwake looks up.
	/// </summary>
	public FadingPlainPolygon Fpp
	{
		get
		{
			return fpp;
		}
	}
	
	public DebugDisplay DebugDisp
	{
		get
		{
			return this.debugDisplay;
		}
	}
	private UnityEngine.Material gamenAllMat = null;			//永続的に持つAllWhitePrefabのマテリアル用
	public UnityEngine.Material GamenAllMat
	{
		get
		{
			return this.gamenAllMat;
		}
		set
		{
			this.gamenAllMat = value;
		}
	}
	
	private UserData userData;
    /// <summary>
    /// Created together with the instance and shared through this public field.
    /// </summary>
    public CookedFoodInfo CookedFoodInfoProp  = new CookedFoodInfo();
    public Dictionary<int, int> ObentouDict = new Dictionary<int, int>();
	public bool IsAssetLoaded = false;
	public bool IsReizoukoFromObentou = false;						//冷蔵庫画面に移動する際にお弁当から移動された時は弁当を作り直すが、helpから行った場合には何もしない
	private DebugDisplay debugDisplay = null;
	public bool IsDevelopping = false;
	/// <summary>
	/// MaxValue marks that no frame has run yet; onUpdate checks it.
	/// </summary>
	private DateTime prevFrameDate = DateTime.MaxValue;
	
	/// <summary>
	/// Static handles filled in onAwake; they are null until this object has awakened.
	/// </summary>
	public static FadingPlainPolygon fpp = null;
	public static AppAudioMasterComponent aamc = null;
	public static SystemScene sys = null;
	public List<string> StuffItemIdListExpensive = new List<string>();	//高額材料アイテムリスト
	public List<string> StuffItemIdListCheap = new List<string>();		//通常材料アイテムリスト
	/// <summary>
	/// Whole elapsed seconds from the last frame that had a destination list, which keeps a cycle
	/// from firing on every frame within the same second.
	/// </summary>
	private int prevCycleSecond = 0;
    private static Action aay = null;
    //ストーリーカットの終了後に遷移する画面をセットするプロパティ
    public static string StoryNextScenePath { get; set; }
    public static int OshiraseEventNo = -1;
	private string message = string.Empty;

	//外部通信用
	public GameDataLoader gameDataLoader = new GameDataLoader();
    public static ExternalDataLoader ExtDataLoader = new ExternalDataLoader();		//外部ファイルを孫オブジェクトにする為にpublic
    public static MonoBehaviour ForCoroutineObj = null;								//startDownloadのコルーチンを呼び出すための空のオブジェクト
    public static ExternalAssetBundleMaster ExtAssetBundleMaster = new ExternalAssetBundleMaster();

	/// <summary>
	/// None has no case in onUpdate's switch and is never assigned in this class, so only Loading,
	/// Update and LoadingDialog drive the per-frame work.
	/// </summary>
	private enum State
	{
		None = 0,
		Loading = 1,
		Update = 2,
		LoadingDialog = 3,
	}
}
