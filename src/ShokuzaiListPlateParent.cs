/*
 * Builds and scrolls the ingredient list on top of ScrollList, one row per ingredient the user
 * owns. onUpdate moves through LoadingData (collect the data and start loading ten plate prefabs
 * and materials), Loading (wait until every loader is done, then instantiate the plates,
 * deactivate unused ones and restore the saved scroll position) and Update (hand over to
 * ScrollList). Setting IsLoaded at the end of setup is what lets ShokuzaiList apply its material
 * and show the screen. adjustCell places the rows and fills each one from the data list starting
 * at startId.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShokuzaiListPlateParent : ScrollList {
    enum State
    {
        None,
        LoadingData,
        Loading,
        Update
    }

    private ShokuzaiListPlateComponent[] plateComponent;
    SystemScene systemScene;

    List<CShokuzaiListDispData> shokuzaiDataList;

	bool isAdded;

	ShokuzaiList shokuzaiListComponent;

	ResourceLoader<GameObject>[] plateLoader;
    ResourceLoader<Material>[] matLoader;

    State state = State.None;
    /// <summary>
    /// startLoading reads matName[i] for each plate index, so this needs at least platesNum
    /// entries; with ten plates the first ten are used and indices 5 to 9 share one path.
    /// </summary>
    string[] matName = new string[] {
        "common/Food/Materials/ListMat01",
        "common/Food/Materials/ListMat02",
        "common/Food/Materials/ListMat03",
        "common/Food/Materials/ListMat04",
        "common/Food/Materials/ListMat05",
        "common/Food/Materials/ListMat06",
        "common/Food/Materials/ListMat06",
        "common/Food/Materials/ListMat06",
        "common/Food/Materials/ListMat06",
        "common/Food/Materials/ListMat06",
        "common/Food/Materials/ListMat06",
    };
    UserData userData;

    /// <summary>
    /// Returns the ingredient display list itself, so a caller's changes reach this list.
    /// </summary>
    public List<CShokuzaiListDispData> QuestDataList
    {
        get
        {
            return shokuzaiDataList;
        }
    }

    public ShokuzaiListPlateComponent[] PlateComponent
    {
        get
        {
            return plateComponent;
        }
    }

    bool isLoaded = false;
    public bool IsLoaded
    {
        get
        {
            return isLoaded;
        }
        set
        {
            isLoaded = value;
        }
    }

    /// <summary>
    /// Only works after setup has filled plateComponent; ShokuzaiList calls it once IsLoaded is
    /// true.
    /// </summary>
    public void SetMaterial(Material mat)
    {
        for (int i = 0; i < platesNum; ++i)
        {
            plateComponent[i].SetMaterial(mat);
        }
    }

    protected override void onAwake()
    {
        this.IsLoaded = false;
        userData = AppHelper.GetUserData();
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		// ShokuzaiList must already exist under the name "ShokuzaiList(Clone)" when this awakes,
		// since its component is read here.
		GameObject shokuzaiListObject = GameObject.Find ("ShokuzaiList(Clone)");
		shokuzaiListComponent = shokuzaiListObject.GetComponent<ShokuzaiList> ();

        shokuzaiDataList = new List<CShokuzaiListDispData>();
        // Nine of ten plates are shown at once; with plateHeight 80 the top plate sits at 336 - 40
        // = 296 and the bottom limit is -296, inside a window 672 (2 x 336) high. These values are
        // set before base.onAwake runs.
        platesNumMax = 10;
        platesDispNum = 9;
        plateHeight = 80;
        plateTopY = 336 - plateHeight / 2;
        plateBottomY = -336 + plateHeight / 2;
        frameWindowHeight = 672;
        isYoko = false;

        base.onAwake();

        state = State.LoadingData;
    }

    protected override void onStart()
    {
        base.onStart();
    }

    protected override void onUpdate()
    {
        switch (state)
        {
            case State.LoadingData:
                setupData();
                state = State.Loading;
                break;
            case State.Loading:
                // The list stays in Loading until every plate's prefab and material loader reports
                // done, then setup runs once.
                bool doneLoading = true;
                for (int i = 0; i < platesNum; ++i)
                {
                    if (!matLoader[i].IsDone) { doneLoading = false; }
                    if (!plateLoader[i].IsDone) { doneLoading = false; }
                }
                if (!doneLoading) { break; }
                setup();
                state = State.Update;
                break;

            case State.Update:
                // Scrolling only runs in Update, after the plates exist.
                base.onUpdate();
                break;
        }
	}

	/// <summary>
	/// Each plate i is reparented to this object, set to y = i_startPos and moved down by i *
	/// plateHeight; e.g. with i_startPos 296, plate 3 lands 240 lower. Plate i shows entry i +
	/// i_startId, so with startId 4 plate 0 shows entry 4; plates at or past itemNum, and entries
	/// past the list's end, keep their old contents.
	/// </summary>
	protected override bool adjustCell (int i_startId, float i_startPos, float move)
	{
		startPos = i_startPos;
		Vector3 thisPos = new Vector3 (0, 0, 0);

		for (int i = 0; i < platesNum; ++i)
		{
			plates[i].transform.parent = this.transform;
			thisPos = plates [i].transform.localPosition;
			thisPos.y = i_startPos;
			plates [i].transform.localPosition = thisPos;
			plates [i].transform.Translate (0, -i * plateHeight, 0);

            if (i >= itemNum) { continue; }
            if (shokuzaiDataList.Count > i + i_startId)
            {
                plateComponent[i].setItemNum(shokuzaiDataList[i + i_startId].num);
                plateComponent[i].SetIcon(shokuzaiDataList[i + i_startId].id);
                plateComponent[i].setPlateName(shokuzaiDataList[i + i_startId].name);
            }
		}
		return true;
	}

    public void FadeOut()
    {
        for (int i = 0; i < platesNum; ++i)
        {
            if (!plateComponent[i].gameObject.active) { continue; }
            plateComponent[i].FadeOut();
            // The scroll bar fades only when it is being displayed.
            if (isDispScrollBar)
            {
                scrollBarMoverComponent.FadeOut();
                scrollBarBgComponent.FadeOut();
            }
        }
    }

    public void FadeIn()
    {
        for (int i = 0; i < platesNum; ++i)
        {
            if (!plateComponent[i].gameObject.active) { continue; }
            plateComponent[i].FadeIn();
            scrollBarMoverComponent.FadeIn();
            scrollBarBgComponent.FadeIn();
        }
    }

	// 食材追加
	private void addShokuzai()
	{
		// isAdded keeps a second call from adding every ingredient again and replacing the
		// loaders.
		if (isAdded) {
            return;
		}
        //ユーザーデータを元にクエストリストに食材データリスト追加。持っているのmアイテムのみ
        ShokuzaiDataList shokuzaiData = systemScene.ShokuzaiDataListProp;
        for (int i = 0; i < shokuzaiData.Data.Count; i++)
        {
            ShokuzaiData data = shokuzaiData.Data[i];
            // Ingredients with a count of 0 are skipped. ShokuzaiItem is indexed by the
            // ingredient's No, as UserData.AddItem stores it.
            if (userData.ShokuzaiItem[data.No] == 0)
            {
                continue;
            }
            CShokuzaiListDispData tmpShokuzaiData = new CShokuzaiListDispData();
            tmpShokuzaiData.name = data.Name;
            tmpShokuzaiData.No = data.No;
            tmpShokuzaiData.id = data.Id;
            tmpShokuzaiData.num = userData.ShokuzaiItem[data.No];
            shokuzaiDataList.Add(tmpShokuzaiData);
        }

        // Ten plates are always allocated whatever the item count; e.g. with 3 items all 10 load
        // and setup deactivates plates 3 to 9.
        platesNum = platesNumMax;
        plates = new GameObject[platesNum];
        plateComponent = new ShokuzaiListPlateComponent[platesNum];
        plateLoader = new ResourceLoader<GameObject>[platesNum];
        matLoader = new ResourceLoader<Material>[platesNum];
        for (int i = 0; i < platesNum; ++i)
        {
            plateLoader[i] = new ResourceLoader<GameObject>();
            matLoader[i] = new ResourceLoader<Material>();
        }
        state = State.Loading;
        startLoading ();
		isAdded = true;
        IsLoaded = false;
	}

    void startLoading()
    {
        for (int i = 0; i < platesNum; ++i)
        {
            plateLoader[i].StartLoading(this, "common/Prefabs/ShokuzaiListPlate", false);
            matLoader[i].StartLoading(this, matName[i], false);
        }
    }

	/// <summary>
	/// 再構築
	/// </summary>
	public void Restart()
	{
		// itemNum is refreshed from the current list, e.g. after NigasuUpdateShokuzaiList removed
		// an entry.
		itemNum = shokuzaiDataList.Count;
		//Wakuが余計に動くのを防ぐ
		platesNum = platesNumMax;

		startId = 0;
		topY = 0;
		speed = 0;
		startPos = plateTopY;

		// initThis then takes startId, startPos and movePos from the saved scroll parameters, and
		// puts startPos back at the top if fewer than nine items remain.
		initThis ();

		for (int i = 0; i < platesNum; i++) {
			if (i >= itemNum) {
				plateComponent [i].gameObject.SetActive (false);
			} else {
				plateComponent [i].gameObject.SetActive (true);
			}
		}
	}

	public void NigasuUpdateShokuzaiList( int n ){
		// Out-of-range indexes are ignored; itemNum is not changed here, so the plates only match
		// the list after Restart.
		if (n >= shokuzaiDataList.Count) {
			return;
		}
		shokuzaiDataList.RemoveAt (n);
	}

    private void setupData()
    {
		addShokuzai ();
		itemNum = shokuzaiDataList.Count;
    }

    private void setup()
    {
		//スクロールバー
		scrollBar = GameObject.Find("BarMover");
		scrollBarBg = GameObject.Find("BarBG");
		scrollBarMoverComponent = scrollBar.GetComponent<ScrollBarMoverComponent>();
		scrollBarBgComponent = scrollBarBg.GetComponent<ScrollBarBgComponent>();
		// The bars are found by object name; 646 is the range the bar mover travels.
		scrollBarMoverComponent.ScrollBarRange = 646;

        // クエストプレートプレハブロード
        for (int i = 0; i < platesNum; ++i)
        {
            // PlateNo records the plate's index in these arrays.
            plates [i] = GameObject.Instantiate (plateLoader[i].Resource) as GameObject;
			plateComponent [i] = plates [i].GetComponent <ShokuzaiListPlateComponent>();
			plateComponent [i].PlateNo = i;
		}

		for (int i = 0; i < platesNum; i++) {
			if (i >= itemNum) {
				plateComponent [i].gameObject.SetActive (false);
			} else {
				plateComponent [i].gameObject.SetActive (true);
			}
		}
        // IsLoaded goes true only after the plates exist and initThis has run, which ShokuzaiList
        // waits for.
        initThis();
        IsLoaded = true;
    }

    public void DestroySafety()
    {
        // Loaders that were never created are skipped; the plate loop expects every plate to have
        // been instantiated.
        for (int i = 0; i < platesNum; ++i)
        {
            if (plateLoader[i] == null) { continue; }
            plateLoader[i].UnLoadAsset();
        }
        for (int n = 0; n < platesNum; n++)
        {
            plateComponent[n].destroySafety();
        }
    }

    /// <summary>
    /// プレートを戻すなどの時に下に入っていたQuestDataを渡す
    /// </summary>
    /// <param name="plateNumber">Plate number.</param>
    public QuestDataList getQuestData(int plateNumber)
    {
        // A plate number is a visible row, so StartId is added to reach the list entry; e.g. plate
        // 2 with StartId 5 uses entry 7, whose No picks the quest data.
        QuestDataList data = systemScene.QuestDataParentListProp.GetData(shokuzaiDataList[plateNumber + StartId].No);
        return data;
    }

    public void adjustCellDefault()
    {
        // 食材リストを作らせる、下にしまわれているよ
        adjustCell(0, plateTopY, 0);
    }

    void initThis()
    {
        // The saved scroll parameters are created on first use so the reads below always have an
        // object.
        if (userData.ScrollParam.questScrollParam == null)
        {
            userData.ScrollParam.questScrollParam = new CScrollParam.CQuestScrollParam();
        }
        startId = userData.ScrollParam.questScrollParam.StartId;
        startPos = userData.ScrollParam.questScrollParam.StartPos;
        movePos = userData.ScrollParam.questScrollParam.Move;
        // A list shorter than the nine visible rows is pinned to the top; e.g. 5 items start at
        // plateTopY whatever position was saved.
        if (itemNum < platesDispNum)
        {
            startPos = plateTopY;
        }
        init();
    }

    public void SetVisible(bool b)
    {
        for (int i = 0; i < platesNum; ++i)
        {
            // Inactive plates (those past itemNum) are skipped so they stay hidden.
            if (!plateComponent[i].gameObject.active) { continue; }
            plateComponent[i].SetVisible(b);
        }
    }

    public void SetCollidorActive(bool b)
    {
        for (int i = 0; i < platesNum; ++i)
        {
            if (!plateComponent[i].gameObject.active) { continue; }
            plateComponent[i].SetCollidorActive(b);
        }

    }
}
