/*
 * Drives the rank stars, gem slot icons, separator label and arousal icon that sit as children of
 * one UIGrid in an item bar. GetRankIcon must run first: it splits the grid's children into star
 * and slot sprite lists by name, picks up a separator label and hides everything. The SetInfo,
 * SetInfoEx, SetDescription and SetSlotIcon overloads gather rank, slot capacity, opened slot
 * count, socketed item numbers, race type and arousal count from different item sources and pass
 * them to InternalSetRank and InternalSetSlotIcon. Both of those end in InternalLateUpdate, which
 * toggles the separator and arousal icon and lays the grid out again. Because this is a struct,
 * changes only land on the copy the methods are called on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public struct ItemBarCommonParts
{
    /// <summary>
    /// Per-slot sprites chosen in InternalSetSlotIcon: a slot holding an item, an opened empty
    /// slot, and a slot beyond the opened count.
    /// </summary>
    private const string FILL_SLOT_ICON  = "Jewel_yellow";
    private const string EMPTY_SLOT_ICON = "Jewel_space"; 
    private const string LOCK_SLOT_ICON  = "key";

    /// <summary>
    /// Sprite from main_atlas1 used when the arousal icon has to be created under the grid.
    /// </summary>
    private const string AROSAL_SPRITE_NAME = "arosal_icon";



    /// <summary>
    /// Filled by GetRankIcon in child order; the first dispCount entries are shown for a rank.
    /// </summary>
    private List<UISprite> m_StarIconList;

    private List<UISprite> m_SlotIconList;

    /// <summary>
    /// Parent of every icon; it is re-sorted and repositioned after each update.
    /// </summary>
    private UIGrid  m_RankRoot;

    /// <summary>
    /// Either passed in by the caller or taken from the first grid child that is neither a star nor
    /// a slot.
    /// </summary>
    private UILabel m_SlashLabel;

    /// <summary>
    /// Looked up again by name in every InternalLateUpdate, so ChangeColor only reaches it once a
    /// rank or slot update has run.
    /// </summary>
    private UISprite    m_ArosalIcon;

    private int         m_ItemRank;

    /// <summary>
    /// Slot capacity, plus one when a race icon takes an extra slot.
    /// </summary>
    private int         m_TotalSlot;

    private int         m_ArosalCount;

    public int ItemRank { get { return m_ItemRank; } }

    public int TotalSlot { get { return m_TotalSlot; } }

    /// <summary>
    /// Without a separator argument, the separator is searched for among the grid's children.
    /// </summary>
    public void GetRankIcon( UIGrid rankRoot )
    {

        GetRankIcon( rankRoot, null );

    }

    /// <summary>
    /// Must be called before any other method, since it creates the lists that the rest of the
    /// struct iterates.
    /// </summary>
    public void GetRankIcon( UIGrid rankRoot, UILabel slashLabel )
    {

        m_SlashLabel = slashLabel;

        m_RankRoot   = rankRoot;

        m_StarIconList = new List<UISprite>();

        m_SlotIconList = new List<UISprite>();

        if( rankRoot != null )
        {

            for( int i= 0, length = rankRoot.transform.childCount; i < length; i++ )
            {

                GameObject work = rankRoot.transform.GetChild( i ).gameObject;

                if( work.name.Contains( DispItemBarBase.STAR_ICON ) )
                {

                    UISprite starIcon = work.GetComponent<UISprite>();

                    m_StarIconList.Add( starIcon );

                    starIcon.enabled = false;
                }
                else if( work.name.Contains( DispItemBarBase.SLOT_ICON ) )
                {

                    UISprite slotIcon = work.GetComponent<UISprite>();

                    m_SlotIconList.Add( slotIcon );

                    slotIcon.enabled = false;

                }
                else if( m_SlashLabel == null )
                {

                    // GetComponent can return null here, and then the next unmatched child is
                    // tried; a label found this way is also hidden by the SetActive below.
                    m_SlashLabel = work.GetComponent<UILabel>();

                }

                // Every child starts hidden, unmatched ones included; later updates re-enable only
                // the icons they need.
                work.SetActive( false );

            }

        }

        // Only a caller-supplied label is hidden here; one found among the children was already
        // deactivated with its GameObject.
        if( slashLabel != null )
        {

            slashLabel.gameObject.SetActive( false );

            slashLabel.enabled = false;

        }

    }

    /// <summary>
    /// Needs GetRankIcon to have run, because the foreach loops read the icon lists it creates.
    /// </summary>
    public void ChangeColor( Color color )
    {

        if( m_SlashLabel != null )
        {

            m_SlashLabel.color = color;

        }

        foreach( UISprite starIcon in m_StarIconList )
        {

            starIcon.color = color;

        }

        foreach( UISprite slotIcon in m_SlotIconList )
        {

            slotIcon.color = color;

        }

        if( m_ArosalIcon != null )
        {

            m_ArosalIcon.color = color;

        }

    }

    void InternalLateUpdate()
    {

        if( m_SlashLabel != null )
        {

            // For example, an item with rank 0 or with no slots shows no separator.
            bool slashActive = m_ItemRank != 0 && m_TotalSlot != 0;

            m_SlashLabel.gameObject.SetActive( slashActive );

            m_SlashLabel.enabled = slashActive;

        }

        Transform arosalTrans = m_RankRoot != null ? m_RankRoot.transform.Find( DispItemBarBase.AROSAL_ICON ) : null;

        m_ArosalIcon = arosalTrans != null ? arosalTrans.GetComponent<UISprite>() : null;

        // Creates the arousal icon only when one is needed and none exists yet, named so that the
        // Find above locates it next time.
        if( m_ArosalCount > 0 && m_ArosalIcon == null && m_RankRoot != null )
        {

            m_ArosalIcon = UGUI.UIUtil.CreateUISprite( AtlasResources.inst.main_atlas1, AROSAL_SPRITE_NAME, m_RankRoot.gameObject, DispItemBarBase.AROSAL_ICON );

            m_ArosalIcon.depth = 2;

            // Sized to one grid cell so it lines up with the star and slot icons.
            m_ArosalIcon.transform.localScale = new Vector3( m_RankRoot.cellWidth, m_RankRoot.cellHeight, 1f );

        }

        if( m_ArosalIcon != null )
        {

            m_ArosalIcon.gameObject.SetActive( m_ArosalCount > 0 );

            m_ArosalIcon.enabled = m_ArosalCount > 0;

        }

        // Runs after the visibility changes above, so the grid lays out the icons as they are now
        // shown.
        if( m_RankRoot != null )
        {

            //  幅変更反映

            m_RankRoot.sorted = true;

            //更新
            m_RankRoot.Reposition();
        }
        

    }

    void InternalSetRank( int rank )
    {

        //装備修正値を保存
        m_ItemRank = rank;

        // The rank is split into an icon tier and a remainder: with LankDispMax 5, if
        // CalcRankIconIndex returns 1 for rank 7, dispCount is 2 and two stars show
        // LankIconName[1].
        int iconIndex = ItemData.CalcRankIconIndex( rank );

        int dispCount = m_ItemRank - ItemData.LankDispMax * iconIndex;

        // Stars beyond dispCount, or every star when the rank is 0, are hidden.
        for( int i = 0, length = m_StarIconList.Count; i < length; ++i )
        {

            if( i < dispCount )
            {

                m_StarIconList[i].spriteName = ItemData.LankIconName[iconIndex];

                m_StarIconList[i].gameObject.SetActive( true );

                m_StarIconList[i].enabled = true;

            }
            else
            {

                m_StarIconList[i].gameObject.SetActive( false );

                m_StarIconList[i].enabled = false;

            }

        }

        InternalLateUpdate();

    }

    public void SetSlotIcon( ItemDescription.ItemDescInfo dec )
    {

        // Turns the description's slot list into an array, or passes null when there is none.
        InternalSetSlotIcon( dec.slotCap , dec.slotCnt , dec.slotInfo != null ? dec.slotInfo.ToArray() : null , dec.raceType );

    }

    public void SetSlotIcon( ItemInfoClothingResponsePacket data, int raceType, int slotCap )
    {

        InternalSetSlotIcon( slotCap ,data.slot_cnt, data.slot_item_no, raceType );

    }

    public void SetSlotIcon( ItemInfoWeaponResponsePacket data, int raceType,int slotCap )
    {

        InternalSetSlotIcon( slotCap ,data.slot_cnt, data.slot_item_no , raceType );

	}

	//スロットアイコンつけるときはこっち.
	public void SetSlotIcon( CommonUtilBase.WeaponUniqueInfos weapon )
    {

        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find( weapon.BagItem.itemNo );

        int slot_cap = 0;

        // A nonzero capacity in the master item data wins over the capacity in the packet.
        if( element != null && element.slot_cap != 0 )
        {

            slot_cap = element.slot_cap;

        }
        else
        {
            slot_cap = weapon.wepPacket.slot_cap;

        }

        InternalSetSlotIcon( slot_cap, weapon.wepPacket.slot_cnt, weapon.wepPacket.slot_item_no, weapon.BagItem.monster_type );
    }

    public void SetSlotIcon( CommonUtilBase.ClothUniqueInfos cloth )
    {

        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find( cloth.BagItem.itemNo );

        int slot_cap = 0;

        if( element != null && element.slot_cap != 0 )
        {

            slot_cap = element.slot_cap;

        }
        else
        {
            slot_cap = cloth.clothPacket.slot_cap;

        }

        InternalSetSlotIcon( slot_cap, cloth.clothPacket.slot_cnt, cloth.clothPacket.slot_item_no, cloth.BagItem.monster_type );


    }

    //パッケージの宝石枠
    public void SetSlotIcon( int slotCap, int slotCnt )
    {

        // A zero-filled array marks each opened slot as empty.
        InternalSetSlotIcon( slotCap, slotCnt ,new int[slotCnt] );

    }

    /// <summary>
    /// Example: slotCap 3, slotCnt 2, slotInfo {5,0}, raceType 1 gives fill, empty, lock, then the
    /// race icon at index 3, with m_TotalSlot 4.
    /// </summary>
    void InternalSetSlotIcon( int slotCap, int slotCnt = 0, int[] slotInfo = null, int raceType = 0 )
    {

        m_TotalSlot = slotCap;

        if( raceType != 0 )
        {

            m_TotalSlot++;

        }

        for( int i = 0; i < m_SlotIconList.Count; i++ )
        {

            if( i < slotCap )
            {

                m_SlotIconList[i].gameObject.SetActive(true);

                m_SlotIconList[i].enabled = true;

                if( slotInfo == null )
                {

                    // With no slot contents, opened slots show as empty and the rest as locked.
                    m_SlotIconList[i].spriteName = i >= slotCnt ? LOCK_SLOT_ICON : EMPTY_SLOT_ICON;

                }
                else
                {

                    m_SlotIconList[i].spriteName = i >= slotCnt ? LOCK_SLOT_ICON :
                        slotInfo[i] != 0 ? FILL_SLOT_ICON : EMPTY_SLOT_ICON;

                }

            }
            else
            {

                m_SlotIconList[i].gameObject.SetActive(false);

                m_SlotIconList[i].enabled = false;

            }

        }

        // The race icon takes the slot right after the capacity, so the slot list must have more
        // than slotCap entries.
        if( m_TotalSlot != 0 && raceType != 0 )
        {

            m_SlotIconList[m_TotalSlot -1].gameObject.SetActive( true );
            m_SlotIconList[m_TotalSlot -1].enabled = true;
            m_SlotIconList[m_TotalSlot -1].spriteName = DispItemBarBase.RaceIconPash[raceType];
        }

        InternalLateUpdate();

    }

    /// <summary>
    /// Rank 0 and capacity 0 hide every star and slot, and the InternalLateUpdate they trigger also
    /// hides the separator and arousal icon.
    /// </summary>
    public void Reset()
    {

        m_ArosalCount = 0;

        InternalSetRank( 0 );

        InternalSetSlotIcon( 0, 0, null, 0 );

    }

    public void SetInfoEx( FullItemInfo info, int raceType = 0 )
    {

        System.Nullable<byte> arousalCount = info.arousal_count;

        m_ArosalCount = arousalCount != null ? (int)arousalCount : 0;

        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find( info.item_no );

        // Only equipment that can be upgraded shows stars; anything else gets rank 0.
        int rank = element != null && element.isUpgradePossibleEquipType ? element.itemLv : 0;

        InternalSetRank( rank );

        int slotCap = info.slot_capcity;

        // When the master data has a nonzero capacity, slotCap becomes 0, so only a race icon can
        // appear.
        if( element != null && element.slot_cap != 0 )
        {

            //スロット容量が最大値ではない
            slotCap = 0;

        }

        InternalSetSlotIcon( slotCap , info.slot_amount , info.extend_item_noS , raceType );

    }

    public void SetInfoEx( InventoryListResponsePacket.Bag? info, int slotCap, int slotCnt, int[] slotInfo )
    {

        System.Nullable<byte> arousalCount = info.Value.arousal_count;

        m_ArosalCount = arousalCount != null ? (int)arousalCount : 0;
        
        ItemElement element= GlobalResources.GLOBAL_RESOURCES.itemData.find( info.Value.itemNo );

        int rank = element != null && element.isUpgradePossibleEquipType ? element.itemLv : 0;

        InternalSetRank( rank );

        int raceType = 0;

        if( info != null )
        {

            // The race type comes from the bag entry's monster_type.
            raceType = info.Value.monster_type;

        }

        if( element != null && element.slot_cap != 0 )
        {

            //スロット容量が最大値ではない
            slotCap = 0;

        }

        InternalSetSlotIcon( slotCap, slotCnt, slotInfo, raceType );

    }

    public void SetInfoEx( InventoryListResponsePacket.Bag info )
    {

        // Passes capacity 0, so only the stars, arousal icon and any race icon show.
        SetInfoEx( info , 0 , 0 , null );

    }

    public void SetInfoEx( CommonUtilBase.WeaponUniqueInfos weapon )
    {

        SetInfoEx( weapon.BagItem, weapon.wepPacket.slot_cap, weapon.wepPacket.slot_cnt, weapon.wepPacket.slot_item_no );

    }

    public void SetInfoEx( CommonUtilBase.ClothUniqueInfos cloth )
    {

        SetInfoEx( cloth.BagItem, cloth.clothPacket.slot_cap, cloth.clothPacket.slot_cnt, cloth.clothPacket.slot_item_no );

    }

    public void SetInfoEx( EquipEvolutionMenu.EvolutionRecipeInfo info )
    {

        // Copies the recipe's slot list into an array for InternalSetSlotIcon.
        SetInfoEx( info.item ,info.slotCap ,info.slotCnt , info.slotList.ToArray() );

    }

    public void SetInfoEx( EquipLvUnlimitWindow.LvUnlimitInitInfo info )
    {

        SetInfoEx( info.bag ,info.slotCap ,info.slotCnt , info.slotInfo );
    }

    public void SetInfoEx( QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo info )
    {

        SetInfoEx( info.BagItem ,info.SlotCap ,info.SlotCnt , info.SlotItemNo );

    }

    public void SetDescription(ItemDescription.ItemDescInfo dec)
    {
        // Takes rank, slots and arousal straight from the description, with no master-data lookup.
        m_ArosalCount = dec.arosalCount != null ? (int)dec.arosalCount : 0;

        InternalSetRank(dec.itemRank);

        InternalSetSlotIcon( dec.slotCap , dec.slotCnt , dec.slotInfo != null ? dec.slotInfo.ToArray() : null , dec.raceType);

    }

	//SetInfoがロストフラグつけたときスロットつけるときつけないときみたいな
	public void SetInfo( ItemElement m_Element, bool enable_pet_special = false)
    {

        // Clears arousal and slots, so an item set this way shows stars only.
        m_ArosalCount = 0;

        InternalSetRank( m_Element.isUpgradePossibleEquipType ? m_Element.itemLv : 0 );

        InternalSetSlotIcon(0, 0, null, 0);

        if( enable_pet_special == true && m_Element.isPet )
        {

            PetsElement petSpecialElement = GlobalResources.GLOBAL_RESOURCES.petsData.find( m_Element.generalValue1 );

            if( petSpecialElement != null )
            {

                // Replaces the stars set just above with the pet's rank; InternalLateUpdate runs
                // again.
                InternalSetRank( petSpecialElement.rank );

            }

        }
    }

	//スロットをつけたいとき
	public void SetInfo( ItemElement m_Element, int slotCap , int slotCnt )
    {

        // Resets arousal, stars and slots first, then the next line adds the slots.
        SetInfo( m_Element );

        InternalSetSlotIcon(slotCap, slotCnt,new int[slotCnt]);

    }

    public void SetInfo( ItemElement m_Element, int total_slot )
    {

        SetInfo( m_Element );

        // slotCnt defaults to 0, so each of the total_slot icons shows the locked sprite.
        InternalSetSlotIcon(total_slot);

    }
}
