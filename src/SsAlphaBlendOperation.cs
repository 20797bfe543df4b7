/*
 *      アルファブレンド方法
 *
 *      以下の計算式により出力Alphaは求められます
 *      Alpha   = (SA*SBV)/(NumA*NumB*255)
 *      output     = (SRC*Alpha)/(NumA*255)
 *      SA  ... alpha op input source alpha value.(0〜255)
 *      SBV ... alpha param vertex blend value(0-255)
 *      NumA... SA calculation result. define by this enam table
 *      NumB... SBV calculation result. define by this enam table
 */
public enum SsAlphaBlendOperation
{
    Non = 0,        // 255FIX
    Mix,            // 255FIX
    Mul,            // 255FIX
    Add,            // 255FIX
    Sub,            // 255FIX
    /// <summary>
    /// Num is the count of operations, 5, and stays last so it keeps matching.
    /// </summary>
    Num,
};
