/// <summary>
/// A team of the official PvP tournament.
/// </summary>
public struct OfficialPvpTeamdata
{
	public int team_no;
	public string team_name;
	public int leader_no;
	public string leader_name;
	public int score;
	public int final_score;
	public int member_num;
	public int rec_flg;
}
