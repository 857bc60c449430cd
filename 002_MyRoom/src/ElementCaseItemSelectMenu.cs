/*
 * Drives a Unity panel where the player picks one owned item from the bag or the warehouse and
 * sends it to the server through CommonApi.ElementCaseInStart. Awake builds the labels, the scroll
 * bar list and the detail bar, and Start fills the pull-down choices. The coroutine InitInfo then
 * reads ElementCaseManager's lists into itemInfo, creates bars, looks up weapon or cloth unique
 * info, re-sorts and selects a bar. Bar i on screen shows itemInfo[barList.topIndex + i], and
 * m_selectUniqueNo decides which bar is highlighted. m_backEventSkip blocks the back key while
 * asynchronous work or the connect dialog is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 武器作成素材を選択
/// </summary>
public class ElementCaseItemSelectMenu : UiPanelControl
{
    /// <summary>
    /// バーのリソースパス
    /// </summary>
    private const string BarResourcePath = "ui/ElementCase/ElementItemBar";
    /// <summary>
    /// 左側表示項目選択テキスト
    /// </summary>
    [SerializeField] private UILabel m_leftTitleLabel;

    /// <summary>
    /// 右のタイトルテキスト
    /// </summary>
    [SerializeField] private UILabel m_rightTitleLabel;

    /// <summary>
    /// 閉じるボタンのテキスト
    /// </summary>
    [SerializeField] private UILabel m_closeButtonLabel;

    /// <summary>
    /// 決定ボタンのテキスト
    /// </summary>
    [SerializeField] private UILabel m_okButtonLabel;

    /// <summary>
    /// OKボタンのボックスコライダー
    /// </summary>
    [SerializeField] private BoxCollider m_boxcolOKButton;

    /// <summary>
    /// OKボタンのスプライト
    /// </summary>
    [SerializeField] private UISprite m_spriteOKButton;

    /// <summary>
    /// 所持量のラベル
    /// </summary>
    [SerializeField] private UILabel m_amountLabel;

    /// <summary>
    /// 蔵庫ボタンの切り替えボタンのラベル
    /// </summary>
    [SerializeField] private UILabel m_bagOrGarageButtonLabel;

    /// <summary>
    /// 現在の保管庫の名前ラベル
    /// </summary>
    [SerializeField] private UILabel m_bagOrGarageNameLabel;

    /// <summary>
    /// 種類ラベル(説明項目)
    /// </summary>
    [SerializeField] private UILabel m_categoryNameLabel;

    /// <summary>
    /// 説明文をその場で作るための作成位置
    /// </summary>
    [SerializeField] private GameObject m_itemBarBaseCreatePoint;

    /// <summary>
    /// 説明欄のバーベース
    /// </summary>
    private ItemBarBase m_itemBarBaseObject;

    /// <summary>
    /// 説明欄表示パネル
    /// </summary>
    [SerializeField] private ItemDescPanel m_itemDescPanel;

    /// <summary>
    /// ジャンルで絞り込みをかけるプルダウンボタン
    /// </summary>
    [SerializeField] private PullDownListButton m_PullDownListButton;

    /// <summary>
    /// インフォメーションアイテム選択フィルターデータ格納用
    /// </summary>
    private ItemSortFilterWindow.SortFilterSettings m_costBagSortFilterSettings;

    /// <summary>
    /// 現在の絞り込み情報
    /// </summary>
    private ElementCaseManager.PullDownCategory m_NowCategory;

    /// <summary>
    /// 現在のソート種類のラベル
    /// </summary>
    [SerializeField] private UILabel m_SortLabel;

    /// <summary>
    /// ソートの名前を測定するためのボタン
    /// </summary>
    [SerializeField] private PullDownListButton m_SortPullDownButton;

    /// <summary>
    /// 項目の順番を統べるプルダウンのリスト
    /// </summary>
    private List<string> m_SortName;

    /// <summary>
    /// ソートの種類
    /// </summary>
    private SortFilterUtil.SortKind m_CurrentSortKind;

    /// <summary>
    /// スクロールバーのUI
    /// </summary>
    [SerializeField] ScrollBarPanelInfo scrollBarPanel;

    /// <summary>
    /// 表示中のバーのリスト
    /// </summary>
    ScrollBarList<ElementItemBar> barList;

    /// <summary>
    /// 持ち物が無いバー
    /// </summary>
    private ElementItemBar notExistItemBar;

    /// <summary>
    /// 素材のアイテム情報
    /// </summary>
    private List<ElementCaseManager.CostItemInfo> itemInfo;

    /// <summary>
    /// Backキー無効の処理のためのバール
    /// trueになると無効化する
    /// </summary>
    private bool m_backEventSkip = false;

    /// <summary>
    /// 鍛冶屋の素材情報
    /// </summary>
    private ElementCaseManager.ElementCaseItemInfo m_selectItemInfo;

    /// <summary>
    /// 選択している項目のスクロールインデックス
    /// </summary>
    private float m_selectIndex;

    /// <summary>
    /// 選択している項目のバーのインデックス
    /// </summary>
    private int m_selectBarIndex;

    /// <summary>
    /// 現在見ているアイテム情報のインデックス
    /// </summary>
    private int currentViewIndex;

    /// <summary>
    /// 基準となるポジション
    /// </summary>
    private Vector3 basePosition;

    /// <summary>
    /// 項目がバッグ内にあるのか、倉庫内にあるのか判断するフラグ
    /// trueでバッグ内検索、falseで倉庫内検索になる
    /// </summary>
    private bool isBag = true;
    /// <summary>
    /// フォーカスを扱うコンポーネント
    /// </summary>
    private UIFocusableComponent m_focusCom = null;
    /// <summary>
    /// 伝承結晶の現在選択ユニークID
    /// </summary>
    private long m_selectUniqueNo = -1;
    /// <summary>
    /// ElementCaseItemSelectMenuを作成
    /// </summary>
    /// <returns></returns>
    public static ElementCaseItemSelectMenu Create()
    {
        // Instantiates the panel prefab under the UI root and returns its component, so the prefab
        // must carry an ElementCaseItemSelectMenu.
        return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Common/UI/ElementCase/ElementCaseItemSelectMenu").GetComponent<ElementCaseItemSelectMenu>();
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Each button's parent object gets a UiComponentControl that names this panel as its
        // owner; OnChildClick then tells the three buttons apart by GameObject name.
        m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_bagOrGarageButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this; ;
        m_okButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        // The right title and the OK button label read the same string entry.
        m_leftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)1704);
        m_closeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2);
        m_rightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5461);
        m_okButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5461);
        m_categoryNameLabel.text = StringTable.GetStringTable((StringTable.TableData)1690);
        // The switch label starts at entry 1624 to match isBag = true, and SwitchBagOrGrage swaps
        // it between 1624 and 1625.
        m_bagOrGarageButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1624);
        m_bagOrGarageNameLabel.text = StringTable.GetStringTable((StringTable.TableData)1626);
        m_SortLabel.text = StringTable.GetStringTable((StringTable.TableData)214);
        // The detail bar is built at runtime under the anchor object; setting transform.parent
        // keeps the world transform, so scale and local position are reset afterwards to make it
        // sit exactly on the anchor.
        m_itemBarBaseObject = ItemBarBase.Create();
        m_itemBarBaseObject.transform.parent = m_itemBarBaseCreatePoint.transform;
        m_itemBarBaseObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f); //localScaleの設定
        m_itemBarBaseObject.transform.localPosition = Vector3.zero;
        barList = new ScrollBarList<ElementItemBar>();
        barList.Initialize(scrollBarPanel);
        // Any bar tap goes to ClickBar, which fills the detail panel and records the selection.
        barList.BarClickFunc = ClickBar;

        // When the list scrolls, UpdateScroll refills the visible bars starting at the new top
        // index.
        scrollBarPanel.BarScrollFunc = UpdateScroll;

        // フィルター用のアイテム情報を作成
        m_costBagSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
        // フィルター項目のデフォルト値を全選択に設定
        m_NowCategory = ElementCaseManager.PullDownCategory.ALL;
        // 基準位置を保存
        basePosition = transform.position;
    }
    /// <summary>
    /// 起動時処理
    /// </summary>
    private void Start()
    {
        List<string> pullDownList;
        // The category pull-down is set up only in the new filter mode; in the old mode InitInfo
        // destroys the button instead.
        if (ElementCaseManager.inst.IsUseNewFilterSort == true)
        {
            //起動時にプルダウンの選択肢の設定
            pullDownList = new List<string>();
            // The entry order here is not used for lookup: PullDownItemSelect maps the chosen text
            // back to a category through CatNameDic.
            pullDownList.Add(StringTable.GetStringTable((StringTable.TableData)200)); // </全部>
            pullDownList.Add(StringTable.GetStringTable((StringTable.TableData)202)); // </武器>
            pullDownList.Add(StringTable.GetStringTable((StringTable.TableData)203)); // </防具>

            //プルダウンボタンの初期化処理を行うとともに、選択肢を登録し、そして選択した時の処理も登録する
            m_PullDownListButton.Init(pullDownList, PullDownItemSelect);
            //同じ項目を押したときにもメソッドを呼ぶため真偽を変更
            m_PullDownListButton.PermitSameSelect = true;
        }

        //起動時にソートの選択肢の設定
        m_SortName = new List<string>();
        // The position of each name must equal the numeric value of its SortFilterUtil.SortKind,
        // because Sort reads m_SortName[(int)kind] and SortNameSelect casts the found index back
        // to SortKind.
        m_SortName.Insert(0, StringTable.GetStringTable((StringTable.TableData)4624)); //アイウエオ順
        m_SortName.Insert(1, StringTable.GetStringTable((StringTable.TableData)4625)); //図鑑順
        m_SortName.Insert(2, StringTable.GetStringTable((StringTable.TableData)4626)); //種類別
        // The sort pull-down is optional at this point; when it is absent, no sort choice can be
        // made from the UI.
        if (m_SortPullDownButton != null)
        {
            //プルダウンボタンの初期化処理を行うとともに、選択肢を登録し、そして選択した時の処理も登録する
            m_SortPullDownButton.Init(m_SortName, SortNameSelect);
        }
    }
    /// <summary>
    /// 現在の所持申請
    /// </summary>
    /// <returns></returns>
    public IEnumerator InitInfo(bool isReInit)
    {
        //再初期化でなければ選択状態と表示を初期化
        if (!isReInit)
        {
            // A first open starts at the top of the bag view with the first sort name shown. A
            // re-init keeps m_selectIndex and m_selectBarIndex so the list reopens near the
            // earlier selection.
            m_selectIndex = 0;
            m_selectBarIndex = 0;
            isBag = true;
            m_bagOrGarageButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1624);
            m_SortPullDownButton.ButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4624);
        }
        //残り所持火薬カウントの設定
        bool isFullInventory = (ElementCaseManager.inst.ElementItemList.Length >= ElementCaseManager.inst.ElementItemListCapacity);
        string stockStr = isFullInventory ? StringTable.GetStringTable((StringTable.TableData)3448) : StringTable.GetStringTable((StringTable.TableData)4097);
        m_amountLabel.text = StringTable.GetStringTable((StringTable.TableData)4435);
        // Appends the stock word and the counts to the heading, giving text such as
        // "<heading><stock> 12/30".
        m_amountLabel.text += string.Format("{0} {1}/{2}", stockStr, ElementCaseManager.inst.ElementItemList.Length, ElementCaseManager.inst.ElementItemListCapacity);
        //フィルタリング作成
        if (ElementCaseManager.inst.IsUseNewFilterSort == true)
        {
            // New mode reloads the saved filter settings for this screen each time the panel is
            // initialised.
            m_costBagSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.ElementCase_CostBag);
        }
        else if (m_PullDownListButton != null)
        {
            Destroy(m_PullDownListButton.gameObject);
        }
        //表示バーの設定
        ItemInfoUpdate();
        if (itemInfo.Count > 0)
        {
            // Bars are created for itemInfo.Count entries with an empty setup callback; their
            // contents are written later by UpdateScrollSync.
            barList.CreateAndSetBar((ElementItemBar bar, int index) => { }, itemInfo.Count, BarResourcePath);
            enableDecideButton(!isFullInventory);
        }
        else
        {
            // An empty list shows a single "no item" bar and keeps the decide button disabled.
            CreateNoneItemBar();
        }
        // The back key stays ignored until setup below finishes.
        m_backEventSkip = true;

        // m_selectIndex is a fractional bar position (scroll value divided by bar size), so a
        // value of 3.0 restores the scroll to the fourth bar; Math.Max keeps it from going below
        // zero.
        barList.RepositionBarCount(Math.Max(m_selectIndex, 0));
        //アコーディオンリストの更新開始
        yield return StartCoroutine(LoadUniqueInfo());

        CurrentKindSort();

        // Writes item data into the visible bars starting at the current top row.
        yield return StartCoroutine(UpdateScrollSync(barList.topIndex));

        // Clamps the saved bar index when the list has shrunk; with 3 bars left, a saved index of
        // 4 becomes 2.
        if (m_selectBarIndex >= barList.listCount)
        {
            m_selectBarIndex = barList.listCount - 1;
        }
        // Selecting the bar fills the detail panel and sets m_selectUniqueNo; on the "no item" bar
        // ClickBar clears the selection.
        ClickBar(barList.list[m_selectBarIndex].gameObject);

        m_backEventSkip = false;
        // Puts the panel back at its saved height, which ClickOK moves to 1000 after a successful
        // decide.
        UIExtension.SetLocalPosY(transform, basePosition.y);
    }

    /// <summary>
    /// バー更新処理
    /// </summary>
    private void ItemInfoUpdate()
    {
        //フィルタリング作成

        if (ElementCaseManager.inst.IsUseNewFilterSort == true)
        {
            // In new mode the list comes from the current category filter. If GetSortFilterSetting
            // returns null for the category, itemInfo is left as it was.
            if (GetSortFilterSetting() != null)
            {
                // The saved settings are reloaded before the second GetSortFilterSetting call, so
                // the SORT_FILTER category uses these freshly loaded values.
                m_costBagSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.CrystalCase_CostBag);
                itemInfo = new List<ElementCaseManager.CostItemInfo>(ElementCaseManager.inst.CreateBagCostItemFilterList(GetSortFilterSetting(), isBag));
            }
        }
        else
        {
            // The copy lets this panel sort and fill itemInfo without reordering the manager's own
            // list; only element references are shared.
            itemInfo = new List<ElementCaseManager.CostItemInfo>(isBag ? ElementCaseManager.inst.BagCostItemList : ElementCaseManager.inst.WareHouseCostItemList);
        }
        
    }
    /// <summary>
    /// アイテムリストを再読み込みする
    /// </summary>
    /// <returns></returns>
    private IEnumerator ReLoadItemList()
    {
        // Used after a category change or a bag/warehouse switch; unlike InitInfo it does not
        // restore the old scroll position and always selects the first bar.
        ItemInfoUpdate();
        if (itemInfo.Count <= 0)
        {
            CreateNoneItemBar();
        }
        else
        {
            barList.CreateAndSetBar((ElementItemBar bar, int index) => { }, itemInfo.Count, BarResourcePath);
            bool isFullInventory = (ElementCaseManager.inst.ElementItemList.Length >= ElementCaseManager.inst.ElementItemListCapacity);
            enableDecideButton(!isFullInventory);
        }
        // UpdateScroll does nothing while the "no item" bar exists.
        UpdateScroll(barList.topIndex);
        // Yielding the enumerator runs LoadUniqueInfo as a nested coroutine before the first bar
        // is selected.
        yield return LoadUniqueInfo();

        // Selection returns to the first bar of the reloaded list.
        ClickBar(barList.list[0].gameObject);
    }
    /// <summary>
    /// ユニークお情報取得コルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadUniqueInfo()
    {
        //接続ダイアログ表示
        CommonUtilBase.CreateConnectDialog();
        // Back is blocked while the connect dialog is up.
        m_backEventSkip = true;
        if (itemInfo != null)
        {
            // The list is emptied and rebuilt in manager order, so any earlier sort is dropped
            // here.
            itemInfo.Clear();
        }
        ItemInfoUpdate();
        //所持数確認
        for (int check = barList.topIndex; check < barList.ViewMax && itemInfo.Count > check; check++)
        {
            if (itemInfo[check] != null)
            {
                // Only rows that have neither weapon nor cloth info yet and hold a real item
                // (itemNo not 0) are looked up.
                if (itemInfo[check].WeaponInfo == null && itemInfo[check].ClothInfo == null )
                {
                    InventoryListResponsePacket.Bag? data = itemInfo[check].Bag;
                    if (data.Value.itemNo != 0)
                    {
                        // A copy is needed because the lambda would otherwise capture the single
                        // loop variable shared by all iterations.
                        int index = check;
                        ElementCaseManager.inst.GetItemUniqueInfoNotServer((bool enable, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket) => {
                            if (enable == true)
                            {
                                // A successful lookup stores both packets on the row, so later
                                // fills and SetUniqueInfo read them without another request.
                                itemInfo[index].WeaponInfo = wepPacket;
                                itemInfo[index].ClothInfo = clothPacket;
                            }
                        }, data.Value, null);
                    }
                }
            }
        }

        m_backEventSkip = false;
        //接続ダイアログ削除
        CommonUtilBase.DeleteConnectDialog();
        //フォーカスオブジェクトの追加
        SetFocus();
        UpdateFocus();
        yield break;
    }

    /// <summary>
    /// 持ち物がない時用のバーを作成する
    /// </summary>
    private void CreateNoneItemBar()
    {
        //まだバーを持っていなかったら作成する
        if (notExistItemBar == null)
        {
            // All normal bars are removed and one bar in no-item mode is added. The null guard
            // means repeat calls only disable the decide button.
            barList.AllBarDestroy();
            //持ち物が無いバーを作成
            notExistItemBar = barList.CreateAddBar((BarResourcePath));
            //いない場合のことを考えて変更
            notExistItemBar.NoItemModeAndSetText(StringTable.GetStringTable((StringTable.TableData)1699));
            //バーを戻す
            barList.ScrollReset();
        }
        //項目選択ができないように設定
        enableDecideButton(false);
    }

    /// <summary>
    /// バーの表示を更新する
    /// </summary>
    /// <param name="startIndex"></param>
    private void UpdateScroll(int startIndex)
    {
        //アイテムが無い場合には
        if (notExistItemBar != null)
        {
            // With the "no item" bar shown there are no rows to draw.
            return;
        }
        // Saved so lookup callbacks that arrive later can tell whether their row is still on
        // screen.
        currentViewIndex = startIndex;
        //残り所持火薬カウントの設定
        bool isFullInventory = (ElementCaseManager.inst.ElementItemList.Length >= ElementCaseManager.inst.ElementItemListCapacity);
        // Bar i shows row startIndex + i; with startIndex 4 and five bars, rows 4 to 8 are drawn,
        // and bars past the end of itemInfo keep their old content.
        foreach (ElementItemBar tempBar in barList.list)
        {
            if (itemInfo.Count > startIndex)
            {
                //インベントリに入っているが空欄の場合は同様の処理
                InventoryListResponsePacket.Bag? data = itemInfo[startIndex].Bag;
                // A row whose itemNo is 0 is an empty slot and is drawn as not selectable.
                if (data.Value.itemNo != 0)
                {
                    tempBar.SetItem(data.Value);
                    tempBar.CostItemInfo = itemInfo[startIndex];
                    // Applies any unique info already cached for the row, together with its
                    // highlight.
                    SetUniqueInfo(tempBar, startIndex);
                    //項目が武器を含んでいない状態であるなら、ユニーク情報取得の処理を行う
                    if (itemInfo[startIndex].ClothInfo == null && itemInfo[startIndex].WeaponInfo == null)
                    {
                       // The row index is copied for the callback; tempBar is captured per
                       // iteration because each foreach iteration has its own variable.
                       int index = startIndex;
                       ElementCaseManager.inst.GetItemUniqueInfoNotServer((bool enable, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket) => {
                         if (enable == true)
                         {
                            itemInfo[index].WeaponInfo = wepPacket;
                            itemInfo[index].ClothInfo = clothPacket;
                            // 見ているバーなら名前更新を行う
                            if (currentViewIndex <= index && currentViewIndex + barList.ViewMax > index) {
                                SetUniqueInfo(tempBar, index);
                            }
                         }
                       }, data.Value, null);
                    }
                }
                else
                {
                    tempBar.DisableSelect(StringTable.GetStringTable(StringTable.TableData.MbGetEmptyText));
                }
            }
            startIndex++;
        }
    }

    /// <summary>
    /// ユニークお情報取得コルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator UpdateScrollSync(int startIndex)
    {
        //アイテムが無い場合には
        if (notExistItemBar != null)
        {
            // Same bar filling as UpdateScroll, but wrapped in the connect dialog, and the
            // callback updates the bar without the visibility check.
            yield break;
        }
        //残り所持火薬カウントの設定
        bool isFullInventory = (ElementCaseManager.inst.ElementItemList.Length >= ElementCaseManager.inst.ElementItemListCapacity);
        //接続ダイアログ表示
        CommonUtilBase.CreateConnectDialog();

        foreach (ElementItemBar tempBar in barList.list)
        {
            if (itemInfo.Count > startIndex)
            {
                //インベントリに入っているが空欄の場合は同様の処理
                InventoryListResponsePacket.Bag? data = itemInfo[startIndex].Bag;
                if (data.Value.itemNo != 0)
                {
                    tempBar.SetItem(data.Value);
                    tempBar.CostItemInfo = itemInfo[startIndex];
                    SetUniqueInfo(tempBar, startIndex);
                    //項目が武器を含んでいない状態であるなら、ユニーク情報取得の処理を行う
                    if (itemInfo[startIndex].ClothInfo == null && itemInfo[startIndex].WeaponInfo == null)
                    {
                        int index = startIndex;
                        ElementCaseManager.inst.GetItemUniqueInfoNotServer((bool enable, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket) => {
                        if (enable == true)
                        {
                            itemInfo[index].WeaponInfo = wepPacket;
                            itemInfo[index].ClothInfo = clothPacket;
                            SetUniqueInfo(tempBar, index);
                        }
                    }, data.Value, null);
                    }
                }
                else
                {
                    tempBar.DisableSelect(StringTable.GetStringTable(StringTable.TableData.MbGetEmptyText));
                }
            }
            startIndex++;
        }
        //接続ダイアログ削除
        CommonUtilBase.DeleteConnectDialog();
    }
    /// <summary>
    /// 武器や防具のユニークの情報をバーにセットする
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="infoIndex"></param>
    private void SetUniqueInfo(ElementItemBar bar, int infoIndex)
    {
        // Weapon info takes priority over cloth info. A row with neither keeps its current colour,
        // and the highlight follows m_selectUniqueNo, which starts at -1.
        if (itemInfo[infoIndex].WeaponInfo != null)
        {
            bar.SetWeaponUniqueInfo(itemInfo[infoIndex].Bag.Value, itemInfo[infoIndex].WeaponInfo);
            if(itemInfo[infoIndex].WeaponInfo.inUniqueNo == m_selectUniqueNo)
            {
                bar.ChangeSelectColor();
            }
            else
            {
                bar.ChangeNormalColor();
            }
        }
        else if (itemInfo[infoIndex].ClothInfo != null)
        {
            bar.SetClothUniqueInfo(itemInfo[infoIndex].Bag.Value, itemInfo[infoIndex].ClothInfo);
            if (itemInfo[infoIndex].ClothInfo.inUniqueNo == m_selectUniqueNo)
            {
                bar.ChangeSelectColor();
            }
            else
            {
                bar.ChangeNormalColor();
            }
        }
    }

    /// <summary>
    /// ボタンが押された場合の処理を登録する
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        // The button work runs as a coroutine so the switch and decide paths can wait on server
        // calls.
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// ボタンが押された時の処理
    /// </summary>
    /// <param name="component"></param>
    /// <returns></returns>
    private IEnumerator OnClickTask(GameObject component)
    {
        //名前を元にボタンの取得を行う
        var name = component.name;
        // The names compared here must match the button object names in the prefab; other names do
        // nothing.
        if (name == "close")
        {
            //完全に工房から離れる
            WindowClose();
        }
        else if (name == "changeBagOrGarage")
        {
            // The switch and decide steps are started through CommonUtilBase rather than this
            // component.
            CommonUtilBase.StartCoroutine(SwitchBagOrGrage());
        }
        else if (name == "decide")
        {
            CommonUtilBase.StartCoroutine(ClickOK());
        }
        yield break;
    }

    /// <summary>
    /// バーを選択したときの処理
    /// </summary>
    /// <param name="selectBar"></param>
    private void ClickBar(GameObject selectBar)
    {
        //空枠を押した場合は選択を解除する
        if (notExistItemBar != null || selectBar == null)
        {
            // The "no item" bar or a missing object clears the detail panel and resets the
            // selection indexes to the top.
            m_itemDescPanel.DescText = string.Empty;
            m_itemBarBaseObject.NoItemMode();
            m_itemBarBaseObject.NameLabel.text = StringTable.GetStringTable((StringTable.TableData)344);
            m_selectItemInfo = null;
            m_selectIndex = 0.0f;
            m_selectBarIndex = 0;
            return;
        }

        //クリックしたバーの情報を取得
        ElementCaseManager.ElementCaseItemInfo selectBarInfo = null;
        ElementItemBar targetBar = selectBar.GetComponent<ElementItemBar>();
        if (targetBar != null)
        {
            // The selection data comes from the bar's CostItemInfo; a bar without it returns below
            // and leaves the current selection as it was.
            selectBarInfo = targetBar.CostItemInfo.ElementCaseItemInfo;  
        }
        if (selectBarInfo == null)
        {
            return;
        }

        //武器情報から名前を入力
        m_itemBarBaseObject.NormalMode();
        m_itemBarBaseObject.SetItem(selectBarInfo.Bag.Value);
        //現在所有している武器や防具のGemNumやdurValを作成する.
        if (selectBarInfo.WeaponInfo != null)
        {
            m_itemBarBaseObject.SetWeaponUniqueInfo(selectBarInfo.Bag.Value, selectBarInfo.WeaponInfo);
            // Records the unique number so UpdateSelectColor and SetUniqueInfo highlight this row.
            m_selectUniqueNo = selectBarInfo.WeaponInfo.inUniqueNo;
        }
        else if (selectBarInfo.ClothInfo != null)
        {
            m_itemBarBaseObject.SetClothUniqueInfo(selectBarInfo.Bag.Value, selectBarInfo.ClothInfo);
            m_selectUniqueNo = selectBarInfo.ClothInfo.inUniqueNo;
        }

        m_selectItemInfo = selectBarInfo;

        // Bar position among the visible bars, which InitInfo reuses on a re-init.
        m_selectBarIndex = barList.FindIndex(targetBar);
        // Converts the scroll offset into a fractional row count; for example, a scroll value of
        // 240 with a bar size of 80 gives 3.0.
        m_selectIndex = scrollBarPanel.ScrollBar.scrollValue / barList.barSizeOnScroll;

        // The description is built from the full item together with the character and item status
        // packets held by the manager.
        m_itemDescPanel.DescText = ItemDescription.CreateDescription(m_selectItemInfo.ToFullItem(), ElementCaseManager.inst.ChrStatPacket, ElementCaseManager.inst.ItemStatusListPacket, true).desc;

        // Repaints all visible bars so only the newly chosen unique number stays highlighted.
        UpdateSelectColor(barList.topIndex);
    }

    /// <summary>
    /// 選択するバーの色を変更
    /// </summary>
    /// <param name="startIndex"></param>
    private void UpdateSelectColor(int startIndex)
    {
        foreach (ElementItemBar tempBar in barList.list)
        {
            // The loop reads one itemInfo entry for each bar starting at startIndex; bars beyond
            // the end of itemInfo are left as they are.
            if (itemInfo.Count <= startIndex)
            {
                break;
            }
            // Unlike SetUniqueInfo, rows without unique info are set back to the normal colour
            // here.
            if (itemInfo[startIndex].WeaponInfo != null)
            {
                if (itemInfo[startIndex].WeaponInfo.inUniqueNo == m_selectUniqueNo)
                {
                    tempBar.ChangeSelectColor();
                }
                else
                {
                    tempBar.ChangeNormalColor();
                }
            }
            else if (itemInfo[startIndex].ClothInfo != null)
            {
                if (itemInfo[startIndex].ClothInfo.inUniqueNo == m_selectUniqueNo)
                {
                    tempBar.ChangeSelectColor();
                }
                else
                {
                    tempBar.ChangeNormalColor();
                }
            }
            else
            {
                tempBar.ChangeNormalColor();
            }
            startIndex++;
        }
    }
    /// <summary>
    /// OKボタンを押した時の処理
    /// </summary>
    private IEnumerator ClickOK()
    {
        //素材情報が無い場合には処理を返す
        if (m_selectItemInfo == null)
        {
            // Nothing selected means there is nothing to send.
            yield break;
        }
        // The panel is hidden and the back key blocked for the whole server request.
        m_backEventSkip = true;
        gameObject.SetActive(false);
        CommonUtilBase.CreateConnectDialog();

        // If the callback never sets a result, None falls through to the generic system message.
        ServerApiResult result = ServerApiResult.None;
        // The request sends the selected item's unique number, a count of 1, and BAG or GARAGE
        // according to the current view.
        InventoryListResponsePacket.Bag data = m_selectItemInfo.Bag.Value;

        //サーバーに選択した素材の情報を送信する
        yield return CommonApi.ElementCaseInStart((ServerApiResult arg1) => { result = arg1; }, data.itemUniqueNo, 1, isBag ? InventoryType.BAG : InventoryType.GARAGE);

        CommonUtilBase.DeleteConnectDialog();
        string title = StringTable.GetStringTable(StringTable.TableData.SUI_5461);
        string message = StringTable.GetStringTable(StringTable.TableData.SUI_5462);
        // On success the panel stays hidden and is moved to y = 1000. Quest progress is reduced by
        // the item's stack count, and the manager moves to the re-init state.
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            UGUI.InformTextWindow.ShowText(message, true);
            CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
            gameObject.SetActive(false);
            UIExtension.SetLocalPosY(transform, 1000f);

            //クエストの進行情報を更新
            SceneManager.questProgressManager.SetTargetItemInfo(m_selectItemInfo.Bag.Value.itemNo, -m_selectItemInfo.Bag.Value.itemCount);

            ElementCaseManager.inst.ChangeState(ElementCaseManager.State.ReInitNpcCaseInItemSelect);
            yield break;
        }

        //エラーになりました、という表示
        if (result == ServerApiResult.GAMEAPIRESULT_FAIL)
        {
            message = StringTable.GetStringTable(StringTable.TableData.SUI_5481);
        }
        else if (result == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
        {
            message = StringTable.GetStringTable(StringTable.TableData.SUI_2576);
        }
        else
        {
            message = StringTable.SystemUI1;
        }
        // Closing the error window re-enables the back key and shows the panel again with the same
        // selection.
        OkWindowExec.Create((bool _ret) => { m_backEventSkip = false; gameObject.SetActive(true); }, title, message);
    }

    /// <summary>
    /// 決定ボタンの有効無効の調整を行う
    /// </summary>
    /// <param name="_enable"></param>
    private void enableDecideButton(bool _enable)
    {
        // Disabling the collider stops taps on the button, and the gray tint shows that it is off.
        if (_enable)
        {
            m_okButtonLabel.color = Color.white;
            m_spriteOKButton.color = Color.white;
            m_boxcolOKButton.enabled = true;
        }
        else
        {
            m_okButtonLabel.color = Color.gray;
            m_spriteOKButton.color = Color.gray;
            m_boxcolOKButton.enabled = false;
        }
    }

    /// <summary>
    /// 持ち物と保管庫の切り替え
    /// </summary>
    /// <returns></returns>

    private IEnumerator SwitchBagOrGrage()
    {
        // Each press swaps between bag and warehouse, and the label changes to match.
        isBag = !isBag;
        if (isBag == false)
        {
            m_bagOrGarageButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1625);
        }
        else
        {
            m_bagOrGarageButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1624);
        }
        // A fresh copy of the new side's list; ItemInfoUpdate inside ReLoadItemList rebuilds
        // itemInfo again.
        itemInfo = new List<ElementCaseManager.CostItemInfo>(isBag ? ElementCaseManager.inst.BagCostItemList : ElementCaseManager.inst.WareHouseCostItemList);

        yield return ReLoadItemList();
        // The reload leaves the list in manager order, so the current sort is forced again, which
        // also scrolls to the top and selects the first bar.
        Sort(m_CurrentSortKind, true);
    }

    /// <summary>
    /// この画面を出している状態でウィンドウを閉じて終了させる
    /// </summary>
    void WindowClose()
    {
        // Returns the manager to its NPC main state; this panel does not tear itself down here.
        ElementCaseManager.inst.ChangeState(ElementCaseManager.State.NpcMain);
    }

    /// <summary>
    /// バックキーを押した時の処理
    /// </summary>
    public override void OnBackKey()
    {
        // Ignored while a reload or server request is in progress.
        if (m_backEventSkip)
        {
            return;
        }
        WindowClose();
    }

    /// <summary>
    /// ソートを行う
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="forceSort"></param>
    private void Sort( SortFilterUtil.SortKind kind, bool forceSort = false)
    {
        // 前回と同じソート種類で、強制指定が無ければ何もしない
        if (m_CurrentSortKind == kind && !forceSort)
        {
            // Picking the sort already in use does nothing unless forceSort is set.
            return;
        }
        m_SortPullDownButton.ButtonLabel.text = m_SortName[(int)kind];
        m_CurrentSortKind = kind;
        SortFilterUtil.SortKind sortFilter = m_CurrentSortKind;
        if (sortFilter == SortFilterUtil.SortKind.ALPHABET_ASC)
        {
            // The key is the hurigana, or jpName when hurigana is empty. String.Compare uses the
            // current culture. Equal names of the same kind are ordered by itemNo, while equal
            // names of different kinds compare as 0; List.Sort is not stable, so their order may
            // vary.
            itemInfo.Sort((a, b) => {
                string aName;
                string bName;
                if (((ItemElementBase)a.ItemElement).hurigana == string.Empty)
                {
                    aName = ((ItemElementBase)a.ItemElement).jpName;
                }
                else
                {
                    aName = ((ItemElementBase)a.ItemElement).hurigana;
                }
                if (((ItemElementBase)b.ItemElement).hurigana == string.Empty)
                {
                    bName = ((ItemElementBase)b.ItemElement).jpName;
                }
                else
                {
                    bName = ((ItemElementBase)b.ItemElement).hurigana;
                }

                int nameResult = String.Compare(aName,bName);
                if (nameResult == 0)
                {
                    // 名前と種類が同じであればIDの順で決める
                    if (((ItemElementBase)a.ItemElement).itemKind == ((ItemElementBase)b.ItemElement).itemKind)
                    {
                        return ((ItemElementBase)a.ItemElement).itemNo - ((ItemElementBase)b.ItemElement).itemNo;
                    }
                }
                return nameResult;
            });     //あいうえお
        }
        else if (sortFilter == SortFilterUtil.SortKind.CATEGORY)
        {
            // Items of the same kind go by itemNo, kind 4 goes after every other kind, and the
            // rest go by ascending kind, so kinds 7 and 4 sort as 7 then 4.
            itemInfo.Sort((a, b) => {
                if (((ItemElementBase)a.ItemElement).itemKind == ((ItemElementBase)b.ItemElement).itemKind)
                {
                    return ((ItemElementBase)a.ItemElement).itemNo - ((ItemElementBase)b.ItemElement).itemNo;
                }
                // 種類4は最後に並べる
                if (((ItemElementBase)a.ItemElement).itemKind == 4)
                {
                    return 1;
                }
                if (((ItemElementBase)b.ItemElement).itemKind == 4)
                {
                    return -1;
                }

                return ((ItemElementBase)a.ItemElement).itemKind - ((ItemElementBase)b.ItemElement).itemKind;
            });// kind
        }
        else if (sortFilter == SortFilterUtil.SortKind.OLDER)
        {
            //図鑑順
            ItemInfoUpdate();
        }
        else
        {
            // Unknown kinds leave the list, scroll and selection unchanged.
            return;
        }

        // After reordering, the view jumps to the top, the bars are redrawn and the first row is
        // selected.
        barList.ScrollReset();
        UpdateScroll(barList.topIndex);
        ClickBar(barList.list[0].gameObject);
    }

    /// <summary>
    /// 現在のソートの種類を再ソートする
    /// </summary>
    private void CurrentKindSort()
    {
        // Reapplies the stored order with the same comparers as Sort, but without touching the
        // label, scroll or selection; InitInfo calls it before the bars are filled.
        SortFilterUtil.SortKind sortFilter = m_CurrentSortKind;
        if (sortFilter == SortFilterUtil.SortKind.OLDER)
        {
            //図鑑順
            ItemInfoUpdate();
        }
        else if (sortFilter == SortFilterUtil.SortKind.ALPHABET_ASC)
        {
            itemInfo.Sort((a, b) => {
                string aName;
                string bName;
                if (((ItemElementBase)a.ItemElement).hurigana == string.Empty)
                {
                    aName = ((ItemElementBase)a.ItemElement).jpName;
                }
                else
                {
                    aName = ((ItemElementBase)a.ItemElement).hurigana;
                }
                if (((ItemElementBase)b.ItemElement).hurigana == string.Empty)
                {
                    bName = ((ItemElementBase)b.ItemElement).jpName;
                }
                else
                {
                    bName = ((ItemElementBase)b.ItemElement).hurigana;
                }

                int nameResult = String.Compare(aName, bName);
                if (nameResult == 0)
                {
                    // 名前と種類が同じであればIDの順で決める
                    if (((ItemElementBase)a.ItemElement).itemKind == ((ItemElementBase)b.ItemElement).itemKind)
                    {
                        return ((ItemElementBase)a.ItemElement).itemNo - ((ItemElementBase)b.ItemElement).itemNo;
                    }
                }
                return nameResult;
            });     //あいうえお
        }
        else if (sortFilter == SortFilterUtil.SortKind.CATEGORY)
        {
            itemInfo.Sort((a, b) => {
                if (((ItemElementBase)a.ItemElement).itemKind == ((ItemElementBase)b.ItemElement).itemKind)
                {
                    return ((ItemElementBase)a.ItemElement).itemNo - ((ItemElementBase)b.ItemElement).itemNo;
                }
                // 種類4は最後に並べる
                if (((ItemElementBase)a.ItemElement).itemKind == 4)
                {
                    return 1;
                }
                if (((ItemElementBase)b.ItemElement).itemKind == 4)
                {
                    return -1;
                }
                return ((ItemElementBase)a.ItemElement).itemKind - ((ItemElementBase)b.ItemElement).itemKind;
            });// kind
        }
    }
    /// <summary>
    /// ソートフィルターで選択した項目に変更するメソッド
    /// </summary>
    /// <returns></returns>
    private ItemSortFilterWindow.SortFilterSettings GetSortFilterSetting()
    {
        ItemSortFilterWindow.SortFilterSettings sSettings = null;
        // SORT_FILTER uses the saved settings, and the other categories build new settings. For
        // example, WEAPON switches every filter off and then only the weapon filter on, while
        // FIX_ELEMENT_SORT turns on both weapon and cloth. Only ALL sets a sort mode, and any
        // other category returns null.
        if (m_NowCategory == ElementCaseManager.PullDownCategory.SORT_FILTER)
        {
            sSettings = m_costBagSortFilterSettings;
        }
        else if (m_NowCategory == ElementCaseManager.PullDownCategory.ALL)
        {
            sSettings = new ItemSortFilterWindow.SortFilterSettings();
            sSettings.SetFilterAllON();
            sSettings.SortMode = ItemSortFilterWindow.SortFilterSettings.SortKind.FixElement_Asc;
        }
        else if (m_NowCategory == ElementCaseManager.PullDownCategory.WEAPON)
        {
            sSettings = new ItemSortFilterWindow.SortFilterSettings();
            sSettings.SetFilterAllOFF();
            sSettings.WeaponFilterFlg = true;
        }
        else if (m_NowCategory == ElementCaseManager.PullDownCategory.ARMOR)
        {
            sSettings = new ItemSortFilterWindow.SortFilterSettings();
            sSettings.SetFilterAllOFF();
            sSettings.ClothFilterFlg = true;
        }
        else if (m_NowCategory == ElementCaseManager.PullDownCategory.FIX_ELEMENT_SORT)
        {
            sSettings = new ItemSortFilterWindow.SortFilterSettings();
            sSettings.SetFilterAllOFF();
            sSettings.WeaponFilterFlg = true;
            sSettings.ClothFilterFlg = true;
        }
        return sSettings;
    }

    /// <summary>
    /// フォーカスが必要な項目を取得する
    /// </summary>
    /// <returns></returns>
    public GameObject[] GetFocusObjList()
    {
        // The focus order is: switch button, category pull-down (new mode only), bars, description
        // panel, close, then OK.
        List<GameObject> focusList = new List<GameObject>();
        focusList.Add(m_bagOrGarageButtonLabel.transform.parent.gameObject);
        if (ElementCaseManager.inst.IsUseNewFilterSort == true)
        {
            focusList.AddRange(m_PullDownListButton.GetFocusObjList());
        }
        focusList.AddRange(barList.GetFocusList());
        focusList.AddRange(m_itemDescPanel.GetFocusObjList());
        focusList.Add(m_closeButtonLabel.transform.parent.gameObject);
        focusList.Add(m_okButtonLabel.transform.parent.gameObject);

        return focusList.ToArray();
    }

    /// <summary>
    /// フォーカスリストを作成する
    /// </summary>
    private void SetFocus()
    {
        // Pressing submit on an item bar moves focus straight to the OK button.
        UIFocusableComponent focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        focusCom.onSubmitKeyAction = (GameObject obj) => {
           
            if(obj != null)
            {
                if (obj.GetComponent<ItemBarBase>() != null)
                {
                    //バーで決定したら決定ボタンへフォーカスを移す
                    focusCom.SelectObject(m_okButtonLabel.transform.parent.gameObject, false);
                }
            }
        };
        // The previous focus object is destroyed so only one focus component drives this panel.
        if (m_focusCom != null)
        {
            Destroy(m_focusCom.gameObject);
        }
        m_focusCom = focusCom;
        barList.SetFocusMoveAction(m_focusCom);
    }

    /// <summary>
    /// フォーカスの更新を行う
    /// </summary>
    private void UpdateFocus()
    {
        // Links the bar list between the sort button and the OK button for directional focus
        // moves.
        m_focusCom.ResetItemLinkElem();
        barList.SetFocusLink(m_focusCom, m_SortPullDownButton.ButtonObj, m_okButtonLabel.transform.parent.gameObject);
    }

    /// <summary>
    /// プルダウンボタンの選択肢が選択された時に呼び出されるメソッド
    /// </summary>
    /// <param name="str">選択された選択肢のStringオブジェクト</param>
    private void PullDownItemSelect(string str)
    {
        // If the chosen text matches no category name, the filter falls back to ALL.
        ElementCaseManager.PullDownCategory dataKind = ElementCaseManager.PullDownCategory.ALL;
        foreach (var data in ElementCaseManager.inst.CatNameDic.GetEnumerable())
        {
            if (data.Value == str)
            {
                dataKind = data.Key;
                break;
            }
        }
        m_NowCategory = dataKind;
        // Changing the category rebuilds the list and selects the first bar.
        StartCoroutine(ReLoadItemList());
    }

    /// <summary>
    /// ソートプルダウンまでの名前でソートをかける場合はここを参考にして実装することを推奨
    /// </summary>
    /// <param name="name"></param>
    private void SortNameSelect(string name)
    {
        // The chosen name is turned back into its list position and cast to SortKind, so picking
        // the third entry gives kind 2.
        Sort(((SortFilterUtil.SortKind)m_SortName.FindIndex(it => it.CompareTo(name) == 0)), false);
    }
}
