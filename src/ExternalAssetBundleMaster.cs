/*
 * Keeps one WWW request per URL in dict so an asset bundle is downloaded once and then shared.
 * LoadAssetBundle either hands over the main asset of a finished request at once, starts a
 * WaitManager coroutine that polls dict until an in-flight request for the same URL ends, or
 * starts a new ResourceLoader and registers its WWW under the URL. A non-empty instId ties a
 * waiter to a caller, so a later request with the same instId cancels the earlier waiter. IsDone
 * is a single flag shared by all loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExternalAssetBundleMaster
{
	/// <summary>
	/// 読み込み完了フラグ
	/// </summary>
	public bool IsDone = false;

	/// <summary>
	/// ロード中の、インスタンスを管理する
	/// </summary>
	private Dictionary<string, WaitManager> waitMgrDict = new Dictionary<string, WaitManager>();

	/// <summary>
	/// ロード中のファイル、ロード済みのファイル一覧
	/// </summary>
	public Dictionary<string, WWW> dict = new Dictionary<string, WWW>();


	/// <summary>
	/// ロード中のファイルをキャンセルする。
	/// </summary>
	/// <param name="path">Path.</param>
	public void Cancel (string path) 
	{
		// Unknown URLs and finished requests are left untouched; only an entry still downloading
		// is dropped.
		if (!dict.ContainsKey (path)) 
		{
			Debug.Log ("cancel : !dict.ContainsKey("+path+")");
			return;
		}

		if (dict[path].isDone) 
		{
			Debug.Log ("cancel : dict["+path+"].isDone");
			return;
		}

		// Only removes the entry so a later request starts a fresh download; the request itself is
		// not stopped, and a waiter on this URL will then receive null.
		dict.Remove (path);
	}
	



	/// <summary>
	/// アセットバンドル読み込み開始。
	/// </summary>
	public ResourceLoader<T> LoadAssetBundle<T>( MonoBehaviour forCoroutine , string url, System.Action<T> callback, string instId = "") where T : class {
		if (instId != string.Empty) {
			Debug.Log ("131118_waitMgrDict["+instId);

			Debug.Log ("131118_=======================================================");
			foreach (KeyValuePair<string, WaitManager> pair in waitMgrDict) {
				Debug.Log ("131118_" + pair.Key);
			}
			Debug.Log ("131118_=======================================================");

			// Cancelling the older waiter makes sure only the latest request per instId gets its
			// callback; the old waiter stops at its next poll.
			if (waitMgrDict.ContainsKey (instId)){ 
				Debug.Log ("131118_waitMgrDict["+instId+"].IsCanceled = true;");
				waitMgrDict[instId].IsCanceled = true;
				waitMgrDict.Remove (instId);
			}
		}

		IsDone = false;

		bool isContain = dict.ContainsKey (url);

		Debug.Log ("\t\t||||||||||||||||||||||||||| url = " + url + " isContain = " + isContain);

		// すでにキャッシュしていた場合、キャッシュされたものを引き出す
		if( isContain ) { 


			// A finished request answers synchronously, before this method returns. The callback
			// is skipped when the request failed or has no bundle, though IsDone is still set.
			if (  dict[url].isDone  ) {
				Debug.Log ("dict[url].error = " + dict[url].error);
				if (dict[url].error == null) 
				{
					Debug.Log ("dict[url].assetBundle = " + dict[url].assetBundle);
					Debug.Log ("dict[url].assetBundle.url = " + dict[url].url);
					Debug.Log ("url = " + url);
						

					//15/03/27 エラー頻発により、エラー個所調査中
					if( dict[url].assetBundle != null ){
						// A null main asset sends the game to the title scene through SystemScene,
						// and the callback is then still called with null.
						if( dict[url].assetBundle.mainAsset == null ){
							SystemScene.sys.ForceChangeSceneToTitle();
						}

						callback( dict[url].assetBundle.mainAsset as T );
					}
				}

				// ダウンロードが終わったのでIsDone = trueにしておく
				IsDone = true;

				// Both cached paths return null, so only a fresh download returns a loader.
				return null;
			} 

			// The waiter is registered only when an instId is given; without one, a later call
			// cannot cancel it.
			WaitManager waitMgr = new WaitManager ();
			if (instId != string.Empty) {
				waitMgrDict.Add (instId, waitMgr);
			}

			Debug.Log ("\t\t\t\t\tLoadStarttttttt "  + url);
			// The waiting coroutine runs on SystemScene.ForCoroutineObj, not on forCoroutine.
			SystemScene.ForCoroutineObj.StartCoroutine
				( waitMgr.procLoadWait( (T arg) => {

				Debug.Log ("\t\t\t\t\tLoadEnddddddd "  + url);
				Debug.Log ("131118_CacheWaitEnd/" + url);
				callback( arg );
				IsDone = true;
				
			},url , instId ) );

			return null;
		}
		
		// 新規にロード開始
		ResourceLoader<T> resourceLoader = new ResourceLoader<T>();
		resourceLoader.StartLoading( forCoroutine , url, false,(T arg) => { 
			
			callback(arg); 
			IsDone = true;

			Debug.Log ("resourceLoader.WWWProc.text = " + resourceLoader.WWWProc.text);
			
		},false );
		
		
		// The WWW is stored at once, so later calls for this URL find it in flight and wait
		// instead of downloading again.
		dict.Add(url, resourceLoader.WWWProc);
		Debug.Log ("|||||| |||||||||| dict.Add url = " + url + " resourceLoader.www.url = " + resourceLoader.WWWProc.url);
		return resourceLoader;
	}
	
	
	/// <summary>
	/// Releases the asset bundle.
	/// </summary>
	/// <param name="url">URL.</param>
	public void ReleaseAssetBundle(string url) {
		// Unload(true) also destroys objects loaded from the bundle; the entry is removed from dict.
		dict[url].assetBundle.Unload(true);
		dict.Remove(url);
	}

	/// <summary>
	/// 全てリリース	保持しているものをすべて削除する
	/// </summary>
	public void ReleaseAll() {

		foreach( KeyValuePair<string, WWW> pair in dict ) {
			Debug.Log ("pair.Value.error = " + pair.Value.error);
			// Failed or bundle-less requests are not unloaded, but every entry is removed by the
			// Clear below, including requests still running.
			if ( ( pair.Value.error == null ) && ( pair.Value.assetBundle != null ) ) {
				pair.Value.assetBundle.Unload( true );
			}
		}
		dict.Clear();

		SystemScene.IsExtDataReset = true;
	}

}



/// <summary>
/// 待ち合わせ調整用の管理
/// </summary>
public class WaitManager {

	/// <summary>
	/// 中断が必要な時はtrueにしてください
	/// </summary>
	public bool IsCanceled = false;

	/// <summary>
	/// 管理するキー
	/// </summary>
	public string InstId = string.Empty;
		
	public IEnumerator procLoadWait<T>(System.Action<T> onFinish, string url, string instId) where T : class
	{
		InstId = instId;

		//ロード完了を確認
		int count = 0;
		WWW www;
		// Polls SystemScene.ExtAssetBundleMaster.dict once per frame. The loop also ends when the
		// URL is gone from the dictionary, and TryGetValue then leaves www null.
		while( SystemScene.ExtAssetBundleMaster.dict.TryGetValue (url, out www) && www.isDone == false) {
			Debug.Log ("131118_Count = " + count);
			count++;

			//IsCanceled == trueならば強制的に終了
			if (IsCanceled) {
				Debug.Log ("131118_CancelWaitManager url = " + url + " instId = " + instId);
				yield break;
			}

			Debug.Log ("131118_*+*+*+*+*+*+*+*+*+*+*+*+*+* Waiting *+*+*+*+*+*+*+*+*+*+*+*+*+* url = " + url + " instId = " + instId);
			yield return null;
		}


		//上のwhile文でループしていたのに、ここではまれに急に無言で止まるので仕方なくもう一度チェックで説明
		if (IsCanceled) {
			// Cancellation is checked again after the loop, so a cancel set in the last waited
			// frame still suppresses onFinish.
			Debug.Log ("131118_CancelWaitManager2 url = " + url + " instId = " + instId);
			yield break;
		}


		Debug.Log ("131118_*+*+*+*+*+*+*+*+*+*+*+*+*+* WaitingEnd *+*+*+*+*+*+*+*+*+*+*+*+*+* url = " + url + " instId = " + instId);
		
		// Reached when the entry was removed, for example by Cancel or ReleaseAll; the caller then
		// receives null.
		if (www == null) {
			onFinish(null);
			yield break;
		}

		// Follows the cached path's rule: no error and a bundle yield the main asset cast to T,
		// and anything else, including a wrong type, yields null.
		T resource = (www.error == null && www.assetBundle != null) ? www.assetBundle.mainAsset as T : null;
		
		onFinish(resource);
		yield break;
	}
}
