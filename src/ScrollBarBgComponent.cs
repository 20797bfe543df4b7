/*
 * Holds the three polygons of the scroll bar background, found by child name and hidden on awake,
 * and shows, hides or fades them together.
 */
using UnityEngine;
using LocalExt;

public class ScrollBarBgComponent : LocalMono
{
    SimplePolygon m_top;
    SimplePolygon m_middle;
    SimplePolygon m_bottom;
    
    /// <summary>
    /// Awake
    /// </summary>
    protected override void onAwake()
    {
        base.onAwake();

        m_top = this.GetComponentFromChildren<SimplePolygon>("BarTop");
        m_middle = this.GetComponentFromChildren<SimplePolygon>("BarMiddle");
        m_bottom = this.GetComponentFromChildren<SimplePolygon>("BarBottom");
        setVisible(false);
    }

    protected override void onStart()
    {
        base.onStart();
    }
    
    /// <summary>
    /// Update
    /// </summary>
    protected override void onUpdate()
    {
        base.onUpdate();
    }

    /// <summary>
    /// Returns false without changing anything if any of the three pieces is missing.
    /// </summary>
    public bool setVisible(bool i_b){
        if (m_top == null){
            return false;
        }
        if (m_middle == null){
            return false;
        }
        if (m_bottom == null){
            return false;
        }
        m_top.visible = i_b;
        m_middle.visible = i_b;
        m_bottom.visible = i_b;
        return true;
    }


    /// <summary>
    /// Each piece gets its own fading counter from AnimationNumber.
    /// </summary>
    public void FadeOut()
    {
        m_top.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        m_middle.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        m_bottom.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
    }
 
    public void FadeIn()
    {
        m_top.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        m_middle.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        m_bottom.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
    }
}
