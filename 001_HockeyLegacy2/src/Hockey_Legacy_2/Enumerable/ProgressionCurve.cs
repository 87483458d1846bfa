/*
 * Names five progression curves; None is 0 and so is the default.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum ProgressionCurve
    {
        None, Early, Linear, Random, Plateau
    }
}
