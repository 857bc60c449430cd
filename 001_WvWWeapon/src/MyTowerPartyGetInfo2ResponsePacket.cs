public class MyTowerPartyGetInfo2ResponsePacket : ResponsePacket
{
	public long inMyTowerPartyNo;
	public int inCurrentNumMember;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		// The party number lets the caller match this headcount to an entry from the list reply.
		inMyTowerPartyNo	= response.ReadLongLong();
		inCurrentNumMember	= response.ReadInt();

		return true;
	}
}
