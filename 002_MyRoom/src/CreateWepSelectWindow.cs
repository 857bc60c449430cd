/*
 * A weapon-picking window that gathers the player's unlocked weapons from the warehouse and the
 * bag, shows them a page at a time on a fixed set of reusable scroll bars, and passes the chosen
 * weapon on to the type-select step. Awake sets up the labels, the focus handling and the
 * type-select window. Init must be called afterwards to build the weapon list, create the bars and
 * draw the first page. Page changes, bar taps and the OK and Back buttons all work on the shared
 * bar list and the selected bar position in m_NowBar.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreateWepSelectWindow : UiPanelControl
{
    /// <summary>
    /// Created once in Awake and kept for the window's lifetime; nothing else in this class reads
    /// it.
    /// </summary>
    CreateWepTypeSelectWindow m_TypeSel = null;

    [SerializeField] private UILabel m_TitleLabel = null;
    [SerializeField] private UILabel m_OKLabel = null;
    [SerializeField] private UILabel m_BackLabel = null;
    [SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel = null;
    [SerializeField] private UIDraggablePanel m_ParentPanel = null;
    [SerializeField] private BarPageControl m_barPageControl = null;

    /// <summary>
    /// The reusable bars for one page, replaced by the callback in CreateBar; always at most
    /// MAX_BAR entries.
    /// </summary>
    private List<CreateMaterialBar> m_MatBarList = null;

    /// <summary>
    /// Position of the selected bar on the current page (0 to MAX_BAR-1), not an index into
    /// m_weaponList.
    /// </summary>
    private int m_NowBar = 0;

    private UIFocusableComponent m_FocusCom = null;

    //タップ時のBarNoを仕様する場合const定義
    private const string SELECT_METHOD_NAME = "BarClick";
    private const float WINDOW_HALF_SIZE = 200f;

    /// <summary>
    /// Bars per page; also the page size used for paging and for the page offset in UpdateMatBar.
    /// </summary>
    private const int MAX_BAR = 10;

    /// <summary>
    /// 所持中の武器リスト
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_weaponList;


    protected override void Awake()
    {
        base.Awake();

        m_TypeSel = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Create/CreateWepTypeSelectWindow", true).GetComponent<CreateWepTypeSelectWindow>();

        m_MatBarList = new List<CreateMaterialBar>();

        //パネル全体のタイトル
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_SELECT_MATERIAL_01);

        //戻るボタンのテキスト
        m_BackLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_BUTTON_BACK);

        //決定ボタンのテキスト
        m_OKLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_SELECT_MATERIAL_BUTTON);
        // At this point m_MatBarList is still empty, so focus only covers the OK and Back buttons
        // until UpdateMatBar rebuilds it.
        SetFocus();

        m_weaponList = new List<InventoryListResponsePacket.Bag>();
    }


    public void Init()
    {
        //武器リストを生成
        CreateWeaponList();

        //武器生成
        CreateBar();

        // The page must be set and the page count computed before UpdateMatBar, which reads
        // NowPageAsIdx. For example, 23 weapons with 10 per page give 3 pages.
        m_barPageControl.NowPage = 1;
        m_barPageControl.CalcMaxPage(m_weaponList.Count, MAX_BAR);
        UpdateMatBar();
        // Every later page change redraws the same bars through UpdateMatBar, which also resets
        // the selection to the first bar.
        m_barPageControl.UpdateFunc = idx => UpdateMatBar();
    }


    /// <summary>
    /// boxボタン押下時の処理を記載
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        string btn_name = component.name;

        if (btn_name == "BtnCWSelect_01_tap_10_Submit_0")
        {
            ClickOK();
        }
        else if (btn_name == "BtnCWSelect_03_tap_12_Back_0")
        {
            ClickBackButton();
        }
    }


    public override void OnBackKey()
    {
        ClickBackButton();
    }

    /// <summary>
    /// 閉じるボタン押下処理
    /// </summary>
    private void ClickBackButton()
    {
        m_ScrollBarPanel.AllBarDestroy();
        m_MatBarList.Clear();
        // The bars are destroyed and the list cleared before closing, so a later Init builds
        // everything again from scratch.
        GameSystem.inst.StartCoroutine(CreateWepTypeManager.inst.Close());
    }


    /// <summary>
    /// 決定ボタン押下処理
    /// </summary>
    private void ClickOK()
    {
        // If no bar matches m_NowBar, an empty Bag is passed on instead of null.
        InventoryListResponsePacket.Bag item = new InventoryListResponsePacket.Bag();

        foreach (CreateMaterialBar bar in m_MatBarList)
        {
            // MyNo is the bar position given to SetInfo in UpdateMatBar, so this finds the weapon
            // shown on the selected bar of the current page.
            if(bar.MyNo == m_NowBar)
            {
                item = bar.BagItem;
                break;
            }
        }

        CreateWepTypeManager.inst.ChangeTypeSelect(item, true);
    }


    /// <summary>
    /// Barタップ時
    /// </summary>
    /// <param name="in_no"></param>
    private void BarClick(int in_no)
    {
        m_NowBar = in_no;

        foreach (CreateMaterialBar bar in m_MatBarList)
        {
            // Each bar gets the selected number so it can set its own background, which highlights
            // one bar and clears the rest.
            bar.BackColorCheck(in_no);
        }
    }


    /// <summary>
    /// 所持している武器リストを生成
    /// </summary>
    private void CreateWeaponList()
    {

        //所持武器
        InventoryListResponsePacket.Bag[] weaponNormal = CreateWindowManager.m_inst.GetWarehouseItems();
        InventoryListResponsePacket.Bag[] weaponBag = CreateWindowManager.m_inst.GetBagItems();

        //所持品のまとめリスト
        InventoryListResponsePacket.Bag[] weaponItems;
        // Clearing here lets Init be run again without duplicating entries; warehouse weapons
        // always come before bag weapons in the list.
        if (m_weaponList.Count > 0)
        {
            //リストを初期化
            m_weaponList.Clear();
        }

        InventoryListResponsePacket.Bag _bag;
        ItemElement item;

        //倉庫の武器
        weaponItems = weaponNormal;
        for (int weaponI = 0; weaponI < weaponItems.Length; ++weaponI)
        {
            //Bag宣言 0
            _bag = weaponItems[weaponI];

            item = GlobalResources.GLOBAL_RESOURCES.itemData.find(_bag.itemNo);

            //ロックされている場合飛ばす
            if (_bag.locked) { continue; }

            //武器とそれ以外で判定を分ける
            if (item.itemKind != 2) { continue; }

            //リストに結果を挿入
            m_weaponList.Add(_bag);
        }

        //バッグの武器
        weaponItems = weaponBag;
        for (int weaponI = 0; weaponI < weaponItems.Length; ++weaponI)
        {
            //Bag宣言 0
            _bag = weaponItems[weaponI];

            //ロックされている場合飛ばす
            if (_bag.locked) { continue; }

            item = GlobalResources.GLOBAL_RESOURCES.itemData.find(_bag.itemNo);

            //武器とそれ以外で判定を分ける
            if (item.itemKind != 2) { continue; }

            //リストに結果を挿入
            m_weaponList.Add(_bag);
        }
    }


    /// <summary>
    /// 進化させる武器のスクロールグリッド作成
    /// </summary>
    private void CreateBar()
    {
        m_ScrollBarPanel.AllBarDestroy();
        m_MatBarList.Clear();
        // Creates MAX_BAR bars that tap back to BarClick by method name. Each bar gets a
        // UIDragPanelContents pointing at the parent panel so that dragging on a bar scrolls the
        // list.
        m_ScrollBarPanel.CreateAndSetBar<CreateMaterialBar>(
            (bar, idx) =>
            {
                UIDragPanelContents dragPanelEvent = bar.gameObject.AddComponent<UIDragPanelContents>();
                dragPanelEvent.draggablePanel = m_ParentPanel;
            },
            list =>
            {
                m_MatBarList = list;
            },
            MAX_BAR, SELECT_METHOD_NAME, this);
    }


    /// <summary>
    /// 素材バーの更新処理　この関数が比較的大きな更新なので
    /// イベント時は全部これを通して初期化する
    /// </summary>
    private void UpdateMatBar()
    {

        if (m_weaponList.Count > 0)
        {
            // This is the first weapon index for the page. For example, page index 2 starts at
            // weapon 20; with 23 weapons, bars 0 to 2 show weapons 20 to 22 and bars 3 to 9 are
            // hidden.
            int list_count = m_barPageControl.NowPageAsIdx * MAX_BAR;

            //Weapon宣言
            int weaponI, barI;
            InventoryListResponsePacket.Bag bag;
            ItemElement weapon;
            ItemInfoWeaponResponsePacket _bag;

            for (barI = 0, weaponI = list_count; barI < m_MatBarList.Count; barI++, weaponI++)
            {
                // An anonymous object that the callback below replaces; its info is read after
                // GetWeaponUniqueInfo returns.
                var setInfo = new
                {
                    info = default(CommonUtilBase.WeaponUniqueInfos)
                };

                //表示する武器がないバーは非表示
                if (weaponI >= m_weaponList.Count)
                {
                    m_MatBarList[barI].gameObject.SetActive(false);
                    continue;
                }

                m_MatBarList[barI].gameObject.SetActive(true);

                bag = m_weaponList[weaponI];

                _bag = CreateWindowManager.m_inst.GetWeaponUniqueInfo(bag.itemUniqueNo);

                //スキル情報はサーバからとってくる必要がある。
                CommonUtil.GetWeaponUniqueInfo(bag, _bag, result => { setInfo = new { info = result }; }, true);

                weapon = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

                //武器系統設定
                var set_bag = m_MatBarList[barI];
                // barI is passed as the bar number, so taps report the on-page position. The flag
                // is true when the weapon's unlimitLvCharaName is not empty.
                set_bag.SetInfo(gameObject, SELECT_METHOD_NAME, weapon, barI,
                                                        bag.itemCount, WINDOW_HALF_SIZE, setInfo.info.unlimitLvCharaName != string.Empty, bag);
                // バー設定で使用する為、ここで宣言
                CreateMaterialSelectWindow.WeaponItemInfo info = new CreateMaterialSelectWindow.WeaponItemInfo();

                //武器系統取得
                info.bag = bag;
                // The per-item weapon data from the manager is stored with the bag so
                // SetWeaponInfo can show both.
                info.effect = _bag;

                set_bag.SetWeaponInfo(info, weapon, bag, false);
            }

            foreach (CreateMaterialBar bar in m_MatBarList)
            {
                bar.BackColorCheck(0);
            }

            // Every redraw starts with the first bar selected, which matches the highlight set
            // just above.
            m_NowBar = 0;  //初期化明示

            m_ScrollBarPanel.ScrollReset(false);

            //フォーカス更新
            m_FocusCom.SetParts(GetFocusObjList(), true);
            return;
        }

        // There are no weapons to show, so every bar is hidden and the focus and selection are
        // left as they were.
        for (int matI = 0; matI < m_MatBarList.Count; ++matI)
        {
            //使用素材が0個
            m_MatBarList[matI].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds one bar from the Bar_Weapon prefab and appends it to m_MatBarList. It fills the bar
    /// the same way UpdateMatBar does, but uses the given index as the bar number.
    /// </summary>
    private void CreateMaterialBar(ItemElement ele, int index, InventoryListResponsePacket.Bag item)
    {
        ItemInfoWeaponResponsePacket weaponInfo = CreateWindowManager.m_inst.GetWeaponUniqueInfo(item.itemUniqueNo);
        var setInfo = new
        {
            info = default(CommonUtilBase.WeaponUniqueInfos)
        };

        //スキル情報はサーバからとってくる必要がある。
        CommonUtil.GetWeaponUniqueInfo(item, weaponInfo, result => { setInfo = new { info = result }; }, true);

        //プレハブを読み込み
        GameObject bar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Menu/ScrollBar/Bar_Weapon", true);

        // If the prefab fails to load, nothing is added and the list is unchanged.
        if (bar != null)
        {
            m_ScrollBarPanel.AddBar(bar, null);
            bar.SetActive(false);
            bar.SetActive(true);

            //スクロールバー記述連動
            bar.AddComponent<UIDragPanelContents>().draggablePanel = m_ParentPanel;


            //武器系統設定
            var _bar = bar.GetComponent<CreateMaterialBar>();
            _bar.SetInfo(gameObject, SELECT_METHOD_NAME, ele, index,
                                                        item.itemCount, WINDOW_HALF_SIZE, setInfo.info.unlimitLvCharaName != string.Empty, item);

            // バー設定で使用する為、ここで宣言
            CreateMaterialSelectWindow.WeaponItemInfo info = new CreateMaterialSelectWindow.WeaponItemInfo();

            //武器系統取得
            info.bag = item;
            info.effect = weaponInfo;

            _bar.SetWeaponInfo(info, ele, item, false);
            m_MatBarList.Add(_bar);
        }
    }

    //-----フォーカス遷移--------


    /// <summary>
    /// フォーカス設定作成
    /// </summary>
    private void SetFocus()
    {
        // Focus targets are the button objects, which are the labels' parents, not the labels
        // themselves.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);

        // 決定ボタン押下時のアクションを登録.
        m_FocusCom.onSubmitKeyAction = (obj) =>
        {
            // 作成ボタン決定を押した時だけ処理を行う
            if (obj != null && obj.name == "BtnCWSelect_01_tap_10_Submit_0")
            {
                m_FocusCom.SelectObject(m_OKLabel.transform.parent.gameObject, false);
            }
        };

        // The cancel key only moves focus to the Back button and does not close the window;
        // closing goes through OnBackKey.
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(m_BackLabel.transform.parent.gameObject, false);
        };
    }

    /// <summary>
    /// フォーカスリストの作成
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        // Order matters for focus navigation: the bars come first in list order, then OK, then
        // Back.
        List<GameObject> objLoc = new List<GameObject>();

        foreach (CreateMaterialBar bar in m_MatBarList)
        {
            objLoc.Add(bar.gameObject);
        }

        objLoc.Add(m_OKLabel.transform.parent.gameObject);
        objLoc.Add(m_BackLabel.transform.parent.gameObject);

        return objLoc;
    }

}
