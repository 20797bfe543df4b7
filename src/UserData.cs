/*
 * Holds the whole saved game state: owned and waiting nameko, ingredient and food counts,
 * encyclopedia and quest progress, adventure timers and lifetime statistics. It reads and writes
 * that state as one fixed-order stream through ByteStorage. Awake must run first to allocate every
 * array and list. After that, either LoadData reads a version number and dispatches to the loader
 * for that layout, or InitData fills in defaults; SaveData always writes the current layout,
 * version 10, in the order load(bs) reads it. Timed play is rebuilt from stored timestamps:
 * UpdateObikiyoseStock refills the pull stock, ParamSet replays missed pickup cycles through
 * HirouCycle, and HakenEndCheck ends an adventure. Quest progress moves through EventOpenCheck and
 * EventClearCheck, which parse condition strings from the quest data, and many mutators take the
 * shared GameDataInstance.instanceForLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// セーブデータ保存クラス
/// </summary>
public class UserData: AppSerializable
{
// --------------------------------------------------
// Enum定義

	/// <summary>
	/// 食品パラメータ列挙
	/// 2014/05/07現在未使用
	/// </summary>
	public enum EnumParam
	{
		// 無し
		None	= 0,
		// 大袈裟
		Ohukuro,
		// 細長
		Hosonaga,
		// スタミナ
		Stamina,
		// 甘い
		Sweet,
		// 辛い
		Spicy,
		// こってり
		Rich,
		// 属性数
		Max
	}
	
	/// <summary>
	/// 計測方式列挙
	/// </summary>
	public enum EnumDbgTansakuCycle
	{
		/// <summary>
		/// _1Sec and _30Sec make DbgGetTansakuSec return a 1 or 30 second pickup interval in debug
		/// mode; Default makes it return -1, so the destination's own interval from the data list
		/// is used instead.
		/// </summary>
		_1Sec,
		_30Sec,
		Default,
	}

	/// <summary>
	/// 冒険状態列挙
	/// </summary>
	public enum EnumHakenState
	{
		/// <summary>
		/// Adventure states as the code uses them: Taiki is idle, which allows pulling and makes
		/// ParamSet return early; Haken is an adventure in progress; Kikan is set by HakenEndCheck
		/// once HakenEnd has passed.
		/// </summary>
		None	= 0,
		Taiki,
		Haken,
		Kikan,
		Num
	}

// --------------------------------------------------
// メンバ変数

	public const int	ObikiyoseStockMax		= 3;
	/// <summary>
	/// Hours added per stock refill; with ObikiyoseStockMax of 3 the longest refill window is 3 × 6
	/// = 18 hours, which is the cap UpdateObikiyoseStock enforces on the next refill time.
	/// </summary>
	public int			ObikiyoseAddHour		= 6;
	/// <summary>
	/// Time at which the next pull stock is added. DateTime.MaxValue marks a full stock with no
	/// refill pending, and UpdateObikiyoseStock, ParamSet and InitData all restore it when the
	/// stock is full.
	/// </summary>
	public DateTime		NextObikiyoseStockFullDate	= DateTime.MaxValue;
	/// <summary>
	/// Read and written by the version 7 and later layouts; loaders for versions 1 to 6 leave
	/// whatever value it already has.
	/// </summary>
	public int 			CurrentHoketuMax;
	/// <summary>
	/// Current pull stock, kept between 0 and ObikiyoseStockMax by Obikiyose, which spends it, and
	/// UpdateObikiyoseStock, which refills it.
	/// </summary>
	public int			ObikiyoseStockNum;

	public const int	HakenPerHaramochi		= 15;
	public const int	HakenDefaultSecond		= 900;

	public const int	HakensakiOpenInfoMax	= 64;
	/// <summary>
	/// One open flag per destination, indexed by the destination data's No. InitData opens only
	/// index 0, and EventOpenCheck opens others from quest Hakensaki additions; all 64 flags are
	/// saved.
	/// </summary>
	public bool[]		HakensakiOpenInfo		= new bool[ HakensakiOpenInfoMax ];

	public const int	MoguEggOffset			= 100;

	/// <summary>
	/// Size of TutorialSaveData; every flag is saved and loaded as one bool, so changing this
	/// changes the stream layout.
	/// </summary>
	public const int	TutorialMaxNum			= 256;
	/// <summary>
	/// Equal to int.MaxValue; AddOmiseEnterCount compares omiseEnterCount against it.
	/// </summary>
	public const int	IntMax					= 2147483647;
	/// <summary>
	/// Limit on nameko in the First team across both lists. A pull that would push the First count
	/// past it puts the new nameko in Hoketu instead, and IsOdekakeNamekoOver reports when it is
	/// exceeded.
	/// </summary>
	public const int	NamekoOdekakeMaxDef		= 50;
	/// <summary>
	/// Owned nameko limit; namekoNumMax returns this clamped to namekoNumMaxSave, which gives 100
	/// usable slots.
	/// </summary>
	public const int	NamekoMaxDef			= 100;

	/// <summary>
	/// questSaveData holds QuestNumMax quests of QuestPhaseNumMax phases each, and every phase is
	/// saved: 512 × 20 phase records per save.
	/// </summary>
	public const int	QuestNumMax				= 512;
	public const int	QuestPhaseNumMax		= 20;

	public const int	omiseEnterCountMax		= 2147483647;
	public const int	MapNum					= 1;
	/// <summary>
	/// Number of map counters saved for map 0 through MapHakenCountData; InitData also uses it as
	/// the starting count for ingredient 3.
	/// </summary>
	public const int	MokutekichiNumMax		= 10;

	/// <summary>
	/// Static debug settings shared by every instance; none of them is part of the save stream.
	/// </summary>
	public static bool 	DbgAdmobHideFlag;
	public static float	DbgKuuhukuRate = 1f;
	/// <summary>
	/// Read by DbgGetTansakuSec, which GetHakenGetItemCycleSecond consults only when
	/// DebugFlgChecker.IsDebugMode is set.
	/// </summary>
	public static EnumDbgTansakuCycle DbgTansakuFlg = EnumDbgTansakuCycle.Default;

	public bool 		DebugIsUseShareButton = false;
	
	/// <summary>
	/// When set in debug mode, the next ParamSet treats the current time as HakenEnd, so all
	/// remaining pickups of the adventure are applied at once, and then clears the flag.
	/// </summary>
	public bool			DebugPickupAll = false;
	
	public bool			DebugUnlockHakensaki = false;

	public bool			HukugenFlag = false;

	public byte[]		RawSaveData;

	/// <summary>
	/// 巻戻り判定フラグ
	/// 2014/05/07現在未使用
	/// </summary>
	public bool			IsMakimodori;

	private DateTime	prevSaveTimeForParamSet;

	/// <summary>
	/// In debug mode, the flag read from AppHelper.GetUserData() lets Obikiyose and
	/// GetIsCanObikiyose skip the stock check and spend nothing.
	/// </summary>
	public bool			MugenObikiyose;

	/// <summary>
	/// クエストイベント報酬用コメント表示テスト用フラグ
	/// </summary>
	public bool			DbgQuestAfterCommentTestFlg = false;

	/// <summary>
	/// Result of the last HakenEndCheck(now) call, saved with the data from version 2 onward.
	/// </summary>
	public bool			IsHakenEnd;
	/// <summary>
	/// The interstitial values are read and written with the save data; no other method of UserData
	/// uses them.
	/// </summary>
	public int			InterstitialWaitCount;
	public int			InterstitialWaitCountNum = 5;
	public int			InterstitialMinMoguNum = 10;
	/// <summary>
	/// Number of pickup cycles already applied for the current adventure. ParamSet subtracts it
	/// from the elapsed cycle count so each cycle is applied once, and HirouCycle adds one for each
	/// cycle it completes.
	/// </summary>
	public int			PastHirouCount;
	private EnumHakenState hs;

	private bool		isKoushin;
	public bool			IsKouhsinMoguZukan;
	public bool			IsExtDataLostError;
	public int			ExtDataErrorCode;
	public int			SaveDataVersion;
	public int			OshiraseVersionInt;
	public bool			IsMoguPlus01;
	public bool			IsUseDLC;
	public bool			IsRestored;
	/// <summary>
	/// Defaults to the last index of ExternalDataLoader.ServerPath; every loader overwrites it with
	/// the saved value.
	/// </summary>
	public int			ServerId = ExternalDataLoader.ServerPath.Length - 1;
	/// <summary>
	/// Stored with ToBinary and read with FromBinary like the other timestamps; it stays MinValue
	/// until it is set.
	/// </summary>
	public DateTime		LastServerBackUp = DateTime.MinValue;
	public string		ExtDataVersion = string.Empty;
	/// <summary>
	/// Layout version that SaveData writes first; load treats this value and 9 as the current
	/// layout.
	/// </summary>
	private int			version = 10;

	private SystemScene	systemScene;
	/// <summary>
	/// Owned nameko slots. Awake fills them to namekoNumMaxSave entries, and only the first
	/// NamekoNum are live; Nigasu appends a fresh slot for each one it removes, so the length stays
	/// the same.
	/// </summary>
	private List<Nameko> nameko;
	/// <summary>
	/// Pulled nameko waiting to join the owned list: tempNamekoMax slots, with the first
	/// TempNamekoNum live.
	/// </summary>
	private List<Nameko> tempNameko;
	private bool		isOpeningDone;
	public bool			IsEndingDone;
	/// <summary>
	/// Shop-entry count, raised by AddOmiseEnterCount and read through GetOmiseEnterCount.
	/// </summary>
	private int			omiseEnterCount;
	/// <summary>
	/// Read only by the version 1 to 4 layouts; later layouts neither read nor write it.
	/// </summary>
	private int			currentNameko;
	/// <summary>
	/// Held ingredient counts indexed by ingredient No. AddShokuzaiItem and UseShokuzaiItem keep
	/// each count between 0 and shokuzaiItemMax.
	/// </summary>
	private int[]		shokuzaiItem;
	/// <summary>
	/// Held food counts indexed by food No, clamped to 0..foodMax by addFood.
	/// </summary>
	private int[]		ryouri;
	private Nabe		nabe;
	public int[]		OmiseRyouriNo;
	private FoodZukanData[] foodZukanList;
	private MemorySaveData[] memorySaveDataList;
	private ConfigSaveData configData;
	private AchievementSaveData achievementData;
	private CQuest[]	questSaveData;
	/// <summary>
	/// One encyclopedia entry per kind. The array is sized here and its elements are created in
	/// Awake; it is saved as 6400 records through zukanRecordKind.
	/// </summary>
	public NamekoZukanData[] NamekoZukanList = new NamekoZukanData[ NamekoKindMax ];
	/// <summary>
	/// -1 until a save is loaded; exposed read-only through MoguUpdateVersion.
	/// </summary>
	private int			moguUpdateVersion = -1;

	/// <summary>
	/// Lifetime statistics. Each is saturated at int.MaxValue by its Add method, and SaveData
	/// writes them in this declaration order.
	/// </summary>
	private int hirottaShokuzai;
	private int ryouriAgetaCount;
	private int drinkAgetaCount;
	private int recipeRyouriAgetaCount;
	private int recipeDrinkAgetaCount;
	private int recipeExFoodAgetaCount;
	private int kamauCount;
	private int stuffItemGetCount;
	private int hakenCount;
	private int tamagoCount;
	private int baikyakuTuujouShokuzaiCount;
	private int baikyakuZokuseiShokuzaiCount;
	private int baikyakuDrinkCount;
	private int baikyakuExFoodCount;
	private int kounyuuCount;
	private int urikireCount;
	private int recipeRyouriSakuseiCount;
	private int recipeDrinkSakuseiCount;
	private int recipeExFoodSakuseiCount;
	private int haruRyouriCount;
	private int natuRyouriCount;
	private int akiRyouriCount;
	private int huyuRyouriCount;
	private int obachanTapCount;
	/// <summary>
	/// Starts at 1 so the current day counts as one day of the streak; ResetRenjituCount returns it
	/// to 1.
	/// </summary>
	private int renjituPlayCount = 1;
	private int omoideCount;
	private int hakenSeconds;
	private DrinkCount drinkCountData = new DrinkCount();
	private ParamCount paramCountData = new ParamCount();
	private MapHakenCount mapHakenCountData = new MapHakenCount();

	public DateTime		PrevObikiyoseDate = DateTime.MinValue;

	/// <summary>
	/// Remembered scroll positions for the list screens, set by the Scan methods; they are not
	/// written to the save stream.
	/// </summary>
	public CScrollParam	ScrollParam = new CScrollParam();

	/// <summary>
	/// Per-sound debug volumes, one per AppAudioMasterComponent slot. Awake sets them all to 1.0,
	/// and they are not saved.
	/// </summary>
	public float[]		DbgAmb = new float[ AppAudioMasterComponent.ambNum ];
	public float[]		DbgBgm = new float[ AppAudioMasterComponent.bgmNum ];
	public float[]		DbgJng = new float[ AppAudioMasterComponent.jngNum ];
	public float[]		DbgSe = new float[ AppAudioMasterComponent.seNum ];

	/// <summary>
	/// Tutorial completion flags; ResetTutorial clears them all under the shared lock.
	/// </summary>
	public bool[]		TutorialSaveData = new bool[ TutorialMaxNum ];
// --------------------------------------------------
// メンバ関数群

	/// <summary>
	/// ダミー処理（本来は必要ないはずだった・・・ ）
	/// 2014/09/27
	/// </summary>
	public UserData() {}

	/// <summary>
	/// Adventure state. Awake and InitData set it to Taiki, and HakenEndCheck moves it from Haken
	/// to Kikan.
	/// </summary>
	public EnumHakenState HakenState
	{
		get;
		set;
	}

	/// <summary>
	/// UTC end time of the adventure. ForceEndHaken sets it to MinValue so the next HakenEndCheck
	/// ends the adventure.
	/// </summary>
	public DateTime HakenEnd
	{
		get;
		set;
	}

	/// <summary>
	/// UTC start time of the adventure; ParamSet divides the seconds since it by the pickup
	/// interval to count cycles.
	/// </summary>
	public DateTime HakenStart
	{
		get;
		set;
	}

	/// <summary>
	/// Current destination id, used to look up both the pickup interval and the item odds.
	/// </summary>
	public int HakensakiId
	{
		get;
		set;
	}

	/// <summary>
	/// 引き寄せ実行
	/// つまり、一匹もってくる関数である。
	/// 外部から呼ぶこと。
	/// </summary>
	/// <param name="fdl">食餌データリスト</param>
	/// <param name="foodId">食餌ID</param>
	/// <returns>引き寄せで得た引き寄せ食材ID（nullはモグ上限数のせいだ）</returns>
	public List<String> Obikiyose( FoodDataList fdl, String foodId )
	{
		//無制限引き寄せならば
		if( DebugFlgChecker.IsDebugMode && AppHelper.GetUserData().MugenObikiyose ){
			//なにもしない
		}else{
			//引き寄せが０ならばnullを返して終了
			if( ObikiyoseStockNum <= 0 ){
				// A null result means no stock was available, so nothing was drawn and nothing was
				// spent.
				return null;
			}

			//最大本数ならば
			if( ObikiyoseStockNum == ObikiyoseStockMax ){
				// The refill clock starts only when the stock leaves full. Below the maximum a
				// refill is already scheduled, and its time must not be pushed back.
				NextObikiyoseStockFullDate = System.DateTime.UtcNow.AddHours( ObikiyoseAddHour );
			}

			//残り数を減らす
			PrevObikiyoseDate = System.DateTime.UtcNow;
			// The stock is spent before drawing, so the call costs one stock even when the temp
			// list is full and the drawn nameko are dropped.
			ObikiyoseStockNum--;
		}

		List<String> ret = new List<String>();
		String get = string.Empty;

		//FoodDataから引き寄せ結果を取得する
		FoodData fd = fdl.getData( foodId );
		// Number of nameko drawn in this pull: one more than the value from
		// RandomUtil.GetMTRandomInt(2).
		int getMax = RandomUtil.GetMTRandomInt(2) + 1;		//NamekoGetNum
		int zukuriNum = 0;
		
		// zukuriNum counts the leading NamekoId slots, at most five, whose id is longer than one
		// character. The first short id ends the candidate list, so later rates are ignored.
		for( int NamekoKakuriteLength = 0; NamekoKakuriteLength < 5; NamekoKakuriteLength++ ){
			if( fd.NamekoId[ NamekoKakuriteLength ].Length <= 1 ){
				break;
			}
			zukuriNum++;
		}
		
		// Each draw is a roulette over NamekoKakuritsu. With rates 50, 30 and 20 and rnd 65, the
		// running totals are 50 and then 80, so the second id is chosen. If rnd is below no total,
		// get keeps its value from the previous draw.
		for( int num = 0; num < getMax; num++ ){
			int rnd = RandomUtil.GetMTRandomInt(100);	//NamekoGetKakuriteNum
			int total = 0;
			for( int zukuri = 0; zukuri < zukuriNum; zukuri++ ){
				total += fd.NamekoKakuritsu[ zukuri ];
				if( rnd < total ){
					get = fd.NamekoId[ zukuri ];
					break;
				}
			}
			
			TeamManager.EnumTeamNo _team = TeamManager.EnumTeamNo.First;
			// The new nameko joins First unless one more would put more than NamekoOdekakeMaxDef
			// (50) in First across both lists. For example, with 50 already out it goes to Hoketu.
			if( NamekoOdekakeMaxDef < GetOdekakeNamekoNum() + 1 ){
				_team = TeamManager.EnumTeamNo.Hoketu;
			}

			// AppearNamekoTemp ignores the draw when all tempNamekoMax slots are taken, but the id
			// is still added to the returned list.
			AppearNamekoTemp( get, _team );
			ret.Add( get );
		}

		// The drawn nameko stay in the temp list until AddObikiyoseNameko moves them into the
		// owned list.
		return ret;
	}
	
	/// <summary>
	/// 指定したモグをデバッグ用に引き寄せます。
	/// </summary>
	/// <param name="namekoId"></param>
	public void DebugAppearNameko( string namekoId )
	{
		// Adds one nameko to the temp list with the same team rule as Obikiyose, then at once
		// moves every temp entry into the owned list through AddObikiyoseNameko.
		TeamManager.EnumTeamNo team = TeamManager.EnumTeamNo.First;
		if( NamekoOdekakeMaxDef < GetOdekakeNamekoNum() + 1 ){
			team = TeamManager.EnumTeamNo.Hoketu;
		}
		
		AppearNamekoTemp( namekoId, team );
		this.AddObikiyoseNameko( systemScene.NamekoDataListProp );
	}

	/// <summary>
	/// 引き寄せ可能かどうかを返してくれる
	/// </summary>
	/// <returns>引き寄せ可能ならば0、冒険期間中ならば1、引き寄せストックがなければ2</returns>
	public int GetIsCanObikiyose()
	{
		// Unlimited debug pulling skips both the adventure-state check and the stock check.
		if( DebugFlgChecker.IsDebugMode && AppHelper.GetUserData().MugenObikiyose ){
			return 0;
		}

		//冒険期間中はだめー
		if( AppHelper.GetUserData().HakenState != UserData.EnumHakenState.Taiki ){
			// Any state other than Taiki blocks pulling, Kikan included.
			return 1;
		}

		//引き寄せ残りストック０だったらだめー
		if( ObikiyoseStockNum < 1 ){
			return 2;
		}

		return 0;
	}

	/// <summary>
	/// 妖気量を文字列で返してくれる
	/// </summary>
	/// <returns>妖気量</returns>
	public String GetYoukiSum()
	{
		//妖気を合算するように配列を確保
		int[] sumYoukiStr = new int[ 4 ];

		// Only First-team nameko among the live slots count. Each adds its LevelData Youki entry
		// for its current level, indexed level − 1, so level 1 reads entry 0.
		for( int i = 0; i < NamekoNum; i++ ){
			Nameko nameko = GetNameko(i);
			if( nameko.TeamNo != TeamManager.EnumTeamNo.First ){
				continue;
			}

			int level = nameko.Level;
			LevelDataList ldl = systemScene.LevelDataListProp;
			NamekoDataList ndl = systemScene.NamekoDataListProp;
			String id = ndl.getData( nameko.LocalNo ).Id;
			LevelData ld = ldl.getData( id );
			//ld.Youkiに各モグの妖気が格納されている
			if( ld.Youki[ level - 1 ].Kotai > 0 ){
				// Zero and negative values are skipped in all four sums.
				sumYoukiStr[ 0 ] += ld.Youki[ level - 1 ].Kotai;
			}
			if( ld.Youki[ level - 1 ].Ekitai > 0 ){
				sumYoukiStr[ 1 ] += ld.Youki[ level - 1 ].Ekitai;
			}
			if( ld.Youki[ level - 1 ].Kona > 0 ){
				sumYoukiStr[ 2 ] += ld.Youki[ level - 1 ].Kona;
			}
			if( ld.Youki[ level - 1 ].All > 0 ){
				sumYoukiStr[ 3 ] += ld.Youki[ level - 1 ].All;
			}
		}

		// The four sums are joined with commas in Kotai, Ekitai, Kona, All order, for example
		// "8,0,3,0".
		String youkiStr = String.Empty;
		for( int i = 0; i < 4; i++ ){
			if( i != 0 ){
				youkiStr += ",";
			}
			youkiStr += sumYoukiStr[ i ].ToString();
		}

		return youkiStr;
	}

	/// <summary>
	/// 引き寄せ残りストックの増減
	/// </summary>
	public void UpdateObikiyoseStock()
	{		
		//最大本数ならば
		if( ObikiyoseStockNum == ObikiyoseStockMax ){
			// A full stock has nothing to refill, and its refill time is already MaxValue.
			return;
		}

		DateTime now = System.DateTime.UtcNow;

		//来てる時間捜査
		int stock = 0;
		// Counts how many refill times have passed: refill k is due at NextObikiyoseStockFullDate
		// + k × 6 hours. For example, stock 0 with the next refill at T and now at T + 7h: k = 0
		// and k = 1 are past, k = 2 is not, so 2 stocks are added and the next refill moves to T +
		// 12h.
		for( stock = 0; stock < ObikiyoseStockMax; stock++ ){
			if( NextObikiyoseStockFullDate.AddHours( stock * ObikiyoseAddHour ) > now ){
				break;
			}
		}

		//引き寄せ数を増やす
		ObikiyoseStockNum += stock;

		//最大値を超えたら
		if( ObikiyoseStockNum >= ObikiyoseStockMax ){
			// Reaching the cap stops the refill clock, and any further elapsed refills are
			// discarded.
			ObikiyoseStockNum = ObikiyoseStockMax;
			NextObikiyoseStockFullDate = System.DateTime.MaxValue;
		}
		else{
			//最大値出ないならば更新
			NextObikiyoseStockFullDate = NextObikiyoseStockFullDate.AddHours( stock * ObikiyoseAddHour );
		}

		//狂った時間の補正、１８時間以上にならないように
		if( NextObikiyoseStockFullDate > now.AddHours( ObikiyoseAddHour * ObikiyoseStockMax ) ){
			// A refill time more than 18 hours ahead is pulled in to now + 18h. This catches a
			// clock that was set back, and also a MaxValue left with a stock below full.
			NextObikiyoseStockFullDate = now.AddHours( ObikiyoseAddHour * ObikiyoseStockMax );
		}
	}

	/// <summary>
	/// 食材獲得のインターバル秒数取得
	/// </summary>
	/// <returns></returns>
	public int GetHakenGetItemCycleSecond( HakensakiDataList hdl )
	{
		// デバッグ時のみ行う処理
		if( DebugFlgChecker.IsDebugMode ){
			// 取得速度(デバッグ用)
			int retSec = DbgGetTansakuSec();
			// A debug interval of 1 or 30 seconds overrides the destination's interval; -1 from
			// DbgGetTansakuSec means no override.
			if( retSec >= 0 ){
				return retSec;
			}
		}

		if( hdl == null ){
			// -1 signals that there is no destination data; ParamSet returns before calling this
			// when its list is null.
			return -1;
		}
		// Hindo of the current destination is the number of seconds between pickups.
		int second = hdl.getData( this.HakensakiId ).Hindo;
		return second;
	}

// --------------------------------------------------
// 各データ個別操作処理

    // - - - - - - - - - - - - - - - - - - - - - - - 
    // 識別・判定用ユーザデータAPI
    // - - - - - - - - - - - - - - - - - - - - - - - 
	/// <summary>
	/// 冒険期間終了判定。
	/// </summary>
	/// <returns>真の場合冒険期間終了。</returns>
	public bool HakenEndCheck( DateTime now )
	{
		// Runs the state check under the shared lock, then records statistics only on the call
		// that actually ends the adventure.
		bool ret = false;
		// アクセスロック
		lock( GameDataInstance.instanceForLock ){
			ret = HakenEndCheck( this, now );
		}
		// 冒険時間終了記録
		if( ret ){
			// Haken24H is checked against total adventure seconds above 86400, one day, and the
			// same total is posted to the adventure-time leaderboard.
			AchievementCode.AchievementCheck( this, AchId.Haken24H, () => {
				return 86400 < HakenSeconds ? true : false;
			});
			BCUtility.PostLeaderboardTimeScore( LdbId.Hakenjikan, HakenSeconds );
		}
		// IsHakenEnd holds only this call's result: once the state is Kikan, a later call returns
		// false and clears the flag again.
		IsHakenEnd = ret;
		return ret;
	}
	/// <summary>
	/// 冒険期間をチェックする
	/// </summary>
	/// <param name="userData">ユーザデータ</param>
	/// <param name="now">現在時刻</param>
    public bool HakenEndCheck( UserData userData, DateTime now )
    {
		//冒険中でなければ即return
		if( HakenState != UserData.EnumHakenState.Haken ){
			// Only an adventure in the Haken state can end; the check reads this instance's
			// HakenState and HakenEnd.
			return false;
		}

		// The test is strict: at exactly HakenEnd the adventure is still running.
		if( HakenEnd < now ){
			//タイマーストップし、マップ到着状態フラグ変更
			HakenState = UserData.EnumHakenState.Kikan;
			return true;
		}

		return false;
    }

	//巻き戻り判定
	public void MakimodoriCheck( )
	{
	}

    // - - - - - - - - - - - - - - - - - - - - - - - 
    // ゲームパラメータを変更する
    // - - - - - - - - - - - - - - - - - - - - - - - 

	/// <summary>
	/// 各種内部状態パラメータのプロセス
	/// </summary>
	public void ParamSet( bool isPauseCall )
	{
		// Catches up on time passed since the last save. It repairs the pull-stock timing first,
		// then applies the pickup cycles that fell due while the game was not running.
		DateTime now = System.DateTime.UtcNow;

		UnityEngine.Debug.Log( "150511_PrevSaveTime = " + PrevSaveTime );
		UnityEngine.Debug.Log( "150511_now = " + now );

		// A last save time in the future means the clock went back; the pull stock is refilled to
		// full and its refill clock is stopped.
		if( PrevSaveTime > now ){
			PrevObikiyoseDate = now;
			ObikiyoseStockNum = ObikiyoseStockMax;
			NextObikiyoseStockFullDate = System.DateTime.MaxValue;
		}

		if( NextObikiyoseStockFullDate != System.DateTime.MaxValue ){
			// TimeSpan.Hours is only the hour component (0 to 23), so this resets the refill to
			// now + 6h when that component is 7 or more. For example, a refill 10 hours ahead
			// becomes 6 hours ahead.
			if( ( NextObikiyoseStockFullDate - now ).Hours > ObikiyoseAddHour ){
				UnityEngine.Debug.Log( "141219_reset_6H ( NextObikiyoseStockFullDate - now ).Hours = " + ( NextObikiyoseStockFullDate - now ).Hours );
				NextObikiyoseStockFullDate = now.AddHours( ObikiyoseAddHour );
			}
		}

		UnityEngine.Debug.Log( "141219_ParamSet_01" );

		UnityEngine.Debug.Log( "141212_ParamSet_01" );

		//冒険中でなければ処理する必要がないのでスルー
		if( HakenState == EnumHakenState.Taiki ){
			// An idle state has no adventure cycles to apply, so only the stock repair above runs.
			return;
		}

		UnityEngine.Debug.Log( "141212_ParamSet_02" );

		UserData ud = AppHelper.GetUserData();
		// The destination list comes from the SystemScene found in Awake; a null list ends the
		// call without applying any cycles.
		HakensakiDataList hdl = systemScene.HakensakiDataListProp;
		
		//プラチナブラウン問題で、シーンスタックが詰まると突破したHakensakiDataListがなくなるため
		if( hdl == null ){
			return;
		}

		UnityEngine.Debug.Log( "141212_ParamSet_03" );

		//PrevSaveTimeより後のときサイクル分を取得する
		if( ud.PrevSaveTime < now ){

			UnityEngine.Debug.Log( "141212_ParamSet_04" );
			if( isPauseCall ){
				UnityEngine.Debug.Log( "141212_ParamSet_05" );
			}else{
				UnityEngine.Debug.Log( "141212_ParamSet_06" );
			}

			// Debug pickup-all replays the adventure as if now were HakenEnd, collecting every
			// remaining cycle, and is consumed after one use.
			if( DebugFlgChecker.IsDebugMode ){
				UnityEngine.Debug.Log( "141212_ParamSet_07" );
				if( DebugPickupAll == true ){
					UnityEngine.Debug.Log( "141212_ParamSet_08" );
					now = HakenEnd;
					DebugPickupAll = false;
				}
			}
			
			
			// cycleCount is the total number of cycles since HakenStart minus PastHirouCount.
			// Example: with an interval of 900 s, now 3600 s after the start and PastHirouCount 1,
			// 3600 / 900 = 4, so 3 cycles are applied.
			int cycleCount = 0;
			
			UnityEngine.Debug.Log( "141212_ParamSet_09" );

			//冒険中の場合
			if( HakenState == UserData.EnumHakenState.Haken ){
				UnityEngine.Debug.Log( "141212_ParamSet_10" );
				//現在時刻is冒険終了時刻前
				if( now < HakenEnd ){
					UnityEngine.Debug.Log( "141212_ParamSet_11" );
					// Before the end time, cycles are counted up to now; after it, and in Kikan,
					// counting stops at HakenEnd, so no pickups accrue past the end of the
					// adventure.
					int hosuu = ud.GetHakenGetItemCycleSecond( hdl );
					int hakenAllCycleCount = (int)( now - HakenStart ).TotalSeconds / hosuu;
					int pastCycleCount = PastHirouCount;
					cycleCount = hakenAllCycleCount - pastCycleCount;
				//冒険終了後の場合
				}else{
					UnityEngine.Debug.Log( "141212_ParamSet_12" );
					int hosuu = ud.GetHakenGetItemCycleSecond( hdl );
					int hakenAllCycleCount = (int)( HakenEnd - HakenStart ).TotalSeconds / hosuu;
					int pastCycleCount = PastHirouCount;
					cycleCount = hakenAllCycleCount - pastCycleCount;
				}
			}
			//冒険終了後の場合
			else{
				UnityEngine.Debug.Log( "141212_ParamSet_13" );
				int hosuu = ud.GetHakenGetItemCycleSecond( hdl );
				
				UnityEngine.Debug.Log( "141212_cycle = " + hosuu );
				
				UnityEngine.Debug.Log( "141212_HakenStart = " + HakenStart );
				UnityEngine.Debug.Log( "141212_HakenEnd = " + HakenEnd );
				
				int hakenAllCycleCount = (int)( HakenEnd - HakenStart ).TotalSeconds / hosuu;
				UnityEngine.Debug.Log( "141212_hakenAllCycleCount = " + hakenAllCycleCount );
				
				int pastCycleCount = PastHirouCount;
				UnityEngine.Debug.Log( "141212_pastCycleCount = " + pastCycleCount );
				
				cycleCount = hakenAllCycleCount - pastCycleCount;
			}

			UnityEngine.Debug.Log( "141212_ParamSet_14" );

			// サイクルカウント補正
			UnityEngine.Debug.Log( "141006_cycleCount_1 = " + cycleCount );
			// At most 610 cycles are applied per call. A negative difference, such as after the
			// clock moved back, applies none.
			if( cycleCount > 610 ){
				cycleCount = 610;
			}
			if( cycleCount < 0 ){
				cycleCount = 0;
			}

			UnityEngine.Debug.Log( "141212_ParamSet_15" );
			
			UnityEngine.Debug.Log( "141006_cycleCount_2 = " + cycleCount );
			
			
			//食材を手に入れたタイミングでアイコン進捗
			for( int i = 0; i < cycleCount; i++ ){
				// Each HirouCycle draws one item and raises PastHirouCount, so the next ParamSet
				// starts after these cycles; the false argument skips saving after each cycle.
				this.HirouCycle( hdl, false );
			}

			UnityEngine.Debug.Log( "141212_ParamSet_16" );

			UnityEngine.Debug.Log( "141212_pastCycleCountAfter = " + PastHirouCount );

		}else{
			UnityEngine.Debug.Log( "141212_ParamSet_17" );
		}
	}

    // - - - - - - - - - - - - - - - - - - - - - - - 
    // ロード＆セーブ
    // - - - - - - - - - - - - - - - - - - - - - - - 

	/// <summary>
	/// データ読み込み
	/// ファイル管理はGameDataInstanceのLoad関数
	/// </summary>
	public void LoadData( ByteStorage bs, bool isParamSet )
	{
		// The first int of the stream is the layout version; the rest is read by the loader for
		// that version.
		int ver = bs.LoadInt();

		load( ver, bs, isParamSet );
	}

	/// <summary>
	/// セーブデータのバージョンに合わせて読み込む
	/// </summary>
	private void load( int ver, ByteStorage bs, bool isParamSet )
	{
		// Recorded before dispatch so load(bs) can tell version 9 encyclopedia records apart.
		SaveDataVersion = ver;
		// The current version and version 9, which differs only in its encyclopedia records, use
		// load(bs). An unknown version is not read and falls back to fresh data. Every loader must
		// read fields in exactly the order its version was written.
		if( ver == version || ver == 9 ){
			load( bs, isParamSet );
		}else if( ver == 1 ){
			UnityEngine.Debug.Log( "SaveData version is 0x00000001" );
			load_0x00000001( bs, isParamSet );
		}else if( ver == 2 ){
			UnityEngine.Debug.Log( "SaveData version is 0x00000002" );
			load_0x00000002( bs, isParamSet );
		}else if( ver == 3 ){
			UnityEngine.Debug.Log( "SaveData version is 0x00000003" );
			load_0x00000003( bs, isParamSet );
		}else if( ver == 4 ){
			UnityEngine.Debug.Log( "SaveData version is 0x00000004" );
			load_0x00000004( bs, isParamSet );
		}else if( ver == 5 ){
			UnityEngine.Debug.Log( "SaveData version is 0x00000005" );
			load_0x00000005( bs, isParamSet );
		}else if( ver == 6 ){
			UnityEngine.Debug.Log( "SaveData version is 0x00000006" );
			load_0x00000006( bs, isParamSet );
		}else if( ver == 7 ){
			UnityEngine.Debug.Log( "SaveData version is 0x00000007" );
			load_0x00000007( bs, isParamSet );
		}else if( ver == 8 ){
			UnityEngine.Debug.Log( "SaveData version is 0x00000008" );
			load_0x00000008( bs, isParamSet );
		}else{
			InitData();
		}
	}

	public void ScanReizoukoScrollParam( int startId, float startPos, float move, int sortType, bool isShoujun )
	{
		// Stores the fridge list's scroll state so that screen can restore it later.
		ScrollParam.reizoukoScrollParam.StartId = startId;
		ScrollParam.reizoukoScrollParam.StartPos = startPos;
		ScrollParam.reizoukoScrollParam.Move = move;
		ScrollParam.reizoukoScrollParam.sortType = sortType;
		ScrollParam.reizoukoScrollParam.isShoujun = isShoujun;
	}

	public void ScanNamekoScrollParam( int startId, float startPos, float move, int sortType, bool isShoujun )
	{
		// Stores the owned-nameko list's scroll state in the same way.
		ScrollParam.namekoScrollParam.StartId = startId;
		ScrollParam.namekoScrollParam.StartPos = startPos;
		ScrollParam.namekoScrollParam.Move = move;
		ScrollParam.namekoScrollParam.sortType = sortType;
		ScrollParam.namekoScrollParam.isShoujun = isShoujun;
	}

	public void ScanNamekoZukanScrollParam( int startId, float startPos, float move, int sortType, bool isShoujun )
	{
		ScrollParam.namekoZukanScrollParam.StartId = startId;
		ScrollParam.namekoZukanScrollParam.StartPos = startPos;
		ScrollParam.namekoZukanScrollParam.Move = move;
	}

	public void ScanFoodZukanScrollParam( int startId, float startPos, float move, int sortType, bool isShoujun )
	{
		ScrollParam.foodZukanScrollParam.StartId = startId;
		ScrollParam.foodZukanScrollParam.StartPos = startPos;
		ScrollParam.foodZukanScrollParam.Move = move;
		ScrollParam.foodZukanScrollParam.sortType = sortType;
		ScrollParam.foodZukanScrollParam.isShoujun = isShoujun;
	}

	/// <summary>
	/// モグずかんスクロールバー位置記憶
	/// </summary>
	/// <param name="offset"></param>
	public void ScanMoguScrollParam( float offset )
	{
		ScrollParam.MoguZukanOffset = offset;
	}

	/// <summary>
	/// おもいでスクロールバー位置記憶
	/// </summary>
	/// <param name="offset"></param>
	public void ScanOmoideScrollParam( float offset )
	{
		ScrollParam.OmoideZukanOffset = offset;
	}

	public void RenjituCheck( DateTime date )
	{
		// Both sides use local time, matching SaveData, which stores PrevReijituCheckTime with
		// DateTime.Now.
		DateTime now = System.DateTime.Now;
		// day is the calendar day after date. If the last check was on day D: now on day D changes
		// nothing, now on D + 1 adds one to the streak, and now on D + 3, or on an earlier day
		// after a clock change, resets the streak to 1.
		DateTime day = date.Date.AddDays( 1.0 );

		//連日延長のチェック
		if( now.Date == date.Date ){
			//日付が同じならばとくには何もしない
		
		//日付が来ていたら連日カウントを増やす
		}else if( now.Date == day.Date ){
			AddRenjituPlayCount();
			UnityEngine.Debug.Log( "addRenjituCount" );
			UnityEngine.Debug.Log( "RenjituPlayCount = " + RenjituPlayCount );
		
		//時間が飛んでいたら連日カウントを1に戻す
		}else{
			ResetRenjituCount();		
		}

		//実績解除判定用
		AchievementCode.AchievementCheck( this, AchId.Renjitu2, () => RenjituPlayCount >= 2 );
		AchievementCode.AchievementCheck( this, AchId.Renjitu3, () => RenjituPlayCount >= 3 );
		AchievementCode.AchievementCheck( this, AchId.Renjitu4, () => RenjituPlayCount >= 4 );
		AchievementCode.AchievementCheck( this, AchId.Renjitu5, () => RenjituPlayCount >= 5 );
	}

	private void load( ByteStorage bs, bool isParamSet )
	{
		// Mirrors SaveData field by field. A field added or moved there has to be added or moved
		// here at the same point, and version raised so that older saves keep their own loader.
		PrevReijituCheckTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevReijituCheckTime = " + PrevReijituCheckTime );
		PrevSaveTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevSaveTime = " + PrevSaveTime );
		System.DateTime now = System.DateTime.UtcNow;
		// IsMakimodori is set when the last save time is later than now, which means the clock has
		// gone back since saving.
		if( now < PrevSaveTime ){
			IsMakimodori = true;
		}else{
			IsMakimodori = false;
		}
		PrevOmiseTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevOmiseTime = " + PrevOmiseTime );

		IsOpeningDone = bs.LoadBool();
		IsEndingDone = bs.LoadBool();
		ObikiyoseStockNum = bs.LoadInt();

		NextObikiyoseStockFullDate = System.DateTime.FromBinary( bs.LoadLong() );

		// 64 destination flags, then 512 ingredient counts, 512 food counts and six pot slots
		// follow. Each block has a fixed length, however many entries are in use.
		for( int i = 0; i < HakensakiOpenInfoMax; i++ ){
			HakensakiOpenInfo[ i ] = bs.LoadBool();
		}

		for(int i = 0; i < shokuzaiItemKindMax; i++){
			shokuzaiItem[ i ] = bs.LoadInt();
		}
	
		for(int i = 0; i < FoodKindMax; i++){
			ryouri[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < 6; i++){
			nabe.nakami[ i ] = bs.LoadInt();
		}

		// 6400 encyclopedia records, 64 rows of 100. zukanRecordKind maps each record to a kind,
		// so kinds 0 to 2303 appear twice; the second copy, written from the same kind, is read
		// last.
		for(int i = 0; i < EggNumMax; i++){
			for(int j = 0; j < EggMoguNumMax; j++){
				// Version 9 wrote kind i into every record of row i.
				int k = ( SaveDataVersion == 9 ) ? i : zukanRecordKind( i, j );
				NamekoZukanList[ k ].State = (NamekoZukanData.OpenState)bs.LoadInt();
				NamekoZukanList[ k ].OpenLevel = bs.LoadInt();
				NamekoZukanList[ k ].isDispedShousai = bs.LoadBool();
			}
		}
		// moguUpdateVersion sits between the nameko encyclopedia and the food encyclopedia.
		moguUpdateVersion = bs.LoadInt();

		for(int i = 0; i < FoodKindMax; i++){
			foodZukanList[ i ].State = (FoodZukanData.OpenState)bs.LoadInt();
			foodZukanList[ i ].IsCooked = bs.LoadBool();
			foodZukanList[ i ].IsCheckedRecipe = bs.LoadBool();
			foodZukanList[ i ].IsDispedShousai = bs.LoadBool();
		}

		// 1000 memory states come next, then the three config values and 127 achievement flags.
		for( int i = 0; i < memoryNumMax; i++ ){
			memorySaveDataList[ i ].State = (MemorySaveData.MemoryState)bs.LoadInt();
		}

		configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
		configData.BgmVol = bs.LoadInt();
		configData.SeVol = bs.LoadInt();

		for( int i = 0; i < 127; i++ ){
			achievementData.SetAchievementSaveDataIsClear(
					i,
					bs.LoadBool()
					);
		}
		
		// 26 statistic counters in fixed order, the same order SaveData writes them.
		hirottaShokuzai = bs.LoadInt();
		ryouriAgetaCount = bs.LoadInt();
		drinkAgetaCount = bs.LoadInt();
		recipeRyouriAgetaCount = bs.LoadInt();
		recipeDrinkAgetaCount = bs.LoadInt();
		recipeExFoodAgetaCount = bs.LoadInt();
		kamauCount = bs.LoadInt();
		stuffItemGetCount = bs.LoadInt();
		hakenCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount = bs.LoadInt();
		baikyakuExFoodCount = bs.LoadInt();
		kounyuuCount = bs.LoadInt();
		urikireCount = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount = bs.LoadInt();
		natuRyouriCount = bs.LoadInt();
		akiRyouriCount = bs.LoadInt();
		huyuRyouriCount = bs.LoadInt();
		obachanTapCount = bs.LoadInt();
		// The streak count read here is adjusted by RenjituCheck at the end of the load.
		renjituPlayCount = bs.LoadInt();
		omoideCount = bs.LoadInt();
		
		CurrentHoketuMax = bs.LoadInt();

		// Eight drink kinds and six param kinds are mapped by casting the loop index to the enum,
		// so the saved slots depend on the order of those enum values.
		for( int i = 0; i < 8; i++ ){
			drinkCountData.SetDrinkCount( (DrinkCount.DrinkKind)i, bs.LoadInt() );
		}

		for( int i = 0; i < 6; i++ ){
			paramCountData.SetParamCount( (ParamCount.ParamKind)i, bs.LoadInt() );
		}

		hakenSeconds = bs.LoadInt();

		// Map counters are stored for map 0 only: MokutekichiNumMax of them.
		for( int i = 0; i < 1; i++ ){
			for( int j = 0; j < MokutekichiNumMax; j++ ){
				MapHakenCountData.SetMapHakenCountSaveData(
						i,
						j,
						bs.LoadInt()
					);
			}
		}

		// Each of the 512 quests stores two flags and then 20 phase records of five values, each
		// starting with State.
		for(int i = 0; i < QuestNumMax; i++){
			questSaveData[ i ].IsClear = bs.LoadBool();
			questSaveData[ i ].IsDispedEpilogue = bs.LoadBool();
			for( int j = 0; j < QuestPhaseNumMax; j++ ){
				questSaveData[ i ].Phase[ j ].State = (CQuestPhase.OpenState)bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsChecked = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].Value = bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsDispedInfo = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].IsPreOpen = bs.LoadBool();
			}
		}

		for( int i = 0; i < TutorialMaxNum; i++ ){
			TutorialSaveData[ i ] = bs.LoadBool();
		}

		// The used counts of the owned and temp lists come before the slots themselves; all slots
		// are read whatever these counts are.
		NamekoNum = bs.LoadInt();
		TempNamekoNum = bs.LoadInt();
		
		OmiseZokusei = (EnumParam)bs.LoadInt();
		
		IsFirstRecipeDone = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag = bs.LoadBool();
		NewRecipeLookFlag = bs.LoadBool();
		
		CurrentRecipe = bs.LoadInt();

		omiseEnterCount = bs.LoadInt();

		InterstitialWaitCount = bs.LoadInt();
		InterstitialWaitCountNum = bs.LoadInt();
		InterstitialMinMoguNum = bs.LoadInt();

		LastServerBackUp = System.DateTime.FromBinary( bs.LoadLong() );

		IsRestored		= bs.LoadBool();
		IsUseDLC        = bs.LoadBool();
		ServerId        = bs.LoadInt();

		// Adventure state and its UTC start and end times, used later by ParamSet and
		// HakenEndCheck.
		HakenState      = (EnumHakenState)bs.LoadInt();
		HakenEnd        = System.DateTime.FromBinary( bs.LoadLong() );
		HakenStart      = System.DateTime.FromBinary( bs.LoadLong() );
		PrevObikiyoseDate     = System.DateTime.FromBinary( bs.LoadLong() );
		HakensakiId     = bs.LoadInt();
		
		Debug.Log("140702_LoadData namekoList");
		// Every one of the 256 owned and 10 temp slots is read, used or not, and each Nameko reads
		// its own fields.
		for(int i = 0; i < namekoNumMaxSave; i++){
			nameko[i].LoadData( bs, this, isParamSet );
		}

		Debug.Log("140702_LoadData tempNamekoList");
		for(int i = 0; i < tempNamekoMax; i++){
			tempNameko[ i ].LoadData( bs, this, isParamSet );
		}

		IsHakenEnd = bs.LoadBool();

		PastHirouCount = bs.LoadInt();

		OshiraseVersionInt = bs.LoadInt();

		// Runs the day-streak update against the last check time just loaded, so loading on the
		// next calendar day extends the streak.
		RenjituCheck( PrevReijituCheckTime );
	}

// --------------------------------------------------
// アクセサ

    // - - - - - - - - - - - - - - - - - - - - - - - 
    // 設定保存測定用ユーザデータAPI
    // - - - - - - - - - - - - - - - - - - - - - - - 
	
	public static readonly int EggMoguNumMax				= 100;
	/// <summary>
	/// EggNumMax × EggMoguNumMax gives 6400 saved encyclopedia records, more than the 4096 kinds,
	/// so some kinds are written twice.
	/// </summary>
	public static readonly int EggNumMax					= 64;

	/// <summary>
	/// Size of NamekoZukanList; zukanRecordKind wraps record positions into this range.
	/// </summary>
	public static readonly int NamekoKindMax				= 4096;
	public static readonly int tempNamekoMax				= 10;
	/// <summary>
	/// Slots saved for owned nameko; namekoNumMax limits use to 100 of them.
	/// </summary>
	public static readonly int namekoNumMaxSave				= 256;
	/// <summary>
	/// Per-ingredient cap used by AddShokuzaiItem and GetIsCanCreateFood.
	/// </summary>
	public static readonly int shokuzaiItemMax				= 999;
	public static readonly int zokuseiItemMax				= 999;
	/// <summary>
	/// Per-food cap used by addFood, GetIsCanCreateFood and the debug fill methods.
	/// </summary>
	public static readonly int foodMax						= 999;

	
	/// <summary>
	/// Number of food entries saved, both as counts and as encyclopedia entries.
	/// </summary>
	public static readonly int FoodKindMax					= 512;
	public static readonly int seasonRyouriKindMax			= 256;
	public static readonly int recipeKindMax				= 512;
	/// <summary>
	/// Number of memory states saved.
	/// </summary>
	public static readonly int memoryNumMax					= 1000;
	public static readonly int drinkKindMax					= 64;
	public static readonly int exFoodKindMax				= 512;

	
	/// <summary>
	/// Number of ingredient counts saved and the valid id range for AddShokuzaiItem and
	/// UseShokuzaiItem.
	/// </summary>
	public static readonly int shokuzaiItemKindMax			= 512;
	public static readonly int zokuseiItemKindMax			= 16;
	
	public static readonly int nabeNakamiMax				= 99;
	
	public int CycleNowSeconds;

	public bool IsKoushin
	{
		get{
			return false;
		}
		set{
			isKoushin = value;
		}
	}
	
	//チュートリアルを終了したか
	public bool IsOpeningDone
	{
		get{
			return isOpeningDone;
		}
		set{
			isOpeningDone = value;
		}
	}

	//レシピが利用可能か
	public bool IsRecipeAvailable
	{
		get;
		set;
	}

	//おみせ入室チュートリアルを通ったか
	public bool IsFirstOmiseEnterDone
	{
		get;
		set;
	}

	//うる表示チェック済フラグ
	public bool IsCheckedFirstUruMark
	{
		get;
		set;
	}

	//レシピ表示チェック済フラグ
	public bool IsCheckedFirstRecipeMark
	{
		get;
		set;
	}

	public int CurrentRecipe
	{
		get;
		set;
	}

	public int MoguUpdateVersion
	{
		get{
			return moguUpdateVersion;
		}
	}

	public int HirottaShokuzai
	{
		get{
			return hirottaShokuzai;
		}
	}

	public int RyouriAgetaCount
	{
		get{
			return ryouriAgetaCount;
		}
	}

	public int DrinkAgetaCount
	{
		get{
			return drinkAgetaCount;
		}
	}

	public int RecipeRyouriAgetaCount
	{
		get{
			return recipeRyouriAgetaCount;
		}
	}

	public int RecipeDrinkAgetaCount
	{
		get{
			return recipeDrinkAgetaCount;
		}
	}

	public int RecipeExFoodAgetaCount
	{
		get{
			return recipeExFoodAgetaCount;
		}
	}

	public int KamauCount
	{
		get{
			return kamauCount;
		}
	}

	public int StuffItemGetCount
	{
		get{
			return stuffItemGetCount;
		}
	}

	public int HakenCount
	{
		get{
			return hakenCount;
		}
	}

	public int TamagoCount
	{
		get{
			return tamagoCount;
		}
	}

	public int BaikyakuTuujouShokuzaiCount
	{
		get{
			return baikyakuTuujouShokuzaiCount;
		}
	}

	public int BaikyakuZokuseiShokuzaiCount
	{
		get{
			return baikyakuZokuseiShokuzaiCount;
		}
	}

	public int BaikyakuDrinkCount
	{
		get{
			return baikyakuDrinkCount;
		}
	}

	public int BaikyakuExFoodCount
	{
		get{
			return baikyakuExFoodCount;
		}
	}

	public int KounyuuCount
	{
		get{
			return kounyuuCount;
		}
	}

	public int UrikireCount
	{
		get{
			return urikireCount;
		}
	}

	public int RecipeDrinkSakuseiCount
	{
		get{
			return recipeDrinkSakuseiCount;
		}
	}

	public int RecipeExFoodSakuseiCount
	{
		get{
			return recipeExFoodSakuseiCount;
		}
	}

	public int RecipeRyouriSakuseiCount
	{
		get{
			return recipeRyouriSakuseiCount;
		}
	}

	public int HaruRyouriCount
	{
		get{
			return haruRyouriCount;
		}
	}

	public int NatuRyouriCount
	{
		get{
			return natuRyouriCount;
		}
	}

	public int AkiRyouriCount
	{
		get{
			return akiRyouriCount;
		}
	}

	public int HuyuRyouriCount
	{
		get{
			return huyuRyouriCount;
		}
	}

	public int ObachanTapCount
	{
		get{
			return obachanTapCount;
		}
	}

	public int RenjituPlayCount
	{
		get{
			return renjituPlayCount;
		}
	}

	public int OmoideCount
	{
		get{
			return omoideCount;
		}
	}

	public DrinkCount DrinkCountData
	{
		get{
			return drinkCountData;
		}
	}
	
	public ParamCount ParamCountData
	{
		get{
			return paramCountData;
		}
	}
	
	public int HakenSeconds
	{
		get{
			return hakenSeconds;
		}
	}

	public MapHakenCount MapHakenCountData
	{
		get{
			return mapHakenCountData;
		}
	}

	/// <summary>
	/// Each Add method takes the shared lock and stops counting at int.MaxValue instead of wrapping
	/// to a negative value.
	/// </summary>
	public void AddRyouriAgetaCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > ryouriAgetaCount ){
				ryouriAgetaCount++;
			}
		}
	}

	public void AddDrinkAgetaCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > drinkAgetaCount ){
				drinkAgetaCount++;
			}
		}
	}

	public void AddRecipeRyouriAgetaCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > recipeRyouriAgetaCount ){
				recipeRyouriAgetaCount++;
			}
		}
	}

	public void AddRecipeDrinkAgetaCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > recipeDrinkAgetaCount ){
				recipeDrinkAgetaCount++;
			}
		}
	}

	public void AddRecipeExFoodAgetaCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > recipeExFoodAgetaCount ){
				recipeExFoodAgetaCount++;
			}
		}
	}

	public void AddKamauCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > kamauCount ){
				kamauCount++;
			}
		}
	}

	public void AddStuffItemGetCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > stuffItemGetCount ){
				stuffItemGetCount++;
			}
		}
	}

	public void AddHakenCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > hakenCount ){
				hakenCount++;
			}
		}
	}
	
	public void AddTamagoCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > tamagoCount ){
				tamagoCount++;
			}
		}
	}
	
	/// <summary>
	/// Adds a batch of items; a total that reaches int.MaxValue is pinned there.
	/// </summary>
	public void AddHirottaShokuzai( int sellNum )
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > hirottaShokuzai + sellNum ){
				hirottaShokuzai = hirottaShokuzai + sellNum;
			}else{
				hirottaShokuzai = int.MaxValue;
			}
		}
	}
	
	public void AddBaikyakuTuujouShokuzaiCount( int sellNum )
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > baikyakuTuujouShokuzaiCount + sellNum ){
				baikyakuTuujouShokuzaiCount = baikyakuTuujouShokuzaiCount + sellNum;
			}else{
				baikyakuTuujouShokuzaiCount = int.MaxValue;
			}
		}
	}
	
	public void AddBaikyakuZokuseiShokuzaiCount( int sellNum )
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > baikyakuZokuseiShokuzaiCount + sellNum ){
				baikyakuZokuseiShokuzaiCount = baikyakuZokuseiShokuzaiCount + sellNum;
			}else{
				baikyakuZokuseiShokuzaiCount = int.MaxValue;
			}
		}
	}
	
	public void AddBaikyakuDrinkCount( int sellNum )
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > baikyakuDrinkCount + sellNum ){
				baikyakuDrinkCount = baikyakuDrinkCount + sellNum;
			}else{
				baikyakuDrinkCount = int.MaxValue;
			}
		}
	}
	
	public void AddBaikyakuExFoodCount( int sellNum )
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > baikyakuExFoodCount + sellNum ){
				baikyakuExFoodCount = baikyakuExFoodCount + sellNum;
			}else{
				baikyakuExFoodCount = int.MaxValue;
			}
		}
	}
	
	public void AddKounyuuCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > kounyuuCount ){
				kounyuuCount++;
			}
		}
	}
	
	public void AddUrikireCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > urikireCount ){
				urikireCount++;
			}
		}
	}
	
	public void AddRecipeRyouriSakuseiCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > recipeRyouriSakuseiCount ){
				recipeRyouriSakuseiCount++;
			}
		}
	}
	
	public void AddRecipeDrinkSakuseiCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > recipeDrinkSakuseiCount ){
				recipeDrinkSakuseiCount++;
			}
		}
	}
	
	public void AddRecipeExFoodSakuseiCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > recipeExFoodSakuseiCount ){
				recipeExFoodSakuseiCount++;
			}
		}
	}
	
	public void AddHaruRyouriCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > haruRyouriCount ){
				haruRyouriCount++;
			}
		}
	}
	
	public void AddNatuRyouriCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > natuRyouriCount ){
				natuRyouriCount++;
			}
		}
	}
	
	public void AddAkiRyouriCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > akiRyouriCount ){
				akiRyouriCount++;
			}
		}
	}
	
	public void AddHuyuRyouriCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > huyuRyouriCount ){
				huyuRyouriCount++;
			}
		}
	}
	
	public void AddObachanTapCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > obachanTapCount ){
				obachanTapCount++;
			}
		}
	}
	
	public void AddRenjituPlayCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > renjituPlayCount ){
				renjituPlayCount++;
			}
		}
	}
	
	/// <summary>
	/// Used by RenjituCheck when a day was skipped; 1 counts the current day.
	/// </summary>
	public void ResetRenjituCount()
	{
		lock( GameDataInstance.instanceForLock ){
			renjituPlayCount = 1;
		}
	}
	
	public void AddOmoideCount()
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > omoideCount ){
				omoideCount++;
			}
		}
	}
	
	public void AddDrinkCount( DrinkCount.DrinkKind kind )
	{
		lock( GameDataInstance.instanceForLock ){
			drinkCountData.AddDrinkCount(kind);
		}
	}
	
	public void AddParamCount( ParamCount.ParamKind kind, int n )
	{
		lock( GameDataInstance.instanceForLock ){
			paramCountData.AddParamCount( kind, n );
		}
	}
	
	public void AddHakenSeconds( int sec )
	{
		lock( GameDataInstance.instanceForLock ){
			if( int.MaxValue > hakenSeconds + sec ){
				hakenSeconds = hakenSeconds + sec;
			}else{
				hakenSeconds = int.MaxValue;
			}
		}
	}

	/// <summary>
	/// Number of live owned slots. Slots 0 to NamekoNum − 1 of the owned list are in use, and
	/// AppearNameko fills the next one.
	/// </summary>
	public int NamekoNum
	{
		get;
		set;
	}

	/// <summary>
	/// Number of live temp slots, raised by AppearNamekoTemp and reset to 0 by AddObikiyoseNameko.
	/// </summary>
	public int TempNamekoNum
	{
		get;
		set;
	}

	/// <summary>
	/// UTC time of the last SaveData, used to detect a clock rollback on load and in ParamSet.
	/// </summary>
	public DateTime PrevSaveTime
	{
		get;
		set;
	}

	/// <summary>
	/// Local time of the last SaveData, the reference day for RenjituCheck.
	/// </summary>
	public DateTime PrevReijituCheckTime
	{
		get;
		set;
	}

	public DateTime PrevOmiseTime
	{
		get;
		set;
	}

	public EnumParam OmiseZokusei
	{
		get;
		set;
	}

	public bool IsFirstRecipeDone
	{
		get;
		set;
	}

	public bool IsFirstRecipeOshiraseDone
	{
		get;
		set;
	}

	public bool NewRecipeFlag
	{
		get;
		set;
	}

	public bool NewRecipeLookFlag
	{
		get;
		set;
	}

	/// <summary>
	/// The live array is returned, not a copy, so writes through it skip addFood's clamping and
	/// lock.
	/// </summary>
	public int[] Ryouri
	{
		get{
			return ryouri;
		}
	}

	public Nabe NabeProp
	{
		get{
			return nabe;
		}
	}
	
	public int[] ShokuzaiItem
	{
		get{
			return shokuzaiItem;
		}
	}
	
	public CQuest[] QuestSaveDataProp
	{
		get{
			return questSaveData;
		}
	}
	
	/// <summary>
	/// A replacement array must hold FoodKindMax entries, since load and save index all of them;
	/// the same holds for the memory array below.
	/// </summary>
	public FoodZukanData[] FoodZukanListProp
	{
		get{
			return foodZukanList;
		}
		set{
			foodZukanList = value;
		}
	}
	
	public MemorySaveData[] MemorySaveDataList
	{
		get{
			return memorySaveDataList;
		}
		set{
			memorySaveDataList = value;
		}
	}
	
	public ConfigSaveData ConfigSaveDataProp
	{
		get{
			return configData;
		}
		set{
			configData = value;
		}
	}

	public AchievementSaveData AchievementSaveDataProp
	{
		get{
			return achievementData;
		}
		set{
			achievementData = value;
		}
	}
	
    // - - - - - - - - - - - - - - - - - - - - - - - 
    // 各データ個別操作処理
    // - - - - - - - - - - - - - - - - - - - - - - - 

//	セーブデータのモグサイズ
	public int namekoNumMax{
		// Gives min(NamekoMaxDef, namekoNumMaxSave), so 100 of the 256 saved slots are usable.
		get{
			int ret = NamekoMaxDef;

			if( ret > namekoNumMaxSave ){
				ret = namekoNumMaxSave;
			}
			return ret;
		}
	}

	public void AddOmiseEnterCount()
	{
		omiseEnterCount++;
		if( omiseEnterCount > IntMax ){
			omiseEnterCount = IntMax;
		}
	}

	public int GetOmiseEnterCount()
	{
		return omiseEnterCount;
	}


    /// <summary>
    /// 当該インスタンスにおけるデータを仮初期化する
    /// </summary>
    public void Awake()
	{
		// Allocates every array and list that the loaders, InitData and SaveData index into, so it
		// has to run before any of them.
		OmiseZokusei	= UserData.EnumParam.None;
		IsFirstRecipeDone = false;
		IsFirstRecipeOshiraseDone = false;
		NewRecipeFlag = false;
		NewRecipeLookFlag = false;
		nameko = new List<Nameko>();
		tempNameko = new List<Nameko>();
		// The SystemScene object must exist in the scene. Its data lists back the destination,
		// level, ingredient and quest lookups throughout this class.
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

		shokuzaiItem = new int[ shokuzaiItemKindMax ];
		ryouri = new int[ FoodKindMax ];
		questSaveData = new CQuest[ QuestNumMax ];
		// NamekoZukanList was sized by its field initializer; only its elements are created here.
		for( int i = 0; i < NamekoKindMax; i++ ){
			NamekoZukanList[ i ] = new NamekoZukanData();
		}
		foodZukanList = new FoodZukanData[ FoodKindMax ];
		memorySaveDataList = new MemorySaveData[ memoryNumMax ];
		configData = new ConfigSaveData();
		achievementData = new AchievementSaveData();

		for( int i = 0; i < FoodKindMax; i++ ){
			foodZukanList[ i ] = new FoodZukanData();
		}

		for( int i = 0; i < memoryNumMax; i++ ){
			memorySaveDataList[ i ] = new MemorySaveData();
		}

		for(int i = 0; i < QuestNumMax; i++){
			questSaveData[ i ] = new CQuest();
			for( int j = 0; j < QuestPhaseNumMax; j++ ){
				questSaveData[ i ].Phase[ j ] = new CQuestPhase();
			}
		}
		nabe = new Nabe();

		for(int i = 0; i < shokuzaiItemKindMax; i++){
			shokuzaiItem[ i ] = 0;
		}
		
		// Creates all 256 owned slots numbered 0 to 255; HakenState is set to Taiki on each pass
		// of the loop.
		for(int i = 0; i < namekoNumMaxSave; i++){
			Nameko nameko = new Nameko();
			nameko.InitData();

			nameko.No = i;
			nameko.LocalNo = 0;
			HakenState = UserData.EnumHakenState.Taiki;
			this.nameko.Add( nameko );
		}

		// The temp list starts with tempNamekoMax fresh slots.
		tempNamekoListReset();

		CurrentRecipe = -1;

		for(int i = 0; i < AppAudioMasterComponent.ambNum; i++){
			DbgAmb[ i ] = 1.0F;
		}
		for(int i = 0; i < AppAudioMasterComponent.bgmNum; i++){
			DbgBgm[ i ] = 1.0F;
		}
		for(int i = 0; i < AppAudioMasterComponent.jngNum; i++){
			DbgJng[ i ] = 1.0F;
		}
		for(int i = 0; i < AppAudioMasterComponent.seNum; i++){
			DbgSe[ i ] = 1.0F;
		}

		Debug.Log("UserData:setup() endsave.");
	}

	private void tempNamekoListReset()
	{
		// Appends tempNamekoMax fresh slots numbered from 0. Callers start from an empty list, as
		// Awake does and as AddObikiyoseNameko does after Clear, so the length stays 10.
		for(int i = 0; i < tempNamekoMax; i++){
			Nameko nameko = new Nameko();
			nameko.InitData();
			
			nameko.No = i;
			nameko.LocalNo = 0;

			tempNameko.Add( nameko );
		}
	}
	
	public void InitMoguData()
	{
	}

    /// <summary>
    /// 当該インスタンスにおけるデータ初期化
    /// </summary>
    public void InitData()
	{
		//引き寄せ最大用
		ObikiyoseStockNum = ObikiyoseStockMax;
		// A fresh game starts with a full stock and no refill pending. Fields not set here keep
		// the values Awake gave them, so InitData relies on Awake having run.
		NextObikiyoseStockFullDate = System.DateTime.MaxValue;

		//冒険状態初期化
		HakenState = EnumHakenState.Taiki;
		HakenStart = System.DateTime.UtcNow;

		//その他を初期化しておく
		PrevObikiyoseDate = System.DateTime.Now.AddDays( -2 );
		// Three owned slots count as live from the start.
		NamekoNum = 3;

		IsOpeningDone = false;
		IsRecipeAvailable = false;
		IsFirstOmiseEnterDone = false;
		IsCheckedFirstUruMark = false;
		IsCheckedFirstRecipeMark = false;

		// Encyclopedia kind 0 and food 0 start in the New state.
		NamekoZukanList[0].State = NamekoZukanData.OpenState.New;
		NamekoZukanList[0].OpenLevel = 1;

		// Food 0 starts with QuestPhaseNumMax portions (20) and ingredient 3 with
		// MokutekichiNumMax (10); here the constants serve only as numbers.
		ryouri[ 0 ] = QuestPhaseNumMax;

		foodZukanList[ 0 ].State = FoodZukanData.OpenState.New;

		shokuzaiItem[3] = MokutekichiNumMax;

		// Only destination 0 starts open.
		for( int i = 0; i < HakensakiOpenInfoMax; i++ ){
			HakensakiOpenInfo[ i ] = false;
		}
		
		HakensakiOpenInfo[ 0 ] = true;
	}//InitData

	/// <summary>
	/// The encyclopedia kind that save record (i, j) holds: i + j * EggNumMax. The records past the
	/// last kind hold the first kinds again.
	/// </summary>
	private static int zukanRecordKind( int i, int j )
	{
		// Example: record (5, 70) gives 5 + 4480 = 4485, which wraps to kind 389; record (5, 6)
		// gives 389 too, so both records hold the same kind.
		return ( i + j * EggNumMax ) % NamekoKindMax;
	}

	/// <summary>
	/// データ書き込み
	/// ファイル管理はGameDataInstanceで行う
	/// </summary>
	public void SaveData( ByteStorage bs )
	{
		prevSaveTimeForParamSet = PrevSaveTime;
		// The streak reference is stored in local time and the save time in UTC; on load, each is
		// compared with the same kind of clock.
		PrevReijituCheckTime = System.DateTime.Now;
		PrevSaveTime = System.DateTime.UtcNow;
		UnityEngine.Debug.Log( "150511_PrevSaveTime_Set : " + PrevSaveTime );

		// The version int must come first, because LoadData reads it to choose a loader.
		bs.Store( version );
		bs.Store( PrevReijituCheckTime.ToBinary() );
		bs.Store( PrevSaveTime.ToBinary() );
		bs.Store( PrevOmiseTime.ToBinary() );

		bs.Store( IsOpeningDone );
		bs.Store( IsEndingDone );
		bs.Store( ObikiyoseStockNum );

		bs.Store( NextObikiyoseStockFullDate.ToBinary() );

		for( int i = 0; i < HakensakiOpenInfoMax; i++ ){
			bs.Store( HakensakiOpenInfo[ i ] );
		}

		for( int i = 0; i < shokuzaiItemKindMax; i++ ){
			bs.Store( shokuzaiItem[ i ] );
		}

		for( int i = 0; i < FoodKindMax; i++ ){
			bs.Store( ryouri[ i ] );
		}

		for( int i = 0; i < 6; i++ ){
			bs.Store( nabe.nakami[ i ] );
		}

		// Row i, column j holds kind (i + 64j) mod 4096. This covers every kind and repeats kinds
		// 0 to 2303.
		for( int i = 0; i < EggNumMax; i++ ){
			for( int j = 0; j < EggMoguNumMax; j++ ){
				int k = zukanRecordKind( i, j );
				bs.Store( (int)NamekoZukanList[ k ].State );
				bs.Store( NamekoZukanList[ k ].OpenLevel );
				bs.Store( NamekoZukanList[ k ].isDispedShousai );
			}
		}
		bs.Store( moguUpdateVersion );

		for( int i = 0; i < FoodKindMax; i++ ){
			bs.Store( (int)foodZukanList[ i ].State );
			bs.Store( foodZukanList[ i ].IsCooked );
			bs.Store( foodZukanList[ i ].IsCheckedRecipe );
			bs.Store( foodZukanList[ i ].IsDispedShousai );
		}

		for( int i = 0; i < memoryNumMax; i++ ){
			bs.Store( (int)memorySaveDataList[ i ].State );
		}

		bs.Store( (int)configData.Bgm );
		bs.Store( configData.BgmVol );
		bs.Store( configData.SeVol );

		for( int i = 0; i < 127; i++ ){
			bs.Store( achievementData.GetAchievementSaveDataIsClear( i ) );
		}

		bs.Store( hirottaShokuzai );
		bs.Store( ryouriAgetaCount );
		bs.Store( drinkAgetaCount );
		bs.Store( recipeRyouriAgetaCount );
		bs.Store( recipeDrinkAgetaCount );
		bs.Store( recipeExFoodAgetaCount );
		bs.Store( kamauCount );
		bs.Store( stuffItemGetCount );
		bs.Store( hakenCount );
		bs.Store( tamagoCount );
		bs.Store( baikyakuTuujouShokuzaiCount );
		bs.Store( baikyakuZokuseiShokuzaiCount );
		bs.Store( baikyakuDrinkCount );
		bs.Store( baikyakuExFoodCount );
		bs.Store( kounyuuCount );
		bs.Store( urikireCount );
		bs.Store( recipeRyouriSakuseiCount );
		bs.Store( recipeDrinkSakuseiCount );
		bs.Store( recipeExFoodSakuseiCount );
		bs.Store( haruRyouriCount );
		bs.Store( natuRyouriCount );
		bs.Store( akiRyouriCount );
		bs.Store( huyuRyouriCount );
		bs.Store( obachanTapCount );
		bs.Store( renjituPlayCount );
		bs.Store( omoideCount );

		bs.Store( CurrentHoketuMax );

		for( int i = 0; i < 8; i++ ){
			bs.Store( drinkCountData.GetDrinkCount( (DrinkCount.DrinkKind)i ) );
		}

		for( int i = 0; i < 6; i++ ){
			bs.Store( paramCountData.GetParamCount( (ParamCount.ParamKind)i ) );
		}

		bs.Store( hakenSeconds );

		for( int i = 0; i < 1; i++ ){
			for( int j = 0; j < MokutekichiNumMax; j++ ){
				bs.Store( MapHakenCountData.GetMapHakenCountSaveData( i, j ) );
			}
		}

		for( int i = 0; i < QuestNumMax; i++ ){
			bs.Store( questSaveData[ i ].IsClear );
			bs.Store( questSaveData[ i ].IsDispedEpilogue );
			for( int j = 0; j < QuestPhaseNumMax; j++ ){
				bs.Store( (int)questSaveData[ i ].Phase[ j ].State );
				bs.Store( questSaveData[ i ].Phase[ j ].IsChecked );
				bs.Store( questSaveData[ i ].Phase[ j ].Value );
				bs.Store( questSaveData[ i ].Phase[ j ].IsDispedInfo );
				bs.Store( questSaveData[ i ].Phase[ j ].IsPreOpen );
			}
		}

		for( int i = 0; i < TutorialMaxNum; i++ ){
			bs.Store( TutorialSaveData[ i ] );
		}

		bs.Store( NamekoNum );
		bs.Store( TempNamekoNum );

		bs.Store( (int)OmiseZokusei );

		bs.Store( IsFirstRecipeDone );
		bs.Store( IsFirstRecipeOshiraseDone );
		bs.Store( NewRecipeFlag );
		bs.Store( NewRecipeLookFlag );

		bs.Store( CurrentRecipe );

		bs.Store( omiseEnterCount );

		bs.Store( InterstitialWaitCount );
		bs.Store( InterstitialWaitCountNum );
		bs.Store( InterstitialMinMoguNum );

		bs.Store( LastServerBackUp.ToBinary() );

		bs.Store( IsRestored );
		bs.Store( IsUseDLC );
		bs.Store( ServerId );

		bs.Store( (int)HakenState );
		bs.Store( HakenEnd.ToBinary() );
		bs.Store( HakenStart.ToBinary() );
		bs.Store( PrevObikiyoseDate.ToBinary() );
		bs.Store( HakensakiId );

		// All slots are written, including unused ones, so the stream length does not depend on
		// NamekoNum or TempNamekoNum.
		for( int i = 0; i < namekoNumMaxSave; i++ ){
			nameko[ i ].SaveData( bs, this );
		}

		for( int i = 0; i < tempNamekoMax; i++ ){
			tempNameko[ i ].SaveData( bs, this );
		}

		bs.Store( IsHakenEnd );
		bs.Store( PastHirouCount );
		bs.Store( OshiraseVersionInt );
	}

	/// <summary>
	/// 料理を山分けするモグ数取得
	/// </summary>
	private int getYamawakeNamekoNum()
	{
		// Counts live First-team nameko below level 5; this is the share count passed to each
		// Nameko.FeedFood.
		int num = 0;
		for( int i = 0; i < NamekoNum; i++ ){
			if( nameko[ i ].Level < 5 && nameko[ i ].TeamNo == TeamManager.EnumTeamNo.First ){
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// おでかけ中のモグに料理を山分けして食べさせる
	/// </summary>
	public void FeedFood( FoodData f )
	{
		// With no live First-team nameko below level 5, nothing is fed.
		int yamawakeNum = getYamawakeNamekoNum();
		if( yamawakeNum <= 0 ){
			return;
		}

		for( int i = 0; i < NamekoNum; i++ ){
			if( nameko[ i ].TeamNo != TeamManager.EnumTeamNo.First ){
				continue;
			}
			// Every live First-team nameko is fed, including those at level 5 or above, and each
			// receives the share count computed above.
			nameko[ i ].FeedFood( f, this, yamawakeNum );
		}
	}

	private void load_0x00000008( ByteStorage bs, bool isParamSet )
	{
		// Version 8 layout: the same as the current one except for the encyclopedia records and
		// the nameko slots, which use LoadData_0x0000008.
		PrevReijituCheckTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevReijituCheckTime = " + PrevReijituCheckTime );
		PrevSaveTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevSaveTime = " + PrevSaveTime );
		System.DateTime now = System.DateTime.UtcNow;
		if( now < PrevSaveTime ){
			IsMakimodori = true;
		}else{
			IsMakimodori = false;
		}
		PrevOmiseTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevOmiseTime = " + PrevOmiseTime );

		IsOpeningDone = bs.LoadBool();
		IsEndingDone = bs.LoadBool();

		ObikiyoseStockNum = bs.LoadInt();

		NextObikiyoseStockFullDate = System.DateTime.FromBinary( bs.LoadLong() );

		for( int i = 0; i < HakensakiOpenInfoMax; i++ ){
			HakensakiOpenInfo[ i ] = bs.LoadBool();
		}

		for(int i = 0; i < shokuzaiItemKindMax; i++){
			shokuzaiItem[ i ] = bs.LoadInt();
		}
	
		for(int i = 0; i < FoodKindMax; i++){
			ryouri[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < 6; i++){
			nabe.nakami[ i ] = bs.LoadInt();
		}

		// Every record of row i is read into kind i, so kind i keeps the values of the row's last
		// record, and kinds 64 and up keep their existing values.
		for(int i = 0; i < EggNumMax; i++){
			for(int j = 0; j < EggMoguNumMax; j++){
				NamekoZukanList[ i ].State = (NamekoZukanData.OpenState)bs.LoadInt();
				NamekoZukanList[ i ].OpenLevel = bs.LoadInt();
				NamekoZukanList[ i ].isDispedShousai = bs.LoadBool();
			}
		}
		moguUpdateVersion = bs.LoadInt();

		for(int i = 0; i < FoodKindMax; i++){
			foodZukanList[ i ].State = (FoodZukanData.OpenState)bs.LoadInt();
			foodZukanList[ i ].IsCooked = bs.LoadBool();
			foodZukanList[ i ].IsCheckedRecipe = bs.LoadBool();
			foodZukanList[ i ].IsDispedShousai = bs.LoadBool();
		}

		for( int i = 0; i < memoryNumMax; i++ ){
			memorySaveDataList[ i ].State = (MemorySaveData.MemoryState)bs.LoadInt();
		}

		configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
		configData.BgmVol = bs.LoadInt();
		configData.SeVol = bs.LoadInt();

		for( int i = 0; i < 127; i++ ){
			achievementData.SetAchievementSaveDataIsClear(
					i,
					bs.LoadBool()
					);
		}

		hirottaShokuzai = bs.LoadInt();
		ryouriAgetaCount = bs.LoadInt();
		drinkAgetaCount = bs.LoadInt();
		recipeRyouriAgetaCount = bs.LoadInt();
		recipeDrinkAgetaCount = bs.LoadInt();
		recipeExFoodAgetaCount = bs.LoadInt();
		kamauCount = bs.LoadInt();
		stuffItemGetCount = bs.LoadInt();
		hakenCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount = bs.LoadInt();
		baikyakuExFoodCount = bs.LoadInt();
		kounyuuCount = bs.LoadInt();
		urikireCount = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount = bs.LoadInt();
		natuRyouriCount = bs.LoadInt();
		akiRyouriCount = bs.LoadInt();
		huyuRyouriCount = bs.LoadInt();
		obachanTapCount = bs.LoadInt();
		renjituPlayCount = bs.LoadInt();
		omoideCount = bs.LoadInt();
		
		CurrentHoketuMax = bs.LoadInt();

		for( int i = 0; i < 8; i++ ){
			drinkCountData.SetDrinkCount( (DrinkCount.DrinkKind)i, bs.LoadInt() );
		}

		for( int i = 0; i < 6; i++ ){
			paramCountData.SetParamCount( (ParamCount.ParamKind)i, bs.LoadInt() );
		}

		hakenSeconds = bs.LoadInt();

		for( int i = 0; i < 1; i++ ){
			for( int j = 0; j < MokutekichiNumMax; j++ ){
				MapHakenCountData.SetMapHakenCountSaveData(
						i,
						j,
						bs.LoadInt()
					);
			}
		}

		for(int i = 0; i < QuestNumMax; i++){
			questSaveData[ i ].IsClear = bs.LoadBool();
			questSaveData[ i ].IsDispedEpilogue = bs.LoadBool();
			for( int j = 0; j < QuestPhaseNumMax; j++ ){
				questSaveData[ i ].Phase[ j ].State = (CQuestPhase.OpenState)bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsChecked = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].Value = bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsDispedInfo = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].IsPreOpen = bs.LoadBool();
			}
		}

		for( int i = 0; i < TutorialMaxNum; i++ ){
			TutorialSaveData[ i ] = bs.LoadBool();
		}

		NamekoNum = bs.LoadInt();
		TempNamekoNum = bs.LoadInt();
		
		OmiseZokusei = (EnumParam)bs.LoadInt();
		
		IsFirstRecipeDone = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag = bs.LoadBool();
		NewRecipeLookFlag = bs.LoadBool();
		
		CurrentRecipe = bs.LoadInt();

		omiseEnterCount = bs.LoadInt();

		InterstitialWaitCount = bs.LoadInt();
		InterstitialWaitCountNum = bs.LoadInt();
		InterstitialMinMoguNum = bs.LoadInt();

		LastServerBackUp = System.DateTime.FromBinary( bs.LoadLong() );

		IsRestored		= bs.LoadBool();
		IsUseDLC        = bs.LoadBool();
		ServerId        = bs.LoadInt();

		HakenState      = (EnumHakenState)bs.LoadInt();
		HakenEnd        = System.DateTime.FromBinary( bs.LoadLong() );
		HakenStart      = System.DateTime.FromBinary( bs.LoadLong() );
		PrevObikiyoseDate     = System.DateTime.FromBinary( bs.LoadLong() );
		HakensakiId     = bs.LoadInt();
		
		Debug.Log("140702_LoadData namekoList");
		// Slots are read with the version 8 Nameko layout.
		for(int i = 0; i < namekoNumMaxSave; i++){
			nameko[i].LoadData_0x0000008( bs, this, isParamSet );
		}

		Debug.Log("140702_LoadData tempNamekoList");
		for(int i = 0; i < tempNamekoMax; i++){
			tempNameko[ i ].LoadData_0x0000008( bs, this, isParamSet );
		}

		IsHakenEnd = bs.LoadBool();

		PastHirouCount = bs.LoadInt();

		OshiraseVersionInt = bs.LoadInt();
		
		RenjituCheck( PrevReijituCheckTime );
	}//load_0x00000008

private void load_0x00000007( ByteStorage bs, bool isParamSet )
	{
		// Version 7 layout: version 8 without IsEndingDone after IsOpeningDone, so IsEndingDone
		// keeps its current value.
		PrevReijituCheckTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevReijituCheckTime = " + PrevReijituCheckTime );
		PrevSaveTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevSaveTime = " + PrevSaveTime );
		System.DateTime now = System.DateTime.UtcNow;
		if( now < PrevSaveTime ){
			IsMakimodori = true;
		}else{
			IsMakimodori = false;
		}
		PrevOmiseTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevOmiseTime = " + PrevOmiseTime );

		// This layout has no IsEndingDone between IsOpeningDone and the stock count.
		IsOpeningDone = bs.LoadBool();

		ObikiyoseStockNum = bs.LoadInt();

		NextObikiyoseStockFullDate = System.DateTime.FromBinary( bs.LoadLong() );

		for( int i = 0; i < HakensakiOpenInfoMax; i++ ){
			HakensakiOpenInfo[ i ] = bs.LoadBool();
		}

		for(int i = 0; i < shokuzaiItemKindMax; i++){
			shokuzaiItem[ i ] = bs.LoadInt();
		}
	
		for(int i = 0; i < FoodKindMax; i++){
			ryouri[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < 6; i++){
			nabe.nakami[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < EggNumMax; i++){
			for(int j = 0; j < EggMoguNumMax; j++){
				NamekoZukanList[ i ].State = (NamekoZukanData.OpenState)bs.LoadInt();
				NamekoZukanList[ i ].OpenLevel = bs.LoadInt();
				NamekoZukanList[ i ].isDispedShousai = bs.LoadBool();
			}
		}
		moguUpdateVersion = bs.LoadInt();

		for(int i = 0; i < FoodKindMax; i++){
			foodZukanList[ i ].State = (FoodZukanData.OpenState)bs.LoadInt();
			foodZukanList[ i ].IsCooked = bs.LoadBool();
			foodZukanList[ i ].IsCheckedRecipe = bs.LoadBool();
			foodZukanList[ i ].IsDispedShousai = bs.LoadBool();
		}

		for( int i = 0; i < memoryNumMax; i++ ){
			memorySaveDataList[ i ].State = (MemorySaveData.MemoryState)bs.LoadInt();
		}

		configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
		configData.BgmVol = bs.LoadInt();
		configData.SeVol = bs.LoadInt();

		for( int i = 0; i < 127; i++ ){
			achievementData.SetAchievementSaveDataIsClear(
					i,
					bs.LoadBool()
					);
		}

		hirottaShokuzai = bs.LoadInt();
		ryouriAgetaCount = bs.LoadInt();
		drinkAgetaCount = bs.LoadInt();
		recipeRyouriAgetaCount = bs.LoadInt();
		recipeDrinkAgetaCount = bs.LoadInt();
		recipeExFoodAgetaCount = bs.LoadInt();
		kamauCount = bs.LoadInt();
		stuffItemGetCount = bs.LoadInt();
		hakenCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount = bs.LoadInt();
		baikyakuExFoodCount = bs.LoadInt();
		kounyuuCount = bs.LoadInt();
		urikireCount = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount = bs.LoadInt();
		natuRyouriCount = bs.LoadInt();
		akiRyouriCount = bs.LoadInt();
		huyuRyouriCount = bs.LoadInt();
		obachanTapCount = bs.LoadInt();
		renjituPlayCount = bs.LoadInt();
		omoideCount = bs.LoadInt();
		
		CurrentHoketuMax = bs.LoadInt();

		for( int i = 0; i < 8; i++ ){
			drinkCountData.SetDrinkCount( (DrinkCount.DrinkKind)i, bs.LoadInt() );
		}

		for( int i = 0; i < 6; i++ ){
			paramCountData.SetParamCount( (ParamCount.ParamKind)i, bs.LoadInt() );
		}

		hakenSeconds = bs.LoadInt();

		for( int i = 0; i < 1; i++ ){
			for( int j = 0; j < MokutekichiNumMax; j++ ){
				MapHakenCountData.SetMapHakenCountSaveData(
						i,
						j,
						bs.LoadInt()
					);
			}
		}

		for(int i = 0; i < QuestNumMax; i++){
			questSaveData[ i ].IsClear = bs.LoadBool();
			questSaveData[ i ].IsDispedEpilogue = bs.LoadBool();
			for( int j = 0; j < QuestPhaseNumMax; j++ ){
				questSaveData[ i ].Phase[ j ].State = (CQuestPhase.OpenState)bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsChecked = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].Value = bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsDispedInfo = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].IsPreOpen = bs.LoadBool();
			}
		}

		for( int i = 0; i < TutorialMaxNum; i++ ){
			TutorialSaveData[ i ] = bs.LoadBool();
		}

		NamekoNum = bs.LoadInt();
		TempNamekoNum = bs.LoadInt();
		
		OmiseZokusei = (EnumParam)bs.LoadInt();
		
		IsFirstRecipeDone = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag = bs.LoadBool();
		NewRecipeLookFlag = bs.LoadBool();
		
		CurrentRecipe = bs.LoadInt();

		omiseEnterCount = bs.LoadInt();

		InterstitialWaitCount = bs.LoadInt();
		InterstitialWaitCountNum = bs.LoadInt();
		InterstitialMinMoguNum = bs.LoadInt();

		LastServerBackUp = System.DateTime.FromBinary( bs.LoadLong() );

		IsRestored		= bs.LoadBool();
		IsUseDLC        = bs.LoadBool();
		ServerId        = bs.LoadInt();

		HakenState      = (EnumHakenState)bs.LoadInt();
		HakenEnd        = System.DateTime.FromBinary( bs.LoadLong() );
		HakenStart      = System.DateTime.FromBinary( bs.LoadLong() );
		PrevObikiyoseDate     = System.DateTime.FromBinary( bs.LoadLong() );
		HakensakiId     = bs.LoadInt();
		
		Debug.Log("140702_LoadData namekoList");
		for(int i = 0; i < namekoNumMaxSave; i++){
			// Version 7 slots use the same Nameko layout as version 8.
			nameko[i].LoadData_0x0000008( bs, this, isParamSet );
		}

		Debug.Log("140702_LoadData tempNamekoList");
		for(int i = 0; i < tempNamekoMax; i++){
			tempNameko[ i ].LoadData_0x0000008( bs, this, isParamSet );
		}

		IsHakenEnd = bs.LoadBool();

		PastHirouCount = bs.LoadInt();

		OshiraseVersionInt = bs.LoadInt();
		
		RenjituCheck( PrevReijituCheckTime );
	}//load_0x00000007
	
private void load_0x00000006( ByteStorage bs, bool isParamSet )
	{
		// Version 6 layout: version 7 without CurrentHoketuMax, with nameko slots read by
		// LoadData_0x0000006.
		PrevReijituCheckTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevReijituCheckTime = " + PrevReijituCheckTime );
		PrevSaveTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevSaveTime = " + PrevSaveTime );
		System.DateTime now = System.DateTime.UtcNow;
		if( now < PrevSaveTime ){
			IsMakimodori = true;
		}else{
			IsMakimodori = false;
		}
		PrevOmiseTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevOmiseTime = " + PrevOmiseTime );

		IsOpeningDone = bs.LoadBool();

		ObikiyoseStockNum = bs.LoadInt();

		NextObikiyoseStockFullDate = System.DateTime.FromBinary( bs.LoadLong() );

		for( int i = 0; i < HakensakiOpenInfoMax; i++ ){
			HakensakiOpenInfo[ i ] = bs.LoadBool();
		}

		for(int i = 0; i < shokuzaiItemKindMax; i++){
			shokuzaiItem[ i ] = bs.LoadInt();
		}
	
		for(int i = 0; i < FoodKindMax; i++){
			ryouri[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < 6; i++){
			nabe.nakami[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < EggNumMax; i++){
			for(int j = 0; j < EggMoguNumMax; j++){
				NamekoZukanList[ i ].State = (NamekoZukanData.OpenState)bs.LoadInt();
				NamekoZukanList[ i ].OpenLevel = bs.LoadInt();
				NamekoZukanList[ i ].isDispedShousai = bs.LoadBool();
			}
		}
		moguUpdateVersion = bs.LoadInt();

		for(int i = 0; i < FoodKindMax; i++){
			foodZukanList[ i ].State = (FoodZukanData.OpenState)bs.LoadInt();
			foodZukanList[ i ].IsCooked = bs.LoadBool();
			foodZukanList[ i ].IsCheckedRecipe = bs.LoadBool();
			foodZukanList[ i ].IsDispedShousai = bs.LoadBool();
		}

		for( int i = 0; i < memoryNumMax; i++ ){
			memorySaveDataList[ i ].State = (MemorySaveData.MemoryState)bs.LoadInt();
		}

		configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
		configData.BgmVol = bs.LoadInt();
		configData.SeVol = bs.LoadInt();

		for( int i = 0; i < 127; i++ ){
			achievementData.SetAchievementSaveDataIsClear(
					i,
					bs.LoadBool()
					);
		}

		hirottaShokuzai = bs.LoadInt();
		ryouriAgetaCount = bs.LoadInt();
		drinkAgetaCount = bs.LoadInt();
		recipeRyouriAgetaCount = bs.LoadInt();
		recipeDrinkAgetaCount = bs.LoadInt();
		recipeExFoodAgetaCount = bs.LoadInt();
		kamauCount = bs.LoadInt();
		stuffItemGetCount = bs.LoadInt();
		hakenCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount = bs.LoadInt();
		baikyakuExFoodCount = bs.LoadInt();
		kounyuuCount = bs.LoadInt();
		urikireCount = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount = bs.LoadInt();
		natuRyouriCount = bs.LoadInt();
		akiRyouriCount = bs.LoadInt();
		huyuRyouriCount = bs.LoadInt();
		obachanTapCount = bs.LoadInt();
		renjituPlayCount = bs.LoadInt();
		omoideCount = bs.LoadInt();
		
		// CurrentHoketuMax is absent between the counters and the drink counts.
		for( int i = 0; i < 8; i++ ){
			drinkCountData.SetDrinkCount( (DrinkCount.DrinkKind)i, bs.LoadInt() );
		}

		for( int i = 0; i < 6; i++ ){
			paramCountData.SetParamCount( (ParamCount.ParamKind)i, bs.LoadInt() );
		}

		hakenSeconds = bs.LoadInt();

		for( int i = 0; i < 1; i++ ){
			for( int j = 0; j < MokutekichiNumMax; j++ ){
				MapHakenCountData.SetMapHakenCountSaveData(
						i,
						j,
						bs.LoadInt()
					);
			}
		}

		for(int i = 0; i < QuestNumMax; i++){
			questSaveData[ i ].IsClear = bs.LoadBool();
			questSaveData[ i ].IsDispedEpilogue = bs.LoadBool();
			for( int j = 0; j < QuestPhaseNumMax; j++ ){
				questSaveData[ i ].Phase[ j ].State = (CQuestPhase.OpenState)bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsChecked = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].Value = bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsDispedInfo = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].IsPreOpen = bs.LoadBool();
			}
		}

		for( int i = 0; i < TutorialMaxNum; i++ ){
			TutorialSaveData[ i ] = bs.LoadBool();
		}

		NamekoNum = bs.LoadInt();
		TempNamekoNum = bs.LoadInt();

		OmiseZokusei = (EnumParam)bs.LoadInt();
		
		IsFirstRecipeDone = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag = bs.LoadBool();
		NewRecipeLookFlag = bs.LoadBool();
		
		CurrentRecipe = bs.LoadInt();

		omiseEnterCount = bs.LoadInt();

		InterstitialWaitCount = bs.LoadInt();
		InterstitialWaitCountNum = bs.LoadInt();
		InterstitialMinMoguNum = bs.LoadInt();

		LastServerBackUp = System.DateTime.FromBinary( bs.LoadLong() );

		IsRestored		= bs.LoadBool();
		IsUseDLC        = bs.LoadBool();
		ServerId        = bs.LoadInt();

		HakenState      = (EnumHakenState)bs.LoadInt();
		HakenEnd        = System.DateTime.FromBinary( bs.LoadLong() );
		HakenStart      = System.DateTime.FromBinary( bs.LoadLong() );
		PrevObikiyoseDate     = System.DateTime.FromBinary( bs.LoadLong() );
		HakensakiId     = bs.LoadInt();
		
		Debug.Log("140702_LoadData namekoList");
		for(int i = 0; i < namekoNumMaxSave; i++){
			nameko[i].LoadData_0x0000006( bs, this, isParamSet );
		}

		Debug.Log("140702_LoadData tempNamekoList");
		for(int i = 0; i < tempNamekoMax; i++){
			tempNameko[ i ].LoadData_0x0000006( bs, this, isParamSet );
		}

		IsHakenEnd = bs.LoadBool();

		PastHirouCount = bs.LoadInt();

		OshiraseVersionInt = bs.LoadInt();
		
		RenjituCheck( PrevReijituCheckTime );
	}//load_0x00000006
	
private void load_0x00000005( ByteStorage bs, bool isParamSet )
	{
		// Version 5 layout: version 6 without the trailing OshiraseVersionInt.
		PrevReijituCheckTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevReijituCheckTime = " + PrevReijituCheckTime );
		PrevSaveTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevSaveTime = " + PrevSaveTime );
		System.DateTime now = System.DateTime.UtcNow;
		if( now < PrevSaveTime ){
			IsMakimodori = true;
		}else{
			IsMakimodori = false;
		}
		PrevOmiseTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevOmiseTime = " + PrevOmiseTime );

		IsOpeningDone = bs.LoadBool();

		ObikiyoseStockNum = bs.LoadInt();

		NextObikiyoseStockFullDate = System.DateTime.FromBinary( bs.LoadLong() );

		for( int i = 0; i < HakensakiOpenInfoMax; i++ ){
			HakensakiOpenInfo[ i ] = bs.LoadBool();
		}

		for(int i = 0; i < shokuzaiItemKindMax; i++){
			shokuzaiItem[ i ] = bs.LoadInt();
		}
	
		for(int i = 0; i < FoodKindMax; i++){
			ryouri[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < 6; i++){
			nabe.nakami[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < EggNumMax; i++){
			for(int j = 0; j < EggMoguNumMax; j++){
				NamekoZukanList[ i ].State = (NamekoZukanData.OpenState)bs.LoadInt();
				NamekoZukanList[ i ].OpenLevel = bs.LoadInt();
				NamekoZukanList[ i ].isDispedShousai = bs.LoadBool();
			}
		}
		moguUpdateVersion = bs.LoadInt();

		for(int i = 0; i < FoodKindMax; i++){
			foodZukanList[ i ].State = (FoodZukanData.OpenState)bs.LoadInt();
			foodZukanList[ i ].IsCooked = bs.LoadBool();
			foodZukanList[ i ].IsCheckedRecipe = bs.LoadBool();
			foodZukanList[ i ].IsDispedShousai = bs.LoadBool();
		}

		for( int i = 0; i < memoryNumMax; i++ ){
			memorySaveDataList[ i ].State = (MemorySaveData.MemoryState)bs.LoadInt();
		}

		configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
		configData.BgmVol = bs.LoadInt();
		configData.SeVol = bs.LoadInt();

		for( int i = 0; i < 127; i++ ){
			achievementData.SetAchievementSaveDataIsClear(
					i,
					bs.LoadBool()
					);
		}

		hirottaShokuzai = bs.LoadInt();
		ryouriAgetaCount = bs.LoadInt();
		drinkAgetaCount = bs.LoadInt();
		recipeRyouriAgetaCount = bs.LoadInt();
		recipeDrinkAgetaCount = bs.LoadInt();
		recipeExFoodAgetaCount = bs.LoadInt();
		kamauCount = bs.LoadInt();
		stuffItemGetCount = bs.LoadInt();
		hakenCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount = bs.LoadInt();
		baikyakuExFoodCount = bs.LoadInt();
		kounyuuCount = bs.LoadInt();
		urikireCount = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount = bs.LoadInt();
		natuRyouriCount = bs.LoadInt();
		akiRyouriCount = bs.LoadInt();
		huyuRyouriCount = bs.LoadInt();
		obachanTapCount = bs.LoadInt();
		renjituPlayCount = bs.LoadInt();
		omoideCount = bs.LoadInt();
		
		for( int i = 0; i < 8; i++ ){
			drinkCountData.SetDrinkCount( (DrinkCount.DrinkKind)i, bs.LoadInt() );
		}

		for( int i = 0; i < 6; i++ ){
			paramCountData.SetParamCount( (ParamCount.ParamKind)i, bs.LoadInt() );
		}

		hakenSeconds = bs.LoadInt();

		for( int i = 0; i < 1; i++ ){
			for( int j = 0; j < MokutekichiNumMax; j++ ){
				MapHakenCountData.SetMapHakenCountSaveData(
						i,
						j,
						bs.LoadInt()
					);
			}
		}

		for(int i = 0; i < QuestNumMax; i++){
			questSaveData[ i ].IsClear = bs.LoadBool();
			questSaveData[ i ].IsDispedEpilogue = bs.LoadBool();
			for( int j = 0; j < QuestPhaseNumMax; j++ ){
				questSaveData[ i ].Phase[ j ].State = (CQuestPhase.OpenState)bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsChecked = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].Value = bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsDispedInfo = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].IsPreOpen = bs.LoadBool();
			}
		}

		for( int i = 0; i < TutorialMaxNum; i++ ){
			TutorialSaveData[ i ] = bs.LoadBool();
		}

		NamekoNum = bs.LoadInt();
		TempNamekoNum = bs.LoadInt();

		OmiseZokusei = (EnumParam)bs.LoadInt();
		
		IsFirstRecipeDone = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag = bs.LoadBool();
		NewRecipeLookFlag = bs.LoadBool();
		
		CurrentRecipe = bs.LoadInt();

		omiseEnterCount = bs.LoadInt();

		InterstitialWaitCount = bs.LoadInt();
		InterstitialWaitCountNum = bs.LoadInt();
		InterstitialMinMoguNum = bs.LoadInt();

		LastServerBackUp = System.DateTime.FromBinary( bs.LoadLong() );

		IsRestored		= bs.LoadBool();
		IsUseDLC        = bs.LoadBool();
		ServerId        = bs.LoadInt();

		HakenState      = (EnumHakenState)bs.LoadInt();
		HakenEnd        = System.DateTime.FromBinary( bs.LoadLong() );
		HakenStart      = System.DateTime.FromBinary( bs.LoadLong() );
		PrevObikiyoseDate     = System.DateTime.FromBinary( bs.LoadLong() );
		HakensakiId     = bs.LoadInt();
		
		Debug.Log("140702_LoadData namekoList");
		for(int i = 0; i < namekoNumMaxSave; i++){
			nameko[i].LoadData_0x0000006( bs, this, isParamSet );
		}

		Debug.Log("140702_LoadData tempNamekoList");
		for(int i = 0; i < tempNamekoMax; i++){
			tempNameko[ i ].LoadData_0x0000006( bs, this, isParamSet );
		}

		IsHakenEnd = bs.LoadBool();

		// The stream ends after PastHirouCount, so OshiraseVersionInt keeps its current value.
		PastHirouCount = bs.LoadInt();
		
		RenjituCheck( PrevReijituCheckTime );
	}//load_0x00000005
	
private void load_0x00000004( ByteStorage bs, bool isParamSet )
	{
		// Version 4 layout: after PrevOmiseTime come six flags, currentNameko and a second
		// IsOpeningDone. It has no CurrentHoketuMax or OshiraseVersionInt, and nameko slots use
		// LoadData_0x0000004.
		PrevReijituCheckTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevReijituCheckTime = " + PrevReijituCheckTime );
		PrevSaveTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevSaveTime = " + PrevSaveTime );
		System.DateTime now = System.DateTime.UtcNow;
		if( now < PrevSaveTime ){
			IsMakimodori = true;
		}else{
			IsMakimodori = false;
		}
		PrevOmiseTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevOmiseTime = " + PrevOmiseTime );

		IsMoguPlus01	= bs.LoadBool();
		IsOpeningDone	= bs.LoadBool();
		IsRecipeAvailable = bs.LoadBool();
		IsFirstOmiseEnterDone = bs.LoadBool();
		IsCheckedFirstUruMark = bs.LoadBool();
		IsCheckedFirstRecipeMark = bs.LoadBool();
		currentNameko	= bs.LoadInt();
		// IsOpeningDone is read twice in this layout, and the second value is the one kept.
		IsOpeningDone	= bs.LoadBool();
		ObikiyoseStockNum	= bs.LoadInt();

		NextObikiyoseStockFullDate = System.DateTime.FromBinary( bs.LoadLong() );

		for( int i = 0; i < HakensakiOpenInfoMax; i++ ){
			HakensakiOpenInfo[ i ] = bs.LoadBool();
		}

		for(int i = 0; i < shokuzaiItemKindMax; i++){
			shokuzaiItem[ i ] = bs.LoadInt();
		}
	
		for(int i = 0; i < FoodKindMax; i++){
			ryouri[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < 6; i++){
			nabe.nakami[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < EggNumMax; i++){
			for(int j = 0; j < EggMoguNumMax; j++){
				NamekoZukanList[ i ].State = (NamekoZukanData.OpenState)bs.LoadInt();
				NamekoZukanList[ i ].OpenLevel = bs.LoadInt();
				NamekoZukanList[ i ].isDispedShousai = bs.LoadBool();
			}
		}
		moguUpdateVersion = bs.LoadInt();

		for(int i = 0; i < FoodKindMax; i++){
			foodZukanList[ i ].State = (FoodZukanData.OpenState)bs.LoadInt();
			foodZukanList[ i ].IsCooked = bs.LoadBool();
			foodZukanList[ i ].IsCheckedRecipe = bs.LoadBool();
			foodZukanList[ i ].IsDispedShousai = bs.LoadBool();
		}

		for( int i = 0; i < memoryNumMax; i++ ){
			memorySaveDataList[ i ].State = (MemorySaveData.MemoryState)bs.LoadInt();
		}

		configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
		configData.BgmVol = bs.LoadInt();
		configData.SeVol = bs.LoadInt();

		for( int i = 0; i < 127; i++ ){
			achievementData.SetAchievementSaveDataIsClear(
					i,
					bs.LoadBool()
					);
		}

		hirottaShokuzai = bs.LoadInt();
		ryouriAgetaCount = bs.LoadInt();
		drinkAgetaCount = bs.LoadInt();
		recipeRyouriAgetaCount = bs.LoadInt();
		recipeDrinkAgetaCount = bs.LoadInt();
		recipeExFoodAgetaCount = bs.LoadInt();
		kamauCount = bs.LoadInt();
		stuffItemGetCount = bs.LoadInt();
		hakenCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount = bs.LoadInt();
		baikyakuExFoodCount = bs.LoadInt();
		kounyuuCount = bs.LoadInt();
		urikireCount = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount = bs.LoadInt();
		natuRyouriCount = bs.LoadInt();
		akiRyouriCount = bs.LoadInt();
		huyuRyouriCount = bs.LoadInt();
		obachanTapCount = bs.LoadInt();
		renjituPlayCount = bs.LoadInt();
		omoideCount = bs.LoadInt();
		
		for( int i = 0; i < 8; i++ ){
			drinkCountData.SetDrinkCount( (DrinkCount.DrinkKind)i, bs.LoadInt() );
		}

		for( int i = 0; i < 6; i++ ){
			paramCountData.SetParamCount( (ParamCount.ParamKind)i, bs.LoadInt() );
		}

		hakenSeconds = bs.LoadInt();

		for( int i = 0; i < 1; i++ ){
			for( int j = 0; j < MokutekichiNumMax; j++ ){
				MapHakenCountData.SetMapHakenCountSaveData(
						i,
						j,
						bs.LoadInt()
					);
			}
		}

		for(int i = 0; i < QuestNumMax; i++){
			questSaveData[ i ].IsClear = bs.LoadBool();
			questSaveData[ i ].IsDispedEpilogue = bs.LoadBool();
			for( int j = 0; j < QuestPhaseNumMax; j++ ){
				questSaveData[ i ].Phase[ j ].State = (CQuestPhase.OpenState)bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsChecked = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].Value = bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsDispedInfo = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].IsPreOpen = bs.LoadBool();
			}
		}

		for( int i = 0; i < TutorialMaxNum; i++ ){
			TutorialSaveData[ i ] = bs.LoadBool();
		}

		NamekoNum = bs.LoadInt();
		TempNamekoNum = bs.LoadInt();

		OmiseZokusei = (EnumParam)bs.LoadInt();
		
		IsFirstRecipeDone = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag = bs.LoadBool();
		NewRecipeLookFlag = bs.LoadBool();
		
		CurrentRecipe = bs.LoadInt();

		omiseEnterCount = bs.LoadInt();

		InterstitialWaitCount = bs.LoadInt();
		InterstitialWaitCountNum = bs.LoadInt();
		InterstitialMinMoguNum = bs.LoadInt();

		LastServerBackUp = System.DateTime.FromBinary( bs.LoadLong() );

		IsRestored		= bs.LoadBool();
		IsUseDLC        = bs.LoadBool();
		ServerId        = bs.LoadInt();

		HakenState      = (EnumHakenState)bs.LoadInt();
		HakenEnd        = System.DateTime.FromBinary( bs.LoadLong() );
		HakenStart      = System.DateTime.FromBinary( bs.LoadLong() );
		PrevObikiyoseDate     = System.DateTime.FromBinary( bs.LoadLong() );
		HakensakiId     = bs.LoadInt();
		
		Debug.Log("140702_LoadData namekoList");
		for(int i = 0; i < namekoNumMaxSave; i++){
			nameko[i].LoadData_0x0000004( bs, this, isParamSet );
		}

		Debug.Log("140702_LoadData tempNamekoList");
		for(int i = 0; i < tempNamekoMax; i++){
			tempNameko[ i ].LoadData_0x0000004( bs, this, isParamSet );
		}

		IsHakenEnd = bs.LoadBool();

		PastHirouCount = bs.LoadInt();
		
		RenjituCheck( PrevReijituCheckTime );
	}//load_0x00000004
	
	private void load_0x00000003( ByteStorage bs, bool isParamSet )
	{
		// Version 3 layout: version 4 without PastHirouCount at the end.
		PrevReijituCheckTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevReijituCheckTime = " + PrevReijituCheckTime );
		PrevSaveTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevSaveTime = " + PrevSaveTime );
		System.DateTime now = System.DateTime.UtcNow;
		if( now < PrevSaveTime ){
			IsMakimodori = true;
		}else{
			IsMakimodori = false;
		}
		PrevOmiseTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevOmiseTime = " + PrevOmiseTime );

		IsMoguPlus01	= bs.LoadBool();
		IsOpeningDone	= bs.LoadBool();
		IsRecipeAvailable = bs.LoadBool();
		IsFirstOmiseEnterDone = bs.LoadBool();
		IsCheckedFirstUruMark = bs.LoadBool();
		IsCheckedFirstRecipeMark = bs.LoadBool();
		currentNameko	= bs.LoadInt();
		IsOpeningDone	= bs.LoadBool();
		ObikiyoseStockNum	= bs.LoadInt();

		NextObikiyoseStockFullDate = System.DateTime.FromBinary( bs.LoadLong() );

		for( int i = 0; i < HakensakiOpenInfoMax; i++ ){
			HakensakiOpenInfo[ i ] = bs.LoadBool();
		}

		for(int i = 0; i < shokuzaiItemKindMax; i++){
			shokuzaiItem[ i ] = bs.LoadInt();
		}
	
		for(int i = 0; i < FoodKindMax; i++){
			ryouri[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < 6; i++){
			nabe.nakami[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < EggNumMax; i++){
			for(int j = 0; j < EggMoguNumMax; j++){
				NamekoZukanList[ i ].State = (NamekoZukanData.OpenState)bs.LoadInt();
				NamekoZukanList[ i ].OpenLevel = bs.LoadInt();
				NamekoZukanList[ i ].isDispedShousai = bs.LoadBool();
			}
		}
		moguUpdateVersion = bs.LoadInt();

		for(int i = 0; i < FoodKindMax; i++){
			foodZukanList[ i ].State = (FoodZukanData.OpenState)bs.LoadInt();
			foodZukanList[ i ].IsCooked = bs.LoadBool();
			foodZukanList[ i ].IsCheckedRecipe = bs.LoadBool();
			foodZukanList[ i ].IsDispedShousai = bs.LoadBool();
		}

		for( int i = 0; i < memoryNumMax; i++ ){
			memorySaveDataList[ i ].State = (MemorySaveData.MemoryState)bs.LoadInt();
		}

		configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
		configData.BgmVol = bs.LoadInt();
		configData.SeVol = bs.LoadInt();

		for( int i = 0; i < 127; i++ ){
			achievementData.SetAchievementSaveDataIsClear(
					i,
					bs.LoadBool()
					);
		}

		hirottaShokuzai = bs.LoadInt();
		ryouriAgetaCount = bs.LoadInt();
		drinkAgetaCount = bs.LoadInt();
		recipeRyouriAgetaCount = bs.LoadInt();
		recipeDrinkAgetaCount = bs.LoadInt();
		recipeExFoodAgetaCount = bs.LoadInt();
		kamauCount = bs.LoadInt();
		stuffItemGetCount = bs.LoadInt();
		hakenCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount = bs.LoadInt();
		baikyakuExFoodCount = bs.LoadInt();
		kounyuuCount = bs.LoadInt();
		urikireCount = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount = bs.LoadInt();
		natuRyouriCount = bs.LoadInt();
		akiRyouriCount = bs.LoadInt();
		huyuRyouriCount = bs.LoadInt();
		obachanTapCount = bs.LoadInt();
		renjituPlayCount = bs.LoadInt();
		omoideCount = bs.LoadInt();
		
		for( int i = 0; i < 8; i++ ){
			drinkCountData.SetDrinkCount( (DrinkCount.DrinkKind)i, bs.LoadInt() );
		}

		for( int i = 0; i < 6; i++ ){
			paramCountData.SetParamCount( (ParamCount.ParamKind)i, bs.LoadInt() );
		}

		hakenSeconds = bs.LoadInt();

		for( int i = 0; i < 1; i++ ){
			for( int j = 0; j < MokutekichiNumMax; j++ ){
				MapHakenCountData.SetMapHakenCountSaveData(
						i,
						j,
						bs.LoadInt()
					);
			}
		}

		for(int i = 0; i < QuestNumMax; i++){
			questSaveData[ i ].IsClear = bs.LoadBool();
			questSaveData[ i ].IsDispedEpilogue = bs.LoadBool();
			for( int j = 0; j < QuestPhaseNumMax; j++ ){
				questSaveData[ i ].Phase[ j ].State = (CQuestPhase.OpenState)bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsChecked = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].Value = bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsDispedInfo = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].IsPreOpen = bs.LoadBool();
			}
		}

		for( int i = 0; i < TutorialMaxNum; i++ ){
			TutorialSaveData[ i ] = bs.LoadBool();
		}

		NamekoNum = bs.LoadInt();
		TempNamekoNum = bs.LoadInt();

		OmiseZokusei = (EnumParam)bs.LoadInt();
		
		IsFirstRecipeDone = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag = bs.LoadBool();
		NewRecipeLookFlag = bs.LoadBool();
		
		CurrentRecipe = bs.LoadInt();

		omiseEnterCount = bs.LoadInt();

		InterstitialWaitCount = bs.LoadInt();
		InterstitialWaitCountNum = bs.LoadInt();
		InterstitialMinMoguNum = bs.LoadInt();

		LastServerBackUp = System.DateTime.FromBinary( bs.LoadLong() );

		IsRestored		= bs.LoadBool();
		IsUseDLC        = bs.LoadBool();
		ServerId        = bs.LoadInt();

		HakenState      = (EnumHakenState)bs.LoadInt();
		HakenEnd        = System.DateTime.FromBinary( bs.LoadLong() );
		HakenStart      = System.DateTime.FromBinary( bs.LoadLong() );
		PrevObikiyoseDate     = System.DateTime.FromBinary( bs.LoadLong() );
		HakensakiId     = bs.LoadInt();
		
		Debug.Log("140702_LoadData namekoList");
		for(int i = 0; i < namekoNumMaxSave; i++){
			nameko[i].LoadData_0x0000004( bs, this, isParamSet );
		}

		Debug.Log("140702_LoadData tempNamekoList");
		for(int i = 0; i < tempNamekoMax; i++){
			tempNameko[ i ].LoadData_0x0000004( bs, this, isParamSet );
		}

		// The stream ends after IsHakenEnd, so PastHirouCount keeps its current value.
		IsHakenEnd = bs.LoadBool();
		
		RenjituCheck( PrevReijituCheckTime );
	}//load_0x00000003
	
	private void load_0x00000002( ByteStorage bs, bool isParamSet )
	{
		// Version 2 layout: version 3 without IsPreOpen in each quest phase record.
		PrevReijituCheckTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevReijituCheckTime = " + PrevReijituCheckTime );
		PrevSaveTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevSaveTime = " + PrevSaveTime );
		System.DateTime now = System.DateTime.UtcNow;
		if( now < PrevSaveTime ){
			IsMakimodori = true;
		}else{
			IsMakimodori = false;
		}
		PrevOmiseTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevOmiseTime = " + PrevOmiseTime );

		IsMoguPlus01	= bs.LoadBool();
		IsOpeningDone	= bs.LoadBool();
		IsRecipeAvailable = bs.LoadBool();
		IsFirstOmiseEnterDone = bs.LoadBool();
		IsCheckedFirstUruMark = bs.LoadBool();
		IsCheckedFirstRecipeMark = bs.LoadBool();
		currentNameko	= bs.LoadInt();
		IsOpeningDone	= bs.LoadBool();
		ObikiyoseStockNum	= bs.LoadInt();

		NextObikiyoseStockFullDate = System.DateTime.FromBinary( bs.LoadLong() );

		for( int i = 0; i < HakensakiOpenInfoMax; i++ ){
			HakensakiOpenInfo[ i ] = bs.LoadBool();
		}

		for(int i = 0; i < shokuzaiItemKindMax; i++){
			shokuzaiItem[ i ] = bs.LoadInt();
		}
	
		for(int i = 0; i < FoodKindMax; i++){
			ryouri[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < 6; i++){
			nabe.nakami[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < EggNumMax; i++){
			for(int j = 0; j < EggMoguNumMax; j++){
				NamekoZukanList[ i ].State = (NamekoZukanData.OpenState)bs.LoadInt();
				NamekoZukanList[ i ].OpenLevel = bs.LoadInt();
				NamekoZukanList[ i ].isDispedShousai = bs.LoadBool();
			}
		}
		moguUpdateVersion = bs.LoadInt();

		for(int i = 0; i < FoodKindMax; i++){
			foodZukanList[ i ].State = (FoodZukanData.OpenState)bs.LoadInt();
			foodZukanList[ i ].IsCooked = bs.LoadBool();
			foodZukanList[ i ].IsCheckedRecipe = bs.LoadBool();
			foodZukanList[ i ].IsDispedShousai = bs.LoadBool();
		}

		for( int i = 0; i < memoryNumMax; i++ ){
			memorySaveDataList[ i ].State = (MemorySaveData.MemoryState)bs.LoadInt();
		}

		configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
		configData.BgmVol = bs.LoadInt();
		configData.SeVol = bs.LoadInt();

		for( int i = 0; i < 127; i++ ){
			achievementData.SetAchievementSaveDataIsClear(
					i,
					bs.LoadBool()
					);
		}

		hirottaShokuzai = bs.LoadInt();
		ryouriAgetaCount = bs.LoadInt();
		drinkAgetaCount = bs.LoadInt();
		recipeRyouriAgetaCount = bs.LoadInt();
		recipeDrinkAgetaCount = bs.LoadInt();
		recipeExFoodAgetaCount = bs.LoadInt();
		kamauCount = bs.LoadInt();
		stuffItemGetCount = bs.LoadInt();
		hakenCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount = bs.LoadInt();
		baikyakuExFoodCount = bs.LoadInt();
		kounyuuCount = bs.LoadInt();
		urikireCount = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount = bs.LoadInt();
		natuRyouriCount = bs.LoadInt();
		akiRyouriCount = bs.LoadInt();
		huyuRyouriCount = bs.LoadInt();
		obachanTapCount = bs.LoadInt();
		renjituPlayCount = bs.LoadInt();
		omoideCount = bs.LoadInt();
		
		for( int i = 0; i < 8; i++ ){
			drinkCountData.SetDrinkCount( (DrinkCount.DrinkKind)i, bs.LoadInt() );
		}

		for( int i = 0; i < 6; i++ ){
			paramCountData.SetParamCount( (ParamCount.ParamKind)i, bs.LoadInt() );
		}

		hakenSeconds = bs.LoadInt();

		for( int i = 0; i < 1; i++ ){
			for( int j = 0; j < MokutekichiNumMax; j++ ){
				MapHakenCountData.SetMapHakenCountSaveData(
						i,
						j,
						bs.LoadInt()
					);
			}
		}

		for(int i = 0; i < QuestNumMax; i++){
			questSaveData[ i ].IsClear = bs.LoadBool();
			questSaveData[ i ].IsDispedEpilogue = bs.LoadBool();
			// Phase records in this layout have four values and no IsPreOpen.
			for( int j = 0; j < QuestPhaseNumMax; j++ ){
				questSaveData[ i ].Phase[ j ].State = (CQuestPhase.OpenState)bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsChecked = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].Value = bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsDispedInfo = bs.LoadBool();
			}
		}

		for( int i = 0; i < TutorialMaxNum; i++ ){
			TutorialSaveData[ i ] = bs.LoadBool();
		}

		NamekoNum = bs.LoadInt();
		TempNamekoNum = bs.LoadInt();

		OmiseZokusei = (EnumParam)bs.LoadInt();
		
		IsFirstRecipeDone = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag = bs.LoadBool();
		NewRecipeLookFlag = bs.LoadBool();
		
		CurrentRecipe = bs.LoadInt();

		omiseEnterCount = bs.LoadInt();

		InterstitialWaitCount = bs.LoadInt();
		InterstitialWaitCountNum = bs.LoadInt();
		InterstitialMinMoguNum = bs.LoadInt();

		LastServerBackUp = System.DateTime.FromBinary( bs.LoadLong() );

		IsRestored		= bs.LoadBool();
		IsUseDLC        = bs.LoadBool();
		ServerId        = bs.LoadInt();

		HakenState      = (EnumHakenState)bs.LoadInt();
		HakenEnd        = System.DateTime.FromBinary( bs.LoadLong() );
		HakenStart      = System.DateTime.FromBinary( bs.LoadLong() );
		PrevObikiyoseDate     = System.DateTime.FromBinary( bs.LoadLong() );
		HakensakiId     = bs.LoadInt();
		
		Debug.Log("140702_LoadData namekoList");
		for(int i = 0; i < namekoNumMaxSave; i++){
			nameko[i].LoadData_0x0000004( bs, this, isParamSet );
		}

		Debug.Log("140702_LoadData tempNamekoList");
		for(int i = 0; i < tempNamekoMax; i++){
			tempNameko[ i ].LoadData_0x0000004( bs, this, isParamSet );
		}

		IsHakenEnd = bs.LoadBool();
		
		RenjituCheck( PrevReijituCheckTime );
	}//load_0x00000002
	
	private void load_0x00000001( ByteStorage bs, bool isParamSet )
	{
		// Version 1 layout: version 2 without the trailing IsHakenEnd.
		PrevReijituCheckTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevReijituCheckTime = " + PrevReijituCheckTime );
		PrevSaveTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevSaveTime = " + PrevSaveTime );
		System.DateTime now = System.DateTime.UtcNow;
		if( now < PrevSaveTime ){
			IsMakimodori = true;
		}else{
			IsMakimodori = false;
		}
		PrevOmiseTime = System.DateTime.FromBinary( bs.LoadLong() );
		UnityEngine.Debug.Log( "***load::PrevOmiseTime = " + PrevOmiseTime );

		IsMoguPlus01	= bs.LoadBool();
		IsOpeningDone	= bs.LoadBool();
		IsRecipeAvailable = bs.LoadBool();
		IsFirstOmiseEnterDone = bs.LoadBool();
		IsCheckedFirstUruMark = bs.LoadBool();
		IsCheckedFirstRecipeMark = bs.LoadBool();
		currentNameko	= bs.LoadInt();
		IsOpeningDone	= bs.LoadBool();
		ObikiyoseStockNum	= bs.LoadInt();

		NextObikiyoseStockFullDate = System.DateTime.FromBinary( bs.LoadLong() );

		for( int i = 0; i < HakensakiOpenInfoMax; i++ ){
			HakensakiOpenInfo[ i ] = bs.LoadBool();
		}

		for(int i = 0; i < shokuzaiItemKindMax; i++){
			shokuzaiItem[ i ] = bs.LoadInt();
		}
	
		for(int i = 0; i < FoodKindMax; i++){
			ryouri[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < 6; i++){
			nabe.nakami[ i ] = bs.LoadInt();
		}

		for(int i = 0; i < EggNumMax; i++){
			for(int j = 0; j < EggMoguNumMax; j++){
				NamekoZukanList[ i ].State = (NamekoZukanData.OpenState)bs.LoadInt();
				NamekoZukanList[ i ].OpenLevel = bs.LoadInt();
				NamekoZukanList[ i ].isDispedShousai = bs.LoadBool();
			}
		}
		moguUpdateVersion = bs.LoadInt();

		for(int i = 0; i < FoodKindMax; i++){
			foodZukanList[ i ].State = (FoodZukanData.OpenState)bs.LoadInt();
			foodZukanList[ i ].IsCooked = bs.LoadBool();
			foodZukanList[ i ].IsCheckedRecipe = bs.LoadBool();
			foodZukanList[ i ].IsDispedShousai = bs.LoadBool();
		}

		for( int i = 0; i < memoryNumMax; i++ ){
			memorySaveDataList[ i ].State = (MemorySaveData.MemoryState)bs.LoadInt();
		}

		configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
		configData.BgmVol = bs.LoadInt();
		configData.SeVol = bs.LoadInt();

		for( int i = 0; i < 127; i++ ){
			achievementData.SetAchievementSaveDataIsClear(
					i,
					bs.LoadBool()
					);
		}

		hirottaShokuzai = bs.LoadInt();
		ryouriAgetaCount = bs.LoadInt();
		drinkAgetaCount = bs.LoadInt();
		recipeRyouriAgetaCount = bs.LoadInt();
		recipeDrinkAgetaCount = bs.LoadInt();
		recipeExFoodAgetaCount = bs.LoadInt();
		kamauCount = bs.LoadInt();
		stuffItemGetCount = bs.LoadInt();
		hakenCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount = bs.LoadInt();
		baikyakuExFoodCount = bs.LoadInt();
		kounyuuCount = bs.LoadInt();
		urikireCount = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount = bs.LoadInt();
		natuRyouriCount = bs.LoadInt();
		akiRyouriCount = bs.LoadInt();
		huyuRyouriCount = bs.LoadInt();
		obachanTapCount = bs.LoadInt();
		renjituPlayCount = bs.LoadInt();
		omoideCount = bs.LoadInt();
		
		for( int i = 0; i < 8; i++ ){
			drinkCountData.SetDrinkCount( (DrinkCount.DrinkKind)i, bs.LoadInt() );
		}

		for( int i = 0; i < 6; i++ ){
			paramCountData.SetParamCount( (ParamCount.ParamKind)i, bs.LoadInt() );
		}

		hakenSeconds = bs.LoadInt();

		for( int i = 0; i < 1; i++ ){
			for( int j = 0; j < MokutekichiNumMax; j++ ){
				MapHakenCountData.SetMapHakenCountSaveData(
						i,
						j,
						bs.LoadInt()
					);
			}
		}

		for(int i = 0; i < QuestNumMax; i++){
			questSaveData[ i ].IsClear = bs.LoadBool();
			questSaveData[ i ].IsDispedEpilogue = bs.LoadBool();
			for( int j = 0; j < QuestPhaseNumMax; j++ ){
				questSaveData[ i ].Phase[ j ].State = (CQuestPhase.OpenState)bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsChecked = bs.LoadBool();
				questSaveData[ i ].Phase[ j ].Value = bs.LoadInt();
				questSaveData[ i ].Phase[ j ].IsDispedInfo = bs.LoadBool();
			}
		}

		for( int i = 0; i < TutorialMaxNum; i++ ){
			TutorialSaveData[ i ] = bs.LoadBool();
		}

		NamekoNum = bs.LoadInt();
		TempNamekoNum = bs.LoadInt();

		OmiseZokusei = (EnumParam)bs.LoadInt();
		
		IsFirstRecipeDone = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag = bs.LoadBool();
		NewRecipeLookFlag = bs.LoadBool();
		
		CurrentRecipe = bs.LoadInt();

		omiseEnterCount = bs.LoadInt();

		InterstitialWaitCount = bs.LoadInt();
		InterstitialWaitCountNum = bs.LoadInt();
		InterstitialMinMoguNum = bs.LoadInt();

		LastServerBackUp = System.DateTime.FromBinary( bs.LoadLong() );

		IsRestored		= bs.LoadBool();
		IsUseDLC        = bs.LoadBool();
		ServerId        = bs.LoadInt();

		HakenState      = (EnumHakenState)bs.LoadInt();
		HakenEnd        = System.DateTime.FromBinary( bs.LoadLong() );
		HakenStart      = System.DateTime.FromBinary( bs.LoadLong() );
		PrevObikiyoseDate     = System.DateTime.FromBinary( bs.LoadLong() );
		HakensakiId     = bs.LoadInt();
		
		Debug.Log("140702_LoadData namekoList");
		for(int i = 0; i < namekoNumMaxSave; i++){
			nameko[i].LoadData_0x0000004( bs, this, isParamSet );
		}

		Debug.Log("140702_LoadData tempNamekoList");
		for(int i = 0; i < tempNamekoMax; i++){
			tempNameko[ i ].LoadData_0x0000004( bs, this, isParamSet );
		}
		
		// The stream ends after the temp slots.
		RenjituCheck( PrevReijituCheckTime );
	}//load_0x00000001

	public Nameko GetNameko( int i_id )
	{
		// Returns null for a negative index, for one above namekoNumMax and for an empty slot.
		if( i_id < 0 || i_id > namekoNumMax ){
			return null;
		}

		if( nameko[ i_id ] == null ){
			return null;
		}

		return nameko[ i_id ];
	}

	public Nameko GetNamekoTemp( int i_id )
	{
		// Same checks against tempNamekoMax for the temp list.
		if( i_id < 0 || i_id > tempNamekoMax ){
			return null;
		}
		
		if( tempNameko[ i_id ] == null ){
			return null;
		}
		
		return tempNameko[ i_id ];
	}

	public void HirouCycle( HakensakiDataList hdl, bool saveFlag )
	{
		// A cycle without sprites or a map, as the ParamSet catch-up uses.
		HirouCycle( hdl, null, null, saveFlag );
	}

	public void HirouCycle( HakensakiDataList hdl, NamekoSpriteSetWhole namekoSpriteSetWhole, MapScene mapScene, bool saveFlag )
	{
		// Entries are id:rate pairs, and the rates are read as percentages that accumulate against
		// a draw from GetMTRandomInt(100).
		String[] shokuzaiArray = GetHirouShokuzaiList( this.HakensakiId );

		List<int> rateList = new List<int>();
		List<String> shokuzaiList = new List<String>();
		foreach( String shokuzai in shokuzaiArray ){
			String[] rate = shokuzai.Split( ':' );
			shokuzaiList.Add( rate[ 0 ] );
			rateList.Add( int.Parse( rate[ 1 ] ) );
		}

		int listNum = 0;
		listNum = shokuzaiArray.Length;
		int num = 0;
		int n = RandomUtil.GetMTRandomInt(100);	//RandomUpHirouNum
		int total = 0;
		int list = 0;
		// Roulette: with rates 70 and 30 and n = 85, the totals are 70 and then 100, so index 1 is
		// chosen.
		for( list = 0; list < listNum; list++ ){
			total += rateList[ list ];
			if( n < total ){
				num = list;
				break;
			}
		}
		num = list;
		
		// An id missing from the ingredient list ends the cycle without counting it, so ParamSet
		// will try that cycle again on its next call.
		ShokuzaiData sd = systemScene.ShokuzaiDataListProp.getData( shokuzaiList[ num ] );

		if( sd == null ){
			return;
		}

		int nameko_index = 0;
		// The item goes to the first live First-team nameko whose TryPickUp accepts it.
		// nameko_index counts the First-team members passed over, which matches that nameko's
		// index in the sprite list.
		for( int nameko = 0; nameko < this.NamekoNum; nameko++ ){
			if( this.nameko[ nameko ].TeamNo != TeamManager.EnumTeamNo.First ){
				continue;
			}
			if( this.nameko[ nameko ].TryPickUp( sd.Id ) ){
				// Effects play only when a sprite set is passed and active; the catch-up path
				// passes none.
				if( namekoSpriteSetWhole != null && namekoSpriteSetWhole.gameObject.activeSelf ){
					UnityEngine.Debug.Log( "nameko i = " + nameko );
					namekoSpriteSetWhole.NamekoSpriteSetListProp[ nameko_index ].StartLoadingPickUpEffect();
					if( mapScene != null ){
						mapScene.KaeritaiCheck();
					}
					SystemScene.aamc.PlayNnf();
				}
				break;
			}
			nameko_index++;
		}
		if( saveFlag ){
			GameDataInstance.TryLoad().SaveInstanceData();
		}
		// The cycle counts whether or not any nameko took the item.
		PastHirouCount++;
	}

	public String[] GetHirouShokuzaiList( int id )
	{
		//引数２の時点での仕様
		HakensakiData hakensakiData = systemScene.HakensakiDataListProp.getData( id );

		// KakuritsuStr lists cases separated by '/'. Each case is questNo@entries, or just
		// entries, which checks quest 0, and the last case whose quest IsOpened wins. For example,
		// with cases A and 5@B, B is used once quest 5 is opened, otherwise A.
		String odds = hakensakiData.KakuritsuStr;

		String[] oddsArray = odds.Split('/');

		String[] rateShokuzaiArray;
		
		if( oddsArray.Length > 1 ){
			int caseNum = 0;
			for( int i=0 ; i<oddsArray.Length; i++ ){
				int questNum = 0;

				String[] splitArray00 = oddsArray[ i ].Split( '@' );
				
				if( splitArray00.Length > 1 ){
					questNum = int.Parse( splitArray00[ 0 ] );
				}

				if( QuestSaveDataProp[ questNum ].IsOpened() ){
					caseNum = i;
				}
			}

			// The chosen case's entries are the part after '@', or the whole case when it has
			// none.
			String[] caseSplitArray = oddsArray[ caseNum ].Split( '@' );
			if( caseSplitArray.Length > 1 ){
				rateShokuzaiArray = caseSplitArray[ 1 ].Split( ',' );
			}else{
				rateShokuzaiArray = caseSplitArray[ 0 ].Split( ',' );
			}
		}else{
			// A single case is used as it is, without a quest check.
			rateShokuzaiArray = oddsArray[ 0 ].Split( ',' );
		}
		
		return rateShokuzaiArray;
	}

	public void ClearAllNamekoYouki()
	{
		// Clears all owned slots, live or not.
		for( int i = 0; i < nameko.Count; i++ ){
			nameko[ i ].ClearYouki();
		}
	}

	public bool SetMoguId( int no, int id )
	{
		lock( GameDataInstance.instanceForLock ){
			// Rejects indexes outside 0..namekoNumMax − 1 and empty slots; otherwise it returns
			// the slot's own setIntId result.
			if( 0 > no || namekoNumMax <= no ){
				return false;
			}
			if( nameko[ no ] == null ){
				return false;
			}
			return nameko[ no ].setIntId( id );
		}
	}

	public void AddShokuzaiItem( int id, int num )
	{
		// Ids outside 0..shokuzaiItemKindMax − 1 and amounts of zero or less are ignored; Kikan
		// relies on this when it passes raw slot values.
		if( id < 0 || id >= shokuzaiItemKindMax ){
			return;
		}

		if( num <= 0 ){
			return;
		}

		lock( GameDataInstance.instanceForLock ){
			shokuzaiItem[ id ] += num;
			// Counts are capped at shokuzaiItemMax: 990 + 20 gives 999.
			if( shokuzaiItem[ id ] >= shokuzaiItemMax ){
				shokuzaiItem[ id ] = shokuzaiItemMax;
			}
		}
	}

	public void UseShokuzaiItem( int id, int num )
	{
		if( id < 0 || id >= shokuzaiItemKindMax ){
			return;
		}
		
		if( num <= 0 ){
			return;
		}
		
		lock( GameDataInstance.instanceForLock ){
			shokuzaiItem[ id ] -= num;
			// Removing more than is held leaves 0.
			if( shokuzaiItem[ id ] < 0 ){
				shokuzaiItem[ id ] = 0;
			}
		}
	}

	public void AddItem( String id, int num, ShokuzaiDataList shokuzaiDataList )
	{
		if( num <= 0 ){
			return;
		}
		
		int localNo = -1;
		
		ShokuzaiData shokuzaiData = shokuzaiDataList.getData( id );

		if( shokuzaiData == null ){
			return;
		}
	
		localNo = shokuzaiData.No;
		
		// Only ids whose first five characters are "sozai" go into the ingredient counts; other
		// entries found in the list are not stored here.
		if( id.Substring( 0, 5 ).CompareTo( "sozai" ) == 0 ){
			AddShokuzaiItem( localNo, num );
		}
	}
	
	public void UseItem( String id, int num, ShokuzaiDataList shokuzaiDataList )
	{
		if( num <= 0 ){
			return;
		}
		
		int localNo = -1;
		ShokuzaiData shokuzaiData = shokuzaiDataList.getData( id );

		localNo = shokuzaiData.No;
		
		UseShokuzaiItem( localNo, num );
	}
	
	public int GetItemNum( String id, ShokuzaiDataList shokuzaiDataList )
	{
		int num = 0;
		int no = -1;
		ShokuzaiData shokuzaiData = shokuzaiDataList.getData( id );

		no = shokuzaiData.No;
		num = ShokuzaiItem[ no ];
		
		return num;
	}

	public void AppearNameko( string id, TeamManager.EnumTeamNo team )
	{
		lock( GameDataInstance.instanceForLock ){
			// A full owned list (namekoNumMax, 100) drops the new nameko without notice.
			if( NamekoNum >= namekoNumMax ){
				return;
			}
			
			// The count is raised first, so slot NamekoNum − 1 is the newly used one.
			NamekoNum ++;
			nameko[ NamekoNum - 1 ].Appear( id, this, team );
		}
	}

	public void AppearNamekoTemp( string id, TeamManager.EnumTeamNo team )
	{
		lock( GameDataInstance.instanceForLock ){
			// The new entry is dropped when all 10 temp slots are in use.
			if( TempNamekoNum >= tempNamekoMax ){
				return;
			}
			
			TempNamekoNum++;
			tempNameko[ TempNamekoNum - 1 ].Appear( id, this, team );
		}
	}

	public void AddObikiyoseNameko( NamekoDataList ndl )
	{
		// Moves each live temp entry into the owned list by its data Id. Entries that a full owned
		// list rejects are lost when the temp list is rebuilt below.
		for( int i = 0; i < TempNamekoNum; i++ ){
			NamekoData ld = ndl.getData( tempNameko[ i ].LocalNo );
			if( ld == null ){
				continue;
			}
			AppearNameko( ld.Id, tempNameko[ i ].TeamNo );
			// Pulled kinds get an encyclopedia OpenLevel of at least 1 on the instance that
			// AppHelper.GetUserData returns.
			if( AppHelper.GetUserData().NamekoZukanList[ ld.LocalNo ].OpenLevel <= 0 ){
				AppHelper.GetUserData().NamekoZukanList[ ld.LocalNo ].OpenLevel = 1;
			}
		}
		// The temp list is rebuilt with 10 fresh slots rather than reset in place.
		TempNamekoNum = 0;
		tempNameko.Clear();
		tempNamekoListReset();
	}

	public void Feed( FoodData f )
	{
		// Takes one portion of the food, shares it among the team and counts it; the locks in the
		// called methods re-enter the same monitor.
		lock( GameDataInstance.instanceForLock ){
			subFood( f.No );
			FeedFood( f );
			AddRyouriAgetaCount();
		}
	}

	private void subFood( int no )
	{
		addFood( no, -1 );
	}

	public void SubFood( int no, int num )
	{
		addFood( no, -num );
	}
		
	public void addFood( int no, int num )
	{
		lock( GameDataInstance.instanceForLock ){
			// Food numbers at or past FoodKindMax are ignored, and the result is clamped to
			// 0..foodMax.
			if( no >= FoodKindMax ){
				return;
			}
			ryouri[ no ] += num;
			if( ryouri[ no ] > foodMax ){
				ryouri[ no ] = foodMax;
			}
			if( ryouri[ no ] < 0 ){
				ryouri[ no ] = 0;
			}
		}
	}

	public void DebugReizoukoMax()
	{
		lock( GameDataInstance.instanceForLock ){
			// Fills every food to foodMax (999) and marks it New in the food encyclopedia.
			for(int i = 0; i < FoodKindMax; i++){
				ryouri[ i ] = foodMax;
				foodZukanList[ i ].State = FoodZukanData.OpenState.New;
			}
		}
	}

	public void DbgShokuzaiMax( int shokuzaiMax )
	{
		lock( GameDataInstance.instanceForLock ){
			// Sets the first shokuzaiMax ingredient counts to foodMax (999).
			for( int i = 0; i < shokuzaiMax; i++ ){
				shokuzaiItem[ i ] = foodMax;
			}
		}
	}

	public void ResetTutorial()
	{
		lock( GameDataInstance.instanceForLock ){
			for( int i = 0; i < TutorialMaxNum; i++ ){
				TutorialSaveData[ i ] = false;
			}
		}
	}

	public void ResetOshirase()
	{
		lock( GameDataInstance.instanceForLock ){
			OshiraseVersionInt = 0;
		}
	}

	public void ResetOpening()
	{
		lock( GameDataInstance.instanceForLock ){
			isOpeningDone = false;
		}
	}


	public void ForceEndHaken()
	{
		// MinValue is earlier than any now, so the next HakenEndCheck ends the adventure.
		// ParamSet, which then counts up to HakenEnd, gets a negative cycle total that it clamps
		// to 0.
		HakenEnd = DateTime.MinValue;
	}

	public void Nigasu( int no, bool isTemp )
	{
		// 通常モグ
		if( !isTemp ){
			// The last owned nameko cannot be released.
			if( NamekoNum <= 1 ){
				return;
			}
	
			// インデックス払い出し不正
			if( no >= nameko.Count ){
				return;
			}
	
			lock( GameDataInstance.instanceForLock ){
				UnityEngine.Debug.Log("Nigasu:localNo = " + nameko[ no ].LocalNo );
				UnityEngine.Debug.Log("Nigasu:Level = " + nameko[ no ].Level );
				// Removing a slot and appending a fresh one keeps the list at its fixed length,
				// and renumbering keeps each No equal to its index.
				nameko.RemoveAt( no );
				Nameko nam = new Nameko();
				nam.InitData();
				nameko.Add( nam );
				NamekoNum--;
		
				for( int i = 0; i < nameko.Count; i++ ){
					nameko[ i ].No = i;
				}
			}
		}else{
			// The temp path does the same with the temp list and TempNamekoNum.
			if( TempNamekoNum <= 0 ){
				return;
			}
			
			// インデックス払い出し不正
			if( no >= tempNameko.Count ){
				return;
			}
			
			lock( GameDataInstance.instanceForLock ){
				tempNameko.RemoveAt( no );
				Nameko nam = new Nameko();
				nam.InitData();
				tempNameko.Add( nam );
				TempNamekoNum--;
		
				for( int i = 0; i < tempNameko.Count; i++ ){
					tempNameko[ i ].No = i;
				}
			}
		}
	}

	public bool OkiniiriKirikae( int no )
	{
		// Only live slots can be toggled; the method returns the new favourite flag.
		if( NamekoNum <= no ){
			return false;
		}
		
		// インデックス払い出し不正
		if( no >= nameko.Count ){
			return false;
		}

		lock( GameDataInstance.instanceForLock ){
			nameko[ no ].IsOkiniiri = !nameko[ no ].IsOkiniiri;
		}
		
		return nameko[ no ].IsOkiniiri;
	}

	public bool OdekakeKirikae( int no, bool isTemp )
	{
		if( !isTemp ){
			if( NamekoNum <= no ){
				return false;
			}
			
			// インデックス払い出し不正
			if( no >= nameko.Count ){
				return false;
			}

			lock( GameDataInstance.instanceForLock ){
				// Swaps First and Hoketu, leaves other team values as they are, and returns
				// whether the nameko is now in First; the 50-member First limit is not checked
				// here.
				if( nameko[ no ].TeamNo == TeamManager.EnumTeamNo.First ){
					nameko[ no ].TeamNo = TeamManager.EnumTeamNo.Hoketu;
				} else if( nameko[ no ].TeamNo == TeamManager.EnumTeamNo.Hoketu ){
					nameko[ no ].TeamNo = TeamManager.EnumTeamNo.First;
				}
			}
			
			return nameko[ no ].TeamNo == TeamManager.EnumTeamNo.First;
		}else{
			if( TempNamekoNum <= no ){
				return false;
			}
			
			// インデックス払い出し不正
			if( no >= tempNameko.Count ){
				return false;
			}
			
			lock( GameDataInstance.instanceForLock ){
				if( tempNameko[ no ].TeamNo == TeamManager.EnumTeamNo.First ){
					tempNameko[ no ].TeamNo = TeamManager.EnumTeamNo.Hoketu;
				} else if( tempNameko[ no ].TeamNo == TeamManager.EnumTeamNo.Hoketu ){
					tempNameko[ no ].TeamNo = TeamManager.EnumTeamNo.First;
				}
			}
			
			return tempNameko[ no ].TeamNo == TeamManager.EnumTeamNo.First;
		}
	}

	public bool GetIsOdekake( int no, bool isTemp )
	{
		if( !isTemp ){
			// 所持モグ以上指定された
			if( NamekoNum <= no ){
				return false;
			}
			
			// インデックス払い出し不正
			if( no >= nameko.Count ){
				return false;
			}
			
			if( nameko[ no ].TeamNo == TeamManager.EnumTeamNo.First ){
				return true;
			}
		}else{
			// 所持モグ以上指定された
			if( TempNamekoNum <= no ){
				return false;
			}
			
			// インデックス払い出し不正
			if( no >= tempNameko.Count ){
				return false;
			}
			
			if( tempNameko[ no ].TeamNo == TeamManager.EnumTeamNo.First ){
				return true;
			}
		}
		return false;
	}

	public bool GetIsOkiniiri( int no, bool isTemp )
	{
		if( !isTemp ){
			// 所持モグ以上指定された
			if( NamekoNum <= no ){
				return false;
			}

			// インデックス払い出し不正
			if( no >= nameko.Count ){
				return false;
			}
			
			return nameko[ no ].IsOkiniiri;
		}
		
		// 所持モグ以上指定された
		if( TempNamekoNum <= no ){
			return false;
		}
		
		// インデックス払い出し不正
		if( no >= tempNameko.Count ){
			return false;
		}
		
		return tempNameko[ no ].IsOkiniiri;
	}

	public int GetNamekoZukanNum()
	{
		int num = 0;
		// Counts open kinds over all 4096 entries; the NamekoNum quest conditions use this count.
		for( int i = 0; i < NamekoKindMax; i++ ){
			if( NamekoZukanList[ i ].IsOpen() ){
				num++;
			}
		}
		return num;
	}

	public int DbgGetTansakuSec()
	{
		// そもそも有効になってないな
		if( DbgTansakuFlg == UserData.EnumDbgTansakuCycle.Default ){
			// Default gives -1, meaning no debug override; _1Sec gives 1 and any other value gives
			// 30.
			return -1;
		}
		if( DbgTansakuFlg == UserData.EnumDbgTansakuCycle._1Sec ){
			return 1;
		}
		return 30;
	}

	public bool GetIsCanCreateFood( string recipeId, FoodDataList fdl, ShokuzaiDataList idl, int num )
	{
		FoodData fd = fdl.getData( recipeId );

		// Checks the six ingredient slots and skips those whose id is not in the ingredient list.
		// Example: 2 per portion with num 3 while holding 5 gives 6 > 5, so the result is false.
		for( int i = 0; i < 6; i++ ){
			string id = fd.ShokuzaiData[ i ].id;
			ShokuzaiData data = idl.getData( id );
			if( data == null ){
				continue;
			}
			int no = data.No;
			int curNum = ShokuzaiItem[ no ];
			//材料が足りない
			if( fd.ShokuzaiData[ i ].num * num > curNum ){
				return false;
			}
			//最大所持数達成
			if( Ryouri[ fd.No ] + num > foodMax ){
				// Making num more portions would push the held food past foodMax (999).
				return false;
			}
			//最大所持数達成
			if( num > shokuzaiItemMax ){
				return false;
			}
		}

		return true;
	}

	public void CreateFood( string recipeId, FoodDataList fdl, ShokuzaiDataList sdl, int num )
	{
		// Nothing is consumed unless every check passes.
		if( !GetIsCanCreateFood( recipeId, fdl, sdl, num ) ){
			return;
		}

		FoodData fd = fdl.getData( recipeId );
		
		for( int i = 0; i < 6; i++ ){
			String id = fd.ShokuzaiData[ i ].id;
			ShokuzaiData data = sdl.getData( id );
			if( data == null ){
				continue;
			}
			int no = data.No;
			int curNum = ShokuzaiItem[ no ];

			//必要食材削減
			int use = fd.ShokuzaiData[ i ].num * num;
			// Uses num × the per-portion amount of each resolved ingredient, then adds num
			// portions of the food.
			UseItem( id, use, sdl );
		}

		//錬成したアイテムをnum個所持する
		addFood( fd.No, num );	
	}

	public int GetNakamiNum( FoodData fd, int nakamiNo )
	{
		// Returns -1 for slot numbers outside the six pot slots; fd is not read.
		if( nakamiNo < 0 || nakamiNo >= 6 ){
			return -1;
		}
		return nabe.nakami[ nakamiNo ];
	}

	public void Kikan( ShokuzaiDataList shokuzaiDataList )
	{
		int num = -1;

		// Each live slot adds one of every item id in its four 30-entry youki arrays, and
		// AddShokuzaiItem ignores ids outside the ingredient range. Slots past NamekoNum have
		// their youki cleared instead.
		for( int i = 0; i < nameko.Count; i++ ){
			if( i >= NamekoNum ){
				// 所持していないモグ枠
				nameko[ i ].ClearYouki();
				continue;
			}else{
				for( int j = 0; j < 30; j++ ){
					num = nameko[ i ].kotaiYouki[ j ];
					AddShokuzaiItem( num, 1 );
					num = nameko[ i ].ekitaiYouki[ j ];
					AddShokuzaiItem( num, 1 );
					num = nameko[ i ].konaYouki[ j ];
					AddShokuzaiItem( num, 1 );
					num = nameko[ i ].allYouki[ j ];
					AddShokuzaiItem( num, 1 );
				}
			}
		}
	}

	// クエストのクリア判定
	public List<String> EventClearCheck( QuestDataParentList edlp, FoodDataList fdl, out bool isExistEpilogue )
	{
		bool isExistClear = false;

		isExistEpilogue = false;

		List<String> newClearDataNoStrList = new List<String>();

		lock( GameDataInstance.instanceForLock ){
			// Scans every phase in the Doing state and parses its ClearConditions as
			// type:arguments. A met condition clears the phase and adds "quest:phase" to the
			// result.
			for( int questNoCount = 0; questNoCount < QuestNumMax; questNoCount++ ){
				for( int phaseNoCount = 0; phaseNoCount < QuestPhaseNumMax; phaseNoCount++ ){
					String questNo = string.Format( "{0}:{1}", questNoCount, phaseNoCount );
					if( questSaveData[ questNoCount ].Phase[ phaseNoCount ].State == CQuestPhase.OpenState.Doing ){
						QuestDataList qdl = edlp.GetData( questNoCount );
						// Phases without quest data are skipped.
						if( qdl == null ){
							continue;
						}
						
						QuestData ed = qdl.getData( phaseNoCount );
						if( ed == null ){
							continue;
						}
						
						String[] splitArray = ed.ClearConditions.Split(':');
						
						AppHelper.EventClearConditionType clearType = AppHelper.GetEventClearConditionType( splitArray[ 0 ] );
						//無条件
						if( clearType == AppHelper.EventClearConditionType.Init ){
							// Init conditions clear at once.
							questSaveData[ questNoCount ].Phase[ phaseNoCount ].SetClear();
							UnityEngine.Debug.Log("CLEAR●イベント(" + questNoCount + ")-(" + phaseNoCount + ")" );
							newClearDataNoStrList.Add( questNo );
							// The quest itself becomes clear once GetIsClear agrees, and only if
							// it was not already clear.
							if( !questSaveData[ questNoCount ].IsClear && questSaveData[ questNoCount ].GetIsClear( systemScene.QuestDataParentListProp.GetData( questNoCount ) ) ){
								questSaveData[ questNoCount ].IsClear = true;
								isExistClear = true;
							}
						//もぐだま数のときに○○
						}else if( clearType == AppHelper.EventClearConditionType.NamekoNum ){
							// NamekoNum clears when the number of open encyclopedia kinds reaches
							// the argument; for example, type:10 needs 10 open kinds.
							int namekoNum = int.Parse( splitArray[ 1 ] );
							int namekoZukanNum = this.GetNamekoZukanNum();
							if( namekoZukanNum >= namekoNum ){
								questSaveData[ questNoCount ].Phase[ phaseNoCount ].SetClear();
								UnityEngine.Debug.Log("CLEAR●イベント(" + questNoCount + ")-(" + phaseNoCount + ")" );
								newClearDataNoStrList.Add( questNo );
								if( !questSaveData[ questNoCount ].IsClear && questSaveData[ questNoCount ].GetIsClear( systemScene.QuestDataParentListProp.GetData( questNoCount ) ) ){
									questSaveData[ questNoCount ].IsClear = true;
									isExistClear = true;
								}
							}
						//発見条件
						}else if( clearType == AppHelper.EventClearConditionType.NamekoDiscover ){
							String namekoId = splitArray[ 1 ];
							// NamekoDiscover clears when the named kind is open in the
							// encyclopedia.
							int namekoNo = AppHelper.GetNamekoNoFromId( namekoId );
							//もぐ図鑑が発見状態だったら
							if( NamekoZukanList[ namekoNo ].IsOpen() ){
								questSaveData[ questNoCount ].Phase[ phaseNoCount ].SetClear();
								UnityEngine.Debug.Log("CLEAR●イベント(" + questNoCount + ")-(" + phaseNoCount + ")" );
								newClearDataNoStrList.Add( questNo );
								if( !questSaveData[ questNoCount ].IsClear && questSaveData[ questNoCount ].GetIsClear( systemScene.QuestDataParentListProp.GetData( questNoCount ) ) ){
									questSaveData[ questNoCount ].IsClear = true;
									isExistClear = true;
								}
							}
							
						//クッキング条件
						}else if( clearType == AppHelper.EventClearConditionType.Recipe ){
							
							// Recipe takes a food id and an optional count, default 1, and
							// compares the count with the phase's Value once the food is open in
							// the food encyclopedia.
							int foodNo = AppHelper.GetFoodNoFromId( splitArray[ 1 ] );

							if( this.foodZukanList[ foodNo ].IsOpen() ){

								Debug.Log("m = " + foodNo);
								Debug.Log("fdl.getData(m) = " + fdl.getData( foodNo ));

								if( fdl.getData( foodNo ) == null ){
									// A food missing from the list stops the phase loop, so this
									// quest's remaining phases wait for a later call.
									break;
								}

								int conditionNum = 0;
								if( splitArray.Length > 2 ){
									conditionNum = int.Parse( splitArray[ 2 ] );
								}else{
									conditionNum = 1;
								}

								if( conditionNum <= questSaveData[ questNoCount ].Phase[ phaseNoCount ].Value ){
									newClearDataNoStrList.Add( questNo );
									questSaveData[ questNoCount ].Phase[ phaseNoCount ].SetClear();
									if( !questSaveData[ questNoCount ].IsClear && questSaveData[ questNoCount ].GetIsClear( systemScene.QuestDataParentListProp.GetData( questNoCount ) ) ){
										questSaveData[ questNoCount ].IsClear = true;
										isExistClear = true;
									}
								}

							}
						//まもだま引き寄せ条件
						}else if( clearType == AppHelper.EventClearConditionType.Obikiyose ){
							// Obikiyose and Ageru take their target from the third field and
							// compare it with the phase's Value.
							int conditionNum = int.Parse( splitArray[ 2 ] );
							if( conditionNum <= questSaveData[ questNoCount ].Phase[ phaseNoCount ].Value ){
								newClearDataNoStrList.Add( questNo );
								questSaveData[ questNoCount ].Phase[ phaseNoCount ].SetClear();
								if( !questSaveData[ questNoCount ].IsClear && questSaveData[ questNoCount ].GetIsClear( systemScene.QuestDataParentListProp.GetData( questNoCount ) ) ){
									questSaveData[ questNoCount ].IsClear = true;
									isExistClear = true;
								}
							}
						//あげた
						}else if( clearType == AppHelper.EventClearConditionType.Ageru ){
							int conditionNum = int.Parse( splitArray[ 2 ] );
							if( conditionNum <= questSaveData[ questNoCount ].Phase[ phaseNoCount ].Value ){
								newClearDataNoStrList.Add( questNo );
								questSaveData[ questNoCount ].Phase[ phaseNoCount ].SetClear();
								if( !questSaveData[ questNoCount ].IsClear && questSaveData[ questNoCount ].GetIsClear( systemScene.QuestDataParentListProp.GetData( questNoCount ) ) ){
									questSaveData[ questNoCount ].IsClear = true;
									isExistClear = true;
								}
							}
						//好感度
						}else if( clearType == AppHelper.EventClearConditionType.Level ){
							String iText = splitArray[ 1 ];
							int no = AppHelper.GetNamekoNoFromId( iText );
							// Level clears when the named kind's OpenLevel reaches the third
							// field.
							if( NamekoZukanList[ no ].OpenLevel >= int.Parse( splitArray[ 2 ] ) ){
								newClearDataNoStrList.Add( questNo );
								questSaveData[ questNoCount ].Phase[ phaseNoCount ].SetClear();
								if( !questSaveData[ questNoCount ].IsClear && questSaveData[ questNoCount ].GetIsClear( systemScene.QuestDataParentListProp.GetData( questNoCount ) ) ){
									questSaveData[ questNoCount ].IsClear = true;
									isExistClear = true;
								}
							}
						//ストーリー
						}else if( clearType == AppHelper.EventClearConditionType.Story ){

						}
					}
				}
			}
		}

		// Entries come in quest order, then phase order.
		return newClearDataNoStrList;
	}

	public bool GetIsNamekoZukanKoushin()
	{
		// True if any encyclopedia kind is still in the New state.
		for( int i = 0; i < NamekoKindMax; i++ ){
			if( NamekoZukanList[ i ].State == NamekoZukanData.OpenState.New ){
				return true;
			}
		}
		return false;
	}

	public bool GetIsZukanRyouriKoushin()
	{
		// Only New entries that have also been cooked count.
		for( int i = 0; i < FoodKindMax; i++ ){
			if( foodZukanList[ i ].State == FoodZukanData.OpenState.New && foodZukanList[ i ].IsCooked == true ){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 各フェーズの仮開放状態を開放状態にする
	/// </summary>
	/// <param name="edlp"></param>
	public void SetPreOpenToOpenAll( QuestDataParentList edlp )
	{
		for( int questNoCount = 0; questNoCount < QuestNumMax; questNoCount++ ){
			for( int phaseNoCount = 0; phaseNoCount < QuestPhaseNumMax; phaseNoCount++ ){
				// Promotes every phase that has quest data; phases without data are left as they
				// are.
				QuestDataList qdl = edlp.GetData( questNoCount );
				if( qdl == null ){
					continue;
				}
				QuestData qd = qdl.getData( phaseNoCount );
				if( qd == null ){
					continue;
				}
				questSaveData[ questNoCount ].Phase[ phaseNoCount ].SetPreOpenToOpen();
			}
		}

	}

	public List<String> EventOpenCheck( QuestDataParentList edlp, FoodDataList fdl )
	{
		List<String> newDispedInfoQuestPhaseStr = new List<String>();

		lock( GameDataInstance.instanceForLock ){
			// For each phase with quest data, first promote any pre-open state left by an earlier
			// call, then evaluate Close phases. A newly met phase becomes PreOpen, so it reaches
			// Open on the next call or through SetPreOpenToOpenAll.
			for( int questNoCount = 0; questNoCount < QuestNumMax; questNoCount++ ){
				bool isOpen = false;
				for( int phaseNoCount = 0; phaseNoCount < QuestPhaseNumMax; phaseNoCount++ ){
					QuestDataList qdl = edlp.GetData( questNoCount );
					if( qdl == null ){
						continue;
					}
					QuestData ed = qdl.getData( phaseNoCount );
					if( ed == null ){
						continue;
					}

					//バグ回避のため
					questSaveData[ questNoCount ].Phase[ phaseNoCount ].SetPreOpenToOpen();
					
					if( questSaveData[ questNoCount ].Phase[ phaseNoCount ].State == CQuestPhase.OpenState.Close ){
						String openConCollection = ed.OpenConditions;
						bool isPreOpen = false;
						// A whole condition string of the Init type opens the phase without
						// further checks.
						if( AppHelper.GetEventOpenConditionType( openConCollection ) == AppHelper.EventOpenConditionType.Init ){
							questSaveData[ questNoCount ].Phase[ phaseNoCount ].SetPreOpen();
							UnityEngine.Debug.Log("OPEN *** INIT EVENT (" + questNoCount + ")-(" + phaseNoCount + ")" );
							isPreOpen = true;
						}else{
							isPreOpen = true;
							// Otherwise the conditions are comma-separated type:args items, and
							// all of them must hold; the first failing one stops the scan, and an
							// unrecognised type counts as failing.
							String[] splitArray = openConCollection.Split( ',' );
							
							foreach( String openCon in splitArray ){
								bool isIPreOpen = false;
								String[] splitArray2 = openCon.Split( ':' );
								AppHelper.EventOpenConditionType type = AppHelper.GetEventOpenConditionType( splitArray2[ 0 ] );

								if( type == AppHelper.EventOpenConditionType.Clear ){
									// Clear, Open and NotClear name a quest and a phase; for
									// example, type:3:1 checks phase 1 of quest 3.
									int no = int.Parse( splitArray2[ 1 ] );
									int id = int.Parse( splitArray2[ 2 ] );
									if( questSaveData[ no ].Phase[ id ].IsClear() ){
										isIPreOpen = true;
									}
								}else if( type == AppHelper.EventOpenConditionType.Open ){
									int no = int.Parse( splitArray2[ 1 ] );
									int id = int.Parse( splitArray2[ 2 ] );
									if( questSaveData[ no ].Phase[ id ].IsOpened() ){
										isIPreOpen = true;
									}
								}else if( type == AppHelper.EventOpenConditionType.NotClear ){
									int no = int.Parse( splitArray2[ 1 ] );
									int id = int.Parse( splitArray2[ 2 ] );
									if( !questSaveData[ no ].Phase[ id ].IsClear() ){
										isIPreOpen = true;
									}
								}else if( type == AppHelper.EventOpenConditionType.NamekoDiscover ){
									// NamekoDiscover and NamekoNotDiscover test whether the named
									// kind is open in the encyclopedia.
									String iText = splitArray2[ 1 ];
									int no = AppHelper.GetNamekoNoFromId( iText );
									if( NamekoZukanList[ no ].IsOpen() ){
										UnityEngine.Debug.Log( iText + " : Nameko Is Discoverd  " + questNoCount + " - " + phaseNoCount );
										isIPreOpen = true;
									}else{
										UnityEngine.Debug.Log( iText + " : Nameko Is Not Discoverd  " + questNoCount + " - " + phaseNoCount );
									}
								}else if( type == AppHelper.EventOpenConditionType.NamekoNotDiscover ){
									String iText = splitArray2[ 1 ];
									int no = AppHelper.GetNamekoNoFromId( iText );
									if( !NamekoZukanList[ no ].IsOpen() ){
										isIPreOpen = true;
									}
								}else if( type == AppHelper.EventOpenConditionType.NamekoNum ){
									int no = int.Parse( splitArray2[ 1 ] );
									int namekoZukanNum = this.GetNamekoZukanNum();
									if( namekoZukanNum >= no ){
										isIPreOpen = true;
									}
								}else if( type == AppHelper.EventOpenConditionType.PrevOnePhaseClear ){
									// PrevOnePhaseClear looks at the previous quest, so it always
									// fails for quest 0.
									if( questNoCount > 0 ){
										if( questSaveData[ questNoCount - 1 ].IsClearOnePhase() ){
											isIPreOpen = true;
										}
									}
								}
								
								if( !isIPreOpen ){
									isPreOpen = false;
									break;
								}
							}
							if( isPreOpen ){
								questSaveData[ questNoCount ].Phase[ phaseNoCount ].SetPreOpen();
								UnityEngine.Debug.Log("OPEN *** EVENT (" + questNoCount + ")-(" + phaseNoCount + ")" );

								// Phases opened before IsOpeningDone is set are marked as checked
								// at once.
								if( !IsOpeningDone ){
									questSaveData[ questNoCount ].Phase[ phaseNoCount ].IsChecked = true;
								}
							}
						}
						if( isPreOpen ){
							// Only phase 0 of a quest is reported, as "quest:0".
							if( phaseNoCount == 0 ){
								String questNo = string.Format( "{0}:{1}", questNoCount, phaseNoCount );
								newDispedInfoQuestPhaseStr.Add( questNo );
							}
							// Additions run for each newly opened phase. Recipe marks an unopened
							// food New and raises both new-recipe flags; Hakensaki opens that
							// destination's flag.
							String[] splitArray00 = ed.Addition.Split( ',' );
							for( int splitArray00Count = 0; splitArray00Count < splitArray00.Length; splitArray00Count++ ){
								String[] splitArray = splitArray00[ splitArray00Count ].Split( ':' );
								
								AppHelper.EventAdditionType typeAdd = AppHelper.GetEventAdditionType( splitArray[ 0 ] );
								if( typeAdd == AppHelper.EventAdditionType.Recipe ){
									String iText = splitArray[ 1 ];
									UnityEngine.Debug.Log( "recipeId = " + iText );
									int no = fdl.getData( iText ).No;
									if( !foodZukanList[ no ].IsOpen() ){
										foodZukanList[ no ].State = FoodZukanData.OpenState.New;
										UnityEngine.Debug.Log( "ADD RECIPE--------NO(" + no + ") ID(" + iText + ")" );

										NewRecipeFlag = true;
										NewRecipeLookFlag = true;

									}
								}else if( typeAdd == AppHelper.EventAdditionType.Hakensaki ){
									String iText = splitArray[ 1 ];
									int no = systemScene.HakensakiDataListProp.getData( iText ).No;
									AppHelper.GetUserData().HakensakiOpenInfo[ no ] = true;
								}else if( typeAdd == AppHelper.EventAdditionType.Story ){

								}
							}
							isOpen = true;
						}
					}
				}
			}
		}

		return newDispedInfoQuestPhaseStr;
	}
	/// <summary>
	/// プロローグが存在するか判定する
	/// </summary>
	/// <param name="questNo"></param>
	public bool PrologueCheck( int questNo )
	{
		// True if any entry for this quest has the category "pro".
		bool result = false;
		List<QuestProEpiData> qpeListList = systemScene.QuestProEpiDataListProp.GetData( questNo );
		if( qpeListList != null ){
			for( int num = 0; num < qpeListList.Count; num++ ){
				QuestProEpiData qpe = qpeListList[ num ];
				if( qpe.QuestNo != questNo ){
					continue;
				}
				if( qpe.Category.CompareTo( "pro" ) == 0 ){
					result = true;
					break;
				}
			}
		}
		return result;
	}


	/// <summary>
	/// プロローグを追加する
	/// </summary>
	/// <param name="questNo"></param>
	public void AddPrologue( int questNo )
	{
		bool result = false;
		// Queues every "pro" entry of the quest in list order: Type 0 as text, 1 as an image and 2
		// as an animation.
		List<QuestProEpiData> qpeListList = systemScene.QuestProEpiDataListProp.GetData( questNo );
		if( qpeListList != null ){
			for( int num = 0; num < qpeListList.Count; num++ ){
				QuestProEpiData qpe = qpeListList[ num ];
				if( qpe.QuestNo != questNo ){
					continue;
				}
				if( qpe.Category.CompareTo( "pro" ) == 0 ){
					if( qpe.Type == 0 ){
						MesWin07Component.AddText( qpe.Val1, qpe.StartLine, qpe.LineNum, qpe.Phase, questNo, false );
					}else if( qpe.Type == 1 ){
						MesWin07Component.AddImg( qpe.Val1, qpe.StartLine, qpe.LineNum, qpe.Left, qpe.Top, qpe.W, qpe.H, qpe.Phase, questNo, false );
					}else if( qpe.Type == 2 ){
						MesWin07Component.AddAnim( qpe.Val1, qpe.StartLine, qpe.LineNum, qpe.Phase, questNo );
					}
				}
			}
		}
	}
	/// <summary>
	/// エピローグを未表示の状態で表示する。
	/// </summary>
	/// <param name="questNo"></param>
	public bool EpilogueCheck( int questNo, bool isForcePlayEpilogue )
	{
		bool result = false;
		// Queues "epi" entries only for a cleared quest whose epilogue has not been shown, unless
		// forced; a failed check stops at the first "epi" entry. It does not mark the epilogue as
		// shown.
		List<QuestProEpiData> qpeListList = systemScene.QuestProEpiDataListProp.GetData( questNo );
		if( qpeListList != null ){
			for( int num = 0; num < qpeListList.Count; num++ ){
				QuestProEpiData qpe = qpeListList[ num ];
				if( qpe.QuestNo != questNo ){
					continue;
				}
				if( qpe.Category.CompareTo( "epi" ) == 0 ){
					// クエスト未達成（フェーズクリアでなくてストーリークリア、未達成）
					if( !AppHelper.GetUserData().QuestSaveDataProp[ questNo ].IsClear ){
						break;
					}
					// エピローグをこのロケーションで表示済みで、かつ強制表示が外れているとき
					if( !isForcePlayEpilogue && AppHelper.GetUserData().QuestSaveDataProp[ questNo ].IsDispedEpilogue ){
						break;
					}
					//エピローグを表示する。
					result = true;
					if( qpe.Type == 0 ){
						MesWin07Component.AddText( qpe.Val1, qpe.StartLine, qpe.LineNum, qpe.Phase, questNo, false );
					}else if( qpe.Type == 1 ){
						MesWin07Component.AddImg( qpe.Val1, qpe.StartLine, qpe.LineNum, qpe.Left, qpe.Top, qpe.W, qpe.H, qpe.Phase, questNo, false );
					}else if( qpe.Type == 2 ){
						MesWin07Component.AddAnim( qpe.Val1, qpe.StartLine, qpe.LineNum, qpe.Phase, questNo );
					}
				}
			}
		}
		return result;
	}

	public void SetEventClear( QuestData data )
	{
		int questNo = data.QuestNo;
		int phaseNo = data.PhaseNo;
		// Clears the phase; a key phase also clears the whole quest.
		var _tmp = questSaveData[ questNo ];
		_tmp.Phase[ phaseNo ].SetClear();
		if( data.IsKey ){
			_tmp.IsClear = true;
		}
		return;
	}

	public bool IsObikiyoseOver()
	{
		// True when owned plus waiting nameko exceed namekoNumMax, 100.
		if( this.NamekoNum + this.TempNamekoNum > namekoNumMax ){
			return true;
		}
		return false;
	}

	public int GetOdekakeNamekoNum()
	{
		int num = 0;
		// Scans every slot of both lists, live or not, and counts those on First.
		for( int i = 0; i < nameko.Count; i++ ){
			if( nameko[ i ].TeamNo == TeamManager.EnumTeamNo.First ){
				num ++;
			}
		}
		for( int i = 0; i < tempNameko.Count; i++ ){
			if( tempNameko[ i ].TeamNo == TeamManager.EnumTeamNo.First ){
				num ++;
			}
		}
		return num;
	}


	public bool IsOdekakeNamekoOver()
	{
		int num = GetOdekakeNamekoNum();
		// True when more than NamekoOdekakeMaxDef (50) are on First.
		if( num > NamekoOdekakeMaxDef ){
			return true;
		}
		return false;
	}

	public List<String> GetDoingQuestPhaseNo()
	{
		List<String> doingQuestPhaseNoStr = new List<String>();
		int questNoIndex = -1;
		int phaseNoIndex = -1;
		for( int questNoCount = 0; questNoCount < QuestNumMax; questNoCount++ ){
			for( int phaseNoCount = 0; phaseNoCount < QuestPhaseNumMax; phaseNoCount++ ){
				String questNo = string.Format( "{0}:{1}", questNoCount, phaseNoCount );
				// Collects "quest:phase" strings for Doing phases, in quest order and then phase
				// order.
				if( questSaveData[ questNoCount ].Phase[ phaseNoCount ].State == CQuestPhase.OpenState.Doing ){
					questNoIndex = questNoCount;
					phaseNoIndex = phaseNoCount;

					String str = questNoCount + ":" + phaseNoCount;
					doingQuestPhaseNoStr.Add( str );
				}
			}
		}
		return doingQuestPhaseNoStr;
	}

	public bool OpenCurrentQuestWindow( MesWin07Component mesWin07, Action onFinish )
	{
		List<String> doingQuestPhaseNoStr = GetDoingQuestPhaseNo();
		// With no Doing phase there is no window to open.
		if( doingQuestPhaseNoStr.Count == 0 ){
			return false;
		}
		
		bool isCreated = false;
		int windowIndex = 0;
		for( int questCount = 0; questCount < doingQuestPhaseNoStr.Count; questCount ++ ){
			String[] dqpns = doingQuestPhaseNoStr[ questCount ].Split(':');
			int dqpn1 = int.Parse( dqpns[ 0 ] );
			int dqpn2 = int.Parse( dqpns[ 1 ] );
			UnityEngine.Debug.Log("questNo = " + dqpn1 );
			UnityEngine.Debug.Log("phaseNo = " + dqpn2 );
			//表示済なら
			if( questSaveData[ dqpn1 ].Phase[ dqpn2 ].IsDispedInfo ){
				continue;
			}
			
			lock( GameDataInstance.instanceForLock ){
				QuestInfoDataList qdl = systemScene.QuestInfoDataListProp;
				List<QuestInfoData> qidl = qdl.GetData( dqpn1 );
				bool isFirstQuestInfo = false;
				int firstQuestInfo = 0;
				// Uses the first QuestInfoData entry whose Phase matches; a phase without one is
				// skipped.
				for( firstQuestInfo = 0; firstQuestInfo < qidl.Count; firstQuestInfo ++ ){
					if( qidl[ firstQuestInfo ].Phase == dqpn2 ){
						isFirstQuestInfo = true;
						break;
					}
				}
				if( !isFirstQuestInfo ){
					continue;
				}
				
				QuestDataParentList edlp = systemScene.QuestDataParentListProp;
				QuestInfoData qid = qidl[ firstQuestInfo ];
				int newWindowIndex = windowIndex;
				if( qid.Type == 0 ){
					String val1 = qid.Val1;
					// {num1} becomes the phase's progress Value, shown as at least 0, and {num2}
					// becomes the target from the phase's clear condition. For example, Value 2
					// with target 5 puts "2" and "5" in place of the placeholders.
					if( val1.IndexOf( "{num1}" ) >= 0 ){
						int num1 = questSaveData[ dqpn1 ].Phase[ dqpn2 ].Value;
						if( num1 < 0 ){
							num1 = 0;
						}
						val1 = val1.Replace( "{num1}", num1.ToString() );
					}
					QuestDataList qdlIsChallenge = edlp.GetData( dqpn1 );
					QuestData qdIsChallenge = qdlIsChallenge.getData( dqpn2 );
					int num2 = AppHelper.GetClearConditionValue( qdIsChallenge.ClearConditions );
					
					if( val1.IndexOf( "{num2}" ) >= 0 ){
						val1 = val1.Replace( "{num2}", num2.ToString() );
					}
					MesWin07Component.AddText( val1, qid.StartLine, qid.LineNum, newWindowIndex, dqpn1, qdIsChallenge.IsChallenge );
					isCreated = true;
				}else if( qid.Type == 1 ){
					MesWin07Component.AddImg( qid.Val1, qid.StartLine, qid.LineNum, qid.Left, qid.Top, qid.W, qid.H, newWindowIndex, dqpn1, false );
					isCreated = true;
				}else if( qid.Type == 2	 ){
					MesWin07Component.AddAnim( qid.Val1, qid.StartLine, qid.LineNum, newWindowIndex, dqpn1 );
					isCreated = true;

				}
				
				MesWin07Component.SetClearFlags( newWindowIndex, false );
				// The window index advances for every matched phase, so windows are numbered 0, 1,
				// 2 in quest order.
				windowIndex ++;
			}	
		}
		//1個でも表示できたならば
		if( isCreated ){
			// When the dialog closes, onFinish runs, the window is cleared, and every Doing phase
			// in the list is marked shown, including phases skipped above.
			MesWin07Component.OpenOkDialog(
				SystemScene.ForCoroutineObj,
				delegate{
					onFinish();
					mesWin07.Clear();
					for( int fqi = 0; fqi < doingQuestPhaseNoStr.Count; fqi++ ){
						String[] dqpns2 = doingQuestPhaseNoStr[ fqi ].Split( ':' );
						int dqpn21 = int.Parse( dqpns2[ 0 ] );
						int dqpn22 = int.Parse( dqpns2[ 1 ] );
						questSaveData[ dqpn21 ].Phase[ dqpn22 ].IsDispedInfo = true;
					}
				},
				false,
				MesWin07Component.DialogType.QuestOpen
			);
		}
		return isCreated;
	}
}//UserData
