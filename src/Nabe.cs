/// <summary>
/// A pot holding six int slots, all starting at zero.
/// </summary>
public class Nabe
{
	public int[] nakami = new int[6];
}
