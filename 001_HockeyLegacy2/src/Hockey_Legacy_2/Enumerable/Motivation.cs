/*
 * Names seven motivation levels from Exact (0) down through Poor (5), with Null (6) last.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum Motivation
    {
        Exact, Elite, High, Medium, Low, Poor, Null
    }
}
