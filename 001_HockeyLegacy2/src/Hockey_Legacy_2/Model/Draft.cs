/*
 * Runs a seven-round entry draft over League.TeamList. The constructor makes sure this year's
 * rookie class exists, renumbers the supplied picks 1..n and keeps them as Order. Each pick builds
 * a candidate pool from eligible rookies, asks GetNext for the team that owns Order[Selection -
 * 1], and turns the rookie into a signed player with Select. Next then advances Pick and Round.
 * Start, SimAll, Sim and SimRound differ only in how many picks they run, and each of them calls
 * Select then Next once per pick.
 */
using Hockey_Legacy_2.Enumerable;
using HLMCore.Model;
using System.Collections.Generic;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
    public class Draft
    {
        const int MAX_ROUND = 7;
        const int DRAFT_RANGE = 10;
        public int Round { get; set; }
        public int Pick { get; set; }
        public List<Pick> Order { get; set; }
        /// <summary>
        /// Counts down to 0 at the last pick of the final round and goes negative only once Next
        /// moves past it; with 30 teams, Round 1 Pick 1 gives 240 - 31 = 209, Round 7 Pick 30 gives
        /// 0, and Round 8 Pick 1 gives -1.
        /// </summary>
        public int PickLeft { get { return League.TeamList.Count * (MAX_ROUND + 1) - (( (Round * League.TeamList.Count) + Pick)); } }
        /// <summary>
        /// Start checks this only after a completed pick, so a Pause lets the current selection
        /// finish.
        /// </summary>
        private bool Stop { get; set; }

        /// <summary>
        /// One-based overall selection number; GetNext and Select index Order with Selection - 1.
        /// </summary>
        public int Selection { get; set; }

        /// <summary>
        /// Players created by Select, in selection order; Next pairs them by index with Order when
        /// the draft ends.
        /// </summary>
        public List<Player> RookieList { get; set; }

        public Draft(List<Pick> o)
        {
            // Generates a class only when no rookie is eligible this year, so an existing class is
            // reused.
            if (League.RookieList.Count(x => x.DraftEligibility == League.Year) == 0)
            {
                League.CreateRookie2(League.Year);
            }
            o = VerifyDraftPickOrder(o);
            Round = 1;
            Pick = 1;
            Selection = 1;
            if (Order != null) Order.Clear();
            Order = o.OrderBy(x => x.Total).ToList();
            RookieList = new List<Player>();
        }

        /// <summary>
        /// Sorts picks by Total and rewrites Total to the 1-based position, so gaps or duplicates
        /// become a continuous run; e.g. Totals 3, 7, 7 become 1, 2, 3, with ties kept in input
        /// order because OrderBy is stable. The Pick objects passed in are modified.
        /// </summary>
        public List<Pick> VerifyDraftPickOrder(List<Pick> picks)
        {
            List<Pick> SortedList = picks.OrderBy(x => x.Total).ToList();
            for (int i = 0; i < picks.Count; i++)
            {
                int value = i + 1;
                if (SortedList[i].Total != value)
                {
                    SortedList[i].Total = value;
                }
            }
            return SortedList;
        }
        // start the draft, allow user to start and pause
        public void Start()
        {
            // Cleared first so that an earlier Pause does not end the new run after one pick.
            Stop = false;
            do
            {
                // Candidate pool of this year's eligible rookies: lowest DraftClass first, highest
                // PointRecrue within a class, capped at DRAFT_RANGE.
                List<Rookie> pot = League.RookieList.Where(x => x.DraftEligibility == League.Year)
                                                    .OrderBy(x => x.DraftClass)
                                                    .ThenByDescending(x => x.PointRecrue)
                                                    .Take(DRAFT_RANGE)
                                                    .ToList();

                // Keeps only the leading class; if the top ten hold four of class 1 and six of
                // class 2, the random choice is among the four. pot[0] is read, so at least one
                // eligible rookie must remain.
                pot = pot.Where(x => x.DraftClass == pot[0].DraftClass).ToList();

                Select(GetNext(), pot[League.Generator.Next(0, pot.Count)]);
            } while (Next() == false && Stop == false);
        }

        public void Pause()
        {
            Stop = true;
        }

        public bool Next()
        {
            // Advances within the round until every team has picked, then wraps to pick 1 of the
            // next round.
            if (Pick < League.TeamList.Count)
            {
                Pick += 1;
            }
            else
            {
                Pick = 1;
                Round += 1;
            }

            // True only right after the last pick of the final round, which is when the results
            // are recorded.
            if (PickLeft < 0)
            {
                // Rookies of this year's class that were not drafted are dropped.
                League.RookieList.RemoveAll(x => x.DraftEligibility == League.Year);

                List<int[]> RookieAndSign = new List<int[]>();
                int count = 0;
                // Pairs the n-th drafted player with the owner of the n-th pick in Order and
                // stores the pairs as a DraftItem dated next year.
                foreach (Pick pick in Order)
                {
                    RookieAndSign.Add(new int[] { RookieList[count].ID, pick.Owner });
                    count++;
                }
                League.DraftItemList.Add(new DraftItem(League.Year + 1, RookieAndSign));

            }

            // Round 8 means all seven rounds are done; the looping callers stop on true.
            if (Round >= MAX_ROUND + 1)
            { return true; }
            else
            { return false; }
        }

        // add selection to hockey league
        public void Select(Team t, Rookie p)
        {
            if (League.DraftDone == false)
            {
                League.DraftDone = true;
            }

            // Looks up the pick by overall selection number among picks dated next year.
            // When none matches, the pick at this selection in Order supplies the pick ID.
            Pick toRemove = Order.FirstOrDefault(x => x.Total == Selection && x.Year == League.Year + 1);
            Pick pickUsed = toRemove ?? Order[Selection - 1];

            if (p.Position == Position.G)
            {
                // The array carries the draft year (next year), the round, the pick within the
                // round, the drafting team ID and the ID of the pick used.
                Goalie Sign = (Goalie)p.ToPlayer(t.ID, new int[] { League.Year + 1, Round, Pick, t.ID, pickUsed.ID }, false);
                League.GoalieList.Add(Sign);
                t.Add(Sign, false);
                Sign.AddHistory(HistoryTransaction.Draft, Sign.GetDraft());
                RookieList.Add(Sign);
            }
            else
            {
                Skater Sign = (Skater)p.ToPlayer(t.ID, new int[] { League.Year + 1, Round, Pick, t.ID, pickUsed.ID }, false);
                League.SkaterList.Add(Sign);
                t.Add(Sign, false);
                Sign.AddHistory(HistoryTransaction.Draft, Sign.GetDraft());
                RookieList.Add(Sign);
            }
            // Removing the rookie keeps it out of later candidate pools.
            League.RookieList.Remove(p);

            // Only a pick found by the next-year lookup is deleted from the league and from its
            // owner's list; a fallback pick from Order stays.
            if (toRemove != null)
            {
                League.PickList.Remove(toRemove);
                League.TeamList.Where(y => y.ID == toRemove.Owner).First().PickList.Remove(toRemove);
            }



            // Moves to the next slot in Order, which GetNext reads for the next owner.
            Selection += 1;
        }

        /// <summary>
        /// Same loop as Start without the Stop check, so it runs through round seven.
        /// </summary>
        public void SimAll()
        {
            do
            {
                List<Rookie> pot = League.RookieList.Where(x => x.DraftEligibility == League.Year)
                                                    .OrderBy(x => x.DraftClass)
                                                    .ThenByDescending(x => x.PointRecrue)
                                                    .Take(DRAFT_RANGE)
                                                    .ToList();

                pot = pot.Where(x => x.DraftClass == pot[0].DraftClass).ToList();

                Select(GetNext(), pot[League.Generator.Next(0, pot.Count)]);
            } while (Next() == false);
        }

        public void Sim()
        {
            // Does nothing once the draft has gone past the final round.
            if (Round < MAX_ROUND + 1 && Pick < League.TeamList.Count + 1)
            {
                List<Rookie> pot = League.RookieList.Where(x => x.DraftEligibility == League.Year)
                                                    .OrderBy(x => x.DraftClass)
                                                    .ThenByDescending(x => x.PointRecrue)
                                                    .Take(DRAFT_RANGE)
                                                    .ToList();

                pot = pot.Where(x => x.DraftClass == pot[0].DraftClass).ToList();

                Select(GetNext(), pot[League.Generator.Next(0, pot.Count)]);
                Next();
            }
        }

        public void SimRound()
        {
            // Snapshot of the current round; the loop ends when Next moves Round forward or the
            // last round finishes.
            int round = Round;
            while (round == Round && Round < MAX_ROUND + 1)
            {
                List<Rookie> pot = League.RookieList.Where(x => x.DraftEligibility == League.Year)
                                                    .OrderBy(x => x.DraftClass)
                                                    .ThenByDescending(x => x.PointRecrue)
                                                    .Take(DRAFT_RANGE)
                                                    .ToList();

                pot = pot.Where(x => x.DraftClass == pot[0].DraftClass).ToList();

                Select(GetNext(), pot[League.Generator.Next(0, pot.Count)]);
                Next();
            }
        }


        public Team GetNext()
        {
            // Throws if no team has the owner ID, because First has no default.
            return League.TeamList.Where(y => y.ID == Order[Selection - 1].Owner).First();
        }



    }




}
