/*
 * Builds the whole Lineup page in code, without XAML. A scroll view holds, top to bottom: an
 * offseason alert, a team header with three circular progress bars and a settings icon, an ad, a
 * row of badges, the 5-on-5 grids for forwards, defense, goalies and injured players, and the
 * power play and penalty kill grids. A bottom navigation bar sits outside the scroll view. Each
 * card, label and container is kept in a field so it can be filled, shown or hidden later. Static
 * factory methods give repeated controls one shared style.
 */
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Xamarin.Forms;
using Debug = System.Diagnostics.Debug;

namespace LANTALIO.View
{
    public partial class Lineup : HLMPage, IOnTeamChanged
    {
        // page layout
        private Lineup tab;
        /// <summary>
        /// Wraps xLayout, so everything except the bottom navigation bar scrolls.
        /// </summary>
        private ScrollView svO;
        private StackLayout xLayout;
        private StackLayout stkAlertOffense;
        /// <summary>
        /// Holds only gridTopOffense, the 85-unit-high header row.
        /// </summary>
        private StackLayout sepO;
        private Grid gridTopOffense;
        /// <summary>
        /// Starts red and sits behind the team logo in the header's 85-wide first column.
        /// </summary>
        private StackLayout teamBackgroundColor;
        private Xamarin.Forms.Image teamLogo;
        private StackLayout stkTeamInformation;
        /// <summary>
        /// The three progress bars are labelled OFF, DEF and GOA by CreateProgressBar and share the
        /// header row with the settings icon.
        /// </summary>
        private LANTALIO.Renderer.CircularProgressBar progressOffense;
        private LANTALIO.Renderer.CircularProgressBar progressDefense;
        private LANTALIO.Renderer.CircularProgressBar progressGoalie;
        private LANTALIO.Renderer.CustomIcon settingBackground;
        private Label lblTeamInformation;
        private LANTALIO.Renderer.AdRenderer adOffense;
        private LANTALIO.Renderer.Badge bdOffenseOverall;
        private LANTALIO.Renderer.Badge bdOffenseStats;
        private LANTALIO.Renderer.Badge bdOffenseContract;
        private LANTALIO.Renderer.Badge bdOffensePotential;
        private Label lblOffenseLock;
        /// <summary>
        /// Created with EndAndExpand, so it is pushed to the right end of the badge row.
        /// </summary>
        private LANTALIO.Renderer.Badge bdOffenseLock;
        private StackLayout stk5on5;
        private Grid GridOffense;
        private Label lblForwardInvisible;
        private Label lblLW;
        private Label lblC;
        private Label lblRW;
        /// <summary>
        /// Each chemistry holder sits in the 5-wide column 0, to the left of the cards of one line.
        /// </summary>
        private StackLayout chemFOne;
        private LANTALIO.Renderer.LineupCard LW1;
        private LANTALIO.Renderer.LineupCard C1;
        private LANTALIO.Renderer.LineupCard RW1;
        private StackLayout chemFTwo;
        private LANTALIO.Renderer.LineupCard LW2;
        private LANTALIO.Renderer.LineupCard C2;
        private LANTALIO.Renderer.LineupCard RW2;
        private StackLayout chemFThree;
        private LANTALIO.Renderer.LineupCard LW3;
        private LANTALIO.Renderer.LineupCard C3;
        private LANTALIO.Renderer.LineupCard RW3;
        private StackLayout chemFFour;
        private LANTALIO.Renderer.LineupCard LW4;
        private LANTALIO.Renderer.LineupCard C4;
        private LANTALIO.Renderer.LineupCard RW4;
        /// <summary>
        /// The empty "invisible" labels fill column 0 of the header and section rows.
        /// </summary>
        private Label lblForwardScratchInvisible;
        private StackLayout stkSratch;
        private Label lblScratch;
        private Label lblScratch1;
        private Label lblScratch2;
        /// <summary>
        /// S3 starts hidden, unlike S1 and S2.
        /// </summary>
        private LANTALIO.Renderer.LineupCard S1;
        private LANTALIO.Renderer.LineupCard S2;
        private LANTALIO.Renderer.LineupCard S3;
        private Grid GridDefense;
        private Label lblDefenseInvisible;
        private Label lblD1;
        private Label lblD2;
        private StackLayout chemDOne;
        private LANTALIO.Renderer.LineupCard LD1;
        private LANTALIO.Renderer.LineupCard RD1;
        private StackLayout chemDTwo;
        private LANTALIO.Renderer.LineupCard LD2;
        private LANTALIO.Renderer.LineupCard RD2;
        private StackLayout chemDThree;
        private LANTALIO.Renderer.LineupCard LD3;
        private LANTALIO.Renderer.LineupCard RD3;
        private Label lblDefenseScratchInvisible;
        private StackLayout stkSratchD;
        private Label lblScratchD;
        private Label lblScratchD1;
        private LANTALIO.Renderer.LineupCard SD1;
        private LANTALIO.Renderer.LineupCard SD2;
        private Label lblGoalieInvisible;
        private StackLayout stkGoalie;
        private Label lblGoalie;
        private Label lblGoalie1;
        /// <summary>
        /// G3 goes below G1, in the same row as the auto-rotation button.
        /// </summary>
        private LANTALIO.Renderer.LineupCard G1;
        private LANTALIO.Renderer.LineupCard G2;
        private LANTALIO.Renderer.LineupCard G3;
        private LANTALIO.Renderer.CustomButton btnAutoRotation;
        private LANTALIO.Renderer.Block viewLineSeparator;
        /// <summary>
        /// Starts hidden, and so do its cards I1 to I3.
        /// </summary>
        private Grid GridInjured;
        private StackLayout stkInjured;
        private Label lblInjured;
        private Label lblInjured1;
        private Label lblInjured2;
        private LANTALIO.Renderer.LineupCard I1;
        private LANTALIO.Renderer.LineupCard I2;
        private LANTALIO.Renderer.LineupCard I3;
        /// <summary>
        /// Holds the two power play and two penalty kill units, each under its titled Block.
        /// </summary>
        private StackLayout xLayout_SpecialUnits;
        private LANTALIO.Renderer.Block blockPP;
        private Grid GridPowerPlay;
        private LANTALIO.Renderer.LineupCard PP1;
        private LANTALIO.Renderer.LineupCard PP2;
        private LANTALIO.Renderer.LineupCard PP3;
        private LANTALIO.Renderer.LineupCard PP4;
        private LANTALIO.Renderer.LineupCard PP5;
        private LANTALIO.Renderer.LineupCard PP6;
        private LANTALIO.Renderer.Block blockPP2;
        private Grid GridPowerPlay2;
        private LANTALIO.Renderer.LineupCard PP1_2;
        private LANTALIO.Renderer.LineupCard PP2_2;
        private LANTALIO.Renderer.LineupCard PP3_2;
        private LANTALIO.Renderer.LineupCard PP4_2;
        private LANTALIO.Renderer.LineupCard PP5_2;
        private LANTALIO.Renderer.LineupCard PP6_2;
        private LANTALIO.Renderer.Block blockPK;
        private Grid GridPenaltyKill;
        private LANTALIO.Renderer.LineupCard PK1;
        private LANTALIO.Renderer.LineupCard PK2;
        private LANTALIO.Renderer.LineupCard PK3;
        private LANTALIO.Renderer.LineupCard PK4;
        private LANTALIO.Renderer.LineupCard PK5;
        private LANTALIO.Renderer.Block blockPK2;
        private Grid GridPenaltyKill2;
        private LANTALIO.Renderer.LineupCard PK1_2;
        private LANTALIO.Renderer.LineupCard PK2_2;
        private LANTALIO.Renderer.LineupCard PK3_2;
        private LANTALIO.Renderer.LineupCard PK4_2;
        private LANTALIO.Renderer.LineupCard PK5_2;
        /// <summary>
        /// Added to the root after the scroll view, so it stays below the scrolling content.
        /// </summary>
        private LANTALIO.Renderer.BottomNavigation bottomNav;

        /// <summary>
        /// Creates every control bottom-up: leaves first, then their containers, then Content last.
        /// Grid.Children.Add(view, column, row) takes the column before the row, so LW1 at (1, 1)
        /// is in column 1, row 1. Within a StackLayout, the order of Children.Add is the on-screen
        /// order. The alert, the lock hint, S3, the separator, the injured grid and its cards all
        /// start hidden. All fields must be assigned here before any other code uses them.
        /// </summary>
        private void InitializeComponent()
        {
            tab = this;

            // offseason alert
            stkAlertOffense = new StackLayout
            {
                Padding = new Thickness(5),
                BackgroundColor = Xamarin.Forms.Color.FromHex("#FFB300"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };
            stkAlertOffense.Children.Add(new Label
            {
                Text = "Lineups are read-only during the offseason",
                TextColor = Xamarin.Forms.Color.Black,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            });

            // team header
            teamLogo = new Xamarin.Forms.Image
            {
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 50,
                WidthRequest = 50
            };
            var logoHolder = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
            logoHolder.Children.Add(teamLogo);

            teamBackgroundColor = new StackLayout { BackgroundColor = Xamarin.Forms.Color.Red };
            teamBackgroundColor.Children.Add(logoHolder);

            progressOffense = CreateProgressBar("OFF");
            progressDefense = CreateProgressBar("DEF");
            progressGoalie = CreateProgressBar("GOA");

            settingBackground = new LANTALIO.Renderer.CustomIcon
            {
                HeightRequest = 25,
                WidthRequest = 25,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            settingBackground.SetValue(LANTALIO.Renderer.CustomIcon.SourceProperty, "icoptionsw.png");

            var settingHolder = new StackLayout
            {
                Margin = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            settingHolder.Children.Add(settingBackground);

            var progressHolder = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(15, 5, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            progressHolder.Children.Add(progressOffense);
            progressHolder.Children.Add(progressDefense);
            progressHolder.Children.Add(progressGoalie);
            progressHolder.Children.Add(settingHolder);

            lblTeamInformation = new Label
            {
                Text = "Cap space: $11.065M Status: Pretender",
                FontSize = 10,
                Margin = new Thickness(15, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };

            stkTeamInformation = new StackLayout
            {
                BackgroundColor = Xamarin.Forms.Color.White,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            stkTeamInformation.Children.Add(progressHolder);
            stkTeamInformation.Children.Add(lblTeamInformation);

            gridTopOffense = new Grid
            {
                ColumnSpacing = 0,
                Margin = new Thickness(0, 1, 0, 1),
                RowDefinitions = { new RowDefinition { Height = 85 } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 85 },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            gridTopOffense.Children.Add(teamBackgroundColor, 0, 0);
            gridTopOffense.Children.Add(stkTeamInformation, 1, 0);

            sepO = new StackLayout();
            sepO.Children.Add(gridTopOffense);

            adOffense = new LANTALIO.Renderer.AdRenderer();

            // badges
            bdOffenseOverall = CreateBadge("Info", LayoutOptions.Start);
            bdOffenseStats = CreateBadge("Stats", LayoutOptions.Start);
            bdOffenseContract = CreateBadge("Contract", LayoutOptions.Start);
            bdOffensePotential = CreateBadge("Potential", LayoutOptions.Start);
            lblOffenseLock = new Label
            {
                FontAttributes = FontAttributes.Bold,
                Text = "Touch a player to prevent him from moving",
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            bdOffenseLock = CreateBadge("Lock", LayoutOptions.EndAndExpand);

            var badgeHolder = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 5)
            };
            badgeHolder.Children.Add(bdOffenseOverall);
            badgeHolder.Children.Add(bdOffenseStats);
            badgeHolder.Children.Add(bdOffenseContract);
            badgeHolder.Children.Add(bdOffensePotential);
            badgeHolder.Children.Add(lblOffenseLock);
            badgeHolder.Children.Add(bdOffenseLock);

            // forwards
            GridOffense = new Grid
            {
                IsVisible = true,
                ColumnSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = 30 },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = 30 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 5 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            lblForwardInvisible = new Label { Text = "" };
            lblLW = CreateHeaderLabel("LW");
            lblC = CreateHeaderLabel("C");
            lblRW = CreateHeaderLabel("RW");
            GridOffense.Children.Add(lblForwardInvisible, 0, 0);
            GridOffense.Children.Add(lblLW, 1, 0);
            GridOffense.Children.Add(lblC, 2, 0);
            GridOffense.Children.Add(lblRW, 3, 0);

            chemFOne = CreateChemistryHolder();
            LW1 = new LANTALIO.Renderer.LineupCard();
            C1 = new LANTALIO.Renderer.LineupCard();
            RW1 = new LANTALIO.Renderer.LineupCard();
            GridOffense.Children.Add(chemFOne, 0, 1);
            GridOffense.Children.Add(LW1, 1, 1);
            GridOffense.Children.Add(C1, 2, 1);
            GridOffense.Children.Add(RW1, 3, 1);

            chemFTwo = CreateChemistryHolder();
            LW2 = new LANTALIO.Renderer.LineupCard();
            C2 = new LANTALIO.Renderer.LineupCard();
            RW2 = new LANTALIO.Renderer.LineupCard();
            GridOffense.Children.Add(chemFTwo, 0, 2);
            GridOffense.Children.Add(LW2, 1, 2);
            GridOffense.Children.Add(C2, 2, 2);
            GridOffense.Children.Add(RW2, 3, 2);

            chemFThree = CreateChemistryHolder();
            LW3 = new LANTALIO.Renderer.LineupCard();
            C3 = new LANTALIO.Renderer.LineupCard();
            RW3 = new LANTALIO.Renderer.LineupCard();
            GridOffense.Children.Add(chemFThree, 0, 3);
            GridOffense.Children.Add(LW3, 1, 3);
            GridOffense.Children.Add(C3, 2, 3);
            GridOffense.Children.Add(RW3, 3, 3);

            chemFFour = CreateChemistryHolder();
            LW4 = new LANTALIO.Renderer.LineupCard();
            C4 = new LANTALIO.Renderer.LineupCard();
            RW4 = new LANTALIO.Renderer.LineupCard();
            GridOffense.Children.Add(chemFFour, 0, 4);
            GridOffense.Children.Add(LW4, 1, 4);
            GridOffense.Children.Add(C4, 2, 4);
            GridOffense.Children.Add(RW4, 3, 4);

            lblForwardScratchInvisible = new Label { Text = "" };
            GridOffense.Children.Add(lblForwardScratchInvisible, 0, 5);

            lblScratch = CreateSectionLabel("Scratched");
            lblScratch.TextColor = Xamarin.Forms.Color.White;
            stkSratch = new StackLayout();
            stkSratch.Children.Add(lblScratch);
            GridOffense.Children.Add(stkSratch, 1, 5);

            lblScratch1 = CreateCountLabel();
            lblScratch2 = CreateCountLabel();
            GridOffense.Children.Add(lblScratch1, 2, 5);
            GridOffense.Children.Add(lblScratch2, 3, 5);

            S1 = new LANTALIO.Renderer.LineupCard();
            S2 = new LANTALIO.Renderer.LineupCard();
            S3 = new LANTALIO.Renderer.LineupCard { IsVisible = false };
            GridOffense.Children.Add(S1, 1, 6);
            GridOffense.Children.Add(S2, 2, 6);
            GridOffense.Children.Add(S3, 3, 6);

            // defense and goalies
            GridDefense = new Grid
            {
                ColumnSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = 30 },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = 30 },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = 30 },
                    new RowDefinition { Height = 30 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 5 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            lblDefenseInvisible = new Label { Text = "" };
            lblD1 = CreateHeaderLabel("LD");
            lblD2 = CreateHeaderLabel("RD");
            GridDefense.Children.Add(lblDefenseInvisible, 0, 0);
            GridDefense.Children.Add(lblD1, 1, 0);
            GridDefense.Children.Add(lblD2, 2, 0);

            chemDOne = CreateChemistryHolder();
            LD1 = new LANTALIO.Renderer.LineupCard();
            RD1 = new LANTALIO.Renderer.LineupCard();
            GridDefense.Children.Add(chemDOne, 0, 1);
            GridDefense.Children.Add(LD1, 1, 1);
            GridDefense.Children.Add(RD1, 2, 1);

            chemDTwo = CreateChemistryHolder();
            LD2 = new LANTALIO.Renderer.LineupCard();
            RD2 = new LANTALIO.Renderer.LineupCard();
            GridDefense.Children.Add(chemDTwo, 0, 2);
            GridDefense.Children.Add(LD2, 1, 2);
            GridDefense.Children.Add(RD2, 2, 2);

            chemDThree = CreateChemistryHolder();
            LD3 = new LANTALIO.Renderer.LineupCard();
            RD3 = new LANTALIO.Renderer.LineupCard();
            GridDefense.Children.Add(chemDThree, 0, 3);
            GridDefense.Children.Add(LD3, 1, 3);
            GridDefense.Children.Add(RD3, 2, 3);

            lblDefenseScratchInvisible = new Label { Text = "" };
            GridDefense.Children.Add(lblDefenseScratchInvisible, 0, 4);

            lblScratchD = CreateSectionLabel("Scratched");
            stkSratchD = new StackLayout();
            stkSratchD.Children.Add(lblScratchD);
            GridDefense.Children.Add(stkSratchD, 1, 4);

            lblScratchD1 = CreateCountLabel();
            GridDefense.Children.Add(lblScratchD1, 2, 4);

            SD1 = new LANTALIO.Renderer.LineupCard();
            SD2 = new LANTALIO.Renderer.LineupCard();
            GridDefense.Children.Add(SD1, 1, 5);
            GridDefense.Children.Add(SD2, 2, 5);

            lblGoalieInvisible = new Label { Text = "" };
            GridDefense.Children.Add(lblGoalieInvisible, 0, 7);

            lblGoalie = CreateSectionLabel("Goalies");
            stkGoalie = new StackLayout();
            stkGoalie.Children.Add(lblGoalie);
            GridDefense.Children.Add(stkGoalie, 1, 7);

            lblGoalie1 = CreateCountLabel();
            GridDefense.Children.Add(lblGoalie1, 2, 7);

            G1 = new LANTALIO.Renderer.LineupCard();
            G2 = new LANTALIO.Renderer.LineupCard();
            G3 = new LANTALIO.Renderer.LineupCard();
            GridDefense.Children.Add(G1, 1, 8);
            GridDefense.Children.Add(G2, 2, 8);
            GridDefense.Children.Add(G3, 1, 9);

            btnAutoRotation = new LANTALIO.Renderer.CustomButton { HorizontalOptions = LayoutOptions.FillAndExpand };
            var autoRotationHolder = new StackLayout
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            autoRotationHolder.Children.Add(btnAutoRotation);
            GridDefense.Children.Add(autoRotationHolder, 2, 9);

            viewLineSeparator = new LANTALIO.Renderer.Block { IsVisible = false };

            // injured players
            GridInjured = new Grid
            {
                IsVisible = false,
                ColumnSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = 30 },
                    new RowDefinition { Height = GridLength.Star }
                },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
            };

            lblInjured = CreateSectionLabel("Injured");
            lblInjured.TextColor = Xamarin.Forms.Color.White;
            stkInjured = new StackLayout();
            stkInjured.Children.Add(lblInjured);
            GridInjured.Children.Add(stkInjured, 0, 0);

            lblInjured1 = CreateCountLabel();
            lblInjured2 = CreateCountLabel();
            GridInjured.Children.Add(lblInjured1, 1, 0);
            GridInjured.Children.Add(lblInjured2, 2, 0);

            I1 = new LANTALIO.Renderer.LineupCard { IsVisible = false };
            I2 = new LANTALIO.Renderer.LineupCard { IsVisible = false };
            I3 = new LANTALIO.Renderer.LineupCard { IsVisible = false };
            GridInjured.Children.Add(I1, 0, 1);
            GridInjured.Children.Add(I2, 1, 1);
            GridInjured.Children.Add(I3, 2, 1);

            stk5on5 = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
            stk5on5.Children.Add(GridOffense);
            stk5on5.Children.Add(new LANTALIO.Renderer.Block());
            stk5on5.Children.Add(GridDefense);
            stk5on5.Children.Add(viewLineSeparator);
            stk5on5.Children.Add(GridInjured);
            stk5on5.Children.Add(new LANTALIO.Renderer.Block());

            // special units
            blockPP = CreateBlock("Power Play #1");
            GridPowerPlay = CreateSpecialUnitGrid(2, true);
            PP1 = new LANTALIO.Renderer.LineupCard();
            PP2 = new LANTALIO.Renderer.LineupCard();
            PP3 = new LANTALIO.Renderer.LineupCard();
            PP4 = new LANTALIO.Renderer.LineupCard();
            PP5 = new LANTALIO.Renderer.LineupCard();
            PP6 = new LANTALIO.Renderer.LineupCard();
            GridPowerPlay.Children.Add(PP1, 0, 0);
            GridPowerPlay.Children.Add(PP2, 1, 0);
            GridPowerPlay.Children.Add(PP3, 2, 0);
            GridPowerPlay.Children.Add(PP4, 0, 1);
            GridPowerPlay.Children.Add(PP5, 1, 1);
            GridPowerPlay.Children.Add(PP6, 2, 1);

            blockPP2 = CreateBlock("Power Play #2");
            GridPowerPlay2 = CreateSpecialUnitGrid(2, false);
            PP1_2 = new LANTALIO.Renderer.LineupCard();
            PP2_2 = new LANTALIO.Renderer.LineupCard();
            PP3_2 = new LANTALIO.Renderer.LineupCard();
            PP4_2 = new LANTALIO.Renderer.LineupCard();
            PP5_2 = new LANTALIO.Renderer.LineupCard();
            PP6_2 = new LANTALIO.Renderer.LineupCard();
            GridPowerPlay2.Children.Add(PP1_2, 0, 0);
            GridPowerPlay2.Children.Add(PP2_2, 1, 0);
            GridPowerPlay2.Children.Add(PP3_2, 2, 0);
            GridPowerPlay2.Children.Add(PP4_2, 0, 1);
            GridPowerPlay2.Children.Add(PP5_2, 1, 1);
            GridPowerPlay2.Children.Add(PP6_2, 2, 1);

            blockPK = CreateBlock("Penalty Kill #1");
            GridPenaltyKill = CreateSpecialUnitGrid(3, true);
            PK1 = new LANTALIO.Renderer.LineupCard();
            PK2 = new LANTALIO.Renderer.LineupCard();
            PK3 = new LANTALIO.Renderer.LineupCard();
            PK4 = new LANTALIO.Renderer.LineupCard();
            PK5 = new LANTALIO.Renderer.LineupCard();
            GridPenaltyKill.Children.Add(PK1, 0, 0);
            GridPenaltyKill.Children.Add(PK2, 1, 0);
            GridPenaltyKill.Children.Add(PK3, 0, 1);
            GridPenaltyKill.Children.Add(PK4, 1, 1);
            GridPenaltyKill.Children.Add(PK5, 0, 2);

            blockPK2 = CreateBlock("Penalty Kill #2");
            GridPenaltyKill2 = CreateSpecialUnitGrid(3, false);
            PK1_2 = new LANTALIO.Renderer.LineupCard();
            PK2_2 = new LANTALIO.Renderer.LineupCard();
            PK3_2 = new LANTALIO.Renderer.LineupCard();
            PK4_2 = new LANTALIO.Renderer.LineupCard();
            PK5_2 = new LANTALIO.Renderer.LineupCard();
            GridPenaltyKill2.Children.Add(PK1_2, 0, 0);
            GridPenaltyKill2.Children.Add(PK2_2, 1, 0);
            GridPenaltyKill2.Children.Add(PK3_2, 0, 1);
            GridPenaltyKill2.Children.Add(PK4_2, 1, 1);
            GridPenaltyKill2.Children.Add(PK5_2, 0, 2);

            xLayout_SpecialUnits = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
            xLayout_SpecialUnits.Children.Add(blockPP);
            xLayout_SpecialUnits.Children.Add(GridPowerPlay);
            xLayout_SpecialUnits.Children.Add(blockPP2);
            xLayout_SpecialUnits.Children.Add(GridPowerPlay2);
            xLayout_SpecialUnits.Children.Add(new LANTALIO.Renderer.Block());
            xLayout_SpecialUnits.Children.Add(blockPK);
            xLayout_SpecialUnits.Children.Add(GridPenaltyKill);
            xLayout_SpecialUnits.Children.Add(blockPK2);
            xLayout_SpecialUnits.Children.Add(GridPenaltyKill2);
            xLayout_SpecialUnits.Children.Add(new LANTALIO.Renderer.Block());

            // scrollable content
            xLayout = new StackLayout();
            xLayout.Children.Add(stkAlertOffense);
            xLayout.Children.Add(new LANTALIO.Renderer.Block());
            xLayout.Children.Add(sepO);
            xLayout.Children.Add(adOffense);
            xLayout.Children.Add(badgeHolder);
            xLayout.Children.Add(stk5on5);
            xLayout.Children.Add(xLayout_SpecialUnits);

            svO = new ScrollView { Content = xLayout };

            bottomNav = new LANTALIO.Renderer.BottomNavigation();

            var root = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            root.Children.Add(svO);
            root.Children.Add(bottomNav);

            Content = root;
        }

        /// <summary>
        /// Makes a progress bar that fills its share of the horizontal header row.
        /// </summary>
        private static LANTALIO.Renderer.CircularProgressBar CreateProgressBar(string text)
        {
            var progress = new LANTALIO.Renderer.CircularProgressBar
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The caption is set through the bindable TextProperty.
            progress.SetValue(LANTALIO.Renderer.CircularProgressBar.TextProperty, text);
            return progress;
        }

        /// <summary>
        /// Every badge gets text, 10/5 padding and a corner radius of 12. Only the horizontal
        /// placement varies, which is how the lock badge ends up at the right.
        /// </summary>
        private static LANTALIO.Renderer.Badge CreateBadge(string text, LayoutOptions horizontalOptions)
        {
            var badge = new LANTALIO.Renderer.Badge { HorizontalOptions = horizontalOptions };
            badge.SetValue(LANTALIO.Renderer.Badge.TextProperty, text);
            badge.SetValue(LANTALIO.Renderer.Badge.PaddingProperty, new Thickness(10, 5));
            badge.SetValue(LANTALIO.Renderer.Badge.CornerRadiusProperty, 12);
            return badge;
        }

        /// <summary>
        /// Makes a titled Block, such as "Power Play #1". Untitled Blocks are created directly with
        /// new Block().
        /// </summary>
        private static LANTALIO.Renderer.Block CreateBlock(string text)
        {
            var block = new LANTALIO.Renderer.Block();
            block.SetValue(LANTALIO.Renderer.Block.TextProperty, text);
            return block;
        }

        // column header of a line (LW, C, RW, LD, RD)
        private static Label CreateHeaderLabel(string text)
        {
            // White, size-14 text centred in both directions, filling the 30-high header row.
            return new Label
            {
                Text = text,
                FontSize = 14,
                TextColor = Xamarin.Forms.Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
        }

        // title of the scratched, goalies and injured sections
        private static Label CreateSectionLabel(string text)
        {
            // Left-aligned with a 5-unit left margin. InitializeComponent makes only the forward
            // scratched and injured titles white; the defense scratched and goalie titles keep the
            // default colour.
            return new Label
            {
                Text = text,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 0, 0, 0)
            };
        }

        /// <summary>
        /// Starts with empty text, in white, centred in its cell.
        /// </summary>
        private static Label CreateCountLabel()
        {
            return new Label
            {
                Text = "",
                TextColor = Xamarin.Forms.Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
        }

        /// <summary>
        /// An empty holder 45 units high with 5 units of margin above and below.
        /// </summary>
        private static StackLayout CreateChemistryHolder()
        {
            return new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 5),
                HeightRequest = 45
            };
        }

        /// <summary>
        /// Returns a grid with one star column and `rows` equal star rows, so rows 2 gives two rows
        /// of half height each.
        /// </summary>
        private static Grid CreateSpecialUnitGrid(int rows, bool bottomPadding)
        {
            var grid = new Grid
            {
                ColumnSpacing = 0,
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
            };
            // Only first units (#1) get 5 units of bottom padding, which spaces them from the
            // title Block of unit #2.
            if (bottomPadding)
                grid.Padding = new Thickness(0, 0, 0, 5);
            // With rows 0 no row definitions are added.
            for (int i = 0; i < rows; i++)
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            return grid;
        }
    }
}
