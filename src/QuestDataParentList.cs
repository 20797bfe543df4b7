/*
 * In-memory collection of QuestDataList assets: GetData finds one by No, and Set appends a list
 * unless it is null or already present, logging quest names before and after.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestDataParentList
{
		public const int StoryDigitNum = 3;
		public List<QuestDataList> Data = new List<QuestDataList> ();

		public QuestDataParentList ()
		{
		}

		public QuestDataList GetData (int no)
		{
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].No == no)
								return Data [i];
				}
				return null;
		}

		public void Set (QuestDataList e)
		{
				// Contains checks for the same object, so a different list with an equal No is
				// still added.
				if (Data.Count > 0 && Data.Contains (e)) {
						return;
				}
				if (e == null) {
						return;
				}
				for (int i = 0; i < Data.Count; i++) {
						Debug.Log ("140715_EventDataParentList Before " + Data [i].QuestName);
		
				}
				Debug.Log ("EventDataSet :::::");
				// Reads e.Data[0], so e must hold at least one phase row.
				Debug.Log (e.Data [0].OpenConditions);
				Debug.Log (e.Data [0].Story);
				
				Data.Add (e);

				for (int i = 0; i < Data.Count; i++) {
						Debug.Log ("140715_EventDataParentList After " + Data [i].QuestName);
		
				}
		}
}
