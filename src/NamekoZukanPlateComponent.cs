/*
 * Drives one plate in the collection list. The plate has a background polygon that also serves as
 * the touch collider, a name text, an unknown-name text, an icon sprite, a loading icon and a new
 * mark. onAwake looks up these children, then hides the loading icon and the plate. SetIsNew sets
 * both the new mark and the open or locked look. IsCanLook records the result for the list's tap
 * handlers.
 */
using UnityEngine;
using System;
using LocalExt;

public class NamekoZukanPlateComponent : LocalMono {
	/// <summary>
	/// True only after SetIsNew receives a state other than Close. The list's plate handlers ignore
	/// taps while it is false.
	/// </summary>
	public bool IsCanLook;

	/// <summary>
	/// 現在のプレート番号
	/// </summary>
	public int PlateNo = -1;

	/// <summary>
	/// 該当のナメコのアイテムID
	/// </summary>
	private string itemId = string.Empty;

	// パレットアニメーションの制御変数
	private const int m_ICON_ROW_NUM = 8;

	/// <summary>
	/// カレクトアイコン
	/// </summary>
	private SimplePolygon koushinMark;

	/// <summary>
	/// システムシーンのスクリプト
	/// </summary>
	SystemScene systemScene;

	/// <summary>
	/// 背景のシンプルポリゴン
	/// </summary>
	private SimplePolygon bg;
	/// <summary>
	/// ナメコ名テキスト
	/// </summary>
	private TextMesh name;
	private TextMesh nameUnknown;
	/// <summary>
	/// 読み込みアイコンスプライト
	/// </summary>
	private SsSprite loading;

	/// <summary>
	/// アイコン表示スプライト
	/// </summary>
	private MySprite itemSprite;

	/// <summary>
	/// アイコンのテクスチャローダー
	/// </summary>
	private ResourceLoader<Texture> texLoader;

	/// <summary>
	/// 現在の状態
	/// </summary>
	private State state;

	/// <summary>
	/// 状態列挙
	/// </summary>
	enum State
	{
		None = 0,
		Loading,
		Update,
	}

	/// <summary>
	/// The background polygon doubles as the collider that NamekoZukanList registers its plate
	/// callbacks on.
	/// </summary>
	public SimplePolygon Col{
		get{return this.bg;}
	}

	public void SetMaterial(Material mat) {
		bg.SetMaterial(mat);
	}

	protected override void onAwake() {
		base.onAwake();
		this.systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

		this.texLoader = new ResourceLoader<Texture>();

		bg = this.GetComponentFromChildren<SimplePolygon>("PlateBG");
		name = this.GetComponentFromChildren<TextMesh>("PlateName");
		nameUnknown = this.GetComponentFromChildren<TextMesh>("PlateNameUnknown");
		loading = this.GetComponentFromChildren<SsSprite>("LoadingIcon");
		itemSprite = this.GetComponentFromChildren<MySprite>("PlateIconSprite");
		this.koushinMark = this.GetComponentFromChildren<SimplePolygon>("KoushinMark");
		
		setLoadingActive(false);

		// The plate stays hidden until a caller shows it.
		SetVisible(false);
	}

	protected override void onStart() {
		base.onStart();
	}

	protected override void onUpdate() {
		base.onUpdate();

	}
	/// <returns><c>true</c>, if visible was set, <c>false</c> otherwise.</returns>
	/// <param name="b">If set to <c>true</c> b.</param>
	public bool SetVisible(bool b) {
		// Returns false, changing nothing, when the background is missing. Otherwise it toggles
		// the background and the icon's GameObject.
		if (this.bg == null)
			return false;
		
		this.bg.visible = b;
		
		this.itemSprite.gameObject.SetActive(b);

		return true;
	}

	/// <summary>
	/// プレートの開閉状態によってナメコのプレートの色を調整する
	/// </summary>
	/// <param name="b"></param>
	private void setPlateOnOff(bool b) {
		// Open plates show the icon in white with the real name. Locked ones tint the icon black
		// and show the unknown-name text instead.
		if(b){
			this.itemSprite.thisRenderer.color = new Color(1f,1f,1f);
			this.name.gameObject.SetActive(true);
			this.nameUnknown.gameObject.SetActive(false);
			IsCanLook = true;
		}
		else{
			this.itemSprite.thisRenderer.color = new Color(0f,0f,0f);
			this.name.gameObject.SetActive(false);
			this.nameUnknown.gameObject.SetActive(true);
			IsCanLook = false;
		}
	}

	/// <summary>
	/// 開放状態によって新着マークとプレートの表示を調整する
	/// </summary>
	/// <param name="state"></param>
	public void SetIsNew(NamekoZukanData.OpenState state) {
	    // Only New shows the mark, while any state other than Close counts as open. For example,
	    // New gives the mark and the open look, and Close gives no mark and the locked look.
	    bool isNew = state == NamekoZukanData.OpenState.New;
		this.koushinMark.visible = isNew;
		this.koushinMark.DirtyFlag = true;
		this.setPlateOnOff(state != NamekoZukanData.OpenState.Close);
	}


	/// <summary>
	/// ナメコのプレートの名前を設定する
	/// </summary>
	/// <param name="i_str"></param>
	public void setPlateName(string i_str) {
		this.name.text = i_str;
	}

	public void setItemNum(int i_num) {
		// 所持数を0から言語ファイルのテキストにいれて
		string num = string.Format ("{0}", i_num);
		var str = systemScene.DialogMsgDataListProp;
		string textStr = str.getData ("gamen03_002").Msg;
		string returnStr = textStr.Replace ("{num}", num);
	}

	/// <summary>
	/// テンポラリフラグが立ってたら色管理を変更
	/// </summary>
	/// <param name="b"></param>
	public void SetIsTemp(bool b) {
		// Uses 944 when the flag is set and 864 otherwise, the same pair the list's end button
		// uses for pressed and unpressed.
		if (b) {
			this.bg.TextureSourceTop = 944;
		} else {
			this.bg.TextureSourceTop = 864;
		}
		this.bg.DirtyFlag = true;
	}

	/// <returns><c>true</c>, if icon loading was set, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	public bool setIconLoading(string id) {
		// AppHelper converts the id to a number, which is used as the sprite index; the method
		// always returns true.
		var nameko = AppHelper.GetNamekoNoFromId(id);
		this.itemSprite.SetSprite(nameko);
		return true;
	}

	/// <param name="b">If set to <c>true</c> b.</param>
	public void setLoadingActive(bool b) {
		if (this.loading == null) {
			return;
		}

		this.loading.GetComponent<Renderer>().enabled = b;
	}

	public void FadeOut() {
		bg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		name.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
	}

	public void FadeIn() {
		bg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		name.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
	}

	public void UnloadTexture() {
		this.texLoader.UnLoadAsset();
	}

	public void destroySafety() {
		// The texture loader is unloaded before the component is destroyed.
		this.UnloadTexture();
		LocalMono.destroySafety(this);
	}

	/// <param name="b"></param>
	public void SetCollidorActive(bool b) {
		this.bg.IsMeshCollider = b;
	}

	/// <summary>
	/// Unlike SetVisible, this variant toggles the name text recursively rather than the icon.
	/// </summary>
	public bool setVisible(bool b) {
		if (this.bg == null) {
			return false;
		}
		
		this.bg.visible = b;
		this.name.gameObject.SetActiveRecursively(b);
		return true;
	}
}
