/*
 * Fades SimplePolygon and SimplePolygon3 through AlphaFading, passing each one's SetAlpha as the
 * per-frame setter. The number that AlphaFading.Start returns is dropped here, so callers get no
 * handle for stopping these fades.
 */
using System;
using UnityEngine;

namespace LocalExt
{
	public static class SimplePolygonHelper
	{
		/// <summary>
		/// countのフレーム数で透明度を変え、終わったらonFinishを呼ぶ。
		/// </summary>
		public static void StartAlphaFading(this SimplePolygon self, MonoBehaviour owner, AnimationNumber count, Action onFinish = null)
		{
			AlphaFading.Start(owner, count, self.SetAlpha, onFinish);
		}

		public static void StartAlphaFading(this SimplePolygon3 self, MonoBehaviour owner, AnimationNumber count, Action onFinish = null)
		{
			AlphaFading.Start(owner, count, self.SetAlpha, onFinish);
		}
	}
}
