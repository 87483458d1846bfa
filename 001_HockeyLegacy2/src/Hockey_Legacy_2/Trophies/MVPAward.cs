/*
 * Picks the league MVP from players on the first ten teams of League.GetLeagueStanding. The ten
 * top skaters by major-league Point and the ten top goalies by GetGoaliePoint(30) are shortlisted.
 * From each shortlist the player whose Value is the largest percentage of their team's RosterValue
 * is chosen, and the two are then weighed against each other.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using System.Linq;

namespace Hockey_Legacy_2.Trophies
{
    [System.Serializable]
    public class MVPAward : Trophy
    {
        public MVPAward(System.Collections.Generic.List<Skater> tl) : base(tl)
        {
            Name = "Most Valuable Player Award";
            Description = "Awarded to the Most Valuable Player of the league";
            ShortDesc = "MVP";
            Player = true;
        }

        protected override Player GetWinnerPlayer()
        {
            System.Collections.Generic.List<Team> Top10Team = System.Linq.Enumerable.Take(Hockey_Legacy_2.Model.League.GetLeagueStanding(), 10).ToList();

            // The Count check on Top10Team is a membership test by team ID.
            System.Collections.Generic.List<Skater> Top10Skater = System.Linq.Enumerable.Take(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Where(Hockey_Legacy_2.Model.League.SkaterList, x => x.ThisYearStats(LeagueId.Major) != null && Top10Team.Count(y => y.ID == x.TeamID) > 0), x => x.ThisYearStats(LeagueId.Major).Point), 10).ToList();

            System.Collections.Generic.List<Goalie> Top10Goalie = System.Linq.Enumerable.Take(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Where(Hockey_Legacy_2.Model.League.GoalieList, x => x.ThisYearStats(LeagueId.Major) != null && Top10Team.Count(y => y.ID == x.TeamID) > 0), x => x.ThisYearStats(LeagueId.Major).GetGoaliePoint(30)), 10).ToList();

            // First throws if either shortlist is empty, for example when no goalie on those ten
            // teams has major-league stats.
            Skater sk = Top10Skater.OrderByDescending(x => (float)x.Value / (float)x.GetTeam().RosterValue * 100).First();
            Goalie gl = Top10Goalie.OrderByDescending(x => (float)x.Value / (float)x.GetTeam().RosterValue * 100).First();

            float SkaterWeight = (float)sk.Value / (float)sk.GetTeam().RosterValue * 100;
            float GoalieWeight = (float)gl.Value / (float)gl.GetTeam().RosterValue * 100;

            // The skater needs only three quarters of the goalie's weight. Example: a skater at 8%
            // of roster value against a goalie at 10% gives 8 >= 7.5, so the skater wins; at 7%
            // the goalie wins.
            return SkaterWeight >= GoalieWeight * .75f ? sk : (Player)gl;
        }

        protected override Team GetWinnerTeam()
        {
            return null;
        }
    }
}
