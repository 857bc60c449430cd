/*
 * Shows the guild garage contents as a paged list of bars, ten per page, filtered by item
 * category. On start or reactivation, InfoUpdate asks the server for the garage listing. It turns
 * each entry into an ItemInfo whose name and kind come from the item data table, and files it into
 * per-category lists, where list 0 holds every item. It then waits for the garage manager's
 * equipment data before building the bars for the current category and page. Page turns, typed
 * page numbers and category re-sorts all rebuild the visible bars through CreateExec, which first
 * destroys the previous bars and clears the map of bars by unique ID. numPage, pageMax and
 * m_categoryIndex are the state these paths share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildGarageDrawerExec : MonoBehaviour
{

    [SerializeField] private UILabel m_frameLabel; //アイテムフレームラベル

    [SerializeField] private UILabel m_categoryLabel; //アイテムカテゴリラベル

    [SerializeField] private GameObject m_categoryObj; //アイテムカテゴリボタン

    [SerializeField] private InputCheck m_pageInput; //ページ入力

    [SerializeField] private UILabel m_pageLabel; //ページラベル

    [SerializeField] private Transform m_barParent; //一時格納先

    [SerializeField] private UISlider m_slider; //スライダー

    [SerializeField] private UISlicedSprite m_sliderBack; //スライダー背景

    [SerializeField] private GameObject m_thumb; //スライダーつまみ

    [SerializeField] private GameObject m_leftPageObj; //左ページ移動オブジェ

    [SerializeField] private GameObject m_rightPageObj; //右ページ移動オブジェ

    //****************************************
    private List<List<ItemInfo>> m_itemList; //アイテムリスト

    /// <summary>
    /// Bars currently on screen; DeleteBar destroys every entry and empties the list before a page
    /// is rebuilt.
    /// </summary>
    private List<GameObject> barList; //オブジェリスト

    private CompactDictionary<long, GuildGarageBar> m_equipBarList; //装備オブジェリスト

    private GameObject m_barPrefab; //バープレハブ

    /// <summary>
    /// Vertical distance between bars, so the n-th bar of a page sits at y = -100 * n.
    /// </summary>
    private float m_barSpace = 100.0f;

    /// <summary>
    /// Bars per page; also the divisor for pageMax and for the first item index of a page.
    /// </summary>
    private int maxBarCount = 10;

    /// <summary>
    /// Recomputed for the shown category on every InfoUpdate(list) call and never below 1;
    /// PageUpdate wraps around it and SubmitTask clamps to it.
    /// </summary>
    private int pageMax = 1; //ページ最大数

    private SpringPosition m_springPos; //スプリングポジション
    
    private bool thumbPress;

    //****************************************
    public int numPage = 1; //ページ数

    private int m_frameNum; //アイテムフレーム数

    private int m_itemAllNum; //アイテム総数

    private float m_sliderRate; //スライダー割合

    /// <summary>
    /// Starts at 0, the all-items list, and also indexes m_categoryName, so it stays between 0 and
    /// 3 as CategoryChange cycles it.
    /// </summary>
    private ItemBagUIManager.ItemCategory m_categoryIndex; //カテゴリインデックス
    private string[] m_categoryName = new string[] //カテゴリ名全て
    {
        StringTable.StringTableGetValue("CategoryAll"),
        StringTable.StringTableGetValue("CategorySword"),
        StringTable.StringTableGetValue("CategoryArmor"),
        StringTable.StringTableGetValue("CategoryCloak"),
    };

    //****************************************
    private EquipElementData[] m_equipElementData; //装備パラメータ

    private void Awake()
    {
        // Moves the drawer to half the UI root width on X, keeping its current Y and Z.
        this.gameObject.transform.localPosition = new Vector3(GameSystemBase.UIRootWidth * 0.5f,this.transform.localPosition.y, this.transform.localPosition.z);
        this.gameObject.AddComponent<GuildGarageDrawerWindow>();

        m_barPrefab = (GameObject)Resources.Load("Prefabs/UI_Parts/PreFabs/GuildBar");

        m_itemList = new List<List<ItemInfo>>();
        barList = new List<GameObject>();
        m_equipBarList = new CompactDictionary<long, GuildGarageBar>();
        //初期リスト作成
        for (int i = 0; i < 10; i++)
        {
            m_itemList.Add(new List<ItemInfo>());
        }
    }

    private IEnumerator Start()
    {
        //全てのリストにアイテムを反映
        yield return InfoUpdate();
    }

    private void Update()
    {
    }

    /// <summary>
    /// Acts only when the requested state differs from the current one. Activation reloads the
    /// lists from the server, and any change destroys the bars that were shown.
    /// </summary>
    public void Exec(bool in_active)
    {
        if (this.gameObject.activeInHierarchy != in_active)
        {
            CommonUtilBase.SetActiveRecursively(this.gameObject, in_active);

            if (in_active)
            {
                //更新
                StartCoroutine(InfoUpdate());
            }
            
            //使い回しをリストから削除する
            DeleteBar();
        }
    }

    /// <summary>
    /// リスト更新
    /// </summary>
    public IEnumerator InfoUpdate()
    {
        InventoryListResponsePacket.Bag[] bag = null;
        int cap = 0;

        // The category button stays unclickable until the listing has been loaded and the page
        // built.
        m_categoryObj.GetComponent<Collider>().enabled = false;
        AllListClear();

        // The callback stores the bag array and the garage capacity; both are read only after this
        // wait finishes.
        yield return CommonApi.ListupGuildGarageStart((in_bag, in_cap) =>
        {
            bag = in_bag;
            cap = in_cap;
        });

        m_frameNum = cap;
        // Total item count for the frame label; the capacity above becomes the other number shown
        // there.
        m_itemAllNum = bag.Length;

        for (int i = 0; i < m_itemAllNum; i++)
        {
            ItemInfo itemInfo = new ItemInfo(bag[i].itemUniqueNo, bag[i].itemNo, bag[i].itemCount);
            ItemElementBase itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);
            itemInfo.m_itemName = itemElement.jpName;
            itemInfo.m_itemKind = (byte)itemElement.itemKind;
            ListCategory(itemInfo);
        }

        // Polls once per frame, with no time limit, until the garage manager has its equipment
        // data.
        while (GuildGarageManager.m_inst.m_equipElementData == null)
        {
            yield return null;
        }

        m_categoryLabel.text = m_categoryName[(int)m_categoryIndex];
        InfoUpdate(m_itemList[(int)m_categoryIndex]);
        m_categoryObj.GetComponent<Collider>().enabled = true;
    }

    /// <summary>
    /// 情報更新
    /// </summary>
    /// <param name="in_itemInfoList">アイテムリスト</param>
    private void InfoUpdate(List<ItemInfo> in_itemInfoList)
    {
        m_categoryObj.GetComponent<Collider>().enabled = false;
        
        //ページ最大数を保存
        pageMax = in_itemInfoList.Count / maxBarCount;

        //余りがある場合まだいける
        if (in_itemInfoList.Count % maxBarCount > 0f)
        {
            pageMax++;
        }
        else if (pageMax == 0)
        {
            pageMax++;
        }
        GameObject equipBar = null;

        if (in_itemInfoList.Count > 0)
        {
            CreateExec(in_itemInfoList);
        }
        else
        {
            ItemInfo itemInfo = new ItemInfo(0, 0, 0);
        
            itemInfo.m_itemName = StringTable.StringTableGetValue("DirectSale");

            equipBar = CreateBar(itemInfo);
            barList.Add(equipBar);
        }
        LabelUpdate();

        m_categoryObj.GetComponent<Collider>().enabled = true;
    }

    /// <summary>
    /// 
    /// </summary>
    private void CreateExec(List<ItemInfo> in_itemInfoList)
    {
        int startCount = 0;
        int barCount = 0;
        GameObject barObj = null;

        //使い回しをリストから削除する
        DeleteBar();
        m_equipBarList.Clear();

        //作り直し
        startCount = (numPage - 1) * maxBarCount;
        int num = in_itemInfoList.Count - startCount;

        // The last page can be partial: with 23 items on page 3, num is 3, so three bars are made
        // for indices 20 to 22. A page past the end gives a num of zero or less, and no bars are
        // made.
        if (num <= maxBarCount)
        {
            barCount = num;
        }
        else
        {
            barCount = maxBarCount;
        }
        //バーいっぱいにするか、最終バーまで化する
        for (int i = startCount; i < startCount + barCount; i++)
        {
            barObj = CreateBar(in_itemInfoList[i]);

            if (barObj != null)
            {
                barList.Add(barObj);
                //並び変え
                barObj.transform.localPosition = new Vector3(0, barList.Count * -m_barSpace, 0);
            }
        }
    }

    /// <summary>
    /// 
    /// </summary>
    private GameObject CreateBar(ItemInfo in_itemInfo)
    {
        // Returns null when the prefab failed to load or instantiation under m_barParent fails.
        if (m_barPrefab != null)
        {
            //プレファブを生成
            GameObject barObj = CommonApiBase.CreatePreUI(m_barPrefab, m_barParent);
            if (barObj != null)
            {
                GuildGarageBar bar = barObj.GetComponent<GuildGarageBar>();

                bar.m_itemInfo = in_itemInfo;

                // Tags the bar as a drawer bar before InfoUpdate so the bar refreshes with that
                // kind already set.
                bar.m_garageKind = GuildGarageInputExec.GarageKind.Drawer;
                //アクティブ化、情報更新
                bar.InfoUpdate();

                // Keyed by the item's unique ID; the dictionary is cleared with the bars before each
                // page is made.
                m_equipBarList.Add(in_itemInfo.m_itemUniqueID, bar);

                bar.EquipMarkActiveChange(true, false);

                return barObj;
            }
        }
        return null;
    }

    /// <summary>
    /// リスト中身を削除
    /// </summary>
    private void DeleteBar()
    {
        //使い回しをリストから削除する
        if (barList != null)
        {
            for (int i = 0; i < barList.Count; i++)
            {
                // DestroyImmediate removes the bars at once, so new bars made right after this
                // call don't share the parent with old ones.
                DestroyImmediate(barList[i]);
            }
            barList.Clear();
        }
    }

    /// <summary>
    /// アイテムカテゴリリスト
    /// </summary>
    private void ListCategory(ItemInfo in_itemInfo)
    {
        // List 0 holds every item. Kinds 1, 2 and 3 are also added to the list of the same
        // number and kind 4 to list 6; other kinds appear only in list 0.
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
    /// Advances to the next of the four category names and wraps from the last back to 0. Only the
    /// index and label change here; SortBar rebuilds the list for the new index.
    /// </summary>
    public void CategoryChange()
    {
        if ((int)m_categoryIndex < m_categoryName.Length - 1)
        {
            m_categoryIndex = m_categoryIndex + 1;
            m_categoryLabel.text = m_categoryName[(int)m_categoryIndex];
        }
        else
        {
            m_categoryIndex = 0;
            m_categoryLabel.text = m_categoryName[(int)m_categoryIndex];
        }
    }

    /// <summary>
    /// インベントリ内ソート変更
    /// </summary>
    public void SortBar()
    {
        // Caches the SpringPosition on the bar parent the first time and disables it, so it cannot
        // keep moving the parent away from the reset position set below.
        if (m_springPos == null)
        {
            m_springPos = m_barParent.GetComponent<SpringPosition>();
        }
        if (m_springPos != null)
        {
            m_springPos.enabled = false;
        }

        DeleteBar();

        m_equipBarList.Clear();
        // Puts the bar parent back at its top position; PageUpdate and BarParentInit use the same
        // Y of 148.
        m_barParent.localPosition = new Vector3(0, 148f, 0);
        // A category change always restarts at page 1, since the new list may have fewer pages.
        numPage = 1;
        InfoUpdate(m_itemList[(int)m_categoryIndex]);
    }

    /// <summary>
    /// アイテムユニークナンバー情報取得
    /// </summary>
    /// <param name="in_info">アイテム情報</param>
    private Coroutine EquipUniqueInfoGet(ItemInfo in_info)
    {
        return StartCoroutine(equipUniqueInfoGet(in_info));
    }

    /// <summary>
    /// アイテムユニークナンバー情報取得
    /// </summary>
    /// <param name="in_info">アイテム情報</param>
    private IEnumerator equipUniqueInfoGet(ItemInfo in_info)
    {
        ItemInfo itemInfo = in_info;

        // Only kinds 2 and 3 make a server request; any other kind goes straight to the write-back
        // loop.
        if (itemInfo.m_itemKind == 2)
        {
            ItemInfoWeaponResponsePacket weaponResPacket = null;
            // Accepts only a weapon response whose unique number matches this item, so replies for
            // other items on the same event are ignored.
            PacketRecieveHandler weaponHandler = (packetType, packet) =>
            {
                if (packet is ItemInfoWeaponResponsePacket && ((ItemInfoWeaponResponsePacket)packet).inUniqueNo == itemInfo.m_itemUniqueID)
                {
                    weaponResPacket = (ItemInfoWeaponResponsePacket)packet;
                }
            };

            // The handler is attached before the request is sent so a fast reply cannot be missed,
            // and it is detached once the reply has arrived.
            NetManager.inst.packetRecieveEvent += weaponHandler;
            NetManager.inst.SendPacket(new ItemInfoRequestPacket(itemInfo.m_itemUniqueID), true);

            while (weaponResPacket == null)
            {
                yield return null;
            }

            NetManager.inst.packetRecieveEvent -= weaponHandler;
            itemInfo.weoinResPacket = weaponResPacket;

            if (weaponResPacket.inUpgradeCount > 0)
            {
                ItemElementBase itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);
                // An upgraded item's name becomes the base name followed by the upgrade count; a
                // count of 0 leaves the name unchanged.
                itemInfo.m_itemName = itemElement.jpName + "" + weaponResPacket.inUpgradeCount.ToString();
            }
        }
        else if (itemInfo.m_itemKind == 3)
        {
            ItemInfoClothingResponsePacket clothingResPacket = null;
            PacketRecieveHandler clothingHandler = (packetType, packet) =>
            {
                if (packet is ItemInfoClothingResponsePacket && ((ItemInfoClothingResponsePacket)packet).inUniqueNo == itemInfo.m_itemUniqueID)
                {
                    clothingResPacket = (ItemInfoClothingResponsePacket)packet;
                }
            };

            NetManager.inst.packetRecieveEvent += clothingHandler;
            NetManager.inst.SendPacket(new ItemInfoRequestPacket(itemInfo.m_itemUniqueID), true);

            while (clothingResPacket == null)
            {
                yield return null;
            }

            NetManager.inst.packetRecieveEvent -= clothingHandler;
            itemInfo.clothResPacket = clothingResPacket;

            if (clothingResPacket.inUpgradeCount > 0)
            {
                ItemElementBase itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);
                itemInfo.m_itemName = itemElement.jpName + "" + clothingResPacket.inUpgradeCount.ToString();
            }
        }

        // Writes the updated info back into list 0 at every entry with the same unique ID.
        for (int i = 0; i < m_itemList[0].Count; i++)
        {
            if (m_itemList[0][i].m_itemUniqueID == itemInfo.m_itemUniqueID)
            {
                m_itemList[0][i] = itemInfo;
            }
        }
    }

    /// <summary>
    /// ページ送り更新
    /// </summary>
    public void PageUpdate(int in_page)
    {
        //ページ変更不可
        if (pageMax <= 1)
        {
            return;
        }

        // Both page buttons and the page input are disabled while the page rebuilds, then enabled
        // again at the end.
        m_leftPageObj.GetComponent<Collider>().enabled = false;
        m_rightPageObj.GetComponent<Collider>().enabled = false;

        m_pageInput.GetComponent<Collider>().enabled = false;

        //リストボタンイナクティブ
        if (m_springPos == null)
        {
            m_springPos = m_barParent.GetComponent<SpringPosition>();
        }
        if (m_springPos != null)
        {
            m_springPos.enabled = false;
        }

        int inputPage = in_page;

        //下限
        if (inputPage < 1) { inputPage = pageMax; }
        //上限
        else if (inputPage > pageMax) { inputPage = 1; }

        //本来のバーの位置に戻す
        numPage = inputPage;
        LabelUpdate();
        // Unlike SortBar and BarParentInit, this reset also sets Z to -1.
        m_barParent.localPosition = new Vector3(0, 148f, -1);
        CreateExec(m_itemList[(int)m_categoryIndex]);

        m_leftPageObj.GetComponent<Collider>().enabled = true;
        m_rightPageObj.GetComponent<Collider>().enabled = true;

        m_pageInput.GetComponent<Collider>().enabled = true;
    }

    /// <summary>
    /// ページ送り先入力値送信
    /// </summary>
    public void SubmitTask()
    {
        int inputPage;

        //数値
        if (int.TryParse(m_pageInput.text, out inputPage))
        {
            //最大数以上にはならない
            if (inputPage > pageMax) { inputPage = pageMax; }

            //最小数以下にはならない
            if (inputPage < 1) { inputPage = 1; }

            numPage = inputPage;
            m_pageInput.text = numPage.ToString();
        }
        //数値以外は直値が1にする
        else
        {
            // Text that is not a number resets to page 1 and rewrites the input field.
            numPage = 1;
            inputPage = numPage;
            m_pageInput.text = numPage.ToString();
        }

        //ページ更新
        PageUpdate(inputPage);
    }

    /// <summary>
    /// コレクションクリア
    /// </summary>
    private void AllListClear()
    {
        // Clears all ten category lists, including those that ListCategory never fills, together
        // with the bar map.
        for (int i = 0; i < 10; i++)
        {
            m_itemList[i].Clear();
        }

        m_equipBarList.Clear();
    }

    /// <summary>
    /// ラベルの表示更新
    /// </summary>
    private void LabelUpdate()
    {
        // Both labels join two numbers with the same "TxtFrameNum" separator: item count and
        // capacity here, then current page and page count below.
        m_frameLabel.text = m_itemAllNum + StringTable.StringTableGetValue("TxtFrameNum") + m_frameNum;

        //ページ送りラベル更新
        m_pageLabel.text = "" + numPage + StringTable.StringTableGetValue("TxtFrameNum") + pageMax;

        m_pageInput.text = numPage.ToString();
    }

    /// <summary>
    /// Resets the bar parent to the same top position that SortBar uses, with Z at 0.
    /// </summary>
    public void BarParentInit()
    {
        m_barParent.localPosition = new Vector3(0, 148, 0);
    }
}
