/*
 * Awards the offensive player trophy to whichever skater in League.SkaterList, forward or
 * defenseman, has the highest major-league Point total this year.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;

namespace Hockey_Legacy_2.Trophies
{
    [System.Serializable]
    public class OffensivePlayerAward : Trophy
    {
        public OffensivePlayerAward(System.Collections.Generic.List<Skater> tl) : base(tl)
        {
            Name = "Offensive player of the Year Award";
            Description = "Awarded to the best offensive skater";
            ShortDesc = "OPA";
            Forward = true;
            Defense = true;
        }

        protected override Player GetWinnerPlayer()
        {
            // Skaters lacking major-league stats are filtered out first. An empty result makes
            // index 0 throw ArgumentOutOfRangeException, and ties go to the earlier skater.
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Where(Hockey_Legacy_2.Model.League.SkaterList, x => x.ThisYearStats(LeagueId.Major) != null), x => x.ThisYearStats(LeagueId.Major).Point))[0];
        }

        protected override Team GetWinnerTeam()
        {
            return null;
        }
    }
}
