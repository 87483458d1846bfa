/*
 * Builds the league's in-memory state from the active roster's semicolon-separated text files:
 * players, teams, career stats, rookies, jerseys, retired numbers and the season schedule.
 * LoadPlayers2 has to run before LoadTeams, because each team is built from the skaters and
 * goalies in SkaterList and GoalieList whose TeamID matches its id. LoadTeams then chains into
 * LoadCustomTeams, LoadJersey (which calls LoadCustomJersey) and LoadRetiredJerseys, in that
 * order. LoadGame maps schedule slots onto a given team list, and LoadStats refills career stats
 * and reports the first line it could not parse.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Trophies;
using HLMCore.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Hockey_Legacy_2.Model {
    public static partial class League {

        /// <summary>
        /// Reads the schedule file that matches the league size and adds one season Game per row
        /// dated today or later. Each row holds a date, a home slot and an away slot. A slot is a
        /// division code followed by a 1-based digit, resolved against that division's teams sorted
        /// by their Random value. For example, "ATL3" picks atl[2], the third team of division 1 in
        /// Random order.
        /// </summary>
        public static void LoadGame(List<Team> teamsList) {
            // Existing games are kept and new ones are appended, so SeasonStart and SeasonEnd
            // below span every game in the list, not just the ones read here.
            if (GameList == null) {
                GameList = new List<Game>();
            }
            StreamReader stream = null;
            // The league size is taken from TeamList, while the division lists are built from the
            // teamsList argument.
            if (TeamList.Count == 31) {
                stream = new StreamReader(FileLoad.LoadGames31());
            }
            else if (TeamList.Count == 32) {
                stream = new StreamReader(FileLoad.LoadGames32());
            }
            // Sorting each division by Random decides which real team fills each numbered slot in
            // the fixed schedule. The same file therefore yields different matchups depending on
            // those values.
            List<Team> atl = teamsList.Where(x => x.Division == 1).OrderBy(x => x.Random).ToList();
            List<Team> met = teamsList.Where(x => x.Division == 0).OrderBy(x => x.Random).ToList();
            List<Team> pac = teamsList.Where(x => x.Division == 2).OrderBy(x => x.Random).ToList();
            List<Team> cen = teamsList.Where(x => x.Division == 3).OrderBy(x => x.Random).ToList();
            while (!stream.EndOfStream) {
                string line = stream.ReadLine();
                string[] splits = line.Split(';');
                string[] dater = splits[0].Split('-');
                int year = Convert.ToInt32(dater[0]);
                // Rows stamped with the two fixed schedule years are moved onto the league's
                // current Year and the year after it, so one file can serve any season.
                if (year == 2020) {
                    year = Year + 1;
                }
                if (year == 2019) {
                    year = Year;
                }
                int month = Convert.ToInt32(dater[1]);
                int day = Convert.ToInt32(dater[2]);
                string home = splits[1];
                string away = splits[2];
                // Only the last character of the slot code is read as the team number, so a
                // division can use at most nine slots.
                int awayteam = Convert.ToInt16(splits[2][splits[2].Length - 1].ToString());
                int hometeam = Convert.ToInt16(splits[1][splits[1].Length - 1].ToString());
                Team homeTeamObj = null;
                Team awayTeamObj = null;
                if (home.Contains("ATL")) {
                    homeTeamObj = atl[hometeam - 1];
                }
                else if (home.Contains("MET")) {
                    homeTeamObj = met[hometeam - 1];
                }
                else if (home.Contains("PAC")) {
                    homeTeamObj = pac[hometeam - 1];
                }
                else if (home.Contains("CEN")) {
                    homeTeamObj = cen[hometeam - 1];
                }
                if (away.Contains("ATL")) {
                    awayTeamObj = atl[awayteam - 1];
                }
                else if (away.Contains("MET")) {
                    awayTeamObj = met[awayteam - 1];
                }
                else if (away.Contains("PAC")) {
                    awayTeamObj = pac[awayteam - 1];
                }
                else if (away.Contains("CEN")) {
                    awayTeamObj = cen[awayteam - 1];
                }
                // Games dated before League.Today are skipped, so loading mid-season does not
                // recreate games already past.
                if (new DateTime(year, month, day).Date >= League.Today.Date.Date) {
                    GameList.Add(new Game(awayTeamObj, homeTeamObj, false,
                        new DateTime(year, month, day), StatType.Season, true));
                }
            }
            stream.Close();
            SeasonStart = GameList.Min(x => x.Date);
            SeasonEnd = GameList.Max(x => x.Date);
            // The day count is inclusive of both ends. For example, a first and last game three
            // days apart gives 3 + 1 = 4 season days.
            League.SeasonDays = (int)(SeasonEnd - SeasonStart).TotalDays + 1;
        }

        /// <summary>
        /// Refreshes the asking contract of every skater and goalie currently on the UFA_TEAM_ID
        /// team. Each loop runs over a ToList snapshot taken before any call is made.
        /// </summary>
        public static void LoadSave() {
            foreach (Skater skater in SkaterList.Where(x => x.TeamID == UFA_TEAM_ID).ToList()) {
                skater.GetAskContract();
            }
            foreach (var goalie in GoalieList.Where(x => x.TeamID == UFA_TEAM_ID).ToList()) {
                goalie.GetAskContract();
            }
        }

        /// <summary>
        /// Replaces GeneratedRookieList with the rookies read from the roster's rookie file, one
        /// per non-empty line. Columns 19 and 20 are optional: the random value defaults to 1, and
        /// the stored motivation defaults to the enum value 3.
        /// </summary>
        public static void LoadRookies() {
            GeneratedRookieList = new List<Rookie>();
            var loc = ActiveRoster.GetRookies();
            StreamReader stream = new StreamReader(loc);
            while (!stream.EndOfStream) {
                string line = stream.ReadLine();
                // Blank lines are skipped here, while every other line must have at least the 19
                // required columns or a conversion or index error stops the load.
                if (line != "") {
                    string[] splits = line.Split(';');
                    int rid = Convert.ToInt32(splits[0]);
                    string firstName = splits[1];
                    string lastName = splits[2];
                    int number = Convert.ToInt16(splits[3]);
                    int weight = Convert.ToInt32(splits[4]);
                    int desyear = Convert.ToInt32(splits[5]);
                    int desmonth = Convert.ToInt32(splits[6]);
                    int desday = Convert.ToInt32(splits[7]);
                    Position pos = GetPositionFromString(splits[8]);
                    Handed hand = GetHandedFromChar(Convert.ToChar(splits[9]));
                    Country c = Conv.GetCountryFromShort(splits[10]);
                    int skating = Convert.ToInt16(splits[11]);
                    // Column 12 is read through the MIN_FOWARD constant rather than a literal.
                    int shooting = Convert.ToInt16(splits[MIN_FOWARD]);
                    Potential pot = GetPotFromInt(Convert.ToInt32(splits[13]));
                    Motivation motiv = GetMotFromInt(Convert.ToInt32(splits[14]));
                    PlayerType type = GetTypeFromInt(Convert.ToInt32(splits[15]));
                    DraftClass draftClass = (DraftClass)Convert.ToInt32(splits[16]);
                    int height = Convert.ToInt32(splits[17]);
                    int age = Convert.ToInt32(splits[18]);
                    int rand = splits.Length >= 20 ? Convert.ToInt32(splits[19]) : 1;
                    // The file stores this motivation one lower than the enum, so a stored 1
                    // becomes (Motivation)2.
                    Motivation realMotiv = (Motivation)(splits.Length >= 21 ? Convert.ToInt32(splits[20]) + 1 : 3);
                    // Goalies are always given the HYB type, whatever column 15 says.
                    if (pos == Position.G) {
                        type = PlayerType.HYB;
                    }
                    Rookie rookie = new Rookie(rid, firstName, lastName, pos, hand, pot, motiv, type, skating, shooting, number, weight, c, draftClass, new DateTime(desyear, desmonth, desday), height, (float)age, height, rand, realMotiv);
                    GeneratedRookieList.Add(rookie);
                }
            }
            stream.Close();
            stream.Dispose();
        }

        /// <summary>
        /// Rebuilds SkaterList and GoalieList from the roster's player file, one player per line
        /// with at least 26 columns. Any rows whose contract has run out are then rewritten.
        /// Depending on age and the RFA flag, a player gets a placeholder RFA contract, a one-year
        /// unsigned contract, moves to UFA_TEAM_ID, or has contract length set to 0. Because TeamID
        /// can change here, LoadTeams must run after this to see the final rosters.
        /// </summary>
        public static void LoadPlayers2() {
            SkaterList = new List<Skater>();
            GoalieList = new List<Goalie>();
            var loc = ActiveRoster.GetPlayers();
            StreamReader stream = new StreamReader(loc);
            while (!stream.EndOfStream) {
                string line = stream.ReadLine();
                string[] splits = line.Split(';');
                int id = Convert.ToInt32(splits[0]);
                string firstName = splits[1];
                string lastName = splits[2];
                int number = Convert.ToInt16(splits[3]);
                int weight = Convert.ToInt32(splits[4]);
                int desyear = Convert.ToInt32(splits[5]);
                int desmonth = Convert.ToInt32(splits[6]);
                int desday = Convert.ToInt32(splits[7]);
                int headshot = Convert.ToInt32(splits[8]);
                int interior = Convert.ToInt32(splits[9]);
                int play = Convert.ToInt32(splits[10]);
                Position pos = GetPositionFromString(splits[11]);
                Handed hand = GetHandedFromChar(Convert.ToChar(splits[MIN_FOWARD]));
                int height = Convert.ToInt16(splits[13]);
                int teamID = Convert.ToInt16(splits[14]);
                Country c = Conv.GetCountryFromShort(splits[15]);
                int skating = Convert.ToInt16(splits[16]);
                int shooting = Convert.ToInt16(splits[17]);
                Potential pot = GetPotFromInt(Convert.ToInt32(splits[18]));
                Motivation motiv = GetMotFromInt(Convert.ToInt32(splits[19]));
                int age = Convert.ToInt16(splits[20]);
                // The contract value is read from column 22 and the years from column 21, so the
                // two columns are in the reverse of the read order.
                int contractValue = Convert.ToInt32(splits[22]);
                int contractYears = Convert.ToInt16(splits[21]);
                PlayerType type = GetTypeFromInt(Convert.ToInt32(splits[23]));
                int start = Convert.ToInt16(splits[24]);
                // Maps the start flag to a season count: 0 gives 3, 1 gives 2, and any other value
                // gives 1.
                int AHLSeason;
                if (start == 0) {
                    AHLSeason = 3;
                }
                else if (start == 1)
                    AHLSeason = 2;
                else AHLSeason = 1;
                int birthPlace = Convert.ToInt32(splits[25]);
                // Like in rookies, the optional column 26 is stored one lower than the enum. When
                // it is missing, the value falls back to (Motivation)3.
                var realMot = (Motivation)(splits.Length >= 27 ? Convert.ToInt32(splits[26]) + 1 : 3);

                // Any decoded value outside High, Low and Medium, including out-of-range file
                // values, is clamped to Medium.
                switch (realMot) {
                    case Motivation.High:
                    case Motivation.Low:
                    case Motivation.Medium:
                        break;
                    default:
                        realMot = Motivation.Medium;
                        break;
                }
                if (pos != Position.G) {
                    Contract contract = new Contract(teamID, contractValue, contractYears, true, age);
                    Skater skater = new Skater(id, teamID, firstName, lastName, pos, hand, pot, motiv, type, skating,
                        shooting, 0, contract, new DateTime(desyear, desmonth, desday), new int[] { headshot, interior, play, height }, new List<Trophy>(), number, weight, c, AHLSeason, birthPlace, realMot);
                    // Existence is checked with GetFace(id, false), but the value stored is
                    // GetFace(id, true).
                    if (File.Exists(ActiveRoster.GetFace(skater.ID, false))) {
                        skater.FacePath = ActiveRoster.GetFace(skater.ID, true);
                    }
                    // The skater is added before its contract is adjusted. The adjustments below
                    // change the same object, so the list sees them.
                    SkaterList.Add(skater);
                    // This first case is for an expired contract where either the value is 0, or
                    // the value is non-negative and the player is flagged RFA. Players aged 21 or
                    // over get QA and a 1/1 contract set to RFA. Younger players get an unsigned
                    // one-year 1,000,000 contract.
                    if ((contractValue == 0 && contract.Lenght <= 0) || (contract.Lenght <= 0 && contractValue >= 0 && skater.RFA)) {
                        if (skater.Age >= 21) {
                            skater.QA = true;
                            skater.Contract = new Contract(teamID, 1, 1);
                            skater.Contract.SetToRFA();
                        }
                        else {
                            skater.Contract = new Contract(teamID, 1000000, 1, true, 1017);
                            skater.ContractType = ContractType.Unsigned;
                        }
                    }
                    else if ((contract.Lenght <= 0) && contractValue >= -1) {
                        if (!skater.RFA) {
                            skater.TeamID = UFA_TEAM_ID;
                        }
                        else {
                            contract.Lenght = 0;
                        }
                    }
                }
                else {
                    Contract contract = new Contract(teamID, contractValue, contractYears, true, age);
                    // Goalies ignore the handedness, type and motivation columns: they are always
                    // built as left-handed with Motivation.Medium.
                    Goalie goalie = new Goalie(id, teamID, firstName, lastName, Position.G, Handed.L, pot, motiv, skating, 0,
                        contract, new DateTime(desyear, desmonth, desday), new int[] { headshot, interior, play, height }, new List<Trophy>(), number, weight, c, AHLSeason, birthPlace, Motivation.Medium);
                    if (File.Exists(ActiveRoster.GetFace(goalie.ID, false))) {
                        goalie.FacePath = ActiveRoster.GetFace(goalie.ID, true);
                    }
                    GoalieList.Add(goalie);
                    // This mirrors the skater contract rules above, applied to the goalie.
                    if ((contractValue == 0 && contract.Lenght <= 0) || (contract.Lenght <= 0 && contractValue >= 0 && goalie.RFA)) {
                        if (goalie.Age >= 21) {
                            goalie.QA = true;
                            goalie.Contract = new Contract(teamID, 1, 1);
                            goalie.Contract.SetToRFA();
                        }
                        else {
                            goalie.Contract = new Contract(teamID, 1000000, 1, true, 1017);
                            goalie.ContractType = ContractType.Unsigned;
                        }
                    }
                    else if (contract.Lenght <= 0 && contractValue >= -1) {
                        if (!goalie.RFA) {
                            goalie.TeamID = UFA_TEAM_ID;
                        }
                        else {
                            contract.Lenght = 0;
                        }
                    }
                }
            }
            stream.Close();
            stream.Dispose();
        }

        /// <summary>
        /// Clears every player's career stats and reloads them from the roster stats file, or from
        /// forcePath when it is not empty. Nothing is read when the roster has no stats and no path
        /// is forced. It returns -1 when the whole file loads or nothing is read. If a line fails,
        /// it returns that line's 0-based index, so a bad third line returns 2. Rows before the
        /// failure stay loaded.
        /// </summary>
        public static int LoadStats(string forcePath = "") {

            // inc is raised before each line is read, so it always equals the index of the line
            // being processed.
            int inc = -1;
            if (ActiveRoster.HasStats || forcePath != "") {
                foreach (Skater tosc in SkaterList.Where(x => x != null)) {
                    tosc.CareerStats?.Clear();
                }
                foreach (Goalie tosc in GoalieList.Where(x => x != null)) {
                    tosc.CareerStats?.Clear();
                }

                StreamReader stream = new StreamReader(forcePath == "" ? ActiveRoster.GetStats() : forcePath);

                Skater tempS = null;
                Goalie tempG = null;

                while (!stream.EndOfStream) {
                    try {
                        inc++;
                        string line = stream.ReadLine();
                        string[] splits = line.Split(';');
                        // Column 1 is 0 for skaters and anything else for goalies. Column 0 is 1
                        // for regular season and anything else for playoffs.
                        bool isSkater = Convert.ToInt16(splits[1]) == 0;
                        bool isRegularSeason = Convert.ToInt16(splits[0]) == 1;
                        int playerId = Convert.ToInt32(splits[2]);
                        int year = Convert.ToInt32(splits[3]);
                        int teamid = Convert.ToInt32(splits[4]);
                        int divId = Convert.ToInt32(splits[5]);

                        // Two team ids from the file are rewritten to other ids before the lookup.
                        if (teamid == 11) {
                            teamid = 52;
                        }
                        else if (teamid == 27) {
                            teamid = 53;
                        }

                        // Rows whose team is not in TeamList are skipped silently, so stats for
                        // minor or custom teams are dropped.
                        Team tSelected = TeamList.FirstOrDefault(y => y.ID == teamid);
                        if (tSelected != null) {
                            if (isSkater) {
                                // The last player found is cached, so consecutive rows for the
                                // same player reuse it instead of searching the whole list again.
                                if (tempS == null || tempS.ID != playerId) {
                                    tempS = SkaterList.FirstOrDefault(y => y.ID == playerId);
                                }
                                if (tempS != null) {
                                    int gp = Convert.ToInt32(splits[6]);
                                    int goal = Convert.ToInt32(splits[7]);
                                    int assist = Convert.ToInt32(splits[8]);
                                    int mins = Convert.ToInt32(splits[9]);
                                    int plusMinus = Convert.ToInt32(splits[10]);
                                    int penMs = 0;
                                    // Penalty minutes are optional and default to 0 when the row
                                    // has only 11 columns.
                                    if (splits.Length > 11) {
                                        penMs = Convert.ToInt32(splits[11]);
                                    }
                                    Stats stats = new Stats(LeagueId.Major, isRegularSeason ? StatType.Season : StatType.Playoffs, divId, gp, goal, mins, plusMinus, year, tSelected.ID, assist, penMs, playerId);
                                    tempS.CareerStats.Add(stats);
                                }
                            }
                            else {
                                if (tempG == null || tempG.ID != playerId) {
                                    tempG = GoalieList.FirstOrDefault(y => y.ID == playerId);
                                }
                                if (tempG != null) {
                                    int gp = Convert.ToInt32(splits[6]);
                                    int win = Convert.ToInt32(splits[7]);
                                    int otLosses = Convert.ToInt32(splits[8]);
                                    // Column 9 holds a total that includes wins, so losses are
                                    // that total minus wins. For example, a total of 50 with 30
                                    // wins gives 20 losses.
                                    int losses = Convert.ToInt32(splits[9]) - win;
                                    // The value passed after losses is column 5 times 60.
                                    Stats stats = new Stats(LeagueId.Major, isRegularSeason ? StatType.Season : StatType.Playoffs, divId, gp, win, losses, divId * 60, otLosses, year, tSelected.ID, playerId);
                                    tempG.CareerStats.Add(stats);
                                }
                            }
                        }
                    }
                    catch (Exception) {
                        stream.Close();
                        return inc;
                    }
                }
                stream.Close();
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Assigns each line of the roster's jersey file to the TeamList team with the matching
        /// TeamId. Custom jerseys are applied afterwards, so they override these.
        /// </summary>
        public static void LoadJersey() {
            var loc = ActiveRoster.GetJerseys();
            StreamReader stream = new StreamReader(loc);
            while (!stream.EndOfStream) {
                Jersey jerseyOBJ = new Jersey(stream.ReadLine());
                // First needs a matching team, so a jersey for a team that is not in TeamList
                // stops the load with an exception.
                TeamList.First(x => x.ID == jerseyOBJ.TeamId).Jersey = jerseyOBJ;
            }
            stream.Close();
            LoadCustomJersey();
        }

        /// <summary>
        /// Adds each retired number from the custom file to its team, looked up first in TeamList
        /// and then in CustomTeamList. Numbers with no matching team are dropped.
        /// </summary>
        public static void LoadRetiredJerseys() {
            if (ActiveRoster.HasCustomRetired) {
                var loc = ActiveRoster.GetCustomRetired();
                StreamReader stream = new StreamReader(loc);
                while (!stream.EndOfStream) {
                    RetiredNumber retiredOBJ = new RetiredNumber(stream.ReadLine());
                    Team teamObj = TeamList.FirstOrDefault(x => x.ID == retiredOBJ.TeamId);
                    if (teamObj == null) {
                        teamObj = CustomTeamList.FirstOrDefault(x => x.ID == retiredOBJ.TeamId);
                    }
                    if (teamObj != null) {
                        teamObj.RetiredNumbers.Add(retiredOBJ);
                    }
                }
                stream.Close();
            }
        }

        /// <summary>
        /// Overrides team jerseys with the custom jersey file when the roster has one. It searches
        /// TeamList before CustomTeamList and ignores jerseys whose team exists in neither.
        /// </summary>
        public static void LoadCustomJersey() {
            if (ActiveRoster.HasCustomJerseys) {
                var loc = ActiveRoster.GetCustomJerseys();
                StreamReader stream = new StreamReader(loc);
                while (!stream.EndOfStream) {
                    String st = stream.ReadLine();
                    Jersey jerseyOBJ = new Jersey(st);
                    Team tOBJ = TeamList.FirstOrDefault(y => y.ID == jerseyOBJ.TeamId);
                    if (tOBJ == null) {
                        tOBJ = CustomTeamList.FirstOrDefault(y => y.ID == jerseyOBJ.TeamId);
                    }
                    if (tOBJ != null) {
                        tOBJ.Jersey = jerseyOBJ;
                    }
                }
                stream.Close();
            }
        }

        /// <summary>
        /// Rebuilds the major and minor team lists from the roster's team file, attaching the
        /// already-loaded players by TeamID. It then adds ten fixed international teams with ids
        /// -10 to -19. Finally it applies custom teams, jerseys and retired numbers, in that order.
        /// Jerseys are loaded after custom teams so they land on any team objects the custom pass
        /// has replaced.
        /// </summary>
        public static void LoadTeams() {
            TeamList = new List<Team>();
            MinorTeamList = new List<Team>();
            var loc = ActiveRoster.GetTeams();
            StreamReader stream = new StreamReader(loc);
            while (!stream.EndOfStream) {
                string line = stream.ReadLine();
                string[] splits = line.Split(';');
                // The file flag is inverted: 1 becomes LeagueId value 0, which goes into TeamList,
                // and every other value becomes 1, which goes into MinorTeamList.
                int isMajor = Convert.ToInt32(splits[0]) == 1 ? 0 : 1;
                int id = Convert.ToInt32(splits[1]);
                string name = splits[2];
                string acronym = splits[3];
                string fullName = splits[4];
                int division = Convert.ToInt16(splits[5]);
                int conference = Convert.ToInt16(splits[6]);
                int income = Convert.ToInt16(splits[7]);
                // Rosters are snapshots of the player lists at this moment, so players loaded or
                // moved later do not appear here automatically.
                List<Skater> skaters = SkaterList.Where(x => x.TeamID == id).ToList();
                List<Goalie> goalie = GoalieList.Where(x => x.TeamID == id).ToList();
                Team team = new Team((LeagueId)isMajor, income, id, name, acronym, fullName, false, skaters, goalie, new TeamStats(StatType.Season, id), new List<Trophy>(), division, conference, splits[8], splits[9], splits[10]);
                // A logo is set only when the file exists. Otherwise the team keeps whatever the
                // constructor gave it.
                if (File.Exists(ActiveRoster.GetLogo(team.ID))) {
                    team.Logo = ActiveRoster.GetLogo(team.ID);
                }
                if (isMajor == 0) {
                    TeamList.Add(team);
                }
                else {
                    MinorTeamList.Add(team);
                }
            }
            stream.Close();
            InternationalTeams = new List<Team>();
            // International teams use negative ids, so they cannot clash with file teams. They
            // start with empty rosters and stats.
            InternationalTeams.Add(new Team(LeagueId.International,
                -1, -10, "Canada", "CAN", "", false,
                new List<Skater>(), new List<Goalie>(),
                new TeamStats(StatType.Season, -10), new List<Trophy>(), 0, 1,
                "#c20000", "#111111", "#000000", false, false, true));
            InternationalTeams.Add(new Team(LeagueId.International,
                -1, -11, "United States", "USA", "", false,
                new List<Skater>(), new List<Goalie>(),
                new TeamStats(StatType.Season, -11), new List<Trophy>(), 0, 1,
                "#0e1542", "#ffffff", "#a43139", false, false, true));
            InternationalTeams.Add(new Team(LeagueId.International,
                -1, -12, "Finland", "FIN", "", false,
                new List<Skater>(), new List<Goalie>(),
                new TeamStats(StatType.Season, -12), new List<Trophy>(), 1, 1,
                "#001153", "#ffffff", "#ffffff", false, false, true));
            InternationalTeams.Add(new Team(LeagueId.International,
                -1, -13, "Sweden", "SWE", "", false,
                new List<Skater>(), new List<Goalie>(),
                new TeamStats(StatType.Season, -13), new List<Trophy>(), 1, 1,
                "#004078", "#f7cd46", "#f7ce46", false, false, true));
            InternationalTeams.Add(new Team(LeagueId.International,
                -1, -14, "Russia", "RUS", "", false,
                new List<Skater>(), new List<Goalie>(),
                new TeamStats(StatType.Season, -14), new List<Trophy>(), 0, 1,
                "#c20000", "#103ba0", "#ffffff", false, false, true));
            InternationalTeams.Add(new Team(LeagueId.International,
                -1, -15, "Czech Republic", "CZE", "", false,
                new List<Skater>(), new List<Goalie>(),
                new TeamStats(StatType.Season, -15), new List<Trophy>(), 1, 1,
                "#001f51", "#ffffff", "#c63028", false, false, true));
            InternationalTeams.Add(new Team(LeagueId.International,
                -1, -16, "Switzerland", "CHE", "", false,
                new List<Skater>(), new List<Goalie>(),
                new TeamStats(StatType.Season, -16), new List<Trophy>(), 0, 1,
                "#c20000", "#ffffff", "#ffffff", false, false, true));
            InternationalTeams.Add(new Team(LeagueId.International,
                -1, -17, "Slovakia", "SVK", "", false,
                new List<Skater>(), new List<Goalie>(),
                new TeamStats(StatType.Season, -17), new List<Trophy>(), 0, 1,
                "#001f51", "#db3832", "#ffffff", false, false, true));
            InternationalTeams.Add(new Team(LeagueId.International,
                -1, -18, "Germany", "DEU", "", false,
                new List<Skater>(), new List<Goalie>(),
                new TeamStats(StatType.Season, -18), new List<Trophy>(), 1, 1,
                "#f8ce46", "#cb291d", "#000000", false, false, true));
            InternationalTeams.Add(new Team(LeagueId.International,
                -1, -19, "Denmark", "DNK", "", false,
                new List<Skater>(), new List<Goalie>(),
                new TeamStats(StatType.Season, -19), new List<Trophy>(), 1, 1,
                "#C60C30", "#000000", "#000000", false, false, true));
            // CustomTeamList is reset before LoadCustomTeams, because that method both adds to it
            // and searches it for replacements.
            CustomTeamList = new List<Team>();
            LoadCustomTeams();
            LoadJersey();
            LoadRetiredJerseys();
        }

        /// <summary>
        /// Reads the roster's custom team file, when present, and merges each team by id. Each
        /// entry replaces a same-id team in TeamList (for major teams) or MinorTeamList (for all
        /// others). Failing that, it replaces or appends in CustomTeamList. A replaced team is a
        /// new object with a roster rebuilt from the current player lists.
        /// </summary>
        public static void LoadCustomTeams() {
            if (ActiveRoster.HasCustomTeams) {
                var loc = ActiveRoster.GetCustomTeams();
                StreamReader stream = new StreamReader(loc);
                while (!stream.EndOfStream) {
                    string line = stream.ReadLine();
                    string[] splits = line.Split(';');
                    var leagueValue = Convert.ToInt32(splits[0]);
                    // League value 1 maps to LeagueId 0, -1 maps to International, and any other
                    // value maps to Minor.
                    LeagueId isMajor = (LeagueId)(leagueValue == 1 ? 0 : leagueValue == -1 ? LeagueId.International : LeagueId.Minor);
                    int id = Convert.ToInt32(splits[1]);
                    // Any id at or above CUSTOM_TEAM_MIN_IDS is forced to the Custom league,
                    // whatever the file says. Such a team takes the non-major path below.
                    if (isMajor != LeagueId.Custom && id >= CUSTOM_TEAM_MIN_IDS) {
                        isMajor = LeagueId.Custom;
                    }
                    string name = splits[2];
                    string acronym = splits[3];
                    string fullName = splits[4];
                    int division = Convert.ToInt16(splits[5]);
                    int conference = Convert.ToInt16(splits[6]);
                    int income = Convert.ToInt16(splits[7]);
                    List<Skater> skaters = SkaterList.Where(x => x.TeamID == id).ToList();
                    List<Goalie> goalie = GoalieList.Where(x => x.TeamID == id).ToList();
                    Team team = new Team(isMajor, income, id, name, acronym, fullName, false, skaters, goalie, new TeamStats(StatType.Season, id), new List<Trophy>(), division, conference, splits[8], splits[9], splits[10]);
                    if (File.Exists(ActiveRoster.GetLogo(team.ID))) {
                        team.Logo = ActiveRoster.GetLogo(team.ID);
                    }
                    if (isMajor == LeagueId.Major) {
                        // IndexOf on the FirstOrDefault result gives -1 when no team has this id,
                        // which drives the fallback to CustomTeamList.
                        int foundIn = TeamList.IndexOf(TeamList.FirstOrDefault(x => x.ID == id));

                        if (foundIn == -1) {
                            foundIn = CustomTeamList.IndexOf(CustomTeamList.FirstOrDefault(x => x.ID == id));
                            if (foundIn == -1) {
                                CustomTeamList.Add(team);
                            }
                            else {
                                CustomTeamList[foundIn] = team;
                            }
                        }
                        else {
                            // Replacing the list entry leaves other references to the old team
                            // object pointing at stale data. LoadTeams avoids this by loading
                            // jerseys and retired numbers only after this pass.
                            TeamList[foundIn] = team;
                        }

                    }
                    else {
                        // Minor, international and custom entries are merged against MinorTeamList
                        // first, so a custom team that reuses a minor team's id replaces it.
                        int foundIn = MinorTeamList.IndexOf(MinorTeamList.FirstOrDefault(x => x.ID == id));

                        if (foundIn == -1) {
                            foundIn = CustomTeamList.IndexOf(CustomTeamList.FirstOrDefault(x => x.ID == id));
                            if (foundIn == -1) {
                                CustomTeamList.Add(team);
                            }
                            else {
                                CustomTeamList[foundIn] = team;
                            }
                        }
                        else {
                            MinorTeamList[foundIn] = team;
                        }
                    }
                }
                stream.Close();
            }
        }
    }
}
