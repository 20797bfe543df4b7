/*
 * Runs the collection list screen, whose plates live on the scene's "PlateParent" object. It
 * starts in WaitPlateLoading and waits until the plates report IsLoaded and the language-specific
 * material has loaded. It then applies the material to the plates, hides the collection menu and
 * shows itself. In State.Update it handles plate and button input each frame and releases the
 * dragged plates when touching stops. Releasing on an open plate that has level data loads the
 * detail prefab and parks this screen in State.None until the detail's OnExit restores the
 * previous state. Closing saves the scroll position and reactivates the menu.
 */
using UnityEngine;
using System;
using LocalExt;

/// <summary>
/// 図鑑ラベル一覧シーンのルートになるスクリプト
/// </summary>
public class NamekoZukanList : LocalMono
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
	/// ソートタイプ
	/// </summary>
	public enum EnumSortType
	{
		Ohukuro = 0,
		Hosonaga,
		Stamina,
		Sweet,
		Spicy,
		Rich,
		Num,
		Max,
	}
	
	/// <summary>
	/// このクラスの状態
	/// </summary>
	enum State
	{
		None = 0,
		Loading,
		WaitPlateLoading,
		Update,
	}

	/// <summary>
	/// 最大ナメコ数
	/// </summary>
	public const int HoshiNum = 5;
	/// <summary>
	/// フレーム
	/// </summary>
	private SimplePolygon frame;
	
	private bool isFirstSelectDone;

	/// <summary>
	/// ユーザーデータ
	/// </summary>
	UserData userData;
	/// <summary>
	/// システムシーンのスクリプト
	/// </summary>
	SystemScene systemScene;
	/// <summary>
	/// 図鑑メニュ\ーの親
	/// </summary>
	ZukanMenuRootComponent zukanMenu;
	
	/// <summary>
	/// ボタンを並び変えるを押したかどうか
	/// </summary>
	private bool isNarabekaeStart = false;
	/// <summary>
	/// ボタンを並び変えるをクリックしたら
	/// </summary>
	private bool isNarabekaeTouch = false;
	/// <summary>
	/// ボタンを上下を押したかどうか
	/// </summary>
	private bool isJougeStart = false;
	/// <summary>
	/// ボタンをレベルをクリックしたら
	/// </summary>
	private bool isJougeTouch = false;
	/// <summary>
	/// ボタンを押し始めたクリックかどうか
	/// </summary>
	private bool isEndStart = false;
	/// <summary>
	/// ボタンをクリックしたら
	/// </summary>
	private bool isEndTouch = false;
	/// <summary>
	/// ボタンを押し始めたクリックかどうか
	/// </summary>
	private bool isNigasuStart = false;
	/// <summary>
	/// ボタンを似てるをクリックしたら
	/// </summary>
	private bool isNigasuTouch = false;


	bool isParamActive;

	/// <summary>
	/// Scroll area; its mouse callback passes the key state to the plate parent's ScrollMove.
	/// </summary>
	SimplePolygon m_collision;

	GameObject m_plateParent;
	NamekoZukanPlateParent plateParentComponent;
	
	/// <summary>
	/// 戻るボタン
	/// </summary>
	SimplePolygon endButton;
	
	
	ListFrameComponent frameComponent;

	/// <summary>
	/// 背景モノ
	/// </summary>
	SimplePolygon listBg;

	/// <summary>
	/// 現在のナメコデータ
	/// </summary>
	NamekoData currentNamekoData;
	/// <summary>
	/// 現在のナメコの通し番号
	/// </summary>
	int currentNamekoNo;
	/// <summary>
	/// このシーンを閉じたときにやりたい事
	/// </summary>
	public Action OnExit = () => {};

	/// <summary>
	/// 現在の画像ローダー
	/// </summary>
	private ResourceLoader<Material> gamenMatLoader;
	/// <summary>
	/// 現在のテクスチャローダー
	/// </summary>
	private ResourceLoader<Texture> texLoader;

	/// <summary>
	/// 現在のこのクラスの状態
	/// </summary>
	private State state;
	
	/// <summary>
	/// 現在のソートタイプ
	/// </summary>
	private EnumSortType sortType;
	/// <summary>
	/// 優先度表示のオンオフ
	/// </summary>
	private bool isShoujun;

	/// <summary>
	/// 重要アイテムの親オブジェクト
	/// </summary>
	GameObject keyItemParent;

	protected override void onAwake() {
		base.onAwake();

		this.isParamActive = false;

		userData = AppHelper.GetUserData();

		this.texLoader = new ResourceLoader<Texture>();

		// These objects are looked up scene-wide by name, and their components are used without
		// checks, so they must exist when this object awakes.
		frameComponent = GameObject.Find("ListFrameParent").GetComponent<ListFrameComponent>();

		zukanMenu = GameObject.Find("ZukanMenuRoot(Clone)").GetComponent<ZukanMenuRootComponent>();

		keyItemParent = GameObject.Find("KeyItemParent");

		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

		// オブジェクトを初期化、取得
		frame = this.GetComponentFromChildren<SimplePolygon>("ListFrame");
		
		endButton = this.GetComponentFromChildren<SimplePolygon>("EndButton");
		endButton.TextureSourceTop = 864;
		endButton.DirtyFlag = true;

		listBg = this.GetComponentFromChildren<SimplePolygon>("ListBg");

		// プレートの親のオブジェクトと当たり判定のオブジェクトを取得
		this.m_plateParent = GameObject.Find("PlateParent");
		// The plate parent comes from a scene-wide search. DestroySafety tears it down separately
		// before destroying this object.
		this.plateParentComponent = m_plateParent.GetComponent<NamekoZukanPlateParent>();

		this.isShoujun = false;

		// コールバック設定
		endButton.AddOnMouseDownCallback("NamekoAll",
		(string arg1, UserInput.KeyState arg2) => {
			// A callback fires for each group name given to MouseProcess, so only "NamekoAll" is
			// handled.
			if (arg1.CompareTo("NamekoAll") != 0)
				return true;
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
		
		// プレート親の当たり判定を取得しそのスクロール処理を設定

		m_collision = this.GetComponentFromChildren<SimplePolygon>("ListCollision");
		// Only "NamekoAll" input reaches ScrollMove, so scrolling is processed in the same
		// MouseProcess pass as the end button.
		m_collision.AddMouseCallback((UserInput.KeyState ket, string str) => {
			if(str.CompareTo("NamekoAll") != 0){
				return;
			}
			this.plateParentComponent.ScrollMove(ket);
		});
	
		// The first frames wait in WaitPlateLoading; Loading is not entered from the code here.
		state = State.WaitPlateLoading;
	}
	
	protected override void onStart() {
		base.onStart();

		this.isFirstSelectDone = false;

		// リソースをローダーを生成
		gamenMatLoader = new ResourceLoader<Material>();

		// 画像リソースをコルーチンで取得開始
		var path = string.Empty;
		if (LanguageChecker.IsJapanese) {
			path = "ja/Images/gamen/Materials/gamen_04_01_ja";
		} else {
			path = "en/Images/gamen/Materials/gamen_04_01_en";
		}
		this.setVisible(false);
		this.gamenMatLoader.StartLoading(this, path, (arg) => {
			var mat = this.gamenMatLoader.Resource;
			listBg.SetMaterial(mat);
			endButton.SetMaterial(mat);
			frame.SetMaterial(mat);
			this.frameComponent.SetMaterial(mat);
		});

		// When IsObikiyoseOver is true, the end button is shown grayed out.
		if (this.userData.IsObikiyoseOver()) {
			this.endButton.SetGrayOut(true);
		}
	}

	protected override void onUpdate() {
		base.onUpdate();

		// ボタン画像を押されていない状態に戻す
		this.buttonPressReset();

		switch (state) {
		// まだローディング中
		case State.Loading:
			break;

		// プレートのデータとマテリアルのロードが終わるの待ち
		case State.WaitPlateLoading:
			
			// Both checks must pass in the same frame. The material then goes to the plates and
			// begin switches to Update, so this branch completes once.
			if(!plateParentComponent.IsLoaded) {
				break;
			}

			if(!this.gamenMatLoader.IsDone) {
				break;
			}

			plateParentComponent.SetMaterial(gamenMatLoader.Resource);
			this.begin();
			this.setVisible(true);
			break;

		// プレートの選択、ボタンの処理など
		case State.Update:
			onBackKeyDown(() => {
				this.onEndButtonDown();
			});
			
			onBackKeyButton(() => {
				this.onEndButtonButton();
			});
			
			onBackKeyUp(() => {
				this.onEndButtonUp();
			});

			/* ボタン処理 */
			
			// プレートを押しているかどうかのフラグの初期化
			this.plateParentComponent.IsTouch = false;

			// Each Touch flag is cleared before processing. A Start flag survives only while its
			// Touch flag is set again in the same frame.
			this.isNarabekaeTouch = false;
			this.isJougeTouch = false;
			this.isNigasuTouch = false;
			this.isEndTouch = false;

			// プレート選択の処理
			this.MouseProcess("NamekoPlateSel");

			// ボタンの処理
			this.MouseProcess("NamekoAll");

			/* 押し始めじゃないボタンを押し始めにする */
			if (!isNarabekaeTouch)
				isNarabekaeStart = false;
			
			if (!isJougeTouch)
				isJougeStart = false;
			
			if (!isNigasuTouch)
				isNigasuStart = false;
			
			if (!isEndTouch)
				isEndStart = false;
			
			/* つかんでいたプレート親を離す */
			if (plateParentComponent.IsTouchPrev
			    && !plateParentComponent.IsTouch) {
				plateParentComponent.Release();
			}
			plateParentComponent.IsTouchPrev = plateParentComponent.IsTouch;

			break;
		default:
			break;
		}
	}

	/// <returns><c>true</c>, if visible was set, <c>false</c> otherwise.</returns>
	/// <param name="b">If set to <c>true</c> b.</param>
	public bool setVisible(bool b) {
		// Returns false, changing nothing, if any of the five references is missing. Otherwise the
		// button, background and frame take the value and are marked dirty, and the frame
		// component and plates receive the same value.
		if (this.endButton == null) {
			return false;
		}
		
		if (this.listBg == null) {
			return false;
		}
		
		if (this.frameComponent == null) {
			return false;
		}
		
		if (this.plateParentComponent == null) {
			return false;
		}

		if (this.frame == null) {
			return false;
		}

		this.endButton.visible = b;
		this.listBg.visible = b;
		this.frame.visible = b;

		this.endButton.DirtyFlag = true;
		this.listBg.DirtyFlag = true;
		this.frame.DirtyFlag = true;

		this.frameComponent.setVisible(b);
		this.plateParentComponent.SetVisible(b);

		return true;
	}

	public void DestroySafety() {
		// The plates are destroyed before this object.
		this.plateParentComponent.DestroySafety();
		destroySafety(this.gameObject);
	}
	
	/// <param name="id">Identifier.</param>
	private void setNamekoIcon(string id) {
		var nameko = AppHelper.GetNamekoNoFromId(id);
	}
	
	/// <summary>
	/// プレートに各種ボタンのコールバックを設定する
	/// </summary>
	public void setCallback() {
		// ナメコをクリックした時のコールバックを設定
		for (int i = 0; i < this.plateParentComponent.PlatesNum; i++) {
			// Copies the loop index so each closure keeps its own plate index rather than sharing
			// the loop variable.
			int count = i;

			// プレートの当たり判定を押していたらプレートを押していたというフラグをたてる
			this.plateParentComponent.PlateComponent[count].Col.AddOnMouseDownCallback("NamekoPlateSel",
			                                                                            (string arg1, UserInput.KeyState arg2) => {
				var pos = UserInput.MousePositionRay.origin;
				// Touches whose ray origin lies outside y -336 to 336 are ignored.
				if (pos.y > 336 || pos.y < -336) {
					return true;
				}
				
				if (arg1.CompareTo("NamekoPlateSel") != 0)
					return true;
				
				// Both handlers do nothing while IsClick is false or the plate is locked. On a
				// valid press the down handler only plays the click sound.
				if (!this.plateParentComponent.IsClick)
					return true;
				
				if (!plateParentComponent.PlateComponent[count].IsCanLook) {
					return true;
				}
				SystemScene.aamc.PlayButtonClick();

				return true;
			});

			// プレートの当たり判定を離したときにプレートが押されていたらナメコの詳細のプレハブを押され
			this.plateParentComponent.PlateComponent[count].Col.AddOnMouseUpCallback("NamekoPlateSel",
			                                                                          (string arg1, UserInput.KeyState arg2) => {
				var pos = UserInput.MousePositionRay.origin;
				if (pos.y > 336 || pos.y < -336) {
					return true;
				}
				
				if (!this.plateParentComponent.IsClick)
					return true;


				if (arg1.CompareTo("NamekoPlateSel") != 0)
					return true;
				if (!plateParentComponent.PlateComponent[count].IsCanLook) {
					return true;
				}

				// The state is saved and set to None so onUpdate stops handling the list while the
				// detail opens. It is restored at once if the entry has no level data, otherwise
				// by the detail's OnExit.
				State backupState = this.state;
				this.state = State.None;

				// 現在のナメコを設定し
				this.currentNamekoNo = count;
				this.currentNamekoData = plateParentComponent.getNamekoData(count);

				this.setNamekoIcon(this.currentNamekoData.Id);
				var tmp = this.systemScene.LevelDataListProp;
				var Leveldata = tmp.getData(this.currentNamekoData.Id);
				
				if(Leveldata == null) {
					this.state = backupState;
					return true;
				}

				// The plate is marked open before the detail prefab is loaded.
				plateParentComponent.SetOpen(count);

				// ナメコの詳細を遷移する
				this.isFirstSelectDone = true;

				// The prefab loads asynchronously on SystemScene.ForCoroutineObj. The instance is
				// parented under SystemScene.InstantiateObjects and receives currentNamekoData as
				// it stands when the load completes.
				ResourceLoader<UnityEngine.Object> loader = new ResourceLoader<UnityEngine.Object>();
				loader.StartLoading(SystemScene.ForCoroutineObj,"common/Prefabs/NamekoZukanDetail",
				                    (arg) => {
					var obj = Instantiate(loader.Resource) as GameObject;
					obj.transform.parent = SystemScene.InstantiateObjects.transform;
					NamekoZukanDetail root = obj.GetComponent<NamekoZukanDetail>();
					root.CurrentNamekoData = this.currentNamekoData;
					// Closing the detail schedules its removal and puts this list back into the
					// saved state.
					root.OnExit = () => {
						root.DestroyThisOnLastUpdate();
						this.state = backupState;
					};
				});
				return true;
			});
		}
	}
	
	/// <summary>
	/// ボタン画像を押されていない状態に戻す
	/// </summary>
	private void buttonPressReset() {
		// Runs every frame. onEndButtonButton sets 944 again while the button is held, so the
		// pressed image lasts only during the hold.
		endButton.TextureSourceTop = 864;
		endButton.DirtyFlag = true;
	}
	
	private void FadeIn() {
		endButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount(), () => {
			zukanMenu.gameObject.SetActive(false);
		});
		listBg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		this.frameComponent.FadeIn();
	}
	
	private void FadeOut() {
		endButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () => {
			this.DestroySafety();
			Resources.UnloadUnusedAssets();
		});
		listBg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		this.plateParentComponent.FadeOut();
		this.frameComponent.FadeOut();
	}
	
	private void begin() {
		// Colliders stay off while the state switches and the menu is hidden, then they are
		// re-enabled.
		this.setCollidorActive(false);
		
		this.state = State.Update;
		
		this.zukanMenu.gameObject.SetActive(false);
		this.setCollidorActive(true);
	}

	private void end() {
		// Disables the colliders, destroys the plates and this object, unloads unused assets,
		// shows the menu again, and calls OnExit last.
		this.setCollidorActive(false);
		this.DestroySafety();
		Resources.UnloadUnusedAssets();
		this.zukanMenu.gameObject.SetActive(true);
		OnExit();
	}

	/// <summary>
	/// コリジョンのアクティブを設定する
	/// </summary>
	/// <param name="b"></param>
	private void setCollidorActive(bool b) {
		endButton.IsMeshCollider = b;
		m_collision.IsMeshCollider = b;
	}

	private void onEndButtonUp() {
		// Unless HakenState is Haken, obikiyose entries are added from the master list before the
		// screen closes.
		if(userData.HakenState != UserData.EnumHakenState.Haken) {
			userData.AddObikiyoseNameko(systemScene.NamekoDataListProp);
		}

		this.zukanMenu.gameObject.SetActive(false);

		this.end();
		state = State.None;
		// Reads StartId, StartPos and Move from the plate parent after end. It stores them through
		// ScanNamekoZukanScrollParam together with the sort type as an int and isShoujun.
		scanScrollParam();
	}

	private void onEndButtonButton() {
		endButton.TextureSourceTop = 944;
		endButton.DirtyFlag = true;
		isEndTouch = true;
	}

	private void onEndButtonDown() {
		SystemScene.aamc.PlayButtonClick();
	}

	private void scanScrollParam() {
		Debug.Log("scanScrollParam startId : " + this.plateParentComponent.StartId);
		Debug.Log("scanScrollParam startPos : " + this.plateParentComponent.StartPos);
		Debug.Log("scanScrollParam move : " + this.plateParentComponent.Move);
		Debug.Log("scanScrollParam sortType : " + (int)this.sortType);
		Debug.Log("scanScrollParam isShoujun : " + this.isShoujun);
		userData.ScanNamekoZukanScrollParam(
			this.plateParentComponent.StartId,
			this.plateParentComponent.StartPos,
			this.plateParentComponent.Move,
			(int)this.sortType,
			this.isShoujun
		);
	}

	/// <summary>
	/// Called by the detail view when it closes, to refresh the plates' new marks.
	/// </summary>
	public void UpdateKoushinMark() {
		this.plateParentComponent.UpdateKoushinMark();
	}
}
