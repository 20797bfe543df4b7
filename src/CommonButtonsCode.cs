/*
 * Drives a row of four navigation buttons (Asobikata, Map, Shiiku, Zukan) drawn as child polygons.
 * The one named by Initial is marked as the current screen, and taps on the others are reported
 * through a single callback. onAwake finds the children and registers down, held and up callbacks
 * for each, all under the "CommonButton" key. CallMouseProcess runs on each playing update when
 * InvokeMouseEvent is set: it resets the other buttons' texture offsets, clears the per-button
 * touch flags, runs MouseProcess for that key, and then drops any press whose touch flag was not
 * renewed. A tap completes only when a down callback set a button's start flag and the up callback
 * arrives while that flag is still set.
 */
using System;
using UnityEngine;
using static UserInput;
using LocalExt;

[ExecuteInEditMode]
public class CommonButtonsCode : LocalMono {
    /// <summary>
    /// When false, onUpdatePlaying skips CallMouseProcess, so none of the buttons react to input.
    /// </summary>
    public bool InvokeMouseEvent;

	/// <summary>
	/// The button treated as the current screen. It gets texture offset 208, and its own down, held
	/// and up callbacks return at once.
	/// </summary>
	public ECommonButton Initial;
	
	private SimplePolygon asobikata;
	private SimplePolygon map;
	private SimplePolygon shiiku;
	private SimplePolygon zukan;

    private System.Action<ECommonButton> commonButtonCallback;

    /// <summary>
    /// Starts with an empty callback so the mouse-up handlers can invoke it before
    /// AddCommonButtonCallback has been called.
    /// </summary>
    public CommonButtonsCode()
    {
        commonButtonCallback = (ECommonButton arg) =>{};
    }

    /// <summary>
    /// Replaces any earlier callback instead of adding to it. The argument is invoked directly on
    /// mouse-up, so it must not be null.
    /// </summary>
    public void AddCommonButtonCallback(System.Action<ECommonButton> cb)
    {
        this.commonButtonCallback = cb;
    }

	/// <summary>
	/// Returns the polygon that matches the current Initial value, or null for any value other than
	/// the four buttons.
	/// </summary>
	private SimplePolygon getButton(ECommonButton b)
	{
        switch(Initial)
        {
        case ECommonButton.Asobikata:
            return asobikata;

        case ECommonButton.Map:
            return map;

        case ECommonButton.Shiiku:
            return shiiku;

        case ECommonButton.Zukan:
            return zukan;

        default:
            return null;
        }
    }

    /// <summary>
    /// A start flag records a down that began on that button. Touch flags are cleared in each
    /// CallMouseProcess and set again only by that button's down or held callback, and a start flag
    /// whose touch flag stays false is dropped.
    /// </summary>
    bool isAsoStart;
    bool isAsoTouch;
    bool isMapStart;
    bool isMapTouch;
    bool isShiStart;
    bool isShiTouch;
    bool isZukStart;
    bool isZukTouch;

    /// <summary>
    /// Puts every button except the current one back to texture offset 0. It needs the four
    /// children that onAwake finds.
    /// </summary>
    private void resetButtons()
    {
        var self = getButton(Initial);

        if (self != asobikata)
        {
            asobikata.TextureSourceTop = 0;
            asobikata.DirtyFlag = true;
        }

        if (self != map)
        {
            map.TextureSourceTop = 0;
            map.DirtyFlag = true;
        }

        if (self != shiiku)
        {
            shiiku.TextureSourceTop = 0;
            shiiku.DirtyFlag = true;
        }

        if (self != zukan)
        {
            zukan.TextureSourceTop = 0;
            zukan.DirtyFlag = true;
        }

        // Marks the current button dirty as well, because the guarded blocks above skip it.
        asobikata.DirtyFlag = true;
        map.DirtyFlag = true;
        shiiku.DirtyFlag = true;
        zukan.DirtyFlag = true;
    }

    /// <summary>
    /// Order matters: resetButtons first clears the other buttons, then the current one gets offset
    /// 208, so changing Initial moves the highlight in one call.
    /// </summary>
    private void applyButtonState()
    {
        resetButtons();

        var self = getButton(Initial); 
        if( self != null)
        {
            self.TextureSourceTop = 208;
        }
    }

    protected override void onStart()
	{
		// systemScene is assigned in onAwake, which must have run before this.
		var mat = systemScene.GamenAllMat;
		SetMaterial(mat);
	}

    SystemScene systemScene;

    protected override void onAwake()
    {
        base.onAwake();

        // Looks the scene up by object name. If no object has that name, Find returns null and the
        // GetComponent call throws.
        this.systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        // The children are found by name before any callback is registered on them.
        asobikata = this.GetComponentFromChildren<SimplePolygon>("Asobikata");
        map = this.GetComponentFromChildren<SimplePolygon>("Map");
        shiiku = this.GetComponentFromChildren<SimplePolygon>("Shiiku");
        zukan = this.GetComponentFromChildren<SimplePolygon>("Zukan"); 

        //あそびかたボタンのコールバック登録
        asobikata.AddOnMouseDownCallback("CommonButton", delegate (string arg1, UserInput.KeyState arg2){

            // Input is ignored while SystemScene.fpp reports Fading, so no click sound plays and
            // no press starts during a transition.
            if (SystemScene.fpp.Fading)
                return true;

            //現在位置ならスルー
            if (Initial == ECommonButton.Asobikata)
                return true;

            // The click plays on down only. Both flags are set so the current CallMouseProcess
            // keeps the press alive.
            SystemScene.aamc.PlayButtonClick();
            isAsoStart = true;
            isAsoTouch = true;

            return true;

        });
        
        asobikata.AddOnMouseButtonCallback("CommonButton", delegate (string arg1, UserInput.KeyState arg2){
            
            if (SystemScene.fpp.Fading)
                return true;

            //現在位置ならスルー
            if (Initial == ECommonButton.Asobikata)
                return true;

            if( !isAsoStart )
                return true;

            isAsoTouch = true;
            
            // Offset 104 gives the held look only while held callbacks keep firing.
            // CallMouseProcess sets the offset back to 0 before MouseProcess runs each time.
            if (getButton(Initial) != asobikata)
                asobikata.TextureSourceTop = 104;

            return true;
        });
        
        asobikata.AddOnMouseUpCallback("CommonButton", delegate (string arg1, UserInput.KeyState arg2){
            
            if (SystemScene.fpp.Fading)
                return true;

            //現在位置ならスルー
            if (Initial == ECommonButton.Asobikata)
                return true;

            if( !isAsoStart )
                return true;
            
            // Clears the held looks before reporting. The start flag is not cleared here;
            // CallMouseProcess drops it on the next pass in which no callback for this button
            // fires.
            resetButtons();
            // Reports which button was tapped. A tap on the current button never gets here because
            // of the Initial check above.
            commonButtonCallback(ECommonButton.Asobikata);

            return true;
        });

        //マップボタンのコールバック登録
        map.AddOnMouseDownCallback("CommonButton", delegate (string arg1, UserInput.KeyState arg2){

            if (SystemScene.fpp.Fading)
                return true;

            //現在位置ならスルー
            if (Initial == ECommonButton.Map)
                return true;

            SystemScene.aamc.PlayButtonClick();
            isMapStart = true;
            isMapTouch = true;

            return true;

        });
        
        map.AddOnMouseButtonCallback("CommonButton", delegate (string arg1, UserInput.KeyState arg2){
            
            if (SystemScene.fpp.Fading)
                return true;

            //現在位置ならスルー
            if (Initial == ECommonButton.Map)
                return true;

            if( !isMapStart )
                return true;

            isMapTouch = true;
            
            if (getButton(Initial) != map)
                map.TextureSourceTop = 104;

            return true;
        });
        
        map.AddOnMouseUpCallback("CommonButton", delegate (string arg1, UserInput.KeyState arg2){
            
            if (SystemScene.fpp.Fading)
                return true;

            //現在位置ならスルー
            if (Initial == ECommonButton.Map)
                return true;

            if( !isMapStart )
                return true;

            resetButtons();
            commonButtonCallback(ECommonButton.Map);

            return true;
        });

        //しいくボタンのコールバック登録
        shiiku.AddOnMouseDownCallback("CommonButton", delegate (string arg1, UserInput.KeyState arg2){

            if (SystemScene.fpp.Fading)
                return true;

            //現在位置ならスルー
            if (Initial == ECommonButton.Shiiku)
                return true;

            SystemScene.aamc.PlayButtonClick();
            isShiStart = true;
            isShiTouch = true;

            return true;
        });
        
        shiiku.AddOnMouseButtonCallback("CommonButton", delegate (string arg1, UserInput.KeyState arg2){
            
            if (SystemScene.fpp.Fading)
                return true;

            //現在位置ならスルー
            if (Initial == ECommonButton.Shiiku)
                return true;

            if( !isShiStart )
                return true;

            isShiTouch = true;
            
            if (getButton(Initial) != shiiku)
                shiiku.TextureSourceTop = 104;

            return true;
        });
        
        shiiku.AddOnMouseUpCallback("CommonButton", delegate (string arg1, UserInput.KeyState arg2){
            
            if (SystemScene.fpp.Fading)
                return true;

            //現在位置ならスルー
            if (Initial == ECommonButton.Shiiku)
                return true;

            if( !isShiStart )
                return true;
            
            resetButtons();
            commonButtonCallback(ECommonButton.Shiiku);

            return true;
        });

        //ずかんボタンのコールバック登録
        zukan.AddOnMouseDownCallback("CommonButton", delegate (string arg1, UserInput.KeyState arg2){

            if (SystemScene.fpp.Fading)
                return true;

            //現在位置ならスルー
            if (Initial == ECommonButton.Zukan)
                return true;

            SystemScene.aamc.PlayButtonClick();
            isZukStart = true;
            isZukTouch = true;

            return true;
        });
        
        zukan.AddOnMouseButtonCallback("CommonButton", delegate (string arg1, UserInput.KeyState arg2){
            
            if (SystemScene.fpp.Fading)
                return true;

            //現在位置ならスルー
            if (Initial == ECommonButton.Zukan)
                return true;

            if (SystemScene.fpp.Fading)
                return true;

            if( !isZukStart )
                return true;

            isZukTouch = true;
            
            if (getButton(Initial) != zukan)
                zukan.TextureSourceTop = 104;

            return true;
        });
        
        zukan.AddOnMouseUpCallback("CommonButton", delegate (string arg1, UserInput.KeyState arg2){
            
            if (SystemScene.fpp.Fading)
                return true;

            //現在位置ならスルー
            if (Initial == ECommonButton.Zukan)
                return true;

            if( !isZukStart )
                return true;
            
            resetButtons();
            commonButtonCallback(ECommonButton.Zukan);

            return true;
        });

        // Applies the highlight for Initial and shows all four buttons once every callback is in
        // place.
        applyButtonState();
        setVisible(true);
    }

    protected override void onUpdate()
    {
        base.onUpdate();
    }

    /// <summary>
    /// Reapplies the highlight on every editor update, so a change to Initial in the inspector
    /// shows at once.
    /// </summary>
    protected override void onEditorUpdate()
    {
        base.onEditorUpdate();

        applyButtonState();
    }

    protected override void onUpdatePlaying()
    {
        base.onUpdatePlaying();
        if (InvokeMouseEvent)
        {
            this.CallMouseProcess();
        }
    }

	/// <summary>
	/// Runs once per playing frame when enabled. The first block is the same reset as resetButtons,
	/// except that the current button is not marked dirty again.
	/// </summary>
	public void CallMouseProcess()
	{
        var self = getButton(Initial);

        if (self != asobikata)
        {
            asobikata.TextureSourceTop = 0;
            asobikata.DirtyFlag = true;
        }

        if (self != map)
        {
            map.TextureSourceTop = 0;
            map.DirtyFlag = true;
        }

        if (self != shiiku)
        {
            shiiku.TextureSourceTop = 0;
            shiiku.DirtyFlag = true;
        }

        if (self != zukan)
        {
            zukan.TextureSourceTop = 0;
            zukan.DirtyFlag = true;
        }

        // The touch flags must be cleared before MouseProcess, so that only callbacks fired during
        // this call can set them.
        isAsoTouch = false;
        isShiTouch = false;
        isMapTouch = false;
        isZukTouch = false;
        MouseProcess("CommonButton");

        // Example: if the finger moves off Map, no Map callback fires, so isMapTouch stays false
        // and isMapStart is cleared. Releasing over Map later then returns without calling back.
        if (!isAsoTouch) isAsoStart = false;
        if (!isShiTouch) isShiStart = false;
        if (!isMapTouch) isMapStart = false;
        if (!isZukTouch) isZukStart = false;
    }

	//ボタンの色表示準備
	public bool setVisible(bool b)
    {
        if (asobikata == null) return false;
        if (map == null) return false;
        if (shiiku == null) return false;
        if (zukan == null) return false;

		asobikata.visible = b;
		map.visible = b;
		shiiku.visible = b;
		zukan.visible = b;


		asobikata.DirtyFlag = true;
		map.DirtyFlag = true;
		shiiku.DirtyFlag = true;
		zukan.DirtyFlag = true;

		return true;
	}

    /// <summary>
    /// Gives all four buttons one shared material. There are no null checks, so call this only
    /// after onAwake.
    /// </summary>
    public void SetMaterial(Material mat)
    {
        asobikata.SetMaterial(mat);
		map.SetMaterial(mat);
		shiiku.SetMaterial(mat);
		zukan.SetMaterial(mat);
    }
}
