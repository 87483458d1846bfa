/*
 * Holds one draft year's pick data and converts a zero-based overall pick index into its round and
 * overall pick number.
 */
using System;
using System.Collections.Generic;

using Hockey_Legacy_2.Model;

namespace HLMCore.Model
{
    [Serializable]
    public class DraftItem
    {
        public int Year { get; set; }
        public List<int[]> Info { get; set; }

        public DraftItem(int year, List<int[]> info)
        {
            Year = year;
            Info = info;
        }
        public int[] GetPickAndRound(int index)
        {
            int teams = League.TeamList.Count;

            // With 32 teams, index 33 gives round 2 and overall pick 34.
            return new int[] { 1 + (index / teams), index + 1 };
        }
    }
}
