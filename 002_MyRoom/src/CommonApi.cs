/*
 * Static helpers that turn server requests into Unity coroutines with result callbacks, and set up
 * long-lived helper objects such as the asset bundle manager and the game-system initializer. Most
 * request methods build a request packet, hand it to NetManager.ExchangePacket (or
 * ExchangePacketWithTrap), and pass fields of the response to the caller's Action. The IEnumerator
 * tasks wait for the exchange, wait one more frame, then call back, so a missing response reaches
 * the callback as null or 0. The methods that use NetManager.inst directly need that instance to
 * exist. Attack collisions for skills and traps are built from GlobalResources skill and collision
 * tables and added to an AttackCollisionManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI用API関数のまとめ
/// </summary>
public partial class CommonApi : CommonUtil
{
	private static readonly char[] alphatable;
	/// <summary>
	/// Starts and ends with a slash, so it can be joined between a base directory and a file name.
	/// </summary>
	public static readonly string ASSET_SAVE_PATH = "/AssetCache/";

    // アセットバンドル読み込みイニシャライザ開始
    public static Coroutine InitAssetBundleManagerStart(Action<string> dst, string url) {
        // Reuses an AssetBundleManager already present in the scene, so repeated calls do not
        // create a second manager.
        AssetBundleManager bundleManager = FindUnityComponent<AssetBundleManager> ();
        if (bundleManager == null) {
            bundleManager = CreateEmptyObject ("AssetBundleManager").AddComponent<AssetBundleManager> ();
            // DontDestroyOnLoad keeps the manager, and its bundle cache state, alive across scene
            // loads.
            DontDestroyOnLoad (bundleManager);
        }
        // The same url is passed for both address parameters, with the manager's own cache root
        // constant.
        return bundleManager.initStart (dst, url, url, AssetBundleManager.ASSET_BUNDLE_CACHE_ROOT);
    }

    /// <summary>
    /// ゲーム環境を初期化します。
    /// ・パックされたマスタデータのロード
    /// タイミングによっては、API呼び出し前に、オブジェクト参照
    /// が必要になる場合も強制的に読み込む。
    /// </summary>
    public static void InitGameSystemTask() {
		// No existing instance is looked up first, so every call adds another object. The name
		// "InitGameSystem" is the one GetInitGameSystemTask searches for.
		var init_game_system = CreateEmptyObject("InitGameSystem").AddComponent<InitGameSystem>();
		DontDestroyOnLoad(init_game_system);
	}
    /// <summary>
    /// Finds the object by name and returns its InitGameSystem component. It returns null when no
    /// active object has that name or the object lacks the component.
    /// </summary>
    public static InitGameSystem GetInitGameSystemTask()
    {
        InitGameSystem result = null;
        GameObject obj = GameObject.Find("InitGameSystem");
        if (obj != null)
        {
            result = obj.GetComponent<InitGameSystem>();
        }
        return result;
    }

    public static GameObject CreateDebugMenu() {
		// This object is not marked DontDestroyOnLoad, so it is removed on the next scene load.
		var obj = CreateEmptyObject("SimpleDebugControl");
		obj.AddComponent<SimpleDebugControl>();
        return obj;
	}

    /// <summary>
    /// Sends only while logged in. The send-chat sound plays even for empty text, but nothing is
    /// sent or shown then.
    /// </summary>
    public static void ChatSay(ChatType type,string text)
    {
        // 自分にはサーバーからのチャットは来ないので、表示予約
        string CharName = Locale.Get("Chat_You");
		NetManager nm = NetManager.inst ?? CommonUtilBase.FindUnityComponent<NetManager>();
		if (nm.isLogin) {

            UISoundManager.PlaySound(UISoundManager.SoundType.SendChat);

            // パケット送信
            if(text != string.Empty) {
                // "#name#" in the text becomes the localized label for the player, and the same
                // label is used as the sender name.
                text = text.Replace("#name#", CharName);
				nm.SendPacket(new ChatRequestPacket(CharName, text, (sbyte)type), true);
				// Adds the message to the local chat log under the main player's number, because
				// the sender receives no echo from the server.
				Chat.AddMessage(CharName, text, type, nm.mainPlayer.playerNo);
            }
		}
    }

    /// <summary>
    /// Targeted chat. name holds the placeholder string itself, so the placeholder travels as the
    /// sender name. Nothing is added to the local chat log, and the sound plays after the send
    /// check.
    /// </summary>
    public static void ChatSay(int targetCharacterNo, ChatType type, string text) {
		// 自分にはサーバーからのチャットは来ないので、表示予約
		NetManager nm = NetManager.inst ?? CommonUtilBase.FindUnityComponent<NetManager>();
		string name = "#name#";
		if (nm.isLogin) {
			// パケット送信
			text = text.Replace("#name#", name);
			if (text != string.Empty) {
				nm.SendPacket(new ChatRequestPacket(targetCharacterNo, name, text, (sbyte)type), true);
			}

            UISoundManager.PlaySound(UISoundManager.SoundType.SendChat);
        }
	}
    public static Coroutine MakePlayerStart(Action<ChrAddResponsePacket> act, string name, int sexNo, int faceNo, int hairType, int hairColorNo, int bodyColorNo, int jobNo, int setNo) {
		// CoroutineTaskAsset runs MakePlayerTask and returns the Coroutine, so the caller can
		// yield on it.
		return CoroutineTaskAsset (MakePlayerTask (act, name, sexNo, faceNo, hairType, hairColorNo, bodyColorNo, jobNo, setNo));
	}

    public static Coroutine MakePlayerStart(Action<ChrAddResponsePacket> act, string name, int sexNo, int faceNo, int hairType, int hairColorNo, int bodyColorNo, int jobNo)
    {
        // Same as the overload above, with setNo fixed at 0.
        return CoroutineTaskAsset(MakePlayerTask(act, name, sexNo, faceNo, hairType, hairColorNo, bodyColorNo, jobNo, 0));
    }

                private static IEnumerator MakePlayerTask(Action<ChrAddResponsePacket> act, string name, int sexNo, int faceNo, int hairType, int hairColorNo, int bodyColorNo, int jobNo, int setNo) {
		// キャラクター新規作成処理
		ChrAddResponsePacket packetResult = null;
		NetManager nm = NetManager.inst ?? CommonUtilBase.FindUnityComponent<NetManager>();
        // The constructor takes faceNo after jobNo, which is a different order from this method's
        // parameters.
        var request = new ChrAddRequestPacket(name, sexNo, hairType, hairColorNo, bodyColorNo, jobNo, faceNo, setNo);
        // packetResult stays null if the exchange ends without calling the lambda, and act then
        // receives null.
        yield return nm.ExchangePacket<ChrAddResponsePacket>((resPacket)
                                                      => { packetResult = resPacket; }
                                                       , request);
        // Waits one extra frame before calling back.
        yield return null;
        if (act != null) act(packetResult);
    }

	public static Coroutine DeletePlayerStart(Action<PacketResult> act, int playerNo) {
		return CoroutineTaskAsset (DeletePlayerTask (act, playerNo));
	}

	/// <summary>
	/// When deletion succeeds, AskClientMain is called inside the response handler, before act runs
	/// one frame later.
	/// </summary>
	private static IEnumerator DeletePlayerTask(Action<PacketResult> act, int playerNo) {
		NetManager nm = NetManager.inst ?? CommonUtilBase.FindUnityComponent<NetManager>();
		PacketResult packetResult = 0;
		// packetResult stays 0 if no response arrives, and act is then called with 0.
		yield return nm.ExchangePacket<CharaDelResponse>((resPacket)
			=> { packetResult = resPacket.result; 
            //!< このキャラクターを削除したことで選択キャラクタが切り替わる可能性がある 
            if (packetResult == PacketResult.SUCCESS) { nm.AskClientMain(); } }
			, new CharaDelRequest(playerNo));
		yield return null;
		if (act != null) act(packetResult);
	}
    /// <summary>
    /// Clears every existing group first, then builds collisions for each trap; an empty array just
    /// leaves the manager empty. Each trap passes its trap_uid as trap_id, no owner or target
    /// player, tgtPosSelected true, its position as the selected position, and speed 1.
    /// </summary>
    public static void InitTrapCollision(AttackCollisionManager mane, TrapInfo[] trapInfoS)
    {
        mane.atkColGroupList.Clear();
        for (int i = 0; i < trapInfoS.Length; i++)
        {
            SkillElement skill = GlobalResources.GLOBAL_RESOURCES.skillData.find(trapInfoS[i].skill_id);
            GenerateSkillAttackCollisions(mane, trapInfoS[i].trap_uid, trapInfoS[i].owner_teamType, trapInfoS[i].owner_seatId, null, skill,
                trapInfoS[i].invokeStartTime, null, true, trapInfoS[i].position, 1f);
        }
    }

    /// <summary>
    /// スキル発動に伴う AttackCollisionGroup と AttackCollisionManager を準備し与える。
    /// </summary>
    public static void GenerateSkillAttackCollisions(FieldPlayerController owner, SkillElement skill, float invokeStartTime, FieldPlayer targetPlayer, bool tgtPosSelected, Vector3 selectedPosition, float speed,
        SkillAdjustStatus? skill_adjust, Vector3? Direction=null)
    {
        // Uses trap_id 0 and the owner's team and seat, and gives no start position or angles.
        GenerateSkillAttackCollisions(owner.attackCollisionManager, 0, owner.fieldPlayer.teamType, owner.fieldPlayer.SeatId, owner.fieldPlayer, skill,
            invokeStartTime, targetPlayer, tgtPosSelected, selectedPosition, speed, null, null, skill_adjust, Direction);
    }

    public static void GenerateSkillAttackCollisions(AttackCollisionManager mane, int trap_id,
        GameConstants.TeamType owner_teamType, SeatNo owner_seatId, FieldPlayer owner_opt, SkillElement skill, float invokeStartTime,FieldPlayer targetPlayer, bool tgtPosSelected, Vector3 selectedPosition, float speed) {

        // Passes null for start position, start angles, skill adjustment and direction.
        GenerateSkillAttackCollisions(mane, trap_id, owner_teamType, owner_seatId, owner_opt, skill, invokeStartTime, targetPlayer, tgtPosSelected, selectedPosition, speed, null, null, null, null);
    }

    /// <summary>
    /// スキル発動に伴う AttackCollisionGroup と AttackCollisionManager を準備し与える。
    /// </summary>
    public static void GenerateSkillAttackCollisions(AttackCollisionManager mane, int trap_id,
        GameConstants.TeamType owner_teamType, SeatNo owner_seatId, FieldPlayer owner_opt, SkillElement skill, float invokeStartTime,FieldPlayer targetPlayer, bool tgtPosSelected,Vector3 selectedPosition, float speed, Vector3? startOwnerPos, Vector3? startOwnerAngles, SkillAdjustStatus? skill_adjust, Vector3? Direction)
    {
        var globalRes = GlobalResources.GLOBAL_RESOURCES;
        // A skill of type 5 creates collisions only when a non-zero trap_id is given, as with
        // InitTrapCollision and a non-zero trap_uid.
        if (skill.skill_type == 5 && trap_id == 0) {
            return;
        }
        // Reads exactly ten hit_group_no slots, so the array must have at least ten entries. Slots
        // of 0 or below are skipped; for example {3,0,7,0,...} yields two groups.
        for(int i = 0; i < 10; i++) {
            int attackGroupId = skill.hit_group_no[i];
            if(attackGroupId > 0) {
                // ここに来るのが重いので、ループ分析
                
                AttackCollisionGroupElement[] colGroupList = globalRes.attackCollisionGroupData.Get(attackGroupId);
                // hitAreaList runs parallel to colGroupList: index j holds the hit area of group
                // element j.
                AttackCollisionElement[] hitAreaList = new AttackCollisionElement[colGroupList.Length];
                for(int j = 0; j < colGroupList.Length; j++) {
                    int hitAreaId = colGroupList[j].hit_area_no; 
                    hitAreaList[j] = globalRes.attackCollisionData.Get(hitAreaId);
                    // If the hit area id is not found, index j stays null and that null is passed
                    // on to Create.
                    if(hitAreaList[j] == null) {
                        continue;
                    }
                }
                // One instance per non-zero slot, carrying the owner, target, timing, speed and
                // current NetManager, FieldPlayerManager and EffectManager singletons.
                AttackCollisionGroupInstance colGroup
                    = AttackCollisionGroupInstance.Create(trap_id, skill, colGroupList, hitAreaList, 
                        invokeStartTime, owner_teamType,owner_seatId, owner_opt, targetPlayer, 
                        selectedPosition, tgtPosSelected, NetManager.inst,
                        FieldPlayerManager.inst, EffectManager.inst, speed, startOwnerPos, startOwnerAngles, skill_adjust,Direction);
                // Groups are added in slot order.
                mane.AddAttackCollisionGroup(colGroup);
            }
        }
    }

    /// <summary>
    /// ヒット判定コライダーのヒットを受けたときに呼ばれる処理のうち、
    /// ヒットエフェクト操作を個別にカスタマイズできる口を作ったのはここが登録部
    /// </summary>
    /// <param name="skill"></param>
    /// <param name="atkCol"></param>
    /// <param name="hitTgt"></param>
    /// <param name="targetLandPos"></param>
    public static void DoHitEvent(SkillElement skill,
                       AttackCollisionElement atkCol,
                       FieldPlayerController hitTgt, Vector3 targetLandPos) {
     }
    /// <summary>
    /// Uses NetManager.inst without a fallback lookup, as do the other exchange methods below that
    /// call it directly. dst receives only the result code.
    /// </summary>
    public static Coroutine BuyItemStart(Action<ServerApiResult> dst, int item_id, int amount) {
		return NetManager.inst.ExchangePacket<BuyResponsePacket>(
			(r_packet) => { dst(r_packet.result); }, new BuyRequestPacket(item_id, amount));
	}

	/// <summary>
	/// Sells the item identified by its unique id, not by item type id as in BuyItemStart.
	/// </summary>
	public static Coroutine SelItemStart(Action<ServerApiResult> dst, long item_uid, int amount) {
        return NetManager.inst.ExchangePacket<SelResponsePacket>((r_packet) => { dst(r_packet.result); }, new SelRequestPacket(item_uid, amount));
	}

    /// <summary>
    /// 複数売却。アイテムUID(long型)の配列と数量配列(int型)を渡す（※GoldMine向け）
    /// </summary>
    public static Coroutine SelSomeItemsStart(Action<SellSomeItemsResponsePacket> dst, long[] item_uids, int[] amounts)
    {
        // dst receives the whole response packet, not just a result code.
        return NetManager.inst.ExchangePacket<SellSomeItemsResponsePacket>((r_packet) => { dst(r_packet); }, 
                    new SellSomeItemsRequestPacket(item_uids, amounts));
    }

    /// <summary>
    /// 複数売却。List<ItemUidAndAmount>で渡す
    /// </summary> 
    public static Coroutine SelSomeItemsStart(Action<SellSomeItemsResponsePacket> dst, List<ItemUidAndAmount> itemDatas)
    {
        // Same exchange as above, with the uids and amounts given as one list of pairs.
        return NetManager.inst.ExchangePacket<SellSomeItemsResponsePacket>((r_packet) => { dst(r_packet); }, 
                    new SellSomeItemsRequestPacket(itemDatas));
    }
    /// <summary>
    /// 【チートコープ】の所持金増減
    /// </summary>
    public static void CheatChangeMoney(int x) {
		// x is sent unchanged as the argument of the "gold" debug command.
		GameCommandApi.RequestDebugCommand ("gold", x);
	}

	/// <summary>
	/// 【チートコープ】のアイテム入手
	/// </summary>
	public static void CheatGetItem(int item_id, int amount) {
		// The item id and amount are sent in that order as the arguments of the "item" debug
		// command.
		GameCommandApi.RequestDebugCommand ("item", item_id, amount);
	}

	/// <summary>
	/// dst gets true only when a response arrived and its result is SUCCESS. No response, or a
	/// socket that fails to connect, gives false.
	/// </summary>
	public static IEnumerator KpiCallTask(Action<bool> dst, KpiEventRequest.KpiType kpi_type, HostAndPort? connectTo) {
		KpiEventRespons packetResult = null;
		var request = new KpiEventRequest(kpi_type);
		NetManager nm = NetManager.inst ?? CommonUtilBase.FindUnityComponent<NetManager>();
        // With connectTo the event goes to that host over a socket of its own instead of the session.
        if (connectTo.HasValue) {
            var socket = new TcpSocketWrapper();
            // If setup fails nothing is sent, but the socket is still closed below.
            if (socket.setupSocket(connectTo.Value.host, connectTo.Value.port)) {
                yield return socket.exchangePaketStart<KpiEventRespons>((resPacket, error) => { packetResult = resPacket; }, request);
            }
            socket.closeSocket();
        } else {
            yield return nm.ExchangePacket<KpiEventRespons>((resPacket) => { packetResult = resPacket; }, request);
        }
		// Waits one frame before reporting, as the other tasks here do.
		yield return null;
        if (dst != null) dst(packetResult != null && packetResult.result == PacketResult.SUCCESS);
    }

    /// <summary>
    /// Has no callback: the caller yields on this IEnumerator to wait for the exchange.
    /// </summary>
    public static IEnumerator KpiCallTask(KpiEventRequest.KpiType kpi_type) {
        KpiEventRespons packetResult = null;
        var request = new KpiEventRequest(kpi_type);
        NetManager nm = NetManager.inst ?? CommonUtilBase.FindUnityComponent<NetManager>();
        // The response is stored but never read; this task only waits for the exchange to finish.
        yield return nm.ExchangePacket<KpiEventRespons>((resPacket) => { packetResult = resPacket; }, request);
    }

    public static IEnumerator KpiCallTaskNoAuth(KpiEventRequest.KpiType kpi_type) {
        KpiEventRespons packetResult = null;
        var request = new KpiEventRequest(kpi_type);
        NetManager nm = NetManager.inst ?? CommonUtilBase.FindUnityComponent<NetManager>();
        // Sent without StartAuth, so it can run before login; before the NetManager exists nothing is sent.
        yield return nm?.ExchangePacket<KpiEventRespons>((resPacket) => { packetResult = resPacket; }, request);
    }

    // パーティ共有設定
    public static Coroutine SetPartyInfoStart(Action<ServerApiResult> dst, bool isShareExp, bool isLevelSync = false)
    {
        // isLevelSync defaults to false, so a call that only sets exp sharing also sends level
        // sync as off.
        return NetManager.inst.ExchangePacket<SetPartySettingRespons>((r_packet) => { dst(r_packet.result); }, 
                                                        new SetPartySettingRequest(isShareExp, isLevelSync));
    }
    public static Coroutine GetPartyInfoStart(Action<ServerApiResult,bool,bool> dst)
    {
        // dst receives the result, the exp-share flag and the level-sync flag, in that order.
        return NetManager.inst.ExchangePacket<GetPartySettingRespons>((r_packet) => { dst(r_packet.Result,r_packet.IsShareExp,r_packet.IsLevelSync); }, 
                                                        new GetPartySettingRequest());
    }

	//　フレンド
	public static Coroutine AskApplicationFriend(Action<ServerApiResult, bool> dst, int charactor_no, string message)
	{
		// dst always receives true as its second argument here. The third lambda tests userResult
		// on the response and is handed to ExchangePacketWithTrap.
		return NetManager.inst.ExchangePacketWithTrap<FriendAskRespons>((r_packet) => { dst(r_packet.result, true); }, 
			new FrinedAskRequest(charactor_no, message), (r_packet) => { return (r_packet.userResult == true); });
	}
	public static Coroutine AnswerApplicationFriend(Action<ServerApiResult> dst, int charactor_no, bool answer)
	{
		// answer is the accept or refuse choice sent for the given character.
		return NetManager.inst.ExchangePacket<FriendAnswerRespons>((r_packet) => { dst(r_packet.result); }, 
                                                                    new FrinedAnswerRequest(charactor_no, answer));
	}
	public static Coroutine DelFriend(Action<ServerApiResult> dst, int charactor_no)
	{
		return NetManager.inst.ExchangePacket<FriendDelRespons>((r_packet) => { dst(r_packet.result); }, new FrinedDelRequest(charactor_no));
	}
	public static Coroutine ListingFriend(Action<FriendInfo[]> dst, bool request_login)
	{
		// Stores the received list in GameSystem's friend data before calling dst, so dst already
		// sees the updated store.
		return NetManager.inst.ExchangePacket<FriendInfoResponsePacket>((r_packet) => 
                                                            { GameSystem.inst.friendDatas.SetFriendList(r_packet.infoS); dst(r_packet.infoS); }, new FriendInfoRequestPacket(request_login));
	}
	public static void ObserveFriendPromptStart(Action<FriendPromptRespons> dst)
	{
		// Adds a handler that is not removed in this code, so each call registers another one;
		// with two calls, dst runs twice per prompt.
		NetManager.inst.packetRecieveEvent += (packetType, packet) =>
		{
			if (packet is FriendPromptRespons prompt)
			{
				dst(prompt);
			}
		};
	}
	public static Coroutine AskPartyInviteStart(Action<ServerApiResult, bool> dst, int charactor_no, string message)
	{
		// Same pattern as the friend request: the second callback argument is always true, and the
		// userResult test goes to ExchangePacketWithTrap.
		return NetManager.inst.ExchangePacketWithTrap<PartyInviteAskRespons>((r_packet) => { dst(r_packet.result, true); }, 
			new PartyInviteAskRequest(charactor_no, message), (r_packet) => { return (r_packet.userResult == true); });
	}
	public static Coroutine AnswerPartyInviteStart(Action<ServerApiResult> dst, int charactor_no, bool answer)
	{
		return NetManager.inst.ExchangePacket<PartyInviteAnswerRespons>((r_packet) => { dst(r_packet.result); },
																	new PartyInviteAnswerRequest(charactor_no, answer));
	}
	public static void ObservePartyInvitePromptStart(Action<PartyInvitePromptRespons> dst)
	{
		// Like the friend prompt observer, each call adds one more handler that stays registered.
		NetManager.inst.packetRecieveEvent += (packetType, packet) =>
		{
			if (packet is PartyInvitePromptRespons prompt)
			{
				dst(prompt);
			}
		};
	}
	/// <summary>
	/// This overload and the next two send the same request and differ only in how much of the
	/// response reaches dst.
	/// </summary>
	public static Coroutine GetPartyMemberListStart(Action<PartyMemberInfo[], PartyMemberInfo> dst, bool request_login)
	{
        return NetManager.inst.ExchangePacket<PartyInfoResponse>((r_packet) => { dst(r_packet.memberInfoS,r_packet.leaderInfo); }, 
                                                                    new PartyInfoRequest(request_login));
    }
    public static Coroutine GetPartyMemberListStart(Action<PartyMemberInfo[], PartyMemberInfo, bool> dst, bool request_login)
    {
        // party_type 1 becomes true; any other value becomes false.
        return NetManager.inst.ExchangePacket<PartyInfoResponse>((r_packet) => { dst(r_packet.memberInfoS, r_packet.leaderInfo, r_packet.party_type == 1); }, 
                                                                    new PartyInfoRequest(request_login));
    }
    public static Coroutine GetPartyMemberListStart(Action<PartyMemberInfo[], PartyMemberInfo, bool,long> dst, bool request_login)
    {
        // Adds the party id as a fourth argument after the party-type flag.
        return NetManager.inst.ExchangePacket<PartyInfoResponse>((r_packet) => { dst(r_packet.memberInfoS, r_packet.leaderInfo, r_packet.party_type == 1, r_packet.party_id); }, 
                                                                    new PartyInfoRequest(request_login));
    }

    public static Coroutine GetPartyMemberInfoFromPartyNo(Action<ServerApiResult, List<PartyInfoFromPartyNoResponse.MemberInfo>> dst, long party_no)
    {
        // Looks members up by a party number of type long. Compare the int overloads of
        // GetPartyLevelSyncInfo, which take a character number.
        return NetManager.inst.ExchangePacket<PartyInfoFromPartyNoResponse>((r_packet) => { dst(r_packet.Result, r_packet.MemberInfos); },
                                                                    new PartyGetInfoFromPartyNoRequest(party_no));
    }

    // 指定パーティ番号のパーティのレベル同期設定取得
    public static Coroutine GetPartyLevelSyncInfo(Action<ServerApiResult, bool> dst, long party_no)
    {
        // The long parameter selects the request by party number; the int overload below selects
        // it by character number.
        return NetManager.inst.ExchangePacket<PartyLevelSyncInfoResponse>((r_packet) => { dst(r_packet.Result, r_packet.IsStatusCorrect); },
                                                                    new PartyGetLevelSyncInfoRequest(party_no));
    }

    // 指定キャラクタ番号の所属パーティのレベル同期設定取得
    public static Coroutine GetPartyLevelSyncInfo(Action<ServerApiResult, bool> dst, int target_character_no)
    {
        // Asks for the level-sync setting of the party that the given character belongs to.
        return NetManager.inst.ExchangePacket<PartyLevelSyncInfoCharaResponse>((r_packet) => { dst(r_packet.Result, r_packet.IsStatusCorrect); },
                                                                    new PartyGetLevelSyncInfoCharaRequest(target_character_no));
    }

    public static Coroutine BuildupItemStart( Action<ServerApiResult, int> dst, long item_uid, long cost_item_uid, long bonus_item_uid)
	{
		// dst receives the result code and the buildup value from the response.
		return NetManager.inst.ExchangePacket<ItemBuildupRespons>((r_packet) => { dst(r_packet.result, r_packet.buildup_value); },
            new ItemBuildupRequest(item_uid, cost_item_uid, bonus_item_uid));
	}

    public static Coroutine BuildupItemStart(Action<ServerApiResult, int> dst, long item_uid)
    {
        // default for long is 0, so the cost and bonus item uids are sent as 0.
        return BuildupItemStart(dst, item_uid, default, default);
    }

}
