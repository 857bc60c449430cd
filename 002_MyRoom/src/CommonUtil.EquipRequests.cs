/*
 * Coroutine helpers that fetch item, equipment and inventory data from the server through
 * NetManager and pass the results to caller callbacks. Both GetItemInfo variants subscribe a
 * handler to packetRecieveEvent, send a request, yield each frame until a matching clothing packet
 * arrives, then unsubscribe. EquipPutOn runs GetEquipPoint and GetEquipList first when the caller
 * leaves the point or equip list unset, then sends a put-on request through ExchangePacket.
 * PacketEmitStandby runs a command exchange on NetManager and reports a TimeoutException when no
 * response was delivered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CommonUtil : CommonApiBase
{
    /// <summary>指定したユニークNoアイテムの情報表示番号を取得</summary>
    public static IEnumerator GetItemInfo(long uid, Action<long, ItemInfoClothingResponsePacket> dst)
    {
        // The lambda below captures this local and uses it to pick out the reply to this request.
        long unique_id = uid;
        ItemInfoClothingResponsePacket clothRes = null;

        // レスポンス
        PacketRecieveHandler packetRecieveHandler = new PacketRecieveHandler((PacketType packetType, ResponsePacket packet) => {
            // Other packet types, and clothing packets for a different unique number, are ignored,
            // so replies for other items do not end this wait.
            if (packet is ItemInfoClothingResponsePacket)
            {
                if (((ItemInfoClothingResponsePacket)packet).inUniqueNo == unique_id)
                {
                    clothRes = (ItemInfoClothingResponsePacket)packet;
                }
            }
        });

        // The handler is registered before the send, so a reply that arrives at once is still
        // seen.
        NetManager.inst.packetRecieveEvent += packetRecieveHandler;
        NetManager.inst.SendPacket(new ItemInfoRequestPacket(unique_id), true);
        // There is no time limit: the loop yields one frame at a time until the handler sets
        // clothRes.
        while (clothRes == null)
        {
            yield return null;
        }
        // Once the match is found, later packets no longer reach this closure.
        NetManager.inst.packetRecieveEvent -= packetRecieveHandler;

        dst?.Invoke(unique_id, clothRes);
        clothRes = null;
    }

    /// <summary>指定した表示Noアイテムの情報表示番号を取得</summary>
    public static IEnumerator GetItemInfo(long uid, long display_no, Action<long, ItemInfoClothingResponsePacket> dst)
    {
        long unique_id = uid;
        ItemInfoClothingResponsePacket clothRes = null;

        // レスポンス
        PacketRecieveHandler packetRecieveHandler = new PacketRecieveHandler((PacketType packetType, ResponsePacket packet) => {
            if (packet is ItemInfoClothingResponsePacket)
            {
                if (((ItemInfoClothingResponsePacket)packet).inUniqueNo == unique_id)
                {
                    clothRes = (ItemInfoClothingResponsePacket)packet;
                }
            }
        });

        NetManager.inst.packetRecieveEvent += packetRecieveHandler;
        // The request also carries display_no, but the reply is still matched on inUniqueNo alone.
        NetManager.inst.SendPacket(new AuctionItemDetailRequest(unique_id, display_no), true);
        while (clothRes == null)
        {
            yield return null;
        }
        NetManager.inst.packetRecieveEvent -= packetRecieveHandler;

        dst?.Invoke(unique_id, clothRes);
        clothRes = null;
    }

    /// <summary>
    /// 指定した装備品IDから、装備品を装備してよい装備ポジションを取得
    /// </summary>
    public static IEnumerator GetEquipPoint(Action<EquipPutOnRequestPacket.EquipPoint> ret, int equipItemNo, InventoryListResponsePacket.Bag[] bag_items)
    {
        // Every case assigns the point, so this start value is kept only on the subkind 4 branch
        // of kind 7, which returns WEAPON_MAIN.
        EquipPutOnRequestPacket.EquipPoint point = EquipPutOnRequestPacket.EquipPoint.WEAPON_MAIN;
        ItemElement equip_item = GlobalResources.GLOBAL_RESOURCES.itemData.find(equipItemNo);

        // Kinds 2 and 6 map to the main weapon slot, and kinds 3 and 7 with subkind 52 map to the
        // sub weapon slot. Everything else maps to AUTO except kind 7 with subkind 4; for example,
        // kind 3 with subkind 4 gives AUTO.
        switch (equip_item.itemKind)
        {
            case 2:
            case 6:
                point = EquipPutOnRequestPacket.EquipPoint.WEAPON_MAIN;
                break;
            case 3:
                if (equip_item.itemsubKind == 52)
                {
                    point = EquipPutOnRequestPacket.EquipPoint.WEAPON_SUB;
                }
                else if (equip_item.itemsubKind == 4)
                {
                    point = EquipPutOnRequestPacket.EquipPoint.AUTO;
                }
                else
                {
                    point = EquipPutOnRequestPacket.EquipPoint.AUTO;
                }
                break;
            case 7:
                if (equip_item.itemsubKind == 52)
                {
                    point = EquipPutOnRequestPacket.EquipPoint.WEAPON_SUB;
                }
                else if (equip_item.itemsubKind == 4)
                {
                    // The fetched list is discarded; this branch only waits for the request and
                    // leaves the point at WEAPON_MAIN.
                    yield return GetEquipList((list) => { });
                }
                else
                {
                    point = EquipPutOnRequestPacket.EquipPoint.AUTO;
                }
                break;
            case 4:
            case 5:
                point = EquipPutOnRequestPacket.EquipPoint.AUTO;
                break;
            default:
                point = EquipPutOnRequestPacket.EquipPoint.AUTO;
                break;
        }

        // For kind 7 with subkind 4, this runs only after the equip list request has completed.
        ret.Invoke(point);
    }

    /// <summary>
    /// 装備品を装備する
    /// </summary>
    public static IEnumerator EquipPutOn(Action<EquipPutOnResponsePacket> ret, InventoryListResponsePacket.Bag equip_bag, InventoryListResponsePacket.Bag[] bag_items, EquipPutOnRequestPacket.EquipPoint? point = null, EquipListResponsePacket EqListPacket = null)
    {
        // This default result, with inResult 0, is what the caller receives when the put-on
        // request below is skipped.
        EquipPutOnResponsePacket equipPutOnResPacket = new EquipPutOnResponsePacket();
        equipPutOnResPacket.inResult = 0;

        if (!point.HasValue)
        {
            // The lambda writes into the nullable parameter, so point has a value by the time
            // point.Value is read below.
            yield return GetEquipPoint((EquipPutOnRequestPacket.EquipPoint equipPoint) => point = equipPoint, equip_bag.itemNo, bag_items);
        }

        if (EqListPacket == null)
        {
            // The lambda replaces the parameter, so a caller-supplied list saves this round trip.
            yield return GetEquipList((list) => EqListPacket = list);
        }

        InventoryListResponsePacket.Bag? equipped_bag = null;
        ItemElement equipped_item = null;
        // Only the first entry of inEquipItemList is treated as the current item, and it is looked
        // up in bag_items by unique number.
        long equipItemUID = EqListPacket.inEquipItemList[0];
        for (int i = 0; i < bag_items.Length; ++i)
        {
            var bag = bag_items[i];
            if (bag.itemUniqueNo == equipItemUID)
            {
                equipped_bag = bag;
                break;
            }
        }

        // When that unique number is not in bag_items, equipped_item stays null.
        if (equipped_bag != null)
        {
            equipped_item = GlobalResources.GLOBAL_RESOURCES.itemData.find(equipped_bag.Value.itemNo);
        }

        // The request is skipped only for WEAPON_SUB when the current item is missing or not
        // dualEquip. For example, WEAPON_SUB with a current item whose dualEquip is false sends
        // nothing and returns the default result.
        if (point != EquipPutOnRequestPacket.EquipPoint.WEAPON_SUB || (equipped_item != null && equipped_item.dualEquip))
        {
            yield return NetManager.inst.ExchangePacket<EquipPutOnResponsePacket>((dst) => equipPutOnResPacket = dst, new EquipPutOnRequestPacket(equip_bag.itemUniqueNo, (int)point.Value));
        }

        ret.Invoke(equipPutOnResPacket);
    }

    /// <summary>
    /// 倉庫アイテム一覧を取得
    /// </summary>
    public static IEnumerator ListupInventoryItem(bool isLockItem, Action<List<InventoryListResponsePacket.Bag>, List<InventoryListResponsePacket.Bag>> dst)
    {
        List<InventoryListResponsePacket.Bag> bagList = new List<InventoryListResponsePacket.Bag>();
        yield return CommonApi.GetInventoryItemListStart((inInventoryListResponsePacket) => 
        {
            // The packet's list replaces the empty default, so the caller sees whatever the server
            // returned.
            bagList = new List<InventoryListResponsePacket.Bag>(inInventoryListResponsePacket.inBag);
        });

        // The garage request runs either way, but its list is kept only when isLockItem is true;
        // otherwise an empty list is passed on.
        List<InventoryListResponsePacket.Bag> garageList = new List<InventoryListResponsePacket.Bag>();
        yield return CommonApi.ListupGarageStart((list, total) => {
            if (isLockItem)
            {
                garageList = new List<InventoryListResponsePacket.Bag>(list);
            }
        });

        // The inventory list comes first and the garage list second.
        dst.Invoke(bagList, garageList);
    }

    /// <summary>
    /// コマンド (command と空白区切りの args) を送り、T の応答を dst に渡す。
    /// 応答が来なかったときは onError に TimeoutException を渡す。
    /// </summary>
    public static Coroutine PacketEmitStandby<T>(string command, string[] args, Action<T> dst, Func<Exception, object> onError) where T : ResponsePacket
    {
        NetManager nm = NetManager.inst;
        // The args are joined with single spaces, so command "x" with args {"a","b"} sends "a b".
        // The coroutine is started on NetManager rather than on the caller.
        return nm.StartCoroutine(PacketEmitStandbyTask(nm, new CommandRequestPacket(command, string.Join(" ", args)), dst, onError));
    }

    /// <summary>
    /// コマンドを送り、応答の引数 (空白区切り) を dst に渡す。
    /// 応答が来なかったときは onError に TimeoutException を渡す。
    /// </summary>
    public static Coroutine PacketEmitStandby(string command, string[] args, Action<string[]> dst, Func<Exception, object> onError = null)
    {
        // The reply's all_args is split on single spaces, so "a b" yields {"a","b"} and an empty
        // string yields one empty element.
        return PacketEmitStandby<CommandPacket>(command, args, packet => dst(packet.all_args.Split(' ')), onError);
    }

    private static IEnumerator PacketEmitStandbyTask<T>(NetManager nm, CommandRequestPacket request, Action<T> dst, Func<Exception, object> onError) where T : ResponsePacket
    {
        // This flag records whether ExchangePacket invoked the callback before it finished.
        bool received = false;
        yield return nm.ExchangePacket<T>(response =>
        {
            received = true;
            dst(response);
        }, request);
        // The return value of onError is not used, and a null onError leaves a missing reply
        // unreported.
        if (!received && onError != null)
        {
            // The exception message is the command that received no reply.
            onError(new TimeoutException(request.command));
        }
    }
}
