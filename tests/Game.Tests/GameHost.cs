using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Boots the game as the start does (example/Player's MainScene, then frames) in a clean scene, with its
/// own persistentDataPath; and builds the small data lists that the tests hand to SystemScene.
/// </summary>
public static class GameHost
{
	public static string NewDataPath()
	{
		var path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	/// <param name="assets">puts in place the Resources content that this start's scene loads as it wakes</param>
	public static string Boot(string dataPath = null, int frames = 3, Action assets = null)
	{
		dataPath = dataPath ?? NewDataPath();
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
		Player.Reset();
		assets?.Invoke();
		// A boot is a new launch: the external-data paths that the loader fixes once per process start over.
		foreach (var name in new[] { "externalDataPath", "persistentDataPath" })
			typeof(ExternalDataLoader).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, string.Empty);
		SystemScene.ExtDataLoader = new ExternalDataLoader();
		MainScene.Load();
		Player.RunFrames(frames);
		return dataPath;
	}

	public static UserData User { get { return AppHelper.GetUserData(); } }
	public static SystemScene Sys { get { return SystemScene.sys; } }

	public static void Save() { GameDataInstance.TryLoad().SaveInstanceData(); }

	/// <summary>
	/// A prefab that a flow loads by path (prefabs are engine content and not written): the root's components
	/// and the named children that the code looks up, with theirs. Children are parented before their
	/// components are added, so nothing wakes until the game instantiates the prefab.
	/// </summary>
	public static GameObject Prefab(string path, Type[] root, params (string name, Type[] components)[] children)
	{
		var prefab = new GameObject(Path.GetFileName(path));
		Resources.PlaceAsset(path, prefab);
		foreach (var child in children) Screens.Child(prefab, child.name, child.components);
		foreach (var t in root) prefab.AddComponent(t);
		return prefab;
	}

	/// <summary>The OK / yes-no message window (MesWin05) and the progress window (MesWin06).</summary>
	public static void MessageWindowPrefabs()
	{
		Type[] button = { typeof(SimplePolygon3), typeof(ZukanMogumonSwitchButtonComponent) };
		Prefab("common/Prefabs/MesWin05", new[] { typeof(MesWin05Component) },
			("MesWin05MainWindow", new[] { typeof(SimplePolygon3) }), ("MesWin05OKButton", button),
			("MesWin05YesButton", button), ("MesWin05NoButton", button), ("MesWin05Message", new[] { typeof(MeshRenderer), typeof(TextMesh) }));
		Prefab("common/Prefabs/MesWin06", new[] { typeof(MesWin06Component) });
	}

	/// <summary>Two kinds of character and their container levels, as the loaders would hand them over.</summary>
	public static void GiveNamekoData(int kotai = 2, int all = 1)
	{
		var ndl = new NamekoDataList();
		ndl.Data.Add(new NamekoData { No = 0, LocalNo = 0, Id = "nmk_00000", Name = "a" });
		ndl.Data.Add(new NamekoData { No = 1, LocalNo = 1, Id = "nmk_00001", Name = "b" });
		Sys.NamekoDataListProp = ndl;
		var ldl = new LevelDataList();
		foreach (var id in new[] { "nmk_00000", "nmk_00001" })
		{
			var ld = new LevelData { Id = id };
			for (int i = 0; i < LevelDataList.MaxLevel; i++) ld.Youki[i] = new YoukiData { Kotai = kotai, Ekitai = 0, Kona = 0, All = all };
			ldl.Data.Add(ld);
		}
		Sys.LevelDataListProp = ldl;
		var sdl = new ShokuzaiDataList();
		sdl.Data.Add(new ShokuzaiData { No = 0, Id = "sozai_000", Name = "s0", Type = LevelDataList.YoukiType.Kotai });
		sdl.Data.Add(new ShokuzaiData { No = 1, Id = "sozai_001", Name = "s1", Type = LevelDataList.YoukiType.Ekitai });
		Sys.ShokuzaiDataListProp = sdl;
	}
}
