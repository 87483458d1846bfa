/*
 * Builds the player card page in code as a vertical scroll view holding a header 200 units high
 * and a padded column of section frames. The header grid puts the face image and a five-column row
 * (star shares 1:1:1:2:5) in the same cell, with a black stripe, a white stripe and two icons in
 * the last column. Sections follow in order: player info with three badges, injury, ratings, an ad
 * banner, a progression chart, awards, stats, jerseys and history, ending with a Block. Most
 * labels, images and containers are left empty here and kept in fields.
 */
using Plugin.LatestVersion;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microcharts.Forms;
using Microcharts;
using SkiaSharp;
using System.Net.NetworkInformation;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Plugin.Media.Abstractions;
using Plugin.Media;
using PCLStorage;

namespace LANTALIO.View
{
	public partial class PlayerCard : HLMPage
	{
		Hockey_Legacy_2.Model.Player player;
		HLMCore.Model.Manager manager;

		private ScrollView scrollView;
		private StackLayout xLayout;
		private StackLayout stkTop;
		private Grid gridHeader;
		private Grid gridTopRow;
		private StackLayout stkRow;
		private Image imgWatchList;
		private Image imgLogo;
		private Image imgFace;
		private StackLayout stkContent;
		private Frame framePlayerInfo;
		private Label lblName;
		private Image imgCountry;
		private Label lblDescription;
		private Label lblHeightWeight;
		private Label lblContract;
		private StackLayout separatorPlayerInfo;
		private Badge badgePotential;
		private Label lblPotentialDesc;
		private Badge badgeInjury;
		private Label lblInjuryDesc;
		private Badge badgeDiscipline;
		private Label lblDisciplineDesc;
		private Frame frameInjury;
		private Label lblInjury;
		private StackLayout stkInjury;
		private Frame frameRating;
		private Label lblRating;
		/// <summary>
		/// Overall, Offense and Defense receive only their captions here (OVR, OFF, DEF).
		/// </summary>
		private CircularProgressBar Overall;
		private CircularProgressBar Offense;
		private CircularProgressBar Defense;
		private Frame frameProgression;
		private Label lblProgression;
		private Label lblProgressOvr;
		private ChartView chartProgression;
		private Label lblProgressAge;
		private Frame frameAwards;
		private StackLayout stkAwardsHeader;
		private Label lblAwardsHeader;
		private StackLayout stkAwards;
		private Frame frameStats;
		private StackLayout stkStatsHeader;
		private Label lblStatsHeader;
		private Badge badgeSeason;
		private Badge badgePlayoffs;
		private Badge badgeInternational;
		private StackLayout stkStats;
		private Frame frameNumbers;
		private Label lblNumbers;
		private StackLayout stkNumbers;
		private Frame frameHistory;
		private Label lblHistory;
		private Badge lblViewTradeHistory;
		/// <summary>
		/// A Grid despite its name, with two columns that size to their content.
		/// </summary>
		private Grid stkHistory;

		public PlayerCard(Hockey_Legacy_2.Model.Player p, HLMCore.Model.Manager m)
		{
			BackgroundColor = Theme.ContentColor;
			// Every control field stays null until this builds the tree.
			InitializeComponent();
		}

		/// <summary>
		/// The face image is added to the header after the top row in the same cell, so it is drawn
		/// over the stripes.
		/// </summary>
		private void InitializeComponent()
		{
			scrollView = new ScrollView();
			xLayout = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };

			// Header
			stkTop = new StackLayout { Orientation = StackOrientation.Vertical, HeightRequest = 200, Spacing = 0 };
			gridHeader = new Grid();

			gridTopRow = new Grid { ColumnSpacing = 0 };
			Grid.SetColumn(gridTopRow, 0);
			Grid.SetRow(gridTopRow, 0);
			gridTopRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			gridTopRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			gridTopRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			gridTopRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
			gridTopRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
			gridTopRow.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

			stkRow = new StackLayout { BackgroundColor = Color.Black, HeightRequest = 200 };
			Grid.SetColumn(stkRow, 1);
			Grid.SetRow(stkRow, 0);
			gridTopRow.Children.Add(stkRow);

			var stkStripe = new StackLayout { BackgroundColor = Color.White, HeightRequest = 200 };
			Grid.SetColumn(stkStripe, 2);
			Grid.SetRow(stkStripe, 0);
			gridTopRow.Children.Add(stkStripe);

			var stkIcons = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness(10)
			};
			Grid.SetColumn(stkIcons, 4);
			imgWatchList = new Image { HeightRequest = 30, WidthRequest = 30, Aspect = Aspect.AspectFit };
			stkIcons.Children.Add(imgWatchList);
			imgLogo = new Image { HeightRequest = 30, WidthRequest = 30, Aspect = Aspect.AspectFit };
			stkIcons.Children.Add(imgLogo);
			gridTopRow.Children.Add(stkIcons);

			gridHeader.Children.Add(gridTopRow);

			imgFace = new Image
			{
				Source = "blankface.png",
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand
			};
			Grid.SetColumn(imgFace, 0);
			Grid.SetRow(imgFace, 0);
			gridHeader.Children.Add(imgFace);

			stkTop.Children.Add(gridHeader);
			xLayout.Children.Add(stkTop);

			// Content
			stkContent = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(15), Spacing = 20 };

			// Player info
			framePlayerInfo = new Frame { Margin = new Thickness(0), Padding = new Thickness(0), HasShadow = false, CornerRadius = 10 };
			var stkPlayerInfo = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10), Spacing = 0 };

			var stkName = new StackLayout { Orientation = StackOrientation.Horizontal };
			lblName = new Label
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = 22,
				VerticalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			stkName.Children.Add(lblName);
			imgCountry = new Image { Source = "", HeightRequest = 30, WidthRequest = 30, Aspect = Aspect.AspectFit };
			stkName.Children.Add(imgCountry);
			stkPlayerInfo.Children.Add(stkName);

			lblDescription = new Label { FontSize = 13 };
			stkPlayerInfo.Children.Add(lblDescription);
			lblHeightWeight = new Label { FontSize = 13, Margin = new Thickness(0, 0, 0, 10) };
			stkPlayerInfo.Children.Add(lblHeightWeight);
			lblContract = new Label { FontSize = 13 };
			stkPlayerInfo.Children.Add(lblContract);

			separatorPlayerInfo = new StackLayout
			{
				HeightRequest = 1,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0, 5, 0, 5)
			};
			stkPlayerInfo.Children.Add(separatorPlayerInfo);

			var stkBadges = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };

			var stkPotential = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
			badgePotential = new Badge { HorizontalOptions = LayoutOptions.CenterAndExpand };
			stkPotential.Children.Add(badgePotential);
			lblPotentialDesc = new Label
			{
				Text = "Potential",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Color.Gray
			};
			stkPotential.Children.Add(lblPotentialDesc);
			stkBadges.Children.Add(stkPotential);

			var stkInjuryResistance = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
			badgeInjury = new Badge { HorizontalOptions = LayoutOptions.CenterAndExpand };
			stkInjuryResistance.Children.Add(badgeInjury);
			lblInjuryDesc = new Label
			{
				Text = "Injury Resistance",
				FontSize = 11,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Color.Gray
			};
			stkInjuryResistance.Children.Add(lblInjuryDesc);
			stkBadges.Children.Add(stkInjuryResistance);

			var stkDiscipline = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
			badgeDiscipline = new Badge { HorizontalOptions = LayoutOptions.CenterAndExpand };
			stkDiscipline.Children.Add(badgeDiscipline);
			lblDisciplineDesc = new Label
			{
				Text = "Discipline",
				FontSize = 11,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Color.Gray
			};
			stkDiscipline.Children.Add(lblDisciplineDesc);
			stkBadges.Children.Add(stkDiscipline);

			stkPlayerInfo.Children.Add(stkBadges);
			framePlayerInfo.Content = stkPlayerInfo;
			stkContent.Children.Add(framePlayerInfo);

			// Injury
			frameInjury = new Frame { Margin = new Thickness(0), Padding = new Thickness(0), HasShadow = false, CornerRadius = 10 };
			var stkInjuryFrame = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10) };
			lblInjury = new Label { FontAttributes = FontAttributes.Bold, FontSize = 22, Text = "Injury" };
			stkInjuryFrame.Children.Add(lblInjury);
			stkInjury = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Spacing = 10,
				Padding = new Thickness(0),
				Margin = new Thickness(0)
			};
			stkInjuryFrame.Children.Add(stkInjury);
			frameInjury.Content = stkInjuryFrame;
			stkContent.Children.Add(frameInjury);

			// Rating
			frameRating = new Frame { Margin = new Thickness(0), Padding = new Thickness(0), HasShadow = false, CornerRadius = 10 };
			var stkRatingFrame = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10) };
			lblRating = new Label { FontAttributes = FontAttributes.Bold, FontSize = 22, Text = "Rating" };
			stkRatingFrame.Children.Add(lblRating);
			var stkRatings = new StackLayout { Orientation = StackOrientation.Horizontal };
			Overall = new CircularProgressBar { HorizontalOptions = LayoutOptions.CenterAndExpand };
			Overall.SetValue(CircularProgressBar.TextProperty, "OVR");
			stkRatings.Children.Add(Overall);
			Offense = new CircularProgressBar { HorizontalOptions = LayoutOptions.CenterAndExpand };
			Offense.SetValue(CircularProgressBar.TextProperty, "OFF");
			stkRatings.Children.Add(Offense);
			Defense = new CircularProgressBar { HorizontalOptions = LayoutOptions.CenterAndExpand };
			Defense.SetValue(CircularProgressBar.TextProperty, "DEF");
			stkRatings.Children.Add(Defense);
			stkRatingFrame.Children.Add(stkRatings);
			frameRating.Content = stkRatingFrame;
			stkContent.Children.Add(frameRating);

			// Ad banner
			var adBanner = new AdRenderer { Padding = new Thickness(-15) };
			stkContent.Children.Add(adBanner);

			// Progression
			frameProgression = new Frame { Margin = new Thickness(0), Padding = new Thickness(0), HasShadow = false, CornerRadius = 10 };
			var stkProgressionFrame = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10) };
			lblProgression = new Label { FontAttributes = FontAttributes.Bold, FontSize = 22, Text = "Progression" };
			stkProgressionFrame.Children.Add(lblProgression);
			lblProgressOvr = new Label
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				FontSize = 12,
				Text = "Overall"
			};
			stkProgressionFrame.Children.Add(lblProgressOvr);
			chartProgression = new ChartView { HeightRequest = 200, VerticalOptions = LayoutOptions.FillAndExpand };
			stkProgressionFrame.Children.Add(chartProgression);
			lblProgressAge = new Label
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				FontSize = 12,
				Text = "Age on September 1st"
			};
			stkProgressionFrame.Children.Add(lblProgressAge);
			frameProgression.Content = stkProgressionFrame;
			stkContent.Children.Add(frameProgression);

			// Awards
			frameAwards = new Frame
			{
				HasShadow = false,
				CornerRadius = 0,
				Padding = new Thickness(0),
				Margin = new Thickness(0),
				IsVisible = true
			};
			var stkAwardsFrame = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(0),
				Margin = new Thickness(0),
				Spacing = 0
			};
			stkAwardsHeader = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(5, 5, 5, 5) };
			lblAwardsHeader = new Label
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = 22,
				TextColor = Color.White,
				Text = "Awards",
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			stkAwardsHeader.Children.Add(lblAwardsHeader);
			stkAwardsFrame.Children.Add(stkAwardsHeader);
			var scrollAwards = new ScrollView { Orientation = ScrollOrientation.Horizontal };
			stkAwards = new StackLayout { Spacing = 0 };
			scrollAwards.Content = stkAwards;
			stkAwardsFrame.Children.Add(scrollAwards);
			frameAwards.Content = stkAwardsFrame;
			stkContent.Children.Add(frameAwards);

			// Stats
			frameStats = new Frame
			{
				HasShadow = false,
				CornerRadius = 0,
				Padding = new Thickness(0),
				Margin = new Thickness(0),
				IsVisible = true
			};
			var stkStatsFrame = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(0),
				Margin = new Thickness(0),
				Spacing = 0
			};
			stkStatsHeader = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(5, 5, 5, 5) };
			lblStatsHeader = new Label
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = 22,
				TextColor = Color.White,
				Text = "Stats",
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			stkStatsHeader.Children.Add(lblStatsHeader);
			badgeSeason = new Badge { VerticalOptions = LayoutOptions.CenterAndExpand };
			badgeSeason.SetValue(Badge.TextProperty, "Season");
			stkStatsHeader.Children.Add(badgeSeason);
			badgePlayoffs = new Badge { VerticalOptions = LayoutOptions.CenterAndExpand };
			badgePlayoffs.SetValue(Badge.TextProperty, "Playoffs");
			stkStatsHeader.Children.Add(badgePlayoffs);
			badgeInternational = new Badge { VerticalOptions = LayoutOptions.CenterAndExpand };
			badgeInternational.SetValue(Badge.TextProperty, "International");
			stkStatsHeader.Children.Add(badgeInternational);
			stkStatsFrame.Children.Add(stkStatsHeader);
			stkStats = new StackLayout();
			stkStatsFrame.Children.Add(stkStats);
			frameStats.Content = stkStatsFrame;
			stkContent.Children.Add(frameStats);

			// Jerseys
			frameNumbers = new Frame { Margin = new Thickness(0), Padding = new Thickness(0), HasShadow = false, CornerRadius = 10 };
			var stkNumbersFrame = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10) };
			lblNumbers = new Label { FontAttributes = FontAttributes.Bold, FontSize = 22, Text = "Jerseys" };
			stkNumbersFrame.Children.Add(lblNumbers);
			var scrollNumbers = new ScrollView { Orientation = ScrollOrientation.Horizontal };
			stkNumbers = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 20 };
			scrollNumbers.Content = stkNumbers;
			stkNumbersFrame.Children.Add(scrollNumbers);
			frameNumbers.Content = stkNumbersFrame;
			stkContent.Children.Add(frameNumbers);

			// History
			frameHistory = new Frame { Margin = new Thickness(0), Padding = new Thickness(0), HasShadow = false, CornerRadius = 10 };
			var stkHistoryFrame = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10) };
			var stkHistoryHeader = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
			lblHistory = new Label
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = 22,
				Text = "History",
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center
			};
			stkHistoryHeader.Children.Add(lblHistory);
			lblViewTradeHistory = new Badge { HorizontalOptions = LayoutOptions.End };
			lblViewTradeHistory.SetValue(Badge.TextProperty, "TRADE HISTORY");
			lblViewTradeHistory.SetValue(Badge.FontSizeProperty, 13d);
			lblViewTradeHistory.SetValue(Badge.CornerRadiusProperty, 12);
			lblViewTradeHistory.SetValue(Badge.PaddingProperty, new Thickness(10, 5));
			stkHistoryHeader.Children.Add(lblViewTradeHistory);
			stkHistoryFrame.Children.Add(stkHistoryHeader);
			stkHistory = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
			stkHistory.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			stkHistory.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			stkHistoryFrame.Children.Add(stkHistory);
			frameHistory.Content = stkHistoryFrame;
			stkContent.Children.Add(frameHistory);

			stkContent.Children.Add(new Block());

			xLayout.Children.Add(stkContent);
			scrollView.Content = xLayout;
			Content = scrollView;
		}

    }
}
