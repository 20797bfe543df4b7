/*
 * Asset of story image entries with No, Path, IsExt and IsCommon; lookups by No or by exact Path
 * return the first match, or log and return null.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryImgLocalizeDataList : ScriptableObject
{
		public List<StoryImgLocalizeData> Data = new List<StoryImgLocalizeData> ();

		public StoryImgLocalizeDataList ()
		{
		}

		public StoryImgLocalizeData getData (int no)
		{
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].No == no)
								return Data [i];
				}

                Debug.Log("storyImgLocalizeData not found!! no = " + no);
				return null;
		}

		public StoryImgLocalizeData getData (string path)
		{
				for (int i = 0; i < Data.Count; i++) {
						// Paths must match exactly, so a different case or separator finds
						// nothing.
						if (Data [i].Path.CompareTo (path) == 0)
								return Data [i];
				}

                Debug.Log("storyImgLocalizeData not found!! path = " + path);
				return null;
		}
}

[System.Serializable]
public class StoryImgLocalizeData
{
		public int No = -1;
		public string Path = string.Empty;
		public bool IsExt = false;
		public bool IsCommon = false;

		public StoryImgLocalizeData ()
		{
		}
}
