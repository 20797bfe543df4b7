/*
 * Asset of notice records grouped by OshiraseId. GetData collects every record with a given id in
 * list order, and GetSubjectData gathers the records whose Type equals FormatType.SUBJECT.
 */
using UnityEngine;
using System.Collections.Generic;

public class OshiraseDataList : ScriptableObject
{

		public List<OshiraseData> Data = new List<OshiraseData> ();
		public string Date = string.Empty;

		public OshiraseDataList ()
		{
		}

		public List<OshiraseData> GetData (string oshiraseId)
		{
				List<OshiraseData> e = new List<OshiraseData> ();
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].OshiraseId.CompareTo (oshiraseId) == 0) {
								e.Add (Data [i]);
						}
				}
				// An unknown id yields null rather than an empty list, so callers must check for
				// null.
				if (e.Count > 0)
						return e;

                Debug.Log("oshirase info data not found!! No = " + oshiraseId);
				return null;
		}

		/// <summary>
		/// This never returns null; no SUBJECT rows gives an empty list.
		/// </summary>
		public List<OshiraseData> GetSubjectData ()
		{
				List<OshiraseData> e = new List<OshiraseData> ();
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].Type != (int)FormatType.SUBJECT)
								continue;

						e.Add (Data [i]);
				}

				return e;
		}
}

/**
 *	お知らせ情報
 */
[System.Serializable]
public class OshiraseData
{
		public string OshiraseId = string.Empty;
		public string Id = string.Empty;
		/// <summary>
		/// Phase and the layout fields default to -1 until set.
		/// </summary>
		public int Phase = -1;
		public int Type = -1;
		public string Val1 = string.Empty;
		public int Left = -1;
		public int Top = -1;
		public int W = -1;
		public int H = -1;
		public int StartLine = -1;
		public int LineNum = -1;
		public OshiraseData ()
		{
		}
}
