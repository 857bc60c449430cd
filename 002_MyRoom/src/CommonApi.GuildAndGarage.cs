using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static CreatinRequest;
using static GuildAsyncRecruitExec;
using static GuildApplicationListRespons;
using static GuildPaymentListRequest;
using static GuildRecruitListRespons;
using static InventoryItemDumpResponsePacket;

public partial class CommonApi : CommonUtil
{
  //UI部品API
  //ItemBuildup2Request
  public static UnityEngine.Coroutine BuildupItem2Start(Action<ServerApiResult, int, ItemBuildup2Respons.SUCCESS_CODE> dst, long item_uid, long[] cost_item_uidS, int[] cost_amountS)
  {
    // The reply's buildup value reaches the caller along with the result and the success code.
    return NetManager.inst.ExchangePacket<ItemBuildup2Respons>((res) =>
    {
      dst(res.result, res.buildup_value, res.success_code);
    }, CreateItemBuildup2Request(item_uid, cost_item_uidS, cost_amountS));
  }

  //item_creation
  /// <summary>
  /// item生成タスクをNetManagerに登録します
  /// 結果はdstが通知されます
  /// </summary>
  /// <param name="dst">生成結果通知先</param>
  /// <param name="recipe_no">レシピの要求番号</param>
  /// <param name="cost_item_uidS">レシピ要求コストのuid指定</param>
  public static UnityEngine.Coroutine CreationStart(Action<CreationResponsePacket> dst, int recipe_no,
    long[] cost_item_uidS, int[] rewrite_items)
  {
    return NetManager.inst.ExchangePacket((CreationResponsePacket res) =>
    {
      // This overload always uses NPC mode, sends no special cost items and leaves ignore_lock
      // false.
      dst(res);
    }, CreateCreationRequest(CreationMode.Npc, recipe_no, cost_item_uidS, new MinimumItemInfo[] { }, false, rewrite_items));
  }

  public static UnityEngine.Coroutine CreationStart(Action<CreationListResponsePacket> dst, CreatinListRequest repuest)
  {
    return NetManager.inst.ExchangePacket((CreationListResponsePacket res) =>
    {
      dst(res);
    }, repuest);
  }

  /// <summary>
  /// item生成タスクをNetManagerに登録します
  /// 結果はdstが通知されます
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="npc_mode"></param>
  /// <param name="recipe_no"></param>
  /// <param name="cost_item_uidS"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine CreationStart(Action<CreationResponsePacket> dst, bool npc_mode, int recipe_no,
    long[] cost_item_uidS)
  {
    return NetManager.inst.ExchangePacket((CreationResponsePacket res) =>
    {
      dst(res);
    }, CreateCreationRequest(npc_mode ? CreationMode.Npc : CreationMode.Player, recipe_no, cost_item_uidS, new MinimumItemInfo[] { }, false, new int[] { }));
  }


  /// <summary>
  /// item生成タスクをNetManagerに登録します
  /// 結果はdstが通知されます
  /// </summary>
  /// <param name="dst">生成結果通知先</param>
  /// <param name="recipe_no">レシピの要求番号</param>
  /// <param name="cost_item_uidS">レシピ要求コストのuid指定</param>
  public static UnityEngine.Coroutine CreationStart(Action<CreationResponsePacket> dst, CreatinRequest.CreationMode mode, int recipe_no
  , long[] cost_item_uidS, int[] rewrite_items)
  {
    return NetManager.inst.ExchangePacket((CreationResponsePacket res) =>
    {
      dst(res);
    }, CreateCreationRequest(mode, recipe_no, cost_item_uidS, new MinimumItemInfo[] { }, false, rewrite_items));
  }


  public static UnityEngine.Coroutine CreationStart(Action<CreationResponsePacket> dst, CreatinRequest.CreationMode mode, int recipe_no
  , long[] cost_item_uidS, MinimumItemInfo[] spc_cost_itemS, int[] rewrite_items)
  {
    return NetManager.inst.ExchangePacket((CreationResponsePacket res) =>
    {
      dst(res);
    }, CreateCreationRequest(mode, recipe_no, cost_item_uidS, spc_cost_itemS, false, rewrite_items));
  }

  public static UnityEngine.Coroutine CreationStart(Action<CreationResponsePacket> dst, CreatinRequest.CreationMode mode, int recipe_no
  , long[] cost_item_uidS, MinimumItemInfo[] spc_cost_itemS, bool ignore_lock, int[] rewrite_items)
  {
    return NetManager.inst.ExchangePacket((CreationResponsePacket res) =>
    {
      dst(res);
    }, CreateCreationRequest(mode, recipe_no, cost_item_uidS, spc_cost_itemS, ignore_lock, rewrite_items));
  }

  /// <summary>
  /// ギルド結成処理
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="name"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine MakeGuildStart(Action<ServerApiResult> dst,
    string name, int cost_money)
  {
    return NetManager.inst.ExchangePacket((GuildCreateRespons res) =>
    {
      dst(res.result);
    }, CreateGuildCreateRequest(name, cost_money));
  }

  /// <summary>
  /// ギルド削除
  /// </summary>
  /// <param name="dst"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine DeleteGuildStart(Action<ServerApiResult> dst)
  {
    return NetManager.inst.ExchangePacket((GuildDeleteRespons res) =>
    {
      dst(res.result);
    }, CreateGuildDeleteRequest());
  }


  public static UnityEngine.Coroutine SetGuildMessageStart(Action<ServerApiResult> dst,
  string message)
  {

    return NetManager.inst.ExchangePacket((GuildInfoSetRespons res) =>
    {
      dst(res.result);
    }, CreateGuildInfoSetRequest(message: message));
  }

  /// <summary>
  /// ギルドリーダー変更
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="leader_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine SetGuildLeaderStart(Action<ServerApiResult> dst,
    int leader_no)
  {
    return NetManager.inst.ExchangePacket((GuildInfoSetRespons res) =>
    {
      dst(res.result);
    }, CreateGuildInfoSetRequest(leader_no: leader_no));
  }

  /// <summary>
  /// ギルド情報取得
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="guild_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine GetGuildInfoStart(Action<GuildInfo, GuildMemberInfo[]> dst,
    int guild_no, bool include_member)
  {
    // Login and ability data are not requested on this path. Both flags are passed as false.
    return GetGuildInfoStart(dst, guild_no, include_member, false, false);
  }

  /// <summary>
  /// ギルド情報取得
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="guild_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine GetGuildInfoStart(Action<GuildInfo, GuildMemberInfo[]> dst,
    int guild_no, bool include_member, bool request_login, bool request_ability)
  {
    return NetManager.inst.ExchangePacket((GuildInfoGetRespons res) =>
     {
       // The guild info says through its enable flag whether the guild exists; the member array
       // is empty when members were not requested.
       dst(res.info, res.member_infoS);
     }, CreateGuildInfoGetRequest(guild_no, include_member, request_login, request_ability));
  }

  /// <summary>
  /// ギルドメンバー追加
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="charactor_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine AddGuildMemberStart(Action<ServerApiResult> dst,
    int charactor_no)
  {
    return NetManager.inst.ExchangePacket((GuildMemberAddRespons res) =>
    {
      dst(res.result);
    }, CreateGuildMemberAddRequest(charactor_no: charactor_no));
  }

  /// <summary>
  /// ギルドメンバー除籍
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="charactor_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine RemoveGuildMemberStart(Action<ServerApiResult> dst,
    int charactor_no, string comment)
  {
    return NetManager.inst.ExchangePacket((GuildMemberRemoveRespons res) =>
    {
      dst(res.result);
    }, CreateGuildMemberRemoveRequest(charactor_no: charactor_no, comment: comment));
  }

  /// <summary>
  /// ギルド権限情報取得
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="charactor_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine GetGuildPermmisionStart(Action<int, bool, bool> dst,
    int charactor_no)
  {
    return NetManager.inst.ExchangePacket((GuildPermissionGetRespons res) =>
    {
      // The guild number is passed on with the scout and garage flags.
      dst(res.guild_no, res.permission_scout, res.permission_garage);
    }, CreateGuildPermissionGetRequest(charactor_no: charactor_no));
  }

  /// <summary>
  /// ギルド権限変更
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="charactor_no"></param>
  /// <param name="scout_permission"></param>
  /// <param name="garage_permission"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine SetGuildPermmisionStart(Action<ServerApiResult> dst,
    int charactor_no, bool scout_permission, bool garage_permission)
  {
    return NetManager.inst.ExchangePacket((GuildPermissionSetRespons res) =>
    {
      dst(res.result);
    }, CreateGuildPermissionSetRequest(charactor_no: charactor_no
      , scout_permission: scout_permission, garage_permission: garage_permission));
  }

  /// <summary>
  /// ギルド加入状態
  /// </summary>
  /// <param name="dst"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine GetGuildApplicationStart(Action<bool, int, bool?> dst)
  {
    return NetManager.inst.ExchangePacket((GuildApplicationGetRespons res) =>
    {
      dst(res.enable, res.guild_no, res.last_result);
    }, CreateGuildApplicationGetRequest());
  }

  /// <summary>
  /// ギルド申請設定
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="guild_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine SetGuildApplicationStart(Action<ServerApiResult> dst,
  int guild_no)
  {
    return NetManager.inst.ExchangePacket((GuildApplicationSetRespons res) =>
    {

      // A guild_no of 0 sends enable = false, which is how CancelGuildApplicationStart withdraws
      // an application. Any other number enables an application to that guild.
      dst(res.result);
    }, CreateGuildApplicationSetRequest(enable: guild_no != 0, guild_no: guild_no));
  }

  /// <summary>
  /// ギルド申請キャンセル
  /// </summary>
  /// <param name="dst"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine CancelGuildApplicationStart(Action<ServerApiResult> dst)
  {
    // Cancelling is the set request with guild_no 0, so the enable flag goes out as false.
    return SetGuildApplicationStart(dst, 0);
  }

  /// <summary>
  /// ギルド申請一覧(ギルドマスター)
  /// </summary>
  /// <param name="dst"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine ListGuildApplicationStart(Action<GuildApplicationInfo[]> dst)
  {
    return NetManager.inst.ExchangePacket((GuildApplicationListRespons res) =>
    {
      dst(res.infoS);
    }, CreateGuildApplicationListRequest());
  }

  /// <summary>
  /// ギルド募集フラグ設定
  /// </summary>
  /// <param name="dst"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine SetGuildRecruitStart(Action<ServerApiResult> dst,
   byte amount, short lv_min, short lv_max, string message
   , int? policy, int min_inspection, int max_inspection)
  {

    return NetManager.inst.ExchangePacket((GuildRecruitSetRespons res) =>
    {

      dst(res.result);
    }, CreateGuildRecruitSetRequest(amount: amount, lv_min: lv_min, lv_max: lv_max,
      message: message, policy: policy, min_inspection: min_inspection, max_inspection: max_inspection));
  }

  /// <summary>
  /// ギルド応募拒否(ギルドマスター)
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="charactor_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine RefuseGuildApplicationStart(Action<ServerApiResult> dst,
    int charactor_no)
  {
    return NetManager.inst.ExchangePacket((GuildApplicationRefuseRespons res) =>
    {
      dst(res.result);
    }, CreateGuildApplicationRefuseRequest(charactor_no: charactor_no));
  }

  /// <summary>
  /// ギルド募集情報取得
  /// </summary>
  /// <param name="dst"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine GetGuildRecruitStart(Action<RecruitData> dst)
  {
    return NetManager.inst.ExchangePacket((GuildRecruitGetRespons res) =>
    {
      // isRecruit tells the caller whether recruiting is on. Use the overload below to get the
      // raw reply.
      dst(new RecruitData(res.is_recruit, res.amount, res.lv_min, res.lv_max, res.message
       , res.policy, res.min_fight_power, res.max_fight_power));
    }, CreateGuildRecruitGetRequest());
  }

  /// <summary>
  /// ギルド募集情報取得
  /// </summary>
  /// <param name="dst"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine GetGuildRecruitStart(Action<GuildRecruitGetRespons> dst)
  {
    return NetManager.inst.ExchangePacket((GuildRecruitGetRespons res) =>
    {
      dst(res);
    }, CreateGuildRecruitGetRequest());
  }

  /// <summary>
  /// ギルド募集一覧
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="start_guild_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine ListGuildRecruitStart(Action<GuildRecruitInfo[], bool> dst, int start_guild_no)
  {
    return NetManager.inst.ExchangePacket((GuildRecruitListRespons res) =>
    {
      dst(res.infoS, res.exist_next);
    }, CreateGuildRecruitListRequest(start_guild_no: start_guild_no));
  }

  /// <summary>
  /// ギルド募集一覧
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="start_index"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine ListGuildOrderRecruittStart(Action<GuildRecruitInfo[], bool> dst, int start_index, bool is_levele_check, bool is_inspection_check)
  {
    return NetManager.inst.ExchangePacket((GuildRecruitListRespons res) =>
    {
      dst(res.infoS, res.exist_next);
    }, CreateGuildOrderRecruitListRequest(start_index: start_index, is_levele_check: is_levele_check, is_inspection_check: is_inspection_check));
  }

  /// <summary>
  /// ギルド貢献設定
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="item_uid"></param>
  /// <param name="amount"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine PaymentGuildStart(Action<ServerApiResult> dst,
   long item_uid, int amount)
  {

    return NetManager.inst.ExchangePacket((GuildPaymentRespons res) =>
    {

      dst(res.result);
    }, CreateGuildPaymentRequest(item_uid: item_uid, amount: amount));
  }

  public static UnityEngine.Coroutine PaymentGuildStart(Action<ServerApiResult> dst,
  long item_uid, int amount, bool is_garage)
  {

    return NetManager.inst.ExchangePacket((GuildPaymentRespons res) =>
    {

      dst(res.result);
    }, CreateGuildPaymentRequest(item_uid: item_uid, amount: amount, is_garage: is_garage));
  }

  /// <summary>
  /// ギルド貢献リスト設定
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="infoS"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine PaymentListGuildStart(Action<ServerApiResult> dst,
  GuildPaymentListRequest.ListInfo[] infoS)
  {
    return NetManager.inst.ExchangePacket((GuildPaymentListRespons res) =>
    {
      dst(res.result);
    }, CreateGuildPaymentListRequest(infoS: infoS));
  }

  /// <summary>
  /// ギルドスキル習得
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="skill_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine LerningGuildSkillStart(Action<ServerApiResult> dst, int skill_no)
  {
    return NetManager.inst.ExchangePacket((LerningGuildSkillRespons res) =>
    {
      dst(res.result);
    }, CreateLerningGuildSkillRequest(skill_no));
  }

  //UI Tool API
  /// <summary>
  /// ギルドメンバー追加
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="guild_no"></param>
  /// <param name="charactor_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine AddGuildMemberDebugStart(Action<ServerApiResult> dst,
  int? guild_no, int charactor_no)
  {
    return NetManager.inst.ExchangePacket((GuildMemberAddRespons res) =>
    {
      dst(res.result);
    }, CreateGuildMemberAddRequest(guild_no, charactor_no));
  }

  /// <summary>
  /// ギルドメンバー除籍
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="guild_no"></param>
  /// <param name="charactor_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine RemoveGuildMemberDebugStart(Action<ServerApiResult> dst,
    int? guild_no, int charactor_no)
  {
    return NetManager.inst.ExchangePacket((GuildMemberRemoveRespons res) =>
    {
      dst(res.result);
    }, CreateGuildMemberRemoveRequest(guild_no, charactor_no, string.Empty));
  }

  /// <summary>
  /// ギルド申請設定
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="charactor_no"></param>
  /// <param name="guild_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine SetGuildApplicationDebugStart(Action<ServerApiResult> dst
    , int? charactor_no, bool enable, int guild_no, bool? last_result)
  {
    return NetManager.inst.ExchangePacket((GuildApplicationSetRespons res) =>
      {
        dst(res.result);
      }, CreateGuildApplicationSetRequest(charactor_no, enable, guild_no, last_result));
  }

  /// <summary>
  /// ギルド加入一覧
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="guild_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine ListGuildApplicationDebugStart(Action<GuildApplicationInfo[]> dst
  , int? guild_no)
  {
    return NetManager.inst.ExchangePacket((GuildApplicationListRespons res) =>
    {
      dst(res.infoS);
    }, CreateGuildApplicationListRequest(guild_no: guild_no));
  }

  /// <summary>
  /// ギルド加入拒否
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="guild_no"></param>
  /// <param name="charactor_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine RefuseGuildApplicationDebugStart(Action<ServerApiResult> dst
    , int? guild_no, int charactor_no)
  {
    return NetManager.inst.ExchangePacket((GuildApplicationRefuseRespons res) =>
    {
      dst(res.result);
    }, CreateGuildApplicationRefuseRequest(guild_no: guild_no, charactor_no: charactor_no));
  }

  /// <summary>
  /// ギルド募集情報取得
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="guild_no"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine GetGuildRecruitDebugStart(Action<byte, short, short, string> dst, int? guild_no)
  {
    return NetManager.inst.ExchangePacket((GuildRecruitGetRespons res) =>
    {
      dst(res.amount, res.lv_min, res.lv_max, res.message);
    }, CreateGuildRecruitGetRequest(guild_no: guild_no));
  }

  /// <summary>
  /// ギルド募集情報変
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="guild_no"></param>
  /// <param name="amount"></param>
  /// <param name="lv_min"></param>
  /// <param name="lv_max"></param>
  /// <param name="message"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine SetGuildRecruitDebugStart(Action<ServerApiResult> dst, int? guild_no
  , byte amount, short lv_min, short lv_max, string message, int? policy, int min_inspection, int max_inspection)
  {
    return NetManager.inst.ExchangePacket((GuildRecruitSetRespons res) =>
    {
      dst(res.result);
    }, CreateGuildRecruitSetRequest(guild_no, amount, lv_min, lv_max, message
        , policy: policy, min_inspection: min_inspection, max_inspection: max_inspection));
  }

  //プライベートガレージ
  /// <summary>
  /// ガレージ→バッグ
  /// </summary>
  /// <param name="item_uid"></param>
  /// <param name="amount"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine MoveFromGarageStart(Action<ServerApiResult> dst, long item_uid, int amount)
  {

    return NetManager.inst.ExchangePacket((GarageMovetoBagRespons res) =>
    {

      dst(res.result);

    }, CreateGarageMoveRequest(InventoryType.GARAGE, item_uid, amount, InventoryType.BAG));

  }

  /// <summary>
  /// バッグ→ガレージ
  /// </summary>
  /// <param name="item_uid"></param>
  /// <param name="amount"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine MoveToGarageStart(Action<ServerApiResult> dst, long item_uid, int amount)
  {

    return NetManager.inst.ExchangePacket((GarageMovetoBagRespons res) =>
    {

      dst(res.result);

    }, CreateGarageMoveRequest(InventoryType.GARAGE, item_uid, -amount, InventoryType.BAG));

  }

  /// <summary>
  /// バッグリスト取得
  /// </summary>
  /// <param name="dst"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine ListupBagStart(Action<InventoryListResponsePacket.Bag[], int> dst)
  {
    return GetInventoryItemListStart((res) =>
    {

      dst(res.inBag, res.inBagFrameCount);

    });
  }

  /// <summary>
  /// 所持アイテム 問い合わせ要求
  /// </summary>
  /// <param name="dst"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine GetInventoryItemListStart(Action<InventoryListResponsePacket> dst) => CommonUtilBase.StartCoroutine(GetInventoryItemListStartInternal(dst));

  public static bool isRequestedInventoryItemList = false;

  public static void ResetBlockRequestedInventoryList()
  {
    isRequestedInventoryItemList = false;
  }

  private static IEnumerator GetInventoryItemListStartInternal(Action<InventoryListResponsePacket> dst)
  {
    var manager = NetManager.inst;
    InventoryListResponsePacket.Bag[] bag = null;
    var capacity = 0;

    var result0 = false;

    // This loop runs at most once. It sends a request only when no InventoryListResponsePacket
    // task is pending. If one is already in flight, nothing new is sent, and the loop below waits
    // for that task instead.
    while (true)
    {
      if (manager.FindPacketTask(typeof(InventoryListResponsePacket)))  // 最新の結果を使いたい
        break;

      Debug.Log("request => " + typeof(InventoryListResponsePacket));

      // The callback only copies fields into locals. The caller's dst is invoked after the wait
      // below, never from inside the callback.
      manager.ExchangePacket((InventoryListResponsePacket value) =>
      {
        result0 = true;

        bag = value.inBag;
        capacity = value.inBagFrameCount;
      }, new InventoryListResponsePacket.Request() { version = 5 });
      break;
    }

    // This yields one frame at a time until no task of this packet type remains, including a task
    // started by another caller.
    while (manager.FindPacketTask(typeof(InventoryListResponsePacket)))
      yield return null;

    // dst is called only when this call's own request got a reply. When an earlier pending
    // request was reused, result0 stays false and dst is never called.
    if (result0)
    {
      // The packet passed to dst is a new instance that holds the bag, its item count (as the
      // reply's reader sets it) and its frame count.
      dst(new InventoryListResponsePacket()
      {
        inBag = bag,
        inBagItemCount = bag.Length,
        inBagFrameCount = capacity
      });
    }
  }

  #region ガレージ楽しみ方セールアイテム
  /// <summary>
  /// ガレージセールのアイテム一覧取得
  /// </summary>
  /// <param name="dst"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine ListupGarageStart(Action<InventoryListResponsePacket.Bag[], int> dst)
  {
    return ListupGarageStart((GarageListResponsePacket res) =>
    {
      dst(res.dataS, res.capacity);
    });
  }

  /// <summary>
  /// ガレージのアイテム一覧取得
  /// </summary>
  /// <param name="dst"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine ListupGarageStart(Action<GarageListResponsePacket> dst)
    => NetManager.inst.StartCoroutine(ListupGarageStartByPage(dst));

  /// <summary>
  /// Same listing as ListupGarageStart: the garage list request carries no version.
  /// </summary>
  public static UnityEngine.Coroutine ListupSyvoDexItemGarageStart(Action<GarageListResponsePacket> dst)
    => NetManager.inst.StartCoroutine(ListupGarageStartByPage(dst));

  static IEnumerator ListupGarageStartByPage(Action<GarageListResponsePacket> dst)
  {
    var manager = NetManager.inst;

    while (true)
    {
      // This is a single-pass guard. When a garage list request is already pending, no new one is
      // sent, and the caller's dst is not called by this run.
      if (manager.FindPacketTask(typeof(GarageListResponsePacket)))
        break;

      Debug.Log("request => " + typeof(GarageListResponsePacket));

      manager.ExchangePacket((GarageListResponsePacket res) =>
      {
        dst(res);
      }, new GarageListRequest(InventoryType.GARAGE));
      break;
    }
    while (manager.FindPacketTask(typeof(GarageListResponsePacket)))
      yield return null;
    yield break;
  }

  /// <summary>
  /// ガレージ→バッグ
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="type"></param>
  /// <param name="item_uid"></param>
  /// <param name="amount"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine MoveFromGarageStart(Action<ServerApiResult> dst, InventoryType type, long item_uid, int amount)
  {
    return NetManager.inst.ExchangePacket((GarageMovetoBagRespons res) =>
    {
      dst(res.result);
    }
    , CreateGarageMoveRequest(type, item_uid, amount));
  }

  /// <summary>
  /// バッグ→ガレージ
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="type"></param>
  /// <param name="item_uid"></param>
  /// <param name="amount"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine MoveToGarageStart(Action<ServerApiResult> dst, InventoryType type, long item_uid
    , int amount, InventoryType to_type = InventoryType.BAG)
  {
    return NetManager.inst.ExchangePacket((GarageMovetoBagRespons res) =>
    {
      dst(res.result);
    }
    , CreateGarageMoveRequest(type, item_uid, amount, to_type));
  }
  /// <summary>
  /// バッグ所持アイテム人数削減
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="item_uid"></param>
  /// <param name="item_count"></param>
  /// <param name="type"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine InventoryItemDump(Action<Result> dst, long item_uid, int item_count, InventoryType type)
  {
    return NetManager.inst.ExchangePacket((InventoryItemDumpResponsePacket res) =>
    {
      dst(res.result);
    }
    , CreateInventoryItemDumpResponsePacketRequest(item_uid, item_count, type));
  }

  /// <summary>
  /// ガレージのアイテム一覧取得
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="type"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine ListupSubBagStart(Action<InventoryListResponsePacket.Bag[], int> dst, InventoryType type)
  {
    // Sub-bag listing uses the garage list packet, selected by the inventory type argument.
    return NetManager.inst.ExchangePacket((GarageListResponsePacket res) =>
    {
      dst(res.dataS, res.capacity);
    }, CreateGarageListRequest(type));
  }
  #endregion
  public static UnityEngine.Coroutine ListupGarageStart_WaitDialog(Action<InventoryListResponsePacket.Bag[], int> dst, System.Action cancel, InventoryType type)
  {
    // This is the same request as ListupSubBagStart, but it goes through a dialog. cancel is
    // handed to that dialog, and dst receives the bag and capacity.
    return NetManager.inst.ExchangePacketWithDialog((GarageListResponsePacket res) =>
    {
      dst(res.dataS, res.capacity);
    }, cancel, CreateGarageListRequest(type));
  }
}
