/*
 * Runs a sound settings screen with two volume levels, BGM and SE, each an integer from 0 to 5
 * kept in the user's config save data. A level changes through the minus/plus buttons or through a
 * click on a slider's collision polygon, whose horizontal hit position is mapped to a level. Every
 * change goes through the bgmvol/sevol setters, which apply the volume to the audio manager and
 * store it, and then sets the dirty flag so onRedraw moves the knob. The screen's objects stay
 * hidden until the language-specific material finishes loading. The back button or Escape unloads
 * unused assets, runs OnExit and moves the state to Done.
 */
using System;
using UnityEngine;
using LocalExt;

public class SonotaSoundRootComponent : LocalMono2 {
	private bool isSyncRootSetActiveFalse;

	private SystemScene systemScene;
	public SimplePolygon3 BGMVolume;
	public SimplePolygon3 SEVolume;

	private SimplePolygon bgmCollision;
	private SimplePolygon seCollision;

	/// <summary>
	/// Reads 0 when there is no user data. The setter ignores values outside 0..5, so minus at
	/// level 0 or plus at level 5 leaves the level as it is. The audio volume is level / 5, so
	/// level 3 gives 0.6.
	/// </summary>
	private int bgmvol {
		get {return ud == null? 0 : ud.ConfigSaveDataProp.BgmVol;}
		set {
			if(ud == null) {return;}
			if(value < 0 || value > 5) {return;}

			SystemScene.aamc.SetBGMVolume(value / 5.0f);
			ud.ConfigSaveDataProp.BgmVol = value;
		}
	}
	/// <summary>
	/// Follows the same rules as bgmvol but drives and stores the sound-effect volume.
	/// </summary>
	private int sevol {
		get {return ud == null? 0 : ud.ConfigSaveDataProp.SeVol;}
		set {
			if(ud == null) {return;}
			if(value < 0 || value > 5) {return;}
			SystemScene.aamc.SetSEVolume(value / 5.0f);
			ud.ConfigSaveDataProp.SeVol = value;
		}
	}

	private SonotaSoundRootComponent.LocalState state;
	private GameObject syncRoot;
	private UserData ud;
	private float animeFrames = 5;

	private ZukanMogumonSwitchButtonComponent modoruButton;

	/// <summary>
	/// Defaults to an empty delegate so end can invoke it without a null check.
	/// </summary>
	public Action OnExit = () => {
	};

	private bool isMaterialLoaded = false;

	protected override void onInit ()
	{
		base.onInit ();

		this.state = LocalState.Playing;
		this.ud = AppHelper.GetUserData();
		this.bgmCollision = this.GetComponentFromChildren<SimplePolygon>("BgmCollision");
		this.seCollision = this.GetComponentFromChildren<SimplePolygon>("SeCollision");

		// Both polygons register under the same key that onUpdatePlaying passes to MouseProcess
		// each frame.
		this.bgmCollision.AddOnMouseButtonCallback("SonotaSoundProcess", (_, __) => {
			this.OnMouseDownForBgmVolume();
			return true;
		});
		
		this.seCollision.AddOnMouseButtonCallback("SonotaSoundProcess", (_, __) => {
			this.OnMouseDownForSeVolume();
			return true;
		});
		
		// Each step goes through the setter, so a step past 0 or 5 is dropped, and then a redraw
		// is requested either way.
		this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaSoundBGMVolMinus").ButtonSubmitCallback = () => {
			--this.bgmvol;
			this.SetDirtyFlag();
		};
		this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaSoundBGMVolPlus").ButtonSubmitCallback = () => {
			++this.bgmvol;
			this.SetDirtyFlag();
		};
		this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaSoundSEVolMinus").ButtonSubmitCallback = () => {
			--this.sevol;
			this.SetDirtyFlag();
		};
		this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaSoundSEVolPlus").ButtonSubmitCallback = () => {
			++this.sevol;
			this.SetDirtyFlag();
		};

		this.systemScene = GameObject.Find ("SystemScene").GetComponent<SystemScene> ();

		this.modoruButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent> ("SonotaSoundModoru");
		this.modoruButton.ButtonSubmitCallback = () => {
			this.end ();
		};


		
		// Places both knobs at the saved levels on the first redraw.
		this.SetDirtyFlag ();
		
		var uos = new UnityObjectStore ();
		uos.GatherGameObjects (
			this
			, "SonotaSoundBG"
			, "SonotaSoundBGMVol"
			, "SonotaSoundBGMVolMinus"
			, "SonotaSoundBGMVolPlus"
			, "SonotaSoundModoru"
			, "SonotaSoundSEVol"
			, "SonotaSoundSEVolMinus"
			, "SonotaSoundSEVolPlus"
			);

		// The gathered objects stay hidden until the material arrives; the load callback puts it
		// on every gathered object and only then shows them.
		uos.SetActive (false);

		this.isMaterialLoaded = false;

		var r = new ZukanLanguageResourceLoader (this
		                                         , "ja/Images/gamen/Materials/gamen_03_02_ja"
		                                         , "en/Images/gamen/Materials/gamen_03_02_en"
		                                         );

		r.StartLoading ((mat) => {
			uos.Apply ((go) => {
				go.ChangeAllMaterials (mat);
			});
			uos.SetActive (true);
			this.isMaterialLoaded = true;
		});
	}

	/// <summary>
	/// Maps the ray's x to a level and clamps it to 0..5. For example, x = -145 gives 0, x = 0
	/// gives 145 / 57.6 = 2.52, truncated to 2, and x = 145 gives 5.03, truncated to 5.
	/// </summary>
	private void OnMouseDownForBgmVolume()
	{
		var x = (int) ((UserInput.MousePositionRay.origin.x + 145f) / 57.6f);
		if (x < 0)
		{
			x = 0;
		}
		else if (x > 5)
		{
			x = 5;
		}


		this.bgmvol = x;
		this.SetDirtyFlag();
	}

	/// <summary>
	/// Uses the same mapping as the BGM slider; the y value read here plays no part in the level.
	/// </summary>
	private void OnMouseDownForSeVolume()
	{
		var y = UserInput.MousePositionRay.origin.y;
		var x = (int) ((UserInput.MousePositionRay.origin.x + 145f) / 57.6f);
		if (x < 0)
		{
			x = 0;
		}
		else if (x > 5)
		{
			x = 5;
		}


		this.sevol = x;
		this.SetDirtyFlag();
	}

	/// <summary>
	/// Knob x = level * 58 - 145, so level 0 sits at -145, level 3 at 29 and level 5 at 145.
	/// </summary>
	protected override void onRedraw ()
	{
		base.onRedraw ();

		{
			var v = this.BGMVolume.gameObject.transform.localPosition;
			v.x = this.bgmvol * 58f - 145f;
			this.BGMVolume.gameObject.transform.localPosition = v;
		}

		{
			var v = this.SEVolume.gameObject.transform.localPosition;
			v.x = this.sevol * 58f - 145f;
			this.SEVolume.gameObject.transform.localPosition = v;
		}
	}

	/// <summary>
	/// Once the state is Done, onUpdatePlaying no longer handles mouse input or Escape.
	/// </summary>
	private void end() {
		Resources.UnloadUnusedAssets ();
		this.OnExit ();
		this.state = LocalState.Done;
	}
	protected override void onUpdatePlaying ()
	{
		base.onUpdatePlaying ();

		if (!this.isSyncRootSetActiveFalse && this.syncRoot != null) {
			this.syncRoot.SetActive (false);
			this.isSyncRootSetActiveFalse = true;
		}

		switch (this.state) {
		case LocalState.Playing:
			MouseProcess ("SonotaSoundProcess");
			this.modoruButton.OnEscapeKeyProc();

			break;
		default:
			break;
		}
	}

	private enum LocalState {
		None = 0,
		Playing = 1,
		Done = 2,
	}
}
