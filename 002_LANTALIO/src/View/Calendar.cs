/*
 * Shows the league's days one month at a time as a grid of seven-cell rows, under a strip of month
 * tabs in season order from September to August. SetMonth builds CalendarHolder rows from
 * League.DayList for the active month and binds them to a recycling list. The list's template
 * creates seven CalendarItem cells per row and registers them with the game-controller grid. The
 * buttons and cell taps open a SimulationBottomSheet for a target day, passing callbacks that
 * refresh the title, record, month view and playoff cells. A static flag checked under a lock
 * makes a second button press return early while one handler is still running.
 */
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Hockey_Legacy_2.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    using LANTALIO.Notifications;
    using Hockey_Legacy_2.Enumerable;
    using Rg.Plugins.Popup.Services;
    using Device = Xamarin.Forms.Device;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Calendar : HLMPage
    {
        /// <summary>
        /// Static, so it is shared by every Calendar instance; the button handlers test and set it
        /// inside _lockObject and clear it once PushAsync has returned.
        /// </summary>
        private static bool IsRunning;
        private static readonly object _lockObject = new object();
        
        /// <summary>
        /// Created by Constructor; SetMonth replaces its ItemsSource every time the month changes.
        /// </summary>
        private CustomListView List { get; set; }

        /// <summary>
        /// Holds at most 35 cells (five rows of seven) created by the template. SetMonth uses it to
        /// recolor cells and OnAppearing uses it to find today's cell.
        /// </summary>
        private List<CalendarItem> CalendarItems { get; set; }

        /// <summary>
        /// Tabs in season order as built by ListMonth; a tab's index in this list sets the scroll
        /// offset in ScrollToMonth.
        /// </summary>
        private List<MonthItem> MonthItems { get; set; }

        /// <summary>
        /// Rows of the month on screen, rebuilt by SetMonth; AddPlayoffsGame and RemovePlayoffsGame
        /// index into it by row.
        /// </summary>
        private ObservableCollection<CalendarHolder> CalendarHolder { get; set; }

        /// <summary>
        /// Calendar month number from 1 to 12, set by InitialiseMonths before SetMonth filters the
        /// days.
        /// </summary>
        private int ActiveMonth { get; set; }

        /// <summary>
        /// The simming
        /// </summary>
        private bool Simming { get; set; }

        /// <summary>
        /// Order matters: ListMonth must run before Constructor, because Constructor calls
        /// SetMonth, which looks up a tab in MonthItems.
        /// </summary>
        public Calendar() : base(true)
        {
            this.InitializeComponent();
            this.ad.SetBackgroundColor(Color.White);
            this.Render();
            // The two buttons form the first controller row; the list template adds one row of day
            // cells per generated list row.
            this.GameControllerArray.AddRow(new List<IGameController>(){
                this.btnOne, this.btnTwo
            });
            this.ListMonth();
            this.Constructor();
            this.SetText();
            this.SetButtons();
            this.bottomText.FontSize = Controller.Theme.TextSize;
            this.btnOne.OnClick = this.CalendarBtnOne_Clicked;
            this.btnTwo.OnClick = this.CalendarBtnTwo_Clicked;
            this.Shoulder = ((bool left) =>
            {
                // Months with no days are skipped. If none is left before the edge, the month stays.
                var next = this.ChangeMonth(this.ActiveMonth, !left);
                // Trace with ActiveMonth 12 and the right shoulder: ChangeMonth gives 1; if
                // January has no days it tries 2, and so on. At August, ChangeMonth(8, true)
                // returns 8, which equals next, so next falls back to ActiveMonth and the loop
                // ends.
                while (next != this.ActiveMonth && !League.DayList.Any(x => x.Date.Month == next))
                {
                    var further = this.ChangeMonth(next, !left);
                    next = further == next ? this.ActiveMonth : further;
                }
                this.SetMonth(next);
            });
            // Only the bottom padding changes; the app's bottom margin is added to it.
            this.bottomInformation.Padding = new Thickness(bottomInformation.Padding.Left, this.bottomInformation.Padding.Top,
                bottomInformation.Padding.Right, bottomInformation.Padding.Bottom + Controller.App.BottomMargin);   

        }

        /// <summary>
        /// Both buttons use the team's primary color adjusted against the theme content color, plus
        /// a contrasting text color; NEXT GAME is hidden in the offseason.
        /// </summary>
        private void SetButtons()
        {
            this.btnOne.Text = "SIM MONTH";
            this.btnOne.BackgroundColor = Controller.PrimaryColorFromBackground(this.ActiveTeam, this.Theme.ContentColor);
            this.btnOne.TextColor = Controller.GetTextColor(this.btnOne.BackgroundColor);
            this.btnOne.BuildSmall();
            this.btnTwo.Text = "NEXT GAME";
            this.btnTwo.BackgroundColor = Controller.PrimaryColorFromBackground(this.ActiveTeam, this.Theme.ContentColor);
            this.btnTwo.TextColor = Controller.GetTextColor(this.btnTwo.BackgroundColor);
            this.btnTwo.BuildSmall();
            this.btnTwo.IsVisible = League.Today.Offseason ? false : true;
        }
        /// <summary>
        /// Target day: the first day in DayList order that is not simmed, is not today, and has a
        /// game for the user team. If there is none, no sheet opens.
        /// </summary>
        private async void CalendarBtnTwo_Clicked()
        {
            lock (Calendar._lockObject)
            {
                if (Calendar.IsRunning)
                {
                    return;
                }

                Calendar.IsRunning = true;
            }

            // This looks up games for UserTeam, while the grid shows games for ActiveTeam.
            var day = League.DayList.FirstOrDefault(x => x.Simmed == false && x.ID != League.Today.ID && League.IsGame(this.UserTeam.ID, x) != null);
            
            if(day != null)
            {
                // Button sheets get NewYear and true; cell taps pass Constructor and false in the
                // same positions.
                SimulationBottomSheet bottomSheet = new SimulationBottomSheet(day, this.OnDaySimmed, SetSimming, this.AddPlayoffsGame, this.RemovePlayoffsGame, this.NewYear, this.OnSimulationStopped, this.OnSimulationPaused, true);
                await PopupNavigation.Instance.PushAsync(bottomSheet.BuildDefault());
            }

            Calendar.IsRunning = false;

        }
        /// <summary>
        /// Target day: in August, the last entry of DayList; otherwise the 1st of the next month.
        /// For example, from November ChangeMonth(11, true) gives 12, so the target is the day with
        /// Month 12 and Day 1. If no such day exists, no sheet opens.
        /// </summary>
        private async void CalendarBtnOne_Clicked()
        {
            lock (Calendar._lockObject)
            {
                if (Calendar.IsRunning)
                {
                    return;
                }

                Calendar.IsRunning = true;
            }
            Day day = null;

            // August ends the season order, and ChangeMonth(8, true) would return 8 again.
            if (League.Today.Date.Month == 8)
            {
                day = League.DayList.Last();
            }
            else
            {
                int nextMonth = ChangeMonth(League.Today.Date.Month, true);

                day = League.DayList.FirstOrDefault(x => x.Date.Day == 1 && x.Date.Month == nextMonth);
            }

            if (day != null)
            {
                SimulationBottomSheet bottomSheet = new SimulationBottomSheet(day, this.OnDaySimmed, SetSimming, this.AddPlayoffsGame, this.RemovePlayoffsGame, this.NewYear, this.OnSimulationStopped, this.OnSimulationPaused, true);
                await PopupNavigation.Instance.PushAsync(bottomSheet.BuildDefault());
            }

            Calendar.IsRunning = false;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private async void NewYear()
        {
        }

        

        /// <summary>
        /// Rebuilds the tab strip from the fixed September–August order, keeping only months that
        /// occur in DayList and marking today's month active. It is called again from
        /// InitialiseMonths when a requested month has no tab, and from OnTeamChanged.
        /// </summary>
        private void ListMonth()
        {
            this.listMonth.Children.Clear();

            MonthItems = new List<MonthItem>();
            this.scrollView.BackgroundColor = Controller.GetPrimaryColor(League.ActiveTeam);


            List<int> months = new List<int>() { 9, 10, 11, 12, 1, 2, 3, 4, 5, 6, 7, 8 };
            List<int> activeMonths = League.DayList.Select(x => x.Date.Month).Distinct().ToList();
            months.RemoveAll(x => !activeMonths.Contains(x));

            foreach (var month in months)
            {
                var item = new MonthItem(month, month == League.Today.Date.Month);
                var tapGestureRecognizer = new TapGestureRecognizer();
                // Each handler captures the item of its own iteration, so a tap opens that tab's
                // month.
                tapGestureRecognizer.Tapped += (s, e) =>
                {
                    this.SetMonth(item.Month);
                };
                item.GestureRecognizers.Add(tapGestureRecognizer);
                MonthItems.Add(item);
            }

            foreach (var item in MonthItems)
            {
                this.listMonth.Children.Add(item);
            }
        }

        /// <summary>
        /// Clears every tab before activating the chosen one, so only one tab stays highlighted;
        /// then it scrolls with animation.
        /// </summary>
        private void MonthListClick(MonthItem month)
        {
            foreach (var item in MonthItems)
            {
                item.SetInactive();
            }
            month.SetActive();
            this.ScrollToMonth(month, true);
        }

        /// <summary>
        /// Tries to centre tab slots 120 wide on screen: index × 120 − width / 2 + 60, clamped to
        /// 0–1200. For index 3 on a 400-wide screen: 360 − 200 + 60 = 220; for index 0 the result
        /// is −140, which clamps to 0.
        /// </summary>
        private void ScrollToMonth(MonthItem month, bool anim = true)
        {
            int index = MonthItems.IndexOf(month);
            int ScrollDistance = (int)(Math.Min(Math.Max(0, System.Convert.ToInt32(index * 120 - Controller.GetWidth() / 2 + (60))), 1200));
            this.scrollView.ScrollToAsync(ScrollDistance, 0, anim);
        }

        /// <summary>
        /// Constructors this instance.
        /// </summary>
        private void Constructor()
        {
            // Rebuilds the whole grid: the container, a fresh CalendarItems list and a new list
            // view. The list must exist before SetMonth assigns its ItemsSource. This method also
            // serves as the pause callback and the cell-tap sheet callback.
            this.listContainer.Children.Clear();

            this.CalendarItems = new List<CalendarItem>();

            this.List = new CustomListView(ListViewCachingStrategy.RecycleElement)
            {
                SeparatorVisibility = SeparatorVisibility.None,
                IsBounceEnabled = false,
            };

            this.SetMonth(League.Today.Date.Month);

            this.List.RowHeight = 60;
            
            this.List.ItemTemplate = this.GetTemplate();

            this.listContainer.Children.Add(this.List);
        }

        /// <summary>
        /// Wraps 12→1 forward and 1→12 backward, but stops at the season edges: September backward
        /// and August forward return the same month. For example, ChangeMonth(1, false) is 12 and
        /// ChangeMonth(9, false) is 9.
        /// </summary>
        private int ChangeMonth(int month, bool plus)
        {
            if(month == 9 && !plus)
            {
                return month;
            } else if (month == 8 && plus)
            {
                return month;
            } else if (plus)
            {
                month++;
                if(month > 12) { month = 1; }
                
            } else
            {
                month--;
                if(month < 1) { month = 12; }
            }

            return month;
        }

        /// <summary>
        /// If no tab exists for the month, the strip is rebuilt first. First then throws if the
        /// month still has no days in DayList.
        /// </summary>
        private void InitialiseMonths(int month)
        {
            if (this.MonthItems.Where(x => x.Month == month).Count() == 0) 
            {
                this.ListMonth();
            }
            this.MonthListClick(this.MonthItems.First(x => x.Month == month));
            this.ActiveMonth = month;
        }

        /// <summary>
        /// Months the filter.
        /// </summary>
        /// <param name="month">The month.</param>
        private void SetMonth(int month)
        {
            // Must come first, because it sets ActiveMonth, which the day filter below reads.
            this.InitialiseMonths(month);

            this.CalendarHolder = new ObservableCollection<CalendarHolder>();

            // counter is the column (0–6) within the row being filled; rows counts the rows
            // already added.
            var counter = 0;
            var rows = 0;

            string[] days = null;
            string[] baststars = null;
            string[] logos = null;
            string[] background = null;
            string[] txtColor = null;
            string[] oColor = null;
            Day[] d = null;

            // Days of the active month in DayList order; the filter uses only the month, not the
            // year. Last requires at least one matching day.
            var DayInMonth = League.DayList.Where(x => x.Date.Month == ActiveMonth).ToList();
            var LastDay = DayInMonth.Last().ID;

            foreach (var day in DayInMonth)
            {
                // Fresh arrays start each row, prefilled with theme colors so unused slots in a
                // short final row keep them. Their Day entries stay null, so taps on them do
                // nothing.
                if (counter == 0)
                {
                    days = new string[] { "", "", "", "", "", "", "" };
                    baststars = new string[] { "", "", "", "", "", "", "" };
                    logos = new string[] { "", "", "", "", "", "", "" };
                    background = new string[] { "#ffffff", "#ffffff", "#ffffff", "#ffffff", "#ffffff", "#ffffff", "#ffffff" };
                    txtColor = new string[] { "#ffffff", "#ffffff", "#ffffff", "#ffffff", "#ffffff", "#ffffff", "#ffffff" };
                    d = new Day[7];
                    oColor = new string[] { "#ffffff", "#ffffff", "#ffffff", "#ffffff", "#ffffff", "#ffffff", "#ffffff" };
                    for (int i = 0; i < 7; i++)
                    {
                        background[i] = Controller.GetHexString(Controller.Theme.CalendarMedium);
                        txtColor[i] = Controller.GetHexString(Controller.Theme.ContentColor);
                        oColor[i] = Controller.GetHexString(Controller.Theme.CalendarMedium);
                    }
                }

                // Null when ActiveTeam has no game on this day; the logo and description then stay
                // empty.
                var game = League.IsGame(ActiveTeam.ID, day);

                days[counter] = day.Date.Day.ToString();
                logos[counter] = game == null ? "" : Controller.GetTeamLogo(game.GetOtherTeam(ActiveTeam), ImageSize.Small, false);
                baststars[counter] = game == null ? "" : game.GetSmallText(this.ActiveTeam.ID);

                background[counter] = Controller.GetHexString(Controller.Theme.CalendarMedium);
                txtColor[counter] = Controller.GetHexString(Controller.Theme.ContentColor);
                oColor[counter] = "#adadad";

                d[counter] = day;

                // Only the first matching special-day flag in this chain colors the date. Its icon
                // appears only when no opponent logo filled the slot.
                if (day.ScoutingAssignement)
                {
                    txtColor[counter] = Device.RuntimePlatform == Device.UWP ? "#009688" : "#009688";
                    if (logos[counter] == "")
                    {
                        logos[counter] = "icscouting1.png";
                    }
                } else if (day.TradeDeadLineDay)
                {
                    txtColor[counter] = Device.RuntimePlatform == Device.UWP ? "#0288D1" : "#0288D1";
                } else if (day.RetirementDay)
                {
                    txtColor[counter] = Device.RuntimePlatform == Device.UWP ? "#424242" : "#424242";
                    if (logos[counter] == "")
                    {
                        logos[counter] = "icretirementg.png";
                    }
                } else if (day.Lottery)
                {
                    txtColor[counter] = Device.RuntimePlatform == Device.UWP ? "#2E7D32" : "#2E7D32";
                    if (logos[counter] == "")
                    {
                        logos[counter] = "iclotteryg.png";
                    }
                } else if (day.Draft)
                {
                    txtColor[counter] = Device.RuntimePlatform == Device.UWP ? "#B71C1C" : "#B71C1C";
                    if (logos[counter] == "")
                    {
                        logos[counter] = "icdraftg.png";
                    }
                } else if (day.ContractExtensionPeriod)
                {
                    txtColor[counter] = Device.RuntimePlatform == Device.UWP ? "#E65100" : "#E65100";
                    if (logos[counter] == "")
                    {
                        logos[counter] = "iccontractg.png";
                    }
                } else if (day.FreeAgencyDay)
                {
                    txtColor[counter] = Device.RuntimePlatform == Device.UWP ? "#1A237E" : "#1A237E";
                    if (logos[counter] == "")
                    {
                        logos[counter] = "icfreeagentg.png";
                    }
                }

                // Today's date and outline take the team color, overriding any special-day text
                // color set above.
                if (day.ID == League.Today.ID)
                {
                    var bg = Controller.GetHexString(Controller.PrimaryColorFromBackground(ActiveTeam, Controller.UserConfig.Theme.CalendarMedium));
                    txtColor[counter] = bg;
                    oColor[counter] = bg;
                }

                if (day.Date.Month == League.Today.Date.Month)
                {
                    background[counter] = Controller.GetHexString(Theme.CalendarMedium);
                }

                counter++;

                // A row is added after seven days or at the month's last day. A 30-day month gives
                // rows at days 7, 14, 21 and 28, plus a row of 2 — five rows in all.
                if (counter == 7 || day.ID == LastDay)
                {
                    counter = 0;

                    var monthCal = new CalendarHolder(days, logos, baststars, background, txtColor, oColor, d, rows);

                    this.CalendarHolder.Add(monthCal);

                    rows++;
                }
            }

            // Pads the grid to at least five rows. For example, a month with 10 days has 2 rows
            // and gets three empty rows in the content color.
            for (int i = 0; i < Math.Max(0, 5 - rows); i++)
            {
                background = new string[7];
                txtColor = new string[7];
                oColor = new string[7];
                for (int j = 0; j < 7; j++)
                {
                    background[j] = Controller.GetHexString(Controller.Theme.ContentColor);
                    txtColor[j] = Controller.GetHexString(Controller.Theme.ContentColor);
                    oColor[j] = Controller.GetHexString(Controller.Theme.CalendarMedium);
                }
                var monthCal = new CalendarHolder(new string[7], new string[7], new string[7], background, txtColor, oColor, new Day[7], rows + 1 + i);

                this.CalendarHolder.Add(monthCal);
            }

            // A record of "(0 - 0 - 0)" is shown until the team has played a game.
            if (ActiveTeam.Stats.GamePlayed == 0)
            {
                this.bottomText.Text = "(0 - 0 - 0)";
            } else
            {
                this.bottomText.Text = ActiveTeam.Stats.Fiche;
            }
            // If the controller is focused on a day number the new month lacks, such as 31 after
            // switching to a 30-day month, focus moves up one row.
            var controller = this.GameControllerArray.Get();
            if (controller != null && controller.GetType() == typeof(CalendarItem))
            {
                var item = (CalendarItem)controller;
                if(item != null && item.Day != null && League.DayList.Where(x => x.Date.Month == this.ActiveMonth).Count(x => x.Date.Day == item.Day.Date.Day) == 0)
                {
                    this.GameControllerArray.Up();
                }
            } 

            // Assigned after the rows are complete, so the list binds the finished collection.
            this.List.ItemsSource = this.CalendarHolder;

            var dayCount = League.DayList.Where(x => x.Date.Month == this.ActiveMonth).Count();
            var cnt = 0;
            // Cells are sorted by date number, with blank cells last (key 100). The cell selected
            // by the controller gets the drawer selection color; every other cell is reset to
            // CalendarMedium.
            foreach (var c in CalendarItems.OrderBy(x => x.DateText == "" ? 100 : Convert.ToInt32(x.DateText)))
            {
                if (c.GCSelected)
                {
                    c.SetBackgroundColor(Controller.Theme.DrawerSelectedColor);
                }
                else if (cnt > dayCount)
                {
                    c.SetBackgroundColor(Controller.Theme.CalendarMedium);
                }
                else
                {
                    c.SetBackgroundColor(Controller.Theme.CalendarMedium);
                }
                cnt++;
            }
        }

        /// <summary>
        /// Called by the sheet to report whether a simulation is running.
        /// </summary>
        private void SetSimming(bool simming)
        {
            this.Simming = simming;
        }

        /// <summary>
        /// Gets the template.
        /// </summary>
        /// <returns>
        /// The template.
        /// </returns>
        public DataTemplate GetTemplate()
        {
            // The list calls this factory for each row view it creates; each call builds one
            // horizontal row of seven cells.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    BackgroundColor = Controller.Theme.CalendarMedium
                };

                // Once the controller grid holds six rows, RemoveRange(0, 5) runs before this
                // row's cells are added.
                if(this.GameControllerArray.RowCount() == 6)
                {
                    this.GameControllerArray.RemoveRange(0, 5);
                }
                List<IGameController> games = new List<IGameController>();
                for (int i = 0; i < 7; i++)
                {
                    CalendarItem cal = new CalendarItem();

                    // Indexed binding paths select column i from the row's CalendarHolder arrays,
                    // so cell i shows the i-th day of its week row.
                    cal.SetBinding(CalendarItem.DateTextProperty, new Binding("Date[" + i + "]"));
                    cal.SetBinding(CalendarItem.SourceProperty, new Binding("Logo[" + i + "]"));
                    cal.SetBinding(CalendarItem.GameTextProperty, new Binding("Description[" + i + "]"));
                    cal.SetBinding(CalendarItem.InsideColorProperty, new Binding("BackgroundColor[" + i + "]"));
                    cal.SetBinding(CalendarItem.OutsideColorProperty, new Binding("OutsideColor[" + i + "]"));
                    cal.SetBinding(CalendarItem.DayProperty, new Binding("Day[" + i + "]"));
                    cal.SetBinding(CalendarItem.TextColorProperty, new Binding("DateColor[" + i + "]"));
                    // A zero width request plus FillAndExpand lets the seven cells share the row
                    // width equally.
                    cal.WidthRequest = 0;
                    cal.HorizontalOptions = LayoutOptions.FillAndExpand;
                    layout.Children.Add(cal);

                    // Only the first 35 cells created are tracked; because rows are recycled, they
                    // may be rebound to other days later.
                    if (this.CalendarItems.Count < 35)
                    {
                        this.CalendarItems.Add(cal);
                    }

                    games.Add(cal);

                    // Filler and trailing cells have a null Day, so tapping them opens nothing.
                    cal.Tapped = (async () =>
                    {
                        if (cal.Day != null)
                        {
                            SimulationBottomSheet bottomSheet = new SimulationBottomSheet(cal.Day, this.OnDaySimmed, SetSimming, this.AddPlayoffsGame, this.RemovePlayoffsGame, this.Constructor, this.OnSimulationStopped, this.OnSimulationPaused, false);
                            await PopupNavigation.Instance.PushAsync(bottomSheet.BuildDefault());
                        }

                    });
                }

                // Adds this row's seven cells to the controller grid.
                this.GameControllerArray.InsertRowFromLast(games, 1);

                return new ViewCell { View = layout };
            });
        }
        /// <summary>
        /// The argument is an object array of a Day followed by two strings. The Day number picks
        /// the cell: day 17 gives row (17−1)/7 = 2 and column 16 % 7 = 2. The update runs on the
        /// main thread.
        /// </summary>
        public void AddPlayoffsGame(object o)
        {
            object[] array = (object[])o;
            var day = (Day)array[0];
            Device.BeginInvokeOnMainThread(() => {
                this.CalendarHolder[GetRowIndex(day)].Update(GetColummIndex(day), "", (string)array[1], (string)array[2]);
            });
        }

        /// <summary>
        /// The argument is the Day alone; the cell's logo is cleared and its description is set to
        /// a single space.
        /// </summary>
        public void RemovePlayoffsGame(object o)
        {
            var day = (Day)o;
            Device.BeginInvokeOnMainThread(() => {
                this.CalendarHolder[GetRowIndex(day)].Update(GetColummIndex(day), "", " ", "");
            });
        }

        /// <summary>
        /// Refreshes the title and the record; any exception thrown while refreshing is caught and
        /// ignored.
        /// </summary>
        public void OnDaySimmed()
        {             
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    this.SetText();
                    bottomText.Text = ActiveTeam.Stats.Fiche;
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Returns the grid to today's month and refreshes the title and record.
        /// </summary>
        public void OnSimulationStopped()
        {
            Device.BeginInvokeOnMainThread(() => {
                this.SetMonth(League.Today.Date.Month);
                this.SetText();
                bottomText.Text = ActiveTeam.Stats.Fiche;
            });
        }

        /// <summary>
        /// Rebuilds the whole list through Constructor, which also shows today's month.
        /// </summary>
        public void OnSimulationPaused()
        {
            Device.BeginInvokeOnMainThread(() => {
                this.Constructor();
            });
        }

        /// <summary>
        /// Assumes day n sits in slot n of the month, matching how SetMonth fills rows; for
        /// example, day 8 is row 1, column 0.
        /// </summary>
        private int GetRowIndex(Day day)
        {
            return (day.Date.Day -1) / 7;
        }

        private int GetColummIndex(Day day)
        {
            return (day.Date.Day -1) % 7;
        }

        /// <summary>
        /// Deferred to the main thread: scrolls without animation to today's tab, and puts
        /// controller focus on today's cell if a controller is connected and that cell is tracked.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Device.BeginInvokeOnMainThread(() => {
                this.ScrollToMonth(this.MonthItems.First(x => x.Month == League.Today.Date.Month), false);
                var cell = this.CalendarItems.FirstOrDefault(x => x.Day != null && x.Day.ID == League.Today.ID);
                if(cell != null && Controller.ControllerConnected)
                {
                    this.GameControllerArray.SetActive(cell);
                }
            });
        }

        public override void SetColors()
        {
            this.layout.BackgroundColor = Controller.Theme.ContentColor;
            this.bottomText.TextColor = Controller.Theme.MainTextColor;
            this.swipeLayout.BackgroundColor = Controller.Theme.ContentColor;
            this.listContainer.BackgroundColor = Controller.Theme.ContentColor;
        }

        public override void SetImages()
        {
            this.Icon = @"Icons/ic_event.png";
            this.bottomImage.Source = Controller.GetTeamLogo(ActiveTeam, ImageSize.Medium, false);
        }

        /// <summary>
        /// The title is today's league date, formatted day, full month name and year in the current
        /// culture, and is passed to the controller.
        /// </summary>
        public override void SetText()
        {
            this.Title = League.Today.Date.ToString("d MMMM yyyy");
            Controller.SetTitle(this.Title);
        }

        public override void SetGestures()
        {
            
        }

        /// <summary>
        /// Lineup always opens the lineup page. When the minor league is enabled, the League item
        /// switches leagues during the season and shows an error notification in the offseason.
        /// </summary>
        public override void SetToolbar()
        {
            this.InitToolbar();
            this.AddToolbarItem("Lineup", "iclineupsmallw", () => {
                Controller.Push(new Lineup(0), true);
            });
            if(League.GameConfig.MinorLeague)
            {
                this.AddToolbarItem("League", "icrenew", () => {
                    if(!League.Today.Offseason)
                    {
                        Controller.App.OnLeagueChanged();
                    } else
                    {
                        PopupNavigation.Instance.PushAsync(new Notification("Minor League will be available on September 1st", NotificationType.Error));
                    }
                    });
            }
        }

        /// <summary>
        /// Rebuilds the tabs, grid and button colors for the new team, in the same order as the
        /// constructor.
        /// </summary>
        public override void OnTeamChanged()
        {
            base.OnTeamChanged();
            this.ListMonth();
            this.Constructor();
            this.SetButtons();
        }
    }
}
