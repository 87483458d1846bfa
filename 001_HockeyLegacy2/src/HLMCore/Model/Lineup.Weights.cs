/*
 * Computes goal, shot and assist weights for a lineup's 12 dressed forwards and 6 dressed
 * defensemen, then reads them back per player or per special-teams unit. SetWeight fills
 * GoalWeight, ShotWeight and AssistWeight with forwards at indices 0–11 and defensemen at 12–17.
 * Each entry multiplies an offense factor taken relative to the team overall, a line factor, a
 * line-chemistry factor from GetCombinationFactor and a player-type factor; each array is then
 * divided by its own sum. The per-player lookups find a player's slot through ForwardsIds or
 * DefensesIds and return 0 for goalies and scratched players, and the unit variants renormalise a
 * subset of those values. Team and the Forwards and Defenses slots must be filled before SetWeight
 * runs, because every Set method reads both.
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
        /// An empty slot is marked by ID -1. Goalies checks every ID, defense only the first 6 and
        /// forwards only the first 12, so a -1 past those counts is ignored; any position other
        /// than G or D falls to the forward check.
        /// </summary>
        public bool HasEmpty(Position p)
        {
            if (p == Position.G)
                return GoaliesIds.Where(x => x == -1).Count() > 0;
            else if (p == Position.D)
                return DefensesIds.Take(6).Where(x => x == -1).Count() > 0;
            else
                return ForwardsIds.Take(12).Where(x => x == -1).Count() > 0;

        }
        /// <summary>
        /// Choosing a rotation also restarts StarterGameStreak at 0, so the streak is counted from
        /// scratch under the new rotation.
        /// </summary>
        public void UpdateStarterRotation(int rotation)
        {
            StarterGameRotation = rotation;
            StarterGameStreak = 0;
        }
        /// <summary>
        /// Maps the gap between the first and second goalie overalls to a rotation value from 1 to
        /// 5, with a missing goalie counting as 0. Example: 85 vs 81 gives a diff of 4, which fails
        /// the &lt;=1 and &lt;=2 bands and lands in &lt;=5, so the rotation is 3. A negative diff,
        /// where the second goalie is better, falls into the first band and gives 1.
        /// </summary>
        private void SetStarterRotation()
        {
            var one = Goalies[0] == null ? 0 : Goalies[0].Overall;
            var two = Goalies[1] == null ? 0 : Goalies[1].Overall;

            var diff = one - two;

            // The missing-goalie check comes before the bands because a 0 overall would otherwise
            // produce a large diff and the top value 5.
            if (one == 0 || two == 0)
                UpdateStarterRotation(3);
            else if (diff <= 1)
                UpdateStarterRotation(1);
            else if (diff <= 2)
                UpdateStarterRotation(2);
            else if (diff <= 5)
                UpdateStarterRotation(3);
            else if (diff <= 8)
                UpdateStarterRotation(4);
            else
                UpdateStarterRotation(5);
        }
        /// <summary>
        /// None of the three methods reads another's array, so their order does not change the
        /// result.
        /// </summary>
        public void SetWeight()
        {
            SetGoalWeight();
            SetShotWeight();
            SetAssistWeight();
        }
        public void SetAssistWeight()
        {
            float teamOverall = Team.GetOverall(0, true);
            float[] lineWeight = new float[7]
              {
                1.05f,
                1.00f,
                0.95f,
                0.925f,
                1.1f,
                1.0f,
                0.9f
              };
            // The value carries across iterations: it is computed at the first player of each line
            // and reused for the rest of that line.
            float combinationWeight = 0f;
            for (int i = 0; i < 12; i++)
            {
                Skater player = Forwards[i];
                if (i % 3 == 0)
                    combinationWeight = this.GetCombinationFactor(Forwards[i], Forwards[i + 1], Forwards[i + 2]);

                // Example: i = 4 is on the second line, so lineWeight[1] / 3 = 1.00 / 3 ≈ 0.333
                // per forward.
                float lineFactor = lineWeight[i / 3] / 3f;
                // Offense is measured against the team overall plus 10 and clamped to 3..15. With
                // a team overall of 75, offense 80 gives 15 and offense 60 gives -5, which is
                // raised to 3.
                float offenseFactor = Math.Min(15f, Math.Max(3f, player.Offense - teamOverall + 10f));
                float playerTypeFactor = GetPlayerTypeAssistWeight(player.PlayerType);
                // Example: offense factor 12, first line (1.05 / 3 = 0.35), chemistry 1.1 and PLM
                // 1.15 give 0.7 × 12 × 0.35 × 1.1 × 1.15 ≈ 3.72. The 0.1 floor keeps every forward
                // above zero before normalisation.
                AssistWeight[i] = Math.Max(0.1f, 0.7f * offenseFactor * lineFactor * combinationWeight * playerTypeFactor);
            }
            for (int i = 0; i < 6; i++)
            {
                Skater player = Defenses[i];
                // Pairs start at even indices, so (0,1), (2,3) and (4,5) each share one pair
                // factor.
                if (i % 2 == 0)
                    combinationWeight = this.GetCombinationFactor(Defenses[i], Defenses[i + 1]);

                // Example: i = 3 is the second pair, so lineWeight[5] / 2 = 0.5.
                float lineFactor = lineWeight[4 + i / 2] / 2f;
                // Defense offense can bottom out at 0, so the 0.05 floor below is what keeps a
                // weak defenseman's weight above zero.
                float offenseFactor = Math.Min(15f, Math.Max(0f, player.Offense - teamOverall + 10f));
                float playerTypeFactor = GetPlayerTypeAssistWeight(player.PlayerType);
                AssistWeight[i + 12] = Math.Max(0.05f, 0.3f * offenseFactor * lineFactor * combinationWeight * playerTypeFactor);
            }

            // Dividing by the total turns the raw values into shares of the whole array, so only
            // their relative sizes matter.
            var sum = AssistWeight.Sum();
            for (int i = 0; i < AssistWeight.Length; i++)
                AssistWeight[i] /= sum;

        }
        /// <summary>
        /// Defensemen are stored after the 12 forward slots, so their index in DefensesIds is
        /// offset by 12.
        /// </summary>
        public float GetAssistWeight(Player p)
        {
            if (p.Position == Position.G || IsScratched(p))
                return 0;
            else if (p.Position == Position.D)
                return AssistWeight[12 + Array.IndexOf(DefensesIds, p.ID)];
            else
                return AssistWeight[Array.IndexOf(ForwardsIds, p.ID)];
        }
        /// <summary>
        /// A unit of 1 selects PowerPlay and any other value selects PowerPlay2. The five shares
        /// are renormalised so they sum to 1 within the unit.
        /// </summary>
        public float[] GetPowerPlayAssistWeight(int unit)
        {
            float[] weights = new float[5];
            var source = unit == 1 ? PowerPlay : PowerPlay2;
            for (int i = 0; i < weights.Length; i++)
                weights[i] = GetAssistWeight(source[i]);
            var sum = weights.Sum();
            for (int i = 0; i < weights.Length; i++)
                weights[i] /= sum;
            return weights;
        }
        /// <summary>
        /// Same renormalisation as the unit methods, sized to whatever list is passed in.
        /// </summary>
        public float[] GetAssistWeight(List<Skater> unit)
        {
            float[] weights = new float[unit.Count];
            for (int i = 0; i < weights.Length; i++)
                weights[i] = GetAssistWeight(unit[i]);
            var sum = weights.Sum();
            for (int i = 0; i < weights.Length; i++)
                weights[i] /= sum;
            return weights;
        }
        /// <summary>
        /// A unit of 1 selects PenaltyKill and any other value selects PenaltyKill2; only the first
        /// four skaters are weighted.
        /// </summary>
        public float[] GetPenaltyKillAssistWeight(int unit)
        {
            float[] weights = new float[4];
            var source = unit == 1 ? PenaltyKill : PenaltyKill2;
            for (int i = 0; i < weights.Length; i++)
                weights[i] = GetAssistWeight(source[i]);
            var sum = weights.Sum();
            for (int i = 0; i < weights.Length; i++)
                weights[i] /= sum;
            return weights;
        }
        /// <summary>
        /// Same structure as the assist weights, but offense is capped at 10 and floored at 0 for
        /// forwards, the fourth-line factor is 0.9, and the per-slot floors are 0.04 and 0.03.
        /// </summary>
        public void SetShotWeight()
        {
            float teamOverall = Team.GetOverall(0, true);
            float[] lineWeight = new float[7]
              {
                1.05f,
                1.00f,
                0.95f,
                0.9f,
                1.1f,
                1.0f,
                0.9f
              };
            float combinationWeight = 0f;
            for (int i = 0; i < 12; i++)
            {
                Skater player = Forwards[i];
                if (i % 3 == 0)
                    combinationWeight = this.GetCombinationFactor(Forwards[i], Forwards[i + 1], Forwards[i + 2]);

                float lineFactor = lineWeight[i / 3] / 3f;
                // Example: a forward 10 or more points below the team overall gets 0 here, so the
                // slot falls to the 0.04 floor.
                float offenseFactor = Math.Min(10f, Math.Max(0f, player.Offense - teamOverall + 10f));
                float playerTypeFactor = GetPlayerTypeShotWeight(player.PlayerType);
                ShotWeight[i] = Math.Max(0.04f, 0.7f * offenseFactor * lineFactor * combinationWeight * playerTypeFactor);
            }
            for (int i = 0; i < 6; i++)
            {
                Skater player = Defenses[i];
                if (i % 2 == 0)
                    combinationWeight = this.GetCombinationFactor(Defenses[i], Defenses[i + 1]);

                float lineFactor = lineWeight[4 + i / 2] / 2f;
                float offenseFactor = Math.Min(10f, Math.Max(0f, player.Offense - teamOverall + 10f));
                float playerTypeFactor = GetPlayerTypeShotWeight(player.PlayerType);
                ShotWeight[i + 12] = Math.Max(0.03f, 0.3f * offenseFactor * lineFactor * combinationWeight * playerTypeFactor);
            }
            // Normalised so the shot shares sum to 1 over the array.
            var sum = ShotWeight.Sum();
            for (int i = 0; i < ShotWeight.Length; i++)
                ShotWeight[i] /= sum;
        }
        /// <summary>
        /// Same slot lookup as GetAssistWeight, but over ShotWeight.
        /// </summary>
        public float GetShotWeight(Player p)
        {
            if (p.Position == Position.G || IsScratched(p))
                return 0;
            else if (p.Position == Position.D)
                return ShotWeight[12 + Array.IndexOf(DefensesIds, p.ID)];
            else
                return ShotWeight[Array.IndexOf(ForwardsIds, p.ID)];
        }
        /// <summary>
        /// Renormalises the shot weights of the selected power-play unit's five skaters.
        /// </summary>
        public float[] GetPowerPlayShotWeight(int unit)
        {
            float[] weights = new float[5];
            var source = unit == 1 ? PowerPlay : PowerPlay2;
            for (int i = 0; i < weights.Length; i++)
                weights[i] = GetShotWeight(source[i]);
            var sum = weights.Sum();
            for (int i = 0; i < weights.Length; i++)
                weights[i] /= sum;
            return weights;
        }
        /// <summary>
        /// Renormalises the shot weights of the selected penalty-kill unit's four skaters.
        /// </summary>
        public float[] GetPenaltyKillShotWeight(int unit)
        {
            float[] weights = new float[4];
            var source = unit == 1 ? PenaltyKill : PenaltyKill2;
            for (int i = 0; i < weights.Length; i++)
                weights[i] = GetShotWeight(source[i]);
            var sum = weights.Sum();
            for (int i = 0; i < weights.Length; i++)
                weights[i] /= sum;
            return weights;
        }
        /// <summary>
        /// Goal weights use wider line factors (1.1 down to 0.8, and 1.21 down to 0.81) plus high
        /// floors that depend on the team overall.
        /// </summary>
        public void SetGoalWeight()
        {
            float teamOverall = Team.GetOverall(0, true);
            float[] lineWeight = new float[7]
              {
                1.1f,
                1.0f,
                0.9f,
                0.8f,
                1.21f,
                1.0f,
                0.81f
              };
            // bestValue is the per-forward floor and worstValue the per-defenseman floor; teams at
            // 87 or above get 1 and 0.25, others get 0.60 and 0.15.
            float bestValue = teamOverall >= 87 ? 1f : 0.60f;
            float worstValue = teamOverall >= 87 ? 0.25f : 0.15f;
            float combinationWeight = 0f;
            for (int i = 0; i < 12; i++)
            {
                Skater player = Forwards[i];
                if (i % 3 == 0)
                    combinationWeight = this.GetCombinationFactor(Forwards[i], Forwards[i + 1], Forwards[i + 2]);

                float lineFactor = lineWeight[i / 3] / 3f;
                float offenseFactor = Math.Min(10f, Math.Max(0f, player.Offense - teamOverall + 10f));
                float playerTypeFactor = GetPlayerTypeGoalWeight(player.PlayerType);
                GoalWeight[i] = Math.Max(bestValue, 0.8f * offenseFactor * playerTypeFactor * lineFactor * combinationWeight);
            }
            for (int i = 0; i < 6; i++)
            {
                Skater player = Defenses[i];
                if (i % 2 == 0)
                    combinationWeight = this.GetCombinationFactor(Defenses[i], Defenses[i + 1]);

                float lineFactor = lineWeight[4 + i / 2] / 2f;
                float offenseFactor = Math.Min(10f, Math.Max(0f, player.Offense - teamOverall + 10f));
                float playerTypeFactor = GetPlayerTypeGoalWeight(player.PlayerType);
                GoalWeight[i + 12] = Math.Max(worstValue, 0.2f * offenseFactor * playerTypeFactor * lineFactor * combinationWeight);
            }
            // After this step the goal weights are shares of their total.
            var sum = GoalWeight.Sum();
            for (int i = 0; i < GoalWeight.Length; i++)
                GoalWeight[i] /= sum;
        }
        /// <summary>
        /// Same slot lookup as the other per-player getters, over GoalWeight.
        /// </summary>
        public float GetGoalWeight(Player p)
        {
            if(p.Position == Position.G || IsScratched(p))
                return 0;
            else if (p.Position == Position.D)
                return GoalWeight[12 + Array.IndexOf(DefensesIds, p.ID)];
            else
                return GoalWeight[Array.IndexOf(ForwardsIds, p.ID)];
        }
        /// <summary>
        /// Renormalises the goal weights of the selected power-play unit.
        /// </summary>
        public float[] GetPowerPlayGoalWeight(int unit)
        {
            float[] weights = new float[5];
            var source = unit == 1 ? PowerPlay : PowerPlay2;
            for (int i = 0; i < weights.Length; i++)
                weights[i] = GetGoalWeight(source[i]);
            var sum = weights.Sum();
            for (int i = 0; i < weights.Length; i++)
                weights[i] /= sum;
            return weights;
        }
        /// <summary>
        /// Renormalises the goal weights of the selected penalty-kill unit.
        /// </summary>
        public float[] GetPenaltyKillGoalWeight(int unit)
        {
            float[] weights = new float[4];
            var source = unit == 1 ? PenaltyKill : PenaltyKill2;
            for (int i = 0; i < weights.Length; i++)
                weights[i] = GetGoalWeight(source[i]);
            var sum = weights.Sum();
            for (int i = 0; i < weights.Length; i++)
                weights[i] /= sum;
            return weights;
        }
        public bool IsScratched(Player p)
        {
            // An empty scratch slot yields a null int?, which never equals p.ID, so a missing
            // scratch matches no player.
            return GetDefenseScratch()?.ID == p.ID || GetForwardScratch(0)?.ID == p.ID || GetForwardScratch(1)?.ID == p.ID;
        }
        /// <summary>
        /// SNP and OFD score highest; TWF, PWF and TWD get 1; PLM and DFD get 0.7; any other type
        /// gets 0.6.
        /// </summary>
        private float GetPlayerTypeGoalWeight(PlayerType type)
        {
            if (type == PlayerType.SNP || type == PlayerType.OFD)
                return 1.15f;
            else if (type == PlayerType.TWF || type == PlayerType.PWF || type == PlayerType.TWD)
                return 1f;
            else if (type == PlayerType.PLM || type == PlayerType.DFD)
                return 0.7f;
            else
                return 0.6f;
        }
        /// <summary>
        /// Uses the same groups as the goal factor with a narrower spread, from 0.9 to 1.05.
        /// </summary>
        private float GetPlayerTypeShotWeight(PlayerType type)
        {
            if (type == PlayerType.SNP || type == PlayerType.OFD)
                return 1.05f;
            else if (type == PlayerType.TWF || type == PlayerType.PWF || type == PlayerType.TWD)
                return 1f;
            else if (type == PlayerType.PLM || type == PlayerType.DFD)
                return 0.95f;
            else
                return 0.9f;
        }
        /// <summary>
        /// PLM takes SNP's top slot here, and SNP drops to 0.7.
        /// </summary>
        private float GetPlayerTypeAssistWeight(PlayerType type)
        {
            if (type == PlayerType.PLM || type == PlayerType.OFD)
                return 1.15f;
            else if (type == PlayerType.TWF || type == PlayerType.PWF || type == PlayerType.TWD)
                return 1f;
            else if (type == PlayerType.SNP || type == PlayerType.DFD)
                return 0.7f;
            else
                return 0.6f;
        }
        /// <summary>
        /// Only SNP, PLM, TWF, PWF and ENF are counted, and a mix that matches no branch keeps 1.
        /// Position penalties are then subtracted: 0.04 for each misplaced wing and 0.1 for a
        /// non-center in the middle. Example: SNP-PLM-SNP scores 1.2, or 1.06 if the left slot
        /// holds a RW and the middle a LW.
        /// </summary>
        public float GetCombinationFactor(Player lw, Player c, Player rw)
        {
            float num = 1f;
            PlayerType[] playerTypeArray = new PlayerType[3]
            {
                    lw.PlayerType,
                    c.PlayerType,
                    rw.PlayerType
            };

            var snp = 0;
            var tp = 0;
            var twf = 0;
            var pwf = 0; //power forward
            var enf = 0; //enforcer

            for (int i = 0; i < playerTypeArray.Length; i++)
            {
                if (playerTypeArray[i] == PlayerType.SNP)
                    snp++;
                else if (playerTypeArray[i] == PlayerType.PLM)
                    tp++;
                else if (playerTypeArray[i] == PlayerType.TWF)
                    twf++;
                else if (playerTypeArray[i] == PlayerType.PWF)
                    pwf++;
                else if (playerTypeArray[i] == PlayerType.ENF)
                    enf++;
            }

            // The first matching branch wins, so triples are tested before pairs and pairs before
            // singles; for example, 2 SNP + 1 PLM resolves in the snp == 2 branch.
            if (snp == 3)
                num = 1.1f;
            else if (tp == 3)
                num = 1.1f;
            else if (twf == 3)
                num = 0.95f;
            else if (pwf == 3)
                num = 1f;
            else if (enf == 3)
                num = 0.75f;
            else if (snp == 2)
            {
                // If the third player's type is not counted, no inner branch matches and the
                // factor stays 1.
                if (tp == 1)
                    num = 1.2f;
                else if (twf == 1)
                    num = 1.05f;
                else if (pwf == 1)
                    num = 1.15f;
                else if (enf == 1)
                    num = 1f;
            }
            else if (tp == 2)
            {
                if (snp == 1)
                    num = 1.25f;
                else if (twf == 1)
                    num = 1.05f;
                else if (pwf == 1)
                    num = 1.1f;
                else if (enf == 1)
                    num = 0.95f;
            }
            else if (twf == 2)
            {
                if (tp == 1)
                    num = 1.05f;
                else if (snp == 1)
                    num = 1.05f;
                else if (pwf == 1)
                    num = 1f;
                else if (enf == 1)
                    num = 0.85f;
            }
            else if (pwf == 2)
            {
                if (tp == 1)
                    num = 1.1f;
                else if (twf == 1)
                    num = 1f;
                else if (snp == 1)
                    num = 1.1f;
                else if (enf == 1)
                    num = 0.9f;
            }
            else if (enf == 2)
            {
                if (tp == 1)
                    num = 0.85f;
                else if (twf == 1)
                    num = 0.8f;
                else if (pwf == 1)
                    num = 0.85f;
                else if (snp == 1)
                    num = 0.85f;
            }
            else if (snp == 1)
            {
                // This branch is reached only when no type appears twice or more, so the counted
                // types here are all distinct.
                if (tp == 1)
                {
                    if (twf == 1)
                        num = 1.15f;
                    else if (pwf == 1)
                        num = 1.2f;
                    else if (enf == 1)
                        num = 1.1f;
                }
                else if (twf == 1)
                {
                    if (pwf == 1)
                        num = 1.1f;
                    else if (enf == 1)
                        num = 1f;
                }
                else if (pwf == 1 && enf == 1)
                    num = 1.05f;
            }
            else if (tp == 1)
            {
                if (twf == 1)
                {
                    if (pwf == 1)
                        num = 1.1f;
                    else if (enf == 1)
                        num = 1f;
                }
                else if (pwf == 1 && enf == 1)
                    num = 1.05f;
            }
            else if (twf == 1 && pwf == 1 && enf == 1)
                num = 1f;
            // The wing penalties stack: a wrong left wing and a wrong right wing together cost
            // 0.08.
            if (lw.Position == Position.RW)
                num -= 0.04f;
            else if (lw.Position == Position.C)
                num -= 0.04f;
            if (rw.Position == Position.LW)
                num -= 0.04f;
            else if (rw.Position == Position.C)
                num -= 0.04f;
            if (c.Position != Position.C)
                num -= 0.1f;
            return num;
        }
        /// <summary>
        /// OFD+OFD gives 1.2, TWD+TWD 1.1, DFD+DFD 0.85 and OFD+TWD 1.15; other mixes give 1. Then
        /// 0.15 is subtracted for a right-handed left defenseman and 0.15 for a left-handed right
        /// defenseman. Example: two OFD with both hands reversed give 1.2 − 0.3 = 0.9.
        /// </summary>
        public float GetCombinationFactor(Player ld, Player rd)
        {
            PlayerType[] playerTypeArray = new PlayerType[2]
            {
                    ld.PlayerType,
                    rd.PlayerType
            };

            var num = 1f;
            var od = 0; //offensive
            var td = 0; //two-way
            var dfd = 0; //defensive
            for (int index = 0; index < playerTypeArray.Length; ++index)
            {
                if (playerTypeArray[index] == PlayerType.OFD)
                    od++;
                else if (playerTypeArray[index] == PlayerType.TWD)
                    td++;
                else if (playerTypeArray[index] == PlayerType.DFD)
                    dfd++;
            }

            if (od == 2)
                num = 1.2f;
            else if (td == 2)
                num = 1.1f;
            else if (dfd == 2)
                num = 0.85f;
            else if (od == 1)
            {
                if (td == 1)
                    num = 1.15f;
                else if (dfd == 1)
                    num = 1f;
            }
            else if (td == 1 && dfd == 1)
                num = 1f;
            if (ld.Handed == Handed.R)
                num -= 0.15f;
            if (rd.Handed == Handed.L)
                num -= 0.15f;
            return num;
        }
        public List<Skater> GetLine(Player p)
        {
            // The line number comes from the slot index: index / 2 + 1 for defense and index / 3 +
            // 1 for forwards; either number is passed to GetOffenseLine.
            if (p.Position == Position.D)
                return GetOffenseLine(Array.IndexOf(DefensesIds, p.ID) / 2 + 1).ToList();
            else
                return GetOffenseLine(Array.IndexOf(ForwardsIds, p.ID) / 3 + 1).ToList();
        }
        public int GetLineId(Player p)
        {
            if (p.Position == Position.D)
                return Array.IndexOf(DefensesIds, p.ID) / 2 + 1;
            else
                return Array.IndexOf(ForwardsIds, p.ID) / 3 + 1;
        }
        /// <summary>
        /// Elite motivation is exempt. In the Major league, scratched players at 82+ get −7.5 and
        /// dressed players get −15 at 74 or below and −10 at 75–77. Elsewhere the dressed rule
        /// flips: scratched at 75+ get −7.5, and dressed players get −15 at 83+ and −10 at 81–82.
        /// Anyone else gets 0.
        /// </summary>
        public float GetDevelopmentPenalty(Player p)
        {
            if (p.Motivation == Motivation.Elite)
                return 0;
            var penalty = 0f;
            if (Team.LeagueId == LeagueId.Major)
            {
                //avoid too much healthy scratch duty
                if (IsScratched(p))
                {
                    if (p.Overall >= 82)
                        penalty = -7.5f;
                }
                else if (p.Overall <= 74)
                    penalty = -15;
                else if (p.Overall <= 77)
                    penalty = -10;
            }
            else
            {
                if (IsScratched(p))
                {
                    if (p.Overall >= 75)
                        penalty = -7.5f;
                }
                else if (p.Overall >= 83)
                    penalty = -15;
                else if (p.Overall >= 81)
                    penalty = -10;
            }
            return penalty;
        }
        /// <summary>
        /// Set this before calling SetWeight, since every weight method reads Team.GetOverall.
        /// </summary>
        public void SetTeam(Team team)
        {
            Team = team;
        }
    }
}
