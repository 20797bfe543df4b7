/*
 * Draws ThisValue as three digit sprites cut from one texture row, rebuilt on every update, also
 * in the editor. Each digit picks a 32-pixel cell, all three turn red when NoMoreFlag is set, and
 * a zero hundreds digit is queued to be hidden.
 */
using LocalExt;
using UnityEngine;

[ExecuteInEditMode()]
public class BlackNumDigit3Code : LocalMono
{
		SimplePolygon n1 = null;
		SimplePolygon n2 = null;
		SimplePolygon n3 = null;
		int defaultN2Pos = 10;
		public bool NoMoreFlag = false;
		public bool MaxFlag = false;

		public int ThisValue = 0;

		protected override void onAwake ()
		{
				base.onAwake ();

				n1 = this.GetComponentFromChildren<SimplePolygon> ("Num1");
				n2 = this.GetComponentFromChildren<SimplePolygon> ("Num2");
				n3 = this.GetComponentFromChildren<SimplePolygon> ("Num3");
		}

		private void calc ()
		{
				// All digits are reset to visible first, so a hundreds digit hidden on the last
				// frame shows again whenever the new value needs it.
				SetVisible (true);
			
				n1.TextureSourceTop = 320;
				n2.TextureSourceTop = 320;
				n3.TextureSourceTop = 320;

				n2.TextureSourceWidth = 32;
				n2.TextureSourceHeight = 32;

				// Only the last three decimal digits appear: 1234 yields 2, 3 and 4.
				int _c = ThisValue / 100 % 10;
				int _t = ThisValue / 10 % 10;
				int _d = ThisValue % 10;

				//不足エネルギー表示
				if (NoMoreFlag == false) {
						n1.BaseColor = new Color (1, 1, 1, 1);
						n2.BaseColor = new Color (1, 1, 1, 1);
						n3.BaseColor = new Color (1, 1, 1, 1);
				} else {
						n1.BaseColor = new Color (1, 0, 0, 1);
						n2.BaseColor = new Color (1, 0, 0, 1);
						n3.BaseColor = new Color (1, 0, 0, 1);
				}

				// A cell's left edge is the digit times 32, so digit 7 starts at x 224 in row 320.
				n3.TextureSourceLeft = 0 + _d * 32;
				n2.TextureSourceLeft = 0 + _t * 32;
				n1.TextureSourceLeft = 0 + _c * 32;
				
				n1.visible = true;
				n2.visible = true;
				n3.visible = true;
				n1.DirtyFlag = true;
				n2.DirtyFlag = true;
				n3.DirtyFlag = true;
				// Only the hundreds digit is dropped when it is zero; the tens digit still draws,
				// so 5 shows as 05.
				if (_c == 0) {
						n1.addBeforeLateUpdateAction (() => {
								n1.DirtyFlag = false;
								n1.visible = false;
								return;
						});
				}
		}

		protected override void onUpdate ()
		{
				base.onUpdate ();

				calc ();
		}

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
