using System;
using UnityEngine;

public static class SportApi
{
	public static Coroutine GetRoundInfo(Action<SportGetRoundInfoResponse> dst)
	{
		return NetManager.inst.ExchangePacket<SportGetRoundInfoResponse>(delegate(SportGetRoundInfoResponse obj)
		{
			dst(obj);
		}, SportGetRoundInfoRequest());
	}

	/// <summary>
	/// Lists guild-battle rooms with sport number 0; use the overload below for a specific sport.
	/// </summary>
	public static Coroutine ListRoomStart(Action<long, PvpRoomInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate(PvpListRoomResponsePacket obj)
		{
			// The caller receives the reserved map uid and the room array separately instead of
			// the whole packet.
			dst(obj.reserve_map_uid, obj.infoS);
		}, PvpListRequest(false, 0, PvpRoomMode.GUILD_BATTLE, 0));
	}

	public static Coroutine ListRoomStart(Action<long, PvpRoomInfo[]> dst, int sportNo)
	{
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate(PvpListRoomResponsePacket obj)
		{
			dst(obj.reserve_map_uid, obj.infoS);
		}, PvpListRequest(false, 0, PvpRoomMode.GUILD_BATTLE, sportNo));
	}

	internal static SportGetRoundInfoRequest SportGetRoundInfoRequest()
	{
		return new SportGetRoundInfoRequest();
	}

	/// <summary>
	/// roomForStatus and roomId are passed as false and 0 by both ListRoomStart overloads.
	/// </summary>
	internal static PvpListRequest PvpListRequest(bool roomForStatus, int roomId, PvpRoomMode roomMode, int sportNo)
	{
		return new PvpListRequest(roomForStatus, roomId, roomMode, sportNo);
	}
}
