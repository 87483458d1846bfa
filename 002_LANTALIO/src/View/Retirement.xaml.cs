/*
 * Builds a screen about retirement in a hockey league. At the top, a "Played for" block lists
 * retired players who played for the user's team, each with a button to retire their number. Below
 * it are preview lists of the top five retired skaters, retired goalies and retired coaches, and
 * of coaches open for reorientation. The constructor fills each preview with a SetX builder, which
 * also stores the built list in a field; SetGameController later registers those fields row by row
 * for gamepad navigation. A bottom tab or a "view more" label calls SetPage, which rebuilds the
 * same list with no row limit and pushes it in a GenericView. Row taps read the pressed row's rank
 * text to find the entity id and open its card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using HLMCore.Model;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Coach = HLMCore.Model.Coach;
using Goalie = Hockey_Legacy_2.Model.Goalie;
using Player = Hockey_Legacy_2.Model.Player;
using Skater = Hockey_Legacy_2.Model.Skater;
using Stats = HLMCore.Model.Stats;
using Team = Hockey_Legacy_2.Model.Team;
using Alert = LANTALIO.Notifications.Alert;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
    public partial class Retirement : HLMPage
    {
        /// <summary>
        /// Badge row for the filter sheet, built in the constructor from ALL, LW, C, RW, D and G
        /// with ALL switched on first.
        /// </summary>
        private List<Badge> Positions { get; set; }

        /// <summary>
        /// True when Listview holds the skater list; ChangeListConfiguration reads it to decide
        /// whether a rebuild is needed when the filter asks for goalies or skaters.
        /// </summary>
        private bool IsSkater { get; set; }
        /// <summary>
        /// Set by the list builders to mark whether the last list built was the reorientation list.
        /// </summary>
        private bool IsReorientation { get; set; }
        /// <summary>
        /// Team chosen in the filter sheet; it starts as "All" and is handed back to the sheet each
        /// time it opens, so the choice persists between openings.
        /// </summary>
        private string SelectedTeam { get; set; }
        
        /// <summary>
        /// Preview lists kept so the gamepad code can register them and scroll the right one
        /// horizontally; Listview is instead the full list currently shown by SetPage.
        /// </summary>
        private DataListView SkaterListview { get; set; }
        private DataListView Listview { get; set; }
        private DataListView GoalieListview { get; set; }
        private DataListView CoachListview { get; set; }
        private DataListView ReorientationListview { get; set; }

        /// <summary>
        /// Full-page wrapper pushed by SetPage; kept so ChangeListConfiguration can replace its
        /// list and re-add the filter button.
        /// </summary>
        private GenericView GenericView { get; set; }
        
        /// <summary>
        /// Last page index passed to SetPage: 0 skaters, 1 coaches, 2 reorientation, 3 goalies.
        /// </summary>
        private int Page { get; set; }

        /// <summary>
        /// Each played-for row's image paired with its player, so OnAppearing can redraw the images
        /// later.
        /// </summary>
        private List<(RoundImage image, Player player)> PlayerForList { get; set; }

        public Retirement() : base(true)
        {
            InitializeComponent();
            
            // Tab order here fixes the indices used in SetUniqueGestures and in the last gamepad
            // row: 0 Players, 1 Coaches, 2 Reorientation.
            bottomNav.AddPages("Players", "Coaches", "Reorientation");
            Render();
            Positions = LayoutFactory.SetBadgeList(new[] {"ALL", "LW", "C", "RW", "D", "G"});
            Positions[0].SetActive(true);
            SelectedTeam = "All";
            
            // Must run before SetGameController, which walks playedForContainer's children to
            // build the first gamepad rows.
            SetPlayedForLayout();
            
            // Passing 5 limits each preview to the top five; each builder also stores its list in
            // the matching field used below.
            playercontainer.Children.Add(SetSkaters(5));
            goaliecontainer.Children.Add(SetGoalies(5));
            coachcontainer.Children.Add(SetCoaches(5));

            // SetReorientation returns null when no coach is reorienting, but it still stores the
            // empty list in ReorientationListview, so the gamepad registration later gets a list
            // either way.
            var c = SetReorientation(5);
            if (c != null)
            {
                reorientationcontainer.Children.Add(c);
            }
            else
            {
                // With no reorientation entries, both the heading block and its "view more" link
                // are hidden instead of showing an empty table.
                blockReorientation.IsVisible = false;
                reorientationViewMore.IsVisible = false;
            }
            
            // Runs last, because it needs every preview list and the played-for rows to exist
            // already.
            SetGameController();
        }

        /// <summary>
        /// Wires the left stick and the X button, then registers focusable rows top to bottom in
        /// screen order: played-for rows, then each preview list followed by its "view more" label,
        /// then the three bottom tabs. The row order given to GameControllerArray is the order the
        /// gamepad moves through.
        /// </summary>
        private void SetGameController()
        {
            LeftThumbStick = (x, y) =>
            {
                // A stick pushed at least halfway sideways scrolls the focused table horizontally;
                // anything less falls through to scrolling the whole page vertically by y.
                if (Math.Abs(x) >= 0.5f)
                {
                    var d = GameControllerArray.Get();
                    if (d != null && d.GetType() == typeof(RowItem))
                    {
                        var d2 = (RowItem) d;
                        // The focused row's Meta value picks the table: 0 skaters, 1 goalies, 2
                        // coaches, 3 reorientation, matching the order the lists are added below.
                        if (d2.Meta == 0)
                        {
                            LayoutFactory.ScrollViewScrollX(SkaterListview, playercontainer, x);
                        } else if (d2.Meta == 1)
                        {
                            LayoutFactory.ScrollViewScrollX(GoalieListview, goaliecontainer, x);
                        } else if (d2.Meta == 2)
                        {
                            LayoutFactory.ScrollViewScrollX(CoachListview, coachcontainer, x);
                        } else if (d2.Meta == 3)
                        {
                            LayoutFactory.ScrollViewScrollX(ReorientationListview, reorientationcontainer, x);
                        }
                    }
                }
                else
                {
                    LayoutFactory.ScrollViewScroll(sv,svstk, y);
                }
            };
            // X acts as a long press on the focused table row; other focused items are ignored.
            ButtonX = () =>
            {
                var d = GameControllerArray.Get();
                if (d != null && d.GetType() == typeof(RowItem))
                {
                    var d2 = (RowItem)d;
                    d2.OnLongClick.Invoke();
                }
            };
            GameControllerArray.ScrollView = sv;

            // Each played-for row becomes one gamepad row. When the row holds a retire button, the
            // button is added as a second column so the stick can move onto it.
            if (playedForContainer.IsVisible)
            {
                foreach (GenericGameController c in playedForContainer.Children)
                {
                    // This cast chain mirrors the layout built in SetPlayedForLayout: the frame's
                    // vertical stack, its first child (the horizontal row), then that row's last
                    // child, which is the retire button. Reordering children there breaks this
                    // lookup.
                    var c2 = ((StackLayout) ((StackLayout) ((ContentView) (Frame) c.Content).Content).Children[0])
                        .Children.Last();
                    if (c2.GetType() == typeof(CustomButton))
                    {
                        GameControllerArray.AddRow(new List<IGameController>{c, (CustomButton)c2});
                    }
                    else
                    {
                        GameControllerArray.AddRow(new List<IGameController>{c});
                    }
                }
            }

            GameControllerArray.AddListview(SkaterListview, false);
            GameControllerArray.AddRow(new List<IGameController>{playerViewMore});
            GameControllerArray.AddListview(GoalieListview, false);
            GameControllerArray.AddRow(new List<IGameController>{goaliesViewMore});
            GameControllerArray.AddListview(CoachListview, false);
            GameControllerArray.AddRow(new List<IGameController>{coachViewMore});
            GameControllerArray.AddListview(ReorientationListview, false);
            GameControllerArray.AddRow(new List<IGameController>{reorientationViewMore});
            GameControllerArray.AddRow(new List<IGameController>{bottomNav.GetLabel(0), bottomNav.GetLabel(1), bottomNav.GetLabel(2)});

            // Focuses the first registered row when the page opens.
            GameControllerArray.SetActive(0, 0);
        }

        /// <summary>
        /// Lists every retired player reported by UserTeam.GetPlayedFor, best peak overall first.
        /// Each row shows a photo, name with number, a stat line for the user's team and a
        /// retire-number button. If the list is empty, the heading and container are hidden.
        /// </summary>
        private void SetPlayedForLayout()
        {
            PlayerForList = new List<(RoundImage image, Player player)>();
            var list = UserTeam.GetPlayedFor(League.Retired).OrderByDescending(x => x.MaxOverall).ToList();
            if (list.Count > 0)
            {
                // The heading uses the team's city, for example "Played for Boston".
                blockPlayedFor.Text = "Played for " + UserTeam.City;
                
                foreach (var p in list)
                {
                    var team = p.GetTeam();
                    var frame = new Frame
                    {
                        Padding = 0, 
                        Margin = 0, 
                        CornerRadius = 0, 
                        HasShadow = false
                    };
                    var c = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical, 
                        BackgroundColor = Controller.Theme.ItemColor,
                        Spacing = 0
                    };
                    var b = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal, 
                        Margin = new Thickness(5),
                        Spacing = 10
                    };
                    var i = new RoundImage();
                    // A player with no current team is drawn against the first league instead, the
                    // same fallback OnAppearing uses.
                    if (team == null)
                    {
                        i.SetPlayer(p, League.Leagues[0]);
                    }
                    else
                    {
                        i.SetPlayer(p, team);
                    }
                    i.HeightRequest = 50;
                    i.WidthRequest = 50;
                    i.VerticalOptions = LayoutOptions.StartAndExpand;
                    i.HorizontalOptions = LayoutOptions.Fill;
                    
                    // The image is remembered so OnAppearing can redraw it when the page shows
                    // again.
                    PlayerForList.Add((i, p));
                    
                    var a = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Spacing = 5
                    };
                    
                    b.Children.Add(i);
                    b.Children.Add(a);
                    // Shows the number worn for the user's team when one is recorded and the
                    // favourite number otherwise. Each Numbers entry is a pair with the team id at
                    // [0] and the number at [1]; an entry such as {UserTeam.ID, 19} gives 19.
                    var number = p.FavoriteNumber;
                    if (p.Numbers.Count(x => x[0] == UserTeam.ID) > 0)
                    {
                        number = p.Numbers.First(x => x[0] == UserTeam.ID)[1];
                    }
                    
                    var label = new Label
                    {
                        FontSize = 18,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Theme.MainTextColor,
                        Text = p.FirstName+" "+p.LastName + " #" + number
                    };
                    // Season stats of this player with the user's team only; each summed column
                    // below covers all those seasons.
                    var stats = p.GetStats(UserTeam, StatType.Season);
                    var labelStats = new Label
                    {
                        FontSize = 13,
                        TextColor = Theme.LightTextColor
                    };
                    if (p.Position == Position.G)
                    {
                        var pm = stats.Sum(x => x.GoalAgainst);
                        var toi = stats.Sum(x => x.TOI);
                        var shota = stats.Sum(x => x.ShotAgainst);
                        var save = stats.Sum(x => x.Save);
                        // Goals against per 60 units of TOI; for example, 30 goals against over
                        // 1800 TOI gives 30 / (1800 / 60) = 1.00. A zero TOI shows 0 instead of
                        // dividing by zero.
                        var gaa = toi > 0 ? pm / (toi / 60f) : 0;
                        // Save fraction: 900 saves on 1000 shots against gives 0.900, shown with
                        // three decimals.
                        var sv = save > 0 ? save / (float) shota : 0;
                        // Replace turns a comma decimal separator into a period, so the line reads
                        // the same in every culture, for example "60GP - 35W - 2.40GAA -
                        // 0.915SVS".
                        labelStats.Text =
                            stats.Sum(x => x.GamePlayed) +
                            "GP - " +
                            stats.Sum(x => x.Win) +
                            "W - " +
                            gaa.ToString("0.00").Replace(",", ".") +
                            "GAA - " +
                            sv.ToString("0.000").Replace(",", ".") +
                            "SVS";
                    }
                    else
                    {
                        var gp = stats.Sum(x => x.GamePlayed);
                        var goal = stats.Sum(x => x.Goal);
                        var assist = stats.Sum(x => x.Assist);
                        var points = stats.Sum(x => x.Point);
                        // Skater line, for example "82GP - 30G - 40A - 70P".
                        labelStats.Text =
                            gp +
                            "GP - " +
                            goal +
                            "G - " +
                            assist +
                            "A - " +
                            points + 
                            "P";
                    }

                    a.Children.Add(label);
                    a.Children.Add(labelStats);
                    
                    var retire = new CustomButton();
                    retire.Text = "RETIRE NUMBER";
                    retire.BackgroundColor = Controller.PrimaryColorFromBackground(UserTeam, Theme.ItemColor);
                    retire.TextColor = Controller.GetTextColor(retire.BackgroundColor);
                    retire.VerticalOptions = LayoutOptions.CenterAndExpand;
                    retire.HorizontalOptions = LayoutOptions.EndAndExpand;
                    // UserTeam.RetireNumber reports success as a bool. On success the button hides
                    // so the same number can't be retired twice from this row. On failure an alert
                    // explains why and offers the numbers page.
                    retire.OnClick = () =>
                    {
                        var success = UserTeam.RetireNumber(p, number);
                        if (success)
                        {
                            retire.IsVisible = false;
                            PopupNavigation.Instance.PushAsync(new Notification("Number " + number + " is now retired", NotificationType.Success), true);
                        }
                        else
                        {
                            var buttons = LayoutFactory.GetButtons(new List<string>
                            {
                                "GO TO NUMBERS",
                                "CANCEL"
                            }, new List<bool>
                            {
                                false,
                                true
                            });
                            
                            // Both alert buttons pop the alert before doing anything else, so it
                            // doesn't stay on the popup stack under the numbers page.
                            buttons[0].OnClick = () =>
                            {
                                PopupNavigation.Instance.PopAsync();
                                Controller.Push(new Numbers(1, -1));
                            };
                            buttons[1].OnClick = () =>
                            {
                                PopupNavigation.Instance.PopAsync();
                            };

                            var text = "The number " + number + " is already retired";
                            
                            // The limit message replaces the duplicate message once the count plus
                            // one reaches 50: with 49 numbers already retired, 49 + 1 = 50
                            // switches to it.
                            if (UserTeam.RetiredNumbers.Count() + 1 >= 50)
                            {
                                text = "You already have " + 50 + " retired numbers";
                            }

                            PopupNavigation.Instance.PushAsync(new Alert(UserTeam, 
                                "Error", 
                                text, 
                                buttons, true, true));
                        }
                    };
                    // The button starts hidden when any retired number already belongs to this
                    // player, whatever the number.
                    if (UserTeam.RetiredNumbers.Count(x => x.PlayerId == p.ID) > 0)
                    {
                        retire.IsVisible = false;
                    }
                    
                    b.Children.Add(retire);
                    
                    // A one-unit-high strip in the separator colour draws the line under each row.
                    var stl = new StackLayout
                    {
                        BackgroundColor = Theme.SeparatorColor,
                        HeightRequest = 1
                    };
                
                    c.Children.Add(b);
                    c.Children.Add(stl);
                
                    // Touch and gamepad paths both open the same player card, so tapping the row
                    // and selecting it with the controller behave the same.
                    var tgr = new TapGestureRecognizer();
                    tgr.Tapped += (s, e) =>
                    {
                        Controller.Push(new PlayerCard(p, true));
                    };
                    c.GestureRecognizers.Add(tgr);
                    frame.Content = c;

                    // The first two callbacks draw and clear the focus border; the last two both
                    // open the player card.
                    var vm = new GenericGameController((Xamarin.Forms.View)frame, () =>
                    {
                        frame.BorderColor = Theme.MainTextColor;
                    }, () =>
                    {
                        frame.BorderColor = Color.Transparent;
                    }, () =>
                    {
                        Controller.Push(new PlayerCard(p, true));
                    }, () =>
                    {
                        Controller.Push(new PlayerCard(p, true));
                    });
                    
                    playedForContainer.Children.Add(vm);
                }
            }
            else
            {
                blockPlayedFor.IsVisible = false;
                playedForContainer.IsVisible = false;
            }
        }
        
        /// <summary>
        /// Builds the retired-skater table, ranked by major-league regular-season points and then
        /// by overall. A max of 0 means every retired player, so the full page shows all of them.
        /// The result is stored in SkaterListview before being returned.
        /// </summary>
        private DataListView SetSkaters(int max = 0)
        {
            SetToolbar(true);
            SetToolbar();
            var entries = new List<string[]>();
            var logos = new List<string[]>();
            var ids = new List<int>();
            IsSkater = true;
            IsReorientation = false;

            var header = new[] {"", "NAME", "POS", "OVR", "GP", "G", "A", "P", "+/-"};

            var i = 1;

            // League.Retired's count covers goalies too, but it is only an upper bound for Take,
            // so the filtered skater list is never cut short.
            if (max == 0)
            {
                max = League.Retired.Count();
            }
            
            foreach (var p in League.Retired.Where(x => x.Position != Position.G)
                .OrderByDescending(x => {
                    // The cast to Skater relies on the Where above having removed goalies.
                    return ((Skater) x).CareerStats.Where(y => y.League == LeagueId.Major && y.Type == StatType.Season)
                        .Sum(y => y.Point);
                })
                .ThenByDescending(x => x.Overall)
                .Take(max))
            {
                // The shown totals use the same major-league regular-season filter as the ranking,
                // so the points column matches the sort order.
                var stats = p.CareerStats.Where(y => y.Type == StatType.Season && y.League == LeagueId.Major).ToList();
                // Column 0 holds the 1-based rank; the tap handlers turn this text back into an
                // index into the ids list, for example rank "3" becomes index 2.
                entries.Add(new[]{i.ToString(), " " + p.ShortFirstName + p.LastName, p.Position.ToString(),
                    p.Overall.ToString(), stats.Sum(y => y.GamePlayed).ToString(), stats.Sum(y => y.Goal).ToString(), 
                    stats.Sum(y => y.Assist).ToString(), stats.Sum(y => y.Point).ToString(), 
                    Conv.ToPlusMinus(stats.Sum(y => y.PlusMinus))});
                ids.Add(p.ID);
                // The logo array has one slot per column, with the team logo placed in column 1
                // next to the name and the other slots left empty.
                logos.Add(new[] {"", Controller.GetTeamLogo(p.GetTeam(), ImageSize.Small), "", "", "", "", "", "", ""});
                i++;
            }

            var listview = new DataListView(entries, header, Theme.RowColor, Theme.AlternateRowColor);
            // Column 0 gets width 0, so the rank column has no visible width while still carrying
            // the text the tap handlers read. The last column is wider for signed plus-minus
            // values.
            listview.Width = new [] {0, Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), 
                Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), 
                Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.TripleStat)};
            listview.TextAlignment = new [] {TextAlignment.Center, TextAlignment.Start, TextAlignment.Center,
                TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center,
                TextAlignment.Center, TextAlignment.Center};
            listview.AddImages(logos);
            listview.HeaderBackgroundColor = Controller.GetSecondaryColor(UserTeam);
            // Ids are added in the same order as entries, so row position and id position line up.
            listview.SetId(ids);
            listview.Press = (o) =>
            {
                LongPress(o, listview);
            };
            listview.LongPress = (o) =>
            {
                LongPress(o, listview);
            };
            listview.SetInformations(new List<string>{"", "Name", "Position", "Overall", "Games played", "Goals", "Assists",
                "Points", "Plus-Minus"});
            listview.Build();

            // Each header gets a sort type that fits its column: short names, plain text for
            // position, numbers for stats, and a dedicated plus-minus order for signed values.
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.ShortName, 1);
            }, 1);
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Text, 2);
            }, 2);
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Number, 3);
            }, 3);
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Number, 4);
            }, 4);
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Number, 5);
            }, 5);
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Number, 6);
            }, 6);
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Number, 7);
            }, 7);
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.PlusMinus, 8);
            }, 8);
            SkaterListview = listview;
            
            return listview;
        }
        
        /// <summary>
        /// Builds the table of coaches currently reorienting, listing name, age and the fixed role
        /// "Coach". It returns null when there are no entries, so callers can hide the section, but
        /// the list is still stored in ReorientationListview.
        /// </summary>
        private DataListView SetReorientation(int max = 0)
        {
            SetToolbar(false);
            SetToolbar();
            IsReorientation = true;
            IsSkater = false;
            var entries = new List<string[]>();
            var ids = new List<int>();

            var header = new[] {"", "NAME", "AGE", "ROLE"};
            
            if (max == 0)
            {
                // A max of 0 takes every reorienting coach, which the full page uses.
                max = League.ReorientingCoaches.Count;
            }
            
            var i = 1;
            foreach (var p in League.ReorientingCoaches.Take(max))
            {
                entries.Add(new[]{i.ToString(), " " + p.ShortName, p.Age.ToString(), "Coach"});
                ids.Add(p.Id);
                i++;
            }

            var listview = new DataListView(entries, header, Theme.RowColor, Theme.AlternateRowColor);
            listview.Width = new [] {0, Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Name)};
            listview.TextAlignment = new [] {TextAlignment.Center, TextAlignment.Start, TextAlignment.Center,
                TextAlignment.Center};
            listview.SetId(ids);
            listview.HeaderBackgroundColor = Controller.GetSecondaryColor(UserTeam);
            listview.Press = (o) =>
            {
                LongPressReorientation(o, listview);
            };
            listview.LongPress = (o) =>
            {
                LongPressReorientation(o, listview);
            };
            listview.Build();
            
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.ShortName, 1);
            }, 1);
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Number, 2);
            }, 2);
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Text, 3);
            }, 3);
            // Sorted by name at build time, so the rank text of a row need not follow list order.
            listview.OrderBy(Order.ShortName, 1);
            ReorientationListview = listview;
            
            // The empty list is kept in the field but not returned, which lets the constructor
            // hide the section and SetPage fall back to the stored list.
            if (entries.Count > 0)
            {
                return listview;
            }
            
            return null;
        }

        /// <summary>
        /// Opens a full page for one category by rebuilding its list with no row limit and pushing
        /// it inside a new GenericView. Page 3 (goalies) has no bottom tab and is reached only
        /// through the goalies "view more" link.
        /// </summary>
        private void SetPage(int page)
        {
            Page = page;
            
            if (Page == 0)
            {
                // Each call overwrites SkaterListview and the other preview fields with the full
                // list, so the gamepad code afterwards refers to the newest list.
                Listview = SetSkaters();
                GenericView = new GenericView("Retired Players", Listview);
                // The filter sheet gets the current list, the position badges, the remembered
                // team, and two callbacks: ChangeListConfiguration to swap list kinds and
                // UpdateSelectedTeam to store the chosen team.
                GenericView.AddToolbarItem("Filter", "icfilter.png", async () =>
                {
                    await PopupNavigation.Instance.PushAsync(new BottomSheet(LayoutFactory
                        .GetPlayerStatsFilter(League.TeamList, Listview, new List<List<Badge>>{Positions}, ChangeListConfiguration, SelectedTeam, UpdateSelectedTeam, -1, null, null)));
                });
                GenericView.Build();
                Controller.Push(GenericView);
            }
            else if (Page == 1)
            {
                Listview = SetCoaches();
                GenericView = new GenericView("Retired Coaches", Listview);
                GenericView.Build();
                Controller.Push(GenericView);
            }
            else if (Page == 2)
            {
                // SetReorientation returns null for an empty list, so the stored empty list is
                // shown instead of a null view.
                Listview = SetReorientation() ?? ReorientationListview;
                GenericView = new GenericView("Reorientation", Listview);
                GenericView.Build();
                Controller.Push(GenericView);
            }
            else if (Page == 3)
            {
                Listview = SetGoalies();
                GenericView = new GenericView("Retired Players", Listview);
                GenericView.AddToolbarItem("Filter", "icfilter.png", async () =>
                {
                    await PopupNavigation.Instance.PushAsync(new BottomSheet(LayoutFactory
                        .GetPlayerStatsFilter(League.TeamList, Listview, new List<List<Badge>>{Positions}, ChangeListConfiguration, SelectedTeam, UpdateSelectedTeam, -1, null, null)));
                });
                GenericView.Build();
                Controller.Push(GenericView);
            }
        }
        
        /// <summary>
        /// Rank text minus one gives the row's index into the ids, and that id is looked up among
        /// retired players.
        /// </summary>
        private void ListView_ItemTapped(object o, DataListView listview)
        {
            var c = Convert.ToInt32(((IOnClick)o).Text) - 1;
            Controller.Push(new PlayerCard(League.GetRetired(listview.GetId(c)), true));
        }
        
        private void LongPress(object o, DataListView listview)
        {
            var c = Convert.ToInt32(((IOnClick)o).Text) - 1;
            Controller.Push(new PlayerCard(League.GetRetired(listview.GetId(c)), true));
        }
        
        private void LongPressCoach(object o, DataListView listview)
        {
            var c = Convert.ToInt32(((IOnClick)o).Text) - 1;
            Controller.Push(new CoachCard(League.GetRetiredCoach(listview.GetId(c))));
        }
        
        /// <summary>
        /// Negative ids mark scouts and non-negative ids mark coaches; for example, id -7 opens the
        /// scout with id 7.
        /// </summary>
        private void LongPressReorientation(object o, DataListView listview)
        {
            var c = Convert.ToInt32(((IOnClick)o).Text) - 1;
            
            var id = listview.GetId(c);
            if (id < 0)
            {
                // SCOUT
                Controller.Push(new ScoutCard(League.GetScout(id * -1), false));
            }
            else
            {
                // COACH
                Controller.Push(new CoachCard(League.GetCoach(id)));
            }

        }
        
        private void ListView_ItemTappedCoach(object o, DataListView listview)
        {
            var c = Convert.ToInt32(((IOnClick)o).Text) - 1;
            
            Controller.Push(new CoachCard(League.GetRetiredCoach(listview.GetId(c))));
        }
        
        /// <summary>
        /// Builds the retired-goalie table, ranked by regular-season wins and then by overall, with
        /// the same max and rank-column rules as SetSkaters. The result is stored in
        /// GoalieListview.
        /// </summary>
        private DataListView SetGoalies(int max = 0)
        {
            SetToolbar(true);
            SetToolbar();
            var entries = new List<string[]>();
            var logos = new List<string[]>();
            var ids = new List<int>();
            IsSkater = false;
            IsReorientation = false;

            var header = new[] {"", "NAME", "OVR", "GP", "W", "GAA", "SVS", "SO"};
            
            if (max == 0)
            {
                max = League.Retired.Count();
            }

            var i = 1;
            
            foreach (var p in League.Retired.Where(x => x.Position == Position.G)
                .OrderByDescending(x =>
                {
                    // The cast to Goalie relies on the Where above keeping only position G.
                    return ((Goalie) x).CareerStats.Where(y => y.Type == StatType.Season)
                        .Sum(y => y.Win);
                })
                .ThenByDescending(x => x.Overall)
                .Take(max))
            {
                // Row totals come only from regular-season stats whose League value is 0.
                var stats = p.CareerStats.Where(y => y.Type == StatType.Season && y.League == 0).ToList();
                var pm = stats.Sum(x => x.GoalAgainst);
                var toi = stats.Sum(x => x.TOI);
                var shota = stats.Sum(x => x.ShotAgainst);
                var save = stats.Sum(x => x.Save);
                // Same GAA and save-fraction rules as the played-for rows: zero TOI or zero saves
                // gives 0 instead of a division.
                var gaa = toi > 0 ? pm / (toi / 60f) : 0;
                var sv = save > 0 ? save / (float) shota : 0;
                entries.Add(new[]{i.ToString(), " " + p.ShortFirstName + p.LastName, 
                    p.Overall.ToString(), stats.Sum(x => x.GamePlayed).ToString(), 
                    stats.Sum(x => x.Win).ToString(), gaa.ToString("0.00"), sv.ToString("0.000"), 
                    stats.Sum(x => x.Shutout).ToString()});
                ids.Add(p.ID);
                logos.Add(new[] {"", Controller.GetTeamLogo(p.GetTeam(), ImageSize.Small), "", "", "", "", "", ""});
                i++;
            }

            var listview = new DataListView(entries, header, Theme.RowColor, Theme.AlternateRowColor);
            listview.Width = new [] {0, Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), 
                Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), 
                Controller.GetListWidth(ListWidth.DoubleStat)};
            listview.TextAlignment = new [] {TextAlignment.Center, TextAlignment.Start, TextAlignment.Center,
                TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center,
                TextAlignment.Center};
            listview.AddImages(logos);
            listview.SetInformations(new List<string>{"", "Name", "Overall", "Games played", "Wins", "Goals against average",
                "Save percentage", "Shutouts"});
            listview.HeaderBackgroundColor = Controller.GetSecondaryColor(UserTeam);
            listview.SetId(ids);
            listview.Press = (o) =>
            {
                ListView_ItemTapped(o, listview);
            };
            listview.LongPress = (o) =>
            {
                LongPress(o, listview);
            };
            listview.Build();
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.ShortName, 1);
            }, 1);
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Number, 2);
            }, 2);
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Number, 3);
            }, 3);
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Number, 4);
            }, 4);
            listview.AddHeaderClick(() =>
            {
                // The GAA and save columns hold decimals, so they sort as floats, not whole
                // numbers.
                listview.OrderBy(Order.Float, 5);
            }, 5);
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Float, 6);
            }, 6);
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Number, 7);
            }, 7);
            // Starts sorted by column 3, which holds games played.
            listview.OrderBy(Order.Number, 3);
            GoalieListview = listview;
            return listview;
        }
        
        /// <summary>
        /// Builds the retired-coach table, ranked by wins as major-league head coach in regular
        /// seasons, with the logo of the team stored as the coach's retirement team. The result is
        /// stored in CoachListview.
        /// </summary>
        private DataListView SetCoaches(int max = 0)
        {
            SetToolbar(false);
            SetToolbar();
            var entries = new List<string[]>();
            var logos = new List<string[]>();
            var ids = new List<int>();
            IsSkater = true;
            
            var header = new[] {"", "NAME", "AGE", "G", "W", "L", "OTL"};
            
            if (max == 0)
            {
                max = League.RetiredCoaches.Count();
            }

            var i = 1;
            foreach (var p in League.RetiredCoaches
                .OrderByDescending(x => x.Stats.Where(y => y.StatType == StatType.Season && y.Role == CoachingRole.MajorHeadCoach)
                    .Sum(y => y.Win))
                .Take(max))
            {
                // Rows total only regular-season stats in the major-league head coach role, the
                // same filter used for the ranking.
                var stats = p.Stats.Where(y => y.StatType == StatType.Season && y.Role == CoachingRole.MajorHeadCoach).ToList();
                entries.Add(new[]{i.ToString(), " " + p.ShortName, p.Age.ToString(), stats.Sum(y => y.GamePlayed).ToString(), 
                    stats.Sum(y => y.Win).ToString(), stats.Sum(y => y.Loss).ToString(), stats.Sum(y => y.OTL).ToString()});
                ids.Add(p.Id);
                var team = League.GetTeam(p.RetiredTeamId);
                logos.Add(new[] {"", Controller.GetTeamLogo(team, ImageSize.Small), "", "", "", "", ""});
                i++;
            }

            var listview = new DataListView(entries, header, Theme.RowColor, Theme.AlternateRowColor);
            listview.Width = new [] {0, Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), 
                Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat)};
            listview.TextAlignment = new [] {TextAlignment.Center, TextAlignment.Start, TextAlignment.Center,
                TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center};
            listview.AddImages(logos);
            listview.HeaderBackgroundColor = Controller.GetSecondaryColor(UserTeam);
            listview.SetId(ids);
            listview.SetInformations(new List<string>{"", "Name", "Age", "Games played", "Wins", "Losses", 
                "Overtime losses"});
            listview.Press = (o) =>
            {
                ListView_ItemTappedCoach(o, listview);
            };
            listview.LongPress = (o) =>
            {
                LongPressCoach(o, listview);
            };
            listview.Build();

            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.ShortName, 1);
            }, 1);
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Number, 2);
            }, 2);
            
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Number, 3);
            }, 3);
            
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Number, 4);
            }, 4);
            
            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Number, 5);
            }, 5);

            listview.AddHeaderClick(() =>
            {
                listview.OrderBy(Order.Number, 6);
            }, 6);

            CoachListview = listview;
            
            return listview;
        }
        
        /// <summary>
        /// Callback from the filter sheet: goalie is true when goalies are requested. The list is
        /// rebuilt only when the requested kind differs from what IsSkater says is showing. The
        /// filter button is then re-added and the view updated with the current list, which is also
        /// returned to the sheet.
        /// </summary>
        private DataListView ChangeListConfiguration(bool goalie, int from)
        {
            if (goalie)
            {
                if (IsSkater)
                {
                    Listview = SetGoalies();
                }
            }
            else
            {
                if (!IsSkater)
                {
                    Listview = SetSkaters();
                }
            }
            
            // The filter button is added again with Listview captured, so the next filter opening
            // works on the new list.
            GenericView.AddToolbarItem("Filter", "icfilter.png", async () =>
            {
                await PopupNavigation.Instance.PushAsync(new BottomSheet(LayoutFactory
                    .GetPlayerStatsFilter(League.TeamList, Listview, new List<List<Badge>>{Positions}, ChangeListConfiguration, SelectedTeam, UpdateSelectedTeam, -1, null, null)));
            });
            GenericView.UpdateView(Listview);

            return Listview;
        }
        
        /// <summary>
        /// Backgrounds use the theme, and the "view more" links use the user's team colour.
        /// SetAllInactive leaves no bottom tab highlighted, since this page is not one of the tab
        /// pages.
        /// </summary>
        public override void SetColors()
        {
            stk.BackgroundColor = Theme.ContentColor;
            bottomNav.SetAllInactive();
            
            coachViewMore.TextColor = Controller.GetPrimaryColor(UserTeam);
            playerViewMore.TextColor = Controller.GetPrimaryColor(UserTeam);
            reorientationViewMore.TextColor = Controller.GetPrimaryColor(UserTeam);
            goaliesViewMore.TextColor = Controller.GetPrimaryColor(UserTeam);
        }

        public override void SetText()
        {
            Title = "Retirement";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
        }

        /// <summary>
        /// Stores the team picked in the filter sheet so the next opening starts from it.
        /// </summary>
        private void UpdateSelectedTeam(string team)
        {
            SelectedTeam = team;
        }

        public override void SetToolbar()
        {
            SetToolbar(true);
        }
        
        private void SetToolbar(bool players)
        {
        }

        /// <summary>
        /// Tabs 0 to 2 and the four "view more" links all route through SetPage; only
        /// goaliesViewMore reaches page 3.
        /// </summary>
        public override void SetUniqueGestures()
        {
            base.SetUniqueGestures();
            
            bottomNav.SetOnClick(0, () => {
                SetPage(0);
            });
            bottomNav.SetOnClick(1, () => {
                SetPage(1);
            });
            bottomNav.SetOnClick(2, () => {
                SetPage(2);
            });
            
            playerViewMore.OnClick = async () =>
            {
                SetPage(0);
            };
            
            goaliesViewMore.OnClick = async () =>
            {
                SetPage(3);
            };
            
            coachViewMore.OnClick = async () =>
            {
                SetPage(1);
            };
            
            reorientationViewMore.OnClick = async () =>
            {
                SetPage(2);
            };
        }

        /// <summary>
        /// Each time the page shows, every played-for image is drawn again against the player's
        /// team at that moment. The same null-team fallback to the first league as in
        /// SetPlayedForLayout applies.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // PlayerForList is null only before SetPlayedForLayout has run; once it runs it is a
            // list, possibly empty.
            if (PlayerForList != null)
            {
                foreach (var e in PlayerForList)
                {
                    var team = e.Item2.GetTeam();
                    if (team == null)
                    {
                        e.Item1.SetPlayer(e.Item2, League.Leagues[0]);
                    }
                    else
                    {
                        e.Item1.SetPlayer(e.Item2, team);
                    }
                }
            }
        }
    }
}
