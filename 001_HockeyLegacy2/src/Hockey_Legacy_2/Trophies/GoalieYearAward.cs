/*
 * Awards the goalie trophy to the goalie in League.GoalieList whose major-league stats this year
 * give the highest GetGoaliePoint(30) score.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;

namespace Hockey_Legacy_2.Trophies
{
    [System.Serializable]
    public class GoalieYearAward : Trophy
    {
        public GoalieYearAward(System.Collections.Generic.List<Goalie> tl) : base(tl)
        {
            Name = "Goalie of the Year Award";
            Description = "Awarded to the best goalie of the year";
            ShortDesc = "GYA";
            Goalie = true;
        }

        protected override Player GetWinnerPlayer()
        {
            // Goalies without major-league stats are skipped, and if none remain First throws
            // InvalidOperationException. Ties go to the goalie earliest in GoalieList.
            return System.Linq.Enumerable.First(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Where(Hockey_Legacy_2.Model.League.GoalieList, x => x.ThisYearStats(LeagueId.Major) != null), x => x.ThisYearStats(LeagueId.Major).GetGoaliePoint(30)));
        }

        protected override Team GetWinnerTeam()
        {
            return null;
        }
    }
}
