using UnityEngine;

/// <summary>
/// 外部データ情報を保持するクラス。
/// </summary>
public class ExternalDataInfoBody
{
	/// <summary>
	/// ファイルパス。
	/// </summary>
	public string path = string.Empty;
	/// <summary>
	/// バージョン。
	/// </summary>
	public string version = string.Empty;
}
