/*
 * Keeps a hockey team's lineup: forward, defense and goalie slots, two power-play and two
 * penalty-kill units, and up to three injured players. Only the player ID arrays, flags and weight
 * arrays are serialized. The player object arrays are non-serialized and are rebuilt from those
 * IDs by SetArrays, which the constructor and Load both call after SetTeamList has gathered the
 * candidate players. BestLines refills every unit from the team's players, and IsValid checks that
 * the required slots are filled and held by the right club. An ID of -1 marks an empty slot
 * throughout.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HLMCore.Model
{
    [Serializable]
    public partial class Lineup
    {
        /// <summary>
        /// Kept as an ID because Team itself is not serialized; SetArrays and ResetRosters use it
        /// to fetch the league's player lists for this team.
        /// </summary>
        private int TeamId { get; set; }
        /// <summary>
        /// The object arrays below mirror the matching ID arrays slot for slot; being
        /// non-serialized, they are empty after deserialization until Load recreates and refills
        /// them.
        /// </summary>
        [NonSerialized] public Skater[] PowerPlay;
        [NonSerialized] public Skater[] PenaltyKill;
        [NonSerialized] public Skater[] PowerPlay2;
        [NonSerialized] public Skater[] PenaltyKill2;
        [NonSerialized] public Skater[] Forwards;
        [NonSerialized] public Skater[] Defenses;
        [NonSerialized] public Goalie[] Goalies;
        [NonSerialized] private Player[] Injured;
        /// <summary>
        /// Candidate players built by SetTeamList, then narrowed by BestLines to players whose
        /// TeamID matches the club.
        /// </summary>
        [NonSerialized] public List<Skater> TeamSkater;
        [NonSerialized] public List<Goalie> TeamGoalie;
        [NonSerialized] private Team Team;

        public bool AutoRotation { get; set; }
        public bool ForceUpdate { get; set; }
        /// <summary>
        /// For a non-minor team, SetTeamList keeps only players with a valid contract when this is
        /// set; a minor team always applies that filter.
        /// </summary>
        private bool ContractRequired { get; set; }
        public bool SalaryCapRequired { get; set; }
        public bool IgnoreOnRoster { get; set; }
        /// <summary>
        /// When true, SetTeamList keeps injured players among the candidates and SetArrays skips
        /// rebuilding the injured list; when false, players with a non-zero OnInjuryReserve are
        /// left out.
        /// </summary>
        private bool DiscardInjured { get; set; }

        /// <summary>
        /// Each slot holds a player ID or -1 for empty. The lengths match the object arrays: 14
        /// forwards, 7 defenses, 2 goalies, 3 injured, 5 per power-play unit and 4 per penalty-kill
        /// unit.
        /// </summary>
        private int[] ForwardsIds { get; set; }
        private int[] DefensesIds { get; set; }
        private int[] GoaliesIds { get; set; }
        private int[] InjuredIds { get; set; }
        private int[] PowerPlayIds { get; set; }
        private int[] PenaltyKillIds { get; set; }
        private int[] PowerPlayIds2 { get; set; }
        private int[] PenaltyKillIds2 { get; set; }
        private List<int> PowerPlayLocked { get; set; }
        private List<int> PenaltyKillLocked { get; set; }
        private List<int> Locked { get; set; }
        private int StarterGameStreak { get; set; }
        /// <summary>
        /// A value of -1 means no rotation has been set; BestLines calls SetStarterRotation only in
        /// that case.
        /// </summary>
        public int StarterGameRotation { get; set; }
        /// <summary>
        /// Eighteen entries each; Load recreates them as zeros when they come back null.
        /// </summary>
        public float[] GoalWeight { get; set; }
        public float[] ShotWeight { get; set; }
        public float[] AssistWeight { get; set; }

        public Lineup(Team team, bool set, bool contractRequired, bool salarycapRequired, bool discardInjured)
        {
            ContractRequired = contractRequired;
            SalaryCapRequired = salarycapRequired;
            DiscardInjured = discardInjured;
            // Minor teams override the salary cap flag that was passed in, so this check must come
            // after the assignments above.
            if (team.LeagueId == LeagueId.Minor)
            {
                IgnoreOnRoster = true;
                SalaryCapRequired = false;
            }
            this.TeamId = team.ID;
            this.Team = team;
            this.AutoRotation = true;
            this.StarterGameStreak = 0;
            this.StarterGameRotation = -1;
            this.Locked = new List<int>();
            this.PowerPlayLocked = new List<int>() { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
            this.PenaltyKillLocked = new List<int>() { -1, -1, -1, -1, -1, -1, -1, -1, -1 };

            // A -1 in every slot means empty; SetArrays later turns any ID it cannot resolve back
            // into -1.
            ForwardsIds = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
            DefensesIds = new int[] { -1, -1, -1, -1, -1, -1, -1 };
            GoaliesIds = new int[] { -1, -1 };
            InjuredIds = new int[] { -1, -1, -1 };
            PowerPlayIds = new int[] { -1, -1, -1, -1, -1 };
            PenaltyKillIds = new int[] { -1, -1, -1, -1 };
            PowerPlayIds2 = new int[] { -1, -1, -1, -1, -1 };
            PenaltyKillIds2 = new int[] { -1, -1, -1, -1 };
            GoalWeight = new float[18];
            ShotWeight = new float[18];
            AssistWeight = new float[18];
            Forwards = new Skater[14];
            Defenses = new Skater[7];
            Goalies = new Goalie[2];
            Injured = new Player[3];
            PowerPlay = new Skater[5];
            PenaltyKill = new Skater[4];
            PowerPlay2 = new Skater[5];
            PenaltyKill2 = new Skater[4];

            // BestLines is told not to rebuild the team list because SetArrays has just done so.
            if (set)
            {
                SetArrays();
                BestLines(false, true);
            }
        }

        /// <summary>
        /// Reattaches a deserialized lineup to its team. It only resolves the stored IDs into
        /// players and does not pick new lines.
        /// </summary>
        public void Load(Team team)
        {
            Team = team;
            // These arrays are not serialized, so they are rebuilt empty before SetArrays fills
            // them from the stored IDs.
            Forwards = new Skater[14];
            Defenses = new Skater[7];
            Goalies = new Goalie[2];
            Injured = new Player[3];
            PowerPlay = new Skater[5];
            PenaltyKill = new Skater[4];
            PowerPlay2 = new Skater[5];
            PenaltyKill2 = new Skater[4];


            // Stored data may hold null for these members; they get the same defaults the
            // constructor uses, so later indexing does not fail.
            if (GoalWeight == null)
            {
                GoalWeight = new float[18];
            }
            if (ShotWeight == null)
            {
                ShotWeight = new float[18];
            }
            if (AssistWeight == null)
            {
                AssistWeight = new float[18];
            }
            if (PowerPlayIds2 == null)
            {
                PowerPlayIds2 = new int[] { -1, -1, -1, -1, -1 };
            }
            if (PenaltyKillIds2 == null)
            {
                PenaltyKillIds2 = new int[] { -1, -1, -1, -1 };
            }
            SetArrays();
        }

        /// <summary>
        /// A minor team draws candidates from its affiliate's lists and always requires a valid
        /// contract. Other teams use their own lists and require a contract only when
        /// ContractRequired is set. In every branch, a player whose OnInjuryReserve is not 0 is
        /// dropped unless DiscardInjured is true.
        /// </summary>
        private void SetTeamList()
        {
            if (Team.LeagueId == LeagueId.Minor)
            {
                Team team = League.GetTeam(Team.Affiliate);
                TeamSkater = team.SkaterList.Where(x => x.HasValidContract() && (this.DiscardInjured || x.OnInjuryReserve == 0)).ToList();
                TeamGoalie = team.GoalieList.Where(x => x.HasValidContract() && (this.DiscardInjured || x.OnInjuryReserve == 0)).ToList();
                return;
            }
            else if (this.ContractRequired)
            {
                TeamSkater = Team.SkaterList.Where(x => x.HasValidContract() && (this.DiscardInjured || x.OnInjuryReserve == 0)).ToList();
                TeamGoalie = Team.GoalieList.Where(x => x.HasValidContract() && (this.DiscardInjured || x.OnInjuryReserve == 0)).ToList();
                return;
            }
            else
            {
                TeamSkater = Team.SkaterList.Where(x => (this.DiscardInjured || x.OnInjuryReserve == 0)).ToList();
                TeamGoalie = Team.GoalieList.Where(x => (this.DiscardInjured || x.OnInjuryReserve == 0)).ToList();
                return;
            }
        }

        /// <summary>
        /// Rebuilds the object arrays from the ID arrays, first refreshing the candidate lists and,
        /// when injured players are not discarded, the injured slots.
        /// </summary>
        private void SetArrays()
        {
            SetTeamList();
            int inj = 0;
            // Injured players are matched on OnInjuryReserve equal to -1 for a minor team and 1
            // otherwise.
            int injValue = this.Team.IsMinor ? -1 : 1;
            if (!this.DiscardInjured)
            {
                // Injured players are listed first, then later overwritten by the InjuredIds pass
                // below. That pass looks them up in the team's full skater and goalie lists.
                foreach (Skater s in League.GetSkaterList(this.TeamId).Where(x => x.OnInjuryReserve == injValue))
                {
                    // At most three injured players fit, and further ones are ignored. Slots
                    // beyond those filled here keep their previous IDs, which the final loop
                    // resolves.
                    if (inj < Injured.Count())
                    {
                        Injured[inj] = s;
                        InjuredIds[inj] = s.ID;
                        inj += 1;
                    }
                }
                foreach (Goalie g in League.GetGoalieList(this.TeamId).Where(x => x.OnInjuryReserve == injValue))
                {
                    if (inj < Injured.Count())
                    {
                        Injured[inj] = g;
                        InjuredIds[inj] = g.ID;
                        inj += 1;
                    }
                }
            }

            // Each stored ID is resolved against the candidate lists, and an ID with no matching
            // candidate clears its slot. Example: PowerPlayIds {12, 40, -1, -1, -1}, where player
            // 40 is no longer in TeamSkater, becomes {12, -1, -1, -1, -1}, with PowerPlay[1] null.
            for (var i = 0; i < this.PowerPlayIds.Length; i++)
            {
                this.PowerPlay[i] = this.TeamSkater.FirstOrDefault(x => x.ID == this.PowerPlayIds[i]);
                if (this.PowerPlay[i] == null) { this.PowerPlayIds[i] = -1; }
            }
            for (var i = 0; i < this.PenaltyKillIds.Length; i++)
            {
                this.PenaltyKill[i] = this.TeamSkater.FirstOrDefault(x => x.ID == this.PenaltyKillIds[i]);
                if (this.PenaltyKill[i] == null) { this.PenaltyKillIds[i] = -1; }
            }
            for (var i = 0; i < this.PowerPlayIds2.Length; i++)
            {
                this.PowerPlay2[i] = this.TeamSkater.FirstOrDefault(x => x.ID == this.PowerPlayIds2[i]);
                if (this.PowerPlay2[i] == null) { this.PowerPlayIds2[i] = -1; }
            }
            for (var i = 0; i < this.PenaltyKillIds2.Length; i++)
            {
                this.PenaltyKill2[i] = this.TeamSkater.FirstOrDefault(x => x.ID == this.PenaltyKillIds2[i]);
                if (this.PenaltyKill2[i] == null) { this.PenaltyKillIds2[i] = -1; }
            }
            for (var i = 0; i < this.ForwardsIds.Length; i++)
            {
                this.Forwards[i] = this.TeamSkater.FirstOrDefault(x => x.ID == this.ForwardsIds[i]);
                if (this.Forwards[i] == null) { this.ForwardsIds[i] = -1; }
            }
            for (var i = 0; i < this.DefensesIds.Length; i++)
            {
                this.Defenses[i] = this.TeamSkater.FirstOrDefault(x => x.ID == this.DefensesIds[i]);
                if (this.Defenses[i] == null) { this.DefensesIds[i] = -1; }
            }
            // Goalie slots are resolved against TeamGoalie rather than TeamSkater.
            for (var i = 0; i < this.GoaliesIds.Length; i++)
            {
                this.Goalies[i] = this.TeamGoalie.FirstOrDefault(x => x.ID == this.GoaliesIds[i]);
                if (this.Goalies[i] == null) { this.GoaliesIds[i] = -1; }
            }
            // Injured slots are looked up in the league's full lists for the team, not in the
            // candidate lists, which may exclude injured players. The skater list is tried first,
            // then the goalie list, and an ID found in neither becomes -1 with a null slot.
            for (var i = 0; i < this.InjuredIds.Length; i++)
            {
                Player player = League.GetSkaterList(this.TeamId).FirstOrDefault(x => x.ID == this.InjuredIds[i]);
                if (player == null)
                {
                    player = League.GetGoalieList(this.TeamId).FirstOrDefault(x => x.ID == this.InjuredIds[i]);
                }
                if (player == null) { this.InjuredIds[i] = -1; }
                Injured[i] = player;
            }
        }

        /// <summary>
        /// Always resets the rosters; bestLines only decides whether the candidate list is rebuilt
        /// first.
        /// </summary>
        public void Update(bool bestLines)
        {
            BestLines(bestLines, true);
        }

        /// <summary>
        /// The last two forward slots and the last defense slot may stay empty, but every goalie,
        /// power-play and penalty-kill slot must be filled. Example: ForwardsIds with -1 only at
        /// indexes 12 and 13 passes the first loop, while -1 at index 11 fails it.
        /// </summary>
        public bool IsValid()
        {
            for (var i = 0; i < ForwardsIds.Length - 2; i++)
            {
                if (ForwardsIds[i] == -1)
                {
                    return false;
                }
            }
            for (var i = 0; i < DefensesIds.Length - 1; i++)
            {
                if (DefensesIds[i] == -1)
                {
                    return false;
                }
            }
            for (var i = 0; i < GoaliesIds.Length; i++)
            {
                if (GoaliesIds[i] == -1)
                {
                    return false;
                }
            }
            for (var i = 0; i < PowerPlayIds.Length; i++)
            {
                if (PowerPlayIds[i] == -1)
                {
                    return false;
                }
            }
            for (var i = 0; i < PenaltyKillIds.Length; i++)
            {
                if (PenaltyKillIds[i] == -1)
                {
                    return false;
                }
            }
            for (var i = 0; i < PowerPlayIds2.Length; i++)
            {
                if (PowerPlayIds2[i] == -1)
                {
                    return false;
                }
            }
            for (var i = 0; i < PenaltyKillIds2.Length; i++)
            {
                if (PenaltyKillIds2[i] == -1)
                {
                    return false;
                }
            }
            // For a major team, every placed player's TeamID must equal the team's own ID; for a
            // minor team, it must equal the affiliate's ID. Teams in any other league skip this
            // ownership check.
            if (Team.LeagueId == LeagueId.Major)
            {
                // Null slots are skipped here because emptiness was already checked through the
                // IDs.
                if (Forwards.Any(x => x != null && x.TeamID != Team.ID))
                {
                    return false;
                }
                if (Defenses.Any(x => x != null && x.TeamID != Team.ID))
                {
                    return false;
                }
                if (Goalies.Any(x => x != null && x.TeamID != Team.ID))
                {
                    return false;
                }
                if (PowerPlay.Any(x => x != null && x.TeamID != Team.ID))
                {
                    return false;
                }
                if (PowerPlay2.Any(x => x != null && x.TeamID != Team.ID))
                {
                    return false;
                }
                if (PenaltyKill.Any(x => x != null && x.TeamID != Team.ID))
                {
                    return false;
                }
                if (PenaltyKill2.Any(x => x != null && x.TeamID != Team.ID))
                {
                    return false;
                }
            }
            else if (Team.LeagueId == LeagueId.Minor)
            {
                if (Forwards.Any(x => x != null && x.TeamID != Team.Affiliate))
                {
                    return false;
                }
                if (Defenses.Any(x => x != null && x.TeamID != Team.Affiliate))
                {
                    return false;
                }
                if (Goalies.Any(x => x != null && x.TeamID != Team.Affiliate))
                {
                    return false;
                }
                if (PowerPlay.Any(x => x != null && x.TeamID != Team.Affiliate))
                {
                    return false;
                }
                if (PowerPlay2.Any(x => x != null && x.TeamID != Team.Affiliate))
                {
                    return false;
                }
                if (PenaltyKill.Any(x => x != null && x.TeamID != Team.Affiliate))
                {
                    return false;
                }
                if (PenaltyKill2.Any(x => x != null && x.TeamID != Team.Affiliate))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clears the roster and lineup flags of every skater and goalie the league lists under
        /// TeamId, injured ones included, so that only players placed again afterwards carry them.
        /// </summary>
        private void ResetRosters()
        {
            foreach (Skater skater in League.GetSkaterList(this.TeamId))
            {
                SetOnRoster(skater, false);
                SetOnLineup(skater, false);
            }
            foreach (Goalie goalie in League.GetGoalieList(this.TeamId))
            {
                SetOnRoster(goalie, false);
                SetOnLineup(goalie, false);
            }
        }

        /// <summary>
        /// Rebuilds the whole lineup in a fixed order: candidates, lock counts, sorted position
        /// lists, generated fill-ins, even-strength lines, goalies, special teams, cap adjustment,
        /// roster flags, starter rotation and faces.
        /// </summary>
        public void BestLines(bool updateTeamList = true, bool reset = true, bool generatePlayer = true)
        {
            if (updateTeamList)
            {
                SetTeamList();
            }
            if (reset)
            {
                this.ResetRosters();
            }
            if(Team.LeagueId == LeagueId.Major || Team.LeagueId == LeagueId.Minor)
            {
                // A minor team's candidates must belong to its affiliate, while a major team's
                // must belong to the team itself.
                int majorLeagueId = Team.LeagueId == LeagueId.Major ? this.Team.ID : this.Team.Affiliate;
                TeamGoalie = TeamGoalie.Where(x => x.TeamID == majorLeagueId).ToList();
                TeamSkater = TeamSkater.Where(x => x.TeamID == majorLeagueId).ToList();
            }
            // The lock counts feed both SetPlayerList and GenerateMissingPlayers, so both work
            // from the same number of locked forwards and defenses.
            int forwardCount = GetForwardLockCount();
            int defenseCount = GetDefenseLockCount();
            bool fixSkaterTeamId = this.Team.LeagueId == LeagueId.Major;
            (List<Skater> teamForwards, List<Skater> teamDefenses, List<Goalie> teamGoalies) = SetPlayerList(reset, fixSkaterTeamId, forwardCount, defenseCount);

            // teamGoalies is indexed at 0 and 1 below, so it must hold at least two goalies by
            // then; any generation happens before the lines are filled.
            if (generatePlayer)
            {
                GenerateMissingPlayers(teamForwards, teamDefenses, teamGoalies, new int[] { forwardCount, defenseCount });
            }
            SetForwards(teamForwards);
            SetDefenses(teamDefenses);
            SetGoalie(1, teamGoalies[0]);
            SetGoalie(2, teamGoalies[1]);
            SetPowerPlay();
            SetPenaltyKill();
            // The cap adjustment runs only on a season day and only when SalaryCapRequired is set,
            // which the constructor turns off for minor teams.
            if (League.Today.IsSeasonDay() && SalaryCapRequired)
            {
                SetUnderCap();
            }
            // Roster flags are set after the units and any cap adjustment are in place.
            SetOnRoster();
            if(StarterGameRotation == -1)
            {
                SetStarterRotation();
            }

            if (League.FakeFacePack != null && Team.LeagueId == LeagueId.Major)
            {
                foreach (Skater skater in Forwards.Where(x => x != null && x.NeedGeneratedFace && !x.AutoGenerated && string.IsNullOrEmpty(x.FaceId)))
                {
                    skater.GenerateFace();
                }
                foreach (Skater skater in Defenses.Where(x => x != null && x.NeedGeneratedFace && !x.AutoGenerated && string.IsNullOrEmpty(x.FaceId)))
                {
                    skater.GenerateFace();
                }
                foreach (Goalie goalie in Goalies.Where(x => x != null && x.NeedGeneratedFace && !x.AutoGenerated && string.IsNullOrEmpty(x.FaceId)))
                {
                    goalie.GenerateFace();
                }
            }
        }
    }
}
