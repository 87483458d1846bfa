using System;
using System.Collections.Generic;
using System.Linq;

using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Enumerable;

namespace HLMCore.Model
{
    /// <summary>
    /// A member of the scouting staff. Region holds the scout's familiarity with the six scouting
    /// regions in GetRegionIndex order (0 CAN, 1 USA, 2 SWE, 3 FIN, 4 RUS, 5 WRD), from 0 to 5.
    /// Bands of one point give the grade: 4 and up Elite, 3 High, 2 Medium, 1 Low, below 1 Poor,
    /// the same bands Rookie.Scout uses. Lenght is the contract in years (ScoutContract counts it
    /// down each summer); a scout with no contract is Employed false and, with Salary 0, a free
    /// agent of the league pool.
    /// </summary>
    [Serializable]
    public class Scout
    {
        public const float MAX_REGION_VALUE = 5f;
        private static readonly Country[] RegionCountry = { Country.CAN, Country.USA, Country.SWE, Country.FIN, Country.RUS, Country.WRD };

        public int Id { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public DateTime Birthday { get; set; }
        public int Age { get { return GetAge(); } }
        public Country Country { get; set; }

        public List<float> Region { get; set; }

        public int Salary { get; set; }
        public int Lenght { get; set; }
        public int AskingSalary { get; set; }
        public int AskingLenght { get; set; }
        public bool Employed { get { return Lenght > 0; } }

        public Country? AssignementRegion { get; set; }
        public int AssignementLenght { get; set; }
        public List<int> Prospect { get; set; }

        public Scout()
        {
            Region = new List<float> { 0, 0, 0, 0, 0, 0 };
            Prospect = new List<int>();
        }

        /// <summary>
        /// A new scout whose home region (that of country c) is graded m, at times one band better;
        /// the other regions are weaker. freeAgent is true for the league pool, whose scouts are 30
        /// to 69 years old; the user's starting staff (false) is 30 to 55, so that none of them is
        /// near retirement.
        /// </summary>
        public static Scout Generate(int id, Motivation m, Country c, bool freeAgent)
        {
            Scout s = new Scout();
            s.Id = id;
            string[] name = RookieFactory.NameFromCountry(c);
            s.Firstname = name[0];
            s.Lastname = name[1];
            s.Country = c;
            int age = League.Generator.Next(30, freeAgent ? 70 : 56);
            s.Birthday = new DateTime(League.Year - age, League.Generator.Next(1, 13), League.Generator.Next(1, 29));

            // Exact and Elite start at 4, High at 3, Medium at 2, Low at 1, Poor and Null at 0.
            float low = Math.Min(4, Math.Max(0, 5 - (int)m));
            int home = s.GetRegionIndex(c);
            float homeValue = Math.Min(MAX_REGION_VALUE, low + (float)League.Generator.NextDouble() * 1.2f);
            for (int i = 0; i < s.Region.Count; i++)
            {
                s.Region[i] = i == home ? homeValue : (float)League.Generator.NextDouble() * homeValue * 0.8f;
            }
            s.GetAskingSalary();
            s.GetAskingLenght();
            return s;
        }

        private int GetAge()
        {
            int age = League.Today.Date.Year - Birthday.Year;
            if (Birthday > League.Today.Date.AddYears(-age))
                age--;
            return age;
        }

        public int GetRegionIndex(Country country)
        {
            int i = Array.IndexOf(RegionCountry, country);
            return i < 0 ? 5 : i;
        }

        public Motivation GetRegionEnum(float value)
        {
            if (value >= 4) return Motivation.Elite;
            if (value >= 3) return Motivation.High;
            if (value >= 2) return Motivation.Medium;
            if (value >= 1) return Motivation.Low;
            return Motivation.Poor;
        }

        /// <summary>
        /// Half-point steps on the scale of Coach.ToLetter: 4.5 and up A+, 4 A, 3.5 B+, … below 0.5 E.
        /// </summary>
        public string GetRegionLetter(float value)
        {
            string[] letters = { "E", "E+", "D", "D+", "C", "C+", "B", "B+", "A", "A+" };
            return letters[Math.Max(0, Math.Min(9, (int)(value * 2)))];
        }

        public Country GetFavoriteRegion()
        {
            return GetOrderedRegionFamiliarity().First();
        }

        public IEnumerable<Country> GetOrderedRegionFamiliarity()
        {
            return System.Linq.Enumerable.Range(0, RegionCountry.Length).OrderByDescending(i => Region[i]).Select(i => RegionCountry[i]).ToList();
        }

        /// <summary>
        /// The scout's worth: his best region.
        /// </summary>
        public float Value()
        {
            return Region.Max();
        }

        /// <summary>
        /// Zero means no demand has been drawn yet; the value drawn is kept until ScoutContract or
        /// Fire resets it. It runs from MIN_SCOUT_SALARY to MAX_SCOUT_SALARY with Value, give or
        /// take 10%, in steps of 5,000.
        /// </summary>
        public int GetAskingSalary()
        {
            if (AskingSalary == 0)
            {
                float f = Value() / MAX_REGION_VALUE * (0.9f + (float)League.Generator.NextDouble() * 0.2f);
                int salary = League.MIN_SCOUT_SALARY + (int)((League.MAX_SCOUT_SALARY - League.MIN_SCOUT_SALARY) * f);
                AskingSalary = Math.Max(League.MIN_SCOUT_SALARY, Math.Min(League.MAX_SCOUT_SALARY, salary / 5000 * 5000));
            }
            return AskingSalary;
        }

        /// <summary>
        /// One to three years, one more for a scout graded High or better somewhere.
        /// </summary>
        public int GetAskingLenght()
        {
            if (AskingLenght == 0)
            {
                AskingLenght = League.Generator.Next(1, 4) + (Value() >= 3 ? 1 : 0);
            }
            return AskingLenght;
        }

        /// <summary>
        /// The user's team offers a contract. It is accepted when the salary is at least the asking
        /// salary and the length is less than two years off the asking length; the scout then joins
        /// the user's staff.
        /// </summary>
        public bool Hire(int salary, int lenght)
        {
            if (salary < GetAskingSalary() || lenght < 1 || Math.Abs(lenght - GetAskingLenght()) >= 2)
                return false;

            Salary = salary;
            Lenght = lenght;
            Team team = League.TeamList.First(x => x.ID == League.USER_TEAM);
            if (!team.ScoutList.Contains(this))
                team.ScoutList.Add(this);
            return true;
        }

        /// <summary>
        /// The rest of the contract stays on the user's team as a dead contract, and the scout goes
        /// back to the league pool.
        /// </summary>
        public void Fire()
        {
            Team team = League.TeamList.First(x => x.ID == League.USER_TEAM);
            if (Lenght > 0)
                team.DeadScoutContract.Add(new Contract(Salary, Lenght));
            team.ScoutList.Remove(this);
            ClearAssignement();
            Salary = 0;
            Lenght = 0;
            AskingSalary = 0;
        }

        /// <summary>
        /// The chance is that of Coach.Retire: 10 points per year past 60, plus 5 (5% at 60, 55%
        /// at 65), none before 60.
        /// </summary>
        public bool IsRetiring()
        {
            float chance = (Math.Max(-5, Age - 60) * 10) + 5;
            return chance > 0 && League.Generator.Next(1, 101) <= chance;
        }

        /// <summary>
        /// Sends the scout to a region for a number of weeks; clearProspects empties his prospect
        /// list first.
        /// </summary>
        public void SetAssignement(Country region, int weeks, bool clearProspects)
        {
            AssignementRegion = region;
            AssignementLenght = weeks;
            if (clearProspects)
                Prospect.Clear();
        }

        public void SetProspectList(List<int> prospects)
        {
            Prospect = prospects.ToList();
        }

        public void ClearAssignement()
        {
            AssignementRegion = null;
            AssignementLenght = 0;
            Prospect.Clear();
        }

        /// <summary>
        /// One week of an assignment: every prospect on the list is scouted with the scout's region
        /// values, and his familiarity with the assigned region grows by SCOUT_WEEK_BOOST.
        /// </summary>
        public void Week()
        {
            if (AssignementLenght <= 0 || AssignementRegion == null)
                return;

            foreach (int id in Prospect)
            {
                Rookie r = League.GetRookie(id);
                if (r != null)
                    r.Scout(Region);
            }

            int i = GetRegionIndex(AssignementRegion.Value);
            Region[i] = Math.Min(MAX_REGION_VALUE, Region[i] + League.SCOUT_WEEK_BOOST);
            AssignementLenght--;
        }
    }
}
