/*
 * Holds the three ranking acquisition objects. Each property stays null until CreateOperations
 * fills all three from the given factory, so call it before anything reads them.
 */
namespace PvPRanking
{
    public class Operations
    {
        public IPvPRankingAcquisition pvp_ranking_acquisition { get; set; }

        public IGvGRankingAcquisition gvg_ranking_acquisition { get; set; }

        public ILeagueRankingAcquisition league_ranking_acquisition { get; set; }

        public void CreateOperations(IOperationFactory factory)
        {
            pvp_ranking_acquisition    = factory.CreatePvPRankingAcquisition();
            gvg_ranking_acquisition    = factory.CreateGvGRankingAcquisition();
            league_ranking_acquisition = factory.CreateLeagueRankingAcquisition();
        }
    }
}
