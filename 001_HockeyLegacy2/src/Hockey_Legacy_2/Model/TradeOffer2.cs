/*
 * Holds a trade between two teams as live lists of players, picks and per-player salary-retention
 * fractions, and scores each side to judge fairness and feasibility. Retention lists are kept
 * index-aligned with their player lists by the constructors, AddPlayer, Retain and
 * RemoveRetention, and Value reads them by that same index. Compress turns the live objects into
 * plain IDs, names and pick arrays for storage and then nulls the live fields. After that, IsValid
 * returns false and most members that read those lists or teams would throw. IsFair, IsTradeable
 * and IsEqualizable use the side values, league cap and contract limits, and item counts to decide
 * whether an offer can proceed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
    //Holds the offers between two teams.
    [Serializable]
    public class TradeOffer2
	{

        [NonSerialized] public Team One;
        [NonSerialized] public Team Two;

        //Id of item of teams
        public List<int> PlayerOneId { get; set; }
        public List<string> PlayerOneName { get; set; }
        public List<int> PlayerTwoId { get; set; }
        public List<string> PlayerTwoName { get; set; }
        //Params for pick format org,round,year,pickn
        public List<int[]> PickOneId { get; set; }
        public List<int[]> PickTwoId { get; set; }
        /// <summary>
        /// Counts Equalize calls. It is not serialized, and IsEqualizable stops allowing changes
        /// once it reaches 4.
        /// </summary>
        [NonSerialized] public int EqualizeCount;
        [NonSerialized] private int[] LastCapChange;

        [NonSerialized] public List<Player> PlayerOne;
        [NonSerialized] public List<Player> PlayerTwo;

        [NonSerialized] public List<Pick> PickOne;
        [NonSerialized] public List<Pick> PickTwo;

        [NonSerialized] public List<float> RetentionOne;
        [NonSerialized] public List<float> RetentionTwo;

        public int OneId { get; set; }
        public int TwoId { get; set; }

        public DateTime Date { get; set; }

        public int Id { get; set; }

        public bool GeneratedByAI{ get; set; }

        /// <summary>
        /// Null player or pick lists are replaced with empty ones. One zero retention entry is
        /// added per player, so Value and Retain can index the retention lists by the player's
        /// position.
        /// </summary>
        public TradeOffer2(Team one, Team two, List<Player> p1, List<Player> p2,
            List<Pick> pi1, List<Pick> pi2)
        {
            LastCapChange = new int[2];
            EqualizeCount = 0;
            p1 = p1 ?? new List<Player>();
            p2 = p2 ?? new List<Player>();
            pi1 = pi1 ?? new List<Pick>();
            pi2 = pi2 ?? new List<Pick>();

            RetentionOne = new List<float>();
            RetentionTwo = new List<float>();
            for (var ret = 0; ret < p1.Count; ret++)
            {
                RetentionOne.Add(0);
            }
            for (var ret = 0; ret < p2.Count; ret++)
            {
                RetentionTwo.Add(0);
            }

            One = one;
            Two = two;
            PlayerOne = p1;
            PlayerTwo = p2;
            PickOne = pi1;
            PickTwo = pi2;
        }

        /// <summary>
        /// The retention lists are taken as given and not null-checked. The caller must supply one
        /// entry per player, in the same order as p1 and p2.
        /// </summary>
        public TradeOffer2(Team one, Team two, List<Player> p1, List<Player> p2,
            List<Pick> pi1, List<Pick> pi2, List<float> retainOne, List<float> retainTwo)
        {
            LastCapChange = new int[2];
            EqualizeCount = 0;
            p1 = p1 ?? new List<Player>();
            p2 = p2 ?? new List<Player>();
            pi1 = pi1 ?? new List<Pick>();
            pi2 = pi2 ?? new List<Pick>();
            RetentionOne = retainOne;
            RetentionTwo = retainTwo;
            One = one;
            Two = two;
            PlayerOne = p1;
            PlayerTwo = p2;
            PickOne = pi1;
            PickTwo = pi2;
        }
        public void SetId(int id)
        {
            Id = id;
        }
        /// <summary>
        /// Must be called while One, Two and the live lists are still set, because it reads their
        /// IDs and names. Each pick is stored as {Original, Round, Year, ID}. Nulling the live
        /// fields afterwards leaves only the ID form, so IsValid then returns false.
        /// </summary>
        public void Compress(DateTime day)
        {
            PlayerOneId = new List<int>();
            PlayerOneName = new List<string>();
            foreach (var p1 in PlayerOne)
            {
                PlayerOneId.Add(p1.ID);
				PlayerOneName.Add(p1.ShortName);
            }
            PlayerTwoId = new List<int>();
            PlayerTwoName = new List<string>();
            foreach (var p2 in PlayerTwo)
            {
                PlayerTwoId.Add(p2.ID);
				PlayerTwoName.Add(p2.ShortName);
            }
            PickOneId = new List<int[]>();
            foreach (var pick in PickOne)
            {
                PickOneId.Add(new int[]{ pick.Original, pick.Round, pick.Year, pick.ID});
            }
            PickTwoId = new List<int[]>();
            foreach (var pick in PickTwo)
            {
                PickTwoId.Add(new int[] { pick.Original, pick.Round, pick.Year, pick.ID });
            }
            OneId = One.ID;
            TwoId = Two.ID;
            Date = day;
            PlayerOne = null;
            PlayerTwo = null;
            PickOne = null;
            PickTwo = null;
            One = null;
            Two = null;
            RetentionOne = null;
            RetentionTwo = null;
        }
        /// <summary>
        /// Looks in side one first. If the player is not there, it assumes side two, so the player
        /// must be in one of the lists or the lookup index is -1 and the indexer throws.
        /// </summary>
        public void Retain(Player player, float percent)
        {
            var index = PlayerOne.IndexOf(player);
            if (index >= 0 )
            {

                RetentionOne[index] = percent;
            }
            else
            {
                var index2 = PlayerTwo.IndexOf(player);
                RetentionTwo[index2] = percent;
            }
        }
        public void RemoveRetention(Player player)
        {
            var index = PlayerOne.IndexOf(player);
            if (index >= 0)
            {

                RetentionOne[index] = 0;
            }
            else
            {
                var index2 = PlayerTwo.IndexOf(player);
                RetentionTwo[index2] = 0;
            }
        }
        /// <summary>
        /// Any team whose ID differs from One's goes to side two. A zero retention entry is added
        /// alongside the player to keep both lists aligned.
        /// </summary>
        public void AddPlayer(Player player, Team team)
        {
            LastCapChange = new int[2];
            if (team.ID == One.ID)
            {
                PlayerOne.Add(player);
                RetentionOne.Add(0);
            }
            else
            {
                PlayerTwo.Add(player);
                RetentionTwo.Add(0);
            }
        }

        public void AddPick(Pick pick, Team team)
        {
            if (team.ID == One.ID)
            {
                PickOne.Add(pick);
            }
            else
            {
                PickTwo.Add(pick);
            }
        }

        public bool Contains(Player p)
        {
            return PlayerOne.Contains(p) || PlayerTwo.Contains(p);
        }


        public bool Contains(Pick p)
        {
            return PickOne.Contains(p) || PickTwo.Contains(p);
        }


        public int ValueOne()
        {
            return Value(true);
        }

        public int ValueTwo()
        {
            return Value(false);
        }

        public Player GetMaxValuePlayer()
        {
            var players = new List<Player>();
            if (PlayerOne.Count > 0) players.Add(PlayerOne.OrderByDescending(x => x.Value).First());
            if (PlayerTwo.Count > 0) players.Add(PlayerTwo.OrderByDescending(x => x.Value).First());
            return players.Count > 0 ? players.OrderByDescending(x => x.Value).First() : null;
        }

        /// <summary>
        /// A player with a positive retention fraction is revalued through GetValue using a
        /// contract copy built with 1 minus that fraction. For example, 0.25 retained passes 0.75.
        /// Other players use their plain Value, and pick values are added unweighted.
        /// </summary>
        private int Value(bool one)
        {
            var pList = one ? PlayerOne : PlayerTwo;
            var piList = one ? PickOne : PickTwo;
            var lstRet = one ? RetentionOne : RetentionTwo;
            var p = 0;
            var index = 0;
            foreach (var t in pList)
            {
                if (lstRet[index] > 0)
                {
                    p += t.GetValue(t.Contract.CopyWithRetention(1-lstRet[index]), t.Contract.Salary);
                }
                else
                {
                    p += t.Value;
                }
                index++;
            }

            var pi = piList.Count == 0 ? 0 : piList.Sum(x => x.Value);
            return p + pi;
        }

        /// <summary>
        /// A positive result means side one's items are worth more than side two's.
        /// </summary>
        public int Difference()
        {
            return ValueOne() - ValueTwo();
        }

        public Team[] GetTeamNeedAdd()
        {
            return GetTeamNeedAdd(Difference());
        }

        /// <summary>
        /// The first element is the team whose side is worth less and should add items, and the
        /// second is the other team. For example, ValueOne 100 and ValueTwo 150 give diff -50,
        /// which returns {One, Two}. A diff of 0 returns {Two, One}.
        /// </summary>
        public Team[] GetTeamNeedAdd(int diff)
        {
            return new Team[]{diff < 0 ? One : Two, diff < 0 ? Two : One};
        }

        public bool IsFair()
        {
            var one = ValueOne();
            var two = ValueTwo();
            // Any gap of 30 or less counts as fair, whatever the size of the values.
            if (Math.Abs(one - two) <= 30) return true;
            var max = Math.Max(one, two);
            var min = Math.Min(one, two);
            // When the smaller value is negative, it is divided by TradeDifficulty instead of
            // multiplied before being compared to the larger one.
            if (min < 0)
            {
                return (min/League.GameConfig.TradeDifficulty) >= max;
            }
            // The smaller side, scaled by TradeDifficulty, must reach the larger. For example,
            // with a factor of 1.5, values 150 and 200 pass because 225 is at least 200.
            return (min * League.GameConfig.TradeDifficulty) >= max;
        }

        public int Value(Team team)
        {
            return team.ID == One.ID ? ValueOne() : ValueTwo();
        }

        public bool CheckCount()
        {
            return (PlayerOne.Count + PickOne.Count) > 0 && (PlayerTwo.Count + PickTwo.Count) > 0;
        }
        /// <summary>
        /// Copies only the lists, and the copy goes through the first constructor. Retentions come
        /// back as zeros, EqualizeCount restarts at 0, and Id, Date and GeneratedByAI are not
        /// carried over.
        /// </summary>
        public TradeOffer2 Copy()
        {
            return new TradeOffer2(One, Two, PlayerOne.ToList(), PlayerTwo.ToList(), PickOne.ToList(), PickTwo.ToList());
        }

        public void Equalize()
        {
            EqualizeCount++;
        }

        /// <summary>
        /// At most four Equalize calls and at most four items per side, which is stricter than the
        /// five-item limit in IsTradeable.
        /// </summary>
        public bool IsEqualizable()
        {
            return EqualizeCount < 4 && (PlayerOne.Count + PickOne.Count) < 5 &&
                   (PlayerTwo.Count + PickTwo.Count) < 5;
        }

        public bool IsTradeable()
        {
            // Only players with a valid contract, or RFAs for whom IsQA() holds, count toward each
            // team's contract total. Outgoing players are subtracted and incoming ones added.
            var nbContractOne = One.NumberContract - PlayerOne.Count(x => x.HasValidContract() || (x.RFA && x.IsQA())) + PlayerTwo.Count(x => x.HasValidContract() || (x.RFA && x.IsQA()));
            var nbContractTwo = Two.NumberContract - PlayerTwo.Count(x => x.HasValidContract() || (x.RFA && x.IsQA())) + PlayerOne.Count(x => x.HasValidContract() || (x.RFA && x.IsQA()));
            var capOne = League.SalaryCap - GetCapEstimate(One);
            var capTwo = League.SalaryCap - GetCapEstimate(Two);
			var nbItem = (PlayerOne.Count + PickOne.Count) <= 5 &&
						 (PlayerTwo.Count + PickTwo.Count) <= 5;
			// Both teams must keep positive cap room after the projected payroll, stay within
			// League.MaxContract contracts, and have at most five items per side.
			return capOne > 0 && capTwo > 0 && nbContractOne <= League.MaxContract && nbContractTwo <= League.MaxContract && nbItem;
        }

        /// <summary>
        /// Passes the incoming players and their retentions first and the outgoing ones second. For
        /// One, that means side two's list comes before side one's.
        /// </summary>
        public int GetCapEstimate(Team team)
        {
			if (team.ID == One.ID)
			{
                return One.GetProjectedSalaryCap(One.LineUp.RosterSalaryEstimation(PlayerTwo, PlayerOne, RetentionTwo, RetentionOne));
          
			}
			else
			{
                return Two.GetProjectedSalaryCap(Two.LineUp.RosterSalaryEstimation(PlayerOne, PlayerTwo, RetentionOne, RetentionTwo));

			}
        }

        public int GetTeamItemCount(Team team)
        {
            if (team.ID == One.ID)
            {
                return PlayerOne.Count() + PickOne.Count();
            }
            return PlayerTwo.Count() + PickTwo.Count();
        }

        /// <summary>
        /// Compares sizes and then IDs position by position, so order matters. Side-one players [A,
        /// B] do not match [B, A].
        /// </summary>
        public bool IsEqual(TradeOffer2 offer)
        {
            if (offer.PlayerOne.Count == PlayerOne.Count && PlayerTwo.Count == offer.PlayerTwo.Count &&
                PickOne.Count == offer.PickOne.Count && offer.PickTwo.Count == PickTwo.Count)
            {
                var same = true;
                for (var i = 0; i < offer.PlayerOne.Count && same; i++)
                {
                    same = offer.PlayerOne[i].ID == PlayerOne[i].ID;
                }
                if (same)
                {
                    for (var i = 0; i < offer.PlayerTwo.Count && same; i++)
                    {
                        same = offer.PlayerTwo[i].ID == PlayerTwo[i].ID;
                    }
                }
                if (same)
                {
                    for (var i = 0; i < offer.PickOne.Count && same; i++)
                    {
                        same = offer.PickOne[i].ID == PickOne[i].ID;
                    }
                }
                if (same)
                {
                    for (var i = 0; i < offer.PickTwo.Count && same; i++)
                    {
                        same = offer.PickTwo[i].ID == PickTwo[i].ID;
                    }
                }
                return same;
            }
            return false;
        }

        public bool IsValid()
        {
            return PlayerOne != null && PlayerTwo != null && PickOne != null && PickTwo != null;
        }
        public override string ToString()
        {
            var s1 = "";
            foreach (var p in PlayerOne)
            {
                s1 = s1 + p.LastName + " ";
            }
            var s11 = "";
            foreach (var p in PickOne)
            {
                s11 = s11 + p.ToString() + " ";
            }
            var s2 = "";
            foreach (var p in PlayerTwo)
            {
                s2 = s2 + p.LastName + " ";
            }
            var s21 = "";
            foreach (var p in PickTwo)
            {
                s21 = s21 + p.ToString() + " ";
            }
            // Shows side one's names and picks, then "vs", side two's items, and the Difference in
            // brackets.
            return s1 + s11 + "vs " + s2 + s21 + "[" + Difference().ToString() + "]";
        }
    }
}
