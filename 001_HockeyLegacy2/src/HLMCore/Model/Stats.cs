/*
 * Holds one player's counting stats for a league, team, season and stat type, for skaters and
 * goalies alike. Some values (points, penalty minutes, shots against, goals-against average, save
 * percentage) are computed from stored counters, and their setters throw the value away. Two
 * constructors load skater or goalie counters, and the + operator merges two records into a new
 * one. GetAverageTOI and GetGoaliePoint turn the counters into display text and a ranking score.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using System;
using System.Diagnostics;

namespace HLMCore.Model
{
    [Serializable]
    [DebuggerDisplay("{ToString()}")]
    public class Stats
    {

        public LeagueId League { get; set; }

        public int Team { get; set; }
        public StatType Type { get; set; }
        public int Season { get; set; }

        public int GamePlayed { get; set; }
        public int Goal { get; set; }
        public int Assist { get; set; }
        /// <summary>
        /// The setter discards its value, so Point always equals Goal + Assist.
        /// </summary>
        public int Point { get => Goal + Assist; set { } }
        public int Penalty { get; set; }
        /// <summary>
        /// Penalty counts infractions, and each one is worth two minutes here.
        /// </summary>
        public int PenaltyMinutes { get => Penalty * 2; private set { } }
        public int TimeOnIce { get; set; }
        public int PlusMinus { get; set; }
        public int Shot { get; set; }
        //Goalie specific
        public int Save { get; set; }
        public int GoalAgainst { get; set; }
        public int TOI { get; set; }
        public int Shutout { get; set; }
        public int Win { get; set; }
        /// <summary>
        /// The setter discards its value, so shots against is always saves plus goals against.
        /// </summary>
        public int ShotAgainst { get => Save + GoalAgainst; set { } }
        /// <summary>
        /// Gives goals against per 60 units of TOI, rounded to two decimals by formatting and
        /// parsing. For example, 5 goals over a TOI of 120 gives 5 / 2 = 2.50; a TOI of zero
        /// returns 0.
        /// </summary>
        public float GAA { get { if (TOI > 0) { return float.Parse((GoalAgainst / ((float)TOI / 60)).ToString("0.00")); } return 0; } set { } }
        /// <summary>
        /// Gives saves over shots against to three decimals, for example 90 / (90 + 10) = 0.900;
        /// the Save &gt; 0 check also keeps the divisor from being zero.
        /// </summary>
        public float SVS { get { if (Save > 0) { return float.Parse(((float)Save / ((float)ShotAgainst)).ToString("0.000")); } return 0; } set { } }

        public int PlayerId { get; set; }

        //Power play stats
        public int PowerPlayGoal { get; set; }
        public int PowerPlayAssist { get; set; }
        public int PowerPlayPoint => PowerPlayGoal + PowerPlayAssist;

        public Stats(LeagueId league, int team, StatType type, int season, int playerId)
        {
            League = league;
            Team = team;
            Type = type;
            Season = season;
            PlayerId = playerId;
        }
        public Stats(LeagueId league, StatType type, int gp, int g, int a, int t, int pm, int year, int team, int shot, int pim, int playerId)
        {
            League = league;
            Type = type;
            Season = year;
            GamePlayed = gp;
            Goal = g;
            Assist = a;
            // Minutes are stored as a penalty count, so odd input is truncated: pim 7 becomes
            // Penalty 3 and reads back as PenaltyMinutes 6.
            Penalty = pim / 2;
            TimeOnIce = t;
            PlusMinus = pm;
            Team = team;
            Shot = shot;
            PlayerId = playerId;
        }
        public Stats(LeagueId league, StatType type, int gp, int w, int s, int ga, int toi, int sh, int year, int team, int playerId)
        {
            League = league;
            Type = type;
            Season = year;
            Win = w;
            GamePlayed = gp;
            Save = s;
            GoalAgainst = ga;
            TOI = toi;
            Shutout = sh;
            Team = team;
            PlayerId = playerId;
        }
        /// <summary>
        /// Uses integer division, so a TimeOnIce of 3000 over 2 games gives 1500, shown as "25:00";
        /// no games played returns "00:00".
        /// </summary>
        public string GetAverageTOI()
        {
            string str = "00:00";

            if (GamePlayed > 0)
            {
                int avgTOI = TimeOnIce / GamePlayed;
                int min = avgTOI / 60;
                int sec = avgTOI % 60;

                str = (min <= 9 ? "0" + min.ToString() : min.ToString()) + ":" + (sec <= 9 ? "0" + sec.ToString() : sec.ToString());
            }

            return str;
        }
        /// <summary>
        /// Return the point value of the goalie. Gives one point per win, 1.5 per shutout and a bonus of 100 divided by the GAA.
        /// </summary>
        /// <param name="gameTreshold">minimum amount of game to qualify a goalie for the point.</param>
        /// <returns></returns>
        public float GetGoaliePoint(int gameTreshold = 30)
        {
            float tmp = 0.0f;
            // The game count must be strictly above the threshold, so exactly 30 games with the
            // default scores 0.
            if (GamePlayed > gameTreshold)
            {
                // A GAA of zero is replaced by 0.1, giving a bonus of 1000. For example, 20 wins,
                // 2 shutouts and a GAA of 2.5 gives 20 + 3 + 40 = 63.
                tmp = Win + (Shutout * 1.5f) + (1 / (GAA == 0 ? 0.1f : GAA) * 100);
            }
            return tmp;
        }
        public static Stats operator +(Stats a, Stats b)
        {
            // League, Type, Season and PlayerId come from a only, and Team is reset to 0; derived
            // values are recomputed from the summed counters.
            return new Stats(a.League, 0, a.Type, a.Season, a.PlayerId)
            {
                GamePlayed = a.GamePlayed + b.GamePlayed,
                Goal = a.Goal + b.Goal,
                Assist = a.Assist + b.Assist,
                Penalty = a.Penalty + b.Penalty,
                TimeOnIce = a.TimeOnIce + b.TimeOnIce,
                PlusMinus = a.PlusMinus + b.PlusMinus,
                Shot = a.Shot + b.Shot,
                PowerPlayAssist = a.PowerPlayAssist + b.PowerPlayAssist,
                PowerPlayGoal = a.PowerPlayGoal + b.PowerPlayGoal,

                Win = a.Win + b.Win,
                Save = a.Save + b.Save,
                GoalAgainst = a.GoalAgainst + b.GoalAgainst,
                TOI = a.TOI + b.TOI,
                Shutout = a.Shutout + b.Shutout
            };
        }
        public override string ToString()
        {
            // Looks up the team by id, so a merged record with Team 0 shows the city of team 0.
            return $"{Season} - {Type} - {Hockey_Legacy_2.Model.League.GetTeam(Team).City}";
        }
    }
}
