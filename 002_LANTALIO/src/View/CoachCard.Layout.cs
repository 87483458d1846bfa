/*
 * Builds the coach card page in code. A header grid overlays a face image on coloured strips and a
 * logo. Below it, a padded body stacks the info, rating, ad, awards, stats, history and contract
 * sections, all inside one scroll view that becomes the page content. Fields keep the labels,
 * images, bars and buttons so other parts of the partial class can fill them later. The contract
 * frame, picker, profile button and send-offer button all start hidden.
 */
using LANTALIO.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    public partial class CoachCard : Visual.HLMPage
    {
        private ScrollView sv;
        private StackLayout xLayout;
        private StackLayout stkTop;
        private Grid gridHeader;
        private Grid gridTopRow;
        private StackLayout stkRow;
        private Image imgLogo;
        private Image imgFace;
        private Frame frameInfo;
        private Label lblName;
        private Image imgCountry;
        private Label lblDescription;
        private CustomButton btnPlayerProfile;
        private Frame frameRating;
        private Label lblRating;
        /// <summary>
        /// Six rating bars shown in two rows of three, each labelled by CreateRatingBar.
        /// </summary>
        private CircularProgressBar Offense;
        private CircularProgressBar Defense;
        private CircularProgressBar Goaltending;
        private CircularProgressBar PowerPlay;
        private CircularProgressBar PenaltyKill;
        private CircularProgressBar Development;
        private Frame frameAwards;
        private Label lblAwards;
        private Grid gridAward;
        private Label lblLegacy;
        private Label descLegacy;
        private Label lblPreseident;
        private Label descPresident;
        private Label lblCoachOfYear;
        private Label descCoachOfYear;
        private Frame frameStats;
        private StackLayout stkStatsHeader;
        private Label lblStatsHeader;
        private StackLayout stkStats;
        private Frame frameHistory;
        private Label lblHistory;
        /// <summary>
        /// Despite its name, this is a Grid with two auto-width columns, not a StackLayout.
        /// </summary>
        private Grid stkHistory;
        private Frame frameContract;
        private Picker picker;
        private Label lblOffer;
        private Label lblContractAsk;
        private CustomButton btnYearMinus;
        private Label lblYear;
        private CustomButton btnYearPlus;
        private CustomButton btnSalaryMinus;
        private StackLayout stkSalarySelection;
        private Label lblSalary;
        private CustomButton btnSalaryPlus;
        private StackLayout stkRole;
        private CustomLabel lblRole;
        private CustomButton btnSendOffer;

        public CoachCard()
        {
            // Builds the whole tree at construction, so every field is set before any other member
            // uses it.
            InitializeComponent();
        }

        /// <summary>
        /// The header's star columns 1:1:1:2:5 split the width into ten units, so the black and
        /// white strips each take a tenth. The face sits in the same header cell as the top row and
        /// draws over it. The ad's -15 padding cancels the body's 15 padding.
        /// </summary>
        private void InitializeComponent()
        {
            // Header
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

            var stkWhite = new StackLayout { BackgroundColor = Color.White, HeightRequest = 200 };
            Grid.SetColumn(stkWhite, 2);
            Grid.SetRow(stkWhite, 0);
            gridTopRow.Children.Add(stkWhite);

            var stkLogo = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(10)
            };
            Grid.SetColumn(stkLogo, 4);
            imgLogo = new Image { HeightRequest = 30, WidthRequest = 30, Aspect = Aspect.AspectFit };
            stkLogo.Children.Add(imgLogo);
            gridTopRow.Children.Add(stkLogo);

            gridHeader = new Grid();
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

            stkTop = new StackLayout { Orientation = StackOrientation.Vertical, HeightRequest = 200, Spacing = 0 };
            stkTop.Children.Add(gridHeader);

            // Body
            var stkBody = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(15), Spacing = 20 };

            // Info
            lblName = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 22,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            imgCountry = new Image { Source = "", HeightRequest = 30, WidthRequest = 30, Aspect = Aspect.AspectFit };
            var stkName = new StackLayout { Orientation = StackOrientation.Horizontal };
            stkName.Children.Add(lblName);
            stkName.Children.Add(imgCountry);

            lblDescription = new Label { FontSize = 13, Margin = new Thickness(0, 0, 0, 15) };
            btnPlayerProfile = new CustomButton { Text = "PLAYER PROFILE", IsVisible = false };

            var stkInfo = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10), Spacing = 0 };
            stkInfo.Children.Add(stkName);
            stkInfo.Children.Add(lblDescription);
            stkInfo.Children.Add(btnPlayerProfile);

            frameInfo = new Frame { Margin = new Thickness(0), Padding = new Thickness(0), HasShadow = false, CornerRadius = 10, Content = stkInfo };
            stkBody.Children.Add(frameInfo);

            // Rating
            lblRating = new Label { FontAttributes = FontAttributes.Bold, FontSize = 22, Text = "Rating" };

            Offense = CreateRatingBar("OFF");
            Defense = CreateRatingBar("DEF");
            Goaltending = CreateRatingBar("GOA");
            var stkRatingTop = new StackLayout { Orientation = StackOrientation.Horizontal };
            stkRatingTop.Children.Add(Offense);
            stkRatingTop.Children.Add(Defense);
            stkRatingTop.Children.Add(Goaltending);

            PowerPlay = CreateRatingBar("PP");
            PenaltyKill = CreateRatingBar("PK");
            Development = CreateRatingBar("DEV");
            var stkRatingBottom = new StackLayout { Orientation = StackOrientation.Horizontal };
            stkRatingBottom.Children.Add(PowerPlay);
            stkRatingBottom.Children.Add(PenaltyKill);
            stkRatingBottom.Children.Add(Development);

            var stkRating = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10) };
            stkRating.Children.Add(lblRating);
            stkRating.Children.Add(stkRatingTop);
            stkRating.Children.Add(stkRatingBottom);

            frameRating = new Frame { Margin = new Thickness(0), Padding = new Thickness(0), HasShadow = false, CornerRadius = 10, Content = stkRating };
            stkBody.Children.Add(frameRating);

            // Ad
            stkBody.Children.Add(new AdRenderer { Padding = new Thickness(-15) });

            // Awards
            lblAwards = new Label { FontAttributes = FontAttributes.Bold, FontSize = 22, Text = "Awards" };

            gridAward = new Grid();
            gridAward.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridAward.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridAward.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            lblLegacy = CreateAwardTitle();
            descLegacy = CreateAwardDescription();
            gridAward.Children.Add(CreateAwardColumn(0, lblLegacy, descLegacy));

            lblPreseident = CreateAwardTitle();
            descPresident = CreateAwardDescription();
            gridAward.Children.Add(CreateAwardColumn(1, lblPreseident, descPresident));

            lblCoachOfYear = CreateAwardTitle();
            descCoachOfYear = CreateAwardDescription();
            gridAward.Children.Add(CreateAwardColumn(2, lblCoachOfYear, descCoachOfYear));

            var stkAwards = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10) };
            stkAwards.Children.Add(lblAwards);
            stkAwards.Children.Add(gridAward);

            frameAwards = new Frame { Margin = new Thickness(0), Padding = new Thickness(0), HasShadow = false, CornerRadius = 10, Content = stkAwards };
            stkBody.Children.Add(frameAwards);

            // Stats
            lblStatsHeader = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 22,
                TextColor = Color.White,
                Text = "Stats",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stkStatsHeader = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(5, 5, 5, 5) };
            stkStatsHeader.Children.Add(lblStatsHeader);

            stkStats = new StackLayout();

            var stkStatsContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0
            };
            stkStatsContent.Children.Add(stkStatsHeader);
            stkStatsContent.Children.Add(stkStats);

            frameStats = new Frame { HasShadow = false, Padding = new Thickness(0), Margin = new Thickness(0), IsVisible = true, Content = stkStatsContent };
            stkBody.Children.Add(frameStats);

            // History
            lblHistory = new Label { FontAttributes = FontAttributes.Bold, FontSize = 22, Text = "History" };

            stkHistory = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            stkHistory.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            stkHistory.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var stkHistoryContent = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10) };
            stkHistoryContent.Children.Add(lblHistory);
            stkHistoryContent.Children.Add(stkHistory);

            frameHistory = new Frame { Margin = new Thickness(0), Padding = new Thickness(0), HasShadow = false, CornerRadius = 10, Content = stkHistoryContent };
            stkBody.Children.Add(frameHistory);

            // Contract
            picker = new Picker { IsVisible = false, IsEnabled = false };
            lblOffer = new Label { FontAttributes = FontAttributes.Bold, FontSize = 22, Text = "Contract Offer" };
            lblContractAsk = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 13,
                TextColor = Color.Gray,
                Margin = new Thickness(0, 0, 0, 10)
            };
            var stkOfferSpacer = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand, Margin = new Thickness(0, 0, 0, 10) };

            var gridOffer = new Grid();
            gridOffer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            gridOffer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            gridOffer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            gridOffer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            gridOffer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            gridOffer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            gridOffer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            btnYearMinus = new CustomButton { HorizontalOptions = LayoutOptions.End, WidthRequest = 40, HeightRequest = 40 };
            Grid.SetRow(btnYearMinus, 0);
            Grid.SetColumn(btnYearMinus, 0);
            gridOffer.Children.Add(btnYearMinus);

            lblYear = new Label
            {
                FontSize = 13,
                TextColor = Color.Gray,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                MinimumWidthRequest = 300
            };
            Grid.SetRow(lblYear, 0);
            Grid.SetColumn(lblYear, 1);
            gridOffer.Children.Add(lblYear);

            btnYearPlus = new CustomButton { HorizontalOptions = LayoutOptions.Start, WidthRequest = 40 };
            Grid.SetRow(btnYearPlus, 0);
            Grid.SetColumn(btnYearPlus, 2);
            gridOffer.Children.Add(btnYearPlus);

            btnSalaryMinus = new CustomButton { HorizontalOptions = LayoutOptions.End, WidthRequest = 40 };
            Grid.SetRow(btnSalaryMinus, 2);
            Grid.SetColumn(btnSalaryMinus, 0);
            gridOffer.Children.Add(btnSalaryMinus);

            stkSalarySelection = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(stkSalarySelection, 2);
            Grid.SetColumn(stkSalarySelection, 1);
            lblSalary = new Label
            {
                FontSize = 13,
                TextColor = Color.Gray,
                VerticalTextAlignment = TextAlignment.Center,
                MinimumWidthRequest = 300,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stkSalarySelection.Children.Add(lblSalary);
            gridOffer.Children.Add(stkSalarySelection);

            btnSalaryPlus = new CustomButton { HorizontalOptions = LayoutOptions.Start, WidthRequest = 40 };
            Grid.SetRow(btnSalaryPlus, 2);
            Grid.SetColumn(btnSalaryPlus, 2);
            gridOffer.Children.Add(btnSalaryPlus);

            var stkOffer = new StackLayout();
            stkOffer.Children.Add(gridOffer);

            stkRole = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 20)
            };
            lblRole = new CustomLabel
            {
                FontSize = 13,
                VerticalTextAlignment = TextAlignment.Center,
                MinimumWidthRequest = 300
            };
            stkRole.Children.Add(lblRole);
            stkRole.Children.Add(new StackLayout { HeightRequest = 1, BackgroundColor = Color.LightGray });

            var stkContract = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10), Spacing = 0 };
            stkContract.Children.Add(picker);
            stkContract.Children.Add(lblOffer);
            stkContract.Children.Add(lblContractAsk);
            stkContract.Children.Add(stkOfferSpacer);
            stkContract.Children.Add(stkOffer);
            stkContract.Children.Add(stkRole);

            frameContract = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 10,
                IsVisible = false,
                Content = stkContract
            };
            stkBody.Children.Add(frameContract);

            btnSendOffer = new CustomButton
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            stkBody.Children.Add(btnSendOffer);

            stkBody.Children.Add(new Block());

            xLayout = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
            xLayout.Children.Add(stkTop);
            xLayout.Children.Add(stkBody);

            sv = new ScrollView { Content = xLayout };

            Content = sv;
        }

        private static CircularProgressBar CreateRatingBar(string text)
        {
            var bar = new CircularProgressBar { HorizontalOptions = LayoutOptions.CenterAndExpand };
            // Sets the label through the bindable TextProperty.
            bar.SetValue(CircularProgressBar.TextProperty, text);
            return bar;
        }

        private static Label CreateAwardTitle()
        {
            return new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 20,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }

        private static Label CreateAwardDescription()
        {
            return new Label
            {
                FontSize = 11,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }

        private static StackLayout CreateAwardColumn(int column, Label title, Label description)
        {
            var stack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetColumn(stack, column);
            // Row 0 is the single implicit row, since the award grid defines no rows.
            Grid.SetRow(stack, 0);
            stack.Children.Add(title);
            stack.Children.Add(description);
            return stack;
        }
    }
}
