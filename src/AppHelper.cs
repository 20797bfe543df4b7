/*
 * Static helpers that turn game id strings and short condition codes into numbers and enum values,
 * plus utilities for the version number, server status codes, seasons, mail, locale folders and
 * clock hours. Most parsers read a fixed character range or prefix of an id, so they depend on ids
 * keeping that exact layout. GetKaguType, GetRyouriType, GetSeasonType, GetItemType and
 * GetUrumonoType log and return None when an id is too short for their check. The methods keep no
 * mutable state between calls; GetUserData and GetLocaleDirName read state held by
 * GameDataInstance and LanguageChecker.
 */
using UnityEngine;

/// <summary>
/// アプリのバージョンの取得や、パスから各種データの検索を行うアプリヘルパー
/// </summary>
public static class AppHelper {


	/// <summary>
	/// Parsed by GetVersionInt, so it must stay made of dot-separated decimal parts.
	/// </summary>
	public static readonly string AppVersion = "1.4.0";

	/// <summary>
	/// Joins the dot-separated parts into one integer without padding: "1.4.0" gives "140" and so
	/// 140, while a two-digit part such as "1.10.0" gives 1100.
	/// </summary>
	public static int GetVersionInt() {

		string strPutVer = string.Empty;
		string[] strArray = AppVersion.Split( new char[]{'.'} );
		for( int i = 0 ;i<strArray.Length ;i++ ){
			strPutVer += strArray[i];
		}

		// int.Parse throws FormatException if any part is not numeric.
		int testVer = int.Parse( strPutVer );
		return testVer;
	}


	/// <summary>
	/// Returns false unconditionally.
	/// </summary>
	public static bool IsUseBC() {

		return false;
	}


	/// <summary>
	/// サーバーコードのエラーチェック。
	/// </summary>
	/// <returns></returns>
	public static bool IsServerCodeError( int code ) {
		// Integer division keeps the hundreds digit: 404 / 100 = 4 and 503 / 100 = 5 count as
		// errors, while 200, 302 and codes of 600 and above return false.
		if ( ( code / 100 ) == 4 || ( code / 100 ) == 5 ) {
			return true;
		}
		return false;
	}

	/// <summary>
	///チュートリアルNOを取得する。
	/// </summary>
	/// <returns>The tutorial number.</returns>
	/// <param name="id">Identifier.</param>
	public static int GetTutorialNum( string id ) {
		// Takes the five characters from index 5: "tuto_00012" yields "00012" and so 12, the
		// inverse of GetTutorialTdFromNum. An id shorter than ten characters throws
		// ArgumentOutOfRangeException, and non-digits throw FormatException.
		string str = id.Substring( 5 , 5 );
		int num = int.Parse( str );
		return num;
	}

	/// <summary>
	/// チュートリアルNOからチュートリアルIDに変換する。
	/// </summary>
	/// <returns>The tutorial T dfrom number.</returns>
	/// <param name="no">No.</param>
	public static string GetTutorialTdFromNum( int no ) {
		// The 00000 format pads to five digits, so 12 becomes "tuto_00012"; values above 99999
		// give more digits than the five-character slice GetTutorialNum reads.
		string ret = string.Format( "tuto_{0:00000}" , no );

		return ret;
	}



	/// <summary>
	/// 拡張性を優先して確率から星の数に変換します。
	/// </summary>
	/// <returns>The hoshi number.</returns>
	/// <param name="kaku">Kaku.</param>
	public static int GetHoshiNumFromNamekoKakuritsu( int kaku ) {
		// Buckets are 20 wide: 0 to 19 gives 1 star, 45 gives 3, and 80 or more gives 5. Negative
		// values fall into the first bucket and get 1.
		int nRet= 0;
		
		if ( kaku < 20 ) {
			nRet = 1;
		} else if ( kaku < 40 ) {
			nRet = 2;
		} else if ( kaku < 60 ) {
			nRet = 3;
		} else if ( kaku < 80 ) {
			nRet = 4;
		} else {
			nRet = 5;
		}
		
		return nRet;
	}




	/// <summary>
	/// メールの起動。
	/// </summary>
	/// <param name="EmailSubject">Subject.</param>
	/// <param name="EMailBody">Body.</param>
	public static void StartUpMail( string EmailSubject , string EMailBody ) {

		// EscapeDataString percent-encodes spaces, ampersands and line breaks so they cannot split
		// the query. The mailto URL names no recipient.
		string body = System.Uri.EscapeDataString (EMailBody);
		string subject = System.Uri.EscapeDataString (EmailSubject);

		Debug.Log( "mailto:?subject=" + subject + "&body=" + body );
		Application.OpenURL ("mailto:?subject=" + subject + "&body=" + body);
	}
	

	/// <summary>
	/// IDから番号を取得
	/// </summary>
	public static int GetFoodNoFromId( string id ) {

		// Uses the same slice as GetTutorialNum: characters 5 to 9 are parsed as an integer, so
		// the id needs at least ten characters with digits there.
		string str = id.Substring( 5 , 5 );
		int num = int.Parse( str );
		return num;
	}



	/// <summary>
	/// IDから番号を取得
	/// </summary>
	public static int GetNamekoNoFromId( string id ) {

		// Reads the five digits starting at index 4, one position earlier than the food and
		// tutorial ids, so the id needs at least nine characters.
		string str = id.Substring( 4 , 5 );
		int num = int.Parse( str );
		return num;
	}


	/// <summary>
	/// IDから番号を取得
	/// </summary>
	public static int GetShokuzaiNoFromId( string id ) {

		// Reads the five digits starting at index 6, so the id needs at least eleven characters.
		string str = id.Substring( 6 , 5 );
		int num = int.Parse( str );
		return num;
	}

	/// <summary>
	/// 容器種別から番号を取得
	/// </summary>
	public static int GetYoukiNoFromType( LevelDataList.YoukiType type ) {
		// Every branch assigns, so -1 is never returned; any value other than the three listed
		// maps to 0, the same as Kotai.
		int num = -1;
		switch ( type ) {
		case LevelDataList.YoukiType.Kotai:
			num = 0;
			break;

		case LevelDataList.YoukiType.Ekitai:
			num = 1;
			break;

		case LevelDataList.YoukiType.Kona:
			num = 2;
			break;

		default:
			num = 0;
			break;
		}

		return num;
	}


	public enum KaguType
	{
		None 	,	/// <summary>なし</summary>
		Kabe 	,	/// <summary>壁</summary>
		Tansu	,	/// <summary>棚</summary>
	}

	public static KaguType GetKaguType(string id)
	{
		// Ids shorter than twelve characters return None before any slicing, even though only
		// characters 5 and 6 are examined below.
		if( id.Length < 12 ) {
			Debug.Log("id.Length is less!!!!!");
			return AppHelper.KaguType.None;
		}
		
		//壁：O_,D_kagu_01_  棚：O_,D_kabe_02_
		if (id.Substring (5, 2).CompareTo ("01") == 0) 
		{
			return AppHelper.KaguType.Kabe;
		} 
		else if(id.Substring (5, 2).CompareTo ("02") == 0)
		{
			return AppHelper.KaguType.Tansu;	
		}
		else
		{
			return AppHelper.KaguType.None;	
		}
		
	}

	public enum RyouriType
	{
		None 		,	/// <summary>なし</summary>
		Normal 		,	/// <summary>通常の料理</summary>
		Season		,	/// <summary>旬の料理</summary>
		Recipe		,	/// <summary>検索条件：Recipeで発見したことで、解禁された料理</summary>
	}

	public static RyouriType GetRyouriType(string id)
	{
		// This check runs before the three-character slices, so an id of exactly "r_" returns None
		// rather than Recipe.
		if( id.Length < 3 ) {
			Debug.Log("id.Length is less!!!!!");
			return AppHelper.RyouriType.None;
		}

		// The "r_" prefix is tested first and wins over the season prefixes. The s1_ to s4_
		// prefixes are the ones GetSeasonType maps to Spring through Winter.
		if (id.Substring (0, 2).CompareTo ("r_") == 0) 
		{
			return AppHelper.RyouriType.Recipe;
		} 
		else if (id.Substring (0, 3).CompareTo ("s1_") == 0||id.Substring (0, 3).CompareTo ("s2_") == 0||id.Substring (0, 3).CompareTo ("s3_") == 0||id.Substring (0, 3).CompareTo ("s4_") == 0) {
			return AppHelper.RyouriType.Season;
		} 
		else 
		{
			// Any other prefix, including an unknown one, counts as Normal rather than None.
			return AppHelper.RyouriType.Normal;
		}
	}


	public enum EnumSeason
	{
		None 	,	/// <summary>春</summary>
		Spring 	,	/// <summary>春</summary>
		Summer	,	/// <summary>夏</summary>
		Fall	,	/// <summary>秋</summary>
		Winter	,	/// <summary>冬</summary>

	}

	/// <summary>
	/// 季節の取得
	/// </summary>
	public static EnumSeason GetSeasonType(string id)
	{
		
		if( id.Length < 3 ) {
			Debug.Log("id.Length is less!!!!!");
			return AppHelper.EnumSeason.None;
		}


		// s1_ to s4_ map in order to Spring, Summer, Fall and Winter; an id such as "r_..."
		// returns None here.
		if (id.Substring (0, 3).CompareTo ("s1_") == 0) {
			return AppHelper.EnumSeason.Spring;
		} else if (id.Substring (0, 3).CompareTo ("s2_") == 0) {
			return AppHelper.EnumSeason.Summer;
		} else if (id.Substring (0, 3).CompareTo ("s3_") == 0) {
			return AppHelper.EnumSeason.Fall;
		} else if (id.Substring (0, 3).CompareTo ("s4_") == 0) {
			return AppHelper.EnumSeason.Winter;
		} else {
			return AppHelper.EnumSeason.None;
		}

	}

	
	/// <summary>
	/// Only the first two members are numbered explicitly, so Drink is 2 and None is 3, the largest
	/// value rather than 0.
	/// </summary>
	public enum ItemType
	{
		Shokuzai = 0 ,	/// <summary>普通の食材</summary>
		Zokusei	= 1	,	/// <summary>属性食材</summary>
		Drink		,	/// <summary>ドリンク</summary>
		None			/// <summary>無し</summary>
	}

	public static ItemType GetItemType(string id)
	{
		if( id.Length < 2 ) {
			Debug.Log("id.Length is less!!!!!");
			return AppHelper.ItemType.None;
		}

		if (id.Substring (0, 2).CompareTo ("at") == 0) {
			return AppHelper.ItemType.Zokusei;
		} else if (id.Substring (0, 2).CompareTo ("dr") == 0) {
			return AppHelper.ItemType.Drink;
		}
		else {
			// Any prefix other than "at" or "dr", including "fd", falls through to Shokuzai, so
			// unknown ids are not reported as None.
			return AppHelper.ItemType.Shokuzai;	
		}
	}


	
	public enum UrumonoType
	{
		None 				,	/// <summary>無し</summary>
		NormalShokuzai		,	/// <summary>普通の食材</summary>
		ZokuseiShokuzai 	,	/// <summary>属性食材</summary>
		Drink				,	/// <summary>ドリンク</summary>
		ExFood				,	/// <summary>拡張食材</summary>
	}
	public static UrumonoType GetUrumonoType(string id)
	{
		if( id.Length < 2 ) {
			Debug.Log("id.Length is less!!!!!");
			return AppHelper.UrumonoType.None;
		}

		// Prefixes at the start are tested before the "ex" check at index 2, so "fdex01" is
		// NormalShokuzai. An id of length 2 or 3 that matches none of the prefixes reaches the
		// slice at index 2, which throws ArgumentOutOfRangeException.
		if (id.Substring (0, 2).CompareTo ("fd") == 0) {
			return AppHelper.UrumonoType.NormalShokuzai;
		} else if (id.Substring (0, 2).CompareTo ("at") == 0) {
			return AppHelper.UrumonoType.ZokuseiShokuzai;
		} else if (id.Substring (0, 2).CompareTo ("dr") == 0) {
			return AppHelper.UrumonoType.Drink;
		}
		else if (id.Substring (2, 2).CompareTo ("ex") == 0) {
			return AppHelper.UrumonoType.ExFood;
		} 
		else {
			return AppHelper.UrumonoType.None;
		}
	}


	/// <summary>
	/// お品書きに登場する日の条件種別
	/// </summary>
	public enum EventAdditionType {

		/// <summary>なし</summary>
		None 		,

		/// <summary>料理</summary>
		Recipe 		,

		/// <summary>ストーリー</summary>
		Story 		,

		/// <summary>派遣先（初期ページ）</summary>
		Hakensaki	,
	}
	
	/// <summary>
	/// お品書きに登場する日の条件種別
	/// </summary>
	public static EventAdditionType GetEventAdditionType( string str ) {

		// CompareTo returns 0 only for an equal string, so each code must match exactly; anything
		// else yields None.
		if ( str.CompareTo( "rcp" ) == 0 ) {
			return AppHelper.EventAdditionType.Recipe;
		}
		else if ( str.CompareTo( "sto" ) == 0 ) {
			return AppHelper.EventAdditionType.Story;
		}
		else if ( str.CompareTo( "hkn" ) == 0 ) {
			return AppHelper.EventAdditionType.Hakensaki;
		}

		return AppHelper.EventAdditionType.None;
	}


	public enum EventOpenConditionType {
		/// <summary>なし</summary>
		None 			,

		/// <summary>一番初めから解放</summary>
		Init 			,

		/// <summary>クリアしてたら</summary>
		Clear 			,

		/// <summary>解放済みならば</summary>
		Open 			,

		/// <summary>クリアしてなかったら</summary>
		NotClear 		,

		/// <summary>ナメコ発見していたら</summary>
		NamekoDiscover 	,

		/// <summary>ナメコ発見しなかったら</summary>
		NamekoNotDiscover,

		/// <summary>この回で参照したナメコの種類数が○○以上</summary>
		NamekoNum 		,

		/// <summary>一つ前の日をクリアしていたら</summary>
		PrevOnePhaseClear,
	}
	

	/// <summary>
	/// お品書きに登場する日の条件種別
	/// </summary>
	public static EventOpenConditionType GetEventOpenConditionType( string str ) {
		
		// The codes "init", "nmd" and "nmn" are shared with GetEventClearConditionType but map to
		// this enum's members here. "n_clr" and "n_nmd" are the negated forms of "clr" and "nmd".
		if ( str.CompareTo( "init" ) == 0 ) {
			return AppHelper.EventOpenConditionType.Init;
		}
		else if ( str.CompareTo( "clr" ) == 0 ) {
			return AppHelper.EventOpenConditionType.Clear;
		}
		else if ( str.CompareTo( "opn" ) == 0 ) {
			return AppHelper.EventOpenConditionType.Open;
		}
		else if ( str.CompareTo( "n_clr" ) == 0 ) {
			return AppHelper.EventOpenConditionType.NotClear;
		}
		else if ( str.CompareTo( "nmd" ) == 0) {
			return AppHelper.EventOpenConditionType.NamekoDiscover;
		}
		else if ( str.CompareTo( "n_nmd" ) == 0 ) {
			return AppHelper.EventOpenConditionType.NamekoNotDiscover;
		}
		else if ( str.CompareTo( "nmn" ) == 0 ) {
			return AppHelper.EventOpenConditionType.NamekoNum;
		}
		else if ( str.CompareTo( "ppc" ) == 0 ) {
			return AppHelper.EventOpenConditionType.PrevOnePhaseClear;
		}

		return AppHelper.EventOpenConditionType.None;
	}
	



	public enum EventClearConditionType {
		/// <summary>なし</summary>
		None 			,
		
		/// <summary>一番初めから解放</summary>
		Init 			,
		
		/// <summary>料理</summary>
		Recipe 			,

		/// <summary>この回で参照したナメコの種類数が○○以上</summary>
		NamekoNum		,

		/// <summary>ナメコを発見する</summary>
		NamekoDiscover	,

		/// <summary>ストーリー</summary>
		Story			,
		
		/// <summary>島にいるナメコを○○%以上を決められた時間内で呼び寄せ</summary>
		Obikiyose		,
		
		/// <summary>ナメコを何かアゲル？</summary>
		Ageru			,
		
		/// <summary>普通のレベル上げ</summary>
		Level			,
	}


	/// <summary>
	/// お品書きに登場する日の条件種別
	/// </summary>
	public static EventClearConditionType GetEventClearConditionType( string str ) {
		
		// The code arrives as the first ':'-separated field of a condition string;
		// GetClearConditionValue splits it off before calling this method.
		if ( str.CompareTo( "init" ) == 0 ) {
			return AppHelper.EventClearConditionType.Init;
		}
		else if ( str.CompareTo( "rcp" ) == 0 ) {
			return AppHelper.EventClearConditionType.Recipe;
		}
		else if ( str.CompareTo( "nmn" ) == 0 ) {
			return AppHelper.EventClearConditionType.NamekoNum;
		}
		else if ( str.CompareTo( "nmd" ) == 0 ) {
			return AppHelper.EventClearConditionType.NamekoDiscover;
		}
		else if ( str.CompareTo( "sto" ) == 0 ) {
			return AppHelper.EventClearConditionType.Story;
		}
		else if ( str.CompareTo( "obk" ) == 0) {
			return AppHelper.EventClearConditionType.Obikiyose;
		}
		else if ( str.CompareTo( "agr" ) == 0 ) {
			return AppHelper.EventClearConditionType.Ageru;
		}
		else if ( str.CompareTo( "lvl" ) == 0 ) {
			return AppHelper.EventClearConditionType.Level;
		}
		
		return AppHelper.EventClearConditionType.None;
	}
	




	/// <summary>
	/// 列挙EventClearConditionType型を、int値に変換
	/// </summary>
	public static int GetClearConditionValue( string clearCondition ) {
		
		string str = clearCondition;
		// Field 0 names the condition type, and for the types listed below, field 2 holds the
		// target value.
		string[] strArray = str.Split(new char[]{':'});

		AppHelper.EventClearConditionType type = GetEventClearConditionType(strArray[0]);
		int val = 0;

		switch( type ) {
		case AppHelper.EventClearConditionType.Recipe :
		case AppHelper.EventClearConditionType.NamekoNum :
		case AppHelper.EventClearConditionType.Ageru :
		case AppHelper.EventClearConditionType.Level :
		case AppHelper.EventClearConditionType.Obikiyose :
			{
				// Example: "lvl:x:10" parses to 10. A string with fewer than three fields throws
				// IndexOutOfRangeException, and a non-numeric field throws FormatException.
				val = int.Parse( strArray[2] );
			}
			break;
			
		default :
			{
				// Types without a numeric target, and unrecognised codes, get 99999.
				val = 99999;
			}
			break;
		}

		return val;
	}

	/// <summary>
	/// 衝突を避けるため、AppHelperに、に入るUserDataへの変換はここにしておく
	/// </summary>
	/// <returns>The user data.</returns>
	public static UserData GetUserData() {
		// Delegates entirely to GameDataInstance.TryLoad and returns its CurrentData.
		GameDataInstance gameData = GameDataInstance.TryLoad();
		return gameData.CurrentData;
	}


	/// <summary>
	/// mm/dd/yyyyのmmを入れて、Seasonを取得する
	/// </summary>
	public static EnumSeason GetSeason( int m ) {
		EnumSeason season = EnumSeason.None;
		// Months 1 to 12 map to three-month seasons, with 12, 1 and 2 as Winter; any other value
		// leaves None.
		switch( m ) {
		case 3 :
		case 4 :
		case 5 :
			season = EnumSeason.Spring;
			break;
		case 6 :
		case 7 :
		case 8 :
			season = EnumSeason.Summer;
			break;
		case 9 :
		case 10 :
		case 11 :
			season = EnumSeason.Fall;
			break;
		case 1 :
		case 2 :
		case 12 :
			season = EnumSeason.Winter;
			break;
		}

		return season;
	}

	/// <summary>
	/// アセットバンドルのロケールディレクトリを取得します
	/// </summary>
	/// <returns>The locale dir name.</returns>
	public static string GetLocaleDirName() {

		// The trailing slash lets callers append a file name directly. Every non-Japanese language
		// shares "en/".
		string path = string.Empty;
		if ( LanguageChecker.IsJapanese ) {
			path = "ja/";
		} else {
			path = "en/";
		}

		return path;
	}


	/// <summary>
	/// 24時間表記の『時』を12時間表記の『時』にして返す
	/// </summary>
	/// <returns>The current hour12.</returns>
	/// <param name="hour24">Hour24.</param>
	public static int GetCurrentHour12( int hour24 ) {
		// Only hours above 12 are shifted: 13 gives 1 and 23 gives 11, while 12 stays 12 and 0
		// stays 0.
		int hour12 = hour24;
		if ( hour12 > 12 ) {
			hour12 -= 12;
		}
		return hour12;
	}

	/// <summary>
	/// 右：長さｌｅｎ，で取り出します（右からlenの長さの文字列を返す）
	/// </summary>
	public static string Right( this string str, int len ) {
		
		// This check runs before the null test, so a negative length returns empty even for a null
		// string.
		if (len < 0) {
			//0未満なのは責めて返す。
			return string.Empty;
		}
		
		if (str == null) {
			return string.Empty;
		}
		
		// A string no longer than len is returned whole. Otherwise, "abcdef" with len 2 starts at
		// 6 - 2 = 4 and returns "ef".
		if (str.Length <= len) {
			return str;
		}

		//「開始四(0から始まる(?))+切り取る長さ」 = 「指定長さ」なのでちょっと調整
		return str.Substring(str.Length - len, len);
	}




}
