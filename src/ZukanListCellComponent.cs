/*
 * Draws one food list cell: a background tile chosen by BGColor, a shortened name, a new-item
 * badge and an asynchronously loaded thumbnail. init finds the child parts by name, and redraw
 * updates them. redraw loads the thumbnail from an external asset bundle when ExternalDataLoader
 * reports one for its path, otherwise through texloader. A loading animation shows until the
 * thumbnail arrives. SetFoodThumbnail redraws only when the id changes; SetEmpty blanks the cell
 * and replaces the loader.
 */
using System;
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class ZukanListCellComponent : LocalMono
{
  public enum ZukanListCellRyoukiKind
  {
    None,
    Normal,
    Recipe,
    Season1,
    Season2,
    Season3,
    Season4
  }

  public enum ZeukanListCellBGColor
  {
    None,
    DarkColor,
    LightColor,
    BGColor
  }

  public ZeukanListCellBGColor BGColor;

  private SimplePolygon2 bg;
  private SimplePolygon2 icon;
  private SimplePolygon2 newIcon;
  private TextMesh foodName;
  private ResourceLoader<Texture> texloader;
  private SsSprite loading;

  public string FoodId;
  public string FoodName;
  /// <summary>
  /// Appended to the asset bundle load's last argument; for example plate 3 gives
  /// "ZukanListCellComponent3".
  /// </summary>
  public int PlateNo = -1;
  public bool IsNew;

  protected override void onAwake()
  {
    base.onAwake();

    init();
  }

  protected override void onStart()
  {
    base.onStart();

    redraw();
  }

  private void init()
  {
    texloader = new ResourceLoader<Texture>();

    bg = this.GetComponentFromChildren<SimplePolygon2>("ZukanRyouriListCellBG");
    icon = this.GetComponentFromChildren<SimplePolygon2>("ZukanRyouriListIcon");
    foodName = this.GetComponentFromChildren<TextMesh>("ZukanRyouriListName");
    loading = this.GetComponentFromChildren<SsSprite>("ZukanRyouriListLoadingAnimation");
    newIcon = this.GetComponentFromChildren<SimplePolygon2>("ZukanRyouriListNewIcon");
  }


  public void RefreshNewFlag()
  {
    newIcon.visible = IsNew;
    newIcon.DirtyFlag = true;
  }

  protected override void onUpdate()
  {
    base.onUpdate();
  }

  public void SetFoodThumbnail(string id)
  {
    string new_id = id;

    // A repeated id returns here, so it neither redraws nor restarts a load; Equals is called on
    // id, so id must not be null.
    if (new_id.Equals(FoodId))
    {
      return;
    }

    FoodId = new_id;

    redraw();
  }

  private void redraw()
  {
    foodName.text = FoodName.Shouryaku(9, 17);

    // None keeps the current source position; the other values pick row 440 at column 8, 24 or 40.
    switch (BGColor)
    {
    case ZeukanListCellBGColor.DarkColor:
      bg.TextureSourceTop = 440;
      bg.TextureSourceLeft = 8;
      break;
    case ZeukanListCellBGColor.LightColor:
      bg.TextureSourceTop = 440;
      bg.TextureSourceLeft = 24;
      break;
    case ZeukanListCellBGColor.BGColor:
      bg.TextureSourceTop = 440;
      bg.TextureSourceLeft = 40;
      break;
    }
    bg.DirtyFlag = true;

    RefreshNewFlag();

    if (texloader == null) return;
    // While a load is running no new one starts, so an id change in that window shows no new
    // thumbnail until a later redraw.
    if (texloader.IsLoading) return;

    if (!string.IsNullOrEmpty(FoodId))
    {
      loading.SetEnable();

      // For example FoodId "012" gives common/Food/thm/thm_012 and bundle path
      // common/Food/thm/thm_012.png.unity3d.
      string thmPath = "common/Food/thm/thm_" + FoodId;

      string u3dThmPath = thmPath + ".png.unity3d";
      if (ExternalDataLoader.GetIsUseExtData(u3dThmPath))
      {
        SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(
          SystemScene.ForCoroutineObj,
          u3dThmPath,
          delegate (Texture arg) {

            if (icon != null)
            {
              icon.ChangeTexture(arg);
              icon.visible = true;
              icon.DirtyFlag = true;
            }
            if (loading != null)
            {
              loading.SetDisable();
            }

          },
          "ZukanListCellComponent" + PlateNo
          );
      }
      else
      {
        texloader.StartLoading(
          this,
          thmPath,
          true,
          delegate (Texture arg) {
            if (icon != null)
            {
              // The texture is read from texloader.Resource, not from the callback argument.
              icon.ChangeTexture(texloader.Resource);
              icon.visible = true;
              icon.DirtyFlag = true;
            }

            if (loading != null)
            {
              loading.SetDisable();
            }
          },
          delegate {
            // On a failed load the icon texture is cleared.
            if (icon != null)
            {
              icon.ChangeTexture(null);
              icon.DirtyFlag = true;
            }
          },
          false
          );
      }
    }
  }

  public void SetEmpty()
  {
    BGColor = ZeukanListCellBGColor.BGColor;
    bg.DirtyFlag = true;

    bg.TextureSourceTop = 440;
    bg.TextureSourceLeft = 40;

    FoodId = string.Empty;
    FoodName = string.Empty;
    foodName.text = FoodName;

    loading.SetDisable();

    icon.ChangeTexture(null);
    icon.DirtyFlag = true;

    IsNew = false;

    // The old loader's asset is unloaded and a new loader is created, so the old loader's
    // IsLoading no longer blocks redraw.
    texloader.UnLoadAsset();
    texloader = new ResourceLoader<Texture>();
  }

  protected override void onEditorUpdate()
  {
    base.onEditorUpdate();

    // init runs on every editor update, refetching the children and creating a new texloader each
    // time.
    init();

    if (texloader == null)
    {
      texloader = new ResourceLoader<Texture>();
    }

    redraw();
  }
}
