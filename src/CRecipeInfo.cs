/*
 * Recipe book flags for one recipe; a new instance starts flagged as new, not open and not cooked.
 */
using UnityEngine;

public class CRecipeInfo
{

	// ↓レシピブック-----------------------------------------------------------
	// フラグに開けるかどうか
	public bool		IsOpen;

	// 通常調理
	public bool		IsCooked;

	// 新規フラグ
	public bool		IsNew = true;
	// ↑レシピブック-----------------------------------------------------------
}
