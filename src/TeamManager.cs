/// <summary>
/// Assigns saved nameko to teams recorded on the user data. ForceSetTeam returns at once if the
/// first nameko already has a team; otherwise it puts every real nameko in First and every
/// temporary one in Hoketu, calls AddObikiyoseNameko and sets the Hoketu cap to 100. SetTeam treats
/// an unchanged team as success and otherwise moves a nameko only while the target team is below
/// its cap. Members are counted over saved slots up to the first null. Caps are 50 for First, the
/// user-data value for Hoketu and 0 for None, so a move into None always fails.
/// </summary>
public class TeamManager : LocalMono
{
	/// <summary>現時点の規定数</summary>
	public const int DefaultHoketuNum = 100;

	public enum EnumTeamNo
	{
		None   = 0,
		Hoketu = 1,
		First  = 2,
	}
	
	private UserData userData;

	protected override void onAwake()
	{
		base.onAwake();
		this.userData = AppHelper.GetUserData();
	}

	protected override void onStart()
	{
		base.onStart();
	}

	public void ForceSetTeam(NamekoDataList ndl)
	{
		int realnum     = userData.NamekoNum;
		int tempnum     = userData.TempNamekoNum;

		if(userData.GetNameko(0).TeamNo != EnumTeamNo.None) {
			return;
		}

		for(int i=0; i<realnum; i++)
		{
			userData.GetNameko(i).TeamNo = EnumTeamNo.First;
		}
		for(int i=0; i<tempnum; i++)
		{
			userData.GetNamekoTemp(i).TeamNo = EnumTeamNo.Hoketu;
		}

		userData.AddObikiyoseNameko(ndl);

		// 各最大数を設定
		userData.CurrentHoketuMax = DefaultHoketuNum;
	}

	public EnumTeamNo GetCurrentTeam(int namekoNo)
	{
		Nameko nameko = userData.GetNameko(namekoNo);

		if(nameko == null) {
			return EnumTeamNo.None;
		}
		
		return nameko.TeamNo;
	}

	// namekoNo 番目のなめ子をteamNoに変更する
	// チームをすでに満員(MAX)の場合は何もせずに戻る
	// 成功したら、true、失敗したら、falseを返す
	public bool SetTeam(int namekoNo, EnumTeamNo teamNo)
	{
		Nameko nameko = userData.GetNameko(namekoNo);
		if(nameko == null) {
			return false;
		}

		// 変化なしなら、終了
		if(nameko.TeamNo == teamNo) {
			return true;
		}
		
		int combatantNum       = GetTeamMemberNum(teamNo);
		int combatantMax       = GetMaxTeamMemberNum(teamNo);
		
		if(combatantNum >= combatantMax) {
			return false;
		}
		
		userData.GetNameko(namekoNo).TeamNo = teamNo;
		return true;
	}
	
	// 現在の指定されたチームのメンバー人数を取得する
	public int GetTeamMemberNum(EnumTeamNo teamNo)
	{
		int num = 0;
		
		for(int i=0; i<UserData.namekoNumMaxSave; i++)
		{
			if(userData.GetNameko(i) == null) {
				break;
			}

			if(userData.GetNameko(i).TeamNo == teamNo) {
				num++;
			}
		}
		
		return num;
	}
	
	// 指定されたチームの最大人数を取得する
	public int GetMaxTeamMemberNum(EnumTeamNo teamNo)
	{
		int num = 0;
		
		switch(teamNo)
		{
			case EnumTeamNo.First: num = 50;break;
			case EnumTeamNo.Hoketu: num = this.userData.CurrentHoketuMax;break;
			default: num=0;break;
		}
		
		return num;
	}
}
