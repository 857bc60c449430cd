/*
 * Builds the achievement clear list request: the body is a false flag followed by target_no, which
 * stays 0 when the parameterless constructor is used.
 */
using UnityEngine;

public class AchieveClearListRequest : RequestPacket
{
	private int target_no;

	public AchieveClearListRequest()
	{
	}

	public AchieveClearListRequest(int target_no)
	{
		this.target_no = target_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST;
		}
	}

	public void WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteBool(false);	// 閲覧用リスト取得か
		request.WriteInt(target_no);	// target_no
	}
}
