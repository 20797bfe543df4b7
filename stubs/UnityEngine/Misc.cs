// Stand-in for Unity's API (UnityEngine): audio, immediate-mode GUI and the Android Java bridge.
// Audio only holds its values (nothing is played); GUI draws nothing, and a button is pressed by a touch
// that ends inside it; AndroidJavaClass/AndroidJavaObject calls do nothing on a Java side and return
// defaults (a Java object field gives a stand-in object); the last static call is recorded.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public int priority = 128;
		public float time;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; time = 0; }
		public void Play(ulong delay) { Play(); }
		/// <summary>How many one-shots this source was asked to play (nothing is heard here).</summary>
		public int OneShotsPlayed { get; private set; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) OneShotsPlayed++; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public FontStyle fontStyle;
		public bool wordWrap;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; alignment = other.alignment; fontStyle = other.fontStyle; wordWrap = other.wordWrap; } }
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle textField = new GUIStyle();
		public GUIStyle box = new GUIStyle();
		public GUIStyle horizontalSlider = new GUIStyle();
		public GUIStyle horizontalSliderThumb = new GUIStyle();
		public Font font;
	}

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	/// <summary>Immediate-mode GUI: nothing is drawn; a button is pressed by a touch that ends inside it.</summary>
	public static class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();
		/// <summary>Takes GUI space (from the top left of the screen) to the screen.</summary>
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static bool Button(Rect position, string text)
		{
			foreach (var t in Input.touches)
			{
				if (t.phase != TouchPhase.Ended) continue;
				// Touches count from the bottom of the screen, GUI space from the top.
				float x = t.position.x, y = Screen.height - t.position.y;
				var m = matrix;
				float left = m.m00 * position.xMin + m.m01 * position.yMin + m.m03, top = m.m10 * position.xMin + m.m11 * position.yMin + m.m13;
				float right = m.m00 * position.xMax + m.m01 * position.yMax + m.m03, bottom = m.m10 * position.xMax + m.m11 * position.yMax + m.m13;
				if (x >= Math.Min(left, right) && x < Math.Max(left, right) && y >= Math.Min(top, bottom) && y < Math.Max(top, bottom)) return true;
			}
			return false;
		}
		public static void Label(Rect position, string text) { }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
	}

	public class AndroidJavaObject : IDisposable
	{
		/// <summary>The last static call made on the Java side: class name, method and arguments (nothing runs there).</summary>
		public static string LastStaticCall { get; private set; }
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return default(T); }
		void Record(string methodName, object[] args) { LastStaticCall = className + "." + methodName + "(" + string.Join(", ", args) + ")"; }
		public T Get<T>(string fieldName) { return default(T); }
		/// <summary>A Java object field (e.g. UnityPlayer.currentActivity) is there on the device: a stand-in object.</summary>
		public T GetStatic<T>(string fieldName) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default(T); }
		public void Set<T>(string fieldName, T value) { }
		public void SetStatic<T>(string fieldName, T value) { }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
}
