/*
 * Slides the sampled texture region sideways. Each update adds velocityX to TextureSourceLeft and
 * marks the quad dirty, so the base LateUpdate rebuilds the UVs in the same frame. Once the offset
 * from startPosX exceeds the texture width, the region snaps back to startPosX.
 */
using UnityEngine;
using System;

/// <summary>
/// テクスチャを横方向にスクロールさせるポリゴンです。
/// </summary>
public class SlideSimpleAnimationPolygon : SlideSimplePolygon
{
    private float m_velocityX;
    private float m_startPosX;

    protected override void onAwake()
    {
        base.onAwake();
    }

    protected override void onUpdate()
    {
        base.onUpdate();
        TextureSourceLeft += m_velocityX;
        // With texture width 256, startPosX 0 and velocityX 3, the reset happens once the left
        // edge reaches 258; negative velocities wrap the same way.
        if (GetTextureWidth() < Math.Abs(TextureSourceLeft - m_startPosX))
        {
            ResetScroll();
        }
        // Raised after the base Update, so the base LateUpdate picks it up this frame.
        DirtyFlag = true;
    }

    public void ResetScroll()
    {
        TextureSourceLeft = m_startPosX;
    }


    public float velocityX
    {
        get {return m_velocityX;}
        set {m_velocityX = value;}
    }

    public float startPosX
    {
        get {return m_startPosX;}
        set {m_startPosX = value;}
    }

    //-------------------------------------------------------------------------
    protected override void onLateUpdate()
    {
        base.onLateUpdate();
    }


    public float GetTextureHeight()
    {
        // Reads the texture found by the base's last rebuild; it is null when no textured material
        // was found.
        return this.texture.height;
    }

    public float GetTextureWidth()
    {
        return this.texture.width;
    }

    public void SetMaterial(Material i_m)
    {
        this.gameObject.GetComponent<MeshRenderer>().material = i_m;
    }

}
