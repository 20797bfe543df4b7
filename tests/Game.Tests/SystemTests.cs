/*
 * Exercises the game's system-level behaviour through xUnit facts that run against a simulated
 * Unity host. Each test boots GameHost and seeds the master-data lists or placed resources it
 * needs. It then drives screens by pressing buttons, feeding Input touches and keys and advancing
 * Player frames, and asserts on scene objects, user save data and recorded platform calls. Several
 * tests save and boot again from the same directory to show that state survives a restart. Dispose
 * resets process-wide input and environment state, so one test's setup does not reach the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Screens;

// Master data loading, notices, story, tutorials, the main screen's
// gates, the other menu, sound, sharing, achievements, the Android bridge, the audio master, debug.
public class SystemTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance per fact and calls Dispose after each, so the debug-build flag
	/// and any Escape left in keysDown are cleared before the next fact runs.
	/// </summary>
	public void Dispose()
	{
		Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", null);
		Input.keysDown.Clear();
	}

	/// <summary>
	/// Reads the arguments as alternating id and message: Messages("a", "x", "b", "y") gives two
	/// rows. With no arguments the table is empty, which tests use to make every message lookup
	/// miss; an odd count fails on the last id's missing message.
	/// </summary>
	static DialogMsgDataList Messages(params string[] idAndMsg)
	{
		var dmdl = new DialogMsgDataList();
		for (int i = 0; i < idAndMsg.Length; i += 2) dmdl.Data.Add(new DialogMsgData { Id = idAndMsg[i], Msg = idAndMsg[i + 1] });
		return dmdl;
	}

	/// <summary>
	/// Registers a fresh instance under path in the test Resources, so a later load of that path
	/// yields this same object and callers can check it with Assert.Same.
	/// </summary>
	static T Asset<T>(string path) where T : ScriptableObject, new()
	{
		var asset = new T();
		Resources.PlaceAsset(path, asset);
		return asset;
	}

	// Master data loading
	[Fact]
	public void StartLoadingHandsEachLoadedListToSystemSceneOnce()
	{
		GameHost.Boot();
		GameHost.GiveNamekoData();
		// Keeps the list GiveNamekoData installed, to show that loading leaves it in place rather
		// than swapping in the asset placed under ja/NamekoData.
		var handed = GameHost.Sys.NamekoDataListProp;
		Asset<NamekoDataList>("ja/NamekoData");
		var kami = Asset<KamishibaiDataList>("ja/KamishibaiData");
		var tuto = Asset<TutorialDataList>("ja/TutorialData");
		var stuff = Asset<StuffDataList>("common/StuffData");
		var quest = Asset<QuestDataList>("ja/QuestData_0013");
		quest.Data.Add(new QuestData { QuestNo = 13 });
		// An empty parent list, so after loading the quest table placed above is its single entry.
		GameHost.Sys.QuestDataParentListProp = new QuestDataParentList();

		GameHost.Sys.gameDataLoader.StartLoading(GameHost.Sys);

		// No frames are run between StartLoading and these checks, so with these placed assets the
		// load has to finish within the call.
		Assert.True(GameHost.Sys.gameDataLoader.IsLoaded());
		Assert.True(GameHost.Sys.IsAssetLoaded);
		Assert.Same(kami, GameHost.Sys.KamishibaiDataListProp);
		Assert.Same(tuto, GameHost.Sys.TutorialDataListProp);
		Assert.Same(stuff, GameHost.Sys.StuffDataListProp);
		Assert.Same(quest, GameHost.Sys.QuestDataParentListProp.Data.Single());
		Assert.Same(handed, GameHost.Sys.NamekoDataListProp);
		// These tables got no placed asset, and their properties stay null instead of receiving an
		// empty list.
		Assert.Null(GameHost.Sys.FoodDataListProp);
		Assert.Null(GameHost.Sys.HakensakiDataListProp);
	}

	[Fact]
	public void AnExternalTableThatDoesNotLoadSendsTheGameBackToTheTitle()
	{
		GameHost.Boot();
		// The loader's error window shows the message stored under this id.
		GameHost.Sys.DialogMsgDataListProp = Messages("gamen09_204", "data error");
		GameHost.Sys.QuestDataParentListProp = new QuestDataParentList();
		// With IsUseDLC on, the quest table is looked for under the external data root, where
		// three bytes that cannot load as a bundle are written.
		GameHost.User.IsUseDLC = true;
		SystemScene.ExtDataLoader.SetPath();
		string dir = ExternalDataLoader.GetExtDataRootPath() + "/ja/XML/";
		Directory.CreateDirectory(dir);
		string file = dir + "QuestData_0100.unity3d";
		File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
		// Only the loading is inside try, so the bad file is removed even if loading throws,
		// before any assertion runs.
		try
		{
			GameHost.MessageWindowPrefabs();
			GameHost.Sys.gameDataLoader.StartLoading(GameHost.Sys);
			// Three frames let the failing external load report its error.
			Player.RunFrames(3);
		}
		finally { File.Delete(file); }

		Assert.True(GameHost.Sys.gameDataLoader.IsLoaded());
		// A table that fails to load adds no quest to the parent list.
		Assert.Empty(GameHost.Sys.QuestDataParentListProp.Data);
		var error = Find<MesWin05Component>("MesWin05(Clone)");
		Assert.Equal("data error", error.transform.Find("MesWin05Message").GetComponent<TextMesh>().text);
		Press(error, "MesWin05OKButton");
		// Thirty frames give the return to the title scene time to complete after OK.
		Player.RunFrames(30);
		Assert.StartsWith("common/Prefabs/Scenes/TitleSceneRoot", GameHost.Sys.CurrentScene.name);
	}

	[Fact]
	public void AnExternalLoadThatFailsCanStillBeUnloaded()
	{
		GameHost.Boot();
		GameHost.Sys.DialogMsgDataListProp = Messages();
		GameHost.MessageWindowPrefabs();
		SystemScene.ExtDataLoader.SetPath();
		var loaders = new ResourceLoaders();
		var loader = loaders.AddLoader<TextAsset>(GameHost.Sys, "ja/XML/QuestData_0100.unity3d", false, r => { });
		Player.RunFrames(3);
		Assert.True(loader.HasError);
		// The test passes if UnloadAll returns without throwing on a loader whose load ended in
		// error.
		loaders.UnloadAll();
	}

	/// <summary>
	/// Installs the rows as the system's tutorial list and returns it.
	/// </summary>
	static TutorialDataList Tutorials(params TutorialData[] rows)
	{
		var tdl = new TutorialDataList();
		tdl.Data.AddRange(rows);
		GameHost.Sys.TutorialDataListProp = tdl;
		return tdl;
	}

	/// <summary>
	/// One text row (Type 0) shown on the dialog's first text line, on page Phase.
	/// </summary>
	static TutorialData TutoText(string id, string text, int page) { return new TutorialData { TutorialId = id, Type = 0, Val1 = text, Phase = page, StartLine = 0, LineNum = 1 }; }

	// First-time tutorials
	[Fact]
	public void AFirstTimeTutorialShowsItsPagesOnceAndIsMarkedSeenOnClose()
	{
		GameHost.Boot();
		// MesWin07, Dialog, Press, Ok and Find come from the statically imported Screens helpers.
		MesWin07();
		Tutorials(TutoText("tuto_00004", "page one", 0), TutoText("tuto_00004", "page two", 1), TutoText("tuto_00005", "other", 0));
		var user = GameHost.User;
		// The number in the id indexes the seen flags: tuto_00004 is TutorialSaveData[4], as the
		// checks after closing show.
		Assert.False(user.TutorialSaveData[4]);
		bool finished = false;

		// OpenTutorialDialog returns true when it opens the dialog, but the seen flag is only set
		// on close, as the next lines check.
		Assert.True(GameHost.Sys.TutorialCodeProp.OpenTutorialDialog(user, "tuto_00004", () => finished = true));
		Player.RunFrames(2);
		var dialog = Dialog();
		Assert.Equal(MesWin07Component.MesWin07Mode.Page, dialog.DialogMode);
		Assert.Equal("page one", dialog.textMeshList[0].text);
		Assert.False(user.TutorialSaveData[4]);

		Press(dialog, "MesWin07TojiruButton");
		Player.RunFrames(30);
		Assert.True(finished);
		Assert.True(user.TutorialSaveData[4]);
		Assert.False(user.TutorialSaveData[5]);
		Assert.False(MesWin07Component.IsUsingDialog());

		finished = false;
		// Once seen, the call returns false, shows no dialog and never runs the callback.
		Assert.False(GameHost.Sys.TutorialCodeProp.OpenTutorialDialog(user, "tuto_00004", () => finished = true));
		Player.RunFrames(2);
		Assert.Null(Dialog());
		Assert.False(finished);
	}

	/// <summary>
	/// The first image slot's material, compared by reference with the placed pictures.
	/// </summary>
	static Material ShownImage(MesWin07Component dialog) { return dialog.imgList[0].GetComponent<MeshRenderer>().material; }

	// The main screen's opening at the first start (IkuseiScene's Opening state), then its ending
	// once every quest is cleared (CheckED; there are none here).
	[Fact]
	public void TheOpeningPagesThroughKami00000AndTheEndingShowsQuest14sPrologueEachMarkedDoneAtItsEnd()
	{
		// Boot returns the save directory, which Boot(dir) later reuses to load what Save wrote.
		string dir = GameHost.Boot();
		var user = GameHost.User;
		var kdl = new KamishibaiDataList();
		var pictures = new Material[2];
		for (int page = 0; page < 2; page++)
		{
			// Materials without a shader only need to be distinct objects here.
			pictures[page] = new Material((Shader)null);
			Resources.PlaceAsset("story/op" + page, pictures[page]);
			kdl.Data.Add(new KamishibaiData { KamishibaiId = "kami_00000", Page = page, Type = 1, Val1 = "story/op" + page, W = 640, H = 960 });
		}
		// A row with another id; the opening shows just the two kami_00000 pages and skips it.
		kdl.Data.Add(new KamishibaiData { KamishibaiId = "kami_00001", Page = 2, Type = 1, Val1 = "story/other" });
		GameHost.Sys.KamishibaiDataListProp = kdl;
		var qpe = new QuestProEpiDataList();
		// Only quest 14's "pro" row is expected as the ending text; the epilogue row and quest
		// 13's row are there to be passed over.
		qpe.Data.Add(new QuestProEpiData { QuestNo = 14, Category = "pro", Type = 0, Val1 = "the end", Phase = 0, StartLine = 0, LineNum = 1 });
		qpe.Data.Add(new QuestProEpiData { QuestNo = 14, Category = "epi", Type = 0, Val1 = "epilogue", Phase = 1, StartLine = 0, LineNum = 1 });
		qpe.Data.Add(new QuestProEpiData { QuestNo = 13, Category = "pro", Type = 0, Val1 = "quest 13", Phase = 1, StartLine = 0, LineNum = 1 });
		GameHost.Sys.QuestProEpiDataListProp = qpe;
		GameHost.Sys.QuestDataParentListProp = new QuestDataParentList();

		ToMainScreen();
		var dialog = Dialog();
		Assert.Equal(MesWin07Component.MesWin07Mode.Kamishibai, dialog.DialogMode);
		Assert.Same(pictures[0], ShownImage(dialog));
		// In Kamishibai mode the back key turns the page; on the last page it closes the dialog,
		// and only then is the opening marked done.
		BackKey();
		Assert.Same(pictures[1], ShownImage(dialog));
		Assert.False(user.IsOpeningDone);
		BackKey();
		Player.RunFrames(30);
		Assert.True(user.IsOpeningDone);

		dialog = Dialog();
		Assert.Equal("the end", dialog.textMeshList[0].text);
		// The ending dialog comes with its share button active.
		Assert.True(dialog.transform.Find("MesWin07ShareTwitterButton").gameObject.activeSelf);
		Assert.False(user.IsEndingDone);
		// Pressing OK on the ending marks it done with no extra frames run.
		Ok();
		Assert.True(user.IsEndingDone);

		GameHost.Save();
		GameHost.Boot(dir);
		Assert.True(GameHost.User.IsOpeningDone);
		Assert.True(GameHost.User.IsEndingDone);
	}

	[Fact]
	public void TheStoryEndsOnceWhenATapAndTheBackKeyMeetOnItsLastPage()
	{
		GameHost.Boot();
		MesWin07();
		for (int page = 0; page < 2; page++)
		{
			Resources.PlaceAsset("story/op" + page, new Material((Shader)null));
			// Queues one image per placed material for the next kamishibai dialog.
			MesWin07Component.AddImg("story/op" + page, 0, 1, 0, 0, 640, 960, page, -1, true);
		}
		int done = 0;
		MesWin07Component.OpenKamishibaiDialog(SystemScene.ForCoroutineObj, () => done++);
		Player.RunFrames(3);
		// One back key moves from the first of the two pages to the last.
		BackKey(); // to the last page
		var centre = new Vector2(320, 480);
		// The touch begins in the same frame as Escape and ends in the next, so both close
		// requests land on the last page; done must still reach only 1.
		Input.touches = new[] { new Touch { position = centre, phase = TouchPhase.Began } };
		Input.keysDown.Add(KeyCode.Escape);
		Player.RunFrame();
		Input.keysDown.Remove(KeyCode.Escape);
		Input.touches = new[] { new Touch { position = centre, phase = TouchPhase.Ended } };
		Player.RunFrames(30);
		Assert.Equal(1, done);
	}

	// The in-game notices: the main screen's Oshirase state.
	[Fact]
	public void NoticesDatedAfterTheStoredVersionShowOnceAndCloseOnlyAfterEveryPage()
	{
		string dir = GameHost.Boot();
		GameHost.User.IsOpeningDone = true;
		var odl = new OshiraseDataList();
		// The list's Date string is what the user ends up storing as OshiraseVersionInt, and that
		// stored value keeps the notices from showing again after the restart.
		odl.Date = "20140301";
		odl.Data.Add(new OshiraseData { OshiraseId = "osrs_00000", Type = 0, Val1 = "news one", Phase = 0, StartLine = 0, LineNum = 1 });
		odl.Data.Add(new OshiraseData { OshiraseId = "osrs_00000", Type = 0, Val1 = "news two", Phase = 1, StartLine = 0, LineNum = 1 });
		// A row under another id; the second text line stays inactive, so it does not join this
		// notice's pages.
		odl.Data.Add(new OshiraseData { OshiraseId = "osrs_00001", Type = 0, Val1 = "old news", Phase = 0, StartLine = 1, LineNum = 1 });
		GameHost.Sys.OshiraseDataListInnerProp = odl;

		ToMainScreen();
		var dialog = Dialog();
		Assert.Equal("news one", dialog.textMeshList[0].text);
		Assert.False(dialog.textMeshList[1].gameObject.activeSelf);
		var close = dialog.transform.Find("MesWin07TojiruButton").gameObject;
		// The close button stays hidden until the last page is reached.
		Assert.False(close.activeSelf);
		Tap(dialog.transform.Find("MesWin07NextButton").gameObject, "PageButtonProcess");
		Assert.Equal("news two", dialog.textMeshList[0].text);
		Assert.True(close.activeSelf);
		// The version is stored as soon as the last page shows, before the dialog closes.
		Assert.Equal(20140301, GameHost.User.OshiraseVersionInt);
		Press(dialog, "MesWin07TojiruButton");
		Player.RunFrames(30);
		Assert.Null(Dialog());

		GameHost.Save();
		GameHost.Boot(dir);
		// The same list is installed again after the restart; with its version already stored, no
		// notice opens.
		GameHost.Sys.OshiraseDataListInnerProp = odl;
		ToMainScreen();
		Assert.Null(Dialog());
	}

	// IkuseiScene.onStart's gates; the OK of each message opens the character list.
	[Fact]
	public void TheMainScreenSendsThePlayerToTheCharacterListWithNoneOutMoreThan50OutOrOver100Owned()
	{
		GameHost.Boot();
		GameHost.GiveNamekoData();
		var user = GameHost.User;
		user.IsOpeningDone = true;
		// Each message's {num} is filled in when shown, giving "over 50 out" and "over 100 owned"
		// below.
		GameHost.Sys.DialogMsgDataListProp = Messages("gamen01_012", "none out", "gamen01_013", "over {num} out", "gamen01_001", "over {num} owned");
		// The character list prefab is placed so that each message's OK has something to open.
		GameHost.Prefab("common/Prefabs/NamekoList", new Type[0]);
		GameHost.Sys.TeamManagerProp.ForceSetTeam(GameHost.Sys.NamekoDataListProp);
		// Setting every character to not out triggers the first gate.
		for (int i = 0; i < user.NamekoNum; i++) user.OdekakeKirikae(i, false);

		ToMainScreen();
		Assert.Equal("none out", Dialog().textMeshList[0].text);
		Ok();
		Assert.NotNull(GameObject.Find("NamekoList(Clone)"));

		while (user.NamekoNum < UserData.NamekoMaxDef) user.AppearNameko("nmk_00000", TeamManager.EnumTeamNo.First);
		ToMainScreen();
		Assert.Equal("over 50 out", Dialog().textMeshList[0].text);
		Ok();
		Assert.NotNull(GameObject.Find("NamekoList(Clone)"));

		// One more temporary character in the Hoketu team brings up the owned-count message.
		user.AppearNamekoTemp("nmk_00001", TeamManager.EnumTeamNo.Hoketu);
		ToMainScreen();
		Assert.Equal("over 100 owned", Dialog().textMeshList[0].text);
		Ok();
		Assert.NotNull(GameObject.Find("NamekoList(Clone)"));
	}

	/// <summary>
	/// Components each menu button child is given.
	/// </summary>
	static readonly Type[] MenuButton = { typeof(SimplePolygon3), typeof(ZukanMogumonSwitchButtonComponent) };

	/// <summary>The other menu as IkuseiScene instantiates it, with the named children its onInit looks up.</summary>
	static SonotaMenuRootComponent OtherMenu()
	{
		var root = new GameObject("SonotaMenuRoot(Clone)");
		root.transform.parent = SystemScene.InstantiateObjects.transform;
		Child(root, "SonotaMenuKoushinMark", typeof(SimplePolygon3));
		Child(root, "SonotaMenuBG", typeof(SimplePolygon3));
		Child(root, "SonotaMenuOP", typeof(SimplePolygon3));
		foreach (var n in new[] { "SonotaMenuModoru", "SonotaMenuDebug", "SonotaMenuTsuushin", "SonotaMenuSound", "SonotaMenuOtoiawase", "SonotaMenuAsobikata" })
			Child(root, n, MenuButton);
		return root.AddComponent<SonotaMenuRootComponent>();
	}

	/// <summary>The sound settings prefab that the other menu's sound button loads.</summary>
	static void PlaceSoundSettings()
	{
		var root = new GameObject("SonotaSoundRoot");
		// Placed as a resource, so the sound button instantiates a "(Clone)" of it.
		Resources.PlaceAsset("common/Prefabs/Sonota/SonotaSoundRoot", root);
		Child(root, "BgmCollision", typeof(SimplePolygon));
		Child(root, "SeCollision", typeof(SimplePolygon));
		foreach (var n in new[] { "SonotaSoundBGMVolMinus", "SonotaSoundBGMVolPlus", "SonotaSoundSEVolMinus", "SonotaSoundSEVolPlus", "SonotaSoundModoru" })
			Child(root, n, MenuButton);
		var sound = root.AddComponent<SonotaSoundRootComponent>();
		// The volume displays are assigned straight to the component's fields rather than left to
		// be found by name.
		sound.BGMVolume = Child(root, "SonotaSoundBGMVol", typeof(SimplePolygon3)).GetComponent<SimplePolygon3>();
		sound.SEVolume = Child(root, "SonotaSoundSEVol", typeof(SimplePolygon3)).GetComponent<SimplePolygon3>();
	}

	// Other menu and contact
	[Fact]
	public void TheOtherMenuOpensTheSoundScreenReturnsFromItAndContactOpensTheSupportPage()
	{
		GameHost.Boot();
		PlaceSoundSettings();
		var menu = OtherMenu();
		bool exited = false;
		menu.OnExit = () => exited = true;

		Press(menu, "SonotaMenuOtoiawase");
		// LastOpenedURL holds the last argument given to Application.OpenURL.
		Assert.Equal("http://support.example/mb/contact/user/", Application.LastOpenedURL);

		Press(menu, "SonotaMenuSound");
		var sound = Find<SonotaSoundRootComponent>("SonotaSoundRoot(Clone)");
		Assert.NotNull(sound);
		// While the sound screen is open the menu is hidden and the map BGM is playing.
		Assert.False(menu.gameObject.activeSelf);
		Assert.True(SystemScene.aamc.IsPlayingMapBGM());
		Press(sound, "SonotaSoundModoru");
		// Two frames let the sound screen be removed and the menu shown again.
		Player.RunFrames(2);
		Assert.True(menu.gameObject.activeSelf);
		Assert.Null(Find<SonotaSoundRootComponent>("SonotaSoundRoot(Clone)"));

		Press(menu, "SonotaMenuModoru");
		Assert.True(exited);

		Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "English");
		try
		{
			// Opening a known address first lets the test show that, with an English system
			// language, the contact press opens nothing new.
			Application.OpenURL("about:blank");
			Press(OtherMenu(), "SonotaMenuOtoiawase");
			Assert.Equal("about:blank", Application.LastOpenedURL);
		}
		finally { Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", null); }
	}

	/// <summary>
	/// Finds a channel by child name under the audio master and returns its AudioSource.
	/// </summary>
	static AudioSource Channel(string name) { return SystemScene.aamc.transform.Find(name).GetComponent<AudioSource>(); }

	// Sound volume
	[Fact]
	public void VolumeStepsFrom0To5ReachTheChannelsAndAreKeptInTheSave()
	{
		string dir = GameHost.Boot();
		PlaceSoundSettings();
		Press(OtherMenu(), "SonotaMenuSound");
		var sound = Find<SonotaSoundRootComponent>("SonotaSoundRoot(Clone)");
		var config = GameHost.User.ConfigSaveDataProp;
		// Volumes start at the top step, 5.
		Assert.Equal(5, config.BgmVol);

		// Plus at step 5 stays at 5.
		Press(sound, "SonotaSoundBGMVolPlus");
		Assert.Equal(5, config.BgmVol);
		Press(sound, "SonotaSoundBGMVolMinus");
		Press(sound, "SonotaSoundBGMVolMinus");
		Assert.Equal(3, config.BgmVol);
		// Volume is step divided by 5: step 3 gives 0.6 on both BGM channels, while the SE
		// channels stay at 1.
		Assert.Equal(0.6f, Channel("AudioBGM00").volume, 4);
		Assert.Equal(0.6f, Channel("AudioBGM01").volume, 4);
		Assert.Equal(1f, Channel("AudioSE00").volume);
		// Six presses from 5 stop at 0, which mutes the SE and jingle channels alike.
		for (int i = 0; i < 6; i++) Press(sound, "SonotaSoundSEVolMinus");
		Assert.Equal(0, config.SeVol);
		Assert.Equal(0f, Channel("AudioSE03").volume);
		Assert.Equal(0f, Channel("AudioJNG00").volume);
		Press(sound, "SonotaSoundSEVolPlus");
		Assert.Equal(1, config.SeVol);
		// Step 1 gives 1 / 5 = 0.2.
		Assert.Equal(0.2f, Channel("AudioSE06").volume, 4);

		GameHost.Save();
		GameHost.Boot(dir);
		Assert.Equal(3, GameHost.User.ConfigSaveDataProp.BgmVol);
		Assert.Equal(1, GameHost.User.ConfigSaveDataProp.SeVol);
		// The restart restores the steps, but the channels only take them after
		// SetVolumeFromConfig is called.
		SystemScene.aamc.SetVolumeFromConfig(GameHost.User);
		Assert.Equal(0.6f, Channel("AudioBGM01").volume, 4);
		Assert.Equal(0.2f, Channel("AudioSE01").volume, 4);
	}

	// Audio master
	[Fact]
	public void TheAudioMasterFindsItsChannelsByNameStacksBgmAndPoolsTheJumpSound()
	{
		GameHost.Boot();
		var audio = SystemScene.aamc;
		// Only channels given a clip can report isPlaying here.
		foreach (var n in new[] { "AudioBGM00", "AudioBGM01", "AudioSE03" }) Channel(n).clip = new AudioClip { name = n };
		audio.PlayGetStuffItem();
		Assert.True(Channel("AudioSE03").isPlaying);

		audio.PlayBgmIkusei();
		// ChangeBGM(1) moves playback to the second BGM channel and stops the first; RestoreBGM
		// goes back to the channel that was playing before.
		audio.ChangeBGM(1);
		Assert.True(Channel("AudioBGM01").isPlaying);
		Assert.False(Channel("AudioBGM00").isPlaying);
		audio.RestoreBGM();
		Assert.True(Channel("AudioBGM00").isPlaying);
		Assert.False(Channel("AudioBGM01").isPlaying);
		audio.StopBgmAll();
		GameHost.User.ConfigSaveDataProp.Bgm = ConfigSaveData.EnumBgm.Bgm2;
		audio.ChangeMapBGM(GameHost.User);
		Assert.True(audio.IsPlayingBgmMap());
		// Restoring after map BGM stops it without restarting the second channel.
		audio.RestoreBGM();
		Assert.False(audio.IsPlayingMapBGM());
		Assert.False(Channel("AudioBGM01").isPlaying);
		GameHost.User.ConfigSaveDataProp.Bgm = ConfigSaveData.EnumBgm.Bgm3; // a choice past the two channels plays the first
		audio.ChangeMapBGM(GameHost.User);
		Assert.True(Channel("AudioBGM00").isPlaying);
		audio.RestoreBGM();

		// The jump sound overlaps as many times as there are characters, up to 4 (3 at the first start).
		var jump = Channel("AudioSE01");
		// A one-second clip, so earlier one-shots are still running over the next few frames.
		jump.clip.length = 1f;
		for (int i = 0; i < 4; i++) audio.PlayJumpSE();
		Assert.Equal(3, jump.OneShotsPlayed);
		Player.RunFrames(2);
		audio.PlayJumpSE();
		// Two frames later all three slots are still taken, so a fifth call plays nothing.
		Assert.Equal(3, jump.OneShotsPlayed);
		Player.RunFrames(30);
		audio.PlayJumpSE();
		// After thirty more frames a slot has come free and the call plays.
		Assert.Equal(4, jump.OneShotsPlayed);
	}

	// Social share
	[Fact]
	public void TheShareButtonsHandTheMessageTheStoreLinkAndAScreenshotToTheShareSheet()
	{
		string dir = GameHost.Boot();
		MesWin07();
		GameHost.Sys.DialogMsgDataListProp = Messages("gamen04_000", "I cleared a quest");
		MesWin07Component.AddText("quest cleared");
		MesWin07Component.OpenOkDialog(SystemScene.ForCoroutineObj, () => { }, false, MesWin07Component.DialogType.None, false, true);
		Player.RunFrames(2);
		var dialog = Dialog();
		// Clearing the recorded text lets the last check tell a skipped post from an earlier one.
		SocialFrameworkPlugin.SetText(null);

		// The FB button sends the message text, the store link as a separate URL, and a screenshot
		// written into the save directory.
		Press(dialog, "MesWin07ShareFBButton");
		Assert.Equal("I cleared a quest", SocialFrameworkPlugin.LastText);
		string store = SocialFrameworkPlugin.LastUrl;
		Assert.EndsWith("?id=" + PankiaUtility.PACKAGE_NAME, store);
		Assert.Equal("facebook", SocialFrameworkPlugin.LastService);
		Assert.Equal(Path.Combine(dir, "screenshot.png"), SocialFrameworkPlugin.LastImagePath);
		Assert.True(File.Exists(SocialFrameworkPlugin.LastImagePath));

		Press(dialog, "MesWin07ShareTwitterButton");
		// The Twitter button appends the store link to the text after a space and sends no
		// separate URL.
		Assert.Equal("I cleared a quest " + store, SocialFrameworkPlugin.LastText);
		Assert.Null(SocialFrameworkPlugin.LastUrl);
		Assert.Equal("twitter", SocialFrameworkPlugin.LastService);

		// Without the share message nothing is posted.
		GameHost.Sys.ClearDialogMsgDataList();
		GameHost.Sys.DialogMsgDataListProp = Messages();
		SocialFrameworkPlugin.SetText(null);
		Press(dialog, "MesWin07ShareTwitterButton");
		Assert.Null(SocialFrameworkPlugin.LastText);
	}

	// Achievements: the achievement check runs its condition only while the achievement is not cleared;
	// the unlock (BCUtility) is empty in the game's code.
	[Fact]
	public void TheAchievementCheckAsksItsConditionOnlyWhileNotCleared()
	{
		GameHost.Boot();
		var user = GameHost.User;
		int asked = 0;
		// While achievement 111 is not cleared its condition is asked once per check; once
		// cleared, the check skips it.
		AchievementCode.AchievementCheck(user, 111, () => { asked++; return true; });
		Assert.Equal(1, asked);
		user.AchievementSaveDataProp.SetAchievementIsClear(111, true);
		AchievementCode.AchievementCheck(user, 111, () => { asked++; return true; });
		Assert.Equal(1, asked);
	}

	// Ads and the Android bridge
	[Fact]
	public void AdsGoThroughTheMainActivityAndNativeMessagesReachTheGame()
	{
		GameHost.Boot();
		// Every ad call is a static call on the main activity class, recorded as
		// "Class.method(args)".
		string activity = PankiaUtility.ACTIVITY_CLASS_NAME + ".";
		AdMobUtility.SetAdMobVisible(true);
		Assert.Equal(activity + "setAdMobVisible(True)", AndroidJavaObject.LastStaticCall);
		AdMobUtility.SetAdMobVisible(false);
		Assert.Equal(activity + "setAdMobVisible(False)", AndroidJavaObject.LastStaticCall);
		UserData.DbgAdmobHideFlag = true;
		try
		{
			// With DbgAdmobHideFlag set, a request to show still goes out as
			// setAdMobVisible(False).
			AdMobUtility.SetAdMobVisible(true);
			Assert.Equal(activity + "setAdMobVisible(False)", AndroidJavaObject.LastStaticCall);
		}
		finally { UserData.DbgAdmobHideFlag = false; }
		AdMobUtility.ShowInterstitialAdv();
		Assert.Equal(activity + "showInserstitialAdv()", AndroidJavaObject.LastStaticCall);

		var receiver = GameObject.Find("NativeMsgReceiver").GetComponent<NativeMessageReceiver>();
		// A half fade is prepared and then stopped, so any fading seen afterwards comes from the
		// message.
		SystemScene.fpp.PrepareHalfFadeOutState();
		SystemScene.fpp.StopFading();
		// The dashboard-close message starts a fade to alpha 0.
		receiver.ReceiveMessage("closePankiaDashboard");
		Assert.True(SystemScene.fpp.Fading);
		Assert.Equal(0f, SystemScene.fpp.EndAlpha);
	}

	/// <summary>A touch that begins and ends on a point of GUI space (from the top left), over two frames.</summary>
	static void TouchGui(float x, float y)
	{
		// GUI y counts from the top while touches count from the bottom: y = 100 becomes
		// Screen.height - 100.
		var position = new Vector2(x, Screen.height - y);
		Input.touches = new[] { new Touch { position = position, phase = TouchPhase.Began } };
		Player.RunFrame();
		Input.touches = new[] { new Touch { position = position, phase = TouchPhase.Ended } };
		Player.RunFrame();
	}

	// Debug screens: the other menu's debug button shows the debug display; its own buttons, touched, switch its
	// pages, and the second page's UnlockMap button toggles the map unlock in the user data.
	[Fact]
	public void OnlyADebugBuildHasTheDebugDisplayWhosePagesAndButtonsAnswerTouches()
	{
		GameHost.Boot();
		// Without the debug-build variable, Boot adds no DebugDisplay and the menu's debug button
		// stays hidden.
		Assert.Null(GameHost.Sys.GetComponent<DebugDisplay>());
		Assert.False(OtherMenu().transform.Find("SonotaMenuDebug").gameObject.activeSelf);

		// The variable is read at boot, so the game is booted again after setting it.
		Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", "1");
		GameHost.Boot();
		var debug = GameHost.Sys.DebugDisp;
		var user = GameHost.User;
		Press(OtherMenu(), "SonotaMenuDebug");
		Assert.True(debug.isDebugDisplay);

		TouchGui(75, 100);
		// The same point does nothing on the first page and toggles the unlock only after the
		// touch at the second point has switched pages.
		Assert.False(user.DebugUnlockHakensaki);
		TouchGui(70, 435);
		TouchGui(75, 100);
		Assert.True(user.DebugUnlockHakensaki);
	}

	/// <summary>The help list prefab that the other menu loads, with its plate prefab.</summary>
	static void PlaceTutorialList()
	{
		var root = new GameObject("TutorialList");
		Resources.PlaceAsset("common/Prefabs/TutorialList", root);
		// Children the list's components look up by name.
		foreach (var n in new[] { "PageTitle", "ListFrame", "EndButton", "ListBg", "ListCollision" }) Child(root, n, typeof(SimplePolygon));
		Child(root, "KeyItemParent");
		Child(root, "UpperMarginWood");
		Child(Child(root, "ListFrameParent", typeof(ListFrameComponent)), "StageName", typeof(SimplePolygon));
		foreach (var bar in new[] { Child(root, "BarMover", typeof(ScrollBarMoverComponent)), Child(root, "BarBG", typeof(ScrollBarBgComponent)) })
			foreach (var n in new[] { "BarTop", "BarMiddle", "BarBottom" }) Child(bar, n, typeof(SimplePolygon));
		Child(root, "PlateParent", typeof(TutorialListPlateParent));
		root.AddComponent<TutorialList>();

		var plate = new GameObject("TutorialListPlate");
		Resources.PlaceAsset("common/Prefabs/TutorialListPlate", plate);
		Child(plate, "PlateBG", typeof(SimplePolygon));
		Child(plate, "ClearMark", typeof(SimplePolygon));
		// The plate's name needs a MeshRenderer and TextMesh so its text can be read back.
		Child(plate, "PlateName", typeof(MeshRenderer), typeof(TextMesh));
		Child(plate, "LoadingIcon", typeof(SsSprite));
		plate.AddComponent<TutorialListPlateComponent>();
	}

	// Tutorial list
	[Fact]
	public void TheHelpListNamesItsSubjectsAndAPlateShowsThatTutorialEvenWhenSeen()
	{
		GameHost.Boot();
		MesWin07();
		PlaceTutorialList();
		// SUBJECT rows give each tutorial's list title in Val1; the text rows after them are the
		// pages that open from the plate.
		int subject = (int)FormatType.SUBJECT;
		Tutorials(new TutorialData { TutorialId = "tuto_00001", Type = subject, Val1 = "Feeding" }, TutoText("tuto_00001", "how to feed", 0),
			new TutorialData { TutorialId = "tuto_00002", Type = subject, Val1 = "Cooking" }, TutoText("tuto_00002", "how to cook", 0));
		var user = GameHost.User;
		// Tutorial 2 is already seen, yet its plate still opens it.
		user.TutorialSaveData[2] = true;

		Press(OtherMenu(), "SonotaMenuAsobikata");
		Player.RunFrames(3);
		var parent = Find<TutorialListPlateParent>("PlateParent");
		Assert.True(parent.IsLoaded);
		Assert.Equal(new[] { "Feeding", "Cooking" }, parent.TutorialDataList.Select(d => d.Subject));
		Assert.Equal("Cooking", parent.PlateComponent[1].transform.Find("PlateName").GetComponent<TextMesh>().text);
		// Only two subjects exist, so the third plate is inactive.
		Assert.False(parent.PlateComponent[2].gameObject.activeSelf);

		// A down on the list's collision comes before the plate selection tap.
		Tap(GameObject.Find("ListCollision"), "TutorialListAll", UserInput.KeyState.Down);
		Tap(parent.PlateComponent[1].Col.gameObject, "TutorialListPlateSel");
		Player.RunFrames(2);
		var dialog = Dialog();
		Assert.Equal("how to cook", dialog.textMeshList[0].text);
		Press(dialog, "MesWin07TojiruButton");
		Player.RunFrames(30);
		Assert.False(MesWin07Component.IsUsingDialog());
		Assert.True(user.TutorialSaveData[2]);
		// Opening tutorial 2 from the list leaves tutorial 1's seen flag unset.
		Assert.False(user.TutorialSaveData[1]);
	}
}
