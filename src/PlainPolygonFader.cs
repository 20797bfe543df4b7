/*
 * Fades a sibling PlainPolygon's alpha linearly by (EndAlpha - BeginAlpha) / frames per Update,
 * e.g. from 1 to 0 over 10 frames in steps of -0.1.
 */
using UnityEngine;

public class PlainPolygonFader : MonoBehaviour {


	private PlainPolygon pp;
	
	public float BeginAlpha;
	public float EndAlpha;

	public float frames;

	private float diff;
	private float current;

	void Awake()
	{
		pp = GetComponent<PlainPolygon>();
	}

	void Start () {

		diff = ( EndAlpha - BeginAlpha ) / frames;
		current = BeginAlpha;
	}
	
	void Update () {
		pp.BaseColor.a = current;
		// Marks the polygon dirty so the changed color is applied.
		pp.DirtyFlag = true;
		current += diff;
	}

}
