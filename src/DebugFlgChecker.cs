/*
 * Reports debug mode from Unity's Debug.isDebugBuild, which is true in development builds and in
 * the editor.
 */
using UnityEngine;

public class DebugFlgChecker
{
	private static bool isEditorDebug = true;
	
	/**
	 * editor上での動作確認
	 * */
	public static bool IsDebugMode {
		get {
			return Debug.isDebugBuild;
		}
	}
}
