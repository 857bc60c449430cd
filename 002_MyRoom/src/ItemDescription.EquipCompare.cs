/*
 * Builds comparison descriptions for armor and weapon items as coroutines. Each one first gets the
 * selected item's detailed stats from the server. It then gets the list of currently equipped
 * items and picks an index into that list to compare against. It resolves that entry's item number
 * through the inventory and its stats through a further request, then passes everything to
 * SetArmorDescImpl or SetWeaponDescImpl, which report through dst. The static m_compareEquipSite
 * lets an equip window choose the index for the next description; both builders read it and then
 * reset it to -1.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;




// ReSharper disable InconsistentNaming
public static partial class ItemDescription {
    /// <summary>
    /// Reports the item number of the equipped item compare_uid, looked up in the inventory.
    /// </summary>
    static IEnumerator GetCompareEquip(System.Action<int> result, long select_uid, long compare_uid, bool isAuctionItem = false)
    {
        // Only the bag list of the inventory response is scanned, and the first item with a
        // matching unique number is reported. If none matches, result is never called, so the
        // caller's compareItemNo keeps the value it already had.
        yield return CommonApi.GetInventoryItemListStart((obj) => {
            foreach (var item in obj.inBag)
            {
                if (item.itemUniqueNo == compare_uid)
                {
                    result(item.itemNo);
                    break;
                }
            }
        });
    }

    /// <summary>
    /// When item_uid is nonzero, it sends either the auction detail request or the plain item info
    /// request. The reply is caught through the packet event rather than an awaited exchange.
    /// </summary>
    static IEnumerator SetArmorDesc(System.Action<EQItemDesc> dst, int itemNo, long item_uid, bool isAuctionItem, bool isEquipWindow, bool isShopBuyWindow, int compareItemNo = 0, byte arousalCount = 0) {
        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
        ItemInfoClothingResponsePacket selectItem = null;

        if (item_uid != 0) {
            if (isAuctionItem) {
                NetManager.inst.SendPacket(new AuctionItemDetailRequest(item_uid), true);
            } else {
                NetManager.inst.SendPacket(new ItemInfoRequestPacket(item_uid), true);
            }
        }

        // Only a clothing-info response whose inUniqueNo equals item_uid is taken, so replies for
        // other items are ignored.
        PacketRecieveHandler evGetProduct = (_packetType, _packet) => {
            if (_packet is ItemInfoClothingResponsePacket && ((ItemInfoClothingResponsePacket)_packet).inUniqueNo == item_uid) {
                selectItem = (ItemInfoClothingResponsePacket)_packet;
            }
        };
        // The handler is added with no yield after the request is sent. It is removed once the
        // wait ends so it stops taking later clothing replies.
        NetManager.inst.packetRecieveEvent += evGetProduct;

        // Waits one frame at a time until the matching response arrives; there is no timeout. With
        // no uid nothing was asked for, so nothing is waited for and the description is built from
        // the item's own values.
        while (item_uid != 0 && selectItem == null) {
            yield return null;
        }

        NetManager.inst.packetRecieveEvent -= evGetProduct;

        //현재 장착된 장비를 받아옴
        EquipListResponsePacket eqres = null;
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((_packet) => {
            eqres = _packet;
        }, new EquipListRequestPacket());

        int compareEquip = 0;
        // Maps the item's subkind to an index into inEquipItemList. For example, subkind 3
        // compares against index 4, subkind 52 against index 1 only in the shop buy window, and
        // subkind 1 or any unlisted subkind against index 2. The value 100 marks no comparison and
        // skips both lookups below.
        switch (element.itemsubKind) {
            case 2:
                compareEquip = 3;
                break;
            case 3:
                compareEquip = 4;
                break;
            case 4:
                compareEquip = 5;
                break;
            case 42:
                compareEquip = 100;
                break;
            case 52:
                compareEquip = isShopBuyWindow ? 1 : 100;
                break;
            case 1:
            default:
                compareEquip = 2;
                break;
        }

        // A slot chosen by the equip window replaces the mapped index, but only when it is zero or
        // greater.
        if (isEquipWindow) {
            if (m_compareEquipSite >= 0) {
                compareEquip = m_compareEquipSite;
            }
        }

        // Reset on every call, even outside the equip window, so a chosen slot affects at most one
        // description.
        m_compareEquipSite = -1;

        if (compareEquip != 100) {
            yield return GameSystem.inst.StartCoroutine(GetCompareEquip((_num) => {
                compareItemNo = _num;
            }, item_uid, eqres.inEquipItemList[compareEquip], isAuctionItem));
        }

        ItemInfoClothingResponsePacket clothPacket = null;

        //비교할 장비가 있을 경우
        if (compareEquip != 100) {
            if (eqres.inEquipItemList[compareEquip] != 0) {
                bool isRequest = true;
                // A shield is compared only against an equipped shield. If the equipped item is
                // missing from item data or is not a shield, its stats are not requested and
                // clothPacket stays null, though compareElement below can still be set.
                if (element.isShield) {
                    ItemElement equipElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(compareItemNo);
                    if (equipElement == null || !equipElement.isShield) {
                        isRequest = false;
                    }
                }

                if (isRequest) {
                    yield return NetManager.inst.ExchangePacket<ItemInfoClothingResponsePacket>((_packet) => {
                        clothPacket = _packet;
                    }, new ItemInfoRequestPacket(eqres.inEquipItemList[compareEquip]));
                }
            }
        }

        ItemElement compareElement = null;
        if (compareItemNo != 0) {
            compareElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(compareItemNo);
        }

        // Armor passes 0 as the type; selectItem is still null here when item_uid was 0.
        SetArmorDescImpl(dst, selectItem, element, 0, compareElement, clothPacket, arousalCount);
    }

    /// <summary>
    /// Unlike the armor path, a zero item_uid gets an empty response packet up front. The wait loop
    /// then ends at once and the stats can be filled in locally.
    /// </summary>
    static IEnumerator SetWeaponDesc(System.Action<EQItemDesc> dst, int itemNo, long item_uid, int type, bool isAuctionItem, bool isEquipWindow, bool isShopBuyWindow, int compareItemNo = 0, byte arousalCount = 0) {
        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
        ItemInfoWeaponResponsePacket selectItem = null;

        if (item_uid != 0) {
            if (isAuctionItem) {
                NetManager.inst.SendPacket(new AuctionItemDetailRequest(item_uid), true);
            } else {
                NetManager.inst.SendPacket(new ItemInfoRequestPacket(item_uid), true);
            }
        } else {
            selectItem = new ItemInfoWeaponResponsePacket();
        }

        PacketRecieveHandler evGetProduct = (_packetType, _packet) => {
            if (_packet is ItemInfoWeaponResponsePacket && ((ItemInfoWeaponResponsePacket)_packet).inUniqueNo == item_uid) {
                selectItem = (ItemInfoWeaponResponsePacket)_packet;
            }
        };
        NetManager.inst.packetRecieveEvent += evGetProduct;

        while (selectItem == null) {
            yield return null;
        }

        NetManager.inst.packetRecieveEvent -= evGetProduct;

        if (item_uid == 0) {
            // In the shop buy window, the range is derived from item data plus the weapon type's
            // percentage adjustments of the stat span, truncated to int. For example, minATK 100,
            // maxATK 200, minATKAdj 10 and maxATKAdj 20 give a span of 100, offsets of 10 and 20,
            // and a range of 110 to 220. Magic attack follows the same steps.
            if (isShopBuyWindow) {
                WeaponTypeElement tmpWT = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(type);

                int maxAtkRandomBang;
                int minAtkRandomBang;
                int minAtk;
                int maxAtk;
                minAtk = minAtkRandomBang = maxAtkRandomBang = 0;

                int periodAtk = element.maxATK - element.minATK;
                minAtkRandomBang = (int)(periodAtk * (tmpWT.minATKAdj / 100d));
                maxAtkRandomBang = (int)(periodAtk * (tmpWT.maxATKAdj / 100d));
                minAtk = element.minATK + minAtkRandomBang;
                maxAtk = element.maxATK + maxAtkRandomBang;

                selectItem.inMinATK = minAtk;
                selectItem.inMaxATK = maxAtk;

                int minMAtk;
                int maxMAtk;
                minAtkRandomBang = maxAtkRandomBang = 0;

                int periodMAtk = element.maxMATK - element.minMATK;
                minAtkRandomBang = (int)(periodMAtk * (tmpWT.minMATKAdj / 100d));
                maxAtkRandomBang = (int)(periodMAtk * (tmpWT.maxMATKAdj / 100d));
                minMAtk = element.minMATK + minAtkRandomBang;
                maxMAtk = element.maxMATK + maxAtkRandomBang;

                selectItem.inMinMATK = minMAtk;
                selectItem.inMaxMATK = maxMAtk;
            }
        }

        //현재 장착된 장비를 받아옴
        EquipListResponsePacket eqres = null;
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((_packet) => {
            eqres = _packet;
        }, new EquipListRequestPacket());

        // Weapons have no subkind mapping, so index 0 is used unless the equip window picked a
        // slot.
        int compareEquip = 0;

        if (isEquipWindow) {
            if (m_compareEquipSite >= 0) {
                compareEquip = m_compareEquipSite;
            }
        }

        m_compareEquipSite = -1;

        // Unlike the armor path, the inventory lookup always runs, even when the chosen entry is
        // 0.
        yield return GameSystem.inst.StartCoroutine(GetCompareEquip((_num) => {
            compareItemNo = _num;
        }, item_uid, eqres.inEquipItemList[compareEquip], isAuctionItem));

        ItemInfoWeaponResponsePacket wpPacket = null;

        //비교할 장비가 있을 경우
        if (eqres.inEquipItemList[compareEquip] != 0) {
            bool isRequest = true;
            // For index 1, stats are requested only when the equipped item is found in item data
            // and is a weapon.
            if (compareEquip == 1) {
                ItemElement equipElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(compareItemNo);
                if (equipElement == null || !equipElement.isWeapon) {
                    isRequest = false;
                }
            }

            if (isRequest) {
                yield return NetManager.inst.ExchangePacket<ItemInfoWeaponResponsePacket>((_packet) => {
                    wpPacket = _packet;
                }, new ItemInfoRequestPacket(eqres.inEquipItemList[compareEquip]));
            }
        }

        ItemElement compareElement = null;
        if (compareItemNo != 0) {
            compareElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(compareItemNo);
        }

        // The weapon type given by the caller is passed through, and wpPacket stays null when
        // nothing was requested.
        SetWeaponDescImpl(dst, selectItem, element, type, compareElement, wpPacket, arousalCount);
    }
}
