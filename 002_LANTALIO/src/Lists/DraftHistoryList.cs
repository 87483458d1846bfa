/*
 * Shows every pick of one draft year as a sortable, filterable list, one row per draft entry, with
 * rank, name, team logo, position, overall, major-league regular-season totals and potential.
 * Build reads that year's entries from League and resolves each pick in turn: an active player,
 * then a watch-list entry, then a retired record, then an "Unavailable" placeholder. It fills
 * parallel per-row lists of text, ids, logos and colors, which DataListView matches up by row
 * position. Taps and controller buttons open a player card through the id list. The Filter sheet
 * calls FilterAction, which either rebuilds for another year or filters the current rows by team
 * logo and name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Enumerable;
using LANTALIO.Control;
using HLMCore.Model;
using HLMCore;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using LANTALIO.Enumerable;
using Rg.Plugins.Popup.Services;
using Device = Xamarin.Forms.Device;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.Lists
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DraftHistoryList : HLMPage
    {
        /// <summary>
        /// Replaced by a new DataListView on every Build call, so handlers and filters must go
        /// through this property rather than keep an older instance.
        /// </summary>
        DataListView ListView { get; set; }
        /// <summary>
        /// The year currently displayed; FilterAction compares the sheet's year with it to choose
        /// between a full rebuild and an in-place filter.
        /// </summary>
        int Year { get; set; }
        /// <summary>
        /// Created once in the constructor with the starting year and reused by the toolbar's
        /// Filter button for the life of the page.
        /// </summary>
        BottomSheet Filter { get; set; }

        /// <summary>
        /// Builds synchronously (second argument false) so the list exists before the filter sheet
        /// is created and before any filter callback can run.
        /// </summary>
        public DraftHistoryList(int year) : base(false) {
            InitializeComponent();

            this.Render();
            this.Build(year, false);

            // The sheet reports its selection to FilterAction as a string array: team city name or
            // "ALL", name text (may be null), then the year.
            Filter = new BottomSheet(LayoutFactory.GetDraftHistoryFilter(FilterAction, year));
        }

        /// <summary>
        /// Set game controller
        /// </summary>
        void SetGameController()
        {
            // Points the controller helper at the list created by the latest Build;
            // SetGameController runs at the end of every Build so it follows the rebuilt list.
            GameControllerArray.ScrollView = ListView.ScrollView;
            GameControllerArray.AddListview(ListView, true);

            // X opens the long-click action of the selected row; the exact-type check means only
            // plain RowItem instances react, not subclasses.
            ButtonX = () =>
            {
                var o = GameControllerArray.Get();
                if (o != null)
                {
                    if (o.GetType() == typeof(RowItem))
                    {
                        ((RowItem)o).OnLongClick();
                    }
                }
            };

            // Either trigger clicks the secondary selection when it is exactly a CustomLabel, such
            // as a header label.
            Trigger = (left) =>
            {
                var o = GameControllerArray.SecondaryGet();
                if (o != null)
                {
                    if (o.GetType() == typeof(CustomLabel))
                    {
                        ((CustomLabel)o).OnClick();
                    }
                }
            };

            // The left stick's x value scrolls the list horizontally inside listContainer so the
            // wide column set can be reached without touch.
            LeftThumbStick = (x, y) =>
            {
                LayoutFactory.ScrollViewScrollX(ListView, listContainer, x);
            };
        }

        /// <summary>
        /// Rebuilds the whole page for a year. When onConfigurationChanged is true the list build
        /// runs on the main thread behind a waiting popup and result is re-applied as a team/name
        /// filter; otherwise it builds immediately and result is ignored.
        /// </summary>
        public void Build(int year, bool onConfigurationChanged, string[] result = null)
        {
            Year = year;

            // Removes the previous DataListView so a rebuild never stacks two lists in the
            // container.
            listContainer.Children.Clear();

            SetTitle();

            var rowList = new List<string[]>();
            var rowTextList = new List<string[]>();
            var rowIdList = new List<int>();
            // Ten columns; every per-row array built below must have this length and the same
            // order, since cells are addressed by index (2 is name, 8 is P/W, 9 is potential).
            string[] headerArray = { "", "#", "NAME", "POS", "OVR", "GP", "G", "A", "P/W", "POTENTIAL" };
            var cellColorList = new List<Color[]>();
            var textFontAttributesList = new List<FontAttributes[]>();
            var textColorList = new List<Color[]>();

            // Zero-based row counter; written into column 0 and shown plus one as the rank in
            // column 1.
            int j = 0;

            // First throws if no draft entry exists for the year. Each element t is read as t[0] =
            // player id and t[1] = team id.
            foreach (var t in League.DraftItemList.First(x => x.Year == year).Info)
            {
                // The team from the draft entry supplies the logo shown in the name column; it is
                // taken from the pick, not from the player's current team.
                var nTeam = League.GetTeam(t[1]);

                // Active players are looked up first; watch-list entries are the fallback, and
                // retired records are tried only when both lookups return null.
                var p = League.GetPlayer(t[0], true);
                if (p == null)
                {
                    p = League.WatchList.FirstOrDefault(x => x.ID == t[0]);
                }

                // Default per-cell colors and fonts; only index 9 (potential) is changed later.
                Color[] nCellColorList = LayoutFactory.GenerateColorArray(headerArray.Length);
                FontAttributes[] nTextFontAttributesList = LayoutFactory.GenerateFontAttributeArray(headerArray.Length, FontAttributes.None);
                Color[] nTextColorList = LayoutFactory.GenerateTextColorArray(headerArray.Length);

                if (p != null)
                {
                    var games = 0;
                    var firstStat = 0;
                    var secondStat = 0;
                    // The non-goalie branch casts to Skater, so any non-G position is expected to
                    // be a Skater instance.
                    if (p.Position != Position.G)
                    {
                        if (((Skater)p).CareerStats.Where(x => x.Type == StatType.Season && x.League == Hockey_Legacy_2.Enumerable.LeagueId.Major).FirstOrDefault() != null)
                        {
                            if (p.CareerStats.Where(x => x.Type == StatType.Season && x.League == Hockey_Legacy_2.Enumerable.LeagueId.Major).Count() > 0)
                            {
                                // Totals sum only Season entries in the Major league. Example:
                                // seasons of 82 GP, 20 G, 30 A and 40 GP, 5 G, 10 A give games
                                // 122, goals 25, assists 40 and P/W 65.
                                games = ((Skater)p).CareerStats.Where(x => x.Type == StatType.Season && x.League == Hockey_Legacy_2.Enumerable.LeagueId.Major).Sum(x => x.GamePlayed);
                                firstStat = ((Skater)p).CareerStats.Where(x => x.Type == StatType.Season && x.League == Hockey_Legacy_2.Enumerable.LeagueId.Major).Sum(x => x.Goal);
                                secondStat = ((Skater)p).CareerStats.Where(x => x.Type == StatType.Season && x.League == Hockey_Legacy_2.Enumerable.LeagueId.Major).Sum(x => x.Assist);

                                rowList.Add(new string[] {
                                    j.ToString(),
                                    (j + 1).ToString(),
                                    p.ShortFirstName + p.LastName,
                                    p.Position.ToString(),
                                    p.Overall.ToString(),
                                    games.ToString(),
                                    firstStat.ToString(),
                                    secondStat.ToString(),
                                    (firstStat + secondStat).ToString(),
                                    p.GetPotentialString()
                                });
                            }
                        }
                    }

                    // Goalies show zeros in the G and A columns; the P/W column carries summed
                    // wins.
                    if (p.Position == Position.G)
                    { 
                        if (((Goalie)p).CareerStats.Where(x => x.Type == StatType.Season && x.League == Hockey_Legacy_2.Enumerable.LeagueId.Major).FirstOrDefault() != null)
                        {
                            if (p.CareerStats.Where(x => x.Type == StatType.Season && x.League == Hockey_Legacy_2.Enumerable.LeagueId.Major).Count() > 0)
                            {
                                games = ((Goalie)p).CareerStats.Where(x => x.Type == StatType.Season && x.League == Hockey_Legacy_2.Enumerable.LeagueId.Major).Sum(x => x.GamePlayed);
                                firstStat = ((Goalie)p).CareerStats.Where(x => x.Type == StatType.Season && x.League == Hockey_Legacy_2.Enumerable.LeagueId.Major).Sum(x => x.Win);
                                secondStat = ((Goalie)p).CareerStats.Where(x => x.Type == StatType.Season && x.League == Hockey_Legacy_2.Enumerable.LeagueId.Major).Sum(x => x.GoalAgainst);
                                rowList.Add(new string[] {
                                    j.ToString(),
                                    (j + 1).ToString(),
                                    p.ShortFirstName + p.LastName,
                                    p.Position.ToString(),
                                    p.Overall.ToString(),
                                    games.ToString(),
                                    "0",
                                    "0",
                                    firstStat.ToString(),
                                    p.GetPotentialString()
                                });
                            }
                        }
                    }

                    // A player with no regular-season games yet still gets a row with zero stats.
                    if (rowList.Count == j)
                    {
                        rowList.Add(new string[] {
                            j.ToString(),
                            (j + 1).ToString(),
                            p.ShortFirstName + p.LastName,
                            p.Position.ToString(),
                            p.Overall.ToString(),
                            "0",
                            "0",
                            "0",
                            "0",
                            p.GetPotentialString()
                        });
                    }

                    // Potential is colored by the player's motivation, as a badge or as bold text
                    // depending on the DetailedList setting further down.
                    nCellColorList[9] = Controller.GetColor(p.Motivation);
                    nTextFontAttributesList[9] = FontAttributes.Bold;
                    nTextColorList[9] = Controller.GetColor(p.Motivation);

                    // Each loop pass adds exactly one row, so before this increment rowList.Count
                    // equals j only when neither stat branch added a row; the zero-stat check
                    // above relies on this.
                    j++;
                }
                else
                {
                    // Players missing from both the active list and the watch list are matched
                    // against retired summaries by the same id.
                    var retiredPlayer = League.RetiredList.FirstOrDefault(x => x.Id == t[0]);
                    if (retiredPlayer == null)
                    {
                        // No record anywhere: a placeholder row keeps the rank and id positions
                        // aligned with the draft order.
                        rowList.Add(new string[] {
                            j.ToString(),
                            (j + 1).ToString(),
                            "Unavailable",
                            "",
                            "0",
                            "0",
                            "0",
                            "0",
                            "0",
                            ""
                        });
                    }
                    else
                    {
                        // Retired rows show "R" in the overall column. For a retired goalie,
                        // GetGoal(false) fills the P/W column and the G and A columns stay zero.
                        if (retiredPlayer.Position == Position.G)
                        {
                            rowList.Add(new string[] {
                                j.ToString(),
                                (j + 1).ToString(),
                                retiredPlayer.ShortName,
                                retiredPlayer.Position.ToString(),
                                "R",
                                retiredPlayer.GetGamePlayed(false).ToString(),
                                "0",
                                "0",
                                retiredPlayer.GetGoal(false).ToString(),
                                ""
                            });
                        }
                        else
                        {
                            rowList.Add(new string[] {
                                j.ToString(),
                                (j + 1).ToString(),
                                retiredPlayer.ShortName,
                                retiredPlayer.Position.ToString(),
                                "R",
                                retiredPlayer.GetGamePlayed(false).ToString(),
                                retiredPlayer.GetGoal(false).ToString(),
                                retiredPlayer.GetAssist(false).ToString(),
                                retiredPlayer.GetPoint(false).ToString(),
                                ""
                            });
                        }
                    }

                    // Retired and unavailable rows get no potential color.
                    nCellColorList[9] = Color.Transparent;
                    j++;
                }

                // Added for every entry regardless of branch, so ids stay index-aligned with
                // rowList; ListView_ItemTapped relies on this through GetId.
                rowIdList.Add(t[0]);

                // Image slot 2 (the name column) holds the drafting team's small logo; TeamFilter
                // matches rows by this path.
                rowTextList.Add(new string[] {
                    "",
                    "",
                    Controller.GetTeamLogo(nTeam, ImageSize.Small),
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    ""
                });

                textFontAttributesList.Add(nTextFontAttributesList);
                textColorList.Add(nTextColorList);
                cellColorList.Add(nCellColorList);
            }

            // RecycleElement caching reuses row cells, so per-row appearance comes from the arrays
            // assigned below rather than from cell state.
            ListView = new DataListView(rowList, headerArray, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
            // Column 0 has zero width, which keeps the row index used by tap handling in each row
            // without showing it.
            ListView.Width = new int[] { 0, Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.Position), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Potential) };
            ListView.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
            // Supplies the player ids by row position; GetId(index) in ListView_ItemTapped reads
            // them back.
            ListView.SetId(rowIdList);
            ListView.AddImages(rowTextList);

            // Detailed mode shows the potential color as a cell badge; otherwise it is applied as
            // bold colored text.
            if (League.GameConfig.DetailedList)
            {
                ListView.AddBadge(cellColorList);

            }
            else
            {
                ListView.TextColor = textColorList;
                ListView.FontAttributes = textFontAttributesList;
            }

            // Describes each column, in header order; the P/W column holds points for skaters and
            // wins for goalies.
            ListView.SetInformations(new List<string>() { "", "Rank", "Name", "Position", "Overall", "Games played", "Goals", "Assists", "Points (skaters), wins (goalies)", "Potential" });
            // Press and long press both open the player card.
            ListView.LongPress = new Action<object>(ListView_ItemTapped);
            ListView.Press = new Action<object>(ListView_ItemTapped);

            listContainer.Children.Add(ListView);

            // Only FilterAction passes true, when the user picks another year from the sheet.
            if (onConfigurationChanged)
            {
                // The rebuild and the team filter run on the main thread between the waiting
                // popup's push and pop, so the popup covers the list build.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await PopupNavigation.Instance.PushAsync(new WaitingNotification(""), true);
                    ListView.Build();
                    // Header taps sort columns 1 to 9: name by short name, position as text,
                    // potential by its own order, and the remaining columns numerically. Column 0
                    // has no sort.
                    ListView.AddHeaderClick(() =>
                    {
                        ListView.OrderBy(Order.Number, 1);
                    }, 1);
                    ListView.AddHeaderClick(() =>
                    {
                        ListView.OrderBy(Order.ShortName, 2);
                    }, 2);
                    ListView.AddHeaderClick(() =>
                    {
                        ListView.OrderBy(Order.Text, 3);
                    }, 3);
                    ListView.AddHeaderClick(() =>
                    {
                        ListView.OrderBy(Order.Number, 4);
                    }, 4);
                    ListView.AddHeaderClick(() =>
                    {
                        ListView.OrderBy(Order.Number, 5);
                    }, 5);
                    ListView.AddHeaderClick(() =>
                    {
                        ListView.OrderBy(Order.Number, 6);
                    }, 6);
                    ListView.AddHeaderClick(() =>
                    {
                        ListView.OrderBy(Order.Number, 7);
                    }, 7);
                    ListView.AddHeaderClick(() =>
                    {
                        ListView.OrderBy(Order.Number, 8);
                    }, 8);
                    ListView.AddHeaderClick(() =>
                    {
                        ListView.OrderBy(Order.Potential, 9);
                    }, 9);

                    // Re-applies the sheet's team and name choice to the freshly built rows of the
                    // new year.
                    if (result != null)
                    {
                        TeamFilter(result);
                    }

                    await PopupNavigation.Instance.PopAsync(true);
                });
            }
            else
            {
                // Constructor path: same build and header sorting, done synchronously with no
                // popup and no filter.
                ListView.Build();

                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 1);
                }, 1);
                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.ShortName, 2);
                }, 2);
                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Text, 3);
                }, 3);
                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 4);
                }, 4);
                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 5);
                }, 5);
                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 6);
                }, 6);
                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 7);
                }, 7);
                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 8);
                }, 8);
                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Potential, 9);
                }, 9);
            }

            // Set Game Controller
            SetGameController();
        }

        /// <summary>
        /// async void because it is used as an Action callback; it resolves the tapped row to an id
        /// and opens the matching player card.
        /// </summary>
        private async void ListView_ItemTapped(object o)
        {
            // The tapped item's Text is parsed as the row index, matching the index written into
            // column 0 by Build; Convert throws if it is not numeric.
            var index = Convert.ToInt32(((IOnClick)o).Text);
            var id = ListView.GetId(index);
            var p = League.GetPlayer(id, true);

            if (p != null)
            {
                Controller.Push(new View.PlayerCard(p, true), true);
            }
            else
            {
                // Retired players need both the summary entry (for its year) and the full record
                // loaded from the save file.
                var rt = League.RetiredList.FirstOrDefault(x => x.Id == id);

                if (rt != null)
                {
                    // Can still return null when the save file has no full record, which produces
                    // the error popup below.
                    p = League.SaveFile.GetRetired(rt.Year, rt.Id);

                    if (p != null)
                    {
                        Controller.Push(new View.PlayerCard(p, true), true);
                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync(new Notification("Player unavailable", NotificationType.Error), true);
                    }
                }
                else
                {
                    // Ids found in neither list, such as the "Unavailable" placeholder rows, end
                    // here.
                    Controller.Notification("Player unavailable", NotificationType.Error);
                }
            }
        }

        public override void SetColors()
        {
            stk.BackgroundColor = Theme.ContentColor;
        }

        /// <summary>
        /// Title is the year followed by " Draft" and is passed on to the controller as well.
        /// </summary>
        public void SetTitle()
        {
            Title = Year.ToString() + " Draft";
            Controller.SetTitle(Title);
        }

        public override void SetText()
        {
            this.SetTitle();
        }

        public override void SetImages()
        {

        }

        public override void SetGestures()
        {

        }

        public override void SetToolbar()
        {
            // The toolbar is reset before adding the Filter item.
            this.InitToolbar();

            // Shows the bottom sheet built in the constructor.
            this.AddToolbarItem("Filter", "icfilter.png", async () =>
            {
                await Controller.PushNotification(Filter);
            });
        }

        /// <summary>
        /// Callback from the filter sheet, reading result[0] as team, result[1] as name and
        /// result[2] as year.
        /// </summary>
        private void FilterAction(string[] result)
        {
            // Convert.ToInt32 throws if the sheet returns a non-numeric year.
            var year = Convert.ToInt32(result[2]);

            // A different year needs a full rebuild, which applies the team filter afterwards; the
            // same year only filters the rows already built.
            if (year != Year)
            {
                this.Build(year, true, result);
            }
            else
            {
                // Same year: the existing rows are filtered without rebuilding.
                TeamFilter(result);
            }
        }

        /// <summary>
        /// Filters rows by team and by a name substring. The name test uses string.Contains, so it
        /// is case-sensitive, and an empty name skips the test.
        /// </summary>
        private void TeamFilter(string[] result)
        {
            var teamName = result[0];
            // A null name from the sheet is treated as empty so that the "no name" branches apply.
            var name = result[1] ?? "";
            // "ALL" keeps every team. Build leaves image slot 0 empty on every row, so only the
            // name test can drop rows here.
            if (teamName == "ALL")
            {
                if (name == "")
                {
                    // Matches every row built by Build, which clears any earlier filter.
                    ListView.FilterBy(x => x.Images[0] == "");
                }
                else
                {
                    ListView.FilterBy(x => x.Images[0] == "" && x.Text[2].Contains(name));
                }
            }
            else
            {
                // First throws if no team has this exact city name.
                var team = League.TeamList.First(x => x.CityName == teamName);
                // Rows are matched by logo path, the same value Build put into image slot 2.
                var logoPath = Controller.GetTeamLogo(team, ImageSize.Small);

                if (name == "")
                {
                    // Keeps only picks made by the chosen team.
                    ListView.FilterBy(x => x.Images[2] == logoPath);
                }
                else
                {
                    // Team and name conditions combine, so both must hold for a row to stay
                    // visible.
                    ListView.FilterBy(x => x.Images[2] == logoPath && x.Text[2].Contains(name));
                }
            }
        }
    }
}
