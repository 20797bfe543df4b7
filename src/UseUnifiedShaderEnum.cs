/// <summary>
/// Three-way setting: Default, or an explicit Yes or No.
/// </summary>
public enum UseUnifiedShaderEnum
{
	Default,
	Yes,
	No,
};
