/*
 * Runs the creature list screen as a per-frame state machine. onAwake looks up child sprites and
 * text, registers press callbacks on each button and moves to WaitPlateLoading. onStart starts
 * loading the language-specific material and hides the UI, and onUpdate waits for both the plate
 * list and that material before calling begin, showing everything and selecting plate slot 0. In
 * the Update state, input is routed through the NamekoPlateSel, NamekoAll and NamekoPlateAll
 * channels, and Start/Touch flag pairs let an action fire only on release over the same button.
 * Selection, sorting, Okiniiri, Nigasu and team reset all act through the shared NamekoPlateParent
 * and UserData, and confirmation dialogs park the state in None until their callback restores
 * Update.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using LocalExt;


public class NamekoList : LocalMono {
	public enum EnumHenseiState {
		None = 0,
		FirstOnly,
		HoketuOnly,
		All,
	}
	public EnumHenseiState HenseiState = EnumHenseiState.All;

	public const int HoshiNum = 5;
	/// <summary>
	/// Order matters here: the Narabekae button steps through these values in declaration order and
	/// wraps from the last one before Max back to Shurui, so Max only marks the end and is never
	/// reached by that cycle.
	/// </summary>
	public enum EnumSortType {
		Shurui,
		Level,
		Okiniiri,
		Odekake,
		Kago,
		Bin,
		Fukuro,
		Baketsu,
	
		Max
	}

	public enum NamekoListTab {
		Nameko,
		Hensei,
	}

	//情報
	public GUISkin skin;
	private NamekoNumNLDigit3Code namekoNumBunshi;
	private BlackNumDigit3Code teamNamekoNum;
	private SimplePolygon namekoNumSlash;
	private TeamManager teamManager;
	private SimplePolygon frame;
	private bool isFirstSelectDone = false;
	private YoukiSpritesCode youki;
	private YoukiSpritesCode teamYouki;
	private ExpGaugeComponent statusParts;
	private MySprite namekoIconSprite;
	private AjiSpritesCode ajiSprites;
	private UserData userData;
	private SystemScene systemScene;
	private IkuseiScene ikuseiScene;
	/// <summary>
	/// Start/Touch pairs track a press in progress. Start is set on mouse-down, and Touch is
	/// cleared at the top of each Update frame and set again by the held callback. onUpdate drops
	/// Start when Touch stayed false, so the mouse-up action only runs if the press never left the
	/// button.
	/// </summary>
	private bool isNarabekaeStart;
	private bool isNarabekaeTouch;
	private bool isJougeStart;
	private bool isJougeTouch;
	private bool isHenseiStart;
	private bool isHenseiTouch;
	private bool isHKStart;
	private bool isHKTouch;
	private bool isHSStart;
	private bool isHSTouch;
	private bool isHEStart;
	private bool isHETouch;
	private bool isEndStart;
	private bool isEndTouch;
	private bool isNigasuStart;
	private bool isNigasuTouch;
	private bool isHenseiResetStart;
	private bool isHenseiResetTouch;
	private bool isOkiniiriStart;
	private bool isOkiniiriTouch;
	private bool isParamActive;

	//コリジョン
	private SimplePolygon m_collision;

	
	//ネームコプレート
	private GameObject m_plateParent;
	private NamekoPlateParent plateParentComponent;
	
	//表示
	private NamekoListTab currentTab;
	private GameObject henseiTab;
	private GameObject namekoTab;
	
	private SimplePolygon henseiStartButton;
	private SimplePolygon henseiEndButton;
	private SimplePolygon henseiButton;
	private SimplePolygon okiniiriButton;
	private SimplePolygon endButton;
	private SimplePolygon nigasuButton;
	private SimplePolygon narabekaeButton;
	private SimplePolygon narabekaeJougeButton;
	private SimplePolygon henseiResetButton;
	private TextMesh namekoName;
	private TextMesh namekoLevel;
	private TextMesh drinkText;
	private ListFrameComponent frameComponent;
	private SimplePolygon listBg;
	private SimplePolygon listDownBg;
	private NamekoData currentNamekoData;
	public CNamekoDispData CurrentNamekoDispData;
	/// <summary>
	/// Plate slot index of the selection, not an index into NamekoDataList; SelectNameko adds
	/// StartId to reach the list entry.
	/// </summary>
	public int currentNamekoNo;

	/// <summary>
	/// None also serves as a pause: onUpdate processes no input in None, which is how the open
	/// dialogs block the list until their callbacks restore Update. onAwake ends in
	/// WaitPlateLoading, and begin moves to Update.
	/// </summary>
	private enum State {
		None,	
		Loading,
		WaitPlateLoading,
		Update,
	}
	private State state = State.None;

	private EnumSortType sortType = EnumSortType.Shurui;
	private ResourceLoader<Material> gamenMatLoader;
	private ResourceLoader<Texture> texLoader;

	/// <summary>
	/// Sort direction passed to every Sort call together with sortType. It is flipped by the Jouge
	/// button and handed to UserData by scanScrollParam when the screen closes.
	/// </summary>
	private bool isShoujun = false;
	public bool IsShoujun {
		get {
			return isShoujun;
		}
		set {
			isShoujun = value;
		}
	}

	public EnumSortType SortType {
		get {
			return sortType;
		}
		set {
			sortType = value;
		}
	}

	private GameObject keyItemParent;

	protected override void onAwake() {
		
		base.onAwake();
		isParamActive = false;
		
		
		// Children are found by object name, so renaming a child in the prefab breaks these
		// lookups. The scene-wide objects come from GameObject.Find, which only sees active
		// objects; if one is missing, the chained GetComponent call throws.
		namekoNumBunshi = this.GetComponentFromChildren<NamekoNumNLDigit3Code>("NamekoNumBunshi");
		teamNamekoNum = this.GetComponentFromChildren<BlackNumDigit3Code>("BlackNumParent");
		namekoNumSlash = this.GetComponentFromChildren<SimplePolygon>("NamekoNumSlash");
		userData = AppHelper.GetUserData();
		texLoader = new ResourceLoader<Texture>();
		frameComponent = GameObject.Find("ListFrameParent").GetComponent<ListFrameComponent>();
		ikuseiScene = GameObject.Find("IkuseiSceneRoot(Clone)").GetComponent<IkuseiScene>();
		keyItemParent = GameObject.Find("KeyItemParent");
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		// Cleared when the list opens; the Nigasu confirmation and OdekakeKirikae set it to true
		// once the member lineup changes.
		systemScene.MemberHenkouFlg = false;
		statusParts = this.GetComponentFromChildren<ExpGaugeComponent>("ExpGaugeParent");
		namekoIconSprite = this.GetComponentFromChildren<MySprite>("CurrentNamekoSprite");
		ajiSprites = this.GetComponentFromChildren<AjiSpritesCode>("AjiSpriteParent");
		youki = this.GetComponentFromChildren<YoukiSpritesCode>("YoukiSpriteParent");
		teamYouki = this.GetComponentFromChildren<YoukiSpritesCode>("TeamYoukiSpriteParent");
		frame = this.GetComponentFromChildren<SimplePolygon>("ListFrame");
		namekoTab = GameObject.Find("NamekoTab");
		henseiTab = GameObject.Find("HenseiTab");

		henseiStartButton = this.GetComponentFromChildren<SimplePolygon>("HenseiStartButton");
		henseiStartButton.visible = true;
		henseiStartButton.DirtyFlag = true;

		henseiEndButton = this.GetComponentFromChildren<SimplePolygon>("HenseiEndButton");
		henseiEndButton.visible = true;
		henseiEndButton.DirtyFlag = true;

		henseiButton = this.GetComponentFromChildren<SimplePolygon>("HenseiButton");
		henseiButton.gameObject.SetActive(false);

		okiniiriButton = this.GetComponentFromChildren<SimplePolygon>("OkiniiriButton");
		okiniiriButton.visible = true;
		okiniiriButton.DirtyFlag = true;


		endButton = this.GetComponentFromChildren<SimplePolygon>("EndButton");
		endButton.TextureSourceTop = 648;
		endButton.DirtyFlag = true;
		

		nigasuButton = this.GetComponentFromChildren<SimplePolygon>("NigasuButton");
		nigasuButton.TextureSourceTop = 648;
		nigasuButton.DirtyFlag = true;

		henseiResetButton = this.GetComponentFromChildren<SimplePolygon>("ResetButton");
		henseiResetButton.DirtyFlag = true;

		narabekaeButton = this.GetComponentFromChildren<SimplePolygon>("NarabekaeButton");
		narabekaeButton.TextureSourceTop = 0;
		narabekaeButton.DirtyFlag = true;

		narabekaeJougeButton = this.GetComponentFromChildren<SimplePolygon>("NarabekaeJougeButton");
		narabekaeJougeButton.TextureSourceTop = 520;
		narabekaeJougeButton.TextureSourceLeft = 648;
		narabekaeJougeButton.DirtyFlag = true;


		namekoName = this.GetComponentFromChildren<TextMesh>("NamekoName");
		setnamekoName(string.Empty);
		namekoLevel = this.GetComponentFromChildren<TextMesh>("NamekoLevel");
		namekoLevel.text = string.Empty;
		drinkText = this.GetComponentFromChildren<TextMesh>("DrinkText");

		if (LanguageChecker.IsJapanese) {
			drinkText.lineSpacing = 0.9f;
			Vector3 vec = drinkText.transform.localPosition;
			vec.y = -96;
			drinkText.transform.localPosition = vec;
		} else {
			drinkText.lineSpacing = 0.8f;
			Vector3 vec = drinkText.transform.localPosition;
			vec.y = -94;
			drinkText.transform.localPosition = vec;
		}

		listBg = this.GetComponentFromChildren<SimplePolygon>("ListBg");
		listDownBg = this.GetComponentFromChildren<SimplePolygon>("ListDownBg");
		
		
		//　プレート群初期化
		m_plateParent = GameObject.Find("PlateParent");
		plateParentComponent = m_plateParent.GetComponent<NamekoPlateParent>();

		isShoujun = false;
		
		// Each button registers down, held and up callbacks under the NamekoAll name and ignores
		// other channels. Down plays the click and starts the press, held keeps it alive and swaps
		// to the pressed texture, and up performs the action.
		henseiStartButton.AddOnMouseDownCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			isHSStart = true;
			isHSTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		henseiStartButton.AddOnMouseButtonCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isHSStart)return true;
			// Held region; buttonPressReset puts TextureSourceTop back to 160 at the start of
			// every frame, so the pressed look lasts only while the button is held.
			henseiStartButton.TextureSourceTop = 224;
			henseiStartButton.DirtyFlag = true;
			isHSTouch = true;
			return true;
		});
		henseiStartButton.AddOnMouseUpCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isHSStart)return true;
			// Team editing is refused unless HakenState is Taiki or while the Obikiyose limit is
			// exceeded; the list pauses in None until the OK dialog closes.
			if (!getIsCanHenseiStart()) {
				
				this.state = NamekoList.State.None;
				string msg = systemScene.DialogMsgDataListProp.getData("gamen01_010").Msg;
				MesWin07Component.AddText(msg);
				MesWin07Component.OpenOkDialog(SystemScene.ForCoroutineObj, delegate() {
					this.state = NamekoList.State.Update;
					});
				return true;
			}
			if (userData.IsObikiyoseOver()) {//おびきよせ網ガオーバーしているかどうか
				
				this.state = NamekoList.State.None;
				string msg = systemScene.DialogMsgDataListProp.getData("gamen01_001").Msg;
				msg = msg.Replace("{num}", 100.ToString());
				
				MesWin07Component.AddText(msg);
				
				MesWin07Component.OpenOkDialog(SystemScene.ForCoroutineObj, delegate() {
					this.state = NamekoList.State.Update;
					});
				return true;
			}
			setTab(NamekoListTab.Hensei);
			return true;
			});
		
		
		henseiEndButton.AddOnMouseDownCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			isHEStart = true;
			isHETouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		henseiEndButton.AddOnMouseButtonCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isHEStart)return true;
			henseiEndButton.TextureSourceTop = 224;
			henseiEndButton.DirtyFlag = true;
			isHETouch = true;
			return true;
		});
		henseiEndButton.AddOnMouseUpCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isHEStart)return true;
			setTab(NamekoListTab.Nameko);
			return true;
		});
		
			
		
		// The end button shares its handlers with the back key in onUpdate, so onEndButtonDown,
		// onEndButtonButton and onEndButtonUp hold the logic for both.
		endButton.AddOnMouseDownCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			isEndStart = true;
			isEndTouch = true;
			onEndButtonDown();
			return true;
		});
		endButton.AddOnMouseButtonCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isEndStart)return true;
			onEndButtonButton();
			return true;
		});
		endButton.AddOnMouseUpCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isEndStart)return true;
			onEndButtonUp();
			return true;
		});
		
		
		okiniiriButton.AddOnMouseDownCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			// With no current selection the press never starts, so the held and up callbacks fall
			// through on their isOkiniiriStart check.
			if (currentNamekoData == null)return true;
			isOkiniiriStart = true;
			isOkiniiriTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});

		okiniiriButton.AddOnMouseButtonCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isOkiniiriStart)return true;
			if (currentNamekoData == null)return true;
			// The held texture reflects the selection's current state: left 1191 when Okiniiri,
			// 1016 otherwise. Top 728 is the pressed row, while applyOkiniiriButton sets the idle
			// row 648 each frame before input runs.
			bool tmp = plateParentComponent.GetIsOkiniiri(CurrentNamekoDispData);
			if(tmp == true){
				okiniiriButton.TextureSourceLeft = 1191;
				okiniiriButton.TextureSourceTop = 728;
			} else {
				okiniiriButton.TextureSourceLeft = 1016;
				okiniiriButton.TextureSourceTop = 728;
			}
			okiniiriButton.DirtyFlag = true;
			isOkiniiriTouch = true;
			return true;
		});
		okiniiriButton.AddOnMouseUpCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isOkiniiriStart)return true;
			if (currentNamekoData == null)return true;
			// The toggle's return value drives Nigasu. True greys it out, matching
			// getIsCanNigasu's refusal of Okiniiri entries. False re-enables it only while
			// HakenState is Taiki.
			bool tmp = plateParentComponent.OkiniiriKirikae();

			applyOkiniiriButton();
			if (tmp == true) {
				nigasuButton.SetGrayOut(true);
			} else {
				if (userData.HakenState == UserData.EnumHakenState.Taiki) {
					nigasuButton.SetGrayOut(false);
				}
			}
			return true;
		});


		// The same guards repeat in all three callbacks, so a press is dropped if the selection
		// clears, the list falls to one entry or the entry becomes Okiniiri before release.
		nigasuButton.AddOnMouseDownCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if (currentNamekoData == null)return true;
			if (plateParentComponent.NamekoDataList.Count <= 1)return true;
			if (!getIsCanNigasu())return true;
			isNigasuStart = true;
			isNigasuTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		nigasuButton.AddOnMouseButtonCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isNigasuStart)return true;
			if (currentNamekoData == null)return true;
			if (plateParentComponent.NamekoDataList.Count <= 1)return true;
			if (!getIsCanNigasu())return true;
			nigasuButton.TextureSourceTop = 728;
			nigasuButton.DirtyFlag = true;
			isNigasuTouch = true;
			return true;
		});
		nigasuButton.AddOnMouseUpCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isNigasuStart)return true;
			if (currentNamekoData == null)return true;
			if (plateParentComponent.NamekoDataList.Count <= 1)return true;
			if (!getIsCanNigasu())return true;
			string msg = systemScene.DialogMsgDataListProp.getData("gamen01_002").Msg;
			msg = msg.Replace("{name}", currentNamekoData.Name);
			MesWin07Component.AddText(msg);
			this.state = NamekoList.State.None;
			// The yes/no dialog pauses the list in None, and either answer returns it to Update.
			MesWin07Component.OpenYesNoDialog(
				this,
				delegate(MesWin07Component.MesWin07Result obj) {
					if (obj == MesWin07Component.MesWin07Result.No) {
					} else {
						// After Nigasu and Restart, the team count may have changed, so the end
						// button's enabled state is recomputed with the same three limits used in
						// onStart.
						plateParentComponent.Nigasu(CurrentNamekoDispData);
						plateParentComponent.Restart();
						if (userData.GetOdekakeNamekoNum() < 1 || userData.IsObikiyoseOver() || userData.GetOdekakeNamekoNum() > UserData.NamekoOdekakeMaxDef) {
							endButton.SetGrayOut(true);
						} else {
							endButton.SetGrayOut(false);
						}
						// Clearing the selection before SelectNameko(0) makes slot 0 the new
						// selection, and the displayed total is recomputed from NamekoNum plus
						// TempNamekoNum.
						currentNamekoData = null;
						SelectNameko(0);
						setNamekoNum(userData.NamekoNum + userData.TempNamekoNum);
						systemScene.MemberHenkouFlg = true;
					}
					this.state = NamekoList.State.Update;
				}
			);
			return true;
		});
		
		
		henseiResetButton.AddOnMouseDownCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			// A list with one entry or fewer blocks the reset in all three callbacks.
			if (plateParentComponent.NamekoDataList.Count <= 1)return true;
			isHenseiResetStart = true;
			isHenseiResetTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		henseiResetButton.AddOnMouseButtonCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isHenseiResetStart)return true;
			if (plateParentComponent.NamekoDataList.Count <= 1)return true;
			henseiResetButton.TextureSourceTop = 80;
			henseiResetButton.DirtyFlag = true;
			isHenseiResetTouch = true;
			return true;
		});
		henseiResetButton.AddOnMouseUpCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isHenseiResetStart)return true;
			if (plateParentComponent.NamekoDataList.Count <= 1)return true;
			
			string msg = systemScene.DialogMsgDataListProp.getData("gamen01_011").Msg;
			msg = msg.Replace("{name}", currentNamekoData.Name);
			MesWin07Component.AddText(msg);
			this.state = NamekoList.State.None;
			MesWin07Component.OpenYesNoDialog(
				this,
				delegate(MesWin07Component.MesWin07Result obj) {
					if (obj == MesWin07Component.MesWin07Result.No) {
					} else {
						// Each plate entry resets the creature it names (temp or normal). After the
						// reset every creature is a reserve member, so the team is empty and the end
						// button is greyed.
						for (int data = 0; data < plateParentComponent.NamekoDataList.Count; data++) {
						plateParentComponent.GetNamekoOf(plateParentComponent.NamekoDataList[data]).TeamNo = TeamManager.EnumTeamNo.Hoketu;
						plateParentComponent.NamekoDataList[data].TeamNo = TeamManager.EnumTeamNo.Hoketu;
						}
						endButton.SetGrayOut(true);
						// Odekake marks and the team Youki and count displays are refreshed after
						// the TeamNo change so the Hensei tab shows the emptied team.
						plateParentComponent.ApplyIsOdekakeAll();
						applyTeamYoukiNum();
						applyTeamNamekoNum();

					}
					this.state = NamekoList.State.Update;
				}
			);
			return true;
		});
		
		
		// Down only starts the press; the held callback chooses the pressed texture for the
		// current sort type.
		narabekaeButton.AddOnMouseDownCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			isNarabekaeStart = true;
			isNarabekaeTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		narabekaeButton.AddOnMouseButtonCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isNarabekaeStart)return true;
			isNarabekaeTouch = true;
			// Each pressed region sits 64 below the idle region buttonPressReset uses for the same
			// sort type. For example, Level is idle at top 128 and pressed at 192, and Bin is idle
			// at 448 and pressed at 512 in the 1744 column.
			switch (sortType) {
			case EnumSortType.Shurui:
				narabekaeButton.TextureSourceTop = 64;
				narabekaeButton.TextureSourceLeft = 1896;
				break;
			case EnumSortType.Level:
				narabekaeButton.TextureSourceTop = 192;
				narabekaeButton.TextureSourceLeft = 1896;
				break;
			case EnumSortType.Okiniiri:
				narabekaeButton.TextureSourceTop = 320;
				narabekaeButton.TextureSourceLeft = 1896;
				break;
			case EnumSortType.Odekake:
				narabekaeButton.TextureSourceTop = 448; 
				narabekaeButton.TextureSourceLeft = 1896;
				break;
			case EnumSortType.Kago:
				narabekaeButton.TextureSourceTop = 576;
				narabekaeButton.TextureSourceLeft = 1896;
				break;
			case EnumSortType.Bin:
				narabekaeButton.TextureSourceTop = 512;
				narabekaeButton.TextureSourceLeft = 1744;
				break;
			case EnumSortType.Fukuro:
				narabekaeButton.TextureSourceTop = 384;
				narabekaeButton.TextureSourceLeft = 1744;
				break;
			case EnumSortType.Baketsu:
				narabekaeButton.TextureSourceTop = 384;
				narabekaeButton.TextureSourceLeft = 1592;
				break;
			default:break;
			}
			narabekaeButton.DirtyFlag = true;
			return true;
		});
		narabekaeButton.AddOnMouseUpCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isNarabekaeStart)return true;
			// Advances to the next sort type and wraps. For example, Bin (5) becomes Fukuro (6),
			// while Baketsu, equal to Max-1 (7), fails the test and returns to Shurui.
			if (sortType <EnumSortType.Max-1) {
				sortType++;
			} else {
				sortType = EnumSortType.Shurui;
			}
			plateParentComponent.Sort(sortType, isShoujun);
			// After re-sorting, the cell layout is reset through adjustCellDefault, and clearing
			// isNarabekaeStart ends the press so a later release cannot advance again.
			plateParentComponent.adjustCellDefault();
			isNarabekaeStart = false;
			return true;
		});

		narabekaeJougeButton.AddOnMouseDownCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			
			isJougeStart = true;
			isJougeTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		narabekaeJougeButton.AddOnMouseButtonCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isJougeStart)return true;

			// The pressed row is top 570 against the idle 520; the column shows the current
			// direction, 698 when isShoujun is set and 648 otherwise.
			if (isShoujun) {
				narabekaeJougeButton.TextureSourceLeft = 698;
				narabekaeJougeButton.TextureSourceTop = 570;
			} else {
				narabekaeJougeButton.TextureSourceLeft = 648;
				narabekaeJougeButton.TextureSourceTop = 570;
			}

			narabekaeJougeButton.DirtyFlag = true;
			isJougeTouch = true;

			return true;
		});
		narabekaeJougeButton.AddOnMouseUpCallback("NamekoAll", delegate(string arg1, UserInput.KeyState arg2) {
			if(arg1.CompareTo("NamekoAll") != 0)return true;
			if(!isJougeStart)return true;

			if (isShoujun) {
				narabekaeJougeButton.TextureSourceLeft = 698;
				narabekaeJougeButton.TextureSourceTop = 520;
			} else {
				narabekaeJougeButton.TextureSourceLeft = 648;
				narabekaeJougeButton.TextureSourceTop = 520;
			}

			narabekaeJougeButton.DirtyFlag = true;
			// The direction flips before re-sorting, so the list is reordered by the same sortType
			// in the opposite direction.
			isShoujun = !isShoujun;
			plateParentComponent.Sort(sortType, isShoujun);
			plateParentComponent.adjustCellDefault();
			return true;
		});

		//コリジョンボタンの初期化
		m_collision = this.GetComponentFromChildren<SimplePolygon>("ListCollision");
		// Drags on the list area are passed on as raw key states to ScrollMove, which handles
		// scrolling of the plate list.
		m_collision.AddMouseCallback(delegate(UserInput.KeyState ket, string str) {
			if(str.CompareTo("NamekoAll") != 0)return;
			plateParentComponent.ScrollMove(ket);
		});
		// Waiting for the plates and the material happens in onUpdate; nothing becomes visible
		// until both are ready.
		state = State.WaitPlateLoading;
	}


	protected override void onStart() {
		base.onStart();

		// systemScene is assigned in onAwake, which runs before this hook, so TeamManagerProp is
		// read from an existing reference.
		teamManager = systemScene.TeamManagerProp;
		this.isFirstSelectDone = false;

		setNamekoNum(userData.NamekoNum + userData.TempNamekoNum);
		gamenMatLoader = new ResourceLoader<Material>();
		string matPath = string.Empty;
		// The Japanese and English builds use separate materials for every sprite in this screen.
		if (LanguageChecker.IsJapanese) {
			matPath = "ja/Images/gamen/Materials/gamen_02_04_ja";
		} else {
			matPath = "en/Images/gamen/Materials/gamen_02_04_en";
		}
		
		// The Youki and Aji sprites stay inactive until WaitPlateLoading in onUpdate reactivates
		// them after the plates and the material have loaded.
		youki.SetVisibleAll(false);
		youki.gameObject.SetActive(false);
		ajiSprites.SetVisibleAll(false);
		ajiSprites.gameObject.SetActive(false);

		setVisible(false);
		// The callback applies the loaded material to the screen's sprites. The plate list gets it
		// later in onUpdate, once it has loaded too.
		gamenMatLoader.StartLoading(this, matPath, delegate(Material arg) {
			Material mat = gamenMatLoader.Resource;
			listBg.SetMaterial(mat);
			listDownBg.SetMaterial(mat);
			endButton.SetMaterial(mat);
			nigasuButton.SetMaterial(mat);
			henseiResetButton.SetMaterial(mat);
			narabekaeButton.SetMaterial(mat);
			narabekaeJougeButton.SetMaterial(mat);
			frameComponent.SetMaterial(mat);
			statusParts.SetMaterial(mat);
			frame.SetMaterial(mat);
			okiniiriButton.SetMaterial(mat);
			henseiStartButton.SetMaterial(mat);
			henseiEndButton.SetMaterial(mat);
		}, false);
		
		if (getIsCanHenseiStart() == false) {
			henseiStartButton.SetGrayOut(true);
		}
		
		// The end button is usable only when the team has at least one member, no more than
		// NamekoOdekakeMaxDef members and the Obikiyose limit is not exceeded. The same test
		// recurs after Nigasu, in OdekakeKirikae and for the back key.
		if (userData.GetOdekakeNamekoNum() < 1 || userData.IsObikiyoseOver() || userData.GetOdekakeNamekoNum() > UserData.NamekoOdekakeMaxDef) {
			endButton.SetGrayOut(true);
			if (userData.IsObikiyoseOver()) {
				okiniiriButton.gameObject.SetActive(false);
			}
		} else {
			endButton.SetGrayOut(false);
		}
		
		// Nigasu starts greyed; SelectNameko re-enables it when getIsCanNigasu allows.
		nigasuButton.SetGrayOut(true);
		
		setTab(NamekoListTab.Nameko);
	}
	
	private void setNamekoNum(int num) {
		namekoNumBunshi.ThisValue = num;
		
		// The flag is raised only above 100: a total of 100 clears it, while 101 sets it.
		if (num > 100) {
			namekoNumBunshi.NoMoreFlag = true;
		} else {
			namekoNumBunshi.NoMoreFlag = false;
		}
	}
	
	private void applyTeamNamekoNum() {
		int num = userData.GetOdekakeNamekoNum();
		teamNamekoNum.ThisValue = num;
		
		// Same rule as setNamekoNum but against NamekoOdekakeMaxDef: a team one over that limit is
		// flagged, and one exactly at it is not.
		if (num > UserData.NamekoOdekakeMaxDef) {
			teamNamekoNum.NoMoreFlag = true;
		} else {
			teamNamekoNum.NoMoreFlag = false;
		}
	}
	
	protected override void onUpdate() {
		base.onUpdate();

		// Runs in every state before input, restoring the idle textures; the held callbacks in
		// MouseProcess overwrite them for this frame only while a button is held.
		buttonPressReset();

		//状態処理
		switch (this.state) {
		case State.None:
			break;
		case State.Loading:
			break;
		case State.WaitPlateLoading:
			// Both the plate list and the material must be ready. Until then the case breaks each
			// frame and retries on the next.
			if (this.plateParentComponent.IsLoaded == false)break;
			if (this.gamenMatLoader.IsDone == false)break;
			youki.gameObject.SetActive(true);
			ajiSprites.gameObject.SetActive(true);
			this.plateParentComponent.SetMaterial(this.gamenMatLoader.Resource);
			// begin moves the state to Update, or to None when a tutorial dialog opens, so this
			// case runs once.
			this.begin();
			this.setVisible(true);
			plateParentComponent.SetPlateCursorActive(true);
			SelectNameko(0);
			break;
		case State.Update:
			
			// The back key uses the end button's handlers; on release it leaves for the title
			// scene instead when the team fails the end button's limits.
			LocalMono.onBackKeyDown(delegate() {
				onEndButtonDown();
			});
	
			LocalMono.onBackKeyButton(delegate() {
				onEndButtonButton();
			});	

			LocalMono.onBackKeyUp(delegate() {
				if (userData.GetOdekakeNamekoNum() < 1 || userData.IsObikiyoseOver() || userData.GetOdekakeNamekoNum() > UserData.NamekoOdekakeMaxDef) {
					SystemScene.sys.changeScene("common/Prefabs/Scenes/TitleSceneRoot");
					SystemScene.aamc.StopBgmAll();
					SystemScene.aamc.StopAmbAll();
					AdMobUtility.SetAdMobVisible(false);
				} else {
					onEndButtonUp();
				}
			});
			
			// IsTouch is cleared before MouseProcess so that a plate callback must set it again; a
			// true-to-false change against IsTouchPrev below marks the release passed to Release.
			plateParentComponent.IsTouch = false;
			
			// Touch flags are cleared before input is processed and checked afterwards, which
			// cancels a press on any frame the pointer is no longer held on the button.
			isNarabekaeTouch = false;
			isOkiniiriTouch = false;
			isJougeTouch = false;
			isNigasuTouch = false;
			isEndTouch = false;
			isHSTouch = false;
			isHenseiTouch = false;
			isHETouch = false;
			isHKTouch = false;
			isHenseiResetTouch = false;
	
			// Runs before MouseProcess, so a held Okiniiri press can still override the texture
			// later in the same frame.
			applyOkiniiriButton();
			applyOdekakeButton();
			
			
			// The three input channels are processed in this order each frame, and the plate
			// selection callbacks from setCallback run first.
			this.MouseProcess("NamekoPlateSel");
			this.MouseProcess("NamekoAll");			
			this.MouseProcess("NamekoPlateAll");
			
			
			if (!isNarabekaeTouch)isNarabekaeStart = false;
			if (!isJougeTouch)isJougeStart = false;
			if (!isNigasuTouch)isNigasuStart = false;
			if (!isEndTouch)isEndStart = false;
			if (!isOkiniiriTouch)isOkiniiriStart = false;
			if (!isHSTouch)isHSStart = false;
			if (!isHenseiTouch)isHenseiStart = false;
			if (!isHETouch)isHEStart = false;
			if (!isHKTouch)isHKStart = false;
			if (!isHenseiResetTouch)isHenseiResetStart = false;
			
			if (plateParentComponent.IsTouchPrev == true && plateParentComponent.IsTouch == false) {
				plateParentComponent.Release();
			}
			
			plateParentComponent.IsTouchPrev = plateParentComponent.IsTouch;
			break;
		default:break;
		}
	}
	
	/// <summary>
	/// Returns false without changing anything when one of the checked references is null,
	/// otherwise applies visibility and marks the polygons dirty. The frame and plate components
	/// use their own setVisible methods.
	/// </summary>
	public bool setVisible(bool b) {
		if (endButton == null)return false;
		if (listBg == null)return false;
		if (listDownBg == null)return false;
		if (nigasuButton == null)return false;
		if (narabekaeButton == null)return false;
		if (narabekaeJougeButton == null)return false;
		if (frameComponent == null)return false;
		if (namekoIconSprite == null)return false;
		if (plateParentComponent == null)return false;
		if (frame == null)return false;
		if (namekoNumSlash == null)return false;
		if (okiniiriButton == null)return false;
		if (namekoNumBunshi == null)return false;
		if (statusParts == null)return false;
		okiniiriButton.visible = b;
		namekoNumBunshi.gameObject.SetActive(b);
		statusParts.setVisible(b);
		namekoNumSlash.visible = b;
		endButton.visible = b;
		listBg.visible = b;
		listDownBg.visible = b;
		nigasuButton.visible = b;
		henseiResetButton.visible = b;
		narabekaeButton.visible = b;
		narabekaeJougeButton.visible = b;
		namekoIconSprite.SetVisible(b);
		frame.visible = b;
		youki.SetVisibleAll(b);
		namekoName.gameObject.SetActive(b);
		namekoLevel.gameObject.SetActive(b);
		henseiStartButton.visible = b;
		
		okiniiriButton.DirtyFlag = true;
		namekoNumSlash.DirtyFlag = true;
		
		endButton.DirtyFlag = true;
		listBg.DirtyFlag = true;
		listDownBg.DirtyFlag = true;
		nigasuButton.DirtyFlag = true;
		henseiResetButton.DirtyFlag = true;
		narabekaeButton.DirtyFlag = true;
		narabekaeJougeButton.DirtyFlag = true;
		frame.DirtyFlag = true;
		henseiStartButton.DirtyFlag = true;
		
		frameComponent.setVisible(b);
		plateParentComponent.SetVisible(b);
		return true;
	}
	/// <summary>
	/// The plate parent is torn down first, then this component through LocalMono.destroySafety.
	/// </summary>
	public void DestroySafety() {
		plateParentComponent.DestroySafety();
		LocalMono.destroySafety(this);
	}
	
	private void setNamekoIcon(string id) {
		// The sprite index comes from the creature id through AppHelper.
		int namekoNo = AppHelper.GetNamekoNoFromId(id);
		namekoIconSprite.SetSprite(namekoNo);
	}
	
	private void setnamekoName(string name) {
		namekoName.text = name;
	}
	private void setNamekoLevel(int l) {
		// Uses the gamen01_006 text with its {num} placeholder replaced by the level.
		string msg = systemScene.DialogMsgDataListProp.getData("gamen01_006").Msg;
		msg = msg.Replace("{num}", l.ToString());
		namekoLevel.text = msg;
	}
	private void setDrinkText(string text) {
		drinkText.text = text;
	}
	
	
	
	public void setCallback() {	

	for(int i=0; i<plateParentComponent.PlatesNum; i++){
		// Each closure captures its own copy of the index; the for variable itself is shared by
		// all iterations, so without tmp every plate would report the final value of i.
		int tmp = i;
		
		plateParentComponent.PlateComponent[tmp].Col.AddOnMouseDownCallback("NamekoPlateSel", delegate(string arg1, UserInput.KeyState arg2) {
				Vector3 point = UserInput.MousePositionRay.origin;
				// Presses with a ray-origin y above 352 or below 16 are ignored, which limits
				// selection to the visible list band.
				if(point.y > 352 || point.y < 16)return true;
			if(arg1.CompareTo("NamekoPlateSel") != 0)return true;

			SystemScene.aamc.PlayButtonClick();
			if (!plateParentComponent.IsClick)return true;
			
			return true;
		});
		plateParentComponent.PlateComponent[tmp].Col.AddOnMouseUpCallback("NamekoPlateSel", delegate(string arg1, UserInput.KeyState arg2) {
			
				Vector3 point = UserInput.MousePositionRay.origin;
				if(point.y > 352 || point.y < 16)return true;
			if (!plateParentComponent.IsClick)return true;
			
			if(arg1.CompareTo("NamekoPlateSel") != 0)return true;
			// Before the first successful selection the Youki display is shown here.
			// isFirstSelectDone is set only when SelectNameko succeeds.
			if (!isFirstSelectDone) {
				youki.SetVisibleAll(true);
			}
			//マルペケは非表示
			ajiSprites.SetVisibleAll(false);
			if(!SelectNameko(tmp))return true;
				isFirstSelectDone = true;
			
			return true;
		});
	}
	}
	
	public bool SelectNameko(int n) {
		// Gets the data for the plate slot. If the slot has no data it returns false before
		// touching the panel, and the slot number and display data are still updated.
		currentNamekoNo = n;
		CurrentNamekoDispData = plateParentComponent.getNamekoDispData(n);
		currentNamekoData = plateParentComponent.getNamekoData(n);
		if (currentNamekoData == null) {
			return false;
		}
		setNamekoIcon(currentNamekoData.Id);
		setnamekoName(currentNamekoData.Name);
		
		Nameko namekoUsrData = plateParentComponent.GetNamekoUserData(n);
		statusParts.SetExpGauge(namekoUsrData.Exp, namekoUsrData.Level);
		setNamekoLevel(namekoUsrData.Level);
		
		LevelData levelData = systemScene.LevelDataListProp.getData(currentNamekoData.Id);
		// Missing level data returns false after the icon, name, gauge and level text are already
		// updated, leaving the Youki and Aji displays unchanged.
		if (levelData == null)return false;
		// Youki tables are indexed from zero by level, so level 1 reads element 0; Level must be
		// at least 1 and within the table.
		youki.SetNum (0, levelData.Youki[namekoUsrData.Level-1].Kotai);
		youki.SetNum (1, levelData.Youki[namekoUsrData.Level-1].Ekitai);
		youki.SetNum (2, levelData.Youki[namekoUsrData.Level-1].Kona);
		youki.SetNum (3, levelData.Youki[namekoUsrData.Level-1].All);
		youki.SetVisibleAll(true);
		
		// All Aji marks are hidden first, then only the flags set on this creature are shown
		// again, so marks from the previous selection never remain.
		ajiSprites.SetVisibleAll(false);
		
		if (currentNamekoData.Creamy) {
			ajiSprites.setVisible(AjiSpritesCode.Aji.Creamy, true);
		}
		if (currentNamekoData.Fresh) {
			ajiSprites.setVisible(AjiSpritesCode.Aji.Fresh, true);
		}
		if (currentNamekoData.Sweet) {
			ajiSprites.setVisible(AjiSpritesCode.Aji.Sweet, true);
		}
		if (currentNamekoData.Spicy) {
			ajiSprites.setVisible(AjiSpritesCode.Aji.Spicy, true);
		}
		if (currentNamekoData.Stamina) {
			ajiSprites.setVisible(AjiSpritesCode.Aji.Stamina, true);
		}
		if (currentNamekoData.Healthy) {
			ajiSprites.setVisible(AjiSpritesCode.Aji.Healthy, true);
		}
		if (currentNamekoData.Soboku) {
			ajiSprites.setVisible(AjiSpritesCode.Aji.Soboku, true);
		}
		if (currentNamekoData.Junk) {
			ajiSprites.setVisible(AjiSpritesCode.Aji.Junk, true);
		}

		if (getIsCanNigasu()) {
			nigasuButton.SetGrayOut(false);
		} else {
			nigasuButton.SetGrayOut(true);
		}
		
		// Every plate's cursor is hidden before SetCursor marks slot n, so only one cursor is
		// visible.
		for (int data = 0; data < plateParentComponent.PlatesNum; data++) {
			if (plateParentComponent.PlateComponent[data] == null)continue;
			plateParentComponent.PlateComponent[data].SetCursorVisible(false);
		}
		plateParentComponent.SetCursor(n);
		
		for (int i = 0; i < plateParentComponent.NamekoDataList.Count; i++) {
			plateParentComponent.NamekoDataList[i].IsSelected = false;
		}
		// The selected flag is set on the list entry, not the slot. For example, with StartId 3,
		// selecting slot 2 marks NamekoDataList[5] after all others are cleared.
		plateParentComponent.NamekoDataList[n + plateParentComponent.StartId].IsSelected = true;
		applyOkiniiriButton();
		return true;
	}
	
	private bool getIsCanNigasu() {
		// Nigasu needs more than one entry in the list, a HakenState other than Haken and a
		// current selection that is not Okiniiri.
		if (plateParentComponent.NamekoDataList.Count > 1 && userData.HakenState != UserData.EnumHakenState.Haken && plateParentComponent.GetIsOkiniiri(CurrentNamekoDispData) != true) {
			return true;
		} else {
			return false;
		}
	}
	
	private void applyOkiniiriButton() {
		// A negative index means nothing is selected; only the column is set, and the current top
		// and dirty flag are left as they are.
		int num = plateParentComponent.GetSelectedDataNo();
		if (num < 0) {
			okiniiriButton.TextureSourceLeft = 1191;
			return;
		}
		
		// The state is read from UserData through the entry's usrDataArrNo and IsTemp, so
		// temporary and normal creatures are looked up separately.
		bool isOkiniiri = userData.GetIsOkiniiri(plateParentComponent.NamekoDataList[num].usrDataArrNo, plateParentComponent.NamekoDataList[num].IsTemp);
		if (isOkiniiri) {
			okiniiriButton.TextureSourceLeft = 1191;
		} else {
			okiniiriButton.TextureSourceLeft = 1016;			
		}
		okiniiriButton.TextureSourceTop = 648;
		okiniiriButton.DirtyFlag = true;
	}

	private void applyOdekakeButton() {
	}

	/// <summary>
	/// Restores the idle texture of each button with a pressed state. The Okiniiri button is
	/// handled by applyOkiniiriButton instead.
	/// </summary>
	private void buttonPressReset() {
		henseiStartButton.TextureSourceTop = 160;
		henseiStartButton.DirtyFlag = true;
		
		henseiEndButton.TextureSourceTop = 160;
		henseiEndButton.DirtyFlag = true;
		
		endButton.TextureSourceTop = 648;
		endButton.DirtyFlag = true;
		nigasuButton.TextureSourceTop = 648;
		nigasuButton.DirtyFlag = true;
		henseiResetButton.TextureSourceTop = 0;
		henseiResetButton.DirtyFlag = true;
		switch (sortType) {
		case EnumSortType.Shurui:
			narabekaeButton.TextureSourceTop = 0;
			narabekaeButton.TextureSourceLeft = 1896;
			break;
		case EnumSortType.Level:
			narabekaeButton.TextureSourceTop = 128;
			narabekaeButton.TextureSourceLeft = 1896;
			break;
		case EnumSortType.Okiniiri:
			narabekaeButton.TextureSourceTop = 256;
			narabekaeButton.TextureSourceLeft = 1896;
			break;
		case EnumSortType.Odekake:
			narabekaeButton.TextureSourceTop = 384; 
			narabekaeButton.TextureSourceLeft = 1896;
			break;
		case EnumSortType.Kago:
			narabekaeButton.TextureSourceTop = 512;
			narabekaeButton.TextureSourceLeft = 1896;
			break;
		case EnumSortType.Bin:
			narabekaeButton.TextureSourceTop = 448;
			narabekaeButton.TextureSourceLeft = 1744;
			break;
		case EnumSortType.Fukuro:
			narabekaeButton.TextureSourceTop = 320;
			narabekaeButton.TextureSourceLeft = 1744;
			break;
		case EnumSortType.Baketsu:
			narabekaeButton.TextureSourceTop = 320;
			narabekaeButton.TextureSourceLeft = 1592;
			break;
		default:break;
		}
		narabekaeButton.DirtyFlag = true;
		
		if (isShoujun) {
			narabekaeJougeButton.TextureSourceLeft = 698;
			narabekaeJougeButton.TextureSourceTop = 520;
		} else {
			narabekaeJougeButton.TextureSourceLeft = 648;
			narabekaeJougeButton.TextureSourceTop = 520;
		}
		narabekaeJougeButton.DirtyFlag = true;
	}
	
	private void begin() {
	// Colliders are off while the state is switched and the IkuseiScene is hidden, then
	// re-enabled.
	setCollidorActive(false);
		this.state = State.Update;

ikuseiScene.SetActive(false);
	setCollidorActive(true);
		State backupState = this.state;
	// Tries the tuto_00005 dialog first and tuto_00019 only if that call returns false. If either
	// returns true, the list waits in None until the dialog callback restores the saved Update
	// state.
	bool tmp = systemScene.TutorialCodeProp.OpenTutorialDialog(this.userData, "tuto_00005", delegate() {
			state = backupState;
		}, false);
		if(tmp == false){
		tmp = systemScene.TutorialCodeProp.OpenTutorialDialog(this.userData, "tuto_00019", delegate() {
				state = backupState;
			}, false);
			}
		if (tmp == true) {
			this.state = State.None;
		}
	}
	
	//後始末
	private void end() {
	// Colliders are switched off before teardown, and unused assets are unloaded before
	// IkuseiScene.CloseNamekoList is called.
	setCollidorActive(false);
		DestroySafety();
		//アセットバンドル関連のメモリを解放する
		Resources.UnloadUnusedAssets();
ikuseiScene.CloseNamekoList();

	}

	private void setCollidorActive(bool b) {
		// Only these five buttons and the list collision area are toggled; the Okiniiri and Hensei
		// buttons keep their colliders.
		endButton.IsMeshCollider = b;
		nigasuButton.IsMeshCollider = b;
		henseiResetButton.IsMeshCollider = b;
		narabekaeButton.IsMeshCollider = b;
		narabekaeJougeButton.IsMeshCollider = b;
		m_collision.IsMeshCollider = b;
	}
	
	private void onEndButtonUp() {
		// The three refusals are checked in order: Obikiyose limit, empty team, then over
		// NamekoOdekakeMaxDef. Each shows its own OK dialog, pauses in None and leaves the screen
		// open.
		if (userData.IsObikiyoseOver()) {
			this.state = NamekoList.State.None;
			string msg = systemScene.DialogMsgDataListProp.getData("gamen01_001").Msg;
			msg = msg.Replace("{num}", 100.ToString());
			MesWin07Component.AddText(msg);
			MesWin07Component.OpenOkDialog(SystemScene.ForCoroutineObj, delegate() {
				this.state = NamekoList.State.Update;
			});
			return;
		}
		
		//おともダチがいないとき
		if (userData.GetOdekakeNamekoNum() < 1) {
			this.state = NamekoList.State.None;
			string msg = systemScene.DialogMsgDataListProp.getData("gamen01_012").Msg;
			MesWin07Component.AddText(msg);
			MesWin07Component.OpenOkDialog(SystemScene.ForCoroutineObj, delegate() {
				this.state = NamekoList.State.Update;
			});
			return;
		}


		if (userData.GetOdekakeNamekoNum() > UserData.NamekoOdekakeMaxDef) {
			this.state = NamekoList.State.None;
			string msg = systemScene.DialogMsgDataListProp.getData("gamen01_013").Msg;
			msg = msg.Replace("{num}", 50.ToString());
			MesWin07Component.AddText(msg);
			MesWin07Component.OpenOkDialog(SystemScene.ForCoroutineObj, delegate() {
					this.state = NamekoList.State.Update;
					});
			return;
		}
		
		// Outside Haken, AddObikiyoseNameko is called with the creature data before the
		// IkuseiScene takes over.
		if (userData.HakenState != UserData.EnumHakenState.Haken) {
			userData.AddObikiyoseNameko(systemScene.NamekoDataListProp);
		}

		ikuseiScene.SetActive(true);

		// The IkuseiScene is told whether HakenState is Haken through SetIsTatehuda.
		bool isTatehuda = userData.HakenState == UserData.EnumHakenState.Haken;

		ikuseiScene.SetIsTatehuda(isTatehuda);
		
		// After end, the state stays None so this component handles no more input, and the scroll
		// position and sort settings are then passed to UserData.
		end();
		this.state = NamekoList.State.None;

		scanScrollParam();
		
	}
	
	private void onEndButtonButton() {
		endButton.TextureSourceTop = 728;
		endButton.DirtyFlag = true;
		isEndTouch = true;
	}

	private void onEndButtonDown() {
		SystemScene.aamc.PlayButtonClick();	
	}

	private void scanScrollParam() {
		Debug.Log("scanScrollParam startId : " + plateParentComponent.StartId);
		Debug.Log("scanScrollParam startPos : " + plateParentComponent.StartPos);
		Debug.Log("scanScrollParam move : " + plateParentComponent.Move);
		Debug.Log("scanScrollParam sortType : " + (int)sortType);
		Debug.Log("scanScrollParam isShoujun : " + isShoujun);
		// Passes StartId, StartPos, Move, the sort type as its int value and the direction to
		// UserData.ScanNamekoScrollParam.
		userData.ScanNamekoScrollParam(plateParentComponent.StartId, plateParentComponent.StartPos, plateParentComponent.Move, (int)sortType, isShoujun);
	}

	private void applyTeamYoukiNum() {
		// GetYoukiSum returns comma-separated totals, and each piece fills the teamYouki slot of
		// the same position. For example, "3,5,0,8" sets slots 0 to 3; each piece must parse as an
		// int.
		string tmpSumStr = userData.GetYoukiSum();
		string[] array = tmpSumStr.Split(',');
		
		for (int i = 0; i < array.Length; i++) {
			teamYouki.SetNum(i, int.Parse(array[i]));
		}
	}

	/// <summary>
	/// Switching tabs swaps the tab objects, the lower background region and the Youki position.
	/// The Hensei tab also shows team totals, refreshes them and turns on the plates' Odekake
	/// marks, which the Nameko tab hides.
	/// </summary>
	private void setTab(NamekoListTab tab) {
		switch (tab) {
		case NamekoListTab.Nameko:
			currentTab = NamekoListTab.Nameko;
			namekoTab.SetActive(true);
			henseiTab.SetActive(false);
			listDownBg.TextureSourceLeft = 0;
			listDownBg.TextureSourceTop = 520;
			listDownBg.DirtyFlag = true;
			Vector3 pos = new Vector3(80, -236, -324);
			youki.transform.localPosition = pos;
			teamYouki.gameObject.SetActive(false);
			plateParentComponent.SetOdekakeMarkActiveAll(false);
			break;
		case NamekoListTab.Hensei:
			currentTab = NamekoListTab.Hensei;
			namekoTab.SetActive(false);
			henseiTab.SetActive(true);
			listDownBg.TextureSourceLeft = 1408;
			listDownBg.TextureSourceTop = 672;
			listDownBg.DirtyFlag = true;
			Vector3 pos2 = new Vector3(-130, -156, -324);
			youki.transform.localPosition = pos2;
			teamYouki.gameObject.SetActive(true);
			teamYouki.SetVisibleAll(true);
			applyTeamYoukiNum();
			applyTeamNamekoNum();
			plateParentComponent.SetOdekakeMarkActiveAll(true);
			break;
		default:break;
		}
	}

	private bool getIsCanHenseiStart() {
		// Hensei can start only while HakenState is Taiki; this also decides whether onStart greys
		// out the Hensei start button.
		if (userData.HakenState != UserData.EnumHakenState.Taiki) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// After toggling through the plate parent, this marks the member change, refreshes the team
	/// totals and re-checks the end button's three limits.
	/// </summary>
	public void OdekakeKirikae() {
		systemScene.MemberHenkouFlg = true;
		plateParentComponent.OdekakeKirikae();
		applyTeamYoukiNum();
		applyTeamNamekoNum();
		applyOdekakeButton();
		if (userData.GetOdekakeNamekoNum() < 1 || userData.IsObikiyoseOver() || userData.GetOdekakeNamekoNum() > UserData.NamekoOdekakeMaxDef) {
			endButton.SetGrayOut(true);
		} else {
			endButton.SetGrayOut(false);
		}
	}
	
}
