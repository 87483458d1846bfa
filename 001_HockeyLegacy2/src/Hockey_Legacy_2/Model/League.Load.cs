/*
 * Fills and resets the static League state from roster files and saved progression. Load clears
 * the per-game collections, builds the day list, then calls LoadTeamAssets, which reads leagues,
 * custom coaches, custom and edited players, base players, rookies and teams. It then overlays
 * edited players, prospects and picks onto the loaded lists by ID and writes draft history
 * entries. The Get...FromString parsers turn semicolon-separated lines into Player, Rookie, Team
 * and Pick objects. UnLoad clears the shared state, and SetPostLotteryAsStartingDate rewrites an
 * already loaded league into a shortened, post-lottery start for the Cup Challenge.
 */
using Hockey_Legacy_2.Trophies;
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;
using static Hockey_Legacy_2.Model.Conv;
using System.IO;
using HLMCore.Model;

namespace Hockey_Legacy_2.Model
{
    #region static
    public static partial class League
    {
        /// <summary>
        /// Sets some attributes for the Cup Challenge
        /// </summary>
        public static void SetPostLotteryAsStartingDate()
        {
            // Both YEAR and Year are set here, just as UnLoad resets both of them together.
            League.YEAR = 2019;
            League.Year = 2019;
            League.ShortenedSeason = true;

            //date for the post lottery
            var lotteryHandicap = new int[] { 3, 26, 28, 17, 9, 24, 1, 7, 30, 52, 18, 13, 10, 22, 5, 8, 16, 53, 20, 23, 29, 2, 25, MIN_FOWARD, 4, 15, 19, 54, 14, 21, 6 };
            // These are the last 16 entries of lotteryHandicap, so a team counts as a playoff team
            // exactly when its ID falls in that tail.
            var playoffTeams = new int[] { 8, 16, 53, 20, 23, 29, 2, 25, MIN_FOWARD, 4, 15, 19, 54, 14, 21, 6 };
            foreach (Team team in TeamList)
            {
                // Array.IndexOf returns -1 for an ID missing from the table, so such a team gets
                // handicap 0; the team in the first slot gets 1.
                int lottery = Array.IndexOf(lotteryHandicap, team.ID) + 1;
                team.LotteryHandicap = lottery;
                team.Playoff = Array.IndexOf(playoffTeams, team.ID) >= 0;
                // The win count is set to the same value as the handicap.
                team.Stats.Win = lottery;
            }
            // For slot i, next year's first-round pick that originally belonged to team
            // lotteryHandicap[i] gets Total i + 1; for example, slot 0 sets Total 1. First throws
            // if any listed team lacks that pick, so PickList must already hold them.
            for (int i = 0; i < lotteryHandicap.Count(); i++)
                PickList.First(x => x.Round == 1 && x.Year == Year + 1 && x.Original == lotteryHandicap[i]).Total = i + 1;
            // Runs only after every first-round Total has been assigned above.
            PickSelection();

            //we remove the days before
            int dayID = DayList.First(x => x.Date.Month == 6 && x.Date.Day == 22).ID;
            // Drops every day whose ID is below the matching day's ID, so the schedule starts at
            // that day.
            DayList.RemoveAll(x => x.ID < dayID);

            //roll for physical & skill
            foreach (Rookie r in RookieList.Where(x => x.DraftEligibility == League.Year))
            {
                // Only rookies eligible for the current Year are re-rolled; later draft classes
                // keep their scouting data.
                r.RandomiseScoutingInformation();
            }
        }

        /// <summary>
        /// Resets per-game state, then loads team assets and challenges in that order; UnLoad
        /// expects these lists to exist.
        /// </summary>
        public static void Load()
        {
            Year = BASE_YEAR;
            SalaryCap = BASE_CAP;
            SalaryCapMin = 0;
            RookieList = new List<Rookie>();
            Retired = new List<Player>();
            RetiredCoaches = new List<Coach>();
            ContractAnswer = new List<string[]>();
            Notifications = new List<Alert>();
            PreviousStatusInfo = new List<string[]>();
            ReorientingCoaches = new List<Coach>();
            ThisMonthTradeOffer = new List<TradeOffer2>();
            RetiredList = new List<Retired>();
            DraftItemList = new List<DraftItem>();
            // AddDay(0) creates a fresh DayList rather than appending to an old one.
            AddDay(0);
            LoadTeamAssets();
            LoadChallenges();
        }

        public static void LoadLeagues()
        {
            // Each line of the base file must hold at least id;name;code;type. A shorter line
            // throws IndexOutOfRangeException and a non-numeric id throws FormatException, and
            // neither is caught here.
            Leagues = new List<LeagueInformation>();
            StreamReader lectureStream = new StreamReader(League.ActiveRoster.GetLeagues());
            int i = 0;
            while (!lectureStream.EndOfStream)
            {
                string rl = lectureStream.ReadLine();
                var j = rl.Split(new char[] { ';' });
                string id = j[0];
                string name = j[1];
                string code = j[2];
                string type = j[3];
                Leagues.Add(new LeagueInformation(Convert.ToInt32(id), name, code, type));
                i++;
            }
            lectureStream.Close();

            //custom leagues
            if (League.ActiveRoster.HasCustomLeagues)
            {
                lectureStream = new StreamReader(League.ActiveRoster.GetCustomLeagues());
                int k = 0;
                while (!lectureStream.EndOfStream)
                {
                    string rl = lectureStream.ReadLine();
                    var j = rl.Split(new char[] { ';' });
                    int id = Convert.ToInt32(j[0]);
                    string name = j[1];
                    string code = j[2];
                    string type = j[3];
                    // When the divisions field is missing, the league gets four null divisions.
                    // When it is present, the comma split gives as many entries as the field
                    // holds.
                    string[] divs = new string[4];
                    if (j.Length > 4)
                    {
                        divs = j[4].Split(new char[] { ',' });
                    }
                    // Likewise, a missing trophy field gives 19 null entries.
                    string[] trophy = new string[19];
                    if (j.Length > 5)
                    {
                        trophy = j[5].Split(new char[] { ',' });
                    }
                    LeagueInformation l = new LeagueInformation(id, name, code, type);
                    l.SetDivisions(divs);
                    l.SetTrophies(trophy);
                    // The list is replaced by index, so later lookups by position still find this
                    // league in the same place.
                    Leagues[Leagues.IndexOf(Leagues.First(x => x.Id == id))] = l;
                    k++;
                }
                lectureStream.Close();

            }
        }

        public static void LoadChallenges()
        {
            // A null result means no saved progression, so a fresh set is seeded.
            ChallengeWrapper c = SaveUtil.LoadChallengeProgression();
            if (c == null)
            {
                //starts up challenge progression 
                Challenges = new List<Challenge>();

                // 31 Cup challenges are created here, and the last constructor argument counts up
                // from 0 to 30 in order.
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 14, 0));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 10, 1));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 15, 2));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 6, 3));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 19, 4));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 5, 5));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 21, 6));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 23, 7));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 12, 8));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 54, 9));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 20, 10));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 25, 11));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 53, 12));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 22, 13));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 18, 14));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 13, 15));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 30, 16));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 29, 17));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 4, 18));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 16, 19));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 52, 20));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 8, 21));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 7, 22));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 28, 23));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 2, 24));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 24, 25));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 3, 26));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 1, 27));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 9, 28));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 26, 29));
                Challenges.Add(new Challenge(ChallengeType.Cup, 3, 17, 30));

                // Only the first challenge starts unlocked.
                Challenges[0].Locked = false;
            }
            else
            {
                // c.Load() runs before its Challenges list is taken.
                c.Load();
                Challenges = c.Challenges;
            }
        }

        public static void LoadTeamAssets()
        {
            // Order matters. LoadCustomPlayer fills EditedPlayer, EditedProspect and EditedPick,
            // and the player and rookie loaders run before the overlay below searches GoalieList,
            // SkaterList and GeneratedRookieList.
            TrophyManagement.SetUp();
            LoadLeagues();
            LoadCustomCoaches();
            LoadCustomPlayer();
            LoadPlayers2();
            LoadRookies();
            LoadNamePack();
            try
            {
                // Each edited record replaces the loaded player with the same ID by a copy. The
                // loaded player's names are kept as OriginalFirstName/OriginalLastName on both the
                // copy and the edited record, and an edit whose ID matches nothing is ignored.
                foreach (Player p in EditedPlayer)
                {
                    if (p.Position == Position.G)
                    {
                        Goalie g = GoalieList.FirstOrDefault(x => x.ID == p.ID);
                        if (g != null)
                        {
                            int index = GoalieList.IndexOf(g);
                            // A failing cast or lookup jumps to the empty catch below, which skips
                            // all remaining edited players and prospects.
                            GoalieList[index] = (Goalie)p.Copy();
                            GoalieList[index].OriginalFirstName = g.FirstName;
                            GoalieList[index].OriginalLastName = g.LastName;
                            p.OriginalLastName = g.LastName;
                            p.OriginalFirstName = g.FirstName;
                        }
                    }
                    else
                    {
                        Skater g = SkaterList.FirstOrDefault(x => x.ID == p.ID);
                        if (g != null)
                        {
                            int index = SkaterList.IndexOf(g);
                            SkaterList[index] = (Skater)p.Copy();
                            SkaterList[index].OriginalFirstName = g.FirstName;
                            SkaterList[index].OriginalLastName = g.LastName;
                            p.OriginalLastName = g.LastName;
                            p.OriginalFirstName = g.FirstName;
                        }
                    }
                }

                foreach (Rookie p in EditedProspect)
                {
                    // Prospects are swapped for a copy by ID, with no original-name tracking.
                    Rookie g = GeneratedRookieList.FirstOrDefault(x => x.ID == p.ID);
                    if (g != null)
                    {
                        GeneratedRookieList[GeneratedRookieList.IndexOf(g)] = (Rookie)p.Copy();
                    }
                }

            }
            catch (Exception) { }

            // Teams load after the player overlay, and picks after teams, because the pick overlay
            // below moves picks between team pick lists.
            LoadTeams();
            LoadCustomPicks();
            LoadPick(2100);

            try
            {
                // Each edited pick replaces the loaded pick with the same ID. It is removed from
                // the old owner's pick list and added to the new owner's list as the same copy. A
                // missing pick or team throws, and the catch ends the loop, leaving the remaining
                // edits unapplied.
                foreach (Pick p in EditedPick)
                {
                    Pick original = PickList.First(x => x.ID == p.ID);
                    Pick copy = p.Copy();
                    PickList[PickList.IndexOf(original)] = copy;

                    TeamList.First(x => x.ID == original.Owner).PickList.RemoveAll(x => x.ID == original.ID);
                    TeamList.First(x => x.ID == p.Owner).PickList.Add(copy);
                }
            }
            catch (Exception) { }

            foreach (Skater s in SkaterList)
            {
                // Only draft years above 1950 get a history line. Drafted holds year, round, the
                // number shown in parentheses and team ID; for example, {Y, 2, 40, 11} is remapped
                // to team 52 and reads "Y Draft - Round 2 - (40) by " plus that team's CityName.
                if (s.Drafted[0] > 1950)
                {
                    if (s.Drafted[3] == 11)
                    {
                        s.Drafted[3] = 52;
                    }
                    else if (s.Drafted[3] == 27)
                    {
                        s.Drafted[3] = 53;
                    }
                    // TeamList.First throws if the remapped draft team is not loaded.
                    s.AddHistory(HistoryTransaction.Draft, s.Drafted[0] + " Draft - Round " + s.Drafted[1] + " - (" + s.Drafted[2] + ") by " + TeamList.First(x => x.ID == s.Drafted[3]).CityName);
                }
                // Offers are cleared for every skater, drafted or not.
                s.Offers.Clear();
            }
            foreach (Goalie s in GoalieList)
            {
                // Same remapping and history text as for skaters.
                if (s.Drafted[0] > 1950)
                {
                    if (s.Drafted[3] == 11)
                    {
                        s.Drafted[3] = 52;
                    }
                    else if (s.Drafted[3] == 27)
                    {
                        s.Drafted[3] = 53;
                    }
                    s.AddHistory(HistoryTransaction.Draft, s.Drafted[0] + " Draft - Round " + s.Drafted[1] + " - (" + s.Drafted[2] + ") by " + TeamList.First(x => x.ID == s.Drafted[3]).CityName);
                }
                s.Offers.Clear();
            }
            // Runs last, after every roster and contract adjustment above.
            SetFreeAgent(false);
            SetUnsignedProspect();
        }

        public static void LoadCustomPicks()
        {
            // Any exception is swallowed, and picks read before the failure stay in EditedPick.
            // The list is appended to, not reset here.
            try
            {
                if (ActiveRoster.HasCustomPicks)
                {
                    using (StreamReader lectureStream = new StreamReader(ActiveRoster.GetCustomPicks()))
                    {
                        int i = 0;
                        while (!lectureStream.EndOfStream)
                        {
                            string rl = lectureStream.ReadLine();
                            // Blank lines are skipped and never reach the parser.
                            if (rl != "")
                            {
                                EditedPick.Add(GetCustomPickFromString(rl));
                            }
                            i++;
                        }
                        lectureStream.Close();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Unload League
        /// </summary>
        public static void UnLoad()
        {
            // Lists such as RookieList, DayList and SkaterList are cleared without a null check,
            // so Load must have created them first. CoachList, Tournaments, Emails and
            // TradeHistory are checked because they may be null.
            GameConfig = null;
            RookieList.Clear();
            Retired.Clear();
            RetiredCoaches.Clear();
            ContractAnswer.Clear();
            MajorPlayoffs = null;
            MinorPlayoffs = null;
            Notifications.Clear();
            PreviousStatusInfo.Clear();
            Manager = null;
            ThisMonthTradeOffer.Clear();
            TrophyManagement.Clear();
            RetiredList.Clear();
            ReorientingCoaches.Clear();
            DraftItemList.Clear();
            DayList.Clear();
            SeasonRecordHolder = null;
            SkaterList.Clear();
            GoalieList.Clear();
            if (CoachList != null)
            {
                CoachList.Clear();
            }

            PickList.Clear();
            MINOR_TEAM = -1;
            UserTeam = null;
            MinorUserTeam = null;
            if (Tournaments != null)
            {
                Tournaments.Clear();
            }
            SalaryCap = 0;
            SalaryCapMin = 0;
            if (Emails != null)
            {
                Emails.Clear();
            }
            Challenge = null;
            Expansion = false;
            YEAR = BASE_YEAR;
            Year = BASE_YEAR;
            // TeamList itself is kept, and only each team's trade block is dropped.
            foreach (Team t in TeamList)
            {
                t.TradeBlock = null;
            }
            if (TradeHistory != null)
            {
                TradeHistory.Clear();
            }
        }

        /// <summary>
        /// Reloads players
        /// </summary>
        public static void Reload()
        {
            // Only players are reloaded; teams, picks and the overlays of LoadTeamAssets are not
            // rerun.
            LoadPlayers2();
        }

        /// <summary>
        /// Retuns all the save file
        /// </summary>
        /// <returns></returns>
        public static string[] GetSave()
        {
            // Returns full paths of the files directly in the save folder; Directory.GetFiles
            // throws DirectoryNotFoundException if the folder is absent.
            return Directory.GetFiles(FileLoad.Path() + "/");
        }

        /// <summary>
        ///  Going to next day
        ///  Adds a day to the saves
        /// </summary>
        public static void AddDay(int dayID)
        {
            // Day 0 starts a new list, while any other ID appends to the existing one.
            if (dayID == 0)
            {
                DayList = new List<Day>();
            }
            int lenght = 364; //364
            DayID = dayID;
            // Leap status is taken from Year + 1. From day 0, a leap year yields IDs 0 to 365 (366
            // days), otherwise IDs 0 to 364 (365 days). Starting at dayID 100 in a non-leap year
            // appends IDs 100 to 364.
            if (DateTime.IsLeapYear(Year + 1))
            {
                lenght++;
            }
            for (int i = dayID; i <= lenght; i++)
            {
                DayList.Add(new Day(i));
            }
        }

        public static void LoadCustomCoaches()
        {
            CustomsCoaches = new List<Coach>();
            if (League.ActiveRoster.HasCustomCoaches)
            {
                StreamReader lectureStream = null;
                try
                {
                    lectureStream = new StreamReader(League.ActiveRoster.GetCustomCoaches());
                    int i = 0;
                    while (!lectureStream.EndOfStream)
                    {
                        // The Coach constructor parses the whole line. A face image named "c" plus
                        // the coach Id is attached only when that file exists.
                        Coach c = new Coach(lectureStream.ReadLine());
                        if (File.Exists(League.ActiveRoster.GetFace("c" + c.Id)))
                        {
                            c.FacePath = League.ActiveRoster.GetFace("c" + c.Id);
                        }
                        CustomsCoaches.Add(c);
                        i++;
                    }
                    lectureStream.Close();
                }
                catch (Exception)
                {
                    if (lectureStream != null)
                    {
                        lectureStream.Close();
                    }
                }
            }
        }

        public static void LoadCustomPlayer()
        {
            // All five lists are recreated, including EditedPick, which LoadCustomPicks refills at
            // the end.
            CustomPlayer = new List<Player>();
            CustomRookie = new List<Rookie>();
            EditedPlayer = new List<Player>();
            EditedProspect = new List<Rookie>();
            EditedPick = new List<Pick>();
            if (ActiveRoster.HasCustomPlayers)
            {
                StreamReader lectureStream = null;
                try
                {
                    lectureStream = new StreamReader(ActiveRoster.GetCustomPlayers());
                    int i = 0;
                    while (!lectureStream.EndOfStream)
                    {
                        string rl = lectureStream.ReadLine();
                        // The first field picks the record kind: "1" is a custom player, "2" an
                        // edited player, "3" an edited prospect and "0" a custom prospect. Any
                        // other value is skipped.
                        var j = rl.Split(new char[] { ';' });
                        try
                        {
                            //custom
                            if (j[0] == "1")
                            {
                                Player player = GetCustomPlayerFromString(rl);
                                // Existence is checked with the false form of GetFace, while the
                                // path stored is the true form.
                                if (File.Exists(ActiveRoster.GetFace(player.ID, false)))
                                {
                                    player.FacePath = ActiveRoster.GetFace(player.ID, true);
                                }
                                CustomPlayer.Add(player);
                            }
                            //edit
                            else if (j[0] == "2")
                            {
                                Player player = GetCustomPlayerFromString(rl);
                                if (File.Exists(ActiveRoster.GetFace(player.ID, false)))
                                {
                                    player.FacePath = ActiveRoster.GetFace(player.ID, true);
                                }
                                EditedPlayer.Add(player);
                            }
                            // edit prospect
                            else if (j[0] == "3")
                            {
                                Rookie rookie = GetCustomProspectFromString(rl);
                                if (File.Exists(ActiveRoster.GetFace(rookie.ID, false)))
                                {
                                    rookie.FacePath = ActiveRoster.GetFace(rookie.ID, true);
                                }
                                EditedProspect.Add(rookie);
                            }
                            // custom prospect
                            else if (j[0] == "0")
                            {
                                Rookie rookie = GetCustomProspectFromString(rl);
                                if (File.Exists(ActiveRoster.GetFace(rookie.ID, false)))
                                {
                                    rookie.FacePath = ActiveRoster.GetFace(rookie.ID, true);
                                }
                                CustomRookie.Add(rookie);
                            }
                        }
                        catch (Exception) { }
                        i++;
                    }
                    lectureStream.Close();
                }
                catch (Exception)
                {
                    if (lectureStream != null)
                    {
                        lectureStream.Close();
                    }
                }
            }
            LoadCustomPicks();
        }

        public static Rookie GetCustomProspectFromString(string content)
        {
            string rl = content;
            // Field layout: kind, ID, first and last name, region, Birth, birth year, month and
            // day, position, hand, country code, shot, overall, potential, motivation, type, draft
            // class, skating, physical, durability and willingness.
            var j = rl.Split(new char[] { ';' });
            int ID = Convert.ToInt32(j[1]);
            string flName = j[2];
            string llName = j[3];
            // Convert.ToInt16 throws OverflowException for values outside the Int16 range, which
            // the caller's per-line catch absorbs.
            int RegionID = Convert.ToInt16(j[4]);
            int Birth = Convert.ToInt32(j[5]);
            int Birth1 = Convert.ToInt32(j[6]);
            int Birth2 = Convert.ToInt32(j[7]);
            int Birth3 = Convert.ToInt32(j[8]);
            Position Position = GetPositionFromString(j[9]);
            Handed Handed = GetHandedFromChar(Convert.ToChar(j[10]));
            Country nationality = GetCountryFromShort(j[11]);
            int Shot = Convert.ToInt16(j[MIN_FOWARD]);
            int Over;
            Potential p = GetPotFromInt(Convert.ToInt32(j[14]));
            Motivation m = GetMotFromInt(Convert.ToInt32(j[15]));
            PlayerType t = GetTypeFromInt(Convert.ToInt32(j[16]));
            DraftClass yearDraft = (DraftClass)Convert.ToInt32(j[17]);
            int skating = Convert.ToInt32(j[18]);
            float physical = Convert.ToInt32(j[19]);
            int durability = Convert.ToInt32(j[20]);
            // The stored willingness value is shifted up by one before the cast; a stored 0
            // becomes (Motivation)1.
            Motivation willing = (Motivation)(Convert.ToInt32(j[21]) + 1);

            // Goalies take their overall from the shot field, field 13 is never read, and they are
            // always typed HYB.
            if (Position == Position.G)
            {
                Over = Shot;
                t = PlayerType.HYB;
            }
            else
            {
                Over = Convert.ToInt16(j[13]);
            }
            // Custom is true only for kind "0", and Edited is true for any other kind.
            return new Rookie(ID, flName, llName, Position, Handed, p, m, t, Shot, Over, RegionID, Birth, nationality, yearDraft, new DateTime(Birth1, Birth2, Birth3), skating, physical, skating, durability, willing) 
            { Custom = j[0] == "0", Edited = j[0] != "0" };
        }

        public static Player GetCustomPlayerFromString(string content)
        {
            // Field layout: version, ID, names, region, Birth, birth year, month and day, three
            // draft numbers, position, hand, draft team, current team, country, shot, overall,
            // potential, motivation, signed year, years held, length, type, physical, durability
            // and willingness.
            var j = content.Split(new char[] { ';' });
            string version = j[0];
            int ID = Convert.ToInt32(j[1]);
            string flName = j[2];
            string llName = j[3];
            int RegionID = Convert.ToInt16(j[4]);
            int Birth = Convert.ToInt32(j[5]);
            int Birth1 = Convert.ToInt32(j[6]);
            int Birth2 = Convert.ToInt32(j[7]);
            int Birth3 = Convert.ToInt32(j[8]);
            // These three values and draftTeam form the Drafted array that LoadTeamAssets later
            // turns into history text.
            int Year1 = Convert.ToInt32(j[9]);
            int Year2 = Convert.ToInt32(j[10]);
            int Year3 = Convert.ToInt32(j[11]);
            Position Position = GetPositionFromString(j[MIN_FOWARD]);
            Handed Handed = GetHandedFromChar(Convert.ToChar(j[13]));
            int draftTeam = Convert.ToInt16(j[14]);
            int TeamID = Convert.ToInt16(j[15]);
            Country nationality = GetCountryFromShort(j[16]);
            int Shot = Convert.ToInt16(j[17]);
            int Over;
            if (Position == Position.G)
            {
                Over = Shot;
            }
            else
            {
                Over = Convert.ToInt16(j[18]);
            }
            Potential p = GetPotFromInt(Convert.ToInt32(j[19]));
            Motivation m = GetMotFromInt(Convert.ToInt32(j[20]));
            int signedYear = Convert.ToInt16(j[21]);
            int yearHeld = Convert.ToInt16(j[22]);
            int lenght = Convert.ToInt32(j[23]);
            PlayerType t = GetTypeFromInt(Convert.ToInt32(j[24]));
            float physical = Convert.ToInt32(j[25]);
            int durability = Convert.ToInt32(j[26]);

            string durR = j[27];
            Motivation willing = Motivation.Low;
            // "1" maps to High and "2" to Medium, and any other text leaves Low.
            if (durR == "1")
            {
                willing = Motivation.High;
            }
            else if (durR == "2")
            {
                willing = Motivation.Medium;
            }

            Skater player;
            if (Position != Position.G)
            {
                Contract c = null;
                // A contract is built when Year minus the birth year is at least 21, or when
                // length or years held is nonzero. A signed year of 0 counts as BASE_YEAR, so
                // yearHeld 2 with signedYear BASE_YEAR + 1 passes 3 as the third argument.
                if (Year - Birth1 >= 21 || lenght != 0 || yearHeld != 0)
                {
                    if (signedYear == 0)
                    {
                        signedYear = BASE_YEAR;
                    }
                    c = new Contract(TeamID, lenght, yearHeld + signedYear - BASE_YEAR, true);
                }

                player = new Skater(ID, TeamID, flName, llName, Position, Handed, p, m, t, Shot, Over, 0, c,
                new DateTime(Birth1, Birth2, Birth3), new int[] { Year1, Year2, Year3, draftTeam }, new List<Trophy>(), RegionID, Birth, nationality, physical, durability, willing);

                if (c != null)
                {
                    // A contract with no years left on a non-UFA team becomes a one-year RFA
                    // qualifying contract if its salary is zero or the player is RFA.
                    if ((c.Salary == 0 && c.Lenght <= 0 && TeamID != UFA_TEAM_ID) || ((player.RFA && c.Lenght <= 0 && TeamID != UFA_TEAM_ID)))
                    {
                        player.QA = true;
                        player.Contract = new Contract(TeamID, 1, 1);
                        player.Contract.SetToRFA();
                    }
                    else if (c.Salary > 0 && c.Lenght == 0 && !player.RFA)
                    {
                        player.TeamID = UFA_TEAM_ID;
                    }
                    else if (c.Lenght <= 0 && lenght >= -1 )
                    {
                        if (!player.RFA)
                        {
                            player.TeamID = UFA_TEAM_ID;
                        }
                        else
                        {
                            c.Lenght = 0;
                        }
                    }
                }

                // The version field sets Custom for "1" and Edited for "2"; the Edited flag is
                // what the overlay list relies on when it is filled.
                if (version == "1")
                {
                    player.Custom = true;
                }
                else if (version == "2")
                {
                    player.Edited = true;
                }
                return player;
            }
            else
            {
                // Goalies follow the same contract rules as skaters, but are always built
                // left-handed with position G.
                Contract c = null;
                if (Year - Birth1 >= 21 || lenght != 0 || yearHeld != 0)
                {
                    if (signedYear == 0)
                    {
                        signedYear = BASE_YEAR;
                    }
                    c = new Contract(TeamID, lenght, yearHeld + signedYear - BASE_YEAR, true);
                }
                Goalie goalie = new Goalie(ID, TeamID, flName, llName, Position.G, Handed.L, p, m, Shot, 0, c,
                new DateTime(Birth1, Birth2, Birth3), new int[] { Year1, Year2, Year3, draftTeam }, new List<Trophy>(), RegionID, Birth, nationality, physical, durability, willing);

                if (c != null)
                {
                    if ((c.Salary == 0 && c.Lenght <= 0 && TeamID != UFA_TEAM_ID) || (goalie.RFA && c.Lenght <= 0 && TeamID != UFA_TEAM_ID))
                    {
                        goalie.QA = true;
                        goalie.Contract = new Contract(TeamID, 1, 1);
                        goalie.Contract.SetToRFA();
                    }
                    else if (c.Salary > 0 && c.Lenght == 0 && !goalie.RFA)
                    {
                        goalie.TeamID = UFA_TEAM_ID;
                    }
                    else if (c.Lenght <= 0 &&  lenght >= -1)
                    {
                        if (!goalie.RFA)
                        {
                            goalie.TeamID = UFA_TEAM_ID;
                        }
                        else
                        {
                            c.Lenght = 0;
                        }
                    }
                }
                // The player type read from the file is ignored for goalies, which always become
                // HYB.
                goalie.PlayerType = PlayerType.HYB;
                if (version == "1")
                {
                    goalie.Custom = true;
                }
                else if (version == "2")
                {
                    goalie.Edited = true;
                }
                return goalie;
            }
        }

        public static Team GetTeamFromString(string content)
        {
            var j = content.Split(new char[] { ';' });
            // A league field of 1 maps to 0, -1 maps to 5, and any other value maps to 1 before
            // the cast to LeagueId.
            int leagueField = Convert.ToInt32(j[0]);
            int league = leagueField == 1 ? 0 : (leagueField == -1 ? 5 : 1);
            int ID = Convert.ToInt32(j[1]);
            string cityName = j[2];
            string name = j[3];
            string countryName = j[4];
            int position = Convert.ToInt32(j[5]);
            int region = Convert.ToInt32(j[6]);
            int season = Convert.ToInt32(j[7]);
            // The team starts with empty rosters and fresh season stats. Fields 8 to 10 are passed
            // through as raw strings.
            return new Team((LeagueId)league, season, ID, cityName, name, countryName, false,
                new List<Skater>(), new List<Goalie>(), new TeamStats(StatType.Season, ID), new List<Trophy>(), position, region, j[8], j[9], j[10], true, true, false);
        }

        public static Pick GetCustomPickFromString(string content)
        {
            // The line needs at least five integer fields. A short or non-numeric line throws, and
            // LoadCustomPicks swallows that and stops reading the rest of the file.
            var j = content.Split(new char[] { ';' });
            int year = Convert.ToInt32(j[0]);
            int rd = Convert.ToInt32(j[1]);
            int special = Convert.ToInt32(j[2]);
            int owner = Convert.ToInt32(j[3]);
            int original = Convert.ToInt32(j[4]);
            // Pick.ToText writes Year;Original;Owner;Round;ID, so rd holds the original team,
            // special the owner and owner the round. The last field, the id, follows from the rest.
            return new Pick(year, special, rd, owner) { Edited = true };
        }
    }
    #endregion
}
