/*
 * Reads the current screen into an RGB texture and writes it as a PNG to screenshot.png under
 * persistentDataPath. It then passes that path to SocialFrameworkPlugin's Twitter or Facebook
 * post. Each capture overwrites the file from the previous one.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// 画面を撮ってファイルにし、ネイティブのシェア機能に画像として渡す。
/// 本文はSocialFrameworkPlugin.SetText / SetTextAndUrl で先に渡しておく。
/// </summary>
public class SocialAddScreenShot : MonoBehaviour {
	private const string FileName = "screenshot.png";

	public void PostTwAddImage() {
		SocialFrameworkPlugin.PostTwitterWithImage(captureScreen());
	}

	public void PostFbAddImage() {
		SocialFrameworkPlugin.PostFacebookWithImage(captureScreen());
	}

	private string captureScreen() {
		Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();
		string path = Path.Combine(Application.persistentDataPath, FileName);
		File.WriteAllBytes(path, tex.EncodeToPNG());
		return path;
	}
}
