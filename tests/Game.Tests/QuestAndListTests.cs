/*
 * Drives the quest engine and the list screens through the game host, using small data lists built
 * by hand. Each test boots through Boot and installs only the lists it needs on the shared
 * SystemScene. It then calls the open and clear checks directly, or runs the main screen and
 * answers its dialog pages through Screens. OpenRound and ClearRound each run one pass of a check.
 * AddPlateParent builds a list screen and runs one frame so that its list gets filled.
 * MesWin07Component's page queue is static, so it is emptied both on boot and on dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The quest engine, quest list, character list, ingredient list, character encyclopedia and food
// encyclopedia.
public class QuestAndListTests : IDisposable
{
	// MesWin07Component's pages are static: leave none queued for the next test.
	public void Dispose() { ClearDialogPages(); }

	// ---- data lists, built small as the loaders would hand them over ----

	static SystemScene Sys { get { return GameHost.Sys; } }

	/// <summary>
	/// Boots the host and empties the static dialog queue so no earlier test's pages are shown; the
	/// UserData returned is the host's own, so the screens see every change made to it.
	/// </summary>
	static UserData Boot()
	{
		GameHost.Boot();
		ClearDialogPages();
		return GameHost.User;
	}

	/// <summary>Character kinds with ids "nmk_0000n", the form AppHelper.GetNamekoNoFromId reads.</summary>
	static void GiveCharacters(params int[] localNos)
	{
		// No and LocalNo are both set to n, so GiveCharacters(0, 1) yields kinds 0 and 1 with ids
		// nmk_00000 and nmk_00001.
		var ndl = new NamekoDataList();
		foreach (int n in localNos)
			ndl.Data.Add(new NamekoData { No = n, LocalNo = n, Id = string.Format("nmk_{0:00000}", n), Name = "nameko" + n });
		// Assigning replaces any earlier list on the shared SystemScene, so the last call in a
		// test wins.
		Sys.NamekoDataListProp = ndl;
	}

	static void GiveFoods(int count)
	{
		var fdl = new FoodDataList();
		for (int i = 0; i < count; i++)
			fdl.Data.Add(new FoodData { No = i, Id = string.Format("food_{0:00000}", i), Name = "food" + i, Haramochi = 1, Exp = 10 });
		Sys.FoodDataListProp = fdl;
	}

	static void GiveHakensaki(int count)
	{
		var hdl = new HakensakiDataList();
		// The Id follows the index, so an Addition naming hkn_00001 shows up as
		// HakensakiOpenInfo[1].
		for (int i = 0; i < count; i++) hdl.Data.Add(new HakensakiData { No = i, Id = string.Format("hkn_{0:00000}", i) });
		Sys.HakensakiDataListProp = hdl;
	}

	static QuestData Phase(int phase, string open, string clear, string addition = "")
	{
		// QuestNo is left unset here; Quest fills it in when the phase is added.
		return new QuestData { PhaseNo = phase, OpenConditions = open, ClearConditions = clear, Addition = addition };
	}

	static QuestDataList Quest(int no, params QuestData[] phases)
	{
		var q = new QuestDataList();
		q.No = no;
		q.QuestName = "quest" + no;
		// Each phase is stamped with the quest's number as it is added, in argument order.
		foreach (var p in phases) { p.QuestNo = no; q.Data.Add(p); }
		return q;
	}

	/// <summary>As GameDataLoader does: a new parent list, each quest file added with Set.</summary>
	static QuestDataParentList GiveQuests(params QuestDataList[] quests)
	{
		// Each call starts from a new parent list, so quests from an earlier call are dropped; Set
		// is called in argument order.
		Sys.QuestDataParentListProp = new QuestDataParentList();
		foreach (var q in quests) Sys.QuestDataParentListProp.Set(q);
		return Sys.QuestDataParentListProp;
	}

	static void GiveQuestInfo(params QuestInfoData[] infos)
	{
		var qil = new QuestInfoDataList();
		qil.Data.AddRange(infos);
		Sys.QuestInfoDataListProp = qil;
	}

	static void GiveProEpi(params QuestProEpiData[] rows)
	{
		var l = new QuestProEpiDataList();
		l.Data.AddRange(rows);
		Sys.QuestProEpiDataListProp = l;
	}

	static QuestProEpiData ProEpi(int quest, string category, string text)
	{
		return new QuestProEpiData { QuestNo = quest, Category = category, Type = 0, Val1 = text, Phase = 0, StartLine = 0, LineNum = 1 };
	}

	/// <summary>The open check, then the phases it pre-opened become open (SetPreOpenToOpenAll).</summary>
	static List<string> OpenRound(UserData user)
	{
		// The opened phases come back as "quest:phase" strings and stay pre-opened until
		// SetPreOpenToOpenAll runs, which is why the quest list test calls only EventOpenCheck to
		// leave quest 1 pre-opened.
		var opened = user.EventOpenCheck(Sys.QuestDataParentListProp, Sys.FoodDataListProp);
		user.SetPreOpenToOpenAll(Sys.QuestDataParentListProp);
		return opened;
	}

	static List<string> ClearRound(UserData user)
	{
		// The epilogue flag is dropped; epilogues are checked through EpilogueCheck or on the main
		// screen instead.
		bool epilogue;
		return user.EventClearCheck(Sys.QuestDataParentListProp, Sys.FoodDataListProp, out epilogue);
	}

	static int[] OpenPhases(UserData user, int quest)
	{
		// Returns the indices, among all QuestPhaseNumMax slots, whose phase counts as opened,
		// ready to compare with an int array.
		return Enumerable.Range(0, UserData.QuestPhaseNumMax).Where(p => user.QuestSaveDataProp[quest].Phase[p].IsOpened()).ToArray();
	}

	// ---- the dialog pages that MesWin07Component queues (static, shared by every dialog) ----

	static void ClearDialogPages()
	{
		// The object is kept inactive; the component is added only to reach Clear, which empties
		// the page queue that every dialog shares.
		var go = new GameObject("MesWin07Pages");
		go.SetActive(false);
		go.AddComponent<MesWin07Component>().Clear();
	}

	/// <summary>A list screen's plate parent, added to a GameObject without its prefab, after the named objects its onAwake finds.</summary>
	static T AddPlateParent<T>(params string[] findsByName) where T : Component
	{
		// The named objects must exist before the parent is added, because its onAwake looks them
		// up by name.
		foreach (var name in findsByName) new GameObject(name);
		var parent = new GameObject("PlateParent").AddComponent<T>();
		Player.RunFrame(); // onUpdate, state LoadingData: the list is built (the plates are prefabs and stop at setup)
		return parent;
	}

	// ---- Quest engine: the main screen's quest checks, then the engine's rules ----

	static QuestInfoData Info(int quest, string text, string reward = "", int phase = 0)
	{
		// Val2 holds the clear reward text; Val1 may hold {num1}/{num2}, which the first test sees
		// filled as 0/2 and then 2/2.
		return new QuestInfoData { QuestNo = quest, Phase = phase, Type = 0, Val1 = text, Val2 = reward, StartLine = 0, LineNum = 1 };
	}

	/// <summary>
	/// Reads the first text of the open dialog; with no dialog open this throws instead of
	/// returning.
	/// </summary>
	static string Shown() { return Screens.Dialog().textMeshList[0].text; }

	[Fact]
	public void TheMainScreenOpensAQuestWithItsPrologueThenShowsItsClearRewardAndEpilogue()
	{
		var user = Boot();
		user.IsOpeningDone = true;
		GiveFoods(3);
		GiveHakensaki(3);
		// A single phase opened by init whose target is 2; its Addition names food 2's recipe and
		// hakensaki 1.
		GiveQuests(Quest(0, Phase(0, "init", "obk:nmk_00001:2", "rcp:food_00002,hkn:hkn_00001")));
		GiveQuestInfo(Info(0, "{num1}/{num2}", "reward"));
		GiveProEpi(ProEpi(0, "pro", "prologue"), ProEpi(0, "epi", "epilogue"));

		Screens.ToMainScreen();
		// While the prologue is shown the phase is not yet opened, yet the Addition has already
		// taken effect.
		Assert.Equal("prologue", Shown());
		Assert.False(user.QuestSaveDataProp[0].Phase[0].IsOpened());
		Assert.Equal(FoodZukanData.OpenState.New, user.FoodZukanListProp[2].State);
		Assert.True(user.HakensakiOpenInfo[1]);
		Screens.Ok();
		// Dismissing the prologue puts the phase in Doing and shows its info, with Value 0 against
		// the target of 2.
		Assert.Equal(CQuestPhase.OpenState.Doing, user.QuestSaveDataProp[0].Phase[0].State);
		Assert.Equal("0/2", Shown());
		Screens.Ok();
		Assert.Null(Screens.Dialog());

		// The target is met by hand; the next visit to the main screen runs the clear check, and
		// the quest is already clear while the first page is up.
		user.QuestSaveDataProp[0].Phase[0].Value = 2;
		Screens.ToMainScreen();
		Assert.Equal("2/2", Shown());
		Assert.True(user.QuestSaveDataProp[0].IsClear);
		// Pages follow in order: the info, then the Val2 reward, then the epilogue; once the
		// epilogue is dismissed IsDispedEpilogue is true.
		Screens.Ok();
		Assert.Equal("reward", Shown());
		Screens.Ok();
		Assert.Equal("epilogue", Shown());
		Screens.Ok();
		Assert.True(user.QuestSaveDataProp[0].IsDispedEpilogue);
	}

	// Quests can arrive as external data while their prologues ship built in: a quest with no
	// prologue row opens without one, and the main screen goes on to take input.
	[Fact]
	public void QuestsThatOpenWithNoPrologueAreOpenAndTheMainScreenTakesInput()
	{
		var user = Boot();
		user.IsOpeningDone = true;
		// All three quests open at once, but quest 1's only info row is for phase 1, so its phase
		// 0 has no text to show.
		GiveQuests(Quest(0, Phase(0, "init", "sto")), Quest(1, Phase(0, "init", "sto")), Quest(2, Phase(0, "init", "sto")));
		GiveQuestInfo(Info(0, "quest 0"), Info(1, "quest 1, later", phase: 1), Info(2, "quest 2")); // quest 1's text is for a later phase

		Screens.ToMainScreen();
		Assert.True(user.QuestSaveDataProp[0].Phase[0].IsOpened());
		Assert.True(user.QuestSaveDataProp[1].Phase[0].IsOpened());
		Assert.Equal("quest 0", Shown());
		Screens.Ok();
		Assert.Equal("quest 2", Shown()); // the next page of the same window
		Screens.Ok();
		// With the pages gone, the back key on the main screen leads to the title scene, which
		// shows the screen is taking input.
		Screens.BackKey();
		Assert.StartsWith("common/Prefabs/Scenes/TitleSceneRoot", Sys.CurrentScene.name);
	}

	[Fact]
	public void EventClearCheckHoldsEachConditionKindUntilItsTargetIsMet()
	{
		var user = Boot();
		GiveFoods(3);
		GiveQuests(
			Quest(0,
				Phase(0, "init", "init"),
				Phase(1, "init", "nmn:2"),
				Phase(2, "init", "nmd:nmk_00001"),
				Phase(3, "init", "rcp:food_00001:2"),
				Phase(4, "init", "obk:nmk_00001:3"),
				Phase(5, "init", "agr:food_00001:2"),
				Phase(6, "init", "lvl:nmk_00001:3")),
			Quest(1, Phase(0, "init", "rcp:food_00002")));
		// Every open condition is init, so all seven phases of quest 0 and quest 1's phase 0 open
		// in this one round.
		OpenRound(user);
		var q0 = user.QuestSaveDataProp[0];
		// One short of each target (the start holds one encyclopedia entry: kind 0).
		user.FoodZukanListProp[1].State = FoodZukanData.OpenState.Open;
		q0.Phase[3].Value = 1;
		q0.Phase[4].Value = 2;
		q0.Phase[5].Value = 1;
		user.NamekoZukanList[1].OpenLevel = 2;
		user.QuestSaveDataProp[1].Phase[0].Value = 1; // cooked, but its recipe is not open

		// Only the phase whose clear condition is init clears, because every other phase is one
		// short of its target.
		Assert.Equal(new[] { "0:0" }, ClearRound(user));
		Assert.False(q0.IsClear);

		// Marking kind 1's entry New brings the entry count to two, which meets phase 1's target
		// of 2 and the phase that names nmk_00001.
		user.NamekoZukanList[1].State = NamekoZukanData.OpenState.New;
		q0.Phase[3].Value = 2;
		q0.Phase[4].Value = 3;
		q0.Phase[5].Value = 2;
		user.NamekoZukanList[1].OpenLevel = 3;

		// Each phase whose target is now met clears in this same round, in phase order, and
		// clearing the last phase clears the quest.
		Assert.Equal(new[] { "0:1", "0:2", "0:3", "0:4", "0:5", "0:6" }, ClearRound(user));
		Assert.True(q0.IsClear);
		Assert.False(user.QuestSaveDataProp[1].IsClear);
		// Phases that have already cleared are not reported again.
		Assert.Empty(ClearRound(user));
	}

	[Fact]
	public void AQuestOfTwentyPhasesIsClearedWhenItsLastPhaseClears()
	{
		var user = Boot();
		// Every one of the QuestPhaseNumMax slots gets a phase, so the last phase is at index
		// QuestPhaseNumMax - 1.
		var phases = Enumerable.Range(0, UserData.QuestPhaseNumMax).Select(p => Phase(p, "init", "init")).ToArray();
		GiveQuests(Quest(0, phases));
		OpenRound(user);
		// Every phase clears in a single round, and the quest with them.
		Assert.Equal(UserData.QuestPhaseNumMax, ClearRound(user).Count);
		Assert.True(user.QuestSaveDataProp[0].IsClear);
	}

	[Fact]
	public void EventOpenCheckOpensEachConditionKindAndGrantsNewRecipesOnly()
	{
		var user = Boot();
		GiveCharacters(0, 1);
		GiveFoods(3);
		GiveHakensaki(3);
		var quests = GiveQuests(
			Quest(0,
				Phase(0, "init", "init"),
				Phase(1, "ppc", "sto")),
			Quest(1,
				Phase(0, "n_clr:0:0", "init"),
				Phase(1, "n_nmd:nmk_00001", "sto")),
			Quest(2,
				Phase(0, "clr:0:0", "sto", "rcp:food_00001,rcp:food_00002,hkn:hkn_00002"),
				Phase(1, "opn:0:0", "sto"),
				Phase(2, "nmd:nmk_00001", "sto"),
				Phase(3, "nmn:2", "sto"),
				Phase(4, "ppc", "sto"),
				Phase(5, "opn:0:0,n_clr:0:0", "sto")));

		// Quest 1 opens while quest 0's phase 0 is not yet clear, and its phase 1 opens too, even
		// though only "1:0" is reported; phases with ppc stay closed.
		Assert.Equal(new[] { "0:0", "1:0" }, OpenRound(user));
		Assert.Equal(new[] { 0 }, OpenPhases(user, 0));
		Assert.Equal(new[] { 0, 1 }, OpenPhases(user, 1));
		Assert.Empty(OpenPhases(user, 2));
		// None of quest 2's phases opened, so its Addition has not run.
		Assert.False(user.HakensakiOpenInfo[2]);

		ClearRound(user); // 0:0 and 1:0 clear
		user.NamekoZukanList[1].State = NamekoZukanData.OpenState.New;
		user.FoodZukanListProp[2].State = FoodZukanData.OpenState.Open;
		// With 0:0 now clear, quest 2's phases 0 to 4 open; phase 5 also needs n_clr:0:0, which no
		// longer holds, so all of its comma-joined conditions must hold together.
		Assert.Equal(new[] { "2:0" }, OpenRound(user));
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, OpenPhases(user, 2));
		Assert.Equal(new[] { 0 }, OpenPhases(user, 0));
		// The Addition sets the closed recipe, food 1, to New and leaves food 2 Open as it was:
		// only new recipes are granted.
		Assert.Equal(FoodZukanData.OpenState.New, user.FoodZukanListProp[1].State);
		Assert.Equal(FoodZukanData.OpenState.Open, user.FoodZukanListProp[2].State);
		Assert.True(user.HakensakiOpenInfo[2]);
		// A second round opens nothing more.
		Assert.Empty(OpenRound(user));
	}

	[Fact]
	public void EpilogueWaitsForTheClearAndShowsOnceUnlessForced()
	{
		var user = Boot();
		GiveQuests(Quest(0, Phase(0, "init", "sto")), Quest(1, Phase(0, "init", "sto")));
		GiveProEpi(ProEpi(0, "pro", "prologue"), ProEpi(0, "epi", "epilogue"), ProEpi(1, "epi", "epilogue1"));

		// Quest 1 has only an epilogue row, so it has no prologue to show.
		Assert.False(user.PrologueCheck(1));
		Assert.False(user.EpilogueCheck(0, false));
		user.QuestSaveDataProp[0].IsClear = true;
		// The epilogue is due once the quest is clear and is not due again after it has been
		// shown, unless the second argument forces it.
		Assert.True(user.EpilogueCheck(0, false));
		user.QuestSaveDataProp[0].IsDispedEpilogue = true;
		Assert.False(user.EpilogueCheck(0, false));
		Assert.True(user.EpilogueCheck(0, true));
	}

	[Fact]
	public void TheQuestWindowHasNothingToShowWithNoPhaseInProgressOrEveryOneShown()
	{
		var user = Boot();
		GiveQuests(Quest(0, Phase(0, "init", "sto")));
		GiveQuestInfo(Info(0, "quest 0"));

		// With no phase open there is nothing to show; after the round, the phase is in progress
		// but its info is marked as shown, so the result is still false.
		Assert.False(user.OpenCurrentQuestWindow(null, () => { }));
		OpenRound(user);
		user.QuestSaveDataProp[0].Phase[0].IsDispedInfo = true;
		Assert.False(user.OpenCurrentQuestWindow(null, () => { }));
	}

	// ---- Quest list ----

	[Fact]
	public void QuestListListsQuestsWithAnOpenPhase()
	{
		var user = Boot();
		GiveQuests( // the loaders add quest files in the order they find them
			Quest(2, Phase(0, "init", "sto")),
			Quest(3, Phase(0, "n_clr:0:0,clr:0:0", "sto")),
			Quest(1, Phase(0, "clr:0:0", "sto")),
			Quest(0, Phase(0, "init", "init")));
		OpenRound(user);
		ClearRound(user);
		user.EventOpenCheck(Sys.QuestDataParentListProp, Sys.FoodDataListProp); // quest 1 only pre-opens

		var list = AddPlateParent<QuestListPlateParent>("QuestList(Clone)");
		// Quest 3 never opens, since its two conditions cannot both hold, and quest 1 is only
		// pre-opened, so neither is listed; 2 comes before 0, as they were added.
		Assert.Equal(new[] { "quest2", "quest0" }, list.QuestDataList.Select(q => q.name));
		Assert.Equal(new[] { 2, 0 }, list.QuestDataList.Select(q => q.No));
	}

	// ---- Character list ----

	[Fact]
	public void CharacterListTogglesFavouriteAndOutingAndReleases()
	{
		var user = Boot();
		GiveCharacters(0, 1, 2);
		user.AppearNameko("nmk_00001", TeamManager.EnumTeamNo.First);
		user.AppearNameko("nmk_00002", TeamManager.EnumTeamNo.Hoketu);
		// Boot starts with three characters, so the two that appear make five, at indices 3 and 4.
		Assert.Equal(5, user.NamekoNum);

		// Each toggle returns the new state: index 3 on the first team starts out counted as out,
		// so toggling its outing returns false, while index 4 turns on.
		Assert.True(user.OkiniiriKirikae(3));
		Assert.True(user.GetIsOkiniiri(3, false));
		Assert.True(user.GetIsOdekake(3, false));
		Assert.False(user.OdekakeKirikae(3, false));
		Assert.False(user.GetIsOdekake(3, false));
		Assert.True(user.OdekakeKirikae(4, false));
		Assert.True(user.GetIsOdekake(4, false));

		// Releasing index 0 shifts the rest down by one and renumbers No to the new index: the
		// favourite from 3 is now at 2 and the outing one from 4 is now at 3.
		user.Nigasu(0, false);
		Assert.Equal(4, user.NamekoNum);
		Assert.Equal(1, user.GetNameko(2).LocalNo);
		Assert.Equal(2, user.GetNameko(2).No);
		Assert.True(user.GetIsOkiniiri(2, false));
		Assert.True(user.GetIsOdekake(3, false));
		// Index 4 no longer exists, so the toggle returns false and sets nothing.
		Assert.False(user.OkiniiriKirikae(4));
		Assert.False(user.GetIsOkiniiri(4, false));
	}

	[Fact]
	public void ReleaseIsRefusedForTheLastCharacterAndMarkedForAFavourite()
	{
		var user = Boot();
		GiveCharacters(0, 1);
		user.AppearNamekoTemp("nmk_00001", TeamManager.EnumTeamNo.First);
		// A temporary list can be emptied; releasing from it when it is empty leaves it at zero.
		user.Nigasu(0, true);
		Assert.Equal(0, user.TempNamekoNum);
		user.Nigasu(0, true);
		Assert.Equal(0, user.TempNamekoNum);

		// The owned list goes from three to one, and the last character is refused release.
		user.Nigasu(0, false);
		user.Nigasu(0, false);
		Assert.Equal(1, user.NamekoNum);
		user.Nigasu(0, false);
		Assert.Equal(1, user.NamekoNum);

		// The list screen (NamekoList.getIsCanNigasu) refuses a favourite through this flag.
		user.AppearNameko("nmk_00001", TeamManager.EnumTeamNo.First);
		user.OkiniiriKirikae(1);
		// The favourite character appeared at index 1; the list finds its flag by id.
		var list = AddPlateParent<NamekoPlateParent>("NamekoList(Clone)", "IkuseiSceneRoot(Clone)");
		Assert.True(list.GetIsOkiniiri(list.NamekoDataList.Single(d => d.id == "nmk_00001")));
		Assert.False(list.GetIsOkiniiri(list.NamekoDataList.Single(d => d.id == "nmk_00000")));
	}

	[Fact]
	public void CharacterListSortsFavouritesFirstAndByKind()
	{
		var user = Boot(); // three characters of kind 0 at the start
		GiveCharacters(0, 1, 2);
		user.AppearNameko("nmk_00002", TeamManager.EnumTeamNo.First);
		user.AppearNameko("nmk_00001", TeamManager.EnumTeamNo.First);
		// Index 4 is the nmk_00001 character, the only favourite.
		user.OkiniiriKirikae(4);
		var list = AddPlateParent<NamekoPlateParent>("NamekoList(Clone)", "IkuseiSceneRoot(Clone)");

		// Favourites come first, then the rest in array order: 4, 0, 1, 2, 3.
		list.Sort(NamekoList.EnumSortType.Okiniiri, false);
		Assert.Equal(new[] { 4, 0, 1, 2, 3 }, list.NamekoDataList.Select(d => d.usrDataArrNo));
		// The list's outing-team view (NamekoList.HenseiState) holds 4 and 3: its plates show them, and none past them.
		var view = new GameObject("NamekoListView");
		view.SetActive(false);
		list.NamekoListConponent = view.AddComponent<NamekoList>();
		list.NamekoListConponent.HenseiState = NamekoList.EnumHenseiState.FirstOnly;
		// The view shows index 4 at position 0 and index 3 at position 1; position 2 lies past
		// both, so its lookups give null.
		Assert.Same(user.GetNameko(3), list.GetNamekoUserData(1));
		Assert.Null(list.getNamekoDispData(2));
		Assert.Null(list.getNamekoData(2));
		// Sorted by kind, highest first: kind 2 at index 3, kind 1 at index 4, then the three kind
		// 0 characters in reverse index order.
		list.Sort(NamekoList.EnumSortType.Shurui, true);
		Assert.Equal(new[] { 3, 4, 2, 1, 0 }, list.NamekoDataList.Select(d => d.usrDataArrNo));
	}

	[Fact]
	public void CharacterListSortsTemporaryCharactersByTheirOwnFavouriteFlag()
	{
		var user = Boot(); // three characters of kind 0 at the start
		GiveCharacters(0, 1, 2);
		// Five waiting characters, at temporary indices 0 to 4, none of them a favourite.
		for (int i = 0; i < 5; i++) user.AppearNamekoTemp("nmk_00001", TeamManager.EnumTeamNo.Hoketu);
		user.OkiniiriKirikae(1); // a favourite among the owned ones, none among the waiting ones
		var list = AddPlateParent<NamekoPlateParent>("NamekoList(Clone)", "IkuseiSceneRoot(Clone)");

		list.Sort(NamekoList.EnumSortType.Okiniiri, false);
		// The owned favourite at index 1 does not lift temporary index 1, so the temporary
		// characters keep their order.
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, list.NamekoDataList.Where(d => d.IsTemp).Select(d => d.usrDataArrNo));
	}

	// ---- Ingredient list ----

	[Fact]
	public void IngredientListListsHeldIngredients()
	{
		var user = Boot();
		var sdl = new ShokuzaiDataList();
		// The rows are added out of No order, with ids following No.
		foreach (int i in new[] { 4, 0, 3, 1, 2 }) sdl.Data.Add(new ShokuzaiData { No = i, Id = string.Format("sozai_{0:00000}", i), Name = "s" + i });
		Sys.ShokuzaiDataListProp = sdl;
		user.AddItem("sozai_00001", 4, sdl);
		// Using the full held count of sozai_00003 leaves it at zero.
		user.UseItem("sozai_00003", user.GetItemNum("sozai_00003", sdl), sdl);
		user.AddItem("sozai_00004", 2, sdl);

		var list = AddPlateParent<ShokuzaiListPlateParent>("ShokuzaiList(Clone)");
		// Only ingredients held in a count above zero are listed, 4 before 1 as in the data list,
		// with the counts added.
		Assert.Equal(new[] { "sozai_00004", "sozai_00001" }, list.QuestDataList.Select(d => d.id));
		Assert.Equal(new[] { 2, 4 }, list.QuestDataList.Select(d => d.num));
	}

	// ---- Character encyclopedia ----

	[Fact]
	public void CharacterEncyclopediaListsByLocalNoAndOpensOnView()
	{
		var user = Boot();
		var ndl = new NamekoDataList();
		// No is offset by 10 so that it differs from LocalNo; ids and names follow LocalNo.
		foreach (int n in new[] { 2, 0, 1 }) ndl.Data.Add(new NamekoData { No = 10 + n, LocalNo = n, Id = string.Format("nmk_{0:00000}", n), Name = "nameko" + n });
		Sys.NamekoDataListProp = ndl;
		user.NamekoZukanList[2].State = NamekoZukanData.OpenState.New;
		// Kind 0's entry is open from the start, so marking kind 2 New makes two entries.
		Assert.Equal(2, user.GetNamekoZukanNum());

		var list = AddPlateParent<NamekoZukanPlateParent>("NamekoZukanList(Clone)", "ZukanMenuRoot(Clone)");
		// The list runs by LocalNo rather than by data order or No, and ArrNo is each entry's
		// position.
		Assert.Equal(new[] { "nameko0", "nameko1", "nameko2" }, list.NamekoDataList.Select(d => d.name));
		Assert.Equal(new[] { 0, 1, 2 }, list.NamekoDataList.Select(d => d.ArrNo));

		// Viewing kind 0, which is already open, leaves kind 2 New and the update flag set;
		// viewing kind 2 opens it and clears the flag without changing the count.
		list.SetOpen(0);
		Assert.True(user.GetIsNamekoZukanKoushin());
		list.SetOpen(2);
		Assert.False(user.GetIsNamekoZukanKoushin());
		Assert.Equal(NamekoZukanData.OpenState.Open, user.NamekoZukanList[2].State);
		Assert.Equal(2, user.GetNamekoZukanNum());
	}

	// ---- Food encyclopedia ----

	[Fact]
	public void FoodEncyclopediaListsFoodsAndOpensOnView()
	{
		var user = Boot();
		GiveFoods(3);
		user.FoodZukanListProp[0].IsCooked = true; // food 0 is New from the start
		user.FoodZukanListProp[1].State = FoodZukanData.OpenState.New;
		// With food 0 cooked and food 1 set to New, the update flag is true.
		Assert.True(user.GetIsZukanRyouriKoushin());

		var list = AddPlateParent<FoodZukanPlateParent>("FoodZukanList(Clone)", "ZukanMenuRoot(Clone)");
		Assert.Equal(new[] { "food_00000", "food_00001", "food_00002" }, list.FoodDataList.Select(d => d.id));
		// isNew follows the New state, so food 2, which was never touched, is not new.
		Assert.Equal(new[] { true, true, false }, list.FoodDataList.Select(d => d.isNew));

		list.SetOpen(0);
		Assert.Equal(FoodZukanData.OpenState.Open, user.FoodZukanListProp[0].State);
		Assert.False(user.GetIsZukanRyouriKoushin());
	}
}
