/*
 * Runs a scrollable list of food entries held by a ReizoukoPlateParent and acts on the selected
 * entry in one of two modes, chosen by systemScene.IsReizoukoFromObentou. onAwake finds the child
 * parts and registers down, hold and up callbacks on each button. onUpdate then runs a state
 * machine that waits for the plates and for the material loaded in onStart, calls begin, and polls
 * input each frame. SelectFood sets the CurrentFoodData, currentFoodNum and currentSelFoodIndex
 * that the callbacks read. One mode edits per-entry ObentouNum counts, summed by CalcHakenSecond,
 * and hands them to mapScene; the other opens the toridasu, tsukuru and obikiyose screens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LocalExt;

/// <summary>
/// Per-entry counts and the selection live in plateParentComponent.FoodList and PlateComponent, not
/// in fields of this class; this component edits those entries and mirrors them into its labels,
/// buttons and gray-out states.
/// </summary>
public class ReizoukoList : LocalMono
{
	/// <summary>
	/// Ryouri is the value passed to ikuseiScene.ToridasuAnimLoading when an entry is taken out.
	/// </summary>
	public enum Category
	{
		Ryouri = 0,
		CategoryNum = 1,
	}

	/// <summary>
	/// The narabekae button cycles Default, Haramochi, Exp, Num and back to Default, so that cycle
	/// never reaches Max. buttonPressReset and the hold callback pick a texture row for each of the
	/// four cycled values.
	/// </summary>
	public enum EnumSortType : int
	{
		Default = 0,
		Haramochi = 1,
		Exp = 2,
		Num = 3,
		Max = 4,
	}

	/// <summary>
	/// Selects which lower panel is shown for the current entry. downKirikaeButton toggles between
	/// the two, and setTab activates the matching GameObject.
	/// </summary>
	public enum ReizoukoTab : int
	{
		Param = 0,
		Nameko = 1,
	}

	/// <summary>
	/// onUpdate acts only in WaitPlateLoading, Update and WaitPlateLoadingRestart. None, Loading
	/// and LoadingObikiyose leave the screen idle, which is how dialogs and sub-screens pause input
	/// until their callbacks set the state back.
	/// </summary>
	private enum State : int
	{
		None = 0,
		Loading = 1,
		LoadingObikiyose = 2,
		WaitPlateLoadingRestart = 3,
		WaitPlateLoading = 4,
		Update = 5,
	}

	public GUISkin skin;
	private GameObject obentouParts;
	private TextMesh hakenTime;
	private TextMesh obentouNum;
	private SimplePolygon obentouKasan;
	private SimplePolygon obentouGenzan;
	private SimplePolygon3 obentouHakenTimeBg;
	private SimplePolygon3 obentouNumBg;
	
	/// <summary>
	/// Caches whether the remaining-time label is active, so calcNokoriJikan calls SetActive(true)
	/// only when that changes rather than every frame.
	/// </summary>
	private bool isNokoriJikanActive = false;
	
	private TextMesh obikiyoseNokoriJikan;
	private TextMesh obikiyoseStockNum;

	/// <summary>
	/// Index into plateParentComponent.PlateComponent (a plate, not a FoodList position).
	/// SelectFood sets it, and it is reset to 0 when an entry is taken out. Restart and the
	/// obikiyose exit callback read that plate's FoodListNo.
	/// </summary>
	private int currentSelFoodIndex = 0;

	private SimplePolygon buttonBg;
	private ObikiyoseCode obikiyose;
	/// <summary>
	/// Count returned by plateParentComponent.GetFoodNum for the selected entry. Outside obentou
	/// mode, zero blocks the toridasu and obikiyose actions.
	/// </summary>
	private int currentFoodNum = 0;
	private TextMesh[] namekoNames;

	private GameObject defaultTab;
	private GameObject paramTab;
	private GameObject namekoTab;

	private ReizoukoTab currentTab;

	private AjiSpritesCode ajiSprites;

	/// <summary>
	/// Food shown in the lower panel. It is null until SelectFood finds data, and is set back to
	/// null by SelectFood on an empty plate or by the end button in obentou mode. The action
	/// buttons return early while it is null.
	/// </summary>
	public FoodData CurrentFoodData { get; set; }

	private ResourceLoader<GameObject> tounyuuLoader;

	private UserData userData;
	private SystemScene systemScene;
	private IkuseiScene ikuseiScene;
	private MapScene mapScene;

	/// <summary>
	/// Each button has a Start/Touch pair: mouse-down sets both, hold sets Touch again, and the up
	/// callback acts only while Start is set. For the buttons it handles, onUpdate clears Touch
	/// before polling input and drops Start when Touch stayed false, so a press that slides off the
	/// button is cancelled.
	/// </summary>
	private bool isNarabekaeStart;
	private bool isNarabekaeTouch;
	private bool isJougeStart;
	private bool isJougeTouch;
	private bool isEndStart;
	private bool isEndTouch;
	private bool isObentouKasanStart;
	private bool isObentouKasanTouch;
	private bool isObentouGenzanStart;
	private bool isObentouGenzanTouch;
	private bool isToridasuStart;
	private bool isToridasuTouch;
	private bool isTsukuruStart;
	private bool isTsukuruTouch;
	private bool isObentouStart;
	private bool isObentouTouch;
	private bool isObikiyoseStart;
	private bool isObikiyoseTouch;
	private bool isDownKirikaeStart;
	private bool isDownKirikaeTouch;

	private bool isParamActive;
	/// <summary>
	/// Collider over the list area; it receives scroll input, which is forwarded to the plates.
	/// </summary>
	private SimplePolygon m_collision;
	private GameObject m_plateParent;
	private ReizoukoPlateParent plateParentComponent;

	private SimplePolygon frame;

	private SimplePolygon2 listDownFrameDefault;
	private SimplePolygon2 listDownFrameNameko;
	private SimplePolygon2 listDownFrameParam;

	private SimplePolygon downKirikaeButton;
	private SimplePolygon tsukuruButton;
	private SimplePolygon obentouButton;
	private SimplePolygon obikiyoseButton;
	private SimplePolygon endButton;
	private SimplePolygon ageruButton;
	private SimplePolygon narabekaeButton;
	private SimplePolygon narabekaeJougeButton;

	/// <summary>
	/// Three stock icons, filled by setObikiyoseDisp from userData.ObikiyoseStockNum.
	/// </summary>
	private SimplePolygon[] obikiyoseStock = new SimplePolygon[3];
	
	private MySprite ryouriIconSprite;
	
	private SimplePolygon[] haramochiHoshi;

	private TextMesh expText;

	private HoshiCode[] namekoHoshi;

	private TextMesh ryouriName;

	private SimplePolygon paramCover;

	private ListFrameComponent frameComponent;
	private SimplePolygon listBg;
	private ResourceLoader<Material> gamenMatLoader;

	private ResourceLoader<UnityEngine.Texture> texLoader;

	private State _state;
	private EnumSortType sortType;
	/// <summary>
	/// Sort direction passed to plateParentComponent.Sort. The jouge button toggles it, and it also
	/// picks that button's texture column.
	/// </summary>
	private bool isShoujun;
	private ResourceLoader<GameObject> obikiyoseLoader = new ResourceLoader<GameObject>();

	private State state
	{
		get { return _state; }
		set { _state = value; }
	}

	public bool IsShoujun
	{
		get { return isShoujun; }
		set { isShoujun = value; }
	}

	public EnumSortType SortType
	{
		get { return sortType; }
		set { sortType = value; }
	}

	/// <summary>
	/// Resolves every part by name and registers all button callbacks, so it must finish before
	/// onStart and onUpdate use those fields. It ends in WaitPlateLoading, which keeps the screen
	/// idle until the plates and material are ready.
	/// </summary>
	protected override void onAwake()
	{
		base.onAwake();
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		// Cleared on open; the obikiyose Yes branch sets it to true after removing a food.
		systemScene.MemberHenkouFlg = false;

		hakenTime = this.GetComponentFromChildren<TextMesh>("HakenTime");
		obentouParts = GameObject.Find("ObentouParts");
		// The obentou parts are shown only when the list was opened in obentou mode.
		if (!systemScene.IsReizoukoFromObentou)
		{
			obentouParts.SetActive(false);
		}

		// Five labels named ObikiyoseNameko01 to ObikiyoseNameko05; the {0:00} format pads i+1 to
		// two digits.
		namekoNames = new TextMesh[5];
		for (int i = 0; i < 5; ++i)
		{
			int arrNo = i+1;
			string name = "ObikiyoseNameko" + string.Format("{0:00}", arrNo);
			namekoNames[i] = this.GetComponentFromChildren<TextMesh>(name);
		}

		for (int i = 0; i < 3; ++i)
		{
			int arrNo = i+1;
			// The argument is already a string, so the numeric format has no effect and the names
			// are ObikiyoseStock1 to ObikiyoseStock3.
			string name = "ObikiyoseStock" + string.Format("{0:0}", arrNo.ToString());
			obikiyoseStock[i] = this.GetComponentFromChildren<SimplePolygon>(name);
			obikiyoseStock[i].visible = true;
			obikiyoseStock[i].DirtyFlag = true;
		}

		obikiyoseNokoriJikan = this.GetComponentFromChildren<TextMesh>("ObikiyoseNokoriJikan");
		obikiyoseStockNum = this.GetComponentFromChildren<TextMesh>("ObikiyoseStockNum");

		currentTab = ReizoukoTab.Param;

		tounyuuLoader = new ResourceLoader<GameObject>();
		isParamActive = false;

		userData = AppHelper.GetUserData();

		texLoader = new ResourceLoader<Texture>();

		frameComponent = GameObject.Find("ListFrameParent").GetComponent<ListFrameComponent>();

		// Only one host scene is stored: ikuseiScene when its root exists, otherwise mapScene.
		// Later code chooses between them by null checks or by IsReizoukoFromObentou.
		var ikuseiObj = GameObject.Find("IkuseiSceneRoot(Clone)");
		if (ikuseiObj != null)
		{
			ikuseiScene = ikuseiObj.GetComponent<IkuseiScene>();
		}
		else
		{
			var mapObj = GameObject.Find("MapSceneRoot(Clone)");
			mapScene = mapObj.GetComponent<MapScene>();
		}
		buttonBg = this.GetComponentFromChildren<SimplePolygon>("ButtonBg");
		buttonBg.visible = true;
		buttonBg.DirtyFlag = true;

		ajiSprites = this.GetComponentFromChildren<AjiSpritesCode>("AjiSpriteParent");
		ajiSprites.SetVisibleAll(false);
		ajiSprites.gameObject.SetActive(false);
		
		// tsukuru, obentou, downKirikae and obikiyose start hidden; setVisible(true) in onUpdate
		// shows them with the other parts. The TextureSourceTop values set here are the same idle
		// values that buttonPressReset restores every frame.
		tsukuruButton = this.GetComponentFromChildren<SimplePolygon>("TsukuruButton");
		tsukuruButton.TextureSourceTop = 864;
		tsukuruButton.visible = false;
		tsukuruButton.DirtyFlag = true;

		obentouButton = this.GetComponentFromChildren<SimplePolygon>("ObentouButton");
		obentouButton.TextureSourceTop = 864;
		obentouButton.visible = false;
		obentouButton.DirtyFlag = true;

		downKirikaeButton = this.GetComponentFromChildren<SimplePolygon>("DownKirikaeButton");
		downKirikaeButton.TextureSourceTop = 796;
		downKirikaeButton.visible = false;
		downKirikaeButton.DirtyFlag = true;

		obikiyoseButton = this.GetComponentFromChildren<SimplePolygon>("ObikiyoseButton");
		obikiyoseButton.TextureSourceTop = 864;
		obikiyoseButton.visible = false;
		obikiyoseButton.DirtyFlag = true;
		
		endButton = this.GetComponentFromChildren<SimplePolygon>("EndButton");
		endButton.TextureSourceTop = 632;
		endButton.DirtyFlag = true;

		ageruButton = this.GetComponentFromChildren<SimplePolygon>("ToridasuButton");
		ageruButton.TextureSourceTop = 864;
		ageruButton.DirtyFlag = true;

		narabekaeButton = this.GetComponentFromChildren<SimplePolygon>("NarabekaeButton");
		narabekaeButton.TextureSourceTop = 500;
		narabekaeButton.DirtyFlag = true;
		narabekaeJougeButton = this.GetComponentFromChildren<SimplePolygon>("NarabekaeJougeButton");
		narabekaeJougeButton.TextureSourceLeft = 964;
		narabekaeJougeButton.TextureSourceTop = 500;
		narabekaeJougeButton.DirtyFlag = true;
		frame = this.GetComponentFromChildren<SimplePolygon>("ListFrame");

		defaultTab = GameObject.Find("DownPartsDefault");
		paramTab = GameObject.Find("DownPartsParam");
		namekoTab = GameObject.Find("DownPartsNameko");

		ryouriName = this.GetComponentFromChildren<TextMesh>("RyouriName");
		// Clears the name label until an entry is selected.
		setFoodName(string.Empty);

		paramCover = this.GetComponentFromChildren<SimplePolygon>("ParamCover");

		listDownFrameParam = this.GetComponentFromChildren<SimplePolygon2>("ListDownFrameParam");
		listDownFrameDefault = this.GetComponentFromChildren<SimplePolygon2>("ListDownFrameDefault");
		listDownFrameNameko = this.GetComponentFromChildren<SimplePolygon2>("ListDownFrameNameko");
		listBg = this.GetComponentFromChildren<SimplePolygon>("ListBg");
		ryouriIconSprite = this.GetComponentFromChildren<MySprite>("RyouriIconSprite");

		obentouKasan = this.GetComponentFromChildren<SimplePolygon>("ReizoukoKasan");		
		obentouGenzan = this.GetComponentFromChildren<SimplePolygon>("ReizoukoGensan");		
		obentouNum = this.GetComponentFromChildren<TextMesh>("ObentouNum");
		obentouHakenTimeBg = this.GetComponentFromChildren<SimplePolygon3>("OsanpoJikanBg");
		obentouNumBg = this.GetComponentFromChildren<SimplePolygon3>("ObentouNumBg");



		// Star sprites Hoshi1 to Hoshi5, used by setHaramochiHoshiNum.
		haramochiHoshi = new SimplePolygon[5];
		expText = this.GetComponentFromChildren<TextMesh>("Exp");
		for (int i = 0; i < 5; ++i)
		{
			int arrNo = i+1;
			haramochiHoshi[i] = this.GetComponentFromChildren<SimplePolygon>("Hoshi" + arrNo.ToString());
		}

		// Five star groups, NamekoHoshiParent01 to NamekoHoshiParent05, one per nameko slot in
		// setNamekoDataDownParts.
		namekoHoshi = new HoshiCode[5];
		for (int i = 0; i < 5; ++i)
		{
			int arrNo = i+1;
			string name = "NamekoHoshiParent" + string.Format("{0:00}", arrNo);
			namekoHoshi[i] = this.GetComponentFromChildren<HoshiCode>(name);
		}



		m_plateParent = GameObject.Find("PlateParent");
		plateParentComponent = m_plateParent.GetComponent<ReizoukoPlateParent>();

		paramCover.visible = false;
		paramCover.DirtyFlag = true;

		// Callbacks registered under "ReizoukoAll" react when onUpdate calls MouseProcess with
		// that name; the check on arg1 returns early for any other channel. Plate callbacks use
		// "ReizoukoPlateSel" instead.
		endButton.AddOnMouseDownCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			isEndStart = true;
			isEndTouch = true;
			onEndButtonDown();
			return true;
		});

		// The end button's hold and up actions are shared with the back key in onUpdate through
		// onEndButtonButton and onEndButtonUp.
		endButton.AddOnMouseButtonCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(isEndStart == false){
				return true;
			}
			onEndButtonButton();
			return true;
		});

		endButton.AddOnMouseUpCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(isEndStart == false){
				return true;
			}
			onEndButtonUp();
			return true;
		});

		// A press is refused when the entry's ObentouNum already equals its num, or when the
		// summed time from CalcHakenSecond has reached MapScene.hakenSecondMax. The hold and up
		// callbacks repeat both checks, so a release does nothing once either limit is met.
		obentouKasan.AddOnMouseDownCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(!isCanObentouKasan()){
				return true;
			}

			//時間が36000以上の時は無効
			if(MapScene.hakenSecondMax <= ReizoukoList.CalcHakenSecond(this.plateParentComponent.FoodList)){
				return true;
			}
			isObentouKasanStart = true;
			isObentouKasanTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});

		obentouKasan.AddOnMouseButtonCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(isObentouKasanStart == false){
				return true;
			}
			if(!isCanObentouKasan()){
				return true;
			}
			if(MapScene.hakenSecondMax <= ReizoukoList.CalcHakenSecond(this.plateParentComponent.FoodList)){
				return true;
			}
			isObentouKasanTouch = true;
			// Pressed texture. onUpdate resets it to 0 in every Update frame before input is
			// polled, so it lasts only while the button is held.
			obentouKasan.TextureSourceTop = 80;
			return true;
		});

		obentouKasan.AddOnMouseUpCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(isObentouKasanStart == false){
				return true;
			}
			if(!isCanObentouKasan()){
				return true;
			}
			if(MapScene.hakenSecondMax <= ReizoukoList.CalcHakenSecond(this.plateParentComponent.FoodList)){
				return true;
			}



			// num is the entry's total and ObentouNum is the portion set aside; the increment
			// happens only while ObentouNum < num. For example, with num 3 and ObentouNum 2, the
			// press makes ObentouNum 3, grays out this button, and the plate then shows 0 left and
			// 3 set aside.
			int foodOriginNum = plateParentComponent.FoodList[plateParentComponent.GetSelectedFoodListNo()].num;
			int foodNum = plateParentComponent.FoodList[plateParentComponent.GetSelectedFoodListNo()].ObentouNum;
			if(foodNum < foodOriginNum){
				// After an increment there is at least one to remove, so the decrease button is
				// enabled.
				obentouGenzan.SetGrayOut(false);
				plateParentComponent.FoodList[plateParentComponent.GetSelectedFoodListNo()].ObentouNum++;
				foodNum = plateParentComponent.FoodList[plateParentComponent.GetSelectedFoodListNo()].ObentouNum;
				obentouNum.text = plateParentComponent.FoodList[plateParentComponent.GetSelectedFoodListNo()].ObentouNum.ToString();
				if(foodNum >= foodOriginNum){
					obentouKasan.SetGrayOut(true);
				}
				// The increment can push the total to the maximum even when more items remain, so
				// the add button is grayed out on either limit.
				if(MapScene.hakenSecondMax <= ReizoukoList.CalcHakenSecond(this.plateParentComponent.FoodList)){
					obentouKasan.SetGrayOut(true);
				}
				if(systemScene.IsReizoukoFromObentou){
					if(plateParentComponent.GetSelectedPlateNo() >= 0){
						plateParentComponent.PlateComponent[plateParentComponent.GetSelectedPlateNo()].setItemNum(foodOriginNum - foodNum, foodNum);
						plateParentComponent.PlateComponent[plateParentComponent.GetSelectedPlateNo()].SetObentouMarkVisible(true);
					}
				}
				// Refreshes the time label from the new totals.
				applyObentou();
			}
			return true;
		});

		// Refused when the entry's ObentouNum is already 0.
		obentouGenzan.AddOnMouseDownCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(!isCanObentouGenzan()){
				return true;
			}
			isObentouGenzanStart = true;
			isObentouGenzanTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});

		obentouGenzan.AddOnMouseButtonCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(isObentouGenzanStart == false){
				return true;
			}
			if(!isCanObentouGenzan()){
				return true;
			}
			obentouGenzan.TextureSourceTop = 80;
			isObentouGenzanTouch = true;
			return true;
		});

		obentouGenzan.AddOnMouseUpCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(isObentouGenzanStart == false){
				return true;
			}
			if(!isCanObentouGenzan()){
				return true;
			}
			// Mirror of the add path: decrement while above 0, gray out at 0, update the plate
			// counts, and hide the plate's mark when nothing is set aside. For example, ObentouNum
			// 1 becomes 0, the decrease button is grayed out and the mark is hidden.
			int foodNum = plateParentComponent.FoodList[plateParentComponent.GetSelectedFoodListNo()].ObentouNum;
			if(foodNum > 0){
				obentouKasan.SetGrayOut(false);
				plateParentComponent.FoodList[plateParentComponent.GetSelectedFoodListNo()].ObentouNum--;
				foodNum = plateParentComponent.FoodList[plateParentComponent.GetSelectedFoodListNo()].ObentouNum;
				obentouNum.text = plateParentComponent.FoodList[plateParentComponent.GetSelectedFoodListNo()].ObentouNum.ToString();
				if(foodNum <= 0){
					obentouGenzan.SetGrayOut(true);
				}
				if(systemScene.IsReizoukoFromObentou){
					int foodOriginNum = plateParentComponent.FoodList[plateParentComponent.GetSelectedFoodListNo()].num;
					if(plateParentComponent.GetSelectedPlateNo() >= 0){
						plateParentComponent.PlateComponent[plateParentComponent.GetSelectedPlateNo()].setItemNum(foodOriginNum - foodNum, foodNum);
						if(foodNum <= 0)
						{
							plateParentComponent.PlateComponent[plateParentComponent.GetSelectedPlateNo()].SetObentouMarkVisible(false);
						}
					}
				}
				applyObentou();
			}
			// Runs whether or not a decrement happened, and re-enables add once the total is back
			// under the maximum.
			if(MapScene.hakenSecondMax > ReizoukoList.CalcHakenSecond(this.plateParentComponent.FoodList)){
				obentouKasan.SetGrayOut(false);
			}
			return true;
		});

		// Taking out needs a selected entry, a non-zero count, and userData.HakenState equal to
		// Taiki; each of the three callbacks checks all three conditions.
		ageruButton.AddOnMouseDownCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(CurrentFoodData == null){
				return true;
			}
			if(currentFoodNum == 0){
				return true;
			}
			if(userData.HakenState != UserData.EnumHakenState.Taiki){
				return true;
			}
			isToridasuStart = true;
			isToridasuTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});

		ageruButton.AddOnMouseButtonCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(CurrentFoodData == null){
				return true;
			}
			if(currentFoodNum == 0){
				return true;
			}
			if(userData.HakenState != UserData.EnumHakenState.Taiki){
				return true;
			}

			if(isToridasuStart == false){
				return true;
			}
			ageruButton.TextureSourceTop = 944;
			ageruButton.DirtyFlag = true;
			isToridasuTouch = true;
			return true;
		});

		ageruButton.AddOnMouseUpCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(CurrentFoodData == null){
				return true;
			}
			if(currentFoodNum == 0){
				return true;
			}
			if(userData.HakenState != UserData.EnumHakenState.Taiki){
				return true;
			}
			if(isToridasuStart == false){
				return true;
			}
			// Saves the scroll position and sort settings into userData before this component is
			// destroyed below.
			scanScrollParam();

			if(ikuseiScene != null){
				ikuseiScene.SetActive(true);
			}
			ageruButton.DirtyFlag = true;
			print("toridasu");
			string id = string.Empty;
			// The id is read from CurrentFoodData before DestroySafety runs. All the taking-out
			// work is skipped when there is no ikuseiScene.
			id = CurrentFoodData.Id;
			currentSelFoodIndex = 0;
			if(ikuseiScene != null){
				ikuseiScene.ToridasuAnimLoading(id, Category.Ryouri);
				this.DestroySafety();
				ikuseiScene.ToridasuReizouko(CurrentFoodData);
			}
			return true;
		});

		tsukuruButton.AddOnMouseDownCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(CurrentFoodData == null){
				return true;
			}
			isTsukuruStart = true;
			isTsukuruTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});

		tsukuruButton.AddOnMouseButtonCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(CurrentFoodData == null){
				return true;
			}
			if(isTsukuruStart == false){
				return true;
			}
			tsukuruButton.TextureSourceTop = 944;
			tsukuruButton.DirtyFlag = true;
			isTsukuruTouch = true;
			return true;
		});

		tsukuruButton.AddOnMouseUpCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(CurrentFoodData == null){
				return true;
			}
			if(isTsukuruStart == false){
				return true;
			}
			// Marks the recipe of the selected FoodList entry as checked, indexed by that entry's
			// arrId, before the Tounyuu screen opens.
			userData.FoodZukanListProp[plateParentComponent.FoodList[plateParentComponent.GetSelectedFoodListNo()].arrId].IsCheckedRecipe = true;
			startLoadingTounyuu();
			return true;
		});

		obentouButton.AddOnMouseDownCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(CurrentFoodData == null){
				return true;
			}
			// In obentou mode the button works even when currentFoodNum is 0; in the other mode a
			// zero count blocks it.
			if(!systemScene.IsReizoukoFromObentou && currentFoodNum == 0){
				return true;
			}
			isObentouStart = true;
			isObentouTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});

		obentouButton.AddOnMouseButtonCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(CurrentFoodData == null){
				return true;
			}
			if(isObentouStart == false){
				return true;
			}
			if(!systemScene.IsReizoukoFromObentou && currentFoodNum == 0){
				return true;
			}
			obentouButton.TextureSourceTop = 944;
			obentouButton.DirtyFlag = true;
			isObentouTouch = true;
			return true;
		});

		obentouButton.AddOnMouseUpCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(CurrentFoodData == null){
				return true;
			}
			if(isObentouStart == false){
				return true;
			}
			if(!systemScene.IsReizoukoFromObentou && currentFoodNum == 0){
				return true;
			}
			// Returns to the map. end() passes plateParentComponent.FoodList to
			// mapScene.CloseReizouko because CurrentFoodData is non-null here.
			if(mapScene != null)
			{
				mapScene.SetActive(true);
				mapScene.SetTutorial();
				this.end();
				this.state = State.None;
			}
			return true;
		});

		// Needs a selected entry, since both panels read CurrentFoodData.
		downKirikaeButton.AddOnMouseDownCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(CurrentFoodData == null){
				return true;
			}
			isDownKirikaeStart = true;
			isDownKirikaeTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});

		downKirikaeButton.AddOnMouseButtonCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(CurrentFoodData == null){
				return true;
			}
			if(isDownKirikaeStart == false){
				return true;
			}
			downKirikaeButton.TextureSourceTop = 860;
			downKirikaeButton.DirtyFlag = true;
			isDownKirikaeTouch = true;
			return true;
		});

		downKirikaeButton.AddOnMouseUpCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(CurrentFoodData == null){
				return true;
			}
			if(isDownKirikaeStart == false){
				return true;
			}
			// Toggles between the two panels and refills the one being shown.
			switch(currentTab){
			case ReizoukoTab.Nameko:
				setTab(ReizoukoTab.Param);
				setParamDataDownParts();
				break;
			case ReizoukoTab.Param:
				setTab(ReizoukoTab.Nameko);
				setNamekoDataDownParts(currentFoodNum);
				break;
			default:break;
			}
			return true;
		});

		obikiyoseButton.AddOnMouseDownCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(CurrentFoodData == null){
				return true;
			}
			if(!systemScene.IsReizoukoFromObentou && currentFoodNum == 0){
				return true;
			}
			isObikiyoseStart = true;
			isObikiyoseTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});

		obikiyoseButton.AddOnMouseButtonCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(CurrentFoodData == null){
				return true;
			}
			if(!systemScene.IsReizoukoFromObentou && currentFoodNum == 0){
				return true;
			}
			if(isObikiyoseStart == false){
				return true;
			}
			obikiyoseButton.TextureSourceTop = 944;
			obikiyoseButton.DirtyFlag = true;
			isObikiyoseTouch = true;
			return true;
		});

		obikiyoseButton.AddOnMouseUpCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(CurrentFoodData == null){
				return true;
			}
			if(!systemScene.IsReizoukoFromObentou && currentFoodNum == 0){
				return true;
			}
			if(isObikiyoseStart == false){
				return true;
			}
			// A result of 2 or 1 from GetIsCanObikiyose shows one of two refusal messages; any
			// other value leads to a confirmation. While a dialog is open the state is None, so
			// onUpdate ignores input.
			if(userData.GetIsCanObikiyose() == 2){
				var dataList = systemScene.DialogMsgDataListProp;
				MesWin07Component.AddText(dataList.getData("gamen01_005").Msg);
				this.state = State.None;
				MesWin07Component.OpenOkDialog(this, delegate(){
					this.state = State.Update;
				},false,MesWin07Component.DialogType.None,false,false);
			}
			else if(userData.GetIsCanObikiyose() == 1){
				var dataList = systemScene.DialogMsgDataListProp;
				MesWin07Component.AddText(dataList.getData("gamen01_007").Msg);
				this.state = State.None;
				MesWin07Component.OpenOkDialog(this, delegate(){
					this.state = State.Update;
				},false,MesWin07Component.DialogType.None,false,false);
			}
			else{
				var dataList = systemScene.DialogMsgDataListProp;
				string msg = dataList.getData("gamen01_009").Msg;
				// The {name} placeholder in the message is replaced with the selected food's name.
				msg = msg.Replace("{name}",CurrentFoodData.Name);
				MesWin07Component.AddText(msg);
				this.state = State.None;
				MesWin07Component.OpenYesNoDialog(SystemScene.ForCoroutineObj, delegate(MesWin07Component.MesWin07Result obj)
				{
					// On Yes, the obikiyose screen starts loading, one of this food is removed
					// from userData with addFood(No, -1), and MemberHenkouFlg is set. The state is
					// not returned to Update here; startLoadingObikiyose sets it instead.
					if(obj == MesWin07Component.MesWin07Result.Yes)
					{
						startLoadingObikiyose();
						userData.addFood(CurrentFoodData.No,-1);
						systemScene.MemberHenkouFlg = true;
					}
					else
					{
						this.state = State.Update;
					}
				}, MesWin07Component.DialogType.None, false);
			}
			return true;
		});

		narabekaeButton.AddOnMouseDownCallback("ReizoukoAll", (arg1,arg2) => {
			isNarabekaeStart = true;
			isNarabekaeTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});

		narabekaeButton.AddOnMouseButtonCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(isNarabekaeStart == false){
				return true;
			}
			isNarabekaeTouch = true;
			// The pressed texture row depends on the current sortType, one row per cycled value.
			switch(sortType){
			case EnumSortType.Default:	narabekaeButton.TextureSourceTop = 564;break;
			case EnumSortType.Haramochi:	narabekaeButton.TextureSourceTop = 692;break;
			case EnumSortType.Exp:	narabekaeButton.TextureSourceTop = 820;break;
			case EnumSortType.Num:	narabekaeButton.TextureSourceTop = 948;break;
			default:break;
			}
			narabekaeButton.DirtyFlag = true;
			return true;
		});

		narabekaeButton.AddOnMouseUpCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(isNarabekaeStart == false){
				return true;
			}
			// Cycles the sort Default(0) → Haramochi(1) → Exp(2) → Num(3) → Default; from Num the
			// else branch wraps around before Max. The list is then resorted in the current
			// direction and the cells are realigned.
			if(sortType < EnumSortType.Num){
				sortType = sortType + 1;
			}
			else{
				sortType = EnumSortType.Default;
			}
			plateParentComponent.Sort(sortType,isShoujun);
			plateParentComponent.adjustCellDefault();
			// Clears Start here, so a second release needs a new press.
			isNarabekaeStart = false;
			return true;
		});
		
		narabekaeJougeButton.AddOnMouseDownCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			isJougeStart = true;
			isJougeTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});

		narabekaeJougeButton.AddOnMouseButtonCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(isJougeStart == false){
				return true;
			}
			// The texture column shows the current direction; the pressed row is used while held
			// and the idle row on release.
			if(isShoujun){
				narabekaeJougeButton.TextureSourceLeft = 1014;
				narabekaeJougeButton.TextureSourceTop = 550;
			}
			else{
				narabekaeJougeButton.TextureSourceLeft = 964;
				narabekaeJougeButton.TextureSourceTop = 550;
			}
			narabekaeJougeButton.DirtyFlag = true;
			isJougeTouch = true;
			return true;
		});

		narabekaeJougeButton.AddOnMouseUpCallback("ReizoukoAll", (arg1,arg2) => {
			if(arg1.CompareTo("ReizoukoAll") != 0){
				return true;
			}
			if(isJougeStart == false){
				return true;
			}
			if(isShoujun){
				narabekaeJougeButton.TextureSourceLeft = 1014;
				narabekaeJougeButton.TextureSourceTop = 500;
			}
			else{
				narabekaeJougeButton.TextureSourceLeft = 964;
				narabekaeJougeButton.TextureSourceTop = 500;
			}
			narabekaeJougeButton.DirtyFlag = true;
			// The direction flips only on release; the sort type is kept and the list is resorted.
			isShoujun = !isShoujun;
			plateParentComponent.Sort(sortType, isShoujun);
			plateParentComponent.adjustCellDefault();
			return true;
		});

		m_collision = this.GetComponentFromChildren<SimplePolygon>("ListCollision");

		// Forwards scroll input from the list collision area to the plates; only the "ReizoukoAll"
		// channel is handled.
		m_collision.AddMouseCallback((ket, str) => {
			if(str.CompareTo("ReizoukoAll") != 0){
				return;
			}
			plateParentComponent.ScrollMove(ket);
		});

		// Idle until onUpdate sees that both the plates and the material are loaded.
		state = State.WaitPlateLoading;
	}

	/// <summary>
	/// Sets up the hidden, mode-specific layout and starts loading the material for the list parts.
	/// The material is applied to these parts when loading finishes, and to the plates later in
	/// onUpdate.
	/// </summary>
	protected override void onStart()
	{
		base.onStart();
		gamenMatLoader = new ResourceLoader<Material>();

		string matPath = string.Empty;
		// Japanese and English each have their own material asset.
		if(LanguageChecker.IsJapanese){
			matPath = "ja/Images/gamen/Materials/gamen_02_02_ja";
		}
		else{
			matPath = "en/Images/gamen/Materials/gamen_02_02_en";
		}

		// Everything stays hidden until WaitPlateLoading completes.
		this.setVisible(false);
		this.setTab(ReizoukoTab.Param);
		this.setButtonState(systemScene.IsReizoukoFromObentou);
		gamenMatLoader.StartLoading(this, matPath, (arg) => {
			Material mat = gamenMatLoader.Resource;
			listBg.SetMaterial(mat);
			listDownFrameParam.SetMaterial(mat);
			endButton.SetMaterial(mat);
			ageruButton.SetMaterial(mat);
			tsukuruButton.SetMaterial(mat);
			downKirikaeButton.SetMaterial(mat);
			obikiyoseButton.SetMaterial(mat);
			narabekaeButton.SetMaterial(mat);
			narabekaeJougeButton.SetMaterial(mat);
			paramCover.SetMaterial(mat);
			frame.SetMaterial(mat);
			frameComponent.SetMaterial(mat);
			listDownFrameDefault.SetMaterial(mat);
			listDownFrameNameko.SetMaterial(mat);
			listDownFrameParam.SetMaterial(mat);
			obentouButton.SetMaterial(mat);
			obentouHakenTimeBg.SetMaterial(mat);
			obentouNumBg.SetMaterial(mat);
		}, false);
		// In obentou mode, obentouButton starts grayed out and the obikiyose stock icons and timer
		// are hidden. In the other mode, the toridasu, obikiyose and tsukuru buttons start grayed
		// out until setGrayOutButtons runs on a selection.
		if(systemScene.IsReizoukoFromObentou){
			obentouButton.SetGrayOut(true);
			for(int i = 0;i < 3;i ++){
				obikiyoseStock[i].gameObject.SetActive(false);
			}
			obikiyoseNokoriJikan.gameObject.SetActive(false);
		}
		else{
			ageruButton.SetGrayOut(true);
			obikiyoseButton.SetGrayOut(true);
			tsukuruButton.SetGrayOut(true);
			for(int i = 0;i < 3;i ++){
				obikiyoseStock[i].gameObject.SetActive(true);
			}
			obikiyoseNokoriJikan.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Each frame first restores the idle button textures and refreshes the obikiyose display, then
	/// acts on the state.
	/// </summary>
	protected override void onUpdate()
	{
		base.onUpdate();

		// Must run before MouseProcess, so that a pressed texture set by a hold callback later in
		// the same frame wins.
		buttonPressReset();

		setObikiyoseDisp();
		switch(state)
		{
		case State.Loading:
			break;

		// Both the plates and the material must be ready. begin() then sets the state to Update,
		// or to None if a tutorial opens, so this branch runs once.
		case State.WaitPlateLoading:
			if(plateParentComponent.IsLoaded == false)
			{
				break;
			}
			if(gamenMatLoader.IsDone == false)
			{
				break;
			}
			plateParentComponent.SetMaterial(gamenMatLoader.Resource);
			this.begin();
			this.setVisible(true);
			plateParentComponent.SetPlateCursorActive(true);
			break;

		case State.Update:
		{
			// The back key drives the same three end-button steps as touching endButton.
			onBackKeyDown(() => {
				onEndButtonDown();
			});
			onBackKeyButton(() => {
				onEndButtonButton();
			});
			onBackKeyUp(() => {
				onEndButtonUp();
			});

			
			// Resets the add and decrease textures and the touch flags before polling; callbacks
			// run inside MouseProcess set them again for anything still pressed.
			obentouKasan.TextureSourceTop = 0;
			obentouGenzan.TextureSourceTop = 0;
			plateParentComponent.IsTouch = false;

			isNarabekaeTouch = false;
			isJougeTouch = false;
			isToridasuTouch = false;
			isEndTouch = false;
			isObentouKasanTouch = false;
			isObentouGenzanTouch = false;
			// Plate selection is processed before the ReizoukoAll buttons.
			MouseProcess("ReizoukoPlateSel");
			MouseProcess("ReizoukoAll");
			
			obentouKasan.DirtyFlag = true;
			obentouGenzan.DirtyFlag = true;

			if(isNarabekaeTouch == false){
				isNarabekaeStart = false;
			}
			if(isJougeTouch == false){
				isJougeStart = false;
			}
			if(isToridasuTouch == false){
				isToridasuStart = false;
			}
			if(isEndTouch == false){
				isEndStart = false;
			}
			if(isObentouKasanTouch == false){
				isObentouKasanStart = false;
			}
			if(isObentouGenzanTouch == false){
				isObentouGenzanStart = false;
			}
			
			// A touch that ended this frame (touched last frame, not now) is reported to the
			// plates with Release.
			if(plateParentComponent.IsTouchPrev && !plateParentComponent.IsTouch){
				plateParentComponent.Release();
			}
			plateParentComponent.IsTouchPrev = plateParentComponent.IsTouch;
		}
			break;
		// Reached after Restart. It waits for the plates to reload, repositions them and resumes
		// input.
		case State.WaitPlateLoadingRestart:
			if(plateParentComponent.IsLoaded == false)
			{
				break;
			}
			plateParentComponent.SetPlatesPositionRestart();
			setVisible(true);
			state = State.Update;
			break;
		}
	}

	/// <summary>
	/// Hides this screen's active children and stops input while the Tounyuu prefab loads. The
	/// prefab's OnExit restores the children and calls Restart, which reloads the plates.
	/// </summary>
	private void startLoadingTounyuu()
	{
		StoreActiveChildren();
		SetActiveStoredChildren(false);
		State backupState = state;
		state = State.None;
		ResourceLoader<UnityEngine.Object> zukan = new ResourceLoader<UnityEngine.Object>();
		zukan.StartLoading(this, "common/Prefabs/Tounyuu", delegate(UnityEngine.Object arg)
		{
			GameObject obj = GameObject.Instantiate(zukan.Resource) as GameObject;
			obj.transform.parent = SystemScene.InstantiateObjects.transform;
			Tounyuu root = obj.GetComponent<Tounyuu>();
			root.CurrentFoodData = this.CurrentFoodData;
			root.OnExit = delegate(){
				root.DestroyThisOnLastUpdate();
				SetActiveStoredChildren(true);
				ReleaseStoredChildren();
				this.Restart();
			};
		},false);
	}

	/// <summary>
	/// Loads the obikiyose prefab and hands it the current food and this list. The state is set to
	/// LoadingObikiyose after the load starts, and to None once the prefab exists. OnExit refreshes
	/// the obikiyose gray-out and recomputes currentFoodNum from the plate at currentSelFoodIndex.
	/// </summary>
	private void startLoadingObikiyose()
	{
		obikiyoseLoader.StartLoading(this, "common/Prefabs/Obikiyose", delegate(GameObject arg)
		{
			GameObject obj = GameObject.Instantiate(arg) as GameObject;
			obj.transform.parent = SystemScene.InstantiateObjects.transform;
			this.obikiyose = obj.GetComponent<ObikiyoseCode>();
			this.obikiyose.CurrentFoodData = CurrentFoodData;
			this.obikiyose.ReizoukoListProp = this;
			this.obikiyose.OnExit = delegate(){
				if(userData.GetIsCanObikiyose() == 0){
					obikiyoseButton.SetGrayOut(false);
				}
				else{
					obikiyoseButton.SetGrayOut(true);
				}
				currentFoodNum = plateParentComponent.GetFoodNum(CurrentFoodData.No, plateParentComponent.PlateComponent[currentSelFoodIndex].FoodListNo);
			};
			this.state = State.None;
		},false);
		state = State.LoadingObikiyose;
	}

	/// <summary>
	/// Returns false and changes nothing if any checked part reference is null. Otherwise it shows
	/// or hides every part, marks each one dirty so it redraws, and returns true.
	/// </summary>
	public bool setVisible(bool b)
	{
		if(endButton == null)
		{
			return false;
		}
		if(listBg == null)
		{
			return false;
		}
		if(listDownFrameParam == null)
		{
			return false;
		}
		if(ageruButton == null)
		{
			return false;
		}
		if(tsukuruButton == null)
		{
			return false;
		}
		if(downKirikaeButton == null)
		{
			return false;
		}
		if(obikiyoseButton == null)
		{
			return false;
		}
		if(narabekaeButton == null)
		{
			return false;
		}
		if(narabekaeJougeButton == null)
		{
			return false;
		}
		if(ryouriIconSprite == null)
		{
			return false;
		}
		if(frameComponent == null)
		{
			return false;
		}
		if(listDownFrameDefault == null)
		{
			return false;
		}
		if(listDownFrameNameko == null)
		{
			return false;
		}
		if(listDownFrameParam == null)
		{
			return false;
		}
		if(frame == null)
		{
			return false;
		}
		if(obentouKasan == null)
		{
			return false;
		}
		if(obentouGenzan == null)
		{
			return false;
		}
		endButton.visible = b;
		listBg.visible = b;
		listDownFrameParam.visible = b;
		buttonBg.visible = b;
		ageruButton.visible = b;
		tsukuruButton.visible = b;
		obentouButton.visible = b;
		downKirikaeButton.visible = b;
		obikiyoseButton.visible = b;
		narabekaeButton.visible = b;
		narabekaeJougeButton.visible = b;
		ryouriIconSprite.SetVisible(b);
		listDownFrameDefault.visible = b;
		listDownFrameNameko.visible = b;
		listDownFrameParam.visible = b;
		frame.visible = b;
		obentouKasan.visible = b;
		obentouGenzan.visible = b;
		for(int i = 0;i < 3;i ++){
			obikiyoseStock[i].visible = b;
			obikiyoseStock[i].DirtyFlag = true;
		}
		// expText is a TextMesh, so it is toggled through its GameObject instead of a visible
		// flag.
		expText.gameObject.SetActive(b);
		endButton.DirtyFlag = true;
		listBg.DirtyFlag = true;
		listDownFrameParam.DirtyFlag = true;
		buttonBg.DirtyFlag = true;
		ageruButton.DirtyFlag = true;
		tsukuruButton.DirtyFlag = true;
		obentouButton.DirtyFlag = true;
		downKirikaeButton.DirtyFlag = true;
		obikiyoseButton.DirtyFlag = true;
		narabekaeButton.DirtyFlag = true;
		narabekaeJougeButton.DirtyFlag = true;
		listDownFrameDefault.DirtyFlag = true;
		listDownFrameNameko.DirtyFlag = true;
		listDownFrameParam.DirtyFlag = true;
		frame.DirtyFlag = true;
		obentouKasan.DirtyFlag = true;
		obentouGenzan.DirtyFlag = true;
		frameComponent.setVisible(b);
		return true;
	}

	/// <summary>
	/// Destroys the plates before this component.
	/// </summary>
	public void DestroySafety()
	{
		plateParentComponent.DestroySafety();
		destroySafety(this);
	}

	/// <summary>
	/// The sprite is indexed by the food number derived from the id.
	/// </summary>
	private void setFoodIcon(string id)
	{
		int foodNo = AppHelper.GetFoodNoFromId(id);
		ryouriIconSprite.SetSprite(foodNo);
	}

	private void setFoodName(string name)
	{
		ryouriName.text = name;
	}

	/// <summary>
	/// Registers a down and an up callback on each plate's collider under the "ReizoukoPlateSel"
	/// channel. n is copied on each iteration, so each closure keeps its own plate index.
	/// </summary>
	public void setCallback()
	{
		for(int i = 0;i < plateParentComponent.PlatesNum;i ++){
			int n = i;

			plateParentComponent.PlateComponent[n].Col.AddOnMouseDownCallback("ReizoukoPlateSel",(arg1,arg2) => {

				Vector3 kai = UserInput.MousePositionRay.origin;
				// Touches whose ray origin y is above 352 or below 16 are ignored, so presses
				// outside that band do not reach the plates.
				if(kai.y > 352f || kai.y < 16f)
				{
					return true;
				}
				if(arg1.CompareTo("ReizoukoPlateSel") != 0){
					return true;
				}
				// Plays the click only when nothing is selected or when the plate's food differs
				// from the one already selected.
				if(CurrentFoodData == null){
					SystemScene.aamc.PlayButtonClick();
				}
				else if(CurrentFoodData.Id.CompareTo(plateParentComponent.getRyouriData(n).Id) != 0){
					SystemScene.aamc.PlayButtonClick();
				}
				return true;
			});

			plateParentComponent.PlateComponent[n].Col.AddOnMouseUpCallback("ReizoukoPlateSel",(arg1,arg2) => {
				Vector3 kai = UserInput.MousePositionRay.origin;
				if(kai.y > 352f || kai.y < 16f)
				{
					return true;
				}
				// Selection needs plateParentComponent.IsClick to be true on release; SelectFood
				// returns false for a plate without food data.
				if(plateParentComponent.IsClick == false)
				{
					return true;
				}
				if(arg1.CompareTo("ReizoukoPlateSel") != 0){
					return true;
				}
				if(SelectFood(n) == false){
					return true;
				}
				print("sel!!! " + CurrentFoodData.Id);
				Debug.Log("140620_CurrentFoodNum = " + currentFoodNum);
				return true;
			});
		}
	}

	/// <summary>
	/// Shows the taste sprite group that onAwake deactivated.
	/// </summary>
	public void Setup()
	{
		this.ajiSprites.gameObject.SetActive(true);
	}



	/// <summary>
	/// Fills the Param panel from CurrentFoodData, which must be non-null.
	/// </summary>
	private void setParamDataDownParts()
	{
		ryouriIconSprite.gameObject.SetActive(true);
		this.setFoodIcon(CurrentFoodData.Id);
		this.setFoodName(CurrentFoodData.Name);
		this.setHaramochiHoshiNum(CurrentFoodData.Haramochi);
		expText.text = this.CurrentFoodData.Exp.ToString();
		applyAjiSprite();
	}

	/// <summary>
	/// Fills five nameko slots. A slot whose id has no data shows 0 stars and an empty name;
	/// otherwise the stars come from that slot's probability through
	/// GetHoshiNumFromNamekoKakuritsu.
	/// </summary>
	private void setNamekoDataDownParts(int n)
	{
		setFoodName(this.CurrentFoodData.Name);
		NamekoDataList nDList = systemScene.NamekoDataListProp;
		for(int i = 0;i < 5;i ++)
		{
			NamekoData nData = null;
			nData = nDList.getData(this.CurrentFoodData.NamekoId[i]);
			if(nData == null){
				namekoHoshi[i].SetHoshiNum(0);
				namekoNames[i].text = string.Empty;
			}
			else{
				int hoshiNum = AppHelper.GetHoshiNumFromNamekoKakuritsu(this.CurrentFoodData.NamekoKakuritsu[i]);
				namekoHoshi[i].SetHoshiNum(hoshiNum);
				string msg = nData.Name;
				if(msg != null)
				{
					namekoNames[i].text = msg;
				}
				else
				{
					namekoNames[i].text = string.Empty;
				}
			}
		}
	}

	/// <summary>
	/// In obentou mode this enables obentouButton. In the other mode tsukuru is enabled, and a zero
	/// count grays out toridasu and obikiyose. Otherwise toridasu is enabled only in the Taiki
	/// state (left unchanged in any other state), and obikiyose only when GetIsCanObikiyose() is 0.
	/// </summary>
	private void setGrayOutButtons()
	{
		if(systemScene.IsReizoukoFromObentou){
			if(!systemScene.IsReizoukoFromObentou && currentFoodNum == 0){
				obentouButton.SetGrayOut(true);
			}
			else{
				obentouButton.SetGrayOut(false);
			}
		}
		else{
			tsukuruButton.SetGrayOut(false);
			if(!systemScene.IsReizoukoFromObentou && currentFoodNum == 0){
				ageruButton.SetGrayOut(true);
				obikiyoseButton.SetGrayOut(true);
			}
			else{
				if(userData.HakenState == UserData.EnumHakenState.Taiki){
					ageruButton.SetGrayOut(false);
				}
				if(userData.GetIsCanObikiyose() == 0){
					obikiyoseButton.SetGrayOut(false);
				}
				else{
					obikiyoseButton.SetGrayOut(true);
				}
			}
		}
	}

	/// <summary>
	/// Hides all taste sprites, then shows one for each flag set on the food, so several can be
	/// visible at once.
	/// </summary>
	private void applyAjiSprite()
	{
		ajiSprites.SetVisibleAll(false);
		if(CurrentFoodData.Creamy)
		{
			ajiSprites.setVisible(AjiSpritesCode.Aji.Creamy, true);
		}
		if(CurrentFoodData.Fresh)
		{
			ajiSprites.setVisible(AjiSpritesCode.Aji.Fresh, true);
		}
		if(CurrentFoodData.Sweet)
		{
			ajiSprites.setVisible(AjiSpritesCode.Aji.Sweet, true);
		}
		if(CurrentFoodData.Spicy)
		{
			ajiSprites.setVisible(AjiSpritesCode.Aji.Spicy, true);
		}
		if(CurrentFoodData.Stamina)
		{
			ajiSprites.setVisible(AjiSpritesCode.Aji.Stamina, true);
		}
		if(CurrentFoodData.Healthy)
		{
			ajiSprites.setVisible(AjiSpritesCode.Aji.Healthy, true);
		}
		if(CurrentFoodData.Soboku)
		{
			ajiSprites.setVisible(AjiSpritesCode.Aji.Soboku, true);
		}
		if(CurrentFoodData.Junk)
		{
			ajiSprites.setVisible(AjiSpritesCode.Aji.Junk, true);
		}
	}

	/// <summary>
	/// Shows the first n stars and hides the rest; for n = 3, stars 0 to 2 show and stars 3 and 4
	/// hide. Values outside 0 to 5 leave the stars unchanged.
	/// </summary>
	private void setHaramochiHoshiNum(int n)
	{
		if(n < 0 || n > 5)
		{
			return;
		}
		if(haramochiHoshi == null)
		{
			return;
		}
		for(int i = 0;i < 5;i ++)
		{
			if(i <= n-1)
			{
				haramochiHoshi[i].visible = true;
			}
			else
			{
				haramochiHoshi[i].visible = false;
			}
			haramochiHoshi[i].DirtyFlag = true;
		}
	}

	/// <summary>
	/// Restores the idle texture of each button every frame. The narabekae row follows sortType and
	/// the jouge column follows isShoujun.
	/// </summary>
	private void buttonPressReset()
	{
		endButton.TextureSourceTop = 632;
		endButton.DirtyFlag = true;
		ageruButton.TextureSourceTop = 864;
		ageruButton.DirtyFlag = true;
		tsukuruButton.TextureSourceTop = 864;
		tsukuruButton.DirtyFlag = true;
		downKirikaeButton.TextureSourceTop = 796;
		downKirikaeButton.DirtyFlag = true;
		obikiyoseButton.TextureSourceTop = 864;
		obikiyoseButton.DirtyFlag = true;
		switch(sortType){
		case EnumSortType.Default:	narabekaeButton.TextureSourceTop = 500;break;
		case EnumSortType.Haramochi:	narabekaeButton.TextureSourceTop = 628;break;
		case EnumSortType.Exp:	narabekaeButton.TextureSourceTop = 756;break;
		case EnumSortType.Num:	narabekaeButton.TextureSourceTop = 884;break;
		default:break;
		}
		narabekaeButton.DirtyFlag = true;
		if(isShoujun){
			narabekaeJougeButton.TextureSourceLeft = 1014;
			narabekaeJougeButton.TextureSourceTop = 500;
		}
		else{
			narabekaeJougeButton.TextureSourceLeft = 964;
			narabekaeJougeButton.TextureSourceTop = 500;
		}
		narabekaeJougeButton.DirtyFlag = true;
	}

	/// <summary>
	/// Fades the main parts in; when the end button's fade completes, ikuseiScene is deactivated.
	/// </summary>
	private void FadeIn()
	{
		endButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount(), delegate(){
			if(ikuseiScene != null){
				ikuseiScene.SetActive(false);
			}
		});
		ageruButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		tsukuruButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		obikiyoseButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		narabekaeButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		listBg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		listDownFrameParam.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		narabekaeJougeButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		frameComponent.FadeIn();
	}

	/// <summary>
	/// Fades the parts out. When the end button's fade completes, this screen is destroyed, unused
	/// assets are unloaded and the list is closed in ikuseiScene.
	/// </summary>
	private void FadeOut()
	{
		endButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), delegate(){
			this.DestroySafety();
			Resources.UnloadUnusedAssets();
			if(ikuseiScene != null){
				ikuseiScene.CloseReizouko();
			}
		});
		listBg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		narabekaeButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		narabekaeJougeButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		ryouriIconSprite.thisRenderer.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		ryouriName.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		ageruButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		tsukuruButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		obikiyoseButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		for(int i = 0;i < 5;i ++)
		{
			haramochiHoshi[i].StartAlphaFading(this,AnimationNumber.CreateFadingOutCount());
		}
		plateParentComponent.FadeOut();
		frameComponent.FadeOut();
	}

	/// <summary>
	/// Colliders are switched off while the state changes to Update and ikuseiScene is deactivated,
	/// then switched on again.
	/// </summary>
	private void begin()
	{
		setCollidorActive(false);
		this.state = State.Update;
		if(ikuseiScene != null){
			ikuseiScene.SetActive(false);
		}
		setCollidorActive(true);
		// Outside obentou mode, at most one tutorial opens: tuto_00000 first, then tuto_00003 if
		// quest 0 phase 1 is opened, then tuto_00001 if phase 3 is opened. While one is open the
		// state is None, and its close callback restores the saved Update state.
		if (!systemScene.IsReizoukoFromObentou)
		{
			State backupState = state;
			bool isTutorialOpen = systemScene.TutorialCodeProp.OpenTutorialDialog(this.userData, "tuto_00000", delegate() {
				state = backupState;
			}, false);
			if (!isTutorialOpen) {
				var opened = userData.QuestSaveDataProp[0].Phase[1].IsOpened();
				if(opened){
					isTutorialOpen = systemScene.TutorialCodeProp.OpenTutorialDialog(this.userData, "tuto_00003", delegate() {
						state = backupState;
					}, false);
				}
			}
			if (!isTutorialOpen) {
				var opened = userData.QuestSaveDataProp[0].Phase[3].IsOpened();
				if(opened){
					isTutorialOpen = systemScene.TutorialCodeProp.OpenTutorialDialog(this.userData, "tuto_00001", delegate() {
						state = backupState;
					}, false);
				}
			}
			if(isTutorialOpen){
				this.state = State.None;
			}
			paramCover.visible = false;
			paramCover.DirtyFlag = true;
		}
	}

	/// <summary>
	/// Tears down this screen and returns control to the host: ikuseiScene outside obentou mode,
	/// otherwise mapScene. mapScene gets plateParentComponent.FoodList only when an entry is
	/// selected, and null otherwise.
	/// </summary>
	private void end()
	{
		setCollidorActive(false);
		this.DestroySafety();
		Resources.UnloadUnusedAssets();
		if (!systemScene.IsReizoukoFromObentou)
		{
			ikuseiScene.CloseReizouko();
		}
		else
		{
			if(CurrentFoodData != null){
				mapScene.CloseReizouko(this.plateParentComponent.FoodList);
			}
			else{
				mapScene.CloseReizouko(null);
			}
		}
	}

	/// <summary>
	/// Switches mesh collision for the buttons and the list area; the obentou add and decrease
	/// buttons and the plates are not included.
	/// </summary>
	private void setCollidorActive(bool b)
	{
		endButton.IsMeshCollider = b;
		ageruButton.IsMeshCollider = b;
		tsukuruButton.IsMeshCollider = b;
		obikiyoseButton.IsMeshCollider = b;
		narabekaeButton.IsMeshCollider = b;
		narabekaeJougeButton.IsMeshCollider = b;
		m_collision.IsMeshCollider = b;
	}

	/// <summary>
	/// Activates one of the Param and Nameko panels and records it in currentTab; defaultTab is
	/// hidden in both cases.
	/// </summary>
	private void setTab(ReizoukoTab tab)
	{
		switch(tab)
		{
		case ReizoukoTab.Param:
			currentTab = ReizoukoTab.Param;
			namekoTab.SetActive(false);
			paramTab.SetActive(true);
			defaultTab.SetActive(false);
			break;
		case ReizoukoTab.Nameko:
			currentTab = ReizoukoTab.Nameko;
			namekoTab.SetActive(true);
			paramTab.SetActive(false);
			defaultTab.SetActive(false);
			break;
		default:break;
		}
	}

	/// <summary>
	/// Outside obentou mode, ikuseiScene comes back with SetIsTatehuda true unless HakenState is
	/// Taiki, and the scroll settings are saved after end(). In obentou mode CurrentFoodData is
	/// cleared first, so end() passes null to mapScene.
	/// </summary>
	private void onEndButtonUp()
	{
		if (!systemScene.IsReizoukoFromObentou)
		{
			ikuseiScene.SetActive(true);
			bool b = !(userData.HakenState == UserData.EnumHakenState.Taiki);
			ikuseiScene.SetIsTatehuda(b);
		}
		else
		{
			mapScene.SetActive(true);
			mapScene.SetTutorial();
		}

		if(!systemScene.IsReizoukoFromObentou){
			this.end();
			this.state = State.None;
			scanScrollParam();
		}
		else{
			CurrentFoodData = null;
			this.end();
			this.state = State.None;
		}
	}

	/// <summary>
	/// Sets the end button's pressed texture and marks the touch, so the end Start flag survives
	/// this frame.
	/// </summary>
	private void onEndButtonButton()
	{
		endButton.TextureSourceTop = 712;
		endButton.DirtyFlag = true;
		isEndTouch = true;
	}

	private void onEndButtonDown()
	{
		SystemScene.aamc.PlayButtonClick();
	}

	/// <summary>
	/// Copies the plate scroll values and sort settings into userData; sortType is stored as its
	/// int value.
	/// </summary>
	private void scanScrollParam()
	{
		Debug.Log("scanScrollParam startId : " + plateParentComponent.StartId);
		Debug.Log("scanScrollParam startPos : " + plateParentComponent.StartPos);
		Debug.Log("scanScrollParam move : " + plateParentComponent.Move);
		Debug.Log("scanScrollParam sortType : " + (int)sortType);
		Debug.Log("scanScrollParam isShoujun : " + isShoujun);
		userData.ScanReizoukoScrollParam(plateParentComponent.StartId, plateParentComponent.StartPos, plateParentComponent.Move, (int)sortType, isShoujun);
	}

	public void SetPlateActive()
	{
		this.plateParentComponent.SetPlateActive();
	}

	/// <summary>
	/// Reopens the list after a sub-screen closes. The plates restart, the state waits in
	/// WaitPlateLoadingRestart, and the buttons, tastes, count and lower panel are rebuilt for
	/// CurrentFoodData, which must be non-null.
	/// </summary>
	public void Restart()
	{
		plateParentComponent.Restart();
		state = State.WaitPlateLoadingRestart;
		setTab(currentTab);
		setButtonState(systemScene.IsReizoukoFromObentou);
		if(userData.GetIsCanObikiyose() == 0){
			obikiyoseButton.SetGrayOut(false);
		}
		else{
			obikiyoseButton.SetGrayOut(true);
		}
		applyAjiSprite();
		currentFoodNum = plateParentComponent.GetFoodNum(CurrentFoodData.No, plateParentComponent.PlateComponent[currentSelFoodIndex].FoodListNo);
		setGrayOutButtons();
		// If a cooking result is pending, a dialog with {name} and {num} filled in is shown and
		// the state is held at None. The saved state is WaitPlateLoadingRestart, so the plates
		// reappear only after the dialog, and any detail screen, is closed.
		if(systemScene.CookedFoodInfoProp.Num > 0)
		{
			State backupState = state;
			state = State.None;
			string msg = systemScene.DialogMsgDataListProp.getData("gamen01_008").Msg;
			string foodName = systemScene.FoodDataListProp.getData(systemScene.CookedFoodInfoProp.Fd.Id).Name;
			msg = msg.Replace("{name}", foodName);
			msg = msg.Replace("{num}", systemScene.CookedFoodInfoProp.Num.ToString());
			MesWin07Component.AddText(msg);
			MesWin07Component.OpenOkDialog(this, delegate() {
				// The detail screen is shown only if it has not yet been shown for that food.
				// Either way, the pending result is cleared by setting Fd to null and Num to 0.
				if(userData.FoodZukanListProp[systemScene.CookedFoodInfoProp.Fd.No].IsDispedShousai)
				{
					systemScene.CookedFoodInfoProp.Fd = null;
					systemScene.CookedFoodInfoProp.Num = 0;
					state = backupState;
				}
				else
				{
					ResourceLoader<UnityEngine.Object> loader = new ResourceLoader<UnityEngine.Object>();
					loader.StartLoading(SystemScene.ForCoroutineObj, "common/Prefabs/FoodZukanDetail", delegate(UnityEngine.Object arg)
					{
						GameObject obj = GameObject.Instantiate(loader.Resource) as GameObject;
						obj.transform.parent = SystemScene.InstantiateObjects.transform;
						FoodZukanDetail root = obj.GetComponent<FoodZukanDetail>();
						root.CurrentFoodData = systemScene.CookedFoodInfoProp.Fd;
						root.OnExit = delegate(){
							root.DestroyThisOnLastUpdate();
							state = backupState;
							// Fd.No is read here, before Fd is cleared on the next line.
							userData.FoodZukanListProp[systemScene.CookedFoodInfoProp.Fd.No].IsDispedShousai = true;
							systemScene.CookedFoodInfoProp.Fd = null;
							systemScene.CookedFoodInfoProp.Num = 0;
						};
					},false);
				}
			},false, MesWin07Component.DialogType.None, false, false);
		}
		plateParentComponent.UpdateKoushinMark();
		switch(currentTab){
		case ReizoukoTab.Param:
			setTab(ReizoukoTab.Param);
			setParamDataDownParts();
			break;
		case ReizoukoTab.Nameko:
			setTab(ReizoukoTab.Nameko);
			setNamekoDataDownParts(currentFoodNum);
			break;
		default:
			break;
		}
		// obentouParts is hidden again outside obentou mode, as in onAwake.
		if(!systemScene.IsReizoukoFromObentou){
			obentouParts.SetActive(false);
		}
	}

	/// <summary>
	/// Obentou mode shows obentouButton with the add, decrease and count parts and hides toridasu,
	/// tsukuru and obikiyose; the other mode does the reverse.
	/// </summary>
	private void setButtonState(bool isReizoukoFromObentou)
	{
		if(isReizoukoFromObentou)
		{
			obentouButton.gameObject.SetActive(true);
			ageruButton.gameObject.SetActive(false);
			tsukuruButton.gameObject.SetActive(false);
			obikiyoseButton.gameObject.SetActive(false);
			obentouKasan.gameObject.SetActive(true);
			obentouGenzan.gameObject.SetActive(true);
			obentouNum.gameObject.SetActive(true);
		}
		else
		{
			obentouButton.gameObject.SetActive(false);
			ageruButton.gameObject.SetActive(true);
			tsukuruButton.gameObject.SetActive(true);
			obikiyoseButton.gameObject.SetActive(true);
			obentouKasan.gameObject.SetActive(false);
			obentouGenzan.gameObject.SetActive(false);
			obentouNum.gameObject.SetActive(false);
		}
		obentouButton.DirtyFlag = true;
		ageruButton.DirtyFlag = true;
		tsukuruButton.DirtyFlag = true;
		obikiyoseButton.DirtyFlag = true;
	}

	/// <summary>
	/// Hides the timer and returns false when the refill time is DateTime.MaxValue or the stock is
	/// at 3. Otherwise it shows the time left until NextObikiyoseStockFullDate as hh:mm:ss and
	/// returns true.
	/// </summary>
	private bool calcNokoriJikan()
	{
		if(userData.NextObikiyoseStockFullDate == DateTime.MaxValue){
			obikiyoseNokoriJikan.gameObject.SetActive(false);
			this.isNokoriJikanActive = false;
			return false;
		}
		if(userData.ObikiyoseStockNum == 3){
			obikiyoseNokoriJikan.gameObject.SetActive(false);
			this.isNokoriJikanActive = false;
			return false;
		}
		else{
			if(this.isNokoriJikanActive == false)
			{
				obikiyoseNokoriJikan.gameObject.SetActive(true);
				this.isNokoriJikanActive = true;
			}
		}
		DateTime now = DateTime.UtcNow;
		// These are TimeSpan components, so whole days are not counted. Each negative component is
		// clamped to 0, so a passed time shows 00:00:00. For example, 1 h 5 min 9 s left shows
		// 01:05:09.
		int nokoriJikanH = (userData.NextObikiyoseStockFullDate - now).Hours;
		int nokoriJikanM = (userData.NextObikiyoseStockFullDate - now).Minutes;
		int nokoriJikanS = (userData.NextObikiyoseStockFullDate - now).Seconds;
		if(nokoriJikanH < 0){
			nokoriJikanH = 0;
		}
		if(nokoriJikanM < 0){
			nokoriJikanM = 0;
		}
		if(nokoriJikanS < 0){
			nokoriJikanS = 0;
		}
		obikiyoseNokoriJikan.text = string.Format("{0:00}:{1:00}:{2:00}", nokoriJikanH, nokoriJikanM, nokoriJikanS);
		return true;
	}

	/// <summary>
	/// Skipped in obentou mode. The first ObikiyoseStockNum icons get one texture column and the
	/// rest get another; with a stock of 2, icons 0 and 1 use 824 and icon 2 uses 792.
	/// </summary>
	private void setObikiyoseDisp()
	{
		if(systemScene.IsReizoukoFromObentou){
			return;
		}
		//テクスチャもここで切り替える。
		calcNokoriJikan();
		for(int i = 0;i < 3;i ++){
			if(i < userData.ObikiyoseStockNum){
				obikiyoseStock[i].TextureSourceLeft = 824;
			}
			else{
				obikiyoseStock[i].TextureSourceLeft = 792;
			}
			obikiyoseStock[i].DirtyFlag = true;
		}
	}

	//プレートを選択した時と初期化にて呼ばれる。
	public bool SelectFood(int n)
	{
		// n is a plate index. If the plate has no food, the method returns false and
		// CurrentFoodData is left null. Otherwise it records the selection, moves the cursor,
		// marks only that FoodList entry as selected, and refreshes the count label, the add and
		// decrease gray-outs, the lower panel and the time label.
		currentSelFoodIndex = n;
		CurrentFoodData = plateParentComponent.getRyouriData(n);
		if(CurrentFoodData == null)
		{
			return false;
		}
		currentFoodNum = plateParentComponent.GetFoodNum(CurrentFoodData.No, plateParentComponent.PlateComponent[currentSelFoodIndex].FoodListNo);
		int listNo = plateParentComponent.PlateComponent[currentSelFoodIndex].FoodListNo;
		setGrayOutButtons();

		for(int i = 0;i < plateParentComponent.PlatesNum;i ++)
		{
			if(plateParentComponent.PlateComponent[i] == null){
				continue;
			}
			plateParentComponent.PlateComponent[i].SetCursorVisible(false);
		}
		plateParentComponent.SetCursor(n);
		for(int i = 0;i < plateParentComponent.FoodList.Count;i ++)
		{
			plateParentComponent.FoodList[i].IsSelected = false;
		}
		plateParentComponent.FoodList[listNo].IsSelected = true;
		int foodOriginNum = plateParentComponent.FoodList[listNo].ObentouNum;
		int foodNum = plateParentComponent.FoodList[listNo].num;
		// The label shows the entry's ObentouNum.
		obentouNum.text = foodOriginNum.ToString();
		if(isCanObentouKasan()){
			obentouKasan.SetGrayOut(false);
		}
		else{
			obentouKasan.SetGrayOut(true);
		}
		if(isCanObentouGenzan()){
			obentouGenzan.SetGrayOut(false);
		}
		else{
			obentouGenzan.SetGrayOut(true);
		}

		if(currentTab == ReizoukoTab.Param){
			setParamDataDownParts();
		}
		else if(currentTab == ReizoukoTab.Nameko){
			setNamekoDataDownParts(n);
		}
		
		applyObentou();
		return true;
	}

	/// <summary>
	/// Adding is allowed until ObentouNum equals the entry's num; for example, num 4 with
	/// ObentouNum 4 returns false.
	/// </summary>
	private bool isCanObentouKasan()
	{
		int indexNum = plateParentComponent.FoodList[plateParentComponent.GetSelectedFoodListNo()].ObentouNum;
		int foodOriginNum = plateParentComponent.FoodList[plateParentComponent.GetSelectedFoodListNo()].num;
		if(indexNum == foodOriginNum){
			return false;
		}
		return true;
	}

	/// <summary>
	/// Removing is allowed while ObentouNum is not 0.
	/// </summary>
	private bool isCanObentouGenzan()
	{
		int indexNum = plateParentComponent.FoodList[plateParentComponent.GetSelectedFoodListNo()].ObentouNum;
		int foodOriginNum = plateParentComponent.FoodList[plateParentComponent.GetSelectedFoodListNo()].num;
		if(indexNum == 0){
			return false;
		}
		return true;
	}

	/// <summary>
	/// Runs only in obentou mode. For example, 3725 seconds gives h = 1, m = 125 / 60 = 2 and s =
	/// 5, and shows 1:02:05.
	/// </summary>
	public void setTime(int second)
	{
		if(!systemScene.IsReizoukoFromObentou){
			return;
		}
		int h = second/3600;
		int m = (second%3600)/60;
		int s = (second%3600)%60;
		hakenTime.text = string.Format("{0:0}:{1:00}:{2:00}", h, m, s);
	}

	/// <summary>
	/// Recomputes the total from every FoodList entry, not just the selected one, and shows it.
	/// </summary>
	private void applyObentou()
	{
		setTime(ReizoukoList.CalcHakenSecond(this.plateParentComponent.FoodList));
	}

	/// <summary>
	/// Starts from UserData.HakenDefaultSecond and adds haramochi × HakenPerHaramochi × 60 ×
	/// ObentouNum for each entry; an entry with haramochi 3 and ObentouNum 2 adds 360 ×
	/// HakenPerHaramochi. Once the sum passes MapScene.hakenSecondMax it is clamped to that value
	/// and the loop stops.
	/// </summary>
	public static int CalcHakenSecond(List<RyouriDispData> list)
	{
		int sec = UserData.HakenDefaultSecond;
		for(int i = 0;i < list.Count;i ++)
		{
			int obentouNum = list[i].ObentouNum;
			int haramochi = list[i].haramochi;
			sec += haramochi * UserData.HakenPerHaramochi * 60 * obentouNum;
			if(sec > MapScene.hakenSecondMax)
			{
				sec = MapScene.hakenSecondMax;
				break;
			}
		}
		return sec;
	}
}
