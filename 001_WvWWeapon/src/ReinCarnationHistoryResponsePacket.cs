/// <summary>
/// Reads a result code, then an int count, then for each entry a reincarnation count and a feature
/// number in that order.
/// </summary>
public class ReinCarnationHistoryResponsePacket : ResponsePacket
{
	public ServerApiResult result;
	public ReincarnationHistoryInfo[] infoS;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		result		= (ServerApiResult) response.ReadInt();
		// infoS starts null and gets an array only here, sized by the count.
		infoS	= new ReincarnationHistoryInfo[ response.ReadInt() ];

		for ( int __index = 0; __index < infoS.Length; ++__index )
		{
			infoS[ __index ].reincarnation_count = response.ReadInt();
			infoS[ __index ].feature_no = response.ReadInt();
		}

		return true;
	}
}
