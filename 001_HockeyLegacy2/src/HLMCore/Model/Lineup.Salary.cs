/*
 * Estimates salary-cap effects of lineup changes and fills empty lineup slots. A player counts as
 * "on roster" only within the position quotas used throughout: 14 forwards, 7 defensemen and 2
 * goalies, picked by descending Overall. WouldBeOnLineup applies those quotas to a hypothetical
 * lineup. The salary methods add each player's on-roster or off-roster cap hit depending on
 * whether the player lands inside a quota. RosterMoveSalaryEstimation and RosterSalaryEstimation
 * start from Team.GetCurrentRosterDailyCap and return a daily figure, while SalaryEstimation
 * scales by League.SeasonDays. GenerateMissingPlayer writes generated players into the -1 slots of
 * the lineup arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Enumerable;
using MathNet.Numerics.Distributions;
namespace HLMCore.Model
{
    public partial class Lineup
    {
        /// <summary>
        /// Returns false for a player without a valid contract; otherwise rebuilds the player's
        /// position group after removing `without` and adding `with`, then compares. Example for
        /// goalies: if the group ends as 80, 75, 70 and the player is 72, the weakest of the top
        /// two is 75, and 75 &lt; 72 is false.
        /// </summary>
        public bool WouldBeOnLineup(Player player, List<Player> without, List<Player> with)
        {
            if (player.HasValidContract())
            {
                if (player.Position == Position.G)
                {
                    // Only the current top two goalies are taken before removals, so removing one
                    // of them leaves a shorter list rather than bringing in the team's third
                    // goalie.
                    var ordered = TeamGoalie.OrderByDescending(x => x.Overall).Take(2).Cast<Player>().ToList();
                    if(without!=null)
                    {
                        // Players are matched by ID, not by reference.
                        ordered.RemoveAll(x => without.Count(t => t.ID == x.ID) > 0);
                    }
                    if (with != null)
                    {
                        // Added players must match the position and hold a valid contract; the
                        // re-sort keeps Take(2) below picking the best two.
                        ordered.AddRange(with.Where(x => x.Position == Position.G && x.HasValidContract()).ToList());
                        ordered = ordered.OrderByDescending(x => x.Overall).ToList();
                    }
                    // When the group fits the quota, the player is accepted whatever their
                    // Overall.
                    if(ordered.Count() <= 2)
                    {
                        return true;
                    }
                    // Strictly greater is required, so tying the weakest starter does not earn a
                    // place.
                    return ordered.Take(2).Min(x => x.Overall) < player.Overall;
                } else if (player.Position == Position.D)
                {
                    // Same steps as for goalies, with a quota of seven defensemen.
                    var ordered = TeamSkater.Where(x => x.Position == Position.D).OrderByDescending(x => x.Overall).Take(7).Cast<Player>().ToList();

                    if (without != null)
                    {
                        ordered.RemoveAll(x => without.Count(t => t.ID == x.ID) > 0);
                    }
                    if (with != null)
                    {
                            ordered.AddRange(with.Where(x => x.Position == Position.D && x.HasValidContract()).ToList());
                            ordered = ordered.OrderByDescending(x => x.Overall).ToList();
                        
                    }
                    if (ordered.Count() <= 7)
                    {
                        return true;
                    }
                    return ordered.Take(7).Min(x => x.Overall) < player.Overall;
                } else
                {
                    // Any skater that is not a defenseman counts as a forward here; the `with`
                    // filter below also excludes goalies.
                    var ordered = TeamSkater.Where(x => x.Position != Position.D).OrderByDescending(x => x.Overall).Take(14).Cast<Player>().ToList();
                    if (without != null)
                    {
                        ordered.RemoveAll(x => without.Count(t => t.ID == x.ID) > 0);
                    }
                    if (with != null)
                    {
                            ordered.AddRange(with.Where(x => x.Position != Position.D && x.Position != Position.G && x.HasValidContract()).ToList());
                            ordered = ordered.OrderByDescending(x => x.Overall).ToList();
                        
                    }
                    if (ordered.Count() <= 14)
                    {
                        return true;
                    }
                    return ordered.Take(14).Min(x => x.Overall) < player.Overall;
                }
            }

            return false;
            
        }

        /// <summary>
        /// Returns 0 for a null list and skips null entries. Within each position, the best players
        /// up to the quota pay the on-roster daily hit and the rest pay the off-roster hit.
        /// Example: with 15 forwards, the first 14 by Overall use GetOnRosterCapHit and the 15th
        /// uses GetOffRosterCapHit.
        /// </summary>
        public int SalaryEstimation(List<Player> players)
        {
            if (players == null)
            {
                return 0;
            }
            // Sorting once before the split works because Where keeps order, so each position list
            // stays in descending Overall.
            players = players.Where(x => x != null).OrderByDescending(x => x.Overall).ToList();
            List<Player> f = players.Where(x => x.Position != Position.D && x.Position != Position.G).ToList();
            List<Player> d = players.Where(x => x.Position == Position.D).ToList();
            List<Player> g = players.Where(x => x.Position == Position.G).ToList();
            int i = 0;
            float cap = 0.0f;
            foreach(var p in f)
            {
                if(i < 14)
                {
                    cap += p.GetOnRosterCapHit();
                } else
                {
                    cap += p.GetOffRosterCapHit();
                }
                i++;
            }
            i = 0;
            foreach(var p in d)
            {
                if (i < 7)
                {
                    cap += p.GetOnRosterCapHit();
                } else
                {
                    cap += p.GetOffRosterCapHit();
                }
                i++;
            }
            i = 0;
            foreach(var p in g)
            {
                if (i < 2)
                {
                    cap += p.GetOnRosterCapHit();
                } else
                {
                    cap += p.GetOffRosterCapHit();
                }
                i++;
            }
            // The daily total is multiplied by the season length; Convert.ToInt32 rounds to the
            // nearest integer, with ties going to the even value.
            return Convert.ToInt32(cap * League.SeasonDays);
        }

        /// <summary>
        /// Both lists must be non-null; null entries inside them are skipped. Each promoted player
        /// swaps their off-roster hit for the on-roster hit, and each demoted player does the
        /// reverse. The result is a daily amount.
        /// </summary>
        public int RosterMoveSalaryEstimation(List<Player> up, List<Player> down)
        {
            float cap = Team.GetCurrentRosterDailyCap();
            foreach(var player in up.Where(x => x != null))
            {
               cap = cap - player.GetOffRosterCapHit() + player.GetOnRosterCapHit();
            }
            foreach (var player in down.Where(x => x != null))
            {
                cap = cap + player.GetOffRosterCapHit() - player.GetOnRosterCapHit();
            }
            return Convert.ToInt32(cap);

        }

        /// <summary>
        /// Simulates players leaving and arriving, each with a retained fraction, and returns the
        /// resulting daily cap. The min lists hold who occupies lineup slots. The over counters
        /// track how many slots each position must refill (positive) or shed (negative).
        /// </summary>
        public int RosterSalaryEstimation(List<Player> playerIn, List<Player> playerOut, List<float> retainIn, List<float> retainOut)
        {
            // The unfiltered list is kept because retainIn is indexed by each player's position in
            // the caller's list, while playerIn is filtered and reordered below.
            List<Player> callerIn = playerIn;
            playerIn = playerIn.Where(x => x.HasValidContract()).OrderByDescending(x => x.Overall).ToList();
            float cap = Team.GetCurrentRosterDailyCap();
            List<Player> minF = new List<Player>();
            List<Player> minD = new List<Player>();
            List<Player> minC = new List<Player>();
            List<Player> fillF = new List<Player>();
            List<Player> fillD = new List<Player>();
            List<Player> fillC = new List<Player>();
            int overF = 0;
            int overD = 0;
            int overC = 0;
            // Null slots in the lineup arrays are skipped, so a partly filled lineup starts with
            // shorter min lists.
            foreach (Skater fwd in Forwards)
            {
                if (fwd != null)
                {
                    minF.Add(fwd);
                }
            }
            foreach (Skater def in Defenses)
            {
                if (def != null)
                {
                    minD.Add(def);
                }
            }
            foreach (Goalie def in Goalies)
            {
                if (def != null)
                {
                    minC.Add(def);
                }
            }
            foreach (var p in playerOut.Where(x => x.HasValidContract()))
            {
                float retain = 0.0f;
                // Retention values are read by the player's place in the caller's list, so they must
                // line up with playerOut. An empty or null list means no retention.
                if (retainOut != null && retainOut.Count > 0)
                {
                    retain = retainOut[playerOut.IndexOf(p)];
                }
                // The outgoing player's full daily hit is removed, less the retained share.
                // Example: a 1000 daily hit with retain 0.25 lowers cap by 750.
                cap = cap - (p.GetDailyCapHit() * (1 - retain));
                if (p.Position != Position.D && p.Position != Position.G)
                {
                    // Only players holding a lineup slot open a vacancy; other departures change
                    // cap but not the counters.
                    if (ForwardsIds.Count(x => x == p.ID) > 0)
                    {
                        minF.Remove(p);
                        overF++;
                    }
                }
                else if (p.Position == Position.D)
                {
                    if (DefensesIds.Count(x => x == p.ID) > 0)
                    {
                        minD.Remove(p);
                        overD++;
                    }
                }
                else
                {
                    if (GoaliesIds.Count(x => x == p.ID) > 0)
                    {
                        minC.Remove(p);
                        overC++;
                    }
                }
            }
            // Incoming players on injury reserve (OnInjuryReserve not 0) are skipped entirely and
            // add nothing to cap. The rest are handled best first, with higher salary breaking
            // ties.
            foreach (var player in playerIn.Where(x => x.HasValidContract() && x.OnInjuryReserve == 0).OrderByDescending(x => x.Overall).ThenByDescending(x => x.Contract.Salary))
            {
                float retain = 0.0f;
                if (retainIn != null && retainIn.Count > 0)
                {
                    // Looked up in callerIn, so retainIn must line up with the list exactly as the
                    // caller passed it.
                    retain = retainIn[callerIn.IndexOf(player)];
                }
                if (player.Position == Position.D)
                {
                    if (minD.Count > 0)
                    {
                        // A tie with the weakest current occupant goes to the newcomer. The min
                        // list grows here, and a negative overD later trims it back.
                        if (player.Overall >= minD.Min(x => x.Overall))
                        {
                            overD--;
                            cap += player.GetOnRosterCapHit() * (1 - retain);
                            minD.Add(player);
                            continue;
                        }
                    }
                    // A player who does not beat anyone is charged off-roster and queued first in
                    // fillD, ahead of the team's own reserves added below.
                    cap += player.GetOffRosterCapHit() * (1 - retain);
                    fillD.Add(player);
                }
                else if (player.Position == Position.G)
                {
                    if (minC.Count > 0)
                    {
                        if (player.Overall >= minC.Min(x => x.Overall))
                        {
                            overC--;
                            cap += player.GetOnRosterCapHit() * (1 - retain);
                            minC.Add(player);
                            continue;
                        }
                    }
                    cap += player.GetOffRosterCapHit() * (1 - retain);
                    fillC.Add(player);
                }
                else
                {
                    if (minF.Count > 0)
                    {
                        if (player.Overall >= minF.Min(x => x.Overall))
                        {
                            overF--;
                            cap += player.GetOnRosterCapHit() * (1 - retain);
                            minF.Add(player);
                            continue;
                        }
                    }
                    cap += player.GetOffRosterCapHit() * (1 - retain);
                    fillF.Add(player);
                }
            }
            // The team's current off-roster skaters with valid contracts are appended after any
            // incoming fill players, defensemen to fillD and everyone else to fillF.
            foreach (var fwd in TeamSkater.Where(x => x != null && x.OnRoster == false && x.HasValidContract()).OrderByDescending(x => x.Overall).ThenByDescending(x => x.Contract.Salary))
            {
                if (fwd.Position == Position.D)
                {
                    fillD.Add(fwd);
                }
                else
                {
                    fillF.Add(fwd);
                }
            }
            foreach (var fwd in TeamGoalie.Where(x => x != null && x.OnRoster == false && x.HasValidContract()).OrderByDescending(x => x.Overall).ThenByDescending(x => x.Contract.Salary))
            {
                fillC.Add(fwd);
            }
            if (overF > 0)
            {
                // The first overF fill players are promoted, charging the difference between their
                // on-roster and off-roster hits. If fewer fill players exist, only those available
                // are moved.
                foreach (Player f in fillF.Take(overF))
                {
                    cap = cap + f.GetOnRosterCapHit() - f.GetOffRosterCapHit();
                }
            }
            else
            {
                // With overF at zero this loop does not run. When negative, the weakest forward
                // (lowest Overall, then lowest salary) is demoted once per extra player. The list
                // is re-sorted on each pass so Last() is always the current weakest.
                for (int k = 0; k < Math.Abs(overF); k++)
                {
                    minF = minF.OrderByDescending(x => x.Overall).ThenByDescending(x => x.Contract.Salary).ToList();
                    Player fwd = minF.Last();
                    minF.Remove(fwd);
                    cap = cap + fwd.GetOffRosterCapHit() - fwd.GetOnRosterCapHit();
                }
            }
            if (overD > 0)
            {
                foreach (Player d in fillD.Take(overD))
                {
                    cap = cap + d.GetOnRosterCapHit() - d.GetOffRosterCapHit();
                }
            }
            else
            {
                // Same trimming for defensemen: each pass drops the lowest-ranked player and moves
                // their cost back to the off-roster rate.
                for (int k = 0; k < Math.Abs(overD); k++)
                {
                    minD = minD.OrderByDescending(x => x.Overall).ThenByDescending(x => x.Contract.Salary).ToList();
                    Player def = minD.Last();
                    minD.Remove(def);
                    cap = cap + def.GetOffRosterCapHit() - def.GetOnRosterCapHit();
                }
            }
            if (overC > 0)
            {
                foreach (Player c in fillC.Take(overC))
                {
                    cap = cap + c.GetOnRosterCapHit() - c.GetOffRosterCapHit();
                }
            }
            else
            {
                // Same trimming for goalies.
                for (int l = 0; l < Math.Abs(overC); l++)
                {
                    minC = minC.OrderByDescending(x => x.Overall).ThenByDescending(x => x.Contract.Salary).ToList();
                    Player gol = minC.Last();
                    minC.Remove(gol);
                    cap = cap + gol.GetOffRosterCapHit() - gol.GetOnRosterCapHit();
                }
            }
            // The result is a daily cap figure, not multiplied by season days.
            return Convert.ToInt32(cap);
        }

        /// <summary>
        /// Generates at most one forward, one defenseman and one goalie per call. Each is generated
        /// only when available players minus those on roster fall below 12, 6 or 2. Each generated
        /// player goes into the first slot whose ID is -1; if none exists, the player is not placed
        /// in the lineup arrays.
        /// </summary>
        public void GenerateMissingPlayer()
        {
            int TID = TeamId;
            // A minor team's generated players are created under its affiliate's team ID.
            if (Team.IsMinor)
            {
                TID = Team.Affiliate;
            }
            if (GetForwardAvailable() - ForwardOnRoster() < 12)
            {
                Skater forward = GenerateForward(TID);
                int zeroIndex = Array.IndexOf(ForwardsIds, -1);
                if (zeroIndex >= 0)
                {
                    ForwardsIds[zeroIndex] = forward.ID;
                    Forwards[zeroIndex] = forward;
                    // OnLineUp is set only for players placed on a non-minor team.
                    if (!Team.IsMinor)
                    {
                        forward.OnLineUp = true;
                    }
                }
            }
            if (GetDefenseAvailable() - DefenseOnRoster() < 6)
            {
                Skater defense = GenerateDefense(TID);
                int zeroIndex = Array.IndexOf(DefensesIds, -1);
                if (zeroIndex >= 0)
                {
                    DefensesIds[zeroIndex] = defense.ID;
                    Defenses[zeroIndex] = defense;
                    if (!Team.IsMinor)
                    {
                        defense.OnLineUp = true;
                    }
                }
            }
            if (GetGoalieAvailable() - GoalieOnRoster() < 2)
            {
                Goalie goal = GenerateGoalie(TID);
                int zeroIndex = Array.IndexOf(GoaliesIds, -1);
                if (zeroIndex >= 0)
                {
                    GoaliesIds[zeroIndex] = goal.ID;
                    Goalies[zeroIndex] = goal;
                    if (!Team.IsMinor)
                    {
                        goal.OnLineUp = true;
                    }
                }
            }
        }
    }
}
