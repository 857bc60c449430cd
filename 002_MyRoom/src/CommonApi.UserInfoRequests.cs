/*
 * Wraps guild, garage and inventory server calls as static helpers that build a request packet,
 * fill it from arguments or from the shared NetManager.g_UserInfo state, and send it through
 * NetManager.inst, passing part of the typed response to the caller's delegate once it arrives.
 * Many helpers take no data arguments and read g_UserInfo fields instead, so callers must set
 * those fields before calling. The bag is loaded by coroutines: a first page reports how many
 * splits exist, the remaining pages are requested as parallel coroutines, and the pages are then
 * sorted by split index and joined. The Old_ coroutines instead poll FindPacketTask each frame
 * until their packets are no longer pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using wwwForm = System.Collections.Generic.Dictionary<string, string>;
using System.Linq.Expressions;

public partial class CommonApi : CommonUtil
{
    /// <summary>
    /// Sends an application list request with no fields set and hands only the infoS array to dst;
    /// it builds the same request as GetGuildApplicationInfoListExec.
    /// </summary>
    public static void GetGuildJoinApplicationInfoList(System.Action<GuildApplicationListRespons.GuildApplicationInfo[]> dst)
    {
        var pct = new GuildApplicationListRequest();
        NetManager.inst.ExchangePacket<GuildApplicationListRespons>((obj) =>
        {
            dst(obj.infoS);
        }, pct);
    }

    /// <summary>
    /// Sends the recruit settings held in the g_UserInfo guildRecruit_ fields with policy fixed at
    /// 0, plus the guild's member ids run through SplitArrayFromIDDate; it builds the same packet
    /// as RecruitSet.
    /// </summary>
    public static void RecruitSetExec(System.Action<ServerApiResult> dst)
    {
        var pct = new GuildRecruitSetRequest();
        pct.policy   = 0;
        pct.msg      = NetManager.g_UserInfo.guildRecruit_message;
        pct.is_open  = NetManager.g_UserInfo.guildRecruit_is_open;
        pct.min_lv   = NetManager.g_UserInfo.guildRecruit_MinLV;
        pct.max_lv   = NetManager.g_UserInfo.guildRecruit_MaxLV;
        pct.memberIdS = SplitArrayFromIDDate(NetManager.g_UserInfo.UserGuildInfo.memberIdS);
        NetManager.inst.ExchangePacket<GuildRecruitSetRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    /// <summary>
    /// Refuses the application of memberID for the current user's guild and also sends the guild's
    /// member ids converted by SplitArrayFromIDDate.
    /// </summary>
    public static void RecruitApplicationRefuse(long memberID, System.Action<ServerApiResult> dst)
    {
        var pct = new GuildApplicationRefuseRequest();
        pct.guildID = NetManager.g_UserInfo.UserGuildInfo.id;
        pct.memberID = memberID;
        pct.memberS = SplitArrayFromIDDate(NetManager.g_UserInfo.UserGuildInfo.memberIdS);
        NetManager.inst.ExchangePacket<GuildApplicationRefuseRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    /// <summary>
    /// Asks for the current guild's recruit settings with policy 0 and repacks the response into a
    /// new RecruitData, including its fight power bounds, before passing it to dst.
    /// </summary>
    public static void GetGuildRecruitInfo(GuildAsyncRecruitExec.RecruitData recruitData, System.Action<GuildAsyncRecruitExec.RecruitData> dst)
    {
        var pct = new GuildRecruitGetRequest();
        pct.guildID = NetManager.g_UserInfo.UserGuildInfo.id;
        pct.policy = 0;
        NetManager.inst.ExchangePacket<GuildRecruitGetRespons>((obj) =>
        {
            dst(new GuildAsyncRecruitExec.RecruitData(obj.is_recruit, obj.amount, obj.lv_min, obj.lv_max, obj.message, obj.policy, obj.min_fight_power, obj.max_fight_power));
        }, pct);
    }

    /// <summary>
    /// Same request as GetGuildRecruitInfo, but dst receives the whole response unchanged.
    /// </summary>
    public static void RecruitGet(System.Action<GuildRecruitGetRespons> dst)
    {
        var pct = new GuildRecruitGetRequest();
        pct.guildID = NetManager.g_UserInfo.UserGuildInfo.id;
        pct.policy = 0;
        NetManager.inst.ExchangePacket<GuildRecruitGetRespons>((obj) =>
        {
            dst(obj);
        }, pct);
    }

    /// <summary>
    /// Fetches one page of the recruit list using the search filters stored in g_UserInfo; dst also
    /// gets exist_next, which tells the caller whether a further page can be loaded.
    /// </summary>
    public static void RecruitListGetExec(int load_page, System.Action<GuildRecruitListRespons.GuildRecruitInfo[], bool> dst)
    {
        var pct = new GuildRecruitListRequest();
        pct.load_page = load_page;
        pct.search_lv = NetManager.g_UserInfo.GuildRecruitListSearch_lv;
        pct.search_fpLow = NetManager.g_UserInfo.GuildRecruitListSearch_fpLow;
        pct.search_fpHigh = NetManager.g_UserInfo.GuildRecruitListSearch_fpHigh;
        NetManager.inst.ExchangePacket<GuildRecruitListRespons>((obj) =>
        {
            dst(obj.infoS, obj.exist_next);
        }, pct);
    }

    /// <summary>
    /// Same as RecruitListGetExec, but the level and fight power filters come from the arguments
    /// instead of g_UserInfo.
    /// </summary>
    public static void RecruitListGet(int load_page, int search_lv, int search_fpLow, int search_fpHigh, System.Action<GuildRecruitListRespons.GuildRecruitInfo[], bool> dst)
    {
        var pct = new GuildRecruitListRequest();
        pct.load_page = load_page;
        pct.search_lv = search_lv;
        pct.search_fpLow = search_fpLow;
        pct.search_fpHigh = search_fpHigh;
        NetManager.inst.ExchangePacket<GuildRecruitListRespons>((obj) =>
        {
            dst(obj.infoS, obj.exist_next);
        }, pct);
    }

    /// <summary>
    /// The amount to spend comes from g_GuildTreasuryPaymentIndicateAmount, while the message,
    /// attendance rate and currency come from g_UserInfo, so all of them must be set first.
    /// </summary>
    public static void GuildTreasuryPayment(System.Action<ServerApiResult> dst)
    {
        var pct = new GuildPaymentRequest();
        pct.spendGold  = g_GuildTreasuryPaymentIndicateAmount;
        pct.message    = g_UserInfo.guildPaymentMessage;
        pct.guildMemberAttendanceRate = g_UserInfo.guildMemberAttendanceRate;
        pct.useCurrencyCode = g_UserInfo.guildPaymentCurrencyType1;
        NetManager.inst.ExchangePacket<GuildPaymentRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    /// <summary>
    /// Explicit form of GuildTreasuryPayment: every packet field comes from an argument, and the
    /// currency defaults to the CurrencyType value 0.
    /// </summary>
    public static void GuildTreasuryPaymentEx(int spnedGold=0, string message="", int guildMemberAttendanceRate=0, CurrencyType useCurrencyCode=0, System.Action<ServerApiResult> dst=null)
    {
        var pct = new GuildPaymentRequest();
        pct.spendGold = spnedGold;
        pct.message = message;
        pct.guildMemberAttendanceRate = guildMemberAttendanceRate;
        pct.useCurrencyCode = useCurrencyCode;
        NetManager.inst.ExchangePacket<GuildPaymentRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    /// <summary>
    /// Requests the treasury payment list and passes only the result code to dst.
    /// </summary>
    public static void GuildTreasuyPaymentList(System.Action<ServerApiResult> dst)
    {
        var pct = new GuildPaymentListRequest();
        NetManager.inst.ExchangePacket<GuildPaymentListRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    /// <summary>
    /// The skill id is read from the guild's skillDefId array at index guildLerningSkillNo, so that
    /// index must already be in range.
    /// </summary>
    public static void LernedSkillSet(System.Action<ServerApiResult> dst)
    {
        var pct = new LerningGuildSkillRequest();
        pct.skillId = g_UserInfo.UserGuildInfo.skillDefId[g_UserInfo.guildLerningSkillNo];
        NetManager.inst.ExchangePacket<LerningGuildSkillRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    /// <summary>
    /// Adds the user stored in g_UserInfo.guildApplicationUser to the current guild.
    /// </summary>
    public static void GuildMemberAdd(System.Action<ServerApiResult> dst)
    {
        var pct = new GuildMemberAddRequest();
        pct.guildID = NetManager.g_UserInfo.UserGuildInfo.id;
        pct.addMemberID = NetManager.g_UserInfo.guildApplicationUser.id;
        NetManager.inst.ExchangePacket<GuildMemberAddRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    /// <summary>
    /// Removes the user stored in g_UserInfo.guildApplicationUser from the current guild, the
    /// counterpart of GuildMemberAdd.
    /// </summary>
    public static void GuildMemberRemove(System.Action<ServerApiResult> dst)
    {
        var pct = new GuildMemberRemoveRequest();
        pct.guildID = g_UserInfo.UserGuildInfo.id;
        pct.removeMemberID = g_UserInfo.guildApplicationUser.id;
        NetManager.inst.ExchangePacket<GuildMemberRemoveRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    /// <summary>
    /// Withdraws the current user's own application: memberID is the user's id and RemoveMember is
    /// set to true.
    /// </summary>
    public static void GuildMemberApplicationRemove(System.Action<ServerApiResult> dst)
    {
        var pct = new GuildApplicationSetRequest();
        pct.memberID = NetManager.g_UserInfo.id;
        pct.guildID = NetManager.g_UserInfo.UserGuildInfo.id;
        pct.RemoveMember = true;
        NetManager.inst.ExchangePacket<GuildApplicationSetRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    public static void GetGuildApplicationInfoListExec(System.Action<GuildApplicationListRespons.GuildApplicationInfo[]> dst)
    {
        var pct = new GuildApplicationListRequest();
        NetManager.inst.ExchangePacket<GuildApplicationListRespons>((obj) =>
        {
            dst(obj.infoS);
        }, pct);
    }

    /// <summary>
    /// Refuses with the current user's own id as memberID, and unlike RecruitApplicationRefuse it
    /// leaves memberS unset.
    /// </summary>
    public static void RefuseGuild(System.Action<ServerApiResult> dst)
    {
        var pct = new GuildApplicationRefuseRequest();
        pct.guildID = g_UserInfo.UserGuildInfo.id;
        pct.memberID = g_UserInfo.id;
        NetManager.inst.ExchangePacket<GuildApplicationRefuseRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    /// <summary>
    /// Same recruit request as RecruitGet, but dst receives only amount, lv_min, lv_max and message
    /// as separate values.
    /// </summary>
    public static void RecruitGetExec(System.Action<byte, short, short, string> dst)
    {
        var pct = new GuildRecruitGetRequest();
        pct.guildID = NetManager.g_UserInfo.UserGuildInfo.id;
        pct.policy = 0;
        NetManager.inst.ExchangePacket<GuildRecruitGetRespons>((obj) =>
        {
            dst(obj.amount, obj.lv_min, obj.lv_max, obj.message);
        }, pct);
    }

    public static void RecruitSet(System.Action<ServerApiResult> dst)
    {
        var pct = new GuildRecruitSetRequest();
        pct.policy   = 0;
        pct.msg      = NetManager.g_UserInfo.guildRecruit_message;
        pct.is_open  = NetManager.g_UserInfo.guildRecruit_is_open;
        pct.min_lv   = NetManager.g_UserInfo.guildRecruit_MinLV;
        pct.max_lv   = NetManager.g_UserInfo.guildRecruit_MaxLV;
        pct.memberIdS = SplitArrayFromIDDate(NetManager.g_UserInfo.UserGuildInfo.memberIdS);
        NetManager.inst.ExchangePacket<GuildRecruitSetRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }


    /// <summary>
    /// Moves garage slot garageno to the bag, sending that slot's main and sub weapon types from
    /// g_UserInfo.garageList; garageno must be a valid index into that list.
    /// </summary>
    public static void GarageMovetoBag(int garageno, System.Action<ServerApiResult> dst)
    {
        var pct = new GarageMovetoBagRequest();
        pct.garageNo        = garageno;
        pct.FirstWeaponType = g_UserInfo.garageList[garageno].FirstWeaponType;
        pct.SubWeaponType   = g_UserInfo.garageList[garageno].SubWeaponType;

        NetManager.inst.ExchangePacket<GarageMovetoBagRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    /// <summary>
    /// Overload that reads the slot's weapon types from the given character data instead of
    /// g_UserInfo.
    /// </summary>
    public static void GarageMovetoBag(int garageno, System.Action<ServerApiResult> dst, WWWCharacterData wwwCharacterData)
    {
        var pct = new GarageMovetoBagRequest();
        pct.garageNo        = garageno;
        pct.FirstWeaponType = wwwCharacterData.garageList[garageno].FirstWeaponType; 
        pct.SubWeaponType   = wwwCharacterData.garageList[garageno].SubWeaponType; 

        NetManager.inst.ExchangePacket<GarageMovetoBagRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    /// <summary>
    /// Requests the whole inventory in one packet; dst gets the bag entries and the bag frame
    /// count.
    /// </summary>
    public static void GetInventryItemListAll(System.Action<InventoryListResponsePacket.Bag[], int> dst)
    {
        var pct = new InventoryListRequestPacket();
        NetManager.inst.ExchangePacket<InventoryListResponsePacket>((res) =>
        {
            dst(res.inBag, res.inBagFrameCount);
        }, pct);
    }

    public static InventoryListResponsePacket.Bag[] g_BagItemslist;
    public static int g_BagFramecount;

    /// <summary>
    /// Clears the shared isRequestedInventoryItemList flag, waits while it is set, sets it, then
    /// yields to the paged loader, so the caller resumes only after the whole bag has been
    /// assembled.
    /// </summary>
    static public IEnumerator IEGetInventryItemListByPageStart(System.Action<InventoryListResponsePacket> dst)
    {
        isRequestedInventoryItemList = false;
        yield return new WaitWhile(() => isRequestedInventoryItemList);  // StockResでブロックされる前にのみ入ってくる可能性はあるのでブロックしておく
        isRequestedInventoryItemList = true;
        yield return GetInventryItemListByPageStart(dst);
    }

    /// <summary>
    /// Loads the full inventory in one request, then yields to Old_UniqueInfoGet to attach equip
    /// and parts details to each entry before writing the list back to the packet and calling dst.
    /// </summary>
    static public IEnumerator Old_GetInventryItemListByPageStart(System.Action<InventoryListResponsePacket> dst)
    {
        List<InventoryListResponsePacket.Bag> bagList = null;
        // インベントリ取得
        InventoryListResponsePacket packet = new InventoryListResponsePacket();
        yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>((obj) => { packet = obj; }, new InventoryListRequestPacket());
        bagList = new List<InventoryListResponsePacket.Bag>(packet.inBag);
        yield return Old_UniqueInfoGet(bagList);

        packet.inBag = bagList.ToArray();
        dst(packet);
    }

    /// <summary>
    /// Requests the first page of the inventory of inventoryType; only that single response page
    /// is returned. useMode is not sent, since the page request carries no such field.
    /// </summary>
    public static void GetInventryItemListByPage(InventoryType inventoryType, int useMode, System.Action<InventoryListResponsePacket> dst = null)
    {
        // Maps the page response onto the older packet shape: capacity becomes the frame count,
        // dataS the bag, and the item count is the length of dataS.
        NetManager.inst.ExchangePacket<InventoryListByPageResponsePacket>((response) =>
        {
            InventoryListResponsePacket res = new InventoryListResponsePacket();
            res.inBagFrameCount = response.capacity;
            res.inBag = response.dataS;
            res.inBagItemCount = response.dataS.Length;
            dst(res);
        }, new InventoryListByPageRequest(inventoryType, 0));
    }

    /// <summary>
    /// Assembles the whole bag from split pages and calls dst at most once with a single combined
    /// packet.
    /// </summary>
    static public IEnumerator GetInventryItemListByPageStart(System.Action<InventoryListResponsePacket> dst=null)
    {
        List<UnityEngine.Coroutine> crList = new List<Coroutine>();
        List<InventoryListByPageResponsePacket> dataInventoryListByPageList = new List<InventoryListByPageResponsePacket>();
        InventoryListByPageResponsePacket response = null;

        // Page 0 is requested and awaited first, because its maxSplit tells how many pages follow.
        yield return NetManager.inst.ExchangePacket<InventoryListByPageResponsePacket>((obj) => { response = obj; }, new InventoryListByPageRequest(InventoryType.BAG, 0));
        // A null response means the callback never ran, so the caller still gets an empty packet
        // instead of no call.
        if (response == null)
        {
            dst?.Invoke(new InventoryListResponsePacket());
            yield break;
        }

        // With maxSplit of 0 or 1, the first page already holds everything and is returned
        // directly.
        if (response.maxSplit <= 1)
        {
            InventoryListResponsePacket res = new InventoryListResponsePacket();
            res.inBagFrameCount = response.capacity;
            res.inBagItemCount = response.dataS.Length;
            res.inBag = response.dataS;
            dst?.Invoke(res);
            yield break;
        }

        // Starts one coroutine for each remaining page, for example pages 1 and 2 when maxSplit is
        // 3, all sharing dataInventoryListByPageList.
        for (int idx = 1; idx < response.maxSplit; idx++)
        {
            crList.Add(CommonApi.ListupBagStartTask(idx, dataInventoryListByPageList));
        }

        // The coroutines were all started above and run together, so waiting on them in order only
        // ends once the slowest one has finished.
        for (int i=0; i< crList.Count; i++)
        {
            yield return crList[i];
        }

        // ソート
        dataInventoryListByPageList.Sort((a, b) => a.splitIdx - b.splitIdx);

        // 結合
        var bagList = new List<InventoryListResponsePacket.Bag>();
        // The first page's data goes first, then the other pages in splitIdx order after the sort,
        // so the combined bag keeps the server's split order.
        bagList.AddRange(response.dataS);
        for (int n = 0; n < dataInventoryListByPageList.Count; n++)
        {
            bagList.AddRange(dataInventoryListByPageList[n].dataS);
        }

        // The frame count comes from the first page's capacity, while the item count is recomputed
        // from the combined array.
        InventoryListResponsePacket packet = new InventoryListResponsePacket();
        packet.inBag = bagList.ToArray();
        packet.inBagFrameCount = response.capacity;
        packet.inBagItemCount = packet.inBag.Length;
        dst?.Invoke(packet);
    }

  /// <summary>
  /// Older single-request loader that asks for version 3 of the inventory list and waits by polling
  /// for pending packets.
  /// </summary>
  static IEnumerator Old_GetInventoryItemListStart(Action<InventoryListResponsePacket> dst)
  {
    var manager = NetManager.inst;
    isRequestedInventoryItemList = false;

    InventoryListResponsePacket.Bag[] bag = null;
    var capacity = 0;

    var list = new List<InventoryListByPageResponsePacket>();

    while (true)
    {
      // The loop body runs at most once: if an inventory list or page packet is already pending,
      // no second request is sent and the code below simply waits for it.
      if (manager.FindPacketTask(typeof(InventoryListResponsePacket), typeof(InventoryListByPageResponsePacket)))
        break;

      Debug.Log("request => " + typeof(InventoryListResponsePacket));

      manager.ExchangePacket((InventoryListResponsePacket value) =>
      {
        if (bag == null)
        {
          // Rounds the reported capacity up to whole tens, so 23 gives 3.
          capacity = (value.capacity + 9) / 10;
          list.Clear();
          list.Add(new InventoryListByPageResponsePacket { bag = value.bag, capacity = value.capacity, result = value.result });

        }
      }, new InventoryListResponsePacket.Request() { version = 3 });
      break;
    }

    // Polls each frame until neither inventory packet type is pending.
    while (manager.FindPacketTask(typeof(InventoryListResponsePacket), typeof(InventoryListByPageResponsePacket)))
      yield return null;

    // If no response was stored, the coroutine ends without calling dst.
    if (list == null || list.Count == 0)
      yield break;

    // The capacity handed back is rounded up to whole fifties, so 120 gives 3.
    dst(
      new InventoryListResponsePacket()
      {
        bag = list[0].bag,
        capacity = (list[0].capacity + 49) / 50
      }
      );
  }

  /// <summary>
  /// Requests bag page idx and returns the coroutine so the caller can wait on it. The response is
  /// stored at list[idx] only when the list already has that slot; otherwise it is only logged.
  /// </summary>
  static UnityEngine.Coroutine ListupBagStartTask(int idx, List<InventoryListByPageResponsePacket> list)
  {
    Debug.Log("request => " + idx + "/ " + typeof(InventoryListByPageResponsePacket));
    return NetManager.inst.ExchangePacketWithTrap(
      (InventoryListByPageResponsePacket res) =>
      {
        if (list.Count <= idx)
        {
          Debug.LogError(String.Format("dst error listCount:{0} idx:{1} capacity:{2} result:{3}", list.Count, idx, res.capacity, res.result));
        }
        else
        {
          // A null or empty bag is not kept; a placeholder with capacity 50 and result None is
          // stored in that slot instead.
          if (res.bag != null && res.bag.Length > 0)
            list[idx] = res;
          else
          {
            Debug.LogError("dst error res.bag = " + (res.bag == null ? "null" : "notnull") + "result = " + res.result);
            list[idx] = new InventoryListByPageResponsePacket() { capacity = 50, result = ServerApiResult.None };  // 再試行
          }
        }
      }, CreateInventoryListByPageRequest(InventoryType.BAG, idx), (x) =>
      {
        // 受信タイムアウト
        if (list.Count <= idx)
        {
          // The timeout handler applies the same slot check and placeholder as the success handler
          // and returns false.
          Debug.LogError(String.Format("Timeout error listCount:{0} idx:{1}", list.Count, idx));
        }
        else
        {
          list[idx] = new InventoryListByPageResponsePacket() { capacity = 50, result = ServerApiResult.None };  // 再試行
        }
        return false;
      }
      );
  }

  /// <summary>
  /// Fills in the equip and parts details of bag entries in place, using one batch request for all
  /// equip uids and one for all parts uids, and skips each request when no entry has that kind of
  /// uid.
  /// </summary>
  static IEnumerator Old_UniqueInfoGet(List<InventoryListResponsePacket.Bag> bagList)
  {
    List<EquipInventorySpec.Equip> equipList = new List<EquipInventorySpec.Equip>();
    List<PartsInventorySpec.Parts> partsList = new List<PartsInventorySpec.Parts>();
    var manager = NetManager.inst;

    var request = new EquipInventorySpec.Request();
    var pack = new EquipInventorySpec();

    List<long> uid_list = new List<long>();
    for (int i = 0; i < bagList.Count; i++)
    {
      // A uid of 0 means the entry has no item of that kind, so it is left out of the request.
      if (bagList[i].equip_uid != 0)
        uid_list.Add(bagList[i].equip_uid);
    }
    if (uid_list.Count > 0)
    {
      request.uid = uid_list.ToArray();
      // pack is preset with an empty equip array, so if no response arrives the copy loop below
      // adds nothing.
      pack = new EquipInventorySpec { equip = new EquipInventorySpec.Equip[] { } };

      while (true)
      {
        // If an equip spec request is already pending, no new one is sent and pack stays empty,
        // although the code still waits for the pending one.
        if (manager.FindPacketTask(typeof(EquipInventorySpec)))
          break;

        Debug.Log("request => " + typeof(EquipInventorySpec));

        manager.ExchangePacket((EquipInventorySpec res) => { pack = res; }, request);
        break;
      }
      while (manager.FindPacketTask(typeof(EquipInventorySpec)))
        yield return null;
      for (int i = 0; i < pack.equip.Length; i++)
        equipList.Add(pack.equip[i]);
    }

    uid_list.Clear();
    for (int i = 0; i < bagList.Count; i++)
    {
      if (bagList[i].parts_uid != 0)
        uid_list.Add(bagList[i].parts_uid);
    }
    if (uid_list.Count > 0)
    {
      var request2 = new PartsInventorySpec.Request();
      var pack2 = new PartsInventorySpec();
      request2.uid = uid_list.ToArray();
      // Same preset as for equip: an empty parts array keeps the copy loop safe when no response
      // replaces pack2.
      pack2 = new PartsInventorySpec { parts = new PartsInventorySpec.Parts[] { } };

      while (true)
      {
        if (manager.FindPacketTask(typeof(PartsInventorySpec)))
          break;

        Debug.Log("request => " + typeof(PartsInventorySpec));

        manager.ExchangePacket((PartsInventorySpec res) => { pack2 = res; }, request2);
        break;
      }
      while (manager.FindPacketTask(typeof(PartsInventorySpec)))
        yield return null;
      for (int i = 0; i < pack2.parts.Length; i++)
        partsList.Add(pack2.parts[i]);
    }
    // Equip takes precedence, so an entry with both uids only gets its equip details; when no
    // detail has a matching uid, Find stores the default value.
    for (int i = 0; i < bagList.Count; i++)
    {
      if (bagList[i].equip_uid != 0)
        bagList[i].equip = equipList.Find(findItem => bagList[i].equip_uid == findItem.uid);
      else if (bagList[i].parts_uid != 0)
      {
        bagList[i].parts = partsList.Find(findItem => bagList[i].parts_uid == findItem.uid);
      }
    }
  }
}
