/*
 * Names playoff outcomes from Null (0) and Out (1) through the rounds to Champion (6).
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum TeamResult
    {
        Null, Out, FirstRound, SecondRound, ThirdRound, Final, Champion
    }
}
