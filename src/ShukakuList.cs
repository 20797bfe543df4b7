/*
 * Drives the result screen shown after an expedition. It owns a scroll list of gathered items,
 * sprites for the four remaining youki totals, and an end button. onAwake wires the end button's
 * down, hold and up handlers and hands itself to the plate parent as Parent. That parent's onAwake
 * then calls SetNokoriYoukiNum and SetIsKikanTrue through Parent. onUpdate does nothing until the
 * plates have loaded and IsCanStart is set; after that it handles the end button, by mouse or back
 * key, and scroll inertia. Releasing the button sets the flag that IsEnd reports.
 */
using UnityEngine;
using Local;
using LocalExt;

public class ShukakuList : LocalMono
{
	public bool IsKikan = false;		// 遠征から帰還した時に立つフラグ
	public bool IsCanStart = false;		// 最初のMouseDownがリスト上? EndButtonMouseDown時に操作するのを防ぐ
	
	private SystemScene systemScene;
	
	/// <summary>
	/// Nothing here resets this array; SetNokoriYoukiNum only adds onto it, so it should run once
	/// per screen. Its indices match the sprite slots written by SetYoukiSpriteNum.
	/// </summary>
	public int[] NokoriYoukiNum = new int[4]; // 遠征から帰還して残った妖気の合計: 0 - 固体の,1 - 液体の,2 - 粉の,3 - 3色それぞれの妖気の合計
	
	private YoukiSpritesCode nokoriYouki;
	
	private SimplePolygon m_collision;
	
	private GameObject m_plateParent;
	private ShukakuListPlateParent m_plateParentComponent;
	
	private SimplePolygon m_endButton;
	
	private SimplePolygon mekakushi;

	private ListFrameComponent frameComponent;
	
	private SimplePolygon listBg;

	
	protected override void onAwake()
	{
		base.onAwake();
		
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		
		nokoriYouki = this.GetComponentFromChildren<YoukiSpritesCode>("YoukiSpriteParent");
		
		frameComponent = GameObject.Find("ListFrameParent").GetComponent<ListFrameComponent>();
		
		m_endButton = this.GetComponentFromChildren<SimplePolygon>("EndButton");
		// Texture row 0 is the released look; onEndButtonButton switches it to row 80, the held
		// look.
		m_endButton.TextureSourceTop = 0;
		m_endButton.DirtyFlag = true;
		
		listBg = this.GetComponentFromChildren<SimplePolygon>("ListBg");

		mekakushi = this.GetComponentFromChildren<SimplePolygon>("Mekakushi");
		setVisible(true);
		
		m_plateParent = GameObject.Find("PlateParent");
		m_plateParentComponent = m_plateParent.GetComponent<ShukakuListPlateParent>();
		// Must be set before the plate parent's onAwake runs, because that method calls
		// Parent.SetNokoriYoukiNum without a null check.
		m_plateParentComponent.Parent = this;

		m_endButton.AddOnMouseDownCallback("EndButton", (string arg1, UserInput.KeyState arg2) => { this.onEndButtonDown(); return true; } );
		m_endButton.AddOnMouseButtonCallback("EndButton", (string arg1, UserInput.KeyState arg2) => { this.onEndButtonButton(); return true; } );
		m_endButton.AddOnMouseUpCallback("EndButton", (string arg1, UserInput.KeyState arg2) => { this.onEndButtonUp(); return true; } );

		// Scroll input is wired only when the plate count reaches PlatesNumMax - 1. The callback
		// checks the same condition again on each event.
		if(m_plateParentComponent.PlatesNum >= m_plateParentComponent.PlatesNumMax - 1)
		{
			//スクロールあり
			m_collision = this.GetComponentFromChildren<SimplePolygon>("ListCollision");
			m_collision.AddMouseCallback((UserInput.KeyState ket, string str) => { if(m_plateParentComponent.PlatesNum < m_plateParentComponent.PlatesNumMax - 1) { return; } m_plateParentComponent.ScrollMove(ket); });
		}
	}
	
	
	protected override void onStart()
	{
		base.onStart();


		int hakensakiId = AppHelper.GetUserData().HakensakiId;
		
		SetYoukiSpriteNum();
		
		mekakushi.DirtyFlag = true;


		AppHelper.GetUserData().IsHakenEnd = false;
	}
	

	
	
	/// <summary>
	/// For every nameko in the first team, adds that level's youki capacity minus what the nameko
	/// is using, for each kind. Level is 1-based, so Youki[level-1] is the row for that level.
	/// Example: a level-3 nameko whose row allows 5 solid youki and that uses 2 adds 3 to
	/// NokoriYoukiNum[0]. A kind with a capacity of 0 adds nothing.
	/// </summary>
	public void SetNokoriYoukiNum()
	{
		UserData userData = AppHelper.GetUserData();
		for(int i=0 ; i < userData.NamekoNum; i++)
		{
			Nameko namekoTemp = userData.GetNameko(i);

			if(TeamManager.EnumTeamNo.First != namekoTemp.TeamNo)
			{
				continue;
			}
			
			int level = namekoTemp.Level;
			
			LevelDataList levelDataList = systemScene.LevelDataListProp;
			NamekoDataList namekoDataList = systemScene.NamekoDataListProp;
			string namekoId = namekoDataList.getData( namekoTemp.LocalNo ).Id;
			LevelData levelDataTemp = levelDataList.getData( namekoId );
			
			if(levelDataTemp.Youki[level-1].Kotai > 0)
			{
				NokoriYoukiNum[0]+= levelDataTemp.Youki[level-1].Kotai - namekoTemp.GetUsingYoukiNum(0);
			}
			if(levelDataTemp.Youki[level-1].Ekitai > 0)
			{
				NokoriYoukiNum[1]+= levelDataTemp.Youki[level-1].Ekitai - namekoTemp.GetUsingYoukiNum(1);
			}
			if(levelDataTemp.Youki[level-1].Kona > 0)
			{
				NokoriYoukiNum[2]+= levelDataTemp.Youki[level-1].Kona - namekoTemp.GetUsingYoukiNum(2);
			}
			if(levelDataTemp.Youki[level-1].All > 0)
			{
				NokoriYoukiNum[3]+= levelDataTemp.Youki[level-1].All - namekoTemp.GetUsingYoukiNum(3);
			}
		}
	}
	
	public void SetYoukiSpriteNum()
	{
		// Removes the cover before the numbers are drawn.
		mekakushi.visible = false;
	
		for(int i=0;i<4;i++)
		{
			// 渡された個数を使ってスプライトの描画.
			nokoriYouki.SetNum(i,NokoriYoukiNum[i]);
		}
	}
	
	public void SetIsKikanTrue()
	{
		IsKikan = true;
	}
	
	protected override void onUpdate()
	{
		base.onUpdate();

		if(m_plateParentComponent.IsLoaded() == false)
		{
			return;
		}

		if(IsCanStart == false)
		{
			return;
		}

		// Reset to the released look every frame. While the button is held, onEndButtonButton sets
		// it back to 80 during MouseProcess, so the pressed look lasts only while the hold lasts.
		m_endButton.TextureSourceTop = 0;
		m_endButton.DirtyFlag = true;
		
		// The back key goes to the same three handlers as the button, so both end the screen in
		// the same way.
		LocalMono.onBackKeyDown(() => { onEndButtonDown(); } );
		LocalMono.onBackKeyButton(() => { onEndButtonButton(); } );
		LocalMono.onBackKeyUp(() => { onEndButtonUp(); } );
		
		MouseProcess("EndButton");
		
		// Scroll inertia: the list moves by speed, then speed is multiplied by 0.9 and snapped to
		// 0 below 0.1. A speed of 1.0 drops to about 0.098 after 22 frames and then stops.
		m_plateParentComponent.movePositionY(speed);
		speed *= 0.9f;
		
		if( Mathf.Abs(speed) < 0.1 )
		{
			speed = 0;
		}
		
	}
	
	protected float speed;
	
	private bool isEnd = false;
	
	/// <summary>
	/// Returns false and changes nothing if onAwake has not yet found the end button and the
	/// background.
	/// </summary>
	public bool setVisible(bool i_b)
	{
		if (m_endButton == null)
		{
			return false;

		}
		
		if(listBg == null)
		{
			return false;
		}
		
		m_endButton.visible = i_b;
	
		listBg.visible = i_b;
		
		m_endButton.DirtyFlag = true;
		listBg.DirtyFlag = true;
		
		return true;
	}

	public void DestroySafety()
	{
		m_plateParentComponent.DestroySafety();
	}
	
	public bool IsEnd()
	{
		return isEnd;
	}
	
	public void SetMaterial(Material mat)
	{
		m_endButton.SetMaterial(mat);
		listBg.SetMaterial(mat);

		frameComponent.SetMaterial(mat);
	}
	
	private void onEndButtonDown()
	{
		SystemScene.aamc.PlayButtonClick();
	}
	
	private void onEndButtonButton()
	{
		m_endButton.TextureSourceTop = 80;
		m_endButton.DirtyFlag = true;
	}
	
	private void onEndButtonUp()
	{
		isEnd = true;
		
		// isEnd is set at once, but the background stays visible for another 0.3 seconds.
		this.Wait(0.3f, () => {
			listBg.visible = false;
			listBg.DirtyFlag = true;
		});
	}
}
