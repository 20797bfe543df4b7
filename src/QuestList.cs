/*
 * Runs the quest list screen: it waits until the plate scroller has built its plates and the
 * language-specific screen material has loaded, then shows everything, may open a tutorial dialog,
 * and each frame forwards touches and the back key. The state field gates this: WaitPlateLoading
 * until both loads finish, Update while the list takes input, and None while a dialog is open or
 * after exit. Releasing a plate builds message window pages for that quest's opened phases and
 * opens them at the first uncleared one. Releasing the end button or the back key tears the screen
 * down and notifies the owning scene.
 */
using UnityEngine;
using LocalExt;



public class QuestList : LocalMono
{
	/// <summary>
	/// onUpdate acts only in WaitPlateLoading and Update; None leaves the screen idle, which is how
	/// open dialogs and exit block input.
	/// </summary>
	private enum State
	{
		None,
		Loading,
		WaitPlateLoading,
		Update
	}
	
	public const int	HoshiNum	= 5;
	
	
	public enum Category
	{
		nameko,
		Drink,
		ExFood,
		
		/// <summary>
		/// Placed last so its value, 3, is the number of categories.
		/// </summary>
		CategoryNum
	}
	
	public enum EnumSortType
	{
		Ohukuro,
		Hosonaga,
		Stamina,
		
		Sweet,
		Spicy,
		Rich,

		/// <summary>
		/// Num is 6, the count of sort kinds before it; Max follows at 7.
		/// </summary>
		Num,
		
		Max
	}

	/// <summary>
	/// This instance is only cleared when the quest dialog closes; pages are added through
	/// MesWin07Component's static methods.
	/// </summary>
	MesWin07Component	mesWin07	= new MesWin07Component();

	SimplePolygon	pageTitle;
	
	
	public IkuseiScene	IkuseiSceneProp;
	
	/// <summary>
	/// Starts as an empty delegate so end can invoke it without a null check; end calls it last,
	/// after the screen is torn down.
	/// </summary>
	public System.Action OnExit		= delegate() {};
	SimplePolygon	frame;
	bool	isFirstSelectDone;
	UserData	userData;
	SystemScene	systemScene;
	/// <summary>
	/// isEndStart marks a press that began on the end button; onUpdate clears it on any frame
	/// without an end-button touch, so the hold and release callbacks ignore a press that slid off.
	/// </summary>
	bool	isEndStart;
	bool	isEndTouch;
	bool	isNigasuStart;
	bool	isNigasuTouch;
	bool	isParamActive;
	
	SimplePolygon		m_collision;
	GameObject			m_plateParent					= null;
	QuestListPlateParent	plateParentComponent	= null;
	
	SimplePolygon	endButton;

	ListFrameComponent			frameComponent			= null;
	
	SimplePolygon	listBg;
	

	
	/// <summary>
	/// Set when a plate is released; currentQuestNo holds the plate slot index, not the scrolled
	/// list row.
	/// </summary>
	QuestDataList	currentQuestData	= null;
	int				currentQuestNo	= -1;
	
	ResourceLoader < Material >		gamenMatLoader;
	ResourceLoader < Texture >		texLoader;
	
	
	State	state	= State.None;
	
	
	/// <summary>
	/// Stored through the accessors below; within this class they are only read by scanScrollParam.
	/// </summary>
	EnumSortType	sortType;
	bool			isShoujun;
	
	GameObject	keyItemParent;

	#region アクセサ
	
	public bool	IsShoujun
	{
		get { return this.isShoujun; }
		set { this.isShoujun = value; }
	}
	
	public EnumSortType SortType
	{
		get { return this.sortType; }
		set { this.sortType = value; }
	}
	
	#endregion
	
	// 必須オーバーライド メソッド

	protected override void onAwake()
	{
		base.onAwake();
		
		
		isParamActive	= false;
		

		userData	= AppHelper.GetUserData();
		
		texLoader	= new ResourceLoader < Texture >();
		
		// Each GameObject.Find needs that scene object to exist by name when this wakes, otherwise
		// GetComponent is called on null and throws.
		frameComponent	= GameObject.Find( "ListFrameParent" ).GetComponent < ListFrameComponent >();

		
		keyItemParent	= GameObject.Find( "KeyItemParent" );
		
		systemScene			= GameObject.Find( "SystemScene" ).GetComponent < SystemScene >();

		
		pageTitle	= this.GetComponentFromChildren < SimplePolygon >( "PageTitle" );
		frame		= this.GetComponentFromChildren < SimplePolygon >( "ListFrame" );
		endButton	= this.GetComponentFromChildren < SimplePolygon >( "EndButton" );
		// 864 is the released look; onEndButtonButton swaps to 944 while held and buttonPressReset
		// restores 864 every frame.
		endButton.TextureSourceTop	= 864;
		endButton.DirtyFlag			= true;

		listBg		= this.GetComponentFromChildren < SimplePolygon >( "ListBg" );

		
		this.m_plateParent			= GameObject.Find( "PlateParent" );
		this.plateParentComponent	= this.m_plateParent.GetComponent < QuestListPlateParent >();
		
		isShoujun	= false;
	
		
		// All three end-button callbacks act only for the QuestListAll key; the down callback sets
		// isEndStart, without which the hold and up callbacks do nothing.
		endButton.AddOnMouseDownCallback( "QuestListAll", ( arg1, arg2 ) =>
		{
			if( arg1.CompareTo( "QuestListAll" ) != 0 ) return true;
			
			this.isEndStart	= true;
			this.isEndTouch = true;
			
			onEndButtonDown();
			
			return true;
		});
		
		endButton.AddOnMouseButtonCallback( "QuestListAll", ( arg1, arg2 ) =>
		{
			if( arg1.CompareTo( "QuestListAll" ) != 0 ) return true;

			if( !this.isEndStart ) return true;
			
			onEndButtonButton();
			
			return true;
		});
		endButton.AddOnMouseUpCallback( "QuestListAll", ( arg1, arg2 ) =>
		{
			if( arg1.CompareTo( "QuestListAll" ) != 0 ) return true;
			
			if( !this.isEndStart ) return true;
			
			onEndButtonUp();
			
			return true;
		});
		
		

		this.m_collision	= this.GetComponentFromChildren < SimplePolygon >( "ListCollision" );
		// Drag input on the list collision is handed to the scroller for the QuestListAll key.
		this.m_collision.AddMouseCallback(
			( ket, str ) =>
			{
				if( str.CompareTo( "QuestListAll" ) != 0 ) return;
				
				this.plateParentComponent.ScrollMove( ket );
			});
 		
		// Set here so onUpdate starts polling the loaders; begin moves it on to Update.
		state	= State.WaitPlateLoading;
	}
	
	
	protected override void onStart()
	{
		base.onStart();

		isFirstSelectDone = false;

		bool isWarp = false;
		// Event clear state is checked against the quest and food lists before the screen is
		// built.
		userData.EventClearCheck(systemScene.QuestDataParentListProp,
								 systemScene.FoodDataListProp,
								 out isWarp);
		
		gamenMatLoader	= new ResourceLoader < Material >();
		
		string	gamenMatPath	= string.Empty;
		
		if( LanguageChecker.IsJapanese )
		{
			gamenMatPath	= "ja/Images/gamen/Materials/gamen_02_06_ja";
		}
		else
		{
			gamenMatPath	= "en/Images/gamen/Materials/gamen_02_06_en";
		}

		// Hidden until onUpdate sees both loads finish; setVisible changes nothing if any part is
		// missing.
		setVisible( false );

		// The callback colours only this screen's own parts; the plates get the material in
		// onUpdate, since they may not exist yet when this fires.
		gamenMatLoader.StartLoading( this, gamenMatPath,
			arg =>
			{
				Material	mat	= this.gamenMatLoader.Resource;

				this.listBg.SetMaterial( mat );
				this.endButton.SetMaterial( mat );
				this.frameComponent.SetMaterial( mat );
				this.frame.SetMaterial( mat );
				this.pageTitle.SetMaterial( mat );
			}, false );
	}
	
	protected override void onUpdate()
	{
		base.onUpdate();

		
		// Runs every frame in every state, so the end button shows 864 unless onEndButtonButton
		// sets 944 later in the same frame.
		buttonPressReset();
		
		switch( state )
		{
			case State.Loading:
				break;
			
			case State.WaitPlateLoading:
				// Both must be done: IsLoaded is set at the end of the plate parent's setup, and
				// IsDone marks the material load.
				if( !this.plateParentComponent.IsLoaded ) break;
				if( !this.gamenMatLoader.IsDone )		break;
				
				this.plateParentComponent.SetMaterial( this.gamenMatLoader.Resource );
				
				// begin switches state to Update, or None under a tutorial, so this case runs only
				// once.
				this.begin();
				this.setVisible( true );
				
				break;
			
			case State.Update:
				
				if( SystemScene.IsNoneState ) break;

				// The back key drives the same three handlers as the end button, so releasing it
				// exits the screen.
				LocalMono.onBackKeyDown( () => onEndButtonDown() );
				LocalMono.onBackKeyButton( () => onEndButtonButton() );
				LocalMono.onBackKeyUp( () => onEndButtonUp() );
				
				// Touch flags are cleared before MouseProcess, whose callbacks may set them again;
				// any that stay false mean no touch this frame.
				this.plateParentComponent.IsTouch	= false;
				
				this.isNigasuTouch	= false;
				this.isEndTouch		= false;
				
				this.MouseProcess( "QuestListPlateSel" );
				this.MouseProcess( "QuestListAll" );
				
				
				if( !this.isNigasuTouch )
				{
					this.isNigasuStart	= false;
				}
				
				if( !this.isEndTouch )
				{
					this.isEndStart	= false;
				}
				
				
				// A change of IsTouch from true to false means the finger lifted, so the scroller
				// is released once.
				if( this.plateParentComponent.IsTouchPrev && !this.plateParentComponent.IsTouch )
				{
					this.plateParentComponent.Release();
				}
				
				this.plateParentComponent.IsTouchPrev	= this.plateParentComponent.IsTouch;
				
				break;
			
			default:
				break;
		}
	}
	
	/// <summary>
	/// Checks every part first and returns false without changing anything if one is null; plates
	/// are switched through the parent, which skips inactive ones.
	/// </summary>
	public bool	setVisible( bool b )
	{
		if( this.endButton == null ) return false;
		if( this.listBg == null ) return false;
		if( this.frameComponent == null ) return false;
		if( this.plateParentComponent == null ) return false;
		if( this.frame == null ) return false;
		if( this.pageTitle == null ) return false;
		
		
		this.pageTitle.visible	= b;
		this.endButton.visible	= b;
		this.listBg.visible		= b;
		this.frame.visible		= b;
		
		this.pageTitle.DirtyFlag	= true;
		this.endButton.DirtyFlag	= true;
		this.listBg.DirtyFlag		= true;
		this.frame.DirtyFlag		= true;
		
		this.frameComponent.setVisible( b );
		
		this.plateParentComponent.SetVisible( b );
			
		
		return true;
	}
	
	
	// 独自メソッド

	public void DestroySafety()
	{
		// Plates are destroyed through their parent before this object.
		this.plateParentComponent.DestroySafety();
		
		LocalMono.destroySafety( this.gameObject );
	}
	
	public void setCallback()
	{
		// Called by QuestListPlateParent.setup once the plates exist; j copies i so each lambda
		// keeps its own slot index.
		for( int i=0; i<plateParentComponent.PlatesNum; ++i )
		{
			int	j	= i;

			plateParentComponent.PlateComponent[j].Col.AddOnMouseDownCallback( "QuestListPlateSel",
				( arg1, arg2 ) =>
				{
					Vector3	pos	= UserInput.MousePositionRay.origin;
					
					// Touches beyond ±336, the edges of the 672-high list window, are ignored so
					// plates scrolled past the window cannot be picked.
					if( pos.y > 336.0f || pos.y < -336.0f ) 
					{
						return true;
					}
					
					if( arg1.CompareTo( "QuestListPlateSel" ) != 0 ) return true;
					
					if( !plateParentComponent.IsClick ) return true;

					return true;
				} );

			plateParentComponent.PlateComponent[j].Col.AddOnMouseUpCallback( "QuestListPlateSel",
				( arg1, arg2 ) =>
				{
					Vector3	pos	= UserInput.MousePositionRay.origin;
					
					if( pos.y > 336.0f || pos.y < -336.0f ) 
					{
						return true;
					}
					
					if( !plateParentComponent.IsClick ) return true;
					
					if( arg1.CompareTo( "QuestListPlateSel" ) != 0 ) return true;

					// j is the slot; getQuestData adds the scroller's StartId to reach the list
					// row.
					currentQuestNo	= j;
					currentQuestData = plateParentComponent.getQuestData( j );

					var	list		= systemScene.QuestDataParentListProp;
					var infoList	= systemScene.QuestInfoDataListProp;
					var	infos		= infoList.GetData( currentQuestData.No );
					int	index		= -1;

					// index becomes the phase of the first opened, uncleared entry, and the dialog
					// opens there; unopened phases add no page.
					for( int k=0; k<infos.Count; ++k )
					{
						QuestInfoData	info		= infos[ k ];
						bool			isOpened	= this.userData.QuestSaveDataProp[ currentQuestData.No ].Phase[ info.Phase ].IsOpened();
						
						if( !isOpened ) continue;
						
						bool 			isClear		= this.userData.QuestSaveDataProp[ currentQuestData.No ].Phase[ info.Phase ].IsClear();
						if( !isClear && index < 0 )
						{
							index	= info.Phase;
						}
						 
						// Type 0 adds text, 1 an image, 2 an animation; other types add nothing
						// but still set their clear flag.
						if( info.Type == 0 )
						{
							string val	= info.Val1;

							// チャレンジ向けの表示
							if( DebugFlgChecker.IsDebugMode && this.userData.DbgQuestAfterCommentTestFlg )
							{
								val	= info.Val2;
							}
							
							QuestDataList q	= list.GetData( currentQuestData.No );
							
							QuestData qd	= q.getData( info.Phase );

							int conValue = AppHelper.GetClearConditionValue(qd.ClearConditions);
							
							// {num1} becomes the saved progress floored at 0, or the full
							// condition value once cleared; {num2} becomes the condition value.
							// E.g. "{num1}/{num2}" with progress 3 of 10 gives "3/10", progress -1
							// gives "0/10", and cleared gives "10/10".
							if( val.IndexOf( "{num1}" ) >= 0 )
							{
								int num = 0;
								
								if( isClear )
								{
									num	= conValue;
								}
								else
								{
									num	= this.userData.QuestSaveDataProp[ currentQuestData.No ].Phase[ info.Phase ].Value;
									
									if( num < 0 )
									{
										num	= 0;
									}
								}

								val	= val.Replace( "{num1}", num.ToString() );
							}
							
							if( val.IndexOf( "{num2}" ) >= 0 )
							{
								val	= val.Replace( "{num2}", conValue.ToString() );
							}

							MesWin07Component.AddText( val, info.StartLine, info.LineNum, info.Phase, currentQuestData.No, qd.IsChallenge );
						}
					 
						else if( info.Type == 1 )
						{
							MesWin07Component.AddImg( info.Val1, info.StartLine, info.LineNum, info.Left, info.Top, info.W, info.H, info.Phase, currentQuestData.No ,false);
						}
						
						else if( info.Type == 2 )
						{
							MesWin07Component.AddAnim( info.Val1, info.StartLine, info.LineNum, info.Phase, currentQuestData.No );
						}

						MesWin07Component.SetClearFlags( info.Phase, isClear );
					}

					// With no uncleared opened phase the dialog opens at page 0.
					if( index < 0 )
					{
						index	= 0;
					}
					
					// None blocks input while the dialog is open; its close callback returns to
					// Update and clears the window.
					this.state = State.None;
					
					MesWin07Component.OpenPageDialog( this, () =>
					{
						this.state = State.Update;
						mesWin07.Clear();
					}, 
					MesWin07Component.DialogType.ShowQuest, index, true);
					
					return true;
				} );
		}
	}
	
	void	buttonPressReset()
	{
		endButton.TextureSourceTop	= 864;
		endButton.DirtyFlag			= true;
	}
	

	void FadeIn()
	{
		this.endButton.StartAlphaFading( this, AnimationNumber.CreateFadingInCount(),
			() =>
			{
			});
		this.listBg.StartAlphaFading( this, AnimationNumber.CreateFadingInCount() );

		this.frameComponent.FadeIn();
	}
	
	/// <summary>
	/// The screen is destroyed and unused assets freed only when the end button's fade-out
	/// finishes.
	/// </summary>
	void FadeOut()
	{
		this.endButton.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount(),
			() =>
			{
				this.DestroySafety();
				Resources.UnloadUnusedAssets();
			});
		this.listBg.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount() );

		this.plateParentComponent.FadeOut();
		this.frameComponent.FadeOut();
	}

	
	/// <summary>
	/// State becomes Update, then drops to None if the tutorial dialog opens; the dialog's callback
	/// restores the saved Update.
	/// </summary>
	void	begin()
	{
		this.setCollidorActive( false );
		state		= State.Update;
		this.setCollidorActive( true );
		// 説明が出たらUpdateに行かないようにする
		// ダイアログ終了後に元の状態に戻す
		
		State backupState = this.state;
		bool isOpen = systemScene.TutorialCodeProp.OpenTutorialDialog(this.userData,
										  "tuto_00010", () =>
		{
			state	= backupState;
		}, false);
		if (isOpen)
			state = State.None;
	}

	/// <summary>
	/// Colliders go off first, then the object is destroyed and unused assets unloaded, and only
	/// then does the owning scene close the quest view and OnExit run.
	/// </summary>
	void	end()
	{
		this.setCollidorActive( false );
		
		DestroySafety();
		Resources.UnloadUnusedAssets();
		
		this.IkuseiSceneProp.CloseQuest();
		
		OnExit();
	}
	
	
	void	setCollidorActive( bool b )
	{
		endButton.IsMeshCollider		= b;
		
		this.m_collision.IsMeshCollider	= b;
	}
	

	/// <summary>
	/// After end tears the screen down, None stops onUpdate from handling input; scanScrollParam
	/// only logs.
	/// </summary>
	void	onEndButtonUp()
	{
		end();
		
		state	= State.None;
		
		scanScrollParam();
	}
	
	void	onEndButtonButton()
	{
		endButton.TextureSourceTop	= 944;
		endButton.DirtyFlag			= true;
		
		this.isEndTouch				= true;
	}
	
	void	onEndButtonDown()
	{
		SystemScene.aamc.PlayButtonClick();	
	}

	
	/// <summary>
	/// Writes the scroller position and the sort settings to the log; nothing is saved.
	/// </summary>
	void	scanScrollParam()
	{
		Debug.Log( "scanScrollParam startId : " + this.plateParentComponent.StartId );
		Debug.Log( "scanScrollParam startPos : " + this.plateParentComponent.StartPos );
		Debug.Log( "scanScrollParam move : " + this.plateParentComponent.Move );
		Debug.Log( "scanScrollParam sortType : " + (int)this.sortType );
		Debug.Log( "scanScrollParam isShoujun : " + this.isShoujun );
	}
}
