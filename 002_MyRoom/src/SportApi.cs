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
	/// Lists sport rooms with sport number 0; use the overload below for a specific sport.
	/// </summary>
	public static Coroutine ListRoomStart(Action<long, PvpRoomInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate(PvpListRoomResponsePacket obj)
		{
			// The caller receives the wait time and the room array separately instead of
			// the whole packet.
			dst(obj.waitTime, obj.rooms);
		}, PvpListRequest(false, 0, PvpRoomMode.Sport, 0));
	}

	public static Coroutine ListRoomStart(Action<long, PvpRoomInfo[]> dst, int sportNo)
	{
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate(PvpListRoomResponsePacket obj)
		{
			dst(obj.waitTime, obj.rooms);
		}, PvpListRequest(false, 0, PvpRoomMode.Sport, sportNo));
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
