/*
 * Extension helpers for Unity objects, plus AlphaFading, the per-frame driver behind the fades and
 * the slide here. Start runs a coroutine on the owner behaviour that passes count.Current to an
 * apply callback every frame until count's finish callback runs. It records that coroutine under a
 * number in a static table, so Stop can end it early. The material swap and the name search walk
 * the whole hierarchy, inactive objects included.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LocalExt
{
	public static class GameObjectHelper
	{
		/// <summary>
		/// 自身と子孫のRendererすべてのマテリアルを差し替える。
		/// </summary>
		public static void ChangeAllMaterials(this GameObject self, Material mat)
		{
			// Passing true includes inactive renderers, and the root's own renderer is part of the
			// result.
			foreach (Renderer r in self.GetComponentsInChildren<Renderer>(true))
			{
				r.material = mat;
			}
		}

		/// <summary>
		/// countの値を毎フレームlocalPosition.xに入れて動かし、終わったらonFinishを呼ぶ。
		/// widthは動かす幅で、値はcountが持っている。
		/// </summary>
		public static void startMoveAnimationX(GameObject self, MonoBehaviour owner, float width, AnimationNumber count, Action onFinish)
		{
			// width is not read here; every x position comes from count's values.
			AlphaFading.Start(owner, count, (x) => {
				Vector3 pos = self.transform.localPosition;
				pos.x = x;
				self.transform.localPosition = pos;
			}, onFinish);
		}

		public static void StartAlphaFading(this SpriteRenderer self, MonoBehaviour owner, AnimationNumber count, Action onFinish = null)
		{
			AlphaFading.Start(owner, count, (a) => {
				Color c = self.color;
				c.a = a;
				self.color = c;
			}, onFinish);
		}

		public static void SetLocalPosY(this Transform self, float y)
		{
			Vector3 pos = self.localPosition;
			pos.y = y;
			self.localPosition = pos;
		}

		/// <summary>
		/// 名前の一致する最初の子孫(非アクティブを含む)。見つからなければnull。
		/// </summary>
		public static GameObject GetGameObjectFromChildren(this Transform self, string name)
		{
			GameObject[] found = GetGameObjectsFromChildren(self, name);
			return found.Length == 0 ? null : found[0];
		}

		/// <summary>
		/// 名前の一致する子孫(非アクティブを含む)すべて。
		/// </summary>
		public static GameObject[] GetGameObjectsFromChildren(this Transform self, string name)
		{
			List<GameObject> list = new List<GameObject>();
			// This is a depth-first walk: a matching child is added before its own descendants, so
			// GetGameObjectFromChildren returns the first match in that order, and self itself is
			// never compared.
			foreach (Transform child in self)
			{
				if (child.name == name)
				{
					list.Add(child.gameObject);
				}
				list.AddRange(GetGameObjectsFromChildren(child, name));
			}
			return list.ToArray();
		}
	}

	/// <summary>
	/// AnimationNumberを毎フレーム進め、その値を渡すコルーチン。
	/// </summary>
	public static class AlphaFading
	{
		/// <summary>
		/// Numbers only grow, so a later Start never reuses the number of a fade that has finished.
		/// </summary>
		private static int nextNo = 0;
		private static Dictionary<int, KeyValuePair<MonoBehaviour, Coroutine>> running = new Dictionary<int, KeyValuePair<MonoBehaviour, Coroutine>>();

		public static int Start(MonoBehaviour owner, AnimationNumber count, Action<float> apply, Action onFinish)
		{
			// 最初のフレームで必ずyieldするので、登録より先に終わることはない。
			int no = nextNo++;
			running[no] = new KeyValuePair<MonoBehaviour, Coroutine>(owner, owner.StartCoroutine(run(no, count, apply, onFinish)));
			return no;
		}

		public static void Stop(int no)
		{
			KeyValuePair<MonoBehaviour, Coroutine> pair;
			if (running.TryGetValue(no, out pair))
			{
				running.Remove(no);
				// The owner may have been destroyed since Start, and Unity's null check covers
				// that case; the table entry is dropped either way.
				if (pair.Key != null)
				{
					pair.Key.StopCoroutine(pair.Value);
				}
			}
		}

		private static IEnumerator run(int no, AnimationNumber count, Action<float> apply, Action onFinish)
		{
			bool done = false;
			// The loop below ends only after this callback has run; if count never fires its
			// finish callbacks, the coroutine runs until its owner stops it.
			count.AddOnFinish(() => done = true);
			if (onFinish != null)
			{
				count.AddOnFinish(onFinish);
			}
			// Applying before the first yield shows the starting value in the same frame in which
			// Start is called.
			apply(count.Current);
			while (done == false)
			{
				yield return null;
				count.Frame();
				apply(count.Current);
			}
			// A fade that ends on its own removes its own entry, so a later Stop with its number
			// does nothing.
			running.Remove(no);
		}
	}
}
