/*
 * Runs the first-round draft lottery for the next season and writes each team's resulting draft
 * slot into the Total of the matching pick. Lottery makes sure next year's picks exist and calls
 * PickSelection. It then makes three weighted draws over the first TotalTeams entries of the
 * supplied list, and each draw excludes earlier winners. Winners go first and the remaining
 * supplied teams follow in their given order. PickFromPlayoffsPosition then appends playoff teams
 * by tier before slots 1, 2, 3… are written and LotteryDone is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
    public static partial class League
    {

        /// <summary>
        /// Draw results are positions in teams, not IDs, so the order of teams must line up with
        /// the weight-table rows (row 0 carries the heaviest weights) and it needs at least
        /// TotalTeams entries.
        /// </summary>
        public static void Lottery(List<Team> teams)
        {
            // AddPick runs only when no pick for Year + 1 exists yet. The final loop needs a
            // round-1 pick for every ordered team, or First() throws.
            if(PickList.Count(x => x.Year == Year + 1) == 0)
            {
                AddPick(Year + 1);
            }

            PickSelection();

            // Lottery size is the league count minus 16, and the weight table is cut to that many
            // rows; for example, 31 teams gives 15 rows.
            int TotalTeams = TeamList.Count() - 16;

            List<Team> order = new List<Team>();

            List<int[]> colLotteryInfo = new List<int[]>();

            //1. Create Lottery List. Format = {pick 1 Chance, pick 2 Chance, pick 3 Chance}
            colLotteryInfo.Add(new int[] { 185, 165, 144 });
            colLotteryInfo.Add(new int[] { 135, 130, 123 });
            colLotteryInfo.Add(new int[] { 115, 113, 111 });
            colLotteryInfo.Add(new int[] { 95, 96, 97 });
            colLotteryInfo.Add(new int[] { 85, 87, 89 });
            colLotteryInfo.Add(new int[] { 75, 78, 80 });
            colLotteryInfo.Add(new int[] { 65, 68, 71 });
            colLotteryInfo.Add(new int[] { 60, 63, 67 });
            colLotteryInfo.Add(new int[] { 50, 53, 57 });
            colLotteryInfo.Add(new int[] { 35, 38, 41 });
            colLotteryInfo.Add(new int[] { 30, 33, 36 });
            colLotteryInfo.Add(new int[] { 25, 27, 30 });
            colLotteryInfo.Add(new int[] { 20, 22, 24 });
            colLotteryInfo.Add(new int[] { 15, 17, 18 });
            colLotteryInfo.Add(new int[] { 10, 11, 12 });
            colLotteryInfo.Add(new int[] { 10, 11, 12 });

            // All three entries are overwritten by the draws below.
            int[] Selection = new int[] { 0, -1, -2 };

            colLotteryInfo = colLotteryInfo.Take(TotalTeams).ToList();

            //pick 1
            int lot = 0;
            int pick = -1;

            int numberOfTeamsToProcess = TeamList.Count;

            if (numberOfTeamsToProcess > TotalTeams)
            {
                numberOfTeamsToProcess = TotalTeams;
            }

            // Each draw sums one column and maps r onto cumulative ranges. In the first draw, row
            // k wins when prefix(k) < r <= prefix(k+1). With the full table, r = 200 skips row 0
            // (1..185) and lands in row 1 (186..320).
            int total = colLotteryInfo.Take(numberOfTeamsToProcess).Sum(x => x[lot]);

            int r = Generator.Next(1, total + 1);

            bool found = false;
            for (int k = 0; k < numberOfTeamsToProcess && !found; k++)
            {
                if (r > colLotteryInfo.Take(k).Sum(x => x[lot]))
                {
                    if (r <= colLotteryInfo.Take(k + 1).Sum(x => x[lot]))
                    {
                        found = true;
                    }
                }
                if (found && k != pick)
                {
                    pick = k;
                }
            }

            Selection[0] = pick;

            lot++;

            total = colLotteryInfo.Take(numberOfTeamsToProcess).Sum(x => x[lot]);

            r = Generator.Next(1, total + 1);

            found = false;
            // The second draw tests prefix(k) <= r < prefix(k+1), so r equal to total matches no
            // row. Reaching the end without a match resets k and redraws. Hitting the first winner
            // sets k to -1 (0 after k++) and redraws, so only a different row ends the loop.
            for (int k = 0; k < numberOfTeamsToProcess && !found; )
            {
                if (r >= colLotteryInfo.Take(k).Sum(x => x[lot]) && r < colLotteryInfo.Take(k + 1).Sum(x => x[lot]))
                {
                    found = true;
                }
                
                if (found && k == pick)
                {
                    found = false;
                    k = -1;
                    r = Generator.Next(1, total + 1);
                }

                if (found && k != pick)
                {
                    pick = k;
                }

                k++;

                if (k >= numberOfTeamsToProcess && found == false)
                {
                    k = 0;
                    r = Generator.Next(1, total + 1);
                }
            }

            Selection[1] = pick;
            lot++;

            total = colLotteryInfo.Take(numberOfTeamsToProcess).Sum(x => x[lot]);

            r = Generator.Next(1, total + 1);

            found = false;
            // Same scheme as the second draw, but either earlier winner is rejected and redrawn.
            for (int k = 0; k < numberOfTeamsToProcess && !found; )
            {
                if (r >= colLotteryInfo.Take(k).Sum(x => x[lot]) && r < colLotteryInfo.Take(k + 1).Sum(x => x[lot]))
                {
                    found = true;
                }

                if (found)
                {
                    if (k == Selection[0] || k == Selection[1])
                    {
                        found = false;
                        k = -1;
                        r = Generator.Next(1, total + 1);
                    }
                }
                
                if (found && k != Selection[0] && k != Selection[1])
                {
                    pick = k;
                }

                k++;

                if(k >= numberOfTeamsToProcess && found == false)
                {
                    k = 0;
                    r = Generator.Next(1, total + 1);
                }
            }

            Selection[2] = pick;
            int position = 4;

            List<Team> teampool = teams.ToList();

            // Winners take slots 1–3 in draw order, and the rest of teams follows in list order,
            // skipped by ID if already placed.
            for(int k=0; k<3;k++) { order.Add(teampool[Selection[k]]); }

            foreach (var team in teampool)
            {
                if(order.Where(x=>x.ID == team.ID).Count() == 0) { order.Add(team); }
            }

            order = PickFromPlayoffsPosition(position, order);

            for (int k=0; k< order.Count(); k++)
            {
                // The slot number is the list position plus one, stored on the round-1 Year + 1
                // pick originally owned by that team.
                PickList.Where(x => x.Round == 1 && x.Year == Year + 1 && x.Original == order[k].ID).First().Total = k+1;
            }
            LotteryDone = true;
        }


        /// <summary>
        /// Appends three tiers. First come playoff teams that neither lead a division nor sit in
        /// FinalFour, worst record first. Next come division leaders outside FinalFour, lowest
        /// points first. Last is FinalFour in its stored order.
        /// </summary>
        private static List<Team> PickFromPlayoffsPosition(int position, List<Team> order)
        {
            List<Team> availTeams = TeamList.Where(x => x.Playoff).ToList();

            List<Team> tier2Teams = new List<Team>();

            // A FinalFour with more than four entries is cut to the first occurrence of each ID
            // and stored back, so the last tier adds no team twice.
            if (MajorPlayoffs.FinalFour.Count > 4)
            {
                List<Team> tempList = new List<Team>();
                foreach(var team in MajorPlayoffs.FinalFour)
                {
                    if(tempList.Count(x=>x.ID == team.ID) == 0)
                    {
                        tempList.Add(team);
                    }
                }

                MajorPlayoffs.FinalFour = tempList;

            }

            // The ascending sort puts the weakest team first: fewest points, then fewest wins,
            // then lowest goal difference.
            availTeams = availTeams.OrderBy(x => x.Stats.Points).ThenBy(x => x.Stats.Win).ThenBy(x => x.Stats.GF - x.Stats.GA).ToList();

            for (int k = 0; k < 4; k++)
            {
                // Divisions 0 to 3 must each have a team, or [0] throws. The leader is chosen from
                // all of TeamList, with full ties falling back to list order because LINQ ordering
                // is stable. Remove does nothing if that leader isn't in availTeams.
                availTeams.Remove(TeamList.Where(x=>x.Division == k).OrderByDescending(x => x.Stats.Points).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).ToList()[0]);
            }

            foreach(var t in MajorPlayoffs.FinalFour)
            {
                if (availTeams.Where(x => x.ID == t.ID).ToList().Count == 1)
                {
                    availTeams.Remove(t);
                }
            }

            foreach(var t in availTeams)
            {
                order.Add(t);
            }


            for (int k = 0; k < 4; k++)
            {
                // Uses the same leader choice as the removal above, so the teams taken out of the
                // first tier land here.
                tier2Teams.Add(TeamList.Where(x => x.Division == k).OrderByDescending(x => x.Stats.Points).ThenByDescending(x => x.Stats.Win).ThenByDescending(x => x.Stats.GF - x.Stats.GA).ToList()[0]);
            }

            foreach (var t in MajorPlayoffs.FinalFour)
            {
                if (tier2Teams.Where(x => x.ID == t.ID).ToList().Count == 1)
                {
                    tier2Teams.Remove(t);
                }
            }

            foreach (var t in tier2Teams.OrderBy(x => x.Stats.Points).ToList())
            {
                order.Add(t);
            }

            // FinalFour teams receive the last slots.
            foreach (var t in MajorPlayoffs.FinalFour)
            {
                order.Add(t);
            }

            return order;

        }


    }
}
