/*
 * ResourceLoader<T> loads one asset from Resources, either synchronously or by a coroutine, or
 * externally as an asset bundle through WWW from the external data root. Callers poll its IsDone,
 * IsLoading and HasError flags, and completion runs onFinish or onError. Every overload funnels
 * into the full StartLoading, with isInner true unless it is given. ResourceLoaders groups loaders
 * so callers can wait on all of them and unload them together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class ResourceLoaderBase
{
	/// <summary>
	/// IsDone becomes true on both success and error, so check HasError too; StartLoading resets
	/// all flags.
	/// </summary>
	public bool IsDone		= false;
	public bool IsLoading	= false;
	public bool HasError	= false;
	/// <summary>
	/// Checked at four points in procLoading; a cancelled external load never sets IsDone.
	/// </summary>
	public bool IsCanceled = false;
	public abstract void UnLoadAsset();
}

public class ResourceLoaders : List<ResourceLoaderBase>
{
	/// <summary>
	/// The callback receives loader.Resource; the load is synchronous because isAsync keeps its
	/// default false.
	/// </summary>
	public ResourceLoader<T> AddLoader<T>( MonoBehaviour forCoroutine, string pathStr, bool isInner, System.Action<T> onFinish ) where T : class
	{
		ResourceLoader<T> loader = new ResourceLoader<T>();
		loader.StartLoading( forCoroutine, pathStr,isInner,
		                    (arg) => {
								onFinish( loader.Resource );				// 参照保持してるので押し出された後も中身は残る
			}
		);
		this.Add( loader );
		return loader;
	}

	/// <summary>
	/// An empty list counts as all done.
	/// </summary>
	public bool IsAllDone()
	{
		foreach( ResourceLoaderBase resLoader in this )
		{
			if( !resLoader.IsDone )
			{
				return false;
			}
		}
		return true;
	}

	public void UnloadAll()
	{
		foreach( ResourceLoaderBase resLoader in this )
		{
			resLoader.UnLoadAsset();
		}
	}
}

public class ResourceLoader<T> : ResourceLoaderBase where T : class
{
	private bool isInnerResource = false;

	private T resource = null;
	private WWW www = null;
	private string path;

	public WWW WWWProc {
		get {
			return www;
		}
	}

	public T Resource {
		get {
			return resource;
		}
	}

	public void StartLoading( MonoBehaviour forCoroutine, string pathStr, bool isAsync=false ){
		StartLoading( forCoroutine, pathStr, true, (arg) => {}, () => {}, isAsync );
	}

	public void StartLoading( MonoBehaviour forCoroutine, string pathStr, bool isInner, bool isAsync=false ){
		StartLoading( forCoroutine, pathStr, isInner, (arg) => {}, () => {}, isAsync );
	}

	public void StartLoading( MonoBehaviour forCoroutine, string pathStr, System.Action<T> onFinish, bool isAsync=false ){
		StartLoading( forCoroutine, pathStr, true, onFinish, () => {}, isAsync );
	}

	public void StartLoading( MonoBehaviour forCoroutine, string pathStr, bool isInner, System.Action<T> onFinish, bool isAsync=false ){
		StartLoading( forCoroutine, pathStr, isInner, onFinish, () => {}, isAsync );
	}

	private IEnumerator LoadAsyncCoroutine( string path, System.Action<T> onFinish )
	{		
		// The asset is cast with as T, so a missing asset or one of another type leaves resource
		// null and takes the error branch.
		ResourceRequest resReq = Resources.LoadAsync( path );
		while( !resReq.isDone )
		{
			yield return 0;
		}
		Debug.Log( "AsyncEnd : " + path );
		resource = resReq.asset as T;
		onFinish( resource );
	}

	/*
	 * 
	 * @param Action onError ロード中にエラー発生時に呼ばれるアクション
	 */
	public void StartLoading( MonoBehaviour forCoroutine, string pathStr, bool isInner, System.Action<T> onFinish, System.Action onError, bool isAsync=false )
	{
		IsCanceled = false;

		// 初期化
		isInnerResource = isInner;

		IsDone			= false;
		HasError		= false;
		IsLoading		= true;

		// Inner synchronous loads finish before StartLoading returns, so callers see IsDone at
		// once.
		if(isInnerResource){
			path = pathStr;

			if( isAsync )
			{
				// Load... Async

				SystemScene.ForCoroutineObj.StartCoroutine( LoadAsyncCoroutine(
					path,
					(arg1) => {
						if( resource == null ){
							IsDone		= true;
							HasError	= true;
							IsLoading	= false;
							onError();
						}else{
							IsDone		= true;
							IsLoading	= false;
							onFinish(resource);
						}
					}
				) );
			
			}
			else
			{
				// Load...Internal
				var objOrNull = Resources.Load (path);
				resource = objOrNull as T;
				
				if (resource == null) {
					IsDone = true;
					HasError = true;
					IsLoading = false;
					onError ();
					return;
				} else {
					IsDone = true;
					IsLoading = false;
					onFinish (resource);
					Debug.Log ("ResourceLoadEnd : " + path);
				}
			}
		} else {
			// Load...External
			path = "file://" + ExternalDataLoader.GetExtDataRootPath() + "/" + pathStr;


			Debug.Log ( "\t\tResourceLoaer StartLoading : " + path);
			// Runs on forCoroutine; if that object is destroyed or deactivated, Unity stops the
			// coroutine and IsDone stays false.
			forCoroutine.StartCoroutine (procLoading (
				(arg) => {
					onFinish (arg);
				},
				onError) 
			);
		}
	}

	private IEnumerator procLoading( System.Action<T> onFinish, System.Action onError ){

		if( IsCanceled )
		{
			Debug.Log( "IsCanceled_1" );
			SystemScene.ExtAssetBundleMaster.Cancel( www.url );
			yield break;
		}


		Debug.Log( "procLoading:::1");
		www = new WWW(path);
				Debug.Log( "procLoading:::2");
						Debug.Log( "path = " + path );
		yield return www;

		if( IsCanceled )
		{
			Debug.Log( "IsCanceled_2" );
			SystemScene.ExtAssetBundleMaster.Cancel( www.url );
			yield break;
		}
		Debug.Log( "procLoading:::3");
		// Waits frame by frame until the request reports done.
		while(!www.isDone){
			Debug.Log( "procLoading:::4");
			yield return null;
		}
		
		if( IsCanceled )
		{
			Debug.Log( "IsCanceled_3" );
			SystemScene.ExtAssetBundleMaster.Cancel( www.url );
			yield break;
		}

		Debug.Log( "procLoading:::5");



		//エラーの場合なにか
		if(string.IsNullOrEmpty(www.error) == false){

		
			Debug.Log( "procLoading:::6");
			Debug.Log( "procLoading:www.error = " + www.error );
			IsDone			= true;
			HasError		= true;
			IsLoading		= false;

			Debug.Log( "procLoading:::7");
			
			onError();
			
			Debug.Log( "procLoading:::8");
			if(!isInnerResource){
				SystemScene.sys.ForceChangeSceneToTitle();
			}
			yield break;
		}
		
		if( IsCanceled )
		{
			Debug.Log( "IsCanceled_4" );
			SystemScene.ExtAssetBundleMaster.Cancel( www.url );
			yield break;
		}

		
		Debug.Log( "procLoading:::9");
		Debug.Log( "procLoading:path = " + path );
		// A missing bundle or a main asset of another type gives null; in that case the scene is
		// forced back to the title, yet HasError stays false and onFinish still receives null.
		resource = www.assetBundle != null ? www.assetBundle.mainAsset as T : null ;
		
		Debug.Log( "procLoading:::10");
		IsDone = true;
		IsLoading = false;
		HasError = false;
		Debug.Log( "procLoading:::11");
		if(!isInnerResource){
			if( resource == null )
				SystemScene.sys.ForceChangeSceneToTitle();
		}
		onFinish( resource );
		Debug.Log( "\t\t&&&&&&&&&& &&&&&&&&&&&&&& &&&&&&&&&&&&&&&&procLoading:::12");

	}

	/// <summary>
	/// Inner resources only clear IsLoading. External ones unload the bundle together with the
	/// objects loaded from it and drop the request.
	/// </summary>
	public override void UnLoadAsset(){
		// InnerResourceの場合には、全てがゴミになるわけではなく、ユーザーの持ち物の正體Meshなどの使わないものもある
		// 故にこの場合にはAssetBundle以外の操作はしては行けない
		if(isInnerResource){
			IsLoading = false;

		}else{
			if( www != null ){
				Debug.Log( "www.text = " + www.text);
				if( www.assetBundle != null )
					www.assetBundle.Unload (true);
				www = null;
			}
		}
	}

}
