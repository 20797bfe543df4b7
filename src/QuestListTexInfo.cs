/*
 * Holds a texture with its id and whether it is in use.
 */
using UnityEngine;



public class QuestListTexInfo
{
	public Texture	tex		= null;
	
	public bool isUsed		= false;
	
	public string	id		= string.Empty;
}
