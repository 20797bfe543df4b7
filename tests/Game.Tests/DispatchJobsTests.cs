using System;
using UnityEngine;
using Xunit;

// Jobs 14-17: dispatch start, item grants, floating items, return and harvest list; and their rules.
public class DispatchJobsTests
{
	/// <summary>The destination table as the loader hands it over: destination 0 with its cycle and rates.</summary>
	static void GiveDestination(int hindo, string kakuritsu)
	{
		var hdl = new HakensakiDataList();
		hdl.Data.Add(new HakensakiData { No = 0, Id = "hakensaki_000", Name = "h0", Hindo = hindo, KakuritsuStr = kakuritsu });
		GameHost.Sys.HakensakiDataListProp = hdl;
	}

	/// <summary>What MapScene.beginHaken does on the user data when the go button is pressed.</summary>
	static void Depart(UserData u, int hakenSeconds)
	{
		DateTime dt = DateTime.UtcNow;
		u.AddHakenSeconds(hakenSeconds);
		u.HakenEnd = dt.AddSeconds(hakenSeconds);
		u.HakenStart = dt;
		u.HakenState = UserData.EnumHakenState.Haken;
		u.AddHakenCount();
		u.MapHakenCountData.AddMapHakenCount(MapScene.MapId.MapIdBokuranoMachi, u.HakensakiId);
		u.PastHirouCount = 0;
		u.ClearAllNamekoYouki();
		GameDataInstance.TryLoad().SaveInstanceData();
	}

	static Nameko Outing(UserData u)
	{
		u.AppearNameko("nmk_00000", TeamManager.EnumTeamNo.First);
		return u.GetNameko(u.NamekoNum - 1);
	}

	// Job 14
	[Fact]
	public void StartingADispatchSetsItsTimeAndCountersEmptiesTheContainersAndIsSaved()
	{
		string dir = GameHost.Boot();
		GameHost.GiveNamekoData();
		var u = GameHost.User;
		var n = Outing(u);
		Assert.True(n.TryPickUp("sozai_000"));
		u.PastHirouCount = 5;

		Depart(u, 900);

		GameHost.Boot(dir);
		u = GameHost.User;
		n = u.GetNameko(u.NamekoNum - 1);
		Assert.Equal(UserData.EnumHakenState.Haken, u.HakenState);
		Assert.Equal(900, (u.HakenEnd - u.HakenStart).TotalSeconds);
		Assert.Equal(1, u.HakenCount);
		Assert.Equal(900, u.HakenSeconds);
		Assert.Equal(1, u.MapHakenCountData.GetMapHakenCountSaveData(0, 0));
		Assert.Equal(0, u.PastHirouCount);
		Assert.Equal(0, n.GetUsingYoukiNum(0));
		Assert.False(u.IsHakenEnd);
	}

	// Job 15
	[Fact]
	public void EachPastCycleGrantsAnItemToAnOutingCharacterAndTheEndMovesToKikan()
	{
		GameHost.Boot();
		GameHost.GiveNamekoData(kotai: 2, all: 1);
		GiveDestination(60, "sozai_001:0,sozai_000:100");
		var u = GameHost.User;
		var n = Outing(u);
		Depart(u, 900);
		u.HakenStart = DateTime.UtcNow.AddSeconds(-150);
		u.HakenEnd = u.HakenStart.AddSeconds(900);

		Assert.Equal(60, u.GetHakenGetItemCycleSecond(GameHost.Sys.HakensakiDataListProp));
		u.ParamSet(true);
		Assert.Equal(2, u.PastHirouCount);
		Assert.Equal(2, n.GetUsingYoukiNum(0));
		u.ParamSet(true);
		Assert.Equal(2, u.PastHirouCount);

		u.HirouCycle(GameHost.Sys.HakensakiDataListProp, true);
		Assert.Equal(3, u.PastHirouCount);
		Assert.Equal(1, n.GetUsingYoukiNum(3));

		Assert.True(u.HakenEndCheck(u.HakenEnd.AddSeconds(1)));
		Assert.Equal(UserData.EnumHakenState.Kikan, u.HakenState);
	}

	// Job 16
	[Fact]
	public void TappingAFloatingItemAddsOneToTheStockAndCountsIt()
	{
		GameHost.Boot();
		GameHost.GiveNamekoData();
		var u = GameHost.User;

		u.AddItem("sozai_001", 1, GameHost.Sys.ShokuzaiDataListProp);
		u.AddStuffItemGetCount();

		Assert.Equal(1, u.ShokuzaiItem[1]);
		Assert.Equal(1, u.StuffItemGetCount);
	}

	// Job 17
	[Fact]
	public void ReturnMovesTheContainersIntoTheStockAndTheListShowsWhatIsLeft()
	{
		GameHost.Boot();
		GameHost.GiveNamekoData(kotai: 3, all: 1);
		var u = GameHost.User;
		var n = Outing(u);
		Depart(u, 900);
		Assert.True(n.TryPickUp("sozai_000"));
		Assert.True(n.TryPickUp("sozai_000"));
		Assert.True(n.TryPickUp("sozai_001"));

		u.ForceEndHaken();
		Player.RunFrames(1);
		Assert.True(u.IsHakenEnd);
		Assert.Equal(UserData.EnumHakenState.Kikan, u.HakenState);

		u.Kikan(GameHost.Sys.ShokuzaiDataListProp);
		Assert.Equal(2, u.ShokuzaiItem[0]);
		Assert.Equal(1, u.ShokuzaiItem[1]);

		// The harvest screen's parts are prefab content: its Awake finds SystemScene, then stops (logged) at the first missing part.
		var list = new GameObject("ShukakuList").AddComponent<ShukakuList>();
		list.SetNokoriYoukiNum();
		Assert.Equal(new[] { 1, 0, 0, 0 }, list.NokoriYoukiNum);

		u.ClearAllNamekoYouki();
		Assert.Equal(0, n.GetUsingYoukiNum(0));
		Assert.Equal(0, n.GetUsingYoukiNum(3));
	}

	[Fact]
	public void AddItemTakesOnlySozaiIdsAndCapsAt999()
	{
		GameHost.Boot();
		GameHost.GiveNamekoData();
		var sdl = GameHost.Sys.ShokuzaiDataListProp;
		sdl.Data.Add(new ShokuzaiData { No = 2, Id = "nmk_item_002", Name = "x", Type = LevelDataList.YoukiType.Kotai });
		var u = GameHost.User;

		u.AddItem("nmk_item_002", 1, sdl);
		u.AddItem("sozai_099", 1, sdl);
		Assert.Equal(0, u.ShokuzaiItem[2]);

		u.AddItem("sozai_000", 1000, sdl);
		u.AddItem("sozai_000", 1, sdl);
		Assert.Equal(999, u.ShokuzaiItem[0]);
	}

	[Fact]
	public void TheRatesAreTheLastCaseWhoseQuestIsOpen()
	{
		GameHost.Boot();
		GiveDestination(60, "sozai_000:100/1@sozai_001:100/2@sozai_000:40,sozai_001:60");
		var u = GameHost.User;

		Assert.Equal(new[] { "sozai_000:100" }, u.GetHirouShokuzaiList(0));
		u.QuestSaveDataProp[1].Phase[0].State = CQuestPhase.OpenState.Doing;
		Assert.Equal(new[] { "sozai_001:100" }, u.GetHirouShokuzaiList(0));
		u.QuestSaveDataProp[2].Phase[0].State = CQuestPhase.OpenState.End;
		Assert.Equal(new[] { "sozai_000:40", "sozai_001:60" }, u.GetHirouShokuzaiList(0));
	}

	[Fact]
	public void CatchUpRunsAtMost610CyclesAndNoneWhenTheClockWentBack()
	{
		GameHost.Boot();
		GameHost.GiveNamekoData();
		GiveDestination(60, "sozai_000:100");
		var u = GameHost.User;
		Depart(u, 36000);
		u.HakenStart = DateTime.UtcNow.AddSeconds(-1000 * 60);
		u.HakenEnd = DateTime.UtcNow.AddHours(1);

		u.ParamSet(true);
		Assert.Equal(610, u.PastHirouCount);

		u.PastHirouCount = 2000;
		u.ParamSet(true);
		Assert.Equal(2000, u.PastHirouCount);
	}

	[Fact]
	public void HakenEndCheckMovesHakenToKikanOnceTheEndHasPassed()
	{
		GameHost.Boot();
		var u = GameHost.User;
		Assert.False(u.HakenEndCheck(DateTime.UtcNow.AddDays(1)));
		Assert.Equal(UserData.EnumHakenState.Taiki, u.HakenState);

		Depart(u, 900);
		Assert.False(u.HakenEndCheck(DateTime.UtcNow));
		Assert.Equal(UserData.EnumHakenState.Haken, u.HakenState);

		Assert.True(u.HakenEndCheck(u.HakenEnd.AddSeconds(1)));
		Assert.Equal(UserData.EnumHakenState.Kikan, u.HakenState);
		Assert.True(u.IsHakenEnd);

		Assert.False(u.HakenEndCheck(u.HakenEnd.AddSeconds(2)));
		Assert.False(u.IsHakenEnd);
	}

	[Fact]
	public void TheStreakGrowsOnTheNextDayAndRestartsAfterAGap()
	{
		GameHost.Boot();
		var u = GameHost.User;
		Assert.Equal(1, u.RenjituPlayCount);

		u.RenjituCheck(DateTime.Now.AddDays(-1));
		Assert.Equal(2, u.RenjituPlayCount);
		u.RenjituCheck(DateTime.Now);
		Player.RunFrames(2);
		Assert.Equal(2, u.RenjituPlayCount);

		u.RenjituCheck(DateTime.Now.AddDays(-3));
		Assert.Equal(1, u.RenjituPlayCount);
	}
}
