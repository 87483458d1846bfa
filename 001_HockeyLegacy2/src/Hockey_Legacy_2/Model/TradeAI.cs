/*
 * Builds and executes computer-generated trades between league teams. The entry points choose
 * buyers, sellers and target players from the shared League state: statuses, cap space, trade
 * blocks and needs. They then call Buy or Sell2 to assemble TradeOffer2 candidates; RFASell builds
 * candidates the same way but does not execute them. Each candidate starts as a one-sided offer,
 * is copied and given one counter-asset, and is then balanced by Equalize, which recursively adds
 * picks or skaters from the side that owes value; some Buy paths also run Fix to repair cap
 * problems. A candidate counts only if IsFair and IsTradeable both hold, and the offer chosen by a
 * caller is marked GeneratedByAI and passed to League.Trade, which returns whether the trade went
 * through.
 */
using HLMCore.Model;
using Hockey_Legacy_2.Enumerable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
    /// <summary>
    /// The class has no fields and every method is static, so all it reads or changes is reached
    /// through the static League object, the teams' trade blocks and the TradeOffer2 instances it
    /// creates.
    /// </summary>
    public class TradeAI
    {
        /// <summary>
        /// Lets each eligible team try to buy one asset that fills the given need. A team qualifies
        /// when it is not the user team (unless GameConfig.AutoTrade is on), its trade block
        /// reports the need, and its cap space is at least League.MinSalary; teams are visited in
        /// order of their Random value. The list is materialised with ToList before any trade runs,
        /// so a trade made for one team does not drop later teams from the pass, even if it changed
        /// their cap space or needs.
        /// </summary>
        public static void SuperFix(HLMCore.Model.Needs need, TradeType type)
        {
            // Without braces this check guards only the foreach below; with AutoAITradeDisabled
            // set the method does nothing.
            if(!League.GameConfig.AutoAITradeDisabled)
            foreach (Team team in League.TeamList.Where(x => (League.GameConfig.AutoTrade || x.ID != League.UserTeam.ID) && x.TradeBlock.HasNeed(need) && x.CapSpace >= League.MinSalary).OrderBy(x => x.Random).ToList())
            {
                // tradeNow is true, so Buy stops at the first fair and tradeable offer and the
                // list holds at most one item; FirstOrDefault yields null when the search found
                // nothing.
                var tradeOffer = Buy(need, team, type, true).FirstOrDefault();
                if (tradeOffer != null)
                {
                    tradeOffer.GeneratedByAI = true;
                    // The bool from League.Trade is ignored; a rejected trade just moves the loop
                    // on to the next team.
                    League.Trade(tradeOffer);
                }
            }
        }

        /// <summary>
        /// Lets teams without a high-rated goalie buy one. A buyer is an eligible team with no
        /// goalie who has a valid contract and Overall 84 or more. A seller must have more than one
        /// tradeable goalie at that level, so after selling one it still has another. Buyers are
        /// fixed once by ToList, while sellers are rebuilt for each buyer, so a trade earlier in
        /// the pass is seen by later buyers.
        /// </summary>
        public static void SuperFixGoalie()
        {
            // Brace-less guard: it covers only the outer foreach.
            if (!League.GameConfig.AutoAITradeDisabled)
            foreach (Team buying in League.TeamList.Where(x => (League.GameConfig.AutoTrade || x.ID != League.UserTeam.ID) && x.GoalieList.Count(y => y.HasValidContract() && y.Overall >= 84) == 0).OrderBy(x => x.Random).ToList())
            {
                // Sellers are the other eligible teams, excluding the current buyer, taken in
                // Random order.
                foreach (Team team in League.TeamList.Where(x => (League.GameConfig.AutoTrade || x.ID != League.UserTeam.ID) && x.ID != buying.ID && x.GoalieList.Count(y => y.IsTradeable() && y.Overall >= 84) > 1).OrderBy(x => x.Random).ToList())
                {
                    // Of the seller's qualifying goalies, the one with the lowest Value is
                    // offered, so the higher-valued ones stay with the seller.
                    Goalie goalieToSell = team.GoalieList.Where(x => x.IsTradeable() && x.Overall >= 84).OrderBy(x => x.Value).FirstOrDefault();
                    if (goalieToSell != null)
                    {
                        // The buyer is passed as the acquiring side with TradeType.Normal, so Buy
                        // tries its block players and then the skaters the seller lists as a need.
                        var tradeOffer = Buy(goalieToSell, buying, TradeType.Normal, true).FirstOrDefault();
                        if (tradeOffer != null)
                        {
                            tradeOffer.GeneratedByAI = true;
                            // A successful trade ends the search for this buyer; a rejected one
                            // lets the next seller try.
                            if (League.Trade(tradeOffer))
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets over-cap teams shed salary. Teams with negative CapSpace are visited from most to
        /// least over the cap, because sorting ascending puts the most negative value first. For
        /// each team, the lowest-valued skater whose contract can cover the overage is offered
        /// through Sell2 with TradeType.Salary. At most one trade per team is attempted.
        /// </summary>
        public static void SuperFixSalary2()
        {
            if (!League.GameConfig.AutoAITradeDisabled)
            foreach (Team team in League.TeamList.Where(x => (League.GameConfig.AutoTrade || x.ID != League.UserTeam.ID) && x.CapSpace < 0).OrderBy(x => x.CapSpace).ToList())
            {
                bool made = false;
                //sell guys I don't need
                List<Skater> possibleMatches = team.SkaterList.Where(x => x.IsTradeable() && !team.TradeBlock.IsUntradeable(x) && x.GetCapWeight() + League.MinSalary >= Math.Abs(team.CapSpace) && !team.TradeBlock.IsNeed(x, false)).OrderBy(x => x.Value).ToList();
                // The filter above keeps tradeable skaters that are neither marked untradeable nor
                // a need, and whose GetCapWeight plus MinSalary reaches the overage. Example:
                // CapSpace -2,000,000 with MinSalary 750,000 requires a cap weight of at least
                // 1,250,000, because adding MinSalary lowers the threshold by one minimum salary.
                // The lowest Value comes first.
                if (possibleMatches.Count > 0)
                {
                    foreach (Skater skaterSell in possibleMatches)
                    {
                        // Sell2 with Salary looks for a receiving team that does not count this
                        // skater as surplus (for a bad contract, a team with BadContractNeed),
                        // paid with one pick or one surplus skater.
                        var tradeOffer = Sell2(skaterSell, team, TradeType.Salary, true).FirstOrDefault();
                        if (tradeOffer != null)
                        {
                            tradeOffer.GeneratedByAI = true;
                            made = true;
                            // The first offer found is attempted, and the loop stops whether
                            // League.Trade succeeds or not; later skaters are not tried.
                            League.Trade(tradeOffer);
                            break;
                        }
                        if (made)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes a computer team's trade block, then tries to patch four fixed depth needs with
        /// one Minor purchase each. The user team is skipped by comparing against League.USER_TEAM.
        /// The needs are checked in a fixed order (fourth-line C, fourth-line LW, third-pair D,
        /// backup G), so earlier ones get first use of the team's assets and cap space. Each need
        /// is handled on its own, and a missing or rejected trade does not stop the later checks.
        /// </summary>
        public static void SuperFixInjury(Team team)
        {
            if (!League.GameConfig.AutoAITradeDisabled && team.ID != League.USER_TEAM)
            {
                // SetTradeBlock runs first so that every HasNeed call below reads freshly set
                // needs.
                team.TradeBlock.SetTradeBlock();
                // Each need is built from a position and a role; the extra argument used for D and
                // G below is passed as given.
                HLMCore.Model.Needs need = new HLMCore.Model.Needs(Position.C, Role.FourthLine);
                if (team.TradeBlock.HasNeed(need))
                {
                    // Buy(Needs) runs its search only for TradeType.Minor, which is the type used
                    // in each of the four calls here.
                    var tradeOffer = Buy(need, team, TradeType.Minor, true).FirstOrDefault();
                    if (tradeOffer != null)
                    {
                        tradeOffer.GeneratedByAI = true;
                        League.Trade(tradeOffer);
                    }
                }
                // Same pattern for a fourth-line LW; HasNeed is evaluated after any trade made for
                // the centre.
                need = new HLMCore.Model.Needs(Position.LW, Role.FourthLine);
                if (team.TradeBlock.HasNeed(need))
                {
                    var tradeOffer = Buy(need, team, TradeType.Minor, true).FirstOrDefault();
                    if (tradeOffer != null)
                    {
                        tradeOffer.GeneratedByAI = true;
                        League.Trade(tradeOffer);
                    }
                }
                // Defence need with Role.ThirdPair and the extra argument 1.
                need = new HLMCore.Model.Needs(Position.D, Role.ThirdPair, 1);
                if (team.TradeBlock.HasNeed(need))
                {
                    var tradeOffer = Buy(need, team, TradeType.Minor, true).FirstOrDefault();
                    if (tradeOffer != null)
                    {
                        tradeOffer.GeneratedByAI = true;
                        League.Trade(tradeOffer);
                    }
                }
                // Backup goalie need; Buy routes Position.G to the sellers' GoalieList instead of
                // their SkaterList.
                need = new HLMCore.Model.Needs(Position.G, Role.Backup, 1);
                if (team.TradeBlock.HasNeed(need))
                {
                    var tradeOffer = Buy(need, team, TradeType.Minor, true).FirstOrDefault();
                    if (tradeOffer != null)
                    {
                        tradeOffer.GeneratedByAI = true;
                        League.Trade(tradeOffer);
                    }
                }
            }
        }

        /// <summary>
        /// Proposes at most one AI-initiated trade involving the user team and executes it through
        /// League.Trade. It runs only when AI trades are enabled and AutoTrade is off. A rebuilding
        /// or retooling user team sells: first from its block, then by offering expiring veterans
        /// to non-rebuilding teams. Any other user team has its block players sold, then is offered
        /// expiring veterans from rebuilding or retooling teams. Each phase returns as soon as one
        /// trade succeeds.
        /// </summary>
        public static void GenerateUserTeamTradeOffer()
        {
            // made records a successful League.Trade so that the following phase is skipped by an
            // early return.
            bool made = false;
            if (!League.GameConfig.AutoAITradeDisabled && !League.GameConfig.AutoTrade)
            {
                //start by selling players off the user trade block
                if (League.UserTeam.Status == Status.Rebuilding || League.UserTeam.Status == Status.Retooling)
                {
                    // Block players are tried in Random order; for each one, Sell2 collects every
                    // passing offer (tradeNow false) before one is picked.
                    foreach (Player player in League.UserTeam.TradeBlock.OnTheBlock.OrderBy(x => x.Random))
                    {
                        // Ordering by League.Generator.Next(0, 10) shuffles the offers coarsely:
                        // OrderByDescending computes each key once, and offers that draw the same
                        // number keep their Sell2 order because the sort is stable. The first
                        // offer after the shuffle is the one attempted.
                        var list = Sell2(player, League.UserTeam, TradeType.Selling, false).OrderByDescending(x => League.Generator.Next(0, 10)).ToList();
                        if (list.Count > 0)
                        {
                            list[0].GeneratedByAI = true;
                            // If League.Trade rejects the offer, the next block player is tried;
                            // the other offers for the same player are not.
                            if (League.Trade(list[0]))
                            {
                                made = true;
                                break;
                            }
                        }
                    }
                    if (made)
                    {
                        // A sale from the block ends the method before the veteran offers below.
                        return;
                    }
                    // Buyers in the second phase are every other team that is neither rebuilding
                    // nor retooling, in Random order.
                    var teamList = League.TeamList.Where(x => x.ID != League.UserTeam.ID && x.Status != Status.Rebuilding && x.Status != Status.Retooling).ToList().OrderBy(x => x.Random).ToList();
                    // Offered user skaters are tradeable and not marked untradeable, with a
                    // contract whose Lenght is 1 and no Extension, aged 25 or more, at Overall 78
                    // or more. The list is built once and does not change while the teams below
                    // are tried.
                    List<Skater> players = League.SkaterList.Where(x => x.TeamID == League.UserTeam.ID && x.IsTradeable() && !League.UserTeam.TradeBlock.IsUntradeable(x) 
                        && x.Contract != null && x.Contract.Lenght == 1 && x.Contract.Extension == null && x.Age >= 25 && x.Overall >= 78).ToList().OrderBy(x => x.Random)
                        .ToList();
                    foreach (Team team in teamList)
                    {
                        foreach (Skater userPlayer2 in players)
                        {
                            // Teams that already count the player as surplus are not asked.
                            if (!team.TradeBlock.IsSurplus(userPlayer2))
                            {
                                // Here the AI team is the buyer and the user's skater the target,
                                // so Buy assembles what the AI team would give. All passing offers
                                // are collected, shuffled, and the first is attempted.
                                List<TradeOffer2> tradeOffers = Buy(userPlayer2, team, TradeType.Selling, false).OrderByDescending(x => League.Generator.Next(0, 10)).ToList();
                                if (tradeOffers.Count > 0)
                                {
                                    tradeOffers[0].GeneratedByAI = true;
                                    if (League.Trade(tradeOffers[0]))
                                    {
                                        made = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // After a successful trade the method returns; otherwise the next team is
                        // tried with the same player list.
                        if (made)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // Non-rebuilding user team: block players are sold with TradeType.Normal, so
                    // Sell2 looks only at teams whose trade block lists the player as a need.
                    foreach (Player player in League.UserTeam.TradeBlock.OnTheBlock.OrderBy(x => x.Random))
                    {
                        var list = Sell2(player, League.UserTeam, TradeType.Normal, false).OrderByDescending(x => League.Generator.Next(0, 10)).ToList();
                        if (list.Count > 0)
                        {
                            list[0].GeneratedByAI = true;
                            if (League.Trade(list[0]))
                            {
                                made = true;
                                break;
                            }
                        }
                    }
                    if (made)
                    {
                        return;
                    }
                    // Sellers in the second phase are rebuilding or retooling teams other than the
                    // user's, in Random order.
                    var teamList = League.TeamList.Where(x => x.ID != League.UserTeam.ID && (x.Status == Status.Rebuilding || x.Status == Status.Retooling)).ToList().OrderBy(x => x.Random).ToList();
                    
                    foreach (Team team in teamList)
                    {
                        // Candidates are each seller's tradeable skaters with a contract whose
                        // Lenght is 1 and no Extension, aged 25 or more, at Overall 80 or more,
                        // and with a GetRemainingCapHit not above that seller's CapSpace.
                        List<Skater> players = League.SkaterList.Where(x => x.TeamID == team.ID && x.IsTradeable() && !team.TradeBlock.IsUntradeable(x) 
                            && x.Contract != null && x.Contract.Lenght == 1 && x.Contract.Extension == null && x.GetRemainingCapHit() <= team.CapSpace && x.Age >= 25 && x.Overall >= 80).ToList().OrderBy(x => x.Random)
                            .ToList();
                        // Retooling sellers hold back young high-end skaters: anyone aged 27 or
                        // less with Overall 88 or more is removed. Example: a 26-year-old at 90
                        // stays off the list, while a 28-year-old at 90 is still offered.
                        if(team.Status == Status.Retooling)
                        {
                            players.RemoveAll(x => x.Age <= 27 && x.Overall >= 88);
                        }
                        foreach (Skater skater in players)
                        {
                            // Skaters the user team would count as surplus are skipped.
                            if (!League.UserTeam.TradeBlock.IsSurplus(skater))
                            {
                                // The user team is passed as the buyer, so the offers ask for user
                                // assets in exchange for this skater.
                                List<TradeOffer2> tradeOffers = Buy(skater, League.UserTeam, TradeType.Selling, false).OrderByDescending(x => League.Generator.Next(0, 10)).ToList();
                                if (tradeOffers.Count > 0)
                                {
                                    tradeOffers[0].GeneratedByAI = true;
                                    if (League.Trade(tradeOffers[0]))
                                    {
                                        made = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // One successful trade ends the method; otherwise the next rebuilding
                        // team's skaters are tried.
                        if (made)
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tries one repair on an offer that IsTradeable rejects, aimed at the salary cap.
        /// capHitOne and capHitTwo are each team's room under League.SalaryCap after the trade, as
        /// given by GetCapEstimate; a negative value means over the cap. The over-cap side either
        /// gets retention on an incoming player or sends out a skater whose salary fits between the
        /// two figures, and Equalize then rebalances values. At most one change is made per call,
        /// and the result is not re-tested here; the Buy callers test IsFair and IsTradeable
        /// afterwards.
        /// </summary>
        public static void Fix(TradeOffer2 tradeOffer, TradeType type)
        {
            if (tradeOffer.IsTradeable() == false)
            {
                int capHitOne = League.SalaryCap - tradeOffer.GetCapEstimate(tradeOffer.One);
                int capHitTwo = League.SalaryCap - tradeOffer.GetCapEstimate(tradeOffer.Two);
                // The repair runs only when at least one of the two teams has a positive room
                // figure.
                if (capHitOne > 0 || capHitTwo > 0)
                {
                    // Despite its name, underCap ends up holding the team taken as over the cap.
                    // underBy is that team's overage and overBy is the other team's room.
                    Team underCap = null;
                    List<Player> playersGoingToOverCap = null;
                    int underBy = 0;
                    int overBy = 0;
                    int otherValue = 0;
                    int valueDistance = 0;
                    // A negative capHitOne makes team One the over-cap side; in every other case
                    // team Two is taken, and underBy is the absolute value of capHitTwo.
                    if (capHitOne < 0)
                    {
                        underCap = tradeOffer.One;
                        // PlayerTwo holds the players sent by team Two, which are the ones
                        // arriving at team One.
                        playersGoingToOverCap = tradeOffer.PlayerTwo;
                        underBy = Math.Abs(capHitOne);
                        overBy = capHitTwo;
                        // otherValue is the value of the other team's package, and valueDistance
                        // is the gap between the two sides' values.
                        otherValue = tradeOffer.ValueTwo();
                        valueDistance = Math.Abs(otherValue - tradeOffer.ValueOne());
                    }
                    else
                    {
                        underCap = tradeOffer.Two;
                        playersGoingToOverCap = tradeOffer.PlayerOne;
                        underBy = Math.Abs(capHitTwo);
                        overBy = capHitOne;
                        otherValue = tradeOffer.ValueOne();
                        valueDistance = Math.Abs(otherValue - tradeOffer.ValueTwo());
                    }
                    // Retention candidate: an incoming player with a valid contract whose Lenght
                    // is at most 2, and whose half remaining cap hit lies strictly between the
                    // overage and the other team's room. The smallest cap hit is taken first.
                    // Example: an overage of 1,000,000 and a room of 3,000,000 accept a cap hit of
                    // 4,000,000, since half of it, 2,000,000, falls between them.
                    Player playerToRetain = playersGoingToOverCap.Where(x => x.IsTradeable() && x.HasValidContract() && x.Contract.Lenght <= 2 && Convert.ToInt32(x.GetRemainingCapHit() * 0.5f) > underBy && Convert.ToInt32(x.GetRemainingCapHit() * 0.5f) < overBy).OrderBy(x => x.GetRemainingCapHit()).FirstOrDefault();
                    // Retention is used only while GetTeamItemCount reports fewer than five
                    // entries for underCap in the offer.
                    if(playerToRetain != null && tradeOffer.GetTeamItemCount(underCap) < 5)
                    {
                        // retainPercent is 3 percent more than the share of the cap hit needed to
                        // clear the overage, capped at 50 percent. Continuing the example: 0.03 +
                        // 1,000,000 / 4,000,000 = 0.28. The candidate filter forces a positive cap
                        // hit, so the division is defined.
                        float retainPercent = Math.Min(0.5f, 0.03f + (float)underBy / (float)playerToRetain.GetRemainingCapHit());
                        tradeOffer.Retain(playerToRetain, retainPercent);
                        // EqualizeCount is set to 3 before rebalancing; the skater path below sets
                        // the same value.
                        tradeOffer.EqualizeCount = 3;
                        TradeAI.Equalize(tradeOffer, type);
                        return;
                    }
                    else if(underBy < overBy && tradeOffer.GetTeamItemCount(underCap) < 5)
                    {
                        // Fallback when the overage is smaller than the other team's room. The
                        // over-cap team sends a skater it does not need, not already in the offer,
                        // worth less than otherValue, with a valid contract and a remaining cap
                        // hit above the overage and below the room. The skater whose Value is
                        // nearest valueDistance is chosen. Example: an overage of 1,000,000 and a
                        // room of 3,000,000 accept a cap hit of 2,000,000.
                        Skater skater = underCap.SkaterList.Where(x => x.IsTradeable() && !tradeOffer.Contains(x) && !underCap.TradeBlock.IsNeed(x, false) && x.Value < otherValue && x.HasValidContract() 
                        && x.GetRemainingCapHit() > underBy && x.GetRemainingCapHit() < overBy).OrderBy(x => Math.Abs(x.Value - valueDistance)).FirstOrDefault();
                        if (skater != null)
                        {
                            // The skater goes on underCap's side, then Equalize rebalances the
                            // values, which the added salary changed.
                            tradeOffer.AddPlayer(skater, underCap);
                            tradeOffer.EqualizeCount = 3;
                            TradeAI.Equalize(tradeOffer, type);
                            return;
                        }
                    }
                }
            }
        }

        //Value difference searches
        //we make them up to their selling point
        public static List<TradeOffer2> Buy(Player player, Team buyingTeam, TradeType type, bool tradeNow)
        {
            // Finds ways for buyingTeam (team One) to acquire player from the player's current
            // team (team Two, with the player in its player slot). Each candidate copies the base
            // offer, adds one buyer asset, then runs Equalize and Fix, and is kept only if it is
            // fair and tradeable. Selling and Salary search the buyer's block, then one pick, up
            // to three prospects and up to three low-valued skaters. Normal searches the block and
            // up to three skaters the seller needs. Any other type returns an empty list.
            Team team = player.GetTeam();
            List<TradeOffer2> list = new List<TradeOffer2>();
            {
                TradeOffer2 tradeOffer = new TradeOffer2(buyingTeam, team, null, new List<Player> { player }, null, null);
                //search user trade block first
                if (type == TradeType.Selling || type == TradeType.Salary)
                {
                    // In this branch, block players are ranked by how close their Value is to the
                    // target's, and players the seller would count as surplus are skipped.
                    List<Player> onTheBlock = buyingTeam.TradeBlock.OnTheBlock.Where(x => !team.TradeBlock.IsSurplus(x)).OrderBy(x => Math.Abs(player.Value - x.Value)).ToList();
                    // Bad contracts are offered only to a seller whose trade block has
                    // BadContractNeed.
                    if (!team.TradeBlock.BadContractNeed)
                    {
                        onTheBlock.RemoveAll(x => x.HasBadContract);
                    }
                    foreach (Player player2 in onTheBlock)
                    {
                        // Copy keeps each candidate independent; without it, the assets added by
                        // Equalize and Fix would pile up on the shared base offer.
                        TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                        proposedTradeOffer.AddPlayer(player2, buyingTeam);
                        Equalize(proposedTradeOffer, type);
                        // Fix runs after Equalize and may itself call Equalize again when it
                        // changes the offer.
                        Fix(proposedTradeOffer, type);
                        if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                        {
                            if (tradeNow)
                            {
                                // With tradeNow, the first passing offer is returned at once and
                                // nothing later is tried.
                                return new List<TradeOffer2> { proposedTradeOffer };
                            }
                            else
                            {
                                list.Add(proposedTradeOffer);
                            }
                        }
                    }
                    List<Pick> pickList = buyingTeam.PickList.ToList();
                    // Here a first-round pick is dropped only when it is three or more years after
                    // League.Year and is also worth more than the target; the Needs skater branch
                    // and Sell2 use "or" instead.
                    pickList.RemoveAll(x => x.Round == 1 && x.Year - League.Year >= 3 && x.Value > player.Value);
                    // At most one pick is tried: the one closest in value among picks worth no
                    // more than the target, or any pick from round 6 on.
                    foreach (Pick pick in pickList.Where(x => player.Value - x.Value >= 0 || x.Round >= 6).OrderBy(x => Math.Abs(player.Value - x.Value)).ToList().Take(1))
                    {
                        TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                        proposedTradeOffer.AddPick(pick, buyingTeam);
                        Equalize(proposedTradeOffer, type);
                        Fix(proposedTradeOffer, type);
                        if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                        {
                            if (tradeNow)
                            {
                                return new List<TradeOffer2> { proposedTradeOffer };
                            }
                            else
                            {
                                list.Add(proposedTradeOffer);
                            }
                            break;
                        }
                    }
                    // Up to three of the buyer's prospects are tried, each worth no more than the
                    // target, closest in value first.
                    foreach (Player player2 in buyingTeam.GetProspects().Where(x => x.IsTradeable() && !buyingTeam.TradeBlock.IsUntradeable(x) && player.Value - x.Value >= 0).OrderBy(x => Math.Abs(player.Value - x.Value)).ToList().Take(3))
                    {
                        TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                        proposedTradeOffer.AddPlayer(player2, buyingTeam);
                        Equalize(proposedTradeOffer, type);
                        Fix(proposedTradeOffer, type);
                        if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                        {
                            if (tradeNow)
                            {
                                return new List<TradeOffer2> { proposedTradeOffer };
                            }
                            else
                            {
                                list.Add(proposedTradeOffer);
                            }
                        }
                    }
                    // Then up to three of the buyer's lowest-valued skaters with positive Value
                    // that the seller would not count as surplus.
                    foreach (Skater player2 in buyingTeam.SkaterList.Where(x => x.IsTradeable() && !buyingTeam.TradeBlock.IsUntradeable(x) && !team.TradeBlock.IsSurplus(x) 
                              && x.Value > 0).OrderBy(x => x.Value).ToList().Take(3))
                    {
                        TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                        proposedTradeOffer.AddPlayer(player2, buyingTeam);
                        Equalize(proposedTradeOffer, type);
                        Fix(proposedTradeOffer, type);
                        if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                        {
                            if (tradeNow)
                            {
                                return new List<TradeOffer2> { proposedTradeOffer };
                            }
                            else
                            {
                                list.Add(proposedTradeOffer);
                            }
                        }
                    }
                }
                else if (type == TradeType.Normal)
                {
                    // Normal: block players must be tradeable, not marked untradeable, and not
                    // surplus for the seller.
                    List<Player> onTheBlock = buyingTeam.TradeBlock.OnTheBlock.Where(x => x.IsTradeable() && !buyingTeam.TradeBlock.IsUntradeable(x) && !team.TradeBlock.IsSurplus(x)).OrderBy(x => Math.Abs(player.Value - x.Value)).ToList();
                    if (!team.TradeBlock.BadContractNeed)
                    {
                        onTheBlock.RemoveAll(x => x.HasBadContract);
                    }
                    foreach (Player player2 in onTheBlock)
                    {
                        TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                        proposedTradeOffer.AddPlayer(player2, buyingTeam);
                        Equalize(proposedTradeOffer, type);
                        Fix(proposedTradeOffer, type);
                        if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                        {
                            if (tradeNow)
                            {
                                return new List<TradeOffer2> { proposedTradeOffer };
                            }
                            else
                            {
                                list.Add(proposedTradeOffer);
                            }
                        }
                    }
                    // Then up to three of the buyer's skaters that the seller lists as a need,
                    // closest in value to the target first.
                    foreach (Skater player2 in buyingTeam.SkaterList.Where(x => x.IsTradeable() && !buyingTeam.TradeBlock.IsUntradeable(x) && team.TradeBlock.IsNeed(x, false)
                        && x.Value > 0).OrderBy(x => Math.Abs(player.Value - x.Value)).ToList().Take(3))
                    {
                        TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                        proposedTradeOffer.AddPlayer(player2, buyingTeam);
                        Equalize(proposedTradeOffer, type);
                        Fix(proposedTradeOffer, type);
                        if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                        {
                            if (tradeNow)
                            {
                                return new List<TradeOffer2> { proposedTradeOffer };
                            }
                            else
                            {
                                list.Add(proposedTradeOffer);
                            }
                        }
                    }
                }
            }
            // Without tradeNow this holds every passing offer; it is empty when nothing passed or
            // when the type matches neither branch.
            return list;
        }

        /// <summary>
        /// Finds ways for buyingTeam to acquire pick from its owner, found with
        /// League.GetTeam(pick.Owner); the pick sits in the last constructor slot, on team Two's
        /// side. The search follows the Normal branch of Buy(Player), with pick.Value as the
        /// target, whatever type is given; type only reaches Equalize and Fix.
        /// </summary>
        public static List<TradeOffer2> Buy(Pick pick, Team buyingTeam, TradeType type, bool tradeNow)
        {
            List<TradeOffer2> list = new List<TradeOffer2>();
            Team team = League.GetTeam(pick.Owner);
            TradeOffer2 tradeOffer = new TradeOffer2(buyingTeam, team, null, null, null, new List<Pick> { pick });
            // Block players are filtered as in the Normal branch and ranked by their value
            // distance to the pick.
            List<Player> onTheBlock = buyingTeam.TradeBlock.OnTheBlock.Where(x => x.IsTradeable() && !buyingTeam.TradeBlock.IsUntradeable(x) && !team.TradeBlock.IsSurplus(x)).OrderBy(x => Math.Abs(pick.Value - x.Value)).ToList();
            if (!team.TradeBlock.BadContractNeed)
            {
                onTheBlock.RemoveAll(x => x.HasBadContract);
            }
            foreach (Player player2 in onTheBlock)
            {
                TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                proposedTradeOffer.AddPlayer(player2, buyingTeam);
                Equalize(proposedTradeOffer, type);
                Fix(proposedTradeOffer, type);
                if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                {
                    if (tradeNow)
                    {
                        return new List<TradeOffer2> { proposedTradeOffer };
                    }
                    else
                    {
                        list.Add(proposedTradeOffer);
                    }
                }
            }
            // Then up to three of the buyer's skaters that the pick owner lists as a need, closest
            // in value first.
            foreach (Skater player2 in buyingTeam.SkaterList.Where(x => x.IsTradeable() && !buyingTeam.TradeBlock.IsUntradeable(x) && team.TradeBlock.IsNeed(x, false)
                        && x.Value > 0).OrderBy(x => Math.Abs(pick.Value - x.Value)).ToList().Take(3))
            {
                TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                proposedTradeOffer.AddPlayer(player2, buyingTeam);
                Equalize(proposedTradeOffer, type);
                Fix(proposedTradeOffer, type);
                if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                {
                    if (tradeNow)
                    {
                        return new List<TradeOffer2> { proposedTradeOffer };
                    }
                    else
                    {
                        list.Add(proposedTradeOffer);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Finds sellers for a positional need. Only TradeType.Minor searches; any other type
        /// returns an empty list. Sellers are other teams (the user team only with AutoTrade) whose
        /// trade block has a surplus for the need and whose CapSpace is positive, in Random order.
        /// For each of up to three matching players, the buyer first offers one surplus pick and,
        /// only if no pick qualified, one of its cheapest surplus skaters. Unlike Buy(Player), it
        /// does not call Fix.
        /// </summary>
        public static List<TradeOffer2> Buy(HLMCore.Model.Needs need, Team buyingTeam, TradeType type, bool tradeNow)
        {
            List<TradeOffer2> list = new List<TradeOffer2>();
            if(type == TradeType.Minor)
                foreach (Team team in League.TeamList.Where(x => (League.GameConfig.AutoTrade || x.ID != League.UserTeam.ID) && x.ID != buyingTeam.ID && x.TradeBlock.HasSurplus(need) && x.CapSpace > 0).OrderBy(x => x.Random).ToList())
                {
                    // Position.G switches the search to the seller's goalies.
                    if (need.Position == Position.G)
                    {
                        List<Goalie> listOfPlayers = null;
                        if (type == TradeType.Minor)
                        {
                            listOfPlayers = team.GoalieList.Where(x =>
                            {
                                // Young low-potential players are excluded. A player qualifies if
                                // he has better than Minor potential or is older than 22.
                                if (x.Potential < Potential.Minor || x.Age > 22)
                                {
                                    // Beyond the age and potential rule, the goalie must be
                                    // tradeable, not marked untradeable, hold a valid contract and
                                    // have positive Value before need.Match is asked.
                                    if (x.IsTradeable() && !team.TradeBlock.IsUntradeable(x) && x.HasValidContract() && x.Value > 0)
                                    {
                                        return need.Match(x);
                                    }
                                }
                                return false;
                            }).Take(3).ToList();
                        }
                        else
                        {
                            listOfPlayers = team.GoalieList.Where(x =>
                            {
                                return x.IsTradeable() && !team.TradeBlock.IsUntradeable(x) && x.HasValidContract() && x.Value > 0 && need.Match(x);
                            }).Take(3).ToList();
                        }
                        // Take(3) above keeps the first three matches in GoalieList order; no
                        // ranking is applied.
                        foreach (Goalie player in listOfPlayers)
                        {
                            // Base offer: the buyer is team One, and the seller is team Two with
                            // the goalie in its player slot.
                            TradeOffer2 tradeOffer = new TradeOffer2(buyingTeam, team, null, new List<Player> { player }, null, null);
                            List<Pick> pickList = buyingTeam.PickList.ToList();
                            // In the goalie branch, a first-round pick is dropped only if it is
                            // three or more years out and also worth more than the goalie.
                            pickList.RemoveAll(x => x.Round == 1 && x.Year - League.Year >= 3 && x.Value > player.Value);
                            // At most one pick remains: one the buyer counts as surplus, worth no
                            // more than the goalie or from round 6 on, closest in value.
                            pickList = pickList.Where(x => buyingTeam.TradeBlock.IsSurplus(x) && (player.Value - x.Value >= 0 || x.Round >= 6)).OrderBy(x => Math.Abs(player.Value - x.Value)).ToList().Take(1).ToList();
                            foreach (Pick pick in pickList)
                            {
                                TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                                proposedTradeOffer.AddPick(pick, buyingTeam);
                                Equalize(proposedTradeOffer, type);
                                if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                                {
                                    if (tradeNow)
                                    {
                                        return new List<TradeOffer2> { proposedTradeOffer };
                                    }
                                    else
                                    {
                                        list.Add(proposedTradeOffer);
                                    }
                                    // After the first passing pick the pick loop stops; with
                                    // tradeNow false, the next goalie is still tried.
                                    break;
                                }
                            }
                            // The skater fallback runs only when no pick qualified at all, not
                            // when the one pick was tried and failed.
                            if (pickList.Count == 0)
                            {
                                // Fallback skaters are surplus to the buyer but not to the seller
                                // and have positive Value; at most three are tried, cheapest
                                // first.
                                foreach (Skater player2 in buyingTeam.SkaterList.Where(x => x.IsTradeable() && !buyingTeam.TradeBlock.IsUntradeable(x) && !team.TradeBlock.IsSurplus(x) && buyingTeam.TradeBlock.IsSurplus(x)
                                    && x.Value > 0).OrderBy(x => x.Value).ToList().Take(3))
                                {
                                    TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                                    proposedTradeOffer.AddPlayer(player2, buyingTeam);
                                    Equalize(proposedTradeOffer, type);
                                    if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                                    {
                                        if (tradeNow)
                                        {
                                            return new List<TradeOffer2> { proposedTradeOffer };
                                        }
                                        else
                                        {
                                            list.Add(proposedTradeOffer);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        List<Skater> listOfPlayer = null;
                        if (type == TradeType.Minor)
                        {
                            listOfPlayer = team.SkaterList.Where(x =>
                            {
                                // Same age and potential rule as in the goalie branch.
                                if (x.Potential < Potential.Minor || x.Age > 22)
                                {
                                    if (x.IsTradeable() && !team.TradeBlock.IsUntradeable(x) && x.HasValidContract() && x.Value > 0)
                                    {
                                        return need.Match(x);
                                    }
                                }
                                return false;
                            }).Take(3).ToList();
                        }
                        else
                        {
                            listOfPlayer = team.SkaterList.Where(x =>
                            {
                                return x.IsTradeable() && !team.TradeBlock.IsUntradeable(x) && x.HasValidContract() && x.Value > 0 && need.Match(x);
                            }).Take(3).ToList();
                        }
                        // As with goalies, these are the first three matches in SkaterList order.
                        foreach (Skater player in listOfPlayer)
                        {
                            TradeOffer2 tradeOffer = new TradeOffer2(buyingTeam, team, null, new List<Player> { player }, null, null);
                            List<Pick> pickList = buyingTeam.PickList.ToList();
                            // Here every first-round pick three or more years out is dropped, and
                            // so is every first-round pick worth more than the skater. Example:
                            // with a skater Value of 500, a next-year first-rounder worth 600 is
                            // removed, while one worth 400 stays.
                            pickList.RemoveAll(x => x.Round == 1 && (x.Year - League.Year >= 3 || x.Value > player.Value));
                            // The one remaining pick must be surplus to the buyer, worth no more
                            // than the skater or from round 6 on, closest in value.
                            pickList = pickList.Where(x => buyingTeam.TradeBlock.IsSurplus(x) && (player.Value - x.Value >= 0 || x.Round >= 6)).OrderBy(x => Math.Abs(player.Value - x.Value)).ToList().Take(1).ToList();
                            foreach (Pick pick in pickList)
                            {
                                TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                                proposedTradeOffer.AddPick(pick, buyingTeam);
                                Equalize(proposedTradeOffer, type);
                                if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                                {
                                    if (tradeNow)
                                    {
                                        return new List<TradeOffer2> { proposedTradeOffer };
                                    }
                                    else
                                    {
                                        list.Add(proposedTradeOffer);
                                    }
                                    break;
                                }
                            }
                            if (pickList.Count == 0)
                            {
                                List<Skater> list2;
                                // With the Minor type, the buyer's fallback skaters must also pass
                                // the age and potential rule.
                                if (type == TradeType.Minor)
                                {
                                    list2 = buyingTeam.SkaterList.Where(x =>
                                    {
                                        if (x.Potential < Potential.Minor || x.Age > 22)
                                        {
                                            if (x.IsTradeable() && !buyingTeam.TradeBlock.IsUntradeable(x) && !team.TradeBlock.IsSurplus(x) && buyingTeam.TradeBlock.IsSurplus(x))
                                            {
                                                return x.Value > 0;
                                            }
                                        }
                                        return false;
                                    }).OrderBy(x => x.Value).ToList().Take(3).ToList();
                                }
                                else
                                {
                                    list2 = buyingTeam.SkaterList.Where(x => x.IsTradeable() && !buyingTeam.TradeBlock.IsUntradeable(x) && !team.TradeBlock.IsSurplus(x) && buyingTeam.TradeBlock.IsSurplus(x)
                                    && x.Value > 0).OrderBy(x => x.Value).ToList().Take(3).ToList();
                                }
                                foreach (Skater player2 in list2)
                                {
                                    TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                                    proposedTradeOffer.AddPlayer(player2, buyingTeam);
                                    Equalize(proposedTradeOffer, type);
                                    if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                                    {
                                        if (tradeNow)
                                        {
                                            return new List<TradeOffer2> { proposedTradeOffer };
                                        }
                                        else
                                        {
                                            list.Add(proposedTradeOffer);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }   
                }
            return list;
        }

        /// <summary>
        /// Runs a burst of AI trades in two phases. The first phase repeats time times: each
        /// rebuilding or retooling team puts up its most valuable block player without a bad
        /// contract, and elite, contender or pretender teams with at least MinSalary in cap space
        /// buy them, each buyer at most once per round. The second phase lets the first ten teams
        /// of League.GetLeagueStanding, except the user team, buy from the block players listed by
        /// the teams outside those ten. Each of the ten buys at most one player.
        /// </summary>
        public static void TradeDeadLine(int time)
        {
            if (!League.GameConfig.AutoAITradeDisabled)
            {
                List<Player> playersForSale = new List<Player>();
                // time sets the number of rounds; zero or a negative value skips the first phase
                // entirely.
                for (int i = 0; i < time; i++)
                {
                    playersForSale.Clear();
                    // Buyers are recomputed each round, so cap space and status changes from
                    // earlier rounds are taken into account.
                    List<Team> teamList = League.TeamList.Where(x => (League.GameConfig.AutoTrade || x.ID != League.UserTeam.ID) && x.CapSpace >= League.MinSalary
                        && (x.Status == Status.Elite || x.Status == Status.Contender || x.Status == Status.Pretender)).ToList();
                    foreach (Team team in League.TeamList.Where(x => (League.GameConfig.AutoTrade || x.ID != League.UserTeam.ID) && (x.Status == Status.Rebuilding || x.Status == Status.Retooling)).ToList())
                    {
                        // Each selling team offers one player: its highest-Value block player that
                        // is tradeable, not marked untradeable and without a bad contract.
                        Player player = team.TradeBlock.OnTheBlock.Where(x => x.IsTradeable() && !team.TradeBlock.IsUntradeable(x) && !x.HasBadContract).OrderByDescending(x => x.Value).FirstOrDefault();
                        if (player != null)
                        {
                            playersForSale.Add(player);
                        }
                    }
                    //Let AI purchase all players for sale
                    if (playersForSale.Count > 0)
                    {
                        foreach (Player player in playersForSale.OrderBy(x => x.Random))
                        {
                            // Buyers that list the player as a need are tried in Random order;
                            // iterating a ToList copy allows teamList to be changed inside the
                            // loop.
                            foreach (Team team in teamList.Where(x => x.TradeBlock.IsNeed(player, false)).OrderBy(x => x.Random).ToList())
                            {
                                // tradeNow is true, so at most one offer comes back.
                                List<TradeOffer2> tradeOffers = Buy(player, team, TradeType.Selling, true);
                                if (tradeOffers.Count > 0)
                                {
                                    tradeOffers[0].GeneratedByAI = true;
                                    League.Trade(tradeOffers[0]);
                                    // The buyer leaves teamList once an offer exists, even if
                                    // League.Trade returned false, so it cannot buy again in this
                                    // round.
                                    teamList.Remove(team);
                                    break;
                                }
                            }
                        }
                    }
                }
                playersForSale.Clear();
                //let the first 10 teams of the standings purchase off the other teams' blocks
                List<Team> bottomTen = League.GetLeagueStanding().Take(10).ToList();
                foreach (Team team in League.TeamList)
                {
                    // Count == 0 means the team is not among the first ten standings entries; the
                    // user team is not excluded from selling here.
                    if (bottomTen.Count(x => x.ID == team.ID) == 0)
                    {
                        // Sellers list their highest-Value block player aged 25 or more at Overall
                        // 78 or more, tradeable, not marked untradeable and without a bad
                        // contract.
                        Player userPlayer = team.TradeBlock.OnTheBlock.Where(x => x.IsTradeable() && !team.TradeBlock.IsUntradeable(x) && !x.HasBadContract && x.Overall >= 78 && x.Age >= 25).OrderByDescending(x => x.Value).FirstOrDefault();
                        if (userPlayer != null)
                        {
                            playersForSale.Add(userPlayer);
                        }
                    }
                }
                // The ten buyers, minus the user team, act in Random order.
                foreach (Team team in bottomTen.Where(x => x.ID != League.USER_TEAM).OrderBy(x => x.Random))
                {
                    
                    // Players are tried from the highest Overall down; iterating a ToList copy
                    // allows the sold player to be removed from playersForSale inside the loop.
                    foreach (Player player in playersForSale.OrderByDescending(x => x.Overall).ToList())
                    {
                        // A buyer skips players it would count as surplus.
                        if (!team.TradeBlock.IsSurplus(player))
                        {
                            List<TradeOffer2> tradeOffers = Buy(player, team, TradeType.Selling, true);
                            if (tradeOffers.Count > 0)
                            {
                                tradeOffers[0].GeneratedByAI = true;
                                // A rejected trade ends this buyer's turn without trying the other
                                // players.
                                if (!League.Trade(tradeOffers[0]))
                                {
                                    break;
                                }
                                // The sold player is removed so that later buyers cannot target
                                // them again.
                                playersForSale.Remove(player);
                                break;
                            }
                        }
                    }
                }
            }
        }

        //We try to sell hinged on cap space

        public static List<TradeOffer2> Sell2(Player player, Team playerTeam, TradeType type, bool tradeNow)
        {
            // Looks for teams that take player from playerTeam (team One, player in its player
            // slot) and give something back. Candidate teams are ordered by CapSpace, largest
            // first. Salary and Selling accept any team that does not count the player as surplus;
            // Normal requires the team to list the player as a need. Bad contracts go only to
            // teams with BadContractNeed. Offers are balanced with Equalize only, and Fix is not
            // called. Any other type returns an empty list.
            List<TradeOffer2> list = new List<TradeOffer2>();
            if (type == TradeType.Salary || type == TradeType.Selling)
            {
                List<Team> teamsToChooseFrom = null;
                if (player.HasBadContract)
                {
                    teamsToChooseFrom = League.TeamList.Where(x => x.TradeBlock.BadContractNeed && x.ID != playerTeam.ID).OrderByDescending(x => x.CapSpace).ToList();
                }
                else
                {
                    teamsToChooseFrom = League.TeamList.Where(x => x.ID != playerTeam.ID && !x.TradeBlock.IsSurplus(player)).OrderByDescending(x => x.CapSpace).ToList();
                }
                // A contract with Salary 0 triggers GetAskContract, and teams with less CapSpace
                // than the asking salary are removed.
                if (player.Contract != null && player.Contract.Salary == 0)
                {
                    player.GetAskContract();
                    int ask = player.AskingContract.Salary;
                    teamsToChooseFrom.RemoveAll(x => x.CapSpace < ask);
                }
                foreach (Team team in teamsToChooseFrom)
                {
                    TradeOffer2 tradeOffer = new TradeOffer2(playerTeam, team, new List<Player> { player }, null, null, null);
                    List<Pick> pickList = team.PickList.ToList();
                    // Drops first-round picks three or more years out and first-round picks worth
                    // more than the player.
                    pickList.RemoveAll(x => x.Round == 1 && (x.Year - League.Year >= 3 || x.Value > player.Value));
                    // Together with the removal above, only first-round picks less than three
                    // years out, worth at most the player's Value and not a need for the receiving
                    // team, remain; the closest in value is tried.
                    foreach (Pick pick in pickList.Where(x => !team.TradeBlock.IsNeed(x) && (player.Value - x.Value >= 0 || x.Round >= 6) && x.Round == 1).OrderBy(x => Math.Abs(player.Value - x.Value)).ToList().Take(1))
                    {
                        TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                        proposedTradeOffer.AddPick(pick, team);
                        Equalize(proposedTradeOffer, type);
                        if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                        {
                            if (tradeNow)
                            {
                                return new List<TradeOffer2> { proposedTradeOffer };
                            }
                            else
                            {
                                list.Add(proposedTradeOffer);
                            }
                            break;
                        }
                    }
                    // Whatever the pick result, up to three of the receiving team's surplus
                    // skaters are also tried, cheapest first; they must not be surplus to
                    // playerTeam or carry bad contracts. With tradeNow false, one team can yield
                    // both a pick offer and a skater offer.
                    foreach (Skater player2 in team.SkaterList.Where(x => x.IsTradeable() && !team.TradeBlock.IsUntradeable(x) && !playerTeam.TradeBlock.IsSurplus(x) && team.TradeBlock.IsSurplus(x) 
                        && !x.HasBadContract && x.Value > 0).OrderBy(x => x.Value).ToList().Take(3))
                    {
                        TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                        proposedTradeOffer.AddPlayer(player2, team);
                        Equalize(proposedTradeOffer, type);
                        if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                        {
                            if (tradeNow)
                            {
                                return new List<TradeOffer2> { proposedTradeOffer };
                            }
                            else
                            {
                                list.Add(proposedTradeOffer);
                            }
                            break;
                        }
                    }
                }
            }
            else if(type == TradeType.Normal)
            {
                // Normal: only teams whose trade block lists the player as a need are considered.
                List<Team> teamsToChooseFrom = null;
                if (player.HasBadContract)
                {
                    teamsToChooseFrom = League.TeamList.Where(x => x.TradeBlock.BadContractNeed && x.ID != playerTeam.ID).OrderByDescending(x => x.CapSpace).ToList();
                }
                else
                {
                    teamsToChooseFrom = League.TeamList.Where(x => x.ID != playerTeam.ID && x.TradeBlock.IsNeed(player, false)).OrderByDescending(x => x.CapSpace).ToList();
                }
                if (player.Contract != null && player.Contract.Salary == 0)
                {
                    player.GetAskContract();
                    int ask = player.AskingContract.Salary;
                    teamsToChooseFrom.RemoveAll(x => x.CapSpace < ask);
                }
                foreach (Team team in teamsToChooseFrom)
                {
                    // made marks an offer collected for this team (tradeNow false) so that the
                    // pick search is skipped for it.
                    bool made = false;
                    TradeOffer2 tradeOffer = new TradeOffer2(playerTeam, team, new List<Player> { player }, null, null, null);
                    // Return skaters must be needed by playerTeam and surplus to the receiving
                    // team; they are tried closest in value to the player first.
                    foreach (Skater player2 in team.SkaterList.Where(x => x.IsTradeable() && !team.TradeBlock.IsUntradeable(x) && playerTeam.TradeBlock.IsNeed(x, false) && team.TradeBlock.IsSurplus(x) 
                        && !x.HasBadContract && x.Value > 0).OrderBy(x => Math.Abs(player.Value - x.Value)).ToList().Take(3))
                    {
                        TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                        proposedTradeOffer.AddPlayer(player2, team);
                        Equalize(proposedTradeOffer, type);
                        if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                        {
                            if (tradeNow)
                            {
                                return new List<TradeOffer2> { proposedTradeOffer };
                            }
                            else
                            {
                                list.Add(proposedTradeOffer);
                                made = true;
                            }
                            break;
                        }
                    }
                    if (!made)
                    {
                        List<Pick> pickList = team.PickList.ToList();
                        pickList.RemoveAll(x => x.Round == 1 && (x.Year - League.Year >= 3 || x.Value > player.Value));
                        // Pick fallback: up to three of the team's surplus picks left after the
                        // first-round removal, worth no more than the player or from round 6 on,
                        // closest in value.
                        foreach (Pick pick in pickList.Where(x => team.TradeBlock.IsSurplus(x) && (player.Value - x.Value >= 0 || x.Round >= 6)).OrderBy(x => Math.Abs(player.Value - x.Value)).ToList().Take(3))
                        {
                            TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                            proposedTradeOffer.AddPick(pick, team);
                            Equalize(proposedTradeOffer, type);
                            if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                            {
                                if (tradeNow)
                                {
                                    return new List<TradeOffer2> { proposedTradeOffer };
                                }
                                else
                                {
                                    list.Add(proposedTradeOffer);
                                    made = true;
                                }
                                break;
                            }
                        }
                    }
                    
                }
            }
            return list;
        }

        public static List<TradeOffer2> Sell2(Pick pick, Team playerTeam, TradeType type, bool tradeNow)
        {
            // Offers pick from playerTeam, in team One's pick slot, to every other team whose
            // trade block reports PickNeed above zero, largest CapSpace first. Each team pays with
            // one of its three cheapest surplus skaters that playerTeam does not count as surplus.
            // type only reaches Equalize.
            List<TradeOffer2> list = new List<TradeOffer2>();
            foreach (Team team in League.TeamList.Where(x => x.ID != playerTeam.ID && x.TradeBlock.PickNeed > 0).OrderByDescending(x => x.CapSpace).ToList())
            {
                TradeOffer2 tradeOffer = new TradeOffer2(playerTeam, team, null, null, new List<Pick> { pick }, null);
                foreach (Skater player2 in team.SkaterList.Where(x => x.IsTradeable() && !team.TradeBlock.IsUntradeable(x) && !playerTeam.TradeBlock.IsSurplus(x) && team.TradeBlock.IsSurplus(x)
                        && !x.HasBadContract && x.Value > 0).OrderBy(x => x.Value).ToList().Take(3))
                {
                    TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                    proposedTradeOffer.AddPlayer(player2, team);
                    Equalize(proposedTradeOffer, type);
                    if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                    {
                        if (tradeNow)
                        {
                            return new List<TradeOffer2> { proposedTradeOffer };
                        }
                        else
                        {
                            list.Add(proposedTradeOffer);
                        }
                        // The first passing skater ends the search for this team; the next team is
                        // still tried when tradeNow is false.
                        break;
                    }
                }
            }
            return list;
        }

        public static List<TradeOffer2> RFASell(Player player, Team playerTeam, bool tradeNow)
        {
            // Builds, without executing, offers that move player from playerTeam to teams with
            // room for the player's minimum ask; with AI trades disabled an empty list comes back.
            // Teams with CapSpace above that ask that do not count the player as surplus are tried
            // from most CapSpace down: first with one pick, then with up to three skaters. Offers
            // are always balanced as TradeType.Selling and are marked GeneratedByAI before
            // balancing.
            if (!League.GameConfig.AutoAITradeDisabled)
            {
                List<TradeOffer2> list = new List<TradeOffer2>();
                // askingCap is the Salary of GetMinAsk(8), with 8 passed as given.
                float askingCap = player.GetMinAsk(8).Salary;
                foreach (Team team in League.TeamList.Where(x => x.ID != playerTeam.ID && !x.TradeBlock.IsSurplus(player) && x.CapSpace > askingCap).OrderByDescending(x => x.CapSpace).ToList())
                {
                    TradeOffer2 tradeOffer = new TradeOffer2(playerTeam, team, new List<Player> { player }, null, null, null);
                    List<Pick> pickList = team.PickList.ToList();
                    pickList.RemoveAll(x => x.Round == 1 && x.Year - League.Year >= 3 && x.Value > player.Value);
                    // Rebuilding teams offer only picks from round 2 on; any other team may offer
                    // a pick from any round, since every round number is at least 1.
                    int maxPickRound = 2;
                    if (team.Status != Status.Rebuilding)
                    {
                        maxPickRound = 1;
                    }
                    // One pick only, closest in value to the player, after dropping first-rounders
                    // that are both three or more years out and worth more than the player.
                    foreach (Pick pick in pickList.Where(x => x.Round >= maxPickRound).OrderBy(x => Math.Abs(player.Value - x.Value)).ToList().Take(1))
                    {
                        TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                        proposedTradeOffer.AddPick(pick, team);
                        proposedTradeOffer.GeneratedByAI = true;
                        Equalize(proposedTradeOffer, TradeType.Selling);
                        if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                        {
                            if (tradeNow)
                            {
                                return new List<TradeOffer2> { proposedTradeOffer };
                            }
                            else
                            {
                                list.Add(proposedTradeOffer);
                            }
                            break;
                        }
                    }
                    //proceed to skater
                    foreach (Skater player2 in team.SkaterList.Where(x => x.IsTradeable() && !team.TradeBlock.IsUntradeable(x) && !playerTeam.TradeBlock.IsSurplus(x) && !team.TradeBlock.IsNeed(x, false) 
                        && !x.HasBadContract && x.Value > 0).OrderBy(x => Math.Abs(player.Value - x.Value)).ToList().Take(3))
                    {
                        // Return skaters are ones the receiving team does not need and playerTeam
                        // would not count as surplus, closest in value first.
                        TradeOffer2 proposedTradeOffer = tradeOffer.Copy();
                        proposedTradeOffer.AddPlayer(player2, team);
                        proposedTradeOffer.GeneratedByAI = true;
                        TradeAI.Equalize(proposedTradeOffer, TradeType.Selling);
                        if (proposedTradeOffer.IsFair() && proposedTradeOffer.IsTradeable())
                        {
                            if (tradeNow)
                            {
                                return new List<TradeOffer2> { proposedTradeOffer };
                            }
                            else
                            {
                                list.Add(proposedTradeOffer);
                            }
                            break;
                        }
                    }
                }
                return list;
            }
            return new List<TradeOffer2>();
        }

        /// <summary>
        /// Balances an unfair offer by adding one asset from the side that owes value, then
        /// repeating. It acts only when IsFair is false and IsEqualizable is true.
        /// GetTeamNeedAdd(diff) returns the team that adds first and the other team second. Each
        /// added asset is the most valuable one inside a value window derived from the current
        /// difference and must not already be in the offer.
        /// </summary>
        public static void Equalize(TradeOffer2 tradeOffer, TradeType type)
        {
            bool equalized = tradeOffer.IsFair();
            bool equalizable = tradeOffer.IsEqualizable();
            if (equalized == false && equalizable)
            {
                bool done = false;
                int diff = tradeOffer.Difference();
                // Example of the value window: a Difference of 3000 with TradeDifficulty 2 gives
                // maxValue 1500 and minValue Math.Min(1000, 750) = 750, so assets worth from 375
                // (minValue / 2, integer division) to 1500 qualify. minValue never exceeds 1000,
                // so the lower bound never exceeds 500.
                int maxValue = Convert.ToInt32(Math.Floor(Math.Abs(diff / League.GameConfig.TradeDifficulty)));
                int minValue = Math.Min(1000, Convert.ToInt32(Math.Ceiling(maxValue / League.GameConfig.TradeDifficulty)));
                Team[] teams = tradeOffer.GetTeamNeedAdd(diff);
                Team teamAdd = teams[0];
                Team otherTeam = teams[1];
                // Salary, Minor and Selling take the highest-Value surplus pick of teamAdd within
                // the window; failing that, its highest-Value tradeable skater aged 24 or less
                // with Overall 82 or less, within the window and without a bad contract.
                if (type == TradeType.Salary || type == TradeType.Minor || type == TradeType.Selling)
                {
                    Pick pick = teamAdd.PickList.Where(x => teamAdd.TradeBlock.IsSurplus(x) && x.Value >= minValue / 2 && x.Value <= maxValue && !tradeOffer.Contains(x)).OrderByDescending(x => x.Value).ToList().FirstOrDefault();
                    if (pick != null)
                    {
                        tradeOffer.AddPick(pick, teamAdd);
                        // tradeOffer.Equalize() runs after each addition, before fairness is
                        // checked again.
                        tradeOffer.Equalize();
                        done = true;
                    }
                    else
                    {
                        List<Skater> players = teamAdd.SkaterList.Where(x => x.IsTradeable() && !teamAdd.TradeBlock.IsUntradeable(x) && x.Age <= 24 && x.Overall <= 82 && x.Value >= minValue / 2 && x.Value <= maxValue && !x.HasBadContract && !tradeOffer.Contains(x)).OrderByDescending(x => x.Value).ToList();
                        if(players.Count > 0)
                        {
                            tradeOffer.AddPlayer(players[0], teamAdd);
                            tradeOffer.Equalize();
                            done = true;
                        }
                    }
                }
                else if (type == TradeType.Normal)
                {
                    // Normal uses the same pick rule first.
                    List<Pick> picks = teamAdd.PickList.Where(x => teamAdd.TradeBlock.IsSurplus(x) && x.Value >= minValue / 2 && x.Value <= maxValue && !tradeOffer.Contains(x)).OrderByDescending(x => x.Value).ToList();
                    if(picks.Count > 0)
                    {
                        tradeOffer.AddPick(picks[0], teamAdd);
                        tradeOffer.Equalize();
                        done = true;
                    }
                    else
                    {
                        // Normal fallback skaters have no age or Overall limit, but must be
                        // surplus to teamAdd and not surplus to otherTeam.
                        List<Skater> players = teamAdd.SkaterList.Where(x => x.IsTradeable() && !teamAdd.TradeBlock.IsUntradeable(x) && teamAdd.TradeBlock.IsSurplus(x) && !otherTeam.TradeBlock.IsSurplus(x) && x.Value >= minValue / 2 && x.Value <= maxValue && !x.HasBadContract && !tradeOffer.Contains(x)).OrderByDescending(x => x.Value).ToList();
                        if (players.Count > 0)
                        {
                            tradeOffer.AddPlayer(players[0], teamAdd);
                            tradeOffer.Equalize();
                            done = true;
                        }
                    }
                }
                // Recursion continues only after an asset not already in the offer was added. When
                // nothing fits the window, done stays false and balancing stops, possibly leaving
                // the offer unfair. Each call recomputes the difference and the window.
                if(done && tradeOffer.IsFair() == false)
                {
                    Equalize(tradeOffer, type);
                }
            }
        }
    }
}
