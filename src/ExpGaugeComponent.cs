/*
 * Draws an experience gauge by laying a cover polygon over the unearned part of a bar of width
 * barRange. The cover narrows as experience grows toward the level's maximum. Awake finds the
 * gauge and cover, records the bar's left edge and lays the cover over the whole bar for 0
 * experience at level 1.
 */
using UnityEngine;

using LocalExt;

public class ExpGaugeComponent : LocalMono
{
	private float dispManpukuValue;
	private int manpuku;

	/// <summary>
	/// set満腹度。
	/// </summary>
	public int Manpuku {
		set {
			manpuku = value;
		}
	}

	private UserData userData;
	private SimplePolygon expGauge;
	private SimplePolygon expGaugeCover;
	public int barRange;
	private float gaugeMinX;

	public void SetMaterial (Material mat)
	{
		expGauge.SetMaterial (mat);
		expGaugeCover.SetMaterial (mat);
	}

	protected override void onAwake ()
	{
		base.onAwake ();
		userData = AppHelper.GetUserData ();
		manpuku.ToString ();
		expGauge = this.GetComponentFromChildren<SimplePolygon> ("StatusExpGauge");
		expGaugeCover = this.GetComponentFromChildren<SimplePolygon> ("ExpGaugeCover");
		// Takes the gauge's local x as the bar's centre. barRange is an int, so barRange / 2
		// truncates, e.g. 101 gives 50. barRange must already be set when awake runs.
		gaugeMinX = expGauge.GetLocalPosition ().x - (barRange / 2);
		SetExpGauge (0, 1);
	}

	protected override void onStart ()
	{
		base.onStart ();
	}

	protected override void onUpdate ()
	{
		base.onUpdate ();
	}

	public bool setVisible (bool i_b)
	{
		if (expGauge == null) {
			return false;
		}
		if (expGaugeCover == null) {
			return false;
		}

		expGauge.visible = i_b;
		expGaugeCover.visible = i_b;
		
		expGauge.DirtyFlag = true;
		expGaugeCover.DirtyFlag = true;

		return true;
	}
	
	/// <summary>
	/// A level whose maximum is 0 counts as full. Example: barRange 200, expMax 100, n 25 gives
	/// rate 0.25, cover width 150 and cover x = minX + 50 + 75. That places the cover's centre over
	/// the unearned right part.
	/// </summary>
	public void SetExpGauge (float n, int namekoLv)
	{
		int expMax = Nameko.GetExpMax (namekoLv);
		float leftRate = 0.0f;
		if (expMax == 0) {
			leftRate = 1.0f;
		} else {
			leftRate = n / expMax;
		}
		float leftScaleX = barRange * (1 - leftRate);
		float rightScaleX = barRange * (leftRate);
		
		Vector3 cover = expGaugeCover.transform.localScale;
		cover.x = leftScaleX;
		expGaugeCover.transform.localScale = cover;
		
		Vector3 cover2 = expGaugeCover.transform.localPosition;
		cover2.x = gaugeMinX + rightScaleX + (leftScaleX / 2.0f);
		expGaugeCover.transform.localPosition = cover2;
	}
}
