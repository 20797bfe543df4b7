/*
 * Maps an item id to the pixel position of its icon in an atlas. Cells are ITEM_ICON_WIDTH by
 * ITEM_ICON_HEIGHT, with iconLineNum cells per row. The number comes from four characters of the
 * id, and some kinds add a row offset.
 */
using System;

/// <summary>
/// 画像処理のユーティリティ
/// </summary>
public static class ImgUtil
{
	// アイコンの縦並びの数
	private static readonly int iconLineNum = 8;
	
	private static string getNoStr(string id)
	{
		string noStr = string.Empty;
		// Takes four characters starting at index 7, so the id needs at least 11 characters.
		noStr = id.Substring(7, 4);
		return noStr;
	}

	/// <summary>
	/// 食材アイコンの左端、上端の座標を取得
	/// </summary>
	public static bool GetStuffIconLeftTop(string id, out int left, out int top)
	{
		string no = getNoStr(id);
		return getIconLeftTop( "fd", no, out left, out top );
	}

	/// <summary>
	/// "fd" starts at row 0, "dr" at row 5 or 6, and "at" at row 7. Any other kind gets no offset.
	/// </summary>
	private static bool getIconLeftTop(string kind, string noStr, out int left, out int top)
	{
		int no = int.Parse(noStr);
		int bottom = 0;
		//食材なら
		if (kind.CompareTo("fd") == 0)
		{
			bottom = 0;
		}
		else if (kind.CompareTo("dr") == 0)
		{
			if (no <= 4)
			{
				bottom = Define.ITEM_ICON_HEIGHT * 5;
			}
			else
			{
				bottom = Define.ITEM_ICON_HEIGHT * 6;
				// For example, dr number 5 becomes 1 at row 6, which gives left 0 and top 6 *
				// height.
				no -= 4;
			}
		}
		else if (kind.CompareTo("at") == 0)
		{
			bottom = Define.ITEM_ICON_HEIGHT * 7;
		}
		
		left = 0;
		top = 0;

		// For example, no = 10 gives 9 / 8 = 1 for top = height + bottom, and 9 % 8 = 1 for left =
		// width.
		top = (no - 1) / iconLineNum * Define.ITEM_ICON_HEIGHT; 
		top = top + bottom;
		left = ((no - 1) % iconLineNum) * Define.ITEM_ICON_WIDTH;
		return true;
	}

    public static bool GetExFoodIconLeftTop(string id, out int left, out int top)
    {
        string no=getNoStr(id);
        return getExFoodIconLeftTop(no, out left, out top);
    }

    /// <summary>
    /// Uses the same layout as food icons, with no row offset.
    /// </summary>
    public static bool getExFoodIconLeftTop(string noStr, out int left, out int top)
    {
        int no = int.Parse(noStr);
        int bottom = 0;

        left = 0;
        top = 0;

        top = (no - 1) / iconLineNum * Define.ITEM_ICON_HEIGHT; 
        top = top + bottom;
        left = ((no - 1) % iconLineNum) * Define.ITEM_ICON_WIDTH;
        return true;
    }
}
