/*
 * One quest stored as an asset: its No, name, Date and kind, plus a list of phase rows. getData
 * returns the first phase whose PhaseNo equals the argument, or null without logging.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestDataList : ScriptableObject
{
		public int No = -1;
		public string QuestName = string.Empty;
		public string Date = string.Empty;
		public string QuestKind = string.Empty;
		public List<QuestData>
				Data = new List<QuestData> ();

		public QuestDataList ()
		{
		}

		public QuestData getData (int no)
		{
				for (int i = 0; i < Data.Count; i++) {
						// Matches PhaseNo, not QuestNo, so the argument is a phase number within
						// this quest.
						if (Data [i].PhaseNo == no)
								return Data [i];
				}
				return null;
		}
}

[System.Serializable]
public class QuestData
{
		public int QuestNo = -1;
		public bool IsKey = false;

		public string QuestPhaseName = string.Empty;
		public string OpenConditions = string.Empty;
		public string ClearConditions = string.Empty;
		public string Addition = string.Empty;
		public string Story = string.Empty;

		public int PhaseNo = -1;
		public bool DispOshirase = false;
		public bool IsChallenge = false;

		public QuestData ()
		{
		}
}
