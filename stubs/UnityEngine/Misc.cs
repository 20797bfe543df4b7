// Stand-in for Unity's API (UnityEngine): audio, immediate-mode GUI and the Android Java bridge.
// Audio only holds its values (nothing is played); GUI draws nothing, and a button is pressed by a touch
// that ends inside it; AndroidJavaClass/AndroidJavaObject calls do nothing on a Java side and return
// defaults (a Java object field gives a stand-in object); the last static call is recorded.

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		/// <summary>How many one-shots this source was asked to play (nothing is heard here).</summary>
		public int OneShotsPlayed { get; private set; }
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) OneShotsPlayed++; }
		public void Stop() { isPlaying = false; }
	}

	public class GUIStyle { }

	public class GUISkin : ScriptableObject { }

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
				if (x >= matrix.m00 * position.x && x < matrix.m00 * (position.x + position.width)
					&& y >= matrix.m11 * position.y && y < matrix.m11 * (position.y + position.height)) return true;
			}
			return false;
		}
		public static void Label(Rect position, string text) { }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
	}

	public class AndroidJavaObject
	{
		/// <summary>The last static call made on the Java side: class name, method and arguments (nothing runs there).</summary>
		public static string LastStaticCall { get; private set; }
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return default(T); }
		void Record(string methodName, object[] args) { LastStaticCall = className + "." + methodName + "(" + string.Join(", ", args) + ")"; }
		/// <summary>A Java object field (e.g. UnityPlayer.currentActivity) is there on the device: a stand-in object.</summary>
		public T GetStatic<T>(string fieldName) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
