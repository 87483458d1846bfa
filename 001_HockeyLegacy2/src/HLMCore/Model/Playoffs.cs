/*
 * Runs one league's playoff bracket, from first-round seeding through each later round to the
 * champion and the awards. The constructor seeds the first round from the standings and flags
 * every playoff team's players. Each call to Simulate plays the games set for today in the active
 * round. Once every series in that round has a winner, Simulate either pairs the winners into a
 * new round or, when one team is left, crowns the champion. League-wide trophies are only handed
 * out after both the major and the minor playoffs are over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HLMCore;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Trophies;

namespace HLMCore.Model
{
	/// <summary>
	/// One bracket, either major or minor; IsMajor picks which league's trophies, rosters and
	/// championship path apply.
	/// </summary>
	[Serializable]
	public class Playoffs
	{
		#region Properties
		/// <summary>
		/// Starts at 1 and goes up by one each time SetNewRound builds the next round. Series are
		/// filtered by this value, and it stays on the final round after a champion is found.
		/// </summary>
		public int ActiveRound { get; set; }
		public List<Serie> PlayoffList { get; set; }
		Hockey_Legacy_2.Enumerable.StandingType StandingType { get; set; }
		/// <summary>
		/// Ordered from worst to best: the two semifinal losers, lower points first, then the
		/// final's loser and its winner. Only the major path adds the last two entries.
		/// </summary>
		public List<Team> FinalFour { get; set; }
		bool IsMajor { get; set; }
		public bool IsOver { get; set; }
		#endregion


		#region Constructor
		/// <summary>
		/// Expects a non-empty list of teams from a single league, because teams[0] alone decides
		/// whether the bracket is major or minor.
		/// </summary>
		public Playoffs(List<Team> teams, StandingType standingType)
		{
			FinalFour = new List<Team>();
			StandingType = standingType;
			IsMajor = !teams[0].IsMinor;
			IsOver = false;
			SetPlayoffsMatchup(teams);
		}

		/// <summary>
		/// An empty bracket that is already over; IsActive returns false for it.
		/// </summary>
		public Playoffs()
		{
			IsOver = true;
			PlayoffList = new List<Serie>();
			FinalFour = new List<Team>();
		}
		#endregion


		#region Matchup
		/// <summary>
		/// Builds round one by seeding teams from League.Standings by fixed positions. The series
		/// start on April 12 or 13 of League.Year.
		/// </summary>
		void SetPlayoffsMatchup(List<Team> teams)
		{
			ActiveRound = 1;
			PlayoffList = new List<Serie>();
			List<Team> standingTeams = League.Standings(teams, StandingType);
			if (StandingType == StandingType.Wildcard)
			{
				// Index in the standings where the second conference begins, assuming conference-0
				// teams come first. Each conference then uses eight slots: separator through
				// separator+7.
				int separator = teams.Where(x => x.Conference == 0).ToList().Count;
				// Slot 0 meets slot 7 if it has at least as many points as slot 3, otherwise slot
				// 6; slot 3 takes the remaining one. For example, with 110 points against 112,
				// slot 0 gets slot 6 and slot 3 gets slot 7.
				if (standingTeams[0].Stats.Points >= standingTeams[3].Stats.Points)
				{
					PlayoffList.Add(new Serie(standingTeams[0], standingTeams[7], false, new DateTime(League.Year, 4, 12), 1));
					PlayoffList.Add(new Serie(standingTeams[1], standingTeams[2], false, new DateTime(League.Year, 4, 12), 1));
					PlayoffList.Add(new Serie(standingTeams[3], standingTeams[6], false, new DateTime(League.Year, 4, 13), 1));
					PlayoffList.Add(new Serie(standingTeams[4], standingTeams[5], false, new DateTime(League.Year, 4, 13), 1));
				}
				else
				{
					PlayoffList.Add(new Serie(standingTeams[0], standingTeams[6], false, new DateTime(League.Year, 4, 12), 1));
					PlayoffList.Add(new Serie(standingTeams[1], standingTeams[2], false, new DateTime(League.Year, 4, 12), 1));
					PlayoffList.Add(new Serie(standingTeams[3], standingTeams[7], false, new DateTime(League.Year, 4, 13), 1));
					PlayoffList.Add(new Serie(standingTeams[4], standingTeams[5], false, new DateTime(League.Year, 4, 13), 1));
				}

				if (standingTeams[separator].Stats.Points >= standingTeams[3 + separator].Stats.Points)
				{
					PlayoffList.Add(new Serie(standingTeams[separator], standingTeams[7 + separator], false, new DateTime(League.Year, 4, 12), 1));
					PlayoffList.Add(new Serie(standingTeams[1 + separator], standingTeams[2 + separator], false, new DateTime(League.Year, 4, 12), 1));
					PlayoffList.Add(new Serie(standingTeams[3 + separator], standingTeams[6 + separator], false, new DateTime(League.Year, 4, 13), 1));
					PlayoffList.Add(new Serie(standingTeams[4 + separator], standingTeams[5 + separator], false, new DateTime(League.Year, 4, 13), 1));
				}
				else
				{
					PlayoffList.Add(new Serie(standingTeams[separator], standingTeams[6 + separator], false, new DateTime(League.Year, 4, 12), 1));
					PlayoffList.Add(new Serie(standingTeams[1 + separator], standingTeams[2 + separator], false, new DateTime(League.Year, 4, 12), 1));
					PlayoffList.Add(new Serie(standingTeams[3 + separator], standingTeams[7 + separator], false, new DateTime(League.Year, 4, 13), 1));
					PlayoffList.Add(new Serie(standingTeams[4 + separator], standingTeams[5 + separator], false, new DateTime(League.Year, 4, 13), 1));
				}
			}
			else if (StandingType == StandingType.Division)
			{
				// Takes the top four of each block of eight standings entries, 0, 8, 16 and 24, as
				// 1 vs 4 and 2 vs 3. Other standing types add no series.
				PlayoffList.Add(new Serie(standingTeams[0], standingTeams[3], false, new DateTime(League.Year, 4, 12), 1));
				PlayoffList.Add(new Serie(standingTeams[1], standingTeams[2], false, new DateTime(League.Year, 4, 12), 1));
				PlayoffList.Add(new Serie(standingTeams[8], standingTeams[11], false, new DateTime(League.Year, 4, 13), 1));
				PlayoffList.Add(new Serie(standingTeams[9], standingTeams[10], false, new DateTime(League.Year, 4, 13), 1));
				PlayoffList.Add(new Serie(standingTeams[16], standingTeams[19], false, new DateTime(League.Year, 4, 12), 1));
				PlayoffList.Add(new Serie(standingTeams[17], standingTeams[18], false, new DateTime(League.Year, 4, 12), 1));
				PlayoffList.Add(new Serie(standingTeams[24], standingTeams[27], false, new DateTime(League.Year, 4, 13), 1));
				PlayoffList.Add(new Serie(standingTeams[25], standingTeams[26], false, new DateTime(League.Year, 4, 13), 1));
			}
			foreach (Serie s in PlayoffList)
			{
				s.Higher.Playoff = true;
				s.Lower.Playoff = true;
				// Major teams match players by their own ID. Minor teams match players whose
				// TeamID equals the team's Affiliate value.
				if (IsMajor)
				{
					foreach (Skater player in League.SkaterList.Where(x => x.TeamID == s.Higher.ID).ToList())
					{
						player.SetPlayoffsStats();
					}
					foreach (Skater player in League.SkaterList.Where(x => x.TeamID == s.Lower.ID).ToList())
					{
						player.SetPlayoffsStats();
					}
					foreach (Goalie player in League.GoalieList.Where(x => x.TeamID == s.Higher.ID).ToList())
					{
						player.SetPlayoffsStats();
					}
					foreach (Goalie player in League.GoalieList.Where(x => x.TeamID == s.Lower.ID).ToList())
					{
						player.SetPlayoffsStats();
					}
				}
				else
				{
					foreach (Skater player in League.SkaterList.Where(x => x.TeamID == s.Higher.Affiliate).ToList())
					{
						player.SetPlayoffsStats();
					}
					foreach (Skater player in League.SkaterList.Where(x => x.TeamID == s.Lower.Affiliate).ToList())
					{
						player.SetPlayoffsStats();
					}
					foreach (Goalie player in League.GoalieList.Where(x => x.TeamID == s.Higher.Affiliate).ToList())
					{
						player.SetPlayoffsStats();
					}
					foreach (Goalie player in League.GoalieList.Where(x => x.TeamID == s.Lower.Affiliate).ToList())
					{
						player.SetPlayoffsStats();
					}
				}
			}
		}
		#endregion


		#region Methods
		/// <summary>
		/// Pairs neighbours in tl (0 with 1, 2 with 3, and so on), since the loop steps by two
		/// through i += 1 plus i++. An odd count would read past the end. The team with more
		/// points, or the first one on a tie, is the higher seed. Start dates alternate between
		/// today+2 and today+3.
		/// </summary>
		public void SetNewRound(List<Team> tl)
		{
			ActiveRound += 1;
			Team higher;
			Team lower;
			bool matchDate = true;
			for (int i = 0; i < tl.Count; i++)
			{
				if (tl[i].Stats.Points >= tl[i + 1].Stats.Points)
				{
					higher = tl[i];
					lower = tl[i + 1];
				}
				else
				{
					higher = tl[i + 1];
					lower = tl[i];
				}
				DateTime dt;
				if (matchDate)
				{
					dt = League.Today.Date.AddDays(2);
				}
				else
				{
					dt = League.Today.Date.AddDays(3);
				}
				PlayoffList.Add(new Serie(higher, lower, false, dt, ActiveRound));
				i += 1;
				matchDate = !matchDate;
			}
		}
		public void Simulate()
		{
			// Combines HasWinner from before today's game is played, so a series decided today
			// only ends the round on the next call.
			bool roundOver = true;
			foreach (Serie s in PlayoffList.Where(x => x.Round == ActiveRound))
			{
				roundOver = roundOver && s.HasWinner();
				Game g = s.HasGame(League.Today.Date);
				if (g != null && g.Simmed == false && s.HasWinner() == false)
				{
					s.PlayGame();
				}
			}
			if (roundOver)
			{
				// Four teams left means the semifinals just finished, and their two losers fill
				// the first places of FinalFour.
				if (GetTeamLeftCount() == 4)
				{
					if (FinalFour.Count != 0)
					{
						FinalFour.Clear();
					}
					if (PlayoffList.Where(x => x.Round == ActiveRound).ToList()[0].Looser.Stats.Points >= PlayoffList.Where(x => x.Round == ActiveRound).ToList()[1].Looser.Stats.Points)
					{
						FinalFour.Add(PlayoffList.Where(x => x.Round == ActiveRound).ToList()[1].Looser);
						FinalFour.Add(PlayoffList.Where(x => x.Round == ActiveRound).ToList()[0].Looser);
					}
					else
					{
						FinalFour.Add(PlayoffList.Where(x => x.Round == ActiveRound).ToList()[0].Looser);
						FinalFour.Add(PlayoffList.Where(x => x.Round == ActiveRound).ToList()[1].Looser);
					}
				}
				// In the major final, the conference-0 team is named ESC winner and its opponent
				// WSC winner, whoever wins the series. The Count < 4 check keeps repeated calls
				// from adding the finalists twice.
				if (IsMajor && GetTeamLeftCount() == 2)
				{
					if (PlayoffList.Where(x => x.Round == ActiveRound).ToList()[0].Higher.Conference == 0)
					{
						TrophyManagement.ESC.Winner = PlayoffList.Where(x => x.Round == ActiveRound).ToList()[0].Higher;
						TrophyManagement.WSC.Winner = PlayoffList.Where(x => x.Round == ActiveRound).ToList()[0].Lower;
					}
					else
					{
						TrophyManagement.ESC.Winner = PlayoffList.Where(x => x.Round == ActiveRound).ToList()[0].Lower;
						TrophyManagement.WSC.Winner = PlayoffList.Where(x => x.Round == ActiveRound).ToList()[0].Higher;
					}
					if (FinalFour.Count < 4)
					{
						FinalFour.Add(PlayoffList.Where(x => x.Round == ActiveRound).ToList()[0].Looser);
						FinalFour.Add(PlayoffList.Where(x => x.Round == ActiveRound).ToList()[0].Winner);
					}
				}
				List<Team> nextRound = new List<Team>();
				foreach (Serie s in PlayoffList.Where(x => x.Round == ActiveRound))
				{
					nextRound.Add(s.Winner);
				}
				// More than one winner starts the next round. Exactly one means the final is done,
				// and ActiveRound stays where it is.
				if (nextRound.Count > 1)
				{
					SetNewRound(nextRound);
				}
				else if (nextRound.Count == 1)
				{
					if (IsMajor)
					{

						// Later calls land here again because the round stays finished, so IsOver
						// stops the trophies from being awarded twice.
						if (IsOver == false)
						{
							TrophyManagement.LC.Champion = nextRound[0];
							// Takes rostered skaters plus injured-reserve skaters whose first
							// injury heals within 14 days. Goalies come from the lineup instead.
							foreach (Skater s in League.SkaterList.Where(x => x.TeamID == nextRound[0].ID && (x.OnRoster == true || (x.OnInjuryReserve > 0 && x.Injuries[0].Recovery <= 14))))
							{
								s.AddTrophy(TrophyManagement.LC);
								s.AddHistory(HistoryTransaction.Award, League.Today.Date, TrophyManagement.LC.Name);
							}
							foreach (Goalie g in nextRound[0].LineUp.GetGoalies())
							{
								g.AddTrophy(TrophyManagement.LC);
								g.AddHistory(HistoryTransaction.Award, League.Today.Date, TrophyManagement.LC.Name);
							}
							nextRound[0].HeadCoach?.AddTrophy(TrophyManagement.LC);
							nextRound[0].AssistantCoach?.AddTrophy(TrophyManagement.LC);
							nextRound[0].AssociateCoach?.AddTrophy(TrophyManagement.LC);

							Team champion = nextRound[0];
							champion.Stats.Result = TeamResult.Champion;
							if (champion.HeadCoach != null)
							{
								champion.HeadCoach.GetCurrentSeasonStats().Result = TeamResult.Champion;
							}
							if (champion.AssociateCoach != null)
							{
								champion.AssociateCoach.GetCurrentSeasonStats().Result = TeamResult.Champion;
							}
							if (champion.AssistantCoach != null)
							{
								champion.AssistantCoach.GetCurrentSeasonStats().Result = TeamResult.Champion;
							}
							Notification n = new Notification(0, $"{nextRound[0].ID}", "", "Dismiss", NotifType.Alert);
							n.Team = nextRound[0];

							if (nextRound[0].ID == League.USER_TEAM)
							{
								League.Manager.Trophies.Add(TrophyManagement.LC);
							}

							// Puts the champion alert on tomorrow unless tomorrow already holds a
							// notification with ID 0, in which case it goes on the day after.
							if (League.DayList.First(x => x.ID == League.Today.ID + 1).Notifications.Count(x => x.ID == 0) == 0)
							{
								League.DayList.First(x => x.ID == League.Today.ID + 1).Notifications.Add(n);
							}
							else
							{
								League.DayList.First(x => x.ID == League.Today.ID + 2).Notifications.Add(n);
							}
							IsOver = true;
							// Awards the league-wide trophies now only if there is no minor league
							// or its playoffs have already ended. Otherwise the minor bracket's
							// own finish triggers them.
							if (!League.GameConfig.MinorLeague || League.MinorPlayoffs.IsOver)
							{
								TrophyManagement.Award();
								if (League.Challenge != null)
								{
									League.Challenge.CheckChallenge();
								}
							}
						}
					}
					else
					{
						if (IsOver == false)
						{
							Team champion = nextRound[0];
							TrophyManagement.MLC.Champion = nextRound[0];
							foreach (Skater s in League.SkaterList.Where(x => champion.LineUp.OnLineup(x) || (x.OnInjuryReserve < 0 && x.Injuries[0].Recovery <= 14)))
							{
								s.AddTrophy(TrophyManagement.MLC);
								s.AddHistory(HistoryTransaction.Award, League.Today.Date, TrophyManagement.MLC.Name);
							}
							foreach (Goalie g in nextRound[0].LineUp.GetGoalies())
							{
								g.AddTrophy(TrophyManagement.MLC);
								g.AddHistory(HistoryTransaction.Award, League.Today.Date, TrophyManagement.MLC.Name);
							}
							champion.Stats.Result = TeamResult.Champion;
							if (champion.HeadCoach != null)
							{
								champion.HeadCoach.GetCurrentSeasonStats().Result = TeamResult.Champion;
							}
							if (champion.AssociateCoach != null)
							{
								champion.AssociateCoach.GetCurrentSeasonStats().Result = TeamResult.Champion;
							}
							if (champion.AssistantCoach != null)
							{
								champion.AssistantCoach.GetCurrentSeasonStats().Result = TeamResult.Champion;
							}
							Notification n = new Notification(0, $"{champion.ID}", "", "Dismiss", NotifType.Alert);
							n.Team = champion;

							// The manager gets the minor trophy when the champion is the user
							// team's affiliate.
							if (champion.ID == League.UserTeam.Affiliate)
							{
								League.Manager.Trophies.Add(TrophyManagement.MLC);
							}

							IsOver = true;

							// Mirrors the major path: whichever bracket finishes second triggers
							// the league-wide awards.
							if (League.MajorPlayoffs.IsOver)
							{
								TrophyManagement.Award();
								if (League.Challenge != null)
								{
									League.Challenge.CheckChallenge();
								}
							}
						}
					}
					// Once all playoffs are done, clears injuries and removes the playoff flag
					// from every day. This block runs on each call after the final.
					if (League.PlayoffsDone)
					{
						League.ClearInjury();
						foreach (Day d in League.DayList.Where(x => x.Playoff))
						{
							d.Playoff = false;
						}
					}
				}
			}
		}
		/// <summary>
		/// Two teams per series in the active round, so 8 series give 16 and a lone final gives 2.
		/// </summary>
		public int GetTeamLeftCount()
		{
			return PlayoffList.Count(x => x.Round == ActiveRound) * 2;
		}
		#endregion


		#region Save/Load
		/// <summary>
		/// Passes saving on to each non-null series and does nothing when there is no list.
		/// </summary>
		public void Save()
		{
			if (PlayoffList != null)
			{
				foreach (Serie s in PlayoffList.Where(x => x != null))
				{
					s.Save();
				}
			}
		}

		/// <summary>
		/// Unlike Save, this reads PlayoffList directly, so it must have been set before the call.
		/// </summary>
		public void Load()
		{
			foreach (Serie s in PlayoffList.Where(x => x != null))
			{
				s.Load();
			}
		}
		#endregion

		/// <summary>
		/// Matches games by month and day only, not year. Returns the first game in any round where
		/// the team is home or away, or null if there is none. Series with no Higher team are
		/// skipped.
		/// </summary>
		public Game GetGame(int teamId, Day day)
		{
			Game playoffGame = null;
			var series = PlayoffList.Where(x => x.Higher != null && (x.Higher.ID == teamId || x.Lower.ID == teamId));
			foreach (Serie s in series)
			{
				var games = s.Games.Where(x => x.Date.Month == day.Date.Month && day.Date.Day == x.Date.Day);
				foreach (Game g in games)
				{
					if (g.Home.ID == teamId || g.Away.ID == teamId)
					{
						playoffGame = g;
						break;
					}
				}

				if (playoffGame != null)
				{
					break;
				}
			}

			return playoffGame;
		}

		/// <summary>
		/// Returns a new list, so adding to or removing from it leaves PlayoffList unchanged.
		/// </summary>
		public List<Serie> GetRound(int round)
		{
			return PlayoffList.Where(x => x.Round == round).ToList();
		}

		public bool IsActive()
		{
			return PlayoffList != null && PlayoffList.Count > 0;
		}

		/// <summary>
		/// Checks every round, so a team knocked out early still counts as having taken part.
		/// </summary>
		public bool HasParticipated(Team team)
		{
			return PlayoffList.Any(x => x.Higher.ID == team.ID || x.Lower.ID == team.ID);
		}
	}
}
