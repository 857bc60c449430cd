/*
 * Search filter for ranking fetchers, with explicit values All 0 and Feature 1.
 */
namespace PvPRanking
{
    public enum SearchType
    {
        All = 0,
        Feature = 1
    }
}
