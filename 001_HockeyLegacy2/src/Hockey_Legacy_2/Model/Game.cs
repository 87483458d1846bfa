/*
 * Simulates one hockey game between two teams, then writes the result into team, player, goalie,
 * coach and league-record statistics. Play rebuilds invalid AI lineups. Init then picks starters
 * and dressed skaters, rolls penalties, shot totals and save thresholds, draws the score with a
 * possible overtime, and hands that score to PointDistribution2 to build goals, shots, penalties
 * and events. SetThreeStars ranks players from those events. CompileStats must run after Play,
 * because it reads the lists Play filled; it updates statistics, may injure a player, marks the
 * game simmed and offers season records. Simplify and the string constructor turn a game into one
 * semicolon-separated line and back, and Forfeit replaces the simulation with a 1-0 result.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using HLMCore.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Hockey_Legacy_2.Model {
	/// <summary>
	/// Holds both the inputs of a game and everything the simulation produces. The main constructor
	/// and the unsimmed branch of the string constructor create the lists and arrays empty. The
	/// parameterless constructor and the simmed string branch leave them null.
	/// </summary>
	public class Game {
		public DateTime Date { get; set; }
		public Team Home { get; set; }
		public Team Away { get; set; }
		/// <summary>
		/// Winner and Looser are set by TeamStats or by the string constructor. They stay null
		/// until one of those runs.
		/// </summary>
		public Team Winner { get; set; }
		public Team Looser { get; set; }
		public int ScoreHome { get; set; }
		public int ScoreAway { get; set; }
		public bool OT { get; set; }
		/// <summary>
		/// IDs of the dressed skaters, added by InitPlayers in last-name order. SetThreeStars reads
		/// them to build its candidate rows.
		/// </summary>
		public List<int> SkaterHome { get; set; }
		public List<int> SkaterAway { get; set; }
		/// <summary>
		/// Same skaters as objects. InitPlayers fills them, and SetPenalty and PointDistribution2
		/// read them.
		/// </summary>
		List<Skater> SkaterHomeList { get; set; }
		List<Skater> SkaterAwayList { get; set; }
		/// <summary>
		/// Replaced by the list PointDistribution2 builds. In each goal the first PlayerId or
		/// Skaters entry is the scorer and any later entries are assisters, which is how
		/// SetSeasonRecord and PlayerStats read them.
		/// </summary>
		public List<Goal> GoalHome { get; set; }
		public List<Goal> GoalAway { get; set; }
		public List<Skater> ShotHomeList { get; set; }
		public List<Skater> ShotAwayList { get; set; }
		/// <summary>
		/// Captured from lineup goalie index 0 at the end of InitPlayers, after any playoff switch.
		/// SetThreeStars uses it for the goalie rows.
		/// </summary>
		public Goalie StarterHome { get; set; }
		public Goalie StarterAway { get; set; }
		public bool Simmed { get; set; }
		/// <summary>
		/// Set by SetShot and raised by the Overtime bonus. It becomes the opposing goalie's shots
		/// against.
		/// </summary>
		public int ShotHome { get; set; }
		public int ShotAway { get; set; }
		public bool Playoff { get; set; }
		public List<GameEvent> Events { get; set; }
		public bool InjuryEnabled { get; set; }
		public bool SaveData { get; set; }
		public LeagueId LeagueId { get; set; }
		public StatType StatType { get; set; }
		public List<Penalty> PenaltyHomeList { get; set; }
		public List<Penalty> PenaltyAwayList { get; set; }
		/// <summary>
		/// Three penalty counters, one for each discipline tier picked in SetPenalty. TeamStats
		/// sums the opponent's array to get this team's power plays.
		/// </summary>
		public int[] PenaltyHome { get; set; }
		public int[] PenaltyAway { get; set; }
		public string GameDescription { get; set; }
		/// <summary>
		/// Each entry is {id, goals or -1 for a goalie, assists or saves, shots or shots faced, 1
		/// for home or 0 for away}. SetThreeStars copies these values from its internal rows.
		/// </summary>
		public List<int[]> ThreeStars { get; set; }

		public Game() {
		}

		/// <summary>
		/// LeagueId is taken from the home team, so h must not be null. Playoff, date and stat type
		/// are fixed here, and the score starts at zero.
		/// </summary>
		public Game(Team h, Team a, bool p, DateTime d, StatType type, bool injury = true, bool saveData = false) {
			LeagueId = h.LeagueId;
			InjuryEnabled = injury;
			SaveData = saveData;
			Home = h;
			Away = a;
			ScoreHome = 0;
			ScoreAway = 0;
			SkaterHome = new List<int>();
			SkaterAway = new List<int>();
			GoalHome = new List<Goal>();
			GoalAway = new List<Goal>();
			ShotAwayList = new List<Skater>();
			ShotHomeList = new List<Skater>();
			PenaltyAwayList = new List<Penalty>();
			PenaltyHomeList = new List<Penalty>();
			Simmed = false;
			OT = false;
			Playoff = p;
			Date = d;
			Events = new List<GameEvent>();
			StatType = type;
			PenaltyHome = new int[3];
			PenaltyAway = new int[3];
			ThreeStars = new List<int[]>();
		}

		//Simulation
		public void Play() {
			// A user team's lineup is left as the user set it. Any other team is rebuilt with
			// BestLines only when its current lineup fails IsValid.
			if (Home.ID != League.UserTeam.ID) {
				if (!Home.LineUp.IsValid())
					Home.LineUp.BestLines();
			}

			if (Away.ID != League.UserTeam.ID) {
				if (!Away.LineUp.IsValid())
					Away.LineUp.BestLines();
			}

			// Init must come first, because SetThreeStars reads the Events, SkaterHome/SkaterAway
			// and starters that Init sets.
			Init();
			SetThreeStars();
		}

		/// <summary>
		/// TeamStats runs first because it assigns Winner and Looser. SetSeasonRecord runs last,
		/// after this game's team and player increments have been made.
		/// </summary>
		public void CompileStats() {
			TeamStats();
			PlayerStats();

			// An injury is rolled only when both this game's flag and the league configuration
			// allow it.
			if (InjuryEnabled && League.GameConfig.Injury) {
				Injury();
			}

			Simmed = true;
			Home.AddLastTenGame(this);
			Away.AddLastTenGame(this);

			SetSeasonRecord();
		}

		/// <summary>
		/// Acts only for Major league games. Team, skater and goalie season totals are offered only
		/// in the regular season, while the single-game goal, assist and point checks below run for
		/// playoff games too.
		/// </summary>
		private void SetSeasonRecord() {
			if (LeagueId == LeagueId.Major) {
				if (!Playoff) {
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostTeamPoints, Home, Home.Stats.Points);
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostTeamPoints, Away, Away.Stats.Points);
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostTeamWins, Home, Home.Stats.Win);
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostTeamWins, Away, Away.Stats.Win);
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostTeamLosses, Home, Home.Stats.Loss);
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostTeamLosses, Away, Away.Stats.Loss);
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostTeamGoalsFor, Away, Away.Stats.GF);
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostTeamGoalsFor, Home, Home.Stats.GF);
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostTeamGoalsAgainst, Away, Away.Stats.GA);
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostTeamGoalsAgainst, Home, Home.Stats.GA);
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostTeamGoalDifferential, Away, Away.Stats.PlusMinus);
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostTeamGoalDifferential, Home, Home.Stats.PlusMinus);

					League.SeasonRecordHolder.SetRecord(SeasonRecord.HighestScoringGame, this, ScoreHome + ScoreAway);
					League.SeasonRecordHolder.SetRecord(SeasonRecord.BiggestWin, this, Math.Abs(ScoreHome - ScoreAway));

					// Only one candidate per team and category is passed to SetRecord: the team's
					// current leader by this year's Major stats. Skaters with no stats row for
					// this year are filtered out first.
					var h = Home.SkaterList.Where(x => x.ThisYearStats(LeagueId.Major) != null).ToList();
					Player p = h.OrderByDescending(x => x.ThisYearStats(LeagueId.Major).Goal).FirstOrDefault();
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostGoals, p, p.ThisYearStats(LeagueId.Major).Goal);
					Player p1 = h.OrderByDescending(x => x.ThisYearStats(LeagueId.Major).Assist).FirstOrDefault();
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostAssists, p1, p1.ThisYearStats(LeagueId.Major).Assist);
					Player p2 = h.OrderByDescending(x => x.ThisYearStats(LeagueId.Major).Point).FirstOrDefault();
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostPoints, p2, p2.ThisYearStats(LeagueId.Major).Point);

					var a = Away.SkaterList.Where(x => x.ThisYearStats(LeagueId.Major) != null).ToList();
					Player p3 = a.OrderByDescending(x => x.ThisYearStats(LeagueId.Major).Goal).FirstOrDefault();
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostGoals, p3, p3.ThisYearStats(LeagueId.Major).Goal);
					Player p4 = a.OrderByDescending(x => x.ThisYearStats(LeagueId.Major).Assist).FirstOrDefault();
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostAssists, p4, p4.ThisYearStats(LeagueId.Major).Assist);
					Player p5 = a.OrderByDescending(x => x.ThisYearStats(LeagueId.Major).Point).FirstOrDefault();
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostPoints, p5, p5.ThisYearStats(LeagueId.Major).Point);

					// Goalies follow the same pattern. Each team offers its leader in wins and its
					// leader in shutouts.
					var c1 = Home.GoalieList.Where(x => x.ThisYearStats(LeagueId.Major) != null).ToList();
					var d1 = Away.GoalieList.Where(x => x.ThisYearStats(LeagueId.Major) != null).ToList();
					Player e1 = c1.OrderByDescending(x => x.ThisYearStats(LeagueId.Major).Win).FirstOrDefault();
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostWins, e1, e1.ThisYearStats(LeagueId.Major).Win);
					Player e2 = c1.OrderByDescending(x => x.ThisYearStats(LeagueId.Major).Shutout).FirstOrDefault();
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostShutouts, e2, e2.ThisYearStats(LeagueId.Major).Shutout);
					Player e3 = d1.OrderByDescending(x => x.ThisYearStats(LeagueId.Major).Win).FirstOrDefault();
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostWins, e3, e3.ThisYearStats(LeagueId.Major).Win);
					Player e4 = d1.OrderByDescending(x => x.ThisYearStats(LeagueId.Major).Shutout).FirstOrDefault();
					League.SeasonRecordHolder.SetRecord(SeasonRecord.MostShutouts, e4, e4.ThisYearStats(LeagueId.Major).Shutout);
				}

				// Single-game leaders are counted from the goal lists of both teams combined. For
				// example, goals with scorer IDs 7, 7, 9 give GoalsScorer {7, 7, 9}, so ID 7 is
				// offered with 2 goals.
				List<int> GoalsScorer = new List<int>();
				
				foreach (var item in GoalHome) {
					GoalsScorer.Add(item.PlayerId[0]);
				}
				foreach (var item in GoalAway) {
					GoalsScorer.Add(item.PlayerId[0]);
				}

				// The second and third PlayerId entries of a goal, when present, count as assists.
				// Point merges goals and assists, so one player's goals and assists add up.
				List<int> Assist = new List<int>();
				foreach (var item in GoalHome) {
					if (item.PlayerId.Count > 1)
						Assist.Add(item.PlayerId[1]);
					if (item.PlayerId.Count > 2)
						Assist.Add(item.PlayerId[2]);
				}
				foreach (var item in GoalAway) {
					if (item.PlayerId.Count > 1)
						Assist.Add(item.PlayerId[1]);
					if (item.PlayerId.Count > 2)
						Assist.Add(item.PlayerId[2]);
				}
				List<int> Point = new List<int>();
				Point.AddRange(GoalsScorer);
				Point.AddRange(Assist);

				// Groups keep first-appearance order and OrderByDescending is stable, so on tied
				// counts the ID that appears first wins. With no goals, FirstOrDefault yields 0
				// and the count passed is 0.
				int mostGoal = GoalsScorer.GroupBy(x => x).OrderByDescending(x => x.Count()).Select(x => x.Key).FirstOrDefault();
				int mostAssist = Assist.GroupBy(x => x).OrderByDescending(x => x.Count()).Select(x => x.Key).FirstOrDefault();
				int mostPoints = Point.GroupBy(x => x).OrderByDescending(x => x.Count()).Select(x => x.Key).FirstOrDefault();
				League.SeasonRecordHolder.SetRecord(SeasonRecord.MostGoalsInAGame, mostGoal, GoalsScorer.Count(x => x == mostGoal));
				League.SeasonRecordHolder.SetRecord(SeasonRecord.MostAssistsInAGame, mostAssist, Assist.Count(x => x == mostAssist));
				League.SeasonRecordHolder.SetRecord(SeasonRecord.MostPointsInAGame, mostPoints, Point.Count(x => x == mostPoints));
			}
		}

		/// <summary>
		/// Computes each side's injury chance from the average injury resistance of its dressed,
		/// eligible players plus the starting goalie. It rolls once per side and picks at most one
		/// injured player per side.
		/// </summary>
		private void Injury() {
			float hdiff = Home.LineUp.TeamSkater.Where(x => Home.LineUp.OnLineup(x) && x.Injuries.Count < 3 && !x.OnTournament).Sum(x => x.GetInjuryResistance());
			float adiff = Away.LineUp.TeamSkater.Where(x => Away.LineUp.OnLineup(x) && x.Injuries.Count < 3 && !x.OnTournament).Sum(x => x.GetInjuryResistance());
			if (Home.LineUp.GetGoalies()[0].Injuries.Count < 3 && !Home.LineUp.GetGoalies()[0].OnTournament) {
				hdiff += Home.LineUp.GetGoalies()[0].GetInjuryResistance();
			}
			if (Away.LineUp.GetGoalies()[0].Injuries.Count < 3 && !Away.LineUp.GetGoalies()[0].OnTournament) {
				adiff += Away.LineUp.GetGoalies()[0].GetInjuryResistance();
			}
			// The resistance average is clamped to 1..3 and multiplies the base frequency.
			// Example: hdiff 36 over 19 counted players gives about 1.89; with base 6 that is
			// 11.37, rounded to an 11 percent chance.
			float hmax = Math.Min(Math.Max((hdiff / (Home.LineUp.TeamSkater.Count(x => Home.LineUp.OnLineup(x) && x.Injuries.Count < 3) + ((Home.LineUp.GetGoalies()[0].Injuries.Count < 3) ? 1 : 0))), 1), 3);
			float amax = Math.Min(Math.Max((adiff / (Away.LineUp.TeamSkater.Count(x => Away.LineUp.OnLineup(x) && x.Injuries.Count < 3) + ((Away.LineUp.GetGoalies()[0].Injuries.Count < 3) ? 1 : 0))), 1), 3);

			// Setting 1..5 maps to 2, 4, 6, 8 or 11. Any other value leaves the base at 0, and
			// since the roll below is at least 1, no injury can happen.
			int baseInjurryFrequency = 0;
			int gameconfigInjuryFrequency = League.GameConfig.InjuryFrequency;
			if (gameconfigInjuryFrequency == 1)
				baseInjurryFrequency = 2;
			else if (gameconfigInjuryFrequency == 2)
				baseInjurryFrequency = 4;
			else if (gameconfigInjuryFrequency == 3)
				baseInjurryFrequency = 6;
			else if (gameconfigInjuryFrequency == 4)
				baseInjurryFrequency = 8;
			else if (gameconfigInjuryFrequency == 5)
				baseInjurryFrequency = 11;

			int homeFrequency = Convert.ToInt32(baseInjurryFrequency * hmax);
			int awayFrequency = Convert.ToInt32(baseInjurryFrequency * amax);

			List<Skater> HomeSkaters = Home.LineUp.TeamSkater.Where(x => Home.LineUp.OnLineup(x) && x.Injuries.Count < 3 && !x.OnTournament).ToList();
			List<Skater> AwaySkaters = Away.LineUp.TeamSkater.Where(x => Away.LineUp.OnLineup(x) && x.Injuries.Count < 3 && !x.OnTournament).ToList();

			// Next(1, 101) gives 1..100, so the frequency acts as a percent chance. A team already
			// at three or more injuries by GetInjuriesCount is skipped.
			if (League.Generator.Next(1, 101) <= homeFrequency) {
				if (Home.GetInjuriesCount() < 3) {
					Player player = GetInjuredPlayer(HomeSkaters, hdiff);
					if (player == null && !Home.LineUp.GetGoalies()[0].OnTournament) {
						player = Home.LineUp.GetGoalies()[0];
					}

					if (player != null && !player.AutoGenerated) {

						// InjuryGenerator runs before anything reads the player's injury state.
						// The alert reads OnInjuryReserve, and the news uses the last entry of
						// Injuries.
						player.InjuryGenerator();

						// AI teams rebuild their lines at once. The user and minor teams instead
						// send the player to the affiliate, or drop and backfill them on a minor
						// roster, calling up a replacement goalie when a goalie is hurt, and queue
						// an alert for the next day.
						if (Home.ID != League.USER_TEAM && Home.ID != League.MINOR_TEAM) {
							Home.LineUp.BestLines();
						} else {
							// A non-minor user or minor team sends the player to its affiliate
							// through Mouvement. For a goalie, the first signed goalie not on the
							// roster is put in the list passed alongside him; a skater is unlocked
							// from the lineup first.
							if (!Home.IsMinor) {
								List<Player> toaddMinor = new List<Player>();
								if (player.Position == Enumerable.Position.G) {
									Goalie replacements = Home.GoalieList.FirstOrDefault(x => x != null && x.Contract != null && !x.OnRoster);
									if (replacements != null) {
										toaddMinor.Add(replacements);
									}
								} else {
									Home.LineUp.Unlock((Skater)player);
								}

								League.Mouvement(Home, League.GetTeam(Home.Affiliate), toaddMinor, new List<Player> { player }, false, true);
							} else {
								Home.LineUp.RemoveFromLineup(player);
								Home.LineUp.GenerateMissingPlayer();
							}
							// The alert is queued for the next day index, which wraps to 0 after
							// the last day in DayList.
							int next = League.Today.ID + 1;
							if (next >= League.DayList.Count)
								next = 0;
							League.Notifications.Add(new Alert(next, player, false, player.OnInjuryReserve > 0));
						}
						News.AddInjury(player, player.Injuries.Last());
					}
				}
			}

			// Mirrors the home branch for the away team, using its own frequency, eligible skaters
			// and affiliate.
			if (League.Generator.Next(1, 101) <= awayFrequency) {
				if (Away.GetInjuriesCount() < 3) {
					Player player = GetInjuredPlayer(AwaySkaters, adiff);
					if (player == null && !Away.LineUp.GetGoalies()[0].OnTournament) {
						player = Away.LineUp.GetGoalies()[0];
					}

					if (player != null && !player.AutoGenerated) {

						player.InjuryGenerator();

						if (Away.ID != League.USER_TEAM && Away.ID != League.MINOR_TEAM) {
							Away.LineUp.BestLines();
						} else {
							if (!Away.IsMinor) {
								List<Player> toaddMinor = new List<Player>();
								if (player.Position == Enumerable.Position.G) {
									Goalie replacements = Away.GoalieList.FirstOrDefault(x => x != null && x.Contract != null && !x.OnRoster);
									if (replacements != null) {
										toaddMinor.Add(replacements);
									}
								} else {
									Away.LineUp.Unlock((Skater)player);
								}

								League.Mouvement(Away, League.GetTeam(Away.Affiliate), toaddMinor, new List<Player> { player }, false, true);
							} else {
								Away.LineUp.RemoveFromLineup(player);
								Away.LineUp.GenerateMissingPlayer();
							}
							int next = League.Today.ID + 1;
							if (next >= League.DayList.Count)
								next = 0;
							League.Notifications.Add(new Alert(next, player, false, player.OnInjuryReserve > 0));
						}

						News.AddInjury(player, player.Injuries.Last());
					}
				}
			}
		}

		/// <summary>
		/// Roulette-wheel pick weighted by injury resistance, scaled by 1000. Example: resistances
		/// 1.2, 0.8 and 1.0 with sum 3.0 give slots [0,1200), [1200,2000) and [2000,3000), so a
		/// roll of 1500 picks the second skater. When sum also includes the goalie, rolls past the
		/// skaters' total return null.
		/// </summary>
		Player GetInjuredPlayer(List<Skater> list, float sum) {
			int rand = League.Generator.Next(0, Convert.ToInt32(sum * 1000));
			int i = 0;
			foreach (var item in list) {
				int range = Convert.ToInt32(list.Take(i).Sum(x => x.GetInjuryResistance()) * 1000);
				if (rand >= range && rand < range + item.GetInjuryResistance() * 1000) {
					return item;
				}
				i++;
			}
			return null;
		}

		private void InitPlayers() {
			// The team variable marks the user team when it plays, so the playoff and
			// regular-season rules below can treat it apart from AI teams.
			if (Playoff) {
				Team team = null;
				if (Home.ID == League.USER_TEAM) {
					team = Home;
				} else if (Away.ID == League.USER_TEAM) {
					team = Away;
				}
				// In the playoffs, the stronger goalie by POverall starts. For the user team this
				// applies only when AutoRotation is on. The opponent of the user team, or both teams
				// when the user team is not playing, is always switched. When the user team is
				// Away, Home is checked.
				if (team != null && team.LineUp.AutoRotation && team.LineUp.GetGoalies()[0].POverall < team.LineUp.GetGoalies()[1].POverall) {
					team.LineUp.SwitchGoalies(team.LineUp.GetGoalies()[0], team.LineUp.GetGoalies()[1]);
				}
				if (team == null || (team.ID == Home.ID)) {
					if (Away.LineUp.GetGoalies()[0].POverall < Away.LineUp.GetGoalies()[1].POverall) {
						Away.LineUp.SwitchGoalies(Away.LineUp.GetGoalies()[0], Away.LineUp.GetGoalies()[1]);
					}
				}
				if ((team == null || team.ID == Away.ID)) {
					if (Home.LineUp.GetGoalies()[0].POverall < Home.LineUp.GetGoalies()[1].POverall) {
						Home.LineUp.SwitchGoalies(Home.LineUp.GetGoalies()[0], Home.LineUp.GetGoalies()[1]);
					}
				}

			} else {

				// Each AI team gets SetStarter here.
				if (Home.ID != League.USER_TEAM) {
					Home.LineUp.SetStarter();
				}
				if (Away.ID != League.USER_TEAM) {
					Away.LineUp.SetStarter();
				}
				// The user team gets SetStarter only when AutoRotation is on. Otherwise the user's
				// chosen starter stays in goalie slot 0.
				Team team = null;
				if (Home.ID == League.USER_TEAM) {
					team = Home;
				} else if (Away.ID == League.USER_TEAM) {
					team = Away;
				}
				if (team != null && team.LineUp.AutoRotation) {
					team.LineUp.SetStarter();
				}
			}
			//Affecte les poids dans les AutoLines -> Important
			Away.LineUp.SetWeight();
			Home.LineUp.SetWeight();

			// Only skaters OnLineup are dressed. Their IDs are appended to the lists created in
			// the constructor, in the same last-name order.
			SkaterHomeList = Home.LineUp.TeamSkater.Where(x => Home.LineUp.OnLineup(x)).OrderBy(x => x.LastName).ToList();

			foreach (var item in SkaterHomeList) {
				SkaterHome.Add(item.ID);
			}

			SkaterAwayList = Away.LineUp.TeamSkater.Where(x => Away.LineUp.OnLineup(x)).OrderBy(x => x.LastName).ToList();

			foreach (var item in SkaterAwayList) {
				SkaterAway.Add(item.ID);
			}

			// The starters are read after the switches and SetStarter calls, so they reflect the
			// final goalie order.
			StarterHome = Home.LineUp.GetGoalies()[0];
			StarterAway = Away.LineUp.GetGoalies()[0];
		}

		/// <summary>
		/// The order of steps matters. SetPenalty needs the skater lists from InitPlayers, and
		/// SetGoals loops over the shot totals set just before it.
		/// </summary>
		private void Init() {
			//Init Players
			InitPlayers();

			//Init Penalty
			SetPenalty();

			//Set Shot Average for each team
			ShotHome = SetShot(Home.GetOverall(0, true), Away.GetOverall(1, true));
			// Each side's shots come from its GetOverall(0, true), passed as the offense argument,
			// against the other side's GetOverall(1, true).
			ShotAway = SetShot(Away.GetOverall(0, true), Home.GetOverall(1, true));

			float hefficiency = 0f;
			float aefficiency = 0f;
			// Only Major playoff games get this shift. A summed overall gap of at least 1 gives ±1
			// and a gap of at least 2 gives ±2, both scaled by PlayoffsDifficulty. Example: gap
			// 1.5 with difficulty 2 gives home +2 and away -2 on the offense fed to
			// SetAdvSavePercentage.
			if (Playoff && LeagueId == LeagueId.Major) {
				float diff = Home.GetOverall(0, true) + Home.GetOverall(1, true) - Away.GetOverall(0, true) - Away.GetOverall(1, true);
				if (diff >= 2) {
					hefficiency = 2f;
					aefficiency = -2f;
				} else if (diff >= 1) {
					hefficiency = 1;
					aefficiency = -1f;
				} else if (diff <= -2) {
					hefficiency = -2f;
					aefficiency = 2f;
				} else if (diff <= -1) {
					hefficiency = -1;
					aefficiency = 1f;
				}
				hefficiency *= League.GameConfig.PlayoffsDifficulty;
				aefficiency *= League.GameConfig.PlayoffsDifficulty;
			}
			//Set Savepercentage for the game
			//Set Goals scored by each team 
			SetGoals(SetAdvSavePercentage(Away.LineUp.GetGoalie(1).Overall + Away.GetCoachBoost(2), Home.GetOverall(0, true) + hefficiency), SetAdvSavePercentage(Home.LineUp.GetGoalie(1).Overall + Home.GetCoachBoost(2), Away.GetOverall(0, true) + aefficiency));

			// The goals are drawn just before this. Home's threshold comes from Away's
			// GetGoalie(1) Overall plus coach boost against Home's offense, and away's the other
			// way round. PointDistribution2 then turns the final score, shots, OT flag and penalty
			// counts into the goal, shot, penalty and event lists that CompileStats reads.
			PointDistribution2 point = new PointDistribution2(ScoreHome, ScoreAway, ShotHome, ShotAway, Home, Away, Playoff, OT, StatType, SaveData, PenaltyHome, PenaltyAway, SkaterHomeList, SkaterAwayList);
			point.Calculate();
			Events = point.Events;
			GoalHome = point.GoalHome;
			GoalAway = point.GoalAway;
			ShotAwayList = point.ShotAwayList;
			ShotHomeList = point.ShotHomeList;
			PenaltyHomeList = point.PenaltyHomeList;
			PenaltyAwayList = point.PenaltyAwayList;
		}

		/// <summary>
		/// Maps a rating gap to a shot adjustment in three bands. Examples: delta 3 gives 2.4;
		/// delta 6 gives Math.Max(5, 4) = 5; delta -6 gives Math.Max(-5, -4) = -4; delta 10 gives
		/// 6; delta -10 gives -6.
		/// </summary>
		private float SetDeltaShot(float shooter, float receiver) {
			float delta = shooter - receiver;
			float point;

			if (delta < 5 && delta > -5) {
				point = delta / 1.25f;
			} else if (delta < 8 && delta > -8) {
				if (delta > 0)
					point = Math.Max(5, delta / 1.5f);
				else
					point = Math.Max(-5, delta / 1.5f);
			} else {
				if (delta > 0)
					point = Math.Max(6, delta / 1.75f);
				else
					point = Math.Min(-6, delta / 1.75f);
			}

			return point;
		}

		/// <summary>
		/// Each dressed skater rolls once. The tier is Discipline minus 2, clamped to 0..2, and a
		/// penalty is added when the roll under 100 is below that tier's key. Example: Discipline 3
		/// with frequency 1 gives tier 1, an 18 percent chance. Any frequency other than 0 or 1
		/// uses the highest table.
		/// </summary>
		private void SetPenalty() {
			int[] defaultKey;

			if (League.GameConfig.PenaltyFrequency == 0) {
				defaultKey = new int[] { 3, 10, 25 };
			} else if (League.GameConfig.PenaltyFrequency == 1) {
				defaultKey = new int[] { 6, 18, 34 };
			} else {
				defaultKey = new int[] { 10, 25, 45 };
			}

			foreach (var item in SkaterHomeList) {
				int random = League.Generator.Next(0, 100);
				int inc = Math.Max(0, Math.Min(defaultKey.Length - 1, (int)item.Discipline - 2));
				if (random < defaultKey[inc]) {
					PenaltyHome[inc]++;
				}
			}
			foreach (var item in SkaterAwayList) {
				int random = League.Generator.Next(0, 100);
				int inc = Math.Max(0, Math.Min(defaultKey.Length - 1, (int)item.Discipline - 2));

				if (random < defaultKey[inc]) {
					PenaltyAway[inc]++;
				}
			}
		}

		public void GameSheet() {
		}

		/// <summary>
		/// Returns a save threshold out of 1000, clamped to 500..995. With Scoring 2 the base is
		/// 920, and each step up lowers it by 25. Example: goaltending 85 against offense 82 gives
		/// delta 3, so key = 920 - 12 + 6 = 914, plus jitter of -5..5.
		/// </summary>
		private int SetAdvSavePercentage(float goaltending, float offense) {
			int key;

			float delta = goaltending - offense;
			int direction = (delta >= 0) ? 1 : -1;

			int difficultyAdjustement = 920 - (League.GameConfig.Scoring - 2) * 25;
			if (direction == 1) {
				if (delta >= 12) {
					key = League.Generator.Next(difficultyAdjustement + 15, difficultyAdjustement + 23);
				} else if (delta >= 6) {
					key = League.Generator.Next(difficultyAdjustement, difficultyAdjustement + 5);
				} else if (delta >= 6) {
					key = League.Generator.Next(difficultyAdjustement, difficultyAdjustement + 5);
				} else {
					key = Convert.ToInt32(difficultyAdjustement - 12 + delta * 2);
				}
			} else {
				// A negative gap lowers the key more the wider it is. Example: delta -4 gives 920
				// - 8 - 8 = 904, and delta -15 gives 920 - 20 - 90 = 810.
				if (delta >= -5f) {
					key = Convert.ToInt32(difficultyAdjustement - 8 - Math.Abs(delta * 2));
				} else if (delta >= -12f) {
					key = Convert.ToInt32(difficultyAdjustement - 15 - Math.Abs(delta * 2));
				} else {
					key = difficultyAdjustement - 20 + Convert.ToInt32(delta * 6);
				}
			}
			// A goalie rated 83 or lower who is not clearly ahead of the offense loses another 20
			// before the jitter.
			if (goaltending <= 83 && delta <= 3.5) {
				key = key - 20;
			}
			key = key + League.Generator.Next(-5, 6);
			return Math.Max(500, Math.Min(995, key));
		}

		/// <summary>
		/// Each shot is an independent trial that scores when Next(0, 1000) reaches the threshold.
		/// Example: threshold 910 gives a 9 percent chance per shot, about 2.7 goals from 30 shots.
		/// The cap of 26 removes one goal per side at a time, which keeps the margin, and a tie
		/// goes to Overtime.
		/// </summary>
		private void SetGoals(int homeLuck, int awayLuck) {
			ScoreHome = 0;
			ScoreAway = 0;

			for (int i = 0; i < ShotHome; i++) {
				if (League.Generator.Next(0, 1000) >= homeLuck) {
					ScoreHome++;
				}
			}

			for (int i = 0; i < ShotAway; i++) {
				if (League.Generator.Next(0, 1000) >= awayLuck) {
					ScoreAway++;
				}
			}

			while (ScoreHome + ScoreAway > 26) {
				ScoreHome--;
				ScoreAway--;
			}
			if (ScoreHome == ScoreAway) {
				Overtime(homeLuck, awayLuck);
			}
		}

		/// <summary>
		/// Picks one of three tables, indexed by floor(difference) clamped to -10..10 and shifted
		/// by 10, then adds -1..1 and the fixed 2. Example: difference 3 gives bad 58 and good
		/// 16.5; rolls 0..16 use badPoint[13] = 31, rolls up to 74 use goodPoint[13] = 33, and the
		/// rest use averagePoint[13] = 35.
		/// </summary>
		private int SetShot(float offense, float defense) {
			float difference = offense - defense;
			int sign = (difference >= 0) ? 1 : -1;
			int difficultyAdjustement = 2;

			int[] averagePoint = new int[] { 24, 25, 26, 26, 27, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 38, 40, 43, 45, 47, 50 };
			int[] goodPoint = new int[] { 20, 20, 21, 22, 23, 24, 25, 26, 27, 28, 30, 31, 32, 33, 34, 36, 38, 40, 42, 42, 45 };
			int[] badPoint = new int[] { 15, 16, 17, 18, 19, 21, 22, 24, 25, 26, 27, 29, 30, 31, 32, 34, 36, 37, 37, 38, 40 };

			float chanceToBadPoint = Math.Max(30, 70 - 4 * Convert.ToInt32(Math.Floor(Math.Abs(difference))));
			float chanceToGoodPoint = Math.Min(20, 15f + 0.5f * Convert.ToInt32(Math.Floor(Math.Abs(difference))));
			if (difference >= 10) {
				chanceToGoodPoint += Convert.ToInt32(difference) * 2;
				chanceToBadPoint += Convert.ToInt32(difference) * 2;

				chanceToGoodPoint = Math.Min(100, chanceToGoodPoint);
				chanceToBadPoint = Math.Min(100, chanceToBadPoint);
			} else if (difference <= -10) {
				chanceToGoodPoint -= Convert.ToInt32(difference) * 2;
				chanceToBadPoint -= Convert.ToInt32(difference) * 2;

				chanceToGoodPoint = Math.Max(0, chanceToGoodPoint);
				chanceToBadPoint = Math.Max(0, chanceToBadPoint);
			}
			// For a negative difference the first band becomes the remainder. Example: bad 58 and
			// good 16.5 turn the first band into 25.5, and floor keeps -2.5 at index 7.
			if (sign == -1) {
				chanceToGoodPoint = 100 - chanceToBadPoint - chanceToGoodPoint;
			}
			int random = League.Generator.Next(0, 100);
			int[] chosenList;
			if (random <= chanceToGoodPoint) {
				chosenList = badPoint;
			} else if (random <= chanceToGoodPoint + chanceToBadPoint) {
				chosenList = goodPoint;
			} else {
				chosenList = averagePoint;
			}

			int key = Math.Max(-10, Math.Min(10, Convert.ToInt32(Math.Floor(difference)))) + 10;
			return chosenList[key] + League.Generator.Next(-1, 2) + difficultyAdjustement;
		}

		/// <summary>
		/// Adds 2..7 bonus shots per side, then draws one deciding goal. Example: homeLuck 900 and
		/// awayLuck 920 give rolls 0..1819; 0..900 scores for home, 921..1819 scores for away, and
		/// 901..920 rolls again. Two zero thresholds become 10 each so the range is not empty.
		/// </summary>
		private void Overtime(int homeLuck, int awayLuck) {
			OT = true;
			bool finish = false;

			int bonusHome = League.Generator.Next(2, 8);
			int bonusAway = League.Generator.Next(2, 8);
			ShotHome = ShotHome + bonusHome;
			ShotAway = ShotAway + bonusAway;

			if (homeLuck == 0 && awayLuck == 0) {
				homeLuck = 10;
				awayLuck = 10;
			}

			while (!finish) {
				int random = League.Generator.Next(0, homeLuck + awayLuck);
				if (random <= homeLuck) {
					ScoreHome++;
					finish = true;
				}
				if (random > awayLuck && !finish) {
					ScoreAway++;
					finish = true;
				}
			}
		}

		/// <summary>
		/// Credits penalties, shots and goal points to each skater's stats row for this stat type,
		/// league and team ID. Power-play goals change no plus-minus. The scorer also gets a Shot
		/// here, in addition to any entries in the shot lists.
		/// </summary>
		private void PlayerStats() {
			foreach (var item in PenaltyHomeList.Where(x => x != null)) {
				item.Skater.GetStats(StatType, LeagueId, Home.ID).Penalty++;
			}

			foreach (var item in PenaltyAwayList.Where(x => x != null)) {
				item.Skater.GetStats(StatType, LeagueId, Away.ID).Penalty++;
			}

			foreach (var item in ShotAwayList.Where(x => x != null)) {
				item.GetStats(StatType, LeagueId, Away.ID).Shot++;
			}

			foreach (var item in ShotHomeList.Where(x => x != null)) {
				item.GetStats(StatType, LeagueId, Home.ID).Shot++;
			}

			for (int i = 0; i < GoalHome.Count; i++) {
				if (!GoalHome[i].PowerPlay) {
					// OneOnIce skaters are credited under the scoring team's ID and TwoOnIce
					// skaters are debited under the other team's ID.
					foreach (var item in GoalHome[i].OneOnIce.Where(x => x != null)) {
						item.GetStats(StatType, LeagueId, Home.ID).PlusMinus++;
					}
					foreach (var item in GoalHome[i].TwoOnIce.Where(x => x != null)) {
						item.GetStats(StatType, LeagueId, Away.ID).PlusMinus--;
					}
				}
				for (int p = 0; p < GoalHome[i].Skaters.Count; p++) {
					if (p == 0) {
						GoalHome[i].Skaters[0].GetStats(StatType, LeagueId, Home.ID).Goal++;
						GoalHome[i].Skaters[0].GetStats(StatType, LeagueId, Home.ID).Shot++;
						if (GoalHome[i].PowerPlay) {
							GoalHome[i].Skaters[0].GetStats(StatType, LeagueId, Home.ID).PowerPlayGoal++;
						}
					}
					else {
						GoalHome[i].Skaters[p].GetStats(StatType, LeagueId, Home.ID).Assist++;
						if (GoalHome[i].PowerPlay) {
							GoalHome[i].Skaters[p].GetStats(StatType, LeagueId, Home.ID).PowerPlayAssist++;
						}
					}
				}
			}

			for (int i = 0; i < GoalAway.Count; i++) {
				if (!GoalAway[i].PowerPlay) {
					foreach (var item in GoalAway[i].OneOnIce.Where(x => x != null)) {
						item.GetStats(StatType, LeagueId, Away.ID).PlusMinus++;
					}
					foreach (var item in GoalAway[i].TwoOnIce.Where(x => x != null)) {
						item.GetStats(StatType, LeagueId, Home.ID).PlusMinus--;
					}
				}
				for (int p = 0; p < GoalAway[i].Skaters.Count; p++) {
					if (p == 0) {
						GoalAway[i].Skaters[0].GetStats(StatType, LeagueId, Away.ID).Goal++;
						GoalAway[i].Skaters[0].GetStats(StatType, LeagueId, Away.ID).Shot++;
						if (GoalAway[i].PowerPlay) {
							GoalAway[i].Skaters[0].GetStats(StatType, LeagueId, Away.ID).PowerPlayGoal++;
						}
					}
					else {
						GoalAway[i].Skaters[p].GetStats(StatType, LeagueId, Away.ID).Assist++;
						if (GoalAway[i].PowerPlay) {
							GoalAway[i].Skaters[p].GetStats(StatType, LeagueId, Away.ID).PowerPlayAssist++;
						}
					}
				}
			}
			// In the regular season of the Major or Minor league, every dressed skater gains the
			// coaching progression value and, with minor leagues enabled, a lineup development
			// adjustment. Each of the skater's injuries gets one more Recovery step.
			float homePoint = SetCoachingStatsPoint(Home);

			foreach (var item in Home.LineUp.TeamSkater.Where(x => Home.LineUp.OnLineup(x)).ToList()) {
				item.GetStats(StatType, LeagueId, Home.ID).GamePlayed++;
				if (!Playoff) {
					if (LeagueId == LeagueId.Major || LeagueId == LeagueId.Minor) {
						item.ProgressionPoint += homePoint;
						if (League.GameConfig.MinorLeague) {
							item.ProgressionPoint += Home.LineUp.GetDevelopmentPenalty(item);
						}
					}
				}
				if (item.Injuries.Count > 0) {
					foreach (var injury in item.Injuries) {
						injury.Recovery++;
					}
				}
			}

			float awayPoint = SetCoachingStatsPoint(Away);
			foreach (var item in Away.LineUp.TeamSkater.Where(x => Away.LineUp.OnLineup(x)).ToList()) {
				item.GetStats(StatType, LeagueId, Away.ID).GamePlayed++;
				if (!Playoff) {
					if (LeagueId == LeagueId.Major || LeagueId == LeagueId.Minor) {
						item.ProgressionPoint += awayPoint;
						if (League.GameConfig.MinorLeague) {
							// The away skaters' development penalty is read from Away's lineup.
							item.ProgressionPoint += Away.LineUp.GetDevelopmentPenalty(item);
						}
					}
				}
				if (item.Injuries.Count > 0) {
					foreach (var injury in item.Injuries) {
						injury.Recovery++;
					}
				}
			}
			SetGoalieStats();
		}

		/// <summary>
		/// Weights the coaches' Development by 0.6, 0.2 and 0.2, then subtracts 4.5. Example: 8, 6
		/// and 6 give 4.8 + 1.2 + 1.2 - 4.5 = 2.7. A team with no coaches gets -4.5.
		/// </summary>
		private float SetCoachingStatsPoint(Team team) {
			float increment = 0;

			if (team.HeadCoach != null) {
				increment += 0.6f * team.HeadCoach.Development;
			}
			if (team.AssociateCoach != null) {
				increment += 0.2f * team.AssociateCoach.Development;
			}
			if (team.AssistantCoach != null) {
				increment += 0.2f * team.AssistantCoach.Development;
			}

			return increment - 4.5f;
		}

		/// <summary>
		/// Uses lineup goalie index 0 at compile time. Only the winner's goalie gets a Win; no loss
		/// is recorded here. Shots faced include any overtime bonus, and saves are shots minus
		/// goals: 31 shots and 2 goals give 29. Time on ice is 60, or 65 after overtime.
		/// </summary>
		private void SetGoalieStats() {

			if (ScoreHome > ScoreAway) {
				Home.LineUp.GetGoalies()[0].GetStats(StatType, LeagueId, Home.ID).Win++;
			}

			if (ScoreHome < ScoreAway) {
				Away.LineUp.GetGoalies()[0].GetStats(StatType, LeagueId, Away.ID).Win++;
			}

			Home.LineUp.GetGoalies()[0].GetStats(StatType, LeagueId, Home.ID).GamePlayed++;
			Away.LineUp.GetGoalies()[0].GetStats(StatType, LeagueId, Away.ID).GamePlayed++;
			if (Home.LineUp.GetGoalies()[0].Injuries.Count > 0) {
				foreach (var injury in Home.LineUp.GetGoalies()[0].Injuries) {
					injury.Recovery++;
				}
			}
			if (Away.LineUp.GetGoalies()[0].Injuries.Count > 0) {
				foreach (var injury in Away.LineUp.GetGoalies()[0].Injuries) {
					injury.Recovery++;
				}
			}
			Home.LineUp.GetGoalies()[0].GetStats(StatType, LeagueId, Home.ID).Shot += ShotAway;
			Home.LineUp.GetGoalies()[0].GetStats(StatType, LeagueId, Home.ID).GoalAgainst += ScoreAway;

			if (ScoreAway == 0) {
				Home.LineUp.GetGoalies()[0].GetStats(StatType, LeagueId, Home.ID).Shutout++;
			}

			int toi = 60;
			if (OT) {
				toi += 5;
			}

			Home.LineUp.GetGoalies()[0].GetStats(StatType, LeagueId, Home.ID).TOI += toi;
			Home.LineUp.GetGoalies()[0].GetStats(StatType, LeagueId, Home.ID).Save += (ShotAway - ScoreAway);

			Away.LineUp.GetGoalies()[0].GetStats(StatType, LeagueId, Away.ID).Shot += ShotHome;
			Away.LineUp.GetGoalies()[0].GetStats(StatType, LeagueId, Away.ID).GoalAgainst += ScoreHome;
			if (ScoreHome == 0) {
				Away.LineUp.GetGoalies()[0].GetStats(StatType, LeagueId, Away.ID).Shutout++;
			}

			toi = 60;
			if (OT) {
				toi += 5;
			}
			Away.LineUp.GetGoalies()[0].GetStats(StatType, LeagueId, Away.ID).TOI += toi;
			Away.LineUp.GetGoalies()[0].GetStats(StatType, LeagueId, Away.ID).Save += (ShotHome - ScoreHome);
		}

		/// <summary>
		/// Winner and Looser come from the final score. Manager results for the user team count in
		/// playoffs too, but team, coach and special-teams totals are added only in the regular
		/// season.
		/// </summary>
		private void TeamStats() {
			Winner = null;
			Looser = null;
			if (ScoreHome > ScoreAway) {
				Winner = Home;
				Looser = Away;
			}

			if (ScoreHome < ScoreAway) {
				Winner = Away;
				Looser = Home;
			}

			if (Winner.ID == League.USER_TEAM) {
				League.Manager.AddWin();
			} else if (Looser.ID == League.USER_TEAM) {
				if (!OT) {
					League.Manager.AddLoss();
				} else {
					League.Manager.AddOTL();
				}
			}
			if (!Playoff) {
				Winner.Stats.GamePlayed++;
				Looser.Stats.GamePlayed++;

				Winner.Stats.Win++;

				// Coaches gain progression only when GetMatch reaches their threshold: winners
				// gain 2 points and losers 1.
				if (Winner.HeadCoach != null) {
					Winner.HeadCoach.GetCurrentSeasonStats().GamePlayed++;
					Winner.HeadCoach.GetCurrentSeasonStats().Win++;
					if (Winner.HeadCoach.GetMatch(Winner) >= Winner.HeadCoach.GetMatchProgressionThreshold()) {
						Winner.HeadCoach.ProgressionPoints += 2;
					}
				}
				if (Winner.AssociateCoach != null) {
					Winner.AssociateCoach.GetCurrentSeasonStats().GamePlayed++;
					Winner.AssociateCoach.GetCurrentSeasonStats().Win++;
					if (Winner.AssociateCoach.GetMatch(Winner) >= Winner.AssociateCoach.GetMatchProgressionThreshold()) {
						Winner.AssociateCoach.ProgressionPoints += 2;
					}
				}
				if (Winner.AssistantCoach != null) {
					Winner.AssistantCoach.GetCurrentSeasonStats().GamePlayed++;
					Winner.AssistantCoach.GetCurrentSeasonStats().Win++;
					if (Winner.AssistantCoach.GetMatch(Winner) >= Winner.AssistantCoach.GetMatchProgressionThreshold()) {
						Winner.AssistantCoach.ProgressionPoints += 2;
					}
				}

				if (Looser.HeadCoach != null) {
					Looser.HeadCoach.GetCurrentSeasonStats().GamePlayed++;
					if (Looser.HeadCoach.GetMatch(Looser) >= Looser.HeadCoach.GetMatchProgressionThreshold()) {
						Looser.HeadCoach.ProgressionPoints++;
					}
				}
				if (Looser.AssociateCoach != null) {
					Looser.AssociateCoach.GetCurrentSeasonStats().GamePlayed++;
					if (Looser.AssociateCoach.GetMatch(Looser) >= Looser.AssociateCoach.GetMatchProgressionThreshold()) {
						Looser.AssociateCoach.ProgressionPoints++;
					}
				}
				if (Looser.AssistantCoach != null) {
					Looser.AssistantCoach.GetCurrentSeasonStats().GamePlayed++;
					if (Looser.AssistantCoach.GetMatch(Looser) >= Looser.AssistantCoach.GetMatchProgressionThreshold()) {
						Looser.AssistantCoach.ProgressionPoints++;
					}
				}

				if (OT) {
					Looser.Stats.OTL++;
					Winner.Stats.OTW++;
					if (Looser.HeadCoach != null) {
						Looser.HeadCoach.GetCurrentSeasonStats().OTL++;
					}
					if (Looser.AssociateCoach != null) {
						Looser.AssociateCoach.GetCurrentSeasonStats().OTL++;
					}
					if (Looser.AssistantCoach != null) {
						Looser.AssistantCoach.GetCurrentSeasonStats().OTL++;
					}
				} else {
					Looser.Stats.Loss++;
					if (Looser.HeadCoach != null) {
						Looser.HeadCoach.GetCurrentSeasonStats().Loss++;
					}
					if (Looser.AssociateCoach != null) {
						Looser.AssociateCoach.GetCurrentSeasonStats().Loss++;
					}
					if (Looser.AssistantCoach != null) {
						Looser.AssistantCoach.GetCurrentSeasonStats().Loss++;
					}
				}

				Home.Stats.GF += ScoreHome;
				Home.Stats.GA += ScoreAway;

				Away.Stats.GF += ScoreAway;
				Away.Stats.GA += ScoreHome;

				Home.Stats.ShotFor += ShotHome;
				Home.Stats.ShotAgainst += ShotAway;

				Away.Stats.ShotFor += ShotAway;
				Away.Stats.ShotAgainst += ShotHome;

				// A team's PowerPlay grows by the opponent's penalty count, and its PenaltyKill by
				// its own count. Power-play goals go to the scorer's side and
				// PenaltyKillGoalAgainst to the other side.
				int ppgh = GoalHome.Count(x => x.PowerPlay);
				int ppga = GoalAway.Count(x => x.PowerPlay);
				int pph = PenaltyAway.Sum();
				int ppa = PenaltyHome.Sum();

				Home.Stats.PowerPlayGoal += ppgh;
				Home.Stats.PenaltyKillGoalAgainst += ppga;
				Home.Stats.PowerPlay += pph;
				Home.Stats.PenaltyKill += ppa;

				Away.Stats.PowerPlayGoal += ppga;
				Away.Stats.PenaltyKillGoalAgainst += ppgh;
				Away.Stats.PowerPlay += ppa;
				Away.Stats.PenaltyKill += pph;
			}
		}

		/// <summary>
		/// A simmed game gives eight fields: date, winner, loser, home, away, both scores and OT as
		/// bool.ToString. An unsimmed game gives three: date, home and away.
		/// </summary>
		public string Simplify() {
			string s = "";
			if (Simmed) {
				s = Date.ToString("yyyy-MM-dd") + ";" + Winner.ID.ToString() + ";" + Looser.ID.ToString() + ";" + Home.ID.ToString() + ";" + Away.ID.ToString() + ";" + ScoreHome.ToString() + ";" + ScoreAway.ToString() + ";" + OT.ToString();
			} else {
				s = Date.ToString("yyyy-MM-dd") + ";" + Home.ID.ToString() + ";" + Away.ID.ToString();
			}
			return s;
		}

		/// <summary>
		/// More than three fields means the simmed form. That branch restores only the summary
		/// fields and leaves the lists, events and ThreeStars null. The three-field branch rebuilds
		/// empty collections and sets Playoff to true.
		/// </summary>
		public Game(string s) {
			string[] tab = s.Split(';');

			if (tab.Length > 3) {
				Date = DateTime.ParseExact(tab[0], "yyyy-MM-dd", CultureInfo.InvariantCulture);
				Winner = League.GetTeam(Convert.ToInt32(tab[1]));
				Looser = League.GetTeam(Convert.ToInt32(tab[2]));
				Home = League.GetTeam(Convert.ToInt32(tab[3]));
				Away = League.GetTeam(Convert.ToInt32(tab[4]));
				ScoreHome = Convert.ToInt32(tab[5]);
				ScoreAway = Convert.ToInt32(tab[6]);
				OT = (tab[7].ToLower() == "true") ? true : false;
				Simmed = true;
			} else {
				Date = DateTime.ParseExact(tab[0], "yyyy-MM-dd", CultureInfo.InvariantCulture);
				Home = League.GetTeam(Convert.ToInt32(tab[1]));
				Away = League.GetTeam(Convert.ToInt32(tab[2]));
				ScoreHome = 0;
				ScoreAway = 0;
				GoalHome = new List<Goal>();
				GoalAway = new List<Goal>();
				SkaterHome = new List<int>();
				SkaterAway = new List<int>();
				ShotAwayList = new List<Skater>();
				ShotHomeList = new List<Skater>();
				PenaltyAwayList = new List<Penalty>();
				PenaltyHomeList = new List<Penalty>();
				Events = new List<GameEvent>();
				PenaltyHome = new int[3];
				PenaltyAway = new int[3];
				ThreeStars = new List<int[]>();
				Simmed = false;
				OT = false;
				Playoff = true;
			}
		}

		public override string ToString() {
			string s = "";
			if (Simmed) {
				s = Home.City + "(" + ScoreHome.ToString() + ")" + " vs " + Away.City + "(" + ScoreAway.ToString() + ")";
			} else {
				s = Home.City + " vs " + Away.City;
			}
			return s;
		}

		public bool TeamIsPlaying(int id) {
			return (Home.ID == id) || (Away.ID == id);
		}

		/// <summary>
		/// An unsimmed game gives "vs" plus the away city, or "@" plus the home city. A simmed game
		/// gives, for example, "OTW 3-2" or "L 4-1", with the larger score first. Any ID other than
		/// the winner's reads as L.
		/// </summary>
		public string GetSmallText(int perspective) {
			if (!Simmed) {
				if (Home.ID == perspective) {
					return "vs " + Away.ShortCity;
				} else {
					return "@ " + Home.ShortCity;
				}
			} else {
				string ot = (OT) ? "OT" : "";
				string wl = (Winner.ID == perspective) ? "W" : "L";
				return ot + wl + " " + Math.Max(ScoreHome, ScoreAway).ToString() + "-" + Math.Min(ScoreHome, ScoreAway).ToString();
			}
		}

		/// <summary>
		/// Any team that is not Home gets Home back, even a team not in this game.
		/// </summary>
		public Team GetOtherTeam(Team team) {
			if (Home.ID == team.ID) {
				return Away;
			}
			return Home;
		}

		/// <summary>
		/// The result is always the winning score first and the losing score second.
		/// </summary>
		public int[] GetResult() {
			return new int[] { Math.Max(ScoreHome, ScoreAway), Math.Min(ScoreHome, ScoreAway) };
		}

		/// <summary>
		/// Matches only day and month, not year, and returns null when no day in DayList matches.
		/// </summary>
		public Day GetDay() {
			return League.DayList.FirstOrDefault(x => x.Date.Day == Date.Day && x.Date.Month == Date.Month);
		}

		private void SetThreeStars() {
			List<int[]> home = new List<int[]>();// id, but, passe, nbbut
			List<int[]> away = new List<int[]>();// id, but, passe, nbbut
			// Goalie rows hold saves at index 2, shots faced at index 3, and a rating of 30 minus
			// 12 per goal allowed at index 4. Example: 1 goal allowed gives 18.
			int[] homeStarter = new int[] { StarterHome.ID, -1, ShotAway - ScoreAway, ShotAway, 30 - 12 * ScoreAway, 1 }; //id, point, savepercent, 
			int[] awayStarter = new int[] { StarterAway.ID, -1, ShotHome - ScoreHome, ShotHome, 30 - 12 * ScoreHome, 0 };

			foreach (int id in SkaterHome) {
				home.Add(new int[] { id, 0, 0, 0, 0, 1 });
			}
			foreach (int id in SkaterAway) {
				away.Add(new int[] { id, 0, 0, 0, 0, 0 });
			}

			// Players[0] of an event is the shooter or scorer, and later players in a goal event
			// gain assists. A goal also counts as a shot. IDs not in the dressed lists are
			// ignored.
			foreach (var item in Events) {
				if (item.Action == GameEventType.Shot) {
					if (item.Team == Home.ID) {
						var prevHome = home.FirstOrDefault(x => x[0] == item.Players[0]);
						if (prevHome != null) {
							prevHome[3]++;
						}
					} else {
						var prevAway = away.FirstOrDefault(x => x[0] == item.Players[0]);
						if (prevAway != null) {
							prevAway[3]++;
						}
					}
				} else if (item.Action == GameEventType.Goal) {
					if (item.Team == Home.ID) {
						var prevHome = home.FirstOrDefault(x => x[0] == item.Players[0]);
						if (prevHome != null) {
							prevHome[1]++;
							prevHome[3]++;
						}
						for (int i = 1; i < item.Players.Count; i++) {
							prevHome = home.FirstOrDefault(x => x[0] == item.Players[i]);
							if (prevHome != null) {
								prevHome[2]++;
							}
						}
					} else {
						var prevAway = away.FirstOrDefault(x => x[0] == item.Players[0]);
						if (prevAway != null) {
							prevAway[1]++;
							prevAway[3]++;
						}
						for (int i = 1; i < item.Players.Count; i++) {
							prevAway = away.FirstOrDefault(x => x[0] == item.Players[i]);
							if (prevAway != null) {
								prevAway[2]++;
							}
						}
					}
				}
			}

			List<int[]> global = new List<int[]>();
			for (int i = 0; i < home.Count; i++) {
				// A skater's rating is 10 per goal, 5 per assist and 1 per shot. Example: 2 goals,
				// 1 assist and 5 shots give 20 + 5 + 5 = 30.
				home[i][4] = 10 * home[i][1] + 5 * home[i][2] + home[i][3];
				global.Add(home[i]);
			}
			for (int i = 0; i < away.Count; i++) {
				away[i][4] = 10 * away[i][1] + 5 * away[i][2] + away[i][3];
				global.Add(away[i]);
			}
			global.Add(homeStarter);
			global.Add(awayStarter);

			// OrderByDescending is stable, so on equal ratings home skaters come before away
			// skaters, and skaters come before the two goalie rows added last.
			global = global.OrderByDescending(x => x[4]).ToList();

			// global always holds the two goalie rows, so at least one dressed skater is needed
			// for the third index.
			int[] first = global[0];
			ThreeStars = new List<int[]>();
			ThreeStars.Add(new int[] { first[0], first[1], first[2], first[3], first[5] });
			first = global[1];
			ThreeStars.Add(new int[] { first[0], first[1], first[2], first[3], first[5] });
			first = global[2];
			ThreeStars.Add(new int[] { first[0], first[1], first[2], first[3], first[5] });
		}

		public int ScoreWinner() {
			return Math.Max(ScoreHome, ScoreAway);
		}

		public int ScoreLooser() {
			return Math.Min(ScoreHome, ScoreAway);
		}

		/// <summary>
		/// The side whose ID is passed loses 0-1, and any other ID makes Home lose. InitPlayers
		/// supplies the starters and dressed skaters, the lists are emptied, and CompileStats runs
		/// here. With no events, the winning goalie rates 30 and the losing goalie 18, so the third
		/// star is the first home skater at 0.
		/// </summary>
		public void Forfeit(int teamId) {
			InitPlayers();

			Events = new List<GameEvent>();
			if (teamId == Home.ID) {
				ScoreHome = 0;
				ScoreAway = 1;
			} else {
				ScoreHome = 1;
				ScoreAway = 0;
			}
			GoalHome = new List<Goal>();
			GoalAway = new List<Goal>();
			ShotAwayList = new List<Skater>();
			ShotHomeList = new List<Skater>();
			PenaltyHomeList = new List<Penalty>();
			PenaltyAwayList = new List<Penalty>();

			SetThreeStars();

			CompileStats();
		}
	}
}
