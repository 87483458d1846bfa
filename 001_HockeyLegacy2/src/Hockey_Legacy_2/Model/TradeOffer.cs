/*
 * Models a two-team trade offer, with players and picks held per side, and scores it from the
 * first team's point of view. Both constructors copy the supplied lists into fresh ones and build
 * Id by string concatenation of the item IDs. GetMaxPlayer supports Exist, which treats two offers
 * as the same deal when they share the same teams and the same highest-valued player. Return
 * weighs each player by the first team's needs and surplus, and ToString prints both sides
 * followed by that score.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
    [Serializable]
    public class TradeOffer
	{

        public string Id { get; set; }

        public Team TeamOne { get; set; }

        public List<Player> PlayerOne { get; set; }

        public List<Pick> PickOne { get; set; }

        public Team TeamTwo { get; set; }

        public List<Player> PlayerTwo { get; set; }

        public List<Pick> PickTwo { get; set; }

        public int  Decision { get; set; }


        public TradeItem[] Item { get; set; }


        /// <summary>
        /// Id starts as the two team IDs joined by a space, and each player and pick ID is then
        /// appended in side order. The lists are copied, so later changes to the caller's lists do
        /// not affect the offer.
        /// </summary>
        public TradeOffer(List<Player> pl1, List<Player> pl2, List<Pick> pi1, List<Pick> pi2, Team t1, Team t2, int decision)
		{
            Id = t1.ID + " " + t2.ID;
            PlayerOne = new List<Player>();
            PlayerTwo = new List<Player>();
            PickOne = new List<Pick>();
            PickTwo = new List<Pick>();
            TeamOne = t1;
            TeamTwo = t2;
            foreach (var p1 in pl1)
            {
                Id = Id + p1.ID;
                PlayerOne.Add(p1);
            }
            foreach (var p2 in pl2)
            {
                Id = Id + p2.ID;
                PlayerTwo.Add(p2);
            }
            foreach (var pick in pi1)
            {
                Id = Id + pick.ID;
                PickOne.Add(pick);
            }
            foreach (var pick in pi2)
            {
                Id = Id + pick.ID;
                PickTwo.Add(pick);
            }
            Decision = decision;
            Item = null;
        }

        /// <summary>
        /// Id is not seeded with the team IDs here. String concatenation treats the unset value as
        /// empty, so Id holds only the appended item IDs.
        /// </summary>
        public TradeOffer(List<Player> pl1, List<Player> pl2, List<Pick> pi1, List<Pick> pi2, Team t1, Team t2, int decision, TradeItem[] n)
        {
            PlayerOne = new List<Player>();
            PlayerTwo = new List<Player>();
            PickOne = new List<Pick>();
            PickTwo = new List<Pick>();
            TeamOne = t1;
            TeamTwo = t2;
            foreach (var p1 in pl1)
            {
                Id = Id + p1.ID;
                PlayerOne.Add(p1);
            }
            foreach (var p2 in pl2)
            {
                Id = Id + p2.ID;
                PlayerTwo.Add(p2);
            }
            foreach (var pick in pi1)
            {
                Id = Id + pick.ID;
                PickOne.Add(pick);
            }
            foreach (var pick in pi2)
            {
                Id = Id + pick.ID;
                PickTwo.Add(pick);
            }
            Decision = decision;
            Item = n;
        }

        /// <summary>
        /// Takes the highest-valued player on each side of the given offer and returns the higher
        /// of the two. A tie goes to side two, and the result is null when neither side has
        /// players.
        /// </summary>
        public Player GetMaxPlayer(TradeOffer to)
        {
            Player pone = to.PlayerOne.OrderByDescending(x => x.Value).FirstOrDefault();
            Player ptwo = to.PlayerTwo.OrderByDescending(x => x.Value).FirstOrDefault();
            Player max = null;
            if (pone == null && ptwo != null)
            {
                max = ptwo;
            }
            else if (ptwo == null && pone != null)
            {
                max = pone;
            }
            else if (pone != null && ptwo != null)
            {
                if (pone.Value > ptwo.Value)
                {
                    max = pone;
                }
                else
                {
                    max = ptwo;
                }
            }
            return max;
        }
        public bool Exist(TradeOffer to)
        {
            // Team order matters: an offer with the teams swapped does not match, even with the
            // same players.
            return to.TeamOne.ID == TeamOne.ID && to.TeamTwo.ID == TeamTwo.ID && GetMaxPlayer(this).ID == GetMaxPlayer(to).ID;
        }
        /// <summary>
        /// Works entirely from TeamOne's view. Players it gives away subtract their value and
        /// players it receives add it, weighted by 1.2 when the player's Need() is in TeamOne.Needs
        /// and by 0.8 when it is in Surplus. For example, receiving a 50-value player who fills a
        /// need adds 60, and giving away a 50-value surplus player subtracts 40.
        /// </summary>
        public float Return(Team t)
        {
            float result = 0;
            float coefbase = 0.2f;
			foreach (var p in PlayerOne)
			{
				if (TeamOne.Needs.Contains(p.Need()))
				{
					result = result - p.Value * (1 + coefbase);
				}
				else if (TeamOne.Surplus.Contains(p.Need()))
				{
					result = result - p.Value * (1 - coefbase);
				}
				else
				{
					result = result - p.Value;
				}
			}
			foreach (var p in PlayerTwo)
			{
				if (TeamOne.Needs.Contains(p.Need()))
				{
                    result = result + p.Value * (1 + coefbase);
				}
				else if (TeamOne.Surplus.Contains(p.Need()))
				{
                    result = result + p.Value * (1 - coefbase);
				}
				else
				{
                    result = result + p.Value;
				}
			}
			// Picks are not weighted by need: received picks add their plain value and given picks
			// subtract it.
			result = result + PickTwo.Sum((Pick x) => x.Value) - PickOne.Sum((Pick x) => x.Value);
			return result;
        }
        public override string ToString()
		{
			var str = "";
			foreach (var p in PlayerOne)
			{
				str = string.Concat(new[]{
					str,
					p.LastName,
					" ",
					p.Value.ToString(),
					Environment.NewLine
					});
			}
			foreach (var p in PickOne)
			{
				str = string.Concat(new[]{
					str,
					p.ToString(),
					" ",
					p.Value.ToString(),
					Environment.NewLine
					});
			}
			// Side one's items are listed above "for:" and side two's below it.
			str = (str + "for:" + Environment.NewLine);
			foreach (var p in PlayerTwo)
			{
				str = string.Concat(new[]{
					str,
					p.LastName,
					" ",
					p.Value.ToString(),
					Environment.NewLine
					});
			}
			foreach (var p in PickTwo)
			{
				str = string.Concat(new[]{
					str,
					p.ToString(),
					" ",
					p.Value.ToString(),
					Environment.NewLine
					});
			}
			str = str + "Return: " + Return(TeamOne) + Environment.NewLine;
			return str;
        }

       

        /// <summary>
        /// An empty side contributes 0 to the comparison. With values 40 on side one and none on
        /// side two, the result is 40.
        /// </summary>
        public int MaxValue()
        {
            var max = new[] { 0, 0 };
            if (PlayerOne.Count > 0) { max[0] = PlayerOne.OrderByDescending(x => x.Value).ElementAt(0).Value; }
            if (PlayerTwo.Count > 0) { max[1] = PlayerTwo.OrderByDescending(x => x.Value).ElementAt(0).Value; }
            return Math.Max(max[0], max[1]);
        }

        public int TotalValue()
        {
            // Sums every player and pick on both sides with no need weighting or sign.
            return PlayerOne.Sum(x => x.Value) + PlayerTwo.Sum(x => x.Value) + PickOne.Sum(x => x.Value) + PickTwo.Sum(x => x.Value);
        }
    }
}
