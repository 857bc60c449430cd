/// <summary>
/// The team's standing in the official tournament.
/// </summary>
public class OPvPGetAffTableResponse : ResponsePacket
{
	public OPvPGetAffTableData aff;

	public override bool ReadResponse(BinaryInputStream response)
	{
		aff.possTimes = response.ReadInt();
		aff.final_flg = response.ReadInt();
		return true;
	}
}
