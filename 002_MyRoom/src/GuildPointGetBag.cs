/*
 * A Unity UI panel that lists the player's bag or garage items, so the player can pick one item
 * and show it in a separate GuildPointGetDetail panel. Create instantiates the prefab and stores a
 * result callback. Awake sets labels, lists, the detail panel and keyboard focus. Start builds the
 * category popup and then runs the Init coroutine. Init fetches the equip list and then the
 * inventory, drops equipped, locked and non-positive-paymentValue items, splits the rest into
 * per-category lists, and waits for the weapon and cloth detail fetches. CreateExec then builds up
 * to ten bars for the current page, and paging or a category change clears the selection and
 * rebuilds the bars. Closing invokes the callback with Result.Back and destroys both panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildPointGetBag : UiPanelControl
{
    //=== 静的メソッド

    public static GuildPointGetBag Create(Action<GuildManager.Result> res)
    {
        // Instantiates the prefab under the UI root and keeps the callback, which the close button
        // and the back key both invoke before destroying the panel.
        GuildPointGetBag bag = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "/GuildPoint/GuildPointGetBag.prefab").GetComponent<GuildPointGetBag>();
        bag.m_Result = res;
        return bag;
    }

    /// <summary>
    /// Method names given to the item bars and the category bars as string message targets on this
    /// game object, so renaming a receiving method needs a matching change here.
    /// </summary>
    readonly string SELECT_METHOD_NAME = "OnSelected";
    readonly string EVENT_METHOD_NAME = "OnEventSelected";

    /// <summary>
    /// DraggablePanelReset restores these two values whenever the page or the category changes, so
    /// scroll offset from the previous list is discarded.
    /// </summary>
    readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15.0f, 0.0f, -1.0f);
    readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0.0f, 0.0f, 500.0f, 400.0f);

    /// <summary>
    /// Bars per page; CreateExec derives m_PageMax from it, e.g. 23 items give 3 pages.
    /// </summary>
    readonly int MAX_BAR_COUNT = 10;
    
    /// <summary>
    /// Page state is 1-based; CreateExec clamps m_NumPage down to m_PageMax, and PageUpdate wraps
    /// it at both ends.
    /// </summary>
    int m_PageMax = 1;
    int m_NumPage = 1;

    [SerializeField] UILabel m_TitleLabel;
    [SerializeField] UILabel m_CategoryButtonLabel;
    [SerializeField] UILabel m_CloseButtonLabel;
    [SerializeField] UILabel m_WeightLabel;
    [SerializeField] UILabel m_CategoryTextLabel;
    [SerializeField] UILabel m_PageLabel;
    [SerializeField] UILabel m_BagNameLabel;
    [SerializeField] UILabel m_BagButtonLabel;
    [SerializeField] InputCheck m_PageInput;
    [SerializeField] UIGrid m_BarGrid;
    [SerializeField] UIDraggablePanel m_DraggablePanel;

    List<ItemInfoBar> m_BarList;

    GameObject m_BarPrefab;
    
    /// <summary>
    /// Outer index is the category number. List 0 holds every item that survives Init's filter, and
    /// lists 1 to 6 receive items by itemKind: 1→1, 2→2, 3→3, 6→4, 7→5, 4→6.
    /// </summary>
    List<List<InventoryListResponsePacket.Bag>> m_ItemInfoList;

    [SerializeField] UIGrid m_CategoryGrid;
    [SerializeField] TweenScale m_TweenScale;
    [SerializeField] BoxCollider m_FullCollider;

    /// <summary>
    /// Seven category names; this length sets how many item lists and category bars exist, and
    /// entry 0 is the default button label.
    /// </summary>
    readonly string[] m_CategoryNames = { StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_CATEGORY_TEXT00), StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_CATEGORY_TEXT01), StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_CATEGORY_TEXT02), StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_CATEGORY_TEXT03), StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_CATEGORY_TEXT04), StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_CATEGORY_TEXT05), StringTable.GetStringTable(StringTable.TableData.ITEM_BAG_CATEGORY_TEXT06) };

    /// <summary>
    /// Cast to int to pick the list shown; Init resets it to All.
    /// </summary>
    ItemBagUIManager.ItemCategory m_CategoryIndex;

    CategoryBar[] m_CategoryBarArray;

    SpringPosition m_SpringPos;

    /// <summary>
    /// Null means nothing is selected, and CreateExec then auto-selects the first bar it builds on
    /// the page.
    /// </summary>
    InventoryListResponsePacket.Bag? m_SelectBag;

    /// <summary>
    /// Keyed by item unique number and filled by coroutines that Init starts; CreateExec reads them
    /// for weapon and cloth bars only after Init's wait loop sees matching counts.
    /// </summary>
    CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;
    CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;

    /// <summary>
    /// inEquipItemList is checked for item kinds 2 and 3, avatarItemList for kinds 6 and 7.
    /// </summary>
    EquipListResponsePacket m_EQListPacket;

    Action<GuildManager.Result> m_Result;

    GuildPointGetDetail m_GuildPointGetDetail;

    /// <summary>
    /// Toggled by SelectBagButton; Init reads it to choose between the bag request and the garage
    /// request.
    /// </summary>
    InventoryType m_InventoryType;

    /// <summary>
    /// Two focus groups: the main panel controls and the category popup, whose group is enabled
    /// only while the popup is open.
    /// </summary>
    UIFocusableComponent m_MainFocus;
    UIFocusableComponent m_CatFocus;

    //=== プロパティ

    public UIFocusableComponent FocusCom
    {
        get
        {
            return m_MainFocus;
        }
    }

    public bool isBagInventory
    {
        get
        {
            return m_InventoryType == InventoryType.BAG;
        }
    }

    public bool isGarageInventory
    {
        get
        {
            return m_InventoryType == InventoryType.GARAGE;
        }
    }

    //=== パブリックメソッド

    public CommonUtilBase.WeaponUniqueInfos GetWeaponUniqueInfo( long id )
    {
        // Entries exist only for weapons that passed Init's filter, and only after its fetches
        // complete.
        return m_WeaponUniqueInfoList[id];
    }

    public CommonUtilBase.ClothUniqueInfos GetClothUniqueInfo( long id )
    {
        return m_ClothUniqueInfoList[id];
    }

    public InventoryListResponsePacket.Bag? GetEquipWeaponInfo()
    {
        // Returns the first weapon-category entry whose unique number appears anywhere in
        // inEquipItemList, or null when none does.
        foreach( var info in m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.WEAPON] )
        {
            if( IsWeaponEquip( info.itemUniqueNo ) )
            {
                return info;
            }
        }
        return null;
    }

    public InventoryListResponsePacket.Bag? GetEquipArmorInfo( EquipSite site )
    {
        foreach( var info in m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.ARMOR] )
        {
            // The site's integer value indexes one slot of inEquipItemList, and only an exact
            // unique-number match in that slot counts.
            if( m_EQListPacket.inEquipItemList[(int)site] == info.itemUniqueNo )
            {
                return info;
            }
        }
        return null;
    }

    public bool IsWeaponEquip( long uid )
    {
        // True when uid appears in any slot of inEquipItemList, not only in a weapon slot.
        return Array.FindIndex( m_EQListPacket.inEquipItemList, id => uid == id ) >= 0;
    }

    /// <summary>
    /// ==============================
    ///		UnityEngine Function
    /// ==============================
    /// </summary>

    protected override void Awake()
    {
        base.Awake();

        /// ラベル初期化
        m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.ITEM_BAG_TITLE );

        m_CategoryButtonLabel.text = m_CategoryNames[0];

        m_CloseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.COMMON_BACK );

        m_CategoryTextLabel.text = StringTable.GetStringTable( StringTable.TableData.ITEM_BAG_CATEGORY );

        m_BagNameLabel.text = StringTable.GetStringTable( StringTable.TableData.ITEM_BAG_BAG_NAME );

        /// アイテム情報保存リスト初期化
        m_ItemInfoList = new List<List<InventoryListResponsePacket.Bag>>();
        // One item list per category name, so every category index used later already has a list.
        for( int i = 0; i < m_CategoryNames.Length; i++ )
        {
            m_ItemInfoList.Add( new List<InventoryListResponsePacket.Bag>() );
        }

        /// 生成したバーを保存するリスト初期化
        m_BarList = new List<ItemInfoBar>();

        // Loaded once here and reused for every bar that CreateExec builds, including the empty
        // placeholder.
        m_BarPrefab = (GameObject) Resources.Load( "Prefabs/UI/Window/PreUi/ItemInfoBar" );

        m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
        m_ClothUniqueInfoList  = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();

        // A full-screen blocker sized to the UI root; it stays disabled until the category popup
        // opens, and CategoryOpen flips it and uses its state as the popup's open flag.
        m_FullCollider.size = new Vector3( GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0.0f );
        
        // The slots stay null until CategoryBarCreate runs in Start; GetCatFocusObjList skips null
        // slots, so SetFocus in Awake builds an empty category group.
        m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];

        m_FullCollider.enabled = false;

        // The detail panel is a separate object, so closing destroys it explicitly together with
        // this panel.
        m_GuildPointGetDetail = GuildPointGetDetail.Create( this );

        m_BagButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.ITEM_BAG_BAG_BUTTON0 );

        m_InventoryType = InventoryType.BAG;

        // Bars don't exist yet, so the main group holds only the buttons and the page input until
        // Init or CreateExec refreshes its parts.
        SetFocus();
        UIFocusManager.RequestFocus(m_MainFocus);
    }

    IEnumerator Start()
    {
        // Category bars must exist before Init so the popup and its focus group are ready.
        CategoryBarCreate();

        // The tween is reset and the blocker disabled, so the popup starts closed.
        m_TweenScale.enabled   = false;
        m_TweenScale.Reset( false );
        m_FullCollider.enabled = false;

        yield return Init();

        // The popup object stays hidden until CategoryOpen reactivates it.
        CommonUtilBase.SetActiveRecursively( m_TweenScale.gameObject, false );
    }

    /// <summary>
    /// ==============================
    ///		リスト初期化
    /// ==============================
    /// </summary>
    void AllListClear()
    {
        // Clears list 0 as well, which Init refills from the server response.
        for( int i = 0; i < m_CategoryNames.Length; i++ )
        {
            m_ItemInfoList[i].Clear();
        }

        m_WeaponUniqueInfoList.Clear();
        m_ClothUniqueInfoList.Clear();
    }

    /// <summary>
    /// ==============================
    ///		初期化
    /// ==============================
    /// </summary>
    public IEnumerator Init()
    {
        // Weight counts every returned item, including items the filter later drops; e.g. a locked
        // item of weight 3 with count 4 still adds 12.
        int totalWeight = 0;

        m_SelectBag = null;

        AllListClear();

        m_CategoryIndex = ItemBagUIManager.ItemCategory.All;
        m_CategoryButtonLabel.text = m_CategoryNames[0];

        DraggablePanelReset();

        // The connect dialog stays up through both requests and the detail wait, and
        // DeleteConnectDialog removes it at the end.
        CommonUtilBase.CreateConnectDialog();

        // The equip list must arrive first because the filter below checks each item against it.
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>( obj => m_EQListPacket = obj, new EquipListRequestPacket() );

        if( m_InventoryType == InventoryType.BAG )
        {
            m_BagButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.ITEM_BAG_BAG_BUTTON0 );

            yield return CommonApi.GetInventoryItemListStart( obj => m_ItemInfoList[0].AddRange( obj.inBag ) );
        }
        else
        {
            m_BagButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.ITEM_BAG_BAG_BUTTON1 );

            // The garage count argument is ignored; only the returned bags are appended.
            yield return CommonApi.ListupGarageStart( ( bags, count ) => m_ItemInfoList[0].AddRange( bags ) );
        }

        // An alias of list 0, so removals below edit the All category itself, and it ends up
        // holding only the kept items.
        List<InventoryListResponsePacket.Bag> allItems = m_ItemInfoList[0];

        for( int i = 0; i < allItems.Count; i++ )
        {
            ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find( allItems[i].itemNo );

            totalWeight += element.weight * allItems[i].itemCount;

            /// 装備中のアイテムは除外する
            bool isEquipped = false;
            // Only kinds 2 and 3 are checked against equipped slots and kinds 6 and 7 against
            // avatar slots; items of any other kind are never treated as equipped.
            if( element.itemKind == 2 || element.itemKind == 3 )
            {
                isEquipped = Array.FindIndex( m_EQListPacket.inEquipItemList, id => allItems[i].itemUniqueNo == id ) >= 0;
            }
            else if( element.itemKind == 6 || element.itemKind == 7 )
            {
                isEquipped = Array.FindIndex( m_EQListPacket.avatarItemList, id => allItems[i].itemUniqueNo == id ) >= 0;
            }

            // After removing at i, the next item shifts into i, so i-- makes the loop check that
            // index again; e.g. removing at 2 rechecks the item that was at 3.
            if( isEquipped || allItems[i].locked || element.paymentValue <= 0 )
            {
                allItems.Remove( allItems[i] );
                i--;
                continue;
            }

            // Kinds without a case here, such as 5, stay only in list 0.
            switch( element.itemKind )
            {
                case 1:
                    m_ItemInfoList[1].Add( allItems[i] );
                    break;
                case 2:
                    m_ItemInfoList[2].Add( allItems[i] );
                    // Each fetch runs as its own coroutine and adds its result under the packet's
                    // unique number when it completes.
                    StartCoroutine( CommonUtil.GetWeaponUniqueInfo( allItems[i], weapon => m_WeaponUniqueInfoList.Add( weapon.wepPacket.inUniqueNo, weapon ) ) );
                    break;
                case 3:
                    m_ItemInfoList[3].Add( allItems[i] );
                    StartCoroutine( CommonUtil.GetClothUniqueInfo( allItems[i], cloth => m_ClothUniqueInfoList.Add( cloth.clothPacket.inUniqueNo, cloth ) ) );
                    break;
                case 4:
                    m_ItemInfoList[6].Add( allItems[i] );
                    break;
                case 6:
                    m_ItemInfoList[4].Add( allItems[i] );
                    break;
                case 7:
                    m_ItemInfoList[5].Add( allItems[i] );
                    break;
            }
        }

        m_WeightLabel.GetComponent<UILabel>().text = totalWeight + "/" + PlayerController.inst.playerStatus.maxWeight;

        /// 固有情報の取得が終わるまで待つ
        int uniqueInfoCount = m_ItemInfoList[2].Count + m_ItemInfoList[3].Count;
        // Polls once per frame and exits only when every started weapon and cloth fetch has added
        // its entry, so CreateExec's dictionary lookups find their keys.
        while( uniqueInfoCount != m_WeaponUniqueInfoList.Count + m_ClothUniqueInfoList.Count )
        {
            yield return null;
        }

        // m_NumPage is not reset here; CreateExec clamps it to the new page count.
        CreateExec( m_ItemInfoList[(int)m_CategoryIndex] );

        CommonUtilBase.DeleteConnectDialog();

        // Focus is rebuilt now that the bars exist, and then requested again.
        m_MainFocus.SetParts( GetFocusObjList(), true );
        UIFocusManager.RequestFocus( m_MainFocus );
    }

    void DeleteBar()
    {
        if( m_BarList != null )
        {
            for( int i = 0; i < m_BarList.Count; i++ )
            {
                // Destroyed immediately so the old bars are gone before new ones join the grid and
                // it repositions.
                DestroyImmediate( m_BarList[i].gameObject );
            }
            m_BarList.Clear();
        }
    }

    void SelectExec( InventoryListResponsePacket.Bag bag )
    {
        m_SelectBag = bag;
        // The detail panel shows the chosen item; each bar then updates its background based on
        // the selected unique number.
        m_GuildPointGetDetail.SetInfo( bag );

        foreach( var bar in m_BarList )
        {
            bar.BackColorCheck( bag.itemUniqueNo );
        }
    }

    /// <summary>
    /// ==============================
    ///		バー生成文処理
    /// ==============================
    /// </summary>
    /// <param name="items"></param>
    void CreateExec( List<InventoryListResponsePacket.Bag> items )
    {
        DeleteBar();

        // Ceiling division with a minimum of one page: 23 items give 2 + 1 = 3, and 0 items give 0
        // + 1 = 1.
        m_PageMax = items.Count / MAX_BAR_COUNT;
        if( items.Count % MAX_BAR_COUNT > 0 ) { m_PageMax++; }
        if( m_PageMax == 0 ) { m_PageMax++; }

        if( m_NumPage > m_PageMax ) { m_NumPage = m_PageMax; }

        // Start index and bar count for the page; e.g. page 3 of 23 items gives index 20 and max
        // 3.
        int index = ( m_NumPage - 1 ) * MAX_BAR_COUNT;
        int max   = items.Count - index;
        
        if( max > MAX_BAR_COUNT ) { max = MAX_BAR_COUNT; }

        for( int i = index; i < index + max; i++ )
        {
            GameObject obj = CommonApiBase.CreatePreUI( m_BarPrefab, m_BarGrid.transform );
            // A bar that fails to instantiate is skipped, so that item gets no bar on this page.
            if( obj == null ) { continue; }

            // ドラッグ
            UIDragPanelContents drag = obj.AddComponent<UIDragPanelContents>();
            drag.draggablePanel = m_DraggablePanel;

            ItemInfoBar bar = obj.GetComponent<ItemInfoBar>();

            /// バーに情報をもたせる
            ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find( items[i].itemNo );
            bar.WindowHalfSize = 200f;

            bar.SetBag( items[i] );

            /// イベント受付
            bar.SetEventReceiver( this.gameObject, SELECT_METHOD_NAME );

            // Weapons and clothes carry an equipped mark and their fetched details; kinds 6 and 7
            // check avatar slots, and consumables usable as shortcuts show a shortcut mark.
            if( element.itemKind == 2 || element.itemKind == 3 ) // 武器・服なら
            {
                bool is_weapon_equip = Array.FindIndex( m_EQListPacket.inEquipItemList, id => items[i].itemUniqueNo == id ) >= 0;

                bar.SetEquipMark( is_weapon_equip, StringTable.GetStringTable( StringTable.TableData.ITEM_BAG_EQUIPPED ), new Color32( 255, 0, 0, 255 ), new Color32( 0, 0, 0, 255 ) );

                if( element.itemKind == 2 )
                {
                    // This lookup relies on Init's wait loop having stored this item's details.
                    bar.SetWeaponInfo( m_WeaponUniqueInfoList[items[i].itemUniqueNo] );
                }
                else
                {
                    bar.SetArmorInfo( m_ClothUniqueInfoList[items[i].itemUniqueNo] );
                }
            }
            else if( element.itemKind == 6 || element.itemKind == 7 ) // 装飾品・仮面なら
            {
                bar.SetLabel( element.JpNameWithColor, string.Empty );

                bool is_cloth_equip = Array.FindIndex( m_EQListPacket.avatarItemList, id => items[i].itemUniqueNo == id ) >= 0;

                bar.SetEquipMark( is_cloth_equip, StringTable.GetStringTable( StringTable.TableData.ITEM_BAG_EQUIPPED ), new Color32( 255, 0, 0, 255 ), new Color32( 0, 0, 0, 255 ) );
            }
            else if( element.itemKind == 1 && element.isShortCut > 0 ) // 消費アイテムなら
            {
                Shortcut shortcut = ShortCutManager.m_inst.myCharaShortcut;
                bool isShortCutItem = shortcut.IsShortCut( items[i].itemUniqueNo );

                bar.SetLabel( element.JpNameWithColor, string.Empty );
                bar.SetEquipMark( isShortCutItem, StringTable.GetStringTable( StringTable.TableData.ITEM_BAG_SHORTCUTED ), new Color32( 0, 200, 255, 255 ), new Color32( 0, 0, 255, 255 ) );
            }
            else
            {
                bar.SetLabel( element.JpNameWithColor, string.Empty );

                bar.SetEquipMark( false, string.Empty, Color.white, Color.white );
            }

            m_BarList.Add( bar );

            // With no current selection, the first bar built on the page becomes selected.
            if( m_SelectBag.HasValue == false )
            {
                SelectExec( items[i] );
            }
        }

        m_BarGrid.Reposition();

        m_MainFocus.SetParts( GetFocusObjList(), false );

        PageLabelUpdate();

        // With no items, one placeholder bar in off mode is shown and the detail panel is hidden.
        // The placeholder goes into m_BarList so the next DeleteBar removes it, but it joins the
        // focus list only on the next refresh.
        if( items.Count > 0 )
        {
            if( m_GuildPointGetDetail.gameObject.activeInHierarchy == false )
            {
                m_GuildPointGetDetail.gameObject.SetActive( true );
            }
        }
        else
        {
            GameObject emptyObj = CommonApiBase.CreatePreUI( m_BarPrefab, m_BarGrid.transform );
            ItemInfoBar emptyBar = emptyObj.GetComponent<ItemInfoBar>();

            emptyBar.SetOffMode();
            m_BarList.Add( emptyBar );

            m_BarGrid.Reposition();

            m_GuildPointGetDetail.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// ==============================
    ///		ページ更新
    /// ==============================
    /// </summary>
    void PageUpdate( int in_page )
    {
        // With only one page, paging does nothing, and the page number and list are left
        // unchanged.
        if( m_PageMax <= 1 ) { return; }

        // The SpringPosition is cached on first use and disabled, so a running spring animation
        // doesn't move the panel after the reset below.
        if( m_SpringPos == null )
        {
            m_SpringPos = m_DraggablePanel.GetComponent<SpringPosition>();
        }
        if( m_SpringPos != null )
        {
            m_SpringPos.enabled = false;
        }

        int tmpPage = in_page;

        // Paging wraps around: with 3 pages, page 0 becomes 3 and page 4 becomes 1.
        if( tmpPage < 1 )
        {
            /// ページ数を最後のページにする
            tmpPage = m_PageMax;
        }
        else if( tmpPage > m_PageMax )
        {
            /// ページ数を最初のページにする
            tmpPage = 1;
        }

        /// 更新
        m_NumPage = tmpPage;

        /// 初期位置に戻す
        DraggablePanelReset();

        // The selection is cleared so the first bar of the new page is auto-selected.
        m_SelectBag = null;

        CreateExec( m_ItemInfoList[(int)m_CategoryIndex] );
    }

    void PageLabelUpdate()
    {
        // Shows the page prefix followed by the current and total pages, e.g. 2/3, and mirrors the
        // current page into the input box.
        m_PageLabel.text = StringTable.GetStringTable( StringTable.TableData.COMMON_PAGE ) + m_NumPage + @"/" + m_PageMax;

        m_PageInput.text = m_NumPage.ToString();
    }

    /// <summary>
    /// ==============================
    ///		DraggablePanel初期化
    /// ==============================
    /// </summary>
    public void DraggablePanelReset()
    {
        /// 元の位置に戻す
        m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;

        /// レンジを戻す
        m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
    }

    public void CategoryBarCreate()
    {
        GameObject barPrefab = (GameObject) Resources.Load( "Prefabs/UI/Window/PreUi/CategoryBar" );

        for( int i = 0; i < m_CategoryBarArray.Length; i++ )
        {
            // CategoryNo stores the array index, which CategorySort casts back to the category
            // enum.
            m_CategoryBarArray[i] = CommonApiBase.CreatePreUI( barPrefab, m_CategoryGrid.transform ).GetComponent<CategoryBar>();

            m_CategoryBarArray[i].CategoryNo   = i;

            m_CategoryBarArray[i].CategoryName = m_CategoryNames[i];

            m_CategoryBarArray[i].transform.parent = m_CategoryGrid.transform;

            // Clicks on a category bar are sent to this object under EVENT_METHOD_NAME.
            m_CategoryBarArray[i].eventReceiver = this.gameObject;

            m_CategoryBarArray[i].transform.localPosition = Vector3.zero;
            m_CategoryBarArray[i].transform.localScale    = Vector3.one;

            m_CategoryBarArray[i].callWhenSelected = EVENT_METHOD_NAME;
        }

        m_CategoryGrid.Reposition();

        // The category focus group is rebuilt now that its bars exist, replacing the empty set
        // from Awake.
        m_CatFocus.SetParts( GetCatFocusObjList(), true );
    }

    private void CategorySort( CategoryBar bar )
    {
        // Called with the picked bar, which sets both the label and the category index.
        m_CategoryButtonLabel.text = bar.CategoryName;
        m_CategoryIndex            = (ItemBagUIManager.ItemCategory)bar.CategoryNo;

        // Toggles the popup, which closes it since a bar could only be picked while it was open.
        CategoryOpen();


        if( m_SpringPos == null )
        {
            m_SpringPos = m_DraggablePanel.GetComponent<SpringPosition>();
        }
        if( m_SpringPos != null )
        {
            m_SpringPos.enabled = false;
        }

        DraggablePanelReset();

        m_SelectBag = null;

        // A category change always returns to page 1 with no selection.
        m_NumPage = 1;

        CreateExec( m_ItemInfoList[(int)m_CategoryIndex] );
    }

    public void CategoryOpen()
    {
        // The popup is reactivated before the toggle so the tween can play in either direction.
        CommonUtilBase.SetActiveRecursively( m_TweenScale.gameObject, true );
        m_TweenScale.Toggle();
        // The blocker's enabled state doubles as the popup's open flag, and the category focus
        // follows it.
        m_FullCollider.enabled = !m_FullCollider.enabled;

        m_CatFocus.enabled = m_FullCollider.enabled;
        if( m_CatFocus.enabled )
        {
            UIFocusManager.RequestFocus( m_CatFocus );
        }
        else
        {
            UIFocusManager.RemoveFocus( m_CatFocus );
        }
    }

    public void CategotyTweenEnd()
    {
        // Runs after a tween and hides the category bars only when the popup has just closed.
        if( m_FullCollider.enabled == false )
        {
            CategoryBar p;

            CategoryBar[] childs = m_CategoryBarArray;
            for( int i = 0; i < childs.Length; i++ )
            {
                p = childs[i];

                CommonUtilBase.SetActiveRecursively( p.gameObject, false );
            }
        }
    }

    public override void OnChildClick( GameObject component )
    {
        switch( component.name )
        {
            case "CloseButton":
                // The callback runs before both panels are destroyed; OnBackKey does the same.
                m_Result( GuildManager.Result.Back );
                DestroyImmediate( m_GuildPointGetDetail.gameObject );
                DestroyImmediate( this.gameObject );
                break;
            case "NextPageButton":
                PageUpdate( m_NumPage + 1 );
                break;
            case "BackPageButton":
                PageUpdate( m_NumPage - 1 );
                break;
            // Cancel and the category button both toggle the popup.
            case "CancelButton": 
                CategoryOpen();
                break;
            case "CategoryButton":
                CategoryOpen();
                break;
            case "SelectBagButton":
                // Switches between bag and garage, forces the popup closed and hidden, and reloads
                // everything through Init.
                m_InventoryType = m_InventoryType == InventoryType.BAG ? InventoryType.GARAGE : InventoryType.BAG;
                m_TweenScale.enabled = false;
                m_TweenScale.Reset( false );
                m_FullCollider.enabled = false;
                CommonUtilBase.SetActiveRecursively( m_TweenScale.gameObject, false );
                StartCoroutine( Init() );
                break;
        }
    }

    public override void OnChildSubmit( GameObject component )
    {
        switch( component.name )
        {
            case "PageInputCheck":
                // The typed text is converted with bounds 1 and m_PageMax passed in. If there is
                // only one page, PageUpdate returns early but m_NumPage has already been set.
                m_NumPage = CommonUtilBase.StringToInt( 1, m_PageMax, m_PageInput.text );
                PageUpdate( m_NumPage );
                m_PageInput.text = m_NumPage.ToString();
                break;
        }
    }

    public override void OnBackKey()
    {
        m_Result( GuildManager.Result.Back );
        DestroyImmediate( m_GuildPointGetDetail.gameObject );
        DestroyImmediate( this.gameObject );
    }


    void SetFocus()
    {
        // Submitting on the category button moves focus into the popup group, and submitting on
        // the bag button moves focus to the detail panel and resets its selection.
        m_MainFocus = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject );
        m_MainFocus.onSubmitKeyAction = (obj) =>{
            if( obj != null )
            {
                var name = obj.name;
                if( name == "CategoryButton" )
                {
                    UIFocusManager.RequestFocus( m_CatFocus );
                    m_CatFocus.enabled = true;
                }
                else if( name == "SelectBagButton" )
                {
                    UIFocusManager.RequestFocus( m_GuildPointGetDetail.FocusCom );
                    m_GuildPointGetDetail.FocusCom.SelectReset();
                }
            }
        };

        // The category group starts disabled, and submitting any entry in it removes its focus and
        // disables it again.
        m_CatFocus = UIFocusableComponent.CreateAndSetFocus( GetCatFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject );
        m_CatFocus.enabled = false;
        m_CatFocus.onSubmitKeyAction = (obj) =>
        {
            UIFocusManager.RemoveFocus( m_CatFocus );
            m_CatFocus.enabled = false;
        };
    }

    //==========================================
    //
    // 内部メソッド
    //
    //==========================================


    List<GameObject> GetFocusObjList()
    {
        // The list holds the bag button, the category button, each bar, next page, the page input,
        // back page and close, in that order; the buttons are found through their labels' parent
        // objects or by child name.
        var list = new List<GameObject>();

        list.Add( m_BagButtonLabel.transform.parent.gameObject );

        list.Add( m_CategoryButtonLabel.transform.parent.gameObject );

        foreach( var bar in m_BarList )
        {
            list.Add( bar.gameObject );
        }

        list.Add( this.transform.Find( "NextPageButton" ).gameObject );
        list.Add( m_PageInput.gameObject );
        list.Add( this.transform.Find( "BackPageButton" ).gameObject );
        list.Add( m_CloseButtonLabel.transform.parent.gameObject );

        return list;
    }

    List<GameObject> GetCatFocusObjList()
    {
        var list = new List<GameObject>();
        // Null slots are skipped; they occur when this runs from Awake before CategoryBarCreate
        // fills the array.
        var categoryBars = m_CategoryBarArray;
        for( int i=0; i<categoryBars.Length; i++ )
        {
            var cat = categoryBars[i];
            if( cat != null ){
                list.Add( cat.gameObject );
            }
        }
        return list;
    }

}
