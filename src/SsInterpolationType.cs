public enum SsInterpolationType
{
	None = 0,		// horizon.
	Linear,		// linear, this is only specified this.
	Hermite,		// hermite(cardinal splane)
	Bezier,		// bezier
	/// <summary>
	/// Num counts the four types, None included.
	/// </summary>
	Num,
};
