/*
 * Pairs a loaded texture with its ID and an in-use flag.
 */
using UnityEngine;

public class TutorialListTexInfo
{
	public Texture tex;
	public bool isUsed;
	public string id = string.Empty;

	public TutorialListTexInfo()
	{
	}
}
