/*
 * Asset of dialog messages; getData returns the first entry whose Id equals the given id, or logs
 * and returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogMsgDataList : ScriptableObject
{
		public List<DialogMsgData> Data = new List<DialogMsgData> ();

		public DialogMsgDataList ()
		{
		}

		public DialogMsgData getData (string id)
		{
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].Id.CompareTo (id) == 0)
								return Data [i];
				}

                Debug.Log("dialog data not found!! id = " + id);
				return null;
		}
}

[System.Serializable]
public class DialogMsgData
{
		public string Id = string.Empty;
		public string Msg = string.Empty;

		public DialogMsgData ()
		{
		}
}
