/*
 * Shows the player's bag as a paged list of item bars on the deposit side of a guild garage.
 * Activation reloads everything: the inventory list is fetched from the server, each entry becomes
 * an ItemInfo that is weighed and filed into category lists, and the equip list is fetched. Bars
 * are then built for the current page of the selected category. For equipped weapons and clothing,
 * upgrade counts are requested in the background through packet handlers kept in
 * m_pendingHandlers, which OnDisable unsubscribes. The equip array is also handed to
 * GuildGarageManager, and paging and category switching rebuild the bars from the cached lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GuildGarageDepositExec : MonoBehaviour
{
    // 뎁스가 높은 UI 항목과도 연계하기 때문에 여기서 관리합니다
    [SerializeField]
    private UILabel m_weightLabel = null;   // 무게

    [SerializeField]
    private UILabel m_frameLabel = null;    // 프레임

    [SerializeField]
    private UILabel m_categoryLabel = null; // 카테고리

    [SerializeField]
    private GameObject m_categoryObj = null;// 카테고리

    [SerializeField]
    private InputCheck m_pageInput = null;  // 페이지 번호

    [SerializeField]
    private UILabel m_pageLabel = null;     // 페이지 번호

    [SerializeField]
    private Transform m_barParent = null;   // 바 부모

    [SerializeField]
    private UISlider m_slider = null;

    [SerializeField]
    private UISlicedSprite m_sliderBack = null; // 배경

    [SerializeField]
    private GameObject m_thumb = null;

    [SerializeField]
    private GameObject m_leftPageObj = null;

    [SerializeField]
    private GameObject m_rightPageObj = null;

    /// <summary>
    /// Ten item lists indexed by category number, where index 0 holds every bag item; created in
    /// Awake and refilled by ListCategory on each reload.
    /// </summary>
    private List<List<ItemInfo>> m_itemList = null;

    private List<GameObject> barList = null;

    /// <summary>
    /// Bars of kind 2 and 3 items keyed by unique ID, filled in CreateBar and emptied by
    /// AllListClear and SortBar.
    /// </summary>
    private CompactDictionary<long, GuildGarageBar> m_equipBarList = null;

    /// <summary>
    /// Vertical step between bars, so the bar at position n on a page sits at y = -n * 100.
    /// </summary>
    private float m_barSpace = 100.0f;

    /// <summary>
    /// Bars per page, used both for the page count and for slicing the list in CreateExec.
    /// </summary>
    private int maxBarCount = 10;

    private GameObject m_barPrefab = null;

    /// <summary>
    /// Spring taken from m_barParent; SortBar and PageUpdate disable the previous one, then read it
    /// again from m_barParent.
    /// </summary>
    private SpringPosition m_springPos = null;

    /// <summary>
    /// Kept at 1 or more by InfoUpdate, even for an empty list.
    /// </summary>
    private int pageMax = 1;    // 페이지 최대 값

    /// <summary>
    /// One-based page number; CreateExec starts its slice at (numPage - 1) * maxBarCount.
    /// </summary>
    public int numPage = 1; // 현재 페이지 번호

    private bool thumbPress = false;

    private PlayerController myPlayerController = null;

    /// <summary>
    /// Sum of weight times count over the bag, recomputed from zero on every reload and shown by
    /// LabelUpdate against the player's max weight.
    /// </summary>
    private int m_weightNum = 0;

    private int m_frameNum = 0;

    private int m_itemAllNum = 0;

    private float m_sliderRate = 0;

    /// <summary>
    /// Cast to int, this indexes both m_categoryName and m_itemList.
    /// </summary>
    private ItemBagUIManager.ItemCategory m_categoryIndex = ItemBagUIManager.ItemCategory.All;

    /// <summary>
    /// With four names, CategoryChange cycles the index through 0 to 3, so only item lists 0 to 3
    /// can be shown.
    /// </summary>
    private string[] m_categoryName =
    {
        StringTable.StringTableGetValue("BagSortAll"),
        StringTable.StringTableGetValue("WeaponItemSort"),
        StringTable.StringTableGetValue("ClothEquipSort"),
        StringTable.StringTableGetValue("ItemChipSort"),
    };

    /// <summary>
    /// One entry per equipped slot from the last EquipDataGet; CreateBar reads it to mark equipped
    /// bars.
    /// </summary>
    private EquipElementData[] m_equipElementData = null;

    /// <summary>
    /// Handlers still waiting for an item info response, kept so they can be removed if the panel
    /// goes away first.
    /// </summary>
    private List<PacketRecieveHandler> m_pendingHandlers = new List<PacketRecieveHandler>();

    /// <summary>
    /// Unsubscribes any handlers still waiting, so none stay attached to NetManager after the panel
    /// is disabled.
    /// </summary>
    private void OnDisable()
    {
        for (int i = 0; i < m_pendingHandlers.Count; i++)
        {
            NetManager.inst.packetRecieveEvent -= m_pendingHandlers[i];
        }
        m_pendingHandlers.Clear();
    }

    private void Awake()
    {
        // Moves the panel left by half the UI root width, keeping its y and z.
        transform.localPosition = new Vector3(-GameSystemBase.UIRootWidth * 0.5f, transform.localPosition.y, transform.localPosition.z);
        m_itemList = new List<List<ItemInfo>>();
        // Ten lists, matching the ten that AllListClear empties; ListCategory writes to indices up
        // to 6.
        for (int i = 0; i < 10; i++)
        {
            m_itemList.Add(new List<ItemInfo>());
        }
        m_equipBarList = new CompactDictionary<long, GuildGarageBar>();
        barList = new List<GameObject>();
        // Loaded once; if it is missing, CreateBar returns null for every bar.
        m_barPrefab = (GameObject)Resources.Load("Prefab/InventoryUI/Pre_ItemBar");
        gameObject.AddComponent<GuildGarageDepositWindow>();
        myPlayerController = PlayerController.inst;
    }


    // Use this for initialization
    private IEnumerator Start()
    {
        // Runs the first full load when the component starts.
        yield return InfoUpdate();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 실행
    /// </summary>
    /// <param name="in_active"></param>
    public void Exec(bool in_active)
    {
        // Acts only when the requested state differs from the current one: showing reloads the
        // data, hiding destroys the bars.
        if (gameObject.activeInHierarchy != in_active)
        {
            CommonUtilBase.SetActiveRecursively(gameObject, in_active);
            if (in_active)
            {
                StartCoroutine(InfoUpdate());
            }
            else
            {
                DeleteBar();
            }
        }
    }

    /// <summary>
    /// 초기화
    /// </summary>
    private IEnumerator InfoUpdate()
    {
        m_categoryLabel.text = m_categoryName[(int)m_categoryIndex];
        // The category button's collider stays off while the lists are being rebuilt and is
        // switched back on when the load ends.
        m_categoryObj.GetComponent<Collider>().enabled = false;
        m_weightNum = 0;
        AllListClear();
        InventoryListResponsePacket _inPageListResPacket = null;
        // Waits for the inventory list; the callback stores the response for the lines below.
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) => { _inPageListResPacket = obj; });
        m_frameNum = _inPageListResPacket.inBagFrameCount;
        m_itemAllNum = _inPageListResPacket.inBagItemCount;
        {
            // inBagItemCount is taken as the number of inBag entries to read.
            for (int i = 0; i < m_itemAllNum; i++)
            {
                ItemInfo item = new ItemInfo(_inPageListResPacket.inBag[i].itemUniqueNo,_inPageListResPacket.inBag[i].itemNo, _inPageListResPacket.inBag[i].itemCount);
                ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.m_itemNo);
                item.m_itemName = itemElement.jpName;
                item.m_itemKind = (byte)itemElement.itemKind;
                // For example, an item of weight 3 held 4 times adds 12.
                m_weightNum += itemElement.weight * item.m_itemNum;
            ListCategory(item);
            }
        }

        // Runs after the lists are filled because EquipFind searches list 0 for each equipped ID.
        yield return EquipDataGet();

        // Builds the bars for the selected category at the current numPage.
        InfoUpdate(m_itemList[(int)m_categoryIndex]);
        m_categoryObj.GetComponent<Collider>().enabled = true;
    }

    /// <summary>
    /// 表示情報の更新
    /// </summary>
    /// <param name="in_itemInfoList">アイテムリスト</param>
    private void InfoUpdate(List<ItemInfo> in_itemInfoList)
    {
        m_categoryObj.GetComponent<Collider>().enabled = false;
        // Rounds up: 23 items give 2 full pages plus 1, so 3; 0 items give 0, raised to 1 below.
        pageMax = (in_itemInfoList.Count / maxBarCount);
        if (in_itemInfoList.Count % maxBarCount > 0f)
        {
            pageMax++;
        }
        if (pageMax == 0)
        {
            pageMax++;
        }
        // An empty category gets one blank bar built from an ItemInfo with ID, number and count 0.
        if (in_itemInfoList.Count <= 0)
        {
            // アイテムが無い場合の表示
            ItemInfo emptyInfo = new ItemInfo(0L, 0, 0);
            emptyInfo.m_itemName = string.Empty;
            GameObject objBar = CreateBar(emptyInfo);
            barList.Add(objBar);
        }
        else
        {
            CreateExec(in_itemInfoList);
        }
        LabelUpdate();
        m_categoryObj.GetComponent<Collider>().enabled = true;
    }

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="in_itemInfoList">アイテムリスト</param>
    private void CreateExec(List<ItemInfo> in_itemInfoList)
    {
        DeleteBar();
        // For page 3, start is 20; with 23 items num is 3, so indices 20 to 22 are built.
        int start = (numPage - 1) * maxBarCount;
        int num = in_itemInfoList.Count - start;
        if (num > maxBarCount)
        {
            num = maxBarCount;
        }
        for (int i = start; i < start + num; i++)
        {
            GameObject objBar = CreateBar(in_itemInfoList[i]);
            if (objBar != null)
            {
                // Position comes from the bar count, which DeleteBar has reset, giving y = 0,
                // -100, -200 and so on down the page.
                objBar.transform.localPosition = new Vector3(0, barList.Count*-m_barSpace, 0);
                barList.Add(objBar);
            }
        }
    }

    /// <summary>
    /// バー生成
    /// </summary>
    /// <param name="in_itemInfo"></param>
    private GameObject CreateBar(ItemInfo in_itemInfo)
    {
        // Returns null without the prefab; otherwise a bar under m_barParent filled from
        // in_itemInfo.
        if (m_barPrefab != null)
        {
            GameObject objBar = CommonApiBase.CreatePreUI(m_barPrefab, m_barParent);
            if (objBar != null)
            {
                GuildGarageBar bar = objBar.GetComponent<GuildGarageBar>();

                bar.m_itemInfo = in_itemInfo;
                bar.m_garageKind = GuildGarageInputExec.GarageKind.Deposit;

                bar.InfoUpdate();

                // 装備有無のマーク
                bool mark = false;
                // Kinds 2 and 3 are the kinds whose upgrade counts equipUniqueInfoGet fetches;
                // they are checked against the equipped slots.
                if (in_itemInfo.m_itemKind == 2 || in_itemInfo.m_itemKind == 3)
                {
                    if (!m_equipBarList.ContainsKey(in_itemInfo.m_itemUniqueID))
                    {
                        m_equipBarList.Add(in_itemInfo.m_itemUniqueID, bar);
                    }
                    // Needs m_equipElementData from EquipDataGet. A match copies this bar's info
                    // into the slot and turns on the equipped mark.
                    for (int j = 0; j < m_equipElementData.Length; j++)
                    {
                        if (in_itemInfo.m_itemUniqueID == m_equipElementData[j].uniqueID)
                        {
                            m_equipElementData[j].itemInfo = in_itemInfo;
                            bar.EquipMarkActiveChange(true, true);
                            mark = true;
                            break;
                        }
                    }
                }
                else if (in_itemInfo.m_itemKind == 1)
                {
                    // For kind 1 items the shortcut registry decides which mark call is made.
                    if (ShortCutManager.m_inst.myCharaShortcut.IsShortCut(in_itemInfo.m_itemUniqueID))
                    {
                        bar.EquipMarkActiveChange(false, true);
                    }
                    else
                    {
                        mark = false;
                    }
                }

                // Bars not marked as equipped above get EquipMarkActiveChange(true, false).
                if (mark == false)
                {
                    bar.EquipMarkActiveChange(true, false);
                }
            }

            return objBar;
        }
        return null;
    }

    /// <summary>
    /// Destroys each bar at once and empties the list; does nothing if barList is still null.
    /// </summary>
    private void DeleteBar()
    {
        if (barList != null)
        {
            for (int i = 0; i < barList.Count; i++)
            {
                DestroyImmediate(barList[i]);
            }
            barList.Clear();
        }
    }

    /// <summary>
    /// カテゴリ別、アイテムを分ける
    /// </summary>
    /// <param name="in_itemInfo"></param>
    private void ListCategory(ItemInfo in_itemInfo)
    {
        // Every item goes into list 0, the "All" list. Kinds 1, 2 and 3 are also filed under the
        // index of the same number and kind 4 under index 6, and other kinds appear only in "All".
        m_itemList[0].Add(in_itemInfo);
        if (in_itemInfo.m_itemKind == 1 || in_itemInfo.m_itemKind == 2 || in_itemInfo.m_itemKind == 3)
        {
            m_itemList[in_itemInfo.m_itemKind].Add(in_itemInfo);
        }
        else if (in_itemInfo.m_itemKind == 4)
        {
            m_itemList[6].Add(in_itemInfo);
        }
    }

    /// <summary>
    /// カテゴリチェンジ
    /// </summary>
    public void CategoryChange()
    {
        // Steps to the next category and wraps: at index 3 with four names it goes back to All.
        // Only the label changes here; SortBar rebuilds the bars.
        if ((int)m_categoryIndex < m_categoryName.Length - 1)
        {
            m_categoryIndex++;
        }
        else
        {
            m_categoryIndex = ItemBagUIManager.ItemCategory.All;
        }
        m_categoryLabel.text = m_categoryName[(int)m_categoryIndex];
    }

    /// <summary>
    /// バー並び変え
    /// テキスト更新完了の合図は無い
    /// </summary>
    public void SortBar()
    {
        // Returns to page 1 with the bar parent back at y 148, then rebuilds from the cached lists
        // without asking the server.
        if (m_springPos != null)
        {
            m_springPos.enabled = false;
        }
        DeleteBar();
        m_equipBarList.Clear();
        m_barParent.localPosition = new Vector3(0.0f, 148, 0.0f);
        m_springPos = m_barParent.GetComponent<SpringPosition>();
        numPage = 1;
        InfoUpdate(m_itemList[(int)m_categoryIndex]);
    }

    /// <summary>
    /// 確認用装備情報生成
    /// </summary>
    /// <param name="in_uniqueID"></param>
    /// <returns></returns>
    private ItemInfo EquipFind(long in_uniqueID)
    {
        // The worn item as the bag lists it (list 0 holds every item).
        return m_itemList[0].Find(item => item.m_itemUniqueID == in_uniqueID);
    }

    /// <summary>
    /// 装備情報取得
    /// </summary>
    private IEnumerator EquipDataGet()
    {
        // Waits for the list of equipped unique IDs.
        EquipListResponsePacket equipListResPacket = null;
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((EquipListResponsePacket obj) => { equipListResPacket = obj; }, new EquipListRequestPacket());
        // One entry per equipped slot. An ID of 0 or less leaves the slot's item info and element
        // null, and asks no upgrade.
        m_equipElementData = new EquipElementData[equipListResPacket.inEquipItemList.Length];
        for (int i = 0; i < equipListResPacket.inEquipItemList.Length; i++)
        {
            m_equipElementData[i].uniqueID = equipListResPacket.inEquipItemList[i];
            m_equipElementData[i].itemInfo = EquipFind(equipListResPacket.inEquipItemList[i]);
            if (equipListResPacket.inEquipItemList[i] > 0)
            {
                // The upgrade request is started without waiting, so EquipDataGet finishes before
                // those responses arrive.
                m_equipElementData[i].equipElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_equipElementData[i].itemInfo.m_itemNo);
                EquipUniqueInfoGet(m_equipElementData[i].itemInfo);
            }
            else
            {
                m_equipElementData[i].itemInfo = null;
                m_equipElementData[i].equipElement = null;
            }
        }
        // GuildGarageManager gets a reference to the same array this panel reads.
        GuildGarageManager.m_inst.m_equipElementData = m_equipElementData;
    }

    /// <summary>
    /// 装備時のパーツ情報取得の為
    /// </summary>
    private Coroutine EquipUniqueInfoGet(ItemInfo in_info)
    {
        // Starts the upgrade lookup on this component, so it runs only while the component's
        // object is active.
        return StartCoroutine(equipUniqueInfoGet(in_info));
    }

    private IEnumerator equipUniqueInfoGet(ItemInfo in_info)
    {
        if (in_info.m_itemKind == 2)
        {
            // 武器強化回数を取得する
            ItemInfoWeaponResponsePacket weaponResPacket = null;
            NetManager.inst.SendPacket(new ItemInfoRequestPacket(in_info.m_itemUniqueID), true);
            // Keeps only a weapon response whose unique number matches this item; responses for
            // other items are ignored.
            PacketRecieveHandler weaponInfo = (packetType, packet) =>
            {
                if(packet is ItemInfoWeaponResponsePacket)
                {
                    if(((ItemInfoWeaponResponsePacket)packet).inUniqueNo == in_info.m_itemUniqueID)
                    {
                        weaponResPacket = (ItemInfoWeaponResponsePacket)packet;
                    }
                }
            };
            NetManager.inst.packetRecieveEvent += weaponInfo;
            m_pendingHandlers.Add(weaponInfo);
            // This polls once per frame until the matching response has arrived. If it never
            // arrives, the coroutine keeps waiting and the handler stays subscribed until the
            // panel is disabled.
            while (weaponResPacket == null)
            {
                yield return null;
            }
            // The handler is unsubscribed after its response has been taken, or when the panel is
            // disabled, so each request adds exactly one handler for as long as it waits.
            NetManager.inst.packetRecieveEvent -= weaponInfo;
            m_pendingHandlers.Remove(weaponInfo);
            in_info.weoinResPacket = weaponResPacket;
            // A positive count appends the Reinforce text and the count to the item's name; a
            // count of 2 adds the text and "2".
            if (weaponResPacket.inUpgradeCount > 0)
            {
                ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_info.m_itemNo);
                in_info.m_itemName = itemElement.jpName + StringTable.StringTableGetValue("Reinforce") + weaponResPacket.inUpgradeCount.ToString();
            }
        }
        // Same request and wait as for weapons, for clothing responses.
        if (in_info.m_itemKind == 3)
        {
            // 防具強化回数を取得する
            ItemInfoClothingResponsePacket clothingResPacket = null;
            NetManager.inst.SendPacket(new ItemInfoRequestPacket(in_info.m_itemUniqueID), true);
            PacketRecieveHandler clothingInfo = (packetType, packet) =>
            {
                if (packet is ItemInfoClothingResponsePacket)
                {
                    if (((ItemInfoClothingResponsePacket)packet).inUniqueNo == in_info.m_itemUniqueID)
                    {
                        clothingResPacket = (ItemInfoClothingResponsePacket)packet;
                    }
                }
            };
            NetManager.inst.packetRecieveEvent += clothingInfo;
            m_pendingHandlers.Add(clothingInfo);
            while (clothingResPacket == null)
            {
                yield return null;
            }
            NetManager.inst.packetRecieveEvent -= clothingInfo;
            m_pendingHandlers.Remove(clothingInfo);
            in_info.clothResPacket = clothingResPacket;
            if (clothingResPacket.inUpgradeCount > 0)
            {
                ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_info.m_itemNo);
                in_info.m_itemName = itemElement.jpName + StringTable.StringTableGetValue("Reinforce") + clothingResPacket.inUpgradeCount.ToString();
            }
        }
        // Writes in_info over the entry with the same unique ID in list 0, stopping at the first
        // match.
        for (int i = 0; i < m_itemList[0].Count; i++)
        {
            if (m_itemList[0][i].m_itemUniqueID == in_info.m_itemUniqueID)
            {
                m_itemList[0][i] = in_info;
                break;
            }
        }
    }

    /// <summary>
    /// ページの更新
    /// </summary>
    /// <param name="in_page">ページ番号</param>
    public void PageUpdate(int in_page)
    {
        // Works only with more than one page. The page wraps: below 1 goes to the last page, and
        // past pageMax goes to 1, so with 3 pages a request for 4 shows page 1.
        if (pageMax > 1)
        {
            // The page buttons and input are switched off while the bars are rebuilt.
            m_leftPageObj.GetComponent<Collider>().enabled = false;
            m_rightPageObj.GetComponent<Collider>().enabled = false;
            m_pageInput.GetComponent<Collider>().enabled = false;
            int page = in_page;
            if (page < 1)
            {
                page = pageMax;
            }
            if (page > pageMax)
            {
                page = 1;
            }
            numPage = page;
            // Scrolls back to the top of the list before the new page is built.
            m_barParent.localPosition = new Vector3(0.0f, 148f, -1.0f);

            CreateExec(m_itemList[(int)m_categoryIndex]);
            if (m_springPos != null)
            {
                m_springPos.enabled = false;
            }
            m_springPos = m_barParent.GetComponent<SpringPosition>();
            LabelUpdate();
            m_leftPageObj.GetComponent<Collider>().enabled = true;
            m_rightPageObj.GetComponent<Collider>().enabled = true;
            m_pageInput.GetComponent<Collider>().enabled = true;
        }
    }

    /// <summary>
    /// 送信
    /// </summary>
    public void SubmitTask()
    {
        // Typed pages are clamped rather than wrapped: "9" with 3 pages becomes 3, "0" becomes 1,
        // and text that is not a number resets to page 1.
        int page;
        if (int.TryParse(m_pageInput.text, out page))
        {
            if (page < 1)
            {
                page = 1;
            }
            else if (page > pageMax)
            {
                page = pageMax;
            }
            numPage = page;
            m_pageInput.text = numPage.ToString();
        }
        else
        {
            numPage = 1;
            page = numPage;
            m_pageInput.text = numPage.ToString();
        }
        PageUpdate(page);
    }

    /// <summary>
    /// Empties all ten category lists and the equip bar map before a reload refills them.
    /// </summary>
    private void AllListClear()
    {
        for (int i = 0; i < 10; i++)
        {
            m_itemList[i].Clear();
        }
        m_equipBarList.Clear();
    }

    /// <summary>
    /// 表示情報の更新
    /// </summary>
    private void LabelUpdate()
    {
        // Shows weight against the player's max weight, items against frames, and the page as
        // current/max, for example 3/5.
        PlayerStatus status = myPlayerController.playerStatus;
        m_weightLabel.text = m_weightNum.ToString() + StringTable.StringTableGetValue("GarageWeightSlash") + status.maxWeight.ToString();
        m_frameLabel.text = m_itemAllNum + StringTable.StringTableGetValue("ItemKosu") + m_frameNum;
        m_pageLabel.text = StringTable.StringTableGetValue("GarageBagPage") + numPage + "/" + pageMax;
        m_pageInput.text = numPage.ToString();
    }

    /// <summary>
    /// Puts the bar parent back at y 148, the same top position SortBar and PageUpdate use.
    /// </summary>
    public void BarParentInit()
    {
        m_barParent.localPosition = new Vector3(0f, 148, 0f);
    }
}
