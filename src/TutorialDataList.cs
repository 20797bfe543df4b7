/*
 * Asset of tutorial records grouped by TutorialId. GetData collects every record with that id in
 * list order, and GetSubjectData gathers the records whose Type equals FormatType.SUBJECT.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialDataList : ScriptableObject
{

		public List<TutorialData> Data = new List<TutorialData> ();
		public string Date = string.Empty;

		public TutorialDataList ()
		{
		}

		public List<TutorialData> GetData (string tutoId)
		{
				List<TutorialData> e = new List<TutorialData> ();
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].TutorialId.CompareTo (tutoId) == 0) {
								e.Add (Data [i]);
						}
				}
				// An unknown id gives null, not an empty list, so callers must check for null
				// before iterating.
				if (e.Count > 0)
						return e;

                Debug.Log("quest info data not found!! questNo = " + tutoId);
				return null;
		}

		/// <summary>
		/// This never returns null; an empty list means there are no SUBJECT rows.
		/// </summary>
		public List<TutorialData> GetSubjectData ()
		{
				List<TutorialData> e = new List<TutorialData> ();
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].Type != (int)FormatType.SUBJECT)
								continue;

						e.Add (Data [i]);
				}

				return e;
		}
}

[System.Serializable]
public class TutorialData
{
		public string TutorialId = string.Empty;
		public string Id = string.Empty;
		public int Phase = -1;
		public int Type = -1;
		public string Val1 = string.Empty;
		public int Left = -1;
		public int Top = -1;
		public int W = -1;
		public int H = -1;
		public int StartLine = -1;
		public int LineNum = -1;

		public TutorialData ()
		{
		}
}
