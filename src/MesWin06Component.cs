
/*
 * Shows a progress window with a message and a bar, loaded from a prefab and held in a static
 * field. The static methods act on that instance and do nothing when none exists. A ratio change
 * only marks the component dirty; onRedraw then clamps the ratio and resizes and moves the bar
 * polygon.
 */
using UnityEngine;

/// <summary>
/// 通信待機用ウインドウ
/// </summary>
[ExecuteInEditMode]
public class MesWin06Component : LocalMono2 {
	/// <summary>
	/// ダイアログ
	/// </summary>
	private static MesWin06Component dialog = null;

	/// <summary>
	/// メッセージの設定
	/// </summary>
	public TextMesh ProgressMessage;

	/// <summary>
	/// プログレスの表示を調整する
	/// </summary>
	public SimplePolygon3 ProgressForward;

	/// <summary>
	/// プログレスの割合
	/// </summary>
	public float ProgressRatio;



	public static void OpenProgressWindow( MonoBehaviour mono, string message ) {
		if ( dialog != null ) {
			return;
		}

		ResourceLoader<GameObject> res = new ResourceLoader<GameObject>();
		// The load is asynchronous and dialog is set only in this callback. Until it runs,
		// SetRatio, SetMessage and CloseProgressWindow have no effect.
		res.StartLoading( mono, "common/Prefabs/MesWin06", ( GameObject arg ) => {
			GameObject o = GameObject.Instantiate( res.Resource ) as GameObject;
			dialog = o.GetComponent<MesWin06Component>();

			dialog.SetWindowMessage( message );
			//ハーフフェードアウト実行
			if ( SystemScene.fpp != null ) {
				SystemScene.fpp.PrepareHalfFadeOutState( () => { } );
			}
		} );
	}
	/// <summary>
	/// プログレスの割合を変更
	/// </summary>
	public static void SetRatio( float f ) {
		if ( dialog == null ) {
			return;
		}
		dialog.SetProgressRatio( f );
	}

	/// <summary>
	/// メッセージの変更
	/// </summary>
	public static void SetMessage( string message ) {
		if ( dialog == null ) {
			return;
		}
		dialog.SetWindowMessage( message );
	}

	/// <summary>
	/// 画面消去
	/// </summary>
	public static void CloseProgressWindow() {
		if ( dialog == null ) {
			return;
		}
		dialog.DestroyThisOnLastUpdate();
		// Cleared at once, so a new window can be opened while the old one is still being
		// destroyed.
		dialog = null;
	}












	/// <summary>
	/// プログレスの割合を変更
	/// </summary>
	public void SetProgressRatio( float rat ) {
		this.ProgressRatio = rat;
		// The bar is not touched here; onRedraw applies the new ratio when the dirty flag is
		// processed.
		this.SetDirtyFlag();
	}

	/// <summary>
	/// メッセージの変更
	/// </summary>
	public void SetWindowMessage( string mes ) {
		if ( this.ProgressMessage != null ) {
			this.ProgressMessage.text = mes;
		}
	}


	/// <summary>
	/// 再描画
	/// </summary>
	protected override void onRedraw() {
		base.onRedraw();

		//値を0~1に補正
		if ( this.ProgressRatio < 0 ) {
			// The clamped value is written back to the field, so it persists.
			this.ProgressRatio = 0;
		} else if ( this.ProgressRatio > 1f ) {
			this.ProgressRatio = 1f;
		}

		//プログレス用のポリゴン操作
		if ( this.ProgressForward != null ) {
			Vector3 scale = this.ProgressForward.transform.localScale;
			// Width grows linearly with the ratio; 0.5 gives 263.
			scale.x = 526f * this.ProgressRatio;//たしかプログレスバー全体幅は526f
			Debug.Log( "ProgressRatio = "+this.ProgressRatio );
			this.ProgressForward.transform.localScale = scale;
			Vector3 pos = this.ProgressForward.transform.localPosition;
			// If the polygon is centred on its position, its left edge stays at -263. For example,
			// ratio 0.5 gives width 263 centred at -131.5, which spans -263 to 0.
			pos.x = 263f*(this.ProgressRatio - 1f);//最大値からのマイナス分ずらす。
			this.ProgressForward.transform.localPosition = pos;
			ProgressForward.DirtyFlag = true;
		}
	}
}
