/*
 * Runs the map screen as a per-frame state machine over LocalState. It covers a scrollable map
 * with destination pins, a destination dialog where a lunch can change the stay length, the timed
 * stay itself with a countdown and randomly spawned stuff items, and the result list shown when a
 * stay ends. onAwake finds scene objects and wires the common buttons; onStart starts material
 * loads and picks the first mode from the saved HakenState; onUpdate waits for data, checks for
 * the end of a stay and then runs the branch for the current state. Each Set...Mode call sets an
 * Init state and starts asset loads, and the matching update branch polls the loaders and builds
 * objects once they are done. Modal dialogs save the state, set it to None so onUpdate idles, and
 * restore it in their close callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Local;
using LocalExt;

#region Class

/// <summary>
/// シーン「マップ画面」にて作業を行います。
/// </summary>
public class MapScene : LocalMono
{
	#region Enum

	/// <summary>
	/// None marks no map; MapIdBokuranoMachi is the id beginHaken passes when it counts a
	/// departure.
	/// </summary>
	public enum MapId
	{
		None = -1,
		MapIdBokuranoMachi = 0
	}

	/// <summary>
	/// Upper bound for hakenSecond in seconds. isCanAddObentou allows a lunch only while
	/// hakenSecond is below it, and the lunch warning shows the same limit as 36000 / 3600 = 10.
	/// </summary>
	public const int hakenSecondMax = 36000;

	/// <summary>
	/// Mode that onUpdate switches on. None matches no case, so dialogs set it while open to freeze
	/// the screen and restore the saved value when they close.
	/// </summary>
	public enum LocalState
	{
		None = 0,
		FadingIn,
		MapInit,
		Map,
		MokutekichiDialog,
		HakenInit,
		Haken,
		HakenInterstitial,
		HakenYobimodosuKakunin,
		Kikan,
		SeikaListInit,
		SeikaList,
		MoguChange,
		TutorialDialog,
		StuffItemInfoDialog
	}

	/// <summary>
	/// hakenEndCheck and the "MoguSelect" input pass run only while moguChangeState is None.
	/// </summary>
	private enum MoguChangeState
	{
		None = 0,
		OutPlus,
		OutMinus,
		InMinus,
		InPlus
	}
    #endregion Enum
    #region Define

    /// <summary>
    /// Number of stuff item slots per row; the spawner alternates new items between slot 0 and slot
    /// 1 through newStuffNumber.
    /// </summary>
    private const int stuffMaxNum = 2;
	private const float MAP_MIN_X = 0f;
	private const float MAP_MIN_Y = 0f;
	private const float moguChangeSpeed = 15;

	private const float MOVE_DOWN_PIXEL = 36f;
	
	/// <summary>
	/// アイテムアイコン管理
	/// </summary>
	private const int NoStuffItemMax = 3;

    #endregion Define
    #region Variable

	/// <summary>
	/// Last pointer origin seen while dragging the map; each drag step scrolls by the difference
	/// from it and then moves it to the current pointer.
	/// </summary>
	private Vector3 orig;
	
	/// <summary>
	/// Pointer origin recorded when a pin is pressed; a drag of more than 5 units from it cancels
	/// opening that pin's dialog.
	/// </summary>
	private Vector3 touchStartPos;

	//オブジェクト生成管理
	private GameObject sashikaePolyParent;
	/// <summary>
	/// One polygon per destination, found by the names MapSashi00 to MapSashi09 in onAwake;
	/// setMokutekichiActive shows one only when its destination is open.
	/// </summary>
	private SimplePolygon[] sashikaePoly = new SimplePolygon[10];
	/// <summary>
	/// Pixel positions (x, y) on the map image for each sashikaePoly entry, indexed like the
	/// destinations; CreateMapMode converts them with the same formula as the pins, so together
	/// they cover up to 10 destinations.
	/// </summary>
	private float[,] sashiPos = new float[10, 2]
	{
		{ 240, 380 }, 
		{ 780, 516 }, 
		{ 152, 660 }, 
		{ 508, 324 }, 
		{ 424, 644 }, 
		{ 796, 180 }, 
		{ 268, 164 }, 
		{ 828, 728 }, 
		{ 548, 446 }, 
		{ 768, 124 }
	};
	
	private SimplePolygon messageField;
	private TextMesh message;

    public HakenBgDataList HakenBgDataProp { get { return systemScene.HakenBgDataListProp; } }

    /// <summary>
    /// Length of the next stay in seconds. It starts at UserData.HakenDefaultSecond, is replaced by
    /// the lunch total in CloseReizouko, and beginHaken adds it to the current UTC time to get
    /// HakenEnd.
    /// </summary>
    private int hakenSecond;
		
	private GameObject reizouko;
	private ReizoukoList reizoukoComponent;

    private NamekoSpriteSetWhole namekoWhole;
    /// <summary>
    /// Static, so every instance shares it; DestroyHaken destroys its object, and each user checks
    /// it for null first.
    /// </summary>
    private static TextMesh stuffItemName = null;

	private NativeMessageReceiver nativeMsgReceiver;

	
	/// <summary>
	/// True while an interstitial wait is running. It keeps the HakenInterstitial state and blocks
	/// stuff spawning until the wait in beginHaken or StartStuffItemProduct clears it.
	/// </summary>
	private bool isInterstitialOpening;
	private bool isInterStitialDone;
	
	/// <summary>
	/// The interval that createNextSec returned last; it chooses the range of the next interval.
	/// </summary>
	private int prevStuffItemSec;
	
	/// <summary>
	/// Slot (0 or 1) that receives the next spawned stuff item; it flips after each spawn.
	/// </summary>
	private int newStuffNumber;
	
	/// <summary>
	/// Stuff arrays are sized [butaiMax, stuffMaxNum] in onStart; the spawn and load code only uses
	/// row 0.
	/// </summary>
	private Material[,] stuffMats;
	private int butaiMax;
	private ResourceLoader<Material>[,] stuffMatLoader;
	private GameObject[,] goStuffItem;
	private StuffItem[,] m_stuffItem;
	private ResourceLoader<GameObject>[,] stuffLoader;

	/// <summary>
	/// 矢印アニメカウンター用
	/// </summary>
	private int arrowCounter;
	/// <summary>
	/// Outward offset of the four scroll arrows; updateArrow grows it during each cycle and resets
	/// it when the cycle ends.
	/// </summary>
	private float arrowPos;

	private System.DateTime stuffItemNameAppearTime = DateTime.MinValue;
	/// <summary>
	/// Handle of the running name fade from TextMeshHelper, kept so a newer name can stop it; -1
	/// before the first fade.
	/// </summary>
	private int stuffNameFadingNo = -1;

	/// <summary>
	/// Seconds that must pass after prevStuffTime before the next spawn is allowed.
	/// </summary>
	private int nextStuffSec = 10;
	private DateTime prevStuffTime = DateTime.MinValue;

	private string stuffId = string.Empty;

	private DateTime arrowCountStart = DateTime.MinValue;
	private float alpha = -1f;

	/// <summary>
	/// Map image size used to clamp scrolling and hide arrows; onStart replaces both values with
	/// the loaded texture's width and height.
	/// </summary>
	private float MAP_MAX_X = 1024f;
	private float MAP_MAX_Y = 832f;
	
    #endregion Variable
    #region static Variable

    private float ax;
	/// <summary>
	/// isMapTouching is cleared at the start of each Map frame and set again by the map callback; a
	/// frame without a touch also clears isMapTouchStart, so each drag needs a fresh press.
	/// </summary>
	private bool isMapTouching;
	private bool isMapTouchStart;
	private float prevFrame;
	private SystemScene systemScene;
	private ResourceLoader<GameObject> hakenBgLoader;
	private ResourceLoader<GameObject> hakenPartsLoader;
	private ResourceLoader<GameObject> mokutekichiSetLoader;
	private ResourceLoader<GameObject> seikaListLoader;
	private ResourceLoader<GameObject> stuffItemNameLoader;

	private ResourceLoader<Material> gamen0101MatLoader;
	private ResourceLoader<Material> gamen0102MatLoader;
	private ResourceLoader<Material> gamen0103MatLoader;
	private ResourceLoader<Material> shMapNameMatLoader;
	private Material mapNameMat;
	
	private ResourceLoader<ShokuzaiDataList> itemDataLoader;
	private ResourceLoader<HakenBgDataList> hakenBgDataLoader;

	private ShokuzaiDataList shokuzaiDataList;
	
	/// <summary>
	/// Set once hakenBgDataLoader is done and shokuzaiDataList is chosen; until then onUpdate
	/// returns before any state handling.
	/// </summary>
	private bool isXmlLoaded;
	
	/// <summary>
	/// When true, the next updateMoveMap call first moves orig to the current pointer, so no stale
	/// delta is applied; map mode and appearDialog set it.
	/// </summary>
	private bool mapFirstUpdate;
	
	/// <summary>
	/// Makes PrepareFadeInState run only for the first of initMap, initHaken or initSeikaList after
	/// the scene starts.
	/// </summary>
	private bool isFadeDone;
	
	/// <summary>
	/// Scroll offsets that SetMapMode restores and that the pin and polygon position formulas
	/// subtract.
	/// </summary>
	private float mapDefTop;
	private float mapDefLeft;
	
	private ResourceLoader<GameObject> reizoukoLoader;
    
    public Material Gamen0101Mat;
	public Material Gamen0102Mat;
	
	/// <summary>
	/// Returns the loader's resource, so it only has a value once gamen0103MatLoader is done.
	/// </summary>
	public Material Gamen0103Mat { get { return gamen0103MatLoader.Resource; } }

	public LocalState state;
	private MoguChangeState moguChangeState = MoguChangeState.None;

	private int prevSecond;

	/// <summary>
	/// History of the last NoStuffItemMax spawn results; each spawn shifts it one step left and
	/// writes the newest result last.
	/// </summary>
	private bool[] isStuffAppear;

    // 共通ボタン
    private CommonButtonsCode commonButton;

	#endregion static Variable
	#region Property

	private GameObject m_mokutekichiParent;
	private GameObject m_mapParent;
	private GameObject m_mokutekichiDialogParent;
	private GameObject m_mokutekichiGoBackButtonParent;
	private GameObject m_hakenBG;
	private GameObject hakenParent;
	private GameObject seikaListParent;
	private GameObject goSeikaList;

	private GameObject goHakenParts;

	private GameObject[] mokutekichi;
	private MokutekichiComponent[] mokutekichiComponent;
	private SimplePolygon m_mokutekichiDialog;
	private MokutekichiDialogComponent mokutekichiDialogComponent;
	private MokutekichiGoBackButtonComponent m_mokutekichiGoBackButtonComponent;
	private SimplePolygon goButton;
	private SimplePolygon backButton;
	private SimplePolygon obentouButton;
	private SlideSimplePolygon m_mapPoly;
	
	private HakenPartsCode hakenParts;
	private ShukakuList seikaList;
	private HakenBG hakenBgComponent;
	
	private SimplePolygon koushinMarkSonota;
	private SimplePolygon koushinMarkZukan;
	
	private SimplePolygon upArrow;
	private SimplePolygon downArrow;
	private SimplePolygon leftArrow;
	private SimplePolygon rightArrow;
	
	private UserData userData;
	
	/// <summary>
	/// Makes KaeritaiCheck start the animation at most once per stay; initHaken and DestroyHaken
	/// clear it.
	/// </summary>
	private bool isStartKaeritai = false;
	/// <summary>
	/// Set at the end of the first CreateMapMode so the dialog button callbacks and the tutorial
	/// chain there run only once.
	/// </summary>
	private bool isAddMapCallback = false;
	
	private int mokutekichiNum = 0;
	
	#endregion Property

	/// <summary>
	/// Destination picked on the map; the spawner reloads it from userData.HakensakiId before each
	/// draw.
	/// </summary>
	private int selHakensakiId = -1;

	private SimplePolygon m_Status;
	/// <summary>
	/// Cleared when a drag moves more than 5 units, so a pin's mouse-up opens the dialog only for a
	/// tap.
	/// </summary>
	private bool isMokutekichiJump = true;
    
	#region 関数

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void onStart ()
	{
		base.onStart();

		isStartKaeritai = false;

		// Runs before any mode starts, so the receiver is ready for this scene.
		nativeMsgReceiver.InitForMapScene();
		
		userData = AppHelper.GetUserData();

		//新規スタッフアイテム管理
		butaiMax = 1;

		stuffMats = new Material[butaiMax, stuffMaxNum];
		stuffMatLoader = new ResourceLoader<Material>[butaiMax, stuffMaxNum];
		goStuffItem = new GameObject[butaiMax, stuffMaxNum];
		// Uses a literal 1 for the rows, which equals butaiMax here.
		m_stuffItem = new StuffItem[1, stuffMaxNum];
		stuffLoader = new ResourceLoader<GameObject>[butaiMax, stuffMaxNum];		

		
		localize();
		
		// Picks the first spawn interval; beginHaken picks a new one when a stay starts.
		nextStuffSec = createNextSec();
		for(int i=0;i<butaiMax;i++)
		{
			for(int j=0;j<stuffMaxNum;j++)
			{
				stuffLoader[i, j] = new ResourceLoader<GameObject>();
			}
		}
		
		int matIndex = 0;
		for(int i=0;i<butaiMax;i++)
		{
			for(int j=0;j<stuffMaxNum;j++)
			{
				// ii and j2 are copies taken inside the loops so each callback stores into its own
				// cell; a C# for-loop variable is shared across iterations, so capturing i or j
				// directly would see the values after the loops end.
				int ii = i;
				stuffMatLoader[ii, j] = new ResourceLoader<Material>();
				int matNum = matIndex+1;
				// matIndex keeps counting across rows, so with one row and two slots the paths end
				// in stuff_mat_01 and stuff_mat_02.
				string sp = "common/SpriteStudio/StuffIcon/Materials/stuff_mat_" + string.Format("{0:00}", matNum);
				int j2 = j;
				stuffMatLoader[ii, j].StartLoading(this, sp, (Material arg) => {
					
					stuffMats[ii, j2] = arg;
					
				}, false);
				matIndex++;
			}
		}
		
        // Chooses the first mode from the saved state: Taiki or the enum's default value opens the
        // map, Haken reloads the stay, and any other value (such as Kikan) opens the result list
        // with an empty callback.
        if (userData.HakenState == UserData.EnumHakenState.Taiki)
        {
            SetMapMode();
        }
        else if (userData.HakenState == UserData.EnumHakenState.Haken)
        {
            setHakenMode();
        }
        else if (userData.HakenState == default(UserData.EnumHakenState))
        {
            SetMapMode();
        }
        else
        {
            SetSeikaListMode(delegate { });
        }
        

		string path = "common/Images/search_map/Materials/sh_map_01";

		// The map stays hidden until its texture arrives. The load runs on
		// SystemScene.ForCoroutineObj, and its callback checks m_mapPoly before showing it and
		// taking MAP_MAX_X and MAP_MAX_Y from the texture size.
		m_mapPoly.visible = false;
		ResourceLoader<Material> mapLoader = new ResourceLoader<Material>();
		mapLoader.StartLoading(SystemScene.ForCoroutineObj, path, delegate(Material arg)
		{
			if( m_mapPoly != null)
			{
				m_mapPoly.SetMaterial(arg);
				m_mapPoly.visible = true;
				m_mapPoly.DirtyFlag = true;
				Material material = arg;
				Texture texture = material.mainTexture;
				MAP_MAX_X = texture.width;
				MAP_MAX_Y = texture.height;
			}
		}, false);

		// The dialog's button bar starts hidden; appearDialog shows it.
		m_mokutekichiGoBackButtonComponent.gameObject.SetActive(false);

		checkKoushinMark();
		checkZukanKoushinMark();


        DialogMsgDataList dialogMsgDataList = systemScene.DialogMsgDataListProp;
        
		// Sets the opening text of the message field from the dialog message table.
		message.text = dialogMsgDataList.getData("gamen02_000").Msg;

		// Greys out the lunch button when the stay is already at hakenSecondMax or no lunch can be
		// chosen; appearDialog and CloseReizouko repeat the same test.
		if( !isCanAddObentou() || !isObentouExist() )
		{
			obentouButton.SetGrayOut(true);
		}
		else
		{
			obentouButton.SetGrayOut(false);
		}
	}

	protected override void onAwake ()
	{
		base.onAwake();

		// hakenSecond must have its default before any dialog shows it.
		resetHakenSecond();

		reizoukoLoader = new ResourceLoader<GameObject>();

		nativeMsgReceiver = GameObject.Find("NativeMsgReceiver").GetComponent<NativeMessageReceiver>();

		// Finds MapSashi00 to MapSashi09 by name; each name must exist under this object.
		for(int i=0;i<10;i++)
		{
			string name = string.Format("MapSashi{0:00}", i);
			sashikaePoly[i] = MonoBehavirotExt.GetComponentFromChildren<SimplePolygon>(this, name);
			sashikaePoly[i].visible = true;
			sashikaePoly[i].DirtyFlag=true;
		}
		sashikaePolyParent = GameObject.Find("MapSashiParent");

		isFadeDone = false;
		
		// Seeds orig so the first drag delta is measured from a real pointer position.
		orig = UserInput.MousePositionRay.origin;
		mapFirstUpdate = true;
		systemScene = (SystemScene)GameObject.Find("SystemScene").GetComponent<SystemScene>();

		hakenBgLoader = new ResourceLoader<GameObject>();
		hakenPartsLoader = new ResourceLoader<GameObject>();
		mokutekichiSetLoader = new ResourceLoader<GameObject>();
		seikaListLoader =new ResourceLoader<GameObject>();
		stuffItemNameLoader = new ResourceLoader<GameObject>();

		hakenBgDataLoader = new ResourceLoader<HakenBgDataList>();
		// Starts loading HakenBgData; onUpdate returns early every frame until this load is done.
		hakenBgDataLoader.StartLoading(this, "HakenBgData");

		m_mapPoly = MonoBehavirotExt.GetComponentFromChildren<SlideSimplePolygon>(this, "MapField");

		isStuffAppear = new bool[NoStuffItemMax];
		for (int i = 0; i < NoStuffItemMax; i++)
		{
			isStuffAppear[i] = false;
		}
		
		// FadingIn does nothing in onUpdate; the Set...Mode call in onStart replaces it.
		state = LocalState.FadingIn;
        moguChangeState = MoguChangeState.None;

		m_mokutekichiParent = GameObject.Find("Mokutekichi");
		m_mapParent = GameObject.Find("MapParent");
		m_mokutekichiDialogParent = GameObject.Find("MokutekichiDialog");
		m_mokutekichiGoBackButtonParent = GameObject.Find("MokutekichiGoBackButton");
		hakenParent = GameObject.Find("HakenParent");
		seikaListParent = GameObject.Find("SeikaListParent");

		mokutekichiDialogComponent = m_mokutekichiDialogParent.GetComponent<MokutekichiDialogComponent>();
		mokutekichiDialogComponent.gameObject.SetActive(false);
		m_mokutekichiGoBackButtonComponent = m_mokutekichiGoBackButtonParent.GetComponent<MokutekichiGoBackButtonComponent>();

		m_mokutekichiDialog = MonoBehavirotExt.GetComponentFromChildren<SimplePolygon>(this, "Dialog");
		goButton = MonoBehavirotExt.GetComponentFromChildren<SimplePolygon>(this, "GoButton");
		backButton = MonoBehavirotExt.GetComponentFromChildren<SimplePolygon>(this, "BackButton");
		obentouButton = MonoBehavirotExt.GetComponentFromChildren<SimplePolygon>(this, "ObentouButton");
		koushinMarkSonota = MonoBehavirotExt.GetComponentFromChildren<SimplePolygon>(this, "KoushinMarkSonota");
		koushinMarkZukan = MonoBehavirotExt.GetComponentFromChildren<SimplePolygon>(this, "KoushinMarkZukan");
		upArrow = MonoBehavirotExt.GetComponentFromChildren<SimplePolygon>(this, "MapUp");
		downArrow = MonoBehavirotExt.GetComponentFromChildren<SimplePolygon>(this, "MapDown");
		rightArrow = MonoBehavirotExt.GetComponentFromChildren<SimplePolygon>(this, "MapRight");
		leftArrow = MonoBehavirotExt.GetComponentFromChildren<SimplePolygon>(this, "MapLeft");

		namekoWhole = MonoBehavirotExt.GetComponentFromChildren<NamekoSpriteSetWhole>(this, "NamekoSpriteSetWholeMap");
		// The callback plays its sound only while a stay is running in the Haken state.
		namekoWhole.NnfCheck = () => {
			if(state == LocalState.Haken)
			{
				SystemScene.aamc.PlayNnf();
			}
		};

		messageField = MonoBehavirotExt.GetComponentFromChildren<SimplePolygon>(this, "MessageField");
		message = MonoBehavirotExt.GetComponentFromChildren<TextMesh>(this, "Message");

		messageField.visible = true;
		upArrow.visible = true;
		downArrow.visible = true;
		rightArrow.visible = true;
		leftArrow.visible = true;

		messageField.DirtyFlag = true;
		upArrow.DirtyFlag = true;
		downArrow.DirtyFlag = true;
		rightArrow.DirtyFlag = true;
		leftArrow.DirtyFlag = true;

		commonButton = MonoBehavirotExt.GetComponentFromChildren<CommonButtonsCode>(this, "CommonButtons");
		// Shiiku prepares a fade-out that ends in aar, which leaves for IkuseiSceneRoot. The other
		// two buttons open a menu prefab on top of this scene.
		commonButton.AddCommonButtonCallback((ECommonButton obj) => {
			switch(obj)
			{
				case ECommonButton.Shiiku:
					SystemScene.fpp.PrepareFadeOutState(aar);
					break;
				case ECommonButton.Asobikata:
				{
					// Saves the ambient track and the state, hides all active children and sets
					// state None so onUpdate idles while the menu is open. The name text and stuff
					// items are removed once the prefab loads.
					int currentAmb = SystemScene.aamc.GetCurrentAMB();
					StoreActiveChildren();
					SetActiveStoredChildren(false);
					LocalState backupState = state;
					state = LocalState.None;
					ResourceLoader<UnityEngine.Object> sonotaLoader = new ResourceLoader<UnityEngine.Object>();
					sonotaLoader.StartLoading(this, "common/Prefabs/Sonota/SonotaMenuRoot", (UnityEngine.Object arg) => {
						if(stuffItemName != null)
						{
							stuffItemName.gameObject.SetActiveRecursively(false);
						}
						destroySafetyStuffItem();
						GameObject goSonota = Instantiate(sonotaLoader.Resource) as GameObject;
						goSonota.transform.parent = SystemScene.InstantiateObjects.transform;
						SonotaMenuRootComponent root = goSonota.GetComponent<SonotaMenuRootComponent>();
						root.OnExit = () => {
							KaeritaiCheck();
							root.DestroyThisOnLastUpdate();
							// If external data was reset inside the menu, the whole map scene is
							// reloaded from black instead of restoring this one.
							if(SystemScene.IsExtDataReset)
							{
								SystemScene.sys.changeScene("common/Prefabs/Scenes/MapSceneRoot");
								SystemScene.IsExtDataReset = false;
								SystemScene.fpp.SetFadingInParamsFromBlack();
							}
							else
							{
								checkKoushinMark();
								SetActiveStoredChildren(true);
								ReleaseStoredChildren();
								state = backupState;
								checkZukanKoushinMark();
								// The ambient track is replayed only when GetCurrentAMB gave a
								// non-negative id before the menu opened.
								if(currentAmb >= 0)
								{
									SystemScene.aamc.PlayAMB(currentAmb);
								}
							}
						};
					}, false);
				}
				break;
				case ECommonButton.Zukan:
				{
					// Same flow as Asobikata, without the reload check; the update mark for Zukan
					// is refreshed on exit.
					int currentAmb = SystemScene.aamc.GetCurrentAMB();
					StoreActiveChildren();
					SetActiveStoredChildren(false);
					LocalState backupState = state;
					state = LocalState.None;
					ResourceLoader<UnityEngine.Object> zukanLoader = new ResourceLoader<UnityEngine.Object>();
					zukanLoader.StartLoading(this, "common/Prefabs/Zukan/ZukanMenuRoot", (UnityEngine.Object arg) => {
						if(stuffItemName != null)
						{
							stuffItemName.gameObject.SetActiveRecursively(false);
						}
						destroySafetyStuffItem();
						GameObject goZukan = Instantiate(zukanLoader.Resource) as GameObject;
						goZukan.transform.parent = SystemScene.InstantiateObjects.transform;
						ZukanMenuRootComponent root = goZukan.GetComponent<ZukanMenuRootComponent>();
						root.OnExit = () => {
							KaeritaiCheck();
							SetActiveStoredChildren(true);
							ReleaseStoredChildren();
							root.DestroyThisOnLastUpdate();
							state = backupState;
							checkZukanKoushinMark();
							if(currentAmb >= 0)
							{
								SystemScene.aamc.PlayAMB(currentAmb);
							}
						};
					}, false);
				}
				break;
			}
		});

		// The first spawn interval is counted from wake time.
		prevStuffTime = DateTime.Now;
	}
	
	protected override void onUpdate ()
	{
		// Runs the "StuffItem" input pass once for each filled slot, so it can run up to twice in
		// a frame.
		for(int i=0;i<butaiMax;i++)
		{
			for(int j=0;j<stuffMaxNum;j++)
			{
				if(m_stuffItem[i, j] != null)
				{
					MouseProcess ("StuffItem");
				}
			}
		}


		// Nothing else runs until HakenBgData has loaded. The item list then comes from
		// itemDataLoader when that exists, and is also published to systemScene; otherwise the
		// list already held by systemScene is used.
		if(!isXmlLoaded)
		{
			if(!hakenBgDataLoader.IsDone)
			{
				return;
			}

			if(itemDataLoader != null)
			{
				shokuzaiDataList = itemDataLoader.Resource;
				systemScene.ShokuzaiDataListProp = shokuzaiDataList;
			}
			else
			{
				shokuzaiDataList = systemScene.ShokuzaiDataListProp;
			}
			
			isXmlLoaded = true;
		}

		base.onUpdate();

		// The end-of-stay check runs only while moguChangeState is None and no result list or info
		// dialog is open, and only during Haken or Kikan.
		if (moguChangeState==MoguChangeState.None)
		{			
			if(state != LocalState.StuffItemInfoDialog && state != LocalState.SeikaList && state != LocalState.SeikaListInit)
			{
				if(userData.HakenState == UserData.EnumHakenState.Haken || userData.HakenState == UserData.EnumHakenState.Kikan)
				{
					hakenEndCheck();
				}
			}
		}

		switch(state)
		{
			case LocalState.FadingIn:break;
			// Polls until the pin prefab and the name material are both loaded, then initMap
			// builds the pins and sets Map, or None while a tutorial is open.
			case LocalState.MapInit:
				if(isMapLoaded())
				{
					initMap();
				}
				break;
			case LocalState.Map:

			{
				// backKeyFlg is set only inside the callback, so the return happens only after the
				// callback switched to the title scene; the rest of this frame is then skipped.
				bool backKeyFlg = false;
				onBackKeyDown(() => {

					SystemScene.sys.changeScene("common/Prefabs/Scenes/TitleSceneRoot");

					SystemScene.aamc.StopBgmAll();
					SystemScene.aamc.StopAmbAll();

					state = LocalState.None;

					Destroy();
					backKeyFlg = true;
					AdMobUtility.SetAdMobVisible(false);

				});
				if(backKeyFlg) return;
			}

				isMapTouching = false;
				
				MouseProcess( "MapScene" );
				
				// No map touch arrived this frame, so the next drag must start with a new press.
				if(isMapTouching == false)
				{
					isMapTouchStart = false;
				}

              if(moguChangeState==MoguChangeState.None)
              {
                  MouseProcess("MoguSelect");
              }

              if (commonButton != null)
              {
                  commonButton.CallMouseProcess();
              }

				
				break;
			case LocalState.MokutekichiDialog:
				
				// Input waits until the dialog component leaves its None state.
				if(MokutekichiDialogComponent.State.None==mokutekichiDialogComponent.StateProp) break;
			
				// Each frame resets the three buttons to their unpressed texture rows; while a
				// button is held, its mouse-button callback sets the pressed row (80, 240 or 400).
				backButton.TextureSourceTop = 0;
				backButton.DirtyFlag = true;
				
				goButton.TextureSourceTop = 160;
				goButton.DirtyFlag = true;
				
				obentouButton.TextureSourceTop = 320;
				obentouButton.DirtyFlag = true;
				
				// The back key follows the back button: down plays the click, held shows the
				// pressed look, up closes the dialog.
				onBackKeyDown(()=>{
					onBackButtonDown();
				});
				
				onBackKeyButton(()=>{
					onBackButtonButton();
				});
				
				onBackKeyUp(()=>{
					onBackButtonUp();
				});
				
				MouseProcess("MokutekichiDialog");
				break;
			// Once every stay asset is loaded, initHaken builds the stay, and the state becomes
			// HakenInterstitial while an ad wait is running, else Haken.
			case LocalState.HakenInit:
				if(isHakenLoaded())
				{
					initHaken();
					
					if(isInterstitialOpening)
					{
						state = LocalState.HakenInterstitial;
					}
					else
					{
						state = LocalState.Haken;
					}

					// backupState holds the state chosen above, so closing tutorial tuto_00009
					// returns there instead of to TutorialDialog.
					LocalState backupState = state;
					bool isTutorial = systemScene.TutorialCodeProp.OpenTutorialDialog(userData, "tuto_00009", () => {
						state = backupState;
					}, false);

					if(isTutorial)
					{
						state = LocalState.TutorialDialog;
					}
				}
				break;

			// Tutorial and info dialogs only keep the countdown display updated.
			case LocalState.TutorialDialog:
			{
				calcNokoriJikan();
			}
			break;

			case LocalState.StuffItemInfoDialog:
			{
				calcNokoriJikan();
			}
			break;

			// Counts down without spawning until isInterstitialOpening is cleared, then enters
			// Haken.
			case LocalState.HakenInterstitial:
				calcNokoriJikan();
				playMoguJumpSe();
				if(!isInterstitialOpening)
				{
					state = LocalState.Haken;
				}
				break;
			case LocalState.HakenYobimodosuKakunin:
				calcNokoriJikan();
				playMoguJumpSe();

				break;
			case LocalState.Haken:
				
				//拾った物ボタン
				hakenParts.Hirottamono.TextureSourceTop = 120;
				hakenParts.Hirottamono.DirtyFlag = true;
				
				//呼び戻すボタン
				hakenParts.Yobimodosu.TextureSourceTop = 120;
				hakenParts.Yobimodosu.DirtyFlag = true;
				
				MouseProcess("HakenProcess");

				{
				bool backKeyFlg = false;
				// The back key is handled only if the "HakenProcess" pass above left the state at
				// Haken.
				if(state == LocalState.Haken)
				{
					onBackKeyDown(()=>{
						destroySafetyStuffItem();
						SystemScene.aamc.StopBgmAll();
						SystemScene.aamc.StopAmbAll();
						Destroy();
						SystemScene.sys.changeScene("common/Prefabs/Scenes/TitleSceneRoot");
						UnityEngine.Debug.Log("141105_state = " + state);

						backKeyFlg = true;

					});
				}
				if(backKeyFlg) return;
				}

				playMoguJumpSe();

				MouseProcess("MapScene");
                if (commonButton != null)
                {
                    commonButton.CallMouseProcess();
                }

              if(moguChangeState==MoguChangeState.None)
                {
                    MouseProcess("MoguSelect");
                }
				
				// Remaining seconds of the stay, which can go negative once HakenEnd has passed.
				int nokoriSec = calcNokoriJikan();
				if(prevSecond != nokoriSec)
				{
					print("nowSecond = " + nokoriSec);
					print ("nextStuffSec = " + nextStuffSec);
					print ("newStuffNumber = " + newStuffNumber);
				}
				
				System.DateTime nowTime = DateTime.Now;
				// A spawn needs all five conditions: a new remaining second, at least nextStuffSec
				// since the last spawn, at least 10 seconds left, a free slot and no ad wait. For
				// example, with nextStuffSec 12, a spawn 8 seconds after the last one is skipped.
				if(prevSecond != nokoriSec && nowTime > prevStuffTime.AddSeconds(nextStuffSec) && nokoriSec >= 10 && !IsStuffItemMax() && !isInterstitialOpening)
				{
					prevStuffTime = DateTime.Now;
					
					int per = RandomUtil.GetMTRandomInt(100);
					
					nextStuffSec = createNextSec();
					

					{
						bool isAppear = false;
						string itemId = string.Empty;
						// Draws a tier and reads that column of the destination's Get list:
						// tempPer 40 gives Get[0], 70 gives Get[1], 80 gives Get[2], 95 gives
						// Get[3], 99 gives Get[4]. Empty ids are drawn again until a non-empty one
						// comes up.
						while(true)
						{
							int tempPer = RandomUtil.GetMTRandomInt(100);
							selHakensakiId = userData.HakensakiId;
							if(tempPer <= 50)
							{
								itemId = systemScene.StuffDataListProp.getData(selHakensakiId).Get[0];
							}
							else if(tempPer <= 75)
							{
								itemId = systemScene.StuffDataListProp.getData(selHakensakiId).Get[1];
							}
							else if(tempPer <= 90)
							{
								itemId = systemScene.StuffDataListProp.getData(selHakensakiId).Get[2];
							}
							else if(tempPer <= 98)
							{
								itemId = systemScene.StuffDataListProp.getData(selHakensakiId).Get[3];
							}
							else
							{
								itemId = systemScene.StuffDataListProp.getData(selHakensakiId).Get[4];
							}
							
							if(itemId.Length > 0)
							{
								break;
							}
						}
						
						CreateStuffItem(itemId, newStuffNumber);
						// Alternates the target slot, so consecutive spawns use slot 0, then 1,
						// then 0.
						if(newStuffNumber == 0)
						{
							newStuffNumber = 1;
						}
						else
						{
							newStuffNumber = 0;
						}
							
						isAppear = true;
						
						// Shifts the history one step left and puts the new result last: [a, b, c]
						// becomes [b, c, true].
						int shiftIndex = 0;
						for(; shiftIndex < NoStuffItemMax; shiftIndex++)
						{
							if(shiftIndex == 0) continue;
							isStuffAppear[shiftIndex - 1] = isStuffAppear[shiftIndex];
						}
						isStuffAppear[shiftIndex - 1] = isAppear;
					}
				}
				
				// Stored so the next frame can detect a new remaining second.
				prevSecond = nokoriSec;

				break;
			case LocalState.SeikaListInit:

				// Both the list prefab and its material must be done; SetSeikaListMode's load
				// callback has already set this state.
				if(!seikaListLoader.IsDone) break;
				if(!gamen0103MatLoader.IsDone) break;

				initSeikaList();

				state = LocalState.SeikaList;

				break;
			// Keeps the countdown shown until the list exists and ends, then clears the container
			// assignments, saves and returns to the map.
			case LocalState.Kikan:

				
				calcNokoriJikan();

				if(seikaList == null) break;
				
				if(seikaList.IsEnd())
				{
					DestroySeikaList();
					
					userData.ClearAllNamekoYouki();
					
					GameDataInstance.TryLoad().SaveInstanceData();
					
					SetMapMode();
				}
				break;
			// When the list ends, the next mode follows HakenState: Taiki opens the map; Haken or
			// Kikan shows the hidden stay objects again and returns to Haken; any other value
			// loads a new stay.
			case LocalState.SeikaList:
				
				if(seikaList == null) break;

				if(seikaList.IsEnd())
				{
					DestroySeikaList();
					
					if(userData.HakenState == UserData.EnumHakenState.Taiki)
					{
						SetMapMode();
					}
					else if(userData.HakenState == UserData.EnumHakenState.Haken || userData.HakenState == UserData.EnumHakenState.Kikan)
					{
						KaeritaiCheck();
						
						hakenParent.SetActive(true);
						namekoWhole.gameObject.SetActive(true);
						state = LocalState.Haken;
					}
					else
					{
						setHakenMode();
					}
				}
				break;
		}

		//矢印アニメ
		updateArrow();
	}
	
	/// <summary>
	/// Ends a stay once userData reports IsHakenEnd: stuff items are removed, the state becomes
	/// Kikan, and an OK dialog is shown with state None. On OK it restores Kikan, applies
	/// userData.Kikan, opens the result list, destroys the stay objects once the list has loaded,
	/// adds nameko, saves and switches music.
	/// </summary>
	private void hakenEndCheck()
	{
		// Nothing happens while another MesWin07 dialog is open, so the end message is not stacked
		// on top of it.
		if(MesWin07Component.IsUsingDialog()) return;
		
		bool isEnd = false;
		isEnd = userData.IsHakenEnd;
		
		if(isEnd)
		{
			destroySafetyStuffItem();
			state = LocalState.Kikan;
			userData.HakenState = (UserData.EnumHakenState.Kikan);
			SystemScene.aamc.PlayKikan();
			SystemScene.aamc.FadeOutBgmMap();
			
			
			MesWin07Component.AddText(systemScene.DialogMsgDataListProp.getData("gamen01_000").Msg);

			LocalState backupState = state;
			state = LocalState.None;
			MesWin07Component.OpenOkDialog( this, delegate() { 
				state = backupState;
				userData.Kikan(shokuzaiDataList);
				SetSeikaListMode(delegate{
					DestroyHaken();
				});
				systemScene.destroySafetyDialog();
				userData.AddObikiyoseNameko(systemScene.NamekoDataListProp);

				print("SaveInstanceData :: MapScene_Kikan");
				GameDataInstance.TryLoad().SaveInstanceData();

                SystemScene.aamc.PlayBgmIkusei();

			}, false );
		}
	}
	
	/// <summary>
	/// Fills and opens the destination dialog for id. hakuList entries have the form "id:count",
	/// for example "X:3" gives item X with count 3. Up to five rows are filled, and rows past the
	/// list or with an unknown item id are cleared.
	/// </summary>
	private void appearDialog(int id)
	{
		// Makes the next drag after the dialog closes measure from a fresh orig.
		mapFirstUpdate = true;

		mokutekichiDialogComponent.gameObject.SetActiveRecursively(true);
		HakensakiData data = systemScene.HakensakiDataListProp.getData(id);
		
		mokutekichiDialogComponent.SetChimei(id);
		
		string[] hakuList = userData.GetHirouShokuzaiList(id);
		
		
		if(data != null)
		{
			for(int i = 0; i < 5; i++)
			{
				if(i >= hakuList.Length)
				{
					mokutekichiDialogComponent.SetShukakuItemReset(i);
				}
				else
				{
					string[] str = hakuList[i].Split(new char[] {':'});				
					ShokuzaiData shokuzaiData = systemScene.ShokuzaiDataListProp.getData(str[0]);
					if(shokuzaiData != null)
					{
						mokutekichiDialogComponent.SetShukakuItem(i, shokuzaiData.Name, shokuzaiData.Id, int.Parse(str[1]));
					}
					else
					{
						mokutekichiDialogComponent.SetShukakuItemReset(i);
					}
				}
			}

			// In debug mode a non-negative DbgGetTansakuSec value overrides the destination's
			// Hindo as the cycle shown.
			if(DebugFlgChecker.IsDebugMode)
			{
				int usingSec = userData.DbgGetTansakuSec();
				if(usingSec >= 0)
				{
					mokutekichiDialogComponent.setCycle(usingSec);
				}
				else
				{
					mokutekichiDialogComponent.setCycle(data.Hindo);
				}
			}
			else
			{
				mokutekichiDialogComponent.setCycle(data.Hindo);
			}
			mokutekichiDialogComponent.setTime(hakenSecond);
		}
		
		m_mokutekichiGoBackButtonComponent.gameObject.SetActiveRecursively(true);
		
		goButton.visible = true;
		backButton.visible = true;
		obentouButton.visible = true;
		
		goButton.DirtyFlag = true;
		backButton.DirtyFlag = true;
		obentouButton.DirtyFlag = true;
		
		goButton.TextureSourceTop = 160;
		backButton.TextureSourceTop = 0;
		obentouButton.TextureSourceTop = 320;
	
		state = LocalState.MokutekichiDialog;

		if( !isCanAddObentou() || !isObentouExist() )
		{
			obentouButton.SetGrayOut(true);
		}
		else
		{
			obentouButton.SetGrayOut(false);
		}
	}
	
	
	/// <summary>
	/// Back button pressed: plays the click only; closing happens on release.
	/// </summary>
	private void onBackButtonDown()
	{
		SystemScene.aamc.PlayButtonClick();
	}
	
	/// <summary>
	/// Shows the pressed texture row while the back button is held.
	/// </summary>
	private void onBackButtonButton()
	{
		backButton.TextureSourceTop = 80;
		backButton.DirtyFlag = true;
	}
	
	/// <summary>
	/// Closes the dialog and returns to Map. Chosen lunches in ObentouDict are discarded and
	/// hakenSecond goes back to its default, so a lunch only affects the dialog it was picked in.
	/// </summary>
	private void onBackButtonUp()
	{
		mokutekichiDialogComponent.gameObject.SetActive(false);
		
		setVisibleGoBack(false);
		m_mokutekichiGoBackButtonComponent.setVisible(false);
		backButton.TextureSourceTop = 80;
		
		state = LocalState.Map;
		
		systemScene.ObentouDict.Clear();
		resetHakenSecond();
	}

	/// <summary>
	/// Restores the default stay length from UserData.
	/// </summary>
	private void resetHakenSecond()
	{
		hakenSecond = UserData.HakenDefaultSecond;
	}
	
	/// <summary>
	/// 出発ボタンを押した時の処理.
	/// </summary>
	private void beginHaken()
	{

		// State None stops onUpdate handling while the stay is being set up.
		state = LocalState.None;
		
		SystemScene.aamc.StopBgmAll();
		SystemScene.aamc.StopAmbAll();

		// Map music is restarted after stopping all sounds, at the saved volume scaled from 0–5 to
		// 0–1.
		if (!SystemScene.aamc.IsPlayingBgmMap())
		{
			SystemScene.aamc.PlayBgmMap();
			ConfigSaveData configSaveData = userData.ConfigSaveDataProp;
			SystemScene.aamc.SetBGMVolume(configSaveData.BgmVol / 5f);
		}
		
		Debug.Log("140124_SystemScene.InterstitialWaitCount = " + userData.InterstitialWaitCount);
		// Departures without the ad path raise the count 0, 1, 2, 3, 4; at 4 the ad path runs and
		// resets it to 0, so one departure in five takes it.
		if(userData.InterstitialWaitCount >= 4)
		{
			Debug.Log("140124_AdMobUtility.ShowInterstitialAdv()");
			
			isInterstitialOpening = true;
			userData.InterstitialWaitCount = 0;
			isInterStitialDone = false;
			
			// After 2 seconds the wait marks the interstitial done and clears
			// isInterstitialOpening, which lets HakenInterstitial move on and spawning resume.
			Local.MonoBehaviourHelper.Wait(this, 2, () => {
				
				bool isAdOpen = false;

				isInterStitialDone = true;
				if(!isAdOpen)
				{
					isInterstitialOpening = false;
				}
				
			});
		}
		else
		{
			userData.InterstitialWaitCount++;
		}
		
		

		systemScene.ResetHakenCycle();

		m_mokutekichiGoBackButtonComponent.setVisible(false);
		setVisibleGoBack(false);
		// HakenStart is now in UTC and HakenEnd is hakenSecond later; with hakenSecond 3600 the
		// stay ends one hour after it starts. calcNokoriJikan measures against the same UTC clock.
		System.DateTime dt = System.DateTime.UtcNow;
		int hakenSeconds = hakenSecond;
		userData.AddHakenSeconds(hakenSeconds);
		userData.HakenEnd = dt.AddSeconds(hakenSeconds);
		userData.HakenStart = dt;
		userData.HakenState = UserData.EnumHakenState.Haken;
		// A new spawn interval for the new stay.
		nextStuffSec = createNextSec();

		HakensakiDataList data = systemScene.HakensakiDataListProp;
		HakensakiData hakensakiData = data.getData(selHakensakiId);
		
		userData.AddHakenCount();

		userData.MapHakenCountData.AddMapHakenCount(MapScene.MapId.MapIdBokuranoMachi, userData.HakensakiId);
		
		userData.PastHirouCount = 0;
		
		// setHakenMode starts loading the stay assets before the map pins are destroyed.
		setHakenMode();
		
		//マップは消しておく
		DestroyMap();
		
		mokutekichiDialogComponent.gameObject.SetActiveRecursively(false);
		
		UnityEngine.Debug.Log("140114_FadeoutEnd");
		
		UnityEngine.Debug.Log("140114_userData.MogumonNum = " + userData.NamekoNum);
		
		// Puts both pin parents back at their unscrolled positions.
		sashikaePolyParent.transform.localPosition = new Vector3( 0, 0, 690f);
		m_mokutekichiParent.transform.localPosition = new Vector3(0, 0, 0);
		
		namekoWhole.setNamekoAnime(NamekoSprite.EnumAnimType.HAKEN);
		
		userData.ClearAllNamekoYouki();
		
		// Saves right after the stay is recorded, so the stay's HakenStart and HakenEnd are
		// stored.
		GameDataInstance.TryLoad().SaveInstanceData();
		print("SaveInstanceData :: MapScene_HakenKaishi");
	}
	
	/// <summary>
	/// Loads the pin prefab; isMapLoaded polls it.
	/// </summary>
	private void startMapLoading()
	{
		mokutekichiSetLoader.StartLoading(this, "common/Prefabs/MokutekichiSet");
	}
	
	
	/// <summary>
	/// Builds the map and chooses Map, or None while a tutorial opened by CreateMapMode is showing.
	/// </summary>
	private void initMap()
	{
		bool isTutorial = CreateMapMode();
		if(isTutorial)
		{
			state = LocalState.None;
		}
		else
		{
			state = LocalState.Map;
		}
	}
	
	/// <summary>
	/// Starts the stay prefab loads that isHakenLoaded polls, together with the gamen_01_01
	/// material and the stuff materials started earlier.
	/// </summary>
	private void startHakenLoading()
	{
		hakenBgLoader.StartLoading(this, "common/Prefabs/HakenBG");
		hakenPartsLoader.StartLoading(this, "common/Prefabs/HakenParts");
		stuffItemNameLoader.StartLoading(this, "common/Prefabs/StuffItemName");
		
	}
	
	
	/// <summary>
	/// Builds the stay screen from the loaded prefabs under hakenParent, hides the map, and wires
	/// the two stay buttons. Their callbacks use the requestor "HakenProcess", which is the name
	/// the Haken branch of onUpdate passes to MouseProcess.
	/// </summary>
	private void initHaken()
	{
		if(!isFadeDone)
		{
			SystemScene.fpp.PrepareFadeInState( () => {} );
		}
		isFadeDone = true;

		isStartKaeritai = false;
		hakenParent.SetActive(true);
		m_mapParent.SetActive(false);
		
		m_hakenBG = (GameObject) Instantiate(hakenBgLoader.Resource);
		m_hakenBG.transform.parent = hakenParent.transform;
		
		hakenBgComponent = m_hakenBG.GetComponent<HakenBG>();
		hakenBgComponent.setHakenBgData(userData.HakensakiId);
		hakenBgComponent.MapSceneObj = this;
		
		goHakenParts = (GameObject) Instantiate(hakenPartsLoader.Resource);
		goHakenParts.transform.parent = hakenParent.transform;
		
		hakenParts = goHakenParts.GetComponent<HakenPartsCode>();
		goHakenParts.transform.parent = hakenParent.transform;
		hakenParts.SetMaterial(gamen0101MatLoader.Resource);
		hakenParts.SetIkisaki(userData.HakensakiId);
		
		//アイテムの名前
		GameObject goStuffItemName = (GameObject) Instantiate(stuffItemNameLoader.Resource);
		stuffItemName = goStuffItemName.GetComponent<TextMesh>();
		stuffItemName.gameObject.SetActiveRecursively(false);
		
		systemScene.HakenNamekoWhole = namekoWhole;
		// Registers this scene and its nameko set with SystemScene so other components can reach
		// them.
		SystemScene.MapSceneProp = this;
		
		hakenParts.Yobimodosu.AddOnMouseDownCallback ("HakenProcess", (arg1, arg2)=>{
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		hakenParts.Yobimodosu.AddOnMouseButtonCallback ("HakenProcess", (arg1, arg2)=>{
			hakenParts.Yobimodosu.TextureSourceTop = 200;
			hakenParts.Yobimodosu.DirtyFlag = true;
			return true;
		});
		// Asks for confirmation in HakenYobimodosuKakunin; Yes calls ForceEndHaken, and either
		// answer restores the previous state.
		hakenParts.Yobimodosu.AddOnMouseUpCallback ("HakenProcess", (arg1, arg2)=>{
			
			LocalState backupState = state;
			state = LocalState.HakenYobimodosuKakunin;

			string msg = systemScene.DialogMsgDataListProp.getData("gamen02_004").Msg;
			MesWin07Component.AddText(msg);
			MesWin07Component.OpenYesNoDialog(this, 
			                                  delegate (MesWin07Component.MesWin07Result obj) {
				if(obj == MesWin07Component.MesWin07Result.No)
				{
				}
				else
				{
					userData.ForceEndHaken();
				}
				state = backupState;
			}, MesWin07Component.DialogType.None);
			
			return true;
		});
		hakenParts.Hirottamono.AddOnMouseDownCallback ("HakenProcess", (arg1, arg2)=>{
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		hakenParts.Hirottamono.AddOnMouseButtonCallback ("HakenProcess", (arg1, arg2)=>{
			hakenParts.Hirottamono.TextureSourceTop = 200;
			hakenParts.Hirottamono.DirtyFlag = true;
			return true;
		});
		// Opens the result list only while the stay is still in the Haken state.
		hakenParts.Hirottamono.AddOnMouseUpCallback ("HakenProcess", (arg1, arg2)=>{
			if(userData.HakenState == UserData.EnumHakenState.Haken)
			{
				SetSeikaListMode(delegate{});
			}
			return true;
		});
		
		// The return animation may already be due when the stay is rebuilt.
		KaeritaiCheck();
	}
	
	/// <summary>
	/// Fades in if no mode has yet, then gives the loaded material to the result list.
	/// </summary>
	private void initSeikaList()
	{
		if(!isFadeDone)
		{
			SystemScene.fpp.PrepareFadeInState( () => {} );
		}
		isFadeDone = true;

		seikaList.SetMaterial(gamen0103MatLoader.Resource);
		
	}
	
	/// <summary>
	/// Shows the nameko in the stay animation and sets HakenInit, whose update branch waits for the
	/// loads started here.
	/// </summary>
	public void setHakenMode()
	{
		namekoWhole.gameObject.SetActive(true);
		state = LocalState.HakenInit;
		startHakenLoading();
		namekoWhole.Apply();
		namekoWhole.setNamekoAnime(NamekoSprite.EnumAnimType.HAKEN);
	}

	/// <summary>
	/// Clears hakenParts first, so calcNokoriJikan stops writing digits, then destroys the stay
	/// objects, unloads their prefabs and resets the return animation and its guard.
	/// </summary>
	public void DestroyHaken()
	{
		hakenParts = null;
		if(goHakenParts != null)
		{
			destroySafety(goHakenParts);
		}
		if(hakenBgComponent != null)
		{
			hakenBgComponent.destroySafetyBg();
			hakenBgComponent = null;
		}
		if(m_hakenBG != null)
		{
			destroySafety(m_hakenBG);
		}
		if(stuffItemName != null)
		{
			destroySafety(stuffItemName.gameObject);
		}
		hakenPartsLoader.UnLoadAsset();
		hakenBgLoader.UnLoadAsset();

		namekoWhole.DestroyKaeritaiAnim();

		isStartKaeritai = false;
	}
	
	/// <summary>
	/// Creates one pin per destination, places the pins and their polygons, and registers the drag
	/// and tap callbacks. On the first call only, it wires the dialog buttons and opens the first
	/// due tutorial. It returns true when a tutorial opened; later calls return false.
	/// </summary>
	public bool CreateMapMode()
	{
		if(!isFadeDone)
		{
			SystemScene.fpp.PrepareFadeInState( () => {} );
		}
		isFadeDone = true;
		
		mapFirstUpdate = true;
		
		mokutekichiNum = systemScene.HakensakiDataListProp.Data.Count;
		
		mokutekichi = new GameObject[mokutekichiNum];
		mokutekichiComponent = new MokutekichiComponent[mokutekichiNum];
		
		Vector3 pos;
		GameObject goMokutekichi = GameObject.Find("Mokutekichi");
	
		m_mokutekichiParent.transform.localPosition = new Vector3(0, 0, 0);
		sashikaePolyParent.transform.localPosition = new Vector3( 0, 0, 690f);


		for (int i = 0; i < mokutekichiNum; i++)
		{
			mokutekichi[i] = (GameObject) Instantiate(mokutekichiSetLoader.Resource);
			mokutekichi[i].transform.parent = goMokutekichi.transform;
			mokutekichiComponent[i] = mokutekichi[i].GetComponent<MokutekichiComponent>();
			
			//地名にあったメッセージ
			pos = mokutekichi[i].transform.localPosition;
			// Converts image pixels, measured from the top left with y down, into positions
			// centred on the screen with y up, below the message field. A point at
			// (SCREEN_WIDTH/2, SCREEN_HEIGHT/2 − message field height) with both map offsets at 0
			// lands at (0, 0).
			pos.x = systemScene.HakensakiDataListProp.getData(i).posX - Define.SCREEN_WIDTH/2f - mapDefLeft;
			pos.y = -(systemScene.HakensakiDataListProp.getData(i).posY - Define.SCREEN_HEIGHT/2f + messageField.TextureSourceHeight) + mapDefTop;
			mokutekichi[i].transform.position = pos;
			float ribPosX = systemScene.HakensakiDataListProp.getData(i).ribbonX - Define.SCREEN_WIDTH/2f - mapDefLeft;
			float ribPosY = -(systemScene.HakensakiDataListProp.getData(i).ribbonY - Define.SCREEN_HEIGHT/2f + messageField.TextureSourceHeight) + mapDefTop;
			mokutekichiComponent[i].SetRibbonPos(ribPosX, ribPosY);
			mokutekichiComponent[i].SetRibbonYama(systemScene.HakensakiDataListProp.getData(i).isRibbonYama);
			
			float sashiPosX = sashiPos[i, 0] - Define.SCREEN_WIDTH/2f - mapDefLeft;
			float sashiPosY = -(sashiPos[i, 1] - Define.SCREEN_HEIGHT/2f + messageField.TextureSourceHeight) + mapDefTop;
			sashikaePoly[i].SetLocalPosition(sashiPosX, sashiPosY);
			
			// Sizes each pin's hit rectangle to the image width and height from the destination
			// data.
			Vector3 defaultScale = mokutekichiComponent[i].CollisionRect.transform.localScale;
			defaultScale.x = systemScene.HakensakiDataListProp.Data[i].imgW;
			defaultScale.y = systemScene.HakensakiDataListProp.Data[i].imgH;
			mokutekichiComponent[i].CollisionRect.transform.localScale = defaultScale;
			mokutekichiComponent[i].CollisionRect.DirtyFlag = true;
			
			// In debug mode DebugUnlockHakensaki opens every destination; otherwise
			// HakensakiOpenInfo decides.
			if (DebugFlgChecker.IsDebugMode)
			{
				if (userData.DebugUnlockHakensaki)
				{
					setMokutekichiActive(i, true);
				}
				else
				{
					setMokutekichiActive(i, userData.HakensakiOpenInfo[i]);
				}
			}
			else
			{
				setMokutekichiActive(i, userData.HakensakiOpenInfo[i]);
			}

			mokutekichiComponent[i].SetMokutekichiText(i);
			mokutekichiComponent[i].SetMaterial(mapNameMat);
			mokutekichiComponent[i].setVisible(true);

		}
		
		// Drags the map only for the "MapScene" requestor in the Map state. Down records the
		// start, and each held frame scrolls by the pointer delta.
		m_mapPoly.AddMouseCallback ((keyState, keyRequestor)=>{
			if(keyRequestor.CompareTo("MapScene") != 0) return;
			if(state == LocalState.Map)
			{
				switch(keyState)
				{
					case UserInput.KeyState.Up:
					
					break;
					
					case UserInput.KeyState.Down:
						
						isMapTouchStart = true;
						
						isMapTouching = true;
						orig = UserInput.MousePositionRay.origin;
					
					break;
					
					case UserInput.KeyState.Button:
						
						isMapTouching = true;
						
						if(isMapTouchStart == false) break;
						
						
						// A move of more than 5 units on either axis since the pin press turns the
						// press into a drag.
						Vector3 inputAbs = touchStartPos - UserInput.MousePositionRay.origin;
						if(Mathf.Abs(inputAbs.x) > 5
						   || Mathf.Abs(inputAbs.y) > 5)
						{
							isMokutekichiJump = false;
						}
						
						
						
						// Dragging right by 10 lowers TextureSourceLeft by 10. Top adds sa.y
						// because pointer y grows upward while the texture top grows downward.
						Vector3 sa = UserInput.MousePositionRay.origin - orig;
						orig = UserInput.MousePositionRay.origin;
						
						m_mapPoly.TextureSourceLeft -= sa.x;
						m_mapPoly.TextureSourceTop += sa.y;
						updateMoveMap();
						
					break;
					
				}
			}
		});
		
		for(int i = 0;i < mokutekichiNum;i++)
		{
			if (mokutekichiComponent[i] == null) continue;
			
			int number = i;

			// On release, the dialog opens only for a tap that was not cancelled by a drag and
			// that lies inside the map band; the flag is then cleared either way.
			mokutekichiComponent[i].CollisionRect.AddOnMouseUpCallback("MapScene", (arg1, arg2)=>{
				if(arg1.CompareTo("MapScene") != 0) return true;
				
				if(isMokutekichiJump == false) return true;

				if(isInMap())
				{
					selHakensakiId = number;
					userData.HakensakiId = number;
					appearDialog(selHakensakiId);
				}
				isMokutekichiJump = false;
				return true;
            });
			// A press inside the map band arms the tap and records where it started.
			mokutekichiComponent[i].CollisionRect.AddOnMouseDownCallback("MapScene", (arg1, arg2)=>{
				if(arg1.CompareTo("MapScene") != 0) return true;
				
				if(isInMap())
				{
					isMokutekichiJump = true;
					touchStartPos = UserInput.MousePositionRay.origin;
					SystemScene.aamc.PlayButtonClick();
				}
				return true;
            });
		}
	
		// Everything below is registered once; repeated calls would add the same button callbacks
		// again.
		if(isAddMapCallback)
		{
			return false;
		}
		backButton.AddOnMouseDownCallback("MokutekichiDialog", (arg1, arg2)=>{
			
			onBackButtonDown();
			
			return true;
		});
		
		backButton.AddOnMouseButtonCallback("MokutekichiDialog", (arg1, arg2)=>{
			
			if(arg1.CompareTo("MokutekichiDialog") != 0) return true;
			
			onBackButtonButton();
			
			return true;
		});
		
		backButton.AddOnMouseUpCallback("MokutekichiDialog", (arg1, arg2)=>{
			
			if(arg1.CompareTo("MokutekichiDialog") != 0) return true;
			
			onBackButtonUp();

			orig = UserInput.MousePositionRay.origin;
			print("orig = " + orig);
			print("UserInput.MousePositionRay.origin = " + UserInput.MousePositionRay.origin);
			
			return true;
		});
		
		goButton.AddOnMouseDownCallback("MokutekichiDialog", (arg1, arg2)=>{
			
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		
		goButton.AddOnMouseButtonCallback("MokutekichiDialog", (arg1, arg2)=>{
			
			if(arg1.CompareTo("MokutekichiDialog") != 0) return true;
		
			goButton.TextureSourceTop = 240;
			goButton.DirtyFlag = true;
			
			return true;
		});
		
		// Starts the stay, then removes each lunch food recorded in ObentouDict from the user's
		// stock and resets the dialog state for the next selection.
		goButton.AddOnMouseUpCallback("MokutekichiDialog", (arg1, arg2)=>{
			
			if(arg1.CompareTo("MokutekichiDialog") != 0) return true;
			
			m_mapParent.SetActive(false);
			
			beginHaken();
			
			
			
			//取り外し
			foreach(KeyValuePair<int, int> ite in systemScene.ObentouDict)
			{
				int tmpNum = ite.Value;
				userData.SubFood(ite.Key, tmpNum);
			}
			
			systemScene.ObentouDict.Clear();
			resetHakenSecond();
			
			return true;
		});
		
		obentouButton.AddOnMouseDownCallback("MokutekichiDialog", (arg1, arg2)=>{
			
			SystemScene.aamc.PlayButtonClick();
			
			
			if(!isCanAddObentou())
			{
				return true;
			}
			
			return true;
		});
		
		obentouButton.AddOnMouseButtonCallback("MokutekichiDialog", (arg1, arg2)=>{
			
			if(arg1.CompareTo("MokutekichiDialog") != 0) return true;
			
			obentouButton.TextureSourceTop = 400;
			goButton.DirtyFlag = true;
			
			
			if(!isCanAddObentou())
			{
				return true;
			}
			
			return true;
		});
		
		// Release first explains why a lunch cannot be added (stay at maximum, or no lunch
		// available). Otherwise it opens the ReizoukoList prefab and hides this scene's object;
		// CloseReizouko takes the result.
		obentouButton.AddOnMouseUpCallback("MokutekichiDialog", (arg1, arg2)=>{
			if(!isCanAddObentou())
			{
				string msg = systemScene.DialogMsgDataListProp.getData("gamen02_003").Msg;
				// 36000 seconds / 3600 = 10, shown in place of {num}.
				int sec = 36000 / 3600;
				msg = msg.Replace("{num}", sec.ToString());
				
				MesWin07Component.AddText(msg);
				LocalState backupState = state;
				state = LocalState.None;
				MesWin07Component.OpenOkDialog(this, delegate() { 
					state = backupState;
				}, false );
				return true;
			}
			
			if(!isObentouExist())
			{
				string msg = systemScene.DialogMsgDataListProp.getData("gamen02_007").Msg;
				MesWin07Component.AddText(msg);
				LocalState backupState = state;
				state = LocalState.None;
				MesWin07Component.OpenOkDialog(this, delegate() { 
					state = backupState;
				}, false );
				return true;
			}
			
			if(arg1.CompareTo("MokutekichiDialog") != 0) return true;
			
			reizoukoLoader.StartLoading(this, "common/Prefabs/ReizoukoList", delegate(GameObject arg) {
				systemScene.IsReizoukoFromObentou = true;
				reizouko = (GameObject) Instantiate(arg);
				reizoukoComponent = reizouko.GetComponent<ReizoukoList>();
				SetActive(false);
			});
			
			return true;
		});
		
		// Opens at most one tutorial: tuto_00006 first, else the first of tuto_00015 to tuto_00018
		// whose quest (10 to 13) is opened. Each one returns to Map when closed.
		bool isTutorial = systemScene.TutorialCodeProp.OpenTutorialDialog(userData, "tuto_00006", () => {
			state = LocalState.Map;
		}, false);
		
		if(isTutorial == false)
		{
			if(userData.QuestSaveDataProp[10].IsOpened())
			{
				isTutorial = systemScene.TutorialCodeProp.OpenTutorialDialog(userData, "tuto_00015", () => {
					state = LocalState.Map;
				}, false);
			}
		}
		
		if(isTutorial == false)
		{
			if(userData.QuestSaveDataProp[11].IsOpened())
			{
				isTutorial = systemScene.TutorialCodeProp.OpenTutorialDialog(userData, "tuto_00016", () => {
					state = LocalState.Map;
				}, false);
			}
		}
		
		if(isTutorial == false)
		{
			if(userData.QuestSaveDataProp[12].IsOpened())
			{
				isTutorial = systemScene.TutorialCodeProp.OpenTutorialDialog(userData, "tuto_00017", () => {
					state = LocalState.Map;
				}, false);
			}
		}
		
		if(isTutorial == false)
		{
			if(userData.QuestSaveDataProp[13].IsOpened())
			{
				isTutorial = systemScene.TutorialCodeProp.OpenTutorialDialog(userData, "tuto_00018", () => {
					state = LocalState.Map;
				}, false);
			}
		}
		
		isAddMapCallback = true;
		
		return isTutorial;
	}
	
	/// <summary>
	/// A destination's polygon and pin are always switched together.
	/// </summary>
	private void setMokutekichiActive(int i, bool b)
	{
		sashikaePoly[i].gameObject.SetActive(b);
		mokutekichiComponent[i].setMokutekichiActive(b);
	}
	
	/// <summary>
	/// True while the stay is shorter than hakenSecondMax.
	/// </summary>
	private bool isCanAddObentou()
	{
		return hakenSecond < hakenSecondMax;
	}
	
	/// <summary>
	/// Destroys the lunch list and unloads it. A null or empty selection keeps the current stay
	/// length. Otherwise the stay length becomes the lunch total, the dialog time and lunch button
	/// are updated, and each non-negative count is stored in ObentouDict, replacing an earlier
	/// entry for the same arrId.
	/// </summary>
	public void CloseReizouko(List<RyouriDispData> obentouList)
	{
		destroySafety(reizouko);
		reizouko = null;
		reizoukoComponent.DestroySafety();
		reizoukoComponent = null;
		reizoukoLoader.UnLoadAsset();
		if(obentouList == null) return;
		if(obentouList.Count <= 0) return;
		
		int sec = ReizoukoList.CalcHakenSecond(obentouList);
		setHakenSecond(sec);
		mokutekichiDialogComponent.setTime(sec);
		
		if( !isCanAddObentou() || !isObentouExist() )
		{
			obentouButton.SetGrayOut(true);
		}
		else
		{
			obentouButton.SetGrayOut(false);
		}
		
		for(int i = 0; i < obentouList.Count; i++)
		{
			if(obentouList[i].ObentouNum < 0) continue;
			
			if(systemScene.ObentouDict.ContainsKey(obentouList[i].arrId))
			{
				systemScene.ObentouDict[obentouList[i].arrId] = obentouList[i].ObentouNum;
			}
			else
			{
				systemScene.ObentouDict.Add(obentouList[i].arrId, obentouList[i].ObentouNum);
			}
		}

	}
	
	/// <summary>
	/// Opens tuto_00008 if it is due, idling with state None until it closes and then restoring the
	/// saved state.
	/// </summary>
	public void SetTutorial()
	{
		
        LocalState backupState = state;
        bool isTutorial = systemScene.TutorialCodeProp.OpenTutorialDialog(userData, "tuto_00008", delegate () {
            state = backupState;
        }, false);

        if (isTutorial == true)
        {
            state = LocalState.None;
        }
	}
	

	
	public void SetActive(bool b)
	{
		gameObject.SetActive(b);
	}
	
	/// <summary>
	/// Enters MapInit, shows the map, starts the pin load, restores the default scroll and hides
	/// the nameko.
	/// </summary>
	public void SetMapMode()
	{
		state = LocalState.MapInit;
		m_mapParent.SetActive(true);
		startMapLoading();
		
		m_mapPoly.TextureSourceLeft = mapDefLeft;
		m_mapPoly.TextureSourceTop = mapDefTop;
		m_mapPoly.DirtyFlag = true;
		namekoWhole.SetActiveFalse();
	}
	
	/// <summary>
	/// Loads the result list. Its callback sets SeikaListInit, creates the list and moves it under
	/// seikaListParent. After 0.3 s it hides the stay, map and nameko, runs onLoaded and lets the
	/// list start.
	/// </summary>
	public void SetSeikaListMode(System.Action onLoaded)
	{
		seikaListLoader.StartLoading(this, "common/Prefabs/ShukakuList", delegate(GameObject arg) {
			state = LocalState.SeikaListInit;
			
			goSeikaList = (GameObject) Instantiate(seikaListLoader.Resource);
			goSeikaList.transform.parent = SystemScene.InstantiateObjects.transform;
			seikaList = goSeikaList.GetComponent<ShukakuList>();
			seikaList.transform.parent = seikaListParent.transform;
			
			Local.MonoBehaviourHelper.Wait(this, 0.3f, () => {
				hakenParent.SetActive(false);
				m_mapParent.SetActive(false);
				namekoWhole.gameObject.SetActive(false);
				
				onLoaded.Invoke();
				seikaList.IsCanStart = true;
			});
			
		});
	}
	
	/// <summary>
	/// The map band covers pointer y from -300 to 368; inputs outside it neither scroll the map nor
	/// press pins.
	/// </summary>
	private bool isInMap()
	{
		Vector3 inputPos = UserInput.MousePositionRay.origin;
		
		if(inputPos.y < -300 || 368 < inputPos.y)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Destroys the list object and unloads its prefab.
	/// </summary>
	public void DestroySeikaList()
	{
		seikaList = null;
		if(goSeikaList != null)
		{
			destroySafety(goSeikaList);
		}
		seikaListLoader.UnLoadAsset();
		if(null != seikaList) seikaList.DestroySafety();
	}

	
	/// <summary>
	/// Destroys every pin created by CreateMapMode and unloads the pin prefab.
	/// </summary>
	public void DestroyMap()
	{
		for(int i = 0; i < mokutekichiNum; i++)
		{
			if(mokutekichi[i] != null)
			{
				destroySafety(mokutekichi[i]);
			}
		}
		mokutekichiSetLoader.UnLoadAsset();
	}
	
	/// <summary>
	/// True only when all stay prefabs, the gamen_01_01 material and every stuff material are
	/// loaded.
	/// </summary>
	private bool isHakenLoaded()
	{
		if(!hakenPartsLoader.IsDone) return false;
		if(!hakenBgLoader.IsDone) return false;
		if(!gamen0101MatLoader.IsDone) return false;
		if(!stuffItemNameLoader.IsDone) return false;
		
		for(int i=0;i<butaiMax;i++)
		{
			for(int j=0;j<stuffMaxNum;j++)
			{
				if(!stuffMatLoader[i, j].IsDone) return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// The pins need both their prefab and the name material from localize.
	/// </summary>
	private bool isMapLoaded()
	{
		if(!mokutekichiSetLoader.IsDone) return false;
		if(mapNameMat == null) return false;
		
		return true;
	}

	
	/// <summary>
	/// Tears down map, stay and result list before a scene change.
	/// </summary>
	private void Destroy()
	{
		DestroyMap();
		DestroyHaken();
		DestroySeikaList();
	}
	
	/// <summary>
	/// マップを移動させます（位置のみ）.
	/// </summary>
	private void updateMoveMap()
	{
		// Keeps the scroll within the image and moves the pin layers with it. For example, with
		// MAP_MAX_X 1024 and a 640-wide view, Left is held at no more than 384, and when Left is
		// 100 with mapDefLeft 0 the pins move to x = -100.
		if(!isInMap()) return;
		
		if(mapFirstUpdate)
		{
			mapFirstUpdate = false;
			orig = UserInput.MousePositionRay.origin;
		}
		
		Vector3 sa = UserInput.MousePositionRay.origin - orig;
		
		if(m_mapPoly.TextureSourceLeft - sa.x < 0)
		{
			m_mapPoly.TextureSourceLeft = 0;
		}
		
		if(m_mapPoly.TextureSourceTop + sa.y < 0)
		{
			m_mapPoly.TextureSourceTop = 0;
		}
		
		// When the right or bottom edge is hit, orig is moved to the pointer so further movement
		// past the edge is not kept.
		if(m_mapPoly.TextureSourceLeft + m_mapPoly.TextureSourceWidth > MAP_MAX_X)
		{
			m_mapPoly.TextureSourceLeft = MAP_MAX_X - m_mapPoly.TextureSourceWidth;
			m_mapPoly.DirtyFlag = true;
			orig = UserInput.MousePositionRay.origin;
		}
		
		if( m_mapPoly.TextureSourceTop + sa.y + m_mapPoly.TextureSourceHeight > MAP_MAX_Y)
		{
			m_mapPoly.TextureSourceTop = MAP_MAX_Y - m_mapPoly.TextureSourceHeight;
			m_mapPoly.DirtyFlag = true;
			orig = UserInput.MousePositionRay.origin;
		}

		float left = -(m_mapPoly.TextureSourceLeft - mapDefLeft);
		float top = (m_mapPoly.TextureSourceTop - mapDefTop);

		m_mokutekichiParent.transform.localPosition = new Vector3(left, top, 0);
		sashikaePolyParent.transform.localPosition = new Vector3(left, top, 690f);
		m_mapPoly.DirtyFlag = true;
	}
	
	
	/// <summary>
	/// ボタン画像等のロード処理.
	/// </summary>
	private void localize()
	{
		// Buttons stay hidden until their materials load; each load callback shows them again.
		setVisibleGoBack(false);

		gamen0101MatLoader = new ResourceLoader<Material>();
		gamen0102MatLoader = new ResourceLoader<Material>();
		gamen0103MatLoader =  new ResourceLoader<Material>();
		shMapNameMatLoader = new ResourceLoader<Material>();
		
		string matPath0101 = string.Empty;
		string matPath0102 = string.Empty;
		string matPath0103 = string.Empty;
		string mapNamePath = string.Empty;
		
        // Picks Japanese or English images by the device language.
        if(LanguageChecker.IsJapanese)
		{
            matPath0101 = "ja/Images/gamen/Materials/gamen_01_01_ja";
            matPath0102 = "ja/Images/gamen/Materials/gamen_01_02_ja";
            matPath0103 = "ja/Images/gamen/Materials/gamen_01_03_ja";
            mapNamePath = "ja/Images/search_map/Materials/sh_map_01_name_ja";
        }
        else
        {
            matPath0101 = "en/Images/gamen/Materials/gamen_01_01_en";
            matPath0102 = "en/Images/gamen/Materials/gamen_01_02_en";
            matPath0103 = "en/Images/gamen/Materials/gamen_01_03_en";
            mapNamePath = "en/Images/search_map/Materials/sh_map_01_name_en";
        }
        
		gamen0101MatLoader.StartLoading (this, matPath0101, (Material arg) => {
			
			Gamen0101Mat = arg;
			
			setVisibleGoBack(true);
		});
		
		gamen0103MatLoader.StartLoading(this, matPath0103, (Material arg) => {
			
		});
		
		gamen0102MatLoader.StartLoading(this, matPath0102, (Material arg) => {
			
			Gamen0102Mat = arg;
			
			goButton.SetMaterial(Gamen0102Mat);
			backButton.SetMaterial(Gamen0102Mat);
			obentouButton.SetMaterial(Gamen0102Mat);
			
			setVisibleGoBack(true);
			
		}, false);
		
		// The map name material comes from an external asset bundle when one is in use for it,
		// otherwise from the built-in resource; isMapLoaded waits for either.
		string extFileName0169 = mapNamePath + ".png_mat.unity3d";
		if(ExternalDataLoader.GetIsUseExtData(extFileName0169))
		{
			SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Material>(SystemScene.ForCoroutineObj, extFileName0169, (Material arg) => {
				mapNameMat = arg;
			});
		}
		else
		{
			shMapNameMatLoader.StartLoading(SystemScene.ForCoroutineObj, mapNamePath, (Material arg) => {
				mapNameMat = arg;
			});
		}
	}
	
	
	
	/// <summary>
	/// 拾ったアイテムの名前を表示する.
	/// </summary>
	/// <param name='str'>
	/// String. アイテム名
	/// </param>
	public void SetStuffItemName(string str)
	{
		if(stuffItemName == null) return;
		
		if(stuffNameFadingNo >= 0)
		{
			LocalExt.TextMeshHelper.StopFading(stuffNameFadingNo);
		}
		LocalExt.TextMeshHelper.SetRenderColorAlpha(stuffItemName, 1);
		stuffItemName.gameObject.SetActiveRecursively(true);

		DialogMsgData msgData = systemScene.DialogMsgDataListProp.getData("gamen02_001");
		if(msgData != null)
		{
			string newMsg = msgData.Msg.Replace("{name}", str);

			stuffItemName.text = newMsg;
		}
		
		stuffItemNameAppearTime = System.DateTime.Now;
		System.DateTime nowAppearTime = stuffItemNameAppearTime;

		Local.MonoBehaviourHelper.Wait(this, 1, () => {
			
			if(nowAppearTime != stuffItemNameAppearTime) return;
			
			stuffNameFadingNo = LocalExt.TextMeshHelper.StartAlphaFadingInt(stuffItemName, SystemScene.ForCoroutineObj, 
			                                                                new AnimationNumber(1f, 0f, 4f), () => {
				
				stuffItemName.gameObject.SetActiveRecursively(false);
				
			});
		});
	}
	
	/// <summary>
	/// Shows or hides the three dialog buttons together.
	/// </summary>
	private void setVisibleGoBack(bool b)
	{
		goButton.visible = b;
		backButton.visible = b;
		obentouButton.visible = b;
		
		goButton.DirtyFlag = true;
		backButton.DirtyFlag = true;
		obentouButton.DirtyFlag = true;
	}
	
	/// <summary>
	/// Shows the time left on the stay's digits and returns the remaining whole seconds. With 1 h 5
	/// min 30 s left it shows 1, 5, 30 and returns 3930; after the end, the negative parts are
	/// shown as 0 but the return value stays negative.
	/// </summary>
	private int calcNokoriJikan()
	{
        System.DateTime dt = System.DateTime.UtcNow;
		
		if(hakenParts != null)
		{
			int hour = (userData.HakenEnd - dt).Hours;
			int minute = (userData.HakenEnd - dt).Minutes;
			int second = (userData.HakenEnd - dt).Seconds;
			
			if(hour<0)
			{
				hour=0;
			}
			if(minute<0)
			{
				minute=0;
			}
			if(second<0)
			{
				second=0;
			}
			
			hakenParts.Hour.ThisValue = hour;
			hakenParts.Minute.ThisValue = minute;
			hakenParts.Second.ThisValue = second;
		}
		
		int nowSecond = (int)(userData.HakenEnd - dt).TotalSeconds;
		
		return nowSecond;
		
	}
	
	/// <summary>
	/// Shows the update mark on the menu button while userData reports an update.
	/// </summary>
	private void checkKoushinMark()
	{
		if(userData.IsKoushin)
		{
			koushinMarkSonota.visible = true;
		}
		else
		{
			koushinMarkSonota.visible = false;
		}
		koushinMarkSonota.DirtyFlag = true;
	}
	
	/// <summary>
	/// Shows the Zukan mark when either the nameko list or the dishes list has an update.
	/// </summary>
	private void checkZukanKoushinMark()
	{
		if(userData.GetIsNamekoZukanKoushin()
		   || userData.GetIsZukanRyouriKoushin())
		{
			koushinMarkZukan.visible = true;
		}
		else
		{
			koushinMarkZukan.visible = false;
		}
		koushinMarkZukan.DirtyFlag = true;
	}
	
	/// <summary>
	/// Hides each arrow whose edge of the map is already reached, then runs a 24-frame cycle.
	/// Counter 0–3 shows full alpha, 4–6 moves the arrows out by 40/30 each (4 units in total), 7–9
	/// holds, 10–12 fades through 0.67, 0.33 and 0, and 13–23 keeps them hidden. At 24 the counter
	/// and offset reset.
	/// </summary>
	private void updateArrow()
	{
		upArrow.visible = true;
		downArrow.visible = true;
		rightArrow.visible = true;
		leftArrow.visible = true;
		
		if(m_mapPoly.TextureSourceLeft == 0)
		{
			leftArrow.visible = false;
		}
		if(m_mapPoly.TextureSourceTop == 0)
		{
			upArrow.visible = false;
		}
		if(m_mapPoly.TextureSourceLeft + m_mapPoly.TextureSourceWidth == MAP_MAX_X)
		{
			rightArrow.visible = false;
		}
		if(m_mapPoly.TextureSourceTop + m_mapPoly.TextureSourceHeight == MAP_MAX_Y)
		{
			downArrow.visible = false;
		}
		
		if(arrowCounter > 23)
		{
			arrowCounter = 0;
			upArrow.SetAlpha(1);
			downArrow.SetAlpha(1);
			rightArrow.SetAlpha(1);
			leftArrow.SetAlpha(1);

			arrowPos = 0;
		}
		else if(arrowCounter > 12)
		{
			upArrow.SetAlpha(0);
			downArrow.SetAlpha(0);
			rightArrow.SetAlpha(0);
			leftArrow.SetAlpha(0);
		}
		else if(arrowCounter > 9)
		{
			float alpha = 1 - ((arrowCounter - 9) / 3f);
			upArrow.SetAlpha(alpha);
			downArrow.SetAlpha(alpha);
			rightArrow.SetAlpha(alpha);
			leftArrow.SetAlpha(alpha);
		}
		else if(arrowCounter > 6)
		{
		}
		else if(arrowCounter > 3)
		{
			arrowPos += 40f / 30f;
		}
		else
		{
			upArrow.SetAlpha(1);
			downArrow.SetAlpha(1);
			rightArrow.SetAlpha(1);
			leftArrow.SetAlpha(1);
		}

		arrowCounter++;

		// Base positions of the four arrows; arrowPos pushes each one outward from the centre.
		Vector3 upArrowPartPos = new Vector3(0, 334, 200);
		Vector3 downArrowPartPos = new Vector3(0, -244, 200);
		Vector3 rightArrowPartPos = new Vector3(286, 34, 200);
		Vector3 leftArrowpartPos = new Vector3(-286, 34, 200);

		if(upArrow != null) {
			upArrow.SetLocalPosition(upArrowPartPos.x, upArrowPartPos.y + arrowPos); }
		if(downArrow != null) {
			downArrow.SetLocalPosition(downArrowPartPos.x, downArrowPartPos.y - arrowPos); }
		if(rightArrow != null) {
			rightArrow.SetLocalPosition(rightArrowPartPos.x + arrowPos, rightArrowPartPos.y); }
		if(leftArrow != null) {
			leftArrow.SetLocalPosition(leftArrowpartPos.x - arrowPos, leftArrowpartPos.y); }

		upArrow.DirtyFlag = true;
		downArrow.DirtyFlag = true;
		rightArrow.DirtyFlag = true;
		leftArrow.DirtyFlag = true;
	}
	
	/// <summary>
	/// アイテム生成
	/// </summary>
	public void CreateStuffItem(string i_id, int number)
	{
		stuffId = i_id;
		startLoadingStuff(number);
	}
	
	/// <summary>
	/// Loads the stuff prefab into row 0, slot k, and builds it in the callback.
	/// </summary>
	private void startLoadingStuff(int k)
	{
		int i = 0;
		stuffLoader[i,k].StartLoading( this, "common/Prefabs/StuffItem" ,(GameObject arg )=> { 
			setupStuffItem( k );
		});
	}
	
	/// <summary>
	/// Creates the item in row 0, slot k, gives it its slot material if that has loaded, and starts
	/// its movement with the chosen id.
	/// </summary>
	private void setupStuffItem(int k)
	{
		int i = 0;
		goStuffItem[i, k] = (GameObject) Instantiate( stuffLoader[i,k].Resource );
		m_stuffItem[i, k] = goStuffItem[i, k].GetComponent<StuffItem>();
		
		m_stuffItem[i, k].MapSceneObj = this;
		
		if(stuffMats[i, k] != null)
		{
			m_stuffItem[i, k].SetMaterial(stuffMats[i, k]);
		}
		
		m_stuffItem[i, k].startMove(HakenBG.stuffItemSpeed, stuffId);
		
		SystemScene.aamc.PlayShutugenStuffItem();
	}
	
	/// <summary>
	/// Destroys every live stuff item and frees its slot, so IsStuffItemMax becomes false again.
	/// </summary>
	public void destroySafetyStuffItem()
	{
		for(int i = 0; i < butaiMax; i++)
		{
			for(int j = 0; j < stuffMaxNum; j++)
			{
				if(m_stuffItem[i, j] == null)
				{
					continue;
				}
				
				m_stuffItem[i, j] = null;
				destroySafety(goStuffItem[i, j]);
				stuffLoader[i, j].UnLoadAsset();
			}
		}
	}
	
	/// <summary>
	/// Same as the full version, for one cell; an empty cell is ignored.
	/// </summary>
	public void destroySafetyStuffItem(int i, int k)
	{
		if(m_stuffItem[i, k] == null)
		{
			return;
		}

		m_stuffItem[i, k] = null;
		destroySafety(goStuffItem[i, k]);
		stuffLoader[i, k].UnLoadAsset();
	}
	
	/// <summary>
	/// Shows or hides the live items of row i.
	/// </summary>
	public void setVisibleStuffItem(int i, bool b)
	{
		for(int j = 0; j < stuffMaxNum; j++)
        {
			if(m_stuffItem[i, j] == null)
			{
				continue;
			}
			Debug.Log("setVisibleStuffItem " + i + " " + b);
			m_stuffItem[i, j].SetVisible(b);
        }
	}
	
	/// <summary>
	/// Returns the wait before the next spawn: 3 plus a random draw bounded by 23 when the previous
	/// wait was over 26, else 3 plus a draw bounded by 57. A wait of 40 is therefore always
	/// followed by a shorter-range draw.
	/// </summary>
	private int createNextSec()
	{
		if(prevStuffItemSec > 26)
		{
			nextStuffSec = RandomUtil.GetMTRandomInt(23) + 3;
		}
		else
		{
			nextStuffSec = RandomUtil.GetMTRandomInt(57) + 3;
		}
		
		prevStuffItemSec = nextStuffSec;
		
		return nextStuffSec;
	}
	
	/// <summary>
	/// True only when both slots of row 0 hold an item.
	/// </summary>
	private bool IsStuffItemMax()
	{
		int i = 0;
		for(int j = 0; j < stuffMaxNum; j++)
		{
			if(m_stuffItem[i, j] == null)
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Clears the ad wait, letting HakenInterstitial move on and spawning resume.
	/// </summary>
	public void StartStuffItemProduct()
	{
		isInterstitialOpening = false;
	}
	
	/// <summary>
	/// 滞在時間を保存.
	/// </summary>
	/// <param name='sec'>秒間.</param>
	private void setHakenSecond(int sec)
	{
		hakenSecond = sec;
	}
	
	private void playMoguJumpSe()
	{
		namekoWhole.PlayMoguJumpSe();
	}
	
	/// 帰りたいアニメの開始判定
	public void KaeritaiCheck()
	{
		if(isStartKaeritai)	return;
		
		if(!getIsKaeritai())	return;
		
		isStartKaeritai = true;
		namekoWhole.KaeritaiAnim();
	}
	
	/// <summary>
	/// Sums the free container slots of first-team nameko per type (levels count from 1) and marks
	/// which of three types the destination's items use. It returns true when every marked type has
	/// no free slot. Index 3 has no item entry, so its total is always checked. For example, free
	/// slots [0, 2, 0, 0] with only type 0 marked give true.
	/// </summary>
	private bool getIsKaeritai()
	{
		int[] youkis = new int[4];
		bool[] shokuzai = new bool[3];
		
		//チームのナメコの空き容器数
		for(int i = 0; i < userData.NamekoNum; i++)
		{
			Nameko nameko = userData.GetNameko(i);
			if(nameko.TeamNo != TeamManager.EnumTeamNo.First) continue;
			
			int level = nameko.Level;
			LevelDataList lvList = systemScene.LevelDataListProp;
			NamekoDataList namekoDataList = systemScene.NamekoDataListProp;
			string id = namekoDataList.getData(nameko.LocalNo).Id;
			LevelData lvData = lvList.getData(id);
			if(lvData.Youki[level - 1].Kotai > 0)
			{
				youkis[0] += lvData.Youki[level - 1].Kotai - nameko.GetUsingYoukiNum(0);
			}
			if(lvData.Youki[level - 1].Ekitai > 0)
			{
				youkis[1] += lvData.Youki[level - 1].Ekitai - nameko.GetUsingYoukiNum(1);
			}
			if(lvData.Youki[level - 1].Kona > 0)
			{
				youkis[2] += lvData.Youki[level - 1].Kona - nameko.GetUsingYoukiNum(2);
			}
			if(lvData.Youki[level - 1].All > 0)
			{
				youkis[3] += lvData.Youki[level - 1].All - nameko.GetUsingYoukiNum(3);
			}
		}
		
		//派遣先で拾える食材の種類
		string[] hakuList = userData.GetHirouShokuzaiList(userData.HakensakiId);
		for(int i = 0; i < hakuList.Length; i++)
		{
			// Entries have the form "id:count"; only the part before ':' is the item id.
			string id = hakuList[i].Split(new char[]{':'})[0];//idの切り出し
			
			if(shokuzaiDataList.getData(id) == null) continue;
			
			if(shokuzaiDataList.getData(id).Type == LevelDataList.YoukiType.Kotai)
			{
				shokuzai[0] = true;
			}
			if(shokuzaiDataList.getData(id).Type == LevelDataList.YoukiType.Ekitai)
			{
				shokuzai[1] = true;
			}
			if(shokuzaiDataList.getData(id).Type == LevelDataList.YoukiType.Kona)
			{
				shokuzai[2] = true;
			}
		}
		
		for(int i = 0; i < 4; i++)
		{
			if(shokuzai.Length > i && shokuzai[i] == false) continue;
			if(youkis[i] != 0) return false;
		}
		return true;
	}
	
	/// <summary>
	/// True when some opened lunch kind has a stock above 0.
	/// </summary>
	private bool isObentouExist()
	{
		bool isObentouAre = false;
		for(int i = 0; i < UserData.FoodKindMax; i++)
		{
			if(userData.FoodZukanListProp[i].IsOpen() == false)
			{
				continue;
			}
			if(userData.Ryouri[i] > 0)
			{
				isObentouAre = true;
				break;
			}
		}
		
		return isObentouAre;
	}
	
	/// <summary>
	/// End of the fade started by the Shiiku button: clears the stuff items and this scene, then
	/// loads IkuseiSceneRoot.
	/// </summary>
	private void aar()
	{
		destroySafetyStuffItem();
		
		Destroy();
		SystemScene.sys.changeScene("common/Prefabs/Scenes/IkuseiSceneRoot");
	}
	#endregion

}
#endregion Class
