/*
 * Shows the user's nameko as a vertical scrolling list, filling a fixed pool of six plate objects
 * from a display list. onUpdate runs a small state machine. On its first pass it builds
 * namekoDataList from the temporary and regular nameko in UserData, sorts it and starts loading
 * the plate prefab and one material per plate. Later passes wait for every loader, then
 * instantiate the plates and hand each frame to the base ScrollList. adjustCell fills the plates
 * from namekoDataList, filtered by the NamekoList component's HenseiState and offset by startId.
 * Other methods sort the list, switch Okiniiri and Odekake through UserData, and drop released
 * entries while keeping their array indexes in step.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 選択ネームコプレートウィンドウ
/// </summary>
public class NamekoPlateParent : ScrollList {
    /// <summary>
    /// 状態
    /// </summary>
    private enum State {
        None,
        /// <summary>
        /// onUpdate runs setupData once in this state, selects the first nameko through NamekoList,
        /// then moves on to Loading.
        /// </summary>
        LoadingData,
        /// <summary>
        /// Stays here until every plate's prefab loader and material loader reports IsDone, then
        /// runs setup and moves to Update.
        /// </summary>
        Loading,
        /// <summary>
        /// Normal running: each frame is passed to the base ScrollList's onUpdate.
        /// </summary>
        Update,
    }

    /// <summary>
    /// 編成中か
    /// </summary>
    public bool IsHensei = false;

    /// <summary>
    /// ネームコ情報
    /// </summary>
    NamekoTexInfo[] texList;
    /// <summary>
    /// ネームコプレートコンポーネント
    /// </summary>
    NamekoPlateComponent[] plateComponent;
    /// <summary>
    /// システムシーン
    /// </summary>
    private SystemScene systemScene = null;
    /// <summary>
    /// ユーザーデータ
    /// </summary>
    UserData userData;
    /// <summary>
    /// ネームコデータ
    /// </summary>
    List<CNamekoDispData> namekoDataList;
    /// <summary>
    /// Entries whose TeamNo is First, in namekoDataList order, rebuilt by applyTeamSortList;
    /// getNamekoDispData indexes it when HenseiState is FirstOnly.
    /// </summary>
    private List<CNamekoDispData> namekoFirstDataList = new List<CNamekoDispData>();
    /// <summary>
    /// Entries whose TeamNo is Hoketu, rebuilt the same way; used by getNamekoDispData when
    /// HenseiState is HoketuOnly.
    /// </summary>
    private List<CNamekoDispData> namekoHoketuDataList = new List<CNamekoDispData>();
    /// <summary>
    /// データの追加が済んだか
    /// </summary>
    private bool isAdded = false;

    /// <summary>
    /// ネームコリストクラス
    /// </summary>
    public NamekoList NamekoListConponent;
    /// <summary>
    /// イクセイシーンオブジェクト
    /// </summary>
    public IkuseiScene IkuseiSceneObj;

    /// <summary>
    /// One prefab loader per plate slot, created in addNameko and polled in the Loading state.
    /// </summary>
    ResourceLoader<GameObject>[] plateLoader;
    /// <summary>
    /// One material loader per plate slot, started for matName[i] in startLoading.
    /// </summary>
    ResourceLoader<Material>[] matLoader;
    /// <summary>
    /// Material paths by plate slot: startLoading reads matName[i] for each of platesNum slots, so
    /// the array needs at least platesNumMax (6) entries.
    /// </summary>
    string[] matName = {
    "common/Food/Materials/ListMat01",
    "common/Food/Materials/ListMat02",
    "common/Food/Materials/ListMat03",
    "common/Food/Materials/ListMat04",
    "common/Food/Materials/ListMat05",
    "common/Food/Materials/ListMat06",
};

    /// <summary>
    /// 状態
    /// </summary>
    State state;

    /// <summary>
    /// The full display list in its current sort order, without the team filter.
    /// </summary>
    public List<CNamekoDispData> NamekoDataList {
        get { return namekoDataList; }
    }

    /// <summary>
    /// Plate components by slot number; the entries are null until setup instantiates the plates.
    /// </summary>
    public NamekoPlateComponent[] PlateComponent {
        get { return plateComponent; }
    }

    /// <summary>
    /// False from onAwake until setup has created the plates and registered the NamekoList
    /// callback; addNameko sets it false again.
    /// </summary>
    public bool IsLoaded { get; set; }
    /// <summary>
    /// Applies the same material to every plate slot, so it can only be called once setup has
    /// filled plateComponent.
    /// </summary>
    public void SetMaterial(Material mat) {
        for (int i = 0; i < platesNum; i++) {
            plateComponent[i].SetMaterial(mat);
        }
    }
    /// <summary>
    /// Looks up SystemScene, NamekoList(Clone) and IkuseiSceneRoot(Clone) by name, so those objects
    /// must already be in the scene. With a plate height of 80, plateTopY works out to 352 - 40 =
    /// 312 and plateBottomY to 40. The layout fields are all set before base.onAwake runs.
    /// </summary>
    protected override void onAwake() {
        IsLoaded = false;

        userData = AppHelper.GetUserData();
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        GameObject namekoList = GameObject.Find("NamekoList(Clone)");
        NamekoListConponent = namekoList.GetComponent<NamekoList>();
        IkuseiSceneObj = (GameObject.Find("IkuseiSceneRoot(Clone)")).GetComponent<IkuseiScene>();
        namekoDataList = new List<CNamekoDispData>();
        //ネームコ表示数
        platesNumMax = 6;
        platesDispNum = 5;
        plateHeight = 80.0f;
        plateTopY = 352.0f - plateHeight / 2.0f;
        plateBottomY = 0.0f + plateHeight / 2.0f;
        frameWindowHeight = 352.0f;
        isYoko = false;

        base.onAwake();

        state = State.LoadingData;

    }
    /// <summary>
    /// Only forwards to the base class.
    /// </summary>
    protected override void onStart() { base.onStart(); }
    protected override void onUpdate() {
        switch (state) {
        case State.LoadingData:
            // Builds, counts and sorts the display list and starts the asset loads; addNameko
            // guards itself with isAdded, so the list is built once.
            setupData();
            NamekoListConponent.SelectNameko(0);
            state = State.Loading;
            break;
        case State.Loading:
            // The check starts as true and any slot whose prefab or material is still loading
            // turns it false, so setup waits for all twelve loads.
            bool isComplete = true;
            for (int i = 0; i < platesNum; i++) {
                if (matLoader[i].IsDone == false) {
                    isComplete = false;
                }
                if (plateLoader[i].IsDone == false) {
                    isComplete = false;
                }
            }
            if (isComplete == false) { break; }
            setup();
            state = State.Update;
            break;
        case State.Update:
            base.onUpdate();
            break;

        }

    }

    /// <summary>
    /// IsHensei is kept so that each later adjustCell pass sets the Odekake mark on every plate to
    /// the same state.
    /// </summary>
    public void SetOdekakeMarkActiveAll(bool b) {
        IsHensei = b;
        for (int i = 0; i < PlatesNum; ++i) {
            if (PlateComponent[i] == null) { continue; }
            PlateComponent[i].SetOdekakeMarkActive(b);
        }
    }
    /// <summary>
    /// Lays out the plates and binds data to them. Plate j is placed at i_startPos and moved down j
    /// * plateHeight; itemNo walks the whole list, and entries outside the team filter are skipped
    /// without using a plate. namekoNo counts matching entries until startId of them have been
    /// skipped. Trace with FirstOnly, entries [First, Hoketu, First, First] and startId 1: entry 0
    /// is skipped by the startId count, entry 1 by the filter, then entries 2 and 3 fill plates 0
    /// and 1.
    /// </summary>
    protected override bool adjustCell(int i_startId, float i_startPos, float move) {
        startPos = i_startPos;
        // Clears every cache slot's use flag before the pass, so that only icons marked again
        // during this pass survive clearUnusePlateIconTexture at the end.
        clearUseFlagIconTexture();
        for (int index = 0; index < PlatesNum; ++index) {
            if (PlateComponent[index] == null) { continue; }
            PlateComponent[index].SetCursorVisible(false);
            // ApplyOkiniiri and ApplyIsOdekake index namekoDataList by startId plus plate number,
            // without applying the team filter used further down; drawn plates are set again below
            // from the entry they show.
            ApplyOkiniiri(index);
            ApplyIsOdekake(index);
            PlateComponent[index].SetOdekakeMarkActive(IsHensei);
        }
        Vector3 vec = new Vector3(0, 0, 0);
        //用意してあるプレートの数分
        int j = 0;
        int itemNo = -1;
        int namekoNo = 0;
        // Ends when the plates are full or the last entry has been read, whichever comes first.
        while (j < platesNum && itemNo + 1 < namekoDataList.Count) {
            itemNo++;
            plates[j].transform.parent = this.transform;
            vec = plates[j].transform.localPosition;
            vec.y = i_startPos;
            plates[j].transform.localPosition = vec;
            plates[j].transform.Translate(0, -j * plateHeight, 0);

            //formationを適応する
            if (j >= itemNum) {//ネームコデータ数を超えると表示しない
                continue;
            }

            switch (NamekoListConponent.HenseiState) {
            case NamekoList.EnumHenseiState.FirstOnly:
                if (namekoDataList[itemNo].TeamNo != TeamManager.EnumTeamNo.First) { continue; }
                break;
            case NamekoList.EnumHenseiState.HoketuOnly:
                if (namekoDataList[itemNo].TeamNo != TeamManager.EnumTeamNo.Hoketu) { continue; }
                break;
            case NamekoList.EnumHenseiState.All:
                if (namekoDataList[itemNo].TeamNo != TeamManager.EnumTeamNo.First
                    && namekoDataList[itemNo].TeamNo != TeamManager.EnumTeamNo.Hoketu) { continue; }
                break;
            }

            // Skips matching entries until startId of them have been passed, so plate 0 shows the
            // entry at position startId within the filtered sequence.
            if (startId > namekoNo) { namekoNo++; continue; }

            if (namekoDataList.Count > itemNo) {
                plateComponent[j].SetIsTemp(namekoDataList[itemNo].IsTemp);
                plateComponent[j].SetLevel(namekoDataList[itemNo].level);
                plateComponent[j].SetIsOkiniiri(GetIsOkiniiri(namekoDataList[itemNo]));
                plateComponent[j].SetIsOdekake(GetIsOdekake(namekoDataList[itemNo]));

                //名前設定
                plateComponent[j].setPlateName(namekoDataList[itemNo].name);
                //アイコン
                plateComponent[j].SetIcon(namekoDataList[itemNo].id);

                // Looks for a cache slot already holding this nameko id. If the slot has a
                // texture, it is marked used so it survives this pass. With no slot at all, the
                // plate's loading indicator is switched on.
                NamekoTexInfo texInfo = getPlateIconTexture(namekoDataList[itemNo].id);
                if (texInfo != null) {
                    if (texInfo.tex != null) {
                        texInfo.isUsed = true;
                    }
                } else {
                    plateComponent[j].SetIcon(namekoDataList[itemNo].id);
                    plateComponent[j].setLoadingActive(true);
                }
            }
            // adjustCell hides every cursor at the start of the pass, so only the plate bound to
            // the selected entry shows one.
            if (namekoDataList[itemNo].IsSelected) {
                SetCursor(j);
            }
            j++;

        }
        // Frees every cache slot not marked used during this pass.
        clearUnusePlateIconTexture();
        return true;
    }

    /// <summary>
    /// Does nothing for a slot whose plate has not been created yet.
    /// </summary>
    public void SetCursor(int plateNo) {
        if (PlateComponent[plateNo] == null) { return; }
        PlateComponent[plateNo].SetCursorVisible(true);
    }
    /// <summary>
    /// Fades out only plates that are active. The scroll bar fades with them while isDispScrollBar
    /// is set and at least one plate is active.
    /// </summary>
    public void FadeOut() {
        for (int i = 0; i < platesNum; i++) {
            if (!plateComponent[i].gameObject.active) { continue; }
            plateComponent[i].FadeOut();
            if (isDispScrollBar) {
                scrollBarMoverComponent.FadeOut();
                scrollBarBgComponent.FadeOut();
            }
        }
    }
    /// <summary>
    /// Fades in the active plates and, when any plate is active, the scroll bar, without checking
    /// isDispScrollBar.
    /// </summary>
    public void FadeIn() {
        for (int i = 0; i < platesNum; i++) {
            if (!plateComponent[i].gameObject.active) { continue; }
            plateComponent[i].FadeIn();
            scrollBarMoverComponent.FadeIn();
            scrollBarBgComponent.FadeIn();
        }
    }

    /// <summary>
    /// ネームコデータを追加する
    /// </summary>
    private void addNameko() {
        // Runs only once per instance; isAdded is set at the end.
        if (isAdded) { return; }

        // No runs on across both loops, so temporary entries are numbered first. Null slots are
        // skipped: temporary [A, null, B] and regular [C] give No 0, 1, 2 with usrDataArrNo 0, 2
        // and 0.
        int nekoNo = 0;
        int nekonoNo = 0;
        NamekoDataList NamekoDataListProp = systemScene.NamekoDataListProp;
        for (int i = 0; i < userData.TempNamekoNum; i++) {
            Nameko nameko = null;
            nameko = userData.GetNamekoTemp(i);
            if (nameko != null) {
                CNamekoDispData tmp = new CNamekoDispData();
                // Name and id come from the master list, looked up by the nameko's LocalNo.
                tmp.name = NamekoDataListProp.getData(nameko.LocalNo).Name;
                tmp.id = NamekoDataListProp.getData(nameko.LocalNo).Id;
                // Keeps the index into UserData's temporary array; GetNamekoOf and the UserData
                // calls use it together with IsTemp.
                tmp.usrDataArrNo = i;
                tmp.IsTemp = true;
                tmp.level = nameko.Level;
                tmp.No = nekoNo;
                tmp.TeamNo = nameko.TeamNo;
                nekoNo++;
                namekoDataList.Add(tmp);
            }
        }
        // The regular nameko follow the temporary ones in the same list, with IsTemp false.
        for (int i = 0; i < userData.NamekoNum; i++) {
            Nameko nameko = null;
            nameko = userData.GetNameko(i);
            if (nameko != null) {
                CNamekoDispData tmp = new CNamekoDispData();
                tmp.name = NamekoDataListProp.getData(nameko.LocalNo).Name;
                tmp.level = nameko.Level;
                tmp.id = NamekoDataListProp.getData(nameko.LocalNo).Id;
                tmp.usrDataArrNo = i;
                tmp.IsTemp = false;
                tmp.No = nekoNo;
                tmp.TeamNo = nameko.TeamNo;
                nekoNo++;
                namekoDataList.Add(tmp);
            }
        }

        applyTeamSortList();

        // Always uses the full pool of platesNumMax plates, however few entries there are; slots
        // past itemNum are switched off later.
        platesNum = platesNumMax;
        plates = new GameObject[platesNum];
        plateComponent = new NamekoPlateComponent[platesNum];

        // The icon cache gets one slot per plate, each starting with an empty id and no texture.
        texList = new NamekoTexInfo[platesNum];
		for (int i = 0; i < platesNum; i++) {
            texList[i] = new NamekoTexInfo();
        }


        plateLoader = new ResourceLoader<GameObject>[platesNum];
        matLoader = new ResourceLoader<Material>[platesNum];
        for (var i = 0; i < platesNum; ++i){
            plateLoader[i] = new ResourceLoader<GameObject>();
            matLoader[i] =  new ResourceLoader<Material>();
        }
        // Starts the loads right away; onUpdate sets the same state again after setupData returns.
        state = State.Loading;
        startLoading();
        isAdded = true;
        IsLoaded = false;
    }

    /// <summary>
    /// Sorts each entry into the First or Hoketu list by TeamNo, preserving list order; entries on
    /// any other team go into neither list.
    /// </summary>
    private void applyTeamSortList() {
        namekoFirstDataList.Clear();
        namekoHoketuDataList.Clear();
        for (int i = 0; i < namekoDataList.Count; i++) {
            switch (namekoDataList[i].TeamNo) {
            case TeamManager.EnumTeamNo.First:
                namekoFirstDataList.Add(namekoDataList[i]);
                break;
            case TeamManager.EnumTeamNo.Hoketu:
                namekoHoketuDataList.Add(namekoDataList[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Starts a load of the same plate prefab and of a different material for each slot.
    /// </summary>
    private void startLoading() {
        for (int i = 0; i < platesNum; ++i) {
            plateLoader[i].StartLoading(this, "common/Prefabs/NamekoListPlate", true);
            matLoader[i].StartLoading(this, matName[i], true);
        }
    }

    /// <summary>
    /// Sets itemNum to the number of entries the current HenseiState shows: First entries, Hoketu
    /// entries, or both. Any other state leaves itemNum at 0, and then every plate is hidden.
    /// </summary>
    private void countItemNum() {
        int cnt = 0;
        switch (NamekoListConponent.HenseiState) {
        case NamekoList.EnumHenseiState.FirstOnly:
            for (int i = 0; i < namekoDataList.Count; i++) {
                if (namekoDataList[i].TeamNo == TeamManager.EnumTeamNo.First) { cnt++; }
            }
            break;
        case NamekoList.EnumHenseiState.HoketuOnly:
            for (int i = 0; i < namekoDataList.Count; i++) {
                if (namekoDataList[i].TeamNo == TeamManager.EnumTeamNo.Hoketu) { cnt++; }
            }
            break;
        case NamekoList.EnumHenseiState.All:
            for (int i = 0; i < namekoDataList.Count; i++) {
                if (namekoDataList[i].TeamNo == TeamManager.EnumTeamNo.First
                    || namekoDataList[i].TeamNo == TeamManager.EnumTeamNo.Hoketu) { cnt++; }
            }
            break;
        }

        itemNum = cnt;
    }

    /// <summary>
    /// Rebuilds the First and Hoketu lists from the current TeamNo values and then redraws the
    /// whole list.
    /// </summary>
    public void RestartTeamHenseiKirikae() {
        namekoFirstDataList.Clear();
        namekoHoketuDataList.Clear();
        applyTeamSortList();
        Restart();
    }

    /// <summary>
    /// Recounts the visible entries and resets the scroll fields. initThis may then load the saved
    /// StartId, StartPos and Move again. Sort sets startId back to 0, plates past itemNum are
    /// hidden, and adjustCellDefault redraws from plateTopY.
    /// </summary>
    public void Restart() {
        countItemNum();
        platesNum = platesNumMax;
        startId = 0;
        topY = 0;
        speed = 0.0f;
        startPos = plateTopY;
        initThis();

        Sort(NamekoListConponent.SortType, NamekoListConponent.IsShoujun);
        for (int i = 0; i < platesNum; i++) {
            if (i >= itemNum) {//ネームコデータ数を超えると表示しない
                plateComponent[i].gameObject.SetActive(false);
            } else {
                plateComponent[i].gameObject.SetActive(true);
            }
        }
        adjustCellDefault();
    }

    /// <summary>
    /// Releases the nameko in UserData first, then removes the selected entry from the display list
    /// and shifts the array indexes of the entries after it.
    /// </summary>
    public void Nigasu(CNamekoDispData ndd) {
        //逃がす処理
        userData.Nigasu(ndd.usrDataArrNo, ndd.IsTemp);

        NigasuUpdateNamekoList(ndd);
    }

    /// <summary>
    /// Toggles Okiniiri for the selected entry in UserData and refreshes that plate's mark. An
    /// entry must be selected before calling.
    /// </summary>
    public bool OkiniiriKirikae() {
        int selectDataNo = GetSelectedDataNo();
        bool flag = userData.OkiniiriKirikae(namekoDataList[selectDataNo].usrDataArrNo);
        int selectPlateNo = GetSelectedPlate();
        ApplyOkiniiri(selectPlateNo);
        return flag;
    }

    /// <summary>
    /// Reads the Odekake flag from UserData for the selected entry; returns false when nothing is
    /// selected.
    /// </summary>
    public bool GetIsOdekake() {
        int selectDataNo = GetSelectedDataNo();
        if (selectDataNo < 0) { return false; }
        bool flag = userData.GetIsOdekake(namekoDataList[selectDataNo].usrDataArrNo, namekoDataList[selectDataNo].IsTemp);
        return flag;
    }

    /// <summary>
    /// Toggles Odekake in UserData for the selected entry and moves it to team First when the call
    /// returns true, or Hoketu otherwise, so later filters and sorts see the new team. The split
    /// team lists are not rebuilt here.
    /// </summary>
    public bool OdekakeKirikae() {
        int selectDataNo = GetSelectedDataNo();
        bool flag = userData.OdekakeKirikae(namekoDataList[selectDataNo].usrDataArrNo, namekoDataList[selectDataNo].IsTemp);
        if (flag) {
            namekoDataList[selectDataNo].TeamNo = TeamManager.EnumTeamNo.First;
        } else {
            namekoDataList[selectDataNo].TeamNo = TeamManager.EnumTeamNo.Hoketu;
        }
        int selectPlateNo = GetSelectedPlate();
        ApplyIsOdekake(selectPlateNo);
        return flag;
    }


    /// <summary>
    /// おきにいりを適応する
    /// </summary>
    /// <param name="no">プレイト型のネームコデータ番号</param>
    public void ApplyOkiniiri(int no) {
        // A negative plate number or one past the end of the list is ignored.
        if (no < 0) { return; }
        if (namekoDataList.Count <= startId + no) { return; }
        if (namekoDataList[startId + no] == null) { return; }
        bool flag = userData.GetIsOkiniiri(namekoDataList[startId + no].usrDataArrNo, namekoDataList[startId + no].IsTemp);
        plateComponent[no].SetIsOkiniiri(flag);
    }

    /// <summary>
    /// Reads the flag live from UserData through the entry's array index and IsTemp.
    /// </summary>
    public bool GetIsOkiniiri(CNamekoDispData ndd) {
        return userData.GetIsOkiniiri(ndd.usrDataArrNo, ndd.IsTemp);
    }

    /// <summary>
    ///　プレートにお出かけ状態を反映する
    /// </summary>
    /// <param name="no">プレート番号</param>
    public void ApplyIsOdekake(int no) {
        // The mark comes from the display entry's TeamNo, not from UserData: team First counts as
        // Odekake.
        if (no < 0) { return; }
        if (namekoDataList.Count <= startId + no) { return; }
        if (namekoDataList[startId + no] == null) { return; }
        bool flag = namekoDataList[startId + no].TeamNo == TeamManager.EnumTeamNo.First;

        plateComponent[no].SetIsOdekake(flag);
    }

    /// <summary>
    /// プレートにお出かけ状態を反映する
    /// </summary>
    public void ApplyIsOdekakeAll() {
        // Stops at the end of the list when the window is scrolled.
        int max = Mathf.Min(platesNumMax, namekoDataList.Count - startId);
        for (int i = 0; i < max; ++i) {
            bool flag = namekoDataList[startId + i].TeamNo == TeamManager.EnumTeamNo.First;
            plateComponent[i].SetIsOdekake(flag);
        }
    }

    /// <summary>
    /// Same rule as ApplyIsOdekake: team First means Odekake.
    /// </summary>
    public bool GetIsOdekake(CNamekoDispData ndd) {
        return ndd.TeamNo == TeamManager.EnumTeamNo.First;
    }

    /// <summary>
    /// Removes the entry marked IsSelected, not the one passed in; ndd only supplies IsTemp and the
    /// old array index. Among entries of the same kind, indexes above the removed one drop by one:
    /// removing regular index 2 turns regular indexes 3 and 4 into 2 and 3. The scroll position
    /// goes back to the top.
    /// </summary>
    public void NigasuUpdateNamekoList(CNamekoDispData ndd) {
        if (ndd == null) { return; }
        bool isTemp = ndd.IsTemp;
        int originalNo = ndd.usrDataArrNo;

        int delNo = -1;
        for (int i = 0; i < namekoDataList.Count; i++) {
            if (namekoDataList[i].IsSelected) {
                delNo = i;
                break;
            }
        }
        namekoDataList.RemoveAt(delNo);

        movePos = 0;
        startPos = plateTopY;
        for (int i = 0; i < namekoDataList.Count; i++) {
            if (isTemp) {
                if (!namekoDataList[i].IsTemp) { continue; }
            } else {
                if (namekoDataList[i].IsTemp) { continue; }
            }
            if (namekoDataList[i].usrDataArrNo > originalNo) {
                namekoDataList[i].usrDataArrNo--;
            }
        }
    }

    /// <summary>
    /// データの追加
    /// </summary>
    private void setupData() {
        // Order matters: the list has to exist before countItemNum counts it and Sort orders it.
        addNameko();
        countItemNum();
        // Restores the saved sort type and direction into the NamekoList component before sorting
        // with them.
        NamekoListConponent.SortType = (NamekoList.EnumSortType)userData.ScrollParam.namekoScrollParam.sortType;
        NamekoListConponent.IsShoujun = userData.ScrollParam.namekoScrollParam.isShoujun;
        Sort(NamekoListConponent.SortType, NamekoListConponent.IsShoujun);
    }

    private void setup() {
        // The scroll bar objects are found by name, and its range is set to 280.
        scrollBar = GameObject.Find("BarMover");
        scrollBarBg = GameObject.Find("BarBG");
        scrollBarMoverComponent = scrollBar.GetComponent<ScrollBarMoverComponent>();
        scrollBarBgComponent = scrollBarBg.GetComponent<ScrollBarBgComponent>();
        scrollBarMoverComponent.ScrollBarRange = 280.0f;


        // plateの初期化
        for (int i = 0; i < platesNum; i++) {
            // Each slot gets its own instance of the loaded prefab, wired back to this list and
            // given its slot number.
            plates[i] = Instantiate(plateLoader[i].Resource) as GameObject;
            plateComponent[i] = plates[i].GetComponent<NamekoPlateComponent>();
            plateComponent[i].PlateParentComponent = this;
            plateComponent[i].PlateNo = i;
            ApplyOkiniiri(i);
        }
        for (int i = 0; i < platesNum; i++) {
            // Only the first itemNum plates are active; with 3 matching entries, slots 3 to 5 are
            // switched off.
            if (i >= itemNum) {//ネームコデータ数を超えると表示しない
                plateComponent[i].gameObject.SetActive(false);
            } else {
                plateComponent[i].gameObject.SetActive(true);
            }
        }
        // Restores the saved scroll position before the NamekoList callback is registered and the
        // list is marked loaded.
        initThis();

        NamekoListConponent.setCallback();

        IsLoaded = true;
    }

    /// <summary>
    /// Unloads each slot's prefab asset, then asks each plate to destroy itself. Every plate must
    /// already have been created by setup.
    /// </summary>
    public void DestroySafety() {
        for (int i = 0; i < platesNum; i++) {
            if (plateLoader[i] == null) { continue; }
            plateLoader[i].UnLoadAsset();
        }

        for (int i = 0; i < platesNum; i++) {
            plateComponent[i].destroySafety();
        }
    }

    /// <summary>
    /// Goes from a plate slot to its display entry, then to the Nameko in UserData.
    /// </summary>
    public Nameko GetNamekoUserData(int plateNumber) {
        return GetNamekoOf(getNamekoDispData(plateNumber));
    }

    /// <summary>
    /// The split lists are rebuilt on every call so that TeamNo changes are picked up. A plate past
    /// the end of the list that the team filter shows has no data.
    /// </summary>
    public CNamekoDispData getNamekoDispData(int plateNumber) {
        // applyTeamSortList rebuilds both team lists before the lookup. With FirstOnly, StartId 2
        // and plate 1, it returns namekoFirstDataList[3] when that index exists, and null
        // otherwise.
        applyTeamSortList();
        if ((plateNumber + StartId) >= namekoDataList.Count) {
            return null;
        }

        CNamekoDispData data = null;
        switch (NamekoListConponent.HenseiState) {
        case NamekoList.EnumHenseiState.All:
            data = namekoDataList[plateNumber + StartId];
            break;
        case NamekoList.EnumHenseiState.FirstOnly:
            if ((plateNumber + StartId) < namekoFirstDataList.Count) { data = namekoFirstDataList[plateNumber + StartId]; }
            break;
        case NamekoList.EnumHenseiState.HoketuOnly:
            if ((plateNumber + StartId) < namekoHoketuDataList.Count) { data = namekoHoketuDataList[plateNumber + StartId]; }
            break;
        }
        return data;
    }

    /// <summary>
    /// Returns the master data record for the nameko on a plate, looked up by its id string, or
    /// null when the slot has no entry.
    /// </summary>
    public NamekoData getNamekoData(int plateNumber) {
        applyTeamSortList();
        Debug.Log("plateNumber = " + plateNumber);
        Debug.Log("StartId = " + StartId);
        Debug.Log("namekoDataList.Count = " + namekoDataList.Count);
        CNamekoDispData dispData = getNamekoDispData(plateNumber);
        if (dispData == null) {
            return null;
        }
        NamekoData data = null;

        data = systemScene.NamekoDataListProp.getData(dispData.id);
        return data;
    }

    /// <summary>
    /// ネームコリストのソートを行う
    /// </summary>
    /// <param name="st">ソートのタイプ</param>
    /// <param name="isShoujun">昇順か</param>
    public void Sort(NamekoList.EnumSortType st, bool isShoujun) {
        // Resets the scroll start to the top, since entry positions change.
        startId = 0;
        // Temporary entries always come before regular ones, whatever the direction, because those
        // branches return before the isShoujun negation. Within a group the key difference is
        // used, then GetNamekoNoFromId, then usrDataArrNo. A true isShoujun flips the sign: levels
        // 3 and 5 give -2, placing level 3 first, and with isShoujun that becomes 2, placing level
        // 5 first.
        namekoDataList.Sort(delegate (CNamekoDispData r1, CNamekoDispData r2) {
            int r = 0;
            switch (st) {
            case NamekoList.EnumSortType.Shurui:
                if (r1.IsTemp == r2.IsTemp) {
                    r = AppHelper.GetNamekoNoFromId(r1.id) - AppHelper.GetNamekoNoFromId(r2.id);
                    if (r == 0) {
                        r = r1.usrDataArrNo - r2.usrDataArrNo;
                    }
                } else {
                    if (r1.IsTemp) {
                        r = -1;
                        return r;
                    } else {
                        r = 1;
                        return r;
                    }
                }
                break;
            case NamekoList.EnumSortType.Level:
                if (r1.IsTemp == r2.IsTemp) {
                    // Ties on Level fall back to Exp, then to the nameko number, then to the array
                    // index.
                    r = GetNamekoOf(r1).Level - GetNamekoOf(r2).Level;
                    if (r == 0) {
                        int r1Exp = GetNamekoOf(r1).Exp;
                        int r2Exp = GetNamekoOf(r2).Exp;
                        r = r1Exp - r2Exp; 
                        if(r == 0) {
                            r = AppHelper.GetNamekoNoFromId(r1.id) - AppHelper.GetNamekoNoFromId(r2.id);
                            if(r == 0) {
                                r = r1.usrDataArrNo - r2.usrDataArrNo;
                            }
                        }
                    }
                } else {
                    if (r1.IsTemp) {
                        r = -1;
                        return r;
                    } else {
                        r = 1;
                        return r;
                    }

                }
                break;
            case NamekoList.EnumSortType.Okiniiri:
                // Regular entries read IsOkiniiri straight from UserData, while temporary ones go
                // through GetIsOkiniiri. An Okiniiri entry sorts first (-1) before the isShoujun
                // negation.
                if (r1.IsTemp == false && r2.IsTemp == false) {
                    bool r1Okiniiri = userData.GetNameko(r1.usrDataArrNo).IsOkiniiri;
                    bool r2Okiniiri = userData.GetNameko(r2.usrDataArrNo).IsOkiniiri;
                    if (r1Okiniiri == r2Okiniiri) {
                        r = AppHelper.GetNamekoNoFromId(r1.id) - AppHelper.GetNamekoNoFromId(r2.id);
                        if (r == 0) {
                            r = r1.usrDataArrNo - r2.usrDataArrNo;
                        }
                    } else if (r1Okiniiri) {
                        r = -1;
                    } else {
                        r = 1;
                    }
                } else if (r1.IsTemp && r2.IsTemp) {
                    bool r1Okiniiri = GetIsOkiniiri(r1);
                    bool r2Okiniiri = GetIsOkiniiri(r2);
                    if (r1Okiniiri == r2Okiniiri) {
                        r = AppHelper.GetNamekoNoFromId(r1.id) - AppHelper.GetNamekoNoFromId(r2.id);
                        if (r == 0) {
                            r = r1.usrDataArrNo - r2.usrDataArrNo;
                        }
                    } else if (r1Okiniiri) {
                        r = -1;
                    } else {
                        r = 1;
                    }

                } else {
                    if (r1.IsTemp) {
                        r = -1;
                        return r;
                    } else {
                        r = 1;
                        return r;
                    }
                }
                break;
            case NamekoList.EnumSortType.Odekake:
                if (r1.IsTemp == false && r2.IsTemp == false) {
                    // An entry on team First sorts before one that is not. This reads TeamNo from
                    // UserData, not from the display entry.
                    bool r1Odekake = (userData.GetNameko(r1.usrDataArrNo).TeamNo == TeamManager.EnumTeamNo.First);
                    bool r2Odekake = (userData.GetNameko(r2.usrDataArrNo).TeamNo == TeamManager.EnumTeamNo.First);
                    if (r1Odekake == r2Odekake) {
                        r = AppHelper.GetNamekoNoFromId(r1.id) - AppHelper.GetNamekoNoFromId(r2.id);
                        if (r == 0) {
                            r = r1.usrDataArrNo - r2.usrDataArrNo;
                        }
                    } else if (r1Odekake) {
                        r = -1;
                    } else {
                        r = 1;
                    }
                } else if (r1.IsTemp && r2.IsTemp) {
                    bool r1Odekake = (GetNamekoOf(r1).TeamNo == TeamManager.EnumTeamNo.First);
                    bool r2Odekake = (GetNamekoOf(r2).TeamNo == TeamManager.EnumTeamNo.First);
                    if (r1Odekake == r2Odekake) {
                        r = AppHelper.GetNamekoNoFromId(r1.id) - AppHelper.GetNamekoNoFromId(r2.id);
                        if (r == 0) {
                            r = r1.usrDataArrNo - r2.usrDataArrNo;
                        }
                    } else if (r1Odekake) {
                        r = -1;
                    } else {
                        r = 1;
                    }
                } else {
                    if (r1.IsTemp) {
                        r = -1;
                        return r;
                    } else {
                        r = 1;
                        return r;
                    }

                }
                break;
            case NamekoList.EnumSortType.Kago:
                if (r1.IsTemp == r2.IsTemp) {
                    Nameko r1Nameko = GetNamekoOf(r1);
                    Nameko r2Nameko = GetNamekoOf(r2);

                    int r1LocalNo = r1Nameko.LocalNo;
                    int r2LocalNo = r2Nameko.LocalNo;

                    NamekoDataList namekoLocalDataProp = systemScene.NamekoDataListProp;

                    string r1Id = namekoLocalDataProp.getData(r1LocalNo).Id;
                    string r2Id = namekoLocalDataProp.getData(r2LocalNo).Id;

                    LevelDataList levelDataProp = systemScene.LevelDataListProp;

                    // Youki is indexed by Level - 1, so level 1 reads element 0; the Kotai value
                    // for the nameko's level is the key.
                    int r1Kago = levelDataProp.getData(r1Id).Youki[r1Nameko.Level - 1].Kotai;
                    int r2Kago = levelDataProp.getData(r2Id).Youki[r2Nameko.Level - 1].Kotai;

                    r = r1Kago - r2Kago;

                    if (r == 0) {
                        r = AppHelper.GetNamekoNoFromId(r1.id) - AppHelper.GetNamekoNoFromId(r2.id);
                        if (r == 0) {
                            r = r1.usrDataArrNo - r2.usrDataArrNo;
                        }
                    }
                } else {
                    if (r1.IsTemp) {
                        r = -1;
                        return r;
                    } else {
                        r = 1;
                        return r;
                    }
                }
                break;
            case NamekoList.EnumSortType.Bin:
                if (r1.IsTemp == r2.IsTemp) {
                    Nameko r1Nameko = GetNamekoOf(r1);
                    Nameko r2Nameko = GetNamekoOf(r2);

                    int r1LocalNo = r1Nameko.LocalNo;
                    int r2LocalNo = r2Nameko.LocalNo;

                    NamekoDataList namekoLocalDataProp = systemScene.NamekoDataListProp;

                    string r1Id = namekoLocalDataProp.getData(r1LocalNo).Id;
                    string r2Id = namekoLocalDataProp.getData(r2LocalNo).Id;

                    LevelDataList levelDataProp = systemScene.LevelDataListProp;

                    // Same lookup as the Kago case, using the Ekitai value as the key.
                    int r1Ekitai = levelDataProp.getData(r1Id).Youki[r1Nameko.Level - 1].Ekitai;
                    int r2Ekitai = levelDataProp.getData(r2Id).Youki[r2Nameko.Level - 1].Ekitai;

                    r = r1Ekitai - r2Ekitai;
                    if (r == 0) {
                        r = AppHelper.GetNamekoNoFromId(r1.id) - AppHelper.GetNamekoNoFromId(r2.id);
                        if (r == 0) {
                            r = r1.usrDataArrNo - r2.usrDataArrNo;
                        }
                    }
                } else {
                    if (r1.IsTemp) {
                        r = -1;
                        return r;
                    } else {
                        r = 1;
                        return r;
                    }
                }
                break;
            case NamekoList.EnumSortType.Fukuro:
                if (r1.IsTemp == r2.IsTemp) {
                    Nameko r1Nameko = GetNamekoOf(r1);
                    Nameko r2Nameko = GetNamekoOf(r2);

                    int r1LocalNo = r1Nameko.LocalNo;
                    int r2LocalNo = r2Nameko.LocalNo;

                    NamekoDataList namekoLocalDataProp = systemScene.NamekoDataListProp;

                    string r1Id = namekoLocalDataProp.getData(r1LocalNo).Id;
                    string r2Id = namekoLocalDataProp.getData(r2LocalNo).Id;

                    LevelDataList levelDataProp = systemScene.LevelDataListProp;

                    // Same lookup, using the Kona value as the key.
                    int r1Kona = levelDataProp.getData(r1Id).Youki[r1Nameko.Level - 1].Kona;
                    int r2Kona = levelDataProp.getData(r2Id).Youki[r2Nameko.Level - 1].Kona;

                    r = r1Kona - r2Kona;
                    if (r == 0) {
                        r = AppHelper.GetNamekoNoFromId(r1.id) - AppHelper.GetNamekoNoFromId(r2.id);
                        if (r == 0) {
                            r = r1.usrDataArrNo - r2.usrDataArrNo;
                        }
                    }
                } else {
                    if (r1.IsTemp) {
                        r = -1;
                        return r;
                    } else {
                        r = 1;
                        return r;
                    }
                }
                break;
            case NamekoList.EnumSortType.Baketsu:
                if (r1.IsTemp == r2.IsTemp) {
                    Nameko r1Nameko = GetNamekoOf(r1);
                    Nameko r2Nameko = GetNamekoOf(r2);

                    int r1LocalNo = r1Nameko.LocalNo;
                    int r2LocalNo = r2Nameko.LocalNo;

                    NamekoDataList namekoLocalDataProp = systemScene.NamekoDataListProp;

                    string r1Id = namekoLocalDataProp.getData(r1LocalNo).Id;
                    string r2Id = namekoLocalDataProp.getData(r2LocalNo).Id;

                    LevelDataList levelDataProp = systemScene.LevelDataListProp;

                    // Same lookup, using the All value as the key.
                    int r1All = levelDataProp.getData(r1Id).Youki[r1Nameko.Level - 1].All;
                    int r2All = levelDataProp.getData(r2Id).Youki[r2Nameko.Level - 1].All;

                    r = r1All - r2All;
                    if (r == 0) {
                        r = AppHelper.GetNamekoNoFromId(r1.id) - AppHelper.GetNamekoNoFromId(r2.id);
                        if (r == 0) {
                            r = r1.usrDataArrNo - r2.usrDataArrNo;
                        }
                    }
                } else {
                    if (r1.IsTemp) {
                        r = -1;
                        return r;
                    } else {
                        r = 1;
                        return r;
                    }
                }
                break;
            }

            if (isShoujun) {
                r = -r;
            }

            // r is 0 only when every key in the chosen case tied, or when the sort type matched no
            // case. The nameko number is then tried, and finally an ordinal-style comparison of
            // the id strings, each reversed by isShoujun.
            if (r != 0) { return r; }
            r = AppHelper.GetNamekoNoFromId(r1.id) - AppHelper.GetNamekoNoFromId(r2.id);
            if (isShoujun) {
                r = -r;
            }
            if (r != 0) { return r; }

            if (!isShoujun) {
                return r1.id.CompareTo(r2.id);
            } else {
                return r2.id.CompareTo(r1.id);
            }



        });
    }



    /// <summary>
    /// Redraws with startId 0 from the top plate position, with no movement.
    /// </summary>
    public void adjustCellDefault() { adjustCell(0, plateTopY, 0.0f); }

    /// <summary>
    /// IsTemp chooses which UserData array usrDataArrNo indexes into.
    /// </summary>
    public Nameko GetNamekoOf(CNamekoDispData d) {
        return d.IsTemp ? userData.GetNamekoTemp(d.usrDataArrNo) : userData.GetNameko(d.usrDataArrNo);
    }


    /// <summary>
    /// Creates the saved scroll parameters if they are missing, then restores the start index,
    /// start position and movement from them. With fewer than platesDispNum (5) entries, the start
    /// position is pinned to plateTopY (312).
    /// </summary>
    private void initThis() {
        if(userData.ScrollParam.namekoScrollParam == null) {
            userData.ScrollParam.namekoScrollParam = new CScrollParam.CNamekoScrollParam();
        }

        startId = userData.ScrollParam.namekoScrollParam.StartId;
        startPos = userData.ScrollParam.namekoScrollParam.StartPos;
        movePos = userData.ScrollParam.namekoScrollParam.Move;

        if (itemNum < platesDispNum) {
            startPos = plateTopY;
        }

        init();
    }

    /// <summary>
    /// ネームコプレートの情報、テクスチャーを検索する
    /// </summary>
    /// <param name="id">ネームコ型ID</param>
    /// <returns></returns>
    private NamekoTexInfo getPlateIconTexture(string id) {
        // Returns the first cache slot whose id matches exactly, or null before the cache exists.
        if (texList == null) { return null; }
        for (int i = 0; i < platesNum; i++) {
            if (texList[i] == null) { continue; }
            if (texList[i].id.CompareTo(id) == 0) {
                return texList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 使用フラグが「false」のネームコプレートの情報を初期化する
    /// </summary>
    private void clearUnusePlateIconTexture() {
        // Slots not marked used give up their texture and id, which frees them for addTexList.
        if (texList == null) { return; }
        for (int i = 0; i < platesNum; i++) {
            if (texList[i] == null) { continue; }
            if (texList[i].isUsed == false) {
                texList[i].id = string.Empty;
                texList[i].isUsed = false;
                texList[i].tex = null;
            }
        }
    }
    /// <summary>
    /// ネームコプレートの情報の使用フラグをクリアする
    /// </summary>
    private void clearUseFlagIconTexture() {
        // Only clears the use flags; ids and textures stay until clearUnusePlateIconTexture runs.
        if (texList == null) { return; }
        for (int i = 0; i < platesNum; i++) {
            if (texList[i] == null) { continue; }
            texList[i].isUsed = false;
        }
    }
    /// <summary>
    /// Stores the texture in the first slot not in use and marks it used. Returns false when the
    /// cache does not exist yet or all platesNum slots are in use.
    /// </summary>
    public bool addTexList(Texture tex, string id) {
        if (texList == null) { return false; }
        for (int i = 0; i < platesNum; i++) {
            if (texList[i] == null) { continue; }
            if (texList[i].isUsed == false) {
                texList[i].tex = tex;
                texList[i].id = id;
                texList[i].isUsed = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ネームコプレートを表示する
    /// </summary>
    /// <param name="b"></param>
    public void SetVisible(bool b) {
        // Only active plates are changed; plates hidden for lack of data stay as they are.
        for (int i = 0; i < platesNum; i++) {
            if (!plateComponent[i].gameObject.active) { continue; }
            plateComponent[i].SetVisible(b);
        }
    }
    /// <summary>
    /// コリジョンを有効にするか
    /// </summary>
    /// <param name="b"></param>
    public void SetCollidorActive(bool b) {
        // Like SetVisible, this skips inactive plates.
        for (int i = 0; i < platesNum; i++) {
            if (!plateComponent[i].gameObject.active) { continue; }
            plateComponent[i].SetCollidorActive(b);
        }
    }
    /// <summary>
    /// 指定位置が選択されているか
    /// </summary>
    /// <param name="n"></param>
    /// <returns></returns>
    public bool IsSelectedPlate(int n) {
        // The plate number is taken relative to startId within the unfiltered list.
        if (n < 0) { return false; }
        if (namekoDataList.Count <= n + startId) { return false; }
        return namekoDataList[n + startId].IsSelected;
    }
    /// <summary>
    /// 選択されているプレートのインデックスを返す
    /// </summary>
    /// <returns></returns>
    public int GetSelectedPlate() {
        // Checks plate slots against startId + i, stopping at the end of namekoDataList.
        for (int i = 0; i < plateComponent.Length; i++) {
            if (i + startId >= namekoDataList.Count) { break; }
            if (namekoDataList[i + startId].IsSelected) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the index of the first selected entry in the full list, or -1.
    /// </summary>
    public int GetSelectedDataNo() {
        for (int i = 0; i < namekoDataList.Count; i++) {
            if (namekoDataList[i].IsSelected) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// カーソルを表示するか
    /// </summary>
    /// <param name="b"></param>
    public void SetPlateCursorActive(bool b) {
        // Unlike SetVisible, this touches every slot, active or not, so all plates must exist.
        for (int i = 0; i < plateComponent.Length; i++) {
            plateComponent[i].SetCursorActive(b);
        }
    }
}

/// <summary>
/// One row of the display list, pointing at a nameko in one of UserData's two arrays.
/// </summary>
public class CNamekoDispData {
    /// <summary>
    /// Chooses the temporary array (true) or the regular array (false); sorting always places
    /// temporary entries first.
    /// </summary>
    public bool IsTemp = false;

    /// <summary>
    /// adjustCell and the selection queries treat the first entry with this set as the selected
    /// one.
    /// </summary>
    public bool IsSelected = false;
    /// <summary>
    /// Position in the order addNameko read the entries, temporary first.
    /// </summary>
    public int No = -1;
    /// <summary>
    /// Index into UserData's temporary or regular array, depending on IsTemp;
    /// NigasuUpdateNamekoList moves it down after a release.
    /// </summary>
    public int usrDataArrNo = -1;
    public string name = string.Empty;
    public string id = string.Empty;
    public int level = 0;
    /// <summary>
    /// Drives the HenseiState filters and the Odekake marks: First counts as Odekake, and
    /// OdekakeKirikae sets First or Hoketu.
    /// </summary>
    public TeamManager.EnumTeamNo TeamNo;
}

/// <summary>
/// One slot of the plate icon cache, claimed by addTexList and freed by clearUnusePlateIconTexture.
/// </summary>
public class NamekoTexInfo {
    public Texture tex = null;
    /// <summary>
    /// True while the slot holds an icon used by the current adjustCell pass or one just added.
    /// </summary>
    public bool isUsed = false;
    public string id = string.Empty;
}
