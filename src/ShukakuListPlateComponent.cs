/*
 * One row of the gathered-items list: an icon, a name and a count, which the plate parent fills in
 * whenever the list scrolls.
 */
using UnityEngine;
using Local;
using LocalExt;

public class ShukakuListPlateComponent : LocalMono
{
	private const int m_ICON_ROW_NUM = 8;
	
	
	private MySprite shokuzaiIcon;
	
	private TextMesh itemName;
	private TextMesh itemNum;

	protected override void onAwake()
	{
		base.onAwake();
		
		shokuzaiIcon = this.GetComponentFromChildren<MySprite>("PlateIcon");
		itemName = this.GetComponentFromChildren<TextMesh>("PlateName");
		itemNum = this.GetComponentFromChildren<TextMesh>("PlateItemNum");
		// Right-aligned so that counts of different widths end at the same edge.
		itemNum.anchor = TextAnchor.MiddleRight;
	}
	
	
	protected override void onStart()
	{
		base.onStart();
	}
	
	
	protected override void onUpdate()
	{
		base.onUpdate();
	}


	public void setPlateName(string i_str)
	{
		itemName.text = i_str;
	}


	public void setItemNum(int i_num)
	{
		// A count of 3 is shown as x3.
		string text = string.Format("x{0}", i_num);
		
		itemNum.text = text;
	}
	
	public bool SetShokuzaiIcon(string id)
	{
		// The id is turned into a sprite index. The method returns true whatever that index is.
		int spriteNo = AppHelper.GetShokuzaiNoFromId(id);
		
		shokuzaiIcon.SetSprite(spriteNo);
		
		return true;
	}
	
	
	public void SetVisible(bool b)
	{
		shokuzaiIcon.SetVisible(b) ;
		itemName.gameObject.SetActive(b);
		itemNum.gameObject.SetActive(b);
	}
	
}
