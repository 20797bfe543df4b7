/*
 * Runs the tutorial list screen. onAwake finds the shared scene objects and wires the end button
 * and scroll area to mouse callbacks. onStart hides everything and loads a material chosen by
 * language. onUpdate waits until both the plate parent reports IsLoaded and that material is done,
 * then applies the material to the plates, enters Update and shows the screen. In Update, each
 * frame maps the back key to the end button and re-runs mouse processing for the plate and screen
 * callback groups. Tapping a plate opens a help dialog while the state is parked at None, and
 * releasing the end button tears the screen down and calls OnExit.
 */
using System;
using UnityEngine;
using LocalExt;

public class TutorialList : LocalMono
{
	public const int HoshiNum = 5;

	private SimplePolygon pageTitle;
	private UnityEngine.GameObject upperMargin;
	public SonotaMenuRootComponent Parent;
	private SimplePolygon frame;
	private bool isFirstSelectDone;
	private MesWin07Component mesWin07 = new MesWin07Component();
	private UserData userData;
	private SystemScene systemScene;
	private bool isEndStart;
	/// <summary>
	/// isEndStart is raised by a press on the end button and dropped in Update on any frame where
	/// isEndTouch was not set again, so the hold and release callbacks act only on a press that
	/// began on the button.
	/// </summary>
	private bool isEndTouch;
	private bool isNigasuStart;
	private bool isNigasuTouch;
	private bool isParamActive;
	private SimplePolygon m_collision;
	private UnityEngine.GameObject m_plateParent;
	private TutorialListPlateParent plateParentComponent;
	private SimplePolygon endButton;
	private ListFrameComponent frameComponent;
	private SimplePolygon listBg;
	private TutorialData currentTutorialData;
	private int currentTutorialNo;
	private ResourceLoader<Material> gamenMatLoader;
	private ResourceLoader<Texture> texLoader;
	private State state;
	private EnumSortType sortType;
	private bool isShoujun;
	private UnityEngine.GameObject keyItemParent;

	/// <summary>
	/// Called last by end(), after teardown; the empty default lets it be invoked without a null
	/// check.
	/// </summary>
	public System.Action OnExit = () => { };

	public enum Category
	{
		nameko = 0,
		Drink,
		ExFood,
		CategoryNum
	}

	public enum EnumSortType
	{
		Ohukuro = 0,
		Hosonaga,
		Stamina,
		Sweet,
		Spicy,
		Rich,
		Num,
		Max
	}

	/// <summary>
	/// onAwake starts in WaitPlateLoading, begin() moves to Update, and None stops all per-frame
	/// handling while a help dialog is open and after exit.
	/// </summary>
	private enum State
	{
		None = 0,
		Loading,
		WaitPlateLoading,
		Update
	}

	public bool IsShoujun
	{
		get { return isShoujun; }
		set { isShoujun = value; }
	}

	/// <summary>
	/// Read by the plate parent when it restores and re-sorts the list, and written from the saved
	/// scroll parameters.
	/// </summary>
	public EnumSortType SortType
	{
		get { return sortType; }
		set { sortType = value; }
	}

	/// <summary>
	/// GameObject.Find returns null for missing or inactive objects, so ListFrameParent,
	/// KeyItemParent, SystemScene, UpperMarginWood and PlateParent must already be active in the
	/// scene, or the GetComponent calls that follow will throw.
	/// </summary>
	protected override void onAwake()
	{
		base.onAwake();

		isParamActive = false;
		userData = AppHelper.GetUserData();
		texLoader = new ResourceLoader<Texture>();
		frameComponent = UnityEngine.GameObject.Find("ListFrameParent").GetComponent<ListFrameComponent>();
		keyItemParent = UnityEngine.GameObject.Find("KeyItemParent");
		systemScene = UnityEngine.GameObject.Find("SystemScene").GetComponent<SystemScene>();
		upperMargin = UnityEngine.GameObject.Find("UpperMarginWood");
		pageTitle = this.GetComponentFromChildren<SimplePolygon>("PageTitle");
		frame = this.GetComponentFromChildren<SimplePolygon>("ListFrame");
		endButton = this.GetComponentFromChildren<SimplePolygon>("EndButton");
		// 864 is the released texture offset; onEndButtonButton switches to 944 while the button
		// is held.
		endButton.TextureSourceTop = 864;
		endButton.DirtyFlag = true;
		listBg = this.GetComponentFromChildren<SimplePolygon>("ListBg");
		m_plateParent = UnityEngine.GameObject.Find("PlateParent");
		plateParentComponent = m_plateParent.GetComponent<TutorialListPlateParent>();
		isShoujun = false;
		// The tag must equal the group name passed to MouseProcess in onUpdate, so callbacks fired
		// for another group are ignored.
		endButton.AddOnMouseDownCallback("TutorialListAll", (arg1, arg2) =>
		{
			if (arg1.CompareTo("TutorialListAll") != 0) { return true; }
			isEndStart = true;
			isEndTouch = true;
			onEndButtonDown();
			return true;
		});
		endButton.AddOnMouseButtonCallback("TutorialListAll", (arg1, arg2) =>
		{
			if (arg1.CompareTo("TutorialListAll") != 0) { return true; }
			if (!isEndStart)
			{
				return true;
			}
			onEndButtonButton();
			return true;
		});
		endButton.AddOnMouseUpCallback("TutorialListAll", (arg1, arg2) =>
		{
			if (arg1.CompareTo("TutorialListAll") != 0) { return true; }
			if (!isEndStart)
			{
				return true;
			}
			onEndButtonUp();
			return true;
		});
		m_collision = this.GetComponentFromChildren<SimplePolygon>("ListCollision");
		// Drags over the list area are passed straight to the plate parent to scroll the plates.
		m_collision.AddMouseCallback((ket, str) =>
		{
			if (str.CompareTo("TutorialListAll") != 0) { return; }
			plateParentComponent.ScrollMove(ket);

		});
		state = State.WaitPlateLoading;
	}

	protected override void onStart()
	{
		base.onStart();
		isFirstSelectDone = false;
		gamenMatLoader = new ResourceLoader<Material>();
		string path = string.Empty;
		if (LanguageChecker.IsJapanese)
		{
			path = "ja/Images/gamen/Materials/gamen_02_06_ja";
		}
		else
		{
			path = "en/Images/gamen/Materials/gamen_02_06_en";
		}
		setVisible(false);
		// The material reaches this screen's own parts here, but the plates get it only in
		// onUpdate, because they may not be instantiated yet when loading finishes.
		gamenMatLoader.StartLoading(this, path, (arg) =>
		{
			Material mat = gamenMatLoader.Resource;
			listBg.SetMaterial(mat);
			endButton.SetMaterial(mat);
			frameComponent.SetMaterial(mat);
			frame.SetMaterial(mat);
			pageTitle.SetMaterial(mat);
		});
	}

	protected override void onUpdate()
	{
		base.onUpdate();
		// The button image is reset every frame before input runs, so the pressed offset shows
		// only on frames where the hold callback fires.
		buttonPressReset();

		switch (state)
		{
			case State.Loading:
				{
				}
				break;
			// Both waits must clear in the same frame. For example, if the material finishes
			// before the plates, the screen stays hidden until the plate parent sets IsLoaded.
			case State.WaitPlateLoading:
				if (plateParentComponent.IsLoaded == false)
				{
					break;
				}
				if (gamenMatLoader.IsDone == false)
				{
					break;
				}
				plateParentComponent.SetMaterial(gamenMatLoader.Resource);
				begin();
				setVisible(true);

				break;
			case State.Update:
				if (SystemScene.IsNoneState)
				{
					break;
				}
				// The back key is routed through the same down, hold and up handlers as the end
				// button.
				onBackKeyDown(() =>
				{
					onEndButtonDown();
				});

				onBackKeyButton(() =>
				{
					onEndButtonButton();
				});

				onBackKeyUp(() =>
				{
					onEndButtonUp();
				});


				// Touch flags are cleared before MouseProcess, so after it runs they are true only
				// if a callback fired this frame.
				plateParentComponent.IsTouch = false;
				isNigasuTouch = false;
				isEndTouch = false;
				MouseProcess("TutorialListPlateSel");
				MouseProcess("TutorialListAll");

				if (isNigasuTouch == false)
				{
					isNigasuStart = false;
				}
				if (isEndTouch == false)
				{
					isEndStart = false;
				}
				// On the falling edge (touched last frame, not this one), Release is called once,
				// and then the previous-touch flag is updated for the next frame.
				if (plateParentComponent.IsTouchPrev && plateParentComponent.IsTouch == false)
				{
					plateParentComponent.Release();
				}
				plateParentComponent.IsTouchPrev = plateParentComponent.IsTouch;
				break;
		}
	}

	/// <summary>
	/// Returns false and changes nothing if any cached part is null; upperMargin is not checked.
	/// </summary>
	public bool setVisible(bool b)
	{
		if (endButton == null) { return false; }
		if (listBg == null) { return false; }
		if (frameComponent == null) { return false; }
		if (plateParentComponent == null) { return false; }
		if (frame == null) { return false; }
		if (pageTitle == null) { return false; }

		pageTitle.visible = b;
		endButton.visible = b;
		listBg.visible = b;
		frame.visible = b;
		pageTitle.DirtyFlag = true;
		endButton.DirtyFlag = true;
		listBg.DirtyFlag = true;
		frame.DirtyFlag = true;
		frameComponent.setVisible(b);
		plateParentComponent.SetVisible(b);
		upperMargin.SetActive(b);

		return true;
	}

	public void DestroySafety()
	{
		plateParentComponent.DestroySafety();
		destroySafety(this.gameObject);
	}

	/// <summary>
	/// Must run after the plates are instantiated; the plate parent calls it at the end of its
	/// setup.
	/// </summary>
	public void setCallback()
	{
		for (int i = 0; i < plateParentComponent.PlatesNum; ++i)
		{
			// n copies the loop variable so that each closure keeps its own plate index instead of
			// sharing i.
			int n = i;
			plateParentComponent.PlateComponent[n].Col.AddOnMouseDownCallback("TutorialListPlateSel", (arg1, arg2) =>
			{
				Vector3 origin = UserInput.MousePositionRay.origin;
				// ±336 is half of the plate parent's 672-high window, so taps on plates scrolled
				// outside the visible list are ignored.
				if (origin.y > 336f || origin.y < -336f)
				{
					return true;
				}

				if (arg1.CompareTo("TutorialListPlateSel") != 0) { return true; }
				if (plateParentComponent.IsClick == false) { return true; }
				return true;
			});
			plateParentComponent.PlateComponent[n].Col.AddOnMouseUpCallback("TutorialListPlateSel", (arg1, arg2) =>
			{
				Vector3 origin = UserInput.MousePositionRay.origin;
				if (origin.y > 336f || origin.y < -336f)
				{
					return true;
				}

				if (plateParentComponent.IsClick == false) { return true; }
				if (arg1.CompareTo("TutorialListPlateSel") != 0) { return true; }
				currentTutorialNo = n;
				// GetData maps visible slot n to row startId + n; for example, slot 2 with startId
				// 5 returns row 7.
				CTutorialListDispData data = plateParentComponent.GetData(n);
				TutorialDataList tutorialDataList = systemScene.TutorialDataListProp;
				string tutorialId = data.TutorialId;
				// The state is parked at None so Update ignores input while the dialog is open,
				// and the dialog's close callback restores it.
				State backupState = state;
				state = State.None;
				systemScene.TutorialCodeProp.OpenHelpDialog(userData, tutorialId, () =>
				{
					state = backupState;
				}, true);
				return true;
			});
		}
	}

	private void buttonPressReset()
	{

		endButton.TextureSourceTop = 864;
		endButton.DirtyFlag = true;
	}

	private void FadeIn()
	{
		endButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount(), () => { });
		listBg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		frameComponent.FadeIn();
	}

	/// <summary>
	/// Destruction and asset unloading wait until the end button's fade-out finishes.
	/// </summary>
	private void FadeOut()
	{
		endButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () =>
		{
			DestroySafety();
			Resources.UnloadUnusedAssets();
		});
		listBg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		plateParentComponent.FadeOut();
		frameComponent.FadeOut();
	}

	/// <summary>
	/// The end button and scroll area colliders are turned on only as Update starts, so they take
	/// no touches while loading.
	/// </summary>
	private void begin()
	{
		setCollidorActive(false);
		state = State.Update;
		setCollidorActive(true);
	}

	/// <summary>
	/// Colliders are disabled before the objects are destroyed, and OnExit runs only after the
	/// assets are unloaded.
	/// </summary>
	private void end()
	{
		setCollidorActive(false);
		DestroySafety();
		Resources.UnloadUnusedAssets();
		OnExit();
	}

	private void setCollidorActive(bool b)
	{
		endButton.IsMeshCollider = b;
		m_collision.IsMeshCollider = b;
	}

	/// <summary>
	/// The state is set to None after end() so later onUpdate calls do nothing on the torn-down
	/// screen.
	/// </summary>
	private void onEndButtonUp()
	{
		end();
		state = State.None;
		scanScrollParam();
	}

	private void onEndButtonButton()
	{
		// Shows the pressed offset and marks the touch so isEndStart survives this frame's reset.
		endButton.TextureSourceTop = 944;
		endButton.DirtyFlag = true;
		isEndTouch = true;

	}

	private void onEndButtonDown()
	{
		SystemScene.aamc.PlayButtonClick();
	}

	/// <summary>
	/// Writes the plate parent's scroll position and the sort settings to the debug log.
	/// </summary>
	private void scanScrollParam()
	{
		UnityEngine.Debug.Log("scanScrollParam startId : " + plateParentComponent.StartId);
		UnityEngine.Debug.Log("scanScrollParam startPos : " + plateParentComponent.StartPos);
		UnityEngine.Debug.Log("scanScrollParam move : " + plateParentComponent.Move);
		UnityEngine.Debug.Log("scanScrollParam sortType : " + (int)sortType);
		UnityEngine.Debug.Log("scanScrollParam isShoujun : " + isShoujun);
	}
}
