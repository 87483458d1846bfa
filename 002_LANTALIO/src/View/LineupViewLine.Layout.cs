/*
 * Builds the lineup page's view tree in code: a single vertical stack inside a ScrollView. From
 * top to bottom it holds a hidden team picker, a team header (logo cell, three rating rings with
 * fixed initial values, and a cap/status label), an ad view and four display badges. Below those
 * come grids of LineupCard slots for forwards, defense and goalies, scratched, injured, power
 * play, penalty kill and coaches. InitializeComponent is the only place any field is assigned, so
 * it must run before the fields are read. Small static helpers set up grid rows and columns and
 * build the repeated styled labels and layouts.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LANTALIO.Visual;
using LANTALIO.Control;
using LANTALIO.Renderer;
using System.Collections.ObjectModel;
using Xamarin.Essentials;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LineupViewLine : HLMPage, IOnTeamChanged
    {
        /// <summary>
        /// Holds a reference to this page, set as the first step of InitializeComponent.
        /// </summary>
        private LineupViewLine tab;
        private ScrollView svL;
        private StackLayout xLayout_Line;
        /// <summary>
        /// Created hidden and disabled.
        /// </summary>
        private Picker teamPicker;
        private StackLayout stkTeamSelection;
        private Grid gridTopViewLine;
        private StackLayout teamBackgroundColor_Line;
        private Image teamLogo_Line;
        private StackLayout stkTeamInformation_Line;
        private CircularProgressBar progressOffense_Line;
        private CircularProgressBar progressDefense_Line;
        private CircularProgressBar progressGoalie_Line;
        private CustomIcon settingBackground_Line;
        private Label lblTeamInformation_Line;
        private AdRenderer adViewLine;
        private Badge bdLineOverall;
        private Badge bdLineStats;
        private Badge bdLineContract;
        private Badge bdOffensePotential;
        /// <summary>
        /// Row 0 is a 30-high header for the LW, C and RW labels, and rows 1-4 hold one forward
        /// line each. Column 0 is a 5-wide strip carrying that line's chemistry layout.
        /// </summary>
        private Grid GridOffense_Line;
        private Label lblForwardInvisible;
        private Label lblLW_Line;
        private Label lblC_Line;
        private Label lblRW_Line;
        private StackLayout chemFOne;
        private LineupCard LW1_L;
        private LineupCard C1_L;
        private LineupCard RW1_L;
        private StackLayout chemFTwo;
        private LineupCard LW2_L;
        private LineupCard C2_L;
        private LineupCard RW2_L;
        private StackLayout chemFThree;
        private LineupCard LW3_L;
        private LineupCard C3_L;
        private LineupCard RW3_L;
        private StackLayout chemFFour;
        private LineupCard LW4_L;
        private LineupCard C4_L;
        private LineupCard RW4_L;
        private Block viewLineSeparator_Line;
        /// <summary>
        /// Rows 1-3 hold the three defense pairs, with the chemistry strip in column 0. The goalie
        /// title and count label sit in row 5, with the two goalie cards below them.
        /// </summary>
        private Grid GridDefense_Line;
        private Label lblDefenseInvisible;
        private Label lblD1_Line;
        private Label lblD2_Line;
        private StackLayout chemDOne;
        private LineupCard LD1_L;
        private LineupCard RD1_L;
        private StackLayout chemDTwo;
        private LineupCard LD2_L;
        private LineupCard RD2_L;
        private StackLayout chemDThree;
        private LineupCard LD3_L;
        private LineupCard RD3_L;
        private Label lblGoalieInvisible;
        private StackLayout stkGoalie_Line;
        private Label lblGoalie_Line;
        private Label lblGoalie1_Line;
        private LineupCard G1_L;
        private LineupCard G2_L;
        private Block viewLineSeparator2_Line;
        private Grid GridScratch;
        private StackLayout stkScratch_Line;
        private Label lblScratch_Line;
        private Label lblScratch1_Line;
        private Label lblScratch2_Line;
        /// <summary>
        /// The scratched cards start hidden.
        /// </summary>
        private LineupCard S1_L;
        private LineupCard S2_L;
        private LineupCard S3_L;
        private Block viewLineSeparator3_Line;
        private Grid GridInjured_Line;
        private StackLayout stkInjured_Line;
        private Label lblInjured_Line;
        private Label lblInjured1_Line;
        private Label lblInjured2_Line;
        /// <summary>
        /// The injured cards start hidden.
        /// </summary>
        private LineupCard I1_L;
        private LineupCard I2_L;
        private LineupCard I3_L;
        private Block viewLineSeparator4_Line;
        private StackLayout stkPowerPlayHeader;
        private Block blockPP_Line;
        private Badge badgePP1;
        private Badge badgePP2;
        private Grid GridPowerPlay_Line;
        /// <summary>
        /// Five power play slots: three in row 0 and two in row 1.
        /// </summary>
        private LineupCard PP1_L;
        private LineupCard PP2_L;
        private LineupCard PP3_L;
        private LineupCard PP4_L;
        private LineupCard PP5_L;
        private StackLayout stkPenaltyKillHeader;
        private Block blockPK_Line;
        private Badge badgePK1;
        private Badge badgePK2;
        private Grid GridPenaltyKill_Line;
        /// <summary>
        /// Four penalty kill slots, laid out as two rows of two.
        /// </summary>
        private LineupCard PK1_L;
        private LineupCard PK2_L;
        private LineupCard PK3_L;
        private LineupCard PK4_L;
        private Block blockCoaches_Line;
        private Grid GridCoaches_Line;
        private LineupCard CO1_L;
        private LineupCard CO2_L;
        private LineupCard CO3_L;

        /// <summary>
        /// Creates every control and assigns each field. The order of the Add calls on xLayout_Line
        /// is the top-to-bottom order on screen. The stack then becomes the ScrollView's content,
        /// and the ScrollView becomes the page Content, so the whole lineup scrolls as one.
        /// </summary>
        private void InitializeComponent()
        {
            tab = this;

            svL = new ScrollView();
            xLayout_Line = new StackLayout();

            teamPicker = new Picker { IsVisible = false, IsEnabled = false };
            xLayout_Line.Children.Add(teamPicker);
            xLayout_Line.Children.Add(new Block());

            // Team header
            stkTeamSelection = new StackLayout();
            gridTopViewLine = new Grid { ColumnSpacing = 0, Margin = new Thickness(0, 1, 0, 1) };
            SetDefinitions(gridTopViewLine,
                new[] { new GridLength(85) },
                new[] { new GridLength(85), GridLength.Star });

            teamLogo_Line = new Image
            {
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 50,
                WidthRequest = 50
            };
            var logoLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                CascadeInputTransparent = false
            };
            logoLayout.Children.Add(teamLogo_Line);
            teamBackgroundColor_Line = new StackLayout { BackgroundColor = Color.Red };
            teamBackgroundColor_Line.Children.Add(logoLayout);
            AddToGrid(gridTopViewLine, teamBackgroundColor_Line, 0, 0);

            stkTeamInformation_Line = new StackLayout
            {
                CascadeInputTransparent = false,
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var ratingLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(15, 5, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            progressOffense_Line = new CircularProgressBar
            {
                Text = "OFF",
                Number = "93",
                Percent = 0.93f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            ratingLayout.Children.Add(progressOffense_Line);
            progressDefense_Line = new CircularProgressBar
            {
                Text = "DEF",
                Number = "90",
                Percent = 0.9f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            ratingLayout.Children.Add(progressDefense_Line);
            progressGoalie_Line = new CircularProgressBar
            {
                Text = "GOA",
                Number = "88",
                Percent = 0.88f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            ratingLayout.Children.Add(progressGoalie_Line);

            var settingOuterLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            var settingInnerLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            settingBackground_Line = new CustomIcon
            {
                HeightRequest = 25,
                WidthRequest = 25,
                Source = "icfilter.png",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            settingInnerLayout.Children.Add(settingBackground_Line);
            settingOuterLayout.Children.Add(settingInnerLayout);
            ratingLayout.Children.Add(settingOuterLayout);
            stkTeamInformation_Line.Children.Add(ratingLayout);

            lblTeamInformation_Line = new Label
            {
                Text = "Cap space: $11.065M Status: Pretender",
                FontSize = 10,
                Margin = new Thickness(15, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            stkTeamInformation_Line.Children.Add(lblTeamInformation_Line);
            AddToGrid(gridTopViewLine, stkTeamInformation_Line, 0, 1);

            stkTeamSelection.Children.Add(gridTopViewLine);
            xLayout_Line.Children.Add(stkTeamSelection);

            adViewLine = new AdRenderer();
            xLayout_Line.Children.Add(adViewLine);

            // Display badges
            var badgeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 5)
            };
            bdLineOverall = CreateDisplayBadge("Info");
            badgeLayout.Children.Add(bdLineOverall);
            bdLineStats = CreateDisplayBadge("Stats");
            badgeLayout.Children.Add(bdLineStats);
            bdLineContract = CreateDisplayBadge("Contract");
            badgeLayout.Children.Add(bdLineContract);
            bdOffensePotential = CreateDisplayBadge("Potential");
            badgeLayout.Children.Add(bdOffensePotential);
            xLayout_Line.Children.Add(badgeLayout);

            // Forwards
            GridOffense_Line = new Grid { IsVisible = true, ColumnSpacing = 0 };
            SetDefinitions(GridOffense_Line,
                new[] { new GridLength(30), GridLength.Star, GridLength.Star, GridLength.Star, GridLength.Star, new GridLength(30) },
                new[] { new GridLength(5), GridLength.Star, GridLength.Star, GridLength.Star });

            lblForwardInvisible = new Label { Text = "" };
            AddToGrid(GridOffense_Line, lblForwardInvisible, 0, 0);
            lblLW_Line = CreatePositionLabel("LW");
            AddToGrid(GridOffense_Line, lblLW_Line, 0, 1);
            lblC_Line = CreatePositionLabel("C");
            AddToGrid(GridOffense_Line, lblC_Line, 0, 2);
            lblRW_Line = CreatePositionLabel("RW");
            AddToGrid(GridOffense_Line, lblRW_Line, 0, 3);

            chemFOne = CreateChemistryLayout();
            AddToGrid(GridOffense_Line, chemFOne, 1, 0);
            LW1_L = new LineupCard();
            AddToGrid(GridOffense_Line, LW1_L, 1, 1);
            C1_L = new LineupCard();
            AddToGrid(GridOffense_Line, C1_L, 1, 2);
            RW1_L = new LineupCard();
            AddToGrid(GridOffense_Line, RW1_L, 1, 3);

            chemFTwo = CreateChemistryLayout();
            AddToGrid(GridOffense_Line, chemFTwo, 2, 0);
            LW2_L = new LineupCard();
            AddToGrid(GridOffense_Line, LW2_L, 2, 1);
            C2_L = new LineupCard();
            AddToGrid(GridOffense_Line, C2_L, 2, 2);
            RW2_L = new LineupCard();
            AddToGrid(GridOffense_Line, RW2_L, 2, 3);

            chemFThree = CreateChemistryLayout();
            AddToGrid(GridOffense_Line, chemFThree, 3, 0);
            LW3_L = new LineupCard();
            AddToGrid(GridOffense_Line, LW3_L, 3, 1);
            C3_L = new LineupCard();
            AddToGrid(GridOffense_Line, C3_L, 3, 2);
            RW3_L = new LineupCard();
            AddToGrid(GridOffense_Line, RW3_L, 3, 3);

            chemFFour = CreateChemistryLayout();
            AddToGrid(GridOffense_Line, chemFFour, 4, 0);
            LW4_L = new LineupCard();
            AddToGrid(GridOffense_Line, LW4_L, 4, 1);
            C4_L = new LineupCard();
            AddToGrid(GridOffense_Line, C4_L, 4, 2);
            RW4_L = new LineupCard();
            AddToGrid(GridOffense_Line, RW4_L, 4, 3);

            xLayout_Line.Children.Add(GridOffense_Line);

            viewLineSeparator_Line = new Block { IsVisible = false };
            xLayout_Line.Children.Add(viewLineSeparator_Line);

            // Defense and goalies
            GridDefense_Line = new Grid { ColumnSpacing = 0 };
            SetDefinitions(GridDefense_Line,
                new[] { new GridLength(30), GridLength.Star, GridLength.Star, GridLength.Star, new GridLength(30), new GridLength(30) },
                new[] { new GridLength(5), GridLength.Star, GridLength.Star });

            lblDefenseInvisible = new Label { Text = "" };
            AddToGrid(GridDefense_Line, lblDefenseInvisible, 0, 0);
            lblD1_Line = CreatePositionLabel("LD");
            AddToGrid(GridDefense_Line, lblD1_Line, 0, 1);
            lblD2_Line = CreatePositionLabel("RD");
            AddToGrid(GridDefense_Line, lblD2_Line, 0, 2);

            chemDOne = CreateChemistryLayout();
            AddToGrid(GridDefense_Line, chemDOne, 1, 0);
            LD1_L = new LineupCard();
            AddToGrid(GridDefense_Line, LD1_L, 1, 1);
            RD1_L = new LineupCard();
            AddToGrid(GridDefense_Line, RD1_L, 1, 2);

            chemDTwo = CreateChemistryLayout();
            AddToGrid(GridDefense_Line, chemDTwo, 2, 0);
            LD2_L = new LineupCard();
            AddToGrid(GridDefense_Line, LD2_L, 2, 1);
            RD2_L = new LineupCard();
            AddToGrid(GridDefense_Line, RD2_L, 2, 2);

            chemDThree = CreateChemistryLayout();
            AddToGrid(GridDefense_Line, chemDThree, 3, 0);
            LD3_L = new LineupCard();
            AddToGrid(GridDefense_Line, LD3_L, 3, 1);
            RD3_L = new LineupCard();
            AddToGrid(GridDefense_Line, RD3_L, 3, 2);

            lblGoalieInvisible = new Label { Text = "" };
            AddToGrid(GridDefense_Line, lblGoalieInvisible, 5, 0);

            stkGoalie_Line = new StackLayout();
            lblGoalie_Line = CreateSectionLabel("Goalies");
            stkGoalie_Line.Children.Add(lblGoalie_Line);
            AddToGrid(GridDefense_Line, stkGoalie_Line, 5, 1);

            lblGoalie1_Line = CreateCountLabel();
            AddToGrid(GridDefense_Line, lblGoalie1_Line, 5, 2);

            G1_L = new LineupCard();
            AddToGrid(GridDefense_Line, G1_L, 6, 1);
            G2_L = new LineupCard();
            AddToGrid(GridDefense_Line, G2_L, 6, 2);

            xLayout_Line.Children.Add(GridDefense_Line);

            viewLineSeparator2_Line = new Block { IsVisible = true };
            xLayout_Line.Children.Add(viewLineSeparator2_Line);

            // Scratched
            GridScratch = new Grid { IsVisible = false, ColumnSpacing = 0 };
            SetDefinitions(GridScratch,
                new[] { new GridLength(30), GridLength.Star },
                new[] { GridLength.Star });

            stkScratch_Line = new StackLayout();
            lblScratch_Line = CreateSectionLabel("Scratched");
            stkScratch_Line.Children.Add(lblScratch_Line);
            AddToGrid(GridScratch, stkScratch_Line, 0, 0);

            lblScratch1_Line = CreateCountLabel();
            AddToGrid(GridScratch, lblScratch1_Line, 0, 1);
            lblScratch2_Line = CreateCountLabel();
            AddToGrid(GridScratch, lblScratch2_Line, 0, 2);

            S1_L = new LineupCard { IsVisible = false };
            AddToGrid(GridScratch, S1_L, 1, 0);
            S2_L = new LineupCard { IsVisible = false };
            AddToGrid(GridScratch, S2_L, 1, 1);
            S3_L = new LineupCard { IsVisible = false };
            AddToGrid(GridScratch, S3_L, 1, 2);

            xLayout_Line.Children.Add(GridScratch);

            viewLineSeparator3_Line = new Block { IsVisible = false };
            xLayout_Line.Children.Add(viewLineSeparator3_Line);

            // Injured
            GridInjured_Line = new Grid { IsVisible = false, ColumnSpacing = 0 };
            SetDefinitions(GridInjured_Line,
                new[] { new GridLength(30), GridLength.Star },
                new[] { GridLength.Star });

            stkInjured_Line = new StackLayout();
            lblInjured_Line = CreateSectionLabel("Injured");
            stkInjured_Line.Children.Add(lblInjured_Line);
            AddToGrid(GridInjured_Line, stkInjured_Line, 0, 0);

            lblInjured1_Line = CreateCountLabel();
            AddToGrid(GridInjured_Line, lblInjured1_Line, 0, 1);
            lblInjured2_Line = CreateCountLabel();
            AddToGrid(GridInjured_Line, lblInjured2_Line, 0, 2);

            I1_L = new LineupCard { IsVisible = false };
            AddToGrid(GridInjured_Line, I1_L, 1, 0);
            I2_L = new LineupCard { IsVisible = false };
            AddToGrid(GridInjured_Line, I2_L, 1, 1);
            I3_L = new LineupCard { IsVisible = false };
            AddToGrid(GridInjured_Line, I3_L, 1, 2);

            xLayout_Line.Children.Add(GridInjured_Line);

            viewLineSeparator4_Line = new Block();
            xLayout_Line.Children.Add(viewLineSeparator4_Line);

            // Power play
            stkPowerPlayHeader = CreateUnitHeaderLayout();
            blockPP_Line = new Block { Text = "Power Play" };
            stkPowerPlayHeader.Children.Add(blockPP_Line);
            badgePP1 = new Badge { Text = "First unit", VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
            stkPowerPlayHeader.Children.Add(badgePP1);
            badgePP2 = new Badge { Text = "Second unit", VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };
            stkPowerPlayHeader.Children.Add(badgePP2);
            xLayout_Line.Children.Add(stkPowerPlayHeader);

            GridPowerPlay_Line = new Grid { IsVisible = true, ColumnSpacing = 0 };
            SetDefinitions(GridPowerPlay_Line,
                new[] { GridLength.Star, GridLength.Star },
                new[] { GridLength.Star });

            PP1_L = new LineupCard();
            AddToGrid(GridPowerPlay_Line, PP1_L, 0, 0);
            PP2_L = new LineupCard();
            AddToGrid(GridPowerPlay_Line, PP2_L, 0, 1);
            PP3_L = new LineupCard();
            AddToGrid(GridPowerPlay_Line, PP3_L, 0, 2);
            PP4_L = new LineupCard();
            AddToGrid(GridPowerPlay_Line, PP4_L, 1, 0);
            PP5_L = new LineupCard();
            AddToGrid(GridPowerPlay_Line, PP5_L, 1, 1);

            xLayout_Line.Children.Add(GridPowerPlay_Line);
            xLayout_Line.Children.Add(new Block());

            // Penalty kill
            stkPenaltyKillHeader = CreateUnitHeaderLayout();
            blockPK_Line = new Block { Text = "Penalty Kill" };
            stkPenaltyKillHeader.Children.Add(blockPK_Line);
            badgePK1 = new Badge { Text = "First unit", VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
            stkPenaltyKillHeader.Children.Add(badgePK1);
            badgePK2 = new Badge { Text = "Second unit", VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };
            stkPenaltyKillHeader.Children.Add(badgePK2);
            xLayout_Line.Children.Add(stkPenaltyKillHeader);

            GridPenaltyKill_Line = new Grid { ColumnSpacing = 0 };
            SetDefinitions(GridPenaltyKill_Line,
                new[] { GridLength.Star, GridLength.Star },
                new[] { GridLength.Star });

            PK1_L = new LineupCard();
            AddToGrid(GridPenaltyKill_Line, PK1_L, 0, 0);
            PK2_L = new LineupCard();
            AddToGrid(GridPenaltyKill_Line, PK2_L, 0, 1);
            PK3_L = new LineupCard();
            AddToGrid(GridPenaltyKill_Line, PK3_L, 1, 0);
            PK4_L = new LineupCard();
            AddToGrid(GridPenaltyKill_Line, PK4_L, 1, 1);

            xLayout_Line.Children.Add(GridPenaltyKill_Line);
            xLayout_Line.Children.Add(new Block());

            // Coaches
            blockCoaches_Line = new Block { Text = "Coaches" };
            xLayout_Line.Children.Add(blockCoaches_Line);

            GridCoaches_Line = new Grid { ColumnSpacing = 0 };
            SetDefinitions(GridCoaches_Line,
                new[] { GridLength.Star },
                new[] { GridLength.Star });

            CO1_L = new LineupCard();
            AddToGrid(GridCoaches_Line, CO1_L, 0, 0);
            CO2_L = new LineupCard();
            AddToGrid(GridCoaches_Line, CO2_L, 0, 1);
            CO3_L = new LineupCard();
            AddToGrid(GridCoaches_Line, CO3_L, 0, 2);

            xLayout_Line.Children.Add(GridCoaches_Line);
            xLayout_Line.Children.Add(new Block());

            svL.Content = xLayout_Line;
            Content = svL;
        }

        /// <summary>
        /// Appends one RowDefinition per height and one ColumnDefinition per width, in array order,
        /// so each array index equals its row or column index. It never clears existing
        /// definitions, so a second call on the same grid doubles them. Example: GridDefense_Line
        /// gets heights 30, star, star, star, 30, 30, so row 0 is fixed at 30 and rows 1-3 share
        /// the remaining star space equally.
        /// </summary>
        private static void SetDefinitions(Grid grid, GridLength[] rowHeights, GridLength[] columnWidths)
        {
            foreach (var height in rowHeights)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = height });
            }

            foreach (var width in columnWidths)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });
            }
        }

        /// <summary>
        /// Sets the Grid.Row and Grid.Column attached properties on the child, then adds it to the
        /// grid, which reads those properties to place it.
        /// </summary>
        private static void AddToGrid(Grid grid, Xamarin.Forms.View child, int row, int column)
        {
            Grid.SetRow(child, row);
            Grid.SetColumn(child, column);
            grid.Children.Add(child);
        }

        /// <summary>
        /// Rounded badge with the given text, used for the four display badges under the ad view.
        /// </summary>
        private static Badge CreateDisplayBadge(string text)
        {
            return new Badge
            {
                Text = text,
                HorizontalOptions = LayoutOptions.Start,
                Padding = new Thickness(10, 5),
                CornerRadius = 12
            };
        }

        /// <summary>
        /// Centered white label at size 14, used for position headers such as LW or RD.
        /// </summary>
        private static Label CreatePositionLabel(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = 14,
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
        }

        /// <summary>
        /// Left-aligned white label at size 14 with a left margin of 5, used for the Goalies,
        /// Scratched and Injured titles.
        /// </summary>
        private static Label CreateSectionLabel(string text)
        {
            return new Label
            {
                FontSize = 14,
                Text = text,
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 0, 0, 0)
            };
        }

        /// <summary>
        /// Label that starts with empty text, placed beside a section title.
        /// </summary>
        private static Label CreateCountLabel()
        {
            return new Label
            {
                Text = "",
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
        }

        /// <summary>
        /// A 45-high layout, vertically centered with a margin of 5 above and below, that fills
        /// column 0 beside each forward line and defense pair.
        /// </summary>
        private static StackLayout CreateChemistryLayout()
        {
            return new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 5),
                HeightRequest = 45
            };
        }

        /// <summary>
        /// Horizontal header row with a right padding of 5. The title Block is added first, and the
        /// first-unit badge, set to EndAndExpand, pushes both unit badges to the right edge.
        /// </summary>
        private static StackLayout CreateUnitHeaderLayout()
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 5, 0)
            };
        }
    }
}
