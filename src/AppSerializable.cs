/// <summary>
/// Lets an object reset its data, load it from a ByteStorage and save it back.
/// </summary>
public interface AppSerializable
{
	void InitData();
	void LoadData(ByteStorage source, bool isParamSet);
	void SaveData(ByteStorage dst);
}
