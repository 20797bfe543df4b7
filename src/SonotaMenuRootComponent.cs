/*
 * Runs a menu with a back button, a debug toggle and several buttons that each open a submenu.
 * onInit wires every button and hides the menu's objects. It shows them only after the
 * language-specific material has been loaded and applied, and input is ignored until then. Each
 * submenu opens the same way: the menu's active children are stored and hidden, state becomes None
 * so onUpdatePlaying handles no input, and a prefab is loaded and instantiated. The submenu's
 * OnExit restores the saved state and the children. onUpdatePlaying also runs a progress bar test
 * sequence.
 */
using UnityEngine;
using Local;
using LocalExt;

public class SonotaMenuRootComponent : LocalMono2
{
	MesWin07Component mesWin07 = new MesWin07Component();
	private ResourceLoader<GameObject> tutorialListLoader = new ResourceLoader<GameObject>();


	enum LocalState
	{
		None,
		Playing,
		ProgressTest,
		ProgressTest2,
		ProgressTest3,
		Debugging,
		Done
	}
	
	private GameObject tutorialList;
	private TutorialList tutorialListComponent;
	
	private float fadeInFrames = 5.0f;
	
	/// <summary>
	/// Defaults to an empty action, so the back button handler can Invoke it when nothing has been
	/// assigned.
	/// </summary>
	public System.Action OnExit = () => {};
	

	SimplePolygon3 koushinMark = null;

	SystemScene systemScene = null;
	
	private LocalState state = LocalState.None;

	/// <summary>
	/// The ratio driven through the three ProgressTest states.
	/// </summary>
	private float progTestValue = 0f;

	UserData userData;

	ZukanMogumonSwitchButtonComponent debugButton;

	ZukanMogumonSwitchButtonComponent modoruButton;

	private bool isMaterialLoaded;
	
	protected override void onInit()
	{
		base.onInit();

		userData = AppHelper.GetUserData();
		
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

		state = LocalState.Playing;

		koushinMark = this.GetComponentFromChildren<SimplePolygon3>("SonotaMenuKoushinMark");

		CheckKoushinMark();

		modoruButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaMenuModoru");
		
		// Back invokes OnExit and then sets Done. onUpdatePlaying has no case for Done, so input
		// stops.
		modoruButton.ButtonSubmitCallback = () => {
			OnExit.Invoke();
			state = LocalState.Done;
		};

		debugButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaMenuDebug");

		// Enters Debugging only in debug mode and only while the debug display is off.
		debugButton.ButtonSubmitCallback = delegate
		{
			if(DebugFlgChecker.IsDebugMode == true && systemScene.DebugDisp.isDebugDisplay == false)
			{
				state = LocalState.Debugging;
				SystemScene.sys.DebugDisp.SwitchDebugDisplay();
			}
		};

		// In Debugging only this callback group is processed, so pressing the debug button again
		// returns to Playing and toggles the display back. The callback returns false.
		this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaMenuDebug").AddOnMouseDownCallback("SonotaMenuRootComponentDebug", (string arg1, UserInput.KeyState arg2) => { state = LocalState.Playing; SystemScene.sys.DebugDisp.SwitchDebugDisplay(); return false; });

		
		this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaMenuTsuushin").ButtonSubmitCallback = () => {
			// Storing and hiding the children, then setting state to None, keeps this menu from
			// showing or taking input while the submenu is open.
			StoreActiveChildren();
			SetActiveStoredChildren(false);
			
			// The captured backupState is what OnExit restores, so the menu goes back to whatever
			// state it was in when the button was pressed.
			LocalState backupState = state;
			state = LocalState.None;
			ResourceLoader<Object> list = new ResourceLoader<Object>();
			list.StartLoading(this, "common/Prefabs/Sonota/SonotaTsuushinRoot", (obj) => {
				GameObject instance = Instantiate(list.Resource) as GameObject;
				instance.transform.parent = SystemScene.InstantiateObjects.transform;
				SonotaTsuushinRootComponent root = instance.GetComponent<SonotaTsuushinRootComponent>();
				root.SetSyncObject(this);
				root.OnExit = () => {
					root.DestroyThisOnLastUpdate();
					
					state = backupState;
					SetActiveStoredChildren(true);
					ReleaseStoredChildren();

					// The mark is checked again on return from this screen and from the tutorial
					// list, but not from the sound screen.
					CheckKoushinMark();
				};
			}, false);
		};
		
		this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaMenuSound").ButtonSubmitCallback = () => {
			StoreActiveChildren();
			SetActiveStoredChildren(false);
			
			LocalState backupState = state;
			state = LocalState.None;

			// If map BGM is not already playing, it is started for the sound screen and RestoreBGM
			// is called on exit. Otherwise the music is left as it is.
			bool isMapBGM = SystemScene.aamc.IsPlayingMapBGM();
			if (!isMapBGM)
			{
				SystemScene.aamc.ChangeMapBGM(AppHelper.GetUserData());
			}
			ResourceLoader<Object> list = new ResourceLoader<Object>();
			list.StartLoading(this, "common/Prefabs/Sonota/SonotaSoundRoot", (obj) => {
				GameObject instance = Instantiate(list.Resource) as GameObject;
				instance.transform.parent = SystemScene.InstantiateObjects.transform;
				SonotaSoundRootComponent root = instance.GetComponent<SonotaSoundRootComponent>();
				root.OnExit = () => {
					if (!isMapBGM)
					{
						SystemScene.aamc.RestoreBGM();
					}

					root.DestroyThisOnLastUpdate();
					
					state = backupState;
					SetActiveStoredChildren(true);
					ReleaseStoredChildren();
				};
			}, false);
		};

		// The button gets a handler only in Japanese. In other languages the same object is
		// deactivated once the material has loaded.
		if(LanguageChecker.IsJapanese == true)
		{
			this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaMenuOtoiawase").ButtonSubmitCallback = delegate
			{
				Application.OpenURL("http://support.example/mb/contact/user/");
			};
		}
		
		this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaMenuAsobikata").ButtonSubmitCallback = () => {
			StoreActiveChildren();
			SetActiveStoredChildren(false);
			
			LocalState backupState = state;
			state = LocalState.None;
			
			ResourceLoader<Object> list = new ResourceLoader<Object>();
			list.StartLoading(this, "common/Prefabs/TutorialList", (obj) => {
				GameObject instance = Instantiate(list.Resource) as GameObject;
				instance.transform.parent = SystemScene.InstantiateObjects.transform;
				TutorialList root = instance.GetComponent<TutorialList>();
				root.Parent = this;
				root.OnExit = () => {
					root.DestroyThisOnLastUpdate();

					state = backupState;
					SetActiveStoredChildren(true);
					ReleaseStoredChildren();
					
					CheckKoushinMark();
				};
			}, false);
		};
		
		
		UnityObjectStore objects = new UnityObjectStore();
		
		
		// The ED entry is included only after the ending is done. All gathered objects stay
		// inactive until the material arrives.
		if(userData.IsEndingDone)
		{
			objects.GatherGameObjects( this, new string[] { "SonotaMenuAsobikata",
																		"SonotaMenuBG",
																		"SonotaMenuModoru",
																		"SonotaMenuOtoiawase",
																		"SonotaMenuSound",
																		"SonotaMenuTsuushin",
																		"SonotaMenuOP",
																		"SonotaMenuED"});
		}
		else
		{
			objects.GatherGameObjects( this, new string[] { "SonotaMenuAsobikata",
																		"SonotaMenuBG",
																		"SonotaMenuModoru",
																		"SonotaMenuOtoiawase",
																		"SonotaMenuSound",
																		"SonotaMenuTsuushin",
																		"SonotaMenuOP"});
		
		}

		
		objects.SetActive(false);
		
		
		isMaterialLoaded = false;
		
		ZukanLanguageResourceLoader materialLoader = new ZukanLanguageResourceLoader(this
														,"ja/Images/gamen/Materials/gamen_03_01_ja"
														,"en/Images/gamen/Materials/gamen_03_01_en");
		
		// When the material has loaded, every gathered object gets it and is shown, and
		// isMaterialLoaded then lets Playing take input.
		materialLoader.StartLoading((Material mat) => {
			
			objects.Apply((go) => {
				go.ChangeAllMaterials(mat);
			});
			
			objects.SetActive(true);
			
			
			if(LanguageChecker.IsJapanese == false)
			{
				
				SimplePolygon3 sonotaMenuOtoiawase = this.GetComponentFromChildren<SimplePolygon3>("SonotaMenuOtoiawase");
				sonotaMenuOtoiawase.gameObject.SetActive(false);
			}
			
			
			isMaterialLoaded = true;
		});
		
		
		// Debugでなかったら，デバッグボタンの表示を消す.
		if(DebugFlgChecker.IsDebugMode == false)
		{
			// Outside debug mode, the debug button is hidden.
			debugButton.gameObject.SetActiveRecursively(false);
		}
	}

	public void SMR_SetActiveRecursively(bool b)
	{
		// Reactivating the whole tree would show the debug button again, so it is hidden once more
		// outside debug mode.
		gameObject.SetActiveRecursively(b);

		if(DebugFlgChecker.IsDebugMode == false)
		{
			debugButton.gameObject.SetActiveRecursively(false);
		}
	}
	
	protected override void onUpdatePlaying()
	{
		base.onUpdatePlaying();
		
		switch (state)
		{
		case LocalState.ProgressTest:
			
			// The test bar rises by 0.005 per frame to 0.9 (about 180 frames), falls by 0.0075 per
			// frame to 0.1 (about 107 frames), then rises by 0.01 per frame to 1.0 (about 90
			// frames). The message changes at each turn.
			progTestValue += 0.005f;

			MesWin06Component.SetRatio(progTestValue);
			
			if (progTestValue >= 0.9f)
			{
				MesWin06Component.SetMessage("やっぱ無理……");
				state = LocalState.ProgressTest2;
			}
			break;
			
		case LocalState.ProgressTest2:
			
			progTestValue -= 0.0075f;
			MesWin06Component.SetRatio(progTestValue);
			
			if (progTestValue <= 0.1f)
			{
				MesWin06Component.SetMessage("そんなことはなかった");
				state = LocalState.ProgressTest3;
			}
			break;
			
		case LocalState.ProgressTest3:
			
			progTestValue += 0.01f;
			MesWin06Component.SetRatio(progTestValue);
			
			if(progTestValue >= 1.0f)
			{
				// The window closes and an OK dialog opens. State becomes Playing at once and is
				// set to Playing again when OK is pressed.
				state = LocalState.None;
				MesWin06Component.CloseProgressWindow();
				MesWin05Component.OpenOKDialog(this, () => {
					state = LocalState.Playing;
				},
				"Done.");
				
				state = LocalState.Playing;
			}
			break;
			
		case LocalState.Playing:

			// Input is ignored until the menu material has been applied.
			if(isMaterialLoaded == false)
			{
				return;
			}

			MouseProcess("SonotaMenuRootComponent");
			
			// The escape key acts as the back button.
			modoruButton.OnEscapeKeyProc();
			
			break;

		case LocalState.Debugging:

			if(DebugFlgChecker.IsDebugMode == true)
			{
				MouseProcess("SonotaMenuRootComponentDebug");
			}
			break;
		}
	}
	
	public void CheckKoushinMark()
	{
		// Shows the mark when the user data's IsKoushin is set and hides it otherwise. It runs at
		// init and after returning from some submenus.
		if(AppHelper.GetUserData().IsKoushin == true)
		{
			koushinMark.Visible = true;
			Debug.Log("koushinMark.Visible = true;");
		}
		else
		{
			koushinMark.Visible = false;
			Debug.Log("koushinMark.Visible = false;");
		}

		koushinMark.DirtyFlag = true;
	}
	
}
