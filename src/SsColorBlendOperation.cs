/*
 *      カラーブレンド方法
 *      SC  ... color operation input source color value.(0〜255)
 *      SBV ... color operation vertex blend source value.(0〜255)
 *      NumA... SC and SBV calculation result value.
 *      NumB... result value of NumA times Vertex Alpha(0〜255). define by this enam TABLE.
 */
public enum  SsColorBlendOperation
{
    Non = 0,    /* SC			,SC,	256/256 */
    Mix,	    /* SC-(SC-SBV),SC,	128/256 */
    Mul,		/* (SC*SBV)    ,255FIX	255/256 */
    Add,		/* SC+SBV	   ,255FIX	255/256 */
    Sub,		/* SC-SBV      ,  0FIX	255/256 */
    /// <summary>
    /// Num is the count of operations, 5; each comment gives formula, fixed value and ratio.
    /// </summary>
    Num,
};
