/*
 * Drives the title screen as a state machine that advances in onUpdate each frame. It waits for
 * the title image, fades in, waits for the preliminary loaders, makes sure a stored user id
 * exists, downloads external data, loads game data, then shows the touch prompt and switches to
 * the IkuseiSceneRoot scene on a tap. Each asynchronous step parks the state in None, so onUpdate
 * does nothing until that step's callback sets the next state. Alongside this, a coroutine
 * animates the loading dots, and a pulse updates the prompt's alpha every frame.
 */
using UnityEngine;
using LocalExt;
using System;
using System.Collections;
using System.Collections.Generic;

public class TitleScene : LocalMono {

	/// <summary>
	/// None is the idle value, used while a callback is pending and after the flow has ended.
	/// </summary>
	private enum LocalState {
		None,
		Init,
		LoadingPreData,
		Loading,
		BgsCreateUserCheck,
		LoadingExtData,
		Wait,
		FadingIn,
		Title,
		FadingOut,
	}

	private const int extEventFileNum = 1; // ChangeLog 131024
	private const int resourceEventFileNum = 1; // ChangeLog 131107 //140217

	private GameObject sideMekakushiParent;

	/// <summary>
	/// Cleared by stopNowLoadingAnim; the dot coroutine checks it at the top of each round.
	/// </summary>
	private bool nowLoadingFlag = false;
	private LocalState state = LocalState.Init;
	private SimplePolygon infoButton = null;

	private SimplePolygon nowLoading = null;
	private SimplePolygon nLDot1 = null;
	private SimplePolygon nLDot2 = null;
	private SimplePolygon nLDot3 = null;
	private int nLAnimCounter = 0;

	private AdvBGComponent advBg = null;
	private UpperMarginComponent upperMargin = null;

	private bool isTitleAppear = false;
	private SystemScene systemScene = null;

	/// <summary>
	/// Set when the external data download starts; LoadingExtData measures its three-second limit
	/// from here.
	/// </summary>
	private DateTime loadStartDate = DateTime.MinValue;

	private bool titleLoaded = false;
	private ResourceLoader<Material> titleImage = null;
	private TextMesh appVersion = null;
	/// <summary>
	/// Collects the title image and dialog message loaders so LoadingPreData can wait for both.
	/// </summary>
	private ResourceLoaders allLoaders = new ResourceLoaders();
	private CreateUserService createUserService = new CreateUserService();

	private static WaitForSeconds wait(float seconds) { return new WaitForSeconds(seconds); }

	private SimplePolygon moreGames = null;
	private SimplePolygon review = null;
	private SimplePolygon touchToStart = null;

	/// <summary>
	/// alpha and x drive the touch-to-start pulse at the end of onUpdate.
	/// </summary>
	private float alpha = -1.0f;
	private float x = 0.0f;

	/// <summary>
	/// Reset at the start of each Title frame and set by the info button callbacks, so a tap on
	/// that button does not also start the game.
	/// </summary>
	private bool btnTouch = false;

	private void playNowLoadingAnim() {
		this.nowLoadingFlag = true;
		// The coroutine runs on SystemScene.ForCoroutineObj rather than on this component.
		SystemScene.ForCoroutineObj.StartCoroutine(this.nowLoadingAnim());
	}

	/// <summary>
	/// Cycles from zero to three visible dots every half second, so one round takes two seconds.
	/// The flag is checked only at the top of a round, but reaching Title breaks out after any of
	/// the first three waits.
	/// </summary>
	private IEnumerator nowLoadingAnim() {
		while(true) {			
			if(this.nowLoadingFlag == false) { break; }

			this.nLDot1.visible = false; this.nLDot2.visible = false; this.nLDot3.visible = false;
			this.nLDot1.DirtyFlag = true; this.nLDot2.DirtyFlag = true; this.nLDot3.DirtyFlag = true;
			yield return wait(0.5f);
			if(this.state == LocalState.Title) { break; }

			this.nLDot1.visible = true; this.nLDot2.visible = false; this.nLDot3.visible = false;
			this.nLDot1.DirtyFlag = true; this.nLDot2.DirtyFlag = true; this.nLDot3.DirtyFlag = true;
			yield return wait(0.5f);
			if(this.state == LocalState.Title) { break; }

			this.nLDot1.visible = true; this.nLDot2.visible = true; this.nLDot3.visible = false;
			this.nLDot1.DirtyFlag = true; this.nLDot2.DirtyFlag = true; this.nLDot3.DirtyFlag = true;
			yield return wait(0.5f);
			if(this.state == LocalState.Title) { break; }			
			
			this.nLDot1.visible = true; this.nLDot2.visible = true; this.nLDot3.visible = true;
			this.nLDot1.DirtyFlag = true; this.nLDot2.DirtyFlag = true; this.nLDot3.DirtyFlag = true;
			yield return wait(0.5f);
		}

	}

	protected override void onAwake() {
		base.onAwake();

		Partytrack.start(0, "YOUR_PARTYTRACK_APP_KEY");
		this.systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		this.sideMekakushiParent = GameObject.Find("SideMekakushiParent");

		this.state = LocalState.Init;

		/* for DeadLock */
		this.systemScene.QuestDataParentListProp = new QuestDataParentList ();

		this.advBg = GameObject.Find("AdvBGParent").GetComponent<AdvBGComponent>();
		this.advBg.setVisible(false);
		this.upperMargin = GameObject.Find("UpperMarginParent").GetComponent<UpperMarginComponent>();

		this.moreGames = this.GetComponentFromChildren<SimplePolygon>("BtnMoreGames");
		this.review = this.GetComponentFromChildren<SimplePolygon>("BtnReview");
		this.touchToStart = this.GetComponentFromChildren<SimplePolygon>("TouchToStart");
		// The prompt stays hidden until the Wait state shows it.
		this.touchToStart.visible = false;
		this.touchToStart.DirtyFlag = true;

		this.nowLoading = this.GetComponentFromChildren<SimplePolygon>("NowLoading");
		this.nowLoading.visible = true; this.nowLoading.DirtyFlag = true;
		this.nLDot1 = this.GetComponentFromChildren<SimplePolygon>("NLDot1");
		this.nLDot1.visible = false; this.nLDot1.DirtyFlag = true;
		this.nLDot2 = this.GetComponentFromChildren<SimplePolygon>("NLDot2");
		this.nLDot2.visible = false; this.nLDot2.DirtyFlag = true;
		this.nLDot3 = this.GetComponentFromChildren<SimplePolygon>("NLDot3");
		this.nLDot3.visible = false; this.nLDot3.DirtyFlag = true;

		this.infoButton = this.GetComponentFromChildren<SimplePolygon>("Info");
		this.infoButton.visible = true; this.infoButton.DirtyFlag = true;

		string path = AppHelper.GetLocaleDirName();
		string resPath = String.Empty;
		if(LanguageChecker.IsJapanese == true) { resPath = path + "Images/title/Material/title_ja"; }
		else { resPath = path + "Images/title/Material/title_en"; }

		// The title material also goes to the touch prompt, which stays hidden; setting
		// titleLoaded lets the Init state start the fade-in.
		this.titleImage = this.allLoaders.AddLoader<Material>(this, resPath, true, (Material res) => {
			SimplePolygon titleTexture = this.GetComponentFromChildren<SimplePolygon>("TitleTexture");
			titleTexture.SetMaterial(res);
			titleTexture.visible = true;
			titleTexture.DirtyFlag = true;
			this.titleLoaded = true;

			this.touchToStart.SetMaterial(res);
			this.touchToStart.visible = false; this.touchToStart.DirtyFlag = true;
		});

		// This message list is read later by the error dialogs in LoadingExtData.
		this.allLoaders.AddLoader<DialogMsgDataList> (this, path + "DialogMsgData", true, (DialogMsgDataList res) => {
			this.systemScene.DialogMsgDataListProp = res;
		});

		this.review.visible = false; this.moreGames.visible = false;
		this.moreGames.DirtyFlag = true; this.review.DirtyFlag = true;

		this.addCallback();

		this.appVersion = this.GetComponentFromChildren<TextMesh>("ExtDataVersion");
	}
	
	protected override void onStart() {
		base.onStart();

		this.localize();

		// The path is set before the info data download below starts.
		SystemScene.ExtDataLoader.SetPath(); // ChangeLog 131024

		/* おしらせパス設定 */
		string oshirasePath = this.getInfoPath();
		Debug.Log("oshirasePath = " + oshirasePath);
		SystemScene.ExtDataLoader.StartDownloadInfoData(oshirasePath);

		// A height-to-width ratio below 1.5 turns the side parent on. For example, 768x1024 gives
		// 1.33 and shows it, while 640x1136 gives about 1.78 and hides it.
		float screenRate = ((float)Screen.height)/((float)Screen.width);
		if(this.sideMekakushiParent != null) {
			if(screenRate < 1.5f) { this.sideMekakushiParent.SetActive(true); }
			else { this.sideMekakushiParent.SetActive(false); }
		}

		this.state = LocalState.Init;
		this.loadStartDate = DateTime.MinValue;

		// 復元のフラグが立っている場合、userDataを強制書き換え
		// AppHelper.GetUserData().HukugenFlagを使用することで書き換わったデータを直接扱うことができないためここで処理
		UserData userData = AppHelper.GetUserData();
		// When HukugenFlag is set, the flag is cleared and the raw save data goes to the loader
		// from GameDataInstance.TryLoad. IsRestored is then set on the user data fetched again
		// after that step.
		if (userData.HukugenFlag) {
			userData.HukugenFlag = false;
			var loader = GameDataInstance.TryLoad();
			loader.SetRawUserData(userData.RawSaveData);
			userData = AppHelper.GetUserData();
			userData.IsRestored = true;
		}

		SystemScene.aamc.SetVolumeFromConfig(AppHelper.GetUserData());	// ワーニングで音量が初期化してしまう対策	140617

		AdMobUtility.SetAdMobVisible(false);	// ワーニングによって非表示状態になってしまった時の対策	140716


		playNowLoadingAnim();

		this.appVersion.text = HelpUtility.GetVersion();
	}

	protected void setupTitle() {
		
	}

	protected override void onUpdate() {
		base.onUpdate();

		// The info button is hidden on any frame in which the external loader reports an error.
		if(SystemScene.ExtDataLoader.IsError == true) {
			this.infoButton.gameObject.SetActive(false);
		}

		// Passes a handler that quits the application to onBackKeyDown, on every frame.
		LocalMono.onBackKeyDown(() => { 
			Application.Quit();
		});

		if(this.state == LocalState.Init) {
			// The state goes to None at once so the fade-in is not requested again on later
			// frames; the fade-in callback resumes at LoadingPreData.
			if(this.titleLoaded == true) { 
				this.state = LocalState.None;
				SystemScene.fpp.PrepareFadeInState(()=>{ 
					this.isTitleAppear = true;	
					this.setupTitle();
					this.state = LocalState.LoadingPreData;
				});
			}
		}
		else if(this.state == LocalState.LoadingPreData) {
			if(this.allLoaders.IsAllDone() == true) {
				// External data loading starts only after both preliminary loaders finish, and the
				// timeout clock starts at the same moment.
				SystemScene.ExtDataLoader.LoadExternaiData(this);

				this.state = LocalState.BgsCreateUserCheck;
				this.loadStartDate = DateTime.Now;
			}
		}
		else if(this.state == LocalState.BgsCreateUserCheck) {
			//ゲーム開始時に作ったばかりか確認
			Debug.Log ("CreateUserService.ReadUserId() = " + CreateUserService.ReadUserId ());
			// A stored non-empty user id skips creation. Otherwise the state idles in None until
			// the create callback, which moves on whether or not a result came back.
			if ( CreateUserService.ReadUserId ().CompareTo (String.Empty) != 0) {
				this.state = LocalState.LoadingExtData;
				return;
			}

			this.state = LocalState.None;
			Debug.Log("140307_a");
			
			Debug.Log("140307_c" + createUserService);
			createUserService.StartCreateUserBgs(this, (string prgMes) => {
				Debug.Log("140307_prgMes = " + prgMes);
			}, (string resMes) => {
				if(createUserService.CheckCreateResultBgs != null) {
					Debug.Log("140307_CreateUser id = " + createUserService.CheckCreateResultBgs.entities.bgs_user_id );
				}
				this.state = LocalState.LoadingExtData;
			} );
		}
		else if(this.state == LocalState.LoadingExtData) {
			// When lost data is present, the dots stop and the timeout check below is skipped.
			if(SystemScene.ExtDataLoader.IsLostDataExist == true) { this.stopNowLoadingAnim(); }

			SystemScene.ExtDataLoader.UpdateLoading(this);

			/* リトライがかかってしまうので、仕方なくここで取り扱う */
			if(SystemScene.ExtDataLoader.IsLostDataExist == false) {
				TimeSpan ts = DateTime.Now - this.loadStartDate;
				// After more than three seconds without IsLoaded, the error flag is raised with a
				// fixed code, which sends the branch below into its error handling.
				if(ts.TotalSeconds > 3.0f && SystemScene.ExtDataLoader.IsLoaded == false) {
					SystemScene.ExtDataLoader.ErrorCode = 10007;
					SystemScene.ExtDataLoader.IsError = true;
					Debug.Log("ExternalDataLoader DownloadError ErrorCode : [" + SystemScene.ExtDataLoader.ErrorCode + "]");
				}
			}

			// An outdated app shows a message and quits on OK; this branch parks in None.
			if(SystemScene.ExtDataLoader.IsAppOldError == true) {
				this.state = LocalState.None;
				DialogMsgDataList dmdl = this.systemScene.DialogMsgDataListProp;
				MesWin05Component.OpenOKDialog(SystemScene.ForCoroutineObj, () => {
					Application.Quit();
				}, dmdl.getData("gamen09_203").Msg );
				return;
			}
			else if (SystemScene.ExtDataLoader.IsError == true) {
				MesWin06Component.CloseProgressWindow();
				DialogMsgDataList dmdl = this.systemScene.DialogMsgDataListProp;

				// Lost data, or a user with IsUseDLC but no local external data, is fatal: an
				// error dialog with the code, then a second message, then the app quits. Any other
				// error is recorded on the user data, and the game data load goes ahead.
				if(SystemScene.ExtDataLoader.IsLostDataExist == true || (AppHelper.GetUserData().IsUseDLC == true && SystemScene.ExtDataLoader.IsLocalExtDataExist == false)) {
					this.state = LocalState.None;
					MesWin05Component.OpenOKDialog(SystemScene.ForCoroutineObj, () => {
						MesWin05Component.OpenOKDialog(SystemScene.ForCoroutineObj, () => {
							Application.Quit();
						}, dmdl.getData("gamen09_203").Msg );
					}, dmdl.getData("gamen09_000").Msg + "(" + SystemScene.ExtDataLoader.ErrorCode + ")");
				}
				else {
					UserData userData = AppHelper.GetUserData();
					userData.ExtDataErrorCode = SystemScene.ExtDataLoader.ErrorCode;

					this.systemScene.gameDataLoader.StartLoading(this);
					this.state = LocalState.Loading;	
				}
				return;
			}
			else if(SystemScene.ExtDataLoader.IsLoaded == true) {

				// On success, previously loaded game data is unloaded before it is loaded again.
				this.systemScene.gameDataLoader.Unload();
				this.systemScene.gameDataLoader.StartLoading(this);

				MesWin06Component.CloseProgressWindow();
				this.state = LocalState.Loading;
			}

		}
		else if(this.state == LocalState.Loading) {
			if(this.systemScene.gameDataLoader.IsLoaded() == true) {
				// Wait then holds until the fade-in callback has set isTitleAppear.
				this.state = LocalState.Wait;

				UserData userData = AppHelper.GetUserData();
				userData.ParamSet(false);
			}
		}
		else if(this.state == LocalState.Wait) { 
			if(this.isTitleAppear == true) {
				this.stopNowLoadingAnim();

				this.touchToStart.visible = true;
				this.touchToStart.DirtyFlag = true;

				UserData userData = AppHelper.GetUserData();
				userData.MakimodoriCheck();
				AppHelper.GetUserData().IsMakimodori = false;

				// If the info path is empty after fetching, the info button is hidden.
				if(SystemScene.ExtDataLoader.IsInfoLoaded == true) {
					SystemScene.ExtDataLoader.TryFetchInfoData();
					string path = SystemScene.ExtDataLoader.GetInfoPath();
					if(path.CompareTo(String.Empty) == 0) { this.infoButton.gameObject.SetActive(false); }
				}

				this.state = LocalState.Title;
			}
		}
		else if(this.state == LocalState.Title) {
			// MouseProcess dispatches the TitleBtnAll callbacks, which may set btnTouch before the
			// tap test below.
			this.btnTouch = false;
			MouseProcess("TitleBtnAll");

			if(Input.GetMouseButtonDown(0) == true && this.btnTouch == false) {
				// Moving to FadingOut first stops further taps from requesting the fade-out again;
				// its callback unloads the title image and changes scene.
				this.state = LocalState.FadingOut;
				SystemScene.aamc.PlayButtonClick();
				SystemScene.fpp.PrepareFadeOutState(()=>{ 
					this.state = LocalState.None;
					
					this.titleImage.UnLoadAsset();

					SystemScene.sys.changeScene("common/Prefabs/Scenes/IkuseiSceneRoot"); 
					this.advBg.setVisible(true);
					AdMobUtility.SetAdMobVisible(true);	// ワーニングによって非表示状態になってしまった時の対策	140716
				});
			}
		}

		// The prompt's alpha follows 1 - x² while x steps by 0.03 from -1 to 1 and then wraps.
		// That gives 0 at the ends, 0.75 at x of 0.5 and 1 in the middle, about 67 frames per
		// pulse. The value applied is the one computed on the previous frame, starting from -1.
		this.touchToStart.SetAlpha(this.alpha);
		this.alpha = -(this.x*this.x) + 1.0f;
		this.x+=0.03f;
		if(this.x > 1.0f) { this.x = -1.0f; }
		this.touchToStart.DirtyFlag = true;

	}

	private void localize() {
		ResourceLoader<Material> gamenAllMatLoader = new ResourceLoader<Material>();
		string resPath = String.Empty;
		if(LanguageChecker.IsJapanese == true) { resPath = "ja/Images/gamen/Materials/gamen_all_00_ja"; }
		else { resPath = "en/Images/gamen/Materials/gamen_all_00_en"; }
		// The callback reads the material from the loader's Resource and shares it with
		// SystemScene and the background.
		gamenAllMatLoader.StartLoading(this, resPath, (Material arg) => {
			Material mat = gamenAllMatLoader.Resource;
			this.systemScene.GamenAllMat = mat;
			this.advBg.SetMaterial(mat);
		});
	}

	private void addCallback() {
		// Each info button callback sets btnTouch, so the touch is not taken as a start tap.
		// Mouse-up opens the info page and treats a path of length 0 or 1 as no page.
		this.infoButton.AddOnMouseDownCallback("TitleBtnAll", (string arg1, UserInput.KeyState arg2) => { 
			this.btnTouch = true;
			return(true);
		});
		this.infoButton.AddOnMouseButtonCallback("TitleBtnAll", (string arg1, UserInput.KeyState arg2) => { 
			this.btnTouch = true;
			return(true);
		});
		this.infoButton.AddOnMouseUpCallback("TitleBtnAll", (string arg1, UserInput.KeyState arg2) => {
			string path = SystemScene.ExtDataLoader.GetInfoPath();
			if(path.Length <= 1) { return(true); }
			HelpUtility.Show(path);

			this.btnTouch = true;
			return(true);
		});
		
		// The more games and review handlers only return true; both buttons are hidden in onAwake.
		this.moreGames.AddOnMouseDownCallback("TitleBtnAll", (string arg1, UserInput.KeyState arg2) => { 
			return(true);
		});
		this.moreGames.AddOnMouseButtonCallback("TitleBtnAll", (string arg1, UserInput.KeyState arg2) => { 
			return(true);
		});
		this.moreGames.AddOnMouseUpCallback("TitleBtnAll", (string arg1, UserInput.KeyState arg2) => { 
			return(true);
		});

		this.review.AddOnMouseDownCallback("TitleBtnAll", (string arg1, UserInput.KeyState arg2) => {  
			return(true);
		});
		this.review.AddOnMouseButtonCallback("TitleBtnAll", (string arg1, UserInput.KeyState arg2) => { 
			return(true);
		});
		this.review.AddOnMouseUpCallback("TitleBtnAll", (string arg1, UserInput.KeyState arg2) => { 
			return(true);
		});
	}

	/// <summary>
	/// Hides the label and all dots, and clears nowLoadingFlag so the coroutine exits at the top of
	/// its next round.
	/// </summary>
	private void stopNowLoadingAnim() {
		this.nowLoading.visible = false;
		this.nLDot1.visible = false; 
		this.nLDot2.visible = false;
		this.nLDot3.visible = false;
		this.nowLoading.DirtyFlag = true;
		this.nLDot1.DirtyFlag = true; 
		this.nLDot2.DirtyFlag = true;
		this.nLDot3.DirtyFlag = true;
		this.nowLoadingFlag = false;
	}

	/// <summary>
	/// Picks the development or release base by DebugFlgChecker.IsDebugMode, then appends a file
	/// name built from the OS tag and the language; in English the name is nmw_and_en.txt.
	/// </summary>
	private string getInfoPath() {
		string path = String.Empty;

		// debugフラグ入ってる場合は開発Infoパスにする
		if(DebugFlgChecker.IsDebugMode == true) {
			path = "http://info-dev.example/walk/";
		}
		else {
			path = "http://info.example/walk/";
		}

		string local = String.Empty;
		if(LanguageChecker.IsJapanese == true) { local = "ja"; }
		else { local = "en"; }

		string os = String.Empty;

		
		os = "and";
		
		path += "nmw_" + os + "_" + local + ".txt";

		return(path);
	}
}
