/// <summary>
/// Mirrors the create-user reply JSON: status, code, message and entities.
/// </summary>
public class BGSCreateResult
{
	public string status;

	public BGSCreateEntity entities;

	public int code;

	public string message;
}
