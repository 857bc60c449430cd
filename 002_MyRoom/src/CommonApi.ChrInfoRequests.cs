/*
 * Static helpers on the partial CommonApi class that send client-to-server requests for
 * characters, rooms, challenge items, buffs, equipment, guilds and WvW objects. Most methods build
 * a request packet and pass it to NetManager.inst.ExchangePacket with a typed response callback.
 * That callback forwards the response, or one field of it, to the caller's dst delegate. Methods
 * that return object hand back ExchangePacket's return value, so a coroutine can yield on it until
 * the reply arrives. Many requests read ChrInfo.selfInfo.chrID, so the self character must be set
 * first. ChrList and MobBookList are coroutines that combine several responses before calling dst
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Linq;
using System.Net.Sockets;

public partial class CommonApi : CommonUtil
{
    /// <summary>
    /// Chooses the server mappings for the current server group in three tiers: the global resource
    /// list, then GameSystemBase.OptionalServerMapping, then a single built entry. The body runs
    /// only when the enumerator is first advanced, so the caller must iterate it or start it as a
    /// coroutine. It finishes on that first step.
    /// </summary>
    public static IEnumerator ServerMappingInfoLoad()
    {
        List<ServerMappingInfo> list = GlobalResources.GLOBAL_RESOURCES.serverMappingInfoList.FindAll(obj => obj.serverGroupNo == ServerInfo.currentServerInfo.serverGroupNo);

        if (list.Count == 0)
        {
            // Fallback used only when the global resources hold no entry for this server group.
            list = new List<ServerMappingInfo>(GameSystemBase.OptionalServerMapping.FindAll(obj => obj.serverGroupNo == ServerInfo.currentServerInfo.serverGroupNo));

            if (list.Count == 0)
            {
                // Last resort: one mapping that points at the current server's own host and port,
                // so the list handed on is never empty.
                list.Add(new ServerMappingInfo(ServerInfo.currentServerInfo.serverGroupNo, ServerInfo.currentServerInfo.host, ServerInfo.currentServerInfo.port, false));
            }
        }

        // Replaces the whole mapping list on the current server info rather than merging into the
        // previous one.
        ServerInfo.currentServerInfo.serverMappingInfoList = new ServerMappingInfoList(list);

        yield break;
    }

    /// <summary>
    /// Returns nothing, so the caller cannot yield on this request; completion is known only when
    /// dst receives the full creation response.
    /// </summary>
    public static void ChrCreate(Action<CreationResponsePacket> dst, ChrCreateInfo chrInfo)
    {
        NetManager.inst.ExchangePacket<CreationResponsePacket>((CreationResponsePacket obj) =>
        {
            dst(obj);
        }, new ChrCreationRequestPacket(chrInfo));
    }

    // API_C->S[ 72 ] 캐릭터 뺨때리기 (삭제) 요청
    public static void ChrSlapCheekDel(Action<CreationResponsePacket> dst, int slot, string passwd)
    {
        // Sends the slot and password and hands the caller the same response type that character
        // creation uses.
        NetManager.inst.ExchangePacket<CreationResponsePacket>((CreationResponsePacket obj) =>
        {
            dst(obj);
        }, new ChrSlapCheekDelRequestPacket(slot, passwd));

    }

    // API_C->S[ 73 ] 캐릭터 뺨때리기 (삭제) 취소 요청
    public static void ChrSlapCheekCancel(Action<CreationResponsePacket> dst, int slot, string passwd)
    {
        // Mirrors the delete request with a cancel packet; the reply is again a
        // CreationResponsePacket.
        NetManager.inst.ExchangePacket<CreationResponsePacket>((CreationResponsePacket obj) =>
        {
            dst(obj);
        }, new ChrSlapCheekCancelRequestPacket(slot, passwd));
    }

    // API_C->S[ 41 ] 맵 리스트 요청
    public static object MapApiMap(Action<long, PvpRoomInfo[]> dst)
    {
        // dst receives two fields of the room-list response: reserve_map_uid and the room array.
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>((PvpListRoomResponsePacket obj) =>
        {
            dst(obj.reserve_map_uid, obj.infoS);
        }, new PvpListRoomRequestPacket());
    }

    // API_C->S[ 42 ] 맵 생성
    public static object MapApiCreateRoomId(Action<MapApiResult> dst, long map_uid, string password, PlayMode playMode, DifficultyMode difficulty, int baseSet, int gemSetType = 0, int gemId = 0)
    {
        // The request is built from the self character's ID plus the caller's room settings and
        // then wrapped; gemSetType and gemId default to 0 when omitted.
        return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>((PvpMakeRoomResponsePacket obj) =>
        {
            dst(obj.result_as_mapapi);
        },

        new PvpMakeRoomRequestPacketWrapper(new PvpMakeRoomRequest(ChrInfo.selfInfo.chrID, map_uid, password, playMode, difficulty, baseSet, gemSetType, gemId)));
    }

    // API_C->S[ 59 ] 도전공략 아이템 리스트 요청
    public static object ChallengeItemList(Action<ChallengeItemListResponse> dst)
    {
        // Returns the exchange object so a coroutine can wait on the item list.
        return NetManager.inst.ExchangePacket<ChallengeItemListResponse>((ChallengeItemListResponse obj) =>
        {
            dst(obj);
        }, new ChallengeItemListRequest());
    }

    // API_C->S[ 60 ] 도전공략 아이템 몬스터왕 요청
    public static void ChallengeItemExpert(Action<ServerApiResult> dst, int authId)
    {
        NetManager.inst.ExchangePacket<ChallengeItemExpertResponse>((ChallengeItemExpertResponse obj) =>
        {
            // The response's raw result is cast to ServerApiResult before it reaches dst.
            dst((ServerApiResult)obj.result);
        }, new ChallengeItemExpertRequest(ChrInfo.selfInfo.chrID, authId));
    }

    // API_C->S[ 61 ] 도전공략 아이템 구매 요청
    public static void ChallengeItemPay(Action<ServerApiResult> dst, int itemShopUid)
    {
        // Sends the self character ID with the shop entry UID; only the cast result is passed on.
        NetManager.inst.ExchangePacket<ChallengeItemPayResponse>((ChallengeItemPayResponse obj) =>
        {
            dst((ServerApiResult)obj.result);
        }, new ChallengeItemPayRequest(ChrInfo.selfInfo.chrID, itemShopUid));
    }

    // API_C->S[ 71 ] 도전공 아이템 지급 요청
    public static void ChallengeItemGain(Action<ServerApiResult> dst)
    {
        // Takes no item argument; only the self character ID is sent.
        NetManager.inst.ExchangePacket<ChallengeItemGainResponse>((ChallengeItemGainResponse obj) =>
        {
            dst((ServerApiResult)obj.result);
        }, new ChallengeItemGainRequest(ChrInfo.selfInfo.chrID));
    }

    // API_C->S[ 66 ] API 도전공략 던전 클리어 정보 요청
    public static void ChallengeWayDungeonState(Action<DungeonClearInfo[]> dst)
    {
        // dst receives only the clear-info array from the response.
        NetManager.inst.ExchangePacket<ChallengeDungeonClearListResponsePacket>((ChallengeDungeonClearListResponsePacket obj) =>
        {
            dst(obj.infoS);
        }, new ChallengeDungeonClearListRequest(ChrInfo.selfInfo.chrID));
    }

    // API_C->S[ 49 ] API 버프 장착 리스트 요청
    public static void EquipedBuffList(Action<BuffExInfo[]> dst)
    {
        // dst receives the BuffEx array from the equipped-buff list response.
        NetManager.inst.ExchangePacket<EquipBuffListResponsePacket>((EquipBuffListResponsePacket obj) =>
        {
            dst(obj.BuffEx);
        }, new EquipBuffListRequestPacket(ChrInfo.selfInfo.chrID));
    }

    // API_C->S[ 55 ] API 버프 교체 완료
    public static void BuffEquipComplete(Action<BuffExInfo[]> dst)
    {
        // Sends the same request packet as EquipedBuffList and reads the same response, so dst
        // gets the current equipped buff list.
        NetManager.inst.ExchangePacket<EquipBuffListResponsePacket>((EquipBuffListResponsePacket obj) =>
        {
            dst(obj.BuffEx);
        }, new EquipBuffListRequestPacket(ChrInfo.selfInfo.chrID));
    }

    // API_C->S[ 56 ] API 대전 통계 요청
    public static void PvpCountResult(Action<PvpCountResultResponse> dst)
    {
        // Sends a request with no arguments and forwards the whole statistics response.
        NetManager.inst.ExchangePacket<PvpCountResultResponse>((PvpCountResultResponse obj) =>
        {
            dst(obj);
        }, new PvpCountResultRequest());
    }

    // API_C->S[ 54 ] API 장착해있는 장비 리스트 요청
    public static void EquipItemList(Action<EquipListResponsePacket> dst)
    {
        // Sends the self character ID and forwards the whole equipment response.
        NetManager.inst.ExchangePacket<EquipListResponsePacket>((EquipListResponsePacket obj) =>
        {
            dst(obj);
        }, new EquipListRequestPacket(ChrInfo.selfInfo.chrID));
    }

    // API_C->S[ 57 ] API 신룡 장착 리스트
    public static void EquipOutnerList(Action<EquipListResponsePacket> dst)
    {
        // Uses a different request packet from EquipItemList but reads the same
        // EquipListResponsePacket type.
        NetManager.inst.ExchangePacket<EquipListResponsePacket>((EquipListResponsePacket obj) =>
        {
            dst(obj);
        }, new EquipOuterListRequestPacket(ChrInfo.selfInfo.chrID));
    }

    /// <summary>
    /// Sends a ChrStatRequestPacket with no arguments and forwards the stat response.
    /// </summary>
    public static void DecorationSlotInfo(Action<ChrStatResponsePacket> dst)
    {
        NetManager.inst.ExchangePacket<ChrStatResponsePacket>((ChrStatResponsePacket obj) =>
        {
            dst(obj);
        }, new ChrStatRequestPacket());
    }

    /// <summary>
    /// Sends the same request as DecorationSlotInfo and gets the same response type; only the
    /// method name differs.
    /// </summary>
    public static void RecollectionDecorationSlotInfo(Action<ChrStatResponsePacket> dst)
    {
        NetManager.inst.ExchangePacket<ChrStatResponsePacket>((ChrStatResponsePacket obj) =>
        {
            dst(obj);
        }, new ChrStatRequestPacket());
    }

    // API_C->S[ 62 ] API 캐릭터 리스트 요청
    public static IEnumerator ChrList(Action<PlayerInfo[]> dst)
    {
        // Set inside the ExchangePacket callback and read only after the request coroutine has
        // been yielded on.
        ChrListResponsePacket chrListPacket = null;
        List<ChrAvatar2ResponsePacket> chrAvatar2Packets = new List<ChrAvatar2ResponsePacket>();
        // Collects every CHRAVATAR2 packet raised on packetRecieveEvent while subscribed. The
        // avatar data arrives as separate packets, not inside the list response.
        PacketRecieveHandler handler = new PacketRecieveHandler((paketType, packet) =>
        {
            if (paketType == PacketType.PACKET_TYPE_CHRAVATAR2)
            {
                chrAvatar2Packets.Add(packet as ChrAvatar2ResponsePacket);
            }
        });

        // Subscribes before the list request is sent, so avatar packets that arrive together with
        // or right after the list are not missed.
        NetManager.inst.packetRecieveEvent += handler;
        try
        {
            object corutineRequest = NetManager.inst.ExchangePacket<ChrListResponsePacket>((ChrListResponsePacket obj) =>
            {
                chrListPacket = obj;
            },
                                                                           new ChrListRequestPacket());

            // Resumes once the exchange object completes, at which point chrListPacket is expected
            // to hold the response.
            yield return corutineRequest;

            int chrNum = chrListPacket.inChrNum;
            // Sized from the character count reported by the server; with zero characters dst gets
            // an empty array.
            PlayerInfo[] playerInfos = new PlayerInfo[chrNum];

            if (chrNum > 0)
            {
                for (int i = 0; i < chrNum; ++i)
                {
                    // First pass copies the basic character data by index from inCharaInfo.
                    playerInfos[i].SetInfo(chrListPacket.inCharaInfo[i]);
                }
                // Waits one frame at a time until at least one avatar packet per character has
                // arrived. There is no frame limit, so the loop keeps waiting until that count is
                // reached.
                while (chrAvatar2Packets.Count < chrNum)
                {
                    yield return null;
                }
                for (int i = 0; i < chrNum; ++i)
                {
                    // Avatar packets are matched to characters by arrival order. With 3 characters
                    // and avatar packets A, B, C received in that order, A goes to index 0, B to
                    // index 1 and C to index 2.
                    playerInfos[i].SetInfo(chrAvatar2Packets[i]);
                }
            }

            // The handler is removed here, after the avatars are merged, and dst receives the
            // finished array last. The finally block also removes it if the coroutine ends early.
            NetManager.inst.packetRecieveEvent -= handler;
            dst(playerInfos);
        }
        finally
        {
            // Runs when the iterator finishes or is disposed. For a standard event, removing a
            // handler that was already removed has no effect.
            NetManager.inst.packetRecieveEvent -= handler;
        }
    }

    public static object PartyGetMyAcceptPartyInfo(Action<PartyAcceptInfo> dst)
    {
        // Returns the exchange object; dst receives only the AcceptInfo part of the response.
        return NetManager.inst.ExchangePacket<AreaPartyGetMyAcceptPartyResponse>(
        (AreaPartyGetMyAcceptPartyResponse obj) =>
        {
            dst(obj.AcceptInfo);
        },
        new AreaPartyGetMyAcceptPartyRequest());
    }

    // API_C->S[ 76 ] API 길드 마스어 위임 요청
    public static object ChangeGuildMasterAsk(Action<ServerApiResult> dst, long targetPlayerAuthId)
    {
        // Sends the target player's auth ID; dst receives the response's result unchanged.
        return NetManager.inst.ExchangePacket<GuildChangeMasterAskResponse>(
        (GuildChangeMasterAskResponse obj) =>
        {
            dst(obj.result);
        },
        new GuildChangeMasterAskRequest(targetPlayerAuthId));
    }

    // API_C->S[ 77 ] API 길드 마스터 위임 수락 요청
    public static object ChangeGuildMasterAns(Action<ServerApiResult> dst, bool asnwer, long askerAuthId)
    {
        // Passes the accept or refuse flag and the asker's auth ID straight into the request.
        return NetManager.inst.ExchangePacket<GuildChangeMasterAnsResponse>((GuildChangeMasterAnsResponse obj) => { dst(obj.result); },
        new GuildChangeMasterAnsRequest(asnwer, askerAuthId));
    }

    // API_C->S[ 78 ] API 길드 부마스터 권한 수여 요청
    public static object ChangeGuildSubMaster(Action<ServerApiResult> dst, long targetPlayerAuthId, bool action)
    {
        // The action flag is passed to the sub-leader request unchanged; dst receives only the
        // result.
        return NetManager.inst.ExchangePacket<GuildSetSubLeaderResponse>((GuildSetSubLeaderResponse obj) => { dst(obj.result); },
        new GuildSetSubLeaderRequest(targetPlayerAuthId, action));
    }

    // API_C->S[ 39 ] API WvW 오브젝트 체력 회복
    public static void WvWObjectHealPlus(Action<ServerApiResult> dst)
    {
        // The heal request carries only the self character ID.
        NetManager.inst.ExchangePacket<WvWObjectHealResponsePacket>((WvWObjectHealResponsePacket obj) =>
        {
            dst(obj.result);
        },
                                                                        new WvWObjectHealRequest(ChrInfo.selfInfo.chrID));
    }

    // API_C->S[ 90 ] API WvW 오브젝트 상태 증가
    public static void WvWObjectAddStatus(Action<ServerApiResult> dst, WvWObject Objid)
    {
        // The WvWObject value is sent as its int value.
        NetManager.inst.ExchangePacket<WvWObjectAddStatusResponsePacket>((WvWObjectAddStatusResponsePacket obj) =>
        {
            dst(obj.result);
        },
                                                                        new WvWObjectAddStatusRequest((int)Objid));
    }

    // API_C->S[ 87 ] API WvW 전장 이동
    public static object WvWPassField(Action<ServerApiResult> dst, byte fieldLine)
    {
        // Returns the exchange object so a caller can wait on the field move.
        return NetManager.inst.ExchangePacket<WvWPassFieldResponsePacket>((WvWPassFieldResponsePacket obj) =>
        {
            dst(obj.result);
        },
                                                                        new WvWPassFieldRequest(fieldLine));
    }

    // API_C->S[ 88 ] API WvW 전장 전투존 이동
    public static object WvWTransportField(Action<ServerApiResult> dst, byte battleZone)
    {
        // Like WvWPassField, but it sends a battle zone byte instead of a field line.
        return NetManager.inst.ExchangePacket<WvWTransportFieldResponsePacket>((WvWTransportFieldResponsePacket obj) =>
        {
            dst(obj.result);
        },
                                                                        new WvWTransportFieldRequest(battleZone));
    }

    // API_C->S[ 89 ] API WvW 라인지도 충전
    public static object WvWCharge(Action<WvWChargeResponsePacket> dst)
    {
        // Sends an empty request and forwards the whole charge response.
        return NetManager.inst.ExchangePacket<WvWChargeResponsePacket>((WvWChargeResponsePacket obj) =>
        {
            dst(obj);
        },
                                                                        new WvWChargeRequest());
    }

    // API_C->S[ 91 ] API WvW 특수보급 NPC 소환
    public static void WvWSpecialSummon(Action<ServerApiResult> dst, byte issueType)
    {
        // Sends the self character ID with the issue type byte; dst receives only the result.
        NetManager.inst.ExchangePacket<WvWSpecialSummonResponsePacket>((WvWSpecialSummonResponsePacket obj) =>
        {
            dst(obj.result);
        },
                                                                        new WvWSpecialSummonRequest(ChrInfo.selfInfo.chrID, issueType));
    }

    // API_C->S[ 96 ] API WvW 거점 진지 증축
    public static void WvWFootholdSummon(Action<ServerApiResult> dst, byte objectType)
    {
        // Sends an area-object upgrade request but reads the special-summon response type.
        NetManager.inst.ExchangePacket<WvWSpecialSummonResponsePacket>((WvWSpecialSummonResponsePacket obj) =>
        {
            dst(obj.result);
        },
                                                                        new WvWAreaObjectUpgradeRequest(ChrInfo.selfInfo.chrID, objectType));
    }

    // API_C->S[ 97 ] API WvW 타워 건설
    public static void WvWTowerSummon(Action<ServerApiResult> dst, byte issueType)
    {
        // Sends the same request type as WvWFootholdSummon; only the caller's byte differs.
        NetManager.inst.ExchangePacket<WvWSpecialSummonResponsePacket>((WvWSpecialSummonResponsePacket obj) =>
        {
            dst(obj.result);
        },
                                                                        new WvWAreaObjectUpgradeRequest(ChrInfo.selfInfo.chrID, issueType));
    }

    // API_C->S[ 116 ] API WvW  특수 지도 정보
    public static object WvWObjectMenuInfoGet(Action<WvWObjectMenuInfoGetResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacket<WvWObjectMenuInfoGetResponsePacket>((WvWObjectMenuInfoGetResponsePacket obj) =>
        {
            dst(obj);
        },
                                                                        new WvWObjectMenuInfoGetRequest());
    }

    // API_C->S[ 113 ] API WvW 면문도 마을로 귀환하기
    public static void ReturnLobbyToTown(Action<ServerApiResult> dst)
    {
        // Sends an empty return request; dst receives only the result.
        NetManager.inst.ExchangePacket<WvWReturnLobbyResponsePacket>((WvWReturnLobbyResponsePacket obj) =>
        {
            dst(obj.result);
        },
                                                                        new WvWReturnLobbyRequest());
    }
    // API_C->S[ 115 ] API WvW 오브젝트 상태 증가2
    public static void WvWObjectRepair(Action<ServerApiResult> dst, byte ObjectType)
    {
        // The first byte of WvWObjectAddStatus2Request selects the operation. Here it is 1, sent
        // together with the object type.
        NetManager.inst.ExchangePacket<WvWObjectAddStatus2ResponsePacket>((WvWObjectAddStatus2ResponsePacket obj) =>
        {
            dst(obj.result);
        },
                                                                        new WvWObjectAddStatus2Request((byte)1, ObjectType));
    }

    // API_C->S[ 117 ] API WvW 오브젝트 상태 증가 3 정보 갱신 - 대화상자 진입
    public static void WvWObjectStatusUpdateDialog(Action<ServerApiResult> dst, byte ObjectType, byte patchType)
    {
        // Operation byte 2, sent with both the object type and the patch type.
        NetManager.inst.ExchangePacket<WvWObjectAddStatus2ResponsePacket>((WvWObjectAddStatus2ResponsePacket obj) =>
        {
            dst(obj.result);
        },
                                                                        new WvWObjectAddStatus2Request((byte)2, ObjectType, patchType));
    }

    // API_C->S[ 118 ] API WvW 오브젝트 상태 증가 4 정보 갱신 업데이트
    public static void WvWObjectStatusUpdate(Action<ServerApiResult> dst)
    {
        // Operation byte 4, sent with no further arguments.
        NetManager.inst.ExchangePacket<WvWObjectAddStatus2ResponsePacket>((WvWObjectAddStatus2ResponsePacket obj) =>
        {
            dst(obj.result);
        },
                                                                        new WvWObjectAddStatus2Request((byte)4));
    }

    // 몬스터도감 요청 패킷
    public static IEnumerator MobBookList(Action<ServerApiResult, MobBookListGetResponse.MobInfo[]> dst)
    {
        // Starts empty; each successful page is appended, so the result grows across requests.
        MobBookListGetResponse.MobInfo[] ret = new MobBookListGetResponse.MobInfo[0];

        // Starts true so that at least one page is always requested.
        bool next = true;
        int offset = 0;
        // Overwritten by each page callback, so dst gets the result of the last page received.
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;

        while (next)
        {
            // Requests one page from the current offset. The callback updates offset and next, so
            // the following iteration starts where the server says the previous page ended.
            object corutinRequest = MobBookListGet((ServerApiResult apiResult, MobBookListGetResponse.MobBookListData page) =>
            {
                result = apiResult;

                if (result == ServerApiResult.GAMEAPIRESULT_OK)
                {
                    // Concatenates by allocating a new array each time. With 300 entries held and
                    // 120 received, temp has length 420, with the old entries at 0..299 and the
                    // new ones at 300..419.
                    MobBookListGetResponse.MobInfo[] temp = new MobBookListGetResponse.MobInfo[ret.Length + page.mobInfoS.Length];
                    ret.CopyTo(temp, 0);
                    page.mobInfoS.CopyTo(temp, ret.Length);
                    ret = temp;

                    // Both the continuation flag and the next offset come from the page, not from
                    // a local count.
                    next = page.hasNext;
                    offset = page.offset;
                }
                else
                {
                    // A failed page ends the loop; entries gathered from earlier pages are kept in
                    // ret.
                    next = false;
                }
            }, offset, true, 300);

            // Waits for the page request to finish before the loop condition reads next again.
            yield return corutinRequest;
        }

        // Called once, after the last page or the first failure, with the accumulated entries,
        // which are partial after a failure.
        dst(result, ret);
    }
}
