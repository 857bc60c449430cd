/*
 * Static wrappers that each start one client–server exchange through NetManager.inst and pass the
 * reply to a caller's callback. They cover guild and avatar storage, character profiles, the
 * spectator display flag, auction listing, buying and bidding, death return, job and status
 * changes, learned skills, tutorial commands and client logs. Nearly every method builds a request
 * packet, names the expected response type, and passes a delegate that forwards chosen response
 * fields to dst only when dst is not null, so a null callback is allowed. The Trap variants add a
 * predicate on the response so that only a reply matching the request counts, and the Dialog
 * variants also take a cancel action. The last method builds a POST to the resource server instead
 * of using packets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プロジェクト共通APIサンプル
/// </summary>
public partial class CommonApi : CommonUtil
{
	//ギルド倉庫からアイテムを取り出す
	public static Coroutine MoveFromGuildGarageStart(Action<ServerApiResult> dst, long item_uid, int amount)
	{
		// Moving from the guild garage to the bag and the reverse share one request type, and the
		// direction is carried by the sign of amount. This method sends amount unchanged, while
		// MoveToGuildGarageStart negates it.
		return NetManager.inst.ExchangePacket<GuildGarageMovetoBagRespons>(delegate (GuildGarageMovetoBagRespons r)
		{
			if (dst != null)
			{
				dst(r.result);
			}
		}, new GuildGarageMovetoBagRequest(item_uid, amount));
	}

/// <summary>
/// Uses the same request and response as MoveFromGuildGarageStart but negates amount, so moving 5
/// items into the guild garage sends -5. A positive count here is what gives the opposite
/// direction.
/// </summary>
public static Coroutine MoveToGuildGarageStart(Action<ServerApiResult> dst, long item_uid, int amount)
	{
		return NetManager.inst.ExchangePacket<GuildGarageMovetoBagRespons>(delegate (GuildGarageMovetoBagRespons r)
		{
			if (dst != null)
			{
				dst(r.result);
			}
		}, new GuildGarageMovetoBagRequest(item_uid, -amount));
	}

	/// <summary>
	/// Delivers the guild garage contents as bag entries (dataS) together with the garage capacity.
	/// </summary>
	public static Coroutine ListupGuildGarageStart(Action<InventoryListResponsePacket.Bag[], int> dst)
	{
		return NetManager.inst.ExchangePacket<GuildGarageListResponsePacket>(delegate (GuildGarageListResponsePacket r)
		{
			if (dst != null)
			{
				dst(r.dataS, r.capacity);
			}
		}, new GuildGarageListRequest());
	}

	/// <summary>
	/// Uses the same callback shape as the guild listing, filled from GarageItems and Capacity of
	/// the avatar garage response.
	/// </summary>
	public static Coroutine ListupAvatarGarageStart(Action<InventoryListResponsePacket.Bag[], int> dst)
	{
		return NetManager.inst.ExchangePacket<AvatarGarage.AvatarGarageGetInfoResponsePacket>(delegate (AvatarGarage.AvatarGarageGetInfoResponsePacket r)
		{
			if (dst != null)
			{
				dst(r.GarageItems, r.Capacity);
			}
		}, new AvatarGarage.AvatarGarageGetInfoRequestPacket());
	}

	/// <summary>
	/// キャラクタープロフィール保存処理
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="message"></param>
	/// <returns></returns>
	public static Coroutine SetCharacterProfileStart(Action<ServerApiResult> dst, string message)
	{
		// Once the response arrives, the callback always receives GAMEAPIRESULT_OK and reads
		// nothing from the response. The request is built with null as its first argument and
		// message as its second.
		return NetManager.inst.ExchangePacket<SetCharacterProfileRespons>(delegate(SetCharacterProfileRespons r)
		{
			if (dst != null)
			{
				dst(ServerApiResult.GAMEAPIRESULT_OK);
			}
		}, new SetCharacterProfileRequest(null, message));
	}


	public static Coroutine GetCharacterProfileStart(Action<GetCharacterProfileRespons.CharacterProfileInfo> dst, int character_no)
	{
		// The predicate lets a profile response count as the answer only when its character_no
		// equals the requested one, so a profile for another character arriving in the meantime is
		// not handed to dst.
		return NetManager.inst.ExchangePacketWithTrap<GetCharacterProfileRespons>(delegate (GetCharacterProfileRespons r)
		{
			if (dst != null)
			{
				dst(r.info);
			}
		}, new GetCharacterProfileRequest(character_no), (GetCharacterProfileRespons r) => r.info.character_no == character_no);
	}
	public static Coroutine GetCharacterProfileStart_WaitDialog(Action<GetCharacterProfileRespons.CharacterProfileInfo> dst, Action cancel, int character_no)
	{
		// Uses the same matching rule as GetCharacterProfileStart. The cancel action is passed to
		// NetManager alongside the callback.
		return NetManager.inst.ExchangePacketWithTrapAndDialog<GetCharacterProfileRespons>(delegate (GetCharacterProfileRespons r)
		{
			if (dst != null)
			{
				dst(r.info);
			}
		}, cancel, new GetCharacterProfileRequest(character_no), (GetCharacterProfileRespons r) => r.info.character_no == character_no);
	}


	/// <summary>
	/// 見学者通知
	/// </summary>
	public static void ActionInspectionNotifyStart()
	{
		// Sends the spectator notification with no response type or callback, so nothing reports
		// success or failure to the caller.
		NetManager.inst.SendPacket(new InspectionNotifyRequestPacket(), true);
	}

	/// <summary>
	/// 見学者表示の入り切りを切り替えるパケットの送信処理を開始します。
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="isEnabled"></param>
	/// <returns></returns>
	public static Coroutine ChangeInspectionDisplayEnabledStart(Action<InspectionDisplayResponsePacket> dst, bool isEnabled)
	{
		// Passes the whole response packet to dst rather than a single field.
		return NetManager.inst.ExchangePacket<InspectionDisplayResponsePacket>(delegate(InspectionDisplayResponsePacket r)
		{
			if (dst != null)
			{
				dst(r);
			}
		}, new InspectionDisplayRequestPacket(isEnabled));
	}

	/// <summary>
	/// 見学者表示が有効になっているかどうかを取得する通信処理を開始します。
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine GetInspectionDisplayStart(Action<bool> dst)
	{
		// Reads the display state from the IsRelease field of the flag response.
		return NetManager.inst.ExchangePacket<InspectionDisplayFlagResponsePacket>(delegate (InspectionDisplayFlagResponsePacket r)
		{
			if (dst != null)
			{
				dst(r.IsRelease);
			}
		}, new InspectionDisplayFlagRequestPacket());
	}


	//guild_num/character_noの片方は必ず-1
	//0..アクセス制限なし
	public static Coroutine AuctionUploadStart(Action<ServerApiResult> dst, bool from_garage, long item_uid, int amount, int unitprice, int? limit_guild_no, int? limit_chara_no, string password, long? premium_uid)
	{
		// limit_guild_no, limit_chara_no and premium_uid are nullable and passed to
		// AuctionUploadRequest unchanged. The callback sees only r.result.
		return NetManager.inst.ExchangePacket<AuctionUploadRespons>(delegate (AuctionUploadRespons r)
		{
			if (dst != null)
			{
				dst(r.result);
			}
		}, new AuctionUploadRequest(from_garage, item_uid, amount, unitprice, limit_guild_no, limit_chara_no, password, premium_uid));
	}
	public static Coroutine AuctionUploadStart(Action<ServerApiResult> dst, bool from_garage, long item_uid, int amount, int unitprice, int? limit_guild_no, int? limit_chara_no, string password, long premium_uid, bool is_premium_buyer)
	{
		// This overload takes a non-nullable premium_uid plus is_premium_buyer and passes both to
		// the matching AuctionUploadRequest constructor.
		return NetManager.inst.ExchangePacket<AuctionUploadRespons>(delegate (AuctionUploadRespons r)
		{
			if (dst != null)
			{
				dst(r.result);
			}
		}, new AuctionUploadRequest(from_garage, item_uid, amount, unitprice, limit_guild_no, limit_chara_no, password, premium_uid, is_premium_buyer));
	}

	public static Coroutine AuctionBuyStart(Action<ServerApiResult> dst, AuctionDisplayNo auction_display_no, int amount, bool to_garage, string password)
	{
		// Buying uses the download request and response pair, sending the purchase amount, the
		// to_garage flag and the listing's password.
		return NetManager.inst.ExchangePacket<AuctionDownloadRespons>(delegate (AuctionDownloadRespons r)
		{
			if (dst != null)
			{
				dst(r.result);
			}
		}, new AuctionDownloadRequest(auction_display_no, amount, to_garage, password));
	}

	public static Coroutine AuctionBuyStart(Action<ServerApiResult> dst, AuctionDisplayNo auction_display_no, int amount, bool to_garage, string password, long premiumticket_uid)
	{
		// Same as the other AuctionBuyStart, but it also sends premiumticket_uid.
		return NetManager.inst.ExchangePacket<AuctionDownloadRespons>(delegate (AuctionDownloadRespons r)
		{
			if (dst != null)
			{
				dst(r.result);
			}
		}, new AuctionDownloadRequest(auction_display_no, amount, to_garage, password, premiumticket_uid));
	}

	public static Coroutine AuctionWithdrawalStart(Action<ServerApiResult, int> dst, AuctionDisplayNo auction_display_no, bool to_garage)
	{
		// Withdrawal reuses the download request with amount fixed at -1 and a null password. The
		// callback gets both result and return_code.
		return NetManager.inst.ExchangePacket<AuctionDownloadRespons>(delegate (AuctionDownloadRespons r)
		{
			if (dst != null)
			{
				dst(r.result, r.return_code);
			}
		}, new AuctionDownloadRequest(auction_display_no, -1, to_garage, null));
	}

	public static Coroutine AuctionDisplayListByOwnStart(Action<AuctionDisplayInfo[]> dst)
	{
		// Requests the player's own listings with the parameterless AuctionDisplayListRequest, and
		// no paging flag is passed on.
		return NetManager.inst.ExchangePacket<AuctionDisplayListRespons>(delegate (AuctionDisplayListRespons r)
		{
			if (dst != null)
			{
				dst(r.output_display);
			}
		}, new AuctionDisplayListRequest());
	}
	public static Coroutine AuctionDisplayListByOwnStart_WaitDialog(Action<AuctionDisplayInfo[]> dst, Action cancel)
	{
		// Dialog variant of AuctionDisplayListByOwnStart that also takes a cancel action.
		return NetManager.inst.ExchangePacketWithDialog<AuctionDisplayListRespons>(delegate (AuctionDisplayListRespons r)
		{
			if (dst != null)
			{
				dst(r.output_display);
			}
		}, cancel, new AuctionDisplayListRequest());
	}

	//オークション最近追加
	public static Coroutine AuctionDisplayListRecentStart(Action<AuctionDisplayInfo[], bool> dst, byte recnt_count, int order_start_index, int min_money, int max_money, bool isIgnoreTicket, bool isIgnorePasswordProduct)
	{
		// recnt_count is passed as both of the first two request arguments. The price bounds and
		// the two bool flags are passed through unchanged.
		return NetManager.inst.ExchangePacket<AuctionDisplayListRespons>(delegate (AuctionDisplayListRespons r)
		{
			if (dst != null)
			{
				// The callback is told whether more pages follow (rest: the listings left after this page).
				dst(r.output_display, r.rest != 0);
			}
		}, new AuctionDisplayListRequest(recnt_count, recnt_count, order_start_index, min_money, max_money, isIgnoreTicket, isIgnorePasswordProduct));
	}

	/// <summary>
	/// Searches by a set of item numbers with a sort order and a start index. The page flag given
	/// to dst works as in AuctionDisplayListRecentStart.
	/// </summary>
	public static Coroutine AuctionDisplayListByItemNoStart(Action<AuctionDisplayInfo[], bool> dst, byte limit, int[] item_noS, AuctionOrder order, int order_start_index, int min_money, int max_money, bool isIgnoreTicket, bool isIgnorePasswordProduct)
	{
		return NetManager.inst.ExchangePacket<AuctionDisplayListRespons>(delegate (AuctionDisplayListRespons r)
		{
			if (dst != null)
			{
				dst(r.output_display, r.rest != 0);
			}
		}, new AuctionDisplayListRequest(limit, item_noS, order, order_start_index, min_money, max_money, isIgnoreTicket, isIgnorePasswordProduct));
	}

	public static Coroutine AuctionDisplayListByItemCategoryStart(Action<AuctionDisplayInfo[], bool> dst, byte limit, ItemElementBase.NewItemKind category, AuctionOrder order, int order_start_index, int min_money, int max_money, bool isIgnoreTicket, bool isIgnorePasswordProduct)
	{
		// A category maps to a block of 1000 item codes, from 1000*category through
		// 1000*(category+1)-1. Category 3, for example, asks for 3000 to 3999. Both bounds are
		// cast to ushort before sending.
		return NetManager.inst.ExchangePacket<AuctionDisplayListRespons>(delegate (AuctionDisplayListRespons r)
		{
			if (dst != null)
			{
				dst(r.output_display, r.rest != 0);
			}
		}, new AuctionDisplayListRequest(limit, (ushort)(1000 * (int)category), (ushort)(1000 * ((int)category + 1) - 1), order, order_start_index, min_money, max_money, isIgnoreTicket, isIgnorePasswordProduct));
	}
	public static Coroutine AuctionDisplayListByItemCategoryStart(Action<AuctionDisplayInfo[], bool> dst, byte limit, ItemElementBase.NewItemKind category, ItemElementBase.NewItemSubKind subcategory, AuctionOrder order, int order_start_index, int min_money, int max_money, bool isIgnoreTicket, bool isIgnorePasswordProduct)
	{
		// With a subcategory, the range narrows to the single code 1000*category+subcategory, used
		// as both bounds. Category 2 with subcategory 5 sends 2005 to 2005.
		return NetManager.inst.ExchangePacket<AuctionDisplayListRespons>(delegate (AuctionDisplayListRespons r)
		{
			if (dst != null)
			{
				dst(r.output_display, r.rest != 0);
			}
		}, new AuctionDisplayListRequest(limit, (ushort)(1000 * (int)category + (int)subcategory), (ushort)(1000 * (int)category + (int)subcategory), order, order_start_index, min_money, max_money, isIgnoreTicket, isIgnorePasswordProduct));
	}


	// Recnt bid

	//最近の入札を取得。ページング方式なので引数に注意
	public static Coroutine AuctionBidListAllStart(Action<AuctionBidInfo[], bool> dst, byte limit, AuctionBidNo start_bid_no)
	{
		// Unlike the display lists, the bool here is true when rest is zero, meaning no further
		// bids remain. The item, status, player and display-number filters are all zero, so only
		// limit and start_bid_no shape the request.
		return NetManager.inst.ExchangePacket<AuctionBidListRespons>(delegate (AuctionBidListRespons r)
		{
			if (dst != null)
			{
				dst(r.output_bid, r.rest == 0);
			}
		}, new AuctionBidListRequest(limit, start_bid_no, 0, 0, 0, (AuctionDisplayNo)0L));
	}

	//自分が出品した商品に対する入札を列挙する
	public static Coroutine AuctionBidListByOwnSelStart(Action<AuctionBidInfo[], bool> dst, byte limit, AuctionBidNo start_bid_no)
	{
		// The status filter is fixed at 0.
		int status = 0;
		// The local player number is read from PlayerController when the call starts, so a field
		// player must exist at that moment.
		int player_no = PlayerController.inst.fieldPlayer.playerNo;

		return NetManager.inst.ExchangePacket<AuctionBidListRespons>(delegate (AuctionBidListRespons r)
		{
			if (dst != null)
			{
				dst(r.output_bid, r.rest == 0);
			}
		}, new AuctionBidListRequest(limit, start_bid_no, 0, status, player_no, (AuctionDisplayNo)0L));
	}

	//自分が落札した商品に対する入札を列挙する
	//自分が落札したら入札情報が削除されるので、必ず0になる
	public static Coroutine AuctionBidListByOwnBuyStart(Action<AuctionBidInfo[], bool> dst, byte limit, AuctionBidNo start_bid_no)
	{
		// Builds the same request as AuctionBidListByOwnSelStart, with status 0 and the local
		// player number. The two methods differ only in name.
		int status = 0;
		int player_no = PlayerController.inst.fieldPlayer.playerNo;

		return NetManager.inst.ExchangePacket<AuctionBidListRespons>(delegate(AuctionBidListRespons r)
		{
			if (dst != null)
			{
				dst(r.output_bid, r.rest == 0);
			}
		}, new AuctionBidListRequest(limit, start_bid_no, 0, status, player_no, (AuctionDisplayNo)0L));
	}
	//商品を検索条件に指定して落札の権利が付与されたと思われる入札を見つける
	//successful_close・・・入札者に落札の権利が付与されているもの
	//exist・・・誰も落札してないもの
	public static Coroutine AuctionBidListByItemStart(Action<AuctionBidInfo[], bool> dst, byte limit, AuctionBidNo start_bid_no, int target_item_no)
	{
		// Filters only by target_item_no, while status, player and display number stay zero.
		return NetManager.inst.ExchangePacket<AuctionBidListRespons>(delegate (AuctionBidListRespons r)
		{
			if (dst != null)
			{
				dst(r.output_bid, r.rest == 0);
			}
		}, new AuctionBidListRequest(limit, start_bid_no, target_item_no, 0, 0, (AuctionDisplayNo)0L));
	}

	//販売IDを指定して入札情報を取得する
	public static Coroutine AuctionBidListByDisplayNo(Action<AuctionBidInfo?> dst, AuctionDisplayNo display_no)
	{
		// Asks for one bid (limit 1, start bid number 0) on the given listing. dst gets the first
		// element, or null when output_bid is empty.
		return NetManager.inst.ExchangePacket<AuctionBidListRespons>(delegate (AuctionBidListRespons r)
		{
			if (dst != null)
			{
				dst((r.output_bid.Length > 0) ? r.output_bid[0] : (AuctionBidInfo?)null);
			}
		}, new AuctionBidListRequest(1, (AuctionBidNo)0L, 0, 0, 0, display_no));
	}

	//アイテム詳細データ取得要求の処理を開始
	public static Coroutine AuctionItemGetDatailStart(Action<ResponsePacket> dst, long item_uid)
	{
		// The trap is typed to the base ResponsePacket, so every incoming response is tested, and
		// only an item info packet whose inUniqueNo equals item_uid matches. dst therefore
		// receives the base type and has to cast it to read the details.
		return NetManager.inst.ExchangePacketWithTrap<ResponsePacket>(delegate (ResponsePacket r)
		{
			if (dst != null)
			{
				dst(r);
			}
		}, new AuctionItemDetailRequest(item_uid), (ResponsePacket r) => r switch
		{
			// The item detail reply comes as the weapon, clothing or unknown item info packet.
			ItemInfoWeaponResponsePacket w => w.inUniqueNo == item_uid,
			ItemInfoClothingResponsePacket c => c.inUniqueNo == item_uid,
			ItemInfoUnkownResponsePacket u => u.inUniqueNo == item_uid,
			_ => false
		});
	}
	//戦死復帰を要求する
	public static Coroutine DoDeadReturnStart(Action<ServerApiResult> dst, bool force_entrance)
	{
		// force_entrance is passed to the dead-return request, and dst receives only the result
		// code.
		return NetManager.inst.ExchangePacket<MobfieldDeadReturnResponse>(delegate (MobfieldDeadReturnResponse r)
		{
			if (dst != null)
			{
				dst(r.result);
			}
		}, new MobfieldDeadReturnRequest(force_entrance));
	}
	//エリエンツ情報が要求された
	public static Coroutine GetMobfieldInfoStart(Action<MobfieldInfo[]> dst, int field_no)
	{
		// Hands dst the infoS array from the response for field_no.
		return NetManager.inst.ExchangePacket<MobfieldInfoRespons>(delegate (MobfieldInfoRespons r)
		{
			if (dst != null)
			{
				dst(r.infoS);
			}
		}, new MobfieldInfoRequest(field_no));
	}

	/// <summary>
	/// ログ送信処理を行います。
	/// キャラクター情報、 OS情報、サーバー情報が自動で付与され、以下の条件を満たしたログのみ送信されます。
	/// ログレベルに "ERROR" を含む。
	/// およびログの先頭に [SEND_REQUEST] を付与したもの
	/// </summary>
	/// <param name="text"></param>
	public static void SendClientLog(string text)
	{
		// Sends the text through GameCommandApi under a command name taken from Module.gxl.
		GameCommandApi.RequestCommand(Module.gxl<string>(922501725u), text);
	}
	/// <summary>
	/// 内部的にしか使わない、ダイアログのないバージョン
	/// </summary>
	/// <param name="text"></param>
	static void SendClientLogBeta(string text)
	{
		// Same as SendClientLog but with a different command string taken from Module.gxo.
		GameCommandApi.RequestCommand(Module.gxo<string>(3150729470u), text);
	}
	/// <summary>
	/// 内部的にしか使わない、ダイアログのないバージョン
	/// </summary>
	/// <param name="text"></param>
	public static Coroutine SendClientLogBetaStart(string text)
	{
		// When there is no NetManager, this returns null and starts nothing, so callers must
		// accept a null Coroutine.
		if (NetManager.inst != null)
		{
			// The send happens inside the iterator, so it runs only once NetManager starts the
			// coroutine.
			return NetManager.inst.StartDisconnectableCoroutine(SendClientLogBetaTask(text));
		}
		return null;
	}
	static IEnumerator SendClientLogBetaTask(string text)
	{
		// Sends once and then ends at yield break, so the coroutine finishes on its first step.
		SendClientLogBeta(text);
		yield break;
	}


	//職業を変える
	//戻り値0以下はエラー
	//ステータスフォース制限でエラーになる
	public static Coroutine JobChangeStart(Action<ServerApiResult, int> dst, int job_no)
	{
		// Forwards both result and return_code from the job change response.
		return NetManager.inst.ExchangePacket<JobChangeRespons>(delegate (JobChangeRespons r)
		{
			if (dst != null)
			{
				dst(r.result, r.return_code);
			}
		}, new JobChangeRequest(job_no));
	}

	public static Coroutine CalcChangeStatusStart(Action<StatusApplyResponsepPacket.Result, ChrStatResponsePacket> dst, short in_DEX, short in_STR, short in_INT, short in_MEN, short in_VIT, bool wvw_mode = false)
	{
		// Asks for a status calculation from the five given stat values, with wvw_mode false by
		// default. dst also receives the raw response so the computed figures can be read from it.
		return NetManager.inst.ExchangePacket<ChrStatCalcResponsePacket>(delegate (ChrStatCalcResponsePacket r)
		{
			if (dst != null)
			{
				// The result byte is cast straight to StatusApplyResponsepPacket.Result.
				dst((StatusApplyResponsepPacket.Result)r.inResult, r);
			}
		}, new ChrStatCalcRequestPacket(in_DEX, in_STR, in_INT, in_MEN, in_VIT, wvw_mode));
	}

	/// <summary>
	/// 習得済みスキルを読み込み
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine LerningSkillLoadListStart(Action<int[]> dst)
	{
		// Sends both request flags as false, the same as calling the request_all overload with
		// false. The predicate accepts a response whose player_no is 0 or the local player's, and
		// PlayerController is read each time the predicate runs.
		return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket>(delegate (LerningSkillLoadResponsePacket r)
		{
			if (dst != null)
			{
				dst(r.list);
			}
		}, new LerningSkillLoadRequest(false, false), (LerningSkillLoadResponsePacket obj) => obj.player_no == 0 || obj.player_no == PlayerController.inst.fieldPlayer.playerNo);
	}

	/// <summary>
	/// 習得済みスキルを読み込み
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="request_all">スキル一覧を要求するか</param>
	/// <returns></returns>
	public static Coroutine LerningSkillLoadListStart(Action<int[]> dst, bool request_all)
	{
		// Sends request_all with request_gage set to false, and dst gets the plain int list.
		return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket>(delegate (LerningSkillLoadResponsePacket r)
		{
			if (dst != null)
			{
				dst(r.list);
			}
		}, new LerningSkillLoadRequest(request_all, false), (LerningSkillLoadResponsePacket obj) => obj.player_no == 0 || obj.player_no == PlayerController.inst.fieldPlayer.playerNo);
	}

	public static Coroutine LerningSkillLoadListStart(Action<LerningSkillLoadResponsePacket.LerningSkillInfo[]> dst, bool request_all, bool request_gage)
	{
		// Delivers list_detail, the per-skill info array, instead of the int list.
		return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket>(delegate (LerningSkillLoadResponsePacket r)
		{
			if (dst != null)
			{
				dst(r.list_detail);
			}
		}, new LerningSkillLoadRequest(request_all, request_gage), (LerningSkillLoadResponsePacket obj) => obj.player_no == 0 || obj.player_no == PlayerController.inst.fieldPlayer.playerNo);
	}

	public static Coroutine LerningSkillLoadListStart(Action<int[], int[], int[]> dst, bool request_all, bool request_gage)
	{
		// Delivers list, list_use and list_notuse together in one callback.
		return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket>(delegate (LerningSkillLoadResponsePacket r)
		{
			if (dst != null)
			{
				dst(r.list, r.list_use, r.list_notuse);
			}
		}, new LerningSkillLoadRequest(request_all, request_gage), (LerningSkillLoadResponsePacket obj) => obj.player_no == 0 || obj.player_no == PlayerController.inst.fieldPlayer.playerNo);
	}

	/// <summary>
	/// Differs from the int-array overload above only in the element type of its first callback
	/// parameter, and delivers list_detail in place of list.
	/// </summary>
	public static Coroutine LerningSkillLoadListStart(Action<LerningSkillLoadResponsePacket.LerningSkillInfo[], int[], int[]> dst, bool request_all, bool request_gage)
	{
		return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket>(delegate (LerningSkillLoadResponsePacket r)
		{
			if (dst != null)
			{
				dst(r.list_detail, r.list_use, r.list_notuse);
			}
		}, new LerningSkillLoadRequest(request_all, request_gage), (LerningSkillLoadResponsePacket obj) => obj.player_no == 0 || obj.player_no == PlayerController.inst.fieldPlayer.playerNo);
	}

	/// <summary>
	/// スキルリセット
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine LerningSkillResetStart(Action<ServerApiResult> dst)
	{
		// Resets learned skills and reports only the result.
		return NetManager.inst.ExchangePacket<LerningSkillResetResponsePacket>(delegate (LerningSkillResetResponsePacket r)
		{
			if (dst != null)
			{
				dst(r.result);
			}
		}, new LerningSkillResetRequest());
	}

	//スキルを習得
	public static Coroutine LerningSkillLernStart(Action<ServerApiResult> dst, int skillitem_no)
	{
		// Sends the skill item number to be learned and reports only the result.
		return NetManager.inst.ExchangePacket<LerningSkillLernResponsePacket>(delegate (LerningSkillLernResponsePacket r)
		{
			if (dst != null)
			{
				dst(r.result);
			}
		}, new LerningSkillLernRequest(skillitem_no));
	}
	public static Coroutine LerningSkillUseStart(Action<ServerApiResult> dst, int skillitem_no, bool enable)
	{
		// Sends skillitem_no together with the enable flag and reports only the result.
		return NetManager.inst.ExchangePacket<LerningSkillUseResponse>(delegate (LerningSkillUseResponse r)
		{
			if (dst != null)
			{
				dst(r.result);
			}
		}, new LerningSkillUseRequest(skillitem_no, enable));
	}

	//アイテムをゲットするチート
	public static Coroutine CallTutorialSpecialGetItemStart(Action<ServerApiResult> dst, int item_no, int amount)
	{
		// The tutorial command name and a format string both come from Module, and item_no and
		// amount are formatted into that string.
		return NetManager.inst.ExchangePacket<TutorialSpecialResponsePacket>(delegate (TutorialSpecialResponsePacket r)
		{
			if (dst != null)
			{
				dst(r.result);
			}
		}, new TutorialSpecialRequest(Module.gxo<string>(258756362u), string.Format(Module.gxo<string>(1935458636u), item_no, amount)));
	}

	//モンスターをゲットするチート
	public static Coroutine CallTutorialSpecialPopMobStart(Action<ServerApiResult> dst, int mob_no, int mob_lv, Vector3 pos)
	{
		// Five values are formatted into the argument string: mob_no, mob_lv and the x, y and z of
		// pos. string.Format writes the float components using the current culture.
		return NetManager.inst.ExchangePacket<TutorialSpecialResponsePacket>(delegate (TutorialSpecialResponsePacket r)
		{
			if (dst != null)
			{
				dst(r.result);
			}
		}, new TutorialSpecialRequest(Module.gxo<string>(3215218019u), string.Format(Module.gxn<string>(2028409428u), new object[] { mob_no, mob_lv, pos.x, pos.y, pos.z })));
	}

	//モンスターを消すチート
	public static Coroutine CallTutorialSpecialRemMobAllStart(Action<ServerApiResult> dst)
	{
		return NetManager.inst.ExchangePacket<TutorialSpecialResponsePacket>(delegate (TutorialSpecialResponsePacket r)
		{
			if (dst != null)
			{
				// Sends its command with an empty argument string.
				dst(r.result);
			}
		}, new TutorialSpecialRequest(Module.gxo<string>(1833720014u), string.Empty));
	}

	/// <summary>
	/// Resourece REST
	/// </summary>
	public static WWW LoadWWWResource(string resourcePath)
	{
		// Resolves the full URL through CreateResourceUrl before the request is built.
		string path = CreateResourceUrl(ServerInfo.currentServerInfo, resourcePath);
		// Unity's WWW sends a POST when given a body, so a one-byte zero body makes this a POST,
		// along with one header taken from Module.
		byte[] sendBytes = new byte[1] { 0 };
		var postHeader = new Dictionary<string, string>
			{
				{Module.gxm<string>(3324839553u), Module.gxp<string>(1877317087u)}
			};

		// The request starts as soon as the WWW is created, and the caller waits on or polls the
		// returned object for the result.
		return new WWW(path, sendBytes, postHeader);
	}

	/// <summary>
	/// The address of resourcePath under the resource data folder of server.
	/// </summary>
	private static string CreateResourceUrl(ServerInfo server, string resourcePath)
	{
		// AssetBundleManager hands in a whole URL (its base or streaming assets + path), the others a path under the data folder.
		return resourcePath.Contains("://") ? resourcePath : server.ResourceServerDataUrl + resourcePath;
	}

}
