/*
 * Builds the guild member list window for one guild number through steps that a caller invokes in
 * order. CreateWindow must run first, because every later step uses the window it stores. The back
 * button deletes that window and then runs the callback given to the constructor.
 */
using System;

namespace PvPRanking
{
    /// <summary>
    /// ギルドメンバー一覧画面クラス生成
    /// </summary>
    public class GvGTeamMemberWindowBuilder : ITeamMemberWindowBuilder
    {
        private int m_guild_no;
        private Action m_callback;
        private TeamMemberWindow m_window;

        public GvGTeamMemberWindowBuilder(int guild_no, Action dst)
        {
            m_guild_no = guild_no;
            m_callback = dst;
        }

        /// <summary>
        /// ギルドメンバー一覧画面クラス生成
        /// </summary>
        public void CreateWindow()
        {
            m_window = TeamMemberWindow.Create();
        }

        /// <summary>
        /// ギルドのステータスセット
        /// </summary>
        public void SetTeamInfo()
        {
            // The stored guild number is wrapped in a GvGTeamInfoAcquisition, and the window reads
            // the team's status through that object.
            m_window.SetTeamInfo(new GvGTeamInfoAcquisition(m_guild_no));
        }

        /// <summary>
        /// ボタン処理
        /// </summary>
        public void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand(() =>
            {
                if (m_window != null)
                {
                    m_window.Delete();
                }

                // The callback runs after the delete, whatever the null check above decided.
                m_callback.Invoke();
            });
        }

        public TeamMemberWindow GetWindow()
        {
            return m_window;
        }
    }
}
