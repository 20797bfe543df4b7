/*
 * Asset of page records grouped by KamishibaiId. GetData collects every record with a given id in
 * list order, and GetSubjectData gathers the records whose Type equals FormatType.SUBJECT.
 */
using UnityEngine;
using System.Collections.Generic;

public class KamishibaiDataList : ScriptableObject
{
		public List<KamishibaiData> Data = new List<KamishibaiData> ();
		public string Date = string.Empty;

		public KamishibaiDataList ()
		{
		}

		public List<KamishibaiData> GetData (string kamiId)
		{
				List<KamishibaiData> e = new List<KamishibaiData> ();
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].KamishibaiId.CompareTo (kamiId) == 0) {
								e.Add (Data [i]);
						}
				}
				// An unknown id yields null, not an empty list, so callers must check for null
				// before iterating.
				if (e.Count > 0)
						return e;

                Debug.Log("kamishibai data not found!! kamiId = " + kamiId);
				return null;
		}

		/// <summary>
		/// Unlike GetData this never returns null; an empty list means there are no SUBJECT rows.
		/// </summary>
		public List<KamishibaiData> GetSubjectData ()
		{
				List<KamishibaiData> e = new List<KamishibaiData> ();
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].Type != (int)FormatType.SUBJECT)
								continue;

						e.Add (Data [i]);
				}

				return e;
		}
}

[System.Serializable]
public class KamishibaiData
{
		public string KamishibaiId = string.Empty;
		public string Id = string.Empty;
		public int Page = -1;
		public int Type = -1;
		public string Val1 = string.Empty;
		public int Left = -1;
		public int Top = -1;
		public int W = -1;
		public int H = -1;
		/// <summary>
		/// Position, size and line fields all default to -1 until set.
		/// </summary>
		public int StartLine = -1;
		public int LineNum = -1;

		public KamishibaiData ()
		{
		}
}
