public enum SsInheritanceType {
	Parent = 0,   // inherit mother
	Self,		// my(no inherit)
	/// <summary>
	/// Num is the count, 2; Parent is 0 and so the default.
	/// </summary>
	Num,
};
