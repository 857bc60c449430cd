/*
 * Gathers what is needed to show one quest finish item with slots: the shared item definition plus
 * the matching inventory entries, split into bag and garage lists. Each BagUniqueInfo wraps one
 * such entry with its item info, storage flag and weapon or cloth details, and keeps a reference
 * back to its parent info. The parent's display properties read straight from the item definition,
 * while the nested slot properties check the weapon response first and the cloth response second.
 * The per-entry list is not built here; it stays null until a caller assigns it through
 * BagUniqueInfoList.
 */
using System.Collections.Generic;

namespace QuestUtilInfo {
    public class FinishItemMultiSlotInfo {
        /// <summary>
        /// Only read by ToString in this code, where it prefixes the entry list.
        /// </summary>
        private QuestTargetInfo m_target;

        private ItemElement m_itemElement;

        private List<InventoryListResponsePacket.Bag> m_bag_items;

        private List<InventoryListResponsePacket.Bag> m_garage_items;

        private List<BagUniqueInfo> m_bagUniqueInfo;

        public ItemElement ItemElement => m_itemElement;

        public List<InventoryListResponsePacket.Bag> BagItems => m_bag_items;

        public List<InventoryListResponsePacket.Bag> GarageItems => m_garage_items;

        public List<BagUniqueInfo> BagUniqueInfoList {
            get {
                return m_bagUniqueInfo;
            }
            set {
                m_bagUniqueInfo = value;
            }
        }

        public string ItemName => m_itemElement.jpName;

        public string IconPath => m_itemElement.iconPath;

        public byte ItemKind => (byte)m_itemElement.itemKind;

        public bool isWeapon => m_itemElement.isWeapon;

        public bool isArmor => m_itemElement.isArmor;

        public bool isAvatar => m_itemElement.isAvatarWeapon || m_itemElement.isAvatarArmor;

        /// <summary>
        /// True for ordinary weapons and armor and for either avatar kind, so any other item reads
        /// as non-equipment.
        /// </summary>
        public bool isEquip => isWeapon || isArmor || isAvatar;

        /// <summary>
        /// The lists are stored as references, so later changes the caller makes to them show up
        /// here.
        /// </summary>
        public FinishItemMultiSlotInfo(QuestTargetInfo _target, ItemElement _itemElement,
            List<InventoryListResponsePacket.Bag> _bag_items, List<InventoryListResponsePacket.Bag> _garage_items) {
            m_target = _target;
            m_itemElement = _itemElement;
            m_bag_items = _bag_items;
            m_garage_items = _garage_items;
        }

        /// <summary>
        /// Bag entries come first, then garage entries, each followed by a comma and a space; for a
        /// bag entry 12 and a garage entry 34 the result is the target text, then " / no = 12, 34,
        /// ".
        /// </summary>
        public override string ToString() {
            string text = string.Empty;
            text = text + m_target.ToString() + " / no = ";
            foreach (InventoryListResponsePacket.Bag bag_item in m_bag_items) {
                string arg = text;
                InventoryListResponsePacket.Bag bag = bag_item;
                text = arg + bag.itemUniqueNo + ", ";
            }

            foreach (InventoryListResponsePacket.Bag garage_item in m_garage_items) {
                string arg2 = text;
                InventoryListResponsePacket.Bag bag = garage_item;
                text = arg2 + bag.itemUniqueNo + ", ";
            }

            return text;
        }

        public class BagUniqueInfo {
            public FinishItemMultiSlotInfo BaseInfo;

            public InventoryListResponsePacket.Bag BagItem;

            public ItemInfo BagItemInfo;

            public bool isGarage;

            public CommonUtilBase.WeaponUniqueInfos weaponUniqueInfo;

            public CommonUtilBase.ClothUniqueInfos clothUniqueInfo;

            public ItemDescription.ItemDescInfo descInfo;

            public long UniqueID => BagItem.itemUniqueNo;

            public bool Locked => BagItem.locked;

            public int ItemCount => BagItem.itemCount;

            /// <summary>
            /// Uses the weapon details when their packet is set, otherwise the cloth details, and
            /// returns an empty string when neither is set.
            /// </summary>
            public string ElementIconPath {
                get {
                    if (weaponUniqueInfo.wepPacket != null) {
                        return weaponUniqueInfo.ElementIconPath;
                    }

                    if (clothUniqueInfo.clothPacket != null) {
                        return clothUniqueInfo.ElementIconPath;
                    }

                    return string.Empty;
                }
            }

            /// <summary>
            /// Null when there is no item info or neither response packet is present; when both
            /// packets exist, the weapon one wins.
            /// </summary>
            public int[] SlotItemNo {
                get {
                    if (BagItemInfo != null) {
                        if (BagItemInfo.weoinResPacket != null) {
                            return BagItemInfo.weoinResPacket.slot_item_no;
                        }

                        if (BagItemInfo.clothResPacket != null) {
                            return BagItemInfo.clothResPacket.slot_item_no;
                        }
                    }

                    return null;
                }
            }

            /// <summary>
            /// Follows the same weapon-then-cloth order as SlotItemNo and falls back to 0.
            /// </summary>
            public int SlotCap {
                get {
                    if (BagItemInfo != null) {
                        if (BagItemInfo.weoinResPacket != null) {
                            return BagItemInfo.weoinResPacket.slot_cap;
                        }

                        if (BagItemInfo.clothResPacket != null) {
                            return BagItemInfo.clothResPacket.slot_cap;
                        }
                    }

                    return 0;
                }
            }

            /// <summary>
            /// Same lookup order as SlotCap; a result of 0 can mean either that no slots are used
            /// or that there was no packet to read.
            /// </summary>
            public int SlotCnt {
                get {
                    if (BagItemInfo != null) {
                        if (BagItemInfo.weoinResPacket != null) {
                            return BagItemInfo.weoinResPacket.slot_cnt;
                        }

                        if (BagItemInfo.clothResPacket != null) {
                            return BagItemInfo.clothResPacket.slot_cnt;
                        }
                    }

                    return 0;
                }
            }

            public BagUniqueInfo(FinishItemMultiSlotInfo _baseInfo, InventoryListResponsePacket.Bag _bagItem,
                ItemInfo _bagItemInfo, bool _isGarage, CommonUtilBase.WeaponUniqueInfos _weaponUniqueInfo,
                CommonUtilBase.ClothUniqueInfos _clothUniqueInfo, ItemDescription.ItemDescInfo _descInfo) {
                BaseInfo = _baseInfo;
                BagItem = _bagItem;
                BagItemInfo = _bagItemInfo;
                isGarage = _isGarage;
                weaponUniqueInfo = _weaponUniqueInfo;
                clothUniqueInfo = _clothUniqueInfo;
                descInfo = _descInfo;
            }
        }
    }
}
