
using UnityEngine;

/// <summary>
/// ダイアログページデータ
/// MesWin07用
/// </summary>
public class MesWin07Page {
	/// <summary>
	/// テキストメッシュデータ
	/// </summary>
	public CTextMeshData[] TextMeshData = new CTextMeshData[ 10 ];
	/// <summary>
	/// テキストメッシュ座標
	/// </summary>
	public CTextMeshData textDialogMsgData = new CTextMeshData();
	/// <summary>
	/// 画像データ
	/// </summary>
	public CImgData[] ImgData = new CImgData[ 10 ];
	/// <summary>
	/// アニメーションデータ
	/// </summary>
	public CAnimData[] AnimData = new CAnimData[ 10 ];
	/// <summary>
	/// バナーデータ
	/// </summary>
	public CBannerData[] BannerData = new CBannerData[ 2 ];
	/// <summary>
	/// フラグ
	/// 保険チェック
	/// </summary>
	public bool IsChecked;
	/// <summary>
	/// クリアフラグ
	/// </summary>
	public bool IsClear;
	/// <summary>
	/// チャレンジフラグ
	/// </summary>
	public bool IsChallenge;


	/// <summary>
	/// 初期化
	/// </summary>
	public void Init() {
		//各データの初期化
		for ( int i = 0; i < 10; i++ ) {
			// The fixed sizes of 10, 10, 10 and 2 must match the array lengths set in the field
			// initializers. Init empties every slot, so slots are null until they are filled.
			TextMeshData[ i ] = null;
		}
		for ( int i = 0; i < 10; i++ ) {
			ImgData[ i ] = null;
		}
		for ( int i = 0; i < 10; i++ ) {
			AnimData[ i ] = null;
		}
		for ( int i = 0; i < 2; i++ ) {
			BannerData[ i ] = null;
		}
		//各フラグを初期化
		IsClear = false;
		IsChecked = false;
		IsChallenge = false;
	}

	public class CTextMeshData {
		/// <summary>
		/// 文字
		/// </summary>
		public string str = string.Empty;
		/// <summary>
		/// 座標
		/// </summary>
		public Vector2 pos;
	}

	public class CImgData {
		/// <summary>
		/// 画像パス
		/// </summary>
		public string path = string.Empty;
		/// <summary>
		/// 座標
		/// </summary>
		public Vector2 pos;
		/// <summary>
		/// 画像の開始座標
		/// </summary>
		public int left, top, width, height;
	}

	public class CAnimData {
		/// <summary>
		/// 座標
		/// </summary>
		public Vector2 pos;
		/// <summary>
		/// 画像パス
		/// </summary>
		public string path = string.Empty;
	}

	public class CBannerData {
		/// <summary>
		/// 座標
		/// </summary>
		public Vector2 pos;
		/// <summary>
		/// バナー画像パス
		/// </summary>
		public string imgPath = string.Empty;
		/// <summary>
		/// ブラウザ表示するパス
		/// </summary>
		public string linkPath = string.Empty;
		/// <summary>
		/// 画像の開始座標
		/// </summary>
		public int left, top, width, height;
	}
}
