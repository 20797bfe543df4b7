/*
 * One row plate in the quest list: a background polygon that doubles as the touch collider, a name
 * label, a clear mark and an event badge. QuestListPlateParent fills these for each scroll
 * position through setPlateName, SetIsClear and SetQuestKind, and passes the screen material down
 * through SetMaterial.
 */
using UnityEngine;
using LocalExt;



public class QuestListPlateComponent : LocalMono
{
	public enum QuestClearFlg
	{
		None,
		NotClear,
		NormalClear,
		ChallengeClear
	}

	public enum QuestKindFlg
	{
		None,
		MainQuest,
		EventQuest,
	}

	private enum State
	{
		None,
		Loading,
		Update
	}

	private const int m_ICON_ROW_NUM	= 8;
	
	public int PlateNo			= -1;
	string itemId				= string.Empty;
	SimplePolygon questKind;
	SimplePolygon clearMark;

	SystemScene	systemScene;
	
	
	#region スプライト
	
	SimplePolygon	bg			= null;
	TextMesh	m_name			= null;
    SsSprite		loading		= null;
	
	
    ResourceLoader<Texture>	texLoader	= null;
	#endregion

	State	state	= State.None;
	
	// アクセサ

	public SimplePolygon	Col
	{
		// Callers register touch callbacks on this; it is the background polygon itself.
		get { return this.bg; }
	}
	
	
	public void	SetMaterial( Material mat )
	{
		this.bg.SetMaterial( mat );
		this.questKind.SetMaterial ( mat );
	}
	
	
	// 必須オーバーライドメソッド
	protected override void	onAwake()
	{
		base.onAwake();

		systemScene			= GameObject.Find( "SystemScene" ).GetComponent < SystemScene >();

		this.texLoader	= new ResourceLoader < Texture >();


		bg			= this.GetComponentFromChildren < SimplePolygon >( "PlateBG" );
		m_name		= this.GetComponentFromChildren < TextMesh >( "PlateName" );
		loading		= this.GetComponentFromChildren < SsSprite >( "LoadingIcon" );
		clearMark	= this.GetComponentFromChildren < SimplePolygon >( "ClearMark" );
		questKind	= this.GetComponentFromChildren < SimplePolygon >( "QuestKind" );
		
		setLoadingActive( false );
		
		// Plates start hidden; the parent shows them once the screen is ready.
		SetVisible( false );
	}
	
	protected override void	onStart()
	{
		base.onStart();
	}
	
	protected override void	onUpdate()
	{
		base.onUpdate();
	}

	// 独自メソッド

	public bool	SetVisible( bool b )
	{
		if( this.bg == null ) return false;
		
		
		this.bg.visible		= b;

		this.m_name.gameObject.SetActive( b );
		
		
		return true;
	}

	/// <summary>
	/// Main hides the badge and Event shows it; None leaves visibility unchanged but still marks
	/// the badge dirty.
	/// </summary>
	public void SetQuestKind( QuestKindFlg flg )
	{
		if ( null == this.questKind ) return;
		switch ( flg )
		{
			case QuestKindFlg.MainQuest:
				this.questKind.visible = false;
				break;

			case QuestKindFlg.EventQuest:
				this.questKind.visible = true;
				break;
			default:
				break;
        }
		this.questKind.DirtyFlag = true;
	}

	/// <summary>
	/// Both clear kinds show the mark from source top 952, normal at left 168 and challenge at 256;
	/// NotClear hides it, and None changes only the dirty flag.
	/// </summary>
	public void SetIsClear( QuestClearFlg flg )
	{
		if ( null == this.clearMark ) return;
		switch ( flg )
		{
			case QuestClearFlg.NotClear:
				this.clearMark.visible = false;
				break;

			case QuestClearFlg.NormalClear:
				this.clearMark.visible = true;

				this.clearMark.TextureSourceLeft	= 168;
				this.clearMark.TextureSourceTop		= 952;
				break;
			
			case QuestClearFlg.ChallengeClear:
				this.clearMark.visible = true;
				
				this.clearMark.TextureSourceLeft	= 256;
				this.clearMark.TextureSourceTop		= 952;
				break;
			default:
				break;
        }
		this.clearMark.DirtyFlag = true;
	}
	
	public void	setPlateName( string i_str )
	{
		m_name.text	= i_str;
	}
	
	public void	setItemNum( int i_num )
	{
		string	itemNumStr	= string.Format( "{0}", i_num );
		
		DialogMsgDataList	dialogMsgDataList	= systemScene.DialogMsgDataListProp;
		
		string	msg		= dialogMsgDataList.getData( "gamen03_002" ).Msg;
		string	str		= msg.Replace( "{num}", itemNumStr );
	}

	
	public void SetIsTemp(bool b)
	{
		
		if (b)
		{
			bg.TextureSourceTop		= 944;
		}
		else
		{
			bg.TextureSourceTop		= 864;
		}
		
		bg.DirtyFlag		= true;

	}
	
	public	bool	setIconLoading( string id )
	{
		int	no	= AppHelper.GetNamekoNoFromId( id );
		
		return true;
	}
	
	/// <summary>
	/// Only the renderer is toggled; the loading icon object stays active.
	/// </summary>
	public void	setLoadingActive( bool b )
	{
		if( loading == null ) return;
		
	    loading.GetComponent<Renderer>().enabled		= b;
	}
	
	public void	FadeOut()
	{
		bg.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount() );
		m_name.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount() );
	}

	public void	FadeIn()
	{
		bg.StartAlphaFading( this, AnimationNumber.CreateFadingInCount() );
		m_name.StartAlphaFading( this, AnimationNumber.CreateFadingInCount() );
	}
	
	// メモリリーク防止用
	public void UnloadTexture()
	{
        texLoader.UnLoadAsset();
	}
	
	/// <summary>
	/// The loader's asset is unloaded before the component is destroyed.
	/// </summary>
	public void destroySafety()
	{
		UnloadTexture();
		
		LocalMono.destroySafety( this );
	}


	public void	SetCollidorActive( bool b )
	{
		this.bg.IsMeshCollider		= b;
	}
	
	/// <summary>
	/// Unlike SetVisible, this uses SetActiveRecursively on the name object; both return false
	/// without changes when bg is missing.
	/// </summary>
	public bool	setVisible( bool b )
	{
		if( this.bg == null ) return false;

		bg.visible		= b;
		
		m_name.gameObject.SetActiveRecursively( b );
		
		return true;
	}
}
