/*
 * On Awake, points part 1 of this object's SsSprite at row mid of 40-pixel strips and refreshes
 * its UVs; mid 2 gives Top 80, Bottom 120 and OriginY 100.
 */
using UnityEngine;

public class PreSSSComponent : MonoBehaviour {

	public int mid;
	void Awake () {

		
		SsSprite spr = GetComponent<SsSprite>();
		SsPartRes partdat = spr.GetPart(1)._res;
		partdat.PicArea.Top = mid * 40;
		partdat.PicArea.Bottom = mid * 40 + 40;
		partdat.OriginY = mid*40 + 20;
		partdat.CalcUVs(0, 0, 0, 0);
		spr._uvChanged = true;
		spr.UpdateAlways();
		
	}

	void Start () {
		
	}

	void Update () {

	}
}
