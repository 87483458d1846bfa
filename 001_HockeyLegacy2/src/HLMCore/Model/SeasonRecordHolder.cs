using System;
using System.Collections.Generic;
using System.Linq;

using Hockey_Legacy_2.Model;

namespace HLMCore.Model
{
    /// <summary>
    /// The league's records, one holder per SeasonRecord. Game offers a value after each major
    /// league game; it becomes the record when it is above zero and above the current one. The
    /// holder keeps only ids and texts (a Game cannot be saved).
    /// </summary>
    [Serializable]
    public class SeasonRecordHolder
    {
        public List<SeasonRecordItem> Records { get; set; }

        public SeasonRecordHolder()
        {
            Records = new List<SeasonRecordItem>();
        }

        public SeasonRecordItem GetRecord(SeasonRecord record)
        {
            return Records.FirstOrDefault(x => x.Record == record);
        }

        /// <summary>
        /// A team record over the season so far.
        /// </summary>
        public void SetRecord(SeasonRecord record, Team team, int value)
        {
            if (IsBeaten(record, value))
                Set(new SeasonRecordItem(record, value, false, -1, team.ID, team.CityName, null));
        }

        /// <summary>
        /// A game record; it goes to the winner (the home team on a tie).
        /// </summary>
        public void SetRecord(SeasonRecord record, Game game, int value)
        {
            if (IsBeaten(record, value))
            {
                Team winner = game.ScoreAway > game.ScoreHome ? game.Away : game.Home;
                string score = $"{game.Home.ShortCity} {game.ScoreHome} - {game.ScoreAway} {game.Away.ShortCity}, {game.Date.ToShortDateString()}";
                Set(new SeasonRecordItem(record, value, false, -1, winner.ID, winner.CityName, score));
            }
        }

        /// <summary>
        /// A player record over the season so far.
        /// </summary>
        public void SetRecord(SeasonRecord record, Player player, int value)
        {
            if (IsBeaten(record, value))
                Set(new SeasonRecordItem(record, value, true, player.ID, player.TeamID, player.FullName, null));
        }

        /// <summary>
        /// A player record in one game, given the player's id.
        /// </summary>
        public void SetRecord(SeasonRecord record, int playerId, int value)
        {
            if (IsBeaten(record, value))
            {
                Player player = League.GetPlayer(playerId);
                Set(new SeasonRecordItem(record, value, true, playerId, player?.TeamID ?? -1, player?.FullName, null));
            }
        }

        private bool IsBeaten(SeasonRecord record, int value)
        {
            SeasonRecordItem current = GetRecord(record);
            return value > 0 && (current == null || value > current.Value);
        }

        private void Set(SeasonRecordItem item)
        {
            Records.RemoveAll(x => x.Record == item.Record);
            Records.Add(item);
            Records = Records.OrderBy(x => x.Record).ToList();
        }
    }

    /// <summary>
    /// One record: what it is, its value, its holder (a player or a team) and the season.
    /// </summary>
    [Serializable]
    public class SeasonRecordItem
    {
        public SeasonRecord Record { get; set; }
        public int Value { get; set; }
        public int Year { get; set; }
        public bool IsPlayer { get; set; }
        public int PlayerId { get; set; }
        public int TeamId { get; set; }
        public string HolderName { get; set; }
        public string GameScore { get; set; }
        public string StatString { get { return Value.ToString(); } }

        public SeasonRecordItem(SeasonRecord record, int value, bool isPlayer, int playerId, int teamId, string holderName, string gameScore)
        {
            Record = record;
            Value = value;
            Year = League.Year;
            IsPlayer = isPlayer;
            PlayerId = playerId;
            TeamId = teamId;
            HolderName = holderName;
            GameScore = gameScore;
        }

        /// <summary>
        /// "MostGoalsInAGame" reads "Most Goals In A Game".
        /// </summary>
        public string GetName()
        {
            return Conv.ToSpaceCapital(Record.ToString(), true);
        }

        public string GetDescription()
        {
            return GameScore ?? $"{HolderName}, {Year}";
        }
    }
}
