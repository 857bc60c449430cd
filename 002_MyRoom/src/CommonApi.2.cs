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
    // The reply's degrease field is cast to int before it reaches the caller, along with the
    // result and the success code.
    return NetManager.inst.ExchangePacket<ItemBuildup2Respons>((res) =>
    {
      dst(res.result, (int)res.degrease, res.success_code);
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
    }, CreateCreationRequest(CreationMode.NPC, recipe_no, cost_item_uidS, new MinimumItemInfo[] { }, false, rewrite_items));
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
    }, CreateCreationRequest(npc_mode ? CreationMode.NPC : CreationMode.PC, recipe_no, cost_item_uidS, new MinimumItemInfo[] { }, false, new int[] { }));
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
       // guild_info reaches the caller only when the result is Ok, otherwise null. The member
       // array is null unless the reply says it carries member info, so callers must check both
       // for null.
       dst((res.result == ServerApiResult.GAMEAPIRESULT_OK) ? res.guild_info : null
       , res.has_memberinfo ? res.guild_memberinfo : null);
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
      // The permission level is cast to int and passed on with the scout and garage flags.
      dst((int)res.level, res.scout_permission, res.garage_permission);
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
      dst(res.application_infos);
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
      // The caller gets null when recruiting is disabled. When it is enabled, policy is always
      // None and the inspection range is always 1 to 100 here, whatever the server holds. Use the
      // overload below to get the raw reply.
      dst(res.enable ? new RecruitData(res.recruit_amount, res.recruit_lv_min, res.recruit_lv_max, res.recruit_message
       , RecruitPolicy.None, 1, 100) : null);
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
      dst(res.recruit_infos, res.has_next);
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
      dst(res.recruit_infos, res.has_next);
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
      dst(res.application_infos);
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
      dst(res.recruit_amount, res.recruit_lv_min, res.recruit_lv_max, res.recruit_message);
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

      dst(res.bag, res.capacity);

    });
  }

  /// <summary>
  /// 所持アイテム 問い合わせ要求
  /// </summary>
  /// <param name="dst"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine GetInventoryItemListStart(Action<InventoryListResponsePacket> dst) => CoroutineUtil.Wrapper(GetInventoryItemListStartInternal(dst));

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
    ServerApiResult result1 = ServerApiResult.None;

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
        result1 = value.result;

        bag = value.bag;
        capacity = value.capacity;
      }, new InventoryListResponsePacket.Request() { version = 5 });
      break;
    }

    // This yields one frame at a time until no task of this packet type remains, including a task
    // started by another caller.
    while (manager.FindPacketTask(typeof(InventoryListResponsePacket)))
      yield return null;

    // dst is called only when this call's own request got a reply and that reply's result is Ok.
    // On failure, or when an earlier pending request was reused, result0 stays false and dst is
    // never called.
    if (result0 && result1 == ServerApiResult.GAMEAPIRESULT_OK)
    {
      // The packet passed to dst is a new instance that holds only bag and capacity. Other reply
      // fields, such as result, are not copied.
      dst(new InventoryListResponsePacket()
      {
        bag = bag,
        capacity = capacity
      });
    }
  }

  static IEnumerator Old_GetInventoryItemListStart(Action<InventoryListResponsePacket> dst)
  {
    var manager = NetManager.inst;
    isRequestedInventoryItemList = false;

    InventoryListResponsePacket.Bag[] bag = null;
    var capacity = 0;

    var list = new List<InventoryListByPageResponsePacket>();

    while (true)
    {
      if (manager.FindPacketTask(typeof(InventoryListResponsePacket), typeof(InventoryListByPageResponsePacket)))
        break;

      Debug.Log("request => " + typeof(InventoryListResponsePacket));

      manager.ExchangePacket((InventoryListResponsePacket value) =>
      {
        if (bag == null)
        {
          // This rounds capacity up to whole tens, for example 23 gives (23 + 9) / 10 = 3. The
          // first reply is kept as page 0 of the list.
          capacity = (value.capacity + 9) / 10;
          list.Clear();
          list.Add(new InventoryListByPageResponsePacket { bag = value.bag, capacity = value.capacity, result = value.result });

        }
      }, new InventoryListResponsePacket.Request() { version = 3 });
      break;
    }

    while (manager.FindPacketTask(typeof(InventoryListResponsePacket), typeof(InventoryListByPageResponsePacket)))
      yield return null;

    // Nothing is delivered when no reply was stored, for example when another request was already
    // pending.
    if (list == null || list.Count == 0)
      yield break;

    dst(
      new InventoryListResponsePacket()
      {
        bag = list[0].bag,
        capacity = (list[0].capacity + 49) / 50
      }
      );
  }

  static UnityEngine.Coroutine ListupBagStartTask(int idx, List<InventoryListByPageResponsePacket> list)
  {
    Debug.Log("request => " + idx + "/ " + typeof(InventoryListByPageResponsePacket));
    return NetManager.inst.ExchangePacketWithTrap(
      (InventoryListByPageResponsePacket res) =>
      {
        // A reply whose index lies beyond the list is only logged, so the list never grows from
        // inside the callback.
        if (list.Count <= idx)
        {
          Debug.LogError(String.Format("dst error listCount:{0} idx:{1} capacity:{2} result:{3}", list.Count, idx, res.capacity, res.result));
        }
        else
        {
          if (res.bag != null && res.bag.Length > 0)
            list[idx] = res;
          else
          {
            Debug.LogError("dst error res.bag = " + (res.bag == null ? "null" : "notnull") + "result = " + res.result);
            // An empty or null bag is turned into a placeholder with capacity 50 and RequestErr.
            // Its bag stays null, so the retry loop above picks this page up again.
            list[idx] = new InventoryListByPageResponsePacket() { capacity = 50, result = ServerApiResult.None };  // 再試行
          }
        }
      }, CreateInventoryListByPageRequest(InventoryType.BAG, idx), (x) =>
      {
        // 受信タイムアウト
        if (list.Count <= idx)
        {
          Debug.LogError(String.Format("Timeout error listCount:{0} idx:{1}", list.Count, idx));
        }
        else
        {
          // On a receive timeout the slot gets the same retry placeholder, so a timed-out page is
          // treated like an empty reply.
          list[idx] = new InventoryListByPageResponsePacket() { capacity = 50, result = ServerApiResult.None };  // 再試行
        }
        return false;
      }
      );
  }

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
      // An equip_uid of 0 means the entry has no equipment, so no spec is requested for it. Parts
      // below follow the same rule.
      if (bagList[i].equip_uid != 0)
        uid_list.Add(bagList[i].equip_uid);
    }
    if (uid_list.Count > 0)
    {
      request.uid = uid_list.ToArray();
      // The pack is preset to an empty array. The copy loop then adds nothing when no reply
      // replaces it, for example when a spec request was already pending.
      pack = new EquipInventorySpec { equip = new EquipInventorySpec.Equip[] { } };

      while (true)
      {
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
    // Specs are matched to bag entries by uid. List.Find returns null when no spec matches, and
    // equip takes precedence over parts for the same entry.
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
      dst(res.bag, res.capacity);
    });
  }

  /// <summary>
  /// ガレージのアイテム一覧取得
  /// </summary>
  /// <param name="dst"></param>
  /// <returns></returns>
  public static UnityEngine.Coroutine ListupGarageStart(Action<GarageListResponsePacket> dst)
    => NetManager.inst.StartCoroutine(ListupGarageStartByPage(dst, 3));

  /// <summary>
  /// Same listing as ListupGarageStart, but it sends request version 6 instead of 3.
  /// </summary>
  public static UnityEngine.Coroutine ListupSyvoDexItemGarageStart(Action<GarageListResponsePacket> dst)
    => NetManager.inst.StartCoroutine(ListupGarageStartByPage(dst, 6));

  static IEnumerator ListupGarageStartByPage(Action<GarageListResponsePacket> dst, short version = 3)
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
      }, new GarageListResponsePacket.Request() { version = version });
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
      dst(res.bag, res.capacity);
    }, CreateGarageListRequest(type));
  }
  #endregion
  public static UnityEngine.Coroutine ListupGarageStart_WaitDialog(Action<InventoryListResponsePacket.Bag[], int> dst, System.Action cancel, InventoryType type)
  {
    // This is the same request as ListupSubBagStart, but it goes through a dialog. cancel is
    // handed to that dialog, and dst receives the bag and capacity.
    return NetManager.inst.ExchangePacketWithDialog((GarageListResponsePacket res) =>
    {
      dst(res.bag, res.capacity);
    }, cancel, CreateGarageListRequest(type));
  }
}
