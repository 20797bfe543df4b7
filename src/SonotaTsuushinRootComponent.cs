/*
 * Runs the data-transfer screen. It shows the stored user ID and password, offers a save button
 * that uploads the raw user data to a backup server, and offers a load button that downloads a
 * backup onto this device. Button handlers and coroutine callbacks mostly open dialogs and set the
 * LocalState field, and onUpdatePlaying polls that state each frame. In Playing it handles input;
 * in the other states it watches the external-data loader, upload progress, the game-data reload
 * or the restart. A download that is accepted replaces the save data and restarts to the title
 * scene. Cancel choices and errors set the state back to Playing.
 */
using System;
using UnityEngine;
using LocalExt;

public class SonotaTsuushinRootComponent : LocalMono2
{
	private TextMesh currentIdPass;
	private TanmatuIkouWindowComponent textFieldComponent;
	private NativeMessageReceiver nativeMsgReceiver;

	#region 周囲のオブジェクト
	private GameObject syncRoot;
	private SonotaMenuRootComponent syncRootComp;
	private SystemScene systemScene;

	private SimplePolygon3 koushinMark;
	#endregion

	private LocalState state;

	private static string getBCEndOshirasePath()
	{
		if (LanguageChecker.IsJapanese) {
			return "http://games.example/bgs/jp_app.html{BCInfo}";
		} else {
			return "http://games.example/bgs/en_app.html{BCInfo}";
		}
	}
	/// <summary>
	/// Defaults to an empty delegate so the back button can invoke it without a null check.
	/// </summary>
	public Action OnExit = () => {
	};

	public void SetSyncObject(SonotaMenuRootComponent go)
	{
		this.syncRoot = go.gameObject;
		this.syncRootComp = go;
	}
	
	private DataStorageService dss;

	private float animeFrames = 5f;
	private ZukanMogumonSwitchButtonComponent modoruButton;
	
	private bool isMaterialLoaded = false;

	protected override void onInit()
	{
		base.onInit();
		
		this.currentIdPass = this.GetComponentFromChildren<TextMesh> ("SonotaTsuushinIdPass");
		this.systemScene = GameObject.Find ("SystemScene").GetComponent<SystemScene> ();
		this.nativeMsgReceiver = GameObject.Find ("NativeMsgReceiver").GetComponent<NativeMessageReceiver> ();
		this.nativeMsgReceiver.InitForSonotaTsuushinRoot ();
		var dmdl = SystemScene.sys.DialogMsgDataListProp;

		
		this.koushinMark = this.GetComponentFromChildren<SimplePolygon3>("SonotaTsuushinKoushinMark");
		
		// The mark reflects IsKoushin at start and again after external data finishes downloading.
		this.checkKoushinMark ();
		
		this.modoruButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent> ("SonotaTsuushinModoru");
		// Once the state is Done, onUpdatePlaying stops handling input and Escape.
		this.modoruButton.ButtonSubmitCallback = () => {
			this.OnExit();
			this.state = SonotaTsuushinRootComponent.LocalState.Done;
		};
		
		var loadUserDataButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent> ("SonotaTsuushinLoadUserData");
		// Outside debug mode, user data already flagged IsRestored gets only a notice;
		// StoringProcess blocks input while the notice is open, and OK returns to Playing.
		// Otherwise external data starts loading, and the CheckKoushin case examines the result.
		loadUserDataButton.ButtonSubmitCallback = () => {
			
			UserData ud = AppHelper.GetUserData();
			if (DebugFlgChecker.IsDebugMode)
			{
			}
			else
			if (ud.IsRestored)
			{
				state = LocalState.StoringProcess;

				MesWin05Component.OpenOKDialog(this, () =>
				                                      {
					state = LocalState.Playing;
				},new string[]{dmdl.getData("gamen09_009").Msg});
				return;
			}
			
			state = LocalState.CheckKoushin;
			SystemScene.ExtDataLoader.LoadExternaiData(this, false);
		};
		
		var saveUserDataButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent> ("SonotaTsuushinSaveUserData");
		// StoringProcess is set first so input stops while dialogs are open. Outside debug mode, a
		// backup less than an hour after the last one is refused; for example, 40 minutes gives
		// TotalHours 0.67, which is under 1. Otherwise an info dialog is followed by two yes/no
		// confirmations; only two Yes answers reach saveToBgs, and any No returns to Playing.
		saveUserDataButton.ButtonSubmitCallback = () => {
			state = LocalState.StoringProcess;
			var ud = AppHelper.GetUserData();
			
			if (DebugFlgChecker.IsDebugMode)
			{
			}
			else
			if ((DateTime.UtcNow - ud.LastServerBackUp).TotalHours < 1)
			{
				//対策DB No.1245
				// 通信失敗をのぞいて1時間に一回
				MesWin05Component.OpenOKDialog(this, () =>
				                                      {
					state = LocalState.Playing;
				},new string[]{dmdl.getData("gamen09_015").Msg});
				return;
			}
			
			MesWin05Component.OpenOKDialog(this, () =>
			{
				MesWin05Component.OpenYesNoDialog(this,
				obj =>
				{
					if (obj == MesWin05Component.MesWin05Result.No)
					{
						state = LocalState.Playing;
					}
					else
					{
						
						MesWin05Component.OpenYesNoDialog(this,
						obj2 =>
						{
							if (obj2 == MesWin05Component.MesWin05Result.No)
							{
								state = LocalState.Playing;
							}
							else
							{
								saveToBgs();
							}
							
						}, dmdl.getData("gamen09_302").Msg);
					}
					
				}, dmdl.getData("gamen09_007").Msg);
				
			}
			                           ,new string[]{dmdl.getData("gamen09_003").Msg});
		};
		
		// Set only after every callback is wired, so no input is processed before that point.
		this.state = LocalState.Playing;
		
		var uos = new UnityObjectStore ();
		
		uos.GatherGameObjects (
			this
			,	"SonotaTsuushinBG"
			,	"SonotaTsuushinLoadUserData"
			,	"SonotaTsuushinModoru"
			,	"SonotaTsuushinSaveUserData"
			,	"SonotaTsuushinKoushin"
			);
		
		// Hidden until the language material has been applied, as on the other settings screens.
		uos.SetActive (false);
		
		this.isMaterialLoaded = false;
		
		var r = new ZukanLanguageResourceLoader (this
		                                         , "ja/Images/gamen/Materials/gamen_03_03_ja"
		                                         , "en/Images/gamen/Materials/gamen_03_03_en"
		                                         );
		
		r.StartLoading ((mat) => {
			uos.Apply ((go) => {
				go.ChangeAllMaterials (mat);
			});
			uos.SetActive (true);
			this.isMaterialLoaded = true;
		});
		
		this.dispCurrentIdPass ();
	}
	
	
	protected override void onUpdatePlaying ()
	{
		base.onUpdatePlaying ();
		
		// Polled in every state, so a load started from the load button keeps progressing while
		// dialogs are open.
		if (!SystemScene.ExtDataLoader.IsLoaded) {
			SystemScene.ExtDataLoader.UpdateLoading (this);
		}
		
		switch (this.state) {
		case LocalState.Playing:
			MouseProcess("SonotaTsuushinRootComponentProc");
			this.modoruButton.OnEscapeKeyProc();
			break;
		case LocalState.CheckKoushin:
		{
			// On a loader error, None keeps input off while the dialog with the error code is
			// open. Once loading is done, IsKoushin data gets a notice and no download; otherwise
			// loadFromBgs asks for confirmation.
			if (SystemScene.ExtDataLoader.IsError)
			{
				var dmdl = this.systemScene.DialogMsgDataListProp;
				
				state = LocalState.None;
				
				var mes = dmdl.getData("gamen09_000").Msg
					+ "(" + SystemScene.ExtDataLoader.ErrorCode + ")";
				
				MesWin05Component.OpenOKDialog(this, () =>
				                                      {
					state = LocalState.Playing;
				}
				,new string[]{mes});
			}
			else
			{
				if (SystemScene.ExtDataLoader.IsLoaded)
				{
					var dmdl = this.systemScene.DialogMsgDataListProp;
					//ここで交信されているか確認
					if (AppHelper.GetUserData().IsKoushin)
					{
						state = LocalState.None;
						MesWin05Component.OpenOKDialog(this, () =>
						                              {
							state = LocalState.Playing;
						}
						,new string[]{dmdl.getData("gamen09_209").Msg});
						return;
					}
					
					this.loadFromBgs();
				}
			}
			break;
		}
		case LocalState.StoringProcess:
			// With no DataStorageService created yet, for example while the save confirmations are
			// open, this state only blocks input.
			if (this.dss == null) {
				break;
			}
			
			
			// On an upload error, the error dialog opens and the progress window closes; otherwise
			// the progress bar follows the service's progress.
			if (this.dss.CheckUploadResultError) {
				var dmdl = this.systemScene.DialogMsgDataListProp;
				
				state = LocalState.None;
				
				var mes = dmdl.getData("gamen09_000").Msg
					+ "(" + SystemScene.ExtDataLoader.ErrorCode + ")";
				
				MesWin05Component.OpenOKDialog(this, () =>
				{
					state = LocalState.Playing;
					Debug.Log("error check!!!");
				}
				,new string[]{mes});
				MesWin06Component.CloseProgressWindow();
			}
			else
			{
				MesWin06Component.SetRatio(dss.ProcessingProgress);

			}
			break;
		case LocalState.PrepareToRestart:
		{
			// Done is set before scheduling the fade, so the fade-out is requested once rather
			// than every frame.
			this.state = LocalState.Done;
			
			SystemScene.fpp.PrepareFadeOutState(() =>
			                                    {
				DestroyThisOnLastUpdate();

				SystemScene.sys.changeScene("common/Prefabs/Scenes/TitleSceneRoot");
				
				SystemScene.aamc.StopBgmAll();
				SystemScene.aamc.StopAmbAll();

			});
			break;
		}
		case LocalState.DownloadingExtData:
		{
			var dmdl = SystemScene.sys.DialogMsgDataListProp;
			// Lost data forces the title scene. An error shows the loader's error code. A finished
			// load reloads game data, showing the version first when NoUpdate is set, and then
			// refreshes the mark.
			if (SystemScene.ExtDataLoader.IsLostDataExist)
			{
				this.systemScene.ForceChangeSceneToTitle();
			}
			else if (SystemScene.ExtDataLoader.IsError)
			{
				MesWin06Component.CloseProgressWindow();

				{
					var mes = dmdl.getData("gamen09_000").Msg
						+ "(" + SystemScene.ExtDataLoader.ErrorCode + ")";

					MesWin05Component.OpenOKDialog(this, () =>
					                                      {
						state = LocalState.Playing;
					}
					,new string[]{mes});
				}
				
			}
			else if (SystemScene.ExtDataLoader.IsLoaded)
			{
				MesWin06Component.CloseProgressWindow();
				var mes = string.Empty;
				
				if (SystemScene.ExtDataLoader.NoUpdate)
				{
					mes = dmdl.getData("gamen09_207").Msg;
					mes += Environment.NewLine + "(" + AppHelper.GetUserData().ExtDataVersion + ")";
					MesWin05Component.OpenOKDialog(this, () =>
					                               {
						state = LocalState.ReloadingGameData;
						
						this.systemScene.gameDataLoader.Unload();
						this.systemScene.gameDataLoader.StartLoading(this);
					}
					,new string[]{mes});
				}
				else
				{
					state = LocalState.ReloadingGameData;
					
					this.systemScene.gameDataLoader.Unload();
					this.systemScene.gameDataLoader.StartLoading(this);
				}
				checkKoushinMark();
			}
			break;
		}
		
		case LocalState.ReloadingGameData:
			// Waits for the game data reload, then releases the external asset bundles before
			// returning to Playing.
			if (this.systemScene.gameDataLoader.IsLoaded())
			{
				SystemScene.ExtAssetBundleMaster.ReleaseAll();
				
				state = LocalState.Playing;
			}
			break;
		default :
			break;
		}
	}
	
	private void checkKoushinMark()
	{
		if (AppHelper.GetUserData().IsKoushin)
		{
			this.koushinMark.Visible = true;
		}
		else
		{
			this.koushinMark.Visible = false;
		}
		// DirtyFlag is set in both branches so the polygon redraws with its new visibility.
		this.koushinMark.DirtyFlag = true;
	}
	
	/// <summary>
	/// Keeps StoringProcess while the confirmation is open. Yes passes that state on as backupState
	/// and holds None while the ID/password dialog is shown, so input stays blocked throughout.
	/// </summary>
	private void loadFromBgs() {
		var dmdl = this.systemScene.DialogMsgDataListProp;
		state = LocalState.StoringProcess;
		
		MesWin05Component.OpenYesNoDialog(this,
		obj =>
		{
			if (obj == MesWin05Component.MesWin05Result.No)
			{
				state = LocalState.Playing;
			}
			else
			{
				var backupState = state;
				state = LocalState.None;
				
				Debug.Log("140225_backupState = " + backupState);
				openTanmatuIkouDialog(backupState);
			}
		}, dmdl.getData("gamen09_018").Msg);
	}

	/// <summary>
	/// Opens the progress window and creates a new DataStorageService, which also enables the
	/// StoringProcess checks in onUpdatePlaying. User creation starts only when no user ID is
	/// stored, and its error shows the message with cus.ErrorCode. The upload coroutine starts in
	/// this call with the stored token and the raw user data.
	/// </summary>
	private void saveToBgs()
	{
		var dmdl = this.systemScene.DialogMsgDataListProp;
		var ud = AppHelper.GetUserData();
		
		MesWin06Component.OpenProgressWindow(this, dmdl.getData("gamen09_101").Msg);
		
		dss = new DataStorageService();
		var cus = new CreateUserService();
		
		if(CreateUserService.ReadUserId().CompareTo(string.Empty) == 0) {
			cus.StartCreateUserBgs(this
			                       , prgMes  => {
				MesWin06Component.SetMessage(dmdl.getData(prgMes).Msg);
			}
			, resMes => {
				if(cus.CheckCreateResultError) {
					MesWin05Component.OpenOKDialog(this, () =>
					{
						state = LocalState.Playing;
					},new string[]{dmdl.getData(resMes).Msg + "\n(" + cus.ErrorCode+")"});
				}
			}
			);
		}
		
		StartCoroutine(dss.UploadDataBgs(CreateUserService.ReadBgsToken(), GameDataInstance.TryLoad().GetRawUserData(), prgMes => {
			MesWin06Component.SetMessage(dmdl.getData(prgMes).Msg);
		}, resMes => {
			MesWin06Component.CloseProgressWindow();
			
			// After a successful upload, the user data is flagged IsRestored, which the load
			// button later refuses, and the completion request runs. Each failure shows the
			// message with ErrorCode_ServerErrorCode appended and returns to Playing.
			if(dss.CheckUploadResultErrorBgs == false) {
				AppHelper.GetUserData().IsRestored = true;
				StartCoroutine(dss.UploadComleteBgs(dmdl, CreateUserService.ReadBgsToken(), prgMes => {
				}, resMesCmp => {
					var msg = dss.CheckUploadCompleteResultErrorBgs? 
						string.Format("{0}\n({1})", resMesCmp , dss.ErrorCode + "_" + dss.ServerErrorCode): 
						resMesCmp;
					if(dss.CheckUploadCompleteResultErrorBgs == false) {
						// The server returns a new password, which is stored and shown before the
						// mail/close choice.
						string pass = dss.CheckUploadCompleteResultBgs.entities.password;
						CreateUserService.WritePassword(pass);
						dispCurrentIdPass();

						var isUseBc = AppHelper.IsUseBC();

						MesWin09Component.OpenYesNoDialog(this, obj =>
						{
							if (obj == MesWin09Component.MesWin09Result.Mail)
							{
								var id = CreateUserService.ReadUserId();
								var noticeMsg = dmdl.getData("gamen09_308").Msg;
								noticeMsg = DataStorageService.ReplaceIdStr(noticeMsg, id);
								noticeMsg = DataStorageService.ReplacePasswordStr(noticeMsg, pass);

								AppHelper.StartUpMail(dmdl.getData("gamen09_307").Msg, noticeMsg);
							}
							else
							{
								state = LocalState.Playing;
							}
							// Set on either choice, which starts the one-hour window the save
							// button checks.
							ud.LastServerBackUp = DateTime.UtcNow;
						}, msg);
					}
					else {
						MesWin05Component.OpenOKDialog(this, () =>
						{
							state = LocalState.Playing;
						},new string[]{msg});
						Debug.Log("140310_7 err = " + dss.CheckUploadCompleteResultErrorBgs);

					}
				}));
			}
			else {
				MesWin05Component.OpenOKDialog(this, () =>
				{
					state = LocalState.Playing;
				},new string[]{string.Format("{0}\n({1})", dmdl.getData(resMes).Msg, dss.ErrorCode + "_" + dss.ServerErrorCode)});
			}
		}));
	}

	/// <summary>
	/// Pre-fills the dialog with the stored ID and password. Yes restores backupState, creates a
	/// new service, requests the download URL with the entered password and ID, and then completes
	/// the download. Each failure shows the message with ErrorCode_ServerErrorCode and returns to
	/// Playing; No returns to Playing directly.
	/// </summary>
	private void openTanmatuIkouDialog(LocalState backupState) {
		var dmdl = this.systemScene.DialogMsgDataListProp;

		//ダイアログボックスにてパスワードを入力させる。
		TanmatuIkouWindowComponent.SetDefaultUserId(CreateUserService.ReadUserId());
		TanmatuIkouWindowComponent.SetDefaultPass(CreateUserService.ReadPassWord());
		TanmatuIkouWindowComponent.OpenYesNoDialog(this, (arg) => {
			if(arg == TanmatuIkouWindowComponent.TanmatuIkouWinResult.Yes) {
				MesWin06Component.OpenProgressWindow(this, dmdl.getData("gamen09_101").Msg);
				state = backupState;

				dss = new DataStorageService();

				StartCoroutine(dss.GetDownloadUrlBgs(this, CreateUserService.ReadBgsToken()
				                                     , TanmatuIkouWindowComponent.GetPassString()
				                                     , TanmatuIkouWindowComponent.GetUserIdString()
				                                     , prgMes => {
					MesWin06Component.SetMessage(dmdl.getData(prgMes).Msg);
				}, resMes => {
					MesWin06Component.CloseProgressWindow();
					
					if(dss.CheckDownloadUrlResultErrorBgs == false) {
						StartCoroutine(dss.DownloadComleteBgs(
							CreateUserService.ReadBgsToken()
							, TanmatuIkouWindowComponent.GetUserIdString()
							, prgMesCmp => {
								MesWin06Component.SetMessage(dmdl.getData(prgMesCmp).Msg);
							}
							, resMesCmp => {
								Debug.Log("140313_DL_1");

								if(dss.CheckDownloadCompleteResultErrorBgs == false) {
									Debug.Log("140313_DL_2");

									MesWin06Component.CloseProgressWindow();
									Debug.Log("140313_DL dss.CheckDownloadUrlResultBgs = " + dss.CheckDownloadUrlResultBgs);
									Debug.Log("140313_dss.CheckDownloadUrlResultBgs.CheckDownloadDataResultError = " + dss.CheckDownloadUrlResultBgs.CheckDownloadDataResultError);

									if(dss.CheckDownloadUrlResultBgs != null 
									   && dss.CheckDownloadUrlResultBgs.CheckDownloadDataResultError == false) {
										Debug.Log("140313_DL_3");
										var ud = AppHelper.GetUserData();
										ud.HukugenFlag = true;
										// Download data of length 9999 is rejected: an error
										// dialog opens, RawSaveData is left unchanged and OK
										// returns to Playing. A length of 10000 or more replaces
										// RawSaveData.
										var size = 1 * dss.CheckDownloadUrlResultBgs.CheckDownloadData.Length;
										Debug.Log("size = " + size);
										//対策DB No.751
										//サイズ10k以下なら復号失敗と同じように扱うようにする
										if (size >= 10000)
										{
											ud.RawSaveData = dss.CheckDownloadUrlResultBgs.CheckDownloadData;
										}
										else
										{
											MesWin05Component.OpenOKDialog(this, () =>
											{
												state = LocalState.Playing;
											}, new String[]{string.Format("{0}\n({1})", dmdl.getData("gamen09_022").Msg, 10000 + 8)});
											return;

										}
										// OK leads to PrepareToRestart, which onUpdatePlaying
										// turns into a fade-out and a switch to the title scene.
										MesWin05Component.OpenOKDialog(this, () =>
										{
											Debug.Log("140313_DL_4");
											state = LocalState.PrepareToRestart;
										},new string[]{dmdl.getData(resMesCmp).Msg});
									}
									else {
										Debug.Log("140313_DL_5");
										MesWin05Component.OpenOKDialog(this, () =>
										{
											state = LocalState.Playing;
										},new string[]{string.Format("{0}\n({1})", dmdl.getData(resMesCmp).Msg, dss.ErrorCode + "_" + dss.ServerErrorCode)});
									}
								}
								else {
									Debug.Log("140313_DL_6");
									MesWin05Component.OpenOKDialog(this, () =>
									{
										state = LocalState.Playing;
									},new string[]{string.Format("{0}\n({1})", dmdl.getData(resMesCmp).Msg, dss.ErrorCode + "_" + dss.ServerErrorCode)});
								}
							}
							));
					}
					else {
						Debug.Log("140313_DL_7");
						MesWin05Component.OpenOKDialog(this, () =>
						{
							state = LocalState.Playing;
						},new string[]{string.Format("{0}\n({1})", dmdl.getData(resMes).Msg, dss.ErrorCode + "_" + dss.ServerErrorCode)});
					}
				}));
			}
			else {
				state = LocalState.Playing;
			}
		}, dmdl.getData("gamen09_305").Msg);
	}
	
	/// <summary>
	/// If either the ID or the password is empty, a fixed message is shown; otherwise the message
	/// template is shown with the ID and password substituted into it.
	/// </summary>
	private void dispCurrentIdPass() {
		var id = CreateUserService.ReadUserId();
		var pass = CreateUserService.ReadPassWord();
		var dmdl = this.systemScene.DialogMsgDataListProp;
		
		if(id == string.Empty || pass == string.Empty) {
			currentIdPass.text = dmdl.getData("gamen03_000").Msg;
		}
		else {
			var noticeMsg = dmdl.getData("gamen09_308").Msg;
			noticeMsg = DataStorageService.ReplaceIdStr(noticeMsg, id);
			noticeMsg = DataStorageService.ReplacePasswordStr(noticeMsg, pass);
			currentIdPass.text = noticeMsg;
		}
	}

	private enum LocalState
	{
		None = 0,
		
		Playing = 1,
		
		Done = 2,
		
		PrepareToRestart = 3,
		
		StoringProcess = 4,
		
		DownloadingExtData = 5,
		
		ReloadingGameData = 6,
		
		CheckKoushin = 7,
	}
}
