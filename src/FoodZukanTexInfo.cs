/*
 * Cache slot pairing a texture with its id and an in-use flag.
 */
using UnityEngine;

public class FoodZukanTexInfo
{
	public Texture tex;
	public bool isUsed;
	public string id = string.Empty;
}
