/// <summary>
/// The fort battle's room state: 0 while the player is not in the battle's room.
/// </summary>
public class SiegeFortRoomStateResponsePacket : ResponsePacket
{
	public int state;

	public override bool ReadResponse(BinaryInputStream response)
	{
		state = response.ReadInt();
		return true;
	}
}
