/*
 * Builds the detail page for one hockey player: header, bio and contract text, rating bars, a
 * career-overall line chart and colours drawn from the theme and the player's team. The
 * constructor picks the team that supplies the colours. For a retired player that is the club
 * where he played the most major-league regular-season games. It then picks the first stats tab
 * from which kinds of stats exist and fills each section in turn. The game-controller setup maps
 * one button to the watch list, the left stick to scrolling and two navigation rows to the tab
 * badges and the trade-history label.
 */
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Microcharts;

using SkiaSharp;

using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PlayerCard : HLMPage
	{
		public PlayerCard(Hockey_Legacy_2.Model.Player player, bool hasToolBar = true) : base(true)
		{
			Player = player;
			HasToolBar = hasToolBar;
			// Start with the player's current club; for retired players this is replaced below.
			Team = Hockey_Legacy_2.Model.League.GetTeam(Player.TeamID);

			InitializeComponent();

			if (Player.Retired)
			{
				// Only major-league regular seasons with at least one game count toward the club a
				// retired player is shown with.
				var stats = Player.CareerStats.Where(x => x.Type == HLMCore.Model.StatType.Season && x.League == Hockey_Legacy_2.Enumerable.LeagueId.Major && x.GamePlayed > 0).ToList();
				if (stats.Count > 0)
				{
					var teamList = new List<int[]>();
					foreach (var stat in stats)
					{
						var gp = stat.GamePlayed;
						// Each entry is a {teamId, totalGames} pair, so split seasons with one
						// club add up: seasons of 40 games for club 3, 82 for club 5 and 60 for
						// club 3 give club 3 = 100 and club 5 = 82.
						if (teamList.Count(x => x[0] == stat.Team) == 0) teamList.Add(new[] { stat.Team, stat.GamePlayed });
						else teamList.First(x => x[0] == stat.Team)[1] += gp;
					}

					int mostPlayed = teamList.Max(x => x[1]);

					// On a tie in games played, the club that appears first in the career stats
					// wins.
					int teamId = teamList.FirstOrDefault(x => x[1] == mostPlayed)[0];

                    Team = Hockey_Legacy_2.Model.League.GetTeam(teamId);
				}
			}

			Render();

			var regularSeasonCheck = Player.CareerStats.Count(x => x.Type == HLMCore.Model.StatType.Season && x.GamePlayed > 0);
			var playoffsCheck = Player.CareerStats.Count(x => x.Type == HLMCore.Model.StatType.Playoffs && x.GamePlayed > 0);
			var internationalsCheck = Player.CareerStats.Count(x => (x.Type == HLMCore.Model.StatType.WorldJuniors || x.Type == HLMCore.Model.StatType.WorldCup) && x.GamePlayed > 0);

			// Regular season is the default tab whenever it has games, and also when the player
			// has no games of any kind; playoffs come next, then international play.
			if (regularSeasonCheck > 0 || (playoffsCheck == 0 && internationalsCheck == 0))
			{
				badgeSeason.SetActive(true);
				SetSeasonStats(new List<HLMCore.Model.StatType>() { HLMCore.Model.StatType.Season });
			}
			else if (playoffsCheck > 0)
			{
				badgePlayoffs.SetActive(true);
				SetSeasonStats(new List<HLMCore.Model.StatType>() { HLMCore.Model.StatType.Playoffs });
			}
			else
			{
				badgeInternational.SetActive(true);
				SetSeasonStats(new List<HLMCore.Model.StatType>() { HLMCore.Model.StatType.WorldJuniors, HLMCore.Model.StatType.WorldCup });
			}
            
			// These sections are filled after Render and after the tab choice, and the Team chosen
			// above is already set.
			SetProgression();
			SetAwards();
			SetHistory();
			SetInjuries();
			SetJerseys();
            // Scroll back to the top without animation once every section is filled; the returned
            // task is not awaited.
            scrollView.ScrollToAsync(0, 0, false);
        }

		private Hockey_Legacy_2.Model.Player Player { get; set; }
		private Hockey_Legacy_2.Model.Team Team { get; set; }
		private DataListView Listview { get; set; }
		public Action OnDisappearAction { get; set; }

		private bool HasToolBar { get; set; }

		private void SetGameController()
		{

			GameControllerArray.ClearActive();
			GameControllerArray.ClearRows();

			// Button X passes whether the player is already on the watch list.
			ButtonX = () => SetOnWatchList(Hockey_Legacy_2.Model.League.WatchList.Count(x => x.ID == Player.ID) > 0);

			LeftThumbStick = (x, y) =>
			{
				// A mostly horizontal push (|x| of at least 0.5) scrolls the stats table sideways;
				// anything weaker scrolls the whole page vertically.
				if (Math.Abs(x) >= 0.5f)
				{
					LayoutFactory.ScrollViewScrollX(Listview, stkStats, x);
				}
				else
					LayoutFactory.ScrollViewScroll(scrollView, xLayout, y);
			};

			GameControllerArray.ScrollView = scrollView;
			// The first row holds the three stat-tab badges in the same order as the selection
			// below; the second row holds only the trade-history label.
			GameControllerArray.AddRow(new List<IGameController>() { badgeSeason, badgePlayoffs, badgeInternational });
			GameControllerArray.AddRow(new List<IGameController>() { lblViewTradeHistory });

			// Starting focus goes to whichever stats tab the constructor activated.
			if (badgeSeason.Active)
				GameControllerArray.SetActive(0, 0);
			else if (badgePlayoffs.Active)
				GameControllerArray.SetActive(1, 0);
			else
				GameControllerArray.SetActive(2, 0);
		}

		public override void SetColors()
		{
			xLayout.BackgroundColor = Theme.ContentColor;
			scrollView.BackgroundColor = Controller.Theme.ContentColor;
			lblName.TextColor = Theme.MainTextColor;
			lblDescription.TextColor = Theme.LightTextColor;
			lblHeightWeight.TextColor = Theme.LightTextColor;
			lblContract.TextColor = Theme.LightTextColor;
			separatorPlayerInfo.BackgroundColor = Theme.SeparatorColor;

			lblInjury.TextColor = Theme.MainTextColor;

			lblRating.TextColor = Theme.MainTextColor;

			lblProgression.TextColor = Theme.MainTextColor;
			lblHistory.TextColor = Theme.MainTextColor;
            lblNumbers.TextColor = Theme.MainTextColor;

            lblProgressAge.TextColor = Theme.LightTextColor;
            lblProgressOvr.TextColor = Theme.LightTextColor;

			// The trade-history button takes the team's primary colour, and its text colour is
			// derived from that background so it stays readable.
			lblViewTradeHistory.BackgroundColor = Controller.GetPrimaryColor(Team);
			lblViewTradeHistory.TextColor = Controller.GetTextColor(lblViewTradeHistory.BackgroundColor);

			var teamPrimaryColor = Controller.GetPrimaryColor(Team);
			var teamSecondaryColor = Controller.GetSecondaryColor(Team);

			stkStatsHeader.BackgroundColor = Controller.SecondaryColorFromBackground(Team, Theme.ContentColor);
			lblStatsHeader.TextColor = Controller.GetTextColor(stkStatsHeader.BackgroundColor);

			stkAwardsHeader.BackgroundColor = Controller.SecondaryColorFromBackground(Team, Theme.ContentColor);
			lblAwardsHeader.TextColor = Controller.GetTextColor(stkAwardsHeader.BackgroundColor);

			gridTopRow.BackgroundColor = teamPrimaryColor;
			// When a team's primary and secondary colours are the same, the complementary colour
			// is used so the row stands apart from the top row.
			stkRow.BackgroundColor = teamPrimaryColor == teamSecondaryColor ? Controller.GetComplementaryColor(Team) : teamSecondaryColor;

			framePlayerInfo.BorderColor = Theme.SeparatorColor;
			framePlayerInfo.BackgroundColor = Theme.ItemColor;

			frameInjury.BorderColor = Theme.SeparatorColor;
			frameInjury.BackgroundColor = Theme.ItemColor;

			frameNumbers.BorderColor = Theme.SeparatorColor;
			frameNumbers.BackgroundColor = Theme.ItemColor;

			frameRating.BorderColor = Theme.SeparatorColor;
			frameRating.BackgroundColor = Theme.ItemColor;

			frameProgression.BorderColor = Theme.SeparatorColor;
			frameProgression.BackgroundColor = Theme.ItemColor;

			frameAwards.BorderColor = Theme.SeparatorColor;
			frameAwards.BackgroundColor = Theme.ItemColor;

			frameStats.BorderColor = Theme.SeparatorColor;
			frameStats.BackgroundColor = Theme.ItemColor;

			frameAwards.BorderColor = Theme.SeparatorColor;
			frameAwards.BackgroundColor = Theme.ItemColor;

			frameHistory.BorderColor = Theme.SeparatorColor;
			frameHistory.BackgroundColor = Theme.ItemColor;

			stkStats.BackgroundColor = Theme.ContentColor;
			stkAwards.BackgroundColor = Theme.ContentColor;

			// The roster's own face image is used only when a face path is set and the file exists
			// on disk. Otherwise a face from the fake face pack in the documents folder is used,
			// if that pack is loaded and the player has a face id. With neither, the image is left
			// unchanged.
			if (Player.FacePath != "" && System.IO.File.Exists(Hockey_Legacy_2.Model.League.ActiveRoster.RootPath + Hockey_Legacy_2.Model.League.ActiveRoster.GetFace(Player.GetFaceId(), true)))
			{
				imgFace.Source = Hockey_Legacy_2.Model.League.ActiveRoster.RootPath + Hockey_Legacy_2.Model.League.ActiveRoster.GetFace(Player.GetFaceId(), true);
				imgFace.HeightRequest = 100;
				imgFace.WidthRequest = 100;
				imgFace.Aspect = Aspect.Fill;
			}
			else if (Hockey_Legacy_2.Model.League.FakeFacePack != null && !string.IsNullOrEmpty(Player.FaceId))
			{
				imgFace.Source = (Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/Facepack/fakefacepack" + "/" + Player.FaceId);
				imgFace.HeightRequest = 100;
				imgFace.WidthRequest = 100;
				imgFace.Aspect = Aspect.Fill;
			}
		}

		public override void SetText()
		{
			Title = $"{Player.FirstName} {Player.LastName}";
			Controller.SetTitle(Title);

			lblPotentialDesc.FontSize = Controller.Theme.TextSize;
			lblInjuryDesc.FontSize = Controller.Theme.TextSize;
			lblDisciplineDesc.FontSize = Controller.Theme.TextSize;

			lblName.Text = $"{Player.FirstName} {Player.LastName}";
			lblDescription.Text = Player.Position.ToString() +
				$" | {Controller.GetString(Player.Handed)}" +
				$" | Age: {Player.Age} ({Player.Birthday.Year}-{Player.Birthday.Month}-{Player.Birthday.Day})" +
				$" | {Controller.GetString(Player.PlayerType)}" +
				$" | {Controller.SplitCap(Player.Role.ToString())}";

            lblHeightWeight.Text = $"Height: {Player.GetHeight(Hockey_Legacy_2.Model.League.GameConfig.ImperialSystem)} | Weight: {Player.GetWeight(Hockey_Legacy_2.Model.League.GameConfig.ImperialSystem)}";

			if (Player.Retired)
			{
				// Retirement wins over any contract data the player may still hold.
				lblContract.Text = "Retired at " + Player.RetirementAge + " years old";
			}
			else if (Player.Contract == null || Player.Contract.IsExpired || Player.Contract.Salary == 0)
			{
				lblContract.Text = "No contract";
			}
			else
			{
				lblContract.Text = Player.Contract.ToString();
				if (Player.Contract.Extension != null) lblContract.Text += Environment.NewLine + Player.Contract.Extension;
			}
            
			badgePotential.BackgroundColor = Controller.GetColor(Player.Motivation);
			badgePotential.TextColor = Color.White;
            badgePotential.Text = Player.GetPotentialString();

			// The injury resistance value is cast to the motivation enum and shifted up one
			// member, so a resistance of 0 shows as the member whose underlying value is 1.
			badgeInjury.BackgroundColor = Controller.GetColor((Hockey_Legacy_2.Enumerable.Motivation)Player.GetInjuryResistance() + 1);
            badgeInjury.Text = ((Hockey_Legacy_2.Enumerable.Motivation)Player.GetInjuryResistance() + 1).ToString();
			badgeInjury.TextColor = Color.White;

			badgeDiscipline.BackgroundColor = Controller.GetColor(Player.Discipline);
			badgeDiscipline.Text = Player.Discipline.ToString();
			badgeDiscipline.TextColor = Color.White;

			// Goalies have no offense or defense split, so only the overall bar stays visible.
			if (Player.Position == Hockey_Legacy_2.Enumerable.Position.G)
            {
                Offense.IsVisible = false;
                Defense.IsVisible = false;
            }

            // Ratings are on a 0–100 scale, so an overall of 85 fills 0.85 of the bar.
            Overall.Percent = (float)Player.Overall / 100f;
            Offense.Percent = (float)Player.Offense / 100f;
            Defense.Percent = (float)Player.Defense / 100f;

            Overall.Number = Player.Overall.ToString();
            Offense.Number = Player.Offense.ToString();
            Defense.Number = Player.Defense.ToString();
        }

        private void SetProgression()
        {
			var overallHistory = Player.OverallHistory.ToList();
			// The current overall is appended so the chart's last point is the present rating.
			overallHistory.Add(Player.Overall);
			var entries = new List<ChartEntry>()
			{
			};

			var minDate = new DateTime(1, 1, 1);

			var bday = Player.Birthday;

			// The age span runs from the birthday to September 1 of the retirement year (birth
			// year plus retirement age) or of the current league year.
			var ts = (new DateTime(Player.Retired ? Player.Birthday.Year + Player.RetirementAge : Hockey_Legacy_2.Model.League.Year, 9, 1) - bday);

			// Adding the span to year 1 gives a year one higher than the age in whole years. For a
			// player 25 years and some months old with 5 ratings, this gives 26 − 5 = 21, so the
			// points are labelled 21 to 25 and the last one matches the current age.
			var cumulAge = (minDate + ts).Year - overallHistory.Count;

			foreach (var ovr in overallHistory)
			{
				var entry = new ChartEntry(ovr)
				{
					Label = $"{cumulAge:00}",
					ValueLabel = ovr.ToString(),
					Color = SKColor.Parse(GetColorFromOverall(ovr).ToHex()),
				};
				entries.Add(entry);
				cumulAge++;
				// Labels wrap from 99 back to 00 so they stay at two digits.
				if (cumulAge == 100) cumulAge = 0;
			}

			var display_info = DeviceDisplay.MainDisplayInfo;
			double density = display_info.Density;
			var chart = new LineChart()
			{
				Entries = entries,
				LineMode = LineMode.Straight,
				MaxValue = 100,
				MinValue = Math.Min(60, overallHistory.Min()),
				LabelOrientation = Orientation.Vertical,
				LabelTextSize = (float)density * (overallHistory.Count > 12 ? 10 : 15),
				ValueLabelOrientation = Orientation.Vertical,
			};

			chartProgression.Chart = chart;
			// The chart background is set to the item colour so it blends with its frame.
			chartProgression.Chart.BackgroundColor = SKColor.Parse(Theme.ItemColor.ToHex());
 		}

		private Color GetColorFromOverall(int ovr)
		{
			// Thresholds are checked from highest down, so 95 maps to Elite, 88 and 82 to Medium,
			// 75 to Low and 69 to Poor.
			if (ovr >= 92)
				return Controller.GetColor(Hockey_Legacy_2.Enumerable.Motivation.Elite);
			else if (ovr >= 86)
				return Controller.GetColor(Hockey_Legacy_2.Enumerable.Motivation.Medium);
			else if (ovr >= 80)
				return Controller.GetColor(Hockey_Legacy_2.Enumerable.Motivation.Medium);
			else if (ovr >= 70)
				return Controller.GetColor(Hockey_Legacy_2.Enumerable.Motivation.Low);

			return Controller.GetColor(Hockey_Legacy_2.Enumerable.Motivation.Poor);
		}
	}
}
