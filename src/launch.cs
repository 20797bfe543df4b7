using UnityEngine;

public class launch : MonoBehaviour {
	// Use this for initialization
	void Start()
	{
		// Starts Partytrack install tracking with app id 1 and key "sample".
		Partytrack.start(1, "sample");
	}

	// Update is called once per frame
	void Update () {
	}
}
