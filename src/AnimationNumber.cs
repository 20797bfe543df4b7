/*
 * Steps a float in a straight line from Begin to End, one step per call to Frame, over a given
 * number of frames, and runs the registered finish callbacks once End is reached. The static
 * factories cover the common cases: a 0-to-1 or 1-to-0 fade over FadingFrame frames, and a move
 * that starts at an object's current local x or y and shifts it by an offset. Callers read Current
 * after each Frame call.
 */
using UnityEngine;
using System;
using System.Collections;

public class AnimationNumber {

	public float Begin;
	public float End;
	public float Frames;
	
	private ArrayList onFinishes = null;

	public AnimationNumber(float b, float e, float f) {
		this.onFinishes = new ArrayList();

		this.Begin = b;
		this.End = e;
		this.Frames = f;
		// When f is zero, diff keeps its default of 0, so the first Frame call jumps straight to
		// End.
		if(f != 0) { this.diff = (e-b) / f; }

		this.Current = this.Begin;
		this.isActive = true;
	}

	public static int FadingFrame = 4;

	public static AnimationNumber CreateFadingInCount() {
		return(new AnimationNumber(0.0f, 1.0f, FadingFrame));
	}

	public static AnimationNumber CreateFadingOutCount() {
		return(new AnimationNumber(1.0f, 0.0f, FadingFrame));
	}

	public static AnimationNumber CreateMovingCountX(GameObject gm, float move, int frame) {
		return(new AnimationNumber(gm.transform.localPosition.x, gm.transform.localPosition.x + move, frame));
	}

	public static AnimationNumber CreateMovingCountY(GameObject gm, float move, int frame) {
		return(new AnimationNumber(gm.transform.localPosition.y, gm.transform.localPosition.y + move, frame));
	}

	public static AnimationNumber CreateMovingCountX(TextMesh tm, float move, int frame) {
		return(new AnimationNumber(tm.transform.localPosition.x, tm.transform.localPosition.x + move, frame));
	}

	public static AnimationNumber CreateMovingCountY(TextMesh tm, float move, int frame) {
		return(new AnimationNumber(tm.transform.localPosition.y, tm.transform.localPosition.y + move, frame));
	}

	public void AddOnFinish(Action a) {
		this.onFinishes.Add(a);
	}

	private void onFinishCount() {
		foreach(Action a in this.onFinishes) {
			a();
		}
		this.onFinishes.Clear();
	}

	private float diff;
	public float Diff {
		get { return(this.diff); }
		set { return; }
	}

	public float Current;
	private bool isActive;

	/// <summary>
	/// Example: 0 to 1 over 4 frames gives a diff of 0.25. Calls one to four yield 0.25, 0.5, 0.75
	/// and 1.0, and the fourth clamps to End and deactivates. The fifth call runs the finish
	/// callbacks and clears them, so later calls do nothing.
	/// </summary>
	public void Frame() {
		if(this.isActive == false) { this.onFinishCount(); return; }

		this.Current += this.diff;

		if(this.diff < 0) {
			if(Current <= this.End) { Current = this.End; this.isActive = false; }
		}
		else {
			if(this.diff == 0 || Current >= this.End) { Current = this.End; this.isActive = false; }
		}
	}
}
