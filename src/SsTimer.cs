/*
 * Static stopwatch: StartTimer records real time since startup, and EndTimer logs, or ElapsedTime
 * returns, the milliseconds since that mark. All callers share the one mark.
 */
using UnityEngine;

public class SsTimer 
{
	private static float _startTime;
	
	public SsTimer()
	{
	}
	
	public static void StartTimer()
	{
		_startTime = Time.realtimeSinceStartup;
	}
	
	public static void EndTimer(string label)
	{
		float usedTime = (Time.realtimeSinceStartup - _startTime) * 1000;
		Debug.Log(label + ": " +  usedTime.ToString("F4") + "msec");
	}
	
	/// <summary>
	/// Before the first StartTimer the mark is 0, so this reports milliseconds since startup.
	/// </summary>
	public static float ElapsedTime()
	{
		float usedTime = (Time.realtimeSinceStartup - _startTime) * 1000;
		return usedTime;
	}
}
