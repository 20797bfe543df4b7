/// <summary>
/// Common button identifiers, with None meaning no button.
/// </summary>
public enum ECommonButton
{
	None,
	Asobikata,
	Map,
	Shiiku,
	Zukan,
}
