/*
 * Shows ThisValue with DigitNum digit glyphs found as the children Num1 to NumN, where Num1 holds
 * the most significant digit. On every update each digit selects its glyph by shifting the texture
 * 16 units per digit value. Digits stay hidden until the first nonzero one, so leading zeros
 * vanish and a value of 0 hides every glyph.
 */
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class NedanDigitCode : LocalMono {


	public int DigitNum = 8;
	private SimplePolygon[] numb = null;

	private int thisValue;
	public int ThisValue { get { return thisValue; } set { thisValue = value; } }

    protected override void onAwake(){
        base.onAwake();
        
		int cnt = 0;
        string names = string.Empty;
        // The array is sized from DigitNum here, so DigitNum must not grow after onAwake.
        this.numb = new SimplePolygon[this.DigitNum];
		for (cnt = 0; cnt < this.DigitNum; cnt++)
		{
            int digitNo = cnt + 1;
            names = string.Format("Num{0:0}", digitNo);
            this.numb[cnt] = this.GetComponentFromChildren<SimplePolygon>(names);
        }
        SetVisible(true);
    }

    protected override void onUpdate() {
        base.onUpdate();
        
        int[] compared = new int[this.DigitNum];
        SimplePolygon[] compareresult = new SimplePolygon[this.DigitNum];
        for ( int i = 0; i < this.DigitNum; i++ )
        {
            compareresult[i] = this.numb[i];
        }

        //全桁0であるかフラグ
        bool isDigitAllZero = true;
        
        // Divisor for the leftmost digit: with DigitNum 8 it starts at 10,000,000 and drops
        // tenfold on each pass.
        int numDigit = (int)UnityEngine.Mathf.Pow(10.0f, this.DigitNum - 1);
        for (int i = 0; i < this.DigitNum; i++)
        {
            compared[i] = (this.ThisValue / numDigit) % 10;
            
            //全桁0チェック
            if( compared[i] != 0 )
                isDigitAllZero = false;

            //UVアサイン実態
            compareresult[i].TextureSourceLeft = compared[i] * 16;

            // Example with DigitNum 8 and ThisValue 1200: the digits are 0,0,0,0,1,2,0,0, so Num1
            // to Num4 are hidden and Num5 to Num8 show 1, 2, 0 and 0. The trailing zeros stay
            // visible because the all-zero flag never turns back to true.
            if (isDigitAllZero)
            {
                compareresult[i].visible = false;
            }
            else
            {
                compareresult[i].visible = true;
            }
            compareresult[i].DirtyFlag = true;
            numDigit = numDigit / 10;
        }

        foreach (int comp in compared)
        {
            if (comp != 0)
            {
                return;
            }
        }
    }

    private void setCallback(SimplePolygon ss) {
        ss.addBeforeLateUpdateAction(delegate () {
            ss.DirtyFlag = false;
            ss.visible = false;
        });
    }
    
	public void SetVisible(bool b)
	{
		for (int index = 0; index < this.DigitNum; index++)
		{
			this.numb[index].visible = b;
            this.numb[index].DirtyFlag = true;
        }
	}
}
