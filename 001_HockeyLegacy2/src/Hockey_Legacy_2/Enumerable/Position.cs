/*
 * Names five positions, LW (0), RW, C, D and G (4); an unset field reads as LW.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum Position
    {
        LW, RW, C, D, G
    }
}
