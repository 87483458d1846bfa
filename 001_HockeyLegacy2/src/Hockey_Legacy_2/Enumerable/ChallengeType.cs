/*
 * Holds one challenge kind, Cup, which is value 0 and so the default.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum ChallengeType
    {
        Cup
    }
}
