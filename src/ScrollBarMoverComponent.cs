/*
 * Sizes and shows the moving part of a scroll bar, built from top, middle and bottom polygons
 * found by child name and hidden on awake. setMoverScale stretches the middle piece and moves the
 * two caps to cover a fraction of ScrollBarRange, doing so once until IsScaleSet is set false.
 * ReizoukoPlateParent sets the range to 280 during its setup.
 */
using UnityEngine;
using LocalExt;

public class ScrollBarMoverComponent : LocalMono
{  
    private const float m_TOP_BOTTOM_LENGTH = 6f;   // スクロールバーの上部・下部の擬似マーカーの上下幅

    SimplePolygon m_top;
    SimplePolygon m_middle;
    SimplePolygon m_bottom;

    private bool isScaleSet;

    public static float SCROLL_BAR_RANGE = 280f;
    /// <summary>
    /// Copied from the static value when the component is constructed; later changes to
    /// SCROLL_BAR_RANGE do not reach an existing instance.
    /// </summary>
    private float scrollBarRange = SCROLL_BAR_RANGE;
    public float ScrollBarRange
    {
        get { return scrollBarRange; }
        set {
            scrollBarRange = value;
            Debug.Log("131217_2_" + value);
        }
    }

    /// <summary>
    /// Setting it false lets setMoverScale resize the bar again.
    /// </summary>
    public bool IsScaleSet
    {
        set { isScaleSet = value; }
    }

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


    public bool setMoverScale(float i_scale)
    {
        // After one successful resize, further calls return true without changing anything.
        if (isScaleSet) return true;

        // The scale is a fraction of the range and must lie between 0 and 1 inclusive.
        if(i_scale < 0 || i_scale > 1){
            return false;
        }
        if (m_top == null){
            return false;
        }
        if (m_middle == null){
            return false;
        }
        if (m_bottom == null){
            return false;
        }
    
        // With range 280 and scale 0.5, calcMoverRange gives 140 - 12 = 128, the middle is scaled
        // to 128 - 12 = 116, and the caps move to y = ±(116 + 6) / 2 = ±61.
        float addLength = calcMoverRange(i_scale) - (m_TOP_BOTTOM_LENGTH*2);
        Vector3 tmpScale = new Vector3(1f, addLength, 1f);
        m_middle.transform.localScale = tmpScale;
    
        float halfAddLength = (addLength + m_TOP_BOTTOM_LENGTH)/2;
        Vector3 tmpPos = m_top.transform.localPosition;
        tmpPos.y = halfAddLength;
        m_top.transform.localPosition = tmpPos;
        tmpPos.y *= -1;
        m_bottom.transform.localPosition = tmpPos;
    
        isScaleSet = true;
        return true;
    }

    public float calcMoverRange(float i_scale)
    {
        // Range times scale minus both caps, but never below 12; scale 0.05 gives 14 - 12 = 2,
        // raised to 12, which leaves setMoverScale a middle height of 0.
        float ret = (ScrollBarRange * i_scale) - (m_TOP_BOTTOM_LENGTH*2);
        if(ret < (m_TOP_BOTTOM_LENGTH*2)){
            ret = (m_TOP_BOTTOM_LENGTH*2);
        }
        return ret;
    }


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
