/*
 * Finds the MapField sliding polygon on awake and shows it; setVisible changes only its visible
 * flag and returns false if the child was not found.
 */
using UnityEngine;
using LocalExt;

public class MapComponent : LocalMono {
	private SlideSimplePolygon m_mapField;
	
	protected override void onAwake()
	{
		base.onAwake();
		this.m_mapField = this.GetComponentFromChildren<SlideSimplePolygon>("MapField");
		
		setVisible(true);
	}
	
	protected override void onStart()
	{
		base.onStart();
	}
	
	protected override void onUpdate()
	{
		base.onUpdate();
	}
	

	public bool setVisible(bool i_b)
	{
		if(this.m_mapField == null)
			return false;
		this.m_mapField.visible = i_b;
		return true;
	}
}
