/*
 * Fades a polygon's BaseColor alpha linearly from BeginAlpha to EndAlpha by a fixed step per
 * update frame, then runs completion callbacks. The Prepare methods set the range, activate the
 * GameObject and start the fade. onUpdate adds diff to c, clamps it at EndAlpha, and sets
 * isFinished. The callbacks then run at the start of the next update. Callbacks added through
 * AddOnFinished run once and are cleared, and onLateFinished runs after them.
 */
using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// フェードイン、アウトができるポリゴン。
/// </summary>
public class FadingPlainPolygon : PlainPolygon
{
	/// <summary>
	/// フェード開始アルファ値(0.0f〜1.0f)。
	/// </summary>
	public float BeginAlpha;
	/// <summary>
	/// フェード終了アルファ値。
	/// </summary>
	public float EndAlpha;
	/// <summary>
	/// フェードイン、アウトにかかるフレーム数。
	/// </summary>
	public float FadingFrames;

	/// <summary>
	/// フェードイン、アウトが完了した際に呼び出すコールバック配列。
	/// </summary>
	private ArrayList onFinisheds;

	/// <summary>
	/// フェード用アルファ値。
	/// </summary>
	private float c;
	/// <summary>
	/// アルファ値の差分。
	/// </summary>
	private float diff = 0.0f;
	/// <summary>
	/// フェード中ならtrue。
	/// </summary>
	private bool fading = false;
	/// <summary>
	/// フェード完了なら、このフラグをセットする。
	/// </summary>
	private bool isFinished = false;

	/// <summary>
	/// コールバック配列を初期化する。
	/// </summary>
	public FadingPlainPolygon()
	{
		// Holds untyped Action entries, which OnFinished casts back one by one.
		this.onFinisheds = new ArrayList();
	}

	/// <summary>
	/// フェードアウト状態にする。
	/// </summary>
	public void PrepareFadeOutState(Action a=null)
	{
		// c is not reset here, so the fade continues from the current alpha. For example, after a
		// finished fade-in leaves c at 0, this runs 0 to 1.
		this.SetFadingOutParams();
		if (a != null)
		{
			// The late callback is replaced only when one is given, so otherwise an earlier
			// pending one stays.
			this.onLateFinished = a;
		}
		this.gameObject.active = true;
		this.PlayFading();
	}
	/// <summary>
	/// 半分フェードアウト状態にする。
	/// </summary>
	public void PrepareHalfFadeOutState(Action a=null)
	{
		this.SetHalfFadingOutParams();
		if (a != null)
		{
			this.onLateFinished = a;
		}
		this.gameObject.active = true;
		this.PlayFading();
	}
	/// <summary>
	/// フェードインする。
	/// </summary>
	public void PrepareFadeInState(Action a=null)
	{
		this.SetFadingInParams();
		if (a != null)
		{
			this.onLateFinished = a;
		}
		// A fade-in ends at alpha 0, so the object is deactivated once it is fully transparent.
		this.AddOnFinished(() =>
		{
			this.gameObject.active = false;
		});
		this.gameObject.active = true;
		this.PlayFading();
	}

	/// <summary>
	/// フェードインアウトを開始する。
	/// </summary>
	public void PlayFading()
	{
		this.fading = true;
	}
	/// <summary>
	/// フェードインアウトを停止する。
	/// </summary>
	public void StopFading()
	{
		// Clearing isFinished as well drops a completion that is still pending, so its callbacks
		// stay registered without running.
		this.isFinished = false;
		this.fading = false;
	}
	/// <summary>
	/// フェードインアウト完了時に呼び出すコールバック関数を追加登録。
	/// </summary>
	public void AddOnFinished(Action a)
	{
		this.onFinisheds.Add(a);
	}
	/// <summary>
	/// onLateFinished is reset before it is invoked, so a late callback that starts a new fade with
	/// its own callback is not overwritten afterwards.
	/// </summary>
	private void OnFinished()
	{
		foreach (Action a in this.onFinisheds)
		{
			a();
		}
		this.onFinisheds.Clear();
		Action late = this.onLateFinished;
		this.onLateFinished = () => { };
		late();
	}

	/// <summary>
	/// フェード中ならtrue。
	/// </summary>
	public bool Fading
	{
		get
		{
			return this.fading;
		}
	}

	/// <summary>
	/// Defaults to an empty lambda so OnFinished can invoke it without a null check.
	/// </summary>
	private Action onLateFinished = () => { };

	/// <summary>
	/// Awake時にフェード用の変数を初期化する。
	/// </summary>
	protected override void onAwake ()
	{
		base.onAwake();

		this.c = BeginAlpha;
		this.diff = 0.0f;
		// Per-frame step. For example, BeginAlpha 1, EndAlpha 0 and FadingFrames 30 give diff =
		// -1/30. With zero frames, diff stays 0.
		if (FadingFrames != 0) diff = (EndAlpha - BeginAlpha)/FadingFrames;
		this.isFinished = false;
	}
	/// <summary>
	/// フェードインに必要なパラメータをセットする。
	/// </summary>
	public void SetFadingInParams()
	{
		this.isFinished = false;
		this.BeginAlpha = 1.0f;
		this.EndAlpha = 0.0f;
		// When FadingFrames is 0, diff keeps its previous value.
		if (FadingFrames != 0) diff = (EndAlpha - BeginAlpha)/FadingFrames;
	}

	/// <summary>
	/// 黒の状態からフェードインを開始する。
	/// </summary>
	public void SetFadingInParamsFromBlack()
	{
		// Alpha and c both start at 1, so the fade-in begins fully opaque. The empty lambda
		// replaces any pending late callback.
		BaseColor.a = 1.0f;
		DirtyFlag = true;
		this.c = 1.0f;
		this.PrepareFadeInState(() => { });
	}

	/// <summary>
	/// フェードアウトに必要なパラメータをセットする。
	/// </summary>
	public void SetFadingOutParams()
	{
		this.isFinished = false;
		this.BeginAlpha = 0.0f;
		this.EndAlpha = 1.0f;
		if (FadingFrames != 0) diff = (EndAlpha - BeginAlpha)/FadingFrames;
	}
	/// <summary>
	/// 半分アウトに必要なパラメータをセットする。
	/// </summary>
	public void SetHalfFadingOutParams()
	{
		this.isFinished = false;
		this.BeginAlpha = 0.0f;
		this.EndAlpha = 0.5f;
		if (FadingFrames != 0) diff = (EndAlpha - BeginAlpha)/FadingFrames;
	}

	protected override void onStart()
	{
		base.onStart();
		
		if (Application.isPlaying)
		{
			// The viewport corner (1,1) gives the view's right edge. For example, x = 4.7 gives
			// (int)9.4 + 1 = 10.
			Vector3 pos = Camera.main.ViewportToWorldPoint(Vector3.one);
			PlainBoardWidth = (int)(Mathf.Abs(pos.x) * 2) + 1;
		}
	}

	protected override void onUpdate()
	{
		// Completion is handled one frame after the end value is applied.
		if (this.isFinished) 
		{
			this.OnFinished();
			this.isFinished = false;
		}
		
		if (this.fading && Application.isPlaying)
		{
			c += diff;
			// The sign of diff picks the direction, and clamping keeps float accumulation from
			// overshooting EndAlpha.
			if (diff > 0)
			{
				if (c >= EndAlpha)
				{
					c = EndAlpha;
					this.fading = false;
					this.isFinished = true;
				}
			}
			else if (0 > diff)
			{
				if (c <= EndAlpha)
				{
					c = EndAlpha;
					this.fading = false;
					this.isFinished = true;
				}
			}
			else
			{
				// With a zero step, alpha is untouched and the fade never finishes on its own.
				base.onUpdate();
				return;
			}
			this.BaseColor.a = c;
			this.DirtyFlag = true;
		}
		
		base.onUpdate();
	}
}
