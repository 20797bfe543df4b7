/*
 * Asset table of HakensakiData rows with id, name, Hindo, a KakuritsuStr string and image and
 * ribbon placement. Lookups by Id or No scan the list in order and return the first match, or log
 * and return null.
 */
using UnityEngine;
using System.Collections.Generic;

public class HakensakiDataList : ScriptableObject
{
		public const int HakensakiShokuzaiNumMax = 5;
		public const int HakensakiNum = 10;
		public List<HakensakiData> Data = new List<HakensakiData> ();

		public HakensakiDataList ()
		{
		}

		public HakensakiData getData (string id)
		{
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].Id.CompareTo (id) == 0)
								return Data [i];
				}

                Debug.Log("shokuzai data not found!! id = " + id);
				return null;
		}

		/// <summary>
		/// If two rows share a No, the one earlier in Data is returned.
		/// </summary>
		public HakensakiData getData (int no)
		{
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].No == no)
								return Data [i];
				}

                Debug.Log("shokuzai data not found!! no = " + no);
				return null;
		}
}

[System.Serializable]
public class HakensakiData
{
		public int No = -1;
		public string Id = string.Empty;
		public string Name = string.Empty;
		public int Hindo = -1;
		public string KakuritsuStr = string.Empty;
		/// <summary>
		/// Placement values default to 0, unlike the -1 defaults above.
		/// </summary>
		public int posX;
		public int posY;
		public int imgW;
		public int imgH;
		public int ribbonX;
		public int ribbonY;
		public bool isRibbonYama;
		public bool isActive;

		public HakensakiData ()
		{
		}
}
