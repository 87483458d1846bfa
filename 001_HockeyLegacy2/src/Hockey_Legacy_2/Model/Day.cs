/*
 * Models one calendar day of a league season and runs it. The constructor turns a day index into a
 * date counted from September 1 of League.Year. It then calls Permission to set that day's flags
 * and Notification to queue the user's alerts; Permission must run first because Notification
 * reads flags it sets. Sim drives the day in order: print the date, start due tournaments, play
 * the day's games, update daily cap data, run Action's date-keyed league jobs, then clear healed
 * injuries. Apart from its own flags, all state lives in the static League, whose Today, DayList,
 * team, player and staff lists these methods read and change.
 */
using Hockey_Legacy_2.Enumerable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
	/// <summary>
	/// Flags are computed once, from Date, when the object is built. Other code then reads them to
	/// decide what is allowed or scheduled on this day.
	/// </summary>
	public class Day
	{
		public int ID { get; set; }
		/// <summary>
		/// Set only at the end of a Sim call that ran while League.SimStop was false.
		/// </summary>
		public bool Simmed { get; set; }
		public DateTime Date { get; set; }
		public int Week { get; set; }
		public bool Trade { get; set; }
		public bool EditLine { get; set; }
		public bool Draft { get; set; }
		public bool SignUser { get; set; }
		public bool SignAll { get; set; }
		public bool Lottery { get; set; }
		public bool Playoff { get; set; }
		public bool PlayoffMatchup { get; set; }
		public bool PlayoffDebut { get; set; }
		public bool Award { get; set; }
		public bool Retirement { get; set; }
		public bool RetirementDay { get; set; }
		public bool ScoutingAssignement { get; set; }

		public bool ScoutingContract { get; set; }

		public bool CoachContract { get; set; }

		public bool Scouting { get; set; }

		public bool ScoutingDone { get; set; }

		public bool Progression { get; set; }

		public bool Signing { get; set; }

		public bool FreeAgent { get; set; }

		public bool RFAtoUFA { get; set; }

		public bool CapIncrease { get; set; }

		public bool Garbage { get; set; }

		public bool TradeDeadLineWeek { get; set; }
		public bool TradeDay { get; set; }
		public bool MinorTrade { get; set; }
		/// <summary>
		/// These private flags are set by Permission from the date and are not read by the members
		/// shown here.
		/// </summary>
		bool OneWayTrade { get; set; }
		bool SalaryTrade { get; set; }
		bool RFATrade { get; set; }
		public bool OnFirstOfMonth { get; set; }
		public bool OnTwoWeeks { get; set; }
		public bool OnWeeks { get; set; }
		bool MidSeasonCoachFiring { get; set; }
		public bool SuperFix { get; set; }
		public bool SeasonOpener { get; set; }
		public bool FreeAgencyOpener { get; set; }
		/// <summary>
		/// Becomes true once Notification matches at least one event. While it stays false, Sim
		/// calls Notification again before simming.
		/// </summary>
		bool NotificationSent { get; set; }
		bool TradePermission { get; set; }
		public bool Offseason { get; set; }
		public bool TradeDeadLineDay { get; set; }
		public bool ContractExtensionPeriod { get; set; }

		/// <summary>
		/// For March through June this follows TradeDeadLineDay, so of those months only March 1
		/// gives true. Every other month gives true.
		/// </summary>
		public bool MidYearExtension
		{
			get
			{
				if (Date.Month < 7 && Date.Month > 2)
				{
					return TradeDeadLineDay;
				}
				else
				{
					return true;
				}
			}
		}

		public bool FreeAgencyDay { get; set; }
		public bool NewPlayoffRound { get; set; }
		public bool NewPlayoffRoundMinor { get; set; }
		/// <summary>
		/// Holds alerts shown on this day. Notification fills it, and Action on the previous day
		/// can append alerts for the next day.
		/// </summary>
		public List<Notification> Notifications { get; set; }

		public bool FreeAgentGoodPlayer { get; set; }
		public bool SignLowValuePlayer { get; set; }
		public bool CantSignRfaQo { get; set; }
		public bool PlayByPlay { get; set; }
		public bool Buyout { get; set; }
		bool SuperFixRfa { get; set; }
		bool FixAHL { get; set; }

		public Day(int id)
		{
			ID = id;
			// The day index is an offset from September 1. For example, ID 0 is September 1 and ID
			// 30 is October 1 of League.Year.
			Date = new DateTime(League.Year, 9, 1).AddDays(ID);
			// Integer division makes weeks start at 1 and roll over every seven IDs. IDs 0–6 give
			// week 1 and ID 7 gives week 2.
			Week = Convert.ToInt32((ID / 7)) + 1;
			// Permission must come before Notification, which checks TradeDeadLineDay, Draft and
			// ScoutingAssignement.
			Permission();
			Notifications = new List<Notification>();
			NotificationSent = false;
			Notification();
		}

		public void Sim()
		{
			// Notification appends again on each retry. When no date matched, it adds nothing and
			// the flag stays false.
			if (!NotificationSent)
				Notification();
			// While League.SimStop is set, nothing runs and Simmed stays false, so the day can be
			// simmed later.
			if (!League.SimStop)
			{
				System.Diagnostics.Stopwatch watch = null;
				if (League.GameConfig.DayTime > 0)
				{
					watch = new System.Diagnostics.Stopwatch();
					watch.Start();
				}
				// Tournament runs before Games so that a tournament started today plays its first
				// game in the same call. Injury runs last, after the day's games and Action.
				Print();
				Tournament();
				Games();
				DailyCapCalculation();
				Action();
				Injury();
				Simmed = true;
				if (League.GameConfig.DayTime > 0)
				{
					watch.Stop();
					// Pads the day with a sleep so it takes at least DayTime milliseconds. A day
					// that already took longer is not delayed.
					if (watch.ElapsedMilliseconds < League.GameConfig.DayTime)
						System.Threading.Thread.Sleep(League.GameConfig.DayTime - Convert.ToInt32(watch.ElapsedMilliseconds));
				}
			}
		}

		void Injury()
		{
			// Recovered injuries are gathered first and removed in a second pass, because removing
			// them inside the Where enumeration over the same list would break that enumeration.
			List<object[]> injuryDone = new List<object[]>();

			List<Skater> injured = League.SkaterList.Where(x => x.Injuries.Count > 0).ToList();

			foreach (Skater player in injured)
			{
				// Null entries are dropped first so that IsRecovered is never called on null. The
				// goalie pass below has no such step.
				player.Injuries.RemoveAll(x => x == null);

				foreach(HLMCore.Model.Injury inj in player.Injuries.Where(x => x.IsRecovered(League.Today.Date)))
				{
					injuryDone.Add(new object[] { player.ID, inj });
				}
			}

			// Each injured player is compared against every collected pair, and only pairs with a
			// matching ID are removed.
			foreach (Skater player in injured)
			{
				foreach (object[] res in injuryDone)
				{
					int id = (int)res[0];
					HLMCore.Model.Injury inj = (HLMCore.Model.Injury)res[1];
					if (player.ID == id)
					{
						player.Injuries.Remove(inj);
					}
				}

				if (player.Injuries.Count == 0)
				{
					// Keeps the old reserve value before clearing it, because that value still
					// chooses the alert kind and the lineup to update.
					int isreserve = player.OnInjuryReserve;
					player.OnInjuryReserve = 0;
					if (player.TeamID == League.USER_TEAM || player.TeamID == League.MINOR_TEAM)
					{
						// The alert is dated for the next day's ID. On the last day in DayList it
						// wraps to ID 0; for example, with 300 days and Today.ID 299 it gets 0.
						League.Notifications.Add(new Alert(League.Today.ID + 1 < League.DayList.Count ? League.Today.ID + 1 : 0, player, true, isreserve > 0));
						// A player returning from the reserve goes to the user's major lineup.
						// Otherwise the minor user team's lineup is used.
						Team uteam = (isreserve > 0) ? League.UserTeam : League.MinorUserTeam;
						uteam.LineUp.OnInjuryRecovery(player);
					}
					else
					{
						// For AI teams, a player returning from the reserve is put back on the
						// roster and his team rebuilds its lines.
						if (isreserve > 0)
						{
							player.OnRoster = true;
							League.GetTeam(player.TeamID).LineUp.BestLines(true, true, true);
						}
						else
						{
							// Otherwise the affiliate of the player's team rebuilds its lines.
							League.GetTeam(League.GetTeam(player.TeamID).Affiliate).LineUp.BestLines(true, true, true);
						}
					}
				}
			}

			injuryDone.Clear();

			// Goalies repeat the skater steps, except that null injuries are not removed.
			List<Goalie> goalieInjured = League.GoalieList.Where(x => x.Injuries.Count > 0).ToList();

			foreach (Goalie player in goalieInjured)
			{
				foreach (HLMCore.Model.Injury inj in player.Injuries.Where(x => x.IsRecovered(League.Today.Date)))
				{
					injuryDone.Add(new object[] { player.ID, inj });
				}
			}

			foreach (Goalie player in goalieInjured)
			{
				foreach (object[] res in injuryDone)
				{
					int id = (int)res[0];
					HLMCore.Model.Injury inj = (HLMCore.Model.Injury)res[1];
					if (player.ID == id)
					{
						player.Injuries.Remove(inj);
					}
				}

				if (player.Injuries.Count == 0)
				{
					int isreserve = player.OnInjuryReserve;
					// Unlike skaters, goalies get OnRoster set for every team here, before the
					// team check.
					if (player.OnInjuryReserve > 0)
					{
						player.OnRoster = true;
					}
					player.OnInjuryReserve = 0;
					if (player.TeamID == League.USER_TEAM || player.TeamID == League.MINOR_TEAM)
					{
						League.Notifications.Add(new Alert(League.Today.ID + 1 < League.DayList.Count ? League.Today.ID + 1 : 0, player, true, isreserve > 0));
						Team uteam = (isreserve > 0) ? League.UserTeam : League.MinorUserTeam;
						uteam.LineUp.OnInjuryRecovery(player);
					}
					else
					{
						if (isreserve > 0)
						{
							League.GetTeam(player.TeamID).LineUp.BestLines(true, true, true);
						}
						else
						{
							League.GetTeam(League.GetTeam(player.TeamID).Affiliate).LineUp.BestLines(true, true, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Each check is independent, so several alerts can be queued on one day. The first
		/// argument is the alert's numeric id.
		/// </summary>
		void Notification()
		{
			if (TradeDeadLineDay)
			{
				NotificationSent = true;
				Notification notif = new Notification(1, "Today is trade deadline day, do you want to make some last minute trades?", "Yes", "No", NotifType.Alert);
				Notifications.Add(notif);
			}
			if (Date.Month == 6 && Date.Day == 21)
			{
				NotificationSent = true;
				Notification notif = new Notification(2, "Today is the Draft Lottery, do you want to stop the sim and start the lottery?", "Yes", "No", NotifType.Alert);
				Notifications.Add(notif);
			}
			if (Date.Month == 6 && Date.Day == 26)
			{
				NotificationSent = true;
				Notification notif = new Notification(3, "The contract extension period starts today! Give you player's a contract offer if you don't want to loose them!", "Go to contract", "Cancel", NotifType.Alert);
				Notifications.Add(notif);
			}
			if (Date.Month == 6 && Date.Day == 30)
			{
				NotificationSent = true;
				// On this alert the buttons are reversed, with "No" listed first.
				Notification notif = new Notification(4, "Today is the last day to sign your players without a contract. Any player from your team with no contract will be available to the entire league. Do you want to continue?", "No", "Yes", NotifType.Alert);
				Notifications.Add(notif);
			}
			if (Date.Month == 7 && Date.Day == 1)
			{
				NotificationSent = true;
				Notification notif = new Notification(12, "", "", "", NotifType.Alert);
				Notifications.Add(notif);
			}
			if (Draft)
			{
				NotificationSent = true;
				Notification notif = new Notification(5, "Today is Draft day, do you want to stop the sim and start the draft?", "Yes", "No", NotifType.Alert);
				Notifications.Add(notif);
			}
			if (Date.Month == 10 && Date.Day == 2)
			{
				NotificationSent = true;
				Notification notif = new Notification(6, "The new season is starting soon! Check your lineup to see if you are ready!", "Go to lineup", "Cancel", NotifType.Alert);
				Notifications.Add(notif);
			}
			if (Date.Day == 19 && Date.Month == 6)
			{
				NotificationSent = true;
				Notification notif = new Notification(7, "Some players have retired. Do you want to see them?", "Yes", "No", NotifType.Alert);
				Notifications.Add(notif);
			}
			if (Date.Day == 10 && Date.Month == 4)
			{
				NotificationSent = true;
				Notification notif = new Notification(8, "The regular season has ended.", "", "Dismiss", NotifType.Alert);
				Notifications.Add(notif);
			}
			if (ScoutingAssignement)
			{
				NotificationSent = true;
				Notification notif = new Notification(9, "Your scouting staff are ready for assignment!", "Go to scouting staff", "Dismiss", NotifType.Alert);
				Notifications.Add(notif);
			}
			if (Date.Day == 2 && Date.Month == 9)
			{
				NotificationSent = true;
				Notification notif = new Notification(13, "", "", NotifType.Alert);
				Notifications.Add(notif);
			}
		}

		/// <summary>
		/// All flags below are first given their defaults and then switched on for the dates they
		/// apply to.
		/// </summary>
		void Permission()
		{
			Trade = true;
			SignAll = true;
			SignUser = true;
			Draft = false;
			Lottery = false;
			EditLine = true;
			Playoff = false;
			PlayoffMatchup = false;
			PlayoffDebut = false;
			Award = false;
			Retirement = false;
			Progression = false;
			Signing = false;
			FreeAgent = false;
			RFAtoUFA = false;
			CapIncrease = false;
			Garbage = false;
			TradeDay = false;
			TradeDeadLineWeek = false;
			MinorTrade = false;
			OnFirstOfMonth = false;
			OnTwoWeeks = false;
			SuperFix = false;
			OneWayTrade = false;
			RFATrade = false;
			FreeAgencyOpener = false;
			OnWeeks = false;
			PlayByPlay = true;

			#region Event Date

			// TradeDeadLineDay, ContractExtensionPeriod, FreeAgencyDay, CantSignRfaQo and several
			// later flags are not reset above. They are only ever set to true here.
			if (Date.Month == 3 && Date.Day == 1)
				TradeDeadLineDay = true;

			if (Date.Month == 6 && Date.Day >= 26 && Date.Day <= 30)
				ContractExtensionPeriod = true;

			if (Date.Month == 7 && Date.Day == 1)
				FreeAgencyDay = true;

			if (Date.Day == 1)
				OnFirstOfMonth = true;

			if (Date.Day == 1 || Date.Day == 14)
				OnTwoWeeks = true;

			// DayOfWeek value 0 is Sunday, so OnWeeks marks each Sunday.
			if (Convert.ToInt32(Date.DayOfWeek) == 0)
				OnWeeks = true;

			// This is true for all of December and for days 1–23 of every month from January to
			// June.
			if(Date.Month == 12 || (Date.Month <= 6 && Date.Day < 24))
				CantSignRfaQo = true;

			#endregion

			#region Permission

			// GetDayID compares dates as offsets from September 1. Trade and SignAll are therefore
			// off strictly between March 1 and July 1, which means March 2 through June 30.
			if (GetDayID(Date) > GetDayID(League.Year + 1, 3, 1) && GetDayID(Date) < GetDayID(League.Year + 1, 7, 1))
			{ Trade = false; SignAll = false; }

			// User signing is off from March 1 through June 25, inclusive of March 1.
			if (GetDayID(Date) >= GetDayID(League.Year + 1, 3, 1) && GetDayID(Date) < GetDayID(League.Year + 1, 6, 26))
			{ SignUser = false; }

			if (Date.Day == 24 && Date.Month == 6)
				Draft = true;

			if (Date.Day == 21 && Date.Month == 6)
				Lottery = true;

			if (Date.Day == 10 && Date.Month == 4)
				PlayoffMatchup = true;

			// This turns on for every day from April 12 onward. The next check turns it off again
			// from June 19 through August.
			if (GetDayID(Date) >= GetDayID(League.Year + 1, 4, 12))
				Playoff = true;

			if ((Date.Day >= 19 && Date.Month == 6) || Date.Month == 7 || Date.Month == 8)
			{ Playoff = false; }

			if (Date.Month == 1 && Date.Day <= 20)
				MidSeasonCoachFiring = true;

			if (GetDayID(Date) == GetDayID(League.Year + 1, 4, 12))
			{ PlayoffDebut = true; }

			if (Date.Day == 20 && Date.Month == 6)
				Award = true;

			if (Date.Day == 18 && Date.Month == 6)
				Retirement = true;

			if (Date.Day == 19 && Date.Month == 6)
				RetirementDay = true;

			if ((Date.Day >= 19 && Date.Month == 6) || Date.Month == 7 || Date.Month == 8)
			{ PlayByPlay = false; }

			if (Date.Day == 7 && Date.Month == 9)
				ScoutingAssignement = true;


			// Scouting runs from September 7 through May, and June 1–20.
			if ((Date.Day >= 7 && Date.Month == 9) || Date.Month >= 10 || (Date.Month >= 1 && Date.Month <= 5) || (Date.Day < 21 && Date.Month == 6))
			{ Scouting = true; }

			if (Date.Day == 15 && Date.Month == 7)
				ScoutingDone = true;

			if (Date.Day == 21 && Date.Month == 8)
				ScoutingContract = true;

			if (Date.Day == 22 && Date.Month == 6)
				CoachContract = true;

			if (Date.Day == 20 && Date.Month == 8)
				Progression = true;

			if (Date.Day == 25 && Date.Month == 6)
				Signing = true;

			if (Date.Day >= 3 && Date.Day <= 21 && Date.Month == 7)
				FreeAgent = true;

			if (Date.Day == 1 && Date.Month == 12)
				RFAtoUFA = true;

			if (Date.Day == 18 && Date.Month == 6)
				CapIncrease = true;

			// The 7th, 14th, 21st and 28th of each month from September to February are trade
			// days.
			if ((Date.Day == 7 || Date.Day == 14 || Date.Day == 21 || Date.Day == 28) && (Date.Month >= 9 || Date.Month <= 2))
				TradeDay = true;

			if (Date.Month == 8 && Date.Day <= 5)
			{ FreeAgentGoodPlayer = true; }

			if (Date.Month == 8 && Date.Day > 14)
			{ FixAHL = true; }

			if (Date.Month == 8 && Date.Day == 6)
				SignLowValuePlayer = true;

			if (Date.Day >= 20 && Date.Month == 2)
				TradeDeadLineWeek = true;

			if (Date.Month == 8 || Date.Month == 9)
				MinorTrade = true;

			if (Date.Month == 2 || Date.Month == 1)
				OneWayTrade = true;

			if ((Date.Month == 7 && Date.Day == 1) || (Date.Month == 6 && Date.Day >= 20 && Date.Day <= 24))
				SalaryTrade = true;

			if (Date.Month == 10 && Date.Day != 1)
				RFATrade = true;

			if (Date.Month == 8 && Date.Day == 30)
				Garbage = true;

			if ((Date.Month == 10 || Date.Month == 11 || Date.Month == 12) && Date.Day == 1)
				SuperFix = true;

			if (Date.Month == 10 && Date.Day == 3)
				SeasonOpener = true;

			if (Date.Month == 6 && Date.Day == 30)
				FreeAgencyOpener = true;

			TradePermission = true;

			// AI trading is blocked from March 2 through June 23.
			if ((Date.Month == 3 && Date.Day > 1) || Date.Month == 4 || Date.Month == 5 || (Date.Month == 6 && Date.Day < 24))
				TradePermission = false;

			// The offseason runs from June 16 through August 31.
			if ((Date.Month == 6 && Date.Day > 15) || Date.Month == 7 || Date.Month == 8)
				Offseason = true;
			#endregion
		}

		/// <summary>
		/// Marks an inactive tournament as started when today's day-of-year is one less than its
		/// start date's. The year is ignored in this comparison.
		/// </summary>
		void Tournament()
		{
			foreach (HLMCore.Model.Tournament tourney in League.Tournaments)
			{
				if(tourney.Status == HLMCore.Model.TournamentStatus.Inactive)
				{
					if(tourney.StartDate.DayOfYear - 1 == Date.DayOfYear)
					{
						tourney.ChangeStatus(HLMCore.Model.TournamentStatus.Started);
					}
				}
			}
		}

		void Games()
		{
			// Only unplayed games dated on the league's current day are simmed. A game already
			// marked Simmed is skipped.
			List<Game> games = League.GameList.Where(x => x.Date == League.Today.Date && !x.Simmed).ToList();

			foreach(Game game in games)
			{
				// Injury counts are taken before and after Play. A rise in the count means the
				// game caused a new injury.
				int homeinj = game.Home.GetInjuriesCount();
				int awayinj = game.Away.GetInjuriesCount();
				game.Play();

				game.CompileStats();

				// While trading is open, an AI team in the major league that lost a player to
				// injury gets an injury fix trade. The user's team is excluded.
				if(Trade)
				{
					if(game.LeagueId == LeagueId.Major && game.Home.ID != League.UserTeam.ID && homeinj < game.Home.GetInjuriesCount())
					{
						TradeAI.SuperFixInjury(game.Home);
					}

					if (game.LeagueId == LeagueId.Major && game.Away.ID != League.UserTeam.ID && awayinj < game.Away.GetInjuriesCount())
					{
						TradeAI.SuperFixInjury(game.Away);
					}
				}
			}

			// Every tournament that is started and not ended plays a game each day.
			foreach (HLMCore.Model.Tournament tourney in League.Tournaments.Where(x => x.Status != HLMCore.Model.TournamentStatus.Inactive && x.Status != HLMCore.Model.TournamentStatus.Ended))
			{
				tourney.PlayGame();
			}
		}

		/// <summary>
		/// Gives the offset of a date from September 1 of League.Year. With League.Year 2020, March
		/// 1 2021 gives 30+31+30+31+31+28 = 181, which is also the ID of the Day built for that
		/// date.
		/// </summary>
		int GetDayID(int y, int m, int d)
		{
			DateTime d1 = new DateTime(y, m, d);
			DateTime d2 = new DateTime(League.Year, 9, 1);
			TimeSpan dt = d1 - d2;
			return dt.Days;
		}

		int GetDayID(DateTime d)
		{
			DateTime d2 = new DateTime(League.Year, 9, 1);
			TimeSpan dt = d - d2;
			return dt.Days;
		}

		public void Print()
		{
			Console.WriteLine("***** " + Date.ToString() + " *****");
		}

		void DailyCapCalculation()
		{
			if (IsSeasonDay())
			{
				foreach (Team team in League.TeamList)
				{
					team.CompileDailySalaryCap();
				}
				// SeasonDayId counts simmed season days. Action resets it to 0 during the June
				// contract extension period.
				League.SeasonDayId ++;
			}
		}

		/// <summary>
		/// Runs the league's jobs for the date. Checks are independent, so one day can trigger
		/// several jobs in the order written. For example, June 30 hits the free agency opener,
		/// extensions and FreeAgency(80, true). UpdateLineups always runs last.
		/// </summary>
		public void Action()
		{
			// On June 30, the free agency opener settles restricted free agents, removes
			// unrestricted players from teams and clears retired players. It also releases coaches
			// whose contract length is 0.
			if(FreeAgencyOpener)
			{
				ContractAI.SuperFixRfa(false);
				League.RemoveOverUFAOnTeam();
				if (League.GameConfig.OverseasPlayer)
				{
					League.GenerateOverseaPlayer();
				}
				News.AddInformation("Free Agency starts today! Head over the Free Agent section!");
				League.ClearRetired();
				//Rem contracts
				foreach (HLMCore.Model.Coach coach in League.CoachList.Where(x => x.Contract != null && x.Contract.Lenght == 0))
				{
					coach.LeaveTeam();
				}
			}

			// A pick is added on June 30, except for one hard-coded year and when a challenge is
			// active.
			if (Date.Month == 6 && Date.Day == 30 && League.Year != 2018 && League.Challenge == null)
			{
				League.AddPick(-1); //MINOR
			}

			// On the 1st and 14th, every team's stock is recalculated. The goalie fix runs only
			// while trading is open outside the offseason.
			if (OnTwoWeeks)
			{
				foreach(Team team in League.TeamList)
				{
					team.SetStock();
				}

				if (Trade && !Offseason)
					TradeAI.SuperFixGoalie();
			}
			//If Scouting Done, Retire old scout
			if(ScoutingDone)
			{
				string retired = "";
				// Retiring scouts are removed from League.ScoutList only after the loop over it
				// finishes. The user team's list is changed inside the loop, which is safe because
				// that list is not the one being enumerated.
				List<HLMCore.Model.Scout> scoutToRemove = new List<HLMCore.Model.Scout>();
				foreach (HLMCore.Model.Scout scout in League.ScoutList)
				{
					scout.ClearAssignement();
					if(scout.IsRetiring())
					{
						scoutToRemove.Add(scout);
						if (League.TeamList.First(x => x.ID == League.USER_TEAM).ScoutList.Count(x => x.Id == scout.Id) > 0)
						{
							retired = retired + scout.Firstname + " " + scout.Lastname + Environment.NewLine;
							League.TeamList.First(x => x.ID == League.USER_TEAM).ScoutList.Remove(scout);
						}
					}
				}

				foreach(HLMCore.Model.Scout removeS in scoutToRemove)
				{
					League.ScoutList.Remove(removeS);
				}

				scoutToRemove.Clear();
				League.GenerateLeagueScout();

				if (retired != "")
				{
					retired = "Some of your scouts have retired" + Environment.NewLine + retired;
					Notification notif = new Notification(10, retired, "", "Dismiss", NotifType.Alert);
					// This needs a Day with the next ID to exist in DayList, because First throws
					// otherwise.
					League.DayList.First(x => x.ID == this.ID + 1).Notifications.Add(notif);
				}
			}

			if (Draft)
			{
				string res = "The {year} Draft is today! Get your shiny new prospect on the draft section!";
				News.AddInformation(res.Replace("{year}", (League.Year + 1).ToString()));

				foreach (HLMCore.Model.Scout scout in League.TeamList.First(x => x.ID == League.USER_TEAM).ScoutList)
				{
					scout.ClearAssignement();
				}
			}

			// DraftDone and LotteryDone keep the draft and lottery from running twice in a season.
			if (Draft && !League.DraftDone)
			{
				League.Draft(0);
			}

			if (Lottery && !League.LotteryDone)
			{
				League.Lottery(League.GetLotteryStanding());
			}
			if (Retirement)
			{
				League.Retirement();
				foreach (HLMCore.Model.Scout scout in League.TeamList.First(x => x.ID == League.USER_TEAM).ScoutList)
				{
					scout.ClearAssignement();
				}
				League.GenerateLeagueCoaches();
			}
			if (Progression)
			{
				League.Progression();
			}
			if (Signing)
			{
				League.ConvertWatchList();
				ContractAI.Initialise();
			}
			if (ContractExtensionPeriod)
			{
				// The extension job runs on each day from June 26 to 30, and each of those days
				// resets the season day counter.
				League.SeasonDayId = 0;
				ContractAI.ContractExtension();
			}
			// From March to June, free agents choose contracts with true. From June 26 on, a later
			// step also calls the same method with false.
			if(Date.Month < 7 && Date.Month > 2)
			{
				League.FAChooseContract(true);
			}
			// July cycles each week: prospects on the 7th, 14th and 21st, restricted-player and
			// goalie fixes on the 6th, 13th and 20th, and FreeAgency(75, true) on all other days.
			if (Date.Month == 7)
			{
				if (Date.Day == 7 || Date.Day == 14 || Date.Day == 21)
				{
					ContractAI.FreeAgencyProspects();
				}
				else if(Date.Day == 6 || Date.Day == 13 || Date.Day == 20)
				{
					ContractAI.SuperFixRfa(true);
					TradeAI.SuperFixGoalie();
				}
				else
				{
					ContractAI.FreeAgency(75, true);
				}
			}
			else if(Date.Month == 8)
			{
				// August follows a fixed schedule. Day 1 handles offers to restricted players and
				// days 2–3 fill depth needs. Days 4–14 run FreeAgency(75, false), days 15–21 fill
				// from free agents at 81, and days 22 onward do nothing here.
				if(Date.Day == 1)
				{
					ContractAI.SuperFixRfaOffer();
				}
				else if(Date.Day <= 3)
				{
					ContractAI.SuperFix(new HLMCore.Model.Needs(Position.C, Role.FourthLine));
					ContractAI.SuperFix(new HLMCore.Model.Needs(Position.LW, Role.FourthLine));
					ContractAI.SuperFix(new HLMCore.Model.Needs(Position.D, Role.ThirdPair,1));
					ContractAI.SuperFix(new HLMCore.Model.Needs(Position.G, Role.Backup, 1));
				}
				else if (Date.Day <= 14)
				{
					ContractAI.FreeAgency(75, false);
				}
				else if (Date.Day <= 21)
				{
					ContractAI.SuperFixFreeAgent(81);
				}
			}
			// ScoutContract is only called on the ScoutingContract day, and its result decides
			// whether an alert is queued for the next day.
			if (ScoutingContract && League.ScoutContract())
			{
				Notification notif = new Notification(11, "The contract of one or more of your scouts has expired. You have two weeks to extend them before they leave your team.", "GO TO SCOUTING STAFF", "Dismiss", NotifType.Alert);
				League.DayList.First(x => x.ID == this.ID + 1).Notifications.Add(notif);
			}
			if (CoachContract)
			{
				League.CoachContract();

				// Null coach slots are skipped. A contract length of 0 counts as a coach without a
				// contract.
				int freeCoach = League.UserTeam.GetCoaches().Where(x => x != null).Count(x => x.Contract.Lenght == 0);

				if(freeCoach > 0)
				{
					Notification notif = new Notification(14, "", "", "Dismiss", NotifType.Alert);
					League.DayList.First(x => x.ID == this.ID + 1).Notifications.Add(notif);
				}
			}
			if (OnWeeks)
			{
				foreach (HLMCore.Model.Scout scout in League.TeamList.First(x => x.ID == League.USER_TEAM).ScoutList)
				{
					scout.Week();
				}
			}
			if(Date.Month == 9 && Date.Day == 7)
			{
				// September 7 is ID 6, so this removes alerts dated on IDs 0–6, the first week of
				// the season year.
				if (League.Notifications != null)
					League.Notifications.RemoveAll(x => x.DayID <= 6);
				League.RemoveExpiredScout();
			}

			// DaysInMonth accounts for leap years, so the news runs on February 28 or 29.
			if(Date.Day == DateTime.DaysInMonth(Date.Year, 2) && Date.Month == 2)
			{
				News.AddInformation("The Trade Deadline is today! Your last chance to make a trade before the playoffs is now!");
			}
			if(RFAtoUFA)
			{
				League.RFAtoUFA();
			}
			if(PlayoffMatchup)
			{
				League.GetPlayoffsMatchup();
				// Teams still without a result once the playoff matchups are set are marked Out,
				// and so are each of their coaches. Minor teams only update the head coach.
				foreach(Team team in League.TeamList.Where(x => x.Stats.Result == TeamResult.Null))
				{
					if (team.HeadCoach != null)
						team.HeadCoach.GetCurrentSeasonStats().Result = TeamResult.Out;
					if (team.AssociateCoach != null)
						team.AssociateCoach.GetCurrentSeasonStats().Result = TeamResult.Out;
					if (team.AssistantCoach != null)
						team.AssistantCoach.GetCurrentSeasonStats().Result = TeamResult.Out;
					team.Stats.Result = TeamResult.Out;
				}

				if (League.GameConfig.MinorLeague)
				{
					foreach (Team team in League.MinorTeamList.Where(x => x.Stats.Result == TeamResult.Null))
					{
						team.Stats.Result = TeamResult.Out;
						if (team.HeadCoach != null)
							team.HeadCoach.GetCurrentSeasonStats().Result = TeamResult.Out;
					}
				}
			}

			if (CapIncrease)
			{
				League.SalaryCap += League.CapIncrease();
				// Each raise is added to the existing cap, while the minimum cap is set to 0.
				League.SalaryCapMin = 0;
			}

			if (OnFirstOfMonth)
			{
				League.ClearTradeOffer();
				foreach(Team team in League.TeamList)
				{
					team.TradeBlock.SetTradeBlock();
				}

				// On August 1 and September 1, every free agent's asking contract is lowered
				// again.
				if(Date.Month == 8)
				{
					foreach(Player fa in League.GetFreeAgents())
					{
						fa.AskingContract.ReduceAsk(fa.GetReducedOneYearDeal());
					}
				}
				else if(Date.Month == 9)
				{
					foreach (Player fa in League.GetFreeAgents())
					{
						fa.AskingContract.ReduceAsk(fa.GetReducedOneYearDeal());
					}
				}
			}
			// User trade offers appear on August 8, September 9, October 10, November 11, December
			// 12, January 2, February 2 and February 25 through the end of February.
			if((Date.Month >= 8 && Date.Day == Date.Month) || (Date.Month <= 2 && Date.Month == 2 && Date.Day == Date.Month) || (Date.Month <= 2 && Date.Day >= 25 && Date.Month == 2) || (Date.Month <= 2 && Date.Day == 2 && Date.Month != 2))
			{
				TradeAI.GenerateUserTeamTradeOffer();
			}

			if(Date.Month == 6 && Date.Day >= 21)
			{
				// Buyout is set only when this day is simmed, from June 21 through June 30.
				Buyout = true;
			}

			if(Date.Day == 1 && Date.Month == 6)
			{
				foreach (Skater player in League.SkaterList.Where(x => x.TeamBuyout.Count() > 0))
				{
					// On June 1, buyout entries whose second element is at most League.YEAR are
					// removed.
					player.TeamBuyout.RemoveAll(x => x[1] <= League.YEAR);
				}
				foreach (Goalie player in League.GoalieList.Where(x => x.TeamBuyout.Count() > 0))
				{
					player.TeamBuyout.RemoveAll(x => x[1] <= League.YEAR);
				}
			}

			// The first call simulates the major playoffs and the second, when enabled, the minor
			// playoffs.
			if (Playoff && !League.PlayoffsDone)
			{
				SimulatePlayoffs(true);
				if (League.GameConfig.MinorLeague)
				{
					SimulatePlayoffs(false);
				}
			}
			// September follows a fixed schedule. Days 1–4 handle restricted players and days 5–7
			// run a salary fix. Days 8–14 fill depth needs, days 15–25 make minor trades, and days
			// 26 onward fill from free agents.
			if (Date.Month == 9)
			{
				if (Date.Day <= 4)
				{
					ContractAI.SuperFixRfa(true);
				}
				else if(Date.Day >= 5 && Date.Day <= 7)
				{
					TradeAI.SuperFixSalary2();
				}
				else if (Date.Day > 7 && Date.Day <= 14)
				{
					ContractAI.SuperFix(new HLMCore.Model.Needs(Position.C, Role.FourthLine));
					ContractAI.SuperFix(new HLMCore.Model.Needs(Position.LW, Role.FourthLine));
					ContractAI.SuperFix(new HLMCore.Model.Needs(Position.D, Role.ThirdPair, 1));
					ContractAI.SuperFix(new HLMCore.Model.Needs(Position.G, Role.Backup, 1));
				}
				else if (Date.Day > 14 && Date.Day <= 25)
				{
					// Even days trade for a centre and a defender, while odd days trade for a left
					// wing and a backup goalie.
					if(Date.Day % 2 == 0)
					{
						TradeAI.SuperFix(new HLMCore.Model.Needs(Position.C, Role.FourthLine), TradeType.Minor);
						TradeAI.SuperFix(new HLMCore.Model.Needs(Position.D, Role.ThirdPair, 1), TradeType.Minor);
					}
					else
					{
						TradeAI.SuperFix(new HLMCore.Model.Needs(Position.LW, Role.FourthLine), TradeType.Minor);
						TradeAI.SuperFix(new HLMCore.Model.Needs(Position.G, Role.Backup, 1), TradeType.Minor);
					}
					TradeAI.SuperFixGoalie();
				}
				else if (Date.Day > 25)
					ContractAI.SuperFixFreeAgent(81);
			}
			if (Date.Month == 10)
			{
				// During October 1–3, the free agent fix uses 83 instead of the 81 used in August
				// and September.
				if (Date.Day <= 3)
					ContractAI.SuperFixFreeAgent(83);
			}
			if(TradeDeadLineDay)
			{
				TradeAI.TradeDeadLine(5);
			}
			if (Garbage)
			{
				League.Garbage();
			}
			if (SeasonOpener)
			{
				League.RemoveOnLineup();
				News.AddInformation("The new season starts now! Set your lineup to be sure your are ready!");
			}
			if(Date.Month == 6 && Date.Day == 15)
			{
				League.ActiveLeague = LeagueId.Major;
			}
			if (League.GameConfig.AutoSave)
			{
				bool shouldsave = false;
				// AutoSaveFrequency 4 saves on February 1, June 1 and September 1. Value 3 saves
				// quarterly, 2 saves on the first of odd months, and 1 saves on the first of every
				// month. Any other value never saves.
				if (League.GameConfig.AutoSaveFrequency == 4 && Date.Day == 1 && (Date.Month == 2 || Date.Month == 6 || Date.Month == 9))
				{
					shouldsave = true;
				}
				else if (League.GameConfig.AutoSaveFrequency == 3 && Date.Day == 1 && (Date.Month == 3 || Date.Month == 6 || Date.Month == 9 || Date.Month == 12))
				{
					shouldsave = true;
				}
				else if (League.GameConfig.AutoSaveFrequency == 2 && Date.Day == 1 && (Date.Month == 1 || Date.Month == 3 || Date.Month == 5 || Date.Month == 7 || Date.Month == 9 || Date.Month == 11))
				{
					shouldsave = true;
				}
				else if (League.GameConfig.AutoSaveFrequency == 1 && Date.Day == 1)
				{
					shouldsave = true;
				}

				if (shouldsave)
				{
					if(League.Challenge != null)
						League.SaveChallenge(League.Challenge, League.SaveFile, true);
					else
						League.Save(League.SaveFile, true);
				}
			}
			// From June 26 on, free agents choose contracts with false. On June 30, league free
			// agency also runs with 80.
			if(Date.Day >= 26 && Date.Month == 6)
			{
				League.FAChooseContract(false);
				if(Date.Day == 30)
				{
					ContractAI.FreeAgency(80, true);
				}
			}
			if(MidSeasonCoachFiring)
			{
				League.MidSeasonCoachFiring();
			}

			// Lineups are refreshed after every job above, so changes made today are in place for
			// tomorrow's games.
			League.UpdateLineups();
		}

		/// <summary>
		/// The minor playoffs are simulated only when the minor league is enabled. Action checks
		/// this, and so does this method.
		/// </summary>
		void SimulatePlayoffs(bool major)
		{
			if (major)
			{
				League.MajorPlayoffs.Simulate();
			}
			else if (League.GameConfig.MinorLeague)
			{
				League.MinorPlayoffs.Simulate();
			}
		}

		/// <summary>
		/// The first matching case wins. September comes before July and August, which come before
		/// playoffs and then the trade deadline, so September never shows playoff entries.
		/// </summary>
		public string[] GetQuickNaviguation()
		{
			string[] result = null;
			if (Date.Month == 9)
			{
				result = new string[5] { "CAREER", "CALENDAR", "SCOUTS", "SEARCH", "ROSTER MOVE" };
			}
			else if ((Date.Month == 7 || Date.Month == 8))
			{
				result = new string[5] { "CAREER", "CALENDAR", "CONTRACT", "FREE AGENCY", "AWARDS" };
			}
			else if (Playoff)
			{
				result = new string[5] { "CAREER", "CALENDAR", "LINEUP", "PLAYOFFS", "PLAYOFFS STATS" };
			}
			else if (TradeDeadLineDay)
			{
				result = new string[4] { "TRADE", "TEAM STANDING", "PLAYER STATS", "LINEUP" };
			}
			else
			{
				result = new string[4] { "CALENDAR", "LINEUP", "TEAM STANDING", "PLAYER STATS" };
			}


			return result;
		}

		public bool IsSeasonDay()
		{
			// This reads the league's current day rather than this instance. The date range is
			// inclusive at both ends, from SeasonStart to SeasonEnd.
			if(League.Today.Offseason == false)
			{
				if(Date >= League.SeasonStart && Date <= League.SeasonEnd)
				{
					return true;
				}
			}
			return false;
		}
	}
}
