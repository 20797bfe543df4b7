/*
 * A component that only holds a Sprite array set in the inspector; Start and Update are empty.
 */
using UnityEngine;

public class Sprites : MonoBehaviour {
	public Sprite[] sprites;

	void Start () {
	}

	void Update () {
	}
}
