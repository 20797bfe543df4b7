/*
 * Detects a shake from readings fed once per frame through frame, keeping the last 64 readings in
 * a ring buffer where c is the next slot to write. A state machine advances on each reading, and
 * checkShake is true only in a frame where it has reached Term, and only after the first 16
 * readings. checkMax tests whether the newest reading lies strictly between -1.5 and -0.5.
 */
using UnityEngine;

class ShakeCounter
{
	enum State
	{
		Init,
		Accelerating1,
		Accelerating2,
		Breaking1,
		Breaking2,
		Term
	}
	private const int h = 64;
	private float[] history;
	private int c;
	private float prev;
	private float current;
	private State state;
	
	private int firstN = 16;
	public ShakeCounter()
	{
		history = new float[ h ];
		state = State.Init;
		c = 0;
		current = 0.0f;
		for(int i=0; i<h; i++ )
			history[i] = 0.0f;
	}
	
	public void DebugPrint()
	{
		DebugDisplay.PrintMessage(getSavedData(0));
	}
	
	public bool checkMax()
	{
		// getSavedData(0) reads history[c-1], the newest reading, not the oldest slot at c
		// which is the next one to be overwritten.
		float acc = getSavedData(0);
		if(acc > -1.5f && acc < -0.5f)
			return true;
		return false;
	}

	public void frame(float f)
	{
		prev = current;
		current = f;
		// Writes and then advances, wrapping at 64, so c always points at the oldest slot.
		history[c] = f;
		c++;
		if(c >= h)
			c = 0;
		// Warm-up countdown: checkShake stays false until 16 readings have arrived.
		if(firstN > 0)
			firstN--;
		
		// Change since the previous reading, read only by the Accelerating1 and Breaking states.
		float Dacc = current - prev;
		switch(state)
		{
		// From Init, two consecutive readings in (-1.5, -0.5) reach Term: readings -1, -1, -1 give
		// Accelerating2, Term, then Init, because Term always resets.
		case State.Init:
			if(current > -1.5f && current < -0.5f)
				state = State.Accelerating2;
			else
				state = State.Init;
			break;
		case State.Accelerating1:
			if(Dacc > 0.0f)
				state = State.Accelerating2;
			else
				state = State.Init;
			break;
		case State.Accelerating2:
			if(current > -1.5f && current < -0.5f)
				state = State.Term;
			else
				state = State.Init;
			break;
		case State.Breaking1:
			if(Dacc < 0.0f)
				state = State.Breaking2;
			else
				state = State.Init;
			break;
		case State.Breaking2:
			if(Dacc < 0.0f)
				state = State.Term;
			else
				state = State.Init;
			break;
		case State.Term:
			state = State.Init;
			break;
		}
	}
	
	private float getSavedData(int prevFrame)
	{
		// Wraps a negative index, e.g. c=2, prevFrame=5 gives 2-1-5+64=60.
		int n = c - 1 - prevFrame;
		if(n < 0)
			n += h;
		return history[n];
	}
	
	public bool checkShake()
	{
		if(firstN > 0)
			return false;
		if(state == State.Term)
			return true;
		return false;
	}
}
