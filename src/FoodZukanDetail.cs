/*
 * Shows the detail page for one food: its icon, name, text, Haramochi stars, flavour markers,
 * experience and up to five nameko names with star counts. Awake picks the parent list: the
 * FoodZukanList clone if one exists, else the ReizoukoList clone. It also wires the end button's
 * press, hold and release callbacks. Start needs CurrentFoodData to be set already; it loads a
 * language-specific material and fills the page. The parent list stays inactive while the page is
 * open. Releasing the end button, or the back key, destroys the page, reactivates that list and
 * calls OnExit.
 */
using System;
using UnityEngine;

using LocalExt;

public class FoodZukanDetail : LocalMono
{
	public enum Category
	{
		nameko = 0,
		Drink,
		ExFood,

		CategoryNum = 3
	}

	private TextMesh expText;
	private SimplePolygon bg;
	private TextMesh[] obikiyoseName = new TextMesh[5];
	private HoshiCode[] obikiyoseHoshi = new HoshiCode[5];
	private TextMesh foodName;
	private TextMesh foodText;
	private MySprite foodSprite;
	private HoshiCode haramochiHoshi = new HoshiCode ();
	private AjiSpritesCode ajiSprites;

	/// <summary>
	/// The empty default lets end() invoke OnExit without a null check.
	/// </summary>
	public System.Action OnExit = () => {
	};

	private bool isEndTouch;
	private bool isEndStart;
	private SimplePolygon endButton;

	private UserData userData;
	private SystemScene systemScene;
	private FoodZukanList zukanList;
	private ReizoukoList reizoukoList;
	public FoodData CurrentFoodData;
	private ResourceLoader<Material> gamenMatLoader;

	protected override void onAwake ()
	{
		base.onAwake ();

		userData = AppHelper.GetUserData ();

		// If no FoodZukanList clone is found, a ReizoukoList clone must exist, or the GetComponent
		// call on the null result throws.
		GameObject foodZukanList = GameObject.Find ("FoodZukanList(Clone)");
		if (foodZukanList != null) {
			zukanList = foodZukanList.GetComponent<FoodZukanList> ();
			fromZukanListFlg = true;
		} else {
			reizoukoList = GameObject.Find ("ReizoukoList(Clone)").GetComponent<ReizoukoList> ();
			fromZukanListFlg = false;
		}
		systemScene = GameObject.Find ("SystemScene").GetComponent<SystemScene> ();

		endButton = this.GetComponentFromChildren<SimplePolygon> ("EndButton");
		// Sets the unpressed image row. A hold switches it to 944, and buttonPressReset restores
		// 864 each frame.
		endButton.TextureSourceTop = 864;
		endButton.DirtyFlag = true;

		foodSprite = this.GetComponentFromChildren <MySprite> ("FoodIconSprite");
		foodName = this.GetComponentFromChildren<TextMesh> ("FoodZukanDetailName");
		foodText = this.GetComponentFromChildren<TextMesh> ("FoodZukanDetailText");
		haramochiHoshi = this.GetComponentFromChildren<HoshiCode> ("HaramochiHoshiParent");
		expText = this.GetComponentFromChildren<TextMesh> ("FoodZukanDetailExp");
		newMark = this.GetComponentFromChildren<SimplePolygon> ("FoodZukanDetailNew");

		// Five slots, matched to the children ObikiyoseName01..05 and ObikiyoseHoshiParent01..05
		// by two-digit index.
		for (int i = 0; i < (int)5; ++i) {
			obikiyoseName [i] = new TextMesh ();
			obikiyoseHoshi [i] = new HoshiCode ();
			
			int num = i + 1;
			
			string str = String.Format ("ObikiyoseName{0:00}", num);
			obikiyoseName [i] = this.GetComponentFromChildren<TextMesh> (str);
			
			str = String.Format ("ObikiyoseHoshiParent{0:00}", num);
			obikiyoseHoshi [i] = this.GetComponentFromChildren<HoshiCode> (str);
		}

		bg = this.GetComponentFromChildren<SimplePolygon> ("ListBg");

		ajiSprites = this.GetComponentFromChildren<AjiSpritesCode> ("AjiSpriteParent");


		SimplePolygon commonTouchButton = endButton;
		// Press sets isEndStart. The hold and release callbacks ignore input unless that flag is
		// still set, so a release with no press on this button does nothing.
		commonTouchButton.AddOnMouseDownCallback ("NamekoAll", (string arg1, UserInput.KeyState arg2) => {
			if (arg1.CompareTo ("NamekoAll") != 0) {
				return true;
			}
			isEndStart = true;
			isEndTouch = true;
			onEndButtonDown ();
			
			return true;
		});
		commonTouchButton.AddOnMouseButtonCallback ("NamekoAll", (string arg1, UserInput.KeyState arg2) => {
			if (arg1.CompareTo ("NamekoAll") != 0) {
				return true;
			}
			if (isEndStart == false) {
				return true;
			}
			onEndButtonButton ();
			
			return true;
		});
		commonTouchButton.AddOnMouseUpCallback ("NamekoAll", (string arg1, UserInput.KeyState arg2) => {
			if (arg1.CompareTo ("NamekoAll") != 0) {
				return true;
			}
			if (isEndStart == false) {
				return true;
			}
			onEndButtonUp ();
			
			return true;
		});
		state = State.Update;
	}

	protected override void onStart ()
	{
		base.onStart ();
		gamenMatLoader = new ResourceLoader<Material>();
		string resourceName = string.Empty;
		if(LanguageChecker.IsJapanese){
			resourceName = "ja/Images/gamen/Materials/gamen_04_04_ja";
		}else{
			resourceName = "en/Images/gamen/Materials/gamen_04_04_en";
		}

		// Stays hidden while the page is filled in and is shown again near the end of start. The
		// material callback only swaps textures.
		this.setVisible (false);

		gamenMatLoader.StartLoading (this, resourceName, (Material obj) => {
			Material mat = gamenMatLoader.Resource;
			this.bg.SetMaterial (mat);
			this.endButton.SetMaterial (mat);
		}, false);

		// Dims every flavour marker first. Each flag set on the food then brightens its own
		// marker.
		ajiSprites.SetVisibleAll (false);
		if (CurrentFoodData.Creamy)
			ajiSprites.setVisible (AjiSpritesCode.Aji.Creamy, true);
		if (CurrentFoodData.Fresh)
			ajiSprites.setVisible (AjiSpritesCode.Aji.Fresh, true);
		if (CurrentFoodData.Sweet)
			ajiSprites.setVisible (AjiSpritesCode.Aji.Sweet, true);
		if (CurrentFoodData.Spicy)
			ajiSprites.setVisible (AjiSpritesCode.Aji.Spicy, true);
		if (CurrentFoodData.Stamina)
			ajiSprites.setVisible (AjiSpritesCode.Aji.Stamina, true);
		if (CurrentFoodData.Healthy)
			ajiSprites.setVisible (AjiSpritesCode.Aji.Healthy, true);
		if (CurrentFoodData.Soboku)
			ajiSprites.setVisible (AjiSpritesCode.Aji.Soboku, true);
		if (CurrentFoodData.Junk)
			ajiSprites.setVisible (AjiSpritesCode.Aji.Junk, true);

		// Name, text and Haramochi count come from the master entry looked up by Id. Icon number,
		// flavours, experience and nameko slots come from CurrentFoodData.
		FoodDataList foodDatas = systemScene.FoodDataListProp;
		FoodData foodData = foodDatas.getData (CurrentFoodData.Id);

		foodSprite.SetSprite (CurrentFoodData.No);
		foodName.text = foodData.Name;
		foodText.text = foodData.Text;

		//文字の設定により、TextMeshに改行コードが入っていると、position.yに数値を設定してもうまく出来ないので、
		//localPositionを変更することによって桁位置を調整する
		Vector3 v = foodText.transform.localPosition;
		if (LanguageChecker.IsJapanese) {
			v.x = -16.0f;
			v.y = 257.0f;
			foodText.transform.localPosition = v;
			foodText.characterSize = 13.0f;
		} else {
			v.x = -26.0f;
			v.y = 260.0f;
			foodText.transform.localPosition = v;
			foodText.characterSize = 12.0f;
		}

		haramochiHoshi.SetHoshiNum (foodData.Haramochi);

		expText.text = CurrentFoodData.Exp.ToString ();

		NamekoDataList namekoDatas = systemScene.NamekoDataListProp;

		for (int i = 0; i < (int)5; ++i) {
			string id = CurrentFoodData.NamekoId [i];
			
			// An id of two characters or fewer marks an empty slot, whose stars and name are
			// hidden. Otherwise the slot's probability becomes a star count and the name is looked
			// up.
			if (id.Length <= 2) {
				obikiyoseHoshi [i].SetVisibleAll (false);
				obikiyoseName [i].gameObject.SetActive (false);
			} else {
				int num = AppHelper.GetHoshiNumFromNamekoKakuritsu (CurrentFoodData.NamekoKakuritsu [i]);
				obikiyoseHoshi [i].SetHoshiNum (num);
				
				string name = namekoDatas.getData (id).Name;
				obikiyoseName [i].text = name;
			}
		}
		
		// Viewing a food turns a New entry into Open. Other states are left unchanged.
		if(userData.FoodZukanListProp[foodData.No].State == FoodZukanData.OpenState.New)
		{
			userData.FoodZukanListProp[foodData.No].State = FoodZukanData.OpenState.Open;
		}
		
		this.begin ();
		
		this.setVisible (true);

		// The New mark shows only when the page was opened from the ReizoukoList, whatever the
		// entry's state.
		if(fromZukanListFlg == false)
		{
			this.newMark.visible = true;
		}else{
			this.newMark.visible = false;
		}
		this.newMark.DirtyFlag = true;
	}

	protected override void onUpdate ()
	{
		base.onUpdate ();

		// Restores the unpressed image every frame. A hold handled later in the same frame sets
		// the pressed row again.
		buttonPressReset ();
		switch (state) {
		case State.Update:
		{
			// The back key drives the same down, hold and up handlers as touching the end button.
			onBackKeyDown (delegate() {
				onEndButtonDown ();
			});
			
			onBackKeyButton (delegate() {
				onEndButtonButton ();
			});
			
			onBackKeyUp (delegate() {
				onEndButtonUp ();
			});
			{
				// Cleared before the mouse is processed, so only a press or hold seen this frame
				// keeps isEndStart. Without one the gesture is dropped, and a later release alone
				// is ignored.
				isEndTouch = false;
			}
			
			this.MouseProcess ("NamekoPlateSel");
			
			this.MouseProcess ("NamekoAll");
			{
				if (isEndTouch == false) {
					isEndStart = false;
				}
			}
		}
			break;
		default:
			break;
		}
	}

	public bool setVisible (bool b)
	{
		if (endButton == null) {
			return false;
		}
		if (bg == null) {
			return false;
		}

		endButton.visible = b;
		bg.visible = b;
		
		endButton.DirtyFlag = true;
		bg.DirtyFlag = true;
		return true;
	}

	public void DestroySafety ()
	{
		destroySafety (gameObject);
	}
	
	private void setFoodIcon (string id)
	{
		
		int namekoNo = AppHelper.GetFoodNoFromId (id);
	}

	private void buttonPressReset ()
	{
		endButton.TextureSourceTop = 864;
		endButton.DirtyFlag = true;
	}

	private bool fromZukanListFlg;
	private FoodZukanDetail.State state;
	private enum State
	{
		None,
		Update,
	}
	private SimplePolygon newMark;

	/// <summary>
	/// Fades the end button and background in. When the button's fade ends, the parent list is
	/// deactivated.
	/// </summary>
	private void FadeIn ()
	{
		SimplePolygonHelper.StartAlphaFading (endButton, this, AnimationNumber.CreateFadingInCount (), () => {
			if (fromZukanListFlg == true) {
				zukanList.gameObject.SetActive (false);
			} else {
				reizoukoList.gameObject.SetActive (false);
			}
		});
		
		SimplePolygonHelper.StartAlphaFading (bg, this, AnimationNumber.CreateFadingInCount ());
	}

	/// <summary>
	/// Fades both out. When the button's fade ends, the page is destroyed and unused assets are
	/// unloaded.
	/// </summary>
	private void FadeOut ()
	{
		SimplePolygonHelper.StartAlphaFading (endButton, this, AnimationNumber.CreateFadingOutCount (), () => {
			this.DestroySafety ();
			Resources.UnloadUnusedAssets ();
		});
		
		SimplePolygonHelper.StartAlphaFading (bg, this, AnimationNumber.CreateFadingOutCount ());
	}

	/// <summary>
	/// Switches the end button's collider off while the state and parent list change, then on
	/// again.
	/// </summary>
	private void begin ()
	{
		setCollidorActive (false);
		state = FoodZukanDetail.State.Update;
		if (fromZukanListFlg == true) {
			zukanList.gameObject.SetActive (false);
		} else {
			reizoukoList.gameObject.SetActive (false);
		}
		setCollidorActive (true);
	}

	/// <summary>
	/// Turns the collider off first, then destroys the page and unloads assets. It then reactivates
	/// the parent list, refreshing the FoodZukanList's mark, and runs OnExit last.
	/// </summary>
	private void end ()
	{
		setCollidorActive (false);

		this.DestroySafety ();
		Resources.UnloadUnusedAssets ();
		if (fromZukanListFlg == true) {
			zukanList.gameObject.SetActive (true);
			zukanList.UpdateKoushinMark ();
		} else {
			reizoukoList.gameObject.SetActive (true);
		}
		OnExit ();
	}

	private void setCollidorActive (bool b)
	{
		endButton.IsMeshCollider = b;
	}

	/// <summary>
	/// Unless HakenState is Haken, applies AddObikiyoseNameko with the nameko master list before
	/// closing. State then becomes None, so onUpdate stops handling input.
	/// </summary>
	private void onEndButtonUp ()
	{
		if(userData.HakenState != UserData.EnumHakenState.Haken)
		{
			userData.AddObikiyoseNameko(systemScene.NamekoDataListProp);
		}
		if (fromZukanListFlg == true) {
			zukanList.gameObject.SetActive (false);
		} else {
			reizoukoList.gameObject.SetActive (false);
		}
		bool a;
		if(userData.HakenState == UserData.EnumHakenState.Haken)
		{
			a = true;
		}else{
			a = false;
		}
		end ();
		state = FoodZukanDetail.State.None;
	}

	/// <summary>
	/// Shows the pressed image at row 944 while held and marks this frame as touched.
	/// </summary>
	private void onEndButtonButton ()
	{
		endButton.TextureSourceTop = 944;
		endButton.DirtyFlag = true;
		isEndTouch = true;
	}

	/// <summary>
	/// A press only plays the click sound; closing waits for the release.
	/// </summary>
	private void onEndButtonDown ()
	{
		SystemScene.aamc.PlayButtonClick ();
	}
}
