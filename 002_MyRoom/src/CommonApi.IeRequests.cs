/*
 * Static coroutine helpers that wrap server packet exchanges for inventory work. They fill bag
 * entries with per-item weapon or clothing stats, page through the personal garage, move items
 * between bag and personal or guild garage, dump items, read and write character profiles, toggle
 * the inspection display and upload auction listings. Most methods return the enumerator from
 * NetManager.inst.ExchangePacket and pass one field of the reply to the caller's callback, so
 * results arrive only through those callbacks. IeGetClothInfo and IeListupGarage start several
 * requests as concurrent coroutines, wait on each in turn, then merge what the callbacks
 * collected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
/// <summary>
/// 자주 사용하는 API 그룹을 사용하기 쉽게 모아놓은 유틸클래스
/// </summary>
public partial class CommonApi : CommonUtil
{
    /// <summary>
    /// 지정된 인덱스의 클로스 정보를 받아옴
    /// </summary>
    public static IEnumerator IeGetClothInfo(List<InventoryListResponsePacket.Bag> bagList)
    {
        // Both maps are keyed by item unique number and filled only by the request callbacks
        // below; the merge loop reads them after every request has finished.
        var weaponDic = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
        var clothDic = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
        List<Coroutine> tasks = new List<Coroutine>();
        // Each entry is copied into a local, changed and written back into the list, which is what
        // keeps the edits when Bag is a value type.
        InventoryListResponsePacket.Bag response;
        InventoryListResponsePacket.Bag response2;
        for (int a = 0; a < bagList.Count; a++)
        {
            var itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
            var itemInfo = itemData.find(bagList[a].itemNo);
            // Only items whose item data has isEquipUniqueInfo get a request; an item flagged as
            // both weapon and armor is requested as a weapon only.
            if (itemInfo.isEquipUniqueInfo)
            {
                if (itemInfo.isWeapon)
                {
                    // Started on CommonUtilBase so all per-item requests run at the same time
                    // instead of one after another.
                    tasks.Add(CommonUtilBase.StartCoroutine(CommonUtil.GetWeaponUniqueInfo(bagList[a].itemUniqueNo, (uniqueId, dst) =>
                    {
                        weaponDic.Add(uniqueId, dst);
                    })));
                }
                else if (itemInfo.isArmor)
                {
                    tasks.Add(CommonUtilBase.StartCoroutine(CommonUtil.GetClothUniqueInfo(bagList[a].itemUniqueNo, (uniqueId, dst) =>
                    {
                        clothDic.Add(uniqueId, dst);
                    })));
                }
            }
        }
        // Yielding each Coroutine in order waits for all of them; a task that already finished
        // resumes at once, so total wait is roughly that of the slowest request.
        for (int a = 0; a < tasks.Count;)
        {
            yield return tasks[a];
            a += 1;
        }
        for (int a = 0; a < bagList.Count; a++)
        {
            // Weapon data is checked first, so an entry found in both maps takes weapon stats;
            // entries with no fetched info stay unchanged.
            if (weaponDic.ContainsKey(bagList[a].itemUniqueNo))
            {
                response = bagList[a];
                response.element = weaponDic[response.itemUniqueNo].element_no;
                response.upgrade_count = weaponDic[response.itemUniqueNo].inUpgradeCount;
                response.exp = weaponDic[response.itemUniqueNo].Exp;
                response.min_atk = weaponDic[response.itemUniqueNo].inMinATK;
                response.max_atk = weaponDic[response.itemUniqueNo].inMaxATK;
                response.slot_cnt = weaponDic[response.itemUniqueNo].slot_cnt;
                response.slot_cap = weaponDic[response.itemUniqueNo].slot_cap;
                response.slot_item_no = weaponDic[response.itemUniqueNo].slot_item_no;
                response.weapon_type = weaponDic[response.itemUniqueNo].weapon_type;
                response.min_magatk = weaponDic[response.itemUniqueNo].inMinMATK;
                response.max_magatk = weaponDic[response.itemUniqueNo].inMaxMATK;
                response.adjusted_exp = weaponDic[response.itemUniqueNo].adjusted_exp;
                bagList[a] = response;
            }
            else
            {
                // Clothing copies defense and magic defense in place of the attack and weapon_type
                // fields.
                if (clothDic.ContainsKey(bagList[a].itemUniqueNo))
                {
                    response2 = bagList[a];
                    response2.element = clothDic[response2.itemUniqueNo].element_no;
                    response2.upgrade_count = clothDic[response2.itemUniqueNo].inUpgradeCount;
                    response2.exp = clothDic[response2.itemUniqueNo].Exp;
                    response2.def = clothDic[response2.itemUniqueNo].inDEF;
                    response2.magdef = clothDic[response2.itemUniqueNo].inMDEF;
                    response2.slot_cap = clothDic[response2.itemUniqueNo].slot_cap;
                    response2.slot_cnt = clothDic[response2.itemUniqueNo].slot_cnt;
                    response2.slot_item_no = clothDic[response2.itemUniqueNo].slot_item_no;
                    response2.adjusted_exp = clothDic[response2.itemUniqueNo].adjusted_exp;
                    bagList[a] = response2;
                }
            }
        }
    }
    /// <summary>
    /// Requests garage page idx with version 0 and appends its items to itemList. The check
    /// delegate accepts only a reply whose splitIdx equals idx, so several page requests in flight
    /// at once don't take each other's replies.
    /// </summary>
    public static Coroutine ListupGarageTask(int idx, List<InventoryListResponsePacket.Bag> itemList)
    {
        return NetManager.inst.ExchangePacketWithTrap<GarageListByPageResponsePacket>((obj) =>
        {
            itemList.AddRange(obj.dataS);
        }, new GarageListByPageRequest(InventoryType.GARAGE, idx, 0), delegate (GarageListByPageResponsePacket check)
        {
            return check.splitIdx == idx;
        });
    }
    /// <summary>
    /// 모든 창고를 가져옴
    /// </summary>
    public static IEnumerator IeListupGarage(System.Action<InventoryListResponsePacket.Bag[], int> dst)
    {
        // Uses version 0 and passes the merged items and capacity to the callback.
        return IeListupGarage(0, (response) =>
        {
            dst.Invoke(response.dataS, response.capacity);
        });
    }
    /// <summary>
    /// 모든 창고를 가져옴
    /// </summary>
    public static IEnumerator IeListupGarage(System.Action<GarageListResponsePacket> dst)
    {
        return IeListupGarage(0, (obj) =>
        {
            dst.Invoke(obj);
        });
    }
    /// <summary>
    /// 모든 창고를 가져옴
    /// </summary>
    public static IEnumerator IeListupGarage(short version, System.Action<InventoryListResponsePacket.Bag[], int> dst)
    {
        return IeListupGarage(version, (obj) =>
        {
            dst.Invoke(obj.dataS, obj.capacity);
        });
    }

    /// <summary>
    /// Page 0 is always fetched first, because its reply gives the page count (maxSplit) and the
    /// capacity used for the final packet. Remaining pages are fetched concurrently and appended in
    /// page order, and dst is called once with every item.
    /// </summary>
    public static System.Collections.IEnumerator IeListupGarage(short version, System.Action<GarageListResponsePacket> dst)
    {
        List<InventoryListResponsePacket.Bag> itemList = new List<InventoryListResponsePacket.Bag>();
        int maxPage = 0;
        int capacity = 0;
        yield return NetManager.inst.ExchangePacket<GarageListByPageResponsePacket>((obj) =>
        {
            itemList.AddRange(obj.dataS);
            maxPage = obj.maxSplit;
            capacity = obj.capacity;
        }, new GarageListByPageRequest(InventoryType.GARAGE, 0, version));
        // With zero or one page, the first reply already holds every item.
        if (maxPage > 1)
        {
            List<UnityEngine.Coroutine> tasks = new List<UnityEngine.Coroutine>();
            List<List<InventoryListResponsePacket.Bag>> pages = new List<List<InventoryListResponsePacket.Bag>>();
            // Above 10 pages, requests go out in two batches split at half. Example: maxPage 14
            // gives half 7, so pages 1 to 6 run and are awaited, then pages 7 to 13; with maxPage
            // 11 (half 5) the batches are 1 to 4 and 5 to 10.
            if (maxPage > 10)
            {
                int half = maxPage / 2;
                int page = 1;
                do
                {
                    while (page < maxPage)
                    {
                        pages.Add(new List<InventoryListResponsePacket.Bag>());
                        // pages grows in step with page, so pages[page - 1] is the list just added
                        // for this page.
                        tasks.Add(CommonApi.ListupGarageTask(page, pages[page - 1]));
                        page = page + 1;
                        // The break fires only when page reaches half, so it splits the first
                        // batch; on the next pass page is already beyond half and the loop runs to
                        // maxPage.
                        if (page == half) break;
                    }
                    for (int i = 0; i < tasks.Count;)
                    {
                        yield return tasks[i];
                        i += 1;
                    }
                    tasks.Clear();
                } while (page < maxPage);
                // Pages are appended only after every batch is done, in page order, after the page
                // 0 items.
                for (int i = 0; i < pages.Count; i++)
                {
                    itemList.AddRange(pages[i]);
                }
            }
            else
            {
                // Ten pages or fewer are all requested at once.
                for (int page = 1; page < maxPage; page++)
                {
                    pages.Add(new List<InventoryListResponsePacket.Bag>());
                    tasks.Add(CommonApi.ListupGarageTask(page, pages[page - 1]));
                }
                for (int i = 0; i < tasks.Count;)
                {
                    yield return tasks[i];
                    // Page i is appended right after its own task finishes, which keeps page order
                    // even if replies arrived in another order.
                    itemList.AddRange(pages[i]);
                    i += 1;
                }
            }
            // Capacity comes from the page 0 reply only.
            GarageListResponsePacket responsePacket = new GarageListResponsePacket();
            responsePacket.capacity = capacity;
            responsePacket.dataS = itemList.ToArray();
            dst.Invoke(responsePacket);
        }
        else
        {
            GarageListResponsePacket responsePacket = new GarageListResponsePacket();
            responsePacket.capacity = capacity;
            responsePacket.dataS = itemList.ToArray();
            dst.Invoke(responsePacket);
        }
    }
    /// <summary>
    /// 창고에서 가방으로 아이템 이동
    /// </summary>
    public static IEnumerator IeGarageToBag(long[] uidList, System.Action<ServerApiResult> dst)
    {
        // Passes only the server result code to the callback.
        return NetManager.inst.ExchangePacket<GarageMovetoBagRespons>((obj) =>
        {
            dst.Invoke(obj.result);
        }, new GarageMovetoBagRequest(uidList));
    }
       


    /// <summary>
    /// 가방에서 창고로 아이템 이동
    /// </summary>
    public static IEnumerator IeBagToGarage(long[] uidList, System.Action<ServerApiResult> dst)
    {
        // The reply is read as GarageMovetoBagRespons, the same type as the garage-to-bag move,
        // and only its result code is passed on.
        return NetManager.inst.ExchangePacket<GarageMovetoBagRespons>((obj) =>
        {
            dst.Invoke(obj.result);
        }, new BagMovetoGarageRequest(uidList));
    }
    /// <summary>
    /// 아이템 분해
    /// </summary>
    public static IEnumerator IeItemDump(InventoryType inventoryType, long[] uidList, System.Action<InventoryItemDumpResponsePacket.Result> dst)
    {
        // Dumps the listed unique items from the given inventory and passes the reply's result to
        // the callback.
        return NetManager.inst.ExchangePacket<InventoryItemDumpResponsePacket>((obj) =>
        {
            dst.Invoke(obj.result);
        }, new InventoryItemDumpRequestPacket(inventoryType, uidList));
    }
    /// <summary>
    /// 모든 창고를 가져옴
    /// </summary>
    public static IEnumerator IeGuildListupGarage(System.Action<InventoryListResponsePacket.Bag[], int> dst)
    {
        // The guild garage comes in one request with no paging, and its items and capacity go
        // straight to the callback.
        return NetManager.inst.ExchangePacket<GuildGarageListResponsePacket>((obj) =>
        {
            dst.Invoke(obj.dataS, obj.capacity);
        }, new GuildGarageListRequest());
    }
    /// <summary>
    /// 창고에서 가방으로 아이템 이동
    /// </summary>
    public static IEnumerator IeGuildGarageToBag(long[] uidList, System.Action<ServerApiResult> dst)
    {
        return NetManager.inst.ExchangePacket<GuildGarageMovetoBagRespons>((obj) =>
        {
            dst.Invoke(obj.result);
        }, new GuildGarageMovetoBagRequest(uidList));
    }
    /// <summary>
    /// 가방에서 창고로 아이템 이동
    /// </summary>
    public static IEnumerator IeGuildBagToGarage(long[] uidList, System.Action<ServerApiResult> dst)
    {
        return NetManager.inst.ExchangePacket<GuildGarageMovetoBagRespons>((obj) =>
        {
            dst.Invoke(obj.result);
        }, new BagMovetoGuildGarageRequest(uidList));
    }

            public static IEnumerator IeAvatarListupGarage(long boxId, int idx, System.Action<InventoryListResponsePacket.Bag[], int> dst)
            {
                // Fetches one avatar garage box by boxId and passes its items and capacity to the
                // callback.
                return NetManager.inst.ExchangePacket<AvatarGarage.AvatarGarageGetInfoResponsePacket>((obj) =>
                {
                    dst.Invoke(obj.GarageItems, obj.Capacity);
                }, new AvatarGarage.AvatarGarageGetInfoRequestPacket(boxId));
            }



    /// <summary>
    /// 캐릭터 정보를 입력함, 해당 입력된 정보는 다른 유저가 조회가 가능함
    /// </summary>
    public static IEnumerator IeSetCharacterProfile(GetCharacterProfileRespons.CharacterProfileInfo info, System.Action<ServerApiResult> dst)
    {
        // Only character_no and message from info are sent.
        return NetManager.inst.ExchangePacket<SetCharacterProfileRespons>((obj) =>
        {
            dst.Invoke(obj.result);
        }, new SetCharacterProfileRequest(info.character_no, info.message));
    }
    /// <summary>
    /// 캐릭터 정보를 조회함
    /// </summary>
    public static IEnumerator IeGetOtherCharacterProfile(int character_no, System.Action<GetCharacterProfileRespons.CharacterProfileInfo> dst)
    {
        // The check delegate accepts only a reply for the requested character, so lookups for
        // different characters running at once are not mixed.
        return NetManager.inst.ExchangePacket<GetCharacterProfileRespons>((obj) =>
        {
            dst.Invoke(obj.info);
        }, delegate (GetCharacterProfileRespons check)
        {
            return check.info.character_no == character_no;
        }, new GetCharacterProfileRequest(character_no));
    }
    /// <summary>
    /// 캐릭터 정보를 조회함
    /// </summary>
    public static IEnumerator IeGetMyCharacterProfile(int character_no, System.Action<GetCharacterProfileRespons.CharacterProfileInfo> dst)
    {
        // Sends the same request with the same filter as IeGetOtherCharacterProfile.
        return NetManager.inst.ExchangePacket<GetCharacterProfileRespons>((obj) =>
        {
            dst.Invoke(obj.info);
        }, delegate (GetCharacterProfileRespons check)
        {
            return check.info.character_no == character_no;
        }, new GetCharacterProfileRequest(character_no));
    }
    public static IEnumerator IeInspectionDisplay(int character_no, System.Action<InspectionDisplayResponsePacket> dst)
    {
        // Built with IsRefresh(false) and only the character number set; the whole reply packet
        // goes to the callback.
        InspectionDisplayRequestPacket InspectionRequest = new InspectionDisplayRequestPacket.Builder().CharacterNo(character_no).IsRefresh(false).Build();
        return NetManager.inst.ExchangePacket<InspectionDisplayResponsePacket>((obj) =>
        {
            dst.Invoke(obj);
        }, InspectionRequest);
    }
    /// <summary>
    /// 외형 보기 가능 유무
    /// </summary>
    public static IEnumerator IeInspectionDisplayRelease(bool release)
    {

        // Sends only the release flag; the reply is not read, so callers get no result.
        InspectionDisplayRequestPacket request = new InspectionDisplayRequestPacket.Builder().IsRelease(release).Build();
        yield return NetManager.inst.ExchangePacket(request);
    }
    /// <summary>
    /// 외형 보기 상태 값 확인
    /// </summary>
    public static IEnumerator IeInspectionDisplayFlag(System.Action<bool> dst)
    {
        // No request packet is passed here; the IsRelease value of the reply goes to the callback.
        return NetManager.inst.ExchangePacket<InspectionDisplayFlagResponsePacket>((packet) =>
        {
            dst.Invoke(packet.IsRelease);
        });
    }


    public static IEnumerator IeAuctionUpload(int category, int itemno, int count, long price, int confirm, int hour, System.Action<ServerApiResult> dst)
    {
        // The six arguments are forwarded to AuctionUploadRequest in the same order.
        return NetManager.inst.ExchangePacket<AuctionUploadRespons>((AuctionUploadRespons obj) =>
        {
            dst.Invoke(obj.result);
        }, new AuctionUploadRequest(category, itemno, count, price, confirm, hour));
    }
}
public partial class CommonApi : CommonUtil
{
    /// <summary>
    /// 캐릭터 정보를 입력함, 해당 입력된 정보는 다른 유저가 조회가 가능함
    /// </summary>
    public static System.Collections.IEnumerator IeSetCharacterProfile(GetCharacterProfileRespons.CharacterProfileInfo info)
    {
        // Overload without a callback: yielding the exchange makes the calling coroutine wait
        // until it completes, and the reply is ignored.
        yield return NetManager.inst.ExchangePacket(new SetCharacterProfileRequest(info.character_no, info.message));
    }
}
