/// <summary>
/// Reads an int count and then that many relief entries into infoS, each a 64-bit room id followed
/// by seven ints in fixed order.
/// </summary>
public class ReliefListResponsePacket : ResponsePacket
{
	public ReliefListResponsePacket.ReliefInfo[] infoS = new ReliefListResponsePacket.ReliefInfo[0];
	
	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		infoS = new ReliefListResponsePacket.ReliefInfo[ response.ReadInt() ];

		for ( int __index = 0; __index < infoS.Length; ++__index )
		{
			// Each entry is built in a local struct and stored whole, so the array slot is written
			// only once all eight fields are read.
			ReliefListResponsePacket.ReliefInfo	oneinfo;
			oneinfo					= new ReliefListResponsePacket.ReliefInfo();
			oneinfo.room_uid		= response.ReadLongLong();
			oneinfo.questNo			= response.ReadInt();
			oneinfo.createCharacterNo = response.ReadInt();
			oneinfo.currentJoin		= response.ReadInt();
			oneinfo.maxJoin			= response.ReadInt();
			oneinfo.baseFieldNo		= response.ReadInt();
			oneinfo.crossFieldNo	= response.ReadInt();
			oneinfo.portNo			= response.ReadInt();
			infoS[ __index ]		= oneinfo;
		}
		return true;
	}

	/// <summary>
	/// The declaration order here does not drive parsing; ReadResponse sets each field by name.
	/// </summary>
	public struct ReliefInfo
	{
		public long room_uid;
		public int questNo;
		public int createCharacterNo;
		public int currentJoin;
		public int maxJoin;
		public int baseFieldNo;
		public int crossFieldNo;
		public int portNo;
	}
}
