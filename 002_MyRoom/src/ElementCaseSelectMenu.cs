/*
 * Shows the element case as a paged list of item bars and passes clicks on them to the
 * ElementCaseManager state machine. Create builds the panel and stores a result callback. InitInfo
 * rebuilds m_ElementItemMetaList from the manager's item list, filtered by the pull-down category
 * or the saved sort/filter settings. In Npc mode it puts an add slot in front, and in Main mode it
 * puts an expand entry at the end. BarPageControl calls PageUpdate, which fetches missing
 * weapon/cloth details for the visible items, then builds the bars and refocuses. In Npc mode a
 * click hands the item back through the callback; in Main mode it shows details or starts the
 * capacity-expansion purchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElementCaseSelectMenu : UiPanelControl
{
    [SerializeField] private UILabel m_leftTitleLabel;
    [SerializeField] private UILabel m_rightTitleLabel;
    [SerializeField] private UILabel m_closeButtonLabel;
    [SerializeField] private UILabel m_amountLabel;
    [SerializeField] private UILabel m_descMessageButtonLabel;
    [SerializeField] private ItemDescPanel m_itemDescPanel;
    [SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField] private BarPageControl m_BarPageCtrl;
    [SerializeField] private UIButton m_descMessageButton;
    [SerializeField] private UITextButton m_detailButton;
    [SerializeField] private UITextButton m_synthesisButton;
    [SerializeField] private GameObject m_descMessageButton2;
    [SerializeField] private GameObject m_buttonMode1;
    [SerializeField] private GameObject m_buttonMode2;
    [SerializeField] private GameObject m_synthesisMode;
    [SerializeField] private GameObject m_detailMode;
    [SerializeField] private ItemBarBase m_itemBar;
    [SerializeField] private ItemDescPanel m_detailDescPanel;
    [SerializeField] private PullDownListButton m_PullDownListButton;

    /// <summary>
    /// Marker entry for the meta list: PageUpdateTask tells it apart from ElementItemInfo by type
    /// and creates an expand bar for it; its dummy property is not read here.
    /// </summary>
    private class ExpandInfo
    {
        public int dummy { get; set; }
    }

    /// <summary>
    /// Npc adds a leading add slot and returns clicked items through m_Result; Main shows details
    /// on click and may add a trailing expand entry.
    /// </summary>
    public enum MenuMode
    {
        Npc,
        Main,
    }

    /// <summary>
    /// Set at the end of PageUpdateTask and consumed by Update on a later frame, which moves the
    /// scroll bar back to the top once the new bars exist.
    /// </summary>
    private bool                    m_scrollBarReset = false;
    /// <summary>
    /// While true, OnBackKey does nothing; it is raised during list rebuilds, page loads, the
    /// fallback help window and while the panel is hidden for a purchase.
    /// </summary>
    private bool                    m_backEventSkip = false;
    /// <summary>
    /// Stored by Create and invoked directly before switching to the Npc item-select states, so it
    /// must be set before an Npc-mode bar is clicked.
    /// </summary>
    private Action<ElementCaseManager.ElementItemInfo> m_Result = null;
    private MenuMode                m_MenuMode = MenuMode.Npc;
    private UIFocusableComponent    m_focusCom = null;
    private ItemSortFilterWindow.SortFilterSettings m_elementSortFilterSettings;
    private ElementCaseManager.PullDownCategory m_NowCategory;
    /// <summary>
    /// Mixed list: real items and the add slot (ItemNo 0) as ElementItemInfo, plus at most one
    /// ExpandInfo; pages are windows of DISP_MAX entries over it.
    /// </summary>
    private List<object>            m_ElementItemMetaList = new List<object>();
    /// <summary>
    /// Bars of the current page only; cleared in PageUpdateTask and refilled by the completion
    /// callbacks of CreateAndSetBar, then used for highlighting and focus order.
    /// </summary>
    private List<ItemBarBase>       m_BarList = new List<ItemBarBase>();
    private HelpBookElement         m_helpBookElement;
    /// <summary>
    /// Fallback help window; while this reference is non-null, OnClickTask ignores every click.
    /// </summary>
    private OkWindowExec            m_okWindow;

    /// <summary>
    /// Instantiates the panel prefab under the UI root and keeps the callback; the list stays empty
    /// until InitInfo is run.
    /// </summary>
    public static ElementCaseSelectMenu Create( Action<ElementCaseManager.ElementItemInfo> in_result )
    {
        ElementCaseSelectMenu ret
            = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ElementCaseSelectMenu" ).GetComponent<ElementCaseSelectMenu>();
        ret.m_Result = in_result;
        return ret;
    }
    protected override void Awake()
    {
        base.Awake();

        // The close button's parent and the second help button get a UiComponentControl pointing
        // at this panel, so their clicks reach OnChildClick, which identifies them by GameObject.
        m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_descMessageButton2.AddComponent<UiComponentControl>().panelControll = this;

        m_leftTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.element_14 );
        m_rightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.element_03 );
        m_closeButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.in_ok );
        m_amountLabel.text = string.Empty;
        m_descMessageButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.element_15 );

        m_synthesisButton.SetPanelControl( this );
        m_detailButton.SetPanelControl( this );
        m_detailButton.label_text = StringTable.GetStringTable( StringTable.TableData.element_34 );
        m_synthesisButton.label_text = StringTable.GetStringTable( StringTable.TableData.element_35 );

        m_descMessageButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        m_itemBar.NormalMode();

        // Page changes in BarPageControl call PageUpdate with the new page number.
        m_BarPageCtrl.UpdateFunc = PageUpdate;

        // Defaults used until InitInfo loads the saved settings; the category starts at ALL.
        m_elementSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
        m_NowCategory = ElementCaseManager.PullDownCategory.ALL;

        SetHelpBookElement();
    }
    /// <summary>
    /// A help book is used only when invite data for the ElementCase window exists and is enabled;
    /// otherwise m_helpBookElement stays null and the help button falls back to a plain text
    /// window.
    /// </summary>
    private void SetHelpBookElement()
    {
        var help_content = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find( UiWindowNameEnum.ElementCase );
        if ( help_content.HasValue && help_content.Value.isEnable )
        {
            m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find( help_content.Value.help_book_id );
        }
    }
    /// <summary>
    /// With the new filter/sort feature, fills the pull-down with the category names. A chosen
    /// label is mapped back to its category by a linear search of the same dictionary, and a label
    /// with no match gives ALL.
    /// </summary>
    private void Start()
    {
        if ( ElementCaseManager.inst.IsUseNewFilterSort )
        {
            List<string> strs = new List<string>();
            foreach ( string str in ElementCaseManager.inst.CatNameDic.Values )
            {
                strs.Add( str );
            }
            // SORT_FILTER opens the sort/filter window, whose close runs InitInfo again through
            // ChangeSortFilter; every other category rebuilds the list at once.
            m_PullDownListButton.Init( strs, str => {
                ElementCaseManager.PullDownCategory category = ElementCaseManager.PullDownCategory.ALL;
                foreach ( KeyValuePair<ElementCaseManager.PullDownCategory, string> pair in ElementCaseManager.inst.CatNameDic.GetEnumerable() )
                {
                    if ( pair.Value == str )
                    {
                        category = pair.Key;
                        break;
                    }
                }
                m_NowCategory = category;
                // Filter並び替え
                if ( m_NowCategory == ElementCaseManager.PullDownCategory.SORT_FILTER )
                {
                    SortFilterClick();
                }
                else
                {
                    StartCoroutine( InitInfo( m_MenuMode ) );
                }
            } );
            m_PullDownListButton.PermitSameSelect = true;
        }
    }
    /// <summary>
    /// The scroll reset runs here, after PageUpdateTask has finished, and the flag is cleared so it
    /// happens once per page build.
    /// </summary>
    private void Update()
    {
        // スクロールバーの位置リセット
        if ( m_scrollBarReset )
        {
            m_ScrollBarPanel.ScrollBar.scrollValue = 0;
            m_ScrollBarPanel.ScrollBar.ForceUpdate();
            m_scrollBarReset = false;
        }
    }
    /// <summary>
    /// Reloads the stored sort/filter settings on each call, so m_elementSortFilterSettings always
    /// reflects the saved values when the feature is on. With the feature off, the pull-down is
    /// destroyed; Unity's null check then skips this on later calls.
    /// </summary>
    public IEnumerator InitInfo( MenuMode mode )
    {
        if ( ElementCaseManager.inst.IsUseNewFilterSort )
        {
            m_elementSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings( SortFilterUtil.ItemSortFilterUI.ElementCase_Element );
            if ( m_NowCategory == ElementCaseManager.PullDownCategory.SORT_FILTER )
            {
                var category_text = SortFilterUtil.GetCategoryLabelText( m_elementSortFilterSettings );
                m_PullDownListButton.ButtonLabel.text = category_text;
            }
        }
        else if ( m_PullDownListButton != null )
        {
            Destroy( m_PullDownListButton.gameObject );
        }

        // buttonMode2 is shown in Main mode and buttonMode1 in Npc mode, the second derived from
        // the first's active state; the right pane always starts in synthesis mode.
        m_buttonMode2.SetActive( mode == MenuMode.Main );

        m_buttonMode1.SetActive( !m_buttonMode2.activeSelf );

        m_synthesisMode.SetActive( true );
        m_detailMode.SetActive( false );

        m_MenuMode = mode;
        // Back key is blocked while the list is rebuilt, then released just before PageUpdate,
        // which blocks it again for its own loading.
        m_backEventSkip = true;

        m_itemDescPanel.DescText = ElementCaseManager.inst.GetTotalAddStatusString();
        m_amountLabel.text = StringTable.GetStringTable( StringTable.TableData.element_08 );
        // Amount text is element_08 followed by element_42 formatted with the stored item count
        // and the capacity.
        m_amountLabel.text = m_amountLabel.text
            + string.Format( StringTable.GetStringTable( StringTable.TableData.element_42 ),
                ElementCaseManager.inst.ElementItemList.Length, ElementCaseManager.inst.ElementItemListCapacity );

        m_ElementItemMetaList.Clear();

        // 追加枠
        if ( m_MenuMode == MenuMode.Npc )
        {
            // The add slot is only offered when there is room; for example 30 items in a capacity
            // of 30 give no slot. PageUpdateTask recognises it by ItemNo == 0.
            if ( ElementCaseManager.inst.ElementItemList.Length < ElementCaseManager.inst.ElementItemListCapacity )
            {
                m_ElementItemMetaList.Add( new ElementCaseManager.ElementItemInfo() );
            }
        }

        // Each pull-down category maps to a fresh settings object: ALL turns every filter on,
        // WEAPON and ARMOR keep only their own filter, and FIX_ELEMENT_SORT keeps both and sorts
        // by fixed element ascending.
        if ( ElementCaseManager.inst.IsUseNewFilterSort )
        {
            ItemSortFilterWindow.SortFilterSettings settings = null;
            if ( m_NowCategory == ElementCaseManager.PullDownCategory.SORT_FILTER )
            {
                settings = m_elementSortFilterSettings;
            }
            else if ( m_NowCategory == ElementCaseManager.PullDownCategory.ALL )
            {
                // 全表示
                settings = new ItemSortFilterWindow.SortFilterSettings();
                settings.SetFilterAllON();
            }
            else if ( m_NowCategory == ElementCaseManager.PullDownCategory.WEAPON )
            {
                // 武器種別指定
                settings = new ItemSortFilterWindow.SortFilterSettings();
                settings.SetFilterAllOFF();
                settings.WeaponFilterFlg = true;
            }
            else if ( m_NowCategory == ElementCaseManager.PullDownCategory.ARMOR )
            {
                // 防具種別指定
                settings = new ItemSortFilterWindow.SortFilterSettings();
                settings.SetFilterAllOFF();
                settings.ClothFilterFlg = true;
            }
            else if ( m_NowCategory == ElementCaseManager.PullDownCategory.FIX_ELEMENT_SORT )
            {
                // 属性(英数字順)
                settings = new ItemSortFilterWindow.SortFilterSettings();
                settings.SetFilterAllOFF();
                settings.WeaponFilterFlg = true;
                settings.ClothFilterFlg = true;
                settings.SortMode = ItemSortFilterWindow.SortFilterSettings.SortKind.FixElement_Asc;
            }

            // A category matched by none of the branches leaves settings null and shows the
            // unfiltered list.
            if ( settings != null )
            {
                ElementCaseManager.ElementItemInfo[] metas = ElementCaseManager.inst.CreateElementItemFilterList( settings );
                m_ElementItemMetaList.AddRange( metas );
            }
            else
            {
                m_ElementItemMetaList.AddRange( ElementCaseManager.inst.ElementItemList );
            }
        }
        else
        {
            // 全表示
            m_ElementItemMetaList.AddRange( ElementCaseManager.inst.ElementItemList );
        }

        // 拡張枠
        if ( m_MenuMode == MenuMode.Main )
        {
            // The expand entry appears only while capacity is below the limit from
            // GetElementCaseLimitExtend.
            if ( ElementCaseManager.inst.ElementItemListCapacity < ElementCaseUtil.GetElementCaseLimitExtend() )
            {
                m_ElementItemMetaList.Add( new ExpandInfo() );
            }
        }

        // ページ作成
        m_BarPageCtrl.CalcMaxPage( m_ElementItemMetaList.Count, ElementCaseManager.DISP_MAX );
        m_BarPageCtrl.NowPage = 1;
        m_backEventSkip = false;
        PageUpdate( 1 );

        yield break;
    }
    /// <summary>
    /// Wraps the coroutine so it fits BarPageControl's UpdateFunc delegate.
    /// </summary>
    private void PageUpdate( int page )
    {
        StartCoroutine( PageUpdateTask( page ) );
    }
    /// <summary>
    /// Shows one page. First it fetches unique weapon/clothing info for each real item on the page
    /// that does not hold it yet, one request at a time behind a connect dialog. Then it creates
    /// the bars.
    /// </summary>
    private IEnumerator PageUpdateTask( int page )
    {
        // First list index of the page; for example page 3 with DISP_MAX 10 starts at index 20 and
        // covers 20 to 29.
        int disp_start = ( page - 1 ) * ElementCaseManager.DISP_MAX;

        // 古い表示バー破棄
        m_ScrollBarPanel.AllBarDestroy();
        m_BarList.Clear();

        m_backEventSkip = true;
        CommonUtilBase.CreateConnectDialog();

        // 装備品情報取得
        for ( int load_count = 0; ; load_count++ )
        {
            int load_idx = load_count + disp_start;
            if ( load_idx >= m_ElementItemMetaList.Count )
            {
                break;
            }
            if ( load_count >= ElementCaseManager.DISP_MAX )
            {
                break;
            }
            ElementCaseManager.ElementItemInfo info = m_ElementItemMetaList[load_idx] as ElementCaseManager.ElementItemInfo;
            // ExpandInfo entries (null after the cast), the add slot and entries that already hold
            // weapon or cloth info have nothing to fetch.
            if ( info == null || info.ItemNo == 0 || !info.isEmptyItemInfo )
            {
                continue;
            }
            // On success the packets are written onto the shared ElementItemInfo, so the bars
            // built below and the Main-mode detail view use them; on failure the entry keeps no
            // unique info and its bar is built without it.
            yield return ElementCaseManager.inst.GetItemUniqueInfo(
                ( bool enable, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket ) => {
                    if ( enable )
                    {
                        info.WeaponInfo = wepPacket;
                        info.ClothInfo = clothPacket;
                    }
                }, info.Bag.Value, null );
        }

        m_backEventSkip = false;
        CommonUtilBase.DeleteConnectDialog();

        // Walks the same window of entries as the fetch loop, now creating one bar per entry.
        for ( int disp_count = 0; ; disp_count++ )
        {
            int idx = disp_count + disp_start;
            if ( idx >= m_ElementItemMetaList.Count )
            {
                break;
            }
            if ( disp_count >= ElementCaseManager.DISP_MAX )
            {
                break;
            }
            // The as-cast returns null for ExpandInfo, so that case falls to the else branch; an
            // ElementItemInfo with ItemNo 0 is the add slot.
            ElementCaseManager.ElementItemInfo item = m_ElementItemMetaList[idx] as ElementCaseManager.ElementItemInfo;
            if ( item != null )
            {
                // 追加枠
                if ( item.ItemNo == 0 )
                {
                    CreateNullBar( item, disp_count );
                }
                else
                {
                    CreateElementBar( item, disp_count );
                }
            }
            else
            {
                // 拡張枠
                ExpandInfo expand = m_ElementItemMetaList[idx] as ExpandInfo;
                if ( expand != null )
                {
                    CreateExpandBar( disp_count );
                }
            }
        }

        // 位置リセット
        m_scrollBarReset = true;
        // フォーカス
        SetFocus();
    }
    /// <summary>
    /// Builds one bar through CreateAndSetBar. Its setup lambda fills the item, any unique
    /// weapon/cloth info and the element pocket data, then attaches an ElementItemInfoBar so
    /// OnClickTask can find the entry.
    /// </summary>
    private void CreateElementBar( ElementCaseManager.ElementItemInfo elementItemInfo, int bar_index )
    {
        m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(
            ( ItemBarBase bar, int idx ) => {
                // アイテム情報作成
                bar.SetItem( elementItemInfo.Bag.Value );
                if ( elementItemInfo.WeaponInfo != null )
                {
                    bar.SetWeaponUniqueInfo( elementItemInfo.Bag.Value, elementItemInfo.WeaponInfo );
                }
                if ( elementItemInfo.ClothInfo != null )
                {
                    bar.SetClothUniqueInfo( elementItemInfo.Bag.Value, elementItemInfo.ClothInfo );
                }
                bar.SetItemIconEnable( true );

                // エレメントポケット情報
                ElementCaseUtil.ChangeElementBar( bar, elementItemInfo.ElementCaseItemInfo );

                Transform t = bar.gameObject.transform;
                t.gameObject.AddComponent<ElementItemInfoBar>().ElementItemInfo = elementItemInfo;
                // Bar names get a "bar_<index>_" prefix, e.g. "bar_3_" for the fourth entry of the
                // page.
                t.gameObject.name = "bar_" + bar_index.ToString() + "_" + t.gameObject.name;
            },
            ( List<ItemBarBase> list ) => {
                m_BarList.AddRange( list.ToArray() );
            },
            1, ItemBarBase.ResPath, this
        );
        // In Main mode, each time an element bar is created and m_BarList is not empty, the first
        // bar of the page is clicked so the detail pane and highlight follow it.
        if ( m_MenuMode == MenuMode.Main )
        {
            if ( m_BarList.Count >= 1 )
            {
                ItemBarBase bar = m_BarList[0];
                OnChildClick( bar.gameObject );
            }
        }
    }
    /// <summary>
    /// Add-slot bar: fixed label text and position, no icon, and an ElementItemInfoBar carrying the
    /// blank entry so a click leads to the store screen.
    /// </summary>
    private void CreateNullBar( ElementCaseManager.ElementItemInfo elementItemInfo, int bar_index )
    {
        m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(
            ( ItemBarBase bar, int idx ) => {
                bar.NameLabel.text
                    = StringTable.GetStringTable( StringTable.TableData.element_22 );
                bar.NameLabel.transform.localPosition
                    = new Vector3( -138f, 12f, -1f );

                Transform t = bar.gameObject.transform;
                t.gameObject.name = "bar_" + bar_index.ToString() + "_" + t.gameObject.name;
                t.gameObject.AddComponent<ElementItemInfoBar>().ElementItemInfo = elementItemInfo;

                bar.SetItemIconEnable( false );
            },
            ( List<ItemBarBase> list ) => {
                m_BarList.AddRange( list.ToArray() );
            },
            1, ItemBarBase.ResPath, this
        );
    }
    /// <summary>
    /// Expand bar: key code plus label text, key sprite shown, no icon; its ElementItemInfoBar has
    /// a null entry and type Expand, which sends clicks to the purchase branch.
    /// </summary>
    private void CreateExpandBar( int bar_index )
    {
        m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(
            ( ItemBarBase bar, int idx ) => {
                bar.NameLabel.text
                    = ElementCaseUtil.GetButtonKeyCode() + StringTable.GetStringTable( StringTable.TableData.element_20 );
                bar.NameLabel.transform.localPosition
                    = new Vector3( -111f, 12f, -1f );
                bar.KeySprite.transform.localPosition
                    = new Vector3( -127f, 0f, -1f );
                bar.KeySprite.enabled = true;
                Transform t = bar.gameObject.transform;
                t.gameObject.name = "bar_" + bar_index.ToString() + "_" + t.gameObject.name;

                bar.SetItemIconEnable( false );

                ElementItemInfoBar info_bar = t.gameObject.AddComponent<ElementItemInfoBar>();
                info_bar.ElementItemInfo = null;
                info_bar.Type = ElementItemInfoBar.BarType.Expand;
            },
            ( List<ItemBarBase> list ) => {
                m_BarList.AddRange( list.ToArray() );
            },
            1, ItemBarBase.ResPath, this
        );
    }
    /// <summary>
    /// Closing is left to the manager's state change.
    /// </summary>
    private void WindowClose()
    {
        ElementCaseManager.inst.ChangeState( ElementCaseManager.State.Close );
    }
    /// <summary>
    /// The callback receives the chosen entry before the state switches to the item-select screen.
    /// </summary>
    private void ChangeElementCaseInItemSelectWindow( ElementCaseManager.ElementItemInfo elementItemInfo )
    {
        m_Result.Invoke( elementItemInfo );
        ElementCaseManager.inst.ChangeState( ElementCaseManager.State.NpcElementCaseInItemSelect );
    }
    /// <summary>
    /// Picks the re-init state matching the current mode; used after a successful capacity
    /// expansion.
    /// </summary>
    private void ChangeReInitReInitMainWindow()
    {
        if ( m_MenuMode == MenuMode.Npc )
        {
            ElementCaseManager.inst.ChangeState( ElementCaseManager.State.ReInitNpcMain );
            return;
        }
        ElementCaseManager.inst.ChangeState( ElementCaseManager.State.ReInitMainMenuMain );
    }
    private void ChangeRestoreItemSelectWindow( ElementCaseManager.ElementItemInfo elementItemInfo )
    {
        m_Result.Invoke( elementItemInfo );
        ElementCaseManager.inst.ChangeState( ElementCaseManager.State.NpcRestoreItemSelect );
    }
    /// <summary>
    /// Sends a use request for the bought bag and holds the connect dialog at least 0.5 s longer.
    /// result starts as OK, so it stays OK unless the response callback sets another value.
    /// </summary>
    IEnumerator ItemUseTask( InventoryListResponsePacket.Bag bag )
    {
        CommonUtilBase.CreateConnectDialog();
        InventoryUseResponsePacket.Result result = InventoryUseResponsePacket.Result.OK;
        yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>(
            ( InventoryUseResponsePacket obj ) => { result = obj.inResult; },
            new InventoryUseRequestPacket( bag.itemUniqueNo, true ) );

        yield return new WaitForSeconds( 0.5f );

        CommonUtilBase.DeleteConnectDialog();

        // On failure an error box is shown, with a specific message for NG_MAX_EXPAND, and the
        // panel reappears when it is closed; on success the panel reappears and the menu
        // re-initialises.
        if ( result != InventoryUseResponsePacket.Result.OK )
        {
            string msgText = StringTable.GetStringTable( StringTable.TableData.error_11003 );
            if ( result == InventoryUseResponsePacket.Result.NG_MAX_EXPAND )
            {
                msgText = StringTable.GetStringTable( StringTable.TableData.error_11004 );
            }
            OkWindowExec.Create(
                ( bool res ) => {
                    m_backEventSkip = false;
                    gameObject.SetActive( true );
                },
                StringTable.GetStringTable( StringTable.TableData.error_title ),
                msgText, true, false );
        }
        else
        {
            m_backEventSkip = false;
            gameObject.SetActive( true );
            ChangeReInitReInitMainWindow();
        }
    }

    // UIイベント
    public override void OnChildClick( GameObject component )
    {
        CommonUtilBase.StartCoroutine( OnClickTask( component ) );
    }
    /// <summary>
    /// Checks run in order: open help window, close, help, synthesis, detail, then bars; the first
    /// match ends the task.
    /// </summary>
    IEnumerator OnClickTask( GameObject component )
    {
        // 説明ウィンドウ表示中
        if ( m_okWindow != null )
        {
            yield break;
        }

        // 閉じるボタン
        if ( component == m_closeButtonLabel.transform.parent.gameObject )
        {
            WindowClose();
            yield break;
        }

        // ヘルプボタン
        if ( component == m_descMessageButton.gameObject || component == m_descMessageButton2 )
        {
            // ヘルプを表示
            if ( m_helpBookElement != null )
            {
                var help_content =
                    HelpContentExec.Create(
                        ( bool res ) => {
                            gameObject.SetActive( true );
                        }, m_helpBookElement );
                gameObject.SetActive( false );
            }
            else
            {
                m_okWindow = OkWindowExec.CreateLabelScrollMenu(
                    ( bool ret ) => {
                        m_backEventSkip = false;
                    },
                    StringTable.GetStringTable( StringTable.TableData.element_15 ),
                    StringTable.GetStringTable( StringTable.TableData.element_17 ) );
                m_backEventSkip = true;
            }
            yield break;
        }

        // 合成ボタン
        if ( component == m_synthesisButton.gameObject )
        {
            m_rightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.element_03 );
            m_synthesisMode.SetActive( true );
            m_detailMode.SetActive( false );
            yield break;
        }

        // 詳細ボタン
        if ( component == m_detailButton.gameObject )
        {
            m_rightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.element_14 );
            m_synthesisMode.SetActive( false );
            m_detailMode.SetActive( true );
            yield break;
        }

        // Objects without an ElementItemInfoBar, such as page controls, are ignored here.
        ElementItemInfoBar clickElement = component.GetComponent<ElementItemInfoBar>();
        if ( clickElement == null )
        {
            yield break;
        }

        if ( clickElement.Type == ElementItemInfoBar.BarType.ElementItem )
        {
            // Npc mode: the add slot (ItemNo 0) leads to the store screen and any other item to
            // the restore screen, each through m_Result.
            if ( m_MenuMode == MenuMode.Npc )
            {
                // 追加枠なら格納画面に遷移
                if ( clickElement.ElementItemInfo.ItemNo == 0 )
                {
                    ChangeElementCaseInItemSelectWindow( clickElement.ElementItemInfo );
                }
                // 取り出し画面に遷移
                else
                {
                    ChangeRestoreItemSelectWindow( clickElement.ElementItemInfo );
                }
                yield break;
            }

            // 詳細表示
            ElementCaseManager.ElementItemInfo item = clickElement.ElementItemInfo;
            if ( item != null )
            {
                m_itemBar.SetItem( item.Bag.Value );
                if ( item.WeaponInfo != null )
                {
                    m_itemBar.SetWeaponUniqueInfo( item.Bag.Value, item.WeaponInfo );
                }
                if ( item.ClothInfo != null )
                {
                    m_itemBar.SetClothUniqueInfo( item.Bag.Value, item.ClothInfo );
                }
                m_itemBar.NormalMode();

                ItemDescription.ItemDescInfo desc_info = ItemDescription.CreateDescription(
                    item.ToFullItem(), ElementCaseManager.inst.ChrStatPacket, ElementCaseManager.inst.ItemStatusListPacket, true );
                m_detailDescPanel.DescText = desc_info.desc;
            }

            foreach ( ItemBarBase bar in m_BarList )
            {
                bar.ChangeNormalColor();
            }
            ItemBarBase select_bar = clickElement.GetComponent<ItemBarBase>();
            if ( select_bar != null )
            {
                select_bar.ChangeSelectColor();
            }
            yield break;
        }

        // 取り外し数追加画面に遷移
        if ( clickElement.Type == ElementItemInfoBar.BarType.Expand )
        {
            // The first value of the const entry is parsed as the item number of the expansion
            // item; int.Parse throws if it is not numeric.
            string[] param = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.ELEMENTCASE_LIMIT_EXTEND_ITEM ).value;
            ItemElement item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find( int.Parse( param[0] ) );

            // When the shop is disabled, only a message naming the item is shown and no purchase
            // starts.
            if ( TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop )
            {
                yield return OkWindowExec.Create(
                    ( bool flag ) => { },
                    StringTable.GetStringTable( StringTable.TableData.SHR_0000 ), //確認
                    string.Format( StringTable.GetStringTable( StringTable.TableData.element_47 ), item_element.jpName ) //エレメントポケットが●●増加します
                    );
                yield break;
            }

            m_backEventSkip = true;
            gameObject.SetActive( false );

            // If the last expansion was used less than 3 s ago, the rest of that time is waited
            // out under a connect dialog, capped at 3 s; used 1 s ago gives about 2 s.
            TimeSpan spantime = ElementCaseManager.inst.ExpandItemUseTime.AddSeconds( 3 ) - DateTime.Now;
            if ( spantime.TotalSeconds > 0 )
            {
                CommonUtilBase.CreateConnectDialog();

                float waittime = Mathf.Min( 3, (float)spantime.TotalSeconds );
                yield return new WaitForSeconds( waittime );
            }

            // The dialog is removed in the purchase callback. A cancelled purchase restores the
            // panel and back key; a completed one records the use time for the 3 s wait and runs
            // ItemUseTask.
            AcShopItemBuyMenu.Create(
                ( bool res, InventoryListResponsePacket.Bag bag ) => {
                    CommonUtilBase.DeleteConnectDialog();
                    if ( !res )
                    {
                        m_backEventSkip = false;
                        gameObject.SetActive( true );
                        return;
                    }

                    ElementCaseManager.inst.ExpandItemUseTime = DateTime.Now;
                    CommonUtilBase.StartCoroutine( ItemUseTask( bag ) );
                }, item_element.itemNo, IndividualWebItemBuyDialog.ProductSituationCodeType.inventory_expand, StringTable.GetStringTable( StringTable.TableData.element_14 ) );
        }
    }

    /// <summary>
    /// Hides the panel while the sort/filter window is open; on return the panel reappears and the
    /// list is rebuilt.
    /// </summary>
    public void SortFilterClick()
    {
        gameObject.SetActive( false );
        ItemSortFilterWindow.CreateCrystalCase(
            ( ItemSortFilterWindow.SortFilterSettings ret ) => {
                gameObject.SetActive( true );
                ChangeSortFilter( ret );
            }, m_elementSortFilterSettings, SortFilterUtil.ItemSortFilterUI.ElementCase_Element );
    }
    private void ChangeSortFilter( ItemSortFilterWindow.SortFilterSettings settings )
    {
        m_elementSortFilterSettings = settings;

        StartCoroutine( InitInfo( m_MenuMode ) );
    }
    /// <summary>
    /// Ignored while m_backEventSkip is set; otherwise the back key closes the window like the
    /// close button.
    /// </summary>
    public override void OnBackKey()
    {
        if ( m_backEventSkip )
        {
            return;
        }

        WindowClose();
    }

    /// <summary>
    /// Collects the focusable objects: the pull-down (only with the new filter/sort, as it is
    /// destroyed otherwise), the current page's bars, page controls, buttons and both description
    /// panels.
    /// </summary>
    public GameObject[] GetFocusObjList()
    {
        List<GameObject> reObjs = new List<GameObject>();
        if ( ElementCaseManager.inst.IsUseNewFilterSort )
        {
            reObjs.AddRange( m_PullDownListButton.GetFocusObjList() );
        }
        foreach ( ItemBarBase bar in m_BarList )
        {
            reObjs.Add( bar.gameObject );
        }
        reObjs.AddRange(m_BarPageCtrl.GetFocusObjList());

        reObjs.Add(m_descMessageButton2);
        reObjs.Add(m_detailButton.gameObject);
        reObjs.Add(m_synthesisButton.gameObject);
        reObjs.AddRange(m_itemDescPanel.GetFocusObjList());
        reObjs.Add(m_closeButtonLabel.transform.parent.gameObject);
        reObjs.Add(m_descMessageButton.gameObject);
        reObjs.AddRange(m_detailDescPanel.GetFocusObjList());
        return reObjs.ToArray();
    }
    /// <summary>
    /// The new focus component is created before the old one is destroyed, so a focus component
    /// stays in place throughout.
    /// </summary>
    private void SetFocus()
    {
        UIFocusableComponent newObj = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject );
        if ( m_focusCom != null )
        {
            Destroy( m_focusCom.gameObject );
        }
        m_focusCom = newObj;
    }
}
