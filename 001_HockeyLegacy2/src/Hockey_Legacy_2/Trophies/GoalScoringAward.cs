/*
 * Awards the goal scoring trophy to the skater in League.SkaterList with the most major-league
 * goals this year, counting only skaters who have such stats.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;

namespace Hockey_Legacy_2.Trophies
{
    [System.Serializable]
    public class GoalScoringAward : Trophy
    {
        public GoalScoringAward(System.Collections.Generic.List<Skater> tl) : base(tl)
        {
            Name = "Goal Scoring Award";
            Description = "Awarded to the player that scored the most goals";
            ShortDesc = "GSA";

            Forward = true;
            Defense = true;
        }

        protected override Player GetWinnerPlayer()
        {
            // First throws InvalidOperationException when no skater has major-league stats. On
            // equal goal totals the stable sort gives the award to the skater listed first.
            return System.Linq.Enumerable.First(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Where(Hockey_Legacy_2.Model.League.SkaterList, x => x.ThisYearStats(LeagueId.Major) != null), x => x.ThisYearStats(LeagueId.Major).Goal));
        }

        protected override Team GetWinnerTeam()
        {
            return null;
        }
    }
}
