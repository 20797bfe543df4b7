/*
 * Shows a number on a status panel. onAwake finds the StatusTeku background and the TekuDigits
 * display, onStart gives the background the shared SystemScene material, and SetTekuValue passes
 * the number to the display.
 */
using UnityEngine;
using Extensions = LocalExt.MonoBehavirotExt;

public class TekuCode : LocalMono
{
	private SimplePolygon bg;

	private TekuDigit8Code teku;

	private SystemScene systemScene;

	protected override void onAwake()
	{
		base.onAwake();
		this.bg = Extensions.GetComponentFromChildren<SimplePolygon>(this, "StatusTeku");
		this.teku = Extensions.GetComponentFromChildren<TekuDigit8Code>(this, "TekuDigits");
		this.systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		this.setVisible(true);
	}

	protected override void onStart()
	{
		base.onStart();
		this.SetMaterial(this.systemScene.GamenAllMat);
	}

	protected override void onUpdate()
	{
		base.onUpdate();

	}

	public bool setVisible(bool b)
	{
		// Returns false and changes nothing if the background child was not found.
		if (this.bg == null)
		{
			return false;
		}
		this.bg.visible = b;
		this.teku.gameObject.SetActiveRecursively(b);
		return true;
	}

	public void SetMaterial(Material mat)
	{
		this.bg.SetMaterial(mat);
	}

    public void SetTekuValue(int i)
    {
        teku.ThisValue = i;
    }
}
