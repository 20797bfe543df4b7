/*
 * A button with a pressed look. Pressing shifts the SimplePolygon3 texture source by
 * TextureOffsetForMouseDown, and releasing restores it. A release after a press that began on the
 * button invokes ButtonSubmitCallback. Mouse tracking uses the same three flags as a plain hook
 * button: onLateUpdate clears currentMouseFlag, so a press that stops being reported is released
 * without submitting. OnEscapeKeyProc puts the button in LockedByKeyInput on back-key down, and
 * every mouse path is skipped until key up submits and restores Default.
 */
using System;
using UnityEngine;
using LocalExt;
using static UserInput;

public class ZukanMogumonSwitchButtonComponent : LocalMono
{
  public enum ButtonState
  {
    None,

    Default,

    Pushed,

    LockedByKeyInput
  }

  public Action ButtonSubmitCallback = delegate () { };

  private bool mouseFlag;
  private bool currentMouseFlag;
  private bool initialMouseFlag;

  private ButtonState state;

  public Vector2 TextureOffsetForMouseDown;

  private SimplePolygon3 sp3;

  public string CallbackHookString;

  private int initLeft;
  private int initTop;
  private int modifiedLeft;
  private int modifiedTop;

  public void SetState(ButtonState s)
  {
    state = s;
  }



  public void OnEscapeKeyProc()
  {
    onBackKeyDown(delegate() {
      // Locking blocks the mouse callbacks and the update checks until key up returns the state to
      // Default.
      state = ButtonState.LockedByKeyInput;
      SystemScene.aamc.PlayButtonClick();
      sp3.TextureSourceLeft = modifiedLeft;
      sp3.TextureSourceTop = modifiedTop;
      sp3.DirtyFlag = true;
    });
    onBackKeyUp(delegate() {
      ButtonSubmitCallback();
      sp3.TextureSourceLeft = initLeft;
      sp3.TextureSourceTop = initTop;
      sp3.DirtyFlag = true;
      state = ButtonState.Default;
    });
  }


  private void pushButton()
  {
    // These guards stop repeated held callbacks from replaying the click or rewriting the texture
    // while a press is already shown.
    if (state == ButtonState.LockedByKeyInput)
    {
      return;
    }
    if (state == ButtonState.Pushed)
    {
      return;
    }

    SystemScene.aamc.PlayButtonClick();
    state = ButtonState.Pushed;
    sp3.TextureSourceLeft = modifiedLeft;
    sp3.TextureSourceTop = modifiedTop;
    sp3.DirtyFlag = true;
  }
  private void releaseButton()
  {
    if (state == ButtonState.LockedByKeyInput)
    {
      return;
    }
    // An already released button is left untouched, so a release outside a press changes nothing.
    if (state == ButtonState.Default)
    {
      return;
    }

    state = ButtonState.Default;
    sp3.TextureSourceLeft = initLeft;
    sp3.TextureSourceTop = initTop;
    sp3.DirtyFlag = true;
  }

  protected override void onAwake()
  {
    mouseFlag = false;

    state = ButtonState.Default;

    sp3 = gameObject.GetComponent<SimplePolygon3>();

    base.onAwake();
    AddOnMouseDownCallback(CallbackHookString, delegate (string arg1, KeyState arg2) {
      if (state == ButtonState.LockedByKeyInput)
      {
        return true;
      }

      pushButton();
      mouseFlag = true;
      currentMouseFlag = true;
      initialMouseFlag = true;
      return true;
    });
    AddOnMouseButtonCallback(CallbackHookString, delegate (string arg1, KeyState arg2)
    {
      if (state == ButtonState.LockedByKeyInput)
      {
        return true;
      }

      // A held report also counts as a press, so the pressed look appears without a down callback,
      // but it cannot submit.
      pushButton();
      mouseFlag = true;
      currentMouseFlag = true;
      return true;
    });
    AddOnMouseUpCallback(CallbackHookString, delegate (string arg1, KeyState arg2)
    {
      if (state == ButtonState.LockedByKeyInput)
      {
        return true;
      }

      releaseButton();
      // Only a press that began with the down callback submits; a press that left the button has
      // cleared initialMouseFlag.
      if (initialMouseFlag)
      {
        ButtonSubmitCallback();
      }
      initialMouseFlag = false;
      mouseFlag = false;
      return true;
    });
  }

  protected override void onStart()
  {
    base.onStart();

    initLeft = sp3.TextureSourceLeft;
    initTop = sp3.TextureSourceTop;
    // For example a source of (100, 40) with offset (0, 32) gives a pressed source of (100, 72);
    // the int cast truncates fractional offsets.
    modifiedLeft = initLeft + (int)TextureOffsetForMouseDown.x;
    modifiedTop = initTop + (int)TextureOffsetForMouseDown.y;
  }

  protected override void onUpdate()
  {
    base.onUpdate();

    if (state == ButtonState.LockedByKeyInput)
    {
      return;
    }

    if (mouseFlag && !currentMouseFlag)
    {
      releaseButton();
      mouseFlag = false;
      initialMouseFlag = false;
    }
  }

  protected override void onLateUpdate()
  {
    base.onLateUpdate();

    if (state == ButtonState.LockedByKeyInput)
    {
      return;
    }

    // currentMouseFlag is left as it is while locked, because the update check is skipped then
    // too.
    currentMouseFlag = false;

  }
}
