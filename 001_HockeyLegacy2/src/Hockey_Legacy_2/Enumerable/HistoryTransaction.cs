/*
 * Names thirteen kinds of history entries, from Draft (0) through Injury (12).
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum HistoryTransaction
    {
        Draft, Trade, Sign, Buyout, Retirement, Award, WorldJuniors, WorldCup, Fantasy, Fired, Hired, Expansion, Injury
    }
}
