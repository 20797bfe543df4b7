public enum SsPartType
{
	Normal = 0,	// Normal
	Root,		// Root
	Null,		// Null
	Bound,      // Bound
	Sound,		// Sound
	/// <summary>
	/// Normal is 0 and so the default; values run without gaps up to 5.
	/// </summary>
	Num,			// number of types
};
