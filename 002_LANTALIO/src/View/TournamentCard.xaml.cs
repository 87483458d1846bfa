/*
 * Shows one tournament as a page with Home, Games and Teams tabs plus a fourth tab that opens
 * player stats, built from the Tournament model and refreshed after each simulated day. The
 * constructor stores the tournament, wires the bottom navigation and the game-controller
 * callbacks, builds the tabs through Constructor, then shows the requested page with SetPage.
 * SetPage toggles which layout is visible and calls SetGameStructure, which rebuilds the
 * GameControllerArray rows from the list views or buttons of that tab, so controller focus follows
 * what is on screen. Advancing a day opens a simulation sheet; when it stops, OnSimulationStopped
 * rebuilds the team cards, updates the existing game cards, adds cards for new games and rebuilds
 * Home on the main thread. Row presses in the standings and stats tables turn the pressed rank
 * back into a stored ID and push a lineup, player or rookie screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using HLMCore.Model;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Enumerable;
using Microcharts;
using SkiaSharp;
using Player = Hockey_Legacy_2.Model.Player;
using Point = Xamarin.Forms.Point;
using Device = Xamarin.Forms.Device;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TournamentCard : HLMPage
    {

        /// <summary>
        /// The tournament every builder reads from; it is set first in the constructor because
        /// Constructor and SetPage depend on it throughout.
        /// </summary>
        private Tournament Tournament { get; set; }
        private int Page { get; set; } // 0 Home, 1 Games, 2 Teams
        /// <summary>
        /// One card per team, cleared and refilled by SetTeams each time the Teams tab is rebuilt.
        /// </summary>
        private List<SimpleCardItem> TeamCards { get; set; }
        /// <summary>
        /// Cards for every game already shown. The list is never cleared, so its count tells
        /// SetGames how many of the newest games still need a card, and OnSimulationStopped calls
        /// Update on each one in place.
        /// </summary>
        private List<GameCard> GameCards { get; set; }

        /// <summary>
        /// One standings table per conference, in conference order; SetHome clears and refills it,
        /// and SetGameStructure adds each one as a controller row on the Home page.
        /// </summary>
        private List<DataListView> TeamStandingListView { get; set; }
        /// <summary>
        /// Holds the "Results" block plus the medal and MVP rows; it stays hidden until SetMedals
        /// or SetMVP makes it visible.
        /// </summary>
        private StackLayout ChampionLayout { get; set; }
        /// <summary>
        /// Top five skaters table on Home; its stored IDs are what ListView_ItemTapped and
        /// PlayerLongPress resolve a pressed row against.
        /// </summary>
        private DataListView StatsListview { get; set; }
        /// <summary>
        /// The user team's skater table; MyListView_ItemTapped and MyPlayerLongPress read its IDs.
        /// </summary>
        private DataListView MyStatsListview { get; set; }
        private DataListView MyGoalieStatsListview { get; set; }
        /// <summary>
        /// History of past results, rebuilt by SetWinners; null when the tournament has no recorded
        /// winner, and both SetHome and SetGameStructure check for that.
        /// </summary>
        private DataListView Winners { get; set; }
        /// <summary>
        /// Wraps Winners so the VIEW MORE toggle can swap in a rebuilt table without touching the
        /// rest of Home.
        /// </summary>
        private StackLayout WinnersLayout { get; set; }
        /// <summary>
        /// Set by GetMVPLayout so that OnAppearing can refresh the MVP picture when the page shows
        /// again.
        /// </summary>
        private Hockey_Legacy_2.Model.Player MVP { get; set; }
        /// <summary>
        /// The MVP picture created by GetMVPLayout, kept as a field together with MVP for
        /// OnAppearing.
        /// </summary>
        private RoundImage RoundImage { get; set; }
        /// <summary>
        /// page selects the tab shown first (0 Home, 1 Games, 2 Teams). The order of steps matters:
        /// TeamStandingListView, TeamCards and GameCards must exist before Constructor fills them,
        /// and the controller callbacks must be set before SetPage builds the controller rows.
        /// </summary>
        public TournamentCard(Tournament tournament, int page = 0) : base(true)
        {
            InitializeComponent();

            Tournament = tournament;
            // Four tabs are registered, but only indexes 0 to 2 are pages; SetGestures makes index
            // 3 push a stats screen instead.
            bottomNav.AddPages("Home", "Games", "Teams", "Stats");
            Render();

            TeamStandingListView = new List<DataListView>();

            simDay.Text = "ADVANCE DAY";
            simDay.BackgroundColor = LANTALIO.Control.Controller.GetPrimaryColor(UserTeam);
            simDay.HorizontalOptions = LayoutOptions.FillAndExpand;
            // The button is colored with the user team's primary color; its visibility is decided
            // later by SetHome and SetPage.
            simDay.Clicked += SimDay_Clicked;

            SetGameController();
            TeamCards = new List<SimpleCardItem>();
            GameCards = new List<GameCard>();
            // Builds the tabs; the last step, SetPage, then hides every layout except the one for
            // page.
            Constructor();

            SetPage(page);
        }

        /// <summary>
        /// Rebuilds the controller grid for the current Page so that stick and button input only
        /// reach controls on the visible tab. Rows are cleared first, since the previous page's
        /// controls would otherwise stay in the grid, and the scroll view jumps to the top without
        /// animation.
        /// </summary>
        private void SetGameStructure()
        {
            GameControllerArray.ClearRows();
            sv.ScrollToAsync(0, 0, false);
            if (Page == 0)
            {
                // Home rows go in visual order: leaders table, each conference standing, winners
                // history, then the user team's skaters. Tables that were never built (null) are
                // skipped.
                if(StatsListview != null)
                    GameControllerArray.AddListview(StatsListview, false);
                foreach (var tt in TeamStandingListView)
                {
                    GameControllerArray.AddListview(tt, false);
                }
                if(Winners != null)
                    GameControllerArray.AddListview(Winners, false);
                if(MyStatsListview != null)
                    GameControllerArray.AddListview(MyStatsListview, false);
                // Focus starts on the first cell of the first row on every page.
                GameControllerArray.SetActive(0,0);
            }
            else if(Page == 1)
            {
                foreach (var g in GameCards)
                {
                    // One row per game card, made of that card's own buttons.
                    GameControllerArray.AddRow(g.GetButtons().Cast<IGameController>().ToList());
                }
                GameControllerArray.SetActive(0, 0);
            }
            else if(Page == 2)
            {
                // Only SimpleCardItem children become rows; other children of teamsLayout are
                // passed over. The type test is exact, so a subclass of SimpleCardItem would not
                // match.
                foreach (var v in teamsLayout.Children)
                {
                    if (v.GetType() == typeof(SimpleCardItem))
                    {
                        var c = (SimpleCardItem) v;
                        var l = new List<IGameController>();
                        // Relies on the layout built by SetTeams: the custom layout's last child
                        // is the horizontal StackLayout holding the LINEUP and STATS buttons, so
                        // each team card becomes a two-button row. Any other kind of child there
                        // would fail the casts.
                        foreach (CustomButton customButton in ((StackLayout) c.GetCustomLayout().Children.Last()).Children)
                        {
                            l.Add((IGameController)customButton);
                        }
                        GameControllerArray.AddRow(l);
                    }
                }
                GameControllerArray.SetActive(0, 0);
            }
        }
        /// <summary>
        /// Installs the handlers for the shoulder buttons, the X button and the left stick, and
        /// gives the controller grid the page's scroll view. It clears the grid first; SetPage
        /// fills it again afterwards.
        /// </summary>
        private void SetGameController()
        {
            GameControllerArray.ClearRows();
            // Shoulder buttons step through Home(0), Games(1) and Teams(2). Going right from
            // Teams, or left from Home, opens the player stats screen (3 for the World Cup, 2 for the World Juniors)
            // and leaves Page where it was.
            Shoulder = (left) =>
            {
                if (!left)
                {
                    if (Page == 0)
                    {
                        SetPage(1);
                    }
                    else if (Page == 1)
                    {
                        SetPage(2);
                    }
                    else if (Page == 2)
                    {
                        if (Tournament.Type == TournamentType.WJ)
                        {
                            LANTALIO.Control.Controller.Push(new PlayerStats(2));
                        }
                        else if (Tournament.Type == TournamentType.WC)
                        {
                            LANTALIO.Control.Controller.Push(new PlayerStats(3));
                        }
                        // Page is set again without calling SetPage, so the Teams tab stays shown
                        // and its controller rows are left as they were while the stats screen is
                        // pushed on top.
                        Page = 2;
                    }
                }
                else
                {
                    if (Page == 0)
                    {
                        if (Tournament.Type == TournamentType.WJ)
                        {
                            LANTALIO.Control.Controller.Push(new PlayerStats(2));
                        }
                        else if (Tournament.Type == TournamentType.WC)
                        {
                            LANTALIO.Control.Controller.Push(new PlayerStats(3));
                        }
                        // As on the right edge, Home stays the current page underneath the pushed
                        // stats screen.
                        Page = 0;
                    }
                    else if (Page == 1)
                    {
                        SetPage(0);
                    }
                    else if (Page == 2)
                    {
                        SetPage(1);
                    }
                    else if (Page == 3)
                    {
                        SetPage(2);
                    }
                }
            };
            // X acts as a long press on whatever control has focus. The type checks are exact, so
            // only a GenericGameController or a RowItem reacts; any other control, or no focus
            // (null), does nothing.
            ButtonX = () =>
            {
                var c = GameControllerArray.Get();
                if (c != null && c.GetType() == typeof(GenericGameController))
                {
                    ((GenericGameController)c).OnLongPress();
                }
                else
                {
                    if (c != null && c.GetType() == typeof(RowItem))
                    {
                        ((RowItem)c).OnLongClick();
                    }
                }
            };
          
            // Only the vertical axis is used: y scrolls the page's main scroll view, and x is
            // ignored.
            LeftThumbStick = (x, y) =>
            {
                LayoutFactory.ScrollViewScroll(sv, svstk, y);
            };
            // Hands the scroll view to the controller grid; SetGameStructure and LeftThumbStick
            // both scroll this same view.
            GameControllerArray.ScrollView = sv;
        }

        /// <summary>
        /// Builds every tab once. Before the tournament starts only Home is built, and the bottom
        /// navigation is hidden, so the Games and Teams tabs cannot be reached.
        /// </summary>
        private void Constructor()
        {
            SetHome(false);
            // An inactive tournament has no teams or games to show, so only Home is built and the
            // tab bar and bottom strip are hidden.
            if (Tournament.Status != TournamentStatus.Inactive)
            {
                SetTeams();
                SetGames();
                
                // All three layouts are made visible here, but SetPage runs right after
                // Constructor and hides the two that do not belong to the requested page.
                gamesLayout.IsVisible = true;
                homeLayout.IsVisible = true;
                teamsLayout.IsVisible = true;
            }
            else
            {
                stkBottom.IsVisible = false;
                bottomNav.IsVisible = false;
            }
        }

        /// <summary>
        /// Rebuilds the whole Home tab from scratch, so it can run both at start-up and after every
        /// simulation. The order of sections is: results (once ended), leaders, one standings table
        /// per conference, winners history, then the user team's skaters and goalies. showAll is
        /// passed to SetWinners to choose between the latest ten results and the full history.
        /// </summary>
        private void SetHome(bool showAll)
        {
            homeLayout.Children.Clear();
            // Cleared with homeLayout so the standings tables from an earlier build do not pile up
            // as extra controller rows.
            TeamStandingListView.Clear();
            // The advance button is shown only while the tournament is running; it stays hidden
            // before the start and once it has ended.
            simDay.IsVisible = Tournament.Status != TournamentStatus.Inactive && Tournament.Status != TournamentStatus.Ended ;
            
            // A new ChampionLayout is created on every rebuild, and SetMedals and SetMVP add to
            // this one, so they must run after it exists.
            ChampionLayout = new StackLayout();
            ChampionLayout.Spacing = 0;
            ChampionLayout.IsVisible = false;
            ChampionLayout.Orientation = StackOrientation.Vertical;
            
            Block champions = new Block();
            champions.Text = "Results";
            ChampionLayout.Children.Add(champions);
            homeLayout.Children.Add(ChampionLayout);
            // Medals and the MVP are filled only once the tournament is over; before that
            // ChampionLayout keeps just its hidden header.
            if (Tournament.IsEnded)
            {
                SetMedals();
                SetMVP();
            }

            // Every table sits in a StackLayout inside a horizontal ScrollView so wide tables can
            // scroll sideways. When the tournament is inactive this first scroll view holds an
            // empty layout.
            var statsStackLayout = new StackLayout();

            if (Tournament.Status != TournamentStatus.Inactive)
            {
                Block stats = new Block();
                stats.Text = "Leaders";
                homeLayout.Children.Add(stats);
                
                statsStackLayout.Children.Add( SetPlayerStats());
            }

            var horizontalScroll = new ScrollView();
            horizontalScroll.Orientation = ScrollOrientation.Horizontal;
            horizontalScroll.Content = statsStackLayout;
            homeLayout.Children.Add(horizontalScroll);
            // Teams are split by their Conference index from 0 up to ConferenceCount - 1, and
            // ConferenceNames[i] labels each section, so ConferenceNames needs at least
            // ConferenceCount entries.
            for (var i = 0; i < Tournament.ConferenceCount; i++)
            {
                var teams = Tournament.Teams.Where(x => x.Conference == i).ToList();
                
                Block teamsStanding = new Block();
                teamsStanding.Text = Tournament.ConferenceNames[i];
                homeLayout.Children.Add(teamsStanding);

                statsStackLayout = new StackLayout();
                // Each standings table is also recorded in TeamStandingListView, which is the list
                // SetGameStructure turns into controller rows.
                var stand = SetTeamStanding(teams);
                TeamStandingListView.Add(stand);
                statsStackLayout.Children.Add(stand);

                horizontalScroll = new ScrollView();
                horizontalScroll.Orientation = ScrollOrientation.Horizontal;
                horizontalScroll.Content = statsStackLayout;
                homeLayout.Children.Add(horizontalScroll);
            }
            homeLayout.Children.Add(new Block());

            // Sets Winners to a new table, or to null when there is no past winner; everything
            // below that depends on Winners checks for null.
            SetWinners(showAll);

            if (Winners != null)
            {
                WinnersLayout = new StackLayout();
                WinnersLayout.Children.Add(Winners);
                
                horizontalScroll = new ScrollView();
                horizontalScroll.Orientation = ScrollOrientation.Horizontal;
                horizontalScroll.Content = WinnersLayout;
                homeLayout.Children.Add(horizontalScroll);

                Label viewMore = new Label();
                viewMore.Text = "VIEW MORE";
                viewMore.FontAttributes = FontAttributes.Bold;
                viewMore.FontSize = Theme.TextSize;
                viewMore.TextColor = LANTALIO.Control.Controller.GetPrimaryColor(UserTeam);
                viewMore.HorizontalOptions = LayoutOptions.FillAndExpand;
                viewMore.HorizontalTextAlignment = TextAlignment.End;
                // The toggle reads its own label: while it says "VIEW MORE" it rebuilds Winners
                // with the full history, otherwise with the latest ten. It then replaces the table
                // in WinnersLayout and flips the label, so each press switches between the two
                // states.
                LayoutFactory.SetPress(viewMore, () =>
                {
                    SetWinners(viewMore.Text == "VIEW MORE");
                    WinnersLayout.Children.Clear();
                    WinnersLayout.Children.Add(Winners);
                    viewMore.Text = viewMore.Text == "VIEW MORE" ? "VIEW LESS" : "VIEW MORE";
                });
                homeLayout.Children.Add(horizontalScroll);
                // The toggle only appears when the history has more than ten entries, because with
                // ten or fewer the short and full tables are the same.
                if(Tournament.Winner.Count > 10)
                    homeLayout.Children.Add(viewMore);
            }

            
            horizontalScroll = new ScrollView();
            horizontalScroll.Orientation = ScrollOrientation.Horizontal;
            statsStackLayout = new StackLayout();

            var statsStackLayout2 = new StackLayout();

            // The user team sections appear only once the tournament has started; before then the
            // new scroll views are created but never added to the page.
            if (Tournament.Status != TournamentStatus.Inactive)
            {
                Block separator = new Block();
                homeLayout.Children.Add(separator);
                
                separator = new Block();
                separator.Text = UserTeam.City + " Skater";
                homeLayout.Children.Add(separator);

                statsStackLayout.Children.Add(SetMyPlayerStats());
                horizontalScroll.Content = statsStackLayout;
                homeLayout.Children.Add(horizontalScroll);
                
                separator = new Block();
                homeLayout.Children.Add(separator);
                
                
                separator = new Block();
                separator.Text = UserTeam.City + " Goalie";
                homeLayout.Children.Add(separator);
                              
                horizontalScroll = new ScrollView();
                horizontalScroll.Orientation = ScrollOrientation.Horizontal;

                statsStackLayout2.Children.Add(SetMyGoalieStats());
                horizontalScroll.Content = statsStackLayout2;
                homeLayout.Children.Add(horizontalScroll);
            }

            homeLayout.Children.Add(new Block());
        }

        /// <summary>
        /// Adds the final results in order: winner as 1 (gold or champion), loser of the final as
        /// 2, and the bronze team as 3 only when the tournament awards medals. Last() takes the
        /// newest entry of each list, so Winner and Looser must not be empty, and neither may
        /// Bronze when HasMedal is true.
        /// </summary>
        private void SetMedals()
        {
            ChampionLayout.IsVisible = true;
            ChampionLayout.Children.Add(GetMedalLayout(Tournament.Winner.Last(), 1));
            ChampionLayout.Children.Add(GetMedalLayout(Tournament.Looser.Last(), 2));
            if (Tournament.HasMedal)
            {
                ChampionLayout.Children.Add(GetMedalLayout(Tournament.Bronze.Last(), 3));
            }
        }

        /// <summary>
        /// Adds a spacer and then the MVP row below the medals. Tournament.MVP must be set, because
        /// GetMVPLayout reads its Country and its names.
        /// </summary>
        private void SetMVP()
        {
            ChampionLayout.IsVisible = true;
            ChampionLayout.Children.Add(new Block());
            ChampionLayout.Children.Add(GetMVPLayout(Tournament.MVP));
        }

        /// <summary>
        /// Builds one results row showing the team logo on its primary color, the city and the
        /// label for result. Example: result 2 gives "Silver Medal" when the tournament has medals,
        /// and "Finalist" when it does not.
        /// </summary>
        private StackLayout GetMedalLayout(Team team, int result)
        {
            StackLayout sl = new StackLayout();
            sl.Orientation = StackOrientation.Vertical;
            sl.BackgroundColor = LANTALIO.Control.Controller.Theme.ItemColor;
            sl.Spacing = 0;

            StackLayout rowLayout = new StackLayout();
            rowLayout.Orientation = StackOrientation.Horizontal;
            rowLayout.Margin = new Thickness(5);
            rowLayout.Spacing = 10;

            RoundImage ri = new RoundImage();
            ri.Source = LANTALIO.Control.Controller.GetTeamLogo(team, ImageSize.Medium);
            ri.BackgroundColor = LANTALIO.Control.Controller.GetPrimaryColor(team);
            ri.HeightRequest = 50;
            ri.WidthRequest = 50;
            ri.ClearColor();
            ri.VerticalOptions = LayoutOptions.StartAndExpand;
            ri.HorizontalOptions = LayoutOptions.Fill;

            StackLayout r = new StackLayout();
            r.Orientation = StackOrientation.Vertical;
            r.Spacing = 5;

            rowLayout.Children.Add(ri);
            rowLayout.Children.Add(r);

            Label city = new Label();
            city.FontSize = 18;
            city.FontAttributes = FontAttributes.Bold;
            city.TextColor = Theme.MainTextColor;
            city.Text = team.City;

            string resS;
            // Any result other than 1 or 2 counts as third place; without medals it gets an empty
            // label, but SetMedals only asks for it when HasMedal is true.
            if (result == 1)
                resS = Tournament.HasMedal ? "Gold Medal" : "Champion";
            else if (result == 2)
                resS = Tournament.HasMedal ? "Silver Medal" : "Finalist";
            else
                resS = Tournament.HasMedal ? "Bronze Medal" : "";
            Label res = new Label();
            res.FontSize = 13;
            res.TextColor = Theme.LightTextColor;
            res.Text = resS;

            r.Children.Add(city);
            r.Children.Add(res);

            StackLayout sep = new StackLayout();
            sep.BackgroundColor = Theme.SeparatorColor;
            sep.HeightRequest = 1;

            sl.Children.Add(rowLayout);
            sl.Children.Add(sep);

            return sl;
        }

        /// <summary>
        /// Builds the MVP row with the player's picture and full name. The player and the picture
        /// are also kept in fields so that OnAppearing can set the picture again later.
        /// </summary>
        private StackLayout GetMVPLayout(Player p)
        {
            StackLayout sl = new StackLayout();
            sl.Orientation = StackOrientation.Vertical;
            sl.BackgroundColor = LANTALIO.Control.Controller.Theme.ItemColor;
            sl.Spacing = 0;

            StackLayout rowLayout = new StackLayout();
            rowLayout.Orientation = StackOrientation.Horizontal;
            rowLayout.Margin = new Thickness(5);
            rowLayout.Spacing = 10;

            MVP = p;
            RoundImage = new RoundImage();
            RoundImage.HeightRequest = 50;
            RoundImage.WidthRequest = 50;
            RoundImage.VerticalOptions = LayoutOptions.StartAndExpand;
            RoundImage.HorizontalOptions = LayoutOptions.Fill;
            RoundImage.SetPlayer(MVP, MVP.Country);

            StackLayout r = new StackLayout();
            r.Orientation = StackOrientation.Vertical;
            r.Spacing = 5;

            rowLayout.Children.Add(RoundImage);
            rowLayout.Children.Add(r);

            Label city = new Label();
            city.FontSize = 18;
            city.FontAttributes = FontAttributes.Bold;
            city.TextColor = Theme.MainTextColor;
            city.Text = p.FirstName + " " + p.LastName;

            string resS = "Most Valuable Player";
            Label res = new Label();
            res.FontSize = 13;
            res.TextColor = Theme.LightTextColor;
            res.Text = resS;

            r.Children.Add(city);
            r.Children.Add(res);

            StackLayout sep = new StackLayout();
            sep.BackgroundColor = Theme.SeparatorColor;
            sep.HeightRequest = 1;

            sl.Children.Add(rowLayout);
            sl.Children.Add(sep);

            return sl;
        }

        /// <summary>
        /// Adds cards only for games that do not have one yet. Games are sorted newest first, and
        /// GameCards.Count is read once before the loop, so only the first Games.Count -
        /// gameFinalsCount entries qualify. Example: with 10 games and 6 cards, 10 - i &gt; 6 holds
        /// for i from 0 to 3, so the four newest games get cards. Each card goes to the section
        /// matching its GameDescription; any other description gets a card in GameCards but is
        /// placed in no section.
        /// </summary>
        private void SetGames()
        {
            var games = Tournament.Games.OrderByDescending(x => x.Date).ToList();
            int gameFinalsCount = GameCards.Count;
            // The loop bound uses Tournament.Games.Count, which matches games.Count because games
            // is a sorted copy of the same list.
            for (var i = 0; i < Tournament.Games.Count; i++)
            {
                var game = games[i];
                if (Tournament.Games.Count - i > gameFinalsCount)
                {
                    GameCard gc = new GameCard(game, Tournament);
                    GameCards.Add(gc);

                    if (game.GameDescription == "Preliminary Rounds")
                    {
                        stkPreliminary.IsVisible = true;
                        stkPreliminary.Children.Add(gc);
                    }
                    else if (game.GameDescription == "Quarterfinals")
                    {
                        stkElimination.IsVisible = true;
                        stkQuarterFinals.Children.Add(gc);
                    }
                    else if (game.GameDescription == "Semifinals")
                    {
                        stkElimination.IsVisible = true;
                        stkSemiFinals.Children.Add(gc);
                    }
                    else if (game.GameDescription == "Relegation")
                    {
                        stkRelegation.IsVisible = true;
                        stkRelegation.Children.Add(gc);
                    }
                    else if (game.GameDescription == "Gold Medal Game" || game.GameDescription == "Bronze Medal Game" ||
                             game.GameDescription == "Finals")
                    {
                        stkFinals.IsVisible = true;
                        if (game.GameDescription == "Gold Medal Game")
                        {
                            // The gold medal game is inserted at position 1, just after the first
                            // child, so it sits above cards that were appended. This needs
                            // stkFinals to already hold at least one child.
                            stkFinals.Children.Insert(1, gc);
                        }
                        else
                        {
                            stkFinals.Children.Add(gc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds one card per team with its record and world rank, an overall chart and LINEUP
        /// and STATS buttons. The button row must stay the last child of the custom layout, because
        /// SetGameStructure reads it from there to build controller rows.
        /// </summary>
        private void SetTeams()
        {
            teamsLayout.Children.Clear();
            TeamCards.Clear();
            // The rank counts from 1 in the order given by ascending GetSeasonPoints, so the first
            // team in that order is shown as rank 1.
            int i = 1;
            foreach (var team in Tournament.Teams.OrderBy(x => x.GetSeasonPoints()))
            {
                var simpleCardItem = new SimpleCardItem();
                simpleCardItem.Build(team.City,
                    team.GetStats(Tournament.StatType, Hockey_Legacy_2.Model.League.Year).Fiche + " | World Rank: " + i + LANTALIO.Control.Controller.GetFullIntSuffix(i), false);
                simpleCardItem.SetHeaderImage(LANTALIO.Control.Controller.GetTeamLogo(team, ImageSize.Small));

                var layout = new StackLayout();
                layout.Orientation = StackOrientation.Vertical;

                StackLayout sl = new StackLayout();
                sl.Orientation = StackOrientation.Horizontal;
                sl.Padding = new Thickness(0, 10);

                CustomButton linup = new CustomButton();
                linup.BackgroundColor = Theme.DrawerSelectedColor;
                linup.TextColor = Color.White;
                linup.Text = "LINEUP";
                // The lineup screen gets every tournament team plus this one, with the WorldCup
                // league for a WC tournament and WorldJuniors for any other type.
                linup.OnClick = () =>
                {
                    LANTALIO.Control.Controller.Push(new LineupViewLine(Tournament.Teams, team, true, false,
                        Tournament.Type == TournamentType.WC ? LeagueId.WorldCup : LeagueId.WorldJuniors, false));
                };
                linup.Build();

                CustomButton stats = new CustomButton();
                stats.BackgroundColor = Theme.DrawerSelectedColor;
                stats.TextColor = Color.White;
                stats.Text = "STATS";
                // Opens the stats screen filtered to this team: 3 for the World Cup, 2 for the
                // World Juniors, and nothing for other types.
                stats.OnClick = () =>
                {
                    if (Tournament.Type == TournamentType.WJ)
                    {
                        LANTALIO.Control.Controller.Push(new PlayerStats(2, team));
                    }
                    else if (Tournament.Type == TournamentType.WC)
                    {
                        LANTALIO.Control.Controller.Push(new PlayerStats(3, team));
                    }
                };
                stats.Build();

                sl.Children.Add(linup);
                sl.Children.Add(stats);

                layout.Children.Add(GetOverallLayout(team));
                layout.Children.Add(sl);

                simpleCardItem.SetCustomLayout(layout);

                TeamCards.Add(simpleCardItem);
                teamsLayout.Children.Add(simpleCardItem);

                i++;
            }
        }

        /// <summary>
        /// Records the page, scrolls back to the top, shows only that page's layout and then
        /// rebuilds the controller rows for it. Values other than 0, 1 and 2 change no visibility,
        /// but Page is still stored and the grid is still rebuilt.
        /// </summary>
        private void SetPage(int page)
        {
            Page = page;
            sv.ScrollToAsync(0, 0, false);
            if (Page == 0)
            {
                bottomNav.SetActive(0);
                // The advance button belongs to Home only, and even there it is shown only while
                // the tournament is running.
                simDay.IsVisible = Tournament.Status != TournamentStatus.Inactive && Tournament.Status != TournamentStatus.Ended ;
                teamsLayout.IsVisible = false;
                blockTeams.IsVisible = false;
                gamesLayout.IsVisible = false;
                homeLayout.IsVisible = true;
            }
            else if (Page == 1)
            {
                bottomNav.SetActive(1);
                simDay.IsVisible = false;
                teamsLayout.IsVisible = false;
                blockTeams.IsVisible = false;
                gamesLayout.IsVisible = true;
                homeLayout.IsVisible = false;
            }
            else if (Page == 2)
            {
                bottomNav.SetActive(2);
                simDay.IsVisible = false;
                teamsLayout.IsVisible = true;
                blockTeams.IsVisible = true;
                gamesLayout.IsVisible = false;
                homeLayout.IsVisible = false;
            }
            SetGameStructure();
        }

        /// <summary>
        /// Opens the simulation sheet for the day after today. First() throws if the day list has
        /// no entry whose ID is Today.ID + 1. The two empty callbacks and the null arguments leave
        /// those hooks unused; OnSimulationStopped is the hook that refreshes this page.
        /// </summary>
        private async void SimDay_Clicked(object sender, EventArgs e)
        {
            SimulationBottomSheet sheet = new SimulationBottomSheet(Hockey_Legacy_2.Model.League.DayList.First(x => x.ID == Hockey_Legacy_2.Model.League.Today.ID + 1),
                () =>
                {
                },  (b) =>
                {
                }, null, null, null, OnSimulationStopped, null, true);
            await PopupNavigation.Instance.PushAsync(sheet.BuildDefault());
        }

        /// <summary>
        /// The refresh is queued on the main thread because it rebuilds views and may be called
        /// from elsewhere. Order matters: the existing game cards are updated before SetGames,
        /// which then adds cards only for games that are new since the last build.
        /// </summary>
        private void OnSimulationStopped()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The team cards are built again, each with its own team's record and rank.
                SetTeams();

                for (int i = 0; i < GameCards.Count; i++)
                {
                    GameCards[i].Update();
                }
                SetGames();

                // Home is rebuilt with the short winners list, so an expanded VIEW MORE state goes
                // back to the latest ten.
                SetHome(false);
            });
        }

        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ContentColor;
            stkBottom.BackgroundColor = Theme.ItemColor;
        }

        /// <summary>
        /// The page title is the tournament name, and it is also passed to the shared controller's
        /// title.
        /// </summary>
        public override void SetText()
        {
            Title = Tournament.Name;
            LANTALIO.Control.Controller.SetTitle(Title);
        }

        public override void SetImages()
        {

        }

        /// <summary>
        /// Tabs 0 to 2 switch pages through SetPage, which also rebuilds the controller rows.
        /// </summary>
        public override void SetGestures()
        {
            bottomNav.SetOnClick(0, () =>
            {
                SetPage(0);
            });
            bottomNav.SetOnClick(1, () =>
            {
                SetPage(1);
            });
            bottomNav.SetOnClick(2, () =>
            {
                SetPage(2);
            });
            // The fourth tab does not switch pages. It opens the stats screen: 3 for the World Cup, 2 for
            // the World Juniors, nothing for other types.
            bottomNav.SetOnClick(3, () =>
            {
                if (Tournament.Type == TournamentType.WJ)
                {
                    LANTALIO.Control.Controller.Push(new PlayerStats(2));
                }
                else if (Tournament.Type == TournamentType.WC)
                {
                    LANTALIO.Control.Controller.Push(new PlayerStats(3));
                }
            }, false);
        }

        public override void SetToolbar()
        {
        }

        /// <summary>
        /// Builds three round gauges in the order OFF, DEF, GOA. Each takes a 0 to 100 team rating
        /// divided by 100 as its fill, for example Offense 85 gives Percent 0.85, and the number
        /// shown is that fraction times 100 written as text.
        /// </summary>
        private StackLayout GetOverallLayout(Team team)
        {
            StackLayout sl = new StackLayout();
            sl.Orientation = StackOrientation.Horizontal;
            CircularProgressBar goa = new CircularProgressBar();
            goa.Text = "GOA";
            goa.HorizontalOptions = LayoutOptions.FillAndExpand;
            goa.VerticalOptions = LayoutOptions.FillAndExpand;
            goa.Percent = team.Goaltending / 100f;
            goa.Number = (goa.Percent * 100).ToString();

            CircularProgressBar off = new CircularProgressBar();
            off.Text = "OFF";
            off.HorizontalOptions = LayoutOptions.FillAndExpand;
            off.VerticalOptions = LayoutOptions.FillAndExpand;
            off.Percent = team.Offense / 100f;
            off.Number = (off.Percent * 100).ToString();

            CircularProgressBar def = new CircularProgressBar();
            def.Text = "DEF";
            def.HorizontalOptions = LayoutOptions.FillAndExpand;
            def.VerticalOptions = LayoutOptions.FillAndExpand;
            def.Percent = team.Defense / 100f;
            def.Number = (def.Percent * 100).ToString();

            sl.Children.Add(off);
            sl.Children.Add(def);
            sl.Children.Add(goa);
            return sl;
        }

        /// <summary>
        /// Builds a standings table for one conference. Rows are ordered by Stats.Points from high
        /// to low, while the numbers shown come from GetStats for the tournament stat type and
        /// league year. PointSystem 0 gives seven columns with no overtime wins; any other value
        /// adds an OTW column, making eight. The logo rows and the ID list run parallel to the data
        /// rows, so row r shows ids[r].
        /// </summary>
        public DataListView SetTeamStanding(List<Team> teams)
        {
            List<string[]> teamsString = new List<string[]>();
            List<string[]> logos = new List<string[]>();
            
            var ids = new List<int>();
            var teamsInStandingOrder = teams.OrderByDescending(x => x.Stats.Points).ToList();

            DataListView teamListview = null;
            if (Hockey_Legacy_2.Model.League.GameConfig.PointSystem == 0)
            {
                for (int i = 0; i < teamsInStandingOrder.Count(); i++)
                {
                    var team = teamsInStandingOrder[i];
                    var stats = team.GetStats(Tournament.StatType, Hockey_Legacy_2.Model.League.Year);
                    teamsString.Add(new[]
                    {
                        (i + 1).ToString(), team.ShortCity, stats.GamePlayed.ToString(), stats.Win.ToString(),
                        stats.Loss.ToString(), stats.OTL.ToString(), stats.Points.ToString()
                    });
                    // Each image row has one entry per column, and only the team column holds a
                    // logo; the others stay empty.
                    logos.Add(new[]
                    {
                        "", LANTALIO.Control.Controller.GetTeamLogo(team, ImageSize.Small), "", "", "", "",
                        ""
                    });
                    ids.Add(team.ID);
                }

                var teamHeaders = new[] { "#", "TEAM", "GP", "W", "L", "OTL", "P" };
                teamListview = new DataListView(teamsString, teamHeaders, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
                {
                    Width = new[]
                    {
                        LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.Name), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat),
                        LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat),
                        LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat)
                    }
                };
                teamListview.AddImages(logos);
                teamListview.SetId(ids);
                teamListview.SetInformations(new List<string>
                {
                    "Rank",
                    "Team",
                    "Games played",
                    "Wins",
                    "Losses",
                    "Overtime losses",
                    "Points"
                });
                teamListview.HeaderBackgroundColor = LANTALIO.Control.Controller.GetSecondaryColor(Hockey_Legacy_2.Model.League.ActiveTeam);
                teamListview.HeaderTextColor = Color.White;
                // Press and long press do the same thing. The lambdas capture teamListview, which
                // already holds the built table by the time a press can happen.
                teamListview.LongPress = (o) => { TeamListViewPress(o, teamListview); };
                teamListview.Press = (o) => { TeamListViewPress(o, teamListview); };
                teamListview.SetIsBounceEnabled(false);
                teamListview.TextAlignment = new[]
                {
                    TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center,
                    TextAlignment.Center, TextAlignment.Center, TextAlignment.Center
                };
                teamListview.Build();
            }
            else
            {
                for (int i = 0; i < teamsInStandingOrder.Count(); i++)
                {
                    var team = teamsInStandingOrder[i];
                    var stats = team.GetStats(Tournament.StatType, Hockey_Legacy_2.Model.League.Year);
                    teamsString.Add(new[]
                    {
                    (i + 1).ToString(), team.ShortCity, stats.GamePlayed.ToString(), stats.Win.ToString(), stats.Loss.ToString(),
                    stats.OTW.ToString(), stats.OTL.ToString(), stats.Points.ToString()
                });
                    logos.Add(new[]
                    {
                    "",
                    LANTALIO.Control.Controller.GetTeamLogo(team, ImageSize.Small),
                    "", "", "", "", "", ""
                });
                    ids.Add(team.ID);
                }

                var teamHeaders = new[] { "#", "TEAM", "GP", "W", "L",
                "OTW", "OTL", "P" };
                teamListview = new DataListView(teamsString, teamHeaders, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
                teamListview.Width = new[]
                {
                    LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.Name), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat),LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat),
                    LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat)
                };
                teamListview.AddImages(logos);
                teamListview.SetId(ids);
                teamListview.SetInformations(new List<string>
                {
                    "Rank",
                    "Team",
                    "Games played",
                    "Wins",
                    "Losses",
                    "Overtime wins",
                    "Overtime losses",
                    "Points"
                });
                teamListview.HeaderBackgroundColor = LANTALIO.Control.Controller.GetSecondaryColor(Hockey_Legacy_2.Model.League.ActiveTeam);
                teamListview.HeaderTextColor = Color.White;
                teamListview.LongPress = (o) => { TeamListViewPress(o, teamListview); };
                teamListview.Press = (o) => { TeamListViewPress(o, teamListview); };
                teamListview.SetIsBounceEnabled(false);
                teamListview.TextAlignment = new[]
                {
                    TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center,
                    TextAlignment.Center, TextAlignment.Center, TextAlignment.Center
                };
                teamListview.Build();
            }

            return teamListview;
        }

        /// <summary>
        /// Ignores presses until the tournament has started. It treats the pressed item's Text as
        /// the 1-based rank from the first column, so "3" gives row 2 and the team ID stored for
        /// that row, then opens that team's lineup with the same league choice as the LINEUP
        /// button.
        /// </summary>
        private void TeamListViewPress(object o, DataListView list)
        {
            if (Tournament.Status != TournamentStatus.Inactive)
            {
                var row = Convert.ToInt32(((IOnClick)o).Text) - 1;
                // First() throws if no tournament team has the stored ID, so the IDs given to
                // SetId must come from Tournament.Teams.
                Team t = Tournament.Teams.First(x => x.ID == list.GetId(row));
                LANTALIO.Control.Controller.Push(new LineupViewLine(Tournament.Teams, t, true, false,
                    Tournament.Type == TournamentType.WC ? LeagueId.WorldCup : LeagueId.WorldJuniors, false));
            }
        }

        /// <summary>
        /// Builds the results history newest first, with one row per past edition, or sets Winners
        /// to null when there is none. Example: 12 winners and showAll false gives 10 rows; i = 0
        /// reads index 11 under StartDate.Year, and i = 9 reads index 2 under StartDate.Year - 9.
        /// Looser, and Bronze when HasMedal, must be at least as long as Winner, since they are
        /// read with the same index.
        /// </summary>
        public void SetWinners(bool showAll)
        {
            if (Tournament.Winner.Count > 0)
            {
                List<string[]> dd = new List<string[]>();
                List<string[]> winnersLogos = new List<string[]>();
                // The short list shows at most ten editions, for example 12 winners gives 10 rows;
                // showAll shows all of them.
                int sizeToDisplay = showAll ? Tournament.Winner.Count : Math.Min(Tournament.Winner.Count, 10);
                if (Tournament.HasMedal)
                {
                    for (int i = 0; i < sizeToDisplay; i++)
                    {
                        var j = Tournament.Winner.Count - 1 - i;
                        dd.Add(new[]
                        {
                        " " + (Tournament.StartDate.Year - i),
                        Tournament.Winner[j].ShortCity,
                        Tournament.Looser[j].ShortCity,
                        Tournament.Bronze[j].ShortCity
                    });
                        winnersLogos.Add(new[]
                        {
                        "",
                        LANTALIO.Control.Controller.GetTeamLogo(Tournament.Winner[j], ImageSize.Small),
                        LANTALIO.Control.Controller.GetTeamLogo(Tournament.Looser[j], ImageSize.Small),
                        LANTALIO.Control.Controller.GetTeamLogo(Tournament.Bronze[j], ImageSize.Small)
                    });
                    }

                    var winnerHeader = new[] { "YEAR", "GOLD", "SILVER", "BRONZE" };
                    Winners = new DataListView(dd, winnerHeader,
                        Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
                    {
                        Width = new[] { LANTALIO.Control.Controller.GetListWidth(ListWidth.Contract), LANTALIO.Control.Controller.GetListWidth(ListWidth.Contract), LANTALIO.Control.Controller.GetListWidth(ListWidth.Contract), LANTALIO.Control.Controller.GetListWidth(ListWidth.Contract) }
                    };
                    Winners.AddImages(winnersLogos);
                    Winners.HeaderBackgroundColor = LANTALIO.Control.Controller.GetSecondaryColor(Hockey_Legacy_2.Model.League.ActiveTeam);
                    Winners.HeaderTextColor = Color.White;
                    // The table has no press handlers and passes touches through, so rows cannot
                    // be opened from it.
                    Winners.InputTransparent = true;
                    Winners.SetIsBounceEnabled(false);
                    // A new enum array holds only default values, so every column uses
                    // TextAlignment.Start.
                    Winners.TextAlignment = new TextAlignment[4];
                    Winners.Build();
                }
                else
                {
                    for (int i = 0; i < sizeToDisplay; i++)
                    {
                        var j = Tournament.Winner.Count - 1 - i;
                        dd.Add(new[]
                        {
                        " " + (Tournament.StartDate.Year - i),
                        Tournament.Winner[j].ShortCity,
                        Tournament.Looser[j].ShortCity
                    });
                        winnersLogos.Add(new[]
                        {
                        "",
                        LANTALIO.Control.Controller.GetTeamLogo(Tournament.Winner[j], ImageSize.Small),
                        LANTALIO.Control.Controller.GetTeamLogo(Tournament.Looser[j], ImageSize.Small)
                    });
                    }
                    var winnerHeader = new[] { "YEAR", "WINNER", "FINALIST" };
                    Winners = new DataListView(dd, winnerHeader,
                        Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
                    {
                        Width = new[] { LANTALIO.Control.Controller.GetListWidth(ListWidth.Contract), LANTALIO.Control.Controller.GetListWidth(ListWidth.Contract), LANTALIO.Control.Controller.GetListWidth(ListWidth.Contract) }
                    };
                    Winners.AddImages(winnersLogos);
                    Winners.HeaderBackgroundColor = LANTALIO.Control.Controller.GetSecondaryColor(Hockey_Legacy_2.Model.League.ActiveTeam);
                    Winners.HeaderTextColor = Color.White;
                    Winners.SetIsBounceEnabled(false);
                    Winners.InputTransparent = true;
                    Winners.TextAlignment = new TextAlignment [3];
                    Winners.Build();
                }
            }
            else
            {
                Winners = null;
            }
        }

        /// <summary>
        /// Builds the leaders table from the five skaters with the most points for the tournament
        /// stat type and league; fewer skaters give fewer rows. Row r carries ids[r] and the
        /// player's flag in the name column, and both press and long press open that player.
        /// </summary>
        public DataListView SetPlayerStats()
        {
            List<string[]> playersString = new List<string[]>();
            // Take(5) keeps the top five in the sorted order; skaters tied on points keep the
            // order GetSkaters returned them in.
            IEnumerable<Skater> players = Tournament.GetSkaters().OrderByDescending(x => x.GetStats(Tournament.StatType, Tournament.LeagueId).Point).Take(5).ToList();
            List<string[]> playerLogos = new List<string[]>();

            var ids = new List<int>();
            for (int i = 0; i < players.Count(); i++)
            {
                var player = players.ElementAt(i);

                var stats = player.GetStats(Tournament.StatType, Tournament.LeagueId);
                playersString.Add(new[]
                {
                    (i + 1).ToString(),
                    player.ShortFirstName + player.LastName,
                    stats.GamePlayed.ToString(),
                    stats.Goal.ToString(),
                    stats.Assist.ToString(),
                    stats.Point.ToString(),
                    stats.Shot.ToString(),
                    stats.PlusMinus.ToString()
                });
                ids.Add(player.ID);
                playerLogos.Add(new[]
                {
                    "",
                    LANTALIO.Control.Controller.GetFlag(player.Country, ImageSize.Small),
                    "",
                    "",
                    "", "", "", ""
                });
            }

            var statsHeader = new[] { "#", "NAME", "GP", "G", "A", "P", "S", "+/-" };
            StatsListview = new DataListView(playersString, statsHeader, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
            {
                Width = new[]
                {
                    LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.Name), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat),
                    LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat),
                    LANTALIO.Control.Controller.GetListWidth(ListWidth.TripleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.TripleStat)
                },
                HeaderBackgroundColor = LANTALIO.Control.Controller.GetSecondaryColor(Hockey_Legacy_2.Model.League.ActiveTeam),
                HeaderTextColor = Color.White
            };
            StatsListview.SetInformations(new List<string>
            {
                "Rank",
                "Name",
                "Games played",
                "Goals",
                "Assists",
                "Points",
                "Shots",
                "Plus-Minus"
            });
            StatsListview.SetId(ids);
            StatsListview.AddImages(playerLogos);
            StatsListview.SetIsBounceEnabled(false);
            StatsListview.TextAlignment = new[]
            {
                TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center,
                TextAlignment.Center, TextAlignment.Center, TextAlignment.Center
            };
            StatsListview.Press = ListView_ItemTapped;
            StatsListview.LongPress = PlayerLongPress;
            StatsListview.Build();

            return StatsListview;
        }

        /// <summary>
        /// Same columns as the leaders table, but listing every skater of the user team, ordered by
        /// points from high to low, with no limit on the number of rows.
        /// </summary>
        public DataListView SetMyPlayerStats()
        {
            List<string[]> playersString = new List<string[]>();
            var players = Tournament.GetSkaters().Where(x => x.TeamID == UserTeam.ID)
                .OrderByDescending(x => x.GetStats(Tournament.StatType, Tournament.LeagueId).Point).ToList();
            List<string[]> playerLogos = new List<string[]>();

            var ids = new List<int>();
            for (int i = 0; i < players.Count; i++)
            {
                var player = players[i];
                var stats = player.GetStats(Tournament.StatType, Tournament.LeagueId);
                playersString.Add(new[]
                {
                    (i + 1).ToString(),
                    player.ShortFirstName + player.LastName,
                    stats.GamePlayed.ToString(),
                    stats.Goal.ToString(),
                    stats.Assist.ToString(),
                    stats.Point.ToString(),
                    stats.Shot.ToString(),
                    stats.PlusMinus.ToString()
                });
                ids.Add(player.ID);
                playerLogos.Add(new[]
                {
                    "",
                    LANTALIO.Control.Controller.GetFlag(player.Country, ImageSize.Small),
                    "",
                    "",
                    "",
                    "",
                    "",
                    ""
                });
            }
            
            var statsHeader = new[] { "#", "NAME", "GP", "G", "A", "P", "S", "+/-" };
            MyStatsListview = new DataListView(playersString, statsHeader, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
            {
                Width = new[]
                {
                    LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.Name), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat),
                    LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat),
                    LANTALIO.Control.Controller.GetListWidth(ListWidth.TripleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.TripleStat)
                }
            };
            MyStatsListview.HeaderBackgroundColor = LANTALIO.Control.Controller.GetSecondaryColor(Hockey_Legacy_2.Model.League.ActiveTeam);
            MyStatsListview.HeaderTextColor = Color.White;
            MyStatsListview.SetInformations(new List<string>
            {
                "Rank",
                "Name",
                "Games played",
                "Goals",
                "Assists",
                "Points",
                "Shots",
                "Plus-Minus"
            });
            MyStatsListview.SetId(ids);
            MyStatsListview.AddImages(playerLogos);
            MyStatsListview.SetIsBounceEnabled(false);
            MyStatsListview.TextAlignment = new[]
            {
                TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center,
                TextAlignment.Center, TextAlignment.Center, TextAlignment.Center
            };
            MyStatsListview.Press = MyListView_ItemTapped;
            MyStatsListview.LongPress = MyPlayerLongPress;
            MyStatsListview.Build();

            return MyStatsListview;
        }

        /// <summary>
        /// Lists the user team's goalies ordered by wins from high to low, showing games played,
        /// wins, goals against average, save percentage and shutouts. Both press and long press
        /// open the goalie's card.
        /// </summary>
        public DataListView SetMyGoalieStats()
        {
            List<string[]> playersString = new List<string[]>();
            var goalies = Tournament.GetGoalies().Where(x => x.TeamID == UserTeam.ID).OrderByDescending(x => x.GetStats(Tournament.StatType, Tournament.LeagueId).Win).ToList();
            List<string[]> playerLogos = new List<string[]>();

            var ids = new List<int>();
            for (int i = 0; i < goalies.Count; i++)
            {
                var goalie = goalies[i];
                var stats = goalie.GetStats(Tournament.StatType, Tournament.LeagueId);
                // The flag row is added before the data row, but the two lists still stay parallel
                // because both are appended once per goalie.
                playerLogos.Add(new[]
                {
                    "",
                    LANTALIO.Control.Controller.GetFlag(goalie.Country, ImageSize.Small),
                    "",
                    "",
                    "", "", ""
                });
                playersString.Add(new[]
                {
                    (i + 1).ToString(),
                    goalie.ShortFirstName + goalie.LastName,
                    stats.GamePlayed.ToString(),
                    stats.Win.ToString(),
                    stats.GAA.ToString("0.00").Replace(",", "."),
                    stats.SVS.ToString("0.000").Replace(",", "."),
                    stats.Shutout.ToString()
                });
                ids.Add(goalie.ID);
            }

            var statsHeader = new[] { "#", "NAME", "GP", "W", "GAA", "SVS", "SO" };
            MyGoalieStatsListview = new DataListView(playersString, statsHeader, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
            {
                Width = new[]
                    {
                        LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.Name), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat),
                        LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat),
                        LANTALIO.Control.Controller.GetListWidth(ListWidth.TripleStat)
                    }
            };
            MyGoalieStatsListview.HeaderBackgroundColor = LANTALIO.Control.Controller.GetSecondaryColor(Hockey_Legacy_2.Model.League.ActiveTeam);
            MyGoalieStatsListview.HeaderTextColor = Color.White;
            MyGoalieStatsListview.SetInformations(new List<string>
            {
                "Rank",
                "Name",
                "Games played",
                "Wins",
                "Goals against average",
                "Save percentage",
                "Shutouts"
            });
            MyGoalieStatsListview.SetId(ids);
            MyGoalieStatsListview.AddImages(playerLogos);
            MyGoalieStatsListview.SetIsBounceEnabled(false);
            MyGoalieStatsListview.TextAlignment = new[]
            {
                TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center,
                TextAlignment.Center, TextAlignment.Center
            };
            MyGoalieStatsListview.Press = MyGoalieListView_ItemTapped;
            MyGoalieStatsListview.LongPress = MyGoalieListView_ItemTapped;
            MyGoalieStatsListview.Build();

            return MyGoalieStatsListview;
        }

        /// <summary>
        /// Reads the pressed item's Text as a 1-based rank, so row = rank - 1, and opens that
        /// player from the leaders table. Prospects open a RookieCard found by the same ID in
        /// RookieList, where First() throws if the ID is missing; other players open a PlayerCard.
        /// </summary>
        private void PlayerLongPress(object o)
        {
            var row = Convert.ToInt32(((IOnClick)o).Text) - 1;
            var p = Hockey_Legacy_2.Model.League.GetPlayer(StatsListview.GetId(row));
            if (p.IsProspect)
            {
                LANTALIO.Control.Controller.Push(new RookieCard(Hockey_Legacy_2.Model.League.RookieList.First(x => x.ID == p.ID)));
            }
            else
            {
                LANTALIO.Control.Controller.Push(new PlayerCard(p));
            }
        }

        /// <summary>
        /// The same lookup as PlayerLongPress, but the ID comes from the user team's skater table.
        /// </summary>
        private void MyPlayerLongPress(object o)
        {
            var row = Convert.ToInt32(((IOnClick)o).Text) - 1;
            var p = Hockey_Legacy_2.Model.League.GetPlayer(MyStatsListview.GetId(row));
            if (p.IsProspect)
            {
                LANTALIO.Control.Controller.Push(new RookieCard(Hockey_Legacy_2.Model.League.RookieList.First(x => x.ID == p.ID)));
            }
            else
            {
                LANTALIO.Control.Controller.Push(new PlayerCard(p));
            }
        }

        /// <summary>
        /// A plain tap does the same as a long press: rank 1 maps to ID index 0 of the leaders
        /// table, and the right card is pushed for that player.
        /// </summary>
        private void ListView_ItemTapped(object o)
        {
            var row = Convert.ToInt32(((IOnClick)o).Text);
            int ID = StatsListview.GetId(row - 1);

            var p = Hockey_Legacy_2.Model.League.GetPlayer(ID);
            if (p.IsProspect)
            {
                LANTALIO.Control.Controller.Push(new RookieCard(Hockey_Legacy_2.Model.League.RookieList.First(x => x.ID == p.ID)));
            }
            else
            {
                LANTALIO.Control.Controller.Push(new PlayerCard(p));
            }
        }

        /// <summary>
        /// Tap on the user team's skater table; it resolves the row against MyStatsListview instead
        /// of the leaders table.
        /// </summary>
        private void MyListView_ItemTapped(object o)
        {
            var row = Convert.ToInt32(((IOnClick)o).Text);
            int ID = MyStatsListview.GetId(row - 1);

            var p = Hockey_Legacy_2.Model.League.GetPlayer(ID);
            if (p.IsProspect)
            {
                LANTALIO.Control.Controller.Push(new RookieCard(Hockey_Legacy_2.Model.League.RookieList.First(x => x.ID == p.ID)));
            }
            else
            {
                LANTALIO.Control.Controller.Push(new PlayerCard(p));
            }
        }

        /// <summary>
        /// Used for both tap and long press on the goalie table, resolving the row against
        /// MyGoalieStatsListview.
        /// </summary>
        private void MyGoalieListView_ItemTapped(object o)
        {
            var row = Convert.ToInt32(((IOnClick)o).Text);
            int ID = MyGoalieStatsListview.GetId(row - 1);

            var p = Hockey_Legacy_2.Model.League.GetPlayer(ID);
            if (p.IsProspect)
            {
                LANTALIO.Control.Controller.Push(new RookieCard(Hockey_Legacy_2.Model.League.RookieList.First(x => x.ID == p.ID)));
            }
            else
            {
                LANTALIO.Control.Controller.Push(new PlayerCard(p));
            }
        }
        
        /// <summary>
        /// When the page shows again, the MVP picture is set once more from the stored player. This
        /// only happens once GetMVPLayout has run, which means the tournament has ended.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            if (RoundImage != null && MVP != null)
            {
                RoundImage.SetPlayer(MVP, MVP.Country);
            }
        }
    }
}
