/*
 * One food encyclopedia entry: State runs Close, New, Open, alongside cooked, recipe-checked and
 * detail-shown flags. IsOpen is true for New and Open, so a new entry already counts as open.
 */
using UnityEngine;

public class FoodZukanData
{

	// ↓食品図鑑-----------------------------------------------------------
	public enum OpenState
	{
		Close, // 未チェック
		New, // 新規フラグ付
		Open, // 済みチェック済み
	}
	public OpenState	State;			// 識別フラグ
	public bool		IsCooked;		// 調理フラグ
	public bool		IsCheckedRecipe;	// レシピチェックフラグ
	public bool		IsDispedShousai;	// 詳細表示チェック

	// 開かれているかどうか
	public bool	IsOpen()
	{
		if (this.State == OpenState.New || this.State == OpenState.Open) {
			return true;
		}
		return false;
	}
	// ↑食品図鑑-----------------------------------------------------------
}
