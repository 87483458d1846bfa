/*
 * Generates random draft prospects as Rookie objects. GetRookie picks the method for the draft
 * class, and that method rolls a position from its cumulative odds and an offense/defense pair
 * suited to it. Factory then rolls country, hand, motivation, potential, player type, name,
 * height, weight, birthday and the remaining ratings, and builds the Rookie. Position, country,
 * hand, motivation and potential are drawn through ValueFromRandom, which maps a random number
 * onto a table of cumulative thresholds. Every draw uses the shared League.Generator, so the order
 * of the calls decides the result for a given generator state. The static name lists are filled by
 * NameFileInit, which GetRookie triggers while the Canadian first-name list is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Hockey_Legacy_2.Enumerable;

namespace Hockey_Legacy_2.Model {
    /// <summary>
    /// All state is static and shared by every caller. The odds tables are built once in the static
    /// constructor, and the name lists stay empty until NameFileInit runs.
    /// </summary>
    public static class RookieFactory {
        #region Variables déclarations
        //We are creating a name file for every country we generate. For every file we need to initialize the mothod and declare the two lists link to it.
        static RookieFactory() {
            // Each country has a first-name list and a last-name list. The capacity of 200 only
            // presizes a list; NameFileInit can add any number of lines.
            ListePrénomC = new List<string>(200);
            ListeNomC = new List<string>(200);
            ListePrénomA = new List<string>(200);
            ListeNomA = new List<string>(200);
            ListePrénomF = new List<string>(200);
            ListeNomF = new List<string>(200);
            ListePrénomS = new List<string>(200);
            ListeNomS = new List<string>(200);
            ListePrénomR = new List<string>(200);
            ListeNomR = new List<string>(200);
            ListePrénomT = new List<string>(200);
            ListeNomT = new List<string>(200);
            ListePrénomCHE = new List<string>(200);
            ListeNomCHE = new List<string>(200);
            ListePrénomDEN = new List<string>(200);
            ListeNomDEN = new List<string>(200);
            ListePrénomDEU = new List<string>(200);
            ListeNomDEU = new List<string>(200);
            ListePrénomSVK = new List<string>(200);
            ListeNomSVK = new List<string>(200);

            // This factor is used to adjusted the skater odds to the number of requiered goalies...
            GoalieFactor = 0;

            // The order must match the four buckets of every posOdd table: index 0 is C, 1 is LW,
            // 2 is D and 3 is G. The LW bucket stands for both wings, because GetPosition turns
            // half of those rolls into RW.
            PositionArray = new Position[] {
                Position.C,
                Position.LW,
                Position.D,
                Position.G
            };

            // This array is indexed by the bucket that ValueFromRandom finds in CountryOdds, so
            // its order must follow the thresholds there.
            CountryArray = new Country[] {
                Country.CAN,
                Country.USA,
                Country.RUS,
                Country.SWE,
                Country.FIN,
                Country.CZE,
                Country.CHE,
                Country.SVK,
                Country.DEU,
                Country.DNK
            };

            // These are cumulative thresholds for a roll of 0..99. CAN takes 0-33 (34%), USA 34-58
            // (25%), RUS 59-67 (9%), SWE 68-79 (12%), FIN 80-87 (8%) and CZE 88-91 (4%). CHE, SVK,
            // DEU and DNK then take 2% each.
            CountryOdds = new int[] {0, 34, 59, 68, 80, 88, 92, 94, 96, 98, 100 };

            HandedArray = new Handed[] {
                Handed.R,
                Handed.L
            };

            // A roll of 0..99 below 65 gives R (65%), and a roll from 65 to 99 gives L (35%).
            HandedOdds = new int[] { 0, 65, 100 };

            // The seven potentials match the eight thresholds of each PotentialOdds row. They are
            // in the same index order that the TF summary lists.
            PotentialArray = new Potential[] {
                Potential.Minor,
                Potential.Depth,
                Potential.Bottom9,
                Potential.Top9,
                Potential.Top6,
                Potential.Elite,
                Potential.Franchise
            };

            // The five motivations match the six thresholds of each MotivationOdds row.
            MotivationArray = new Motivation[] {
                Motivation.Poor,
                Motivation.Low,
                Motivation.Medium,
                Motivation.High,
                Motivation.Elite
            };

            // PlayerTypeFromPosition depends on this split. Indices 0 to 2 are drawn for
            // defensemen and indices 3 to 6 for forwards.
            PlayerTypeArray = new PlayerType[] {
                PlayerType.DFD,
                PlayerType.OFD,
                PlayerType.TWD,

                PlayerType.PLM,
                PlayerType.PWF,
                PlayerType.TWF,
                PlayerType.SNP
            };

            // Factory adds TF[i - 1] times RookieGenerationFactor to threshold i of a potential
            // row. Thresholds 1 to 3 therefore drop, threshold 4 stays, and thresholds 5 to 7 rise
            // by the same amount.
            TF = new int[] { -100, -100, -100, 0, 100, 100, 100 };

            // Row k is read by the k-th RookieTop method, from 0 for TOP1 to 11 for R7. Each row
            // has eight cumulative thresholds out of 10000 for seven potentials, and a -1
            // threshold leaves its bucket unreachable. For example, before Factory's adjustment
            // row 0 gives Elite for rolls 1..9249 and Franchise for rolls 9250..9999.
            List<int[]> listePotentialTopOne = new List<int[]>();
            // One row per draft class, from Top 1 to Round 7
            listePotentialTopOne.Add(new int[] { -1, -1, -1, -1, -1, -1, 9250, 10000 });
            listePotentialTopOne.Add(new int[] { -1, -1, -1, -1, -1, -1, 9700, 10000 });
            listePotentialTopOne.Add(new int[] { -1, -1, -1, -1, -1, 4000, 9950, 10000 });
            listePotentialTopOne.Add(new int[] { -1, -1, -1, 2000, 4500, 7250, 9990, 10000 });
            listePotentialTopOne.Add(new int[] { -1, -1, 1500, 4000, 6050, 9500, 9995, 10000 });
            listePotentialTopOne.Add(new int[] { -1, -1, 2533, 5533, 7000, 9750, 9998, 10000 });
            // Row 6 (R2) opens Depth at 0, so Depth covers rolls 1..3532 with a factor of 0 and
            // Minor stays unreachable.
            listePotentialTopOne.Add(new int[] { -1, 0, 3533, 7033, 8500, 9900, 9998, 10000 });
            // From row 7 (R3) on, Minor becomes possible: with a factor of 0 it takes rolls
            // 1..3499.
            listePotentialTopOne.Add(new int[] { 0, 3500, 5533, 7783, 9000, 9975, 9998, 10000 });
            listePotentialTopOne.Add(new int[] { 0, 3500, 6033, 8083, 9500, 9997, 9999, 10000 });
            listePotentialTopOne.Add(new int[] { 0, 3500, 6533, 8583, 9500, 9997, 9999, 10000 });
            listePotentialTopOne.Add(new int[] { 0, 3500, 6533, 8583, 9750, 9997, 9999, 10000 });
            listePotentialTopOne.Add(new int[] { 0, 3500, 6533, 8783, 9750, 9997, 9999, 10000 });
            PotentialOdds = listePotentialTopOne;

            // The layout matches PotentialOdds, but each row is out of 100, with six thresholds
            // for five motivations, and Factory uses it without adjustment. For example, row 0
            // gives Medium for rolls 1..29, High for 30..79 and Elite for 80..99.
            List<int[]> listeMotivationTopOne = new List<int[]>();
            // One row per draft class, from Top 1 to Round 7
            listeMotivationTopOne.Add(new int[] { -1, -1, -1, 30, 80, 100 });
            listeMotivationTopOne.Add(new int[] { -1, -1, -1, 50, 85, 100 });
            listeMotivationTopOne.Add(new int[] { -1, -1, 10, 55, 90, 100 });
            listeMotivationTopOne.Add(new int[] { -1, -1, 30, 75, 95, 100 });
            listeMotivationTopOne.Add(new int[] { -1, 10, 40, 80, 95, 100 });
            // The roll always starts at 1, so a leading 0 works the same as a leading -1. Poor
            // needs the next threshold to be above 1; the 10 here gives Poor for rolls 1..9.
            listeMotivationTopOne.Add(new int[] { 0, 10, 45, 85, 97, 100 });
            listeMotivationTopOne.Add(new int[] { 0, 10, 60, 90, 97, 100 });
            listeMotivationTopOne.Add(new int[] { 0, 20, 65, 94, 98, 100 });
            listeMotivationTopOne.Add(new int[] { 0, 25, 70, 96, 98, 100 });
            listeMotivationTopOne.Add(new int[] { 0, 30, 70, 96, 100, 100 });
            listeMotivationTopOne.Add(new int[] { 0, 40, 80, 97, 100, 100 });
            listeMotivationTopOne.Add(new int[] { 0, 50, 80, 97, 100, 100 });
            MotivationOdds = listeMotivationTopOne;
        }

        /// <summary>
        /// These lists are public and filled by NameFileInit. NameFromCountry is the method that
        /// ties each pair of lists to a Country value.
        /// </summary>
        public static List<string> ListePrénomC;
        public static List<string> ListeNomC;
        public static List<string> ListePrénomA;
        public static List<string> ListeNomA;
        public static List<string> ListePrénomF;
        public static List<string> ListeNomF;
        public static List<string> ListePrénomS;
        public static List<string> ListeNomS;
        public static List<string> ListePrénomR;
        public static List<string> ListeNomR;
        public static List<string> ListePrénomT;
        public static List<string> ListeNomT;
        public static List<string> ListePrénomCHE;
        public static List<string> ListeNomCHE;
        public static List<string> ListePrénomDEN;
        public static List<string> ListeNomDEN;
        public static List<string> ListePrénomDEU;
        public static List<string> ListeNomDEU;
        public static List<string> ListePrénomSVK;
        public static List<string> ListeNomSVK;
        /// <summary>
        /// Both readers are reused for every file in NameFileInit. In the Slovak and Swiss blocks,
        /// first names are read through fichierNom and last names through fichierPrénom.
        /// </summary>
        private static StreamReader fichierNom;
        private static StreamReader fichierPrénom;

        // Maximum spread of levels between Offense and Defense for a player
        private const int MAX_DISTANCE = 10;

        /// <summary>
        /// This value is subtracted from the three inner thresholds of every posOdd table. A
        /// positive value therefore moves that many chances out of 100000 from C to G, while LW and
        /// D keep their width. The static constructor sets it to 0.
        /// </summary>
        private static int GoalieFactor;

        /// <summary>
        /// These arrays are indexed by a ValueFromRandom result. Each has one entry fewer than the
        /// odds table it is paired with.
        /// </summary>
        private static Position[] PositionArray;
        private static Country[] CountryArray;
        private static int[] CountryOdds;
        private static Handed[] HandedArray;
        private static int[] HandedOdds;
        private static Potential[] PotentialArray;
        private static Motivation[] MotivationArray;
        private static PlayerType[] PlayerTypeArray;

        /// <summary>
        /// Talent Factor to align on a given potential, along the following potential index:
        ///     0 = Minor, 1 = Depth, 2 = Bottom9, 3 = Top9, 4 = Top6, 5 = Elite and 6 = Franchise
        /// </summary>
        private static int[] TF;

        /// <summary>
        /// There is one row per draft class from TOP1 to R7, and each row is a cumulative table
        /// over 10000.
        /// </summary>
        private static List<int[]> PotentialOdds;

        private static List<int[]> MotivationOdds;

        #endregion

        #region GetFunctions
        /// <summary>
        /// The name lists are loaded on first use, and only the Canadian first-name list is checked
        /// to decide this. The method then dispatches on the draft class. If dc matches none of the
        /// twelve branches, r stays null and null is returned.
        /// </summary>
        public static Rookie GetRookie(DraftClass dc, int year)
        {
            if (ListePrénomC.Count == 0)
            {
                NameFileInit();
            }
            Rookie r = null;
            if (dc == DraftClass.TOP1)
            {
                r = RookieTopOne(year);
            }
            else if(dc == DraftClass.TOP3)
            {
                r = RookieTopThree(year);
            } else if (dc == DraftClass.TOP5)
            {
                r = RookieTopFive(year);
            } else if (dc == DraftClass.TOP10)
            {
                r = RookieTopTen(year);
            } else if (dc == DraftClass.TOP20)
            {
                r = RookieTopTwenty(year);
            } else if (dc == DraftClass.R1)
            {
                r = RookieTopR1(year);
            } else if (dc == DraftClass.R2)
            {
                r = RookieTopR2(year);
            } else if (dc == DraftClass.R3)
            {
                r = RookieTopR3(year);
            } else if (dc == DraftClass.R4)
            {
                r = RookieTopR4(year);
            } else if (dc == DraftClass.R5)
            {
                r = RookieTopR5(year);
            } else if (dc == DraftClass.R6)
            {
                r = RookieTopR6(year);
            } else if (dc == DraftClass.R7)
            {
                r = RookieTopR7(year);
            }

            return r;
        }

        /// <summary>
        /// Creates a Top One Prospect
        /// </summary>
        /// <returns>The created prospect</returns>
        public static Rookie RookieTopOne(int year) {
            // With GoalieFactor at 0, a roll of 0..99999 gives C for 0..41856, LW for
            // 41857..77750, D for 77751..92356 and G for 92357..99999, which is about 7.6%
            // goalies.
            int[] Posodd = new int[] { 0, 41857 - GoalieFactor, 77751 - GoalieFactor, 92357 - GoalieFactor, 100000 };
            int[] PotentialOdd = PotentialOdds[0];
            int[] MotivationOdd = MotivationOdds[0];
            int[] overall = null;

            Position Position = GetPosition(Posodd);

            // Top1 draws the pair directly, without GenerateOffenseDefense. Next excludes its
            // upper bound, so a defenseman gets offense 75..77 and defense 76..85, and forwards
            // get the reverse. The pair holds offense first and defense second.
            if (Position == Position.D) {
                overall = new int[] { League.Generator.Next(75, 78), League.Generator.Next(76, 86) };
            } else if (Position == Position.G) {
                // A goalie gets two independent values in 75..82, but Factory later copies the
                // first value over the second.
                overall = new int[] { League.Generator.Next(75, 83), League.Generator.Next(75, 83) };
            } else {
                overall = new int[] { League.Generator.Next(76, 86), League.Generator.Next(75, 78) };
            }

            return Factory(Posodd, PotentialOdd, MotivationOdd, Position, overall, DraftClass.TOP1, year);
        }

        /// <summary>
        /// Creates a Top Three Prospect
        /// </summary>
        /// <returns>The created prospect</returns>
        public static Rookie RookieTopThree(int year) {
            int[] Posodd = new int[] { 0, 45929 - GoalieFactor, 66357 - GoalieFactor, 96429 - GoalieFactor, 100000 };
            int[] PotentialOdd = PotentialOdds[1];
            int[] MotivationOdd = MotivationOdds[1];
            Position Position = GetPosition(Posodd);
            int[] overall = null;

            if (Position == Position.D) {
                // GenerateOffenseDefense takes the offense bounds first and then the defense
                // bounds. Defensemen get the higher defense range and forwards the higher offense
                // range.
                overall = GenerateOffenseDefense(68, 76, 73, 80);
            } else if (Position == Position.G) {
                overall = GenerateOffenseDefense(73, 80, 73, 80);
            } else {
                overall = GenerateOffenseDefense(73, 80, 68, 76);
            }

            return Factory(Posodd, PotentialOdd, MotivationOdd, Position, overall, DraftClass.TOP3, year);
        }

        /// <summary>
        /// Creates a Top Five Prospect
        /// </summary>
        /// <returns>The created prospect</returns>
        public static Rookie RookieTopFive(int year) {
            int[] Posodd = new int[] { 0, 24500 - GoalieFactor, 56643 - GoalieFactor, 96429 - GoalieFactor, 100000 };
            int[] PotentialOdd = PotentialOdds[2];
            int[] MotivationOdd = MotivationOdds[2];
            Position Position = GetPosition(Posodd);
            int[] overall = null;

            if (Position == Position.D) {
                overall = GenerateOffenseDefense(62, 70, 68, 75);
            } else if (Position == Position.G) {
                overall = GenerateOffenseDefense(68, 75, 68, 75);
            } else {
                overall = GenerateOffenseDefense(68, 75, 62, 70);
            }

            return Factory(Posodd, PotentialOdd, MotivationOdd, Position, overall, DraftClass.TOP5, year);
        }

        /// <summary>
        /// Creates a Top Ten Prospect
        /// </summary>
        /// <returns>The created prospect</returns>
        public static Rookie RookieTopTen(int year) {
            int[] Posodd = new int[] { 0, 29500 - GoalieFactor, 65214 - GoalieFactor, 98571 - GoalieFactor, 100000 };
            int[] PotentialOdd = PotentialOdds[3];
            int[] MotivationOdd = MotivationOdds[3];
            Position Position = GetPosition(Posodd);
            int[] overall = null;

            if(Position == Position.D) {
                // Defensemen get offense 58..67 and defense 60..73 before the spread cap is
                // applied, and forwards get the mirrored ranges.
                overall = GenerateOffenseDefense(58, 68, 60, 74);
            } else if (Position == Position.G) {
                overall = GenerateOffenseDefense(60, 74, 60, 74);
            } else {
                overall = GenerateOffenseDefense(60, 74, 58, 68);
            }

            return Factory(Posodd, PotentialOdd, MotivationOdd, Position, overall, DraftClass.TOP10, year);
        }

        /// <summary>
        /// Creates a Top Twenty Prospect
        /// </summary>
        /// <returns>The created prospect</returns>
        public static Rookie RookieTopTwenty(int year) {
            int[] Posodd = new int[] { 0, 25929 - GoalieFactor, 60214 - GoalieFactor, 94500 - GoalieFactor, 100000 };
            int[] PotentialOdd = PotentialOdds[4];
            int[] MotivationOdd = MotivationOdds[4];
            Position Position = GetPosition(Posodd);
            int[] overall = null;

            if(Position == Position.D) {
                overall = GenerateOffenseDefense(58, 68, 60, 70);
            } else if (Position == Position.G) {
                overall = GenerateOffenseDefense(60, 70, 60, 70);
            } else {
                overall = GenerateOffenseDefense(60, 70, 58, 68);
            }

            return Factory(Posodd, PotentialOdd, MotivationOdd, Position, overall, DraftClass.TOP20, year);
        }

        /// <summary>
        /// Creates Round One Prospect
        /// </summary>
        /// <returns>The created prospect</returns>
        public static Rookie RookieTopR1(int year) {
            int[] Posodd = new int[] { 0, 28996 - GoalieFactor, 63529 - GoalieFactor, 92306 - GoalieFactor, 100000 };
            int[] PotentialOdd = PotentialOdds[5];
            int[] MotivationOdd = MotivationOdds[5];
            Position Position = GetPosition(Posodd);
            int[] overall = null;

            if (Position == Position.D) {
                overall = GenerateOffenseDefense(58, 68, 60, 70);
            } else if (Position == Position.G) {
                overall = GenerateOffenseDefense(60, 70, 60, 70);
            } else {
                overall = GenerateOffenseDefense(60, 70, 58, 68);
            }

            return Factory(Posodd, PotentialOdd, MotivationOdd, Position, overall, DraftClass.R1, year);
        }
        /// <summary>
        /// Creates Round Two Prospect
        /// </summary>
        /// <returns>The created prospect</returns>
        public static Rookie RookieTopR2(int year) {
            int[] Posodd = new int[] { 0, 20375 - GoalieFactor, 55400 - GoalieFactor, 90898 - GoalieFactor, 100000 };
            int[] PotentialOdd = PotentialOdds[6];
            int[] MotivationOdd = MotivationOdds[6];
            Position Position = GetPosition(Posodd);
            int[] overall = null;

            if (Position == Position.D) {
                overall = GenerateOffenseDefense(55, 65, 58, 68);
            } else if (Position == Position.G) {
                // From R2 on, goalies replace the row's potential and motivation tables with their
                // own.
                overall = GenerateOffenseDefense(58, 68, 58, 68);
                // Traced through Factory with a factor of 0, index 0 becomes 0. Minor then takes
                // rolls 1..4999 (about half), Depth 5000..6999, Bottom9 7000..7999, Top9
                // 8000..8499, Top6 8500..9249, Elite 9250..9899 and Franchise 9900..9999.
                PotentialOdd = new int[] { -1, 5000, 7000, 8000, 8500, 9250, 9900, 10000 };
                // The second threshold is the constant MAX_DISTANCE, which is 10. Poor therefore
                // covers rolls 1..9, Low 10..29, Medium 30..82, High 83..96 and Elite 97..99.
                MotivationOdd = new int[] { -1, MAX_DISTANCE, 30, 83, 97, 100 };
            } else {
                overall = GenerateOffenseDefense(58, 68, 55, 65);
            }

            return Factory(Posodd, PotentialOdd, MotivationOdd, Position, overall, DraftClass.R2, year);
        }

        /// <summary>
        /// Creates Round Three Prospect
        /// </summary>
        /// <returns>The created prospect</returns>
        public static Rookie RookieTopR3(int year) {
            int[] Posodd = new int[] { 0, 23480 - GoalieFactor, 56076 - GoalieFactor, 90136 - GoalieFactor, 100000 };
            int[] PotentialOdd = PotentialOdds[7];
            int[] MotivationOdd = MotivationOdds[7];
            Position Position = GetPosition(Posodd);
            int[] overall = null;

            if (Position == Position.D) {
                overall = GenerateOffenseDefense(55, 65, 57, 67);
            } else if (Position == Position.G) {
                overall = GenerateOffenseDefense(57, 67, 57, 67);
                PotentialOdd = new int[] { -1, 5000, 7500, 8250, 9000, 9250, 9900, 10000 };
                MotivationOdd = new int[] { -1, 15, 40, 85, 97, 100 };
            } else {
                overall = GenerateOffenseDefense(57, 67, 55, 65);
            }

            return Factory(Posodd, PotentialOdd, MotivationOdd, Position, overall, DraftClass.R3, year);
        }

        /// <summary>
        /// Creates Round Four Prospect
        /// </summary>
        /// <returns>The created prospect</returns>
        public static Rookie RookieTopR4(int year) {
            int[] Posodd = new int[] { 0, 18407 - GoalieFactor, 52686 - GoalieFactor, 88448 - GoalieFactor, 100000 };
            int[] PotentialOdd = PotentialOdds[8];
            int[] MotivationOdd = MotivationOdds[8];
            Position Position = GetPosition(Posodd);
            int[] overall = null;

            if (Position == Position.D) {
                // Ranges this wide can exceed the 10-point spread. For example, offense 45 and
                // defense 64 come out of GenerateOffenseDefense as 54 and 55.
                overall = GenerateOffenseDefense(45, 60, 45, 65);
            } else if (Position == Position.G) {
                overall = GenerateOffenseDefense(45, 65, 45, 65);
                PotentialOdd = new int[] { -1, 5000, 8000, 8500, 9250, 9500, 9925, 10000 };
                MotivationOdd = new int[] { -1, 15, 40, 87, 98, 100 };
            } else {
                overall = GenerateOffenseDefense(45, 65, 45, 60);
            }

            return Factory(Posodd, PotentialOdd, MotivationOdd, Position, overall, DraftClass.R4, year);
        }

        /// <summary>
        /// Creates Round Five Prospect
        /// </summary>
        /// <returns>The created prospect</returns>
        public static Rookie RookieTopR5(int year) {
            int[] Posodd = new int[] { 0, 17817 - GoalieFactor, 49215 - GoalieFactor, 88099 - GoalieFactor, 100000 };
            int[] PotentialOdd = PotentialOdds[9];
            int[] MotivationOdd = MotivationOdds[9];
            Position Position = GetPosition(Posodd);
            int[] overall = null;

            // R5 defensemen get a narrower defense range, 55..64, than the 45..64 of R4 and R6.
            if (Position == Position.D) {
                overall = GenerateOffenseDefense(45, 60, 55, 65);
            } else if (Position == Position.G) {
                overall = GenerateOffenseDefense(45, 65, 45, 65);
                PotentialOdd = new int[] { -1, 5000, 8500, 9000, 9400, 9700, 9970, 10000 };
                MotivationOdd = new int[] { -1, 15, 40, 87, 98, 100 };
            } else {
                overall = GenerateOffenseDefense(45, 65, 45, 60);
            }

            return Factory(Posodd, PotentialOdd, MotivationOdd, Position, overall, DraftClass.R5, year);
        }

        /// <summary>
        /// Creates Round Six Prospect
        /// </summary>
        /// <returns>The created prospect</returns>
        public static Rookie RookieTopR6(int year) {
            int[] Posodd = new int[] { 0, 18180 - GoalieFactor, 49533 - GoalieFactor, 85595 - GoalieFactor, 100000 };
            int[] PotentialOdd = PotentialOdds[10];
            int[] MotivationOdd = MotivationOdds[10];
            Position Position = GetPosition(Posodd);
            int[] overall = null;

            if (Position == Position.D) {
                overall = GenerateOffenseDefense(45, 60, 45, 65);
            } else if (Position == Position.G) {
                overall = GenerateOffenseDefense(45, 65, 45, 65);
                PotentialOdd = new int[] { -1, 5000, 8500, 9000, 9400, 9700, 9970, 10000 };
                // These goalie motivation odds start at 0 and reach Elite at 90, so rolls 90..99
                // give Elite.
                MotivationOdd = new int[] { 0, 20, 45, 80, 90, 100 };
            } else {
                overall = GenerateOffenseDefense(45, 65, 45, 60);
            }

            return Factory(Posodd, PotentialOdd, MotivationOdd, Position, overall, DraftClass.R6, year);
        }

        /// <summary>
        /// Creates Round Seven Prospect
        /// </summary>
        /// <returns>The created prospect</returns>
        public static Rookie RookieTopR7(int year) {
            // With GoalieFactor at 0, G takes 13516 of the 100000 rolls, about 13.5%.
            int[] Posodd = new int[] { 0, 12594 - GoalieFactor, 43053 - GoalieFactor, 86484 - GoalieFactor, 100000 };
            int[] PotentialOdd = PotentialOdds[11];
            int[] MotivationOdd = MotivationOdds[11];
            Position Position = GetPosition(Posodd);
            int[] overall = null;

            if (Position == Position.D) {
                overall = GenerateOffenseDefense(45, 60, 45, 65);
            } else if (Position == Position.G) {
                // This goalie pair is drawn directly, without the spread cap. Only the first value
                // survives, because Factory copies it into defense for goalies.
                overall = new int[] { League.Generator.Next(45, 65), League.Generator.Next(45, 65) };
                PotentialOdd = new int[] { -1, 5000, 8500, 9000, 9400, 9700, 9970, 10000 };
                MotivationOdd = new int[] { 0, 25, 50, 87, 98, 100 };
            } else {
                overall = GenerateOffenseDefense(45, 65, 45, 60);
            }

            return Factory(Posodd, PotentialOdd, MotivationOdd, Position, overall, DraftClass.R7, year);
        }

        #endregion
        /// <summary>
        /// Returns the index i of the first bucket where array[i] &lt;= value &lt; array[i + 1]. A
        /// -1 threshold gives an empty bucket, and a value that fits no bucket returns 0. For
        /// example, HandedOdds {0, 65, 100} with 70 fails at i = 0 and stops at i = 1, which is L.
        /// </summary>
        private static int ValueFromRandom(int[] array, int value) {
            int retour = 0;
            bool asTrouver = false;
            // The flag stops the loop at the first match, so overlapping buckets resolve to the
            // lowest index.
            for (int i = 0; i < array.Length - 1 && asTrouver == false; i++) {
                if (value >= array[i] && value < array[i + 1]) {
                    retour = i;
                    asTrouver = true;
                }
            }

            return retour;
        }
        /// <summary>
        /// A factory for creating a player
        /// </summary>
        /// <param name="posOdd">Odds for Position</param>
        /// <param name="potOdd">Odds for Potential</param>
        /// <param name="motOdd">Odds for Motivation</param>
        /// <param name="position">Position of player</param>
        /// <param name="overall">Overall of player</param>
        /// <param name="dc">Draft Class</param>
        /// <returns></returns>
        private static Rookie Factory(int[] posOdd, int[] potOdd, int[] motOdd, Position position, int[] overall, DraftClass dc, int year) {
            //Préparation de la cote de potentiel en fonction de la classe du draft
            int[] PotentialOdd = new int[potOdd.Length];
            // Index 0 of the copy stays 0 whatever potOdd[0] holds. Every other threshold except
            // -1 is shifted by TF times RookieGenerationFactor. With the TOP10 row and a factor of
            // 1, the copy is {0, -1, -1, 1900, 4500, 7350, 10090, 10100}. The roll then runs
            // 1..10099: Bottom9 takes 1..1899, Top9 1900..4499, Top6 4500..7349, Elite 7350..10089
            // and Franchise 10090..10099.
            for (int i = 1; i < potOdd.Length; i++) {
                if (potOdd[i] != -1)
                    PotentialOdd[i] = (potOdd[i] + (TF[i - 1] * League.GameConfig.RookieGenerationFactor));
                else
                    PotentialOdd[i] = -1;
            }

            //Génération de tous les valeurs qui ne dépendent pas d'un champs...
            Country CountryOfBirth = CountryArray[  ValueFromRandom(CountryOdds, League.Generator.Next(0, 100))    ];

            Handed ShootingHand = HandedArray[  ValueFromRandom(HandedOdds, League.Generator.Next(0, 100))   ];

            // The roll runs from 1 to one below the last threshold, so a leading 0 or -1 threshold
            // behaves the same.
            Motivation MotivationP = MotivationArray[   ValueFromRandom(motOdd, League.Generator.Next(1, motOdd[motOdd.Length - 1]))   ];

            // The upper bound is the adjusted last threshold, so changing the factor also changes
            // the range of the roll.
            Potential PotentialP = PotentialArray[  ValueFromRandom(PotentialOdd, League.Generator.Next(1, PotentialOdd[PotentialOdd.Length - 1]))  ];

            // The type is chosen from the pair as drawn, before the forward swap below. A swapped
            // forward keeps the type picked for the unswapped values.
            PlayerType PlayerTypeP = PlayerTypeFromPosition(position, overall);
            // Applies to forwards other than TWF and ENF whose defense beats offense by more than
            // 3. They have an 8-in-10 chance (rolls 2..9 of 0..9) of having the two values
            // swapped. For example, offense 60 and defense 64 become 64 and 60.
            if (position != Position.G && position != Position.D) {
                int OFF = overall[0];
                int DEFE = overall[1];
                if (PlayerTypeP != PlayerType.TWF && PlayerTypeP != PlayerType.ENF)
                    if ((OFF + 3) < DEFE && League.Generator.Next(0, MAX_DISTANCE) >= 2) {
                        overall[0] = DEFE;
                        overall[1] = OFF;
                    }
            }


            // The first name is at index 0 and the last name at index 1; the result is null when
            // no name could be drawn for the country.
            string[] Nom = NameFromCountry(CountryOfBirth);

            // The height comes back in GetHeight's feet-then-inches form, which GetWeight reads
            // digit by digit.
            int Taille = GetHeight();

            int Poids = GetWeight(Taille);

            DateTime MinDate = new DateTime((year - 18), 09, 15);
            // Next(365) adds 0 to 364 days to MinDate, so birthdays span one year that starts 18
            // years before year.
            DateTime Birthday = MinDate.AddDays(League.Generator.Next(365));

            // Goalies not already Elite or Franchise have a 6-in-1000 chance (rolls 0..5) of being
            // raised to Elite. This happens after the potential roll, so it adds to the table
            // odds.
            if (position == Position.G) {
                if (PotentialP != Potential.Franchise && PotentialP != Potential.Elite && League.Generator.Next(0, 1000) <= 5)
                    PotentialP = Potential.Elite;

                //Spreading everything into only defense
                overall[1] = overall[0];
            }

            // IR stays -1 except for TOP1 and TOP3. It fills the constructor slot that
            // GetGeneratedRookie reads back as MaxOverall. For TOP1, a 0..19 roll picks the band:
            // 0 (5%) is low, 1..6 (30%) is middle and 7..19 (65%) is high. Franchise prospects get
            // a higher range in each band, for example 90..99 in the high band against 89..93 for
            // the rest.
            int IR = -1;
            if (dc == DraftClass.TOP1) {
                int bandRoll = League.Generator.Next(0, 20);
                if (bandRoll == 0) {
                    if (PotentialP == Potential.Franchise) {
                        IR = League.Generator.Next(85, 89);
                    }
                    else {
                        IR = League.Generator.Next(83, 87);
                    }
                } else if (bandRoll <= 6) {
                    if (PotentialP == Potential.Franchise) {
                        IR = League.Generator.Next(87, 91);
                    }
                    else {
                        IR = League.Generator.Next(86, 89);
                    }
                } else {
                    if (PotentialP == Potential.Franchise) {
                        IR = League.Generator.Next(90, 100);
                    }
                    else {
                        IR = League.Generator.Next(89, 94);
                    }
                }
            } else if (dc == DraftClass.TOP3) {
                // TOP3 splits its 0..19 roll as 0..3 (20%), 4..10 (35%, with MAX_DISTANCE as the
                // bound) and 11..19 (45%). Its top non-Franchise range stops at 92.
                int bandRoll = League.Generator.Next(0, 20);
                if (bandRoll <= 3) {
                    if (PotentialP == Potential.Franchise) {
                        IR = League.Generator.Next(85, 89);
                    } else {
                        IR = League.Generator.Next(83, 87);
                    }
                } else if (bandRoll <= MAX_DISTANCE) {
                    if (PotentialP == Potential.Franchise) {
                        IR = League.Generator.Next(87, 91);
                    } else {
                        IR = League.Generator.Next(86, 89);
                    }
                } else {
                    if (PotentialP == Potential.Franchise) {
                        IR = League.Generator.Next(90, 100);
                    } else {
                        IR = League.Generator.Next(89, 93);
                    }
                }
            }

            // Rolls 0..24 keep 1 (25%), 25..84 give 2 (60%) and 85..99 give 3 (15%). The value
            // fills the slot that GetGeneratedRookie reads back as InjuryResistance.
            int diceDev = League.Generator.Next(0, 100);
            float factor = 1;
            if (diceDev >= 25 && diceDev < 85) {
                factor = 2;
            } else if (diceDev >= 85) {
                factor = 3;
            }

            Motivation dis = Motivation.Medium;
            // Rolls 0..19 give Low (20%) and 79..99 give High (21%); the 59 rolls in between leave
            // Medium.
            int diceDisc = League.Generator.Next(0, 100);
            if (diceDisc <= 19) {
                dis = Motivation.Low;
            } else if (diceDisc >= 79) {
                dis = Motivation.High;
            }

            // Charisma starts at 0 and the contract at null. The second-to-last argument draws
            // 1..98 for skaters and 0..98 for goalies: the bool converts to 1 or 0 as the lower
            // bound, and Next excludes 99.
            return new Rookie(
                    (League.GetId() + 1),                                   //Général:ID 
                    Nom[0],                                                 //Général:Prénom 
                    Nom[1],                                                 //Général:Nom 
                    position,                                               //Général:Position 
                    ShootingHand,                                           //Général:Main 
                    PotentialP,                                             //Général:Potentiel 
                    MotivationP,                                            // Général:Motivation 
                    PlayerTypeP,                                            //Général: Type 
                    overall[0],                                             //Général:Offensif 
                    overall[1],                                             //Général:Défensif 
                    0,                                                      //Général:Charisme  
                    (Contract)null,                                         //Général:Contrat  
                    Birthday,                                               //Général:Date de naissance  
                    Taille,                                                 //Général:Taille   
                    Poids,                                                  //Général:Poids  
                    CountryOfBirth,                                          //Général:Pays  
                    dc,                                                         //Général: Classe du joueur   
                    factor,                                                     //Général: Facteur de blessure   
                    year,                                                   //Général:Année  
                    IR,                                                     //Estimation IR
                    League.Generator.Next(Convert.ToInt16(position != Position.G), 99),  //Popularité du numéro   
                    dis);                                                //Discipline du joueur     
        }

        /// <summary>
        /// Builds a new Rookie with a fresh ID from r's values, resetting charisma to 0 and the
        /// contract to null, and sets RookieFaceId to r's ID. The argument order must match the
        /// constructor call in Factory: r.InjuryResistance fills the slot of Factory's factor, and
        /// r.MaxOverall fills the slot of IR.
        /// </summary>
        public static Rookie GetGeneratedRookie(Rookie r) {
            Rookie rook = new Rookie(
                (League.GetId() + 1),                                   //Général:ID 
                r.FirstName,                                                 //Général:Prénom 
                r.LastName,                                                 //Général:Nom 
                r.Position,                                               //Général:Position 
                r.Handed,                                           //Général:Main 
                r.Potential,                                             //Général:Potentiel 
                r.Motivation,                                            // Général:Motivation 
                r.PlayerType,                                            //Général: Type 
                r.Offense,                                             //Général:Offensif 
                r.Defense,                                             //Général:Défensif 
                0,                                             //Général:Charisme  
                (Contract)null,                                                   //Général:Contrat  
                r.Birthday,                                               //Général:Date de naissance  
                r.Height,                                                 //Général:Taille   
                r.Weight,                                                  //Général:Poids  
                r.Country,                                          //Général:Pays  
                r.DraftClass,                                                         //Général: Classe du joueur   
                r.InjuryResistance,                                                     //Général: Facteur de blessure   
                r.DraftEligibility,                                                     //Général:Année  
                r.MaxOverall,                                                     //Estimation IR
                r.FavoriteNumber,  //Popularité du numéro   
                r.Discipline)                                          //Discipline du joueur     
            {
                RookieFaceId = r.ID
            };
            return rook;
        }

        /// <summary>
        /// Rolls 0..99999 against posOdd, then turns LW into RW when Next(0, 2) returns 0. The LW
        /// bucket is therefore split evenly between both wings, while C, D and G come straight from
        /// the table.
        /// </summary>
        private static Position GetPosition(int[] posOdd) {
            Position PositionP = PositionArray[ValueFromRandom(posOdd, League.Generator.Next(0, 100000))];
            if (PositionP == Position.LW && League.Generator.Next(0, 2) == 0)
                PositionP = Position.RW;
            return PositionP;
        }

        /// <summary>
        /// Encodes a height as the feet digit followed by the inches, so 6 feet 2 gives 62 and 5
        /// feet 10 gives 510. Rolls 0..65 of 0..99 (66%) give 6 feet: a 0..4 draw keeps 0..3
        /// inches, and a 4 is redrawn as 3..8, so 60 to 68 are possible. Otherwise the height is 5
        /// feet with 10 or 11 inches, and a 9 is redrawn as 6..8, giving 56, 57, 58, 510 or 511.
        /// </summary>
        private static int GetHeight() {
            String TailleString = "5";
            if (League.Generator.Next(0, 100) <= 65)
                TailleString = "6";
            String Taille2 = "";
            if (TailleString == "6") {
                Taille2 = League.Generator.Next(0, 5).ToString();
                if (Convert.ToInt16(Taille2) >= 4) {
                    Taille2 = League.Generator.Next(3, 9).ToString();
                }
            } else {
                Taille2 = League.Generator.Next(9, 12).ToString();
                if (Convert.ToInt16(Taille2) == 9) {
                    Taille2 = League.Generator.Next(6, 9).ToString();
                }
            }

            String RealTaille = TailleString + Taille2;
            return Convert.ToInt32(RealTaille);
        }

        /// <summary>
        /// Expects GetHeight's encoding. A leading 6 indexes baseWeight by the inches digit, so 62
        /// gives 200, and only 60 to 68 fit the nine-entry table. The three-digit heights 511 and
        /// 510 give 185 and 180, 56 gives 165, and 57 or 58 give 170. A jitter of -10..10 is added,
        /// so 62 yields 190..210.
        /// </summary>
        public static int GetWeight(int height) {
            int weightBase = 0;
            int[] baseWeight = new int[] { 190, 195, 200, 205, 210, 215, 220, 225, 230 };
            String stgHeight = height.ToString();

            if (stgHeight[0] == '6') {
                weightBase = baseWeight[(int)Char.GetNumericValue(stgHeight[1])];
            } else {
                if (stgHeight.Length == 3) {
                    if (stgHeight[2] == '1') {
                        weightBase = 185;
                    }
                    else {
                        weightBase = 180;
                    }
                } else {
                    if (stgHeight[1] == '6') {
                        weightBase = 165;
                    }
                    else {
                        weightBase = 170;
                    }
                }
            }

            return weightBase + League.Generator.Next(-10, 11);
        }

        /// <summary>
        /// Defensemen draw one of the first three types. A lead of 5 or more in offense turns DFD
        /// into OFD, and a lead of 5 or more in defense turns OFD into DFD; for example, 70 and 64
        /// with DFD becomes OFD. TWD is left as drawn. Goalies get HYB. Forwards draw one of the
        /// last four types, and those whose offense plus defense is 110 or less have a 3% chance
        /// (rolls 0..2) of becoming ENF.
        /// </summary>
        private static PlayerType PlayerTypeFromPosition(Position p, int[] overall) {
            PlayerType retour = PlayerType.Null;
            if (p == Position.D) {
                retour = PlayerTypeArray[League.Generator.Next(0, 3)];
                if ((overall[0] - overall[1]) >= 5 && retour == PlayerType.DFD)
                    retour = PlayerType.OFD;
                else if ((overall[1] - overall[0]) >= 5 && retour == PlayerType.OFD)
                    retour = PlayerType.DFD;
            }
            else if (p == Position.G) {
                retour = PlayerType.HYB;
            }
            else {
                retour = PlayerTypeArray[League.Generator.Next(3, PlayerTypeArray.Length)];
                if ((overall[0] + overall[1]) <= 110 && League.Generator.Next(0, 100) <= 2)
                    retour = PlayerType.ENF;
            }

            return retour;
        }

        /// <summary>
        /// Reads each name file line by line and appends every line to its list. Nothing is
        /// trimmed, filtered or de-duplicated. The lists are appended to, not cleared, so calling
        /// this again adds every line a second time.
        /// </summary>
        public static void NameFileInit() {
            //The different name file use to know from were a name come from, most of it comes from where the country of the generated player.
            fichierNom = new StreamReader(League.FileLoad.LoadCanadaName());
            while (!fichierNom.EndOfStream) {
                ListeNomC.Add(fichierNom.ReadLine());
            }

            fichierPrénom = new StreamReader(League.FileLoad.LoadCanadaFirstname());
            while (!fichierPrénom.EndOfStream) {
                ListePrénomC.Add(fichierPrénom.ReadLine());
            }

            fichierNom = new StreamReader(League.FileLoad.LoadUsaName());
            while (!fichierNom.EndOfStream) {
                ListeNomA.Add(fichierNom.ReadLine());
            }

            fichierPrénom = new StreamReader(League.FileLoad.LoadUsaFirstname());
            while (!fichierPrénom.EndOfStream) {
                ListePrénomA.Add(fichierPrénom.ReadLine());
            }

            //Name file
            fichierNom = new StreamReader(League.FileLoad.LoadFinlandName());
            while (!fichierNom.EndOfStream) {
                ListeNomF.Add(fichierNom.ReadLine());
            }

            fichierPrénom = new StreamReader(League.FileLoad.LoadFinlandFirstname());
            while (!fichierPrénom.EndOfStream) {
                ListePrénomF.Add(fichierPrénom.ReadLine());
            }

            fichierNom = new StreamReader(League.FileLoad.LoadSwedenName());
            while (!fichierNom.EndOfStream) {
                ListeNomS.Add(fichierNom.ReadLine());
            }

            fichierPrénom = new StreamReader(League.FileLoad.LoadSwedenFirstname());
            while (!fichierPrénom.EndOfStream) {
                ListePrénomS.Add(fichierPrénom.ReadLine());
            }

            fichierNom = new StreamReader(League.FileLoad.LoadRussiaName());
            while (!fichierNom.EndOfStream) {
                ListeNomR.Add(fichierNom.ReadLine());
            }

            fichierPrénom = new StreamReader(League.FileLoad.LoadRussiaFirstname());
            while (!fichierPrénom.EndOfStream) {
                ListePrénomR.Add(fichierPrénom.ReadLine());
            }

            fichierNom = new StreamReader(League.FileLoad.LoadCzechName());
            while (!fichierNom.EndOfStream) {
                ListeNomT.Add(fichierNom.ReadLine());
            }

            fichierPrénom = new StreamReader(League.FileLoad.LoadCzechFirstname());
            while (!fichierPrénom.EndOfStream) {
                ListePrénomT.Add(fichierPrénom.ReadLine());
            }


            fichierNom = new StreamReader(League.FileLoad.LoadSlovakiaFirstname());
            while (!fichierNom.EndOfStream) {
                ListePrénomSVK.Add(fichierNom.ReadLine());
            }

            fichierPrénom = new StreamReader(League.FileLoad.LoadSlovakiaLastname());
            while (!fichierPrénom.EndOfStream) {
                ListeNomSVK.Add(fichierPrénom.ReadLine());
            }

            fichierNom = new StreamReader(League.FileLoad.LoadSwitzerlandFirstname());
            while (!fichierNom.EndOfStream) {
                ListePrénomCHE.Add(fichierNom.ReadLine());
            }

            fichierPrénom = new StreamReader(League.FileLoad.LoadSwitzerlandLastname());
            while (!fichierPrénom.EndOfStream) {
                ListeNomCHE.Add(fichierPrénom.ReadLine());
            }

            fichierNom = new StreamReader(League.FileLoad.LoadDenmarkLastname());
            while (!fichierNom.EndOfStream) {
                ListeNomDEN.Add(fichierNom.ReadLine());
            }

            fichierPrénom = new StreamReader(League.FileLoad.LoadDenmarkFirstname());
            while (!fichierPrénom.EndOfStream) {
                ListePrénomDEN.Add(fichierPrénom.ReadLine());
            }

            fichierNom = new StreamReader(League.FileLoad.LoadGermanyLastname());
            while (!fichierNom.EndOfStream) {
                ListeNomDEU.Add(fichierNom.ReadLine());
            }

            fichierPrénom = new StreamReader(League.FileLoad.LoadGermanyFirstname());
            while (!fichierPrénom.EndOfStream) {
                ListePrénomDEU.Add(fichierPrénom.ReadLine());
            }

            fichierNom.Close();
            fichierPrénom.Close();
        }

        /// <summary>
        /// Picks a random last name and first name from the lists tied to c, and returns them as
        /// {first, last}. If c has no branch here, ln stays null and Skip throws. If a list is
        /// empty, Next(0, 0) returns 0 and First throws. Either exception is swallowed and null is
        /// returned.
        /// </summary>
        public static string[] NameFromCountry(Country c) {
            List<string> ln = null;
            List<string> lf = null;
            if (c == Country.CAN) {
                ln = ListeNomC;
                lf = ListePrénomC;
            } else if (c == Country.USA) {
                ln = ListeNomA;
                lf = ListePrénomA;
            }else if (c == Country.RUS) {
                ln = ListeNomR;
                lf = ListePrénomR;
            } else if (c == Country.SWE) {
                ln = ListeNomS;
                lf = ListePrénomS;
            }else if (c == Country.FIN) {
                ln = ListeNomF;
                lf = ListePrénomF;
            }else if (c == Country.CZE) {
                ln = ListeNomT;
                lf = ListePrénomT;
            }else if (c == Country.DEU) {
                ln = ListeNomDEU;
                lf = ListePrénomDEU;
            } else if (c == Country.DNK) {
                ln = ListeNomDEN;
                lf = ListePrénomDEN;
            }else if (c == Country.CHE) {
                ln = ListeNomCHE;
                lf = ListePrénomCHE;
            }else if (c == Country.SVK) {
                ln = ListeNomSVK;
                lf = ListePrénomSVK;
            }
            try {
                string Nom = ln.Skip(League.Generator.Next(0, ln.Count)).First();
                string Prenom = lf.Skip(League.Generator.Next(0, lf.Count)).First();
                return new string[] { Prenom, Nom };
            } catch (Exception) {


            }
            return null;
        }

        /// <summary>
        /// Draws defense before offense from the shared generator, with the upper bounds excluded.
        /// When the two differ by more than MAX_DISTANCE, each moves half the gap, rounded down,
        /// toward the other. For example, offense 74 and defense 60 differ by 14, so both become
        /// 67; a gap of 15 ends with the two one point apart.
        /// </summary>
        private static int[] GenerateOffenseDefense(int minOffense, int maxOffense, int minDefense, int maxDefense) {
            int DEFE = League.Generator.Next(minDefense, maxDefense);
            int OFF = League.Generator.Next(minOffense, maxOffense);
            int SPREAD = Math.Abs(OFF - DEFE);

            if (SPREAD > MAX_DISTANCE) {
                int DIST = SPREAD / 2;
                if (OFF > DEFE) {
                    OFF = OFF - DIST;
                    DEFE = DEFE + DIST;
                } else {
                    OFF = OFF + DIST;
                    DEFE = DEFE - DIST;
                }
                return new int[] { OFF, DEFE };
            }

            return new int[] { OFF, DEFE };
        }

    }
}
