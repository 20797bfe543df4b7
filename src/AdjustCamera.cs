/*
 * Sets the main camera once at start to an orthographic view 480 units in half-height, and
 * enlarges that size on screens taller than 3:2.
 */
using UnityEngine;

public class AdjustCamera : MonoBehaviour
{


		void Awake ()
		{
		}

		void Start ()
		{
				// カメラ設定
				Camera mainCamera = Camera.main;

				mainCamera.orthographic = true; // 直行投影
				mainCamera.orthographicSize = 480;
				mainCamera.near = -1000f;
				mainCamera.far = 1000f;
				mainCamera.renderingPath = RenderingPath.VertexLit;
		
				// 画面サイズの高さと幅を比較して、1.5より大きければOrthoSizeを調整する
				float scrRate = (float)Screen.height / (float)Screen.width;

				if (scrRate > 1.5f) {
						// Example: 1136x640 gives a rate of 1.775, a size of 480*1.775/1.5 = 568,
						// and a move up of 88, so the bottom edge stays where it was.
						mainCamera.orthographicSize *= scrRate / 1.5f;
						float move = mainCamera.orthographicSize - 480;
						mainCamera.transform.Translate (0, move, 0);
				}
		}

		void Update ()
		{
		}
}
