/*
 * Finds a descendant of the behaviour's transform by name through GetGameObjectFromChildren, so
 * the first depth-first match wins, and returns that object's component T, or null.
 */
using UnityEngine;

namespace LocalExt
{
	public static class MonoBehavirotExt
	{
		/// <summary>
		/// 名前で子孫(非アクティブを含む)を探し、そのコンポーネントを返す。見つからなければnull。
		/// </summary>
		public static T GetComponentFromChildren<T>(this MonoBehaviour self, string childName) where T : Component
		{
			GameObject obj = self.transform.GetGameObjectFromChildren(childName);
			return obj == null ? null : obj.GetComponent<T>();
		}
	}
}
