/*
 * Sizes and places the scroll thumb over its background from the content amounts, then marks both
 * parts dirty.
 */
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class ZukanScrollBarComponent : LocalMono2
{
  public ZukanScrollBarBgComponent BGPart;
  public ZukanScrollBarMoverComponent MvPart;

  public float BGSize;
  public float TotalAmount;
  public float MoverAmount;
  public float MoverOffset;

  protected override void onRedraw()
  {
    base.onRedraw();

    BGPart.TotalHeight = (int)BGSize;

    // With TotalAmount 0 the thumb keeps its previous height and position.
    if (TotalAmount != 0.0f)
    {
      MvPart.TotalHeight = (int)((MoverAmount / TotalAmount) * BGSize);
    }

    if (TotalAmount != 0.0f)
    {
      // For example BGSize 100, TotalAmount 100, MoverAmount 25 and MoverOffset 0 give thumb
      // height 25 at y 37.5, flush with the top.
      MvPart.transform.SetLocalPosY(-(MoverOffset / TotalAmount) * BGSize + (BGSize / 2.0f) - (MoverAmount / TotalAmount) * BGSize / 2.0f);
    }

    BGPart.SetDirtyFlag();
    MvPart.SetDirtyFlag();
  }
}
