/*
 * LocalMono subclass that holds protected fields for a collision polygon, a plate parent object
 * with its ShukakuListPlateParent component, and a previous and current y value. Its awake, start
 * and update hooks only call the base.
 */
using UnityEngine;

//=============================================================================
/// <summary>
/// ScrollList
/// </summary>
//=============================================================================
public class ScrollListParent : LocalMono
{
    protected SimplePolygon m_collision;
    protected GameObject m_plateParent;             // プレートの親オブジェクト
    protected ShukakuListPlateParent m_plateParentComponent;
    protected float m_prevY;
    protected float m_currentY;

    //=============================================================
    protected override void onAwake()
    {
        base.onAwake();
    }

    //=============================================================
    protected override void onStart()
    {
        base.onStart();
    }

    //-------------------------------------------------------------------------
    protected override void onUpdate()
    {
        base.onUpdate();
    }
}
