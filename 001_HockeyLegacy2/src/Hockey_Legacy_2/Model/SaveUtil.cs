/*
 * Captures the whole running game held in League's static fields into one serializable object,
 * writes it with BinaryFormatter, and on load pushes every field back into League. The constructor
 * reads League and calls Save on teams, tournaments and playoffs before the object is serialized.
 * Save(SaveFile, bool) hands the object to SaveFile, while Save(string) writes it directly under
 * the Save folder. Load deserializes the dynamic save, runs the private *Load helpers in a fixed
 * order because later ones read state set by earlier ones, and then merges per-team history from a
 * separate static save. Small static helpers read and write the config, app config, time, user id
 * and challenge progression files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Hockey_Legacy_2;
using Hockey_Legacy_2.Trophies;
using HLMCore.Model;

namespace Hockey_Legacy_2.Model
{
    /// <summary>
    /// Marked serializable because BinaryFormatter writes this whole object graph, including every
    /// referenced list, into the save file.
    /// </summary>
    [Serializable]
    public class SaveUtil
    {
        public int DayID { get; private set; }
        public int SalaryCap { get; private set; }
        public int Year { get; private set; }
        public int ScoutMonth { get; private set; }
        public bool LotteryDone { get; private set; }
        public bool DraftDone { get; private set; }
        public bool RetirementDone { get; set; }
        public List<String[]> ContractAnswer { get; private set; }

        public List<Serie>[] PlayoffState { get; private set; }
        public List<Serie>[] MinorPlayoffState { get; private set; }
        public List<Rookie> RookieList { get; private set; }
        public List<Player> RetiredList { get; private set; }
        public List<Skater> SkaterList { get; private set; }
        public List<Goalie> GoalieList { get; private set; }
        public List<Team> TeamList { get; private set; }
        public List<Team> MinorTeamList { get; private set; }
        public int MaxStaffCap { get; set; }
        public List<Pick> PickList { get; private set; }
        public List<TradeOffer2> TradeHistory { get; private set; }
        public Manager Manager { get; set; }
        public Playoffs MajorPlayoffs { get; set; }
        public Playoffs MinorPlayoffs { get; set; }
        public int MaxCoachTotal { get; set; }
        public List<SaveGame> Games { get; set; }
        public List<Coach> CoachList { get; set; }
        public List<Coach> RetiredCoaches { get; set; }
        public List<Rookie> GeneratedRookieList { get; private set; }
        public List<HLMCore.Model.Tournament> Tournaments { get; set; }
        public List<Serie> SerieList { get; private set; }
        public List<Serie> MinorSerieList { get; private set; }
        public bool Expansion { get; set; }
        public bool ShortenedSeason { get; set; }

        public List<Alert> NotificationList { get; private set; }
        public List<Hockey_Legacy_2.Trophies.Trophy> TrophiesList { get; private set; }
        public List<NewsItem> NewsList { get; private set; }
        public List<TradeOffer2> TradeOffer { get; private set; }
        public List<Player> WatchList { get; private set; }

        public List<HLMCore.Model.Retired> LongRetiredList { get; private set; }
        public Config GameConfig { get; private set; }

        public List<HLMCore.Model.DraftItem> DraftItemList { get; private set; }
        public List<HLMCore.Model.Scout> ScoutList { get; private set; }
        public int UserTeam { get; private set; }
        public bool GameOver { get; private set; }
        public List<String[]> PreviousStatusInfo { get; set; }
        public int PlayoffRound { get; private set; }
        public int PlayoffRoundMinor { get; private set; }
        public Challenge Challenge { get; set; }
        public List<LeagueInformation> Leagues { get; set; }
        public int SeasonDays { get; set; }
        public int SeasonDayId { get; set; }
        public DateTime SeasonStart { get; set; }
        public DateTime SeasonEnd { get; set; }
        public SeasonRecordHolder SeasonRecordHolder { get; set; }
        public List<Coach> ReorientingCoaches { get; set; }

        /// <summary>
        /// Copies League's static state into this object. The lists are assigned by reference, so
        /// this object shares them with League until it is serialized; build it right before
        /// saving.
        /// </summary>
        public SaveUtil()
        {
            ShortenedSeason = League.ShortenedSeason;
            DayID = League.DayID;
            SalaryCap = League.SalaryCap;
            Year = League.Year;
            MajorPlayoffs = League.MajorPlayoffs;
            MinorPlayoffs = League.MinorPlayoffs;
            RookieList = League.RookieList;
            GeneratedRookieList = League.GeneratedRookieList;
            RetiredList = League.Retired;
            SkaterList = League.SkaterList;
            WatchList = League.WatchList;
            GoalieList = League.GoalieList;
            MaxStaffCap = League.MAX_STAFF_CAP;
            TradeHistory = League.TradeHistory;
            Manager = League.Manager;
            // Team.Save runs before the team list is captured; TeamLoad calls the matching
            // Team.Load after deserializing.
            foreach(var team in League.TeamList)
            {
                team.Save();
            }

            TeamList = League.TeamList;

            // Minor teams are stored only when the config enables a minor league; otherwise
            // MinorTeamList stays null, and TeamLoad then sets League.MinorTeamList to null.
            if (League.GameConfig.MinorLeague)
            {
                foreach (var team in League.MinorTeamList)
                {
                    team.Save();
                }
                MinorTeamList = League.MinorTeamList;
            }


            PickList = League.PickList;
            LotteryDone = League.LotteryDone;
            TradeOffer = League.ThisMonthTradeOffer;
            DraftDone = League.DraftDone;
            RetirementDone = League.RetirementDone;
            NotificationList = League.Notifications;
            Expansion = League.Expansion;
            UserTeam = League.USER_TEAM;
            ReorientingCoaches = League.ReorientingCoaches;

            Games = new List<SaveGame>();

            GameOver = League.GameOver;
            SeasonRecordHolder = League.SeasonRecordHolder;
            PreviousStatusInfo = League.PreviousStatusInfo;
            LongRetiredList = League.RetiredList;
            DraftItemList = League.DraftItemList;

            ScoutList = League.ScoutList;
            CoachList = League.CoachList;
            RetiredCoaches = League.RetiredCoaches;
            Leagues = League.Leagues;
            MaxCoachTotal = League.MAX_COACH_TOTAL;

            // Live games are wrapped in SaveGame objects; GameLoad turns each back into a Game
            // with Load(null).
            foreach (Game g in League.GameList)
            {
                Games.Add(new SaveGame(g));
            }

            Tournaments = League.Tournaments;

            // Each tournament's Save runs here, and TournamentLoad calls Load on each one after
            // reading.
            foreach(var tournament in Tournaments)
            {
                tournament.Save();
            }

            TrophiesList = TrophyManagement.TrophyList;

            NewsList = News.GetSaveNews();

            ContractAnswer = League.ContractAnswer;

            // MinorPlayoffs.Save is skipped without a minor league, matching MiscLoad, which only
            // calls MinorPlayoffs.Load in that case.
            MajorPlayoffs.Save();

            if (League.GameConfig.MinorLeague)
            {
                MinorPlayoffs.Save();
            }

            GameConfig = League.GameConfig;
            Challenge = League.Challenge;

            SeasonDays = League.SeasonDays;
            SeasonDayId = League.SeasonDayId;
            SeasonStart = League.SeasonStart;
            SeasonEnd = League.SeasonEnd;
        }

        #region Normal Saving

        /// <summary>
        /// Overwrites config.chlm in the given folder with the binary-serialized Config; LoadConfig
        /// reads it back.
        /// </summary>
        public static void SaveConfig(Config config, string path)
        {
            using (Stream stream = File.Open(path + "/config.chlm", FileMode.Create))
            {
                BinaryFormatter bformatter = new BinaryFormatter();

                bformatter.Serialize(stream, config);
            }
        }

        public static void SaveAppConfig(string data, string path)
        {
            using (StreamWriter writer = new StreamWriter(File.Open(path + "/appconfig.txt", FileMode.Create)))
            {
                writer.Write(data);
            }
        }

        /// <summary>
        /// Returns only the first line of appconfig.txt, or null if the file is empty; the
        /// StreamReader throws if the file does not exist.
        /// </summary>
        public static string LoadAppConfig(string path)
        {
            string result = "";

            using (StreamReader sw = new StreamReader(path + "/appconfig.txt"))
            {
                result = sw.ReadLine();
            }

            return result;
        }

        /// <summary>
        /// Writes the number as decimal text so LoadTime can parse it back; the file is created if
        /// it does not exist.
        /// </summary>
        public static void SaveTime(long time, string path)
        {
            using (StreamWriter writer = new StreamWriter(File.Open(path + "/apptime.txt", FileMode.OpenOrCreate)))
            {
                writer.Write(time);
            }
        }

        public static long LoadTime(string path)
        {
            string result = "";

            using (StreamReader sw = new StreamReader(path + "/apptime.txt"))
            {
                result = sw.ReadLine();
            }

            // An empty file gives a null line, which Convert.ToInt64 turns into 0; any other
            // non-numeric text throws FormatException.
            return Convert.ToInt64(result);
        }

        public static void SaveUserId(string id, string path)
        {
            using (StreamWriter writer = new StreamWriter(File.Open(path + "/userId.txt", FileMode.OpenOrCreate)))
            {
                writer.Write(id);
            }
        }

        public static string LoadUserId(string path)
        {
            string result = "";

            using (StreamReader sw = new StreamReader(path + "/userId.txt"))
            {
                result = sw.ReadLine();
            }

            return result;
        }

        /// <summary>
        /// Opens with FileMode.Open, so a missing config.chlm throws instead of yielding a default
        /// Config.
        /// </summary>
        public static Config LoadConfig(string path)
        {
            Config result;

            using (Stream stream = File.Open(path + "/config.chlm", FileMode.Open))
            {
                BinaryFormatter bf = new BinaryFormatter();
                result = (Config)bf.Deserialize(stream);

                stream.Close();
                stream.Dispose();
            }
            Console.WriteLine("AutoSave=" + result.AutoSave.ToString());

            return result;
        }

        /// <summary>
        /// Ensures the Challenge folder exists, then overwrites progression.phlm with the
        /// serialized wrapper.
        /// </summary>
        public static void SaveChallengeProgression(ChallengeWrapper c)
        {
            Directory.CreateDirectory(Path.Combine(League.FileLoad.Path() + "/Challenge/"));
            using (Stream stream = File.Open(League.FileLoad.Path() + "/Challenge/progression.phlm", FileMode.Create))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(stream, c);
            }
        }

        /// <summary>
        /// Returns null when no progression file has been written yet; the Challenge folder is
        /// created either way.
        /// </summary>
        public static ChallengeWrapper LoadChallengeProgression()
        {
            ChallengeWrapper result = null;

            League.FileLoad.Path();
            Directory.CreateDirectory(Path.Combine(League.FileLoad.Path() + "/Challenge/"));

            if (File.Exists(League.FileLoad.Path() + "/Challenge/progression.phlm"))
            {
                using (Stream stream = File.Open(League.FileLoad.Path() + "/Challenge/progression.phlm", FileMode.Open))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    result = (ChallengeWrapper)bf.Deserialize(stream);

                    stream.Close();
                    stream.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// SaveFile decides where and how this object is written; with auto set, the caller gets
        /// true regardless of what SaveFile.Save returned.
        /// </summary>
        public bool Save(SaveFile saveFile, bool auto)
        {
            Directory.CreateDirectory(Path.Combine(League.FileLoad.Path() + "/Save/"));
            bool result = saveFile.Save(this, auto);

            if(auto)
            {
                result = true;
            }
            return result;
        }

        public void Save(string filename)
        {
            Directory.CreateDirectory(Path.Combine(League.FileLoad.Path() + "/Save/"));
            // Names containing AUTOSAVE, in any letter case, are overwritten without a backup. For
            // other names, an existing name.hlm is renamed to name.hlmbk after any older .hlmbk is
            // deleted, because File.Move fails when the target already exists.
            if (!filename.ToUpper().Contains("AUTOSAVE"))
            {
                if (File.Exists(Path.Combine(League.FileLoad.Path() + "/Save/" + filename + ".hlm")))
                {
                    if (File.Exists(Path.Combine(League.FileLoad.Path() + "/Save/" + filename + ".hlmbk")))
                    { 
                        File.Delete(Path.Combine(League.FileLoad.Path() + "/Save/" + filename + ".hlmbk"));
                    }
                    File.Move(Path.Combine(League.FileLoad.Path() + "/Save/" + filename + ".hlm"), Path.Combine(League.FileLoad.Path() + "/Save/" + filename + ".hlmbk"));
                }
                
            }
            // FileMode.Create truncates any file still at this path, so the new save replaces the
            // whole .hlm content.
            using (FileStream fs = File.Open(Path.Combine(League.FileLoad.Path() + "/Save/" + filename + ".hlm"), FileMode.Create))
            {
                BinaryFormatter bformatter = new BinaryFormatter();
                bformatter.Serialize(fs, this);

                fs.Close();
                fs.Dispose();
            }
        }

        /// <summary>
        /// Makes sure the Challenge folder exists, then saves exactly as Save(SaveFile, bool) does,
        /// including forcing true for autosaves.
        /// </summary>
        public bool SaveChallenge(Challenge challenge, SaveFile savefile, bool auto)
        {
            Directory.CreateDirectory(Path.Combine(League.FileLoad.Path() + "/Challenge/"));
            bool result = savefile.Save(this, auto);

            if (auto)
            {
                result = true;
            }
            return result;
        }

        #endregion

        #region Loading
        /// <summary>
        /// Restores the whole game from either the autosave or the normal dynamic save, as chosen
        /// by auto, then merges in the static per-team history. It always returns an empty string;
        /// failures surface as exceptions.
        /// </summary>
        public static string Load(SaveFile saveFile, bool auto)
        {
            SaveUtil s;
            using (FileStream fs = File.Open(auto ? saveFile.GetDynamicAutoSave() : saveFile.GetDynamicSave(), FileMode.Open))
            {
                
                BinaryFormatter bf = new BinaryFormatter();
                fs.Position = 0;
                fs.Seek(0, SeekOrigin.Begin);
                s = (SaveUtil)bf.Deserialize(fs);

                fs.Close();
                fs.Dispose();
            }

            RookieFactory.NameFileInit();

            League.SeasonDays = s.SeasonDays;
            League.SeasonDayId = s.SeasonDayId;
            League.SeasonStart = s.SeasonStart;
            League.SeasonEnd = s.SeasonEnd;

            // The helper order matters. DayLoad sets League.Year and League.Today, which TeamLoad
            // and StaticLoad read. SkaterLoad fills the skater and goalie lists that TeamLoad
            // passes to Team.Load. ScoutLoad runs after SkaterLoad, so League.MAX_STAFF_CAP ends
            // at the saved MaxStaffCap.
            ConfigLoad(s);
            CapLoad(s);
            DayLoad(s);
            RookieLoad(s);
            RetiredLoad(s);
            SkaterLoad(s);
            ScoutLoad(s);
            CoachLoad(s);

            PickLoad(s);
            TeamLoad(s);
            GameLoad(s);
            DraftLoad(s);
            TrophyLoad(s);
            NotificationLoad(s);
            MiscLoad(s);

            // StaticLoad needs League.Year and the loaded team list, so it runs after DayLoad and
            // TeamLoad.
            StaticLoad(saveFile);
            TournamentLoad(s);
            // Rebuilds the pool of free fake faces: it starts from a copy of the full pack and
            // removes every face id held by a player from GetPlayerList(true), leaving only ids
            // that no listed player has.
            if(League.FakeFacePack != null)
            {
                League.AvailableFakeFacePack = League.FakeFacePack.ToList();

                foreach(var p in League.GetPlayerList(true))
                {
                    if (!string.IsNullOrEmpty(p.FaceId))
                    {
                        League.AvailableFakeFacePack.Remove(p.FaceId);
                    }
                }

            }

            // League.Validate runs only after every field is restored, and the active league is
            // then reset to Major.
            League.SaveFile = saveFile;
            League.Validate();

            League.ActiveLeague = Hockey_Legacy_2.Enumerable.LeagueId.Major;

            return "";

        }

        /// <summary>
        /// Merges past-season team stats from the static save into each team's StatsList. The list
        /// is reversed and each entry is inserted at index 0, which keeps the saved order: entries
        /// A, B, C for one team become C, B, A, and inserting each at the front yields A, B, C
        /// ahead of the existing stats. Only years before League.Year are used, and entries whose
        /// team id does not resolve are dropped.
        /// </summary>
        static void StaticLoad(SaveFile saveFile)
        {
            List<object> saves = null;

            using (FileStream fs = File.Open(saveFile.GetStaticSave(), FileMode.Open))
            {
                BinaryFormatter bf = new BinaryFormatter();
                fs.Position = 0;
                fs.Seek(0, SeekOrigin.Begin);
                saves = (List<object>)bf.Deserialize(fs);
                saves.Reverse();

                fs.Close();
                fs.Dispose();
            }
            
            Team team = null;

            // The foreach casts each element to TeamStats, so any other object in the list throws
            // InvalidCastException. The last found team is reused while consecutive entries share
            // its TeamId, which saves lookups.
            foreach(TeamStats s in saves)
            {
                if (s.Year < League.Year)
                {
                    if (team == null || team.ID != s.TeamId)
                    {
                        team = League.GetTeam(s.TeamId);
                    }
                    if (team != null)
                    {
                        team.StatsList.Insert(0, s);
                    }
                    
                }
            }

            
        }

        /// <summary>
        /// The minimum is derived rather than saved: a cap of 10,000,000 gives (int)(10,000,000 ×
        /// 0.7386f) = 7,386,000.
        /// </summary>
        static void CapLoad(SaveUtil s)
        {
            League.SalaryCap = s.SalaryCap;
            League.SalaryCapMin = (int)(s.SalaryCap*0.7386f);
        }

        /// <summary>
        /// Rebuilds the calendar for the saved year instead of reading it from the save.
        /// </summary>
        static void DayLoad(SaveUtil s)
        {
            League.ShortenedSeason = s.ShortenedSeason;
            League.Expansion = s.Expansion;

            League.DayID = s.DayID;
            League.Year = s.Year;

            League.DayList = new List<Day>();
            // Because the loop runs from a = 0 to numdays inclusive, this makes 365 days, or 366
            // when League.Year + 1 is a leap year, with IDs starting at 0.
            int numdays = 364;

            if (DateTime.IsLeapYear(League.Year + 1))
                numdays += 1;

            for (int a = 0; a <= numdays; a++)
            {
                League.DayList.Add(new Day(a));
            }

            // Shortened seasons drop every day before June 20 (with expansion) or before June 22;
            // First throws if no such date is in the list. After removal, list positions no longer
            // equal day IDs.
            if(League.ShortenedSeason && League.Expansion)
            {
                int end = League.DayList.First(x => x.Date.Month == 6 && x.Date.Day == 20).ID;

                League.DayList.RemoveAll(x => x.ID < (end));
            }
            else if (League.ShortenedSeason)
            {
                int end = League.DayList.First(x => x.Date.Month == 6 && x.Date.Day == 22).ID;

                League.DayList.RemoveAll(x => x.ID < (end));
            }

            // DayID is used as a list position here and on the next step: the first DayID entries
            // are marked simmed, and the entry at position DayID becomes Today, so DayID must be
            // less than the list's length.
            for (int a = 0; a < s.DayID; a++)
            {
                League.DayList[a].Simmed = true;
            }

            League.Today = League.DayList[League.DayID];
        }

        static void RookieLoad(SaveUtil s)
        {
            League.RookieList = s.RookieList;
            League.GeneratedRookieList = s.GeneratedRookieList;
        }

        static void RetiredLoad(SaveUtil s)
        {
            League.RetiredList = s.LongRetiredList;
        }

        static void DraftLoad(SaveUtil s)
        {
            League.DraftItemList = s.DraftItemList;
        }

        static void ScoutLoad(SaveUtil s)
        {
            League.ScoutList = s.ScoutList;
            League.MAX_STAFF_CAP = s.MaxStaffCap;
        }

        static void CoachLoad(SaveUtil s)
        {
            League.CoachList = s.CoachList;
            League.RetiredCoaches = s.RetiredCoaches;
            League.ReorientingCoaches = s.ReorientingCoaches;

            // A null saved list of reorienting coaches is replaced with an empty one, so League
            // always holds a list.
            if(League.ReorientingCoaches == null)
            {
                League.ReorientingCoaches = new List<Coach>();
            }
        }

        static void SkaterLoad(SaveUtil s)
        {
            League.SkaterList = s.SkaterList;
            League.GoalieList = s.GoalieList;
            League.Retired = s.RetiredList;
            League.WatchList = s.WatchList;

            // The same null guard applies to the watch list.
            if(League.WatchList == null)
            {
                League.WatchList = new List<Player>();
            }

            // The staff cap is set from the config here, but ScoutLoad runs next and overwrites it
            // with the saved MaxStaffCap.
            League.MAX_STAFF_CAP = s.GameConfig.StaffCapDisabled ? 80000000 : 7500000;
        }

        /// <summary>
        /// Reattaches the teams to the restored skater and goalie lists, then resolves the user
        /// team by its id.
        /// </summary>
        static void TeamLoad(SaveUtil s)
        {
            League.Leagues = s.Leagues;

            foreach (var team in s.TeamList)
            {
                team.Load(League.SkaterList, League.GoalieList);
            }
            League.TeamList = s.TeamList;
            League.USER_TEAM = s.UserTeam;
            League.UserTeam = League.GetTeam(League.USER_TEAM);

            if (s.GameConfig.MinorLeague)
            {
                foreach (var team in s.MinorTeamList)
                {
                    team.Load(League.SkaterList, League.GoalieList);
                }
                League.MinorTeamList = s.MinorTeamList;
            }
            else
            {
                League.MinorTeamList = null;
            }

            // During the offseason, any major-league team missing either of its first two goalie
            // slots gets fresh lines from BestLines.
            if(League.Today.Offseason)
                foreach(var team in s.TeamList)
                {
                    if (team.LineUp.GetGoalies()[0] == null || team.LineUp.GetGoalies()[1] == null)
                    {
                        team.LineUp.BestLines(true, true, true);
                    }
                }
            
            // The user's minor team is the minor team whose ID equals the user team's Affiliate;
            // First throws if none matches.
            if(s.GameConfig.MinorLeague)
            {
                League.MinorUserTeam = League.MinorTeamList.First(x => x.ID == League.UserTeam.Affiliate);
                League.MINOR_TEAM = League.MinorUserTeam.ID;
            }
           
        }

        static void PickLoad(SaveUtil s)
        {
            League.PickList = s.PickList;
        }

        static void NotificationLoad(SaveUtil s)
        {
            League.Notifications = s.NotificationList;
        }

        static void TournamentLoad(SaveUtil s)
        {
            League.Tournaments = s.Tournaments;

            foreach(var tournament in League.Tournaments)
            {
                tournament.Load();
            }
        }

        /// <summary>
        /// Replaces the game list with new Game objects built from the saved wrappers, in saved
        /// order.
        /// </summary>
        static void GameLoad(SaveUtil s)
        {
            League.GameList = new List<Game>();

            foreach (SaveGame g in s.Games)
            {
                League.GameList.Add(g.Load(null));
            }
        }

        /// <summary>
        /// Fill runs only after the saved trophy list has been restored.
        /// </summary>
        static void TrophyLoad(SaveUtil s)
        {
            TrophyManagement.TrophyList = s.TrophiesList;
            TrophyManagement.Fill();
        }

        /// <summary>
        /// Restores the challenge, playoffs, news, trade and status fields. MajorPlayoffs.Load is
        /// always called, so the saved MajorPlayoffs must not be null; MinorPlayoffs loads only
        /// when a minor league is enabled.
        /// </summary>
        static void MiscLoad(SaveUtil s)
        {
            League.Challenge = s.Challenge;
            
            if(League.Challenge != null)
            {
                League.Challenge.Load();
            }

            League.MajorPlayoffs = s.MajorPlayoffs;
            League.MinorPlayoffs = s.MinorPlayoffs;
            
            News.LoadNews(s.NewsList);
            League.LotteryDone = s.LotteryDone;
            League.DraftDone = s.DraftDone;
            League.RetirementDone = s.RetirementDone;
            League.ContractAnswer = s.ContractAnswer;
            League.TradeHistory = s.TradeHistory;
            League.Manager = s.Manager;
            League.MajorPlayoffs.Load();

            if (s.GameConfig.MinorLeague)
            {
                League.MinorPlayoffs.Load();
            }

            League.ThisMonthTradeOffer = s.TradeOffer;

            League.GameOver = s.GameOver;

            // A null PreviousStatusInfo or SeasonRecordHolder is replaced with an empty instance,
            // so League never holds null for either.
            if(s.PreviousStatusInfo == null)
            {
                s.PreviousStatusInfo = new List<string[]>();
            }
            League.PreviousStatusInfo = s.PreviousStatusInfo;

            League.MAX_COACH_TOTAL = s.MaxCoachTotal;
            League.SeasonRecordHolder = s.SeasonRecordHolder;
            if(League.SeasonRecordHolder == null)
            {
                League.SeasonRecordHolder = new SeasonRecordHolder();
            }
        }

        static void ConfigLoad(SaveUtil s)
        {
            League.GameConfig = s.GameConfig;
        }
        #endregion

        #region Misc
        public static void Close(string filename)
        {
        }

        /// <summary>
        /// Opening with FileMode.Append creates an empty file when the path does not exist, and the
        /// using block closes it at once; existing files are left untouched.
        /// </summary>
        public static void CreateFile(string path)
        {
            if (!File.Exists(path))
            {
                using (FileStream fs = File.Open(path, FileMode.Append))
                {

                }
            }
        }
        #endregion
    }
}
