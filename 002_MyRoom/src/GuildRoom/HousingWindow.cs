/*
 * Drives the housing menu panel. It labels its buttons from the string table, wires five of them
 * to open other windows through a window factory, and shows stone and wood stock against their
 * maximums. Awake attaches the window-change components, and SetWindowFactory must come after it
 * because it fetches those components rather than adding them. Start sets the texts, makes the
 * close button destroy the parent object, registers this panel on each button and builds the focus
 * list. The help book button opens help content only once SetHelpBookElement has cached an entry,
 * and the window hides itself while that content is open.
 */
using UnityEngine;

namespace GuildRoom
{
    /// <summary>
    /// 住宅ウィンドウ
    /// </summary>
    public class HousingWindow : UiPanelControl
    {
		public static readonly string kResourcePath = "Window/housing_menu_window";

        [SerializeField]
        UILabel m_left_title_label;
        [SerializeField]
        UILabel m_facility_button_label;
        [SerializeField]
        UILabel m_housing_button_label;
        [SerializeField]
        UILabel m_close_button_label;
        [SerializeField]
        UILabel m_right_title_label;
        [SerializeField]
        UILabel m_stone_label;
        [SerializeField]
        UILabel m_wood_label;
        [SerializeField]
        UILabel m_warehouse_button_label;
        [SerializeField]
        UILabel m_create_button_label;
        [SerializeField]
        UILabel m_sale_button_label;
        [SerializeField]
        UILabel m_change_button_label;

        [SerializeField]
        GameObject m_helpBookButton;

        /// <summary>
        /// Help entry cached by SetHelpBookElement. It stays null until then, or when the lookup
        /// finds nothing, and while it is null OnClickHelpBook does nothing.
        /// </summary>
        HelpBookElement m_helpBookElement;

        /// <summary>
        /// Focus component from the last UpdateFocusObjects call. Each call destroys it and
        /// replaces it, so at most one exists for this panel.
        /// </summary>
        UIFocusableComponent m_focus;

        /// <summary>　石の数　</summary>
        int m_stone_amount;
        /// <summary>　石の最大保有数　</summary>
        int m_stone_max;
        /// <summary>　材木の数　</summary>
        int m_wood_amount;
        /// <summary>　材木の最大保有数　</summary>
        int m_wood_max;

        public HousingWindow() : base()
        {
        }

        protected override void Awake()
        {
            base.Awake();

            // イベント設定
            // 施設ボタン
            m_facility_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, (int)IWindowFactory.WindowType.FACILITY);

            // As with the facility button, each of these buttons gets its component on the label's
            // parent object, with its own window type. The housing and close buttons get none
            // here.
            m_warehouse_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, (int)IWindowFactory.WindowType.FURNITURE_STOCK);

            m_create_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, (int)IWindowFactory.WindowType.FURNITURE_CREATE);

            m_sale_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, (int)IWindowFactory.WindowType.FURNITURE_SALE);

            m_change_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, (int)IWindowFactory.WindowType.LAYOUT_MAP_CONFIRMATION);
        }

        /// <summary>
        /// Must be called after Awake, because GetComponent finds the components Awake added.
        /// Before that it returns null and the assignment throws. Only the five window-changing
        /// buttons receive the factory.
        /// </summary>
        public void SetWindowFactory(IWindowFactory factory)
        {
            // イベント設定
            m_facility_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;

            m_warehouse_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;

            m_create_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;

            m_sale_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;

            m_change_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
        }

        public void SetHelpBookElement()
        {
            // Looks up the guild room's invite entry. A missing or disabled entry hides the help
            // book button and leaves m_helpBookElement unchanged.
            var inviteData = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.GuildRoom);

            if (inviteData == null)
            {
                m_helpBookButton.SetActive(false);
                return;
            }

            ContentInviteElement element = inviteData.Value;
            if (element.isEnable == false)
            {
                m_helpBookButton.SetActive(false);
                return;
            }

            // Once an element is cached, later calls keep it and skip the lookup. This method
            // never reactivates a hidden button.
            if (m_helpBookElement != null) return;

            m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(element.help_book_id);
        }

        /// <summary>
        /// The close button gets its CloseWindowComponent here, targeting transform.parent's
        /// object, so closing removes the whole parent hierarchy rather than only this panel.
        /// </summary>
        void Start()
        {
            // 閉じるボタン
            m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>().destroy_object = transform.parent.gameObject;

            //------------------------------------------
            // 左側タイトル
            m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.housingmenu_fixedsentence_bule);
            // 施設ボタン
            m_facility_button_label.text = StringTable.GetStringTable(StringTable.TableData.housingmenu_fixedsentence_faciility);
            // 住宅ボタン
            m_housing_button_label.text = StringTable.GetStringTable(StringTable.TableData.housingmenu_fixedsentence_housing);
            // 閉じるボタン
            m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.soldout_layout_back);

            // Registers this panel with the help book button and routes its action to
            // OnClickHelpBook. This button is not in the focus list built below.
            m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;
            m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;

            // 施設ボタン
            m_facility_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            // 住宅ボタン
            m_housing_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            // 閉じるボタン
            m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            //------------------------------------------

            // 資材ボタン
            m_warehouse_button_label.text = StringTable.GetStringTable(StringTable.TableData.housingmenu_material);

            // 家具制作ボタン
            m_create_button_label.text = StringTable.GetStringTable(StringTable.TableData.housingmenu_furnitureMake);

            // 商品屋ボタン
            m_sale_button_label.text = StringTable.GetStringTable(StringTable.TableData.housingmenu_retail);

            // 交換ボタン
            m_change_button_label.text = StringTable.GetStringTable(StringTable.TableData.housingmenu_exchange);

            // The material-related buttons get the same panel registration as the left-side
            // buttons above.
            m_warehouse_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_create_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_sale_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_change_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            // Runs last, after every button has its components, to build focus over the seven
            // buttons.
            UpdateFocusObjects();
        }

        /// <summary>　住宅のレベルを設定する　</summary>
        /// <param name="level">住宅のレベル</param>
        public void SetHousinglevel(int level)
        {
            // The string-table entry is a format string whose first placeholder takes the level.
            m_right_title_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.housingmenu_fixedsentence_red), level);
        }

        /// <summary>　石の最大保有数を設定する　</summary>
        /// <param name="stone_max">石の最大保有数</param>
        public void SetStoneMax(int stone_max)
        {
            // Stores the max and redraws with the last stored amount, so SetMaterialAmount and the
            // max setters can be called in any order. For example, SetMaterialAmount(30, 12)
            // followed by SetStoneMax(100) formats the stone text from 30 and 100. Values not yet
            // set format as 0.
            m_stone_max = stone_max;
            m_stone_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.housingmenu_stonetext), m_stone_amount, m_stone_max);
        }

        /// <summary>　材木の最大保有数を設定する　</summary>
        /// <param name="wood_max">材木の最大保有数</param>
        public void SetWoodMax(int wood_max)
        {
            // Mirrors SetStoneMax for wood and reuses the stored wood amount.
            m_wood_max = wood_max;
            m_wood_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.housingmenu_woodtext), m_wood_amount, m_wood_max);
        }

        public void SetMaterialAmount(int stone_amount, int wood_amount)
        {
            // Both labels are redrawn with the stored maximums, which stay 0 until their setters
            // run.
            m_stone_amount = stone_amount;
            m_wood_amount = wood_amount;
            m_stone_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.housingmenu_stonetext), m_stone_amount, m_stone_max);
            m_wood_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.housingmenu_woodtext), m_wood_amount, m_wood_max);
        }

        void UpdateFocusObjects()
        {
            // Seven button objects, each the parent of its label, are passed to CreateAndSetFocus
            // in this order.
            var aFocusObject = new GameObject[]{
                        m_housing_button_label.transform.parent.gameObject,
                          m_close_button_label.transform.parent.gameObject,
                       m_warehouse_button_label.transform.parent.gameObject,
                         m_create_button_label.transform.parent.gameObject,
                           m_sale_button_label.transform.parent.gameObject,
                         m_change_button_label.transform.parent.gameObject,
                       m_facility_button_label.transform.parent.gameObject,
                    };
            // DestroyImmediate removes the old focus object at once, so a repeat call does not
            // leave two focus components alive.
            if (m_focus != null) DestroyImmediate(m_focus.gameObject);
            m_focus = UIFocusableComponent.CreateAndSetFocus(aFocusObject, UIFocusableComponent.OperationMode.NORMAL, gameObject);
        }

        /// <summary>
        /// オブジェクト選択時の処理
        /// </summary>
        /// <param name="component">コンポーネント</param>
        public override void OnChildClick(GameObject component)
        {
            // Only a clicked object carrying a ButtonCommandComponent does anything; any other
            // click is ignored.
            var actionComponent = component.GetComponent<ButtonCommandComponent>();
            if (actionComponent != null)
            {
                actionComponent.Execute();
            }
        }

        /// <summary>
        /// The back key runs the close button's command directly, so it acts the same as pressing
        /// that button.
        /// </summary>
        public override void OnBackKey()
        {
            // ボタンの実行をしていいものか
            // 親ウィンドウではなく、閉じるボタンのある操作可能ウィンドウに
            // 対して実行する
            m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
        }

        private void OnClickHelpBook()
        {
            // A null entry means SetHelpBookElement was not called or found nothing, so the click
            // is ignored.
            if (m_helpBookElement == null) return;

            // The window stays hidden while help is shown. The callback reactivates it whatever
            // result it passes.
            gameObject.SetActive(false);

            HelpContentExec.Create(res =>
            {
                gameObject.SetActive(true);
            },
            m_helpBookElement);
        }
    }
}
