/*
 * Displays ThisValue as three digits cut from a strip of 32-pixel glyphs at texture row 352. The
 * digits are recomputed on every update, and because of ExecuteInEditMode in the editor too.
 * NoMoreFlag tints all three digits red instead of white. A zero hundreds digit is hidden through
 * a before-late-update action that also clears its dirty flag.
 */
using UnityEngine;

using LocalExt;
[ExecuteInEditMode]
public class NokorijikanDigit3Code : LocalMono
{
	public bool NoMoreFlag;
	SimplePolygon n1;
	SimplePolygon n2;
	SimplePolygon n3;
	public bool MaxFlag;
	public int ThisValue;
	private int defaultN2Pos = 10;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void onAwake ()
	{
		base.onAwake ();
		n1 = this.GetComponentFromChildren<SimplePolygon>("Num1");
		n2 = this.GetComponentFromChildren<SimplePolygon>("Num2");
		n3 = this.GetComponentFromChildren<SimplePolygon>("Num3");
	}

	/// <summary>
	/// Calc this instance.
	/// </summary>
	private void calc ()
	{
		this.SetVisible (true);

		n1.TextureSourceTop = 352;
		n2.TextureSourceTop = 352;
		n3.TextureSourceTop = 352;

		n2.TextureSourceWidth = 32;
		n2.TextureSourceHeight = 32;

		// Splits the value by decimal place, e.g. 47 gives 0, 4 and 7, and 1234 gives 2, 3 and 4.
		int n1v = (ThisValue / 100) % 10;
		int n2v = (ThisValue / 10) % 10;
		int n3v = (ThisValue) % 10;

		if (NoMoreFlag) {
			n1.BaseColor = new Color (1.0f, 0.0f, 0.0f);
			n2.BaseColor = new Color (1.0f, 0.0f, 0.0f);
			n3.BaseColor = new Color (1.0f, 0.0f, 0.0f);
		} else {
			n1.BaseColor = new Color (1.0f, 1.0f, 1.0f);
			n2.BaseColor = new Color (1.0f, 1.0f, 1.0f);
			n3.BaseColor = new Color (1.0f, 1.0f, 1.0f);
		}

		n3.TextureSourceLeft = 0 + n3v * 32;
		n2.TextureSourceLeft = 0 + n2v * 32;
		n1.TextureSourceLeft = 0 + n1v * 32;

		n1.visible = true;
		n2.visible = true;
		n3.visible = true;

		n1.DirtyFlag = true;
		n2.DirtyFlag = true;
		n3.DirtyFlag = true;

		// Only the hundreds digit is hidden for zero; the tens digit always shows, so 7 reads as
		// 07.
		if (n1v == 0) {
			n1.addBeforeLateUpdateAction (() => {
				n1.DirtyFlag = false;
				n1.visible = false;
			});
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void onUpdate ()
	{
		base.onUpdate ();

		calc ();
	}

	/// <summary>
	/// Sets the visible.
	/// </summary>
	/// <param name="b">If set to <c>true</c> b.</param>
	public void SetVisible (bool b)
	{
		n1.visible = b;
		n2.visible = b;
		n3.visible = b;

		n1.DirtyFlag = true;
		n2.DirtyFlag = true;
		n3.DirtyFlag = true;
	}
}
