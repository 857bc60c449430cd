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
    public static void GetGuildJoinApplicationInfoList(System.Action<GuildApplicationListRespons.GuildApplicationInfo[]> dst)
    {
        var pct = new GuildApplicationListRequest();
        NetManager.inst.ExchangePacket<GuildApplicationListRespons>((obj) =>
        {
            dst(obj.infoS);
        }, pct);
    }

    public static void RecruitSetExec(System.Action<ServerApiResult> dst)
    {
        var pct = new GuildRecruitSetRequest();
        // Policy is always sent as 0 here; the recruit get calls below use the same value.
        pct.policy   = 0;
        pct.msg      = NetManager.g_UserInfo.guildRecruit_message;
        pct.is_open  = NetManager.g_UserInfo.guildRecruit_is_open;
        pct.min_lv   = NetManager.g_UserInfo.guildRecruit_MinLV;
        pct.max_lv   = NetManager.g_UserInfo.guildRecruit_MaxLV;
        // The member list is sent with the recruit settings, converted by SplitArrayFromIDDate
        // from the stored memberIdS form.
        pct.memberIdS = SplitArrayFromIDDate(NetManager.g_UserInfo.UserGuildInfo.memberIdS);
        NetManager.inst.ExchangePacket<GuildRecruitSetRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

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

    public static void GetGuildRecruitInfo(GuildAsyncRecruitExec.RecruitData recruitData, System.Action<GuildAsyncRecruitExec.RecruitData> dst)
    {
        var pct = new GuildRecruitGetRequest();
        pct.guildID = NetManager.g_UserInfo.UserGuildInfo.id;
        pct.policy = 0;
        NetManager.inst.ExchangePacket<GuildRecruitGetRespons>((obj) =>
        {
            // The recruitData argument is not used; a new RecruitData built from the response is
            // passed to dst.
            dst(new GuildAsyncRecruitExec.RecruitData(obj.is_recruit, obj.amount, obj.lv_min, obj.lv_max, obj.message, obj.policy, obj.min_fight_power, obj.max_fight_power));
        }, pct);
    }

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

    public static void GuildTreasuryPayment(System.Action<ServerApiResult> dst)
    {
        var pct = new GuildPaymentRequest();
        // All payment fields come from shared user state, so they must be filled in before this is
        // called; GuildTreasuryPaymentEx takes them as arguments instead.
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
    /// dst defaults to null but is invoked without a check, so a caller must always pass it.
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

    public static void GuildTreasuyPaymentList(System.Action<ServerApiResult> dst)
    {
        var pct = new GuildPaymentListRequest();
        NetManager.inst.ExchangePacket<GuildPaymentListRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    public static void LernedSkillSet(System.Action<ServerApiResult> dst)
    {
        var pct = new LerningGuildSkillRequest();
        // guildLerningSkillNo is an index into skillDefId; a value outside the array throws before
        // any request is sent.
        pct.skillId = g_UserInfo.UserGuildInfo.skillDefId[g_UserInfo.guildLerningSkillNo];
        NetManager.inst.ExchangePacket<LerningGuildSkillRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    public static void GuildMemberAdd(System.Action<ServerApiResult> dst)
    {
        var pct = new GuildMemberAddRequest();
        pct.guildID = NetManager.g_UserInfo.UserGuildInfo.id;
        // Adds the user currently held in guildApplicationUser, so that field must be set to the
        // chosen applicant first.
        pct.addMemberID = NetManager.g_UserInfo.guildApplicationUser.id;
        NetManager.inst.ExchangePacket<GuildMemberAddRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    public static void GuildMemberRemove(System.Action<ServerApiResult> dst)
    {
        var pct = new GuildMemberRemoveRequest();
        pct.guildID = g_UserInfo.UserGuildInfo.id;
        // Removes the member held in guildApplicationUser as well, so that field must be set to
        // the target member first.
        pct.removeMemberID = g_UserInfo.guildApplicationUser.id;
        NetManager.inst.ExchangePacket<GuildMemberRemoveRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    public static void GuildMemberApplicationRemove(System.Action<ServerApiResult> dst)
    {
        var pct = new GuildApplicationSetRequest();
        // Withdraws the local user's own application to the guild held in UserGuildInfo.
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


    public static void GarageMovetoBag(int garageno, System.Action<ServerApiResult> dst)
    {
        var pct = new GarageMovetoBagRequest();
        pct.garageNo        = garageno;
        // garageno indexes garageList directly, so it must be a valid index; the weapon types are
        // read from the local copy at send time.
        pct.FirstWeaponType = g_UserInfo.garageList[garageno].FirstWeaponType;
        pct.SubWeaponType   = g_UserInfo.garageList[garageno].SubWeaponType;

        NetManager.inst.ExchangePacket<GarageMovetoBagRespons>((obj) =>
        {
            dst(obj.result);
        }, pct);
    }

    /// <summary>
    /// Same request as the overload above, but the garage entry is read from the given character
    /// data rather than from g_UserInfo.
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

    public static void GetInventryItemListAll(System.Action<InventoryListResponsePacket.Bag[], int> dst)
    {
        var pct = new InventoryListRequestPacket();
        NetManager.inst.ExchangePacket<InventoryListResponsePacket>((res) =>
        {
            dst(res.inBag, res.inBagFrameCount);
        }, pct);
    }

    /// <summary>
    /// Shared bag snapshot and frame count, exposed statically so other screens can read them.
    /// </summary>
    public static InventoryListResponsePacket.Bag[] g_BagItemslist;
    public static int g_BagFramecount;

    public static bool isRequestedInventoryItemList = false;

    /// <summary>
    /// Entry point for the paged inventory load; dst receives the merged packet.
    /// </summary>
    static public IEnumerator IEGetInventryItemListByPageStart(System.Action<InventoryListResponsePacket> dst)
    {
        // The flag is cleared first, so the WaitWhile below passes at once. It is set again
        // afterwards to mark that a request is in flight for code that checks it elsewhere.
        isRequestedInventoryItemList = false;
        // A call can still arrive before StockRes blocks it, so this wait guards against that
        // case.
        yield return new WaitWhile(() => isRequestedInventoryItemList);  // StockResでブロックされる前にのみ入ってくる可能性はあるのでブロックしておく
        isRequestedInventoryItemList = true;
        yield return GetInventryItemListByPageStart(dst);
    }

    static public IEnumerator Old_GetInventryItemListByPageStart(System.Action<InventoryListResponsePacket> dst)
    {
        List<InventoryListResponsePacket.Bag> bagList = null;
        // インベントリ取得
        InventoryListResponsePacket packet = new InventoryListResponsePacket();
        // The packet keeps its default instance if the callback never runs, so the rest of the
        // method reads from that default packet instead.
        yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>((obj) => { packet = obj; }, new InventoryListRequestPacket());
        // The bag array is copied into a list so Old_UniqueInfoGet can add to it or edit it before
        // it is written back to packet.inBag.
        bagList = new List<InventoryListResponsePacket.Bag>(packet.inBag);
        yield return Old_UniqueInfoGet(bagList);

        packet.inBag = bagList.ToArray();
        dst(packet);
    }

    /// <summary>
    /// The inventoryType and useMode parameters are not passed on; a default
    /// InventoryListByPageRequest is sent, and only its single response page is returned.
    /// </summary>
    public static void GetInventryItemListByPage(InventoryType inventoryType, int useMode, System.Action<InventoryListResponsePacket> dst = null)
    {
        NetManager.inst.ExchangePacket<InventoryListByPageResponsePacket>((response) =>
        {
            InventoryListResponsePacket res = new InventoryListResponsePacket();
            res.inBagFrameCount = response.capacity;
            res.inBag = response.dataS;
            // dataS is dereferenced without a check, so a response whose dataS is null throws
            // here.
            res.inBagItemCount = response.dataS.Length;
            dst(res);
        }, new InventoryListByPageRequest());
    }

    static public IEnumerator GetInventryItemListByPageStart(System.Action<InventoryListResponsePacket> dst=null)
    {
        List<UnityEngine.Coroutine> crList = new List<Coroutine>();
        List<InventoryListByPageResponsePacket> dataInventoryListByPageList = new List<InventoryListByPageResponsePacket>();
        InventoryListByPageResponsePacket response = null;

        // The first page (split index 0) is requested alone because its maxSplit decides how many
        // more pages exist; the remaining pages are only started after it arrives.
        yield return NetManager.inst.ExchangePacket<InventoryListByPageResponsePacket>((obj) => { response = obj; }, new InventoryListByPageRequest(InventoryType.BAG, 0));
        // A null response means the callback never assigned it; the caller still receives an empty
        // packet so it is never left waiting.
        if (response == null)
        {
            dst?.Invoke(new InventoryListResponsePacket());
            yield break;
        }

        // With maxSplit 0 or 1 everything fits in the first page, so it is returned directly
        // without starting page coroutines.
        if (response.maxSplit <= 1)
        {
            InventoryListResponsePacket res = new InventoryListResponsePacket();
            res.inBagFrameCount = response.capacity;
            res.inBagItemCount = response.dataS.Length;
            res.inBag = response.dataS;
            dst?.Invoke(res);
            yield break;
        }

        // Pages 1 to maxSplit-1 are started together and run in parallel; for example, with
        // maxSplit 4 this starts pages 1, 2 and 3, and page 0 is already held in response.
        for (int idx = 1; idx < response.maxSplit; idx++)
        {
            crList.Add(CommonApi.ListupBagStartTask(idx, dataInventoryListByPageList));
        }

        // Every started coroutine is awaited before merging; yielding an already finished
        // Coroutine resumes immediately, so the wait order does not matter.
        for (int i=0; i< crList.Count; i++)
        {
            yield return crList[i];
        }

        // ソート
        dataInventoryListByPageList.Sort((a, b) => a.splitIdx - b.splitIdx);

        // 結合
        var bagList = new List<InventoryListResponsePacket.Bag>();
        // Page 0 goes first because it is not stored in dataInventoryListByPageList.
        bagList.AddRange(response.dataS);
        for (int n = 0; n < dataInventoryListByPageList.Count; n++)
        {
            bagList.AddRange(dataInventoryListByPageList[n].dataS);
        }

        InventoryListResponsePacket packet = new InventoryListResponsePacket();
        packet.inBag = bagList.ToArray();
        // Capacity is taken from the first page only, and the item count is recomputed from the
        // merged array rather than trusted from any single page.
        packet.inBagFrameCount = response.capacity;
        packet.inBagItemCount = packet.inBag.Length;
        dst?.Invoke(packet);
    }
}
