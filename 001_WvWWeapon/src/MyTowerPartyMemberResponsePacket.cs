/// <summary>
/// Decodes a tower party's member limit, current count and one record per current member, giving
/// character number, ready state, name, feature number and level in wire order.
/// </summary>
public class MyTowerPartyMemberResponsePacket : ResponsePacket
{
	public enum ReadyState : int
	{
		NotReady		= 0,
		Ready			= 1,
	}

	public struct Member
	{
		public int characterNo;
		public ReadyState readyState;
		public string characterName;
		public int featureNo;
		public int level;
	}

	public int inMaxNumMember;
	public int inCurrentNumMember;
	public Member[]	inMembers = new Member[0];

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inMaxNumMember		= response.ReadInt();
		inCurrentNumMember	= response.ReadInt();
		// Left null when the current count is zero or negative, so callers see null instead of an
		// empty array.
		inMembers			= null;

		if ( inCurrentNumMember > 0 )
		{
			inMembers	= new Member[ inCurrentNumMember ];

			for ( int __index = 0; __index < inCurrentNumMember; ++__index )
			{
				inMembers[ __index ].characterNo	= response.ReadInt();
				// The ready state arrives as a full int; 0 and 1 map to the named states.
				inMembers[ __index ].readyState		= (ReadyState) response.ReadInt();
				inMembers[ __index ].characterName	= response.ReadStdString(false);
				inMembers[ __index ].featureNo		= response.ReadInt();
				inMembers[ __index ].level			= response.ReadInt();
			}
		}

		return true;
	}
}
