/*
 * Names three play styles; Balanced sits at 1, between Offensive (0) and Defensive (2).
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum PlayStyle
    {
        Offensive, Balanced, Defensive
    }
}
