/*
 * Three enumerations name notification kinds, news categories and player-trade kinds; their values
 * count from zero in the order declared.
 */
namespace Hockey_Legacy_2.Model
{
    public enum NotifType
    {
        Alert,
        Trade
    }

    public enum NewsType
    {
        Trade,
        Contract,
        Injury,
        Staff,
        Retirement
    }

    public enum PlayerTrade
    {
        Contract,
        Salary,
        Prospect,
        Player
    }
}
