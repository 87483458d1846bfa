/*
 * Shows one team's players or draft picks as a sortable table so that items can be picked for a
 * trade. Build stores the team, the selected ids and the active filter badges, then fills the page
 * with either SetPlayerList or SetPickList. In each row the first cell holds the row index as
 * text; a tap turns that index into an entity id through ListView.GetId and passes both numbers to
 * the Observer callback. The filter sheet can swap between player and pick tables through
 * ChangeListConfiguration, and OnApply writes the active badge indices back into the list the
 * caller passed in.
 */
using FFImageLoading.Forms;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.View;
using LANTALIO.Visual;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Lists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TradeList : HLMPage
    {
        /// <summary>
        /// Filter badges in the fixed order ALL, LW, C, RW, D, G, PICKS; Build and Filter address
        /// them by these indices, so index 6 is the picks badge.
        /// </summary>
        private List<Badge> Positions { get; set; }
        /// <summary>
        /// True while the player table is shown and false while the pick table is shown;
        /// ChangeListConfiguration reads it to skip rebuilding a table that is already on screen.
        /// </summary>
        private bool IsPlayers { get; set; }
        private DataListView ListView { get; set; }
        /// <summary>
        /// Receives the tapped entity's id and its row index; it must be set through SetObserver
        /// before a row is tapped, because ListView_ItemTapped invokes it without a null check.
        /// </summary>
        private Action<int, int> Observer { get; set; }
        private Team Team { get; set; }
        private Team OtherTeam { get; set; }
        /// <summary>
        /// Ids of players or picks to highlight; matching rows get the team color as background and
        /// white text.
        /// </summary>
        public List<int> Selected { get; set; }
        /// <summary>
        /// Set from the constructor argument, then overwritten by Build from the state of the PICKS
        /// badge.
        /// </summary>
        private bool IsPlayer { get; set; }
        private bool IsFromRoster { get; set; }
        /// <summary>
        /// Primary color of Team, stored by Build and used as the background of selected rows.
        /// </summary>
        private Color Color { get; set; }
        /// <summary>
        /// The same list object the caller passed to Build as badgeSelected, so OnApply's changes
        /// are visible to the caller.
        /// </summary>
        private List<int> ActiveFilter { get; set; }
        public bool PopOnClick { get; set; }

        /// <summary>
        /// Builds only the empty page; Build must be called before any list exists, since Selected,
        /// Team and Positions stay null until then.
        /// </summary>
        public TradeList(bool isPlayer = true, bool isFromRoster = false) : base(false)
        {
            InitializeComponent();
            PopOnClick = true;
            IsPlayer = isPlayer;
            IsFromRoster = isFromRoster;
            // The ad view is hidden when the list is opened from the roster.
            ad.IsVisible = !IsFromRoster;

            Render();
        }

        /// <summary>
        /// Binds the controller to the current ListView, so it has to run again each time a new
        /// table replaces the old one.
        /// </summary>
        private void SetGameController()
        {
            GameControllerArray.ClearRows();
            GameControllerArray.ScrollView = ListView.ScrollView;
            GameControllerArray.AddListview(ListView, true);
            // X long-presses the focused row, which opens the player card through LongPress. The
            // exact type match means subclasses of RowItem are ignored.
            ButtonX = delegate
            {
                var element = GameControllerArray.Get();

                if (element != null && element.GetType() == typeof(RowItem))
                {
                    (element as RowItem).OnLongClick();
                }
            };
            // A trigger clicks the secondary focused element when it is exactly a CustomLabel,
            // such as a clickable header label.
            Trigger = delegate (bool left)
            {
                var element = GameControllerArray.SecondaryGet();

                if (element != null && element.GetType() == typeof(CustomLabel))
                {
                    (element as CustomLabel).OnClick();
                }
            };
            // The left stick scrolls the wide table sideways by the stick's x value.
            LeftThumbStick = delegate (float x, float y)
            {
                LayoutFactory.ScrollViewScrollX(ListView, listContainer, x);
            };
        }

        /// <summary>
        /// selected holds the ids to highlight and badgeSelected holds the indices into Positions
        /// to activate. If index 6 (PICKS) is among them, the pick table is shown instead of the
        /// player table.
        /// </summary>
        public void Build(Team team, List<int> selected, List<int> badgeSelected, Team otherTeam)
        {
            Selected = selected;
            ActiveFilter = badgeSelected;
            Team = team;
            OtherTeam = otherTeam;
            Color = Controller.GetPrimaryColor(Team);

            // From the roster the toolbar keeps its color; OnDisappearing restores it on the other
            // path.
            if (!IsFromRoster)
                Controller.SetToolbarColor(Color);

            // These seven labels fix the badge indices used throughout the page, so Filter and the
            // index 6 check must change with any reordering.
            Positions = LayoutFactory.SetBadgeList(new string[] { "ALL", "LW", "C", "RW", "D", "G", "PICKS" }, Controller.GetPrimaryColor(team));

            // Each entry must lie between 0 and 6, or the indexer throws.
            foreach (var onActive in badgeSelected)
                Positions[onActive].SetActive();

            IsPlayer = !Positions[6].Active;

            SetText();
            if (IsPlayer)
                SetPlayerList();
            else
                SetPickList();
        }

        /// <summary>
        /// Builds the twelve-column player table, with skaters first and goalies after them.
        /// onMainThread is true when the call comes from the filter sheet; then building, sorting,
        /// controller binding and filtering are queued on the UI thread, and the control is
        /// returned before those steps have run.
        /// </summary>
        private DataListView SetPlayerList(bool onMainThread = false)
        {
            List<string[]> rows = new List<string[]>();
            List<Color[]> rowBadgesColors = new List<Color[]>();
            List<int> ids = new List<int>();
            List<Color> colors = new List<Color>();
            // When trade value is hidden or there is no config, the VALUE header is blank, and its
            // width is set to 0 further down. The CAP HIT column is treated the same way when
            // there is no salary cap.
            string[] headers = new string[] { "", "NAME", League.GameConfig == null || League.GameConfig.HideTradeValue ? "" : "VALUE", "POS", "TYPE", "AGE", "OVR", "POTENTIAL", League.GameConfig != null && League.GameConfig.SalaryCap ? "CAP HIT" : "", "YL", "SALARY", "EXTENSION" };
            List<FontAttributes[]> fontAttributes = new List<FontAttributes[]>();
            List<Color[]> colorText = new List<Color[]>();

            // The roster source is the league's custom list for this team, sorted by value from
            // high to low. Otherwise the team's own skater list is used.
            var skaters = IsFromRoster ? League.GetCustomSkaterList().Where(x => x.TeamID == Team.ID).OrderByDescending(x => x.Value).ToList() : Team.GetSkaters();

            // v counts rows across both loops and becomes the first cell. For example, five
            // skaters make the first goalie row "5", which GetId maps back to that goalie's id.
            int v = 0;
            foreach (var skater in skaters.Where(x => !x.AutoGenerated))
            {
                // The first cell is the row index that taps and long presses read back. Cell 2 is
                // written as "0" when value is hidden, so sorting and the percent bar still get a
                // number.
                rows.Add(new string[] { v.ToString(), " " + skater.ShortFirstName + skater.LastName, League.GameConfig == null || League.GameConfig.HideTradeValue ? "0" : skater.Value.ToString(), skater.GetPositionString(), skater.PlayerType.ToString(), skater.GetAge().ToString(), skater.Overall.ToString(), skater.GetPotentialString(), Conv.ToString(skater.GetRemainingCapHit()), skater.GetLenght().ToString(), Conv.ToString(skater.GetSalary()), skater.GetExtensionString() });
                var rowBadgeColors = LayoutFactory.GenerateColorArray(headers.Length);
                // Column 7 (POTENTIAL) carries a badge colored by motivation; it is drawn only in
                // detailed mode or from the roster.
                rowBadgeColors[7] = Controller.GetColor(skater.Motivation);
                rowBadgesColors.Add(rowBadgeColors);
                ids.Add(skater.ID);

                FontAttributes[] rowAttrib = LayoutFactory.GenerateFontAttributeArray(headers.Length, FontAttributes.None);
                Color[] rowTextColor = LayoutFactory.GenerateTextColorArray(headers.Length);
                rowAttrib[7] = FontAttributes.Bold;

                // In the compact mode the motivation color is applied to the potential text
                // instead of a badge.
                if (!IsFromRoster && !Hockey_Legacy_2.Model.League.GameConfig.DetailedList)
                    rowTextColor[7] = Controller.GetColor(skater.Motivation);

                if (!IsFromRoster)
                {
                    // On another team's list, players on that team's surplus list get a red name.
                    // On the user's list, players the other team needs get a green name.
                    if (Team.ID != UserTeam.ID && Team.TradeBlock.IsSurplus(skater))
                        rowTextColor[1] = Color.Red;
                    else if (OtherTeam != null && Team.ID == UserTeam.ID && OtherTeam.TradeBlock.IsNeed(skater))
                        rowTextColor[1] = Color.Green;
                }

                fontAttributes.Add(rowAttrib);
                colorText.Add(rowTextColor);

                Color color = v % 2 == 0 ? Controller.Theme.RowColor : Controller.Theme.AlternateRowColor;
                // This runs after the red and green coloring, so a selected row's white text
                // replaces it.
                if (Selected.Contains(skater.ID))
                {
                    color = Color;
                    for (int i = 0; i < headers.Length; i++)
                        rowTextColor[i] = Color.White;
                }
                colors.Add(color);

                v++;
            }

            var goalies = IsFromRoster ? League.GetCustomGoalieList().Where(x => x.TeamID == Team.ID).OrderByDescending(x => x.Value).ToList() : Team.GetGoalies().Where(x => !x.AutoGenerated);

            foreach (var goalie in goalies)
            {
                rows.Add(new string[] { v.ToString(), " " + goalie.ShortFirstName + goalie.LastName, League.GameConfig == null || League.GameConfig.HideTradeValue ? "0" : goalie.Value.ToString(), goalie.GetPositionString(), goalie.PlayerType.ToString(), goalie.GetAge().ToString(), goalie.Overall.ToString(), goalie.GetPotentialString(), Conv.ToString(goalie.GetRemainingCapHit()), goalie.GetLenght().ToString(), Conv.ToString(goalie.GetSalary()), goalie.GetExtensionString() });
                var rowBadgeColors = LayoutFactory.GenerateColorArray(headers.Length);
                rowBadgeColors[7] = Controller.GetColor(goalie.Motivation);
                rowBadgesColors.Add(rowBadgeColors);
                ids.Add(goalie.ID);

                FontAttributes[] rowAttrib = LayoutFactory.GenerateFontAttributeArray(headers.Length, FontAttributes.None);
                Color[] rowTextColor = LayoutFactory.GenerateTextColorArray(headers.Length);
                rowAttrib[7] = FontAttributes.Bold;

                if (!IsFromRoster && !Hockey_Legacy_2.Model.League.GameConfig.DetailedList)
                    rowTextColor[7] = Controller.GetColor(goalie.Motivation);

                if (!IsFromRoster)
                {
                    if (Team.ID != UserTeam.ID && Team.TradeBlock.IsSurplus(goalie))
                        rowTextColor[1] = Color.Red;
                    else if (OtherTeam != null && Team.ID == UserTeam.ID && OtherTeam.TradeBlock.IsNeed(goalie))
                        rowTextColor[1] = Color.Green;
                }

                fontAttributes.Add(rowAttrib);
                colorText.Add(rowTextColor);

                Color color = v % 2 == 0 ? Controller.Theme.RowColor : Controller.Theme.AlternateRowColor;
                if (Selected.Contains(goalie.ID))
                {
                    color = Color;
                    for (int i = 0; i < headers.Length; i++)
                        rowTextColor[i] = Color.White;
                }
                colors.Add(color);

                v++;
            }

            // The arrays below must all match the twelve header columns; a width of 0 hides the
            // value and cap hit columns when they are switched off.
            ListView = new DataListView(rows, headers, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RetainElement);
            ListView.Width = new int[] { 0, Controller.GetListWidth(ListWidth.Name), League.GameConfig == null || League.GameConfig.HideTradeValue ? 0 : Controller.GetListWidth(ListWidth.TradeValue), Controller.GetListWidth(ListWidth.Position), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Potential), League.GameConfig != null && League.GameConfig.SalaryCap ? Controller.GetListWidth(ListWidth.Contract) : 0, Controller.GetListWidth(ListWidth.SingleStat), Controller.GetListWidth(ListWidth.Contract), Controller.GetListWidth(ListWidth.Contract) };
            if (!IsFromRoster)
                ListView.HeaderBackgroundColor = Controller.GetSecondaryColor(Team);
            ListView.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
            // Detailed mode shows motivation as badges; the compact mode relies on the bold,
            // colored potential text built above.
            if (IsFromRoster || League.GameConfig.DetailedList)
                ListView.AddBadge(rowBadgesColors);
            else
                ListView.FontAttributes = fontAttributes;
            ListView.TextColor = colorText;

            // Column 2 (VALUE) is drawn as a percentage bar.
            ListView.AddPercentBar(2);
            ListView.SetInformations(new List<string> { "", "Name", "Value", "Position", "Type", "Age", "Overall", "Potential", "Cap hit left for the year", "Years left", "Salary", "Contract extension" });
            ListView.SetBackgroundColor(colors);
            ListView.LongPress = LongPress;
            ListView.Press = ListView_ItemTapped;

            listContainer.Children.Clear();
            listContainer.Children.Add(ListView);
            // Set before the build is queued, so ChangeListConfiguration sees the new kind at
            // once.
            IsPlayers = true;

            if (!onMainThread)
            {
                // SetId pairs each row index with ids in the order they were added, so skater ids
                // come before goalie ids, as in rows.
                ListView.SetId(ids);
                ListView.Build();
                // Each header click sorts by its own column with a comparison suited to the data:
                // short name, number, text, potential, salary or contract years.
                ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.ShortName, 1); }, 1);
                ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Number, 2); }, 2);
                ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Text, 3); }, 3);
                ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Text, 4); }, 4);
                ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Number, 5); }, 5);
                ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Number, 6); }, 6);
                ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Potential, 7); }, 7);
                ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Salary, 8); }, 8);
                ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Number, 9); }, 9);
                ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Salary, 10); }, 10);
                ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.SalaryYear, 11); }, 11);

                // The default sort uses column 6 (OVR) when value is hidden and column 2 (VALUE)
                // otherwise.
                if (League.GameConfig == null || League.GameConfig.HideTradeValue)
                    ListView.OrderBy(Enumerable.Order.Number, 6);
                else
                    ListView.OrderBy(Enumerable.Order.Number, 2);

                SetGameController();

                // The active badges are applied only after the rows have been built.
                Filter();
            }
            else
            {
                Device.BeginInvokeOnMainThread(delegate
                {
                    ListView.SetId(ids);
                    ListView.Build();
                    ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.ShortName, 1); }, 1);
                    ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Number, 2); }, 2);
                    ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Text, 3); }, 3);
                    ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Text, 4); }, 4);
                    ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Number, 5); }, 5);
                    ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Number, 6); }, 6);
                    ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Potential, 7); }, 7);
                    ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Salary, 8); }, 8);
                    ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Number, 9); }, 9);
                    ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Salary, 10); }, 10);
                    ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.SalaryYear, 11); }, 11);

                    if (League.GameConfig == null || League.GameConfig.HideTradeValue)
                        ListView.OrderBy(Enumerable.Order.Number, 6);
                    else
                        ListView.OrderBy(Enumerable.Order.Number, 2);

                    SetGameController();

                    Filter();
                });
            }
            ListView.VerticalOptions = LayoutOptions.FillAndExpand;
            return ListView;
        }

        /// <summary>
        /// Long press opens the player card, except when the list comes from the roster. The row's
        /// text is its index, which GetId turns into the player id.
        /// </summary>
        private void LongPress(object o)
        {
            if(!IsFromRoster)
            {
                var id = Convert.ToInt32((o as IOnClick).Text);
                Controller.Push(new PlayerCard(League.GetPlayer(ListView.GetId(id), true), true), true);
            }
        }

        /// <summary>
        /// Builds the five-column pick table, with the same threading split as SetPlayerList. Here
        /// SetId runs before the split, and no position filter is applied.
        /// </summary>
        private DataListView SetPickList(bool onMainThread = false)
        {
            List<string[]> rows = new List<string[]>();
            List<Color[]> colorText = new List<Color[]>();
            List<int> ids = new List<int>();
            List<Color> colors = new List<Color>();
            string[] headers = new string[] { "", "TEAM", IsFromRoster ? "" : "VALUE", "YEAR", "ROUND" };

            int v = 0;
            // Roster picks are ordered by year, then round. A team's own picks are ordered by
            // year, then by value from high to low.
            foreach (var pick in IsFromRoster ? League.GetCustomPickList().Where(x => x.Owner == Team.ID).OrderBy(x => x.Year).ThenBy(x => x.Round) : Team.GetPicks().OrderBy(x => x.Year).ThenByDescending(x => x.Value))
            {
                // The team cell names the pick's original team, which can differ from its current
                // owner.
                var originalTeam = League.GetTeam(pick.Original);
                string team = " " + originalTeam.City + " (" + originalTeam.ShortCity + ")";
                
                // During the draft, picks whose year is one past League.Year also show their
                // overall number.
                if(League.Today.Draft && pick.Year - 1 == League.Year)
                {
                    team += " (" + pick.Total.ToString() + ")";
                }
                // Value is written as "0" when the list comes from the roster or when value is
                // hidden.
                rows.Add(new string[] { v.ToString(), team, IsFromRoster || League.GameConfig == null || League.GameConfig.HideTradeValue ? "0" : pick.Value.ToString(), pick.Year.ToString(), pick.Round.ToString() });
                ids.Add(pick.ID);
                Color c = v % 2 == 0 ? Controller.Theme.RowColor : Controller.Theme.AlternateRowColor;

                Color[] rowTextColor = LayoutFactory.GenerateTextColorArray(headers.Length);
                // Selection is applied before the surplus and need colors, so here a red or green
                // name can still show on a selected pick's row.
                if (Selected.Contains(pick.ID))
                {
                    c = Color;
                    for (int i = 0; i < headers.Length; i++)
                        rowTextColor[i] = Color.White;
                }
                if (!IsFromRoster)
                {
                    if (Team.ID != UserTeam.ID && Team.TradeBlock.IsSurplus(pick))
                        rowTextColor[1] = Color.Red;
                    else if (OtherTeam != null && Team.ID == UserTeam.ID && OtherTeam.TradeBlock.IsNeed(pick))
                        rowTextColor[1] = Color.Green;
                }

                colorText.Add(rowTextColor);
                colors.Add(c);
                v++;
            }

            ListView = new DataListView(rows, headers, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RetainElement);
            ListView.Width = new int[] { 0, Controller.GetListWidth(ListWidth.Name), League.GameConfig == null || League.GameConfig.HideTradeValue ? 0 : Controller.GetListWidth(ListWidth.TradeValue), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.TripleStat) };
            ListView.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
            ListView.AddPercentBar(2);
            if (!IsFromRoster)
                ListView.HeaderBackgroundColor = Controller.GetSecondaryColor(Team);
            ListView.TextColor = colorText;
            ListView.SetBackgroundColor(colors);
            ListView.SetId(ids);
            ListView.Press = ListView_ItemTapped;

            listContainer.Children.Clear();
            listContainer.Children.Add(ListView);
            IsPlayers = false;

            if (!onMainThread)
            {
                ListView.Build();
                ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Text, 1); }, 1);
                ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Number, 2); }, 2);
                ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Number, 3); }, 3);
                ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Number, 4); }, 4);
                SetGameController();
            }
            else
            {
                Device.BeginInvokeOnMainThread(delegate
                {
                    ListView.Build();
                    ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Text, 1); }, 1);
                    ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Number, 2); }, 2);
                    ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Number, 3); }, 3);
                    ListView.AddHeaderClick(delegate { ListView.OrderBy(Enumerable.Order.Number, 4); }, 4);
                    SetGameController();
                });
            }

            // With value hidden, the picks are sorted by year (column 3) from high to low. This
            // call is not queued, so on the main thread path it runs before the queued Build.
            if (League.GameConfig == null || League.GameConfig.HideTradeValue)
                ListView.OrderByDescending(Enumerable.Order.Number, 3);

            ResetSelected(Selected);
            return ListView;
        }

        /// <summary>
        /// Callback for the filter sheet: pick chooses the pick table, otherwise the player table.
        /// It rebuilds only when the kind changes and always returns the table now in use.
        /// </summary>
        private DataListView ChangeListConfiguration(bool pick)
        {
            if (pick)
            {
                if (IsPlayers)
                    ListView = SetPickList(true);
            }
            else
            {
                if (!IsPlayers)
                    ListView = SetPlayerList(true);
            }
            return ListView;
        }

        /// <summary>
        /// The row's text holds its index, for example "3"; GetId maps it to the entity id, and
        /// Observer gets (id, 3). With PopOnClick the page closes before the callback runs.
        /// </summary>
        private void ListView_ItemTapped(object o)
        {
            if(PopOnClick)
                Controller.Pop();
            var id = Convert.ToInt32((o as IOnClick).Text);
            var ID = ListView.GetId(id);
            Observer.Invoke(ID, id);
        }

        public void ResetSelected(List<int> ids)
        {
        }

        public override void SetColors()
        {
            stk.BackgroundColor = Controller.Theme.ContentColor;
        }

        public override void SetText()
        {
            // Before Build there is no team, so the title falls back to "Trade".
            Title = Team == null ? "Trade" : Team.City;
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {

        }

        public override void SetGestures()
        {

        }

        public override void SetToolbar()
        {
            InitToolbar();
            // The filter sheet gets the current table, the badges, the table switcher and OnApply,
            // so it can change the badges and the shown table.
            AddToolbarItem("Filter", "icfilter.png", async delegate
            {
                await Controller.PushNotification(new BottomSheet(LayoutFactory.GetTradeFilter(ListView, new List<List<Badge>> { Positions }, ChangeListConfiguration, Controller.GetPrimaryColor(Team), OnApply)));
            });
        }

        public void SetObserver(Action<int, int> observer)
        {
            Observer = observer;
        }

        /// <summary>
        /// Leaving the page restores the toolbar color: the fixed red theme color from the roster,
        /// otherwise the user team's primary color.
        /// </summary>
        protected override void OnDisappearing()
        {
            if (IsFromRoster)
                Controller.SetToolbarColor(Controller.Theme.HLMRed);
            else
                Controller.SetToolbarColor(Controller.GetPrimaryColor(UserTeam));
            base.OnDisappearing();
        }

        /// <summary>
        /// Rewrites the caller's filter list with the indices of the active badges, for example [1,
        /// 4] when only LW and D are on.
        /// </summary>
        private void OnApply()
        {
            ActiveFilter.Clear();
            int i = 0;
            foreach (var b in Positions)
            {
                if (b.Active)
                    ActiveFilter.Add(i);
                i++;
            }
        }

        /// <summary>
        /// Filters on column 3 (POS). With no active badge every row is shown. ALL wins over G,
        /// which wins over PICKS; only when none of these three is on are the single positions
        /// combined with OR.
        /// </summary>
        private void Filter()
        {
            if (!Positions.Any(x => x.Active))
                ListView.FilterBy(null);
            else
            {
                var orCriteria = new List<Predicate<RowItem>>();

                // Column 3 is the POS column of the player table.
                int index = 3;

                if (Positions[0].Active)
                    orCriteria.Add(x => x.Text[index] != "");
                else if (Positions[5].Active)
                    orCriteria.Add(x => x.Text[index] == "G");
                else if (Positions[6].Active)
                    orCriteria.Add(x => x.Text[index] != "");
                else
                {
                    if (Positions[1].Active)
                        orCriteria.Add(x => x.Text[index] == "LW");
                    if (Positions[2].Active)
                        orCriteria.Add(x => x.Text[index] == "C");
                    if (Positions[3].Active)
                        orCriteria.Add(x => x.Text[index] == "RW");
                    // D matches both left and right defensemen.
                    if (Positions[4].Active)
                        orCriteria.Add(x => x.Text[index] == "LD" || x.Text[index] == "RD");
                }

                // A row is kept when any one criterion matches; for example LW and D together keep
                // LW, LD and RD rows.
                ListView.FilterBy(x => orCriteria.Any(y => y(x)));
            }
        }
    }
}
