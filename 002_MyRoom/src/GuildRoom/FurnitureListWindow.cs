/*
 * Shows furniture in a scrolling bar list that a pull-down of placement categories filters, with a
 * status preview and a back button beside it. Awake attaches a window-change component to the back
 * button and gives the list a bar command built around the status preview. Callers then pass in
 * the factory and back target. Start builds one filter per placement, links the back button to
 * this panel and sets the list-change callback. Either SetFurnitures overload replaces the list
 * data, clicks the first bar and rebuilds keyboard focus, because the focusable bars have changed.
 */
namespace GuildRoom
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// 家具リストウィンドウ
    /// </summary>
    public class FurnitureListWindow : UiPanelControl
    {
        /// <summary>リソースパス</summary>
        public static readonly string kResourcePath = "Prefabs/Ui/GuildRoom/FurnitureListWindow";

        [SerializeField]
        private UILabel m_left_title_label;
        [SerializeField]
        private UILabel m_category_label;
        [SerializeField]
        private UILabel m_back_button_label;
        [SerializeField]
        private PullDownBarList m_scroll_panel;
        [SerializeField]
        private BarPageControl m_bar_page_control;
        [SerializeField]
        private PullDownListButton m_pull_down;
        [SerializeField]
        private StatusPreviewUI m_status_preview;

        /// <summary>
        /// Focus controller from the last UpdateFocusObjects call, kept so it can be destroyed
        /// before its replacement is made.
        /// </summary>
        private UIFocusableComponent m_focus;

        /// <summary>
        /// left_titlelabel文章設定
        /// </summary>
        public string left_title_label_text
        {
            set { m_left_title_label.text = value; }
        }

        /// <summary>
        /// back_buttonlabel文章設定
        /// </summary>
        public string back_button_label_text
        {
            set { m_back_button_label.text = value; }
        }

        /// <summary>
        /// ポールダウンのフォーカス配列
        /// </summary>
        protected GameObject[] pull_down_focus_objects { get { return m_pull_down.GetFocusObjList().ToArray(); } }

        /// <summary>
        /// バーリストのフォーカス配列
        /// </summary>
        protected GameObject[] scroll_panel_focus_objects { get { return m_scroll_panel.GetFocusObjects(); } }

        /// <summary>
        /// ページコントロールのフォーカス配列
        /// </summary>
        protected GameObject[] bar_page_control_focus_objects { get { return m_bar_page_control.GetFocusObjList().ToArray(); } }

        /// <summary>
        /// バックボタン
        /// </summary>
        protected GameObject back_button { get { return m_back_button_label.transform.parent.gameObject; } }

        /// <summary>
        /// status_preview
        /// </summary>
        protected GameObject[] status_preview_focus_objects { get { return m_status_preview.GetFocusObjects(); } }

        /// <summary>
        /// Protected accessors so derived windows can reach the serialized parts, for example when
        /// overriding GetFocusObjects.
        /// </summary>
        protected PullDownBarList scroll_panel { get { return m_scroll_panel; } }

        protected PullDownListButton pull_down { get { return m_pull_down; } }

        protected StatusPreviewUI status_preview { get { return m_status_preview; } }

        /// <summary>
        /// 開始処理
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // The back button is the parent object of its label. The ChangeWindowComponent added
            // here is what SetWindowFactory and SetBackWindow look up later, so those calls must
            // come after Awake or GetComponent finds nothing.
            m_back_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().window_object = this.gameObject;

            // Every bar in the list runs this command when chosen, and the command holds the
            // status preview.
            m_scroll_panel.bar_command = new SelectFurnitureSetStatusPreviewBarCommand(m_status_preview);
        }

        public void SetWindowFactory(IWindowFactory factory)
        {
            // Fills in the component added in Awake. The back target is set separately by
            // SetBackWindow.
            m_back_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
        }

        public void SetBackWindow(int window_type)
        {
            m_back_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().next_window_type = window_type;
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        protected virtual void Start()
        {
            // Only the back button is linked to this panel here. Clicks on it are handled by
            // OnChildClick through its ButtonCommandComponent.
            m_back_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            // The category label starts at the all-categories text.
            m_category_label.text = StringTable.GetStringTable(StringTable.TableData.FURNITURE_CATEGORY_ALL);

            FurnitureData.PlacementInfo[] placements = FurnitureData.placements;

            // Holds one filter per placement, in the same order as FurnitureData.placements. The
            // loop runs backward but still fills every index.
            ScrollBarPagePanel.FilterInfo[] filters = new ScrollBarPagePanel.FilterInfo[placements.Length];
            for (int i = placements.Length - 1; i >= 0; --i)
            {
                // A local declared inside the loop body, so each lambda captures its own placement
                // rather than the shared counter.
                var placement = placements[i];

                // Each filter is labelled with the placement's name and keeps bars whose category
                // matches. The category is narrowed to byte to suit FurnitureBar.CategoryFilter.
                filters[i] = new ScrollBarPagePanel.FilterInfo()
                {
                    labelText = placement.name,

                    condition = obj => { return FurnitureBar.CategoryFilter(obj, (byte)(placement.category)); }

                };
            }
            m_scroll_panel.PullDownInit(filters);

            // On each list change the first bar is selected, the scroll returns to the top and
            // focus is rebuilt, since the set of bar objects is different.
            m_scroll_panel.list_chagne_event = () =>
            {
                m_scroll_panel.FirstBarClick();

                m_scroll_panel.ScrollReset();

                UpdateFocusObjects();
            }
            ;

            // Runs only after list_chagne_event is assigned. Focus is rebuilt afterwards in any
            // case.
            m_scroll_panel.ExecuteCallBack();

            UpdateFocusObjects();
        }

        /// <summary>
        /// Wraps each furniture in meta data with is_arranged false, keeping array order. For three
        /// pieces, indices 2, 1 and 0 are filled in that order.
        /// </summary>
        public void SetFurnitures(Furniture[] furnitures)
        {
            var meta_datas = new FurnitureBar.BarMetaData[furnitures.Length];
            for (int i = meta_datas.Length - 1; i >= 0; i--)
            {
                var meta_data = new FurnitureBar.BarMetaData()
                {
                    furniture = furnitures[i],

                    is_arranged = false
                }
                ;

                meta_datas[i] = meta_data;
            }
            m_scroll_panel.meta_datas = meta_datas;

            // Clicking the first bar after swapping the data keeps the selection and the preview
            // on a bar that exists.
            m_scroll_panel.FirstBarClick();

            UpdateFocusObjects();
        }

        public void SetFurnitures(FurnitureBar.BarMetaData[] meta_datas)
        {
            // A null array becomes an empty one, so the list is cleared rather than given null.
            if (meta_datas == null)
            {
                meta_datas = new FurnitureBar.BarMetaData[0];
            }
            m_scroll_panel.meta_datas = meta_datas;
            m_scroll_panel.FirstBarClick();

            UpdateFocusObjects();
        }

        /// <summary>
        /// A clicked child runs its ButtonCommandComponent. An object without one is ignored.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            ButtonCommandComponent button_cmd_component = component.GetComponent<ButtonCommandComponent>();

            if (button_cmd_component == null)
            {
                return;
            }

            button_cmd_component.Execute();
        }

        public override void OnBackKey()
        {
            // The back key runs the command on the back button object, the same as clicking that
            // button.
            m_back_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
        }

        private void UpdateFocusObjects()
        {
            var focus_objects = GetFocusObjects();

            if (m_focus != null)
            {
                // Destroyed immediately rather than at frame end, so the old controller is gone
                // before the new one is created on the same window.
                DestroyImmediate(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects, UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        }

        /// <summary>
        /// Focus order is the pull-down, the list bars, the page controls, the back button and then
        /// the status preview. Derived windows may override this order.
        /// </summary>
        protected virtual GameObject[] GetFocusObjects()
        {
            var focus_objects = new List<GameObject>();

            focus_objects.AddRange(m_pull_down.GetFocusObjList().ToArray());

            focus_objects.AddRange(m_scroll_panel.GetFocusObjects());

            focus_objects.AddRange(m_bar_page_control.GetFocusObjList().ToArray());

            focus_objects.Add(m_back_button_label.transform.parent.gameObject);

            focus_objects.AddRange(m_status_preview.GetFocusObjects());

            return focus_objects.ToArray();
        }
	}
}
