/*
 * Shows a scrollable list of pickup-event banners with a close button, and opens a detail window
 * when a banner is clicked. Create hides the main UI and builds the panel, and SetEventInfo then
 * starts a coroutine that clones one banner per event into the scroll panel. After the banners are
 * added, the coroutine wires banner clicks and builds wrap-around vertical focus over the close
 * button and the banners. Closing, or pressing back, shows the main UI again and destroys the
 * panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ピックアップイベント一覧画面
/// </summary>
public class PickupEventListWindow : UiPanelControl
{
    /// <summary>
    /// UIのZ座標
    /// </summary>
    private const float UI_POS_Z = -30.0f;

    /// <summary>
    /// 一括で並べ替え処理を行う対象のバナー数
    /// </summary>
    private const int REPOSITION_BANNER_NUM = 1;

    /// <summary>
    /// 画面UI名
    /// </summary>
    private static readonly string UI_PATH = "PickupEvent/PickupEventListUi";

    /// <summary>
    /// テキスト：タイトル
    /// </summary>
    [SerializeField]
    private UILabel titleLabel;

    /// <summary>
    /// スクロールバー
    /// </summary>
    [SerializeField]
    private ScrollBarPanel_lambda scrollBarPanel;

    /// <summary>
    /// イベントバナー
    /// </summary>
    [SerializeField]
    private GameObject bannerProtoObj;

    /// <summary>
    /// テキスト：「とじる」ボタン
    /// </summary>
    [SerializeField]
    private UILabel closeButtonLabel;

    /// <summary>
    /// 「とじる」ボタンオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject closeButtonObj;

    /// <summary>
    /// フォーカス制御コンポーネント
    /// </summary>
    private UIFocusableComponent focusCom;

    /// <summary>
    /// 生成
    /// </summary>
    public static PickupEventListWindow Create()
    {
        // メイン画面UI非表示
        UIManager.MainUIVisible = false;

        // The main UI is hidden before the panel exists, so the caller gets back a window whose
        // close path (CloseWindow) is what makes the main UI visible again.
        var component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, UI_PATH).GetComponent<PickupEventListWindow>();
        component.transform.SetLocalPosZ(UI_POS_Z);

        return component;
    }

    /// <summary>
    /// イベント情報設定
    /// </summary>
    public void SetEventInfo(List<PickupEventElement> eventList)
    {
        // A null or empty list starts nothing, so no banners, click handler or focus are set up
        // and only the close button and back key do anything.
        if (eventList != null && 0 < eventList.Count)
        {
            StartCoroutine(EventUpdateTask(eventList));
        }
    }

    /// <summary>
    /// イベント更新作業
    /// </summary>
    private IEnumerator EventUpdateTask(List<PickupEventElement> eventList)
    {
        // The loop body always ends in yield break, so it runs exactly once.
        while (true)
        {
            SetTexts();

            // 最初に表示するバナーを先に生成
            var banner = GenerateEventBanner();

            // The prototype is hidden only after the first clone is made; later clones come from
            // the inactive prototype and are switched on in GenerateEventBanner.
            bannerProtoObj.gameObject.SetActive(false);

            // The first event is placed on its own and a frame is waited before ScrollReset, so
            // the scroll panel is reset with one laid-out banner in it.
            banner.SetInfo(eventList[0]);
            scrollBarPanel.AddBar(banner.gameObject);
            banner.gameObject.transform.localPosition = Vector3.zero;

            var contents = banner.gameObject.AddComponent<UIDragPanelContents>();

            // ドラッグ
            contents.draggablePanel = scrollBarPanel.draggablePanel;

            banner.transform.localScale = Vector3.one;
            scrollBarPanel.draggablePanel.ResetPosition();

            // Waits one frame so the new banner's position and scale are applied before the scroll
            // bar is reset.
            yield return null;

            // スクロールバーをリセット
            scrollBarPanel.ScrollReset();

            // 要素追加
            for (int i = 1; i < eventList.Count; i++)
            {
                var element = eventList[i];

                banner = GenerateEventBanner();
                banner.SetInfo(element);
                scrollBarPanel.AddBar(banner.gameObject);

                // 最初の一つだけローカル座標設定
                if (i < REPOSITION_BANNER_NUM)
                {
                    banner.gameObject.transform.localPosition = Vector3.zero;
                    contents = banner.gameObject.AddComponent<UIDragPanelContents>();

                    // ドラッグ
                    contents.draggablePanel = scrollBarPanel.draggablePanel;

                    banner.transform.localScale = Vector3.one;
                    scrollBarPanel.draggablePanel.ResetPosition();

                    yield return null;
                }
            }

            // Set only after all banners are added, so clicks are routed to ClickBanner once the
            // list is complete.
            scrollBarPanel.BarClickFunc = (a) =>
            {
                ClickBanner(a);
            };

            // ピン指し
            SetFocus();

            yield break;
        }
    }

    /// <summary>
    /// テキスト設定
    /// </summary>
    private void SetTexts()
    {
        titleLabel.text = StringTable.GetStringTable(StringTable.TableData.PICKUP_EVENTLIST_TITTLE);
        closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_BUTTONLABEL_CLOSE);
    }

    /// <summary>
    /// イベントバナー生成
    /// </summary>
    private PickupEventListBanner GenerateEventBanner()
    {
        // Each banner is a clone of the serialized prototype; the clone must carry a
        // PickupEventListBanner component.
        var obj = Instantiate(bannerProtoObj);

        obj.SetActive(true);

        return obj.GetComponent<PickupEventListBanner>();
    }

    /// <summary>
    /// クリック時処理
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        var componentName = component.name;

        // 閉じるボタン
        if (componentName == "CloseButton")
        {
            ClickCloseButton();
        }
    }

    /// <summary>
    /// イベントバナー押下
    /// </summary>
    private void ClickBanner(GameObject banner)
    {
        var eventBanner = banner.GetComponent<PickupEventListBanner>();

        // Uses Unity's object-to-bool check, so clicked bars without a PickupEventListBanner
        // component are ignored.
        if (!eventBanner)
        {
            return;
        }

        OpenDetailWindow(eventBanner.element);
    }

    /// <summary>
    /// とじるボタン押下
    /// </summary>
    private void ClickCloseButton()
    {
        // Same path as the back key, so both restore the main UI before destroying the panel.
        CloseWindow();
    }

    /// <summary>
    /// イベント詳細画面を開く
    /// </summary>
    private void OpenDetailWindow(PickupEventElement element)
    {
        // 自分自身は非表示
        gameObject.SetActive(false);

        // The list stays hidden while the detail window is open. Cancel shows the list again; a
        // jump (to the NPC or the shop) destroys the list and leaves the main UI hidden.
        var window = PickupEventWindow.Create((result) =>
        {
            if (result == PickupEventWindow.ResultActionType.Cancel)
            {
                // 自分自身を再表示
                gameObject.SetActive(true);
                return;
            }

            // 自分を削除
            // メインUIは再表示しない
            Destroy(gameObject);
        }, element);
    }

    /// <summary>
    /// ウィンドウを閉じる
    /// </summary>
    private void CloseWindow()
    {
        // メイン画面UI表示
        UIManager.MainUIVisible = true;

        // 自分を削除
        Destroy(gameObject);
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public override void OnBackKey()
    {
        // とじるボタン処理
        CloseWindow();
    }

    /// <summary>
    /// フォーカス設定
    /// </summary>
    private void SetFocus()
    {
        var itemObjList = GetFocusObjList();

        // The focus list's order sets the navigation order: close button first, then banners top
        // to bottom.
        focusCom = UIFocusableComponent.CreateAndSetFocus(itemObjList.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
        focusCom.gameObject.SetActive(true);

        int index = 0;

        for (; index < itemObjList.Count; index++)
        {
            var itemObj = itemObjList[index];

            // Count is added before the offset so the modulo never sees a negative number. With
            // three items (close, b1, b2), index 0 gets up = (0+3-1)%3 = 2 (b2) and down =
            // (0+3+1)%3 = 1 (b1), so movement wraps at both ends.
            var upObj = itemObjList[(index + itemObjList.Count - 1) % itemObjList.Count];
            var donwObj = itemObjList[(index + itemObjList.Count + 1) % itemObjList.Count];

            // The down and up neighbours are passed again as the last two arguments.
            focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(itemObj, upObj, donwObj, donwObj, upObj));
        }

        // Focus is requested only after every link is added, so navigation is complete when focus
        // arrives.
        UIFocusManager.RequestFocus(focusCom);
    }

    /// <summary>
    /// フォーカス対象オブジェクト一覧取得
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        var itemObjList = new List<GameObject>();

        // The close button is included only when it is assigned in the inspector; banners follow
        // in the scroll panel's BarList order.
        if (closeButtonObj != null)
        {
            itemObjList.Add(closeButtonObj);
        }

        itemObjList.AddRange(scrollBarPanel.BarList);

        return itemObjList;
    }
}
