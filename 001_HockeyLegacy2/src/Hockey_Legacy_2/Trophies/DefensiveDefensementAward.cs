/*
 * Chooses the defensive defenseman winner from League.SkaterList. Among defensemen with
 * major-league stats this year, it finds the highest Defense cutoff, counting down from 88, that
 * at least one of them meets, then awards the one with the best plus-minus.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;

namespace Hockey_Legacy_2.Trophies
{
    [System.Serializable]
    public class DefensiveDefensementAward : Trophy
    {
        public DefensiveDefensementAward(System.Collections.Generic.List<Skater> tl) : base(tl)
        {
            Name = "Defensive Defenseman Award";
            Description = "Awarded to the best defensive defenseman";
            ShortDesc = "DDA";
            Defense = true;
        }

        protected override Player GetWinnerPlayer()
        {
            int def = 88;

            // If no defenseman has major-league stats this year, there is no winner.
            if (!System.Linq.Enumerable.Any(Hockey_Legacy_2.Model.League.SkaterList, x => x.Position == Position.D && x.ThisYearStats(LeagueId.Major) != null))
            {
                return null;
            }

            // The guard above keeps this loop finite, since def keeps dropping until it reaches
            // the highest Defense rating of an eligible defenseman. Example: if the best is 85,
            // def ends at 85 and only players rated 85 or more compete.
            while (System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(Hockey_Legacy_2.Model.League.SkaterList, x => x.Position == Position.D && x.Defense >= def && x.ThisYearStats(LeagueId.Major) != null)) == 0)
            {
                def--;
            }


            // OrderByDescending is stable, so on a plus-minus tie the earlier skater in SkaterList
            // wins.
            return System.Linq.Enumerable.First(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Where(Hockey_Legacy_2.Model.League.SkaterList, x => x.Position == Position.D && x.Defense >= def && x.ThisYearStats(LeagueId.Major) != null), x => x.ThisYearStats(LeagueId.Major).PlusMinus));
        }

        protected override Team GetWinnerTeam()
        {
            return null;
        }
    }
}
