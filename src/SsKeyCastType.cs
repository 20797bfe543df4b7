/// <summary>
/// Casting categories for key values; Num equals 6, the count of the other members.
/// </summary>
public enum SsKeyCastType
{
	Int,
	Float,
	Bool,	
	Hex,
	Degree,
	Other,
	Num,
};
