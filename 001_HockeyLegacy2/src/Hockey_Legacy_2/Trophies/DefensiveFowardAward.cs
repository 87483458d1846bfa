/*
 * Picks the defensive forward winner from non-defensemen with major-league stats and a positive
 * plus-minus this year. It lowers a Defense cutoff from 92 until one of them qualifies, then takes
 * the highest Point total among those at or above the cutoff.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;

namespace Hockey_Legacy_2.Trophies
{
    [System.Serializable]
    public class DefensiveFowardAward : Trophy
    {
        public DefensiveFowardAward(System.Collections.Generic.List<Skater> tl) : base(tl)
        {
            Name = "Defensive Forward Award";
            Description = "Awarded to the skater that shows the best defensive abilities";
            ShortDesc = "DFA";
            Forward = true;
        }

        protected override Player GetWinnerPlayer()
        {
            int def = 92;

            // No winner is chosen if no forward has a positive plus-minus this year.
            if (!System.Linq.Enumerable.Any(Hockey_Legacy_2.Model.League.SkaterList, x => x.Position != Position.D && x.ThisYearStats(LeagueId.Major) != null && x.ThisYearStats(LeagueId.Major).PlusMinus > 0))
            {
                return null;
            }

            // The guard proves at least one candidate exists, so this loop ends. Each pass lowers
            // the bar by one, so with a top rating of 89 the loop runs three times and stops at
            // 89.
            while (System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(Hockey_Legacy_2.Model.League.SkaterList, x => x.Position != Position.D && x.Defense >= def && x.ThisYearStats(LeagueId.Major) != null && x.ThisYearStats(LeagueId.Major).PlusMinus > 0)) == 0)
            {
                def--;
            }

            // Plus-minus only gates entry here. The ranking is by Point, and ties go to the
            // earlier skater in SkaterList.
            return System.Linq.Enumerable.First(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Where(Hockey_Legacy_2.Model.League.SkaterList, x => x.Position != Position.D && x.Defense >= def && x.ThisYearStats(LeagueId.Major) != null && x.ThisYearStats(LeagueId.Major).PlusMinus > 0), x => x.ThisYearStats(LeagueId.Major).Point));
        }

        protected override Team GetWinnerTeam()
        {
            return null;
        }
    }
}
