/*
 * Runs one main screen as a state machine that is polled every frame. onAwake finds the UI objects
 * and registers button callbacks, onStart picks the first state and may open blocking dialogs, and
 * onUpdate switches on state. After startup the state passes through a chain of checks (Oshirase,
 * tutorial, phase clear, reward, epilogue, open events, next phase, ending) and then rests in
 * PlayingUserInput, where input is handled. Child screens are loaded asynchronously, instantiated
 * once their loader reports done, and closed through public Close methods that set state again.
 * While a dialog or child screen is open, state is usually None or a state that does nothing, and
 * a callback picks the next state. Feeding runs a nested FeedState machine that steps through
 * three food animations.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Local;
using LocalExt;

/// <summary>
/// Lifecycle work runs through the onAwake, onStart and onUpdate overrides, and each one calls its
/// base version first.
/// </summary>
public class IkuseiScene : LocalMono
{
    private const float moguChangeSpeed = 40.0f;
    private const float moguSlideRange = 250.0f;
    private const float blMsgSpeed = 30.0f;
    /// <summary>
    /// onUpdate switches on these values. None and the open-screen states (Reizouko, NamekoList,
    /// QuestList, Dialog) do nothing each frame, so they mark the times when a dialog or child
    /// screen has control and a callback or Close method sets the next state.
    /// </summary>
    private enum LocalState
    {
        None,
        Oshirase,
        TutorialDialog,
        TutorialDialogNextCheck,
        LoadingReizouko,
        LoadingNamekoList,
        LoadingQuestList,
        LoadingShokuzaiList,
        FadingIn,
        Opening,
        CheckPhaseClearDialog,
        CheckHoushuuDialog,
        CheckHoushuuDialogLoop,
        CheckPhaseClearDialogLoop,
        CheckOpenEvent,
        CheckOpenEventLoop,
        CheckNextPhase,
        CheckEpilogueDialog,
        CheckEpilogueDialogLoop,
        CheckED,
        PlayingUserInput,
        Reizouko,
        NamekoList,
        QuestList,
        ShokuzaiList,
        SeikaList,
        SeikaListInit,
        Feed,
        Dialog,
    }
    private enum MoguChangeState
    {
        None,
        OutPlus,
        OutMinus,
        InMinus,
        InPlus,
    }

    private enum ShinkaState
    {
        None,
        Init,
        KemuriLoading,
        Kemuri,
        Wait,
        SanranAnim,
        BlackLoading,
        BlackIn,
        BlackWait,
        BlackOut,
        EggWait,
        EggAnim,
        Fanfare,
    }

    /// <summary>
    /// Tutorial ids shown in order by the TutorialDialog state. onStart adds one only in Haken
    /// state, so with an empty list the tutorial step goes straight on to CheckPhaseClearDialog.
    /// </summary>
    private List<string>    tutoList = new List<string>();
    /// <summary>
    /// Index into tutoList. It rises once per TutorialDialog pass and goes back to 0 when
    /// TutorialDialogNextCheck has run past the last id.
    /// </summary>
    private int tutorialCount = 0;
    /// <summary>
    /// Indexes into oql, questDataStrList and questDataStrList for the open-event, reward, epilogue
    /// and clear dialog loops. Each is set to 0 when its loop starts.
    /// </summary>
    private int checkOpenEventLoop = 0;
    private int houshuuDialogLoop = 0;
    private int epilogueDialogLoop = 0;
    private int clearDialogLoop = 0;
    /// <summary>
    /// Entries returned by EventClearCheck, written as "quest:phase" and split on ':' by the three
    /// dialog loops. The first field indexes quest data lists and the second selects the phase.
    /// </summary>
    private List<string> questDataStrList = new List<string>();
    /// <summary>
    /// Entries returned by EventOpenCheck. Only the first ':' field, the quest index, is read.
    /// </summary>
    private List<string> oql              = new List<string>();
    private SimplePolygon namekoNumBg;
    /// <summary>
    /// Set when the opening finishes or a clear or reward dialog closes, and cleared by every setup
    /// method. CheckOpenEvent reads it and clears it to choose CheckNextPhase over CheckED.
    /// </summary>
    private bool phaseClearFlag = false;
    private bool isExistEpilogue = false;
    private NamekoSpriteSetWhole namekoWhole;
    private MiddleDigit3Code namekoNum;
    /// <summary>
    /// Filled by the texLoader callback in ToridasuAnimLoading. It is set as _MainTex on part 1 of
    /// all three food sprites.
    /// </summary>
    private UnityEngine.Texture texResource = null;

    /// <summary>
    /// One of the four conditions FeedState.Loading waits on, next to the three animation loaders.
    /// </summary>
    private bool isFoodMatLoaded;
    private ResourceLoader<GameObject> foodToridasuLoader;
    private ResourceLoader<GameObject> foodShimauLoader;
    private ResourceLoader<GameObject> foodTaberuLoader;
    private ResourceLoader<Material> matLoader;
    private ResourceLoader<UnityEngine.Texture> texLoader;
    private ResourceLoader<Material> gamen0203MatLoader;
    private ResourceLoader<Material> kamauMatLoader;

    private float dispManzokuValue = 0.0f;
    /// <summary>
    /// The food picked in the Reizouko list. ageruQuestCountCheck and the foodTaberu finish handler
    /// read it, and the Close methods and onAgenaiButtonUp clear it.
    /// </summary>
    private FoodData currentFoodData = null;

    private int prevSecond;
    private DateTime startTime;

    /// <summary>
    /// Loads the effect that plays after the yes button. Its finish handler returns the screen to
    /// CheckPhaseClearDialog.
    /// </summary>
    private ResourceLoader<GameObject> eatEffLoader = new ResourceLoader<GameObject>();

    /// <summary>
    /// checkOshiraseAll writes its per-id flags.
    /// </summary>
    private OshiraseCheckData ocd = new OshiraseCheckData();

    /// <summary>
    /// Normal order: Loading, then AnimToridashi, then Select, then UpdateSelect, then Eat or
    /// AnimShimau, then None. The animation finish handlers in setupFoodToridashiAnime make the
    /// moves out of the animation states.
    /// </summary>
    enum FeedState
    {
        None,
        AnimToridashi,
        AnimShimau,
        Select,
        Eat,
        Loading,
        UpdateSelect,
    }

    private FeedState feedState = FeedState.None;

    private LocalState _state;
    private LocalState state
    {
        get { return _state; }
        set { _state = value; }
    }

    private GameObject reizouko;
    private GameObject namekoList;
    private GameObject questList;
    private GameObject shokuzaiList;
    private ReizoukoList reizoukoComponent;
    private NamekoList namekoListComponent;
    private QuestList questListComponent;
    private ShokuzaiList shokuzaiListComponent;
    /// <summary>
    /// Shared top buttons (Map, Asobikata, Zukan). PlayingUserInput calls its CallMouseProcess
    /// before this screen's own mouse group.
    /// </summary>
    private CommonButtonsCode commonButton;

    /// <summary>
    /// The ShukakuList component and its instantiated object. SeikaListInit creates them and
    /// DestroySeikaList removes them.
    /// </summary>
    private ShukakuList seikaList;
    private GameObject  goSeikaList;

    private ResourceLoader<Material> gamen0201MatLoader;
    private ResourceLoader<Material> gamen0103MatLoader;
    private ResourceLoader<GameObject> seikaListLoader;
    private ResourceLoader<GameObject> reizoukoLoader;
    private ResourceLoader<GameObject> questListLoader;
    private ResourceLoader<GameObject> namekoListLoader;
    private ResourceLoader<GameObject> shokuzaiListLoader;

    /// <summary>
    /// Set in onAwake and read without null checks everywhere else.
    /// </summary>
    private UserData    userData;
    private SystemScene systemScene;

    /// <summary>
    /// setVisible uses bg being null as its sign that onAwake has not found the polygons yet.
    /// </summary>
    private SimplePolygon   bg;
    private SimplePolygon   ikuseiBack;
    private SimplePolygon   tatehuda;

    /// <summary>
    /// Buttons found by name in onAwake. The yes/no pair (agechau/agenai) is found with
    /// GameObject.Find, the rest under this object.
    /// </summary>
    private SimplePolygon reizoukoButton;
    private SimplePolygon namekoListButton;
    private SimplePolygon questListButton;
    private SimplePolygon shokuzaiListButton;
    private SimplePolygon agechauButton;
    private SimplePolygon agenaiButton;
    private SimplePolygon koushinMarkSonota;
    private SimplePolygon koushinMarkZukan;

    /// <summary>
    /// The three food animations: taking the food out, putting it away, and eating it.
    /// setupFoodToridashiAnime creates them and their finish handlers destroy them.
    /// </summary>
    private SsSprite    foodToridasu;
    private SsSprite    foodShimau;
    private SsSprite    foodTaberu;

    /// <summary>
    /// Used here only for Clear and passed to OpenCurrentQuestWindow. Dialog content is added
    /// through the static MesWin07Component methods.
    /// </summary>
    private MesWin07Component mesWin07 = new MesWin07Component();

    /// <summary>
    /// In PlayingUserInput, isMoguTouch is set false before MouseProcess runs. If it is still false
    /// afterwards, isMoguStart is cleared too.
    /// </summary>
    private bool isMoguStart  = false;
    private bool isMoguTouch  = false;

    private DialogMsgDataList dmdl;

    private int nextShinkaMoguId = -1;

    /// <summary>
    /// Shows either the tatehuda polygon or namekoWhole, never both. When namekoWhole becomes
    /// visible again, Apply refreshes it. tatehudaCheck calls this at start, and SeikaListInit
    /// calls it 0.5 s after the list opens.
    /// </summary>
    public void SetIsTatehuda(bool b)
    {
        tatehuda.gameObject.SetActive(b);
        tatehuda.visible = b;
        tatehuda.DirtyFlag = true;
        namekoWhole.gameObject.SetActive(!b);
        if (!b)
        {
            namekoWhole.Apply();
        }
    }

    /// <summary>
    /// Order matters here: localize starts the material loads, the team and count are refreshed, a
    /// first state is chosen, and BGM is set. Then kikan and the guard dialogs may replace that
    /// state with None while an OK dialog waits.
    /// </summary>
    protected override void onStart()
    {
        base.onStart();

        localize();

        // The team is forced from the nameko data list before the count display is refreshed from
        // it.
        systemScene.TeamManagerProp.ForceSetTeam(systemScene.NamekoDataListProp);
        setNamekoNum(userData.GetOdekakeNamekoNum());
        userData.ScrollParam.ResetReizouko();

        // Opening hands over to Oshirase when its dialog closes, so both paths reach the same
        // check chain.
        if (!userData.IsOpeningDone)
        {
            state = LocalState.Opening;
        }
        else
        {
            state = LocalState.Oshirase;
        }

        // Music restarts only when the matching track is not already playing, so returning from
        // another screen does not cut off the current track.
        if (userData.HakenState == UserData.EnumHakenState.Haken)
        {
            if (!SystemScene.aamc.IsPlayingBgmMap())
            {
                SystemScene.aamc.StopBgmAll();
                SystemScene.aamc.StopAmbAll();
                SystemScene.aamc.PlayBgmMap();
            }
        }
        else
        {
            if (!SystemScene.aamc.IsPlayingBgmNormal())
            {
                SystemScene.aamc.StopBgmAll();
                SystemScene.aamc.StopAmbAll();
                SystemScene.aamc.PlayBgmIkusei();
            }
        }

        var csdata = userData.ConfigSaveDataProp;
        // The saved volume is divided by 5, so a stored value of 3 becomes 0.6.
        SystemScene.aamc.SetBGMVolume(csdata.BgmVol / 5f);
        dmdl = systemScene.DialogMsgDataListProp;

        // When kikan goes ahead, it ends with state None and an OK dialog open. Its callback then
        // moves to SeikaListInit, which overrides the Opening or Oshirase choice made above.
        if (userData.HakenState == UserData.EnumHakenState.Kikan)
        {
            kikan();
        }

        checkSonotaKoushinMark();
        checkZukanKoushinMark();

        // Each of these three guards hides namekoWhole, sets state None and opens an OK dialog
        // whose callback opens NamekoList. CloseNamekoList then restarts at CheckPhaseClearDialog.
        if (userData.IsObikiyoseOver())
        {
            namekoWhole.SetActiveFalse();
            state = LocalState.None;
            var msg = systemScene.DialogMsgDataListProp.getData("gamen01_001").Msg;
            // The {num} placeholder in the message gets the literal 100.
            msg = msg.Replace("{num}", 100.ToString());
            MesWin07Component.AddText(msg);
            MesWin07Component.OpenOkDialog(SystemScene.ForCoroutineObj, () => { startLoadingNamekoList(); } );
        }
        else
        {
            // A count below 1 (for example 0) takes this path and returns early, so no tutorial is
            // queued.
            if (userData.GetOdekakeNamekoNum() < 1)
            {
                namekoWhole.SetActiveFalse();
                state = LocalState.None;
                var msg = systemScene.DialogMsgDataListProp.getData("gamen01_012").Msg;
                MesWin07Component.AddText(msg);
                MesWin07Component.OpenOkDialog(SystemScene.ForCoroutineObj, () => { startLoadingNamekoList(); } );
                return;
            }
            // Only a count strictly above NamekoOdekakeMaxDef is rejected. A count equal to it
            // passes. The message's {num} gets the literal 50.
            if (userData.GetOdekakeNamekoNum() > UserData.NamekoOdekakeMaxDef)
            {
                namekoWhole.SetActiveFalse();
                state = LocalState.None;
                var msg = systemScene.DialogMsgDataListProp.getData("gamen01_013").Msg;
                msg = msg.Replace("{num}", 50.ToString());
                MesWin07Component.AddText(msg);
                MesWin07Component.OpenOkDialog(SystemScene.ForCoroutineObj, () => { startLoadingNamekoList(); } );
                return;
            }

            // AddObikiyoseNameko runs at startup only outside Haken. kikan also calls it after its
            // dialog.
            if (userData.HakenState != UserData.EnumHakenState.Haken)
            {
                userData.AddObikiyoseNameko(systemScene.NamekoDataListProp);
            }

            tatehudaCheck();
        }

        tutorialCount = 0;
        // This is reached after the IsObikiyoseOver dialog too, because that branch does not
        // return.
        if (userData.HakenState == UserData.EnumHakenState.Haken)
        {
            tutoList.Add("tuto_00004");
        }
    }

    /// <summary>
    /// Fields set here (userData, systemScene, the loaders, the UI polygons and the button
    /// callbacks) are read without null checks by onStart and onUpdate. Scene objects come from
    /// GameObject.Find, and the screen's own parts come from GetComponentFromChildren by name.
    /// </summary>
    protected override void onAwake()
    {
        base.onAwake();

        namekoNumBg = this.GetComponentFromChildren<SimplePolygon>("NamekoNumBg");
        foodToridasuLoader = new ResourceLoader<GameObject>();
        foodShimauLoader = new ResourceLoader<GameObject>();
        foodTaberuLoader = new ResourceLoader<GameObject>();
        matLoader = new ResourceLoader<Material>();
        texLoader = new ResourceLoader<UnityEngine.Texture>();

        userData = AppHelper.GetUserData();
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        tatehuda = GameObject.Find("IkuseiGaishutsuchu").GetComponent<SimplePolygon>();
        agechauButton = GameObject.Find("Agechau").GetComponent<SimplePolygon>();
        agenaiButton = GameObject.Find("Agenai").GetComponent<SimplePolygon>();
        koushinMarkSonota = this.GetComponentFromChildren<SimplePolygon>("KoushinMarkSonota");
        koushinMarkZukan = this.GetComponentFromChildren<SimplePolygon>("KoushinMarkZukan");
        namekoWhole = this.GetComponentFromChildren<NamekoSpriteSetWhole>("NamekoSpriteSetWholeIkusei");
        // The sound plays only while the screen is taking input, not while dialogs or child
        // screens are up.
        namekoWhole.NnfCheck = () =>
        {
            if (state == LocalState.PlayingUserInput)
            {
                SystemScene.aamc.PlayNnf();
            }
        };
        reizoukoLoader      = new ResourceLoader<GameObject>();
        namekoListLoader    = new ResourceLoader<GameObject>();
        questListLoader     = new ResourceLoader<GameObject>();
        shokuzaiListLoader  = new ResourceLoader<GameObject>();
        seikaListLoader     = new ResourceLoader<GameObject>();
        namekoNum = this.GetComponentFromChildren<MiddleDigit3Code>("NamekoNum");
        commonButton = this.GetComponentFromChildren<CommonButtonsCode>("CommonButtons");
        // These handlers run inside commonButton.CallMouseProcess, which only PlayingUserInput
        // calls.
        commonButton.AddCommonButtonCallback((obj) =>
        {
            switch (obj)
            {
            case ECommonButton.Map:
                // Map and Asobikata first check the count limit. If it is exceeded, the dialog
                // opens and the button does nothing else.
                if (checkMoguOverDialog())
                    return;
                // State None stops all per-frame work during the fade. The scene switch and the
                // empty destroy run in the fade-out callback, while ResetReizouko runs at once.
                state = LocalState.None;
                SystemScene.fpp.PrepareFadeOutState(() =>
                {
                    SystemScene.sys.changeScene("common/Prefabs/Scenes/MapSceneRoot");
                    destroy();
                });
                userData.ScrollParam.ResetReizouko();
                break;

            case ECommonButton.Asobikata:
                if (checkMoguOverDialog())
                    return;
                // Only the children active right now are hidden and remembered, so OnExit
                // re-enables exactly those and leaves ones that were already hidden alone.
                StoreActiveChildren();
                SetActiveStoredChildren(false);
                {
                    // The state before the menu opened is captured, so closing the menu resumes
                    // exactly where the screen was.
                    var backupState = state;
                    state = LocalState.None;
                    {
                        var zukan = new ResourceLoader<UnityEngine.Object>();
                        zukan.StartLoading(this, "common/Prefabs/Sonota/SonotaMenuRoot", (arg) => {
                            var obj = (GameObject.Instantiate(zukan.Resource) as GameObject);
                            obj.transform.parent = SystemScene.InstantiateObjects.transform;
                            var root = obj.GetComponent<SonotaMenuRootComponent>();
                            root.OnExit = () =>
                            {
                                root.DestroyThisOnLastUpdate();
                                // After an external data reset the screen is reloaded from its own
                                // prefab with a fade from black, instead of being restored. The
                                // flag is cleared so the next exit restores normally.
                                if (SystemScene.IsExtDataReset)
                                {
                                    SystemScene.sys.changeScene("common/Prefabs/Scenes/IkuseiSceneRoot");
                                    SystemScene.IsExtDataReset = false;
                                    SystemScene.fpp.SetFadingInParamsFromBlack();
                                }
                                else
                                {
                                    checkSonotaKoushinMark();
                                    SetActiveStoredChildren(true);
                                    ReleaseStoredChildren();
                                    state = backupState;
                                    checkZukanKoushinMark();
                                }
                            };
                        });
                    }
                }
                break;

            // Unlike Map and Asobikata, Zukan opens without the count check.
            case ECommonButton.Zukan:
                StoreActiveChildren();
                SetActiveStoredChildren(false);
                {
                    var backupState = state;
                    state = LocalState.None;
                    {
                        var zukan = new ResourceLoader<UnityEngine.Object>();
                        zukan.StartLoading(this, "common/Prefabs/Zukan/ZukanMenuRoot", (arg) =>
                        {
                            var obj = (GameObject.Instantiate(zukan.Resource) as GameObject);
                            obj.transform.parent = SystemScene.InstantiateObjects.transform;
                            var root = obj.GetComponent<ZukanMenuRootComponent>();
                            root.OnExit = () =>
                            {
                                SetActiveStoredChildren(true);
                                ReleaseStoredChildren();
                                root.DestroyThisOnLastUpdate();
                                state = backupState;
                                checkZukanKoushinMark();
                            };
                        });
                    }
                }
                break;

            } // switch

        } );

        SystemScene.fpp.PrepareFadeInState(() =>
        {
        });

        bg = this.GetComponentFromChildren<SimplePolygon>("IkuseiBG");
        reizoukoButton = this.GetComponentFromChildren<SimplePolygon>("IkuseiReizoukoSwitchButton");
        namekoListButton = this.GetComponentFromChildren<SimplePolygon>("IkuseiNamekoListButton");
        questListButton = this.GetComponentFromChildren<SimplePolygon>("IkuseiQuestListButton");
        shokuzaiListButton = this.GetComponentFromChildren<SimplePolygon>("IkuseiShokuzaiListButton");

        // Each list button uses three callbacks in the "IkuseiAll" group: down plays a click, held
        // sets TextureSourceTop to 80, and up opens the list. onUpdate puts TextureSourceTop back
        // to 0 at the start of every frame, so the 80 lasts only for frames in which these
        // callbacks run.
        reizoukoButton.AddOnMouseDownCallback("IkuseiAll", (arg1, arg2) =>
            {
                SystemScene.aamc.PlayButtonClick();
                return true;
            });

        reizoukoButton.AddOnMouseButtonCallback("IkuseiAll", (arg1, arg2) =>
            {
                reizoukoButton.TextureSourceTop = 80;
                reizoukoButton.DirtyFlag = true;
                return true;
            });

        reizoukoButton.AddOnMouseUpCallback("IkuseiAll", (arg1, arg2) =>
            {
                // Only the Reizouko button refuses to open when the count limit is exceeded. The
                // other three lists open regardless.
                if (checkMoguOverDialog())
                    return true;
                reizoukoButton.TextureSourceTop = 80;
                reizoukoButton.DirtyFlag = true;
                // Loading is asynchronous. The LoadingReizouko state polls IsDone and instantiates
                // the list when it is ready.
                reizoukoLoader.StartLoading(this, "common/Prefabs/ReizoukoList");
                state = LocalState.LoadingReizouko;
                return true;
            } );

        namekoListButton.AddOnMouseDownCallback("IkuseiAll", (arg1, arg2) =>
            {
                SystemScene.aamc.PlayButtonClick();
                return true;
            });

        namekoListButton.AddOnMouseButtonCallback("IkuseiAll", (arg1, arg2) =>
            {
                namekoListButton.TextureSourceTop = 80;
                namekoListButton.DirtyFlag = true;
                return true;
            });

        namekoListButton.AddOnMouseUpCallback("IkuseiAll", (arg1, arg2) =>
            {
                namekoListButton.TextureSourceTop = 80;
                namekoListButton.DirtyFlag = true;
                startLoadingNamekoList();
                return true;
            } );

        questListButton.AddOnMouseDownCallback("IkuseiAll", (arg1, arg2) =>
            {
                SystemScene.aamc.PlayButtonClick();
                return true;
            });

        questListButton.AddOnMouseButtonCallback("IkuseiAll", (arg1, arg2) =>
            {
                questListButton.TextureSourceTop = 80;
                questListButton.DirtyFlag = true;
                return true;
            });

        questListButton.AddOnMouseUpCallback("IkuseiAll", (arg1, arg2) =>
            {
                questListButton.TextureSourceTop = 80;
                questListButton.DirtyFlag = true;
                startLoadingQuestList();
                return true;
            } );

        shokuzaiListButton.AddOnMouseDownCallback("IkuseiAll", (arg1, arg2) =>
            {
                SystemScene.aamc.PlayButtonClick();
                return true;
            });

        shokuzaiListButton.AddOnMouseButtonCallback("IkuseiAll", (arg1, arg2) =>
            {
                shokuzaiListButton.TextureSourceTop = 80;
                shokuzaiListButton.DirtyFlag = true;
                return true;
            });

        shokuzaiListButton.AddOnMouseUpCallback("IkuseiAll", (arg1, arg2) =>
            {
                shokuzaiListButton.TextureSourceTop = 80;
                shokuzaiListButton.DirtyFlag = true;
                startLoadingShokuzaiList();
                return true;
            } );

        // The yes/no buttons use the "YesNoSelect" group, processed only in
        // FeedState.UpdateSelect. Each yes callback also returns early outside UpdateSelect.
        agechauButton.AddOnMouseDownCallback("YesNoSelect", (arg1, arg2) =>
            {
                if (feedState != FeedState.UpdateSelect) return true;
                SystemScene.aamc.PlayButtonClick();
                return true;
            } );

        agechauButton.AddOnMouseButtonCallback("YesNoSelect", (arg1, arg2) =>
            {
                if (feedState != FeedState.UpdateSelect) return true;
                agechauButton.TextureSourceTop = 246;
                agechauButton.DirtyFlag = true;
                return true;
            } );

        // Quest progress is counted while currentFoodData is still set. Then state goes to None
        // and the eating sequence starts after 0.3 s.
        agechauButton.AddOnMouseUpCallback("YesNoSelect", (arg1, arg2) =>
            {
                if (feedState != FeedState.UpdateSelect) return true;
                ageruQuestCountCheck();
                state = LocalState.None;
                Local.MonoBehaviourHelper.Wait(this, 0.3f, () =>
                {
                    feedState = FeedState.Eat;
                    setVisibleYesNoButton(false);
                    SystemScene.aamc.PlayNnf();
                    // The effect is placed at this object's local position. When it finishes it is
                    // destroyed in a late update, the chosen food is cleared and the check chain
                    // reruns from CheckPhaseClearDialog.
                    eatEffLoader.StartLoading(SystemScene.ForCoroutineObj, "common/Prefabs/Effect/Gamen02/eff_01_ssa", (GameObject arg) =>
                    {
                        var eff = GameObject.Instantiate(arg).GetComponent<SsSprite>();
                        eff.transform.parent = SystemScene.InstantiateObjects.transform;
                        eff.transform.localPosition = this.transform.localPosition;
                        eff.AnimationFinished = (SsSprite sprite2) =>
                        {
                            addLateUpdateAction(() =>
                                {
                                    LocalMono.destroySafety(eff.gameObject);
                                });
                            currentFoodData = null;
                            state = LocalState.CheckPhaseClearDialog;
                        };
                        LocalExt.SpriteStudioHelper.PlayOnce(eff);
                    });
                    // The take-out sprite is swapped for the eating one. foodTaberu's finish
                    // handler applies the feed and removes all three sprites.
                    LocalExt.SpriteStudioHelper.SetDisable(foodToridasu);
                    LocalExt.SpriteStudioHelper.PlayOnce(foodTaberu);
                    LocalExt.SpriteStudioHelper.SetEnable(foodTaberu);
                });
                // feedState leaves UpdateSelect right away, so a second yes press during the 0.3 s
                // wait is ignored by the guards above.
                feedState = FeedState.None;
                print("141114_                     None_ni_shitayo");
                return true;
            } );

        // The no button has no feedState guard of its own. Its handlers are only reached through
        // MouseProcess("YesNoSelect") and the back-key hooks, both of which run only in Select or
        // UpdateSelect.
        agenaiButton.AddOnMouseDownCallback("YesNoSelect", (arg1, arg2) =>
            {
                onAgenaiButtonDown();
                return true;
            } );

        agenaiButton.AddOnMouseButtonCallback("YesNoSelect", (arg1, arg2) =>
            {
                onAgenaiButtonButton();
                return true;
            } );

        agenaiButton.AddOnMouseUpCallback("YesNoSelect", (arg1, arg2) =>
            {
                onAgenaiButtonUp();
                return true;
            } );
    }

    /// <summary>
    /// NoMoreFlag is raised only above NamekoOdekakeMaxDef. With a maximum of M, a count of M shows
    /// normally and M+1 sets the flag.
    /// </summary>
    private void setNamekoNum(int num)
    {
        namekoNum.ThisValue = num;
        if (num > UserData.NamekoOdekakeMaxDef)
        {
            namekoNum.NoMoreFlag = true;
        }
        else
        {
            namekoNum.NoMoreFlag = false;
        }
    }

    /// <summary>
    /// Each start method begins an asynchronous prefab load and moves to a Loading state. onUpdate
    /// polls that state until IsDone and then calls the matching setup method.
    /// </summary>
    private void startLoadingNamekoList()
    {
        namekoListLoader.StartLoading(this, "common/Prefabs/NamekoList");
        state = LocalState.LoadingNamekoList;
    }
    private void startLoadingQuestList()
    {
        questListLoader.StartLoading(this, "common/Prefabs/QuestList");
        state = LocalState.LoadingQuestList;
    }
    private void startLoadingShokuzaiList()
    {
        shokuzaiListLoader.StartLoading(this, "common/Prefabs/ShokuzaiList");
        state = LocalState.LoadingShokuzaiList;
    }

    private void onAgenaiButtonDown()
    {
        SystemScene.aamc.PlayButtonClick();
    }

    private void onAgenaiButtonButton()
    {
        agenaiButton.TextureSourceTop = 406;
        agenaiButton.DirtyFlag = true;
    }

    /// <summary>
    /// Putting the food away plays foodShimau. Its finish handler destroys the sprites and sets
    /// CheckPhaseClearDialog. Until then state stays Feed with AnimShimau, which does nothing per
    /// frame.
    /// </summary>
    private void onAgenaiButtonUp()
    {
        feedState = FeedState.AnimShimau;
        setVisibleYesNoButton(false);
        LocalExt.SpriteStudioHelper.SetDisable(foodToridasu);
        LocalExt.SpriteStudioHelper.PlayOnce(foodShimau);
        LocalExt.SpriteStudioHelper.SetEnable(foodShimau);
        currentFoodData = null;
    }

    /// <summary>
    /// Each setup method needs its loader's IsDone to be true. It instantiates the loaded prefab
    /// under SystemScene.InstantiateObjects, caches its component and clears phaseClearFlag.
    /// </summary>
    private void setupReizouko()
    {
        // This flag is set false every time the list is opened from this screen.
        systemScene.IsReizoukoFromObentou = false;

        reizouko = GameObject.Instantiate(reizoukoLoader.Resource) as GameObject;
        reizouko.transform.parent = SystemScene.InstantiateObjects.transform;

        reizoukoComponent = reizouko.GetComponent<ReizoukoList>();
        phaseClearFlag = false;
    }

    private void setupNamekoList()
    {
        namekoList = GameObject.Instantiate(namekoListLoader.Resource) as GameObject;
        namekoList.transform.parent = SystemScene.InstantiateObjects.transform;

        namekoListComponent = namekoList.GetComponent<NamekoList>();
        phaseClearFlag = false;
    }

    private void setupQuestList()
    {
        questList = GameObject.Instantiate(questListLoader.Resource) as GameObject;
        questList.transform.parent = SystemScene.InstantiateObjects.transform;

        questListComponent = questList.GetComponent<QuestList>();
        // Gives the list a reference back to this scene. QuestList and ShokuzaiList receive it,
        // the other two do not.
        questListComponent.IkuseiSceneProp = this;
        phaseClearFlag = false;
    }

    private void setupShokuzaiList()
    {
        shokuzaiList = GameObject.Instantiate(shokuzaiListLoader.Resource) as GameObject;
        shokuzaiList.transform.parent = SystemScene.InstantiateObjects.transform;

        shokuzaiListComponent = shokuzaiList.GetComponent<ShokuzaiList>();
        shokuzaiListComponent.IkuseiSceneProp = this;
        phaseClearFlag = false;
    }

    /// <summary>
    /// Refreshes the count, tears down the list and unloads its asset. The PlayingUserInput
    /// assignment is replaced by CheckPhaseClearDialog before any frame reads it, so closing reruns
    /// the dialog chain.
    /// </summary>
    public void CloseReizouko()
    {
        setNamekoNum(userData.GetOdekakeNamekoNum());
        LocalMono.destroySafety(reizouko);
        reizouko = null;
        reizoukoComponent.DestroySafety();
        reizoukoComponent = null;
        reizoukoLoader.UnLoadAsset();

        state = LocalState.PlayingUserInput;
        currentFoodData = null;

        state = LocalState.CheckPhaseClearDialog;

        checkZukanKoushinMark();
    }

    /// <summary>
    /// Like CloseReizouko, this reruns the dialog chain from CheckPhaseClearDialog after closing.
    /// It is also the way back from the onStart guard dialogs.
    /// </summary>
    public void CloseNamekoList()
    {
        setNamekoNum(userData.GetOdekakeNamekoNum());
        LocalMono.destroySafety(namekoList);
        namekoList = null;
        namekoListComponent.DestroySafety();
        namekoListComponent = null;
        namekoListLoader.UnLoadAsset();

        state = LocalState.CheckPhaseClearDialog;
        currentFoodData = null;

        checkZukanKoushinMark();
    }

    /// <summary>
    /// Quest and Shokuzai close straight to PlayingUserInput, without the dialog chain or a count
    /// refresh.
    /// </summary>
    public void CloseQuest()
    {
        LocalMono.destroySafety(questList);
        questList = null;
        questListComponent = null;
        questListLoader.UnLoadAsset();

        state = LocalState.PlayingUserInput;
        currentFoodData = null;
    }

    public void CloseShokuzai()
    {
        LocalMono.destroySafety(shokuzaiList);
        shokuzaiList = null;
        shokuzaiListComponent = null;
        shokuzaiListLoader.UnLoadAsset();

        state = LocalState.PlayingUserInput;
        currentFoodData = null;
    }

    /// <summary>
    /// Entry point for a food chosen in the Reizouko list. ToridasuAnimLoading must already have
    /// been called for this food, because FeedState.Loading waits on the loaders it starts.
    /// </summary>
    public void ToridasuReizouko(FoodData f)
    {
        currentFoodData = f;
        toridasu();
        checkZukanKoushinMark();
    }

    /// <summary>
    /// Removes the Reizouko list the same way CloseReizouko does, but enters Feed instead of the
    /// dialog chain.
    /// </summary>
    private void toridasu()
    {
        LocalMono.destroySafety(reizouko);
        reizoukoComponent.DestroySafety();
        reizouko = null;
        reizoukoComponent = null;
        reizoukoLoader.UnLoadAsset();

        state = LocalState.Feed;
        feedState = FeedState.Loading;
    }

    /// <summary>
    /// Starts the three food animation prefabs and the food texture loading together. The texture
    /// path is the id appended to a fixed prefix, so id "012" loads "common/Food/large/large_012".
    /// </summary>
    public void ToridasuAnimLoading(string id, ReizoukoList.Category cate)
    {
        foodShimauLoader.StartLoading(this, "common/Prefabs/food_02_ssa");
        foodToridasuLoader.StartLoading(this, "common/Prefabs/food_01_ssa");
        foodTaberuLoader.StartLoading(this, "common/Prefabs/food_03_ssa");

        var foodTexPath = string.Empty;
        foodTexPath = "common/Food/large/large_" + id;

        Debug.Log(foodTexPath);
        // The flag is cleared before the texture load starts, so a texture left from an earlier
        // feed cannot satisfy the Loading gate.
        isFoodMatLoaded = false;
        texLoader.StartLoading(this, foodTexPath, (arg) =>
        {
            texResource = arg;
            isFoodMatLoaded = true;
        });
    }

    /// <summary>
    /// The list button textures are reset to 0 first. Held-button callbacks during MouseProcess
    /// later in the same frame can then set them to 80 again.
    /// </summary>
    protected override void onUpdate()
    {
        base.onUpdate();

        reizoukoButton.TextureSourceTop = 0;
        reizoukoButton.DirtyFlag = true;
        namekoListButton.TextureSourceTop = 0;
        namekoListButton.DirtyFlag = true;
        questListButton.TextureSourceTop = 0;
        questListButton.DirtyFlag = true;
        shokuzaiListButton.TextureSourceTop = 0;
        shokuzaiListButton.DirtyFlag = true;

        switch (state)
        {
        // A notice shows only when the parsed Date is larger than the saved version. The version
        // is saved before the dialog, so it shows once. If no rows exist, state stays Oshirase for
        // one frame, the versions are then equal, and the else branch moves to TutorialDialog.
        case LocalState.Oshirase:
            // int.Parse throws if Date is not a plain integer.
            int o1 = int.Parse(systemScene.OshiraseDataListInnerProp.Date);
            int o2 = userData.OshiraseVersionInt;
            if (o1 > o2)
            {
                Debug.Log("OshiraseOshirase");
                userData.OshiraseVersionInt = o1;
                mesWin07.Clear();
                var oshiraseList = systemScene.OshiraseDataListInnerProp.GetData("osrs_00000");
                if (oshiraseList != null && oshiraseList.Count > 0)
                {
                    for (int i = 0; i < oshiraseList.Count; ++i)
                    {
                        var oshirase = oshiraseList[i];
                        // Row Type selects the content: 0 adds text, 1 an image with its
                        // rectangle, 2 an animation. Other types are skipped. The Phase field
                        // becomes the page.
                        if (oshirase.Type == 0)
                        {
                            MesWin07Component.AddText(oshirase.Val1, oshirase.StartLine, oshirase.LineNum, oshirase.Phase);
                        }
                        else if (oshirase.Type == 1)
                        {
                            MesWin07Component.AddImg(oshirase.Val1, oshirase.StartLine, oshirase.LineNum, oshirase.Left, oshirase.Top, oshirase.W, oshirase.H, oshirase.Phase);
                        }
                        else if (oshirase.Type == 2)
                        {
                            MesWin07Component.AddAnim(oshirase.Val1, oshirase.StartLine, oshirase.LineNum, oshirase.Phase);
                        }
                    }

                    state = LocalState.None;
                    MesWin07Component.OpenPageDialog(this, () =>
                    {
                        state = LocalState.TutorialDialog;
                        mesWin07.Clear();
                    }, MesWin07Component.DialogType.Tutorial
                    );
                }
            }
            else
            {
                state = LocalState.TutorialDialog;
            }
            break;

        // A null or empty list skips straight to the clear checks. Otherwise the current id is
        // passed on. When the call returns true, the state waits in None for its callback; when
        // false, the next check runs on the next frame. The index moves forward either way.
        case LocalState.TutorialDialog:
            if (tutoList == null)
            {
                state = LocalState.CheckPhaseClearDialog;
            }
            else if (tutoList.Count == 0)
            {
                state = LocalState.CheckPhaseClearDialog;
            }
            else
            {
                bool ret = systemScene.TutorialCodeProp.OpenTutorialDialog(userData, tutoList[tutorialCount], () =>
                {
                    state = LocalState.TutorialDialogNextCheck;
                });
                if (ret)
                    state = LocalState.None;
                else
                    state = LocalState.TutorialDialogNextCheck;
                tutorialCount++;
            }
            break;

        case LocalState.TutorialDialogNextCheck:
            // With one queued id, tutorialCount is 1 after the first dialog, 1 < 1 is false, the
            // chain moves on and the index is reset.
            if (tutorialCount < tutoList.Count)
            {
                state = LocalState.TutorialDialog;
            }
            else
            {
                state = LocalState.CheckPhaseClearDialog;
                tutorialCount = 0;
            }
            break;

        // The four Loading states wait for their loader, then instantiate the screen and move to
        // its idle state until a Close method is called.
        case LocalState.LoadingReizouko:
            if (!reizoukoLoader.IsDone)
                break;
            setupReizouko();
            state = LocalState.Reizouko;
            break;

        case LocalState.LoadingNamekoList:
            if (!namekoListLoader.IsDone)
                break;
            setupNamekoList();
            state = LocalState.NamekoList;
            break;

        case LocalState.LoadingQuestList:
            if (!questListLoader.IsDone)
                break;
            setupQuestList();
            state = LocalState.QuestList;
            break;

        case LocalState.LoadingShokuzaiList:
            if (!shokuzaiListLoader.IsDone)
                break;
            setupShokuzaiList();
            state = LocalState.ShokuzaiList;
            break;

        case LocalState.FadingIn:
            break;

        case LocalState.Opening:
            // Every row of "kami_00000" is added as an image on its own Page. The dialog's
            // callback marks the opening done, checks the opening achievement and sets
            // phaseClearFlag so the next-phase window is opened later in the chain.
            var kamishiba = systemScene.KamishibaiDataListProp;
            var kamishibaList = kamishiba.GetData("kami_00000");
            for (int i = 0; i < kamishibaList.Count; ++i)
            {
                var kami = kamishibaList[i];
                MesWin07Component.AddImg(kami.Val1, kami.StartLine, kami.LineNum, kami.Left, kami.Top, kami.W, kami.H, kami.Page, -1, true);

            }
            MesWin07Component.OpenKamishibaiDialog(SystemScene.ForCoroutineObj, () =>
                {
                    state = LocalState.Oshirase;
                    mesWin07.Clear();
                    userData.IsOpeningDone = true;
                    AchievementCode.AchievementCheck(userData, AchId.Opening, () => { return true; });
                    phaseClearFlag = true;
                });

            break;

        // Collects newly cleared quest phases. With none, CheckHoushuuDialog and
        // CheckEpilogueDialog also see an empty list, so the chain reaches CheckOpenEvent in three
        // frames.
        case LocalState.CheckPhaseClearDialog:
            questDataStrList.Clear();
            mesWin07.Clear();
            bool isEpilogue = false;
            questDataStrList =  userData.EventClearCheck(systemScene.QuestDataParentListProp, systemScene.FoodDataListProp, out isEpilogue);
            isExistEpilogue = isEpilogue;
            if (questDataStrList.Count > 0)
            {
                clearDialogLoop = 0;
                state = LocalState.CheckPhaseClearDialogLoop;
            }
            else
            {
                state = LocalState.CheckHoushuuDialog;
            }
            break;

        // Shows one dialog per cleared entry. Only info rows of that quest whose Phase matches the
        // entry are used, and the loop index is their page.
        case LocalState.CheckPhaseClearDialogLoop:
            var qdpl = systemScene.QuestDataParentListProp;
            int l1 = clearDialogLoop;
            var dataTemp = questDataStrList[l1].Split(':');
            var qil = systemScene.QuestInfoDataListProp.GetData(int.Parse(dataTemp[0]));
            bool isAdded = false;
            for (int i = 0; i < qil.Count; ++i)
            {
                var qid = qil[i];
                if (qid.Phase != int.Parse(dataTemp[1]))
                    continue;
                if (qid.Type == 0)
                {
                    var str = qid.Val1;
                    // {num1} becomes the saved progress of that phase, with negatives shown as 0
                    // (a Value of -1 displays "0"). {num2} becomes the target that AppHelper
                    // derives from the phase's ClearConditions.
                    if (str.IndexOf("{num1}") >= 0)
                    {
                        int num1 = userData.QuestSaveDataProp[int.Parse(dataTemp[0])].Phase[int.Parse(dataTemp[1])].Value;
                        if (num1 < 0)
                            num1 = 0;
                        str = str.Replace("{num1}", num1.ToString());
                    }
                    var qdl = qdpl.GetData(int.Parse(dataTemp[0]));
                    var qd = qdl.getData(int.Parse(dataTemp[1]));
                    int num2 = AppHelper.GetClearConditionValue(qd.ClearConditions);
                    if (str.IndexOf("{num2}") >= 0)
                    {
                        str = str.Replace("{num2}", num2.ToString());
                    }
                    MesWin07Component.AddText(str, qid.StartLine, qid.LineNum, l1, -1, qd.IsChallenge);
                    isAdded = true;
                }
                else if (qid.Type == 1)
                {
                    MesWin07Component.AddImg(qid.Val1, qid.StartLine, qid.LineNum, qid.Left, qid.Top, qid.W, qid.H, l1);
                    isAdded = true;
                }
                else if (qid.Type == 2)
                {
                    MesWin07Component.AddAnim(qid.Val1, qid.StartLine, qid.LineNum, l1);
                    isAdded = true;
                }
                MesWin07Component.SetClearFlags(l1, false);
            }

            state = LocalState.None;
            if (isAdded)
            {
                MesWin07Component.OpenOkDialog(SystemScene.ForCoroutineObj, () =>
                    {
                        // The loop ends when the index reaches Count - 1. With three entries it
                        // shows indexes 0, 1 and 2 and then moves on with the index reset to 0. An
                        // entry that adds nothing advances the same way without a dialog.
                        if (clearDialogLoop >= questDataStrList.Count - 1)
                        {
                            state = LocalState.CheckHoushuuDialog;
                            clearDialogLoop = 0;
                        }
                        else
                        {
                            state = LocalState.CheckPhaseClearDialogLoop;
                            clearDialogLoop++;
                        }
                        mesWin07.Clear();
                        phaseClearFlag = true;
                    },
                    false, MesWin07Component.DialogType.QuestClear
                );
            }
            else
            {
                if (clearDialogLoop >= questDataStrList.Count - 1)
                {
                    state = LocalState.CheckHoushuuDialog;
                    clearDialogLoop = 0;
                }
                else
                {
                    state = LocalState.CheckPhaseClearDialogLoop;
                    clearDialogLoop++;
                }
            }
            break;

        // Rewards follow the same loop pattern over the same entries, using each matching type-0
        // row's Val2 instead of Val1.
        case LocalState.CheckHoushuuDialog:
            if (questDataStrList.Count > 0)
            {
                houshuuDialogLoop = 0;
                state = LocalState.CheckHoushuuDialogLoop;
            }
            else
            {
                state = LocalState.CheckEpilogueDialog;
            }
            break;

        case LocalState.CheckHoushuuDialogLoop:
            int l2 = houshuuDialogLoop;
            var dataTemp2 = questDataStrList[l2].Split(':');
            var qil2 = systemScene.QuestInfoDataListProp.GetData(int.Parse(dataTemp2[0]));
            bool isAdded2 = false;
            for (int i = 0; i < qil2.Count; ++i)
            {
                var qid = qil2[i];
                if (qid.Phase != int.Parse(dataTemp2[1]))
                    continue;
                if (qid.Type == 0)
                {
                    var str = qid.Val2;
                    // Val2 counts as a reward message only if it is longer than one character, so
                    // an empty or one-character value gives no dialog for that row.
                    if (str.Length > 1)
                    {
                        MesWin07Component.AddText(str, qid.StartLine, qid.LineNum, l2);
                        isAdded2 = true;
                    }
                }
            }
            if (isAdded2)
            {
                state = LocalState.None;
                MesWin07Component.OpenOkDialog(SystemScene.ForCoroutineObj, () =>
                    {
                        if (houshuuDialogLoop >= questDataStrList.Count - 1)
                        {
                            state = LocalState.CheckEpilogueDialog;
                            houshuuDialogLoop = 0;
                        }
                        else
                        {
                            state = LocalState.CheckHoushuuDialogLoop;
                            houshuuDialogLoop++;
                        }
                        mesWin07.Clear();
                        phaseClearFlag = true;
                    }, true
                );
            }
            else
            {
                if (houshuuDialogLoop >= questDataStrList.Count - 1)
                {
                    state = LocalState.CheckEpilogueDialog;
                    houshuuDialogLoop = 0;
                }
                else
                {
                    state = LocalState.CheckHoushuuDialogLoop;
                    houshuuDialogLoop++;
                }
            }
            break;

        case LocalState.CheckEpilogueDialog:
            if (questDataStrList.Count > 0)
            {
                epilogueDialogLoop = 0;
                state = LocalState.CheckEpilogueDialogLoop;
            }
            else
            {
                state = LocalState.CheckOpenEvent;
            }
            break;

        // EpilogueCheck decides per quest whether an epilogue dialog opens. IsDispedEpilogue is
        // set before the dialog opens, so the same epilogue is not offered again.
        case LocalState.CheckEpilogueDialogLoop:
            var dataTemp3 = questDataStrList[epilogueDialogLoop].Split(':');
            var isDisp = userData.EpilogueCheck(int.Parse(dataTemp3[0]), false);
            if (isDisp)
            {
                AppHelper.GetUserData().QuestSaveDataProp[int.Parse(dataTemp3[0])].IsDispedEpilogue = true;
                state = LocalState.None;
                MesWin07Component.OpenOkDialog(this, () =>
                    {
                        if (epilogueDialogLoop >= questDataStrList.Count - 1)
                        {

                            state = LocalState.CheckOpenEvent;
                            houshuuDialogLoop = 0;
                        }
                        else
                        {
                            state = LocalState.CheckEpilogueDialogLoop;
                            epilogueDialogLoop++;
                        }
                        mesWin07.Clear();
                    }, false, MesWin07Component.DialogType.None, false, true
                );
            }
            else
            {
                if (epilogueDialogLoop >= questDataStrList.Count - 1)
                {

                    state = LocalState.CheckOpenEvent;
                    houshuuDialogLoop = 0;
                }
                else
                {
                    state = LocalState.CheckEpilogueDialogLoop;
                    epilogueDialogLoop++;
                }
            }
            break;

        case LocalState.CheckOpenEvent:
            // Newly opened events. With none, pre-open quests are promoted to open at once, and
            // phaseClearFlag chooses between the next-phase window and the ending check, being
            // cleared when used.
            oql = userData.EventOpenCheck(systemScene.QuestDataParentListProp, systemScene.FoodDataListProp);
            if (oql.Count > 0)
            {
                checkOpenEventLoop = 0;
                state = LocalState.CheckOpenEventLoop;
            }
            else
            {
                userData.SetPreOpenToOpenAll(systemScene.QuestDataParentListProp);
                if (phaseClearFlag)
                {
                    state = LocalState.CheckNextPhase;
                    phaseClearFlag = false;
                }
                else
                {
                    state = LocalState.CheckED;
                }
            }
            break;

        case LocalState.CheckOpenEventLoop:
            // Each opened quest whose PrologueCheck passes gets its prologue added and an OK
            // dialog. After the last entry this loop always goes to CheckNextPhase, whatever
            // phaseClearFlag holds.
            int l3 = checkOpenEventLoop;
            var list3 = oql[l3].Split(':');
            var isPro = userData.PrologueCheck(int.Parse(list3[0]));
            if (isPro)
            {
                userData.AddPrologue(int.Parse(list3[0]));
                state = LocalState.None;
                MesWin07Component.OpenOkDialog(this, () =>
                {
                    state = LocalState.CheckNextPhase;
                    if (checkOpenEventLoop >= oql.Count - 1)
                    {
                        userData.SetPreOpenToOpenAll(systemScene.QuestDataParentListProp);
                        state = LocalState.CheckNextPhase;
                        checkOpenEventLoop = 0;
                    }
                    else
                    {
                        state = LocalState.CheckOpenEventLoop;
                        checkOpenEventLoop++;
                    }
                    mesWin07.Clear();
                }, false, MesWin07Component.DialogType.None, false, true);
            }
            // With no prologue row for this quest, the loop moves on by the same steps as the OK
            // callback above.
            else if (checkOpenEventLoop >= oql.Count - 1)
            {
                userData.SetPreOpenToOpenAll(systemScene.QuestDataParentListProp);
                state = LocalState.CheckNextPhase;
                checkOpenEventLoop = 0;
            }
            else
            {
                checkOpenEventLoop++;
            }
            break;

        case LocalState.CheckNextPhase:
            // When OpenCurrentQuestWindow returns true, the state waits in None until its callback
            // moves on to CheckED. Otherwise CheckED runs on the next frame.
            bool nn1 = userData.OpenCurrentQuestWindow(mesWin07, () =>
                {
                    state = LocalState.CheckED;
                });
            if (nn1)
            {
                state = LocalState.None;
            }
            else
            {
                state = LocalState.CheckED;
            }
            break;

        case LocalState.CheckED:
            // Once the ending has been shown, this check is skipped for good.
            if (userData.IsEndingDone)
            {
                state = LocalState.PlayingUserInput;
                break;
            }

            bool isAllClear = true;
            var qdpl2 = systemScene.QuestDataParentListProp;
            // Every quest in the parent list must report all clear. With zero quests the loop does
            // not run and isAllClear stays true.
            for (int i = 0; i < qdpl2.Data.Count; ++i)
            {
                if (!userData.QuestSaveDataProp[i].GetIsAllClear(qdpl2.GetData(i)))
                {
                    isAllClear = false;
                    break;
                }
            }
            if (isAllClear)
            {
                state = LocalState.None;
                // Prologue 14 is added before the dialog opens. IsEndingDone is set in the
                // callback, so the ending dialog opens once.
                userData.AddPrologue(14);
                state = LocalState.None;
                MesWin07Component.OpenOkDialog(this, () =>
                {
                    state = LocalState.PlayingUserInput;
                    mesWin07.Clear();
                    userData.IsEndingDone = true;
                }, false, MesWin07Component.DialogType.None, false, true);
            }
            else
            {
                state = LocalState.PlayingUserInput;
            }
            break;

        case LocalState.PlayingUserInput:

            // The back key leaves for the title scene, stops all BGM and ambient sound, and hides
            // the ad banner.
            onBackKeyDown(() =>
                {
                    SystemScene.sys.changeScene("common/Prefabs/Scenes/TitleSceneRoot");
                    SystemScene.aamc.StopBgmAll();
                    SystemScene.aamc.StopAmbAll();
                    AdMobUtility.SetAdMobVisible(false);
                });

            // The shared buttons are processed before this screen's "IkuseiAll" group, so their
            // callbacks may already have changed state before the list buttons are handled.
            commonButton.CallMouseProcess();
            isMoguTouch  = false;

            MouseProcess("IkuseiAll");

            if (!isMoguTouch)
            {
                isMoguStart  = false;
            }

            // In Haken or Kikan, kikan is tried every frame. It returns at once unless IsHakenEnd
            // is true.
            if (userData.HakenState == UserData.EnumHakenState.Haken ||
                userData.HakenState == UserData.EnumHakenState.Kikan)
            {
                hakenEndCheck();
            }

            break;

        case LocalState.Reizouko:
            break;

        case LocalState.NamekoList:

            break;

        case LocalState.QuestList:
            break;

        case LocalState.SeikaListInit:
            // Needs both the ShukakuList prefab from SetSeikaListMode and the gamen_01_03 material
            // started in localize before the list can be built.
            if (!seikaListLoader.IsDone)
                break;
            if (!gamen0103MatLoader.IsDone)
                break;
            initSeikaList();
            state = LocalState.SeikaList;
            Local.MonoBehaviourHelper.Wait(this, 0.5f, () =>
                {
                    SetIsTatehuda(false);
                });
            break;

        case LocalState.SeikaList:
            if (seikaList == null)
            {
                break;
            }
            // When the list ends it is removed, ClearAllNamekoYouki runs and game data is saved
            // before input resumes.
            if (seikaList.IsEnd())
            {
                DestroySeikaList();
                userData.ClearAllNamekoYouki();
                GameDataInstance.TryLoad().SaveInstanceData();
                state = LocalState.PlayingUserInput;
            }
            break;

        case LocalState.Feed:
            updateFeed();
            break;

        case LocalState.Dialog:
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Polled only while state is Feed. The AnimToridashi, Eat and AnimShimau states do nothing
    /// here because animation finish handlers and the yes/no callbacks make their moves.
    /// </summary>
    private void updateFeed()
    {
        print("141114_feedstate = " + feedState);
        switch (feedState)
        {
        // All three animation prefabs and the food texture must be ready before the sprites are
        // built.
        case FeedState.Loading:
            if (!foodToridasuLoader.IsDone)
                break;
            if (!foodShimauLoader.IsDone)
                break;
            if (!foodTaberuLoader.IsDone)
                break;
            if (!isFoodMatLoaded)
                break;
            setupFoodToridashiAnime();
            feedState = FeedState.AnimToridashi;
            break;

        case FeedState.AnimToridashi:
            break;

        // Select runs once, when the take-out animation finishes. It sets the yes/no textures (166
        // and 326), routes the back key to the no handlers and moves to UpdateSelect.
        case FeedState.Select:
            agechauButton.TextureSourceTop = 166;
            agenaiButton.TextureSourceTop = 326;
            agechauButton.DirtyFlag = true;
            agenaiButton.DirtyFlag = true;
            feedState = FeedState.UpdateSelect;
            onBackKeyDown(() =>
                {
                    onAgenaiButtonDown();
                }
            );
            onBackKeyButton(() =>
                {
                    onAgenaiButtonButton();
                }
            );
            onBackKeyUp(() =>
                {
                    onAgenaiButtonUp();
                }
            );
            break;

        // UpdateSelect repeats the texture reset every frame, so held-button offsets (246 and 406)
        // last only while held. It then handles back-key and mouse input for the yes/no group.
        case FeedState.UpdateSelect:
            agechauButton.TextureSourceTop = 166;
            agechauButton.DirtyFlag = true;
            agenaiButton.TextureSourceTop = 326;
            agenaiButton.DirtyFlag = true;
            onBackKeyUp(() =>
                {
                    print("141114_feedstate = " + feedState + " onBackKeyUp");
                    onAgenaiButtonUp();
                }
            );
            onBackKeyButton(() =>
                {
                    print("141114_feedstate = " + feedState + " onBackKeyButton");
                    onAgenaiButtonButton();
                }
            );
            onBackKeyDown(() =>
                {
                    print("141114_feedstate = " + feedState + " onBackKeyDown");
                    onAgenaiButtonDown();
                }
            );
            MouseProcess("YesNoSelect");
            break;

        case FeedState.Eat:
            break;

        case FeedState.AnimShimau:
            break;
        }
    }
    /// <summary>
    /// Runs only when IsHakenEnd is true. It then sets Kikan, plays its sound, fades the map BGM
    /// and shows an OK dialog. State None keeps hakenEndCheck from reopening the dialog on later
    /// frames.
    /// </summary>
    private void kikan()
    {
        bool isKikan = false;

        isKikan = userData.IsHakenEnd;
        if (!isKikan)
        {
            return;
        }

        state = LocalState.Dialog;

        userData.HakenState = UserData.EnumHakenState.Kikan;
        SystemScene.aamc.PlayKikan();
        SystemScene.aamc.FadeOutBgmMap();

        MesWin07Component.AddText(systemScene.DialogMsgDataListProp.getData("gamen01_000").Msg);
        // backupState holds Dialog here. The callback restores it, and SetSeikaListMode replaces
        // it with SeikaListInit straight away.
        var backupState = state;
        state = LocalState.None;

        MesWin07Component.OpenOkDialog(this, () =>
            {
                state = backupState;

                SetSeikaListMode();

                systemScene.destroySafetyDialog();

                // After the dialog, Kikan applies its effect using the Shokuzai data list,
                // AddObikiyoseNameko runs, and the result is saved before the screen's BGM plays.
                userData.Kikan(systemScene.ShokuzaiDataListProp);
                userData.AddObikiyoseNameko(systemScene.NamekoDataListProp);

                Debug.Log("SaveInstanceData :: IkuseiScene_Kikan");
                GameDataInstance.TryLoad().SaveInstanceData();

                SystemScene.aamc.PlayBgmIkusei();
            });
    }

    private void hakenEndCheck()
    {
        kikan();
    }

    /// <summary>
    /// localize hides these parts before their material loads and shows them again from the load
    /// callback. The bg null check returns early if called before onAwake has found them.
    /// </summary>
    private void setVisible(bool b)
    {
        if (bg == null)
        {
            return;
        }
        namekoNumBg.visible = b;
        bg.visible                 = b;
        reizoukoButton.visible     = b;
        namekoListButton.visible   = b;
        questListButton.visible    = b;
        shokuzaiListButton.visible = b;

        namekoNumBg.DirtyFlag = true;
        bg.DirtyFlag = true;
        reizoukoButton.DirtyFlag     = true;
        namekoListButton.DirtyFlag   = true;
        questListButton.DirtyFlag    = true;
        shokuzaiListButton.DirtyFlag = true;
    }

    /// <summary>
    /// Drops the list reference, destroys the instantiated list object when present and unloads the
    /// prefab asset.
    /// </summary>
    public void DestroySeikaList()
    {
        seikaList = null;
        if (goSeikaList != null)
        {
            LocalMono.destroySafety(goSeikaList);
        }
        seikaListLoader.UnLoadAsset();
        if (null != seikaList)
        {
            seikaList.DestroySafety();
        }
    }

    /// <summary>
    /// Both loaders must be done (SeikaListInit checks this). The list gets the gamen_01_03
    /// material and is allowed to start.
    /// </summary>
    private void initSeikaList()
    {
        goSeikaList = (GameObject.Instantiate(seikaListLoader.Resource) as GameObject);
        goSeikaList.transform.parent = SystemScene.InstantiateObjects.transform;
        seikaList = goSeikaList.GetComponent<ShukakuList>();
        seikaList.SetMaterial(gamen0103MatLoader.Resource);
        seikaList.IsCanStart = true;
    }

    /// <summary>
    /// State is set before loading starts, so SeikaListInit begins polling on the next frame.
    /// </summary>
    public void SetSeikaListMode()
    {
        state = LocalState.SeikaListInit;
        seikaListLoader.StartLoading(this, "common/Prefabs/ShukakuList");
    }

    private void setVisibleYesNoButton(bool b)
    {
        agechauButton.visible = b;
        agenaiButton.visible  = b;

        agechauButton.DirtyFlag = true;
        agenaiButton.DirtyFlag  = true;
    }

    /// <summary>
    /// All three food sprites are built at local position (22, -170) and given the loaded food
    /// texture on part 1. Take-out plays at once, while eat and put-away are paused and disabled
    /// until the yes or no button enables one of them.
    /// </summary>
    private void setupFoodToridashiAnime()
    {
        foodToridasu = GameObject.Instantiate(foodToridasuLoader.Resource).GetComponent<SsSprite>();
        foodToridasu.transform.parent = SystemScene.InstantiateObjects.transform;
        var vec = foodToridasu.transform.localPosition;
        vec.x = 22.0f;
        vec.y = -170.0f;
        foodToridasu.transform.localPosition = vec;
        foodToridasu.GetPart(1).GetMaterial().SetTexture("_MainTex", texResource);
        // When take-out finishes, it is paused on its last frame, the yes/no buttons appear and
        // feedState becomes Select. The work runs through addLateUpdateAction instead of directly
        // inside the animation callback.
        foodToridasu.AnimationFinished = (SsSprite sprite) =>
        {
            addLateUpdateAction(() =>
            {
                foodToridasu.Pause();
                feedState = FeedState.Select;
                setVisibleYesNoButton(true);
            });
        };
        LocalExt.SpriteStudioHelper.PlayOnce(foodToridasu);

        //taberu
        foodTaberu = GameObject.Instantiate(foodTaberuLoader.Resource).GetComponent<SsSprite>();
        foodTaberu.transform.parent = SystemScene.InstantiateObjects.transform;
        vec = foodTaberu.transform.localPosition;
        vec.x = 22.0f;
        vec.y = -170.0f;
        foodTaberu.transform.localPosition = vec;
        foodTaberu.GetPart(1).GetMaterial().SetTexture("_MainTex", texResource);
        foodTaberu.AnimationFinished = (SsSprite sprite) =>
        {
            addLateUpdateAction(() =>
            {
                // Levels are recorded before Feed so they can be compared with the levels after
                // it.
                var levelList = new List<int>();
                for (int i = 0; i < userData.NamekoNum; ++i)
                {
                    levelList.Add(userData.GetNameko(i).Level);
                }
                if (currentFoodData != null)
                {
                    userData.Feed(currentFoodData);
                }

                bool isLevelUp = false;
                int cnt = 0;
                for (int i = 0; i < userData.NamekoNum; ++i)
                {
                    if (userData.GetNameko(i).TeamNo == TeamManager.EnumTeamNo.First)
                    {
                        // A first-team member already at level 5 before feeding gets no effect but
                        // still uses its sprite slot.
                        if (levelList[i] == 5)
                        {
                            cnt++;
                            continue;
                        }
                        if (levelList[i] != userData.GetNameko(i).Level)
                        {
                            // cnt picks the sprite slot in namekoWhole, which holds the first-team
                            // characters in order, so it moves forward for each of them.
                            namekoWhole.NamekoSpriteSetListProp[cnt].StartLoadingLevelUpEffect();
                        }
                        cnt++;
                    }
                }

                // The eat handler removes all three sprites and ends the feed. It leaves state
                // unchanged, and the effect handler started by the yes button returns to
                // CheckPhaseClearDialog.
                LocalMono.destroySafety(foodTaberu.gameObject);
                foodTaberu = null;
                LocalMono.destroySafety(foodShimau.gameObject);
                foodShimau = null;
                LocalMono.destroySafety(foodToridasu.gameObject);
                foodToridasu = null;
                feedState = FeedState.None;
            });
        };
        foodTaberu.Pause();
        LocalExt.SpriteStudioHelper.SetDisable(foodTaberu);

        //shimau
        foodShimau = GameObject.Instantiate(foodShimauLoader.Resource).GetComponent<SsSprite>();
        foodShimau.transform.parent = SystemScene.InstantiateObjects.transform;
        vec = foodShimau.transform.localPosition;
        vec.x = 22.0f;
        vec.y = -170.0f;
        foodShimau.transform.localPosition = vec;
        foodShimau.GetPart(1).GetMaterial().SetTexture("_MainTex", texResource);
        foodShimau.AnimationFinished = (SsSprite sprite) =>
        {
            addLateUpdateAction(() =>
            {
                LocalMono.destroySafety(foodTaberu.gameObject);
                foodTaberu = null;
                LocalMono.destroySafety(foodShimau.gameObject);
                foodShimau = null;
                LocalMono.destroySafety(foodToridasu.gameObject);
                foodToridasu = null;
                feedState = FeedState.None;
                state = LocalState.CheckPhaseClearDialog;
            });
        };
        foodShimau.Pause();
        LocalExt.SpriteStudioHelper.SetDisable(foodShimau);
    }

    /// <summary>
    /// Hides the base SetActive. On activation, namekoWhole is re-applied once if the member-change
    /// flag is set, and the flag is then cleared.
    /// </summary>
    public new void SetActive(bool b)
    {
        base.gameObject.SetActive(b);
        if (b && systemScene.MemberHenkouFlg)
        {
            systemScene.MemberHenkouFlg = false;
            namekoWhole.Apply();
        }
    }

    /// <summary>
    /// Picks the Japanese or English materials from LanguageChecker. The main polygons stay hidden
    /// until gamen_02_01 loads and is applied to all of them. namekoNumBg uses the shared
    /// GamenAllMat instead.
    /// </summary>
    private void localize()
    {
        gamen0201MatLoader = new ResourceLoader<Material>();
        gamen0103MatLoader = new ResourceLoader<Material>();
        var path = string.Empty;
        var path2 = string.Empty;
        if (LanguageChecker.IsJapanese)
        {
            path = "ja/Images/gamen/Materials/gamen_02_01_ja";
            path2 = "ja/Images/gamen/Materials/gamen_01_03_ja";
        }
        else
        {
            path = "en/Images/gamen/Materials/gamen_02_01_en";
            path2 = "en/Images/gamen/Materials/gamen_01_03_en";
        }
        setVisible(false);
        gamen0201MatLoader.StartLoading(this, path, (arg) =>
        {
            var mat = gamen0201MatLoader.Resource;
            bg.SetMaterial(mat);
            tatehuda.SetMaterial(mat);
            reizoukoButton.SetMaterial(mat);
            namekoListButton.SetMaterial(mat);
            questListButton.SetMaterial(mat);
            agechauButton.SetMaterial(mat);
            agenaiButton.SetMaterial(mat);
            shokuzaiListButton.SetMaterial(mat);
            namekoNumBg.SetMaterial(systemScene.GamenAllMat);
            setVisible(true);
        });
        gamen0103MatLoader.StartLoading(this, path2, (arg) =>
            {
            });
    }

    /// <summary>
    /// Returns true and opens a dialog when the count limit is exceeded. The callback always
    /// returns to PlayingUserInput, whatever state was active before.
    /// </summary>
    private bool checkMoguOverDialog()
    {
        if (checkIsMoguOver())
        {
            state = LocalState.Dialog;
            SystemScene.sys.OpenDialog(systemScene.DialogMsgDataListProp.getData("gamen02_001").Msg, false, () =>
                    {
                        state = LocalState.PlayingUserInput;
                    });
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only a count strictly above namekoNumMax counts as over. Equal is allowed.
    /// </summary>
    private bool checkIsMoguOver()
    {
            return userData.NamekoNum > userData.namekoNumMax;
    }

    /// <summary>
    /// Both Haken and Kikan show the tatehuda instead of namekoWhole.
    /// </summary>
    private void tatehudaCheck()
    {
        if (userData.HakenState == UserData.EnumHakenState.Haken ||
            userData.HakenState == UserData.EnumHakenState.Kikan)
        {
            SetIsTatehuda(true);
        }
        else
        {
            SetIsTatehuda(false);
        }
    }

    /// <summary>
    /// The Sonota mark is always hidden.
    /// </summary>
    private void checkSonotaKoushinMark()
    {
        koushinMarkSonota.visible = false;
        koushinMarkSonota.DirtyFlag = true;
    }

    /// <summary>
    /// The Zukan mark shows if either zukan reports an update. It is rechecked after every list or
    /// menu closes.
    /// </summary>
    private void checkZukanKoushinMark()
    {
        if (userData.GetIsNamekoZukanKoushin() || userData.GetIsZukanRyouriKoushin())
        {
            koushinMarkZukan.visible = true;
        }
        else
        {
            koushinMarkZukan.visible = false;
        }
        koushinMarkZukan.DirtyFlag = true;
    }

    private void destroy()
    {
    }

    /// <summary>
    /// Marks every id in the given list as true in ocd's flag map.
    /// </summary>
    private void checkOshiraseAll(OshiraseDataList oshirase)
    {
        for (int i = 0; i < oshirase.Data.Count; ++i)
        {
            var osd = oshirase.Data[i];
            var str = osd.Id;
            ocd.OshiraseCheckFlg[str] = true;
            Debug.Log("Set " + str + " To Kidoku:::::::::::::: ");
        }
    }

    /// <summary>
    /// Counts one give toward every phase in Doing state whose ClearConditions has the form
    /// "type:foodId[:max]", where the type maps to Ageru and foodId equals the chosen food's id.
    /// Quests or phases missing from the data list are skipped. currentFoodData must be set.
    /// </summary>
    private void ageruQuestCountCheck()
    {
        var qpl = systemScene.QuestDataParentListProp;
        for (int i = 0; i < UserData.QuestNumMax; ++i)
        {
            for (int j = 0; j < UserData.QuestPhaseNumMax; ++j)
            {
                if (userData.QuestSaveDataProp[i].Phase[j].State == CQuestPhase.OpenState.Doing)
                {
                    var ql = qpl.GetData(i);
                    if (ql == null)
                        continue;
                    var qd = ql.getData(j);
                    if (qd == null)
                        continue;
                    var cSplits = qd.ClearConditions.Split(':');
                    var type = AppHelper.GetEventClearConditionType(cSplits[0]);
                    if (type == AppHelper.EventClearConditionType.Ageru)
                    {
                        var foodId = cSplits[1];
                        if (foodId.CompareTo(currentFoodData.Id) == 0)
                        {
                            // A negative Value starts counting at 1. Otherwise it rises by one and
                            // is capped by the optional third field. With a max of 3: Value -1
                            // becomes 1, 2 becomes 3, and 3 stays 3.
                            var val = userData.QuestSaveDataProp[i].Phase[j].Value;
                            if (val < 0)
                            {
                                val = 1;
                            }
                            else
                            {
                                val += 1;
                            }
                            if (cSplits.Length >= 3)
                            {
                                int max = int.Parse(cSplits[2]);
                                if (val > max)
                                {
                                    val = max;
                                }
                            }
                            userData.QuestSaveDataProp[i].Phase[j].Value = val;
                        }
                    }
                }
            }
        }
    }
}
