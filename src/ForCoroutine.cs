using UnityEngine;

/// <summary>
/// Empty behaviour, usable only as a host for coroutines.
/// </summary>
public class ForCoroutine : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
