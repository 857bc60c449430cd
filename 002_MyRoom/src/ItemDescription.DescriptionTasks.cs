/*
 * Builds an ItemDescInfo for an inventory bag item using coroutines. SetDescription looks up the
 * item's kind and, for kinds 2 and 3, runs the weapon or armor stat coroutine. It then runs
 * SetDescriptionImpl, which waits in turn for character stats, item status, an optional registered
 * id and the equip buff list before calling CreateDescriptionImpl. Results come back through
 * Action callbacks, not return values, so callers must run these as coroutines and read the result
 * only after the callback fires. Items of other kinds finish without calling dst.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public static partial class ItemDescription
{
    public partial struct ItemDescInfo
    {
        /// <summary>
        /// Puts every field back to an empty, zero or None value, and gives slotInfo a fresh list
        /// so an initialized struct never shares a list with another.
        /// </summary>
        public void Init ()
        {
            desc = string.Empty;
            param = string.Empty;
            name = string.Empty;
            upgradeCnt = 0;
            isEquip = false;
            iconPath = string.Empty;
            iconwakuName = string.Empty;
            itemRank = 0;
            attribute = ElementType.None;
            defaultAttribute = ElementType.None;
            attRemainTime = TimeSpan.FromSeconds( 0 );
            attName = string.Empty;
            attIconName = string.Empty;
            slotCap = 0;
            slotCnt = 0;
            slotInfo = new List<int>();
            exp_per = 0;
            arosalCount = null;
            raceType = (byte)CharacterClass.NONE;
        }

        public void copy ( ref ItemDescInfo _src )
        {
            // Struct assignment copies the slotInfo reference, so the next line gives this copy
            // its own list; without it, both structs would change the same slots. _src.slotInfo
            // must not be null, or the List constructor throws.
            this = _src;
            slotInfo = new List<int>( _src.slotInfo );
        }
    }



    /// <summary>
    /// Like SetDescription(dst, bag), but the equipment stats come from a coroutine with compare,
    /// auction, shop and equip-window context.
    /// </summary>
    public static IEnumerator SetDescription (
        Action<ItemDescInfo> dst, 
        InventoryListResponsePacket.Bag bag, 
        int compareItemNo, 
        bool isAuctionItem, 
        bool isShopBuyWindow, 
        bool isEquipWindow
        )
    {
        // The itemKind of the looked-up entry picks the branch: 2 runs the weapon path, 3 the
        // armor path, and anything else returns nothing.
        ItemElement itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find ( bag.itemNo );

        if ( itemData.itemKind == 2 )
        {
            // Stays null if the stat coroutine never invokes its callback, and SetDescriptionImpl
            // then receives null.
            EQItemDesc? _eq_desc = null;
            // A null arousal_count is passed as 0.
            yield return GameSystem.inst.StartCoroutine( 
                ItemDescription.SetWeaponDesc (
                    (EQItemDesc desc) => _eq_desc = desc, 
                    bag.itemNo,
                    bag.itemUniqueNo, 
                    bag.uneven_reduce,
                    isAuctionItem,
                    isEquipWindow,
                    isShopBuyWindow,
                    compareItemNo,
                    bag.arousal_count == null ? (byte)0 : bag.arousal_count.Value
                    )
                );

            ItemDescInfo info = new ItemDescInfo ();
            info.Init();
            // The lambda captures info, and copy gives it its own slot list before dst receives
            // it.
            yield return GameSystem.inst.StartCoroutine( ItemDescription.SetDescriptionImpl ( ( _dst_info ) =>
            {
                info.copy ( ref _dst_info );
            }, bag, _eq_desc, isAuctionItem, isEquipWindow) );

            // dst is called exactly once, only after both coroutines have finished.
            dst ( info );
            yield break;
        }
        else if ( itemData.itemKind == 3 )
        {
            EQItemDesc? _eq_desc = null;
            yield return GameSystem.inst.StartCoroutine( 
                ItemDescription.SetArmorDesc (
                    (EQItemDesc desc) => _eq_desc = desc, 
                    bag.itemNo,
                    bag.itemUniqueNo, 
                    isAuctionItem,
                    isEquipWindow,
                    isShopBuyWindow,
                    compareItemNo,
                    bag.arousal_count == null ? (byte)0 : bag.arousal_count.Value
                    )
                );

            ItemDescInfo info = new ItemDescInfo ();
            info.Init ();
            yield return GameSystem.inst.StartCoroutine( ItemDescription.SetDescriptionImpl ( (_dst_info)=>
            {
                info.copy( ref _dst_info );
            }, bag, _eq_desc, isAuctionItem, isEquipWindow ) );

            dst ( info );
            yield break;
        }
        else
        {
            // No callback is made here, so the caller's value stays unset.
            yield break;
        }

        
    }

    public static IEnumerator SetDescriptionImpl ( 
        Action<ItemDescInfo> dst, 
        InventoryListResponsePacket.Bag bag, 
        EQItemDesc? _eq_desc,
        bool isAuctionItem,
        bool isEquipWindow
    ) {
        ChrStatResponsePacket chrStatPacket = null;
        // Each yield waits for its request to finish before the next one starts, so the four
        // lookups run one after another.
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>( obj =>
        {
            chrStatPacket = obj;
        }, new ChrStatRequestPacket() );

        GetItemStatusResponse itemStatus = null;
        yield return CommonApi.GetItemStatusStart(itemStatusDst =>
        {
            itemStatus = itemStatusDst;
        }, bag.itemUniqueNo );

        int registItemNo = 0;

        int id_copy_item = bag.itemNo;
        // If the constant is absent, the id falls back to 0.
        int copy_book_id = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.COLLECT_BOOK_COPY_PAPER_ITEM_ID) ?? 0;

		if (id_copy_item == copy_book_id)
		{
            // With a null arousal_count the comparison is false, so the registered id is fetched
            // only for copy paper with a positive count; otherwise registItemNo stays 0.
            if ( bag.arousal_count > 0 )
            {
                yield return CommonApi.CollectBookGetPaperRegisteredId( ( res, id ) =>
                {
                    registItemNo = id;
                }, bag.itemUniqueNo );
            }
		}

        // Starts as an empty array so CreateDescriptionImpl gets no buffs if the callback never
        // fires.
        BuffExInfo[] buffInfos = new BuffExInfo[0];
        yield return CommonApi.GetEquipBuffListStart(buffList =>
        {
            buffInfos = buffList;
        } );

        ItemDescInfo desc_info = CreateDescriptionImpl( 
            bag, 
            _eq_desc, 
            isAuctionItem, 
            isEquipWindow, 
            chrStatPacket,
            itemStatus,
            buffInfos,
            registItemNo,
            true);

        dst(desc_info);
    }

}
