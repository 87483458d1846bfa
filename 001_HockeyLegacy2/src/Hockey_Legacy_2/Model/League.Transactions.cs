/*
 * Moves players and draft picks between teams through evaluated trades, forced trades and contract
 * signings, and also numbers next season's picks and drives the draft. Trade runs validation
 * first. It may turn an AI offer involving the user's team into a next-day alert; otherwise it
 * compares the value each side gives and, on acceptance, runs the same transfer steps that
 * ForceTrade runs with no checks at all. Both trade paths update the shared static League state:
 * PickList owners, team rosters, TradeHistory and Emails. FAChooseContract lets each player
 * holding offers pick one and signs it through SignPlayer when cap and roster checks pass.
 * PickSelection sets the overall Total numbers that Trade's pick-swap rule compares.
 */
using Hockey_Legacy_2.Enumerable;
using MathNet.Numerics.Distributions;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
    public static partial class League
    {
        /// <summary>
        /// Returns flag2 (whether the trade was executed) on the normal path, but returns flag
        /// (validation passed) when the offer is diverted into a user alert. In that case it
        /// returns true although nothing has moved yet. Retention lists, when present, are indexed
        /// in parallel with the player lists, so RetentionOne[i] belongs to PlayerOne[i].
        /// </summary>
        public static bool Trade(TradeOffer2 offer)
        {
            // flag records whether every validation check passed. A failing check only clears it,
            // so later checks still run and can each post their own error.
            bool flag = true;
            bool flag2 = false;
            int num = 0;
            int num2 = 0;
            // Each side's retained salary is summed only over players with a valid contract,
            // multiplying salary by that player's retention share.
            if (offer.RetentionOne != null)
            {
                for (int i = 0; i < offer.PlayerOne.Count; i++)
                {
                    if (offer.PlayerOne[i].HasValidContract())
                    {
                        // Convert.ToInt32 rounds rather than truncates: a salary of 3,000,001 at
                        // 0.5 retention gives 1,500,000.5, which becomes 1,500,000 (ties round to
                        // even).
                        num += Convert.ToInt32(offer.PlayerOne[i].Contract.Salary * offer.RetentionOne[i]);
                    }
                }
            }
            if (offer.RetentionTwo != null)
            {
                for (int j = 0; j < offer.PlayerTwo.Count; j++)
                {
                    if (offer.PlayerTwo[j].HasValidContract())
                    {
                        num2 += Convert.ToInt32(offer.PlayerTwo[j].Contract.Salary * offer.RetentionTwo[j]);
                    }
                }
            }
            // Each team's projection is computed on a roster estimate where it receives the other
            // side's players and loses its own. The first argument holds the incoming players, as
            // in FAChooseContract's single-player estimate.
            offer.One.GetProjectedSalaryCap(offer.One.LineUp.RosterSalaryEstimation(offer.PlayerTwo, offer.PlayerOne, offer.RetentionTwo, offer.RetentionOne));
            offer.Two.GetProjectedSalaryCap(offer.Two.LineUp.RosterSalaryEstimation(offer.PlayerOne, offer.PlayerTwo, offer.RetentionOne, offer.RetentionTwo));
            // CheckTrade returns an array whose first element is read as a Response. Any value
            // other than Ok fails the trade.
            if ((Response)Verification.CheckTrade(offer.PlayerOne, offer.PlayerTwo, offer.PickOne, offer.PickTwo, offer.One, offer.Two, offer.RetentionOne, offer.RetentionTwo)[0] != Response.Ok)
            {
                flag = false;
            }
            {
                int num3 = 0;
                while (num3 < offer.PlayerTwo.Count)
                {
                    // A player with a pending contract notification, meaning an offer sheet,
                    // blocks the trade. The loop stops at the first such player, so each side
                    // reports at most one error.
                    if (League.Notifications.Where(x => x.IsContract && x.Player.ID == offer.PlayerTwo[num3].ID).Count() > 0)
                    {
                        Error.New(offer.PlayerTwo[num3].FirstName + " " + offer.PlayerTwo[num3].LastName + " can't be traded because he has an offer sheet");
                        flag = false;
                        break;
                    }
                    num3 = checked(num3 + 1);
                }
            }
            {
                int num3 = 0;
                while (num3 < offer.PlayerOne.Count)
                {
                    if (League.Notifications.Where(x => x.IsContract && x.Player.ID == offer.PlayerOne[num3].ID).Count() > 0)
                    {
                        Error.New(offer.PlayerOne[num3].FirstName + " " + offer.PlayerOne[num3].LastName + " can't be traded because he has an offer sheet");
                        flag = false;
                        break;
                    }
                    num3 = checked(num3 + 1);
                }
            }
            // Only the first untradeable pick is reported, and PickOne's are preferred; either
            // side having one fails the trade.
            if (offer.PickOne.Where(x => !x.Tradeable).Count() + offer.PickTwo.Where(x => !x.Tradeable).Count() > 0)
            {
                if (offer.PickOne.Where(x => !x.Tradeable).Count() > 0)
                {
                    Error.New(offer.PickOne.Where(x => !x.Tradeable).First().ToString() + " can't be traded because it is involved in an offer sheet");
                }
                else
                {
                    Error.New(offer.PickTwo.Where(x => !x.Tradeable).First().ToString() + " can't be traded because it is involved in an offer sheet");
                }
                flag = false;
            }
            if (flag)
            {
                // An AI-generated offer touching the user's team is not executed when AutoTrade is
                // off. It is queued as an alert for the user to decide on.
                if (offer.GeneratedByAI && !GameConfig.AutoTrade)
                {
                    if (offer.Two.ID == USER_TEAM || offer.One.ID == USER_TEAM)
                    {
                        // The alert is dated tomorrow, wrapping to day 0 past the end of DayList.
                        // For example, today ID 364 with a DayList count of 365 gives 0.
                        int id = ((League.Today.ID + 1 >= DayList.Count) ? 0 : checked(League.Today.ID + 1));
                        // At most one trade alert is posted per day, and an offer equal to a
                        // still-valid one already offered this month is not repeated. In either
                        // case nothing is queued, but true is still returned.
                        if (League.Notifications.Where(x => x.DayID == id && x.IsTrade).Count() == 0 && ThisMonthTradeOffer.Where(x => x.IsValid() && x.IsEqual(offer)).Count() == 0)
                        {
                            List<Player> list = null;
                            List<Player> list2 = null;
                            List<Pick> list3 = null;
                            List<Pick> list4 = null;
                            Team team = null;
                            // list and list3 always end up as the user's outgoing players and
                            // picks, list2 and list4 as the other team's, and team as the other
                            // team, whichever side the user is on.
                            if (offer.One.ID == USER_TEAM)
                            {
                                list = offer.PlayerOne;
                                list3 = offer.PickOne;
                                list2 = offer.PlayerTwo;
                                list4 = offer.PickTwo;
                                team = offer.Two;
                            }
                            else
                            {
                                list2 = offer.PlayerOne;
                                list4 = offer.PickOne;
                                list = offer.PlayerTwo;
                                list3 = offer.PickTwo;
                                team = offer.One;
                            }
                            ThisMonthTradeOffer.Add(offer);
                            Notifications.Add(new Alert(id, list, list2, list3, list4, team));
                        }
                        return flag;
                    }
                }
                // num4 totals the value team One gives up and num5 the value team Two gives up.
                // Players and picks are both counted.
                int num4 = 0;
                int num5 = 0;
                int num6 = 0;
                foreach (Player item in offer.PlayerOne)
                {
                    // A player with retention is valued on a contract copy built from the
                    // unretained share. Retaining 0.25 gives a copy at 0.75, and the full salary
                    // is passed as the second argument.
                    if (offer.RetentionOne != null && offer.RetentionOne[num6] > 0f)
                    {
                        num4 += item.GetValue(item.Contract.CopyWithRetention(1f - offer.RetentionOne[num6]), (float)item.Contract.Salary);
                    }
                    else
                    {
                        num4 += item.Value;
                    }
                    num6 = checked(num6 + 1);
                }
                num6 = 0;
                foreach (Player item2 in offer.PlayerTwo)
                {
                    if (offer.RetentionTwo != null && offer.RetentionTwo[num6] > 0f)
                    {
                        num5 += item2.GetValue(item2.Contract.CopyWithRetention(1f - offer.RetentionTwo[num6]), (float)item2.Contract.Salary);
                    }
                    else
                    {
                        num5 += item2.Value;
                    }
                    num6 = checked(num6 + 1);
                }
                num4 += offer.PickOne.Sum((Pick x) => x.Value);
                num5 += offer.PickTwo.Sum((Pick x) => x.Value);
                // Totals within 30 of each other always pass. Otherwise the trade passes when
                // One's total scaled by TradeDifficulty reaches Two's. For example, 500 versus 540
                // differs by 40, and at a difficulty of 1.1, 550 ≥ 540 passes, while at 1.0 it
                // fails.
                if (Math.Abs(num4 - num5) <= 30)
                {
                    flag2 = true;
                }
                else if ((double)num4 * GameConfig.TradeDifficulty < (double)num5)
                {
                    flag2 = false;
                }
                else if ((double)num4 * GameConfig.TradeDifficulty >= (double)num5)
                {
                    flag2 = true;
                }
                // A pure one-for-one pick swap for next season is refused when Two would give a
                // pick with a lower Total than it gets. A lower Total is an earlier overall slot,
                // as set by PickSelection.
                if (flag2 && offer.PickOne.Count() == 1 && offer.PickTwo.Count() == 1 && offer.PlayerOne.Count() == 0 && offer.PlayerTwo.Count() == 0 && offer.PickTwo.First().Total < offer.PickOne.First().Total && offer.PickTwo.First().Year == offer.PickOne.First().Year && offer.PickTwo.First().Year == League.Year + 1)
                {
                    flag2 = false;
                }
                if (flag2)
                {
                    // The new Id is one above the largest Id in history, or 0 when the history is
                    // empty. For example, Ids 0, 1 and 4 give 5.
                    offer.SetId((TradeHistory.Count == 0) ? 0 : checked(TradeHistory.Max((TradeOffer2 x) => x.Id) + 1));
                    News.AddTrade(offer.One, offer.Two, offer.PlayerOne, offer.PlayerTwo, offer.PickOne, offer.PickTwo, offer.Id);
                    int num7 = 0;
                    {
                        // num7 walks in step with the foreach so that RetentionOne[num7] matches
                        // the current player.
                        foreach (Player item3 in offer.PlayerOne)
                        {
                            item3.YearlyTradeCount = checked(item3.YearlyTradeCount + 1);
                            if (offer.RetentionOne != null && offer.RetentionOne[num7] > 0f)
                            {
                                // The retained part is charged to the sending team's dead cap
                                // before the player leaves it.
                                offer.One.DeadCapSpace.Add(item3.Contract.Retain(offer.RetentionOne[num7]));
                                offer.One.UpdateDeadSpace();
                            }
                            // ClearCaptain runs while TeamID still holds the old team, so the
                            // captaincy is cleared on the team the player leaves.
                            item3.ClearCaptain(item3.GetTeam());
                            item3.TeamID = offer.Two.ID;
                            // Pending offers on the player are dropped so they do not carry over
                            // to the new team.
                            item3.Offers.Clear();
                            // The cast follows Position: G is added as a Goalie, and every other
                            // position as a Skater.
                            if (item3.Position == Enumerable.Position.G)
                            {
                                // The last argument is true only when the receiving team is not
                                // the user's.
                                offer.Two.Add((Goalie)item3, isTrade: true, offer.Two.ID != USER_TEAM);
                            }
                            else
                            {
                                offer.Two.Add((Skater)item3, isTrade: true, offer.Two.ID != USER_TEAM);
                            }
                            // The player is added to the receiver before being removed from the
                            // sender.
                            offer.One.Remove(item3, isTrade: true, offer.One.ID != USER_TEAM);
                            num7 = checked(num7 + 1);
                            item3.ChangedTeam();
                        }
                    }
                    num7 = 0;
                    {
                        // Mirror of the loop above for team Two's players, with dead cap charged
                        // to team Two.
                        foreach (Player item4 in offer.PlayerTwo)
                        {
                            item4.YearlyTradeCount = checked(item4.YearlyTradeCount + 1);
                            if (offer.RetentionTwo != null && offer.RetentionTwo[num7] > 0f)
                            {
                                offer.Two.DeadCapSpace.Add(item4.Contract.Retain(offer.RetentionTwo[num7]));
                                offer.Two.UpdateDeadSpace();
                            }
                            item4.ClearCaptain(item4.GetTeam());
                            item4.TeamID = offer.One.ID;
                            item4.Offers.Clear();
                            if (item4.Position == Enumerable.Position.G)
                            {
                                offer.One.Add((Goalie)item4, isTrade: true, offer.One.ID != USER_TEAM);
                            }
                            else
                            {
                                offer.One.Add((Skater)item4, isTrade: true, offer.One.ID != USER_TEAM);
                            }
                            offer.Two.Remove(item4, isTrade: true, offer.Two.ID != USER_TEAM);
                            num7 = checked(num7 + 1);
                            item4.ChangedTeam();
                        }
                    }
                    foreach (Pick item5 in offer.PickOne)
                    {
                        // The league-wide PickList entry with the same ID gets the new owner, and
                        // the pick object itself moves between the two teams' lists.
                        PickList.Where((Pick x) => x.ID == item5.ID).FirstOrDefault().Owner = offer.Two.ID;
                        offer.One.Remove(item5);
                        offer.Two.Add(item5);
                    }
                    foreach (Pick item6 in offer.PickTwo)
                    {
                        PickList.Where((Pick x) => x.ID == item6.ID).FirstOrDefault().Owner = offer.One.ID;
                        offer.Two.Remove(item6);
                        offer.One.Add(item6);
                    }
                    Contract asking = null;
                    // On an AI receiving team, players for whom IsQA() holds get their asking
                    // contract when it fits the cap. Failing that, they get GetMinAsk(8) shortened
                    // to one year. If neither fits, their contract and QA flag stay unchanged.
                    if (offer.One.ID != USER_TEAM)
                    {
                        foreach (Player item7 in offer.PlayerTwo.Where((Player x) => x.IsQA()))
                        {
                            item7.GetAskContract();
                            asking = item7.AskingContract;
                            item7.ClearCaptain(item7.GetTeam());
                            asking.SetTeamId(offer.One.ID);
                            if (offer.One.CapSpace >= asking.Salary)
                            {
                                item7.Contract = asking;
                                item7.QA = false;
                                News.AddFA(offer.One, item7, asking);
                            }
                            else
                            {
                                asking = item7.GetMinAsk(8);
                                asking.Lenght = 1;
                                if (offer.One.CapSpace >= asking.Salary)
                                {
                                    item7.Contract = asking;
                                    item7.QA = false;
                                    News.AddFA(offer.One, item7, asking);
                                }
                            }
                            item7.ChangedTeam();
                        }
                    }
                    if (offer.Two.ID != USER_TEAM)
                    {
                        foreach (Player player in offer.PlayerOne.Where((Player x) => x.IsQA()))
                        {
                            player.GetAskContract();
                            asking = player.AskingContract;
                            player.ClearCaptain(player.GetTeam());
                            asking.SetTeamId(offer.Two.ID);
                            if (offer.Two.CapSpace >= asking.Salary)
                            {
                                player.Contract = asking;
                                player.QA = false;
                                News.AddFA(offer.Two, player, asking);
                            }
                            else
                            {
                                asking = player.GetMinAsk(8);
                                asking.Lenght = 1;
                                if (offer.Two.CapSpace >= asking.Salary)
                                {
                                    player.Contract = asking;
                                    player.QA = false;
                                    News.AddFA(offer.Two, player, asking);
                                }
                            }
                            player.ChangedTeam();
                        }
                    }
                    // AI teams always rebuild their lines; the user's team does so only when
                    // UpdateLineupOnTrade is set.
                    if (offer.One.ID != USER_TEAM || GameConfig.UpdateLineupOnTrade)
                    {
                        offer.One.LineUp.BestLines();
                    }
                    if (offer.Two.ID != USER_TEAM || GameConfig.UpdateLineupOnTrade)
                    {
                        offer.Two.LineUp.BestLines();
                    }
                    // With minor leagues enabled, the affiliate's lines are rebuilt under the same
                    // condition as its parent team.
                    if (GameConfig.MinorLeague)
                    {
                        if (offer.One.ID != USER_TEAM || GameConfig.UpdateLineupOnTrade)
                        {
                            GetTeam(offer.One.Affiliate).LineUp.BestLines();
                        }
                        if (offer.Two.ID != USER_TEAM || GameConfig.UpdateLineupOnTrade)
                        {
                            GetTeam(offer.Two.Affiliate).LineUp.BestLines();
                        }
                    }
                    // Stock, trade blocks and numbers are refreshed only after both rosters and
                    // pick lists are final.
                    offer.One.SetStock();
                    offer.Two.SetStock();
                    offer.One.TradeBlock.SetTradeBlock();
                    offer.Two.TradeBlock.SetTradeBlock();
                    offer.One.GenerateNumber();
                    offer.Two.GenerateNumber();
                    // The message is built from the offer before Compress is called on it, and the
                    // offer is added to history last.
                    Emails.Add(new HLMCore.Model.Message(offer, League.Today.Date));
                    offer.Compress(League.Today.Date);
                    TradeHistory.Add(offer);
                }
            }
            return flag2;
        }

        /// <summary>
        /// Wraps the loose lists into a TradeOffer2 and delegates. The retention lists must line up
        /// index-for-index with their player lists.
        /// </summary>
        public static void ForceTrade(Team t1, Team t2, List<Player> t1p, List<Player> t2p, List<Pick> t1pi, List<Pick> t2pi, List<float> retainOne, List<float> retainTwo, bool addToNews = true)
        {
            TradeOffer2 offer = new TradeOffer2(t1, t2, t1p, t2p, t1pi, t2pi, retainOne, retainTwo);
            League.ForceTrade(offer, addToNews);
        }

        /// <summary>
        /// Runs the transfer steps of an accepted Trade with no validation, valuation or alert.
        /// Unlike Trade, it does not call SetStock or GenerateNumber. With addToNews false, no Id
        /// is assigned and no news, email, history entry or signing news is recorded.
        /// </summary>
        public static void ForceTrade(TradeOffer2 offer, bool addToNews = true)
        {
            // num indexes the retention list in step with the current player, exactly as num7 does
            // in Trade.
            int num = 0;
            foreach (Player item in offer.PlayerOne)
            {
                item.YearlyTradeCount = checked(item.YearlyTradeCount + 1);
                if (offer.RetentionOne != null && offer.RetentionOne[num] > 0f)
                {
                    offer.One.DeadCapSpace.Add(item.Contract.Retain(offer.RetentionOne[num]));
                    offer.One.UpdateDeadSpace();
                }
                item.ClearCaptain(item.GetTeam());
                item.TeamID = offer.Two.ID;
                item.Offers.Clear();
                if (item.Position == Enumerable.Position.G)
                {
                    offer.Two.Add((Goalie)item, isTrade: true, offer.Two.ID != USER_TEAM);
                }
                else
                {
                    offer.Two.Add((Skater)item, isTrade: true, offer.Two.ID != USER_TEAM);
                }
                offer.One.Remove(item, isTrade: true, offer.One.ID != USER_TEAM);
                num = checked(num + 1);
                item.ChangedTeam();
            }
            num = 0;
            foreach (Player item2 in offer.PlayerTwo)
            {
                item2.YearlyTradeCount = checked(item2.YearlyTradeCount + 1);
                if (offer.RetentionTwo != null && offer.RetentionTwo[num] > 0f)
                {
                    offer.Two.DeadCapSpace.Add(item2.Contract.Retain(offer.RetentionTwo[num]));
                    offer.Two.UpdateDeadSpace();
                }
                item2.ClearCaptain(item2.GetTeam());
                item2.TeamID = offer.One.ID;
                item2.Offers.Clear();
                if (item2.Position == Enumerable.Position.G)
                {
                    offer.One.Add((Goalie)item2, isTrade: true, offer.One.ID != USER_TEAM);
                }
                else
                {
                    offer.One.Add((Skater)item2, isTrade: true, offer.One.ID != USER_TEAM);
                }
                offer.Two.Remove(item2, isTrade: true, offer.Two.ID != USER_TEAM);
                num = checked(num + 1);
                item2.ChangedTeam();
            }
            foreach (Pick item3 in offer.PickOne)
            {
                PickList.Where((Pick x) => x.ID == item3.ID).FirstOrDefault().Owner = offer.Two.ID;
                offer.One.Remove(item3);
                offer.Two.Add(item3);
            }
            foreach (Pick item4 in offer.PickTwo)
            {
                PickList.Where((Pick x) => x.ID == item4.ID).FirstOrDefault().Owner = offer.One.ID;
                offer.Two.Remove(item4);
                offer.One.Add(item4);
            }
            Contract contract = null;
            // Qualifying-offer players get only their asking contract here, with no one-year
            // minimum-ask retry. If it does not fit the cap, the contract is left unchanged.
            if (offer.One.ID != USER_TEAM)
            {
                foreach (Player item5 in offer.PlayerTwo.Where((Player x) => x.IsQA()))
                {
                    item5.GetAskContract();
                    item5.ClearCaptain(item5.GetTeam());
                    contract = item5.AskingContract;
                    contract.SetTeamId(offer.One.ID);
                    if (offer.One.CapSpace >= contract.Salary)
                    {
                        item5.Contract = contract;
                        item5.QA = false;
                        if (addToNews)
                        {
                            News.AddFA(offer.One, item5, contract);
                        }
                    }
                    item5.ChangedTeam();
                }
            }
            if (offer.Two.ID != USER_TEAM)
            {
                foreach (Player item6 in offer.PlayerOne.Where((Player x) => x.IsQA()))
                {
                    item6.GetAskContract();
                    item6.ClearCaptain(item6.GetTeam());
                    contract = item6.AskingContract;
                    contract.SetTeamId(offer.Two.ID);
                    if (offer.Two.CapSpace >= contract.Salary)
                    {
                        item6.Contract = contract;
                        item6.QA = false;
                        if (addToNews)
                        {
                            News.AddFA(offer.Two, item6, contract);
                        }
                    }
                    item6.ChangedTeam();
                }
            }
            if (offer.One.ID != USER_TEAM || GameConfig.UpdateLineupOnTrade)
            {
                offer.One.LineUp.BestLines();
            }
            if (offer.Two.ID != USER_TEAM || GameConfig.UpdateLineupOnTrade)
            {
                offer.Two.LineUp.BestLines();
            }
            // Affiliate lines are rebuilt only for non-user teams here, whatever
            // UpdateLineupOnTrade says.
            if (GameConfig.MinorLeague)
            {
                if (offer.One.ID != USER_TEAM)
                {
                    GetTeam(offer.One.Affiliate).LineUp.BestLines();
                }
                if (offer.Two.ID != USER_TEAM)
                {
                    GetTeam(offer.Two.Affiliate).LineUp.BestLines();
                }
            }
            offer.One.TradeBlock.SetTradeBlock();
            offer.Two.TradeBlock.SetTradeBlock();
            // The Id is assigned only when the trade is recorded, so unrecorded forced trades keep
            // whatever Id the offer already had.
            if (addToNews)
            {
                offer.SetId((TradeHistory.Count == 0) ? 0 : checked(TradeHistory.Max((TradeOffer2 x) => x.Id) + 1));
                News.AddTrade(offer.One, offer.Two, offer.PlayerOne, offer.PlayerTwo, offer.PickOne, offer.PickTwo, offer.Id);
                Emails.Add(new HLMCore.Model.Message(offer, League.Today.Date));
                offer.Compress(League.Today.Date);
                TradeHistory.Add(offer);
            }
        }

        /// <summary>
        /// Returns false only when a restricted free agent's compensation picks cannot be produced.
        /// Every other path returns true, including the offer-sheet path whether or not the sheet
        /// was added.
        /// </summary>
        public static bool SignPlayer(Player player, Contract contract)
        {
            // team is the player's current team and may be null; team2 is the team named on the
            // contract.
            Team team = player.GetTeam();
            Team team2 = GetTeam(contract.TeamID);
            // Another team signing a user-team player creates an offer sheet for the user to match
            // instead of moving the player.
            if (team != null && team.ID == USER_TEAM && contract.TeamID != USER_TEAM)
            {
                if (UserTeam.CanOfferSheet(player))
                {
                    UserTeam.AddOfferSheet(player, contract);
                }
            }
            else
            {
                // A restricted free agent leaving his current team costs the signing team
                // compensation picks based on salary and length.
                if (player.IsRFA && player.TeamID != UFA_TEAM_ID && contract.TeamID != player.TeamID)
                {
                    List<Pick> list = RFACompensation(contract.Salary, contract.Lenght, GetTeam(contract.TeamID));
                    if (list != null)
                    {
                        foreach (Pick item in list)
                        {
                            // Each compensation pick moves from the signing team to the old team
                            // and is made tradeable again.
                            item.Tradeable = true;
                            team.PickList.Add(item);
                            team2.Remove(item);
                            item.Owner = team.ID;
                        }
                        player.HasOfferSheet = false;
                    }
                    else
                    {
                        return false;
                    }
                }
                if (team != null)
                {
                    // The null-conditional makes a missing OfferSheetList compare as not greater
                    // than zero, so removal is skipped.
                    if (team.OfferSheetList?.Count((ValueTuple<int, Contract> x) => x.Item1 == player.ID) > 0)
                    {
                        team.OfferSheetList.RemoveAll((ValueTuple<int, Contract> x) => x.Item1 == player.ID);
                    }
                }
                // An extension is attached to the current contract and leaves the team unchanged.
                // A new contract replaces the current one, moves the player to team2 and clears
                // the QA flag.
                if (contract.IsExtension)
                {
                    player.Contract.SetExtension(contract);
                    player.AskingContract = null;
                }
                else
                {
                    player.Contract = contract;
                    player.AskingContract = null;
                    player.TeamID = team2.ID;
                    player.QA = false;
                }
                if (!contract.IsExtension)
                {
                    // Removal is checked separately for the skater and goalie lists so the player
                    // leaves whichever one holds him.
                    if (team != null && team.SkaterList.Count((Skater x) => x.ID == player.ID) > 0)
                    {
                        team.Remove(player, isTrade: false, team2.ID != USER_TEAM || GameConfig.AutoSignFreeAgent);
                    }
                    if (team != null && team.GoalieList.Count((Goalie x) => x.ID == player.ID) > 0)
                    {
                        team.Remove(player, isTrade: false, team2.ID != USER_TEAM || GameConfig.AutoSignFreeAgent);
                    }
                    // The player is added only if team2's matching list does not already contain
                    // his ID, which avoids a duplicate entry.
                    if (player.Position != Enumerable.Position.G && team2.SkaterList.Count((Skater x) => x.ID == player.ID) == 0)
                    {
                        team2.Add(player, isTrade: false, team2.ID != USER_TEAM || GameConfig.AutoSignFreeAgent);
                    }
                    else if (player.Position == Enumerable.Position.G && team2.GoalieList.Count((Goalie x) => x.ID == player.ID) == 0)
                    {
                        team2.Add(player, isTrade: false, team2.ID != USER_TEAM || GameConfig.AutoSignFreeAgent);
                    }
                }
                // The signing team's lines are rebuilt for AI teams, in the offseason, or when any
                // of the listed auto-sign or lineup options is on. The old team is handled the
                // same way just below.
                if (team2.ID != USER_TEAM || GameConfig.AutoSignOwnFreeAgent || GameConfig.AutoSignFreeAgent || League.Today.Offseason || GameConfig.UpdateLineupOnSigning)
                {
                    team2.LineUp.BestLines();
                    if (GameConfig.MinorLeague)
                    {
                        GetTeam(team2.Affiliate).LineUp.BestLines();
                    }
                }
                if (team != null && (team.ID != USER_TEAM || GameConfig.AutoSignOwnFreeAgent || GameConfig.AutoSignFreeAgent || League.Today.Offseason || GameConfig.UpdateLineupOnSigning))
                {
                    team.LineUp.BestLines();
                    if (GameConfig.MinorLeague)
                    {
                        GetTeam(team.Affiliate).LineUp.BestLines();
                    }
                }
                // A player without YearStats gets ChangedTeam here, since no trade path has called
                // it for him.
                if (player.YearStats == null)
                {
                    player.ChangedTeam();
                }
                // Once the player is on the user's team, status entries whose first field is his
                // ID are dropped.
                if (player.TeamID == USER_TEAM)
                {
                    PreviousStatusInfo.RemoveAll((string[] x) => x[0] == player.ID.ToString());
                }
                team2.TradeBlock.SetTradeBlock();
                player.Offers.Clear();
                team2.GenerateNumber();
                News.AddFA(team2, player, contract);
            }
            return true;
        }

        /// <summary>
        /// Handles each skater and then each goalie holding offers. Each lets the player choose a
        /// contract and signs it through SignPlayer when the chosen team can afford it and passes
        /// its roster-limit check.
        /// </summary>
        public static void FAChooseContract(bool u)
        {
            Contract contract = null;
            Team team = null;
            // ToList fixes the candidate set before any signing clears a player's offers.
            foreach (Skater item in SkaterList.Where((Skater x) => x.Offers.Count > 0).ToList())
            {
                contract = item.FreeAgencyChoose();
                if (contract != null)
                {
                    team = TeamList.Where((Team x) => x.ID == contract.TeamID).FirstOrDefault();
                    bool flag = false;
                    bool flag2 = false;
                    // An extension is checked against next season's cap space and contract limit,
                    // since it takes effect then.
                    if (contract.IsExtension)
                    {
                        int nextYearCapSpace = team.GetNextYearCapSpace();
                        flag = contract.Salary <= nextYearCapSpace;
                        flag2 = Verification.NextYearMaxContract(team, 1);
                    }
                    else
                    {
                        flag2 = Verification.MaxContract(team, 1);
                        // The chosen contract is swapped in only for the salary estimate and then
                        // restored. This lets the estimate see the new salary while leaving the
                        // player's contract as it was if the signing fails.
                        Contract contract2 = item.Contract;
                        item.Contract = contract;
                        int num = team.LineUp.RosterSalaryEstimation(new List<Player>
                        {
                            item
                        }, new List<Player>(), new List<float>(), new List<float>());
                        item.Contract = contract2;
                        // For example, an estimate of 82 against a cap of 80 blocks the signing
                        // even when the roster-limit check passes.
                        flag = num <= SalaryCap;
                    }
                    // The roster-limit check can be bypassed by a restricted free agent re-signing
                    // with his own team while IsQA() holds. The cap check cannot be bypassed.
                    if ((flag2 || (contract.TeamID == item.TeamID && item.IsRFA && item.IsQA())) && flag)
                    {
                        SignPlayer(item, contract);
                    }
                }
            }
            foreach (Goalie item2 in GoalieList.Where((Goalie x) => x.Offers.Count > 0).ToList())
            {
                contract = item2.FreeAgencyChoose();
                if (contract != null)
                {
                    team = TeamList.Where((Team x) => x.ID == contract.TeamID).FirstOrDefault();
                    bool flag3 = false;
                    bool flag4 = false;
                    if (contract.IsExtension)
                    {
                        int nextYearCapSpace2 = team.GetNextYearCapSpace();
                        flag3 = contract.Salary <= nextYearCapSpace2;
                        flag4 = Verification.NextYearMaxContract(team, 1);
                    }
                    else
                    {
                        Contract contract3 = item2.Contract;
                        item2.Contract = contract;
                        int num2 = team.LineUp.RosterSalaryEstimation(new List<Player>
                        {
                            item2
                        }, new List<Player>(), new List<float>(), new List<float>());
                        item2.Contract = contract3;
                        flag3 = num2 <= SalaryCap;
                        flag4 = Verification.MaxContract(team, 1);
                    }
                    // Goalies must additionally pass MaxGoalie for the chosen team.
                    if (((flag4 || (contract.TeamID == item2.TeamID && item2.IsRFA && item2.IsQA())) && Verification.MaxGoalie(team, 1)) && flag3)
                    {
                        SignPlayer(item2, contract);
                    }
                }
            }
        }

        /// <summary>
        /// The body is empty, so calling it changes nothing.
        /// </summary>
        public static void UpdateLineups()
        {
        }

        /// <summary>
        /// Numbers all of next season's picks with a running overall Total across seven rounds,
        /// ordering teams within each round by reversed league standing.
        /// </summary>
        public static void PickSelection()
        {
            int num = 1;
            for (int i = 1; i < 8; i = checked(i + 1))
            {
                // The standing is fetched again and reversed for each round, and num keeps
                // counting across rounds. With 30 teams, round 1 gets 1 to 30 and round 2 starts
                // at 31.
                List<Team> leagueStanding = GetLeagueStanding();
                leagueStanding.Reverse();
                foreach (Team item in leagueStanding)
                {
                    // Picks are matched by their Original team, so a traded pick keeps the slot of
                    // the team it came from.
                    foreach (Pick item2 in from x in PickList
                                           where x.Year == Year + 1 && x.Original == item.ID && x.Round == i
                                           select x into w
                                           select w)
                    {
                        item2.Total = num;
                        num = checked(num + 1);
                    }
                }
            }
        }

        public static void Draft(int i)
        {
            // A new Draft is built from next season's picks on every call, whatever mode is
            // requested.
            TheDraft = new Draft((from x in PickList
                                  where x.Year == Year + 1
                                  select x).ToList());
            // Modes 0 to 4 map to SimAll, SimRound, Sim, Start and Pause. Any other value only
            // rebuilds the draft and refreshes team picks.
            if (i == 0)
            {
                TheDraft.SimAll();
            }
            else if (i == 1)
            {
                TheDraft.SimRound();
            }
            else if (i == 2)
            {
                TheDraft.Sim();
            }
            else if (i == 3)
            {
                TheDraft.Start();
            }
            else if (i == 4)
            {
                TheDraft.Pause();
            }
            // Each team's picks are refreshed after the draft step, whichever mode ran.
            foreach (Team team in TeamList)
            {
                team.UpdatePick();
            }
        }
    }
}
