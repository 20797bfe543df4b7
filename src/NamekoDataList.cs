/*
 * Asset of nameko entries with id, name, text and taste flags. The string lookup matches Id and
 * the int lookup matches LocalNo; both return the first hit, or log and return null.
 */
using UnityEngine;
using System.Collections.Generic;

public class NamekoDataList : ScriptableObject
{
		public List<NamekoData> Data = new List<NamekoData> ();

		public NamekoDataList ()
		{
		}

		public NamekoData getData (string id)
		{
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].Id.CompareTo (id) == 0)
								return Data [i];
				}

                Debug.Log("nameko data not found!! id = " + id);
				return null;
		}

		public NamekoData getData (int no)
		{
				for (int i = 0; i < Data.Count; i++) {
						// This compares LocalNo and never No, so a No value finds a row only where
						// it equals that row's LocalNo.
						if (Data [i].LocalNo == no)
								return Data [i];
				}

                Debug.Log("nameko data not found!! no = " + no);
				return null;
		}
}

[System.Serializable]
public class NamekoData
{
		public int No = -1;
		public int LocalNo = -1;
		public string Id = string.Empty;
		public string Name = string.Empty;
		public string Text = string.Empty;
		public bool Creamy = false; //コクがある
		public bool Fresh = false; //ちゃねらのみ
		public bool Sweet = false; //あぷりのみ
		public bool Spicy = false; //すぐねのみ
		public bool Stamina = false; //ごーやのみ
		public bool Healthy = false; //かっぱのみ
		public bool Soboku = false; //うり坊のみ
		public bool Junk = false; //くいしん坊のみ

		public NamekoData ()
		{
		}
}
