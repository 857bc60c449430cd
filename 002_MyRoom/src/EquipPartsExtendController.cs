/*
 * Resolves a named constant to an item number, looks up that item's definition, searches inventory
 * bags for it, and sends a use request over the network. The lookup and search methods report
 * through a callback invoked before they return, while the use request reports once the packet
 * exchange answers.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// 装備パーツを強化するコントローラー
/// </summary>
public class EquipPartsExtendController
{
    /// <summary>
    /// 強化可能かを確認する
    /// </summary>
    public void CanExtendParts(System.Action<bool, ItemElement> result, string constName)
    {
        // The constant table comes from global resources, so a missing constant name yields null
        // and is reported as false with no item.
        ConstElement maxExtendValue = GetConst(GlobalResources.GLOBAL_RESOURCES.constData, constName);

        if(maxExtendValue == null)
        {
            result.Invoke(false, null);
            return;
        }

        // Only the first value string is used as the item number; text that is not an integer
        // makes int.Parse throw instead of reporting false.
        int itemNo = int.Parse(maxExtendValue.value[0]);

        // A zero or negative number is treated as no item configured.
        if(itemNo <= 0)
        {
            result.Invoke(false, null);
            return;
        }

        ItemElement extendItemData = GetItem(GlobalResources.GLOBAL_RESOURCES.itemData, itemNo);

        if(extendItemData == null)
        {
            result.Invoke(false, null);
            return;
        }

        result.Invoke(true, extendItemData);
    }

    /// <summary>
    /// 強化するアイテムを持っているかを確認する
    /// </summary>
    public void HaveExtendItem(System.Action<bool,InventoryListResponsePacket.Bag?> result, InventoryListResponsePacket.Bag[] itemList, int extendItemNo)
    {
        InventoryListResponsePacket.Bag? bub = null;

        // Only the first bag whose itemNo matches is reported, so later duplicates are ignored; an
        // empty array reports false with a null bag.
        for(int i = 0; i < itemList.Length; i++)
        {
            if (itemList[i].itemNo != extendItemNo)
            {
                continue;
            }

            bub = itemList[i];
            result.Invoke(true, bub);

            return;
        }

        result.Invoke(false, bub);
        return;
    }

    /// <summary>
    /// Same first-match search as the array overload, over a List.
    /// </summary>
    public void HaveExtendItem(System.Action<bool,InventoryListResponsePacket.Bag?> result, List<InventoryListResponsePacket.Bag> itemList, int extendItemNo)
    {
        InventoryListResponsePacket.Bag? bub = null;

        for (int i = 0; i < itemList.Count; i++)
        {
            InventoryListResponsePacket.Bag targetBag = itemList[i];

            if(targetBag.itemNo != extendItemNo)
            {
                continue;
            }

            bub = itemList[i];
            result.Invoke(true, bub);

            return;
        }

        result.Invoke(false, bub);
        return;
    }

    /// <summary>
    /// 強化するアイテムを使用して、強化する
    /// </summary>
    public UnityEngine.Coroutine UsePartsExtensionItem(System.Action<InventoryUseResponsePacket> result, long extendItemNo)
    {
        // The returned coroutine lets a caller yield until the response arrives, at which point
        // the callback receives it.
        return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>((dst) =>
        {
            result.Invoke(dst);
        }, CreatePacket(extendItemNo));
    }

    private ConstElement GetConst(ConstData constData, string constName)
    {
        return constData.Find(constName);
    }

    private ItemElement GetItem(ItemData itemData, int itemNo)
    {
        return itemData.find(itemNo);
    }

    private InventoryUseRequestPacket CreatePacket(long bagNo)
    {
        return new InventoryUseRequestPacket(bagNo);
    }
}
