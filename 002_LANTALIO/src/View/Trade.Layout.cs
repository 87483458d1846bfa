/*
 * Builds the trade page's view tree in code: a root vertical stack whose body holds two scroll
 * views above a bottom navigation bar. The first, hidden at start, is the trade builder: an ad, a
 * hidden all-teams list, two team headers each over five trade cards, then salary retention with a
 * trade button. The second shows the trade block: team arrows, on-the-block and untradeable lists
 * with edit badges and empty labels, action buttons, and horizontal needs and surplus rows.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Microcharts;
using SkiaSharp;
using Microcharts.Forms;
using FFImageLoading.Forms;

namespace LANTALIO.View
{
    public partial class Trade : HLMPage
    {
        // The views InitializeComponent below builds and assigns.
        private AdRenderer ad;
        /// <summary>
        /// Each field stays null until InitializeComponent runs, since that method creates and
        /// assigns every one.
        /// </summary>
        private StackLayout allTeamLayout;
        private StackLayout arrowLeft;
        private StackLayout arrowRight;
        private Badge blockEdit;
        private Badge blockEditUntradeable;
        private StackLayout blockTeamInfo;
        private BottomNavigation bottomNav;
        private TradeTeamItem bottomTeamTrade;
        private CustomButton btnFindTrade;
        private CustomButton btnTrade;
        private CustomButton btnViewTradeBlock;
        private TradeCard cardBottom1;
        private TradeCard cardBottom2;
        private TradeCard cardBottom3;
        private TradeCard cardBottom4;
        private TradeCard cardBottom5;
        private TradeCard cardTop1;
        private TradeCard cardTop2;
        private TradeCard cardTop3;
        private TradeCard cardTop4;
        private TradeCard cardTop5;
        private Label lblArrowLeft;
        private Label lblArrowRight;
        private Label lblBlockTeamDescription;
        private CustomLabel lblBlockTeamName;
        private Label lblNobodyTradeBlock;
        private Label lblNobodyUntradeable;
        private CustomLabel lblRetainSalary;
        private StackLayout onTheBlockContainer;
        private Picker picker;
        private StackLayout stkMain;
        private StackLayout stkNeeds;
        private StackLayout stkNotTradeable;
        private StackLayout stkOnTheBlock;
        private StackLayout stkSurplus;
        private ScrollView stkTradeBlock;
        private ScrollView sv;
        private StackLayout svll;
        private StackLayout teamSelection;
        private TradeTeamItem topTeamTrade;
        private StackLayout tradeLayout;
        private PercentBar tradeProgress;
        private StackLayout untradeableContainer;
        private StackLayout xLayout;

        /// <summary>
        /// Only the top team header hides its arrow, and the picker starts both hidden and
        /// disabled.
        /// </summary>
        private void InitializeComponent()
        {
            stkMain = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };

            var pageBody = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Trade builder
            sv = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                IsVisible = false
            };

            xLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            ad = new AdRenderer();
            xLayout.Children.Add(ad);

            allTeamLayout = new StackLayout { IsVisible = false, Orientation = StackOrientation.Vertical };
            xLayout.Children.Add(allTeamLayout);

            tradeLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            topTeamTrade = new TradeTeamItem();
            topTeamTrade.SetValue(TradeTeamItem.ArrowVisibleProperty, false);
            tradeLayout.Children.Add(topTeamTrade);

            var topCards = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
            cardTop1 = new TradeCard();
            cardTop2 = new TradeCard();
            cardTop3 = new TradeCard();
            cardTop4 = new TradeCard();
            cardTop5 = new TradeCard();
            topCards.Children.Add(cardTop1);
            topCards.Children.Add(cardTop2);
            topCards.Children.Add(cardTop3);
            topCards.Children.Add(cardTop4);
            topCards.Children.Add(cardTop5);
            tradeLayout.Children.Add(topCards);

            bottomTeamTrade = new TradeTeamItem();
            tradeLayout.Children.Add(bottomTeamTrade);

            var bottomCards = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
            cardBottom1 = new TradeCard();
            cardBottom2 = new TradeCard();
            cardBottom3 = new TradeCard();
            cardBottom4 = new TradeCard();
            cardBottom5 = new TradeCard();
            bottomCards.Children.Add(cardBottom1);
            bottomCards.Children.Add(cardBottom2);
            bottomCards.Children.Add(cardBottom3);
            bottomCards.Children.Add(cardBottom4);
            bottomCards.Children.Add(cardBottom5);
            tradeLayout.Children.Add(bottomCards);

            tradeLayout.Children.Add(new Block());

            var retainSalaryLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(5, 0, 5, 0),
                Spacing = 10
            };

            lblRetainSalary = new CustomLabel
            {
                Text = "SALARY RETENTION",
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 5),
                FontSize = 13
            };
            retainSalaryLayout.Children.Add(lblRetainSalary);

            tradeProgress = new PercentBar { HorizontalOptions = LayoutOptions.FillAndExpand };
            retainSalaryLayout.Children.Add(tradeProgress);

            btnTrade = new CustomButton
            {
                Text = "TRADE",
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                Padding = new Thickness(15, 5, 15, 5)
            };
            retainSalaryLayout.Children.Add(btnTrade);

            tradeLayout.Children.Add(retainSalaryLayout);
            tradeLayout.Children.Add(new Block());

            xLayout.Children.Add(tradeLayout);
            sv.Content = xLayout;
            pageBody.Children.Add(sv);

            // Trade block overview
            stkTradeBlock = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            svll = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            blockTeamInfo = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(8)
            };

            arrowLeft = new StackLayout
            {
                HeightRequest = 30,
                WidthRequest = 30,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            lblArrowLeft = new Label
            {
                Text = "<",
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            arrowLeft.Children.Add(lblArrowLeft);
            blockTeamInfo.Children.Add(arrowLeft);

            teamSelection = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            lblBlockTeamName = new CustomLabel
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            teamSelection.Children.Add(lblBlockTeamName);
            lblBlockTeamDescription = new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            teamSelection.Children.Add(lblBlockTeamDescription);
            blockTeamInfo.Children.Add(teamSelection);

            arrowRight = new StackLayout
            {
                HeightRequest = 30,
                WidthRequest = 30,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.End
            };
            lblArrowRight = new Label
            {
                Text = ">",
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            arrowRight.Children.Add(lblArrowRight);
            blockTeamInfo.Children.Add(arrowRight);

            svll.Children.Add(blockTeamInfo);

            picker = new Picker { IsVisible = false, IsEnabled = false };
            svll.Children.Add(picker);

            svll.Children.Add(new AdRenderer());

            // On the block
            stkOnTheBlock = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };

            var onTheBlockHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 5, 5, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var onTheBlockTitle = new Block { VerticalOptions = LayoutOptions.CenterAndExpand };
            onTheBlockTitle.SetValue(Block.TextProperty, "On the block");
            onTheBlockHeader.Children.Add(onTheBlockTitle);

            blockEdit = new Badge
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            blockEdit.SetValue(Badge.TextProperty, "EDIT");
            blockEdit.SetValue(Badge.FontSizeProperty, 13d);
            blockEdit.SetValue(Badge.CornerRadiusProperty, 12);
            blockEdit.SetValue(Badge.PaddingProperty, new Thickness(10, 5));
            onTheBlockHeader.Children.Add(blockEdit);
            stkOnTheBlock.Children.Add(onTheBlockHeader);

            lblNobodyTradeBlock = new Label
            {
                Text = "EMPTY",
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0, 10)
            };
            stkOnTheBlock.Children.Add(lblNobodyTradeBlock);

            onTheBlockContainer = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            stkOnTheBlock.Children.Add(onTheBlockContainer);
            svll.Children.Add(stkOnTheBlock);

            // Untradeable
            stkNotTradeable = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };

            var untradeableHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 5, 5, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var untradeableTitle = new Block { VerticalOptions = LayoutOptions.CenterAndExpand };
            untradeableTitle.SetValue(Block.TextProperty, "Untradeable");
            untradeableHeader.Children.Add(untradeableTitle);

            blockEditUntradeable = new Badge
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            blockEditUntradeable.SetValue(Badge.TextProperty, "EDIT");
            blockEditUntradeable.SetValue(Badge.FontSizeProperty, 13d);
            blockEditUntradeable.SetValue(Badge.CornerRadiusProperty, 12);
            blockEditUntradeable.SetValue(Badge.PaddingProperty, new Thickness(10, 5));
            untradeableHeader.Children.Add(blockEditUntradeable);
            stkNotTradeable.Children.Add(untradeableHeader);

            lblNobodyUntradeable = new Label
            {
                Text = "EMPTY",
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0, 10)
            };
            stkNotTradeable.Children.Add(lblNobodyUntradeable);

            untradeableContainer = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            stkNotTradeable.Children.Add(untradeableContainer);
            svll.Children.Add(stkNotTradeable);

            svll.Children.Add(new Block());

            var tradeButtons = new StackLayout { Orientation = StackOrientation.Horizontal };
            btnFindTrade = new CustomButton
            {
                Text = "FIND TRADE",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            tradeButtons.Children.Add(btnFindTrade);
            btnViewTradeBlock = new CustomButton
            {
                Text = "LEAGUE BLOCK",
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            tradeButtons.Children.Add(btnViewTradeBlock);
            svll.Children.Add(tradeButtons);

            // Needs
            var needsTitle = new Block { IsVisible = false };
            needsTitle.SetValue(Block.TextProperty, "Needs");
            svll.Children.Add(needsTitle);

            var needsScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Padding = new Thickness(5)
            };
            stkNeeds = new StackLayout { Orientation = StackOrientation.Horizontal };
            needsScroll.Content = stkNeeds;
            svll.Children.Add(needsScroll);

            // Surplus
            var surplusTitle = new Block { IsVisible = false };
            surplusTitle.SetValue(Block.TextProperty, "Surplus");
            svll.Children.Add(surplusTitle);

            var surplusScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Padding = new Thickness(5)
            };
            stkSurplus = new StackLayout { Orientation = StackOrientation.Horizontal };
            surplusScroll.Content = stkSurplus;
            svll.Children.Add(surplusScroll);

            svll.Children.Add(new Block());

            stkTradeBlock.Content = svll;
            pageBody.Children.Add(stkTradeBlock);

            stkMain.Children.Add(pageBody);

            bottomNav = new BottomNavigation { VerticalOptions = LayoutOptions.EndAndExpand };
            stkMain.Children.Add(bottomNav);

            Content = stkMain;
        }
    }
}
