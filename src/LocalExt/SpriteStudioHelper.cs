/*
 * Extension methods that switch an SsSprite off (paused, with component and renderer disabled) or
 * back on, resetting animation state and refreshing vertices before playing; PlayOnce also limits
 * playback to one loop.
 */
using UnityEngine;

namespace LocalExt
{
	public static class SpriteStudioHelper
	{
		public static void SetDisable(this SsSprite s){
			s.Pause();
			s.enabled = false;
			s.GetComponent<Renderer>().enabled = false;
		}

		public static void SetEnable(this SsSprite s){
			s.ResetAnimationStatus();
			s.UpdateVertex();
			s.UpdateAlways();
			s.GetComponent<Renderer>().enabled = true;
			s.enabled = true;
			s.Play();
		}

		public static void  PlayOnce(this SsSprite s){
			s.ResetAnimationStatus();
			s.PlayCount = 1;
			s.UpdateVertex();
			s.UpdateAlways();
			s.GetComponent<Renderer>().enabled = true;
			s.enabled = true;
			s.Play();
		}
	}
}
