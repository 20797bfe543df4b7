/// <summary>
/// 127 integer ids, numbered 1 through 127 with no gaps or repeats. Most come in series that share
/// a name stem and differ only by a trailing number. Each series takes a consecutive block of ids,
/// in the order of those numbers. AchievementNum closes the class and equals both the highest id
/// and the count of ids.
/// </summary>
public static class AchId
{
	/// <summary>
	/// Ids 1 to 6 form one series with suffixes 1, 10, 20, 40, 100 and 200.
	/// </summary>
	public const int Ryouri1 = 1;
	
	public const int Ryouri10 = 2;
	
	public const int Ryouri20 = 3;
	
	public const int Ryouri40 = 4;
	
	public const int Ryouri100 = 5;
	
	public const int Ryouri200 = 6;
	
	/// <summary>
	/// Ids 7 and 8 stand alone between two six-member series.
	/// </summary>
	public const int Kamau1 = 7;
	
	public const int StuffItem1 = 8;
	
	/// <summary>
	/// Ids 9 to 14 repeat the 1-to-200 suffix pattern; Haken24H, id 112, sits outside this block.
	/// </summary>
	public const int Haken1 = 9;
	
	public const int Haken10 = 10;
	
	public const int Haken20 = 11;
	
	public const int Haken40 = 12;
	
	public const int Haken100 = 13;
	
	public const int Haken200 = 14;
	
	public const int BokuranoMapTouha = 15;
	
	/// <summary>
	/// Ids 16 to 23 pair Shou1 and Dai1 variants for four stems, in alternating order.
	/// </summary>
	public const int HukenkouDrinkShou1 = 16;
	
	public const int HukenkouDrinkDai1 = 17;
	
	public const int KenkouDrinkShou1 = 18;
	
	public const int KenkouDrinkDai1 = 19;
	
	public const int JitanDrinkShou1 = 20;
	
	public const int JitanDrinkDai1 = 21;
	
	public const int OtokuDrinkShou1 = 22;
	
	public const int OtokuDrinkDai1 = 23;
	
	/// <summary>
	/// This series starts at suffix 10 rather than 1, so it has five members, ids 24 to 28.
	/// </summary>
	public const int Drink10 = 24;
	
	public const int Drink20 = 25;
	
	public const int Drink40 = 26;
	
	public const int Drink100 = 27;
	
	public const int Drink200 = 28;
	
	public const int Tamago1 = 29;
	
	/// <summary>
	/// Six members, ids 30 to 35, with suffixes 1, 10, 40, 100, 200 and 500; there is no 20.
	/// </summary>
	public const int BaikyakuTuujouShokuzai1 = 30;
	
	public const int BaikyakuTuujouShokuzai10 = 31;
	
	public const int BaikyakuTuujouShokuzai40 = 32;
	
	public const int BaikyakuTuujouShokuzai100 = 33;
	
	public const int BaikyakuTuujouShokuzai200 = 34;
	
	public const int BaikyakuTuujouShokuzai500 = 35;
	
	/// <summary>
	/// Ids 36 to 41 use the 1-to-200 suffix pattern.
	/// </summary>
	public const int BaikyakuZokuseiShokuzai1 = 36;
	
	public const int BaikyakuZokuseiShokuzai10 = 37;
	
	public const int BaikyakuZokuseiShokuzai20 = 38;
	
	public const int BaikyakuZokuseiShokuzai40 = 39;
	
	public const int BaikyakuZokuseiShokuzai100 = 40;
	
	public const int BaikyakuZokuseiShokuzai200 = 41;
	
	/// <summary>
	/// Five members, ids 42 to 46, ending at suffix 100 with no 200.
	/// </summary>
	public const int BaikyakuDrink1 = 42;
	
	public const int BaikyakuDrink10 = 43;
	
	public const int BaikyakuDrink20 = 44;
	
	public const int BaikyakuDrink40 = 45;
	
	public const int BaikyakuDrink100 = 46;
	
	public const int BaikyakuExFood1 = 47;
	
	public const int BaikyakuExFood10 = 48;
	
	public const int BaikyakuExFood20 = 49;
	
	public const int BaikyakuExFood40 = 50;
	
	public const int BaikyakuExFood100 = 51;
	
	public const int BaikyakuExFood200 = 52;
	
	/// <summary>
	/// Seven members, ids 53 to 59, running up to suffix 500.
	/// </summary>
	public const int Kounyuu1 = 53;
	
	public const int Kounyuu10 = 54;
	
	public const int Kounyuu20 = 55;
	
	public const int Kounyuu40 = 56;
	
	public const int Kounyuu100 = 57;
	
	public const int Kounyuu200 = 58;
	
	public const int Kounyuu500 = 59;
	
	public const int Urikire1 = 60;
	
	/// <summary>
	/// Ids 61 to 96 are six back-to-back six-member blocks, each with suffixes 1, 10, 20, 40, 100
	/// and 200.
	/// </summary>
	public const int RecipeRyouriSakusei1 = 61;
	
	public const int RecipeRyouriSakusei10 = 62;
	
	public const int RecipeRyouriSakusei20 = 63;
	
	public const int RecipeRyouriSakusei40 = 64;
	
	public const int RecipeRyouriSakusei100 = 65;
	
	public const int RecipeRyouriSakusei200 = 66;

	public const int RecipeDrinkSakusei1 = 67;
	
	public const int RecipeDrinkSakusei10 = 68;
	
	public const int RecipeDrinkSakusei20 = 69;
	
	public const int RecipeDrinkSakusei40 = 70;
	
	public const int RecipeDrinkSakusei100 = 71;
	
	public const int RecipeDrinkSakusei200 = 72;
	
	public const int RecipeExFoodSakusei1 = 73;
	
	public const int RecipeExFoodSakusei10 = 74;
	
	public const int RecipeExFoodSakusei20 = 75;
	
	public const int RecipeExFoodSakusei40 = 76;
	
	public const int RecipeExFoodSakusei100 = 77;
	
	public const int RecipeExFoodSakusei200 = 78;
	
	public const int RecipeRyouri1 = 79;
	
	public const int RecipeRyouri10 = 80;
	
	public const int RecipeRyouri20 = 81;
	
	public const int RecipeRyouri40 = 82;
	
	public const int RecipeRyouri100 = 83;
	
	public const int RecipeRyouri200 = 84;
	
	public const int RecipeDrink1 = 85;
	
	public const int RecipeDrink10 = 86;
	
	public const int RecipeDrink20 = 87;
	
	public const int RecipeDrink40 = 88;
	
	public const int RecipeDrink100 = 89;
	
	public const int RecipeDrink200 = 90;
	
	public const int RecipeExFood1 = 91;
	
	public const int RecipeExFood10 = 92;
	
	public const int RecipeExFood20 = 93;
	
	public const int RecipeExFood40 = 94;
	
	public const int RecipeExFood100 = 95;
	
	public const int RecipeExFood200 = 96;
	
	/// <summary>
	/// Four single ids, 97 to 100, one per stem.
	/// </summary>
	public const int HaruRyouri1 = 97;
	
	public const int NatuRyouri1 = 98;
	
	public const int AkiRyouri1 = 99;
	
	public const int HuyuRyouri1 = 100;
	
	/// <summary>
	/// Ids 101 to 106 use suffixes 2, 5, 10, 20, 50 and 100.
	/// </summary>
	public const int MoguZukan2 = 101;
	
	public const int MoguZukan5 = 102;
	
	public const int MoguZukan10 = 103;
	
	public const int MoguZukan20 = 104;
	
	public const int MoguZukan50 = 105;
	
	public const int MoguZukan100 = 106;
	
	/// <summary>
	/// Ids 107 to 110 use suffixes 3, 5, 10 and 20.
	/// </summary>
	public const int Omoide3 = 107;
	
	public const int Omoide5 = 108;
	
	public const int Omoide10 = 109;
	
	public const int Omoide20 = 110;
	
	/// <summary>
	/// Ids 111 to 123 are standalone entries.
	/// </summary>
	public const int Opening = 111;
	
	public const int Haken24H = 112;
	
	public const int Ohukuro1 = 113;
	
	public const int Hosonaga1 = 114;
	
	public const int Stamina1 = 115;
	
	public const int Sweet1 = 116;
	
	public const int Spicy1 = 117;
	
	public const int Rich1 = 118;
	
	public const int KeyShokuzaiZenbu = 119;
	
	public const int Zokusei0Mogu = 120;
	
	public const int Hayagui = 121;
	
	public const int Kodakusan = 122;
	
	public const int ObachanTap1 = 123;
	
	/// <summary>
	/// The last series, ids 124 to 127, uses suffixes 2 to 5.
	/// </summary>
	public const int Renjitu2 = 124;
	
	public const int Renjitu3 = 125;
	
	public const int Renjitu4 = 126;
	
	public const int Renjitu5 = 127;
	
	/// <summary>
	/// Equals Renjitu5 because ids start at 1 with no gaps. Storage indexed directly by id
	/// therefore needs AchievementNum + 1 slots, or it must use id − 1 as the index.
	/// </summary>
	public const int AchievementNum = 127;
}
