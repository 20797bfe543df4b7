/*
 * Builds and scrolls the quest list plates on top of ScrollList. onUpdate steps through a small
 * state machine: LoadingData collects every opened quest into questDataList and starts one prefab
 * and one material load per plate slot. Loading waits for all of them, then setup instantiates the
 * plates, hides slots beyond the quest count, restores the saved scroll position and has QuestList
 * attach touch callbacks. Update hands control to the base scroller, and adjustCell writes the
 * quest at row startId + i into slot i whenever the list moves.
 */
using UnityEngine;


using System.Collections.Generic;

public class QuestListPlateParent : ScrollList
{
	private enum State
	{
		None,
		LoadingData,
		
		Loading,
		Update
	}

	/// <summary>
	/// Indexed by slot, parallel to plates.
	/// </summary>
	QuestListPlateComponent[]	plateComponent	= null;
	
	SystemScene			systemScene;
	UserData			userData;
	
	/// <summary>
	/// One entry per opened quest, in data order; slot i shows entry startId + i.
	/// </summary>
	List< CQuestListDispData >	questDataList	= null;

	/// <summary>
	/// Guards addQuest so the list and loaders are built only once.
	/// </summary>
	bool						isAdded;
	
	QuestList	namekoListConponent	= null;
	
	/// <summary>
	/// Slot i loads matName[i]; with 10 slots, entries 0 to 9 are used and slots 5 to 9 all load
	/// ListMat06.
	/// </summary>
	string[]	matName		= new string[]
	{
		"common/Food/Materials/ListMat01",
		"common/Food/Materials/ListMat02",
		"common/Food/Materials/ListMat03",
		"common/Food/Materials/ListMat04",
		"common/Food/Materials/ListMat05",
		"common/Food/Materials/ListMat06", "common/Food/Materials/ListMat06", "common/Food/Materials/ListMat06",
		"common/Food/Materials/ListMat06", "common/Food/Materials/ListMat06", "common/Food/Materials/ListMat06"
	};
	
	ResourceLoader<GameObject>[]	plateLoader	= null;
	ResourceLoader<Material>[]		matLoader	= null;
	State							state		= State.None;


	public	List< CQuestListDispData >	QuestDataList
	{
		get { return this.questDataList; }
	}

	public	QuestListPlateComponent[]	PlateComponent
	{
		get { return this.plateComponent; }
	}

	/// <summary>
	/// Set true only at the end of setup; QuestList waits on it before showing the screen.
	/// </summary>
	public bool	IsLoaded
	{
		get; set;
	}
	
	
	/// <summary>
	/// Expects setup to have filled plateComponent.
	/// </summary>
	public void	SetMaterial( Material mat )
	{
		for( int i=0; i<this.platesNum; ++i )
		{
			plateComponent[ i ].SetMaterial( mat );
		}
	}
	

	protected override void	onAwake()
	{
		IsLoaded	= false;
		
		// シーンのゲームオブジェクト取得
		userData			= AppHelper.GetUserData();
		systemScene			= GameObject.Find( "SystemScene" ).GetComponent < SystemScene >();
		
		// The QuestList instance must already exist under this clone name, or GetComponent is
		// called on null.
		GameObject	namekoListGameObject	= GameObject.Find("QuestList(Clone)");
		namekoListConponent = namekoListGameObject.GetComponent < QuestList >();
		
		this.questDataList = new List< CQuestListDispData >();
		
		// 10 plates are built and 9 fit in view. With plateHeight 80, plateTopY is 336 - 40 = 296
		// and plateBottomY is -296, keeping plate centres inside the 672-high window that matches
		// QuestList's ±336 touch bound.
		this.platesNumMax		= 10;
		this.platesDispNum		= 9;
		
		this.plateHeight		= 80.0f;

		this.plateTopY			= 336.0f - this.plateHeight / 2;
		this.plateBottomY		= -336.0f + this.plateHeight / 2;
		frameWindowHeight		= 672.0f;
		
		this.isYoko				= false;

		base.onAwake();

		state	= State.LoadingData;
	}
	
	protected override void	onStart()
	{
		base.onStart();
	}
	
	protected override void onUpdate()
	{
		switch( this.state )
		{
			case State.LoadingData:
				setupData();
				
				state	= State.Loading;
				
				break;
			
			case State.Loading:
				bool	isDone	= true;
				
				// Every slot must report done on both loaders; one pending load keeps the state in
				// Loading.
				for( int i=0; i<this.platesNum; ++i )
				{
					if( !matLoader[ i ].IsDone )
					{
						isDone	= false;
					}
					
					if( !plateLoader[ i ].IsDone )
					{
						isDone	= false;
					}
				}
				
				if( !isDone ) break;
				
				setup();
				
				state	= State.Update;
				
				break;
			
			case State.Update:
				base.onUpdate();
				
				break;
			
			default:
				break;
		}
	}
	
	
	/// <summary>
	/// Each slot is re-parented and laid out from i_startPos downward, one plateHeight apart: with
	/// i_startPos 296, slot 2 sits at 296 - 160 = 136. Slots at or past itemNum are positioned but
	/// not filled.
	/// </summary>
	protected override bool	adjustCell( int i_startId, float i_startPos, float move )
	{
		this.startPos	= i_startPos;
		
		Vector3	tmpPos	= new Vector3( 0, 0, 0 );
		
		for( int i=0; i<platesNum; ++i )
		{
			this.plates[i].transform.parent = this.transform;
			tmpPos	= this.plates[i].transform.localPosition;
			tmpPos.y	= i_startPos;
			this.plates[i].transform.localPosition	= tmpPos;
			this.plates[i].transform.Translate( 0, -i * plateHeight, 0 );
			
			if( i >= this.itemNum ) continue;
			
			if( questDataList.Count > i + i_startId )
			{
				plateComponent[i].setPlateName( questDataList[ i + i_startId ].name );
				// All phases cleared gives the challenge mark; otherwise the quest-level IsClear
				// gives the normal mark.
				if ( this.userData.QuestSaveDataProp[questDataList[ i + i_startId ].No].GetIsAllClear(
					 this.systemScene.QuestDataParentListProp.GetData(questDataList[ i + i_startId ].No)))
				{
					plateComponent[i].SetIsClear(QuestListPlateComponent.QuestClearFlg.ChallengeClear);
				}
				else if( this.userData.QuestSaveDataProp[questDataList[ i + i_startId ].No].IsClear )
				{
					plateComponent[i].SetIsClear(QuestListPlateComponent.QuestClearFlg.NormalClear);;
				}
				else
				{
					plateComponent[i].SetIsClear(QuestListPlateComponent.QuestClearFlg.NotClear);
				}

				// QuestKind "event" shows the badge, "main" hides it, and any other value leaves
				// it as it was.
				if (questDataList[i + i_startId].QuestKind.CompareTo("event") == 0)
				{
					plateComponent[i].SetQuestKind( QuestListPlateComponent.QuestKindFlg.EventQuest);
				}
				else if(questDataList[ i + i_startId ].QuestKind.CompareTo("main") == 0)
				{
					plateComponent[i].SetQuestKind( QuestListPlateComponent.QuestKindFlg.MainQuest);
				}
				else
				{
					plateComponent[i].SetQuestKind( QuestListPlateComponent.QuestKindFlg.None);
				}
			}
		}
		
		return true;
	}
	
	public void	FadeOut()
	{
		for( int i=0; i<platesNum; ++i )
		{
			// Inactive slots, those beyond the quest count, are skipped.
			if( !plateComponent[ i ].gameObject.active ) continue;
			
		 	plateComponent[ i ].FadeOut();
			
			if( isDispScrollBar )
			{
				this.scrollBarMoverComponent.FadeOut();
				this.scrollBarBgComponent.FadeOut();
			}
		}
	}

	public void	FadeIn()
	{
		for( int i=0; i<platesNum; ++i )
		{
			if( !plateComponent[ i ].gameObject.active ) continue;
			
		 	plateComponent[ i ].FadeIn();
			
			this.scrollBarMoverComponent.FadeIn();
			this.scrollBarBgComponent.FadeIn();
		}
	}
	
	
	private void	addQuest()
	{
		if( this.isAdded ) return;

		QuestDataParentList	questDataParentList	= systemScene.QuestDataParentListProp;

		for( int i = 0; i< questDataParentList.Data.Count ;i ++ ){
			
			QuestDataList	questData	= questDataParentList.Data[i];
			
			// Save data is indexed by the quest's No, as in adjustCell; the list keeps the order
			// in which the quest files were added.
			if( !userData.QuestSaveDataProp[questData.No].IsOpened() )
			{
				continue;
			}
			
			CQuestListDispData	data	= new CQuestListDispData();
			
			data.name	= questData.QuestName;
			data.No		= questData.No;
			data.QuestKind = questData.QuestKind;
			
			this.questDataList.Add( data );
		}

		// The slot count is always the maximum, 10, whatever the number of quests; setup hides the
		// extra slots.
		this.platesNum		= this.platesNumMax;
		this.plates			= new GameObject[ platesNum ];
		
		this.plateComponent	= new QuestListPlateComponent[ platesNum ];

		
		this.plateLoader	= new ResourceLoader< GameObject >[ platesNum ];
		this.matLoader		= new ResourceLoader< Material >[ platesNum ];
		
		for( int i=0; i<platesNum; ++i )
		{
			this.plateLoader[ i ]	= new ResourceLoader< GameObject >();
			this.matLoader[ i ]		= new ResourceLoader< Material >();
		}
		
		state	= State.Loading;
		startLoading();
		
		this.isAdded			= true;
		// IsLoaded stays false until setup finishes with the loaded resources.
		this.IsLoaded			= false;
	}
	
	private void	startLoading()
	{
		for( int i=0; i<platesNum; ++i )
		{
			this.plateLoader[ i ].StartLoading( (MonoBehaviour)this, "common/Prefabs/QuestListPlate", false );
			this.matLoader[ i ].StartLoading( (MonoBehaviour)this, this.matName[ i ], false );
		}
	}
	
	/// <summary>
	/// Resets itemNum and the scroll fields, then initThis reads the saved scroll parameters,
	/// replacing startId and startPos, before slots are shown or hidden to match the quest count.
	/// </summary>
	public void Restart(){
		this.itemNum		= this.questDataList.Count;
		
		// 一応
		this.platesNum		= this.platesNumMax;
		
		this.startId		= 0;
		
		this.topY			= 0.0f;
		this.speed			= 0.0f;

		this.startPos		= this.plateTopY;
		
		this.initThis();

		for( int i=0; i<this.platesNum; ++i )
		{
			if( i >= this.itemNum )
			{
				this.plateComponent[i].gameObject.SetActive( false );
			}
			else
			{
				this.plateComponent[i].gameObject.SetActive( true );
			}
		}
	}

	/// <summary>
	/// Removes row n; n at or past Count is ignored, while a negative n reaches RemoveAt, which
	/// throws ArgumentOutOfRangeException. itemNum is left as is until Restart recomputes it.
	/// </summary>
	public void NigasuUpdateQuestList(int n)
	{
		if ( n >= this.questDataList.Count ) return;
		this.questDataList.RemoveAt(n);
	}

	private void	setupData()
	{
		this.addQuest();
		this.itemNum		= this.questDataList.Count;
	}
	
	private void	setup()
	{
		scrollBar		= GameObject.Find( "BarMover" );
		scrollBarBg		= GameObject.Find( "BarBG" );

		scrollBarMoverComponent	= scrollBar.GetComponent< ScrollBarMoverComponent>();
		scrollBarBgComponent	= scrollBarBg.GetComponent< ScrollBarBgComponent >();

		scrollBarMoverComponent.ScrollBarRange		= 646.0f;
		

		for( int i=0; i<platesNum; ++i )
		{
			// Each slot gets its own instance of the loaded prefab, and PlateNo records the slot
			// index.
			this.plates[ i ]			= ((GameObject)Object.Instantiate( plateLoader[ i ].Resource ));
			this.plateComponent[ i ]	= plates[ i ].GetComponent< QuestListPlateComponent >();
			
			this.plateComponent[ i ].PlateNo	= i;
		}
		
		for( int i=0; i<this.platesNum; ++i )
		{
			if( i >= this.itemNum )
			{
				this.plateComponent[i].gameObject.SetActive( false );
			}
			else
			{
				this.plateComponent[i].gameObject.SetActive( true );
			}
		}
		
		initThis();
		
		// Callbacks are registered only after plateComponent is filled, since setCallback iterates
		// it.
		namekoListConponent.setCallback();
		
		IsLoaded			= true;
	}
	
	/// <summary>
	/// Prefab assets are unloaded for every loader that exists, then each plate unloads its texture
	/// and is destroyed; plateComponent must already be filled by setup.
	/// </summary>
	public void	DestroySafety()
	{
		for( int i=0; i<platesNum; ++i )
		{
			if( this.plateLoader[ i ] == null ) continue;
			
			this.plateLoader[ i ].UnLoadAsset();
		}
		for( int i=0; i<platesNum; ++i )
		{
			this.plateComponent[ i ].destroySafety();
		}
	}
	

	/// <summary>
	/// plateNumber is a slot index and StartId turns it into a list row, e.g. slot 2 with StartId 5
	/// reads row 7, whose No selects the quest data.
	/// </summary>
	public QuestDataList getQuestData(int plateNumber)
	{
		QuestDataList	list	= systemScene.QuestDataParentListProp.GetData( questDataList[ plateNumber + this.StartId ].No );

		return list;
	}
	
	
	public void	adjustCellDefault()
	{
		adjustCell( 0, this.plateTopY, 0.0f );
	}
	
	void	initThis()
	{
		// A missing saved scroll state is created with its defaults before being read.
		if( userData.ScrollParam.questScrollParam == null )
		{
			userData.ScrollParam.questScrollParam	= new CScrollParam.CQuestScrollParam();
		}
		
		startId	= userData.ScrollParam.questScrollParam.StartId;
		
		startPos	= userData.ScrollParam.questScrollParam.StartPos;
		
		movePos		= userData.ScrollParam.questScrollParam.Move;
		
		
		// スクロールリストが指定のプラテの数に満たないときは
		// 最初の位置を上端に設定する
		
		if( itemNum < platesDispNum )
		{
			// With the onAwake values this is 296; startId and movePos still come from the save.
			startPos	= plateTopY;
		}

		
		init();
	}

	/// <summary>
	/// Inactive slots are skipped, so hidden spare plates stay hidden.
	/// </summary>
	public void	SetVisible( bool b )
	{
		for( int i=0; i<platesNum; ++i )
		{
			if( !plateComponent[ i ].gameObject.active ) continue;
			
			plateComponent[ i ].SetVisible( b );
		}
	}
	
	
	public void	SetCollidorActive( bool b )
	{
		for( int i=0; i<platesNum; ++i )
		{
			if( !plateComponent[ i ].gameObject.active ) continue;
			
			plateComponent[ i ].SetCollidorActive( b );
		}
	}
}
