/*
 * Chooses the rookie of the year from rookies with major-league stats this year. The top skater by
 * Point and the top goalie by GetGoaliePoint(30) are found, and the goalie wins only if its score,
 * scaled by 0.4, beats the skater's points.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;

namespace Hockey_Legacy_2.Trophies
{
    [System.Serializable]
    public class RookieYearAward : Trophy
    {
        public RookieYearAward(System.Collections.Generic.List<Skater> tl) : base(tl)
        {
            Name = "Rookie of the Year Award";
            Description = "Awarded to the best rookie player of the year";
            ShortDesc = "RYA";
            Player = true;
        }

        protected override Player GetWinnerPlayer()
        {
            // The skater First call throws if there is no rookie skater with major-league
            // stats; without a rookie goalie the skater wins.
            Skater sk = System.Linq.Enumerable.First(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Where(Hockey_Legacy_2.Model.League.SkaterList, x => x.Rookie && x.ThisYearStats(LeagueId.Major) != null), x => x.ThisYearStats(LeagueId.Major).Point));
            Goalie gl = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Where(Hockey_Legacy_2.Model.League.GoalieList, x => x.Rookie && x.ThisYearStats(LeagueId.Major) != null), x => x.ThisYearStats(LeagueId.Major).GetGoaliePoint(30)));

            // The null check on gl comes first, so the goalie's stats are read only when a rookie
            // goalie exists. Example: 50 goalie points scale to 20, which beats a skater with 18;
            // equal values go to the skater.
            if (gl != null && gl.ThisYearStats(LeagueId.Major).GetGoaliePoint(30) * 0.4f > sk.ThisYearStats(LeagueId.Major).Point)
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
