/// <summary>
/// One list entry: display text, sort keys, owned count, flags, and arrId into food data.
/// </summary>
public class RyouriDispData
{
    public string name = string.Empty;
    public string id = string.Empty;

    public int haramochi;
    public int exp;
    public int num;
    public int arrId = -1;

    public bool IsCanCook;
    public bool IsSelected;

    public bool IsDisp;

    public int ObentouNum;
}
