/*
 * Shows a yes/no message window with an immediate-mode GUI on top of it: three 3-character user id
 * fields and three 4-character password fields. OpenYesNoDialog instantiates the prefab unless a
 * dialog is already open. onInit finds the child parts and swaps in a language-specific material
 * before input is handled. Pressing Yes or No fades the parts out and destroys the object, and
 * only then reports the stored result.
 */
using System;
using UnityEngine;
using LocalExt;

public class TanmatuIkouWindowComponent : LocalMono2
{
	public enum TanmatuIkouWinResult
	{
		None,
		Yes,
		No,
	}
	
	public enum TanmatuIkouWinMode
	{
		None,
		YesNo,
	}
	
	public GUISkin GuiSkin;
	
	/// <summary>
	/// These are static, so every instance and the static helpers share one copy; OnGUI writes the
	/// user's edits straight back into them.
	/// </summary>
	public static string userId1 = string.Empty;
	public static string userId2 = string.Empty;
	public static string userId3 = string.Empty;
	
	public static string pass1 = string.Empty;
	public static string pass2 = string.Empty;
	public static string pass3 = string.Empty;
	
	/// <summary>
	/// Set when the prefab is instantiated and cleared by a destroy action; while it is non-null,
	/// OpenYesNoDialog returns without opening another.
	/// </summary>
	private static GameObject dialog = null;
	
	public string[] Messages;
	public TanmatuIkouWinMode DialogMode;
	
	/// <summary>
	/// The defaults are empty lambdas, so invoking either before a real handler is assigned does
	/// nothing.
	/// </summary>
	public Action OnOKClicked = () => { };
	public Action<TanmatuIkouWinResult> OnYesNoClicked = (TanmatuIkouWinResult res) => { };
	
	private SimplePolygon3 window;
	private SimplePolygon3 yes;
	private SimplePolygon3 no;
	private TextMesh message;
	private int currentPage;
	
	/// <summary>
	/// Written by the pressed button, then read later when the destroy action passes it to
	/// OnYesNoClicked.
	/// </summary>
	private TanmatuIkouWinResult result;
	
	private ZukanMogumonSwitchButtonComponent okSwitch;
	private ZukanMogumonSwitchButtonComponent noSwitch;
	
	/// <summary>
	/// Stays false until the localized material is applied; onUpdatePlaying skips input until then.
	/// </summary>
	private bool isMaterialLoaded;
	
	/// <summary>
	/// Non-empty input needs at least 12 characters, because Substring reads 4 characters at 0, 4
	/// and 8. For example, "abcdefghijkl" becomes "abcd", "efgh" and "ijkl". An empty string leaves
	/// the parts unchanged.
	/// </summary>
	public static void SetDefaultPass(string pass)
	{
		if (pass.Length == 0) {
			return;
		}
		
		pass1 = pass.Substring(0, 4);
		pass2 = pass.Substring(4, 4);
		pass3 = pass.Substring(8, 4);
	}
	
	/// <summary>
	/// Same split for a 9-character id, in 3-character parts at offsets 0, 3 and 6.
	/// </summary>
	public static void SetDefaultUserId(string userId)
	{
		if (userId.Length == 0) {
			return;
		}
		
		userId1 = userId.Substring(0, 3);
		userId2 = userId.Substring(3, 3);
		userId3 = userId.Substring(6, 3);
	}
	
	public static string GetPassString()
	{
		return pass1 + pass2 + pass3;
	}
	
	public static string GetUserIdString()
	{
		return userId1 + userId2 + userId3;
	}

	public static void OpenYesNoDialog(MonoBehaviour mono, Action<TanmatuIkouWinResult> onClicked, string message)
	{
		if (dialog != null) {
			return;
		}
		
		var res = new ResourceLoader<GameObject>();
		res.StartLoading(mono, "common/Prefabs/TanmatuIkouWindowRoot", (GameObject arg) =>
		{
			dialog = GameObject.Instantiate(res.Resource) as GameObject;
			var tmiwc = dialog.GetComponent<TanmatuIkouWindowComponent>();
			// The mode must be set before SetButtonCallback, which wires buttons only in YesNo
			// mode. That call also uses the yes and no fields that onInit fills.
			tmiwc.DialogMode = TanmatuIkouWinMode.YesNo;
			tmiwc.Messages = new string[1] { message };
			tmiwc.SetButtonCallback();
			// Assigning this after SetButtonCallback still takes effect, because the button
			// handlers read OnYesNoClicked only when the dialog is destroyed.
			tmiwc.OnYesNoClicked = onClicked;
			tmiwc.SetText();
			tmiwc.AddOnDestroyAction(() =>
			{
				dialog = null;
			});
			
			if (SystemScene.fpp != null) {
				SystemScene.fpp.PrepareHalfFadeOutState(() =>
				{
				});
			}
		}, false);
	}

	public void SetOKDialogMode()
	{
		yes.gameObject.active = false;
		no.gameObject.active = false;
	}
	
	public void SetTextPage(int page)
	{
		// Pages at or past the end are ignored and leave currentPage unchanged.
		if (Messages.Length <= page) {
			return;
		}
		
		message.text = Messages[ page ];
		currentPage = page;
	}
	
	public void SetText()
	{
		if (Messages == null || Messages.Length == 0) {
			return;
		}
		
		message.text = Messages[ 0 ];
	}
	
	public void SetButtonCallback()
	{
		switch (this.DialogMode) {
		case TanmatuIkouWinMode.YesNo:
		{
			// Both buttons share this: it fades all four parts out and, once the window fade ends,
			// destroys this object. OnYesNoClicked receives the result only after destruction,
			// with dialog already cleared.
			Action proc = () => {
				if (SystemScene.fpp != null) {
					SystemScene.fpp.PrepareFadeInState(() =>
					{
					});
				}
				
				yes.StartAlphaFading(
					this,
					AnimationNumber.CreateFadingOutCount()
					);
				no.StartAlphaFading(
					this,
					AnimationNumber.CreateFadingOutCount()
					);
				message.StartAlphaFading(
					this,
					AnimationNumber.CreateFadingOutCount()
					);
				window.StartAlphaFading(
					this,
					AnimationNumber.CreateFadingOutCount(),
					() => {
					DestroyThisOnLastUpdate();
					AddOnDestroyAction(() => {
						dialog = null;
						OnYesNoClicked(result);
					});
				});
			};
			
			yes.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () =>
			{
				this.result = TanmatuIkouWinResult.Yes;
				proc();
			};
			no.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () =>
			{
				this.result = TanmatuIkouWinResult.No;
				proc();
			};
		}
			break;
		}
	}
	
	protected override void onInit()
	{
		base.onInit();

		window = this.GetComponentFromChildren<SimplePolygon3>("TanmatuIkouWinMainWindow");
		yes = this.GetComponentFromChildren<SimplePolygon3>("TanmatuIkouWinYesButton");
		no  = this.GetComponentFromChildren<SimplePolygon3>("TanmatuIkouWinNoButton");
		message = this.GetComponentFromChildren<TextMesh>("TanmatuIkouWinMessage");
		
		okSwitch  = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("TanmatuIkouWinOKButton");
		noSwitch  = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("TanmatuIkouWinNoButton");
		
		UnityObjectStore objectStore = new UnityObjectStore();
		objectStore.GatherGameObjects(this, new [] {
			"TanmatuIkouWinMainWindow",
			"TanmatuIkouWinNoButton",
			"TanmatuIkouWinOKButton",
			"TanmatuIkouWinYesButton",
		});

		// Change material.
		objectStore.SetActive(false);
		
		// The gathered parts stay hidden until the loaded material is on all of them, then
		// reappear together.
		this.isMaterialLoaded = false;
		var loader = new ZukanLanguageResourceLoader(this,
			"ja/Images/mes_win/Materials/mes_win_08ja",
			"en/Images/mes_win/Materials/mes_win_08en"
			);
		loader.StartLoading((Material mat) =>
		{
			objectStore.Apply((GameObject go) =>
			{
				go.ChangeAllMaterials(mat);
			});
			objectStore.SetActive(true);
			this.isMaterialLoaded = true;
		});
	}
	
	protected override void onUpdatePlaying()
	{
		base.onUpdatePlaying();
		
		if (!this.isMaterialLoaded) {
			return;
		}
		
		MouseProcess("TanmatuIkouWinComponentProcess");
		
		switch (this.DialogMode) {
		case TanmatuIkouWinMode.YesNo:
			this.noSwitch.OnEscapeKeyProc();
			break;
		}
	}
	
	private void OnGUI()
	{
		GUI.skin = GuiSkin;
        // GUI.matrix makes 320 GUI units span the screen width. When height/width is below 1.5, x
        // offsets and rows are scaled to a 480-unit-tall layout. For 768×1024, width is 360 and
        // baseScale 0.889, so y0 is 147.6 and y1 218.7.
        float l_fAspect = ((float)Screen.height / (float)Screen.width);
        if (l_fAspect < 1.5f) {
			float scaleX = Screen.width / 320f;
			GUI.matrix = Matrix4x4.Scale(new Vector3(scaleX, scaleX, scaleX));
			
			float width = (480 * ((float)Screen.width / (float)Screen.height));
			
			float baseScale = 320 / width;
			
			float h = 28;
			float w = 50;
			float x0 = this.setXPositionFromCenter(-66 * baseScale, w);
			float x1 = this.setXPositionFromCenter(0   * baseScale, w);
			float x2 = this.setXPositionFromCenter(66  * baseScale, w);
			
			float y0 = (320 * (166  / width));
			
			float w2 = 54;
			float x3 = this.setXPositionFromCenter(-79 * baseScale, w2);
			float x4 = this.setXPositionFromCenter(0   * baseScale, w2);
			float x5 = this.setXPositionFromCenter(79  * baseScale, w2);
			
			float y1 = (320 * (246 / width));
			
			Debug.Log( "140226_passY = " + y1 );
			Debug.Log( "140226_width =  = " + width );
			Debug.Log( "140226_Screen.height = " + Screen.height );
			Debug.Log( "140226_Screen.width = " + Screen.width );
			
			userId1 = GUI.TextField(new Rect(x0, y0, w, h), userId1, 3);
			userId2 = GUI.TextField(new Rect(x1, y0, w, h), userId2, 3);
			userId3 = GUI.TextField(new Rect(x2, y0, w, h), userId3, 3);
			
			pass1 = GUI.TextField(new Rect(x3, y1, w2, h), pass1, 4);
			pass2 = GUI.TextField(new Rect(x4, y1, w2, h), pass2, 4);
			pass3 = GUI.TextField(new Rect(x5, y1, w2, h), pass3, 4);
		}
		else {
			// Taller screens keep the 320×480 offsets and push both rows down by the extra height.
			// For 640×1136, height is 568 and sabun 88, so y0 is 254 and y1 334.
			float scaleX = Screen.width / 320f;
			GUI.matrix = Matrix4x4.Scale(new Vector3(scaleX, scaleX, scaleX));
			
			float height = (320 * ((float)Screen.height / (float)Screen.width));
			float sabun = height - 480;
			
			float h = 28;
			float w = 50;
			float x0 = this.setXPositionFromCenter(-66, w);
			float x1 = this.setXPositionFromCenter(0  , w);
			float x2 = this.setXPositionFromCenter(66 , w);
			
			float y0 = (sabun + 166);
			
			float w2 = 54;
			float x3 = this.setXPositionFromCenter(-79, w2);
			float x4 = this.setXPositionFromCenter(0  , w2);
			float x5 = this.setXPositionFromCenter(79 , w2);
			
			float y1 = (sabun + 246);
			
			Debug.Log( "140226_passY = " + y1 );
			Debug.Log( "140226_height =  = " + height );
			Debug.Log( "140226_Screen.height = " + Screen.height );
			Debug.Log( "140226_Screen.width = " + Screen.width );
			
			userId1 = GUI.TextField(new Rect(x0, y0, w, h), userId1, 3);
			userId2 = GUI.TextField(new Rect(x1, y0, w, h), userId2, 3);
			userId3 = GUI.TextField(new Rect(x2, y0, w, h), userId3, 3);
			
			pass1 = GUI.TextField(new Rect(x3, y1, w2, h), pass1, 4);
			pass2 = GUI.TextField(new Rect(x4, y1, w2, h), pass2, 4);
			pass3 = GUI.TextField(new Rect(x5, y1, w2, h), pass3, 4);
		}
	}
	
	/// <summary>
	/// Turns an offset from the center of the 320-unit width into a left edge: x = −66 and w = 50
	/// give −66 + 160 − 25 = 69.
	/// </summary>
	private float setXPositionFromCenter(float x, float w)
	{
		return x + 160 - w / 2.0f;
	}
}
