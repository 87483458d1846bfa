using System;
using System.Collections.Generic;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
	/// <summary>
	/// An alert for advancement
	/// </summary>
	[Serializable]
	public class Alert
	{
		/// <summary>
		/// Gets or sets the I D of the day
		/// </summary>
		/// <value>The day ID.</value>
		public int DayID { get; set; }
		
		/// <summary>
		/// Gets or sets the contract (free agent) of the player 
		/// </summary>
		/// <value>The contract.</value>
		public Contract Contract { get; set; }
		
		/// <summary>
		/// Gets or sets the player.
		/// </summary>
		/// <value>The player.</value>
		public Player Player { get; set; }
		
		/// <summary>
		/// Gets or sets the user pick.
		/// </summary>
		/// <value>The user pick.</value>
		public List<Pick> UserPick { get; set; }

		/// <summary>
		/// Gets or sets the away pick.
		/// </summary>
		/// <value>The away pick.</value>
		public List<Pick> AwayPick { get; set; }

		/// <summary>
		/// Gets or sets the user player.
		/// </summary>
		/// <value>The user player.</value>
		public List<Player> UserPlayer { get; set; }

		/// <summary>
		/// Gets or sets the away player.
		/// </summary>
		/// <value>The away player.</value>
		public List<Player> AwayPlayer { get; set; }

		/// <summary>
		/// Gets or sets the away team.
		/// </summary>
		/// <value>The away team.</value>
		public Team AwayTeam { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Alert"/> is contract.
		/// </summary>
		/// <value><c>true</c> if contract; otherwise, <c>false</c>.</value>
		public bool IsContract { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Alert"/> is trade.
		/// </summary>
		/// <value><c>true</c> if trade; otherwise, <c>false</c>.</value>
		public bool IsTrade { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Alert"/> is injury.
		/// </summary>
		/// <value><c>true</c> if injury; otherwise, <c>false</c>.</value>
		public bool IsInjury { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this  is healty
		/// </summary>
		/// <value><c>true</c> if healty; otherwise, <c>false</c>.</value>
		public bool IsInjuryHealty { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this alert is a recall.
		/// </summary>
		/// <value><c>true</c> if recall; otherwise, <c>false</c>.</value>
		public bool Recall { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="Alert"/> class.
		/// </summary>
		/// <param name="dayId">The alert identifier.</param>
		/// <param name="c">The c.</param>
		/// <param name="p">The p.</param>
		/// <param name="recall">The recall.</param>
		public Alert(int dayId, Contract c, Player p, bool recall)
		{
			this.DayID = dayId;
			this.Contract = c;
			this.Player = p;
			// Contract is assigned before this line reads it. First throws if no team has the
			// contract's team id.
			this.AwayTeam = League.TeamList.First(x => x.ID == Contract.TeamID);
			this.IsContract = true;
			this.Recall = recall;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Alert"/> class.
		/// </summary>
		/// <param name="dayId">The alert identifier.</param>
		/// <param name="p">The p.</param>
		/// <param name="healty">if set to <c>true</c> [healty].</param>
		/// <param name="majorTeam">The major team.</param>
		public Alert(int dayId, Player p, bool healty, bool majorTeam)
		{
			this.DayID = dayId;
			this.Player = p;
			this.IsInjury = true;
			this.IsInjuryHealty = healty;
			// Injury alerts point at the user's major or minor team, chosen by majorTeam.
			this.AwayTeam = majorTeam ? League.UserTeam : League.MinorUserTeam;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Alert"/> class.
		/// </summary>
		/// <param name="dayId"></param>
		/// <param name="user"></param>
		/// <param name="away"></param>
		/// <param name="userPick"></param>
		/// <param name="awayPick"></param>
		/// <param name="awayTeam"></param>
		public Alert(int dayId, List<Player> user, List<Player> away, List<Pick> userPick, List<Pick> awayPick, Team awayTeam)
		{
			// Trade alert: the lists are stored as given, not copied, so later changes to them
			// show up here.
			this.DayID = dayId;
			this.UserPlayer = user;
			this.AwayPlayer = away;
			this.UserPick = userPick;
			this.AwayPick = awayPick;
			this.AwayTeam = awayTeam;
			this.IsTrade = true;
		}

		/// <summary>
		/// Determines whether this instance is valid.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
		/// </returns>
		public bool IsValid()
		{
			// Returns false on any exception, such as null lists or a null away team.
			bool retVal = true;
			try
			{
				if (this.IsTrade == true)
				{
					retVal = false;
					int currUser = League.USER_TEAM;
					int currAway = AwayTeam.ID;
					// Every player and pick must still belong to the side offering it, or the
					// trade is invalid.
					bool user = this.UserPlayer.All(x => x.TeamID == currUser);
					bool userP = this.UserPick.All(x => x.Owner == currUser);
					bool away = this.AwayPlayer.All(x => x.TeamID == currAway);
					bool awayP = this.AwayPick.All(x => x.Owner == currAway);
					int userValue = 0;
					if (UserPlayer.Count > 0)
						userValue += UserPlayer.Sum(x => x.Value);
					if (UserPick.Count > 0)
						userValue += UserPick.Sum(x => x.Value);
					int awayValue = 0;
					if (AwayPlayer.Count > 0)
						awayValue += AwayPlayer.Sum(x => x.Value);
					if (AwayPick.Count > 0)
						awayValue += AwayPick.Sum(x => x.Value);
					bool trade = false;
					int min = Math.Min(userValue, awayValue);
	                int max = Math.Max(userValue,awayValue);
					// The trade is fair when the smaller side, times the difficulty, reaches the
					// larger side. For example, values 100 and 150 with difficulty 2 give 200 >=
					// 150, which is valid. With difficulty 1 they fail.
					trade = (min * League.GameConfig.TradeDifficulty >= max);
					retVal = user & userP & away & awayP & trade;
				}
				if (this.IsTrade == true && retVal == true)
				{
					int u = this.UserPlayer.Count();
					int up = this.UserPick.Count();
					int a = this.AwayPlayer.Count();
					int ap = this.AwayPick.Count();
					// Each side must give at least one player or pick, so one-sided trades are
					// rejected.
					retVal = (u + up > 0 && a + ap > 0);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return retVal;
		}
			
        public override string ToString()
        {
            string user = "";
            if (IsTrade)
            {                
                foreach (var x in UserPlayer)
                {
                    user += " " + x.LastName;
                }
            }
            string away = "";
            if (IsTrade)
            {
                foreach (var x in AwayPlayer)
                {
                    away += " " + x.LastName;
                }
            }
            return "isTrade: " + IsTrade + " " + user + " FOR " + away;
        }

       

        /// <summary>
        /// Does this trade has the player?
        /// </summary>
        /// <param name="player">The player.</param>
        /// <returns></returns>
        public bool TradeAlertHasPlayer(Player player)
        {
            // True when the player's id is on either side of the trade. Both lists must be
            // non-null.
            return (UserPlayer.Count(x => x.ID == player.ID) > 0 || AwayPlayer.Count(x => x.ID == player.ID) > 0);
        }
	}
}
