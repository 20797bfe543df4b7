// Stand-ins for two native plug-ins: Partytrack (install analytics SDK) and SocialFrameworkPlugin
// (the phone's share sheet). Nothing native runs: each call is logged, and SocialFrameworkPlugin keeps
// the last share it was handed (LastText, LastUrl, LastImagePath, LastService) for a test to read.
using UnityEngine;

public static class Partytrack
{
	public static void start(int appId, string appKey)
	{
		Debug.Log("Partytrack.start(" + appId + ")");
	}
}

public static class SocialFrameworkPlugin
{
	public static string LastText, LastUrl, LastImagePath, LastService;

	public static void SetText(string text)
	{
		LastText = text;
		LastUrl = null;
		Debug.Log("SocialFrameworkPlugin.SetText: " + text);
	}

	public static void SetTextAndUrl(string text, string url)
	{
		LastText = text;
		LastUrl = url;
		Debug.Log("SocialFrameworkPlugin.SetTextAndUrl: " + text + " " + url);
	}

	public static void PostTwitterWithImage(string imagePath) { Post("twitter", imagePath); }
	public static void PostFacebookWithImage(string imagePath) { Post("facebook", imagePath); }

	static void Post(string service, string imagePath)
	{
		LastService = service;
		LastImagePath = imagePath;
		Debug.Log("SocialFrameworkPlugin post to " + service + ": " + LastText + " " + imagePath);
	}
}
