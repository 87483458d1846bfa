/*
 * Holds the eastern section champion without computing it. Other code must assign Winner, and
 * GetWinnerTeam just hands it back, returning null until it is set.
 */
using Hockey_Legacy_2.Model;

namespace Hockey_Legacy_2.Trophies
{
    [System.Serializable]
    public class EasternSectionChampion : Trophy
    {
        public Team Winner { get; set; }

        public EasternSectionChampion(System.Collections.Generic.List<Team> tl) : base(tl)
        {
            Name = "Eastern Section Champion";
            Description = "Awarded to the team from the east that went to the finals";
            ShortDesc = "ESC";
        }

        protected override Player GetWinnerPlayer()
        {
            return null;
        }

        protected override Team GetWinnerTeam()
        {
            return Winner;
        }
    }
}
