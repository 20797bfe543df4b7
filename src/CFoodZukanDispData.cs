/*
 * Plain record of one food's list fields; ArrNo starts at -1 until assigned.
 */
using UnityEngine;
public class CFoodZukanDispData
{
	public string name = string.Empty;

	public string id = string.Empty;
	
	public int haramochi;
	
	public int exp;
	
	public bool isNew;

	public int ArrNo = -1;

}
