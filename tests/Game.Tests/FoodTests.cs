using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The fridge list, feeding, attracting with food, cooking, and the packed lunches taken on departure.
public class FoodTests
{
	/// <summary>A dish as the food loader builds it: all six recipe rows and five character slots filled.</summary>
	static FoodData Food(int no, int haramochi, int exp, params (string id, int num)[] recipe)
	{
		// Ids are zero-padded to five digits, as food_00000 for dish 0, and the tests look dishes
		// up by them.
		var fd = new FoodData { No = no, Id = string.Format("food_{0:00000}", no), Name = "f" + no, Haramochi = haramochi, Exp = exp };
		for (int i = 0; i < FoodDataList.ShokuzaiKindMax; i++)
			fd.ShokuzaiData[i] = i < recipe.Length ? new RecipeShokuzaiData { id = recipe[i].id, num = recipe[i].num } : new RecipeShokuzaiData();
		// An empty id means the slot draws no character; BootWithLure fills two of them.
		for (int i = 0; i < FoodDataList.AppearNamekoMax; i++) fd.NamekoId[i] = string.Empty;
		return fd;
	}

	static UserData BootWithFood(params FoodData[] foods)
	{
		GameHost.Boot();
		GameHost.GiveNamekoData();
		var fdl = new FoodDataList();
		fdl.Data.AddRange(foods);
		GameHost.Sys.FoodDataListProp = fdl;
		return GameHost.User;
	}

	/// <summary>A dish that draws "nmk_00000" with weight 0 and "nmk_00001" with weight 100.</summary>
	static UserData BootWithLure()
	{
		var fd = Food(0, 1, 10);
		// With weight 0, nmk_00000 is never drawn, so every draw in these tests must give
		// nmk_00001.
		fd.NamekoId[0] = "nmk_00000"; fd.NamekoKakuritsu[0] = 0;
		fd.NamekoId[1] = "nmk_00001"; fd.NamekoKakuritsu[1] = 100;
		return BootWithFood(fd);
	}

	static string[] Ids(ReizoukoPlateParent list) { return list.FoodList.Select(d => d.id).ToArray(); }

	[Fact]
	public void FridgeListsOpenFoodWithCountsAndSorts()
	{
		// InitData opens dish 0 with 20 portions; dish 3 stays closed and is not listed.
		var u = BootWithFood(Food(0, 2, 30, ("sozai_001", 1)), Food(1, 3, 10, ("sozai_000", 1)), Food(2, 1, 20), Food(3, 5, 50));
		// New and Open both count as opened for the list.
		u.FoodZukanListProp[1].State = FoodZukanData.OpenState.New;
		u.FoodZukanListProp[2].State = FoodZukanData.OpenState.Open;
		u.addFood(1, 5);
		u.addFood(2, 30);
		// One sozai_000 is exactly dish 1's recipe, so it can be cooked, while dish 0 needs a
		// sozai_001 that is not in stock.
		u.ShokuzaiItem[0] = 1;
		u.ScrollParam.reizoukoScrollParam.sortType = (int)ReizoukoList.EnumSortType.Num;
		u.ScrollParam.reizoukoScrollParam.isShoujun = true;

		// The fridge prefab's objects that ReizoukoPlateParent finds; the list's own children are
		// prefab content, so its Awake stops early (logged) and only its sort fields are used.
		new GameObject("IkuseiSceneRoot(Clone)");
		new GameObject("ReizoukoList(Clone)").AddComponent<ReizoukoList>();
		var list = new GameObject("ReizoukoPlateParent").AddComponent<ReizoukoPlateParent>();

		// Built in Awake and sorted by the saved sort (number, isShoujun flips to descending).
		Assert.Equal(new[] { "food_00002", "food_00000", "food_00001" }, Ids(list));
		var d0 = list.FoodList.Single(d => d.id == "food_00000");
		var d1 = list.FoodList.Single(d => d.id == "food_00001");
		Assert.Equal((20, 0, 2, 30, "f0", false), (d0.num, d0.arrId, d0.haramochi, d0.exp, d0.name, d0.IsCanCook));
		Assert.Equal((5, true), (d1.num, d1.IsCanCook));

		// Default sorts by dish number, ascending with false and reversed with true.
		list.Sort(ReizoukoList.EnumSortType.Default, false);
		Assert.Equal(new[] { "food_00000", "food_00001", "food_00002" }, Ids(list));
		list.Sort(ReizoukoList.EnumSortType.Default, true);
		Assert.Equal(new[] { "food_00002", "food_00001", "food_00000" }, Ids(list));
		// Haramochi values 1, 2, 3 belong to dishes 2, 0, 1, which is the ascending order.
		list.Sort(ReizoukoList.EnumSortType.Haramochi, false);
		Assert.Equal(new[] { "food_00002", "food_00000", "food_00001" }, Ids(list));
		// Exp 10, 20, 30 belong to dishes 1, 2, 0; the true flag on the next sort reverses that
		// order.
		list.Sort(ReizoukoList.EnumSortType.Exp, false);
		Assert.Equal(new[] { "food_00001", "food_00002", "food_00000" }, Ids(list));
		list.Sort(ReizoukoList.EnumSortType.Exp, true);
		Assert.Equal(new[] { "food_00000", "food_00002", "food_00001" }, Ids(list));
		// By count ascending: 5, 20, 30.
		list.Sort(ReizoukoList.EnumSortType.Num, false);
		Assert.Equal(new[] { "food_00001", "food_00000", "food_00002" }, Ids(list));
	}

	[Fact]
	public void FeedSpendsOnePortionAndSharesItsExperienceAmongOutingCharactersBelowLevel5()
	{
		// Exp is twice GetExpMax(1) + 10, so an even split of it leaves each sharer one level up
		// with 10 to spare.
		var u = BootWithFood(Food(0, 1, 2 * (Nameko.GetExpMax(1) + 10)));
		// The main screen puts the owned characters on the outing team (IkuseiScene).
		GameHost.Sys.TeamManagerProp.ForceSetTeam(GameHost.Sys.NamekoDataListProp);
		u.AppearNameko("nmk_00001", TeamManager.EnumTeamNo.Hoketu);
		// Character 2 is pushed to MaxLevel first, so the check can show that a maxed character
		// gets no share.
		u.GetNameko(2).FeedFood(new FoodData { Exp = 1000000 }, u, 1);
		Assert.Equal(LevelDataList.MaxLevel, u.GetNameko(2).Level);
		// Portions and the feed counter are read after setup, so the checks measure only this one
		// feed.
		int portions = u.Ryouri[0], fed = u.RyouriAgetaCount;

		u.Feed(GameHost.Sys.FoodDataListProp.getData("food_00000"));

		Assert.Equal(portions - 1, u.Ryouri[0]);
		Assert.Equal(fed + 1, u.RyouriAgetaCount);
		// Two outing characters below level 5 share it: each gets GetExpMax(1) + 10.
		for (int i = 0; i < 2; i++) Assert.Equal((2, 10), (u.GetNameko(i).Level, u.GetNameko(i).Exp));
		Assert.Equal((LevelDataList.MaxLevel, 0), (u.GetNameko(2).Level, u.GetNameko(2).Exp));
		// Character 3 gets nothing and stays at level 1.
		Assert.Equal((1, 0), (u.GetNameko(3).Level, u.GetNameko(3).Exp));
	}

	[Fact]
	public void ObikiyoseSpendsAChargeAndDrawsByWeightIntoTheWaitingList()
	{
		var u = BootWithLure();
		// 0 means attracting is allowed; the refusal test gives 2 for no stock and 1 for being
		// away on dispatch or return.
		Assert.Equal(0, u.GetIsCanObikiyose());
		Assert.Equal(UserData.ObikiyoseStockMax, u.ObikiyoseStockNum);
		int owned = u.NamekoNum;

		var ids = u.Obikiyose(GameHost.Sys.FoodDataListProp, "food_00000");

		// One draw brings one or two characters.
		Assert.InRange(ids.Count, 1, 2);
		Assert.All(ids, id => Assert.Equal("nmk_00001", id));
		Assert.Equal(UserData.ObikiyoseStockMax - 1, u.ObikiyoseStockNum);
		// The next refill is set six hours ahead; the minute of slack covers the time between the
		// draw and the check.
		Assert.InRange(u.NextObikiyoseStockFullDate, DateTime.UtcNow.AddHours(6).AddMinutes(-1), DateTime.UtcNow.AddHours(6));
		Assert.Equal(ids.Count, u.TempNamekoNum);
		// Waiting characters are numbered from LocalNo 1 and go on the First team, while the owned
		// count stays unchanged until the commit.
		Assert.Equal((1, TeamManager.EnumTeamNo.First), (u.GetNamekoTemp(0).LocalNo, u.GetNamekoTemp(0).TeamNo));
		Assert.Equal(owned, u.NamekoNum);

		// ObikiyoseCode commits the waiting ones when the character is shown.
		u.AddObikiyoseNameko(GameHost.Sys.NamekoDataListProp);
		Assert.Equal(0, u.TempNamekoNum);
		Assert.Equal(owned + ids.Count, u.NamekoNum);
		Assert.Equal(1, u.GetNameko(owned).LocalNo);
		// Committing also opens the drawn character's book entry at level 1.
		Assert.Equal(1, u.NamekoZukanList[1].OpenLevel);
	}

	[Fact]
	public void AFirstTimeArrivalOpensItsDetailOnce()
	{
		BootWithLure();
		Type[] poly = { typeof(SimplePolygon) }, sprite = { typeof(SsSprite) };
		// Registers the prefab's root components and its named children with their components, so
		// the Instantiate below builds the screen ObikiyoseCode looks for.
		GameHost.Prefab("common/Prefabs/Obikiyose", new[] { typeof(ObikiyoseCode) },
			("ObikiyoseBg", poly), ("Kaishuu", poly), ("FoodToridasu", sprite), ("NamekoAppear01", sprite), ("NamekoAppear02", sprite),
			("NamekoAppear03", sprite), ("NamekoAppear04", sprite), ("NamekoAppear05", sprite));
		GameHost.Prefab("common/Prefabs/NamekoZukanDetail", new[] { typeof(NamekoZukanDetail) });
		// The large dish picture and the drawn character's material, which the screen loads by
		// path.
		Resources.PlaceAsset("common/Food/large/large_food_00000", new Texture2D(1, 1, TextureFormat.RGBA32, false));
		Resources.PlaceAsset("common/SpriteStudio/Chara/Anime/Materials/gen_nmk_00001", new Material((Shader)null));

		// As ReizoukoList.startLoadingObikiyose opens it.
		var obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("common/Prefabs/Obikiyose"));
		var root = SystemScene.InstantiateObjects.transform;
		obj.transform.parent = root;
		var code = obj.GetComponent<ObikiyoseCode>();
		code.CurrentFoodData = GameHost.Sys.FoodDataListProp.getData("food_00000");
		code.ReizoukoListProp = new GameObject("ReizoukoList(Clone)").AddComponent<ReizoukoList>();
		Func<int> details = () => Enumerable.Range(0, root.childCount).Count(i => root.GetChild(i).name.StartsWith("NamekoZukanDetail"));
		// Up to 90 frames for the first detail screen to appear under the objects root.
		Assert.True(Player.RunUntil(() => details() > 0, 90));
		Player.RunFrame(); // a second arrival, when one is drawn, lands 0.1 s (3 frames) or more later
		Assert.Equal(1, details());
	}

	[Fact]
	public void ObikiyoseIsRefusedWithNoStockAndAwayFromHome()
	{
		var u = BootWithLure();
		u.ObikiyoseStockNum = 0;
		Assert.Equal(2, u.GetIsCanObikiyose());
		// With no stock the draw returns null and spends nothing.
		Assert.Null(u.Obikiyose(GameHost.Sys.FoodDataListProp, "food_00000"));
		Assert.Equal((0, 0), (u.ObikiyoseStockNum, u.TempNamekoNum));

		u.ObikiyoseStockNum = 1;
		// Haken and Kikan both count as away and give 1, even with a charge in stock.
		u.HakenState = UserData.EnumHakenState.Haken;
		Assert.Equal(1, u.GetIsCanObikiyose());
		u.HakenState = UserData.EnumHakenState.Kikan;
		Assert.Equal(1, u.GetIsCanObikiyose());
	}

	[Fact]
	public void StockRefillsOneChargePer6HoursUpTo3()
	{
		var u = BootWithLure();
		u.Obikiyose(GameHost.Sys.FoodDataListProp, "food_00000");
		u.Obikiyose(GameHost.Sys.FoodDataListProp, "food_00000");
		Assert.Equal(1, u.ObikiyoseStockNum);
		// SystemScene checks the stock every frame.
		Player.RunFrames(1);
		// The refill date is still six hours ahead, so nothing is added yet.
		Assert.Equal(1, u.ObikiyoseStockNum);

		DateTime due = DateTime.UtcNow.AddMinutes(-1);
		u.NextObikiyoseStockFullDate = due;
		Player.RunFrames(1);
		Assert.Equal(2, u.ObikiyoseStockNum);
		// The next date is the old due time plus 6 hours, not now plus 6, so a late check does not
		// push later refills back.
		Assert.Equal(due.AddHours(6), u.NextObikiyoseStockFullDate);

		// Three intervals gone by: the stock stops at 3.
		u.NextObikiyoseStockFullDate = DateTime.UtcNow.AddHours(-13);
		Player.RunFrames(1);
		// Refills stop at ObikiyoseStockMax however many intervals have passed.
		Assert.Equal(UserData.ObikiyoseStockMax, u.ObikiyoseStockNum);
	}

	[Fact]
	public void AtMost10WaitAndOwnedCharactersStopAt100()
	{
		var u = BootWithLure();
		// Eleven draws of one or two characters each give at least 11, more than the waiting list
		// holds, so the cap is reached.
		for (int i = 0; i < 11; i++)
		{
			u.ObikiyoseStockNum = UserData.ObikiyoseStockMax;
			u.Obikiyose(GameHost.Sys.FoodDataListProp, "food_00000");
		}
		Assert.Equal(UserData.tempNamekoMax, u.TempNamekoNum);

		while (u.NamekoNum < 95) u.AppearNameko("nmk_00000", TeamManager.EnumTeamNo.Hoketu);
		// Ten or more waiting characters on top of 95 would pass the cap; the count stops at
		// NamekoMaxDef and the waiting list is still emptied.
		u.AddObikiyoseNameko(GameHost.Sys.NamekoDataListProp);
		Assert.Equal((UserData.NamekoMaxDef, 0), (u.NamekoNum, u.TempNamekoNum));
		// A direct appearance at the cap adds nothing.
		u.AppearNameko("nmk_00000", TeamManager.EnumTeamNo.Hoketu);
		Assert.Equal(UserData.NamekoMaxDef, u.NamekoNum);
	}

	static UserData BootWithRecipe()
	{
		// Dish 1 needs 2 sozai_000 and 1 sozai_001 per portion, against a stock of 7 and 3.
		var u = BootWithFood(Food(0, 1, 10), Food(1, 1, 10, ("sozai_000", 2), ("sozai_001", 1)));
		u.ShokuzaiItem[0] = 7;
		u.ShokuzaiItem[1] = 3;
		return u;
	}

	[Fact]
	public void CreateFoodUsesTheIngredientsTimesTheCount()
	{
		var u = BootWithRecipe();
		var sys = GameHost.Sys;
		Assert.True(u.GetIsCanCreateFood("food_00001", sys.FoodDataListProp, sys.ShokuzaiDataListProp, 3));
		// Three portions use 6 and 3, leaving 1 and 0, and add 3 to the dish's count.
		u.CreateFood("food_00001", sys.FoodDataListProp, sys.ShokuzaiDataListProp, 3);
		Assert.Equal((1, 0, 3), (u.ShokuzaiItem[0], u.ShokuzaiItem[1], u.Ryouri[1]));
	}

	[Fact]
	public void CreateFoodIsRefusedForShortIngredientsAndPast999()
	{
		var u = BootWithRecipe();
		var sys = GameHost.Sys;
		// Four would need 8 sozai_000 against 7, so the check fails and CreateFood changes
		// nothing.
		Assert.False(u.GetIsCanCreateFood("food_00001", sys.FoodDataListProp, sys.ShokuzaiDataListProp, 4));
		u.CreateFood("food_00001", sys.FoodDataListProp, sys.ShokuzaiDataListProp, 4);
		Assert.Equal((7, 3, 0), (u.ShokuzaiItem[0], u.ShokuzaiItem[1], u.Ryouri[1]));

		// With foodMax - 1 portions, 2 more would pass foodMax and are refused though the
		// ingredients suffice; 1 more is allowed and reaches foodMax exactly.
		u.addFood(1, UserData.foodMax - 1);
		Assert.False(u.GetIsCanCreateFood("food_00001", sys.FoodDataListProp, sys.ShokuzaiDataListProp, 2));
		u.CreateFood("food_00001", sys.FoodDataListProp, sys.ShokuzaiDataListProp, 2);
		Assert.Equal((7, 3, UserData.foodMax - 1), (u.ShokuzaiItem[0], u.ShokuzaiItem[1], u.Ryouri[1]));
		u.CreateFood("food_00001", sys.FoodDataListProp, sys.ShokuzaiDataListProp, 1);
		Assert.Equal((5, 2, UserData.foodMax), (u.ShokuzaiItem[0], u.ShokuzaiItem[1], u.Ryouri[1]));
	}

	[Fact]
	public void DepartureTakesThePackedLunchesFromTheFridge()
	{
		GameHost.Boot();
		var u = GameHost.User;
		// Boot alone gives dish 0 its starting portions; no dish table is handed over here.
		int portions = u.Ryouri[0];
		u.SubFood(0, 3);
		Assert.Equal(portions - 3, u.Ryouri[0]);
		// Taking the full starting count when only part of it is left stops the stock at 0 rather
		// than going below.
		u.SubFood(0, portions);
		Assert.Equal(0, u.Ryouri[0]);
	}
}
