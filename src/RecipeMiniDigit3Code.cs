/*
 * Draws a three-digit number on child sprites Num1–Num3, each cut from a digit strip with 32-pixel
 * cells. On each update it shows all three and picks the strip row from NoMoreFlag. It then points
 * each sprite at its digit and queues actions, run before late update, that hide leading zeros.
 */
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class RecipeMiniDigit3Code : LocalMono
{
	private SimplePolygon n1;
	private SimplePolygon n2;
	private SimplePolygon n3;

	private int defaultN2Pos = 10;

	// Maxの表示
	public bool MaxFlag = false;

	// 最後の値
	public bool NoMoreFlag = false;

	public int ThisValue = 0;

	public RecipeMiniDigit3Code() { }

	protected override void onAwake()
	{
		base.onAwake();

		n1 = this.GetComponentFromChildren<SimplePolygon>("Num1");
		n2 = this.GetComponentFromChildren<SimplePolygon>("Num2");
		n3 = this.GetComponentFromChildren<SimplePolygon>("Num3");
	}


	private void calc()
	{
		// All three sprites are shown first. Leading-zero hiding comes later in the frame, through
		// the queued actions.
		this.SetVisible(true);

		// 最後の値 かどうか
		if (this.NoMoreFlag)
		{
			// マックスレベルなら、赤色表示
			this.n1.TextureSourceTop = 352;
		}
		else
		{
			// 緑色表示
			this.n1.TextureSourceTop = 320;
		}
		// 最後の値 かどうか
		if (this.NoMoreFlag)
		{
			// マックスレベルなら、赤色表示
			this.n2.TextureSourceTop = 352;
		}
		else
		{
			// 緑色表示
			this.n2.TextureSourceTop = 320;
		}
		// 最後の値 かどうか
		if (this.NoMoreFlag)
		{
			// マックスレベルなら、赤色表示
			this.n3.TextureSourceTop = 352;
		}
		else
		{
			// 緑色表示
			this.n3.TextureSourceTop = 320;
		}

		this.n2.TextureSourceWidth = 32;
		this.n2.TextureSourceHeight = 32;
		
		// Splits ThisValue into hundreds, tens and ones: 407 gives numf3=4, numf2=0, numf1=7.
		// Above 999, only the last three digits remain.
		var numf3 = (ThisValue / 100) % 10;
		var numf2 = (ThisValue / 10) % 10;
		var numf1 = (ThisValue % 10);



		// Num1 shows the hundreds and Num3 the ones. A digit's cell starts at digit×32, so 7
		// starts at 224.
		this.n3.TextureSourceLeft =  0 + numf1 * 32;
		this.n2.TextureSourceLeft =  0 + numf2 * 32;
		this.n1.TextureSourceLeft =  0 + numf3 * 32;

		this.n1.visible = true;
		this.n2.visible = true;
		this.n3.visible = true;
		
		this.n1.DirtyFlag = true;
		this.n2.DirtyFlag = true;
		this.n3.DirtyFlag = true;
		
		// 描画直前呼び出し予約
		if (numf3 == 0)
		{
			// For 7, Num1 and Num2 are both hidden and only Num3 shows. For 40, only Num1 is
			// hidden. The ones digit is never hidden, so 0 shows a single zero.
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
}
