/*
 * Finds the child polygon named AdvBG on awake and makes the object active. setVisible switches
 * the whole game object on or off, not the child polygon.
 */
using UnityEngine;

using LocalExt;

public class AdvBGComponent : LocalMono
{
	private SimplePolygon3 m_advBg;

	protected override void onAwake ()
	{
		base.onAwake ();
		m_advBg = this.GetComponentFromChildren<SimplePolygon3> ("AdvBG");

		setVisible (true);
	}

	protected override void onStart ()
	{
		base.onStart ();
	}

	protected override void onUpdate ()
	{
		base.onUpdate ();
	}

	public void setVisible (bool i_b)
	{
		gameObject.SetActive (i_b);
	}

	public void SetMaterial (Material mat)
	{
	}
}
