/*
 * Models a draft prospect whose hidden ratings are revealed step by step as scouting rises. The
 * full constructor scores the prospect, rolls a projected overall, may reset the progression curve
 * for top classes, builds progression data and then moves Potential to a level set by the draft
 * class. Scout adds to the fractional Scouted value. Its floor, Tier, decides which Visible
 * properties return real values instead of -1. The lighter constructor, used by Copy, sets fields
 * directly, and ToPlayer turns the prospect into a Goalie or Skater. In this class every random
 * draw comes from League.Generator.
 */
using System;
using System.Collections.Generic;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Trophies;

namespace Hockey_Legacy_2.Model
{
    [Serializable()]
    public class Rookie : Player
    {
        /// <summary>
        /// Set once in the full constructor as age, overall, potential, motivation and draft-class
        /// scores added together, so the potential and motivation parts vary between prospects with
        /// equal inputs.
        /// </summary>
        public double PointRecrue { get; set; }
        /// <summary>
        /// Adds PointType a second time on top of PointRecrue, so draft class weighs double here; a
        /// TOP1 prospect gains 880 from class alone.
        /// </summary>
        public double PointScout { get; set; }
        public DraftClass DraftClass { get; set; }
        public int GeneratedDraftYear { get; set; }

        /// <summary>
        /// Fractional scouting progress. Scout adds to it in small steps, and
        /// RandomiseScoutingInformation overwrites it with a whole number from 0 to 4.
        /// </summary>
        public float Scouted { get; set; }
        /// <summary>
        /// Chooses which scoutPoint entry Scout reads; countries whose enum value is below 5 keep
        /// their own, all others become WRD.
        /// </summary>
        public Country PlayingCountry { get; set; }
        public int ProjectedOverall { get; set; }
        /// <summary>
        /// The floor of Scouted; for example, Scouted 2.7 gives Tier 2. The setter discards any
        /// value, so Tier can only change through Scouted.
        /// </summary>
        public int Tier
        {
            get
            {
                return Convert.ToInt16(Math.Floor(Scouted));
            }
            set { }
        }
        public int OffenseRange { get; set; }
        public int DefenseRange { get; set; }

        /// <summary>
        /// Each Visible property returns -1 until Tier reaches its threshold: type and handedness
        /// at 1, offense and defense at 2, motivation and discipline at 3, injury and real stats at
        /// 4, projected overall at 5.
        /// </summary>
        public int VisiblePlayerType
        {
            get
            {
                if (Tier >= 1)
                {
                    return (int)PlayerType;
                }
                return -1;
            }
            set { }
        }
        public int VisibleHandeness
        {
            get
            {
                if (Tier >= 1)
                {
                    return (int)Handed;
                }
                return -1;
            }
            set { }
        }
        public int VisibleMotivation
        {
            get
            {
                if (Tier >= 3)
                {
                    return (int)Motivation;
                }
                return -1;
            }
            set { }
        }

        public int VisibleDiscipline
        {
            get
            {
                if (Tier >= 3)
                {
                    return (int)Discipline;
                }
                return -1;
            }
            set { }
        }
        /// <summary>
        /// InjuryResistance is a float, so it is floored before being shown; for example, 6.9 shows
        /// as 6.
        /// </summary>
        public int VisibleInjury
        {
            get
            {
                if (Tier >= 4)
                {
                    return (int)Math.Floor(InjuryResistance);
                }
                return -1;
            }
            set { }
        }
        /// <summary>
        /// Tier 5 needs Scouted of at least 5, which Scout only reaches for prospects whose region
        /// point is 3 or more.
        /// </summary>
        public int VisibleProjectionOverall
        {
            get
            {
                if (Tier >= 5)
                {
                    return ProjectedOverall;
                }
                return -1;
            }
            set { }
        }
        public int VisibleOffense
        {
            get
            {
                if (Tier >= 2)
                {
                    return OOffense;
                }
                return -1;
            }
            set { }
        }
        public int VisibleDefense
        {
            get
            {
                if (Tier >= 2)
                {
                    return ODefense;
                }
                return -1;
            }
            set { }
        }
        public bool VisibleRealStats
        {
            get
            {
                return Tier >= 4;
            }
            set { }
        }
        /// <summary>
        /// Both constructors take this from their year argument; GeneratedDraftYear is a separate
        /// value that only the lighter constructor sets.
        /// </summary>
        public int DraftEligibility { get; set; }
        /// <summary>
        /// The base call gets a fixed 200 as its second argument, a draft record of four -1 entries
        /// and an empty trophy list. The scoring below reads Age, Overall, Potential and
        /// Motivation, which the base call has set by then.
        /// </summary>
        public Rookie(int id, string firstName, string lastName, Position position, Handed handed, Potential potential, Motivation motivation, PlayerType playerType, int offense, int defense, int a, Contract contract, DateTime datetime, int height, int weight, Country country, DraftClass dc, float injuryResistance, int year, int maxOverall, int favoriteNumber, Motivation discipline)
            : base(id, 200, firstName, lastName, position, handed, potential, motivation, playerType, offense, defense, a, contract, datetime, new int[] { -1, -1, -1, -1 }, new List<Trophy>(), height, weight, country, injuryResistance, favoriteNumber, discipline)
        {
            IsProspect = true;
            DraftClass = dc;
            // Example: Age 18 gives 5. Overall 72 gives about 7.56. Franchise gives about 14.4.
            // Elite motivation gives about 9. TOP1 gives 440. The total is about 475.96, and
            // PointScout is then about 915.96.
            PointRecrue = PointAge() + PointOverall() + PointPotential() + PointMotivation() + PointType();
            PointScout = PointRecrue + PointType();
            if (((int)Country) < 5)
            {
                PlayingCountry = country;
            }
            else
            {
                PlayingCountry = Country.WRD;
            }
            // Integer division rounds down to the tens, so 67 becomes 60.
            OffenseRange = OOffense / 10 * 10;
            DefenseRange = ODefense / 10 * 10;
            // Runs before SetFakePotential changes Potential, so the projection is rolled from the
            // real potential rather than the shown one.
            SetProjectedOverall();
            DraftEligibility = year;
            MaxOverall = maxOverall;
            BoostTop3Pick();
            // Passes true for the TOP1, TOP3 and TOP5 classes. It comes after BoostTop3Pick, which
            // has set ProgressionCurve, and before SetFakePotential, which rewrites the list it
            // builds.
            GenerateProgressionInformations(DraftClass == DraftClass.TOP1 || DraftClass == DraftClass.TOP3 || DraftClass == DraftClass.TOP5);
            // Must stay last, because it reads the PotentialProgression list built by the previous
            // call.
            SetFakePotential();
        }

        /// <summary>
        /// Assigns fields directly with no scoring, curve boost or progression generation.
        /// ProjectedOverall is still rolled again, OriginalPotential and OriginalMotivation take
        /// the values passed in, and MaxOverall is set to -1.
        /// </summary>
        public Rookie(int id, string firstname, string lastname, Position position,
            Handed handed, Potential potential, Motivation motivation, PlayerType playerType,
            int offense, int defense, int height, int weight, Country country, DraftClass dc, DateTime datetime, int draftyear, float injuryResistance, int year, int favoriteNumber, Motivation discipline)
        {
            IsProspect = true;
            ID = id;
            FirstName = firstname;
            LastName = lastname;
            Position = position;
            Handed = handed;
            Potential = potential;
            Motivation = motivation;
            PlayerType = playerType;
            OOffense = offense;
            ODefense = defense;
            Height = height;
            Weight = weight;
            Country = country;
            PlayingCountry = ((int)Country) < 5 ? country : Country.WRD;
            Birthday = datetime;
            DraftClass = dc;
            GeneratedDraftYear = draftyear;
            InjuryResistance = injuryResistance;
            SetProjectedOverall();
            DraftEligibility = year;
            OriginalPotential = Potential;
            OriginalMotivation = Motivation;
            Discipline = discipline;
            FavoriteNumber = favoriteNumber;
            MaxOverall = -1;
        }

        /// <summary>
        /// Only TOP1 and TOP3 are changed. A draw of 9 out of 0 to 9 (10%) sets the curve to value
        /// 3 or 4, draws of 0 to 3 (40%) set Early, and draws of 4 to 8 (50%) set Linear.
        /// </summary>
        private void BoostTop3Pick()
        {
            if (DraftClass == DraftClass.TOP1 || DraftClass == DraftClass.TOP3)
            {
                int chance = League.Generator.Next(0, 10);

                if (chance >= 9)
                {
                    ProgressionCurve = (ProgressionCurve)League.Generator.Next(3, 5);
                }
                else if (chance <= 3)
                {
                    ProgressionCurve = ProgressionCurve.Early;
                }
                else
                {
                    ProgressionCurve = ProgressionCurve.Linear;
                }
            }
        }

        /// <summary>
        /// Each class gives a ceiling (max), a floor level (myMax) and a cumulative roll table.
        /// Index i of boundsMax is the Potential value that a roll lands on.
        /// </summary>
        private void SetFakePotential()
        {
            Potential myMax = Potential.Franchise;
            int max;
            int[] boundsMax;

            if (DraftClass == DraftClass.TOP1)
            {
                max = 1;
                boundsMax = new int[6] { 0, 5, 100, 0, 0, 0 };
            }
            else if (DraftClass == DraftClass.TOP3)
            {
                max = 1;
                boundsMax = new int[6] { -1, 0, 100, 0, 0, 0 };
            }
            else if (DraftClass == DraftClass.TOP5)
            {
                myMax = Potential.Elite;
                max = 2;
                boundsMax = new int[6] { -1, 0, 30, 100, 0, 0 };
            }
            else if (DraftClass == DraftClass.TOP10)
            {
                myMax = Potential.Elite;
                max = 2;
                boundsMax = new int[6] { -1, 0, 5, 100, 0, 0 };
            }
            else if (DraftClass == DraftClass.TOP20)
            {
                myMax = Potential.Elite;
                max = 3;
                boundsMax = new int[6] { -1, 0, 1, 50, 100, 0 };
            }
            else if (DraftClass == DraftClass.R1)
            {
                myMax = Potential.Elite;
                max = 3;
                boundsMax = new int[6] { -1, -1, 0, 35, 100, 0 };
            }
            else if (DraftClass == DraftClass.R2)
            {
                myMax = Potential.Top6;
                max = 4;
                boundsMax = new int[6] { -1, -1, -1, 10, 70, 100 };
            }
            else if (DraftClass == DraftClass.R3)
            {
                myMax = Potential.Top6;
                max = 6;
                boundsMax = new int[6] { -1, -1, -1, 5, 45, 100 };
            }
            else if (DraftClass == DraftClass.R4)
            {
                myMax = Potential.Top6;
                max = 6;
                boundsMax = new int[6] { -1, -1, -1, 2, 45, 100 };
            }
            else
            {
                myMax = Potential.Top9;
                max = 6;
                boundsMax = new int[6] { -1, -1, -1, -1, 10, 100 };
            }

            // Only a Potential whose value is above max is rolled again. A roll from 0 to 100
            // lands on the first index i where it is above boundsMax[i] and at most the next
            // bound, or where boundsMax[i] is 100.
            if (Potential > (Potential)max)
            {
                // TOP5 example with table -1,0,30,100: a roll of 0 gives value 0, 1 to 30 gives
                // value 1, and 31 to 100 gives value 2. For TOP1, a roll of 0 matches no index and
                // leaves Potential unchanged.
                int roll = League.Generator.Next(0, 101);
                for (int i = 0; i < boundsMax.Length; i++)
                {
                    if (roll > boundsMax[i])
                    {
                        if (boundsMax[i] == 100 || roll <= boundsMax[i + 1])
                        {
                            // Counts how many leading PotentialProgression entries equal the
                            // current Potential, stopping at the first entry that differs.
                            int count = 0;
                            for (int j = 0; j < PotentialProgression.Count; j++)
                            {
                                if (PotentialProgression[j] != Potential)
                                {
                                    break;
                                }
                                else
                                {
                                    count++;
                                }
                            }
                            // Only the first half of that leading run is rewritten; a run of 6
                            // changes 3 entries, and a run of 0 or 1 changes none even though
                            // Potential itself still changes.
                            int mid = count / 2;
                            for (int j = 0; j < mid; j++)
                            {
                                PotentialProgression[j] = (Potential)i;
                            }
                            Potential = (Potential)i;
                            break;
                        }
                    }
                }

            }
            else if (Potential < myMax)
            {
                int count = 0;
                for (int j = 0; j < PotentialProgression.Count; j++)
                {
                    if (PotentialProgression[j] != Potential)
                    {
                        break;
                    }
                    else
                    {
                        count++;
                    }
                }
                int mid = count / 2;
                for (int j = 0; j < mid; j++)
                {
                    PotentialProgression[j] = myMax;
                }
                Potential = myMax;
            }
        }
        /// <summary>
        /// Next excludes its upper bound. For example, Franchise with Elite motivation gives 87 to
        /// 98, and an unlisted potential with Poor motivation gives 69 to 77. Medium motivation
        /// keeps the base range.
        /// </summary>
        private void SetProjectedOverall()
        {
            int min, max;

            if (Potential == Potential.Franchise)
            {
                max = 95;
                min = 87;
            }
            else if (Potential == Potential.Elite)
            {
                max = 92;
                min = 85;
            }
            else if (Potential == Potential.Top6)
            {
                max = 89;
                min = 82;
            }
            else if (Potential == Potential.Top9)
            {
                max = 86;
                min = 79;
            }
            else if (Potential == Potential.Bottom9)
            {
                max = 83;
                min = 77;
            }
            else
            {
                max = 78;
                min = 73;
            }

            if (Motivation == Motivation.Elite)
            {
                max = max + 4;
            }
            else if (Motivation == Motivation.High)
            {
                max = max + 2;
            }
            else if (Motivation == Motivation.Low)
            {
                min = min - 2;
            }
            else if (Motivation == Motivation.Poor)
            {
                min = min - 4;
            }
            ProjectedOverall = League.Generator.Next(min, max);
        }
        /// <summary>
        /// Steps of 40 from 440 for TOP1 down to 0 for R7. A class not listed also gives 0.
        /// </summary>
        private int PointType()
        {
            int type = 0;
            if (DraftClass == DraftClass.TOP1)
            {
                type = 440;
            }
            else if (DraftClass == DraftClass.TOP3)
            {
                type = 400;
            }
            else if (DraftClass == DraftClass.TOP5)
            {
                type = 360;
            }
            else if (DraftClass == DraftClass.TOP10)
            {
                type = 320;
            }
            else if (DraftClass == DraftClass.TOP20)
            {
                type = 280;
            }
            else if (DraftClass == DraftClass.R1)
            {
                type = 240;
            }
            else if (DraftClass == DraftClass.R2)
            {
                type = 200;
            }
            else if (DraftClass == DraftClass.R3)
            {
                type = 160;
            }
            else if (DraftClass == DraftClass.R4)
            {
                type = 120;
            }
            else if (DraftClass == DraftClass.R5)
            {
                type = 80;
            }
            else if (DraftClass == DraftClass.R6)
            {
                type = 40;
            }
            else if (DraftClass == DraftClass.R7)
            {
                type = 0;
            }

            return type;
        }

        /// <summary>
        /// Defense is weighted by 1.02 and the result is truncated; for example, Offense 70 and
        /// Defense 80 give (70 + 81.6) / 2 = 75.8, which becomes 75.
        /// </summary>
        protected override int GetOverall()
        {
            return (int)((Offense + Defense * 1.02) / 2);
        }

        /// <summary>
        /// Only overalls from 71 to 79 use the formula, which yields about 7.46 at 71 up to about
        /// 8.30 at 79; every other band returns a fixed value.
        /// </summary>
        private double PointOverall()
        {
            double result = 0;
            if (Overall >= 80)
            {
                result = 8.404040527343751;
            }
            else if (Overall <= 70 && Overall > 60)
            {
                result = 7.353535461425782;
            }
            else if (Overall <= 60 && Overall > 50)
            {
                result = 6.303030395507813;
            }
            else if (Overall <= 50)
            {
                result = 5.252524948120118;
            }
            else
            {
                result = ((float)Overall / 99f) * 13f;
                result = result * 0.8;
            }
            return result;
        }

        /// <summary>
        /// Ages outside 17 to 20 score 0, and younger prospects score higher.
        /// </summary>
        private double PointAge()
        {
            double result = 0;
            if (Age == 17)
            {
                result = 7;
            }
            if (Age == 18)
            {
                result = 5;
            }
            if (Age == 19)
            {
                result = 4;
            }
            if (Age == 20)
            {
                result = 3;
            }
            return result;
        }

        /// <summary>
        /// The base score is multiplied by 1.8 and then by a random factor. Franchise uses exactly
        /// 1, Elite uses 0.80 to 1.09 and the rest use 0.65 to 1.24. An unlisted potential draws
        /// its base from 1 to 3. Example: Top6 with factor 1.00 gives 10.8.
        /// </summary>
        private double PointPotential()
        {
            double result = 0;
            float rand = 0;
            if (Potential == Potential.Franchise)
            {
                result = 8;
                rand = 1;
            }
            else if (Potential == Potential.Elite)
            {
                result = 7;
                rand = (float)League.Generator.Next(80, 110) / (float)100;
            }
            else if (Potential == Potential.Top6)
            {
                result = 6;
                rand = (float)League.Generator.Next(65, 125) / (float)100;
            }
            else if (Potential == Potential.Top9)
            {
                result = 5;
                rand = (float)League.Generator.Next(65, 125) / (float)100;
            }
            else if (Potential == Potential.Bottom9)
            {
                result = 4;
                rand = (float)League.Generator.Next(65, 125) / (float)100;
            }
            else
            {
                result = League.Generator.Next(1, 4);
                rand = (float)League.Generator.Next(65, 125) / (float)100;
            }
            result = result * 1.8f;
            return result * rand;
        }
        /// <summary>
        /// The scale is inverted, so Elite gives (5 - 0) * 1.8 = 9 and Poor gives 1.8 times its
        /// factor. A motivation matching no case keeps rand at 0 and scores 0.
        /// </summary>
        private double PointMotivation()
        {
            double result = 0;
            float rand = 0;
            if (Motivation == Motivation.Elite)
            {
                result = 0;
                rand = 1;
            }
            else if (Motivation == Motivation.High)
            {
                result = 1;
                rand = (float)League.Generator.Next(80, 110) / (float)100;
            }
            else if (Motivation == Motivation.Medium)
            {
                result = 2;
                rand = (float)League.Generator.Next(65, 125) / (float)100;
            }
            else if (Motivation == Motivation.Low)
            {
                result = 3;
                rand = (float)League.Generator.Next(65, 125) / (float)100;
            }
            else if (Motivation == Motivation.Poor)
            {
                result = 4;
                rand = (float)League.Generator.Next(65, 125) / (float)100;
            }

            // The float 1.8f widens to about 1.7999999523, so results differ slightly from an
            // exact 1.8.
            result = ((5 - result) * 1.8f);
            return result * rand;
        }

        /// <summary>
        /// Goalies get Overall, while skaters get Offense, Defense and PlayerType.
        /// keepProspectStatus chooses whether the new player is still marked as a prospect.
        /// </summary>
        public Player ToPlayer(int tid, int[] drafted, bool keepProspectStatus = false)
        {
            Player p = null;
            if (Position == Position.G)
            {
                p = new Goalie(ID, tid, FirstName, LastName, Position, Handed, Potential, Motivation, Overall, Augmentation, Contract, Birthday, drafted, TrophyList, Height, Weight, Country, InjuryResistance, FavoriteNumber, Discipline);
            }
            else
            {
                p = new Skater(ID, tid, FirstName, LastName, Position, Handed, Potential, Motivation, PlayerType, Offense, Defense, Augmentation, Contract, Birthday, drafted, TrophyList, Height, Weight, Country, InjuryResistance, FavoriteNumber, Discipline);
            }
            p.CareerStats = CareerStats;
            p.History = History;
            p.IsProspect = keepProspectStatus;
            // GetAskContract runs before the progression fields below are assigned, so it sees
            // only what the Goalie or Skater constructor set.
            p.GetAskContract();
            p.NaturalProgression = NaturalProgression;
            p.MaxOverall = MaxOverall;
            p.ProgressionCurve = ProgressionCurve;
            p.PotentialProgression = PotentialProgression;
            p.MotivationProgression = MotivationProgression;
            p.NeedGeneratedFace = true;
            p.RookieFaceId = RookieFaceId;
            return p;
        }

        protected override Potential GetGoodness(int o)
        {
            return Potential.Minor;
        }

        public override int Need()
        {
            return 0;
        }

        protected override bool IsRookie()
        {
            return false;
        }

        public override NeedSurplus GetCorrespondance()
        {
            return NeedSurplus.Null;
        }

        /// <summary>
        /// Builds the copy through the lighter constructor from the raw OOffense and ODefense. The
        /// copy has no scouting progress, points or progression lists from this instance,
        /// MaxOverall is -1, and ProjectedOverall is rolled again. Only FacePath is carried over.
        /// </summary>
        public override Player Copy()
        {
            return new Rookie(ID, FirstName, LastName, Position, Handed, Potential, Motivation, PlayerType, OOffense, ODefense, Height, Weight, Country, DraftClass, Birthday, GeneratedDraftYear, InjuryResistance, DraftEligibility, FavoriteNumber, Discipline) { FacePath = FacePath };
        }

        /// <summary>
        /// scoutPoint is indexed by GetRegionIndex, so it needs at least six entries. A higher
        /// region point gives larger gains, and gains shrink as Scouted grows.
        /// </summary>
        public void Scout(List<float> scoutPoint)
        {
            float point = scoutPoint[GetRegionIndex(PlayingCountry)];
            float value = 0;

            // With a point below 1, gains stop once Scouted reaches 3. Between 1 and 2 they stop
            // at 4, and between 2 and 3 they also stop at 4. Only a point of 3 or more keeps
            // adding past 4.
            if (point >= 0 && point < 1)
            {
                if (Scouted >= 0 && Scouted < 1)
                {
                    value = 1f / 8f;
                }
                else if (Scouted >= 1 && Scouted < 2)
                {
                    value = 1f / 10f;
                }
                else if (Scouted >= 2 && Scouted < 3)
                {
                    value = 0.084f;
                }
            }
            else if (point >= 1 && point < 2)
            {
                if (Scouted >= 0 && Scouted < 1)
                {
                    value = 0.167f;
                }
                else if (Scouted >= 1 && Scouted < 2)
                {
                    value = 0.111f;
                }
                else if (Scouted >= 2 && Scouted < 3)
                {
                    value = 1f / 10f;
                }
                else if (Scouted >= 3 && Scouted < 4)
                {
                    value = 0.067f;
                }
            }
            else if (point >= 2 && point < 3)
            {
                if (Scouted >= 0 && Scouted < 1)
                {
                    value = 1f / 4f;
                }
                else if (Scouted >= 1 && Scouted < 2)
                {
                    value = 0.167f;
                }
                else if (Scouted >= 2 && Scouted < 3)
                {
                    value = 0.143f;
                }
                else if (Scouted >= 3 && Scouted < 4)
                {
                    value = 1f / 8f;
                }
            }
            else if (point >= 3 && point < 4)
            {
                if (Scouted >= 0 && Scouted < 1)
                {
                    value = 1f / 2f;
                }
                else if (Scouted >= 1 && Scouted < 2)
                {
                    value = 0.167f;
                }
                else if (Scouted >= 2 && Scouted < 3)
                {
                    value = 0.143f;
                }
                else if (Scouted >= 3 && Scouted < 4)
                {
                    value = 0.143f;
                }
                else
                {
                    value = 1f / 8f;
                }
            }
            else
            {
                if (Scouted >= 0 && Scouted < 1)
                {
                    value = 1f;
                }
                else if (Scouted >= 1 && Scouted < 2)
                {
                    value = 0.334f;
                }
                else if (Scouted >= 2 && Scouted < 3)
                {
                    value = 1f / 5f;
                }
                else if (Scouted >= 3 && Scouted < 4)
                {
                    value = 1f / 5f;
                }
                else
                {
                    value = 0.167f;
                }
            }

            // Example: a point of 4.2 with Scouted 0 adds 1 * 0.8 = 0.8. A second call still finds
            // Scouted below 1 and brings it to 1.6 (Tier 1). The next call adds 0.334 * 0.8, about
            // 0.267.
            value *= 0.8f;

            Scouted += value;
        }
        /// <summary>
        /// The order matches the scoutPoint list. Every country other than the five listed,
        /// including WRD, shares index 5.
        /// </summary>
        public int GetRegionIndex(Country country)
        {
            if (country == Country.CAN)
            {
                return 0;
            }
            else if (country == Country.USA)
            {
                return 1;
            }
            else if (country == Country.SWE)
            {
                return 2;
            }
            else if (country == Country.FIN)
            {
                return 3;
            }
            else if (country == Country.RUS)
            {
                return 4;
            }
            else return 5;
        }
        /// <summary>
        /// Half the time the range is 0 to 3, otherwise it is 0 to 4. The value is a whole number,
        /// so Tier equals Scouted right after this call.
        /// </summary>
        public void RandomiseScoutingInformation()
        {
            int offset;
            if (League.Generator.Next(0, 2) != 0)
            {
                offset = 0;
            }
            else
            {
                offset = 1;
            }
            Scouted = League.Generator.Next(0, 4 + offset);
        }
    }
}
