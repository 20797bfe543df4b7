/*
 * Asset of per-entry level tables: each LevelData holds one YoukiData per level, and
 * GetIsCanPickUp reports whether a level allows the Kotai, Ekitai or Kona kind, either directly or
 * through its All column.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelDataList : ScriptableObject
{
		public const int YoukiKindNum = 4;
		public const int MaxLevel = 5;
		public List<LevelData> Data = new List<LevelData> ();
		/// <summary>
		/// GetIsCanPickUp gives false for None and All, since both fall to its default case.
		/// </summary>
		public enum YoukiType
		{
				None = 0,
				Kotai,
				Ekitai,
				Kona,
				All,
		}

		public LevelDataList ()
		{
		}

		public LevelData getData (string id)
		{
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].Id.CompareTo (id) == 0)
								return Data [i];
				}

                Debug.Log("level data not found!! id = " + id);
				return null;
		}
}

[System.Serializable]
public class LevelData
{
		public string Id = string.Empty;
		public YoukiData[] Youki = new YoukiData[LevelDataList.MaxLevel];

		public LevelData ()
		{
		}

		public bool GetIsCanPickUp (int l, LevelDataList.YoukiType type)
		{
				// Levels are 1-based: level 1 reads Youki[0]. A level of 0, or one above the array
				// length, throws IndexOutOfRangeException.
				int index = l - 1;

				switch (type) {
				case LevelDataList.YoukiType.Kotai:
						// Any positive value counts; 0 and the -1 default do not. Example: Kotai 0
						// and All 2 returns true.
						if (Youki [index].Kotai > 0 || Youki [index].All > 0) {
								return true;
						}
						break;
				case LevelDataList.YoukiType.Ekitai:
						if (Youki [index].Ekitai > 0 || Youki [index].All > 0) {
								return true;
						}
						break;
				case LevelDataList.YoukiType.Kona:
						if (Youki [index].Kona > 0 || Youki [index].All > 0) {
								return true;
						}
						break;
				default:
						break;
				}

				return false;
		}
}

[System.Serializable]
public class YoukiData
{
		public int Kotai = -1;
		public int Ekitai = -1;
		public int Kona = -1;
		public int All = -1;

		public YoukiData ()
		{
		}
}
