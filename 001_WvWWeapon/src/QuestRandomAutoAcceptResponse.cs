/// <summary>
/// Reads a result code, then an int count and that many accepted quest ids; a count of zero yields
/// an empty array.
/// </summary>
public class QuestRandomAutoAcceptResponse : ResponsePacket
{
	public ServerApiResult	result;
	public int[]			acceptQuestIdS = new int[0];


	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		result			= (ServerApiResult) response.ReadInt();
		acceptQuestIdS	= new int[ response.ReadInt() ];

		for ( int __index = 0; __index < acceptQuestIdS.Length; ++__index )
		{
			acceptQuestIdS[ __index ]	= response.ReadInt();
		}

		return true;
	}
}
