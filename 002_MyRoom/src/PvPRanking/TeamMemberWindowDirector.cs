/*
 * Builds a team member window by calling a builder's steps in a fixed order: create the window,
 * load team info, set the back button command, then return the window.
 */
namespace PvPRanking
{
    public class TeamMemberWindowDirector
    {
        //--------------------------------------------------
        /// <summary>
        /// Create
        /// 
        /// 作成
        /// </summary>
        //--------------------------------------------------
        public TeamMemberWindow Create(ITeamMemberWindowBuilder builder)
        {
            // Window生成
            builder.CreateWindow();

            // TeamInfo情報
            builder.SetTeamInfo();

            // 戻るボタン
            builder.SetBackButtonCommand();

            // 生成物取得
            return builder.GetWindow();
        }
    }
}
