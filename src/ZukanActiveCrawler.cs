/*
 * Collects game objects so SetActive can later switch them all in one pass. Scan records an active
 * object and descends only into its children. ScanFull visits every descendant but records only
 * the active ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZukanActiveCrawler
{
	private List<GameObject> activeList;

	public ZukanActiveCrawler()
	{
		activeList = new List<GameObject>();
	}

	public void Scan(GameObject go)
	{
		if (go.active)
		{
			activeList.Add(go);
			for (int i = 0; i < go.transform.childCount; ++i)
			{
				GameObject childGO = go.transform.GetChild(i).gameObject;
				Scan(childGO);
			}
		}
	}

	public void ScanFull(GameObject go)
	{
		if (go.active)
		{
			activeList.Add(go);
		}

		for (int i = 0; i < go.transform.childCount; ++i)
		{
			GameObject childGO = go.transform.GetChild(i).gameObject;
			ScanFull(childGO);
		}
	}

	public void Clear()
	{
		activeList.Clear();
	}

	public void SetActive(bool b)
	{
		foreach (GameObject go in activeList)
		{
			go.active = b;
		}
	}
}
