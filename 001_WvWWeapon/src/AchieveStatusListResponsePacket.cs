/// <summary>
/// Progress of every achievement: a short count, then each number and value.
/// </summary>
public class AchieveStatusListResponsePacket : ResponsePacket
{
	public AchieveStatus[] dataS = new AchieveStatus[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		dataS = new AchieveStatus[response.ReadShortAsInt()];
		for (int i = 0; i < dataS.Length; i++)
		{
			dataS[i].achive_no = response.ReadInt();
			dataS[i].value_a = response.ReadLongLong();
		}
		return true;
	}

	public AchieveStatus[] GetAchieveList()
	{
		return dataS;
	}
}
