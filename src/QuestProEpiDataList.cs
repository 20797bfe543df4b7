/*
 * Asset of quest records carrying a Category; GetData returns every record with the given QuestNo
 * in list order, or logs and returns null when none match.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestProEpiDataList : ScriptableObject
{

		public List<QuestProEpiData> Data = new List<QuestProEpiData> ();
		public string Date = string.Empty;

		public QuestProEpiDataList ()
		{
		}

		public List<QuestProEpiData> GetData (int questNo)
		{
				List<QuestProEpiData> e = new List<QuestProEpiData> ();
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].QuestNo == questNo) {
								e.Add (Data [i]);
						}
				}
				// No match gives null, not an empty list, so callers must check for null before
				// iterating.
				if (e.Count > 0)
						return e;

                Debug.Log("quest info data not found!! questNo = " + questNo);
				return null;
		}
}

[System.Serializable]
public class QuestProEpiData
{
		public int QuestNo = -1;
		public string Id = string.Empty;
		public int Phase = -1;
		public string Category = string.Empty;
		public int Type = -1;
		public string Val1 = string.Empty;
		public int Left = -1;
		public int Top = -1;
		public int W = -1;
		public int H = -1;
		public int StartLine = -1;
		public int LineNum = -1;

		public QuestProEpiData ()
		{
		}
}
