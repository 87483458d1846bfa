/*
 * Ranks teams and runs season housekeeping on the League's shared static lists (TeamList,
 * SkaterList, GoalieList, DayList). Each ranking orders by points descending, then fewer games
 * played, wins, goal differential and shot differential; IsPlayoffContender is the exception and
 * uses only points, wins and goal differential. Standings turns that ordering into league,
 * division or wildcard layouts, and GetPlayoffsMatchup feeds the wildcard layout to the
 * major-league Playoffs. The housekeeping methods move players between teams, the free-agent pool
 * and Retired. Sim advances DayID through DayList and starts a new year once the schedule runs
 * out.
 */
using Hockey_Legacy_2.Enumerable;
using HLMCore.Model;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
    public static partial class League
    {
        /// <summary>
        /// Builds a new list on each call and never modifies the teams argument. Ties on points go
        /// to the team with fewer games played: a team with 60 points in 40 games ranks above one
        /// with 60 points in 42. Teams whose Division is outside 0 to 3 never appear in the
        /// Division or Wildcard layouts.
        /// </summary>
        public static List<Team> Standings(List<Team> teams, StandingType st)
        {
            List<Team> Standings = new List<Team>();

            if (st == StandingType.League)
            {

                foreach (Team t in GetStanding(teams))
                {
                    Standings.Add(t);
                }
            }
            else if (st == StandingType.Division)
            {
                // The output is the four divisions concatenated in order 0, 1, 2, 3, each ranked
                // on its own. A list index is therefore a position within a division only after
                // subtracting the sizes of the earlier divisions.
                foreach (Team t in teams.Where(x => x.Division == 0).OrderByDescending(x => x.Stats.Points).ThenBy(x => x.Stats.GamePlayed).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).ThenByDescending(x => x.Stats.ShotFor - x.Stats.ShotAgainst).ToList())
                {
                    Standings.Add(t);
                }
                foreach (Team t in teams.Where(x => x.Division == 1).OrderByDescending(x => x.Stats.Points).ThenBy(x => x.Stats.GamePlayed).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).ThenByDescending(x => x.Stats.ShotFor - x.Stats.ShotAgainst).ToList())
                {
                    Standings.Add(t);
                }
                foreach (Team t in teams.Where(x => x.Division == 2).OrderByDescending(x => x.Stats.Points).ThenBy(x => x.Stats.GamePlayed).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).ThenByDescending(x => x.Stats.ShotFor - x.Stats.ShotAgainst).ToList())
                {
                    Standings.Add(t);
                }
                foreach (Team t in teams.Where(x => x.Division == 3).OrderByDescending(x => x.Stats.Points).ThenBy(x => x.Stats.GamePlayed).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).ThenByDescending(x => x.Stats.ShotFor - x.Stats.ShotAgainst).ToList())
                {
                    Standings.Add(t);
                }
            }
            else if (st == StandingType.Wildcard)
            {
                // The wildcard layout works in two halves: divisions 0 and 1, then divisions 2 and
                // 3. Each half lists the top three of each division, then every remaining team of
                // both divisions ranked together. With eight teams per division, the result is 3 +
                // 3 + 10, then 3 + 3 + 10, for 32 entries. Each division needs at least three
                // teams, or the fixed-index loops throw ArgumentOutOfRangeException.
                List<Team> otherTeams = new List<Team>();
                List<Team> whtList = teams.Where(x => x.Division == 0).OrderByDescending(x => x.Stats.Points).ThenBy(x => x.Stats.GamePlayed).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).ThenByDescending(x => x.Stats.ShotFor - x.Stats.ShotAgainst).ToList();
                for (int i = 0; i < 3; i++)
                {
                    Standings.Add(whtList[i]);
                }
                for (int i = 3; i < whtList.Count; i++)
                {
                    otherTeams.Add(whtList[i]);
                }
                whtList = teams.Where(x => x.Division == 1).OrderByDescending(x => x.Stats.Points).ThenBy(x => x.Stats.GamePlayed).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).ThenByDescending(x => x.Stats.ShotFor - x.Stats.ShotAgainst).ToList();
                for (int i = 0; i < 3; i++)
                {
                    Standings.Add(whtList[i]);
                }
                for (int i = 3; i < whtList.Count; i++)
                {
                    otherTeams.Add(whtList[i]);
                }

                foreach (Team t in otherTeams.OrderByDescending(x => x.Stats.Points).ThenBy(x => x.Stats.GamePlayed).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).ThenByDescending(x => x.Stats.ShotFor - x.Stats.ShotAgainst).ToList())
                {
                    Standings.Add(t);
                }
                // Resetting this list keeps the second half's remaining teams from mixing with
                // those of divisions 0 and 1.
                otherTeams = new List<Team>();
                whtList = TeamList.Where(x => x.Division == 2).OrderByDescending(x => x.Stats.Points).ThenBy(x => x.Stats.GamePlayed).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).ThenByDescending(x => x.Stats.ShotFor - x.Stats.ShotAgainst).ToList();
                for (int i = 0; i < 3; i++)
                {
                    Standings.Add(whtList[i]);
                }
                for (int i = 3; i < whtList.Count; i++)
                {
                    otherTeams.Add(whtList[i]);
                }
                whtList = TeamList.Where(x => x.Division == 3).OrderByDescending(x => x.Stats.Points).ThenBy(x => x.Stats.GamePlayed).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).ThenByDescending(x => x.Stats.ShotFor - x.Stats.ShotAgainst).ToList();
                for (int i = 0; i < 3; i++)
                {
                    Standings.Add(whtList[i]);
                }
                for (int i = 3; i < whtList.Count; i++)
                {
                    otherTeams.Add(whtList[i]);
                }
                foreach (Team t in otherTeams.OrderByDescending(x => x.Stats.Points).ThenBy(x => x.Stats.GamePlayed).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).ThenByDescending(x => x.Stats.ShotFor - x.Stats.ShotAgainst).ToList())
                {
                    Standings.Add(t);
                }
            }
            return Standings;
        }


        public static void GetPlayoffsMatchup()
        {
            // The major playoffs are seeded from the wildcard layout. When the minor league is
            // disabled, MinorPlayoffs is not reassigned and keeps whatever value it held.
            MajorPlayoffs = new Playoffs(TeamList, StandingType.Wildcard);
            if(GameConfig.MinorLeague)
            {
                MinorPlayoffs = new Playoffs(MinorTeamList, StandingType.Division);
            }
        }

        public static bool IsPlayoffContender(Team t)
        {
            bool IsPlayoff = false;
            int Conf = t.Conference;
            int Div = t.Division;
            // Pairs each division with a partner: 0 with 1, 2 with 3, and 3 with 2. Division 1
            // pairs with 0 through this initial value.
            int OtherDivsison = 0;
            if (Div == 0)
            {
                OtherDivsison = 1;
            }
            if (Div == 2)
            {
                OtherDivsison = 3;
            }
            if (Div == 3)
            {
                OtherDivsison = 2;
            }

            //Conference
            List<Team> exceptList = TeamList.Where(x => x.Conference == Conf).ToList();
            if (TeamList.Where(x => x.Division == Div).OrderByDescending(x => x.Stats.Points).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).Take(3).Contains(t))
            {
                IsPlayoff = true;
            }
            foreach (Team tm in TeamList.Where(x => x.Division == Div).OrderByDescending(x => x.Stats.Points).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).Take(3))
            {
                exceptList.Remove(tm);
            }
            foreach (Team tm in TeamList.Where(x => x.Division == OtherDivsison).OrderByDescending(x => x.Stats.Points).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).Take(3))
            {
                exceptList.Remove(tm);
            }
            // Being in the top five of its own division decides the result. A team outside that
            // group returns false even when it has more points than the fifth team of another
            // division.
            if (TeamList.Where(x => x.Division == Div).OrderByDescending(x => x.Stats.Points).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).Take(5).Contains(t))
            {
                IsPlayoff = true;
            }

            return IsPlayoff;
        }

        /// <summary>
        /// IndexOf is zero-based and compared with &lt;=, so top = 3 accepts indices 0 through 3,
        /// which is four teams. A team absent from TeamList gives -1 and passes for any top of -1
        /// or more.
        /// </summary>
        public static bool IsTopX(Team t, int top)
        {
            return GetLeagueStanding().IndexOf(t) <= top;
        }


        /// <summary>
        /// Uses the same ordering as GetStanding, applied to the whole static TeamList.
        /// </summary>
        public static List<Team> GetLeagueStanding()
        {
            return TeamList.OrderByDescending(x => x.Stats.Points).ThenBy(x => x.Stats.GamePlayed).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).ThenByDescending(x => x.Stats.ShotFor - x.Stats.ShotAgainst).ToList();
        }

        public static List<Team> GetStanding(List<Team> teams)
        {
            return teams.OrderByDescending(x => x.Stats.Points).ThenBy(x => x.Stats.GamePlayed).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).ThenByDescending(x => x.Stats.ShotFor - x.Stats.ShotAgainst).ToList();
        }
        public static void Garbage()
        {
            AutoGeneratedGarbage();

            foreach (Team t in TeamList)
            {
                t.Update();
                t.LineUp.BestLines(true, true, true);
                if (GameConfig.MinorLeague)
                {
                    GetTeam(t.Affiliate).LineUp.BestLines(true, true, true);
                }
            }

            //Retiring UFA bad old garbage to make room for guys who need contract
            var oldGarbage = new List<Player>();
            // A free agent retires if rated 75 or lower, or if aged 34 or more and rated 77 or
            // lower; in both cases Value must be 150 or less. For example, a 35-year-old with
            // Overall 77 and Value 120 retires, while a 30-year-old with Overall 76 stays.
            oldGarbage.AddRange(SkaterList.Where(x => x.TeamID == UFA_TEAM_ID && x.Overall <= 75 && x.Value <= 150));
            oldGarbage.AddRange(SkaterList.Where(x => x.TeamID == UFA_TEAM_ID && x.Age >= 34 && x.Overall <= 77 && x.Value <= 150));
            oldGarbage.AddRange(GoalieList.Where(x => x.TeamID == UFA_TEAM_ID && x.Overall <= 75 && x.Value <= 150));
            oldGarbage.AddRange(GoalieList.Where(x => x.TeamID == UFA_TEAM_ID && x.Age >= 34 && x.Overall <= 77 && x.Value <= 150));
            // A player matching both rules, such as a 34-year-old with Overall 70, is added twice
            // above; Distinct keeps a single entry for Retired.
            oldGarbage = oldGarbage.Distinct().ToList();

            foreach (var g in oldGarbage)
            {
                // RetirementAge is set to the player's current age, so the retirement counts as
                // happening now.
                g.RetirementAge = g.Age;
            }

            Retired.AddRange(oldGarbage);

            // These predicates repeat the selection above and the lists are unchanged in between,
            // so the players removed here are the same ones added to Retired.
            SkaterList.RemoveAll(x => x.TeamID == UFA_TEAM_ID && x.Overall <= 75 && x.Value <= 150);
            GoalieList.RemoveAll(x => x.TeamID == UFA_TEAM_ID && x.Overall <= 75 && x.Value <= 150);
            SkaterList.RemoveAll(x => x.TeamID == UFA_TEAM_ID && x.Age >= 34 && x.Overall <= 77 && x.Value <= 150);
            GoalieList.RemoveAll(x => x.TeamID == UFA_TEAM_ID && x.Age >= 34 && x.Overall <= 77 && x.Value <= 150);


        }

        public static void AutoGeneratedGarbage()
        {
            SkaterList.RemoveAll(x => x.AutoGenerated);
            GoalieList.RemoveAll(x => x.AutoGenerated);
        }

        public static void RemoveOnLineup()
        {
            // Only temporary-contract players currently on a lineup are cleared. ToList evaluates
            // the filter once before any flag changes. Temporary players already off the lineup
            // keep their OnRoster value.
            foreach (Skater s in SkaterList.Where(x => x.Contract != null && x.Contract.Temporary && x.OnLineUp).ToList())
            {
                s.OnLineUp = false;
                s.OnRoster = false;
            }
            foreach (Goalie g in GoalieList.Where(x => x.Contract != null && x.Contract.Temporary && x.OnLineUp).ToList())
            {
                g.OnLineUp = false;
                g.OnRoster = false;
            }
        }

        public static void RemoveOverUFAOnTeam()
        {
            // Players on a team (TeamID below UNSIGNED_RFA_TEAM_ID) whose contract length is zero
            // move to the free-agent pool. Skaters also lose any captaincy; goalies do not. First
            // throws InvalidOperationException when no team in TeamList has the player's TeamID.
            foreach (Skater s in SkaterList.Where(x => x.TeamID < UNSIGNED_RFA_TEAM_ID && x.Contract != null && x.Contract.Lenght == 0).ToList())
            {
                Team t = TeamList.First(x => x.ID == s.TeamID);
                s.ClearCaptain(t);
                if (t.SkaterList.Contains(s))
                {
                    t.Remove(s, true, true);
                }
                s.TeamID = UFA_TEAM_ID;
            }
            foreach (Goalie s in GoalieList.Where(x => x.TeamID < UNSIGNED_RFA_TEAM_ID && x.Contract != null && x.Contract.Lenght == 0).ToList())
            {
                Team t = TeamList.First(x => x.ID == s.TeamID);
                if (t.GoalieList.Contains(s))
                {
                    t.Remove(s, true, true);
                }
                s.TeamID = UFA_TEAM_ID;
            }
            // The second case is players with no contract whose ContractType is UFA; they are
            // released the same way.
            foreach (Skater s in SkaterList.Where(x => x.TeamID < UNSIGNED_RFA_TEAM_ID && x.Contract == null && x.ContractType == ContractType.UFA))
            {
                Team t = TeamList.First(x => x.ID == s.TeamID);
                s.ClearCaptain(t);
                if (t.SkaterList.Contains(s))
                {
                    t.Remove(s, true, true);
                }
                s.TeamID = UFA_TEAM_ID;
            }
            foreach (Goalie g in GoalieList.Where(x => x.TeamID < UNSIGNED_RFA_TEAM_ID && x.Contract == null && x.ContractType == ContractType.UFA))
            {
                Team t = TeamList.First(x => x.ID == g.TeamID);
                if (t.GoalieList.Contains(g))
                {
                    t.Remove(g, true, true);
                }
                g.TeamID = UFA_TEAM_ID;
            }
            // Trade blocks are refreshed only after every release, so each one reflects the final
            // rosters.
            foreach (Team t in TeamList)
            {
               t.TradeBlock.SetTradeBlock();
            }
        }

        public static bool Save(SaveFile saveFile, bool auto)
        {
            // A new SaveUtil is created for each call, and the method returns whatever
            // SaveUtil.Save reports.
            SaveUtil saveUtil = new SaveUtil();
            return saveUtil.Save(saveFile, auto);
        }

        public static bool Save()
        {
            // Performs a manual save of the current SaveFile, with auto set to false.
            return Save(SaveFile, false);
        }


        public static bool SaveChallenge(Challenge challenge, SaveFile saveFile, bool auto)
        {
            // Like Save, this uses a fresh SaveUtil for each call and passes the challenge
            // through.
            SaveUtil saveUtil = new SaveUtil();
            return saveUtil.SaveChallenge(challenge, saveFile, auto);
        }





        /// <summary>
        /// Sims, in DayList order, every unsimmed day whose ID is below id, so the day with that id
        /// itself is not simmed. Example: with DayList IDs 0 to 9 matching their indices, days 0 to
        /// 2 already simmed and id 5, days 3 and 4 are simmed and DayID becomes 5.
        /// </summary>
        public static void Sim(int id)
        {
            int todayId = DayList.IndexOf(Today);
            // LastSimID keeps the requested target even when SimStop ends the run early.
            LastSimID = id;
            foreach (Day g in DayList.Where(x => !x.Simmed && x.ID < id))
            {
                g.Sim();
                todayId = DayList.IndexOf(g);
                // SimStop is checked after each day, so the day just simmed is still counted in
                // todayId.
                if (SimStop)
                {
                    break;
                }
            }
            // DayID advances one position past the last simmed day, or past Today's index when
            // no day was simmed.
            DayID = todayId + 1;

            // A new year starts when DayID passes the last index, or when id exceeds the last
            // day's ID, for example id 10 when the IDs end at 9.
            if (DayID == DayList.Count || id > DayList.Last().ID)
            {
                NewYear();
            }
            // SimStop is cleared at the end, so a stop request only ends the current run.
            SimStop = false;
        }
    }
}
