/*
 * Drives a scrolling background made of up to eight layered lanes found as the children Rane1 to
 * Rane8. setHakenBgData takes a lane type from the map's data, activates that many lanes and loads
 * one material per lane. Each load callback applies the material, offsets the lane in depth and
 * recomputes the lane speeds. The static stuffItemSpeed receives a lane speed for other code to
 * read. onUpdate only forwards mouse input for StuffItem; the loading states change but have no
 * per-frame work.
 */
using UnityEngine;
using LocalExt;

public class HakenBG : LocalMono
{
	protected enum StuffState
	{
		None,
		Loading,
		Update,
	}
	protected enum MaterialState
	{
		None,
		Loading,
		Update,
	}
	
	private const int raneNumMax = 8;
	
	public MapScene MapSceneObj;
	private GameObject[] goStuffItem;
	private StuffItem[] m_stuffItem;
	/// <summary>
	/// Shared by all instances; updateHakenBG sets it to the positive speed of the last visible
	/// lane.
	/// </summary>
	public static float stuffItemSpeed = 0f;
	private SsSprite m_currentBg;
	private SsSprite[] m_currentBgArray;
	private int[] m_raneNum;
	/// <summary>
	/// For each lane type and lane, the divisor of HAKEN_BG_WIDTH that gives the lane's X speed, so
	/// larger values scroll more slowly.
	/// </summary>
	private float[,] m_frameNum;
	private GameObject m_currentPrefav;
	private UnityEngine.Object m_sp;

	private StuffState stuffState;
	private MaterialState matState;
	private ResourceLoader<Material>[] materialLoader;
	private ResourceLoader<GameObject>[] stuffLoader;
	
	private SlideSimpleAnimationPolygon[] m_bgRanes;
	private Vector3 m_RANE_TOP_POS = new Vector3(0,Define.SCREEN_HEIGHT / 2f,500); 
	
	private const string MATERIAL_PATH = "common/Images/HakenBG/Materials/";
	
	private string id = string.Empty;
	private int idOfHakensaki = -1;

	private int currentMapFileNum = -1;
	private const int RANE_MAX = 8;
	
	private int raneTypeId;
	
	protected override void onAwake()
	{
		base.onAwake();
		stuffState = StuffState.Update;
		matState = MaterialState.None;
		this.m_bgRanes = new SlideSimpleAnimationPolygon[RANE_MAX];
		// One material loader slot per background data entry, indexed by map file number minus
		// one.
		materialLoader = new ResourceLoader<Material>[getParent().HakenBgDataProp.Data.Count];
		
		// Four lane types with two lanes each; RaneType must be 0 to 3 to index these arrays.
		m_raneNum = new int[]{2,2,2,2};
		m_frameNum = new float[,]{{800f,400f},{600f,400f},{800f,400f},{800f,400f}};
		
		for(int i=0; i< RANE_MAX;i++)
		{
			int n = i + 1;
			this.m_bgRanes[i] = this.GetComponentFromChildren<SlideSimpleAnimationPolygon>("Rane" + n);
		}
	}
	
	protected override void onStart()
	{
		base.onStart();
		// One item slot and loader for each unit of the user's maximum nameko count.
		int stuffNum = AppHelper.GetUserData().namekoNumMax;
		goStuffItem = new GameObject[stuffNum];
		m_stuffItem = new StuffItem[stuffNum];
		stuffLoader = new ResourceLoader<GameObject>[stuffNum];
		for(int i=0;i<AppHelper.GetUserData().namekoNumMax;i++)
		{
			stuffLoader[i] = new ResourceLoader<GameObject>();
		}
	}
	
	/// <summary>
	/// Needs onAwake to have run, since it uses m_raneNum and m_bgRanes; it sets the lane type,
	/// activates that many lanes, then starts the material loads.
	/// </summary>
	public void setHakenBgData(int mapId)
	{
		this.raneTypeId = this.getParent().HakenBgDataProp.getData(mapId).RaneType;
		this.setRaneNum(m_raneNum[raneTypeId]);
		this.startLoadingBg(getParent().HakenBgDataProp.getData(mapId).BgId);
	}

	protected override void onUpdate()
	{
		base.onUpdate();
		switch(this.stuffState)
		{
		case StuffState.Loading:
			
			break;
		case StuffState.Update:
			this.MouseProcess("StuffItem");
			break;
		}
		switch(this.matState)
		{
		case MaterialState.Loading:
			break;
		
		case MaterialState.Update:
			break;
		}
	}

	/// <summary>
	/// Gives each of the first raneNum lanes the speed -HAKEN_BG_WIDTH / frame value; e.g. type 1
	/// moves lane 0 at -width/600 and lane 1 at -width/400. It hides only the first unused lane and
	/// stops there; setRaneNum has already deactivated the later ones.
	/// </summary>
	private void updateHakenBG()
	{
		int raneNum = this.m_raneNum[this.raneTypeId];
		
		for(int i = 0; i < RANE_MAX; i++)
		{
			if(i < raneNum)
			{
				this.m_bgRanes[i].visible = true;
				float velocityX = 0f;
				if(i + 1 <= raneNum)
				{
					velocityX = -((float)Define.HAKEN_BG_WIDTH / (float)m_frameNum[raneTypeId, i]);
					this.m_bgRanes[i].velocityX = velocityX;
				}
				stuffItemSpeed = -velocityX;
			}
			else
			{
				this.m_bgRanes[i].visible = false;
				this.m_bgRanes[i].DirtyFlag = true;
				break;
			}
		}
	}
	
	private void startLoadingBg(string bgId)
	{
		this.matState = MaterialState.Loading;
		// bgId needs at least 8 characters; the two characters from index 6 give the map file
		// number, e.g. 03 gives file 3 and loader slot 2.
		string matFile = bgId.Substring(6,2);
		int mapFileNo = matFile.ToInt();
		this.currentMapFileNum = mapFileNo - 1;
		
		for(int i=0;i < this.m_raneNum[this.raneTypeId];i++)
		{
			// {0:0} formats the lane index without padding, so lane 0 loads the material ending in
			// _0.
			string bgFileNumStr = string.Format("{0:0}",i);
			string materialPath = "common/Images/HakenBG/Materials/sh_bg01_" + matFile+"_"+bgFileNumStr;
			// A local copy, because the for variable is shared across iterations and every
			// callback would otherwise see its final value.
			int raneIndex = i;
			// All lanes reuse one loader for this map file, and StartLoading is called on it once
			// per lane.
			if(this.materialLoader[this.currentMapFileNum] == null)
			{
				this.materialLoader[this.currentMapFileNum] = new ResourceLoader<Material>();
			}
			this.materialLoader[this.currentMapFileNum].StartLoading(this,materialPath,(Material arg)=>
			{
				// 指定位置から、奥行に対して分散して表示する
				this.m_bgRanes[raneIndex].SetMaterial(arg);
				Vector3 tmpVec = this.m_bgRanes[raneIndex].transform.localPosition;
				// Lowers z by 2 per lane index: lane 0 keeps its z and lane 1 sits at z - 2.
				tmpVec.z = tmpVec.z - 2 * raneIndex;
				this.m_bgRanes[raneIndex].transform.localPosition = tmpVec;
				
				// Speeds are recomputed each time a lane's material arrives.
				this.updateHakenBG();
				this.matState = MaterialState.Update;
			});
		}
	}
	
	// BGの描画数を変更する
	private void setRaneNum(int num)
	{
		// Negative counts are ignored; lanes below num are activated and the rest deactivated.
		if (num < 0)
			return;
		
		for(int i = 0; i < RANE_MAX ; i++)
		{
			if(i < num)
			{
				m_bgRanes[i].gameObject.SetActive(true);
			}
			else
			{
				m_bgRanes[i].gameObject.SetActive(false);
			}
		}
	}	
	
	/// <summary>
	/// Does nothing if no background was loaded, since currentMapFileNum stays -1 until
	/// startLoadingBg runs.
	/// </summary>
	public void destroySafetyBg()
	{
		// All lanes share the loader of the current map file number.
		if(this.currentMapFileNum >= 0 && this.materialLoader[this.currentMapFileNum] != null)
		{
			this.materialLoader[this.currentMapFileNum].UnLoadAsset();
		}

	}
	
	/// <summary>
	/// Does nothing before onStart allocates the items; no must be below namekoNumMax.
	/// </summary>
	public void SetStuffItemVisible(bool b, int no)
	{
		if(m_stuffItem == null)
			return;
		m_stuffItem[no].SetVisible(b);
	}
	
	/// <summary>
	/// Finds the map scene root by object name on every call.
	/// </summary>
	private MapScene getParent()
	{
		return GameObject.Find("MapSceneRoot(Clone)").GetComponent<MapScene>();
	}
	
	// BG スクロールする速度をリセットする処理
	public void ResetScroll()
	{
		// Resets only the lanes of the current lane type, skipping any missing one.
		for(int i = 0; i < m_raneNum[raneTypeId]; i++)
		{
			if(this.m_bgRanes[i] != null)
			{
				m_bgRanes[i].ResetScroll();
			}
		}
	}
}
