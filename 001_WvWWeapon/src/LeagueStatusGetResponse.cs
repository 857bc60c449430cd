/*
 * Reads league status: stamina, its recovery time, monthly point and rank always come first. Later
 * groups are each guarded by an end-of-stream check, so a shorter payload leaves them at defaults
 * and point_reward_receive null.
 */
using System;

public class LeagueStatusGetResponse : ResponsePacket
{
	public int stamina;

	public TimeSpan staminaRecoverTime;

	public int month_point;

	public int rank;

	public int week_point;

	public int[] point_reward_receive;

	public int rank_point;

	public int total_ranking_rank;

	public int feture_ranking_rank;

	public int ticket_use_count;

	public LeagueStatusGetResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.stamina = response.ReadInt();
		// The wire value is a whole number of seconds; for example 90 becomes a TimeSpan of 1
		// minute 30 seconds.
		this.staminaRecoverTime = TimeSpan.FromSeconds(response.ReadInt());
		this.month_point = response.ReadInt();
		this.rank = response.ReadInt();
		// Each group here is optional, but because reads run in sequence a later group can only be
		// present if all earlier ones are.
		if (!response.EndOfStream())
		{
			this.week_point = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			this.point_reward_receive = new int[response.ReadShortAsInt()];
			for (int i = 0; i < this.point_reward_receive.Length; i++)
			{
				this.point_reward_receive[i] = response.ReadInt();
			}
		}
		if (!response.EndOfStream())
		{
			this.rank_point = response.ReadInt();
		}
		// The two ranking ranks travel together, so both are read or neither is.
		if (!response.EndOfStream())
		{
			this.total_ranking_rank = response.ReadInt();
			this.feture_ranking_rank = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			this.ticket_use_count = response.ReadInt();
		}
		return true;
	}
}
