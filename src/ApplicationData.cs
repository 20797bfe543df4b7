using UnityEngine;

/// <summary>
/// アプリケーションデータ。
/// </summary>
public class ApplicationData
{
	/// <summary>
	/// Loads the asset from resources.
	/// Resourcesフォルダからアセットを生成する。
	/// </summary>
	/// <returns>The asset from resources.</returns>
	/// <param name="path">Path.</param>
	public static T LoadAssetFromResources<T>( string path ) where T : ScriptableObject
	{
		// Returns null when the asset is missing or is not of type T.
		return Resources.Load( path ) as T;
	}

}
