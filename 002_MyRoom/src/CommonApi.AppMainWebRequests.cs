/*
 * Coroutine wrappers that send server requests through AppMain.web and pass each response, whole
 * or reduced to a few fields, to the caller's dst callback, plus a few flows built from several
 * steps. Most methods hand back AppMain.web's enumerator without iterating it, so a request only
 * completes when the caller runs it, and dst is called from inside the response callback. The
 * multi-step flows chain their steps with yield return. In one, a sub-bag listing feeds one dump
 * request per item. In another, a leave-map prompt hides the main UI, waits for a yes/no answer,
 * sends a move command on yes, and then shows the UI again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//CommonApiに外部からのclassをつけてはならない
public partial class CommonApi : CommonUtil
{
    //未使用ツール欠品対策
    public static IEnumerator DictCraftMaterialRestore(Action<InventoryListResponsePacket.Bag[], int> dst)
    {
        // Stays null if the listing callback never fires, and the length check below treats that
        // as an empty bag.
        InventoryListResponsePacket.Bag[] subbag = null;

        // The listing has to finish before any dumping starts, because the loop reads the array
        // that this callback fills in.
        yield return CommonApi.ListupSubBagStart
        (
            (InventoryListResponsePacket.Bag[] in_bags, int cap) =>
            {
                subbag = in_bags;
            },
            InventoryType.SubBag
        );

        // The null-conditional comparison is false for both a null array and an empty one, so
        // neither case sends a dump request.
        if (subbag?.Length > 0)
        {
            for (int subbag_index = 0; subbag_index < subbag.Length; ++subbag_index)
            {
                // Starts at Success, so if the dump callback is never called the loop simply moves
                // on to the next slot.
                InventoryItemDumpResponsePacket.Result res = InventoryItemDumpResponsePacket.Result.Success;

                // Dumps the slot's whole itemCount, so each sub-bag entry is emptied in one
                // request. The requests run one after another because each is awaited before the
                // next.
                yield return CommonApi.InventoryItemDump
                (
                    (InventoryItemDumpResponsePacket.Result in_res) => res = in_res,
                    subbag[subbag_index].itemUniqueNo,
                    subbag[subbag_index].itemCount,
                    InventoryType.SubBag
                );

                switch (res)
                {
                    //アイテム名と個数がお互いにずれる可能性があるがもしクリシチェで問題になったらその時に考える
                    case InventoryItemDumpResponsePacket.Result.Success:
                    // These results count as done, or as nothing left to do, for this slot and let
                    // the loop continue.
                    case InventoryItemDumpResponsePacket.Result.ItemNotExist:
                    case InventoryItemDumpResponsePacket.Result.CanNotCheck:
                    case InventoryItemDumpResponsePacket.Result.NotEnoughCount:
                        break;
                    // Any other result ends the coroutine at once and leaves the later slots
                    // undumped. For example, with three slots, a failure on the second means no
                    // request is ever sent for the third.
                    default:
                        yield break;
                }
            }
        }
    }

    public static IEnumerator ReinCarnationExec(Action<ReinCarnationExecResponsePacket> dst)
    {
        // This is expression-bodied, so the AppMain.web call is made as soon as the wrapper is
        // called and its enumerator is returned unchanged. dst receives the whole packet.
        return AppMain.web.ReinCarnationExecRequest(obj => dst(obj));
    }

    public static IEnumerator ReinCarnationHistory(Action<ReinCarnationHistoryResponsePacket> dst)
    {
        return AppMain.web.ReinCarnationHistoryRequest(obj => dst(obj));
    }

    public static IEnumerator ReinCarnationBonusSkillView(Action<ReinCarnationChangeBonusSkillResponsePacket> dst)
    {
        return AppMain.web.ReinCarnationChangeBonusSkillHandShake(obj => dst(obj));
    }

    public static IEnumerator ReinCarnationBonusSkillChange(Action<ReinCarnationLearningBonusSkillResponsePacket> dst, int needItem, List<int> frames)
    {
        return AppMain.web.ReinCarnationLearningBonusSkillRequest(obj => dst(obj), needItem, frames);
    }

    public static IEnumerator ReinCarnationBonusSkillCheck(Action<ReinCarnationChangeCheckBonusSkillResponsePacket> dst, List<int> frames)
    {
        return AppMain.web.ReinCarnationChangeCheckBonusSkillRequest(obj => dst(obj), frames);
    }

    public static IEnumerator WvWRegisterRank(Action<ServerApiResult> dst, long score, List<int> frameS)
    {
        // Only the Result code reaches dst; the rest of the rank response is dropped here.
        var item = AppMain.web.WvWRegisterRank(score, frameS, (WvWRegisterRankResponsePacket response) =>
        {
            dst(response.Result);
        });

        return item;
    }

    // 要素交換2022/07/04
    public static IEnumerator ElementCaseIn(Action<ServerApiResult> dst, long uid, int frame, int index )
    {
        var item = AppMain.web.ElementCaseIn(uid, frame, index, (ElementCaseInResponse obj) => { dst(obj.result); });

        return item;
    }
    public static IEnumerator ElementCaseOut(Action<ServerApiResult> dst, int index )
    {
        var item = AppMain.web.ElementCaseOut(index, (ElementCaseOutResponse obj) => { dst(obj.result); });

        return item;
    }
    public static IEnumerator ElementCaseListup(Action<InventoryListResponsePacket.Bag[], int> dst)
    {
        // Reports the contents and capacity through the same (bags, capacity) delegate type used
        // by the sub-bag listing callback.
        var item = AppMain.web.ElementCaseList((ElementCaseListResponse obj) => { dst(obj.dataS, obj.capacity); });

        return item;
    }
    public static IEnumerator ElementCaseGetAddStatusData(Action<ElementCaseGetAddStatusResponse> dst)
    {
        var item = AppMain.web.ElementCaseGetAddStatus((ElementCaseGetAddStatusResponse obj) => { dst(obj); });

        return item;
    }

    //スロット2022/12/18
    public static IEnumerator RecyclepGetInfo(Action<Recycle.RecycleGetInfoResponsePacket> dst)
    {
        var item = AppMain.web.RecycleRecycleGetInfo((Recycle.RecycleGetInfoResponsePacket obj) => { dst(obj); });

        return item;
    }
    public static IEnumerator RecycleExchageItemForPoint(Action<Recycle.RecycleExchageItemForPointResponsePacket> dst, int itemId, long itemNum)
    {
        var item = AppMain.web.RecycleExchageItemForPoint(itemId, itemNum, (Recycle.RecycleExchageItemForPointResponsePacket obj) => { dst(obj); });

        return item;
    }
    public static IEnumerator RecycleExchagePointForItem(Action<Recycle.RecycleExchagePointForItemResponsePacket> dst, int itemId, long itemNum)
    {
        var item = AppMain.web.RecycleExchagePointForItem(itemId, itemNum, (Recycle.RecycleExchagePointForItemResponsePacket obj) => { dst(obj); });

        return item;
    }

    //預かり所2023/02/09
    public static IEnumerator BankDepositRequest(Action<BankDepositResponse> dst, long itemNum)
    {
        // The bank and party wrappers share one pattern: store the enumerator, return it, and
        // forward the whole response object to dst.
        var item = AppMain.web.BankDeposit(itemNum, (BankDepositResponse obj) => { dst(obj); });

        return item;
    }
    public static IEnumerator BankWithdrawRequest(Action<BankWithdrawResponse> dst, long itemNum)
    {
        var item = AppMain.web.BankWithdraw(itemNum, (BankWithdrawResponse obj) => { dst(obj); });

        return item;
    }
    public static IEnumerator BankStatusRequest(Action<BankStatusResponse> dst)
    {
        var item = AppMain.web.BankStatus((BankStatusResponse obj) => { dst(obj); });

        return item;
    }
    public static IEnumerator ParyGetBonusInfoRequest(Action<PartyGetBonusInfoResponse> dst)
    {
        var item = AppMain.web.PartyGetBonusInfoRequest((PartyGetBonusInfoResponse obj) => { dst(obj); });

        return item;
    }

    //援軍システム
    public static IEnumerator ReliefSetings(Action<ReliefSetingsResponsePacket> dst, int frame, ReliefSetingsRequestPacket.Type type)
    {
        // The callback comes first in this argument list, unlike the element, recycle and bank
        // wrappers above, which pass it last.
        return AppMain.web.ReliefSetingsRequest((ReliefSetingsResponsePacket obj) => { dst(obj); }, frame, type);
    }

    //ログアウト
    public static IEnumerator LogoutRequest(Action<bool> dst)
    {
        var item = AppMain.web.Logout((bool result) =>
        {
            // dst runs before LogoutStart is triggered. On a false result, only dst is called and
            // LogoutStart is skipped.
            dst(result);
            if(result)
            {
                NetManager.inst.LogoutStart();
            }
        });

        return item;
    }

    public static IEnumerator ReturnToMyRoom(Action<ServerApiResult, MapApiResult> dst)
    {
        var item = AppMain.web.ReturnToMyRoom((PvpMakeRoomResponsePacket obj) =>
        {
            // Both the server-level result and the map-level result are passed to dst.
            dst(obj.result, obj.result_as_mapapi);
        });

        return item;
    }

    public static IEnumerator PvpListRoom(Action<long, PvpRoomInfo[]> dst)
    {
        var item = AppMain.web.PvpListRoom((PvpListRoomResponsePacket obj) =>
        {
            // reserve_map_uid is passed first and the room array second; PvpListRoomReload below
            // forwards the same two fields in the same order.
            dst(obj.reserve_map_uid, obj.infoS);
        });

        return item;
    }

    // シクリチェ
    public static IEnumerator DefenseDataInitRequest(Action<DefenseDataInitResponse> dst)
    {
        // The defense and total-point wrappers from here on all pass the response packet to dst
        // unchanged and differ only in their request arguments.
        return AppMain.web.DefenseDataInitRequest(
                obj => dst(obj)
        );
    }

    public static IEnumerator DefenseStatusGetRequest(Action<DefenseStatusGetResponse> dst)
    {
        return AppMain.web.DefenseStatusGetRequest(
                obj => dst(obj)
        );
    }

    /// <summary>
    /// in_result, in_wave and in_score go to the request exactly as given, with no range checks at
    /// this level.
    /// </summary>
    public static IEnumerator DefenseResult(Action<DefenseResultResponsePacket> dst, sbyte in_result, ushort in_wave, int in_score)
    {
        return AppMain.web.DefenseResultRequest(
            obj => dst(obj),
            in_result,
            in_wave,
            in_score
        );
    }

    public static IEnumerator DefenseRanking(Action<DefenseRankingResponsePacket> dst, int index)
    {
        return AppMain.web.DefenseRankingRequest(
                obj => dst(obj),
                index
        );
    }

    public static IEnumerator DefenseRankingReload(Action<DefenseRankingResponsePacket> dst, int counts)
    {
        return AppMain.web.DefenseRankingReloadRequest(
            obj => dst(obj),
            counts
    );
    }

    public static IEnumerator DefenseRankingDetail(Action<DefenseRankingDetailResponsePacket> dst, byte mode, int index)
    {
        return AppMain.web.DefenseRankingDetailRequest(
                obj => dst(obj),
                mode,
                index
        );
    }

    public static IEnumerator DefenseRankingDetailReload(Action<DefenseRankingDetailResponsePacket> dst, int counts)
    {
        return AppMain.web.DefenseRankingDetailReloadRequest(
            obj => dst(obj),
            counts
    );
    }

    public static IEnumerator DefenseStaminaRecoverItemUse(Action<DefenseStaminaRecoverItemUseResponse> dst)
    {
        return AppMain.web.DefenseStaminaRecoverItemUseRequest(
                obj => dst(obj)
        );
    }

    /// <summary>
    /// equipment is a non-generic Hashtable and is passed to the request as-is.
    /// </summary>
    public static IEnumerator EquipSetSave(Action<EquipSetSaveResponse> dst, string name, Hashtable equipment)
    {
        return AppMain.web.EquipSetSave(
            obj => dst(obj),
            name,
            equipment
        );
    }

    public static IEnumerator EquipSetLoad(Action<EquipSetLoadResponse> dst, int id, int target_character_frame)
    {
        return AppMain.web.EquipSetLoad(
            obj => dst(obj),
            id,
            target_character_frame
        );
    }
    
    public static IEnumerator EquipSetEquip(Action<EquipSetEquipResponse> dst, int id, int target_character_frame)
    {
        return AppMain.web.EquipSetEquip(
            obj => dst(obj),
            id,
            target_character_frame
        );
    }
    
    /// <summary>
    /// Reports through EquipSetEquipResponse, the same response type that EquipSetEquip uses.
    /// </summary>
    public static IEnumerator EquipChanger(Action<EquipSetEquipResponse> dst, Core.Defines.EquipParts parts, long uid, int changeChara)
    {
        return AppMain.web.EquipChanger(
            obj => dst(obj),
            parts,
            uid,
            changeChara
        );
    }

    public static IEnumerator MakeMyRoomWithNotCheckStatus(Action<ServerApiResult, MapApiResult> dst)
    {
        // Forwards (result, result_as_mapapi) from the same packet type that ReturnToMyRoom reads.
        var item = AppMain.web.MakeMyRoomWithNotCheckStatus((PvpMakeRoomResponsePacket obj) =>
        {
            dst(obj.result, obj.result_as_mapapi);
        });

        return item;
    }

    //pvp本気部屋関連
    public static IEnumerator PvpListRoomReload(Action<long, PvpRoomInfo[]> dst)
    {
        var item = AppMain.web.PvpListRoomReload((PvpListRoomResponsePacket obj) =>
        {
            dst(obj.reserve_map_uid, obj.infoS);
        });

        return item;
    }

    //総合ポイントイベント
    public static IEnumerator TotalPointRankingEventDataInitRequest(Action<TotalPointRankingEventDataInitResponse> dst)
    {
        return AppMain.web.TotalPointRankingEventDataInitRequest(
                obj => dst(obj)
        );
    }

    public static IEnumerator TotalPointRankingEventStatusGetRequest(Action<TotalPointRankingEventStatusGetResponse> dst)
    {
        return AppMain.web.TotalPointRankingEventStatusGetRequest(
                obj => dst(obj)
        );
    }

    public static IEnumerator TotalPointRankingEventResult(Action<TotalPointRankingEventResultResponsePacket> dst, TotalPointRankingEventScoreData in_data)
    {
        return AppMain.web.TotalPointRankingEventResultRequest(
            obj => dst(obj),
            in_data
        );
    }

    public static IEnumerator TotalPointRankingEventRanking(Action<TotalPointRankingEventRankingResponse> dst, int result_count)
    {
        return AppMain.web.TotalPointRankingEventRankingRequest(
                obj => dst(obj),
                result_count
        );
    }

    public static IEnumerator TotalPointRankingEventMyRankingRequest(Action<TotalPointRankingEventMyRankingDataResponse> dst)
    {
        return AppMain.web.TotalPointRankingEventMyRankingRequest(
            obj => dst(obj)
    );
    }

    //UI用ユーティリティ
    private static IEnumerator CreateInputMessageGeneric(Action<string> text)
    {
        // Builds the input window from a prefab path and takes its InputMessageExec component; the
        // text action becomes the window's input handler.
        InputMessageExec old = CreateUi("Prefab/Generic/Atoms/InputMessage!InputMessage", "InputMessage").GetComponent<InputMessageExec>();
        old.inputText = text;

        Vector3 pos = old.transform.localPosition;
        // Only z changes, to -30; x and y stay where the prefab placed them.
        old.transform.localPosition = new Vector3(pos.x, pos.y, -30);

        // A destroyed Unity object compares as false, so this yields one frame at a time until the
        // window has been destroyed.
        while (old)
            yield return null;
    }

    public static IEnumerator DestroySystemMessageBeginTask(string text)
    {
        // Stays empty when the field isn't found, or when it is neither a random dungeon nor a
        // non-rule map, so the dialog gets an empty second string.
        string message = string.Empty;
        FieldElement field = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);

        if (field != null)
        {
            bool is_non_rule_map = field.is_non_rule_map;

            // The random-dungeon check comes first, so a field flagged as both gets the C038 text.
            if (field.is_random_dungeon == true)
            {
                message = StringTable.GetStringTable(StringTable.TableData.C038);
            }
            else if (is_non_rule_map == true)
            {
                message = StringTable.GetStringTable(StringTable.TableData.C039);
            }
        }

        // The main UI stays hidden during the prompt and any move command, and is shown again
        // whichever answer is given.
        UIManager.MainUIVisible = false;

        bool result = false;
        // result stays false unless the callback reports yes, so a window that closes without
        // calling back is treated as no.
        yield return GuildManager.CreateYesNoWindowTask
        (
            flag => result = flag,
            StringTable.GetStringTable(StringTable.TableData.C037),
            message
        );

        if (result)
        {
            // When field is null, the lifted comparison is not-equal, so an unknown field takes
            // the entrance path instead of the PvP reception path.
            if (field?.field_rule != FieldVsRule.PvpField)
            {
                byte entrance_no = (field?.field_rule == FieldVsRule.PvpField) ? GameConstants.GetPvPEntranceNo() : GameConstants.GetDungeonEntranceNo();

                // The entrance is looked up by the last entered field number, not by the current
                // channel field.
                FieldEntranceElement entrance = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(NetManager.inst.LastEnteredFieldNo, entrance_no);
                if (entrance != null)
                {
                    // Moves to the entrance's field using its exact position and angle.
                    GameCommandApi.RequestCommand(Module.gxn<string>(3697905512U), entrance.field_no, entrance.position_x, entrance.position_y, entrance.position_z, entrance.angle);
                }
                else
                {
                    // When no matching entrance is found, this falls back to a command that takes
                    // only the last entered field number.
                    GameCommandApi.RequestCommand(Module.gxm<string>(1440401534U), NetManager.inst.LastEnteredFieldNo);
                }
            }
            else
            {
                // PvP fields go to the PvP reception field through MapchangeRandomPos, using its
                // field id and PV_RETURN_CENTER_POS.
                CommonApi.MapchangeRandomPos(FieldSpecialInfo.SystemFieldPvpReception.fieldId, PvController.PV_RETURN_CENTER_POS);
            }

            // The exit button is removed only after a yes answer.
            UIManager.DestroyExitButton();
        }

        UIManager.MainUIVisible = true;
    }
}
