/*
 * Names three game event kinds: Shot (0), Goal (1) and Penalty (2).
 */
namespace Hockey_Legacy_2.Model
{
    public enum GameEventType
    {
        Shot, Goal, Penalty
    }
}
