/*
 * Records a penalty by skater, start time and type, with a fixed Duration of 120. The Skater
 * reference is not serialized, so Load rebuilds it from SkaterId after loading.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using System;

namespace HLMCore.Model
{
    [Serializable]
    public class Penalty
    {
        [NonSerialized]
        public Player Skater;
        public int SkaterId { get; set; }
        public int Time { get; set; }
        public int Duration { get; set; }
        public PenaltyType Type { get; private set; }
        public Penalty(Skater s, int time, PenaltyType type)
        {
            Duration = 120;
            SkaterId = s.ID;
            Skater = s;
            Time = time;
            Type = type;
        }
        /// <summary>
        /// Call this after deserialisation; until then Skater is null.
        /// </summary>
        public void Load()
        {
            Skater = League.GetPlayer(SkaterId, true);
        }
    }
}
