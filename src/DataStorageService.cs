/*
 * Moves data between the app and a game server through Unity's WWW class. It fetches a download
 * URL and then the file, fetches upload parameters and posts the file as multipart form data, and
 * reports when an upload or download is complete. Each DataStorageService step is a coroutine: it
 * resets its own flags, waits on each request in one-second steps up to a 30-second limit, and
 * parses JSON replies with LitJson into the result classes below. Callers follow the outcome by
 * polling the public Error/Finished flag pairs, ErrorCode and ProcessingProgress, and through
 * message keys passed to two callbacks. TransUtil chooses the server host and whether Basic auth
 * is on, and WWWExt builds the requests and form parts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class DataStorageService
{
    /**
	 * N2S:
	 *	 <Uploadボタン押下>
	 *	 |API「/data/upload_params」^CheckUploadResult N2SUploadResult
	 *	 V
	 *	 |サーバーから取得したparamsを使い
	 *	 |データ転送			^CheckUploadResult
	 *
	 *	BGS:
	 *	 <Uploadボタン押下>
	 *	 |API「/data/upload_params」^CheckUploadResult BGSUploadResult
	 *	 V
	 *	 |サーバーから取得したparamsを使い
	 *	 |データ転送			^CheckUploadResult
	 */
	public bool CheckUploadResultError;
	public bool CheckUploadResultFinished;
	/// <summary>
	/// UploadDataBgs clears this pair at its start and raises both flags on every failure. On
	/// success it raises only Finished, so Finished true with Error false means the file transfer
	/// went through.
	/// </summary>
	public bool CheckUploadResultErrorBgs;
	public bool CheckUploadResultFinishedBgs;
	
	
	
	/**
	 * N2S:
	 * <Downloadボタン押下>
	 * |API「/data/url」^CheckDownloadUrlResult N2SUrlResult ^CheckDownloadUrlResultError ^CheckDownloadUrlResultFinished
	 * V
	 * N2SUrlResult.GetServerDataASync
	 * |ファイル転送		^DownloadData,^CheckDownloadDataResultError ^CheckDownloadDataResultFinished
	 * 
	 * BGS:
	 * <Downloadボタン押下		>
	 * |API「/data/url」    	^CheckDownloadUrlResultBgs BGSUrlResult ^CheckDownloadUrlResultErrorBgs ^CheckDownloadUrlResultFinishedBgs
	 * V
	 * BGSUrlResult.GetServerDataASync	
	 * |ファイル転送		^DownloadData,^CheckDownloadDataResultError ^CheckDownloadDataResultFinished
	 */
	public N2SUrlResult CheckDownloadUrlResult;
	public bool CheckDownloadUrlResultError;
	public bool CheckDownloadUrlResultFinished;
	/// <summary>
	/// Set by GetDownloadUrlBgs. The Finished flag goes true as soon as the JSON parses, before the
	/// server-code and suspension checks run, so anyone polling it must also read the Error flag.
	/// </summary>
	public BGSUrlResult CheckDownloadUrlResultBgs;
	public bool CheckDownloadUrlResultErrorBgs;
	public bool CheckDownloadUrlResultFinishedBgs;
	
	/// <summary>
	/// Filled by DownloadComleteBgs, which raises both flags together on each of its failure paths.
	/// </summary>
	public BGSDownloadCompleteResult CheckDownloadCompleteResultBgs;
	public bool CheckDownloadCompleteResultErrorBgs;
	public bool CheckDownloadCompleteResultFinishedBgs;
	
	/// <summary>
	/// Filled by UploadComleteBgs. Finished goes true once the reply parses, which is before the
	/// server-code check, and Error joins it on each failure.
	/// </summary>
	public BGSUploadCompleteResult CheckUploadCompleteResultBgs;
	public bool CheckUploadCompleteResultErrorBgs;
	public bool CheckUploadCompleteResultFinishedBgs;
	
	/// <summary>
	/// Reset to 0 when each coroutine here starts, then set to a distinct value at each failure
	/// point, for example 40000 for a URL-request timeout and 40102 for a file-transfer timeout.
	/// GetDownloadUrlBgs can also copy in the code from the download step.
	/// </summary>
	public int ErrorCode;
	/// <summary>
	/// Holds the reply's code field only when AppHelper.IsServerCodeError rejects that code;
	/// otherwise it stays at the 0 set at the start.
	/// </summary>
	public int ServerErrorCode;
    /// <summary>
    /// Moves forward by fixed steps while a coroutine waits and is jumped to set points between
    /// steps, for example 0.5 after the URL request or 0.7 before the file upload.
    /// </summary>
    public float ProcessingProgress;

    /// <summary>
    /// Splits the first nine characters of id into groups of three. For example, id "123456789"
    /// turns {id1}, {id2} and {id3} into "123", "456" and "789". An id shorter than nine characters
    /// makes Substring throw.
    /// </summary>
    public static string ReplaceIdStr( string str, string id )
    {
        str = str.Replace("{id1}", id.Substring(0, 3));
		str = str.Replace("{id2}", id.Substring(3, 3));
		str = str.Replace("{id3}", id.Substring(6, 3));
		return str;
    }
	
	/// <summary>
	/// Same scheme in groups of four, so pass needs at least 12 characters. For example,
	/// "abcdefghijkl" fills {pass1}..{pass3} with "abcd", "efgh" and "ijkl".
	/// </summary>
	public static string ReplacePasswordStr( string str, string pass )
    {
		str = str.Replace("{pass1}", pass.Substring(0, 4));
		str = str.Replace("{pass2}", pass.Substring(4, 4));
		str = str.Replace("{pass3}", pass.Substring(8, 4));
		return str;
    }

	/// <summary>
	/// Asks the API for a download URL, rejects server-code errors and suspended accounts, then
	/// runs the BGSUrlResult download on forCoRoutine and waits for it. The outcome is passed on as
	/// a message key through resultCallback.
	/// </summary>
	public IEnumerator GetDownloadUrlBgs(MonoBehaviour forCoRoutine, string bgs_token, string password, string inputId, Action<string> messageCallback, Action<string> resultCallback)
	{   
       Debug.Log("DataStorageService_GetDownloadUrlBgs bgs_token = "+bgs_token+", inputId = "+inputId);
       ErrorCode = 0;
       ServerErrorCode = 0;
       ProcessingProgress = 0;

       CheckDownloadUrlResultBgs = null;
       CheckDownloadUrlResultErrorBgs = false;
	   CheckDownloadUrlResultFinishedBgs = false;

       messageCallback("gamen09_103");
       
       WWWForm formData = new WWWForm();
		formData.AddBasicAuth("BASIC_AUTH_USER", "BASIC_AUTH_PASSWORD");
		formData.AddField("bgs_token", bgs_token);

		// input_id and password are sent only when a password is given. With an empty password the
		// request carries bgs_token alone.
		if (password != string.Empty)
		{
			formData.AddField("input_id", inputId);
			formData.AddField("password", password);
		}
		
		string url = string.Format("https://{0}/{1}", TransUtil.SERVER_API_ADDRESS, "api/data/url");

       // CreateApiRequest adds the Authorization header itself when TransUtil.BASIC_AUTH is on.
       WWW w3 = WWWExt.CreateApiRequest(url, formData);
       DateTime forTimeout = DateTime.Now;
       // Lets one frame pass before the first isDone check.
       yield return null;
       
       // Checks once a second and adds 0.01 progress each time, so by the 30-second cutoff
       // progress has only reached about 0.3.
       while (!w3.isDone) {
			TimeSpan sa = DateTime.Now - forTimeout;
			if (sa.TotalSeconds > 30)
			{
				w3.Dispose();
				
				CheckDownloadUrlResultErrorBgs = true;
				CheckDownloadUrlResultFinishedBgs = true;
				
				ErrorCode =40000;Debug.Log("DataStorageService_GetDownloadUrlBgs ErrorCode = "+ErrorCode);
				resultCallback("gamen09_000");
				ProcessingProgress = 1;
				yield break;
			}
           ProcessingProgress += 0.01f;
           yield return new WaitForSeconds(1);
       }
       ProcessingProgress = 0.5f;

       if (w3.error != null)
       {
           Debug.Log("DataStorageService_GetDownloadUrlBgs w3.error = " + w3.error);
           
           CheckDownloadUrlResultErrorBgs = true;
			CheckDownloadUrlResultFinishedBgs = true;
			
           ErrorCode = 40001;Debug.Log("DataStorageService_GetDownloadUrlBgs ErrorCode = "+ErrorCode);
           resultCallback("gamen09_000");
           ProcessingProgress = 1;
           yield break;
       }

       string res = w3.text;
       try
       {
			Debug.Log("DataStorageService_GetDownloadUrlBgs w3.text = " + w3.text);
         	// LitJson fills BGSUrlResult's public fields by name. Malformed text lands in the
         	// catch below as ErrorCode 40002.
         	CheckDownloadUrlResultBgs = JsonMapper.ToObject<BGSUrlResult>(res);
           	CheckDownloadUrlResultFinishedBgs = true;
       }
       catch (Exception exp)
       {
			Debug.Log("DataStorageService_GetDownloadUrlBgs exp.Message = " + exp.Message);
           CheckDownloadUrlResultErrorBgs = true;
			CheckDownloadUrlResultFinishedBgs = true;
			
			ErrorCode = 40002;Debug.Log("DataStorageService_GetDownloadUrlBgs ErrorCode = "+ErrorCode);
           	resultCallback("gamen09_000");
           	ProcessingProgress = 1;
       		yield break;
       }
       
       
       //#######
       //レスポンスコードチェック
       
       if (AppHelper.IsServerCodeError(CheckDownloadUrlResultBgs.code) ) {
			// The reply's own code is kept in ServerErrorCode so callers can tell it apart from
			// the local ErrorCode 40007.
			CheckDownloadUrlResultErrorBgs = true;
			CheckDownloadUrlResultFinishedBgs = true;
			
			ErrorCode = 40007;
			ServerErrorCode = CheckDownloadUrlResultBgs.code;
			resultCallback("gamen09_000");
			
			yield break;
       }
        
       //#######
       //一時停止チェック
       
       if ( CheckDownloadUrlResultBgs.entities.suspended_code == 1 ) {
       	//一時停止
		    CheckDownloadUrlResultErrorBgs = true;
			// suspended_code values 1 to 4 each end the flow with their own ErrorCode, 40003 to
			// 40006. Values 1 to 3 report key gamen09_309 and 4 reports gamen09_310; any other
			// value, 0 included, goes on to the file download.
			CheckDownloadUrlResultFinishedBgs = true;
			
			ErrorCode = 40003;Debug.Log("DataStorageService_GetDownloadUrlBgs ErrorCode = "+ErrorCode);
			resultCallback("gamen09_309");
			yield break;
       }
       else if ( CheckDownloadUrlResultBgs.entities.suspended_code == 2 ) {
       	//一時停止
		    CheckDownloadUrlResultErrorBgs = true;
			CheckDownloadUrlResultFinishedBgs = true;
			
			ErrorCode = 40004;Debug.Log("DataStorageService_GetDownloadUrlBgs ErrorCode = "+ErrorCode);
			resultCallback("gamen09_309");
			yield break;
       }
       else if ( CheckDownloadUrlResultBgs.entities.suspended_code == 3 ) {
       	//一時停止
		    CheckDownloadUrlResultErrorBgs = true;
			CheckDownloadUrlResultFinishedBgs = true;
			
			ErrorCode = 40005;Debug.Log("DataStorageService_GetDownloadUrlBgs ErrorCode = "+ErrorCode);
			resultCallback("gamen09_309");
			yield break;
       }
       else if ( CheckDownloadUrlResultBgs.entities.suspended_code == 4 ) {
       	//一時停止
		    CheckDownloadUrlResultErrorBgs = true;
			CheckDownloadUrlResultFinishedBgs = true;
			
			ErrorCode = 40006;Debug.Log("DataStorageService_GetDownloadUrlBgs ErrorCode = "+ErrorCode);
			resultCallback("gamen09_310");
			yield break;
       }
       
       string resultMessage = null;
       // This class is not a MonoBehaviour, so the inner download must run on the caller's
       // MonoBehaviour. It runs alongside this coroutine, which then polls its Finished flag.
       forCoRoutine.StartCoroutine(CheckDownloadUrlResultBgs.GetServerDataASyncBgs(
			messageCallback,
            (mes) => { 
            	// The inner coroutine sets its ErrorCode (0, 40400 or 40401) before it calls back,
            	// so the value copied here matches the message.
            	ErrorCode = CheckDownloadUrlResultBgs.ErrorCode;
            	resultMessage = mes;
            }
        ));
       
       // Checks every half second, adding 0.01 progress per check.
       while (!CheckDownloadUrlResultBgs.CheckDownloadDataResultFinished) {
           ProcessingProgress += 0.01f;
           yield return new WaitForSeconds(0.5f);
       }
       ProcessingProgress = 1;
		// On success the inner coroutine calls back 0.5 seconds after raising Finished, so
		// resultMessage can still be null right after the loop; this wait gives that callback time
		// to run.
		yield return new WaitForSeconds(0.5f);

       if (resultMessage != null && !string.IsNullOrEmpty(resultMessage))
       {
           // Only a non-empty message from the download step is passed on to the caller.
           resultCallback(resultMessage);
       }
		yield break;
	}
	
	/// <summary>
	/// Two-step upload. It first asks the API for upload_params, then posts data as multipart form
	/// data to the URL and fields in that reply. Success ends with key gamen09_012.
	/// </summary>
	public IEnumerator UploadDataBgs(string bgs_token, Byte[] data, Action<string> messageCallback, Action<string> resultCallback)
    {
   		Debug.Log("DataStorageService_UploadData bgs_token = "+bgs_token);
   		ErrorCode = 0;
   		ServerErrorCode = 0;
    	DateTime forTimeout = DateTime.Now;
    	CheckUploadResultErrorBgs = false;
		CheckUploadResultFinishedBgs = false;
		ProcessingProgress = 0;
		messageCallback("gamen09_101");
       
   		WWWForm formDataInfo = new WWWForm();
		formDataInfo.AddBasicAuth("BASIC_AUTH_USER", "BASIC_AUTH_PASSWORD");
		formDataInfo.AddField("bgs_token", bgs_token);
		
		string url = string.Format("https://{0}/{1}", TransUtil.SERVER_API_ADDRESS, "api/data/upload_params");

        WWW w3Info = WWWExt.CreateApiRequest(url, formDataInfo);
        
       	ProcessingProgress = 0.1f;
		yield return null;
		
       	// Progress starts at 0.1 and gains 0.013333334 per second, so 30 seconds of waiting brings
       	// it to about 0.5.
       	while (!w3Info.isDone)
       	{
       		Debug.Log("140312_pastTime = "+(DateTime.Now - forTimeout).TotalSeconds);
			if ((DateTime.Now - forTimeout).TotalSeconds > 30)
			{
				w3Info.Dispose();
				CheckUploadResultErrorBgs = true;
				CheckUploadResultFinishedBgs = true;
				ProcessingProgress = 1;
				ErrorCode = 40100;Debug.Log("DataStorageService_UploadDataBgs ErrorCode = "+ErrorCode);
				resultCallback("gamen09_000");
				yield break;
			}
			ProcessingProgress += 0.013333334f;
			yield return new WaitForSeconds(1);
       	}

        if (w3Info.error != null)
        {
			Debug.Log("DataStorageService_UploadDataBgs w3Info.error = " + w3Info.error);
			CheckUploadResultErrorBgs = true;
			CheckUploadResultFinishedBgs = true;
			ProcessingProgress = 1;
			ErrorCode = 40101;Debug.Log("DataStorageService_UploadDataBgs ErrorCode = "+ErrorCode);
			resultCallback("gamen09_000");
			yield break;
        }
        
		// Reaching this line means the parameter request finished without a transport error.
		messageCallback("gamen09_104");
		BGSUploadResult up = null;
		try
		{
			Debug.Log("DataStorageService_UploadDataBgs w3Info.text = " + w3Info.text);
			up = JsonMapper.ToObject<BGSUploadResult>(w3Info.text);
		}
		catch (Exception exp)
		{
			Debug.Log("DataStorageService_UploadDataBgs exp.Message = " + exp.Message);
			w3Info.Dispose();
			CheckUploadResultErrorBgs = true;
			CheckUploadResultFinishedBgs = true;
			ProcessingProgress = 1;
			ErrorCode = 40104;Debug.Log("DataStorageService_UploadDataBgs ErrorCode = "+ErrorCode);
			resultCallback("gamen09_000");
			yield break;
		}
		
		//#######
       	//レスポンスコードチェック
       
      	if (AppHelper.IsServerCodeError(up.code)) {
			CheckUploadResultErrorBgs = true;
			CheckUploadResultFinishedBgs = true;
			
			ErrorCode = 40105;
			ServerErrorCode = up.code;
			resultCallback("gamen09_000");
			yield break;
       	}
       
        Debug.Log("140310_d");
        
        // The upload form carries each parameter field as a binary part, followed by the file part
        // named "file". It is sent with a plain WWW rather than CreateApiRequest, so no Basic auth
        // header is added.
        WWWForm formData = new WWWForm();
		formData.SetMultiPart();
		formData.AddHashtableEntryAsBinary(up.entities.fields.CreateHeader());
		formData.AddBinaryData("file", data);
		// The timer is restarted so the file transfer gets its own 30 seconds, separate from the
		// parameter request.
		forTimeout = DateTime.Now;
		WWW w3 = new WWW(up.entities.url, formData);

		ProcessingProgress = 0.7f;
		yield return null;
		while (!w3.isDone)
		{
			if ((DateTime.Now - forTimeout).TotalSeconds > 30)
			{
				w3.Dispose();
				CheckUploadResultErrorBgs = true;
				CheckUploadResultFinishedBgs = true;
				ProcessingProgress = 1;
				ErrorCode = 40102;Debug.Log("DataStorageService_UploadDataBgs ErrorCode = "+ErrorCode);
				resultCallback("gamen09_000");
				yield break;
			}
			ProcessingProgress += 0.01f;
			yield return new WaitForSeconds(1);
		}

        if (w3.error != null)
        {
			Debug.Log("DataStorageService_UploadDataBgs w3.error = " + w3.error);
			CheckUploadResultErrorBgs = true;
			CheckUploadResultFinishedBgs = true;
			ProcessingProgress = 1;
			ErrorCode = 40103;Debug.Log("DataStorageService_UploadDataBgs ErrorCode = "+ErrorCode);
			resultCallback("gamen09_000");
			yield break;
        }

        Debug.Log("140310_f");
		
		// Only Finished is raised; Error keeps the false set at the start, which marks success.
		CheckUploadResultFinishedBgs = true;
		
		ProcessingProgress = 1;
		yield return new WaitForSeconds(0.5f);
		resultCallback("gamen09_012");
	}
	
	/// <summary>
	/// Tells the API an upload is done. On success it hands back the gamen09_303 message from dmdl
	/// with the stored user id and the returned password filled in.
	/// </summary>
	public IEnumerator UploadComleteBgs(DialogMsgDataList dmdl, string bgs_token, Action<string> messageCallback, Action<string> resultCallback)
    {
   		Debug.Log("DataStorageService_UploadComleteBgs bgs_token = "+bgs_token);
   		ErrorCode = 0;
   		ServerErrorCode = 0;
    	DateTime forTimeout = DateTime.Now;
    	CheckUploadCompleteResultErrorBgs = false;
		CheckUploadCompleteResultFinishedBgs = false;
		ProcessingProgress = 0;
		messageCallback("gamen09_101");
       
   		WWWForm formDataInfo = new WWWForm();
		formDataInfo.AddBasicAuth("BASIC_AUTH_USER", "BASIC_AUTH_PASSWORD");
		formDataInfo.AddField("bgs_token", bgs_token);
		
		string url = string.Format("https://{0}/{1}", TransUtil.SERVER_API_ADDRESS, "api/data/upload_complete");

        WWW w3Info = WWWExt.CreateApiRequest(url, formDataInfo);
        
       	ProcessingProgress = 0.1f;
		yield return null;
		
		while (!w3Info.isDone)
		{
			if ((DateTime.Now - forTimeout).TotalSeconds > 30)
			{
				w3Info.Dispose();
				CheckUploadCompleteResultErrorBgs = true;
				CheckUploadCompleteResultFinishedBgs = true;
				ProcessingProgress = 1;
				ErrorCode = 40200;Debug.Log("DataStorageService_UploadComleteBgs ErrorCode = "+ErrorCode);
				// This method passes resolved text through dmdl.getData(...).Msg in these
				// branches, unlike the bare keys used by the other coroutines.
				resultCallback(dmdl.getData("gamen09_000").Msg);
				yield break;
			}
			ProcessingProgress += 0.013333334f;
			yield return new WaitForSeconds(1);
		}

        if (w3Info.error != null)
        {
			Debug.Log("DataStorageService_UploadComleteBgs w3Info.error = " + w3Info.error);
			CheckUploadCompleteResultErrorBgs = true;
			CheckUploadCompleteResultFinishedBgs = true;
			ProcessingProgress = 1;
			ErrorCode = 40201;Debug.Log("DataStorageService_UploadComleteBgs ErrorCode = "+ErrorCode);
			resultCallback(dmdl.getData("gamen09_000").Msg);
			yield break;
        }
		
        messageCallback("gamen09_104");
		try
		{
			Debug.Log("DataStorageService_UploadComleteBgs w3Info.text.Length = " + w3Info.text.Length);
			CheckUploadCompleteResultBgs = JsonMapper.ToObject<BGSUploadCompleteResult>(w3Info.text);
			CheckUploadCompleteResultFinishedBgs = true;
		}
		catch (Exception exp)
		{
			Debug.Log("DataStorageService_UploadComleteBgs exp.Message = " + exp.Message);
			w3Info.Dispose();
			CheckUploadCompleteResultErrorBgs = true;
			CheckUploadCompleteResultFinishedBgs = true;
			ProcessingProgress = 1;
			ErrorCode = 40204;Debug.Log("DataStorageService_UploadComleteBgs ErrorCode = "+ErrorCode+", ServerErrorCode = "+ServerErrorCode);
			resultCallback(dmdl.getData("gamen09_000").Msg);
			yield break;
		}

		//#######
		//レスポンスコードチェック
		
		if( AppHelper.IsServerCodeError(CheckUploadCompleteResultBgs.code) )
		{
			CheckUploadCompleteResultErrorBgs = true;
			CheckUploadCompleteResultFinishedBgs = true;
			
			ErrorCode = 40205;
			ServerErrorCode = CheckUploadCompleteResultBgs.code;
			resultCallback("gamen09_000");
			
			yield break;
		}
		
       	// ReadUserId must give at least 9 characters and the reply's password at least 12, or the
       	// Substring calls in the Replace helpers throw here, outside any try.
       	string idPassMsg = dmdl.getData("gamen09_303").Msg;
        idPassMsg = ReplaceIdStr(idPassMsg, CreateUserService.ReadUserId());
        idPassMsg = ReplacePasswordStr(idPassMsg, CheckUploadCompleteResultBgs.entities.password);
		resultCallback(idPassMsg);
	}
	
	/// <summary>
	/// Tells the API a download is done for input_id. It runs the same wait, parse and code checks
	/// as the other API calls and reports gamen09_020 on success.
	/// </summary>
	public IEnumerator DownloadComleteBgs(string bgs_token, string input_id, Action<string> messageCallback, Action<string> resultCallback)
    {
   		Debug.Log("DataStorageService_DownloadComleteBgs bgs_token = "+bgs_token);
   		ErrorCode = 0;
   		ServerErrorCode = 0;
    	DateTime forTimeout = DateTime.Now;
    	CheckDownloadCompleteResultErrorBgs = false;
		CheckDownloadCompleteResultFinishedBgs = false;
		ProcessingProgress = 0;
		messageCallback("gamen09_101");
       
   		WWWForm formDataInfo = new WWWForm();
		formDataInfo.AddBasicAuth("BASIC_AUTH_USER", "BASIC_AUTH_PASSWORD");
		formDataInfo.AddField("bgs_token", bgs_token);
		formDataInfo.AddField("input_id", input_id);
		
		string url = string.Format("https://{0}/{1}", TransUtil.SERVER_API_ADDRESS, "api/data/download_complete");

        WWW w3Info = WWWExt.CreateApiRequest(url, formDataInfo);
        
       	ProcessingProgress = 0.1f;
		yield return null;
		Debug.Log("140311_DownloadComleteBgs_2");
		
		while (!w3Info.isDone)
		{
			if ((DateTime.Now - forTimeout).TotalSeconds > 30)
			{
				w3Info.Dispose();
				CheckDownloadCompleteResultErrorBgs = true;
				CheckDownloadCompleteResultFinishedBgs = true;
				ProcessingProgress = 1;
				ErrorCode = 40300;Debug.Log("DataStorageService_DownloadComleteBgs ErrorCode = "+ErrorCode);
				resultCallback("gamen09_000");
				yield break;
			}
			ProcessingProgress += 0.013333334f;
			yield return new WaitForSeconds(1);
		}

        if (w3Info.error != null)
        {
			Debug.Log("DataStorageService_DownloadComleteBgs w3Info.error = " + w3Info.error);
			CheckDownloadCompleteResultErrorBgs = true;
			CheckDownloadCompleteResultFinishedBgs = true;
			ProcessingProgress = 1;
			ErrorCode = 40301;Debug.Log("DataStorageService_DownloadComleteBgs ErrorCode = "+ErrorCode);
			resultCallback("gamen09_000");
			yield break;
        }
		
        messageCallback("gamen09_104");
		try
		{
			Debug.Log("DataStorageService_DownloadComleteBgs w3Info.text = " + w3Info.text);
			CheckDownloadCompleteResultBgs = JsonMapper.ToObject<BGSDownloadCompleteResult>(w3Info.text);
		}
		catch (Exception exp)
		{
			Debug.Log("DataStorageService_DownloadComleteBgs exp.Message = " + exp.Message);
			w3Info.Dispose();
			CheckDownloadCompleteResultErrorBgs = true;
			CheckDownloadCompleteResultFinishedBgs = true;
			ProcessingProgress = 1;
			ErrorCode = 40304;Debug.Log("DataStorageService_DownloadComleteBgs ErrorCode = "+ErrorCode+", ServerErrorCode = "+ServerErrorCode);
			resultCallback("gamen09_000");
			yield break;
		}

		//#######
		//レスポンスコードチェック
		
		if( AppHelper.IsServerCodeError(CheckDownloadCompleteResultBgs.code) )
		{
			CheckDownloadCompleteResultErrorBgs = true;
			CheckDownloadCompleteResultFinishedBgs = true;
			
			ErrorCode = 40305;
			ServerErrorCode = CheckDownloadCompleteResultBgs.code;
			resultCallback("gamen09_000");
			
			yield break;
		}
		resultCallback("gamen09_020");
	}
}

/**
 * BGSデータのダウンロード完了
 */
public class BGSDownloadCompleteResult
{
	/// <summary>
	/// LitJson fills these by name from the download_complete reply. code is the value checked with
	/// AppHelper.IsServerCodeError.
	/// </summary>
	public string status;
	public BGSDownloadCompleteEntity entities;
	public int code;
	public string message;
}

public class BGSDownloadCompleteEntity
{
	public bool suspended;
}

/**
 * BGSデータのアップロード完了
 */
public class BGSUploadCompleteResult
{
	public string status;
	public BGSUploadCompleteClasEntity entities;
	public int code;
	public string message;
}

public class BGSUploadCompleteClasEntity
{
	/// <summary>
	/// Cut into three groups of four by ReplacePasswordStr, so it must have at least 12 characters.
	/// </summary>
	public string password;
}

/**
 * N2Sのアップロードパラメータ取得結果
 */
public class N2SUploadResult
{
	public string status;
	public UploadClassEntiry entities;
}

public class UploadClassEntiry
{
	/// <summary>
	/// The destination for a multipart upload, paired with the form fields to send with it.
	/// </summary>
	public string url;
	public UploadClassField fields;
}

public class UploadClassField
{
	public string AWSAccessKeyId;
	public string key;
	public string policy;
	public string signature;
	public string acl;

	/// <summary>
	/// Packs the five fields under their own names for AddHashtableEntryAsBinary. A null field is
	/// stored as a null value, and AddHashtableEntryAsBinary then throws when it encodes it.
	/// </summary>
	public Hashtable CreateHeader()
	{
		Hashtable header = new Hashtable();

		header.Add("AWSAccessKeyId", this.AWSAccessKeyId);
		header.Add("key", this.key);
		header.Add("policy", this.policy);
		header.Add("signature", this.signature);
		header.Add("acl", this.acl);

		return header;
	}
}

/**
 * バックスタイルのアップロードパラメータ取得結果
 */
public class BGSUploadResult
{
	public string status;
	public BgsUploadClassEntiry entities;
	public int code;
	public string message;
}

public class BgsUploadClassEntiry
{
	public string url;
	public BgsUploadClassField fields;
}

public class BgsUploadClassField
{
	public string AWSAccessKeyId;
	public string key;
	public string policy;
	public string signature;
	public string acl;

	/// <summary>
	/// Same packing as UploadClassField.CreateHeader. UploadDataBgs adds these parts to the form
	/// before the file part.
	/// </summary>
	public Hashtable CreateHeader()
	{
		Hashtable header = new Hashtable();

		header.Add("AWSAccessKeyId", this.AWSAccessKeyId);
		header.Add("key", this.key);
		header.Add("policy", this.policy);
		header.Add("signature", this.signature);
		header.Add("acl", this.acl);

		return header;
	}
}

/**
 * N2Sのダウンロードパラメータ取得結果
 */
public class N2SUrlResult
{
	/// <summary>
	/// status and entities come from the JSON reply. The Check fields and ErrorCode below are
	/// runtime state set by GetServerDataASync.
	/// </summary>
	public string status;
	public N2SUrlEntity entities;
	
	public Byte[] CheckDownloadData;
	public bool CheckDownloadDataResultError;
	public bool CheckDownloadDataResultFinished;
	
	public int ErrorCode;

	/// <summary>
	/// Downloads entities.url with a GET request. On success it stores the bytes in
	/// CheckDownloadData, raises Finished and reports gamen09_020 after 0.5 seconds; a timeout
	/// gives ErrorCode 20000 and a transport error gives 20010.
	/// </summary>
	public IEnumerator GetServerDataASync(Action<string> messageCallback, Action<string> resultCallback)
	{
		Debug.Log("DataStorageService_GetServerDataASync(N2SUrlResult)");
		
		ErrorCode = 0;
		
		CheckDownloadData = null;
		CheckDownloadDataResultError = false;
		CheckDownloadDataResultFinished = false;
		
		DateTime forTimeout = DateTime.Now;
		Debug.Log(string.Format("download url : {0}", entities.url));
		
       	messageCallback("gamen09_103");
		WWW w3 = new WWW(entities.url);
		
		yield return null;
		
		// Unlike the DataStorageService loops, this loop does not touch any progress value.
		while (!w3.isDone)
		{
			if ((DateTime.Now - forTimeout).TotalSeconds > 30)
			{
				w3.Dispose();
				
				CheckDownloadDataResultError = true;
				CheckDownloadDataResultFinished = true;
				
				ErrorCode = 20000;
				resultCallback("gamen09_000");
				Debug.Log("DataStorageService_GetServerDataASync(N2SUrlResult) ErrorCode = "+ErrorCode);
				yield break;
			}
			yield return new WaitForSeconds(1);
		}

        if (w3.error != null)
        {
			Debug.Log("DataStorageService_GetServerDataASync(N2SUrlResult) w3.error = " + w3.error);
       		CheckDownloadDataResultError = true;
       		CheckDownloadDataResultFinished = true;
       		
       		ErrorCode = 20010;
       		resultCallback("gamen09_000");
        	Debug.Log("DataStorageService_GetServerDataASync(N2SUrlResult) ErrorCode = "+ErrorCode);
        	yield break;
        }
		
		// Error stays false on this path, so callers can tell success from failure once Finished
		// is true.
		CheckDownloadData = w3.bytes;
		CheckDownloadDataResultFinished = true;
		yield return new WaitForSeconds(0.5f);
		resultCallback("gamen09_020");
    }
}

public class N2SUrlEntity
{
	public string url;
}

/**
 * BackStyleサーバーより取得するダウンロードパラメータ
 */
public class BGSUrlResult
{
	public string status;
	public BGSUrlEntity entities;
	
	/// <summary>
	/// Runtime state written by GetServerDataASyncBgs and polled by GetDownloadUrlBgs, not values
	/// read from the JSON.
	/// </summary>
	public Byte[] CheckDownloadData;
	public bool CheckDownloadDataResultError;
	public bool CheckDownloadDataResultFinished;
	
	public int code;
	public string message;
	
	public int ErrorCode;

	/// <summary>
	/// Same download flow as N2SUrlResult.GetServerDataASync, but with ErrorCode 40400 for a
	/// timeout and 40401 for a transport error.
	/// </summary>
	public IEnumerator GetServerDataASyncBgs(Action<string> messageCallback, Action<string> resultCallback)
	{
		Debug.Log("DataStorageService_GetServerDataASync(BGSUrlResult)");
		
		ErrorCode = 0;
		
		CheckDownloadData = null;
		CheckDownloadDataResultError = false;
		CheckDownloadDataResultFinished = false;
		
		DateTime forTimeout = DateTime.Now;
		Debug.Log(string.Format("140311_1658_download url : {0}", entities.url));
		
       	messageCallback("gamen09_103");
		WWW w3 = new WWW(entities.url);
		
		yield return null;
		
		while (!w3.isDone)
		{
			if ((DateTime.Now - forTimeout).TotalSeconds > 30)
			{
				w3.Dispose();
				
				CheckDownloadDataResultError = true;
				CheckDownloadDataResultFinished = true;
				
				ErrorCode = 40400;resultCallback("gamen09_000");
				Debug.Log("DataStorageService_GetServerDataASync(BGSUrlResult) ErrorCode = "+ErrorCode);
				yield break;
			}
			yield return new WaitForSeconds(1);
		}

        if (w3.error != null)
        {
			Debug.Log("DataStorageService_GetServerDataASync(BGSUrlResult) w3.error = " + w3.error);
       		CheckDownloadDataResultError = true;
       		CheckDownloadDataResultFinished = true;
       		
       		ErrorCode = 40401;
       		resultCallback("gamen09_000");
        	Debug.Log("DataStorageService_GetServerDataASync(BGSUrlResult) ErrorCode = "+ErrorCode);
        	yield break;
        }
		
		CheckDownloadData = w3.bytes;
		CheckDownloadDataResultFinished = true;
		yield return new WaitForSeconds(0.5f);
		resultCallback("gamen09_020");
	}
}

public class BGSUrlEntity
{
	public string url;
	/// <summary>
	/// Read by GetDownloadUrlBgs, where values 1 to 4 stop the download.
	/// </summary>
	public int suspended_code;
}

/**
 * ネームコサーバーとトランザクションするユーティリティクラス
 */
public class TransUtil
{
	public static string SERVER_API_ADDRESS;
	public static string BGS_SERVER_API_ADDRESS;

	/// <summary>
	/// When true, CreateApiRequest and AddBasicAuth attach an Authorization header.
	/// </summary>
	public static bool BASIC_AUTH;

	/// <summary>
	/// Runs once before TransUtil is first used and sets the host and BASIC_AUTH from
	/// DebugFlgChecker.IsDebugMode.
	/// </summary>
	static TransUtil()
	{
		if (DebugFlgChecker.IsDebugMode)
		{
			SERVER_API_ADDRESS = "staging.game-server.example";
			BASIC_AUTH = true;
		}
		else
		{
			SERVER_API_ADDRESS = "game-server.example";
			BASIC_AUTH = false;
		}
	}
	
	public static string GameId
    {
        get
        {
            return "501";
        }
    }
	
	/// <summary>
	/// Reads the whole file and hashes its bytes with the salt appended. Any exception, such as a
	/// missing file, is logged and gives an empty string.
	/// </summary>
	public static string GetMd5(string path, string salt)
    {
    	try
    	{
    		System.IO.FileInfo fileInfo = new System.IO.FileInfo(path);
	    	long fileLength = fileInfo.Length;
	    	Byte[] fileByte = new Byte[fileLength];
	    	using (System.IO.FileStream stream = fileInfo.OpenRead())
	    	{
				stream.Read(fileByte, 0, (int)fileLength);
	    	}
	    	return GetMd5(fileByte, salt);
    	}
    	catch (Exception e)
    	{
    		Debug.Log(e.Message);
    		return String.Empty;
    	}
    }
	
	/// <summary>
	/// Returns the 16-byte MD5 as 32 lowercase hex characters.
	/// </summary>
	public static string GetMd5(Byte[] data)
    {
        System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
        byte[] hash = md5.ComputeHash(data);

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            // "x2" writes each byte as two lowercase hex digits with a leading zero, for example
            // 10 becomes "0a".
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }
	
	/// <summary>
	/// The salt's UTF-8 bytes are appended after the data before hashing. For example, data
	/// {0x01,0x02} with salt "ab" hashes the four bytes {0x01,0x02,0x61,0x62}.
	/// </summary>
	public static string GetMd5(Byte[] data, string salt)
    {
    	byte[] saltByte = System.Text.Encoding.UTF8.GetBytes(salt);
    	byte[] joinData = new byte[data.Length + saltByte.Length];
    	Array.Copy(data, joinData, data.Length);
    	Array.Copy(saltByte, 0, joinData, data.Length, saltByte.Length);
    	return GetMd5(joinData);
    }
}

public static class WWWExt
{
    /// <summary>
    /// 
    /// WWW.headers ベーシック認証用の文字列を返します。
    /// 
    /// |login   ログイン名
    /// |password パスワード
    /// 
    /// |戻り値
    /// [0]... Keyの名前="Authorization"
    /// [1]... Value="Basic xxx"
    /// 
    /// </summary>
    /// 
    /// <param name='login'>
    /// ログイン名
    /// </param>
    /// <param name='password'>
    /// パスワード
    /// </param>
    public static string[] CreateBasicAuthStrings(string login, string password)
    {
        // Encodes "login:password" as ASCII and then Base64, for example "a" and "b" give "a:b",
        // which becomes "YTpi".
        var auth = Convert.ToBase64String(
                    System.Text.Encoding.ASCII.GetBytes(login + ":" + password));
        return new string[]{ "Authorization", "Basic " + auth };
    }


    /// <summary>
    /// 
    /// ベーシック認証を追加する
    /// 
    /// |form WWWForm
    /// |user ユーザ名
    /// |pass パスワード
    /// 
    /// </summary>
    public static void AddBasicAuth(this UnityEngine.WWWForm form, string user, string pass)
    {
		// With BASIC_AUTH off the form is left unchanged.
		if (TransUtil.BASIC_AUTH)
		{
	        string[] auths = CreateBasicAuthStrings(user, pass);
	        form.headers.Add(auths[0], auths[1]);
		}
    }

    /// <summary>
    /// 
    /// フォームを送信する。WWWForm.headers は毎回新しいコピーを返すので、
    /// ベーシック認証のヘッダはここで送信するヘッダに加える
    /// 
    /// </summary>
    public static WWW CreateApiRequest(string url, UnityEngine.WWWForm form)
    {
		var headers = form.headers;
		if (TransUtil.BASIC_AUTH)
		{
			string[] auths = CreateBasicAuthStrings("BASIC_AUTH_USER", "BASIC_AUTH_PASSWORD");
			// The indexer sets or replaces the Authorization entry, so an existing entry in the
			// copied headers does not cause a duplicate-key exception.
			headers[auths[0]] = auths[1];
		}
		return new WWW(url, form.data, headers);
    }

    /// <summary>
    /// 
    /// 
    /// WWWForm.headers["Content-Type"]を multipart/form-data にします。
    /// 
    /// |form 設定したいWWWForm
    /// 
    /// </summary>
    public static void SetMultiPart(this UnityEngine.WWWForm form)
    {
        // Writes the value through the form's headers property.
        form.headers["Content-Type"] = "multipart/form-data";
    }

    /// <summary>
    /// 
    /// AddBinaryData, AddFieldの引数に適した形に、Hashtable内のペアを変換して登録
    /// イメージアップロード時などに必要
    /// 
    /// |form WWWForm
    /// |entries キーと値が一行で記述されている
    /// 
    /// </summary>
    public static void AddHashtableEntryAsBinary(this UnityEngine.WWWForm form, System.Collections.Hashtable entries)
    {
        // Each key must be a string, or the foreach cast throws. Hashtable does not keep insertion
        // order, so the parts can be added in any order.
        foreach(string key in entries.Keys)
        {
            // A value that is not a string becomes null through "as" and makes GetBytes throw.
            form.AddBinaryData(key, System.Text.Encoding.UTF8.GetBytes(entries[key] as string)); 
        }
    }

    /// <summary>
    /// 
    /// 文字列をUTF8のバイト列に変換
    /// 
    /// |s 対象の文字列
    /// 
    /// </summary>
    public static byte[] GetUTF8Bytes(this string s)
    {
        // Encodes the string as UTF-8 without a byte-order mark.
        return System.Text.Encoding.UTF8.GetBytes(s);
    }

    /// <summary>
    /// 
    /// バイト列からUTF8の文字列に変換
    /// 
    /// |bs 対象のバイト列
    /// 
    /// </summary>
    public static string DecodeAsUTF8(this byte[] bs)
    {
        // Decodes the bytes as UTF-8; invalid sequences become replacement characters.
        return System.Text.Encoding.UTF8.GetString(bs);
    }
}
