/*
 * Draws a three-digit value on child sprites Num1–Num3, cut from a strip of 16-pixel digit cells,
 * again on each update. With MaxFlag set, Num2 instead shows a fixed 40×16 cell, moved right, and
 * Num1 and Num3 are hidden. Otherwise the value is drawn with the strip row picked by NoMoreFlag,
 * and leading zeros are hidden by actions queued for before late update. FadeOut fades all three
 * sprites.
 */
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class ShinkaParamDigit3Code : LocalMono
{
	private SimplePolygon n1;
	private SimplePolygon n2;
	private SimplePolygon n3;
	private int thisValue;

	/// <summary>
	/// Base local x of Num2. The MaxFlag branch moves Num2 to this plus 5, and the normal branch
	/// puts it back on each frame.
	/// </summary>
	private int defaultN2Pos = 12;

	// Maxの表示
	public bool MaxFlag = false;

	// 最後の値
	public bool NoMoreFlag = false;

	public int ThisValue
	{
		get { return thisValue; }
		set { thisValue = value; }
	}
    
	protected override void onAwake()
	{
		base.onAwake();
		
		n1 = this.GetComponentFromChildren<SimplePolygon>("Num1");
		n2 = this.GetComponentFromChildren<SimplePolygon>("Num2");
		n3 = this.GetComponentFromChildren<SimplePolygon>("Num3");
	}
    
	private void calc()
	{
		this.SetVisible(true);
        
        
		// 最高ランク
		if (this.MaxFlag)
		{
			// 固定表示
			this.n2.TextureSourceLeft = 80;
			this.n2.TextureSourceTop = 120;

			// Num2 gets a 40×16 cell here, and the normal branch later sets it back to 16×16. Num1
			// and Num3 keep their size.
			this.n2.TextureSourceWidth = 40;
			this.n2.TextureSourceHeight = 16;

			this.n2.visible = true;
			this.n2.DirtyFlag = true;


			// 位置補正
			var v = this.n2.GetLocalPosition();
			v.x = this.defaultN2Pos + 5;
			this.n2.SetLocalPosition(v);

			// 処理
			this.n3.addBeforeLateUpdateAction(delegate
			{
				this.n3.DirtyFlag = false;
				this.n3.visible = false;

			});
			this.n1.addBeforeLateUpdateAction(delegate
			{
				this.n1.DirtyFlag = false;
				this.n1.visible = false;

			});

			// Returning here skips digit drawing, so ThisValue is not shown while MaxFlag is true.
			return;
		}
		else
		{
			// 位置補正
			var v = this.n2.GetLocalPosition();
			v.x = this.defaultN2Pos;
			this.n2.SetLocalPosition(v);
		}



		// 最後の値 かどうか
		if (this.NoMoreFlag)
		{
			// マックスレベルなら、ラベンダ色表示
			this.n1.TextureSourceTop = 160;
		}
		else
		{
			// 灰色表示
			this.n1.TextureSourceTop = 184;
		}	
		// 最後の値 かどうか
		if (this.NoMoreFlag)
		{
			// マックスレベルなら、ラベンダ色表示
			this.n2.TextureSourceTop = 160;
		}
		else
		{
			// 灰色表示
			this.n2.TextureSourceTop = 184;
		}
		// 最後の値 かどうか
		if (this.NoMoreFlag)
		{
			// マックスレベルなら、ラベンダ色表示
			this.n3.TextureSourceTop = 160;
		}
		else
		{
			// 灰色表示
			this.n3.TextureSourceTop = 184;
		}

		this.n2.TextureSourceWidth = 16;
		this.n2.TextureSourceHeight = 16;
		
		// 128 gives 1, 2 and 8. Values above 999 keep only their last three digits.
		var numf3 = (ThisValue / 100) % 10;
		var numf2 = (ThisValue / 10) % 10;
		var numf1 = (ThisValue % 10);



		// Digit d starts at d×16 in the strip, so 8 starts at 128.
		this.n3.TextureSourceLeft =  numf1 * 16;
		this.n2.TextureSourceLeft =  numf2 * 16;
		this.n1.TextureSourceLeft =  numf3 * 16;

		this.n1.visible = true;
		this.n2.visible = true;
		this.n3.visible = true;
		
		this.n1.DirtyFlag = true;
		this.n2.DirtyFlag = true;
		this.n3.DirtyFlag = true;

		// 描画直前呼び出し予約
		if (numf3 == 0)
		{
			// Hides Num1 when the hundreds digit is 0, and Num2 as well when the tens digit is
			// also 0. So 5 shows one digit and 0 shows a single zero.
			this.n1.addBeforeLateUpdateAction(delegate
			{
				this.n1.DirtyFlag = false;
				this.n1.visible = false;
			});
			
			if (numf2 == 0)
			{
				this.n2.addBeforeLateUpdateAction(delegate
				{
					this.n2.DirtyFlag = false;
					this.n2.visible = false;
				});
			}

		}
	}

	protected override void onUpdate()
	{
		base.onUpdate();
		this.calc();
	}


	public void SetVisible(bool b)
	{
		this.n1.visible = b;
		this.n2.visible = b;
		this.n3.visible = b;
		this.n1.DirtyFlag = true;
		this.n2.DirtyFlag = true;
		this.n3.DirtyFlag = true;
	}

	public void FadeOut()
	{
		this.n1.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		this.n2.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		this.n3.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
	}
}
