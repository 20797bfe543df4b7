/*
 * Implements FileIO for files under Application.persistentDataPath and acts only when running on
 * Android.
 */
using System.IO;

using UnityEngine;

namespace Platforms.Android {
	// AndroidのPersistentDirに関するFileIOの実装
	public class AndroidFileIO : FileIO {
		public AndroidFileIO() {

		}
		
		public override FileStream Open(string filename, FileAccess fa, FileShare fs) {
			// Off Android, Open returns null, so callers must handle a null stream.
			if (Application.platform != RuntimePlatform.Android) {
				return (null);
			}

			FileInfo fi = new FileInfo(Application.persistentDataPath + "/" + filename);
			// OpenOrCreate creates a missing file instead of failing.
			return (fi.Open(FileMode.OpenOrCreate, fa, fs));
		}
		
		public override void Copy(string sourceFilename, string dstFilename) {
			if (Application.platform != RuntimePlatform.Android) {
				return;
			}

			FileInfo wk_send_fi = new FileInfo(Application.persistentDataPath + "/" + sourceFilename);
			FileInfo wk_dst_fi = new FileInfo(Application.persistentDataPath + "/" + dstFilename);

			// Passing true overwrites an existing destination file.
			wk_send_fi.CopyTo( wk_dst_fi.FullName, true );

		}
	}
}
