/*
 * Static league state, plus the routine that builds a new game from a chosen team, a team list, a
 * config and an optional challenge. NewGame resets the season flags and collections, loads
 * players, rookies and teams, and applies custom and edited data over the loaded entries. It then
 * matches the supplied teams to the league teams by position, builds lines, picks and schedules,
 * sets each player's contract and draft history, and creates staff and tournaments.
 * SetJuneAsStartingDate can then move the calendar forward, assigning lottery order and playoff
 * flags from fixed team-ID tables. Most other members read or combine these shared static fields.
 */
using HLMCore.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Trophies;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
	public static partial class League
	{
		public const int MAX_RETIRED_NUMBERS = 50;
		public const int UNSIGNED_RFA_TEAM_ID = 99;
		public const int UFA_TEAM_ID = 100;
		public const int CUSTOM_TEAM_MIN_IDS = 1000;

		public const int MAX_DEMO_CHALLENGES = 5;

		public const int MIN_FOWARD = 12;
		public const int MIN_DEFENSE = 6;
		public const int MIN_OVERALL_VALUE = 80;
		public const int MAX_OVERALL_VALUE = 93;
		public const int REGRESSION_AGE = 33;
		public const int ELC_MAX = 925000;
		public const int ELC_MIN = 700000;

		public const int FOURTH_LINER_VALUE = 300;
		public const int MAX_GOALIE = 8;
		public const int MAX_SHOWN_VALUE = 6000;

		public static Draft TheDraft;

		public static List<string> FakeFacePack { get; set; }

		public static List<string> AvailableFakeFacePack { get; set; }
		public static HLMCore.Model.Manager Manager { get; set; }

		public static int MaxContract
        {
			get
			{
				return MAX_RETIRED_NUMBERS;
			}
			set { }
		}

		public static Team UserTeam { get; set; }
		public static Team MinorUserTeam { get; set; }
		/// <summary>
		/// Any league value other than Major resolves to the minor user team, so a minor-league
		/// view needs MinorUserTeam to be set first.
		/// </summary>
		public static Team ActiveTeam
        {
			get {
				if(League.ActiveLeague != Enumerable.LeagueId.Major)
                {
					return League.MinorUserTeam;
                }
				else
                {
					return League.UserTeam;
                }
			}
        }

		public static List<LeagueInformation> Leagues { get; set; }
		public static LeagueId ActiveLeague { get; set; }

		public static IFileLoader FileLoad { get; set; }
		public static SeasonRecordHolder SeasonRecordHolder { get; set; }
		public static Roster ActiveRoster { get; set; }
		public static List<RosterItem> NamePacks { get; set; }
		public static List<RosterItem> Rosters { get; set; }
		public static List<RosterItem> PendingRosters { get; set; }
		public static List<DraftItem> DraftItemList { get; set; }
		public static List<Retired> RetiredList { get; set; }
		public static List<Skater> SkaterList { get; set; }
		public static List<Goalie> GoalieList { get; set; }
		public static List<Rookie> RookieList { get; set; }
		public static List<Rookie> GeneratedRookieList { get; set; }
		public static List<Player> Retired { get; set; }
		public static List<Coach> RetiredCoaches { get; set; }
		public static List<Player> CustomPlayer { get; set; }
		public static List<Coach> CustomsCoaches { get; set; }
		public static List<Team> CustomTeamList { get; set; }
		public static List<Rookie> CustomRookie { get; set; }
		public static List<Player> EditedPlayer { get; set; }
		public static List<Rookie> EditedProspect { get; set; }
		public static List<Pick> EditedPick { get; set; }
		public static List<Player> WatchList { get; set; }

		/// <summary>
		/// Uses the same league test as ActiveTeam, so the current team and the current team list
		/// always come from the same league.
		/// </summary>
		public static List<Team> ActiveTeamsList
		{
			get
			{
				if (League.ActiveLeague != Enumerable.LeagueId.Major)
				{
					return League.MinorTeamList;
				}
				else
				{
					return League.TeamList;
				}
			}
		}

		public static List<Team> TeamList { get; set; }
		public static List<Team> MinorTeamList { get; set; }
		public static List<Team> InternationalTeams { get; set; }
		public static List<Pick> PickList { get; set; }
		public static List<Game> GameList { get; set; }
		public static List<Alert> Notifications { get; set; }
		public static List<TradeOffer2> ThisMonthTradeOffer { get; set; }
		public static List<Scout> ScoutList { get; set; }
		public static List<Coach> CoachList { get; set; }
		public static List<Coach> ReorientingCoaches { get; set; }
		public static SaveFile SaveFile { get; set; }
		public static List<TradeOffer2> TradeHistory { get; set; }
		
		public static int SalaryCap { get; set; }
		public static int SalaryCapMin { get; set; }
		public static bool ShortenedSeason { get; set; }

		/// <summary>
		/// Twenty percent of the current cap, rounded by Convert.ToInt32; a cap of 80,000,000 gives
		/// roughly 16,000,000.
		/// </summary>
		public static int MaxSalary
		{
			get
			{
				return Convert.ToInt32(SalaryCap * 0.2f);
			}
			set
			{
			}
		}
		public static int MinSalary
        {
			get
			{
				return 650000;
			}
			set { }
        }

		public static int MaxSalary2Way
		{
			get
			{
				return 950000;
			}
			set
			{
			}
		}
		public static int MaxContractYear
		{
			get
			{
				return 20;
			}
		}
		public static int AgeOfUfa
		{
			get
			{
				return 27;
			}
		}
		public static int YearOfUfa
		{
			get
			{
				return 7;
			}
		}
		public static int MaxGoalieOnRoster
		{
			get
			{
				return 3;
			}
			set
			{
			}
		}
		public static int MinGoalieOnRoster
		{
			get
			{
				return 2;
			}
			set
			{
			}
		}
		public static int MaxOnRoster
		{
			get
			{
				return 23;
			}
			set
			{
			}
		}

		public static int MinOnRoster
		{
			get
			{
				return 20;
			}
			set
			{
			}
		}

		/// <summary>
		/// DayID is used as a list index into DayList, not looked up by a Day's ID.
		/// </summary>
		public static Day Today
		{
			get
			{
				return DayList[DayID];
			}
			set
			{
			}
		}

		public static List<Day> DayList { get; set; }
		public static int Year { get; set; }
		public static int SeasonDayId { get; set; }
		public static DateTime SeasonStart { get; set; }
		public static DateTime SeasonEnd { get; set; }
		public static int DayID { get; set; }
		public static List<int> PickValue { get; set; }

		/// <summary>
		/// The minor playoffs count only when the config enables the minor league; otherwise the
		/// major playoffs alone decide.
		/// </summary>
		public static bool PlayoffsDone
		{
			get
			{
				return (League.MajorPlayoffs.IsOver && (League.GameConfig.MinorLeague ? League.MinorPlayoffs.IsOver : true));
			}
		}

		public static bool SimStop { get; set; } = false;
		public static int LastSimID { get; set; } = 0;
		public static bool LotteryDone { get; set; }

		public static bool DraftDone { get; set; }
		public static bool RetirementDone { get; set; }

		public static List<string[]> ContractAnswer { get; set; }
		public static Config GameConfig { get; set; }
		public static bool GameOver { get; set; }
		public static List<string[]> PreviousStatusInfo { get; set; }
		public static string DebugString { get; set; }
		public static List<Tournament> Tournaments { get; set; }

		/// <summary>
		/// Starts as an empty list, and NewGame replaces it again, so code that reads it before a
		/// game is created sees no messages.
		/// </summary>
		public static List<Message> Emails { get; set; } = new List<Message>();
		
		public static Challenge Challenge { get; set; }

		public static List<Challenge> Challenges { get; set; }
		public static bool Expansion { get; set; }

		public static Playoffs MajorPlayoffs { get; set; }

		public static Playoffs MinorPlayoffs { get; set; }

		/// <summary>
		/// Order matters throughout: players must be loaded before custom and edited entries are
		/// merged, teams must be reordered before USER_TEAM is resolved, and rosters must be set
		/// before lines, contracts and statuses are computed.
		/// </summary>
		public static void NewGame(int teamId, List<Team> teams, Config config, bool expansion, Challenge challenge)
		{
            League.ActiveLeague = LeagueId.Major;
			League.USER_TEAM = teamId;
			League.Expansion = expansion;

			// The config is copied, so later changes to the caller's object do not reach the
			// running game; the local parameter is still read directly for StartInSeptember and
			// GeneratedNames.
			League.GameConfig = new Config(config);
			League.Emails = new List<Message>();
			League.DraftDone = false;
			League.RetirementDone = false;
			League.LotteryDone = false;
			League.MajorPlayoffs = new Playoffs();
			League.MinorPlayoffs = new Playoffs();
			League.GameOver = false;
			League.WatchList = new List<Player>();
			League.SalaryCap = League.BASE_CAP;
            League.SalaryCapMin = 0;
            
			// StartInSeptember picks a full season; otherwise the year is one lower and the season
			// is marked shortened.
			if (config.StartInSeptember)
			{
				League.ShortenedSeason = false;
				League.Year = 2020;
				League.YEAR = 2020;
			}
			else
			{
				League.ShortenedSeason = true;
				League.Year = 2019;
				League.YEAR = 2019;
			}
			
			League.RookieList = new List<Rookie>();
			League.Retired = new List<Player>();
			League.RetiredCoaches = new List<Coach>();
			League.ContractAnswer = new List<string[]>();
			League.Notifications = new List<Alert>();
			League.PreviousStatusInfo = new List<string[]>();
			League.SeasonRecordHolder = new SeasonRecordHolder();
			League.ThisMonthTradeOffer = new List<TradeOffer2>();
			League.RetiredList = new List<Retired>();
			League.DraftItemList = new List<DraftItem>();
			League.TradeHistory = new List<TradeOffer2>();
			League.ReorientingCoaches = new List<Coach>();
			// Day 0 is added before loading, and SeasonDays starts at 1, so the contract cap-hit
			// division below never divides by zero unless something in between sets it to zero.
			League.AddDay(0);
			League.SeasonDayId = 0;
			League.SeasonDays = 1;

			League.LoadCustomPlayer();
			League.LoadPlayers2();
			League.LoadRookies();
			League.LoadNamePack();

			Hockey_Legacy_2.Model.RookieFactory.NameFileInit();

			TrophyManagement.Clear();

			// Custom players are added as copies, so edits made during play do not touch the
			// stored custom records.
			if (League.GameConfig.CustomPlayer)
			{
				if(CustomRookie != null)
					foreach (Rookie rookie in CustomRookie)
					{
                        GeneratedRookieList.Add((Rookie)rookie.Copy());
					}
				foreach (Player player in CustomPlayer)
				{
					if (player.Position == Enumerable.Position.G)
					{
						Goalie goalie = (Goalie)player.Copy();
						if (goalie.Contract != null && !goalie.Contract.IsExpired)
						{
							// The contract grows by BASE_YEAR minus Year; if BASE_YEAR is one
							// above Year, a 3-year contract becomes 4, and if they are equal it is
							// unchanged.
							int num3 = League.BASE_YEAR - League.Year;
							goalie.Contract.Lenght += num3;
						}
						League.GoalieList.Add(goalie);
					}
					else
					{
						Skater skater = (Skater)player.Copy();
						if (skater.Contract != null && !skater.Contract.IsExpired)
						{
							int num4 = League.BASE_YEAR - League.Year;
							skater.Contract.Lenght += num4;
						}
						League.SkaterList.Add(skater);
					}
				}
			}
			// Edited players replace the loaded entry with the same ID at the same list index; IDs
			// with no match are silently skipped.
			if (League.GameConfig.EditedPlayers)
			{
                foreach (Player player2 in EditedPlayer)
                {
                    if (player2.Position == Enumerable.Position.G)
                    {
                        Goalie goalie2 = League.GoalieList.FirstOrDefault((Goalie x) => x.ID == player2.ID);
                        if (goalie2 != null)
                        {
                            int index = League.GoalieList.IndexOf(goalie2);
                            League.GoalieList[index] = (Goalie)player2.Copy();
                            // The replacement keeps the loaded player's name as its original name,
                            // together with its draft record, so the edited name is shown while
                            // the source identity is kept.
                            League.GoalieList[index].OriginalFirstName = goalie2.FirstName;
                            League.GoalieList[index].OriginalLastName = goalie2.LastName;
                            League.GoalieList[index].Drafted = goalie2.Drafted;
                            // These values are also written back onto the edited record itself.
                            player2.OriginalLastName = goalie2.LastName;
                            player2.OriginalFirstName = goalie2.FirstName;
                            player2.Drafted = goalie2.Drafted;
                            player2.FacePath = goalie2.FacePath;
                            if (player2.Contract != null && !player2.Contract.IsExpired)
                            {
                                int num6 = League.BASE_YEAR - League.Year;
                                player2.Contract.Lenght += num6;
                            }
                        }
                    }
                    else
                    {
                        Skater skater2 = League.SkaterList.FirstOrDefault((Skater x) => x.ID == player2.ID);
                        if (skater2 != null)
                        {
                            int index2 = League.SkaterList.IndexOf(skater2);
                            League.SkaterList[index2] = (Skater)player2.Copy();
                            League.SkaterList[index2].OriginalFirstName = skater2.FirstName;
                            League.SkaterList[index2].OriginalLastName = skater2.LastName;
                            League.SkaterList[index2].Drafted = skater2.Drafted;
                            player2.OriginalLastName = skater2.LastName;
                            player2.OriginalFirstName = skater2.FirstName;
                            player2.Drafted = skater2.Drafted;
                            player2.FacePath = skater2.FacePath;
                            if (player2.Contract != null && !player2.Contract.IsExpired)
                            {
                                int num8 = League.BASE_YEAR - League.Year;
                                player2.Contract.Lenght += num8;
                            }
                        }
                    }
                }
                // Edited prospects take over the face path of the generated rookie they replace,
                // which keeps that rookie's picture.
                foreach (Rookie rookie2 in EditedProspect)
                {
                    Rookie rookie = League.GeneratedRookieList.FirstOrDefault((Rookie x) => x.ID == rookie2.ID);
                    if (rookie != null)
                    {
                        rookie2.FacePath = rookie.FacePath;
						League.GeneratedRookieList[League.GeneratedRookieList.IndexOf(rookie)] = (Rookie)rookie2.Copy();
                    }
                }
			}

			// list5 starts as the caller's team list; with expansion it becomes a copy sorted by
			// city then ID, the same ordering applied to TeamList below.
			List<Team> list5 = teams;
			LoadTeams();

			// Without expansion, team ID 55 is removed from the major list and ID 132 from the
			// minor list. With expansion, the loaded team 55 is swapped for the caller's team 55,
			// and First throws if either list lacks it.
			if (!League.Expansion)
			{
				League.TeamList.RemoveAll(x => x.ID == 55);
				League.MinorTeamList.RemoveAll(x => x.ID == 132);
			}
			else
            {
				League.TeamList[League.TeamList.IndexOf(League.TeamList.First(x => x.ID == 55))] = teams.First(x => x.ID == 55);
				list5 = teams.OrderBy(x => x.CityName).ThenBy(x => x.ID).ToList();
			}

			League.TeamList = League.TeamList.OrderBy(x => x.CityName).ThenBy(x => x.ID).ToList();
			List<Team> list3 = League.TeamList.ToList();

			// Teams are paired purely by position, so list5 must hold at least as many teams as
			// TeamList, in matching order, or indexing fails.
			if (list5 != null)
			{
				for (int i = 0; i < list3.Count(); i++)
				{
					// When the IDs differ, the supplied team takes over the league team's ID,
					// rosters, scouts, coaches, affiliate, picks and league. USER_TEAM is moved
					// with it, so the user keeps the team they chose.
					if (list5[i].ID != list3[i].ID)
					{
						if (League.USER_TEAM == list5[i].ID)
						{
							League.USER_TEAM = list3[i].ID;
						}
						list5[i].ID = list3[i].ID;
						// Rosters are rebuilt by filtering the global player lists on the adopted
						// ID, not copied from the replaced team.
						list5[i].SkaterList = (from x in League.SkaterList where x.TeamID == list3[i].ID select x).ToList<Skater>();
						list5[i].GoalieList = (from x in League.GoalieList where x.TeamID == list3[i].ID select x).ToList<Goalie>();
						list5[i].ScoutList = list3[i].ScoutList;
						list5[i].Coaches = list3[i].Coaches;
						list5[i].Affiliate = list3[i].Affiliate;
						list5[i].LineUp = new Lineup(list5[i], false, true, true, false);
						list5[i].PickList = list3[i].PickList;
						list5[i].LeagueId = list3[i].LeagueId;
						League.TeamList[i] = list5[i];
					}
					else if (list5[i].Division != list3[i].Division)
					{
						League.TeamList[i].Division = list5[i].Division;
						League.TeamList[i].Conference = list5[i].Conference;
					}
				}
			}


			// First throws if USER_TEAM does not name a team in TeamList.
			League.UserTeam = (from x in League.TeamList where x.ID == League.USER_TEAM select x).First<Team>();
			// ToList makes a separate list, so removing faces from the available pack leaves
			// FakeFacePack intact; the result is null when FakeFacePack is null.
			League.AvailableFakeFacePack = League.FakeFacePack?.ToList();

			if (config.GeneratedNames && League.FakeFacePack != null)
			{
				foreach (Player player3 in GetPlayerList(true))
                {
					// Only non-custom players are flagged, so custom players keep their own faces.
					if(player3.Custom == false)
						player3.NeedGeneratedFace = true;
				}
			}

			// The minor user team is the minor team whose ID equals the user team's Affiliate.
			// Without a minor league, MinorTeamList is set to null and MINOR_TEAM to -1, so later
			// code must check the config before touching it.
			if (League.GameConfig.MinorLeague)
			{
				League.MinorUserTeam = (from x in League.MinorTeamList where x.ID == League.UserTeam.Affiliate select x).First<Team>();
				League.MINOR_TEAM = League.MinorUserTeam.ID;
			}
			else
			{
				AutoGeneratedGarbage();
				League.MinorTeamList = null;
				League.MINOR_TEAM = -1;
			}
			// Rookies are created for two draft years: the current one and the next.
			League.CreateRookie2(League.Year);
			League.CreateRookie2(League.Year + 1);
			foreach (Team team3 in League.TeamList)
			{
				team3.LineUp.BestLines(true, true, true);
				team3.LineUp.SetGoalieRatio();
				team3.TradeBlock.SetTradeBlock();
				team3.GenerateNumber(false);
				team3.SetCaptancy(true);
				// Every team except the user's is forced under the cap.
				if (team3.ID != League.UserTeam.ID)
				{
					team3.SetSalaryCompliant();
				}
			}
			if (League.GameConfig.MinorLeague)
			{
				foreach (Team team4 in League.MinorTeamList)
				{
					team4.LineUp.BestLines(true, true, true);
					team4.LineUp.SetGoalieRatio();
				}
			}
			// LoadPick receives 2100 without a challenge, otherwise one less than the challenge's
			// ending year.
			League.LoadPick((challenge == null) ? 2100 : (challenge.EndingYear - 1));
			if (League.GameConfig.EditedPlayers)
			{
                List<Pick> editedPick = League.EditedPick;
                using (List<Pick>.Enumerator enumerator5 = editedPick.GetEnumerator())
                {
                    while (enumerator5.MoveNext())
                    {
                        Pick p = enumerator5.Current;
                        // Each edited pick replaces the original with the same ID. The pick leaves
                        // the original owner's list and a copy joins the new owner's list, so
                        // ownership changes follow the edit. First throws on any unknown pick or
                        // team ID.
                        Pick original = League.PickList.First((Pick x) => x.ID == p.ID);
                        Pick item = p.Copy();
                        League.PickList[League.PickList.IndexOf(original)] = item;
                        League.TeamList.First((Team x) => x.ID == original.Owner).PickList.RemoveAll((Pick x) => x.ID == original.ID);
                        League.TeamList.First((Team x) => x.ID == p.Owner).PickList.Add(item);
                    }
                }
			}
			// Any existing schedule is cleared before games are generated for the major teams and,
			// when enabled, the minor teams.
			if (League.GameList != null)
			{
				League.GameList.Clear();
			}
			LoadGame(League.TeamList);
			if (League.GameConfig.MinorLeague)
			{
				League.LoadGame(League.MinorTeamList);
			}
			// The staff cap set here is replaced further down, where StaffCapDisabled decides it;
			// only MAX_COACH_TOTAL keeps the value chosen in this block.
			if (!League.GameConfig.MinorLeague)
			{
				League.MAX_COACH_TOTAL = 3;
				League.MAX_STAFF_CAP = 6500000;
			}
			else
			{
				League.MAX_COACH_TOTAL = 4;
			}
			foreach (Skater skater3 in League.SkaterList)
			{
				if (skater3.HasValidContract())
				{
					// The daily cap hit is the salary divided by SeasonDays as it stands at this
					// point.
					skater3.Contract.DailyCapHit = (float)skater3.Contract.Salary / (float)League.SeasonDays;
				}
				if (!skater3.Custom && League.GameConfig.GeneratedNames)
				{
					skater3.GenerateLastName();
				}
				if (League.GameConfig.Abbreviation)
				{
					Skater skater4 = skater3;
					// Abbreviation reduces the first name to its initial and a period, and an
					// empty first name would throw here.
					char c = skater3.FirstName[0];
					skater4.FirstName = c.ToString() + ".";
				}
				// Drafted holds the year, round, pick and team ID in that order, as the history
				// text shows. Only drafts after 1950 get a history entry, and team IDs 11 and 27
				// are remapped to 52 and 53 first.
				if (skater3.Drafted[0] > 1950)
				{
					if (skater3.Drafted[3] == 11)
					{
						skater3.Drafted[3] = 52;
					}
					else if (skater3.Drafted[3] == 27)
					{
						skater3.Drafted[3] = 53;
					}
					// The pick becomes an overall number at 31 picks per round: round 3, pick 5
					// gives 31 × 2 + 5 = 67.
					skater3.Drafted[2] = 31 * (skater3.Drafted[1] - 1) + skater3.Drafted[2];
					skater3.AddHistory(Enumerable.HistoryTransaction.Draft, skater3.Drafted[0].ToString() + " Draft - Round " + skater3.Drafted[1].ToString() + " - (" + skater3.Drafted[2].ToString() + ") by " + League.TeamList.First((Team x) => x.ID == skater3.Drafted[3]).CityName);
				}
				skater3.Offers.Clear();
			}
			// Goalies get exactly the same contract, name, abbreviation and draft handling as
			// skaters.
			foreach (Goalie goalie3 in League.GoalieList)
			{
				if (goalie3.HasValidContract())
				{
					goalie3.Contract.DailyCapHit = (float)goalie3.Contract.Salary / (float)League.SeasonDays;
				}
				if (!goalie3.Custom && League.GameConfig.GeneratedNames)
				{
					goalie3.GenerateLastName();
				}
				if (League.GameConfig.Abbreviation)
				{
					Goalie goalie4 = goalie3;
					char c = goalie3.FirstName[0];
					goalie4.FirstName = c.ToString() + ".";
				}
				if (goalie3.Drafted[0] > 1950)
				{
					if (goalie3.Drafted[3] == 11)
					{
						goalie3.Drafted[3] = 52;
					}
					else if (goalie3.Drafted[3] == 27)
					{
						goalie3.Drafted[3] = 53;
					}
					goalie3.Drafted[2] = 31 * (goalie3.Drafted[1] - 1) + goalie3.Drafted[2];
					goalie3.AddHistory(Enumerable.HistoryTransaction.Draft, goalie3.Drafted[0].ToString() + " Draft - Round " + goalie3.Drafted[1].ToString() + " - (" + goalie3.Drafted[2].ToString() + ") by " + League.TeamList.First((Team x) => x.ID == goalie3.Drafted[3]).CityName);
				}
				goalie3.Offers.Clear();
			}
			// The save name falls back to a no-team label when teamId matches no team. The
			// timestamp uses the invariant culture so the text does not depend on the machine's
			// locale.
			Team team = League.TeamList.FirstOrDefault((Team x) => x.ID == teamId);

			if(team != null)
				League.SAVE_NAME = team.City + "(" + DateTime.Now.ToString("yyyy-dd-MM HH:mm:ss", CultureInfo.InvariantCulture) + ")";
			else
				League.SAVE_NAME = "NO TEAM (" + DateTime.Now.ToString("yyyy-dd-MM HH:mm:ss", CultureInfo.InvariantCulture) + ")";
			// Free agents, unsigned prospects and first contracts are set after rosters and
			// contracts are final.
			League.SetFreeAgent(true);
			League.SetUnsignedProspect();
			League.SetFirstContract();
			if (League.GameConfig.EnableStats)
			{
				League.LoadStats("");
			}
			// ChangedTeam runs for every player once all team assignments in this routine are
			// done.
			foreach (Skater skater5 in League.SkaterList)
			{
				skater5.ChangedTeam();
			}
			foreach (Goalie goalie5 in League.GoalieList)
			{
				goalie5.ChangedTeam();
			}
			League.ScoutList = new List<Scout>();
			League.CoachList = new List<Coach>();
			if (League.GameConfig.StaffCapDisabled)
			{
				League.MAX_STAFF_CAP = 80000000;
			}
			else
			{
				League.MAX_STAFF_CAP = 7500000;
			}
			// League-wide coaches and scouts are generated into the fresh empty lists before the
			// user's scouts, and Validate runs after all of them.
			League.GenerateLeagueCoach();
			League.GenerateLeagueScout();
			League.GenerateUserScout();
			League.Validate();
			News.Clear();
			// In a shortened season the tournaments fall in the following year, Year + 1.
			int iYear = Year;
			if (ShortenedSeason)
				iYear++;
			Tournaments = new List<Tournament> {
					new Tournament("World Juniors", new DateTime(iYear, 12, 26), TournamentType.WJ, new List<string> { "Group A", "Group B" } , true, false, true),
					new Tournament("World Cup", new DateTime(iYear, 9, 3), TournamentType.WC,  new List<string> { "Group A", "Group B" }, true, false, false)
				};

			// Expansion always moves the start to June. Otherwise a non-September start moves it
			// to after the lottery, and a September start keeps the calendar as built.
			if (expansion)
			{
				League.SetJuneAsStartingDate(expansion);
			}
			else if (!config.StartInSeptember)
			{
				League.SetPostLotteryAsStartingDate();
			}
			// Picks for the current year or earlier are dropped from both the league list and
			// every team list, so the two stay consistent.
			League.PickList.RemoveAll((Pick x) => x.Year <= League.Year);
			foreach (Team team2 in League.TeamList)
			{
				team2.PickList.RemoveAll((Pick x) => x.Year <= League.Year);
			}
			if (config.StartInSeptember)
			{
				if (League.PickList.Count((Pick x) => x.Year == 2024) == 0)
				{
					League.AddPick(2024);
				}
			}
			// Team statuses come from where each team's Overall falls in a normal distribution
			// fitted to all teams' overalls (mean in element 0, standard deviation in element 1).
			List<float> list = new List<float>();
			foreach (Team team5 in League.TeamList)
			{
				list.Add(team5.Overall);
			}
			double[] meanSD = League.GetMeanSD(list);
			foreach (Team team6 in League.TeamList)
			{
				team6.SetStatus(League.NormalDistribution(meanSD[0], meanSD[1], team6.Overall));
			}
			foreach (Skater skater6 in League.SkaterList)
			{
				// Players aged 26 or older get Exact motivation. Progression is generated only for
				// players whose motivation is not Null, but for every generated rookie.
				if (skater6.Age >= 26)
				{
					skater6.Motivation = Enumerable.Motivation.Exact;
				}
				if (skater6.Motivation != Enumerable.Motivation.Null)
				{
					skater6.GenerateProgressionInformations(false);
				}
			}
			foreach (Goalie goalie6 in League.GoalieList)
			{
				if (goalie6.Age >= 26)
				{
					goalie6.Motivation = Enumerable.Motivation.Exact;
				}
				if (goalie6.Motivation != Enumerable.Motivation.Null)
				{
					goalie6.GenerateProgressionInformations(false);
				}
			}
			foreach (Rookie rookie3 in League.GeneratedRookieList)
			{
				if (rookie3.Age >= 26)
				{
					rookie3.Motivation = Enumerable.Motivation.Exact;
				}
				rookie3.GenerateProgressionInformations(false);
			}
			League.Challenge = challenge;
			// The manager and save file are created last, from the final user team's logo and
			// city. A challenge then points the save's base path at the challenge's text and marks
			// the save as a challenge.
			Manager = new HLMCore.Model.Manager();
			League.SaveFile = new SaveFile(UserTeam.LogoId, UserTeam.City);

			if (League.Challenge != null)
            {
				League.SaveFile.BasePath = League.Challenge.ToString();
				League.SaveFile.SetIsChallenge();
			}
		}
		/// <summary>
		/// Puts the game at a June start: each team gets a lottery handicap and a playoff flag from
		/// fixed ID tables, and all days before the matching date are dropped.
		/// </summary>
		public static void SetJuneAsStartingDate(bool expansion)
		{
			League.YEAR = 2019;
			League.Year = 2019;
			League.ShortenedSeason = true;
			int[] array;
			if (!expansion)
			{
				array = new int[]
				{
					17,
					9,
					28,
					26,
					24,
					7,
					1,
					8,
					16,
					53,
					30,
					52,
					3,
					20,
					13,
					18,
					23,
					10,
					29,
					22,
					2,
					25,
					12,
					54,
					5,
					4,
					15,
					21,
					14,
					19,
					6
				};
			}
			else
			{
				// The expansion table inserts ID 55 fourth, so every team after it moves down one
				// place: team 26 gets handicap 4 without expansion and 5 with it.
				array = new int[]
				{
					17,
					9,
					28,
					55,
					26,
					24,
					7,
					1,
					8,
					16,
					53,
					30,
					52,
					3,
					20,
					13,
					18,
					23,
					10,
					29,
					22,
					2,
					25,
					12,
					54,
					5,
					4,
					15,
					21,
					14,
					19,
					6
				};
			}
			// Teams listed in this table are flagged as playoff teams; all others get false.
			int[] array2 = new int[]
			{
				2,
				4,
				5,
				12,
				15,
				6,
				10,
				14,
				20,
				22,
				23,
				54,
				18,
				19,
				21,
				25
			};
			foreach (Team team in League.TeamList)
			{
				if (expansion)
				{
					// With expansion, each team runs Protect before its lottery values are set.
					team.Protect();
				}
				// The handicap is the team's position in the table plus one, so a team absent from
				// the table gets 0 because IndexOf returns -1. The same number is also written
				// into the team's win count.
				int num = Array.IndexOf<int>(array, team.ID) + 1;
				team.LotteryHandicap = num;
				team.Playoff = (Array.IndexOf<int>(array2, team.ID) >= 0);
				team.Stats.Win = num;
			}
			// First throws if no day in DayList has that month and day; removal uses Day IDs, so
			// it assumes IDs rise with the date.
			int dayId = League.DayList.First((Day x) => x.Date.Month == 6 && x.Date.Day == 20).ID;
			League.DayList.RemoveAll((Day x) => x.ID < dayId);
			// Only rookies eligible for the current draft year get their scouting information
			// randomised again.
			foreach (Rookie rookie in from x in League.RookieList
									  where x.DraftEligibility == League.Year
									  select x)
			{
				rookie.RandomiseScoutingInformation();
			}
		}
	}
}
