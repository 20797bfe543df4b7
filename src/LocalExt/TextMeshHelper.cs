/*
 * Fades a TextMesh by setting the alpha of its renderer's material each frame through AlphaFading.
 * StartAlphaFadingInt returns the fade number, which StopFading passes to AlphaFading.Stop.
 */
using System;
using UnityEngine;

namespace LocalExt
{
	public static class TextMeshHelper
	{
		public static void StartAlphaFading(this TextMesh self, MonoBehaviour owner, AnimationNumber count, Action onFinish = null)
		{
			StartAlphaFadingInt(self, owner, count, onFinish);
		}

		/// <summary>
		/// StopFadingに渡す番号を返す。
		/// </summary>
		public static int StartAlphaFadingInt(TextMesh self, MonoBehaviour owner, AnimationNumber count, Action onFinish)
		{
			return AlphaFading.Start(owner, count, (a) => SetRenderColorAlpha(self, a), onFinish);
		}

		public static void StopFading(int no)
		{
			AlphaFading.Stop(no);
		}

		/// <summary>
		/// 文字のマテリアルの色の透明度を設定する。
		/// </summary>
		public static void SetRenderColorAlpha(TextMesh self, float a)
		{
			// The colour is read, changed and written back as a whole, because Color is a struct
			// and editing the alpha of a copy would not reach the material.
			Material mat = self.GetComponent<Renderer>().material;
			Color c = mat.color;
			c.a = a;
			mat.color = c;
		}
	}
}
