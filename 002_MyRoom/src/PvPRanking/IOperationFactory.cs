/*
 * Hands out one ranking fetcher for each of the PvP, GvG and league kinds, each behind its own
 * interface.
 */
namespace PvPRanking
{
    public interface IOperationFactory
    {
        IPvPRankingAcquisition CreatePvPRankingAcquisition();
        IGvGRankingAcquisition CreateGvGRankingAcquisition();
        ILeagueRankingAcquisition CreateLeagueRankingAcquisition();
    }
}
