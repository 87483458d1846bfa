/*
 * Awards the offensive defenseman trophy to the defenseman in League.SkaterList with the highest
 * major-league Point total this year, ignoring those without such stats.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;

namespace Hockey_Legacy_2.Trophies
{
    [System.Serializable]
    public class OffensiveDefensementAward : Trophy
    {
        public OffensiveDefensementAward(System.Collections.Generic.List<Skater> tl) : base(tl)
        {
            Name = "Offensive Defenseman Award";
            Description = "Awarded to the best offensive defenseman";
            ShortDesc = "ODA";
            Defense = true;
        }

        protected override Player GetWinnerPlayer()
        {
            // Indexing the list at 0 throws ArgumentOutOfRangeException when no defenseman
            // qualifies. Tied Point totals go to the defenseman listed first.
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Where(Hockey_Legacy_2.Model.League.SkaterList, x => x.Position == Position.D && x.ThisYearStats(LeagueId.Major) != null), x => x.ThisYearStats(LeagueId.Major).Point))[0];
        }

        protected override Team GetWinnerTeam()
        {
            return null;
        }
    }
}
