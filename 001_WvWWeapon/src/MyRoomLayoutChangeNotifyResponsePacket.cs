/// <summary>
/// マイルーム配置更新通知: the owner of the room being visited published a new layout (no body).
/// </summary>
public class MyRoomLayoutChangeNotifyResponsePacket : ResponsePacket
{
	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		return true;
	}
}
