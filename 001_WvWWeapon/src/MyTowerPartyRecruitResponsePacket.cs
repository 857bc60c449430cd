/// <summary>
/// Stores the raw result byte from the stream without mapping it to any enum.
/// </summary>
public class MyTowerPartyRecruitResponsePacket : ResponsePacket
{
	public byte inResult;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inResult	= response.ReadByte();

		return true;
	}
}
