/*
 * Names potential tiers from Franchise (0) down to Minor (6), with Null (7) last.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum Potential
    {
        Franchise, Elite, Top6, Top9, Bottom9, Depth, Minor, Null
    }
}
