/*
 * Routes the first touch to the objects under it. MouseProcess maps the touch phase to a KeyState
 * (Began to Down, Moved or Stationary to Button, Ended or Canceled to Up). It raycasts from the
 * main camera through the touch point and calls the named method on every hit transform.
 * MousePosition and MousePositionRay keep the last point and ray.
 */
using UnityEngine;

public static class UserInput
{
	public enum KeyState
	{
		None = -1,
		
		/// <summary>
		/// 押した瞬間
		/// </summary>
		Down = 1,
		
		/// <summary>
		/// 離した瞬間
		/// </summary>
		Up = 3,
		
		/// <summary>
		///  押し続け中
		/// </summary>
		Button = 2,
	};
	
	public static Vector3 MousePosition;
	public static Ray MousePositionRay;
	
	/// <summary>
	/// Reads touch 0, so it must only run when a touch exists.
	/// </summary>
	private static RaycastHit[] getCurrentHits(Camera c)
	{
		MousePosition = Input.touches[0].position;
		MousePositionRay = c.ScreenPointToRay(MousePosition);
		return Physics.RaycastAll(c.ScreenPointToRay(MousePosition));
	}
	
	private static void SendMessages(RaycastHit[] hits, string methodName, params object[] ps)
	{
		foreach(RaycastHit hit in hits)
		{
			if (hit.transform == null) {
				continue;
			}
			
			// Hits without the method are skipped silently. The receiver gets one object array
			// holding the KeyState and the caller's extra arguments as a nested array.
			hit.transform.SendMessage(methodName, ps, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	public static void MouseProcess(string methodName, params object[] p)
	{
		var camera = Camera.main;

		if (Input.touchCount == 0) {
			return;
		}
		
		var touch = Input.touches[0];
		
		switch (touch.phase)
		{
		case TouchPhase.Began:
			SendMessages(getCurrentHits(camera), methodName, KeyState.Down, p);
			break;
		case TouchPhase.Stationary:
		case TouchPhase.Moved:
			SendMessages(getCurrentHits(camera), methodName, KeyState.Button, p);
			break;
			
		case TouchPhase.Ended:
		case TouchPhase.Canceled:
			SendMessages(getCurrentHits(camera), methodName, KeyState.Up, p);
			break;
		}
	}
}
