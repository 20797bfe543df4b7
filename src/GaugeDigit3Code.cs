/*
 * Shows ThisValue as up to three digit glyphs on the child polygons Num1 (hundreds), Num2 (tens)
 * and Num3 (ones), recomputed on every update. Each digit picks its glyph by shifting the texture
 * source 8 units per digit value, and leading zero digits are hidden.
 */
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class GaugeDigit3Code : LocalMono {

	private SimplePolygon n1;
	private SimplePolygon n2;
	private SimplePolygon n3;

	public int ThisValue;

	// Use this for initialization
	protected override void onAwake () {
        base.onAwake();

		n1 = this.GetComponentFromChildren<SimplePolygon>("Num1");
		n2 = this.GetComponentFromChildren<SimplePolygon>("Num2");
		n3 = this.GetComponentFromChildren<SimplePolygon>("Num3");
		setVisible(true);
    }
	
	void calc()
	{
        // Only the last three decimal digits are shown: 1234 gives 2, 3 and 4.
        var DigitNum3 = ThisValue / 100 % 10;
        var DigitNum2 = ThisValue / 10 % 10;
        var DigitNum1 = ThisValue % 10;

		n3.TextureSourceLeft = DigitNum1 * 8;
		n2.TextureSourceLeft = DigitNum2 * 8;
		n1.TextureSourceLeft = DigitNum3 * 8;

        n1.visible = true;
        n2.visible = true;
        n3.visible = true;

        n1.DirtyFlag = true;
        n2.DirtyFlag = true;
        n3.DirtyFlag = true;

        // Example: 47 has hundreds 0, so Num1 is hidden. Its tens digit 4 is nonzero, so Num2
        // shows 4 at left 32 and Num3 shows 7 at left 56. The ones digit is never hidden, so 0
        // still shows a single 0.
        if (DigitNum3 != 0)
        {
            return;
        }

        n1.addBeforeLateUpdateAction(() => {
            n1.DirtyFlag = false;
            n1.visible = false;
        });

        if (DigitNum2 != 0)
        {
            return;
        }

        n2.addBeforeLateUpdateAction(() => {
            n2.DirtyFlag = false;
            n2.visible = false;
        });
	}

    protected override void onUpdate()
    {
        base.onUpdate();
        calc();
    }

    public bool setVisible(bool i_b)
	{
		if (n1 == null) return false;
		if (n2 == null) return false;
		if (n3 == null) return false;
		n1.visible = i_b;
		n2.visible = i_b;
		n3.visible = i_b;
		return true;
	}
}
