/*
 * Stick hand, L (0) or R (1); an unset field reads as L.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum Handed
    {
        L, R
    }
}
