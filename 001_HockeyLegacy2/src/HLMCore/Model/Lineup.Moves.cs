/*
 * Moves players into, out of and between the slots of a team's lineup: the goalie, defense and
 * forward arrays, two power-play and two penalty-kill units, and the lock arrays of those units.
 * Each slot is held twice, as a player object and as an ID in a parallel array where -1 marks an
 * empty slot, and each method here that writes a slot writes both. In the swap and call-up code
 * the index also decides dress status: forwards 0-11 and defensemen 0-5 are passed true to
 * SetOnLineup, higher indices false. The Switch overloads delegate to index-based swap methods,
 * which record each player's special-teams slots by ID first so those slots can be handed on when
 * a player leaves the dressed range. Mouvement and OnInjuryRecovery change the roster as a whole
 * through the private setters and the removal methods.
 */
using Hockey_Legacy_2.Model;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2;
using Hockey_Legacy_2.Enumerable;

namespace HLMCore.Model
{
    public partial class Lineup
    {
        /// <summary>
        /// Reinserts a player returning from injury. A goalie only displaces someone when both
        /// goalie slots are filled. A skater either goes straight to a scratch slot or displaces
        /// the weakest scratched skater of his group. SetTeamList runs at the end on every path,
        /// including when the player was not placed.
        /// </summary>
        public void OnInjuryRecovery(Player player)
        {
            if (player.Position == Position.G)
            {
                var position = 1;
                var g = GetGoalie(2);

                // Goalies are compared only when both slots are filled; with either slot empty the
                // returning goalie is not placed here.
                if (GetGoalie(1) != null && GetGoalie(2) != null)
                {
                    // g becomes the lower-rated goalie and position its zero-based slot; on equal
                    // Overall goalie 2 stays the candidate. SetGoalie takes a one-based line,
                    // hence position + 1 below.
                    if (GetGoalie(1).Overall < GetGoalie(2).Overall)
                    {
                        g = GetGoalie(1);
                        position = 0;
                    }

                    // The comparison is inclusive, so a returning 72 replaces a 72 as well as a
                    // 70.
                    if (player.Overall >= g.Overall)
                    {
                        RemoveGoalieFromLineup(g);
                        SetGoalie(position + 1, (Goalie)player);
                    }
                }
            }
            else
            {
                Skater removethis = null;
                // The scratch list may contain nulls, so every query below filters them out.
                var scratch = GetScratch();
                var isD = player.Position == Position.D;

                // Defensemen compete only with scratched defensemen; with none scratched, the
                // player goes straight to scratch through SetScratch, which uses Defenses[6].
                if (isD)
                {
                    if (scratch.Count(x => x != null && x.Position == Position.D) >= 1)
                    {
                        if (scratch.Count(x => x != null && x.Position == Position.D) > 0)
                        {
                            // Picks the weakest scratched defenseman, ties broken by the higher
                            // salary: among 65 with salary 2, 65 with salary 1 and 70, the first
                            // 65 is chosen.
                            removethis = scratch.Where(x => x != null && x.Position == Position.D).OrderBy(x => x.Overall).ThenByDescending(x => x.Contract.Salary).FirstOrDefault();
                        }
                        else
                        {
                            removethis = scratch.Where(x => x != null).OrderBy(x => x.Overall).ThenByDescending(x => x.Contract.Salary).FirstOrDefault();
                        }
                    }
                    else
                    {
                        SetScratch((Skater)player);
                    }
                }
                else
                {
                    // Forwards need at least two scratched non-defensemen before one is displaced;
                    // with fewer, the player goes to scratch through SetScratch, which uses slot
                    // 12 or 13.
                    if (scratch.Count(x => x != null && x.Position != Position.D) >= 2)
                    {
                        if (scratch.Count(x => x != null && x.Position != Position.D) > 0)
                        {
                            // Same ordering as for defensemen: lowest Overall first, then highest
                            // salary.
                            removethis = scratch.Where(x => x != null && x.Position != Position.D).OrderBy(x => x.Overall).ThenByDescending(x => x.Contract.Salary).FirstOrDefault();
                        }
                        else
                        {
                            removethis = scratch.Where(x => x != null).OrderBy(x => x.Overall).ThenByDescending(x => x.Contract.Salary).FirstOrDefault();
                        }
                    }
                    else
                    {
                        SetScratch((Skater)player);
                    }
                }

                // The displacement happens only if the returning player rates at least as high: a
                // recovering 68 against a scratched 65 swaps them, while a 63 leaves the player
                // unplaced.
                if (removethis != null && player.Overall >= removethis.Overall)
                {
                    if (removethis.Position == Position.D)
                    {
                        RemoveDefenseFromLineup(removethis);
                    }
                    else
                    {
                        RemoveForwardFromLineup(removethis);
                    }
                    // The returning player enters as a scratch, on the roster but not dressed.
                    SetScratch((Skater)player);
                }
            }

            SetTeamList();

            return;
        }

        #region Mouvement
        /// <summary>
        /// Applies call-ups and send-downs. When force is false, the move is applied only if
        /// Verification reports Response.Ok. On failure nothing changes and false is
        /// returned.
        /// </summary>
        public bool Mouvement(List<Player> callUp, List<Player> sendDown, bool update, bool force)
        {
            // force skips the roster check entirely. First throws if no team in League.TeamList
            // has ID equal to TeamId.
            if (force || (Verification.CheckRosterMove(callUp, sendDown, League.TeamList.First(x => x.ID == TeamId)) == Response.Ok))
            {
                // Send-downs run before call-ups, so the call-up loops below search for free slots
                // after the removals.
                foreach (var player in sendDown)
                {
                    if (player.Position == Position.G)
                    {
                        RemoveGoalieFromLineup((Goalie)player);
                    }
                    else if (player.Position == Position.D)
                    {
                        Unlock(player as Skater);

                        RemoveDefenseFromLineup((Skater)player);
                    }
                    else
                    {
                        Unlock(player as Skater);

                        RemoveForwardFromLineup((Skater)player);
                    }

                    RemoveFromPowerPlay(player);
                    RemoveFromPenaltyKill(player);
                }

                // Each call-up takes the first slot whose ID is -1 in his position's array. If
                // none is free, the player is skipped with no error and the method still returns
                // true.
                foreach (var player in callUp)
                {
                    var set = false;
                    // Only players with OnInjuryReserve of 0 get a slot. An injured goalie or
                    // defenseman falls through to the last branch, whose loop also tests
                    // OnInjuryReserve, so no slot is filled.
                    if (player.Position == Position.G && player.OnInjuryReserve == 0)
                    {
                        for (int i = 0; i < GoaliesIds.Length && !set; i++)
                        {
                            if (GoaliesIds[i] == -1)
                            {
                                set = true;
                                Goalies[i] = (Goalie)player;
                                GoaliesIds[i] = player.ID;
                                SetOnRoster(player, true);
                                // Any goalie slot found here is dressed, whatever its index.
                                SetOnLineup(player, true);
                            }
                        }
                    }
                    else if (player.Position == Position.D && player.OnInjuryReserve == 0)
                    {
                        Unlock(player as Skater);

                        for (int i = 0; i < DefensesIds.Length && !set; i++)
                        {
                            if (DefensesIds[i] == -1)
                            {
                                set = true;
                                Defenses[i] = (Skater)player;
                                DefensesIds[i] = player.ID;
                                SetOnRoster(player, true);

                                // Defense indices 0-5 are dressed. A call-up whose first free
                                // index is 3 is dressed; one landing at 6 joins the roster but not
                                // the lineup.
                                SetOnLineup(player, i <= 5);
                            }
                        }
                    }
                    else
                    {
                        Unlock(player as Skater);

                        for (int i = 0; i < ForwardsIds.Length && !set; i++)
                        {
                            if (ForwardsIds[i] == -1 && player.OnInjuryReserve == 0)
                            {
                                set = true;
                                Forwards[i] = (Skater)player;
                                ForwardsIds[i] = player.ID;
                                SetOnRoster(player, true);

                                // Same rule for forwards, with indices 0-11 dressed.
                                SetOnLineup(player, i <= 11);
                            }
                        }
                    }
                    if (League.FakeFacePack != null && string.IsNullOrEmpty(player.FaceId) && Team.LeagueId == 0 && !player.AutoGenerated && player.NeedGeneratedFace)
                    {
                        player.GenerateFace();
                    }
                }

                // Numbers are regenerated once per move, not once per player.
                if (Team.LeagueId == 0 && callUp.Count > 0)
                {
                    Team.GenerateNumber(false);
                }

                if (update)
                {
                    // BestLines runs after all moves, so the lines are rebuilt from the final
                    // roster.
                    BestLines(true, true, true);
                }

                return true;
            }

            // Nothing was changed on this path.
            return false;
        }
        #endregion

        #region Goalies
        /// <summary>
        /// With AutoRotation on, arranges both goalies for the next game and counts the streak;
        /// Goalies[0] and Goalies[1] must both be non-null. bestGoalie is the index of the higher
        /// Overall, or 1 on a tie. In the regular season, while StarterGameStreak is below
        /// StarterGameRotation the better goalie is kept at index 1 and the streak grows; once it
        /// reaches the rotation he moves to index 0 and the streak resets. With rotation 3, calls
        /// at streak 0, 1 and 2 keep him at 1, and the call at 3 puts him at 0 and resets. In
        /// playoffs he goes to index 1 and the streak is untouched.
        /// </summary>
        public void SetStarter()
        {
            if (AutoRotation)
            {
                var bestGoalie = Goalies[0].Overall < Goalies[1].Overall ? 0 : 1;
                if (!League.Today.Playoff)
                {
                    if (StarterGameStreak >= StarterGameRotation)
                    {
                        if (bestGoalie == 1)
                        {
                            SwitchGoalies(Goalies[0], Goalies[1]);
                        }

                        StarterGameStreak = 0;
                    }
                    else
                    {
                        if (bestGoalie == 0)
                        {
                            SwitchGoalies(Goalies[0], Goalies[1]);
                        }

                        StarterGameStreak++;
                    }
                }
                else
                {
                    if (bestGoalie == 0)
                    {
                        SwitchGoalies(Goalies[0], Goalies[1]);
                    }
                }
            }
        }

        /// <summary>
        /// Delegates entirely to SetStarterRotation.
        /// </summary>
        public void SetGoalieRatio()
        {
            SetStarterRotation();
        }
        #endregion

        #region Switch
        /// <summary>
        /// Swaps two skaters of one group, where either may be outside the lineup arrays. Both
        /// players' special-teams indices in all four units are looked up by ID before the swap,
        /// because SwitchDefenses or SwitchForwards clears or moves slots. When both are in the
        /// array, the index swap does all the work. When one is outside, the other's slot is
        /// emptied and then given to him, and he also inherits every power-play and penalty-kill
        /// slot the other held.
        /// </summary>
        public void Switch(Skater one, Skater two)
        {
            // The group is chosen from one's position only; two is looked up in the same array.
            if (one.Position == Position.D)
            {
                var positionOne = System.Array.IndexOf(Defenses, one);
                var positionTwo = System.Array.IndexOf(Defenses, two);
                var powerPlayOne = one == null ? -1 : System.Array.IndexOf(PowerPlayIds, one.ID);
                var penaltyKillOne = one == null ? -1 : System.Array.IndexOf(PenaltyKillIds, one.ID);
                var powerPlayTwoOne = one == null ? -1 : System.Array.IndexOf(PowerPlayIds2, one.ID);
                var penaltyKillTwoOne = one == null ? -1 : System.Array.IndexOf(PenaltyKillIds2, one.ID);
                var powerPlayTwoTwo = two == null ? -1 : System.Array.IndexOf(PowerPlayIds2, two.ID);
                var penaltyKillTwoTwo = two == null ? -1 : System.Array.IndexOf(PenaltyKillIds2, two.ID);
                var powerPlayTwo = two == null ? -1 : System.Array.IndexOf(PowerPlayIds, two.ID);
                var penaltyKillTwo = two == null ? -1 : System.Array.IndexOf(PenaltyKillIds, two.ID);

                SwitchDefenses(positionOne, positionTwo);

                // one is not in Defenses: SwitchDefenses(-1, positionTwo) has just emptied two's
                // slot, so one takes it and is dressed if that index is 0-5.
                if (positionOne == -1)
                {
                    Defenses[positionTwo] = one;
                    DefensesIds[positionTwo] = one.ID;
                    SetOnLineup(one, positionTwo <= 5);

                    // Each special-teams slot two held, in either unit, now goes to one.
                    if (powerPlayTwoTwo >= 0)
                    {
                        PowerPlay2[powerPlayTwoTwo] = one;
                        PowerPlayIds2[powerPlayTwoTwo] = one.ID;
                    }

                    if (penaltyKillTwoTwo >= 0)
                    {
                        PenaltyKill2[penaltyKillTwoTwo] = one;
                        PenaltyKillIds2[penaltyKillTwoTwo] = one.ID;
                    }

                    if (powerPlayTwo >= 0)
                    {
                        PowerPlay[powerPlayTwo] = one;
                        PowerPlayIds[powerPlayTwo] = one.ID;
                    }

                    if (penaltyKillTwo >= 0)
                    {
                        PenaltyKill[penaltyKillTwo] = one;
                        PenaltyKillIds[penaltyKillTwo] = one.ID;
                    }
                }
                else if (positionTwo == -1)
                {
                    // Mirror case: two comes in from outside and takes one's slot and
                    // special-teams places.
                    Defenses[positionOne] = two;
                    DefensesIds[positionOne] = two.ID;
                    SetOnLineup(two, positionOne <= 5);

                    if (powerPlayOne >= 0)
                    {
                        PowerPlay[powerPlayOne] = two;
                        PowerPlayIds[powerPlayOne] = two.ID;
                    }

                    if (penaltyKillOne >= 0)
                    {
                        PenaltyKill[penaltyKillOne] = two;
                        PenaltyKillIds[penaltyKillOne] = two.ID;
                    }

                    if (powerPlayTwoOne >= 0)
                    {
                        PowerPlay2[powerPlayTwoOne] = two;
                        PowerPlayIds2[powerPlayTwoOne] = two.ID;
                    }

                    if (penaltyKillTwoOne >= 0)
                    {
                        PenaltyKill2[penaltyKillTwoOne] = two;
                        PenaltyKillIds2[penaltyKillTwoOne] = two.ID;
                    }
                }
            }
            else
            {
                // Same logic for forwards, with 0-11 as the dressed range.
                var positionOne = System.Array.IndexOf(Forwards, one);
                var positionTwo = System.Array.IndexOf(Forwards, two);
                var powerPlayOne = one == null ? -1 : System.Array.IndexOf(PowerPlayIds, one.ID);
                var penaltyKillOne = one == null ? -1 : System.Array.IndexOf(PenaltyKillIds, one.ID);
                var powerPlayTwoOne = one == null ? -1 : System.Array.IndexOf(PowerPlayIds2, one.ID);
                var penaltyKillTwoOne = one == null ? -1 : System.Array.IndexOf(PenaltyKillIds2, one.ID);
                var powerPlayTwoTwo = two == null ? -1 : System.Array.IndexOf(PowerPlayIds2, two.ID);
                var penaltyKillTwoTwo = two == null ? -1 : System.Array.IndexOf(PenaltyKillIds2, two.ID);
                var powerPlayTwo = two == null ? -1 : System.Array.IndexOf(PowerPlayIds, two.ID);
                var penaltyKillTwo = two == null ? -1 : System.Array.IndexOf(PenaltyKillIds, two.ID);

                SwitchForwards(positionOne, positionTwo);

                if (positionOne == -1)
                {
                    Forwards[positionTwo] = one;
                    ForwardsIds[positionTwo] = one.ID;
                    SetOnLineup(one, positionTwo <= 11);

                    if (powerPlayTwoTwo >= 0)
                    {
                        PowerPlay2[powerPlayTwoTwo] = one;
                        PowerPlayIds2[powerPlayTwoTwo] = one.ID;
                    }

                    if (penaltyKillTwoTwo >= 0)
                    {
                        PenaltyKill2[penaltyKillTwoTwo] = one;
                        PenaltyKillIds2[penaltyKillTwoTwo] = one.ID;
                    }

                    if (powerPlayTwo >= 0)
                    {
                        PowerPlay[powerPlayTwo] = one;
                        PowerPlayIds[powerPlayTwo] = one.ID;
                    }

                    if (penaltyKillTwo >= 0)
                    {
                        PenaltyKill[penaltyKillTwo] = one;
                        PenaltyKillIds[penaltyKillTwo] = one.ID;
                    }
                }
                else if (positionTwo == -1)
                {
                    Forwards[positionOne] = two;
                    ForwardsIds[positionOne] = two.ID;
                    SetOnLineup(two, positionOne <= 11);

                    if (powerPlayOne >= 0)
                    {
                        PowerPlay[powerPlayOne] = two;
                        PowerPlayIds[powerPlayOne] = two.ID;
                    }

                    if (penaltyKillOne >= 0)
                    {
                        PenaltyKill[penaltyKillOne] = two;
                        PenaltyKillIds[penaltyKillOne] = two.ID;
                    }

                    if (powerPlayTwoOne >= 0)
                    {
                        PowerPlay2[powerPlayTwoOne] = two;
                        PowerPlayIds2[powerPlayTwoOne] = two.ID;
                    }

                    if (penaltyKillTwoOne >= 0)
                    {
                        PenaltyKill2[penaltyKillTwoOne] = two;
                        PenaltyKillIds2[penaltyKillTwoOne] = two.ID;
                    }
                }
            }
        }

        /// <summary>
        /// Swaps two positions across both power-play units. A position of 10 or more addresses
        /// PowerPlay2 at that position minus 10. PowerPlayLocked holds both units in one array,
        /// with the second unit starting at 5. Example: posOne 12 with posTwo 1 swaps PowerPlay2[2]
        /// and PowerPlay[1] and exchanges lock entries 7 and 1. A negative position means that
        /// player comes from outside the units: the other position receives him and its lock entry
        /// is reset to -1.
        /// </summary>
        public void SwitchPowerPlay(Skater one, Skater two, int posOne, int posTwo)
        {
            var slotOne = 0;
            var slotTwo = 0;
            // The arrays are chosen before the positions are reduced by 10; in the reverse order
            // every position would resolve to the first unit.
            var arrayOne = posOne >= 10 ? PowerPlay2 : PowerPlay;
            var arrayTwo = posTwo >= 10 ? PowerPlay2 : PowerPlay;
            var arrayOneId = posOne >= 10 ? PowerPlayIds2 : PowerPlayIds;
            var arrayTwoId = posTwo >= 10 ? PowerPlayIds2 : PowerPlayIds;

            if (posOne >= 10)
            {
                posOne -= 10;
                slotOne = 5;
            }
            if (posTwo >= 10)
            {
                posTwo -= 10;
                slotTwo = 5;
            }

            if (posOne >= 0 && posTwo >= 0)
            {
                arrayTwo[posTwo] = one;
                arrayOne[posOne] = two;
                arrayOneId[posOne] = two == null ? -1 : two.ID;
                arrayTwoId[posTwo] = one == null ? -1 : one.ID;

                // Lock entries are exchanged along with the players.
                var swap = PowerPlayLocked[posOne + slotOne];
                PowerPlayLocked[posOne + slotOne] = PowerPlayLocked[posTwo + slotTwo];
                PowerPlayLocked[posTwo + slotTwo] = swap;
            }
            else if (posOne < 0)
            {
                arrayTwo[posTwo] = one;
                arrayTwoId[posTwo] = one == null ? -1 : one.ID;
                PowerPlayLocked[posTwo + slotTwo] = -1;
            }
            else if (posTwo < 0)
            {
                arrayOne[posOne] = two;
                arrayOneId[posOne] = two == null ? -1 : two.ID;
                PowerPlayLocked[posOne + slotOne] = -1;
            }
        }

        /// <summary>
        /// Same scheme as SwitchPowerPlay for the penalty-kill units, except the second unit starts
        /// at lock index 4: posTwo 11 maps to PenaltyKill2[1] and lock entry 5.
        /// </summary>
        public void SwitchPenaltyKill(Skater one, Skater two, int posOne, int posTwo)
        {
            var slotOne = 0;
            var slotTwo = 0;
            var arrayOne = posOne >= 10 ? PenaltyKill2 : PenaltyKill;
            var arrayTwo = posTwo >= 10 ? PenaltyKill2 : PenaltyKill;
            var arrayOneId = posOne >= 10 ? PenaltyKillIds2 : PenaltyKillIds;
            var arrayTwoId = posTwo >= 10 ? PenaltyKillIds2 : PenaltyKillIds;

            if (posOne >= 10)
            {
                posOne -= 10;
                slotOne = 4;
            }
            if (posTwo >= 10)
            {
                posTwo -= 10;
                slotTwo = 4;
            }

            if (posOne >= 0 && posTwo >= 0)
            {
                arrayTwo[posTwo] = one;
                arrayOne[posOne] = two;
                arrayOneId[posOne] = two == null ? -1 : two.ID;
                arrayTwoId[posTwo] = one == null ? -1 : one.ID;

                var swap = PenaltyKillLocked[posOne + slotOne];
                PenaltyKillLocked[posOne + slotOne] = PenaltyKillLocked[posTwo + slotTwo];
                PenaltyKillLocked[posTwo + slotTwo] = swap;
            }
            else if (posOne < 0)
            {
                arrayTwo[posTwo] = one;
                arrayTwoId[posTwo] = one == null ? -1 : one.ID;
                PenaltyKillLocked[posTwo + slotTwo] = -1;
            }
            else if (posTwo < 0)
            {
                arrayOne[posOne] = two;
                arrayOneId[posOne] = two == null ? -1 : two.ID;
                PenaltyKillLocked[posOne + slotOne] = -1;
            }
        }

        /// <summary>
        /// Moves a skater to a given slot. If he is already in the array, the index swap exchanges
        /// him with the occupant; otherwise the occupant's slot is emptied and he takes it. Unlike
        /// the two-skater overload, this one does not hand the occupant's special-teams slots to
        /// the newcomer.
        /// </summary>
        public void Switch(Skater one, int pos)
        {
            if (one.Position == Position.D)
            {
                var positionOne = System.Array.IndexOf(Defenses, one);

                SwitchDefenses(positionOne, pos);

                if (positionOne == -1)
                {
                    Defenses[pos] = one;
                    DefensesIds[pos] = one.ID;
                    SetOnLineup(one, pos <= 5);
                }
            }
            else
            {
                var positionOne = System.Array.IndexOf(Forwards, one);

                SwitchForwards(positionOne, pos);

                if (positionOne == -1)
                {
                    Forwards[pos] = one;
                    ForwardsIds[pos] = one.ID;
                    SetOnLineup(one, pos <= 11);
                }
            }
        }

        /// <summary>
        /// Swaps forward slots by index. -1 on either side only empties the other slot, which is
        /// how Switch makes room for a player coming from outside the array.
        /// </summary>
        public void SwitchForwards(int one, int two)
        {
            var sOne = (Skater)null;
            var sTwo = (Skater)null;

            if (one >= 0)
            {
                sOne = Forwards[one];
            }
            if (two >= 0)
            {
                sTwo = Forwards[two];
            }

            // Indices are captured before the swap, while the IDs still sit at their old
            // positions.
            var powerPlayOne = sOne == null ? -1 : System.Array.IndexOf(PowerPlayIds, sOne.ID);
            var penaltyKillOne = sOne == null ? -1 : System.Array.IndexOf(PenaltyKillIds, sOne.ID);
            var powerPlayTwoOne = sOne == null ? -1 : System.Array.IndexOf(PowerPlayIds2, sOne.ID);
            var penaltyKillTwoOne = sOne == null ? -1 : System.Array.IndexOf(PenaltyKillIds2, sOne.ID);
            var powerPlayTwo = sTwo == null ? -1 : System.Array.IndexOf(PowerPlayIds, sTwo.ID);
            var penaltyKillTwo = sTwo == null ? -1 : System.Array.IndexOf(PenaltyKillIds, sTwo.ID);
            var powerPlayTwoTwo = sTwo == null ? -1 : System.Array.IndexOf(PowerPlayIds2, sTwo.ID);
            var penaltyKillTwoTwo = sTwo == null ? -1 : System.Array.IndexOf(PenaltyKillIds2, sTwo.ID);

            if (one == -1 || two == -1)
            {
                if (one == -1)
                {
                    Forwards[two] = null;
                    ForwardsIds[two] = -1;
                }
                else
                {
                    Forwards[one] = null;
                    ForwardsIds[one] = -1;
                }
            }
            else
            {
                Forwards[two] = sOne;
                Forwards[one] = sTwo;
                ForwardsIds[one] = sTwo == null ? -1 : sTwo.ID;
                ForwardsIds[two] = sOne == null ? -1 : sOne.ID;
                if (sOne != null)
                {
                    SetOnLineup(sOne, two <= 11);
                    // A forward moved past index 11 leaves the dressed lineup, so each
                    // special-teams slot he held in either unit passes to whoever now sits at the
                    // index he left. If that slot is empty, the entry becomes null with ID -1.
                    // Example: with one 3 and two 13, the forward from 3 goes to 13, and the
                    // former extra now at Forwards[3] takes his special-teams places.
                    if (two > 11)
                    {
                        if (powerPlayOne >= 0)
                        {
                            PowerPlay[powerPlayOne] = Forwards[one];
                            PowerPlayIds[powerPlayOne] = ForwardsIds[one];
                        }

                        if (powerPlayTwoOne >= 0)
                        {
                            PowerPlay2[powerPlayTwoOne] = Forwards[one];
                            PowerPlayIds2[powerPlayTwoOne] = ForwardsIds[one];
                        }

                        if (penaltyKillOne >= 0)
                        {
                            PenaltyKill[penaltyKillOne] = Forwards[one];
                            PenaltyKillIds[penaltyKillOne] = ForwardsIds[one];
                        }

                        if (penaltyKillTwoOne >= 0)
                        {
                            PenaltyKill2[penaltyKillTwoOne] = Forwards[one];
                            PenaltyKillIds2[penaltyKillTwoOne] = ForwardsIds[one];
                        }
                    }
                }

                if (sTwo != null)
                {
                    // Mirror case for the player moving from two to one.
                    SetOnLineup(sTwo, one <= 11);
                    if (one > 11)
                    {
                        if (powerPlayTwo >= 0)
                        {
                            PowerPlay[powerPlayTwo] = Forwards[two];
                            PowerPlayIds[powerPlayTwo] = ForwardsIds[two];
                        }

                        if (powerPlayTwoTwo >= 0)
                        {
                            PowerPlay2[powerPlayTwoTwo] = Forwards[two];
                            PowerPlayIds2[powerPlayTwoTwo] = ForwardsIds[two];
                        }

                        if (penaltyKillTwo >= 0)
                        {
                            PenaltyKill[penaltyKillTwo] = Forwards[two];
                            PenaltyKillIds[penaltyKillTwo] = ForwardsIds[two];
                        }

                        if (penaltyKillTwoTwo >= 0)
                        {
                            PenaltyKill2[penaltyKillTwoTwo] = Forwards[two];
                            PenaltyKillIds2[penaltyKillTwoTwo] = ForwardsIds[two];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works on the first power-play unit only. -1 for either index empties the other slot
        /// instead of swapping, and lock entries are not touched.
        /// </summary>
        public void SwitchPowerPlay(int one, int two)
        {
            var sOne = one == -1 ? null : PowerPlay[one];
            var sTwo = two == -1 ? null : PowerPlay[two];

            if (one == -1)
            {
                PowerPlay[two] = null;
                PowerPlayIds[two] = -1;
            }
            else if (two == -1)
            {
                PowerPlay[one] = null;
                PowerPlayIds[one] = -1;
            }
            else
            {
                PowerPlay[two] = sOne;
                PowerPlay[one] = sTwo;
                PowerPlayIds[one] = sTwo == null ? -1 : sTwo.ID;
                PowerPlayIds[two] = sOne == null ? -1 : sOne.ID;
            }
        }

        /// <summary>
        /// Works on the first penalty-kill unit only, with no -1 handling: both indices must be
        /// valid, and lock entries are not touched.
        /// </summary>
        public void SwitchPenaltyKill(int one, int two)
        {
            var sOne = PenaltyKill[one];
            var sTwo = PenaltyKill[two];

            PenaltyKill[two] = sOne;
            PenaltyKill[one] = sTwo;
            PenaltyKillIds[one] = sTwo == null ? -1 : sTwo.ID;
            PenaltyKillIds[two] = sOne == null ? -1 : sOne.ID;
        }

        /// <summary>
        /// Defense counterpart of SwitchForwards, with 0-5 as the dressed range. Only the first
        /// power-play and penalty-kill units are handed on when a defenseman moves past index 5.
        /// </summary>
        public void SwitchDefenses(int one, int two)
        {
            var sOne = (Skater)null;
            var sTwo = (Skater)null;

            if (one >= 0)
            {
                sOne = Defenses[one];
            }
            if (two >= 0)
            {
                sTwo = Defenses[two];
            }

            var powerPlayOne = sOne == null ? -1 : System.Array.IndexOf(PowerPlayIds, sOne.ID);
            var penaltyKillOne = sOne == null ? -1 : System.Array.IndexOf(PenaltyKillIds, sOne.ID);
            var powerPlayTwo = sTwo == null ? -1 : System.Array.IndexOf(PowerPlayIds, sTwo.ID);
            var penaltyKillTwo = sTwo == null ? -1 : System.Array.IndexOf(PenaltyKillIds, sTwo.ID);

            if (one == -1 || two == -1)
            {
                if (one == -1)
                {
                    Defenses[two] = null;
                    DefensesIds[two] = -1;
                }
                else
                {
                    Defenses[one] = null;
                    DefensesIds[one] = -1;
                }
            }
            else
            {
                Defenses[two] = sOne;
                Defenses[one] = sTwo;
                DefensesIds[one] = sTwo == null ? -1 : sTwo.ID;
                DefensesIds[two] = sOne == null ? -1 : sOne.ID;
                if (sOne != null)
                {
                    SetOnLineup(sOne, two <= 5);
                    if (two > 5)
                    {
                        if (powerPlayOne >= 0)
                        {
                            PowerPlay[powerPlayOne] = Defenses[one];
                            PowerPlayIds[powerPlayOne] = DefensesIds[one];
                        }

                        if (penaltyKillOne >= 0)
                        {
                            PenaltyKill[penaltyKillOne] = Defenses[one];
                            PenaltyKillIds[penaltyKillOne] = DefensesIds[one];
                        }
                    }
                }

                if (sTwo != null)
                {
                    SetOnLineup(sTwo, one <= 5);
                    if (one > 5)
                    {
                        if (powerPlayTwo >= 0)
                        {
                            PowerPlay[powerPlayTwo] = Defenses[two];
                            PowerPlayIds[powerPlayTwo] = DefensesIds[two];
                        }

                        if (penaltyKillTwo >= 0)
                        {
                            PenaltyKill[penaltyKillTwo] = Defenses[two];
                            PenaltyKillIds[penaltyKillTwo] = DefensesIds[two];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Goalie version of Switch: indices 0 and 1 count as dressed, and there are no
        /// special-teams slots to carry over.
        /// </summary>
        public void SwitchGoalies(Goalie one, Goalie two)
        {
            var positionOne = System.Array.IndexOf(Goalies, one);
            var positionTwo = System.Array.IndexOf(Goalies, two);

            SwitchGoalies(positionOne, positionTwo);

            if (positionOne == -1)
            {
                Goalies[positionTwo] = one;
                GoaliesIds[positionTwo] = one.ID;

                SetOnLineup(one, positionTwo <= 1);
            }
            else if (positionTwo == -1)
            {
                Goalies[positionOne] = two;
                GoaliesIds[positionOne] = two.ID;

                SetOnLineup(two, positionOne <= 1);
            }
        }

        /// <summary>
        /// Swaps two goalie indices, or with -1 on one side empties the other slot.
        /// </summary>
        public void SwitchGoalies(int one, int two)
        {
            if (one == -1 || two == -1)
            {
                if (one == -1)
                {
                    Goalies[two] = null;
                    GoaliesIds[two] = -1;
                }
                else
                {
                    Goalies[one] = null;
                    GoaliesIds[one] = -1;
                }
            }
            else
            {
                var sOne = Goalies[one];
                var sTwo = Goalies[two];

                Goalies[two] = sOne;
                Goalies[one] = sTwo;
                GoaliesIds[one] = sTwo == null ? -1 : sTwo.ID;
                GoaliesIds[two] = sOne == null ? -1 : sOne.ID;
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Puts a skater in a scratch slot, on the roster but not dressed. A defenseman always goes
        /// to index 6, replacing whatever is there. A forward takes 12 if free, else 13. If both
        /// are taken he gets no slot, although the roster and lineup flags are still set.
        /// </summary>
        private void SetScratch(Skater s)
        {
            if (s.Position == Position.D)
            {
                Defenses[6] = s;
                DefensesIds[6] = s.ID;
            }
            else
            {
                // 0 serves as the "none found" marker, since 0 is never a forward scratch slot.
                var slot = 0;

                if (ForwardsIds[12] == -1)
                {
                    slot = 12;
                }
                else if (ForwardsIds[13] == -1)
                {
                    slot = 13;
                }

                if (slot != 0)
                {
                    Forwards[slot] = s;
                    ForwardsIds[slot] = s.ID;
                }
            }

            SetOnRoster(s, true);
            SetOnLineup(s, false);
        }

        private void SetLeftWing(int line, Skater s)
        {
            var slot = (line - 1) * 3;

            Forwards[slot] = s;
            ForwardsIds[slot] = s.ID;
            SetOnRoster(s, true);
            SetOnLineup(s, true);
        }

        private void SetCenter(int line, Skater s)
        {
            var slot = (line - 1) * 3;

            Forwards[slot + 1] = s;
            ForwardsIds[slot + 1] = s.ID;
            SetOnRoster(s, true);
            SetOnLineup(s, true);
        }

        private void SetRightWing(int line, Skater s)
        {
            var slot = (line - 1) * 3;

            Forwards[slot + 2] = s;
            ForwardsIds[slot + 2] = s.ID;
            SetOnRoster(s, true);
            SetOnLineup(s, true);
        }

        /// <summary>
        /// Pairs are one-based with two slots each: pair 3 puts the left defenseman at 4 and the
        /// right at 5, the last dressed defense index.
        /// </summary>
        private void SetLeftDefense(int line, Skater s)
        {
            var slot = (line - 1) * 2;

            Defenses[slot] = s;
            DefensesIds[slot] = s.ID;
            SetOnRoster(s, true);
            SetOnLineup(s, true);

        }

        private void SetRightDefense(int line, Skater s)
        {
            var slot = (line - 1) * 2;

            Defenses[slot + 1] = s;
            DefensesIds[slot + 1] = s.ID;
            SetOnRoster(s, true);
            SetOnLineup(s, true);
        }

        private void SetGoalie(int line, Goalie s)
        {
            var slot = line - 1;

            Goalies[slot] = s;
            GoaliesIds[slot] = s.ID;
            SetOnRoster(s, true);
            SetOnLineup(s, true);
        }

        /// <summary>
        /// Writes the first power-play unit only; no lock entry or dress flag changes, and s must
        /// not be null.
        /// </summary>
        public void SetPowerPlay(int slot, Skater s)
        {
            PowerPlay[slot] = s;
            PowerPlayIds[slot] = s.ID;
        }

        /// <summary>
        /// Penalty-kill counterpart of SetPowerPlay, first unit only.
        /// </summary>
        public void SetPenaltyKill(int slot, Skater s)
        {
            PenaltyKill[slot] = s;
            PenaltyKillIds[slot] = s.ID;
        }
        #endregion
    }
}
