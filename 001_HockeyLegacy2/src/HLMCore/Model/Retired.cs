/*
 * Stores a retired player's career statistics as parallel lists, one entry per team stint.
 * AddTeamStats appends the team ID and one two-element array to each stat list in a single call,
 * so position i in Teams lines up with position i in every stat list. Element 0 of each array
 * holds the regular-season value and element 1 the playoff value. Each getter either sums over all
 * stints when team is -1, or reads the stint at the first index of that team. Year is copied from
 * League.Year when the object is built.
 */
using Hockey_Legacy_2.Model;
using System.Collections.Generic;
using System.Linq;

namespace HLMCore.Model
{
    [System.Serializable]
    public class Retired
    {
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string ShortName
        {
            get
            {
                // Takes the first character of Firstname, so a null or empty Firstname throws
                // here; the setter below discards any value.
                return this.Firstname[0] + ". " + this.Lastname;
            }
            set { }
        }
        public Hockey_Legacy_2.Enumerable.Position Position { get; set; }
        public Hockey_Legacy_2.Enumerable.Country Country { get; set; }
        List<int[]> GamePlayed { get; set; }
        public List<int[]> Goal { get; set; }
        List<int[]> Assist { get; set; }
        public int Id { get; set; }
        public int Year { get; set; }
        List<int[]> PenaltyMinutes { get; set; }
        List<int[]> PlusMinus { get; set; }
        List<int[]> TimeOnIce { get; set; }
        public List<int> Teams { get; set; }
        /// <summary>
        /// Every stat list starts empty, so the getters return 0 for sums until AddTeamStats is
        /// called.
        /// </summary>
        public Retired (int id, string fn, string ln, Hockey_Legacy_2.Enumerable.Position p, Hockey_Legacy_2.Enumerable.Country country)
        {
            Id = id;
            Firstname = fn;
            Lastname = ln;
            Position = p;
            Country = country;
            GamePlayed = new List<int[]>();
            Goal = new List<int[]>();
            Assist = new List<int[]>();
            PenaltyMinutes = new List<int[]>();
            PlusMinus = new List<int[]>();
            TimeOnIce = new List<int[]>();
            Teams = new List<int>();
            Year = Hockey_Legacy_2.Model.League.Year;
        }

        /// <summary>
        /// Arguments without a suffix go into slot 0 (regular season) and those ending in 2 go into
        /// slot 1 (playoffs). All seven lists grow together, which keeps their indexes aligned.
        /// </summary>
        public void AddTeamStats(int teamId, int gp, int g, int a, int pim, int pm, int toi, int gp2, int g2, int a2, int pim2, int pm2, int toi2)
        {
            Teams.Add(teamId);
            GamePlayed.Add(new int[2] { gp, gp2 });
            Goal.Add(new int[2] { g, g2 });
            Assist.Add(new int[2] { a, a2 });
            PenaltyMinutes.Add(new int[2] { pim, pim2 });
            PlusMinus.Add(new int[2] { pm, pm2 });
            TimeOnIce.Add(new int[2] { toi, toi2 });
        }

        /// <summary>
        /// A team value of -1 means any team, the same sentinel the getters use.
        /// </summary>
        public bool PlayedFor(int team)
        {
            if (team == -1) return true;
            return this.Teams.IndexOf(team) >= 0;
        }

        public int GetGamePlayed(bool playoffs, int team = -1)
        {
            if (team == -1)
            {
                // Convert.ToInt16(playoffs) maps false to 0 and true to 1, which selects the array
                // slot.
                return GamePlayed.Sum(x => x[System.Convert.ToInt16(playoffs)]);
            }
            // IndexOf returns only the first match, so if a team ID was added twice, only its
            // first stint is read here. The sum over all stints above still includes both.
            int t = Teams.IndexOf(team);
            if (t == -1) return 0;
            return GamePlayed[t][System.Convert.ToInt16(playoffs)];
        }

        public int GetAssist(bool playoffs, int team = -1)
        {
            if (team == -1)
            {
                return Assist.Sum(x => x[System.Convert.ToInt16(playoffs)]);
            }
            int t = Teams.IndexOf(team);
            if (t == -1) return 0;
            return Assist[t][System.Convert.ToInt16(playoffs)];
        }

        public int GetShutout(bool playoffs, int team = -1)
        {
            if (team == -1)
            {
                return Assist.Sum(x => x[System.Convert.ToInt16(playoffs)]);
            }
            int t = Teams.IndexOf(team);
            if (t == -1) return 0;
            return Assist[t][System.Convert.ToInt16(playoffs)];
        }

        /// <summary>
        /// Divides the summed PlusMinus by TimeOnIce/60; for example, 4 and 120 give 4 / 2 = 2. A
        /// zero time gives 0.
        /// </summary>
        public float GetGoalAgainstAverage(bool playoffs, int team = -1)
        {
            float ga;
            float toi;
            if (team == -1)
            {
                ga = PlusMinus.Sum(x => x[System.Convert.ToInt16(playoffs)]);
                toi = TimeOnIce.Sum(x => x[System.Convert.ToInt16(playoffs)]);
                return (toi > 0) ? ga / (toi / 60) : 0;
            }
            int t = Teams.IndexOf(team);
            // A team not in Teams returns 1000f here, while the other getters return 0.
            if (t == -1) return 1000f;
            ga = PlusMinus[t][System.Convert.ToInt16(playoffs)];
            toi = TimeOnIce[t][System.Convert.ToInt16(playoffs)];
            return (toi > 0) ? ga / (toi / 60) : 0;
        }

        /// <summary>
        /// Computes PenaltyMinutes / (PenaltyMinutes + PlusMinus); for example, 90 and 10 give 0.9.
        /// A value of 0 or less in the first gives 0.
        /// </summary>
        public float GetSavePercentage(bool playoffs, int team = -1)
        {
            float ga;
            float pim;
            float shotsTotal;
            if (team == -1)
            {
                ga = PlusMinus.Sum(x => x[System.Convert.ToInt16(playoffs)]);
                pim = PenaltyMinutes.Sum(x => x[System.Convert.ToInt16(playoffs)]);
                shotsTotal = pim + ga;
                return (pim > 0) ? pim / shotsTotal : 0;
            }
            int t = Teams.IndexOf(team);
            if (t == -1) return 0f;
            ga = PlusMinus[t][System.Convert.ToInt16(playoffs)];
            pim = PenaltyMinutes[t][System.Convert.ToInt16(playoffs)];
            shotsTotal = pim + ga;
            return (pim > 0) ? pim / shotsTotal : 0;
        }

        /// <summary>
        /// Adds the Goal and Assist slot values; for example, regular-season stints {10,2} and
        /// {5,0} in Goal plus {3,1} and {4,0} in Assist give 15 + 7 = 22.
        /// </summary>
        public int GetPoint(bool playoffs, int team = -1)
        {
            if (team == -1)
            {
                return Goal.Sum(x => x[System.Convert.ToInt16(playoffs)]) + Assist.Sum(x => x[System.Convert.ToInt16(playoffs)]);
            }
            int t = Teams.IndexOf(team);
            if (t == -1) return 0;
            return Goal[t][System.Convert.ToInt16(playoffs)] + Assist[t][System.Convert.ToInt16(playoffs)];
        }

        public int GetGoal(bool playoffs, int team = -1)
        {
            if (team == -1)
            {
                return Goal.Sum(x => x[System.Convert.ToInt16(playoffs)]);
            }
            int t = Teams.IndexOf(team);
            if (t == -1) return 0;
            return Goal[t][System.Convert.ToInt16(playoffs)];
        }

        public int GetWin(bool playoffs, int team = -1)
        {
            if (team == -1)
            {
                return Goal.Sum(x => x[System.Convert.ToInt16(playoffs)]);
            }
            int t = Teams.IndexOf(team);
            if (t == -1) return 0;
            return Goal[t][System.Convert.ToInt16(playoffs)];
        }

        public int GetPenaltyMinutes(bool playoffs, int team = -1)
        {
            if (team == -1)
            {
                return PenaltyMinutes.Sum(x => x[System.Convert.ToInt16(playoffs)]);
            }
            int t = Teams.IndexOf(team);
            if (t == -1) return 0;
            return PenaltyMinutes[t][System.Convert.ToInt16(playoffs)];
        }

        public int GetPlusMinus(bool playoffs, int team = -1)
        {
            if (team == -1)
            {
                return PlusMinus.Sum(x => x[System.Convert.ToInt16(playoffs)]);
            }
            int t = Teams.IndexOf(team);
            if (t == -1) return 0;
            return PlusMinus[t][System.Convert.ToInt16(playoffs)];
        }

        public override string ToString()
        {
            // Displays the first initial and last name, so it inherits the exception on an empty
            // Firstname.
            return this.ShortName;
        }
    }
}
