/*
 * Opens the native HTML help activity with a language number and a path: 0 when the system
 * language is Japanese, 1 otherwise. It also builds a version string from three integers that the
 * main Android activity returns.
 */
using UnityEngine;

public class HelpUtility
{
	public static void Show(string path)
	{
		int languageNo = LanguageChecker.IsJapanese ? 0 : 1;
		PankiaUtility.CreateInterfaceForMainActivity().CallStatic("callHTMLHelpActivity", new object[]{languageNo, path});
	}
	
	public static string GetVersion()
	{
		string Ver1 = PankiaUtility.CreateInterfaceForMainActivity().CallStatic<int>("getNativeVersion1").ToString();
		string Ver2 = PankiaUtility.CreateInterfaceForMainActivity().CallStatic<int>("getNativeVersion2").ToString();
		string Ver3 = PankiaUtility.CreateInterfaceForMainActivity().CallStatic<int>("getNativeVersion3").ToString();
		
		// Values 1, 2 and 3 produce "Ver.1.2.3".
		return "Ver." + Ver1 + "." + Ver2 + "." + Ver3;
	}
}
