/// <summary>
/// How full each sport's entry is: a short count, then each sport, teams entered and capacity.
/// </summary>
public class SportGetDeadlineInfoResponse : ResponsePacket
{
	public SportDefine.SportDeadlineInfo[] InfoS = new SportDefine.SportDeadlineInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		InfoS = new SportDefine.SportDeadlineInfo[response.ReadShortAsInt()];
		for (int i = 0; i < InfoS.Length; i++)
		{
			InfoS[i].SportNo = response.ReadInt();
			InfoS[i].Amount = response.ReadInt();
			InfoS[i].Capacity = response.ReadInt();
		}
		return true;
	}
}
