/*
 * Names twelve kinds of roster data, from Logos (0) to Retired (11), in declared order.
 */
namespace HLMCore.Model
{
    public enum RosterFiles
    {
        Logos, Faces, Teams, Picks, Stats, Players, Jerseys, Config, Leagues, Coaches, Rookies, Retired
    }
}
