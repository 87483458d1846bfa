/*
 * Names five tournament stages, valued 0 to 4 in declared order, so an unset field reads as
 * Inactive.
 */
namespace HLMCore.Model
{
    public enum TournamentStatus
    {
        Inactive,
        Started,
        Preliminary,
        Elimination,
        Ended
    }
}
