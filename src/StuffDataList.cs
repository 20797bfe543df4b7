/*
 * Asset mapping a MapId to an array of Get strings; getData returns the first row with that MapId,
 * or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class StuffDataList : ScriptableObject
{
		public List<StuffData> Data = new List<StuffData> ();

		public StuffDataList ()
		{
		}

		public StuffData getData (int id)
		{
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].MapId == id)
								return Data [i];
				}
				return null;
		}
}

[System.Serializable]
public class StuffData
{
		/// <summary>
		/// MapId defaults to 0, so an unset row matches getData(0).
		/// </summary>
		public int MapId = 0;
		public string[] Get = new string[100];

		public StuffData ()
		{
		}
}
