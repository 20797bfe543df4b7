/*
 * Runs the cooking screen, where the player picks how many portions of the current recipe to cook.
 * onAwake finds the child widgets and hides them. onStart loads the localized material, resolves
 * the recipe, sets the greyed state of each button and fills the six ingredient rows. While state
 * is Update, onUpdate resets the button textures, routes the back key to the same handlers as the
 * back button, and runs the mouse callbacks that setCallBack registered under "TounyuuDefault".
 * kosuu is the portion count that all of these share. Cooking or backing out destroys the object
 * and then calls OnExit.
 */
using System;
using UnityEngine;
using Extensions = LocalExt.MonoBehavirotExt;

public class Tounyuu : LocalMono
{
	private enum BtnType
	{
		None,
		Default,
		SuteruSelect,
		IrechauSelect
	}

	private enum EnumPrevScene
	{
		None,
		Recipe,
		Omise,
		Story
	}

	public enum State
	{
		None,
		Update,
		SuteruSelect,
		IrechauSelect
	}

	public const int ShokuzaiNum = 6;

	/// <summary>
	/// Starts as an empty delegate, so OnExit() can be called before any listener is attached.
	/// </summary>
	public Action OnExit = delegate
	{
	};

	private FoodData fd;

	private Tounyuu.EnumPrevScene prevScene = Tounyuu.EnumPrevScene.Recipe;

	/// <summary>
	/// The number of portions to cook. It starts at 1, and the plus and minus buttons keep it at 1
	/// or above.
	/// </summary>
	private int kosuu = 1;

	private bool isCanTounyuu = false;

	private bool isNabeEmpty = false;

	private ResourceLoader<Texture> texLoader;

	private ResourceLoader<Material> gamen0306MatLoader;

	private Tounyuu.State state = Tounyuu.State.None;

	private UserData userData;

	private TextMesh currentNumText;

	private TextMesh makeNum;

	private SystemScene systemScene;

	private SimplePolygon bg;

	private MySprite ryouriIconSprite;

	private SimplePolygon modoru;

	private SimplePolygon tsukuru;

	private SimplePolygon kasan;

	private SimplePolygon gensan;

	private TextMesh tounyuuName;

	private TounyuuShokuzaiCode[] shokuzaiData;

	private static Action tt;

	public Tounyuu.State StateProp
	{
		get
		{
			return this.state;
		}
	}

	public ReizoukoList ReizoukoListProp
	{
		get;
		set;
	}

	public FoodData CurrentFoodData
	{
		get;
		set;
	}

	protected override void onAwake()
	{
		base.onAwake();
		this.state = Tounyuu.State.Update;
		// Child names are built as TounyuuShokuzai1 to TounyuuShokuzai6; "{0:0}" formats num = 1
		// as "1".
		this.shokuzaiData = new TounyuuShokuzaiCode[ShokuzaiNum];
		for (int i = 0; i < ShokuzaiNum; i++)
		{
			int num = i + 1;
			string str = string.Format("{0:0}", num);
			this.shokuzaiData[i] = Extensions.GetComponentFromChildren<TounyuuShokuzaiCode>(this, "TounyuuShokuzai" + str);
		}
		this.texLoader = new ResourceLoader<Texture>();
		this.userData = AppHelper.GetUserData();
		this.bg = Extensions.GetComponentFromChildren<SimplePolygon>(this, "TounyuuBg");
		this.ryouriIconSprite = Extensions.GetComponentFromChildren<MySprite>(this, "TounyuuIconSprite");
		this.modoru = Extensions.GetComponentFromChildren<SimplePolygon>(this, "TounyuuYametoku");
		this.tsukuru = Extensions.GetComponentFromChildren<SimplePolygon>(this, "TounyuuIrechau");
		this.kasan = Extensions.GetComponentFromChildren<SimplePolygon>(this, "TounyuuKasan");
		this.gensan = Extensions.GetComponentFromChildren<SimplePolygon>(this, "TounyuuGensan");
		this.tounyuuName = Extensions.GetComponentFromChildren<TextMesh>(this, "TounyuuRecipeName");
		this.currentNumText = Extensions.GetComponentFromChildren<TextMesh>(this, "TounyuuRecipeCurrentNum");
		this.makeNum = Extensions.GetComponentFromChildren<TextMesh>(this, "TounyuuRecipeMakeNum");
		this.prevScene = Tounyuu.EnumPrevScene.Recipe;
		this.setVisible(false);
	}

	protected override void onStart()
	{
		base.onStart();
		this.localize();
		this.kosuu = 1;
		this.systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		this.startSlideInAnim();
		this.setCallBack();
		// When prevScene is Recipe, the caller must set CurrentFoodData before Start, because
		// setName below reads it. The other branches look the recipe up from
		// userData.CurrentRecipe.
		if (this.prevScene == Tounyuu.EnumPrevScene.Story)
		{
			FoodDataList foodDataListProp = this.systemScene.FoodDataListProp;
			this.CurrentFoodData = foodDataListProp.getData(this.userData.CurrentRecipe);
			this.fd = this.CurrentFoodData;
		}
		else if (this.prevScene == Tounyuu.EnumPrevScene.Recipe)
		{
			this.fd = this.CurrentFoodData;
		}
		else
		{
			this.CurrentFoodData = this.systemScene.FoodDataListProp.getData(this.userData.CurrentRecipe);
			this.fd = this.CurrentFoodData;
		}
		this.setName(this.CurrentFoodData.Name);
		this.setIcon(this.CurrentFoodData.Id);
		// Computed once here for one portion. It also requires that the stored count of this dish
		// is not already foodMax, and every button except the back button checks it.
		this.isCanTounyuu = (this.userData.GetIsCanCreateFood(this.CurrentFoodData.Id, this.systemScene.FoodDataListProp, this.systemScene.ShokuzaiDataListProp, this.kosuu) && this.userData.Ryouri[this.CurrentFoodData.No] != UserData.foodMax);
		if (!this.isCanTounyuu)
		{
			this.tsukuru.SetGrayOut(true);
		}
		for (int i = 0; i < ShokuzaiNum; i++)
		{
			this.shokuzaiData[i].setVisible(false);
		}
		this.setShokuzaiDigit();
		// kosuu was just set to 1, so minus always starts greyed.
		if (this.kosuu <= 1)
		{
			this.gensan.SetGrayOut(true);
		}
		bool canCreate = this.userData.GetIsCanCreateFood(this.CurrentFoodData.Id, this.systemScene.FoodDataListProp, this.systemScene.ShokuzaiDataListProp, this.kosuu);
		if (!canCreate)
		{
			this.tsukuru.SetGrayOut(true);
			this.kasan.SetGrayOut(true);
		}
		// Plus stays enabled only if one more portion could be cooked and the new count stays
		// inside both limits. For example, with kosuu = 1 and 5 of the dish already stored, it
		// needs 1 + 1 < shokuzaiItemMax and 5 + 1 + 1 < foodMax.
		canCreate = (this.userData.GetIsCanCreateFood(this.CurrentFoodData.Id, this.systemScene.FoodDataListProp, this.systemScene.ShokuzaiDataListProp, this.kosuu + 1) && this.kosuu + 1 < UserData.shokuzaiItemMax && this.userData.Ryouri[this.CurrentFoodData.No] + this.kosuu + 1 < UserData.foodMax);
		if (!canCreate)
		{
			this.kasan.SetGrayOut(true);
		}
		int n = this.userData.Ryouri[this.CurrentFoodData.No];
		this.setCurrentNum(n);
	}

	protected override void onUpdate()
	{
		base.onUpdate();
		switch (this.state)
		{
		case Tounyuu.State.None:
			break;
		case Tounyuu.State.Update:
			// Every frame resets each button to its unpressed source row (160 for the back button,
			// 0 for the others). A held callback then moves it to its pressed row (240 or 80) for
			// that frame, so a button only looks pressed while held.
			this.modoru.TextureSourceTop = 160;
			this.tsukuru.TextureSourceTop = 0;
			this.kasan.TextureSourceTop = 0;
			this.gensan.TextureSourceTop = 0;
			// The back key runs the same down, held and up handlers as the back button.
			LocalMono.onBackKeyDown(delegate
			{
				this.onEndButtonDown();
			});
			LocalMono.onBackKeyButton(delegate
			{
				this.onEndButtonButton();
			});
			LocalMono.onBackKeyUp(delegate
			{
				this.onEndButtonUp();
			});
			this.MouseProcess("TounyuuDefault");
			this.modoru.DirtyFlag = true;
			this.tsukuru.DirtyFlag = true;
			this.kasan.DirtyFlag = true;
			this.gensan.DirtyFlag = true;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Does nothing at all if any of the six widgets is missing, so the screen never ends up partly
	/// shown.
	/// </summary>
	private void setVisible(bool b)
	{
		if (this.bg == null)
		{
			return;
		}
		if (this.ryouriIconSprite == null)
		{
			return;
		}
		if (this.modoru == null)
		{
			return;
		}
		if (this.tsukuru == null)
		{
			return;
		}
		if (this.kasan == null)
		{
			return;
		}
		if (this.gensan == null)
		{
			return;
		}
		this.bg.visible = b;
		this.ryouriIconSprite.SetVisible(b);
		this.modoru.visible = b;
		this.tsukuru.visible = b;
		this.kasan.visible = b;
		this.gensan.visible = b;
		this.bg.DirtyFlag = true;
		this.modoru.DirtyFlag = true;
		this.tsukuru.DirtyFlag = true;
		this.kasan.DirtyFlag = true;
		this.gensan.DirtyFlag = true;
	}

	private void startSlideInAnim()
	{
		this.setVisible(true);
		// The state is saved before it is set to None. If the tutorial dialog opens, input stays
		// paused until the dialog's close callback restores the saved state.
		Tounyuu.State backupState = this.state;
		bool isTutorialOpen = this.systemScene.TutorialCodeProp.OpenTutorialDialog(this.userData, "tuto_00002", delegate
		{
			this.state = backupState;
		}, false);
		if (isTutorialOpen)
		{
			this.state = Tounyuu.State.None;
		}
	}

	private void startSlideOutAnim()
	{
		// Unloads unused assets, destroys this object, then notifies the listener; no animation is
		// played.
		Resources.UnloadUnusedAssets();
		this.DestroySafety();
		this.OnExit();
	}

	private void onEndButtonDown()
	{
		SystemScene.aamc.PlayButtonClick();
	}

	private void onEndButtonButton()
	{
		this.modoru.TextureSourceTop = 240;
		this.modoru.DirtyFlag = true;
	}

	private void onEndButtonUp()
	{
		this.startSlideOutAnim();
	}

	/// <summary>
	/// Each button gets down, held and up callbacks under the "TounyuuDefault" group: down plays
	/// the click sound, held shows the pressed texture, and up does the action. The greyed look is
	/// set elsewhere; these callbacks make their own checks.
	/// </summary>
	private void setCallBack()
	{
		this.modoru.AddOnMouseDownCallback("TounyuuDefault", delegate(string arg1, UserInput.KeyState arg2)
		{
			this.onEndButtonDown();
			return true;
		});
		this.modoru.AddOnMouseButtonCallback("TounyuuDefault", delegate(string arg1, UserInput.KeyState arg2)
		{
			this.onEndButtonButton();
			return true;
		});
		this.modoru.AddOnMouseUpCallback("TounyuuDefault", delegate(string arg1, UserInput.KeyState arg2)
		{
			this.onEndButtonUp();
			return true;
		});
		this.tsukuru.AddOnMouseDownCallback("TounyuuDefault", delegate(string arg1, UserInput.KeyState arg2)
		{
			if (!this.isCanTounyuu)
			{
				return true;
			}
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		this.tsukuru.AddOnMouseButtonCallback("TounyuuDefault", delegate(string arg1, UserInput.KeyState arg2)
		{
			if (!this.isCanTounyuu)
			{
				return true;
			}
			if (!this.userData.GetIsCanCreateFood(this.CurrentFoodData.Id, this.systemScene.FoodDataListProp, this.systemScene.ShokuzaiDataListProp, this.kosuu))
			{
				return true;
			}
			this.tsukuru.TextureSourceTop = 80;
			this.tsukuru.DirtyFlag = true;
			return true;
		});
		this.tsukuru.AddOnMouseUpCallback("TounyuuDefault", delegate(string arg1, UserInput.KeyState arg2)
		{
			if (!this.isCanTounyuu)
			{
				return true;
			}
			if (!this.userData.GetIsCanCreateFood(this.CurrentFoodData.Id, this.systemScene.FoodDataListProp, this.systemScene.ShokuzaiDataListProp, this.kosuu))
			{
				return true;
			}
			// Stock is checked again for the current kosuu before cooking, because it may have
			// changed since onStart.
			this.createFood();
			this.startSlideOutAnim();
			SystemScene.aamc.PlayCookedFood();
			return true;
		});
		this.kasan.AddOnMouseDownCallback("TounyuuDefault", delegate(string arg1, UserInput.KeyState arg2)
		{
			if (!this.isCanTounyuu)
			{
				return true;
			}
			// Plus is dead once kosuu reaches shokuzaiItemMax or the stored count plus kosuu
			// reaches foodMax.
			if (this.kosuu >= UserData.shokuzaiItemMax || this.userData.Ryouri[this.CurrentFoodData.No] + this.kosuu >= UserData.foodMax)
			{
				return true;
			}
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		this.kasan.AddOnMouseButtonCallback("TounyuuDefault", delegate(string arg1, UserInput.KeyState arg2)
		{
			if (!this.isCanTounyuu)
			{
				return true;
			}
			if (this.kosuu >= UserData.shokuzaiItemMax || this.userData.Ryouri[this.CurrentFoodData.No] + this.kosuu >= UserData.foodMax)
			{
				return true;
			}
			this.kasan.TextureSourceTop = 80;
			this.kasan.DirtyFlag = true;
			return true;
		});
		this.kasan.AddOnMouseUpCallback("TounyuuDefault", delegate(string arg1, UserInput.KeyState arg2)
		{
			if (!this.isCanTounyuu)
			{
				return true;
			}
			// Plus takes effect only if one more portion is still affordable from stock.
			bool canCreate = this.userData.GetIsCanCreateFood(this.CurrentFoodData.Id, this.systemScene.FoodDataListProp, this.systemScene.ShokuzaiDataListProp, this.kosuu + 1);
			if (!canCreate)
			{
				return true;
			}
			if (this.kosuu < UserData.shokuzaiItemMax && this.userData.Ryouri[this.CurrentFoodData.No] + this.kosuu < UserData.foodMax)
			{
				this.kosuu++;
				// After the increment, plus is greyed if the next step (kosuu + 1) would be
				// unaffordable or would reach a limit.
				canCreate = this.userData.GetIsCanCreateFood(this.CurrentFoodData.Id, this.systemScene.FoodDataListProp, this.systemScene.ShokuzaiDataListProp, this.kosuu + 1);
				if (!canCreate)
				{
					this.kasan.SetGrayOut(true);
				}
				this.gensan.SetGrayOut(false);
				if (this.kosuu + 1 >= UserData.shokuzaiItemMax || this.userData.Ryouri[this.CurrentFoodData.No] + this.kosuu + 1 >= UserData.foodMax)
				{
					this.kasan.SetGrayOut(true);
				}
			}
			else
			{
				return true;
			}
			this.makeNum.text = this.kosuu.ToString();
			this.setShokuzaiDigit();
			return true;
		});
		this.gensan.AddOnMouseDownCallback("TounyuuDefault", delegate(string arg1, UserInput.KeyState arg2)
		{
			if (!this.isCanTounyuu)
			{
				return true;
			}
			if (this.kosuu <= 1)
			{
				return true;
			}
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		this.gensan.AddOnMouseButtonCallback("TounyuuDefault", delegate(string arg1, UserInput.KeyState arg2)
		{
			if (!this.isCanTounyuu)
			{
				return true;
			}
			if (this.kosuu <= 1)
			{
				return true;
			}
			this.gensan.TextureSourceTop = 80;
			this.gensan.DirtyFlag = true;
			return true;
		});
		this.gensan.AddOnMouseUpCallback("TounyuuDefault", delegate(string arg1, UserInput.KeyState arg2)
		{
			if (!this.isCanTounyuu)
			{
				return true;
			}
			if (this.kosuu > 1)
			{
				this.kosuu--;
				// After a decrement plus is always ungreyed, and minus is greyed again on reaching
				// 1.
				this.kasan.SetGrayOut(false);
				if (this.kosuu <= 1)
				{
					this.gensan.SetGrayOut(true);
				}
			}
			else
			{
				return true;
			}
			this.makeNum.text = this.kosuu.ToString();
			this.setShokuzaiDigit();
			return true;
		});
	}

	public void DestroySafety()
	{
		LocalMono.destroySafety(base.gameObject);
	}

	private void setName(string str)
	{
		this.tounyuuName.text = str;
	}

	private void setCurrentNum(int n)
	{
		// Fills the {num} placeholder of the "gamen01_004" message with the stored count. A
		// message holding "{num}" with n = 3 shows 3 in its place.
		string msg = this.systemScene.DialogMsgDataListProp.getData("gamen01_004").Msg;
		msg = msg.Replace("{num}", n.ToString());
		this.currentNumText.text = msg;
	}

	private void setIcon(string id)
	{
		int foodNoFromId = AppHelper.GetFoodNoFromId(id);
		this.ryouriIconSprite.SetSprite(foodNoFromId);
	}

	private void localize()
	{
		this.gamen0306MatLoader = new ResourceLoader<Material>();
		string matPath = string.Empty;
		// Chooses the Japanese or the English material. It is applied when the load completes, to
		// the background, back button, cook button and the six rows, but not to plus or minus.
		if (LanguageChecker.IsJapanese)
			matPath = "ja/Images/gamen/Materials/gamen_02_03_ja";
		else
			matPath = "en/Images/gamen/Materials/gamen_02_03_en";
		gamen0306MatLoader.StartLoading(this, matPath, delegate(Material arg)
		{
			Material resource = gamen0306MatLoader.Resource;
			this.bg.SetMaterial(resource);
			this.modoru.SetMaterial(resource);
			this.tsukuru.SetMaterial(resource);
			for (int i = 0; i < ShokuzaiNum; i++)
			{
				this.shokuzaiData[i].SetMaterial(resource);
			}
		}, false);
	}

	private void createFood()
	{
		this.userData.CreateFood(this.CurrentFoodData.Id, this.systemScene.FoodDataListProp, this.systemScene.ShokuzaiDataListProp, this.kosuu);
		FoodDataList foodDataListProp = this.systemScene.FoodDataListProp;
		int no = foodDataListProp.getData(this.CurrentFoodData.Id).No;
		// Marks the dish as cooked in the collection, and stores the count and dish in
		// CookedFoodInfoProp for whatever reads it after this screen.
		this.userData.FoodZukanListProp[no].IsCooked = true;
		this.systemScene.CookedFoodInfoProp.Num = this.kosuu;
		this.systemScene.CookedFoodInfoProp.Fd = this.CurrentFoodData;
		QuestDataParentList questDataParentListProp = systemScene.QuestDataParentListProp;
		for (int i = 0; i < UserData.QuestNumMax; i++)
		{
			for (int j = 0; j < UserData.QuestPhaseNumMax; j++)
			{
				if (userData.QuestSaveDataProp[i].Phase[j].State == CQuestPhase.OpenState.Doing)
				{
					QuestDataList data = questDataParentListProp.GetData(i);
					if (data == null)
					{
						continue;
					}
					QuestData questData = data.getData(j);
					if (questData == null)
					{
						continue;
					}
					// ClearConditions is colon separated: field 0 is the condition type, field 1
					// is the food id, and an optional field 2 is the cap.
					string[] clearCondition = questData.ClearConditions.Split(':');
					AppHelper.EventClearConditionType eventClearConditionType = AppHelper.GetEventClearConditionType(clearCondition[0]);
					if (eventClearConditionType == AppHelper.EventClearConditionType.Recipe)
					{
						string foodId = clearCondition[1];
						if (CurrentFoodData.Id.CompareTo(foodId) == 0)
						{
							int value = userData.QuestSaveDataProp[i].Phase[j].Value;
							// A negative Value means no progress yet, so it is replaced instead of
							// added to. With kosuu = 3 and cap 5, -1 becomes 3 and 4 becomes 7,
							// which is cut to 5.
							if (value < 0)
							{
								value = kosuu;
							}
							else
							{
								value += kosuu;
							}
							if (clearCondition.Length >= 3)
							{
								int max = int.Parse(clearCondition[2]);
								if (value > max)
								{
									value = max;
								}
							}
							userData.QuestSaveDataProp[i].Phase[j].Value = value;
						}
					}
				}
			}
		}
	}

	private void setShokuzaiDigit()
	{
		for (int i = 0; i < ShokuzaiNum; i++)
		{
			// Uses fd, which onStart set to the recipe, for the per-portion amounts.
			RecipeShokuzaiData recipeShokuzaiData = this.fd.ShokuzaiData[i];
			// Slots the recipe does not use are deactivated; nothing shown here turns them back
			// on.
			if (recipeShokuzaiData.num <= 0)
			{
				this.shokuzaiData[i].gameObject.SetActive(false);
			}
			else
			{
				// Amount needed is the per-portion amount times kosuu; for example, 2 per portion
				// times 3 portions gives 6, shown next to the amount the player has.
				int curShokuzaiNum = recipeShokuzaiData.num * this.kosuu;
				int itemNum = this.userData.GetItemNum(recipeShokuzaiData.id, this.systemScene.ShokuzaiDataListProp);
				this.shokuzaiData[i].SetShokuzaiInfo(recipeShokuzaiData.id, curShokuzaiNum, itemNum, false);
			}
		}
	}
}
