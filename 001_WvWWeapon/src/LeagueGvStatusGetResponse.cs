/// <summary>
/// Reads Gv monthly and weekly points, then a short count followed by that many ints into
/// point_reward_receive.
/// </summary>
public class LeagueGvStatusGetResponse : ResponsePacket
{
	public int month_point;

	public int[] point_reward_receive;

	public int week_point;

	public LeagueGvStatusGetResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.month_point = response.ReadInt();
		this.week_point = response.ReadInt();
		this.point_reward_receive = new int[response.ReadShortAsInt()];
		for (int i = 0; i < this.point_reward_receive.Length; i++)
		{
			this.point_reward_receive[i] = response.ReadInt();
		}
		return true;
	}
}
