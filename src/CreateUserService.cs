/*
 * Creates a user account on the server and keeps the returned credentials in PlayerPrefs.
 * StartCreateUserBgs runs CreateUserBgs as a coroutine on a MonoBehaviour that the caller
 * supplies. The coroutine posts the form, polls it, parses the JSON reply and stores the token and
 * user id through the static writers. Callers can poll the public fields for progress and outcome,
 * while the two callbacks receive message keys. Every key gets a Debug_ or Release_ prefix chosen
 * by DebugFlgChecker.IsDebugMode, so a reader only sees values that were written in the same mode.
 */
using System;
using System.Collections;
using UnityEngine;

public class CreateUserService
{
	public BGSCreateResult CheckCreateResultBgs;

	public bool CheckCreateResultError;

	public bool CheckCreateResultFinished;

	public int ErrorCode;

	public int ServerErrorCode;

	public float ProcessingProgress;

	public static void WriteBgsToken(string token)
	{
		string key = string.Empty;
		if (DebugFlgChecker.IsDebugMode)
		{
			key = "Debug_BgsToken";
		}
		else
		{
			key = "Release_BgsToken";
		}
		PlayerPrefs.SetString(key, token);
		// Save flushes the preferences to disk immediately instead of waiting for the application
		// to quit.
		PlayerPrefs.Save();
	}

	public static void WriteUserId(string userId)
	{
		string key = string.Empty;
		if (DebugFlgChecker.IsDebugMode)
		{
			key = "Debug_UserId";
		}
		else
		{
			key = "Release_UserId";
		}
		PlayerPrefs.SetString(key, userId);
		Debug.Log("140310_writeUserId_userId = " + userId);
		PlayerPrefs.Save();
	}

	public static void WritePassword(string pass)
	{
		string key = string.Empty;
		if (DebugFlgChecker.IsDebugMode)
		{
			key = "Debug_Password";
		}
		else
		{
			key = "Release_Password";
		}
		PlayerPrefs.SetString(key, pass);
		PlayerPrefs.Save();
	}

	public static string ReadBgsToken()
	{
		string key = string.Empty;
		if (DebugFlgChecker.IsDebugMode)
		{
			key = "Debug_BgsToken";
		}
		else
		{
			key = "Release_BgsToken";
		}
		// Returns an empty string when nothing is stored under the key for the current mode.
		return PlayerPrefs.GetString(key, string.Empty);
	}

	public static string ReadUserId()
	{
		string key = string.Empty;
		if (DebugFlgChecker.IsDebugMode)
		{
			key = "Debug_UserId";
		}
		else
		{
			key = "Release_UserId";
		}
		string userId = PlayerPrefs.GetString(key, string.Empty);
		Debug.Log("140310_ReadUserId_userId = " + userId);
		return userId;
	}

	public static string ReadPassWord()
	{
		string key = string.Empty;
		if (DebugFlgChecker.IsDebugMode)
		{
			key = "Debug_Password";
		}
		else
		{
			key = "Release_Password";
		}
		return PlayerPrefs.GetString(key, string.Empty);
	}

	public IEnumerator CreateUserBgs(string gameId, string userId, Action<string> messageCallback, Action<string> resultCallback)
	{
		// Resets every status field so that a reused instance does not report the outcome of an
		// earlier run.
		ErrorCode = 0;
		ServerErrorCode = 0;
		Debug.Log("DataStorageService_CreateUserBgs gameId = " + gameId + ", userID = " + userId);
		DateTime forTimeout = DateTime.Now;
		CheckCreateResultError = false;
		CheckCreateResultFinished = false;
		ProcessingProgress = 0f;
		messageCallback("gamen09_101");
		Debug.Log("140307_2");
		WWWForm formDataInfo = new WWWForm();
		WWWExt.AddBasicAuth(formDataInfo, "BASIC_AUTH_USER", "BASIC_AUTH_PASSWORD");
		formDataInfo.AddField("game_id", gameId);
		// Only a non-empty id is added to the form.
		if (userId != string.Empty)
		{
			Debug.Log("140320_CreateUserBgs userId is empty.");
			formDataInfo.AddField("user_id", userId);
		}
		Debug.Log("140307_3");
		string url = string.Format("https://{0}/{1}", TransUtil.SERVER_API_ADDRESS, "api/bgs_user");
		Debug.Log("140320_CreateUserBgs_URL = " + url);
		WWW w3Info = WWWExt.CreateApiRequest(url, formDataInfo);
		ProcessingProgress = 0.1f;
		yield return null;
		while (!w3Info.isDone)
		{
			// The clock is checked once per loop pass, roughly once a second, so the timeout fires
			// on the first check after 30 seconds, for example at about 31 seconds.
			TimeSpan elapsedTime = DateTime.Now - forTimeout;
			if (elapsedTime.TotalSeconds > 30.0)
			{
				w3Info.Dispose();
				CheckCreateResultError = true;
				CheckCreateResultFinished = true;
				ProcessingProgress = 1f;
				ErrorCode = 40500;
				Debug.Log("DataStorageService_CreateUserBgs ErrorCode = " + ErrorCode);
				resultCallback(string.Empty);
				yield break;
			}
			// This adds about 1/75 per second, so 30 polls raise progress from 0.1 to roughly 0.5
			// before the timeout can trigger.
			ProcessingProgress += 0.0133333337f;
			yield return new WaitForSeconds(1f);
		}
		if (w3Info.error != null)
		{
			Debug.Log("DataStorageService_CreateUserBgs w3Info.error = " + w3Info.error);
			CheckCreateResultError = true;
			CheckCreateResultFinished = true;
			ProcessingProgress = 1f;
			ErrorCode = 40501;
			Debug.Log("DataStorageService_CreateUserBgs ErrorCode = " + ErrorCode);
			resultCallback("gamen09_000");
			yield break;
		}
		messageCallback("gamen09_104");
		try
		{
			Debug.Log("DataStorageService_CreateUserBgs w3Info.text.Length = " + (w3Info.text != null ? w3Info.text.Length : 0));
			// A malformed reply or a missing entities object throws an exception that the catch
			// handles, which sets ErrorCode 40504.
			CheckCreateResultBgs = LitJson.JsonMapper.ToObject<BGSCreateResult>(w3Info.text);
			// The token and user id are written before the server code is checked, so they stay
			// stored even when the check below marks an error.
			WriteBgsToken(CheckCreateResultBgs.entities.bgs_token);
			WriteUserId(CheckCreateResultBgs.entities.bgs_user_id.ToString());
			CheckCreateResultFinished = true;
		}
		catch (Exception exp)
		{
			Debug.Log("DataStorageService_CreateUserBgs exp.Message = " + exp.Message);
			w3Info.Dispose();
			CheckCreateResultError = true;
			CheckCreateResultFinished = true;
			ProcessingProgress = 1f;
			ErrorCode = 40504;
			Debug.Log("DataStorageService_CreateUserBgs ErrorCode = " + ErrorCode);
			resultCallback("gamen09_000");
			yield break;
		}
		// A reply that parses can still carry a server error code, which is copied to
		// ServerErrorCode alongside ErrorCode 40505.
		if (AppHelper.IsServerCodeError(CheckCreateResultBgs.code))
		{
			CheckCreateResultError = true;
			CheckCreateResultFinished = true;
			ErrorCode = 40505;
			ServerErrorCode = CheckCreateResultBgs.code;
			resultCallback("gamen09_000");
		}
		else
		{
			resultCallback("gamen09_012");
		}
	}

	public void StartCreateUserBgs(MonoBehaviour forCoroutine, Action<string> messageCallback, Action<string> resultCallback)
	{
		// Passes the configured game id and an empty user id, so the form carries no user_id
		// field.
		forCoroutine.StartCoroutine(CreateUserBgs(TransUtil.GameId, string.Empty, delegate(string prgMes)
		{
			messageCallback(prgMes);
		}, delegate(string resMes)
		{
			resultCallback(resMes);
		}));
	}
}
