/*
 * Manages 50 child NamekoSprite objects found by name and fills them with the first-team
 * characters from user data. Apply first loads a single wait animation and hands that loader to
 * the sprites. It then hides every slot and reactivates them in order, one per first-team
 * character. A looping effect can be spawned under the first slot and removed again.
 */
using UnityEngine;
using LocalExt;

public class NamekoSpriteSetWhole : LocalMono {

	/// <summary>
	/// Slot i holds the child named NamekoSpriteSet with i + 1 as two digits, e.g. slot 0 is
	/// "NamekoSpriteSet01" and slot 49 is "NamekoSpriteSet50".
	/// </summary>
	private NamekoSprite[] namekoSpriteSetList = new NamekoSprite[50];
	public NamekoSprite[] NamekoSpriteSetListProp {
		get {
			return namekoSpriteSetList;
		}
	}

	public static string[] animName = new string[] { 
		"ch_gen_01_ssa", 
		"ch_eat_01_ssa",
		"ch_gen_02_ssa",
		"ch_gen_03_ssa",
		"ch_gen_04_ssa"
	};

	private ResourceLoader<SsAnimation> animLoader		= new ResourceLoader<SsAnimation>();

	// バグ発生検知用ハンドラ
	public System.Action NnfCheck = () => { };
	private SsSprite kaeritaiAnim;
	
	protected override void onAwake(){
		base.onAwake();
		for (int i = 0; i < 50; i++) {
			int num = i + 1;
			string nameNamekoSet = string.Format ("NamekoSpriteSet{0:D2}",num); 
			namekoSpriteSetList[i] = this.GetComponentFromChildren<NamekoSprite>( nameNamekoSet );
			namekoSpriteSetList[i].NnfCheck = NnfCheck;
		}
	}

	public void DestroyKaeritaiAnim(){
		if (kaeritaiAnim != null) {
			LocalMono.destroySafety ( kaeritaiAnim.gameObject );
		}
		
	}
	
	
	protected override void onStart( ){
		base.onStart();
		// Removes any effect left from an earlier KaeritaiAnim call.
		DestroyKaeritaiAnim();
	}

	public void Apply()
	{
		UserData ud = AppHelper.GetUserData();
		this.setNamekoAnime(NamekoSprite.EnumAnimType.WAIT);
		for( int i=0; i<namekoSpriteSetList.Length; i++)
		{
			namekoSpriteSetList[i].gameObject.SetActive( false );
		}
		int j=0;
		// Scans user indices 0 to 99, skipping empty entries and other teams, and fills slots in
		// order; e.g. first-team characters at indices 3 and 7 go to slots 0 and 1. It stops once
		// all 50 slots are used.
		for (int i = 0; i < 100; i++) {
			if( j >= 50)
			{
				break;
			}

			Nameko tempNameko = ud.GetNameko (i);
			if (tempNameko == null) {
				continue;
			}
			if (tempNameko.TeamNo != TeamManager.EnumTeamNo.First) {
				continue;
			}

			namekoSpriteSetList [j].gameObject.SetActive (true);
			
			
			Debug.Log( "LocalNo = "+tempNameko.LocalNo);
			Debug.Log( "k = "+ j );
			
			namekoSpriteSetList[j].ApplyNamekoData( tempNameko );
			j++;
		}
	}

	public void setNamekoAnime( NamekoSprite.EnumAnimType anime )
	{
		// WAIT (1) maps to index 0, "ch_gen_01_ssa".
		int animIndex = (int)anime - 1;
		string path = string.Format( "common/SpriteStudio/Chara/Anime/assets/{0}", animName[animIndex] );

		// Synchronous Resources load into one loader instance that every listed sprite then
		// shares.
		animLoader.StartLoading( this, path, true, false );

		// j counts first-team characters in user-data order, matching the slot order Apply uses.
		int j=0;
		for (int i = 0; i < AppHelper.GetUserData ().NamekoNum; i++) {
			if( AppHelper.GetUserData ().GetNameko (i).TeamNo != TeamManager.EnumTeamNo.First ){
				continue;
			}

			namekoSpriteSetList[j].animLoader = animLoader;
			j++;
		}
	}

	/// <summary>
	/// An index past the array or an empty slot gives a zero vector.
	/// </summary>
	public Vector3 GetPosition(int n)
	{
		if( n >= namekoSpriteSetList.Length)
		{
			return new Vector3(0.0f, 0.0f, 0.0f);
		}
		if( namekoSpriteSetList[n] == null)
		{
			return new Vector3(0.0f, 0.0f, 0.0f);
		}

		return namekoSpriteSetList[n].transform.localPosition;

	}

	public void SetActiveFalse()
	{
		for( int i=0; i<namekoSpriteSetList.Length; i++)
		{
			if( namekoSpriteSetList[i] == null)
			{
				continue;
			}
			namekoSpriteSetList[i].gameObject.SetActive( false );
		}
	}

	public void PlayMoguJumpSe (){
		for( int i = 0; i < namekoSpriteSetList.Length; i ++ ){
			namekoSpriteSetList[i].playMoguJumpSe();
		}
	}

	/// <summary>
	/// A new loader on each call; the prefab is loaded synchronously from Resources, placed at (10,
	/// 146, 0) under slot 0, and played without a finish handler, so it stays until
	/// DestroyKaeritaiAnim.
	/// </summary>
	public void KaeritaiAnim(){
		ResourceLoader<GameObject> kaeritaiLoader = new ResourceLoader<GameObject>();
		kaeritaiLoader.StartLoading(
			SystemScene.ForCoroutineObj,
			"common/Prefabs/Effect/Gamen02/eff_04_ssa",
			(arg) => {
				kaeritaiAnim = GameObject.Instantiate( arg ).GetComponent<SsSprite>();
				kaeritaiAnim.transform.parent = namekoSpriteSetList[0].transform;
				kaeritaiAnim.transform.localPosition = new Vector3( 10f, 146f, 0f );
				kaeritaiAnim.Play();
			},
			false
		);
	}
}
