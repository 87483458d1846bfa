/*
 * Names four stat contexts; Season is 0 and so is the default value.
 */
namespace HLMCore.Model
{
    public enum StatType
    {
        Season,
        Playoffs,
        WorldJuniors,
        WorldCup
    }
}
