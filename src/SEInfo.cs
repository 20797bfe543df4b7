/*
 * Data holder for a sound effect: an index starting at -1, a current time and a volume.
 */
using UnityEngine;

public class SEInfo {
	public int index = -1;
	public float curTime = 0.0f;
	public float volume;
}
