/*
 * Awards the playmaking trophy to the skater in League.SkaterList with the most major-league
 * assists this year, among skaters who have major-league stats.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;

namespace Hockey_Legacy_2.Trophies
{
    [System.Serializable]
    public class PlaymakingAward : Trophy
    {
        public PlaymakingAward(System.Collections.Generic.List<Skater> tl) : base(tl)
        {
            Name = "Playmaking Award";
            Description = "Awarded to the best playmaker of the league";
            ShortDesc = "PA";
            Forward = true;
            Defense = true;
        }

        protected override Player GetWinnerPlayer()
        {
            // This has the same shape as the points-based awards but is keyed on Assist. If nobody
            // qualifies, index 0 throws ArgumentOutOfRangeException, and an assist tie goes to the
            // skater listed first.
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Where(Hockey_Legacy_2.Model.League.SkaterList, x => x.ThisYearStats(LeagueId.Major) != null), x => x.ThisYearStats(LeagueId.Major).Assist))[0];
        }

        protected override Team GetWinnerTeam()
        {
            return null;
        }
    }
}
