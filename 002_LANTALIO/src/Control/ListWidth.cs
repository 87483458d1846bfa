/*
 * Column width categories for list layouts, from names and contracts to stat columns.
 */
namespace LANTALIO.Control
{
    public enum ListWidth
    {
        Name,
        Contract,
        Position,
        DoubleStat,
        Potential,
        Status,
        TripleStat,
        TradeValue,
        SingleStat,
        Six,
        Seven
    }
}
