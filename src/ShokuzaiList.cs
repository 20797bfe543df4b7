/*
 * Runs the ingredient list screen: a title, frame, background, back button and a scrolling set of
 * plates owned by ShokuzaiListPlateParent. onAwake finds its parts by object name, wires the back
 * button and scroll area callbacks, and moves to WaitPlateLoading; onStart starts loading the
 * language-specific screen material and hides everything. onUpdate waits until both the plates and
 * that material are ready, then applies the material, shows the screen and enters Update, where
 * touches scroll the plates and the back button or back key leaves. Leaving destroys the plates
 * and this object, closes the quest on IkuseiSceneProp and invokes OnExit.
 */
using UnityEngine;
using LocalExt;
using System;

public class ShokuzaiList : LocalMono
{
    public const int HoshiNum = 5;

    /// <summary>
    /// Loading is only the initial value: onAwake moves straight to WaitPlateLoading, begin moves
    /// to Update, and None stops all per-frame handling.
    /// </summary>
    enum State
    {
        None,
        Loading,
        WaitPlateLoading,
        Update
    }

    public enum Category
    {
        nameko = 0,
        Drink,
        ExFood,
        CategoryNum
    }

    public enum EnumSortType
    {
        Ohukuro,
        Hosonaga,
        Stamina,
        Sweet, // 甘い
        Spicy, // 辛い
        Rich,//濃厚

        Num,
        Max
    }

    SimplePolygon pageTitle; // 食材一覧タイトル

    public IkuseiScene IkuseiSceneProp; // 育成画面への参照

    SimplePolygon frame;

    MesWin07Component mesWin07 = new MesWin07Component();

    bool isFirstSelectDone; // 最初の決定が終わったらクエスト結果待ち

    UserData userData;

    SystemScene systemScene;

    /// <summary>
    /// isEndStart marks a press that began on the end button; isEndTouch records whether that press
    /// was seen in the current frame and is cleared at the start of each Update pass.
    /// </summary>
    bool isEndStart, isEndTouch;
    bool isNigasuStart, isNigasuTouch;
    bool isParamActive;

    SimplePolygon m_collision;

    GameObject m_plateParent; // プレートのすべての親

    ShokuzaiListPlateParent plateParentComponent; // プレートのスクロール

    SimplePolygon endButton;

    // 枠&その上に表示する注目クエストプレート群のスクリプトへの参照
    ListFrameComponent frameComponent;

    SimplePolygon listBg;

    QuestDataList currentQuestData;

    int currentQuestNo;

    // マテリアルのロード用
    ResourceLoader<Material> gamenMatLoader;

    // 食材画像ロード用
    ResourceLoader<Texture> texLoader;

    State state = State.Loading;

    /// <summary>
    /// Defaults to an empty lambda so end() can invoke it without a null check when nobody has
    /// subscribed.
    /// </summary>
    public System.Action OnExit = () => { };

    EnumSortType sortType;
    public EnumSortType SortType
    {
        get
        {
            return this.sortType;
        }
        set
        {
            this.sortType = value;
        }
    }

    bool isShoujun;
    public bool IsShoujun
    {
        get
        {
            return this.isShoujun;
        }
        set
        {
            this.isShoujun = value;
        }
    }

    GameObject keyItemParent;

    protected override void onAwake()
    {
        base.onAwake();
        isParamActive = false;
        userData = AppHelper.GetUserData();
        texLoader = new ResourceLoader<Texture>();
        frameComponent = GameObject.Find("ListFrameParent").GetComponent<ListFrameComponent>();
        keyItemParent = GameObject.Find("KeyItemParent");
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        pageTitle = this.GetComponentFromChildren<SimplePolygon>("PageTitle");
        frame = this.GetComponentFromChildren<SimplePolygon>("ListFrame");

        // 戻るボタン
        endButton = this.GetComponentFromChildren<SimplePolygon>("EndButton");
        // Source top 864 is the released look and 944 the held look; buttonPressReset restores 864
        // every frame.
        endButton.TextureSourceTop = 864;
        endButton.DirtyFlag = true;

        listBg = this.GetComponentFromChildren<SimplePolygon>("ListBg");

        m_plateParent = GameObject.Find("PlateParent");
        plateParentComponent = m_plateParent.GetComponent<ShokuzaiListPlateParent>();

        isShoujun = false;

        // Every callback ignores events whose tag is not "ShokuzaiListAll" and returns true in
        // every branch.
        endButton.AddOnMouseDownCallback("ShokuzaiListAll", (string arg1, UserInput.KeyState arg2) =>
        {
            if (arg1.CompareTo("ShokuzaiListAll") != 0)
            {
                return true;
            }
            isEndStart = true;
            isEndTouch = true;
            this.onEndButtonDown();
            return true;
        });
        // The held and release handlers need isEndStart, so a press that did not begin on the
        // button is never completed.
        endButton.AddOnMouseButtonCallback("ShokuzaiListAll", (string arg1, UserInput.KeyState arg2) =>
        {
            if (arg1.CompareTo("ShokuzaiListAll") != 0) { return true; }
            if (!isEndStart) { return true; }
            this.onEndButtonButton();
            return true;
        });
        endButton.AddOnMouseUpCallback("ShokuzaiListAll", (string arg1, UserInput.KeyState arg2) =>
        {
            if (arg1.CompareTo("ShokuzaiListAll") != 0)
            {
                return true;
            }
            if (!isEndStart) { return true; }
            this.onEndButtonUp();
            return true;
        });

        m_collision = this.GetComponentFromChildren<SimplePolygon>("ListCollision");
        // Touches on the list area are passed on as key states to the plate scroller.
        m_collision.AddMouseCallback((UserInput.KeyState ket, string str) =>
        {
            if (str.CompareTo("ShokuzaiListAll") != 0)
            {
                return;
            }
            plateParentComponent.ScrollMove(ket);
        });

        // Set here so onUpdate starts polling for the plates and the material on its first frame.
        state = State.WaitPlateLoading;
    }

    protected override void onStart()
    {
        base.onStart();
        isFirstSelectDone = false;

        // マテリアルのロード
        gamenMatLoader = new ResourceLoader<Material>();
        string matPath = string.Empty;
        if (LanguageChecker.IsJapanese)
        {
            matPath = "ja/Images/gamen/Materials/gamen_02_06_ja";
        }
        else
        {
            matPath = "en/Images/gamen/Materials/gamen_02_06_en";
        }
        // Everything stays hidden until onUpdate sees both the plates and this material ready.
        setVisible(false);
        gamenMatLoader.StartLoading(this, matPath, delegate (Material arg)
        {
            // The plates get the same material later, in WaitPlateLoading, because their
            // components only exist after the plate parent's setup has run.
            Material mat = gamenMatLoader.Resource;
            listBg.SetMaterial(mat);
            endButton.SetMaterial(mat);
            frameComponent.SetMaterial(mat);
            frame.SetMaterial(mat);
            pageTitle.SetMaterial(mat);
        }, false);
    }

    protected override void onUpdate()
    {
        base.onUpdate();
        // Resetting first means the held texture only shows in frames where onEndButtonButton runs
        // again.
        buttonPressReset();
        switch (state)
        {
            case State.Loading:
                break;

            // Both conditions are polled each frame; begin() switches the state, so this branch
            // completes once.
            case State.WaitPlateLoading:
                if (!plateParentComponent.IsLoaded) { break; }
                if (!gamenMatLoader.IsDone) { break; }
                plateParentComponent.SetMaterial(gamenMatLoader.Resource);
                begin();
                setVisible(true);
                break;

            case State.Update:
                // While the system scene reports its None state, input is not handled at all.
                if (SystemScene.IsNoneState) { break; }
                // The back key calls the same handlers as the button, but without the isEndStart
                // check, so a back key release always leaves.
                onBackKeyDown(() =>
                {
                    this.onEndButtonDown();
                });
                onBackKeyButton(() =>
                {
                    this.onEndButtonButton();
                });
                onBackKeyUp(() =>
                {
                    this.onEndButtonUp();
                });
                // Touch flags are cleared before MouseProcess so only callbacks fired in this
                // frame set them again.
                plateParentComponent.IsTouch = false;
                isNigasuTouch = false;
                isEndTouch = false;
                MouseProcess("ShokuzaiListPlateSel");
                MouseProcess("ShokuzaiListAll");
                // When no callback touched a control this frame, its press is dropped, so a later
                // release no longer triggers it.
                if (!isNigasuTouch) { isNigasuStart = false; }
                if (!isEndTouch) { isEndStart = false; }
                // A touch that was present last frame and is gone now releases the scroller once.
                if (plateParentComponent.IsTouchPrev && !plateParentComponent.IsTouch)
                {
                    plateParentComponent.Release();
                }
                plateParentComponent.IsTouchPrev = plateParentComponent.IsTouch;
                break;
        }
    }

    /// <summary>
    /// Returns false and changes nothing if any of the six parts is still null, e.g. when called
    /// before onAwake has found them.
    /// </summary>
    public bool setVisible(bool b)
    {
        if (endButton == null) { return false; }

        if (listBg == null) { return false; }

        if (frameComponent == null) { return false; }

        if (plateParentComponent == null) { return false; }

        if (frame == null) { return false; }
        if (pageTitle == null) { return false; }

        pageTitle.visible = b;
        endButton.visible = b;
        listBg.visible = b;
        frame.visible = b;

        pageTitle.DirtyFlag = true;
        endButton.DirtyFlag = true;
        listBg.DirtyFlag = true;
        frame.DirtyFlag = true;

        frameComponent.setVisible(b);
        plateParentComponent.SetVisible(b);

        return true;
    }

    /// <summary>
    /// Plates are destroyed through the plate parent first, then this object itself.
    /// </summary>
    public void DestroySafety()
    {
        plateParentComponent.DestroySafety();
        destroySafety(this.gameObject);
    }

    void buttonPressReset()
    {
        endButton.TextureSourceTop = 864;
        endButton.DirtyFlag = true;
    }

    void FadeIn()
    {
        endButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount(), delegate () {
        });
        listBg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        frameComponent.FadeIn();
    }

    /// <summary>
    /// Teardown runs only when the end button fade completes: destroy, then unload unused assets.
    /// </summary>
    void FadeOut()
    {
        endButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), delegate() {
            DestroySafety();
            Resources.UnloadUnusedAssets();
        });
        listBg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        plateParentComponent.FadeOut();
        frameComponent.FadeOut();
    }

    /// <summary>
    /// Colliders are switched off and back on around the state change to Update.
    /// </summary>
    void begin()
    {
        setCollidorActive(false);

        state = State.Update;
        setCollidorActive(true);

        // チュートリアル実行待機
        State backupState = this.state;
        // backupState holds Update; if the tutorial "tuto_00014" dialog opens, input stops in None
        // until its callback restores Update.
        bool isTutorial = systemScene.TutorialCodeProp.OpenTutorialDialog(userData
            , "tuto_00014", () =>
        {
            this.state = backupState;
        }, false);
        if (isTutorial)
        {
            state = State.None;
        }
    }

    // 戻る
    void end()
    {
        // Colliders go off first so no touch reaches the controls while they are being destroyed.
        setCollidorActive(false);
        DestroySafety();
        Resources.UnloadUnusedAssets();

        // IkuseiSceneProp must have been assigned by the creator before this runs.
        IkuseiSceneProp.CloseQuest();
        OnExit();
    }

    void setCollidorActive(bool b)
    {
        endButton.IsMeshCollider = b;
        m_collision.IsMeshCollider = b;
    }

    /// <summary>
    /// end() tears everything down; None then keeps onUpdate from handling any more input, and the
    /// scroll values are logged last.
    /// </summary>
    void onEndButtonUp()
    {
        end();
        state = State.None;
        scanScrollParam();
    }

    void onEndButtonButton()
    {
        endButton.TextureSourceTop = 944;
        endButton.DirtyFlag = true;
        isEndTouch = true;
    }

    void onEndButtonDown()
    {
        SystemScene.aamc.PlayButtonClick();
    }

    /// <summary>
    /// Only writes the current scroll position, sort type and order flag to the log.
    /// </summary>
    void scanScrollParam()
    {
        Debug.Log("scanScrollParam startId : " + plateParentComponent.StartId);
        Debug.Log("scanScrollParam startPos : " + plateParentComponent.StartPos);
        Debug.Log("scanScrollParam move : " + plateParentComponent.Move);
        Debug.Log("scanScrollParam sortType : " + (int)this.sortType);
        Debug.Log("scanScrollParam isShoujun : " + this.isShoujun);
    }
}
