/*
 * Shows a paged, filterable list of the avatar items held in the avatar warehouse and lets the
 * player draw the selected item out to the bag or to another warehouse. Start builds a fixed pool
 * of ten bars, fetches the filtered list from AvatarWarehouseManager and fills the bars for the
 * current page. UpdateBar and ClickBar keep the single selected bar, the detail text and the
 * optional avatar preview in step. Button presses arrive through OnChildClick, which sets the
 * shared isTask flag so that only one action runs at a time; each handler clears the flag when it
 * finishes. The filter and draw-out actions hide the panel, hand control to coroutines run on the
 * manager, and refresh the list, the page count and the capacity texts in their callbacks.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace AvatarWareHouse
{
    /// <summary>
    /// Button clicks reach this panel through the OnChildClick override, and the back key through
    /// OnBackKey.
    /// </summary>
    public class AvatarWarehouseDrawerMenu : UiPanelControl
    {
        // UI初期値/////////
        #region Label

        [SerializeField] private UILabel leftTitleLabel;  // 左倉庫のタイトルラベル
        [SerializeField] private UILabel rightTitleLable; // 右倉庫のタイトルラベル

        [SerializeField] private UILabel filterButtonLabel; // フィルターボタンラベル

        [SerializeField] private UILabel filterTextLabel; // 左下フィルターボタンの横の、フィルターのステータス表示

        [SerializeField] private UILabel detailButtonLabel; // 詳細ボタンラベル

        [SerializeField] private UILabel previewButtonLabel; // プレビューボタンラベル

        [SerializeField] private UILabel dstChangeButtonLabel;
        [SerializeField] private UILabel dstChangeTextLable; // そうび倉庫変更ボタンラベル(アバター倉庫、そうび倉庫変更)
        [SerializeField] private UILabel drawerButtonLabel;  // 引き出しボタンラベル
        [SerializeField] private UILabel closeButtonLabel;   // 戻るボタンラベル

        [SerializeField] private UILabel weightTextLable; // バッグのウェイトテキストラベル
        [SerializeField] private UILabel weightNumLabel;  // バッグのウェイト数値ラベル

        [SerializeField] private UILabel bagFrameTextLabel; // バッグの容量テキスト(1/1,000の、テキスト)
        [SerializeField] private UILabel bagFrameNumLabel;  // バッグの容量数値

        [SerializeField] private UILabel warehouseFrameTextLabel; // アバター倉庫の容量テキスト(1/1,000の、テキスト)
        [SerializeField] private UILabel warehouseFrameNum;       // アバター倉庫の容量数値

        #endregion
        #region ButtonObj

        [SerializeField] private GameObject filterButton; // フィルターボタンオブジェクト

        [SerializeField] private GameObject detailButton; // 詳細ボタンオブジェクト

        [SerializeField] private GameObject previewButton; // プレビューボタンオブジェクト

        [SerializeField] private GameObject dstDrawerChangeButton; // そうび倉庫変更ボタンオブジェクト

        [SerializeField] private GameObject closeButton; // 戻るボタンオブジェクト

        [SerializeField] private GameObject okButton; // 下の引き出しボタンオブジェクト

        #endregion
        #region Capacity

        // ウェイトの情報と、容量の数値、文字を出すオブジェクト
        [SerializeField] private GameObject bagCapacityArea; // バッグの方の時の容量

        [SerializeField] private GameObject warehouseCapacityArea; // アバター倉庫の時の容量

        #endregion
        #region その他

        [SerializeField] private GameObject descArea; // 説明テキスト表示エリアのオブジェクト

        [SerializeField] private GameObject previewArea; // プレビューエリア

        #endregion
        #region スクリプト控え

        [SerializeField] private ItemDescPanel descPanel; // ID表示してるアイテムの説明を表示する場所

        [SerializeField] private DispItemBarBase dispItemBar; // ID表示してるアイテムを表示する

        [SerializeField] private ScrollBarPanel_lambda scroll_bar_Panel; // バーのスクロールパネル

        [SerializeField] private BarPageControl barPage_control;

        #endregion
        
        /// <summary>
        /// Destination of a draw-out. It starts as Bag and is toggled between Bag and Warehouse by
        /// the destination button, and it also decides which capacity area is visible.
        /// </summary>
        private AvatarWarehouseManager.AvatarListType dstListType;           // 現在の倉庫区分が入る

        /// <summary>
        /// Source for every page: the avatar warehouse contents after filterData is applied. It is
        /// reloaded after each filter change and after each draw-out.
        /// </summary>
        private InventoryListResponsePacket.Bag[] itemList;

        /// <summary>
        /// Pool of MAX_BAR bars that is reused for every page; only the bars' contents and
        /// visibility change.
        /// </summary>
        private List<ItemBarBase> BarList; // バーのリスト


        /// <summary>
        /// At most one bar is selected at a time. Null means none is selected, which also makes
        /// ClickBar treat any bar as a new selection.
        /// </summary>
        private ItemBarBase selectedBar;      // 選択しているバー

        private UIFocusableComponent focusComponent;

        private AvatarWarehouseManager.FilterData filterData; // ファイルターで絞り込んだデータ

        /// <summary>
        /// Guards against overlapping actions. It is set before a click is handled and cleared by
        /// the handler or callback that finishes the action, so clicks and the back key are ignored
        /// in between.
        /// </summary>
        private bool isTask;                                  // タスクが行われているかどうか

        /// <summary>
        /// True while the preview area replaces the description area. ClickBar restarts the preview
        /// for a new selection only while this is set.
        /// </summary>
        private bool isDispPreview;

        /// <summary>
        /// Bars per page, and also the number of bars created, so page index p starts at item p *
        /// 10.
        /// </summary>
        private static readonly int MAX_BAR = 10;

        private static readonly string BarPrefabPath = "AvatarWarehouse/Bar/AvatarBar";

        /// <summary>
        /// Instantiates the panel prefab under the UI root; the prefab path matches the class name.
        /// </summary>
        public static GameObject Create()
        {
            // ファイル名合わせてる
            GameObject mc = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "AvatarWarehouse/AvatarWarehouseDrawerMenu");
            return mc;
        }

        // Use this for initialization
        private void Start()
        {
            // The order of these steps matters: filterData must exist before the list is fetched,
            // the bars must exist before UpdateBar indexes them, and the page count must be
            // computed before UpdateBar reads the current page. The panel opens with Bag as the
            // destination, so the bag capacity area is the one shown.
            descArea.SetActive(true); // 下のテキストは無条件で表示する
            previewArea.SetActive(false); // プレビューは消しておく

            filterData       = new AvatarWarehouseManager.FilterData(); // フィルターデータ格納
            InitBarList();    // バー生成

            dstListType = AvatarWarehouseManager.AvatarListType.Bag;

            // 倉庫情報
            itemList = AvatarWarehouseManager.Instance.GetAvatarList(AvatarWarehouseManager.AvatarListType.AvatarWarehouse, filterData);

            barPage_control.CalcMaxPage(itemList.Length, MAX_BAR); // ページ数計算
            UpdateBar();
            dstListType = AvatarWarehouseManager.AvatarListType.Bag;

            warehouseCapacityArea.SetActive(false);
            bagCapacityArea.SetActive(true);
            SetText();        // テキスト設定

            // The page arrows call back here. The page number passed in is ignored because
            // UpdateBar reads the current page from barPage_control.
            barPage_control.UpdateFunc = (int bar) => { UpdateBar(); };
            
            // Attaching this component with panelControll set to this panel makes clicks on the
            // destination button reach OnChildClick.
            dstDrawerChangeButton.AddComponent<UiComponentControl>().panelControll = this;

            InitPreview();

            // Runs last because the focus list includes every pooled bar.
            SetFocus();
        }

        /// <summary>
        /// Fills all the fixed labels from the string table, then the changing ones: the capacity
        /// numbers, the destination button text and the filter state.
        /// </summary>
        private void SetText()
        {
            // ラベル表示処理

            // 左タイトル
            leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_MENU_HEADER_LEFT);

            // フィルター
            filterTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_MENU_FILTER);


            // それぞれのラベルをセットする
            detailButtonLabel.text  = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_MENU_DETALI);
            previewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_MENU_PREVIEW);

            weightTextLable.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_MENU_WEIGHT);

            bagFrameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_MENU_POSITION_FRAME);

            UpdateBagCapacityText(); // それぞれの現在のバッグ容量と数値を更新する

            warehouseFrameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_MENU_POSITION_FRAME);

            dstChangeTextLable.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_MENU_DESTINATION_AVATAR);

            // ボタンラベル
            drawerButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_MENU_DRAWER);
            closeButtonLabel.text  = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_MENU_CLOSE);

            UpdateWarehouseCapacityText(); // アバター倉庫情報取る

            UpdateDstDrawerButtonText(); // 移動先の倉庫名更新

            // フィルターボタンラベル
            UpdateFilterButton();
        }

        private void UpdateDstDrawerButtonText()
        {
            dstChangeButtonLabel.text =
                dstListType == AvatarWarehouseManager.AvatarListType.Bag
                    ? StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_MENU_WAREHOUSE)
                    : StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_MENU_AVATAR_DRAWER);
        }

        private void UpdateWarehouseCapacityText()
        {
            // Shown as "used / max"; for example, 12 used out of 100 frames gives "12 / 100".
            warehouseFrameNum.text = AvatarWarehouseManager.Instance.WarehouseUseFrame + " / " + AvatarWarehouseManager.Instance.WarehouseMaxFrame;
        }

        /// <summary>
        /// Both bag numbers use the same "current / limit" form. The weight limit comes from the
        /// player status, not from the manager.
        /// </summary>
        private void UpdateBagCapacityText()
        {
            // ウェイト文字取得
            weightNumLabel.text = AvatarWarehouseManager.Instance.BagWeight + " / " + PlayerController.inst.playerStatus.maxWeight;

            bagFrameNumLabel.text = AvatarWarehouseManager.Instance.BagUseFrame + " / " + AvatarWarehouseManager.Instance.BagMaxFrame;
        }

        // フィルターボタンラベル更新
        private void UpdateFilterButton()
        {
            // The label shows only whether a filter is active, not what it filters on.
            filterButtonLabel.text = filterData.IsFiler // フィルター絞り込みしているかどうか
                ? StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_MENU_FILTER_ON)
                : StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_MENU_FILTER_OFF);
        }

        // バーリストセット
        private void InitBarList()
        {
            // Starts empty; the completion callback in CreateBarList replaces it with the created
            // bars.
            BarList = new List<ItemBarBase>();

            // バーの生成
            CreateBarList();

            // Scroll Barの関数にバーをタップした時の処理を代入
            scroll_bar_Panel.BarClickFunc = (GameObject bar) =>
            {
                // タスク中だったら押された処理を受け付けない
                if (isTask)
                    return;

                // Bars that have no ItemBarBase component, or that show the "no items"
                // placeholder, cannot be selected.
                ItemBarBase item_bar = bar.GetComponent<ItemBarBase>();

                if (item_bar == null) // アイテムがなかったら
                    return;

                if (item_bar.IsNoneBar) // アイテム無し表示のバーだったら
                    return;

                // ClickBar runs synchronously, so isTask only needs to be held while it runs.
                isTask = true;
                ClickBar(item_bar);
                isTask = false;
            };
        }

        // バーリスト生成
        private void CreateBarList()
        {
            // リストの生成と生成した物を渡すメソッドを送る
            scroll_bar_Panel.CreateAndSetBar<ItemBarBase>(
                (ItemBarBase bar, int idx) => // バーの生成する際に呼ばれる
                {
                    // Lets a drag that starts on a bar scroll the shared draggable panel.
                    var content = bar.gameObject.AddComponent<UIDragPanelContents>();
                    content.draggablePanel = scroll_bar_Panel.draggablePanel;
                }, (List<ItemBarBase> list)      => // バーリスト生成後に呼ばれる
                {
                    // Receives the created bars: MAX_BAR of them, built from BarPrefabPath.
                    BarList = list;
                }, MAX_BAR, BarPrefabPath             // ここから下は渡したい引数
            );
        }

        // バー情報を更新
        private void UpdateBar()
        {
            // Clearing the selection first makes the final ClickBar call select the first bar,
            // even if that bar was already selected.
            if (selectedBar != null) // 選択しているバーがあったら
                selectedBar.ChangeNormalColor();
            selectedBar = null;

            // With an empty list, only the first bar stays visible, as a placeholder. The detail
            // view and the preview are reset, so nothing is selected afterwards.
            if (itemList.Length <= 0)
            {
                // アイテムが無い時は先頭のバーだけ表示する
                BarList[0].gameObject.SetActive(true);
                BarList[0].NoItemMode();
                for (int i = 1; i < BarList.Count; i++)
                    BarList[i].gameObject.SetActive(false);

                // 選択を全て解除
                dispItemBar.ItemNone();
                descPanel.DescText = string.Empty;
                descArea.SetActive(true); // テキスト表示するオブジェクトをとりあえず表示する

                previewArea.SetActive(false); // プレビューは消しておく

                m_AvatarPreview.PreviewEnd();
                m_AvatarPreview.gameObject.SetActive(false);
                isDispPreview = false;
                return;
            }

            // bar_no walks the item list from the start of the current page while bar_list walks
            // the pool. For 23 items on page index 2, bars 0 to 2 show items 20 to 22 and bars 3
            // to 9 are hidden.
            for (int bar_no = barPage_control.NowPageAsIdx * MAX_BAR, bar_list = 0; bar_list < BarList.Count; bar_list++, bar_no++)
            {
                if (bar_no >= itemList.Length)
                {
                    BarList[bar_list].gameObject.SetActive(false);
                    continue;
                }

                BarList[bar_list].NormalMode();
                BarList[bar_list].ChangeNormalColor();
                BarList[bar_list].gameObject.SetActive(true);
                BarList[bar_list].SetItem(itemList[bar_no]);
            }

            scroll_bar_Panel.ScrollReset(); // スクロールの位置をリセット
            // Every refresh ends with the first bar of the page selected, which updates the detail
            // text, the right title and the preview.
            ClickBar(BarList[0]);            // バーを1つ目を選択状態にする
        }

        // バーのボタンをクリックした際の処理
        private void ClickBar(ItemBarBase bar)
        {
            // 既にbarが選択されていた場合
            if (selectedBar == bar)
                return;

            // Shows the item's details and description, highlights the new bar before returning
            // the old bar to normal, and then records the new bar as selected.
            dispItemBar.SetItemInfo(bar.ItemInfo);

            descPanel.DescText = bar.ItemInfo.itemElement.jpDescription;

            bar.ChangeSelectColor(); // バーを選択状態に変更

            // 違うバーを押したら前のバーの色を戻す
            if (selectedBar != null) // 違うバー押した場合、古いバーを解除する
            {
                selectedBar.NormalMode();
                selectedBar.ChangeNormalColor();
            }

            // While previewing, the old preview is always ended. A new preview starts only for
            // items marked isPrev, so any other item leaves the preview empty.
            if (isDispPreview)
            {
                m_AvatarPreview.PreviewEnd(); // 古いバーのプレビューを終了
                if (bar.ItemInfo.itemElement.isPrev)
                    m_AvatarPreview.PreviewStart(bar.ItemInfo.itemElement);
            }

            selectedBar = bar;       // ここでバーの違いを更新する
            // The right title shows the selected item's name.
            rightTitleLable.text  = selectedBar.ItemInfo.itemElement.jpName;
        }

        public override void OnChildClick(GameObject component)
        {
            // Ignored while another action is running, or while the panel is hidden during a
            // filter or a draw-out.
            if (isTask)
                return;

            if (!gameObject.activeSelf)
                return;

            // Set here, before the coroutine starts, so a second click in the same frame is
            // already rejected.
            isTask = true;

            StartCoroutine(ClickTask(component));
        }

        /// <summary>
        /// Dispatches on the clicked object's name, so these strings must match the object names in
        /// the prefab. A name that matches none of them just clears isTask.
        /// </summary>
        private IEnumerator ClickTask(GameObject component)
        {
            string name = component.name;

            isTask = true;

            if (name == "FilterButton") // フィルターボタンを押した時
                yield return StartCoroutine(ClickFilterButton());
            else if (name == "DetailButton")
                ClickDetailButton();
            else if (name == "PreviewButton")
                yield return StartCoroutine(ClickPreviewButton());
            else if (name == "DrawerChangeButton")
                ClickDstDrawerChangeButton();
            else if (name == "CloseButton")
                ClickCloseButton();
            else if (name == "DrawerButton")
                yield return StartCoroutine(ClickDrawerButton());
            // Not reached when a handler deactivates this object, because Unity stops the
            // coroutines of a deactivated GameObject; the callbacks of those handlers clear isTask
            // themselves.
            isTask = false;
        }

        // フィルターボタン
        private IEnumerator ClickFilterButton()
        {
            // 先にフィルターメニューに遷移するのでパネルを隠す
            gameObject.SetActive(false);
            // The preview object is hidden together with the panel.
            m_AvatarPreviewObject.SetActive(false);

            // Runs on the manager, whose coroutines keep running while this panel is inactive. The
            // callback receives the chosen filter and whether it was confirmed.
            yield return AvatarWarehouseManager.Instance.StartCoroutine(AvatarWarehouseManager.Instance.FilterMenuTask((filterData, res) =>
            {
                // ここでオブジェクトを表示する
                gameObject.SetActive(true);

                if (isDispPreview)
                    m_AvatarPreviewObject.SetActive(true);

                isTask = false;

                // On cancel, the previous filter and list stay as they were.
                if (!res)
                    return;

                // 倉庫情報取る
                this.filterData        = filterData;
                itemList               = null;
                itemList               = AvatarWarehouseManager.Instance.GetAvatarList(AvatarWarehouseManager.AvatarListType.AvatarWarehouse, filterData);
                // A new filter always returns to the first page before the page count is
                // recomputed.
                barPage_control.NowPage = 1;
                barPage_control.CalcMaxPage(itemList.Length, MAX_BAR); // 選択する画像を合わせる

                if (isDispPreview)
                    m_AvatarPreviewObject.SetActive(true);

                if (selectedBar != null)
                {
                    selectedBar.ChangeNormalColor();
                    selectedBar = null;
                }

                // UpdateBar redraws page 1 and selects its first bar.
                UpdateBar();
                
                UpdateFilterButton();
            }, filterData)); // IEnumerator注意
        }

        /// <summary>
        /// Switches the lower area back to the description text and stops showing the preview
        /// object.
        /// </summary>
        private void ClickDetailButton()
        {
            descArea.SetActive(true);
            previewArea.SetActive(false); // プレビューエリア消す
            
            m_AvatarPreview.gameObject.SetActive(false);
            isDispPreview = false;
            isTask        = false;
        }

        /// <summary>
        /// Does nothing when a preview is already shown or when nothing is selected; otherwise it
        /// swaps the description area for the preview area.
        /// </summary>
        private IEnumerator ClickPreviewButton()
        {
            // 既にプレビュー表示中なら何もしない
            if (isDispPreview)
            {
                isTask = false;
                yield break;
            }

            if (selectedBar == null)
            {
                isTask = false;
                yield break;
            }

            descArea.SetActive(false); // テキスト部分

            // プレビューエリアを表示する
            previewArea.SetActive(true);

            m_AvatarPreview.gameObject.SetActive(true);

            // Items not marked isPrev show an empty preview area but still set isDispPreview.
            ItemElement itemElement = selectedBar.ItemInfo.itemElement;

            // アバターを着せて表示する
            if (itemElement != null && itemElement.isPrev)
            {
                m_AvatarPreview.PreviewEnd();
                m_AvatarPreview.PreviewStart(itemElement);
            }

            isDispPreview = true;

            isTask = false;
        }

        /// <summary>
        /// Flips the destination between Bag and Warehouse and shows the capacity area for the new
        /// destination. The list is not reloaded, because it always comes from the avatar
        /// warehouse.
        /// </summary>
        private void ClickDstDrawerChangeButton()
        {
            if (dstListType == AvatarWarehouseManager.AvatarListType.Bag)
            {
                dstListType = AvatarWarehouseManager.AvatarListType.Warehouse;
                
                warehouseCapacityArea.SetActive(true);
                bagCapacityArea.SetActive(false);
            }
            else
            {
                dstListType = AvatarWarehouseManager.AvatarListType.Bag;
                
                warehouseCapacityArea.SetActive(false);
                bagCapacityArea.SetActive(true);
            }

            UpdateDstDrawerButtonText();
            isTask = false; // タスク解除
        }

        private void ClickCloseButton()
        {
            // Destroy takes effect at the end of the frame; OnDestroy then tears down the preview.
            Destroy(gameObject);
            isTask = false;
        }

        // 引き出しボタン
        private IEnumerator ClickDrawerButton()
        {
            // A selection is needed; without one, the method returns without sending a request.
            if (selectedBar == null)
            {
                isTask = false;
                yield break;
            }

            // Only the selected entry is sent, as a one-element array. The destination argument
            // sent with it is InventoryType.AVATAR when dstListType is Bag and AVATAR_WAREHOUSE
            // otherwise.
            InventoryListResponsePacket.Bag[] items = new InventoryListResponsePacket.Bag[] { selectedBar.ItemInfo };

            // 処理中はパネルを隠す
            gameObject.SetActive(false);

            if (isDispPreview)
                m_AvatarPreviewObject.SetActive(false);

            // 引き出しボタンが押されたときの処理
            yield return AvatarWarehouseManager.Instance.StartCoroutine(AvatarWarehouseManager.Instance.DrawerAvatarWarehouse(() =>
            {
                // ここでオブジェクトを表示する
                gameObject.SetActive(true);

                itemList = null;
                itemList = AvatarWarehouseManager.Instance.GetAvatarList(AvatarWarehouseManager.AvatarListType.AvatarWarehouse, filterData);
                
                // Reset before UpdateBar so that its first-bar selection is treated as new.
                selectedBar.ChangeNormalColor();
                selectedBar = null;

                barPage_control.CalcMaxPage(itemList.Length, MAX_BAR); // 選択する画像を合わせる

                // ページ数が減った場合は最後のページに合わせる
                bool isPageMoved = false;
                // If the removal drops the page count below the current page, the view moves to
                // the last page. For example, with 21 items on 3 pages and page 3 in view, drawing
                // out its only item leaves 20 items and 2 pages, so page 2 is shown.
                if (barPage_control.MaxPage < barPage_control.NowPage)
                {
                    barPage_control.NowPage = barPage_control.MaxPage;
                    isPageMoved = true;
                }

                if (isDispPreview)
                    m_AvatarPreviewObject.SetActive(true);

                UpdateBar();
                UpdateBagCapacityText();    // 要求返る前だから現在の情報を取ってしまう
                UpdateWarehouseCapacityText();

                // After a page move, the last bar is selected instead of the first, and the scroll
                // bar is moved to the bottom so that bar is in view.
                if (isPageMoved)
                {
                    ClickBar(BarList[BarList.Count - 1]); // 一番最後のバーを選択する

                    scroll_bar_Panel.ScrollBar.scrollValue = 1.0f; // スクロールバーの位置も最下段にしておく
                }

                isTask = false;
            }, items, dstListType == AvatarWarehouseManager.AvatarListType.Bag ? InventoryType.AVATAR : InventoryType.AVATAR_WAREHOUSE)); // IEnumerator注意
        }

        /// <summary>
        /// The back key acts like the close button unless an action is running.
        /// </summary>
        public override void OnBackKey()
        {
            // もしタスクが実行中だったら何もしない
            if (isTask == true)
                return;

            isTask = true;
            
            ClickCloseButton();
            isTask = false;
        }

        private void InitPreview()
        {
            // Places the preview camera at the sum of the local positions of the panel, the
            // preview area and the backdrop, and sizes it by the backdrop's scale.
            CommonUtil.SetPreviewCameraSetting(m_PrevCamera,
                transform.localPosition + previewArea.transform.localPosition + previewBack.transform.localPosition,
                previewBack.transform.localScale);
        }

        void OnDestroy()
        {
            // Destroys the preview object explicitly and ends its preview; this is skipped when
            // the object reference is already gone.
            if (m_AvatarPreviewObject != null) {
                
                Destroy(m_AvatarPreviewObject);
                m_AvatarPreview.PreviewEnd();
                m_AvatarPreview = null;
            }
        }
        
        private void SetFocus()
        {
            // Registers focus for this panel in the order given by GetFocusObjList.
            focusComponent = UIFocusableComponent.CreateAndSetFocus(
                GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        }

        // フォーカスを用意するオブジェクト群
        private List<GameObject> GetFocusObjList()
        {
            // Focus order: filter button, every pooled bar, the page arrows, detail, preview,
            // destination, draw-out, then close.
            List<GameObject> focusObj_list = new List<GameObject>();

            focusObj_list.Add(filterButton);

            for (int i = 0; i < BarList.Count; i += 1)
                focusObj_list.Add(BarList[i].gameObject);
            
            focusObj_list.Add(barPage_control.LeftArrowObject);
            focusObj_list.Add(barPage_control.RightArrowObject);
            
            focusObj_list.Add(detailButton);
            
            focusObj_list.Add(previewButton);
            
            focusObj_list.Add(dstDrawerChangeButton);
            focusObj_list.Add(okButton);

            focusObj_list.Add(closeButton);
            return focusObj_list;
        }
        
        /// <summary>
        /// Preview object that is shown and hidden together with the panel and destroyed in
        /// OnDestroy.
        /// </summary>
        [SerializeField] GameObject m_AvatarPreviewObject;
        [SerializeField] AvatarPreview m_AvatarPreview;
        /// <summary>
        /// Camera that renders the avatar preview; InitPreview positions it.
        /// </summary>
        [SerializeField] Camera m_PrevCamera;
        /// <summary>
        /// Backdrop whose position and scale set the preview camera's area.
        /// </summary>
        [SerializeField] GameObject previewBack;

        // プレビューパネルの位置（カメラ座標変換用）
        readonly Rect viewPort = new Rect(0.531f, 0.17f, 0.34f, 0.59f);
    }
}
