/*
 * On macOS editor and player platforms, opens and copies files named relative to
 * persistentDataPath. On any other platform, Open returns null and Copy does nothing.
 */
using UnityEngine;
using System.IO;

namespace Platforms.OSX {
	public class OSXFileIO : FileIO {
		public OSXFileIO() {
		}
		
	
		public override FileStream Open(string filename, FileAccess fa, FileShare fs){

			switch(Application.platform){
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.OSXDashboardPlayer:	
				FileInfo info = new FileInfo(Application.persistentDataPath + "/" + filename);
				// OpenOrCreate creates a missing file instead of failing.
				return info.Open( FileMode.OpenOrCreate,fa,fs);

			}
			return null;
		}

		public override void Copy(string sourceFilename,string dstFilename){
			
			switch(Application.platform){
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.OSXDashboardPlayer:	
				FileInfo srcInfo = new FileInfo(Application.persistentDataPath + "/" + sourceFilename);
				FileInfo dstInfo = new FileInfo(Application.persistentDataPath + "/" + dstFilename);
				// Passing true overwrites an existing destination file.
				srcInfo.CopyTo(dstInfo.FullName,true);
				break;
			}
		}
	}
}
