/*
 * Simulates the details of one hockey game whose final score, shot totals and per-discipline
 * penalty counts are already known. It places goals, shots and penalties on a clock that counts
 * down from 3600 seconds, with overtime stored as negative values, and it picks scorers, assisters
 * and shooters. It also adds time on ice to each skater's stats. Callers construct it with the
 * totals and then call Calculate, which runs a fixed order: draw penalties, mark some goals as
 * power-play goals, choose goal times, time the penalties around those goals, and split the
 * resulting special-teams seconds across lines. The four ice-time arrays are shared state, written
 * by SetPenaltyTime and read by the ComputeIceTime methods.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HLMCore.Model
{
    /// <summary>
    /// Each instance serves one game: the constructor pre-creates the goal objects, and Calculate
    /// fills them and appends to the shared lists, so a second Calculate call would add to what the
    /// first produced.
    /// </summary>
    public class PointDistribution2 : IPointDistribution
    {
        private int ScoreHome { get; set; }
        private int ScoreAway { get; set; }
        private int ShotHome { get; set; }
        private int ShotAway { get; set; }
        private Team Home { get; set; }
        private Team Away { get; set; }
        private bool Playoff { get; set; }
        /// <summary>
        /// Seconds remaining for each non-goal shot; index i lines up with ShotHomeList[i], and
        /// Calculate relies on that pairing when it builds shot events.
        /// </summary>
        public List<int> ShotTimeHome { get; set; }
        public List<int> ShotTimeAway { get; set; }

        private int[] HomeFowardIceTime { get; set; }
        private int[] HomeDefenseIceTime { get; set; }
        private int[] AwayFowardIceTime { get; set; }
        private int[] AwayDefenseIceTime { get; set; }

        public List<Skater> ShotHomeList { get; set; }
        public List<Skater> ShotAwayList { get; set; }

        /// <summary>
        /// One Goal per goal scored, created up front so later steps can index goals by position
        /// and fill in time, power-play flags, scorer and assists.
        /// </summary>
        public List<Goal> GoalHome { get; set; }
        public List<Goal> GoalAway { get; set; }

        private bool OT { get; set; }

        /// <summary>
        /// These indices apply only to the forward ice-time arrays. The defense arrays use the
        /// literals 3, 4, 5 and 6 for the same four units.
        /// </summary>
        const int POWERPLAY_ONE = 4;
        const int POWERPLAY_TWO = 5;
        const int PENALTYKILL_ONE = 6;
        const int PENALTYKILL_TWO = 7;

        /// <summary>
        /// Filled at the end of Calculate in this order: home shots, away shots, home goals, away
        /// goals, then penalties. The list is not sorted by time.
        /// </summary>
        public List<GameEvent> Events { get; set; }

        private StatType StatType { get; set; }
        private bool SaveData { get; set; }

        /// <summary>
        /// Entry i is the number of penalties to hand to skaters whose Discipline value equals i +
        /// 2.
        /// </summary>
        private int[] PenaltyHome { get; set; }
        private int[] PenaltyAway { get; set; }

        private List<Skater> SkaterHome { get; set; }
        private List<Skater> SkaterAway { get; set; }

        public List<Penalty> PenaltyHomeList { get; set; }
        public List<Penalty> PenaltyAwayList { get; set; }
        public LeagueId LeagueId { get; set; }

        /// <summary>
        /// Home supplies the LeagueId used for every stats lookup. A score of zero leaves that
        /// team's goal list empty, so the goal loops in Calculate do nothing for it.
        /// </summary>
        public PointDistribution2(int scoreHome
            , int scoreAway
            , int shotHome
            , int shotAway
            , Team home
            , Team away
            , bool playoff
            , bool ot
            , StatType type
            , bool saveData
            , int[] penaltyHome
            , int[] penaltyAway
            , List<Skater> skaterHome
            , List<Skater> skaterAway)
        {
            SaveData = saveData;
            ScoreHome = scoreHome;
            ScoreAway = scoreAway;
            ShotHome = shotHome;
            ShotAway = shotAway;
            Home = home;
            Away = away;
            LeagueId = Home.LeagueId;
            Playoff = playoff;
            ShotAwayList = new List<Skater>();
            ShotHomeList = new List<Skater>();
            GoalHome = new List<Goal>();
            GoalAway = new List<Goal>();
            OT = ot;
            Events = new List<GameEvent>();
            StatType = type;
            PenaltyHome = penaltyHome;
            PenaltyAway = penaltyAway;
            PenaltyHomeList = new List<Penalty>();
            PenaltyAwayList = new List<Penalty>();
            SkaterHome = skaterHome;
            SkaterAway = skaterAway;
            for (int i = 0; i < ScoreHome; i++)
            {
                GoalHome.Add(new Goal());
            }
            for (int i = 0; i < ScoreAway; i++)
            {
                GoalAway.Add(new Goal());
            }
        }

        public void Calculate()
        {
            // Base even-strength times are drawn first so that SetPenaltyTime can add special-team
            // seconds into the later slots. Each team gets its own independent draws.
            HomeFowardIceTime = SetFowardIceTime();
            HomeDefenseIceTime = SetDefenseIceTime();
            AwayFowardIceTime = SetFowardIceTime();
            AwayDefenseIceTime = SetDefenseIceTime();

            // Penalties must exist before SetPowerPlay, because a team's number of power-play
            // goals is capped by the opponent's penalty count.
            DistributePenalties();
            SetPowerPlay(Home, Away, GoalHome, PenaltyAwayList.Count);
            SetPowerPlay(Away, Home, GoalAway, PenaltyHomeList.Count);
            // Times come back in the same order as the goal objects. A negative time is the
            // overtime winner, which is why the loop flags those goals as Overtime.
            List<int> times = SetGoalsTime(ScoreHome);

            for (int i = 0; i < ScoreHome; i++)
            {
                GoalHome[i].Time = times[i];
                if (GoalHome[i].Time < 0)
                {
                    GoalHome[i].Overtime = true;
                }
            }

            List<int> times2 = SetGoalsTime(ScoreAway);

            for (int i = 0; i < ScoreAway; i++)
            {
                GoalAway[i].Time = times2[i];
                if (GoalAway[i].Time < 0)
                {
                    GoalAway[i].Overtime = true;
                }
            }

            // This step needs both the goal times and the PowerPlay flags. It places every penalty
            // and fills the special-team slots that the four ComputeIceTime calls read next.
            SetPenaltyTime(PenaltyHomeList, PenaltyAwayList, GoalHome, GoalAway);

            ComputeIceTimeDefense(Home, HomeDefenseIceTime);
            ComputeIceTimeDefense(Away, AwayDefenseIceTime);
            ComputeIceTimeForward(Home, HomeFowardIceTime);
            ComputeIceTimeForward(Away, AwayFowardIceTime);

            // Scorers are chosen before assists because SetAssist and the milestone check both
            // read Skaters[0] as the goal scorer.
            SetGoalScorer(Home, ScoreHome, GoalHome);
            SetGoalScorer(Away, ScoreAway, GoalAway);
            // Away shot times receive the home times as othertime, so the two teams' shots are
            // kept more than 2 seconds apart where a free second is found.
            ShotTimeHome = SetShotsTime(ShotHome, ScoreHome, null);
            ShotTimeAway = SetShotsTime(ShotAway, ScoreAway, ShotTimeHome);
            SetShoter(Home, (ShotHome - ScoreHome), ShotHomeList, ShotTimeHome);
            SetShoter(Away, (ShotAway - ScoreAway), ShotAwayList, ShotTimeAway);

            for (int i = 0; i < ShotHomeList.Count; i++)
            {
                Events.Add(new GameEvent(GameEventType.Shot, GetPeriodFromTime(ShotTimeHome[i]), ShotTimeHome[i], Home.ID, ShotHomeList[i].ID, null, null));
            }
            for (int i = 0; i < ShotAwayList.Count; i++)
            {
                Events.Add(new GameEvent(GameEventType.Shot, GetPeriodFromTime(ShotTimeAway[i]), ShotTimeAway[i], Away.ID, ShotAwayList[i].ID, null, null));
            }

            for (int i = 0; i < GoalHome.Count; i++)
            {
                // SetAssist runs before PlayerId is read for the event. plus counts this scorer's
                // goals up to and including goal i in this game (j <= i); for example, a player's
                // second goal here gets plus = 2, and GetEvent adds that to the career count.
                SetAssist(Home, GoalHome[i]);
                List<int> stats = GoalHome[i].PlayerId;
                int plus = 0;

                for (int j = 0; j < GoalHome.Count(); j++)
                {
                    if (j <= i && GoalHome[j].PlayerId[0] == GoalHome[i].PlayerId[0])
                    {
                        plus++;
                    }
                }
                Events.Add(new GameEvent(
                    GameEventType.Goal, GetPeriodFromTime(GoalHome[i].Time), GoalHome[i].Time, Home.ID, stats, GoalHome[i].PowerPlay, GetEvent(GoalHome[i].Skaters[0], plus)));
            }

            for (int i = 0; i < GoalAway.Count; i++)
            {
                SetAssist(Away, GoalAway[i]);
                List<int> stats = GoalAway[i].PlayerId;
                int plus = 0;

                for (int j = 0; j < GoalAway.Count(); j++)
                {
                    if (j <= i && GoalAway[j].PlayerId[0] == GoalAway[i].PlayerId[0])
                    {
                        plus++;
                    }
                }

                Events.Add(new GameEvent(
                    GameEventType.Goal, GetPeriodFromTime(GoalAway[i].Time), GoalAway[i].Time, Away.ID, stats, GoalAway[i].PowerPlay, GetEvent(GoalAway[i].Skaters[0], plus)));
            }

            for (int i = 0; i < PenaltyHomeList.Count; i++)
            {
                Events.Add(new GameEvent(GameEventType.Penalty, GetPeriodFromTime(PenaltyHomeList[i].Time), PenaltyHomeList[i].Time, Home.ID, PenaltyHomeList[i].SkaterId, PenaltyHomeList[i].Type, null));
            }

            for (int i = 0; i < PenaltyAwayList.Count; i++)
            {
                Events.Add(new GameEvent(GameEventType.Penalty, GetPeriodFromTime(PenaltyAwayList[i].Time), PenaltyAwayList[i].Time, Away.ID, PenaltyAwayList[i].SkaterId, PenaltyAwayList[i].Type, null));
            }

            // When neither team is the user team or the minor team, and the game is neither saved
            // nor a playoff game, the event list is emptied. Time on ice already added to skater
            // stats above is kept.
            if (Home.ID != League.USER_TEAM
                && Away.ID != League.USER_TEAM
                && Home.ID != League.MINOR_TEAM
                && Away.ID != League.MINOR_TEAM
                && !SaveData
                && !Playoff)
            {
                Events.Clear();
            }
        }

        /// <summary>
        /// Each penalty goes to a skater drawn with replacement from the matching discipline pool,
        /// with a type drawn from 0..12. For example, PenaltyHome[1] = 3 gives three penalties from
        /// skaters whose Discipline is 3. An empty pool drops those penalties. Each penalty starts
        /// at time 0, which SetPenaltyTime treats as not yet placed.
        /// </summary>
        private void DistributePenalties()
        {
            for (int i = 0; i < PenaltyHome.Length; i++)
            {
                if (PenaltyHome[i] > 0)
                {
                    List<Skater> players = SkaterHome.Where(x => (int)x.Discipline == (i + 2)).ToList();
                    if (players.Count > 0)
                    {
                        for (int j = 0; j < PenaltyHome[i]; j++)
                        {
                            Skater athlete = players[League.Generator.Next(0, players.Count)];
                            PenaltyType penType = (PenaltyType)League.Generator.Next(0, 13);
                            PenaltyHomeList.Add(new Penalty(athlete, 0, penType));
                        }
                    }
                }
            }
            for (int i = 0; i < PenaltyAway.Length; i++)
            {
                if (PenaltyAway[i] > 0)
                {
                    List<Skater> players = SkaterAway.Where(x => (int)x.Discipline == (i + 2)).ToList();
                    if (players.Count > 0)
                    {
                        for (int j = 0; j < PenaltyAway[i]; j++)
                        {
                            Skater athlete = players[League.Generator.Next(0, players.Count)];
                            PenaltyType penType = (PenaltyType)League.Generator.Next(0, 13);
                            PenaltyAwayList.Add(new Penalty(athlete, 0, penType));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns some of team one's goals into power-play goals, based on team one's overall rating
        /// 3 against team two's overall rating 4. It also chooses which power-play unit and which
        /// penalty-kill unit were involved.
        /// </summary>
        private void SetPowerPlay(Team one, Team two, List<Goal> goalOne, int ppOne)
        {
            // Capping at ppOne keeps the count of power-play goals no larger than the opponent's
            // penalty list. SetPenaltyTime relies on this when it pairs each power-play goal with
            // the next opponent penalty.
            int nbPP = Math.Min(goalOne.Count(x => x.Overtime == false), ppOne);

            if (nbPP > 0)
            {
                // Worked examples. If teamDisc = 1.0, then nb = 4 and chance = 3. If teamDisc = 5,
                // then nb = 20, which clamps to 6 and gives 5, plus 5 - 3 = 2 for a final 7. If
                // teamDisc = -5, the result is -16, which is raised to the floor of 1.
                float teamDisc = one.GetOverall(3, true) * 1.15f - two.GetOverall(4, true) * 0.85f;
                int nb = Convert.ToInt16(teamDisc / 0.25f);
                int chance = Math.Max(Math.Min(6, nb), -7) - 1;
                if (Math.Abs(teamDisc) > 3)
                {
                    chance += Convert.ToInt32(teamDisc) - 3;
                }

                chance = Math.Max(1, chance);
                // Sorting by a random key shuffles the goals, so which ones are tested against
                // chance is random; only the first nbPP in shuffled order get a roll.
                List<Goal> gls = goalOne.Where(x => x.Overtime == false).OrderBy(x => League.Generator.Next(0, goalOne.Count())).ToList();

                for (int i = 0; i < nbPP; i++)
                {
                    // chance is a percentage, since Next(1, 101) yields 1..100.
                    if (League.Generator.Next(1, 101) <= chance)
                    {
                        // Next(0, 100) <= 66 matches 67 of the 100 possible values, so unit 1 is
                        // picked about two thirds of the time for each side.
                        int powerPlayUnit = League.Generator.Next(0, 100) <= 66 ? 1 : 2;
                        int penaltyKillUnit = League.Generator.Next(0, 100) <= 66 ? 1 : 2;

                        gls[i].PowerPlay = true;
                        gls[i].PowerPlayUnit = powerPlayUnit;
                        gls[i].PenaltyKillUnit = penaltyKillUnit;
                    }
                }
            }
        }

        /// <summary>
        /// Each scorer is a cumulative-weight pick. For example, with weights 0.3, 0.2, ... and per
        /// = 0.45, index 0 fails (0.3), then index 1 succeeds (0.5 &gt; 0.45). Power-play goals
        /// pick from the 5 skaters of the goal's unit; other goals pick from 18 weights.
        /// </summary>
        private void SetGoalScorer(Team scoringTeam, int nbGoal, List<Goal> goalList)
        {
            for (int i = 0; i < nbGoal; i++)
            {
                if (goalList[i].PowerPlay)
                {
                    Skater[] powerPlayUnit = goalList[i].PowerPlayUnit == 1 ? scoringTeam.LineUp.PowerPlay : scoringTeam.LineUp.PowerPlay2;
                    float[] weight = scoringTeam.LineUp.GetPowerPlayGoalWeight(goalList[i].PowerPlayUnit);
                    float per = (League.Generator.Next(0, 1000)) / 1000f;
                    float add = 0;

                    for (int j = 0; j < 5; j++)
                    {
                        float wf = weight[j];

                        if (wf + add > per)
                        {
                            goalList[i].AddScorer(powerPlayUnit[j]);
                            break;
                        }
                        add += wf;
                    }
                }
                else
                {
                    float per = (League.Generator.Next(0, 1000)) / 1000f;
                    float add = 0;

                    // The first 12 weights map to Forwards[0..11] and the last 6 map to
                    // Defenses[0..5].
                    for (int j = 0; j < 18; j++)
                    {
                        float wf2 = scoringTeam.LineUp.GoalWeight[j];

                        if (wf2 + add > per)
                        {
                            if (j < 12)
                            {
                                goalList[i].AddScorer(scoringTeam.LineUp.Forwards[j]);
                            }
                            else
                            {
                                goalList[i].AddScorer(scoringTeam.LineUp.Defenses[j - 12]);
                            }
                            break;
                        }
                        add += wf2;
                    }
                }
            }
        }

        /// <summary>
        /// Picks a shooter for each of the nbShot non-goal shots. The pool depends on the game
        /// state at that shot's time: the 18 even-strength weights, the 5-man power-play unit, or
        /// the 4-man penalty-kill unit.
        /// </summary>
        public void SetShoter(Team shotingTeam, int nbShot, List<Skater> shotList, List<int> time)
        {
            for (int i = 0; i < nbShot; i++)
            {
                // IsTimePowerPlay returns 0 at even strength. It returns a positive unit number
                // when the shooting team has the advantage and a negative unit number when it is
                // shorthanded.
                int power = IsTimePowerPlay(time[i], shotingTeam.ID == Home.ID);

                if (power == 0) //Not during powerplay
                {
                    float per = (League.Generator.Next(0, 1000)) / 1000f;
                    float add = 0;

                    for (int j = 0; j < 18; j++)
                    {
                        float wf2 = shotingTeam.LineUp.ShotWeight[j];

                        if (wf2 + add > per)
                        {
                            if (j < 12)
                            {
                                shotList.Add(shotingTeam.LineUp.Forwards[j]);
                            }
                            else
                            {
                                shotList.Add(shotingTeam.LineUp.Defenses[j - 12]);
                            }

                            break;
                        }
                        add += wf2;
                    }
                }
                else if (power > 0) //Powerplay Unit
                {
                    int id = Math.Abs(power);
                    Skater[] powerplayLine = id == 1 ? shotingTeam.LineUp.PowerPlay : shotingTeam.LineUp.PowerPlay2;
                    float[] weight = shotingTeam.LineUp.GetPowerPlayShotWeight(id);
                    float per = (League.Generator.Next(0, 1000)) / 1000f;
                    float add = 0;

                    for (int j = 0; j < 5; j++)
                    {
                        float wf = weight[j];

                        if (wf + add > per)
                        {
                            shotList.Add(powerplayLine[j]);
                            break;
                        }
                        add += wf;
                    }
                }
                else //Pentalty Kill Units
                {
                    int id = Math.Abs(power);
                    Skater[] penaltyKillLine = id == 1 ? shotingTeam.LineUp.PenaltyKill : shotingTeam.LineUp.PenaltyKill2;
                    float[] weight = shotingTeam.LineUp.GetPenaltyKillShotWeight(id);
                    float per = (League.Generator.Next(0, 1000)) / 1000f;
                    float add = 0;

                    for (int j = 0; j < 4; j++)
                    {
                        float wf = weight[j];

                        if (wf + add > per)
                        {
                            shotList.Add(penaltyKillLine[j]);
                            break;
                        }
                        add += wf;
                    }
                }
            }
        }

        /// <summary>
        /// The penalty window is inclusive at both ends. Home penalties are checked first, so if
        /// windows overlap, the first matching home penalty decides the result. For example, a
        /// penalty at 2030 with Duration 30 covers times 2000..2030.
        /// </summary>
        public int IsTimePowerPlay(int time, bool home)
        {
            foreach (Penalty pen in PenaltyHomeList)
            {
                if (pen.Time - pen.Duration <= time && pen.Time >= time)
                {
                    // Game time counts down, so a window runs from pen.Time down to
                    // pen.Time - Duration. Unit 2 is reported once more than 80 seconds have
                    // passed; unit 1 before that. A home penalty leaves home shorthanded.
                    if (time < pen.Time - 80)
                        return home ? (-2) : 2;
                    else
                        return home ? (-1) : 1;
                }
            }

            // This loop mirrors the home case: an away penalty puts the home side on the power
            // play, so the signs are flipped.
            foreach (Penalty pen in PenaltyAwayList)
            {
                if (pen.Time - pen.Duration <= time && pen.Time >= time)
                {
                    if (time < pen.Time - 80)
                        return home ? (2) : -2;
                    else
                        return home ? (1) : -1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns one time per goal, in seconds remaining. Regulation times are drawn from
        /// 5..3594, and a redraw happens whenever the time lands too close to an earlier time in
        /// the same list. The other team's goals are not checked.
        /// </summary>
        private List<int> SetGoalsTime(int score)
        {
            List<int> ret = new List<int>();

            // In an overtime game, the team whose score equals the higher score gets its last goal
            // in overtime. For example, in a 3–2 game, the winner gets two regulation times and
            // one negative time.
            if (OT && score == Math.Max(ScoreHome, ScoreAway)) //Goal is Overtime & Winning goal
            {
                for (int i = 0; i < score - 1; i++) //Put goal Anytime iin regular time
                {
                    // Regulation goals of the overtime winner are kept more than 5 seconds apart;
                    // the branch below uses 3 seconds.
                    int goalTime = League.Generator.Next(5, 3595);
                    while (ret.Count(x => goalTime >= x - 5 && goalTime <= x + 5) > 0)
                    {
                        goalTime = League.Generator.Next(5, 3595);
                    }

                    ret.Add(goalTime);
                }

                // The overtime goal time is -(1..1199) in playoffs and -(1..299) otherwise,
                // because Next excludes its upper bound.
                int ceil = Playoff ? 1200 : 300;
                ret.Add(-League.Generator.Next(1, ceil));
            }
            else
            {
                for (int i = 0; i < score; i++) //Put goal Anytime iin regular time
                {
                    int goalTime = League.Generator.Next(5, 3595);
                    while (ret.Count(x => goalTime >= x - 3 && goalTime <= x + 3) > 0)
                    {
                        goalTime = League.Generator.Next(5, 3595);
                    }

                    ret.Add(goalTime);
                }
            }

            return ret;
        }

        /// <summary>
        /// Gives each power-play goal a matching opponent penalty that ends at the goal. Every
        /// remaining penalty is dropped at a free time outside the blocked intervals. Each
        /// penalty's seconds are credited to the special-team slots of both teams' ice-time arrays.
        /// </summary>
        private void SetPenaltyTime(List<Penalty> penaltiesHome, List<Penalty> penaltiesAway, List<Goal> goals, List<Goal> awayGoals)
        {
            List<int[]> doNotPut = new List<int[]>();

            List<int> reg = new List<int>();

            foreach (Goal goal in goals.Where(x => x.Overtime == false))
            {
                reg.Add(goal.Time);
            }

            foreach (Goal goal in awayGoals.Where(x => x.Overtime == false))
            {
                reg.Add(goal.Time);
            }

            // Because the clock counts down, descending order is chronological, so the entry just
            // before a goal in reg is the previous goal.
            reg = reg.OrderByDescending(x => x).ToList();//Sort all goals time

            int penSave = 0;

            foreach (Goal goal in goals)
            {
                if (goal.PowerPlay)
                {
                    // The first goal of the game may look back to the opening faceoff (3600 -
                    // time). Any later goal is limited by the gap to the previous goal. For
                    // example, a goal at 2000 after one at 2050 gives 50 seconds.
                    int availableTime = 3600 - goal.Time;
                    int currentLimit = 118;
                    int goalIndex = reg.IndexOf(goal.Time);
                    if (goalIndex > 0)
                    {
                        availableTime = reg[goalIndex - 1] - goal.Time;
                    }

                    currentLimit = Math.Min(currentLimit, availableTime);

                    // With a limit of 50, timing falls in 10..49. If timing is 30, the penalty
                    // sits at 2030 with duration 30, so the power-play window runs from 2030 down
                    // to the goal at 2000.
                    int timing = League.Generator.Next(Math.Min(10, currentLimit - 1), currentLimit);
                    penaltiesAway[penSave].Time = goal.Time + timing;
                    penaltiesAway[penSave].Duration = timing;

                    // Up to 80 seconds are credited to unit one and the rest to unit two. For
                    // example, timing 100 gives 80 and 20, and timing 30 gives 30 and 0.
                    int minority = Math.Min(80, timing);
                    int majority = Math.Max(0, timing - 80);

                    AwayFowardIceTime[PENALTYKILL_ONE] += minority;
                    HomeFowardIceTime[POWERPLAY_ONE] += minority;
                    AwayFowardIceTime[PENALTYKILL_TWO] += majority;
                    HomeFowardIceTime[POWERPLAY_TWO] += majority;

                    AwayDefenseIceTime[5] += minority;
                    HomeDefenseIceTime[3] += minority;
                    AwayDefenseIceTime[6] += majority;
                    HomeDefenseIceTime[4] += majority;

                    doNotPut.Add(new int[] { goal.Time, penaltiesAway[penSave].Time }); // No other penalty starts during this power play
                    penSave++;
                }
                else
                {
                    // This blocks the 120 seconds before an even-strength goal (higher clock
                    // values), so no later penalty can begin within the two minutes before it.
                    doNotPut.Add(new int[] { goal.Time, goal.Time + 120 });
                }
            }

            penSave = 0;

            foreach (Goal goal in awayGoals)
            {
                if (goal.PowerPlay)
                {
                    int availableTime = 3600 - goal.Time;
                    int currentLimit = 118;
                    int goalIndex = reg.IndexOf(goal.Time);
                    if (goalIndex > 0)
                    {
                        availableTime = reg[goalIndex - 1] - goal.Time;
                    }

                    currentLimit = Math.Min(currentLimit, availableTime);

                    int timing = League.Generator.Next(Math.Min(10, currentLimit - 1), currentLimit);
                    penaltiesHome[penSave].Time = goal.Time + timing;
                    penaltiesHome[penSave].Duration = timing;

                    int minority = Math.Min(80, timing);
                    int majority = Math.Max(0, timing - 80);

                    AwayFowardIceTime[POWERPLAY_ONE] += minority;
                    HomeFowardIceTime[PENALTYKILL_ONE] += minority;
                    AwayFowardIceTime[POWERPLAY_TWO] += majority;
                    HomeFowardIceTime[PENALTYKILL_TWO] += majority;

                    AwayDefenseIceTime[3] += minority;
                    HomeDefenseIceTime[5] += minority;
                    AwayDefenseIceTime[4] += majority;
                    HomeDefenseIceTime[6] += majority;

                    doNotPut.Add(new int[] { goal.Time, penaltiesHome[penSave].Time });
                    penSave++;
                }
                else
                {
                    doNotPut.Add(new int[] { goal.Time, goal.Time + 120 });
                }
            }

            // Penalties still at time 0 were not tied to a goal. Each one is drawn from 1..3599
            // and redrawn while it falls inside any blocked interval.
            foreach (Penalty pen in penaltiesHome.Where(x => x.Time == 0))
            {
                bool fine = false;
                int time = 0;
                while (!fine)
                {
                    time = League.Generator.Next(1, 3600);
                    fine = !doNotPut.Any(x => time >= x[0] && time <= x[1]);
                }

                pen.Time = time;
                // This blocks the two minutes after the penalty, so later penalties do not start
                // inside it.
                doNotPut.Add(new int[] { pen.Time - 120, pen.Time });
                // Each untied penalty counts as a full 120 seconds, split 80/40 between units,
                // matching the 80-second unit change used by IsTimePowerPlay.
                AwayFowardIceTime[POWERPLAY_ONE] += 80;
                AwayFowardIceTime[POWERPLAY_TWO] += 40;
                HomeFowardIceTime[PENALTYKILL_ONE] += 80;
                HomeFowardIceTime[PENALTYKILL_TWO] += 40;

                AwayDefenseIceTime[3] += 80;
                AwayDefenseIceTime[4] += 40;
                HomeDefenseIceTime[5] += 80;
                HomeDefenseIceTime[6] += 40;
            }

            foreach (Penalty pen in penaltiesAway.Where(x => x.Time == 0))
            {
                bool fine = false;
                int time = 0;
                while (!fine)
                {
                    time = League.Generator.Next(1, 3600);
                    fine = !doNotPut.Any(x => time >= x[0] && time <= x[1]);
                }

                pen.Time = time;
                doNotPut.Add(new int[] { pen.Time - 120, pen.Time });
                AwayFowardIceTime[PENALTYKILL_ONE] += 80;
                AwayFowardIceTime[PENALTYKILL_TWO] += 40;
                HomeFowardIceTime[POWERPLAY_ONE] += 80;
                HomeFowardIceTime[POWERPLAY_TWO] += 40;

                AwayDefenseIceTime[5] += 80;
                AwayDefenseIceTime[6] += 40;
                HomeDefenseIceTime[3] += 80;
                HomeDefenseIceTime[4] += 40;
            }
        }

        /// <summary>
        /// Special-team seconds are taken out of the four lines' even-strength time in a
        /// 40/25/25/remainder split, then credited in full to the non-defensemen of each unit. For
        /// example, a total of 200 removes 80, 50, 50 and 20. The last share is computed as a
        /// remainder, so the four shares always add up to total.
        /// </summary>
        private void ComputeIceTimeForward(Team team, int[] toi)
        {
            int total = toi[POWERPLAY_ONE] + toi[POWERPLAY_TWO]
                + toi[PENALTYKILL_ONE] + toi[PENALTYKILL_TWO];

            int[] six = new int[4]
            {
                Convert.ToInt32(total * 0.40f),
                Convert.ToInt32(total * 0.25f),
                Convert.ToInt32(total * 0.25f),
                total - Convert.ToInt32(total * 0.40f) - Convert.ToInt32(total * 0.25f) - Convert.ToInt32(total * 0.25f)
            };

            foreach (Skater player in team.LineUp.GetOffenseLine(1).Where(x => x != null))
            {
                player.GetStats(StatType, LeagueId, team.ID).TimeOnIce += (toi[0] - six[0]);
            }

            foreach (Skater player in team.LineUp.GetOffenseLine(2).Where(x => x != null))
            {
                player.GetStats(StatType, LeagueId, team.ID).TimeOnIce += (toi[1] - six[1]);
            }

            foreach (Skater player in team.LineUp.GetOffenseLine(3).Where(x => x != null))
            {
                player.GetStats(StatType, LeagueId, team.ID).TimeOnIce += (toi[2] - six[2]);
            }

            foreach (Skater player in team.LineUp.GetOffenseLine(4).Where(x => x != null))
            {
                player.GetStats(StatType, LeagueId, team.ID).TimeOnIce += (toi[3] - six[3]);
            }

            foreach (Skater player in team.LineUp.PowerPlay.Where(x => x != null && x.Position != Position.D))
            {
                player.GetStats(StatType, LeagueId, team.ID).TimeOnIce += toi[POWERPLAY_ONE];
            }

            foreach (Skater player in team.LineUp.PowerPlay2.Where(x => x != null && x.Position != Position.D))
            {
                player.GetStats(StatType, LeagueId, team.ID).TimeOnIce += toi[POWERPLAY_TWO];
            }

            foreach (Skater player in team.LineUp.PenaltyKill.Where(x => x != null && x.Position != Position.D))
            {
                player.GetStats(StatType, LeagueId, team.ID).TimeOnIce += toi[PENALTYKILL_ONE];
            }

            foreach (Skater player in team.LineUp.PenaltyKill2.Where(x => x != null && x.Position != Position.D))
            {
                player.GetStats(StatType, LeagueId, team.ID).TimeOnIce += toi[PENALTYKILL_TWO];
            }
        }

        /// <summary>
        /// Pairs 1 and 2 lose 40% and 30% of half the special-team total. For example, a total of
        /// 200 gives a half of 100, so pair 1 loses 40 and pair 2 loses 30. Pair 3 keeps its full
        /// base time, and the defensemen in each special-team unit gain that unit's seconds.
        /// </summary>
        private void ComputeIceTimeDefense(Team team, int[] toi)
        {
            int total = toi[3] + toi[4]
                + toi[5] + toi[6];

            int totaltwice = total / 2;
            int[] six = new int[3]
            {
                Convert.ToInt32(totaltwice * 0.40f),
                Convert.ToInt32(totaltwice * 0.30f),
                (total - Convert.ToInt32(totaltwice * .4f) - Convert.ToInt32(totaltwice * .3f))
            };

            foreach (Skater player in team.LineUp.GetDefensePair(1).Where(x => x != null))
            {
                player.GetStats(StatType, LeagueId, team.ID).TimeOnIce += (toi[0] - six[0]);
            }

            foreach (Skater player in team.LineUp.GetDefensePair(2).Where(x => x != null))
            {
                player.GetStats(StatType, LeagueId, team.ID).TimeOnIce += (toi[1] - six[1]);
            }

            foreach (Skater player in team.LineUp.GetDefensePair(3).Where(x => x != null))
            {
                player.GetStats(StatType, LeagueId, team.ID).TimeOnIce += toi[2];
            }

            foreach (Skater player in team.LineUp.PowerPlay.Where(x => x != null && x.Position == Position.D))
            {
                player.GetStats(StatType, LeagueId, team.ID).TimeOnIce += toi[3];
            }

            foreach (Skater player in team.LineUp.PowerPlay2.Where(x => x != null && x.Position == Position.D))
            {
                player.GetStats(StatType, LeagueId, team.ID).TimeOnIce += toi[4];
            }

            foreach (Skater player in team.LineUp.PenaltyKill.Where(x => x != null && x.Position == Position.D))
            {
                player.GetStats(StatType, LeagueId, team.ID).TimeOnIce += toi[5];
            }

            foreach (Skater player in team.LineUp.PenaltyKill2.Where(x => x != null && x.Position == Position.D))
            {
                player.GetStats(StatType, LeagueId, team.ID).TimeOnIce += toi[6];
            }
        }

        private int[] SetFowardIceTime()
        {
            int[] forwardIce = new int[8];
            forwardIce[0] = League.Generator.Next(1110, 1200);
            forwardIce[1] = League.Generator.Next(930, 1020);
            forwardIce[2] = League.Generator.Next(780, 870);
            int currentTime = forwardIce[0] + forwardIce[1] + forwardIce[2];
            forwardIce[3] = League.Generator.Next(3510 - currentTime, 3600 - currentTime);

            return forwardIce;
        }

        /// <summary>
        /// Pair 1 gets 1320..1439 seconds and pair 2 gets 1180..1299. Pair 3 fills the total up to
        /// 3480..3599. Slots 3–6 start at 0 for SetPenaltyTime.
        /// </summary>
        private int[] SetDefenseIceTime()
        {
            int[] defenseIce = new int[7];
            defenseIce[0] = League.Generator.Next(1320, 1440);
            defenseIce[1] = League.Generator.Next(1180, 1300);
            int currentTimeDef = defenseIce[0] + defenseIce[1];
            defenseIce[2] = League.Generator.Next(3480 - currentTimeDef, 3600 - currentTimeDef);

            return defenseIce;
        }

        /// <summary>
        /// Draws one time for each non-goal shot, keeping it more than 2 seconds from this team's
        /// earlier shots and from othertime when that is given.
        /// </summary>
        private List<int> SetShotsTime(int shot, int score, List<int> othertime)
        {
            int total = (shot - score);
            List<int> ret = new List<int>();
            int cap = 1;
            if (OT)
            {
                // In an overtime game, cap is the smallest goal time across both teams, which is
                // the negative overtime goal. For example, -120 lets shots fall anywhere from -120
                // to 3599, placing some shots in overtime.
                cap = Math.Min(GoalAway.Count == 0 ? 4000 : GoalAway.Min(x => x.Time), GoalHome.Count == 0 ? 4000 : GoalHome.Min(x => x.Time));
            }
            for (int i = 0; i < total; i++)
            {
                int shotTime = League.Generator.Next(cap, 3600);

                // There are at most 36 redraws; after that the last draw is kept even if it is
                // close to another shot.
                for (int j = 0; j <= 35; j++)
                {
                    if (ret.Count(x => shotTime >= x - 2 && shotTime <= (x + 2)) > 0
                        || (othertime != null && othertime.Count(x => shotTime >= x - 2 && shotTime <= (x + 2)) > 0))
                    {
                        shotTime = League.Generator.Next(cap, 3600);
                    }
                    else
                    {
                        break;
                    }
                }
                ret.Add(shotTime);
            }

            return ret;
        }

        /// <summary>
        /// Records who was on ice for both teams and then picks the assisters for one goal.
        /// </summary>
        public void SetAssist(Team t, Goal goal)
        {
            Team other = t.ID == Home.ID ? Away : Home;
            // Returns the number of assists to give: 0, 1 or 2.
            int passe = GetNbPasse();
            if (goal.PowerPlay)
            {
                Skater scorer = goal.Skaters[0];

                List<Skater> players = goal.PowerPlayUnit == 1 ? t.LineUp.PowerPlay.ToList() : t.LineUp.PowerPlay2.ToList();
                foreach (Skater player in players)
                {
                    goal.AddOnIce(true, player);//Add onice powerplay
                }
                // The opponent's penalty-kill unit is chosen by the goal's PowerPlayUnit number.
                foreach (Skater player in goal.PowerPlayUnit == 1 ? other.LineUp.PenaltyKill.ToList() : other.LineUp.PenaltyKill2.ToList())
                {
                    goal.AddOnIce(false, player);//Add onice penaltykill 
                }

                players.Remove(scorer);
                List<Skater> allPP = (goal.PowerPlayUnit == 1 ? t.LineUp.PowerPlay : t.LineUp.PowerPlay2).ToList();
                allPP.Remove(scorer);

                // Weights are recomputed over the remaining candidates each round, and the pick is
                // removed, so no skater gets two assists on the same goal.
                for (int i = 0; i < passe; i++)
                {
                    float[] weight = t.LineUp.GetAssistWeight(allPP);
                    float per = (League.Generator.Next(0, 1000)) / 1000f;
                    float add = 0;

                    for (int j = 0; j < allPP.Count; j++)
                    {
                        float wf = weight[j];

                        if (wf + add > per)
                        {
                            goal.AddAssist(allPP[j]);
                            allPP.Remove(allPP[j]);
                            break;
                        }
                        add += wf;
                    }
                }
            }
            else
            {
                Skater scorer = goal.Skaters[0];

                // A two-skater group is the scorer's defense pair, so a random forward line is
                // added to it. Otherwise the scorer's forward line gets a random defense pair.
                List<Skater> players = t.LineUp.GetLine(scorer);
                if (players.Count == 2)
                {
                    players.AddRange(GetRandomForwards(t));
                }
                else
                {
                    players.AddRange(GetRandomDefense(t));
                }

                foreach (Skater player in players)
                {
                    goal.AddOnIce(true, player);//Add onice events
                }

                // The opponent's skaters on ice are its forward line and defense pair with the
                // same line numbers as the scoring team's.
                int offenseId = t.LineUp.GetLineId(players.First(x => x.Position != Position.D));
                int defenseId = t.LineUp.GetLineId(players.First(x => x.Position == Position.D));
                List<Skater> allPlayers = other.LineUp.GetOffenseLine(offenseId).ToList();
                allPlayers.AddRange(other.LineUp.GetDefensePair(defenseId).ToList());

                foreach (Skater player in allPlayers)
                {
                    goal.AddOnIce(false, player);//Add onice events
                }

                players.Remove(scorer);

                for (int i = 0; i < passe; i++)
                {
                    float per = (League.Generator.Next(0, 1000)) / 1000f;
                    float add = 0;
                    float[] weight = t.LineUp.GetAssistWeight(players);
                    for (int j = 0; j < players.Count; j++)
                    {
                        float wf = weight[j];

                        if (wf + add > per)
                        {
                            goal.AddScorer(players[j]);
                            players.Remove(players[j]);
                            break;
                        }
                        add += wf;
                    }
                }
            }
        }

        /// <summary>
        /// Maps clock time to period. For example, 2500 gives period 1, 1800 gives 2, 600 gives 3,
        /// and -50 gives 4 (overtime).
        /// </summary>
        private int GetPeriodFromTime(int time)
        {
            int p = 1;

            if (time <= 2400 && time > 1200)
            {
                p = 2;
            }
            if (time <= 1200 && time > 0)
            {
                p = 3;
            }
            else if (time <= 0)
            {
                p = 4;
            }

            return p;
        }

        /// <summary>
        /// Adds plus to the skater's career goal count and returns a milestone label at 1, 100,
        /// 200, 500, 1000 or 2000. For example, a career count of 99 with plus = 1 gives "100th
        /// Goal". Playoff games always return an empty string.
        /// </summary>
        private string GetEvent(Skater s, int plus)
        {
            string ret = "";
            if (!Playoff)
            {
                if (s.GetCareerGoalsCount(Playoff) + plus == 1)
                {
                    ret = "1st Goal";
                }
                else if (s.GetCareerGoalsCount(Playoff) + plus == 100)
                {
                    ret = "100th Goal";
                }
                else if (s.GetCareerGoalsCount(Playoff) + plus == 200)
                {
                    ret = "200th Goal";
                }
                else if (s.GetCareerGoalsCount(Playoff) + plus == 500)
                {
                    ret = "500th Goal";
                }
                else if (s.GetCareerGoalsCount(Playoff) + plus == 1000)
                {
                    ret = "1000th Goal";
                }
                else if (s.GetCareerGoalsCount(Playoff) + plus == 2000)
                {
                    ret = "2000th Goal";
                }
            }

            return ret;
        }

        // Randomly choose a defense pair to complete a forward line
        private List<Skater> GetRandomDefense(Team team)
        {
            // Per covers 0..99, so pair 1 is chosen 39% of the time, pair 2 33%, and pair 3 28%.
            int Per = League.Generator.Next(0, 100);

            if (Per <= 38)
            {
                return team.LineUp.GetDefensePair(1).ToList();
            }
            else if (Per <= 71)
            {
                return team.LineUp.GetDefensePair(2).ToList();
            }
            else
            {
                return team.LineUp.GetDefensePair(3).ToList();
            }
        }

        // Randomly choose a forward line to complete a defense pair
        private List<Skater> GetRandomForwards(Team team)
        {
            int Per = League.Generator.Next(0, 100);

            if (Per <= 32)
            {
                return team.LineUp.GetOffenseLine(1).ToList();
            }
            else if (Per <= 59)
            {
                return team.LineUp.GetOffenseLine(2).ToList();
            }
            else if (Per <= 82)
            {
                return team.LineUp.GetOffenseLine(3).ToList();
            }
            else
            {
                return team.LineUp.GetOffenseLine(4).ToList();
            }
        }

        /// <summary>
        /// With ranges of 7, 20 and 73, there is a 7% chance of no assist, 20% of one, and 73% of
        /// two.
        /// </summary>
        public int GetNbPasse()
        {
            int per = League.Generator.Next(0, 100);
            int[] stat = new int[] { 7, 20, 73 };

            return IsWhatRange(stat, per);
        }

        /// <summary>
        /// Returns the index of the bucket that contains value, where the buckets are consecutive
        /// widths. For example, value 30 with widths {7, 20, 73} falls in the bucket from 27 to 99,
        /// so the result is 2. A value beyond the total width returns 0.
        /// </summary>
        public int IsWhatRange(int[] array, int value)
        {
            int ret = 0;
            int temp = 0;
            for (int i = 0; i < array.Length; i++)
            {
                int range = temp + array[i];
                if (value >= temp && value < range)
                {
                    ret = i;
                    break;
                }
                temp = range;
            }
            return ret;
        }
    }
}
