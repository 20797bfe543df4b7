/*
 * Shows four youki sprite-and-counter pairs plus level and mask text. onAwake finds the children
 * YoukiSprite01–04 and YoukiNum01–04, so array index i maps to name number i + 1. SetNum either
 * sets one counter or fills all four from a LevelData entry.
 */
using UnityEngine;
using LocalExt;

public class YoukiSpritesCode : LocalMono
{
	public const int YoukiSpritesNum = 4;

	private SpriteRenderer[] item;
	private TextMesh level;
	private TextMesh mask;

	public ParamDigit3Code[] num = new ParamDigit3Code[YoukiSpritesNum];

	protected override void onAwake()
	{
		base.onAwake();

		item = new SpriteRenderer[YoukiSpritesNum];

		int n = 0;
		string name = string.Empty;
		for (int i = 0; i < YoukiSpritesNum; ++i)
		{
			n = i + 1;
			// {0:00} pads to two digits, so i = 0 looks up YoukiSprite01.
			name = string.Format("YoukiSprite{0:00}", n);
			item[i] = this.GetComponentFromChildren<SpriteRenderer>(name);

			name = string.Format("YoukiNum{0:00}", n);
			num[i] = this.GetComponentFromChildren<ParamDigit3Code>(name);
		}

		level = this.GetComponentFromChildren<TextMesh>("NamekoZukanDetailLv");
		mask = this.GetComponentFromChildren<TextMesh>("NamekoZukanDetailMask");
	}

	protected override void onStart() 
	{
		base.onStart();
	}

	protected override void onUpdate() 
	{
		base.onUpdate();
	}

	public void SetVisibleAll(bool b)
	{
		for (int i = 0; i < YoukiSpritesNum; ++i)
		{
			item[i].gameObject.SetActive(b);
			num[i].gameObject.SetActive(b);
		}
	}

	public void SetMaskVisible(bool b)
	{
		if (mask != null)
		{
			mask.gameObject.SetActive(b);
		}
	}

	/// <summary>
	/// Indices at or above YoukiSpritesNum are ignored.
	/// </summary>
	public void SetNum(int no, int count)
	{
		if (no >= YoukiSpritesNum) { return; }
		num[no].ThisValue = count;
	}

	public void SetLevelText(string str)
	{
		level.text = str;
	}

	/// <summary>
	/// lv is 1-based, so lv 1 reads Youki[0]; the slots take Kotai, Ekitai, Kona and All in that
	/// order.
	/// </summary>
	public void SetNum(LevelData ld, int lv)
	{
		num[0].ThisValue = ld.Youki[lv-1].Kotai;
		num[1].ThisValue = ld.Youki[lv-1].Ekitai;
		num[2].ThisValue = ld.Youki[lv-1].Kona;
		num[3].ThisValue = ld.Youki[lv-1].All;
	}
}
