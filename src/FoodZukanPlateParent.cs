/*
 * A scroll list that shows food entries on a fixed pool of ten recycled plates. onUpdate runs a
 * small state machine: LoadingData builds the entry list from the system food table and the user's
 * per-food state, then starts async loads of a plate prefab and a material for every plate.
 * Loading waits for every loader; setup then instantiates the plates and restores the saved scroll
 * position. Update hands over to the base scroll logic. adjustCell fills plates from foodDataList
 * starting at the scroll start index, and texList is a per-plate icon cache whose isUsed flags are
 * cleared and rebuilt on each pass.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FoodZukanPlateParent : ScrollList
{
	// 表示データ
	NamekoTexInfo[] texList;

	/// <summary>
	/// Component of each plate, at the same index as plates; the array is allocated in addFood but
	/// filled only in setup.
	/// </summary>
	FoodZukanPlateComponent[] plateComponent;
	SystemScene systemScene;
	UserData userData;
	/// <summary>
	/// Display entries in the current sort order; plate index plus StartId gives the entry, and the
	/// entry's ArrNo gives its slot in user data.
	/// </summary>
	List<CFoodZukanDispData> foodDataList;
	/// <summary>
	/// Makes addFood build the entries and loaders only once.
	/// </summary>
	bool isAdded;
	public FoodZukanPlateComponent[] PlateComponent
	{
		get { return plateComponent; }
	}
	FoodZukanList foodListComponent;
	public ZukanMenuRootComponent zukanMenu;
	ResourceLoader<GameObject>[] plateLoader;
	ResourceLoader<Material>[] matLoader;
	public bool IsLoaded{get;set;}
	
	public List<CFoodZukanDispData> FoodDataList{
		get{ return foodDataList;}
	}
	
	// マテリアル
	string[] matName = new string[]
    {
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

	enum State
	{
		None,
		LoadingData,
		Loading,
		Update,
	}
	State state;

	/// <summary>
	/// Applies one material to every plate, so setup must already have instantiated them.
	/// </summary>
	public void SetMaterial(Material mat)
	{
		for(int i=0;i<platesNum;i++)
		{
			plateComponent[i].SetMaterial(mat);	
		}
	}
	
	// Use this for initialization
	protected override void onAwake () {
		IsLoaded = false;
		userData = AppHelper.GetUserData();
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		GameObject foodZukanListObj = GameObject.Find("FoodZukanList(Clone)");
		foodListComponent = foodZukanListObj.GetComponent<FoodZukanList>();
		zukanMenu = GameObject.Find("ZukanMenuRoot(Clone)").GetComponent<ZukanMenuRootComponent>();
		foodDataList = new List<CFoodZukanDispData>();
		// Ten plates are recycled for the whole list; startLoading uses the first ten material
		// paths by plate index.
		platesNumMax = 10;

		platesDispNum		= 10;
		plateHeight 		= 80f;
		// The frame is 672 high, so its edges are at ±336; with 80-high plates the first and last
		// plate centres are at 296 and -296.
		plateTopY			= 336.0f - plateHeight / 2.0f;
		plateBottomY		= -336.0f + plateHeight / 2.0f;
		frameWindowHeight	= 672f;
		isYoko				= false;
		base.onAwake();
		
		// The first onUpdate builds the data and starts loading.
		state = State.LoadingData;
	}
	
	// Use this for initialization
	protected override void onStart () {
		base.onStart();
	}
	
	// Update is called once per frame
	protected override void onUpdate () {
		switch(state)
		{
		case State.LoadingData:
			setupData();
			state = State.Loading;
			break;
		case State.Loading:
			// Both the prefab loader and the material loader of every plate must be done before
			// setup can instantiate plates.
			bool isLoadComplete = true;
			for(int i = 0;i < platesNum;i++)
			{
				if(!matLoader[i].IsDone)
				{
					isLoadComplete=false;
				}
				if(!plateLoader[i].IsDone)
				{
					isLoadComplete=false;
				}
			}
			
			if(!isLoadComplete)
				break;

			setup();
			state = State.Update;
			break;
		case State.Update:
			base.onUpdate();
			break;
		}
	}

	/// <summary>
	/// Positions plate i at i_startPos minus i * plateHeight and fills it with entry i + i_startId;
	/// e.g. start id 5 and start pos 296 put entry 7 on plate 2 at y 296 - 160 = 136. Icon flags
	/// are cleared first and each entry in view re-marks its cached texture, so
	/// clearUnusePlateIconTexture then frees only slots that no visible plate needed.
	/// </summary>
	protected override bool adjustCell(int i_startId,float i_startPos,float move)
	{
		startPos = i_startPos;
		clearUseFlagIconTexture();
		Vector3 tmpVec3 = new Vector3(0,0,0);
		for(int i=0;i < platesNum;i++)
		{
			plates[i].transform.parent = this.transform;
			tmpVec3 = plates[i].transform.localPosition;
			tmpVec3.y = i_startPos;
			plates[i].transform.localPosition = tmpVec3;
			plates[i].transform.Translate(0,-i * plateHeight,0);
			
			// Plates past the item count are still positioned but get no content.
			if(i >= itemNum)
				continue;
			
			if(foodDataList.Count > i + i_startId)
			{
				plateComponent[i].setPlateName( foodDataList[i + i_startId].name );
				// Reads live user-data state through ArrNo rather than the isNew copy made in
				// addFood, so a change made by SetOpen shows on the next pass.
				plateComponent[i].SetIsNew( 
					userData.FoodZukanListProp[foodDataList[i + i_startId].ArrNo].State,
					userData.FoodZukanListProp[foodDataList[i + i_startId].ArrNo].IsCooked );
				
				// 画像ロード
				plateComponent[i].setIconLoading(foodDataList[i + i_startId].id);
				
				NamekoTexInfo texInfo = getPlateIconTexture(foodDataList[i + i_startId].id);
				// A cached entry with a loaded texture is marked used so the cleanup below keeps
				// it; with no cached entry the plate shows its loading indicator.
				if(texInfo != null)
				{
					if(texInfo.tex != null)
					{
						texInfo.isUsed = true;
					}
				}
				else
				{
					plateComponent[i].setIconLoading(foodDataList[i + i_startId].id);
					plateComponent[i].setLoadingActive(true);	
				}
			}
		}
		clearUnusePlateIconTexture();
		return true;
	}
	
	
	/// <summary>
	/// Fades every active plate; the scroll bar fade is called once per active plate, and only when
	/// the bar is displayed.
	/// </summary>
	public void FadeOut()
	{
		for(int i = 0;i < platesNum;i++)
		{
			if(plateComponent[i].gameObject.active)
			{
				plateComponent[i].FadeOut();
				if(isDispScrollBar)
				{
					scrollBarMoverComponent.FadeOut();
					scrollBarBgComponent.FadeOut();
				}
			}
		}
	}
	/// <summary>
	/// i is a plate index, so StartId is added to reach the entry before its user-data slot is
	/// marked Open.
	/// </summary>
	public void SetOpen(int i)
	{
		userData.FoodZukanListProp[foodDataList[i + StartId].ArrNo].State = FoodZukanData.OpenState.Open;
	}
	/// <summary>
	/// Unlike FadeOut, fades the scroll bar without checking isDispScrollBar.
	/// </summary>
	public void FadeIn()
	{
		for(int i = 0;i < platesNum;i++)
		{
			if(plateComponent[i].gameObject.active)
			{
				plateComponent[i].FadeIn();
				scrollBarMoverComponent.FadeIn();
				scrollBarBgComponent.FadeIn();
			}
		}
	}
	
	/// <summary>
	/// Copies each food from the system table into a display entry, then allocates the plate,
	/// texture-slot and loader arrays for platesNumMax plates and starts all loads.
	/// </summary>
	private void addFood()
	{
		if(this.isAdded)
		{
			// 追加済みのため処理終了
			return;
		}
		
		FoodDataList fdList = systemScene.FoodDataListProp;
		for(int i = 0;i <UserData.FoodKindMax;i++)
		{
			CFoodZukanDispData foodData = new CFoodZukanDispData();
			FoodData tmp = fdList.getData(i);
			// A null result ends the read, so no entries after the first gap are added.
			if(tmp == null)
				break;
			foodData.name = tmp.Name;
			foodData.id = tmp.Id;
			foodData.haramochi = tmp.Haramochi;
			foodData.exp = tmp.Exp;
			// The table index also indexes user data; storing it in ArrNo keeps the link after
			// sorting.
			foodData.isNew = (userData.FoodZukanListProp[i].State == FoodZukanData.OpenState.New);
			foodData.ArrNo = i;
			foodDataList.Add(foodData);
		}
		
		platesNum = platesNumMax;
		plates = new GameObject[platesNum];
		plateComponent = new FoodZukanPlateComponent[platesNum];
		texList = new NamekoTexInfo[platesNum];
		for(int i = 0;i < platesNum;i++)
		{
			texList[i] = new NamekoTexInfo();
		}
		plateLoader = new ResourceLoader<GameObject>[platesNum];
		matLoader = new ResourceLoader<Material>[platesNum];
		for(int i = 0;i < platesNum;i++)
		{
			plateLoader[i] = new ResourceLoader<GameObject>();
			matLoader[i] = new ResourceLoader<Material>();
		}
		state = State.Loading;
		startLoading();
		isAdded = true;
		IsLoaded = false;
	}
	
	/// <summary>
	/// Each plate gets its own load of the same prefab path, plus the material at its own index in
	/// matName.
	/// </summary>
	private void startLoading()
	{
		for(int i = 0;i < platesNum;i++)
		{
			plateLoader[i].StartLoading(this,"common/Prefabs/FoodZukanListPlate");
			matLoader[i].StartLoading(this,matName[i]);
		}
	}
	
	#region Process Main
	
	/// <summary>
	/// Re-runs adjustCell at the current scroll position so plate contents and new marks follow
	/// changed user data.
	/// </summary>
	public void UpdateKoushinMark()
	{
		this.adjustCell(this.StartId
		               ,this.StartPos
		               ,this.movePos);
	}
	
	/// <summary>
	/// Resets the item count and scroll fields, reloads the saved position through initThis, then
	/// re-sorts with the list's current settings; Sort runs after initThis and sets startId back to
	/// 0.
	/// </summary>
	public void Restart()
	{
		itemNum = foodDataList.Count;
		platesNum = platesNumMax;
		startId	= 0;
		topY	= 0f;
		speed	= 0f;
		startPos = plateTopY;
		this.initThis();
		
		this.Sort(foodListComponent.SortType, foodListComponent.IsShoujun);
		// Plates without an entry are hidden; e.g. 3 entries leave plates 3 to 9 inactive.
		for(int i=0;i<platesNum;i++)
		{
			if(i >= itemNum)
			{
				plateComponent[i].gameObject.SetActive(false);
			}else
			{
				plateComponent[i].gameObject.SetActive(true);
			}
		}
	}

	// 内部リストに入っている料理IDを1つ削除する
	public void NigasuUpdateNamekoList( int n )
	{
		// An out-of-range n is ignored; itemNum is not changed here, so it keeps the old count
		// until Restart or setupData recomputes it.
		if( n>= foodDataList.Count)
			return;
		foodDataList.RemoveAt(n);
	}

	#endregion
	
	/// <summary>
	/// Builds the entries once, then copies the saved sort type and direction into the list
	/// component before sorting, so the list opens in the last-used order.
	/// </summary>
	private void setupData()
	{
		addFood();
		itemNum = foodDataList.Count;
		foodListComponent.SortType   = (FoodZukanList.EnumSortType)userData.ScrollParam.foodZukanScrollParam.sortType;
		foodListComponent.IsShoujun = userData.ScrollParam.foodZukanScrollParam.isShoujun;

		Sort(foodListComponent.SortType,foodListComponent.IsShoujun);
	}
	
	/// <summary>
	/// Runs once all loads finish. It finds the scroll bar objects by name, instantiates each plate
	/// from its loaded prefab and hides plates that have no entry. It then restores the scroll
	/// position, and only after that registers the list's callbacks and sets IsLoaded.
	/// </summary>
	private void setup()
	{
		scrollBar = GameObject.Find("BarMover");
		scrollBarBg = GameObject.Find("BarBG");
		scrollBarMoverComponent		= scrollBar.GetComponent<ScrollBarMoverComponent>();
		scrollBarBgComponent		= scrollBarBg.GetComponent<ScrollBarBgComponent>();
		scrollBarMoverComponent.ScrollBarRange = 646.0f;
		for(int i = 0; i < platesNum; i++)
		{
			Debug.Log("i = ");
			plates[i] = (GameObject)Instantiate(plateLoader[i].Resource);
			plateComponent[i] = plates[i].GetComponent<FoodZukanPlateComponent>();
			plateComponent[i].PlateNo = i;	
		}
		for(int i=0;i < platesNum;i++)
		{
			if(i >= itemNum)
			{
				plateComponent[i].gameObject.SetActive(false);
			}else
			{
				plateComponent[i].gameObject.SetActive(true);
			}
		}
		initThis();
		
		foodListComponent.setCallback();
		IsLoaded = true;
	}
	
	/// <summary>
	/// Unloads each non-null plate prefab loader, then calls destroySafety on each plate.
	/// </summary>
	public void DestroySafety()
	{
		for(int j = 0;j < platesNum;j++)
		{
			if(plateLoader[j] == null)
				continue;
			plateLoader[j].UnLoadAsset();
		}
		for(int j = 0; j < platesNum; j++)
		{
			plateComponent[j].destroySafety();
		}
	}
	
	/// <summary>
	/// Maps a plate index to its entry through StartId, then looks up the full record by id in the
	/// system table.
	/// </summary>
	public FoodData GetFoodData(int plateNumber)
	{
		string foodId = foodDataList[plateNumber + StartId].id;
		FoodData tmp = systemScene.FoodDataListProp.getData(foodId);
		return tmp;
	}
	
	/// <summary>
	/// Orders by food number, haramochi or exp. isShoujun negates the key difference and flips the
	/// id tie-break, so it reverses the order. E.g. exp 10 against 20 gives -10, which becomes 10,
	/// so the exp-20 entry comes first. Any other sort type gives 0 and orders by id alone.
	/// </summary>
	public void Sort(FoodZukanList.EnumSortType st, bool isShoujun)
	{
		startId = 0;
		foodDataList.Sort( 
			( r1,r2 ) => 
			{
				int re = 0;
				switch(st){
				    case FoodZukanList.EnumSortType.Default:
					    re = AppHelper.GetFoodNoFromId(r1.id) - AppHelper.GetFoodNoFromId(r2.id); 
					    break;
				    case FoodZukanList.EnumSortType.Haramochi:
					    re = r1.haramochi - r2.haramochi; 
				    	break;
				    case FoodZukanList.EnumSortType.Exp:
					    re = r1.exp - r2.exp; 
					    break;
				    default:break;
				}
				if(isShoujun) re = -re;
			    if(re != 0) 
                {
                    return re;
                }else{
					if(!isShoujun)
	                	return r1.id.CompareTo(r2.id);
					else
						return r2.id.CompareTo(r1.id);
				}
				
			});
	}
	/// <summary>
	/// Lays out from the top, starting at the first entry.
	/// </summary>
	public void adjustCellDefault()
	{
		adjustCell(0,plateTopY,0f);
	}
	
	/// <summary>
	/// Loads the saved start id, position and move from user data, creating default scroll params
	/// if none exist. When there are fewer entries than one screen of plates, the position is
	/// forced to the top.
	/// </summary>
	private void initThis()
	{
		if (userData.ScrollParam.foodZukanScrollParam == null)
		{
			userData.ScrollParam.foodZukanScrollParam = new CScrollParam.CFoodZukanScrollParam();
		}
		startId		=	userData.ScrollParam.foodZukanScrollParam.StartId;
		startPos	=	userData.ScrollParam.foodZukanScrollParam.StartPos;
		movePos		=	userData.ScrollParam.foodZukanScrollParam.Move;
		if(itemNum < platesDispNum)
			startPos	=	plateTopY;
		init();
	}
	
	// 指定アドレスIDのテクスチャがメモリにあるか
	private NamekoTexInfo getPlateIconTexture(string id)
	{
		// Searches the per-plate slots for an exact id match; it returns null before addFood has
		// created the slots.
		if(texList == null)
			return null;

		for (int i = 0; i < platesNum; i++)
		{
			if (texList[i] == null)
				continue;
			
			if (texList[i].id.CompareTo(id) == 0)
			{
				return texList[i];
			}
		}
		return null;
	}

	// 未使用のテクスチャをメモリから削除する
	private void clearUnusePlateIconTexture()
	{

		// Slots not re-marked in the latest adjustCell pass are emptied so addTexList can reuse
		// them.
		if(texList == null)
			return;
		for (int i = 0; i < platesNum; i++)
		{
			if (texList[i] == null)
				continue;
			
			if(!texList[i].isUsed)
			{
				texList[i].id = string.Empty;
				texList[i].isUsed = false;
				texList[i].tex = null;
			}
		}
	}
	// テクスチャ使用フラグを解除
	private void clearUseFlagIconTexture()
	{
		// Runs at the start of adjustCell, so afterwards only textures of entries in view are
		// marked.
		if (texList == null)
		{
			return;
		}
		for (int i = 0; i < platesNum; i++)
		{
			if (texList[i] == null)
			{
				continue;
			}
			texList[i].isUsed = false;
		}
	}
	
	/// <summary>
	/// Stores the texture in the first slot not in use and marks it used; it returns false when
	/// texList is missing or every slot is in use.
	/// </summary>
	public bool addTexList(Texture tex, string id)
	{
		if (texList == null)
		{
			return false;
		}
		for(int i = 0; i < platesNum; i++)	
		{
			if(texList[i] == null)
				continue;
			if(!texList[i].isUsed)
			{
				texList[i].tex = tex;
				texList[i].id = id;
				texList[i].isUsed = true;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Changes only active plates, so hidden surplus plates stay hidden.
	/// </summary>
	public void SetVisible(bool b)
	{
		for(int i=0;i<platesNum;i++)
		{
			if(plateComponent[i].gameObject.active)
			{
				plateComponent[i].SetVisible(b);
			}
		}
	}
	
	/// <summary>
	/// Like SetVisible, touches only active plates.
	/// </summary>
	public void SetCollidorActive(bool b)
	{
		for(int i=0;i<platesNum;i++)
		{
			if(plateComponent[i].gameObject.active)
			{
				plateComponent[i].SetCollidorActive(b);
			}
		}
	}
}
