using System;
using UnityEngine;
using Xunit;

// Dispatch start, item grants, floating items, return and harvest list; and their rules.
public class DispatchTests
{
	/// <summary>The destination table as the loader hands it over: destination 0 with its cycle and rates.</summary>
	static void GiveDestination(int hindo, string kakuritsu)
	{
		// The table is replaced, not merged, so a call after Depart swaps in new rates for the
		// dispatch already running; the grant test reads Hindo 60 back as a 60-second item cycle.
		var hdl = new HakensakiDataList();
		hdl.Data.Add(new HakensakiData { No = 0, Id = "hakensaki_000", Name = "h0", Hindo = hindo, KakuritsuStr = kakuritsu });
		GameHost.Sys.HakensakiDataListProp = hdl;
	}

	/// <summary>
	/// Starts a dispatch to destination 0 as the player does: the map screen, a tap on its marker, the
	/// go button of its dialog (MapScene.beginHaken); then a restart, which loads the dispatch from the
	/// save, with the characters' tables handed over again.
	/// </summary>
	static UserData Depart(string dir, int kotai = 2)
	{
		Screens.MapScreen();
		var messages = new DialogMsgDataList();
		messages.Data.Add(new DialogMsgData { Id = "gamen02_000", Msg = "where to?" });
		GameHost.Sys.DialogMsgDataListProp = messages;
		GameHost.GiveNamekoData(kotai);
		GiveDestination(60, "");
		GameHost.User.TutorialSaveData[AppHelper.GetTutorialNum("tuto_00006")] = true; // the map's first tutorial, seen
		GameHost.Sys.changeScene("common/Prefabs/Scenes/MapSceneRoot");
		// Five frames let the map scene built by changeScene wake and start before its marker is
		// looked up by name.
		Player.RunFrames(5);
		var marker = GameObject.Find("Mokutekichi").transform.GetChild(0).Find("Collision").gameObject;
		// A press first, then a tap with the default key state; together they open the destination
		// dialog whose go button is tapped next.
		Screens.Tap(marker, "MapScene", UserInput.KeyState.Down);
		Screens.Tap(marker, "MapScene");
		Screens.Tap(GameObject.Find("GoButton"), "MokutekichiDialog");
		GameHost.Boot(dir);
		GameHost.GiveNamekoData(kotai);
		return GameHost.User;
	}

	static Nameko Outing(UserData u)
	{
		// The new character joins the First team and is appended, so the last index is the one
		// just added.
		u.AppearNameko("nmk_00000", TeamManager.EnumTeamNo.First);
		return u.GetNameko(u.NamekoNum - 1);
	}

	// Dispatch start
	[Fact]
	public void StartingADispatchSetsItsTimeAndCountersEmptiesTheContainersAndIsSaved()
	{
		string dir = GameHost.Boot();
		GameHost.GiveNamekoData();
		// The pickup before departure fills a container and PastHirouCount is set to 5, so the
		// zeros checked later show that departing clears both.
		Assert.True(Outing(GameHost.User).TryPickUp("sozai_000"));
		GameHost.User.PastHirouCount = 5;

		var u = Depart(dir);
		var n = u.GetNameko(u.NamekoNum - 1);
		Assert.Equal(UserData.EnumHakenState.Haken, u.HakenState);
		// 900 seconds is both the span from start to end and HakenSeconds; HakenCount and the map
		// count for destination 0 each go to 1 on this first dispatch.
		Assert.Equal(900, (u.HakenEnd - u.HakenStart).TotalSeconds);
		Assert.Equal(1, u.HakenCount);
		Assert.Equal(900, u.HakenSeconds);
		Assert.Equal(1, u.MapHakenCountData.GetMapHakenCountSaveData(0, 0));
		Assert.Equal(0, u.PastHirouCount);
		Assert.Equal(0, n.GetUsingYoukiNum(0));
		Assert.False(u.IsHakenEnd);
	}

	// Item grants
	[Fact]
	public void EachPastCycleGrantsAnItemToAnOutingCharacterAndTheEndMovesToKikan()
	{
		string dir = GameHost.Boot();
		GameHost.GiveNamekoData();
		Outing(GameHost.User);
		var u = Depart(dir);
		var n = u.GetNameko(u.NamekoNum - 1);
		GiveDestination(60, "sozai_001:0,sozai_000:100");
		// Starting 150 seconds ago with a 60-second cycle makes two whole cycles due: 150 / 60 =
		// 2.5, rounded down to 2.
		u.HakenStart = DateTime.UtcNow.AddSeconds(-150);
		u.HakenEnd = u.HakenStart.AddSeconds(900);

		Assert.Equal(60, u.GetHakenGetItemCycleSecond(GameHost.Sys.HakensakiDataListProp));
		// Rates sozai_001:0 and sozai_000:100 send both grants to sozai_000 in container 0; the
		// second ParamSet at the same moment finds no new cycle due and grants nothing.
		u.ParamSet(true);
		Assert.Equal(2, u.PastHirouCount);
		Assert.Equal(2, n.GetUsingYoukiNum(0));
		u.ParamSet(true);
		Assert.Equal(2, u.PastHirouCount);

		// HirouCycle adds one cycle on its own: the count goes from 2 to 3 and container 3 now
		// holds one item.
		u.HirouCycle(GameHost.Sys.HakensakiDataListProp, true);
		Assert.Equal(3, u.PastHirouCount);
		Assert.Equal(1, n.GetUsingYoukiNum(3));

		// One second past HakenEnd the check reports the end and moves the state to Kikan.
		Assert.True(u.HakenEndCheck(u.HakenEnd.AddSeconds(1)));
		Assert.Equal(UserData.EnumHakenState.Kikan, u.HakenState);
	}

	// Floating items
	[Fact]
	public void TappingAFloatingItemAddsOneToTheStockAndCountsIt()
	{
		GameHost.Boot();
		GameHost.GiveNamekoData();
		var u = GameHost.User;

		// sozai_001 lands at ShokuzaiItem index 1; AddStuffItemGetCount is the separate tally of
		// floating items tapped.
		u.AddItem("sozai_001", 1, GameHost.Sys.ShokuzaiDataListProp);
		u.AddStuffItemGetCount();

		Assert.Equal(1, u.ShokuzaiItem[1]);
		Assert.Equal(1, u.StuffItemGetCount);
	}

	// Return and harvest list
	[Fact]
	public void ReturnMovesTheContainersIntoTheStockAndTheListShowsWhatIsLeft()
	{
		string dir = GameHost.Boot();
		GameHost.GiveNamekoData(kotai: 3);
		Outing(GameHost.User);
		var u = Depart(dir, kotai: 3);
		var n = u.GetNameko(u.NamekoNum - 1);
		Assert.True(n.TryPickUp("sozai_000"));
		Assert.True(n.TryPickUp("sozai_000"));
		Assert.True(n.TryPickUp("sozai_001"));

		// The end is only asserted after one frame has run, and by then the state is Kikan and
		// IsHakenEnd is set.
		u.ForceEndHaken();
		Player.RunFrames(1);
		Assert.True(u.IsHakenEnd);
		Assert.Equal(UserData.EnumHakenState.Kikan, u.HakenState);

		// Kikan moves the held items into stock by id: the two sozai_000 go to index 0 and the
		// sozai_001 to index 1.
		u.Kikan(GameHost.Sys.ShokuzaiDataListProp);
		Assert.Equal(2, u.ShokuzaiItem[0]);
		Assert.Equal(1, u.ShokuzaiItem[1]);

		// The harvest screen's parts are prefab content: its Awake finds SystemScene, then stops (logged) at the first missing part.
		var list = new GameObject("ShukakuList").AddComponent<ShukakuList>();
		list.SetNokoriYoukiNum();
		Assert.Equal(new[] { 1, 0, 0, 0 }, list.NokoriYoukiNum);

		// ClearAllNamekoYouki empties the character's containers, checked here on slots 0 and 3.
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
		// A row whose id lacks the sozai_ prefix is added, so the test shows AddItem refuses it
		// even though the table holds it; sozai_099 has no row at all.
		sdl.Data.Add(new ShokuzaiData { No = 2, Id = "nmk_item_002", Name = "x", Type = LevelDataList.YoukiType.Kotai });
		var u = GameHost.User;

		u.AddItem("nmk_item_002", 1, sdl);
		u.AddItem("sozai_099", 1, sdl);
		Assert.Equal(0, u.ShokuzaiItem[2]);

		// 1000 at once is cut to 999, and one more leaves it at 999.
		u.AddItem("sozai_000", 1000, sdl);
		u.AddItem("sozai_000", 1, sdl);
		Assert.Equal(999, u.ShokuzaiItem[0]);
	}

	[Fact]
	public void TheRatesAreTheLastCaseWhoseQuestIsOpen()
	{
		GameHost.Boot();
		// Cases are split by '@'; a '/n' suffix ties a case to quest n and a case without one
		// applies from the start. Here the first case holds by default, the second once quest 1 is
		// Doing, the third once quest 2 is End.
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
		var u = Depart(GameHost.Boot());
		GiveDestination(60, "sozai_000:100");
		// Starting 1000 minutes ago with a 60-second cycle makes 1000 cycles due; catch-up stops
		// at 610.
		u.HakenStart = DateTime.UtcNow.AddSeconds(-1000 * 60);
		u.HakenEnd = DateTime.UtcNow.AddHours(1);

		u.ParamSet(true);
		Assert.Equal(610, u.PastHirouCount);

		// A stored count above the cycles due, as when the device clock went back, makes ParamSet
		// grant nothing and leave the count as it is.
		u.PastHirouCount = 2000;
		u.ParamSet(true);
		Assert.Equal(2000, u.PastHirouCount);
	}

	[Fact]
	public void HakenEndCheckMovesHakenToKikanOnceTheEndHasPassed()
	{
		string dir = GameHost.Boot();
		var u = GameHost.User;
		// Before any dispatch the state is Taiki, and even a time a day ahead changes nothing.
		Assert.False(u.HakenEndCheck(DateTime.UtcNow.AddDays(1)));
		Assert.Equal(UserData.EnumHakenState.Taiki, u.HakenState);

		u = Depart(dir);
		Assert.False(u.HakenEndCheck(DateTime.UtcNow));
		Assert.Equal(UserData.EnumHakenState.Haken, u.HakenState);

		Assert.True(u.HakenEndCheck(u.HakenEnd.AddSeconds(1)));
		Assert.Equal(UserData.EnumHakenState.Kikan, u.HakenState);
		Assert.True(u.IsHakenEnd);

		// The end is reported once: the next check returns false and clears IsHakenEnd.
		Assert.False(u.HakenEndCheck(u.HakenEnd.AddSeconds(2)));
		Assert.False(u.IsHakenEnd);
	}

	[Fact]
	public void TheStreakGrowsOnTheNextDayAndRestartsAfterAGap()
	{
		GameHost.Boot();
		var u = GameHost.User;
		// A fresh boot counts today as a one-day streak.
		Assert.Equal(1, u.RenjituPlayCount);

		// A last play yesterday grows the streak to 2; checking today again leaves it at 2, even
		// across frames.
		u.RenjituCheck(DateTime.Now.AddDays(-1));
		Assert.Equal(2, u.RenjituPlayCount);
		u.RenjituCheck(DateTime.Now);
		Player.RunFrames(2);
		Assert.Equal(2, u.RenjituPlayCount);

		// Three days back is a gap, so the streak restarts at 1.
		u.RenjituCheck(DateTime.Now.AddDays(-3));
		Assert.Equal(1, u.RenjituPlayCount);
	}
}
