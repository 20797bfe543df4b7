/*
 * Toggles the upper margin's menu and wood polygons together, and onAwake shows them at once.
 * setVisible returns false and changes nothing when either polygon field is null; setMaterial
 * affects only the menu polygon.
 */
using UnityEngine;

public class UpperMarginComponent : LocalMono
{
	public enum MarginType
	{
		Wood = 0,
		Renga,
		Menu,
	}
	private SimplePolygon upperMarginMenu;
	private SimplePolygon upperMarginWood;
	private GameObject upperMarginRenga;
	protected override void onAwake()
	{
		base.onAwake();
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
		if (upperMarginMenu == null) { return false; }
		if (upperMarginWood == null) { return false; }

		upperMarginMenu.visible = i_b;
		upperMarginWood.visible = i_b;
		return true;
	}

	private void setMaterial(Material mat)
	{
		upperMarginMenu.SetMaterial(mat);
	}
}
