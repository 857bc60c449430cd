/// <summary>
/// The answer to the character's team application: the name of who answered and the answer.
/// </summary>
public class OPvPRecAppResponse : ResponsePacket
{
	public OfficialPvPAppRecData data;

	public override bool ReadResponse(BinaryInputStream response)
	{
		data.charName = response.ReadStdString();
		data.rec = response.ReadInt();
		return true;
	}
}
