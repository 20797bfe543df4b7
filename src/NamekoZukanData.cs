/*
 * One encyclopedia entry: State runs Close, New, Open, with an open level and a detail-shown flag;
 * IsOpen is true for New and Open.
 */
using UnityEngine;

public class NamekoZukanData
{

	// ↓なめたけ図鑑-----------------------------------------------------------
	public enum OpenState
	{
		Close, // 未チェック
		New, // 新規フラグ付
		Open, // 済みチェック済み
	}
	public OpenState	State;		// 識別フラグ
	public int			OpenLevel;	// 開放レベル
	public bool		isDispedShousai;	// 詳細表示チェック

	// 開かれているかどうか
	public bool	IsOpen()
	{
		if (this.State == OpenState.New || this.State == OpenState.Open) {
			return true;
		}
		return false;
	}
	// ↑なめたけ図鑑-----------------------------------------------------------
}
