/// <summary>
/// Reads a result code, then a short count widened to int, and then that many quest ids into infoS.
/// </summary>
public class QuestClearListResponse : ResponsePacket
{
	public ServerApiResult		result;
	public QuestClearInfo[]		infoS = new QuestClearInfo[0];

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		result	= (ServerApiResult) response.ReadInt();
		infoS	= new QuestClearInfo[ response.ReadShortAsInt() ];
		for ( int __index = 0; __index < infoS.Length; ++__index )
		{
			infoS[ __index ].quest_id			= response.ReadInt();
		}

		return true;
	}
}
