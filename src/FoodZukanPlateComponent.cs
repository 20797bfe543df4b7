/*
 * Drives one plate in the food list. It finds its background, name texts, loading icon, icon
 * sprite and mark by child name, starts hidden, and offers setters to fill in its contents.
 * Whether the food is cooked decides the icon tint and which name text is shown, and it sets
 * IsCanLook, which the list's plate handlers check before reacting.
 */
using UnityEngine;
using LocalExt;

public class FoodZukanPlateComponent : LocalMono {
    const int m_ICON_ROW_NUM = 8;

    enum State
    {
        None = 0,

        Loading,
        Update,
    }


    public int PlateNo = -1;
    public bool IsCanLook = false;

    SimplePolygon           koushinMark;
    SystemScene             systemScene;
    SimplePolygon           bg;
    string                  itemId = string.Empty;
    TextMesh                name;
    TextMesh                nameUnknown;
    SsSprite                loading;
    MySprite                itemSprite;
    ResourceLoader< Texture > texLoader;
    State                   state;

    /// <summary>
    /// The background polygon doubles as the plate's click target; FoodZukanList attaches its press
    /// and release handlers to it.
    /// </summary>
    public SimplePolygon Col {
        get { return bg; }
    }

    public void SetMaterial(Material mat) {
        bg.SetMaterial(mat);
    }

    protected override void onAwake() {
        base.onAwake();
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        texLoader   = new ResourceLoader<Texture>();
        bg          = this.GetComponentFromChildren<SimplePolygon>("PlateBG");
        name        = this.GetComponentFromChildren<TextMesh>("PlateName");
        nameUnknown = this.GetComponentFromChildren<TextMesh>("PlateNameUnknown");
        loading     = this.GetComponentFromChildren<SsSprite>("LoadingIcon");
        itemSprite  = this.GetComponentFromChildren<MySprite>("PlateIconSprite");
        koushinMark = this.GetComponentFromChildren<SimplePolygon>("KoushinMark");

        // Starts with the loading icon off and the plate hidden until it is filled in and shown.
        setLoadingActive(false);
        SetVisible(false);
    }

    protected override void onStart() {
        base.onStart();
    }

    protected override void onUpdate() {
        base.onUpdate();
    }

    /// <summary>
    /// Toggles the background and the icon object, while setVisible below toggles the background
    /// and the name object instead.
    /// </summary>
    public bool SetVisible(bool b) {
        if (bg == null) return false;
        bg.visible = b;
        itemSprite.gameObject.SetActive(b);
        return true;
    }

    /// <summary>
    /// An uncooked plate tints its icon black, shows the unknown-name text and clears IsCanLook. A
    /// cooked plate keeps the icon's own colours and shows the real name.
    /// </summary>
    void setPlateOnOff(bool b) {
        if (b) {
            itemSprite.thisRenderer.color = new Color(1,1,1);
            name.gameObject.SetActive(true);
            nameUnknown.gameObject.SetActive(false);

            IsCanLook = true;
        } else {
            itemSprite.thisRenderer.color = new Color(0, 0, 0);
            name.gameObject.SetActive(false);
            nameUnknown.gameObject.SetActive(true);

            IsCanLook = false;
        }
    }

    public void SetIsNew(FoodZukanData.OpenState state, bool isCooked) {
        // The mark shows only for New and cooked together. For example, New but uncooked hides the
        // mark and darkens the plate.
        var urabeStatus = state == FoodZukanData.OpenState.New && isCooked;
        koushinMark.visible = urabeStatus;
        koushinMark.DirtyFlag = true;

        setPlateOnOff(isCooked);
    }

    public void setPlateName(string i_str) {
        name.text = i_str;
    }

    public void setItemNum(int i_num) {
        string numStr = string.Format("{0}", i_num);

        DialogMsgDataList list = systemScene.DialogMsgDataListProp;

        string format = list.getData("gamen03_002").Msg;
        string msg    = format.Replace("{num}", numStr);
    }

    public void SetIsTemp(bool b) {
        if (b) {
            // Switches the background between two texture offsets.
            bg.TextureSourceTop = 944;
        } else {
            bg.TextureSourceTop = 864;
        }
        bg.DirtyFlag = true;
    }

    public bool setIconLoading(string id) {
        int foodNo = AppHelper.GetFoodNoFromId(id);
        // The sprite index is the food number looked up from the id; the method always returns
        // true.
        itemSprite.SetSprite( foodNo );

        return true;
    }

    public void setLoadingActive(bool b) {
        if (loading == null) return;
        loading.GetComponent<Renderer>().enabled = b;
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
        texLoader.UnLoadAsset();
    }

    /// <summary>
    /// Unloads the texture before destroying, and passes this component itself rather than its
    /// GameObject.
    /// </summary>
    public void destroySafety() {
        UnloadTexture();
        destroySafety(this);
    }

    public void SetCollidorActive(bool b) {
        bg.IsMeshCollider = b;
    }

    public bool setVisible( bool b ) {
        if ( bg == null ) return false;
        bg.visible = b;
        name.gameObject.SetActiveRecursively(b);
        return true;
    }
}
