/*
 * Names thirteen penalty kinds, valued 0 to 12 in declared order, with Boarding first and
 * DelayOfGame last.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum PenaltyType
    {
        Boarding,
        Charging,
        CrossChecking,
        Diving,
        Elbowing,
        HighStick,
        Holding,
        Hooking,
        Interference,
        Roughing,
        Slashing,
        Tripping,
        DelayOfGame
    }
}
