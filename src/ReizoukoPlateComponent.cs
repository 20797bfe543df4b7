/*
 * Drives one plate of the scrolling list: background, name and count text, food icon, loading
 * icon, three mark polygons and a selection cursor, all found by child name in onAwake.
 * ReizoukoPlateParent instantiates each plate, sets PlateNo and PlateParentComponent, and binds it
 * to a foodList entry by setting FoodListNo and calling the setters during layout. Each frame
 * onUpdate asks the parent whether FoodListNo is the selected entry and shows the cursor only
 * inside a vertical window, and only after SetCursorActive(true).
 * SystemScene.IsReizoukoFromObentou switches the count text template and leaves the koushin mark
 * untouched.
 */
using UnityEngine;
using LocalExt;
  
public class ReizoukoPlateComponent : LocalMono
{
    /// <summary>
    /// 状態
    /// </summary>
    private enum State
    {
        /// <summary>
        /// 初期状態
        /// </summary>
        None,
        /// <summary>
        /// 読み込み中
        /// </summary>
        Loading,
        Update,
    };
 
    private const int m_ICON_ROW_NUM = 8;   // アイコンの1行あたりの数

    /// <summary>
    /// Gate for SetCursorVisible: false until SetCursorActive(true), and while false the cursor
    /// keeps whatever visibility it had.
    /// </summary>
    private bool isCursorActive;

    public ReizoukoPlateParent PlateParentComponent;

    /// <summary>
    /// 現在のプレートの番号（０番から）
    /// </summary>
    public int PlateNo = -1;

    /// <summary>
    /// 食品データのリストの番号
    /// </summary>
    public int FoodListNo = -1;

    private SimplePolygon cursor;
    private SimplePolygon koushinMark;

    private SystemScene systemScene;
 
    private SimplePolygon bg = null;	// プレートの背景
    private TextMesh m_name;			// 食材名
    private TextMesh itemNum;			// 食材数 or （降順並び時は）経験値？
    private string itemId = string.Empty;

    private SsSprite loading;    // ローディング画像
    private SimplePolygon tsukureruMark;
    private SimplePolygon obentouMark;

    MySprite itemSprite;	// 食材アイコン表示用
    
    ResourceLoader<Texture> currentExtResourceLoader;
    /// <summary>
    /// 素材貼り付け用のローダー
    /// </summary>
    protected ResourceLoader<Texture> texLoader;
    /// <summary>
    /// 状態変数
    /// </summary>
    private State state = State.None;

    /// <summary>
    /// Exposes the background polygon, which also serves as the plate's mesh collider toggled by
    /// SetCollidorActive.
    /// </summary>
    public SimplePolygon Col {
        get {
            return bg;
        }
    }

    public void SetMaterial(Material mat)
    {
        bg.SetMaterial(mat);
    }

    /// <summary>
    /// Awake
    /// </summary>
    protected override void onAwake()
    {
        base.onAwake();

        // Found by object name, so an object named SystemScene must exist when the plate awakes.
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        
        texLoader = new ResourceLoader<Texture>();

        bg = this.GetComponentFromChildren<SimplePolygon>("PlateBG");
        m_name = this.GetComponentFromChildren<TextMesh>("PlateName");
        itemNum = this.GetComponentFromChildren<TextMesh>("PlateItemNum");
        loading = this.GetComponentFromChildren<SsSprite>("LoadingIcon");
        itemSprite = this.GetComponentFromChildren<MySprite>("PlateIconSprite");
        tsukureruMark = this.GetComponentFromChildren<SimplePolygon>("TsukureruMark");
        obentouMark = this.GetComponentFromChildren<SimplePolygon>("ObentouMark");
        koushinMark = this.GetComponentFromChildren<SimplePolygon>("KoushinMark");
        cursor = this.GetComponentFromChildren<SimplePolygon>("Cursor");

        // The loading icon starts hidden; the parent shows it when no cached texture matches the
        // plate's food.
        setLoadingActive( false );
        SetVisible(true);
    }
    
    /// <summary>
    /// Start
    /// </summary>
    protected override void onStart()
    {
        base.onStart();
    }

    /// <summary>
    /// Update
    /// </summary>
    protected override void onUpdate()
    {
        base.onUpdate();

        // The cursor follows the selected entry but is shown only while the plate's local y lies
        // between 20 and 325 inclusive; for example y = 330 or y = 10 hides it, y = 100 shows it.
        if (PlateParentComponent.IsSelectedPlate(FoodListNo))
        {
            float y = transform.localPosition.y;
            if ( (325.0f < y) || (20.0f > y) ) {
                SetCursorVisible(false);
            } else {
                SetCursorVisible(true);
            }
        }
        else
        {
            SetCursorVisible(false);
        }

    }

    public void SetCursorVisible(bool b)
    {
        // Because of this gate, calls from onUpdate and from the parent's adjustCell have no
        // effect until the parent enables cursors.
        if (!isCursorActive) return;

        cursor.visible = b;
        cursor.DirtyFlag = true;
    }

    /// <summary>
    /// 表示・非表示の設定
    /// </summary>
    /// <param name="i_b">trueならば、表示</param>
    /// <returns>表示・非表示の設定に成功した時、true、それ以外はfalse</returns>
    public bool SetVisible(bool i_b)
    {
        if(bg == null){
            return false;
        }
        bg.visible = i_b;
        return true;
    }


    public void SetIsNew(bool isCheckedRecipe)
    {
        // 厨房から持ってくる時は非表示にしてみる
        if (systemScene.IsReizoukoFromObentou) return;
        // The mark is shown while isCheckedRecipe is false and hidden once it is true.
        koushinMark.visible = !isCheckedRecipe;
        koushinMark.DirtyFlag = true;
    }

    public void SetTsukureruMarkVisible(bool b)
    {
        tsukureruMark.visible = b;
        tsukureruMark.DirtyFlag = true;
    }

    public void SetObentouMarkVisible(bool b)
    {
        obentouMark.visible = b;
        obentouMark.DirtyFlag = true;
    }

    public void setPlateName( string i_str ){
        m_name.text = i_str;
    }
  
    public void setItemNum( int num1, int num2 = 0){
        DialogMsgDataList msgList = systemScene.DialogMsgDataListProp;
        // The obentou template receives two numbers through {num1} and {num2}; the normal template
        // receives only {num} and ignores num2. For example num1 = 3 and num2 = 1 replace {num1}
        // with "3" and {num2} with "1".
        if (systemScene.IsReizoukoFromObentou) {
            // 厨房から食材持ってくる時
            // GC61：４行目は弁当作成済みの時だけ表示
            string ItemNum1 = string.Format("{0}", num1);
            string ItemNum2 = string.Format("{0}", num2);
            string oldString = msgList.getData("gamen02_006").Msg;
            string newString = oldString.Replace("{num1}", ItemNum1);
            newString = newString.Replace("{num2}", ItemNum2);

            itemNum.text = newString;
        } else { 
            // 通常時
            string ItemNum1 = string.Format("{0}", num1);

            string oldString = msgList.getData("gamen01_004").Msg;
            string newString = oldString.Replace("{num}", ItemNum1);

            itemNum.text = newString;
        }
    }
    public bool SetIcon(string id) {
        // The id is converted to a food number that selects the sprite; the result is always true.
        int itemNo = AppHelper.GetFoodNoFromId( id );
        itemSprite.SetSprite(itemNo);
        return true;
    }


    /// <summary>
    /// ロード中アイコンの出し分け
    /// </summary>
    public void setLoadingActive(bool b) {
        // Only the renderer is toggled, so the icon's GameObject stays active while hidden.
        if (loading == null) return;

        // 最初はoff
        ((SsSprite)loading).GetComponent<Renderer>().enabled = b;
    }

    public void FadeOut()
    {
        // Only the background and the two text meshes fade; the icon, marks and cursor keep their
        // alpha.
        bg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        m_name.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        itemNum.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
    }

    public void FadeIn()
    {
        bg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        m_name.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        itemNum.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
    }

    /// <summary>
    /// テクスチャを削除する
    /// </summary>
    public void UnloadTexture()
    {
        texLoader.UnLoadAsset();
    }

    /// <summary>
    /// 安全に削除する
    /// </summary>
    public void destroySafety()
    {
        // The texture loader is released first, then the component is destroyed through LocalMono.
        UnloadTexture();
        LocalMono.destroySafety(this);
    }

    public void SetCollidorActive( bool b )
    {
        bg.IsMeshCollider = b;
    }

    /// <summary>
    /// Unlike SetVisible, also changes the cursor, marks both polygons dirty, and activates or
    /// deactivates the name object with its children; the count text is left as it is.
    /// </summary>
    public bool setVisible(bool b){
        if(bg == null){
            return false;
        }

        bg.visible = b;
        cursor.visible = b;
        bg.DirtyFlag = true;
        cursor.DirtyFlag = true;

        m_name.gameObject.SetActiveRecursively( b );

        return true;
    }

    public void SetCursorActive(bool b)
    {
        // Set for every plate at once through the parent's SetPlateCursorActive.
        isCursorActive = b;
    }

}
