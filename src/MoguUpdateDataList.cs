/*
 * Asset of MoguUpdateData rows, each tying a No and a Version to reqEnent and Mogu strings.
 * Lookups scan by No or by Version and return the first match, or log and return null.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoguUpdateDataList : ScriptableObject
{
		public List<MoguUpdateData> Data = new List<MoguUpdateData> ();

		public MoguUpdateDataList ()
		{
		}

		public MoguUpdateData getDataFromNo (int no)
		{
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].No == no)
								return Data [i];
				}

                Debug.Log("mogu update data not found!! no = " + no);
				return null;
		}

		public MoguUpdateData getDataFromVersion (int ver)
		{
				for (int i = 0; i < Data.Count; i++) {
						// If several rows share a version, the one earliest in Data is returned.
						if (Data [i].Version == ver)
								return Data [i];
				}

                Debug.Log("mogu update data not found!! version = " + ver);
				return null;
		}
}

[System.Serializable]
public class MoguUpdateData
{
		public int No = -1;
		public int Version = -1;
		public string reqEnent = string.Empty;
		public string Mogu = string.Empty;

		public MoguUpdateData ()
		{
		}
}
