/*
 * Sends a batch of friend character numbers under PACKET_TYPE_MYROOM_REMOVE_FRIENDS as an int
 * count followed by one int per entry, in list order.
 */
using System.Collections.Generic;

public class MyRoomRemoveFriendsRequestPacket : RequestPacket
{
	private List<int> friend_character_nos;

	/// <summary>
	/// The list is kept by reference, so caller edits made before writing are sent. The params
	/// overload copies the array into a new list.
	/// </summary>
	public MyRoomRemoveFriendsRequestPacket(List<int> friend_character_nos)
	{
		this.friend_character_nos = friend_character_nos;
	}

	public MyRoomRemoveFriendsRequestPacket(params int[] friend_character_nos)
	{
		this.friend_character_nos = new List<int>(friend_character_nos);
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_REMOVE_FRIENDS; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(friend_character_nos.Count);
		foreach (int friend_character_no in friend_character_nos)
		{
			request.WriteInt(friend_character_no);
		}
	}
}
