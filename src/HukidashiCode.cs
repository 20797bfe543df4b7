/*
 * Speech-bubble icon that shows either a parameter icon on one background or a key icon on
 * another, chosen by HukidashiType. It destroys its own GameObject once five whole seconds have
 * passed since awake.
 */
using UnityEngine;
using LocalExt;
using System;

public class HukidashiCode : LocalMono {
	
	/// <summary>
	/// Order matters: Ohukuro to Rich are parameter icons, and Tougarashi onward are key icons
	/// counted from Tougarashi.
	/// </summary>
	public enum HukidashiType
	{
		None,
		Ohukuro,
		Hosonaga,
		Stamina,
		Sweet,
		Spicy,
		Rich,
		Tougarashi,
		Tamago,
		Ninniku,
		Cheese,
		Shinamon,
		Kuri,
		Ichigo,
		Okura,
		Unagi,
		Nameko,
        Toryuhu,
        Kyabia,
    }
	
	private SimplePolygon bgZokusei;
	private SimplePolygon bgKey;
	private SimplePolygon paramIcon;
	private SimplePolygon keyIcon;
	private DateTime startTime;

	/// <summary>
	/// Number of key icons in one texture row.
	/// </summary>
	private readonly int keyIconLineNum = 5;
	
	protected override void onAwake()
	{
		base.onAwake();		
		bgZokusei = this.GetComponentFromChildren<SimplePolygon>("HukidashiZokusei");

		bgKey = this.GetComponentFromChildren<SimplePolygon>("HukidashiKey");
		
		paramIcon = this.GetComponentFromChildren<SimplePolygon>("ParamIcon");
		
		keyIcon = this.GetComponentFromChildren<SimplePolygon>("KeyIcon");
		
		startTime = DateTime.UtcNow;
	}
	
	protected override void onStart()
	{
		base.onStart();
	}
	
	protected override void onUpdate()
	{
		base.onUpdate();
		DateTime nowTime = DateTime.UtcNow; 
		// Truncated to whole seconds, so 4.9 s counts as 4 and destruction starts at 5 s.
		int counter = (int)(nowTime - startTime).TotalSeconds;
		if(counter > 4)
		{
			destroySafety(gameObject);
		}
	}
	
	public void setIcon(HukidashiType type)
	{
		// None hides both icons and the attribute background but leaves bgKey as it was.
		if(type == HukidashiType.None)
		{
			bgZokusei.visible = false;
			paramIcon.visible = false;
			keyIcon.visible = false;
			
			bgZokusei.DirtyFlag = true;
			paramIcon.DirtyFlag = true;
			keyIcon.DirtyFlag = true;
			return;
		}
		
		if((int)HukidashiType.Ohukuro <= (int)type &&
		   (int)type <= (int)HukidashiType.Rich)
		{
			paramIcon.visible = true;
			keyIcon.visible = false;
			bgZokusei.visible = true;
			bgKey.visible = false;
			paramIcon.TextureSourceTop = 224;
			// Parameter icons share the row at top 224, 32 apart: Ohukuro (1) is at left 0 and
			// Rich (6) at left 160.
			paramIcon.TextureSourceLeft = 32 * ((int)type - 1);
			paramIcon.DirtyFlag = true;
			keyIcon.DirtyFlag = true;
			
			bgZokusei.DirtyFlag = true;
			bgKey.DirtyFlag = true;
		}
		
		else
		{
			// ofs counts from Tougarashi, with five icons per 24-unit row; e.g. Kuri (ofs 5) is at
			// top 24, left 0 and Kyabia (ofs 11) at top 48, left 24.
			int ofs = (int)type - (int)HukidashiType.Tougarashi;
			
			keyIcon.visible = true;
			paramIcon.visible = false;
			bgZokusei.visible = false;
			bgKey.visible = true;

			keyIcon.TextureSourceTop = 24 * (ofs / keyIconLineNum);
			keyIcon.TextureSourceLeft = 24 * (ofs % keyIconLineNum);

			keyIcon.DirtyFlag = true;
			paramIcon.DirtyFlag = true;

			bgZokusei.DirtyFlag = true;
			bgKey.DirtyFlag = true;
		}
	}
	
	public void SetBgMaterial(Material mat)
	{
		bgZokusei.SetMaterial(mat);
		bgKey.SetMaterial(mat);
	}
}
