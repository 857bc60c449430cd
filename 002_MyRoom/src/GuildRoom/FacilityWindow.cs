/*
 * Drives the guild room facility list window: Awake attaches a window-switch component to the
 * housing button, and SetWindowFactory must run after that to hand that component a factory. Start
 * wires the close, facility, housing and help book buttons to this panel, fills the labels from
 * the string table and makes bar clicks run their command component. CreateBar fills the scroll
 * panel with one bar per facility and rebuilds the focus list so the new bars are included. The
 * help book button stays visible only if SetHelpBookElement finds enabled data, and clicking it
 * hides the window until the help content calls back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
    /// <summary>
    /// 施設一覧ウィンドウ制御クラス
    /// </summary>
    public class FacilityWindow : UiPanelControl
    {
        /// <summary>
        /// 左パネルタイトルラベル
        /// </summary>
        [SerializeField] private UILabel m_left_title_label;

        /// <summary>
        /// 施設一覧ボタンラベル
        /// </summary>
        [SerializeField] private UILabel m_facility_button_label;

        /// <summary>
        /// 部屋一覧ボタンラベル
        /// </summary>
        [SerializeField] private UILabel m_housing_button_label;

        /// <summary>
        /// 閉じるボタンラベル
        /// </summary>
        [SerializeField] private UILabel m_close_button_label;

        /// <summary>
        /// 右パネルタイトルラベル
        /// </summary>
        [SerializeField] private UILabel m_right_title_label;

        /// <summary>
        /// GPラベル
        /// </summary>
        [SerializeField] private UILabel m_gp_label;

        /// <summary>
        /// GP値ラベル
        /// </summary>
        [SerializeField] private UILabel m_gp_value_label;

        /// <summary>
        /// スクロールバーパネル
        /// </summary>
        [SerializeField] private ScrollBarPanel_lambda m_scroll_bar_panel;

        /// <summary>
        /// ヘルプブックボタン
        /// </summary>
        [SerializeField] private GameObject m_helpBookButton;

        /// <summary>
        /// リソースパス
        /// </summary>
        public static readonly string kResourcePath = "GuildRoom/FacilityWindow";

        /// <summary>
        /// ヘルプブックデータ
        /// </summary>
        private HelpBookElement m_helpBookElement;

        /// <summary>
        /// Focus controller built by UpdateFocusObjects; kept so the previous one can be destroyed
        /// before a new one is made.
        /// </summary>
        private UIFocusableComponent m_focus;

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // The label's parent object is the clickable button, so the component goes there;
            // SetWindowFactory looks it up on the same object, so this has to run before that
            // call.
            m_housing_button_label.
                    transform.
                    parent.
                    gameObject.AddComponent<ChangeWindowComponent>().
                Set(gameObject, (int) IWindowFactory.WindowType.HOUSING);
        }

        /// <summary>
        /// 窓口区分の生成関数のセット
        /// </summary>
        /// <param name="factory">窓口区分</param>
        public void SetWindowFactory(IWindowFactory factory)
        {
            // If Awake has not yet added the component, GetComponent returns null and this
            // assignment throws a NullReferenceException.
            m_housing_button_label.transform.parent.gameObject
                .GetComponent<ChangeWindowComponent>().window_factory = factory;
        }

        /// <summary>
        ///　ヘルプブックの制御の準備
        /// </summary>
        public void SetHelpBookElement()
        {
            // The help book id comes from the content invite entry for the guild room; a missing
            // or disabled entry leaves m_helpBookElement unchanged, which is null unless an
            // earlier call set it.
            if (GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.GuildRoom) is
                { } contentInviteHelpbookElement)
            {
                if (contentInviteHelpbookElement.isEnable)
                {
                    // ヘルプブックデータを設定
                    m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteHelpbookElement.help_book_id);
                }
            }

            // データがなければヘルプブックボタンを非表示
            if (m_helpBookElement == null)
            {
                m_helpBookButton.SetActive(false);
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Start()
        {
            // Closing destroys the window's parent object rather than the window itself, which
            // takes this window down with it.
            m_close_button_label.
                    transform.
                    parent.
                    gameObject.AddComponent<CloseWindowComponent>().
                destroy_object = gameObject.transform.
                    parent.
                    gameObject;

            // 左ボタン部分の仕込み
            m_close_button_label.
                transform.
                parent.
                gameObject.AddComponent<UiComponentControl>
                ().panelControll = this;
            // Each button reports its clicks to this panel, whose OnChildClick runs the button's
            // ButtonCommandComponent if it has one.
            m_facility_button_label.
                transform.
                parent.
                gameObject.AddComponent<UiComponentControl>
                ().panelControll = this;
            m_housing_button_label.
                transform.
                parent.
                gameObject.AddComponent<UiComponentControl>
                ().panelControll = this;
            m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;

            // ヘルプブックボタン処理を追加
            m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;

            // 各ラベルにテキストの挿し込み
            m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.KGuildMap);
            m_facility_button_label.text = StringTable.GetStringTable(StringTable.TableData.KGuildMap_Facility);
            m_housing_button_label.text = StringTable.GetStringTable(StringTable.TableData.KGuildMap_Housing);
            m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.KCommonClose);
            m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.KGuildMap_Facility);
            m_gp_label.text = StringTable.GetStringTable(StringTable.TableData.KGuildMap_GpLabel);

            // スクロールパネルの挙動を制定
            m_scroll_bar_panel.BarClickFunc =
                bar =>
                {
                    // Bars without a ButtonCommandComponent do nothing when clicked.
                    var command = bar.GetComponent<ButtonCommandComponent>();
                    if (command != null)
                    {
                        command.Execute();
                    }
                };

            // Builds focus from the three buttons and whatever bars exist at this point; CreateBar
            // rebuilds it after adding bars.
            UpdateFocusObjects();
        }

        /// <summary>
        /// バーのペインを生成
        /// </summary>
        /// <param name="rental_infos">工房全体の施設リスト</param>
        /// <param name="select_facility_manager">選択した施設のペインに移動するためのインターフェース</param>
        /// <param name="rental_manager">施設を選択したとき、施設画面に移動するためのインターフェース</param>
        public void CreateBar(FacilityPeltaTrofo[] rental_infos, ISelectFacilityManager select_facility_manager,
            IRentalManager rental_manager, IWindowFactory factory)
        {
            // The first callback runs once per bar with its index, from 0 to rental_infos.Length -
            // 1, so each bar gets the facility at the same position; for example, three facilities
            // give bars 0, 1 and 2 holding rental_infos[0] to [2]. The list callback does nothing.
            m_scroll_bar_panel.CreateAndSetBar<FacilityRentalFrameBar>(
                (bar, index) =>
                {
                    // 貸出状態を更新
                    FacilityRentalFrameBar.BarMetaData meta_data = new FacilityRentalFrameBar.BarMetaData();
                    meta_data.rental_info = rental_infos[index];
                    bar.MetaData = meta_data;

                    // 決定時の施設画面遷移関数を追加
                    bar.gameObject.AddComponent<FacilityRentalFrameBarCommand>().Set(
                        gameObject, factory, select_facility_manager, rental_manager);
                },
                (list) =>
                {
                }, rental_infos.Length, FacilityRentalFrameBar.kResourcePath);

            UpdateFocusObjects();
        }

        /// <summary>
        /// GPパネルの値を設定する
        /// </summary>
        /// <param name="gp">GP</param>
        public void SetGP(long gp)
        {
            // The table entry is the format string, and gp is its only argument.
            m_gp_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.KGuildMap_GpValue),
                gp);
        }
        
        /// <summary>
        /// Rebuilds the focus set with the facility, housing and close buttons first, then the
        /// scroll bars in list order.
        /// </summary>
        private void UpdateFocusObjects()
        {
            var objList = new List<GameObject>()
            {
                m_facility_button_label.transform.parent.gameObject,
                m_housing_button_label.transform.parent.gameObject,
                m_close_button_label.transform.parent.gameObject,
            };
            objList.AddRange(m_scroll_bar_panel.BarList.ToArray());
            if (m_focus != null)
            {
                // DestroyImmediate removes the old focus object right away, so it is gone before
                // the new controller is created.
                DestroyImmediate(m_focus.gameObject);
            }
            m_focus = UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), 
                UIFocusableComponent.OperationMode.NONE, gameObject);
        }
        
        /// <summary>
        /// 子の該当ゲームオブジェクトがクリックされたときにCallBackされるメソッド
        /// </summary>
        /// <param name="component">コンポーネント</param>
        public override void OnChildClick(GameObject component)
        {
            // Clicks on children without a ButtonCommandComponent do nothing.
            var commandComponent = component.GetComponent<ButtonCommandComponent>();
            if (commandComponent != null)
            {
                commandComponent.Execute();
            }
        }

        /// <summary>
        /// ダイアログの外側がクリックされたときなどに呼ばれる処理
        /// </summary>
        public override void OnBackKey()
        {
            // Acts as if the close button were pressed; this throws if that button object has no
            // ButtonCommandComponent.
            m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
        }

        /// <summary>
        /// ヘルプブック押下時処理
        /// </summary>
        private void OnClickHelpBook()
        {
            // ヘルプブック処理開始
            if (m_helpBookElement != null)
            {
                // ウィンドウ非表示
                gameObject.SetActive(false);

                // 各コンテンツの処理
                var _unused = HelpContentExec.Create((res) =>
                {
                    // ウィンドウ表示
                    gameObject.SetActive(true);
                }, m_helpBookElement);
            }
        }
    }
}
