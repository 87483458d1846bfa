using Hockey_Legacy_2.Enumerable;
using System;

namespace Hockey_Legacy_2.Model
{
    [Serializable]
    public class TeamStats
    {
        //Team Record part
        #region Team Record Part
        /// <summary>
        /// Season
        /// </summary>
        public String Season { get; set; }
        /// <summary>
        /// Stat Type
        /// </summary>
        public HLMCore.Model.StatType StatType { get; set; }
        /// <summary>
        /// Year
        /// </summary>
        public int Year { get; set; }
        /// <summary>
        /// Number of Win
        /// </summary>
        public int Win { get; set; }

        /// <summary>
        /// Number of Loss
        /// </summary>
        public int Loss { get; set; }
        /// <summary>
        /// Overtime Loss
        /// </summary>
        public int OTL { get; set; }
        /// <summary>
        /// Overtime Win
        /// </summary>
        public int OTW { get; set; }
        /// <summary>
        /// Number Of Game Played
        /// </summary>
        public int GamePlayed { get; set; }
        /// <summary>
        /// Number Of Points
        /// </summary>
        public int Points
        {
            get
            {
                // Points is not stored. It is worked out on each read from the current
                // League.GameConfig, so changing PointSystem changes the totals of records that
                // already exist.
                if (League.GameConfig.PointSystem == 0)
                {
                    // When PointSystem is 0, every win is worth 2 and an overtime loss is worth 1,
                    // so OTW has no effect. With Win=10 and OTL=3 the team has 23 points.
                    return (this.Win * 2) + this.OTL;
                }
                else
                {
                    // Win counts every win, overtime wins included, so Win - OTW gives the
                    // regulation wins worth 3 points. With Win=10, OTW=2 and OTL=3, that is 8*3 +
                    // 2*2 + 3 = 31.
                    return ((this.Win - this.OTW) * 3) + (this.OTW * 2) + this.OTL;
                }

            }
        }
        #endregion

        //GF GA PlusMinus Part
        #region GF GA PlusMinus Part
        /// <summary>
        /// Number of Goal For
        /// </summary>
        public int GF { get; set; }
        /// <summary>
        /// Number of Goal Against
        /// </summary>
        public int GA { get; set; }
        /// <summary>
        /// GF-GA
        /// </summary>
        public int PlusMinus
        {
            get
            {
                return this.GF - this.GA;
            }
        }
        #endregion

        //Shot Part + Power Play and Penalty Kill
        #region Shot Part + Power Play and Penalty Kill
        /// <summary>
        /// Field Shot For
        /// </summary>
        public int ShotFor { get; set; }
        /// <summary>
        /// Field Shot Against
        /// </summary>
        public int ShotAgainst { get; set; }
        /// <summary>
        /// Shot For / Game
        /// </summary>
        public float SFG
        {
            get
            {
                // With no games played this returns 0 so the division never uses a zero
                // denominator.
                if (this.GamePlayed > 0)
                {
                    return ((float)this.ShotFor / (float)this.GamePlayed);
                }
                else
                {
                    return 0.0f;
                }
            }
        }
        /// <summary>
        /// Shot Against / Game
        /// </summary>
        public float SAG
        {
            get
            {
                if (this.GamePlayed > 0)
                {
                    return ((float)this.ShotAgainst / (float)this.GamePlayed);
                }
                else
                {
                    return 0.0f;
                }
            }
        }
        /// <summary>
        /// Goal For / Game
        /// </summary>
        public float GFG
        {
            get
            {
                if (this.GamePlayed > 0)
                {
                    return ((float)this.GF / (float)this.GamePlayed);
                }
                else
                {
                    return 0.0f;
                }
            }
        }

        /// <summary>
        /// Goal Against / Game
        /// </summary>
        public float GAG
        {
            get
            {
                if (this.GamePlayed > 0)
                {
                    return ((float)this.GA / (float)this.GamePlayed);
                }
                else
                {
                    return 0.0f;
                }
            }
        }
        /// <summary>
        /// Text For Record
        /// </summary>
        public String Fiche
        {
            get
            {
                // With no games played this returns a zeroed record with the same number of fields
                // the chosen point system shows.
                if (this.GamePlayed == 0)
                {
                    if (League.GameConfig.PointSystem == 0)
                    {
                        return "(0 - 0 - 0)";
                    }
                    else
                    {
                        return "(0 - 0 - 0 - 0)";
                    }
                }
                else
                {
                    if (League.GameConfig.PointSystem == 0)
                    {
                        return "(" + this.Win + " - " + this.Loss + " - " + this.OTL + ")";
                    }
                    else
                    {
                        // The four fields are regulation wins, losses, overtime wins and overtime
                        // losses. They match the split used by the 3-point rule in Points.
                        return "(" + (this.Win - this.OTW) + " - " + this.Loss + " - " + this.OTW + " - " + this.OTL + ")";
                    }
                }
            }
        }
        /// <summary>
        /// Result Of PlayOff Series
        /// </summary>
        public TeamResult Result { get; set; }
        /// <summary>
        /// Field Power Play Goal
        /// </summary>
        public int PowerPlayGoal { get; set; }
        /// <summary>
        /// Field Penalty Kill Goal Against
        /// </summary>
        public int PenaltyKillGoalAgainst { get; set; }
        /// <summary>
        /// Field Power Play
        /// </summary>
        public int PowerPlay { get; set; }
        /// <summary>
        /// Field Penalty Kill
        /// </summary>
        public int PenaltyKill { get; set; }

        /// <summary>
        /// Power Play Percentage
        /// </summary>
        public float PowerPlayPercentage
        {
            get
            {
                // With no power plays this returns 0 instead of dividing by zero. With 5 goals on
                // 20 power plays the result is 25.
                if (this.PowerPlay > 0)
                {
                    return (float)((float)PowerPlayGoal / (float)PowerPlay) * 100;
                }
                else
                {
                    return 0f;
                }
            }
        }
        /// <summary>
        /// Penalty Kill Percentage
        /// </summary>
        public float PenaltyKillPercentage
        {
            get
            {
                // With no penalty kills this returns 0, not 100.
                if (this.PenaltyKill > 0)
                {
                    // The kill percentage is the share of penalty kills that ended without a goal
                    // against. With 20 kills and 3 goals against it is 85.
                    return (float)((float)(this.PenaltyKill - this.PenaltyKillGoalAgainst) / (float)this.PenaltyKill) * 100;

                }
                else
                {
                    return 0f;
                }
            }
        }
        /// <summary>
        /// Associated Team Id
        /// </summary>
        public int TeamId { get; set; }
        #endregion
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="type"></param>
        /// <param name="teamID"></param>
        public TeamStats(HLMCore.Model.StatType type, int teamID)
        {
            this.StatType = type;
            // Year and Season are taken from the global League.Year when the object is built, not
            // from the caller. With Year 2020 the season text is "2020/2021".
            this.Year = League.Year;
            this.Season = League.Year + "/" + (League.Year + 1);
            this.GamePlayed = 0;
            this.TeamId = teamID;
            this.Win = 0;
            this.Loss = 0;
            this.OTL = 0;
            this.GF = 0;
            this.GA = 0;
            this.ShotFor = 0;
            this.ShotAgainst = 0;
            this.PowerPlayGoal = 0;
            this.PenaltyKillGoalAgainst = 0;
            this.PowerPlay = 0;
            this.PenaltyKill = 0;
            // Result starts as TeamResult.Null, which stands for no playoff series result yet.
            this.Result = TeamResult.Null;
        }
        /// <summary>
        /// ToString Override
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The per-game values come from the derived properties, so they read 0 when GamePlayed
            // is 0.
            return this.GamePlayed + " GP " + this.Win + " W " + this.Loss + " L " + this.OTL + " OTL " + this.Points + " PTS " + this.GFG + " GF/G " + this.GAG + " GA/G " + this.PlusMinus + " +/- " + this.SFG + " SF/G " + this.SAG + " SA/G ";
        }
        /// <summary>
        /// Addition Operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static TeamStats operator +(TeamStats a, TeamStats b)
        {
            // Only the game count, wins, losses, overtime wins and overtime losses are summed. Every other stat
            // on the new object keeps the zero value set by the constructor, and StatType and
            // TeamId come from a.
            return new TeamStats(a.StatType, a.TeamId)
            {
                GamePlayed = (a.GamePlayed + b.GamePlayed),
                Loss = (a.Loss + b.Loss),
                OTL = (a.OTL + b.OTL),
                Win = (a.Win + b.Win),
                OTW = (a.OTW + b.OTW),
            };
        }
    }
}
