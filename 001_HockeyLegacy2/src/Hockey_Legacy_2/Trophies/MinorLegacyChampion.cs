/*
 * Records the minor league playoff champion without computing it. Other code must assign Champion,
 * and GetWinnerTeam returns it, or null if it was never set; GetWinnerPlayer always returns null.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using System;
using System.Collections.Generic;

namespace Hockey_Legacy_2.Trophies
{
    [System.Serializable]
    public class MinorLegacyChampion : Trophy
    {
        public Team Champion { get; set; }

        public MinorLegacyChampion(List<Team> tl) : base(tl)
        {
            Name = "Minor League Champion";
            Description = "Awarded to the team that won the minor playoffs";
            ShortDesc = "MLC";
            Player = true;
        }

        protected override Player GetWinnerPlayer()
        {
            return null;
        }

        protected override Team GetWinnerTeam()
        {
            return Champion;
        }
    }
}
