/*
 * Picks the playoffs MVP from the team id last added to TrophyManagement.LC.WinnerList. The top
 * skater on that team by major-league playoff Point is compared with its top goalie by playoff
 * GetGoaliePoint(16), and the award goes to one of them.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using System;
using System.Linq;

namespace Hockey_Legacy_2.Trophies
{
    [System.Serializable]
    public class PlayoffsMVP : Trophy
    {
        public PlayoffsMVP(System.Collections.Generic.List<Skater> tl) : base(tl)
        {
            Name = "Playoffs MVP";
            Description = "Awarded to the Most Valuable Player of the playoffs";
            ShortDesc = "PMVP";
            Player = true;
        }

        protected override Player GetWinnerPlayer()
        {
            // Last throws InvalidOperationException on an empty WinnerList, so a winner id must be
            // recorded before this runs.
            int team = TrophyManagement.LC.WinnerList.Last();

            // Both First calls throw if that team has no skater, or no goalie, with major-league
            // playoff stats.
            Skater sk = System.Linq.Enumerable.First(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Where(Hockey_Legacy_2.Model.League.SkaterList, x => x.ThisYearStatsPlayoffs(LeagueId.Major) != null && x.TeamID == team), x => x.ThisYearStatsPlayoffs(LeagueId.Major).Point));
            Goalie gl = System.Linq.Enumerable.First(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Where(Hockey_Legacy_2.Model.League.GoalieList, x => x.ThisYearStatsPlayoffs(LeagueId.Major) != null && x.TeamID == team), x => x.ThisYearStatsPlayoffs(LeagueId.Major).GetGoaliePoint(16)));

            // The goalie score is scaled by 0.35 and must strictly exceed the skater's points.
            // Example: 40 goalie points scale to 14, which beats a skater with 12; a skater with
            // 14 would win instead.
            if (gl.ThisYearStatsPlayoffs(LeagueId.Major).GetGoaliePoint(16) * 0.35f > sk.ThisYearStatsPlayoffs(LeagueId.Major).Point)
            {
                return gl;
            }
            else
            {
                return sk;
            }
        }

        protected override Team GetWinnerTeam()
        {
            return null;
        }
    }
}
