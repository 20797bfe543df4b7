/*
 * On each update, copies the public CellText into the child FoodText mesh; CellHeight reports the
 * height of the child FoodListBG polygon.
 */
using UnityEngine;
using LocalExt;

/// <summary>
/// Food cell code.
/// 食べ物リストのセル
/// </summary>
[ExecuteInEditMode]
public class FoodCellCode : LocalMono {

	public string CellText;
	private TextMesh cellText;
	private PlainPolygon foodIcon;

	/// <summary>
	/// Returns 0 until onAwake has found the background polygon.
	/// </summary>
	public int CellHeight
	{
		get{
			if(foodIcon == null) return 0;
			return foodIcon.PlainBoardHeight;
		}
	}

	// Use this for initialization
	protected override void onAwake ()
	{
        base.onAwake();

        cellText = this.GetComponentFromChildren<TextMesh> ("FoodText");
		foodIcon = this.GetComponentFromChildren<PlainPolygon>("FoodListBG");
	}
	
	protected override void onUpdate()
	{
        base.onUpdate();
        
        // Needs onAwake to have found FoodText first.
        cellText.text = CellText;
	}
}
