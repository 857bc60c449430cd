/// <summary>
/// The cleared achievements: a short count, then each number and whether its reward was taken.
/// </summary>
public class AchieveClearListResponsePacket : ResponsePacket
{
	public AchieveClearInfo[] clear_achieveS = new AchieveClearInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		clear_achieveS = new AchieveClearInfo[response.ReadShortAsInt()];
		for (int i = 0; i < clear_achieveS.Length; i++)
		{
			clear_achieveS[i].achive_no = response.ReadInt();
			clear_achieveS[i].gained = response.ReadBool();
		}
		return true;
	}

	public int[] GetAchieveIdList()
	{
		return System.Array.ConvertAll(clear_achieveS, info => info.achive_no);
	}

	public AchieveClearInfo[] GetAchieveClearInfoList()
	{
		return clear_achieveS;
	}
}
