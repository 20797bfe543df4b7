/*
 * Draws an eight-digit value on child sprites Num1–Num8 from a strip of 16-pixel digit cells, with
 * Num1 holding the highest digit. The sprites start hidden once they are found. On each update all
 * eight are shown and pointed at their digits, and leading zeros are drawn as zeros.
 */
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class TekuDigit8Code : LocalMono
{
	private SimplePolygon n1;
	private SimplePolygon n2;
	private SimplePolygon n3;
	private SimplePolygon n4;
	private SimplePolygon n5;
	private SimplePolygon n6;
	private SimplePolygon n7;
	private SimplePolygon n8;
	private int thisValue;

	public int ThisValue{
		get{ return thisValue;}
		set{ thisValue = value;}
	}
	protected override void onAwake()
	{
		base.onAwake();
		
		n1 = this.GetComponentFromChildren<SimplePolygon>("Num1");
		n2 = this.GetComponentFromChildren<SimplePolygon>("Num2");
		n3 = this.GetComponentFromChildren<SimplePolygon>("Num3");
		n4 = this.GetComponentFromChildren<SimplePolygon>("Num4");
		n5 = this.GetComponentFromChildren<SimplePolygon>("Num5");
		n6 = this.GetComponentFromChildren<SimplePolygon>("Num6");
		n7 = this.GetComponentFromChildren<SimplePolygon>("Num7");
		n8 = this.GetComponentFromChildren<SimplePolygon>("Num8");

		SetVisible(false);
	}
    
	protected override void onUpdate()
	{
		// Visibility is reset before base.onUpdate runs, so every frame starts with all eight
		// sprites shown.
		SetVisible(true);
		base.onUpdate();
		
		int[] n = new int[8];
		SimplePolygon[] s = {n1,n2,n3,n4,n5,n6,n7,n8};

		// The divisor starts at 10^7 and drops tenfold per step, reading digits left to right.
		// 12345 gives 0,0,0,1,2,3,4,5, putting 5 on Num8 at left 80. Digits above the eighth are
		// dropped.
		var c = 10000000;		
		for(var i = 0; i < 8 ; i++){
			n [i] = ( ThisValue / c) % 10;
			s[i].TextureSourceLeft	= n[i] * 16 ;
			s[i].DirtyFlag			= true;
			c /= 10;
		}
		
		for(var i = 0; i < 8 ; i++){
			if( n[i] != 0 ) return;
		}
	}

	private void setCallback(SimplePolygon s){
		s.addBeforeLateUpdateAction(delegate
		                            {
			s.DirtyFlag = false;
			s.visible=false;
		});
	}
    
    
	public void SetVisible(bool b)
	{
		this.n1.visible = b;
		this.n2.visible = b;
		this.n3.visible = b;
		this.n4.visible = b;
		this.n5.visible = b;
		this.n6.visible = b;
		this.n7.visible = b;
		this.n8.visible = b;
		this.n1.DirtyFlag = true;
		this.n2.DirtyFlag = true;
		this.n3.DirtyFlag = true;
		this.n4.DirtyFlag = true;
		this.n5.DirtyFlag = true;
		this.n6.DirtyFlag = true;
		this.n7.DirtyFlag = true;
		this.n8.DirtyFlag = true;
	}
}
