/*
 * Wraps server requests in Unity coroutines that mostly follow one sequence: open an authenticated
 * session with NetManager.StartAuth, send one request and wait for its typed reply with
 * ExchangePacket, then close the session with EndAuth. Each step is yielded, so it finishes before
 * the next one begins. Reply data reaches the caller only through the dst or act callback, which
 * runs inside ExchangePacket's handler before EndAuth. Public void methods start the matching
 * coroutine on this component, while methods returning IEnumerator must be started or yielded by
 * the caller. The prompt listeners open a session with a packet handler and do not close it, and
 * sendKpiSdkWithoutAuth expects a session to be open already.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CommonApi:CommonUtil{


	public static bool debugMode_NoSecure = false;	//ローカルデバッグ用

	static bool CharaNorma = false;
	static List<int> NormaTaskNo = new List<int>();
	/// <summary>
	/// Static, so one list is shared by every CommonApi instance rather than held per component.
	/// </summary>
	public static List<AchieveStatus> NormaInfoList = new List<AchieveStatus>();

	/// <summary>
	/// Finds NetManager with a scene search instead of NetManager.inst. It records isLogin before
	/// StartAuth so that a session already open on entry stays open, and only a session this
	/// coroutine opened is ended. act is called last, with the reply's result or, if the handler
	/// never assigned it, the value 0 cast to PacketResult.
	/// </summary>
	static IEnumerator _DeleteCharaSingle(Action<PacketResult> act ,int playerNo){
		var netManager = (NetManager)UnityEngine.Object.FindObjectOfType(typeof(NetManager));
		var isLogin = netManager.isLogin ;
		yield return netManager.StartAuth();
		// Starts at 0 so act gets a defined value even when the reply handler never runs.
		PacketResult result = 0;
		yield return netManager.ExchangePacket<CharaDelResponse>(
			(obj)=>result = obj.result,
			new CharaDelRequest(playerNo),
			15, 3);
		// Skipped when a session was already open on entry, which leaves that session to whoever
		// opened it.
		if(!isLogin)
			netManager.EndAuth();
		act(result);
	}
	//カード購入
	public void BuyGachaCo(Action<ServerApiResult> dst){
		// Returns at once, and dst runs later, once the server reply has arrived and been handled.
		StartCoroutine(BuyGacha(dst));
	}

	public  IEnumerator BuyGacha(Action<ServerApiResult> dst){
		yield return NetManager.inst.StartAuth();
		// The packet exchange below begins only after the auth has finished.

		yield return NetManager.inst.ExchangePacket<BuyResponsePacket>(
			(packet) => {
				dst(packet.result);
			},
			new BuyRequestPacket()
		);
		// Reached only after the exchange has finished, so the session is closed after
		// the reply has been handled.
		NetManager.inst.EndAuth();
	}

	//カードフェイス選択通信
	public void SelFaceCo(Action<ServerApiResult> dst){
		StartCoroutine(SelFace(dst));
	}
	/// <summary>
	/// Static, so it can be yielded without a CommonApi instance; SelFaceCo runs it on this
	/// component instead.
	/// </summary>
	public static IEnumerator SelFace(Action<ServerApiResult> dst){
		yield return NetManager.inst.StartAuth();

		yield return NetManager.inst.ExchangePacket<SelResponsePacket>(
			(packet) => {
				dst(packet.result);
			},
			new SelRequestPacket()
		);
		NetManager.inst.EndAuth();
	}
	//カード売却通信
	public void CardSell(int item_no,Action<SellSomeItemsResponsePacket> dst){
		StartCoroutine(startCardSell(item_no,dst));
	}
	/// <summary>
	/// Wraps the single item number in a one-element array because the sell request takes an array
	/// of items. dst receives the whole response packet, not just its result.
	/// </summary>
	IEnumerator startCardSell(int item_no,Action<SellSomeItemsResponsePacket> dst){
		int[] item_numbers = { item_no };
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<SellSomeItemsResponsePacket>(
			(packet) => {
				dst(packet);
			},
			new SellSomeItemsRequestPacket(item_numbers)
		);
		NetManager.inst.EndAuth();
	}

	public void CardSellComp(int item_no,Action<SellSomeItemsResponsePacket> dst){
		StartCoroutine(startCardSellComp(item_no,dst));
	}

	/// <summary>
	/// Sends the same single-item SellSomeItemsRequestPacket as startCardSell and also hands dst
	/// the whole response.
	/// </summary>
	IEnumerator startCardSellComp(int item_no,Action<SellSomeItemsResponsePacket> dst){
		int[] item_numbers = { item_no };
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<SellSomeItemsResponsePacket>(
			(packet) => {
				dst(packet);
			},
			new SellSomeItemsRequestPacket(item_numbers)
		);
		NetManager.inst.EndAuth();
	}

	//KPI SDKフラグ送信通信
	public void SendSdk(KpiEventRequest.KpiType kpi_type){
		StartCoroutine(sendKpiSdk(kpi_type));
	}
	public IEnumerator sendKpiSdk(KpiEventRequest.KpiType kpi_type){
		// Unity runs each yielded coroutine to completion before the next line runs.
		// Both nulls leave the handler and host list unset.
		yield return NetManager.inst.StartAuth(null, null, true);
		// The reply handler is empty, so the response is awaited but its contents are discarded
		// and nothing reports the outcome; 5 is passed to ExchangePacket unchanged.
		yield return NetManager.inst.ExchangePacket<KpiEventRespons>(
			(packet) => {
			},
			new KpiEventRequest(kpi_type),
			5
		);

		NetManager.inst.EndAuth();
	}

	public void SendSdk(KpiEventRequest.KpiType kpi_type,HostAndPort? connectTo ,Action<bool> dst){
		StartCoroutine(sendKpiSdk(kpi_type,connectTo,dst));
	}

		/// <summary>
		/// Unlike the parameterless overload, this one captures a flag from StartAuth's callback
		/// and reports it to dst.
		/// </summary>
		public IEnumerator sendKpiSdk(KpiEventRequest.KpiType kpi_type,HostAndPort? connectTo ,Action<bool> dst){
		// Stays false if StartAuth never invokes its callback, and dst then receives false.
		var gmFlag = false;
		// A supplied host becomes a one-element host array. With no host, null is passed, which
		// matches the parameterless overload.
		if( connectTo.HasValue ){
			yield return NetManager.inst.StartAuth((temp_result, temp_gmFlag) => {
				gmFlag = temp_gmFlag;
			}, new HostAndPort[]{ connectTo.Value }, true);
		}else{
			yield return NetManager.inst.StartAuth((temp_result, temp_gmFlag) => {
				gmFlag = temp_gmFlag;
			}, null, true);
		}

		yield return NetManager.inst.ExchangePacket<KpiEventRespons>(
			(packet) => {
			},
			new KpiEventRequest(kpi_type),
			5
		);

		NetManager.inst.EndAuth();
		// Runs after EndAuth, so dst is called with the session already closed.
		dst( gmFlag );

	}

	//KPI SDKフラグ送信通信（認証済み）
	public IEnumerator sendKpiSdkWithoutAuth(KpiEventRequest.KpiType kpi_type){
		// Makes no StartAuth or EndAuth call, so the caller must already hold an open session and
		// stays responsible for closing it.
		yield return NetManager.inst.ExchangePacket<KpiEventRespons>(
			(packet) => {
			},
			new KpiEventRequest(kpi_type),
			5
		);
	}

	//編成設定送信
	public IEnumerator SetPartySet(Action<ServerApiResult> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<SetPartySettingRespons>(
			(obj)=>{
				dst(obj.result);
			},
			new SetPartySettingRequest()
		);
		NetManager.inst.EndAuth();
	}

	//編成設定取得
	public IEnumerator GetPartySet(Action<ServerApiResult, bool,bool> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<GetPartySettingRespons>(
			(obj)=>{
				// Passes the result and two flags from the reply, in the order result, IsShareExp,
				// IsLevelSync.
				dst(obj.Result,obj.IsShareExp,obj.IsLevelSync);
			},
			new GetPartySettingRequest()
		);
		NetManager.inst.EndAuth();
	}

	//フレンド依頼
	public void FriendAsk(int charactor_no,Action<ServerApiResult,bool> dst){
		StartCoroutine(startFriendAsk(charactor_no,dst));
	}

	IEnumerator startFriendAsk(int charactor_no,Action<ServerApiResult,bool> dst){
		yield return NetManager.inst.StartAuth();
		// The last argument filters replies: only a FriendAskRespons whose charactor_no equals the
		// requested one completes this exchange. The request carries string.Empty as its second
		// argument.
		yield return NetManager.inst.ExchangePacket<FriendAskRespons>(
			(obj)=>{
				dst(obj.result,obj.userResult);
			},
			new FrinedAskRequest(charactor_no, string.Empty),
			(obj)=> obj.charactor_no == charactor_no
		);
		NetManager.inst.EndAuth();
	}

	//フレンド　応答
	public void FriendAnser(int charactor_no,int answer,Action<ServerApiResult> dst){
		StartCoroutine(startFriendAnser(charactor_no,answer,dst));
	}

	IEnumerator startFriendAnser(int charactor_no,int answer,Action<ServerApiResult> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<FriendAnswerRespons>(
			(obj)=>{
				dst(obj.result);
			},
			new FrinedAnswerRequest(charactor_no,answer)
		);
		NetManager.inst.EndAuth();
	}

	//フレンド削除
	public void FriendDel(int charactor_no,Action<ServerApiResult> dst){
		StartCoroutine(startFriendDel(charactor_no,dst));
	}

	IEnumerator startFriendDel(int charactor_no,Action<ServerApiResult> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<FriendDelRespons>(
			(obj)=>{
				dst(obj.result);
			},
			new FrinedDelRequest(charactor_no)
		);
		NetManager.inst.EndAuth();
	}

	//フレンド情報取得
	public void FriendInfoGet(Action<FriendInfo[]> dst){
		StartCoroutine(startFriendInfoGet(dst));
	}

	IEnumerator startFriendInfoGet(Action<FriendInfo[]> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<FriendInfoResponsePacket>(
			(obj)=>{
				dst(obj.infoS);
			},
			new FriendInfoRequestPacket()
		);
		NetManager.inst.EndAuth();
	}

	//フレンド依頼通知
	public IEnumerator FriendPrompt(Action<FriendPromptRespons> dst){
		// Opens a session with a handler for FriendPromptRespons and makes no ExchangePacket or
		// EndAuth call, so the session is left open when this coroutine ends. dst runs for each
		// packet given to that handler that is a FriendPromptRespons.
		yield return NetManager.inst.StartAuth(
			CommonApi.convPacketType<FriendPromptRespons>(),
			(paketType, packet) =>
			{
				// The type check guards the cast, so any other packet passed to the handler is
				// ignored instead of throwing InvalidCastException.
				if (packet is FriendPromptRespons)
				{
					dst((FriendPromptRespons)packet);
				}
			}
		);
	}

	//パーティー招待
	public void PartyInviteAsk(int charactor_no,Action<ServerApiResult,bool> dst){
		StartCoroutine(startPartyInviteAsk(charactor_no,dst));
	}

	IEnumerator startPartyInviteAsk(int charactor_no,Action<ServerApiResult,bool> dst){
		yield return NetManager.inst.StartAuth();
		// Uses the same charactor_no filter as startFriendAsk, so a reply for a different
		// character does not complete this invite.
		yield return NetManager.inst.ExchangePacket<PartyInviteAskRespons>(
			(obj)=>{
				dst(obj.result,obj.userResult);
			},
			new PartyInviteAskRequest(charactor_no),
			(obj)=> obj.charactor_no == charactor_no
		);
		NetManager.inst.EndAuth();
	}

	//パーティー招待　応答
	public void PartyInviteAnswer(int charactor_no,int answer,Action<ServerApiResult> dst){
		StartCoroutine(startPartyInviteAnswer(charactor_no,answer,dst));
	}

	IEnumerator startPartyInviteAnswer(int charactor_no,int answer,Action<ServerApiResult> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<PartyInviteAnswerRespons>(
			(obj)=>{
				dst(obj.result);
			},
			new PartyInviteAnswerRequest(charactor_no,answer)
		);
		NetManager.inst.EndAuth();
	}

	//パーティー招待通知
	public IEnumerator PartyInvitePrompt(Action<PartyInvitePromptRespons> dst){
		// Follows the same listener pattern as FriendPrompt, but for PartyInvitePromptRespons;
		// here too the session is not closed.
		yield return NetManager.inst.StartAuth(
			CommonApi.convPacketType<PartyInvitePromptRespons>(),
			(paketType, packet) =>
			{
				if (packet is PartyInvitePromptRespons)
				{
					dst((PartyInvitePromptRespons)packet);
				}
			}
		);
	}

	//パーティー情報取得
	public IEnumerator PartyInfo(Action<PartyMemberInfo[],PartyMemberInfo> dst){
		// The three PartyInfo overloads send the same request and differ only in how much of
		// PartyInfoResponse they pass on. This one passes the members and the leader.
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<PartyInfoResponse>(
			(obj)=>{
				dst(obj.memberInfoS,obj.leaderInfo);
			},
			new PartyInfoRequest()
		);
		NetManager.inst.EndAuth();
	}

	public IEnumerator PartyInfo(Action<PartyMemberInfo[],PartyMemberInfo,bool> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<PartyInfoResponse>(
			(obj)=>{
				// party_type becomes a bool that is true only when it equals 1; any other value, 0
				// included, gives false.
				dst(obj.memberInfoS,obj.leaderInfo,obj.party_type == 1);
			},
			new PartyInfoRequest()
		);
		NetManager.inst.EndAuth();
	}

	public IEnumerator PartyInfo(Action<PartyMemberInfo[],PartyMemberInfo,bool,long> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<PartyInfoResponse>(
			(obj)=>{
				// Adds party_id as a long after the three values of the previous overload.
				dst(obj.memberInfoS,obj.leaderInfo,obj.party_type == 1,obj.party_id);
			},
			new PartyInfoRequest()
		);
		NetManager.inst.EndAuth();
	}

	//パーティー番号からパーティー情報取得
	public IEnumerator PartyInfoFromPartyNo(long party_no,Action<ServerApiResult,List<PartyInfoFromPartyNoResponse.MemberInfo>> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<PartyInfoFromPartyNoResponse>(
			(obj)=>{
				// Unlike the PartyInfo overloads, this forwards the reply's result code together
				// with MemberInfos.
				dst(obj.Result,obj.MemberInfos);
			},
			new PartyGetInfoFromPartyNoRequest(party_no)
		);
		NetManager.inst.EndAuth();
	}

	//レベルシンク状態取得
	public IEnumerator PartyLevelSyncInfo(Action<ServerApiResult,bool> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<PartyLevelSyncInfoResponse>(
			(obj)=>{
				dst(obj.Result,obj.IsStatusCorrect);
			},
			new PartyGetLevelSyncInfoRequest()
		);
		NetManager.inst.EndAuth();
	}

	public IEnumerator PartyLevelSyncInfoChara(int charactor_no,Action<ServerApiResult,bool> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<PartyLevelSyncInfoCharaResponse>(
			(obj)=>{
				// Has the same result shape as PartyLevelSyncInfo but sends the given character
				// number in the request.
				dst(obj.Result,obj.IsStatusCorrect);
			},
			new PartyGetLevelSyncInfoCharaRequest(charactor_no)
		);
		NetManager.inst.EndAuth();
	}

	//アイテム強化
	public void ItemBuildup(int item_no,int material_no,Action<ServerApiResult,int> dst){
		StartCoroutine(startItemBuildup(item_no,material_no,dst));
	}

	IEnumerator startItemBuildup(int item_no,int material_no,Action<ServerApiResult,int> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<ItemBuildupRespons>(
			(obj)=>{
				dst(obj.result,obj.buildup_value);
			},
			new ItemBuildupRequest(item_no,material_no)
		);
		NetManager.inst.EndAuth();
	}

	/// <summary>
	/// Takes the same inputs as ItemBuildup, and dst also receives success_code from
	/// ItemBuildup2Respons.
	/// </summary>
	public void ItemBuildup2(int item_no,int material_no,Action<ServerApiResult,int,ItemBuildup2Respons.SUCCESS_CODE> dst){
		StartCoroutine(startItemBuildup2(item_no,material_no,dst));
	}

	IEnumerator startItemBuildup2(int item_no,int material_no,Action<ServerApiResult,int,ItemBuildup2Respons.SUCCESS_CODE> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<ItemBuildup2Respons>(
			(obj)=>{
				dst(obj.result,obj.buildup_value,obj.success_code);
			},
			new ItemBuildup2Request(item_no,material_no)
		);
		NetManager.inst.EndAuth();
	}

	//生産
	public IEnumerator Creation(int recipe_no,Action<CreationResponsePacket> dst){
		// Every Creation coroutine passes the whole CreationResponsePacket to dst. CreationStart,
		// CreationCancel, CreationReceive and CreationSpeedUp share that reply type and differ
		// only in the request packet built from the slot number.
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<CreationResponsePacket>(
			(obj)=>{
				dst(obj);
			},
			new CreationRequestPacket(recipe_no)
		);
		NetManager.inst.EndAuth();
	}

	public IEnumerator CreationList(Action<CreationListResponsePacket> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<CreationListResponsePacket>(
			(obj)=>{
				dst(obj);
			},
			new CreationListRequestPacket()
		);
		NetManager.inst.EndAuth();
	}

	public IEnumerator CreationStart(int slot_no,Action<CreationResponsePacket> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<CreationResponsePacket>(
			(obj)=>{
				dst(obj);
			},
			new CreationStartRequestPacket(slot_no)
		);
		NetManager.inst.EndAuth();
	}

	public IEnumerator CreationCancel(int slot_no,Action<CreationResponsePacket> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<CreationResponsePacket>(
			(obj)=>{
				dst(obj);
			},
			new CreationCancelRequestPacket(slot_no)
		);
		NetManager.inst.EndAuth();
	}

	public IEnumerator CreationReceive(int slot_no,Action<CreationResponsePacket> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<CreationResponsePacket>(
			(obj)=>{
				dst(obj);
			},
			new CreationReceiveRequestPacket(slot_no)
		);
		NetManager.inst.EndAuth();
	}

	public IEnumerator CreationSpeedUp(int slot_no,Action<CreationResponsePacket> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<CreationResponsePacket>(
			(obj)=>{
				dst(obj);
			},
			new CreationSpeedUpRequestPacket(slot_no)
		);
		NetManager.inst.EndAuth();
	}

	//ギルド作成
	public IEnumerator GuildCreate(string name,Action<ServerApiResult> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<GuildCreateRespons>(
			(obj)=>{
				dst(obj.result);
			},
			new GuildCreateRequest(name)
		);
		NetManager.inst.EndAuth();
	}

	//ギルド削除
	public IEnumerator GuildDelete(Action<ServerApiResult> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<GuildDeleteRespons>(
			(obj)=>{
				dst(obj.result);
			},
			new GuildDeleteRequest()
		);
		NetManager.inst.EndAuth();
	}

	//ギルド情報設定
	public IEnumerator GuildInfoSet(GuildInfo info,Action<ServerApiResult> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<GuildInfoSetRespons>(
			(obj)=>{
				dst(obj.result);
			},
			new GuildInfoSetRequest(info)
		);
		NetManager.inst.EndAuth();
	}

	/// <summary>
	/// Uses the same request and reply types as GuildInfoSet, but calls the GuildInfoSetRequest
	/// constructor that takes only a message string.
	/// </summary>
	public IEnumerator GuildMessageSet(string message,Action<ServerApiResult> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<GuildInfoSetRespons>(
			(obj)=>{
				dst(obj.result);
			},
			new GuildInfoSetRequest(message)
		);
		NetManager.inst.EndAuth();
	}

	//ギルド情報取得
	public IEnumerator GuildInfoGet(int guild_no,Action<GuildInfo,GuildMemberInfo[]> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<GuildInfoGetRespons>(
			(obj)=>{
				dst(obj.info,obj.member_infoS);
			},
			new GuildInfoGetRequest(guild_no)
		);
		NetManager.inst.EndAuth();
	}

	//ギルドメンバー追加
	public IEnumerator GuildMemberAdd(int charactor_no,Action<ServerApiResult> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<GuildMemberAddRespons>(
			(obj)=>{
				dst(obj.result);
			},
			new GuildMemberAddRequest(charactor_no)
		);
		NetManager.inst.EndAuth();
	}

	//ギルドメンバー除名
	public IEnumerator GuildMemberRemove(int charactor_no,Action<ServerApiResult> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<GuildMemberRemoveRespons>(
			(obj)=>{
				dst(obj.result);
			},
			new GuildMemberRemoveRequest(charactor_no)
		);
		NetManager.inst.EndAuth();
	}

	//ギルド権限取得
	public IEnumerator GuildPermissionGet(Action<int,bool,bool> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<GuildPermissionGetRespons>(
			(obj)=>{
				// Passes the guild number and two permission flags, in the order guild_no, scout,
				// garage.
				dst(obj.guild_no,obj.permission_scout,obj.permission_garage);
			},
			new GuildPermissionGetRequest()
		);
		NetManager.inst.EndAuth();
	}

	//ギルド権限設定
	public IEnumerator GuildPermissionSet(int charactor_no,bool permission_scout,bool permission_garage,Action<ServerApiResult> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<GuildPermissionSetRespons>(
			(obj)=>{
				dst(obj.result);
			},
			new GuildPermissionSetRequest(charactor_no,permission_scout,permission_garage)
		);
		NetManager.inst.EndAuth();
	}

	//ギルド加入申請状態取得
	public IEnumerator GuildApplicationGet(Action<bool,int,bool?> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<GuildApplicationGetRespons>(
			(obj)=>{
				// last_result is a nullable bool, so dst may receive null as well as true or
				// false.
				dst(obj.enable,obj.guild_no,obj.last_result);
			},
			new GuildApplicationGetRequest()
		);
		NetManager.inst.EndAuth();
	}

	//ギルド加入申請
	public IEnumerator GuildApplicationSet(int guild_no,Action<ServerApiResult> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<GuildApplicationSetRespons>(
			(obj)=>{
				dst(obj.result);
			},
			new GuildApplicationSetRequest(guild_no)
		);
		NetManager.inst.EndAuth();
	}

	//ギルド加入申請一覧
	public IEnumerator GuildApplicationList(Action<GuildApplicationListRespons.GuildApplicationInfo[]> dst){
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<GuildApplicationListRespons>(
			(obj)=>{
				dst(obj.infoS);
			},
			new GuildApplicationListRequest()
		);
		NetManager.inst.EndAuth();
	}
}
