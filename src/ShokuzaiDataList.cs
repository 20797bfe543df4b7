/*
 * Asset of ingredient rows, each with a YoukiType, No, Id and Name. The Id lookup logs when
 * nothing matches, while the No lookup returns null silently.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShokuzaiDataList : ScriptableObject
{

		public List<ShokuzaiData> Data = new List<ShokuzaiData> ();

		public ShokuzaiDataList ()
		{
		}

		public ShokuzaiData getData (string id)
		{
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].Id.CompareTo (id) == 0)
								return Data [i];
				}

                Debug.Log("shokuzai data not found!! id = " + id);
				return null;
		}

		public ShokuzaiData getData (int no)
		{
				for (int i = 0; i < Data.Count; i++) {
						// If numbers repeat, the earliest row wins.
						if (Data [i].No == no)
								return Data [i];
				}
				return null;
		}
}

[System.Serializable]
public class ShokuzaiData
{
		public LevelDataList.YoukiType Type;
		public int No = -1;
		public string Id = string.Empty;
		public string Name = string.Empty;

		public ShokuzaiData ()
		{
		}
}
