/*
 * Drives a pressable image button. A press shifts the SimplePolygon2 texture source by
 * TextureOffsetForMouseDown, a release restores it, and a completed press calls
 * ButtonSubmitCallback. Mouse callbacks set the press flags, onLateUpdate clears currentMouseFlag,
 * and onUpdate cancels a press that is no longer being refreshed. The back key puts the button in
 * LockedByKeyInput, which turns the mouse handlers and frame hooks into no-ops until the key is
 * released.
 */
using UnityEngine;

public class ZukanSwitchButtonComponent : LocalMono
{

	/// <summary>
	/// マウスが有効な状態か
	/// </summary>
	private bool mouseFlag;

	/// <summary>
	/// 現在のマウスの状態
	/// </summary>
	private bool currentMouseFlag;

	/// <summary>
	/// ボタンの演出開始時のマウスの状態
	/// </summary>
	private bool initialMouseFlag;

	/// <summary>
	/// ボタンの状態
	/// </summary>
	private ButtonState state;

	/// <summary>
	/// 他のコンポーネントが使うやつ
	/// </summary>
	public System.Action ButtonSubmitCallback = () =>
	{
	};

	/// <summary>
	/// レクタングルで使用されるテクスチャの切り抜き座標へのオフセット
	/// 座標が押されている状態の場合
	/// </summary>
	public Vector2 TextureOffsetForMouseDown;

	/// <summary>
	/// セットされた処理のコールバックが動作します。
	/// </summary>
	public void OnEscapeKeyProc()
	{
		// On key-down the button plays the click and shows the pressed image, even if a mouse
		// press already did. It also locks out mouse handling.
		onBackKeyDown(() =>
		{
			state = ButtonState.LockedByKeyInput;
			SystemScene.aamc.PlayButtonClick();
			sp2.TextureSourceLeft = modifiedLeft;
			sp2.TextureSourceTop = modifiedTop;
			sp2.DirtyFlag = true;
		});

		// On key-up the button submits without any check, restores the image and returns to
		// Default, which lets mouse handling resume.
		onBackKeyUp(() =>
		{
			ButtonSubmitCallback();
			sp2.TextureSourceLeft = initLeft;
			sp2.TextureSourceTop = initTop;
			sp2.DirtyFlag = true;
			state = ButtonState.Default;
		});
	}

	/// <summary>
	/// ボタンの押し込みイメージ
	/// </summary>
	private void pushButton()
	{
		// Returning early when the state is already Pushed limits the click sound to one per
		// press, because both the mouse-down and the held-mouse callbacks call this method.
		if (state == ButtonState.LockedByKeyInput) return;
		if (state == ButtonState.Pushed) return;
		SystemScene.aamc.PlayButtonClick();
		state = ButtonState.Pushed;
		sp2.TextureSourceLeft = modifiedLeft;
		sp2.TextureSourceTop = modifiedTop;
		sp2.DirtyFlag = true;
	}

	/// <summary>
	/// ボタンの押し込みイメージを解除
	/// </summary>
	private void releaseButton()
	{
		if (state == ButtonState.LockedByKeyInput) return;
		if (state == ButtonState.Default) return;
		state = ButtonState.Default;
		sp2.TextureSourceLeft = initLeft;
		sp2.TextureSourceTop = initTop;
		sp2.DirtyFlag = true;

	}

	protected override void onAwake()
	{
		mouseFlag = false;
		state = ButtonState.Default;
		sp2 = GetComponent<SimplePolygon2>();

		base.onAwake();
		AddOnMouseDownCallback(CallbackHookString, (arg1, arg2) =>
		{

			if (state == ButtonState.LockedByKeyInput) return true;
	
			pushButton();
			mouseFlag = true;
			currentMouseFlag = true;
			initialMouseFlag = true;
			return true;
		});

		AddOnMouseButtonCallback(CallbackHookString, (arg1, arg2) =>
		{
			if (state == ButtonState.LockedByKeyInput) return true;
			pushButton();
			mouseFlag = true;
			currentMouseFlag = true;
			return true;
		});

		AddOnMouseUpCallback(CallbackHookString, (arg1, arg2) =>
		{
			if (state == ButtonState.LockedByKeyInput) return true;

			releaseButton();
			// Only a press that began with a mouse-down on this button, and was not cancelled in
			// onUpdate, submits. Dragging onto the button and releasing does not submit, because
			// the held-mouse callback never sets initialMouseFlag.
			if (initialMouseFlag)
			{
				ButtonSubmitCallback();
			}
			initialMouseFlag = false;
			mouseFlag = false;
			return true;
		});
	}

	/// <summary>
	/// initLeftを代入します。
	/// </summary>
	protected override void onStart()
	{
		base.onStart();

		// This uses the sp2 assigned in onAwake, so onAwake must have run first.
		initLeft = sp2.TextureSourceLeft;
		initTop = sp2.TextureSourceTop;
		// Example: a source left of 128 and an offset x of 64.9 give a modifiedLeft of 192,
		// because the cast truncates.
		modifiedLeft = initLeft + (int)TextureOffsetForMouseDown.x;
		modifiedTop = initTop + (int)TextureOffsetForMouseDown.y;
	}

	/// <summary>
	/// ボタンのOnMouseUP状態をセットします。
	/// </summary>
	protected override void onUpdate()
	{
		base.onUpdate();
		if (state == ButtonState.LockedByKeyInput) return;

		// A press is tracked, but no mouse callback has set currentMouseFlag since onLateUpdate
		// last cleared it. The image is restored and initialMouseFlag is cleared, so a later
		// mouse-up will not submit.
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
		if (state == ButtonState.LockedByKeyInput) return;

		currentMouseFlag = false;
	}

	private SimplePolygon2 sp2;

	///他のコンポーネントが使うやつ
	public string CallbackHookString;

	private int initLeft;

	private int initTop;

	private int modifiedLeft;
	private int modifiedTop;

	private enum ButtonState
	{
		None,

		Default,

		Pushed,
		LockedByKeyInput
	}
}
