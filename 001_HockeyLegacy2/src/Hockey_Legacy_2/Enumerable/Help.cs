/*
 * Names help topics; Ok is 0, followed by RosterMoveAddPlayer and TradeAddPlayer.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum Help
    {
        Ok,
        RosterMoveAddPlayer,
        TradeAddPlayer
    }
}
