/// <summary>
/// Reads a short-counted list in which each area entry holds a field number, a force number and a
/// def count.
/// </summary>
public class WvWGetAreaInfoResponse : ResponsePacket
{
	public WvWAreaInfo[] infoS = new WvWAreaInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new WvWAreaInfo[response.ReadShortAsInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			infoS[i].field_no = response.ReadInt();
			infoS[i].force_no = response.ReadInt();
			infoS[i].def_count = response.ReadInt();
		}
		return true;
	}
}
