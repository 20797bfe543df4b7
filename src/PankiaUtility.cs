/*
 * Lazily creates and caches one AndroidJavaClass for the main activity class, and the other
 * utilities make their native calls through it. The class name is PACKAGE_NAME plus
 * ".UnityPlayerNativeActivity".
 */
using UnityEngine;

public class PankiaUtility : MonoBehaviour {

	//AndroidJavaClass java.pkg.UnityPlayerNativeActivityのインスタンス保持用
	private static AndroidJavaClass ifForMainActivity;

	public static string PACKAGE_NAME = "jp.co.talroto.WalkAFunghi";
	/// <summary>
	/// The name is built once in the static initializer. The handle, once created, is cached and
	/// never rebuilt, so later changes to these strings have no effect on it.
	/// </summary>
	public static string ACTIVITY_CLASS_NAME = PACKAGE_NAME + ".UnityPlayerNativeActivity"; // 呼び出したいメインのアクティビティクラスのパッケージパスを作成
	
	public static AndroidJavaClass CreateInterfaceForMainActivity()
	{
	    if (ifForMainActivity == null)
	    {
	        ifForMainActivity = new AndroidJavaClass(ACTIVITY_CLASS_NAME); // 呼び出したいメインのアクティビティクラスのインンスタンスを作成
	    }
	 
	    return ifForMainActivity;
	}
}
