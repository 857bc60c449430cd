/*
 * Adapts an event result response to the ResultWindowBuilder steps the director calls.
 * CreateWindow creates the ResultWindow, and each setter then copies one part of the response into
 * it: myInfo fills the player's own row, and InfoS fills the ranking list. Every setter uses
 * m_window, so CreateWindow must come first. The close command destroys the window and shows the
 * main UI again.
 */
using System;

namespace Event201509
{
    //-------------------------------------------------------------------------
    /// Event201509GetResultResponseをビルダーとして使用する為の処理
    public class ResultWindowBuilderInEvent201509GetResultResponse : ResultWindowBuilder
    {
        /// <summary>
        /// Stays null until CreateWindow runs, and result_window returns it as it is.
        /// </summary>
        private ResultWindow m_window;
        /// <summary>
        /// Response given to the constructor; the setters read all their values from it.
        /// </summary>
        private Event201509GetResultResponse m_response;

        //-------------------------------------------------------------------------
        /// コンストラクタ
        public ResultWindowBuilderInEvent201509GetResultResponse(Event201509GetResultResponse response)
        {
            this.m_response = response;
        }

        //-------------------------------------------------------------------------
        /// 初期化
        public void Init()
        {
        }

        //-------------------------------------------------------------------------
        /// window表示を作成
        public void CreateWindow()
        {
            this.m_window = ResultWindow.Create();
        }

        //-------------------------------------------------------------------------
        /// 勝敗結果を設定
        public void SetBattleResult()
        {
        }

        //-------------------------------------------------------------------------
        /// 順位を設定
        public void SetRank()
        {
            this.m_window.SetRank(this.m_response.myInfo.rank);
        }

        //-------------------------------------------------------------------------
        /// 名前を設定
        public void SetName()
        {
            this.m_window.SetName(this.m_response.myInfo.name);
        }

        //-------------------------------------------------------------------------
        /// レベルを設定
        public void SetLevel()
        {
            this.m_window.SetLevel(this.m_response.myInfo.level);
        }

        //-------------------------------------------------------------------------
        /// キル数を設定
        public void SetKill()
        {
            this.m_window.SetKill(this.m_response.myInfo.kill_cnt);
        }

        //-------------------------------------------------------------------------
        /// 勝敗結果Top10を設定
        public void SetBattleResultTop10()
        {
            // One row per InfoS entry, copied index to index, so the backward loop gives the same
            // order as InfoS. An empty InfoS gives an empty list.
            ResultBar.BarMetaData[] metaData = new ResultBar.BarMetaData[this.m_response.InfoS.Length];
            for (int i = metaData.Length - 1; i >= 0; --i)
            {
                metaData[i] = new ResultBar.BarMetaData() { rank = this.m_response.InfoS[i].rank, name = this.m_response.InfoS[i].name, level = this.m_response.InfoS[i].level, kill = this.m_response.InfoS[i].kill_cnt };
            }

            this.m_window.SetBattleResultTop10(metaData);
        }

        //-------------------------------------------------------------------------
        /// 閉じるボタンにコマンドを設定
        public void SetCloseButtonCommand()
        {
            // Destroying the window also removes its close button, and MainUIVisible is restored
            // to undo the hiding done when the timer button was pressed.
            this.m_window.close_button_command = new Action(delegate { UnityEngine.GameObject.Destroy(this.m_window.gameObject); UIManager.MainUIVisible = true; });

        }

        //-------------------------------------------------------------------------
        /// ResultWindowを取得
        public ResultWindow result_window
        {
            get
            {
                return this.m_window;
            }
        }
    }
};
