/*
 * Builds and scrolls the food list on top of ScrollList: foodList is filled from the food
 * definitions and user data, sorted by the saved sort settings, and shown through a fixed set of
 * six reused plates. Control runs onAwake (data, geometry, sort), then onStart (allocate plates,
 * start one prefab and one material load per plate); onUpdate stays in Loading until every loader
 * is done, runs setup once and afterwards hands each frame to the base class. adjustCell rebinds
 * plates to entries from startId on and sweeps the texture cache.
 * SystemScene.IsReizoukoFromObentou switches counting, hidden entries and which mark a plate
 * shows.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalExt;

public class ReizoukoPlateParent : ScrollList
{
    /// <summary>
    /// 状態
    /// </summary>
    private enum State
    {
        None,
        Loading,        // 読み込み中
        Update          // 更新中
    };

    /// <summary>
    /// 画像情報
    /// </summary>
    private TexInfo[] texList;

    // プレート列
    private ReizoukoPlateComponent[] plateComponent;

    /// <summary>
    /// プレートコンポーネントを取得
    /// </summary>
    public ReizoukoPlateComponent[] PlateComponent
    {
        get { return plateComponent; }
    }

    private SystemScene systemScene;
    private UserData userData;

    /// <summary>
    /// Entries for every opened food in display order; plates refer to entries by index, so after
    /// Sort the same FoodListNo names a different entry.
    /// </summary>
    private List<RyouriDispData> foodList;

    /// <summary>
    /// startLoading reads matName[i] for each plate index, so this needs at least platesNumMax
    /// entries.
    /// </summary>
    private string[] matName = {
        "common/Food/Materials/ListMat01",
        "common/Food/Materials/ListMat02",
        "common/Food/Materials/ListMat03",
        "common/Food/Materials/ListMat04",
        "common/Food/Materials/ListMat05",
        "common/Food/Materials/ListMat06"
    };

    bool isAdded;

    public List<RyouriDispData> FoodList                // 食材アイコンリスト取得
    {
        get { return foodList; }
    }

    /// <summary>
    /// 冷蔵庫リストクラス
    /// </summary>
    private ReizoukoList reizoukoList;

    public IkuseiScene ikuseiScene;
    public MapScene mapScene;

    ResourceLoader<GameObject>[] plateLoader;
    ResourceLoader<Material>[] matLoader;

    private State state;

    public bool IsLoaded { get; set; }

    public void SetMaterial(Material mat)
    {
        // Plates exist only after setup, so this must not be called while still loading.
        for (int i = 0; i < platesNum; i++)
        {
            plateComponent[i].SetMaterial(mat);
        }
    }

    protected override void onAwake()
    {
        IsLoaded = false;
        userData = AppHelper.GetUserData();

        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        // An object with this name must already exist; its sort settings are read in setupData and
        // it is set up and given a first selection in setup.
        reizoukoList = GameObject.Find("ReizoukoList(Clone)").GetComponent<ReizoukoList>();

        GameObject ikuseiSceneRoot = GameObject.Find("IkuseiSceneRoot(Clone)");
        if (ikuseiSceneRoot != null)
        {
            ikuseiScene = ikuseiSceneRoot.GetComponent<IkuseiScene>();
        }
        else
        {
            ikuseiSceneRoot = GameObject.Find("MapSceneRoot(Clone)");
            mapScene = ikuseiSceneRoot.GetComponent<MapScene>();
        }

        foodList = new List<RyouriDispData>();

        // プレートの枚数
        this.platesNumMax = 6;    // 読み込むプレートの個数
        this.platesDispNum = 5;   // 画面に同時に表示する、プレートの個数

        // プレートの高さ
        this.plateHeight = 80.0f;

        // プレートが表示限界位置。このラインを超えるとプレートを移動させる
        this.plateTopY    = 352.0f - plateHeight/2;
        // With plateHeight 80, plateTopY is 352 - 40 = 312 and plateBottomY is 16 + 40 = 56, half
        // a plate inside the 352 and 16 bounds that are 336 apart, matching frameWindowHeight.
        this.plateBottomY = 16.0f + plateHeight/2;
        this.frameWindowHeight = 336.0f;
        this.isYoko = false;

        base.onAwake();
        
        // foodList is filled and sorted here, so createPlate in onStart can count it.
        setupData();

        state = State.Loading;
    }

    protected override void onStart()
    {
        base.onStart();
        createPlate();
    }

    private void createPlate()
    {
        // Only entries with IsDisp count in this mode, so itemNum can be smaller than
        // foodList.Count.
        if (systemScene.IsReizoukoFromObentou) {
            int num = 0;
            for (int i = 0; i < foodList.Count; i++)
            {
                if (!foodList[i].IsDisp) continue;
                num++;
            }
            itemNum = num;
        } else {
            // プレートのカウント
            itemNum = foodList.Count;
        }
        // All six plates are allocated even with fewer items; setup deactivates those at or beyond
        // itemNum.
        platesNum = platesNumMax;
        plates = new GameObject[platesNum];
        plateComponent = new ReizoukoPlateComponent[platesNum];
        plateLoader = new ResourceLoader<GameObject>[platesNum];
        matLoader = new ResourceLoader<Material>[platesNum];

        for (int i = 0; i < platesNum; i++ )
        {
            plateLoader[i] = new ResourceLoader<GameObject>();
            matLoader[i] = new ResourceLoader<Material>();
        }

        state = State.Loading;
        startLoading();

        IsLoaded = false;
    }

    protected override void onUpdate()
    {
        switch (state)
        {
            case State.Loading:
                // 画像の表示
                bool done = true;
                // base.onUpdate is not called until every prefab and material loader reports done
                // and setup has run once.
                for (int i = 0; i < platesNum; i++)
                {
                    if (!matLoader[i].IsDone) done = false;
                    if (!plateLoader[i].IsDone) done = false;
                }
                if (!done) break;
                
                setup();
                state = State.Update;
                break;

            case State.Update:
                base.onUpdate();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Counts come from userData.Ryouri at each entry's arrId, and plate updates pass 0 as the
    /// second number. For example 6 plates, 8 entries and startId 4 give len 4, so plates 0-3 show
    /// entries 4-7; a startId past the end gives a negative len and no plate changes. Every entry's
    /// num is then refreshed, which the Num sort reads.
    /// </summary>
    public void SetFoodNum()
    {
        // Binds plate i to foodList[i + startId], stopping at the end of foodList.
        int len = Mathf.Min(plateComponent.Length, foodList.Count - startId);
        for (int i = 0; i < len; i++)
        {
            plateComponent[i].setItemNum(userData.Ryouri[ foodList[i + startId].arrId ], 0);
        }
        for (int i = 0; i < foodList.Count; i++)
        {
            foodList[i].num = userData.Ryouri[foodList[i].arrId];
        }
    }

    // いい方法思いつかなかった
    protected override bool adjustCell(int plateStartId , float startPos, float move)
    {
        // Starts a mark-and-sweep of the texture cache: flags are cleared here, set again for each
        // id still shown, and slots left unflagged are emptied at the end.
        clearUseFlagIconTexture();

        // Marks and cursors are hidden on every plate first, so a plate that gets no entry shows
        // none.
        for (int i = 0; i < PlatesNum; i++)
        {
            if (PlateComponent[i] == null) continue;
            PlateComponent[i].SetTsukureruMarkVisible(false);
            PlateComponent[i].SetCursorVisible(false);
            PlateComponent[i].SetObentouMarkVisible(false);
        }

        Vector3 pos = new Vector3(0, 0, 0);
        int p = 0;
        int j = -1;
        int scrollCnt = 0;
        // j walks foodList and p the plates; the loop ends when every plate is filled or the
        // entries run out.
        while (p < platesNum && j+1 < foodList.Count)
        {
            j++;

            plates[p].transform.parent = transform;
            pos = plates[p].transform.localPosition;
            pos.y = startPos;
            plates[p].transform.localPosition = pos;
            // Each plate is placed at startPos and then moved by -p × plateHeight along its own y
            // axis, so plate 2 ends 160 below plate 0.
            plates[p].transform.Translate(0f, -p * plateHeight, 0f);
            
            if (p >= itemNum)
            {
            }
            else
            {
                // In obentou mode entries with IsDisp false are passed over without using a plate
                // or a scroll step.
                if (systemScene.IsReizoukoFromObentou && !foodList[j].IsDisp) continue;

                // The first startId counted entries are skipped: with startId 2, entries 0 and 1
                // are passed and entry 2 lands on plate 0.
                if (startId > scrollCnt) {
                    scrollCnt++;
                    continue;
                }

                if (foodList.Count > j) {
                    plateComponent[p].FoodListNo = j;

                    plateComponent[p].SetIsNew( userData.FoodZukanListProp[ foodList[j].arrId].IsCheckedRecipe );
                    plateComponent[p].setPlateName(foodList[j].name);

                    plateComponent[p].SetIcon(foodList[j].id);
                    if (systemScene.IsReizoukoFromObentou) {
                        plateComponent[p].setItemNum(foodList[j].num - foodList[j].ObentouNum, foodList[j].ObentouNum);
                    } else {
                        plateComponent[p].setItemNum(foodList[j].num);
                    }

                    // A cached texture for the id is flagged so the sweep keeps it; with no cache
                    // entry the icon is set again and the loading icon shown.
                    TexInfo t = getPlateIconTexture(foodList[j].id);
                    if (t != null) {
                        if (t.tex != null) {
                            t.isUsed = true;
                        }
                    } else {
                        plateComponent[p].SetIcon(foodList[j].id );
                        plateComponent[p].setLoadingActive(true);
                    }
                }
                // When IsReizoukoFromObentou is false the Tsukureru mark shows for entries with
                // IsCanCook; otherwise the obentou mark shows when ObentouNum is at least 1.
                if (!systemScene.IsReizoukoFromObentou) {
                    if (foodList[j].IsCanCook) {
                        plateComponent[p].SetTsukureruMarkVisible(true);
                    }
                } else if (foodList[j].ObentouNum >= 1) {
                    plateComponent[p].SetObentouMarkVisible(true);
                }
                if (foodList[j].IsSelected) {
                    SetCursor(p);
                }
                p++;
            }
        }

        // Slots that no shown entry flagged during the loop are emptied for reuse.
        clearUnusePlateIconTexture();

        return true;
    }

    /// <summary>
    /// Only active plates fade; the scroll bar parts fade only when isDispScrollBar is set.
    /// </summary>
    public void FadeOut()
    {
        for (int i = 0; i < platesNum; i++)
        {
            if (!plateComponent[i].gameObject.active) continue;
            plateComponent[i].FadeOut();
            if (isDispScrollBar) {
                scrollBarMoverComponent.FadeOut();
                scrollBarBgComponent.FadeOut();
            }
        }
    }
    public void FadeIn()
    {
        for (int i = 0; i < platesNum; i++)
        {
            if (!plateComponent[i].gameObject.active) continue;
            plateComponent[i].FadeIn();
            scrollBarMoverComponent.FadeIn();
            scrollBarBgComponent.FadeIn();
        }
    }

    private void addFood()
    {
        if (isAdded) return;

        int haveFoodNum = 0;

        FoodDataList foodDataList = systemScene.FoodDataListProp;
        // Index i is shared by FoodDataList.Data, userData.Ryouri and userData.FoodZukanListProp
        // and is kept as arrId, so those three must stay aligned; only opened foods get an entry.
        for (int i = 0; i < foodDataList.Data.Count; i++)
        {
            haveFoodNum = userData.Ryouri[i];
            
            // 未取得ならはやく抜ける
            if (!userData.FoodZukanListProp[i].IsOpen()) continue;

            RyouriDispData data = new RyouriDispData();
            data.num = haveFoodNum;
            data.name = foodDataList.Data[i].Name.Shouryaku(12, 20);
            data.id = foodDataList.Data[i].Id;

            data.exp = foodDataList.Data[i].Exp;
            data.haramochi = foodDataList.Data[i].Haramochi;
            data.arrId = i;
            // In obentou mode a food with none owned stays in the list but is hidden; otherwise
            // every entry is shown.
            if( systemScene.IsReizoukoFromObentou ){
                if( haveFoodNum == 0 ){
                  data.IsDisp = false;
                }
                else{
                  data.IsDisp = true;
                }
            }
            else{
                data.IsDisp = true;     // 通常時は全て表示
            }
            
            // ObentouDict is keyed by the same food index; an absent key leaves ObentouNum at 0.
            if (systemScene.ObentouDict.ContainsKey(i))
            {
                int num = 0;
                systemScene.ObentouDict.TryGetValue(i, out num);
                data.ObentouNum = num;
            }

            // Computed here for a quantity of 1; Restart recomputes it when IsReizoukoFromObentou
            // is false.
            data.IsCanCook = userData.GetIsCanCreateFood(data.id, systemScene.FoodDataListProp, systemScene.ShokuzaiDataListProp, 1);
            foodList.Add(data);
        }
    }

    private void startLoading()
    {
        for (int i = 0; i < platesNum; i++)
        {
            // Every plate loads the same prefab but its own material, chosen by plate index.
            plateLoader[i].StartLoading(this, "common/Prefabs/ReizoukoListPlate", false);
            matLoader[i].StartLoading(this, matName[i], false);
        }
    }

    private void setupData()
    {
        addFood();

        // GC11refactoring -12
        reizoukoList.SortType = (ReizoukoList.EnumSortType)userData.ScrollParam.reizoukoScrollParam.sortType;
        reizoukoList.IsShoujun = userData.ScrollParam.reizoukoScrollParam.isShoujun;
        Sort(reizoukoList.SortType, reizoukoList.IsShoujun);
    }

    // 画像を表示
    private void setup()
    {
        // Found by name, so both scroll bar objects must exist once loading finishes.
        scrollBar = GameObject.Find("BarMover");
        scrollBarBg = GameObject.Find("BarBG");
        scrollBarMoverComponent = scrollBar.GetComponent<ScrollBarMoverComponent>();
        scrollBarBgComponent = scrollBarBg.GetComponent<ScrollBarBgComponent>();
        scrollBarMoverComponent.ScrollBarRange = 280.0f;// GC11refactoring -12
        
        for (int i = 0; i < platesNum; i++)
        {
            plates[i] = (GameObject)Instantiate(plateLoader[i].Resource);
            plateComponent[i] = plates[i].GetComponent<ReizoukoPlateComponent>();

            plateComponent[i].PlateNo = i;
            // Set right after Instantiate, before the plate's first onUpdate queries
            // IsSelectedPlate on it.
            plateComponent[i].PlateParentComponent = this;
        }

        // initThis restores the saved scroll position before plates are activated and marked.
        initThis();
        for (int i = 0; i < platesNum; i++)
        {

            // Plates at or beyond itemNum are deactivated; with 3 items, plates 3 to 5 are off.
            if (i >= itemNum)
            {
                plateComponent[i].gameObject.SetActive(false);
            }
            else
            {
                plateComponent[i].gameObject.SetActive(true);
                // GC61
                if (!systemScene.IsReizoukoFromObentou) {
                    bool canCook = userData.GetIsCanCreateFood(foodList[i + startId].id, systemScene.FoodDataListProp, systemScene.ShokuzaiDataListProp, 1);
                    plateComponent[i].SetTsukureruMarkVisible(canCook);
                } else if( foodList[i + startId].ObentouNum >= 1) {
                    plateComponent[i].SetObentouMarkVisible(true);
                }
            }
        }

        reizoukoList.Setup();
        reizoukoList.setCallback();

        // The first entry is selected after everything is set up, and IsLoaded becomes true only
        // after that.
        reizoukoList.SelectFood(0);


        IsLoaded = true;
    }
    
    /// <summary>
    /// Prefab loaders are released first, then each plate releases its texture loader and destroys
    /// itself.
    /// </summary>
    public void DestroySafety()
    {
        for ( int i=0;i<platesNum;i++ )
        {
            if (plateLoader[i] == null)
            {
                continue;
            }
            plateLoader[i].UnLoadAsset();
        }
    
        for ( int i=0;i<platesNum;i++ )
        {
            plateComponent[i].destroySafety();
        }
    }
    
    // n : スクロールリスト上の何番目か
    public int GetFoodNum(int foodNo, int n) {
        int obentouNum = 0;
        systemScene.ObentouDict.TryGetValue(foodNo, out obentouNum); // 0～
        int foodListId = foodList[n].arrId;
        return userData.Ryouri[foodListId] - obentouNum;
    }
    public FoodData getRyouriData( int plateNumber )
    {
        // Goes plate number, bound FoodListNo, entry id, FoodData, so the plate must already be
        // bound to an entry.
        FoodData data = systemScene.FoodDataListProp.getData(foodList[plateComponent[plateNumber].FoodListNo].id);
        return data;
    }

    /// <summary>
    /// Reorders foodList in place and resets startId; plates keep their old bindings until
    /// adjustCell runs again.
    /// </summary>
    public void Sort(ReizoukoList.EnumSortType st, bool isShoujun)
    {
        startId = 0;

        foodList.Sort(
            delegate(RyouriDispData r1, RyouriDispData r2)
            {
                int p = 0;

                switch (st)
                {
                    case ReizoukoList.EnumSortType.Default:
                            p = AppHelper.GetFoodNoFromId( r1.id ) - AppHelper.GetFoodNoFromId( r2.id )  ;
                        break;
                    case ReizoukoList.EnumSortType.Haramochi:
                            p = r1.haramochi - r2.haramochi;
                        break;
                    case ReizoukoList.EnumSortType.Exp:
                            p = r1.exp - r2.exp;
                        break;
                    case ReizoukoList.EnumSortType.Num:
                            p= r1.num - r2.num;
                        break;
                    // Any other sort type leaves p at 0, so only the id tie-break orders the list.
                    default:
                        break;
                }

                // isShoujun true flips the sign: for Num with r1.num 3 and r2.num 5, p is -2 and
                // r1 comes first, but with isShoujun it becomes 2 and r2 comes first.
                if (isShoujun)
                {
                    p = -p;
                }
                if (p != 0)
                {
                    return p;
                }
                else
                {
                    // Equal keys fall back to comparing ids, reversed together with the main key
                    // when isShoujun is true.
                    if (!isShoujun)
                    {
                        return(r1.id.CompareTo(r2.id));
                    }
                    else
                    {
                        return (r2.id.CompareTo(r1.id));
                    }
                }

            }
        );
    }
    public void adjustCellDefault()
    {
        adjustCell(0, this.plateTopY, 0.0f);
    }

    ////////////////////////////////////////////////////////////////////
    // GC11refactoring -12
    //

    /// <summary>
    /// 各カテゴリ毎にセットアップする
    /// </summary>
    /// <param name="cate">categoryType</param>
    public void SetCategory(ReizoukoList.Category cate)
    {
        // startId and startPos are reset here, then initThis loads startId, startPos and movePos
        // from the saved scroll parameters and calls the base init; afterwards only plates below
        // itemNum stay active.
        platesNum = platesNumMax;
        startId = 0;
        topY = 0.0f;
        speed = 0.0f;
        startPos = this.plateTopY;
        
        initThis();
        for (int i = 0; i < platesNum; i++)
        {
            if (i >= itemNum)
            {
                plateComponent[i].gameObject.SetActiveRecursively(false);
            }
            else
            {
                plateComponent[i].gameObject.SetActiveRecursively(true);
            }
        }
    }


    private void initThis()
    {
        // The saved scroll parameters are created on first use, so the restore below always has an
        // object to read.
        if (userData.ScrollParam.reizoukoScrollParam == null)
        {
            userData.ScrollParam.reizoukoScrollParam = new CScrollParam.CReizoukoScrollParam();
        }

        startId  = userData.ScrollParam.reizoukoScrollParam.StartId;
        startPos = userData.ScrollParam.reizoukoScrollParam.StartPos;
        movePos  = userData.ScrollParam.reizoukoScrollParam.Move;

        // With fewer items than the five displayed plates, the list is pinned to plateTopY, 312,
        // whatever position was saved.
        if (itemNum < platesDispNum) {
            startPos = plateTopY;
        }

        init();
    }

    /// <summary>
    /// Linear search of the first platesNum slots by id; returns null when the cache is absent or
    /// no slot matches.
    /// </summary>
    private TexInfo getPlateIconTexture(string id)
    {
        if (texList == null) {
            return null;
        }
        for (int i = 0; i < platesNum; i++) {
            if (texList[i] == null) continue;
            if (texList[i].id.CompareTo(id) == 0) {
                return texList[i];
            }
        }
            return null;
    }

    private void clearUnusePlateIconTexture()
    {
        if (texList == null) return;
        for (int i = 0; i < platesNum; i++)
        {
            if (texList[i] == null) continue;
            if ( ! texList[i].isUsed ) {
                texList[i].id = string.Empty;
                texList[i].isUsed = false;
                texList[i].tex = null;
            }
        }
    }

    private void clearUseFlagIconTexture()
    {
        if (texList == null) return;
        for (int i = 0; i < platesNum; i++)
        {
            if (texList[i] == null) continue;
            texList[i].isUsed = false;
        }
    }

    /// <summary>
    /// texListにテクスチャを登録
    /// </summary>
    public bool addTexList(Texture tex, string id)
    {
        // Stores into the first slot not in use; returns false when the cache is absent or every
        // slot is taken.
        if (texList == null) return false;
        for (int i = 0; i < platesNum; i++)
        {
            if (texList[i] == null) continue;
            if (!texList[i].isUsed) {
                texList[i].tex = tex;
                texList[i].id = id;
                texList[i].isUsed = true;
                return true;
            }
        }
        return false;
    }

    public void SetCollidorActive(bool b)
    {
        for (int i = 0; i < platesNum; i++)
        {
            // Inactive plates are skipped, so their colliders keep their previous state.
            if (!plateComponent[i].gameObject.active) continue;
            plateComponent[i].SetCollidorActive(b);
        }

    }

    /// <summary>
    /// プレートを有効状態にする
    /// </summary>
    public void SetPlateActive()
    {
        for ( int i=0; i<platesNum; i++ )
        {
            if ( i >= itemNum )
            {
                plateComponent[ i ].gameObject.SetActive( false );
            }
            else
            {
                Debug.Log ( "i = " + i );
                plateComponent[ i ].gameObject.SetActive( true );
                plateComponent[ i ].setVisible( true );
            }
        }
    }

    /// <summary>
    /// Runs the base awake logic again, then refreshes plate activity and counts from user data;
    /// when IsReizoukoFromObentou is false, IsCanCook is recomputed for entries on plates below
    /// itemNum and their Tsukureru marks updated.
    /// </summary>
    public void Restart()
    {
        isAdded = false;
        base.onAwake();

        platesNum = platesNumMax;
        SetPlateActive();
        SetFoodNum();

        // GC61
        if (!systemScene.IsReizoukoFromObentou) {
            for( int i=0;i<platesNum;i++ )
            {
                if ( i < itemNum )
                {
                    bool canCook = userData.GetIsCanCreateFood(foodList[i + startId].id, systemScene.FoodDataListProp, systemScene.ShokuzaiDataListProp, 1);
                    foodList[i + startId].IsCanCook = canCook;
                    plateComponent[ i ].SetTsukureruMarkVisible( canCook );
                }
            }
        }
    }

    ////////////////////////////////////////////////////////////////////
    // GC11refactoring -12
    //
    public void SetPlatesPositionRestart()
    {
        // Only x is reset to 0; y and z are kept.
        for (int i = 0; i < platesNum; i++)
        {
            Vector3 pos = plateComponent[i].transform.localPosition;
            pos.x = 0f;
            plateComponent[i].transform.localPosition = pos;
        }
    }

    ////////////////////////////////////////////////////////////////////
    // GC11refactoring -12
    //
    //都度フラグの取り直しが無ければ更新できないため、引数付きで表示クラスを呼び出す
    public void UpdateKoushinMark()
    {
        // Laying out again at the current StartId, StartPos and movePos rebinds every plate, so
        // SetIsNew reads each entry's current IsCheckedRecipe without moving the list.
        adjustCell(StartId, StartPos, movePos);
    }
    
    ////////////////////////////////////////////////////////////////////
    // GC11refactoring -12
    //
    public void SetCursor(int plateNo)
    {
        if (PlateComponent[plateNo] == null) return;
    }

    public bool IsSelectedPlate(int n)
    {
        // n is a foodList index, the same kind of value each plate stores in FoodListNo.
        return (GetSelectedFoodListNo() == n);
    }

    public int GetSelectedFoodListNo()
    {
        // Returns the first entry that is both displayed and selected; a selected hidden entry is
        // ignored, and -1 means none.
        for (int i = 0; i < foodList.Count; i++)
        {
            if (!foodList[i].IsDisp) continue;
            if (foodList[i].IsSelected)
            {
                return i;
            }
        }
        return -1;
    }
    public int GetSelectedPlateNo()
    {
        int plateNo = 0;
        // Counts only non-null plates, so the result is a position among existing plates; each
        // plate checked before a match must already be bound to an entry.
        for (int i = 0; i < plateComponent.Length; i++)
        {
            if (plateComponent[i] == null) continue;
            if (foodList[plateComponent[i].FoodListNo].IsSelected)
            {
                return plateNo;
            }
            plateNo++;
        }
        return -1;
    }

    public void SetPlateCursorActive(bool b)
    {
        for (int i = 0; i < plateComponent.Length; i++)
        {
            plateComponent[i].SetCursorActive(b);
        }
    }
}
