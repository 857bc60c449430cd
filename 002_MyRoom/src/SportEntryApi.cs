/*
 * Wraps the sport entry flow: reading deadline and entry info, reading and setting members' will,
 * entering, cancelling, listing teams and their members, and signalling ready. Each public method
 * builds its request through a matching internal factory below, hands it to
 * NetManager.inst.ExchangePacket and forwards the typed response to dst; the returned Coroutine
 * can be yielded to wait for it. The two list queries use ExchangePacketWithTrap instead, passing
 * a predicate that compares the response's SportNo or TeamNo with the requested one. The three
 * entry methods differ only in the sport number and player arrays they send.
 */
using System;
using UnityEngine;

public static class SportEntryApi
{
	/// <summary>
	/// Sends the simple deadline request but reads the reply as a SportGetDeadlineInfoResponse.
	/// </summary>
	public static Coroutine GetEntryAmount(Action<SportGetDeadlineInfoResponse> dst)
	{
		return NetManager.inst.ExchangePacket<SportGetDeadlineInfoResponse>(delegate(SportGetDeadlineInfoResponse obj)
		{
			dst(obj);
		}, SportGetSimpleDeadlineInfoRequest());
	}

	public static Coroutine GetMemberWill(Action<SportGetWillResponse> dst, int sportNo)
	{
		return NetManager.inst.ExchangePacket<SportGetWillResponse>(delegate(SportGetWillResponse obj)
		{
			dst(obj);
		}, SportGetMemberWillRequest(sportNo));
	}

	/// <summary>
	/// willOk is sent together with sportNo; the reply is forwarded without being inspected.
	/// </summary>
	public static Coroutine SetWill(Action<SportSetWillResponse> dst, int sportNo, bool willOk)
	{
		return NetManager.inst.ExchangePacket<SportSetWillResponse>(delegate(SportSetWillResponse obj)
		{
			dst(obj);
		}, SportSetWillRequest(sportNo, willOk));
	}

	public static Coroutine GetEntryInfo(Action<SportGetEntryInfoResponse> dst)
	{
		return NetManager.inst.ExchangePacket<SportGetEntryInfoResponse>(delegate(SportGetEntryInfoResponse obj)
		{
			dst(obj);
		}, SportGetEntryInfoRequest());
	}

	/// <summary>
	/// Sends sport number 0 with two empty player arrays, so this entry request names no sport and
	/// no players.
	/// </summary>
	public static Coroutine EntryInspection(Action<SportEntryResponse> dst)
	{
		return NetManager.inst.ExchangePacket<SportEntryResponse>(delegate(SportEntryResponse obj)
		{
			dst(obj);
		}, SportEntryRequest(0, new int[0], new int[0]));
	}

	/// <summary>
	/// Only the main players are sent; the sub-player list always goes out as an empty array.
	/// </summary>
	public static Coroutine EntryPvp(Action<SportEntryResponse> dst, int sportNo, int[] mainPlayerNoS)
	{
		return NetManager.inst.ExchangePacket<SportEntryResponse>(delegate(SportEntryResponse obj)
		{
			dst(obj);
		}, SportEntryRequest(sportNo, mainPlayerNoS, new int[0]));
	}

	/// <summary>
	/// Both arrays are passed on as given, with no length or content checks here.
	/// </summary>
	public static Coroutine EntryGvg(Action<SportEntryResponse> dst, int sportNo, int[] mainPlayerNoS, int[] subPlayerNoS)
	{
		return NetManager.inst.ExchangePacket<SportEntryResponse>(delegate(SportEntryResponse obj)
		{
			dst(obj);
		}, SportEntryRequest(sportNo, mainPlayerNoS, subPlayerNoS));
	}

	public static Coroutine CancelEntry(Action<SportCancelEntryResponse> dst)
	{
		return NetManager.inst.ExchangePacket<SportCancelEntryResponse>(delegate(SportCancelEntryResponse obj)
		{
			dst(obj);
		}, SportCancelEntryRequest());
	}

	/// <summary>
	/// The lambda captures SportNo, so the predicate compares each candidate response with the
	/// number this call asked for.
	/// </summary>
	public static Coroutine GetTeamList(Action<SportGetTeamListResponse> dst, int SportNo)
	{
		return NetManager.inst.ExchangePacketWithTrap<SportGetTeamListResponse>(delegate(SportGetTeamListResponse obj)
		{
			dst(obj);
		}, SportGetTeamListRequest(SportNo), (SportGetTeamListResponse obj) => obj.SportNo == SportNo);
	}

	/// <summary>
	/// Same pattern as GetTeamList, keyed on TeamNo instead of SportNo.
	/// </summary>
	public static Coroutine GetTeamMemberList(Action<SportGetTeamMemberListResponse> dst, int TeamNo)
	{
		return NetManager.inst.ExchangePacketWithTrap<SportGetTeamMemberListResponse>(delegate(SportGetTeamMemberListResponse obj)
		{
			dst(obj);
		}, SportGetTeamMemberListRequest(TeamNo), (SportGetTeamMemberListResponse obj) => obj.TeamNo == TeamNo);
	}

	/// <summary>
	/// A null move_field_no is sent as 0, so omitting the argument and passing 0 build the same
	/// request.
	/// </summary>
	public static Coroutine Ready(Action<SportReadyResponse> dst, int? move_field_no = null)
	{
		return NetManager.inst.ExchangePacket<SportReadyResponse>(delegate(SportReadyResponse obj)
		{
			dst(obj);
		}, SportReadyRequest(move_field_no ?? 0));
	}

	/// <summary>
	/// Each internal factory only calls the request constructor with its arguments unchanged; every
	/// public method above builds its request through one of them.
	/// </summary>
	internal static SportGetSimpleDeadlineInfoRequest SportGetSimpleDeadlineInfoRequest()
	{
		return new SportGetSimpleDeadlineInfoRequest();
	}

	internal static SportGetMemberWillRequest SportGetMemberWillRequest(int sportNo)
	{
		return new SportGetMemberWillRequest(sportNo);
	}

	internal static SportSetWillRequest SportSetWillRequest(int sportNo, bool willOk)
	{
		return new SportSetWillRequest(sportNo, willOk);
	}

	internal static SportGetEntryInfoRequest SportGetEntryInfoRequest()
	{
		return new SportGetEntryInfoRequest();
	}

	internal static SportEntryRequest SportEntryRequest(int sportNo, int[] mainPlayerNoS, int[] subPlayerNoS)
	{
		return new SportEntryRequest(sportNo, mainPlayerNoS, subPlayerNoS);
	}

	internal static SportCancelEntryRequest SportCancelEntryRequest()
	{
		return new SportCancelEntryRequest();
	}

	internal static SportGetTeamListRequest SportGetTeamListRequest(int SportNo)
	{
		return new SportGetTeamListRequest(SportNo);
	}

	internal static SportGetTeamMemberListRequest SportGetTeamMemberListRequest(int TeamNo)
	{
		return new SportGetTeamMemberListRequest(TeamNo);
	}

	internal static SportReadyRequest SportReadyRequest(int move_field_no)
	{
		return new SportReadyRequest(move_field_no);
	}
}
