/*
 * Builds the housing-mode menu panel. The panel is instantiated from a UI prefab, and its title
 * and five furniture buttons are labelled from the string table. The owner injects actions for
 * those buttons and for the shared menu's buttons. Clicking a furniture button runs its injected
 * action and then destroys the panel, so each panel serves one choice. Child clicks reach
 * OnChildClick, which executes the clicked object's command component, and the back key is treated
 * as a close-button click. At Start a focus component is built over all eleven buttons.
 */
using System;
using UnityEngine;

namespace MyRoom
{
    /// <summary>
    /// 家具模式のメニューパネル.
    /// </summary>
    public class HousingMenuWindow : UiPanelControl
    {
        /// <summary>
        /// 共通メニューパネル.
        /// </summary>
        [SerializeField]
        private MenuUI m_menu_ui;

        /// <summary>
        /// タイトルテキスト.
        /// </summary>
        [SerializeField]
        private UILabel m_right_title_label;

        /// <summary>
        /// 一覧表示ボタン.
        /// </summary>
        [SerializeField]
        private UITextButton m_furniture_list_button;

        /// <summary>
        /// 購入ボタン.
        /// </summary>
        [SerializeField]
        private UITextButton m_furniture_buy_button;

        /// <summary>
        /// 作成ボタン.
        /// </summary>
        [SerializeField]
        private UITextButton m_furniture_create_button;

        /// <summary>
        /// 売却ボタン.
        /// </summary>
        [SerializeField]
        private UITextButton m_furniture_sale_button;

        /// <summary>
        /// レイアウト変更ボタン.
        /// </summary>
        [SerializeField]
        private UITextButton m_change_layout_button;

        /// <summary>
        /// フォーカスコンポーネント.
        /// </summary>
        private UIFocusableComponent m_focus;

        /// <summary>
        /// 生成する.
        /// </summary>
        /// <returns>コントローラ.</returns>
        static public HousingMenuWindow Create()
        {
            // Instantiates the "HousingMenuWindow" UI under the UI root and returns its
            // controller; if the prefab lacks this component, GetComponent yields null and the
            // caller gets null.
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "HousingMenuWindow").GetComponent<HousingMenuWindow>();
        }

        /// <summary>
        /// 生成直後.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            //ボタンにコンポーネントを追加する.
            m_furniture_list_button.gameObject.AddComponent<ActionCommandComponent>();
            // The Set...ButtonCommand methods fetch these ActionCommandComponents with
            // GetComponent, so they must be called after Awake has run, or the lookup finds no
            // component.
            m_furniture_buy_button.gameObject.AddComponent<ActionCommandComponent>();
            m_furniture_create_button.gameObject.AddComponent<ActionCommandComponent>();
            m_furniture_sale_button.gameObject.AddComponent<ActionCommandComponent>();
            m_change_layout_button.gameObject.AddComponent<ActionCommandComponent>();

            // タイトル/ボタンテキスト設定.
            m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.HOUSE_TITLE);
            m_furniture_list_button.label_text = StringTable.GetStringTable(StringTable.TableData.HOUSE_LIST);
            m_furniture_buy_button.label_text = StringTable.GetStringTable(StringTable.TableData.HOUSE_BUY);
            m_furniture_create_button.label_text = StringTable.GetStringTable(StringTable.TableData.HOUSE_CREATE);
            m_furniture_sale_button.label_text = StringTable.GetStringTable(StringTable.TableData.HOUSE_SALE);
            m_change_layout_button.label_text = StringTable.GetStringTable(StringTable.TableData.HOUSE_CHANGE_LAYOUT);

            // Binds each furniture button to this panel, whose OnChildClick executes the command
            // component of the clicked object.
            m_furniture_list_button.SetPanelControl(this);
            m_furniture_buy_button.SetPanelControl(this);
            m_furniture_create_button.SetPanelControl(this);
            m_furniture_sale_button.SetPanelControl(this);
            m_change_layout_button.SetPanelControl(this);
        }

        /// <summary>
        /// パーミッションダイアログを表示するコマンドを設定する.
        /// </summary>
        /// <param name="dst">呼び出したい処理.</param>
        public void SetPermissionButtonCommand(Action dst)
        {
            // Passed straight to the shared menu; this panel keeps no copy of the action.
            m_menu_ui.SetPermissionButtonCommand(dst);
        }

        /// <summary>
        /// 部屋切り替えコマンドを設定する.
        /// </summary>
        /// <param name="dst">呼び出したい処理.</param>
        public void SetRoomChangeButtonCommand(Action dst)
        {
            m_menu_ui.SetRoomChangeButtonCommand(dst);
        }

        /// <summary>
        /// モデルルームを開くコマンドを設定する.
        /// </summary>
        /// <param name="dst">呼び出したい処理.</param>
        public void SetModelRoomButtonCommand(Action dst)
        {
            m_menu_ui.SetModelRoomButtonCommand(dst);
        }

        /// <summary>
        /// 閉じるボタンを押した時のコマンドを設定する.
        /// </summary>
        /// <param name="dst">呼び出したい処理.</param>
        public void SetCloseButtonCommand(Action dst)
        {
            // The back key also goes through this close button (see OnBackKey), so this action
            // covers both inputs.
            m_menu_ui.SetCloseButtonCommand(dst);
        }

        /// <summary>
        /// リスト一覧表示パネルの表示.
        /// </summary>
        /// <param name="dst">リスト表示パネルを生成する処理.</param>
        public void SetFurnitureListButtonCommand(Action dst)
        {
            //ボタンのクリック処理を上書き.
            m_furniture_list_button.gameObject.GetComponent<ActionCommandComponent>().action = () =>
            {
                // The caller's action runs first so it can open the next panel; Unity's Destroy is
                // deferred to the end of the frame, so the panel still exists while the action
                // runs. Assigning action replaces any earlier one, so only the last action set is
                // kept.
                dst();

                // 自身を破棄.
                Destroy(gameObject);
            };
        }

        /// <summary>
        /// 購入パネルの表示.
        /// </summary>
        /// <param name="dst">購入パネルを生成する処理.</param>
        public void SetFurnitureBuyButtonCommand(Action dst)
        {
            //ボタンのクリック処理を上書き.
            m_furniture_buy_button.gameObject.GetComponent<ActionCommandComponent>().action = () =>
            {
                // Same pattern as the list button: run the action, then destroy this panel.
                dst();

                // 自身を破棄.
                Destroy(gameObject);
            };
        }

        /// <summary>
        /// 創作パネルの表示.
        /// </summary>
        /// <param name="dst">創作パネルを生成する処理.</param>
        public void SetFurnitureCreateButtomCommand(Action dst)
        {
            //ボタンのクリック処理を上書き.
            m_furniture_create_button.gameObject.GetComponent<ActionCommandComponent>().action = () =>
            {
                // Same pattern as the list button: run the action, then destroy this panel.
                dst();

                // 自身を破棄.
                Destroy(gameObject);
            };
        }

        /// <summary>
        /// 売却一覧表示パネルの表示.
        /// </summary>
        /// <param name="dst">売却一覧表示パネルを生成する処理.</param>
        public void SetFurnitureSaleButtonCommand(Action dst)
        {
            //ボタンのクリック処理を上書き.
            m_furniture_sale_button.gameObject.GetComponent<ActionCommandComponent>().action = () =>
            {
                // Same pattern as the list button: run the action, then destroy this panel.
                dst();

                // 自身を破棄.
                Destroy(gameObject);
            };
        }

        /// <summary>
        /// 区画変更パネルの表示.
        /// </summary>
        /// <param name="dst">区画変更パネルを生成する.</param>
        public void SetChangeLayoutButtonCommand(Action dst)
        {
            //ボタンのクリック処理を上書き.
            m_change_layout_button.gameObject.GetComponent<ActionCommandComponent>().action = () =>
            {
                // Same pattern as the list button: run the action, then destroy this panel.
                dst();

                // 自身を破棄.
                Destroy(gameObject);
            };
        }

        /// <summary>
        /// 開始時.
        /// </summary>
        private void Start()
        {
            // Runs after Awake has added components and set labels, so focus is built over fully
            // set-up buttons.
            UpdateFocus();
        }

        /// <summary>
        /// フォーカス処理更新.
        /// </summary>
        private void UpdateFocus()
        {
            // The focus lives on its own GameObject; destroying the old one first keeps repeated
            // calls from leaving two focus objects.
            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        }

        /// <summary>
        /// ボタンのフォーカスオブジェクトを取得する.
        /// </summary>
        /// <returns>フォーカス対象オブジェクト配列.</returns>
        protected virtual GameObject[] GetFocusObjects()
        {
            // Lists the six shared menu buttons first, then the five furniture buttons; subclasses
            // can override this to change the focusable set.
            return new GameObject[]
                {
                    m_menu_ui.housing_button.gameObject,
                    m_menu_ui.permission_button.gameObject,
                    m_menu_ui.room_change_button.gameObject,
                    m_menu_ui.model_room_button.gameObject,
                    m_menu_ui.shop_button.gameObject,
                    m_menu_ui.close_button.gameObject,
                    m_furniture_list_button.gameObject,
                    m_furniture_buy_button.gameObject,
                    m_furniture_create_button.gameObject,
                    m_furniture_sale_button.gameObject,
                    m_change_layout_button.gameObject
                };
        }

        /// <summary>
        /// 子ボタンが押された時.
        /// </summary>
        /// <param name="component">押されたボタンオブジェクト.</param>
        public override void OnChildClick(GameObject component)
        {
            // Objects without a ButtonCommandComponent are ignored, so a click on one does
            // nothing.
            ButtonCommandComponent button = component.GetComponent<ButtonCommandComponent>();
            if (button != null)
            {
                button.Execute();
            }
        }

        /// <summary>
        /// バックキー処理.
        /// </summary>
        public override void OnBackKey()
        {
            // Simulates a click on the shared close button, so the back key executes that button's
            // command component.
            OnChildClick(m_menu_ui.close_button.gameObject);
        }
    }
}
