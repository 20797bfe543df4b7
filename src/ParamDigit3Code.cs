/*
 * Displays ThisValue as up to three digits cut from a strip of 16-pixel glyphs starting at x 393,
 * row 320. The digits are recomputed on every update and also in the editor. Leading zeros are
 * hidden, so 5 shows one digit and 45 shows two. FadeOut fades all three polygons with the same
 * fading-out count.
 */
using UnityEngine;

using LocalExt;

[ExecuteInEditMode]
public class ParamDigit3Code : LocalMono
{
	private SimplePolygon n1;
	private SimplePolygon n2;
	private SimplePolygon n3;
	public int ThisValue;

	protected override void onAwake ()
	{
		base.onAwake ();
		n1 = this.GetComponentFromChildren<SimplePolygon>("Num1");
		n2 = this.GetComponentFromChildren<SimplePolygon>("Num2");
		n3 = this.GetComponentFromChildren<SimplePolygon>("Num3");

		setVisible (true);
	}

	private void calc ()
	{
		int n1v = (ThisValue / 100) % 10;
		int n2v = (ThisValue / 10) % 10;
		int n3v = (ThisValue) % 10;

		n3.TextureSourceTop = 320;
		n2.TextureSourceTop = 320;
		n1.TextureSourceTop = 320;

		// Example: ThisValue 245 puts 2 at x 425, 4 at x 457 and 5 at x 473.
		n3.TextureSourceLeft = 393 + n3v * 16;
		n2.TextureSourceLeft = 393 + n2v * 16;
		n1.TextureSourceLeft = 393 + n1v * 16;

		n1.DirtyFlag = true;
		n2.DirtyFlag = true;
		n3.DirtyFlag = true;

		if (n1v != 0) {
			n1.DirtyFlag = true;
			n1.visible = true;
			n2.visible = true;
		} else {
			// Hiding runs in a before-late-update action that also clears the dirty flag set
			// above. The tens digit is hidden only when the hundreds digit is also zero, so 105
			// keeps its 0.
			n1.addBeforeLateUpdateAction (() => {
				n1.DirtyFlag = false;
				n1.visible = false;
			});
			
			if (n2v == 0) {
				n2.addBeforeLateUpdateAction (() => {
					n2.DirtyFlag = false;
					n2.visible = false;
				});
			} else {
				n2.DirtyFlag = true;
				n2.visible = true;
			}
		}
	}

	protected override void onUpdate ()
	{
		base.onUpdate ();

		calc ();
	}

	/// <summary>
	/// Sets no dirty flags. On the next update calc may set n1 and n2 visible again.
	/// </summary>
	public bool setVisible (bool i_b)
	{
		if (n1 == null) {
			return false;
		}
		if (n2 == null) {
			return false;
		}
		if (n3 == null) {
			return false;
		}

		n1.visible = i_b;
		n2.visible = i_b;
		n3.visible = i_b;
		
		return true;
	}

	public bool FadeOut ()
	{
		if (n1 == null) {
			return false;
		}
		if (n2 == null) {
			return false;
		}
		if (n3 == null) {
			return false;
		}

		SimplePolygonHelper.StartAlphaFading (n1, this, AnimationNumber.CreateFadingOutCount ());
		SimplePolygonHelper.StartAlphaFading (n2, this, AnimationNumber.CreateFadingOutCount ());
		SimplePolygonHelper.StartAlphaFading (n3, this, AnimationNumber.CreateFadingOutCount ());

		return true;
	}
}
