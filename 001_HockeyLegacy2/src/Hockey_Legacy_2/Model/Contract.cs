/*
 * Holds one player's contract: a base salary, a term in years counted down season by season, and
 * an optional extension. Salary reads RealSalary scaled by Edit, and DailyCapHit is the salary
 * divided by League.SeasonDays, recomputed wherever a constructor, SetSalary, NewContract or
 * Retain writes the salary. Several constructors and NewContract check amounts against League
 * limits through Error, and most read League.Today or League.Year, so League state must be loaded
 * first. MinusYear advances a season and swaps in Extension when the term ends, while Buyout and
 * Retain build new contracts under team id 100 from the current terms.
 */
using System;
using System.Collections.Generic;
using Hockey_Legacy_2.Enumerable;
using System.Linq;
using Hockey_Legacy_2;

namespace Hockey_Legacy_2.Model
{
    /// <summary>
    /// This class contains a player contract
    /// </summary>
    [Serializable()]
    public class Contract
    {
        /// <summary>
        /// The date when this contract was signed.
        /// </summary>
        public DateTime DaySigned { get; set; }
        /// <summary>
        /// Gets the daily value of this contract in days
        /// </summary>
        public float DailyCapHit { get; set; }
        /// <summary>
        /// Gets the player salary
        /// </summary>
        public int Salary
        {
            // Reads RealSalary multiplied by Edit and rounded, so RealSalary 2,000,000 with Edit
            // 1.1 gives 2,200,000.
            get { return GetSalary(); }
            // Writing goes to RealSalary and leaves Edit as it is, so setting 2,000,000 while Edit
            // is 1.1 reads back as 2,200,000; MinusYear resets Edit to 1 after writing here.
            set { SetSalary(value); }
        }
        
        public bool IsExtension { get; set; }
        public float PointFA { get; set; }
        /// <summary>
        /// Base salary before the Edit multiplier; grading, display, buyouts and retention all use
        /// the scaled Salary instead.
        /// </summary>
        public int RealSalary { get; set; }
        /// <summary>
        /// Gets the player contract value
        /// </summary>
        public int GetContractValue(Player p)
        {
            // Without a loaded config, or with the salary cap switched off, every contract gets
            // the default grade 2 and no band is checked.
            if (League.GameConfig == null || (League.GameConfig != null && !League.GameConfig.SalaryCap))
                return 2;
            // Grade 2 stays whenever no band below matches: gaps between bands, a salary of 0,
            // overalls above the top tier, and players under 23 in the age-gated tiers.
            int value = 2;
            int age = p.Age;
            int overall = p.Overall;
            // Defensemen use their own overall tiers and cap fractions; every other position
            // shares the forward table.
            if (p.Position != Position.D)
            {
                if (overall >= 88 && overall <= 91)
                {
                    // Example with a cap of 80,000,000 and an overall of 90: 13,000,000 reaches
                    // 0.16 of the cap (12,800,000) and grades 1; 6,000,000 lies between 5,360,000
                    // and 6,400,000 and grades 3; 5,000,000 is under 5,360,000 and grades 4;
                    // 9,000,000 matches nothing and keeps 2.
                    if (this.Salary >= 0.16 * League.SalaryCap)
                        value = 1;
                    else if (this.Salary >= 0.067 * League.SalaryCap && this.Salary < 0.08 * League.SalaryCap)
                        value = 3;
                    else if (this.Salary < 0.067 * League.SalaryCap && this.Salary > 0)
                        value = 4;
                }
                else if (overall < 88 && overall >= 86)
                {
                    if (this.Salary >= 0.093 * League.SalaryCap)
                        value = 1;
                    else if (this.Salary >= 0.047 * League.SalaryCap && this.Salary < 0.06 * League.SalaryCap)
                        value = 3;
                    else if (this.Salary < 0.047 * League.SalaryCap && this.Salary > 0)
                        value = 4;
                }
                else if (overall < 86 && overall >= 84 && age >= 23)
                {
                    // Forward tiers below 86 apply only from age 23; a younger player at these
                    // overalls keeps 2.
                    if (this.Salary >= 0.087 * League.SalaryCap)
                        value = 0;
                    else if (this.Salary >= 0.067 * League.SalaryCap && this.Salary < 0.087 * League.SalaryCap)
                        value = 1;
                    else if (this.Salary >= 0.020 * League.SalaryCap && this.Salary < 0.04 * League.SalaryCap)
                        value = 3;
                    else if (this.Salary < 0.020 * League.SalaryCap && this.Salary > 0)
                        value = 4;
                }
                else if (overall == 83 && age >= 23)
                {
                    if (this.Salary >= 0.075 * League.SalaryCap)
                        value = 0;
                    else if (this.Salary >= 0.062 * League.SalaryCap && this.Salary < 0.075 * League.SalaryCap)
                        value = 1;
                    else if (this.Salary >= 0.013 * League.SalaryCap && this.Salary < 0.027 * League.SalaryCap)
                        value = 3;
                    else if (this.Salary < 0.013 * League.SalaryCap && this.Salary > 0)
                        value = 4;
                }
                else if (overall >= 81 && overall <= 82 && age >= 23)
                {
                    // These lower tiers can grade -1 for the highest salaries but have no bands
                    // for 3 or 4, so a cheap contract here stays at 2.
                    if (this.Salary >= 0.063 * League.SalaryCap)
                        value = -1;
                    else if (this.Salary >= 0.057 * League.SalaryCap && this.Salary < 0.063 * League.SalaryCap)
                        value = 0;
                    else if (this.Salary >= 0.050 * League.SalaryCap && this.Salary < 0.057 * League.SalaryCap)
                        value = 1;
                }
                else if (overall <= 80 && age >= 23)
                {
                    if (this.Salary >= 0.060 * League.SalaryCap)
                        value = -1;
                    else if (this.Salary >= 0.040 * League.SalaryCap && this.Salary < 0.060 * League.SalaryCap)
                        value = 0;
                    else if (this.Salary >= 0.027 * League.SalaryCap && this.Salary < 0.040 * League.SalaryCap)
                        value = 1;
                }
            }
            else
            {
                // The defense table uses lower overall cutoffs than the forward one; only its
                // bottom tier, overall 81 and below, requires age 23.
                if (overall >= 87 && overall <= 90)
                {
                    if (this.Salary >= 0.16 * League.SalaryCap)
                        value = 1;
                    else if (this.Salary >= 0.053 * League.SalaryCap && this.Salary < 0.08 * League.SalaryCap)
                        value = 3;
                    else if (this.Salary < 0.053 * League.SalaryCap && this.Salary > 0)
                        value = 4;
                }
                else if (overall < 87 && overall >= 85)
                {
                    if (this.Salary >= 0.107 * League.SalaryCap)
                        value = 0;
                    else if (this.Salary >= 0.087 * League.SalaryCap && this.Salary < 0.107 * League.SalaryCap)
                        value = 1;
                    else if (this.Salary >= 0.043 * League.SalaryCap && this.Salary < 0.053 * League.SalaryCap)
                        value = 3;
                    else if (this.Salary < 0.043 * League.SalaryCap && this.Salary > 0)
                        value = 4;
                }
                else if (overall == 84)
                {
                    if (this.Salary >= 0.080 * League.SalaryCap)
                        value = 0;
                    else if (this.Salary >= 0.065 * League.SalaryCap && this.Salary < 0.080 * League.SalaryCap)
                        value = 1;
                    else if (this.Salary >= 0.025 * League.SalaryCap && this.Salary < 0.035 * League.SalaryCap)
                        value = 3;
                    else if (this.Salary < 0.025 * League.SalaryCap && this.Salary > 0)
                        value = 4;
                }
                else if (overall == 83)
                {
                    if (this.Salary >= 0.080 * League.SalaryCap)
                        value = 0;
                    else if (this.Salary >= 0.060 * League.SalaryCap && this.Salary < 0.080 * League.SalaryCap)
                        value = 1;
                    else if (this.Salary >= 0.020 * League.SalaryCap && this.Salary < 0.030 * League.SalaryCap)
                        value = 3;
                    else if (this.Salary < 0.020 * League.SalaryCap && this.Salary > 0)
                        value = 4;
                }
                else if (overall == 82)
                {
                    if (this.Salary >= 0.073 * League.SalaryCap)
                        value = -1;
                    else if (this.Salary >= 0.050 * League.SalaryCap && this.Salary < 0.073 * League.SalaryCap)
                        value = 0;
                    else if (this.Salary >= 0.038 * League.SalaryCap && this.Salary < 0.050 * League.SalaryCap)
                        value = 1;
                }
                else if (overall <= 81 && age >= 23)
                {
                    if (this.Salary >= 0.060 * League.SalaryCap)
                        value = -1;
                    else if (this.Salary >= 0.040 * League.SalaryCap && this.Salary < 0.079 * League.SalaryCap)
                        value = 0;
                    else if (this.Salary >= 0.033 * League.SalaryCap && this.Salary < 0.040 * League.SalaryCap)
                        value = 1;
                }
            }
            return value;
        }
        /// <summary>
        /// Gets the player salary
        /// </summary>
        private int GetSalary()
        {
            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even value,
            // rather than truncating.
            return Convert.ToInt32(RealSalary * Edit);
        }
        /// <summary>
        /// The length of the contract in years
        /// </summary>
        public int Lenght { get; set; }
        /// <summary>
        /// Determines if the contract has expired
        /// </summary>
        public bool IsExpired
        {
            // Derived only from Lenght; the setter discards what it is given, so expiry always
            // follows the remaining term.
            get { return Lenght < 1; }
            set { }
        }
        /// <summary>
        /// The year this player signed this contract.
        /// </summary>
        public int YearSigned { get; set; }
        public bool OneWay { get; set; }
        /// <summary>
        /// Changed after construction only through SetTeamId, which also moves any Extension.
        /// </summary>
        public int TeamID { get; private set; }
        public bool Temporary { get; set; }
        public bool IsAskReduce { get; set; }
        public bool NewContractTemp { get; set; }
        /// <summary>
        /// Filled by MinusYear with the scaled salary just before an expiring contract's salary is
        /// zeroed.
        /// </summary>
        public int LastSalary { get; set; }
        public bool RFAContract { get; set; }
        /// <summary>
        /// Used to fix the salary, because of free agent performance.
        /// </summary>
        public float Edit { get; set; }

        public string BuyoutName { get; set; }
        /// <summary>
        /// Incremented by Retain; CanBeRetain allows retention while this is below 2, so a contract
        /// can be split twice.
        /// </summary>
        public int RetainCount { get; set; }

        public bool IsRetainedContract { get; set; }

        public int ReduceSalaryValue { get; set; }

        /// <summary>
        /// Follow-on terms that MinusYear copies into this contract when Lenght reaches 0, then
        /// clears.
        /// </summary>
        public Contract Extension { get; set; }

        public Contract(int id, int salary, int lenght, bool oneWay)
        {
            // Too high a salary is reported and the constructor returns at once, leaving every
            // field at its default, including Edit at 0, so Salary reads 0.
            if(salary > League.MaxSalary)
            {
                Error.SalaryOverLimit();
                return;
            }
            // A two-way contract is clamped to League.MaxSalary2Way instead of being rejected.
            if (!oneWay && salary > League.MaxSalary2Way)
            {
                salary = League.MaxSalary2Way;
            }
            
            
            // Over-long terms are rejected the same way, except for team id 100, the id the
            // two-argument constructor and Buyout also use.
            if (lenght > League.MaxContractYear && id != 100)
            {
                Error.YearOverMax();
                return;
            }
            TeamID = id;
            RealSalary = salary;
            DailyCapHit = (float)salary / League.SeasonDays;
            Lenght = lenght;
            OneWay = oneWay;
            Temporary = false;
            RFAContract = false;
            // Edit starts at 1 so Salary reads back exactly the salary passed in.
            Edit = 1;
            DaySigned = League.Today.Date;
        }
        /// <summary>
        /// Applies the two-way clamp and the length check but no maximum-salary check; the rfa flag
        /// goes straight to RFAContract.
        /// </summary>
        public Contract(int id, int salary, int lenght, bool oneWay, bool entryLevel, bool rfa)
        {
            if (!oneWay && salary > League.MaxSalary2Way)
            {
                salary = League.MaxSalary2Way;
            }
            
            // Here team id 100 gets no exemption from the length limit.
            if (lenght > League.MaxContractYear)
            {
                Error.YearOverMax();
                return;
            }
            TeamID = id;
            RealSalary = salary;
            DailyCapHit = (float)salary / League.SeasonDays;
            Lenght = lenght;
            OneWay = oneWay;
            DaySigned = League.Today.Date;
           Temporary = false;
            RFAContract = rfa;
            Edit = 1;
        }
        /// <summary>
        /// Takes the values as given with no limit checks and always makes a one-way contract;
        /// SetExtension builds extensions through it.
        /// </summary>
        public Contract(int id, int salary, int lenght)
        {
            TeamID = id;
            RealSalary = salary;
            DailyCapHit = (float)salary / League.SeasonDays;
            Lenght = lenght;
            OneWay = true;
            DaySigned = League.Today.Date;
            Temporary = false;
            RFAContract = false;
            Edit = 1;
        }
        /// <summary>
        /// Checks salary first, then length; fields are set only when both pass, so a rejected call
        /// leaves defaults as in the first constructor.
        /// </summary>
        public Contract(int id, int salary, int lenght, bool oneWay, int year)
        {
            bool g = false;
            if (salary > League.MaxSalary)
            {
                Error.SalaryOverLimit();
            }
            else if (lenght > League.MaxContractYear)
            {
                Error.YearOverMax();
            }
            else
            {
                g = true;
                if (!oneWay && salary > League.MaxSalary2Way)
                {
                    salary = League.MaxSalary2Way;
                }
                YearSigned = year;
                TeamID = id;
                DaySigned = League.Today.Date;
                RealSalary = salary;
                DailyCapHit = (float)salary / League.SeasonDays;
                // Converts the signed length to the years left as of League.Year; the +1 and -1
                // cancel. A 5-year deal whose year is two less than League.Year gets 5 - 2 = 3.
                Lenght = lenght + year - League.Year + 1 - 1;

                // Salaries at or below the two-way maximum are cut to 3 years when both the given
                // and remaining length exceed 3; a 6-year deal signed in the current year ends up
                // with 3.
                if (salary <= League.MaxSalary2Way && lenght > 3 && Lenght > 3)
                    Lenght = 3;


                OneWay = oneWay;
                Temporary = false;
                RFAContract = false;
                Edit = 1;
            }
            if (!g)
            {
                List<Team> list = League.TeamList;
            }
        }
        /// <summary>
        /// Team id 100, one-way, no limit checks; Buyout, Retain and CopyWithRetention build their
        /// new contracts through this.
        /// </summary>
        public Contract(int salary, int lenght)
        {
            TeamID = 100;
            RealSalary = salary;
            DailyCapHit = (float)salary / League.SeasonDays;
            Lenght = lenght;
            OneWay = true;
            Temporary = false;
            RFAContract = false;
            Edit = 1;
            DaySigned = League.Today.Date;
        }
        public void MinusYear()
        {
            // The guard keeps Lenght from going negative; a contract already at 0 stays at 0 and
            // passes through the expiry branch again.
            if (Lenght >= 1)
                Lenght = Lenght - 1;
            if (Lenght == 0)
            {
                // A pending extension replaces term and salary while team and OneWay stay
                // unchanged; a final year with a 4-year extension at 5,000,000 becomes 4 years at
                // 5,000,000.
                if(Extension != null)
                {
                    Lenght = Extension.Lenght;
                    Salary = Extension.Salary;
                    Extension = null;
                }
                else
                {
                    IsExpired = true;
                    // Read before Salary is zeroed and before Edit is reset below, so it keeps the
                    // Edit-scaled figure.
                    LastSalary = Salary;
                    Salary = 0;
                }
            }
            // Resetting Edit on every call drops any free-agent adjustment at the season boundary
            // and makes a swapped-in extension salary read back as written.
            Edit = 1;
        }
        /// <summary>
        /// Only the first matching check runs: an over-limit salary is reported, a two-way salary
        /// is clamped, or an over-long term is reported; in each case the values below are still
        /// applied.
        /// </summary>
        public void NewContract(int salary, int lenght, bool oneWay)
        {
            if (salary > League.MaxSalary)
            {
                Error.SalaryOverLimit();
            }
            else if (!oneWay && salary > League.MaxSalary2Way)
            {
                salary = League.MaxSalary2Way;
            }
            else if (lenght > League.MaxContractYear)
            {
                Error.YearOverMax();
            }
            RealSalary = salary;
            DailyCapHit = (float)salary / League.SeasonDays;
            Lenght = lenght;
            OneWay = oneWay;
            Temporary = false;
            RFAContract = false;
            Edit = 1;
            // Only this overload marks the contract with NewContractTemp.
            NewContractTemp = true;
        }
        /// <summary>
        /// Resets terms with no checks and always one-way; Buyout calls it with 0 and 0 to empty
        /// the player's contract.
        /// </summary>
        public void NewContract(int salary, int lenght)
        {
            RealSalary = salary;
            DailyCapHit = (float)salary / League.SeasonDays;
            Lenght = lenght;
            OneWay = true;
            Temporary = false;
            RFAContract = false;
            Edit = 1;
        }
        public override string ToString()
        {
            string text = "";
            // The singular is used only for exactly one year, as in "1 year at" versus "3 years
            // at", followed by the scaled Salary.
            if (Lenght == 1)
                text = Lenght.ToString() + " year at " + Conv.ToString(Salary);
            else
                text = Lenght.ToString() + " years at " + Conv.ToString(Salary);
            return text;
        }
        public string ToShortString()
        {
            return Lenght.ToString() + "x" + Conv.ToString(Salary);
        }
        public Contract Buyout(Player s)
        {
            // The payout and its doubled term are taken before NewContract(0, 0) below wipes
            // Salary and Lenght; computed afterwards, both would be 0.
            int bsal = GetBuyoutSalary(s.Age);
            int year = Lenght * 2;
            s.GetAskContract();
            // The team is looked up while s.TeamID still holds the old team, before it becomes
            // 100; First throws if no team has that id.
            Team t = League.TeamList.First(x => x.ID == s.TeamID);
            s.TeamBuyout.Add(new int[] { t.ID, League.Year+1 });
            NewContract(0, 0);
            s.TeamID = 100;
            t.Remove(s, true, true);
            s.AddHistory(HistoryTransaction.Buyout, League.Today.Date, "Bought out by " + t.CityName);
            News.AddBuyout(t, s);

            // The returned contract is one-way under team id 100 and named by the first initial, a
            // period and a space, then the last name.
            return new Contract(bsal, year) { BuyoutName = s.FirstName[0] + ". " + s.LastName };
        }

        public int GetBuyoutSalary(int age)
        {
            // A zero-length contract pays nothing, and this also keeps the division below from
            // being by zero.
            if (Lenght == 0) return 0;
            float ans;
            // Lenght cancels, so the yearly payout is Salary times 0.33 or 0.66 over 2, and Buyout
            // spreads it over twice the years. Example: 4,000,000 for 3 years at age 30 gives
            // 7,920,000 / 6 = 1,320,000 a year for 6 years; at age 25 it is 660,000.
            if (age <= 25)
            {
                ans = ((Salary * Lenght * 0.33f) / (Lenght * 2));
            }
            else
            {
                ans = ((Salary * Lenght * 0.66f) / (Lenght * 2));
            }
            return Convert.ToInt32((ans));
        }

        /// <summary>
        /// Holds the player as a one-year placeholder with no salary or cap hit, flagged Temporary;
        /// Edit is left unchanged.
        /// </summary>
        public void SetToRFA()
        {
            Temporary = true;
            RealSalary = 0;
            Lenght = 1;
            DailyCapHit = 0;
        }

        public Contract Retain(float percent)
        {
            // Counted on this contract only; the returned part is a new contract whose count
            // starts at 0.
            RetainCount++;

            // The retained part must be built before RealSalary changes, since both halves derive
            // from the current Salary. For example, 6,000,000 at 0.5 gives 3,000,000 each. Because
            // Salary includes Edit, the edit is folded into RealSalary here and Edit is reset to 1.
            Contract rt = new Contract(Convert.ToInt32(Salary * percent), Lenght);
            RealSalary = Convert.ToInt32(Salary * (1 - percent));
            Edit = 1;
            DailyCapHit = (float)RealSalary / League.SeasonDays;
            rt.DailyCapHit = (float)rt.RealSalary / League.SeasonDays;

            // Marks only the split-off part; this contract's IsRetainedContract is untouched.
            rt.IsRetainedContract = true;

            return rt;
        }

        /// <summary>
        /// Builds the same split-off part as Retain but leaves this contract, its count and its
        /// salary unchanged.
        /// </summary>
        public Contract CopyWithRetention(float percent)
        {
            Contract rt = new Contract(Convert.ToInt32(Salary * percent), Lenght);
            return rt;
        }
        public bool CanBeRetain()
        {
            return RetainCount < 2;
        }
        public void SetSalary(int salary)
        {
            RealSalary = salary;
            DailyCapHit = (float)salary / League.SeasonDays;
        }

        public void SetExtension(Contract contract)
        {
            // Copies the scaled Salary and the length into a one-way contract for the current
            // team, replacing any earlier extension.
            Extension = new Contract(TeamID, contract.Salary, contract.Lenght);
        }
        /// <summary>
        /// Changes the team id (ONLY USE FOR TRADE PROCESS));
        /// </summary>
        /// <param name="id"></param>
        public void SetTeamId(int id)
        {
            TeamID = id;
            // Keeps a pending extension on the same team as the contract it follows.
            if (Extension != null) Extension.TeamID = id;
            
        }
        /// <summary>
        /// Reduces the ask if salary >= 2M
        /// </summary>
        /// <param name="ask"></param>
        public void ReduceAsk(int ask)
        {
            // Strictly greater than 2,000,000, so exactly 2,000,000 is not flagged; the comparison
            // uses the Edit-scaled Salary.
            if(Salary > 2000000)
            {
                IsAskReduce = true;
                ReduceSalaryValue = ask;
            }
            
        }

       
    }
}
