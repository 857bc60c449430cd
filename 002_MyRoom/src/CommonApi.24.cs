using System;

using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;




public partial class CommonApi:CommonUtil
{

	/// <summary>
	/// Opens a socket and authenticates, cycling through trying_hostS until a result ends the loop.
	/// dst always gets the last AuthResponse, which may be null, and the socket, which is null
	/// unless the last attempt left it open.
	/// </summary>
	static public IEnumerator connectServerAuthSecuringTcp(Action<AuthResponse, TcpSocketWrapper> dst,MonoBehaviour corutineHolder,AccountInfo accinfo,HostAndPort[] trying_hostS,float eachTimeout) {
		
		isLastAuthGm = false;
		AuthResponse authResult = null;
		TcpSocketWrapper socket = null;
		
		float start = Time.time;
		// Caps host attempts at three, or fewer with a single host: one host gives Math.Min(3, 2)
		// = 2, three hosts give Math.Min(3, 6) = 3.
		int connectTryMax = Math.Min(3, trying_hostS.Length*2);
		int host_index = 0;
		int retryNumber = 0;
		int waitingCount = 0;
		// The time limit is fixed at the first per-try timeout. The later growth of eachTimeout
		// lengthens each exchange but not this limit.
		float timeout = eachTimeout;
		
		// An empty unique_id skips the loop entirely, so dst gets (null, null).
		while(!String.IsNullOrEmpty(accinfo.unique_id))
		{
			// The modulo wraps host_index back to the first host once every entry has been tried.
			HostAndPort host = trying_hostS[host_index % trying_hostS.Length];
			
			// The previous attempt's socket is closed before a new one replaces it, so each pass
			// holds at most one open connection.
			if(socket != null)
				socket.closeSocket();
			
			socket = new TcpSocketWrapper();
			
			// If setup fails the socket is dropped and the exchange is skipped. authResult stays
			// null, so this counts as a failed host attempt.
			if(!socket.setupSocket(host.host,host.port))
			{
				socket = null;
				// On the development server the pause before moving on is ten seconds instead of
				// one.
				yield return new WaitForSeconds(GameSystemBase.isDevelopServer ? 10 : 1);
			}
			
			// Cleared so a response from an earlier pass cannot be mistaken for this attempt's
			// result.
			authResult = null;
			
			if(socket != null)
			{
				yield return corutineHolder.StartCoroutine(
					socket.exchangePaketTask<AuthResponse>(
						(AuthResponse obj,Exception e) => authResult = obj
						,new AuthRequest(accinfo,ServerInfo.currentServerInfo.proxyWebSiteCode),eachTimeout
					)
				);
				
				// Result 16 keeps the socket open. Result 3 also keeps it when gmFlag is set.
				// Every other outcome closes the socket and hands null to dst.
				if(authResult == null || authResult.inResult != 16)
				{
					if(authResult == null || authResult.inResult != 3 || !authResult.gmFlag)
					{
						socket.closeSocket();
						socket = null;
					}
				}
			}
			
			if(authResult == null)
			{
				// Only a missing response moves on to the next host. Results 4 and 5 retry the
				// same host.
				host_index++;
				
				// Both conditions must hold to give up. Having used connectTryMax hosts is not
				// enough while time remains, and running out of time is not enough while host
				// attempts remain.
				if(host_index >= connectTryMax && Time.time - start >= timeout)
					break;
				
				// Each failed host gives the next exchange three more seconds, for example 5, 8,
				// 11 when eachTimeout starts at 5.
				eachTimeout += 3;
				// A failed host resets the result-4 count, so each new host gets its own five
				// waits.
				waitingCount = 0;
			}
			else if(authResult.inResult == 4 && waitingCount < 5)
			{
				// Result 4 retries the same host at most five times in a row. After that the final
				// else ends the loop.
				waitingCount++;
			}
			else if(authResult.inResult == 5 && retryNumber < 5)
			{
				// Result 5 refreshes the token, waits for it, and then authenticates again, at
				// most five times per call.
				yield return  Torrelix.Context.AlvotoAuthService.RefreshToken(
					((bool res)=>{
						// The stored token changes only when the refresh succeeds. Otherwise the
						// retry reuses the old default token.
						if(res) AccountInfo.default_garnorex_token = Torrelix.Context.AlvotoAuthService.garnorexToken;
					})
				);
				
				// Copied even when the refresh failed, so accinfo always carries the current
				// default token.
				accinfo.token = AccountInfo.default_garnorex_token;
				retryNumber++;
			}
			else
			{
				// Any other result ends the loop with that result, whether it succeeded or failed.
				// This includes 16, and also 4 or 5 once their retries are used up.
				break;
			}
		}
		
		// The GM flag is set from the final response and stays false when no response arrived.
		if(authResult != null)
			isLastAuthGm = authResult.gmFlag;
		
		if(dst != null)
			dst(authResult,socket);
		
	}
	
	
	static public IEnumerator sendAchieveGainAll(Action<AchieveGainAllResponsePacket> dst, MonoBehaviour parent){
		
		return NetManager.inst.Send<AchieveGainAllRequest, AchieveGainAllResponsePacket>(
			new AchieveGainAllRequest()
		).corutine(
			(AchieveGainAllResponsePacket obj)=>{
				dst(obj);
			}
		);
		
	}
	
	static public IEnumerator authSendRequestAndWaitResponse(Action<ServerApiResult> dst,MonoBehaviour corutineHolder,bool retryNever,AccountInfo accinfo){
		
		// Wraps the two-argument overload and drops its int value.
		return authSendRequestAndWaitResponse(
			(ServerApiResult res, int any_num)=>{
				dst(res);
			}
			,corutineHolder
			,retryNever
			,accinfo
		);
		
	}
	

	static public IEnumerator sendPetSell(Action<ServerApiResult,int> dst, MonoBehaviour parent, int reserve_uidS){
		
		return NetManager.inst.Send<PetSellRequest, PetSellResponse>(
			new PetSellRequest(reserve_uidS)
		).corutine(
			(PetSellResponse obj)=>{
				dst(obj.result,obj.sum_price);
			}
		);
		
	}
	
	//ペットのステータス変更
	static public IEnumerator sendPetChangeState(Action<ServerApiResult> dst, MonoBehaviour parent, int reserve_uid, int address, PetStateEnum state){
			
			return NetManager.inst.Send<PetChangeStateRequest, PetChangeStateResponse>(
				new PetChangeStateRequest(reserve_uid, (byte)address, (byte)state)
			).corutine(
				(PetChangeStateResponse obj)=>{
					dst(obj.result);
				}
			);
		
	}
    
	//ペット移動
	static public IEnumerator sendPetMove(Action<ServerApiResult> dst, MonoBehaviour parent, int move_uid, int start_address, int end_address){
		
		return NetManager.inst.Send<PetChangeAddrRequest, PetChangeStateResponse>(
            new PetChangeAddrRequest(start_address, end_address, move_uid)
		).corutine(
			(PetChangeStateResponse obj)=>{
				dst(obj.result);
			}
		);
		
	}
    
	static public IEnumerator sendPetListing(Action<PetData[]> dst, MonoBehaviour parent){
		
		return NetManager.inst.Send<PetListingRequest, PetListingResponse>(
			new PetListingRequest()
		).corutine(
			(PetListingResponse obj)=>{
				dst(obj.infoS);
			}
		);
		
	}

	
	static public IEnumerator sendPetDrawAllFromShop(Action<ServerApiResult> dst, MonoBehaviour parent, int reserve_uid,bool is_extra){
		
		return NetManager.inst.Send<PetDrawAllFromShopRequest, PetDrawAllFromShopResponse>(
            new PetDrawAllFromShopRequest(reserve_uid, is_extra)
		).corutine(
			(PetDrawAllFromShopResponse obj)=>{
				dst(obj.result);
			}
		);
		
	}
    

	static public IEnumerator sendPetGetStatusEffect(Action<PetGetStatusEffectResponse.Info?> dst, MonoBehaviour parent, int reserve_uid){
		
		return NetManager.inst.Send<PetGetStatusEffectRequest, PetGetStatusEffectResponse>(
            new PetGetStatusEffectRequest(reserve_uid)
		).corutine(
			(PetGetStatusEffectResponse obj)=>{
				dst(obj.info);
			}
		);
		
	}
	

	static public IEnumerator sendPetGetStatusEffectCurrentSetting(Action<PetGetStatusEffectResponse.Info?> dst, MonoBehaviour parent){
		
		return NetManager.inst.Send<PetGetStatusEffectRequest, PetGetStatusEffectResponse>(
			new PetGetStatusEffectRequest()
		).corutine(
			(PetGetStatusEffectResponse obj)=>{
				dst(obj.info);
			}
		);
		
	}

	
	static public IEnumerator sendPetFeed(Action<ServerApiResult> dst, MonoBehaviour parent, int reserve_uid){
		
		return NetManager.inst.Send<PetFeedRequest, PetFeedResponse>(
            new PetFeedRequest(reserve_uid)
		).corutine(
			(PetFeedResponse obj)=>{
				dst(obj.result);
			}
		);
		
	}
		
	static public IEnumerator sendPetMix(Action<ServerApiResult,bool> dst, MonoBehaviour parent, int tartet_uid, int material_uidS){
		
		return NetManager.inst.Send<PetMixRequest, PetMixResponse>(
            new PetMixRequest(tartet_uid, material_uidS)
		).corutine(
			(PetMixResponse obj)=>{
				dst(obj.result, obj.critical_suc);
			}
		);
		
	}
		
	/// <summary>
	/// Same request as the overload above, but this one reports level, experience and cost instead
	/// of the critical flag.
	/// </summary>
	static public IEnumerator sendPetMix(Action<ServerApiResult,int,int,int> dst, MonoBehaviour parent, int tartet_uid, int material_uidS){
		
		return NetManager.inst.Send<PetMixRequest, PetMixResponse>(
            new PetMixRequest(tartet_uid, material_uidS)
		).corutine(
			(PetMixResponse obj)=>{
				dst(obj.result, obj.after_lv, obj.gain_exp, obj.cost_money);
			}
		);
		
	}

    
	static public IEnumerator sendPetEvolve(Action<ServerApiResult> dst, MonoBehaviour parent, int target_uid, int material_uid){
		
		return NetManager.inst.Send<PetEvolveRequest, PetEvolveResponse>(
            new PetEvolveRequest(target_uid, material_uid)
		).corutine(
			(PetEvolveResponse obj)=>{
				dst(obj.result);
			}
		);
		
	}
	
	static public IEnumerator sendPetCollectionListing(Action<PetCollectionData[]> dst, MonoBehaviour parent){
		
		return NetManager.inst.Send<PetCollectionListingRequest, PetCollectionListingResponse>(
			new PetCollectionListingRequest()
		).corutine(
			(PetCollectionListingResponse obj)=>{
				dst(obj.infoS);
			}
		);
		
	}


	static public IEnumerator sendPetDrawSpecialEvent(Action<ServerApiResult> dst, MonoBehaviour parent, int reserve_uid){
		return NetManager.inst.Send<PetDrawSpecialEventRequest, PetDrawSpecialEventResponse>
			(new PetDrawSpecialEventRequest(reserve_uid)).corutine(
			(PetDrawSpecialEventResponse obj)=>{
				dst(obj.result);
			}
		);
		
	}


	/// <summary>
	/// The reply's first field is parsed as an int. A non-numeric field throws in the callback.
	/// </summary>
	static public IEnumerator worldOverInfoGetOfMarks_itemid_1000to1023(Action<int> dst, MonoBehaviour parent)
	{
		return corePacketCallFactory(
			(string[] res) =>
			{
				dst(int.Parse(res[0]));
			},
			parent
			,"txa:0WQuFItzO0RMpHJLR5oxEowp7pw8"
		);
	}

	/// <summary>
	/// slot_index and value are sent as strings ahead of the command tag. The reply's first two
	/// fields are parsed as ints.
	/// </summary>
	static public IEnumerator worldOverInfoSetOfMarks_itemid_1000to1023(Action<int,int> dst, MonoBehaviour parent, int slot_index, int value)
	{
		return corePacketCallFactory(
			(string[] res) =>
			{
				dst(int.Parse(res[0]),int.Parse(res[1]));
			},
			parent
			,slot_index.ToString()
			,value.ToString()
			,"txa:0WQuFItzO0RMpHJLR5oxEowp7pw8"
		);
	}

	static public IEnumerator sendWorldOverCopy(Action<ServerApiResult> dst, MonoBehaviour parent, int value)
	{
		
		return NetManager.inst.Send<WorldOverCopyRequest,WorldOverCopyResponse>(new WorldOverCopyRequest(value)).corutine(
			(WorldOverCopyResponse obj)=>{
				dst(obj.result);
			}
		);
		
	}

	/// <summary>
	/// Sends the same request as sendWorldOverCopy.
	/// </summary>
	static public IEnumerator sendWorldOverCopyQuestCommand(Action<ServerApiResult> dst, MonoBehaviour parent, int value)
	{
		
		return NetManager.inst.Send<WorldOverCopyRequest,WorldOverCopyResponse>(new WorldOverCopyRequest(value)).corutine(
			(WorldOverCopyResponse obj)=>{
				dst(obj.result);
			}
		);

	}

	static public IEnumerator sendWorldOverCopy2(Action<ServerApiResult> dst, MonoBehaviour parent, int value)
	{
		
		return NetManager.inst.Send<WorldOverCopy2Request,WorldOverCopy2Response>(new WorldOverCopy2Request(value)).corutine(
			(WorldOverCopy2Response obj)=>{
				dst(obj.result);
			}
		);

	}




	
	public static IEnumerator worldOverInfoGet(Action<ServerApiResult,WvwSimpleCopyCharacterInfo?> dst , MonoBehaviour parent)
	{
		
		return NetManager.inst.Send<WorldOverInfoGetRequest,WorldOverInfoGetResponse>(new WorldOverInfoGetRequest()).corutine(
			(WorldOverInfoGetResponse obj)=>{
				dst(obj.result, obj.info);
			}
		);

	}

	
	public static IEnumerator worldOverInfoSet(Action<ServerApiResult> dst , MonoBehaviour parent, WvwSimpleCopyCharacterInfo info)
	{
		return NetManager.inst.Send<WorldOverInfoSetRequest,WorldOverInfoSetResponse>(new WorldOverInfoSetRequest(info)).corutine(
			(WorldOverInfoSetResponse obj)=>{
				dst(obj.result);
			}
		);
	}

	
	public static IEnumerator sendUserRaidStartUID(Action<UserRaidStartUIDResponsePacket> dst , MonoBehaviour parent, int value)
	{
		return NetManager.inst.Send<UserRaidStartUIDRequestPacket,UserRaidStartUIDResponsePacket>(new UserRaidStartUIDRequestPacket(value)).corutine(
			(UserRaidStartUIDResponsePacket obj)=>{
				dst(obj);
			}
		);

	}

	
	public static IEnumerator sendUserRaidAccept(Action<ServerApiResult,MapApiResult> dst , MonoBehaviour parent, TStatusData td, long mtd_uid, TCharacterData mmd, TRaidData rdata, int map_uid, int groupCount, int location)
	{
		return NetManager.inst.Send<PvpMakeRoomRequest,PvpMakeRoomResponsePacket>(new PvpMakeRoomRequest(td, mtd_uid, mmd, rdata, map_uid,groupCount, location)).corutine(
			(PvpMakeRoomResponsePacket obj)=>{
				dst(obj.result, obj.result_as_mapapi);
			}
		);

	}

	
	public static IEnumerator sendUserRaidPvpListRoom(Action<long,PvpRoomInfo[]> dst , MonoBehaviour parent, int map_uid, long mtd_uid)
	{
		
		return NetManager.inst.Send<PvpListRoomRequestPacket,PvpListRoomResponsePacket>(new PvpListRoomRequestPacket(map_uid,mtd_uid)).corutine(
			(PvpListRoomResponsePacket obj)=>{
				dst(obj.reserve_map_uid,obj.infoS);
			}
		);

	}

	
	public static IEnumerator sendUserRaidReward(Action<UserRaidRewardResponsePacket> dst , MonoBehaviour parent)
	{
		
		return NetManager.inst.Send<UserRaidRewardRequestPacket,UserRaidRewardResponsePacket>(new UserRaidRewardRequestPacket()).corutine(
			(UserRaidRewardResponsePacket obj)=>{
				dst(obj);
			}
		);

	}

	
	public static IEnumerator sendUserRaidCancel(Action<UserRaidAcceptResponsePacket> dst , MonoBehaviour parent, long mtd_uid)
	{
		// The false, mtd_uid, -1 arguments build the accept request used for cancelling.
		return NetManager.inst.Send<UserRaidAcceptRequestPacket,UserRaidAcceptResponsePacket>(new UserRaidAcceptRequestPacket(false,mtd_uid,-1)).corutine(
			(UserRaidAcceptResponsePacket obj)=>{
				dst(obj);
			}
		);

	}

	
	public static IEnumerator sendUserRaidInfo(Action<UserRaidInfoResponsePacket> dst , MonoBehaviour parent)
	{
		return NetManager.inst.Send<UserRaidInfoRequestPacket, UserRaidInfoResponsePacket>(new UserRaidInfoRequestPacket()).corutine(
			(UserRaidInfoResponsePacket obj)=>{
				dst(obj);
			}
		);

	}


	/// <summary>
	/// The filter accepts only a response for the requested item_uid, so replies for other items
	/// are ignored.
	/// </summary>
	static public IEnumerator getItem(Action<GetItemStatusResponse> dst, MonoBehaviour parent, long item_uid){
		
		return NetManager.inst.Send<GetItemStatusRequest, GetItemStatusResponse>(new GetItemStatusRequest(item_uid)).corutine(
			(GetItemStatusResponse obj)=>{
				dst(obj);
				
			}
			,(GetItemStatusResponse obj)=>{
				return obj.item_uid == item_uid;
				
			}
			
		);
		
	}

	static public IEnumerator build_arosal(Action<ServerApiResult,bool> dst,MonoBehaviour parent, long item_uid, Nullable<int> UsedArosalTicket, AymArosal data, params int[] addUseItemCount)
	{
		
		return NetManager.inst.Send<BuildArosalRequest, BuildArosalResponse>(new BuildArosalRequest(item_uid,UsedArosalTicket,data,addUseItemCount)).corutine(

			(BuildArosalResponse obj)=>
			{
				dst(obj.result,obj.sucess);
			}

		);

	}



	
	static public IEnumerator sendGacha_01(Action<GameGachaDoResponse> dst,MonoBehaviour parent,GameGachaDoGachaId gachaid)
	{
		
		return NetManager.inst.Send<GameGachaDoRequest,GameGachaDoResponse>(new GameGachaDoRequest(gachaid)).corutine(
			(GameGachaDoResponse obj)=>{
				dst(obj);
			}
		);
		
	}

	
	static public IEnumerator sendGachaListLineup(Action<int[]> dst,MonoBehaviour parent,GameGachaDoGachaId gachaid)
	{
		
		return NetManager.inst.Send<GameGachaListLineupRequest,GameGachaListLineupResponse>(new GameGachaListLineupRequest(gachaid)).corutine(
			(GameGachaListLineupResponse obj)=>{
				// Reduces the lineup to item numbers in server order. An empty dataS gives an
				// empty array.
				int[] ItemNoArray = new int[obj.dataS.Length];
				for(int i=0;i<ItemNoArray.Length;i++)
				ItemNoArray[i] = obj.dataS[i].item_no;
				dst(ItemNoArray);
			}
		);
		
	}

	
	static public IEnumerator sendGachaListLineup(Action<GameGachaListLineupResponse.LineupData[]> dst,MonoBehaviour parent,GameGachaDoGachaId gachaid)
	{
		
		return NetManager.inst.Send<GameGachaListLineupRequest,GameGachaListLineupResponse>(new GameGachaListLineupRequest(gachaid)).corutine(
			(GameGachaListLineupResponse obj)=>{
				dst(obj.dataS);
			}
		);
		
	}
	
	
	
	static public IEnumerator sendTutorialFin(Action<ServerApiResult> dst,MonoBehaviour parent)
	{
		return corePacketCallFactory(
			(string[] res) =>
			{
				// The first reply field is cast straight to ServerApiResult, so values the enum
				// does not define pass through unchecked.
				dst((ServerApiResult)(int.Parse(res[0])));
			}
			,parent
			,"usr:swshv6wl4RH2PwJIJqEN4HQkpqfw4rkP"
		); 
		
	}
	


	static public IEnumerator sendItemTypeEnhanse(Action<ServerApiResult> dst,MonoBehaviour parent, stat_type status, int slot)
	{
		return NetManager.inst.Send<ItemTypeEnhancesRequest, ItemTypeEnhancesResponse>(new ItemTypeEnhancesRequest(status, slot)).corutine(
			(ItemTypeEnhancesResponse obj)=>{
				dst(obj.result);
			}
		);

	}


	
	/// <summary>
	/// Course info is refreshed before the page limit is read, so the limit reflects current
	/// courses.
	/// </summary>
	static public IEnumerator sendCharacterMypageStatus(Action<int> dst,MonoBehaviour parent)
	{
		
		// Auth is opened here only when none is active, and closed again only by this call.
		bool isNotAuthLogin = NetManager.inst.isAuthLogin == false;
		
		if(isNotAuthLogin)
			yield return NetManager.inst.StartAuth();
		
		yield return parent.StartCoroutine(
			MyPageCourseInfo.UpdateCourseInfo(
				(bool obj)=>{
				}
				,parent
			)
		);
		// Three is used when the callback never assigns a value.
		int shortcutPageMax = 3;
		yield return MyPageCourseInfo.GetEnableCourseType_1Day(
			(int _shortcutPageMax)=>{
				shortcutPageMax = _shortcutPageMax;
			}
			
			,AccountInfo.inst.user_course_types
		);
		
		if(isNotAuthLogin)
			NetManager.inst.EndAuth();
		
		dst(shortcutPageMax);
	}


}
