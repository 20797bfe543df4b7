/*
 * Finds a background and a message polygon by child name on awake. SetMaterial gives both the same
 * material, but setVisible only changes the background's visibility and sets its dirty flag.
 */
using UnityEngine;

using LocalExt;

public class BlackMsgCode : LocalMono
{
	private SimplePolygon bg;
	private SimplePolygon msg;
	public SimplePolygon Msg {
		get{ return msg; }
	}

	protected override void onAwake ()
	{
		base.onAwake ();
		bg = this.GetComponentFromChildren<SimplePolygon> ("BlackBg");
		msg = this.GetComponentFromChildren<SimplePolygon> ("BlackMsg");
		setVisible (true);
	}

	public void SetMaterial (Material mat)
	{
		bg.SetMaterial (mat);
		msg.SetMaterial (mat);
	}

	protected override void onStart ()
	{
		base.onStart ();
	}

	protected override void onUpdate ()
	{
		base.onUpdate ();
	}

	public bool setVisible (bool i_b)
	{
		if (bg == null) {
			return false;
		}
		bg.visible = i_b;
		bg.DirtyFlag = true;

		return true;
	}
}
