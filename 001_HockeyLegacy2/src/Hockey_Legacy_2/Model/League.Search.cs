/*
 * Works on the shared static League collections (teams, skaters, goalies, picks, scouts, coaches)
 * to answer standings and player-search queries and to run roster housekeeping. Several methods
 * change contract state in place: SetFreeAgent releases zero-length contracts, SetUnsignedProspect
 * drops negative-length ones, and SetFirstContract marks who has already signed. The GetCustom*
 * methods build new lists from the base collections with CustomPlayer, EditedPlayer,
 * EditedProspect and EditedPick applied, so the base lists themselves are not changed. The
 * generation methods create scouts for the user team and fill empty coaching slots, registering
 * each new object in the league lists as they go.
 */
using Hockey_Legacy_2.Enumerable;
using HLMCore.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
    public static partial class League
    {
        /// <summary>
        /// For a team in a playoff spot, returns how far the best chasing team's maximum possible
        /// points exceed this team's current points, floored at 0. Major teams are compared against
        /// the conference wildcard race and minor teams against their division. Teams outside a
        /// playoff spot get the fixed value 200.
        /// </summary>
        public static int GetMagicNumber(Team t)
        {
            if (!t.IsMinor && t.IsPlayoffSpot())
            {
                // Pairs each division with its partner: 0 with 1, 2 with 3 and 3 with 2. Division
                // 1, and any other value, keeps the default 0.
                int other = 0;
                if (t.Division == 0)
                {
                    other = 1;
                }
                else if (t.Division == 2)
                {
                    other = 3;
                }
                else if (t.Division == 3)
                {
                    other = 2;
                }
                // All three rankings use the same order: points, then fewer games played, wins,
                // goal differential and shot differential.
                List<Team> first = (from x in TeamList
                                    where x.Division == t.Division
                                    orderby x.Stats.Points descending, x.Stats.GamePlayed, x.Stats.Win descending, x.Stats.GF - x.Stats.GA descending, x.Stats.ShotFor - x.Stats.ShotAgainst descending
                                    select x).ToList();
                List<Team> second = (from x in TeamList
                                     where x.Division == other
                                     orderby x.Stats.Points descending, x.Stats.GamePlayed, x.Stats.Win descending, x.Stats.GF - x.Stats.GA descending, x.Stats.ShotFor - x.Stats.ShotAgainst descending
                                     select x).ToList();
                List<Team> third = (from x in TeamList
                                    where x.Conference == t.Conference
                                    orderby x.Stats.Points descending, x.Stats.GamePlayed, x.Stats.Win descending, x.Stats.GF - x.Stats.GA descending, x.Stats.ShotFor - x.Stats.ShotAgainst descending
                                    select x).ToList();
                // Removing the top three of both divisions leaves only the conference's wildcard
                // race. The indexing needs at least three teams in each of the two divisions, or
                // it throws.
                for (int i = 0; i < 3; i++)
                {
                    third.Remove(first[i]);
                    third.Remove(second[i]);
                }
                // After skipping the two wildcard holders, the first chaser is chosen by points
                // per game. This uses integer division, so 1.4 and 1.0 both rank as 1 and keep
                // their standings order. First throws if no team is left.
                Team wildcardSpot = (from x in third.Skip(2).ToList()
                                     orderby x.Stats.GamePlayed == 0 ? 0 : (x.Stats.Points / x.Stats.GamePlayed) descending
                                     select x).First();
                // The chaser's best possible total over 82 games at two points per remaining game.
                // For example, 70 games played and 75 points gives 2 * 12 + 75 = 99, so a team on
                // 90 points gets 9.
                int maxPoints = 2 * (82 - wildcardSpot.Stats.GamePlayed) + wildcardSpot.Stats.Points;
                return Math.Max(0, maxPoints - t.Stats.Points);
            }
            if (t.IsMinor && t.IsPlayoffSpot())
            {
                // In the minor league the chaser is the fifth team in the division standings, so
                // each minor division needs at least five teams.
                Team wildcardSpot = Standings(League.MinorTeamList, StandingType.Division).Where(x => x.Division == t.Division).ToList()[4];
                int maxPoints = 2 * (82 - wildcardSpot.Stats.GamePlayed) + wildcardSpot.Stats.Points;
                return Math.Max(0, maxPoints - t.Stats.Points);
            }
            return 200;
        }

        /// <summary>
        /// Moves each retired player's TeamID to the free-agent pool before emptying Retired.
        /// ReorientingCoaches is emptied as well.
        /// </summary>
        public static void ClearRetired()
        {
            foreach (Player player in Retired)
            {
                player.TeamID = UFA_TEAM_ID;
            }
            Retired.Clear();
            ReorientingCoaches.Clear();
        }

        public static void ClearTradeOffer()
        {
            ThisMonthTradeOffer.Clear();
        }

        /// <summary>
        /// Releases every skater and goalie whose contract length has reached 0 and whose TeamID
        /// matches a team in TeamList. Players whose TeamID matches no team keep their zero-length
        /// contract. When update is true, the player is also removed from the team through
        /// Team.Remove; otherwise only the player's own fields change.
        /// </summary>
        public static void SetFreeAgent(bool update)
        {
            foreach (Skater s in from x in SkaterList
                                 where x.Contract != null && x.Contract.Lenght == 0
                                 select x)
            {
                Team t = (from x in TeamList
                          where x.ID == s.TeamID
                          select x).FirstOrDefault();
                if (t != null)
                {
                    s.TeamID = League.UFA_TEAM_ID;
                    if (update)
                    {
                        t.Remove(s, update, true);
                    }
                    // The contract is dropped and a new asking contract is computed while the
                    // player is already flagged as having had a contract.
                    s.Contract = null;
                    s.HadContract = true;
                    s.GetAskContract();
                }
            }
            // Applies the same release steps to goalies.
            foreach (Goalie s2 in from x in GoalieList
                                  where x.Contract != null && x.Contract.Lenght == 0
                                  select x)
            {
                Team t2 = (from x in TeamList
                           where x.ID == s2.TeamID
                           select x).FirstOrDefault();
                if (t2 != null)
                {
                    s2.TeamID = League.UFA_TEAM_ID;
                    if (update)
                    {
                        t2.Remove(s2, update, true);
                    }
                    s2.Contract = null;
                    s2.HadContract = true;
                    s2.GetAskContract();
                }
            }
        }

        /// <summary>
        /// A negative contract length is treated here as an unsigned prospect, and that contract is
        /// removed entirely. Zero-length contracts are left for SetFreeAgent.
        /// </summary>
        public static void SetUnsignedProspect()
        {
            foreach (Skater s in from x in SkaterList
                                 where x.Contract != null && x.Contract.Lenght < 0
                                 select x)
            {
                s.Contract = null;
            }
            foreach (Goalie s2 in from x in GoalieList
                                  where x.Contract != null && x.Contract.Lenght < 0
                                  select x)
            {
                s2.Contract = null;
            }
        }

        /// <summary>
        /// Sets HadContract for anyone holding a contract of non-zero length (negative included) or
        /// aged 24 or older. The flag is only ever set, never cleared, and a player under 24
        /// without a contract is left unchanged.
        /// </summary>
        public static void SetFirstContract()
        {
            foreach (Skater s in from x in SkaterList
                                 where (x.Contract != null && x.Contract.Lenght != 0) || x.Age >= 24
                                 select x)
            {
                s.HadContract = true;
            }
            foreach (Goalie s2 in from x in GoalieList
                                  where (x.Contract != null && x.Contract.Lenght != 0) || x.Age >= 24
                                  select x)
            {
                s2.HadContract = true;
            }
        }

        /// <summary>
        /// Replaces a null RookieList or Notifications with an empty list so later code can add to
        /// them without null checks. Existing lists are kept.
        /// </summary>
        public static void Validate()
        {
            if (RookieList == null)
            {
                RookieList = new List<Rookie>();
            }
            if (Notifications == null)
            {
                Notifications = new List<Alert>();
            }
        }

        /// <summary>
        /// Returns true only when the player's Value is at least the total Value of the
        /// compensation picks for this salary and length, and team t has cap space for the full
        /// salary. For example, picks worth 30 and 20 sum to 50, so a player of value 60 matches if
        /// t.CapSpace &gt;= c.Salary. A null compensation list always gives false.
        /// </summary>
        public static bool MatchOfferSheet(Contract c, Player p, Team t, Team hostileTeam)
        {
            bool result;
            int value = p.Value;
            List<Pick> firstRound = League.RFACompensation(c.Salary, c.Lenght, hostileTeam);
            if (firstRound != null)
            {
                // An empty pick list counts as 0, so the cap-space test alone then decides.
                int firstRoundValue = (firstRound.Count == 0) ? 0 : firstRound.Sum((x) => x.Value);
                if ((value >= firstRoundValue) && (t.CapSpace >= c.Salary))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        public static List<Skater> Search(Country? country, Position[] position, Handed? handed, PlayerType? playertype, Potential? potential, Motivation? motivation, int ageMin, int ageMax, int overallMin, int overallMax, int salaryMin, int salaryMax, int lenghtMin, int lenghtMax, int minDefense, int maxDefense, int minOffense, int maxOffense, Motivation? injury, Motivation? discipline)
        {
            List<Skater> result = new List<Skater>();
            result = (from x in SkaterList
                      where !x.AutoGenerated && (country == null || x.Country == country.Value) && (position == null || position.Count((y) => y == x.Position) > 0) && (playertype == null || x.PlayerType == playertype.Value) && (handed == null || x.Handed == handed.Value) && (potential == null || x.Potential == potential.Value) && ((motivation == null) || (x.Motivation == motivation.Value)) && ((discipline == null) || (x.Discipline == discipline.Value)) && ((injury == null) || (x.InjuryResistance == (int)injury.Value - 1)) && x.Age >= ageMin && (ageMax <= 0 || x.Age <= ageMax) && x.Overall >= overallMin && (overallMax <= 0 || x.Overall <= overallMax) && x.Offense >= minOffense && (maxOffense <= 0 || x.Offense <= maxOffense) && x.Defense >= minDefense && (maxDefense <= 0 || x.Defense <= maxDefense)
                      select x).ToList();
            // The contract filter runs only if one of the four salary and length bounds is
            // non-zero. Otherwise players with and without contracts are all returned, highest
            // Overall first. For example, lenghtMin 2 with the rest 0 keeps only skaters under
            // contract with a length of at least 2.
            if (salaryMin == 0 && salaryMax == 0 && lenghtMin == 0 && lenghtMax == 0)
            {
                return (from x in result
                        orderby x.Overall descending
                        select x).ToList();
            }
            // Once the contract filter runs, skaters with no contract or with a length of 0 or
            // less are excluded.
            result = (from x in result
                      where x.Contract != null && x.Contract.Salary >= salaryMin && (salaryMax <= 0 || x.Contract.Salary <= salaryMax) && x.Contract.Lenght > 0 && x.Contract.Lenght >= lenghtMin && (lenghtMax <= 0 || x.Contract.Lenght <= lenghtMax)
                      select x).ToList();
            return (from x in result
                    orderby x.Overall descending
                    select x).ToList();
        }

        /// <summary>
        /// Goalie counterpart of the skater search, without position, player type, offense or
        /// defense filters. The same null and non-positive-maximum conventions apply.
        /// </summary>
        public static List<Goalie> Search(Country? country, Handed? handed, Potential? potential, Motivation? motivation, int ageMin, int ageMax, int overallMin, int overallMax, int salaryMin, int salaryMax, int lenghtMin, int lenghtMax, Motivation? injury, Motivation? discipline)
        {
            List<Goalie> result = new List<Goalie>();
            result = (from x in GoalieList
                      where !x.AutoGenerated && (country == null || x.Country == country.Value) && (potential == null || x.Potential == potential.Value) && (handed == null || x.Handed == handed.Value) && ((motivation == null) || (x.Motivation == motivation.Value)) && ((discipline == null) || (x.Discipline == discipline.Value)) && ((injury == null) || (x.InjuryResistance == (int)injury.Value - 1)) && x.Age >= ageMin && (ageMax <= 0 || x.Age <= ageMax) && x.Overall >= overallMin && (overallMax <= 0 || x.Overall <= overallMax)
                      select x).ToList();
            if (salaryMin == 0 && salaryMax == 0 && lenghtMin == 0 && lenghtMax == 0)
            {
                return (from x in result
                        orderby x.Overall descending
                        select x).ToList();
            }
            // There is no separate positive-length test here; only lenghtMin bounds the length
            // from below.
            result = (from x in result
                      where x.Contract != null && x.Contract.Salary >= salaryMin && (salaryMax <= 0 || x.Contract.Salary <= salaryMax) && x.Contract.Lenght >= lenghtMin && (lenghtMax <= 0 || x.Contract.Lenght <= lenghtMax)
                      select x).ToList();
            return (from x in result
                    orderby x.Overall descending
                    select x).ToList();
        }

        /// <summary>
        /// Skaters come first, then goalies, and each list already carries the custom additions and
        /// edits.
        /// </summary>
        public static List<Player> GetCustomPlayerList()
        {
            List<Player> tempList = GetCustomSkaterList().ToList<Player>();
            tempList.AddRange(GetCustomGoalieList().ToList<Player>());
            return tempList;
        }

        /// <summary>
        /// Starts from a copy of SkaterList so the league's own list is not changed. Custom
        /// non-goalie players are appended only when their ID is not already in SkaterList. Then
        /// each edited non-goalie replaces the entry with the same ID, including appended customs,
        /// with a Copy of itself. Edited players with no matching ID are ignored, and only the
        /// first entry with a given ID is replaced.
        /// </summary>
        public static List<Skater> GetCustomSkaterList()
        {
            List<Skater> tempList = SkaterList.ToList();
            foreach (Player player in CustomPlayer)
            {
                if (player.Position != Hockey_Legacy_2.Enumerable.Position.G)
                {
                    // Any custom player whose position is not G must be a Skater, or this cast
                    // throws.
                    Skater tempPlayer = (Skater)player;
                    if ((from x in SkaterList
                         where x.ID == tempPlayer.ID
                         select x).Count<Skater>() == 0)
                    {
                        tempList.Add(tempPlayer);
                    }
                }
            }
            foreach (Player player in EditedPlayer)
            {
                if (player.Position != Hockey_Legacy_2.Enumerable.Position.G)
                {
                    Skater tempPlayer2 = (from x in tempList
                                          where x.ID == player.ID
                                          select x).FirstOrDefault();
                    if (tempPlayer2 != null)
                    {
                        tempList[tempList.IndexOf(tempPlayer2)] = (Skater)player.Copy();
                    }
                }
            }
            return tempList;
        }

        /// <summary>
        /// Applies the same replace-by-ID step to GeneratedRookieList using EditedProspect. No new
        /// rookies are added.
        /// </summary>
        public static List<Rookie> GetCustomGeneratedRookieList()
        {
            List<Rookie> tempList = GeneratedRookieList.ToList();
            foreach (Rookie player in EditedProspect)
            {
                Rookie tempPlayer = (from x in tempList
                                     where x.ID == player.ID
                                     select x).FirstOrDefault();
                if (tempPlayer != null)
                {
                    tempList[tempList.IndexOf(tempPlayer)] = (Rookie)player.Copy();
                }
            }
            return tempList;
        }

        /// <summary>
        /// Mirrors GetCustomSkaterList, limited to players at position G.
        /// </summary>
        public static List<Goalie> GetCustomGoalieList()
        {
            List<Goalie> tempList = GoalieList.ToList();
            foreach (Player player in CustomPlayer)
            {
                if (player.Position == Hockey_Legacy_2.Enumerable.Position.G)
                {
                    Goalie tempPlayer = (Goalie)player;
                    if ((from x in GoalieList
                         where x.ID == tempPlayer.ID
                         select x).Count<Goalie>() == 0)
                    {
                        tempList.Add(tempPlayer);
                    }
                }
            }
            foreach (Player player in EditedPlayer)
            {
                if (player.Position == Hockey_Legacy_2.Enumerable.Position.G)
                {
                    Goalie tempPlayer2 = (from x in tempList
                                          where x.ID == player.ID
                                          select x).FirstOrDefault();
                    if (tempPlayer2 != null)
                    {
                        tempList[tempList.IndexOf(tempPlayer2)] = (Goalie)player.Copy();
                    }
                }
            }
            return tempList;
        }

        /// <summary>
        /// Unlike the player lists, this uses First, so an edited pick whose ID is not in PickList
        /// throws InvalidOperationException.
        /// </summary>
        public static List<Pick> GetCustomPickList()
        {
            List<Pick> tempList = PickList.ToList<Pick>();
            foreach (Pick pick in EditedPick)
            {
                Pick tempPick = (from x in tempList
                                 where x.ID == pick.ID
                                 select x).First<Pick>();
                tempList[tempList.IndexOf(tempPick)] = pick.Copy();
            }
            return tempList;
        }

        /// <summary>
        /// Builds eight scouts for the user team: one High, two Medium, three Poor and two Low
        /// motivation. Each is hired at its asking salary and length and added to both the team and
        /// ScoutList. The user team is looked up with First, so a missing USER_TEAM throws.
        /// </summary>
        public static void GenerateUserScout()
        {
            HLMCore.Model.Scout scout = null;
            List<int> countriesNumbers = new List<int>();
            Team UserTeam = (from x in TeamList
                             where x.ID == USER_TEAM
                             select x).First<Team>();
            // The pool holds 0 to 5 once each, plus two extra random values from 0 to 5, giving
            // eight entries for eight scouts. Every entry is drawn exactly once, so numbers 0 to 4
            // each produce at least one scout.
            for (int p = 0; p < 6; p++)
            {
                countriesNumbers.Add(p);
            }
            countriesNumbers.Add(Generator.Next(0, 6));
            countriesNumbers.Add(Generator.Next(0, 6));
            // New IDs continue from the highest existing scout Id, starting at 1 when ScoutList is
            // empty.
            int scoutId = (ScoutList.Count<HLMCore.Model.Scout>() > 0) ? (from x in ScoutList
                                                                          select x.Id).Max<int>() : 0;
            int num = countriesNumbers[Generator.Next(0, countriesNumbers.Count)];
            // List.Remove takes out only one occurrence, so a duplicated number can still be drawn
            // again later.
            countriesNumbers.Remove(num);
            // A drawn 5 is replaced by a random value from 5 to 8 before the cast to Country.
            if (num == 5)
            {
                num = Generator.Next(5, 9);
            }
            scoutId++;
            scout = HLMCore.Model.Scout.Generate(scoutId, Motivation.High, (Country)num, false);
            scout.Salary = scout.GetAskingSalary();
            scout.Lenght = scout.GetAskingLenght();
            UserTeam.AddScout(scout);
            ScoutList.Add(scout);
            for (int j = 0; j < 2; j++)
            {
                num = countriesNumbers[Generator.Next(0, countriesNumbers.Count)];
                countriesNumbers.Remove(num);
                if (num == 5)
                {
                    num = Generator.Next(5, 9);
                }
                scoutId++;
                scout = HLMCore.Model.Scout.Generate(scoutId, Motivation.Medium, (Country)num, false);
                scout.Salary = scout.GetAskingSalary();
                scout.Lenght = scout.GetAskingLenght();
                UserTeam.AddScout(scout);
                ScoutList.Add(scout);
            }
            for (int k = 0; k < 3; k++)
            {
                num = countriesNumbers[Generator.Next(0, countriesNumbers.Count)];
                countriesNumbers.Remove(num);
                if (num == 5)
                {
                    num = Generator.Next(5, 9);
                }
                scoutId++;
                scout = HLMCore.Model.Scout.Generate(scoutId, Motivation.Poor, (Country)num, false);
                scout.Salary = scout.GetAskingSalary();
                scout.Lenght = scout.GetAskingLenght();
                UserTeam.AddScout(scout);
                ScoutList.Add(scout);
            }
            for (int k = 0; k < 2; k++)
            {
                num = countriesNumbers[Generator.Next(0, countriesNumbers.Count)];
                countriesNumbers.Remove(num);
                if (num == 5)
                {
                    num = Generator.Next(5, 9);
                }
                scoutId++;
                scout = HLMCore.Model.Scout.Generate(scoutId, Motivation.Low, (Country)num, false);
                scout.Salary = scout.GetAskingSalary();
                scout.Lenght = scout.GetAskingLenght();
                UserTeam.AddScout(scout);
                ScoutList.Add(scout);
            }
        }

        /// <summary>
        /// Loads custom coaches first so their hires occupy slots, then fills each team's empty
        /// major slots: index 0 gets a head coach, and 1 and 2 get assistants.
        /// GenerateMinorLeagueCoach and GenerateLeagueCoaches then run, in that order.
        /// </summary>
        public static void GenerateLeagueCoach()
        {
            SetCustomCoaches();
            foreach (Team team in TeamList)
            {
                for (int i = 0; i < 3; i++)
                {
                    List<CoachingGoodness> goodnessOC = new List<CoachingGoodness> 
                    {
                        CoachingGoodness.Amazing,
                        CoachingGoodness.Good,
                        CoachingGoodness.Average
                    };
                    if (team.Coaches[i] == null)
                    {
                        CoachingRole role = (i == 0) ? CoachingRole.MajorHeadCoach : CoachingRole.MajorAssistantCoach;
                        CoachingGoodness goodness;
                        if (role == CoachingRole.MajorHeadCoach)
                        {
                            // Next(0, 20) <= 1 is true for 0 or 1, so a generated head coach is
                            // Amazing 2 times in 20. Otherwise index 1 or 2 gives Good or Average.
                            // Assistants draw evenly from all three.
                            if (League.Generator.Next(0, 20) <= 1)
                            {
                                goodness = CoachingGoodness.Amazing;
                            }
                            else
                            {
                                goodness = goodnessOC[League.Generator.Next(1, goodnessOC.Count)];
                            }
                        }
                        else
                        {
                            goodness = goodnessOC[League.Generator.Next(0, goodnessOC.Count)];
                        }
                        goodnessOC.Remove(goodness);
                        PlayStyle style = (PlayStyle)League.Generator.Next(0, 3);
                        Country country = (League.Generator.Next(0, 2) == 0) ? Hockey_Legacy_2.Enumerable.Country.CAN : Hockey_Legacy_2.Enumerable.Country.USA;
                        // Next excludes its upper bound, so the birth year falls between Year - 60
                        // and Year - 40. Days stop at 28 so every month gives a valid date.
                        int year = League.Generator.Next(League.Year - 60, League.Year - 39);
                        int month = League.Generator.Next(1, 13);
                        int day = League.Generator.Next(1, 29);
                        string[] name = RookieFactory.NameFromCountry(country);
                        HLMCore.Model.Coach coach = new HLMCore.Model.Coach(name[0], name[1], new DateTime(year, month, day), country);
                        coach.GenerateCoach(role, goodness, style);
                        coach.Hire(coach.GetAskingSalary(), coach.GetAskingLenght(), role, team);
                        League.CoachList.Add(coach);
                        team.GetCoachSalaryCapHit();
                        team.GetCoachSalaryCap();
                        // While the team's coach cap hit is at or above its cap, every coach on
                        // the team has their salary cut by 5% and rounded to the nearest integer,
                        // so 1,000,000 becomes 950,000. The loop ends only once the hit drops
                        // below the cap.
                        while (team.GetCoachSalaryCapHit() >= team.GetCoachSalaryCap())
                        {
                            foreach (HLMCore.Model.Coach c in from x in team.Coaches
                                                              where x != null
                                                              select x)
                            {
                                c.Contract.Salary = Convert.ToInt32((float)c.Contract.Salary * 0.95f);
                            }
                        }
                    }
                }
            }
            League.GenerateMinorLeagueCoach();
            League.GenerateLeagueCoaches();
        }

        /// <summary>
        /// Adds every non-null custom coach to CoachList. Employed coaches are rehired on the team
        /// given by TeamId with their existing contract and role, or made to leave when that team
        /// does not exist. When the minor league is off, minor head coaches are not rehired but are
        /// still added with their stored employment.
        /// </summary>
        private static void SetCustomCoaches()
        {
            foreach (HLMCore.Model.Coach coach in from x in CustomsCoaches
                                                  where x != null
                                                  select x)
            {
                if (coach.Employed)
                {
                    if (League.GameConfig.MinorLeague || coach.EmployedRole != CoachingRole.MinorHeadCoach)
                    {
                        Team t = GetTeam(coach.TeamId);
                        if (t == null)
                        {
                            coach.LeaveTeam();
                        }
                        else
                        {
                            CoachingRole role = coach.EmployedRole;
                            coach.Hire(coach.Contract.Salary, coach.Contract.Lenght, role, t);
                        }
                    }
                }
                CoachList.Add(coach);
            }
        }
    }
}
