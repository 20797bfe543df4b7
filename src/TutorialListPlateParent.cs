/*
 * Builds and scrolls the tutorial list on top of ScrollList. onAwake sets the scroll geometry, and
 * onUpdate then moves through LoadingData, Loading and Update. LoadingData fills the rows from the
 * tutorial subject data and starts a prefab and material load for each plate. Loading waits for
 * every loader, instantiates the plates, restores the saved scroll position and sets IsLoaded.
 * Update defers to ScrollList. adjustCell lays out the plates and writes subjects starting at row
 * startId, and GetData maps a visible slot back to its row.
 */
using System.Collections.Generic;
using UnityEngine;
using Material = UnityEngine.Material;

public class TutorialListPlateParent : ScrollList
{
	private TutorialListPlateComponent[] plateComponent;
	private SystemScene systemScene;
	private UserData userData;
	private List<CTutorialListDispData> tutorialDataList;
	private bool isAdded;
	/// <summary>
	/// The list screen, found by its clone name; its sort settings are read and written here.
	/// </summary>
	private TutorialList namekoListConponent;
	private ResourceLoader<GameObject>[] plateLoader;
	private ResourceLoader<Material>[] matLoader;
	/// <summary>
	/// startLoading indexes this array by plate number, so it must hold at least platesNumMax
	/// entries; 11 entries cover the 10 plates.
	/// </summary>
	private string[] matName = new string[]{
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
		"common/Food/Materials/ListMat06"
	};

	private State state;

	private enum State
	{
		None,
		LoadingData,
		Loading,
		Update
	}

	public List<CTutorialListDispData> TutorialDataList
	{
		get { return tutorialDataList; }
	}

	public TutorialListPlateComponent[] PlateComponent
	{
		get { return plateComponent; }
	}

	/// <summary>
	/// Stays false until setup finishes; TutorialList waits on it before showing the screen.
	/// </summary>
	public bool IsLoaded { get; set; }

	public void SetMaterial(Material mat)
	{
		for (int i = 0; i < platesNum; ++i)
		{
			plateComponent[i].SetMaterial(mat);
		}
	}

	protected override void onAwake()
	{
		IsLoaded = false;
		userData = AppHelper.GetUserData();
		systemScene = UnityEngine.GameObject.Find("SystemScene").GetComponent<SystemScene>();
		// The TutorialList prefab must already be instantiated, since the lookup uses its clone
		// name.
		GameObject go = UnityEngine.GameObject.Find("TutorialList(Clone)");
		namekoListConponent = go.GetComponent<TutorialList>();
		tutorialDataList = new List<CTutorialListDispData>();
		platesNumMax = 10;
		platesDispNum = 10;
		// plateTopY = 336 − 80/2 = 296 and plateBottomY = −296, the first and last plate positions
		// inside the ±336 window that TutorialList uses for its tap checks.
		plateHeight = 80.0f;
		plateTopY = 336.0f - plateHeight / 2;
		plateBottomY = -336.0f + plateHeight / 2;
		frameWindowHeight = 672.0f;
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
			// This runs once, because addTutorial also sets Loading and is guarded by isAdded.
			case State.LoadingData:
				setupData();
				state = State.Loading;
				break;
			case State.Loading:
				{
					// Every plate's prefab and material loader must be done; any single pending
					// loader keeps the state at Loading.
					bool isLoaded = true;
					for (int i = 0; i < platesNum; ++i)
					{
						if (matLoader[i].IsDone == false) { isLoaded = false; }
						if (plateLoader[i].IsDone == false) { isLoaded = false; }
					}
					if (isLoaded == false) { break; }
					setup();
					state = State.Update;
				}
				break;
			case State.Update:
				base.onUpdate();
				break;
		}
	}

	/// <summary>
	/// Each plate is reparented and placed at i_startPos − i × 80. For example, with a start of
	/// 296, plate 3 sits at 56. Names come from row i + i_startId, and plates past the last row
	/// keep their old text.
	/// </summary>
	protected override bool adjustCell(int i_startId, float i_startPos, float move)
	{
		startPos = i_startPos;
		Vector3 pos = new Vector3(0,0,0);
		for (int i = 0; i < platesNum; ++i)
		{
			plates[i].transform.parent = this.transform;
			pos = plates[i].transform.localPosition;
			pos.y = i_startPos;
			plates[i].transform.localPosition = pos;
			plates[i].transform.Translate(0,-i*plateHeight, 0);

			if (i < itemNum)
			{
				if (tutorialDataList.Count > i + i_startId)
				{
					plateComponent[i].setPlateName(tutorialDataList[i + i_startId].Subject);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Inactive plates are skipped.
	/// </summary>
	public void FadeOut()
	{
		for (int i = 0; i < platesNum; ++i)
		{
			if (plateComponent[i].gameObject.active == false) { continue; }
			plateComponent[i].FadeOut();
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
			if (plateComponent[i].gameObject.active == false) { continue; }
			plateComponent[i].FadeIn();
		}
		if (isDispScrollBar)
		{
			scrollBarMoverComponent.FadeIn();
			scrollBarBgComponent.FadeIn();
		}
	}

	/// <summary>
	/// Returns null for a negative slot or one past the data. For example, with 6 rows and startId
	/// 3, slot 2 gives row 5 and slot 3 gives null.
	/// </summary>
	public CTutorialListDispData GetData(int n)
	{
		if (startId + n >= tutorialDataList.Count) { return null; }
		if (n < 0) { return null; }
		return tutorialDataList[startId + n];
	}

	/// <summary>
	/// The isAdded guard stops a second call from duplicating rows. The plate count is always
	/// platesNumMax, whatever the row count, and DataNo records each row's index in the subject
	/// data.
	/// </summary>
	private void addTutorial()
	{
		if (isAdded)
		{
			return;
		}
		TutorialDataList data = systemScene.TutorialDataListProp;
		List<TutorialData> subjectData = data.GetSubjectData();
		for (int i = 0; i < subjectData.Count; ++i)
		{
			CTutorialListDispData listData = new CTutorialListDispData();
			listData.DataNo = i;
			listData.Subject = subjectData[i].Val1;
			listData.TutorialId = subjectData[i].TutorialId;
			tutorialDataList.Add(listData);
		}
		platesNum = platesNumMax;
		plates = new GameObject[platesNum];
		plateComponent = new TutorialListPlateComponent[platesNum];
		plateLoader = new ResourceLoader<GameObject>[platesNum];
		matLoader = new ResourceLoader<Material>[platesNum];
		for (int i = 0; i < platesNum; ++i)
		{
			plateLoader[i] = new ResourceLoader<GameObject>();
			matLoader[i] = new ResourceLoader<Material>();
		}
		state = State.Loading;
		startLoading();
		isAdded = true;
		// IsLoaded is cleared here and set again only at the end of setup.
		IsLoaded = false;
	}

	private void startLoading()
	{
		for (int i = 0; i < platesNum; ++i)
		{
			plateLoader[i].StartLoading(this, "common/Prefabs/TutorialListPlate");
			matLoader[i].StartLoading(this, matName[i]);
		}
	}

	public void Restart()
	{
		// initThis then reloads startId, startPos and movePos from the saved scroll parameters,
		// overriding the values set here.
		itemNum = tutorialDataList.Count;
		platesNum = platesNumMax;
		startId = 0;
		topY = 0;
		speed = 0;
		startPos = plateTopY;
		initThis();

		Sort(namekoListConponent.SortType, namekoListConponent.IsShoujun);
		for (int i = 0; i < platesNum; ++i)
		{
			// Plates beyond the row count are deactivated; for example, with 4 rows, plates 4 to 9
			// are hidden.
			if (i >= itemNum)
			{
				plateComponent[i].gameObject.SetActive(false);
			}
			else
			{
				plateComponent[i].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Any n at or above Count is ignored; itemNum is not changed here, and Restart recomputes it.
	/// </summary>
	public void NigasuUpdateTutorialList(int n)
	{
		if (n >= tutorialDataList.Count)
		{
			return;
		}
		tutorialDataList.RemoveAt(n);
	}

	private void setupData()
	{
		addTutorial();
		itemNum = tutorialDataList.Count;
		// The sort settings are restored from the saved user data before the first sort.
		namekoListConponent.SortType = (TutorialList.EnumSortType)userData.ScrollParam.namekoScrollParam.sortType;
		namekoListConponent.IsShoujun = userData.ScrollParam.namekoScrollParam.isShoujun;

		Sort(namekoListConponent.SortType, namekoListConponent.IsShoujun);
	}

	/// <summary>
	/// The scroll bar objects are found by name. The plates are instantiated from the loaded
	/// prefabs and shown only up to the row count. TutorialList.setCallback runs only once the
	/// plate components exist, and IsLoaded is set last so the screen does not proceed early.
	/// </summary>
	private void setup()
	{
		scrollBar = UnityEngine.GameObject.Find("BarMover");
		scrollBarBg = UnityEngine.GameObject.Find("BarBG");
		scrollBarMoverComponent = scrollBar.GetComponent<ScrollBarMoverComponent>();
		scrollBarBgComponent = scrollBarBg.GetComponent<ScrollBarBgComponent>();
		scrollBarMoverComponent.ScrollBarRange = 646.0f;
		for (int i = 0; i < platesNum; ++i)
		{
			plates[i] = Instantiate(plateLoader[i].Resource) as GameObject;
			plateComponent[i] = plates[i].GetComponent<TutorialListPlateComponent>();
			plateComponent[i].PlateNo = i;
		}
		for (int i = 0; i < platesNum; ++i)
		{
			if (i >= itemNum)
			{
				plateComponent[i].gameObject.SetActive(false);
			}
			else
			{
				plateComponent[i].gameObject.SetActive(true);
			}
		}

		initThis();

		namekoListConponent.setCallback();
		IsLoaded = true;
	}

	public void DestroySafety()
	{
		// Prefab loaders are unloaded first, skipping null entries, and then every plate is
		// destroyed.
		for (int i = 0; i < platesNum; ++i)
		{
			if (plateLoader[i] == null) { continue; }
			plateLoader[i].UnLoadAsset();
		}
		for (int i = 0; i < platesNum; ++i)
		{
			plateComponent[i].destroySafety();
		}
	}

	public void Sort(TutorialList.EnumSortType st, bool isShoujun)
	{
	}

	public void adjustCellDefault()
	{
		adjustCell(0, plateTopY, 0);
	}

	/// <summary>
	/// Creates the saved scroll parameters if they are missing, then restores the position from
	/// them. When there are fewer rows than the display count (for example 4 &lt; 10), the list is
	/// pinned to the top at plateTopY.
	/// </summary>
	private void initThis()
	{
		if (userData.ScrollParam.tutorialScrollParam == null)
		{
			userData.ScrollParam.tutorialScrollParam = new CScrollParam.CTutorialScrollParam();
		}
		startId = userData.ScrollParam.tutorialScrollParam.StartId;
		startPos = userData.ScrollParam.tutorialScrollParam.StartPos;
		movePos = userData.ScrollParam.tutorialScrollParam.Move;


		if (itemNum < platesDispNum)
		{
			startPos = plateTopY;
		}

		init();
	}

	/// <summary>
	/// Inactive plates, such as those beyond the row count, are left untouched.
	/// </summary>
	public void SetVisible(bool b)
	{
		for (int i = 0; i < platesNum; ++i)
		{
			if (plateComponent[i].gameObject.active == false) { continue; }
			plateComponent[i].SetVisible(b);
		}

	}

	public void SetCollidorActive(bool b)
	{
		for (int i = 0; i < platesNum; ++i)
		{
			if (plateComponent[i].gameObject.active == false) { continue; }
			plateComponent[i].SetCollidorActive(b);
		}
	}
}
