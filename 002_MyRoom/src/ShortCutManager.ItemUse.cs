/*
 * Keeps the shortcut bar's buttons in step with the character's inventory and equipment, and uses
 * an item picked from a shortcut button. UpdateItemShortCut fetches the inventory and equipment
 * lists from the server one after the other and passes both to AllItemUpdate. AllShortCutUpdate
 * loads only the lists it was not given. It then walks the visible buttons alongside the shortcut
 * slots, starting at the first slot of the shown page, and draws each button according to the
 * current mode. WildPetItemUse asks the server to use the item; on success it lowers the count,
 * redraws matching buttons and restarts cooldowns, and it calls AllItemUseFlag(false) after the
 * result is handled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UGUI;

public partial class ShortCutManager : MonoBehaviour
{
    #region ショートカット

    /// <summary>
    /// The requests run in sequence: inventory first, then equipment. bags stays null if the
    /// inventory callback never runs.
    /// </summary>
    private IEnumerator UpdateItemShortCut()
    {
        InventoryListResponsePacket.Bag[] bags = null;//所持アイテムリストパケット

        yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>(delegate (InventoryListResponsePacket obj)
        {
            bags = obj.inBag;
        }, new InventoryListRequestPacket());

        yield return GetEquipList();

        // m_EqListPacket is read once GetEquipList has finished, the same way AllShortCutUpdate
        // reads it.
        AllItemUpdate(bags, m_EqListPacket);
    }

    /// <summary>
    /// 表示中のショートカットを全て更新する
    /// </summary>
    /// <param name="EqListPacket">装備アイテムリストパケット</param>
    /// <param name="ItemList">所持アイテムリスト</param>
    public IEnumerator AllShortCutUpdate(EquipListResponsePacket EqListPacket, InventoryListResponsePacket.Bag[] ItemList)
    {
        // index is the slot drawn on button 0, and button i shows slot index + i.
        int index = ShortCutGetIndex();

        if (EqListPacket == null)
        {
            yield return GetEquipList();
            EqListPacket = m_EqListPacket;
        }

        if (ItemList == null)
        {
            yield return GetInventoryItemList();
            ItemList = m_ItemList;
            // The first shown slot is read again once the inventory request has finished. The path
            // that loads only equipment keeps the value read before its request.
            index = ShortCutGetIndex();
        }
        else
        {
            // A list passed in by the caller replaces the cached m_ItemList, so later calls that
            // pass null reuse it.
            m_ItemList = ItemList;
        }

        // Modes other than these three leave the buttons untouched, but onUpdateShortCut still
        // fires.
        ShortcutMode checkMode = m_mode;
        if (checkMode == ShortcutMode.Normal)
        {
            // If there were 5 buttons and index were 10, buttons 0 to 4 would show slots 10 to 14.
            // An empty slot, a failed cast, or missing skill, item, emotion or element data clears
            // the button. A slot of any other data type leaves the button as it was.
            for (int i = 0; i < shortcutControllers.Length; i++)
            {
                if (myCharaShortcut.shortcutData[index] == null)
                {
                    shortcutControllers[i].ButtonReset();
                }
                else if (myCharaShortcut.shortcutData[index].shortCutClassType == ShortCutDataType.SKILL)
                {
                    SkillShortcutData sData = myCharaShortcut.shortcutData[index] as SkillShortcutData;
                    if (sData == null || sData.skill == null)
                    {
                        shortcutControllers[i].ButtonReset();
                    }
                    else
                    {
                        // Passes the skill's cooldown window, its equipment data, and whether the
                        // skill is sealed, looked up by its skill item number.
                        shortcutControllers[i].ShortCutSet(sData.skill, sData.skillInfo.textureName, sData.skill.CoolStartTime, sData.skill.CoolEndTime, sData.eqListPacket, sData.eqListbags, sData.eqPacketUseTime, sData.forceNotUseSkillTime, m_sealed_skill_manager.IsSealdSkill(sData.skillInfo.skillItemNo));
                    }
                }
                else if (myCharaShortcut.shortcutData[index].shortCutClassType == ShortCutDataType.ITEM)
                {
                    ItemShortcutData iData = myCharaShortcut.shortcutData[index] as ItemShortcutData;
                    if (iData == null || iData.itemInfo == null)
                    {
                        shortcutControllers[i].ButtonReset();
                    }
                    else
                    {
                        shortcutControllers[i].ShortCutSet(iData.itemInfo, iData.coolStartTime, iData.coolEndTime);
                    }
                }
                else if (myCharaShortcut.shortcutData[index].shortCutClassType == ShortCutDataType.EMOTION)
                {
                    EmotionShortcutData edata = myCharaShortcut.shortcutData[index] as EmotionShortcutData;
                    if (edata != null && edata.emotionEle != null)
                    {
                        shortcutControllers[i].ShortCutSet(edata.emotionEle);
                    }
                    else
                    {
                        shortcutControllers[i].ButtonReset();
                    }
                }
                else if (myCharaShortcut.shortcutData[index].shortCutClassType == ShortCutDataType.SPECIAL)
                {
                    SpecialShortcutData sdata = myCharaShortcut.shortcutData[index] as SpecialShortcutData;
                    if (sdata == null)
                    {
                        shortcutControllers[i].ButtonReset();
                    }
                    else if (sdata.ele != null)
                    {
                        shortcutControllers[i].ShortCutSet(sdata.kind, sdata.ele, m_sealed_skill_manager.IsSealdSkill(sdata.ele.skill_item_no));
                    }
                    else
                    {
                        shortcutControllers[i].ButtonReset();
                    }
                }
                index++;
            }
        }
        else if (checkMode == ShortcutMode.Emotion)
        {
            // Uses the same slot walk over the emotion shortcut set. Only emotion entries are
            // drawn, and anything else clears the button.
            for (int i = 0; i < shortcutControllers.Length; i++)
            {
                EmotionShortcutData adata = myEmotionCharaShortcut.shortcutData[index] as EmotionShortcutData;
                if (adata != null && adata.emotionEle != null)
                {
                    shortcutControllers[i].ShortCutSet(adata.emotionEle);
                }
                else
                {
                    shortcutControllers[i].ButtonReset();
                }
                index++;
            }
        }
        else if (checkMode == ShortcutMode.Boarding)
        {
            // Boarding mode draws from the same first-slot index.
            UpdateBoardingShortCut(index);
        }

        onUpdateShortCut.Invoke(ShortCutIndex);
    }
    #endregion

    #region ショートカットからのアイテム使用
    /// <summary>
    /// ショートカットボタンからアイテムを使用する
    /// </summary>
    /// <param name="in_shortcutButton">使用するショートカットボタン</param>
    public IEnumerator WildPetItemUse(UGUI.SkillTouchButtonController in_shortcutButton)
    {
        // The item comes from the button, so its ID and count are whatever the button was last set
        // with.
        ItemInfo itemInfo = in_shortcutButton.itemInfo;
        InventoryUseResponsePacket m_inventoryUseResPacket = null;

        yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>(delegate (InventoryUseResponsePacket obj)
        {
            m_inventoryUseResPacket = obj;
        }, new InventoryUseRequestPacket(itemInfo.m_itemUniqueID));

        InventoryUseResponsePacket.Result inResult = m_inventoryUseResPacket.inResult;

        if (inResult == InventoryUseResponsePacket.Result.OK)
        {
            Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.ITEM_USE_SUCCESS));

            //使用回数を減らす
            itemInfo.m_itemNum--;

            // Every slot holding the same item number is updated, not only the pressed one. If
            // POKET_ITEM_COUNT were 5, the page started at slot 10, and the item sat in slots 3
            // and 12, slot 3 would be stored but not drawn, and slot 12 would be drawn on button
            // 2.
            List<int> btnIndexs = myCharaShortcut.GetItemIndexs(itemInfo.m_itemNo);

            if (btnIndexs.Count > 0)
            {
                int index = ShortCutGetIndex();
                foreach (int i in btnIndexs)
                {
                    ItemShortcutData iData = null;
                    // Slot data is written back through ShortcutSet even for slots on other pages,
                    // so it is current when that page is shown.
                    if (myCharaShortcut.shortcutData[i] is ItemShortcutData)
                    {
                        iData = (ItemShortcutData)myCharaShortcut.shortcutData[i];
                        iData.itemInfo = itemInfo;
                        myCharaShortcut.ShortcutSet<ItemShortcutData>(i, iData);
                    }

                    // Only slots on the page currently shown have a button; slots on other pages
                    // are skipped, so i - index stays within 0 to POKET_ITEM_COUNT - 1.
                    if (i < index || i >= index + POKET_ITEM_COUNT)
                    {
                        continue;
                    }

                    if (iData != null)
                    {
                        shortcutControllers[i - index].ShortCutSet(iData.itemInfo, iData.coolStartTime, iData.coolEndTime);
                    }
                    else
                    {
                        // A listed slot that does not hold ItemShortcutData has its visible button
                        // cleared.
                        shortcutControllers[i - index].ButtonReset();
                    }
                }
            }

            //優先クエストが、使用するアイテムだった場合に攻略率を表示する
            SceneManager.questProgressManager.SetTargetItemInfo(itemInfo.m_itemNo, -1);

            //全体のクールタイムを更新
            ItemAllSetCoolTime(Time.time, isPvRule, false, null);
        }
        else if (inResult == InventoryUseResponsePacket.Result.NG_NON)
        {
            // NG_NON and NG only post a chat message, leaving the count and buttons as they were.
            // Any other result value posts nothing.
            Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.ITEM_USE_NOT_FOUND));
        }
        else if (inResult == InventoryUseResponsePacket.Result.NG)
        {
            Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.ID_ITEM_USE_ERROR));
        }

        // Reached after every result value, including those with no message.
        AllItemUseFlag(false);
    }
    #endregion
}
