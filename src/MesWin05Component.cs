/*
 * Shows a message dialog loaded from a prefab. It is either a paged OK dialog or a single-message
 * Yes/No dialog. The static open methods load the prefab asynchronously and store the instance in
 * the shared static dialog field, which makes later opens return while it is set. They then set
 * the mode and messages, wire the button callbacks and start a half fade-out of the background. On
 * init the window parts stay hidden until a language material is loaded, and updates are ignored
 * until then. Closing fades every part out, destroys the object, clears the static field and then
 * calls the caller's handler.
 */
using System;

using UnityEngine;
using LocalExt;

/// <summary>
/// 確認ウインドウ05
/// </summary>
public class MesWin05Component : LocalMono2 {
	/// <summary>
	/// 現在生成されているDialog
	/// </summary>
	private static GameObject dialog = null;

	/// <summary>
	/// メッセージウインドウの本体
	/// </summary>
	private SimplePolygon3 window;
	/// <summary>
	/// Found by name in onInit. SetOKDialogMode hides yes and no, SetYesNoDialogMode hides ok, and
	/// the close paths fade out the buttons of the current mode.
	/// </summary>
	private SimplePolygon3 ok;
	private SimplePolygon3 yes;
	private SimplePolygon3 no;

	/// <summary>
	/// メッセージの文章
	/// </summary>
	private TextMesh message;

	/// <summary>
	/// Pages of text, shown one per OK press in OK mode. Yes/No mode wraps its single message in a
	/// one-element array.
	/// </summary>
	public string[] Messages;

	/// <summary>
	/// Index of the page on screen. The OK callback increments it and closes the dialog once it
	/// reaches Messages.Length; with 3 messages, the third press makes it 3 and closes.
	/// </summary>
	private int currentPage = 0;

	/// <summary>
	/// Set by the Yes or No button before the fade starts, and passed to OnYesNoClicked after the
	/// object is destroyed.
	/// </summary>
	private MesWin05Result result = MesWin05Result.None;

	public enum MesWin05Mode { None, OK, YesNo }

	public enum MesWin05Result { None, Yes, No }


	/// <summary>
	/// SetButtonCallback switches on this value, so it must be set before that call. It also picks
	/// which button handles the Escape key in onUpdatePlaying.
	/// </summary>
	public MesWin05Mode DialogMode;


	/// <summary>
	/// Empty defaults, so the close paths have a delegate to invoke when no handler was assigned.
	/// </summary>
	public Action OnOKClicked = () => { };
	public Action<MesWin05Result> OnYesNoClicked = (MesWin05Result res) => { };


	/// <summary>
	/// OKのボタン制御
	/// </summary>
	private ZukanMogumonSwitchButtonComponent okSwitch;
	/// <summary>
	/// NOのボタン制御
	/// </summary>
	private ZukanMogumonSwitchButtonComponent noSwitch;


	/// <summary>
	/// 全体でマテリアルのロード完了されているかどうか
	/// </summary>
	private bool isMaterialLoaded;




	/// <summary>
	/// OK専用ダイアログの作成
	/// </summary>
	public static void OpenOKDialog(
		MonoBehaviour mono
		, Action onOKClicked
		, params string[] messages
	) {
		// While a dialog exists the request is dropped, and onOKClicked is not called.
		if ( dialog != null ) {
			return;
		}
		// With no pages nothing is loaded, and the callback runs at once, before this method
		// returns.
		if ( messages == null || messages.Length == 0 ) {
			onOKClicked();
			return;
		}
		var res = new ResourceLoader<GameObject>();
		// Everything inside runs after the load completes, after this method has returned, so the
		// static field is set only then.
		res.StartLoading( mono, "common/Prefabs/MesWin05", ( GameObject arg ) => {
			dialog = GameObject.Instantiate( res.Resource as GameObject ) as GameObject;

			MesWin05Component mes05 = dialog.GetComponent<MesWin05Component>();
			// The mode is set before SetButtonCallback below, because that method's switch reads
			// it to choose which buttons to wire.
			mes05.DialogMode = MesWin05Component.MesWin05Mode.OK;
			mes05.Messages = messages;

			//OK専用モードの準備
			mes05.SetOKDialogMode();
			//ページ番号の設定
			mes05.SetTextPage( 0 );
			//ボタンにコールバックの設定
			mes05.SetButtonCallback();
			//コールバックメソッドの設定
			mes05.OnOKClicked = onOKClicked;
			//ウインドウが破棄された時にdialog変数をnullにしておく
			mes05.AddOnDestroyAction( () => { dialog = null; } );

			//ハーフフェードアウト実行
			if ( SystemScene.fpp != null ) {
				// Dims the scene behind the dialog; the matching PrepareFadeInState is issued when
				// the dialog closes.
				SystemScene.fpp.PrepareHalfFadeOutState( () => { } );
			}
		} );
	}

	/// <summary>
	/// YESNOボタン専用ダイアログ
	/// </summary>
	public static void OpenYesNoDialog(
		MonoBehaviour mono
		, Action<MesWin05Result> onClicked
		, string message
	) {
		if ( dialog != null ) {
			return;
		}
		ResourceLoader<GameObject> res = new ResourceLoader<GameObject>();
		res.StartLoading( mono, "common/Prefabs/MesWin05", ( GameObject arg ) => {
			dialog = GameObject.Instantiate( res.Resource as GameObject ) as GameObject;

			MesWin05Component mes05 = dialog.GetComponent<MesWin05Component>();
			mes05.DialogMode = MesWin05Component.MesWin05Mode.YesNo;
			// Wrapped in an array so SetText can show it as Messages[0].
			mes05.Messages = new string[] { message };
			mes05.SetButtonCallback();
			mes05.OnYesNoClicked = onClicked;


			mes05.SetYesNoDialogMode();
			mes05.SetText();

			//ウインドウが破棄された時にdialog変数をnullにしておく
			mes05.AddOnDestroyAction( () => { dialog = null; } );

			//ハーフフェードアウト実行
			if ( SystemScene.fpp != null ) {
				SystemScene.fpp.PrepareHalfFadeOutState( () => { } );
			}
		} );

	}


	/// <summary>
	/// OK専用モードの設定
	/// </summary>
	public void SetOKDialogMode() {
		yes.gameObject.active = false;
		no.gameObject.active = false;
	}

	/// <summary>
	/// YESNO専用モードの設定
	/// </summary>
	public void SetYesNoDialogMode() {
		ok.gameObject.active = false;
	}


	/// <summary>
	/// 表示するページの変更
	/// </summary>
	public void SetTextPage( int page ) {
		// An out-of-range page is ignored, leaving the text and currentPage unchanged.
		if ( Messages.Length <= page ) {
			return;
		}
		message.text = Messages[page];
		currentPage = page;
	}

	/// <summary>
	/// 通常メッセージ表示用
	/// </summary>
	public void SetText() {
		// Shows only the first message and leaves currentPage untouched.
		if ( Messages == null || Messages.Length == 0 ) {
			return;
		}
		message.text = Messages[0];
	}

	/// <summary>
	/// ダイアログボタン用のコールバックの設定
	/// </summary>
	public void SetButtonCallback() {
		switch ( DialogMode ) {
		case MesWin05Mode.OK:
			//OKボタンタッチ時にメッセージを進める
			ok.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
				currentPage++;
				if ( currentPage >= Messages.Length ) {
					//OKボタンで処理が完全に終わったらフェードイン消去する
					if ( SystemScene.fpp != null ) {
						SystemScene.fpp.PrepareFadeInState( () => { } );
					}

					//OK/メッセージ/ウインドウを消す
					ok.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount() );
					message.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount() );
					// Only the window fade gets a completion callback, so destruction is timed by
					// it. All four fades use the same CreateFadingOutCount.
					window.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount(), () => {
						DestroyThisOnLastUpdate();
						// Queued after DestroyThisOnLastUpdate, so the caller hears of the click
						// only once the object is gone. Clearing dialog first lets the handler
						// open a new dialog.
						AddOnDestroyAction( () => {
							dialog = null;
							OnOKClicked();
						} );
					} );
				} else {
					message.text = Messages[currentPage];
				}
			};
			break;
		case MesWin05Mode.YesNo:
			//消えるエフェクトのメソッド化
			System.Action proc = () => {
				//YESNOボタンで処理が完全に終わったらフェードイン消去する
				if ( SystemScene.fpp != null ) {
					SystemScene.fpp.PrepareFadeInState( () => { } );
				}
				//YESNO/メッセージ/ウインドウを消す
				yes.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount() );
				no.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount() );
				message.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount() );
				window.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount(), () => {
					DestroyThisOnLastUpdate();
					AddOnDestroyAction( () => {
						dialog = null;
						// Reads result at destruction time, when it holds the value set by the
						// button that was pressed.
						OnYesNoClicked( result );
					} );
				} );
			};

			//YES選択時
			yes.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
				result = MesWin05Result.Yes;
				proc();
			};

			no.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
				result = MesWin05Result.No;
				proc();
			};
			break;
		}
	}





	protected override void onInit() {
		base.onInit();

		// Children are looked up by name. okSwitch and noSwitch below come from the same objects
		// as ok and no.
		this.window = LocalExt.MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>( this, "MesWin05MainWindow" );
		this.ok = LocalExt.MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>( this, "MesWin05OKButton" );
		this.yes=LocalExt.MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>( this, "MesWin05YesButton" );
		this.no = LocalExt.MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>( this, "MesWin05NoButton" );
		this.message = LocalExt.MonoBehavirotExt.GetComponentFromChildren<TextMesh>( this, "MesWin05Message" );
		this.okSwitch = LocalExt.MonoBehavirotExt.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>( this, "MesWin05OKButton" );
		this.noSwitch= LocalExt.MonoBehavirotExt.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>( this, "MesWin05NoButton" );
		// Groups the window and buttons so visibility and material changes apply to them together.
		// The message TextMesh is not in the list and stays visible.
		var storeObj = new UnityObjectStore();
		storeObj.GatherGameObjects( this, new string[] {
			"MesWin05MainWindow"
			, "MesWin05NoButton"
			, "MesWin05OKButton"
			, "MesWin05YesButton"
		} );
		//非表示にする。
		storeObj.SetActive( false );

		//マテリアルのロード
		this.isMaterialLoaded = false;
		ZukanLanguageResourceLoader res = new ZukanLanguageResourceLoader(
				this
				, "ja/Images/mes_win/Materials/mes_win_05ja"
				, "en/Images/mes_win/Materials/mes_win_05en"
				);
		// Until this callback runs, the grouped parts stay inactive and isMaterialLoaded stays
		// false.
		res.StartLoading( ( Material mat ) => {
			//マテリアル変更
			storeObj.Apply( ( GameObject go ) => {
				go.ChangeAllMaterials( mat );
			} );

			//表示状態に戻す
			storeObj.SetActive( true );

			this.isMaterialLoaded = true;
		} );
	}









	protected override void onUpdatePlaying() {
		base.onUpdatePlaying();

		//マテリアルがロード完了されていなかったら何もしない
		if ( this.isMaterialLoaded == false ) {
			return;
		}

		//ボタンのタッチ制御用
		this.MouseProcess( "MesWin05ComponentProcess" );

		//ダイアログのモードに応じて、
		//エスケープキーの処理を行うボタンを切り替える
		switch ( DialogMode ) {
		case MesWin05Mode.OK:
			// Escape presses OK in OK mode and No in Yes/No mode, so in a Yes/No dialog it answers
			// No.
			okSwitch.OnEscapeKeyProc();
			break;
		case MesWin05Mode.YesNo:
			noSwitch.OnEscapeKeyProc();
			break;
		}

	}
}
