/*
 * Holds a serializable snapshot of a game that reduces teams and starting goalies to IDs and keeps
 * scores, flags, events, skater and penalty lists, and three stars. Load rebuilds a Game from it,
 * resolving teams and goalies from League, or from a tournament when one is passed, and then has
 * each stored penalty reload itself. Every stored property has no access modifier and so is
 * private, which means the data is reachable only through the constructor and Load.
 */
using Hockey_Legacy_2.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;

namespace HLMCore.Model
{
    [Serializable]
    public class SaveGame
    {
        DateTime DateTime { get; set; }
        int HomeID { get; set; }
        int AwayID { get; set; }
        int WinnerID { get; set; }
        int LooserID { get; set; }
        int ScoreHome { get; set; }
        int ScoreAway { get; set; }
        bool OT { get; set; }
        bool Simmed { get; set; }
        List<GameEvent> Events { get; set; }
        int GoalieHome { get; set; }
        int GoalieAway { get; set; }
        List<int> SkaterHome { get; set; }
        List<int> SkaterAway { get; set; }
        string Description { get; set; }
        bool Playoffs { get; set; }
        bool SaveData { get; set; }
        Hockey_Legacy_2.Enumerable.LeagueId LeagueId { get; set; }
        bool InjuryEnabled { get; set; }
        StatType StatType { get; set; }
        List<int[]> ThreeStars { get; set; }
        List<Penalty> PenaltyHome { get; set; }
        List<Penalty> PenaltyAway { get; set; }

        /// <summary>
        /// A missing winner, loser or starting goalie is stored as ID 0. Events, SkaterHome,
        /// SkaterAway and the penalty lists hold references to the game's own List objects, so
        /// later changes to the game show up here until the snapshot is serialized.
        /// </summary>
        public SaveGame(Game game)
        {
            DateTime = game.Date;
            HomeID = game.Home.ID;
            AwayID = game.Away.ID;
            WinnerID = game.Winner == null ? 0 : game.Winner.ID;
            LooserID = game.Looser == null ? 0 : game.Looser.ID;
            ScoreHome = game.ScoreHome;
            ScoreAway = game.ScoreAway;
            OT = game.OT;
            Simmed = game.Simmed;
            Events = game.Events;
            GoalieHome = game.StarterHome == null ? 0 : game.StarterHome.ID;
            GoalieAway = game.StarterAway == null ? 0 : game.StarterAway.ID;
            SkaterHome = game.SkaterHome;
            SkaterAway = game.SkaterAway;
            Description = game.GameDescription;
            Playoffs = game.Playoff;
            InjuryEnabled = game.InjuryEnabled;
            SaveData = game.SaveData;
            StatType = game.StatType;
            PenaltyHome = game.PenaltyHomeList;
            PenaltyAway = game.PenaltyAwayList;
            LeagueId = game.LeagueId;
            ThreeStars = game.ThreeStars;
        }

        public Game Load(Tournament tournament = null)
        {
            Game game = new Game();
            game.InjuryEnabled = InjuryEnabled;
            game.SaveData = SaveData;

            // Without a tournament, teams come from League by ID. With one, First throws
            // InvalidOperationException if a stored team ID is missing from tournament.Teams. The
            // tournament's LeagueId then replaces the stored one on the game, on both teams and on
            // this snapshot.
            if (tournament == null)
            {
                //NORMAL GAME
                game.Home = League.GetTeam(HomeID);
                game.Away = League.GetTeam(AwayID);
                game.LeagueId = LeagueId;
            }
            else
            {
                //TOURNAMENT GAME
                game.Home = tournament.Teams.First(x => x.ID == HomeID);
                game.Away = tournament.Teams.First(x => x.ID == AwayID);
                game.LeagueId = tournament.LeagueId;
                game.Home.LeagueId = game.LeagueId;
                game.Away.LeagueId = game.LeagueId;
                LeagueId = game.LeagueId;
            }
            game.ScoreHome = ScoreHome;
            game.ScoreAway = ScoreAway;
            game.SkaterHome = SkaterHome;
            game.SkaterAway = SkaterAway;
            // Goal, shot and penalty collections start empty, and each penalty count array gets
            // three slots. The stored events and penalty lists replace the empty ones further
            // down.
            game.GoalHome = new List<Goal>();
            game.GoalAway = new List<Goal>();
            game.ShotAwayList = new List<Skater>();
            game.ShotHomeList = new List<Skater>();
            game.PenaltyHomeList = new List<Penalty>();
            game.PenaltyAwayList = new List<Penalty>();
            game.PenaltyHome = new int[3];
            game.PenaltyAway = new int[3];
            game.Simmed = Simmed;
            game.OT = OT;
            game.Playoff = Playoffs;
            game.Date = DateTime;
            game.Events = new List<GameEvent>();
            game.StatType = StatType;
            game.ThreeStars = ThreeStars;
            // Starters are restored only when both goalie IDs are non-zero, so a game saved with
            // one missing starter comes back with neither.
            if (GoalieHome != 0 && GoalieAway != 0)
            {
                if (tournament == null)
                {
                    // The lookup may return a Rookie, which becomes a Goalie through ToPlayer with
                    // ID 0. A null or non-goalie result leaves the starter unset.
                    var player = League.GetPlayer(GoalieHome, true);
                    if (player != null && player.Position == Position.G)
                    {
                        if (player.GetType() == typeof(Goalie))
                            game.StarterHome = (Goalie)player;
                        else
                            game.StarterHome = (Goalie)((Rookie)player).ToPlayer(0, new int[3], true);
                    }
                    player = League.GetPlayer(GoalieAway, true);
                    if (player != null && player.Position == Position.G)
                    {
                        if (player.GetType() == typeof(Goalie))
                            game.StarterAway = (Goalie)player;
                        else
                            game.StarterAway = (Goalie)((Rookie)player).ToPlayer(0, new int[3], true);
                    }
                }
                else
                {
                    // FirstOrDefault leaves a starter null when the tournament has no goalie with
                    // that ID.
                    game.StarterHome = tournament.GetGoalies().FirstOrDefault(x => x.ID == GoalieHome);
                    game.StarterAway = tournament.GetGoalies().FirstOrDefault(x => x.ID == GoalieAway);
                }
            }
            // Winner and loser always come from League, even for tournament games; the
            // tournament's LeagueId is applied afterward only to those that were found.
            game.Winner = League.GetTeam(WinnerID);
            game.Looser = League.GetTeam(LooserID);
            if (tournament != null)
            {
                if (game.Winner != null)
                    game.Winner.LeagueId = tournament.LeagueId;
                if (game.Looser != null)
                    game.Looser.LeagueId = tournament.LeagueId;
            }
            game.Events = Events;
            game.GameDescription = Description;
            game.PenaltyHomeList = PenaltyHome;
            game.PenaltyAwayList = PenaltyAway;
            // Each stored penalty's Load is called so it can rebuild itself. Both lists must be
            // non-null, since a foreach over a null list throws NullReferenceException.
            foreach (var pen in game.PenaltyHomeList)
                pen.Load();
            foreach (var pen in game.PenaltyAwayList)
                pen.Load();

            return game;
        }
    }
}
