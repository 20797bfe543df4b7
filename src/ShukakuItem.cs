/*
 * Shows one item on the shipping page: an ingredient icon, a container icon, a name text, a Teku
 * text and a row of five stars, all found by child name in onAwake. Callers set each part through
 * its own setter and can hide the icons and stars together with SetVisible(false).
 */
using UnityEngine;
using LocalExt;

/// <summary>
/// 出荷ページに表示するアイテム
/// </summary>
public class ShukakuItem : LocalMono {

    private MySprite shokuzaiIcon;
    private MySprite youkiIcon;
    private TextMesh itemName;
	private TextMesh teku;
	/// <summary>
	/// The five star slots are filled in onAwake from children named Hoshi1 to Hoshi5.
	/// </summary>
	private SimplePolygon[] hoshi = new SimplePolygon[hoshiMax];
	private const int hoshiMax = 5;

    protected override void onAwake()
    {
        base.onAwake();
        shokuzaiIcon = this.GetComponentFromChildren<MySprite>("ShokuzaiIconSprite");
        itemName = this.GetComponentFromChildren<TextMesh>("ShokuzaiName");
		teku = this.GetComponentFromChildren<TextMesh>("Teku");
        youkiIcon = this.GetComponentFromChildren<MySprite>("YoukiSprite");
		for(int n = 0; n < hoshiMax; n++)
		{
			int index = n + 1;
			string name = string.Format("Hoshi{0:0}", index);
			hoshi[n] = this.GetComponentFromChildren<SimplePolygon>(name);
		}
    }

    protected override void onStart()
    {
        base.onStart();
    }

    protected override void onUpdate()
    {
        base.onUpdate();
    }

	public void SetVisible(bool b)
	{
		// Hiding also clears the stars, and showing does not bring them back, so SetHoshiNum must
		// be called again; the name and Teku texts are left untouched.
		if (b == false) {
			SetHoshiNum (0);
		}
		shokuzaiIcon.SetVisible (b);
		youkiIcon.SetVisible (b);
	}

    public void setName(string str)
    {
        itemName.text = str;
    }

    public void setIcon(string id)
    {
        shokuzaiIcon.SetVisible(true);
        int no = AppHelper.GetShokuzaiNoFromId(id);
        shokuzaiIcon.SetSprite(no);
    }

    public void setIconReset()
    {
        shokuzaiIcon.SetVisible(false);
    }

    public void FadeIn()
    {
        shokuzaiIcon.thisRenderer.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        itemName.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
		teku.StartAlphaFading (this, AnimationNumber.CreateFadingInCount ());
    }

    public void FadeOut()
    {
        shokuzaiIcon.thisRenderer.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        itemName.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
		teku.StartAlphaFading (this, AnimationNumber.CreateFadingOutCount ());
    }

    public void SetYoukiIcon(LevelDataList.YoukiType type)
    {
        // The container sprite number is derived from the type by AppHelper.
        int no = AppHelper.GetYoukiNoFromType(type);
        youkiIcon.SetVisible(true);
        youkiIcon.SetSprite(no);
    }

    public void SetYoukiIconReset()
    {
        youkiIcon.SetVisible(false);
    }

	public void SetHoshiNum(int n)
	{
		// Shows the first n stars and hides the rest; e.g. n = 3 shows Hoshi1 to Hoshi3, 0 or less
		// shows none, and 5 or more shows all.
		for (int i = 0; i < hoshiMax; i++) {
			if (i < n) {
				hoshi [i].visible = true;
			} else {
				hoshi [i].visible = false;
			}
			hoshi [i].DirtyFlag = true;
		}
	}
}
