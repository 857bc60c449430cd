/// <summary>
/// The guild members' wish to enter a sport: the sport, then a short count of members, each with
/// number, name, job, level, the sport entered and the entry state.
/// </summary>
public class SportGetWillResponse : ResponsePacket
{
	public int SportNo;

	public SportDefine.PlayerWillInfo[] InfoS = new SportDefine.PlayerWillInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		SportNo = response.ReadInt();
		InfoS = new SportDefine.PlayerWillInfo[response.ReadShortAsInt()];
		for (int i = 0; i < InfoS.Length; i++)
		{
			InfoS[i].PlayerNo = response.ReadInt();
			InfoS[i].Name = response.ReadStdString();
			InfoS[i].JobNo = response.ReadShort();
			InfoS[i].Lv = response.ReadShort();
			InfoS[i].EntrySportNo = response.ReadInt();
			InfoS[i].EntryState = (SportDefine.EntryStateKind)response.ReadByteAsInt();
		}
		return true;
	}
}
