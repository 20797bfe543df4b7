/*
 * Runs the picture-book menu. Its parts stay hidden until a language-specific Material is loaded
 * and applied, then a small state machine handles mouse input and the back key only while Playing.
 * Each list button saves the state, sets it to None and loads a prefab; that prefab's OnExit
 * restores the saved state and refreshes the update marks. The OP and ED buttons open message
 * dialogs and return to Playing when those dialogs close. Static fields keep the root and the
 * list, detail and graph objects, and ResetMenuState destroys those objects and resumes Playing.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LocalExt;

public class ZukanMenuRootComponent : LocalMono
{
  private SystemScene systemScene;

  private MesWin07Component mesWin07 = new MesWin07Component();

  // MENU
  private SimplePolygon3 namekoKoushinMark;
  private SimplePolygon3 ryouriKoushinMark;

  public Action OnExit = delegate {};

  public static GameObject ZukanMenuRoot;
  public static ZukanMenuRootComponent ZukanMenuRootComp;

  public static GameObject MogumonListRoot;
  public static GameObject MogumonDetailRoot;
  public static GameObject MogumonGraphRoot;


  private enum GameState
  {
    None,
    Loaded,
    Playing,
    Done
  }

  /// <summary>
  /// onUpdate acts only on Loaded and Playing, so None and Done both block menu input.
  /// </summary>
  private GameState state;
  private ZukanSwitchButtonComponent modoruButton;


  private float fadeInFrames = 5;

  public void ResetMenuState()
  {
    destroySafety(MogumonListRoot);
    destroySafety(MogumonDetailRoot);
    destroySafety(MogumonGraphRoot);
    MogumonListRoot = null;
    MogumonDetailRoot = null;
    MogumonGraphRoot = null;
    state = GameState.Playing;
  }

  protected override void onAwake()
  {
    base.onAwake();

    // The statics are reassigned on every Awake, so the latest instance replaces any earlier one.
    ZukanMenuRoot = gameObject;
    ZukanMenuRootComp = this;

    MogumonListRoot = null;
    MogumonDetailRoot = null;
    MogumonGraphRoot = null;
    state = GameState.None;
    systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
    namekoKoushinMark = LocalExt.MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>(this, "ZukanKoushinMark");
    // Each check reads its mark field, so it must follow the lookup of that mark.
    CheckNamekoKoushinMark();
    ryouriKoushinMark = LocalExt.MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>(this, "ZukanRyouriKoushinMark");
    CheckRyouriKoushinMark();

    // modoru
    modoruButton
      = LocalExt.MonoBehavirotExt.GetComponentFromChildren<ZukanSwitchButtonComponent>(this, "ZukanModoruButton");
    // Both saved list scroll positions are reset before OnExit runs, so neither list keeps its old
    // position.
    modoruButton.ButtonSubmitCallback = delegate () {
      AppHelper.GetUserData().ScrollParam.ResetMoguZukan();
      AppHelper.GetUserData().ScrollParam.ResetRyouriZukan();
      OnExit();
      state = GameState.Done;
    };

    // TABEMONO
    {
      LocalExt.MonoBehavirotExt.GetComponentFromChildren<ZukanSwitchButtonComponent>(this, "ZukanTabemonoButton").
        ButtonSubmitCallback = delegate () {

          // Input stays blocked from the press until the food list closes; its OnExit puts back
          // the saved state and calls Restart.
          GameState backupState = state;
          state = GameState.None;

          ResourceLoader<UnityEngine.Object> list = new ResourceLoader<UnityEngine.Object>();

          list.StartLoading(
            SystemScene.ForCoroutineObj,
            "common/Prefabs/FoodZukanList",
          delegate (UnityEngine.Object arg) {

            // The prefab is taken from list.Resource, not from the callback argument.
            GameObject goo = Instantiate(list.Resource) as GameObject;
            goo.transform.parent = SystemScene.InstantiateObjects.transform;
            var root = goo.GetComponent<FoodZukanList>();
            root.OnExit = delegate() {
              root.DestroyThisOnLastUpdate();
              state = backupState;
              Restart();
            };
          },
          false
          );
        };
    }

    // mogumon
    {
      LocalExt.MonoBehavirotExt.GetComponentFromChildren<ZukanSwitchButtonComponent>(this, "ZukanMogumonButton").
        ButtonSubmitCallback = delegate () {

          // Any earlier list is destroyed before a new load starts.
          if (MogumonListRoot != null)
          {
            destroySafety(MogumonListRoot);
            MogumonListRoot = null;
          }

          GameState backupState = state;
          state = GameState.None;

          ResourceLoader<UnityEngine.Object> list = new ResourceLoader<UnityEngine.Object>();

          // This load is hosted by the menu itself, while the food list load uses
          // SystemScene.ForCoroutineObj.
          list.StartLoading(
            this,
            "common/Prefabs/NamekoZukanList",
          delegate (UnityEngine.Object arg) {
            MogumonListRoot = Instantiate(list.Resource) as GameObject;
            MogumonListRoot.transform.parent = SystemScene.InstantiateObjects.transform;
            var root = MogumonListRoot.GetComponent<NamekoZukanList>();
            root.OnExit = delegate() {
              // The static is cleared before the list destroys itself, so ResetMenuState will not
              // try to destroy it again.
              MogumonListRoot = null;
              root.DestroyThisOnLastUpdate();
              state = backupState;
              Restart();
            };
          },
          false
          );
        };
    }


    // 全パーツ読み込み
    UnityObjectStore objects = new UnityObjectStore();
    objects.GatherGameObjects
      (
        this,
        new string[]{
          "ZukanBase",
          "ZukanModoruButton",
          "ZukanMogumonButton",
          "ZukanOmoideButton",
          "ZukanTabemonoButton",
          "ZukanMenuOP",
          "ZukanMenuED"
        }
      );
    // All parts stay inactive until the material is applied, so they are not shown with the wrong
    // material.
    objects.SetActive(false);

    ResourceLoaders resourceLoaders = new ResourceLoaders();

    string resourceName = LanguageChecker.IsJapanese
                          ? "ja/Images/gamen/Materials/gamen_04_05_ja"
                          : "en/Images/gamen/Materials/gamen_04_05_en";
    resourceLoaders.AddLoader<Material>
      (
        this,
        resourceName,
        true,
        delegate (Material mat)
        {
          objects.Apply(delegate(GameObject go)
            {
              LocalExt.GameObjectHelper.ChangeAllMaterials(go, mat);
            });
          objects.SetActive(true);
          // Loaded lets the next onUpdate switch to Playing, so input starts one update after the
          // parts appear.
          state = GameState.Loaded;
        }
      );

    // OP
    LocalExt.MonoBehavirotExt.GetComponentFromChildren<ZukanSwitchButtonComponent>(this, "ZukanMenuOP").
      ButtonSubmitCallback = delegate () {

        // Each kamishibai row under key kami_00000 is queued as an image with its source lines,
        // area and page, then one dialog shows them all.
        state = GameState.None;
        KamishibaiDataList kdl = systemScene.KamishibaiDataListProp;
        List<KamishibaiData> datas = kdl.GetData("kami_00000");

        for (int i = 0; i < datas.Count; ++i)
        {
          KamishibaiData dat = datas[i];
          MesWin07Component.AddImg(
            dat.Val1,
            dat.StartLine,
            dat.LineNum,
            dat.Left,
            dat.Top,
            dat.W,
            dat.H,
            dat.Page,
            -1,
            true
          );
        }


        MesWin07Component.OpenKamishibaiDialog(
          SystemScene.ForCoroutineObj,
          delegate () {
            // Input resumes only when the dialog's close callback runs.
            state = GameState.Playing;

            mesWin07.Clear();
          }
        );
      };

    // ED
    if (AppHelper.GetUserData().IsEndingDone)
    {
      LocalExt.MonoBehavirotExt.GetComponentFromChildren<ZukanSwitchButtonComponent>(this, "ZukanMenuED").
        ButtonSubmitCallback = delegate () {
          state = GameState.None;
          // The prologue entry is added before the OK dialog opens, and the dialog's close
          // callback restores Playing.
          AppHelper.GetUserData().AddPrologue(14);
          state = GameState.None;
          MesWin07Component.OpenOkDialog(this, delegate () {
            state = GameState.Playing;
            mesWin07.Clear();
          }, false, MesWin07Component.DialogType.None, false, true);
        };
    }
    else
    {
      // Until the ending is done the ED button is deactivated and never gets a callback.
      LocalExt.MonoBehavirotExt.GetComponentFromChildren<ZukanSwitchButtonComponent>(this, "ZukanMenuED").
        gameObject.SetActive(false);
    }
  }

  protected override void onUpdate()
  {
    base.onUpdate();

    switch (state)
    {
    case GameState.Loaded:
      state = GameState.Playing;
      break;
    case GameState.Playing:
      // Mouse hooks and the back-key route through modoruButton run only in Playing, so any other
      // state freezes the menu.
      MouseProcess("ZukanMenuRootMouse");
      modoruButton.OnEscapeKeyProc();
      break;
    }
  }


  
  /// <summary>
  /// Restart only refreshes both update marks from user data; it does not change state.
  /// </summary>
  public void Restart()
  {
    CheckNamekoKoushinMark();
    CheckRyouriKoushinMark();
  }
  public void CheckNamekoKoushinMark()
  {
    // 未知のなめこの表示マーク
    if (AppHelper.GetUserData().GetIsNamekoZukanKoushin())
    {
      namekoKoushinMark.Visible = true;
    }
    else
    {
      namekoKoushinMark.Visible = false;
    }
    // DirtyFlag is set in both branches so the polygon redraws whether the mark appears or
    // disappears.
    namekoKoushinMark.DirtyFlag = true;
  }
  public void CheckRyouriKoushinMark()
  {
    // 未知の料理の表示マーク
    if (AppHelper.GetUserData().GetIsZukanRyouriKoushin())
    {
      ryouriKoushinMark.Visible = true;
    }
    else
    {
      ryouriKoushinMark.Visible = false;
    }
    ryouriKoushinMark.DirtyFlag = true;
  }
}
