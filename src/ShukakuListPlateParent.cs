/*
 * Builds and scrolls the list of items gathered on an expedition, on top of the ScrollList base.
 * onAwake collects the items carried by every nameko into three parallel lists keyed by item id.
 * It adds their total to the user's gathered count, posts that count to a leaderboard, moves the
 * expedition state from Kikan to Taiki, sets the list geometry and starts loading the prefabs.
 * onUpdate stays in Loading until every loader is done, then instantiates the scroll bar and
 * plates and hands them to the base class. From then on adjustCell refills the visible plates as
 * the list scrolls.
 */
using UnityEngine;
using System.Collections.Generic;
using Local;

public class ShukakuListPlateParent : ScrollList
{
	/// <summary>
	/// Set by ShukakuList in its own onAwake, and dereferenced during this object's onAwake.
	/// </summary>
	public ShukakuList Parent = null;

	private ShukakuListPlateComponent[] plateComponent;

	private UserData userData;
	
	//アイテムを(ある程度)まとめて表現するための苦肉の策.
	//nameList[0]の種類のアイテムは, numList[0]の数だけ存在するとして表示する.
	private List<string> nameList;
	private List<string> idList;
	/// <summary>
	/// Entry n of idList, nameList and numList all describe the same item. adjustCell reads all
	/// three with one index, so they need to stay the same length.
	/// </summary>
	private List<int> numList;

	private ResourceLoader<GameObject> scrollBarLoader;
	private ResourceLoader<GameObject>[] plateLoader;

    
	SystemScene systemScene;
	
	
	enum State
	{
		None,
		Loading,
		Update,
	}
	
	/// <summary>
	/// Stays None until createPlate switches it to Loading. IsLoaded counts None as loaded.
	/// </summary>
	private State state = State.None;

	ResourceLoader<Material> gamen0103MatLoader;


	protected override void onAwake()
	{
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

		gamen0103MatLoader = new ResourceLoader<Material>();
		
		userData = AppHelper.GetUserData();
		
		nameList = new List<string>();
		idList = new List<string>();
		numList = new List<int >();
		
		// Runs before the state change below, because addHakensakiItem clears the youki only while
		// HakenState is still Kikan.
		addHakensakiItem();

		int hirottaSum = 0;

		for(int i=0;i<numList.Count;i++)
		{
			print("num = " + numList[i]);
			hirottaSum += numList[i];
		}
		
		
		print("hirotta = " + hirottaSum);
		
		userData.AddHirottaShokuzai(hirottaSum);
		
		
		print("sum = " + userData.HirottaShokuzai);

		BCUtility.PostLeaderboardScore( LdbId.ShokuzaiHirottekita , userData.HirottaShokuzai );

		if(userData.HakenState == UserData.EnumHakenState.Kikan)
		{
			userData.HakenState = UserData.EnumHakenState.Taiki;
		}
		
		// At most 5 plates are created and reused while scrolling. Plates are 64 units apart,
		// starting at y = 256.
		platesNumMax = 5;//抱える情報.
		platesDispNum = 6;//一画面.
		plateHeight   = 64;//余白がある.
		plateTopY      = 256;
		plateBottomY   = 0;
		frameWindowHeight = 320;
		
		isYoko  = false;
		startId = 0;
		
		// Base setup runs only after all the geometry fields above have been set.
		base.onAwake();
		
		startPos = plateTopY;
		
		createPlate();
	}
	
	
	protected override void onStart()
	{
		base.onStart();

		localize();
	}
	
	
	protected override void onUpdate()
	{
		switch (state)
		{
			case State.Loading:
			{
				bool isPlatesLoaded = true;
				// Setup waits for all plates, the scroll bar and the material. Any unfinished
				// loader keeps the list in Loading for another frame.
				for (int i = 0; i < platesNum; i++)
				{
					if (!plateLoader[i].IsDone)
					{
						isPlatesLoaded = false;
						break;
					}
				}
				
				if (!isPlatesLoaded)
				{
					break;
				}
				
				if (!scrollBarLoader.IsDone)
				{
					break;
				}

				if(gamen0103MatLoader.IsDone == false)
				{
					break;
				}

				setup();
				state = State.Update;
				break;
			}
			
			case State.Update:
			{
				// Scrolling and input from the base class start only after setup has run.
				base.onUpdate();
				break;
			}
			
			default:
			break;
		}
	}
	
	
	private void createPlate()
	{
		// platesNum is the smaller of platesNumMax and the item count. Eight item kinds give 5
		// plates, two give 2, and none gives an empty plate array while the scroll bar still
		// loads.
		itemNum   = numList.Count;

		platesNum = platesNumMax;
		if(platesNum > itemNum)
		{
			platesNum = itemNum;
		}

		plates    = new GameObject[platesNum];
		plateComponent = new ShukakuListPlateComponent[platesNum];
		
		scrollBarLoader = new ResourceLoader<GameObject>();
		plateLoader = new ResourceLoader<GameObject>[platesNum];
		for(int i=0; i<platesNum; i++)
		{
			plateLoader[i] = new ResourceLoader<GameObject>();
		}
		
		state = State.Loading;
		
		startLoading();
	}
	
	
	/// <summary>
	/// Lays the plates out from the top, starting at i_startPos, each one plateHeight lower than
	/// the one before, and fills plate i with item i + i_startId. Example: with i_startId 2 and
	/// i_startPos 256, plate 0 shows item 2 at y 256 and plate 1 shows item 3 at y 192. The move
	/// argument is not used here.
	/// </summary>
	protected override bool adjustCell(int i_startId, float i_startPos, float move )
	{
		Vector3 pos = new Vector3(0, 0, 0);
		for(int i=0;i<platesNum;i++)
		{
			// setup instantiates the plates without a parent, so they are attached to this object
			// here.
			plates[i].transform.parent = transform;

			pos = plates[i].transform.localPosition;
			pos.y = i_startPos;
			plates[i].transform.localPosition = pos;
				
			plates[i].transform.Translate(0,-i*plateHeight, 0);
			
			plateComponent[i].setPlateName( nameList[i + i_startId] );
			plateComponent[i].SetShokuzaiIcon( idList[i + i_startId] );
			
			plateComponent[i].setItemNum ( numList[i + i_startId] );
		}
		
		return true;
	}



	public void setVIsibleFalse()
	{
		for (int i = 0; i < platesNum; i++)
		{
			plateComponent[i].SetVisible(false);
		}
	}
	
	public void setVisibleTrue()
	{
		for (int i = 0; i < platesNum; i++)
		{
			plateComponent[i].SetVisible(true);
		}
	}
	
	
	//遠征組が持っているものの種類と個数をリストに追加.
	private void addHakensakiItem()
	{
		string shokuzaiId = string.Empty;
		
		int shokuzaiOfNameko = 0;
		ShokuzaiDataList shokuzaiDataList = systemScene.ShokuzaiDataListProp;
		ShokuzaiData shokuzaiData = null;
		
		Nameko namekoTemp = null;
		
		// Scans every nameko, whatever its team, through its four youki arrays of 30 slots each.
		for(int i=0;i<userData.NamekoNum;i++)
		{
			namekoTemp = userData.GetNameko(i);
			
			for(int j=0 ;j<4;j++)
			{
				int[] youki = new int[30];
				if( j == 0 )
				{
					youki = namekoTemp.kotaiYouki;
				}
				else if( j == 1)
				{
					youki = namekoTemp.ekitaiYouki;
				}
				else if( j == 2)
				{
					youki = namekoTemp.konaYouki;
				}
				else
				{
					youki = namekoTemp.allYouki;
				}
				
				for(int k=0;k<30;k++)
				{
					shokuzaiOfNameko = youki[k];
					
					// A slot value that has no item data is skipped.
					shokuzaiData = shokuzaiDataList.getData(shokuzaiOfNameko);
					
					if(shokuzaiData == null)
					{
						continue;
					}
					
					shokuzaiId = shokuzaiData.Id;
					
					// 見付からなかった場合(-1)は，newする.
					int index = idList.IndexOf(shokuzaiId);
					
					// The first time an id is seen, it gets a new entry with count 1; each later
					// hit adds 1. Three slots holding the same item give one row showing x3.
					if(index < 0)
					{
						// newする.
						idList.Add(shokuzaiId);
						ShokuzaiData shokuzaiDataTemp = systemScene.ShokuzaiDataListProp.getData(shokuzaiId);
						
						if(shokuzaiDataTemp == null)
						{
							continue;
						}
						
						string shokuzaiName = shokuzaiDataTemp.Name;
						
						nameList.Add( shokuzaiName );
						numList.Add( 1 );
					}
					else
					{
						//見付かった場合は，個数をインクリメント.
						numList[index]+= 1;
					}
				}
			}
		}

		// Runs before the loop below clears the youki, so the remaining totals come from each
		// nameko's state before clearing.
		Parent.SetNokoriYoukiNum();
		
		// 遠征が終了したら，果実の妖気をクリアしておく.
		for(int i=0;i<userData.NamekoNum;i++)
		{
			// Clearing happens only when HakenState is Kikan. onAwake changes that state to Taiki
			// after this method returns.
			if(userData.HakenState == UserData.EnumHakenState.Kikan)
			{
				userData.GetNameko(i).ClearYouki();
			}
		}
		

		// 遠征から帰還した瞬間のみ，ShukakuListクラスのフラグアップ
		if(userData.HakenState != UserData.EnumHakenState.Haken)
		{
			// Any state other than Haken raises the flag on ShukakuList.
			if(Parent != null)
			{
				Parent.SetIsKikanTrue();
			}
		}
	}

	

	private void startLoading()
	{
		scrollBarLoader.StartLoading(this, "common/Prefabs/ScrollBarParent", false);
		
		for(int i=0; i<platesNum; i++)
		{
			plateLoader[i].StartLoading(this, "common/Prefabs/ShukakuListPlate", false);
		}
	}
	
	private void setup()
	{
		GameObject scrollBarInstanceParent = (GameObject)GameObject.Instantiate(scrollBarLoader.Resource);
		scrollBarInstanceParent.transform.parent = transform;
		
		// BarMover and BarBG are looked up by name across the whole scene once the bar prefab has
		// been instantiated.
		scrollBar   = GameObject.Find("BarMover");
		scrollBarBg = GameObject.Find("BarBG");
		scrollBarMoverComponent = scrollBar.GetComponent<ScrollBarMoverComponent>();
		scrollBarBgComponent    = scrollBarBg.GetComponent<ScrollBarBgComponent>();

		for(int i=0;i<platesNum;i++)
		{
			plates[i] = (GameObject)GameObject.Instantiate(plateLoader[i].Resource);
			
			plateComponent[i] = plates[i].GetComponent<ShukakuListPlateComponent>(); 
		}
		
		// init comes from the base class and runs only after plates, plateComponent and the scroll
		// bar fields have been filled.
		init();
		
		setVisibleTrue();
	}

	
	public void DestroySafety()
	{
		// Unloads the plate and scroll bar assets, skipping any loader that is null.
		for(int i=0;i<platesNum;i++)
		{
			if(plateLoader[i] == null)
			{
				continue;
			}
			
			plateLoader[i].UnLoadAsset();
		}
		
		if(scrollBarLoader != null)
		{
			scrollBarLoader.UnLoadAsset();
		}
	}


	private void localize()
	{
		// Replaces the loader made in onAwake; this is the loader that the Loading state waits on.
		// The callback does nothing, because onUpdate only checks IsDone.
		gamen0103MatLoader = new ResourceLoader<Material>();

		string path = string.Empty;

		if(LanguageChecker.IsJapanese == true)
		{
			path = "ja/Images/gamen/Materials/gamen_01_03_ja";
		}
		else
		{
			path = "en/Images/gamen/Materials/gamen_01_03_en";
		}

		gamen0103MatLoader.StartLoading(this, path, (Material arg) =>
		{
		}
		,false);
	}


	/// <summary>
	/// Returns true in None as well as in Update, so it already reports true before createPlate has
	/// run.
	/// </summary>
	public bool IsLoaded()
	{
		return state != State.Loading;
	}
}
