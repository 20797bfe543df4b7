/// <summary>
/// Holds one story event's id and paths; Clear returns it to its starting state, with isEmpty true
/// and isExt false.
/// </summary>
public class CStory
{
	public bool isExt;
	public bool isEmpty = true;
	public string eventId = string.Empty;
	public string eventPath = string.Empty;
	public string eventCgsPath = string.Empty;

	public void Clear()
	{
		this.isEmpty = true;
		this.eventId = string.Empty;
		this.eventPath = string.Empty;
		this.eventCgsPath = string.Empty;
		this.isExt = false;
	}
}
