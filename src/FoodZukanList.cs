/*
 * Shows the food list screen. It hides its polygons, loads a language-specific material, and waits
 * until both that material and the plates under PlateParent are loaded before showing everything
 * and accepting input. Each Update frame it resets button textures, clears touch flags, runs
 * MouseProcess for the plate and list callback groups, and works out which button presses are
 * still live from which callbacks fired. The two sort buttons cycle sortType and flip isShoujun,
 * then re-sort the plates. Tapping a viewable plate pauses this screen and opens a FoodZukanDetail
 * prefab. The end button or back key stores scroll and sort state in UserData, destroys the list
 * and re-shows the zukan menu.
 */
using UnityEngine;
using LocalExt;
using System;

public class FoodZukanList : LocalMono {
    /// <summary>
    /// Invoked last in end(), after the list is destroyed and the zukan menu is shown again; it
    /// defaults to a no-op, so callers need not assign it.
    /// </summary>
    public Action OnExit = () => { };

    public enum Category {
        nameko,
        Drink,
        ExFood,
        CategoryNum
    }

    /// <summary>
    /// None works as a paused state: onUpdate has no case for it, so no input is handled while the
    /// detail view is open or after the list has ended.
    /// </summary>
    private enum State {
        None = 0,

        Loading,
        WaitPlateLoading,
        Update
    }

    public const int HoshiNum = 5;

    SimplePolygon     frame;
    bool              isFirstSelectDone;
    UserData          userData;
    SystemScene       systemScene;
    ZukanMenuRootComponent zukanMenu;
    /// <summary>
    /// Each button pairs a Start flag, set on press and kept while the pointer stays on it, with a
    /// Touch flag that onUpdate clears and the callbacks set again every frame.
    /// </summary>
    bool              isNarabekaeStart;
    bool              isNarabekaeTouch;
    bool              isJougeStart;
    bool              isJougeTouch;
    bool              isEndStart;
    bool              isEndTouch;
    bool              isNigasuStart;
    bool              isNigasuTouch;

    bool              isParamActive;

    SimplePolygon     m_collision;
    GameObject        m_plateParent;
    FoodZukanPlateParent plateParentComponent;
    SimplePolygon     endButton;
    SimplePolygon     narabekaeButton;
    SimplePolygon     narabekaeJougeButton;
    ListFrameComponent frameComponent;
    SimplePolygon     listBg;

    FoodData          currentFoodData;
    int               currentFoodNo;
    ResourceLoader <Material> gamenMatLoader;
    ResourceLoader< Texture > texLoader;
    State state;

    /// <summary>
    /// The sort button never reaches Max; it cycles only through Default, Haramochi and Exp.
    /// </summary>
    public enum EnumSortType {
        Default = 0,
        Haramochi,
        Exp,
        Max,
    }

    EnumSortType sortType;
    bool         isShoujun;

    public bool IsShoujun {
        get { return isShoujun; }
        set { isShoujun = value; }
    }
    public EnumSortType SortType {
        get { return sortType; }
        set { sortType = value; }
    }

    GameObject keyItemParent;

    /// <summary>
    /// Finds scene objects by name, wires every button under the "FoodZukanListAll" callback group,
    /// and sets the first state. Every callback returns true whether or not it acted.
    /// </summary>
    protected override void onAwake() {
        base.onAwake();

        isParamActive = false;
        userData      = AppHelper.GetUserData();
        texLoader       = new ResourceLoader< Texture >();
        frameComponent  = GameObject.Find("ListFrameParent").GetComponent<ListFrameComponent>();
        zukanMenu       = GameObject.Find("ZukanMenuRoot(Clone)").GetComponent<ZukanMenuRootComponent>();
        keyItemParent   = GameObject.Find("KeyItemParent");
        systemScene     = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        frame = this.GetComponentFromChildren< SimplePolygon >("ListFrame");

        endButton = this.GetComponentFromChildren< SimplePolygon >("EndButton");
        // This is the end button's idle offset, the same value buttonPressReset restores every
        // frame.
        endButton.TextureSourceTop = 864;
        endButton.DirtyFlag        = true;

        narabekaeButton = this.GetComponentFromChildren< SimplePolygon >("NarabekaeButton");
        narabekaeButton.TextureSourceTop = 0;
        narabekaeButton.DirtyFlag        = true;

        narabekaeJougeButton = this.GetComponentFromChildren< SimplePolygon >("NarabekaeJougeButton");
        narabekaeJougeButton.TextureSourceTop  = 1444;
        narabekaeJougeButton.TextureSourceLeft = 0;
        narabekaeJougeButton.DirtyFlag         = true;

        listBg = this.GetComponentFromChildren< SimplePolygon >("ListBg");

        m_plateParent = GameObject.Find("PlateParent");

        plateParentComponent = m_plateParent.GetComponent< FoodZukanPlateParent >();
        isShoujun = false;

        endButton.AddOnMouseDownCallback(
            "FoodZukanListAll",
            (arg1, arg2) => 
            {
                // Down only marks the press and plays the click; the Button and Up handlers below
                // do nothing unless isEndStart was set here.
                if (arg1.CompareTo("FoodZukanListAll") != 0) return true;

                isEndStart = true;
                isEndTouch = true;
                onEndButtonDown();
                return true;
            }
        );
        
        endButton.AddOnMouseButtonCallback(
            "FoodZukanListAll",
            (arg1, arg2) => 
            {
                if (arg1.CompareTo("FoodZukanListAll") != 0) return true;
                // The isEndStart gate means a press that began elsewhere and then slid onto the
                // button does not show the held texture or end the screen.
                if (!isEndStart) return true;
                
                onEndButtonButton();
                return true;
            }
        );

        endButton.AddOnMouseUpCallback(
            "FoodZukanListAll",
            (arg1, arg2) => 
            {
                if (arg1.CompareTo("FoodZukanListAll") != 0) return true;
                if (!isEndStart) return true;
                
                onEndButtonUp();
                return true;
            }
        );

        narabekaeButton.AddOnMouseDownCallback(
            "FoodZukanListAll",
            (arg1, arg2) => 
            {
                isNarabekaeStart = true;
                isNarabekaeTouch = true;
                SystemScene.aamc.PlayButtonClick();

                return true;
            }
        );
        
        narabekaeButton.AddOnMouseButtonCallback(
            "FoodZukanListAll",
            (arg1, arg2) => 
            {
                if (arg1.CompareTo("FoodZukanListAll") != 0) return true;
                if (!isNarabekaeStart) return true;
                
                isNarabekaeTouch = true;

                // While the button is held, it shows an offset for the current sort type.
                // buttonPressReset puts the idle offset back at the start of each frame, so the
                // held look lasts only while this callback keeps firing.
                switch (sortType) {
                case EnumSortType.Default:
                    narabekaeButton.TextureSourceTop = 64;
                    break;
                case EnumSortType.Haramochi:
                    narabekaeButton.TextureSourceTop = 192;
                    break;
                case EnumSortType.Exp:
                    narabekaeButton.TextureSourceTop = 320;
                    break;
                }
                narabekaeButton.DirtyFlag        = true;

                return true;
            }
        );

        narabekaeButton.AddOnMouseUpCallback(
            "FoodZukanListAll",
            (arg1, arg2) => 
            {
                if (arg1.CompareTo("FoodZukanListAll") != 0) return true;
                if (!isNarabekaeStart) return true;

                // Cycles the sort. For example, Default (0) becomes Haramochi (1), Haramochi
                // becomes Exp (2), and Exp wraps back to Default.
                if (sortType < EnumSortType.Exp) {
                    sortType = (EnumSortType)(((int)(sortType)) + 1);
                } else {
                    sortType = EnumSortType.Default;
                }

                plateParentComponent.Sort(sortType, isShoujun);
                // Both sort buttons call adjustCellDefault right after Sort.
                plateParentComponent.adjustCellDefault();

                // Clearing the start flag means a repeated Up without a fresh Down does not
                // advance the sort again.
                isNarabekaeStart = false;
                return true;
            }
        );

        narabekaeJougeButton.AddOnMouseDownCallback(
            "FoodZukanListAll",
            (arg1, arg2) => 
            {
                if (arg1.CompareTo("FoodZukanListAll") != 0) return true;

                isJougeStart = true;
                isJougeTouch = true;
                SystemScene.aamc.PlayButtonClick();

                return true;
            }
        );
        
        narabekaeJougeButton.AddOnMouseButtonCallback(
            "FoodZukanListAll",
            (arg1, arg2) => 
            {
                if (arg1.CompareTo("FoodZukanListAll") != 0) return true;
                if (!isJougeStart) return true;
                
                // The held texture's left offset follows the current isShoujun value.
                if (isShoujun) {
                    narabekaeJougeButton.TextureSourceLeft = 1494;
                    narabekaeJougeButton.TextureSourceTop  = 50;
                } else {
                    narabekaeJougeButton.TextureSourceLeft = 1444;
                    narabekaeJougeButton.TextureSourceTop  = 50;
                }
                narabekaeJougeButton.DirtyFlag        = true;

                isJougeTouch = true;

                return true;
            }
        );

        narabekaeJougeButton.AddOnMouseUpCallback(
            "FoodZukanListAll",
            (arg1, arg2) => 
            {
                if (arg1.CompareTo("FoodZukanListAll") != 0) return true;
                if (!isJougeStart) return true;
                
                if (isShoujun) {
                    narabekaeJougeButton.TextureSourceLeft = 1494;
                    narabekaeJougeButton.TextureSourceTop  = 0;
                } else {
                    narabekaeJougeButton.TextureSourceLeft = 1444;
                    narabekaeJougeButton.TextureSourceTop  = 0;
                }
                narabekaeJougeButton.DirtyFlag = true;

                // The order flag flips only on release, after the idle texture for the old value
                // is set; the next buttonPressReset draws the texture for the new value.
                isShoujun = !isShoujun;
                plateParentComponent.Sort(sortType, isShoujun);
                plateParentComponent.adjustCellDefault();

                return true;
            }
        );
        
        m_collision = this.GetComponentFromChildren< SimplePolygon >("ListCollision");
        // Input on the list collision area is passed to the plate parent for scrolling, but only
        // for this list's own callback group.
        m_collision.AddMouseCallback(
            (ket, str) => {
                if (str.CompareTo("FoodZukanListAll") != 0) return;

                plateParentComponent.ScrollMove(ket);
            }
        );
        // onUpdate moves from here to Update once the plates and the material have both loaded.
        state = State.WaitPlateLoading;
    }

    protected override void onStart() {
        base.onStart();

        isFirstSelectDone = false;


        gamenMatLoader = new ResourceLoader< Material >();

        string path = string.Empty;

        // Picks the Japanese or English material, which every list polygon and, later, every plate
        // shares.
        if (LanguageChecker.IsJapanese) {
            path = "ja/Images/gamen/Materials/gamen_04_03_ja";
        } else {
            path = "en/Images/gamen/Materials/gamen_04_03_en";
        }

        // Stays hidden until onUpdate sees both loads finish, so nothing is drawn without the
        // loaded material.
        setVisible(false);
        gamenMatLoader.StartLoading(
            this,
            path,
            ( arg ) => {
                // The plates do not get the material here; onUpdate hands it to them once plate
                // loading is also done.
                Material mat = gamenMatLoader.Resource;
                listBg.SetMaterial(mat);
                endButton.SetMaterial(mat);
                narabekaeButton.SetMaterial(mat);
                narabekaeJougeButton.SetMaterial(mat);
                frameComponent.SetMaterial(mat);
                frame.SetMaterial(mat);
            },
            false
        );

        // The end button is grayed out only when IsObikiyoseOver reports true. Its callbacks are
        // still wired.
        if (userData.IsObikiyoseOver()) {
            endButton.SetGrayOut(true);
        }
    }

    protected override void onUpdate() {
        base.onUpdate();
        // Runs before MouseProcess, so the held-button offsets that Button callbacks set this
        // frame replace these idle ones.
        buttonPressReset();
        switch (state) {
        case State.Loading:
            break;
        case State.WaitPlateLoading:
            // Waits for both loads, in any order. Checking only one could call begin() while the
            // material or the plates were still missing.
            if (!plateParentComponent.IsLoaded) break;
            if (!gamenMatLoader.IsDone) break;

            plateParentComponent.SetMaterial(gamenMatLoader.Resource);
            begin();
            setVisible(true);
            break;
        case State.Update:
            // The back key drives the same three end-button steps as touching the end button.
            onBackKeyDown(() => {
                onEndButtonDown();
            });
            onBackKeyButton(() => {
                onEndButtonButton();
            });
            onBackKeyUp(() => {
                onEndButtonUp();
            });

            // The touch flags are cleared before MouseProcess, and any Down or Button callback
            // that fires this frame sets its flag again. A button whose flag stays false loses its
            // Start flag, so letting go after sliding off it triggers no Up action.
            plateParentComponent.IsTouch = false;
            isNarabekaeTouch             = false;
            isJougeTouch                 = false;
            isNigasuTouch                = false;
            isEndTouch                   = false;

            // Plate callbacks are processed before the list's button callbacks.
            MouseProcess("FoodPlateSel");
            MouseProcess("FoodZukanListAll");

            if( !isNarabekaeTouch ) isNarabekaeStart = false;
            if( !isJougeTouch ) isJougeStart = false;
            if( !isNigasuTouch ) isNigasuStart = false;
            if( !isEndTouch ) isEndStart = false;

            // Falling-edge check: Release runs once, in the first frame where IsTouchPrev is true
            // and IsTouch is false, which is the frame the touch ends.
            if (plateParentComponent.IsTouchPrev && !plateParentComponent.IsTouch) {
                plateParentComponent.Release();
            }
            plateParentComponent.IsTouchPrev = plateParentComponent.IsTouch;
            break;
        }
    }

    /// <summary>
    /// Checks every part before changing anything, so if any one is missing it returns false and
    /// leaves all visibility as it was.
    /// </summary>
    public bool setVisible( bool b ) {
        if ( endButton == null ) return false;
        if ( listBg  == null ) return false;
        if ( narabekaeButton == null ) return false;
        if ( narabekaeJougeButton == null ) return false;
        if ( frameComponent == null ) return false;
        if ( plateParentComponent == null ) return false;
        if ( frame == null ) return false;

        endButton.visible    = b;
        listBg.visible       = b;
        narabekaeButton.visible = b;
        narabekaeJougeButton.visible = b;
        frame.visible        = b;

        endButton.DirtyFlag    = true;
        listBg.DirtyFlag       = true;
        narabekaeButton.DirtyFlag = true;
        narabekaeJougeButton.DirtyFlag = true;
        frame.DirtyFlag        = true;

        frameComponent.setVisible(b);
        plateParentComponent.SetVisible(b);

        return true;
    }
    /// <summary>
    /// Tears down the plate parent first, then this list's own GameObject.
    /// </summary>
    public void DestroySafety() {
        plateParentComponent.DestroySafety();
        destroySafety(this.gameObject);
    }

    void setFoodIcon( string id ) {
        int foodNo = AppHelper.GetFoodNoFromId(id);
    }

    public void setCallback() {
        // Gives each of the PlatesNum plates a press and a release handler under the
        // "FoodPlateSel" group. It must run after the plates exist.
        for (int i = 0; i < plateParentComponent.PlatesNum; i += 1) {
            // Copies the loop index so each handler keeps its own plate number rather than sharing
            // the loop variable.
            int n = i;
            plateParentComponent.PlateComponent[n].Col.AddOnMouseDownCallback(
                "FoodPlateSel",
                (arg1, arg2) => 
                {
                    var mp = UserInput.MousePositionRay.origin;
                    // Presses whose ray origin lies outside the band from -336 to 336 on the y
                    // axis are ignored.
                    if (mp.y >  336f) return true;
                    if (mp.y < -336f) return true;

                    if (arg1.CompareTo("FoodPlateSel") != 0) return true;
                    // A plate reacts only when the plate parent reports IsClick and the plate's
                    // IsCanLook is set, which happens for cooked food.
                    if (!plateParentComponent.IsClick) return true;
                    if (!plateParentComponent.PlateComponent[n].IsCanLook) return true;

                    SystemScene.aamc.PlayButtonClick();

                    return true;
                }
            );

            plateParentComponent.PlateComponent[n].Col.AddOnMouseUpCallback(
                "FoodPlateSel",
                (arg1, arg2) => 
                {
                    var mp = UserInput.MousePositionRay.origin;
                    if (mp.y >  336f) return true;
                    if (mp.y < -336f) return true;
                    if (!plateParentComponent.IsClick) return true;
                    if (arg1.CompareTo("FoodPlateSel") != 0) return true;
                    if (!plateParentComponent.PlateComponent[n].IsCanLook) return true;
                    // Pauses this screen by setting state to None and keeps the previous state so
                    // the detail view's exit can restore it.
                    var backupState = state;
                    state = State.None;
                    currentFoodNo = n;
                    currentFoodData = plateParentComponent.GetFoodData(n);
                    setFoodIcon(currentFoodData.Id);
                    isFirstSelectDone = true;
                    // Marks the plate as opened before the detail prefab loads.
                    plateParentComponent.SetOpen(n);

                    ResourceLoader<UnityEngine.Object> loader = new ResourceLoader<UnityEngine.Object>();
                    loader.StartLoading(
                        SystemScene.ForCoroutineObj,
                        "common/Prefabs/FoodZukanDetail",
                        (arg) => 
                        {
                            var obj = UnityEngine.Object.Instantiate(loader.Resource) as GameObject;
                            
                            // The detail view is parented under SystemScene's InstantiateObjects,
                            // not under this list, so destroying the list does not remove it.
                            obj.transform.parent = SystemScene.InstantiateObjects.transform;

                            var root = obj.GetComponent<FoodZukanDetail>();
                            root.CurrentFoodData = currentFoodData;

                            // Closing the detail destroys it and restores the saved state, which
                            // resumes input handling in onUpdate.
                            root.OnExit = () => { 
                                                    root.DestroyThisOnLastUpdate();
                                                    state = backupState;
                                                };
                        },
                        false
                    );

                    return true;
                }
            );
        }
    }

    /// <summary>
    /// Restores every button's idle texture each frame: the end button, the sort button for the
    /// current sortType, and the order button for the current isShoujun.
    /// </summary>
    void buttonPressReset() {
        endButton.TextureSourceTop = 864;
        endButton.DirtyFlag        = true;

        switch (sortType) {
        case EnumSortType.Default:
            narabekaeButton.TextureSourceTop = 0;
            break;
        case EnumSortType.Haramochi:
            narabekaeButton.TextureSourceTop = 128;
            break;
        case EnumSortType.Exp:
            narabekaeButton.TextureSourceTop = 256;
            break;
        }
        narabekaeButton.DirtyFlag        = true;

        if (isShoujun) {
            narabekaeJougeButton.TextureSourceLeft = 1494;
            narabekaeJougeButton.TextureSourceTop  = 0;
        } else {
            narabekaeJougeButton.TextureSourceLeft = 1444;
            narabekaeJougeButton.TextureSourceTop  = 0;
        }
        narabekaeJougeButton.DirtyFlag        = true;
    }

    /// <summary>
    /// The zukan menu is hidden only when the end button's fade-in completes.
    /// </summary>
    void FadeIn() {
        endButton.StartAlphaFading(
            this,
            AnimationNumber.CreateFadingInCount(),
            () => {
                zukanMenu.gameObject.SetActive(false);
            }
        );
        narabekaeButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        listBg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        narabekaeJougeButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        frameComponent.FadeIn();
    }

    /// <summary>
    /// Destroys the list and unloads unused assets only after the end button's fade-out completes.
    /// </summary>
    void FadeOut() {
        endButton.StartAlphaFading(
            this,
            AnimationNumber.CreateFadingOutCount(),
            () => {
                DestroySafety();
                Resources.UnloadUnusedAssets();
            }
        );
        listBg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        narabekaeButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        narabekaeJougeButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());

        plateParentComponent.FadeOut();
        frameComponent.FadeOut();
    }

    /// <summary>
    /// Colliders are off while the state changes and the zukan menu is hidden, then switched back
    /// on.
    /// </summary>
    void begin() {
        setCollidorActive(false);

        state = State.Update;
        zukanMenu.gameObject.SetActive(false);
        setCollidorActive(true);
    }

    /// <summary>
    /// Disables input, destroys the list and its plates, unloads unused assets, shows the zukan
    /// menu again, and then calls OnExit.
    /// </summary>
    void end() {
        setCollidorActive(false);

        DestroySafety();
        Resources.UnloadUnusedAssets();

        zukanMenu.gameObject.SetActive(true);
        OnExit();
    }

    void  setCollidorActive( bool b ) {
        endButton.IsMeshCollider         = b;
        narabekaeButton.IsMeshCollider      = b;
        narabekaeJougeButton.IsMeshCollider = b;
        m_collision.IsMeshCollider       = b;
    }

    /// <summary>
    /// Adds the nameko data list to the stored nameko unless HakenState is Haken, then ends.
    /// Setting state to None after end() stops onUpdate from handling any case, and the scroll and
    /// sort values are stored last.
    /// </summary>
    void onEndButtonUp() {
        if (userData.HakenState != UserData.EnumHakenState.Haken) {
            userData.AddObikiyoseNameko(systemScene.NamekoDataListProp);
        }

        zukanMenu.gameObject.SetActive(false);

        end();
        state = State.None;

        scanScrollParam();
    }

    /// <summary>
    /// Shared by the end button's Button callback and the back key. It shows the held offset and
    /// keeps isEndTouch set so the press stays live.
    /// </summary>
    void onEndButtonButton() {
        endButton.TextureSourceTop = 944;
        endButton.DirtyFlag        = true;
        isEndTouch                 = true;
    }

    void onEndButtonDown() {
        SystemScene.aamc.PlayButtonClick();
    }

    void scanScrollParam() {
        Debug.Log("scanScrollParam startId : " + plateParentComponent.StartId);
        Debug.Log("scanScrollParam startPos : " + plateParentComponent.StartPos);
        Debug.Log("scanScrollParam move : " + plateParentComponent.Move);
        Debug.Log("scanScrollParam sortType : " + (int)sortType);
        Debug.Log("scanScrollParam isShoujun : " + isShoujun);
        // Stores the plate parent's StartId, StartPos and Move with the sort type as an int and
        // the order flag.
        userData.ScanFoodZukanScrollParam(
            plateParentComponent.StartId, plateParentComponent.StartPos, plateParentComponent.Move, (int)sortType, isShoujun
        );
    }

    /// <summary>
    /// Passes straight through to the plate parent.
    /// </summary>
    public void UpdateKoushinMark() {
        plateParentComponent.UpdateKoushinMark();
    }

}
