/*
 * Manages one character sprite. A material id is resolved to a material, which is loaded either
 * from an external asset bundle or synchronously from Resources, and `state` becomes Loading.
 * onUpdate then waits until the animation loader (the public `animLoader`, which the set manager
 * replaces with its own shared loader) and the material are both ready. It applies them in setup
 * and switches to Update, where rendering, base updates and touch polling run each frame. A
 * collision callback marks each touched frame, so `NnfCheck` fires once per continuous touch.
 * One-shot level-up and pick-up effects are also loaded and destroy themselves after playing.
 */
using UnityEngine;
using LocalExt;

public class NamekoSprite :LocalMono{
	/// <summary>
	/// Values start at 1, so (int)value - 1 indexes animName: WAIT gives 0 ("ch_gen_01_ssa") and
	/// RELEASE gives 4.
	/// </summary>
	public enum EnumAnimType
	{
		WAIT	=1,
		EAT ,
		HAKEN,
		EGG,
		RELEASE
	};
	// 各アニメと対応する名前のリスト
	public static string[] animName = new string[] { 
		"ch_gen_01_ssa", 
		"ch_eat_01_ssa",
		"ch_gen_02_ssa",
		"ch_gen_03_ssa",
		"ch_gen_04_ssa"
	};

	// バグ発生検知用ハンドラ
	public System.Action NnfCheck = () => { };
	
	/// <summary>
	/// Set on the first touched frame so NnfCheck runs once per continuous press; onUpdate clears
	/// it after any Update frame in which no touch callback fired.
	/// </summary>
	private bool isNnf = false;
	private bool isTouching = false;

	// 再生とマテリアル差し替えに必要な全て
	private SsSprite namekoSprite	 = null;
	public SsSprite Sprite {
		get { return namekoSprite; }
	}

	/// <summary>
	/// isExt picks which completion flag the Loading state waits on: isExtDone for the bundle path,
	/// matLoader.IsDone otherwise.
	/// </summary>
	private bool isExt		 = false;
	private bool isExtDone	 = false;
	private SimplePolygon col;

	private ResourceLoader<Material> matLoader	= null;
	public ResourceLoader<SsAnimation> animLoader	= null;
	/// <summary>
	/// In None, onUpdate does nothing: no base update, no mouse polling. That holds until
	/// setNamekoMaterial first moves the state to Loading.
	/// </summary>
	private State state								= State.None;
	private Material mats							= null;

	protected override void onAwake(){
		base.onAwake();
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		userData = AppHelper.GetUserData();
		matLoader = new ResourceLoader<Material>();
		animLoader = new ResourceLoader<SsAnimation>();
		namekoSprite = this.GetComponentFromChildren<SsSprite>( "Sprite" );

		col = this.GetComponentFromChildren<SimplePolygon>( "Collision" );
		col.AddOnMouseButtonCallback(
			"NamekoCol",
			 ( arg1, arg2 ) => {
				if ( !isNnf )
				{
					NnfCheck();	// 外部警告関数への通知（警告関数に処理を追加すれば警告出力可能）
					isNnf = true;
				}
				isTouching = true;
				return true;
			}
		);
		
	}

	protected override void onStart( ){
		base.onStart();
	}

	protected override void onUpdate( ){

		// Loading needs the animation loader done, plus either the Resources material loader done
		// or the bundle callback fired, before setup runs once and the state moves to Update.
		switch( state ){
		case State.Loading:
			if( !animLoader.IsDone ) break;
			if( !isExt && !matLoader.IsDone ) break;
			if( isExt && !isExtDone ) break;
			// 以下ロードの終了処理
			// アニメ差し替えと、各パーツにマテリアルを設定
			setup();
			state = State.Update;
			break;
		case State.Update:
			// Turns back on a renderer that setNamekoMaterial hid with isRenderOff, so the sprite
			// stays invisible until the new material is applied.
			if(namekoSprite.GetComponent<Renderer>().enabled == false){
				namekoSprite.GetComponent<Renderer>().enabled = true;
			}
			base.onUpdate();
			// Cleared before MouseProcess so only a callback from this frame can set it; a frame
			// without a touch then resets isNnf.
			isTouching = false;
			MouseProcess("NamekoCol");
			if( !isTouching )
				isNnf = false;
			break;
		}
	}
	
	/// <summary>
	/// Also true in None, before any material load was requested.
	/// </summary>
	public bool isLoaded()
	{
		return ( state != State.Loading );
	}

	private void setup(){
		namekoSprite.ReplaceAnimation( animLoader.Resource );// 差し替え
		// Parts 1 and 2 both receive the same loaded material.
		namekoSprite.GetPart( 1 ).ChangeMaterial( mats );// 瞳に差し替え
		namekoSprite.GetPart( 2 ).ChangeMaterial( mats );// 目に差し替え
		// バトル中に目が動いて見えるように、開始フレームをランダムで変更
		int startFrame = RandomUtil.GetMTRandomInt( (int)namekoSprite.EndFrame );
		namekoSprite.AnimFrame = startFrame;
	}

	private ResourceLoader<GameObject> levelUpEffLoader = new ResourceLoader<GameObject>();
	public void StartLoadingLevelUpEffect()
	{
		// The trailing true is isAsync, so the prefab is loaded asynchronously from Resources. The
		// effect sits 80 units above this object at z -10 and is destroyed in a late update once
		// its single play finishes.
		levelUpEffLoader.StartLoading(
			SystemScene.ForCoroutineObj,
			"common/Prefabs/Effect/Gamen02/eff_03_ssa",
			(arg) => {
				var eff = GameObject.Instantiate( arg ).GetComponent<SsSprite>();
				eff.transform.parent = this.transform;
				eff.transform.localPosition = new Vector3( 0f, 80f, -10f );
				eff.AnimationFinished = ( sprite2 ) => {
					this.addLateUpdateAction( () => {
						LocalMono.destroySafety( eff.gameObject );
					} );
				};
				eff.PlayOnce();
			},
			true
		);
	}

	private ResourceLoader<GameObject> pickUpEffLoader = new ResourceLoader<GameObject>();

	public void StartLoadingPickUpEffect()
	{
		pickUpEffLoader.StartLoading(
			SystemScene.ForCoroutineObj,
			"common/Prefabs/Effect/Gamen02/eff_02_ssa",
			(arg) => {
				var eff = GameObject.Instantiate( arg ).GetComponent<SsSprite>();
				// Parented to the shared InstantiateObjects rather than this object, so it keeps
				// playing where it was placed: this local position plus (82, 54), e.g. (100, 200)
				// gives (182, 254).
				eff.transform.parent = SystemScene.InstantiateObjects.transform;
				eff.transform.localPosition = (this.transform.localPosition);
				Vector3 pos = eff.transform.localPosition;
				pos.x += 82;
				pos.y += 54;
				eff.transform.localPosition = pos;
				eff.AnimationFinished = ( sprite2 ) => {
					this.addLateUpdateAction( () => {
						LocalMono.destroySafety( eff.gameObject );
					} );
				};
				eff.PlayOnce();
			},
			true
		);
	}

	private EnumAnimType anime = EnumAnimType.WAIT;
	private UserData userData;
	private SystemScene systemScene;

	/// <summary>
	/// Both stay -1 until ApplyNamekoData copies them from a Nameko.
	/// </summary>
	private int moguId						= -1;
	private int moguNo						= -1;
	
	public bool setNamekoMaterial( int id )
	{
		return setNamekoMaterial( id, false );
	}

	/// <summary>
	/// Looks up the string id of the data entry for the integer id and continues with the string
	/// overload.
	/// </summary>
	public bool setNamekoMaterial( int id, bool isRenderOff )
	{
		NamekoDataList ndl = systemScene.NamekoDataListProp; 
		string strID = ndl.getData( id ).Id;
		return setNamekoMaterial( strID, isRenderOff );
	}

	/// <summary>
	/// The renderer is switched off before the id check, so a false return for an unknown id leaves
	/// it hidden and the state unchanged.
	/// </summary>
	public bool setNamekoMaterial( string id, bool isRenderOff )
	{
		if( isRenderOff ) namekoSprite.GetComponent<Renderer>().enabled = false; 


		NamekoDataList ndl = systemScene.NamekoDataListProp; 
		if( ndl.getData( id ) == null )
		{
			return false;
		}
		// EAT selects the "eat" material prefix and every other anime value "gen"; e.g. "gen" with
		// id "n1" gives ".../Materials/gen_n1", and the bundle path appends ".png_mat.unity3d".
		string anim = "gen";
		if (anime == 			EnumAnimType.EAT) {
			anim = "eat";	
		}
		var path = string.Format( "common/SpriteStudio/Chara/Anime/Materials/" + anim + "_" + id );
		var extPath = path + ".png_mat.unity3d";

		if( ExternalDataLoader.GetIsUseExtData( extPath ) ){
			isExtDone = false;
			isExt = true;
			SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Material>( 
				SystemScene.ForCoroutineObj,
				extPath,
				( arg ) => {
					mats = arg;
					isExtDone = true;
				},
				string.Empty
			);
		}else{
			isExt = false;
			// This overload loads from Resources synchronously, so mats is set and
			// matLoader.IsDone is true before StartLoading returns.
			matLoader.StartLoading( this, path, ( arg ) =>
			                       {
				mats = arg;
			}, false );
		}
		// Set after either load starts; onUpdate then holds in Loading until the chosen source
		// reports completion.
		state = State.Loading;
	
		return true;
	}

	public void SetSplitePosition( Vector2 i_vec )
	{
		Vector3 v = namekoSprite.transform.localPosition;
		v.x = i_vec.x;
		v.y = i_vec.y;
		namekoSprite.transform.localPosition = v;
	}

	public void SetSplitePosition( float x ,float y)
	{
		Vector3 v = namekoSprite.transform.localPosition;
		v.x = x;
		v.y = y;
		namekoSprite.transform.localPosition = v;
	}

	/// <summary>
	/// x and y go to this object, while z is copied from the child sprite's local z.
	/// </summary>
	public void SetPosition( float x ,float y)
	{
		Vector3 v = namekoSprite.transform.localPosition;
		v.x = x;
		v.y = y;
		transform.localPosition = v;
	}

	public void SetPosition( float x ,float y,float z)
	{
		Vector3 v = new Vector3 (x,y,z);
		transform.localPosition = v;
	}

	/// <summary>
	/// Gives a zero vector when the sprite has no parts or no "body" part, otherwise the body
	/// part's current position.
	/// </summary>
	public Vector3 getCurrentPosition(){
		Vector3 pos = new Vector3 (0.0f, 0.0f, 0.0f);
		if( namekoSprite.GetParts() == null)
			return pos;
		SsPart body = namekoSprite.GetPart( "body" );

		if( body == null)
			return pos;

		pos = body._pos;
		return pos;
	}

	public Vector3 getCurrentScale(){
		return namekoSprite.GetPart( "body" )._scale;
	}
	
	public float speedX = 0.0f;
	public float speedY = 0.0f;
	/// <summary>
	/// Frame seen on the previous playMoguJumpSe call, used to detect crossing frame 1.
	/// </summary>
	private float prevFrame = 0.0f;

	
	public void ApplyNamekoData( Nameko m)
	{
		ApplyNamekoData( m, true );
	}
	
	/// <summary>
	/// The one-argument overload passes true, so the renderer is hidden until the new material has
	/// been applied.
	/// </summary>
	public void ApplyNamekoData( Nameko m, bool isRengerOff)
	{
		moguId = m.getIntId();
		moguNo = m.No;
		setNamekoMaterial( moguId, isRengerOff);
	}

	public void Stop()
	{
		namekoSprite.Pause();
	}


	public void SetAnimeFrame( int frame ){
		namekoSprite.AnimFrame = frame;
	}
	
	public void RemoveMaterial( int no)
	{
		mats = null;
	}

	public float GetAnimFrame()
	{
		return namekoSprite.AnimFrame;
	}

	public void Destroy()
	{
	}

	/// <summary>
	/// Plays the sound only when the frame moves from below 1 to 1 or above, e.g. 0.5 then 1.2; it
	/// plays again after the animation loops back below 1.
	/// </summary>
	public void playMoguJumpSe()
	{
		
		float frame = namekoSprite.AnimFrame;
		
		// 最初のジャンプ時にSE再生
		if( frame >= 1 && prevFrame < 1 )
		{
			SystemScene.aamc.PlayJumpSE();
		}
		
		prevFrame = frame;
		
	}

	private enum State
	{
		None,		// 特に意味はなし It has no particular meaning
		Loading,	// 差し替えアセットのロード中 Loading
		Update,		// 通常の更新 normal Update
	}
	
}
