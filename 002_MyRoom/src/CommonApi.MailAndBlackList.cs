/*
 * Wraps server calls for technical battle rankings, the black list, reports, achievements, login
 * bonuses, warps, the home point, item storage, guilds, PvP scores and mail as static methods that
 * build a request and return the coroutine running it. Most methods pass a request from
 * CommonConsts to NetManager.inst.ExchangePacket or one of its variants, with a lambda that pulls
 * one or more fields from the response packet and hands them to the caller's callback. The rest
 * use GameCommandApi.CallCommand, whose callback gets string results that are parsed into numbers
 * or result codes. MailLoadListStart_Division is an iterator that repeatedly calls
 * MailLoadListStartInternal, requesting one page at a time until enough mail has been gathered.
 * SetObjRecieveRadius is the only method that writes shared state: a field on
 * PlayerController.inst.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 確認画面表示が不要なサーバーAPIのグループ化
/// </summary>
public partial class CommonApi : CommonUtil
{
    #region 技場戦

    // 技戦ランキング取得
    public static Coroutine TechnicalBattleGetLastWeekMultiRankingStart(Action<TechnicalBattleRankingMulti[]> dst, int tech_id)
    {
        // Only multi_dataS is read from the response. The request is built from tech_id and true,
        // and the same true flag is passed to the best ranking requests below.
        return NetManager.inst.ExchangePacket<TechnicalBattleRankingResponsePacket>(dst_obj =>
        {
            var data = dst_obj.multi_dataS;
            dst(data);
        }, new TechnicalBattleRankingRequestPacket(tech_id, true));
    }

    // 技戦ランキングTOP100取得(シングル用)
    public static Coroutine TechnicalBattleGetLastWeekSingleBestRankingListStart(Action<TechnicalBattleBestRankingInfo[]> dst)
    {
        // This method and the multi version below differ only in the course value given to the
        // request builder. The caller receives the infoS array as it is.
        return NetManager.inst.ExchangePacket<TechnicalBattleBestRankingListResponsePacket>(dst_obj =>
        {
            var data = dst_obj.infoS;

            // 完了通知呼び出し
            dst(data);
        }, CommonConsts.MakeTechnicalBattleBestRankingRequest((int)TechnicalBattleElement.Course.Single, true));
    }

    // 技戦ランキングTOP100取得(マルチ用)
    public static Coroutine TechnicalBattleGetLastWeekMultiBestRankingListStart(Action<TechnicalBattleBestRankingInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<TechnicalBattleBestRankingListResponsePacket>(dst_obj =>
        {
            var data = dst_obj.infoS;

            // 完了通知呼び出し
            dst(data);
        }, CommonConsts.MakeTechnicalBattleBestRankingRequest((int)TechnicalBattleElement.Course.Multi, true));
    }

    // 技戦所属ギルドメンバーリスト
    public static Coroutine TechnicalBattleGuildMenberListStart(Action<TechnicalBattleGuildMemberListResponsePacket> dst, int tech_id, int guildNo, bool isLastWeek)
    {
        // The caller's callback is passed straight through, so it receives the whole response
        // packet rather than one extracted field.
        return NetManager.inst.ExchangePacket<TechnicalBattleGuildMemberListResponsePacket>(dst, new TechnicalBattleGuildMemberListRequest(tech_id, guildNo, isLastWeek));
    }
    #endregion

    // ブラックリスト取得
    public static Coroutine BlackListGetStart(Action<BlackListElement[]> dst)
    {
        // This version and the _WaitDialog version send the same request and both pass infoS to
        // the caller. The only difference is ExchangePacketWithDialog, which also takes a cancel
        // callback.
        return NetManager.inst.ExchangePacket<BlackListGetResponsePacket>(dst_ => dst(dst_.infoS), CommonConsts.MakeBlackListGetRequest());
    }

    // ブラックリスト取得 ウェイトダイアログ付き
    public static Coroutine BlackListGetStart_WaitDialog(Action<BlackListElement[]> dst, Action cancel)
    {
        // cancel is handed to ExchangePacketWithDialog unchanged. This method never calls it
        // itself.
        return NetManager.inst.ExchangePacketWithDialog<BlackListGetResponsePacket>(dst_ => dst(dst_.infoS), cancel, CommonConsts.MakeBlackListGetRequest());
    }

    // ブラックリスト変更
    public static Coroutine BlackListChangeStart(Action<ServerApiResult> dst, int character_no, bool enable)
    {
        // enable is forwarded to the request builder together with character_no. The caller only
        // gets the result code back.
        return NetManager.inst.ExchangePacket<BlackListChangeResponsePacket>(res => dst(res.result), CommonConsts.MakeBlackListChangeRequest(character_no, enable));
    }



    // 不適切通報
    public static Coroutine BlackReportStart(System.Action<ServerApiResult> dst, int character_no, string comment, string chat_text)
    {
        // comment and chat_text are both passed through to the request. The caller gets only the
        // result code.
        return NetManager.inst.ExchangePacket<BlackReportResponsePacket>(res => dst(res.result), CommonConsts.MakeBlackReportRequest(character_no, comment, chat_text));
    }



    // アチーブメント状態リスト取得
    public static Coroutine AchieveGetStatusListStart(Action<AchieveStatus[]> dst)
    {
        return NetManager.inst.ExchangePacket<AchieveStatusListResponsePacket>(dst_obj =>
        {
            // The list comes from GetAchieveList on the response rather than from a field. The
            // caller receives whatever that method returns.
            var data = dst_obj.GetAchieveList();
            dst(data);
        }, CommonConsts.MakeAchieveStatusListRequest());
    }

    // アチーブメント達成済みID取得
    public static Coroutine AchieveGetClearListStart(Action<int[]> dst)
    {
        return NetManager.inst.ExchangePacket<AchieveClearListResponsePacket>(dst_obj =>
        {
            // This call and the ClearInfo calls below send the same clear list request. This one
            // reads GetAchieveIdList from the response, while the others read
            // GetAchieveClearInfoList.
            var data = dst_obj.GetAchieveIdList();
            dst(data);
        }, CommonConsts.MakeAchieveClearListRequest());
    }

    public static Coroutine AchieveGetClearInfoListStart(Action<AchieveClearInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<AchieveClearListResponsePacket>(dst_obj =>
        {
            var data = dst_obj.GetAchieveClearInfoList();
            dst(data);
        }, CommonConsts.MakeAchieveClearListRequest());
    }
    /// <summary>
    /// Same as the overload above, except that character_no goes into the request builder.
    /// </summary>
    public static Coroutine AchieveGetClearInfoListStart(Action<AchieveClearInfo[]> dst, int character_no)
    {
        return NetManager.inst.ExchangePacket<AchieveClearListResponsePacket>(dst_obj =>
        {
            var data = dst_obj.GetAchieveClearInfoList();
            dst(data);
        }, CommonConsts.MakeAchieveClearListRequest(character_no));
    }
    public static Coroutine AchieveGetClearInfoListStart_WaitDialog(Action<AchieveClearInfo[]> dst, Action cancel)
    {
        // The wait-dialog variant of the parameterless ClearInfo call. cancel is forwarded to
        // ExchangePacketWithDialog.
        return NetManager.inst.ExchangePacketWithDialog<AchieveClearListResponsePacket>(dst_obj =>
        {
            var data = dst_obj.GetAchieveClearInfoList();
            dst(data);
        }, cancel, CommonConsts.MakeAchieveClearListRequest());
    }

    // アチーブメントをクリア処理する
    public static Coroutine AchieveNpcTalkEventStart(Action<ServerApiResult> dst, int npc_id)
    {
        // The event kind is fixed to AchieveEvent.TalkNpc, and npc_id goes with it. The global::
        // qualifier resolves AchieveEvent at the root namespace.
        return NetManager.inst.ExchangePacket<AchieveEventResponsePacket>(res => dst(res.result), CommonConsts.MakeAchieveEventRequest(global::AchieveEvent.TalkNpc, npc_id));
    }

    // アチーブメントを獲得する
    public static Coroutine AchieveGainStart(Action<AchieveGainResponsePacket> dst, int achieve_id)
    {
        // Passes false as to_garage. Calling this overload is the same as calling the next one
        // with to_garage set to false.
        return NetManager.inst.ExchangePacket<AchieveGainResponsePacket>(dst, CommonConsts.MakeAchieveGainRequest(achieve_id, false));
    }
    // アチーブメントを獲得する
    public static Coroutine AchieveGainStart(Action<AchieveGainResponsePacket> dst, int achieve_id, bool to_garage)
    {
        return NetManager.inst.ExchangePacket<AchieveGainResponsePacket>(dst, CommonConsts.MakeAchieveGainRequest(achieve_id, to_garage));
    }

    // メインの塔から飛ぶ
    // transport_id: 0ならスタート地点 1～n:塔内ワープリスト上の位置ID,
    public static Coroutine MainTowerTransportStart(Action<ServerApiResult> dst, int transport_id)
    {
        // transport_id is sent unchanged. The comment above gives its meaning: 0 is the start
        // point, and 1 to n are warp list positions.
        return NetManager.inst.ExchangePacket<MainTowerTransportResponsePacket>(res => dst(res.result), CommonConsts.MakeMainTowerTransportRequest(transport_id));
    }
    public static Coroutine MainTowerTransportStart(Action<ServerApiResult> dst, int transport_id, MonoBehaviour monoBehaviour)
    {
        // Same request as the two-argument overload, but it goes through ExchangePacketWithOwner
        // with monoBehaviour as the owner.
        return NetManager.inst.ExchangePacketWithOwner<MainTowerTransportResponsePacket>(res => dst(res.result), CommonConsts.MakeMainTowerTransportRequest(transport_id), monoBehaviour);
    }
    public static Coroutine MainTowerTransportStart(Action<ServerApiResult> dst, int transport_id, MonoBehaviour monoBehaviour, long item_uid)
    {
        // Adds item_uid to the transport request. Otherwise it matches the owner overload above.
        return NetManager.inst.ExchangePacketWithOwner<MainTowerTransportResponsePacket>(res => dst(res.result), CommonConsts.MakeMainTowerTransportRequest(transport_id, item_uid), monoBehaviour);
    }


    // 毎日ログインボーナス取得状況を返す
    public static Coroutine EverydayLoginGetInfoStart(Action<int, int> dst)
    {
        return NetManager.inst.ExchangePacket<EverydayLoginGetInfoResponsePacket>(dst_obj =>
        {
            // If GetInfo returns null, both counts fall back to 0, so the caller always receives
            // two integers.
            var info = dst_obj.GetInfo();

            var login_count = info != null ? info.total_login : 0;
            // This method and TotalLoginGetInfoStart send the same request and share total_login.
            // Only the second value differs: gift_count here, total_gift_count there.
            var gain_count = info != null ? info.gift_count : 0;

            dst(login_count, gain_count);
        }, CommonConsts.MakeEverydayLoginGetInfoRequest());
    }

    // 累計ログインボーナス取得状況を返す
    public static Coroutine TotalLoginGetInfoStart(Action<int, int> dst)
    {
        return NetManager.inst.ExchangePacket<EverydayLoginGetInfoResponsePacket>(dst_obj =>
        {
            var info = dst_obj.GetInfo();

            var login_count = info != null ? info.total_login : 0;
            // For example, info with total_login 12 and total_gift_count 3 yields dst(12, 3). A
            // null info yields dst(0, 0).
            var gain_count = info != null ? info.total_gift_count : 0;

            dst(login_count, gain_count);
        }, CommonConsts.MakeEverydayLoginGetInfoRequest());
    }


    // ログインボーナスを受け取る
    public static Coroutine LoginBonusGetStart(Action<LoginBonusGetResponsePacket> dst, float timeout_time = 0f)
    {
        // 指定時間が0ならデフォルトのタイムアウト時間を使用するメソッドを呼ぶ
        if (timeout_time <= 0f)
        {
            // The check is <= 0, so a negative timeout also takes this branch, just as 0 does.
            return NetManager.inst.ExchangePacket<LoginBonusGetResponsePacket>(dst, CommonConsts.MakeLoginBonusGetRequest());
        }
        else
        {
            // A positive timeout_time is passed as an extra argument. For example, 5f calls the
            // three-argument overload with 5.
            return NetManager.inst.ExchangePacket<LoginBonusGetResponsePacket>(dst, CommonConsts.MakeLoginBonusGetRequest(), timeout_time);
        }
    }


    // CharSpecialBonus情報を受け取る
    public static Coroutine CharSpecialBonusInfoStart(Action<CharSpecialBonusInfo> dst)
    {
        // The third lambda returns true only for a packet whose seat_no equals
        // PlayerController.inst.seatId. ExchangePacketWithTrap receives that predicate, and only
        // obj.info is passed on to dst.
        return NetManager.inst.ExchangePacketWithTrap<CharSpecialBonusInfoResponsePacket>(obj => dst(obj.info), CommonConsts.MakeCharSpecialBonusInfoRequest(), (obj) => obj.seat_no == PlayerController.inst.seatId);
    }

    // 前世装備ボーナスを取得する
    public static Coroutine GetPrelifeBonusStart(Action<ServerApiResult> dst, string old_uid)
    {
        return GameCommandApi.CallCommand(results =>
        {
            // results[0] is parsed with int.Parse and cast to ServerApiResult. A first result that
            // is not an integer string makes int.Parse throw a FormatException inside the
            // callback.
            dst((ServerApiResult)int.Parse(results[0]));
        }, GameCommandConsts.GET_PRELIFE_BONUS, old_uid);
    }

    public static void SetObjRecieveRadius(float x)
    {
        // When TorrelixSetting.Instance is set, this returns early, so no radius is stored and no
        // command is sent.
        if (TorrelixSetting.Instance)
        {
            return;
        }

        var c = PlayerController.inst;
        // The stored value is x plus 20. For example, x = 30 stores 50, and that 50 is the value
        // sent with SET_OBJ_RECIEVE_RADIUS.
        c.xxxx_recieve_radius = x + 20f;
        if (c.xxxx_recieve_radius.HasValue)
        {
            GameCommandApi.RequestCommand(GameCommandConsts.SET_OBJ_RECIEVE_RADIUS, c.xxxx_recieve_radius.Value);
        }
    }


    // 地図ワープポイントリストを返す
    public static Coroutine GetMapRadarStart(Action<MapRadarResponsePacket.MapRadarElement[]> dst, float max_radius, float min_radius = 0f)
    {
        // min_radius defaults to 0. Both radii go into the request as given, and the caller
        // receives dataS.
        return NetManager.inst.ExchangePacket<MapRadarResponsePacket>(dst_packet => dst(dst_packet.dataS), CommonConsts.MakeMapRadarRequest(max_radius, min_radius));
    }



    // ホームに転移する
    public static Coroutine ChangeHomeStart(Action<ServerApiResult> dst, int map_no, int entrance_no)
    {
        return GameCommandApi.CallCommand(result =>
        {
            // map_no and entrance_no follow the command name as arguments. The first result string
            // is parsed into a ServerApiResult.
            dst((ServerApiResult)int.Parse(result[0]));
        }, GameCommandConsts.MAKE_PLAYER_SET_HOME_POINT, map_no, entrance_no);
    }

    // ホームの情報を返す
    public static Coroutine GetHomeInfoStart(Action<int, int> dst)
    {
        return GameCommandApi.CallCommand(results =>
        {
            // Two results are required, and they are passed to dst in order as results[0] and
            // results[1]. Fewer than two results would throw an index error in the callback.
            dst(int.Parse(results[0]), int.Parse(results[1]));
        }, GameCommandConsts.GET_PLAYER_SET_HOME_POINT);
    }


    #region アイテムストレージ関連

    /// <summary>
    /// インベントリの満杯リストを取得する
    /// </summary>
    public static Coroutine ListupInventoryFullStart(Action<InventoryFullListResponsePacket> dst, InventoryType inve)
    {
        // The request builder always gets true as its second argument. The caller receives the
        // full response packet.
        return NetManager.inst.ExchangePacket<InventoryFullListResponsePacket>(dst, CommonConsts.MakeInventoryFullListRequest(inve, true));
    }

    /// <summary>
    /// アイテムのロック状態を変更する
    /// </summary>
    public static Coroutine ItemLockStart(Action<ServerApiResult> dst, long item_id, bool locked)
    {
        return NetManager.inst.ExchangePacket<ItemLockResponse>(dst_obj =>
        {
            // locked is sent with item_id, and only the result code comes back.
            dst(dst_obj.result);
        }, CommonConsts.MakeItemLockRequest(item_id, locked));
    }
    #endregion

    #region ギルド関連
    // ギルドメッセージを保存する
    public static Coroutine GuildMessagePostStart(Action<ServerApiResult> dst, string text)
    {
        // text is passed to the request builder unchanged.
        return NetManager.inst.ExchangePacket<GuildMessagePostResponse>(res => dst(res.result), CommonConsts.MakeGuildMessagePostRequest(text));
    }

    // ギルドメッセージを取得する
    public static Coroutine GuildMessageListStart(Action<GuildMessageElement[]> dst)
    {
        // This overload uses the request builder with no paging arguments, and it drops isNext
        // from the response.
        return NetManager.inst.ExchangePacket<GuildMessageListResponse>(dst_ => dst(dst_.infoS), CommonConsts.MakeGuildMessageListRequest());
    }
    public static Coroutine GuildMessageListStart(Action<GuildMessageElement[], bool> dst, int limit_start, int row_count)
    {
        // isNext is passed along with the elements. The paged request uses limit_start and
        // row_count, while the overload without them uses the default request.
        return NetManager.inst.ExchangePacket<GuildMessageListResponse>(dst_ => dst(dst_.infoS, dst_.isNext), CommonConsts.MakeGuildMessageListRequest(limit_start, row_count));
    }
    #endregion

    #region ビギナーズクエスト関連

    // ビギナーズクエストのステータス初期化
    public static Coroutine BeginnerStatusResetStart(Action<ServerApiResult> dst)
    {
        // Takes no arguments. The first result is parsed as a ServerApiResult.
        return GameCommandApi.CallCommand(results =>
        {
            dst((ServerApiResult)int.Parse(results[0]));
        }, GameCommandConsts.BEGINNER_STATUS_RESET);
    }

    // ビギナーズクエストの職業変更
    public static Coroutine BeginnerJobChangeStart(Action<ServerApiResult, int> dst, int job_no)
    {
        return GameCommandApi.CallCommand(results =>
        {
            // Two results are parsed. The first is the result code and the second is an integer
            // passed alongside it.
            dst((ServerApiResult)int.Parse(results[0]), int.Parse(results[1]));
        }, GameCommandConsts.BEGINNER_JOB_CHANGE, job_no);
    }
    #endregion

    #region チーム戦関連
    /// <summary>
    /// チーム名を取得する
    /// </summary>
    public static Coroutine GetRoomTeamNameStart(Action<string> dst, GameConstants.TeamType team_type)
    {
        return GameCommandApi.CallCommand(results =>
        {
            // The first result is passed on as it is, with no parsing.
            dst(results[0]);
        }, GameCommandConsts.GET_ROOM_TEAM_NAME, (int)team_type);
    }
    #endregion

    #region PVP
    /// <summary>
    /// 個人戦Pvpスコアを取得する
    /// </summary>
    public static Coroutine GetPvpScoreStart(Action<int> dst)
    {
        return GameCommandApi.CallCommand(results =>
        {
            // The first result is parsed as an int score. This method and the guild version differ
            // only in the command constant.
            dst(int.Parse(results[0]));
        }, GameCommandConsts.GET_PVP_SCORE);
    }
    /// <summary>
    /// ギルド戦Pvpスコアを取得する
    /// </summary>
    public static Coroutine GetGuildPvpScoreStart(Action<int> dst)
    {
        return GameCommandApi.CallCommand(results =>
        {
            // Same parsing as GetPvpScoreStart, but it sends GUILD_PVP_SCORE.
            dst(int.Parse(results[0]));
        }, GameCommandConsts.GET_GUILD_PVP_SCORE);
    }
    #endregion

    // ギルドスキルの使用
    public static Coroutine GuildSkillUseStart(Action<ServerApiResult> dst, int skill_no)
    {
        return NetManager.inst.ExchangePacket<GuildSkillUseResponse>(dst_obj =>
        {
            // skill_no goes into the request, and only the result code returns.
            dst(dst_obj.result);
        }, CommonConsts.MakeGuildSkillUseRequest(skill_no));
    }

    // ギルドスキル情報を取得
    public static Coroutine GuildSkillListStart(Action<GuildSkillInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<GuildSkillListResponse>(dst_obj =>
        {
            // infoS is passed on without filtering.
            var data = dst_obj.infoS;

            // 完了通知呼び出し
            dst(data);
        }, CommonConsts.MakeGuildSkillListRequest());
    }

    // 周辺のキャラクター情報を取得
    public static Coroutine NearCharacterListStart(Action<NearCharacterInfoResponse.NearCharacterInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<NearCharacterInfoResponse>(packet =>
        {
            // infoS from the response is passed on as it is.
            dst(packet.infoS);
        }, CommonConsts.MakeNearCharacterInfoRequest());
    }


    /// <summary>ギルド情報を最新にする。レベルアップしていなければ-1</summary>
    public static Coroutine GuildLevelUpStart(Action<int> _dst)
    {
        return GameCommandApi.CallCommand(resutls =>
        {
            // The first result is parsed as an int and passed on unchanged. The summary above
            // gives -1 as the value for no level up.
            int diff = int.Parse(resutls[0]);
            _dst(diff);
        }, GameCommandConsts.GUILD_LEVEL_UP);
    }

    /// <summary>ギルドのレベルアップチェックだけをする関数</summary>
    public static Coroutine GuildLevelUpCheckStart(Action<ServerApiResult, GuildLevelUpCheckInfo[]> _dst)
    {
        return NetManager.inst.ExchangePacket<GuildLevelUpCheckResponse>(packet =>
        {
            // Both the result code and infoS are passed together, so the caller has to check the
            // result before trusting the array.
            _dst(packet.result, packet.infoS);
        }, CommonConsts.MakeGuildLevelUpCheckRequest());
    }

    // メール一覧load 通常
    public static Coroutine MailLoadListStart(Action<MailInfo[]> dst, MailGroup group)
    {
        return NetManager.inst.ExchangePacket<MailLoadResponse>(packet =>
        {
            // This overload and the next one send the same request. This one omits isRestExist.
            dst(packet.infoS);
        }, CommonConsts.MakeMailLoadRequest(group));
    }

    // メール一覧load 次があるかどうかのフラグ付き
    public static Coroutine MailLoadListStart(Action<MailInfo[], bool> dst, MailGroup group)
    {
        return NetManager.inst.ExchangePacket<MailLoadResponse>(packet =>
        {
            // isRestExist tells the caller whether more mail is left beyond this list.
            dst(packet.infoS, packet.isRestExist);
        }, CommonConsts.MakeMailLoadRequest(group));
    }

    // メール一覧load 分割読み込み
    public static IEnumerator MailLoadListStart_Division(Action<List<MailInfo>> dst, MailGroup group, short receiveCountPerPacket/*一ループあたりのデータ受信数*/, int receiveCountMax/*データ受信数最大値*/)
    {
        // result gathers every page. It is handed to dst only once, after the loop ends, so the
        // caller never sees a partial list.
        List<MailInfo> result = new List<MailInfo>();
        Coroutine coroutine = null;
        short requestIndex = 0;
        // requestCount starts at the per-packet size and shrinks only for the last page. For
        // example, with 20 per packet and a maximum of 50, requests go out for 20, 20 and then 10.
        short requestCount = receiveCountPerPacket;
        // データ受信数最大値分受信できるまでループ
        while (receiveCountMax > result.Count)
        {
            // このループで受信できる数が一ループあたりのデータ受信数を下回った場合
            if (result.Count + requestCount > receiveCountMax)
            {
                // リクエストする数にはこのループ用に回ってくる残りの数を代入
                requestCount = (short)(receiveCountMax - result.Count);
            }
            // 受信する数が0なら
            if (requestCount <= 0)
            {
                // 終了
                break;
            }
            // receivedCount is reset on every pass. If the callback has not run by the time the
            // yield resumes, it stays 0 and the loop ends.
            int receivedCount = 0;
            // MailLoadListStartInternal returns null for groups it does not handle. Yielding null
            // in a Unity coroutine waits one frame, receivedCount stays 0, and dst is called with
            // an empty list.
            coroutine = MailLoadListStartInternal(packet =>
            {
                // 結果に追加
                receivedCount = packet.Count;
                // Pages are appended in request order. result.Count drives both the loop condition
                // and the size of the last request.
                result.AddRange(packet);
            }, group, requestIndex, requestCount);
            // Waiting here makes each page request start only after the previous one has returned,
            // so requestIndex always advances from a settled count.
            yield return coroutine;
            // 共通部分
            {
                // The start index steps by the requested count on every pass. Changing this
                // step changes which records the server returns on the next request.
                requestIndex += requestCount;
                // データ数が0なら
                if (receivedCount == 0)
                {
                    // An empty page ends the loop even when receiveCountMax has not been reached.
                    break;
                }
                // 受信する数が一ループあたりのデータ受信数を下回る
                else if (receivedCount < receiveCountPerPacket)
                {
                    // A short page is taken as the end of the data. For example, receiving 15 when
                    // 20 per packet were asked for stops the loop at once, so 35 items in total
                    // would be returned if this happens on the second pass.
                    break;
                }
            }
        }
        // If receiveCountMax is 0 or less, the loop never runs and dst receives an empty list. A
        // receiveCountPerPacket of 0 or less triggers the requestCount break on the first pass,
        // with the same empty result.
        dst(result);
    }
    // Groupに応じてメール取得
    private static Coroutine MailLoadListStartInternal(Action<List<MailInfo>> dst, MailGroup group, short startIndex, short count)
    {
        // Each handled group uses its own request builder and response type, and they all expose
        // MailInfos. startIndex and count are passed through unchanged.
        switch (group)
        {
            // フレンド宛
            case MailGroup.FriendReceive:
                return NetManager.inst.ExchangePacket<FriendMailResponsePacket>(packet => dst(packet.MailInfos), CommonConsts.MakeGetFriendMailListRequest(startIndex, count));
            // ギルド受取
            case MailGroup.GuildReceive:
                return NetManager.inst.ExchangePacket<GuildMailResponsePacket>(packet => dst(packet.MailInfos), CommonConsts.MakeGetGuildMailListRequest(startIndex, count));
            // ギルド送信済み
            case MailGroup.GuildSend:
                return NetManager.inst.ExchangePacket<GuildSendMailResponsePacket>(packet => dst(packet.MailInfos), CommonConsts.MakeGetSendGuildMailListRequest(startIndex, count));
            // フレンド送信済み
            case MailGroup.FriendSend:
                return NetManager.inst.ExchangePacket<FriendSendMailResponsePacket>(packet => dst(packet.MailInfos), CommonConsts.MakeGetSendFriendMailListRequest(startIndex, count));
            case MailGroup.Notice:
            case MailGroup.OldSystem:
            case MailGroup.OldIndividual:
            // なし
            default:
                // Notice, OldSystem, OldIndividual and any other value return null without sending
                // anything, so callers must accept a null coroutine.
                return null;
        }
    }

    // メール送信
    public static Coroutine MailPostStart(Action<ServerApiResult> dst, MailGroup group, int tgt_no, string title, string message, long item_uid, int item_count)
    {
        return NetManager.inst.ExchangePacket<MailPostResponse>(packet =>
        {
            dst(packet.result);
        }, CommonConsts.MakePostMailRequest(group, tgt_no, title, message, item_uid, item_count));
    }

    // メール削除
    public static Coroutine MailDeleteStart(Action<ServerApiResult> dst, MailGroup group, long id)
    {
        // The sent-mail groups use their own delete requests, and they read Result in capitals
        // from their responses.
        switch (group)
        {
            case MailGroup.GuildSend:
                return NetManager.inst.ExchangePacket<DeleteSendGuildMailResponsePacket>(packet =>
                {
                    dst(packet.Result);
                }, CommonConsts.MakeDeleteSendGuildMailRequest(new int[] { (int)id }));
            case MailGroup.FriendSend:
                return NetManager.inst.ExchangePacket<DeleteSendFriendMailResponsePacket>(packet =>
                {
                    dst(packet.Result);
                }, CommonConsts.MakeDeleteSendFriendMailRequest(new int[] { (int)id }));
        }

        // Every group other than GuildSend and FriendSend reaches this call, which sends the group
        // and the long id as they are.
        return NetManager.inst.ExchangePacket<MailDeleteResponse>(packet =>
        {
            dst(packet.result);
        }, CommonConsts.MakeMailDeleteRequest(group, id));
    }

    // 単体受け取り
    public static Coroutine MailGainItemStart(Action<ServerApiResult> dst, MailGroup group, long id)
    {
        return NetManager.inst.ExchangePacket<MailGainItemResponse>(resultObj =>
        {
            dst(resultObj.result);
        }, CommonConsts.MakeMailGainItemRequest(group, id, 0, false));
    }
    // 複数受け取り
    public static Coroutine MailGainItemStart(Action<ServerApiResult> dst, MailGroup group, long id, int amount)
    {
        return NetManager.inst.ExchangePacket<MailGainItemResponse>(resultObj =>
        {
            dst(resultObj.result);
        }, CommonConsts.MakeMailGainItemRequest(group, id, amount, false));
    }
}
