/*
 * Awards the season champion trophy to the team that League.GetLeagueStanding places first; no
 * player is named.
 */
using Hockey_Legacy_2.Model;

namespace Hockey_Legacy_2.Trophies
{
    [System.Serializable]
    public class President : Trophy
    {
        public President(System.Collections.Generic.List<Team> tl) : base(tl)
        {
            Name = "Season Champion";
            Description = "Awarded to the team that has the most points in the regular season";
            ShortDesc = "P";
        }

        protected override Player GetWinnerPlayer()
        {
            return null;
        }

        protected override Team GetWinnerTeam()
        {
            // An empty standing list makes this index throw.
            return Hockey_Legacy_2.Model.League.GetLeagueStanding()[0];
        }
    }
}
