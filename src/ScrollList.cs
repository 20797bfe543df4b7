/*
 * Abstract base for a touch-driven list that scrolls a fixed pool of plate objects along y, or
 * along x when isYoko is set, with inertia and a scroll bar. ScrollMove and Release turn pointer
 * positions into a speed through a DelayCounter. Each onUpdate moves the plates by that speed
 * through movePositionY, decays the speed and places the scroll bar with setScrollMoverPos. When
 * plates pass more than a plate height, movePositionY shifts startId and hands the re-layout to
 * the subclass's adjustCell. init reads item counts, plate geometry and the scroll bar components,
 * so these must be set before it runs.
 */
using UnityEngine;

//=============================================================================
/// <summary>
/// ScrollList
/// </summary>
//=============================================================================
public abstract class ScrollList : LocalMono
{
    protected bool isTouch;
    protected bool isTouchPrev;
    private bool isClick;
    /// <summary>
    /// Pointer coordinate recorded on Down; later positions are compared with it, using a 10-unit
    /// threshold, to tell a tap from a drag.
    /// </summary>
    private float mouseDownPoint;
    private float mouseUpPoint;
    /// <summary>
    /// Starts true and is only ever cleared, so only the first Button or Release event in this
    /// object's life skips saving a velocity sample.
    /// </summary>
    private bool firstTouchFlag = true;

    protected int platesNumMax;
    protected int platesDispNum;
    protected float plateHeight;
    protected float plateTopY;
    protected float plateBottomY;
    protected float frameWindowHeight;

    /// <summary>
    /// Offset handed to adjustCell by init and exposed through Move.
    /// </summary>
    protected float movePos;
    private float prevPoint;
    private float currentPoint;
    /// <summary>
    /// Six recent drag deltas; three slow deltas in a row (magnitude under 5) clear it.
    /// </summary>
    public DelayCounter counter = new DelayCounter(6, 3);

    /// <summary>
    /// Displacement applied to the plates on each onUpdate, then decayed there.
    /// </summary>
    protected float speed;
    protected float startPos;
    /// <summary>
    /// Visible share of the items, e.g. 5 of 20 gives 0.25; it sets the scroll bar length and
    /// scale.
    /// </summary>
    protected float scrollBarRate;
    /// <summary>
    /// The bar moves between scrollStartY and scrollEndY, which are mirrored around 0.
    /// </summary>
    protected float scrollStartY;
    protected float scrollEndY;
    protected int itemNum = 0;
    /// <summary>
    /// Local position, on the scroll axis, of the first and last visible plates; refreshed in
    /// onUpdate and used by movePositionY for clamping.
    /// </summary>
    protected float topY;
    protected float bottomY;
    protected bool isDispScrollBar = false;
    protected GameObject[] plates;
    protected GameObject scrollBar;
    protected GameObject scrollBarBg;
    protected ScrollBarMoverComponent scrollBarMoverComponent;
    protected ScrollBarBgComponent scrollBarBgComponent;

    protected int platesNum;
    protected int startId;
    protected bool isYoko;

    //-------------------------------------------------------------------------
    protected abstract bool adjustCell(int i_startId, float i_startPos, float move);

    //-------------------------------------------------------------------------
    public bool IsDispScrollBar
    {
        get
        {
            return isDispScrollBar;
        }
    }

    //-------------------------------------------------------------------------
    public ScrollBarMoverComponent ScrollBarMoverComponent
    {
        get
        {
            return scrollBarMoverComponent;
        }
    }

    //-------------------------------------------------------------------------
    public int PlatesNum
    {
        get
        {
            return platesNum;
        }
    }

    //-------------------------------------------------------------------------
    public int PlatesDispNum
    {
        get
        {
            return platesDispNum;
        }
    }

    //-------------------------------------------------------------------------
    public int PlatesNumMax
    {
        get
        {
            return platesNumMax;
        }
    }

    //-------------------------------------------------------------------------
    public int StartId
    {
        get
        {
            return startId;
        }
    }

    //-------------------------------------------------------------------------
    public float StartPos
    {
        get
        {
            return startPos;
        }
    }

    //-------------------------------------------------------------------------
    public float Move
    {
        get
        {
            return movePos;
        }
    }

    //-------------------------------------------------------------------------
    public bool IsClick
    {
        get
        {
            return isClick;
        }
    }

    //-------------------------------------------------------------------------
    public bool IsTouch
    {
        get
        {
            return isTouch;
        }
        set
        {
            isTouch = value;
        }
    }

    //-------------------------------------------------------------------------
    public bool IsTouchPrev
    {
        get
        {
            return isTouchPrev;
        }
        set
        {
            isTouchPrev = value;
        }
    }

    //-------------------------------------------------------------------------
    protected override void onAwake()
    {
        base.onAwake();
    }

    //-------------------------------------------------------------------------
    public void init()
    {
        // Clamps startId so the visible window fits: itemNum 20, platesDispNum 5 and startId 18
        // gives 20 - 5 - 1 = 14. If itemNum is below platesDispNum, the result is negative and
        // becomes 0.
        scrollBarMoverComponent.IsScaleSet = false;

        // 他の画面からfullscreenへスクロールしたときはスクロールを戻す処理
        if (startId + platesDispNum >= itemNum)
        {
            startId = itemNum - platesDispNum - 1;
            if (startId < 0)
            {
                startId = 0;
            }
        }
        // A negative startPos restarts the layout at plateTopY.
        if (startPos < 0)
        {
            startPos = plateTopY;
        }

        adjustCell(startId, startPos, movePos);
        // The bar is shown when there are at least as many items as visible slots, equal counts
        // included.
        if (itemNum >= platesDispNum)
        {
            isDispScrollBar = true;
        }
        else
        {
            isDispScrollBar = false;
            scrollBarMoverComponent.setVisible(false);
            scrollBarBgComponent.setVisible(false);
        }

        if (isDispScrollBar)
        {
            // Integer counts are cast to float so the ratio is not truncated to 0.
            scrollBarRate = (float)platesDispNum / (float)itemNum;

            //バーの長さを計算
            float barSize = scrollBarMoverComponent.calcMoverRange(scrollBarRate);

            //スクロールが次始まって止まるポジション
            scrollStartY = scrollBarMoverComponent.ScrollBarRange / 2 - barSize / 2;
            // For example, ScrollBarRange 400 and barSize 100 give a start of 150 and an end of
            // -150, so the bar's centre travels 300 units.
            scrollEndY = -scrollStartY;
            Vector3 vec = new Vector3(0.0f, scrollStartY, 0.0f);
            scrollBar.transform.localPosition = vec;
        }
    }


    //-------------------------------------------------------------------------
    protected override void onStart()
    {
        base.onStart();
    }

    //-------------------------------------------------------------------------
    protected override void onUpdate()
    {
        base.onUpdate();

        if (isDispScrollBar)
        {
            // Scale and visibility are reapplied on every frame while the bar is shown.
            scrollBarMoverComponent.setMoverScale(scrollBarRate);
            scrollBarMoverComponent.setVisible(true);
            scrollBarBgComponent.setVisible(true);
        }

        // With no plates, the method returns before moving anything, so speed is not decayed
        // either.
        if (plates == null)
        {
            return;
        }
        if (plates.Length == 0)
        {
            return;
        }

        // Clamping inside movePositionY uses topY and bottomY from the previous frame; they are
        // refreshed just below, after the move.
        movePositionY(speed);

        // スクロールバーを操作している場合

        if (isDispScrollBar)
        {
            // 表示順の上から、下までの幅を取得する
            int length = Mathf.Min(platesNum, itemNum);

            if (length > 0)
            {
                // 実際に画面に表示されているリストの上から、下までの幅
                if (isYoko)
                {
                    // Horizontal mode measures bounds on x instead of y.
                    topY = plates[0].transform.localPosition.x;
                    bottomY = plates[length - 1].transform.localPosition.x;
                }
                else
                {
                    topY = plates[0].transform.localPosition.y;
                    bottomY = plates[length - 1].transform.localPosition.y;
                }
            }
        }

        // 減速値をかける
        speed = speed * 0.875f;

        // 減速値が 0.1を下回ったら0にする
        if (Mathf.Abs(speed) < 0.1)
        {
            // The snap to zero ends the inertia instead of letting it decay forever.
            speed = 0;
        }

        // スクロールバーの位置を更新
        setScrollMoverPos();
    }


    //-------------------------------------------------------------------------
    public void movePositionY(float i_move)
    {
        // Moves the plates by i_move along the scroll axis. At either end it shortens the move so
        // the first or last plate stops at plateTopY or plateBottomY. When the list passes more
        // than a plate height, it shifts startId and re-lays the pool through adjustCell instead
        // of translating.
        if (plates == null)
        {
            return;
        }

        //-------------------------------------------
        // 表示リストから上下に要素が見切れていたら補正をかける
        //-------------------------------------------
        float move = i_move;
        float top = topY;
        float bot = bottomY;
        if (isYoko)
        {
            // 下方向に動く
            if (move < 0)
            {
                // 最下部までリストが表示
                if ((startId + platesNum) >= itemNum)
                {
                    // 最下部までスクロールしている
                    if ((bot + i_move) < plateBottomY)
                    {
                        move = plateBottomY - bot;
                    }
                }

                // 一番上が次のプレートの位置を超えてしまっているとき
                else if ((top + i_move) < (plateTopY - plateHeight))
                {
                    // 超えた分の高さを算出する
                    int pStart = Mathf.Abs((int)((top + i_move - (plateTopY + plateHeight / 2.0f)) / plateHeight));

                    move = -Mathf.Abs((int)((top + i_move - (plateTopY + plateHeight / 2.0f)) % plateHeight));
                    startId = startId + pStart + 1;

                    if ((startId + platesNum) > itemNum)
                    {
                        startId = itemNum - platesNum;
                    }
                    // ※座標系は上下逆になっているので注意、移動量もマイナスになっている
                    adjustCell(startId, plateTopY, move);

                    return;
                }
            }
            else if (move > 0)
            {
                // A positive move past plateTopY either stops at the first item or rewinds startId
                // by the number of plates the bottom overshoots plus one, re-laying the pool from
                // plateTopY - plateHeight.
                if ((top + i_move) > plateTopY)
                {
                    if (startId <= 0)
                    {
                        move = plateTopY - top;
                    }
                    else
                    {
                        int pEnd = Mathf.Abs((int)((bot + i_move - (plateBottomY + plateHeight / 2.0f)) / plateHeight));
                        move = Mathf.Abs((int)((bot + i_move - (plateBottomY + plateHeight / 2.0f)) % plateHeight));
                        startId = startId - pEnd - 1;
                        if (startId < 0)
                        {
                            startId = 0;
                        }

                        // ※座標系は上下逆になっているので注意
                        adjustCell(startId, plateTopY - plateHeight, move);

                        return;
                    }
                }
            }
        }
        else
        {
            // 下方向に動く
            if (move > 0)
            {
                // 最下部までリストが表示
                if ((startId + platesNum) >= itemNum)
                {
                    // 最下部までスクロールしている
                    if ((bot + i_move) > plateBottomY)
                    {
                        move = plateBottomY - bot;
                    }
                }

                // 一番上が次のプレートの位置を超えてしまっているとき
                else if ((top + i_move) > plateTopY + plateHeight)
                {
                    // 超えた分の高さを算出する
                    int pStart = Mathf.Abs((int)((top + i_move - (plateTopY + plateHeight / 2.0f)) / plateHeight));

                    move = Mathf.Abs((int)((top + i_move - (plateTopY + plateHeight / 2.0f)) % plateHeight));
                    startId = startId + pStart + 1;

                    // Keeps startId from running past the last full pool of items.
                    if ((startId + platesNum) > itemNum)
                    {
                        startId = itemNum - platesNum;
                    }
                    // ※座標系は上下逆になっているので注意
                    adjustCell(startId, plateTopY, move);

                    return;
                }
            }
            else if (move < 0)
            {
                if ((top + i_move) < plateTopY)
                {
                    // At the first item, the move is cut so the first plate lands on plateTopY:
                    // top 20, plateTopY 0 and a move of -50 give a move of -20.
                    if (startId <= 0)
                    {
                        move = plateTopY - top;
                    }
                    else
                    {
                        // Worked case: plateBottomY -400, plateHeight 100, bot -380 and a move of
                        // -150 give -130. pEnd is 1, the remainder is -30, startId drops by 1, and
                        // the pool is re-laid from plateTopY + plateHeight.
                        int pEnd = Mathf.Abs((int)((bot + i_move - plateBottomY) / plateHeight));
                        move = -Mathf.Abs((int)((bot + i_move - plateBottomY) % plateHeight));
                        startId = startId - pEnd;
                        if (startId < 0)
                        {
                            startId = 0;
                        }

                        // ※座標系は上下逆になっているので注意
                        adjustCell(startId, plateTopY + plateHeight, move);

                        return;
                    }
                }
            }
        }

        //-------------------------------------------
        // スクロールが最大まで進んで動かせないとき
        // 移動量を修正する
        //-------------------------------------------

        if (isYoko)
        {
            // Only the first platesNum plates are moved, and null entries are skipped.
            for (int i = 0; i < platesNum; i++)
            {
                if (plates[i] == null)
                {
                    continue;
                }

                plates[i].transform.Translate(move, 0, 0);
            }
        }
        else
        {
            for (int i = 0; i < platesNum; i++)
            {
                if (plates[i] == null)
                {
                    continue;
                }

                plates[i].transform.Translate(0, move, 0);
            }
        }

        if (plates.Length > 0)
        {
            // startPos records the first plate's local y after the move; init reuses it as the
            // layout start.
            startPos = plates[0].transform.localPosition.y;
        }
    }

    //-------------------------------------------------------------------------
    private void setScrollMoverPos()
    {
        if (!isDispScrollBar)
        {
            return;
        }
        // Avoids dividing by zero when the content height equals the window height.
        if (((itemNum * plateHeight) - frameWindowHeight) == 0)
        {
            return;
        }

        // 全体の高さに対しての割合
        float i = (startId * plateHeight + Mathf.Abs(topY - plateTopY)) / ((itemNum * plateHeight) - frameWindowHeight);

        // スクロールできる長さの i 倍地点にスクロールマーカーを動かす
        float p = Mathf.Abs(scrollEndY - scrollStartY) * i;

        // 画面中央から、画面下方向にプラスとして考えているので
        // 移動量は下方向にマイナスにすれば、プラマイで上下の移動に対応できる
        Vector3 vec = new Vector3(0.0f, scrollStartY - p, 0.0f);
        // Continuing the example with a 300-unit travel, p is about 70 and the bar sits at 150 -
        // 70 = 80.
        scrollBar.transform.localPosition = vec;
    }

    //-------------------------------------------------------------------------
    public void ScrollMove(UserInput.KeyState ket)
    {
        float point;

        if (isYoko)
        {
            // Uses the pointer ray's origin on the scroll axis as the touch coordinate.
            point = UserInput.MousePositionRay.origin.x;
        }
        else
        {
            point = UserInput.MousePositionRay.origin.y;
        }

        switch (ket)
        {
            case UserInput.KeyState.Down:

                currentPoint = point;

                // スクロールクリックDown地点を記録する
                mouseDownPoint = currentPoint;
                prevPoint = currentPoint;

                // A new touch clears the drag history and stops any inertia, and counts as a click
                // until it moves.
                counter.Reset();
                speed = 0;
                isClick = true;
                isTouch = true;

                break;

            case UserInput.KeyState.Button:

                // The drag is ignored when the list has no scroll bar.
                if (!isDispScrollBar)
                {
                    break;
                }

                // 各移動量をここで計算
                float sub = mouseDownPoint - point;
                // Once the drag exceeds 10 units from the Down point while speed is below 3, the
                // touch stops counting as a click until the next Down.
                if (Mathf.Abs(sub) > 10.0f)
                {
                    if (Mathf.Abs(speed) < 3f)
                    {
                        isClick = false;
                    }
                }

                prevPoint = currentPoint;
                currentPoint = point;

                if (firstTouchFlag)
                {
                    firstTouchFlag = false;
                    break;
                }

                // While dragging, the plates follow the last frame's pointer delta directly. The
                // delta is also stored so Release can pick the strongest recent one.
                counter.Save(currentPoint - prevPoint);
                speed = counter.Latest;
                // Inside the 10-unit dead zone the list does not move.
                if (Mathf.Abs(sub) <= 10.0f)
                {
                    speed = 0f;
                }
                isTouch = true;
                break;
        }
    }

    //-------------------------------------------------------------------------
    public void Release()
    {
        // スクロールリストに表示が無かったら処理させない
        if (!isDispScrollBar)
        {
            // Without a scroll bar, a release leaves speed untouched.
            return;
        }

        // リリースポイントの取得
        float point;

        if (isYoko)
        {
            point = UserInput.MousePositionRay.origin.x;
        }
        else
        {
            point = UserInput.MousePositionRay.origin.y;
        }

        prevPoint = currentPoint;

        // ベース位置を記録する
        mouseUpPoint = point;
        currentPoint = mouseUpPoint;

        if (firstTouchFlag)
        {
            firstTouchFlag = false;
            return;
        }
        // Save can clear the ring: if the pointer held still for three samples, MaxAbsValue reads
        // 0 and there is no fling.
        counter.Save(currentPoint - prevPoint);
        // The fling uses the strongest recent delta, signed: deltas 4, 12 and -2 give 12.
        speed = counter.MaxAbsValue;

        // 動作量の数値が小さかったらスクロールは生成させない
        if (Mathf.Abs(mouseDownPoint - mouseUpPoint) < 10.0f)
        {
            speed = 0;
        }
    }
}
