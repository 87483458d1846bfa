/*
 * Builds in code the whole view tree of a team page: a vertical scroll view holding a banner with
 * a centered crest image, then a padded column of card frames for info, rating, an ad, awards,
 * lineup, draft picks, coaches and history. Each view that other code needs to reach is created
 * through Named, which registers it in the page's name scope and keeps it in a field. Small static
 * factories give repeated pieces (cards, headers, award columns, pick cells) the same styling. The
 * fields stay null until the constructor has run InitializeComponent.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.SimpleAudioPlayer;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Essentials;

namespace LANTALIO.View
{
    [SuppressMessage("Minor Code Smell", "S1643:Strings should not be concatenated using \'+\' in a loop", Justification = "<Pending>")]
    [SuppressMessage("Minor Bug", "S2259:Null pointers should not be dereferenced", Justification = "<Pending>")]
    [SuppressMessage("Minor Bug", "S2583:Conditionally executed code should be reachable", Justification = "<Pending>")]
    [SuppressMessage("Minor Code Smell", "S1066:Collapsible \"if\" statements should be merged", Justification = "<Pending>")]
    [SuppressMessage("Minor Bug", "S3923:All branches in a conditional structure should not have exactly the same implementation", Justification = "<Pending>")]
    [SuppressMessage("Critical Security Hotspot", "S4426:Cryptographic keys should be robust", Justification = "<Pending>")]
    [SuppressMessage("Minor Bug", "S2589:Boolean expressions should not be gratuitous", Justification = "<Pending>")]
    [SuppressMessage("Minor Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
    [SuppressMessage("Major Code Smell", "S1186:Methods should not be empty", Justification = "<Pending>")]
    [SuppressMessage("Minor Code Smell", "S1135:Track uses of \"TODO\" tags", Justification = "<Pending>")]
    [SuppressMessage("Minor Code Smell", "S3220:Method calls should not resolve ambiguously to overloads with \"params\"", Justification = "<Pending>")]
    public partial class TeamCard : HLMPage
    {
        // The views InitializeComponent below builds and assigns.
        private LineupCard C;
        private DataListView Coaches;
        private CircularProgressBar Defense;
        private Label descLegacy;
        private Label descPresident;
        private Label descSection;
        private Frame frameAwards;
        private Frame frameCoaches;
        private Frame frameDraftPicks;
        private Frame frameInfo;
        private Frame frameLineup;
        private Frame frameRating;
        private Frame frameStats;
        private LineupCard G;
        private CircularProgressBar Goaltending;
        private Grid gridAward;
        private Grid gridDraftPicks;
        private Grid gridLineup;
        private Grid gridTopRow;
        private Image imgCountry;
        private Image imgFace;
        private Label lblAwards;
        private Label lblCoachesHeader;
        private Label lblDescription;
        private Label lblDraftPicksHeader;
        private Label lblLegacy;
        private Label lblLineup;
        private Label lblName;
        private Label lblPicksFive;
        private Label lblPicksFour;
        private Label lblPicksOne;
        private Label lblPicksSeven;
        private Label lblPicksSix;
        private Label lblPicksThree;
        private Label lblPicksTwo;
        private Label lblPicksYear;
        private Label lblPicksYearContent;
        private Label lblPicksYearContent2;
        private Label lblPicksYearContent3;
        private Label lblPreseident;
        private Label lblRating;
        private Label lblSection;
        private Label lblStatsHeader;
        private CustomLabel lblViewMore;
        private CustomLabel lblViewMoreLineup;
        private LineupCard LD;
        private DataListView Listview;
        private LineupCard LW;
        private CircularProgressBar Offense;
        private PercentBar percentCap;
        private LineupCard RD;
        private LineupCard RW;
        private StackLayout stkCoaches;
        private StackLayout stkCoachesHeader;
        private StackLayout stkDraftPicksHeader;
        private StackLayout stkPicks;
        private StackLayout stkRoundFive;
        private StackLayout stkRoundFive2;
        private StackLayout stkRoundFive3;
        private StackLayout stkRoundFour;
        private StackLayout stkRoundFour2;
        private StackLayout stkRoundFour3;
        private StackLayout stkRoundOne;
        private StackLayout stkRoundOne2;
        private StackLayout stkRoundOne3;
        private StackLayout stkRoundSeven;
        private StackLayout stkRoundSeven2;
        private StackLayout stkRoundSeven3;
        private StackLayout stkRoundSix;
        private StackLayout stkRoundSix2;
        private StackLayout stkRoundSix3;
        private StackLayout stkRoundThree;
        private StackLayout stkRoundThree2;
        private StackLayout stkRoundThree3;
        private StackLayout stkRoundTwo;
        private StackLayout stkRoundTwo2;
        private StackLayout stkRoundTwo3;
        private StackLayout stkRow;
        private StackLayout stkStats;
        private StackLayout stkStatsHeader;
        private StackLayout stkTop;
        private ScrollView sv;
        private ScrollView svCoaches;
        private ScrollView svPicks;
        private ScrollView svStats;
        private StackLayout xLayout;

        public TeamCard()
        {
            // Must stay the first step, since every view field below is null until this call
            // assigns it.
            InitializeComponent();
        }

        /// <summary>
        /// Reuses the page's name scope or attaches a new one, then builds the views from the
        /// inside out and sets Content last. The banner grid's five star columns weigh 1, 1, 1, 2
        /// and 5, so the black strip in column 1 and the white strip in column 2 each take one
        /// tenth of the width. imgFace shares cell 0,0 of topGrid with that grid, so it is drawn
        /// over the banner, centered. The draft picks grid gets four rows, a header row plus three
        /// year rows, each filled by AddRow with eight cells.
        /// </summary>
        private void InitializeComponent()
        {
            Xamarin.Forms.Internals.INameScope scope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, scope);

            sv = Named(scope, "sv", new ScrollView());
            xLayout = Named(scope, "xLayout", new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 });

            // Top banner with the team crest
            stkRow = Named(scope, "stkRow", new StackLayout { BackgroundColor = Color.Black, HeightRequest = 200 });
            gridTopRow = Named(scope, "gridTopRow", new Grid { ColumnSpacing = 0 });
            gridTopRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridTopRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridTopRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridTopRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            gridTopRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            gridTopRow.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            gridTopRow.Children.Add(stkRow, 1, 0);
            gridTopRow.Children.Add(new StackLayout { BackgroundColor = Color.White, HeightRequest = 200 }, 2, 0);

            imgFace = Named(scope, "imgFace", new Image
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 100,
                WidthRequest = 100
            });

            var topGrid = new Grid();
            topGrid.Children.Add(gridTopRow, 0, 0);
            topGrid.Children.Add(imgFace, 0, 0);
            stkTop = Named(scope, "stkTop", new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HeightRequest = 200,
                Spacing = 0,
                Children = { topGrid }
            });

            // Team info
            lblName = Named(scope, "lblName", new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 22,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand
            });
            imgCountry = Named(scope, "imgCountry", new Image
            {
                Source = ImageSource.FromFile(""),
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            });
            lblDescription = Named(scope, "lblDescription", new Label { FontSize = 13, Margin = new Thickness(0, 0, 0, 5) });
            percentCap = Named(scope, "percentCap", new PercentBar());
            frameInfo = Named(scope, "frameInfo", CreateCardFrame(10));
            frameInfo.Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(10),
                Spacing = 0,
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { lblName, imgCountry } },
                    lblDescription,
                    percentCap
                }
            };

            // Rating
            lblRating = Named(scope, "lblRating", CreateHeaderLabel("Rating"));
            Offense = Named(scope, "Offense", CreateRatingBar("OFF"));
            Defense = Named(scope, "Defense", CreateRatingBar("DEF"));
            Goaltending = Named(scope, "Goaltending", CreateRatingBar("GOA"));
            frameRating = Named(scope, "frameRating", CreateCardFrame(10));
            frameRating.Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(10),
                Children =
                {
                    lblRating,
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { Offense, Defense, Goaltending } }
                }
            };

            var ad = new AdRenderer { Padding = new Thickness(-15) };

            // Awards
            lblAwards = Named(scope, "lblAwards", CreateHeaderLabel("Awards"));
            lblLegacy = Named(scope, "lblLegacy", CreateAwardTitle());
            descLegacy = Named(scope, "descLegacy", CreateAwardDescription());
            lblPreseident = Named(scope, "lblPreseident", CreateAwardTitle());
            descPresident = Named(scope, "descPresident", CreateAwardDescription());
            lblSection = Named(scope, "lblSection", CreateAwardTitle());
            descSection = Named(scope, "descSection", CreateAwardDescription());
            gridAward = Named(scope, "gridAward", new Grid());
            gridAward.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridAward.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridAward.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridAward.Children.Add(CreateAwardColumn(lblLegacy, descLegacy), 0, 0);
            gridAward.Children.Add(CreateAwardColumn(lblPreseident, descPresident), 1, 0);
            gridAward.Children.Add(CreateAwardColumn(lblSection, descSection), 2, 0);
            frameAwards = Named(scope, "frameAwards", CreateCardFrame(10));
            frameAwards.Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(10),
                Children = { lblAwards, gridAward }
            };

            // Lineup
            lblLineup = Named(scope, "lblLineup", CreateHeaderLabel("Lineup"));
            gridLineup = Named(scope, "gridLineup", new Grid());
            gridLineup.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridLineup.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridLineup.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            LW = Named(scope, "LW", new LineupCard());
            C = Named(scope, "C", new LineupCard());
            RW = Named(scope, "RW", new LineupCard());
            LD = Named(scope, "LD", new LineupCard());
            RD = Named(scope, "RD", new LineupCard());
            G = Named(scope, "G", new LineupCard());
            gridLineup.Children.Add(LW, 0, 0);
            gridLineup.Children.Add(C, 1, 0);
            gridLineup.Children.Add(RW, 2, 0);
            gridLineup.Children.Add(LD, 0, 1);
            gridLineup.Children.Add(RD, 1, 1);
            gridLineup.Children.Add(G, 2, 1);
            lblViewMoreLineup = Named(scope, "lblViewMoreLineup", CreateViewMoreLabel());
            frameLineup = Named(scope, "frameLineup", CreateCardFrame(10));
            frameLineup.Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(10),
                Children = { lblLineup, gridLineup, lblViewMoreLineup }
            };

            // Draft picks
            lblDraftPicksHeader = Named(scope, "lblDraftPicksHeader", CreateHeaderLabel("Draft Picks"));
            lblDraftPicksHeader.HorizontalOptions = LayoutOptions.FillAndExpand;
            stkDraftPicksHeader = Named(scope, "stkDraftPicksHeader", new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 5, 5, 5),
                Children = { lblDraftPicksHeader }
            });

            gridDraftPicks = Named(scope, "gridDraftPicks", new Grid { ColumnSpacing = 0, RowSpacing = 0 });
            gridDraftPicks.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            gridDraftPicks.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            gridDraftPicks.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            gridDraftPicks.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            lblPicksYear = Named(scope, "lblPicksYear", CreatePicksLabel("DRAFT"));
            lblPicksOne = Named(scope, "lblPicksOne", CreatePicksLabel("ROUND 1"));
            lblPicksTwo = Named(scope, "lblPicksTwo", CreatePicksLabel("ROUND 2"));
            lblPicksThree = Named(scope, "lblPicksThree", CreatePicksLabel("ROUND 3"));
            lblPicksFour = Named(scope, "lblPicksFour", CreatePicksLabel("ROUND 4"));
            lblPicksFive = Named(scope, "lblPicksFive", CreatePicksLabel("ROUND 5"));
            lblPicksSix = Named(scope, "lblPicksSix", CreatePicksLabel("ROUND 6"));
            lblPicksSeven = Named(scope, "lblPicksSeven", CreatePicksLabel("ROUND 7"));
            AddRow(gridDraftPicks, 0, lblPicksYear, lblPicksOne, lblPicksTwo, lblPicksThree, lblPicksFour, lblPicksFive, lblPicksSix, lblPicksSeven);

            lblPicksYearContent = Named(scope, "lblPicksYearContent", CreatePicksLabel(null));
            stkRoundOne = Named(scope, "stkRoundOne", CreateRoundStack());
            stkRoundTwo = Named(scope, "stkRoundTwo", CreateRoundStack());
            stkRoundThree = Named(scope, "stkRoundThree", CreateRoundStack());
            stkRoundFour = Named(scope, "stkRoundFour", CreateRoundStack());
            stkRoundFive = Named(scope, "stkRoundFive", CreateRoundStack());
            stkRoundSix = Named(scope, "stkRoundSix", CreateRoundStack());
            stkRoundSeven = Named(scope, "stkRoundSeven", CreateRoundStack());
            AddRow(gridDraftPicks, 1, lblPicksYearContent, stkRoundOne, stkRoundTwo, stkRoundThree, stkRoundFour, stkRoundFive, stkRoundSix, stkRoundSeven);

            lblPicksYearContent2 = Named(scope, "lblPicksYearContent2", CreatePicksLabel(null));
            stkRoundOne2 = Named(scope, "stkRoundOne2", CreateRoundStack());
            stkRoundTwo2 = Named(scope, "stkRoundTwo2", CreateRoundStack());
            stkRoundThree2 = Named(scope, "stkRoundThree2", CreateRoundStack());
            stkRoundFour2 = Named(scope, "stkRoundFour2", CreateRoundStack());
            stkRoundFive2 = Named(scope, "stkRoundFive2", CreateRoundStack());
            stkRoundSix2 = Named(scope, "stkRoundSix2", CreateRoundStack());
            stkRoundSeven2 = Named(scope, "stkRoundSeven2", CreateRoundStack());
            AddRow(gridDraftPicks, 2, lblPicksYearContent2, stkRoundOne2, stkRoundTwo2, stkRoundThree2, stkRoundFour2, stkRoundFive2, stkRoundSix2, stkRoundSeven2);

            lblPicksYearContent3 = Named(scope, "lblPicksYearContent3", CreatePicksLabel(null));
            stkRoundOne3 = Named(scope, "stkRoundOne3", CreateRoundStack());
            stkRoundTwo3 = Named(scope, "stkRoundTwo3", CreateRoundStack());
            stkRoundThree3 = Named(scope, "stkRoundThree3", CreateRoundStack());
            stkRoundFour3 = Named(scope, "stkRoundFour3", CreateRoundStack());
            stkRoundFive3 = Named(scope, "stkRoundFive3", CreateRoundStack());
            stkRoundSix3 = Named(scope, "stkRoundSix3", CreateRoundStack());
            stkRoundSeven3 = Named(scope, "stkRoundSeven3", CreateRoundStack());
            AddRow(gridDraftPicks, 3, lblPicksYearContent3, stkRoundOne3, stkRoundTwo3, stkRoundThree3, stkRoundFour3, stkRoundFive3, stkRoundSix3, stkRoundSeven3);

            stkPicks = Named(scope, "stkPicks", new StackLayout { Spacing = 0, Children = { gridDraftPicks } });
            svPicks = Named(scope, "svPicks", new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = stkPicks });
            frameDraftPicks = Named(scope, "frameDraftPicks", CreateCardFrame(0));
            frameDraftPicks.Content = CreateSectionLayout(stkDraftPicksHeader, svPicks);

            // Coaches
            lblCoachesHeader = Named(scope, "lblCoachesHeader", CreateHeaderLabel("Coaches"));
            lblCoachesHeader.HorizontalOptions = LayoutOptions.FillAndExpand;
            stkCoachesHeader = Named(scope, "stkCoachesHeader", new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 5, 5, 5),
                Children = { lblCoachesHeader }
            });
            stkCoaches = Named(scope, "stkCoaches", new StackLayout());
            svCoaches = Named(scope, "svCoaches", new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = stkCoaches });
            frameCoaches = Named(scope, "frameCoaches", CreateCardFrame(0));
            frameCoaches.IsVisible = true;
            frameCoaches.Content = CreateSectionLayout(stkCoachesHeader, svCoaches);

            // History
            lblStatsHeader = Named(scope, "lblStatsHeader", CreateHeaderLabel("History"));
            lblStatsHeader.TextColor = Color.White;
            lblStatsHeader.HorizontalOptions = LayoutOptions.FillAndExpand;
            stkStatsHeader = Named(scope, "stkStatsHeader", new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 5, 5, 5),
                Children = { lblStatsHeader }
            });
            stkStats = Named(scope, "stkStats", new StackLayout());
            svStats = Named(scope, "svStats", new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = stkStats });
            lblViewMore = Named(scope, "lblViewMore", CreateViewMoreLabel());
            frameStats = Named(scope, "frameStats", CreateCardFrame(0));
            frameStats.IsVisible = true;
            frameStats.Content = CreateSectionLayout(stkStatsHeader, svStats, lblViewMore);

            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(15),
                Spacing = 20,
                Children = { frameInfo, frameRating, ad, frameAwards, frameLineup, frameDraftPicks, frameCoaches, frameStats }
            };

            xLayout.Children.Add(stkTop);
            xLayout.Children.Add(content);
            sv.Content = xLayout;
            Content = sv;
        }

        /// <summary>
        /// Registers the element under name in the given scope, so each name is passed only once
        /// per scope. StyleId is set to the same name only when it is still null, so a StyleId
        /// already set on the element is kept. The element is returned so creation, registration
        /// and field assignment fit in one expression.
        /// </summary>
        private static T Named<T>(Xamarin.Forms.Internals.INameScope scope, string name, T element) where T : Element
        {
            scope.RegisterName(name, element);
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
            return element;
        }

        /// <summary>
        /// Every card starts with no margin, no padding and no shadow; only the corner radius
        /// differs, 10 for the info, rating, awards and lineup cards and 0 for the draft picks,
        /// coaches and history sections.
        /// </summary>
        private static Frame CreateCardFrame(float cornerRadius)
        {
            return new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = cornerRadius
            };
        }

        /// <summary>
        /// Children are stacked top to bottom in the order passed, with no spacing, so callers pass
        /// the header first, then the scroll view, then an optional "VIEW MORE" label as in the
        /// history section.
        /// </summary>
        private static StackLayout CreateSectionLayout(params Xamarin.Forms.View[] children)
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0
            };
            foreach (var child in children)
            {
                layout.Children.Add(child);
            }
            return layout;
        }

        /// <summary>
        /// The same bold size-22 style is used for every card title; callers then adjust alignment
        /// or color where a section needs it.
        /// </summary>
        private static Label CreateHeaderLabel(string text)
        {
            return new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 22,
                Text = text
            };
        }

        /// <summary>
        /// The caption (OFF, DEF or GOA) is written through the bindable TextProperty with
        /// SetValue, and CenterAndExpand lets the three bars share the rating row evenly.
        /// </summary>
        private static CircularProgressBar CreateRatingBar(string text)
        {
            var bar = new CircularProgressBar { HorizontalOptions = LayoutOptions.CenterAndExpand };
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

        /// <summary>
        /// Puts a bold award title above its small description; the awards grid places three such
        /// columns in equal star columns 0 to 2.
        /// </summary>
        private static StackLayout CreateAwardColumn(Label title, Label description)
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { title, description }
            };
        }

        /// <summary>
        /// Both "VIEW MORE" labels, under the lineup and under the history, share this
        /// right-aligned bold style.
        /// </summary>
        private static CustomLabel CreateViewMoreLabel()
        {
            return new CustomLabel
            {
                Text = "VIEW MORE",
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Padding = new Thickness(5)
            };
        }

        /// <summary>
        /// A null text gives a plain, empty cell for the year column of rows 1 to 3; any other text
        /// gives a bold header cell, such as "DRAFT" or "ROUND 1" in row 0.
        /// </summary>
        private static Label CreatePicksLabel(string text)
        {
            var label = new Label
            {
                Padding = new Thickness(5),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 13
            };
            // Only header cells get bold text; content cells keep the default weight so their
            // later text differs from the headers.
            if (text != null)
            {
                label.FontAttributes = FontAttributes.Bold;
                label.Text = text;
            }
            return label;
        }

        /// <summary>
        /// Each round cell is an empty horizontal stack, centered in its grid cell, with 3 units
        /// between the items later placed in it.
        /// </summary>
        private static StackLayout CreateRoundStack()
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5),
                Spacing = 3,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
        }

        /// <summary>
        /// The position of each cell in the array is its column, so one call fills a whole grid
        /// row. For example, row 1 with the year label and seven round stacks puts the label in
        /// column 0 and the round stacks in columns 1 to 7.
        /// </summary>
        private static void AddRow(Grid grid, int row, params Xamarin.Forms.View[] cells)
        {
            for (int column = 0; column < cells.Length; column++)
            {
                grid.Children.Add(cells[column], column, row);
            }
        }
    }
}
