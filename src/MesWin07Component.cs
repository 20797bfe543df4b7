/*
 * Shows a paged message window in a Unity scene. The static AddText, AddImg and AddAnim calls
 * queue text, image and animation entries into a shared static page list of up to 16 pages. An
 * Open*Dialog method then loads the window prefab, instantiates it, picks a start page, sets up
 * the buttons for its mode and calls ApplyPageData to fill the child text meshes, images and
 * animation sprites. Images and animations load asynchronously, each holding a slot in
 * isLoadedFlg, and onUpdatePlaying ignores input until every slot is set. Closing fades every part
 * out, destroys the object, resets the static page data and runs the OK or Yes/No callback.
 */
using UnityEngine;

using System;

using LocalExt;

public class MesWin07Component : LocalMono2
{
    /// <summary>
    /// Starting y for images and animations. Each startLine moves an entry down by lineHeight, and
    /// each extra line of lineNum moves it down by loaderMax. For example, startLine 2 and lineNum
    /// 3 give 256 - (2*40 + 2*20) = 136.
    /// </summary>
    const float topLineY = 256;
    /// <summary>
    /// Starting y for text entries, always at x = -244. For example, startLine 2 gives 278 - 2*40 =
    /// 198.
    /// </summary>
    const float topTextLineY = 278;
    const int lineHeight = 40;
    /// <summary>
    /// Sets the number of load-tracking slots in isLoadedFlg. The Add* position formulas also use
    /// it as the per-line step for lineNum.
    /// </summary>
    const int loaderMax = 20;
    /// <summary>
    /// Sets the number of child slots of each kind that onInit looks up by name. ApplyPageData
    /// indexes these child arrays with the page's data indices, so each page's data arrays must be
    /// no longer than these counts.
    /// </summary>
    public const int textMeshMax = 10;
    public const int imgMax = 10;
    public const int animMax = 10;
    public const int bannerMax = 2;

    /// <summary>
    /// Sets the size of the static page list. Add* calls with a page index at or beyond it are
    /// dropped.
    /// </summary>
    const int pageMax = 16;
    /// <summary>
    /// Holds one flag per asynchronous asset load started by ApplyPageData. A flag is false while
    /// its load is pending and is set true by its completion callback. onInit starts every flag at
    /// true.
    /// </summary>
    bool[] isLoadedFlg = new bool[loaderMax];
    /// <summary>
    /// Turns true once Yes or No is pressed, so the Escape handling in onUpdatePlaying stops
    /// pressing No during the fade-out. OpenYesNoDialog resets it as soon as it is called, before
    /// the prefab has finished loading.
    /// </summary>
    static bool isResultSelected = false;
    /// <summary>
    /// Records which button closed a Yes/No dialog. It stays None until one is pressed.
    /// </summary>
    public enum MesWin07Result
    {
        None,
        Yes,
        No,
    }
    /// <summary>
    /// Selects which buttons the window shows and how input advances it. OK steps through pages to
    /// the end, YesNo closes on either answer, Page has arrows and a close button, and Kamishibai
    /// hides the frame and advances on any tap or on back.
    /// </summary>
    public enum MesWin07Mode
    {
        None,
        OK,
        YesNo,
        Page,
        Kamishibai,
    }
    /// <summary>
    /// None ignores input, Loading waits for asset loads, and Update handles input for the current
    /// mode.
    /// </summary>
    enum LocalState
    {
        None,
        Loading,
        Update,
    }
    /// <summary>
    /// Holds the effect sprite for QuestClear dialogs. It is loaded and instantiated on the first
    /// such page, then replayed on later pages.
    /// </summary>
    SsSprite eff;

    SocialAddScreenShot socialManager;
    DialogType dialogType = DialogType.None;

    /// <summary>
    /// Holds the highest zero-based page index used by any Add* call, so 0 means a single page. The
    /// tutorial check, the page counter and the arrow gray-out all treat it as the last page.
    /// </summary>
    static int maxPage = 0;
    /// <summary>
    /// Holds the questNo of the most recent Add* call; a later call overwrites it, and AddText(str)
    /// alone sets it to -1. A negative value skips the quest save-data lookups that decide whether
    /// the epilogue button appears.
    /// </summary>
    public static int ProEpiQuestNo = 0;
    SystemScene systemScene;
    public bool isAnchorCenter;
    MesWin07Result result;
    LocalState state = LocalState.None;
    /// <summary>
    /// Points to the next free slot in isLoadedFlg. Each started load takes one slot, and the
    /// pointer returns to 0 only when the Loading state finishes.
    /// </summary>
    int isLoadedPointer;

    //画像を開く数のバッファ
    public TextMesh textMeshDialogMsg;
    public TextMesh[] textMeshList;
    public SimplePolygon[] imgList;
    public SimplePolygon[] bannerList = new SimplePolygon[bannerMax];
    public SsAnimation[] animList;
    public SsSprite[] animSpriteList;
    /// <summary>
    /// Counts the pages that navigation may reach. Each Open method adds the number of consecutive
    /// non-null pages from index 0, and Clear sets it back to 0.
    /// </summary>
    static int pageNum = 0;
    /// <summary>
    /// Holds the queued page content. It is static so that Add* calls can fill it before any window
    /// exists, and every open window reads it.
    /// </summary>
    static MesWin07Page[] pageList = new MesWin07Page[pageMax];
    public string[] Messages;

    static int currentAddPage = 0;
    /// <summary>
    /// Holds the window instance that is currently open. Each Open method returns early while it is
    /// set, and the destroy actions set it back to null.
    /// </summary>
    static GameObject dialog = null;

    public MesWin07Mode DialogMode;
    /// <summary>
    /// Both callbacks start as empty delegates so they can be invoked even when no caller has
    /// replaced them.
    /// </summary>
    public System.Action OnOKClicked = delegate{};
    public System.Action< MesWin07Result > OnYesNoClicked = delegate{};


    /// <summary>
    /// Resets the shared page state and destroys the child objects that show content. It runs from
    /// every destroy action, so the next dialog starts from an empty page count. Page objects are
    /// kept and reinitialised rather than set to null, and the child array entries are nulled after
    /// their objects are destroyed.
    /// </summary>
    public void Clear()
    {
        maxPage = 0;
        SetDialogType(DialogType.None);
        pageNum = 0;
        for (int i = 0; i < pageMax; i++)
        {
            if (pageList[i] == null) continue;
            pageList[i].Init();
        }
        for (int i = 0; i < textMeshMax; i++)
        {
            // The child arrays are null until onInit has run, so nothing is left to destroy.
            if (textMeshList == null) break;
            if (textMeshList[i] == null) continue;
            LocalMono.destroySafety(textMeshList[i].gameObject);
            textMeshList[i] = null;
        }
        for (int i = 0; i < imgMax; i++)
        {
            if (imgList == null) break;
            if (imgList[i] == null) continue;
            LocalMono.destroySafety(imgList[i].gameObject);
            imgList[i] = null;
        }
        for (int i = 0; i < animMax; i++)
        {
            if (animSpriteList == null) break;
            if (animSpriteList[i] == null) continue;
            LocalMono.destroySafety(animSpriteList[i].gameObject);
            animSpriteList[i] = null;

            // animList entries are only dropped here; their objects are not destroyed.
            if (animList == null) continue;
            if (animList.Length == 0) continue;
            if (animList[i] == null) continue;
            animList[i] = null;
        }
        for (int i = 0; i < bannerMax; i++)
        {
            if (bannerList[i] == null) continue;
            LocalMono.destroySafety(bannerList[i].gameObject);
            bannerList[i] = null;
        }
    }

    SimplePolygon3 window;
	SimplePolygon3 ok;
	SimplePolygon3 yes;
    SimplePolygon3 no;
    SimplePolygon next;
    SimplePolygon prev;
    SimplePolygon3 tojiru;
    SimplePolygon3 shareTwitter;
    SimplePolygon3 shareFB;

    SimplePolygon clear;
    SimplePolygon challenge;

    private bool IsClearAnim;

    SimplePolygon titleBg;
    TextMesh page;
    SimplePolygon3 prologue;
    SimplePolygon3 epilogue;
    SimplePolygon newQuest;

    /// <summary>
    /// Holds the zero-based page shown in the open window. The next and previous handlers and the
    /// OK and kamishibai stepping methods move it.
    /// </summary>
    static int currentPage = 0;
    ZukanMogumonSwitchButtonComponent okSwitch;
    ZukanMogumonSwitchButtonComponent noSwitch;
    ZukanMogumonSwitchButtonComponent tojiruSwitch;

    /// <summary>
    /// Indices outside the page list are ignored. The flag is later passed to SetIsClear when that
    /// page is applied with text.
    /// </summary>
    public static void SetClearFlags(int page, bool b)
    {
        if (page < 0) return;
        if (page >= pageList.Length) return;
        pageList[page].IsClear = b;
    }

    public static void AddText(string str)
    {
        AddText(str, 0, 0, 0, -1, false);
    }

    /// <summary>
    /// Creates the page the first time it is used, then stores the string in the first empty text
    /// slot. If all textMeshMax slots are full, the string is dropped without notice. lineNum does
    /// not affect text placement. The page's IsChallenge flag is overwritten by every text added to
    /// it.
    /// </summary>
    public static void AddText(string str, int startLine, int lineNum, int page, int questNo = -1, bool isChallenge = false)
    {
        if (pageMax <= page)     return;

        if (page > maxPage)
        {
            maxPage = page;
        }

        ProEpiQuestNo = questNo;

        str = str.Kaigyou(19, 34);

        if (pageList[page] == null)
        {
            pageList[page] = new MesWin07Page();
            pageList[page].Init();
        }

        for (int i = 0; i < textMeshMax; i++)
        {
            if (pageList[page].TextMeshData[i] != null) continue;

            // Places the text at x -244, lowered by lineHeight for each startLine.
            Vector2 pos = new Vector2(-244, topTextLineY);

            pos.y -= startLine * lineHeight;

            pageList[page].TextMeshData[i] = new MesWin07Page.CTextMeshData();
            pageList[page].TextMeshData[i].str = str;
            pageList[page].TextMeshData[i].pos = pos;
            pageList[page].IsChallenge = isChallenge;
            break;
        }
    }
    /// <summary>
    /// Stores the asset path and position in the first free animation slot of the page, creating
    /// the page when needed. A full page drops the entry. An empty path is kept but hidden when the
    /// page is applied.
    /// </summary>
    public static void AddAnim(string path, int startLine, int lineNum, int page, int questNo = -1)
    {
        if (pageMax <= page) return;

        if (page > maxPage)
        {
            maxPage = page;
        }

        ProEpiQuestNo = questNo;

        if (pageList[page] == null)
        {
            pageList[page] = new MesWin07Page();
            pageList[page].Init();
        }

        // Searches for the first free slot, so entries on one page keep the order in which they
        // were added.
        for (int i = 0; i < animMax; i++)
        {
            if (pageList[page].AnimData[i] != null) continue;

            Vector2 pos = new Vector2(0, topLineY);
            pos.y -= startLine * lineHeight + (lineNum - 1) * loaderMax;

            pageList[page].AnimData[i] = new MesWin07Page.CAnimData();
            pageList[page].AnimData[i].path = path;
            pageList[page].AnimData[i].pos = pos;
            break;
        }
    }

    /// <summary>
    /// Stores an image entry in the first free slot of the page. left, top, width and height are
    /// kept as the texture source rectangle and copied to the polygon once its material has loaded.
    /// </summary>
    public static void AddImg(string path, int startLine, int lineNum, int left, int top, int width, int height,
        int page, int questNo = -1, bool isKamishibai = false)
    {
        if (pageMax <= page)     return;

        if (page > maxPage)
        {
            maxPage = page;
        }

        ProEpiQuestNo = questNo;

        if (pageList[page] == null)
        {
            pageList[page] = new MesWin07Page();
            pageList[page].Init();
        }

        for (int i = 0; i < imgMax; i++)
        {
            if (pageList[page].ImgData[i] != null) continue;

            Vector2 pos;
            // Kamishibai images ignore the line layout and are all placed at (0, 50).
            if (isKamishibai)
            {
                pos = new Vector2(0, 50);
            }
            else
            {
                pos = new Vector2(0, topLineY);
                pos.y -= startLine * lineHeight + (lineNum - 1) * loaderMax;
            }

            pageList[page].ImgData[i] = new MesWin07Page.CImgData();
            pageList[page].ImgData[i].path = path;
            pageList[page].ImgData[i].pos = pos;
            pageList[page].ImgData[i].left = left;
            pageList[page].ImgData[i].top = top;
            pageList[page].ImgData[i].width = width;
            pageList[page].ImgData[i].height = height;
            break;
        }
    }




    /// <summary>
    /// Fills the window's child objects from one page. It marks the page as viewed, updates the
    /// page counter and switches to Loading. Each slot is hidden when the page has no entry there,
    /// or is shown and filled. Images and animations start asynchronous loads that position and
    /// reveal the child when they finish. The tail of the method then adjusts buttons for the
    /// dialog type.
    /// </summary>
    void ApplyPageData(int page)
    {
        if (page >= pageMax) return;
        if (pageList[page] == null) return;

        // isAllPageChecked reads this flag to decide when the tutorial close button appears. It is
        // set before that check at the end of this method, so the page being shown already counts
        // as viewed.
        pageList[page].IsChecked = true;

        applyDialogType();
        SetPage(page, maxPage);

        // Switching to Loading before any load starts keeps onUpdatePlaying from handling input
        // until every callback has set its flag. A page with no image or animation loads leaves
        // all flags true, so the next update moves straight to Update.
        state = LocalState.Loading;

        for (int i = 0; i < pageList[page].TextMeshData.Length; i++)
        {
            if (pageList[page].TextMeshData[i] == null)
            {
                textMeshList[i].gameObject.SetActive(false);
            }
            else
            {
                textMeshList[i].gameObject.SetActive(true);
                textMeshList[i].text = pageList[page].TextMeshData[i].str;

                if(isAnchorCenter)
                {
                    textMeshList[i].anchor = TextAnchor.MiddleCenter;
                    Vector3 pos = textMeshList[i].transform.localPosition;
                    pos.x = pageList[page].TextMeshData[i].pos.x;
                    pos.y = pageList[page].TextMeshData[i].pos.y;
                    textMeshList[i].transform.localPosition = pos;
                }
                else
                {
                    textMeshList[i].anchor = TextAnchor.UpperLeft;
                    Vector3 pos = textMeshList[i].transform.localPosition;
                    pos.x = pageList[page].TextMeshData[i].pos.x;
                    pos.y = pageList[page].TextMeshData[i].pos.y;
                    textMeshList[i].transform.localPosition = pos;
                }

                // These two calls run once for each text entry with the same page values. The
                // clear and challenge marks therefore follow the page flags only on pages that
                // have text.
                SetIsClear(pageList[page].IsClear);
                SetIsChallenge(pageList[page].IsChallenge);
            }
        }
        for (int i = 0; i < pageList[page].AnimData.Length; i++)
        {
            if (pageList[page].AnimData[i] == null)
            {
                animSpriteList[i].gameObject.SetActive(false);
            }
            else
            {
                // An entry with an empty path hides its sprite and starts no load.
                if (pageList[page].AnimData[i].path.Length == 0)
                {
                    animSpriteList[i].gameObject.SetActive(false);
                    continue;
                }

                animSpriteList[i].gameObject.SetActive(true);
                // p fixes this load's slot so the callback sets its own flag. loadNum copies i
                // because the callback runs after the loop has moved on, and a for loop shares one
                // variable across iterations.
                int p = isLoadedPointer;
                isLoadedPointer++;
                isLoadedFlg[p] = false;
                var loadNum = i;
                var res = new ResourceLoader<SsAnimation>();
                // The callback runs when the animation has loaded. It swaps the animation into the
                // sprite, moves the sprite to the stored position and releases the loading slot.
                res.StartLoading(SystemScene.ForCoroutineObj, pageList[page].AnimData[loadNum].path, new System.Action<SsAnimation>((arg) =>{
                    animSpriteList[loadNum].ReplaceAnimation(arg);

                    {
                        Vector3 pos = animSpriteList[loadNum].transform.localPosition;
                        pos.x = pageList[page].AnimData[loadNum].pos.x;
                        pos.y = pageList[page].AnimData[loadNum].pos.y;
                        animSpriteList[loadNum].transform.localPosition = pos;
                    }
                    isLoadedFlg[p] = true;
                }));
            }
        }

        for (int i = 0; i < pageList[page].ImgData.Length; i++)
        {
            if (pageList[page].ImgData[i] == null)
            {
                imgList[i].gameObject.SetActive(false);
            }
            else
            {
                // An empty path hides the image and starts no load, so it takes no loading slot.
                if (pageList[page].ImgData[i].path.Length == 0)
                {
                    imgList[i].gameObject.SetActive(false);
                    continue;
                }

                imgList[i].gameObject.SetActive(true);
                int p = isLoadedPointer;
                isLoadedPointer++;
                isLoadedFlg[p] = false;
                var loadNum = i;

                // If an external asset bundle named after the path with ".unity3d" added is
                // available, the material comes from it. Otherwise ResourceLoader loads it by the
                // plain path. Both callbacks apply the same material, position, texture rectangle
                // and visibility, then release the loading slot.
                var path_unity3d = pageList[page].ImgData[i].path + ".unity3d";
                if(ExternalDataLoader.GetIsUseExtData(path_unity3d))
                {
                    SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Material>(
                        SystemScene.ForCoroutineObj, path_unity3d, new System.Action<Material>((arg)=> {
                        imgList[loadNum].SetMaterial(arg);
                        imgList[loadNum].SetLocalPosition(pageList[page].ImgData[loadNum].pos);
                        imgList[loadNum].TextureSourceLeft = pageList[page].ImgData[loadNum].left;
                        imgList[loadNum].TextureSourceTop = pageList[page].ImgData[loadNum].top;
                        imgList[loadNum].TextureSourceWidth = pageList[page].ImgData[loadNum].width;
                        imgList[loadNum].TextureSourceHeight = pageList[page].ImgData[loadNum].height;
                        imgList[loadNum].visible = true;
                        imgList[loadNum].DirtyFlag = true;
                        isLoadedFlg[p] = true;
                    }), string.Empty);
                }
                else
                {
                    var res = new ResourceLoader<Material>();
                    res.StartLoading(SystemScene.ForCoroutineObj, pageList[page].ImgData[loadNum].path, new System.Action<Material>((arg)=> {
                        imgList[loadNum].SetMaterial(arg);
                        imgList[loadNum].SetLocalPosition(pageList[page].ImgData[loadNum].pos);
                        imgList[loadNum].TextureSourceLeft = pageList[page].ImgData[loadNum].left;
                        imgList[loadNum].TextureSourceTop = pageList[page].ImgData[loadNum].top;
                        imgList[loadNum].TextureSourceWidth = pageList[page].ImgData[loadNum].width;
                        imgList[loadNum].TextureSourceHeight = pageList[page].ImgData[loadNum].height;
                        imgList[loadNum].visible = true;
                        imgList[loadNum].DirtyFlag = true;
                        isLoadedFlg[p] = true;
                    }));
                }
            }
        }

        {
            // For quest pages, the epilogue button appears only once the saved data marks quest
            // ProEpiQuestNo as cleared. A negative quest number leaves the button as it is.
            if (dialogType == DialogType.ShowQuest)
            {
                if (ProEpiQuestNo >= 0)
                {
                    if (!AppHelper.GetUserData().QuestSaveDataProp[ProEpiQuestNo].IsClear) //プロローグ会話用
                    {
                        epilogue.gameObject.SetActive(false);
                    }
                    else
                    {
                        epilogue.gameObject.SetActive(true);
                    }
                }
            }
            {
                // The tutorial close button stays hidden until every page from 0 to maxPage has
                // been viewed. For example, with maxPage 2, viewing pages 0 and 1 keeps it hidden,
                // and applying page 2 shows it.
                if (dialogType == DialogType.Tutorial)
                {
                    if (isAllPageChecked())
                    {
                        tojiru.gameObject.SetActive(true);
                    }
                    else
                    {
                        tojiru.gameObject.SetActive(false);
                    }
                }
            }
            // The first QuestClear page loads and instantiates the effect under the scene's
            // instantiate root. The effect takes this window's local x, sits at y 80 and is placed
            // 2 units nearer on z. Its finish handler pauses it instead of letting it repeat.
            // Later pages reuse the same effect and play it once more.
            if (dialogType == DialogType.QuestClear)
            {
                if (eff == null)
                {
                    var res = new ResourceLoader<GameObject>();
                    res.StartLoading(SystemScene.ForCoroutineObj, "common/Prefabs/Effect/Gamen02/eff_05_ssa", new System.Action<GameObject>((arg) =>
                    {
                        eff = ((GameObject)UnityEngine.Object.Instantiate(arg)).GetComponent<SsSprite>();
                        eff.transform.parent = SystemScene.InstantiateObjects.transform;
                        Vector3 pos = transform.localPosition;
                        pos.y = 80;
                        pos.z -= 2;
                        eff.transform.localPosition = pos;

                        eff.AnimationFinished = ((SsSprite sprite2) =>
                        {
                            eff.Pause();
                        });

                        eff.PlayOnce();
                    }));
                }
                else
                {
                    eff.AnimationFinished = ((SsSprite sprite2) =>
                    {
                        eff.Pause();
                    });
                    eff.PlayOnce();
                }
            }
            // In paged types, the next arrow is grayed on page maxPage and the previous arrow on
            // page 0. The callbacks in SetButtonCallback use the same bounds to ignore presses.
            if (dialogType == DialogType.Tutorial || dialogType == DialogType.TutorialHelp || dialogType == DialogType.ShowQuest)
            {
                if (page == maxPage)
                {
                    next.SetGrayOut(true);
                }
                else
                {
                    next.SetGrayOut(false);
                }
                if (page == 0)
                {
                    prev.SetGrayOut(true);
                }
                else
                {
                    prev.SetGrayOut(false);
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when pages 0 to maxPage all have IsChecked set. The loop stops at the
    /// first page that has not been viewed.
    /// </summary>
    bool isAllPageChecked()
    {
        bool b = true;
        for (int i = 0; i < maxPage + 1; i++)
        {
            if (pageList[i].IsChecked == false)
            {
                b = false;
                break;
            }
        }
        return b;
    }

    /// <summary>
    /// Opens a browsable multi-page window once the prefab has loaded. A startPage of 0 or more is
    /// used as given. A negative startPage picks the first page that has content; for example, with
    /// page 0 empty and page 1 holding text, it picks page 1. onFinish becomes the OK callback that
    /// End invokes.
    /// </summary>
    public static void OpenPageDialog(MonoBehaviour mono, System.Action onFinish, DialogType type, int startPage = 0, bool isAnchorCenterFlg = true)
    {

        if (dialog != null) return;

        var res = new ResourceLoader<GameObject>();
        res.StartLoading(mono, "common/Prefabs/MesWin07",
            (arg) =>
            {
                // Counting stops at the first null page, so a page added after a gap cannot be
                // reached by navigation.
                for (int i = 0; i < pageMax; i++)
                {
                    if (pageList[i] == null) break;
                    pageNum++;
                }

                // With nothing queued, no window is created and onFinish is never called.
                if (pageNum == 0)
                {
                    return;
                }

                // This local value shadows the static currentPage. It is copied into the static
                // field only after ApplyPageData has run.
                int currentPage = 0;

                if (startPage >= 0)
                {
                    currentPage = startPage;
                }
                else
                {
                    for (int i = 0; i < pageNum; i++)
                    {
                        if (!checkPageExist(i))
                        {
                            ++currentPage;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                dialog = ((GameObject)Instantiate(res.Resource));
                MesWin07Component msg = dialog.GetComponent<MesWin07Component>();

                msg.DialogMode = MesWin07Component.MesWin07Mode.Page;
                // The mode sets up buttons first, and the dialog type is applied before page data.
                // ApplyPageData applies the type again, so the type's visibility settings hold for
                // each page shown.
                msg.SetPageDialogMode();
                msg.SetDialogType(type);
                msg.applyDialogType();
                msg.ApplyPageData(currentPage);

                MesWin07Component.currentPage = currentPage;
                msg.SetButtonCallback();

                msg.OnOKClicked = onFinish;

                // Runs when the window is destroyed. It frees the single-window guard and clears
                // the shared pages so the next dialog starts empty.
                msg.AddOnDestroyAction(() =>
                {
                    dialog = null;
                    msg.Clear();
                });
                if (SystemScene.fpp != null)
                {
                    SystemScene.fpp.PrepareHalfFadeOutState(() => { });

                    // Repeats the epilogue visibility rule from ApplyPageData, but only when the
                    // scene has an fpp object.
                    if (ProEpiQuestNo >= 0)
                    {
                        if (!AppHelper.GetUserData().QuestSaveDataProp[ProEpiQuestNo].IsClear) //プロローグ会話用
                        {
                            msg.epilogue.gameObject.SetActive(false);
                        }
                        else
                        {
                            msg.epilogue.gameObject.SetActive(true);
                        }
                    }
                }
            });
    }
    /// <summary>
    /// Opens a Yes/No window on the first page with content. The callback is assigned before
    /// ApplyPageData and later receives Yes or No from the shared closing step in
    /// SetButtonCallback.
    /// </summary>
    public static void OpenYesNoDialog(MonoBehaviour mono, System.Action<MesWin07Result> onClicked, DialogType type = DialogType.None, bool isAnchorCenterFlg = true)
    {
        if (dialog != null) return;

		var res = new ResourceLoader<GameObject>();
		res.StartLoading( mono, "common/Prefabs/MesWin07", 
            ( arg ) => 
            {
                for (int i = 0; i < pageMax; i++)
                {
                    if (pageList[i] == null) break;
                    pageNum++;
                }

                if (pageNum == 0)
                {
                    return;
                }

                int currentPage = 0;
                for (int i = 0; i < pageNum; i++)
                {
                    if (!checkPageExist(i))
                    {
                        ++currentPage;
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }

                dialog = ((GameObject)Instantiate(res.Resource));
                MesWin07Component msg = dialog.GetComponent<MesWin07Component>();

                msg.isAnchorCenter = isAnchorCenterFlg;
                msg.DialogMode = MesWin07Component.MesWin07Mode.YesNo;
                msg.SetYesNoDialogMode();
                msg.SetDialogType(type);
                msg.applyDialogType();
                msg.OnYesNoClicked = onClicked;
                msg.ApplyPageData(currentPage);

                MesWin07Component.currentPage = currentPage;
                msg.SetButtonCallback();

                msg.AddOnDestroyAction(() =>
                {
                    dialog = null;
                    msg.Clear();
                });
                if (SystemScene.fpp != null)
                {
                    SystemScene.fpp.PrepareHalfFadeOutState(() => { });
                }
            });
        // This runs as soon as the method is called, not when the prefab finishes loading, so a
        // new Yes/No window always starts with Escape active.
        isResultSelected = false;
    }



    public static bool IsUsingDialog()
    {
        return dialog != null;
    }

    /// <summary>
    /// Opens a frameless picture-story window on the first page with content. It has no buttons:
    /// onUpdatePlaying advances it on a mouse press or on back, and End runs onFinish after the
    /// last page.
    /// </summary>
    public static void OpenKamishibaiDialog(MonoBehaviour mono, System.Action onFinish)
    {
        if(IsUsingDialog()) return;

        var res = new ResourceLoader<GameObject>();
        res.StartLoading( mono, "common/Prefabs/MesWin07", 
            ( arg ) => 
            {
                for (int i = 0; i < pageMax; i++)
                {
                    if (pageList[i] == null) break;
                    pageNum++;
                }

                if (pageNum == 0)
                {
                    return;
                }

                int currentPage = 0;
                for (int i = 0; i < pageNum; i++)
                {
                    if (!checkPageExist(i))
                    {
                        ++currentPage;
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }

                dialog = ((GameObject)Instantiate(res.Resource));
                MesWin07Component msg = dialog.GetComponent<MesWin07Component>();

                // The clear mark is turned off before the type is applied, and Kamishibai
                // positions its text from the upper-left anchor.
                msg.SetIsClear(false);
                msg.isAnchorCenter = false;
                msg.DialogMode = MesWin07Component.MesWin07Mode.Kamishibai;
                msg.SetKamishibaiDialogMode();
                msg.SetDialogType(DialogType.Kamishibai);
                msg.applyDialogType();
                msg.ApplyPageData(currentPage);

                MesWin07Component.currentPage = currentPage;
                msg.SetButtonCallback();

                msg.OnOKClicked = onFinish;

                msg.AddOnDestroyAction(() =>
                {
                    dialog = null;
                    msg.Clear();
                });

                if (SystemScene.fpp != null)
                {
                    SystemScene.fpp.PrepareHalfFadeOutState(() => { });
                }
            });
    }
    /// <summary>
    /// Opens a window with an OK button that steps through the pages and closes after the last one.
    /// isDispClear sets the clear mark before the type is applied. shareFlg shows the two share
    /// buttons.
    /// </summary>
    public static void OpenOkDialog(MonoBehaviour mono, System.Action onFinish, bool isDispClear = false, DialogType type = DialogType.None, bool isAnchorCenterFlg = false, bool shareFlg = false)
    {
        if(IsUsingDialog()) return;

        var res = new ResourceLoader<GameObject>();
        res.StartLoading( mono, "common/Prefabs/MesWin07", 
            ( arg ) => 
            {
                for (int i = 0; i < pageMax; i++)
                {
                    if (pageList[i] == null) break;
                    pageNum++;
                }

                if (pageNum == 0)
                {
                    return;
                }

                int currentPage = 0;
                for (int i = 0; i < pageNum; i++)
                {
                    if (!checkPageExist(i))
                    {
                        ++currentPage;
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }

                dialog = ((GameObject)Instantiate(res.Resource));
                MesWin07Component msg = dialog.GetComponent<MesWin07Component>();

                msg.SetIsClear(isDispClear);
                msg.isAnchorCenter = isAnchorCenterFlg;
                msg.DialogMode = MesWin07Component.MesWin07Mode.OK;
                msg.SetOKDialogMode(shareFlg);
                msg.SetDialogType(type);
                msg.applyDialogType();
                msg.ApplyPageData(currentPage);

                MesWin07Component.currentPage = currentPage;
                msg.SetButtonCallback();

                msg.OnOKClicked = onFinish;

                msg.AddOnDestroyAction(() =>
                {
                    dialog = null;
                    msg.Clear();
                });
                if (SystemScene.fpp != null)
                {
                    SystemScene.fpp.PrepareHalfFadeOutState(() => { });
                }
            });
    }



    /// <summary>
    /// Hides the frame and every button, leaving only the page content, so tapping is the only way
    /// to advance.
    /// </summary>
    public void SetKamishibaiDialogMode()
    {
        yes.gameObject.SetActive(false);
        no.gameObject.SetActive(false);
        tojiru.gameObject.SetActive(false);
        next.gameObject.SetActive(false);
        prev.gameObject.SetActive(false);
        ok.gameObject.SetActive(false);
        window.gameObject.SetActive(false);
        shareTwitter.gameObject.SetActive(false);
        shareFB.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the frame and OK button. The share buttons appear only when shareFlg is true.
    /// </summary>
    public void SetOKDialogMode(bool shareFlg)
    {
        yes.gameObject.SetActive(false);
        no.gameObject.SetActive(false);
        tojiru.gameObject.SetActive(false);
        next.gameObject.SetActive(false);
        prev.gameObject.SetActive(false);
        ok.gameObject.SetActive(true);
        window.gameObject.SetActive(true);
        
       
        shareTwitter.gameObject.SetActive(shareFlg);
        shareFB.gameObject.SetActive(shareFlg);      
    }

    public void SetYesNoDialogMode()
    {
        tojiru.gameObject.SetActive(false);
        next.gameObject.SetActive(false);
        prev.gameObject.SetActive(false);
        ok.gameObject.SetActive(false);
        yes.gameObject.SetActive(true);
        no.gameObject.SetActive(true);
        window.gameObject.SetActive(true);
        
        shareTwitter.gameObject.SetActive(false);
        shareFB.gameObject.SetActive(false);
    }

    /// <summary>
    /// maxPage + 1 is the page count. A single page hides both arrows, and more pages show them.
    /// The frame and close button are left as they are, and ApplyPageData decides the close button
    /// for tutorials.
    /// </summary>
    public void SetPageDialogMode()
    {
        if (maxPage + 1 == 1)
        {
            prev.gameObject.SetActive(false);
            next.gameObject.SetActive(false);
        }
        else
        {
            prev.gameObject.SetActive(true);
            next.gameObject.SetActive(true);
        }
        ok.gameObject.SetActive(false);
        yes.gameObject.SetActive(false);
        no.gameObject.SetActive(false);
        shareTwitter.gameObject.SetActive(false);
        shareFB.gameObject.SetActive(false);
    }

    /// <summary>
    /// Wires input for the current mode. Banner links come first for every mode. The button
    /// handlers follow for OK, YesNo and Page modes. Kamishibai has no case here because
    /// onUpdatePlaying handles its input directly.
    /// </summary>
    public void SetButtonCallback()
    {

        for (int j = 0; j < pageMax; j++)
        {
            if (pageList[j] == null) continue;
            // For every queued page, each banner entry adds an open-link handler to the banner
            // child with the same slot index. The handlers use the "MesWin07Banner" group that
            // onUpdatePlaying processes each frame.
            for (int i = 0; i < bannerMax; i++)
            {
                if (pageList[j].BannerData[i] == null) continue;

                // Declaring path inside the loop gives each handler its own link.
                string path = pageList[j].BannerData[i].linkPath;
                bannerList[i].AddOnMouseUpCallback("MesWin07Banner", (arg1, arg2) =>
                {
                    Application.OpenURL(path);
                    return true;
                });
            }
        }

        Debug.Log("140314_Oshirase SetButtonCallback 7");

        switch (DialogMode)
        {
            case MesWin07Mode.OK:
            // This link is appended to the share text by both share handlers.
            string path = string.Empty;
            path = "https://play.google.com/store/apps/details?id=jp.co.talroto.WalkAFunghi";
            
            Debug.Log("140314_Oshirase SetButtonCallback 8");
            ok.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback =
                () =>
                {
                Debug.Log("140314_Oshirase SetButtonCallback 9");

                    nextPageOkMode();
                };

            // In debug builds, sharing works only when the user's debug share option is on; in
            // other builds it always works. The text is the "gamen04_000" dialog message followed
            // by a space and the link. Nothing happens when that message is missing.
            shareTwitter.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback =
                () =>
                {
                    var dialogMsgDataList = systemScene.DialogMsgDataListProp;

                    if (DebugFlgChecker.IsDebugMode)
                    {
                        if (AppHelper.GetUserData().DebugIsUseShareButton)
                        {
                            DialogMsgData dialogMsgData = dialogMsgDataList.getData("gamen04_000");
                            if (dialogMsgData != null)
                            {
                                SocialFrameworkPlugin.SetText(dialogMsgDataList.getData("gamen04_000").Msg
                                                                                        + " " + path);
                                socialManager.PostTwAddImage();
                            }
                        }
                    }
                    else
                    {
                        DialogMsgData dialogMsgData = dialogMsgDataList.getData("gamen04_000");
                        if (dialogMsgData != null)
                        {
                            SocialFrameworkPlugin.SetText(dialogMsgDataList.getData("gamen04_000").Msg
                                                                                    + " " + path);
                            socialManager.PostTwAddImage();
                        }
                    }
                };
            // Passes the same message and link separately instead of joining them into one string.
            shareFB.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback =
                () =>
                {
                    var dialogMsgDataList = systemScene.DialogMsgDataListProp;

                    if (DebugFlgChecker.IsDebugMode)
                    {
                        if (AppHelper.GetUserData().DebugIsUseShareButton)
                        {
                            DialogMsgData dialogMsgData = dialogMsgDataList.getData("gamen04_000");
                            if (dialogMsgData != null)
                            {
                                SocialFrameworkPlugin.SetTextAndUrl(dialogMsgDataList.getData("gamen04_000").Msg,
                                   path);
                                socialManager.PostFbAddImage();
                            }
                        }
                    }
                    else
                    {
                        DialogMsgData dialogMsgData = dialogMsgDataList.getData("gamen04_000");
                        if (dialogMsgData != null)
                        {
                            SocialFrameworkPlugin.SetTextAndUrl(dialogMsgDataList.getData("gamen04_000").Msg,
                                   path);
                            socialManager.PostFbAddImage();
                        }
                    }
                };
                break;
            case MesWin07Mode.YesNo:
                // The closing step shared by Yes and No. It records that a choice was made, fades
                // out both buttons, the text and the frame, and destroys the window after the
                // frame's fade. OnYesNoClicked then receives the stored result from a destroy
                // action.
                var proc = new System.Action(() =>
                {
                    isResultSelected = true;

                    if (SystemScene.fpp != null)
                    {
                        SystemScene.fpp.PrepareFadeInState(() => { });
                    }

                    yes.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
                    no.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
                    for (int i = 0; i < textMeshMax; i++)
                    {
                        if (textMeshList[i] == null) continue;
                        textMeshList[i].StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
                    }

                    window.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () =>
                    {
                        DestroyThisOnLastUpdate();

                        AddOnDestroyAction(() =>
                        {
                            dialog = null;
                            OnYesNoClicked(result);
                        });
                    });
                });

                // result is set before proc runs so the destroy action reports the button that was
                // pressed.
                yes.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback =
                    () =>
                    {
                        result = MesWin07Result.Yes;
                        proc();
                    };
                no.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback =
                    () =>
                    {
                        result = MesWin07Result.No;
                        proc();
                    };
                break;
            case MesWin07Mode.Page:

				// For each arrow, press plays a click, hold switches the texture to its pressed
				// row at 577, and release changes page. Every handler does nothing at the end of
				// the range. onUpdatePlaying resets the row to 512 each frame before processing,
				// so the pressed look lasts only while the arrow is held.
				next.AddOnMouseDownCallback( "PageButtonProcess", (arg1, arg2) => 
				{
                    if (currentPage == maxPage)
                    {
                        return true;
                    }

                    SystemScene.aamc.PlayButtonClick();
                    return true;
                });

                next.AddOnMouseButtonCallback("PageButtonProcess", (arg1, arg2) =>
				{
                    if (currentPage == maxPage)
                    {
                        return true;
                    }


					next.TextureSourceTop = 577;
					next.DirtyFlag = true;
					return true;
				});

				next.AddOnMouseUpCallback( "PageButtonProcess", (arg1, arg2) => 
				{
                    if (currentPage == maxPage)
                    {
                        return true;
                    }

					nextPagePageMode();
					return true;
				});

                prev.AddOnMouseDownCallback("PageButtonProcess", (arg1, arg2) =>
                {
                    if (currentPage == 0)
                    {
                        return true;
                    }

                    SystemScene.aamc.PlayButtonClick();
                    return true;
                });

                prev.AddOnMouseButtonCallback("PageButtonProcess", (arg1, arg2) =>
                {
                    if (currentPage == 0)
                    {
                        return true;
                    }


                    prev.TextureSourceTop = 577;
                    prev.DirtyFlag = true;
                    return true;
                });

				prev.AddOnMouseUpCallback( "PageButtonProcess", (arg1, arg2) => 
				{
                    if (currentPage == 0)
                    {
                        return true;
                    }

					prevPagePageMode();
					return true;
				});

                // The close button fades out the window. After destruction, End runs the OK
                // callback given to OpenPageDialog.
                tojiru.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback =
                    () =>
                    {
                        End();
                    };
                // After the window closes, the result of PrologueCheck is read before AddPrologue
                // records the quest. When the check returns true, a follow-up OK dialog with share
                // buttons opens, and the scene is held in its None state until that dialog
                // finishes. End's destroy action clears the page list before this runs, so the
                // follow-up dialog shows only pages queued after that point.
                prologue.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback =
                    () =>
                    {
                        End(() =>
                        {
                            bool f = AppHelper.GetUserData().PrologueCheck(ProEpiQuestNo);

                            AppHelper.GetUserData().AddPrologue(ProEpiQuestNo);

                            if (f)
                            {
                                state = LocalState.None;
                                SystemScene.IsNoneState = true;
                                OpenOkDialog(this, () =>
                                {
                                    state = LocalState.Update;
                                    SystemScene.IsNoneState = false;
                                    Clear();
                                }, false, MesWin07Component.DialogType.None, false, true);
                            }
                        });
                    };
                epilogue.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback =
                    () =>
                    {
                        // Does nothing unless a quest number is set and that quest is cleared, the
                        // same rule that decides whether the button is visible.
                        if (ProEpiQuestNo < 0 || !AppHelper.GetUserData().QuestSaveDataProp[ProEpiQuestNo].IsClear) return;
                        End(() =>
                        {
                            bool f = AppHelper.GetUserData().EpilogueCheck(ProEpiQuestNo, true);

                            if (f)
                            {
                                state = LocalState.None;
                                SystemScene.IsNoneState = true;
                                OpenOkDialog(this, () =>
                                {
                                    state = LocalState.Update;
                                    SystemScene.IsNoneState = false;
                                    Clear();
                                }, false, MesWin07Component.DialogType.None, false, true);
                            }
                        });
                    };
                break;
        }
    }

    /// <summary>
    /// Reports whether a page has any text, image, animation or banner entry. Entries with empty
    /// strings still count. The parameter shadows the static currentPage.
    /// </summary>
    static bool checkPageExist(int currentPage)
    {
        if (pageList == null) return false;
        if (pageList[currentPage] == null) return false;
        for (int i = 0; i < pageList[currentPage].TextMeshData.Length; i++)
        {
            if (pageList[currentPage].TextMeshData[i] != null)
            {
                return true;
            }
        }
        for (int i = 0; i < pageList[currentPage].ImgData.Length; i++)
        {
            if (pageList[currentPage].ImgData[i] != null)
            {
                return true;
            }
        }
        for (int i = 0; i < pageList[currentPage].AnimData.Length; i++)
        {
            if (pageList[currentPage].AnimData[i] != null)
            {
                return true;
            }
        }
        for (int i = 0; i < pageList[currentPage].BannerData.Length; i++)
        {
            if (pageList[currentPage].BannerData[i] != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Creates the child arrays and finds each child by name. Numbered children use two digits, so
    /// slot 0 maps to "MesWin07Message01", while banners have no padding, so slot 0 maps to
    /// "MesWin07Banner1". The frame and buttons stay inactive until the language material has
    /// loaded. Then the material is applied to all of them, they are shown, and isMaterialLoaded
    /// lets onUpdatePlaying run.
    /// </summary>
    protected override void onInit()
    {
        base.onInit();

        imgList = new SimplePolygon[imgMax];
        textMeshList = new TextMesh[textMeshMax];
        animSpriteList = new SsSprite[animMax];

        // The share handlers read dialog messages through this scene object.
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        // All flags start true so that a Loading state with no pending loads completes on the next
        // update.
        for (int i = 0; i < loaderMax; i++)
        {
            isLoadedFlg[i] = true;
        }

        for (int i = 0; i < textMeshMax; i++)
        {
            int num = (i + 1);
            string str = String.Format("MesWin07Message{0:00}", num);

            textMeshList[i] = this.GetComponentFromChildren<TextMesh>(str);
        }
        for (int i = 0; i < animMax; i++)
        {
            int num = (i + 1);
            string str = String.Format("MesWin07AnimSprite{0:00}", num);

            animSpriteList[i] = this.GetComponentFromChildren<SsSprite>(str);
        }
        for (int i = 0; i < imgMax; i++)
        {
            int num = (i + 1);
            string str = String.Format("MesWin07Img{0:00}", num);

            imgList[i] = this.GetComponentFromChildren<SimplePolygon>(str);
        }
        for (int i = 0; i < bannerMax; i++)
        {
            int num = (i + 1);
            string str = "MesWin07Banner" + num;

            bannerList[i] = this.GetComponentFromChildren<SimplePolygon>(str);
        }

        newQuest = this.GetComponentFromChildren<SimplePolygon>("MesWin07NewQuest");

        shareTwitter = this.GetComponentFromChildren<SimplePolygon3>("MesWin07ShareTwitterButton");
        shareFB = this.GetComponentFromChildren<SimplePolygon3>("MesWin07ShareFBButton");
        socialManager = this.GetComponentFromChildren<SocialAddScreenShot>("SocialManager");
        textMeshDialogMsg = this.GetComponentFromChildren<TextMesh>("MesWin07DialogMsg");
        window = this.GetComponentFromChildren<SimplePolygon3>("MesWin07MainWindow");
        ok = this.GetComponentFromChildren<SimplePolygon3>("MesWin07OKButton");
        yes = this.GetComponentFromChildren<SimplePolygon3>("MesWin07YesButton");
        no = this.GetComponentFromChildren<SimplePolygon3>("MesWin07NoButton");
        next = this.GetComponentFromChildren<SimplePolygon>("MesWin07NextButton");
        prev = this.GetComponentFromChildren<SimplePolygon>("MesWin07PrevButton");
        prev.visible = true;
        prev.DirtyFlag = true;
        next.visible = true;
        next.DirtyFlag = true;
        tojiru = this.GetComponentFromChildren<SimplePolygon3>("MesWin07TojiruButton");

        titleBg = this.GetComponentFromChildren<SimplePolygon>("MesWin07TitleBg");
        clear = this.GetComponentFromChildren<SimplePolygon>("MesWin07Clear");
        challenge = this.GetComponentFromChildren<SimplePolygon>("MesWin07ChallengeMark");
        page = this.GetComponentFromChildren<TextMesh>("MesWin07Page");
        prologue = this.GetComponentFromChildren<SimplePolygon3>("MesWin07Prologue");
        epilogue = this.GetComponentFromChildren<SimplePolygon3>("MesWin07Epilogue");

        // Optional parts start hidden. applyDialogType shows them per type.
        SetActiveProEpi(false);
        SetIsClear(false);
        SetPageActive(false);
        SetIsChallenge(false);

        okSwitch = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("MesWin07OKButton");
        noSwitch = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("MesWin07NoButton");
        tojiruSwitch = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("MesWin07TojiruButton");

        var objects = new UnityObjectStore();
        objects.GatherGameObjects(this,
            "MesWin07MainWindow",
            "MesWin07NoButton", "MesWin07OKButton", "MesWin07YesButton", "MesWin07TojiruButton",
            "MesWin07NextButton", "MesWin07PrevButton",
            "MesWin07Clear", "MesWin07Prologue", "MesWin07Epilogue"
            );

        objects.SetActive(false);

        isMaterialLoaded = false;

        // The loader picks one of the two language material paths, and the callback applies it to
        // every gathered object.
        var loader = new ZukanLanguageResourceLoader(this,
                        "ja/Images/mes_win/Materials/mes_win_00_ja",
                        "en/Images/mes_win/Materials/mes_win_00_en");
        loader.StartLoading((mat) =>
        {
            objects.Apply((go) =>
            {
                go.ChangeAllMaterials(mat);
            });
            objects.SetActive(true);
            isMaterialLoaded = true;
        });
    }
    bool isMaterialLoaded;
    /// <summary>
    /// Does nothing until the material has loaded. In Loading, it waits until every isLoadedFlg
    /// slot is true, then frees the slots and moves to Update. In Update, it runs the mouse groups
    /// and the mode's keys. Escape presses OK in OK mode and No in YesNo mode until a choice is
    /// made. In Page mode, Escape presses close, except that a tutorial needs all pages viewed
    /// first. Kamishibai advances on a mouse press or on back.
    /// </summary>
    protected override void onUpdatePlaying()
    {
        base.onUpdatePlaying();

        if (!isMaterialLoaded)
        {
            return;
        }

        switch (state)
        {
            case LocalState.Loading:
                bool b = false;
                for (int i = 0; i < loaderMax; i++)
                {
                    if (!isLoadedFlg[i])
                    {
                        b = true;
                        break;
                    }
                }
                if (!b)
                {
                    // Resetting the pointer lets the next page's loads start again at slot 0.
                    isLoadedPointer = 0;
                    state = LocalState.Update;
                }

                break;
            case LocalState.Update:
                MouseProcess("MesWin07ComponentProcess");
                MouseProcess("MesWin07Banner");

                if (DialogMode == MesWin07Component.MesWin07Mode.OK)
                {
                    okSwitch.OnEscapeKeyProc();
                }
                else if (DialogMode == MesWin07Component.MesWin07Mode.Page)
                {
                    if (dialogType == DialogType.Tutorial)
                    {
                        if (isAllPageChecked())
                        {
                            tojiruSwitch.OnEscapeKeyProc();
                        }
                    }
                    else
                    {
                        tojiruSwitch.OnEscapeKeyProc();
                    }
                    // Puts both arrows back on their normal texture row every frame. A held
                    // arrow's handler in the following MouseProcess call switches it to the
                    // pressed row again.
                    next.TextureSourceTop = 512;
                    next.DirtyFlag = true;
                    prev.TextureSourceTop = 512;
                    prev.DirtyFlag = true;

                    MouseProcess("PageButtonProcess");
                }
                else if (DialogMode == MesWin07Component.MesWin07Mode.YesNo)
                {
                    if (!isResultSelected)
                    {
                        noSwitch.OnEscapeKeyProc();
                    }
                }
                else if (DialogMode == MesWin07Component.MesWin07Mode.Kamishibai)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        nextPageKamishibaiMode();
                    }
                    LocalMono.onBackKeyDown(() =>
                    {
                        nextPageKamishibaiMode();
                    });
                }
                break;
        }
    }

    /// <summary>
    /// Starts the fade-out of every part. When the frame's fade finishes, the window is scheduled
    /// for destruction. Its destroy action then frees the window guard, runs OnOKClicked, clears
    /// the shared pages and finally runs onFinish. onFinish therefore sees an empty page list.
    /// </summary>
    public void End(System.Action onFinish = null)
    {
        if (SystemScene.fpp != null)
        {
            SystemScene.fpp.PrepareFadeInState(() => { });
        }
        ok.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        prologue.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        epilogue.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        for (int i = 0; i < textMeshMax; i++)
        {
            textMeshList[i].StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        }
        for (int i = 0; i < imgMax; i++)
        {
            imgList[i].StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        }
        for (int i = 0; i < bannerMax; i++)
        {
            bannerList[i].StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        }
        window.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () =>
        {
            DestroyThisOnLastUpdate();

            AddOnDestroyAction(() =>
            {
                dialog = null;
                OnOKClicked();
                Clear();
                if (onFinish != null)
                {
                    onFinish();
                }
            });
        });
        next.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        prev.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        tojiru.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        clear.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        challenge.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        titleBg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        newQuest.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
    }

    /// <summary>
    /// Moves to the next page that has content, skipping empty pages recursively. For example, with
    /// pageNum 3 and content only on pages 0 and 2, OK on page 0 shows page 2. OK on page 2 reaches
    /// 3, removes the quest-clear effect in a late update and closes the window.
    /// </summary>
    void nextPageOkMode()
    {
        currentPage++;
        if (currentPage >= pageNum)
        {
            this.addLateUpdateAction(()=>
            {
                if (eff != null)
                {
                    if (eff.gameObject != null)
                    {
                        LocalMono.destroySafety(eff.gameObject);
                    }
                }
            });
            End();
        }
        else
        {
            if (checkPageExist(currentPage))
            {
                ApplyPageData(currentPage);
            }
            else
            {
                nextPageOkMode();
            }
        }
    }
    /// <summary>
    /// Ignores taps unless the state is Update, so taps during loading or during the fade-out do
    /// nothing. Setting the state to None before End stops further taps from calling End again.
    /// </summary>
    void nextPageKamishibaiMode()
    {
        if (state != LocalState.Update) return;
        currentPage++;
        if (currentPage >= pageNum)
        {
            state = LocalState.None;
            End();
        }
        else
        {
            if (checkPageExist(currentPage))
            {
                ApplyPageData(currentPage);
            }
            else
            {
                nextPageKamishibaiMode();
            }
        }
    }

    /// <summary>
    /// Past the last counted page, the index is clamped to pageNum - 1 and no page is reapplied.
    /// Otherwise empty pages are skipped recursively, as in nextPageOkMode.
    /// </summary>
    void nextPagePageMode()
    {
        currentPage++;
        if (currentPage >= pageNum)
        {
            currentPage = pageNum - 1;
        }
        else
        {
            if (checkPageExist(currentPage))
            {
                ApplyPageData(currentPage);
            }
            else
            {
                nextPagePageMode();
            }
        }
    }
    /// <summary>
    /// Below page 0, the index is clamped to 0 and nothing is reapplied. Otherwise empty pages are
    /// skipped backwards.
    /// </summary>
    void prevPagePageMode()
    {
        currentPage--;
        if (currentPage < 0)
        {
            currentPage = 0;
        }
        else
        {
            if (checkPageExist(currentPage))
            {
                ApplyPageData(currentPage);
            }
            else
            {
                prevPagePageMode();
            }
        }
    }





    /// <summary>
    /// Returns quietly when onInit did not find the child. OpenOkDialog calls this before any page
    /// data is applied.
    /// </summary>
    public void SetIsClear(bool b)
    {
        if (clear == null) return;

        clear.visible = b;
        clear.DirtyFlag = true;
    }

    public void SetIsChallenge(bool b)
    {
        if (challenge == null) return;

        challenge.visible = b;
        challenge.DirtyFlag = true;
    }

    public void SetActiveProEpi(bool b)
    {
        if (prologue == null) return;
        if (epilogue == null) return;

        prologue.gameObject.SetActive(b);
        epilogue.gameObject.SetActive(b);
    }

    public void SetDialogType(DialogType mode)
    {
        dialogType = mode;
    }
    public void setVisibleTitleBg(bool b)
    {
        titleBg.visible = b;
        titleBg.DirtyFlag = true;
    }

    void setvisibleNewQuestMark(bool b)
    {
        newQuest.visible = b;
        newQuest.DirtyFlag = true;
    }
    /// <summary>
    /// Selects which optional parts a window shows: prologue and epilogue buttons, the page
    /// counter, the clear and challenge marks, the title background and the new-quest mark. It also
    /// selects the type-specific steps in ApplyPageData and onUpdatePlaying.
    /// </summary>
    public enum DialogType
    {
        None,
        ShowQuest,
        QuestOpen,
        Tutorial,
        TutorialHelp,
        QuestClear,
        Kamishibai,
    }

    /// <summary>
    /// Sets the optional parts for the current dialog type. QuestClear is the only case that leaves
    /// the clear mark untouched, so a caller's isDispClear survives until ApplyPageData sets the
    /// mark from the page's IsClear on pages with text. Only the tutorial and kamishibai types
    /// reset the challenge mark.
    /// </summary>
    void applyDialogType()
    {
        switch (dialogType)
        {
            case DialogType.QuestClear:
                SetActiveProEpi(false);
                SetPageActive(false);
                setVisibleTitleBg(true);
                setvisibleNewQuestMark(false);
                break;
            case DialogType.QuestOpen:
                SetActiveProEpi(false);
                SetPageActive(false);
                SetIsClear(false);
                setVisibleTitleBg(true);
                setvisibleNewQuestMark(true);
                break;
            case DialogType.ShowQuest:
                SetActiveProEpi(true);
                SetPageActive(true);
                SetIsClear(false);
                setVisibleTitleBg(true);
                setvisibleNewQuestMark(false);
                break;
            case DialogType.Tutorial:
            case DialogType.TutorialHelp:
                SetActiveProEpi(false);
                SetPageActive(true);
                SetIsClear(false);
                setVisibleTitleBg(false);
                SetIsChallenge(false);
                setvisibleNewQuestMark(false);
                break;
            case DialogType.Kamishibai:
                SetActiveProEpi(false);
                SetPageActive(false);
                SetIsClear(false);
                setVisibleTitleBg(false);
                SetIsChallenge(false);
                setvisibleNewQuestMark(false);
                break;
            default:
                SetActiveProEpi(false);
                SetPageActive(false);
                SetIsClear(false);
                setVisibleTitleBg(false);
                setvisibleNewQuestMark(false);
                break;
        }
    }

    public void SetPageActive(bool b)
    {
        if (page == null) return;

        page.gameObject.SetActive(b);

    }
    /// <summary>
    /// Turns the zero-based page and last index into a one-based counter. For example, now 0 and
    /// max 2 show "1/3". The local maxPage shadows the static field.
    /// </summary>
    public void SetPage(int now, int max)
    {
        if (page == null) return;

        int nowPage = (now + 1);
        int maxPage = (max + 1);

        page.text = String.Format("{0}/{1}", nowPage, maxPage);
    }
}
