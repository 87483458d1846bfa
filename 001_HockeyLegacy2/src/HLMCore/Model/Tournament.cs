/*
 * Runs one yearly international tournament, World Juniors or World Cup, on top of the league
 * calendar. The constructor copies the league's international teams, ChangeStatus(Started) builds
 * rosters and schedules a round robin inside each conference, and PlayGame, called each day, sims
 * that day's games and hands each result to UpdateTournamentProgress. Once no unsimmed game
 * remains, that method closes the round, either cutting the preliminary standings or scheduling
 * the next knockout round, until one team is left and medals, trophies, season ranks and
 * notifications are written. Games and the knockout references are not serialized, so Save runs
 * before serialization and Load after it to rebuild them from SaveGames.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Trophies;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HLMCore.Model
{
    [Serializable]
    public class Tournament
    {
        /// <summary>
        /// Not serialized; Save copies each game into SaveGames and Load rebuilds this list from
        /// them.
        /// </summary>
        [NonSerialized] public List<Hockey_Legacy_2.Model.Game> Games;
        public List<SaveGame> SaveGames;

        #region BASIC_PROPERTIES
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        public TournamentType Type { get; set; }
        public TournamentStatus Status { get; set; }
        public List<Team> Teams { get; set; }
        /// <summary>
        /// Winner, Looser and Bronze are appended to once per edition and Reset does not clear
        /// them, so their last entry is the current edition's medallist, which is what
        /// ChangeStatus(Ended) reads with Last().
        /// </summary>
        public List<Team> Winner { get; set; }
        public List<Team> Looser { get; set; }
        public List<Team> Bronze { get; set; }
        public Player MVP { get; set; }
        public int Relegate { get; set; }
        public int ConferenceCount { get; set; }
        public List<string> ConferenceNames { get; set; }
        public StatType StatType { get; set; }
        public bool HasMedal { get; set; }
        public bool HasRelegation { get; set; }
        /// <summary>
        /// Number of top teams per conference that leave the preliminary round, stored by
        /// SetPreliminaryGames and read back when that round ends.
        /// </summary>
        private int PreliminaryWinningPerDivision { get; set; }
        /// <summary>
        /// Day offset from StartDate for the next scheduled game; SetPreliminaryGames resets it to
        /// 1 per conference and every knockout game takes the next value, so each knockout game
        /// gets its own day.
        /// </summary>
        private int DayCount { get; set; }
        /// <summary>
        /// Hour offset added to preliminary games, one higher per conference, so conferences
        /// sharing the same day offsets play at different hours.
        /// </summary>
        private int HourCount { get; set; }
        public bool IsEnded { get; set; }

        /// <summary>
        /// Knockout references are not serialized; Load finds them again by their GameDescription
        /// text.
        /// </summary>
        [NonSerialized] private Game BronzeGame;
        [NonSerialized] private Game GoldGame;

        [NonSerialized] private List<Game> SemiFinals;

        /// <summary>
        /// Every rostered player of the tournament, filled when it starts; Load relinks team
        /// rosters to these lists and SetMVP ranks the skaters.
        /// </summary>
        private List<Skater> Skaters { get; set; }
        private List<Goalie> Goalies { get; set; }
        public LeagueId LeagueId { get; set; }
        public bool AskPermission { get; set; }
        public List<Player> AskPermissionList { get; set; }
        #endregion

        /// <summary>
        /// Type and StatType must be set before SetTeams runs, because it picks the team pool and
        /// builds each team's TeamStats from them. Types other than WJ and WC keep the WorldJuniors
        /// stat type and the default LeagueId, and SetTeams leaves Teams empty for them.
        /// </summary>
        public Tournament(string name, DateTime start, TournamentType type, List<string> conferenceNames, bool hasMedal, bool hasRelegation, bool askPermission)
        {
            #region SETS
            Name = name;
            StartDate = start;
            Type = type;
            HasMedal = hasMedal;
            HasRelegation = hasRelegation;
            Winner = new List<Team>();
            Looser = new List<Team>();
            SemiFinals = new List<Game>();
            AskPermission = askPermission;
            AskPermissionList = new List<Player>();
            // Bronze is always created, because ChangeStatus(Ended) and SetBronze both write to
            // Bronze without a null check.
            Bronze = new List<Team>();
            Games = new List<Game>();
            StatType = StatType.WorldJuniors;
            #endregion

            #region Switch
            if (Type == TournamentType.WJ) { StatType = StatType.WorldJuniors; LeagueId = LeagueId.WorldJuniors; }
            else if (Type == TournamentType.WC) { StatType = StatType.WorldCup; LeagueId = LeagueId.WorldCup; }
            #endregion

            Status = TournamentStatus.Inactive;

            SetTeams();

            ConferenceNames = conferenceNames;
        }

        #region INIT
        /// <summary>
        /// Prepares the object for the next edition: clears the knockout games and schedule,
        /// returns to Inactive and rebuilds fresh team copies that keep their SeasonResults.
        /// Winner, Looser, Bronze and MVP are left as they are.
        /// </summary>
        public void Reset()
        {
            SemiFinals.Clear();
            BronzeGame = null;
            GoldGame = null;
            this.IsEnded = false;
            Games.Clear();
            Status = TournamentStatus.Inactive;
            SetTeams();
        }
        #endregion

        #region TEAMS
        /// <summary>
        /// Builds a fresh copy of every league international team with empty tournament stats. When
        /// an earlier Teams list exists, each copy takes the SeasonResults of the team with the
        /// same ID, so placings from past editions survive a Reset; First throws if an
        /// international team has no match in that list.
        /// </summary>
        private void SetTeams()
        {
            List<Team> teams = new List<Team>();
            if (Teams != null)
            {
                teams.AddRange(Teams);
            }
            Teams = new List<Team>();

            if (Type == TournamentType.WJ || Type == TournamentType.WC)
            {
                foreach (var team in League.InternationalTeams)
                {
                    Team t = team.Copy();
                    t.Stats = new TeamStats(this.StatType, t.ID);
                    t.LeagueId = (Type == TournamentType.WJ ? LeagueId.WorldJuniors : LeagueId.WorldCup);
                    if (teams.Count > 0)
                    {
                        t.SeasonResults = teams.First(x => x.ID == t.ID).SeasonResults;
                    }

                    Teams.Add(t);
                }
            }

            // Counts distinct Conference values, so teams spread over conferences 0 and 1 give 2.
            ConferenceCount = Teams.Select(x => x.Conference).Distinct().Count();
        }
        #endregion

        #region STATUS
        /// <summary>
        /// Status drives the tournament: Started builds rosters and chains straight into
        /// Preliminary, which schedules the round robin; Ended records placings; other values, such
        /// as Elimination, only store the new status.
        /// </summary>
        public void ChangeStatus(TournamentStatus status)
        {
            Status = status;

            //Start the tournament
            if (Status == TournamentStatus.Started)
            {
                //Full Rosters
                Goalies = new List<Goalie>();
                Skaters = new List<Skater>();
                // Rosters are generated first, so the lists collected below hold the players the
                // factory has just put on each team.
                SetRosters();
                foreach (var t in Teams)
                {
                    Skaters.AddRange(t.SkaterList);
                    Goalies.AddRange(t.GoalieList);
                }

                // The recursive call leaves Status at Preliminary, not Started, when this call
                // returns.
                ChangeStatus(TournamentStatus.Preliminary);
            }

            //End the tournament
            else if (Status == TournamentStatus.Ended)
            {
                // Moves the date one year on so the next edition, after Reset, starts on the same
                // calendar day.
                StartDate = new DateTime(StartDate.Year + 1, StartDate.Month, StartDate.Day);
                Winner.Last().AddSeasonResult(1);
                Looser.Last().AddSeasonResult(2);
                Bronze.Last().AddSeasonResult(3);
                //Setting other Ranks
                var others = Teams.Where(x => Winner.Last().ID != x.ID && Looser.Last().ID != x.ID && Bronze.Last().ID != x.ID).ToList();
                // Teams outside the medal places are ranked by Stats.Points, highest first,
                // starting at 4; with ten teams they receive ranks 4 to 10.
                int rank = 4;
                foreach (var o in others.OrderByDescending(x => x.Stats.Points))
                {
                    o.AddSeasonResult(rank++);
                }

                // Clears the flag that SetRosters set on every tournament player.
                foreach (var s in Skaters)
                {
                    s.OnATournament = false;
                }
                foreach (var g in Goalies)
                {
                    g.OnATournament = false;
                }
            }

            //Set The preliminary games
            else if (Status == TournamentStatus.Preliminary)
            {
                // Four teams per conference advance from the preliminary round.
                SetPreliminaryGames(4);
            }
        }
        #endregion

        #region ROSTERS
        /// <summary>
        /// Generates tournament rosters for each team, sets best lines, marks every player as on a
        /// tournament and opens a stat line for this league and year. Names of players whose TeamID
        /// matches the user's team are joined with commas and posted as an alert on the day after
        /// StartDate; a WJ tournament uses notification code -1 and a WC one -3.
        /// </summary>
        private void SetRosters()
        {
            if (Type == TournamentType.WJ)
            {
                string LineUpList = "";
                TeamFactory.GenerateWJCTeams(Teams, true);
                foreach (Team t in Teams)
                {
                    t.LineUp.IgnoreOnRoster = true;
                    t.LineUp.BestLines(true, true, true);
                    foreach (Skater s in t.SkaterList)
                    {
                        s.OnATournament = true;
                        s.AddStat(this.LeagueId, t.ID, StatType, League.Year);
                        if (s.TeamID == League.UserTeam.ID)
                        {
                            // Each name gets a leading comma, so two players A and B give ",A,B",
                            // which is trimmed below to "A,B"; first and last name are joined with
                            // no space.
                            LineUpList += "," + s.ShortFirstName + s.LastName;
                        }
                        // OnTournament is set only in this WJ branch; the preliminary wrap-up
                        // clears it for every team's players.
                        s.OnTournament = true;
                    }
                    foreach (Goalie g in t.GoalieList)
                    {
                        g.OnATournament = true;
                        g.AddStat(this.LeagueId, t.ID, StatType, League.Year);
                        if (g.TeamID == League.UserTeam.ID)
                        {
                            LineUpList += "," + g.ShortFirstName + g.LastName;
                        }
                        g.OnTournament = true;
                    }
                }

                if (LineUpList.Length > 0)
                {
                    LineUpList = LineUpList.Substring(1);
                }
                // First throws if DayList holds no day whose day of year is one past StartDate's;
                // the match ignores the year.
                League.DayList.First(x => x.Date.DayOfYear == StartDate.DayOfYear + 1).Notifications.Add(new Notification(-1, LineUpList, "", NotifType.Alert));
            }

            else if (Type == TournamentType.WC)
            {
                string LineUpList = "";
                TeamFactory.GenerateWCTeams(Teams);
                foreach (Team t in Teams)
                {
                    t.LineUp.IgnoreOnRoster = true;
                    t.LineUp.BestLines(true, true, true);
                    foreach (Skater s in t.SkaterList)
                    {
                        s.OnATournament = true;
                        s.AddStat(this.LeagueId, t.ID, StatType, League.Year);
                        if (s.TeamID == League.UserTeam.ID)
                        {
                            LineUpList += "," + s.ShortFirstName + s.LastName;
                        }
                    }
                    foreach (Goalie g in t.GoalieList)
                    {
                        g.OnATournament = true;
                        g.AddStat(this.LeagueId, t.ID, StatType, League.Year);
                        if (g.TeamID == League.UserTeam.ID)
                        {
                            LineUpList += "," + g.ShortFirstName + g.LastName;
                        }
                    }
                }

                if (LineUpList.Length > 0)
                {
                    LineUpList = LineUpList.Substring(1);
                }
                League.DayList.First(x => x.Date.DayOfYear == StartDate.DayOfYear + 1).Notifications.Add(new Notification(-3, LineUpList, "", NotifType.Alert));
            }
        }
        /// <summary>
        /// Returns the live list rather than a copy; it stays null until the tournament has started
        /// or been loaded with players.
        /// </summary>
        public List<Skater> GetSkaters()
        {
            return this.Skaters;
        }
        public List<Goalie> GetGoalies()
        {
            return this.Goalies;
        }
        #endregion

        #region GAMES
        /// <summary>
        /// Schedules a single round robin within each conference. With two conferences of five
        /// teams, each pair plays once, giving 10 games per conference on days 1 to 10 after
        /// StartDate, the first conference at hour 1 and the second at hour 2; DayCount ends at 11
        /// for the knockout games.
        /// </summary>
        private void SetPreliminaryGames(int winningTeamPerDivision)
        {
            this.PreliminaryWinningPerDivision = winningTeamPerDivision;
            List<int> conferences = Teams.Select(x => x.Conference).Distinct().ToList();
            this.HourCount = 0;
            foreach (var conference in conferences)
            {
                DayCount = 1;
                this.HourCount++;
                var teams = Teams.Where(x => x.Conference == conference).ToList();
                for (int i = 0; i < teams.Count; i++)
                {
                    for (int j = i + 1; j < teams.Count; j++)
                    {
                        Team team1 = teams[i];
                        Team team2 = teams[j];

                        bool reverse = false;
                        Game game = new Game(team1, team2, reverse, StartDate.AddDays(DayCount++).AddHours(HourCount), this.StatType, false, true);
                        game.GameDescription = "Preliminary Rounds";
                        Games.Add(game);
                    }
                }
            }
        }
        /// <summary>
        /// Sims every unplayed game whose date has today's day of year. The ToList copy is required
        /// because UpdateTournamentProgress appends new games to Games during the loop, which would
        /// break a live enumeration.
        /// </summary>
        public void PlayGame()
        {
            foreach (var game in Games.Where(x => !x.Simmed && League.Today.Date.DayOfYear == x.Date.DayOfYear).ToList())
            {
                PlayGame(game);
            }
        }
        private void PlayGame(Game g)
        {
            // Lineups are rebuilt only when IsValid fails, so a valid lineup is played as set.
            if (!g.Home.LineUp.IsValid()) { g.Home.LineUp.BestLines(true, true, true); }
            if (!g.Away.LineUp.IsValid()) { g.Away.LineUp.BestLines(true, true, true); }
            g.Play();
            g.CompileStats();

            UpdateTournamentProgress(g);
        }
        /// <summary>
        /// Called after every simmed game. During the knockout phase the loser is eliminated at
        /// once; the round only closes once no game in Games is unsimmed, so it waits for every
        /// game scheduled in it, including a relegation or bronze game.
        /// </summary>
        public void UpdateTournamentProgress(Game g)
        {
            if (Status == TournamentStatus.Elimination)
            {
                g.Looser.Eliminated = true;
            }
            if (Games.Count(x => !x.Simmed) == 0)
            {
                if (Status == TournamentStatus.Preliminary)
                {
                    List<int> conferences = Teams.Select(x => x.Conference).Distinct().ToList();
                    List<Team> winningTeams = new List<Team>();
                    foreach (var conference in conferences)
                    {
                        // Standing order comes from League.GetStanding; the first
                        // PreliminaryWinningPerDivision teams advance and the rest are flagged
                        // Eliminated.
                        var teams = League.GetStanding(Teams.Where(x => x.Conference == conference).ToList()).Take(PreliminaryWinningPerDivision).ToList();
                        foreach (var t in Teams.Where(x => x.Conference == conference).ToList())
                        {
                            if (!teams.Contains(t))
                            {
                                t.Eliminated = true;
                            }
                            // Every team's players leave the OnTournament state at the end of the
                            // preliminary round, whether their team advances or not.
                            foreach (Skater s in t.SkaterList)
                            {
                                s.OnTournament = false;
                            }
                            foreach (Goalie gold in t.GoalieList)
                            {
                                gold.OnTournament = false;
                            }
                        }
                        // Takes the last team in the standing of this conference's eliminated
                        // teams, its lowest-placed team, as the relegation candidate.
                        winningTeams.Add(League.GetStanding(Teams.Where(x => x.Conference == conference && x.Eliminated).ToList()).Last());
                    }

                    // The relegation game pairs the candidates of the first two conferences, so it
                    // needs at least two conferences; it is scheduled on the next free day and,
                    // while unsimmed, holds back the end of the following round.
                    if (HasRelegation)
                    {
                        Team t1 = winningTeams[0];
                        Team t2 = winningTeams[1];
                        bool reverse = false;
                        Game game = new Game(t1, t2, reverse, StartDate.AddDays(DayCount++), this.StatType, false, true);
                        game.GameDescription = "Relegation";
                        Games.Add(game);
                    }
                }

                // Only stores the status; the next round is built below from the teams still not
                // eliminated.
                this.ChangeStatus(TournamentStatus.Elimination);
                List<Team> teamslist = Teams.Where(x => !x.Eliminated).ToList();

                // One team left ends the tournament. Silver and bronze are recorded only when the
                // matching game exists and was simmed, then the winner, season placings, trophies
                // and a winner alert on the next day are written.
                if (teamslist.Count == 1)
                {
                    if (GoldGame != null && GoldGame.Simmed)
                    {
                        SetSilver(GoldGame.Looser);
                    }
                    if (BronzeGame != null && BronzeGame.Simmed)
                    {
                        SetBronze(BronzeGame);
                    }

                    Winner.Add(teamslist[0]);
                    ChangeStatus(TournamentStatus.Ended);
                    // ChangeStatus(Ended) runs only after Winner, Looser and Bronze have been
                    // filled, because it reads their last entries.
                    IsEnded = true;
                    AddWinningHistory(teamslist[0], (Type == TournamentType.WC ? "World Cup " : "World Juniors ") + "Gold Medal", true);
                    var mvpPlayer = SetMVP();
                    if (Type == TournamentType.WJ)
                    {
                        // GetTeamId turns the MVP's country into the team id passed with the
                        // award.
                        TrophyManagement.WJMVP.SetWinnerPlayer(mvpPlayer, GetTeamId(mvpPlayer.Country));
                        TrophyManagement.WJ.SetWinnerTeam(teamslist[0]);
                    }
                    else if (Type == TournamentType.WC)
                    {
                        TrophyManagement.WCMVP.SetWinnerPlayer(mvpPlayer, GetTeamId(mvpPlayer.Country));
                        TrophyManagement.WC.SetWinnerTeam(teamslist[0]);
                    }

                    // First throws if the league calendar has no day after today.
                    Day day = League.DayList.First(x => x.ID == League.Today.ID + 1);
                    if (Type == TournamentType.WJ)
                    {
                        day.Notifications.Add(new Notification(-2, teamslist[0].CityName, "", NotifType.Alert));
                    }
                    else if (Type == TournamentType.WC)
                    {
                        day.Notifications.Add(new Notification(-4, teamslist[0].CityName, "", NotifType.Alert));
                    }
                }
                else if (teamslist.Count() > 0)
                {
                    // With more than one team left, the next knockout round is scheduled.
                    this.SetElimination(teamslist);
                }
            }
        }
        /// <summary>
        /// Adds an award history line dated today to every skater and goalie of the team; only gold
        /// adds the tournament trophy as well.
        /// </summary>
        private void AddWinningHistory(Team team, string text, bool gold)
        {
            Trophy t = Type == TournamentType.WJ ? TrophyManagement.WJ : TrophyManagement.WC;
            foreach (Skater s in team.SkaterList)
            {
                s.AddHistory(HistoryTransaction.Award, League.Today.Date, text);
                if (gold)
                {
                    s.AddTrophy(t);
                }
            }
            foreach (Goalie g in team.GoalieList)
            {
                g.AddHistory(HistoryTransaction.Award, League.Today.Date, text);
                if (gold)
                {
                    g.AddTrophy(t);
                }
            }
        }
        /// <summary>
        /// Silver is always recorded in Looser, but players get the history line only when the
        /// tournament awards medals.
        /// </summary>
        private void SetSilver(Team team)
        {
            Looser.Add(team);
            if (this.HasMedal)
            {
                AddWinningHistory(team, (Type == TournamentType.WC ? "World Cup " : "World Juniors ") + "Silver Medal", gold: false);
            }
        }
        /// <summary>
        /// Both bronze-game teams are flagged Eliminated; bronze history is written whether or not
        /// HasMedal is set.
        /// </summary>
        private void SetBronze(Game bronzeGame)
        {
            Bronze.Add(bronzeGame.Winner);
            bronzeGame.Winner.Eliminated = true;
            bronzeGame.Looser.Eliminated = true;
            AddWinningHistory(bronzeGame.Winner, (Type == TournamentType.WC ? "World Cup " : "World Juniors ") + "Bronze Medal", gold: false);
        }
        /// <summary>
        /// Pairs the two semifinal losers, so SemiFinals needs two entries. Home and Away are
        /// rebound to the instances in Teams with the same ID so results land on the tournament's
        /// own team objects; FirstOrDefault leaves null if no team has that ID.
        /// </summary>
        private void SetBronzeGame()
        {
            BronzeGame = new Game(SemiFinals[0].Looser, SemiFinals[1].Looser, false, this.StartDate.AddDays(DayCount++), StatType, false, true);
            BronzeGame.LeagueId = LeagueId;
            BronzeGame.Home = Teams.FirstOrDefault(x => x.ID == BronzeGame.Home.ID);
            BronzeGame.Away = Teams.FirstOrDefault(x => x.ID == BronzeGame.Away.ID);
            BronzeGame.GameDescription = "Bronze Medal Game";
            Games.Add(BronzeGame);
        }
        /// <summary>
        /// With two teams left, the bronze game is scheduled first and the final one day later.
        /// Otherwise each conference's surviving teams are paired by standing, best against worst:
        /// four survivors give 1 v 4 and 2 v 3. With two conferences of four, that round is the
        /// quarterfinals; the next one pairs the two survivors within each conference, and those
        /// games are kept as SemiFinals because four teams remain.
        /// </summary>
        private void SetElimination(List<Team> teamslist)
        {
            if (teamslist.Count == 2)
            {
                SetBronzeGame();
                GoldGame = new Game(teamslist[0], teamslist[1], false, this.StartDate.AddDays(DayCount++), StatType, false, true);
                GoldGame.GameDescription = this.HasMedal ? "Gold Medal Game" : "Finals";
                GoldGame.LeagueId = LeagueId;
                GoldGame.Home = Teams.FirstOrDefault(x => x.ID == GoldGame.Home.ID);
                GoldGame.Away = Teams.FirstOrDefault(x => x.ID == GoldGame.Away.ID);
                Games.Add(GoldGame);
            }
            else
            {
                var conferences = Teams.Select(x => x.Conference).Distinct().ToList();

                foreach (var conference in conferences)
                {
                    var teams = League.GetStanding(Teams.Where(x => x.Conference == conference && !x.Eliminated).ToList());
                    // An odd count leaves the middle team unpaired; three teams give one game,
                    // first against third.
                    for (int i = 0; i < teams.Count / 2; i++)
                    {
                        Team t1 = teams[i];
                        Team t2 = teams[teams.Count - 1 - i];

                        bool reverse = false;
                        Game game = new Game(t1, t2, reverse, StartDate.AddDays(DayCount++), this.StatType, false, true);
                        game.GameDescription = this.GetGameDescription(Teams.Count(x => !x.Eliminated));
                        if (teamslist.Count == 4)
                        {
                            SemiFinals.Add(game);
                        }
                        Games.Add(game);
                    }
                }
            }
        }
        /// <summary>
        /// Picks the skater with the most points in this tournament's stat line; goalies are not
        /// considered, and First throws if the tournament has no skaters.
        /// </summary>
        public Skater SetMVP()
        {
            var p = this.GetSkaters().OrderByDescending(x => x.GetStats(this.StatType, LeagueId).Point).First();
            this.MVP = p;
            return p;
        }
        #endregion

        #region CORE
        /// <summary>
        /// Maps the surviving team count to a round label: 4 gives Semifinals, 8 Quarterfinals, any
        /// other count Elimination. Load matches the Semifinals text exactly, so changing it
        /// affects reloading.
        /// </summary>
        public string GetGameDescription(int nbTeam)
        {
            if (nbTeam == 4)
            {
                return "Semifinals";
            }
            if (nbTeam == 8)
            {
                return "Quarterfinals";
            }
            return "Elimination";
        }
        /// <summary>
        /// Runs before serialization: because Games is not serialized, each game is captured as a
        /// SaveGame, and each team saves its own state.
        /// </summary>
        public void Save()
        {
            SaveGames = new List<SaveGame>();
            foreach (Game g in this.Games)
            {
                SaveGames.Add(new SaveGame(g));
            }
            foreach (Team t in Teams)
            {
                t.Save();
            }
        }
        /// <summary>
        /// Rebuilds non-serialized state after deserialization. Teams are relinked to the
        /// tournament's Skaters and Goalies and flagged as international before the games are
        /// rebuilt from SaveGames.
        /// </summary>
        public void Load()
        {
            this.Games = new List<Hockey_Legacy_2.Model.Game>();
            foreach (Team t in Teams)
            {
                t.Load(this.Skaters, this.Goalies);
                t.IsInternationTeam = true;
                t.IsJuniorTeam = Type == TournamentType.WJ;
                t.LeagueId = (Type == TournamentType.WJ ? LeagueId.WorldJuniors : LeagueId.WorldCup);
            }
            foreach (SaveGame s in SaveGames)
            {
                Games.Add(s.Load(this));
            }
            if (Skaters != null)
            {
                foreach (var s in Skaters)
                {
                    // A player without CareerStats takes them from the league player with the same
                    // ID when one is found; otherwise it gets a single new stat line for this
                    // tournament and year.
                    if (s.CareerStats == null)
                    {
                        var p = League.GetPlayer(s.ID, true);
                        if (p != null)
                        {
                            s.CareerStats = p.CareerStats;
                        }
                        else
                        {
                            s.CareerStats = new List<Stats>();
                            s.CareerStats.Add(new Stats(LeagueId, s.TeamID, (Type == TournamentType.WC ? StatType.WorldCup : StatType.WorldJuniors), League.Year, s.ID));
                        }
                    }
                }
            }
            if (Goalies != null)
            {
                foreach (var g in Goalies)
                {
                    if (g.CareerStats == null)
                    {
                        var p = League.GetPlayer(g.ID, true);
                        if (p != null)
                        {
                            g.CareerStats = p.CareerStats;
                        }
                        else
                        {
                            g.CareerStats = new List<Stats>();
                            g.CareerStats.Add(new Stats(LeagueId, g.TeamID, (Type == TournamentType.WC ? StatType.WorldCup : StatType.WorldJuniors), League.Year, g.ID));
                        }
                    }
                }
            }
            // Knockout references are recovered by GameDescription, so they depend on the exact
            // labels set when the games were created; a final is found under either "Gold Medal
            // Game" or "Finals".
            this.SemiFinals = new List<Game>();
            this.SemiFinals.AddRange(Games.Where(x => x.GameDescription == "Semifinals").ToList());
            this.BronzeGame = Games.FirstOrDefault(x => x.GameDescription == "Bronze Medal Game");
            this.GoldGame = Games.FirstOrDefault(x => x.GameDescription == "Gold Medal Game" || x.GameDescription == "Finals");
        }

        /// <summary>
        /// Maps the listed countries to fixed negative ids from -10 to -18; any other country gets
        /// -19.
        /// </summary>
        public int GetTeamId(Country c)
        {
            if (c == Country.CAN)
            {
                return -10;
            }
            else if (c == Country.USA)
            {
                return -11;
            }
            else if (c == Country.FIN)
            {
                return -12;
            }
            else if (c == Country.SWE)
            {
                return -13;
            }
            else if (c == Country.RUS)
            {
                return -14;
            }
            else if (c == Country.CZE)
            {
                return -15;
            }
            else if (c == Country.CHE)
            {
                return -16;
            }
            else if (c == Country.SVK)
            {
                return -17;
            }
            else if (c == Country.DEU)
            {
                return -18;
            }
            return -19;
        }
        #endregion
    }
}
