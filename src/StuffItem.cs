/*
 * Runs a collectible item that scrolls across the screen and can be tapped once to collect it.
 * startMove places it just left of the screen, starts the scroll, loads its icon texture and
 * registers the tap callback on the Collision polygon. onUpdate does nothing until the texture has
 * loaded and state becomes Update. A tap adds the item to user data and stops the move, and the
 * next frames lift the sprite upward until it passes disappearPosY. The item is destroyed either
 * there or when it scrolls past disappearPosX.
 */
using UnityEngine;
using Extensions = LocalExt.MonoBehavirotExt;

public class StuffItem : MoveSprite
{
	private SimplePolygon collision;

	private SsSprite item;

	private UserData userData;

	/// <summary>
	/// Upward speed after the item is collected; moveOut adds outA to it every frame, so the climb
	/// speeds up.
	/// </summary>
	private float outV;

	private ResourceLoader<Texture> texLoader;

	/// <summary>
	/// None until startMove, Loading while the icon texture loads, Update once the load callback
	/// has run.
	/// </summary>
	private StuffItem.State state = StuffItem.State.None;

	private string m_id = string.Empty;

	private float prevFrame;

	/// <summary>
	/// Spawn point 56 units beyond the left screen edge: for screen width W it is (-(W/2) - 56, 0).
	/// </summary>
	private Vector2 m_APPEAR_POS = new Vector2(-(Define.SCREEN_WIDTH / 2f) - 56f, 0f);

	private float m_DISAPPEAR_POS_X = Define.SCREEN_WIDTH / 2f + 56f;

	private int idOfHakensaki = -1;

	private SystemScene systemScene;

	public MapScene MapSceneObj = null;

	private bool isActive = true;

	private bool isVisible = true;

	private readonly float outA = 5f;

	private readonly float disappearPosY = 536f;

	public string Id
	{
		get
		{
			return this.m_id;
		}
	}

	protected override void onAwake()
	{
		base.onAwake();
		this.userData = AppHelper.GetUserData();
		this.collision = Extensions.GetComponentFromChildren<SimplePolygon>(this, "Collision");
		this.item = Extensions.GetComponentFromChildren<SsSprite>(this, "StuffItemSprite");
		this.systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		this.mover = base.gameObject;
		this.texLoader = new ResourceLoader<Texture>();
	}

	protected override void onStart()
	{
		base.onStart();

	}

	private void remove()
	{
		LocalMono.destroySafety(this.item);
		LocalMono.destroySafety(base.gameObject);
		this.mover = null;
	}

	protected override void onUpdate()
	{
		base.onUpdate();
		switch (this.state)
		{
		case StuffItem.State.Loading:
			break;
		case StuffItem.State.Update:
			// bMove is cleared by stopMove in the tap callback, so a collected item leaves upward
			// instead of scrolling on.
			if (!this.bMove)
			{
				this.moveOut();
				return;
			}
			// remove() sets mover to null, so frames that still arrive after removal stop here.
			if (this.mover == null)
			{
				return;
			}
			// The speed is read again every frame, so a change to HakenBG.stuffItemSpeed takes
			// effect on items already moving.
			this.m_velocityX = HakenBG.stuffItemSpeed;
			if (this.m_bDirRight)
			{
				if (this.mover.transform.localPosition.x > this.disappearPosX)
				{
					this.remove();
				}
			}
			else if (this.mover.transform.localPosition.x < this.disappearPosX)
			{
				this.remove();
			}
			// Fires only on the frame where AnimFrame first reaches 5 from below, so the sound
			// plays once per pass through the animation and not on every frame after it.
			if (this.item.AnimFrame >= 5f && this.prevFrame < 5f)
			{
				SystemScene.aamc.PlayStuffItem();
			}
			this.prevFrame = this.item.AnimFrame;
			break;
		default:
			break;
		}

	}

	private bool setTextureFromId(string id)
	{
		this.setTexture("common/SpriteStudio/StuffIcon/" + id);
		return true;
	}

	public void startMove(float i_vX, string id)
	{
		this.m_id = id;

		Vector3 localPosition = base.transform.localPosition;
		localPosition.x = this.m_APPEAR_POS.x;
		localPosition.y = this.m_APPEAR_POS.y;
		base.startMove(localPosition, this.m_DISAPPEAR_POS_X, i_vX);
		this.setTextureFromId(this.m_id);
		// The item is collected only while it is visible, still moving and not deactivated by
		// setActive. The condition fails after a tap because stopMove runs inside it, so a second
		// tap on the rising item adds nothing.
		this.collision.AddOnMouseDownCallback("StuffItem", delegate(string arg1, UserInput.KeyState arg2)
		{
			if (!this.isVisible)
				return true;
			if (this.bMove && this.isActive)
			{
				SystemScene.aamc.PlayGetStuffItem();
				ShokuzaiDataList shokuzaiDataListProp = this.systemScene.ShokuzaiDataListProp;
				Debug.Log("GetStuffItem id = " + id);
				this.userData.AddItem(id, 1, shokuzaiDataListProp);

				ShokuzaiData shokuzaiData = shokuzaiDataListProp.getData(id);

				if (shokuzaiData != null && MapSceneObj != null)
				{
					this.MapSceneObj.SetStuffItemName(shokuzaiData.Name);
				}

				this.stopMove();
				SystemScene.aamc.PlayButtonClick();
				this.userData.AddStuffItemGetCount();
			}
			return true;
		});
	}

	public void setTexture(string i_str)
	{
		this.state = StuffItem.State.Loading;
		this.startLoading(i_str);
	}

	private void moveOut()
	{
		if (this.mover.transform.localPosition.y > this.disappearPosY)
		{
			this.remove();
			return;
		}
		// With outA = 5, the step per frame grows 5, 10, 15, so the item has risen 5, 15 and 30
		// units after three frames.
		this.outV += this.outA;
		base.transform.Translate(0f, this.outV, 0f);
	}

	public void setActive(bool b)
	{
		// Hides the sprite and blocks collection, but the item keeps moving.
		this.item.gameObject.GetComponent<Renderer>().enabled = b;
		this.isActive = b;
	}

	private void startLoading(string path)
	{
		this.texLoader.StartLoading(this, path, delegate(Texture arg)
		{
			this.setup(arg);
			this.state = StuffItem.State.Update;
		}, false);
	}

	private void setup(Texture tex)
	{
		// The icon texture goes into part 1 of the sprite.
		this.item.GetPart(1).GetMaterial().SetTexture("_MainTex", tex);
	}

	public void SetMaterial(Material mat)
	{
		this.item.GetPart(1).ChangeMaterial(mat);
	}

	/// <summary>
	/// Releases only the texture loaded by texLoader; the game object itself is not destroyed here.
	/// </summary>
	public void DestroySafety()
	{
		this.texLoader.UnLoadAsset();
	}

	public void SetVisible(bool b)
	{
		if (b)
			LocalExt.SpriteStudioHelper.SetEnable(item);
		else
			LocalExt.SpriteStudioHelper.SetDisable(item);
		isVisible = b;
	}

	private enum State
	{
		None,
		Loading,
		Update
	}
}
