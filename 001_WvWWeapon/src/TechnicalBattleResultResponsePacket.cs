/// <summary>
/// Reads a result code and then, while bytes remain, nested optional blocks of battle result data
/// into info.
/// </summary>
public class TechnicalBattleResultResponsePacket : ResponsePacket
{
	public ServerApiResult	result;
	public TechnicalBattleResult info;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		result			= (ServerApiResult) response.ReadInt();
		
		// Kill count, 64-bit elapsed time and best score come only when data remains after the
		// result.
		if (!response.EndOfStream())
		{
			info.kill_count		= response.ReadInt();
			info.past_time_ms		= response.ReadLongLong();
			info.best_score		= response.ReadInt();
			// The reward block is optional; without it, reward_itemS stays unset.
			if (!response.EndOfStream())
			{
				info.reward_exp			= response.ReadInt();
				info.reward_jexp		= response.ReadInt();
				info.reward_money		= response.ReadInt();
				info.reward_itemS	= new TechnicalBattleResult.RewardItem[ response.ReadShortAsInt() ];
				for ( int __index = 0; __index < info.reward_itemS.Length; ++__index )
				{
					info.reward_itemS[ __index ].id			= response.ReadInt();
					info.reward_itemS[ __index ].cnt		= response.ReadInt();
				}
			}
			// The campaign bonus is read only if bytes still remain after the reward block.
			if (!response.EndOfStream())
			{
				info.addCampaignReward.exp = response.ReadInt();
				info.addCampaignReward.jexp = response.ReadInt();
				info.addCampaignReward.money = response.ReadInt();
			}
		}

		return true;
	}
}
