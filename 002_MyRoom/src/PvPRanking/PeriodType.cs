/*
 * Period filter for ranking fetchers, with explicit values ThisWeek 0 and LastWeek 1.
 */
namespace PvPRanking
{
    public enum PeriodType
    {
        ThisWeek = 0,
        LastWeek = 1
    }
}
