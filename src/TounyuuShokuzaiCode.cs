/*
 * Fills one ingredient row on the cooking screen with the ingredient's icon, its shortened name,
 * the amount needed and the amount the player has. Tounyuu finds six of these by name, shows or
 * hides them through setVisible, gives them the localized material through SetMaterial, and
 * refreshes them through SetShokuzaiInfo whenever the portion count changes. onAwake looks up
 * every child widget by name before these calls are used.
 */
using UnityEngine;
using Extensions = LocalExt.MonoBehavirotExt;

public class TounyuuShokuzaiCode : LocalMono
{
	private SystemScene systemScene;

	private MySprite shokuzaiIconSprite;

	private TextMesh shokuzaiName;

	private SimplePolygon yajirushi;

	private SimplePolygon kanryou;

	private RecipeMiniDigit3Code nabeBunshi;

	private RecipeMiniDigit3Code nabeBunbo;

	private RecipeMiniDigit3Code shojiBunshi;

	private SimplePolygon slashNabe;

	protected override void onAwake()
	{
		base.onAwake();
		this.systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		this.kanryou = Extensions.GetComponentFromChildren<SimplePolygon>(this, "Kanryou");
		this.yajirushi = Extensions.GetComponentFromChildren<SimplePolygon>(this, "Yajirushi");
		this.shokuzaiName = Extensions.GetComponentFromChildren<TextMesh>(this, "ShokuzaiName");
		this.shokuzaiIconSprite = Extensions.GetComponentFromChildren<MySprite>(this, "ShokuzaiIconSprite");
		this.slashNabe = Extensions.GetComponentFromChildren<SimplePolygon>(this, "SlashNabe");
		this.nabeBunbo = Extensions.GetComponentFromChildren<RecipeMiniDigit3Code>(this, "NabeBunbo");
		this.nabeBunshi = Extensions.GetComponentFromChildren<RecipeMiniDigit3Code>(this, "NabeBunshi");
		this.shojiBunshi = Extensions.GetComponentFromChildren<RecipeMiniDigit3Code>(this, "ShojiBunshi");
		this.setVisible(true);
	}

	protected override void onStart()
	{
		base.onStart();
		
	}

	protected override void onUpdate()
	{
		base.onUpdate();

	}

	/// <summary>
	/// Returns false and changes nothing if the slash or icon child is missing. Only the icon and
	/// the slash are toggled; the name and digits are not.
	/// </summary>
	public bool setVisible(bool b)
	{
		if (this.slashNabe == null)
		{
			return false;
		}
		if (this.shokuzaiIconSprite == null)
		{
			return false;
		}
		this.shokuzaiIconSprite.SetVisible(b);
		this.slashNabe.visible = b;
		this.slashNabe.DirtyFlag = true;
		return true;
	}

	private void setIcon(string id)
	{
		int shokuzaiNoFromId = AppHelper.GetShokuzaiNoFromId(id);
		this.shokuzaiIconSprite.SetSprite(shokuzaiNoFromId);
	}

	public void SetShokuzaiInfo(string id, int curShokuzaiNum, int haveNum, bool isPreview)
	{
		// The ingredient name is looked up in SystemScene's list and passed through Shouryaku with
		// 9 and 15 before it is shown.
		this.shokuzaiName.text = LocalExt.StringExt.Shouryaku(this.systemScene.ShokuzaiDataListProp.getData(id).Name, 9, 15);
		this.setIcon(id);
		// nabeBunshi gets the amount needed for the chosen portions, and shojiBunshi gets the
		// amount held; isPreview is not read.
		this.nabeBunshi.ThisValue = curShokuzaiNum;
		this.shojiBunshi.ThisValue = haveNum;
	}

	private void setCanTounyuu(bool b)
	{
		this.yajirushi.visible = b;
		this.yajirushi.DirtyFlag = true;
	}

	private void setIsKanryou(bool b)
	{
		this.kanryou.visible = b;
		this.kanryou.DirtyFlag = true;
	}

	public void SetMaterial(Material mat)
	{
		// Only the Kanryou polygon takes the material, and the call is skipped if that child was
		// not found.
		if (this.kanryou == null)
		{
			return;
		}
		this.kanryou.SetMaterial(mat);
	}
}
