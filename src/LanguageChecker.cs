/*
 * IsJapanese is recomputed from Application.systemLanguage on each read, so it follows the device
 * setting.
 */
using UnityEngine;

public class LanguageChecker
{
	private static bool isJapanese = true;
	/**
	 * きりかわり用(削除予定)
	 * */
	public static void SetIsJapanese(bool b)
	{
		isJapanese = b;
	}
	
	public static bool IsJapanese {
		get {
			return Application.systemLanguage == SystemLanguage.Japanese;
		}
	}
}
