/*
 * Builds a page of sortable player statistic tables, with separate skater and goalie layouts, for
 * four categories: the active league's regular season, its playoffs, the World Juniors and the
 * World Cup. The constructor picks the category from its from argument (0 season, 1 playoffs, 2
 * World Juniors, 3 World Cup), builds the skater table, may narrow it to one team, and hands
 * callbacks to a bottom-sheet filter. Those callbacks swap skaters and goalies or change category,
 * rebuilding Listview into listContainer and then re-pointing the game controller hooks at the new
 * list. Tapping or long-pressing a row maps its rank back to a player id and opens that player's
 * card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Enumerable;
using HLMCore.Model;
using Rg.Plugins.Popup.Services;
using Device = Xamarin.Forms.Device;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayerStats : HLMPage
    {
        /// <summary>
        /// Position filter badges built in Constructor from the labels ALL, LW, C, RW, D and G,
        /// with ALL switched on; they go to the filter sheet as the first badge group.
        /// </summary>
        private List<Badge> Positions { get; set; }
        /// <summary>
        /// Status filter badges (ALL, ROOKIE) with ALL switched on, passed to the filter sheet as
        /// the second badge group after Positions.
        /// </summary>
        private List<Badge> Status { get; set; }
        /// <summary>
        /// Tracks which kind of table is on screen: each skater builder sets it true and each
        /// goalie builder sets it false. ChangeListConfiguration and ChangeCategory read it to
        /// decide which builder to call.
        /// </summary>
        private bool IsSkater { get; set; }
        /// <summary>
        /// City name of the team the table is narrowed to, or "All"; the filter sheet receives it
        /// at creation and writes it back through UpdateSelectedTeam.
        /// </summary>
        private string SelectedTeam { get; set; }
        /// <summary>
        /// The table currently shown. Every builder replaces it with a new DataListView, and the
        /// row handlers and game controller hooks read it, so they act on whichever table was built
        /// last.
        /// </summary>
        private DataListView Listview { get; set; }
        /// <summary>
        /// Bottom sheet with the filter controls; Constructor builds a new one on each call and the
        /// Filter toolbar button pushes it.
        /// </summary>
        private BottomSheet Filter { get; set; }
        /// <summary>
        /// Category code 0 to 3, matching the from argument; OnTeamChanged reuses it to rebuild the
        /// same category.
        /// </summary>
        private int From { get; set; }
        /// <summary>
        /// Teams offered by the filter sheet for the current category; set in Constructor and
        /// replaced by OnUpdateTeamList.
        /// </summary>
        private List<Team> TeamList { get; set; }
        /// <summary>
        /// Whether the major league was active when Constructor last ran; the League toolbar button
        /// flips to the other league by passing its negation.
        /// </summary>
        private bool MajorLeague { get; set; }

        /// <summary>
        /// The base call with true and Render come before Constructor; from selects the category,
        /// and a non-null team narrows the first table to that team.
        /// </summary>
        public PlayerStats(int from, Team team = null) : base(true)
        {
            InitializeComponent();
            Render();

            // Constructor must run before SetGameController, because SetGameController reads
            // Listview.ScrollView and Listview is null until one of the builders assigns it.
            Constructor(from, team);

            // Hooks the gamepad actions to the list that Constructor just built.
            SetGameController();
        }

        /// <summary>
        /// Binds gamepad input to the current Listview; it has to run again after each rebuild
        /// because the hooks capture whatever the builder put in Listview.
        /// </summary>
        private void SetGameController()
        {
            // Gives the controller array the list's scroll view and registers the list with it, so
            // focus moves through this table's rows.
            GameControllerArray.ScrollView = Listview.ScrollView;
            GameControllerArray.AddListview(Listview, true);

            // The X button long-clicks the focused element, which on a row leads to LongPress and
            // so to a player card.
            ButtonX = () =>
            {
                var Controller = GameControllerArray.Get();
                // GetType() == typeof matches only the exact RowItem type, so subclasses of
                // RowItem are ignored here.
                if (Controller != null && Controller.GetType() == typeof(RowItem))
                {
                    ((RowItem)Controller).OnLongClick();
                }
            };
            // Either trigger clicks the element from the secondary selection when it is exactly a
            // CustomLabel; the LeftRight argument is not read.
            Trigger = LeftRight =>
            {
                var Controller = GameControllerArray.SecondaryGet();
                if (Controller != null && Controller.GetType() == typeof(CustomLabel))
                {
                    ((CustomLabel)Controller).OnClick();
                }
            };
            // The left stick's x value scrolls the table sideways inside listContainer; the y
            // value is not used.
            LeftThumbStick = (x, y) =>
            {
                LayoutFactory.ScrollViewScrollX(Listview, listContainer, x);
            };
        }

        /// <summary>
        /// Resets the page for category from: it records the league, rebuilds the badges, picks the
        /// team to show, builds the skater table for the category and creates a fresh filter sheet.
        /// Values of from outside 0 to 3 build no table, leaving Listview as it was.
        /// </summary>
        private void Constructor(int from, Team team = null)
        {
            // Captured here so that OnTeamChanged(bool), which switches ActiveLeague around this
            // call, leaves MajorLeague describing the league actually shown.
            MajorLeague = Hockey_Legacy_2.Model.League.ActiveLeague == LeagueId.Major;

            From = from;

            // New badge lists on each call, so a rebuild drops any badge choice the user made and
            // returns both groups to ALL.
            Positions = LayoutFactory.SetBadgeList(new string[] { "ALL", "LW", "C", "RW", "D", "G" });
            Positions[0].SetActive(true);
            Status = LayoutFactory.SetBadgeList(new string[] { "ALL", "ROOKIE" });
            Status[0].SetActive(true);
            // With no team given, tournament categories 2 and 3 start unfiltered, while every
            // other category falls back to the user's own team.
            if (team == null)
            {
                // International tables list national squads, so the club in ActiveTeam is not used
                // to filter them.
                if (from == 2 || from == 3)
                {
                    team = null;
                    SelectedTeam = "All";
                }
                else
                {
                    // For categories 0 and 1 the table starts narrowed to ActiveTeam; category 1
                    // undoes this just below.
                    team = ActiveTeam;
                    SelectedTeam = team.CityName;
                }
            }
            else
            {
                SelectedTeam = team.CityName;
            }

            // Each branch builds the skater table first; goalies are shown only after the filter
            // sheet calls ChangeListConfiguration.
            if (from == 0)
            {
                // Called without true, so the list is built at once and not deferred to the main
                // thread.
                SetSeasonSkaters();

                // Season and playoff categories offer the active league's teams.
                TeamList = Hockey_Legacy_2.Model.League.ActiveTeamsList;
            }
            else if (from == 1)
            {
                // Playoff stats always open unfiltered, overriding a team passed by the caller or
                // picked from ActiveTeam above.
                SelectedTeam = "All";
                team = null;
                SetPlayoffsSkaters();

                TeamList = Hockey_Legacy_2.Model.League.ActiveTeamsList;
            }
            else if (from == 2)
            {
                // World Juniors and World Cup offer the international teams for filtering.
                SetWorldJuniorsSkaters();

                TeamList = Hockey_Legacy_2.Model.League.InternationalTeams;
            }
            else if (from == 3)
            {
                SetWorldCupSkaters();

                TeamList = Hockey_Legacy_2.Model.League.InternationalTeams;
            }

            //Filter stats with the selected team
            if (team != null) Listview.FilterBy(x => x.Images[1] == Controller.GetTeamLogo(team, ImageSize.Small));

            // The sheet receives both badge groups and five callbacks: ChangeListConfiguration
            // swaps skaters and goalies, UpdateSelectedTeam records the team, ChangeCategory
            // switches category, and OnUpdateTeamList refreshes the team choices. Listview is the
            // table current at this point.
            Filter = new BottomSheet(
                   LayoutFactory.GetPlayerStatsFilter(
                    TeamList, 
                    Listview,
                    new List<List<Badge>> { Positions, Status },
                    ChangeListConfiguration,
                    SelectedTeam,
                    UpdateSelectedTeam, 
                    from,
                    ChangeCategory,
                    OnUpdateTeamList
                   )
               );
        }

        /// <summary>
        /// Defines skaters stats in NHL so far in season
        /// </summary>
        private DataListView SetSeasonSkaters(bool onConfigurationChange = false)
        {
            // Parallel lists filled in one loop: row n of rows, images, ids and allFonts all
            // describe the same player, which is what lets a rank be turned back into an id later.
            var rows = new List<string[]>();
            var images = new List<string[]>();
            var ids = new List<int>();
            IsSkater = true;

            // Fifteen header keys; the last one is empty and its column holds the rookie flag,
            // kept with a width of 0 so it stays hidden.
            var infos = new string[] { "#", "NAME", "POS", "GP", "G", "A", "P", "S", "+/-", "TOI", "PIM", "PPG", "PPA", "PPP", "" };
            // Column 6 (P) is bold because points are the sort key of this ranking.
            var fonts = new FontAttributes[] {
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.Bold,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None
                        };
            // One font array per row; every row shares the same fonts instance.
            var allFonts = new List<FontAttributes[]>();

            // Rank starts at 1 and is written into column 0 of each row; the tap handlers subtract
            // 1 from it to get the list index.
            int i = 1;
            // Keeps skaters with a stats record for the active league and at least one game
            // played, ordered by points from highest down. OrderByDescending is stable, so players
            // tied on points keep their SkaterList order and still get separate ranks: points 50,
            // 42, 42 become ranks 1, 2 and 3.
            foreach (var skater in League.SkaterList.Where(x => x.ThisYearStats(League.ActiveLeague) != null && x.ThisYearStats(League.ActiveLeague).GamePlayed > 0).OrderByDescending(x => x.ThisYearStats(League.ActiveLeague).Point))
            {
                var stats = skater.ThisYearStats(League.ActiveLeague);
                // Name is ShortFirstName joined straight to LastName with no separator added here;
                // column 14 is the rookie flag as "True" or "False".
                rows.Add(new string[] {
                            i.ToString(),
                            skater.ShortFirstName + skater.LastName,
                            skater.GetPositionString(),
                            stats.GamePlayed.ToString(),
                            stats.Goal.ToString(),
                            stats.Assist.ToString(),
                            stats.Point.ToString(),
                            stats.Shot.ToString(),
                            Conv.ToPlusMinus(stats.PlusMinus),
                            skater.GetAverageTOI(stats.TimeOnIce, stats.GamePlayed),
                            stats.PenaltyMinutes.ToString(),
                            stats.PowerPlayGoal.ToString(),
                            stats.PowerPlayAssist.ToString(),
                            stats.PowerPlayPoint.ToString(),
                            skater.Rookie.ToString()
                        });
                // Ids are added in rank order, so index k of the id list belongs to the row ranked
                // k + 1.
                ids.Add(skater.ID);
                // When the user's team is a minor club, the logo shown is that of the affiliate of
                // the player's club; a player with no club gets a null team passed to the logo
                // lookup.
                var team = ActiveTeam.IsMinor ? skater.GetTeam()?.GetAffiliate() : skater.GetTeam();
                // Only column 1 carries an image, the team logo next to the name; the other
                // fourteen slots are empty strings so the array lines up with the fifteen columns.
                images.Add(new string[] { string.Empty, Controller.GetTeamLogo(team, ImageSize.Small), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty });
                i++;
                allFonts.Add(fonts);
            }
            // Rows alternate between the theme's two row colours, with the RecycleElement caching
            // strategy.
            Listview = new DataListView(rows, infos, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);

            //Fixed width for the modal window
            Listview.Width = new int[] {
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.Name),
                            Controller.GetListWidth(ListWidth.Position),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            0
                        };

            // Only the name column is aligned to the start; the other fourteen are centred.
            Listview.TextAlignment = new TextAlignment[] {
                            TextAlignment.Center,
                            TextAlignment.Start,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center
                        };

            // The logo list lines up with rows by index, one image array per row.
            Listview.AddImages(images);
            // Fourteen long descriptions, one for each visible header; the hidden rookie column
            // gets none.
            Listview.SetInformations(new List<string> { "Rank", "Name", "Position", "Games played", "Goals", "Assists", "Points", "Shots", "Plus-Minus", "Time on ice", "Penalty minutes", "Power Play Goals", "Power Play Assists", "Power Play Points" });
            // A tap and a long press both open a player card; see ListView_ItemTapped and
            // LongPress.
            Listview.Press = ListView_ItemTapped;
            Listview.LongPress = LongPress;
            Listview.FontAttributes = allFonts;
            Listview.SetId(ids);

            // The previous table or placeholder is removed before anything new is added, so the
            // container never holds two tables.
            listContainer.Children.Clear();
            // With no qualifying players the table is not added or built; only the placeholder
            // appears.
            if (rows.Count > 0)
            {
                listContainer.Children.Add(Listview);

                // ChangeCategory passes true; that path defers Build to the main thread behind a
                // waiting popup and rebinds the game controller once the build is done.
                if (onConfigurationChange)
                {
                    //Set the sorting for each row
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The popup is awaited before Build, so it is on screen while the list is
                        // being built.
                        await PopupNavigation.Instance.PushAsync(new WaitingNotification(""));
                        Listview.Build();
                        // Rebinds the gamepad after Build, in addition to the SetGameController
                        // call the caller makes as soon as this method returns.
                        SetGameController();
                        // Each header sorts by the rule matching its contents: numbers for counts,
                        // ShortName for names, Text for positions, and special rules for
                        // plus-minus and time on ice. Column 14 gets no header handler, and every
                        // path calls Build before AddHeaderClick.
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 0); }, 0);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.ShortName, 1); }, 1);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Text, 2); }, 2);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 3); }, 3);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 4); }, 4);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 5); }, 5);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 6); }, 6);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 7); }, 7);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.PlusMinus, 8); }, 8);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.TimeOnIce, 9); }, 9);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 10); }, 10);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 11); }, 11);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 12); }, 12);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 13); }, 13);
                        // Closes the waiting popup once the headers are wired; the call is not
                        // awaited.
                        PopupNavigation.Instance.PopAsync();
                    });
                }
                else
                {
                    // Constructor and ChangeListConfiguration take this branch, building the list
                    // and wiring its headers before the method returns.
                    Listview.Build();
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 0); }, 0);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.ShortName, 1); }, 1);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Text, 2); }, 2);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 3); }, 3);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 4); }, 4);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 5); }, 5);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 6); }, 6);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 7); }, 7);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.PlusMinus, 8); }, 8);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.TimeOnIce, 9); }, 9);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 10); }, 10);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 11); }, 11);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 12); }, 12);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 13); }, 13);
                }
            }
            else
            {
                // Puts the empty-state view into listContainer in place of the table.
                LayoutFactory.GetNothingYet(listContainer);
            }

            // The new table is returned, and also left in Listview, even when it was not added to
            // the page.
            return Listview;
        }

        /// <summary>
        /// Defines skaters stats in NHL this year in playoffs
        /// </summary>
        private DataListView SetPlayoffsSkaters(bool onConfigurationChange = false)
        {
            // Builds the same fifteen-column skater table as SetSeasonSkaters, but from each
            // skater's current playoff stats for the active league.
            IsSkater = true;
            var rows = new List<string[]>();
            var images = new List<string[]>();
            var ids = new List<int>();

            // The column layout matches the season table, so the filter sheet can treat both the
            // same way.
            var infos = new string[] { "#", "NAME", "POS", "GP", "G", "A", "P", "S", "+/-", "TOI", "PIM", "PPG", "PPA", "PPP", "" };
            var fonts = new FontAttributes[] {
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.Bold,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None
                        };
            var allFonts = new List<FontAttributes[]>();

            int i = 1;
            // Keeps skaters with a playoff record and at least one playoff game, ranked by playoff
            // points from highest down; ties keep SkaterList order.
            foreach (var skater in League.SkaterList.Where(x => x.ThisYearStatsPlayoffs(League.ActiveLeague) != null && x.ThisYearStatsPlayoffs(League.ActiveLeague).GamePlayed > 0).OrderByDescending(x => x.ThisYearStatsPlayoffs(League.ActiveLeague).Point))
            {
                var stats = skater.ThisYearStatsPlayoffs(League.ActiveLeague);
                // Row contents and order match the season table, with stats taken from the playoff
                // record.
                rows.Add(new string[] {
                        i.ToString(),
                        skater.ShortFirstName + skater.LastName,
                        skater.GetPositionString(),
                        stats.GamePlayed.ToString(),
                        stats.Goal.ToString(),
                        stats.Assist.ToString(),
                        stats.Point.ToString(),
                        stats.Shot.ToString(),
                        Conv.ToPlusMinus(stats.PlusMinus),
                        skater.GetAverageTOI(stats.TimeOnIce, stats.GamePlayed),
                        stats.PenaltyMinutes.ToString(),
                        stats.PowerPlayGoal.ToString(),
                        stats.PowerPlayAssist.ToString(),
                        stats.PowerPlayPoint.ToString(),
                        skater.Rookie.ToString()
                    });
                // Ids follow rank order, as the tap handlers expect.
                ids.Add(skater.ID);
                // In minor mode the logo comes from the affiliate of the player's club; a player
                // with no club gets a null team passed to the logo lookup.
                var team = ActiveTeam.IsMinor ? skater.GetTeam()?.GetAffiliate() : skater.GetTeam();
                images.Add(new string[] { string.Empty, Controller.GetTeamLogo(team, ImageSize.Small), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty });
                i++;
                allFonts.Add(fonts);
            }
            // Widths, alignment and hidden column 14 are set up as in the season table.
            Listview = new DataListView(rows, infos, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
            //Fixed width for the modal window
            Listview.Width = new int[] {
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.Name),
                            Controller.GetListWidth(ListWidth.Position),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            0
                        };

            // The name column is aligned to the start; all other columns are centred.
            Listview.TextAlignment = new TextAlignment[] {
                            TextAlignment.Center,
                            TextAlignment.Start,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center
                        };

            // Images, descriptions, handlers, fonts and ids are attached before Build, in the same
            // way as the season table.
            Listview.AddImages(images);
            Listview.SetInformations(new List<string> { "Rank", "Name", "Position", "Games played", "Goals", "Assists", "Points", "Shots", "Plus-Minus", "Time on ice", "Penalty minutes", "Power Play Goals", "Power Play Assists", "Power Play Points" });
            Listview.LongPress = LongPress;
            Listview.Press = ListView_ItemTapped;
            Listview.FontAttributes = allFonts;
            Listview.SetId(ids);

            // The old contents are cleared before the new table or the placeholder goes in.
            listContainer.Children.Clear();
            // An empty playoff list shows the placeholder and skips Build.
            if (rows.Count > 0)
            {
                listContainer.Children.Add(Listview);

                // True when ChangeCategory requests this table; the build then runs later on the
                // main thread behind a waiting popup.
                if (onConfigurationChange)
                {
                    //Set the sorting for each row
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Awaited so that the popup is showing before the list is built.
                        await PopupNavigation.Instance.PushAsync(new WaitingNotification(""));
                        Listview.Build();
                        // Rebinds the gamepad to this table after its deferred build.
                        SetGameController();
                        // The header sort rules match the season skater table column for column.
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 0); }, 0);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.ShortName, 1); }, 1);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Text, 2); }, 2);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 3); }, 3);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 4); }, 4);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 5); }, 5);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 6); }, 6);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 7); }, 7);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.PlusMinus, 8); }, 8);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.TimeOnIce, 9); }, 9);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 10); }, 10);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 11); }, 11);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 12); }, 12);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 13); }, 13);
                        // Closes the waiting popup without awaiting it.
                        PopupNavigation.Instance.PopAsync();
                    });
                }
                else
                {
                    // Built immediately when the method is not called for a category change.
                    Listview.Build();
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 0); }, 0);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.ShortName, 1); }, 1);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Text, 2); }, 2);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 3); }, 3);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 4); }, 4);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 5); }, 5);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 6); }, 6);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 7); }, 7);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.PlusMinus, 8); }, 8);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.TimeOnIce, 9); }, 9);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 10); }, 10);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 11); }, 11);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 12); }, 12);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 13); }, 13);
                }
            }
            else
            {
                // No playoff games yet, so the empty-state view replaces the table.
                LayoutFactory.GetNothingYet(listContainer);
            }

            // The table is returned and kept in Listview even when it is empty.
            return Listview;
        }

        /// <summary>
        /// Defines goalies stats in NHL this year in playoffs
        /// </summary>
        private DataListView SetPlayoffsGoalies()
        {
            // Goalie playoff table with eight columns; unlike the skater builders it has no
            // deferred path and always builds at once.
            IsSkater = false;
            var rows = new List<string[]>();
            var images = new List<string[]>();
            var ids = new List<int>();

            // Eight header keys; the last is empty and holds the rookie flag in a hidden column.
            var infos = new string[] { "#", "NAME", "GP", "W", "GAA", "SVS", "SO", "" };
            // Column 3 (W) is bold because wins are the sort key of this ranking.
            var fonts = new FontAttributes[] {
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.Bold,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None
                        };
            var allFonts = new List<FontAttributes[]>();

            int i = 1;
            // Keeps goalies with a playoff record and at least one game, ordered by playoff wins
            // from highest down; ties keep GoalieList order.
            foreach (var goalie in League.GoalieList.Where(x => x.ThisYearStatsPlayoffs(League.ActiveLeague) != null && x.ThisYearStatsPlayoffs(League.ActiveLeague).GamePlayed > 0).OrderByDescending(x => x.ThisYearStatsPlayoffs(League.ActiveLeague).Win))
            {
                var stats = goalie.ThisYearStatsPlayoffs(League.ActiveLeague);
                // GAA uses two decimals and save percentage three; replacing a comma with a dot
                // keeps a dot separator under cultures that write decimals with commas, so 2.456
                // shows as "2.46" and 0.9123 as "0.912".
                rows.Add(new string[] {
                            i.ToString(),
                            goalie.ShortFirstName + goalie.LastName,
                            stats.GamePlayed.ToString(),
                            stats.Win.ToString(),
                            stats.GAA.ToString("0.00").Replace(",", "."),
                            stats.SVS.ToString("0.000").Replace(",", "."),
                            stats.Shutout.ToString(),
                            goalie.Rookie.ToString()
                        });
                ids.Add(goalie.ID);
                // As in the skater tables, a minor user team shows the affiliate's logo.
                var team = ActiveTeam.IsMinor ? goalie.GetTeam()?.GetAffiliate() : goalie.GetTeam();
                // Column 1 carries the team logo and the remaining slots stay empty.
                images.Add(new string[] { string.Empty, Controller.GetTeamLogo(team, ImageSize.Small), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, });
                i++;
                allFonts.Add(fonts);
            }

            // Goalie columns use fixed widths: 50 for most stats, 150 for the name and 0 for the
            // hidden rookie column.
            Listview = new DataListView(rows, infos, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
            //Fixed width for the modal window
            Listview.Width = new int[] {
                            50,
                            150,
                            50,
                            50,
                            50,
                            50,
                            50,
                            0
                        };
            // The name column is aligned to the start; the rest are centred.
            Listview.TextAlignment = new TextAlignment[] {
                            TextAlignment.Center,
                            TextAlignment.Start,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center
                        };

            Listview.AddImages(images);
            // The id list is in rank order, matching the rank written in column 0.
            Listview.SetId(ids);

            Listview.Press = ListView_ItemTapped;
            Listview.LongPress = LongPress;
            Listview.FontAttributes = allFonts;
            // Seven descriptions, one for each visible header.
            Listview.SetInformations(new List<string> { "Rank", "Name", "Games played", "Wins", "Goals against average", "Save percentage", "Shutout" });
            // Build runs even when there are no rows; only adding the table to the page depends on
            // the row count.
            Listview.Build();
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 0); }, 0);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.ShortName, 1); }, 1);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 2); }, 2);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 3); }, 3);
            // GAA and save percentage sort with the Float rule, since they hold decimal text with
            // a dot separator.
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Float, 4); }, 4);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Float, 5); }, 5);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 6); }, 6);

            // The new table or the placeholder replaces whatever the container held.
            listContainer.Children.Clear();
            if (rows.Count > 0)
            {
                listContainer.Children.Add(Listview);
            }
            else
            {
                LayoutFactory.GetNothingYet(listContainer);
            }

            // The table is returned whether or not it was put on screen.
            return Listview;
        }

        /// <summary>
        /// Display the rookie card if a rookie is tapped
        /// </summary>
        private void LongPress(object o)
        {
            // The clicked element's text is read as the row's rank and reduced by 1 to an index
            // into the id list. Rank "3" gives index 2, the third id added by the builder; text
            // that is not a whole number makes Convert.ToInt32 throw a FormatException.
            var position = Convert.ToInt32(((IOnClick)o).Text) - 1;
            var id = Listview.GetId(position);
            // Players flagged IsProspect open a RookieCard looked up by the same id; any other
            // player opens a PlayerCard.
            var player = League.GetPlayer(id);
            if (!player.IsProspect)
            {
                Controller.Push(new PlayerCard(player));
            }
            else
            {
                Controller.Push(new RookieCard(League.GetRookie(id)));
            }
        }

        /// <summary>
        /// Display the rookie card if a rookie is tapped
        /// </summary>
        private void ListView_ItemTapped(object o)
        {
            // The element's text is taken as the rank and converted to a zero-based index just
            // below; it routes players exactly as LongPress does, with the branches written in the
            // other order.
            var position = Convert.ToInt32(((IOnClick)o).Text);
            // Rank 1 maps to index 0, the first id handed to SetId.
            var id = Listview.GetId(position - 1);
            // Prospects open a RookieCard built from League.GetRookie, and everyone else a
            // PlayerCard.
            var player = League.GetPlayer(id);
            if (player.IsProspect)
            {
                Controller.Push(new RookieCard(League.GetRookie(id)));
            }
            else
            {
                Controller.Push(new PlayerCard(player));
            }
        }


        /// <summary>
        /// Define the NHL this season goalies stats
        /// </summary>
        private DataListView SetSeasonGoalies()
        {
            // Regular-season goalie table; it builds at once, with no deferred path.
            var rows = new List<string[]>();
            var images = new List<string[]>();
            var ids = new List<int>();
            IsSkater = false;

            // The empty last key is the hidden rookie-flag column.
            var infos = new string[] { "#", "NAME", "GP", "W", "GAA", "SVS", "SO", "" };
            // W is bold because the ranking is ordered by wins.
            var fonts = new FontAttributes[] {
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.Bold,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None
                        };
            var allFonts = new List<FontAttributes[]>();

            int i = 1;
            // Keeps goalies with a season record for the active league and at least one game
            // played, ranked by wins from highest down; goalies tied on wins keep GoalieList
            // order.
            foreach (var goalie in League.GoalieList.Where(x => x.ThisYearStats(League.ActiveLeague) != null && x.ThisYearStats(League.ActiveLeague).GamePlayed > 0).OrderByDescending(x => x.ThisYearStats(League.ActiveLeague).Win))
            {
                var stats = goalie.ThisYearStats(League.ActiveLeague);
                // Decimal values are written with a dot whatever the culture, so the Float header
                // sort can read them.
                rows.Add(new string[] {
                            i.ToString(),
                            goalie.ShortFirstName + goalie.LastName,
                            stats.GamePlayed.ToString(),
                            stats.Win.ToString(),
                            stats.GAA.ToString("0.00").Replace(",", "."),
                            stats.SVS.ToString("0.000").Replace(",", "."),
                            stats.Shutout.ToString(),
                            goalie.Rookie.ToString()
                        });
                ids.Add(goalie.ID);
                // A minor user team shows the affiliate's logo, as in the other league tables.
                var team = ActiveTeam.IsMinor ? goalie.GetTeam()?.GetAffiliate() : goalie.GetTeam();
                // Only column 1 holds an image, the team logo.
                images.Add(new string[] { string.Empty, Controller.GetTeamLogo(team, ImageSize.Small), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty });
                i++;
                allFonts.Add(fonts);
            }

            // Fixed widths as in the playoff goalie table, with the rookie column at 0.
            Listview = new DataListView(rows, infos, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
            //Fixed width for the modal window
            Listview.Width = new int[] {
                            50,
                            150,
                            50,
                            50,
                            50,
                            50,
                            50,
                            0
                        };
            // The name is aligned to the start and the other columns are centred.
            Listview.TextAlignment = new TextAlignment[] {
                            TextAlignment.Center,
                            TextAlignment.Start,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center
                        };

            Listview.AddImages(images);
            // Ids are in rank order for the row handlers.
            Listview.SetId(ids);
            Listview.SetInformations(new List<string> { "Rank", "Name", "Games played", "Wins", "Goals against average", "Save percentage", "Shutout" });
            Listview.LongPress = LongPress;
            Listview.FontAttributes = allFonts;
            Listview.Press = ListView_ItemTapped;
            // Built even when no goalie qualified; the row count only decides what goes into the
            // container.
            Listview.Build();
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 0); }, 0);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.ShortName, 1); }, 1);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 2); }, 2);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 3); }, 3);
            // Float sorting for GAA and save percentage; every other column sorts as a number or a
            // short name.
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Float, 4); }, 4);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Float, 5); }, 5);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 6); }, 6);

            // Clearing first keeps exactly one child view in the container.
            listContainer.Children.Clear();
            if (rows.Count > 0)
            {
                listContainer.Children.Add(Listview);
            }
            else
            {
                LayoutFactory.GetNothingYet(listContainer);
            }

            // Returned and kept in Listview whether or not it has rows.
            return Listview;
        }

        /// <summary>
        /// Define the World Juniors this season skaters stats
        /// </summary>
        private DataListView SetWorldJuniorsSkaters(bool onConfigurationChange = false)
        {
            // FirstOrDefault finds the tournament by its exact name and gives null when it is
            // missing; the check below then leaves the table empty.
            var tournament = Hockey_Legacy_2.Model.League.Tournaments.FirstOrDefault(x => x.Name == "World Juniors");

            var rows = new List<string[]>();
            var images = new List<string[]>();
            var ids = new List<int>();
            // Marks the page as showing skaters, which ChangeListConfiguration and ChangeCategory
            // rely on.
            IsSkater = true;

            // Same fifteen-column layout as the league skater tables, with the rookie flag in a
            // hidden last column.
            var infos = new string[] { "#", "NAME", "POS", "GP", "G", "A", "P", "S", "+/-", "TOI", "PIM", "PPG", "PPA", "PPP", "" };
            var fonts = new FontAttributes[] {
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.Bold,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None
                        };
            var allFonts = new List<FontAttributes[]>();

            // Ranks start at 1; the tap handlers turn them back into list indexes.
            int i = 1;
            // Both the missing-tournament case and a null skater list skip the loop and lead to
            // the placeholder; null entries are dropped before the filter runs.
            if (tournament != null)
                if (tournament?.GetSkaters()?.Where(x => x != null)?.ToList() is List<Skater> skaters)
                    foreach (var skater in skaters.Where(x => x != null && x.CareerStats.FirstOrDefault(y => y.Season == Hockey_Legacy_2.Model.League.Year && y.Type == StatType.WorldJuniors) != null).OrderByDescending(x => x.CareerStats.First(y => y.Season == Hockey_Legacy_2.Model.League.Year && y.Type == StatType.WorldJuniors).Point))
                    {
                        // Each kept skater has a career entry for the current League.Year of type
                        // WorldJuniors, so First here finds the same entry the filter and sort
                        // used; the ranking is by points from highest down.
                        var stats = skater.CareerStats.First(y => y.Season == Hockey_Legacy_2.Model.League.Year && y.Type == StatType.WorldJuniors);
                        // Position is written with Position.ToString() where the league tables use
                        // GetPositionString(); the other columns match the league tables.
                        rows.Add(new string[] {
                            i.ToString(),
                            skater.ShortFirstName + skater.LastName,
                            skater.Position.ToString(),
                            stats.GamePlayed.ToString(),
                            stats.Goal.ToString(),
                            stats.Assist.ToString(),
                            stats.Point.ToString(),
                            stats.Shot.ToString(),
                            Conv.ToPlusMinus(stats.PlusMinus),
                            skater.GetAverageTOI(stats.TimeOnIce, stats.GamePlayed),
                            stats.PenaltyMinutes.ToString(),
                            stats.PowerPlayGoal.ToString(),
                            stats.PowerPlayAssist.ToString(),
                            stats.PowerPlayPoint.ToString(),
                            skater.Rookie.ToString()
                        });
                        // Ids follow rank order, as in every builder.
                        ids.Add(skater.ID);

                        // Tournament rows show the player's country flag in column 1 instead of a
                        // club logo.
                        images.Add(new string[] { string.Empty, Controller.GetFlag(skater.Country, ImageSize.Small), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty });
                        i++;
                        allFonts.Add(fonts);
                    }

            // Widths, alignment and the hidden column match the league skater tables.
            Listview = new DataListView(rows, infos, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);

            //Fixed width for the modal window
            Listview.Width = new int[] {
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.Name),
                            Controller.GetListWidth(ListWidth.Position),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            0
                        };

            // The name column is aligned to the start and the rest are centred.
            Listview.TextAlignment = new TextAlignment[] {
                            TextAlignment.Center,
                            TextAlignment.Start,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center
                        };

            // Attaches images, descriptions, handlers, fonts and ids before the build below.
            Listview.AddImages(images);
            Listview.SetInformations(new List<string> { "Rank", "Name", "Position", "Games played", "Goals", "Assists", "Points", "Shots", "Plus-Minus", "Time on ice", "Penalty minutes", "Power Play Goals", "Power Play Assists", "Power Play Points" });
            Listview.Press = ListView_ItemTapped;
            Listview.LongPress = LongPress;
            Listview.FontAttributes = allFonts;
            Listview.SetId(ids);

            // The container is cleared so that the new table or the placeholder is its only child.
            listContainer.Children.Clear();
            // With no tournament rows the table is not added or built and the placeholder is
            // shown.
            if (rows.Count > 0)
            {
                listContainer.Children.Add(Listview);
                // Passed as true by ChangeCategory; the build is then moved onto the main thread
                // behind a waiting popup.
                if (onConfigurationChange)
                {
                    //Set the sorting for each row
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Awaited so the popup appears before the build starts.
                        await PopupNavigation.Instance.PushAsync(new WaitingNotification(""));
                        Listview.Build();
                        // Rebinds the gamepad once the deferred build has run.
                        SetGameController();
                        // Header sort rules are the same as in the league skater tables.
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 0); }, 0);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.ShortName, 1); }, 1);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Text, 2); }, 2);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 3); }, 3);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 4); }, 4);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 5); }, 5);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 6); }, 6);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 7); }, 7);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.PlusMinus, 8); }, 8);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.TimeOnIce, 9); }, 9);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 10); }, 10);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 11); }, 11);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 12); }, 12);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 13); }, 13);
                        // Closes the waiting popup; it is not awaited.
                        PopupNavigation.Instance.PopAsync();
                    });
                }
                else
                {
                    // Immediate build, used when the table comes from Constructor or
                    // ChangeListConfiguration.
                    Listview.Build();
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 0); }, 0);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.ShortName, 1); }, 1);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Text, 2); }, 2);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 3); }, 3);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 4); }, 4);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 5); }, 5);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 6); }, 6);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 7); }, 7);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.PlusMinus, 8); }, 8);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.TimeOnIce, 9); }, 9);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 10); }, 10);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 11); }, 11);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 12); }, 12);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 13); }, 13);
                }
            }
            else
            {
                // Shown when the tournament is missing or no skater has a World Juniors entry for
                // the current year.
                LayoutFactory.GetNothingYet(listContainer);
            }

            // The table is returned even when it is empty.
            return Listview;
        }

        /// <summary>
        /// Define the World Juniors this season goalies stats
        /// </summary>
        private DataListView SetWorldJuniorsGoalies()
        {
            // Looks up the tournament by exact name; null leaves the table empty and shows the
            // placeholder.
            var tournament = Hockey_Legacy_2.Model.League.Tournaments.FirstOrDefault(x => x.Name == "World Juniors");

            var rows = new List<string[]>();
            var images = new List<string[]>();
            var ids = new List<int>();
            IsSkater = false;

            // Eight columns as in the league goalie tables, with the rookie flag hidden last.
            var infos = new string[] { "#", "NAME", "GP", "W", "GAA", "SVS", "SO", "" };
            // W is bold because wins order the ranking.
            var fonts = new FontAttributes[] {
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.Bold,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None
                        };
            var allFonts = new List<FontAttributes[]>();

            int i = 1;
            // A missing tournament or a null goalie list skips the loop; null goalies are dropped
            // by the filter.
            if (tournament != null)
                if (tournament?.GetGoalies()?.ToList() is List<Goalie> goalies)
                    foreach (var goalie in goalies.Where(x => x != null && x.CareerStats.FirstOrDefault(y => y.Season == Hockey_Legacy_2.Model.League.Year && y.Type == StatType.WorldJuniors) != null).OrderByDescending(x => x.CareerStats.First(y => y.Season == Hockey_Legacy_2.Model.League.Year && y.Type == StatType.WorldJuniors).Win))
                    {
                        // The filter ensured this current-year WorldJuniors entry exists, so First
                        // does not throw here; goalies are ranked by wins from highest down.
                        var stats = goalie.CareerStats.First(y => y.Season == Hockey_Legacy_2.Model.League.Year && y.Type == StatType.WorldJuniors);
                        // GAA and save percentage are written with a dot separator for Float
                        // sorting.
                        rows.Add(new string[] {
                            i.ToString(),
                            goalie.ShortFirstName + goalie.LastName,
                            stats.GamePlayed.ToString(),
                            stats.Win.ToString(),
                            stats.GAA.ToString("0.00").Replace(",", "."),
                            stats.SVS.ToString("0.000").Replace(",", "."),
                            stats.Shutout.ToString(),
                            goalie.Rookie.ToString()
                        });
                        ids.Add(goalie.ID);

                        // Column 1 shows the goalie's country flag.
                        images.Add(new string[] { string.Empty, Controller.GetFlag(goalie.Country, ImageSize.Small), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, });
                        i++;
                        allFonts.Add(fonts);
                    }

            // Fixed widths, with 0 hiding the rookie column.
            Listview = new DataListView(rows, infos, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
            //Fixed width for the modal window
            Listview.Width = new int[] {
                            50,
                            150,
                            50,
                            50,
                            50,
                            50,
                            50,
                            0
                        };
            // The name column is aligned to the start and the rest are centred.
            Listview.TextAlignment = new TextAlignment[] {
                            TextAlignment.Center,
                            TextAlignment.Start,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center
                        };

            Listview.AddImages(images);
            // Ids in rank order let a tapped rank find its goalie.
            Listview.SetId(ids);
            Listview.SetInformations(new List<string> { "Rank", "Name", "Games played", "Wins", "Goals against average", "Save percentage", "Shutout" });
            Listview.LongPress = LongPress;
            Listview.FontAttributes = allFonts;
            Listview.Press = ListView_ItemTapped;
            // Built even when no rows exist; the row count only decides whether the table or the
            // placeholder is shown.
            Listview.Build();
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 0); }, 0);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.ShortName, 1); }, 1);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 2); }, 2);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 3); }, 3);
            // Float sorting for the two decimal columns.
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Float, 4); }, 4);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Float, 5); }, 5);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 6); }, 6);

            // The container is cleared before the new content goes in.
            listContainer.Children.Clear();
            if (rows.Count > 0)
            {
                listContainer.Children.Add(Listview);
            }
            else
            {
                LayoutFactory.GetNothingYet(listContainer);
            }

            // Returned and stored in Listview in both cases.
            return Listview;
        }

        /// <summary>
        /// Defines World Cup skaters stats
        /// </summary>
        private DataListView SetWorldCupSkaters(bool onConfigurationChange = false)
        {
            // World Cup skater table, built the same way as the World Juniors one but keyed to
            // StatType.WorldCup.
            var rows = new List<string[]>();
            var images = new List<string[]>();
            var ids = new List<int>();
            IsSkater = true;

            // Same fifteen-column skater layout, with the hidden rookie-flag column last.
            var infos = new string[] { "#", "NAME", "POS", "GP", "G", "A", "P", "S", "+/-", "TOI", "PIM", "PPG", "PPA", "PPP", "" };
            var fonts = new FontAttributes[] {
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.Bold,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None
                        };
            var allFonts = new List<FontAttributes[]>();

            // Rank counter that starts at 1.
            int i = 1;
            // First, unlike the World Juniors lookup, throws InvalidOperationException when no
            // tournament is named "World Cup"; a null skater list from GetSkaters leaves skaters
            // null and the table empty.
            var skaters = Hockey_Legacy_2.Model.League.Tournaments.First(x => x.Name == "World Cup").GetSkaters()?.Where(x => x != null).ToList();
            if (skaters != null)
                foreach (var skater in skaters.Where(x => x != null && x.CareerStats.FirstOrDefault(y => y.Season == Hockey_Legacy_2.Model.League.Year && y.Type == StatType.WorldCup) != null).OrderByDescending(x => x.CareerStats.First(y => y.Season == League.Year && y.Type == StatType.WorldCup).Point))
                {
                    // The filter kept only skaters with a current-year WorldCup entry, so First
                    // finds it; the ranking is by that entry's points from highest down.
                    var stats = skater.CareerStats.First(y => y.Season == Hockey_Legacy_2.Model.League.Year && y.Type == StatType.WorldCup);
                    // Position comes from Position.ToString(), as in the World Juniors table.
                    rows.Add(new string[] {
                        i.ToString(),
                        skater.ShortFirstName + skater.LastName,
                        skater.Position.ToString(),
                        stats.GamePlayed.ToString(),
                        stats.Goal.ToString(),
                        stats.Assist.ToString(),
                        stats.Point.ToString(),
                        stats.Shot.ToString(),
                        Conv.ToPlusMinus(stats.PlusMinus),
                        skater.GetAverageTOI(stats.TimeOnIce, stats.GamePlayed),
                        stats.PenaltyMinutes.ToString(),
                        stats.PowerPlayGoal.ToString(),
                        stats.PowerPlayAssist.ToString(),
                        stats.PowerPlayPoint.ToString(),
                        skater.Rookie.ToString()
                    });
                    // Ids follow rank order.
                    ids.Add(skater.ID);
                    // Column 1 shows the skater's country flag.
                    images.Add(new string[] { string.Empty, Controller.GetFlag(skater.Country, ImageSize.Small), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty });
                    i++;
                    allFonts.Add(fonts);
                }

            // Widths and alignment match the other skater tables.
            Listview = new DataListView(rows, infos, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);

            //Fixed width for the modal window
            Listview.Width = new int[] {
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.Name),
                            Controller.GetListWidth(ListWidth.Position),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            0
                        };

            // The name column is aligned to the start and the rest are centred.
            Listview.TextAlignment = new TextAlignment[] {
                            TextAlignment.Center,
                            TextAlignment.Start,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center
                        };

            // Attaches images, descriptions, handlers, fonts and ids before building.
            Listview.AddImages(images);
            Listview.SetInformations(new List<string> { "Rank", "Name", "Position", "Games played", "Goals", "Assists", "Points", "Shots", "Plus-Minus", "Time on ice", "Penalty minutes", "Power Play Goals", "Power Play Assists", "Power Play Points" });
            Listview.Press = ListView_ItemTapped;
            Listview.LongPress = LongPress;
            Listview.FontAttributes = allFonts;
            Listview.SetId(ids);

            // Clearing keeps the container to a single table or placeholder.
            listContainer.Children.Clear();
            // With no World Cup entries the placeholder is shown and Build is skipped.
            if (rows.Count > 0)
            {
                listContainer.Children.Add(Listview);
                // ChangeCategory passes true, moving the build behind a waiting popup on the main
                // thread.
                if (onConfigurationChange)
                {
                    //Set the sorting for each row
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Awaited so the popup shows before the build.
                        await PopupNavigation.Instance.PushAsync(new WaitingNotification(""));
                        Listview.Build();
                        // Rebinds the gamepad to the freshly built table.
                        SetGameController();
                        // Header sort rules as in the other skater tables.
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 0); }, 0);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.ShortName, 1); }, 1);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Text, 2); }, 2);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 3); }, 3);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 4); }, 4);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 5); }, 5);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 6); }, 6);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 7); }, 7);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.PlusMinus, 8); }, 8);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.TimeOnIce, 9); }, 9);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 10); }, 10);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 11); }, 11);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 12); }, 12);
                        Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 13); }, 13);
                        // Closes the popup without awaiting it.
                        PopupNavigation.Instance.PopAsync();
                    });
                }
                else
                {
                    // Immediate build when there is no category change.
                    Listview.Build();
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 0); }, 0);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.ShortName, 1); }, 1);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Text, 2); }, 2);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 3); }, 3);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 4); }, 4);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 5); }, 5);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 6); }, 6);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 7); }, 7);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.PlusMinus, 8); }, 8);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.TimeOnIce, 9); }, 9);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 10); }, 10);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 11); }, 11);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 12); }, 12);
                    Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 13); }, 13);
                }
            }
            else
            {
                // The empty-state view is shown in place of the table.
                LayoutFactory.GetNothingYet(listContainer);
            }

            // The table is returned even when it is empty.
            return Listview;
        }

        /// <summary>
        /// Defines World Cup goalies stats
        /// </summary>
        private DataListView SetWorldCupGoalies()
        {
            // World Cup goalie table; it builds at once, with no deferred path.
            var rows = new List<string[]>();
            var images = new List<string[]>();
            var ids = new List<int>();
            IsSkater = false;

            // Eight columns with the rookie flag hidden last.
            var infos = new string[] { "#", "NAME", "GP", "W", "GAA", "SVS", "SO", "" };
            // W is bold because wins order the ranking.
            var fonts = new FontAttributes[] {
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.Bold,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None,
                            FontAttributes.None
                        };
            var allFonts = new List<FontAttributes[]>();

            int i = 1;
            // First throws InvalidOperationException when no tournament is named "World Cup"; a
            // null list from GetGoalies leaves goalies null and the table empty.
            var goalies = Hockey_Legacy_2.Model.League.Tournaments.First(x => x.Name == "World Cup").GetGoalies()?.Where(x => x != null).ToList();
            if (goalies != null)
                foreach (var goalie in goalies.Where(x => x != null && x.CareerStats.FirstOrDefault(y => y.Season == Hockey_Legacy_2.Model.League.Year && y.Type == StatType.WorldCup) != null).OrderByDescending(x => x.CareerStats.First(y => y.Season == League.Year && y.Type == StatType.WorldCup).Win))
                {
                    // The filter guarantees this current-year WorldCup entry exists; goalies are
                    // ranked by its wins from highest down.
                    var stats = goalie.CareerStats.First(y => y.Season == Hockey_Legacy_2.Model.League.Year && y.Type == StatType.WorldCup);
                    // Decimal columns are written with a dot separator for Float sorting.
                    rows.Add(new string[] {
                        i.ToString(),
                        goalie.ShortFirstName + goalie.LastName,
                        stats.GamePlayed.ToString(),
                        stats.Win.ToString(),
                        stats.GAA.ToString("0.00").Replace(",", "."),
                        stats.SVS.ToString("0.000").Replace(",", "."),
                        stats.Shutout.ToString(),
                        goalie.Rookie.ToString()
                    });
                    ids.Add(goalie.ID);
                    // Column 1 shows the goalie's country flag.
                    images.Add(new string[] { string.Empty, Controller.GetFlag(goalie.Country, ImageSize.Small), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, });
                    i++;
                    allFonts.Add(fonts);
                }

            // Fixed widths, with 0 hiding the rookie column.
            Listview = new DataListView(rows, infos, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
            //Fixed width for the modal window
            Listview.Width = new int[] {
                            50,
                            150,
                            50,
                            50,
                            50,
                            50,
                            50,
                            0
                        };
            // The name column is aligned to the start and the rest are centred.
            Listview.TextAlignment = new TextAlignment[] {
                            TextAlignment.Center,
                            TextAlignment.Start,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center,
                            TextAlignment.Center
                        };

            Listview.AddImages(images);
            // Ids in rank order for the row handlers.
            Listview.SetId(ids);
            Listview.SetInformations(new List<string> { "Rank", "Name", "Games played", "Wins", "Goals against average", "Save percentage", "Shutout" });
            Listview.LongPress = LongPress;
            Listview.FontAttributes = allFonts;
            Listview.Press = ListView_ItemTapped;
            // Built whether or not any goalie qualified.
            Listview.Build();
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 0); }, 0);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.ShortName, 1); }, 1);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 2); }, 2);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 3); }, 3);
            // Float sorting for GAA and save percentage.
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Float, 4); }, 4);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Float, 5); }, 5);
            Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 6); }, 6);

            // The container is cleared so the new table or the placeholder replaces the old one.
            listContainer.Children.Clear();
            if (rows.Count > 0)
            {
                listContainer.Children.Add(Listview);
            }
            else
            {
                LayoutFactory.GetNothingYet(listContainer);
            }

            // Returned and kept in Listview either way.
            return Listview;
        }

        /// <summary>
        /// On category change
        /// False if skaters, true if goalies
        /// </summary>
        private DataListView ChangeListConfiguration(bool goalie, int from)
        {
            // Records the category so a later OnTeamChanged rebuilds it. A table is rebuilt only
            // when the requested kind differs from the one shown: asking for goalies while
            // IsSkater is already false keeps the current Listview. Category values outside 0 to 3
            // also keep it.
            From = from;
            if (goalie)
            {
                // Goalie builders take no deferred flag and always build at once.
                if (IsSkater)
                {
                    if (from == 0)
                    {
                        Listview = SetSeasonGoalies();
                    }
                    else if (from == 1)
                    {
                        Listview = SetPlayoffsGoalies();
                    }
                    else if (from == 2)
                    {
                        Listview = SetWorldJuniorsGoalies();
                    }
                    else if (from == 3)
                    {
                        Listview = SetWorldCupGoalies();
                    }
                }
            }
            else
            {
                // Skater builders are called without true here, so they build at once and not
                // behind the waiting popup.
                if (!IsSkater)
                {
                    if (from == 0)
                    {
                        Listview = SetSeasonSkaters();
                    }
                    else if (from == 1)
                    {
                        Listview = SetPlayoffsSkaters();
                    }
                    else if (from == 2)
                    {
                        Listview = SetWorldJuniorsSkaters();
                    }
                    else if (from == 3)
                    {
                        Listview = SetWorldCupSkaters();
                    }
                }
            }

            //Set the game controller to the new listview
            SetGameController();

            // Returns the current table, new or unchanged, to the filter sheet.
            return Listview;
        }

        /// <summary>
        /// On category change
        /// </summary>
        private DataListView ChangeCategory(int category)
        {
            // Rebuilds the kind shown (skaters or goalies, from IsSkater) for the new category,
            // using the same 0 to 3 codes as from. Skater tables are built with true, so their
            // build is deferred behind a waiting popup. From is not updated here; only Constructor
            // and ChangeListConfiguration set it.
            if (category == 0)
            {
                if (IsSkater)
                {
                    Listview = SetSeasonSkaters(true);
                }
                else
                {
                    Listview = SetSeasonGoalies();
                }
            }
            else if (category == 1)
            {
                if (IsSkater)
                {
                    Listview = SetPlayoffsSkaters(true);
                }
                else
                {
                    Listview = SetPlayoffsGoalies();
                }
            }
            else if (category == 2)
            {
                if (IsSkater)
                {
                    Listview = SetWorldJuniorsSkaters(true);
                }
                else
                {
                    Listview = SetWorldJuniorsGoalies();
                }
            }
            else if (category == 3)
            {
                if (IsSkater)
                {
                    Listview = SetWorldCupSkaters(true);
                }
                else
                {
                    Listview = SetWorldCupGoalies();
                }
            }
            // Binds the gamepad straight away; a deferred skater build binds it again once it has
            // finished.
            SetGameController();
            // For a category outside 0 to 3 nothing is rebuilt and the current table is returned.
            return Listview;
        }

        /// <summary>
        /// Supplies the filter sheet with the team choices for a category: the major or minor team
        /// list for 0 and 1, depending on ActiveLeague, and the international teams for 2 and 3.
        /// Any other value returns the previous TeamList unchanged.
        /// </summary>
        private List<Team> OnUpdateTeamList(int category)
        {
            if (category == 0)
            {
                // The choice follows ActiveLeague at call time, not the MajorLeague value recorded
                // by Constructor.
                TeamList = Hockey_Legacy_2.Model.League.ActiveLeague == LeagueId.Major ? Hockey_Legacy_2.Model.League.TeamList : Hockey_Legacy_2.Model.League.MinorTeamList;
            }
            else if (category == 1)
            {
                TeamList = Hockey_Legacy_2.Model.League.ActiveLeague == LeagueId.Major ? Hockey_Legacy_2.Model.League.TeamList : Hockey_Legacy_2.Model.League.MinorTeamList;
            }
            else if (category == 2)
            {
                TeamList = Hockey_Legacy_2.Model.League.InternationalTeams;
            }
            else if (category == 3)
            {
                TeamList = Hockey_Legacy_2.Model.League.InternationalTeams;
            }

            return TeamList;
        }

        /// <summary>
        /// Paints the page's stk container with the theme's content colour.
        /// </summary>
        public override void SetColors()
        {
            stk.BackgroundColor = Controller.Theme.ContentColor;
        }

        /// <summary>
        /// Uses the same title for the page and for the title that Controller.SetTitle shows.
        /// </summary>
        public override void SetText()
        {
            Title = "Stats";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
            Icon = "Icons/ic_playerstats.png";
        }

        public override void SetGestures() {}

        private void UpdateSelectedTeam(string team)
        {
            SelectedTeam = team;
        }

        public override void SetToolbar()
        {
            InitToolbar();
            // Shows the filter sheet built by the latest Constructor call.
            AddToolbarItem("Filter", "icfilter.png", async () =>
            {
                await Controller.PushNotification(Filter);
            });
            // The league switch button is added only when the game config enables a minor league.
            if (Hockey_Legacy_2.Model.League.GameConfig.MinorLeague)
            {
                AddToolbarItem("League", "icrenew.png", async () =>
                {
                    // Outside the offseason the app-level league change handler runs; in the
                    // offseason the page swaps league itself through OnTeamChanged(bool).
                    if (!Hockey_Legacy_2.Model.League.Today.Offseason)
                    {
                        Controller.App.OnLeagueChanged();
                    }
                    else
                    {
                        // Passing the negation of MajorLeague flips the table to the other league:
                        // when the major league is shown this builds the minor one, and the next
                        // press goes back.
                        OnTeamChanged(!MajorLeague);
                    }
                });
            }    
        }

        /// <summary>
        /// Rebuilds the current category from scratch after the base handling, with no team given,
        /// so categories other than 1 to 3 narrow to ActiveTeam again and both badge groups return
        /// to ALL.
        /// </summary>
        public override void OnTeamChanged()
        {
            base.OnTeamChanged();
            Constructor(From);
            SetGameController();
        }

        /// <summary>
        /// Shows the given league by switching ActiveLeague only while the page rebuilds, so the
        /// builders and Constructor read the chosen league.
        /// </summary>
        public void OnTeamChanged(bool major)
        {
            if (major)
            {
                Hockey_Legacy_2.Model.League.ActiveLeague = LeagueId.Major;
            }
            else
            {
                Hockey_Legacy_2.Model.League.ActiveLeague = LeagueId.Minor;
            }
            // Runs with the chosen league active, so the base handling and Constructor see it;
            // Constructor records it in MajorLeague.
            base.OnTeamChanged();
            Constructor(From);
            SetGameController();
            // Puts ActiveLeague back to Major once the table has been built, so the built table
            // keeps the chosen league's data while code that reads ActiveLeague afterwards sees
            // Major.
            Hockey_Legacy_2.Model.League.ActiveLeague = LeagueId.Major;
        }
    }
}
