/*
 * Two modal message dialogs, a map destination marker, a destination detail panel and a go/back
 * button group, all built on child objects looked up by name. Each dialog class opens through a
 * static method that loads its prefab asynchronously, instantiates it, sets the mode, messages and
 * callbacks, and starts a half fade through SystemScene.fpp. The dialog keeps its parts hidden and
 * ignores input until its language material has loaded. A button press fades the parts out,
 * destroys the object, and from the destroy action clears the shared static reference and invokes
 * the caller's callback. The detail panel waits for the map scene's material, then opens at most
 * one of several tutorial dialogs before it moves to its Update state.
 */
using UnityEngine;
using LocalExt;

public class MesWin08Component : LocalMono2{

  public enum MesWin08Mode{
      None,
      OK,
      YesNo,
  };

  public enum MesWin08Result{
      None,
      Yes,
      No,
  };

    /// <summary>
    /// Shared by every instance of this class. While it is non-null, both open methods return at
    /// once, so only one MesWin08 dialog is tracked at a time. Destroy actions set it back to null.
    /// </summary>
    private static GameObject dialog = null;//シーンが変わった場合はnull

    public string[] Messages;

    public MesWin08Mode DialogMode = MesWin08Mode.None;

    SimplePolygon3 window;
    SimplePolygon3 ok;
    SimplePolygon3 yes;
    SimplePolygon3 no;
    TextMesh message;

    /// <summary>
    /// Index into Messages of the page now shown in OK mode; each OK press advances it.
    /// </summary>
    int currentPage;

    /// <summary>
    /// Set by the Yes or No handler before the shared fade routine runs, so the destroy action
    /// reports the button that was pressed.
    /// </summary>
    MesWin08Result result;

  ZukanMogumonSwitchButtonComponent okSwitch;
  ZukanMogumonSwitchButtonComponent noSwitch;

  /// <summary>
  /// Both callbacks default to empty lambdas, so they can be invoked even when the opener never
  /// assigns them.
  /// </summary>
  public System.Action OnOKClicked = ()=>{};
  public System.Action<MesWin08Result> OnYesNoClicked=(MesWin08Result res)=>{};//res結果

  /// <summary>
  /// Returns without calling onOKClicked if a dialog is already tracked. With null or empty
  /// messages, no prefab is loaded and onOKClicked runs at once.
  /// </summary>
  public static void OpenOKDialog(MonoBehaviour mono, System.Action onOKClicked, params string[] messages){

    if(dialog != null){return;}

    if(messages == null || messages.Length == 0){
      onOKClicked();
      return;
    }

    ResourceLoader<GameObject> res = new ResourceLoader<GameObject>();

    // The static reference is assigned only inside this load callback, once the prefab has
    // finished loading.
    res.StartLoading(mono, "common/Prefabs/MesWin08",(GameObject arg)=>{

      dialog = (GameObject)Instantiate(res.Resource);

      MesWin08Component mic = dialog.GetComponent<MesWin08Component>();
      // DialogMode must be set before SetButtonCallback, because that method picks the handlers it
      // installs from the mode.
      mic.DialogMode = MesWin08Mode.OK;
      mic.Messages = messages;
      mic.SetOKDialogMode();
      mic.SetTextPage(0);
      mic.SetButtonCallback();
      // Assigning this after SetButtonCallback still works, because the OK handler reads the
      // OnOKClicked field when it is pressed, not when it is installed.
      mic.OnOKClicked = onOKClicked;
      // This clears the static reference however the object gets destroyed, not only through the
      // OK button's own destroy action.
      mic.AddOnDestroyAction(()=>{
        dialog = null;
      });


      if(SystemScene.fpp != null){
        SystemScene.fpp.PrepareHalfFadeOutState(()=>{
        });
      }

    },false);


  }

  /// <summary>
  /// Shows exactly one page. A null message still becomes a one-element array, and SetText then
  /// shows that null entry.
  /// </summary>
  public static void OpenYesNoDialog(MonoBehaviour mono, System.Action<MesWin08Result> onClicked, string message){

    if(dialog != null){return;}

    ResourceLoader<GameObject> res = new ResourceLoader<GameObject>();

    res.StartLoading(mono,"common/Prefabs/MesWin08",(GameObject arg)=>{
      dialog = (GameObject)Instantiate(res.Resource);
      MesWin08Component mic = dialog.GetComponent<MesWin08Component>();
      mic.DialogMode = MesWin08Mode.YesNo;
      mic.Messages = new string[]{message};
      mic.SetButtonCallback();
      mic.OnYesNoClicked = onClicked;
      // Only the OK button is hidden; Yes and No keep the state they have in the prefab.
      mic.SetYesNoDialogMode();
      mic.SetText();
      mic.AddOnDestroyAction(()=>{
        dialog = null;
      });


      if(SystemScene.fpp != null){
        SystemScene.fpp.PrepareHalfFadeOutState(()=>{
        });
      }

    },false);


  }

  public void SetOKDialogMode(){
    yes.gameObject.active = false;
    no.gameObject.active = false;
  }

  public void SetYesNoDialogMode(){
    ok.gameObject.active = false;
  }

  /// <summary>
  /// A page at or past the end is ignored and currentPage is left as it was. For example, with 3
  /// messages, page 3 returns without any change.
  /// </summary>
  public void SetTextPage(int page){
    if(Messages.Length <= page){
      return;
    }

    message.text = Messages[page];
    currentPage = page;

  }

  /// <summary>
  /// Shows only the first message and leaves currentPage untouched.
  /// </summary>
  public void SetText(){
    if(Messages == null || Messages.Length== 0){
      return;
    }

    message.text = Messages[0];
  }

  public void SetButtonCallback(){
    switch (DialogMode)
    {
      case MesWin08Mode.OK:
        // Each press moves to the next page. With 2 messages: currentPage starts at 0, the first
        // press makes it 1 and shows Messages[1], the second makes it 2, which is at or past the
        // length, so the fade-out starts.
        ok.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback=()=>{

          currentPage ++;
          //最終Messageの場合
          if(currentPage >= Messages.Length){

            if(SystemScene.fpp != null){
              SystemScene.fpp.PrepareFadeInState(()=>{
              });
            }

            // The three parts fade with the same count, but only the window's fade completion is
            // waited on to destroy the object.
            ok.StartAlphaFading(this,AnimationNumber.CreateFadingOutCount());
            message.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
            window.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(),()=>{
                DestroyThisOnLastUpdate();
                // OnOKClicked runs from the destroy action, so the caller's callback fires only
                // after the dialog is gone.
                AddOnDestroyAction(()=>{
                  dialog = null;
                  OnOKClicked();
                });
              });
          }
          else{
            message.text = Messages[currentPage];
          }

        };
      break;
      case MesWin08Mode.YesNo:

        // Shared by both buttons. The caller learns the choice through the result field, which
        // each handler sets before calling this.
        System.Action proc = ()=>{

            if(SystemScene.fpp != null){
              SystemScene.fpp.PrepareFadeInState(()=>{
              });
            }

            yes.StartAlphaFading(this,AnimationNumber.CreateFadingOutCount());
            no.StartAlphaFading(this,AnimationNumber.CreateFadingOutCount());
            message.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
            window.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(),()=>{
                DestroyThisOnLastUpdate();
                AddOnDestroyAction(()=>{
                  dialog = null;
                  OnYesNoClicked(result);
                });
              });

        };

        yes.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback=()=>{
          result = MesWin08Result.Yes;
          proc();
        };
        no.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback=()=>{
          result = MesWin08Result.No;
          proc();
        };
      break;
    }

  }


  /// <summary>
  /// Finds each part by child name. The four gathered objects stay inactive until the
  /// language-specific material arrives; the material is then applied to all of them, they are
  /// activated, and the flag that gates input in onUpdatePlaying is set. The message TextMesh is
  /// not gathered, so it is neither hidden nor given the material.
  /// </summary>
  protected override void onInit()
  {
    base.onInit();

    window = this.GetComponentFromChildren<SimplePolygon3>("MesWin08MainWindow");
    ok = this.GetComponentFromChildren<SimplePolygon3>("MesWin08OKButton");
    yes= this.GetComponentFromChildren<SimplePolygon3>("MesWin08YesButton");
    no = this.GetComponentFromChildren<SimplePolygon3>("MesWin08NoButton");
    message= this.GetComponentFromChildren<TextMesh>("MesWin08Message");

    okSwitch = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("MesWin08OKButton");
    noSwitch = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("MesWin08NoButton");


    UnityObjectStore uOS = new UnityObjectStore();

    uOS.GatherGameObjects(this,
      "MesWin08MainWindow",
      "MesWin08NoButton",
      "MesWin08OKButton",
      "MesWin08YesButton");

    uOS.SetActive(false);
    isMaterialLoaded = false;

    ZukanLanguageResourceLoader res = new ZukanLanguageResourceLoader(this,
      "ja/Images/mes_win/Materials/mes_win_08ja",
      "en/Images/mes_win/Materials/mes_win_08en");
    res.StartLoading((Material mat)=>{
      uOS.Apply((GameObject  go)=>{
        go.ChangeAllMaterials(mat);
      });
      uOS.SetActive(true);
      isMaterialLoaded = true;
    });
  }

  bool isMaterialLoaded;

  protected override void onUpdatePlaying()
  {
    base.onUpdatePlaying();

    // No mouse or escape handling happens until the material has been applied.
    if(!isMaterialLoaded){ return; }

    MouseProcess("MesWin08ComponentProcess");

    // Escape handling goes to the OK button's switch in OK mode and to the No button's switch in
    // YesNo mode.
    switch (DialogMode)
    {
      case MesWin08Mode.OK:
        okSwitch.OnEscapeKeyProc();
      break;
      case MesWin08Mode.YesNo:
        noSwitch.OnEscapeKeyProc();
      break;
    }

  }
}

/// <summary>
/// A two-button dialog on the same pattern as MesWin08, with Mail and Tojiru buttons and its own
/// static reference and prefab. Tojiru fades the dialog out and reports through the destroy action.
/// Mail calls OnYesNoClicked directly with no fade or destroy, so the dialog and its static
/// reference stay in place after that press.
/// </summary>
public class MesWin09Component : LocalMono2{

  public enum MesWin09Mode{
      None,
      YesNo,
  };

  public enum MesWin09Result{
      None,
      Mail,
      Tojiru,
  };

    /// <summary>
    /// Separate from MesWin08's reference, so one dialog of each class can be tracked at the same
    /// time.
    /// </summary>
    private static GameObject dialog = null;//シーンが変わった場合はnull

    public string[] Messages;

    public MesWin09Mode DialogMode = MesWin09Mode.None;

    SimplePolygon3 window;
    SimplePolygon3 mail;
    SimplePolygon3 tojiru;
    TextMesh message;

    int currentPage;

    MesWin09Result result;

  /// <summary>
  /// Bound to the Tojiru button; it receives escape handling in onUpdatePlaying.
  /// </summary>
  ZukanMogumonSwitchButtonComponent noSwitch;

  public System.Action OnOKClicked = ()=>{};
  public System.Action<MesWin09Result> OnYesNoClicked=(MesWin09Result res)=>{};//res結果


  public static void OpenYesNoDialog(MonoBehaviour mono, System.Action<MesWin09Result> onClicked, string message){

    if(dialog != null){return;}

    ResourceLoader<GameObject> res = new ResourceLoader<GameObject>();

    // As in MesWin08, the static reference is set only when the load finishes, and the destroy
    // action clears it.
    res.StartLoading(mono,"common/Prefabs/MesWin09",(GameObject arg)=>{
      dialog = (GameObject)Instantiate(res.Resource);
      MesWin09Component mic = dialog.GetComponent<MesWin09Component>();
      mic.DialogMode = MesWin09Mode.YesNo;
      mic.Messages = new string[]{message};
      mic.SetButtonCallback();
      mic.OnYesNoClicked = onClicked;
      mic.SetText();
      mic.AddOnDestroyAction(()=>{
        dialog = null;
      });


      if(SystemScene.fpp != null){
        SystemScene.fpp.PrepareHalfFadeOutState(()=>{
        });
      }

    },false);


  }

  public void SetTextPage(int page){
    if(Messages.Length <= page){
      return;
    }

    message.text = Messages[page];
    currentPage = page;

  }

  public void SetText(){
    if(Messages == null || Messages.Length== 0){
      return;
    }

    message.text = Messages[0];
  }

  public void SetButtonCallback(){
    switch (DialogMode)
    {
      case MesWin09Mode.YesNo:

        // Fades all four parts, waits for the window's fade to finish, then destroys the object
        // and reports result from the destroy action.
        System.Action proc = ()=>{

            if(SystemScene.fpp != null){
              SystemScene.fpp.PrepareFadeInState(()=>{
              });
            }

            mail.StartAlphaFading(this,AnimationNumber.CreateFadingOutCount());
            tojiru.StartAlphaFading(this,AnimationNumber.CreateFadingOutCount());
            message.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
            window.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(),()=>{
                DestroyThisOnLastUpdate();
                AddOnDestroyAction(()=>{
                  dialog = null;
                  OnYesNoClicked(result);
                });
              });

        };

        // Reports Mail at once without closing. Pressing it again reports Mail again.
        mail.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback=()=>{
          result = MesWin09Result.Mail;
          OnYesNoClicked(result);
        };
        tojiru.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback=()=>{
          result = MesWin09Result.Tojiru;
          proc();
        };
      break;
    }

  }

  /// <summary>
  /// Same hide-until-material flow as MesWin08, using the mes_win_05 material pair and three
  /// gathered objects.
  /// </summary>
  protected override void onInit()
  {
    base.onInit();

    window = this.GetComponentFromChildren<SimplePolygon3>("MesWin09MainWindow");
    mail = this.GetComponentFromChildren<SimplePolygon3>("MesWin09MailButton");
    tojiru= this.GetComponentFromChildren<SimplePolygon3>("MesWin09TojiruButton");
    message= this.GetComponentFromChildren<TextMesh>("MesWin09Message");

    noSwitch = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("MesWin09TojiruButton");


    UnityObjectStore uOS = new UnityObjectStore();

    uOS.GatherGameObjects(this,
      "MesWin09MainWindow",
      "MesWin09MailButton",
      "MesWin09TojiruButton");

    uOS.SetActive(false);
    isMaterialLoaded = false;

    ZukanLanguageResourceLoader res = new ZukanLanguageResourceLoader(this,
      "ja/Images/mes_win/Materials/mes_win_05ja",
      "en/Images/mes_win/Materials/mes_win_05en");
    res.StartLoading((Material mat)=>{
      uOS.Apply((GameObject  go)=>{
        go.ChangeAllMaterials(mat);
      });
      uOS.SetActive(true);
      isMaterialLoaded = true;
    });
  }

  bool isMaterialLoaded;

  protected override void onUpdatePlaying()
  {
    base.onUpdatePlaying();

    if(!isMaterialLoaded){ return; }

    MouseProcess("MesWin09ComponentProcess");

    switch (DialogMode)
    {
      case MesWin09Mode.YesNo:
        noSwitch.OnEscapeKeyProc();
      break;
    }

  }
}

/// <summary>
/// Destination marker made of a ribbon, a text label and a collision rectangle found by child name.
/// Texture regions on these parts select the ribbon style and the destination name.
/// </summary>
public class MokutekichiComponent : LocalMono
{
    SimplePolygon   ribbon;
    SimplePolygon   text;
    SimplePolygon   collisionRect;

    public SimplePolygon CollisionRect
    {
        get { return collisionRect; }
    }

    public SimplePolygon Ribbon
    {
        get { return ribbon; }
    }

    protected override void onAwake()
    {
        base.onAwake();
        ribbon = this.GetComponentFromChildren<SimplePolygon>("Ribbon");
        text = this.GetComponentFromChildren<SimplePolygon>("Text");
        collisionRect = this.GetComponentFromChildren<SimplePolygon>("Collision");
        setVisible(true);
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
    /// Returns false, changing nothing, if the ribbon or text child was not found. Otherwise it
    /// sets both and marks them dirty so the change is applied.
    /// </summary>
    public bool setVisible(bool i_b)
    {
        if (ribbon == null) { return false; }
        if (text == null) { return false; }

        ribbon.visible = i_b;
        text.visible = i_b;

        ribbon.DirtyFlag = true;
        text.DirtyFlag = true;

        return true;
    }

    // リボン（山）に変更
    public void SetRibbonYama( bool b )
    {

        // Only the vertical source offset changes; the other source values of the ribbon's region
        // stay as they were.
        ribbon.TextureSourceTop = 144;
        ribbon.DirtyFlag = true;
    }

    // リボンの位置を設定
    public void SetRibbonPos( float x , float y )
    {
        // Keeps each object's own z and replaces only x and y, so the ribbon and the text end up
        // at the same x/y but may differ in depth.
        Vector3 pos = ribbon.transform.position;
        pos.x = x;
        pos.y = y;
        ribbon.transform.position = pos;
        ribbon.DirtyFlag = true;

        pos = text.transform.position;
        pos.x = x;
        pos.y = y;
        text.transform.position = pos;
        text.DirtyFlag = true;
    }

    // 目的地の表示、非表示(当たり判定もかねる)
    public void setMokutekichiActive(bool b)
    {
        // The collision object itself stays active; only its mesh-collider flag follows b, so hit
        // testing turns on and off with visibility.
        ribbon.gameObject.SetActive(b);
        text.gameObject.SetActive(b);

        collisionRect.IsMeshCollider = b;
        collisionRect.DirtyFlag = true;
    }

    // テクスチャの位置変更
    // MokutekichiId : 目的地のインデックス
    public void SetMokutekichiText(int MokutekichiId)
    {
        // Worked example: id 6 gives left 128*(6/4)=128 and top 32*(6%4)=64, the third cell of the
        // second column.
        text.TextureSourceLeft = 128 * (MokutekichiId / 4);//4個ずつで列が変わる
        text.TextureSourceTop = 32 * (MokutekichiId % 4);//0~3を32ずつ上部を改行する
        text.TextureSourceWidth = 128;
        text.TextureSourceHeight = 32;

        text.DirtyFlag = true;
    }

    public void SetMaterial(Material mat){
      text.SetMaterial(mat);
      ribbon.SetMaterial(mat);
    }

    //テクスチャのみ変える
    public void ChangeTexture(Texture tex){
      // A null texture is ignored. Only the text is retextured; the ribbon keeps its texture.
      if(tex == null){return;}
      text.ChangeTexture(tex);
    }
}
/// <summary>
/// Detail panel for a destination: a pot counter, place name, two h:mm:ss times and up to five
/// harvest slots with star ratings. It needs a parent with MapScene and a scene object named
/// SystemScene, and it shows tutorials once the map material is ready.
/// </summary>
public class MokutekichiDialogComponent : LocalMono
{
    YoukiSpritesCode    namekoYouki;
    SimplePolygon       dialog;
    SimplePolygon       chimei;
    TextMesh            time;
    TextMesh            cycle;
    ShukakuItem[]       shukakuItem;
    MapScene            mapScene;

    public enum State{None,Loading,Update}
    State state;
    public State StateProp{get{return state;}}

    SystemScene         systemScene;

    /// <summary>
    /// Slot count; indices 0 to 4 map to children KakutokuShokuzai1 to KakutokuShokuzai5.
    /// </summary>
    readonly int shukakuItemMax = 5;

    protected override void onAwake()
    {
        base.onAwake();
        namekoYouki = this.GetComponentFromChildren<YoukiSpritesCode>("YoukiSpriteParent");
        dialog = this.GetComponentFromChildren<SimplePolygon>("Dialog");
        chimei = this.GetComponentFromChildren<SimplePolygon>("Chimei");
        time = this.GetComponentFromChildren<TextMesh>("Time");
        cycle = this.GetComponentFromChildren<TextMesh>("Cycle");

        // GameObject.Find returns null when no object has that name, and the GetComponent call on
        // it then throws.
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        mapScene = this.transform.parent.GetComponent<MapScene>();

        shukakuItem = new ShukakuItem[shukakuItemMax];
        shukakuItem[0] = this.GetComponentFromChildren<ShukakuItem>("KakutokuShokuzai1");
        shukakuItem[1] = this.GetComponentFromChildren<ShukakuItem>("KakutokuShokuzai2");
        shukakuItem[2] = this.GetComponentFromChildren<ShukakuItem>("KakutokuShokuzai3");
        shukakuItem[3] = this.GetComponentFromChildren<ShukakuItem>("KakutokuShokuzai4");
        shukakuItem[4] = this.GetComponentFromChildren<ShukakuItem>("KakutokuShokuzai5");

        setVisible(true);
        // Starting in Loading makes onUpdate poll for the map material.
        state = State.Loading;
    }

    protected override void onStart()
    {
        base.onStart();

        UserData userData = AppHelper.GetUserData();
        string sum = userData.GetYoukiSum();
        // Each comma-separated entry is parsed as an int and set at its position; for example
        // "3,0,12" sets 0→3, 1→0, 2→12. int.Parse throws on an entry that is not a number.
        string[] sumArray = sum.Split(',');
        for (int i = 0; i < sumArray.Length; i++ )
        {
            namekoYouki.SetNum(i, int.Parse(sumArray[i]));
        }

    }

    protected override void onUpdate()
    {
      base.onUpdate();

      switch(state){
        case State.Loading:
          // Stays in Loading and retries every frame until MapScene provides the material.
          if(mapScene.Gamen0102Mat == null){break;}
          SetMaterial(mapScene.Gamen0102Mat);
          // Tutorials are tried in order, and a later one is tried only if no earlier one opened:
          // tuto_00007 first, then tuto_00013 if quest 1 phase 0 is opened, then tuto_00020 if the
          // save flag for tuto_00019 is set.
          bool isTutorialOpen = systemScene.TutorialCodeProp.OpenTutorialDialog(AppHelper.GetUserData(),"tuto_00007",()=>{
            state = State.Update;
          },false);
          if(!isTutorialOpen){
            bool q1p1isOpen = AppHelper.GetUserData().QuestSaveDataProp[1].Phase[0].IsOpened();
            if(q1p1isOpen){
              isTutorialOpen = systemScene.TutorialCodeProp.OpenTutorialDialog(AppHelper.GetUserData(),"tuto_00013",()=>{
                state = State.Update;
              },false);
            }
          }
          if(!isTutorialOpen){
            int tuto_00019_no = AppHelper.GetTutorialNum("tuto_00019");
            bool tuto_00019isOpen = AppHelper.GetUserData().TutorialSaveData[tuto_00019_no];
            if(tuto_00019isOpen){
              isTutorialOpen = systemScene.TutorialCodeProp.OpenTutorialDialog(AppHelper.GetUserData(),"tuto_00020",()=>{
                state = State.Update;
              },false);
            }
          }

          // When a tutorial opened, the state is parked at None until that tutorial's callback
          // sets Update. In either case the state leaves Loading in this frame, so this block runs
          // only once.
          if(isTutorialOpen){
            state = State.None;
          }else{
            state = State.Update;
          }
        break;
        case State.Update:
        break;
        default:
        break;
      }
    }

    public bool setVisible(bool b)
    {
        if (dialog == null) { return false; }
        if (chimei == null) { return false; }

        dialog.visible = b;
        chimei.visible = b;

        return true;
    }

    /// <summary>
    /// Example: 3725 seconds gives 1 hour, (3725%3600)/60 = 2 minutes and 5 seconds, shown as
    /// "1:02:05". Hours have no upper bound, so 90000 shows "25:00:00".
    /// </summary>
    public void setTime(int second)
    {
        int hour = second / 3600;
        int minute = (second % 3600) / 60;
        int sec = (second % 3600) % 60;
        time.text = string.Format("{0:0}:{1:00}:{2:00}", hour, minute, sec);
    }

    /// <summary>
    /// Uses the same split and format as setTime, but writes to the cycle text.
    /// </summary>
    public void setCycle(int second)
    {
        int hour = second / 3600;
        int minute = (second % 3600) / 60;
        int sec = (second % 3600) % 60;
        cycle.text = string.Format("{0:0}:{1:00}:{2:00}", hour, minute, sec);
    }

    /// <summary>
    /// Returns false for a slot outside 0 to 4. The pot icon is set only when the ShokuzaiData
    /// lookup finds the id.
    /// </summary>
    public bool SetShukakuItem(int no, string name, string id, int kakuritsu)
    {
        if (shukakuItemMax <= no) { return false; }
        if (0 > no) { return false; }

        HakensakiDataList hDataList = systemScene.HakensakiDataListProp;
        HakensakiData hData = hDataList.getData(AppHelper.GetUserData().HakensakiId);

        shukakuItem[no].setName(name);
        shukakuItem[no].setIcon(id);

        ShokuzaiDataList shokuzaiDataList = systemScene.ShokuzaiDataListProp;
        ShokuzaiData shokuzaiData = shokuzaiDataList.getData(id);
        if (shokuzaiData != null)
        {
            shukakuItem[no].SetYoukiIcon(shokuzaiData.Type);
        }

        int hoshi = 0;
        // Stars come from kakuritsu in bands of 20: below 20 gives 1, 55 gives 3, 80 or more gives
        // 5. Negative values also give 1, and values above 100 give 5.
        if(kakuritsu < 20){
          hoshi = 1;
        }else if(kakuritsu < 40){
          hoshi = 2;
        }else if(kakuritsu < 60){
          hoshi = 3;
        }else if(kakuritsu < 80){
          hoshi = 4;
        }else{
          hoshi = 5;
        }
        shukakuItem[no].SetHoshiNum(hoshi);

        return true;
    }

    /// <summary>
    /// Clears the name, item icon and pot icon and sets the stars to 0. Out-of-range slots return
    /// false.
    /// </summary>
    public bool SetShukakuItemReset(int no)
    {
        if (shukakuItemMax <= no) { return false; }
        if (0 > no) { return false; }

        shukakuItem[no].setName(string.Empty);
        shukakuItem[no].setIconReset();

        shukakuItem[no].SetYoukiIconReset();

        shukakuItem[no].SetHoshiNum(0);

        return true;
    }

    // ちめいの切り替え(テクスチャ切り替え)
    public void SetChimei(int id)
    {
        // Place names are stacked 48 pixels apart starting at 480: id 0 starts at 480 and id 2 at
        // 576.
        chimei.TextureSourceTop = 480 + id * 48;
        chimei.DirtyFlag = true;
    }

    public void SetMaterial(Material mat){
      dialog.SetMaterial(mat);
      chimei.SetMaterial(mat);
    }
}
/// <summary>
/// Go/back button group that starts hidden in onAwake; setVisible returns false, changing nothing,
/// if any of its three children was not found.
/// </summary>
public class MokutekichiGoBackButtonComponent : LocalMono
{
    SimplePolygon   m_backButton;
    SimplePolygon   m_goBackBg;
    SimplePolygon   m_goButton;

    protected override void onAwake()
    {
        base.onAwake();
        m_backButton = this.GetComponentFromChildren<SimplePolygon>("BackButton");
        m_goBackBg = this.GetComponentFromChildren<SimplePolygon>("GoBackBG");
        m_goButton = this.GetComponentFromChildren<SimplePolygon>("GoButton");

        setVisible(false);
    }

    protected override void onStart()
    {
        base.onStart();
    }

    protected override void onUpdate()
    {
        base.onUpdate();
    }

    public bool setVisible(bool i_b)
    {
        if (m_backButton == null) { return false; }
        if (m_goBackBg == null) { return false; }
        if (m_goButton == null) { return false; }

        m_backButton.visible = i_b;
        m_goBackBg.visible = i_b;
        m_goButton.visible = i_b;

        return true;
    }
}
