/// <summary>
/// マイルーム退室通知: the server's notice to a visitor whom the room's owner sent out.
/// </summary>
public class MyRoomKickedOutNotifyResponsePacket : ResponsePacket
{
	public string message = string.Empty;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		message = response.ReadStdString(true);
		return true;
	}
}
