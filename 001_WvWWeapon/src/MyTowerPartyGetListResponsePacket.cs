/// <summary>
/// Reads an int count and then that many 64-bit tower-party numbers into an array.
/// </summary>
public class MyTowerPartyGetListResponsePacket : ResponsePacket
{
	public int inCount;
	public long[] inMyTowerPartyNo = new long[0];

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inCount				= response.ReadInt();
		// With a count of zero or less the array stays null, not empty.
		inMyTowerPartyNo	= null;

		if ( inCount > 0 )
		{
			inMyTowerPartyNo	= new long[ inCount ];
			for ( int __index = 0; __index < inCount; ++__index )
			{
				inMyTowerPartyNo[ __index ]	= response.ReadLongLong();
			}
		}

		return true;
	}
}
