/*
 * Names four tournament kinds; WJ is 0 and Other is 3.
 */
namespace HLMCore.Model
{
    public enum TournamentType
    {
        WJ, WC, Playoffs, Other
    }
}
