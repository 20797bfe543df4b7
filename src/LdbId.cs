/// <summary>
/// Integer ids 2 through 7; LeaderBoardNum is 6, the number of these ids.
/// </summary>
public static class LdbId
{
	public const int TekuKasegi = 2;
	
	public const int TamagoUmareta = 3;
	
	public const int Hakenjikan = 4;
	
	public const int ShokuzaiHirottekita = 5;
	
	public const int OryouriTabesaseta = 6;
	
	public const int OryouriTukutta = 7;
	
	public const int LeaderBoardNum = 6;
}
