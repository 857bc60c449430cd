/*
 * Draws one row of the equipment upgrade list. Assigning MetaData fills the child item bar from a
 * BarMetaData. A row with no upgrade count gets a no-upgrade text. Any other row shows the item
 * along with its lock, equipped and case state.
 */
using UnityEngine;

public class EquipEvolutionEquipSelectBar : HighlightBarBase
{
    [SerializeField]
    private ItemBarBase m_item_bar;

    private BarMetaData m_meta_data;

    public override object MetaData
    {
        set
        {
            this.m_meta_data = (BarMetaData)value;
            // A row with neither weapon nor clothing info has item_level 0, so it shows the
            // no-upgrade text and stops here. The window's placeholder rows are built this way
            // too.
            if (m_meta_data.item_level <= 0)
            {
                m_item_bar.NoItemModeAndSetText(StringTable.GetStringTable(StringTable.TableData.SetItem_NoUpgrade));
                return;
            }
            m_item_bar.SetItem(m_meta_data.item_info);
            // Clothing-specific details are added only when there is no weapon info.
            if (m_meta_data.weapon_info == null && m_meta_data.clothing_info != null)
            {
                m_item_bar.SetClothUniqueInfo(m_meta_data.item_info, m_meta_data.clothing_info);
            }
            // A locked item shows the key sprite and is darkened below; the E mark follows the
            // equipped flag.
            m_item_bar.KeySprite.enabled = m_meta_data.item_info.locked;
            m_item_bar.Emark.enabled = m_meta_data.is_equipped;
            if (m_meta_data.item_info.locked)
            {
                m_item_bar.ChangeDark();
            }
            // Items in a case get their icon path set directly from the item's row.
            if (m_meta_data.is_InCase)
            {
                m_item_bar.SetItemIconPath(GlobalResources.GLOBAL_RESOURCES.itemData.find(m_meta_data.item_info.itemNo).iconPath);
            }
        }
        get
        {
            return m_meta_data;
        }
    }

    public class BarMetaData
    {
        public InventoryListResponsePacket.Bag item_info;
        public ItemInfoWeaponResponsePacket weapon_info;
        public ItemInfoClothingResponsePacket clothing_info;
        public bool is_equipped;
        public bool is_InCase;

        /// <summary>
        /// Takes the upgrade count from weapon info first, then clothing info, else 0. For example,
        /// weapon info with inUpgradeCount 3 gives 3 even when clothing info is also set.
        /// </summary>
        public int item_level
        {
            get
            {
                if (weapon_info != null)
                {
                    return weapon_info.inUpgradeCount;
                }
                else if (clothing_info != null)
                {
                    return clothing_info.inUpgradeCount;
                }
                return 0;
            }
        }
    }
}
