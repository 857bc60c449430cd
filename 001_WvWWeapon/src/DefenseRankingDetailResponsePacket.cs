/// <summary>
/// Reads a short count, then that many records. Each record has a character number, a job byte, a
/// level short and a name, with the bytes and shorts widened to int. A count of 0 leaves an empty
/// array.
/// </summary>
public class DefenseRankingDetailResponsePacket : ResponsePacket
{
	public DefenseRanking.CharaInfo[] dataS = new DefenseRanking.CharaInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.dataS = new DefenseRanking.CharaInfo[response.ReadShortAsInt()];
		for (int i = 0; i < this.dataS.Length; i++)
		{
			this.dataS[i].character_no = response.ReadInt();
			this.dataS[i].job_no = response.ReadByteAsInt();
			this.dataS[i].level = response.ReadShortAsInt();
			this.dataS[i].name = response.ReadStdString(false);
		}
		return true;
	}
}
