/*
 * Shows a ranking board of players' inspection values, along with the local player's own entry,
 * inside a closable window with an optional help book. Awake shows the connecting icon, binds the
 * help, close and bar-click actions, and sets the title and button texts. Start then requests both
 * rankings through CommonApi callbacks, sets up the empty-list message and keyboard focus, and
 * removes the connecting icon. GetRankingDatas fills the list and refreshes focus, and
 * GetMyRankingDatas fills the separate bar for the local player. Opening a profile or the help
 * book hides this window, and the callback of the opened window shows it again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace InspectionRanking {
    public class InspectionRankingWindow : UiPanelControl {
        [SerializeField]
        private UILabel m_title_label = null;                   // タイトルのラベル

        [SerializeField]
        private UILabel m_close_label = null;                   // 閉じるボタンのラベル
        [SerializeField]
        private UITextButton m_close_button = null;             // 閉じるボタン

        [SerializeField]
        private BarPageControl m_page_control = null;           // ページコントローラー
        [SerializeField]
        private GameObject m_helpBookButton = null;             // ヘルプブックを開くボタン

        [SerializeField]
        private BarListManager m_ranking_list = null;           // ランキングリスト

        [SerializeField]
        private InspectionRankingBar m_my_ranking_bar = null;   // 自分自身のランキングバー

        private UIFocusableComponent m_focus = null;            // 接触判定をするコンポーネント

        private HelpBookElement m_helpBookElement;              // HelpBookのデータ

        public static InspectionRankingWindow Create() {
            return CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, GameConstants.UI_ROOT_PATH, GlobalDefine.inspectionRankingWindowName, true).GetComponent<InspectionRankingWindow>();
        }

        protected override void Awake() {
            // 通信中アイコンを表示させる
            CommonUtilBase.CreateConnectDialog();

            base.Awake();

            // イベントを設定
            SetHelpBookElement();

            // This binding is made even when SetHelpBookElement has just hidden the button, and
            // OnClickHelpBook checks for a missing element itself.
            m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;

            // The component must be added before SetCloseButtonCommand runs, because that method
            // looks it up with GetComponent and would otherwise get null.
            m_close_button.gameObject.AddComponent<ActionCommandComponent>();
            m_close_button.SetPanelControl(this);

            SetCloseButtonCommand(() => { Close(); });

            // ランキングバーがクリックされた時のイベントを登録
            m_ranking_list.SetBarClickAction(ClickRankingBar);

            // 表示するテキストを設定
            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.Info_Inspection_ranking);

            // ボタンのテキストを設定
            m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.Common_Close);
        }

        // 閉じるボタンにコマンドを設定する
        private void SetCloseButtonCommand(System.Action command) {
            m_close_button.GetComponent<ActionCommandComponent>().action = command;
        }

        // ウインドウを閉じる
        private void Close() {
            // The window object is destroyed at once rather than at the end of the frame.
            DestroyImmediate(gameObject);
        }

        // 端末の戻るボタンの挙動
        public override void OnBackKey() {
            // The back key goes through the same path as a click, so the close command runs only
            // when OnChildClick's component and collider checks pass.
            OnChildClick(m_close_button.gameObject);
        }

        private void Start() {
            // ランキングの情報の取得
            CommonApi.GetInspectionRankingStart(GetRankingDatas);

            // 自分のランキングの情報の取得
            CommonApi.GetMyInspectionRankingStart(GetMyRankingDatas, PlayerController.inst.fieldPlayer.playerNo);

            // ランキングが無い場合の表示を設定
            m_ranking_list.IsUseNoneBar = true;
            // This message stays in place when the ranking callback delivers no bars.
            m_ranking_list.SetNoneBarInfo(StringTable.GetStringTable(StringTable.TableData.Help_Regular_45));

            // FocusObjの設定
            SetFocus();

            // 通信中アイコンを削除する
            CommonUtilBase.DeleteConnectDialog();
        }

        // ヘルプに表示するページを設定
        public void SetHelpBookElement() {
            var list_data = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.InspectionRankingBoard);
            // Find returns a nullable entry, so the help book is looked up only when an entry
            // exists and is enabled.
            if(list_data.HasValue && list_data.Value.isEnable) {
                m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(list_data.Value.help_book_id);
            }
            // This check also covers a failed helpBookData lookup, so the button stays visible
            // only when a help page was actually found.
            if(m_helpBookElement == null) {
                m_helpBookButton.SetActive(false);
            }
        }

        private void SetFocus() {
            // The focus list holds only the objects that exist at this point, and UpdateFocus adds
            // the bars once the ranking data has arrived.
            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NONE, this.gameObject);

            // The cancel key moves the selection to the close button instead of closing the
            // window, so a second press is needed to close.
            m_focus.onCancelKeyAction = () => { m_focus.SelectObject(m_close_button.gameObject, false); };
        }

        private void UpdateFocus() {
            // This guards against ranking data arriving before SetFocus has created the focus
            // component.
            if(m_focus != null) {
                m_focus.SetParts(GetFocusObjList(), false);
            }
        }

        // FoucusObjも一覧拾得
        private List<GameObject> GetFocusObjList() {
            List<GameObject> focus_obj = new List<GameObject>();

            focus_obj.Add(m_close_button.gameObject);
            focus_obj.AddRange(m_page_control.GetFocusObjList().ToArray());
            focus_obj.AddRange(m_ranking_list.GetFocusObjects());

            return focus_obj;
        }

        // タッチイベント処理
        public override void OnChildClick(GameObject component) {
            var button_script = component.GetComponent<ButtonCommandComponent>();
            var collider = component.GetComponent<Collider>();

            // A click acts only when the object has a ButtonCommandComponent and an enabled
            // collider, so disabled buttons are ignored.
            if(button_script != null && collider != null && collider.enabled) {
                button_script.Execute();
            }
        }

        // ランキングがクリックされた時の処理
        public void ClickRankingBar(BarBase bar) {
            // The cast expects every bar in the list to carry the metadata built in
            // GetRankingDatas.
            var metadata = (InspectionRankingBar.InspectionBarMetaData)bar.MetaData;

            int character_no = metadata.id;

            // Clicking the local player's own bar does nothing.
            if(character_no != PlayerController.inst.fieldPlayer.playerNo) {
                // showing play player's status window
                FriendProfileExec.Create((FriendManager.Result result) => {
                    gameObject.SetActive(true);
                }, character_no);

                // The window is hidden after the profile is created, and the callback shows it
                // again whatever the result.
                gameObject.SetActive(false);
            }
        }

        // 通信が終わったときのランキングの情報を取得
        public void GetRankingDatas(InspectionRankingBoardOrderResponsePacket.RankingData[] ranking_datas) {
            // An empty array leaves the list and focus as they were, so the none bar set in Start
            // remains.
            if(ranking_datas.Length > 0) {
                int datalength = ranking_datas.Length;
                int valid_count = 0;
                int counter_2 = 0;

                // 順位が設定されていないデータ以降は表示しない
                while(counter_2 < datalength) {
                    if(ranking_datas[counter_2].rank == 0) {
                        datalength = valid_count;
                        break;
                    }
                    valid_count++;
                    counter_2++;
                }

                // The array is sized to the trimmed count, so entries after the first rank of 0
                // never become bars.
                object[] meta_datas = new object[datalength];
                int counter_1 = 0;

                // リストに表示するデータを作成
                while(counter_1 < datalength) {
                    // ランキングのデータを取得
                    var ranking_data = ranking_datas[counter_1];

                    InspectionRankingBar.InspectionBarMetaData metadata =
                        new InspectionRankingBar.InspectionBarMetaData(ranking_datas[counter_1].rank,
                                                                       ranking_datas[counter_1].characterNo,
                                                                       ranking_datas[counter_1].characterName,
                                                                       ranking_datas[counter_1].inspection);

                    meta_datas[counter_1] = metadata;
                    counter_1++;
                }

                // リストに追加
                m_ranking_list.meta_datas = meta_datas;
                // Focus is refreshed so the newly created bars can be reached with the keys.
                UpdateFocus();
            }
        }

        // 通信終了したときの自分のランキング情報を取得
        public void GetMyRankingDatas(int ranking, string name, int inspection) {
            // The bar shows the name of the local field player.
            string player_name = PlayerController.inst.fieldPlayer.playerName;

            // This constructor takes no character number, unlike the one used for the list bars.
            InspectionRankingBar.InspectionBarMetaData metadata = new InspectionRankingBar.InspectionBarMetaData(ranking, player_name, inspection);

            m_my_ranking_bar.MetaData = metadata;
        }

        // ヘルプブック表示ボタンを押下時に呼ばれる
        private void OnClickHelpBook() {
            // The handler returns without action when no help page was found.
            if(m_helpBookElement == null) return;

            // このウインドウを非表示にする
            gameObject.SetActive(false);

            // ヘルプブック表示
            HelpContentExec exec = HelpContentExec.Create((bool res) => {
                // ウインドウの表示をもとに戻す
                gameObject.SetActive(true);
            }, m_helpBookElement);
        }
    }
}
