/// <summary>
/// Reads a byte count followed by that many pocket entries, each an int item number and a byte
/// count.
/// </summary>
public class PocketInfoResponsePacket : ResponsePacket
{
	public struct PocketItem
	{
		public int pocketItemNo;
		public byte pocketItemCount;
	}

	public byte				inPocketItemCount;
	public PocketItem[]		inPocketItem = new PocketItem[0];

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inPocketItemCount	= response.ReadByte();
		// When the count is zero, inPocketItem is not replaced and keeps its earlier value, the
		// empty default on a fresh packet.
		if ( inPocketItemCount > 0 )
		{
			inPocketItem	= new PocketItem[ (int) inPocketItemCount ];

			for ( int __index = 0; __index < inPocketItemCount; ++__index )
			{
				inPocketItem[ __index ].pocketItemNo	= response.ReadInt();
				inPocketItem[ __index ].pocketItemCount	= response.ReadByte();
			}
		}

		return true;
	}
}
