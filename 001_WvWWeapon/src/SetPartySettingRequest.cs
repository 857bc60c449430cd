/// <summary>
/// Changes the party settings: the body is two bools, the share-experience flag first and the
/// level-sync flag second.
/// </summary>
public class SetPartySettingRequest : RequestPacket
{
	private bool isShareExp;
	private bool isLevelSync;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PARTY_SET_SETTING;
		}
	}

	public SetPartySettingRequest(bool isShareExp, bool isLevelSync)
	{
		this.isShareExp = isShareExp;
		this.isLevelSync = isLevelSync;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteBool(isShareExp);
		request.WriteBool(isLevelSync);
	}
}
