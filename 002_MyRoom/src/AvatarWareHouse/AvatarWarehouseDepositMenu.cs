/*
 * Runs a two-pane screen for moving avatars between the bag and the avatar warehouse. The left
 * pane shows the current list (bag or warehouse, optionally filtered) ten bars per page, and the
 * right pane collects the avatars the player has picked. Clicking a left bar, after an optional
 * detail confirmation, adds its item to the pick list for the list type being shown and hides it
 * from the left pane; clicking a right bar removes it again. Both pick lists survive switching
 * between bag and warehouse and are sent together when the move button is pressed, after which
 * they are cleared and the list is fetched again. A shared isTask flag blocks further input while
 * any step is running, including coroutines run on AvatarWarehouseManager, and every handler other
 * than close clears it when it finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace AvatarWareHouse
{
    /// <summary>
    /// アバタウェアハウス預ける
    /// </summary>

    public class AvatarWarehouseDepositMenu : UiPanelControl
    {
        /// <summary>
        /// Instantiates the screen's prefab under the shared UI root and returns its root
        /// GameObject, not this component.
        /// </summary>
        public static GameObject Create()
        {
            GameObject ui_root = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "AvatarWareHouse/AvatarWarehouseDepositMenu");
            return ui_root;
        }

        /// <summary>
        /// Static captions come from StringTable in SetText; the other labels are rewritten by the
        /// Update* methods as the state changes.
        /// </summary>
        [SerializeField] private UILabel leftTitleLable;
        [SerializeField] private UILabel rightTitleLabel;
        [SerializeField] private UILabel confirmTextLabel;
        [SerializeField] private UILabel listChangeTextLabel;
        [SerializeField] private UILabel listChangeButtonLabel;
        [SerializeField] private UILabel filterTextLabel;
        [SerializeField] private UILabel filterButtonLabel;
        [SerializeField] private UILabel detailOpenTextLabel;
        /// <summary>
        /// This pair is also recoloured red or white by UpdateSelectedAvatarNumText when the picks
        /// would exceed warehouse capacity.
        /// </summary>
        [SerializeField] private UILabel selectNumTextLabel;
        [SerializeField] private UILabel selectNumLabel;
        [SerializeField] private UILabel avatarWarehouseCapacityTextLabel;
        [SerializeField] private UILabel avatarWarehouseCapacityLabel;
        [SerializeField] private UILabel okButtonLabel;
        [SerializeField] private UILabel closeButtonLabel;

        /// <summary>
        /// ClickTask matches buttons by GameObject name, not by these references; the references
        /// set the focus order, and okButton is also hidden while nothing is picked.
        /// </summary>
        [SerializeField] private GameObject closeButton;
        [SerializeField] private GameObject okButton;
        [SerializeField] private GameObject checkBoxButton;
        [SerializeField] private GameObject listChangeButton;
        [SerializeField] private GameObject filterBbutton;
        /// <summary>
        /// The left panel holds the fixed pool of page bars built by CreateBarList; the right panel
        /// gets one bar per picked avatar, created and destroyed as picks change.
        /// </summary>
        [SerializeField] private ScrollBarPanel_lambda scroll_bar_Panel_Left;
        [SerializeField] private ScrollBarPanel_lambda scroll_bar_Panel_Right;
        /// <summary>
        /// The pager's NowPage and MaxPage decide which slice of itemList UpdateBarList shows.
        /// </summary>
        [SerializeField] private BarPageControl barPage_control;
        [SerializeField] private GameObject leftArrow;
        [SerializeField] private GameObject rightArrow;
        /// <summary>
        /// Bars per page. It is both the size of the left bar pool and the page size passed to
        /// CalcMaxPage, which counts only unpicked avatars.
        /// </summary>
        private static readonly int MAX_BAR = 10;
        /// <summary>
        /// Prefab for the left bars; CreateSelectedBar uses the same path as a literal.
        /// </summary>
        private static readonly string BarPrefabPath = "AvatarWareHouse/AvatarListBar";

        /// <summary>
        /// フォーカス
        /// </summary>
        private UIFocusableComponent focus;

        /// <summary>
        /// タスク中フラグ
        /// </summary>
        private bool isTask;

        /// <summary>
        /// フィルター
        /// </summary>
        private AvatarWarehouseManager.FilterData filterData;

        /// <summary>
        /// リストの中身
        /// </summary>
        private AvatarWarehouseManager.AvatarListType listType = AvatarWarehouseManager.AvatarListType.Bag;

        /// <summary>
        /// アイテムリスト
        /// </summary>
        private InventoryListResponsePacket.Bag[] itemList;

        /// <summary>
        /// 選んだバッグリスト
        /// </summary>
        private List<InventoryListResponsePacket.Bag> selectedBagList;

        /// <summary>
        /// 選んだ倉庫リスト
        /// </summary>
        private List<InventoryListResponsePacket.Bag> selectedWarehouseList;

        /// <summary>
        /// リストバー一時格納
        /// </summary>
        private List<ItemBarBase> BarList;

        /// <summary>
        /// 選択されたバーのリスト
        /// </summary>
        private List<ItemBarBase> selectedBarList;

        /// <summary>
        /// 詳細表示が開かれているかどうか
        /// </summary>
        private bool isDetailOpen;

        /// <summary>
        /// すべてのパラメータをチェックしているチェックを入れて表示する
        /// </summary>
        [SerializeField] private UISprite checkBoxMark;



        /// <summary>
        /// Setup order matters. InitBarLists must run before SetText, because the count and
        /// OK-button updates read the pick lists it creates. itemList must be loaded before
        /// CalcMaxPage, because UnselectedBarNum walks it. SetFocus runs last so the focus list
        /// includes the bars.
        /// </summary>
        void Start()
        {
            filterData = new AvatarWarehouseManager.FilterData();


            InitBarLists();
            filterData = new AvatarWarehouseManager.FilterData();
            // The screen always opens on the bag list with a new filter; this first fetch passes
            // no filter, while later fetches pass filterData.
            this.listType = AvatarWarehouseManager.AvatarListType.Bag;
            UpdateListChangeText();

            //最新の更新リストに更新
            itemList = AvatarWarehouseManager.Instance.GetAvatarList(listType);
            //リストバー更新
            barPage_control.NowPage = 1;
            //ページ制御 ページの最大数を計算して再描画
            barPage_control.CalcMaxPage(UnselectedBarNum(), MAX_BAR);
            // A page change from the pager redraws only the left pane; the right pane does not
            // depend on paging.
            barPage_control.UpdateFunc = (arg) =>
            {
                UpdateBarList();
            };

            SetText();
            isDetailOpen = false;
            // The mark is shown while isDetailOpen is false and hidden while it is true;
            // ClickCheckBox keeps the same pairing.
            checkBoxMark.enabled = !isDetailOpen;
            // Nothing is picked yet, so this hides the OK button.
            CheckDispDrawerButton();
            UpdateBar();
            SetFocus();
        }

        /// <summary>
        /// テキスト反映
        /// </summary>
        private void SetText()
        {
            leftTitleLable.text = StringTable.GetStringTable(StringTable.TableData.STR_AVATARWAREHOUSE_RIGHT_BLACK);
            rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_AVATARWAREHOUSE_DEPOSIT_AVATAR);
            confirmTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_AVATARWAREHOUSE_DEPOSIT_COFIRM);
            listChangeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_AVATARWAREHOUSE_DEPOSIT_LIST);
            // Texts that depend on state (list type, filter, pick count, capacity) go through the
            // same update methods that run after each change.
            UpdateListChangeText();
            filterTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_AVATARWAREHOUSE_DEPOSIT_FILLTER);
            UpdateFilterButtonText();
            detailOpenTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_AVATARWAREHOUSE_DEPOSIT_PARAMETER);
            selectNumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_AVATARWAREHOUSE_DEPOSIT_SELECTED_NUM);
            UpdateSelectedAvatarNumText();
            avatarWarehouseCapacityTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_AVATARWAREHOUSE_DEPOSIT_SAVE_NUM);
            UpdateAvatarWarehouseFramaStatus();

            okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_AVATARWAREHOUSE_DEPOSIT_MOVE);
            closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_AVATARWAREHOUSE_DEPOSIT_CLOSE_BUTTON);
        }

        private void UpdateListChangeText()
        {
            // The label names the list the button switches to: while the bag is shown it offers
            // the warehouse, and the other way round.
            listChangeButtonLabel.text = (listType == AvatarWarehouseManager.AvatarListType.Bag) ? StringTable.GetStringTable(StringTable.TableData.STR_AVATARWAREHOUSE_DEPOSIT_GO_WARE) : StringTable.GetStringTable(StringTable.TableData.STR_AVATARWAREHOUSE_DEPOSIT_GO_BAG);
        }

        private void UpdateFilterButtonText()
        {
            // The text changes once filterData reports an active filter through IsFiler.
            filterButtonLabel.text = (filterData.IsFiler) ? StringTable.GetStringTable(StringTable.TableData.STR_AVATARWAREHOUSE_DEPOSIT_RE_FILTER) : StringTable.GetStringTable(StringTable.TableData.STR_AVATARWAREHOUSE_DEPOSIT_FILTRATION);
        }

        /// <summary>
        /// 選択したアバターの数を更新する
        /// </summary>
        private void UpdateSelectedAvatarNumText()
        {
            // Counts picks from both lists, since bag and warehouse picks persist across list
            // switches and are moved together.
            int sum = selectedBagList.Count + selectedWarehouseList.Count;
            selectNumLabel.text = sum.ToString();

            // Red warns that the picks would overflow the warehouse. With 95 of 100 frames used, 6
            // picks give 101 > 100 and turn red, while 5 picks give exactly 100 and stay white.
            // Only the colour changes; nothing here blocks the move.
            if ((AvatarWarehouseManager.Instance.AvatarWarehouseUseFrame + sum) > AvatarWarehouseManager.Instance.AvatarWarehouseMaxFrame)
            {
                selectNumLabel.color = Color.red;
                selectNumTextLabel.color = Color.red;
            }
            else
            {
                selectNumLabel.color = Color.white;
                selectNumTextLabel.color = Color.white;
            }
        }

        private void UpdateAvatarWarehouseFramaStatus()
        {
            // Shows used and max frames, for example "95/100". It is refreshed in SetText and
            // after a completed move, not as picks change.
            avatarWarehouseCapacityLabel.text = AvatarWarehouseManager.Instance.AvatarWarehouseUseFrame + "/" + AvatarWarehouseManager.Instance.AvatarWarehouseMaxFrame;
        }



        /// <summary>
        /// 預ける・戻すボタン押せるかチェック
        /// </summary>
        private void CheckDispDrawerButton()
        {
            // The OK button is visible only while at least one avatar is picked from either list.
            okButton.SetActive(0 < (selectedBagList.Count + selectedWarehouseList.Count));
        }

        /// <summary>
        /// バーリスト初期化
        /// </summary>
        private void InitBarLists()
        {
            // New lists are created on each call; BarList is then replaced by the pool that
            // CreateBarList receives from the panel.
            BarList = new List<ItemBarBase>();
            selectedBagList = new List<InventoryListResponsePacket.Bag>();
            selectedWarehouseList = new List<InventoryListResponsePacket.Bag>();
            selectedBarList = new List<ItemBarBase>();

            CreateBarList();

            // Left-bar clicks are ignored while busy, and for avatars already deposited, equipped
            // (Emark) or locked (KeySprite). These are the same conditions UpdateBarList uses to
            // darken a bar and to set those sprites.
            scroll_bar_Panel_Left.BarClickFunc = (bar) =>
            {
                if (isTask)
                {
                    return;
                }
                ItemBarBase _bar = bar.GetComponent<ItemBarBase>();
                if (_bar == null)
                {
                    return;
                }
                InventoryListResponsePacket.Bag bag = _bar.ItemInfo;
                if (bag.itemElement.isDeposit != 0 || _bar.Emark.enabled || _bar.KeySprite.enabled)
                {
                    return;
                }

                isTask = true;
                // ClickBar runs on the manager rather than on this component, because it
                // deactivates this GameObject while the detail menu is open and Unity stops
                // coroutines owned by an inactive object. ClickBar clears isTask on each of its
                // exit paths.
                AvatarWarehouseManager.Instance.StartCoroutine(ClickBar(_bar));
            };

            // Right-bar clicks finish synchronously, so isTask only has to shut out other input
            // for the duration of the call.
            scroll_bar_Panel_Right.BarClickFunc = (bar) =>
            {
                if (isTask)
                {
                    return;
                }
                ItemBarBase _bar = bar.GetComponent<ItemBarBase>();
                if (_bar == null)
                {
                    return;
                }

                isTask = true;
                ClickSelectedBar(_bar);
                isTask = false;
            };


        }

        /// <summary>
        /// リストバー生成
        /// </summary>
        private void CreateBarList()
        {
            scroll_bar_Panel_Left.CreateAndSetBar<ItemBarBase>((bar, idx) =>
            {
                // Adding UIDragPanelContents tied to the panel lets a drag that starts on a bar
                // scroll the panel.
                UIDragPanelContents contents = bar.gameObject.AddComponent<UIDragPanelContents>();
                contents.draggablePanel = scroll_bar_Panel_Left.draggablePanel;
            }, (list) =>
            {
                // UpdateBarList and GetFocusObjList use whatever list the panel hands back here as
                // the bar pool.
                BarList = list;
            },
                MAX_BAR, BarPrefabPath
            );
        }
        /// <summary>
        /// 選択されたアバターを生成
        /// </summary>
        /// <returns></returns>
        private ItemBarBase CreateSelectedBar()
        {
            // Right-pane bars are created one at a time under the panel's bar root, unlike the
            // fixed left pool.
            ItemBarBase bar = CommonApiBase.CreateUi(scroll_bar_Panel_Right.BarRoot.gameObject, null, "AvatarWareHouse/AvatarListBar", true)
                    .GetComponent<ItemBarBase>();
            return bar;
        }

        /// <summary>
        /// リストで選択されたときの処理
        /// </summary>
        /// <param name="bar"></param>
        /// <returns></returns>
        private System.Collections.IEnumerator ClickBar(ItemBarBase bar)
        {
            // With the detail option on, the avatar is first shown in AvatarWarehouseDetailMenu
            // and is picked only if the player confirms there; isOK is set by that menu's
            // callback.
            if (isDetailOpen)
            {
                //詳細を表示して移動するか確認する
                bool isOK = false;
                AvatarWarehouseDetailMenu ui = AvatarWarehouseDetailMenu.Create();
                ui.SetItemInfo(bar.ItemInfo, (res) =>
                       {
                           isOK = res;
                       });
                // This screen stays hidden while the detail menu is up. The wait below ends once
                // the menu is destroyed, because Unity reports a destroyed object as equal to
                // null.
                this.gameObject.SetActive(false);

                //詳細が閉じられるまで待つ
                while (ui != null)
                {
                    yield return null;
                }
                this.gameObject.SetActive(true);

                // Declining releases isTask and ends without touching the picks.
                if (!isOK)
                {
                    isTask = false;
                    yield break;
                }
            }

            // The pick goes into the list for the type currently shown, so the manager later
            // receives bag picks and warehouse picks as separate arrays.
            List<InventoryListResponsePacket.Bag> selected = (listType == AvatarWarehouseManager.AvatarListType.Bag) ? selectedBagList : selectedWarehouseList;


            // Clicking the same avatar again adds no duplicate, but the screen is still refreshed
            // below.
            if (!selected.Contains(bar.ItemInfo))
            {
                //選択リストに表示するアバター
                selected.Add(bar.ItemInfo);
                ItemBarBase selectedBar = CreateSelectedBar();
                selectedBar.SetItem(bar.ItemInfo);
                // The equip marker is hidden on the copy shown in the right pane.
                selectedBar.Emark.enabled = false;
                GameObject selectBarAsGameObject = selectedBar.gameObject;
                //バーに関連づけて配置
                UIDragPanelContents contents = selectBarAsGameObject.AddComponent<UIDragPanelContents>();
                contents.draggablePanel = scroll_bar_Panel_Right.draggablePanel;
                scroll_bar_Panel_Right.AddBar(selectBarAsGameObject);
                var pos = selectBarAsGameObject.transform.localPosition;
                pos.z = 0;
                selectBarAsGameObject.transform.localPosition = pos;

                // Picking removes the avatar from the left pane, so the page count is recomputed.
                // For example, with 21 unpicked avatars over three pages, picking the only bar on
                // page 3 leaves 20; if the pager then reports two pages, NowPage is pulled back to
                // 2 instead of showing an empty page.
                barPage_control.CalcMaxPage(UnselectedBarNum(), MAX_BAR);
                //ページ数が減った場合は最後のページにする
                if (barPage_control.MaxPage < barPage_control.NowPage)
                {
                    barPage_control.NowPage = barPage_control.MaxPage;
                }
            }

            // Both panes, the count and the OK button are redrawn whether or not anything was
            // added.
            UpdateBar();
            UpdateSelectedAvatarNumText();
            CheckDispDrawerButton();
            isTask = false;
            //フォーカスの置かれているオブジェクトを含めたリストを更新
            UpdateFocusObj();
        }

        /// <summary>
        /// 選択されたバーが選択されたときの処理
        /// </summary>
        /// <param name="selectedBar"></param>
        private void ClickSelectedBar(ItemBarBase selectedBar)
        {
            // Removal is tried on both lists, so the bar need not say which list holds the item;
            // List.Remove on the other list simply returns false.
            selectedBagList.Remove(selectedBar.ItemInfo);
            selectedWarehouseList.Remove(selectedBar.ItemInfo);
            selectedBarList.Remove(selectedBar);
            scroll_bar_Panel_Right.DestroyBar(selectedBar.gameObject);
            // Unpicking puts the avatar back into the left pane, so the page count is recomputed;
            // the current page is kept.
            barPage_control.CalcMaxPage(UnselectedBarNum(), MAX_BAR);
            UpdateBar();
            UpdateSelectedAvatarNumText();
            CheckDispDrawerButton();
            //フォーカスの置かれているオブジェクトを含めたリストを更新
            UpdateFocusObj();
        }

        /// <summary>
        /// 選択したバーリストをリセットする
        /// </summary>
        private void ResetSelectedBarList()
        {
            // Runs after a completed move. It drops every pick, destroys all right-pane bars and
            // leaves the OK button hidden.
            selectedBagList.Clear();
            selectedWarehouseList.Clear();
            selectedBarList.Clear();
            scroll_bar_Panel_Right.AllBarDestroy();
            CheckDispDrawerButton();
        }

        private void UpdateBar()
        {
            // Redraws the current left page and resets the right pane's scroll.
            UpdateBarList();
            UpdateSelectedBarList();
        }

        /// <summary>
        /// アバターリストバー更新
        /// </summary>
        private void UpdateBarList()
        {
            //表示を開始する位置
            int startIdx = barPage_control.NowPageAsIdx * MAX_BAR;
            //選択済みで飛ばした数
            int skipNum = 0;
            //画面でのバーのidx
            int idx = 0;
            //アイテムリストのidx
            int barCount = 0;

            //アイテムが無い場合
            if (itemList.Length <= 0)
            {
                // When the list is empty, the first bar shows the no-item state and the rest are
                // hidden; this indexes bar 0, so the pool needs at least one bar. A non-empty list
                // whose avatars are all picked skips this branch, and the loop hides every bar
                // instead.
                BarList[0].gameObject.SetActive(true);
                BarList[0].NoItemMode();
                for (int i = 1 ; i < BarList.Count ; i++)
                {
                    BarList[i].gameObject.SetActive(false);
                }
                return;
            }

            //バーに登録
            while (idx < BarList.Count)
            {
                // Walks itemList once with barCount and fills bars in order. Picked avatars are
                // skipped and counted in skipNum, so barCount - skipNum is an avatar's position
                // among unpicked ones, and positions before startIdx belong to earlier pages. Bars
                // left over once itemList runs out are hidden.
                if (barCount >= itemList.Length)
                {
                    //表示するアバターが無いバーは隠す
                    BarList[idx].gameObject.SetActive(false);
                    idx++;
                    continue;
                }

                //選択済みのアバターは表示しない
                if (selectedBagList.Exists(bag => bag.itemUniqueNo == itemList[barCount].itemUniqueNo))
                {
                    // Picks are matched by itemUniqueNo against both pick lists.
                    barCount++;
                    skipNum++;
                    continue;
                }
                if (selectedWarehouseList.Exists(bag => bag.itemUniqueNo == itemList[barCount].itemUniqueNo))
                {
                    barCount++;
                    skipNum++;
                    continue;
                }

                //前のページのアバターは飛ばす
                if (startIdx > barCount - skipNum)
                {
                    // Example: page index 1 gives startIdx 10. With item 3 picked, item 11 has
                    // position 11 - 1 = 10, is not skipped and fills the first bar. If item 12 is
                    // also picked, item 13 (position 13 - 2 = 11) fills the second bar.
                    barCount++;
                    continue;
                }

                // Bars hidden on a shorter earlier page are activated again here.
                ItemBarBase tmpBar = BarList[idx];
                tmpBar.gameObject.SetActive(true);
                tmpBar.SetItem(itemList[barCount]);

                //表示が空欄にならないように
                tmpBar.IsNoneBar = false;
                // Lock and equip state set both the marker sprites and the dark look; the left
                // click handler reads the same sprites to refuse these avatars.
                bool isLock = itemList[barCount].locked;
                //barCountはitemListのidx
                bool isEquip = AvatarWarehouseManager.Instance.CheckEquip(itemList[barCount].itemUniqueNo);
                tmpBar.Emark.enabled = isEquip;
                tmpBar.KeySprite.enabled = isLock;
                tmpBar.NormalMode();

                // Deposited, equipped or locked avatars are darkened and all others are set back
                // to normal. The else branch matters because the same pooled bars are reused from
                // page to page.
                if ((itemList[barCount].itemElement.isDeposit != 0) || isEquip || isLock)
                {
                    tmpBar.ChangeDark();
                }
                else
                {
                    tmpBar.ChangeNormal();
                }

                barCount++;
                idx++;
            }

            // Each redraw returns the left scroll to its starting position.
            scroll_bar_Panel_Left.ScrollReset();
        }

        /// <summary>
        /// 選択したバーリスト更新
        /// </summary>
        private void UpdateSelectedBarList()
        {
            //リストの最上段に表示する
            scroll_bar_Panel_Right.ScrollReset();

            // With more than four picks, the right pane is moved to scroll value 1 after the
            // reset; with four or fewer it stays at the top.
            if ((selectedBagList.Count + selectedWarehouseList.Count) > 4)
            {
                scroll_bar_Panel_Right.ScrollBar.scrollValue = 1;
            }
        }

        /// <summary>
        /// Counts itemList entries that are in neither pick list; this is the item total given to
        /// CalcMaxPage. Membership uses List.Contains, so it depends on the Bag type's equality.
        /// For example, 25 items with 2 picked give 23.
        /// </summary>
        private int UnselectedBarNum()
        {
            //選択されていないバーアバター数
            int unSelectedNum = 0;
            int i = 0;
            while (true)
            {
                if (i >= itemList.Length)
                {
                    break;
                }
                if ((selectedBagList.Contains(itemList[i])) || (selectedWarehouseList.Contains(itemList[i])))
                {
                    i++;
                    continue;
                }
                unSelectedNum++;
                i++;
            }



            return unSelectedNum;
        }

        /// <summary>
        /// UIがクリックされた時
        /// </summary>
        /// <param name="component"></param>
        public override void OnChildClick(GameObject component)
        {
            // isTask blocks further clicks until the chosen action has finished, including any
            // coroutine it started.
            if (isTask)
            {
                return;
            }
            isTask = true;
            // ClickTask runs on this component, so it stops once a handler hides this GameObject.
            // The work that must still finish, including clearing isTask, therefore lives in
            // coroutines and callbacks run on AvatarWarehouseManager.
            this.StartCoroutine(ClickTask(component));
        }

        /// <summary>
        /// クリックされたUIごとの処理
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private System.Collections.IEnumerator ClickTask(GameObject component)
        {
            // Dispatch is by GameObject name, so renaming a button in the prefab disconnects its
            // handler.
            string name = component.name;
            if (name == "CloseButton")
            {
                ClickCloseButton();
            }
            else if (name == "OkButton")
            {
                yield return AvatarWarehouseManager.Instance.StartCoroutine(ClickOKButton());
            }
            else if (name == "FilterButton")
            {
                yield return AvatarWarehouseManager.Instance.StartCoroutine(ClickFilterButton());
            }
            else if (name == "ListChangeButton")
            {
                ClickListChangeButton();
            }
            else if (name == "CheckBoxButton")
            {
                ClickCheckBox();
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        private void ClickCloseButton()
        {
            // Destroying the GameObject ends the screen; isTask is not cleared because the
            // component goes away with it.
            Destroy(this.gameObject);
        }

        /// <summary>
        /// 移動ボタン
        /// </summary>
        private System.Collections.IEnumerator ClickOKButton()
        {
            // The screen is hidden while the move runs. The pick arrays are copied with ToArray
            // when this call is made, before the callback clears the lists.
            this.gameObject.SetActive(false);
            yield return AvatarWarehouseManager.Instance.StartCoroutine(AvatarWarehouseManager.Instance.DepositAvatarWarehouse(() =>
                {
                    // Picks are reset before the page count is recomputed, so every avatar in the
                    // new fetch counts as unpicked. The fetch reuses the current list type and
                    // filter, and the capacity label is refreshed here.
                    this.gameObject.SetActive(true);
                    //リストバー表示を削除
                    ResetSelectedBarList();
                    //itemListが更新されているのでバーを更新する
                    itemList = null;
                    itemList = AvatarWarehouseManager.Instance.GetAvatarList(listType, filterData);
                    barPage_control.CalcMaxPage(UnselectedBarNum(), MAX_BAR);
                    UpdateSelectedAvatarNumText();
                    UpdateAvatarWarehouseFramaStatus();
                    UpdateBar();
                    this.isTask = false;
                },
                    selectedBagList.ToArray(), selectedWarehouseList.ToArray()));
        }

        /// <summary>
        /// フィルター
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator ClickFilterButton()
        {
            // The filter menu gets the current filterData and reports back the chosen filter and
            // whether it was applied.
            this.gameObject.SetActive(false);
            yield return AvatarWarehouseManager.Instance.StartCoroutine(AvatarWarehouseManager.Instance.FilterMenuTask((filterData, res) =>
            {
                if (res)
                {
                    this.gameObject.SetActive(true);
                }
                else
                {
                    // Cancelling shows the screen again and keeps the old filter and list.
                    this.gameObject.SetActive(true);
                    isTask = false;
                    return;
                }

                // The lambda parameter shadows the field, hence this.filterData. Only the left
                // pane is redrawn, so picks made under the old filter stay in the right pane.
                this.filterData = filterData;
                itemList = AvatarWarehouseManager.Instance.GetAvatarList(this.listType, filterData);
                barPage_control.NowPage = 1;
                barPage_control.CalcMaxPage(UnselectedBarNum(), MAX_BAR);
                UpdateBarList();
                isTask = false;
                UpdateListChangeText();
                UpdateFilterButtonText();
            }, this.filterData));
        }

        private void ClickListChangeButton()
        {
            // Switches between bag and warehouse, keeping the current filter and both pick lists;
            // the page returns to 1.
            this.listType = (listType == AvatarWarehouseManager.AvatarListType.Bag) ? AvatarWarehouseManager.AvatarListType.Warehouse : AvatarWarehouseManager.AvatarListType.Bag;
            itemList = AvatarWarehouseManager.Instance.GetAvatarList(listType, filterData);
            barPage_control.NowPage = 1;
            barPage_control.CalcMaxPage(UnselectedBarNum(), MAX_BAR);
            UpdateBarList();
            isTask = false;
            UpdateListChangeText();
        }

        private void ClickCheckBox()
        {
            // Toggles whether a left click first opens the detail confirmation in ClickBar.
            isDetailOpen = !isDetailOpen;
            checkBoxMark.enabled = !isDetailOpen;
            isTask = false;
        }



        /// <summary>
        /// UI OnBackKey時の動作
        /// </summary>
        public override void OnBackKey()
        {
            // The back key acts like the close button, behind the same busy guard.
            if (isTask)
            {
                return;
            }
            isTask = true;
            ClickCloseButton();
            isTask = false;
        }

        #region フォーカス関連
        private void SetFocus()
        {
            // Focus is built from the current bars and buttons; UpdateFocusObj replaces the parts
            // after the right pane changes.
            focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        }

        private void UpdateFocusObj()
        {
            focus.SetParts(GetFocusObjList(), true);
        }
        /// <summary>
        /// Focus order: left bars (hidden ones included), OK, list switch, filter, check box, pager
        /// arrows, right-pane bars, then close.
        /// </summary>
        private List<GameObject> GetFocusObjList()
        {

            List<GameObject> list = new List<GameObject>();
            for (int i = 0 ; i < BarList.Count ; i++)
            {
                list.Add(BarList[i].gameObject);
            }
            list.Add(okButton);
            list.Add(listChangeButton);
            list.Add(filterBbutton);
            list.Add(checkBoxButton);
            list.Add(barPage_control.LeftArrowObject);
            list.Add(barPage_control.RightArrowObject);
            List<GameObject> right = scroll_bar_Panel_Right.BarList;
            for (int i = 0 ; i < right.Count ; i++)
            {
                list.Add(right[i].gameObject);
            }
            list.Add(closeButton);

            return list;
        }

        #endregion
    }
}
