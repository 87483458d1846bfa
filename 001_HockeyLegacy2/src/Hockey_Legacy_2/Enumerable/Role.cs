/*
 * Names twelve lineup roles; values follow declared order, which interleaves lines and pairs, so
 * FirstLine is 2 and SecondPair is 4.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum Role
    {
        Starter,
        FirstPair,
        FirstLine,
        SecondLine,
        SecondPair,
        ThirdLine,
        ThirdPair,
        Backup,
        FourthLine,
        Scratched,
        MinorLeague,
        StaminaPair
    }
}
