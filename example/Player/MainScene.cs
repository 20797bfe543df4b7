// The main scene's objects that the game's code finds by name, with their components: Unity's part of
// the start (the scene file itself is engine content and is not written).
using UnityEngine;

public static class MainScene
{
	static GameObject Make(string name, params System.Type[] components)
	{
		var go = new GameObject(name);
		foreach (var t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>Creates the scene; SystemScene is made first, so it wakes before the others.</summary>
	public static void Load()
	{
		Player.LoadScene(() =>
		{
			var system = Make("SystemScene", typeof(SystemScene));
			if (Debug.isDebugBuild) system.AddComponent<DebugDisplay>();
			Make("TeamManager", typeof(TeamManager));
			Make("ForCoroutine", typeof(ForCoroutine));
			Make("TutorialCode", typeof(TutorialCode));
			// The scene's fade length: a third of a second at the game's 30 frames a second.
			Make("GlobalFader", typeof(MeshFilter), typeof(MeshRenderer), typeof(FadingPlainPolygon)).GetComponent<FadingPlainPolygon>().FadingFrames = 10;
			var audio = Make("AppAudioMaster");
			foreach (var child in new[] { "AudioJNG00", "AudioSE00", "AudioSE01", "AudioSE02", "AudioSE03", "AudioSE04", "AudioSE05", "AudioSE06", "AudioBGM00", "AudioBGM01" })
			{
				var source = Make(child, typeof(AudioSource)).GetComponent<AudioSource>();
				source.transform.parent = audio.transform;
				if (child == "AudioSE01") source.clip = new AudioClip { name = "jump" };
			}
			audio.AddComponent<AppAudioMasterComponent>();
			Make("NativeMsgReceiver", typeof(NativeMessageReceiver));
			Make("AdvBGParent", typeof(AdvBGComponent));
			Make("UpperMarginParent", typeof(UpperMarginComponent));
			Make("Main Camera", typeof(Camera)).tag = "MainCamera";
		});
	}
}
