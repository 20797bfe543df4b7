using System;
using UnityEngine;

/// <summary>
/// The screens' prefabs that the game instantiates (engine content, not written), built as GameHost.Prefab
/// does: the root's components and the named children that the code looks up, with the components and
/// children that those parts look up in turn.
/// </summary>
public static class Screens
{
	static readonly Type[] Poly = { typeof(SimplePolygon) };
	static readonly Type[] Text = { typeof(MeshRenderer), typeof(TextMesh) };

	/// <summary>A named child of a prefab, parented before its components are added (so nothing wakes in the asset).</summary>
	public static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		foreach (var t in components) go.AddComponent(t);
		var r = go.GetComponent<Renderer>();
		if (r != null) r.material = new Material((Shader)null); // the material a prefab's renderer holds
		return go;
	}

	static GameObject Part(GameObject root, string name) { return root.transform.Find(name).gameObject; }

	/// <summary>A counter (MiddleDigit3Code, ParamDigit3Code) with its three digits.</summary>
	static void Digits(GameObject parent, string name, Type digits)
	{
		var go = Child(parent, name);
		foreach (var n in new[] { "Num1", "Num2", "Num3" }) Child(go, n, Poly);
		go.AddComponent(digits);
	}

	/// <summary>
	/// The buttons of CommonButtonsCode, the 50 slots of NamekoSpriteSetWhole and the character
	/// animations that it loads.
	/// </summary>
	static void Parts(GameObject root, string characters)
	{
		foreach (var n in new[] { "Asobikata", "Map", "Shiiku", "Zukan" }) Child(Part(root, "CommonButtons"), n, Poly);
		foreach (var name in NamekoSpriteSetWhole.animName)
		{
			var anim = new SsAnimation();
			anim.EndFrame = 30;
			Resources.PlaceAsset("common/SpriteStudio/Chara/Anime/assets/" + name, anim);
		}
		for (int i = 1; i <= 50; i++)
		{
			var slot = Child(Part(root, characters), string.Format("NamekoSpriteSet{0:D2}", i));
			Child(slot, "Sprite", typeof(SsSprite));
			Child(slot, "Collision", Poly);
			slot.AddComponent<NamekoSprite>();
		}
	}

	/// <summary>The main screen (IkuseiScene), loaded by SystemScene.changeScene.</summary>
	public static void MainScreen()
	{
		var root = GameHost.Prefab("common/Prefabs/Scenes/IkuseiSceneRoot", new[] { typeof(IkuseiScene) },
			("NamekoNumBg", Poly), ("IkuseiGaishutsuchu", Poly), ("Agechau", Poly), ("Agenai", Poly),
			("KoushinMarkSonota", Poly), ("KoushinMarkZukan", Poly), ("IkuseiBG", Poly), ("IkuseiReizoukoSwitchButton", Poly),
			("IkuseiNamekoListButton", Poly), ("IkuseiQuestListButton", Poly), ("IkuseiShokuzaiListButton", Poly),
			("NamekoSpriteSetWholeIkusei", new[] { typeof(NamekoSpriteSetWhole) }), ("CommonButtons", new[] { typeof(CommonButtonsCode) }));
		Parts(root, "NamekoSpriteSetWholeIkusei");
		Digits(root, "NamekoNum", typeof(MiddleDigit3Code));
	}

	static void Sprite(GameObject parent, string name)
	{
		var go = Child(parent, name);
		go.AddComponent<MySprite>().thisRenderer = go.GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// The map screen (MapScene), loaded by SystemScene.changeScene; with the destination marker prefab
	/// that it instantiates for each destination, and the place names' material that it waits for.
	/// </summary>
	public static void MapScreen()
	{
		var root = GameHost.Prefab("common/Prefabs/Scenes/MapSceneRoot", new[] { typeof(MapScene) },
			("MapSashiParent", new Type[0]), ("MapField", new[] { typeof(SlideSimplePolygon) }),
			("Mokutekichi", new Type[0]), ("MapParent", new Type[0]), ("HakenParent", new Type[0]), ("SeikaListParent", new Type[0]),
			("ObentouButton", Poly), ("KoushinMarkSonota", Poly), ("KoushinMarkZukan", Poly), ("MapUp", Poly), ("MapDown", Poly),
			("MapRight", Poly), ("MapLeft", Poly), ("MessageField", Poly), ("Message", Text),
			("NamekoSpriteSetWholeMap", new[] { typeof(NamekoSpriteSetWhole) }), ("CommonButtons", new[] { typeof(CommonButtonsCode) }));
		Parts(root, "NamekoSpriteSetWholeMap");
		for (int i = 0; i < 10; i++) Child(Part(root, "MapSashiParent"), string.Format("MapSashi{0:00}", i), Poly);

		var goBack = Child(root, "MokutekichiGoBackButton");
		foreach (var n in new[] { "BackButton", "GoBackBG", "GoButton" }) Child(goBack, n, Poly);
		goBack.AddComponent<MokutekichiGoBackButtonComponent>();

		var dialog = Child(root, "MokutekichiDialog");
		var youki = Child(dialog, "YoukiSpriteParent");
		for (int i = 1; i <= YoukiSpritesCode.YoukiSpritesNum; i++)
		{
			Child(youki, string.Format("YoukiSprite{0:00}", i), typeof(SpriteRenderer));
			Digits(youki, string.Format("YoukiNum{0:00}", i), typeof(ParamDigit3Code));
		}
		Child(youki, "NamekoZukanDetailLv", Text);
		Child(youki, "NamekoZukanDetailMask", Text);
		youki.AddComponent<YoukiSpritesCode>();
		Child(dialog, "Dialog", Poly);
		Child(dialog, "Chimei", Poly);
		Child(dialog, "Time", Text);
		Child(dialog, "Cycle", Text);
		for (int i = 1; i <= 5; i++)
		{
			var item = Child(dialog, "KakutokuShokuzai" + i);
			Sprite(item, "ShokuzaiIconSprite");
			Sprite(item, "YoukiSprite");
			Child(item, "ShokuzaiName", Text);
			Child(item, "Teku", Text);
			for (int h = 1; h <= 5; h++) Child(item, "Hoshi" + h, Poly);
			item.AddComponent<ShukakuItem>();
		}
		dialog.AddComponent<MokutekichiDialogComponent>();

		GameHost.Prefab("common/Prefabs/MokutekichiSet", new[] { typeof(MokutekichiComponent) }, ("Ribbon", Poly), ("Text", Poly), ("Collision", Poly));
		Resources.PlaceAsset("ja/Images/search_map/Materials/sh_map_01_name_ja", new Material((Shader)null));
	}

	/// <summary>
	/// Goes to the main screen as the title does (SystemScene.changeScene), with the tables IkuseiScene
	/// reads that the test has not given (each table is taken once): two kinds of character, notices
	/// dated 0, one quest not yet open (so not every quest is cleared), no quest texts or messages.
	/// </summary>
	public static void ToMainScreen()
	{
		MainScreen();
		MesWin07();
		GameHost.GiveNamekoData();
		var sys = SystemScene.sys;
		var notices = new OshiraseDataList();
		notices.Date = "0";
		sys.OshiraseDataListInnerProp = notices;
		var quest = new QuestDataList();
		quest.No = 0;
		quest.Data.Add(new QuestData { QuestNo = 0, PhaseNo = 0, OpenConditions = "clr:0:0", ClearConditions = "sto" });
		var quests = new QuestDataParentList();
		quests.Set(quest);
		sys.QuestDataParentListProp = quests;
		sys.QuestProEpiDataListProp = new QuestProEpiDataList();
		sys.QuestInfoDataListProp = new QuestInfoDataList();
		sys.DialogMsgDataListProp = new DialogMsgDataList();
		sys.changeScene("common/Prefabs/Scenes/IkuseiSceneRoot");
		Player.RunFrames(15);
	}

	/// <summary>The component on the active object of that name (an instantiated prefab is named "...(Clone)").</summary>
	public static T Find<T>(string name) { var go = GameObject.Find(name); return go == null ? default(T) : go.GetComponent<T>(); }

	public static MesWin07Component Dialog() { return Find<MesWin07Component>("MesWin07(Clone)"); }

	/// <summary>A button's press, as its switch component reports it.</summary>
	public static void Press(Component screen, string button)
	{
		screen.transform.Find(button).GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback();
	}

	/// <summary>OK on the open MesWin07 dialog, then the frames of its closing.</summary>
	public static void Ok()
	{
		Press(Dialog(), "MesWin07OKButton");
		Player.RunFrames(30);
	}

	/// <summary>A tap released on a plate or button: what UserInput sends to the object its ray hits.</summary>
	public static void Tap(GameObject target, string hook, UserInput.KeyState state = UserInput.KeyState.Up)
	{
		target.SendMessage("LocalMonoMouseProc", new object[] { state, new object[] { hook } }, SendMessageOptions.RequireReceiver);
	}

	/// <summary>The back key held for one frame, then released.</summary>
	public static void BackKey()
	{
		Input.keysDown.Add(KeyCode.Escape);
		Player.RunFrame();
		Input.keysDown.Remove(KeyCode.Escape);
		Player.RunFrame();
	}

	/// <summary>
	/// The dialog prefab that MesWin07Component opens, with the named children its onInit looks up, its
	/// window material, and the effect that a quest-clear dialog plays.
	/// </summary>
	public static void MesWin07()
	{
		GameHost.Prefab("common/Prefabs/Effect/Gamen02/eff_05_ssa", new[] { typeof(SsSprite) });
		Resources.PlaceAsset("ja/Images/mes_win/Materials/mes_win_00_ja", new Material((Shader)null));
		var root = GameHost.Prefab("common/Prefabs/MesWin07", new[] { typeof(MesWin07Component) });
		var button = new[] { typeof(SimplePolygon3), typeof(ZukanMogumonSwitchButtonComponent) };
		for (int i = 1; i <= 10; i++)
		{
			Child(root, string.Format("MesWin07Message{0:00}", i), Text);
			Child(root, string.Format("MesWin07AnimSprite{0:00}", i), typeof(SsSprite));
			Child(root, string.Format("MesWin07Img{0:00}", i), Poly);
		}
		foreach (var n in new[] { "MesWin07Banner1", "MesWin07Banner2", "MesWin07NewQuest", "MesWin07NextButton", "MesWin07PrevButton", "MesWin07TitleBg", "MesWin07Clear", "MesWin07ChallengeMark" })
			Child(root, n, Poly);
		foreach (var n in new[] { "MesWin07OKButton", "MesWin07YesButton", "MesWin07NoButton", "MesWin07TojiruButton", "MesWin07ShareTwitterButton", "MesWin07ShareFBButton", "MesWin07Prologue", "MesWin07Epilogue" })
			Child(root, n, button);
		Child(root, "MesWin07MainWindow", typeof(SimplePolygon3));
		Child(root, "MesWin07DialogMsg", Text);
		Child(root, "MesWin07Page", Text);
		Child(root, "SocialManager", typeof(SocialAddScreenShot));
	}
}
