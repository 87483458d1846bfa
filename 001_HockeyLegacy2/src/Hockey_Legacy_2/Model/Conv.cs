/*
 * Converts between the game's enums, display labels, numeric codes and measurement units. All
 * members are static, keep no shared state, and can be called in any order. Most are if/else
 * chains that compare against exact strings or enum values and return a fixed default when nothing
 * matches. Several come in forward-and-back pairs that agree on the same label set, so a value can
 * round-trip: projection label to index and back, country code to name and back, player type text
 * to enum and back.
 */
using Hockey_Legacy_2.Enumerable;
using HLMCore.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Hockey_Legacy_2.Model
{
    public static class Conv
    {

        /// <summary>
        /// Ranks potential from Franchise at 7 down to Depth at 2. Any other value, Minor included,
        /// falls through to 0. This scale is not the 6-to-1 scale that ToPotentialInt builds from
        /// label text.
        /// </summary>
        public static int ToInt(Potential p)
        {
            int result = 0;
            if (p == Potential.Franchise) { result = 7; }
            else if (p == Potential.Elite) { result = 6; }
            else if (p == Potential.Top6) { result = 5; }
            else if (p == Potential.Top9) { result = 4; }
            else if (p == Potential.Bottom9) { result = 3; }
            else if (p == Potential.Depth) { result = 2; }

            return result; 
        }

        /// <summary>
        /// Any value that is not C, LW, RW or D yields "Goaltender", so a new Position member would
        /// also display as a goaltender.
        /// </summary>
        public static string ToPositionString(Position p)
        {
            if (p == Position.C) { return "Center"; }
            else if (p == Position.LW) { return "Left Wing"; }
            else if (p == Position.RW) { return "Right Wing"; }
            else if (p == Position.D) { return "Defensemen"; }
            else { return "Goaltender"; }
        }


        /// <summary>
        /// Maps the eleven draft projection labels to indexes 0 to 10, where a lower index means an
        /// earlier pick. Any other text, including different casing such as "top 1", returns 11.
        /// </summary>
        public static int ToProjectionInt(string projection)
        {
            // 11 is the index that ToProjectionString turns back into "ROUND 7", so unknown labels
            // round-trip to "ROUND 7".
            int p = 11;

            if(projection == "TOP 1") { p = 0; }
            else if (projection == "TOP 3") { p = 1; }
            else if (projection == "TOP 5") { p = 2; }
            else if (projection == "TOP 10") { p = 3; }
            else if (projection == "TOP 20") { p = 4; }
            else if (projection == "ROUND 1") { p = 5; }
            else if (projection == "ROUND 2") { p = 6; }
            else if (projection == "ROUND 3") { p = 7; }
            else if (projection == "ROUND 4") { p = 8; }
            else if (projection == "ROUND 5") { p = 9; }
            else if (projection == "ROUND 6") { p = 10; }

            return p;
        }

        /// <summary>
        /// Uses the same labels as ToProjectionInt but returns the DraftClass member instead of an
        /// index. Unmatched text defaults to R7.
        /// </summary>
        public static DraftClass ToProjection(string projection)
        {
            var d = DraftClass.R7;

            if (projection == "TOP 1") { d = DraftClass.TOP1; }
            else if (projection == "TOP 3") { d = DraftClass.TOP3; }
            else if (projection == "TOP 5") { d = DraftClass.TOP5; }
            else if (projection == "TOP 10") { d = DraftClass.TOP10; }
            else if (projection == "TOP 20") { d = DraftClass.TOP20; }
            else if (projection == "ROUND 1") { d = DraftClass.R1; }
            else if (projection == "ROUND 2") { d = DraftClass.R2; }
            else if (projection == "ROUND 3") { d = DraftClass.R3; }
            else if (projection == "ROUND 4") { d = DraftClass.R4; }
            else if (projection == "ROUND 5") { d = DraftClass.R5; }
            else if (projection == "ROUND 6") { d = DraftClass.R6; }

            return d;
        }

        /// <summary>
        /// Inverse of ToProjectionInt. Every integer outside 0 to 10, negatives included, gives
        /// "ROUND 7". For example, ToProjectionString(ToProjectionInt("TOP 10")) returns "TOP 10"
        /// through index 3.
        /// </summary>
        public static string ToProjectionString(int projection)
        {
            string p = "ROUND 7";

            if (projection == 0) { p = "TOP 1"; }
            else if (projection == 1) { p = "TOP 3"; }
            else if (projection == 2) { p = "TOP 5"; }
            else if (projection == 3) { p = "TOP 10"; }
            else if (projection == 4) { p = "TOP 20"; }
            else if (projection == 5) { p = "ROUND 1"; }
            else if (projection == 6) { p = "ROUND 2"; }
            else if (projection == 7) { p = "ROUND 3"; }
            else if (projection == 8) { p = "ROUND 4"; }
            else if (projection == 9) { p = "ROUND 5"; }
            else if (projection == 10) { p = "ROUND 6"; }

            return p;
        }

        /// <summary>
        /// Splits a PascalCase identifier into words by putting a space before selected capitals.
        /// For example, "TopSixCenter" becomes "Top Six Center". With preserveAcronyms false,
        /// "HTMLParser" is left whole; with true it becomes "HTML Parser".
        /// </summary>
        public static string ToSpaceCapital(string text, bool preserveAcronyms)
        {
            // Null, empty or whitespace-only text returns an empty string before text[0] is read.
            if (string.IsNullOrWhiteSpace(text))
                return string.Empty;
            // Twice the length is enough capacity, because at most one space is added in front of
            // each character.
            StringBuilder newText = new StringBuilder(text.Length * 2);
            newText.Append(text[0]);
            for (int i = 1; i < text.Length; i++)
            {
                // The first test adds a space when a capital follows a character that is neither a
                // space nor a capital. The second test adds a space before the last capital of an
                // acronym when a non-capital follows it, for example the P in "HTMLParser". The
                // capital itself is then appended by the next statement whether or not a space was
                // added.
                if (char.IsUpper(text[i]))
                    if ((text[i - 1] != ' ' && !char.IsUpper(text[i - 1])) ||
                        (preserveAcronyms && char.IsUpper(text[i - 1]) &&
                         i < text.Length - 1 && !char.IsUpper(text[i + 1])))
                        newText.Append(' ');
                newText.Append(text[i]);
            }
            return newText.ToString();
        }

        /// <summary>
        /// Case-insensitive month name to number, 1 to 12. Unmatched names give 0. A null argument
        /// throws, because ToLower is called on it.
        /// </summary>
        public static int GetMonthInt(string month)
        {
            int n = 0; 

            if (month.ToLower() == "january") { n = 1; }
            else if (month.ToLower() == "february") { n = 2; }
            else if (month.ToLower() == "march") { n = 3; }
            else if (month.ToLower() == "april") { n = 4; }
            else if (month.ToLower() == "may") { n = 5; }
            else if (month.ToLower() == "june") { n = 6; }
            else if (month.ToLower() == "july") { n = 7; }
            else if (month.ToLower() == "august") { n = 8; }
            else if (month.ToLower() == "september") { n = 9; }
            else if (month.ToLower() == "october") { n = 10; }
            else if (month.ToLower() == "november") { n = 11; }
            else if (month.ToLower() == "december") { n = 12; }

            return n;
        }

        /// <summary>
        /// Month number to English name. Anything outside 1 to 12 gives an empty string.
        /// </summary>
        public static string GetMonthString(int month)
        {
            string n = "";

            if (month == 1) { n = "January"; }
            else if (month == 2) { n = "February"; }
            else if (month == 3) { n = "March"; }
            else if (month == 4) { n = "April"; }
            else if (month == 5) { n = "May"; }
            else if (month == 6) { n = "June"; }
            else if (month == 7) { n = "July"; }
            else if (month == 8) { n = "August"; }
            else if (month == 9) { n = "September"; }
            else if (month == 10) { n = "October"; }
            else if (month == 11) { n = "November"; }
            else if (month == 12) { n = "December"; }

            return n;
        }

        /// <summary>
        /// Scores potential text from 6 for Franchise down to 1 for Depth, reading it against the
        /// label set for the position. Goaltenders use Starter, Low Starter and Backup.
        /// "Defenseman" uses Top 4, Top 6 and 7th D. Every other position string uses the forward
        /// set. Unmatched text gives 0.
        /// </summary>
        public static int ToPotentialInt(string p, string position)
        {
            int pot = 0;

            // The position must exactly equal "Goaltender" or "Defenseman" to get its own label
            // set. Any other spelling is scored with the forward labels.
            if (position != "Goaltender" && position != "Defenseman")
            {
                if (p == "Franchise") { pot = 6; }
                else if (p == "Elite") { pot = 5; }
                else if (p == "Top 6") { pot = 4; }
                else if (p == "Top 9") { pot = 3; }
                else if (p == "4th line") { pot = 2; }
                else if (p == "Depth") { pot = 1; }
            }
            else if (position == "Goaltender")
            {
                if (p == "Franchise") { pot = 6; }
                else if (p == "Elite") { pot = 5; }
                else if (p == "Starter") { pot = 4; }
                else if (p == "Low Starter") { pot = 3; }
                else if (p == "Backup") { pot = 2; }
                else if (p == "Depth") { pot = 1; }
            }
            else
            {
                if (p == "Franchise") { pot = 6; }
                else if (p == "Elite") { pot = 5; }
                else if (p == "Top 4") { pot = 4; }
                else if (p == "Top 6") { pot = 3; }
                else if (p == "7th D") { pot = 2; }
                else if (p == "Depth") { pot = 1; }
            }

            return pot;
        }

        /// <summary>
        /// Same position rules as ToPotentialInt, but each position's tiers fold onto the
        /// forward-named enum members. For example, a goalie "Starter" and a defenseman "Top 4"
        /// both become Top6, and a defenseman "Top 6" becomes Top9. Unmatched text stays Minor.
        /// </summary>
        public static Potential ToPotential(string p, string position)
        {
            Potential pot = Potential.Minor;

            if (position != "Goaltender" && position != "Defenseman")
            {
                if (p == "Franchise") { pot = Potential.Franchise; }
                else if (p == "Elite") { pot = Potential.Elite; }
                else if (p == "Top 6") { pot = Potential.Top6; }
                else if (p == "Top 9") { pot = Potential.Top9; }
                else if (p == "4th line") { pot = Potential.Bottom9; }
                else if (p == "Depth") { pot = Potential.Depth; }
            }
            else if (position == "Goaltender")
            {
                if (p == "Franchise") { pot = Potential.Franchise; }
                else if (p == "Elite") { pot = Potential.Elite; }
                else if (p == "Starter") { pot = Potential.Top6; }
                else if (p == "Low Starter") { pot = Potential.Top9; }
                else if (p == "Backup") { pot = Potential.Bottom9; }
                else if (p == "Depth") { pot = Potential.Depth; }
            }
            else
            {
                if (p == "Franchise") { pot = Potential.Franchise; }
                else if (p == "Elite") { pot = Potential.Elite; }
                else if (p == "Top 4") { pot = Potential.Top6; }
                else if (p == "Top 6") { pot = Potential.Top9; }
                else if (p == "7th D") { pot = Potential.Bottom9; }
                else if (p == "Depth") { pot = Potential.Depth; }
            }

            return pot;
        }

        /// <summary>
        /// Scores motivation text from Exact at 5 down to Low at 1. Unmatched text, "Poor"
        /// included, gives 0.
        /// </summary>
        public static int ToMotivationInt(string p)
        {
            int mot = 0;

            if (p == "Elite") { mot = 4; }
            else if (p == "High") { mot = 3; }
            else if (p == "Medium") { mot = 2; }
            else if (p == "Low") { mot = 1; }
            else if (p == "Exact") { mot = 5; }

            return mot;
        }

        /// <summary>
        /// Text-to-enum counterpart of ToMotivationInt. Any unmatched string, null included, gives
        /// Poor.
        /// </summary>
        public static Motivation ToMotivation(string p)
        {
            Motivation mot = Motivation.Poor;

            if (p == "Elite") { mot = Motivation.Elite; }
            else if (p == "High") { mot = Motivation.High; }
            else if (p == "Medium") { mot = Motivation.Medium; }
            else if (p == "Low") { mot = Motivation.Low; }
            else if (p == "Exact") { mot = Motivation.Exact; }

            return mot;
        }


        /// <summary>
        /// Higher numbers mean lower injury risk: "Low" is 3, "Medium" is 2, and every other string
        /// is 1.
        /// </summary>
        public static int GetInjury(string s)
        {
            if (s == "Low") { return 3; }
            else if (s == "Medium") { return 2; }
            else { return 1; }
        }

        /// <summary>
        /// Inverse of the string overload. The comparison is exact, so only 3 and 2 have their own
        /// labels; any other value, for example 2.5, reads as "High".
        /// </summary>
        public static string GetInjury(float i)
        {
            if (i == 3) { return "Low"; }
            else if (i == 2) { return "Medium"; }
            else { return "High"; }
        }

        /// <summary>
        /// Extension method that compares the enum's name against the supported codes. Any other
        /// member yields "World", while GetCountryFromCode yields "Other" for the same input.
        /// </summary>
        public static string GetFullCountry(this Country country)
        {
            string countryName = country.ToString();
            if (countryName == "CAN")
                return "Canada";
            else if (countryName == "USA")
                return "United States";
            else if (countryName == "SWE")
                return "Sweden";
            else if (countryName == "FIN")
                return "Finland";
            else if (countryName == "RUS")
                return "Russia";
            else if (countryName == "CZE")
                return "Czech Republic";
            else if (countryName == "SVK")
                return "Slovakia";
            else if (countryName == "DNK")
                return "Denmark";
            else if (countryName == "AUT")
                return "Austria";
            else if (countryName == "CHE")
                return "Switzerland";
            else if (countryName == "SVN")
                return "Slovenia";
            else if (countryName == "DEU")
                return "Germany";
            else if (countryName == "NOR")
                return "Norway";
            else if (countryName == "FRA")
                return "France";
            else if (countryName == "LVA")
                return "Latvia";
            else if (countryName == "NLD")
                return "Netherlands";
            else if (countryName == "EST")
                return "Estonia";
            else if (countryName == "GBR")
                return "United Kingdom";
            else if (countryName == "KAZ")
                return "Kazakhstan";
            else if (countryName == "ITA")
                return "Italy";
            else
                return "World";
        }

        /// <summary>
        /// Same twenty countries as GetFullCountry, but compared as enum values, with "Other" as
        /// the fallback.
        /// </summary>
        public static string GetCountryFromCode(Country code)
        {
            if (code == Country.CAN)
                return "Canada";
            else if (code == Country.USA)
                return "United States";
            else if (code == Country.SWE)
                return "Sweden";
            else if (code == Country.FIN)
                return "Finland";
            else if (code == Country.RUS)
                return "Russia";
            else if (code == Country.CZE)
                return "Czech Republic";
            else if (code == Country.SVK)
                return "Slovakia";
            else if (code == Country.DNK)
                return "Denmark";
            else if (code == Country.AUT)
                return "Austria";
            else if (code == Country.CHE)
                return "Switzerland";
            else if (code == Country.SVN)
                return "Slovenia";
            else if (code == Country.DEU)
                return "Germany";
            else if (code == Country.NOR)
                return "Norway";
            else if (code == Country.FRA)
                return "France";
            else if (code == Country.LVA)
                return "Latvia";
            else if (code == Country.NLD)
                return "Netherlands";
            else if (code == Country.EST)
                return "Estonia";
            else if (code == Country.GBR)
                return "United Kingdom";
            else if (code == Country.KAZ)
                return "Kazakhstan";
            else if (code == Country.ITA)
                return "Italy";
            else
                return "Other";
        }

        /// <summary>
        /// Three-letter code to Country. The comparison is case-sensitive, and any unmatched text,
        /// null included, gives WRD.
        /// </summary>
        public static Country GetCountryFromShort(string code)
        {
            if (code == "CAN")
                return Country.CAN;
            else if (code == "USA")
                return Country.USA;
            else if (code == "SWE")
                return Country.SWE;
            else if (code == "FIN")
                return Country.FIN;
            else if (code == "RUS")
                return Country.RUS;
            else if (code == "CZE")
                return Country.CZE;
            else if (code == "CHE")
                return Country.CHE;
            else if (code == "DNK")
                return Country.DNK;
            else if (code == "DEU")
                return Country.DEU;
            else if (code == "SVK")
                return Country.SVK;
            else if (code == "AUT")
                return Country.AUT;
            else if (code == "SVN")
                return Country.SVN;
            else if (code == "NOR")
                return Country.NOR;
            else if (code == "FRA")
                return Country.FRA;
            else if (code == "LVA")
                return Country.LVA;
            else if (code == "NLD")
                return Country.NLD;
            else if (code == "EST")
                return Country.EST;
            else if (code == "GBR")
                return Country.GBR;
            else if (code == "KAZ")
                return Country.KAZ;
            else if (code == "ITA")
                return Country.ITA;
            else
                return Country.WRD;
        }

        /// <summary>
        /// Full country name back to its three-letter code. An unknown name is returned unchanged,
        /// so "Other" from GetCountryFromCode stays "Other" and GetCountryFromShort then maps it to
        /// WRD.
        /// </summary>
        public static string GetCodeFromCountry(string code)
        {
            if (code == "Canada")
                return "CAN";
            else if (code == "United States")
                return "USA";
            else if (code == "Sweden")
                return "SWE";
            else if (code == "Finland")
                return "FIN";
            else if (code == "Russia")
                return "RUS";
            else if (code == "Czech Republic")
                return "CZE";
            else if (code == "Slovakia")
                return "SVK";
            else if (code == "Denmark")
                return "DNK";
            else if (code == "Austria")
                return "AUT";
            else if (code == "Switzerland")
                return "CHE";
            else if (code == "Slovenia")
                return "SVN";
            else if (code == "Germany")
                return "DEU";
            else if (code == "Norway")
                return "NOR";
            else if (code == "France")
                return "FRA";
            else if (code == "Latvia")
                return "LVA";
            else if (code == "Netherlands")
                return "NLD";
            else if (code == "Estonia")
                return "EST";
            else if (code == "United Kingdom")
                return "GBR";
            else if (code == "Kazakhstan")
                return "KAZ";
            else if (code == "Italy")
                return "ITA";
            else
                return code;
        }

        /// <summary>
        /// Motivation ranked the opposite way from ToMotivationInt: Elite is 0 and Poor is 4. Exact
        /// and any other member also give 0, the same as Elite.
        /// </summary>
        public static int ToInt(Motivation p)
        {
            int result = 0;
            if (p == Motivation.Elite) { result = 0; }
            else if (p == Motivation.High) { result = 1; }
            else if (p == Motivation.Medium) { result = 2; }
            else if (p == Motivation.Low) { result = 3; }
            else if (p == Motivation.Poor) { result = 4; }

            return result;
        }


        /// <summary>
        /// Case-insensitive, and it accepts both the "defensemen" and "defenseman" spellings.
        /// Unmatched text gives 0. The codes match ToLoadInt, so ToLoadInt(ToPlayerType(s)) equals
        /// ToPlayerTypeInt(s) for any non-null s.
        /// </summary>
        public static int ToPlayerTypeInt(string p)
        {
            int pT = 0;

            p = p.ToLower();

            if (p == "defensive defensemen" || p == "defensive defenseman") { pT = 1; }
            else if (p == "enforcer") { pT = 4; }
            else if (p == "offensive defensemen" || p == "offensive defenseman") { pT = 2; }
            else if (p == "playmaker") { pT = 5; }
            else if (p == "sniper") { pT = 6; }
            else if (p == "two way defensemen" || p == "two way defenseman") { pT = 3; }
            else if (p == "two way forward") { pT = 7; }

            return pT;
        }

        /// <summary>
        /// Lowercases the text first, so a null argument throws. Unmatched text, "power forward"
        /// and "hybrid" included, becomes PWF. That is how the "Power Forward" label from
        /// ToString(PlayerType) maps back to PWF.
        /// </summary>
        public static PlayerType ToPlayerType(string p)
        {
            p = p.ToLower();

            if (p == "defensive defensemen" || p == "defensive defenseman") { return PlayerType.DFD; }
            else if (p == "enforcer") { return PlayerType.ENF; }
            else if (p == "offensive defensemen" || p == "offensive defenseman") { return PlayerType.OFD; }
            else if (p == "playmaker") { return PlayerType.PLM; }
            else if (p == "sniper") { return PlayerType.SNP; }
            else if (p == "two way defensemen" || p == "two way defenseman") { return PlayerType.TWD; }
            else if (p == "two way forward") { return PlayerType.TWF; }
            else { return PlayerType.PWF; }
        }

        /// <summary>
        /// A numbering of its own, with forwards 0 to 4 and defensemen 10 to 12. HYB and any
        /// unlisted member give 0, the same as PLM.
        /// </summary>
        public static int ToInt(PlayerType p)
        {
            int result = 0;
            if (p == PlayerType.DFD) { result = 12; }
            else if (p == PlayerType.OFD) { result = 10; }
            else if (p == PlayerType.TWD) { result = 11; }
            else if (p == PlayerType.SNP) { result = 2; }
            else if (p == PlayerType.ENF) { result = 4; }
            else if (p == PlayerType.PLM) { result = 0; }
            else if (p == PlayerType.PWF) { result = 3; }
            else if (p == PlayerType.TWF) { result = 1; }
            return result;
        }


        /// <summary>
        /// Matches the codes of ToPlayerTypeInt, with PWF at 0, the same value that function
        /// returns for unknown text.
        /// </summary>
        public static int ToLoadInt(PlayerType p)
        {
            int result = 0;
            if (p == PlayerType.DFD) { result = 1; }
            else if (p == PlayerType.OFD) { result = 2; }
            else if (p == PlayerType.TWD) { result = 3; }
            else if (p == PlayerType.SNP) { result = 6; }
            else if (p == PlayerType.ENF) { result = 4; }
            else if (p == PlayerType.PLM) { result = 5; }
            else if (p == PlayerType.PWF) { result = 0; }
            else if (p == PlayerType.TWF) { result = 7; }
            return result;
        }


        /// <summary>
        /// Gives each need or surplus category a fixed number. Members not listed in the switch
        /// keep the initial 0.
        /// </summary>
        public static int ToInt(NeedSurplus n)
        {
            int result = 0;
            switch (n)
            {
                case NeedSurplus.FirstLineCenter: result = 200; break;
                case NeedSurplus.SecondLineCenter: result = 400; break;
                case NeedSurplus.Top6Center: result = 2400; break;
                case NeedSurplus.FirstLineWinger: result = 100; break;
                case NeedSurplus.SecondLineWinger: result = 300; break;
                case NeedSurplus.Top6Winger: result = 1300; break;
                case NeedSurplus.Top9Winger: result = 500; break;
                case NeedSurplus.Top9Center: result = 600; break;
                case NeedSurplus.FourthLine: result = 700; break;
                case NeedSurplus.FirstPair: result = 800; break;
                case NeedSurplus.SecondPair: result = 900; break;
                case NeedSurplus.Top4Defense: result = 8900; break;
                case NeedSurplus.ThirdPair: result = 1000; break;
                case NeedSurplus.Depth: result = 50; break;
                case NeedSurplus.StartingGoalie: result = 1100; break;
                case NeedSurplus.BackupGoalie: result = 1200; break;
            }

            return result;
        }

        //PlayerType
        public static string ToString(PlayerType p)
        {
            if (p == PlayerType.DFD) { return "Defensive Defensemen"; }
            else if (p == PlayerType.ENF) { return "Enforcer"; }
            else if (p == PlayerType.HYB) { return "Hybrid"; }
            else if (p == PlayerType.OFD) { return "Offensive Defensemen"; }
            else if (p == PlayerType.PLM) { return "Playmaker"; }
            else if (p == PlayerType.PWF) { return "Power Forward"; }
            else if (p == PlayerType.SNP) { return "Sniper"; }
            else if (p == PlayerType.TWD) { return "Two Way Defensemen"; }
            else if (p == PlayerType.TWF) { return "Two Way Forward"; }
            else { return ""; }
        }

        /// <summary>
        /// Null yields an empty string, and any member not matched above, not only Champion, yields
        /// "CHAMPION".
        /// </summary>
        public static string ToShotTeamResult(TeamResult t)
        {
            if (t == TeamResult.Null) { return ""; }
            else if (t == TeamResult.Out) { return "OUT"; }
            else if (t == TeamResult.FirstRound) { return "1ST RND"; }
            else if (t == TeamResult.SecondRound) { return "2ND RND"; }
            else if (t == TeamResult.ThirdRound) { return "3RD RND"; }
            else if (t == TeamResult.Final) { return "FINAL"; }
            else { return "CHAMPION"; }
        }

        /// <summary>
        /// Formats a dollar amount as millions with three decimals by slicing digits, not by
        /// rounding. For example, 1250000 gives "$1.250M" and 1256999 gives "$1.256M". Values under
        /// 1000 give "$0.000M", and -500000 gives "-$0.500M".
        /// </summary>
        public static string ToString(int s)
        {
            string neg = "";
            // The sign is stored apart so that the digit slicing below only sees digits. Math.Abs
            // throws OverflowException for int.MinValue.
            if (s < 0)
            {
                neg = "-";
                s = Math.Abs(s);
            }

            string n = s.ToString();
            string c = "";

            // Each band is chosen by the digit count of n. The leading digits become the millions,
            // and the next three become the decimals. For example, 45000 has five digits, so it
            // takes "0.0" plus its first two digits: "0.045".
            if (Convert.ToInt32(n) >= 0 && Convert.ToInt32(n) < 1000)
                c = "0.000";
            else if (Convert.ToInt32(n) >= 1000 && Convert.ToInt32(n) < 10000)
                c = "0.00" + n[0];
            else if (Convert.ToInt32(n) >= 10000 && Convert.ToInt32(n) < 100000)
                c = "0.0" + n[0] + n[1];
            else if (Convert.ToInt32(n) >= 100000 && Convert.ToInt32(n) < 1000000)
                c = "0." + n[0] + n[1] + n[2];
            else if (Convert.ToInt32(n) >= 1000000 && Convert.ToInt32(n) < 10000000)
                c = n[0] + "." + n[1] + n[2] + n[3];
            else if (Convert.ToInt32(n) >= 10000000 && Convert.ToInt32(n) < 100000000)
                c = n[0].ToString() + n[1] + "." + n[2] + n[3] + n[4];
            else if (Convert.ToInt32(n) >= 100000000)
                c = n[0].ToString() + n[1] + n[2] + "." + n[3] + n[4] + n[5];

            return neg + "$" + c + "M";
        }

        //Format + / - 
        public static string ToPlusMinus(int pm)
        {
            if (pm < 0) { return pm.ToString(); }
            else { return "+" + pm.ToString(); }
        }

        //Format minutes
        public static string ToMinutes(int min)
        {
            return (min < 10 ? "0" : "") + min.ToString() + ":00";
        }

        /// <summary>
        /// Builds a new list of IDs in input order, skipping null entries and keeping duplicates. A
        /// null input list gives an empty list.
        /// </summary>
        public static List<int> ListToIntList(List<Skater> list, List<int> newList)
        {
            newList = new List<int>();
            if (list != null)
                foreach (Skater s in (from x in list where x != null select x))
                    newList.Add(s.ID);
            return newList;
        }
        /// <summary>
        /// Same rules as the Skater overload, applied to goalies.
        /// </summary>
        public static List<int> ListToIntList(List<Goalie> list, List<int> newList)
        {
            newList = new List<int>();
            if (list != null)
                foreach (Goalie g in (from x in list where x != null select x))
                    newList.Add(g.ID);
            return newList;
        }

        /// <summary>
        /// Same rules as the Skater overload, applied to players.
        /// </summary>
        public static List<int> ListToIntList(List<Player> list, List<int> newList)
        {
            newList = new List<int>();
            if (list != null)
                foreach (Player p in (from x in list where x != null select x))
                    newList.Add(p.ID);
            return newList;
        }

        /// <summary>
        /// Same rules as the Skater overload, but reads the scout's Id property.
        /// </summary>
        public static List<int> ListToIntList(List<Scout> list, List<int> newList)
        {
            newList = new List<int>();
            if (list != null)
                foreach (Scout s in (from x in list where x != null select x))
                    newList.Add(s.Id);
            return newList;
        }

        /// <summary>
        /// Reads the height as the digits of feet followed by inches, taking the first character as
        /// feet. For example, 601 gives "601", then 6*12+1 = 73 inches, then 185.42 cm. Input needs
        /// a single-digit foot count and a whole number, since a decimal point in the string would
        /// fail the integer parse.
        /// </summary>
        public static float InchToCm(float inch)
        {
            string n = inch.ToString();

            return (Convert.ToInt32(n.ToString()[0].ToString()) * 12 + Convert.ToInt32(n.ToString().Substring(1))) * 2.54f;
        }

        /// <summary>
        /// Packs a metric height back into a feet-then-inches number. For example, 180 cm is 70.87
        /// inches, which rounds to 71, giving 5 feet 11 and then 511.
        /// </summary>
        public static float CmToInch(float cm)
        {
            // Convert.ToInt32 rounds to the nearest whole inch, with halves going to the even
            // number, rather than truncating.
            int totalInches = Convert.ToInt32(cm / 2.54f);
            int feet = totalInches / 12;
            int inches = totalInches - (feet * 12);
            return Convert.ToInt32(feet.ToString() + inches.ToString());
        }

        /// <summary>
        /// Multiplies by the pound-to-kilogram factor. For example, 200 lbs gives about 90.72 kg.
        /// </summary>
        public static float LbsToKg(float lbs)
        {
            return 0.453592f * lbs;
        }

        /// <summary>
        /// Divides by the same factor as LbsToKg, so the two functions undo each other up to float
        /// rounding.
        /// </summary>
        public static float KgToLbs(float kg)
        {
            return kg / 0.453592f;
        }

    }
}
