/*
 * Loads the player's bag, warehouse and equipment for the crafting window, and answers material
 * and affordability queries from that snapshot. A static factory method records the window type
 * and shop number in static fields and instantiates a prefab. Awake then opens the category window
 * and starts both inventory requests. Start waits until both lists arrive, caches a weapon or
 * armor detail packet per item keyed by unique number, fetches the equipment list and builds one
 * record per equip slot. LoadEndFlag is false while a load runs and true once the caches are
 * filled; InitExec refetches the inventory later, and Delete restores the main UI and destroys
 * both windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

/// <summary>
/// Awake sets m_inst to the instance, so the most recently woken window is the one reached through
/// that static reference.
/// </summary>
public class CreateWindowManager : MonoBehaviour
{
    /// <summary>
    /// Created in Awake through CommonApiBase.CreateUi and destroyed separately in Delete, not
    /// along with this object.
    /// </summary>
    private CreateCategoryWindow CategoryWindow;  // 生産リストウインドウ

    ////////////////////////////////
    //      所持アイテムパケット      //
    ////////////////////////////////

    private InventoryListResponsePacket.Bag[] BagItems;    // バッグ内のアイテム
    /// <summary>
    /// Both arrays stay null until their server response arrives. Start and Init poll on that null
    /// to know when loading is done, and the query methods skip a list that is still null.
    /// </summary>
    private InventoryListResponsePacket.Bag[] WarehouseItems; // 倉庫内のアイテム

    /// <summary>
    /// Detail packets keyed by item unique number, filled only for weapon and armor items.
    /// IsSatisfiesMinimumLevel and the equip-slot build in Start read upgrade data from these maps.
    /// </summary>
    private CompactDictionary<long, ItemInfoWeaponResponsePacket> WeaponUniqueInfoList;    // 武器ユニーク情報リスト
    private CompactDictionary<long, ItemInfoClothingResponsePacket> ArmorUniqueInfoList;   // 防具ユニーク情報リスト

    // 装備情報
    private EquipListResponsePacket EquipInfo;
    /// <summary>
    /// One entry per slot of EquipInfo.inEquipItemList, built in Start; an empty slot carries null
    /// info and unique number 0.
    /// </summary>
    private EquipElementData[] m_equipElementData;

    //:2019/01/18:1016 イベント防具表示対策
    public bool LoadEndFlag = false;
    //< :2019/01/18:1016 イベント防具表示対策
    
    //--------------------------------------------------

    // NPC生産遷移時　Eventのみ引数を追加
    public static int EventNo
    {
        get { return eventNo; }
        set { eventNo = value; }
    }
    /// <summary>
    /// Only the event overload of CreateWindowManagerCreate writes this; the other overloads leave
    /// any earlier value in place.
    /// </summary>
    static int eventNo = 0;
    //リファレンス
    public static CreateWindowManager m_inst;

    /// <summary>
    /// スキル生産かどうか
    /// </summary>
    private bool _isCreateItem = false;

    /// <summary>
    /// Write-only; Delete reads the backing field to decide whether to queue a quest progress check
    /// before closing.
    /// </summary>
    public bool isCreateItem
    {
        set
        {
            _isCreateItem = value;
        }
    }

    /// <summary>
    /// 生成タイプ
    /// </summary>
    public enum CreateType
    {
        NPC,
        SKILL,
        Evolution,
    }

    // 生成タイプ（スキルで開いたか、武器、防具で開いたか）
    static CreateType m_createType;
    /// <summary>
    /// Instance accessor over a static field, so every instance reads and changes the same value.
    /// </summary>
    public CreateType createType
    {
        get { return m_createType; }
        set { m_createType = value; }
    }

    // 生産ウインドウ作成
    public static GameObject CreateWindowManagerCreate(CreateType in_createType)
    {
        // Static state is written before Instantiate, since Awake on the new object runs inside
        // that call. Shop_no is reset to 0 for windows that are not NPC windows.
        m_createType = in_createType;
        Shop_no = 0;
        GameObject obj = Instantiate((GameObject)Resources.Load("Prefab/Create/CreateWindowManager"));
        return obj;
    }
    // NPC生産ウインドウ作成
    public static int Shop_no = 0;
    /// <summary>
    /// NPC window: forces the type to NPC and stores the shop number, leaving EventNo unchanged.
    /// </summary>
    public static GameObject CreateWindowManagerCreate(int shop_no)
    {
        m_createType = CreateType.NPC;
        Shop_no = shop_no;
        GameObject obj = Instantiate((GameObject)Resources.Load("Prefab/Create/Create_NPC_WindowManager"));
        return obj;
    }
    /// <summary>
    /// Same as the overload above, but it also records the event number and loads the event prefab.
    /// </summary>
    public static GameObject CreateWindowManagerCreate(int shop_no, int event_no)
    {
        m_createType = CreateType.NPC;
        Shop_no = shop_no;
        EventNo = event_no;
        GameObject obj = Instantiate((GameObject)Resources.Load("Prefab/Create/Create_NPC_WindowManager_Event"));
        return obj;
    }

    //--------------------------------------------------
    //:2019/01/17:1016 装備表示の防具対策
    //所持アイテム情報取得
    public InventoryListResponsePacket.Bag[] GetBagItems()
    {
        return BagItems;
    }

    //復活の倉庫アイテム情報取得
    public InventoryListResponsePacket.Bag[] GetWarehouseItems()
    {
        return WarehouseItems;
    }

    //アイテム情報取得
    public InventoryListResponsePacket.Bag? GetItemInfo(long uniqueID)
    {
        // Searches the bag first, then the warehouse, and returns the first entry with a matching
        // unique number, or null when neither holds it. Both arrays must already be loaded.
        var bag = BagItems;
        var garage = WarehouseItems;

        foreach (var item in bag)
        {
            if (item.itemUniqueNo == uniqueID)
            {
                return item;
            }
        }

        foreach (var item in garage)
        {
            if (item.itemUniqueNo == uniqueID)
            {
                return item;
            }
        }

        return null;
    }

    public EquipElementData[] GetEquipElementData()
    {
        return m_equipElementData;
    }
    //--------------------------------------------------
    //< :2019/01/17:1016 装備表示の防具対策

    //武器ユニーク情報取得
    public ItemInfoWeaponResponsePacket GetWeaponUniqueInfo(long uniqueID)
    {
        // Reads the cache filled in Start or Init, so the unique number must belong to a weapon
        // that was cached there.
        return WeaponUniqueInfoList[uniqueID];
    }

    //防具ユニーク情報取得
    public ItemInfoClothingResponsePacket GetArmorUniqueInfo(long uniqueID)
    {
        // Armor counterpart; the unique number must belong to an armor item cached in Start or
        // Init.
        return ArmorUniqueInfoList[uniqueID];
    }

    // 起動時
    void Awake()
    {

        // Sets the static reference, hides the main UI, creates the category window and starts
        // both inventory requests. The detail maps are created after the requests start, but they
        // are first written in Start, which runs after Awake returns.
        m_inst = this;
        //生産ウィンドウオープン時は左パネル非表示（アイテムを生産したら反映されちゃいかんので）
        UIManager.MainUIVisible = false;

        // ウインドウの生成
        CategoryWindow = CommonApiBase.CreateUi("Prefab/Create/CreateCategoryWindow", "WindowParent").GetComponent<CreateCategoryWindow>();
        // 所持アイテムリストを取得
        StartCoroutine(GetItemBag());
        // 倉庫アイテムリストを取得
        StartCoroutine(GetWarehouse());

        //武器ユニーク情報リスト初期化
        WeaponUniqueInfoList = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
        //防具ユニーク情報リスト初期化
        ArmorUniqueInfoList = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
    }

    // 起動後
    IEnumerator Start()
    {
        // 通信中ダイアログ表示
        CommonUtilBase.CreateConnectDialog();

        //ロード開始
        LoadEndFlag = false;

        // 所持アイテムと倉庫アイテムの取得待ち
        while (BagItems == null || WarehouseItems == null)
        {
            // Polls once per frame until both callbacks have stored their arrays; either response
            // may arrive first.
            yield return null;
        }

        //所持アイテム情報を初期化
        for (int i = 0; i < BagItems.Length; i++)
        {
            // Resolves each entry's master data and stores it on the entry, because the equip-slot
            // build below reads bag.itemElement. Weapons and armor also get their detail packet
            // cached by unique number.
            ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(BagItems[i].itemNo);
            BagItems[i].itemElement = element;

            if ((ItemElementBase.NewItemKind)element.itemKind == ItemElementBase.NewItemKind.WEAPON)
            {
                //武器情報取得
                GetWeaponUniqueInfo(BagItems[i]);
            }
            else if ((ItemElementBase.NewItemKind)element.itemKind == ItemElementBase.NewItemKind.ARMOR)
            {
                //防具情報取得
                GetArmorUniqueInfo(BagItems[i]);
            }
        }

        // 倉庫アイテム初期化
        for (int i = 0; i < WarehouseItems.Length; i++)
        {
            // Same pass for the warehouse, so detail packets exist for items held in either place.
            ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(WarehouseItems[i].itemNo);
            WarehouseItems[i].itemElement = element;

            if ((ItemElementBase.NewItemKind)element.itemKind == ItemElementBase.NewItemKind.WEAPON)
            {
                //武器情報取得
                GetWeaponUniqueInfo(WarehouseItems[i]);
            }
            else if ((ItemElementBase.NewItemKind)element.itemKind == ItemElementBase.NewItemKind.ARMOR)
            {
                //防具情報取得
                GetArmorUniqueInfo(WarehouseItems[i]);
            }
        }

        // 装備情報を取得
        yield return NetManager.inst.ExchangePacket(new System.Action<EquipListResponsePacket>((EquipListResponsePacket res) =>
        {
            // The exchange is awaited, so EquipInfo is set before the slot array below is sized
            // from it.
            EquipInfo = res;
        }), new EquipListRequestPacket());

        //所持装備品の取得
        m_equipElementData = new EquipElementData[EquipInfo.inEquipItemList.Length];
        // A slot value above zero is a unique number. The bag is searched for it, and on a match
        // the slot record gets item info, master data and the cached weapon or armor packet. Only
        // BagItems is searched, so a slot whose item is not found there keeps its default values.
        for (int i = 0; i < m_equipElementData.Length; i++)
        {
            if (EquipInfo.inEquipItemList[i] > 0)
            {
                foreach (var bag in BagItems)
                {
                    if (EquipInfo.inEquipItemList[i] != bag.itemUniqueNo)
                    {
                        continue;
                    }

                    m_equipElementData[i].itemInfo = new ItemInfo(bag.itemUniqueNo, bag.itemNo, bag.itemCount);
                    m_equipElementData[i].equipElement = bag.itemElement;
                    m_equipElementData[i].uniqueID = bag.itemUniqueNo;

                    // The detail lookup depends on the caching pass above having stored this
                    // unique number.
                    if ((ItemElementBase.NewItemKind)m_equipElementData[i].equipElement.itemKind == ItemElementBase.NewItemKind.WEAPON)
                    {
                        //武器情報
                        m_equipElementData[i].itemInfo.weoinResPacket = WeaponUniqueInfoList[bag.itemUniqueNo];
                    }
                    else if ((ItemElementBase.NewItemKind)m_equipElementData[i].equipElement.itemKind == ItemElementBase.NewItemKind.ARMOR)
                    {
                        //防具情報
                        m_equipElementData[i].itemInfo.clothResPacket = ArmorUniqueInfoList[bag.itemUniqueNo];
                    }
                }
            }
            else
            {
                // 未装備
                m_equipElementData[i].itemInfo = null;
                m_equipElementData[i].equipElement = null;
                m_equipElementData[i].uniqueID = 0;
            }
        }

        // ユーザーステータス情報取得
        StartCoroutine(GetPlayerStatus());

        //ロード終了
        LoadEndFlag = true;

        // 通信中ダイアログ消去
        CommonUtilBase.DeleteConnectDialog();
    }

    //初期化
    public IEnumerator InitExec()
    {
        // 所持アイテム情報を再取得
        yield return Init();

        // ユーザーステータス情報を再取得
        yield return GetPlayerStatus();
    }

    //初期化
    IEnumerator Init()
    {
        //ロード開始
        LoadEndFlag = false;

        //所持アイテム情報を初期化
        BagItems = null;
        //倉庫情報を初期化
        WarehouseItems = null;
        //武器情報を初期化
        WeaponUniqueInfoList.Clear();
        //防具情報を初期化
        ArmorUniqueInfoList.Clear();

        // 所持アイテムリストを取得
        StartCoroutine(GetItemBag());
        // 倉庫アイテムリストを取得
        StartCoroutine(GetWarehouse());

        // 所持アイテムと倉庫アイテムの取得待ち
        while (BagItems == null || WarehouseItems == null)
        {
            // Same wait as in Start. Init cleared both arrays and both maps just before, so the
            // wait ends only when fresh responses arrive.
            yield return null;
        }

        //所持アイテム情報
        foreach (var bag in BagItems)
        {
            // Refills the detail maps from the fresh lists. Unlike Start, this pass does not write
            // itemElement back to the entries and does not refetch equipment, so EquipInfo and
            // m_equipElementData keep their earlier values.
            ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

            if ((ItemElementBase.NewItemKind)element.itemKind == ItemElementBase.NewItemKind.WEAPON)
            {
                //武器情報取得
                GetWeaponUniqueInfo(bag);
            }
            else if ((ItemElementBase.NewItemKind)element.itemKind == ItemElementBase.NewItemKind.ARMOR)
            {
                //防具情報取得
                GetArmorUniqueInfo(bag);
            }
        }

        // 倉庫アイテム
        foreach (var bag in WarehouseItems)
        {
            // Warehouse refill; LoadEndFlag turns true only after both passes finish.
            ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

            if ((ItemElementBase.NewItemKind)element.itemKind == ItemElementBase.NewItemKind.WEAPON)
            {
                //武器情報取得
                GetWeaponUniqueInfo(bag);
            }
            else if ((ItemElementBase.NewItemKind)element.itemKind == ItemElementBase.NewItemKind.ARMOR)
            {
                //防具情報取得
                GetArmorUniqueInfo(bag);
            }
        }

        //ロード終了
        LoadEndFlag = true;
    }

    //インベントリ内のアイテム情報を取得
    IEnumerator GetItemBag()
    {
        // Keeps only the bag part of the inventory response; the coroutine ends when the request
        // call finishes.
        yield return CommonApi.GetInventoryItemListStart((obj) =>
        {
            // 所持アイテム情報
            BagItems = obj.inBag;
        });
    }

    //ガレージ内のアイテム情報を取得
    IEnumerator GetWarehouse()
    {
        // The loop body ends in break, so the garage request runs exactly once; the callback's
        // second argument is ignored.
        while(true)
        {
            yield return CommonApi.ListupGarageStart((arg1,arg2) =>
            {
                WarehouseItems = arg1;
            });

            break;
        }
    }

    //--------------------------------------------------
    //武器ユニーク情報取得
    public void GetWeaponUniqueInfo(InventoryListResponsePacket.Bag item)
    {
        // The item is passed by ref to the helper, and the result is stored under the item's
        // unique number through Add. Init clears the map before each refill.
        ItemInfoWeaponResponsePacket disguiseWeaponInfo = CommonUtil.GetDisguiseWeaponUniquePacket(ref item);
        WeaponUniqueInfoList.Add(item.itemUniqueNo, disguiseWeaponInfo);
    }

    /// <summary>
    /// Sends one item info request, then waits frame by frame for a weapon response whose
    /// inUniqueNo matches; other packets, including responses for other items, are ignored. The
    /// local handler captures weaponResPacket, so setting it inside the handler ends the wait loop.
    /// The handler removes itself on a match, and res then receives the packet.
    /// </summary>
    public static IEnumerator weaponUniqueInfoGet(Action<ItemInfoWeaponResponsePacket> res, long uniqueID)
    {
        ItemInfoWeaponResponsePacket weaponResPacket = null;

        // パケット送信
        NetManager.inst.SendPacket(new ItemInfoRequestPacket(uniqueID), true);

        // パケット受信待機
        NetManager.inst.packetRecieveEvent += recieveHandler;
        while (weaponResPacket == null)
        {
            yield return null;
        }
        NetManager.inst.packetRecieveEvent -= recieveHandler;
        res(weaponResPacket);

        // パケット受信イベント
        void recieveHandler(PacketType packetType, ResponsePacket packet)
        {
            if (packet is ItemInfoWeaponResponsePacket)
            {
                if (((ItemInfoWeaponResponsePacket)packet).inUniqueNo == uniqueID)
                {
                    weaponResPacket = (ItemInfoWeaponResponsePacket)packet;
                    NetManager.inst.packetRecieveEvent -= recieveHandler;
                }
            }
        }
    }
    
    //防具ユニーク情報取得
    private void GetArmorUniqueInfo(InventoryListResponsePacket.Bag bag)
    {
        // Armor counterpart of the weapon caching above; unlike it, this method is private.
        ItemInfoClothingResponsePacket disguiseClothInfo = CommonUtil.GetDisguiseClothUniquePacket(ref bag);
        ArmorUniqueInfoList.Add(bag.itemUniqueNo, disguiseClothInfo);
    }

    /// <summary>
    /// Armor counterpart of weaponUniqueInfoGet; it matches on ItemInfoClothingResponsePacket
    /// instead.
    /// </summary>
    public static IEnumerator armorUniqueInfoGet(Action<ItemInfoClothingResponsePacket> res, long uniqueID)
    {
        ItemInfoClothingResponsePacket clothingResPacket = null;

        // パケット送信
        NetManager.inst.SendPacket(new ItemInfoRequestPacket(uniqueID), true);

        // パケット受信待機
        NetManager.inst.packetRecieveEvent += recieveHandler;
        while (clothingResPacket == null)
        {
            yield return null;
        }
        NetManager.inst.packetRecieveEvent -= recieveHandler;
        res(clothingResPacket);

        // パケット受信イベント
        void recieveHandler(PacketType packetType, ResponsePacket packet)
        {
            if (packet is ItemInfoClothingResponsePacket)
            {
                if (((ItemInfoClothingResponsePacket)packet).inUniqueNo == uniqueID)
                {
                    clothingResPacket = (ItemInfoClothingResponsePacket)packet;
                    NetManager.inst.packetRecieveEvent -= recieveHandler;
                }
            }
        }
    }
    //--------------------------------------------------

    //所持している素材アイテムのリストを取得
    public InventoryListResponsePacket.Bag[] GetMaterialItemsAll(int in_itemNo, int in_minLevel, bool garageInclude)
    {
        // Collects every entry with the given item number from the bag, and from the warehouse
        // when garageInclude is true. Unlike GetMaterialItems, it does not drop locked or equipped
        // entries. The level filter applies only when in_minLevel is above zero.
        List<InventoryListResponsePacket.Bag> MatList = new List<InventoryListResponsePacket.Bag>();

        // バッグ内
        if (BagItems != null)
        {
            for (int i = 0; i < BagItems.Length; ++i)
            {
                InventoryListResponsePacket.Bag item = BagItems[i];
                if (item.itemNo != in_itemNo) continue;

                if (in_minLevel > 0 && !IsSatisfiesMinimumLevel(in_itemNo, item.itemUniqueNo, in_minLevel))
                {
                    continue;
                }
                MatList.Add(item);
            }
        }

        if(garageInclude == true && WarehouseItems != null)
        {
            // ガレージ内
            for (int i = 0; i < WarehouseItems.Length; ++i)
            {
                InventoryListResponsePacket.Bag item = WarehouseItems[i];
                if (item.itemNo != in_itemNo) continue;

                if (in_minLevel > 0 && !IsSatisfiesMinimumLevel(in_itemNo, item.itemUniqueNo, in_minLevel))
                {
                    continue;
                }
                MatList.Add(item);
            }
        }

        return MatList.ToArray();
    }

    //所持している素材アイテムのリストを取得
    public InventoryListResponsePacket.Bag[] GetMaterialItems(int in_itemNo, int in_minLevel, bool garageInclude, bool equipInclude = false)
    {
        // Filtered variant: a bag entry must match in_itemNo, be unlocked, meet in_minLevel when
        // that is above zero, and, unless equipInclude is true, not be equipped. Warehouse entries
        // go through the item number, lock and level filters only. A list that is still null is
        // skipped, so the result may be empty before loading ends.
        List<InventoryListResponsePacket.Bag> MatList = new List<InventoryListResponsePacket.Bag>();

        // バッグ内
        if (BagItems != null)
        {
            for (int i = 0; i < BagItems.Length; ++i)
            {
                InventoryListResponsePacket.Bag item = BagItems[i];
                if (item.itemNo != in_itemNo) continue;
                if (item.locked == true) continue;

                if ( in_minLevel > 0 && !IsSatisfiesMinimumLevel(in_itemNo, item.itemUniqueNo, in_minLevel) )
                {
                    continue;
                }

                // IsEquip returns false while EquipInfo is still null, so no bag entry is excluded
                // here before Start has fetched equipment.
                if ( equipInclude == false && IsEquip(item.itemUniqueNo) )
                {
                    continue;
                }

                MatList.Add(item);
            }
        }

        // ガレージ内
        if(garageInclude == true && WarehouseItems != null)
        {
            for (int i = 0; i < WarehouseItems.Length; ++i)
            {
                InventoryListResponsePacket.Bag item = WarehouseItems[i];
                if (item.itemNo != in_itemNo) continue;
                if (item.locked == true) continue;

                if (in_minLevel > 0 && !IsSatisfiesMinimumLevel(in_itemNo, item.itemUniqueNo, in_minLevel))
                {
                    continue;
                }

                MatList.Add(item);
            }
        }

        return MatList.ToArray();
    }

    /// <summary>
    /// Looks up the item's kind in master data and compares the cached upgrade count. For example,
    /// a weapon with inUpgradeCount 3 fails against minLevel 5, and one with 5 passes. Kinds other
    /// than weapon and armor always pass.
    /// </summary>
    private bool IsSatisfiesMinimumLevel(int itemNo, long item_uid, int minLevel)
    {
        ItemElementBase.NewItemKind kind = (ItemElementBase.NewItemKind)GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo).itemKind;
        if (kind == ItemElement.NewItemKind.WEAPON)
        {
            if (WeaponUniqueInfoList[item_uid] == null)
            {
                return false;
            }

            if (WeaponUniqueInfoList[item_uid].inUpgradeCount < minLevel)
            {
                return false;
            }
        }
        else if (kind == ItemElement.NewItemKind.ARMOR)
        {
            if (ArmorUniqueInfoList[item_uid] == null)
            {
                return false;
            }

            if (ArmorUniqueInfoList[item_uid].inUpgradeCount < minLevel)
            {
                return false;
            }
        }

        return true;
    }

    public bool IsEquip(long uniqueID)
    {
        // Nothing counts as equipped until Start has stored the equipment response.
        if (EquipInfo == null)
        {
            return false;
        }

        // Checks both the equipment slots and the avatar list, so an item found in either one
        // counts as equipped.
        long[] inEquipItemList = EquipInfo.inEquipItemList;
        long[] avatarItemList = EquipInfo.avatarItemList;

        for (int i = 0; i < inEquipItemList.Length; i++)
        {
            long checkID = inEquipItemList[i];
            if (uniqueID != checkID)
            {
                continue;
            }
            return true;
        }

        for (int i = 0; i < avatarItemList.Length; i++)
        {
            long checkID = avatarItemList[i];
            if (uniqueID != checkID)
            {
                continue;
            }
            return true;
        }
        return false;
    }



    //--------------------------------------------------
    // Delete
    public void Delete()
    {
        //______________________________________
        //:2019/01/28:1118 町スキル選択取得時の武器＆防具消去
        if (_isCreateItem)
        {
            //フィールドスキル取得時は、生産ウィンド閉じる前に処理する
            //ただし、ローカルプレイヤーが最新のデータを持ち続けるため、
            //アイテム画面を開くと、スキル取得前の状態になってしまいます。
            SceneManager.questProgressManager.ReservationQuestProgressCheck(0f, QuestProgressManager.RESERVE_TYPE.DEFAULT);
        }
        //______________________________________

        UIManager.MainUIVisible = true;
        // The category window is destroyed on its own because it was made through CreateUi, not as
        // part of this object. Before this, Delete restores the main UI and, when isCreateItem was
        // set, queues a quest progress check with zero delay.
        Destroy(CategoryWindow.gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Empty; only Delete restores the main UI and removes the category window.
    /// </summary>
    private void OnDestroy()
    {
    }

    //--------------------------------------------------

    //ユーザーステータス情報取得
    public IEnumerator GetPlayerStatus()
    {
        // Requests character stats and writes them into PlayerController.inst.playerStatus. Start
        // launches this without waiting for it, while InitExec waits for it to finish.
        yield return NetManager.inst.ExchangePacket(new System.Action<ChrStatResponsePacket>((ChrStatResponsePacket obj) =>
        {
            PlayerController.inst.playerStatus.UpdateStatus(obj);
        }), new ChrStatRequestPacket());
    }

    //所持数を取得
    public int GetPossessionNum(int itemNo)
    {
        // Sums itemCount over bag and warehouse entries with this item number, skipping locked and
        // equipped ones. For example, an unlocked bag stack of 3, a warehouse stack of 2 and a
        // locked stack of 4 give 5.
        int possessionNum = 0;
        if (BagItems != null)
        {
            for (int i = 0; i < BagItems.Length; i++)
            {
                if (BagItems[i].itemNo != itemNo) continue;
                if (BagItems[i].locked) continue;
                if (IsEquip(BagItems[i].itemUniqueNo)) continue;

                possessionNum += BagItems[i].itemCount;
            }
        }
        if (WarehouseItems != null)
        {
            for (int i = 0; i < WarehouseItems.Length; i++)
            {
                if (WarehouseItems[i].itemNo != itemNo) continue;
                if (WarehouseItems[i].locked) continue;
                if (IsEquip(WarehouseItems[i].itemUniqueNo)) continue;

                possessionNum += WarehouseItems[i].itemCount;
            }
        }

        return possessionNum;
    }

    /// 何らかの理由で判定不可能な時、false
    public bool CheckOnMoreCreate(ClientRecipesElement CheckRecipe)
    {
        //お金所持数確認
        int possessionNum_Gold = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<PlayerController>().playerStatus.money;
        // Money comes from the PlayerController on the player returned by
        // fieldPlayerManager.GetMyPlayer(). If the recipe costs more than that, it fails before
        // any materials are counted.
        if (possessionNum_Gold < CheckRecipe.create_cost)
        {
            return false;
        }
        //材料消費数確認
        for (int i = 0; i < CheckRecipe.createMaterialInfos.Length; i++)
        {
            //１つでも作成に必要な素材を持っていない場合
            if (CheckRecipe.createMaterialInfos[i].need_count > GetPossessionNum(CheckRecipe.createMaterialInfos[i].item_no))
            {
                // Each material entry is compared with its own possession count: needing 4 of an
                // item when GetPossessionNum returns 3 makes the recipe fail here.
                return false;
            }
        }
        // Reached only when money covers create_cost and every material count is enough.
        return true;
    }
    //--------------------------------------------------
}
