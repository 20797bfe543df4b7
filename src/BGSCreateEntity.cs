/// <summary>
/// Holds the user id and token from a create-user response.
/// </summary>
public class BGSCreateEntity
{
	public int bgs_user_id;

	public string bgs_token;
}
