/*
 * Builds the scroll thumb of TotalHeight from two edge pieces and a middle piece scaled to fill
 * the space between them.
 */
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class ZukanScrollBarMoverComponent : LocalMono2
{
  public SimplePolygon3 TopEdge;
  public SimplePolygon3 MiddlePart;
  public SimplePolygon3 BottomEdge;

  public int TotalHeight;

  protected override void onRedraw()
  {
    base.onRedraw();

    // For example TotalHeight 10 gives middle scale 4, top edge at 3.5 and bottom edge at -3.5;
    // below 6 the middle collapses to 0.
    float buf = TotalHeight - 6.0f;
    if (buf < 0)
    {
      buf = 0;
    }
    Vector3 scale = MiddlePart.gameObject.transform.localScale;
    scale.y = buf;
    MiddlePart.gameObject.transform.localScale = scale;

    TopEdge.gameObject.transform.SetLocalPosY(1.5f + buf / 2.0f);

    BottomEdge.gameObject.transform.SetLocalPosY(-1.5f + (-buf / 2.0f));
  }
}
