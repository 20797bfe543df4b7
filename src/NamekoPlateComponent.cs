/*
 * Drives one plate in a scrollable nameko list: it shows a name, level, icon, favourite mark and
 * outing mark, and reports outing-mark clicks to the owning list. onAwake looks up child parts by
 * name and starts the plate hidden. The owner must then set PlateNo and PlateParentComponent and
 * call the setters. Each SimplePolygon change is followed by setting its DirtyFlag. onUpdate asks
 * the parent whether this plate is selected and shows the cursor only while the plate sits inside
 * a vertical band.
 */
using System;
using UnityEngine;
using LocalExt;

public class NamekoPlateComponent : LocalMono
{
	/// <summary>
	/// Stays -1 until the owner assigns it; onUpdate compares it with the parent's selection.
	/// </summary>
	public int PlateNo = -1;
	/// <summary>
	/// While false, SetCursorVisible does nothing, although SetVisible still writes cursor.visible
	/// directly.
	/// </summary>
	private bool isCursorActive = false;
	/// <summary>
	/// Dereferenced without a null check in onUpdate and in the click callback, so it must be
	/// assigned before the first frame.
	/// </summary>
	public NamekoPlateParent PlateParentComponent;
	private SimplePolygon okiniiriMark;
	private SimplePolygon odekakeMark;
	private SimplePolygon cursor;
	private SystemScene systemScene;
	private SimplePolygon bg;
	private TextMesh m_name;
	private SsSprite loading;
	private MySprite itemSprite;
	private TextMesh level;
	private ResourceLoader<Texture> currentExtResourceLoader;
	private ResourceLoader<Texture> texLoader;
	private State state;
	private string itemId = string.Empty;

	const int m_ICON_ROW_NUM = 8;

	private enum State
	{
		None = 0,
		Loading = 1,
		Update = 2,
	}

	/// <summary>
	/// The background polygon also serves as the plate's collider; see SetCollidorActive.
	/// </summary>
	public SimplePolygon Col{
		get{return bg;}
	}
	public void SetMaterial(Material mat){
		bg.SetMaterial (mat);
	}

	public void SetOdekakeMarkActive(bool b)
	{
		odekakeMark.gameObject.SetActive (b);
	}
	public void SetPlateColor(bool b)
	{
		if (b)
		{
			bg.BaseColor = new Color(1f, 1f, 1f, 1f);
			odekakeMark.BaseColor = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			bg.BaseColor = new Color(0.7f, 0.7f, 0.7f, 1f);
			odekakeMark.BaseColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		}
	}

	protected override void onAwake ()
	{
		base.onAwake ();
		systemScene = GameObject.Find ("SystemScene").GetComponent<SystemScene> ();
		texLoader = new ResourceLoader<Texture> ();
		// Child names must match the plate's hierarchy.
		bg = this.GetComponentFromChildren<SimplePolygon> ("PlateBG");
		m_name = this.GetComponentFromChildren<TextMesh> ("PlateName");
		level = this.GetComponentFromChildren<TextMesh> ("PlateLevel");
		loading = this.GetComponentFromChildren<SsSprite> ("LoadingIcon");
		itemSprite = this.GetComponentFromChildren<MySprite> ("PlateIconSprite");
		cursor = this.GetComponentFromChildren<SimplePolygon> ("Cursor");
		okiniiriMark = this.GetComponentFromChildren<SimplePolygon> ("OkiniiriMark");
		okiniiriMark.visible = true;
		okiniiriMark.DirtyFlag = true;
		odekakeMark = this.GetComponentFromChildren<SimplePolygon> ("OdekakeMark");
		odekakeMark.visible = true;
		odekakeMark.DirtyFlag = true;

		// The plate stays hidden until the owner calls SetVisible(true).
		setLoadingActive (false);

		this.SetVisible (false);

		odekakeMark.AddOnMouseUpCallback (
			"NamekoPlateAll", (string arg1, UserInput.KeyState arg2) => {
				// The callback is registered under "NamekoPlateAll", but it checks the key again.
				// Every path returns true.
				if (arg1.CompareTo( "NamekoPlateAll" ) != 0)
				{
				   return true;
				}

				// Clicks count only while the parent reports IsClick.
				if (!PlateParentComponent.IsClick)
				{
					return true;
				}

				Vector3 origin = UserInput.MousePositionRay.origin;
				if(origin.y > 352f || origin.y < 16f)
				{
					return true;	//対象画面外クリックはキャンセル
				}

				PlateParentComponent.NamekoListConponent.OdekakeKirikae();

				return true;
			});
	}

	protected override void onStart ()
	{
		base.onStart ();
	}

	protected override void onUpdate ()
	{
		base.onUpdate ();

		if (PlateParentComponent.IsSelectedPlate (PlateNo)) {
			float localY = base.transform.localPosition.y;
			// Local y outside 20..325 hides the cursor: 330 hides it, and 200 shows it.
			if (localY > 325 || 20 > localY) {
				SetCursorVisible (false);
			} else {
				SetCursorVisible (true);
			}
		}
	}

	public void SetLevel(int l)
	{
		string levelStr = systemScene.DialogMsgDataListProp.getData ("gamen01_006").Msg;
		// Every "{num}" in the message template is replaced by l, so 12 yields the template with
		// "12" inserted.
		levelStr = levelStr.Replace("{num}", l.ToString());
		level.text = levelStr;
	}

	public void SetCursorActive(bool b)
	{
		isCursorActive = b;
	}

	public bool SetVisible (bool b)
	{
		// Returns false if onAwake has not yet set bg. The level text and both marks are left
		// unchanged.
		if (bg == null)
			return false;

		itemSprite.gameObject.SetActive (b);
		m_name.gameObject.SetActive (b);
		bg.visible = b;
		cursor.visible = b;
		bg.DirtyFlag = true;
		cursor.DirtyFlag = true;

		return true;
	}

	public void SetIsOkiniiri(bool b)
	{
		okiniiriMark.visible = b;
		okiniiriMark.DirtyFlag = true;
	}
	public void SetIsOdekake(bool b)
	{
		// Switches the outing mark between two texture columns on the same row, then tints the
		// plate with the same flag: true gives full white, false dims it.
		if (b)
		{
			odekakeMark.TextureSourceTop = 576;
			odekakeMark.TextureSourceLeft = 752;
		}
		else
		{
			odekakeMark.TextureSourceTop = 576;
			odekakeMark.TextureSourceLeft = 816;
		}
		odekakeMark.DirtyFlag = true;
		SetPlateColor(b);
		bg.DirtyFlag = true;
	}

	public void SetCursorVisible(bool b)
	{
		if(!isCursorActive)
		{
			return;
		}

		cursor.visible = b;
		cursor.DirtyFlag = true;
	}

	public void setPlateName(string i_str)
	{
		m_name.text = i_str.Shouryaku(7, 100);
	}
	public void setItemNum(int i_num)
	{
		string stackStr = string.Format ("{0}", i_num);
		DialogMsgDataList dmdl = systemScene.DialogMsgDataListProp;
		string msgFormat = dmdl.getData ("gamen03_002").Msg;
		string msg = msgFormat.Replace ("{num}", stackStr);
	}

	public void SetIsTemp(bool b)
	{
		// Selects the background texture row: 944 when b is true, otherwise 864.
		if(b)
		{
			bg.TextureSourceTop = 944;
		}
		else
		{
			bg.TextureSourceTop = 864;
		}
		bg.DirtyFlag = true;
	}

	public bool SetIcon(string id)
	{
		// The id is mapped to a number, which is used directly as the sprite index. The method
		// returns true in every case.
		int namekoNo = AppHelper.GetNamekoNoFromId (id);

		itemSprite.SetSprite (namekoNo);
		return true;
	}
	public void setLoadingActive(bool b){
		if (loading == null)
			return;
		// Only the renderer is toggled, so the loading icon object stays active.
		loading.GetComponent<Renderer> ().enabled = b;

	}

	public void FadeOut () {
		// Only the background and the name fade; the marks, icon and level keep their alpha.
		bg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());

		m_name.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
	}

	public void FadeIn () {
		bg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		
		m_name.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
	}

	public void UnloadTexture ()
	{
		texLoader.UnLoadAsset ();
	}
	
	public void destroySafety ()
	{

		// The texture is unloaded before the component is destroyed.
		UnloadTexture ();
		LocalMono.destroySafety (this);
	}

	public void SetCollidorActive(bool b)
	{
		bg.IsMeshCollider = b;
	}
	
	/// <summary>
	/// Unlike SetVisible, this method changes only the background and the name, and it activates
	/// the name's children recursively.
	/// </summary>
	public bool setVisible (bool b)
	{
		if (bg == null)
			return false;

		bg.visible = b;
		m_name.gameObject.SetActiveRecursively (b);
		return true;
	}
}
