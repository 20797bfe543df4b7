// Stand-in for Unity's API (UnityEngine): Application, Debug, Resources, PlayerPrefs, Screen, Input, Physics.
// Settings come from environment variables: UNITY_PERSISTENT_DATA_PATH, UNITY_TEMPORARY_CACHE_PATH,
// UNITY_RESOURCES_PATH, UNITY_SYSTEM_LANGUAGE, UNITY_DEBUG_BUILD.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
		ChineseTraditional, Unknown, Hungarian = 18
	}

	public static class Application
	{
		static string Setting(string name, string fallback)
		{
			var v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}
		static string Folder(string name, string fallback)
		{
			var path = Path.GetFullPath(Setting(name, fallback));
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>The stand-in plays Unity's Android player.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { return Folder("UNITY_PERSISTENT_DATA_PATH", "unity-data/persistent"); } }
		public static string temporaryCachePath { get { return Folder("UNITY_TEMPORARY_CACHE_PATH", "unity-data/cache"); } }
		public static SystemLanguage systemLanguage
		{
			get { return Enum.TryParse(Setting("UNITY_SYSTEM_LANGUAGE", "Japanese"), out SystemLanguage l) ? l : SystemLanguage.Japanese; }
		}
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>The last URL handed to OpenURL (there is no browser here).</summary>
		public static string LastOpenedURL { get; private set; }
		public static void OpenURL(string url) { LastOpenedURL = url; Debug.Log("Application.OpenURL: " + url); }
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Player.QuitRequested = true;
		}
		/// <summary>Scenes are engine content and not here: loading one keeps only the objects marked DontDestroyOnLoad.</summary>
		[Obsolete] public static void LoadLevel(string name)
		{
			foreach (var go in GameObject.live.ToList())
				if (go.transform.parent == null && !go.dontDestroy) Object.Destroy(go);
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { var v = Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD"); return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase); }
		}
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception ex) { Console.WriteLine("Exception: " + ex); }
	}

	/// <summary>Assets from the folder UNITY_RESOURCES_PATH; what is not there is a blank placeholder where the type is known.</summary>
	public static class Resources
	{
		static string Root { get { var v = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH"); return string.IsNullOrEmpty(v) ? "Resources" : v; } }

		static Object FromFile(string path, Type type)
		{
			var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			if (file == null) return null;
			if (type == null || type.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			return null;
		}

		/// <summary>
		/// Engine content that no file here holds (a prefab, a data asset), put in place by the host or a test
		/// under its Resources path; a GameObject becomes a prefab asset (outside the scene, nothing on it wakes).
		/// Player.Reset clears them.
		/// </summary>
		public static void PlaceAsset(string path, Object asset)
		{
			if (asset is GameObject go) { go.isAsset = true; GameObject.live.Remove(go); }
			placed[path] = asset;
		}
		internal static readonly Dictionary<string, Object> placed = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (placed.TryGetValue(path, out var asset)) return asset;
			return FromFile(path, null) ?? GameObject.NewAsset(path);
		}
		public static Object Load(string path, Type type)
		{
			if (placed.TryGetValue(path, out var asset))
			{
				if (asset is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
				if (type.IsInstanceOfType(asset)) return asset;
			}
			var found = FromFile(path, type);
			if (found != null) return found;
			var name = Path.GetFileName(path);
			if (typeof(Component).IsAssignableFrom(type)) return GameObject.NewAsset(name).AddComponent(type);
			if (type == typeof(GameObject) || type == typeof(Object)) return GameObject.NewAsset(path);
			if (typeof(ScriptableObject).IsAssignableFrom(type)) return ScriptableObject.CreateInstance(type);
			var blank = (Object)Activator.CreateInstance(type, true);
			blank.name = name;
			return blank;
		}
		public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	/// <summary>Kept in a file under persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				var file = FilePath;
				if (values == null || loadedFrom != file)
				{
					values = new Dictionary<string, string>();
					loadedFrom = file;
					if (File.Exists(file))
						foreach (var line in File.ReadAllLines(file))
						{
							int i = line.IndexOf('\t');
							if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
						}
				}
				return values;
			}
		}

		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value ?? "")));
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 960;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
	}

	/// <summary>
	/// A device's input, as the host or a test gives it: the touches on the screen (Input.touches; a touch
	/// that began is stationary on the next frame unless moved, and an ended one is gone) and the keys
	/// held down (Input.keysDown). A key is down on the first frame it is held and up on the frame it is
	/// released; mouse button 0 follows the first touch, as Unity does on a phone.
	/// </summary>
	public static class Input
	{
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Gyroscope gyro { get; } = new Gyroscope();
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && touchCount > 0 && touches[0].phase == TouchPhase.Began; }

		internal static void BeginFrame()
		{
			pressed = new HashSet<KeyCode>(keysDown.Except(heldLastFrame));
			released = new HashSet<KeyCode>(heldLastFrame.Except(keysDown));
			heldLastFrame = new HashSet<KeyCode>(keysDown);
		}
		internal static void EndFrame()
		{
			touches = touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; return t; }).ToArray();
		}
		internal static void Reset()
		{
			touches = new Touch[0];
			keysDown.Clear();
			heldLastFrame.Clear();
			pressed.Clear();
			released.Clear();
		}
	}

	/// <summary>No physics here: rays hit nothing.</summary>
	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct Ray
	{
		public Vector3 origin;
	}

	public static class Caching
	{
		public static bool CleanCache() { return true; }
	}
}
