/*
 * Builds a TeamMemberWindow from team info and a back button, and GetWindow returns it.
 */
namespace PvPRanking
{
    public interface ITeamMemberWindowBuilder
    {
        void CreateWindow();
        void SetTeamInfo();
        void SetBackButtonCommand();

        TeamMemberWindow GetWindow();
    }
}
