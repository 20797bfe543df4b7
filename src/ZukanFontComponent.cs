/*
 * Shows one digit glyph by pointing a sibling SimplePolygon2 at a 16×16 cell of a texture atlas. A
 * static table maps each digit of each font type to its source rectangle. redraw looks up the
 * first character of Moji and copies that rectangle into the polygon. The polygon stays hidden
 * when Moji is empty or the type or character is missing. In play mode redraw runs every update;
 * in the editor, init refetches the target before each redraw.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class ZukanFontComponent : LocalMono
{

  public enum ZukanFontType
  {
    None = 0,
    TekuFont = 1,
    ParamFont = 2
  }

  public ZukanFontType FontType;
  public string Moji;
  private SimplePolygon2 target;


  // フォントデータ //
  private static Dictionary<ZukanFontType, Dictionary<char, Rect>> fontData;

  static ZukanFontComponent()
  {
    // フォント座標取得 //

    fontData = new Dictionary<ZukanFontType, Dictionary<char, Rect>>();

    {
      string nums = "0123456789";

      Dictionary<char, Rect> dic = new Dictionary<char, Rect>();

      // ナンバー×10テクフォント
      for (int j = 0; j < nums.Length; ++j)
      {
        // Digits sit side by side in one row; for example '3' in TekuFont gives x 48, y 136, size
        // 16×16.
        Rect r = new Rect(0, 0, 0, 0);
        r.x = 0 + (j * 16);
        r.y = 136;
        r.width = 16;
        r.height = 16;
        dic[nums[j]] = r;
      }

      fontData[ZukanFontType.TekuFont] = dic;


      dic = new Dictionary<char, Rect>();

      for (int j = 0; j < nums.Length; ++j)
      {
        Rect r = new Rect(0, 0, 0, 0);
        r.x = 0 + (j * 16);
        r.y = 184;
        r.width = 16;
        r.height = 16;
        dic[nums[j]] = r;
      }

      fontData[ZukanFontType.ParamFont] = dic;
    }

  }

  private void init()
  {
    target = gameObject.GetComponent<SimplePolygon2>();
  }


  private void redraw()
  {
    // Hiding first means every early return leaves the glyph invisible rather than showing a stale
    // cell.
    target.visible = false;

    if (string.IsNullOrEmpty(Moji))
    {
      return;
    }
    // None has no table, so it always hides the glyph.
    if (!fontData.ContainsKey(FontType))
    {
      return;
    }

    var dic = fontData[FontType];

    if (!dic.ContainsKey(Moji[0]))
    {
      return;
    }

    // Only Moji[0] is drawn; any further characters are ignored.
    Rect r = dic[Moji[0]];

    target.TextureSourceLeft = (int)r.x;
    target.TextureSourceTop = (int)r.y;
    target.TextureSourceWidth = (int)r.width;
    target.TextureSourceHeight = (int)r.height;

    target.visible = true;
    target.DirtyFlag = true;
  }


  protected override void onAwake()
  {
    base.onAwake();

    init();
  }

  protected override void onUpdatePlaying()
  {
    base.onUpdatePlaying();

    redraw();
  }

  protected override void onEditorUpdate()
  {
    base.onEditorUpdate();

    init();

    redraw();
  }
}
