/*
 * The iOS implementation, which resolves every name under persistentDataPath. It returns null or
 * does nothing when not running as iPhonePlayer.
 */
using System;
using System.IO;
using UnityEngine;

namespace Platforms.IOS
{
	/// <summary>
	/// Iosファイル入出力クラス
	/// </summary>
	public class IOSFileIO : FileIO
	{
		public override FileStream Open(string filename, FileAccess fa, FileShare fs)
		{
			if (Application.platform != RuntimePlatform.IPhonePlayer) return null;
			// オープン例外を出させたいのでしないこと。
			FileInfo fi = new FileInfo(Application.persistentDataPath + "/" + filename);
			// OpenOrCreate creates a missing file empty instead of failing.
			return fi.Open(FileMode.OpenOrCreate, fa, fs);
		}

		public override void Copy(string sourceFilename, string dstFilename)
		{
			if (Application.platform != RuntimePlatform.IPhonePlayer) return;
			FileInfo src = new FileInfo(Application.persistentDataPath + "/" + sourceFilename);
			FileInfo dst = new FileInfo(Application.persistentDataPath + "/" + dstFilename);
			// An existing destination is overwritten, and a missing source throws.
			src.CopyTo(dst.FullName, true);
		}
	}
}
