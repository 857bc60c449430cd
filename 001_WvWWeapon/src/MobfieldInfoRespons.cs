/// <summary>
/// The channels of a field and how crowded each is: a short count, then field number, channel and
/// crowding percent for each.
/// </summary>
public class MobfieldInfoRespons : ResponsePacket
{
	public MobfieldInfo[] infoS = new MobfieldInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new MobfieldInfo[response.ReadShortAsInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			infoS[i] = new MobfieldInfo();
			infoS[i].field_no = response.ReadInt();
			infoS[i].channel = response.ReadInt();
			infoS[i].connection_status_percent = response.ReadInt();
		}
		return true;
	}
}
