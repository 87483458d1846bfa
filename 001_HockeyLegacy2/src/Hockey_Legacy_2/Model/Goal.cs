/*
 * Serializable goal record whose PlayerId list holds the scorer first, then any assisters, and
 * whose OneOnIce and TwoOnIce lists hold the skaters on ice for the scoring and the other team.
 * Skaters mirrors PlayerId as Skater objects but is not serialized, so Load rebuilds it from
 * League.SkaterList.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
    [Serializable]
    public class Goal
    {
        public Goal()
        {
            PlayerId = new List<int>();
            Skaters = new List<Skater>();
            OneOnIce = new List<Skater>();
            TwoOnIce = new List<Skater>();
        }

        public Goal(Skater scorer)
        {
            PlayerId = new List<int>();
            Skaters = new List<Skater>();
            OneOnIce = new List<Skater>();
            TwoOnIce = new List<Skater>();
            PlayerId.Add(scorer.ID);
            Skaters.Add(scorer);
        }

        [NonSerialized]
        public List<Skater> Skaters;
        public int Time { get; set; }
        public List<int> PlayerId { get; set; }
        public bool PowerPlay { get; set; }
        public int PowerPlayUnit { get; set; }
        public int PenaltyKillUnit { get; set; }
        public bool Overtime { get; set; }
        public List<Skater> OneOnIce { get; set; }
        public List<Skater> TwoOnIce { get; set; }
        /// <summary>
        /// Counts every entry after the first as an assist; a scorer plus two assisters gives 3 IDs
        /// and 2 assists, and an empty list gives -1.
        /// </summary>
        public int AssistsCount
        {
            get
            {
                return PlayerId.Count - 1;
            }
        }

        public Goal(List<int> playerId, int time, bool isPowerPlay)

        {
            // The given list is stored as is, and later AddScorer or AddAssist calls append to it.
            PlayerId = playerId;
            Time = time;
            PowerPlay = isPowerPlay;
            OneOnIce = new List<Skater>();
            TwoOnIce = new List<Skater>();
            Load();
        }

        /// <summary>
        /// Appends exactly as AddAssist does, so the scorer is first only when it is added before
        /// any assist.
        /// </summary>
        public void AddScorer(Skater s)
        {
            PlayerId.Add(s.ID);
            Skaters.Add(s);
        }

        public void AddAssist(Skater skater)
        {
            PlayerId.Add(skater.ID);
            Skaters.Add(skater);
        }

        public void AddOnIce(bool goalScoringTeam, Skater s)
        {
            // true puts the skater on the scoring team's list (OneOnIce), false on the other
            // team's (TwoOnIce).
            if (goalScoringTeam == true)
            {
                OneOnIce.Add(s);
            }
            else
            {
                TwoOnIce.Add(s);
            }
        }

        public void Load()
        {
            Skaters = new List<Skater>();
            for (int i = 0; i < PlayerId.Count; i++)
            {
                // First throws if an ID has no matching skater in League.SkaterList.
                Skaters.Add(League.SkaterList.First(x => x.ID == PlayerId[i]));
            }
        }
    }
}
