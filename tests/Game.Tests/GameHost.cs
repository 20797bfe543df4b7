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

	public static string Boot(string dataPath = null, int frames = 3)
	{
		dataPath = dataPath ?? NewDataPath();
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
		Player.Reset();
		MainScene.Load();
		Player.RunFrames(frames);
		return dataPath;
	}

	public static UserData User { get { return AppHelper.GetUserData(); } }
	public static SystemScene Sys { get { return SystemScene.sys; } }

	public static void Save() { GameDataInstance.TryLoad().SaveInstanceData(); }

	/// <summary>Two kinds of character and their container levels, as the loaders would hand them over.</summary>
	public static void GiveNamekoData(int kotai = 2, int all = 1)
	{
		var ndl = ScriptableObject.CreateInstance<NamekoDataList>();
		ndl.Data.Add(new NamekoData { No = 0, LocalNo = 0, Id = "nmk_000", Name = "a" });
		ndl.Data.Add(new NamekoData { No = 1, LocalNo = 1, Id = "nmk_001", Name = "b" });
		Sys.NamekoDataListProp = ndl;
		var ldl = ScriptableObject.CreateInstance<LevelDataList>();
		foreach (var id in new[] { "nmk_000", "nmk_001" })
		{
			var ld = new LevelData { Id = id };
			for (int i = 0; i < LevelDataList.MaxLevel; i++) ld.Youki[i] = new YoukiData { Kotai = kotai, Ekitai = 0, Kona = 0, All = all };
			ldl.Data.Add(ld);
		}
		Sys.LevelDataListProp = ldl;
		var sdl = ScriptableObject.CreateInstance<ShokuzaiDataList>();
		sdl.Data.Add(new ShokuzaiData { No = 0, Id = "sozai_000", Name = "s0", Type = LevelDataList.YoukiType.Kotai });
		sdl.Data.Add(new ShokuzaiData { No = 1, Id = "sozai_001", Name = "s1", Type = LevelDataList.YoukiType.Ekitai });
		Sys.ShokuzaiDataListProp = sdl;
	}
}
