/*
 * Runs the league's off-season contract market, covering re-signing at the signing period and the
 * open free-agent rounds. SigningPeriod moves unsigned restricted players into the free-agent pool
 * and ages every contract by a year. Each computer-run team then keeps or releases its expiring
 * players against the salary cap and offers deals to those it keeps. FreeAgent and FreeAgent2 have
 * teams make cap-checked offers, with a random salary factor, to players in the pool or on
 * temporary contracts. Each routine ends with FAChooseContract, which works on the offers that
 * ContractOffer and SignRFA have recorded.
 */
namespace Hockey_Legacy_2.Model
{
    using Hockey_Legacy_2.Enumerable;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static partial class League
    {
        #region Methode
        /// <summary>
        /// Must run before the teams' decisions, because the pool moves and the contract year
        /// countdown below change which players count as expired.
        /// </summary>
        public static void SigningPeriod()
        {
            foreach (Skater p in SkaterList.Where(x => x.TeamID == UNSIGNED_RFA_TEAM_ID).ToList())
                p.TeamID = UFA_TEAM_ID;

            foreach (Goalie p in GoalieList.Where(x => x.TeamID == UNSIGNED_RFA_TEAM_ID).ToList())
                p.TeamID = UFA_TEAM_ID;

            // Every existing contract loses a year here, so the IsExpired checks further down see
            // the new season's state.
            foreach (Skater p in SkaterList.Where(x => x.Contract != null).ToList()) { p.Contract.MinusYear(); }
            foreach (Goalie p in GoalieList.Where(x => x.Contract != null).ToList()) { p.Contract.MinusYear(); }

            foreach (Team t in TeamList)
            {
                // The user's team is handled like the others only when
                // GameConfig.AutoSignOwnFreeAgent is on; the rest of the loop body runs only for
                // the teams that pass this check.
                if (GameConfig.AutoSignOwnFreeAgent || t.ID != USER_TEAM)
                {
                    // Refreshes the team's need and surplus lists, which the ordering and the
                    // goalie checks below read.
                    t.SetStock();
                    List<Player> listFreeAgent = new List<Player>();

                    // Only players with no contract or an expired one who have an overall of at
                    // least 70 or a value of at least 350 are considered; a goalie must also pass
                    // ShouldSignThatGoalie.
                    foreach (Goalie g in t.GoalieList.Where(x => (x.Contract == null || x.Contract.IsExpired) && (x.Overall >= 70 || x.Value >= 350)).ToList())
                    {
                        if (ShouldSignThatGoalie(t, g))
                        {
                            listFreeAgent.Add(g);
                            // An existing contract is reset with NewContract(0, 0) before the
                            // player's asking contract is computed.
                            if (g.Contract != null)
                                g.Contract.NewContract(0, 0);
                        }
                    }

                    foreach (Skater s in t.SkaterList.Where(x => (x.Contract == null || x.Contract.IsExpired) && (x.Overall >= 70 || x.Value >= 350)).ToList())
                    {
                        listFreeAgent.Add(s);
                        if (s.Contract != null)
                            s.Contract.NewContract(0, 0);
                    }

                    // Players who fill one of the team's needs come first, then higher value
                    // first, so the cap check below spends room on needed players before the rest.
                    listFreeAgent = listFreeAgent.OrderByDescending(x => t.ListNeed.Count(y => y.Item == x.Correspondance) > 0).ThenByDescending(x => x.Value).ToList();
                    int salaryAvailableSigning = 0;
                    List<Player> listToRemove = new List<Player>();
                    List<Player> impossibleToSignThisYear = new List<Player>();

                    foreach (Player p in listFreeAgent)
                    {
                        // GetAskContract must run before AskingContract is read on the next lines.
                        p.GetAskContract();
                        // A goalie aged 23 or older whose category is also listed as a team
                        // surplus is set aside for the release pass below, whatever happens in the
                        // cap check.
                        if (p.Position == Position.G && p.Age >= 23 && ((t.ListSurplus.Count(x => x.Item == NeedSurplus.BackupGoalie) > 0 && p.Correspondance == NeedSurplus.BackupGoalie) || t.ListSurplus.Count(x => x.Item == NeedSurplus.StartingGoalie) > 0 && p.Correspondance == NeedSurplus.StartingGoalie))
                            impossibleToSignThisYear.Add(p);

                        // The cap test adds up the asking salaries already accepted in this loop.
                        // For example, with a cap of 80000, CapSpend 70000 and 8000 already
                        // accepted, an asking salary of 3000 gives 81000 and the player is
                        // dropped.
                        if (salaryAvailableSigning + t.CapSpend + p.AskingContract.Salary > SalaryCap)
                        {
                            // A restricted player who does not fit keeps his rights: he gets the
                            // QA flag and his contract is set to RFA rather than released.
                            if (p.ContractType == ContractType.RFA)
                            {
                                p.QA = true;
                                p.Contract.SetToRFA();
                                listToRemove.Add(p);
                            }
                            else
                            {
                                listToRemove.Add(p);
                                // An unrestricted player who does not fit is dropped from the
                                // offer list, but is sent to the free-agent pool only if he is
                                // older than 21.
                                if (p.Age > 21)
                                {
                                    p.TeamID = UFA_TEAM_ID;
                                    t.Remove(p, false, true);
                                }
                            }
                        }
                        else
                            salaryAvailableSigning += p.AskingContract.Salary;
                    }
                    // Removal is done after the loop because the list cannot change while it is
                    // being enumerated.
                    foreach (Player p in listToRemove)
                        listFreeAgent.Remove(p);

                    int fourthLinerSigned = 0;
                    int pairSigned = 0;
                    // Goes from lowest to highest value, so the cheapest surplus goalies are
                    // released first and the most valuable one in each band stays. With three
                    // set-aside goalies rated 84 or more, the counts are 3-1-0 = 2 and 3-1-1 = 1,
                    // so two are released, and 3-1-2 = 0 stops the third.
                    foreach (Player p in impossibleToSignThisYear.OrderBy(x => x.Value).ToList())
                    {
                        // Only players still on the offer list are released, since the cap pass
                        // may already have removed them.
                        if ((p.Overall >= 84 && listFreeAgent.Where(x => x.ID == p.ID).ToList().Count == 1))
                            if ((impossibleToSignThisYear.Where(y => y.Overall >= 84).ToList().Count - 1 - pairSigned) > 0)
                            {
                                pairSigned++;
                                p.TeamID = UFA_TEAM_ID;
                                t.Remove(p, false, true);
                                listFreeAgent.Remove(p);
                            }

                        // Same rule for goalies rated 78 to 83, with its own counter, so one
                        // goalie in this band is kept as well.
                        if ((p.Overall < 84 && p.Overall >= 78 && listFreeAgent.Where(x => x.ID == p.ID).ToList().Count == 1))
                            if ((impossibleToSignThisYear.Where(y => y.Overall < 84 && y.Overall >= 78).ToList().Count - 1 - fourthLinerSigned) > 0)
                            {
                                fourthLinerSigned++;
                                p.TeamID = UFA_TEAM_ID;
                                t.Remove(p, false, true);
                                listFreeAgent.Remove(p);
                            }
                    }

                    // A second cap pass with a fresh running total, because the lists have
                    // changed. Only players whose salary still fits get an offer, and the asking
                    // contract is stamped with this team before the offer is built from it.
                    int salaryOffered = 0;
                    foreach (Player s in listFreeAgent)
                    {
                        if (salaryOffered + t.CapSpend + s.AskingContract.Salary <= SalaryCap)
                        {
                            s.AskingContract.SetTeamId(t.ID);
                            s.ContractOffer(new Contract(t.ID, Convert.ToInt32(s.AskingContract.Salary), Convert.ToInt32(s.AskingContract.Lenght), s.AskingContract.OneWay), t);
                            salaryOffered += s.AskingContract.Salary;
                        }
                    }
                }

                // Runs inside the team loop, once per team, so players can settle on the offers
                // recorded so far before the next team acts.
                FAChooseContract(false);

                foreach (Skater p in SkaterList.Where(x => x.Contract != null && x.Contract.Lenght == 0 && x.TeamID == UFA_TEAM_ID).ToList())
                    if (p.ContractType == ContractType.UFA)
                        p.TeamID = UFA_TEAM_ID;

                foreach (Goalie p in GoalieList.Where(x => x.Contract != null && x.Contract.Lenght == 0 && x.TeamID == UFA_TEAM_ID).ToList())
                    if (p.ContractType == ContractType.UFA)
                        p.TeamID = UFA_TEAM_ID;
            }
        }

        /// <summary>
        /// Returns false only when the goalie is not worth signing and the team already has five or
        /// more goalies under contract. Franchise and Elite potential always count as worth it,
        /// Top6 unless motivation is Poor, and Top9 unless it is Poor or Low.
        /// </summary>
        public static Boolean ShouldSignThatGoalie(Team t, Goalie g)
        {
            bool isSigning = true;
            bool isWorthSigning = g.Potential == Potential.Franchise || g.Potential == Potential.Elite
                || (g.Potential == Potential.Top6 && g.Motivation != Motivation.Poor)
                || (g.Potential == Potential.Top9 && g.Motivation != Motivation.Poor && g.Motivation != Motivation.Low);
            if (!isWorthSigning)
                if (t.GoalieList.Count(x => x.Contract != null) >= 5)
                    isSigning = false;

            return isSigning;
        }
        /// <summary>
        /// Every team other than the player's current one considers every pooled player, from the
        /// same team-independent list.
        /// </summary>
        public static void FreeAgent2()
        {
            List<Player> listFreeAgent = new List<Player>();
            // Pooled players are those in the free-agent pool plus those on temporary contracts,
            // leaving out anyone still held as an unsigned restricted player.
            listFreeAgent.AddRange(SkaterList.Where(x => x.TeamID == UFA_TEAM_ID || (x.Contract != null && x.Contract.Temporary && x.TeamID != UNSIGNED_RFA_TEAM_ID)).ToList());
            listFreeAgent.AddRange(GoalieList.Where(x => x.TeamID == UFA_TEAM_ID || (x.Contract != null && x.Contract.Temporary && x.TeamID != UNSIGNED_RFA_TEAM_ID)).ToList());
            bool signGoalie = false;

            List<TradeItem> forbidden = new List<TradeItem>();
            foreach (Player p in listFreeAgent)
            {
                p.GetAskContract();
            }
            int salaryAvailableSigning = 0;
            float random = 0;

            // Players whose current team is in the user team's conference come first; a player
            // with no team gives null and sorts after them. Higher value breaks ties.
            listFreeAgent = listFreeAgent.OrderByDescending(x => GetTeam(x.TeamID)?.Conference == GetTeam(USER_TEAM).Conference).ThenByDescending(x => x.Value).ToList();

            foreach (Player p in listFreeAgent)
                foreach (Team t in TeamList.Where(x => x.ID != p.TeamID).ToList())
                {
                    // Generator.Next(85, 116) yields 85 to 115, so the factor runs from 0.85 to
                    // 1.15. For example, 110 gives 1.10, and an asking salary of 2000 becomes an
                    // offer of 2200.
                    random = Generator.Next(85, 116);
                    random /= 100;

                    // Two-way asking contracts are offered at exactly the asking salary.
                    if (!p.AskingContract.OneWay)
                        random = 1;

                    // salaryAvailableSigning and signGoalie are declared outside both loops, so
                    // the running salary total spans all teams and players, and after one goalie
                    // offer no further goalie is offered or signed in this pass.
                    if ((int)(salaryAvailableSigning + t.CapSpend + p.AskingContract.Salary * random) <= SalaryCap)
                    {
                        if (p.Position == Position.G)
                        {
                            if (!signGoalie)
                            {
                                // Players with the QA flag go straight through SignRFA instead of
                                // receiving an offer that FAChooseContract would resolve.
                                if (!p.IsQA())
                                {
                                    signGoalie = true;
                                    salaryAvailableSigning += Convert.ToInt32(p.AskingContract.Salary * random);
                                    p.ContractOffer(new Contract(t.ID, Convert.ToInt32(p.AskingContract.Salary * random), p.AskingContract.Lenght, p.AskingContract.OneWay), t);
                                }
                                else
                                    SignRFA(p, t, Convert.ToInt32(p.AskingContract.Salary * random), p.AskingContract.Lenght);
                            }
                        }
                        else
                        {
                            salaryAvailableSigning += Convert.ToInt32(p.AskingContract.Salary * random);
                            if (!p.IsQA())
                                p.ContractOffer(new Contract(t.ID, Convert.ToInt32(p.AskingContract.Salary * random), p.AskingContract.Lenght, p.AskingContract.OneWay), t);
                            else
                                SignRFA(p, t, Convert.ToInt32(p.AskingContract.Salary * random), p.AskingContract.Lenght);
                        }
                    }

                    forbidden.Add(new TradeItem(p.Correspondance, t));
                }
            FAChooseContract(true);
        }
        public static void FreeAgent()
        {
            // Asking contracts for the whole pool are computed first, because the per-team filters
            // below compare AskingContract.Salary with each team's CapSpace.
            foreach (Skater p in SkaterList.Where(x => x.TeamID == UFA_TEAM_ID || (x.Contract != null && x.Contract.Temporary && x.TeamID != UNSIGNED_RFA_TEAM_ID)).ToList())
                p.GetAskContract();

            foreach (Goalie p in GoalieList.Where(x => x.TeamID == UFA_TEAM_ID || (x.Contract != null && x.Contract.Temporary && x.TeamID != UNSIGNED_RFA_TEAM_ID)).ToList())
                p.GetAskContract();

            int idTeamForStock = -1;
            List<Player> listFreeAgent, listFreeAgentAdapted;
            bool signGoalie = false;
            // Only teams holding fewer than MaxContract contracts take part; the user's team is
            // skipped unless GameConfig.AutoSignFreeAgent is on.
            foreach (Team t in TeamList.Where(x => x.NumberContract < MaxContract))
            {
                if (!GameConfig.AutoSignFreeAgent && t.ID == USER_TEAM)
                    continue;

                t.SetStock();
                signGoalie = false;
                listFreeAgent = new List<Player>();
                listFreeAgentAdapted = new List<Player>();

                // Players at or above FOURTH_LINER_VALUE are candidates only if they match a team
                // need and their asking salary fits the team's CapSpace.
                listFreeAgent.AddRange(SkaterList.Where(x => ((x.TeamID == UFA_TEAM_ID || (x.Contract != null && x.Contract.Temporary && x.TeamID != UNSIGNED_RFA_TEAM_ID)) && x.AskingContract.Salary <= t.CapSpace && t.ListNeed.Count(y => y.Item == x.Correspondance) > 0 && x.Value >= FOURTH_LINER_VALUE)).ToList());
                listFreeAgent.AddRange(GoalieList.Where(x => ((x.TeamID == UFA_TEAM_ID || (x.Contract != null && x.Contract.Temporary && x.TeamID != UNSIGNED_RFA_TEAM_ID)) && x.AskingContract.Salary <= t.CapSpace && t.ListNeed.Count(y => y.Item == x.Correspondance) > 0 && x.Value >= FOURTH_LINER_VALUE)).ToList());
                // Players below FOURTH_LINER_VALUE are added only when the team has open AHL
                // spots, and only if they do not fall in a category the team has in surplus.
                if (t.NbAHLDefense > 0 || t.NbAHLFoward > 0)
                    listFreeAgent.AddRange(SkaterList.Where(x => ((x.TeamID == UFA_TEAM_ID || (x.Contract != null && x.Contract.Temporary && x.TeamID != UNSIGNED_RFA_TEAM_ID)) && x.AskingContract.Salary <= t.CapSpace && t.ListSurplus.Count(y => y.Item == x.Correspondance) == 0 && x.Value < FOURTH_LINER_VALUE)).ToList());
                if (t.NbAHLGoalie > 0)
                    listFreeAgent.AddRange(GoalieList.Where(x => ((x.TeamID == UFA_TEAM_ID || (x.Contract != null && x.Contract.Temporary && x.TeamID != UNSIGNED_RFA_TEAM_ID)) && x.AskingContract.Salary <= t.CapSpace && t.ListSurplus.Count(y => y.Item == x.Correspondance) == 0 && x.Value < FOURTH_LINER_VALUE && (x.Overall >= 70 || x.Overall >= 200))).ToList());

                // A team that already has a goalie rated 84 or more drops free goalies rated 84 or
                // more.
                if (t.GoalieList.Where(x => x.Overall >= 84).ToList().Count >= 1)
                    foreach (Player p in listFreeAgent.Where(x => x.Position == Position.G && x.Overall >= 84).ToList())
                        listFreeAgent.Remove(p);

                // A team with a goalie rated 78 to 83 drops free goalies rated 80 to 83.
                if (t.GoalieList.Where(x => x.Overall >= 78 && x.Overall < 84).ToList().Count >= 1)
                    foreach (Player p in listFreeAgent.Where(x => x.Position == Position.G && x.Overall >= 80 && !(x.Overall >= 84)).ToList())
                        listFreeAgent.Remove(p);

                // Value is the first key, so the need flag and the repeated value key only order
                // players of equal value.
                listFreeAgentAdapted = listFreeAgent.OrderByDescending(x => x.Value).ThenByDescending(x => t.ListNeed.Count(y => y.Item == x.Correspondance) > 0).ThenByDescending(x => x.Value).ToList();

                // A team with at most one goalie rated 78 or more gets up to 2 minus that count
                // attempts to put an affordable free-agent goalie of that level at the front of
                // its list.
                int nbOfStartingGoalie = t.GoalieList.Where(x => x.Overall >= 78).ToList().Count;
                if (nbOfStartingGoalie <= 1)
                {
                    for (int i = 0; i < 2 - nbOfStartingGoalie; i++)
                        if (GoalieList.Where(x => x.TeamID == UFA_TEAM_ID && x.Overall >= 78).OrderByDescending(x => x.Value).ToList().Count > 0)
                        {
                            Goalie g = GoalieList.Where(x => x.TeamID == UFA_TEAM_ID && x.Overall >= 78).OrderByDescending(x => x.Value).ToList()[0];
                            // Walks the goalies ranked by value and moves on to the entry at index
                            // j whenever the current pick costs more than CapSpace, so it tends to
                            // end on the first affordable one.
                            for (int j = 0; j < GoalieList.Where(x => x.TeamID == UFA_TEAM_ID && x.Overall >= 78).ToList().Count; j++)
                            {
                                if (g.AskingContract.Salary > t.CapSpace)
                                    g = GoalieList.Where(x => x.TeamID == UFA_TEAM_ID && x.Overall >= 78).OrderByDescending(x => x.Value).ToList()[j];
                            }

                            // The pick is checked again because the walk can end on a goalie the
                            // team still cannot afford.
                            if (t.CapSpace - g.AskingContract.Salary >= 0)
                            {
                                // Removing the goalie before inserting him keeps one copy in the
                                // list even when a second attempt picks the same goalie.
                                if (listFreeAgentAdapted.Where(x => x.ID == g.ID).ToList().Count == 1)
                                    listFreeAgentAdapted.Remove(g);
                                listFreeAgentAdapted.Insert(0, g);
                            }
                        }
                }

                // Holds offer counts for this team, index 0 for fourth liners and index 1 for
                // third pairs; it is allocated only when the team differs from the one recorded in
                // idTeamForStock.
                int[] listAdditionalStarting = null;
                if (idTeamForStock != t.ID)
                    listAdditionalStarting = new int[3];

                int salaryAvailableSigning = 0;
                float random = 0;
                int max = 0;

                foreach (Player p in listFreeAgentAdapted)
                {
                    // A team makes at most five offers or signings per call.
                    if (max == 5)
                        break;

                    random = Generator.Next(85, 116);
                    random /= 100;

                    // The factor is fixed at 1 for two-way asking contracts and for players rated
                    // 75 or less.
                    if (!p.AskingContract.OneWay || p.Overall <= 75)
                        random = 1;

                    bool hardForbidden = false;
                    NeedSurplus needSurplus = NeedSurplus.Null;

                    // A fourth liner or third-pair player is skipped when the team's matching need
                    // entries, less the offers already counted for that category, come to zero or
                    // fewer. For example, two FourthLine needs with 0 counted leave 2 and allow
                    // the offer.
                    if (p.Correspondance == NeedSurplus.FourthLine && t.ListNeed.Count(y => y.Item == p.Correspondance) - listAdditionalStarting[0] <= 0)
                        hardForbidden = true;
                    else if (p.Correspondance == NeedSurplus.ThirdPair && t.ListNeed.Count(y => y.Item == p.Correspondance) - listAdditionalStarting[1] <= 0)
                        hardForbidden = true;

                    // salaryAvailableSigning restarts at zero for each team and adds up this
                    // team's offers, scaled by the random factor, against the cap.
                    if ((int)(salaryAvailableSigning + t.CapSpend + p.AskingContract.Salary * random) <= SalaryCap && !hardForbidden)
                    {
                        if (p.Position == Position.G)
                        {
                            // signGoalie is reset per team, so each team offers or signs at most
                            // one goalie here.
                            if (!signGoalie)
                            {
                                if (!p.IsQA())
                                {
                                    signGoalie = true;
                                    salaryAvailableSigning += Convert.ToInt32(p.AskingContract.Salary * random);
                                    p.ContractOffer(new Contract(t.ID, Convert.ToInt32(p.AskingContract.Salary * random), p.AskingContract.Lenght, p.AskingContract.OneWay), t);
                                    max++;
                                }
                                else
                                {
                                    SignRFA(p, t, Convert.ToInt32(p.AskingContract.Salary * random), p.AskingContract.Lenght);
                                    max++;
                                }
                            }
                        }
                        else
                        {
                            salaryAvailableSigning += Convert.ToInt32(p.AskingContract.Salary * random);
                            if (!p.IsQA())
                            {
                                p.ContractOffer(new Contract(t.ID, Convert.ToInt32(p.AskingContract.Salary * random), p.AskingContract.Lenght, p.AskingContract.OneWay), t);
                                max++;

                                if (needSurplus == NeedSurplus.FourthLine)
                                    listAdditionalStarting[0] += 1;
                                else if (needSurplus == NeedSurplus.ThirdPair)
                                    listAdditionalStarting[1] += 1;

                            }
                            else
                            {
                                SignRFA(p, t, Convert.ToInt32(p.AskingContract.Salary * random), p.AskingContract.Lenght);
                                max++;

                                if (needSurplus == NeedSurplus.FourthLine)
                                    listAdditionalStarting[0] += 1;
                                else if (needSurplus == NeedSurplus.ThirdPair)
                                    listAdditionalStarting[1] += 1;

                            }
                        }
                    }
                }

                // Records the team just handled, which the allocation check above compares
                // against.
                if (idTeamForStock != t.ID)
                    idTeamForStock = t.ID;
            }
            FAChooseContract(true);
        }
        /// <summary>
        /// Has no body, so calling it changes nothing.
        /// </summary>
        public static void Award()
        {
        }

        #endregion
        #region METHODE PITTOYABLE
        /// <summary>
        /// methode it's pittoyable ! 
        /// </summary>
        static Player FindClosestValue(int h, List<Player> list2)
        {
            // Stores h minus each player's value; the largest difference belongs to the player
            // with the lowest value, and that player is returned. If several share that value, the
            // first in list order is returned, and an empty list makes the indexing throw
            // ArgumentOutOfRangeException.
            List<int> listeValeur = new List<int>(list2.Count);
            foreach (Player p in list2.OrderByDescending(x => x.Value))
                listeValeur.Add(h - p.Value);

            listeValeur = listeValeur.OrderByDescending(x => x).ToList();
            return (list2.Where(x => x.Value == h - listeValeur[0]).ToList())[0];
        }

        /// <summary>
        /// methode it's pittoyable ! 
        /// </summary>
        static Skater FindClosestValue(int h, List<Skater> list2)
        {
            // Same lookup as the Player overload but typed for skaters: it returns the first
            // skater whose value is the lowest, and throws on an empty list.
            List<int> listeValeur = new List<int>(list2.Count);
            foreach (Skater p in list2.OrderByDescending(x => x.Value))
                listeValeur.Add(h - p.Value);

            listeValeur = listeValeur.OrderByDescending(x => x).ToList();
            return (list2.Where(x => x.Value == h - listeValeur[0]).ToList())[0];
        }
        #endregion
    }
}
