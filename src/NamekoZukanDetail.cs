/*
 * Shows the detail view of one collection entry: its name, description, icon, five difficulty
 * widgets, flavour icons, a trophy and a new mark. onAwake picks the caller by looking for a
 * "NamekoZukanList(Clone)" object, falling back to "Obikiyose(Clone)", and wires the end button's
 * down, held and up callbacks. onStart loads a language-specific material, fills the widgets from
 * SystemScene's data lists for CurrentNamekoData, and hides the caller through begin. Each frame,
 * onUpdate sends the back key and mouse input to the same handlers. Releasing the end button runs
 * end, which destroys this object, reactivates the caller and invokes OnExit.
 */
using UnityEngine;
using System;
using LocalExt;

/// <summary>
/// 図鑑ラベル一覧シーンのルートになるスクリプト
/// </summary>
public class NamekoZukanDetail : LocalMono
{
	/// <summary>
	/// カテゴリ内のラベル数
	/// </summary>
	public enum Category
	{
		nameko = 0,
		Drink,
		ExFood,

		CategoryNum
	}

	/// <summary>
	/// このクラスの状態
	/// </summary>
	enum State
	{
		None = 0,
		Update,
	}

	/// <summary>
	/// True when a list clone was found at awake. It decides whether begin, end and onEndButtonUp
	/// toggle zukanList or obikiyose, and it hides newMark.
	/// </summary>
	private bool fromZukanListFlg = false;
	/// <summary>
	/// 味アイコンスプライト
	/// </summary>
	private AjiSpritesCode ajiSprites;

	/// <summary>
	/// 背景モノ
	/// </summary>
	SimplePolygon bg;

	SimplePolygon trophy;

	private SimplePolygon newMark;

	/// <summary>
	/// ナメコ商品名テキスト
	/// </summary>
	private TextMesh namekoName;
	/// <summary>
	/// ナメコの説明テキスト
	/// </summary>
	private TextMesh namekoText;
	private MySprite namekoSprite;

	/// <summary>
	/// ボタンをクリックしたら
	/// </summary>
	private bool isEndTouch = false;
	/// <summary>
	/// ボタンを押し始めたクリックかどうか
	/// </summary>
	private bool isEndStart = false;
	
	/// <summary>
	/// 戻るボタン
	/// </summary>
	SimplePolygon endButton;

	/// <summary>
	/// ユーザーデータ
	/// </summary>
	UserData userData;
	/// <summary>
	/// システムシーンのスクリプト
	/// </summary>
	SystemScene systemScene;
	/// <summary>
	/// 図鑑リスト
	/// </summary>
	NamekoZukanList zukanList;
	
	ObikiyoseCode obikiyose;

	/// <summary>
	/// onStart reads its Id, LocalNo and flavour flags, so it must be assigned first.
	/// NamekoZukanList assigns it right after instantiating this prefab.
	/// </summary>
	public NamekoData CurrentNamekoData;
	private YoukiSpritesCode[] youki = new YoukiSpritesCode[5];
	/// <summary>
	/// 閉じたときに呼ぶ
	/// </summary>
	public Action OnExit = () => { };

	/// <summary>
	/// 画像リソースのローダー
	/// </summary>
	private ResourceLoader<Material> gamenMatLoader;

	private State state;

	protected override void onAwake() {
		base.onAwake();
		this.ajiSprites = this.GetComponentFromChildren<AjiSpritesCode>("AjiSpriteParent");
		userData = AppHelper.GetUserData();

		// 図鑑リストからきたかどうか
		GameObject nmkzukanlist = GameObject.Find("NamekoZukanList(Clone)");
		if (nmkzukanlist != null) {
			zukanList = nmkzukanlist.GetComponent<NamekoZukanList>();
			fromZukanListFlg = true;
		} else {
			// When no list clone exists, the Obikiyose clone must exist, because its component is
			// fetched straight from the Find result.
			obikiyose = GameObject.Find("Obikiyose(Clone)").GetComponent<ObikiyoseCode>();
			fromZukanListFlg = false;
		}
		
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		
		// オブジェクトを初期化、取得
		endButton= this.GetComponentFromChildren<SimplePolygon>("EndButton");
		// buttonPressReset restores 864 at the start of every frame. onEndButtonButton switches it
		// to 944 while the button is held.
		endButton.TextureSourceTop = 864;
		endButton.DirtyFlag = true;
		
		namekoSprite = this.GetComponentFromChildren<MySprite>("NamekoIconSprite");
		namekoName = this.GetComponentFromChildren<TextMesh>("NamekoZukanDetailName");
		namekoText = this.GetComponentFromChildren<TextMesh>("NamekoZukanDetailText");
		trophy = this.GetComponentFromChildren<SimplePolygon>("Trophy");
		newMark = this.GetComponentFromChildren<SimplePolygon>("NamekoZukanDetailNew");
		bg = this.GetComponentFromChildren<SimplePolygon>("ListBg");

		// コールバック設定
		endButton.AddOnMouseDownCallback("NamekoAll",
		(string arg1, UserInput.KeyState arg2) => {
			// A callback fires for each group name passed to MouseProcess, so every handler
			// ignores anything but "NamekoAll".
			if (arg1.CompareTo("NamekoAll") != 0)
				return true;
			// Marks that the press began on this button. onUpdate clears isEndStart on any frame
			// where no callback set isEndTouch, so the held and up handlers ignore a drag that
			// starts elsewhere.
			isEndStart = true;
			isEndTouch = true;
			onEndButtonDown();
			return true;
		});
		endButton.AddOnMouseButtonCallback("NamekoAll",
		(string arg1, UserInput.KeyState arg2) => {
			if (arg1.CompareTo("NamekoAll") != 0)
				return true;
			if (!isEndStart)
				return true;
			onEndButtonButton();
			return true;
		});
		endButton.AddOnMouseUpCallback("NamekoAll",
		(string arg1, UserInput.KeyState arg2) => {
			if (arg1.CompareTo("NamekoAll") != 0)
				return true;
			if (!isEndStart)
				return true;
			onEndButtonUp();
			return true;
		});
		
		// 初期化
		state = State.Update;
	}

	protected override void onStart() {
		base.onStart();

		// リソースをローダーを生成
		gamenMatLoader = new ResourceLoader<Material>();
		// 画像リソースをコルーチンで取得開始
		var path = string.Empty;
		// Japanese loads the _ja material and every other language the _en one. The callback
		// applies it to bg and endButton once loading finishes.
		if (LanguageChecker.IsJapanese) {
			path = "ja/Images/gamen/Materials/gamen_04_02_ja";
		} else {
			path = "en/Images/gamen/Materials/gamen_04_02_en";
		}
		this.setVisible(false);
		this.gamenMatLoader.StartLoading(this, path, (arg) => {
			var mat = this.gamenMatLoader.Resource;
			bg.SetMaterial(mat);
			endButton.SetMaterial(mat);
		});

		var namekoDataList = systemScene.NamekoDataListProp;
		var namekoData = namekoDataList.getData(CurrentNamekoData.Id);

		var levelDataList = systemScene.LevelDataListProp;
		var levelData = levelDataList.getData(namekoData.Id);

		// ユーザ図鑑リスト調べてレベル取る
		int userNamekoZukanLevel = userData.NamekoZukanList[namekoData.LocalNo].OpenLevel;

		for (int i = 0; i < 5; i++) {
			if (namekoData == null) {
				break;
			}

			// 難易度
			var tmpInt = i + 1;
			// The format pads to two digits, so i = 0 gives "YoukiSpriteParent01" and i = 4 gives
			// "YoukiSpriteParent05".
			var name = string.Format("YoukiSpriteParent{0:00}", tmpInt);
			this.youki[i] = this.GetComponentFromChildren<YoukiSpritesCode>(name);

			int youkiLevel = i + 1;
			youki[i].SetNum(levelData, youkiLevel);
			youki[i].SetMaskVisible(false);
			// The "{num}" placeholder in the "gamen01_006" template becomes the one-based level,
			// e.g. "3" for the third widget.
			var youkiMsg = systemScene.DialogMsgDataListProp.getData("gamen01_006").Msg;
			youkiMsg = youkiMsg.Replace("{num}", tmpInt.ToString());
			youki[i].SetLevelText(youkiMsg);
		}
			
		namekoSprite.SetSprite(CurrentNamekoData.LocalNo);
		namekoName.text = namekoData.Name;
		namekoText.text = namekoData.Text;
		var localPos = namekoText.transform.localPosition;

		// ２行になるときの行間調整
		if(LanguageChecker.IsJapanese) {
			localPos.y = 272;
			namekoText.transform.localPosition = localPos;
			namekoText.characterSize = 13;
		}
		else {
			localPos.y = 280;
			namekoText.transform.localPosition = localPos;
			namekoText.characterSize = 12;
		}
		
		
		
		if(userNamekoZukanLevel == 5){
			trophy.visible = true;
		}
		else{
			trophy.visible = false;
		}
		trophy.DirtyFlag = true;
		
		// begin hides the caller and switches to State.Update before the view is made visible.
		this.begin();
		setVisible(true);

		// 味だしますの処理
		ajiSprites.SetVisibleAll(false);

		if(CurrentNamekoData.Creamy){
			ajiSprites.setVisible (AjiSpritesCode.Aji.Creamy, true);
		}

		if(CurrentNamekoData.Fresh){
			ajiSprites.setVisible (AjiSpritesCode.Aji.Fresh, true);
		}

		if(CurrentNamekoData.Sweet){
			ajiSprites.setVisible (AjiSpritesCode.Aji.Sweet, true);
		}

		if(CurrentNamekoData.Spicy){
			ajiSprites.setVisible (AjiSpritesCode.Aji.Spicy, true);
		}

		if(CurrentNamekoData.Stamina){
			ajiSprites.setVisible (AjiSpritesCode.Aji.Stamina, true);
		}

		if(CurrentNamekoData.Healthy){
			ajiSprites.setVisible (AjiSpritesCode.Aji.Healthy, true);
		}

		if(CurrentNamekoData.Soboku){
			ajiSprites.setVisible (AjiSpritesCode.Aji.Soboku, true);
		}

		if(CurrentNamekoData.Junk){
			ajiSprites.setVisible (AjiSpritesCode.Aji.Junk, true);
		}
		// The new mark appears only when this view was not opened from the list.
		if(!fromZukanListFlg) {
			newMark.visible = true;
		} else {
			newMark.visible = false;
		}
		newMark.DirtyFlag = true;
	}

	protected override void onUpdate() {
		base.onUpdate();

		// ボタン画像を押されていない状態に戻す
		buttonPressReset();

		// 状態ごとの処理
		switch (state) {
		// 図鑑へ進むボタンと戻るボタンとエリア外のクリック反応
		case State.Update:
			// The back key drives the same down, held and up handlers as the end button, so it
			// plays the click, shows the pressed image and closes the view.
			onBackKeyDown(() => {
				this.onEndButtonDown();
			});
			
			onBackKeyButton(() => {
				this.onEndButtonButton();
			});

			onBackKeyUp(() => {
				this.onEndButtonUp();
			});

			// ボタン処理
			this.isEndTouch = false;
			// isEndTouch was cleared just before, so after these calls it is true only if a down
			// or held callback ran this frame.
			this.MouseProcess("NamekoPlateSel");
			this.MouseProcess("NamekoAll");

			if (!isEndTouch)
				isEndStart = false;
			break;
		default:
			break;
		}
	}

	/// <returns><c>true</c>, if visible was set, <c>false</c> otherwise.</returns>
	/// <param name="b">If set to <c>true</c> b.</param>
	public bool setVisible(bool b) {
		if (this.endButton == null) {
			return false;
		}

		if (this.bg == null) {
			return false;
		}

		endButton.visible = b;
		bg.visible = b;
		endButton.DirtyFlag = true;
		bg.DirtyFlag = true;

		return true;
	}

	public void DestroySafety() {
		destroySafety(this.gameObject);
	}

	/// <param name="id">Identifier.</param>
	private void setNamekoIcon(string id) {
		var nameko = AppHelper.GetNamekoNoFromId(id);
	}

	/// <summary>
	/// ボタン画像を押されていない状態に戻す
	/// </summary>
	private void buttonPressReset() {
		// Runs at the start of every onUpdate. The held callback writes 944 again during
		// MouseProcess, so the pressed image lasts only while the button is held.
		endButton.TextureSourceTop = 864;
		endButton.DirtyFlag = true;
	}

	private void FadeIn() {
		endButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount(), () => {
			
			if(fromZukanListFlg){
				zukanList.gameObject.SetActive(false);
			}else{
				obikiyose.gameObject.SetActive(false);
			}
		});
		bg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
	}

	private void FadeOut() {
		endButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () => {
			this.DestroySafety();
			Resources.UnloadUnusedAssets();
		});
		bg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
	}

	private void begin() {
		this.setCollidorActive(false);
		this.state = State.Update;
 
		if(fromZukanListFlg){
			zukanList.gameObject.SetActive(false);
		}else{
			obikiyose.gameObject.SetActive(false);
		}
		this.setCollidorActive(true);
	}

	/// <summary>
	/// Disables the collider, destroys this object and unloads unused assets. It then reactivates
	/// the caller, refreshing the list's new marks, and calls OnExit last.
	/// </summary>
	private void end() {
		this.setCollidorActive(false);
		this.DestroySafety();
		Resources.UnloadUnusedAssets();
		
		if(fromZukanListFlg){
			zukanList.gameObject.SetActive(true);
			// 閉じたときに、表示を再度実行。
			zukanList.UpdateKoushinMark();			
		}else{
			obikiyose.gameObject.SetActive(true);
		}
		OnExit();
	}

	/// <summary>
	/// コリジョンのアクティブを設定する
	/// </summary>
	/// <param name="b"></param>
	private void setCollidorActive(bool b) {
		endButton.IsMeshCollider = b;
	}

	private void onEndButtonUp() {
		// The caller is deactivated here and reactivated by end straight after. state becomes None
		// afterwards, so onUpdate stops handling input.
		if(fromZukanListFlg){
			zukanList.gameObject.SetActive(false);
		}else{
			obikiyose.gameObject.SetActive(false);
		}

		this.end();
		state = State.None;

	}

	private void onEndButtonButton() {
		endButton.TextureSourceTop = 944;
		endButton.DirtyFlag = true;
		isEndTouch = true;
	}

	private void onEndButtonDown() {
		// Only plays the click sound; closing happens on release.
		SystemScene.aamc.PlayButtonClick();
	}

}
