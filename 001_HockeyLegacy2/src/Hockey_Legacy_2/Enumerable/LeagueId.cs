/*
 * Names six league kinds; Major is 0 and Custom is 5.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum LeagueId
    {
        Major, Minor, WorldJuniors, WorldCup, International, Custom
    }
}
