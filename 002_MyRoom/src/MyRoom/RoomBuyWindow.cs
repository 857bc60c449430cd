/*
 * Runs the room purchase screen: it lists buyable rooms, shows the selected room's price and the
 * player's money, and buys a room through the room buy manager after a yes/no confirmation. After
 * Create, a builder fills the window through its setters. Selecting a bar updates the price label
 * and the buy button. Pressing buy opens a confirmation dialog, and answering yes starts the
 * server request, whose result appears in an OK dialog. After a successful purchase the room list
 * and the money are requested again. Asynchronous callbacks test a captured GameObject, so they do
 * nothing once the window has been destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom
{
    /// <summary>
    /// 部屋購入画面
    /// </summary>
    public class RoomBuyWindow : UiPanelControl
    {
        /// <summary>
        /// Shared side menu whose button commands come through the Set...ButtonCommand
        /// passthroughs; its buttons are also added to the focus list.
        /// </summary>
        [SerializeField] private MenuUI m_menu_ui;
        // 下の部屋一覧の見出しLabel
        [SerializeField] private UILabel m_right_title_label;
        // 価格名を表示するLabel
        [SerializeField] private UILabel m_price_name_label;
        // 価格を表示するLabel
        [SerializeField] private UILabel m_price_value_label;
        // 所持金名を表示するLabel
        [SerializeField] private UILabel m_possession_money_name_label;
        // 所持金を表示するLabel
        [SerializeField] private UILabel m_possession_money_value_label;
        // 購入ボタン
        [SerializeField] private UITextButton m_buy_button;
        // キャンセルボタン
        [SerializeField] private UITextButton m_cancel_button;
        // リストの管理
        [SerializeField] private BarListManager m_bar_list;

        // フォーカス機能
        private UIFocusableComponent m_focus;
        // マネージャー
        private IRoomBuyManager m_room_buy_manager;
        /// <summary>
        /// Kept so that a successful purchase can request the room list again from the same source.
        /// </summary>
        private IPurchaseRoomListAcquisition m_room_list_acquisition;
        /// <summary>
        /// Kept for the same reason: the money is requested again after a successful purchase.
        /// </summary>
        private IPossessionMoneyAcquisition m_possession_money_acquisition;

        /// <summary>
        /// Instantiates the prefab under the UI root. Awake runs on an active instance, so the
        /// command components exist before the builder's setters are called.
        /// </summary>
        public static RoomBuyWindow Create()
        {
            // ウィンドウ生成
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefab/UI/Module/MyRoom/RoomBuyWindow").GetComponent<RoomBuyWindow>();
        }

        protected override void Awake()
        {
            base.Awake();

            // バーのクリックイベント設定
            m_bar_list.SetBarClickAction(ClickPurchaseRoomBar);
            // リスト更新イベント設定
            m_bar_list.list_chagne_event = UpdateFocus;

            // ラベル文言設定
            // 部屋一覧の下の見出し
            m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.CHANGE_R_BUY_TITLE);
            // 価格
            m_price_name_label.text = StringTable.GetStringTable(StringTable.TableData.CHANGE_R_SELECTED_PRICE_NAME);
            // The value labels start empty and are filled later by a bar click and by the money
            // callback.
            m_price_value_label.text = string.Empty;
            // 所持金
            m_possession_money_name_label.text = StringTable.GetStringTable(StringTable.TableData.CHANGE_R_POSSESSION_MONEY);
            m_possession_money_value_label.text = string.Empty;
            // 購入ボタン
            m_buy_button.label_text = StringTable.GetStringTable(StringTable.TableData.CHANGE_R_BUY_BUTTON);
            // キャンセルボタン
            m_cancel_button.label_text = StringTable.GetStringTable(StringTable.TableData.BUTTON_CANCEL);

            // ボタンコマンド設定 ※共通部分は別途共通クラス作成まで別途コマンドにここで設定
            // 購入ボタン
            m_buy_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickBuyButton;
            // キャンセルボタンにて、自身を破棄
            m_cancel_button.gameObject.AddComponent<ActionCommandComponent>();
            // 戻るは親Windowに居る
            m_buy_button.SetPanelControl(this);
            m_cancel_button.SetPanelControl(this);
        }

        public void SetRoomBuyManager(IRoomBuyManager manager)
        {
            m_room_buy_manager = manager;
        }

        public void SetHousingButtonCommand(Action dst)
        {
            m_menu_ui.SetHousingButtonCommand(dst);
        }

        public void SetPermissionButtonCommand(Action dst)
        {
            m_menu_ui.SetPermissionButtonCommand(dst);
        }

        public void SetRoomChangeButtonCommand(Action dst)
        {
            m_menu_ui.SetRoomChangeButtonCommand(dst);
        }

        public void SetModelRoomButtonCommand(Action dst)
        {
            m_menu_ui.SetModelRoomButtonCommand(dst);
        }

        public void SetCloseButtonCommand(Action dst)
        {
            m_menu_ui.SetCloseButtonCommand(dst);
        }

        public void SetPurchaseRooms(IPurchaseRoomListAcquisition acquisition)
        {
            m_room_list_acquisition = acquisition;

            // Captured before the asynchronous request. Unity's == reports a destroyed object as
            // null, so the callback skips its work if the window was closed in the meantime.
            var game_object = this.gameObject;

            m_room_list_acquisition.UpdateStart(() =>
            {
                // Runs when the room list has arrived. It fills the bars, selects the first one
                // and rebuilds focus so that the new bars are included.
                if (null != game_object)
                {
                    // 部屋情報リスト作成
                    m_bar_list.meta_datas = m_room_list_acquisition.rooms;

                    // 左リストの一つ目のBarを選択状態にする
                    m_bar_list.FirstBarClick();
                    // フォーカス機能状態更新
                    UpdateFocus();
                }
            });
        }

        public void SetPossessionMoney(IPossessionMoneyAcquisition acquisition)
        {
            m_possession_money_acquisition = acquisition;

            var game_object = this.gameObject;

            m_possession_money_acquisition.UpdateStart(() =>
            {
                if (game_object == null) return;
                // Uses the same money format string as the price label.
                var text = string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_MONEY_FORMAT), m_possession_money_acquisition.possession_money);
                m_possession_money_value_label.text = text;
            });
        }

        /// <summary>
        /// Wraps the caller's action so the window destroys itself right after it. This relies on
        /// Awake having added an ActionCommandComponent to the cancel button; otherwise
        /// GetComponent returns null here.
        /// </summary>
        public void SetCancelButtonCommand(Action dst)
        {
            // 指定先command登録
            m_cancel_button.GetComponent<ActionCommandComponent>().action = () =>
            {
                // dst runs first, while this window still exists.
                dst();
                Destroy(this.gameObject);
            };
        }

        private void Start()
        {
            // Builds the initial focus. It is rebuilt again when the rooms arrive and whenever the
            // list changes.
            UpdateFocus();
        }

        private void UpdateFocus()
        {
            // Only one focus object exists at a time: the previous one is destroyed before its
            // replacement is created.
            if (null != m_focus)
            {
                Destroy(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        }

        protected virtual GameObject[] GetFocusObjects()
        {
            // Bars come first in the focus order, followed by the buy and cancel buttons and then
            // the menu buttons.
            var list = new List<GameObject>(m_bar_list.GetFocusObjects());

            list.AddRange(new GameObject[]
            {
            // 購入ボタン
            m_buy_button.gameObject,
            // キャンセルボタン
            m_cancel_button.gameObject,
            // 住宅内設定ボタン
            m_menu_ui.housing_button.gameObject,
            // 住宅内権限設定ボタン
            m_menu_ui.permission_button.gameObject,
            // 部屋変更ボタン
            m_menu_ui.room_change_button.gameObject,
            // 模様替えボタン
            m_menu_ui.model_room_button.gameObject,
            // 着せ替えボタン
            m_menu_ui.shop_button.gameObject,
            // 閉じるボタン
            m_menu_ui.close_button.gameObject,
            });

            return list.ToArray();
        }

        public override void OnChildClick(GameObject component)
        {
            // Clicks on children that have no ButtonCommandComponent are ignored. The back key
            // uses this same path with the cancel button.
            var comp = component.GetComponent<ButtonCommandComponent>();
            if (null != comp)
            {
                comp.Execute();
            }
        }

        /// <summary>
        /// Backキー入力時のコールバック
        /// </summary>
        public override void OnBackKey()
        {
            // キャンセルボタンを押す
            this.OnChildClick(m_cancel_button.gameObject);
        }

        /// <summary>
        /// Handles a bar selection. The bar's PurchaseRoomBar id becomes the manager's target room,
        /// the price comes from the room type table, and the buy button is disabled for rooms
        /// already purchased.
        /// </summary>
        private void ClickPurchaseRoomBar(BarBase bar)
        {
            var meta_data = (PurchaseRoomBar.BarMetaData)bar.MetaData;

            // 購入対象として部屋を指定
            m_room_buy_manager.room_id = meta_data.id;

            // 部屋情報の更新
            var room_data = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(meta_data.id);
            // If the id has no room type, the price label keeps the previous room's text while the
            // buy button state still updates.
            if (room_data != null)
            {
                // 価格設定
                m_price_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_MONEY_FORMAT), room_data.cost_money);
            }

            // 所持済みの場合、購入ボタン押下不可
            m_buy_button.is_enabled = !meta_data.is_purchased;
        }

        private void ClickBuyButton()
        {
            PurchaseRoomBar purchaseRoomBar = null;

            // Captured so the dialog callback can tell whether the window was destroyed while the
            // dialog was open.
            var game_object = this.gameObject;

            // 購入確認ダイアログ作成
            var window = YesNoWindowWithMultiMessage.Create((result) =>
            {
                if (null == game_object)
                {
                    return;
                }

                if (true == result)
                {
                    // サーバへ購入要求発行
                    ClickRoomBuyDialogYesButton();
                }
                else
                {
                    // On no, the window is enabled again; it was disabled at the end of
                    // ClickBuyButton.
                    this.enabled = true;
                }
            }
            , ""
            , GameObject.Find(GameConstants.UI_ROOT_PATH)
            , StringTable.GetStringTable(StringTable.TableData.CHANGE_R_BUY_BUTTON)
            , new string[] { StringTable.GetStringTable(StringTable.TableData.CHANGE_R_BUY_DIALOG_TITLE) }
            , StringTable.GetStringTable(StringTable.TableData.BUTTON_YES)
            , StringTable.GetStringTable(StringTable.TableData.BUTTON_NO));

            // If the dialog carries a PurchaseRoomBar, that bar gets meta data built from the
            // currently targeted room id.
            purchaseRoomBar = window.GetComponent<PurchaseRoomBar>();
            if (purchaseRoomBar)
            {
                purchaseRoomBar.MetaData = new PurchaseRoomBar.BarMetaData(m_room_buy_manager.room_id, false, false);
            }

            // The window stays disabled until the dialog is answered.
            this.enabled = false;
        }

        private void ClickRoomBuyDialogYesButton()
        {
            var game_object = this.gameObject;

            m_room_buy_manager.BuyStart(result =>
            {
                // Stays empty if the room type is not found, in which case the messages show no
                // room name.
                string title = string.Empty;
                // 部屋情報の更新
                var room_data = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(m_room_buy_manager.room_id);
                if (room_data != null)
                {//タイトルと一緒に表示するメッセージを変更する為にタイトルを取っておく
                    title = room_data.type_name;
                }

                //OKWindowへ渡す格納用変数作成
                string ok_dialog_title = StringTable.GetStringTable(StringTable.TableData.CHANGE_R_BUY_BUTTON);
                // Default message: the formatted result title plus a blank second line.
                // GAMEAPIRESULT_TOO_LOW_MONEY keeps this default, because none of the branches
                // below changes it.
                string[] ok_dialog_message = new string[2] { string.Format(StringTable.GetStringTable(StringTable.TableData.CHANGE_R_BUY_RESULT_TITLE), title), string.Empty };

                //結果に応じてメッセージ変更
                if (result == ServerApiResult.GAMEAPIRESULT_OK)
                {   //処理成功
                    // On success both lines are replaced: the first names the room and the second
                    // adds a fixed follow-up line.
                    ok_dialog_message[0] = string.Format(StringTable.GetStringTable(StringTable.TableData.CHANGE_R_BUY_COMPLETE), title);
                    ok_dialog_message[1] = StringTable.GetStringTable(StringTable.TableData.CHANGE_R_BUY_COMPLETE_2);
                }
                else if (result == ServerApiResult.GAMEAPIRESULT_MYROOM_TOO_MANY_CAPACITY)
                {   //一軒あたりの部屋上限到達
                    // Only the first line changes; the second stays blank.
                    ok_dialog_message[0] = StringTable.GetStringTable(StringTable.TableData.CHANGE_R_BUY_CANTBUY_REASON);
                }
                else if (result != ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY)
                {   //その他
                    // Reached by any result other than OK, the room capacity limit or too little
                    // money.
                    ok_dialog_message[0] = StringTable.GetStringTable(StringTable.TableData.CHANGE_R_BUY_ERROR);
                }

                //OKウィンドウ生成
                OKWindowWithMultiMessage.Create(() =>
                {
                    if (null == game_object)
                    {
                        return;
                    }

                    // The window is enabled again when the OK dialog closes, whatever the result.
                    this.enabled = true;

                    // On success both data sources are requested again. This refills the bars,
                    // selects the first one and updates the money label.
                    if (result == ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        // 購入成功は画面を再描画する
                        SetPurchaseRooms(m_room_list_acquisition);
                        SetPossessionMoney(m_possession_money_acquisition);
                    }
                }
                , ""
                , GameObject.Find(GameConstants.UI_ROOT_PATH)
                , ok_dialog_title
                , ok_dialog_message
                , StringTable.GetStringTable(StringTable.TableData.BUTTON_OK));
            });
        }
    }
}
