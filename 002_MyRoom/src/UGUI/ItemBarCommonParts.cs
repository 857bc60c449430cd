/*
 * Drives the rank and slot row of an item bar. GetRankIcon sorts the children of a grid into star
 * icons, slot icons and a slash label, and hides them all. After that, the SetSlotIcon, SetInfoEx,
 * SetDescription, SetInfo and Reset entry points turn item data into a rank, a slot layout and an
 * awakening count. Rank and slots go through InternalSetRank and InternalSetSlotIcon, which each
 * end in InternalLateUpdate; it shows the slash only when both rank and slot total are nonzero,
 * and finds, creates or hides the awakening icon. The icon lists are null until GetRankIcon runs,
 * so it must be called first, and as this is a struct each call must target the stored instance,
 * because a copy's changes are lost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public struct ItemBarCommonParts
    {
        /// <summary>
        /// Sprite names: STAR_ICON is set on every star at scan time, while the three slot names
        /// mark a socket that holds an item, an open socket, and a socket beyond the opened count.
        /// </summary>
        private static readonly string STAR_ICON;
        private static readonly string FILL_SLOT_ICON;
        private static readonly string EMPTY_SLOT_ICON;
        private static readonly string LOCK_SLOT_ICON;

        /// <summary>
        /// Filled in child order by GetRankIcon; list position is the star or slot index used by
        /// InternalSetRank and InternalSetSlotIcon.
        /// </summary>
        private List<AtlasImage> starIconList;
        private List<AtlasImage> slotIconList;

        private GridLayoutGroup rankRoot;
        private Text slashText;
        private AtlasImage arosalIcon;

        private int itemRank;
        public int ItemRank => itemRank;

        /// <summary>
        /// Equals slotCap, plus one when a race icon takes the slot after the capacity.
        /// </summary>
        private int totalSlot;
        public int TotalSlot => totalSlot;
        
        /// <summary>
        /// Awakening level; only positive values show the awakening icon.
        /// </summary>
        private int arosalCount;

        #region Public Method
        public void GetRankIcon(GridLayoutGroup rankRoot)
        {
            GetRankIcon(rankRoot, null);
        }

        /// <summary>
        /// Rebuilds both lists from scratch, so calling it again drops earlier references. Children
        /// are matched by substring with the star test first, so a name containing both markers
        /// counts as a star.
        /// </summary>
        public void GetRankIcon(GridLayoutGroup rankRoot, Text slashText)
        {
            // Data override
            this.slashText = slashText;
            this.rankRoot = rankRoot;
            starIconList = new();
            slotIconList = new();

            int childCount = 0;
            if (this.rankRoot)
            {
                childCount = this.rankRoot.transform.childCount;
            }

            for (int i = 0; i < childCount; i++)
            {
                GameObject gameObject = this.rankRoot.transform.GetChild(i).gameObject;

                // ★ Load
                if (gameObject.name.Contains("fixed_rank_icon"))
                {
                    AtlasImage atlasImage = gameObject.GetComponent<AtlasImage>();

                    starIconList.Add(atlasImage);

                    AtlasResources.inst.SetMainSpriteAtlas(atlasImage, STAR_ICON);
                    atlasImage.enabled = false;
                }
                // Slot_icon load
                else if (gameObject.name.Contains("slot_"))
                {
                    AtlasImage atlasImage = gameObject.GetComponent<AtlasImage>();

                    slotIconList.Add(atlasImage);

                    // Default slot icon
                    AtlasResources.inst.SetMainSpriteAtlas(atlasImage, FILL_SLOT_ICON);
                    atlasImage.enabled = false;
                }
                else
                {
                    // The first child whose Text lookup succeeds becomes the slash when none was
                    // passed in; a null result leaves the field open for later children.
                    if (this.slashText == null)
                    {
                        this.slashText = gameObject.GetComponent<Text>();
                    }

                    // Unmatched children are hidden here; InternalLateUpdate reactivates only the
                    // one held as slashText.
                    gameObject.SetActive(false);
                }
            }

            // This tests the parameter, so only a slash passed in by the caller is hidden here;
            // one found among the children was already deactivated in the loop.
            if (slashText != null)
            {
                slashText.gameObject.SetActive(false);
                slashText.enabled = false;
            }
        }

        /// <summary>
        /// Needs GetRankIcon first, since enumerating a null list throws. Hidden icons are tinted
        /// too, so they keep the colour once shown.
        /// </summary>
        public void ChangeColor(Color color)
        {
            if (slashText != null)
            {
                slashText.color = color;
            }

            // 星の色変更
            AtlasImage item;
            
            using List<AtlasImage>.Enumerator enumerator = starIconList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                item = enumerator.Current;
                item.color = color;
            }

            // スロットの色変更
            AtlasImage atlasImage;

            using (IEnumerator<AtlasImage> slotEnumerator = slotIconList.GetEnumerator())
            {
                while (slotEnumerator.MoveNext())
                {
                    atlasImage = slotEnumerator.Current;
                    atlasImage.color = color;
                }
            }
            
            if (arosalIcon != null)
            {
                arosalIcon.color = color;
            }
        }

        /// <summary>
        /// Runs after every rank or slot change. With rank 3 and no slots the slash stays hidden;
        /// it appears once both values are nonzero.
        /// </summary>
        private void InternalLateUpdate()
        {
            if (slashText != null)
            {
                bool enabled = itemRank != 0 && totalSlot != 0;
                this.slashText.gameObject.SetActive(enabled);
                this.slashText.enabled = enabled;
            }

            // A missing root leaves the awakening icon unset.
            Transform transform = rankRoot != null ? rankRoot.transform.Find("arosal_rank_anchor") : null;
            this.arosalIcon = transform != null ? transform.GetComponent<AtlasImage>() : null;

            // The icon is built only on demand: an item with no awakening never adds the child,
            // and later calls find it by name instead of creating a second one.
            if (arosalCount > 0 && arosalIcon == null && rankRoot != null)
            {
                this.arosalIcon = CreateAtlasImage(AtlasResources.inst.main_atlas1, "icon_arousal", rankRoot.gameObject, "arosal_rank_anchor");
                // Assigns the awakening sprite to the newly created image.
                AtlasResources.inst.SetMainSpriteAtlas(this.arosalIcon, "icon_arousal");
            }

            if (arosalIcon != null)
            {
                this.arosalIcon.gameObject.SetActive(arosalCount > 0);
                this.arosalIcon.enabled = (arosalCount > 0);
            }
        }

        /// <summary>
        /// Makes a disabled image on the UI layer; SetParent with false keeps its local transform
        /// values rather than its world position.
        /// </summary>
        private AtlasImage CreateAtlasImage(UIAtlas atlas, string spriteName, GameObject parent, string objName)
        {
            GameObject obj = new GameObject(objName);
            obj.layer = TorrelixLayerMask.inst.UI;

            AtlasImage atlasImage = null;

            atlasImage = obj.AddComponent<AtlasImage>();
            AtlasResources.inst.SetMainSpriteAtlas(arosalIcon, "icon_arousal");
            atlasImage.gameObject.name = objName;
            atlasImage.enabled = false;

            atlasImage.transform.SetParent(parent.transform, false);

            return atlasImage;
        }
        #endregion

        #region Rank
        /// <summary>
        /// CalcRankIconIndex picks a star sprite tier, and starCount is what remains of the rank
        /// past the full tiers below it; if LankDispMax were 5 and rank 7 gave tier 1, two stars
        /// with tier 1's sprite would show.
        /// </summary>
        private void InternalSetRank(int rank)
        {
            itemRank = rank;

            // Icon切り替え
            int iconIdx = ItemData.CalcRankIconIndex(rank);
            int starCount = itemRank - ItemData.LankDispMax * iconIdx;
            for (int i = 0; i < starIconList.Count; i++)
            {
                // Stars beyond the visible count are hidden, so fewer star objects than starCount
                // simply clips the display.
                if (i < starCount)
                {
                    starIconList[i].gameObject.SetActive(true);
                    starIconList[i].enabled = true;
                    starIconList[i].spriteName = ItemData.LankIconName[iconIdx];
                }
                else
                {
                    starIconList[i].gameObject.SetActive(false);
                    starIconList[i].enabled = false;
                }
            }

            // Refreshes slash and awakening state, since itemRank feeds the slash test.
            InternalLateUpdate();
        }
        #endregion

        #region SlotIcon
        public void SetSlotIcon(ItemDescription.ItemDescInfo dec)
        {
            // A null slot list means no socket contents, so opened slots show as empty.
            InternalSetSlotIcon(dec.slotCap, dec.slotCnt, dec.slotInfo != null ? dec.slotInfo.ToArray() : null, dec.raceType);
        }

        public void SetSlotIcon(ItemInfoClothingResponsePacket data, int raceType, int slotCap)
        {
            InternalSetSlotIcon(slotCap, data.slot_cnt, data.slot_item_no, raceType);
        }

        public void SetSlotIcon(ItemInfoWeaponResponsePacket data, int raceType, int slotCap)
        {
            InternalSetSlotIcon(slotCap, data.slot_cnt, data.slot_item_no, raceType);
        }

        public void SetSlotIcon(CommonUtilBase.WeaponUniqueInfos weapon)
        {
            var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(weapon.BagItem.itemNo);
            // Master item data wins over the packet's capacity when the item number is found.
            int slotCap = itemElement != null ? itemElement.slot_cap : weapon.wepPacket.slot_cap;
            InternalSetSlotIcon(slotCap, weapon.wepPacket.slot_cnt, weapon.wepPacket.slot_item_no, weapon.BagItem.monster_type);
        }

        public void SetSlotIcon(CommonUtilBase.ClothUniqueInfos cloth)
        {
            var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(cloth.BagItem.itemNo);
            int slotCap = itemElement != null ? itemElement.slot_cap : cloth.clothPacket.slot_cap;
            InternalSetSlotIcon(slotCap, cloth.clothPacket.slot_cnt, cloth.clothPacket.slot_item_no, cloth.BagItem.monster_type);
        }

        public void SetSlotIcon(int slotCap, int slotCnt)
        {
            // A zero-filled array marks every opened slot as empty, the same as passing null
            // would.
            InternalSetSlotIcon(slotCap, slotCnt, new int[slotCnt], 0);
        }

        /// <summary>
        /// Slots below slotCap are shown: those below slotCnt are filled or empty according to
        /// slotInfo, and the rest are locked; slots from slotCap on are hidden. Example: cap 3,
        /// count 2, info {5,0}, race 2 gives filled, empty, locked, then slot 3 shows the race icon
        /// and totalSlot is 4. slotInfo needs an entry for each opened slot that is shown, and the
        /// list needs more than slotCap entries when a race is set, or indexing throws.
        /// </summary>
        private void InternalSetSlotIcon(int slotCap, int slotCnt = 0, int[] slotInfo = null, int raceType = 0)
        {
            totalSlot = slotCap;
            if (raceType != 0)
            {
                totalSlot++;
            }

            for (int i = 0; i < slotIconList.Count; i++)
            {
                if (i >= slotCap)
                {
                    slotIconList[i].gameObject.SetActive(false);
                    slotIconList[i].enabled = false;
                    continue;
                }

                slotIconList[i].gameObject.SetActive(true);
                slotIconList[i].enabled = true;

                if (slotInfo != null)
                {
                    slotIconList[i].spriteName = ((i < slotCnt) ? ((slotInfo[i] != 0) ? FILL_SLOT_ICON : EMPTY_SLOT_ICON) : LOCK_SLOT_ICON);
                }
                else
                {
                    slotIconList[i].spriteName = ((i < slotCnt) ? EMPTY_SLOT_ICON : LOCK_SLOT_ICON);
                }
            }

            // Overrides the hidden slot right after the capacity; with slotCap 0 and a race, this
            // becomes slot 0.
            if (totalSlot != 0 && raceType != 0)
            {
                slotIconList[totalSlot - 1].spriteName = DispItemBarBase.RaceIconPash[raceType];
                slotIconList[totalSlot - 1].gameObject.SetActive(true);
                slotIconList[totalSlot - 1].enabled = true;
            }

            InternalLateUpdate();
        }
        #endregion
        
        #region DirectSet

        /// <summary>
        /// Zero capacity hides every slot, and a zero rank hides the slash and, with arosalCount
        /// zero, the awakening icon.
        /// </summary>
        public void Reset()
        {
            arosalCount = 0;
            InternalSetRank(0);
            InternalSetSlotIcon(0, 0, null);
        }
        /// <summary>
        /// Rank shows only for upgradable equipment known to the master data; an unknown item gets
        /// rank 0 but keeps the capacity from info.
        /// </summary>
        public void SetInfoEx(FullItemInfo info, int raceType = 0)
        {
            arosalCount = info.arousal_count ?? 0;

            ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.item_no);

            int rank = 0;
            if (itemElement != null)
            {
                if (itemElement.isUpgradePossibleEquipType)
                {
                    rank = itemElement.itemLv;
                }
            }

            InternalSetRank(rank);

            int slotCap = info.slot_capcity;

            // A master capacity of zero overrides whatever the info reports, so such items show no
            // slots.
            if (itemElement != null && itemElement.slot_cap == 0)
            {
                slotCap = 0;
            }

            InternalSetSlotIcon(slotCap, info.slot_amount, info.extend_item_noS, raceType);
        }

        /// <summary>
        /// info.Value is read before any HasValue test, so a null argument throws; callers must
        /// pass a bag.
        /// </summary>
        public void SetInfoEx(InventoryListResponsePacket.Bag? info, int slotCap, int slotCnt, int[] slotInfo)
        {
            arosalCount = info.Value.arousal_count ?? 0;
            ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.Value.itemNo);

            int rank = 0;
            if (itemElement != null)
            {
                if (itemElement.isUpgradePossibleEquipType)
                {
                    rank = itemElement.itemLv;
                }
            }

            InternalSetRank(rank);

            int raceType = info.HasValue ? info.Value.monster_type : 0;

            if (itemElement != null && itemElement.slot_cap == 0)
            {
                slotCap = 0;
            }

            InternalSetSlotIcon(slotCap, slotCnt, slotInfo, raceType);
        }

        public void SetInfoEx(InventoryListResponsePacket.Bag info)
        {
            // Capacity 0 hides all sockets, but a nonzero monster_type still puts its race icon in
            // slot 0 and makes totalSlot 1.
            SetInfoEx(info, 0, 0, null);
        }

        public void SetInfoEx(CommonUtilBase.WeaponUniqueInfos weapon)
        {
            SetInfoEx(weapon.BagItem, weapon.wepPacket.slot_cap, weapon.wepPacket.slot_cnt, weapon.wepPacket.slot_item_no);
        }

        public void SetInfoEx(CommonUtilBase.ClothUniqueInfos cloth)
        {
            SetInfoEx(cloth.BagItem, cloth.clothPacket.slot_cap, cloth.clothPacket.slot_cnt, cloth.clothPacket.slot_item_no);
        }

        public void SetInfoEx(EquipEvolutionMenu.EvolutionRecipeInfo info)
        {
            SetInfoEx(info.item, info.slotCap, info.slotCnt, info.slotList.ToArray());
        }

        public void SetInfoEx(EquipLvUnlimitWindow.LvUnlimitInitInfo info)
        {
            SetInfoEx(info.bag, info.slotCap, info.slotCnt, info.slotInfo);
        }

        public void SetInfoEx(QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo info)
        {
            SetInfoEx(info.BagItem, info.SlotCap, info.SlotCnt, info.SlotItemNo);
        }

        /// <summary>
        /// Values come straight from the description, with no master data lookup or capacity
        /// override.
        /// </summary>
        public void SetDescription(ItemDescription.ItemDescInfo dec)
        {
            arosalCount = dec.arosalCount ?? 0;
            InternalSetRank(dec.itemRank);
            InternalSetSlotIcon(dec.slotCap, dec.slotCnt, dec.slotInfo?.ToArray(), dec.raceType);
        }

        /// <summary>
        /// Clears the slots, so a later InternalSetSlotIcon call is needed to show any.
        /// </summary>
        public void SetInfo(ItemElement m_Element, bool enable_pet_special = false)
        {
            arosalCount = 0;

            InternalSetRank(m_Element.isUpgradePossibleEquipType ? m_Element.itemLv : 0);
            InternalSetSlotIcon(0, 0, null);

            // For pets, the pet table's rank replaces the item level set just above when the pet
            // is found.
            if (enable_pet_special && m_Element.isPet)
            {
                PetsElement petsElement = GlobalResources.GLOBAL_RESOURCES.petsData.find(m_Element.generalValue1);
                if (petsElement != null)
                {
                    InternalSetRank(petsElement.rank);
                }
            }
        }

        public void SetInfo(ItemElement m_Element, int slotCap, int slotCnt)
        {
            SetInfo(m_Element);
            // SetInfo cleared the slots first; this redraws them with every opened slot empty.
            InternalSetSlotIcon(slotCap, slotCnt, new int[slotCnt], 0);
        }

        public void SetInfo(ItemElement m_Element, int total_slot)
        {
            SetInfo(m_Element);
            // A count of 0 makes every shown slot locked.
            InternalSetSlotIcon(total_slot, 0, null, 0);
        }
        #endregion
    }
}
