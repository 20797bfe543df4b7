public enum SsColorBlendTarget
{
	None = 0,
	Overall,	// whole
	Vertex,	// four corners
	/// <summary>
	/// Num counts the three targets, None included.
	/// </summary>
	Num,
};
