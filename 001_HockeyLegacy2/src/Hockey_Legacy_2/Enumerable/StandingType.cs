/*
 * Names three standing views: League, Wildcard and Division.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum StandingType
    {
        League, Wildcard, Division
    }
}
