/*
 * Keeps the user manager's record as one TeamStats entry per team stint. The constructor opens the
 * first entry for League.UserTeam, and each ChangeTeam appends a season entry tagged with the team
 * and the current league year. Results are added to the latest entry, and GetCareerStat sums every
 * entry with the TeamStats + operator.
 */
using Hockey_Legacy_2.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Trophies;

namespace HLMCore.Model
{
    [Serializable]
    public class Manager
    {
        public string FullName => League.GameConfig.ManagerName;
        public List<TeamStats> TeamStats { get; set; }
        public List<Trophy> Trophies { get; set; }
        public Manager()
        {
            TeamStats = new List<TeamStats>();
            Trophies = new List<Trophy>();
            ChangeTeam(League.UserTeam);
        }
        public TeamStats GetCareerStat()
        {
            TeamStats stat = new TeamStats(StatType.Season, 0);
            foreach (TeamStats s in TeamStats)
            {
                stat += s;
            }
            return stat;
        }
        /// <summary>
        /// Results always go to the newest entry, that is, the current team and year.
        /// </summary>
        public void AddWin()
        {
            TeamStats.Last().Win++;
        }
        public void AddLoss()
        {
            TeamStats.Last().Loss++;
        }
        public void AddOTL()
        {
            TeamStats.Last().OTL++;
        }
        public void ChangeTeam(Team team)
        {
            var stat = new TeamStats(StatType.Season, team.ID);
            stat.TeamId = team.ID;
            stat.Year = League.Year;
            TeamStats.Add(stat);
        }
    }
}
