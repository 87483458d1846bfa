/*
 * Pages a view can be reached from: office, calendar, tournaments or playoffs.
 */
namespace LANTALIO.View
{
    public enum FromPage
    {
        Office,
        Calendar,
        TournamentWJC,
        TournamentWC,
        Playoffs
    }
}
