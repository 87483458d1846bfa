using System;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Enumerable;
using System.Collections.Generic;
using System.Linq;

namespace Hockey_Legacy_2.Trophies
{
	/// <summary>
	/// Static registry for every trophy. SetUp must run before Clear, Award or Fill, because
	/// TrophyList and the trophy properties stay null until then.
	/// </summary>
	[Serializable]
	public static class TrophyManagement
	{ 
		public static DefensiveFowardAward DFA { get; set; }
		public static EasternSectionChampion ESC { get; set; }
		public static GoalieYearAward GYA { get; set; }
		public static GoalScoringAward GSA { get; set; }
		public static LegacyChampion LC { get; set; }
		public static MinorLegacyChampion MLC { get; set; }
		public static MVPAward MVP { get; set; }
		public static OffensiveDefensementAward ODA { get; set; }
		public static OffensivePlayerAward OPA { get; set; }
		public static PlaymakingAward PA { get; set; }
		public static President P { get; set; }
		public static RookieYearAward RYA { get; set; }
		public static WesternSectionChampion WSC { get; set; }
		public static DefensiveDefensementAward DDA { get; set; }
		public static PlayoffsMVP PMVP {get; set;}

        public static WorldCupMVP WCMVP { get; set; }
        public static WorldJuniorMVP WJMVP { get; set; }
        public static WorldCup WC { get; set; }
        public static WorldJuniors WJ { get; set; }

        public static CoachOfTheYear CY { get; set; }

		/// <summary>
		/// Holds every trophy instance, including the national-team ones that Award does not hand
		/// out. Clear and Fill walk this list, so a trophy missing from it is neither cleared nor
		/// restored.
		/// </summary>
		public static List<Trophy> TrophyList { get; set; }

		public static void Clear()
		{
			// Empties each trophy's history and winner ids but keeps the instances, so the
			// properties and TrophyList keep pointing at the same objects.
			foreach (Trophy t in TrophyList)
				t.Clear();
		}

		/// <summary>
		/// Builds fresh, empty trophies and registers them. Calling it again discards every earlier
		/// history.
		/// </summary>
		public static void SetUp()
		{
			// The list passed to each constructor only picks the base constructor, which decides
			// the Team and Skater flags that Award branches on. The lists themselves are always
			// empty here.
			DFA = new DefensiveFowardAward(new List<Skater>());
			ESC = new EasternSectionChampion(new List<Team>());
			GYA = new GoalieYearAward(new List<Goalie>());
			GSA = new GoalScoringAward(new List<Skater>());
			LC = new LegacyChampion(new List<Team>());
			MVP = new MVPAward(new List<Skater>());
			ODA = new OffensiveDefensementAward(new List<Skater>());
			OPA = new OffensivePlayerAward(new List<Skater>());
			PA = new PlaymakingAward(new List<Skater>());
			P = new President(new List<Team>());
			RYA = new RookieYearAward(new List<Skater>());
			WSC = new WesternSectionChampion(new List<Team>());
			DDA = new DefensiveDefensementAward(new List<Skater>());
			PMVP = new PlayoffsMVP(new List<Skater>());
			WCMVP = new WorldCupMVP(new List<Skater>());
            WJMVP = new WorldJuniorMVP(new List<Skater>());
			WC = new WorldCup(new List<Team>());
            WJ = new WorldJuniors(new List<Team>());
			MLC = new MinorLegacyChampion(new List<Team>());
			// The minor flag is set after construction because no constructor sets it.
			MLC.Minor = true;
			CY = new CoachOfTheYear();
			// Add to the list all individual trophies
			TrophyList = new List<Trophy>();
			TrophyList.Add(DFA);
			TrophyList.Add(ESC);
			TrophyList.Add(GYA);
			TrophyList.Add(GSA);
			TrophyList.Add(LC);
			TrophyList.Add(MLC);
			TrophyList.Add(MVP);
			TrophyList.Add(ODA);
			TrophyList.Add(OPA);
			TrophyList.Add(PA);
			TrophyList.Add(P);
			TrophyList.Add(RYA);
			TrophyList.Add(WSC);
			TrophyList.Add(DDA);
			TrophyList.Add(PMVP);
			TrophyList.Add(CY);
			TrophyList.Add(WCMVP);
			TrophyList.Add(WJMVP);
			TrophyList.Add(WC);
			TrophyList.Add(WJ);
		}

		/// <summary>
		/// Hands out this season's trophies in a fixed order, each winner getting history entries
		/// in that order. World Cup, World Juniors and their MVP trophies are not awarded here.
		/// </summary>
		public static void Award()
		{

			DFA.Award();
			ESC.Award();
			GYA.Award();
			GSA.Award();
			LC.Award();
            // The minor league champion is only awarded when the minor league is enabled in the
            // game config.
            if (League.GameConfig.MinorLeague)
                MLC.Award();
			MVP.Award();
			ODA.Award();
			OPA.Award();
			PA.Award();
			P.Award();
			RYA.Award();
			WSC.Award();
			DDA.Award();
			PMVP.Award();
			CY.Award();
		}

		/// <summary>
		/// Fills the trophies with the saved data
		/// </summary>
		public static void Fill()
		{
			// After saved data replaces TrophyList, this re-points each typed property at the
			// loaded instance. The exact type match means a subclass would not be recognised. Any
			// type with no branch keeps its old property value.
			foreach(Trophy t in TrophyList)
			{
				if(t.GetType() == typeof(DefensiveFowardAward))
				{
					DFA = (DefensiveFowardAward)t;
				}
				else if (t.GetType() == typeof(EasternSectionChampion))
				{
					ESC = (EasternSectionChampion)t;
				}
				else if (t.GetType() == typeof(GoalieYearAward))
				{
					GYA = (GoalieYearAward)t;
				}
				else if (t.GetType() == typeof(GoalScoringAward))
				{
					GSA = (GoalScoringAward)t;
				}
				else if (t.GetType() == typeof(LegacyChampion))
				{
					LC = (LegacyChampion)t;
				}
				else if (t.GetType() == typeof(MinorLegacyChampion))
				{
					MLC = (MinorLegacyChampion)t;
				}
				else if (t.GetType() == typeof(MVPAward))
				{
					MVP = (MVPAward)t;
				}
				else if (t.GetType() == typeof(OffensiveDefensementAward))
				{
					ODA = (OffensiveDefensementAward)t;
				}
				else if (t.GetType() == typeof(OffensivePlayerAward))
				{
					OPA = (OffensivePlayerAward)t;
				}
				else if (t.GetType() == typeof(PlaymakingAward))
				{
					PA = (PlaymakingAward)t;
				}
				else if (t.GetType() == typeof(President))
				{
					P = (President)t;
				}
				else if (t.GetType() == typeof(RookieYearAward))
				{
					RYA = (RookieYearAward)t;
				}
				else if (t.GetType() == typeof(WesternSectionChampion))
				{
					WSC = (WesternSectionChampion)t;
				}
				else if (t.GetType() == typeof(DefensiveDefensementAward))
				{
					DDA = (DefensiveDefensementAward)t;
				}
				else if (t.GetType() == typeof(PlayoffsMVP))
				{
					PMVP = (PlayoffsMVP)t;
				}
				else if (t.GetType() == typeof(WorldCupMVP))
				{
					WCMVP = (WorldCupMVP)t;
				}
				else if (t.GetType() == typeof(WorldJuniorMVP))
				{
					WJMVP = (WorldJuniorMVP)t;
				}
				else if (t.GetType() == typeof(WorldCup))
				{
					WC = (WorldCup)t;
				}
				else if (t.GetType() == typeof(WorldJuniors))
				{
					WJ = (WorldJuniors)t;
				}
				else if (t.GetType() == typeof(CoachOfTheYear))
				{
					CY = (CoachOfTheYear)t;
				}
			}
		}
	}

	/// <summary>
	/// A team trophy that is given to whatever team is stored in Winner. That property must be set
	/// before Award runs.
	/// </summary>
	[Serializable]
	public class WesternSectionChampion : Trophy
	{
		public Team Winner { get; set; }

		public WesternSectionChampion(List<Team> tl) : base(tl)
		{
			Name = "Western Section Champion";
			Description = "Awarded to the team from the west that went to finals";
			ShortDesc = "WSC";
		}
		protected override Player GetWinnerPlayer()
		{
			return null;
		}

		protected override object GetWinner()
		{
			return null;
		}

		protected override Team GetWinnerTeam()
		{
			return Winner;
		}
	}

	#region National Teams
	[Serializable]
    public class WorldJuniors : Trophy
    {
        public WorldJuniors(List<Team> tl)
            : base(tl)
        {
            Name = "World Juniors";
            Description = "Awarded to the winner of the World Juniors";
            ShortDesc = "WJ";

            // Marked as both a team and a player trophy. Because Team is true, Award takes the
            // team path.
            Team = true;
            Player = true;
        }

        protected override Player GetWinnerPlayer()
        {
            return null;
        }


        protected override object GetWinner()
        {
            return null;
        }

        protected override Team GetWinnerTeam()
        {
            return null;
        }
    }

    [Serializable]
    public class WorldCupMVP : Trophy
    {
        public WorldCupMVP(List<Skater> tl)
            : base(tl)
        {
            Name = "World Cup MVP";
            Description = "Awarded to the MVP of the World Cup";
            ShortDesc = "WCM";

            Player = true;
        }

        protected override Player GetWinnerPlayer()
        {
            return null;
        }


        protected override object GetWinner()
        {
            return null;
        }

        protected override Team GetWinnerTeam()
        {
            return null;
        }
    }

    [Serializable]
    public class WorldJuniorMVP : Trophy
    {
        public WorldJuniorMVP(List<Skater> tl)
            : base(tl)
        {
            Name = "World Juniors MVP";
            Description = "Awarded to the MVP of the World Juniors";
            ShortDesc = "WJM";
            Player = true;
        }

        protected override Player GetWinnerPlayer()
        {
            return null;
        }


        protected override object GetWinner()
        {
            return null;
        }

        protected override Team GetWinnerTeam()
        {
            return null;
        }
    }

    [Serializable]
    public class WorldCup : Trophy
    {
        public WorldCup(List<Team> tl)
            : base(tl)
        {
            Name = "World Cup";
            Description = "Awarded to the winner of the World Cup";
            ShortDesc = "WC";
            Team = true;
            Player = true;
        }

        protected override Player GetWinnerPlayer()
        {
            return null;
        }


        protected override object GetWinner()
        {
            return null;
        }

        protected override Team GetWinnerTeam()
        {
            return null;
        }
    }
	#endregion

	/// <summary>
	/// Abstract class that holds the base of any trophy
	/// </summary>
	[Serializable]
	public abstract class Trophy
	{
		#region Properties
		/// <summary>
		/// Gets or sets the trophy name
		/// </summary>
		/// <value>The trophy name.</value>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the trophy description
		/// </summary>
		/// <value>The trophy description.</value>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets the winner history of the trophy
		/// </summary>
		/// <value>The list of history.</value>
		public List<string> History { get; set; }
		
		/// <summary>
		/// Gets or sets the winner list of the trophy
		/// </summary>
		/// <value>The winner list id of the trophy.</value>
		public List<int> WinnerList { get; set; }

		/// <summary>
		/// Gets or sets the short description of the trophy
		/// </summary>
		/// <value>The short desc.</value>
		public string ShortDesc { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Trophy"/> is skater
		/// </summary>
		/// <value><c>true</c> if skater; otherwise, <c>false</c>.</value>
		public bool Skater { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Trophy"/> is team
		/// </summary>
		/// <value><c>true</c> if team; otherwise, <c>false</c>.</value>
		public bool Team { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Trophy"/> is coach
		/// </summary>
		/// <value><c>true</c> if coach; otherwise, <c>false</c>.</value>
		public bool Coach { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Trophy"/> is goalie
		/// </summary>
		/// <value><c>true</c> if goalie; otherwise, <c>false</c>.</value>
		public bool Goalie { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Trophy"/> is forward
		/// </summary>
		/// <value><c>true</c> if forward; otherwise, <c>false</c>.</value>
		public bool Forward { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Trophy"/> is defense
		/// </summary>
		/// <value><c>true</c> if defense; otherwise, <c>false</c>.</value>
		public bool Defense { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Trophy"/> is player
		/// </summary>
		/// <value><c>true</c> if player; otherwise, <c>false</c>.</value>
		public bool Player { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Trophy"/> is minor
		/// </summary>
		/// <value><c>true</c> if minor; otherwise, <c>false</c>.</value>
		public bool Minor { get; set; }

		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="Trophy"/> class.
		/// </summary>
		/// <param name="w">The w.</param>
		public Trophy(List<Skater> w)
		{
			// The skater constructor sets Skater to true and Team and Coach to false, so Award
			// takes the player path.
			History = new List<string>();
			WinnerList = new List<int>();
			Team = false;
			Skater = true;
			Coach = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Trophy"/> class.
		/// </summary>
		/// <param name="w">The w.</param>
		public Trophy(List<Goalie> w)
		{
			// The goalie constructor clears Skater, Team and Coach, so Award also takes the player
			// path.
			History = new List<string>();
			WinnerList = new List<int>();
			Team = false;
			Coach = false;
			Skater = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Trophy"/> class.
		/// </summary>
		public Trophy()
		{
			// The parameterless constructor leaves every flag false unless the subclass sets one.
			History = new List<string>();
			WinnerList = new List<int>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Trophy"/> class.
		/// </summary>
		/// <param name="w">The w.</param>
		public Trophy(List<Team> w)
		{
			// The team constructor sets Team to true, so Award reads GetWinnerTeam instead of a
			// player.
			Team = true;
			WinnerList = new List<int>();
			History = new List<string>();
			Coach = false;
			Skater = false;
		}

		#endregion

		/// <summary>
		/// Clears all the information of this trophy
		/// </summary>
		public void Clear()
		{
			// The lists can be null after loading saved data, so they are checked before clearing.
			if (History != null)
				History.Clear();
			if (WinnerList != null)
				WinnerList.Clear();
		}

		#region Abstract Method
		/// <summary>
		/// Gets the winner player.
		/// </summary>
		/// <returns>Player</returns>
		protected abstract Player GetWinnerPlayer();

		/// <summary>
		/// Gets the winner team.
		/// </summary>
		/// <returns>Team</returns>
		protected abstract Team GetWinnerTeam();

		/// <summary>
		/// Gets the coach. Award() asks for it only on coach trophies (Coach == true), which override it.
		/// </summary>
		/// <returns>Coach</returns>
		protected virtual Object GetWinner() { return null; }

		#endregion

		/// <summary>
		/// Sets the winner player.
		/// </summary>
		/// <param name="player">The player.</param>
		/// <param name="teamId">The team identifier.</param>
		public void SetWinnerPlayer(Player player, int teamId)
		{
			// Goalies are detected by position. A player in G position that is not a Goalie
			// object, or any other position that is not a Skater object, makes the cast throw.
			if (player.Position == Position.G)
			{
				SetTrophy((Goalie)player, teamId);
			}
			else
			{
				SetTrophy((Skater)player, teamId);
			}
		}

		/// <summary>
		/// Sets the winner team.
		/// </summary>
		/// <param name="team">The team.</param>
		public void SetWinnerTeam(Team team)
		{
			SetTrophy(team);
		}

		/// <summary>
		/// Awards the trophy to the player if present
		/// </summary>
		public void Award()
		{
			// Player trophies need Team and Coach both false. When Team is true, the team path
			// wins even if Player is also set.
			if (this.Team == false && this.Coach == false)
			{
				Player wp = GetWinnerPlayer();
				// A trophy with no candidate this year has no winner.
				if (wp == null)
					return;
				// A player with no team is recorded with team id 0.
				Team t = wp.GetTeam();
				if (wp.Position != Position.G)
				{
					SetTrophy((Skater)wp, t == null ? 0 : t.ID);
				}
				else
				{
					SetTrophy((Goalie)wp, t == null ? 0 : t.ID);
				}
			}
            else if (this.Coach == true)
            {
                // The value from GetWinner must be a Coach, or the cast throws.
                HLMCore.Model.Coach wc = (HLMCore.Model.Coach)this.GetWinner();
                
                this.SetTrophy(wc);
            }
			else
			{
				Team t = GetWinnerTeam();
                // Only the trophy with short desc "P" also credits the winning team's non-null
                // coaches. If the winner is the user's team, the manager gets it too.
                if (ShortDesc == "P")
                {
                    if (t.HeadCoach != null) t.HeadCoach.AddTrophy(this);
                    if (t.AssistantCoach != null) t.AssistantCoach.AddTrophy(this);
                    if (t.AssociateCoach != null) t.AssociateCoach.AddTrophy(this);
                    if (t.ID == League.USER_TEAM)
                        League.Manager.Trophies.Add(this);
                }
                    
				SetTrophy(t);
			}
		}

		/// <summary>
		/// Sets the trophy.
		/// </summary>
		/// <param name="p">The Player </param>
		/// <param name="teamId"></param>
		public void SetTrophy(Skater p, int teamId)
		{
			// History line format: "Y/Y+1,teamId,name,points". For example, Year 2030 gives
			// "2030/2031,12,JSmith,41". The name is the short first name joined straight to the
			// last name, with no separator.
			p.AddTrophy(this);
			Team t = League.TeamList.FirstOrDefault(x => x.ID == p.TeamID);
			History.Add((League.Year).ToString() + "/" + (League.Year + 1).ToString() + "," + teamId + "," + p.ShortFirstName + p.LastName + "," + GetTrophyPoint());
			p.AddHistory(HistoryTransaction.Award, League.Today.Date, this);
			WinnerList.Add(p.ID);
		}

		/// <summary>
		/// Sets the trophy.
		/// </summary>
		/// <param name="p">The Goalie</param>
		/// <param name="teamId"></param>
		public void SetTrophy(Goalie p, int teamId)
		{
			Team t = League.TeamList.FirstOrDefault(x => x.ID == p.TeamID);
			p.AddTrophy(this);
			History.Add((League.Year).ToString() + "/" + (League.Year + 1).ToString() + "," + teamId + "," + p.ShortFirstName + p.LastName + "," + GetTrophyPoint());
			p.AddHistory(HistoryTransaction.Award, League.Today.Date, this);
			WinnerList.Add(p.ID);
		}

		/// <summary>
		/// Sets the trophy.
		/// </summary>
		/// <param name="t">The Team</param>
		public void SetTrophy(Team t)
		{
			t.AddTrophy(this);
			// Team entries use the city name in the name field. WinnerList stores the team id, not
			// a player id.
			History.Add((League.Year).ToString() + "/" + (League.Year + 1).ToString() + "," + t.ID + "," + t.CityName + "," + GetTrophyPoint());
			WinnerList.Add(t.ID);
		}

        /// <summary>
        /// Sets the trophy.
        /// </summary>
        /// <param name="c">The Coach</param>
        public void SetTrophy(HLMCore.Model.Coach c)
        {
            c.AddTrophy(this);
            History.Add((League.Year).ToString() + "/" + (League.Year + 1).ToString() + "," + c.TeamId + "," + c.ShortName + "," + GetTrophyPoint());
            // Coach entries use the coach's own team id and short name. WinnerList here holds a
            // coach id, so its ids can only be read back knowing the trophy kind.
            WinnerList.Add(c.Id);
        }
        
		/// <summary>
		/// Gets the trophy point.
		/// </summary>
		/// <returns></returns>
		public float GetTrophyPoint()
		{
			float point = 0.0f;
			// The short desc strings must match the values set in the constructors exactly. A typo
			// gives 0 silently.
			if (ShortDesc == "GSA")
			{
				// These branches cast the winner to Skater, so the award's winner must never be a
				// goalie.
				point = ((Skater)GetWinnerPlayer()).ThisYearStats(LeagueId.Major).Goal;
			}
			else if (ShortDesc == "ODA")
			{
				point = ((Skater)GetWinnerPlayer()).ThisYearStats(LeagueId.Major).Point;
			}
			else if (ShortDesc == "PA")
			{
				point = ((Skater)GetWinnerPlayer()).ThisYearStats(LeagueId.Major).Assist;
			}
			else if (ShortDesc == "RYA")
			{
				Player wp = GetWinnerPlayer();
				// A goalie winner keeps 0 points, since only skater points are recorded.
				if (wp.Position != Position.G)
					point = wp.ThisYearStats(LeagueId.Major).Point;
			}
			else if (ShortDesc == "OPA")
			{
				point = ((Skater)GetWinnerPlayer()).ThisYearStats(LeagueId.Major).Point;
			}
			else if (ShortDesc == "P")
			{
				// The President's trophy records the team's standings points.
				point = GetWinnerTeam().Stats.Points;
			}
			else if (ShortDesc == "MVP")
			{
				Player wp = GetWinnerPlayer();
				if (wp.Position != Position.G)
					point = wp.ThisYearStats(LeagueId.Major).Point;
			}
			else if (ShortDesc == "PMVP")
			{
				Player wp = GetWinnerPlayer();
				if (wp.Position != Position.G)
					point = wp.ThisYearStatsPlayoffs(LeagueId.Major).Point;
			}
			return point;
		}
	}
}
