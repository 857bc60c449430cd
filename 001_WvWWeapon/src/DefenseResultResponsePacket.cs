/// <summary>
/// Reads an int result code. Only if bytes remain does it read the score block: scores, rank byte,
/// experience rewards, a counted list of reward items and a counted list of missions. After that,
/// an optional counted list of delivery flags for the rewards may follow.
/// </summary>
public class DefenseResultResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public DefenseResult info;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		// A reply holding only the result code leaves info at its defaults, with null reward and
		// mission arrays.
		if (!response.EndOfStream())
		{
			this.info.score = response.ReadInt();
			this.info.baseScore = response.ReadInt();
			this.info.rank = response.ReadByte();
			this.info.reward_exp = response.ReadInt();
			this.info.reward_jexp = response.ReadInt();
			this.info.reward_itemS = new DefenseResult.RewardItem[response.ReadShortAsInt()];
			for (int i = 0; i < this.info.reward_itemS.Length; i++)
			{
				this.info.reward_itemS[i].id = response.ReadInt();
				this.info.reward_itemS[i].cnt = response.ReadInt();
			}
			this.info.missionS = new DefenseResult.Mission[response.ReadShortAsInt()];
			for (int i = 0; i < this.info.missionS.Length; i++)
			{
				this.info.missionS[i].id = response.ReadInt();
				this.info.missionS[i].score = response.ReadInt();
				this.info.missionS[i].clear = response.ReadBool();
			}
			if (!response.EndOfStream())
			{
				// The flag triples are applied to reward entries in order from the first, one
				// triple per counted entry.
				int sendInfoCount = response.ReadShortAsInt();
				for (int i = 0; i < sendInfoCount; i++)
				{
					this.info.reward_itemS[i].sendBag = response.ReadBool();
					this.info.reward_itemS[i].sendGarage = response.ReadBool();
					this.info.reward_itemS[i].sendMail = response.ReadBool();
				}
			}
		}
		return true;
	}
}
