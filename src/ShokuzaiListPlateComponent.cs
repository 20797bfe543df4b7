/*
 * Drives one row of the ingredient list: a background polygon that also carries the row's touch
 * collider, a name text, a count text, an icon sprite and a loading icon, all found by child name
 * in onAwake. ShokuzaiListPlateParent creates the rows and fills them through setPlateName,
 * setItemNum and SetIcon each time it lays the list out.
 */
using UnityEngine;
using LocalExt;

public class ShokuzaiListPlateComponent : LocalMono {

    enum State
    {
        None,
        Loading,
        Update
    }

	const int m_ICON_ROW_NUM = 8;

	SimplePolygon clearMark;
    SystemScene systemScene;
    SimplePolygon bg;
	TextMesh m_name;
	SsSprite loading;
    string itemId = string.Empty;

    // 食材画像
    MySprite itemSprite;
    public int PlateNo = -1;
    TextMesh itemNum;
    ResourceLoader<Texture> texLoader;

    State state = State.None;

    /// <summary>
    /// Exposes the background polygon, which holds the row's mesh collider (see SetCollidorActive).
    /// </summary>
    public SimplePolygon Col
    {
        get
        {
            return bg;
        }
    }

    public void SetMaterial(Material mat)
    {
        bg.SetMaterial(mat);
    }

    protected override void onAwake()
    {
        base.onAwake();
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        texLoader = new ResourceLoader<Texture>();

        bg = this.GetComponentFromChildren<SimplePolygon>("PlateBG");
        m_name = this.GetComponentFromChildren<TextMesh>("PlateName");
		loading = this.GetComponentFromChildren<SsSprite>("LoadingIcon");
        clearMark = this.GetComponentFromChildren<SimplePolygon>("ClearMark");

		itemSprite = this.GetComponentFromChildren<MySprite>("PlateIconSprite");
		itemNum = this.GetComponentFromChildren<TextMesh>("PlateItemNum");

		// Each row starts hidden with its loading icon off until the list shows it through
		// SetVisible.
		setLoadingActive (false);
		SetVisible (false);
    }

    protected override void onStart()
    {
        base.onStart();
    }

    protected override void onUpdate()
    {
        base.onUpdate();
    }

    public bool SetVisible(bool b)
    {
        if (bg == null)
        {
            return false;
        }
        bg.visible = b;
        m_name.gameObject.SetActive(b);
        return true;
    }

    public bool SetIcon(string id)
    {
		// The sprite index comes from the ingredient id, not from the row's position in the list.
		int no = AppHelper.GetShokuzaiNoFromId (id);
		itemSprite.SetSprite (no);
		return true;
    }

    public void setPlateName(string i_str)
    {
        m_name.text = i_str;
    }

    public void setItemNum(int i_num)
    {
        // The count goes into the localized template "gamen01_004" in place of {num}; e.g. 3
        // replaces {num} with "3" and the rest of the wording comes from the dialog message data.
        string tmpNum = string.Format("{0}", i_num);
        DialogMsgDataList list = systemScene.DialogMsgDataListProp;
        string msg = list.getData("gamen01_004").Msg;
        string text = msg.Replace("{num}", tmpNum);
        itemNum.text = text;
    }

    /// <summary>
    /// 状況に応じてクエプレートのテクスチャを入れ替える
    /// </summary>
    public void SetIsTemp(bool b)
    {
        // 944 and 864 are the same source offsets ShokuzaiList uses for its held and released end
        // button; DirtyFlag is set after each change, as elsewhere in these files.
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
        int no = AppHelper.GetNamekoNoFromId(id);
		return true;
    }

    public void setLoadingActive(bool b)
    {
        // Only the renderer is toggled, so the icon object stays active; nothing happens when no
        // LoadingIcon child was found.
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

    public void destroySafety()
    {
        // The texture loader's asset is released before the component itself is passed to the
        // inherited destroySafety.
        UnloadTexture();
        destroySafety(this);
    }

    public void SetCollidorActive(bool b)
    {
        bg.IsMeshCollider = b;
    }

    /// <summary>
    /// Same as SetVisible except that the name object is switched with SetActiveRecursively.
    /// </summary>
    public bool setVisible(bool b)
    {
        if (bg == null) { return false; }
        bg.visible = b;
        m_name.gameObject.SetActiveRecursively(b);

        return true;
    }
}
