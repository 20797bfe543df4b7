/*
 * Keeps a local copy of downloadable data files in step with a server manifest. LoadExternaiData
 * first reads the saved list and hashes the files it names. It then fetches the manifest in a
 * coroutine, and that coroutine's callback compares the app and data versions and sets state plus
 * flags such as IsLostDataExist, IsOldDataExist and NoUpdate. UpdateLoading must then be called
 * every frame: it walks the chosen list one file at a time, and each file's download coroutine
 * reports completion through isExtLoaded. Files land in a temp folder and are copied into the data
 * folder once all succeed, after which the saved list is rewritten from the manifest text.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Instance state is shared between coroutines and UpdateLoading with no locking; Unity runs both
/// on the main thread, one step per frame.
/// </summary>
public class ExternalDataLoader{
	public const string APP_STORE_URL = "market://details?id=com.example.app";
	/// <summary>
	/// Appended to file bytes before hashing; saved-list hashes and download checks both use it, so
	/// changing it makes every listed hash mismatch.
	/// </summary>
	const string salt = "YOUR_SALT_HERE";

	/// <summary>
	/// Set when the saved list names a file that is missing or whose salted hash no longer matches
	/// column 2.
	/// </summary>
	public bool IsLostDataExist = false;
	/// <summary>
	/// Set when the server's version identifier differs from the saved one, or, with no saved list,
	/// when the manifest has more than two lines.
	/// </summary>
	public bool IsOldDataExist = false;
	public bool IsAppVersionOld = false; 	//141203_アプリのバージョンチェック
	/// <summary>
	/// True once the saved list was read and its header has at least two cells.
	/// </summary>
	public bool IsLocalExtDataExist = false;

	private SystemScene systemScene = null;
	/// <summary>
	/// Selects what UpdateLoading does each frame; None means there is nothing to do.
	/// </summary>
	private LocalState state = LocalState.None;
	public bool IsInfoLoaded = false;

	/// <summary>
	/// Becomes true when there is nothing to download, when a step times out, or when the user
	/// closes the final dialog; callers poll it through IsLoaded.
	/// </summary>
	private bool isLoaded = false;
	public bool IsLoaded{get{return isLoaded;}}
	/// <summary>
	/// Set by downLoadAssetBundle only after a verified download; UpdateLoading reads it to move on
	/// to the next entry.
	/// </summary>
	private bool isExtLoaded = false;
	/// <summary>
	/// Index into whichever list UpdateLoading is walking, assetsDataFromServer or oldDataPathList.
	/// </summary>
	private int currentLoadingIndex = 0;
	/// <summary>
	/// Chooses the manifest timeout (30 or 5 seconds) and which dialog sequence LoadExternaiData
	/// shows.
	/// </summary>
	private bool isUpdateOldData = false;

	/// <summary>
	/// Debug builds index this with the user's ServerId; platFormName and a date query are appended
	/// to form the manifest request.
	/// </summary>
	public static string[] ServerPath = {
		"https://downloads.example/app/debug1/Manifest.",
		"https://downloads.example/app/debug2/Manifest.",
		"https://downloads.example/app/debug3/Manifest.",
		"https://downloads.example/app/debug4/Manifest.",
		"https://downloads.example/app/debug5/Manifest.",
		"https://downloads.example/app/debug6/Manifest.",
		"https://downloads.example/app/debug7/Manifest.",
		"https://downloads.example/app/debug8/Manifest.",
		"https://downloads.example/app/debug9/Manifest.",
		"https://downloads.example/app/debug10/Manifest.",
		"https://downloads.example/app/debug11/Manifest.",
		"https://downloads.example/app/debug12/Manifest.",
		"https://downloads.example/app/debug13/Manifest.",
	};
	
	/// <summary>
	/// Keys are column 0 of each saved-list entry, and GetIsUseExtData prepends '/' before looking
	/// one up; WriteExtPathDict rebuilds it from scratch.
	/// </summary>
	static Dictionary<string,bool> ExtPathDict = new Dictionary<string,bool>();
	
	/// <summary>
	/// Example: "img/a.png" is looked up as "/img/a.png"; a path missing from the dictionary
	/// returns false.
	/// </summary>
	public static bool GetIsUseExtData(string p){
		string key = "/"+p;
		if(!ExtPathDict.ContainsKey(key)){return false;}
		Debug.Log("ExtPathDict Find = "+key);
		return ExtPathDict[key];
	}

	/// <summary>
	/// Start time of the latest manifest or file request; each new request overwrites it, so every
	/// timeout check measures from the most recent start.
	/// </summary>
	public DateTime ForTimeout = DateTime.MinValue;
	/// <summary>
	/// Start time of the current UpdateLoading step; if isExtLoaded has not come back after 30
	/// seconds, the pass ends with an error.
	/// </summary>
	public DateTime loadStartDate = DateTime.MinValue;

	/// <summary>
	/// Finished share of entries. With 4 entries it reads 0.25, 0.5 and 0.75 as the first three
	/// finish.
	/// </summary>
	public float Ratio = 0.0f;
	public bool IsError = false; 
	public bool IsAppOldError = false; 	//141203_アプリのバージョンチェック
	/// <summary>
	/// Codes set here: 10000/10001 manifest timeout or failure, 10002/10003 step timeouts,
	/// 10004/10005 file timeout or failure, 10006 rejected path or hash, 10100/10101 info fetch.
	/// </summary>
	public int ErrorCode = 0;
	/// <summary>
	/// Set when the check finds nothing to download, or when an update exists but isUpdateOldData
	/// is false.
	/// </summary>
	public bool NoUpdate = false;

	/// <summary>
	/// Prefix for every file URL, taken from row 0, column 1 of the manifest.
	/// </summary>
	private string rootPath = string.Empty;
	/// <summary>
	/// Used only for the existence check; reading and writing go through FileIO with the bare file
	/// name.
	/// </summary>
	private string versionDataListPath = string.Empty;
	private string infomationDataPath = string.Empty;
	/// <summary>
	/// Data-relative paths of missing or mismatched files; only its count is read afterwards.
	/// </summary>
	private List<string> lostDataPathList = new List<string>();
	/// <summary>
	/// Manifest rows that the old-data pass downloads.
	/// </summary>
	private List<List<string>> oldDataPathList = new List<List<string>>();
	/// <summary>
	/// Whole parsed manifest, including header row 0.
	/// </summary>
	private List<List<string>> assetsDataFromServerAll = new List<List<string>>();
	private List<List<string>> assetsDataFromLocalAll = new List<List<string>>();
	/// <summary>
	/// Manifest rows with at least three cells, with the header and short lines dropped; the
	/// lost-data pass downloads all of them.
	/// </summary>
	private List<List<string>> assetsDataFromServer = new List<List<string>>();
	private List<List<string>> assetsDataFromLocal = new List<List<string>>();
	/// <summary>
	/// Raw manifest text, kept so it can be saved unchanged as the new local list.
	/// </summary>
	private string assetsDataFromServerString = string.Empty;
	private string assetsDataFromLocalString = string.Empty;
	/// <summary>
	/// Row 0 holds the app version and then a cell used both as URL root and as version identifier;
	/// every other row holds path, date and hash.
	/// </summary>
	private const int colAppVersion = 0;
	private const int colShikibetsushi = 1;
	private const int colPath = 0;
	private const int colDate = 1;
	private const int colMd5 = 2;
	private const int colNum = 3;
	private const string platFormName = "and"; // Andoroid用 "and"
	private const string dataRootPath = "data";
	private const string tempPath = "temp";
	/// <summary>
	/// Both are set once by SetPath to the persistent data path with a trailing slash, so
	/// concatenations like externalDataPath + "data" need no separator.
	/// </summary>
	private static string externalDataPath = string.Empty;
	private static string persistentDataPath = string.Empty;

	// 最新がない場合の処理用
	private static readonly string prepreInfoKey  = "infoKey";
	private static readonly string prepreInfoPath  = "infoPath";
	/// <summary>
	/// Filled when downloadInfoData succeeds; TryFetchInfoData reads its text, so call it only
	/// after IsInfoLoaded is true.
	/// </summary>
	private WWW infoDataWWW = null;

	public void SetPath()
	{
		// The paths are static, so after the first call every later one returns at once.
		if(externalDataPath.Length > 0){return;}
		externalDataPath = Application.persistentDataPath + '/';
		persistentDataPath = Application.persistentDataPath + '/';
	}


	/// <summary>
	/// Resets all per-run state so LoadExternaiData can run again. It needs the SystemScene object
	/// for dialog texts later on, and it deletes the temp folder so files from an interrupted run
	/// are never merged into data.
	/// </summary>
	public void Init()
	{
		SetPath();
		loadStartDate = DateTime.MinValue;
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		Caching.CleanCache();		
		DeleteCacheDirectory();

		currentLoadingIndex = 0;
		isLoaded = false;
		isExtLoaded = false;
		Ratio = 0.0f;
		IsError = false;
		ErrorCode = 0;
		NoUpdate = false;

		IsLostDataExist = false;
		IsOldDataExist = false;
		IsAppVersionOld = false;

		lostDataPathList.Clear();
		oldDataPathList.Clear();
		assetsDataFromServerAll.Clear();
		assetsDataFromLocalAll.Clear();
		assetsDataFromServer.Clear();
		assetsDataFromLocal.Clear();
		// The dictionary is static, so clearing it here makes GetIsUseExtData return false for
		// every caller until a list is read again.
		ExtPathDict.Clear();

		versionDataListPath = persistentDataPath + "LocalExternalDataList";
		state = LocalState.None;
	}

	public static string GetExtDataRootPath()
	{
		return externalDataPath + dataRootPath;
	}

	public static string GetSaveDataRootPath()
	{
		return persistentDataPath;
	}

	//１週目
	public void LoadExternaiData(MonoBehaviour forCoroutine, bool updateOldDataFlg = false)
	{
		// Must run first because it clears every list and flag that this pass fills.
		Init();
		isUpdateOldData = updateOldDataFlg;

		// False when the list file is missing, cannot be read, or has a header with fewer than two
		// cells.
		IsLocalExtDataExist = getAssetsDataFromLocal();

		if (IsLocalExtDataExist) {
			//ローカルに保存されていたExtDataで破損チェック
			writeLocalAssetsData(assetsDataFromLocalString);
			// Hashes every listed file before the network is touched, so IsLostDataExist reflects
			// local damage even if the manifest fetch fails.
			lostDataCheck(assetsDataFromLocalAll);

			if (lostDataPathList.Count > 0) {
				IsLostDataExist = true;
			}
		}
		// The callback runs only when the manifest arrives; on a timeout or error it is never
		// invoked, so callers must watch IsError.
		forCoroutine.StartCoroutine(GetAssetsDataFromServer (() => {
			
			if (IsLocalExtDataExist) {
				// Damaged local data: the saved list is replaced by the manifest text. The save
				// also reloads the local lists and ExtPathDict, but lostDataPathList keeps its
				// earlier findings.
				if (getIsExistLostData (assetsDataFromLocalAll)) {
					writeLocalAssetsData (assetsDataFromServerString);
				}
			} else if (AppHelper.GetUserData ().IsUseDLC) {
				// No saved list, but the user has the DLC flag set: the manifest becomes the list
				// and its files are hashed, so every entry without a file on disk counts as lost.
				writeLocalAssetsData (assetsDataFromServerString);
				IsLocalExtDataExist = getAssetsDataFromLocal ();
				lostDataCheck (assetsDataFromLocalAll);
				if (lostDataPathList.Count > 0) {
					IsLostDataExist = true;
				}
			}

			//141203_アプリのバージョンと資源バージョンチェック
			//アプリのバージョンチェック
			Debug.Log ("AppVersion server = " + assetsDataFromServerAll [0] [0]);
			Debug.Log ("AppVersion app = " + AppHelper.AppVersion);
			// Dotted versions are compared part by part as integers, and the first unequal part
			// decides. App 1.2.3 against data 1.3.0 stops at 2 < 3, so the app is old; app 1.4.0
			// against 1.3.9 stops at 4 > 3 and is not. When the versions are equal, isAppVerOld
			// stays false.
			string[] dataVerArr = assetsDataFromServerAll [0] [0].Split ('.');
			string[] appVerArr = AppHelper.AppVersion.Split ('.');
			bool isAppVerOld = false;
			for (int i = 0; i < appVerArr.Length; i++) {
				Debug.Log ("appver_appVerArr[" + i + "] = " + appVerArr [i]);
				Debug.Log ("appver_dataVerArr[" + i + "] = " + dataVerArr [i]);
				if (int.Parse (appVerArr [i]) < int.Parse (dataVerArr [i])) {
					Debug.Log ("140312_appver_appVerArr[" + i + "] = " + appVerArr [i]);
					Debug.Log ("140312_appver_dataVerArr[" + i + "] = " + dataVerArr [i]);
					isAppVerOld = true;
					break;
				} else if(int.Parse (appVerArr [i]) > int.Parse (dataVerArr [i])){
					Debug.Log ("140312_appver_appVerArr[" + i + "] = " + appVerArr [i]);
					Debug.Log ("140312_appver_dataVerArr[" + i + "] = " + dataVerArr [i]);
					isAppVerOld = false;
					break;
				}
			}

			Debug.Log ("AppVersionCheck isAppVerOld = " + isAppVerOld);

			if (isAppVerOld) {
				IsAppVersionOld = true;
			}

			// Lost data takes priority: the old-data check is skipped while any listed file is
			// missing or broken.
			if(IsLostDataExist){

				// With isUpdateOldData the store prompt or the progress window comes first;
				// otherwise a notice is shown first and the rest follows its OK.
				if(isUpdateOldData){

					if (IsAppVersionOld) {
						//141203_アプリのバージョンチェックここから
						DialogMsgDataList dmdl = systemScene.DialogMsgDataListProp;
						// Declining leaves state None, so UpdateLoading stays idle and isLoaded
						// stays false; accepting opens the store and quits.
						MesWin05Component.OpenYesNoDialog( SystemScene.ForCoroutineObj,
						                                  (MesWin05Component.MesWin05Result obj) => {
							//AppStoreへ誘導
							if( obj == MesWin05Component.MesWin05Result.No ){
								state = LocalState.None;
								return;
							}
							Debug.Log("App is old 3");
							Application.OpenURL(APP_STORE_URL);
							Application.Quit();
						} , dmdl.getData("gamen09_201").Msg); //141203_アプリのバージョンチェック
						//141203_アプリのバージョンチェックここまで
						return;
					}
					// The temp root must exist before UpdateLoading starts; the subfolders for
					// each entry are made there.
					Directory.CreateDirectory (externalDataPath + "temp");
					// Starts the lost-data pass at index 0, which Init reset.
					state = LocalState.StartLoadingLostData;
					MesWin06Component.OpenProgressWindow(SystemScene.ForCoroutineObj,
					                                     systemScene.DialogMsgDataListProp.getData("gamen09_103").Msg);

				} else {
					Directory.CreateDirectory (externalDataPath + "temp");

					DialogMsgDataList dmdl = systemScene.DialogMsgDataListProp;
					MesWin05Component.OpenOKDialog(SystemScene.ForCoroutineObj, 
					                               ()=>{

						if (IsAppVersionOld) {
							//141203_アプリのバージョンチェックここから
							MesWin05Component.OpenYesNoDialog( SystemScene.ForCoroutineObj, 
							                                  (MesWin05Component.MesWin05Result obj)=>{
								//AppStoreへ誘導
								
								if( obj == MesWin05Component.MesWin05Result.No ){
									state = LocalState.None;
									// Only this decline path sets IsAppOldError for the caller.
									IsAppOldError = true;
									return;
								}
								Debug.Log("App is old 2");
								Application.OpenURL(APP_STORE_URL);
								Application.Quit();
							} , dmdl.getData("gamen09_201").Msg); //141203_アプリのバージョンチェック
							//141203_アプリのバージョンチェックここまで
						} else {
							// The lost-data pass starts only after the notice is dismissed.
							state = LocalState.StartLoadingLostData;
							MesWin06Component.OpenProgressWindow(SystemScene.ForCoroutineObj,
						                                     dmdl.getData("gamen09_103").Msg);
						}


					} , new string[]{dmdl.getData("gamen09_205").Msg});

				}

				// Loading counts as unfinished until UpdateLoading ends the pass.
				isLoaded = false;

			} else {
				// No lost data: an update is due if the version identifier differs, or if there is
				// no saved list and the manifest is non-trivial.
				IsOldDataExist = getIsExistOldData();
				if(IsOldDataExist)
				{
					if(isUpdateOldData)
					{

						// Old app with an update pending: after OK and then Yes/No, both answers
						// end loading with nothing downloaded. Yes also opens the store but does
						// not quit.
						if (IsAppVersionOld) {
							DialogMsgDataList dmdl = systemScene.DialogMsgDataListProp;
							MesWin05Component.OpenOKDialog( SystemScene.ForCoroutineObj, 
							                               ()=>{	//141203_アプリのバージョンチェック下記
								MesWin05Component.OpenYesNoDialog( SystemScene.ForCoroutineObj, 
								                                  (MesWin05Component.MesWin05Result obj) => {
									//AppStoreへ誘導　
									
									if( obj == MesWin05Component.MesWin05Result.No ){
										state = LocalState.None;
										isLoaded = true;
										return;
									}
									Debug.Log("App is old 1");
									Application.OpenURL(APP_STORE_URL);
									state = LocalState.None;
									isLoaded = true;
								} , dmdl.getData("gamen09_210").Msg);
							}, new string[]{dmdl.getData("gamen09_200").Msg}
							); //141203_アプリのバージョンチェック
							// Set at once, before either dialog is answered.
							AppHelper.GetUserData().IsKoushin = true;
							return;

						} else {
							// Must run before the count check below because it fills
							// oldDataPathList; when the hashes match, the list can be empty even
							// though the identifiers differed. It also saves the manifest as the
							// local list.
							oldDataCheck(assetsDataFromServer,assetsDataFromLocal);
							Directory.CreateDirectory(externalDataPath + "temp");
							
							// The progress window opens before it is known whether anything will
							// be downloaded.
							MesWin06Component.OpenProgressWindow(SystemScene.ForCoroutineObj,
							                                     systemScene.DialogMsgDataListProp.getData("gamen09_100").Msg);
							if(oldDataPathList.Count > 0)
							{
								state = LocalState.StartLoadingOldData;
								isLoaded = false;
								AppHelper.GetUserData().IsKoushin = true;
							}
							else
							{
								state = LocalState.None;
								isLoaded = true;
								NoUpdate = true;
								AppHelper.GetUserData().IsKoushin = false;
							}

						}
					}
					else
					{
						// An update exists but this run skips it: loading ends at once and
						// IsKoushin is recorded as true.
						state = LocalState.None;
						isLoaded = true;
						NoUpdate = true;
						AppHelper.GetUserData().IsKoushin = true;
					}
				}
				else
				{
					state = LocalState.None;
					isLoaded = true;
					NoUpdate = true;
					AppHelper.GetUserData().IsKoushin = false;
				}
			}
			// Rebuilt from assetsDataFromLocal as the branches above left it; with nothing saved,
			// that list and the dictionary are both empty.
			WriteExtPathDict();
		}));
	}


	//manifestをサーバから取得し、資源リストを作成
	public IEnumerator GetAssetsDataFromServer(Action onFinish)
	{
		Debug.Log("Application.persistentDataPath = " + Application.persistentDataPath);
		Debug.Log("persistentDataPath = " + persistentDataPath);
		Debug.Log("versionDataList = " + versionDataListPath);
		// リモートサーバのアドレス
		string manifestPath = string.Empty;

		// Debug builds pick from ServerPath by the user's ServerId; other builds use the fixed
		// release manifest.
		if (Debug.isDebugBuild) {
			// PlayerPrefより読み込みデバッグ接続先を取得する
			int serverId = AppHelper.GetUserData ().ServerId;	//Bundle.versionのserverId
			manifestPath = ServerPath [serverId];
		} else {
			// マスター:2016,12,8変更
			manifestPath = "https://downloads.example/app/release/Manifest.";
		}

		Debug.Log("\t\tmanifestPath = " + manifestPath);

		WWW www;
		// The timestamp makes each request URL distinct, so a cache keyed on the URL cannot return
		// an older manifest.
		string date = DateTime.Now.ToString("yyyyMMddHHmmssFF");
		Debug.Log(manifestPath + platFormName+"?date="+date);
		www = new WWW( manifestPath + platFormName+"?date="+date);


		ForTimeout = DateTime.Now;
		Debug.Log("platFormName = " + platFormName);

		yield return null;

		//タイムアウト処理
		while(!www.isDone)
		{
			// The limit is rechecked each frame: 30 seconds when updating old data, otherwise 5.
			int wait = 30;
			if (!isUpdateOldData) {
				wait = 5;
			}
			Debug.Log ("wait = "+wait);
			if((DateTime.Now - ForTimeout).TotalSeconds > wait)
			{
				// Gives up and disposes the request; onFinish is not called.
				www.Dispose();
				IsError = true;
				ErrorCode = 10000;
				Debug.Log("ExternalDataLoader DownloadError : [" + www.error + "] ErrorCode : [" + ErrorCode + "]");
				yield break;
			}
			yield return null;
		}

		// A request that finishes with an error also ends without calling onFinish.
		if(www.error != null)
		{
			IsError = true;
			ErrorCode = 10001;
			Debug.Log("ExternalDataLoader DownloadError : [" + www.error + "] ErrorCode : [" + ErrorCode + "]");
			yield break;
		}

		Debug.Log("www.bytes = " + www.bytes);
		Debug.Log("Application.temporaryCachePath = " + Application.temporaryCachePath);
		Debug.Log("TemporaryPath = " + externalDataPath);

		//WWWで取得したcsvを読み込む
		Debug.Log("GetAssetsDataFromServer : 1");
		// Decoded as UTF-8 and kept raw so it can later be saved unchanged.
		assetsDataFromServerString = Encoding.UTF8.GetString(www.bytes);
		Debug.Log("GetAssetsDataFromServer : 2");
		assetsDataFromServerAll = perseCsvData(assetsDataFromServerString);

		Debug.Log("GetAssetsDataFromServer : 3");

		Debug.Log("GetAssetsDataFromServer : 4");
		
		// This cell becomes the URL prefix for every file download; the same cell is compared as
		// the version identifier elsewhere.
		rootPath = assetsDataFromServerAll[0][1];

		Debug.Log("GetAssetsDataFromServer : 5");

		// Skips the header and any row with fewer than three cells, such as the single empty cell
		// a trailing newline leaves behind.
		for(int i = 0; i < assetsDataFromServerAll.Count; i++)
		{
			if(i == 0){continue;}
			if(assetsDataFromServerAll[i].Count < 3){continue;}


			assetsDataFromServer.Add(assetsDataFromServerAll[i]);
		}
		Debug.Log("GetAssetsDataFromServer : 7");

		Debug.Log(assetsDataFromServerAll);

		Debug.Log("GetAssetsDataFromServer : 9");

		// Reached only on success, after all manifest lists are filled.
		onFinish.Invoke();
		Debug.Log("GetAssetsDataFromServer : 10");
	}




	//ローカルリストをローカルから取得
	//ローカルのリストと照合
	private bool getAssetsDataFromLocal()
	{
		//ローカルの管理リスト取得
		if(!File.Exists(versionDataListPath))
		{
			Debug.Log("No ExternaiDataList");
			return false;
		}
		// Read through ByteStorage, the same wrapper used when saving, so the stored bytes come
		// back as plain list text; any read exception returns false.
		ByteStorage b = new ByteStorage();
		using (FileStream file = FileIO.CreateInstance("LocalExternalDataList")){
			try{
				b.Read(file);
			}catch(Exception e){
				Debug.Log("Exception caught."+e);
				file.Close ();
				Debug.Log("ExternalDataList Exception");
				return false;
			}
			file.Close ();
			
		}
		// StreamReader honours a byte-order mark and otherwise reads UTF-8, matching the
		// StreamWriter used when saving.
		MemoryStream ms = new MemoryStream (b.ReadWholeBuffer ());
		using (StreamReader sr = new StreamReader(ms)) {
			string str = sr.ReadToEnd();
			assetsDataFromLocalString = str;
			Debug.Log(str);
			//List<List<string>> をローカルリストに格納
			assetsDataFromLocalAll = perseCsvData(str);
			// A header with fewer than two cells has no identifier column, so the list is treated
			// as absent, even though assetsDataFromLocalAll already holds the parsed text.
			if(assetsDataFromLocalAll[0].Count < 2) {
				Debug.Log("ExternalDataList Invalid");
				return false;
			}
			// Cleared first because this method runs again after every save.
			assetsDataFromLocal.Clear ();
			for(int i = 0; i < assetsDataFromLocalAll.Count; i++)
			{
				if(i == 0){continue;}
				if(assetsDataFromLocalAll[i].Count < 3){continue;}
				
				assetsDataFromLocal.Add(assetsDataFromLocalAll[i]);
			}

		}
		
		return true;
	}

	/// <summary>
	/// Short-circuit version of lostDataCheck: returns true at the first missing or mismatched
	/// file. Row 0 (index colAppVersion) is the header, and its identifier cell also sets the
	/// user's ExtDataVersion.
	/// </summary>
	private bool getIsExistLostData(List<List<string>> localCsv)
	{
		for(int i = 0; i < localCsv.Count; i++)
		{
			if(i == colAppVersion){
				AppHelper.GetUserData().ExtDataVersion  = getShikibetushiStringFromPath(localCsv[i][colDate]);
			}
			else{
				string path = dataRootPath + localCsv[i][colPath];
				// リストのカラム数が2つで終わっているケースへの対応
				if (localCsv [i].Count < 3) {
					continue;
				}
				if(!File.Exists(externalDataPath + path))
				{	
					return true;
				}
					
				// GetMd5 returns an empty string when it cannot read the file, which never equals
				// a listed 32-character hash, so an unreadable file also counts as lost.
				if(GetMd5(externalDataPath + path, salt).CompareTo(localCsv[i][colMd5]) != 0)
				{
					return true;
				}
					
			}
		}

		return false;
	}

	/// <summary>
	/// Collects every data-relative path, such as "data/img/a.png", whose file is missing or whose
	/// salted hash differs from column 2.
	/// </summary>
	private void lostDataCheck(List<List<string>> localCsv)
	{
		for(int i = 0; i < localCsv.Count; i++)
		{
			if(i == colAppVersion){
				// getShikibetushiStringFromPath decides which segment of the identifier cell is
				// kept.
				AppHelper.GetUserData().ExtDataVersion  = getShikibetushiStringFromPath(localCsv[i][colDate]);
				Debug.Log("AppHelper.GetUserData().ExtDataVersion = " + AppHelper.GetUserData().ExtDataVersion);
			}
			else{
				string path = dataRootPath + localCsv[i][colPath];
				// リストのカラム数が2つで終わっているケースへの対応
				if (localCsv [i].Count < 3) {
					continue;
				}
				if(!File.Exists(externalDataPath + path))
				{	
					lostDataPathList.Add(path);
					continue;
				}
				
				if(GetMd5(externalDataPath + path, salt).CompareTo(localCsv[i][colMd5]) != 0)
				{
					lostDataPathList.Add(path);
					Debug.Log("add broken data : " + externalDataPath + path);
					Debug.Log("local md5 = " + GetMd5(externalDataPath + path, salt));
					Debug.Log("list md5 = " + localCsv[i][colMd5]);
				}
			}
		}

	}

	/// <summary>
	/// With no saved list, more than two manifest lines means everything must be downloaded; the
	/// count includes the header and any trailing empty line. Otherwise only the row 0 identifier
	/// cells are compared, as exact strings.
	/// </summary>
	private bool getIsExistOldData()
	{
		if(!IsLocalExtDataExist)
		{
			if(assetsDataFromServerAll == null){return false;}
			if(assetsDataFromServerAll.Count <= 2){return false;}
			return true;
		}

		string nowVersionShikibetsu = assetsDataFromLocalAll[0][colDate];
		string newVersionShikibetsu = assetsDataFromServerAll[0][colDate];
		
		if(nowVersionShikibetsu.CompareTo(newVersionShikibetsu) != 0)
		{
			return true;
		}
		
		return false;
	}

	//新しいバージョンと古いバージョンを比較して、更新の必要なファイルのリストを作成
	private void oldDataCheck(List<List<string>> serverCsv, List<List<string>> localCsv)
	{
		// No saved list: every manifest entry with a path, date and hash is queued.
		if(!IsLocalExtDataExist)
		{
			for(int i = 0; i < serverCsv.Count; i++)
			{
				if(serverCsv[i].Count < 3){continue;}
					oldDataPathList.Add(serverCsv[i]);
			}
			return;
		}
		
		// Each manifest entry is matched by path against the saved entries. It is queued when no
		// saved row has its path, or when a matching row has a different hash. Example: saved
		// /a.png with h1, manifest /a.png with h2 plus a new /b.png, so both are queued; an
		// unchanged /c.png is not.
		for(int i = 0; i < serverCsv.Count; i++)
		{
			if(serverCsv[i].Count < 3){continue;}

			string path = string.Empty;
			string serverPath = serverCsv[i][colPath];
			int j = 0;
			bool isFind = false;

			for(j = 0; j < localCsv.Count; j++)
			{
				// Ends the scan, so saved rows after a short or empty-path row are never compared.
				if(localCsv[j].Count < 3){
					break;
				}
				path = localCsv[j][colPath];
				
				//ローカルのリストが終了した場合 or pathがからの時
				if(path.Length == 0)
				{
					break;
				}
				
				
				//リストの同じ行のパス比較
				//一緒だったら、md5比較し、md5が違ったら、oldリストに追加
				if(serverPath.CompareTo(path) == 0)
				{
					isFind = true;
					
					if(localCsv[j][colMd5].CompareTo(serverCsv[i][colMd5]) != 0)
					{
						oldDataPathList.Add(serverCsv[i]);
						break;
					}
				}
			}
			if (!isFind) {
				oldDataPathList.Add(serverCsv[i]);
			}
		}
		
		//受信したリストの最初と、ローカルのリストの先頭が異なる場合は、上書きする
		string nowVersionShikibetsu = assetsDataFromLocalAll[0][colDate];
		string newVersionShikibetsu = assetsDataFromServerAll[0][colDate];
		
		if(nowVersionShikibetsu.CompareTo(newVersionShikibetsu) != 0)
		{
			writeLocalAssetsData(assetsDataFromServerString);
		}
		
	}

	public bool IsUserDLC(){
		return AppHelper.GetUserData().IsUseDLC;
	}

	//状態毎の更新処理(Update関数から呼び出してね)
	public void UpdateLoading(MonoBehaviour forCoroutine)
	{
		// Per-frame state machine. Each Start state launches one download coroutine and moves to
		// its Loading state. The Loading state waits for isExtLoaded, then either advances
		// currentLoadingIndex and returns to Start or finishes the pass. None and LoadingInfoData
		// do nothing.
		switch(state)
		{
		//外部リソースの更新
		case LocalState.StartLoadingLostData:
			if(assetsDataFromServer.Count == 0)
			{
				state = LocalState.LoadingLostData;
				break;
			}
			Debug.Log("assetsDataFromServer[ currentLoadingIndex ].Count = "+ assetsDataFromServer[ currentLoadingIndex ].Count );
			if( assetsDataFromServer[ currentLoadingIndex ].Count < 3 ){
				state = LocalState.LoadingLostData;
				break;
			}
			{
			// The URL suffix and the destination come from the same manifest path: the file is
			// fetched from rootPath + path and written under the temp folder.
			string uri = assetsDataFromServer[ currentLoadingIndex ][ colPath ];
			string md5 = assetsDataFromServer[ currentLoadingIndex ][ colMd5 ];
			string path = assetsDataFromServer[ currentLoadingIndex ][ colPath ];
			// Rejects paths that resolve outside the data or temp folder, such as ones containing
			// "..". No download starts, so the waiting state ends through its timeout, which sets
			// ErrorCode to 10002.
			if(!isEntryPathInDataFolders(path))
			{
				IsError = true;
				ErrorCode = 10006;
				Debug.Log("ExternalDataLoader Invalid Path : [" + path + "] ErrorCode : [" + ErrorCode + "]");
				isExtLoaded = false;
				state = LocalState.LoadingLostData;
				loadStartDate = DateTime.Now;
				break;
			}
			// Directory part of the path, e.g. "/img/ui/a.png" gives "/img/ui"; that folder is
			// created under both data and temp.
			int lastSlash = path.LastIndexOf('/');
			string dirPath = path.Substring(0, lastSlash);

			//書き込むフォルダが無い場合は作る
			if(!Directory.Exists(externalDataPath + dataRootPath + dirPath))
			{
				Directory.CreateDirectory(externalDataPath + dataRootPath + dirPath);
			}
			if(!Directory.Exists(externalDataPath + tempPath + dirPath))
			{
				Directory.CreateDirectory(externalDataPath + tempPath + dirPath);
			}
			
			
				forCoroutine.StartCoroutine(downLoadAssetBundle(uri,tempPath + path, md5));
			
			isExtLoaded = false;
			state = LocalState.LoadingLostData;
			// The step timer starts now; downLoadAssetBundle also runs its own timer.
			loadStartDate = DateTime.Now;
			Debug.Log("                 START LOADING :: " + assetsDataFromServer[currentLoadingIndex][colPath]);
			}
			break;
		case LocalState.LoadingLostData:

			// A step that takes more than 30 seconds ends loading with an error. State is left as
			// it is, so this branch runs again each frame.
			if( ( DateTime.Now - loadStartDate ).TotalSeconds > 30.0 ){
				IsError = true;
				isLoaded = true;
				ErrorCode = 10002;
				Debug.Log ("ExternalDataLoader DownloadError ErrorCode : [" + ErrorCode + "]");
				break;
			}

			if(isExtLoaded)
			{
				Debug.Log("                 END LOADING :: " + assetsDataFromServer[currentLoadingIndex][colPath]);
				if(currentLoadingIndex + 1 < assetsDataFromServer.Count)
				{
					currentLoadingIndex++;
					state = LocalState.StartLoadingLostData;
				}
				else
				{
					// Every file passed its hash check, so the temp tree is merged over the data
					// folder, overwriting existing files, and then removed.
					lostDataPathList.Clear();
					oldDataPathList.Clear();
					copyDirectory(externalDataPath + tempPath, externalDataPath + dataRootPath);
					Directory.Delete(externalDataPath + tempPath, true);
					Debug.Log(externalDataPath + tempPath);
					Debug.Log(externalDataPath + dataRootPath);
			
			state = LocalState.None;
				isExtLoaded = false;

					// The manifest becomes the saved list only after the files are in place.
					writeLocalAssetsData(assetsDataFromServerString);

					var dmdl = systemScene.DialogMsgDataListProp;

					MesWin06Component.CloseProgressWindow();
					// isLoaded is set only when the user dismisses the dialog; on error, a second
					// dialog follows and its OK quits the app.
					if (! IsError) {
						MesWin05Component.OpenOKDialog (SystemScene.ForCoroutineObj, () => {
							isLoaded = true;
						},  new string[]{dmdl.getData ("gamen09_206").Msg});
						AppHelper.GetUserData().IsUseDLC = true;
						// Read from assetsDataFromLocalAll, which the save above just reloaded
						// from the manifest, so it holds the new version.
						AppHelper.GetUserData ().ExtDataVersion = getShikibetushiStringFromPath (assetsDataFromLocalAll [0] [colDate]);
					} else {
						MesWin05Component.OpenOKDialog (SystemScene.ForCoroutineObj, () => {
							isLoaded = true;
							MesWin05Component.OpenOKDialog (SystemScene.ForCoroutineObj, () => {
								Application.Quit();	
							}, new string[]{dmdl.getData ("gamen09_203").Msg + "(" + ErrorCode + ")"});
						}, new string[]{dmdl.getData ("gamen09_000").Msg + "(" + ErrorCode + ")"});
					}
				}

				// Example: with 10 entries, finishing the third moves the index to 3, so Ratio
				// becomes 0.3.
				if(assetsDataFromServer.Count > 0)
				{
					Ratio = (float)currentLoadingIndex/(float)assetsDataFromServer.Count;
					MesWin06Component.SetRatio(Ratio);
				}
			}
			
			break;
		// Same steps as the lost-data pass, but over oldDataPathList, which holds the entries
		// oldDataCheck found new or changed.
		case LocalState.StartLoadingOldData:
			Debug.Log ("currentLoadingIndex = " + currentLoadingIndex);
			string uriStart;
			string md5Start;
			string pathStart;
		
			uriStart = oldDataPathList[currentLoadingIndex][colPath];
			md5Start = oldDataPathList[currentLoadingIndex][colMd5];
			pathStart = oldDataPathList[currentLoadingIndex][colPath];
			// A rejected path also ends through the step timeout, which sets ErrorCode to 10003.
			if(!isEntryPathInDataFolders(pathStart))
			{
				IsError = true;
				ErrorCode = 10006;
				Debug.Log("ExternalDataLoader Invalid Path : [" + pathStart + "] ErrorCode : [" + ErrorCode + "]");
				isExtLoaded = false;
				state = LocalState.LoadingOldData;
				loadStartDate = DateTime.Now;
				break;
			}
			int lastSlashStart = pathStart.LastIndexOf('/');
			string dirPathStart = pathStart.Substring(0, lastSlashStart);
			
			//書き込むフォルダが無い場合は作る
			if(!Directory.Exists(externalDataPath + dataRootPath + dirPathStart))
			{
				Directory.CreateDirectory(externalDataPath + dataRootPath + dirPathStart);
			}
			if(!Directory.Exists(externalDataPath + tempPath + dirPathStart))
			{
				Directory.CreateDirectory(externalDataPath + tempPath + dirPathStart);
			}
			
			
			forCoroutine.StartCoroutine(downLoadAssetBundle(uriStart,tempPath + pathStart, md5Start));
			
			isExtLoaded = false;
			state = LocalState.LoadingOldData;
			loadStartDate = DateTime.Now;
			Debug.Log("                 START LOADING :: " + oldDataPathList[currentLoadingIndex][colPath]);
			break;
		case LocalState.LoadingOldData:
			
			// A timeout here also leaves state unchanged, so the error flags are set again on
			// every following frame.
			if( ( DateTime.Now - loadStartDate ).TotalSeconds > 30.0 ){
				IsError = true;
				isLoaded = true;
				ErrorCode = 10003;
				Debug.Log ("ExternalDataLoader DownloadError ErrorCode : [" + ErrorCode + "]");
			} else {
				if (isExtLoaded) {
					Debug.Log ("                 END LOADING :: " + oldDataPathList [currentLoadingIndex] [colPath]);
					if (currentLoadingIndex + 1 < oldDataPathList.Count) {
						currentLoadingIndex++;
						state = LocalState.StartLoadingOldData;
					} else {
						oldDataPathList.Clear ();
						copyDirectory (externalDataPath + tempPath, externalDataPath + dataRootPath);
						Directory.Delete (externalDataPath + tempPath, true);
						
					
						state = LocalState.None;
						currentLoadingIndex = 0;
						AppHelper.GetUserData ().IsKoushin = false;
						isExtLoaded = false;

						// Saved after the merge. With no earlier saved list, the local lists and
						// ExtPathDict are then rebuilt again from it.
						writeLocalAssetsData(assetsDataFromServerString);
						if (!IsLocalExtDataExist) {
							getAssetsDataFromLocal ();
							WriteExtPathDict ();
						}
						
						MesWin06Component.CloseProgressWindow ();

						var dmdl = systemScene.DialogMsgDataListProp;
						if (! IsError) {
							MesWin05Component.OpenOKDialog (SystemScene.ForCoroutineObj, () => {
								isLoaded = true;
							},  new string[]{dmdl.getData ("gamen09_208").Msg});
							AppHelper.GetUserData().IsUseDLC = true;
							AppHelper.GetUserData ().ExtDataVersion = getShikibetushiStringFromPath (assetsDataFromLocalAll [0] [colDate]);
						} else {
							MesWin05Component.OpenOKDialog (SystemScene.ForCoroutineObj, () => {
								isLoaded = true;
							},  new string[]{dmdl.getData ("gamen09_000").Msg + "(" + ErrorCode + ")"});
						}
					}
				
					// On completion the list was just cleared, so Ratio is not updated in that
					// frame.
					if (oldDataPathList.Count > 0) {
						Ratio = (float)currentLoadingIndex / (float)oldDataPathList.Count;
						MesWin06Component.SetRatio (Ratio);
					}
				}
			}
			break;

		case LocalState.LoadingInfoData:
			break;
		}
	}

	//Info.xmlを読み込む（onload）
	public void StartDownloadInfoData(string path) {
		IsInfoLoaded = false;
		// Runs on SystemScene's coroutine host. LoadingInfoData keeps UpdateLoading idle, and
		// callers poll IsInfoLoaded or IsError.
		SystemScene.ForCoroutineObj.StartCoroutine(downloadInfoData(path));
		isExtLoaded = false;
		state = LocalState.LoadingInfoData;
		loadInfoStartDate = DateTime.Now;
	}
	public DateTime ForInfoDataTimeout = DateTime.MinValue;
	public DateTime loadInfoStartDate = DateTime.MinValue;

	//データフェッチ
	private IEnumerator downloadInfoData(string path){
		//キャッシュを全てクリアする
		Caching.CleanCache();

		WWW www = new WWW(path);
		
		ForInfoDataTimeout = DateTime.Now;
		
		Debug.Log(www.url);
		
		yield return null;
		
		//タイムアウト処理
		while(!www.isDone)
		{
			// A 10-second limit, shorter than the 30 seconds used for data files.
			if((DateTime.Now - ForInfoDataTimeout).TotalSeconds > 10)
			{
				www.Dispose();
				IsError = true;
				ErrorCode = 10100;
				Debug.Log("141210_ExternalDataLoader DownloadError : [" + www.error + "] ErrorCode : [" + ErrorCode + "]");
				yield break;
			}
			yield return null;
		}
		
		if(www.error != null)
		{
			IsError = true;
			ErrorCode = 10101;
			Debug.Log("ExternalDataLoader DownloadError : [" + www.error + "] ErrorCode : [" + ErrorCode + "]");
			yield break;
		}
		Debug.Log("141210_www.text = " + www.text);

		//読み込んだXMLを保存
		infoDataWWW = www;

		// Set only on success; a failure leaves infoDataWWW as it was.
		IsInfoLoaded = true;
	}

	//保存したInfo.xmlを読み込む
	public void TryFetchInfoData() {
		// Acts only when the downloaded key differs from the one saved in PlayerPrefs, so each new
		// record is handled once. Field 0 is the key; field 1 is a path passed to HelpUtility.Show
		// when longer than one character. Example: "k2,/help/x" with saved key "k1" shows
		// "/help/x" and saves both fields.
		if(!infoDataCheck()){
			string csvString = infoDataWWW.text;
			string[] download = csvString.Split (',');

			if (download.Length < 2) {
				return;
			}
			string infoKey = download [0];
			string infoPath = download [1];

			if (infoPath.Length > 1) {
				HelpUtility.Show (infoPath);
			}

			//KeyとpathをPlayerPrefsに保存
			PlayerPrefs.SetString(prepreInfoKey, infoKey);
			PlayerPrefs.SetString(prepreInfoPath, infoPath);
		}
	}

	//infoのキーが違ったらfalseを返す
	private bool infoDataCheck() {
		string s = infoDataWWW.text;

		string[] download = s.Split (',');

		// Fewer than two fields returns false, and TryFetchInfoData then returns on its own length
		// check.
		if (download.Length < 2) {
			return false;
		}

		// With no key saved yet, any non-empty downloaded key differs.
		string keyNow = PlayerPrefs.GetString(prepreInfoKey, string.Empty);
		
		
		if(download[0].CompareTo(keyNow) != 0)
		{
			return false;
		}

		return true;
	}

	//保存したInfo.xmlをもとにInfoURLを返す
	public string GetInfoPath() {
		// Last path saved by TryFetchInfoData, or an empty string if none has been saved.
		string path = PlayerPrefs.GetString(prepreInfoPath, string.Empty);

		return path;
	}




	//WWWを使ってExternalDataを見に行く
	private IEnumerator downLoadAssetBundle(string path, string writePath, string md5)
	{
		//キャッシュを全てクリアする
		Caching.CleanCache();

		// path is the URL suffix after rootPath; writePath is relative to externalDataPath.
		WWW www = new WWW( rootPath + path );
		
		ForTimeout = DateTime.Now;
		
		Debug.Log(www.url);
		
		yield return null;
		
		//タイムアウト処理
		while(!www.isDone)
		{
			// On timeout, failure or hash mismatch, the coroutine exits without setting
			// isExtLoaded, so UpdateLoading's 30-second step timer ends the pass.
			if((DateTime.Now - ForTimeout).TotalSeconds > 30)
			{
				www.Dispose();
				IsError = true;
				ErrorCode = 10004;
				Debug.Log("ExternalDataLoader DownloadError : [" + www.error + "] ErrorCode : [" + ErrorCode + "]");
				yield break;
			}
			yield return null;
		}

		if(www.error != null)
		{
			IsError = true;
			ErrorCode = 10005;
			Debug.Log("ExternalDataLoader DownloadError : [" + www.error + "] ErrorCode : [" + ErrorCode + "]");
			yield break;
		}

		Debug.Log("www.text = " + www.text);
		
		// Uses the same salt as the manifest hashes, so a truncated or altered file is rejected
		// with 10006.
		string wwwMd5 = GetMd5(www.bytes, salt);

		Debug.Log("wwwMd5 = " + wwwMd5);
		Debug.Log("serverMd5 = " + md5);
		if(md5.CompareTo(wwwMd5) != 0)
		{
			IsError = true;
			ErrorCode = 10006;
			Debug.Log("ExternalDataLoader DownloadError : [" + www.error + "] ErrorCode : [" + ErrorCode + "]");
			Debug.Log("www.text = " + www.text);
			yield break;
		}
		writePath = externalDataPath + writePath;

		Debug.Log("WriteAllBytes :: " + writePath + "  res = " + www.bytes);

		//書き込むフォルダが無い場合は作る
		int lastSlash = writePath.LastIndexOf('/');

		// Keeps the trailing slash: "x/temp/img/a.png" gives "x/temp/img/".
		string directoryPath = writePath.Substring(0, lastSlash + 1);
		Debug.Log("directoryPath = " + directoryPath);

		// UpdateLoading created this folder before the download began; if it is missing, nothing
		// is written but isExtLoaded still becomes true.
		if(Directory.Exists(directoryPath))
		{
			File.WriteAllBytes(writePath , www.bytes);
		}
		isExtLoaded = true;
	}

	//csvをList<List<string>>へ
	private List<List<string>> perseCsvData(string text)
	{
		// A plain split with no quoting, so a cell containing a comma becomes two cells. Example:
		// "v,r\n/a,d,h\n" gives [v,r], [/a,d,h] and a final row with one empty cell, which callers
		// drop with their three-cell checks.
		List<List<string>> result = new List<List<string>>();
		
		string[] lines = text.Split(new string[] { Environment.NewLine },StringSplitOptions.None);
		
		foreach (string l in lines)
		{
			string[] elements = l.Split(',');
			
			List<string> line = new List<string>();
			
			for (int i = 0; i < elements.Length; i++)
			{
				line.Add(elements[i]);
			}
			result.Add(line);
		}
		return result;
	}

	private void writeLocalAssetsData(string str)
	{
		// Wraps the text in ByteStorage and writes it through FileIO. It then re-reads the file,
		// so assetsDataFromLocal*, and through WriteExtPathDict the static dictionary, match what
		// was saved.
		ByteStorage bs = new ByteStorage();
		using (MemoryStream ms = new MemoryStream ()) {
			using (StreamWriter sw = new StreamWriter (ms)) {
				sw.Write (str);
				sw.Flush ();
			}
			ms.Flush ();
			// ToArray returns only the written data, so no padding is stored after the text.
			bs.Store (ms.ToArray ());
		}

		using (FileStream fs = FileIO.CreateInstance("LocalExternalDataList")) {
			bs.Write (fs);
			fs.Flush ();
			fs.Close ();
		}
		getAssetsDataFromLocal();
		WriteExtPathDict();
	}

	/// <summary>
	/// Same save without the reload; the in-memory lists and ExtPathDict stay as they were until
	/// the next read.
	/// </summary>
	public void DebugWriteLocalAssetsData(string str)
	{
		ByteStorage bs = new ByteStorage();
		using (MemoryStream ms = new MemoryStream()) {
			using (StreamWriter sw = new StreamWriter(ms)) {
				sw.Write(str);
				sw.Flush();
			}
			ms.Flush();
			bs.Store(ms.ToArray());
		}

		using (FileStream fs = FileIO.CreateInstance("LocalExternalDataList")) {
			bs.Write(fs);
			fs.Flush();
			fs.Close();
		}
	}

	/// <summary>
	/// Recursive merge: creates the destination when missing, copies each file over any existing
	/// one, and recurses into subfolders. Files that exist only in the destination are kept.
	/// </summary>
	private void copyDirectory(string sourcePath, string destPath)
	{
		DirectoryInfo sourceDir = new DirectoryInfo(sourcePath);
		DirectoryInfo destDir;
		
		if(!(destDir = new DirectoryInfo(destPath)).Exists){
			destDir.Create();
			// Attributes are copied only onto folders created here.
			destDir.Attributes = sourceDir.Attributes;
		}
		foreach(FileInfo fileInfo in sourceDir.GetFiles()){
			fileInfo.CopyTo(destDir.FullName + @"/" + fileInfo.Name, true);  
		}
		foreach(DirectoryInfo subSourceDir in sourceDir.GetDirectories()){
			copyDirectory(subSourceDir.FullName, destDir.FullName + @"/" + subSourceDir.Name);
		}
	}

	/// <summary>
	/// Reads the whole file and hashes it with the salt; any exception, such as a missing file, is
	/// logged and gives an empty string.
	/// </summary>
	public static string GetMd5(string path, string salt)
	{
		try{
			FileInfo fileInfo = new FileInfo (path);
			long len = fileInfo.Length;
			
			byte[] Buffer = new byte[len];
			
			using (FileStream fs = fileInfo.OpenRead ()) {
				fs.Read (Buffer, 0, (int)len);
			}
			return GetMd5 (Buffer, salt);
		}catch(Exception exp ){
			Debug.Log("exp.Message  ="+exp.Message);
			return string.Empty;
		}
	}


	/// <summary>
	/// Unsalted MD5 as 32 lowercase hex characters, two per byte.
	/// </summary>
	public static string GetMd5(byte[] data){
		var result = MD5.Create().ComputeHash(data);

		var md5 = new StringBuilder();

		for (int i = 0; i < result.Length; ++i) {
			md5.Append(result[i].ToString("x2"));
		}
		return md5.ToString ();
	}

	/// <summary>
	/// Hashes the data followed by the salt's UTF-8 bytes in one buffer.
	/// </summary>
	public static string GetMd5(byte[] data, string salt)
	{

		var saltBytes = System.Text.Encoding.UTF8.GetBytes(salt);
		var srcBytes = new Byte [data.Length + salt.Length];

		Array.Copy (data,srcBytes,data.Length);
		Array.Copy (saltBytes,0,srcBytes,data.Length,saltBytes.Length);

		return GetMd5(srcBytes);
	}

	//リストのパスがdataフォルダとtempフォルダの中に収まっているか確認
	private static bool isEntryPathInDataFolders(string path)
	{
		// Both checks must pass: the file is written under temp and later copied under data, so
		// the path must stay inside each.
		return isPathInsideDirectory(externalDataPath + dataRootPath, externalDataPath + dataRootPath + path)
			&& isPathInsideDirectory(externalDataPath + tempPath, externalDataPath + tempPath + path);
	}

	/// <summary>
	/// Resolves ".." and separators, then requires the target to start with the base plus one
	/// separator. Example: ".../data/../x.png" resolves to ".../x.png" and fails; ".../database/x"
	/// also fails because of the added separator.
	/// </summary>
	private static bool isPathInsideDirectory(string baseDir, string target)
	{
		string basePath = Path.GetFullPath(baseDir).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
		string fullPath = Path.GetFullPath(target);
		return fullPath.StartsWith(basePath, StringComparison.Ordinal);
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so the saved list must not name the same path
	/// twice.
	/// </summary>
	private void WriteExtPathDict()
	{
		ExtPathDict.Clear();
		for(int i=0; i<assetsDataFromLocal.Count; i++)
		{
			Debug.Log("assetsDataFromLocal[" + i + "][0] = "+assetsDataFromLocal[i][0]);
			ExtPathDict.Add(assetsDataFromLocal[i][0], true);
		}
	}

	private string getShikibetushiStringFromPath(string path){

		string[] tempStrArr = path.Split('/');
		int targetNum = tempStrArr.Length;
		int targetIndex = 0;
		
		if (targetNum <= 0) {
			return string.Empty;
		}
		
		// With three or more segments the second-to-last is kept, otherwise the first. Example:
		// "a/b/v12/" splits into a, b, v12 and an empty cell, giving "v12"; "a/b" gives "a".
		if (targetNum > 2) {
			targetIndex = targetNum - 2;
		}
		
		Debug.Log(tempStrArr[targetIndex]);
		return tempStrArr[targetIndex];
	}

	/// <summary>
	/// StartLoading states launch one download; Loading states wait for it; LoadingInfoData only
	/// keeps UpdateLoading idle.
	/// </summary>
	private enum LocalState
	{
		None,
		StartLoadingLostData,
		LoadingLostData,
		StartLoadingOldData,
		LoadingOldData,
		LoadingInfoData
	}

	/// <summary>
	/// Removes the temp tree and everything in it, if present.
	/// </summary>
	public void DeleteCacheDirectory(){


		Debug.Log("temporaryPath + tempPath = " + GetTempPath());
		
		if(Directory.Exists(GetTempPath()))
		{
			Debug.Log("temp delete!");
			Directory.Delete(GetTempPath(), true);
		}
	}
	
	public string GetTempPath(){
		return externalDataPath + tempPath;
	}

	//ダウンロード資源を、一時フォルダからユーザーディレクトリへ移動
	public void MoveExtData(){
		
		// Calls SetPath first so GetExtDataRootPath is valid even when Init has not run.
		SetPath();
		
		// Moves a data folder from Unity's temporary cache path into the persistent data root,
		// deleting any existing data root first; nothing happens when the source is absent.
		string source = Application.temporaryCachePath + "/data/";
		string dest = GetExtDataRootPath() + "/";
		
		Debug.Log("sourcePath = " + source);
		Debug.Log("destPath = " + dest);
		
		if(Directory.Exists(source))
		{
			if(Directory.Exists(dest))
			{
				Directory.Delete(dest, true);
			}
			Directory.Move(source, dest);
		}
	}




}
