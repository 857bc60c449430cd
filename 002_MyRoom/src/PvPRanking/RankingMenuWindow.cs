/*
 * The ranking menu dialog has four text buttons and an optional help button. The director calls
 * builder steps in a fixed order: window creation comes first, because every later step uses that
 * window; then the three ranking commands, the close command and the help lookup; and finally it
 * returns the window. The window localizes its labels in Awake and attaches an action component to
 * each button, which the Set...Command methods later fill. It sets focus in Start and hides the
 * help button when no enabled help book is found.
 */
using System;
using UnityEngine;

namespace PvPRanking
{
    public class RankingMenuWindowDirector
    {
        public RankingMenuWindow Create(IRankingMenuWindowBuilder builder)
        {
            builder.CreateWindow();
            builder.SetPvPRankingButtonCommand();
            builder.SetGvGRankingButtonCommand();
            builder.SetLeagueRankingButtonCommand();
            builder.SetCloseButtonCommand();
            builder.SetHelpBookElement();

            return builder.GetWindow();
        }
    }

    public class RankingMenuWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_title_label;
        [SerializeField]
        private UITextButton m_pvp_ranking_button;
        [SerializeField]
        private UITextButton m_gvg_ranking_button;
        [SerializeField]
        private UITextButton m_league_ranking_button;
        [SerializeField]
        private UITextButton m_close_button;
        [SerializeField]
        private GameObject m_helpBookButton;

        private UIFocusableComponent m_focus;

        private HelpBookElement m_helpBookElement;

        /// <summary>
        /// Instantiates the named dialog prefab under the UI root and returns its RankingMenuWindow
        /// component.
        /// </summary>
        public static RankingMenuWindow Create()
        {
            return CommonApiBase.CreateUi(
                GameSystemBase.UIRoot.gameObject, GameConstants.UI_ROOT_PATH, "ui_ranking_dialog", true).GetComponent<RankingMenuWindow>();
        }

        protected override void Awake()
        {
            base.Awake();
            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.LABEL_MENU_RANKING);
            m_pvp_ranking_button.label_text = StringTable.GetStringTable(StringTable.TableData.LABEL_PVP);
            m_gvg_ranking_button.label_text = StringTable.GetStringTable(StringTable.TableData.LABEL_GVG);
            m_league_ranking_button.label_text = StringTable.GetStringTable(StringTable.TableData.LABEL_LEAGUE);
            m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.LABEL_BUTTON_CLOSE);
            // These components must exist before the setters run, because each setter finds its
            // button's ActionCommandComponent with GetComponent and assigns its action there.
            m_pvp_ranking_button.gameObject.AddComponent<ActionCommandComponent>();
            m_gvg_ranking_button.gameObject.AddComponent<ActionCommandComponent>();
            m_league_ranking_button.gameObject.AddComponent<ActionCommandComponent>();
            m_close_button.gameObject.AddComponent<ActionCommandComponent>();
            m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;
        }

        public void SetPvPRankingButtonCommand(Action command) { m_pvp_ranking_button.GetComponent<ActionCommandComponent>().action = command; }

        public void SetGvGRankingButtonCommand(Action command) { m_gvg_ranking_button.GetComponent<ActionCommandComponent>().action = command; }

        public void SetLeagueRankingButtonCommand(Action command) { m_league_ranking_button.GetComponent<ActionCommandComponent>().action = command; }

        public void SetCloseButtonCommand(Action command) { m_close_button.GetComponent<ActionCommandComponent>().action = command; }

        /// <summary>
        /// ヘルプブックの情報を取得して、HelpBookElementにセットする
        /// 条件に合うブックが無かった場合は、ヘルプのボタンを非表示にする
        /// </summary>
        public void SetHelpBookElement()
        {
            // m_helpBookElement stays null when no entry is found, when the entry is disabled, or
            // when the book lookup yields nothing. Any of these cases hides the help button below.
            var helpbookInfo = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.RankingMenuWindow);
            // 条件に合致するヘルプ情報があれば
            if (helpbookInfo.HasValue)
            {
                // HelpBookElementの情報を取得する
                ContentInviteElement helpbook = helpbookInfo.Value;
                if (helpbook.isEnable)
                {
                    m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(helpbook.help_book_id);
                }
            }

            // ヘルプBookElementの情報が取得できなかった場合は、ヘルプボタンを非表示にする
            if (m_helpBookElement == null)
            {
                m_helpBookButton.SetActive(false);
            }
        }

        private void Start() { UpdateFocus(); }

        /// <summary>
        /// Any earlier focus object is destroyed before a new one is created, so it is not left
        /// alongside the new one.
        /// </summary>
        private void UpdateFocus()
        {
            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(
                GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        }

        /// <summary>
        /// The help button is not among the focus targets. The method is virtual, so a subclass can
        /// supply a different list.
        /// </summary>
        protected virtual GameObject[] GetFocusObjects()
        {
            GameObject[] objects = {m_pvp_ranking_button.gameObject, m_gvg_ranking_button.gameObject, m_league_ranking_button.gameObject,
                                    m_close_button.gameObject};
            return objects;
        }

        /// <summary>
        /// 子要素が押されたときの処理
        /// </summary>
        /// <param name="component">子要素</param>
        public override void OnChildClick(GameObject component)
        {
            // A command runs only when the child has a ButtonCommandComponent and an enabled
            // collider, so a button whose collider is disabled ignores clicks.
            var buttonCommand = component.GetComponent<ButtonCommandComponent>();
            if (buttonCommand != null)
            {
                var collider = component.GetComponent<Collider>();
                if ((collider != null) && collider.enabled) { buttonCommand.Execute(); }
            }
        }

        /// <summary>
        /// The back key goes through the click path, so it obeys the close button's collider check
        /// and runs whatever close command was set.
        /// </summary>
        public override void OnBackKey() { OnChildClick(m_close_button.gameObject); }

        private void OnClickHelpBook()
        {
            // Does nothing when SetHelpBookElement found no book; in that case that method has
            // already hidden the button.
            if (m_helpBookElement != null)
            {
                // ヘルプ表示中は、他での操作を無効にする
                this.gameObject.SetActive(false);

                // ヘルプ表示
                HelpContentExec exec = HelpContentExec.Create(
                    (bool res) => {
                        // ヘルプ終了後の動作
                        this.gameObject.SetActive(true);
                    },
                    m_helpBookElement);
            }
        }

        /// <summary>
        /// Destroys the whole dialog object. The builder's button commands call this before opening
        /// the next window or finishing.
        /// </summary>
        public void Delete() { Destroy(this.gameObject); }
    }
}
