/*
 * Ranking kinds with explicit values PvP 0, GvG 1 and League 2.
 */
namespace PvPRanking
{
    public enum RankingType
    {
        PvP = 0,
        GvG = 1,
        League = 2
    }
}
