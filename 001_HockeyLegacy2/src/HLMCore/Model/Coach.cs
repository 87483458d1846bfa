/*
 * Models a coach with six attribute ratings, the boosts derived from them, a grade tier, and
 * employment state linking it to a team through TeamId, EmployedRole and Contract. A coach is
 * either parsed from a semicolon-separated record or built from a name and then filled by
 * GenerateCoach, which takes a value row by role and goodness and deals it across the attributes
 * according to play style. Hire, Promote, Fire, LeaveTeam and Retire keep the team's coach slots
 * and this coach's TeamId in step, and each reads TeamId before changing it. Offer scores a
 * proposed contract against an asking salary and length that are drawn lazily and cached until
 * NewYear clears them. Progression spends points to raise one attribute and then derives Role,
 * Goodness and Overall again from the attribute sum.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Trophies;
using Hockey_Legacy_2.Enumerable;

namespace HLMCore.Model
{
    [Serializable]
    public class Coach
    {
        /// <summary>
        /// Indices into Attributes and Boosts. Index 0 is offense, 1 defense, 2 goaltending, 3
        /// power play, 4 penalty kill and 5 development, which is the same order the record
        /// constructor reads fields 9 to 14.
        /// </summary>
        public const int OFFENSE = 0, POWERPLAY = 3, DEFENSE = 1, PENALTYKILL = 4, GOALTENDING = 2, DEVELOPMENT = 5;
        public const int MAX_ATTRIBUTE_VALUE = 9;

        //Properties
        public int Id { get; set; }
        public int PlayerId { get; set; }
        public int TeamId { get; set; }

        public string FirstName { get; private set; }
        public string LastName { get; private set; }
        /// <summary>
        /// Uses the first letter of the first name followed by ". " and the last name. An empty
        /// first name gives ". " followed by the last name.
        /// </summary>
        public string ShortName { get { return (FirstName.Length > 0 ? FirstName[0].ToString() : FirstName) + ". " + LastName; } }
        public string FullName { get { return FirstName + " " + LastName; } }
        public DateTime Birthday { get; set; }
        public Contract Contract { get; set; }
        public int Age { get { return GetAge(); } }

        public Country Country { get; private set; }

        public CoachingRole Role { get; private set; }
        public CoachingRole EmployedRole { get; private set; }
        public CoachingGoodness Goodness { get; private set; }

        public PlayStyle Style { get; private set; }
        public Status TeamInterest { get; private set; }

        /// <summary>
        /// Holds -1 in every slot until a constructor or GenerateCoach fills it. SetBoost maps -1
        /// to the lowest boost.
        /// </summary>
        public int[] Attributes { get; private set; }
        public int Offense { get { return Attributes[OFFENSE]; } set { Attributes[OFFENSE] = value; } }
        public int Defense  { get { return Attributes[DEFENSE]; } set { Attributes[DEFENSE] = value; } }
        public int PowerPlay { get { return Attributes[POWERPLAY]; } set { Attributes[POWERPLAY] = value; } }
        public int PenaltyKill { get { return Attributes[PENALTYKILL]; } set { Attributes[PENALTYKILL] = value; } }
        public int Development { get { return Attributes[DEVELOPMENT]; } set { Attributes[DEVELOPMENT] = value; } }
        public int Goaltending { get { return Attributes[GOALTENDING]; } set { Attributes[GOALTENDING] = value; } }
        public int Overall { get; private set; }
        /// <summary>
        /// Built only by SetBoost. Progression changes Attributes without calling SetBoost, so
        /// these values reflect the attributes as they stood at the last SetBoost call.
        /// </summary>
        public float[] Boosts { get; private set; }
        public float OffenseBoost { get { return Boosts[OFFENSE]; } set { Boosts[OFFENSE] = value; } }
        public float DefenseBoost { get { return Boosts[DEFENSE]; } set { Boosts[DEFENSE] = value; } }
        public float GoaltendingBoost { get { return Boosts[GOALTENDING]; } set { Boosts[GOALTENDING] = value; } }
        public float PowerPlayBoost { get { return Boosts[POWERPLAY]; } set { Boosts[POWERPLAY] = value; } }
        public float PenaltyKillBoost { get { return Boosts[PENALTYKILL]; } set { Boosts[PENALTYKILL] = value; } }
        public float DevelopmentBoost { get { return Boosts[DEVELOPMENT]; } set { Boosts[DEVELOPMENT] = value; } }

        /// <summary>
        /// LeaveTeam clears Contract, which is what makes this false again.
        /// </summary>
        public bool Employed { get { return Contract != null; } }
        public int ProgressionPoints { get; set; }
        /// <summary>
        /// Counts how many times Progression has raised each attribute. An attribute whose count
        /// has reached MaxBoostAttribute is no longer picked.
        /// </summary>
        private int[] BoostedAttributesCount { get; set; }
        /// <summary>
        /// Caps the number of Progression raises per attribute. Every constructor sets it to 2.
        /// </summary>
        public int MaxBoostAttribute { get; set; }

        public List<Trophy> Awards { get; set; }
        public List<CoachStats> Stats { get; set; }
        public int RetiredTeamId { get; set; }
        public int AskingSalary { get; set; }
        /// <summary>
        /// Zero means no length has been drawn yet, and GetAskingLenght draws one on its next call.
        /// The same rule holds for AskingSalary.
        /// </summary>
        public int AskingLenght { get; set; }

        public List<History> History { get; set;}
        public string FacePath { get; set; }
        public string FaceId { get; set; }

        /// <summary>
        /// Retire counts the years since this value. Zero turns off the idle-years penalty.
        /// </summary>
        private int LastHireYear { get; set; }

        //Constructors
        public Coach(string content)
        {
            // -1 marks a slot as unset until the record's attribute fields are read.
            Attributes = new int[6] { -1, -1, -1, -1, -1, -1 };
            BoostedAttributesCount = new int[6];
            MaxBoostAttribute = 2;

            // Fields in order are id, first name, last name, country code, birth year, month and
            // day, team interest, style, then the six attributes in index order. After those come
            // contract year and length, and team id and employed role are read only for employed
            // coaches.
            string[] splittedContent = content.Split(';');
            Id = Convert.ToInt32(splittedContent[0]);
            FirstName = splittedContent[1];
            LastName = splittedContent[2];
            Country = Conv.GetCountryFromShort(splittedContent[3]);
            Birthday = new DateTime(Convert.ToInt32(splittedContent[4]), Convert.ToInt32(splittedContent[5]), Convert.ToInt32(splittedContent[6]));
            TeamInterest = (Status)Convert.ToInt32(splittedContent[7]);
            Style = (PlayStyle)Convert.ToInt32(splittedContent[8]);
            Offense = Convert.ToInt32(splittedContent[9]);
            Defense = Convert.ToInt32(splittedContent[10]);
            Goaltending = Convert.ToInt32(splittedContent[11]);
            PowerPlay = Convert.ToInt32(splittedContent[12]);
            PenaltyKill = Convert.ToInt32(splittedContent[13]);
            Development = Convert.ToInt32(splittedContent[14]);

            int year = Convert.ToInt32(splittedContent[15]);
            int length = Convert.ToInt32(splittedContent[16]);
            // A positive field 15 marks an employed coach. Fields 17 and 18 are indexed only on
            // this branch, so an unemployed record may stop after field 16.
            if (year > 0)
            {
                Contract = new Contract(year, length);
                TeamId = Convert.ToInt32(splittedContent[17]);
                // A stored "-1" becomes the enum's zero value rather than being cast directly.
                EmployedRole = (CoachingRole)(splittedContent[18] == "-1" ? 0 : Convert.ToInt32(splittedContent[18]));
            }
            else
                TeamId = -1;

            // Role, Goodness and Overall are not stored in the record, so they are derived from
            // the attribute sum. The rows in GenerateCoach sum exactly to each tier's threshold,
            // which means a generated coach parses back to the same grade.
            int sum = Attributes.Sum();
            SetOverall(sum);
            AskingSalary = 0;
            AskingLenght = 0;
            ProgressionPoints = 0;

            Awards = new List<Trophy>();
            Stats = new List<CoachStats>();
            History = new List<History>();

            // Runs only after all six attributes are set, because SetBoost reads every slot.
            SetBoost();
        }
        public Coach(string firstname, string lastname, DateTime birthday, Country country, CoachingRole coachingRole, CoachingGoodness goodness, PlayStyle style, Status teamInterest, int offense, int defense, int powerplay, int penaltyKill, int development, int goaltending)
        {
            FirstName = firstname;
            LastName = lastname;
            Birthday = birthday;
            Country = country;

            Attributes = new int[6] { -1, -1, -1, -1, -1, -1 };
            BoostedAttributesCount = new int[6];
            MaxBoostAttribute = 2;

            Role = coachingRole;
            Goodness = goodness;
            Style = style;
            TeamInterest = teamInterest;
            Offense = offense;
            Defense = defense;
            PowerPlay = powerplay;
            PenaltyKill = penaltyKill;
            Development = development;
            Goaltending = goaltending;

            Awards = new List<Trophy>();
            Stats = new List<CoachStats>();

            AskingSalary = 0;
            AskingLenght = 0;
            ProgressionPoints = 0;
            SetBoost();
            History = new List<History>();

            throw new Exception("Before calling this, set the boostedAttributeCount array");
        }
        /// <summary>
        /// Leaves attributes at -1, leaves Role, Goodness and Style at their defaults, and leaves
        /// Boosts and BoostedAttributesCount unset. GenerateCoach must run before the boost
        /// properties or Progression are used.
        /// </summary>
        public Coach(string firstname, string lastname, DateTime birthday, Country country)
        {
            FirstName = firstname;
            LastName = lastname;
            Birthday = birthday;
            Country = country;
            Attributes = new int[6] { -1, -1, -1, -1, -1, -1 };

            MaxBoostAttribute = 2;

            AskingSalary = 0;
            AskingLenght = 0;
            ProgressionPoints = 0;

            Awards = new List<Trophy>();
            Stats = new List<CoachStats>();
            History = new List<History>();
        }

        /// <summary>
        /// Fills in a coach created by the name-only constructor. The role and goodness choose a
        /// descending value row, the style decides which attribute gets which entry of that row,
        /// and TeamInterest is taken from where development landed in the row.
        /// </summary>
        public void GenerateCoach(CoachingRole role, CoachingGoodness goodness, PlayStyle style)
        {
            // Starts the idle-year count used by Retire at the current year.
            LastHireYear = League.Year;

            // Takes one more than the largest id in League.CoachList, or 1 when the list is empty.
            // This method does not add the coach to the list.
            Id = League.CoachList.Count == 0 ? 1 : League.CoachList.Max(x => x.Id) + 1;

            Role = role;
            Goodness = goodness;
            Style = style;

            int[] values;

            // Each row is sorted from high to low and sums to the lower bound of its tier in
            // SetOverall. For example, 9+9+8+7+6+5=44 gives grade 9, and 5+4+4+3+2+1=19 falls into
            // the bottom tier.
            if (Role == CoachingRole.MajorHeadCoach)
            {
                if (Goodness == CoachingGoodness.Amazing)
                {
                    Overall = 9;
                    values = new int[6] { 9, 9, 8, 7, 6, 5 };
                }
                else if (Goodness == CoachingGoodness.Good)
                {
                    Overall = 8;
                    values = new int[6] { 9, 8, 7, 6, 6, 5 };
                }
                else
                {
                    Overall = 7;
                    values = new int[6] { 8, 8, 7, 6, 5, 4 };
                }
            }
            else if (Role == CoachingRole.MajorAssistantCoach)
            {
                if (Goodness == CoachingGoodness.Amazing)
                {
                    Overall = 6;
                    values = new int[6] { 8, 7, 7, 6, 4, 3 };
                }
                else if (Goodness == CoachingGoodness.Good)
                {
                    Overall = 5;
                    values = new int[6] { 8, 7, 6, 5, 4, 3 };
                }
                else
                {
                    Overall = 4;
                    values = new int[6] { 7, 7, 6, 5, 3, 2 };
                }
            }
            else
            {
                if (Goodness == CoachingGoodness.Amazing)
                {
                    Overall = 3;
                    values = new int[6] { 7, 6, 5, 4, 3, 2 };
                }
                else if (Goodness == CoachingGoodness.Good)
                {
                    Overall = 2;
                    values = new int[6] { 6, 5, 5, 4, 3, 1 };
                }
                else
                {
                    Overall = 1;
                    values = new int[6] { 5, 4, 4, 3, 2, 1 };
                }
            }
            // indexList holds the row positions still unused. Each pick removes its position so
            // that every value is dealt exactly once.
            if (Style == PlayStyle.Defensive)
            {
                List<int> indexList = new List<int>() { 0, 1, 2, 3, 4, 5 };

                // Defense or penalty kill gets the top value, and the other gets position 1 or 2
                // because Next(1,3) returns 1 or 2.
                if (League.Generator.Next(0, 2) == 0)
                {
                    Attributes[DEFENSE] = values[0];
                    indexList.Remove(0);
                    int temp = League.Generator.Next(1, 3);
                    Attributes[PENALTYKILL] = values[temp];
                    indexList.Remove(temp);
                }
                else
                {
                    Attributes[PENALTYKILL] = values[0];
                    indexList.Remove(0);
                    int temp = League.Generator.Next(1, 3);
                    Attributes[DEFENSE] = values[temp];
                    indexList.Remove(temp);
                }
                int attribute1 = 0;
                // One of goaltending and development takes the best remaining position now, and
                // the other is held in attribute1 to receive the last value.
                if (League.Generator.Next(0, 2) == 0)
                {
                    Attributes[GOALTENDING] = values[indexList[0]];
                    indexList.RemoveAt(0);
                    attribute1 = DEVELOPMENT;
                }
                else
                {
                    Attributes[DEVELOPMENT] = values[indexList[0]];
                    // This reads the position before RemoveAt, so the interest matches
                    // development's place in the row.
                    TeamInterest = GetInterestFromIndex(indexList[0]);
                    indexList.RemoveAt(0);
                    attribute1 = GOALTENDING;
                }
                // Offense draws from the three positions left and power play from the two after
                // that. For example, if positions {3,4,5} remain and offense draws index 1,
                // offense gets values[4], power play gets 3 or 5, and attribute1 takes the other.
                int indexToRemove = League.Generator.Next(0, 3);
                Attributes[OFFENSE] = values[indexList[indexToRemove]];
                indexList.RemoveAt(indexToRemove);

                indexToRemove = League.Generator.Next(0, 2);
                Attributes[POWERPLAY] = values[indexList[indexToRemove]];
                indexList.RemoveAt(indexToRemove);

                Attributes[attribute1] = values[indexList[0]];
                // Interest is set here only when development was the deferred attribute, since the
                // other branch has already set it.
                if (attribute1 == DEVELOPMENT)
                    TeamInterest = GetInterestFromIndex(indexList[0]);
            }
            else if (Style == PlayStyle.Offensive)
            {
                // Mirrors the defensive branch with offense and power play taking the top values,
                // and defense and penalty kill drawn from what is left.
                List<int> indexList = new List<int>() { 0, 1, 2, 3, 4, 5 };

                if (League.Generator.Next(0, 2) == 0)
                {
                    Attributes[OFFENSE] = values[0];
                    indexList.Remove(0);
                    int temp = League.Generator.Next(1, 3);
                    Attributes[POWERPLAY] = values[temp];
                    indexList.Remove(temp);
                }
                else
                {
                    Attributes[POWERPLAY] = values[0];
                    indexList.Remove(0);
                    int temp = League.Generator.Next(1, 3);
                    Attributes[OFFENSE] = values[temp];
                    indexList.Remove(temp);
                }
                int attribute1 = 0;
                if (League.Generator.Next(0, 2) == 0)
                {
                    Attributes[GOALTENDING] = values[indexList[0]];
                    indexList.RemoveAt(0);
                    attribute1 = DEVELOPMENT;
                }
                else
                {
                    Attributes[DEVELOPMENT] = values[indexList[0]];
                    TeamInterest = GetInterestFromIndex(indexList[0]);
                    indexList.RemoveAt(0);
                    attribute1 = GOALTENDING;
                }
                int indexToRemove = League.Generator.Next(0, 3);
                Attributes[DEFENSE] = values[indexList[indexToRemove]];
                indexList.RemoveAt(indexToRemove);

                indexToRemove = League.Generator.Next(0, 2);
                Attributes[PENALTYKILL] = values[indexList[indexToRemove]];
                indexList.RemoveAt(indexToRemove);

                Attributes[attribute1] = values[indexList[0]];
                if (attribute1 == DEVELOPMENT)
                    TeamInterest = GetInterestFromIndex(indexList[0]);
            }
            else
            {
                // Offense draws from the first four positions, so it never gets values[4] or
                // values[5]. Defense then draws from the first three remaining and goaltending
                // from the first two remaining.
                List<int> indexList = new List<int>() { 0, 1, 2, 3, 4, 5 };

                int indexToRemove = League.Generator.Next(0, 4);
                Attributes[OFFENSE] = values[indexList[indexToRemove]];
                indexList.RemoveAt(indexToRemove);

                indexToRemove = League.Generator.Next(0, 3);
                Attributes[DEFENSE] = values[indexList[indexToRemove]];
                indexList.RemoveAt(indexToRemove);

                indexToRemove = League.Generator.Next(0, 2);
                Attributes[GOALTENDING] = values[indexList[indexToRemove]];
                indexList.RemoveAt(indexToRemove);

                // Development takes the best position still unused, and TeamInterest follows that
                // position.
                Attributes[DEVELOPMENT] = values[indexList[0]];
                TeamInterest = GetInterestFromIndex(indexList[0]);
                indexList.RemoveAt(0);

                indexToRemove = League.Generator.Next(0, 2);
                Attributes[POWERPLAY] = values[indexList[indexToRemove]];
                indexList.RemoveAt(indexToRemove);

                Attributes[PENALTYKILL] = values[indexList[0]];
                indexList.RemoveAt(0);
            }

            // Boosts are rebuilt here because the Attributes slots have just been written.
            SetBoost();

            // The counts are reset. Offense, defense and power play start with their budget
            // already full when they are 8 or higher, so Progression never raises them.
            BoostedAttributesCount = new int[6];
            BoostedAttributesCount[OFFENSE] = Attributes[OFFENSE] >= 8 ? MaxBoostAttribute : 0;
            BoostedAttributesCount[DEFENSE] = Attributes[DEFENSE] >= 8 ? MaxBoostAttribute : 0;
            BoostedAttributesCount[GOALTENDING] = Attributes[GOALTENDING] >= MaxBoostAttribute ? 2 : 0;
            BoostedAttributesCount[PENALTYKILL] = Attributes[PENALTYKILL] >= MaxBoostAttribute ? 2 : 0;
            BoostedAttributesCount[POWERPLAY] = Attributes[POWERPLAY] >= 8 ? MaxBoostAttribute : 0;
            BoostedAttributesCount[DEVELOPMENT] = Attributes[DEVELOPMENT] >= MaxBoostAttribute ? 2 : 0;
        }
        /// <summary>
        /// Maps each attribute to a boost in steps of 0.3 from 1.5 at 9 down to -1.2 at 1. The step
        /// jumps from 0.3 at 5 to -0.3 at 4, so no attribute gets a zero boost. Any value not
        /// listed, including -1, gets -1.5.
        /// </summary>
        private void SetBoost()
        {
            float generalBoost = 0f;
            Boosts = new float[6];
            for (int i = 0; i < Boosts.Length; i++)
            {
                switch (Attributes[i])
                {
                    case 9: Boosts[i] = 1.5f; break;
                    case 8: Boosts[i] = 1.2f; break;
                    case 7: Boosts[i] = 0.9f; break;
                    case 6: Boosts[i] = 0.6f; break;
                    case 5: Boosts[i] = 0.3f; break;
                    case 4: Boosts[i] = -0.3f; break;
                    case 3: Boosts[i] = -0.6f; break;
                    case 2: Boosts[i] = -0.9f; break;
                    case 1: Boosts[i] = -1.2f; break;
                    default: Boosts[i] = -1.5f; break;
                }
                Boosts[i] += generalBoost;
            }
        }
        /// <summary>
        /// The index is a position in the descending value row. Positions 0–1 give Rebuilding, 2–3
        /// Pretender and 4–5 Contender, so a coach whose development value is among the highest
        /// prefers rebuilding teams.
        /// </summary>
        private Status GetInterestFromIndex(int index)
        {
            if (index < 2)
                return Status.Rebuilding;
            if (index < 4)
                return Status.Pretender;
            return Status.Contender;
        }

        public int GetMatchProgressionThreshold()
        {
            // Returns 85 when PlayerId is 0 and 70 otherwise.
            return this.PlayerId == 0 ? 85 : 70;
        }

        public int GetMatch(Team team)
        {
            return GetMatch(team.Status, team.PlayStyle);
        }
        /// <summary>
        /// The result is an interest score plus a style score, each 50, 35 or 20, so the total runs
        /// from 40 to 100. For example, a Rebuilding, Defensive coach facing an Elite, Balanced
        /// team is compared as Contender: interest 20 plus style 35 gives 55.
        /// </summary>
        public int GetMatch(Status teamStatus, PlayStyle playStyle)
        {
            // Elite is scored as Contender and Retooling as Rebuilding before comparing, so only
            // three statuses take part.
            if (teamStatus == Status.Elite)
                teamStatus = Status.Contender;
            else if (teamStatus == Status.Retooling)
                teamStatus = Status.Rebuilding;

            int interestMatch;
            if (TeamInterest == teamStatus)
                interestMatch = 50;
            else if (TeamInterest == Status.Pretender || teamStatus == Status.Pretender)
                interestMatch = 35;
            else
                interestMatch = 20;

            int styleMatch;
            if (Style == playStyle)
                styleMatch = 50;
            else if (Style == PlayStyle.Balanced || playStyle == PlayStyle.Balanced)
                styleMatch = 35;
            else
                styleMatch = 20;

            return styleMatch + interestMatch;
        }

        public string OverallString()
        {
            // Maps tiers 9 down to 1 to A+ through C-, and any other value also gives C-. This
            // scale differs from ToLetter, where 7 is B+ rather than A-.
            switch (Overall)
            {
                case 9: return "A+";
                case 8: return "A";
                case 7: return "A-";
                case 6: return "B+";
                case 5: return "B";
                case 4: return "B-";
                case 3: return "C+";
                case 2: return "C";
                case 1: return "C-";
                default: return "C-";
            }
        }
        /// <summary>
        /// Each call spends at most one 250-point block and raises at most one attribute. With 600
        /// points, one call raises one attribute and leaves 350.
        /// </summary>
        public void Progression()
        {
            if (this.ProgressionPoints >= 250)
            {
                this.ProgressionPoints -= 250;
                List<int> l = new List<int>();
                for (int i = 0; i < this.BoostedAttributesCount.Length; i++)
                {
                    // An attribute is eligible only while it is below 9 and has been raised fewer
                    // than MaxBoostAttribute times.
                    if (this.BoostedAttributesCount[i] < MaxBoostAttribute && Attributes[i] < 9)
                        l.Add(i);
                }
                if (l.Count > 0)
                {
                    int generated = League.Generator.Next(0, l.Count);
                    Attributes[l[generated]]++;
                    BoostedAttributesCount[l[generated]]++;
                }

                // Once four or more attributes reach 8, every count is set to the cap, so no
                // attribute can be raised again.
                if (Attributes.Count(x => x >= 8) >= 4)
                {
                    for (int i = 0; i < BoostedAttributesCount.Length; i++)
                    {
                        BoostedAttributesCount[i] = MaxBoostAttribute;
                    }
                }
                // The grade tier follows the new sum, but Boosts are not rebuilt here.
                SetOverall(Attributes.Sum());
            }
        }
        /// <summary>
        /// Maps the attribute sum to a tier: 44 or more gives 9, 41 gives 8, 38 gives 7, 35 gives
        /// 6, 33 gives 5, 30 gives 4, 27 gives 3, 24 gives 2, and anything lower gives 1. For
        /// example, a sum of 36 gives MajorAssistantCoach, Amazing, grade 6. This Role is the tier
        /// used for asking prices and is separate from EmployedRole.
        /// </summary>
        private void SetOverall(int sum)
        {
            if (sum >= 44)
            {
                Role = CoachingRole.MajorHeadCoach;
                Goodness = CoachingGoodness.Amazing;
                Overall = 9;
            }
            else if (sum >= 41)
            {
                Role = CoachingRole.MajorHeadCoach;
                Goodness = CoachingGoodness.Good;
                Overall = 8;
            }
            else if (sum >= 38)
            {
                Role = CoachingRole.MajorHeadCoach;
                Goodness = CoachingGoodness.Average;
                Overall = 7;
            }
            else if (sum >= 35)
            {
                Role = CoachingRole.MajorAssistantCoach;
                Goodness = CoachingGoodness.Amazing;
                Overall = 6;
            }
            else if (sum >= 33)
            {
                Role = CoachingRole.MajorAssistantCoach;
                Goodness = CoachingGoodness.Good;
                Overall = 5;
            }
            else if (sum >= 30)
            {
                Role = CoachingRole.MajorAssistantCoach;
                Goodness = CoachingGoodness.Average;
                Overall = 4;
            }
            else if (sum >= 27)
            {
                Role = CoachingRole.MinorHeadCoach;
                Goodness = CoachingGoodness.Amazing;
                Overall = 3;
            }
            else if (sum >= 24)
            {
                Role = CoachingRole.MinorHeadCoach;
                Goodness = CoachingGoodness.Good;
                Overall = 2;
            }
            else
            {
                Role = CoachingRole.MinorHeadCoach;
                Goodness = CoachingGoodness.Average;
                Overall = 1;
            }
        }

        public bool Retire()
        {
            // The base chance is 10 percent per year over 60 plus 5, with a floor of -45. Age 62
            // gives 25, and age 58 gives -15, which can never retire.
            float chance = ((Math.Max(-5, (Age - 60)) * 10) + 5);

            int emptyYears = League.Year - LastHireYear;
            // After five or more years without a hire, 3 points are added for each year beyond
            // four. Seven idle years add 9.
            if (emptyYears >= 5 && LastHireYear != 0)
            {
                chance += ((emptyYears - 4) * 3);
            }
            // Next(1,101) yields 1 to 100, so a chance of 100 or more always retires.
            if (chance > 0 && League.Generator.Next(1, 101) <= chance)
            {
                // The team is captured before LeaveTeam sets TeamId to -1.
                RetiredTeamId = TeamId;
                LeaveTeam();
                return true;
            }
            return false;
        }

        private int GetAge()
        {
            // Subtracts one when the birthday has not yet come this year by League.Today. For
            // example, born in June 1970 with today in March 2020, 50 becomes 49.
            int age = League.Today.Date.Year - Birthday.Year;
            if (Birthday > League.Today.Date.AddYears(-age))
                age--;
            return age;
        }

        /// <summary>
        /// Grades a single attribute from A+ at 9 down to E+ at 1, with any other value giving E.
        /// </summary>
        public string ToLetter(int i)
        {
            switch (i)
            {
                case 9: return "A+";
                case 8: return "A";
                case 7: return "B+";
                case 6: return "B";
                case 5: return "C+";
                case 4: return "C";
                case 3: return "D+";
                case 2: return "D";
                case 1: return "E+";
                default: return "E";
            }
        }

        public void Fire()
        {
            // The history and news entries are written before LeaveTeam because both look up the
            // team through TeamId, which LeaveTeam resets.
            History.Add(new Hockey_Legacy_2.Model.History(HistoryTransaction.Fired, $"{League.Today.Date.ToShortDateString()} - by {League.GetTeam(TeamId).CityName}"));
            News.AddCoachFiring(League.GetTeam(this.TeamId), this);
            LeaveTeam();
        }
        /// <summary>
        /// Moves a coach to a new slot without touching Contract. The first step empties whatever
        /// slot the current EmployedRole points at on this team or its affiliate.
        /// </summary>
        public void Promote(CoachingRole role, Team team)
        {
            if (this.EmployedRole == CoachingRole.MinorHeadCoach)
                team.GetAffiliate().HeadCoach = null;
            else if (this.EmployedRole == CoachingRole.MajorHeadCoach)
                team.HeadCoach = null;
            else if (team.AssociateCoach?.Id == this.Id)
                team.AssociateCoach = null;
            else
                team.AssistantCoach = null;

            this.EmployedRole = role;

            // Roles other than major head coach fill the assistant slot when it is empty and the
            // associate slot otherwise.
            if (role == CoachingRole.MajorHeadCoach)
                team.HeadCoach = this;
            else if (team.AssistantCoach == null)
                team.AssistantCoach = this;
            else
                team.AssociateCoach = this;

            this.TeamId = team.ID;

            // A new season stats line is opened for the new team and role.
            Stats.Add(new CoachStats(StatType.Season, team.ID, role));
        }

        public void Hire(int salary, int lenght, CoachingRole role, Team team)
        {
            // Resets the idle-year count used by Retire.
            LastHireYear = League.Year;
            Contract = new Contract(salary, lenght);
            EmployedRole = role;

            Team offeringTeam = team;
            Team affiliate = team.GetAffiliate();

            // Clears any entry for this coach in the team's Coaches array, and in the affiliate's
            // array when minor leagues are on, before the new slot is assigned.
            int originalTeamIndex = Array.IndexOf(team.Coaches, this);
            if (originalTeamIndex >= 0)
                team.Coaches[originalTeamIndex] = null;
            if (League.GameConfig.MinorLeague)
            {
                int affiliateTeamIndex = Array.IndexOf(affiliate.Coaches, this);
                if (affiliateTeamIndex >= 0)
                    affiliate.Coaches[affiliateTeamIndex] = null;
            }
            
            if (this.EmployedRole == CoachingRole.MajorHeadCoach)
            {
                TeamId = team.ID;
                team.HeadCoach = this;
            }
            else if (this.EmployedRole == CoachingRole.MinorHeadCoach)
            {
                // A minor head coach offered by a major team goes to that team's affiliate. TeamId
                // and offeringTeam then point to the affiliate, so the news, stats and history
                // name the affiliate.
                if (team.IsMinor)
                {
                    TeamId = team.ID;
                    team.HeadCoach = this;
                    offeringTeam = team;
                }
                else
                {
                    affiliate.HeadCoach = this;
                    TeamId = team.Affiliate;
                    offeringTeam = affiliate;
                }
            }
            else
            {
                TeamId = team.ID;
                if (team.Coaches.Where(x => x != null).Count(x => x.Id == this.Id) == 0)
                {
                    // The associate slot is used when it is empty or already holds this coach;
                    // otherwise the assistant slot is filled.
                    if (team.AssociateCoach == null || team.AssociateCoach.Id == this.Id)
                        team.AssociateCoach = this;
                    else
                        team.AssistantCoach = this;
                }
            }
            // League.GetTeam(this.TeamId) is used rather than team, so the news goes to the
            // affiliate in the minor head coach case.
            News.AddCoachHiring(League.GetTeam(this.TeamId), this);
            Stats.Add(new CoachStats(StatType.Season, this.TeamId, role));
            History.Add(new Hockey_Legacy_2.Model.History(HistoryTransaction.Hired, $"{League.Today.Date.ToShortDateString()} - by {offeringTeam.CityName} for {lenght.ToString()}x{Conv.ToString(salary)}"));
        }

        public void LeaveTeam()
        {
            // The team is looked up before TeamId is reset. When no team is found, only Contract
            // and TeamId change.
            Team currentTeam = League.GetTeam(TeamId);

            Contract = null;
            TeamId = -1;

            if (currentTeam != null)
            {
                bool isMinor = currentTeam.IsMinor;

                if (this.EmployedRole == CoachingRole.MajorHeadCoach)
                    currentTeam.HeadCoach = null;
                else if (this.EmployedRole == CoachingRole.MinorHeadCoach)
                {
                    // A minor head coach's TeamId may point to the minor team itself or to its
                    // major parent, and this check covers both.
                    if (isMinor)
                        currentTeam.HeadCoach = null;
                    else
                        currentTeam.GetAffiliate().HeadCoach = null;
                }
                else
                {
                    if (currentTeam.AssociateCoach?.Id == this.Id)
                        currentTeam.AssociateCoach = null;
                    else
                        currentTeam.AssistantCoach = null;
                }
            }
        }

        /// <summary>
        /// Changes only EmployedRole. Team slots and TeamId are left as they are.
        /// </summary>
        public void SetHeadCoach()
        {
            EmployedRole = CoachingRole.MajorHeadCoach;
        }
        public void SetAssistantCoach()
        {
            EmployedRole = CoachingRole.MajorAssistantCoach;
        }
        public void SetMinorHeadCoach()
        {
            EmployedRole = CoachingRole.MinorHeadCoach;
        }
        public void AddTrophy(Trophy t)
        {
            Awards.Add(t);
        }

        /// <summary>
        /// Draws a salary once from a range chosen by the grade tier and caches it until NewYear
        /// resets it to 0. Next(min, max + 1) makes max reachable, so a Good assistant asks between
        /// 950,000 and 1,150,000 inclusive.
        /// </summary>
        public int GetAskingSalary()
        {
            if (AskingSalary == 0)
            {
                int min = 0, max = 0;
                if (Role == CoachingRole.MinorHeadCoach)
                {
                    if (Goodness == CoachingGoodness.Average)
                    {
                        min = 200000;
                        max = 400000;
                    }
                    else if (Goodness == CoachingGoodness.Good)
                    {
                        min = 300000;
                        max = 500000;
                    }
                    else
                    {
                        min = 400000;
                        max = 600000;
                    }
                }
                else if (Role == CoachingRole.MajorAssistantCoach)
                {
                    if (Goodness == CoachingGoodness.Average)
                    {
                        min = 700000;
                        max = 1000000;
                    }
                    else if (Goodness == CoachingGoodness.Good)
                    {
                        min = 950000;
                        max = 1150000;
                    }
                    else
                    {
                        min = 1100000;
                        max = 1400000;
                    }
                }
                else
                {
                    if (Goodness == CoachingGoodness.Average)
                    {
                        min = 1500000;
                        max = 2000000;
                    }
                    else if (Goodness == CoachingGoodness.Good)
                    {
                        min = 2000000;
                        max = 2500000;
                    }
                    else
                    {
                        min = 2500000;
                        max = 3000000;
                    }
                }
                AskingSalary = League.Generator.Next(min, max + 1);
            }
            return AskingSalary;
        }

        /// <summary>
        /// Works like GetAskingSalary, drawing a length of 2 to 6 years by tier, inclusive of the
        /// upper bound.
        /// </summary>
        public int GetAskingLenght()
        {
            if (AskingLenght == 0)
            {
                int min = 0, max = 0;
                if (Role == CoachingRole.MajorHeadCoach)
                {
                    if (Goodness == CoachingGoodness.Average)
                    {
                        min = 4;
                        max = 5;
                    }
                    else if (Goodness == CoachingGoodness.Good)
                    {
                        min = 4;
                        max = 5;
                    }
                    else
                    {
                        min = 5;
                        max = 6;
                    }
                }
                else if (Role == CoachingRole.MajorAssistantCoach)
                {
                    if (Goodness == CoachingGoodness.Average)
                    {
                        min = 3;
                        max = 4;
                    }
                    else if (Goodness == CoachingGoodness.Good)
                    {
                        min = 3;
                        max = 4;
                    }
                    else
                    {
                        min = 4;
                        max = 5;
                    }
                }
                else
                {
                    if (Goodness == CoachingGoodness.Average)
                    {
                        min = 2;
                        max = 3;
                    }
                    else if (Goodness == CoachingGoodness.Good)
                    {
                        min = 2;
                        max = 3;
                    }
                    else
                    {
                        min = 3;
                        max = 4;
                    }
                }
                AskingLenght = League.Generator.Next(min, max + 1);
            }
            return AskingLenght;
        }

        /// <summary>
        /// The offer is accepted when the four scores for salary, length, role and fit sum to zero
        /// or more. For example, with an ask of 3x1,000,000, an offer of 4x1,300,000 for the same
        /// role at match 85 scores +1, 0, 0 and 0, for a total of 1, and is accepted.
        /// </summary>
        public bool Offer(int salary, int lenght, CoachingRole role, Status teamStatus, PlayStyle teamPlayStyle)
        {
            int match = GetMatch(teamStatus, teamPlayStyle);

            int claSal = 0;
            float f1 = 1.25f, f2 = 1.75f;
            // Salary scores +2 above 1.75 times the ask and +1 above 1.25 times it. It scores -2
            // below the ask divided by 1.75 and -1 below the ask divided by 1.25.
            if (salary > GetAskingSalary() * f2)
                claSal = 2;
            else if (salary > GetAskingSalary() * f1)
                claSal = 1;
            else if (salary < GetAskingSalary() / f2)
                claSal = -2;
            else if (salary < GetAskingSalary() / f1)
                claSal = -1;

            int claLen = 0;
            // A length 2 or more years away from the ask in either direction costs one point.
            if (GetAskingLenght() - 2 >= lenght || GetAskingLenght() + 2 <= lenght)
                claLen = -1;

            // This is the difference between the tier's enum value and the offered role's, so its
            // sign depends on how CoachingRole is numbered.
            int claRol = (int)Role - (int)role;

            int claMat = 0;
            if (match == 100)
                claMat = 1;
            else if (match < 70)
                claMat = -1;

            // When the role score is positive, a generous salary cannot add points, though a low
            // salary still subtracts.
            if (claRol > 0)
                claSal = Math.Min(0, claSal);

            return (claSal + claLen + claRol + claMat >= 0);
        }
        public string GetAskingContractString()
        {
            return $"{GetAskingLenght().ToString()}x{Conv.ToString(GetAskingSalary())}";
        }
        public CoachStats GetCurrentSeasonStats()
        {
            // Returns the current year's season line for the current team, or null when none
            // exists.
            return Stats.FirstOrDefault(x => (x.TeamId == TeamId && x.StatType == StatType.Season && x.Year == League.Year));
        }
        public void NewYear()
        {
            AskingSalary = 0;
            AskingLenght = 0;

            // Stat lines with no games played are dropped, and a new season line is opened only
            // for a coach who is on a team.
            this.Stats.RemoveAll(x => x.GamePlayed == 0);
            if (TeamId != -1)
                this.Stats.Add(new CoachStats(StatType.Season, TeamId, this.EmployedRole));

            // Coaches under contract have LastHireYear moved forward each year, so Retire's idle
            // count grows only while they are unemployed.
            if (Contract != null)
                LastHireYear = League.Year;
        }
        public override string ToString()
        {
            return FullName;
        }
    }
}
