/// <summary>
/// A battle-room notice: start, finish, stop and the like, as one byte.
/// </summary>
public class PvpNotifyResponsePacket : ResponsePacket
{
	public PvpNotifyType type;

	public override bool ReadResponse(BinaryInputStream response)
	{
		type = (PvpNotifyType)response.ReadByteAsInt();
		return true;
	}
}
