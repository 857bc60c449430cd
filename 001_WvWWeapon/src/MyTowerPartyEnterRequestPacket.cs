/// <summary>
/// Sends PACKET_TYPE_MYTOWER_PARTY_ENTER with the party number as a 64-bit value, followed by the
/// password string written through WriteStdString with its flag set to false.
/// </summary>
public class MyTowerPartyEnterRequestPacket : RequestPacket
{
	private long outMyTowerPartyNo;
	private string outPassword;

	public MyTowerPartyEnterRequestPacket(long myTowerPartyNo, string password)
	{
		this.outMyTowerPartyNo = myTowerPartyNo;
		this.outPassword = password;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_PARTY_ENTER; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(outMyTowerPartyNo);
		request.WriteStdString(outPassword, false);
	}
}
