/*
 * One row plate of the tutorial list. onAwake caches the background polygon, the name text, the
 * loading icon and the clear mark from named children, then hides the icon and the plate. The
 * plate parent drives the name, material, visibility, fades and collider through these methods.
 * Col exposes the background so the list screen can attach tap callbacks to it, and destroySafety
 * unloads the texture loader before the component is destroyed.
 */
using UnityEngine;
using LocalExt;

public class TutorialListPlateComponent : LocalMono
{
	public int PlateNo = -1;

	private enum State
	{
		None,
		Loading,
		Update,
	}
	private const int m_ICON_ROW_NUM = 8;
	private SimplePolygon clearMark;
	private SystemScene systemScene;
	private SimplePolygon bg;
	private TextMesh m_name;
	private string itemId = string.Empty;
	private SsSprite loading;
	private ResourceLoader<Texture> texLoader;
	private State state;

	/// <summary>
	/// The background polygon also serves as the tap collider.
	/// </summary>
	public SimplePolygon Col
	{
		get { return bg; }
	}

	public void SetMaterial(Material mat)
	{
		bg.SetMaterial(mat);
	}

	protected override void onAwake()
	{
		base.onAwake();
		systemScene = UnityEngine.GameObject.Find("SystemScene").GetComponent<SystemScene>();
		texLoader = new ResourceLoader<Texture>();
		bg = this.GetComponentFromChildren<SimplePolygon>("PlateBG");
		m_name = this.GetComponentFromChildren<TextMesh>("PlateName");
		loading = this.GetComponentFromChildren<SsSprite>("LoadingIcon");
		clearMark = this.GetComponentFromChildren<SimplePolygon>("ClearMark");
		setLoadingActive(false);
		SetVisible(false);
	}

	protected override void onStart()
	{
		base.onStart();
	}

	protected override void onUpdate()
	{
		base.onUpdate();
	}

	/// <summary>
	/// Returns false without changes if PlateBG was not found; the name object is toggled with
	/// SetActive.
	/// </summary>
	public bool SetVisible(bool b)
	{
		if (bg == null) { return false; }
		bg.visible = b;
		m_name.gameObject.SetActive(b);
		return true;
	}

	/// <summary>
	/// Does nothing when the plate has no ClearMark child.
	/// </summary>
	public void SetIsClear(bool b)
	{
		if (clearMark == null)
		{
			return;
		}
		clearMark.visible = b;
		clearMark.DirtyFlag = true;
	}

	public void setPlateName(string i_str)
	{
		m_name.text = i_str;
	}

	public void setItemNum(int i_num)
	{
		string numStr = string.Format("{0}", i_num);
		DialogMsgDataList dialogMsgDataList = systemScene.DialogMsgDataListProp;
		string numMsg = dialogMsgDataList.getData("gamen03_002").Msg;
		numMsg = numMsg.Replace("{num}", numStr);
	}

	/// <summary>
	/// Uses the same pressed (944) and released (864) texture offsets as the list's end button.
	/// </summary>
	public void SetIsTemp(bool b)
	{
		if (b)
		{
			bg.TextureSourceTop = 944;
		}
		else
		{
			bg.TextureSourceTop = 864;
		}
		bg.DirtyFlag = true;
	}

	public bool setIconLoading(string id)
	{
		int namekoNo = AppHelper.GetNamekoNoFromId(id);
		return true;
	}

	public void setLoadingActive(bool b)
	{
		if (loading == null) { return; }
		loading.GetComponent<Renderer>().enabled = b;
	}

	public void FadeOut()
	{
		bg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		m_name.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());

	}

	public void FadeIn()
	{
		bg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		m_name.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
	}

	public void UnloadTexture()
	{
		texLoader.UnLoadAsset();
	}

	/// <summary>
	/// The texture is unloaded before the component is destroyed, so the loader is released first.
	/// </summary>
	public void destroySafety()
	{
		UnloadTexture();
		LocalMono.destroySafety(this);
	}

	public void SetCollidorActive(bool b)
	{
		bg.IsMeshCollider = b;
	}

	/// <summary>
	/// Same as SetVisible, except the name object is toggled with SetActiveRecursively.
	/// </summary>
	public bool setVisible(bool b)
	{
		if (bg == null) { return false; }
		bg.visible = b;
		m_name.gameObject.SetActiveRecursively(b);
		return true;
	}
}
