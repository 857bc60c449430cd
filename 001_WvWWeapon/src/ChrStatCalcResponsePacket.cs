/// <summary>
/// Reply to ChrStatCalcRequestPacket: a result byte as in StatusApplyResponsepPacket, then the
/// calculated status laid out as ChrStatResponsePacket.
/// </summary>
public class ChrStatCalcResponsePacket : ChrStatResponsePacket
{
	public byte inResult;

	public override bool ReadResponse(BinaryInputStream response)
	{
		inResult = response.ReadByte();
		return base.ReadResponse(response);
	}
}
