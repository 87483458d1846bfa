/*
 * Works out draft-pick compensation for restricted free agents and applies it when a team signs
 * one, with helpers for trade values and standings. RFACompensationEstimate and RFACompensation
 * share the same salary tiers: each annualizes the offered salary, compares it with fractions of
 * SalaryCap and picks draft picks from the earliest draft year in the league PickList. SignRFA
 * calls RFACompensation for the offering team and makes the offer only when that team owns the
 * picks and their total Value stays within 1.2 times the player's Value. RFAtoUFA,
 * FindClosestPick, ConvertToNeed and GetDivisionStanding stand alone and read the shared static
 * league state (Year, PickList, SalaryCap, UserTeam, SkaterList, GoalieList).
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
        /// Returns the pick of l, within the next two draft years, with the highest Value that
        /// still fits p.Value + low &lt;= high * 1.1, or null if none fits. Example: low 300, high
        /// 1000 gives a limit of 1100, so among values 500, 800 and 900 the 800 pick is chosen (800
        /// + 300 = 1100) and 900 is not. When several picks share the winning value, the first one
        /// in l.PickList order is returned.
        /// </summary>
        private static Pick FindClosestPick(int low, int high, Team l, Team h, int type)
        {
            Pick chosen = null;
            List<int> listeValeur = new List<int>();
            foreach (Pick p in l.PickList.Where(c => c.Year <= Year + 2).OrderBy(y => y.Value))
            {
                if (p.Value + low <= high * 1.1)
                {
                    listeValeur.Add(p.Value);
                }
            }
            // Sorted so that index 0 holds the largest value that fits.
            listeValeur = listeValeur.OrderByDescending(x => x).ToList();
            if (listeValeur.Count > 0)
            {
                chosen = l.PickList.Where(c => c.Year <= Year + 2 && c.Value == listeValeur[0]).ToList()[0];
            }
            return chosen;
        }

        /// <summary>
        /// Maps a potential and position to a fixed code: centers get 200/400/600 from Franchise or
        /// Elite down to Top9, wingers get UFA_TEAM_ID, FOURTH_LINER_VALUE and 500, defensemen get
        /// 800/900/1000, and goalies get 1100 or 1200. Any other potential for a skater leaves 0.
        /// </summary>
        private static int ConvertToNeed(Potential p, Position po)
        {
            int need = 0;
            if (po == Position.C && p != Potential.Bottom9)
            {
                if (p == Potential.Franchise || p == Potential.Elite)
                {
                    need = 200;
                }
                else if (p == Potential.Top6)
                {
                    need = 400;
                }
                else if (p == Potential.Top9)
                {
                    need = 600;
                }
            }
            else if ((po == Position.LW || po == Position.RW) && p != Potential.Bottom9)
            {
                if (p == Potential.Franchise || p == Potential.Elite)
                {
                    need = UFA_TEAM_ID;
                }
                else if (p == Potential.Top6)
                {
                    need = FOURTH_LINER_VALUE;
                }
                else if (p == Potential.Top9)
                {
                    need = 500;
                }
            }
            else if (p == Potential.Bottom9)
            {
                need = 700;
            }
            else if (po == Position.D)
            {
                if (p == Potential.Franchise || p == Potential.Elite)
                {
                    need = 800;
                }
                else if (p == Potential.Top6)
                {
                    need = 900;
                }
                else if (p == Potential.Top9)
                {
                    need = 1000;
                }
            }
            else if (po == Position.G)
            {
                if (p == Potential.Franchise || p == Potential.Elite || p == Potential.Top6)
                {
                    need = 1100;
                }
                else
                {
                    need = 1200;
                }
            }
            else
            {
                need = 2000;
            }
            return need;
        }

        /// <summary>
        /// Lists the picks an offer would cost the user's team. It takes them from the league-wide
        /// PickList by original owner, not by current holder, and does not check that they are
        /// still owned. A missing pick adds a null entry instead of being skipped. Salaries below
        /// the lowest tier return an empty list.
        /// </summary>
        public static List<Pick> RFACompensationEstimate(int salary, int year)
        {
            // Annualizes long contracts with integer division, so terms of five years or fewer
            // keep the salary as it is. Example: 6,000,000 over 7 years gives 42,000,000 / 5 =
            // 8,400,000. A year of 0 throws DivideByZeroException.
            salary = Convert.ToInt32((salary * year) / Math.Min(5, year));
            // The earliest draft year still in the league is the base year for every pick
            // requested below.
            int minPickYear = PickList.Min(x => x.Year);
            // Tier bounds as fractions of SalaryCap; index 0 is never read. With a cap of
            // 80,000,000 the bounds are 1,369,360, 2,074,800, 4,149,600, 6,224,400, 8,299,200 and
            // 10,373,600. An annualized 8,400,000 then lands in the fifth tier: two firsts, a
            // second and a third.
            float[] coeffCap = new float[] { 0f, 0.017117f, 0.025935f, 0.051870f, 0.077805f, 0.103740f, 0.129670f };
            List<Pick> usedPicks = new List<Pick>();
            if (salary >= (SalaryCap * coeffCap[1]) && salary < (SalaryCap * coeffCap[2]))
            {
                usedPicks.Add(PickList.FirstOrDefault(x => x.Year == minPickYear && x.Round == 3 && x.Original == UserTeam.ID));
            }
            else if (salary >= (SalaryCap * coeffCap[2]) && salary < (SalaryCap * coeffCap[3]))
            {
                usedPicks.Add(PickList.FirstOrDefault(x => x.Year == minPickYear && x.Round == 2 && x.Original == UserTeam.ID));
            }
            else if (salary >= (SalaryCap * coeffCap[3]) && salary < (SalaryCap * coeffCap[4]))
            {
                usedPicks.Add(PickList.FirstOrDefault(x => x.Year == minPickYear && x.Round == 1 && x.Original == UserTeam.ID));
                usedPicks.Add(PickList.FirstOrDefault(x => x.Year == minPickYear && x.Round == 3 && x.Original == UserTeam.ID));
            }
            else if (salary >= (SalaryCap * coeffCap[4]) && salary < (SalaryCap * coeffCap[5]))
            {
                usedPicks.Add(PickList.FirstOrDefault(x => x.Year == minPickYear && x.Round == 1 && x.Original == UserTeam.ID));
                usedPicks.Add(PickList.FirstOrDefault(x => x.Year == minPickYear && x.Round == 2 && x.Original == UserTeam.ID));
                usedPicks.Add(PickList.FirstOrDefault(x => x.Year == minPickYear && x.Round == 3 && x.Original == UserTeam.ID));
            }
            else if (salary >= (SalaryCap * coeffCap[5]) && salary < (SalaryCap * coeffCap[6]))
            {
                usedPicks.Add(PickList.FirstOrDefault(x => x.Year == minPickYear && x.Round == 1 && x.Original == UserTeam.ID));
                usedPicks.Add(PickList.FirstOrDefault(x => x.Year == (minPickYear + 1) && x.Round == 1 && x.Original == UserTeam.ID));
                usedPicks.Add(PickList.FirstOrDefault(x => x.Year == minPickYear && x.Round == 2 && x.Original == UserTeam.ID));
                usedPicks.Add(PickList.FirstOrDefault(x => x.Year == minPickYear && x.Round == 3 && x.Original == UserTeam.ID));
            }
            else if (salary >= (SalaryCap * coeffCap[6]))
            {
                usedPicks.Add(PickList.FirstOrDefault(x => x.Year == minPickYear && x.Round == 1 && x.Original == UserTeam.ID));
                usedPicks.Add(PickList.FirstOrDefault(x => x.Year == (minPickYear + 1) && x.Round == 1 && x.Original == UserTeam.ID));
                usedPicks.Add(PickList.FirstOrDefault(x => x.Year == (minPickYear + 2) && x.Round == 1 && x.Original == UserTeam.ID));
                usedPicks.Add(PickList.FirstOrDefault(x => x.Year == (minPickYear + 3) && x.Round == 1 && x.Original == UserTeam.ID));
            }
            return usedPicks;

        }

        /// <summary>
        /// Same tiers as RFACompensationEstimate, but it looks only in t.PickList for picks that t
        /// originally owned. It returns null as soon as any required pick is missing. Below the
        /// lowest tier it returns an empty, non-null list, which SignRFA treats as costing nothing.
        /// </summary>
        public static List<Pick> RFACompensation(int salary, int year, Team t)
        {
            salary = Convert.ToInt32((salary * year) / Math.Min(5, year));
            int minPickYear = PickList.Min(x => x.Year);
            float[] coeffCap = new float[] { 0f, 0.017117f, 0.025935f, 0.051870f, 0.077805f, 0.103740f, 0.129670f };
            // Cleared on the first missing pick; every later check in the tier tests it first, so
            // no more picks are added once one is missing.
            bool bOk = true;
            List<Pick> usedPicks = new List<Pick>();
            if (salary >= (SalaryCap * coeffCap[1]) && salary < (SalaryCap * coeffCap[2]))
            {
                if (t.PickList.Where(x => x.Year == minPickYear && x.Round == 3 && x.Original == t.ID).ToList().Count > 0)
                {
                    usedPicks.Add(t.PickList.Where(x => x.Year == minPickYear && x.Round == 3 && x.Original == t.ID).ToList()[0]);
                }
                else
                {
                    bOk = false;
                }
            }
            else if (salary >= (SalaryCap * coeffCap[2]) && salary < (SalaryCap * coeffCap[3]))
            {
                if (t.PickList.Where(x => x.Year == minPickYear && x.Round == 2 && x.Original == t.ID).ToList().Count > 0)
                {
                    usedPicks.Add(t.PickList.Where(x => x.Year == minPickYear && x.Round == 2 && x.Original == t.ID).ToList()[0]);
                }
                else
                {
                    bOk = false;
                }
            }
            else if (salary >= (SalaryCap * coeffCap[3]) && salary < (SalaryCap * coeffCap[4]))
            {
                if (t.PickList.Where(x => x.Year == minPickYear && x.Round == 1 && x.Original == t.ID).ToList().Count > 0)
                {
                    usedPicks.Add(t.PickList.Where(x => x.Year == minPickYear && x.Round == 1 && x.Original == t.ID).ToList()[0]);
                }
                else
                {
                    bOk = false;
                }
                if (bOk && t.PickList.Where(x => x.Year == minPickYear && x.Round == 3 && x.Original == t.ID).ToList().Count > 0)
                {
                    usedPicks.Add(t.PickList.Where(x => x.Year == minPickYear && x.Round == 3 && x.Original == t.ID).ToList()[0]);
                }
                else
                {
                    bOk = false;
                }
            }
            else if (salary >= (SalaryCap * coeffCap[4]) && salary < (SalaryCap * coeffCap[5]))
            {
                if (t.PickList.Where(x => x.Year == minPickYear && x.Round == 1 && x.Original == t.ID).ToList().Count > 0)
                {
                    usedPicks.Add(t.PickList.Where(x => x.Year == minPickYear && x.Round == 1 && x.Original == t.ID).ToList()[0]);
                }
                else
                {
                    bOk = false;
                }
                if (bOk && t.PickList.Where(x => x.Year == minPickYear && x.Round == 2 && x.Original == t.ID).ToList().Count > 0)
                {
                    usedPicks.Add(t.PickList.Where(x => x.Year == minPickYear && x.Round == 2 && x.Original == t.ID).ToList()[0]);
                }
                else
                {
                    bOk = false;
                }
                if (bOk && t.PickList.Where(x => x.Year == minPickYear && x.Round == 3 && x.Original == t.ID).ToList().Count > 0)
                {
                    usedPicks.Add(t.PickList.Where(x => x.Year == minPickYear && x.Round == 3 && x.Original == t.ID).ToList()[0]);
                }
                else
                {
                    bOk = false;
                }
            }
            else if (salary >= (SalaryCap * coeffCap[5]) && salary < (SalaryCap * coeffCap[6]))
            {
                if (t.PickList.Where(x => x.Year == minPickYear && x.Round == 1 && x.Original == t.ID).ToList().Count > 0)
                {
                    usedPicks.Add(t.PickList.Where(x => x.Year == minPickYear && x.Round == 1 && x.Original == t.ID).ToList()[0]);
                }
                else
                {
                    bOk = false;
                }
                if (bOk && t.PickList.Where(x => x.Year == (minPickYear + 1) && x.Round == 1 && x.Original == t.ID).ToList().Count > 0)
                {
                    usedPicks.Add(t.PickList.Where(x => x.Year == (minPickYear + 1) && x.Round == 1 && x.Original == t.ID).ToList()[0]);
                }
                else
                {
                    bOk = false;
                }
                if (bOk && t.PickList.Where(x => x.Year == minPickYear && x.Round == 2 && x.Original == t.ID).ToList().Count > 0)
                {
                    usedPicks.Add(t.PickList.Where(x => x.Year == minPickYear && x.Round == 2 && x.Original == t.ID).ToList()[0]);
                }
                else
                {
                    bOk = false;
                }
                if (bOk && t.PickList.Where(x => x.Year == minPickYear && x.Round == 3 && x.Original == t.ID).ToList().Count > 0)
                {
                    usedPicks.Add(t.PickList.Where(x => x.Year == minPickYear && x.Round == 3 && x.Original == t.ID).ToList()[0]);
                }
                else
                {
                    bOk = false;
                }
            }
            else if (salary >= (SalaryCap * coeffCap[6]))
            {
                if (t.PickList.Where(x => x.Year == minPickYear && x.Round == 1 && x.Original == t.ID).ToList().Count > 0)
                {
                    usedPicks.Add(t.PickList.Where(x => x.Year == minPickYear && x.Round == 1 && x.Original == t.ID).ToList()[0]);
                }
                else
                {
                    bOk = false;
                }
                if (bOk && t.PickList.Where(x => x.Year == (minPickYear + 1) && x.Round == 1 && x.Original == t.ID).ToList().Count > 0)
                {
                    usedPicks.Add(t.PickList.Where(x => x.Year == (minPickYear + 1) && x.Round == 1 && x.Original == t.ID).ToList()[0]);

                }
                else
                {
                    bOk = false;
                }
                if (bOk && t.PickList.Where(x => x.Year == (minPickYear + 2) && x.Round == 1 && x.Original == t.ID).ToList().Count > 0)
                {
                    usedPicks.Add(t.PickList.Where(x => x.Year == (minPickYear + 2) && x.Round == 1 && x.Original == t.ID).ToList()[0]);

                }
                else
                {
                    bOk = false;
                }
                if (bOk && t.PickList.Where(x => x.Year == (minPickYear + 3) && x.Round == 1 && x.Original == t.ID).ToList().Count > 0)
                {
                    usedPicks.Add(t.PickList.Where(x => x.Year == (minPickYear + 3) && x.Round == 1 && x.Original == t.ID).ToList()[0]);

                }
                else
                {
                    bOk = false;
                }
            }           
            // A partly filled list is discarded so that callers see either the full compensation
            // or null.
            if (bOk)
            {
                return usedPicks;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Makes the offer only when the team can pay the full compensation and its picks are worth
        /// no more than 1.2 times the player. Example: a player Value of 1000 allows picks summing
        /// to at most 1200.
        /// </summary>
        public static void SignRFA(Player p, Team t, int salary, int lengt)
        {
            List<Pick> rightOffer = RFACompensation(salary, lengt, t);
            if (rightOffer != null)
            {
                if (rightOffer.Sum(x => x.Value) <= (p.Value * 1.2F))
                {
                    // Console log of the player's last name, the salary as formatted by Conv and
                    // the total pick value.
                    Console.WriteLine("RFA OFFER!! " + p.LastName + " " + Conv.ToString(salary) + " " + rightOffer.Sum(x => x.Value).ToString());
                    p.ContractOffer(new Contract(t.ID, salary, lengt, true, false, true), t);
                }
            }
        }

        /// <summary>
        /// Moves restricted free agents whose contract salary is at least MinSalary to
        /// UNSIGNED_RFA_TEAM_ID with ForcedUFA set and QA cleared. Those below MinSalary are left
        /// unchanged.
        /// </summary>
        public static void RFAtoUFA()
        {
            // ToList takes a snapshot first, so changes made in the loop body cannot change which
            // players the query yields during the loop.
            foreach(Skater p in SkaterList.Where(y => y.IsRFA && !(y.Contract.Salary < MinSalary)).ToList())
            {
                p.ForcedUFA = true;
                p.QA = false;
                p.TeamID = UNSIGNED_RFA_TEAM_ID;
            }
            foreach (Goalie p in GoalieList.Where(y => y.IsRFA && !(y.Contract.Salary < MinSalary)).ToList())
            {
                p.ForcedUFA = true;
                p.QA = false;
                p.TeamID = UNSIGNED_RFA_TEAM_ID;
            }
        }

        /// <summary>
        /// Returns team's 1-based rank among the teams in its division. Ties are broken by fewer
        /// games played, more wins, better goal difference and better shot difference, and teams
        /// still equal keep their input order. If team is not in teams, IndexOf gives -1 and the
        /// result is 0.
        /// </summary>
        public static int GetDivisionStanding(List<Team> teams, Team team)
        {
            return 1 + teams.Where(x => x.Division == team.Division)
                .OrderByDescending(x => x.Stats.Points)
                .ThenBy(x => x.Stats.GamePlayed)
                .ThenByDescending(x => x.Stats.Win)
                .ThenByDescending(x => x.Stats.GF - x.Stats.GA)
                .ThenByDescending(x => x.Stats.ShotFor - x.Stats.ShotAgainst)
                .ToList().IndexOf(team);
        }

    }

}
