/*
 * Builds the even-strength part of a team lineup: four forward lines of left wing, center and
 * right wing, and three defense pairs. GetForwardLockCount and GetDefenseLockCount keep the locked
 * slots, reset every other slot to -1 and null, and return how many slots stayed locked.
 * SetPlayerList uses those counts to size the pools of forwards, defensemen and goalies drawn from
 * the team. SetForwards and SetDefenses then fill only slots whose id is still -1, each time
 * taking the candidate with the best FavoritesLineupPosition score for that line and slot and
 * removing it from the list. Candidates left over are passed to SetScratch.
 */
using Hockey_Legacy_2.Enumerable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HLMCore.Model
{
    public partial class Lineup
    {
        /// <summary>
        /// For line i+1, ForwardsIds[i*3] is the left wing, [i*3+1] the center and [i*3+2] the
        /// right wing. Each pick is removed from the list, so a skater lands in at most one slot.
        /// </summary>
        private void SetForwards(List<Hockey_Legacy_2.Model.Skater> forwards)
        {
            if (forwards.Count > 0)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (ForwardsIds[(i * 3) + 1] == -1)
                    {
                        // Because of the >= test, Aggregate keeps the earlier skater on a tie:
                        // with scores 5, 7, 7 the second skater is chosen. The list cannot be
                        // empty here, because of the outer Count check and the break at the end of
                        // each pass.
                        Hockey_Legacy_2.Model.Skater selected = forwards.Aggregate((a, b) => a.FavoritesLineupPosition[i][1] >= b.FavoritesLineupPosition[i][1] ? a : b);
                        SetCenter(i + 1, selected);
                        forwards.Remove(selected);
                    }

                    if (forwards.Count > 0)
                    {
                        // The order of the wings depends on whoever is now first in the list, not
                        // on the center just picked. If that skater is a RW or a right-handed C,
                        // the right wing is filled before the left.
                        if (forwards.First().Position == Position.RW || (forwards.First().Position == Position.C && forwards.First().Handed == Handed.R))
                        {
                            if (ForwardsIds[(i * 3) + 2] == -1)
                            {
                                Hockey_Legacy_2.Model.Skater selected = forwards.Aggregate((a, b) => a.FavoritesLineupPosition[i][2] >= b.FavoritesLineupPosition[i][2] ? a : b);
                                SetRightWing(i + 1, selected);
                                forwards.Remove(selected);
                            }

                            // The Count check is needed because the right-wing pick may have
                            // emptied the list, and Aggregate throws on an empty sequence.
                            if (ForwardsIds[(i * 3)] == -1 && forwards.Count > 0)
                            {
                                Hockey_Legacy_2.Model.Skater selected = forwards.Aggregate((a, b) => a.FavoritesLineupPosition[i][0] >= b.FavoritesLineupPosition[i][0] ? a : b);
                                SetLeftWing(i + 1, selected);
                                forwards.Remove(selected);
                            }
                        }
                        else
                        {
                            if (ForwardsIds[(i * 3)] == -1)
                            {
                                Hockey_Legacy_2.Model.Skater selected = forwards.Aggregate((a, b) => a.FavoritesLineupPosition[i][0] >= b.FavoritesLineupPosition[i][0] ? a : b);
                                SetLeftWing(i + 1, selected);
                                forwards.Remove(selected);
                            }

                            if (ForwardsIds[(i * 3) + 2] == -1 && forwards.Count > 0)
                            {
                                Hockey_Legacy_2.Model.Skater selected = forwards.Aggregate((a, b) => a.FavoritesLineupPosition[i][2] >= b.FavoritesLineupPosition[i][2] ? a : b);
                                SetRightWing(i + 1, selected);
                                forwards.Remove(selected);
                            }
                        }
                    }
                    // Breaking here leaves the open slots of the later lines at -1 when the
                    // forwards run out.
                    if (forwards.Count == 0)
                        break;
                }

                // Anyone not placed in the 12 forward slots goes to SetScratch.
                for (int i = 0; i < forwards.Count(); i++)
                {
                    SetScratch(forwards[i]);
                }
            }
        }

        /// <summary>
        /// For pair i+1, DefensesIds[i*2] is the left defense and [i*2+1] the right. Picks follow
        /// the same best-score, remove-after-pick rule as SetForwards.
        /// </summary>
        private void SetDefenses(List<Hockey_Legacy_2.Model.Skater> defenses)
        {
            if (defenses.Count() > 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    // The second pick of a pair is skipped once the list is empty, so a single
                    // remaining defenseman fills only one slot of the pair.
                    if (defenses.First().Handed == Handed.L)
                    {
                        // When the first remaining defenseman is left-handed, the left slot is
                        // filled first. Otherwise the right slot is filled first.
                        if (DefensesIds[i * 2] == -1)
                        {
                            Hockey_Legacy_2.Model.Skater selected = defenses.Aggregate((a, b) => a.FavoritesLineupPosition[i][0] >= b.FavoritesLineupPosition[i][0] ? a : b);
                            SetLeftDefense(i + 1, selected);
                            defenses.Remove(selected);
                        }
                        if (DefensesIds[(i * 2) + 1] == -1 && defenses.Count > 0)
                        {
                            Hockey_Legacy_2.Model.Skater selected = defenses.Aggregate((a, b) => a.FavoritesLineupPosition[i][1] >= b.FavoritesLineupPosition[i][1] ? a : b);
                            SetRightDefense(i + 1, selected);
                            defenses.Remove(selected);
                        }
                    }
                    else
                    {
                        if (DefensesIds[(i * 2) + 1] == -1)
                        {
                            Hockey_Legacy_2.Model.Skater selected = defenses.Aggregate((a, b) => a.FavoritesLineupPosition[i][1] >= b.FavoritesLineupPosition[i][1] ? a : b);
                            SetRightDefense(i + 1, selected);
                            defenses.Remove(selected);
                        }
                        if (DefensesIds[i * 2] == -1 && defenses.Count > 0)
                        {
                            Hockey_Legacy_2.Model.Skater selected = defenses.Aggregate((a, b) => a.FavoritesLineupPosition[i][0] >= b.FavoritesLineupPosition[i][0] ? a : b);
                            SetLeftDefense(i + 1, selected);
                            defenses.Remove(selected);
                        }
                        
                    }

                    if (defenses.Count == 0)
                        break;
                }

                // Defensemen left after the three pairs go to SetScratch.
                for (int i = 0; i < defenses.Count(); i++)
                {
                    SetScratch(defenses[i]);
                }
            }
        }

        /// <summary>
        /// Besides counting, this clears every unlocked forward slot. It must therefore run before
        /// SetForwards, whose slots are filled only where the id is -1.
        /// </summary>
        private int GetForwardLockCount()
        {
            int flock = 0;
            for (int i = 0; i < ForwardsIds.Length; i++)
            {
                if (IsLocked(Forwards[i]))
                {
                    flock += 1;
                }
                else
                {
                    ForwardsIds[i] = -1;
                    Forwards[i] = null;
                }
            }

            return flock;
        }

        /// <summary>
        /// Same as GetForwardLockCount, for the defense slots: unlocked slots are cleared to -1 and
        /// null.
        /// </summary>
        private int GetDefenseLockCount()
        {
            int dlock = 0;
            for (int i = 0; i < DefensesIds.Length; i++)
            {
                if (IsLocked(Defenses[i]))
                    dlock += 1;
                else
                {
                    DefensesIds[i] = -1;
                    Defenses[i] = null;
                }
            }
            return dlock;
        }

        /// <summary>
        /// Pool sizes leave room past the open slots. With flock 3, Take(11) gives 11 forwards for
        /// the 9 open slots of 12, and 2 end up scratched. With dlock 1, 6 defensemen fill 5 open
        /// slots and 1 is scratched. A negative count makes Take return an empty list.
        /// </summary>
        private (List<Hockey_Legacy_2.Model.Skater>, List<Hockey_Legacy_2.Model.Skater>, List<Hockey_Legacy_2.Model.Goalie>) SetPlayerList(bool reset, bool majorLeague, int flock, int dlock)
        {
            List<Hockey_Legacy_2.Model.Skater> fwds = new List<Hockey_Legacy_2.Model.Skater>();
            List<Hockey_Legacy_2.Model.Skater> defs = new List<Hockey_Legacy_2.Model.Skater>();
            List<Hockey_Legacy_2.Model.Goalie> goalies = new List<Hockey_Legacy_2.Model.Goalie>();

            // In league 0 or the Minor league, the !reset pools are split by OnRoster. majorLeague
            // true takes rostered players, and false takes the rest.
            if (Team.LeagueId == 0 || Team.LeagueId == LeagueId.Minor)
            {
                if (!reset)
                {

                    // Injured players (nonzero OnInjuryReserve) pass only when DiscardInjured is
                    // true. League 0 takes 2 goalies and Minor takes 3. Goalies are not filtered
                    // by locks.
                    goalies = TeamGoalie.Where(x => x.OnRoster == majorLeague && (DiscardInjured || x.OnInjuryReserve == 0)).OrderByDescending(x => x.Overall).Take(Team.LeagueId == 0 ? 2 : 3).ToList();

                    fwds = TeamSkater.Where(x => x.Position != Position.D && IsLocked(x) == false && x.OnRoster == majorLeague && (DiscardInjured || x.OnInjuryReserve == 0)).OrderByDescending(x => x.Overall).ThenByDescending(x => x.Value).Take(14 - flock).ToList();
                    defs = TeamSkater.Where(x => x.Position == Position.D && IsLocked(x) == false && x.OnRoster == majorLeague && (DiscardInjured || x.OnInjuryReserve == 0)).OrderByDescending(x => x.Overall).ThenByDescending(x => x.Value).Take(7 - dlock).ToList();
                }
                else
                {
                    if (majorLeague)
                    {
                        goalies = TeamGoalie.OrderByDescending(x => x.Overall).Take(2).ToList();
                        // On reset, the major-league pool ignores OnRoster and injuries and keeps
                        // only skaters not locked in this lineup.
                        List<Hockey_Legacy_2.Model.Skater> unlocked = TeamSkater.Where(x => IsLocked(x) == false).ToList();
                        Hockey_Legacy_2.Model.Team minor = null;
                        
                        // When the game config enables minor leagues, skaters locked in the
                        // affiliate's even-strength, power-play or penalty-kill lineup stay off
                        // the major-league pool.
                        if (Hockey_Legacy_2.Model.League.GameConfig.MinorLeague && Team.LeagueId == 0)
                        {
                            minor = Team.GetAffiliate();
                            unlocked.RemoveAll(x => minor.LineUp.IsLocked(x) || minor.LineUp.IsPowerPlayLocked(x) || minor.LineUp.IsPenaltyKillLocked(x));
                        }

                        fwds = unlocked.Where(x => x.Position != Position.D).OrderByDescending(x => x.Overall).ThenByDescending(x => x.Value).Take(14 - flock).ToList();
                        defs = unlocked.Where(x => x.Position == Position.D).OrderByDescending(x => x.Overall).ThenByDescending(x => x.Value).Take(7 - dlock).ToList();

                        // The chosen players are taken out of the affiliate's lineup so that no
                        // one sits in both lineups.
                        if (minor != null)
                        {
                            fwds.ForEach(x => minor.LineUp.RemoveFromLineup(x));
                            defs.ForEach(x => minor.LineUp.RemoveFromLineup(x));
                            goalies.ForEach(x => minor.LineUp.RemoveFromLineup(x));
                        }                      
                    }
                    else
                    {
                        // A minor-league reset draws only from players with OnRoster false: 3
                        // goalies, plus the skater pools sized by the lock counts.
                        goalies = TeamGoalie.Where(x => x.OnRoster == false).OrderByDescending(x => x.Overall).Take(3).ToList();

                        fwds = TeamSkater.Where(x => x.Position != Position.D && IsLocked(x) == false && x.OnRoster == false).OrderByDescending(x => x.Overall).ThenByDescending(x => x.Value).Take(14 - flock).ToList();
                        defs = TeamSkater.Where(x => x.Position == Position.D && IsLocked(x) == false && x.OnRoster == false).OrderByDescending(x => x.Overall).ThenByDescending(x => x.Value).Take(7 - dlock).ToList();
                    }
                }
            }
            else
            {
                // In other leagues, the top 2 goalies by Overall are taken with no roster or
                // injury filter, whether or not reset is set.
                goalies = TeamGoalie.OrderByDescending(x => x.Overall).Take(2).ToList();
                if (!reset)
                {

                    // Without reset, only rostered skaters are drawn. No injury filter applies in
                    // this branch.
                    fwds = TeamSkater.Where(x => x.Position != Position.D && IsLocked(x) == false && x.OnRoster == true).OrderByDescending(x => x.Overall).ThenByDescending(x => x.Value).Take(14 - flock).ToList();
                    defs = TeamSkater.Where(x => x.Position == Position.D && IsLocked(x) == false  && x.OnRoster == true).OrderByDescending(x => x.Overall).ThenByDescending(x => x.Value).Take(7 - dlock).ToList();
                }
                else
                {

                    // With reset, every unlocked skater is eligible, whatever its OnRoster value.
                    fwds = TeamSkater.Where(x => x.Position != Position.D && IsLocked(x) == false).OrderByDescending(x => x.Overall).ThenByDescending(x => x.Value).Take(14 - flock).ToList();
                    defs = TeamSkater.Where(x => x.Position == Position.D && IsLocked(x) == false).OrderByDescending(x => x.Overall).ThenByDescending(x => x.Value).Take(7 - dlock).ToList();
                }
            }
            // The tuple order is forwards, defensemen, goalies.
            return (fwds, defs, goalies);
        }
    }
}
