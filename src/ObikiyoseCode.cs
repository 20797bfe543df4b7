/*
 * Runs the lure sequence for one food item. onStart takes the lured nameko ids from
 * UserData.Obikiyose for CurrentFoodData, marks unseen ones as New and advances quest phases whose
 * clear condition is a lure of one of those ids. It then saves and starts a slide-in. A texture
 * load plays the food animation; its finish starts staggered appear animations for up to five
 * nameko. Each finished appearance passes through CheckNewNameko, which opens a detail screen the
 * first time a nameko is shown. After the last one the collect button responds, and releasing it
 * lists the names in a dialog before leaving by a scene change or a slide-out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LocalExt;
using Local;

public class ObikiyoseCode : LocalMono
{
    /// <summary>
    /// LoadingFoodAnime and LoadingNamekoAnime do nothing in onUpdate; progress between states
    /// comes from load and animation callbacks.
    /// </summary>
    public enum LocalState
    {
        None,
        LoadingFoodAnime,
        LoadingNamekoAnime,
        PlayingUserInput,
        CheckNewNameko,
    }
    /// <summary>
    /// Number of appear parts, NamekoAppear01 to NamekoAppear05, and so the most nameko that are
    /// animated.
    /// </summary>
    private const int obikiyoseMax = 5;
    private LocalState state = LocalState.None;
    /// <summary>
    /// Counts appearances handled in CheckNewNameko; when it equals namekoIdList.Count - 1 at
    /// handling time, the button takes input.
    /// </summary>
    private int currentCheckNamekoNo = 0;
    private SsSprite[] namekoAppearAnim = new SsSprite[obikiyoseMax];//御開き演出
    ResourceLoader<GameObject> foodToridasuLoader = new ResourceLoader<GameObject>();
    ResourceLoader<Texture> texLoader = new ResourceLoader<Texture>();
    SsSprite foodToridasu;
    SimplePolygon bg;
    SimplePolygon kaishuuButton;
    bool isKaishuuStart = false;
    bool isKaishuuTouch = false;
    List<string> namekoIdList = new List<string>();
    SystemScene systemScene;
    bool isObikiyoseOver = false;
    /// <summary>
    /// Start delays in seconds; each appearance takes one entry not yet flagged in
    /// zureSecondUsingFlg, so no two of the five share a delay.
    /// </summary>
    float[] zureSecond = new float[] { 0, 0.3f, 0.5f, 0.7f, 0.8f };
    bool[] zureSecondUsingFlg = new bool[5];
    /// <summary>
    /// Index into namekoIdList of the appearance that just finished, read by CheckNewNameko.
    /// </summary>
    int arriveNamekoNo=-1;

    public ReizoukoList ReizoukoListProp { get; set; }
    /// <summary>
    /// Starts as an empty delegate, so Invoke in startSlideOutAnim works even if nothing was
    /// assigned.
    /// </summary>
    public Action OnExit = delegate { };

    public FoodData CurrentFoodData { get; set; }

    static Action pf;

    protected override void onAwake()
    {
        base.onAwake();
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        bg = this.GetComponentFromChildren<SimplePolygon>("ObikiyoseBg");
        kaishuuButton = this.GetComponentFromChildren<SimplePolygon>("Kaishuu");
        foodToridasu = this.GetComponentFromChildren<SsSprite>("FoodToridasu");

        kaishuuButton.visible = false;
        kaishuuButton.DirtyFlag = true;

        // なめこ登場アニメパーツ設定
        for (int i = 0; i < obikiyoseMax; i++)
        {
            int num = i + 1;
            namekoAppearAnim[i] = new SsSprite();
            // The format gives NamekoAppear01 to NamekoAppear05 for num 1 to 5.
            string partName = string.Format("NamekoAppear{0:00}", num);
            namekoAppearAnim[i] = this.GetComponentFromChildren<SsSprite>(partName);
            namekoAppearAnim[i].Pause();
            namekoAppearAnim[i].gameObject.SetActive(false);
        }

        kaishuuButton.AddOnMouseDownCallback("ObikiyoseAll",
            (arg1, arg2) =>
            {
                // Each callback ignores any key other than "ObikiyoseAll", the key MouseProcess is
                // called with in PlayingUserInput.
                if (arg1.Equals("ObikiyoseAll") == false) return true;

                onKaishuuButtonDown();
                return true;
            });
        kaishuuButton.AddOnMouseButtonCallback("ObikiyoseAll",
            (arg1, arg2) =>
            {
                if (arg1.Equals("ObikiyoseAll") == false) return true;

                onKaishuuButtonButton();
                return true;
            });
        kaishuuButton.AddOnMouseUpCallback("ObikiyoseAll",
            (arg1, arg2) =>
            {
                if (arg1.Equals("ObikiyoseAll") == false) return true;

                onKaishuuButtonUp();
                return true;
            });
    }

    /// <summary>
    /// CurrentFoodData and ReizoukoListProp must be set before this runs; both are read here or in
    /// the slide callbacks.
    /// </summary>
    protected override void onStart()
    {
        base.onStart();

        namekoIdList = AppHelper.GetUserData().Obikiyose(systemScene.FoodDataListProp, this.CurrentFoodData.Id);

        NamekoDataList namekoDataList = systemScene.NamekoDataListProp;

        for (int i = 0; i < namekoIdList.Count; i++)
        {
            NamekoData nd = namekoDataList.getData(namekoIdList[i]);
            // Only nameko not yet open become New; opened ones keep their state.
            if (AppHelper.GetUserData().NamekoZukanList[nd.LocalNo].IsOpen() == false)
            {
                AppHelper.GetUserData().NamekoZukanList[nd.LocalNo].State = NamekoZukanData.OpenState.New;
            }
        }

        // QuestDataの更新
        UserData userData = AppHelper.GetUserData();
        QuestDataParentList questDataParentList = systemScene.QuestDataParentListProp;
        // Goes through every quest and phase slot: 512 quests by 20 phases. Only phases in
        // progress whose clear condition is a lure of a matching id are updated.
        for (int questNo = 0; questNo < UserData.QuestNumMax; questNo++)
        {
            for (int phaseNo = 0; phaseNo < UserData.QuestPhaseNumMax; phaseNo++)
            {
                if (userData.QuestSaveDataProp[questNo].Phase[phaseNo].State != CQuestPhase.OpenState.Doing)
                {
                    continue;
                }

                QuestDataList ql = questDataParentList.GetData(questNo);

                if (ql == null)
                {
                    continue;
                }

                QuestData questData = ql.getData(phaseNo);
                if (questData == null)
                {
                    continue;
                }
                // ClearConditions is colon separated: a type, a nameko id and an optional cap. For
                // example, a stored value of -1 becomes 1, and a value of 3 with a cap of 3
                // becomes 4 and is clamped back to 3.
                string[] clearCondition = questData.ClearConditions.Split(':');
                AppHelper.EventClearConditionType clearConditionType = AppHelper.GetEventClearConditionType(clearCondition[0]);

                // イベントクリア条件が「御引寄せ」ならば更新
                if (clearConditionType == AppHelper.EventClearConditionType.Obikiyose)
                {
                    string clearConditionKeyNamekoID = clearCondition[1];
                    for (int namekoIdCount = 0; namekoIdCount < namekoIdList.Count; namekoIdCount++)
                    {
                        // Compared once per entry in namekoIdList, so an id lured twice adds
                        // twice.
                        if (namekoIdList[namekoIdCount].CompareTo(clearConditionKeyNamekoID) == 0)
                        {
                            int value = userData.QuestSaveDataProp[questNo].Phase[phaseNo].Value;
                            // A negative stored value is treated as not yet counted, so the first
                            // match sets it to 1.
                            if (value < 0)
                            {
                                value = 1;
                            }
                            else
                            {
                                value = value + 1;
                            }

                            if (clearCondition.Length >= 3)
                            {
                                int clearConditionMax = int.Parse(clearCondition[2]);
                                if (value > clearConditionMax)
                                {
                                    value = clearConditionMax;
                                }
                            }

                            userData.QuestSaveDataProp[questNo].Phase[phaseNo].Value = value;
                        }
                    }
                }
            }
        }
        // The slide-in sets state to None, so LoadingFoodAnime is set after it.
        startSlideInAnim();

        state = LocalState.LoadingFoodAnime;

        string url = "common/Food/large/large_" + this.CurrentFoodData.Id;

        // 食材アニメの読み込みを開始
        texLoader.StartLoading(this, url, 
        (Texture arg) =>
        {
            foodToridasu.GetPart(1).GetMaterial().SetTexture("_MainTex", arg);
            foodToridasu.PlayOnce();

            // The finish handler defers its work to late update; the appear animations start from
            // there.
            foodToridasu.AnimationFinished = (sprite) =>
            {
                addLateUpdateAction(() =>
                    {
                        foodToridasu.Pause();
                        setNamekoAppearAnim(namekoIdList);
                        state = LocalState.LoadingNamekoAnime;
                    });
            };
        });

        // ゲーム情報の保存
        isObikiyoseOver = AppHelper.GetUserData().IsObikiyoseOver();
        if (isObikiyoseOver == false && AppHelper.GetUserData().HakenState != UserData.EnumHakenState.Haken)
        {
            AppHelper.GetUserData().AddObikiyoseNameko(systemScene.NamekoDataListProp);
        }
        // Saves after all the user data changes above.
        GameDataInstance.TryLoad().SaveInstanceData();

        ResourceLoader<Material> gamenMatLoader = new ResourceLoader<Material>();

        string bgMatPath=string.Empty;
        if (LanguageChecker.IsJapanese)
        {
            bgMatPath = "ja/Images/gamen/Materials/gamen_02_05_ja";
        }
        else
        {
            bgMatPath = "en/Images/gamen/Materials/gamen_02_05_en";
        }

        gamenMatLoader.StartLoading(
            this, 
            bgMatPath,
            (Material arg) =>
            {
            // The material is taken from the loader's Resource; bg and the button share it.
            Material mat = gamenMatLoader.Resource;
            bg.SetMaterial(mat);
            kaishuuButton.SetMaterial(mat);
            });
    }

    protected override void onUpdate()
    {
        base.onUpdate();

        switch (state)
        {
            case LocalState.None:
                break;
            case LocalState.LoadingFoodAnime:
                break;
            case LocalState.LoadingNamekoAnime:
                break;
            case LocalState.CheckNewNameko:
                // CheckNewNameko sets state to None before the detail load starts, so later frames
                // do not open it again.
                NamekoData nd = systemScene.NamekoDataListProp.getData(namekoIdList[this.arriveNamekoNo]);
                if(AppHelper.GetUserData().NamekoZukanList[nd.No].isDispedShousai ==false)
                {
                    state = LocalState.None;
                    ResourceLoader<UnityEngine.Object> loader = new ResourceLoader<UnityEngine.Object>();
                    loader.StartLoading(SystemScene.ForCoroutineObj, "common/Prefabs/NamekoZukanDetail",
                    (UnityEngine.Object arg) =>
                    {
                        GameObject gameObject = GameObject.Instantiate(loader.Resource) as GameObject;
                        gameObject.transform.parent = SystemScene.InstantiateObjects.transform;
                        NamekoZukanDetail root = gameObject.GetComponent<NamekoZukanDetail>();
                        root.CurrentNamekoData = nd;
                        root.OnExit = () =>
                        {
                            root.DestroyThisOnLastUpdate();

                            AppHelper.GetUserData().NamekoZukanList[nd.No].isDispedShousai=true;

                            // After the detail closes, isDispedShousai is set and the counter
                            // advances. With 3 ids, counts 0 and 1 return to None, and at 2 the
                            // button becomes usable.
                            if(this.currentCheckNamekoNo == namekoIdList.Count - 1)
                            {
                                state = LocalState.PlayingUserInput;
                                setKaishuuButtonVisible(true);
                            }else
                            {
                                state = LocalState.None;
                            }
                            this.currentCheckNamekoNo++;

                        };
                    }           
                    );
                }else
                {
                    if(this.currentCheckNamekoNo == namekoIdList.Count - 1)
                    {
                        state = LocalState.PlayingUserInput;
                        setKaishuuButtonVisible(true);
                    }else
                    {
                        state = LocalState.None;
                    }
                    this.currentCheckNamekoNo++;
                }
                break;
            case LocalState.PlayingUserInput:
                // The touch flag and texture are reset every frame; MouseProcess and the back-key
                // handlers set them again while pressed. A frame with no touch clears
                // isKaishuuStart, so a later release is ignored.
                isKaishuuTouch = false;
                kaishuuButton.TextureSourceTop = 864;
                MouseProcess("ObikiyoseAll");
                onBackKeyDown(() => onKaishuuButtonDown());
                onBackKeyButton(() => onKaishuuButtonButton());
                onBackKeyUp(() => onKaishuuButtonUp());
                kaishuuButton.DirtyFlag = true;

                if (isKaishuuTouch == false)
                {
                    isKaishuuStart = false;
                }
                break;
        }
    }

    private void setKaishuuButtonVisible(bool b)
    {
        kaishuuButton.visible = true;
        kaishuuButton.DirtyFlag = true;
    }

    /// <summary>
    /// Begins a press and plays the click sound; held and release only act after this.
    /// </summary>
    private void onKaishuuButtonDown()
    {
        isKaishuuStart = true;
        isKaishuuTouch = true;

        SystemScene.aamc.PlayButtonClick();
    }

    /// <summary>
    /// Swaps to the pressed texture while a started press is held.
    /// </summary>
    private void onKaishuuButtonButton()
    {
        if (isKaishuuStart == false)
        {
            return;
        }

        kaishuuButton.TextureSourceTop = 944;
        isKaishuuTouch = true;
    }

    /// <summary>
    /// Joins the names with newlines, for example "A" + NewLine + "B" for two nameko. If the
    /// current outing count plus the new ones exceeds NamekoOdekakeMaxDef, a second dialog follows.
    /// Closing the last dialog changes to IkuseiSceneRoot when isObikiyoseOver is set, otherwise it
    /// slides out.
    /// </summary>
    private void onKaishuuButtonUp()
    {
        if (isKaishuuStart == false)
        {
            return;
        }

        string namekoNames = string.Empty;

        NamekoDataList namekoDataList = systemScene.NamekoDataListProp;
        for (int i = 0; i < namekoIdList.Count; i++)
        {
            if (i > 0)
            {
                namekoNames += Environment.NewLine;
            }
            string name = namekoDataList.getData(namekoIdList[i]).Name;
            namekoNames += name;
        }

        if (AppHelper.GetUserData().GetOdekakeNamekoNum() + namekoIdList.Count > UserData.NamekoOdekakeMaxDef)
        {
            // 送る人数が50をこえると
            string msg = systemScene.DialogMsgDataListProp.getData("gamen02_005").Msg;
            msg = msg.Replace("{name}", namekoNames);
            MesWin07Component.AddText(msg);
            MesWin07Component.OpenOkDialog(this, () =>
            {
                string msg2 = systemScene.DialogMsgDataListProp.getData("gamen01_014").Msg;
                MesWin07Component.AddText(msg2);
                MesWin07Component.OpenOkDialog(this, () =>
                {
                    if (isObikiyoseOver)
                    {
                        SystemScene.sys.changeScene("common/Prefabs/Scenes/IkuseiSceneRoot");
                        SystemScene.fpp.SetFadingInParamsFromBlack();
                    }
                    else
                    {
                        startSlideOutAnim();
                    }
                });
            });
        }
        else
        {
            // 送る人数が50をこえない
            string msg = systemScene.DialogMsgDataListProp.getData("gamen02_005").Msg;
            msg = msg.Replace("{name}", namekoNames);
            MesWin07Component.AddText(msg);
            MesWin07Component.OpenOkDialog(this, () =>
            {
                if (isObikiyoseOver)
                {
                    SystemScene.sys.changeScene("common/Prefabs/Scenes/IkuseiSceneRoot");
                    SystemScene.fpp.SetFadingInParamsFromBlack();
                }
                else
                {
                    startSlideOutAnim();
                }
            });
        }
    }

    // なめこ出現アニメの設定
    private void setNamekoAppearAnim(List<string> list)
    {
        // ズレ時間の取得
        for (int i = 0; i < zureSecondUsingFlg.Length; i++)
        {
            // Clears all delay flags so each run can draw from all five delays.
            this.zureSecondUsingFlg[i] = false;
        }

        for (int i = 0; i < obikiyoseMax; i++)
        {
            if (list.Count <= i)
            {
                namekoAppearAnim[i].gameObject.SetActive(false);
                continue;
            }

            // Copies the loop index so each callback keeps its own part number.
            int tmpI = i;

            ResourceLoader<Material> loader
                = new ResourceLoader<Material>();

            string url = "common/SpriteStudio/Chara/Anime/Materials/gen_" + list[i];

            loader.StartLoading(SystemScene.ForCoroutineObj, url,
            (Material arg) =>
            {

                // Delays are drawn when each material finishes loading, so the order follows load
                // completion. Example: flags {true, false, true, false, false} give nonusingCount
                // 3, and r = 1 picks the second free slot, index 3, for 0.7 seconds.
                int nonusingCount = 0;
                for (int n = 0; n < 5; n++)
                {
                    if (this.zureSecondUsingFlg[n] == false)
                    {
                        nonusingCount++;
                    }

                }
                int r = RandomUtil.GetMTRandomInt(nonusingCount);

                int usingCountchecker = 0;
                int usingNum=0;

                for (int m = 0; m < 5; m++)
                {
                    if (this.zureSecondUsingFlg[m] == false)
                    {
                        if (usingCountchecker == r)
                        {
                            this.zureSecondUsingFlg[m] = true;
                            usingNum=m;
                        }
                        usingCountchecker++;
                    }
                }

                float ts = zureSecond[usingNum];

                MonoBehaviourHelper.Wait(this, ts, new LocalWaiter.afterWait(
                    () =>
                    {
                        // 出現アニメ
                        namekoAppearAnim[tmpI].gameObject.SetActive(true);

                        namekoAppearAnim[tmpI].GetPart(1).ChangeMaterial(arg);
                        namekoAppearAnim[tmpI].GetPart(2).ChangeMaterial(arg);
                        namekoAppearAnim[tmpI].PlayOnce();
                    }));


                // 出現アニメ終了
                namekoAppearAnim[tmpI].AnimationFinished = (sprite) =>
                {
                    // Records which appearance finished and hands it to CheckNewNameko on the next
                    // update.
                    addLateUpdateAction(() =>
                        {
                            namekoAppearAnim[tmpI].Pause();
                            this.arriveNamekoNo=tmpI;
                            state = LocalState.CheckNewNameko;
                        });
                };
            });
        }
    }

    private void setVisible(bool b)
    {
        bg.visible = b;
        bg.DirtyFlag = true;
    }

    /// <summary>
    /// Places this object at local x 320, then starts an X move built from -320 over
    /// AnimationNumber.FadingFrame frames. The fridge list is deactivated when the move ends.
    /// </summary>
    private void startSlideInAnim()
    {
        state = LocalState.None;
        setVisible(true);
        int slideFrame = AnimationNumber.FadingFrame;
        Vector3 pos = this.GetComponent<ObikiyoseCode>().transform.localPosition;
        pos.x = 320f;
        this.GetComponent<ObikiyoseCode>().transform.localPosition = pos;
        GameObjectHelper.startMoveAnimationX(this.gameObject, this,
        320f,
            AnimationNumber.CreateMovingCountX(this.gameObject, -320f , slideFrame),
                () =>
                {
                    this.ReizoukoListProp.gameObject.SetActiveRecursively(false);
                });
    }

    /// <summary>
    /// Resets x to 0, then reactivates and restarts the fridge list before the move. When the move
    /// ends it unloads unused assets, destroys this object and invokes OnExit.
    /// </summary>
    private void startSlideOutAnim()
    {
        state = LocalState.None;
        int slideFrame = AnimationNumber.FadingFrame;
        Vector3 pos = this.GetComponent<ObikiyoseCode>().transform.localPosition;
        pos.x = 0;
        this.GetComponent<ObikiyoseCode>().transform.localPosition = pos;
        this.ReizoukoListProp.gameObject.SetActiveRecursively(true);
        this.ReizoukoListProp.Restart();
        GameObjectHelper.startMoveAnimationX(
            this.gameObject,
            this, 
            320f , 
                AnimationNumber.CreateMovingCountX(this.gameObject, 
                    320f ,
                slideFrame),
            () =>
            {
                Resources.UnloadUnusedAssets();
                destroySafetyThis();
                OnExit.Invoke();
            });
    }

    private void destroySafetyThis()
    {
        LocalMono.destroySafety(gameObject);
    }


}
