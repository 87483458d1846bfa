/*
 * Drives the office dashboard page: team ratings, a season progress bar or the current playoff
 * series, a seven-day calendar strip, quick navigation badges, injured players, top-five skaters,
 * division standings and a team summary. Constructor() rebuilds every section from the shared
 * League state and ends by rebuilding the game-controller focus rows, which need the lists, badges
 * and calendar cells to exist first. The rebuild reruns on team change, on simulation stop or
 * pause, and in OnAppearing when the day or active league differs from the snapshot the last
 * rebuild took.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Plugin.SimpleAudioPlayer;
using FFImageLoading;
using FFImageLoading.Forms;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Enumerable;
using Device = Xamarin.Forms.Device;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Office : HLMPage
	{
		/// <summary>
		/// Kept as fields so the tap handlers and the controller rows can map a pressed row back to
		/// a player or team id. A new instance replaces each one on every rebuild.
		/// </summary>
		DataListView StatsListview { get; set; }
		DataListView TeamListview { get; set; }
		DataListView InjuredListview { get; set; }
		
		/// <summary>
		/// True only on a playoff day outside the offseason, and only if the user's team for the
		/// active league took part in that league's playoffs.
		/// </summary>
		bool Playoff { get; set; }
		/// <summary>
		/// The highest-round complete series containing ActiveTeam. It is null when there is none,
		/// and the playoff controller row and panel depend on it.
		/// </summary>
		Serie PlayoffSerie { get; set; }

		/// <summary>
		/// Day and league seen at the last rebuild. OnAppearing compares them with the current
		/// League state to decide whether the page is stale.
		/// </summary>
		int DayId { get; set; }
		LeagueId LeagueId { get; set; }
		/// <summary>
		/// One-shot callback. OnAppearing runs it on the first appearance and then clears it.
		/// </summary>
		Action OnAppearingAction { get; set; }
		
		public Office (Action onAppearing = null) : base (true)
		{
            OnAppearingAction = onAppearing;
			// Named XAML elements exist only after InitializeComponent, so it must precede Render
			// and Constructor, which both touch them.
			InitializeComponent ();
			Render();
			Constructor();
		}

		void SetGameController()
		{
			// A horizontal tilt of at least 0.5 scrolls the focused list sideways: RowItem Meta 0
			// is the player stats list, any other Meta is the standings. Smaller tilts scroll the
			// whole page vertically by y. A strong horizontal tilt while focus is not a RowItem
			// does nothing.
			this.LeftThumbStick = (x, y) =>
			{
				if (Math.Abs(x) >= 0.5f)
				{
					IGameController g = GameControllerArray.Get();
					if (g != null && g.GetType() == typeof(RowItem))
					{
						if (((RowItem)g).Meta == 0)
						{
							LayoutFactory.ScrollViewScrollX(StatsListview, playerStatsContainer, x);
						}
						else
						{
							LayoutFactory.ScrollViewScrollX(TeamListview, teamStandingContainer, x);
						}
					}
				}
				else
				{
					LayoutFactory.ScrollViewScroll(sv, xLayout, y);
				}
			};

            // Same behaviour as the toolbar "League" item: it switches league only when minor
            // leagues are enabled and it is not the offseason. In the offseason it shows an error
            // popup instead.
            this.ButtonY = () =>
            {
                if (League.GameConfig.MinorLeague)
                {
                    if (!League.Today.Offseason)
                    {
                        Controller.App.OnLeagueChanged();
                    }
                    else
                    {
                        PopupNavigation.Instance.PushAsync(new Notification("Minor League will be available on september 1st", NotificationType.Error));
                    }
                }
            };

            // Button X forwards a long click to the focused list row, so the controller can open a
            // player or team card.
            this.ButtonX = () =>
            {
                IGameController g = GameControllerArray.Get();
                if (g != null && g.GetType() == typeof(RowItem))
                {
                    ((RowItem)g).OnLongClick();
                }
            };
            
            // SetGameController runs on every rebuild, so the rows are rebuilt from an empty set.
            // Rows are added in the page's top-to-bottom order so vertical navigation follows the
            // layout.
            GameControllerArray.ClearRows();
            GameControllerArray.ScrollView = sv;

            List<IGameController> l = new List<IGameController>();
            
            // The cast requires every quick-nav child to be a Badge. SetQuickNav clears the layout
            // and adds only badges, so it must run before this method.
            foreach (Xamarin.Forms.View child in layoutQuickNav.Children)
            {
                l.Add((Badge)child);
            }
            GameControllerArray.AddRow(l);
            
            GameControllerArray.AddRow(new List<IGameController>()
            {
                cal1, cal2, cal3, cal4, cal5, cal6, cal7
            });

            // The playoff row exists only when a series was found. The first two actions highlight
            // the team box and restore its team colour; the last two both open that team's card.
            if(Playoff && PlayoffSerie != null)
            {
                GenericGameController stkHigherController = new GenericGameController(
                    () =>
                    {
                        stkHigher.BackgroundColor = Theme.DrawerSelectedColor;
                    },
                    () =>
                    {
                        stkHigher.BackgroundColor = Controller.GetPrimaryColor(PlayoffSerie.Higher);
                    },
                    () =>
                    {
                        Controller.Push(new TeamCard(PlayoffSerie.Higher));
                    },
                    () =>
                    {
                        Controller.Push(new TeamCard(PlayoffSerie.Higher));
                    });
                GenericGameController stkLowerController = new GenericGameController(
                    () =>
                    {
                        stkLower.BackgroundColor = Theme.DrawerSelectedColor;
                    },
                    () =>
                    {
                        stkLower.BackgroundColor = Controller.GetPrimaryColor(PlayoffSerie.Lower);
                    },
                    () =>
                    {
                        Controller.Push(new TeamCard(PlayoffSerie.Lower));
                    },
                    () =>
                    {
                        Controller.Push(new TeamCard(PlayoffSerie.Lower));
                    });

                GameControllerArray.AddRow(new List<IGameController>()
                {
                    stkHigherController, stkLowerController
                });
            }

            GenericGameController gameController = new GenericGameController(
                () =>
                {
                    teamBackgroundColor.BackgroundColor = Theme.DrawerSelectedColor;
                },
                () =>
                {
                    teamBackgroundColor.BackgroundColor = Controller.GetPrimaryColor(ActiveTeam);
                },
                () =>
                {
                    Controller.Push(new TeamCard(ActiveTeam));
                },
                () =>
                {
                    Controller.Push(new TeamCard(ActiveTeam));
                });
            
            GameControllerArray.AddRow(new List<IGameController>() { gameController });

            // InjuredListview is null until SetInjured has built it, so the injury list and its
            // "view more" row are skipped when no injured list was ever built.
            if (InjuredListview != null)
            {
                GameControllerArray.AddListview(InjuredListview, false);
                GameControllerArray.AddRow(new List<IGameController>() { injuryViewMore });
            }
            GameControllerArray.AddListview(StatsListview, false);
            GameControllerArray.AddRow(new List<IGameController>(){ playerStatsViewMore });
            GameControllerArray.AddListview(TeamListview, false);
            GameControllerArray.AddRow(new List<IGameController>() { teamStandingViewMore });
            GameControllerArray.AddRow(new List<IGameController>() { btnCareer });

            // Gives initial focus to whichever calendar cell shows today. If no cell matches, the
            // focus chosen elsewhere stays.
            if (cal1.Day.ID == League.Today.ID)
            {
                GameControllerArray.SetActive(cal1);
            }
            else if (cal2.Day.ID == League.Today.ID)
            {
                GameControllerArray.SetActive(cal2);
            }
            else if (cal3.Day.ID == League.Today.ID)
            {
                GameControllerArray.SetActive(cal3);
            }
            else if (cal4.Day.ID == League.Today.ID)
            {
                GameControllerArray.SetActive(cal4);
            }
            else if (cal5.Day.ID == League.Today.ID)
            {
                GameControllerArray.SetActive(cal5);
            }
            else if (cal6.Day.ID == League.Today.ID)
            {
                GameControllerArray.SetActive(cal6);
            }
            else if (cal7.Day.ID == League.Today.ID)
            {
                GameControllerArray.SetActive(cal7);
            }
        }

		/// <summary>
		/// Full page rebuild. It snapshots DayId and LeagueId first so that OnAppearing can detect
		/// a later change.
		/// </summary>
		void Constructor()
		{
			DayId = League.DayID;
			LeagueId = Hockey_Legacy_2.Model.League.ActiveLeague;
            
			SetImages();
			SetPlayerStats();
			SetTeamStanding();
			SetMyTeamContainer();

			// Ratings are on a 0–100 scale and are divided by 100 for the gauge fill. For example,
			// Offense 85 gives Percent 0.85 and the label text comes from 0.85 × 100.
			ratingOffense.Percent = ActiveTeam.Offense / 100f;
			ratingDefense.Percent = ActiveTeam.Defense / 100f;
			ratingGoalie.Percent = ActiveTeam.Goaltending / 100f;
            ratingOffense.Number = (ratingOffense.Percent * 100).ToString();
            ratingDefense.Number = (ratingDefense.Percent * 100).ToString();
            ratingGoalie.Number = (ratingGoalie.Percent * 100).ToString();

			// Starts from the day flags, then also requires that the user's team (major or minor,
			// matching the active league) took part in that league's playoffs.
			Playoff = League.Today.Playoff && !League.Today.Offseason;

			if (League.ActiveLeague == LeagueId.Major)
			{
				Playoff &= League.MajorPlayoffs.HasParticipated(UserTeam);
			}
			else
			{
				Playoff &= League.MinorPlayoffs.HasParticipated(MinorUserTeam);
			}

			if (Playoff)
			{
				// The bracket is chosen by ActiveTeam.IsMinor, while participation above was
				// checked by the active league.
				var playoffList = ActiveTeam.IsMinor ? League.MinorPlayoffs.PlayoffList : League.MajorPlayoffs.PlayoffList;

				// Incomplete series (either side null) are dropped. The rest are sorted by round,
				// highest first, so the first series containing the team is the latest round it
				// reached. A team knocked out in round 2 of a bracket already in round 3 still
				// shows its round 2 series.
				PlayoffSerie = playoffList
					.ToList()
					.Where(x => x.Higher != null && x.Lower != null)
					.OrderByDescending(x => x.Round)
					.FirstOrDefault(x => x.Higher.ID == ActiveTeam.ID || x.Lower.ID == ActiveTeam.ID);
				if (PlayoffSerie != null && PlayoffSerie.Higher != null)
				{
					// Rough strength score: GetOverall(0) + GetOverall(1) + 0.4 × GetOverall(2).
					// For example, 80 + 75 + 0.4×70 = 183 against 82 + 78 + 0.4×60 = 184 makes
					// Lower the favourite. A tie goes to Higher because of the >= test.
					float higherOverall = PlayoffSerie.Higher.GetOverall(0, true) + PlayoffSerie.Higher.GetOverall(1, true) + (0.4f * PlayoffSerie.Higher.GetOverall(2, true));
					float lowerOverall = PlayoffSerie.Lower.GetOverall(0, true) + PlayoffSerie.Lower.GetOverall(1, true) + (0.4f * PlayoffSerie.Lower.GetOverall(2, true));

					seasonProgress.IsVisible = false;
					stkPlayoffs.IsVisible = true;

					stkHigher.BackgroundColor = Controller.GetPrimaryColor(PlayoffSerie.Higher);
					imgHigher.Source = Controller.GetTeamLogo(PlayoffSerie.Higher, ImageSize.Medium);

					stkLower.BackgroundColor = Controller.GetPrimaryColor(PlayoffSerie.Lower);
					imgLower.Source = Controller.GetTeamLogo(PlayoffSerie.Lower, ImageSize.Medium);

					if (higherOverall >= lowerOverall)
					{
						imgFavorite.Source = Controller.GetTeamLogo(PlayoffSerie.Higher, ImageSize.Small);
					}
					else
					{
						imgFavorite.Source = Controller.GetTeamLogo(PlayoffSerie.Lower, ImageSize.Small);
					}

					lblRound.Text = "Round 1";
					// Rounds 1 to 3 show the number, its suffix and " Round". Any round above 3 is
					// labelled "Finals".
					if (PlayoffSerie.Round <= 3)
					{
						lblRound.Text = PlayoffSerie.Round + Controller.GetFullIntSuffix(PlayoffSerie.Round) + " Round";
					}
					else
					{
						lblRound.Text = "Finals";
					}
					// Win[0] is shown as the Higher team's series wins and Win[1] as the Lower
					// team's.
					lblHigher.Text = PlayoffSerie.Win[0].ToString();
					lblLower.Text = PlayoffSerie.Win[1].ToString();
					lblTeams.Text = PlayoffSerie.Higher.City + " vs " + PlayoffSerie.Lower.City;
				}
			}
			else
			{
				seasonProgress.IsVisible = true;
				stkPlayoffs.IsVisible = false;
				// Progress assumes an 82-game season. For example, 41 games played gives (41 / 82)
				// × 100 = 50 percent and the text "41/82".
				seasonProgress.SetProgress(Convert.ToInt32(((float)ActiveTeam.Stats.GamePlayed / 82) * 100));
				seasonProgress.EndText = ActiveTeam.Stats.GamePlayed + "/82";
				seasonProgress.InsideColor = Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ContentColor);
			}

			SetCalendar();

			blockDate.Text = League.Today.Date.ToLongDateString();

			SetQuickNav();

			// The injured section depends on UserTeam, not ActiveTeam. With no injuries the block
			// is hidden and the list is not rebuilt.
			if (UserTeam.GetInjuriesCount() > 0)
			{
				SetInjured();
			}
			else
			{
				stackInjured.IsVisible = false;
			}

			// Must run last: the controller rows reference the badges, calendar cells, lists and
			// PlayoffSerie built above.
			SetGameController();
		}

        /// <summary>
        /// Switching team changes every section, so the whole page is rebuilt.
        /// </summary>
        public override void OnTeamChanged()
        {
			base.OnTeamChanged();
            Constructor();
        }

		/// <summary>
		/// Fills the seven calendar cells with a window of League.DayList. The window is the first
		/// seven days when today is within two days of the start, the last seven when today is
		/// within three days of the end, and otherwise three days either side of today in cal4. The
		/// list index is taken as day ID minus the smallest ID, which assumes IDs are contiguous
		/// and the list is ordered by ID. At least seven days are needed.
		/// </summary>
		public void SetCalendar()
		{
			cal1.SetInactive();
			cal2.SetInactive();
			cal3.SetInactive();
			cal4.SetInactive();
			cal5.SetInactive();
			cal6.SetInactive();
			cal7.SetInactive();

			var opposition = new string[7];
			var line1 = new string[7];
			var color = new string[7];

			int max = League.DayList.Max(x => x.ID);
			int min = League.DayList.Min(x => x.ID);

			for (int i = 0; i < 7; i++)
			{
				// Starts at -min so that adding a day ID turns it into a list index.
				int dayID = -min;

				// Start window: the index is simply i. For example, with min 1 and today 2,
				// indices 0..6 are shown and today is in cal2.
				if (League.Today.ID - min <= 2)
				{
					dayID = i;
				}
				else if (League.Today.ID >= max - 3)
				{
					// End window: the index is (max - min) - 6 + i. For example, with min 1 and
					// max 200, indices 193..199 are shown, and today 198 (index 197) is at i = 4,
					// cal5.
					dayID += max - 7 + i + 1;
				}
				else
				{
					// Centred window: the index is today's index - 3 + i. For example, with min 1
					// and today 100, indices 96..102 are shown and today is at i = 3, cal4.
					dayID += League.Today.ID - 3 + i;
				}

				Day day = League.DayList[dayID];
				// With no game, the logo and text are empty strings. An empty logo is what lets a
				// special-day icon be used below.
				Game game = League.IsGame(ActiveTeam.ID, day, true);
				opposition[i] = game == null ? "" : Controller.GetTeamLogo(game.GetOtherTeam(ActiveTeam), ImageSize.Small);
				line1[i] = game == null ? "" : game.GetSmallText(ActiveTeam.ID);
				color[i] = Controller.GetHexString(Controller.UserConfig.Theme.CalendarLight);
				// Special days are checked in a fixed priority order, so only the first matching
				// flag sets the colour. Its icon is used only when no game logo was set.
				if (day.ScoutingAssignement)
				{
					color[i] = "#009688";
					if (opposition[i] == "")
						opposition[i] = "icscouting1.png";
				}
				else if (day.TradeDeadLineDay)
				{
					color[i] = "#0288D1";
				}
				else if (day.RetirementDay)
				{
					color[i] = "#424242";
					if (opposition[i] == "")
						opposition[i] = "icretirementg.png";
				}
				else if (day.Lottery)
				{
					color[i] = "#2E7D32";
					if (opposition[i] == "")
						opposition[i] = "iclotteryg.png";
				}
				else if (day.Draft)
				{
					color[i] = "#B71C1C";
					if (opposition[i] == "")
						opposition[i] = "icdraftg.png";
				}
				else if (day.ContractExtensionPeriod)
				{
					color[i] = "#E65100";
					if (opposition[i] == "")
						opposition[i] = "iccontractg.png";
				}
				else if (day.FreeAgencyDay)
				{
					color[i] = "#1A237E";
					if (opposition[i] == "")
						opposition[i] = "icfreeagentg.png";
				}

				// Today's cell always overrides any special-day colour with the team colour,
				// adjusted against the calendar background.
				if (day.ID == League.Today.ID)
				{
					color[i] = Controller.GetHexString(Controller.PrimaryColorFromBackground(ActiveTeam, Controller.UserConfig.Theme.CalendarLight));
				}
			}

			// Every cell's background is reset before SetInfo so colours from an earlier build
			// don't persist.
			cal1.SetBackgroundColor(Controller.Theme.CalendarLight);
			cal2.SetBackgroundColor(Controller.Theme.CalendarLight);
			cal3.SetBackgroundColor(Controller.Theme.CalendarLight);
			cal4.SetBackgroundColor(Controller.Theme.CalendarLight);
			cal5.SetBackgroundColor(Controller.Theme.CalendarLight);
			cal6.SetBackgroundColor(Controller.Theme.CalendarLight);
			cal7.SetBackgroundColor(Controller.Theme.CalendarLight);

			// These branches must use the same three-way test as the loop, so that each cell's day
			// matches the opposition, text and colour computed for that slot.
			if (League.Today.ID - min <= 2)
			{
				cal1.SetInfo(League.DayList[0], opposition[0], line1[0], color[0]);
				cal2.SetInfo(League.DayList[1], opposition[1], line1[1], color[1]);
				cal3.SetInfo(League.DayList[2], opposition[2], line1[2], color[2]);
				cal4.SetInfo(League.DayList[3], opposition[3], line1[3], color[3]);
				cal5.SetInfo(League.DayList[4], opposition[4], line1[4], color[4]);
				cal6.SetInfo(League.DayList[5], opposition[5], line1[5], color[5]);
				cal7.SetInfo(League.DayList[6], opposition[6], line1[6], color[6]);

				// Only offsets 0 to 2 can occur in this branch. The matching cell is highlighted
				// both visually and as controller focus.
				if (League.Today.ID - min == 0)
				{
					cal1.SetActive();
					GameControllerArray.SetActive(cal1);
				}
				else if (League.Today.ID - min == 1)
				{
					cal2.SetActive();
					GameControllerArray.SetActive(cal2);
				}
				else if (League.Today.ID - min == 2)
				{
					cal3.SetActive();
					GameControllerArray.SetActive(cal3);
				}
			}
			else if (League.Today.ID >= max - 3)
			{
				// Count - 1 - 6 .. Count - 1 are the last seven entries. They equal the loop's
				// indices only when Count - 1 equals max - min.
				int countDayList = League.DayList.Count() - 1;
				cal1.SetInfo(League.DayList[countDayList - 6], opposition[0], line1[0], color[0]);
				cal2.SetInfo(League.DayList[countDayList - 5], opposition[1], line1[1], color[1]);
				cal3.SetInfo(League.DayList[countDayList - 4], opposition[2], line1[2], color[2]);
				cal4.SetInfo(League.DayList[countDayList - 3], opposition[3], line1[3], color[3]);
				cal5.SetInfo(League.DayList[countDayList - 2], opposition[4], line1[4], color[4]);
				cal6.SetInfo(League.DayList[countDayList - 1], opposition[5], line1[5], color[5]);
				cal7.SetInfo(League.DayList[countDayList - 0], opposition[6], line1[6], color[6]);

				// Today can only be one of the last four days here, so only cal4 to cal7 need a
				// check.
				if (League.Today.ID == max - 3)
				{
					cal4.SetActive();
					GameControllerArray.SetActive(cal4);
				}
				else if (League.Today.ID == max - 2)
				{
					cal5.SetActive();
					GameControllerArray.SetActive(cal5);
				}
				else if (League.Today.ID == max - 1)
				{
					cal6.SetActive();
					GameControllerArray.SetActive(cal6);
				}
				else if (League.Today.ID == max)
				{
					cal7.SetActive();
					GameControllerArray.SetActive(cal7);
				}
			}
			else
			{
				// Today's list index. cal4 gets League.Today directly instead of a list lookup,
				// and it is always the active cell in this branch.
				int todayID = League.Today.ID - min;

				cal1.SetInfo(League.DayList[todayID - 3], opposition[0], line1[0], color[0]);
				cal2.SetInfo(League.DayList[todayID - 2], opposition[1], line1[1], color[1]);
				cal3.SetInfo(League.DayList[todayID - 1], opposition[2], line1[2], color[2]);
				cal5.SetInfo(League.DayList[todayID + 1], opposition[4], line1[4], color[4]);
				cal6.SetInfo(League.DayList[todayID + 2], opposition[5], line1[5], color[5]);
				cal7.SetInfo(League.DayList[todayID + 3], opposition[6], line1[6], color[6]);

				cal4.SetActive();
				GameControllerArray.SetActive(cal4);
				cal4.SetInfo(League.Today, opposition[3], line1[3], color[3]);
			}
		}

		/// <summary>
		/// Applies theme and team colours to the static parts of the page.
		/// </summary>
		public override void SetColors()
		{
			xLayout.BackgroundColor = Theme.ContentColor;
			playerStatsViewMore.TextColor = Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ContentColor);
			teamStandingViewMore.TextColor = Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ContentColor);
			teamBackgroundColor.BackgroundColor = Controller.GetPrimaryColor(ActiveTeam);
			teamOverallContainer.BackgroundColor = Theme.SeparatorColor;
			stkRating.BackgroundColor = Theme.ItemColor;
			sv.BackgroundColor = Theme.ContentColor;
			stkPlayoffs.BackgroundColor = Theme.ItemColor;
			lblRound.TextColor = Theme.MainTextColor;
			lblHigher.TextColor = Theme.MainTextColor;
			lblLower.TextColor = Theme.MainTextColor;
			lblTeams.TextColor = Theme.MainTextColor;
			lblFavorite.TextColor = Theme.LightTextColor;
			btnCareer.BackgroundColor = Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ContentColor);
			// The button text colour is derived from its background, so the background must be set
			// first.
			btnCareer.TextColor = Controller.GetTextColor(btnCareer.BackgroundColor);
		}

		public override void SetText()
		{
			Title = "Office";
			Controller.SetTitle(Title);
		}

		public override void SetImages ()
		{
			Icon = "Icons/ic_office.png";

			teamLogo.Source = Controller.GetTeamLogo(ActiveTeam, ImageSize.Medium);
		}

		/// <summary>
		/// Builds the injured-player table for UserTeam. Column 0 holds a 1-based row number with
		/// zero width: it is hidden, but the tap handlers parse it back to find the player id.
		/// </summary>
		public void SetInjured()
		{
			stackInjured.IsVisible = true;
			injuryViewMore.TextColor = Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ContentColor);
            var images02 = new List<string[]>();
			var information = new List<string[]>();

			List<Player> players = UserTeam.GetInjured();
			List<int> ids = new List<int>();
			for (int i = 0; i < players.Count; i++)
			{
				Player player = players[i];
				// Only the player's first injury is shown.
				HLMCore.Model.Injury injury = player.Injuries.First();
				// The logo is the player's own team when OnInjuryReserve is above zero. Otherwise
				// it is the team named by the player's team's Affiliate.
				Team team = player.OnInjuryReserve > 0 ? player.GetTeam() : League.GetTeam(player.GetTeam().Affiliate);
				images02.Add(new string[] { "", Controller.GetTeamLogo(team, ImageSize.Small), "", "" });
				// The days column is Recovery minus GetTimeLeft(today).
				information.Add(new string[] { (i + 1).ToString(), " " + player.ShortFirstName + player.LastName, Conv.ToSpaceCapital(injury.InjuryType.ToString(), true), (injury.Recovery - injury.GetTimeLeft(League.Today.Date)).ToString() });
				ids.Add(player.ID);
			}

			var informations = new [] { "", "NAME", "INJURY", "DAYS" };
			InjuredListview = new DataListView(information, informations, Theme.RowColor, Theme.AlternateRowColor);
			InjuredListview.Width = new[] { 0 , 120, 100, 120 };
			InjuredListview.HeaderBackgroundColor = Controller.GetSecondaryColor(ActiveTeam);
			InjuredListview.HeaderTextColor = Color.White;
			InjuredListview.AddImages(images02);
			// The ids are stored in row order, which keeps GetId(rowNumber - 1) aligned with the
			// visible row.
			InjuredListview.SetId(ids);
			InjuredListview.SetIsBounceEnabled(false);
            InjuredListview.TextAlignment = new [] { TextAlignment.Center, TextAlignment.Start , TextAlignment.Center, TextAlignment.Center };
            InjuredListview.Press = ListView_ItemTapped2;
			InjuredListview.LongPress = InjuryLongPress;
            InjuredListview.Build();
			injuryContainer.Children.Clear();
			injuryContainer.Children.Add(InjuredListview);
		}

		/// <summary>
		/// Builds a top-five skater table for UserTeam, ranked by points.
		/// </summary>
		public void SetPlayerStats()
		{
			var skaters = new List<Skater>();
			// The mode is decided by the highest-overall goalie. Playoff leaders are shown only if
			// that goalie has playoff stats for the active league in the current year, on a
			// playoff day outside the offseason.
			var isPlayoffs = League.Today.Playoff && !League.Today.Offseason && UserTeam.GoalieList.OrderByDescending(x => x.Overall).First().ThisYearStatsPlayoffs(League.ActiveLeague)?.Season == League.Year;
            blockPlayerLeaders.Text = isPlayoffs ? "Playoffs Leaders" : "Player Leaders";

            if (isPlayoffs)
			{
				// In playoff mode only skaters whose OnRoster differs from ActiveTeam.IsMinor are
				// kept. Skaters without stats for the chosen mode are dropped before sorting, so
				// the comparer never reads null stats.
				skaters = League.SkaterList.Where(x => x.TeamID == UserTeam.ID && x.ThisYearStatsPlayoffs(League.ActiveLeague) != null && x.OnRoster != ActiveTeam.IsMinor).ToList().OrderByDescending(x => x.ThisYearStatsPlayoffs(League.ActiveLeague).Point).Take(5).ToList();
			}
			else
			{
				skaters = League.SkaterList.Where(x => x.TeamID == UserTeam.ID && x.ThisYearStats(League.ActiveLeague) != null).ToList().OrderByDescending(x => x.ThisYearStats(League.ActiveLeague).Point).Take(5).ToList();
			}

            StatsListview = LayoutFactory.GetSkaterStatsListView(skaters, League.ActiveLeague, showTeamLogo: false, playoffsStats: isPlayoffs);
            StatsListview.SetIsBounceEnabled(false);
            StatsListview.Press = ListView_ItemTapped;
			StatsListview.LongPress = PlayerLongPress;
            StatsListview.Build();
			playerStatsContainer.Children.Clear();
			playerStatsContainer.Children.Add(StatsListview);
		}

        /// <summary>
        /// The tapped row's text is its 1-based row number. For example, text "3" resolves to
        /// GetId(2), the third injured player.
        /// </summary>
        void ListView_ItemTapped2(object o)
        {
            int index = Convert.ToInt32(((IOnClick)o).Text);
            Controller.Push(new PlayerCard(League.GetPlayer(InjuredListview.GetId(index - 1)), hasToolBar: true));
        }

		/// <summary>
		/// The same row-number lookup as the tap handler, used for long presses on the stats list.
		/// </summary>
		void PlayerLongPress(object o)
		{
			int index = Convert.ToInt32(((IOnClick)o).Text) - 1;
			Controller.Push(new PlayerCard(League.GetPlayer(StatsListview.GetId(index)), hasToolBar: true));
		}

		void InjuryLongPress(object o)
		{
            int index = Convert.ToInt32(((IOnClick)o).Text) - 1;
            Controller.Push(new PlayerCard(League.GetPlayer(InjuredListview.GetId(index)), hasToolBar: true));
		}

		/// <summary>
		/// Long press on a standings row opens that team's card through the ids stored in rank
		/// order.
		/// </summary>
		void TeamLongPress(object o)
		{
			int index = Convert.ToInt32(((IOnClick)o).Text) - 1;
			Controller.Push(new TeamCard(League.GetTeam(TeamListview.GetId(index))));
		}

        void ListView_ItemTapped(object o)
        {
            int index = Convert.ToInt32(((IOnClick)o).Text);
            Controller.Push(new PlayerCard(League.GetPlayer(StatsListview.GetId(index - 1)), hasToolBar: true));
        }

		/// <summary>
		/// Division standings for ActiveTeam's division in the active league, sorted by points
		/// descending. PointSystem 0 uses seven columns. Any other value adds an OTW column and
		/// shows regulation wins in W.
		/// </summary>
		public void SetTeamStanding()
		{
			if (League.GameConfig.PointSystem == 0)
			{
                var information = new List<string[]>();
                var images02 = new List<string[]>();
                var ids = new List<int>();

				List<Team> teams = new List<Team>();
                if (League.ActiveLeague == LeagueId.Major)
				{
					teams = League.TeamList.Where(x => x.Division == ActiveTeam.Division).ToList().OrderByDescending(x => x.Stats.Points).ToList();
				}
				else
				{
					teams = League.MinorTeamList.Where(x => x.Division == ActiveTeam.Division).ToList().OrderByDescending(x => x.Stats.Points).ToList();
				}

				for (int i = 0; i < teams.Count(); i++)
				{
					Team team = teams[i];
					// This tests ActiveTeam, not each row's team: before the active team's first
					// game every row shows zeros.
					if (ActiveTeam.Stats.GamePlayed == 0)
					{
						information.Add(new string[] { (i + 1).ToString(), team.ShortCity, "0", "0", "0", "0", "0" });
					}
					else
					{
						information.Add(new string[] { (i + 1).ToString(), team.ShortCity, team.Stats.GamePlayed.ToString(), team.Stats.Win.ToString(), team.Stats.Loss.ToString(), team.Stats.OTL.ToString(), team.Stats.Points.ToString() });
					}
					images02.Add(new string[] { "", Controller.GetTeamLogo(team, ImageSize.Small), "", "", "", "", "" });
					ids.Add(team.ID);
				}

				var informations = new[] { "#", "TEAM", "GP", "W", "L", "OTL", "P" };
                TeamListview = new DataListView(information, informations, Theme.RowColor, Theme.AlternateRowColor)
                {
                    Width = new[] { Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat) }
                };
                TeamListview.TextAlignment = new [] { TextAlignment.Center, TextAlignment.Start , TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
                TeamListview.AddImages(images02);
				TeamListview.SetId(ids);
				TeamListview.HeaderBackgroundColor = Controller.GetSecondaryColor(ActiveTeam);
				TeamListview.HeaderTextColor = Color.White;
				TeamListview.LongPress = TeamLongPress;
				TeamListview.Press = ListView_ItemTapped1;
				TeamListview.SetInformations(new List<string>() { "Rank", "Team", "Games Played", "Wins", "Losses", "Overtime losses", "Points" });
				TeamListview.SetIsBounceEnabled(false);
				TeamListview.Build();
				teamStandingContainer.Children.Clear();
				teamStandingContainer.Children.Add(TeamListview);
			}
			else
			{
				var list00 = new List<string[]>();
				var images02 = new List<string[]>();
				var ids = new List<int>();

				List<Team> teams = new List<Team>();
				if (League.ActiveLeague == LeagueId.Major)
				{
					teams = League.TeamList.Where(x => x.Division == ActiveTeam.Division).ToList().OrderByDescending(x => x.Stats.Points).ToList();
				}
				else
				{
					teams = League.MinorTeamList.Where(x => x.Division == ActiveTeam.Division).ToList().OrderByDescending(x => x.Stats.Points).ToList();
				}

				for (int i = 0; i < teams.Count(); i++)
				{
					Team team = teams[i];
					// W shows Win - OTW. For example, 30 wins including 5 in overtime shows W 25
					// and OTW 5.
					list00.Add(new string[] { (i + 1).ToString(), team.ShortCity, team.Stats.GamePlayed.ToString(), (team.Stats.Win - team.Stats.OTW).ToString(), team.Stats.Loss.ToString(), team.Stats.OTW.ToString(), team.Stats.OTL.ToString(), team.Stats.Points.ToString() });
					images02.Add(new string[] { "", Controller.GetTeamLogo(team, ImageSize.Small), "", "", "", "", "", "" });
					ids.Add(team.ID);
				}

				var informations = new[] { "#", "TEAM", "GP", "W", "L", "OTW", "OTL", "P" };
				TeamListview = new DataListView(list00, informations, Theme.RowColor, Theme.AlternateRowColor)
				{
					Width = new[] { Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat) }
				};
                TeamListview.TextAlignment = new [] { TextAlignment.Center, TextAlignment.Start , TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
                TeamListview.AddImages(images02);
				TeamListview.SetId(ids);
				TeamListview.HeaderBackgroundColor = Controller.GetSecondaryColor(ActiveTeam);
				TeamListview.HeaderTextColor = Color.White;
				TeamListview.LongPress = TeamLongPress;
				TeamListview.Press = ListView_ItemTapped1;
				TeamListview.SetInformations(new List<string>() { "Rank", "Team", "Games Played", "Wins", "Losses", "Overtime wins", "Overtime losses", "Points" });
				TeamListview.SetIsBounceEnabled(false);
				TeamListview.Build();
				teamStandingContainer.Children.Clear();
				teamStandingContainer.Children.Add(TeamListview);
			}

			// In an expansion league during that one season, the freshly built standings are
			// removed and the block and its link are hidden.
			if (League.Expansion && League.Year == 2018)
			{
				teamStandingContainer.Children.Clear();
				blockTeamStanding.IsVisible = false;
				teamStandingViewMore.IsVisible = false;
			}
		}

		/// <summary>
		/// Tap on a standings row: the rank text minus one indexes the ids list, so rank 1 opens
		/// the top team's card.
		/// </summary>
		void ListView_ItemTapped1(object o)
		{
            int index = Convert.ToInt32(((IOnClick)o).Text) - 1;
            Controller.Push(new TeamCard(League.GetTeam(TeamListview.GetId(index))));
		}

		/// <summary>
		/// Two-column summary with no header row. Cap space appears only when the salary cap is
		/// enabled, so the row count is four or five.
		/// </summary>
		public void SetMyTeamContainer()
		{
			var informations = new List<string[]>();

			if (ActiveTeam.Stats.GamePlayed == 0)
			{
				// A team with no games shows a fixed zero record in place of Fiche.
				informations.Add(new string[] { " Record", "(0 - 0 - 0)" });
			}
			else
			{
				informations.Add(new string[] { " Record", ActiveTeam.Stats.Fiche + " " });
			}

			if (League.GameConfig.SalaryCap)
			{
				informations.Add(new string[] { " Cap space", Conv.ToString(UserTeam.CapSpace) + " " });
			}

            informations.Add(new string[] { " Contracts", UserTeam.NumberContract + "/" + League.MaxContract + " " });
            informations.Add(new string[] { " Status", UserTeam.Status + " " });
            informations.Add(new string[] { " Average age", UserTeam.AverageAge + " " });

            var listView = new DataListView(informations, null, Theme.RowColor, Theme.AlternateRowColor)
			{
                Width = new int[] { 100, 100 },
				TextAlignment = new [] { TextAlignment.Start, TextAlignment.End }
			};
            listView.SetIsBounceEnabled(false);
            listView.Build();
			myTeamContainer.Children.Clear();
			myTeamContainer.Children.Add(listView);
		}

		/// <summary>
		/// Rebuilds the horizontal quick-navigation badges from the labels that today's Day
		/// provides.
		/// </summary>
		void SetQuickNav()
		{
			layoutQuickNav.Children.Clear();
			string[] list = League.Today.GetQuickNaviguation();
            for (int i = 0; i < list.Length; i++)
            {
                // Declared inside the loop, so each touch lambda captures its own label, not the
                // last one.
                string s = list[i];

				Badge badge = new Badge();
				badge.CornerRadius = 12;
				badge.Text = s;
                badge.FontSize = 13;
				badge.SetPadding(new Thickness(10, 5));
				layoutQuickNav.Children.Add(badge);
				// Selecting a badge scrolls its row so the badge is at the start. This relies on
				// the badge sitting in a StackLayout directly inside a ScrollView.
				badge.OnSelectAction = () =>
				{
					((ScrollView)((StackLayout)badge.Parent).Parent).ScrollToAsync(badge, ScrollToPosition.Start, true);
				};

                // Dispatch is by exact label text, and a label that matches no branch does
                // nothing.
                badge.AddTouch(() =>
				{
					if (s == "CALENDAR")
					{
						Controller.Push(new Calendar());
					}

					else if (s == "SCOUTS")
					{
						Controller.Push(new View.Staff(1));
					}

					else if (s == "CAREER")
					{
						Controller.Push(new Career());
					}
					else if (s == "SEARCH")
					{
						Controller.Push(new Search());
					}
					else if (s == "ROSTER MOVE")
					{
						Controller.Push(new RosterMove());
					}
					else if (s == "CONTRACT")
					{
						Controller.Push(new Contract());
					}
					else if (s == "FREE AGENCY")
					{
						Controller.Push(new FreeAgency());
					}
					else if (s == "AWARDS")
					{
						Controller.Push(new Awards());
					}
                    else if (s == "LINEUP")
                    {
                        Controller.Push(new Lineup());
                    }
                    else if (s == "PLAYOFFS")
					{
                        Controller.Push(new Playoffs());
                    }
					else if (s == "PLAYOFFS STATS")
					{
						Controller.Push(new PlayerStats(1));
					}
					else if (s == "TRADE")
					{
						Controller.Push(new Trade());
					}
					else if (s == "TEAM STANDING")
					{
						Controller.Push(new TeamStanding());
					}
					else if (s == "PLAYER STATS")
					{
						Controller.Push(new PlayerStats(0));
					}
				});
			}
		}

		/// <summary>
		/// These handlers are passed to SimulationBottomSheet. The page itself reacts only to a
		/// stopped or paused simulation.
		/// </summary>
		void OnDaySimmed()
		{
		}

		void AddPlayoffsMatchup(object o)
		{
		}

		void IsSimming(bool simming)
		{
		}

		void RemovePlayoffs(object o)
		{
		}

		void NewYear()
		{
		}

		/// <summary>
		/// The rebuild touches views, so it is posted to the main thread.
		/// </summary>
		void OnSimulationStopped()
		{
			Device.BeginInvokeOnMainThread(() =>
			{
                Constructor();
			});
		}

		/// <summary>
		/// A pause refreshes the page exactly as a stop does.
		/// </summary>
		void OnSimulationPaused()
		{
			OnSimulationStopped();
		}

		/// <summary>
		/// Tapping a calendar cell opens the simulation sheet for that cell's day. Day is read when
		/// the tap happens, so it reflects the latest SetInfo.
		/// </summary>
		public override void SetGestures()
		{
			cal1.Tapped = async () =>
			{
				var bs = new SimulationBottomSheet(cal1.Day, OnDaySimmed, IsSimming, AddPlayoffsMatchup, RemovePlayoffs, NewYear, OnSimulationStopped, OnSimulationPaused);
				await PopupNavigation.Instance.PushAsync(bs.BuildDefault());
			};
			cal2.Tapped = async () =>
			{
                var bs = new SimulationBottomSheet(cal2.Day, OnDaySimmed, IsSimming, AddPlayoffsMatchup, RemovePlayoffs, NewYear, OnSimulationStopped, OnSimulationPaused);
                await PopupNavigation.Instance.PushAsync(bs.BuildDefault());
			};
			cal3.Tapped = async () =>
			{
                var bs = new SimulationBottomSheet(cal3.Day, OnDaySimmed, IsSimming, AddPlayoffsMatchup, RemovePlayoffs, NewYear, OnSimulationStopped, OnSimulationPaused);
                await PopupNavigation.Instance.PushAsync(bs.BuildDefault());
			};
			cal4.Tapped = async () =>
			{
                var bs = new SimulationBottomSheet(cal4.Day, OnDaySimmed, IsSimming, AddPlayoffsMatchup, RemovePlayoffs, NewYear, OnSimulationStopped, OnSimulationPaused);
                await PopupNavigation.Instance.PushAsync(bs.BuildDefault());
			};
			cal5.Tapped = async () =>
			{
				var bs = new SimulationBottomSheet(cal5.Day, OnDaySimmed, IsSimming, AddPlayoffsMatchup, RemovePlayoffs, NewYear, OnSimulationStopped, OnSimulationPaused);
				await PopupNavigation.Instance.PushAsync(bs.BuildDefault());
			};
			cal6.Tapped = async () =>
			{
				var bs = new SimulationBottomSheet(cal6.Day, OnDaySimmed, IsSimming, AddPlayoffsMatchup, RemovePlayoffs, NewYear, OnSimulationStopped, OnSimulationPaused);
				await PopupNavigation.Instance.PushAsync(bs.BuildDefault());
			};
			cal7.Tapped = async () =>
			{
                var bs = new SimulationBottomSheet(cal7.Day, OnDaySimmed, IsSimming, AddPlayoffsMatchup, RemovePlayoffs, NewYear, OnSimulationStopped, OnSimulationPaused);
                await PopupNavigation.Instance.PushAsync(bs.BuildDefault());
			};

			// Earlier press handlers are cleared before new ones are set, so repeated calls do not
			// stack handlers on the same view.
			LayoutFactory.ClearPressAndLongPress(teamBackgroundColor);
			LayoutFactory.SetPress(teamBackgroundColor, () =>
			{
                Controller.Push(new TeamCard(ActiveTeam));
            });
			playerStatsViewMore.OnClick = () =>
			{
				if (Playoff)
				{
					Controller.Push(new PlayerStats(1));
				}
				else
				{
					Controller.Push(new PlayerStats(0));
				}
			};
			teamStandingViewMore.OnClick = () =>
			{
				Controller.Push(new TeamStanding());
			};
			injuryViewMore.OnClick = () =>
			{
                Controller.Push(new InjuryReserve());
			};

			LayoutFactory.ClearPressAndLongPress(injuryViewMore);
			LayoutFactory.SetPress(injuryViewMore, () =>
			{
                Controller.Push(new InjuryReserve());
			});
			LayoutFactory.ClearPressAndLongPress(stkHigher);
			LayoutFactory.ClearPressAndLongPress(stkLower);
			// PlayoffSerie is read when the press happens, so these open the series teams from the
			// latest rebuild.
			LayoutFactory.SetPressAndLongPress(stkHigher, () =>
			{
				Controller.Push(new TeamCard(PlayoffSerie.Higher));
			});
			LayoutFactory.SetPressAndLongPress(stkLower, () =>
			{
				Controller.Push(new TeamCard(PlayoffSerie.Lower));
			});

			btnCareer.OnClick = () =>
			{
                Controller.Push(new Career());
			};
		}

		/// <summary>
		/// The league switch appears only when minor leagues are enabled. In the offseason it shows
		/// an error popup instead of switching.
		/// </summary>
		public override void SetToolbar()
		{
            if(League.GameConfig.MinorLeague)
            {
                InitToolbar();
                AddToolbarItem("League", "icrenew", () =>
                {
                    if (!League.Today.Offseason)
                    {
                        Controller.App.OnLeagueChanged();
                    }
                    else
                    {
                        PopupNavigation.Instance.PushAsync(new Notification("Minor League will be available on september 1st", NotificationType.Error));
                    }
                });

            }
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Rebuilds only when the day or the active league changed while the page was hidden.
            // Constructor is posted to the main thread and itself ends with SetGameController.
            if(DayId != League.Today.ID || LeagueId != Hockey_Legacy_2.Model.League.ActiveLeague)
            {
                OnSimulationStopped();
                SetColors();
                SetGameController();
            }

            // Runs the callback on the first appearance only, because it is cleared right after.
            if (OnAppearingAction != null)
            {
                OnAppearingAction();
                OnAppearingAction = null;
            }
        }
	}
}
