/*
 * A one-button message dialog. onAwake finds the window, button and text children, registers the
 * button's down, held and up callbacks under the "MessageDialog" key, and fades all three in.
 * onStart loads a language-specific material and keeps the window and button hidden until it
 * arrives. The owner calls MouseProcessForDialog each frame to drive the button. Releasing the
 * button fades the dialog out, destroys it after the button's fade ends, and calls OnClose.
 */
using UnityEngine;
using LocalExt;

public class MessageDialogCode : LocalMono
{
    ResourceLoader<Material> mesWinMatLoader;
    SimplePolygon bg;
    SimplePolygon button;
    TextMesh text;

    /// <summary>
    /// Starts as an empty action so OnBackButtonUp can invoke it even when no owner has set one.
    /// </summary>
    public System.Action OnClose = () => { };
    
    protected override void onAwake(){
        base.onAwake();

        this.bg = this.GetComponentFromChildren<SimplePolygon>("DialogWindow");
        this.button = this.GetComponentFromChildren<SimplePolygon>("DialogWindowButton");
        this.text = this.GetComponentFromChildren<TextMesh>("DialogText");
        
        button.AddOnMouseDownCallback("MessageDialog", delegate (string arg1, UserInput.KeyState arg2) {
            this.OnBackButtonDown();
            return true;
        });
        
        button.AddOnMouseButtonCallback("MessageDialog", delegate (string arg1, UserInput.KeyState arg2) {
            this.OnBackButtonButton();
            return true;
        });

        button.AddOnMouseUpCallback("MessageDialog", delegate (string arg1, UserInput.KeyState arg2) {
            this.OnBackButtonUp();
            return true;
        });

        SimplePolygonHelper.StartAlphaFading(bg, this, AnimationNumber.CreateFadingInCount());
        SimplePolygonHelper.StartAlphaFading(button, this, AnimationNumber.CreateFadingInCount());
        TextMeshHelper.StartAlphaFading(text, this, AnimationNumber.CreateFadingInCount());
    }

    protected override void onStart() {
        base.onStart();
        localize();
    }

    public void SetDialogMessage(string message){
        this.text.text = message;
    }

    public void MouseProcessForDialog()
    {
        // Resets the button to its normal look before processing, so the pressed offset set by
        // OnBackButtonButton lasts only while the held callback keeps firing.
        button.TextureSourceTop = 0;
        button.DirtyFlag = true;
        this.MouseProcess("MessageDialog");
    }

    /// <summary>
    /// Leaves the text visible, and returns without changes if either polygon is missing.
    /// </summary>
    private void setVisible(bool bo){
        if( this.bg == null )return;
        if( this.button == null )return;
        this.bg.visible = bo;
        this.button.visible = bo;
    }

    private void localize()
    {
        mesWinMatLoader = new ResourceLoader<Material>();

        string resource_name = string.Empty;
        // The window and button stay hidden until the loaded material has been applied to both.
        setVisible(false);
        if(LanguageChecker.IsJapanese)
        {
            resource_name = "ja/Images/mes_win/Materials/mes_win_00_ja";
        }else{
            resource_name = "en/Images/mes_win/Materials/mes_win_00_en";
        }
        mesWinMatLoader.StartLoading(this, resource_name, delegate (Material _m) {
            var m = mesWinMatLoader.Resource;
            bg.SetMaterial(m);
            button.SetMaterial(m);
            setVisible(true);
        });
    }

    public void OnBackButtonUp()
    {

        TextMeshHelper.StartAlphaFading(this.text, this, AnimationNumber.CreateFadingOutCount());
        SimplePolygonHelper.StartAlphaFading(this.bg, this, AnimationNumber.CreateFadingOutCount());
        // Only the button's fade has a completion action, so destruction waits for that fade; each
        // of the three fades gets its own fading-out counter.
        SimplePolygonHelper.StartAlphaFading(this.button, this, AnimationNumber.CreateFadingOutCount(), delegate ()
        {
            this.DestroyThisOnLastUpdate();
            
        });
        // Runs right away, before the fade-out finishes and before the object is destroyed.
        OnClose();
    }
    public void OnBackButtonDown()
    {
        SystemScene.aamc.PlayButtonClick();
    }
    public void OnBackButtonButton()
    {
        // Offset 56 selects the pressed look; MouseProcessForDialog sets it back to 0 on each
        // call.
        button.TextureSourceTop = 56;
        button.DirtyFlag = true;
    }
}
