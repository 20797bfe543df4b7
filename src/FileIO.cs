/*
 * Picks a platform-specific subclass from Application.platform and forwards opening and copying to
 * it. Subclasses supply Open and Copy for their own storage location. Platforms without a matching
 * case get a null stream from CreateInstance, and CopyInstance does nothing for them.
 */
using System.IO;
using Platforms.Android;
using Platforms.IOS;
using Platforms.OSX;
using UnityEngine;

public abstract class FileIO
{
	/// <summary>
	/// プラットフォームに合わせてファイルを開く
	/// </summary>
	/// <param name="filename"> ファイル名</param>
	/// <returns>FileStreamを返します。</returns>
	public static FileStream CreateInstance(string filename)
	{
		FileStream fs = null;
		switch(Application.platform) {
			case RuntimePlatform.Android:
				// Each branch opens with ReadWrite and FileShare.None, so no other handle can open
				// the file while this stream is held.
				fs = new AndroidFileIO().Open(filename, FileAccess.ReadWrite, FileShare.None);
				break;
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.OSXDashboardPlayer:
				fs = new OSXFileIO().Open(filename, FileAccess.ReadWrite, FileShare.None);
				break;
		case RuntimePlatform.IPhonePlayer:
			fs = new IOSFileIO().Open(filename, FileAccess.ReadWrite, FileShare.None);
			break;
		}
		// Stays null on any platform not listed, for example Windows.
		return fs;
	}

	/// <summary>
	/// Copy
	/// </summary>
	public static void CopyInstance(string src, string dst) 
	{
		// Only Android and the OSX family are dispatched here, so on any other platform the call
		// returns without copying.
		switch(Application.platform)
		{
			case RuntimePlatform.Android:
				new AndroidFileIO().Copy(src, dst);
				break;
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.OSXDashboardPlayer:
				new OSXFileIO().Copy(src, dst);
				break;
		}
	}

	/// <summary>
	/// ファイルを開く。
	/// </summary>
	/// <param name="filename">ファイル名</param>
	/// <param name="fa">FileAccess</param>
	/// <param name="fs">FileShare</param>
	/// <returns>FileStreamを返します。</returns>
	public abstract FileStream Open(string filename, FileAccess fa, FileShare fs);

	/// <summary>
	/// Copy
	/// </summary>
	public abstract void Copy(string sourceFilename, string dstFilename);
}
