/*
 * Button that, when tapped, opens a mailto link with no recipient and a preset subject and body.
 * Both strings are percent-escaped with Uri.EscapeDataString first.
 */
using UnityEngine;
using System;
using LocalExt;

public class MailButtonComponent : LocalMono
{
    public string EMailBody = string.Empty;
    
    public string EmailSubject = string.Empty;

    private SimplePolygon mailButton;

    protected override void onAwake()
    {
        this.mailButton = this.GetComponentFromChildren<SimplePolygon>("Button");
        this.mailButton.visible = true;
        this.mailButton.DirtyFlag = true;

        // The callback is registered under MailButton, the same name onUpdate passes to
        // MouseProcess each frame.
        this.mailButton.AddOnMouseUpCallback("MailButton", (arg1, arg2) =>
        {
            string body = System.Uri.EscapeDataString(EMailBody);
            string subject = System.Uri.EscapeDataString(EmailSubject);
            Debug.Log("mailto:?subject=" + subject + "&body=" + body);
            Application.OpenURL("mailto:?subject=" + subject + "&body=" + body);
            return true;
        });
    }

    protected override void onStart()
    {

	}
   
    protected override void onUpdate()
    {
        //マウスタップ
        MouseProcess("MailButton");
    }
	
	
	
}
