/*
 * Shows ThisValue as three digit glyphs on the children Num1 (hundreds), Num2 (tens) and Num3
 * (ones), recomputed on every update. The glyphs are tinted red when NoMoreFlag is set and white
 * otherwise. They come from a texture row at top 357, stepping 20 units per digit value from left
 * 392, and leading zeros are hidden by actions queued on the digit polygons. FadeOut starts alpha
 * fade-outs on all three digits.
 */
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]   //デザイン時に実行される。大いに推奨
public class MiddleDigit3Code : LocalMono {

	private SimplePolygon n1;
	private SimplePolygon n2;
	private SimplePolygon n3;

    //満杯フラグ
	public bool NoMoreFlag;

	public int ThisValue;

	// Use this for initialization
	protected override void onAwake ()
	{
        base.onAwake();

        n1 = this.GetComponentFromChildren<SimplePolygon>("Num1");
		n2 = this.GetComponentFromChildren<SimplePolygon>("Num2");
		n3 = this.GetComponentFromChildren<SimplePolygon>("Num3");
		setVisible(true);
    }

	private void calc()
	{
        var DigitNum3 = ThisValue / 100 % 10;
        var DigitNum2 = ThisValue / 10 % 10;
        var DigitNum1 = ThisValue % 10;

		n3.TextureSourceTop = 357;
		n2.TextureSourceTop = 357;
		n1.TextureSourceTop = 357;

		// Example: 205 gives hundreds 2, tens 0 and ones 5, so Num1 uses left 432, Num2 uses 392
		// and Num3 uses 492. Values of 1000 or more keep only their last three digits.
		n3.TextureSourceLeft = 392 + DigitNum1 * 20;
		n2.TextureSourceLeft = 392 + DigitNum2 * 20;
		n1.TextureSourceLeft = 392 + DigitNum3 * 20;

		if( NoMoreFlag ){
			n1.BaseColor = new Color(1.0f, 0, 0,  1.0f);
			n2.BaseColor = new Color(1.0f, 0, 0,  1.0f);
			n3.BaseColor = new Color(1.0f, 0, 0,  1.0f);
		}else{
			n1.BaseColor = new Color(1.0f, 1.0f, 1.0f,  1.0f);
			n2.BaseColor = new Color(1.0f, 1.0f, 1.0f,  1.0f);
			n3.BaseColor = new Color(1.0f, 1.0f, 1.0f,  1.0f);
		}

		n1.DirtyFlag = true;
		n2.DirtyFlag = true;
		n3.DirtyFlag = true;

		// A nonzero hundreds digit makes Num1 and Num2 visible, so an inner zero such as the tens
		// of 205 stays visible.
		if (DigitNum3 != 0 )
		{
			n1.DirtyFlag = true;
			n1.visible = true;
			n2.visible = true;
			return;
		}

        // With hundreds 0 the hundreds glyph is queued to hide. For a value such as 5 the tens
        // glyph is hidden too, and calc never queues the ones glyph to hide.
        n1.addBeforeLateUpdateAction(() => {
            n1.DirtyFlag = false;
            n1.visible = false;
        });

		if (DigitNum2 != 0 ){
            n2.DirtyFlag = true;
            n2.visible = true;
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

    /// <summary>
    /// Returns false if any digit child was not found. Otherwise it starts the three fade-outs and
    /// returns without waiting for them.
    /// </summary>
    public bool FadeOut()
    {
        if (n1 == null) return false;
        if (n2 == null) return false;
        if (n3 == null) return false;
        SimplePolygonHelper.StartAlphaFading(n1, this, AnimationNumber.CreateFadingOutCount());
        SimplePolygonHelper.StartAlphaFading(n2, this, AnimationNumber.CreateFadingOutCount());
        SimplePolygonHelper.StartAlphaFading(n3, this, AnimationNumber.CreateFadingOutCount());
        return true;
    }
}
