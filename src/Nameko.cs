/// <summary>
/// モグ1匹分のユーザデータ
/// UserDataの所持リスト・一時リストに入り、UserDataのセーブデータの一部として読み書きされる
/// </summary>
public class Nameko
{
// --------------------------------------------------
// メンバ変数

	/// <summary>
	/// 容器1種類あたりの枠数
	/// </summary>
	private const int	youkiNumMax			= 30;

	/// <summary>
	/// 空き枠を表す値（食材番号は0以上）
	/// </summary>
	private const int	youkiEmpty			= -1;

	/// <summary>
	/// 次のレベルまでの必要経験値（Lv1～Lv4）
	/// 最大レベル（LevelDataList.MaxLevel）以上は0（ゲージ満タン）
	/// </summary>
	private static readonly int[] expMaxTable = { 100, 200, 400, 800 };

	// 容器の中身（食材番号 ShokuzaiData.No、空きは-1）
	public int[]		kotaiYouki;
	public int[]		ekitaiYouki;
	public int[]		konaYouki;
	/// <summary>
	/// allYouki is the catch-all container that TryPickUp falls back to when the food's own
	/// container is full or the food has no container of its own.
	/// </summary>
	public int[]		allYouki;

// --------------------------------------------------
// メンバ関数群

	public Nameko()
	{
		// The slots start at 0, which getUsingNum counts as used, so they read as empty only after
		// ClearYouki (run by InitData and Appear) or a load.
		kotaiYouki	= new int[ youkiNumMax ];
		ekitaiYouki	= new int[ youkiNumMax ];
		konaYouki	= new int[ youkiNumMax ];
		allYouki	= new int[ youkiNumMax ];
	}

	/// <summary>
	/// リスト内の番号
	/// </summary>
	public int No
	{
		get;
		set;
	}

	/// <summary>
	/// モグの種類（NamekoData.LocalNo）
	/// </summary>
	public int LocalNo
	{
		get;
		set;
	}

	/// <summary>
	/// 所属チーム（未設定はNone、TeamManager.ForceSetTeamで振り分け）
	/// </summary>
	public TeamManager.EnumTeamNo TeamNo
	{
		get;
		set;
	}

	/// <summary>
	/// レベル（1～LevelDataList.MaxLevel）
	/// </summary>
	public int Level
	{
		get;
		private set;
	}

	/// <summary>
	/// 現在のレベルでの経験値
	/// </summary>
	public int Exp
	{
		get;
		private set;
	}

	/// <summary>
	/// おきにいり
	/// </summary>
	public bool IsOkiniiri
	{
		get;
		set;
	}

	/// <summary>
	/// 次のレベルまでの必要経験値
	/// </summary>
	/// <param name="level">レベル</param>
	/// <returns>必要経験値（最大レベルでは0）</returns>
	public static int GetExpMax( int level )
	{
		// Levels below 1 and levels at or past MaxLevel need 0. For example, level 1 needs 100 and
		// level 4 needs 800.
		if( level < 1 || level >= LevelDataList.MaxLevel ){
			return 0;
		}
		return expMaxTable[ level - 1 ];
	}

	/// <summary>
	/// データ初期化（空き枠）
	/// </summary>
	public void InitData()
	{
		No			= 0;
		LocalNo		= 0;
		TeamNo		= TeamManager.EnumTeamNo.None;
		Level		= 1;
		Exp			= 0;
		IsOkiniiri	= false;
		ClearYouki();
	}

	/// <summary>
	/// 出現
	/// ナメコデータのIDからモグを新しく設定する
	/// </summary>
	/// <param name="id">ナメコデータID</param>
	/// <param name="userData">ユーザデータ</param>
	/// <param name="team">所属チーム</param>
	public void Appear( string id, UserData userData, TeamManager.EnumTeamNo team )
	{
		// Only the species number is taken from the data; No keeps its old value.
		NamekoData nd = SystemScene.sys.NamekoDataListProp.getData( id );

		LocalNo		= nd.LocalNo;
		TeamNo		= team;
		Level		= 1;
		Exp			= 0;
		IsOkiniiri	= false;
		ClearYouki();
	}

	/// <summary>
	/// 料理を食べる
	/// 料理の経験値を山分けした分だけ得て、必要経験値に達したらレベルアップ
	/// </summary>
	/// <param name="food">料理データ</param>
	/// <param name="userData">ユーザデータ</param>
	/// <param name="yamawakeNum">山分けするモグ数</param>
	public void FeedFood( FoodData food, UserData userData, int yamawakeNum )
	{
		//最大レベルならば山分けに入らない
		if( Level >= LevelDataList.MaxLevel ){
			return;
		}

		// This is integer division, so the remainder is lost: 250 exp shared by 3 gives each one
		// 83. A yamawakeNum of 0 throws DivideByZeroException.
		Exp += food.Exp / yamawakeNum;

		//レベルアップ
		while( Level < LevelDataList.MaxLevel && Exp >= GetExpMax( Level ) ){
			Exp -= GetExpMax( Level );
			Level++;
		}

		//最大レベルに達したら経験値は持ち越さない
		if( Level >= LevelDataList.MaxLevel ){
			Exp = 0;
		}

		//図鑑の開放レベルを更新
		if( userData.NamekoZukanList[ LocalNo ].OpenLevel < Level ){
			userData.NamekoZukanList[ LocalNo ].OpenLevel = Level;
		}
	}

	/// <summary>
	/// 食材を拾う
	/// 食材の容器種別の容器、そこが一杯ならば何でも入る容器に入れる
	/// 入れられる数は今のレベルのレベルデータの容器数まで
	/// </summary>
	/// <param name="shokuzaiId">食材ID</param>
	/// <returns>拾えたらtrue、容器が一杯ならばfalse</returns>
	public bool TryPickUp( string shokuzaiId )
	{
		SystemScene systemScene = SystemScene.sys;
		ShokuzaiData sd = systemScene.ShokuzaiDataListProp.getData( shokuzaiId );
		if( sd == null ){
			return false;
		}

		// Level data is keyed by the species id string, so LocalNo is mapped back through
		// NamekoData to get that id.
		string namekoId = systemScene.NamekoDataListProp.getData( LocalNo ).Id;
		LevelData ld = systemScene.LevelDataListProp.getData( namekoId );

		//今のレベルではこの種別の食材を持てない
		if( !ld.GetIsCanPickUp( Level, sd.Type ) ){
			return false;
		}

		// Container sizes for the current level; levels start at 1, hence the index Level - 1.
		YoukiData yd = ld.Youki[ Level - 1 ];

		//専用の容器
		bool isPut = false;
		switch( sd.Type ){
		case LevelDataList.YoukiType.Kotai:
			isPut = putYouki( kotaiYouki, yd.Kotai, sd.No );
			break;
		case LevelDataList.YoukiType.Ekitai:
			isPut = putYouki( ekitaiYouki, yd.Ekitai, sd.No );
			break;
		case LevelDataList.YoukiType.Kona:
			isPut = putYouki( konaYouki, yd.Kona, sd.No );
			break;
		default:
			break;
		}
		if( isPut ){
			return true;
		}

		//何でも入る容器
		return putYouki( allYouki, yd.All, sd.No );
	}

	/// <summary>
	/// 容器の空き枠に食材を入れる
	/// </summary>
	/// <param name="youki">容器</param>
	/// <param name="youkiNum">使える枠数</param>
	/// <param name="shokuzaiNo">食材番号</param>
	/// <returns>入れられたらtrue</returns>
	private static bool putYouki( int[] youki, int youkiNum, int shokuzaiNo )
	{
		// The limit is the level's capacity, which may be less than the 30 slots. Example: with
		// youkiNum 5 and 5 slots used, this returns false even though 25 slots are free. Otherwise
		// the food goes into the first empty slot.
		int usingNum = getUsingNum( youki );
		if( usingNum >= youkiNum ){
			return false;
		}

		for( int i = 0; i < youki.Length; i++ ){
			if( youki[ i ] == youkiEmpty ){
				youki[ i ] = shokuzaiNo;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 容器の使用枠数
	/// </summary>
	private static int getUsingNum( int[] youki )
	{
		int num = 0;
		for( int i = 0; i < youki.Length; i++ ){
			if( youki[ i ] != youkiEmpty ){
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// 使用中の容器数
	/// </summary>
	/// <param name="kind">0:固体 1:液体 2:粉 3:何でも</param>
	/// <returns>食材の入っている枠数</returns>
	public int GetUsingYoukiNum( int kind )
	{
		// Unknown kinds return 0.
		switch( kind ){
		case 0:
			return getUsingNum( kotaiYouki );
		case 1:
			return getUsingNum( ekitaiYouki );
		case 2:
			return getUsingNum( konaYouki );
		case 3:
			return getUsingNum( allYouki );
		default:
			break;
		}
		return 0;
	}

	/// <summary>
	/// 容器を空にする
	/// </summary>
	public void ClearYouki()
	{
		for( int i = 0; i < youkiNumMax; i++ ){
			kotaiYouki[ i ]		= youkiEmpty;
			ekitaiYouki[ i ]	= youkiEmpty;
			konaYouki[ i ]		= youkiEmpty;
			allYouki[ i ]		= youkiEmpty;
		}
	}

	/// <summary>
	/// モグの種類の番号（NamekoData.LocalNo）を取得
	/// </summary>
	public int getIntId()
	{
		return LocalNo;
	}

	/// <summary>
	/// モグの種類の番号（NamekoData.LocalNo）を設定
	/// </summary>
	/// <returns>ナメコデータにある番号ならばtrue</returns>
	public bool setIntId( int id )
	{
		// A number that is not in the data leaves LocalNo unchanged.
		NamekoData nd = SystemScene.sys.NamekoDataListProp.getData( id );
		if( nd == null ){
			return false;
		}
		LocalNo = nd.LocalNo;
		return true;
	}

    // - - - - - - - - - - - - - - - - - - - - - - - 
    // ロード＆セーブ
    // - - - - - - - - - - - - - - - - - - - - - - - 

	/// <summary>
	/// データ書き込み
	/// 順番はLoadDataと同じにすること
	/// </summary>
	public void SaveData( ByteStorage bs, UserData userData )
	{
		// Ten values in a fixed order, which load reads back in the same order; the four arrays
		// are written with youkiNumMax slots each.
		bs.Store( No );
		bs.Store( LocalNo );
		bs.Store( (int)TeamNo );
		bs.Store( Level );
		bs.Store( Exp );
		bs.Store( IsOkiniiri );
		bs.Store( kotaiYouki, youkiNumMax );
		bs.Store( ekitaiYouki, youkiNumMax );
		bs.Store( konaYouki, youkiNumMax );
		bs.Store( allYouki, youkiNumMax );
	}

	/// <summary>
	/// データ読み込み（セーブデータバージョン9）
	/// isParamSetはUserData側と同じくここでは使わない
	/// </summary>
	public void LoadData( ByteStorage bs, UserData userData, bool isParamSet )
	{
		// Versions 7 to 9 store the team, so the layout read here matches SaveData exactly.
		load( bs, true );
	}

	/// <summary>
	/// データ読み込み（セーブデータバージョン7、8）
	/// バージョン9と同じ並び
	/// </summary>
	public void LoadData_0x0000008( ByteStorage bs, UserData userData, bool isParamSet )
	{
		load( bs, true );
	}

	/// <summary>
	/// データ読み込み（セーブデータバージョン5、6）
	/// チーム（バージョン7でCurrentHoketuMaxと共に追加）が無い
	/// チームはNoneのままにして、TeamManager.ForceSetTeamで振り分ける
	/// </summary>
	public void LoadData_0x0000006( ByteStorage bs, UserData userData, bool isParamSet )
	{
		// Versions 1 to 6 have no team field, so reading skips it and the team stays None.
		load( bs, false );
	}

	/// <summary>
	/// データ読み込み（セーブデータバージョン1～4）
	/// バージョン5、6と同じくチームが無い
	/// </summary>
	public void LoadData_0x0000004( ByteStorage bs, UserData userData, bool isParamSet )
	{
		load( bs, false );
	}

	/// <summary>
	/// SaveDataと同じ順番で読む（チームの無い版ではチームを飛ばす）
	/// </summary>
	private void load( ByteStorage bs, bool hasTeamNo )
	{
		No			= bs.LoadInt();
		LocalNo		= bs.LoadInt();
		// When hasTeamNo is false, no int is read here, so Level and the fields after it stay
		// aligned with the older layout.
		TeamNo		= hasTeamNo ? (TeamManager.EnumTeamNo)bs.LoadInt() : TeamManager.EnumTeamNo.None;
		Level		= bs.LoadInt();
		Exp			= bs.LoadInt();
		IsOkiniiri	= bs.LoadBool();
		// Each field is replaced by the array that LoadIntArray returns, which is read as
		// youkiNumMax values.
		kotaiYouki	= bs.LoadIntArray( youkiNumMax );
		ekitaiYouki	= bs.LoadIntArray( youkiNumMax );
		konaYouki	= bs.LoadIntArray( youkiNumMax );
		allYouki	= bs.LoadIntArray( youkiNumMax );
	}
}
