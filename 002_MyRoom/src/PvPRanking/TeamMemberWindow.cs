/*
 * Shows a team's members with paging and a back button. Create instantiates the window prefab
 * under the UI root. Awake gives the back button an action component and hooks member bar clicks.
 * SetTeamInfo starts the data load, and on completion fills the title and list and rebuilds focus.
 * Focus is rebuilt from scratch each time: the previous focus object is destroyed and a new one
 * covers the member bars, page controls and back button. Clicking another player's bar hides this
 * window and opens that player's profile. The window is shown again when the profile finishes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PvPRanking
{
    public class TeamMemberWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_title_label;                  // タイトル

        [SerializeField]
        private BarListManager m_member_list;           // メンバーリスト

        [SerializeField]
        private BarPageControl m_page_control;          // ページ制御

        [SerializeField]
        private UITextButton m_back_button;             // 戻るボタン

        private UIFocusableComponent m_focus;           // フォーカス

        //--------------------------------------------------
        /// <summary>
        /// Create
        /// 
        /// 作成
        /// </summary>
        //--------------------------------------------------
        public static TeamMemberWindow Create()
        {
            // Loads the prefab by name under the UI root. If the prefab has no TeamMemberWindow,
            // Unity's GetComponent returns null.
            return CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, GameConstants.UI_ROOT_PATH, "WND_Econaju_PvPResult", true).GetComponent<TeamMemberWindow>();
        }

        //--------------------------------------------------
        /// <summary>
        /// 初期化
        /// </summary>
        //--------------------------------------------------
        protected override void Awake()
        {
            // 基底
            base.Awake();

            // 戻るボタン
            m_back_button.gameObject.AddComponent<ActionCommandComponent>();
            // The back button's label comes from the string table.
            m_back_button.label_text = StringTable.GetStringTable(StringTable.TableData.MESSAGE);

            // Member bar clicks are routed to ClickMemberBar.
            m_member_list.SetBarClickAction(ClickMemberBar);
        }

        //--------------------------------------------------
        /// <summary>
        /// ギルド情報設定
        /// </summary>
        //--------------------------------------------------
        public void SetTeamInfo(ITeamInfoAcquisition team_info)
        {
            // The gameObject is captured before the asynchronous load. Unity's overloaded null
            // comparison treats a destroyed object as null, so the check below skips the update if
            // Delete ran first.
            GameObject game_object = this.gameObject;
            team_info.UpdateStart(() =>
            {
                // 生成判定
                if (null == game_object)
                {
                    return;
                }

                // メンバー一覧
                m_title_label.text = team_info.name;
                m_member_list.meta_datas = team_info.member_list;

                // フォーカス更新
                UpdateFocus();
            });
        }

        //--------------------------------------------------
        /// <summary>
        /// 戻るボタン押下時処理設定
        /// </summary>
        //--------------------------------------------------
        public void SetBackButtonCommand(System.Action command)
        {
            // This reads the ActionCommandComponent added in Awake, so it must be called after
            // Awake has run.
            m_back_button.GetComponent<ActionCommandComponent>().action = command;
        }

        //--------------------------------------------------
        /// <summary>
        /// 初回処理
        /// </summary>
        //--------------------------------------------------
        void Start()
        {
            // フォーカス設定
            UpdateFocus();
        }

        //--------------------------------------------------
        /// <summary>
        /// フォーカス更新
        /// </summary>
        //--------------------------------------------------
        private void UpdateFocus()
        {
            // Focus is rebuilt on Start and again after data loads. Destroying the old one keeps
            // only one focus object alive.
            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        }

        //--------------------------------------------------
        /// <summary>
        /// フォーカスセットオブジェクト
        /// </summary>
        //--------------------------------------------------
        protected virtual GameObject[] GetFocusObjects()
        {
            // Focus order is the member bars first, then the page controls, then the back button
            // last.
            List<GameObject> q = new List<GameObject>(m_member_list.GetFocusObjects());
            q.AddRange(m_page_control.GetFocusObjList().ToArray());
            q.Add(m_back_button.gameObject);
            return q.ToArray();
        }

        //--------------------------------------------------
        /// <summary>
        /// OnChildClick  子クリック時
        /// </summary>
        //--------------------------------------------------
        public override void OnChildClick(GameObject component)
        {
            // コンポーネントのボタン押下処理が直接押されたら、そちらを動かす
            ButtonCommandComponent bcc = component.GetComponent<ButtonCommandComponent>();
            // A command runs only when the clicked object has a ButtonCommandComponent and an
            // enabled Collider. With the collider disabled, the click is ignored.
            if (bcc != null)
            {
                Collider col = component.GetComponent<Collider>();

                if (col != null && col.enabled)
                {
                    bcc.Execute();
                }
            }
        }

        //--------------------------------------------------
        /// <summary>
        /// OnBackKey 戻るキー押下時
        /// </summary>
        //--------------------------------------------------
        public override void OnBackKey()
        {
            // The back key goes through the same click path, so it obeys the same collider check
            // as tapping the button.
            OnChildClick(m_back_button.gameObject);
        }

        //--------------------------------------------------
        /// <summary>
        /// 削除
        /// </summary>
        //--------------------------------------------------
        public void Delete()
        {
            Destroy(gameObject);
        }

        //--------------------------------------------------
        /// <summary>
        /// メンバーバークリック処理
        /// </summary>
        //--------------------------------------------------
        private void ClickMemberBar(BarBase bar)
        {
            // The cast assumes every bar in this list holds TeamMemberBar.BarMetaData. Any other
            // type throws InvalidCastException.
            TeamMemberBar.BarMetaData bar_meta_data = (TeamMemberBar.BarMetaData)bar.MetaData;

            int character_no = bar_meta_data.character_no;
            // Clicking the player's own entry does nothing.
            if (character_no == PlayerController.inst.fieldPlayer.playerNo)
            {
                return;
            }

            // The window is reactivated whatever result the profile returns.
            FriendProfileExec.Create((result) =>
            {
                this.gameObject.SetActive(true);
            }, character_no);

            // The window is hidden after the profile is requested, and the callback above shows it
            // again.
            this.gameObject.SetActive(false);
        }
    }
}
