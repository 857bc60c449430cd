/// <summary>
/// Reads a short count widened to int and then that many entries, each an id and a best score.
/// </summary>
public class TechnicalBattleClearListResponsePacket : ResponsePacket
{
	public TechnicalBattleClearInfo[]		infoS	= new TechnicalBattleClearInfo[0];

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		infoS	= new TechnicalBattleClearInfo[ response.ReadShortAsInt() ];
		for ( int __index = 0; __index < infoS.Length; ++__index )
		{
			infoS[ __index ].id			= response.ReadInt();
			infoS[ __index ].best_score	= response.ReadInt();
		}

		return true;
	}
}
