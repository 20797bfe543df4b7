/*
 * Asset of quest info records; GetData returns all records with the given QuestNo in list order,
 * or logs and returns null when none match.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestInfoDataList : ScriptableObject
{

		public List<QuestInfoData> Data = new List<QuestInfoData> ();
		public string Date = string.Empty;

		public QuestInfoDataList ()
		{
		}

		public List<QuestInfoData> GetData (int questNo)
		{
				List<QuestInfoData> e = new List<QuestInfoData> ();
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].QuestNo == questNo) {
								e.Add (Data [i]);
						}
				}
				// An empty result becomes null, so callers must check for null before iterating.
				if (e.Count > 0)
						return e;

                Debug.Log("quest info data not found!! questNo = " + questNo);
				return null;
		}
}

[System.Serializable]
public class QuestInfoData
{
		public int QuestNo = -1;
		public string Id = string.Empty;
		public int Phase = -1;
		public int Type = -1;
		public string Val1 = string.Empty;
		public string Val2 = string.Empty;
		public int Left = -1;
		public int Top = -1;
		public int W = -1;
		public int H = -1;
		public int StartLine = -1;
		public int LineNum = -1;

		public QuestInfoData ()
		{
		}
}
