/*
 * Holds league-wide limits and global settings for coaching staff, scouting, the salary cap and
 * the current season, plus helpers that work on the shared static player and watch lists. The name
 * pack routines are a pair: GenerateNamePack writes one "ID;first;last" line per non-custom skater
 * and goalie, and LoadNamePack reads that same layout from the active roster folder and renames
 * matching players. The other helpers swap watch-list entries and unwind an offer sheet.
 */
using HLMCore.Model;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using MathNet.Numerics.RootFinding;
using MathNet.Numerics.Statistics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace Hockey_Legacy_2.Model
{
    public static partial class League
    {
        public static int SeasonDays { get; set; } = 1;

        #region Constants
        public static int MAX_STAFF_CAP = 7500000;
        public static int MAX_COACH_TOTAL = 4;
        public static int MAX_COACH_SALARY = 4000000;
        public static int MIN_COACH_SALARY = 200000;
        public static int MAX_COACH_YEAR = 8;
        public static int MIN_COACH_YEAR = 1;
        public static int MAX_SCOUT_REGION = 3;
        public static int MAX_SCOUT_TOTAL = 12;
        public static float SCOUT_WEEK_BOOST = 0.005f;
        public static int MAX_SCOUT_PROSPECT = 15;
        public static int MIN_SCOUT_SALARY = 50000;
        public static int MAX_SCOUT_SALARY = 500000;
        public static int BASE_YEAR = 2020;
        #endregion

        public static bool SalaryCapEnabled = true;
        public static int RosterVersion = 2;

        public static string GenerateNamePack()
        {
            string text = "";

            // Only entries whose Custom flag is false are written, despite the variable names.
            var custom_skaters = GetCustomSkaterList().Where(x => !x.Custom);
            var custom_goalies = GetCustomGoalieList().Where(x => !x.Custom);

            foreach (var skater in custom_skaters)
            {
                // Each line carries three ';'-separated fields in the order LoadNamePack reads
                // them back: ID, first name, last name.
                text += skater.ID.ToString() + ";" + skater.FirstName + ";" + skater.LastName + Environment.NewLine;
            }
            foreach (var goalie in custom_goalies)
            {
                text += goalie.ID.ToString() + ";" + goalie.FirstName + ";" + goalie.LastName + Environment.NewLine;
            }
            return text;
        }
        public static bool LoadNamePack()
        {
            string file = ActiveRoster.RootPath + "/namepack.txt";

            // Stays false when the file is missing or when any line throws during reading.
            bool result = false;
            if (File.Exists(file))
            {
                StreamReader sr = new System.IO.StreamReader(file);


                Player player = null;
                string text = "";
                try
                {
                    int count = 0;
                    while (!sr.EndOfStream)
                    {
                        text = sr.ReadLine();
                        if (text != "")
                        {

                            string[] split = text.Split(';');

                            // A non-numeric ID or a line with fewer than three fields throws and
                            // jumps to the catch; players renamed on earlier lines keep their new
                            // names.
                            int ID = Convert.ToInt32(split[0]);
                            string first_name = split[1];
                            string last_name = split[2];

                            // Skaters are searched first, so an ID found in both lists resolves to
                            // the skater.
                            player = SkaterList.FirstOrDefault(x => x.ID == ID);
                            if (player == null)
                            {
                                player = GoalieList.FirstOrDefault(x => x.ID == ID);
                            }

                            // Renames only players whose name still matches their original, so a
                            // name already changed is never overwritten by the pack.
                            if (player != null && player.OriginalFirstName == player.FirstName && player.OriginalLastName == player.LastName)
                            {
                                player.FirstName = first_name;
                                player.LastName = last_name;
                            }
                        }


                        ++count;
                    }
                    sr.Close();
                    sr.Dispose();

                    result = true;
                }
                catch (Exception e)
                {
                    sr.Close();
                    sr.Dispose();

                    // A file that fails to parse is deleted; a failed delete is ignored and the
                    // method still returns false.
                    try { File.Delete(file); }
                    catch (Exception ex) { }
                }
            }

            return result;
        }

        public static void ConvertWatchList()
        {
            if (WatchList != null)
            {
                // Iterates over a copy because the loop removes and adds entries; each replacement
                // goes to the end, so list order changes.
                foreach (Player player in WatchList.ToList())
                {
                    // Exact type match, so subclasses of Rookie are not converted; if GetPlayer
                    // returns null the Rookie entry stays.
                    if (player.GetType() == typeof(Rookie))
                    {
                        var owner = GetPlayer(player.ID, true);
                        if (owner != null)
                        {
                            WatchList.Remove(player);
                            WatchList.Add(owner);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Used when an offer sheet is invalidated
        /// </summary>
        public static void InvalidateOfferSheet(Player player, Contract contract)
        {
            // Recomputes the picks the offer would have cost from salary and length; null slots
            // are skipped below.
            var picks = League.RFACompensationEstimate(contract.Salary, contract.Lenght);

            var team = GetTeam(contract.TeamID);

            foreach (var pick in picks.Where(x => x != null))
            {
                // Picks are matched by Year and Round in the offering team's list, and picks not
                // found there are skipped.
                var actual_pick = team.PickList.FirstOrDefault(x => x.Year == pick.Year && x.Round == pick.Round);
                if (actual_pick != null)
                    actual_pick.Tradeable = true;
            }

            // The offer sheet is removed from the player's current team, not the offering team
            // looked up from the contract.
            player.GetTeam().RemoveOfferSheet(player);
            player.HasOfferSheet = false;
            player.Offers.Remove(contract);
        }

        #region gener
        public static int YEAR = 2020;
        public static int USER_TEAM = 13;
        public static int MINOR_TEAM = -1;
        public static int BASE_CAP = 81500000;
        public static int DAYS_WITHOUT_TRADE = 7;
        public static int MAX_YEAR = -1;
        public static string SAVE_NAME = "debug";
        public static Random Generator = new Random();
        #endregion
    }
}
