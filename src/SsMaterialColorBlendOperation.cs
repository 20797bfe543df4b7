public enum SsMaterialColorBlendOperation
{
    Non = 0,		// mulColor * (rate 0.0 - 1.0))
    Mul,			// mulColor * mixColor * (rate 0.0 - 1.0))
    /// <summary>
    /// Num counts the two operations; Non is 0.
    /// </summary>
    Num, 
};
