/// <summary>
/// Reads a result code and a reward flag; only when the flag is true does it fill rewardInfo with
/// experience, job experience, money, three item flags, three 64-bit unique values and three bag
/// flags.
/// </summary>
public class QuestFinishResponse : ResponsePacket
{
	public ServerApiResult	result;
	public QuestRewardInfo	rewardInfo ;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		result			= (ServerApiResult) response.ReadInt();

		bool isReward = response.ReadBool();
		// With no reward, rewardInfo is not touched and keeps its default on a fresh packet.
		if( isReward )
		{
			rewardInfo.add_exp				= response.ReadInt();
			rewardInfo.add_jexp				= response.ReadInt();
			rewardInfo.add_money			= response.ReadInt();
			rewardInfo.item1_get			= response.ReadBool();
			rewardInfo.item2_get			= response.ReadBool();
			rewardInfo.item3_get			= response.ReadBool();
			rewardInfo.reward1_unique		= response.ReadLongLong();
			rewardInfo.reward2_unique		= response.ReadLongLong();
			rewardInfo.reward3_unique		= response.ReadLongLong();
			rewardInfo.item1_send_bag		= response.ReadBool();
			rewardInfo.item2_send_bag		= response.ReadBool();
			rewardInfo.item3_send_bag		= response.ReadBool();
			// The campaign bonus fields are optional and are read only if bytes remain after the
			// bag flags.
			if (!response.EndOfStream())
			{
				rewardInfo.addCampaignReward.exp = response.ReadInt();
				rewardInfo.addCampaignReward.jexp = response.ReadInt();
				rewardInfo.addCampaignReward.money = response.ReadInt();
			}
		}

		return true;
	}
}
