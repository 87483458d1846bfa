/*
 * Works out, for one team, which roster roles it lacks (Needs) and has in excess (Surplus), which
 * players and draft picks it would trade or keep, and which players it shops (OnTheBlock). The
 * constructor and SetTradeBlock rebuild everything: the per-position Set*Needs methods fill the
 * two lists, the team's Status then sets the selling and buying flags and the pick-round
 * thresholds, and SetOnTheBlock uses those flags through IsNeed and GetSurplus. IsNeed, IsSurplus
 * and the pick overloads read that state afterwards. Winger entries are always stored as LW, and
 * the player queries map RW to LW to match them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;

namespace HLMCore.Model
{
    [Serializable()]
    public class TradeBlock
    {
        /// <summary>
        /// Not serialized, so after deserialization Load must be called before any method that
        /// reads Team.
        /// </summary>
        [NonSerialized()]
        Team Team;

        public List<Player> OnTheBlock { get; set; }
        public List<Player> Untradeable { get; set; }
        public List<Needs> Needs { get; private set; }
        public List<Needs> Surplus { get; private set; }

        public bool BadContractSurplus { get; set; }
        public bool BadContractNeed { get; set; }
        public bool SellOldSuperStar { get; set; }
        public bool SellTop6 { get; set; }
        public bool SellProspects { get; set; }
        public bool NeedProspects { get; set; }
        public bool SellTop9 { get; set; }
        /// <summary>
        /// Lowest round counted as surplus by IsSurplus(Pick); reset to 3 on each rebuild, then
        /// lowered by Status.
        /// </summary>
        public int PickSurplus { get; set; }
        /// <summary>
        /// Highest round counted as a need by IsNeed(Pick); reset to 1 on each rebuild, then moved
        /// by Status.
        /// </summary>
        public int PickNeed { get; set; }

        /// <summary>
        /// Lists are created before SetTradeBlock runs, because it clears them and reads
        /// OnTheBlock.
        /// </summary>
        public TradeBlock(Team team)
        {
            Team = team;
            Needs = new List<Needs>();
            Surplus = new List<Needs>();
            OnTheBlock = new List<Player>();
            Untradeable = new List<Player>();
            SetTradeBlock();
        }

        /// <summary>
        /// Reattaches the team reference that serialization skips, and replaces a null Untradeable
        /// list so the lookups in IsUntradeable and SetOnTheBlock do not fail.
        /// </summary>
        public void Load(Team team)
        {
            Team = team;
            if (Untradeable == null)
            {
                Untradeable = new List<Player>();
            }

        }

        public void SetTradeBlock()
        {
            Needs.Clear();
            Surplus.Clear();

            // Only the user's team keeps its OnTheBlock and Untradeable lists across rebuilds;
            // every other team, or every team when no user team is set, starts from empty lists.
            if (League.UserTeam == null || Team.ID != League.UserTeam.ID || OnTheBlock == null)
            {
                OnTheBlock = new List<Player>();
                Untradeable = new List<Player>();
            }

            SetNeeds();

            // Sorted by magnitude, largest first, so the most important role comes first in each
            // list.
            Needs = Needs.OrderByDescending(x => x.Magnetude).ToList();
            Surplus = Surplus.OrderByDescending(x => x.Magnetude).ToList();

            // Every flag is reset here, after SetNeeds and before SetOnTheBlock, so the flags from
            // the last rebuild never carry over and SetOnTheBlock sees the current ones.
            SellOldSuperStar = false;
            SellTop6 = false;
            SellTop9 = false;
            PickNeed = 1;
            SellProspects = false;
            NeedProspects = false;
            BadContractSurplus = false;
            BadContractNeed = false;
            PickSurplus = 3;

            // A Pretender meets both this test and the one below. It drops magnitude-3 surplus,
            // sells bad contracts, sets PickSurplus 2, requires surplus players to be at least 26,
            // and sets PickNeed 2.
            if (Team.Status >= Status.Pretender)
            {
                // Removes first-line and first-pair surplus, so these teams do not treat top
                // players as excess.
                Surplus.RemoveAll(x => x.Magnetude == 3);
                BadContractSurplus = true;
                if (Team.Status >= Status.Contender)
                {
                    SellProspects = true;
                    PickSurplus = 1;
                    PickNeed = 0;
                }
                else
                {
                    PickSurplus = 2;
                }
            }

            if (Team.Status <= Status.Pretender)
            {
                foreach (Needs s in Surplus)
                {
                    // IsSurplus matches a Surplus entry only when the player's age is at least
                    // MinimumAge, so younger players in an excess role are kept.
                    s.MinimumAge = 26;
                }
                SellTop9 = true;
                NeedProspects = true;
                PickNeed = 2;

                if (Team.Status == Status.Rebuilding)
                {
                    BadContractNeed = true;
                    SellOldSuperStar = true;
                    SellTop6 = true;
                }
            }

            SetOnTheBlock();
        }

        public void SetNeeds()
        {
            SetGoalieNeeds();
            SetDefenseNeeds();
            SetCenterNeeds();
            SetWingerNeeds();
        }

        /// <summary>
        /// Only computer-run teams get a generated block, and only when a user team exists.
        /// Otherwise the existing list is kept and only pruned.
        /// </summary>
        void SetOnTheBlock()
        {
            if (League.UserTeam != null && Team.ID != League.UserTeam.ID)
            {
                OnTheBlock = new List<Player>();
                // Slots follow the positions array: LW, RW, C, D, G. Winger surplus is always
                // recorded as LW, so the RW slot is filled only by the prospect counts added
                // below.
                int[] surplusPosition = new int[5];
                Position[] positions = { Position.LW, Position.RW, Position.C, Position.D, Position.G };
                surplusPosition[0] = Surplus.Count(x => x.Position == Position.LW);
                surplusPosition[1] = Surplus.Count(x => x.Position == Position.RW);
                surplusPosition[2] = Surplus.Count(x => x.Position == Position.C);
                surplusPosition[3] = Surplus.Count(x => x.Position == Position.D);
                surplusPosition[4] = Surplus.Count(x => x.Position == Position.G);

                List<Player> playersViableInTradeForSurplus = new List<Player>();
                // Negative-value players are sorted most negative first, so the first entry is the
                // one with the lowest value.
                foreach (Skater s in Team.SkaterList.Where(x => x.Value < 0))
                {
                    playersViableInTradeForSurplus.Add(s);
                }

                foreach (Goalie g in Team.GoalieList.Where(x => x.Value < 0))
                {
                    playersViableInTradeForSurplus.Add(g);
                }

                playersViableInTradeForSurplus = playersViableInTradeForSurplus.OrderBy(x => x.Value).ToList();

                if (Team.Status == Status.Elite || Team.Status == Status.Contender || Team.Status == Status.Pretender)
                {
                    // Value caps for prospects to shop: 750 for Elite and Contender, lowered to
                    // 500 for a Pretender.
                    int maxProspectValue = 750;
                    if (Team.Status == Status.Pretender)
                    {
                        maxProspectValue = 500;
                        // GetSurplus runs while OnTheBlock is still empty, so IsSurplus here
                        // depends only on the Surplus list and the flags. The cheapest
                        // positive-value surplus player rated 78 or higher, with value up to 1000,
                        // is shopped.
                        List<Player> seller = GetSurplus().Where(x => x.Value <= 1000 && x.Value > 0 && x.Overall >= 78).OrderBy(y => y.Value).ToList();
                        if (seller.Count > 0)
                        {
                            OnTheBlock.Add(seller[0]);
                        }
                    }

                    // Adds at most one negative-value player, the first one in the sorted list.
                    for (int i = 0; i < Math.Min(1, playersViableInTradeForSurplus.Count); i++)
                    {
                        OnTheBlock.Add(playersViableInTradeForSurplus[i]);
                    }

                    List<Player> prospects = new List<Player>();
                    // Prospects here are off-roster players rated 80 or lower whose Motivation is
                    // not Null and whose value is within the cap.
                    foreach (Skater s in Team.SkaterList.Where(x => x.Overall <= 80 && x.Motivation != Motivation.Null && x.OnRoster == false && x.Value <= maxProspectValue))
                    {
                        prospects.Add(s);
                    }
                    foreach (Goalie g in Team.GoalieList.Where(x => x.Overall <= 80 && x.Motivation != Motivation.Null && x.OnRoster == false && x.Value <= maxProspectValue))
                    {
                        prospects.Add(g);
                    }
                    surplusPosition[0] += prospects.Count(x => x.Position == Position.LW);
                    surplusPosition[1] += prospects.Count(x => x.Position == Position.RW);
                    surplusPosition[2] += prospects.Count(x => x.Position == Position.C);
                    surplusPosition[3] += prospects.Count(x => x.Position == Position.D);
                    surplusPosition[4] += prospects.Count(x => x.Position == Position.G);


                    // Keeps only prospects at the position with the highest combined surplus and
                    // prospect count. Array.IndexOf returns the first maximum, so ties go to the
                    // earlier slot: counts {1,0,2,2,0} pick C over D. The result is ordered by
                    // value, highest first.
                    prospects = prospects.Where(x => x.Position == positions[Array.IndexOf(surplusPosition, surplusPosition.Max())]).OrderByDescending(x => x.Value).ToList();
                    int currentSellers = OnTheBlock.Count;
                    // Fills up to three shopped players in total. If two are already on the block,
                    // only the best prospect is added. If three are already there, none are.
                    for (int i = 0; i < Math.Min(prospects.Count, 3 - currentSellers); i++)
                    {
                        OnTheBlock.Add(prospects[i]);
                    }
                }
                else
                {
                    // Other statuses shop up to three expiring veterans, highest value first. A
                    // veteran here is rated 76 or higher, aged 25 or older, on a one-year contract
                    // with no extension, and not a need. The value cap is 1000 for Rebuilding and
                    // 700 otherwise.
                    int maxExpiringValue = Team.Status == Status.Rebuilding ? 1000 : 700;
                    foreach (Skater s in Team.SkaterList.Where(x => x.Overall >= 76 && x.HasValidContract() && x.Age >= 25 && x.Contract.Lenght == 1 && x.Contract.Extension == null && x.Value <= maxExpiringValue && IsNeed(x) == false).OrderByDescending(x => x.Value).Take(3).ToList())
                    {
                        OnTheBlock.Add(s);
                    }
                }

                OnTheBlock = OnTheBlock.OrderByDescending(x => x.Value).ToList();
            }
            else
            {
                // Drops entries whose TeamID is no longer this team, so players who have left do
                // not stay listed.
                OnTheBlock.RemoveAll(x => x.TeamID != Team.ID);
                Untradeable.RemoveAll(x => x.TeamID != Team.ID);
            }
        }

        /// <summary>
        /// Goalies are sorted by TradeRoleValue: 2 or more counts as a starter, exactly 1 as a
        /// backup. Need and surplus entries carry magnitude 2 and 1 respectively.
        /// </summary>
        void SetGoalieNeeds()
        {
            int starters = Team.GoalieList.Count(x => x.HasValidContract() && x.TradeRoleValue >= 2);
            int backups = Team.GoalieList.Count(x => x.HasValidContract() && x.TradeRoleValue == 1);

            if (backups == 0)
            {
                Needs.Add(new Needs(Position.G, Role.Backup, 1));
            }

            if (starters == 0)
            {
                Needs.Add(new Needs(Position.G, Role.Starter, 2));
            }

            if (starters >= 2)
            {
                Surplus.Add(new Needs(Position.G, Role.Starter, 2));
            }

            if (backups >= 3)
            {
                Surplus.Add(new Needs(Position.G, Role.Backup, 1));
            }
        }

        void SetDefenseNeeds()
        {
            // These counts are cumulative except ThirdPair. SecondPair also includes first-pair
            // players, while ThirdPair counts only TradeRoleValue 2. Example: two first-pair, two
            // second-pair and one third-pair defender give SecondPair 4 and Top6 5, so only the
            // third-pair need is added.
            int FirstPair = Team.SkaterList.Count(x => x.HasValidContract() && x.Position == Position.D && x.TradeRoleValue >= 4);
            int SecondPair = Team.SkaterList.Count(x => x.HasValidContract() && x.Position == Position.D && x.TradeRoleValue >= 3);
            int ThirdPair = Team.SkaterList.Count(x => x.HasValidContract() && x.Position == Position.D && x.TradeRoleValue == 2);
            int Top6 = Team.SkaterList.Count(x => x.HasValidContract() && x.Position == Position.D && x.TradeRoleValue >= 2);

            // A third-pair need appears when there are fewer than two exact third-pair defenders
            // or fewer than six top-six defenders overall.
            if (ThirdPair < 2 || Top6 < 6)
            {
                Needs.Add(new Needs(Position.D, Role.ThirdPair, 1));
            }

            if (SecondPair < 4)
            {
                Needs.Add(new Needs(Position.D, Role.SecondPair, 2));
            }

            if (FirstPair < 2)
            {
                Needs.Add(new Needs(Position.D, Role.FirstPair, 3));
            }

            // Surplus needs both extra players in the role and enough depth overall, so a short
            // roster never reports excess.
            if (ThirdPair > 2 && Top6 > 6)
            {
                Surplus.Add(new Needs(Position.D, Role.ThirdPair, 1));
            }

            if (SecondPair > 4 && Top6 > 4)
            {
                Surplus.Add(new Needs(Position.D, Role.SecondPair, 2));
            }

            if (FirstPair > 2 && Top6 > 4)
            {
                Surplus.Add(new Needs(Position.D, Role.FirstPair, 3));
            }
        }

        void SetCenterNeeds()
        {
            // firstLine, secondLine and thirdLine are cumulative, so a first-line centre counts in
            // all three. fourthLine counts only TradeRoleValue 1, and NHL counts every centre with
            // a role.
            int firstLine = Team.SkaterList.Count(x => x.HasValidContract() && x.Position == Position.C && x.TradeRoleValue >= 4);
            int secondLine = Team.SkaterList.Count(x => x.HasValidContract() && x.Position == Position.C && x.TradeRoleValue >= 3);
            int thirdLine = Team.SkaterList.Count(x => x.HasValidContract() && x.Position == Position.C && x.TradeRoleValue >= 2);
            int fourthLine = Team.SkaterList.Count(x => x.HasValidContract() && x.Position == Position.C &&x.TradeRoleValue == 1);
            int NHL = Team.SkaterList.Count(x => x.HasValidContract() && x.Position == Position.C && x.TradeRoleValue >= 1);

            // Fires when there is no exact fourth-line centre or fewer than four centres with a
            // role.
            if (fourthLine < 1 || NHL < 4)
            {
                Needs.Add(new Needs(Position.C, Role.FourthLine, 0));
            }

            if (thirdLine < 3)
            {
                Needs.Add(new Needs(Position.C, Role.ThirdLine, 1));
            }

            if (secondLine < 2)
            {
                Needs.Add(new Needs(Position.C, Role.SecondLine, 2));
            }

            if (firstLine < 1)
            {
                Needs.Add(new Needs(Position.C, Role.FirstLine, 3));
            }

            // Each centre surplus also requires more than four centres with a role, so trading one
            // away still leaves at least four.
            if (fourthLine > 2 && NHL > 4)
            {
                Surplus.Add(new Needs(Position.C, Role.FourthLine, 0));
            }

            if (thirdLine > 3 && NHL > 4)
            {
                Surplus.Add(new Needs(Position.C, Role.ThirdLine, 1));
            }

            if (secondLine > 2 && NHL > 4)
            {
                Surplus.Add(new Needs(Position.C, Role.SecondLine, 2));
            }

            if (firstLine > 2 && NHL > 4)
            {
                Surplus.Add(new Needs(Position.C, Role.FirstLine, 3));
            }
        }

        void SetWingerNeeds()
        {
            // Left and right wingers are counted together, and every entry below is stored as LW.
            // NHL counts all non-defense skaters with a role, centres included, while NHLTop14
            // counts only wingers.
            int firstLine = Team.SkaterList.Count(x => x.HasValidContract() && (x.Position == Position.RW || x.Position == Position.LW) && x.TradeRoleValue >= 4);
            int secondLine = Team.SkaterList.Count(x => x.HasValidContract() && (x.Position == Position.RW || x.Position == Position.LW) && x.TradeRoleValue >= 3);
            int thirdLine = Team.SkaterList.Count(x => x.HasValidContract() && (x.Position == Position.RW || x.Position == Position.LW) && x.TradeRoleValue >= 2);
            int fourthLine = Team.SkaterList.Count(x => x.HasValidContract() && (x.Position == Position.RW || x.Position == Position.LW) && x.TradeRoleValue == 1);
            int NHLTop14 = Team.SkaterList.Count(x => x.HasValidContract() && (x.Position == Position.RW || x.Position == Position.LW) && x.TradeRoleValue >= 1);
            int NHL = Team.SkaterList.Count(x => x.HasValidContract() && x.Position != Position.D && x.TradeRoleValue >= 1);

            // The condition reduces to NHL < 12, so the fourth-line count has no effect on this
            // need.
            if ((fourthLine < 2 && NHL < 12) || NHL < 12)
            {
                Needs.Add(new Needs(Position.LW, Role.FourthLine, 0));
            }

            if (thirdLine < 5)
            {
                Needs.Add(new Needs(Position.LW, Role.ThirdLine, 1));
            }

            if (secondLine < 4)
            {
                Needs.Add(new Needs(Position.LW, Role.SecondLine, 2));
            }

            if (firstLine < 2)
            {
                Needs.Add(new Needs(Position.LW, Role.FirstLine, 3));
            }

            // Winger surplus entries all require more than eight wingers with a role.
            if (fourthLine > 2 && NHLTop14 > 8)
            {
                Surplus.Add(new Needs(Position.LW, Role.FourthLine, 0));
            }

            if (thirdLine > 6 && NHLTop14 > 8)
            {
                Surplus.Add(new Needs(Position.LW, Role.ThirdLine, 1));
            }

            if (secondLine > 4 && NHLTop14 > 8)
            {
                Surplus.Add(new Needs(Position.LW, Role.SecondLine, 2));
            }

            if (firstLine > 3 && NHLTop14 > 8)
            {
                Surplus.Add(new Needs(Position.LW, Role.FirstLine, 3));
            }
        }

        /// <summary>
        /// A player is a need when a Needs entry matches their mapped position and role and their
        /// age is at least that entry's MinimumAge. With the salary cap on and BadContractNeed set,
        /// a bad contract cancels the match unless noValueCalculation is true. NeedProspects then
        /// marks any player rated below 82 whose Motivation is not Null as a need.
        /// </summary>
        public bool IsNeed(Player p, bool noValueCalculation = false)
        {
            Position pos = p.Position;
            if (pos == Position.RW) { pos = Position.LW; }

            bool isNeed = Needs.Count(x => x.Position == pos && x.Role == p.Role && p.Age >= x.MinimumAge) > 0;

            if (League.SalaryCapEnabled == true && noValueCalculation == false && BadContractNeed == true && p.HasBadContract == true)
            {
                isNeed = false;
            }

            if (isNeed == false && NeedProspects == true && p.Overall < 82 && p.Motivation != Motivation.Null)
            {
                isNeed = true;
            }

            return isNeed;
        }

        /// <summary>
        /// Players already on the block always count as surplus.
        /// </summary>
        public bool IsSurplus(Player p)
        {
            if (IsOnTheBlock(p))
            {
                return true;
            }

            bool hasValidContract = p.HasValidContract();
            
            Position pos = p.Position;
            if (pos == Position.RW) { pos = Position.LW; }

            bool isSurplus = Surplus.Count(x => x.Position == pos && x.Role == p.Role && p.Age >= x.MinimumAge) > 0;

            // With the salary cap on, a bad contract overrides the role match: it is surplus
            // exactly when BadContractSurplus is set. The later rules can still mark it surplus
            // again.
            if (League.SalaryCapEnabled == true)
            {
                if (BadContractSurplus == true && p.HasBadContract == true) { isSurplus = true; }
                if (BadContractSurplus == false && p.HasBadContract == true) { isSurplus = false; }
            }

            // The age-and-contract sell rules only ever turn a false result into true, and they
            // apply only to players with a valid contract.
            if (hasValidContract == true)
            {
                if (isSurplus == false && SellOldSuperStar == true && GetRoleMagnetude(p.Role) >= 3 && p.Age >= 31 && p.Contract.Lenght <= 2)
                {
                    isSurplus = true;
                }

                if (isSurplus == false && SellTop6 == true && GetRoleMagnetude(p.Role) == 2 && p.Age >= 26 && p.Contract.Lenght <= 1)
                {
                    isSurplus = true;
                }

                // Magnitude 1 or lower includes -1, which GetRoleMagnetude returns for roles it
                // does not list.
                if (isSurplus == false && SellTop9 == true && GetRoleMagnetude(p.Role) <= 1 && p.Age >= 26 && p.Contract.Lenght <= 1)
                {
                    isSurplus = true;
                }
            }

            if (isSurplus == false && SellProspects == true && p.Overall < 82 && p.Potential != Potential.Elite && p.Potential != Potential.Bottom9 && p.Motivation != Motivation.Null)
            {
                isSurplus = true;
            }

            return isSurplus;
        }

        /// <summary>
        /// Only picks up to two years past League.Year count. With PickSurplus 1 (Contender and
        /// above), every such pick with a round of at least 1 is surplus.
        /// </summary>
        public bool IsSurplus(Pick p)
        {
            return p.Year <= League.Year + 2 && p.Round >= PickSurplus;
        }

        /// <summary>
        /// With PickNeed 0 (Contender and above), only picks with round 0 or lower within the
        /// window count as needs. With PickNeed 2, a round-2 pick for League.Year + 1 is a need.
        /// </summary>
        public bool IsNeed(Pick p)
        {
            return p.Year <= League.Year + 2 && p.Round <= PickNeed;
        }

        /// <summary>
        /// Matches by ID rather than by reference, so a different Player object for the same player
        /// is still found.
        /// </summary>
        public bool IsOnTheBlock(Player p)
        {
            return OnTheBlock.Count(x => x.ID == p.ID) > 0;
        }

        public bool IsUntradeable(Player p)
        {
            return Untradeable.Count(x => x.ID == p.ID) > 0;
        }

        /// <summary>
        /// Delegates the comparison to Needs.Match, so what counts as a match is decided there.
        /// </summary>
        public bool HasNeed(Needs needs)
        {
            return Needs.Count(x => x.Match(needs)) > 0;
        }

        public bool HasSurplus(Needs needs)
        {
            return Surplus.Count(x => x.Match(needs)) > 0;
        }

        /// <summary>
        /// Uses the same 3/2/1/0 scale as the Needs entries built above. Roles not listed return
        /// -1.
        /// </summary>
        int GetRoleMagnetude(Role r)
        {
            if (r == Role.FirstLine || r == Role.FirstPair)
            {
                return 3;
            }
            if (r == Role.SecondLine || r == Role.SecondPair || r == Role.StaminaPair)
            {
                return 2;
            }
            if (r == Role.ThirdLine || r == Role.ThirdPair || r == Role.Backup)
            {
                return 1;
            }
            if (r == Role.FourthLine)
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Reads Team.GetSkaters and Team.GetGoalies, not the SkaterList and GoalieList used
        /// elsewhere, and applies IsSurplus to each player. The result therefore depends on the
        /// current flags and OnTheBlock.
        /// </summary>
        public List<Player> GetSurplus()
        {
            List<Player> players = new List<Player>();

            foreach (Skater s in Team.GetSkaters())
            {
                if (IsSurplus(s))
                {
                    players.Add(s);
                }
            }

            foreach (Goalie g in Team.GetGoalies())
            {
                if (IsSurplus(g))
                {
                    players.Add(g);
                }
            }

            return players.ToList();
        }
    }
}
