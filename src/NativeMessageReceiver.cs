/*
 * Turns incoming string messages into scene actions: "dismiss" and "failed" both start item
 * stuffing on the map scene, and the dashboard-close message prepares a fade-in. Any other string
 * is ignored.
 */
using UnityEngine;

public class NativeMessageReceiver : LocalMono
{
	
		MapScene mapScene;
		SystemScene systemScene;
		static System.Action ic;

		public NativeMessageReceiver ()
		{
		}

		/// <summary>
		/// Finds the map scene root by its clone name; if none exists, mapScene stays null and map
		/// messages are skipped.
		/// </summary>
		public void InitForMapScene ()
		{
				GameObject gameObject = GameObject.Find ("MapSceneRoot(Clone)");
				if (gameObject == null) {
						return;
				}
				mapScene = gameObject.GetComponent<MapScene> ();
		}

		public void InitForSonotaTsuushinRoot ()
		{
				this.systemScene = GameObject.Find ("SystemScene").GetComponent<SystemScene> ();
		}

		public void ReceiveMessage (string msg)
		{
				// Messages are matched by exact string comparison, so a different case or extra
				// spaces match nothing.
				if (msg.CompareTo ("dismiss") == 0) {
						if (mapScene == null) {
								return;
						}
						//インタースティシャル閉じ終わった

						//菓子詰め開始
						Debug.Log ("140129_ReceiveInterstitialDismissMessage");

						mapScene.StartStuffItemProduct ();
				} else if (msg.CompareTo ("failed") == 0) {
						if (mapScene == null) {
								return;
						}
						//表示できなかった
						Debug.Log ("140129_ReceiveInterstitialFailedMessage");

						//菓子詰め開始
						mapScene.StartStuffItemProduct ();
				} else if (msg.CompareTo ("closePankiaDashboard") == 0) {
						Debug.Log ("140213_ReceiveClosePankiaDashboard");
						// The callback passed here is empty; only the fade-in preparation has an
						// effect.
						SystemScene.fpp.PrepareFadeInState (() => {
				return;
						});
				}
		}

}
