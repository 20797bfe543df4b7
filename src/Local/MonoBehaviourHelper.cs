/*
 * Adds a Wait extension that starts a coroutine on the given MonoBehaviour. The coroutine yields a
 * WaitForSeconds of sec and then calls cb once.
 */
using System.Collections;
using UnityEngine;

namespace Local
{
	public class LocalWaiter
	{
		public delegate void afterWait();
	}

	public static class MonoBehaviourHelper
	{
		/// <summary>
		/// monoのコルーチンでsec秒待ってからcbを呼ぶ。
		/// </summary>
		public static void Wait(this MonoBehaviour mono, float sec, LocalWaiter.afterWait cb)
		{
			mono.StartCoroutine(wait(sec, cb));
		}

		private static IEnumerator wait(float sec, LocalWaiter.afterWait cb)
		{
			yield return new WaitForSeconds(sec);
			cb();
		}
	}
}
