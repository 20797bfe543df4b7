/// <summary>
/// One tutorial list row: subject text, tutorial ID, and source index (-1 until set).
/// </summary>
public class CTutorialListDispData
{
	public string Subject = string.Empty;		//せつめい
	public string TutorialId = string.Empty;		// ID
	public int DataNo = -1;

	public CTutorialListDispData()
	{
	}
}
