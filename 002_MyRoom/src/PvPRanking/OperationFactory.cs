/*
 * Each call returns a new instance of one of the three ranking acquisition types, which lets
 * Operations fill its properties through the IOperationFactory interface.
 */
namespace PvPRanking
{
    public class OperationFactory : IOperationFactory
    {
        public IPvPRankingAcquisition CreatePvPRankingAcquisition()
        {
            return new PvPRankingAcquisition();
        }

        public IGvGRankingAcquisition CreateGvGRankingAcquisition()
        {
            return new GvGRankingAcquisition();
        }

        public ILeagueRankingAcquisition CreateLeagueRankingAcquisition()
        {
            return new LeagueRankingAcquisition();
        }
    }
}
