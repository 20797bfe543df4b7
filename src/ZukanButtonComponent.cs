/*
 * Turns the pointer hooks registered under CallbackHookString into button events. A press plays
 * the click sound, fires OnMouseDown and sets all three flags. The held callback re-arms
 * currentMouseFlag, and onLateUpdate clears it each frame. When onUpdate finds mouseFlag set but
 * currentMouseFlag clear, the press counts as having left the button: OnMousePushingLeave fires
 * and the later release skips OnMouseUp.
 */
using System;
using static UserInput;
using LocalExt;

public class ZukanButtonComponent : LocalMono
{
  /// <summary>
  /// Empty default delegates let each handler be invoked without a null check.
  /// </summary>
  public Action OnMouseDown = delegate () { };
  public Action OnMouseUp = delegate () { };
  public Action OnMousePushingLeave = delegate () { };

  private bool mouseFlag;
  private bool currentMouseFlag;
  private bool initialMouseFlag;

  public string CallbackHookString;

  protected override void onAwake()
  {
    mouseFlag = false;
    base.onAwake();
    AddOnMouseDownCallback(CallbackHookString, delegate (string arg1, KeyState arg2) {
      SystemScene.aamc.PlayButtonClick();
      OnMouseDown();
      mouseFlag = true;
      currentMouseFlag = true;
      initialMouseFlag = true;
      return true;
    });
    AddOnMouseButtonCallback(CallbackHookString, delegate (string arg1, KeyState arg2)
    {
      mouseFlag = true;
      currentMouseFlag = true;
      return true;
    });
    AddOnMouseUpCallback(CallbackHookString, delegate (string arg1, KeyState arg2)
    {
      // OnMouseUp fires only when the down callback started this press; a pushing-leave clears
      // initialMouseFlag first.
      if (initialMouseFlag)
      {
        OnMouseUp();
      }
      initialMouseFlag = false;
      mouseFlag = false;
      return true;
    });
  }

  protected override void onUpdate()
  {
    base.onUpdate();
    if (mouseFlag && !currentMouseFlag)
    {
      OnMousePushingLeave();
      initialMouseFlag = false;
      mouseFlag = false;
    }
  }

  protected override void onLateUpdate()
  {
    base.onLateUpdate();
    currentMouseFlag = false;
  }

}
