/*
 * Names sixteen season record kinds, valued 0 to 15 in declared order. The first eight cover team
 * totals and single games, and the rest cover individual totals and single-game marks.
 */
namespace HLMCore.Model
{
    public enum SeasonRecord
    {
        MostTeamPoints,
        MostTeamWins,
        MostTeamLosses,
        MostTeamGoalsFor,
        MostTeamGoalsAgainst,
        MostTeamGoalDifferential,
        HighestScoringGame,
        BiggestWin,
        MostGoals,
        MostAssists,
        MostPoints,
        MostWins,
        MostShutouts,
        MostGoalsInAGame,
        MostAssistsInAGame,
        MostPointsInAGame
    }
}
