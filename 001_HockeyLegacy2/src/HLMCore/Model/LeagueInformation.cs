/*
 * Holds one league's settings: its id, name, abbreviation, logo path, four division names and a
 * 19-slot array of trophy names. The constructor fills defaults that depend on whether the id is
 * 1. Id 1 gets nineteen named trophies, while any other id gets a name only in slot 0 and empty
 * strings elsewhere. SetDivisions and SetTrophies overwrite those defaults with any non-empty
 * values supplied, and SetTrophies also renames the matching Trophy objects. ToString writes the
 * id, names, logo path and divisions as one semicolon-delimited line.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Trophies;
using System;

namespace HLMCore.Model
{
    [Serializable]
    public class LeagueInformation
    {
        public int Id { get; set; }
        public LeagueId LeagueId { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public string LogoPath { get; set; }
        public string DivisionOne { get; set; }
        public string DivisionTwo { get; set; }
        public string DivisionThree { get; set; }
        public string DivisionFour { get; set; }
        /// <summary>
        /// Slot i names the same award as slot i of the trophy map built in SetTrophies; the
        /// constructor sizes this array to 19.
        /// </summary>
        public string[] Trophies { get; set; }

        public LeagueInformation(int id, string name, string abbreviation, string logoPath)
        {
            Id = id;
            // Id 1 becomes enum value 0 and every other id becomes 1.
            LeagueId = (LeagueId)(Id == 1 ? 0 : 1);
            Name = name;
            Abbreviation = abbreviation;
            LogoPath = logoPath;
            // These default division names stay in place until SetDivisions supplies non-empty
            // replacements.
            DivisionOne = "North East";
            DivisionTwo = "South East";
            DivisionThree = "North West";
            DivisionFour = "South West";
            Trophies = new string[19];
            if(Id == 1)
            {
                Trophies[0] = "Eastern Section Champion";
                Trophies[1] = "Western Section Champion";
                Trophies[2] = "Major League Champion";
                Trophies[3] = "Season Champion";
                Trophies[4] = "World Cup";
                Trophies[5] = "World Juniors";
                Trophies[6] = "Defensive Forward Award";
                Trophies[7] = "Goalie of the Year Award";
                Trophies[8] = "Goal Scoring Award";
                Trophies[9] = "Most Valuable Player Award";
                Trophies[10] = "Offensive Defenseman Award";
                Trophies[11] = "Offensive Player of the Year Award";
                Trophies[12] = "Playmaking Award";
                Trophies[13] = "Rookie of the Year Award";
                Trophies[14] = "Defensive Defenseman Award";
                Trophies[15] = "Playoffs MVP";
                Trophies[16] = "World Cup MVP";
                Trophies[17] = "World Juniors MVP";
                Trophies[18] = "Coach of the Year Award";
            }
            else
            {
                // For leagues other than id 1, only slot 0 has a name; the remaining slots hold
                // empty strings rather than null.
                Trophies[0] = "Minor League Champion";
                Trophies[1] = "";
                Trophies[2] = "";
                Trophies[3] = "";
                Trophies[4] = "";
                Trophies[5] = "";
                Trophies[6] = "";
                Trophies[7] = "";
                Trophies[8] = "";
                Trophies[9] = "";
                Trophies[10] = "";
                Trophies[11] = "";
                Trophies[12] = "";
                Trophies[13] = "";
                Trophies[14] = "";
                Trophies[15] = "";
                Trophies[16] = "";
                Trophies[17] = "";
                Trophies[18] = "";
            }
        }

        /// <summary>
        /// Reads exactly indexes 0 to 3, so the array needs at least four elements or an
        /// IndexOutOfRangeException is thrown. Null or empty entries keep the current name, e.g.
        /// {"", "Atlantic", null, "Pacific"} changes only DivisionTwo and DivisionFour.
        /// </summary>
        public void SetDivisions(string[] divisions)
        {
            if(!string.IsNullOrEmpty(divisions[0]))
            {
                DivisionOne = divisions[0];
            }
            if(!string.IsNullOrEmpty(divisions[1]))
            {
                DivisionTwo = divisions[1];
            }
            if(!string.IsNullOrEmpty(divisions[2]))
            {
                DivisionThree = divisions[2];
            }
            if(!string.IsNullOrEmpty(divisions[3]))
            {
                DivisionFour = divisions[3];
            }
        }

        public void SetTrophies(string[] trophies)
        {
            // Slot i holds the Trophy object whose Name should mirror Trophies[i]. For leagues
            // other than id 1 only slot 0 is filled.
            Trophy[] trophyMap = new Trophy[19];
            if(Id == 1)
            {
                trophyMap[0] = TrophyManagement.ESC;
                trophyMap[1] = TrophyManagement.WSC;
                trophyMap[2] = TrophyManagement.LC;
                trophyMap[3] = TrophyManagement.P;
                trophyMap[4] = TrophyManagement.WC;
                trophyMap[5] = TrophyManagement.WJ;
                trophyMap[6] = TrophyManagement.DFA;
                trophyMap[7] = TrophyManagement.GYA;
                trophyMap[8] = TrophyManagement.GSA;
                trophyMap[9] = TrophyManagement.MVP;
                trophyMap[10] = TrophyManagement.ODA;
                trophyMap[11] = TrophyManagement.OPA;
                trophyMap[12] = TrophyManagement.PA;
                trophyMap[13] = TrophyManagement.RYA;
                trophyMap[14] = TrophyManagement.DDA;
                trophyMap[15] = TrophyManagement.PMVP;
                trophyMap[16] = TrophyManagement.WCMVP;
                trophyMap[17] = TrophyManagement.WJMVP;
                trophyMap[18] = TrophyManagement.CY;
            }
            else
            {
                trophyMap[0] = TrophyManagement.MLC;
            }
            // The loop follows the input's length, so a shorter array updates only its leading
            // slots. An input longer than the Trophies array throws at the assignment. Empty or
            // null entries are skipped so the existing names survive.
            for(int i = 0; i < trophies.Length; i++)
            {
                if(!string.IsNullOrEmpty(trophies[i]))
                {
                    Trophies[i] = trophies[i];
                    // This check is needed because unmapped slots stay null, so for leagues other
                    // than id 1 renaming slots 1 to 18 changes only the string.
                    if (trophyMap[i] != null)
                    {
                        trophyMap[i].Name = trophies[i];
                    }
                }
            }
        }

        public override string ToString()
        {
            // Trophies and LeagueId are left out of this output. With the default divisions, id 1
            // gives "1;Name;Abbr;logo.png;North East,South East,North West,South West;", ending in
            // a trailing semicolon.
            return Id.ToString() + ";" + Name + ";" + Abbreviation + ";" + LogoPath + ";" + DivisionOne + "," + DivisionTwo + "," + DivisionThree + "," + DivisionFour + ";";
        }
    }
}
