/// <summary>
/// Decodes a tower party's 64-bit number, its member count and then that many member records, each
/// a name, a feature number and a level read in that order.
/// </summary>
public class MyTowerPartyGetInfo3ResponsePacket : ResponsePacket
{
	public enum ReadyState : int
	{
		NotReady		= 0,
		Ready			= 1,
	}

	public struct Member
	{
		public string characterName;
		public int featureNo;
		public int level;
	}

	public long inMyTowerPartyNo;
	public int inCurrentNumMember;
	public Member[]	inMembers = new Member[0];

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inMyTowerPartyNo	= response.ReadLongLong();
		inCurrentNumMember	= response.ReadInt();
		// Reset to null, so a count of zero or less leaves inMembers null rather than the empty
		// default array.
		inMembers			= null;

		if ( inCurrentNumMember > 0 )
		{
			inMembers	= new Member[ inCurrentNumMember ];

			for ( int __index = 0; __index < inCurrentNumMember; ++__index )
			{
				inMembers[ __index ].characterName	= response.ReadStdString(false);
				inMembers[ __index ].featureNo		= response.ReadInt();
				inMembers[ __index ].level			= response.ReadInt();
			}
		}

		return true;
	}
}
