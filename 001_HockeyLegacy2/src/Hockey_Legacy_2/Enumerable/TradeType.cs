/*
 * Names five trade kinds; Selling is 0 and so is the default.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum TradeType
    {
        Selling, Salary, Normal, RFA, Minor
    }
}
