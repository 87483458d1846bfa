/*
 * Models a draft pick owned by one team and originally belonging to another, and estimates its
 * trade value from the calendar month, the league standing and the original team's Status.
 * GetValue picks a slot number (Total from April to June, otherwise a slot derived from the
 * standing) and converts slots to points with the curve in GetValueFromTotal. For next year's
 * picks it blends toward a default slot as the season advances. Select attaches the drafted player
 * to the owner's roster and the league lists, while ToString, ToText and ID format the pick for
 * display and storage.
 */
using System;
using System.Linq;

using HLMCore.Model;

namespace Hockey_Legacy_2.Model
{
    [Serializable]
    public class Pick
    {
        public int Year { get; set; }
        public int Owner { get; set; }
        /// <summary>
        /// Set only by the constructor; Copy passes it through.
        /// </summary>
        public int Original { get; private set; }
        public int Round { get; set; }
        public int Total { get; set; }
        /// <summary>
        /// Computed on each read from Year, Round and Original; see GetId.
        /// </summary>
        public int ID { get { return GetId(); } }
        public Player Player { get; set; }
        /// <summary>
        /// Recomputed on every read from League state, so it shifts with the date and the
        /// standings.
        /// </summary>
        public int Value { get { return GetValue(); } }
        public bool Tradeable {get; set;}
        public bool Edited {get; set;}

        public Pick(int y, int ow, int or, int r)
        {
            Year = y;
            Owner = ow;
            Original = or;
            Round = r;
            Player = null;
            Tradeable = true;
        }

        public override string ToString()
        {
            // Round 1 keeps st, as does any round below 1; rounds 4 and up get th.
            string s = "st";
            if (Round == 2)
            {
                s = "nd";
            }
            if (Round == 3)
            {
                s = "rd";
            }
            if (Round >= 4)
            {
                s = "th";
            }
            // Throws if no team in League.TeamList has the Original ID, because ToList()[0] then
            // indexes an empty list.
            return Year + " " + Round + s + " round (" + League.TeamList.Where(x => x.ID == Original).ToList()[0].ShortCity + ")";
        }

        /// <summary>
        /// Depends only on whether a player has been drafted with this pick. The Tradeable property
        /// is not consulted.
        /// </summary>
        public bool IsTradeable()
        {
            return Player == null;
        }

        private int GetValue()
        {
            int val = 0;
            // From April through June the stored Total slot is used. Otherwise the slot is (Round
            // - 1) * teams + (teams - index): with 32 teams, a round-1 pick whose original team
            // sits at index 0 of the standing gets slot 32, and one at index 31 gets slot 1.
            if (League.Today.Date.Month > 3 && League.Today.Date.Month <= 6)
            {
                val = Total;
            }
            else
            {
                int index = League.GetLeagueStanding().FindIndex(x => x.ID == Original);
                val = ((Round - 1) * League.TeamList.Count()) + (League.TeamList.Count() - index);
            }

            int v = 3500;
            // Only next year's picks use val. Picks of any other year take the else branch.
            if (Year == League.Year + 1)
            {
                // Default slot assumed for an unknown future pick: 20th in round 1 and 15th in
                // later rounds, offset by whole rounds.
                int total = 15;
                if (Round == 1)
                {
                    total = 20;
                }
                int futureVal = ((Round - 1) * League.TeamList.Count()) + total;
                int futureCurrVal = 3500;
                // In September and October the value comes from the original team's Status alone.
                if (League.Today.Date.Month == 9 || League.Today.Date.Month == 10)
                {
                    futureCurrVal = 0;
                    Team t = League.TeamList.Where(x => x.ID == Original).ToList()[0];
                    int total2 = GetTotalFromStatus(t.Status);
                    v = GetValueFromTotal(total2);
                }
                else
                {
                    futureCurrVal = GetValueFromTotal(futureVal);
                    v = GetValueFromTotal(val);
                    int diff = v - futureCurrVal;
                    // Blends from the default slot's value toward the projected one as the season
                    // goes on. For a round-1 pick at slot 5 in December: default 683, projected
                    // 1547, diff 864 * 0.4 = 346, value 1029.
                    float timeDecay = 1f;
                    if (League.Today.Date.Month >= 7 && League.Today.Date.Month <= 10) { timeDecay = 0.2f; }
                    if (League.Today.Date.Month == 11) { timeDecay = 0.2f; }
                    else if (League.Today.Date.Month == 12) { timeDecay = 0.4f; }
                    else if (League.Today.Date.Month == 1) { timeDecay = 0.6f; }
                    else if (League.Today.Date.Month == 2) { timeDecay = 0.8f; }
                    else if (League.Today.Date.Month >= 3 && League.Today.Date.Month < 7) { timeDecay = 1f; }
                    v = futureCurrVal + Convert.ToInt32(diff * timeDecay);
                }
            }
            else
            {
                int currTeam = 0;
                Team t = League.TeamList.Where(x => x.ID == Original).ToList()[0];
                currTeam = GetTotalFromStatus(t.Status);
                // Scales by 1 - (Year - 1 - League.Year) * 0.1. A pick of the current League.Year
                // therefore gets 1.1 times its status value, and one two years ahead gets 0.9
                // times.
                v = Convert.ToInt32(GetValueFromTotal(currTeam) * (1 - ((Year - 1 - League.Year) * 0.1f)));
            }
            return v;
        }

        /// <summary>
        /// Maps a slot number to points with three fitted curves, and totals below 2 keep 3500. For
        /// example, 31 gives 527, 32 gives 518 and 77 gives 209.
        /// </summary>
        public int GetValueFromTotal(int total)
        {
            int v = 3500;
            //f(x)=3999.2x^-0.59
            if (total >= 2 && total < 32)
            {
                v = Convert.ToInt32(3999.2 * Math.Pow(total, -0.59));
                //f(x)=-356.9*ln(x)+1755.3
            }
            else if (total >= 32 && total < 77)
            {
                v = Convert.ToInt32((-356.9 * Math.Log(total)) + 1755.3);
                //f(x)=0.0107x^2-4.4439x+487.96
            }
            else if (total >= 77)
            {
                v = Convert.ToInt32((0.0107 * (total * total)) - (4.4439 * total) + 487.96);
            }
            return v;
        }

        public int GetTotalFromStatus(Hockey_Legacy_2.Enumerable.Status ts)
        {
            // A Status not listed leaves 0, which GetValueFromTotal turns into 3500.
            int total = 0;
            // Adds a per-status slot inside the round; for example, 32 teams, round 2 and
            // Contender give 32 + 20 = 52.
            switch (ts)
            {
                case Hockey_Legacy_2.Enumerable.Status.Rebuilding:
                    total = ((Round - 1) * League.TeamList.Count()) + 7;
                    break;
                case Hockey_Legacy_2.Enumerable.Status.Retooling:
                    total = ((Round - 1) * League.TeamList.Count()) + 10;
                    break;
                case Hockey_Legacy_2.Enumerable.Status.Pretender:
                    total = ((Round - 1) * League.TeamList.Count()) + 15;
                    break;
                case Hockey_Legacy_2.Enumerable.Status.Contender:
                    total = ((Round - 1) * League.TeamList.Count()) + 20;
                    break;
                case Hockey_Legacy_2.Enumerable.Status.Elite:
                    total = ((Round - 1) * League.TeamList.Count()) + 25;
                    break;
                default:
                    break;
            }
            return total;
        }

        public void Select(Player p)
        {
            Player = p;
            p.TeamID = Owner;
            Team t = League.TeamList.Where(x => x.ID == Owner).ToList()[0];
            // Exact type comparison, so a subclass of Skater or Goalie is added to no list or
            // roster, though Player and TeamID are still set.
            if (p.GetType() == typeof(Skater))
            {
                League.SkaterList.Add((Skater)p);
                t.Add((Skater)p, false);
            }
            else if (p.GetType() == typeof(Goalie))
            {
                League.GoalieList.Add((Goalie)p);
                t.Add((Goalie)p, false);
            }
        }

        public Pick Copy()
        {
            // The copy keeps Total but not Player, Edited or any change to Tradeable, which the
            // constructor resets to true.
            return new Pick(Year, Owner, Original, Round) { Total = Total };
        }

        public string ToText()
        {
            // Field order is Year;Original;Owner;Round;ID, with Original before Owner, unlike the
            // constructor's argument order.
            return (Year + ";" + Original + ";" + Owner + ";" + Round + ";" + ID);
        }

        private int GetId()
        {
            // Concatenates digits: "##" adds no padding and prints nothing for 0, so Round 2 with
            // Original 7 appends "27" after the year digits.
            return Convert.ToInt32(Year.ToString() + Round.ToString("##") + Original.ToString("##"));
        }
    }
}
