/*
 * Shows ThisValue as three digit glyphs on Num1 (hundreds), Num2 (tens) and Num3 (ones) with every
 * glyph visible, so leading zeros are drawn and 7 shows as 007. On each update, calc reapplies the
 * visibility, the texture row at top 352 and the tint, which is red when NoMoreFlag is set and
 * white otherwise.
 */
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]   //デザイン時に実行される。大いに推奨
public class NamekoNumNLDigit3Code : LocalMono {

	private SimplePolygon n1;
	private SimplePolygon n2;
	private SimplePolygon n3;

	public bool NoMoreFlag;
    public bool MaxFlag;

    public int ThisValue;
    private int defaultN2Pos = 10;

    // Use this for initialization
    protected override void onAwake () {
        base.onAwake();

        n1 = this.GetComponentFromChildren<SimplePolygon>("Num1");
		n2 = this.GetComponentFromChildren<SimplePolygon>("Num2");
		n3 = this.GetComponentFromChildren<SimplePolygon>("Num3");
    }

	private void calc()
	{
        // calc runs on every update and uses the children directly, so onAwake must have found all
        // three.
        SetVisible(true);
        n1.TextureSourceTop = 352;
		n2.TextureSourceTop = 352;
		n3.TextureSourceTop = 352;
        // Only the tens glyph has its source size set here, to 32 by 32.
        n2.TextureSourceWidth = 32;
        n2.TextureSourceHeight = 32;


        int DigitNum3 = ThisValue / 100 % 10;
        int DigitNum2 = ThisValue / 10 % 10;
        int DigitNum1 = ThisValue % 10;
		
		if( NoMoreFlag )
		{
			n1.BaseColor = new Color(1.0f, 0, 0,  1.0f);
			n2.BaseColor = new Color(1.0f, 0, 0,  1.0f);
			n3.BaseColor = new Color(1.0f, 0, 0,  1.0f);
		} else {
			n1.BaseColor = new Color(1.0f, 1.0f, 1.0f,  1.0f);
			n2.BaseColor = new Color(1.0f, 1.0f, 1.0f,  1.0f);
			n3.BaseColor = new Color(1.0f, 1.0f, 1.0f,  1.0f);
		}
		
		// Glyphs step 32 units per digit value from left 0: 407 gives Num1 left 128, Num2 left 0
		// and Num3 left 224.
		n3.TextureSourceLeft = 0 + DigitNum1 * 32;
		n2.TextureSourceLeft = 0 + DigitNum2 * 32;
		n1.TextureSourceLeft = 0 + DigitNum3 * 32;

        n1.visible = true;
        n2.visible = true;
        n3.visible = true;
        n1.DirtyFlag = true;
        n2.DirtyFlag = true;
        n3.DirtyFlag = true;
    }
	
	protected override void onUpdate()
	{
		base.onUpdate();
        calc();
	}
	
	/// <summary>
	/// Has no null checks, so call it only after onAwake.
	/// </summary>
	public void SetVisible(bool b)
	{
		n1.visible = b;
		n2.visible = b;
		n3.visible = b;
        n1.DirtyFlag = true;
        n2.DirtyFlag = true;
        n3.DirtyFlag = true;
    }
}
