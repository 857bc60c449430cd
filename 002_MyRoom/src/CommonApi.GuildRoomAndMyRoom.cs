/*
 * Wraps game-server requests for guild room farms, houses, furniture and rentals, character
 * deletion counts, events, push notifications and personal rooms as static CommonApi methods, plus
 * local screenshot handling. Most methods build a request packet and hand it to
 * NetManager.inst.ExchangePacket with a typed response handler. They return the resulting
 * Coroutine, which a caller may yield to wait for the exchange, and the handler passes the
 * caller's callback the whole response, its result code or chosen fields. Some methods instead
 * call GameCommandApi.RequestCommand with a string from Module and get no reply. StartScreenshot
 * uses PlayerController.inst.is_taking_screenshot to refuse a new capture while one is running,
 * and the map-change methods read a town id from constData and fall back to zero coordinates when
 * no entrance matches it.
 */
using System;
using UnityEngine;

public partial class CommonApi : CommonUtil
{
	/// <summary>
	/// 種植
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="facility_type"></param>
	/// <param name="farm_kind"></param>
	/// <param name="farm_index"></param>
	/// <param name="item_id"></param>
	/// <param name="item_unique_id"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomFarmPlantSeed(Action<ServerApiResult> dst, int facility_type, int farm_kind, int farm_index, int item_id, long item_unique_id)
	{
		// The five arguments go into the request packet in parameter order; the harvest,
		// harvest-gain, time-item, single-get and harvest-clear calls take the same facility_type,
		// farm_kind, farm_index triple in the same order.
		return NetManager.inst.ExchangePacket<GuildRoomFarmPlantSeedResponsePacket>((r) =>
		{
			//伝える
			Debug.LogFormat("GuildRoomFarmPlantSeed r[{0}]", r.result);

			// Only the result is passed on; the rest of the response body is dropped.
			dst(r.result);
		}
		, new GuildRoomFarmPlantSeedPacket(facility_type, farm_kind, farm_index, item_id, item_unique_id)
		);
	}


	/// <summary>
	/// GuildRoomFarmPlantHarvest
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="facility_type"></param>
	/// <param name="farm_kind"></param>
	/// <param name="farm_index"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomFarmPlantHarvest(Action<GuildRoomFarmHarvestResponsePacket> dst, int facility_type, int farm_kind, int farm_index)
	{
		// Unlike the seed call, the whole response packet goes to dst, so the caller has to check
		// r.result itself before trusting any other field.
		return NetManager.inst.ExchangePacket<GuildRoomFarmHarvestResponsePacket>((r) =>
		{
			//伝える
			Debug.LogFormat("GuildRoomFarmPlantHarvest r[{0}]", r.result);

			dst( r);
		}
		, new GuildRoomFarmHarvestRequestPacket(facility_type, farm_kind, farm_index)
		);
	}


	/// <summary>
	/// 収穫獲得
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="facility_type"></param>
	/// <param name="farm_kind"></param>
	/// <param name="farm_index"></param>
	/// <param name="harvest_index"></param>
	/// <param name="is_gain"></param>
	/// <param name="is_bag"></param>
	/// <param name="gain_count"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomFarmPlantHarvestGain(Action<ServerApiResult> dst, int facility_type, int farm_kind, int farm_index, int harvest_index, bool is_gain, bool is_bag, int gain_count = 0)
	{
		// gain_count is 0 when the caller leaves it out, and is_gain and is_bag are sent
		// unchanged; only the logged result code reaches dst.
		return NetManager.inst.ExchangePacket<GuildRoomFarmHarvestGainResponsePacket>((r) =>
		{
			//伝える
			Debug.LogFormat("GuildRoomFarmPlantHarvestGain r[{0}]", r.result);

			dst(r.result);
		}
		, new GuildRoomFarmHarvestGainRequestPacket(facility_type, farm_kind, farm_index, harvest_index, is_gain, is_bag, gain_count)
		);
	}


	/// <summary>
	/// GuildRoomFirnitureSel
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="item_no"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomFirnitureSel(Action<ServerApiResult> dst, long item_no)
	{
		// Sends a single long item_no; dst sees only the result code, after it has been logged.
		return NetManager.inst.ExchangePacket<GuildRoomFurnitureSelResponsePacket>((r) =>
		{
			//伝える
			Debug.LogFormat("GuildRoomFirnitureSel r[{0}]", r.result);

			dst(r.result);
		}
		, new GuildRoomFirnitureSelRequestPacket(item_no)
		);
	}


    /// <summary>
    /// ギルドルーム関連開始
    /// </summary>
    public static void GuildRoomOpenStart()
    {
        //通信：ギルドルーム作成開始（仮）

        GameCommandApi.RequestCommand(Module.gxp<string>(3296081959u));

    }


    /// <summary>
    /// ギルドルーム関連チェック
    /// </summary>
    public static void GuildRoomOpenCheck()
    {

        //開始していいかチェック
        GameCommandApi.RequestCommand(Module.gxl<string>(3523949572u));

    }


    /// <summary>
    /// キャラクター削除ボタン呼び出し
    /// </summary>
    public static void AccountCharacterDeleteCount()
    {
        // Sends a command with no extra arguments and gets no reply, so nothing is returned to the
        // caller and no count is known here; AccountCharacterTodayDeleteCount below is the call
        // that reads a count.
        GameCommandApi.RequestCommand(Module.gxm<string>(4019882745u));

    }


	/// <summary>
	/// キャラクター削除
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine AccountCharacterTodayDeleteCount(Action<int> dst)
	{
		// dst gets only r.count as an int; no result code is logged or forwarded with it.
		return NetManager.inst.ExchangePacket<AccountDailyCharacterDeleteCountResponsePacket>((r) =>
		{

			// A reply with count 0 reaches dst as plain 0, the same way as any other count.
			dst( r.count);
		}
		, new AccountDailyCharacterDeleteCountRequestPacket()
		);
	}


	/// <summary>
	///ギルドルーム貸し部屋情報取得
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomPeltaTrofoGet(Action<GuildRoomPeltaTrofoResponsePacket> dst)
	{
		// The whole response packet is forwarded without logging, so reading its fields is left to
		// dst.
		return NetManager.inst.ExchangePacket<GuildRoomPeltaTrofoResponsePacket>((r) =>
		{

			dst( r);
		}
		, new GuildRoomPeltaTrofoRequestPacket()
		);
	}


	/// <summary>
	/// GuildRoomHouseSlotLock
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="slot_index"></param>
	/// <param name="lock_start"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomHouseSlotLock(Action<ServerApiResult> dst, int slot_index, bool lock_start)
	{
		// slot_index and lock_start go into the request unchanged; dst gets only the result code
		// after it is logged.
		return NetManager.inst.ExchangePacket<GuildRoomHouseSlotLockResponsePacket>((r) =>
		{
			//伝える
			Debug.LogFormat("GuildRoomHouseSlotLock r[{0}]", r.result);

			dst(r.result);
		}
		, new GuildRoomHouseSlotLockRequestPacket(slot_index, lock_start)
		);
	}


	/// <summary>
	/// ギルドルームの素材情報を取得する
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomMaterialInfoGet(Action<GuildRoomMaterialInfo[]> dst)
	{
		// dst receives the r.info array itself rather than the packet, so the result code is not
		// available to the caller; the array is forwarded as received, empty or null included.
		return NetManager.inst.ExchangePacket<GuildRoomMaterialInfoResponsePacket>((r) =>
		{

			dst( r.info);
		}
		, new GuildRoomMaterialInfoRequestPacket()
		);
	}


	/// <summary>
	/// 家の建築
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="slot_index"></param>
	/// <param name="category"></param>
	/// <param name="use_guild_point"></param>
	/// <param name="use_key_item"></param>
	/// <param name="use_key_from_bag"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomHouseCreate(Action<ServerApiResult> dst, int slot_index, int category, int use_guild_point, int use_key_item, bool use_key_from_bag)
	{
		// All five arguments go into the request packet unchanged and in parameter order; only the
		// logged result code comes back to dst.
		return NetManager.inst.ExchangePacket<GuildRoomHouseCreateResponsePacket>((r) =>
		{
			//伝える
			Debug.LogFormat("GuildRoomHouseCreate r[{0}]", r.result);

			dst(r.result);
		}
		, new GuildRoomHouseCreateRequestPacket(slot_index, category, use_guild_point, use_key_item, use_key_from_bag)
		);
	}


	/// <summary>
	/// レンタル情報取得
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomFacilityEnableRental(Action<int[],int[] /*クエスト受注可能率*/> dst)
	{
		// dst gets two arrays from the response, r.facility_type first and r.facility_exp second;
		// their lengths are not compared here, and no result code is passed.
		return NetManager.inst.ExchangePacket<GuildRoomFacilityEnableRentalResponsePacket>((r) =>
		{
			
			dst( r.facility_type,r.facility_exp);
		}
		, new GuildRoomFacilityEnableRentalRequestPacket()
		);
	}


	/// <summary>
	/// ギルドルームのハウスリスト情報を取得する
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomHouseSlotInfoGet(Action<GuildRoomHouseSlotInfo[]> dst)
	{
		// As with the material info call, only the r.info array is forwarded, unlogged and without
		// the result code.
		return NetManager.inst.ExchangePacket<GuildRoomHouseSlotInfoResponsePacket>((r) =>
		{

			dst( r.info);
		}
		, new GuildRoomHouseSlotInfoRequestPacket()
		);
	}


    /// <summary>
    /// 家具下取り
    /// </summary>
    /// <param name="slot_no"></param>
    public static void GuildRoomTakeFurniture(int slot_no)
    {
        // Sends slot_no as the one argument after the command string; there is no callback, so the
        // caller cannot learn whether the server accepted it.
        GameCommandApi.RequestCommand(Module.gxl<string>(1090846160u), slot_no);
    }


	/// <summary>
	/// 家具配置
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="item_no"></param>
	/// <param name="change_type"></param>
	/// <param name="pos"></param>
	/// <param name="direction"></param>
	/// <param name="parent_item_no"></param>
	/// <param name="attach_point"></param>
	/// <param name="position_1"></param>
	/// <param name="position_2"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomHouseLayoutChange(Action<ServerApiResult> dst, long item_no, GuildRoomLayoutChangeType change_type, Vector3 pos, int direction, long parent_item_no, int attach_point, int position_1 = 0, int position_2 = 0)
	{
		// change_type is cast to int before packing; a caller that omits position_1 and position_2
		// sends 0 for both, e.g. (item_no, type, pos, 2, parent, 1) packs 0 and 0 as the last two
		// values.
		return NetManager.inst.ExchangePacket<GuildRoomHouseLayoutChangeResponsePacket>((r) =>
		{
			//伝える
			Debug.LogFormat("GuildRoomHouseLayoutChange r[{0}]", r.result);

			dst(r.result);
		}
		, new GuildRoomHouseLayoutChangeRequestPacket(item_no, (int)change_type, pos, direction, parent_item_no, attach_point, position_1, position_2)
		);
	}


	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomHouseGarageGet(Action<GuildRoomHouseGarageGetResponsePacket> dst)
	{
		// The whole garage response is handed over without logging.
		return NetManager.inst.ExchangePacket<GuildRoomHouseGarageGetResponsePacket>((r) =>
		{

			dst( r);
		}
		, new GuildRoomHouseGarageGetRequestPacket()
		);
	}


	/// <summary>
	/// レイアウト取得
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomHouseLayoutGet(Action<GuildRoomHouseLayoutGetResponsePacket> dst)
	{
		// The whole layout response goes to dst without logging or any check of its result.
		return NetManager.inst.ExchangePacket<GuildRoomHouseLayoutGetResponsePacket>((r) =>
		{

			dst( r);
		}
		, new GuildRoomHouseLayoutGetRequestPacket()
		);
	}


	/// <summary>
	/// 家作成時、カテゴリ毎の金額等取得
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomHouseCreateCategoryGet(Action<GuildRoomHouseCreateCategoryGetResponsePacket> dst)
	{
		// The whole category response is forwarded so dst can read every field it carries.
		return NetManager.inst.ExchangePacket<GuildRoomHouseCreateCategoryGetResponsePacket>((r) =>
		{

			dst( r);
		}
		, new GuildRoomHouseCreateCategoryGetRequestPacket()
		);
	}


	/// <summary>
	/// レンタルセクションを開放する
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="section_no"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomRentalSectionOpen(Action<ServerApiResult> dst, int section_no)
	{
		// section_no is the only request value; dst sees just the logged result code.
		return NetManager.inst.ExchangePacket<GuildRoomRentalSectionOpenResponsePacket>((r) =>
		{
			//伝える
			Debug.LogFormat("GuildRoomRentalSectionOpen r[{0}]", r.result);

			dst(r.result);
		}
		, new GuildRoomRentalSectionOpenRequestPacket(section_no)
		);
	}


	/// <summary>
	/// レイアウト開始
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="bStart"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomHouseLayoutStart(Action<ServerApiResult> dst, bool bStart)
	{
		// The single bool bStart goes into the request as given; the reply is reduced to its
		// logged result code.
		return NetManager.inst.ExchangePacket<GuildRoomHouseLayoutStartResponsePacket>((r) =>
		{
			//伝える
			Debug.LogFormat("GuildRoomHouseLayoutStart r[{0}]", r.result);

			dst(r.result);
		}
		, new GuildRoomHouseLayoutStartRequestPacket(bStart)
		);
	}


	/// <summary>
	/// 家の開放
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="slot_id"></param>
	public static Coroutine GuildRoomHouseSlotOpen(Action<ServerApiResult> dst, int slot_id)
	{
		// slot_id is the only request value; only the logged result code reaches dst.
		return NetManager.inst.ExchangePacket<GuildRoomHouseSlotOpenResponsePacket>((r) =>
		{
			//伝える
			Debug.LogFormat("GuildRoomHouseSlotOpen r[{0}]", r.result);

			dst(r.result);
		}
		, new GuildRoomHouseSlotOpenRequestPacket(slot_id)
		);
	}


	/// <summary>
	/// 時短アイテム利用
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="facility_type"></param>
	/// <param name="farm_kind"></param>
	/// <param name="farm_index"></param>
	/// <param name="item_unique_id"></param>
	public static Coroutine GuildRoomFarmTimeItem(Action<ServerApiResult> dst, int facility_type, int farm_kind, int farm_index, long item_unique_id)
	{
		// Takes the same farm triple as the seed call plus the item's long unique id; dst gets
		// only the result code.
		return NetManager.inst.ExchangePacket<GuildRoomFarmTimeItemResponsePacket>((r) =>
		{
			//伝える
			Debug.LogFormat("GuildRoomFarmTimeItem r[{0}]", r.result);

			dst(r.result);
		}
		, new GuildRoomFarmTimeItemRequestPacket(facility_type, farm_kind, farm_index, item_unique_id)
		);
	}


	/// <summary>
	/// 家の時短アイテム
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="slot_id"></param>
	/// <param name="item_unique_id"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomHouseTimeItem(Action<ServerApiResult> dst, int slot_id, long item_unique_id)
	{
		// Sends slot_id with the item's long unique id and reduces the reply to its result code
		// after logging.
		return NetManager.inst.ExchangePacket<GuildRoomHouseTimeItemResponsePacket>((r) =>
		{
			//伝える
			Debug.LogFormat("GuildRoomHouseTimeItem r[{0}]", r.result);

			dst(r.result);
		}
		, new GuildRoomHouseTimeItemRequestPacket(slot_id, item_unique_id)
		);
	}


	/// <summary>
	/// 育成施設単体取得
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="facility_type"></param>
	/// <param name="farm_kind"></param>
	/// <param name="farm_index"></param>
	public static Coroutine GuildRoomFarmSingleGet(Action<GuildRoomFarmSingleGetResponsePacket> dst, int facility_type, int farm_kind, int farm_index)
	{
		// Logs r.result but still hands dst the whole packet, so a failed result reaches the
		// caller together with the other fields.
		return NetManager.inst.ExchangePacket<GuildRoomFarmSingleGetResponsePacket>((r) =>
		{
			//伝える
			Debug.LogFormat("GuildRoomFarmSingleGet r[{0}]", r.result);

			dst( r);
		}
		, new GuildRoomFarmSingleGetRequestPacket(facility_type, farm_kind, farm_index)
		);
	}


	/// <summary>
	/// 家のレベル取得
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomHouseLevelGet(Action<GuildRoomHouseLevelGetResponsePacket> dst)
	{
		// The whole level response is forwarded without logging.
		return NetManager.inst.ExchangePacket<GuildRoomHouseLevelGetResponsePacket>((r) =>
		{

			dst( r);
		}
		, new GuildRoomHouseLevelGetRequestPacket()
		);
	}	


	/// <summary>
	/// 収穫物破棄
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="facility_type"></param>
	/// <param name="farm_kind"></param>
	/// <param name="farm_index"></param>
	/// <returns></returns>
	public static Coroutine GuildRoomFarmHarvestClear(Action<ServerApiResult> dst, int facility_type, int farm_kind, int farm_index)
	{
		// Takes the same farm triple as the harvest call; only the logged result code comes back.
		return NetManager.inst.ExchangePacket<GuildRoomFarmHarvestClearResponsePacket>((r) =>
		{
			//伝える
			Debug.LogFormat("GuildRoomFarmHarvestClear r[{0}]", r.result);

			dst(r.result);
		}
		, new GuildRoomFarmHarvestClearRequestPacket(facility_type, farm_kind, farm_index)
		);
	}


	/// <summary>
	/// 団結祭スコア取得
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine Event201509GetScoreStart(Action<Event201509GetScoreResponse> dst)
	{
		// The request comes from MakeRequestPacket.Event201509GetScoreStart instead of a
		// constructor here; the response type has no ResponsePacket suffix, and the whole of it
		// reaches dst after logging.
		return NetManager.inst.ExchangePacket<Event201509GetScoreResponse>((r) =>
		{
			//伝える
			Debug.LogFormat("Event201509GetScoreStart r[{0}]", r.result);

			dst( r);
		}
		, MakeRequestPacket.Event201509GetScoreStart()
		);
	}


	/// <summary>
	/// 特別育成クエストの遊び方画面表示イベント取得
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine Event201509GetResultStart(Action<Event201509GetResultResponse> dst)
	{
		// Built through MakeRequestPacket like the score call, with no arguments; the full
		// response is passed on.
		return NetManager.inst.ExchangePacket<Event201509GetResultResponse>((r) =>
		{
			//伝える
			Debug.LogFormat("Event201509GetResultStart r[{0}]", r.result);

			dst( r);
		}
		, MakeRequestPacket.Event201509GetResultStart()
		);
	}


	/// <summary>
	/// 特別育成クエスト表示する育成中キャラアイコンを取得
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="character_no">表示中の育成キャラのキャラクター番号</param>
	/// <returns></returns>
	public static Coroutine Event201509GetRewardIconStart(Action<Event201509GetRewardIconResponse> dst, int character_no)
	{
		// character_no is passed to the MakeRequestPacket factory, not straight to a packet
		// constructor; the full response goes to dst after logging.
		return NetManager.inst.ExchangePacket<Event201509GetRewardIconResponse>((r) =>
		{
			//伝える
			Debug.LogFormat("Event201509GetRewardIconStart r[{0}]", r.result);

			dst( r);
		}
		, MakeRequestPacket.Event201509GetRewardIconStart(character_no)
		);
	}


	/// <summary>
	/// プッシュ通知設定更新要求
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="token"></param>
	/// <param name="recvMode"></param>
	/// <returns></returns>
	public static Coroutine SetupPushNotificatinos(Action<PushNotificationSetupResponsePacket> dst, string token, short recvMode)
	{
		// token and recvMode are packed unchanged, recvMode as a short; the reply is forwarded
		// whole and unlogged.
		return NetManager.inst.ExchangePacket<PushNotificationSetupResponsePacket>((r) =>
		{

			dst( r);
		}
		, new PushNotificationSetupRequestPacket(token, recvMode)
		);
	}


	/// <summary>
	/// プッシュ通知送信要求リクエスト（フレンド）
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="message"></param>
	/// <param name="character_ids"></param>
	/// <param name="title"></param>
	/// <returns></returns>
	public static Coroutine SendPushNotificationsToFriends(Action<PushNotificationMessageResponsePacket> dst, string message, int[] character_ids, string title)
	{
		// The message, the character_ids array and the title go into the request in that order,
		// which differs from the parameter order where title comes last after the ids.
		return NetManager.inst.ExchangePacket<PushNotificationMessageResponsePacket>((r) =>
		{

			dst( r);
		}
		, new PushNotificationMessageRequestPacket(message, character_ids, title)
		);
	}


	/// <summary>
	/// プッシュ通知送信要求リクエスト（ギルド）
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="message"></param>
	/// <param name="guild_id"></param>
	/// <param name="title"></param>
	/// <returns></returns>
	public static Coroutine SendPushNotificationsToGuilds(Action<PushNotificationGuildMessageResponsePacket> dst, string message, int guild_id, string title)
	{
		// Same message, id, title packing as the friends call, but with one int guild_id instead
		// of an id array.
		return NetManager.inst.ExchangePacket<PushNotificationGuildMessageResponsePacket>((r) =>
		{

			dst( r);
		}
		, new PushNotificationGuildMessageRequestPacket(message, guild_id, title)
		);
	}


	/// <summary>
	/// プッシュ通知利用モード要求リクエスト
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="recvMode"></param>
	/// <returns></returns>
	public static Coroutine SetReceptionModePushNotifications(Action<PushNotificationModeResponsePacket> dst, short recvMode)
	{
		// Sends only recvMode, as a short, and forwards the whole response without logging.
		return NetManager.inst.ExchangePacket<PushNotificationModeResponsePacket>((r) =>
		{

			dst( r);
		}
		, new PushNotificationModeRequestPacket(recvMode)
		);
	}


	//====================================
	//====================================
	//
	//【ローカル処理】
	//
	//	スクリーンショット撮影
	//
	//====================================
	/// <summary>
	/// スクリーンショット撮影開始
	/// </summary>
	/// <param name="dst"></param>
	public static Coroutine StartScreenshot(Action dst)
	{
		//先に撮影中かチェック（撮影中なら、また同じものは取らない
		if(PlayerController.inst.is_taking_screenshot){
			// A null return means no second capture starts; a caller that yields on it resumes
			// after one frame, and nothing else happens.
			return null;
		}

		// The flag is set before the capture begins so a call arriving meanwhile is refused; it is
		// cleared only inside the completion callback below.
		PlayerController.inst.is_taking_screenshot = true;

		////新しいスクリーンショットコンポーネント用意
		var screenShot = new GameFieldScreenshot();

		// The callback gets a success bool and a text; text is later formatted into the success
		// message or the failure reason.
		return screenShot.StartScreenshot((result,text)=>{

			//撮影終了
			PlayerController.inst.is_taking_screenshot = false;

			// The shutter sound is attempted only on success; on failure the code goes straight to
			// building the log message.
			if(result){
				//シャッター音
                var sound_se_enable = LoadScreenshotShutterSoundEnable();

                // This setting controls the sound only; whether the success message is shown is
                // decided by a separate setting read below.
                if (sound_se_enable)
                {
                    // soundId stays empty when the const entry is missing, and that empty value is
                    // what skips playback further down.
                    var soundId = string.Empty;
                    // The const entry is looked up by the string Module returns for this key, on
                    // every successful capture rather than once.
                    var soundConst = GlobalResources.GLOBAL_RESOURCES.constData.Find(Module.gxn<string>(2749646093u));
                    if (soundConst != null)
                    {
                        // Only the first element of the entry's value list is used as the sound
                        // id.
                        soundId = soundConst.value[0];
                    }

                    // An empty or null id skips playback entirely, so a missing const entry
                    // silently means no shutter sound.
                    if (!string.IsNullOrEmpty(soundId))
                    {
                        // The completion handler is left empty on purpose here, so nothing waits
                        // on the sound finishing; the sound plays at the player's position.
                        SoundManager.inst.AddSound(
                        (sound_controller) =>
                        {

                        },
                        soundId, PlayerController.inst.transform.position, 0.0f
                    );
                    }
                }
            }

            // Read on both success and failure, but it only matters for success, since failures
            // are posted regardless.
            var sound_log_enable = LoadScreenshotLogEnable();

            // システムメッセージ(撮影しました。 / スクリーンショットの保存に失敗しました。)

            string log = string.Empty;

            // Three messages are possible: success with text, failure with no text, and failure
            // with text as the reason.
            if (result)
            {
                // For example, result true with text "a.png" formats SCREENSHOT_SAVE_SUCCESS with
                // "a.png" as its {0} argument.
                log = string.Format(
                    StringTable.GetString(StringTable.TableData.SCREENSHOT_SAVE_SUCCESS),
                    text
                    );
            }
            else if (string.IsNullOrEmpty(text))
            {
                // Chosen when result is false and text is null or empty, so no reason slot has to
                // be filled.
                log = StringTable.GetString(StringTable.TableData.SCREENSHOT_SAVE_FAILED);
            }
            else
            {
                // Chosen when result is false but text carries something, which is inserted into
                // the reason template.
                log = string.Format(
                     StringTable.GetString(StringTable.TableData.SCREENSHOT_SAVE_FAILED_REASON),
                     text
                     );
            }

            //失敗は常に表示
            if (!result || sound_log_enable)
            {
                // With result true and sound_log_enable false the message is built but never
                // posted; with result false it is posted whatever the setting says.
                Chat.AddSystemMessage(log);
            }
		});
	}



	/// <summary>
	/// 指定キャラのMyRoom情報を取得
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="character_no"></param>
	public static Coroutine GetMyRoomBaseInfo(Action<ServerApiResult, MyRoomBaseInfo> dst, int character_no)
	{
		// Result and Info are passed together, so dst can check Result before it uses Info;
		// nothing is logged.
		return NetManager.inst.ExchangePacket<MyRoomGetBaseInfoResponsePacket>((res)=>{
			dst(res.Result, res.Info);
		}, new MyRoomGetBaseInfoRequestPacket(character_no));
	}


	/// <summary>
	/// MyRoom解放
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="myroom_type"></param>
	/// <returns></returns>
	public static Coroutine OpenMyRoom(Action<ServerApiResult> dst, int myroom_type)
	{
		// This response exposes Result with a capital R, unlike the guild room packets; only that
		// code reaches dst after logging.
		return NetManager.inst.ExchangePacket<MyRoomOpenRoomResponsePacket>((r) =>
		{
			//伝える
			Debug.LogFormat("OpenMyRoom r[{0}]", r.Result);

			dst(r.Result);
		}
		, new MyRoomOpenRoomRequestPacket(myroom_type)
		);
	}


    /// <summary>
    /// キャラクタールームへ切り替える
    /// </summary>
    /// <param name="room_character_no"></param>
    public static void MapChangeCharactorRoom(int room_character_no)
	{

        // The destination town id comes from a const entry found by the string Module returns for
        // this key.
        var d = GlobalResources.GLOBAL_RESOURCES.constData.Find(Module.gxp<string>(251950783u));
        // town_id stays 0 when the entry is missing; int.TryParse also sets it to 0 when the first
        // value is not a number, e.g. "abc" gives 0.
        int town_id = 0;
		if(d != null){
			// Only the first element of the value list is parsed.
			int.TryParse(d.value[0],out town_id);
		}

		// The entrance is looked up with the town id and a fixed second argument of 0.
		var town = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(town_id, 0);
		if(town!=null){
			// When an entrance exists, its position and angle go into the command with the room
			// owner's character number last.
			GameCommandApi.RequestCommand(Module.gxp<string>(528262789u),town_id, town.position_x, town.position_y, town.position_z, town.angle,room_character_no);
		}else{
			// Without an entrance the same town id is sent with zeros for position and angle, so
			// the request is still made.
			GameCommandApi.RequestCommand(Module.gxm<string>(1440401534u),town_id,0,0,0,0,room_character_no);
		}
	}   


	/// <summary>
	/// 詳細購入
	/// </summary>
	public static void MapChangeCharactorEditRoom()
	{

        // Same lookup as MapChangeCharactorRoom but with a different const key; town_id falls back
        // to 0 in the same way.
        var d = GlobalResources.GLOBAL_RESOURCES.constData.Find(Module.gxp<string>(2147010538u));
        int town_id = 0;
		if(d != null){
			int.TryParse(d.value[0],out town_id);
		}

		// As before, a missing entrance for town_id leads to the zero-coordinate branch.
		var town = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(town_id, 0);
		if(town!=null){
			// The room owner here is always the local player's own charaNo rather than a passed-in
			// number.
			GameCommandApi.RequestCommand(Module.gxm<string>(1440401534u),town_id, town.position_x, town.position_y, town.position_z, town.angle,PlayerController.inst.playerStatus.charaNo);
		}else{
			// Fallback with zeros for position and angle, again for the local player's character.
			GameCommandApi.RequestCommand(Module.gxo<string>(3495566376u),town_id,0,0,0,0,PlayerController.inst.playerStatus.charaNo);
		}
	} 


	/// <summary>
	/// 選択できるMyRoomTypeを取得
	/// </summary>
	/// <param name="dst"></param>
	public static Coroutine GetSelectableMyRoomTypes(Action<ServerApiResult,int[]> dst)
	{
		// Result and the TypeIds array reach dst together; the array is forwarded as received.
		return NetManager.inst.ExchangePacket<MyRoomGetSelectableTypeResponsePacket>((response) => {
			dst(response.Result, response.TypeIds);
		}, new MyRoomGetSelectableTypeRequestPacket());
	}


	/// <summary>
	/// MyRoomTypeを変更
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="myroomType"></param>
	public static Coroutine ChangeMyRoomType(Action<ServerApiResult> dst, int myroomType)
	{
		// myroomType is the only request value; only Result is passed back.
		return NetManager.inst.ExchangePacket<MyRoomChangeTypeResponsePacket>((response) => {
			dst(response.Result);
		}, new MyRoomChangeTypeRequestPacket(myroomType));
	}


	/// <summary>
	/// MyRoomLayoutの情報を取得
	/// </summary>
	/// <param name="character_no"></param>
	/// <param name="dst"></param>
	public static Coroutine GetMyRoomLayoutInfos(Action<ServerApiResult, MyRoomLayoutInfo[]> dst, int character_no)
	{
		// Returns Result and the Infos array for character_no, so dst can check Result before it
		// reads the array.
		return NetManager.inst.ExchangePacket<MyRoomGetLayoutInfoResponsePacket>((response) => {
			dst(response.Result, response.Infos);
		}, new MyRoomGetLayoutInfoRequestPacket(character_no));
	}


	/// <summary>
	/// MyRoom内家具の配置を変える
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="layoutInfo"></param>
	/// <param name="changeType"></param>
	public static Coroutine ChangeMyRoomLayout(Action<ServerApiResult> dst, int changeType, MyRoomLayoutInfo layoutInfo)
	{
		// changeType is declared before layoutInfo and is packed in that same order.
		return NetManager.inst.ExchangePacket<MyRoomChangeLayoutResponsePacket>((response) => {
			dst(response.Result);
		}, new MyRoomChangeLayoutRequestPacket(changeType, layoutInfo));
	}


	/// <summary>
	/// MyRoom内家具の配置の変更完了を通知
	/// </summary>
	/// <param name="dst"></param>
	public static Coroutine FinishMyRoomLayoutChange(Action<ServerApiResult> dst)
	{
		// The request carries no data; dst receives only Result.
		return NetManager.inst.ExchangePacket<MyRoomFinishLayoutChangeResponsePacket>((response) => {
			dst(response.Result);
		}, new MyRoomFinishLayoutChangeRequestPacket());
	}


	/// <summary>
	/// マイルーム家具一覧取得
	/// </summary>
	/// <param name="dst"></param>
	public static Coroutine GetMyRoomGarage(Action<MyRoomGetHouseGarageResponsePacket> dst)
	{
		// The whole garage response goes to dst without logging or a result check.
		return NetManager.inst.ExchangePacket<MyRoomGetHouseGarageResponsePacket>((response) => {
			dst(response);
		}, new MyRoomGetHouseGarageRequestPacket());
	}
}
