/*
 * Runs one best-of-seven playoff series between two teams. The constructor schedules all seven
 * games up front, PlayGame plays the next one, and CompileWinner tallies wins until one side
 * reaches four. Team and Game references are NonSerialized, so Save must copy them into the Save*
 * ids and SaveGames before binary serialization, and Load rebuilds them through League.GetTeam
 * once the league's teams are loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;
using HLMCore.Model;

namespace Hockey_Legacy_2.Model
{
    [Serializable]
    public class Serie
    {
        /// <summary>
        /// These fields are not serialized; Save stores the team ids in the Save* properties, and
        /// Load restores these fields from them.
        /// </summary>
        [NonSerialized]
        public Team _Higher;
        [NonSerialized]
        public Team _Lower;
        [NonSerialized]
        public Team _Winner;
        [NonSerialized]
        public Team _Looser;
        [NonSerialized]
        public List<Game> Games;
        
        public int SaveHigher { get; set; }
        public int SaveLower { get; set; }
        public int SaveWinner { get; set; }
        public int SaveLooser { get; set; }

        public Team Higher
        {
            get
            {
                return _Higher;
            }

            set
            {
                _Higher = value;
            }
        }

        public Team Lower
        {
            get
            {
                return _Lower;
            }

            set
            {
                _Lower = value;
            }
        }

        public Team Winner
        {
            get
            {
                return _Winner;
            }

            set
            {
                _Winner = value;
            }
        }

        public Team Looser
        {
            get
            {
                return _Looser;
            }

            set
            {
                _Looser = value;
            }
        }

        /// <summary>
        /// Index into Games of the next game to play; CompileWinner increments it after each
        /// result.
        /// </summary>
        public int Game { get; set; }
        private const int MAX_GAMES = 7;
        /// <summary>
        /// Win[0] counts the wins of Higher and Win[1] counts the wins of Lower.
        /// </summary>
        public int[] Win { get; set; }
        public int Round { get; set; }
        private DateTime Start { get; set; }
        public List<HLMCore.Model.SaveGame> SaveGames { get; set; }

        /// <summary>
        /// Creates seven games two days apart starting at start; Higher is passed first in games 1,
        /// 2, 5 and 7, and Lower in games 3, 4 and 6. It also sets both teams' current result, and
        /// that of any coaches present, to (TeamResult)(1 + round), so round 0 gives value 1.
        /// </summary>
        public Serie(Team h, Team l, bool f, DateTime start, int round)
        {
            Start = start;
            Higher = h;
            Lower = l;
            Game = 0;
            Win = new int[2];

            Games = new List<Game>();
            Games.Add(new Game(Higher, Lower, true, start, StatType.Playoffs, true, false));
            Games.Add(new Game(Higher, Lower, true, start.AddDays(2), StatType.Playoffs, true, false));
            Games.Add(new Game(Lower, Higher, true, start.AddDays(4), StatType.Playoffs, true, false));
            Games.Add(new Game(Lower, Higher, true, start.AddDays(6), StatType.Playoffs, true, false));
            Games.Add(new Game(Higher, Lower, true, start.AddDays(8), StatType.Playoffs, true, false));
            Games.Add(new Game(Lower, Higher, true, start.AddDays(10), StatType.Playoffs, true, false));
            Games.Add(new Game(Higher, Lower, true, start.AddDays(12), StatType.Playoffs, true, false));

            Round = round;

            h.Stats.Result = (TeamResult)(1 + round);
            l.Stats.Result = (TeamResult)(1 + round);

            if (h.HeadCoach != null)
                h.HeadCoach.GetCurrentSeasonStats().Result = (TeamResult)(1 + round);
            if (h.AssociateCoach != null)
                h.AssociateCoach.GetCurrentSeasonStats().Result = (TeamResult)(1 + round);
            if (h.AssistantCoach != null)
                h.AssistantCoach.GetCurrentSeasonStats().Result = (TeamResult)(1 + round);

            if (l.HeadCoach != null)
                l.HeadCoach.GetCurrentSeasonStats().Result = (TeamResult)(1 + round);
            if (l.AssociateCoach != null)
                l.AssociateCoach.GetCurrentSeasonStats().Result = (TeamResult)(1 + round);
            if (l.AssistantCoach != null)
                l.AssistantCoach.GetCurrentSeasonStats().Result = (TeamResult)(1 + round);

        }

        /// <summary>
        /// Plays Games[Game], so call it only while HasWinner is false, before unplayed games have
        /// been removed.
        /// </summary>
        public void PlayGame()
        {

            Games[Game].Play();
            Games[Game].CompileStats();
            
            CompileWinner();

        }

        /// <summary>
        /// A game whose winner's ID is not Higher's counts for Lower. On the fourth win, Winner and
        /// Looser are set and every unplayed game is removed, so a 4-1 series keeps only its five
        /// played games.
        /// </summary>
        public void CompileWinner()
        {
            if (Games[Game].Winner.ID == Higher.ID)
            {
                Win[0]++;
            }
            else
            {
                Win[1]++;
            }

            if (Win[0] >= 4)
            {
                Winner = Higher;
                Looser = Lower;

                Games.RemoveAll(x => x == null || !x.Simmed);
            }
            else if (Win[1] >= 4)
            {
                Winner = Lower;
                Looser = Higher;

                Games.RemoveAll(x => x == null || !x.Simmed);
            }

            Game++;
        }

        /// <summary>
        /// Matches on month and day only, ignoring the year, and returns null if no game falls on
        /// that date.
        /// </summary>
        public Game HasGame(DateTime today)
        {
            Game result = Games.FirstOrDefault(x => x.Date.Month == today.Month && x.Date.Day == today.Day);

            return result;
        }

        public bool HasWinner()
        {
            return (Winner != null);
        }

        public int GameSum()
        {
            return Win[0] + Win[1];
        }

        /// <summary>
        /// Games[Game - 1] is the last game played, so at least one game must have been played.
        /// </summary>
        public void PrintSerieStatus()
        {
            if (Winner == null)
            {
                Console.WriteLine(Games[Game - 1].Winner.City + " has won! \t" + Higher.City + "(" + Win[0] + ") - " + Lower.City + "(" + Win[1] + ")");
            }
            else
            {
                Console.WriteLine(Winner.City + " has won in " + (Win[0] + Win[1]).ToString());
            }
        }

        /// <summary>
        /// A missing winner or loser is stored as -1.
        /// </summary>
        public void Save()
        {
            SaveHigher = Higher.ID;
            SaveLower = Lower.ID;
            SaveWinner = Winner == null ? -1 : Winner.ID;
            SaveLooser = Looser == null ? -1 : Looser.ID;

            SaveGames = new List<SaveGame>();
            foreach(var g in Games)
            {
                SaveGames.Add(new SaveGame(g));
            }
        }

        /// <summary>
        /// League's teams must already be loaded, since the ids are resolved through
        /// League.GetTeam.
        /// </summary>
        public void Load()
        {
            Higher = League.GetTeam(SaveHigher);
            Lower = League.GetTeam(SaveLower);
            Winner = League.GetTeam(SaveWinner);
            Looser = League.GetTeam(SaveLooser);

            Games = new List<Game>();
            foreach(var g in SaveGames)
            {
                Games.Add(g.Load(null));
            }
        }
    }
}
