/// <summary>
/// Reads the boost state as one byte, four int timers, then a short count and that many skill
/// numbers into a fresh list.
/// </summary>
public class SkillBoostInfoResponsePacket : ResponsePacket
{
	public SKILLBOOST_STATE SkillBoostState;
	public int EnableTime; //BOOST可能時間
	public int CoolTime; //リキャスト時間
	public int RemainingEnableTime; //BOOST可能残り時間
	public int RemainingCoolTime; //リキャスト残り時間
	public System.Collections.Generic.List<int> SkillNoList;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse(BinaryInputStream response)
	{
		SkillBoostState = (SKILLBOOST_STATE)response.ReadByte();
		EnableTime = response.ReadInt();
		CoolTime = response.ReadInt();
		RemainingEnableTime = response.ReadInt();
		RemainingCoolTime = response.ReadInt();
		SkillNoList = new System.Collections.Generic.List<int>();
		// A count of zero or less leaves the list empty, not null, since the list is created
		// before the loop.
		short size = response.ReadShort();
		for (int i=0; i< size; i++)
		{
			SkillNoList.Add(response.ReadInt());
		}

		return true;
	}
}
