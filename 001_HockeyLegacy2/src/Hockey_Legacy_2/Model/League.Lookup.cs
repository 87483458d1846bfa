/*
 * Finds, filters and builds lists from the league-wide static collections, such as players,
 * coaches, scouts, teams, picks and games, and changes league state for injuries, expansion,
 * coaching changes, overseas free agents and switching the user team. Most lookups try several
 * collections in a fixed order and return the first match, or null if there is none. The
 * state-changing methods update both the league lists and the team objects, so they must run in
 * the order they are written. GetFreeAgents feeds GenerateOverseaPlayer, and
 * FindBestCoachAvailable feeds MidSeasonCoachFiring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;

namespace Hockey_Legacy_2.Model
{
    public static partial class League
    {

        /// <summary>
        /// Returns IDs of rookies from country c who are draft-eligible this Year and appear in no
        /// scout's Prospect list, ordered by PointScout descending. With an empty scouts list,
        /// every matching rookie is returned.
        /// </summary>
        private static List<int> GetUnscoutedRookie(List<HLMCore.Model.Scout> scouts, Country c)
        {
            List<int> ret = new List<int>();
	        bool scouted = true;
            foreach (Rookie rookie in RookieList.Where(x => x.PlayingCountry == c && x.DraftEligibility == Year).OrderByDescending(x => x.PointScout))
	        {
		        // Reset for each rookie; the flag only stays true if some scout has this rookie
		        // listed.
		        scouted = false;
	            foreach (HLMCore.Model.Scout scout in scouts)
	            {
	                if (scout.Prospect.Contains(rookie.ID))
	                {
	                    scouted = true;
	                    break;
	                }
	            }
	            if (!scouted)
	            {
	                ret.Add(rookie.ID);
                }
	        }

	        return ret;
        }

        /// <summary>
        /// Only players with a non-null, non-empty injury list are touched. Their injuries are
        /// cleared and OnInjuryReserve is reset to 0 so that no one is left on reserve without an
        /// injury.
        /// </summary>
        public static void ClearInjury()
        {
            foreach (Skater skater in SkaterList.Where(x => x.Injuries != null && x.Injuries.Count > 0))
            {
                skater.Injuries.Clear();
                skater.OnInjuryReserve = 0;
            }
            foreach (Goalie goalie in GoalieList.Where(x => x.Injuries != null && x.Injuries.Count > 0))
            {
                goalie.Injuries.Clear();
                goalie.OnInjuryReserve = 0;
            }
        }

        /// <summary>
        /// Tries the live lookup first. Only if that fails does it read the player back from the
        /// save file, using the season year stored in the RetiredList entry.
        /// </summary>
        public static Player GetPlayerAndRetired(int id)
        {
            Player ret = GetPlayer(id);

            if (ret == null)
            {
                var r = RetiredList.FirstOrDefault(x => x.Id == id);
                if (r != null)
                {
                    ret = SaveFile.GetRetired(r.Year, r.Id);
                }
            }

            return ret;
        }

        /// <summary>
        /// Search order is skaters, goalies, watch list (only when isOnWatchlist is set and the
        /// list exists), rookies, then Retired. The first match wins, so an ID found in an earlier
        /// list hides the same ID in a later one.
        /// </summary>
        public static Player GetPlayer(int id, bool isOnWatchlist = true)
        {
            Player ret = SkaterList.FirstOrDefault(x => x.ID == id);
            if (ret == null)
                ret = GoalieList.FirstOrDefault(x => x.ID == id);
            if (ret == null & isOnWatchlist && WatchList != null)
                ret = WatchList.FirstOrDefault(x => x.ID == id);
            if (ret == null)
                ret = RookieList.FirstOrDefault(x => x.ID == id);
            if (ret == null)
                ret = Retired.FirstOrDefault(x => x.ID == id);
            return ret;
        }

        /// <summary>
        /// The pick ID is read from index 4 of Drafted. The length check skips players whose
        /// Drafted array is too short to hold it. Only active skaters and goalies are searched.
        /// </summary>
        public static Player GetPlayerFromPickId(int id, bool isOnWatchlist = true)
        {
            Player ret = SkaterList.FirstOrDefault(x => x.Drafted.Length >= 5 && x.Drafted[4] == id);
            if (ret == null)
                ret = GoalieList.FirstOrDefault(x => x.Drafted.Length >= 5 && x.Drafted[4] == id);
            return ret;
        }

        /// <summary>
        /// CoachList may be null, in which case only the custom coaches are searched.
        /// </summary>
        public static HLMCore.Model.Coach GetCoach(int id)
        {
            HLMCore.Model.Coach ret = null;

            if (CoachList != null)
            {
                ret = CoachList.FirstOrDefault(x => x.Id == id);
            }
            if (ret == null)
                ret = CustomsCoaches.FirstOrDefault(x => x.Id == id);

            return ret;
        }

        /// <summary>
        /// EditedPlayer takes priority over the live lists. Goalies are checked before skaters.
        /// </summary>
        public static Player GetEditedPlayer(int id)
        {
            Player ret = EditedPlayer.FirstOrDefault(x => x.ID == id);
            if (ret == null)
                ret = GoalieList.FirstOrDefault(x => x.ID == id);
            if (ret == null)
                ret = SkaterList.FirstOrDefault(x => x.ID == id);
            return ret;
        }

        public static Player GetCustomPlayer(int id)
        {
            Player ret = CustomPlayer.FirstOrDefault(x => x.ID == id);
            if (ret == null)
                ret = CustomRookie.FirstOrDefault(x => x.ID == id);
            return ret;
        }

        public static Player GetRetired(int id)
        {
            return Retired.FirstOrDefault(x => x.ID == id);
        }

        public static HLMCore.Model.Coach GetRetiredCoach(int id)
        {
            return RetiredCoaches.FirstOrDefault(x => x.Id == id);
        }

        public static Rookie GetRookie(int id)
        {
            return RookieList.FirstOrDefault(x => x.ID == id);
        }

        public static HLMCore.Model.Scout GetScout(int id)
        {
            return ScoutList.FirstOrDefault(x => x.Id == id);
        }

        public static Pick GetPick(int id)
        {
            return PickList.FirstOrDefault(x => x.ID == id);
        }

        /// <summary>
        /// IDs from 0 to UFA_TEAM_ID are major teams, larger IDs are minor teams, and negative IDs
        /// are international teams. For example, -3 goes straight to InternationalTeams. The minor
        /// lookup returns null when MinorTeamList is null.
        /// </summary>
        public static Team GetTeam(int id)
        {
            if (id >= 0 && id <= UFA_TEAM_ID)
                return TeamList.FirstOrDefault(x => x.ID == id);
            if (id >= 0)
                return MinorTeamList?.FirstOrDefault(x => x.ID == id);
            return InternationalTeams.FirstOrDefault(x => x.ID == id);
        }

        /// <summary>
        /// Same as GetTeam, except that IDs at or above CUSTOM_TEAM_MIN_IDS go to CustomTeamList
        /// instead of the minor list.
        /// </summary>
        public static Team GetTeamAndCustom(int id)
        {
            if (id >= 0 && id <= UFA_TEAM_ID)
                return TeamList.FirstOrDefault(x => x.ID == id);
            if (id >= 0 && id < CUSTOM_TEAM_MIN_IDS)
                return MinorTeamList?.FirstOrDefault(x => x.ID == id);
            if (id >= CUSTOM_TEAM_MIN_IDS)
                return CustomTeamList.FirstOrDefault(x => x.ID == id);
            return InternationalTeams.FirstOrDefault(x => x.ID == id);
        }

        /// <summary>
        /// Major teams are searched before minor teams. The result is null if neither list has the
        /// short city.
        /// </summary>
        public static Team GetTeam(string shortcity)
        {
            var ret = TeamList.FirstOrDefault(x => x.ShortCity == shortcity);
            return ret ?? MinorTeamList?.FirstOrDefault(x => x.ShortCity == shortcity);
        }

        public static List<Skater> GetSkaterList(int teamId)
        {
            return SkaterList.Where(x => x.TeamID == teamId).ToList();
        }

        public static List<Goalie> GetGoalieList(int teamId)
        {
            return GoalieList.Where(x => x.TeamID == teamId).ToList();
        }

        /// <summary>
        /// Builds a new list with skaters first, then goalies.
        /// </summary>
        public static List<Player> GetPlayerList(int teamId)
        {
            List<Player> ret = new List<Player>();
            ret.AddRange(SkaterList.Where(x => x.TeamID == teamId).ToList());
            ret.AddRange(GoalieList.Where(x => x.TeamID == teamId).ToList());
            return ret;
        }

        /// <summary>
        /// Returns a new list, so callers can add to it or remove from it without changing the
        /// league lists. The players themselves are shared.
        /// </summary>
        public static List<Player> GetPlayerList(bool rookie = true)
        {
            List<Player> ret = new List<Player>();
            ret.AddRange(SkaterList);
            ret.AddRange(GoalieList);
            if (rookie)
                ret.AddRange(RookieList);
            return ret;
        }

        /// <summary>
        /// Collects unrestricted free agents plus players on temporary contracts who are not on the
        /// unsigned-RFA team. Each one has GetAskContract called on it as a side effect. The final
        /// sort merges skaters and goalies by Overall, highest first.
        /// </summary>
        public static List<Player> GetFreeAgents()
        {
            List<Player> ret = new List<Player>();
            foreach (Skater skater in SkaterList.Where(x => x.TeamID == UFA_TEAM_ID
                                                         || (x.Contract != null && x.Contract.Temporary && x.TeamID != UNSIGNED_RFA_TEAM_ID))
                                                .OrderByDescending(x => x.Overall))
            {
                skater.GetAskContract();
                ret.Add(skater);
            }
            foreach (Goalie goalie in GoalieList.Where(x => x.TeamID == UFA_TEAM_ID
                                                         || (x.Contract != null && x.Contract.Temporary && x.TeamID != UNSIGNED_RFA_TEAM_ID))
                                                .OrderByDescending(x => x.Overall))
            {
                goalie.GetAskContract();
                ret.Add(goalie);
            }
            return ret.OrderByDescending(x => x.Overall).ToList();
        }

        public static List<HLMCore.Model.Scout> GetScoutFreeAgents()
        {
            // A scout with a salary of zero is treated as unemployed.
            return ScoutList.Where(x => x.Salary == 0).ToList();
        }

        /// <summary>
        /// For a minor team, the search uses the affiliate's ID with an OnInjuryReserve value of
        /// -1. For a major team, it uses the team's own ID with a value of 1. So minor-league
        /// reserve players keep the parent team's TeamID and are told apart only by the -1 flag.
        /// </summary>
        public static List<Player> GetInjuredPlayers(Team team)
        {
            List<Player> ret = new List<Player>();

            int injValue = 1, teamID = team.ID;
            if (team.IsMinor)
            {
                injValue = -1;
                teamID = team.Affiliate;
            }

            foreach (var skater in SkaterList.Where(x => x.TeamID == teamID && x.Injuries.Count > 0 && x.OnInjuryReserve == injValue))
            {
                ret.Add(skater);
            }

            foreach (var goalie in GoalieList.Where(x => x.TeamID == teamID && x.Injuries.Count > 0 && x.OnInjuryReserve == injValue))
            {
                ret.Add(goalie);
            }

            return ret;
        }

        /// <summary>
        /// Only injured players with OnInjuryReserve equal to 0 are returned. Skaters come first,
        /// sorted by last name descending, then goalies sorted the same way.
        /// </summary>
        public static List<Player> GetInjuredPlayersNotIR(Team team)
        {
            List<Player> ret = new List<Player>();

            foreach (var skater in SkaterList.Where(x => x.TeamID == team.ID && x.Injuries.Count > 0 && x.OnInjuryReserve == 0).OrderByDescending(x => x.LastName))
            {
                ret.Add(skater);
            }

            foreach (var goalie in GoalieList.Where(x => x.TeamID == team.ID && x.Injuries.Count > 0 && x.OnInjuryReserve == 0).OrderByDescending(x => x.LastName))
            {
                ret.Add(goalie);
            }

            return ret;
        }

        /// <summary>
        /// Looks for the team's game on the given day: regular season first, then major playoffs,
        /// then minor playoffs only when the minor league is enabled. When countSimmedGame is
        /// false, a game that has already been simulated is reported as no game.
        /// </summary>
        public static Game IsGame(int teamId, Day day, bool countSimmedGame = true)
        {
            Game ret = null;
            // Filters on a ToList snapshot of GameList rather than on the list itself.
            ret = GameList.ToList().FirstOrDefault(x => x.Date == day.Date && (x.Home.ID == teamId || x.Away.ID == teamId));
            if (ret == null && MajorPlayoffs != null)
                ret = MajorPlayoffs.GetGame(teamId, day);

            if (GameConfig.MinorLeague)
            {
                if (ret == null && MinorPlayoffs != null)
                {
                    ret = MinorPlayoffs.GetGame(teamId, day);
                }
            }

            if (ret != null && !countSimmedGame && ret.Simmed)
                return null;
            return ret;
        }

        public static void SetExpansionTeam(Player[] selected)
        {
            #region Set Roster
            Team old = null;
            List<Player> skater = new List<Player>();
            foreach (var item in selected)
            {
                skater.Clear();
                // The old team must be looked up before ForceTrade, while item.TeamID still refers
                // to that team.
                old = GetTeam(item.TeamID);
                skater.Add(item);
                // The one-element skater list is reused for every player; it is cleared at the top
                // of each pass.
                ForceTrade(UserTeam, old, new List<Player>(), skater, new List<Pick>(), new List<Pick>(), null, null);
                item.AddHistory(HistoryTransaction.Expansion, "Drafted by " + UserTeam.City);
            }
            UserTeam.SkaterList.RemoveAll(x => x.AutoGenerated);
            UserTeam.GoalieList.RemoveAll(x => x.AutoGenerated);
            SkaterList.RemoveAll(x => x.TeamID == UserTeam.ID && x.AutoGenerated);
            GoalieList.RemoveAll(x => x.TeamID == UserTeam.ID && x.AutoGenerated);
            UserTeam.SetCaptancy(true);
            UserTeam.GenerateNumber(true);
            #endregion
        }

        /// <summary>
        /// Get the standing for lottery pick
        /// </summary>
        public static List<Team> GetLotteryStanding()
        {
            // Only teams that missed the playoffs are included. They are sorted from worst to best
            // by points, then wins, then goal difference, all ascending.
            return TeamList.Where(x => !x.Playoff).OrderBy(x => x.LotteryHandicap).OrderBy(x => x.Stats.Points).ThenBy(x => x.Stats.Win).ThenBy(x => x.Stats.GF - x.Stats.GA).ToList();
        }

        /// <summary>
        /// Returns the probability that a normal variable with this mean and standard deviation is
        /// at most value. For example, mean 0, sd 1 and value 0 give 0.5.
        /// </summary>
        public static double NormalDistribution(double mean, double sd, double value)
        {
            MathNet.Numerics.Distributions.Normal normal = new MathNet.Numerics.Distributions.Normal(mean, sd);
            return normal.CumulativeDistribution(value);
        }

        /// <summary>
        /// Returns the mean and the sample standard deviation (dividing by n - 1). For example, {2,
        /// 4, 6} gives a mean of 4, a variance of (4 + 0 + 4) / 2 = 4, and an sd of 2. One value
        /// makes the variance NaN; an empty list makes the mean NaN.
        /// </summary>
        public static double[] GetMeanSD(List<float> values)
        {
            //Mean : sum / n
            var mean = values.Sum() / values.Count();
            var variance = (double)values.Select(value => (value - mean) * (value - mean)).Sum() / (values.Count() - 1);
            var sd = Math.Sqrt(variance);

            return new double[] { mean, sd };
        }

        /// <summary>
        /// Looks at the eight lowest-ranked teams in the standings, skipping the user team and
        /// keeping only Contender or Elite teams. It fires the head coach of the first team whose
        /// coach has no current-season record of at least 30 games with that team, or of the first
        /// team with no head coach. Every branch after a firing ends in return or break, so at most
        /// one team changes coaches per call.
        /// </summary>
        public static void MidSeasonCoachFiring()
        {
            List<Team> standing = GetStanding(TeamList);
            standing.Reverse();
            //For each 8 most below team (or, of course, not the user team)
            foreach (Team team in standing.Take(8).ToList().Where(x => x.ID != UserTeam.ID && (x.Status == Status.Contender || x.Status == Status.Elite)))
            {
                var stat = team.HeadCoach?.GetCurrentSeasonStats();
                // When HeadCoach is null, the || short-circuits, so the null stat is never read.
                if (team.HeadCoach == null || (stat.GamePlayed >= 30 && stat.TeamId == team.ID))
                {
                    // The fired coach is kept so the replacement search can exclude him. After
                    // Fire he may count as unemployed and could otherwise be rehired straight
                    // away.
                    var ex = team.HeadCoach;
                    team.HeadCoach?.Fire();
                    if (team.AssociateCoach != null && team.AssociateCoach.Role == HLMCore.Model.CoachingRole.MajorAssistantCoach)
                    {
                        //Promote the associate to head you newly fired
                        team.AssociateCoach.Promote(HLMCore.Model.CoachingRole.MajorHeadCoach, team);
                        // The promotion leaves an assistant slot open, so an assistant is hired
                        // into it if one fits the cap.
                        HLMCore.Model.Coach coach = FindBestCoachAvailable(team, HLMCore.Model.CoachingRole.MajorAssistantCoach, ex);
                        coach?.Hire(coach.GetAskingSalary(), coach.GetAskingLenght(), HLMCore.Model.CoachingRole.MajorAssistantCoach, team);
                        return;
                    }
                    if (team.AssistantCoach != null && team.AssistantCoach.Role == HLMCore.Model.CoachingRole.MajorAssistantCoach)
                    {
                        //Promote the associate to head you newly fired
                        team.AssistantCoach.Promote(HLMCore.Model.CoachingRole.MajorHeadCoach, team);
                        HLMCore.Model.Coach coach = FindBestCoachAvailable(team, HLMCore.Model.CoachingRole.MajorAssistantCoach, ex);
                        coach?.Hire(coach.GetAskingSalary(), coach.GetAskingLenght(), HLMCore.Model.CoachingRole.MajorAssistantCoach, team);
                        return;
                    }
                    //Search for new coach
                    HLMCore.Model.Coach newCoach = FindBestCoachAvailable(team, HLMCore.Model.CoachingRole.MajorHeadCoach, ex);
                    if (newCoach == null)
                    {
                        //Too much asking salary to hire a new head coach, we promote our assistant to be new head coach
                        if (team.AssociateCoach != null)
                        {
                            team.AssociateCoach.Promote(HLMCore.Model.CoachingRole.MajorHeadCoach, team);
                            // FindBestCoachAvailable returns null when no unemployed coach fits
                            // under the cap space, and the following Hire call is then skipped.
                            newCoach = FindBestCoachAvailable(team, HLMCore.Model.CoachingRole.MajorAssistantCoach, ex);
                            // Fills the assistant slot left open by the promotion above.
                            newCoach?.Hire(newCoach.GetAskingSalary(), newCoach.GetAskingLenght(), HLMCore.Model.CoachingRole.MajorAssistantCoach, team);
                            return;
                        }
                        if (team.AssistantCoach != null)
                        {
                            team.AssistantCoach.Promote(HLMCore.Model.CoachingRole.MajorHeadCoach, team);
                            newCoach = FindBestCoachAvailable(team, HLMCore.Model.CoachingRole.MajorAssistantCoach, ex);
                            newCoach?.Hire(newCoach.GetAskingSalary(), newCoach.GetAskingLenght(), HLMCore.Model.CoachingRole.MajorAssistantCoach, team);
                            return;
                        }
                        //If nothing after this, we're up the creek
                        break;
                    }
                    else
                    {
                        //Else, directly hire it
                        newCoach.Hire(newCoach.GetAskingSalary(), newCoach.GetAskingLenght(), HLMCore.Model.CoachingRole.MajorHeadCoach, team);
                        return;
                    }
                }
            }

        }

        /// <summary>
        /// Candidates must be unemployed, hold the requested role, not be butNot, and ask for
        /// strictly less than the team's coach cap space. The best fit to the team's status and
        /// play style wins, then the younger coach, then the higher overall. Returns null when no
        /// one qualifies.
        /// </summary>
        public static HLMCore.Model.Coach FindBestCoachAvailable(Team team, HLMCore.Model.CoachingRole role, HLMCore.Model.Coach butNot = null)
        {
            return CoachList.Where(x => (butNot == null || x.Id != butNot.Id) && !x.Employed && x.Role == role && x.GetAskingSalary() < team.GetCoachCapSpace())
                            .OrderByDescending(x => x.GetMatch(team.Status, team.PlayStyle))
                            .ThenBy(x => x.Age)
                            .ThenByDescending(x => x.Overall)
                            .FirstOrDefault();
        }

        /// <summary>
        /// The roster is stored and flagged active before Load is called.
        /// </summary>
        public static void SetActiveRoster(HLMCore.Model.Roster r)
        {
            ActiveRoster = r;
            r.SetActive(true);
            Load();
        }

        /// <summary>
        /// Generate a player from overseea market
        /// </summary>
        public static void GenerateOverseaPlayer()
        {
            //Chance to spawn an oversea player
            if (Generator.Next(0, UFA_TEAM_ID) <= 20)
            {
                //Get current free agent
                List<Player> ffa = GetFreeAgents().Where(x => x.Overall >= 83).ToList();
                //Counters
                int[] cpt = { ffa.Count(x => x.Position == Position.LW), ffa.Count(x => x.Position == Position.RW), ffa.Count(x => x.Position == Position.C), ffa.Count(x => x.Position == Position.D), ffa.Count(x => x.Position == Position.G) };

                //Get position
                Position pos = (Position)Array.IndexOf(cpt, cpt.Min());
                // Goalies keep HYB; skaters overwrite it in the branches below.
                PlayerType pt = PlayerType.HYB;

                if (pos == Position.D)
                {
                    pt = PlayerType.DFD;
                    // Each of the three defence types is chosen with equal odds.
                    int rnd = Generator.Next(0, 3);
                    if (rnd == 0)
                        pt = PlayerType.TWD;
                    else if (rnd == 1)
                        pt = PlayerType.OFD;
                }
                else if (pos != Position.G)
                {
                    pt = PlayerType.PWF;
                    // Each of the four forward types is chosen with equal odds.
                    int rnd = Generator.Next(0, 4);
                    if (rnd == 0)
                        pt = PlayerType.SNP;
                    else if (rnd == 1)
                        pt = PlayerType.PLM;
                    else if (rnd == 2)
                        pt = PlayerType.TWF;
                }

                // RUS is kept when no branch matches the roll.
                Country country = Country.RUS;
                //Get nationality
                int ctr = Generator.Next(0, 5);
                if (ctr == 0)
                    country = Country.CZE;
                else if (ctr == 1)
                    country = Country.DEU;
                else if (ctr == 2)
                    country = Country.DNK;
                else if (ctr == 3)
                    country = Country.SVK;
                else if (ctr == 0)
                    country = Country.CHE;

                // The birth year is Year minus 27 up to REGRESSION_AGE - 1, because the upper
                // bound of Next is exclusive. The player is created on the UFA team, so
                // GetFreeAgents lists him.
                Player player = GeneratePlayer(UFA_TEAM_ID, pos, pt, country, 86, 2, Potential.Top6, Year - Generator.Next(27, REGRESSION_AGE));
                player.AutoGenerated = false;
                // No contract is attached, leaving him as an unsigned free agent.
                player.Contract = null;
                player.Motivation = Motivation.Exact;
                player.GenerateFace();
                if (player.Position == Position.G)
                    GoalieList.Add((Goalie)player);
                else
                    SkaterList.Add((Skater)player);
            }
        }

        /// <summary>
        /// The user's scouts follow the user to the new team: the list is copied, cleared on the
        /// old team, and given to the new team. The global team IDs, the minor affiliate (when the
        /// minor league is enabled) and the save file's team ID are then updated, followed by the
        /// manager.
        /// </summary>
        public static void ChangeTeam(Team team)
        {
            var oldScoutTeam = UserTeam.ScoutList.ToList();
            UserTeam.ScoutList.Clear();
            UserTeam = team;
            UserTeam.ScoutList = oldScoutTeam;
            USER_TEAM = team.ID;
            if (GameConfig.MinorLeague)
            {
                MINOR_TEAM = team.Affiliate;
                MinorUserTeam = team.GetAffiliate();
            }
            SaveFile.TeamId = team.ID;

            Manager.ChangeTeam(team);

            //Remove all team affected alert for remove expired contract and available RFA
            Notifications.RemoveAll(x => x.IsContract || x.IsInjury || x.IsInjuryHealty || x.IsTrade);

        }

    }
}
