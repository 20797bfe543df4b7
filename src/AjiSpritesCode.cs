using System;
using UnityEngine;
using LocalExt;

public class AjiSpritesCode : LocalMono
{
	/// <summary>
	/// Sixteen sprites are expected per icon, eight Japanese then eight for other languages, in Aji
	/// order.
	/// </summary>
	public const int AjiSpritesNum = 8;
	private SpriteRenderer[] item;

	public enum Aji
	{
		Creamy = 0,
		Fresh,
		Sweet,
		Spicy,
		Stamina,
		Healthy,
		Soboku,
		Junk,
	}

	private MySprite[] aji = new MySprite[AjiSpritesNum];

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void onAwake ()
	{
		base.onAwake ();
		item = new SpriteRenderer[AjiSpritesNum];
		int num = 0;
		string ajiString = string.Empty;
		for (int i = 0; i < AjiSpritesNum; ++i) {

			num = i + 1;
			// Children are named AjiSprite01 to AjiSprite08, one-based, while the array is
			// zero-based.
			ajiString = String.Format ("AjiSprite{0:00}", num);
			item [i] = this.GetComponentFromChildren<SpriteRenderer> (ajiString);
			aji [i] = this.GetComponentFromChildren<MySprite> (ajiString);
			if (LanguageChecker.IsJapanese) {
				aji [i].SetSprite (i);
			} else {
				aji [i].SetSprite (i + AjiSpritesNum);
			}
		}
	}

	protected override void onStart ()
	{
		base.onStart ();
	}

	protected override void onUpdate ()
	{
		base.onUpdate ();
	}

	/// <summary>
	/// Sets the visible.
	/// </summary>
	/// <returns><c>true</c>, if visible was set, <c>false</c> otherwise.</returns>
	/// <param name="aji">Aji.</param>
	/// <param name="b">If set to <c>true</c> b.</param>
	public bool setVisible (Aji aji, bool b)
	{
		// The enum value is the array index, so Aji must stay in the same order as AjiSprite01 to
		// AjiSprite08.
		int num = (int)aji;
		return setVisible (num, b);
	}

	/// <summary>
	/// Sets the visible.
	/// </summary>
	/// <returns><c>true</c>, if visible was set, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	/// <param name="b">If set to <c>true</c> b.</param>
	public bool setVisible (int id, bool b)
	{
		if (item == null) {
			return false;
		}

		// Out-of-range ids are ignored and return false.
		if (id < 0 || id >= AjiSpritesNum) {
			return false;
		}

		if (b) {
			item [id].color = new Color(1f,1f,1f,1f);
		}
		else {
			// Hidden means dimmed and half-transparent, not removed, so every taste icon stays in
			// place.
			item [id].color = new Color(0.3f,0.3f,0.3f,0.5f);
		}

		return true;
	}

	public void SetVisibleAll (bool b)
	{
		for (int i = 0; i < AjiSpritesNum; ++i) {
			this.setVisible (i, b);
		}
	}
}
