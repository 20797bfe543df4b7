/*
 * Shows or hides the banner ad and asks for an interstitial ad by calling static methods on the
 * main Android activity class from PankiaUtility. When UserData.DbgAdmobHideFlag is set, a show
 * request is dropped, but hide() still calls through.
 */
using UnityEngine;

public class AdMobUtility
{
	/**
	 * AdMobBannerを表示・非表示する
	 * @params	b	true:表示
	 * 			false:非表示
	 * */
	public static void SetAdMobVisible(bool b)
	{
		if(b)
			show();
		else
			hide();
	}
	
	private static void show()
	{
		Debug.Log("show()1");
		if(UserData.DbgAdmobHideFlag)
			return;
		
		Debug.Log("show()2");
		PankiaUtility.CreateInterfaceForMainActivity().CallStatic("setAdMobVisible", true);
	}
	
	private static void hide()
	{
		Debug.Log("hide()1");
		PankiaUtility.CreateInterfaceForMainActivity().CallStatic("setAdMobVisible", false);
	}
	
	public static bool ShowInterstitialAdv()
	{
		bool ret = false;
		
		Debug.Log("ShowInterstitialAdv()");
		// The bool is whatever the Java method returns, so false can simply mean no ad was being
		// served; the string must match that Java method's name exactly.
		ret = PankiaUtility.CreateInterfaceForMainActivity().CallStatic<bool>("showInserstitialAdv");//広告が表示できたかの判定は、配信されているかどうかに依存する
		Debug.Log("140123_showInserstitialAdv and");
		
		return ret;
	}
}
