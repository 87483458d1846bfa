/*
 * Manages a team's lineup as fixed-slot arrays: four forward lines of three followed by forward
 * scratch slots, three defense pairs plus one scratch, goalies with the starter first, and two
 * power-play and two penalty-kill units. Each object array has a parallel ID array in which -1
 * marks an empty slot, and removal clears both together along with any matching Injured entry.
 * Team membership lives in TeamSkater and TeamGoalie, while the players' OnRoster and OnLineUp
 * flags are written only when IgnoreOnRoster is false. Locks are kept by player ID: in Locked for
 * even-strength slots, and in PowerPlayLocked and PenaltyKillLocked for special teams. Queries
 * turn 1-based line numbers into slot indices and count or average players for ratings and depth
 * checks.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HLMCore.Model
{
    public partial class Lineup
    {
        /// <summary>
        /// Goalies are cleared from their slot and return early, so they are never removed from the
        /// power-play or penalty-kill arrays. Skaters are routed by position, with every position
        /// other than D or G treated as a forward, and are then cleared from special teams as well.
        /// The casts assume a G player is a Goalie and every other player is a Skater.
        /// </summary>
        public void RemoveFromLineup(Player p)
        {
            if(p.Position == Position.G)
            {
                RemoveGoalieFromLineup((Goalie)p);
                return;
            } else if (p.Position == Position.D)
            {
                RemoveDefenseFromLineup((Skater)p);
            } else
            {
                RemoveForwardFromLineup((Skater)p);
            }
            RemoveFromPenaltyKill(p);
            RemoveFromPowerPlay(p);
        }
        /// <summary>
        /// Drops the player from the team list first and then from the lineup slots.
        /// </summary>
        public void RemoveFromSkaters(Player p)
        {
            if (p.Position == Position.G)
            {
                TeamGoalie.Remove((Goalie)p);
            } else
            {
                TeamSkater.Remove((Skater)p);
            }
            RemoveFromLineup(p);
        }
        /// <summary>
        /// Adds the player to the team list without placing them in any slot. OnRoster is set
        /// directly here rather than through SetOnRoster, so it is reset to false even when
        /// IgnoreOnRoster is true.
        /// </summary>
        public void AddToSkaters(Player p)
        {
            if(p.Position == Position.G)
            {
                TeamGoalie.Add((Goalie)p);
            } else
            {
                TeamSkater.Add((Skater)p);
            }
            p.OnRoster = false;
        }
        /// <summary>
        /// Array.IndexOf follows the player type's Equals and finds only the first match. The
        /// Injured entry is cleared only when the goalie was found in Goalies, so a goalie without
        /// a slot leaves Injured unchanged.
        /// </summary>
        private void RemoveGoalieFromLineup(Goalie g)
        {
            int index = Array.IndexOf(Goalies, g);
            if (index >= 0)
            {
                // The object slot and the ID slot are cleared together so the parallel arrays stay
                // in step, and OnLineup and IsOnRoster read -1 as empty.
                Goalies[index] = null;
                GoaliesIds[index] = -1;
                SetOnRoster(g, false);
                SetOnLineup(g, false);
                index = Array.IndexOf(Injured, g);
                if (index != -1)
                {
                    Injured[index] = null;
                    InjuredIds[index] = -1;
                }
            }
        }
        
        /// <summary>
        /// Follows the same steps as the goalie case, using Defenses and DefensesIds.
        /// </summary>
        private void RemoveDefenseFromLineup(Skater g)
        {
            int index = Array.IndexOf(Defenses, g);
            if (index >= 0)
            {
                Defenses[index] = null;
                DefensesIds[index] = -1;
                SetOnRoster(g, false);
                SetOnLineup(g, false);
                index = Array.IndexOf(Injured, g);
                if (index != -1)
                {
                    Injured[index] = null;
                    InjuredIds[index] = -1;
                }
            }
        }
        
        private void RemoveForwardFromLineup(Skater g)
        {
            int index = Array.IndexOf(Forwards, g);
            if (index >= 0)
            {
                Forwards[index] = null;
                ForwardsIds[index] = -1;
                SetOnRoster(g, false);
                SetOnLineup(g, false);
                index = Array.IndexOf(Injured, g);
                if (index != -1)
                {
                    Injured[index] = null;
                    InjuredIds[index] = -1;
                }
            }
        }

        /// <summary>
        /// Clears at most one slot, because unit 2 is searched only when the player is not found in
        /// unit 1. PowerPlayLocked entries are left as they are.
        /// </summary>
        private void RemoveFromPowerPlay(Player g)
        {
            int index = Array.IndexOf(PowerPlay, g);
            if (index >= 0)
            {
                PowerPlay[index] = null;
                PowerPlayIds[index] = -1;
            }
            else
            {
                index = Array.IndexOf(PowerPlay2, g);
                if (index >= 0)
                {
                    PowerPlay2[index] = null;
                    PowerPlayIds2[index] = -1;
                }
            }

        }
        /// <summary>
        /// Follows the same one-slot rule as the power play: unit 2 is searched only if unit 1 has
        /// no match.
        /// </summary>
        private void RemoveFromPenaltyKill(Player g)
        {
            int index = Array.IndexOf(PenaltyKill, g);
            if (index >= 0)
            {
                PenaltyKill[index] = null;
                PenaltyKillIds[index] = -1;
            }
            else
            {
                index = Array.IndexOf(PenaltyKill2, g);
                if (index >= 0)
                {
                    PenaltyKill2[index] = null;
                    PenaltyKillIds2[index] = -1;
                }
            }

        }

        public Skater GetLeftWing(int line)
        {
            return Forwards[(line - 1) * 3];
        }

        public Skater GetCenter(int line)
        {
            return Forwards[(line - 1) * 3 + 1];
        }

        public Skater GetRightWing(int line)
        {
            return Forwards[(line - 1) * 3 + 2];
        }

        /// <summary>
        /// Forward scratches follow the twelve line slots, so index 0 reads Forwards[12] and index
        /// 1 reads Forwards[13].
        /// </summary>
        public Skater GetForwardScratch(int index)
        {
            return Forwards[(12 + index)];
        }

        public Skater GetDefenseScratch()
        {
            return Defenses[6];
        }

        /// <summary>
        /// Returns only the filled scratch slots, forwards before defense, so the list holds zero
        /// to three players.
        /// </summary>
        public List<Skater> GetScratch()
        {
            List<Skater> scratch = new List<Skater>();
            if(GetForwardScratch(0) != null)
            {
                scratch.Add(GetForwardScratch(0));
            }
            if (GetForwardScratch(1) != null)
            {
                scratch.Add(GetForwardScratch(1));
            }
            if (GetDefenseScratch() != null)
            {
                scratch.Add(GetDefenseScratch());
            }
            return scratch;
        }

        /// <summary>
        /// Pairs are 1-based and take two consecutive Defenses slots; for example, pair 2 maps to
        /// indices 2 and 3.
        /// </summary>
        public Skater GetLeftDefense(int line)
        {
            return Defenses[(line - 1) * 2];
        }

        public Skater GetRightDefense(int line)
        {
            return Defenses[(line - 1) * 2 + 1];
        }

        public Goalie GetGoalie(int line)
        {
            return Goalies[line - 1];
        }

        public Goalie[] GetGoalies()
        {
            return Goalies;
        }

        public Skater[] GetOffenseLine(int line)
        {
            return new Skater[] { GetLeftWing(line), GetCenter(line), GetRightWing(line) };
        }

        /// <summary>
        /// The slot is 0-based. A unit of 1 selects the first unit, and any other value selects the
        /// second.
        /// </summary>
        public Skater GetPowerPlay(int slot, int unit)
        {
            if (unit == 1)
                return PowerPlay[slot];
            else
                return PowerPlay2[slot];
        }
        
        public Skater GetPenaltyKill(int slot, int unit)
        {
            if (unit == 1)
                return PenaltyKill[slot];
            else
                return PenaltyKill2[slot];
        }

        /// <summary>
        /// Matches by ID rather than by reference and skips empty slots.
        /// </summary>
        public bool IsOnPowerPlay(Skater s)
        {
            return PowerPlay.Where(x => x != null && x.ID == s.ID).Count() > 0 || PowerPlay2.Where(x => x != null && x.ID == s.ID).Count() > 0;
        }

        public bool IsOnPenaltyKill(Skater s)
        {
            return PenaltyKill.Where(x => x != null && x.ID == s.ID).Count() > 0 || PenaltyKill2.Where(x => x != null && x.ID == s.ID).Count() > 0;
        }

        public Skater[] GetDefensePair(int pair)
        {
            return new Skater[] { GetLeftDefense(pair), GetRightDefense(pair) };
        }

        /// <summary>
        /// Reads each player's OnRoster flag instead of the slot arrays, and lists skaters before
        /// goalies.
        /// </summary>
        public List<Player> GetOnRoster()
        {
            List<Player> players = new List<Player>();
            foreach (Skater s in TeamSkater.Where(x => x.OnRoster))
            {
                players.Add(s);
            }
            foreach (Goalie s in TeamGoalie.Where(x => x.OnRoster))
            {
                players.Add(s);
            }
            return players;
        }

        /// <summary>
        /// Every position other than D counts as a forward, both here and in GetForwardAvailable.
        /// </summary>
        public int ForwardOnRoster()
        {
            return TeamSkater.Where(x => x.Position != Position.D && x.OnRoster).Count();
        }

        public int DefenseOnRoster()
        {
            return TeamSkater.Where(x => x.Position == Position.D && x.OnRoster).Count();
        }

        public int GoalieOnRoster()
        {
            return TeamGoalie.Where(x => x.OnRoster).Count();
        }

        /// <summary>
        /// Availability ignores slots and the roster flag and counts only the team players who are
        /// not injured.
        /// </summary>
        public int GetDefenseAvailable()
        {
            return TeamSkater.Where(x => x.Position == Position.D && !x.Injured).Count();
        }

        public int GetForwardAvailable()
        {
            return TeamSkater.Where(x => x.Position != Position.D && !x.Injured).Count();
        }

        public int GetGoalieAvailable()
        {
            return TeamGoalie.Where(x => !x.Injured).Count();
        }

        public float[] GetLineOffense()
        {
            return new float[] { 0 };
        }

        public float[] GetLineDefense()
        {
            return new float[] { (((GetOffenseLine(1)[0] != null ? GetOffenseLine(1)[0].PDefense : 0) + (GetOffenseLine(1)[1] != null ? GetOffenseLine(1)[1].PDefense : 0) + (GetOffenseLine(1)[2] != null ? GetOffenseLine(1)[2].PDefense : 0)) / 3f) * 1.2f,
            (((GetOffenseLine(2)[0] != null ? GetOffenseLine(2)[0].PDefense : 0) + (GetOffenseLine(2)[1] != null ? GetOffenseLine(2)[1].PDefense : 0) + (GetOffenseLine(2)[2] != null ? GetOffenseLine(2)[2].PDefense : 0)) / 3f) * 1.1f,
            (((GetOffenseLine(3)[0] != null ? GetOffenseLine(3)[0].PDefense : 0) + (GetOffenseLine(3)[1] != null ? GetOffenseLine(3)[1].PDefense : 0) + (GetOffenseLine(3)[2] != null ? GetOffenseLine(3)[2].PDefense : 0)) / 3f) * 1.0f,
            (((GetOffenseLine(4)[0] != null ? GetOffenseLine(4)[0].PDefense : 0) + (GetOffenseLine(4)[1] != null ? GetOffenseLine(4)[1].PDefense : 0) + (GetOffenseLine(4)[2] != null ? GetOffenseLine(4)[2].PDefense : 0)) / 3f) * 0.9f,
            (((GetDefensePair(1)[0] != null ? GetDefensePair(1)[0].PDefense : 0) + (GetDefensePair(1)[1] != null ? GetDefensePair(1)[1].PDefense : 0)) / 2f) * 1.2f,
            (((GetDefensePair(2)[0] != null ? GetDefensePair(2)[0].PDefense : 0) + (GetDefensePair(2)[1] != null ? GetDefensePair(2)[1].PDefense : 0)) / 2f) * 1.1f,
            (((GetDefensePair(3)[0] != null ? GetDefensePair(3)[0].PDefense : 0) + (GetDefensePair(3)[1] != null ? GetDefensePair(3)[1].PDefense : 0)) / 2f) * 0.9f
            };
        }

        /// <summary>
        /// Toggles the even-strength lock, searching by ID. The player must hold some slot in
        /// ForwardsIds or DefensesIds, scratch slots included, and any position other than D is
        /// looked up among the forwards.
        /// </summary>
        public void Lock(Skater s)
        {
            int index;
            if(s.Position != Position.D)
            {
                index = Array.IndexOf(ForwardsIds, s.ID);
            } else
            {
                index = Array.IndexOf(DefensesIds, s.ID);
            }
            if (index >= 0)
            {
                if (IsLocked(s))
                    Locked.Remove(s.ID);
                else
                    Locked.Add(s.ID);
            }
        }

        public void Unlock(Skater s)
        {
            if (IsLocked(s))
                Locked.Remove(s.ID);
        }

        /// <summary>
        /// A stored ID counts as locked only while the player's TeamID equals the team's ID or its
        /// affiliate, so the lock reads false for a player on another team.
        /// </summary>
        public bool IsLocked(Skater s)
        {
            return s != null && Locked.Contains(s.ID) && (s.TeamID == Team.ID || s.TeamID == Team.Affiliate);
        }
        /// <summary>
        /// PowerPlayLocked holds both units back to back: unit 1 uses the slot index directly, and
        /// unit 2 adds PowerPlayIds.Length. If that length were 5, slot 2 of unit 2 would be entry
        /// 7. The locked test checks every entry, so a lock held in either unit sends this call
        /// down the clearing branch for the given unit.
        /// </summary>
        public void PowerPlayLock(Skater s, int unit)
        {
            int index = Array.IndexOf(unit == 1 ? PowerPlay : PowerPlay2, s);
            int offset = unit == 1 ? 0 : PowerPlayIds.Length;
            if (index >= 0)
            {
                if (IsPowerPlayLocked(s))
                    PowerPlayLocked[index + offset] = -1;
                else
                    PowerPlayLocked[index + offset] = s.ID;
            }
        }

        /// <summary>
        /// Looks up the slot only after the lock test passes, then resets that unit's entry to -1.
        /// </summary>
        public void PowerPlayUnlock(Skater s, int unit)
        {
            int offset = unit == 1 ? 0 : PowerPlayIds.Length;
            if (IsPowerPlayLocked(s))
            {
                int index = Array.IndexOf(unit == 1 ? PowerPlay : PowerPlay2, s);
                PowerPlayLocked[index + offset] = -1;
            }
        }

        public bool IsPowerPlayLocked(Skater s)
        {
            return s != null && PowerPlayLocked.Contains(s.ID) && (s.TeamID == Team.ID || s.TeamID == Team.Affiliate);
        }

        /// <summary>
        /// Uses the same back-to-back layout, with unit 2 entries starting at
        /// PenaltyKillIds.Length.
        /// </summary>
        public void PenaltyKillLock(Skater s, int unit)
        {
            int index = Array.IndexOf(unit == 1 ? PenaltyKill : PenaltyKill2, s);
            int offset = unit == 1 ? 0 : PenaltyKillIds.Length;
            if (index >= 0)
            {
                if (IsPenaltyKillLocked(s))
                    PenaltyKillLocked[index + offset] = -1;
                else
                    PenaltyKillLocked[index + offset] = s.ID;
            }
        }

        public void PenaltyKillUnlock(Skater s, int unit)
        {
            int offset = unit == 1 ? 0 : PenaltyKillIds.Length;
            if (IsPenaltyKillLocked(s))
            {
                int index = Array.IndexOf(unit == 1 ? PenaltyKill : PenaltyKill2, s);
                PenaltyKillLocked[index + offset] = -1;
            }
        }

        public bool IsPenaltyKillLocked(Skater s)
        {
            return s != null && PenaltyKillLocked.Contains(s.ID) && (s.TeamID == Team.ID || s.TeamID == Team.Affiliate);
        }

        /// <summary>
        /// Clears only the even-strength locks; PowerPlayLocked and PenaltyKillLocked keep their
        /// entries.
        /// </summary>
        public void ClearLocked()
        {
            Locked.Clear();
        }

        public bool OnLineup(Player p)
        {
            if(p.Position == Position.G)
            {
                // Only the starting goalie counts as on the lineup. If no goalie is in the first
                // slot, this returns false.
                return GetGoalie(1) != null && GetGoalie(1).ID == p.ID;
            } else if(p.Position == Position.D) {
                // Defense slots 0–5 are the three pairs, so the scratch in slot 6 does not count
                // as on the lineup.
                int index = Array.IndexOf(DefensesIds, p.ID);
                return !(index < 0 || index > 5);
            } else
            {
                // Forward slots 0–11 are the four lines, so the scratch slots from 12 onward do
                // not count.
                int index = Array.IndexOf(ForwardsIds, p.ID);
                return !(index < 0 || index > 11);
            }
        }

        /// <summary>
        /// Broader than OnLineup: any matching ID in the forward, defense or goalie arrays counts,
        /// including scratches and goalies past the starter.
        /// </summary>
        public bool IsOnRoster(Player p)
        {
            return ForwardsIds.Contains(p.ID) || DefensesIds.Contains(p.ID) || GoaliesIds.Contains(p.ID);
        }
        
        /// <summary>
        /// Both flag setters skip the write while IgnoreOnRoster is set, so the slots change but
        /// the player flags do not.
        /// </summary>
        private void SetOnRoster(Player p, bool value)
        {
            if (!IgnoreOnRoster)
                p.OnRoster = value;
        }
        private void SetOnLineup(Player p, bool value)
        {
            if (!IgnoreOnRoster)
                p.OnLineUp = value;
        }

        /// <summary>
        /// Counts players in the four forward lines whose Overall is at most the threshold,
        /// treating every non-C forward as a winger. For example, with wingers rated 70, 75 and 80
        /// and an under value of 75, the result is 2.
        /// </summary>
        public int GetWingerUnder(int under)
        {
            return Forwards.Take(12).Where(x => x != null && x.Position != Position.C).Where(x => x.Overall <= under).Count();
        }

        public int GetCenterUnder(int under)
        {
            return Forwards.Take(12).Where(x => x != null && x.Position == Position.C).Where(x => x.Overall <= under).Count();
        }

        /// <summary>
        /// Counts only the six pair slots; GetGoaliesUnder likewise counts only the first two
        /// goalie slots.
        /// </summary>
        public int GetDefensesUnder(int under)
        {
            return Defenses.Take(6).Where(x => x != null && x.Overall <= under).Count();
        }

        public int GetGoaliesUnder(int under)
        {
            return Goalies.Take(2).Where(x => x != null && x.Overall <= under).Count();
        }

        public bool WouldBeOnLineup(Player player)
        {
            return WouldBeOnLineup(player, null, null);
        }
    }
}
