/*
 * Builds the rookie page's view tree in code: a scroll view over a header grid, where flag, face
 * and watch-list icon overlap in one cell, then a padded body of framed sections for player info
 * with five tier bars, an ad, a scouting report, career stats and history. Report fields start
 * with placeholder text that names the tier unlocking them.
 */
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Xamarin.Forms;

namespace LANTALIO.View
{
    public partial class RookieCard : HLMPage
    {
        // The views InitializeComponent below builds and assigns.
        private Badge badgeDiscipline;
        private Badge badgeInjury;
        private Badge badgeMotivation;
        private Frame frameHistory;
        private Frame frameInfo;
        private Frame frameScout;
        private Frame frameStats;
        private Grid gridHeader;
        private Image imgFace;
        private Image imgFlag;
        private Image imgSeason;
        private Image imgWatchList;
        private Label lblDefense;
        private Label lblDefenseUnlock;
        private Label lblDescription;
        private Label lblDiscipline;
        private Label lblDisciplineUnlock;
        private Label lblHanded;
        private Label lblHandedUnlock;
        private Label lblHeightWeight;
        private Label lblHistory;
        private Label lblInfoHelp;
        private Label lblInjury;
        private Label lblInjuryUnlock;
        private Label lblMotivation;
        private Label lblMotivationUnlock;
        private Label lblName;
        private Label lblOffense;
        private Label lblOffenseUnlock;
        private Label lblPlayertype;
        private Label lblPlayertypeUnlock;
        private Label lblProjected;
        private Label lblProjectedUnlock;
        private Label lblScout;
        private Label lblScouted;
        private Label lblStatsHeader;
        private Label lblTier1;
        private Label lblTier2;
        private Label lblTier3;
        private Label lblTier4;
        private Label lblTier5;
        /// <summary>
        /// A Grid despite its prefix, with two auto-width columns and no rows defined.
        /// </summary>
        private Grid stkHistory;
        private StackLayout stkStats;
        private StackLayout stkStatsHeader;
        /// <summary>
        /// This and the next four are empty 5-unit-high bars below the tier labels.
        /// </summary>
        private StackLayout stkTier1;
        private StackLayout stkTier2;
        private StackLayout stkTier3;
        private StackLayout stkTier4;
        private StackLayout stkTier5;
        private StackLayout stkTop;
        private ScrollView sv;
        private StackLayout xLayout;

        /// <summary>
        /// Children are added in top-to-bottom display order. The scouting grid has no explicit
        /// definitions, so its SetRow and SetColumn calls give a three-by-two layout.
        /// </summary>
        private void InitializeComponent()
        {
            sv = new ScrollView();
            xLayout = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };

            // Header
            stkTop = new StackLayout { Orientation = StackOrientation.Vertical, HeightRequest = 200, Spacing = 0 };
            gridHeader = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            gridHeader.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            imgFlag = new Image { Aspect = Aspect.AspectFill };
            Grid.SetColumn(imgFlag, 0);
            Grid.SetRow(imgFlag, 0);
            gridHeader.Children.Add(imgFlag);

            imgFace = new Image
            {
                Source = "blankface.png",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(imgFace, 0);
            Grid.SetRow(imgFace, 0);
            gridHeader.Children.Add(imgFace);

            var stkWatchList = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(10)
            };
            Grid.SetColumn(stkWatchList, 0);
            imgWatchList = new Image { HeightRequest = 30, WidthRequest = 30, Aspect = Aspect.AspectFit };
            stkWatchList.Children.Add(imgWatchList);
            gridHeader.Children.Add(stkWatchList);

            stkTop.Children.Add(gridHeader);
            xLayout.Children.Add(stkTop);

            var stkBody = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(15), Spacing = 20 };

            // Player information
            frameInfo = new Frame { Margin = new Thickness(0), Padding = new Thickness(0), HasShadow = false, CornerRadius = 10 };
            var stkInfo = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10), Spacing = 0 };

            var stkName = new StackLayout { Orientation = StackOrientation.Horizontal };
            lblName = new Label { FontAttributes = FontAttributes.Bold, FontSize = 22 };
            stkName.Children.Add(lblName);
            stkInfo.Children.Add(stkName);

            lblDescription = new Label { FontSize = 13 };
            stkInfo.Children.Add(lblDescription);

            lblHeightWeight = new Label { FontSize = 13, Margin = new Thickness(0, 0, 0, 15) };
            stkInfo.Children.Add(lblHeightWeight);

            lblScouted = new Label { FontSize = 13, Text = "Not scouted", Margin = new Thickness(0, 0, 0, 5) };
            stkInfo.Children.Add(lblScouted);

            // Scouting tiers
            var stkTiers = new StackLayout { Orientation = StackOrientation.Horizontal };

            var stkTierBlock1 = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
            lblTier1 = new Label { Text = "Tier 1", FontSize = 13 };
            stkTierBlock1.Children.Add(lblTier1);
            stkTier1 = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 5 };
            stkTierBlock1.Children.Add(stkTier1);
            stkTiers.Children.Add(stkTierBlock1);

            var stkTierBlock2 = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
            lblTier2 = new Label { Text = "Tier 2", FontSize = 13 };
            stkTierBlock2.Children.Add(lblTier2);
            stkTier2 = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 5 };
            stkTierBlock2.Children.Add(stkTier2);
            stkTiers.Children.Add(stkTierBlock2);

            var stkTierBlock3 = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
            lblTier3 = new Label { Text = "Tier 3", FontSize = 13 };
            stkTierBlock3.Children.Add(lblTier3);
            stkTier3 = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 5 };
            stkTierBlock3.Children.Add(stkTier3);
            stkTiers.Children.Add(stkTierBlock3);

            var stkTierBlock4 = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
            lblTier4 = new Label { Text = "Tier 4", FontSize = 13 };
            stkTierBlock4.Children.Add(lblTier4);
            stkTier4 = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 5 };
            stkTierBlock4.Children.Add(stkTier4);
            stkTiers.Children.Add(stkTierBlock4);

            var stkTierBlock5 = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
            lblTier5 = new Label { Text = "Tier 5", FontSize = 13 };
            stkTierBlock5.Children.Add(lblTier5);
            stkTier5 = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 5 };
            stkTierBlock5.Children.Add(stkTier5);
            stkTiers.Children.Add(stkTierBlock5);

            stkInfo.Children.Add(stkTiers);

            lblInfoHelp = new Label
            {
                Text = "The more you scout a prospect, the higher the tier is unlocked",
                FontSize = 11,
                Margin = new Thickness(0, 5, 0, 5)
            };
            stkInfo.Children.Add(lblInfoHelp);

            frameInfo.Content = stkInfo;
            stkBody.Children.Add(frameInfo);

            // Advert
            var adBanner = new AdRenderer { Padding = new Thickness(-15) };
            stkBody.Children.Add(adBanner);

            // Scouting report
            frameScout = new Frame { Margin = new Thickness(0), Padding = new Thickness(0), HasShadow = false, CornerRadius = 10 };
            var stkScout = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10) };

            lblScout = new Label { FontAttributes = FontAttributes.Bold, FontSize = 22, Text = "Scouting Report" };
            stkScout.Children.Add(lblScout);

            var gridScout = new Grid();

            var stkHanded = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 10)
            };
            Grid.SetColumn(stkHanded, 0);
            Grid.SetRow(stkHanded, 0);
            lblHanded = new Label { Text = "Handed: ???", FontSize = 13, HorizontalTextAlignment = TextAlignment.Start };
            stkHanded.Children.Add(lblHanded);
            lblHandedUnlock = new Label { Text = "Unlock at tier 1", FontSize = 10, HorizontalTextAlignment = TextAlignment.Start };
            stkHanded.Children.Add(lblHandedUnlock);
            gridScout.Children.Add(stkHanded);

            var stkPlayertype = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 10)
            };
            Grid.SetColumn(stkPlayertype, 1);
            Grid.SetRow(stkPlayertype, 0);
            lblPlayertype = new Label { Text = "PlayerType: ???", FontSize = 13, HorizontalTextAlignment = TextAlignment.Start };
            stkPlayertype.Children.Add(lblPlayertype);
            lblPlayertypeUnlock = new Label { Text = "Unlock at tier 1", FontSize = 10, HorizontalTextAlignment = TextAlignment.Start };
            stkPlayertype.Children.Add(lblPlayertypeUnlock);
            gridScout.Children.Add(stkPlayertype);

            var stkOffense = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 10)
            };
            Grid.SetColumn(stkOffense, 0);
            Grid.SetRow(stkOffense, 1);
            lblOffense = new Label { Text = "Offense: ???", FontSize = 13, HorizontalTextAlignment = TextAlignment.Start };
            stkOffense.Children.Add(lblOffense);
            lblOffenseUnlock = new Label { Text = "Unlock at tier 2", FontSize = 10, HorizontalTextAlignment = TextAlignment.Start };
            stkOffense.Children.Add(lblOffenseUnlock);
            gridScout.Children.Add(stkOffense);

            var stkDefense = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 10)
            };
            Grid.SetColumn(stkDefense, 1);
            Grid.SetRow(stkDefense, 1);
            lblDefense = new Label { Text = "Defense: ???", FontSize = 13, HorizontalTextAlignment = TextAlignment.Start };
            stkDefense.Children.Add(lblDefense);
            lblDefenseUnlock = new Label { Text = "Unlock at tier 2", FontSize = 10, HorizontalTextAlignment = TextAlignment.Start };
            stkDefense.Children.Add(lblDefenseUnlock);
            gridScout.Children.Add(stkDefense);

            var stkMotivationRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 10)
            };
            Grid.SetColumn(stkMotivationRow, 0);
            Grid.SetRow(stkMotivationRow, 2);
            var stkMotivation = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
            lblMotivation = new Label
            {
                Text = "Motivation: ",
                FontSize = 13,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            stkMotivation.Children.Add(lblMotivation);
            lblMotivationUnlock = new Label { Text = "Unlock at tier 3", FontSize = 10, HorizontalTextAlignment = TextAlignment.Start };
            stkMotivation.Children.Add(lblMotivationUnlock);
            stkMotivationRow.Children.Add(stkMotivation);
            badgeMotivation = new Badge();
            stkMotivationRow.Children.Add(badgeMotivation);
            gridScout.Children.Add(stkMotivationRow);

            var stkDisciplineRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 10)
            };
            Grid.SetColumn(stkDisciplineRow, 1);
            Grid.SetRow(stkDisciplineRow, 2);
            var stkDiscipline = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
            lblDiscipline = new Label
            {
                Text = "Discipline: ",
                FontSize = 13,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            stkDiscipline.Children.Add(lblDiscipline);
            lblDisciplineUnlock = new Label { Text = "Unlock at tier 3", FontSize = 10, HorizontalTextAlignment = TextAlignment.Start };
            stkDiscipline.Children.Add(lblDisciplineUnlock);
            stkDisciplineRow.Children.Add(stkDiscipline);
            badgeDiscipline = new Badge();
            stkDisciplineRow.Children.Add(badgeDiscipline);
            gridScout.Children.Add(stkDisciplineRow);

            stkScout.Children.Add(gridScout);

            var stkInjuryRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 10)
            };
            var stkInjury = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
            lblInjury = new Label
            {
                Text = "Injury Resistance: ",
                FontSize = 13,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            stkInjury.Children.Add(lblInjury);
            lblInjuryUnlock = new Label { Text = "Unlock at tier 4", FontSize = 10, HorizontalTextAlignment = TextAlignment.Start };
            stkInjury.Children.Add(lblInjuryUnlock);
            stkInjuryRow.Children.Add(stkInjury);
            badgeInjury = new Badge();
            stkInjuryRow.Children.Add(badgeInjury);
            stkScout.Children.Add(stkInjuryRow);

            var stkProjected = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 10)
            };
            lblProjected = new Label { Text = "Projected Overall: ???", FontSize = 13, HorizontalTextAlignment = TextAlignment.Start };
            stkProjected.Children.Add(lblProjected);
            lblProjectedUnlock = new Label { Text = "Unlock at tier 5", FontSize = 10, HorizontalTextAlignment = TextAlignment.Start };
            stkProjected.Children.Add(lblProjectedUnlock);
            stkScout.Children.Add(stkProjected);

            frameScout.Content = stkScout;
            stkBody.Children.Add(frameScout);

            // Career stats
            frameStats = new Frame
            {
                HasShadow = false,
                CornerRadius = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                IsVisible = true
            };
            var stkStatsContent = new StackLayout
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
                Text = "Career Stats",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stkStatsHeader.Children.Add(lblStatsHeader);
            imgSeason = new Image
            {
                Source = "icfilter.png",
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                IsVisible = false
            };
            stkStatsHeader.Children.Add(imgSeason);
            stkStatsContent.Children.Add(stkStatsHeader);

            stkStats = new StackLayout();
            stkStatsContent.Children.Add(stkStats);

            frameStats.Content = stkStatsContent;
            stkBody.Children.Add(frameStats);

            // History
            frameHistory = new Frame { Margin = new Thickness(0), Padding = new Thickness(0), HasShadow = false, CornerRadius = 10 };
            var stkHistoryContent = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10) };

            lblHistory = new Label { FontAttributes = FontAttributes.Bold, FontSize = 22, Text = "History" };
            stkHistoryContent.Children.Add(lblHistory);

            stkHistory = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            stkHistory.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            stkHistory.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            stkHistoryContent.Children.Add(stkHistory);

            frameHistory.Content = stkHistoryContent;
            stkBody.Children.Add(frameHistory);

            var blockFooter = new Block();
            stkBody.Children.Add(blockFooter);

            xLayout.Children.Add(stkBody);
            sv.Content = xLayout;
            Content = sv;
        }
    }
}
