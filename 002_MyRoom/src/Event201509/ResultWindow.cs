/*
 * Shows the event's result panel: the player's own rank, name, level and kill count, a win or lose
 * sprite, a top-ranking list, and a close button. Awake fills in the fixed texts and adds an
 * ActionCommandComponent to the close button, whose action is later set through
 * close_button_command. Keyboard or pad focus covers the list rows followed by the close button,
 * and it is rebuilt whenever the rows change. The back key is routed through the same click
 * handling as the close button.
 */
using System;
using UnityEngine;
using UGUI;

namespace Event201509
{
    public class ResultWindow : UiPanelControl
    {
        public enum BattleResult
        {
            kLose = 0,
            kWin = 1,
        }

        [SerializeField]
        private UILabel m_title_label;

        [SerializeField]
        private UISprite m_win_sprite;

        [SerializeField]
        private UISprite m_lose_sprite;

        [SerializeField]
        private UILabel m_rank_label;

        [SerializeField]
        private UILabel m_name_label;

        [SerializeField]
        private UILabel m_level_label;

        [SerializeField]
        private UILabel m_kill_label;

        [SerializeField]
        private BarListManager m_bar_list;

        [SerializeField]
        private UILabel m_close_button_label;

        private UIFocusableComponent m_focus;

        /// <summary>
        /// Write-only. It needs the ActionCommandComponent that Awake adds, so it must be set after
        /// Awake has run.
        /// </summary>
        public Action close_button_command
        {
            set
            {
                // The close button is the parent object of its label, and the label is used to
                // find it.
                this.m_close_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = value;
            }
        }

        //-------------------------------------------------------------------------
        /// 結果Windowを作成
        public static ResultWindow Create()
        {
            return CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxm<string>(691456043u), false).GetComponent<ResultWindow>();
        }

        protected override void Awake()
        {
            base.Awake();

            // The component added here is the one close_button_command later writes to.
            this.m_close_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();

            this.m_title_label.text = StringTable.GetStringTable(StringTable.TableData.BATLLE_ROAYALE_TEXT_0012);
            this.m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.DIALOG_CLOSE_SECTION);
        }

        //-------------------------------------------------------------------------
        /// 結果表示
        public void SetBattleResult(int battle_result)
        {
            // Only 1 counts as a win; 0 or any other value, such as 2, shows the lose sprite.
            this.m_win_sprite.gameObject.SetActive(battle_result == (int)BattleResult.kWin);
            // The lose sprite always takes the opposite state of the win sprite.
            this.m_lose_sprite.gameObject.SetActive(!this.m_win_sprite.gameObject.activeSelf);
        }

        //-------------------------------------------------------------------------
        /// 順位を設定
        public void SetRank(int rank)
        {
            this.m_rank_label.text = rank.ToString();
        }

        //-------------------------------------------------------------------------
        /// 名前を設定
        public void SetName(string name)
        {
            this.m_name_label.text = name;
        }

        //-------------------------------------------------------------------------
        /// レベルを設定
        public void SetLevel(int level)
        {
            this.m_level_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.BATLLE_ROAYALE_TEXT_0013), level);
        }

        //-------------------------------------------------------------------------
        /// キルを設定
        public void SetKill(int kill)
        {
            this.m_kill_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.BATLLE_ROAYALE_TEXT_0014), kill);
        }

        //-------------------------------------------------------------------------
        /// 勝敗結果Top10設定
        public void SetBattleResultTop10(ResultBar.BarMetaData[] meta_datas)
        {
            // Assigning new rows changes the focusable objects, so focus is rebuilt right after.
            this.m_bar_list.meta_datas = meta_datas;

            this.UpdateFocus();
        }
        // ----------------------------------------------------------------------------
        /// 初期化に必要なビューを作成する
        private void Start()
        {
            this.UpdateFocus();
        }

        //-------------------------------------------------------------------------
        /// ボタンが押された場合の処理
        public override void OnChildClick(GameObject component)
        {
            ButtonCommandComponent button_command_component = component.GetComponent<ButtonCommandComponent>();
            if (button_command_component != null)
            {
                // Only children carrying a ButtonCommandComponent react; other clicks are ignored.
                button_command_component.Execute();
            }
        }

        //-------------------------------------------------------------------------
        /// 戻るキーが押された場合の処理
        public override void OnBackKey()
        {
            // The back key behaves as a click on the close button object.
            this.OnChildClick(this.m_close_button_label.transform.parent.gameObject);
        }

        // ----------------------------------------------------------------------------
        /// フォーカスを更新
        private void UpdateFocus()
        {
            // Focus order is the bar list's objects first, then the close button last, navigated
            // vertically.
            System.Collections.Generic.List<GameObject> focus_object_list = new System.Collections.Generic.List<GameObject>();
            focus_object_list.AddRange(this.m_bar_list.GetFocusObjects());
            focus_object_list.Add(this.m_close_button_label.transform.parent.gameObject);

            if (this.m_focus != null)
            {
                // The old focus object is destroyed first so that only one focus controller exists
                // per window.
                Destroy(this.m_focus.gameObject);
            }
            this.m_focus = UIFocusableComponent.CreateAndSetFocus(focus_object_list.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
        }
    };
};
