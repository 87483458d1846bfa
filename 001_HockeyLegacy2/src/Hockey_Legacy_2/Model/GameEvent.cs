/*
 * Serializable record of one in-game action, holding its type, period, clock time, team ID and the
 * IDs of the players involved, with untyped extra data. One constructor takes a list of IDs and
 * the other wraps a single ID in a list. GetText turns shots, goals and penalties into a one-line
 * description by looking up the first player through League.
 */
using Hockey_Legacy_2.Enumerable;
using System;
using System.Collections.Generic;

namespace Hockey_Legacy_2.Model
{
    [Serializable]
    public class GameEvent
    {
        public GameEventType Action { get; set; }
        public int Period { get; set; }
        public int Time { get; set; }
        /// <summary>
        /// Derived from Period, so assignments are discarded; period 4 counts as overtime.
        /// </summary>
        public bool OT { get { return Period == 4; } set { } }
        public int Team { get; set; }
        public List<int> Players { get; set; }
        public object Informations { get; set; }
        public object Events { get; set; }

        public GameEvent(GameEventType type, int period, int time, int teamId, List<int> players, object informations = null, object events = null)
        {
            Action = type;
            Period = period;
            Time = time;
            Team = teamId;
            Players = players;
            Informations = informations;
            Events = events;
        }

        public GameEvent(GameEventType type, int period, int time, int teamId, int players, object informations = null, object events = null)
        {
            Action = type;
            Period = period;
            Time = time;
            Team = teamId;
            // Wraps the single player ID so GetText can read Players[0] the same way for both
            // constructors.
            Players = new List<int> { players };
            Informations = informations;
            Events = events;
        }

        public string GetText()
        {
            // The first ID is taken as the acting player, so Players must not be empty.
            Player play = League.GetPlayer(Players[0], true);
            switch (Action)
            {
                case GameEventType.Shot:
                    return "Shot taken by " + play.ShortFirstName + play.LastName;
                case GameEventType.Goal:
                    return "Goal scored by " + play.ShortFirstName + play.LastName;
                case GameEventType.Penalty:
                    // For penalty events Informations must hold a PenaltyType, or the cast throws.
                    PenaltyType pen = (PenaltyType)Informations;
                    return "2 minutes for " + Conv.ToSpaceCapital(pen.ToString(), false).ToLower() + " by " + play.ShortFirstName + play.LastName;

            }
            // Other action types produce an empty string.
            return "";
        }
    }
}
