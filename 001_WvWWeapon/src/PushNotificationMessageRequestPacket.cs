/// <summary>
/// Sends a push notification message, optionally addressed to a list of character ids and carrying
/// a title.
/// </summary>
public class PushNotificationMessageRequestPacket : RequestPacket
{
	public PushNotificationMessageRequestPacket(string message)
	{
		this.message = message;
	}

	public PushNotificationMessageRequestPacket(string message, int[] charIdList, string title)
	{
		this.message = message;
		this.charIdList = charIdList;
		this.title = title;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PUSH_NOTIFICATION_MESSAGE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// A null list, as left by the one-argument constructor, is sent as count 0 with no ids.
		// For example, {5, 9} writes 2, 5, 9 between the message and the title.
		int num = (this.charIdList != null) ? this.charIdList.Length : 0;
		request.WriteStdString(this.message, true);
		request.WriteInt(num);
		for (int i = 0; i < num; i++)
		{
			request.WriteInt(this.charIdList[i]);
		}
		request.WriteStdString(this.title, true);
	}

	public string message;

	public string title;

	public int[] charIdList;
}
