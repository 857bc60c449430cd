/*
 * Runs a two-pane screen for turning owned items into recycle points. The left pane pages through
 * the items of one storage kind (bag, warehouse or avatar garage) after the current sort and
 * filter, and the right pane lists the items picked for conversion. Clicking a left bar moves a
 * quantity into selectedItemDic under the kind being shown and adds or updates a right bar;
 * clicking a right bar returns part or all of it. After every change UpdateBar redraws both panes,
 * and UpdateRecyclePointText recomputes the point total. A single isClickTask flag lets only one
 * click, key or coroutine run at a time, and every path must clear it again.
 */
namespace RecyclePoint
{
    using System.Collections.Generic;
    using UnityEngine;
    using System.Linq;
    using System.Collections;
    using System;

    public class RecyclePointConvertMenu : UiPanelControl
    {
        /// <summary>
        /// Prefab for the left bars built in CreateLeftBar; the right-side bars are created from
        /// the same path written out literally.
        /// </summary>
        private const string BAR_PREFAB_PATH = "ui/RecyclePoint/RecyclePointBar";
        /// <summary>
        /// Number of left bars, built once and reused for every page; also the page size passed to
        /// CalcMaxPage and used for the page offset in UpdateLeftBar.
        /// </summary>
        private const int MAX_BAR_NUM = 10;

        [SerializeField] private UILabel leftTitleLabel;
        [SerializeField] private UILabel rightTitleLabel;
        [SerializeField] private UILabel changeListTextLabel;
        [SerializeField] private UILabel changeListButtonText;
        [SerializeField] private UILabel filterButtonLabel;
        [SerializeField] private UILabel filterTextLabel;
        [SerializeField] private UILabel closeButtonText;
        [SerializeField] private UILabel okButtonText;
        [SerializeField] private UILabel selectRecyclePointText;
        [SerializeField] private UILabel selectRecyclePointUnitText;
        [SerializeField] private UILabel selectRecyclePointNumLabel;
        [SerializeField] private UILabel possessionRecyclePointText;
        [SerializeField] private UILabel possessionRecyclePointUnitText;
        [SerializeField] private UILabel possessionRecyclePointNumLabel;
        [SerializeField] private UILabel selectedNumLabel;
        [SerializeField] private UIButton okButton;
        [SerializeField] private GameObject closeButton;
        [SerializeField] private GameObject changeListButton;
        [SerializeField] private GameObject filterButton;
        [SerializeField] private UISprite okButtonSprite;
        [SerializeField] private Collider okButtonCollider;
        [SerializeField] private ScrollBarPanel_lambda leftScrollBarPanel;
        [SerializeField] private ScrollBarPanel_lambda rightScrollBarPanel;
        /// <summary>
        /// Owns NowPage and MaxPage for the left list; its UpdateFunc is wired in
        /// InitLeftScrollBarPanel to redraw the left pane on a page change.
        /// </summary>
        [SerializeField] private BarPageControl barPageControl;
        /// <summary>
        /// Set when any click handler starts work and cleared when that work ends, so other clicks,
        /// the back key and bar clicks are ignored meanwhile.
        /// </summary>
        private bool isClickTask;
        /// <summary>
        /// Fixed scan order for the three selection lists, used by the loops that search, sum or
        /// clear selectedItemDic.
        /// </summary>
        private RecyclePointManager.BagKind[] bagKindArray = {  RecyclePointManager.BagKind.Bag,RecyclePointManager.BagKind.Warehouse,RecyclePointManager.BagKind.AvatarGarage};

        /// <summary>
        /// The kind shown on the left and the selection list that new picks are added to in
        /// CreateSelectedBar.
        /// </summary>
        private RecyclePointManager.BagKind selectType;

        //選択したアイテムの総獲得リサイクルポイント
        private int currentRecyclePoint;

        //アイテムリスト用に取得したアイテムの情報
        private InventoryListResponsePacket.Bag[] choicesItemArray;

        //左にあるバー
        private List<RecyclePointBar> choiceBarList;

        //バッグ(かばん)、倉庫、アバターガレージ
        private CompactDictionary<RecyclePointManager.BagKind, List<InventoryListResponsePacket.Bag>> selectedItemDic;

        //データなしの右の選択バーの表示用のバー
        private RecyclePointBar nonSelectBar;

        //右にあるバーリスト
        private List<RecyclePointBar> selectedbarList = new List<RecyclePointBar>();

        //ソートフィルター用のオブジェクト
        private ItemSortFilterWindow.SortFilterSettings filterSetting;

        /// <summary>
        /// Counts selected entries, not quantities: one entry of 5 and one of 2 give 2. It needs
        /// all three keys in selectedItemDic, so it must not be read before Awake creates them.
        /// </summary>
        private int selectedCount { get { return selectedItemDic[RecyclePointManager.BagKind.Bag].Count + selectedItemDic[RecyclePointManager.BagKind.Warehouse].Count + selectedItemDic[RecyclePointManager.BagKind.AvatarGarage].Count; } }

        /// <summary>
        /// Created in Start by SetFocus, so the click handlers that call UpdateFocus rely on Start
        /// having run.
        /// </summary>
        private UIFocusableComponent focus;
        private List<GameObject> baseFocusObjList;

        public static GameObject Create()
        {
            // Loads the menu prefab under the UI root; the returned object carries this component,
            // whose Awake builds the screen.
            var res = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/RecyclePoint/RecyclePointConvertMenu");
            return res;
        }

        protected override void Awake()
        {
            //ベースの設定
            base.Awake();
            // The initial kind comes from the manager, and the left list is fetched with a fresh,
            // default sort/filter setting.
            selectType = RecyclePointManager.instance.DefaultBagKind;

            //初期状態の所持アイテムを検索
            filterSetting = new ItemSortFilterWindow.SortFilterSettings();
            choicesItemArray = RecyclePointManager.instance.GetFilteringList(selectType, filterSetting);
            /**----作るリスト----**/
            CreateBar();
            // The selection dictionary is built after CreateBar but before UpdateRecyclePointText,
            // which reads selectedCount and would fail without the three lists.
            selectedItemDic = new CompactDictionary<RecyclePointManager.BagKind, List<InventoryListResponsePacket.Bag>>();
            selectedItemDic[RecyclePointManager.BagKind.Bag] = new List<InventoryListResponsePacket.Bag>();
            selectedItemDic[RecyclePointManager.BagKind.Warehouse] = new List<InventoryListResponsePacket.Bag>();
            selectedItemDic[RecyclePointManager.BagKind.AvatarGarage] = new List<InventoryListResponsePacket.Bag>();
            selectedbarList = new List<RecyclePointBar>();

            // The point labels, tab label, texts, click handlers and redirects are set up here;
            // bar contents wait for Start.
            UpdateRecyclePointText();
            SetChangeListState(selectType);
            SetText();
            InitScrollBarPanels();
            AddRedirectCom();
            //決定ボタンの初期状態設定:押せないように
            SetEnableOKButton(false);
        }

        private void Start()
        {
            ////UI情報の更新
            barPageControl.NowPage = 1;
            barPageControl.CalcMaxPage(choicesItemArray.Length, MAX_BAR_NUM);
            UpdateBar();
            SetFocus();
        }

        private void SetText()
        {
            // Fills every static label from the string table; both unit labels share one string.
            leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_CONVERT);
            rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_SELECT_LABEL);
            changeListTextLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_CONVERT_CHANGELIST);
            filterTextLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_CONVERT_FILTER);
            filterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_CONVERT_FILTERBTN);
            possessionRecyclePointText.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_CONVERT_POSSESSION);
            selectRecyclePointText.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_CONVERT_CONVERTIBLE);
            String recyclePointText = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_UNIT_JP);
            possessionRecyclePointUnitText.text = recyclePointText;
            selectRecyclePointUnitText.text = recyclePointText;
            closeButtonText.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
            okButtonText.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_CHANGE);
        }

        private void AddRedirectCom()
        {
            // The added components send clicks on these two buttons to OnChildClick, whose switch
            // matches their object names "ChangeListButton" and "FilterButton".
            changeListButton.AddComponent<UiComponentControl>().panelControll = this;
            filterButton.AddComponent<UiComponentControl>().panelControll = this;
        }

        //左右のバーと二つを作る
        private void CreateBar()
        {
            // Builds the ten left bars and one right-side placeholder that shows "no item" while
            // nothing is selected.
            CreateLeftBar();
            nonSelectBar = CommonApiBase.CreateUi(rightScrollBarPanel.BarRoot.gameObject, null, "ui/RecyclePoint/RecyclePointBar", true).GetComponent<RecyclePointBar>();
            nonSelectBar.NoItemMode();

            // ResetRightBar destroys only the selected bars and keeps nonSelectBar; UpdateRightBar
            // still checks it for being destroyed before use.
            rightScrollBarPanel.AddBar(nonSelectBar.gameObject);
        }

        private void InitScrollBarPanels()
        {
            // Click handlers are attached after the bars exist, so the callbacks only run on bars
            // created by CreateBar.
            InitLeftScrollBarPanel();
            InitRightScrollBarPanel();
        }

        private void CreateLeftBar()
        {
            //バーのインスタンスを生成
            leftScrollBarPanel.CreateAndSetBar<RecyclePointBar>(
                (bar, idx) =>
                {
                    // Sale labels are hidden on every left bar when it is created; SetItemInfoBar
                    // hides them again on each redraw.
                    bar.SetEnableSaleLabel(false);
                },
                list =>
                {
                    // The panel hands back its created bars, and this list is what UpdateLeftBar
                    // and the focus list index into.
                    choiceBarList = list;
                }
                , MAX_BAR_NUM
                , BAR_PREFAB_PATH);
        }

        private void InitLeftScrollBarPanel()
        {
            // Left bars that show the key sprite (locked) or the E mark (equipped) are ignored;
            // SetItemInfoBar sets both flags from the item data.
            leftScrollBarPanel.BarClickFunc = bar =>
            {
                if (isClickTask)
                    return;
                var barStatus = bar.GetComponent<RecyclePointBar>();
                if (barStatus == null)
                    return;
                if (barStatus.KeySprite.enabled)
                    return;
                if (barStatus.Emark.enabled)
                    return;
                isClickTask = true;
                CommonUtilBase.StartCoroutine(ClickListBar(barStatus));
            };
            // Turning a page redraws only the left pane and resets its scroll position.
            barPageControl.UpdateFunc = (x) => UpdateLeftBar(true);
        }

        private void CreateSelectedBar(int selectedNum, InventoryListResponsePacket.Bag setItem)
        {
            //プレハブからバーを新しく生成して、ScrollBarPanelに入れる
            var selected = CommonApiBase.CreateUi(rightScrollBarPanel.BarRoot.gameObject, null, "ui/RecyclePoint/RecyclePointBar", true).GetComponent<RecyclePointBar>();
            //バーの座標を決める
            var selectPos = selected.transform.localPosition;
            // The new right bar's local z is set to 0 before the item is written to it.
            selectPos.z = 0;
            selected.transform.localPosition = selectPos;
            // The stored copy takes the picked quantity, not the owned quantity, so later totals
            // and counts use what was picked.
            setItem.itemCount = selectedNum;
            SetItemInfoBar(selected, ref setItem);
            selected.SetEnableSaleLabel(false);

            //右にあるバーのリストを更新
            selectedItemDic[selectType].Add(setItem);
            // The new entry goes under selectType, so the same item picked while viewing another
            // kind lands in that kind's list; CheckExistSelectedList searches all three first.
            selectedbarList.Add(selected);

            rightScrollBarPanel.AddBar(selected.gameObject);
            // After adding, the panel is reset and its scroll value is set to 1 when it can move
            // vertically, otherwise to 0.
            rightScrollBarPanel.ScrollReset();
            rightScrollBarPanel.ScrollBar.scrollValue = rightScrollBarPanel.draggablePanel.shouldMoveVertically ? 1 : 0;
        }

        private void InitRightScrollBarPanel()
        {
            // Same guards as the left pane: locked or equipped bars are skipped, and one click is
            // handled at a time.
            rightScrollBarPanel.BarClickFunc = bar =>
            {
                if (isClickTask)
                    return;
                var barStatus = bar.GetComponent<RecyclePointBar>();
                if (barStatus == null)
                    return;
                if (barStatus.KeySprite.enabled)
                    return;
                if (barStatus.Emark.enabled)
                    return;

                isClickTask = true;
                CommonUtilBase.StartCoroutine(ClickSelectedBar(barStatus));
                return;
            };
        }

        private void ResetRightBar()
        {
            // Destroys only the bars; the selection data in selectedItemDic is cleared separately
            // by ResetData.
            foreach (var selectedBar in selectedbarList)
                rightScrollBarPanel.DestroyBar(selectedBar.gameObject); //作った右バーのオブジェクトを削除
            selectedbarList.Clear();
        }

        /*---Click関数---*/
        public override void OnChildClick(GameObject component)
        {
            // The flag is set before the coroutine starts, so a second button press in the same
            // frame is ignored.
            if (isClickTask)
                return;
            isClickTask = true;
            CommonUtilBase.StartCoroutine(ClickTask(component));
        }

        private IEnumerator ClickTask(GameObject button)
        {
            // Dispatches on the clicked object's name. Close and Filter clear the flag in their
            // own handlers, the two coroutines clear it when they finish, and unknown names clear
            // it here.
            switch (button.name)
            {
                case "Close":
                    ClickCloseButton();
                    break;

                case "Button_ok":
                    yield return CommonUtilBase.StartCoroutine(ClickConvertButton());
                    break;

                case "ChangeListButton":
                    yield return CommonUtilBase.StartCoroutine(ClickChangeListButton());
                    break;

                case "FilterButton":
                    ClickFilterButton();
                    break;

                default:
                    isClickTask = false;
                    yield break;
            }
        }

        public override void OnBackKey()
        {
            // The back key is ignored while any click task runs, so it cannot close the menu
            // during a conversion or a dialog.
            if (isClickTask)
                return;
            ClickCloseButton();
        }

        /// <summary>
        /// 戻るボタン
        /// </summary>
        private void ClickCloseButton()
        {
            // Destroying the menu ends the screen; the flag is cleared as well.
            Destroy(this.gameObject);
            isClickTask = false;
        }

        /// <summary>
        /// 選択したアイテム情報を返す決定ボタン
        /// </summary>
        private IEnumerator ClickConvertButton()
        {
            // Close is hidden while the conversion runs and shown again in the result callback.
            closeButton.SetActive(false);
            yield return CommonUtilBase.StartCoroutine(RecyclePointExec.ConvertItemExec(res => {
                closeButton.SetActive(true);
                // The selection and lists are reset only on success; on failure the picked items
                // and right bars stay as they were.
                if (res)
                {
                    ResetData();
                }
            },
                selectedItemDic[RecyclePointManager.BagKind.Bag],
                selectedItemDic[RecyclePointManager.BagKind.Warehouse],
                selectedItemDic[RecyclePointManager.BagKind.AvatarGarage]
            ));
            // Cleared after the conversion coroutine has finished, so no new click can start while
            // the request is pending.
            isClickTask = false;
        }

        /// <summary>
        /// タブ切替
        /// </summary>
        private IEnumerator ClickChangeListButton()
        {
            // The do/while(false) runs its body exactly once. The kind advances by one, and when
            // its int value reaches BagKindLength it wraps back to DefaultBagKind.
            do
            {
                selectType++;
                if ((int)selectType >= RecyclePointManager.instance.BagKindLength)
                    selectType = RecyclePointManager.instance.DefaultBagKind;
                choicesItemArray = RecyclePointManager.instance.GetFilteringList(selectType, filterSetting);
                // A new kind starts at page 1, and the list is refetched with the current filter
                // so the filter stays in effect across tabs.
                barPageControl.NowPage = 1;
                SetChangeListState(selectType);
            } while (false);

            // Only the left pane is redrawn; the right pane and selections do not depend on the
            // shown kind.
            UpdateLeftBar(true);
            isClickTask = false;
            yield break;
        }

        /// <summary>
        /// フィルター・ソート
        /// </summary>
        private void ClickFilterButton()
        {
            // isClickTask stays set while the sort/filter window is open and is cleared only in
            // its callback, so other buttons stay blocked until it closes.
            closeButton.SetActive(false);
            ItemSortFilterWindow.CreateNameSearch(
                ret =>
                {
                    closeButton.SetActive(true);
                    do
                    {
                        // The returned setting replaces the stored one and is reused for later tab
                        // switches and for ResetData.
                        filterSetting = ret;

                        choicesItemArray = RecyclePointManager.instance.GetFilteringList(selectType, filterSetting);

                        // NowPage is set to 1 before UpdateBar, so the bars are drawn from the
                        // first page.
                        barPageControl.NowPage = 1;
                        UpdateBar();
                        leftScrollBarPanel.ScrollReset();
                    }
                    while (false);
                    isClickTask = false;
                }, filterSetting, SortFilterUtil.ItemSortFilterUI.None);
        }

        /// <summary>
        /// 切替ボタンの文言切替
        /// バッグ 倉庫 所持
        /// </summary>
        private void SetChangeListState(RecyclePointManager.BagKind type)
        {
            // Sets the tab button text to the shown kind; a value outside the three cases leaves
            // the text unchanged.
            switch (type)
            {
                case RecyclePointManager.BagKind.Bag:
                    changeListButtonText.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_CONVERT_BAG);
                    break;

                case RecyclePointManager.BagKind.Warehouse:
                    changeListButtonText.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_CONVERT_WH);
                    break;

                case RecyclePointManager.BagKind.AvatarGarage:
                    changeListButtonText.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_CONVERT_AVATAR);
                    break;
            }
        }

        /// <summary>
        /// 共通処理：選択バー変更
        /// </summary>
        private IEnumerator ClickListBar(RecyclePointBar bar)
        {
            //選択数が上限に達している場合は何もしない
            if (selectedCount >= RecyclePointManager.instance.RecyclePointConvertLimit)
            {
                // Stops when the number of selected entries already reaches the conversion limit;
                // UpdateLeftBar also darkens every bar in that state.
                isClickTask = false;
                yield break;
            }

            // By default the whole owned quantity is picked; a quantity dialog may lower it below.
            int selectedNum = bar.ItemInfo.itemCount;
            // The point value per item for the limit check comes from the global item table, while
            // UpdateRecyclePointText uses itemElement.recyclePoint.
            var itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(bar.ItemInfo.itemNo);

            // The quantity dialog opens when detail display is on, or when quantity selection is
            // on and the item has more than one.
            if (RecyclePointManager.instance.checkDispDetail
                || (RecyclePointManager.instance.checkSelectNum && bar.ItemInfo.itemCount > 1))
            {
                //個数選択ウインドウ
                bool isOK = false;
                closeButton.SetActive(false);
                yield return CommonUtilBase.StartCoroutine(RecyclePointExec.SelectItemNumExec(
                    value =>
                    {
                        selectedNum = value;
                        // A value of zero or less counts as cancel; close is shown again either
                        // way.
                        isOK = value > 0;
                        closeButton.SetActive(true);
                    },
                    bar.ItemInfo,
                    bar.ItemInfo.itemCount,
                    bar.ItemInfo.itemCount));

                if (!isOK)
                { //キャンセルを押した場合は戻る
                    isClickTask = false;
                    yield break;
                }

                // Refuses the pick when the selected total would reach the limit, e.g. current 900
                // + 50 points × 3 = 1050 against a limit of 1000.
                if (RecyclePointManager.instance.RecyclePointLimit <= currentRecyclePoint + itemData.recyclePoint * selectedNum)
                {
                    // isClickTask stays set here and is cleared by the warning window's
                    // ClickAction.
                    StartCoroutine(CheckOverTransactionWindow());
                    yield break;
                }
            }
            else if (RecyclePointManager.instance.RecyclePointLimit <= currentRecyclePoint + itemData.recyclePoint * bar.ItemInfo.itemCount)
            {
                // Without the dialog the full owned quantity is checked against the point limit.
                StartCoroutine(CheckOverTransactionWindow());
                yield break;
            }

            //重複商品を除く
            if (!CheckExistSelectedList(bar.ItemInfo.itemUniqueNo, selectedNum, selectedItemDic[RecyclePointManager.BagKind.Bag])
                && !CheckExistSelectedList(bar.ItemInfo.itemUniqueNo, selectedNum, selectedItemDic[RecyclePointManager.BagKind.Warehouse])
                && !CheckExistSelectedList(bar.ItemInfo.itemUniqueNo, selectedNum, selectedItemDic[RecyclePointManager.BagKind.AvatarGarage]))
            {
                // A new right bar is made only when no list already holds this unique item;
                // otherwise CheckExistSelectedList has already added to the existing entry.
                CreateSelectedBar(selectedNum, bar.ItemInfo);
            }

            //使用情報の更新
            SetEnableOKButton(selectedCount > 0);

            //UIの更新
            UpdateBar();
            // UpdateBar hides the item from the left if it is now fully picked, and the point
            // total is recomputed from every list.
            UpdateRecyclePointText();
            isClickTask = false;

            //フォーカスの更新
            UpdateFocus();
            // Focus returns to the clicked bar only if it still shows an item after the redraw.
            if (bar.gameObject.activeSelf && !bar.IsNoneBar)
            {
                focus.SelectObject(bar.gameObject, false);
            }
        }
        /// <summary>
        /// チェンジリストの上限に達した時：処理終了.
        /// </summary>
        private IEnumerator CheckOverTransactionWindow()
        {
            // Shows a modal warning with the point limit and waits until the window object is
            // destroyed.
            var window = OKWindowWithFrame.Create(false);
            window.SetMsg(
                StringTable.GetStringTable(StringTable.TableData.TRANSACTION_ERROR),
                StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_OVER_CHANGELIST),
                string.Format(StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_OVER_CHANGELIST_NUM), RecyclePointManager.instance.RecyclePointLimit)
            );
            // Clicking OK is the only place that clears the flag left set by ClickListBar's early
            // exit, and it shows close again.
            window.ClickAction = () =>
            {
                isClickTask = false;
                closeButton.SetActive(true);
            };
            closeButton.SetActive(false);
            window.SetModal();
            while (window != null)
            {
                yield return null;
            }
        }
        /// <summary>
        /// 選択したリストに同じアイテムがあるかチェック.
        /// </summary>
        /// <returns><c>true</c>, if exist selected list was checked, <c>false</c> otherwise.</returns>
        /// <param name="checkUniqueID">Item unique no.</param>
        /// <param name="selectedNum">Selected number.</param>
        /// <param name="checkList">Check list.</param>
        private bool CheckExistSelectedList(long checkUniqueID, int selectedNum, List<InventoryListResponsePacket.Bag> checkList)
        {
            // Returns true after adding selectedNum to the first entry with the same unique number
            // and updating the count shown on its right bar, e.g. 2 picked plus 3 more gives 5.
            for (var i = 0; i < checkList.Count; ++i)
            {
                var item = checkList[i];
                if (item.itemUniqueNo != checkUniqueID)
                    continue;
                // The matching right bar is looked up by unique number, since selectedbarList and
                // the lists share no index.
                var bar = selectedbarList.Find(searchBar => searchBar.ItemInfo.itemUniqueNo == checkList[i].itemUniqueNo);
                item.itemCount += selectedNum;
                checkList[i] = item;
                bar.SetItemCount(item.itemCount);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 共通処理：所持リストに戻す
        /// </summary>
        private IEnumerator ClickSelectedBar(RecyclePointBar bar)
        {
            // Starts from the full quantity on the right bar; the dialog may reduce it to a
            // partial return.
            int selectedNum = bar.ItemInfo.itemCount;
            int index;

            if (RecyclePointManager.instance.checkDispDetail
                || (RecyclePointManager.instance.checkSelectNum && bar.ItemInfo.itemCount > 1))
            {
                //個数選択ウインドウ
                bool isOK = false;
                closeButton.SetActive(false);
                yield return CommonUtilBase.StartCoroutine(RecyclePointExec.SelectItemNumExec(
                    (value) =>
                    {
                        selectedNum = value;
                        isOK = value > 0;
                        closeButton.SetActive(true);
                    },
                    bar.ItemInfo,
                    bar.ItemInfo.itemCount,
                    bar.ItemInfo.itemCount));

                if (!isOK)
                {
                    isClickTask = false;
                    yield break;
                }
            }

            // The index is taken before any removal so focus can later land on the bar now at that
            // position.
            index = selectedbarList.FindIndex(check => check == bar);

            // A partial return lowers the count in every matching entry across all three lists,
            // e.g. 5 selected and 2 returned leaves 3.
            if (selectedNum != bar.ItemInfo.itemCount)
            {
                //一部だけ戻す：選択リストの個数を減らす
                for (var i = 0; i < bagKindArray.Length; ++i)
                {
                    var list = selectedItemDic[bagKindArray[i]];
                    for (var j = 0; j < list.Count; ++j)
                    {
                        var check = list[j];
                        if (check.itemUniqueNo != bar.ItemInfo.itemUniqueNo)
                            continue;
                        check.itemCount -= selectedNum;
                        list[j] = check;
                        bar.SetItemCount(check.itemCount);
                    }
                }
            }
            else
            {
                //全部戻す：選択リストから削除
                selectedbarList.Remove(bar);

                //バッグ、倉庫、アバター　バーのチェック
                for (var i = 0; i < bagKindArray.Length; ++i)
                {
                    // A full return removes the first matching entry in each list and then
                    // destroys the bar.
                    var list = selectedItemDic[bagKindArray[i]];
                    for (var j = 0; j < list.Count; ++j)
                    {
                        if (list[j].itemUniqueNo != bar.ItemInfo.itemUniqueNo)
                            continue;
                        list.RemoveAt(j);
                        break;
                    }
                }

                //バーを削除
                rightScrollBarPanel.DestroyBar(bar.gameObject);
                // The OK button stays enabled only while at least one entry remains.
                SetEnableOKButton(selectedCount > 0);
            }

            //UIの更新
            UpdateBar();
            UpdateRecyclePointText();
            isClickTask = false;

            //フォーカスの更新
            UpdateFocus();

            //選択項目付近へのフォーカス
            if (index >= 0)
            {
                // Clamps to the new last bar, e.g. removing the third of three bars focuses the
                // second.
                if (selectedbarList.Count <= index)
                    index = selectedbarList.Count - 1;
                if (selectedbarList.Count > 0)
                    focus.SelectObject(selectedbarList[index].gameObject, false);
            }
        }

        /*---UI更新系---*/
        /// <summary>
        /// 左右UIに表示されるバーの更新
        /// </summary>
        private void UpdateBar()
        {
            // Redraws the left pane without resetting its scroll, refreshes the right placeholder
            // and scroll, then updates the count label.
            UpdateLeftBar(false);
            UpdateRightBar();
            UpdateSelectedNumText();
        }

        /// <summary>
        /// 左UIに表示されるバーの更新
        /// </summary>
        private void UpdateLeftBar(bool isScrollReset)
        {
            // Counted before drawing and used at the end to recompute the page count.
            var unselectedNum = GetUnSelectChoiceListNum();

            //現在のページの先頭に表示するアイテムの位置
            var offset = barPageControl.NowPageAsIdx * MAX_BAR_NUM;
            // The page offset is NowPageAsIdx × 10, e.g. an index of 1 skips the first 10 items
            // that are still visible.
            int i;
            int j;
            int skipNum;
            int setNum;
            int selectedNum;
            InventoryListResponsePacket.Bag setFunc;

            if (choicesItemArray.Length > 0)
            {
                var isMax = selectedCount >= RecyclePointManager.instance.RecyclePointConvertLimit;
                i = 0;
                skipNum = 0;
                setNum = 0;
                // j advances only when a bar is filled or hidden, and i walks the items, so fully
                // picked items take no bar and no page slot.
                for (j = 0; j < choiceBarList.Count; )
                {
                    //表示するアイテムがない残りのバーは非表示
                    if (i >= choicesItemArray.Length)
                    {
                        // Once the items run out, each remaining bar is hidden.
                        choiceBarList[j].gameObject.SetActive(false);
                        j++;
                        continue;
                    }

                    selectedNum = GetSelectedNum(choicesItemArray[i].itemUniqueNo, choicesItemArray[i].itemCount);

                    //全部選択済みのアイテムは表示しない
                    if (selectedNum == choicesItemArray[i].itemCount)
                    {
                        // Fully picked items are skipped before the page offset counts them,
                        // matching GetUnSelectChoiceListNum's count.
                        i++;
                        continue;
                    }

                    //前のページに表示されるアイテムを飛ばす
                    if (skipNum < offset)
                    {
                        // Items belonging to earlier pages are passed over until the offset is
                        // reached.
                        skipNum++;
                        i++;
                        continue;
                    }

                    //出力用アイテム情報：選択済みの個数を除く
                    setFunc = choicesItemArray[i];
                    // The bar shows what is left to pick, e.g. 10 owned with 4 picked shows 6.
                    setFunc.itemCount -= selectedNum;

                    SetItemInfoBar(choiceBarList[j], ref setFunc);

                    // SetItemInfoBar has already reset dark/normal state, so bars are darkened
                    // here only while the entry limit is reached.
                    if (isMax)
                    {
                        choiceBarList[j].SetDisableSelectReason(StringTable.GetStringTable(StringTable.TableData.OVER_SELECT_LIMIT));
                        choiceBarList[j].ChangeDark();
                    }

                    j++;
                    skipNum++;
                    i++;
                    setNum++;
                }

                //表示できるアイテムがない時
                if (setNum <= 0)
                    ChoiceBarListNonItemState();
                // With no visible item on this page the first bar shows the "none" message
                // instead.
                if (isScrollReset)
                    leftScrollBarPanel.ScrollReset();
            }
            else
            {
                ChoiceBarListNonItemState();
                leftScrollBarPanel.ScrollReset();
            }

            // The page count is recomputed from the unselected items, and NowPage is pulled back
            // when the last page has emptied.
            barPageControl.CalcMaxPage(unselectedNum, MAX_BAR_NUM);
            if (barPageControl.MaxPage < barPageControl.NowPage)
                barPageControl.NowPage = barPageControl.MaxPage;
        }

        /// <summary>
        /// アイテムがない状態に左UIを操作
        /// </summary>
        private void ChoiceBarListNonItemState()
        {
            // Uses the first bar as the "no item" message and hides the rest, so choiceBarList
            // must hold at least one bar.
            int i;

            //アイテムがないと表示する
            choiceBarList[0].gameObject.SetActive(true);
            choiceBarList[0].SetDisableSelectReason(StringTable.GetStringTable(StringTable.TableData.NONE_SELECTITEM));
            choiceBarList[0].NoItemMode();

            for (i = 1; i < choiceBarList.Count; ++i)
                choiceBarList[i].gameObject.SetActive(false);
        }

        private int GetSelectedNum(long uniqueNo, int count)
        {
            // Returns the count of the first entry with this unique number across all three lists,
            // or 0 when none holds it.
            int i;
            List<InventoryListResponsePacket.Bag> kindList;
            for (i = 0; i < bagKindArray.Length; ++i)
            {
                kindList = selectedItemDic[bagKindArray[i]];
                for (int j = 0; j < kindList.Count; ++j)
                {
                    var check = kindList[j];
                    if (check.itemUniqueNo != uniqueNo)
                        continue;
                    return check.itemCount;
                }
            }
            return 0;
        }

        private void SetItemInfoBar(RecyclePointBar settingBar, ref InventoryListResponsePacket.Bag setItemInfo)
        {
            // Resets each display state the bar may carry from earlier use, so the same bar can
            // show any item.
            var isEquip = false;
            settingBar.gameObject.SetActive(true);

            settingBar.SetItem(setItemInfo);
            settingBar.IsNoneBar = false;
            // The key sprite and E mark set here are what both click handlers check to refuse
            // locked or equipped items.
            settingBar.KeySprite.enabled = setItemInfo.locked;
            settingBar.NormalMode();
            settingBar.SetEnableSaleLabel(false);
            settingBar.ParamLabel.enabled = false;
            settingBar.SetRecyclePoint(setItemInfo.itemElement.recyclePoint);

            isEquip = false;
            // Equipment and avatar items check different equip states; other items are never
            // marked as equipped.
            if (setItemInfo.itemElement.isEquipItem)
                isEquip = RecyclePointManager.instance.CheckEquip(setItemInfo.itemUniqueNo);
            else if (setItemInfo.itemElement.isAvatar)
                isEquip = RecyclePointManager.instance.CheckEquipAvatarItem(setItemInfo.itemUniqueNo);
            // Equipped or locked items are drawn dark, all others normal.
            settingBar.Emark.enabled = isEquip;

            //装備中・ロック中のアイテムは暗く表示
            if (isEquip || setItemInfo.locked)
                settingBar.ChangeDark();
            else
                settingBar.ChangeNormal();

            // Only items flagged with unique info look up weapon or cloth details: weapons return
            // a nullable value, cloth a reference that may be null.
            if (!setItemInfo.itemElement.isEquipUniqueInfo)
                return;

            if (setItemInfo.itemElement.isWeapon)
            {
                var unique = RecyclePointManager.instance.GetWeaponUniqueInfo(setItemInfo.itemUniqueNo);
                if (unique.HasValue)
                    settingBar.SetWeaponUniqueInfo(setItemInfo, unique.Value);
            }
            else
            {
                var unique = RecyclePointManager.instance.GetClothUniqueInfo(setItemInfo.itemUniqueNo);
                if (unique != null)
                    settingBar.SetClothUniqueInfo(setItemInfo, unique);
            }
        }

        /// <summary>
        /// 選択数調整
        /// </summary>
        private int GetUnSelectChoiceListNum()
        {
            //全部選択されていないアイテムの数
            var kindList = selectedItemDic[selectType];
            // Counts items of the shown kind not fully picked, checking only selectType's list;
            // e.g. 10 owned with 10 picked is skipped, 10 with 4 is counted.
            var unselectedNum = 0;
            int i;
            for (i = 0; i < choicesItemArray.Length; ++i)
            {
                var selectIndex = kindList.FindIndex(item => item.itemUniqueNo == choicesItemArray[i].itemUniqueNo);
                if (selectIndex >= 0)
                {
                    var itemInfo = kindList[selectIndex];
                    if (itemInfo.itemCount >= choicesItemArray[i].itemCount)
                        continue;
                }
                ++unselectedNum;
            }
            return unselectedNum;
        }

        /// <summary>
        /// 右UIに表示されるバーの更新
        /// </summary>
        private void UpdateRightBar()
        {
            // Unity's overloaded bool check treats a destroyed object as false, which covers the
            // placeholder having been destroyed.
            if (!nonSelectBar)
                return;
            // Returns when the panel's scroll bar is missing.
            if (!rightScrollBarPanel.ScrollBar)
                return;
            //右バーリストの要素がない時だけ表示
            nonSelectBar.gameObject.SetActive(selectedbarList.Count <= 0);
            var barValue = rightScrollBarPanel.ScrollBar.scrollValue;

            // The scroll value is saved, the panel is reset, and the saved value is put back only
            // when it lies in [0, 1) and the content overflows (bar size below 1); otherwise it
            // goes to 1 or 0 by the panel's vertical movement.
            rightScrollBarPanel.ScrollReset();

            //スクロールできる時は位置を戻す
            if (barValue < 1 && barValue >= 0 && rightScrollBarPanel.ScrollBar.barSize < 1)
                rightScrollBarPanel.ScrollBar.scrollValue = barValue;
            else
                rightScrollBarPanel.ScrollBar.scrollValue = rightScrollBarPanel.draggablePanel.shouldMoveVertically ? 1 : 0;
        }

        /// <summary>
        /// 画面上部天井、単位を含めたレシピポイントの所持数の更新
        /// </summary>
        private void UpdateRecyclePointText()
        {
            // D5 pads to five digits, e.g. 42 shows as 00042.
            possessionRecyclePointNumLabel.text = string.Format("{0,0:D5}", RecyclePointManager.instance.PossessionRecyclePoint);
            if (selectedCount <= 0)
            {
                currentRecyclePoint = 0;
                // With nothing selected the total is zeroed and shown as 00000 in white.
                selectRecyclePointNumLabel.text = "[ffffffff]00000";
                return;
            }

            List<InventoryListResponsePacket.Bag> listTmp;
            currentRecyclePoint = 0;
            for (var i = 0; i < bagKindArray.Length; ++i)
            {
                listTmp = selectedItemDic[bagKindArray[i]];
                // The total is recomputed from scratch as point value × quantity summed over every
                // entry in all three lists.
                for (int j = 0; j < listTmp.Count; ++j)
                {
                    //検索して存在すれば入手できるR-Pに足します
                    currentRecyclePoint += listTmp[j].itemElement.recyclePoint * listTmp[j].itemCount;
                }
            }
            //交換予定のRPも足さないととれるRPを多く知らせてしまう
            int possessRecyclePoint = RecyclePointManager.instance.PossessionRecyclePoint + currentRecyclePoint;

            // The number turns red when owned plus selected points exceed the limit, e.g. 90000 +
            // 15000 = 105000 against 99999.
            selectRecyclePointNumLabel.text = string.Concat((RecyclePointManager.instance.RecyclePointLimit < possessRecyclePoint) ? "[ff0000ff]" : "[ffffffff]",
            string.Format("{0,0:D5}", currentRecyclePoint));
        }

        /// <summary>
        /// OKボタンの交換リスト状態
        /// </summary>
        private void ResetData()
        {
            // Runs after a successful conversion: right bars are destroyed, the shown list is
            // refetched so converted items drop out, every selection list is cleared, and the
            // screen is redrawn.
            int i;
            ResetRightBar();
            choicesItemArray = RecyclePointManager.instance.GetFilteringList(selectType, filterSetting);
            for (i = 0; i < bagKindArray.Length; ++i)
            {
                selectedItemDic[bagKindArray[i]].Clear();
            }
            SetEnableOKButton(false);
            UpdateBar();
            UpdateRecyclePointText();
        }

        /// <summary>
        /// OKボタンの交換リスト状態
        /// </summary>
        private void SetEnableOKButton(bool isEnable)
        {
            // Disabling the collider blocks clicks, and gray text and sprite show the disabled
            // state; the button's default color is set to white in both states.
            Color colorItem;

            okButtonCollider.enabled = isEnable;
            colorItem = isEnable ? Color.white : Color.gray;
            okButtonText.color = colorItem;
            okButtonSprite.color = colorItem;
            okButton.defaultColor = Color.white;
        }

        /// <summary>
        /// 交換素材の選択数状態
        /// </summary>
        private void UpdateSelectedNumText()
        {
            // Shows entries against the limit, e.g. "3/20", in red once the limit is reached.
            var isMax = selectedCount;

            //現在の選択数表示の処理;
            selectedNumLabel.color = (isMax >= RecyclePointManager.instance.RecyclePointConvertLimit)
                                 ? Color.red
                                 : Color.white;

            //↓共通更新処理
            selectedNumLabel.text = string.Format("{0}/{1}", isMax, RecyclePointManager.instance.RecyclePointConvertLimit);
        }

        #region フォーカス処理まわり

        /// <summary>
        /// このUIのフォーカス情報を新規に作ってフォーカスを有効にする処理
        /// </summary>
        private void SetFocus()
        {
            // Builds the focus set once, in the order given by GetFocusObjList.
            focus = UIFocusableComponent.CreateAndSetFocus(
                GetFocusObjList().ToArray(),
                UIFocusableComponent.OperationMode.NORMAL,
                gameObject
            );
        }

        /// <summary>
        /// フォーカス対象の更新
        /// </summary>
        private void UpdateFocus()
        {
            // Replaces the focus targets after right bars are added or removed.
            focus.SetParts(GetFocusObjList(), true);
        }

        /// <summary>
        /// 現在周囲のフォーカス移動の対象となっているUIを取得(NestScrollOBj用)
        /// </summary>
        private List<GameObject> GetFocusObjList()
        {
            // Order is left bars, page arrows and page input, tab and filter buttons, the current
            // right bars, then OK and close; the list is rebuilt on each call.
            baseFocusObjList = new List<GameObject>();
            for (int i = 0; i < choiceBarList.Count; i++)
            {
                baseFocusObjList.Add(choiceBarList[i].gameObject);
            }
            baseFocusObjList.Add(barPageControl.LeftArrowObject);
            baseFocusObjList.Add(barPageControl.PageInputObject);
            baseFocusObjList.Add(barPageControl.RightArrowObject);
            baseFocusObjList.Add(changeListButton);
            baseFocusObjList.Add(filterButton);
            if (baseFocusObjList != null)
            {
                var focusObjList = new List<GameObject>();
                focusObjList.AddRange(baseFocusObjList);
                for (int i = 0; i < selectedbarList.Count; i++)
                {
                    focusObjList.Add(selectedbarList[i].gameObject);
                }
                focusObjList.Add(okButton.gameObject);

                focusObjList.Add(closeButton);
                return focusObjList;
            }
            return null;
        }

        #endregion フォーカス処理まわり
    }
}
