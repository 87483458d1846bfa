/*
 * Runs a draft screen in one of three modes, chosen by the constructor: the yearly entry draft of
 * rookies, an expansion draft where one player is taken from each listed team, and a fantasy draft
 * over a shared player pool. Each mode fills the same XAML controls in its own way: a DataListView
 * of candidates in listContainer, a horizontal strip of DraftItem cards in pickLayout, three
 * bottom buttons whose handlers are rebound per mode, and a status label. Taps, buttons and
 * pickers call into the Draft or FantasyDraft model, or fill the Selected array, then refresh the
 * list, the strip and the label. ExpansionDraft and IsFantasyDraft pick the path everywhere, and
 * SetExit turns every mode into one EXIT button that leads to ExitAction.
 */
using DraftItem = LANTALIO.Renderer.DraftItem;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LANTALIO.Visual;
using LANTALIO.Renderer;
using Hockey_Legacy_2.Model;
using Model = Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Enumerable;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Lists;
using LANTALIO.Notifications;
using Rg.Plugins.Popup.Services;
using HLMCore.Model;
using Alert = LANTALIO.Notifications.Alert;
using Device = Xamarin.Forms.Device;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Draft : HLMPage
    {
        /// <summary>
        /// Entry-draft picks for next year, sorted by Total, so the pick for selection n sits at
        /// index n - 1; SetCurrentPick, SimDraft and SimPick all index it that way.
        /// </summary>
        public List<Pick> DraftPickList { get; set; }

        /// <summary>
        /// Entry-draft model that tracks Round, Pick and the 1-based Selection, and records drafted
        /// rookies in RookieList; it is null in the expansion and fantasy modes.
        /// </summary>
        public Hockey_Legacy_2.Model.Draft TheDraft { get; set; }

        /// <summary>
        /// The table on screen now; SetPlayerList and SetDraftResult replace it with a new
        /// instance, so handlers must read the property rather than keep an old reference.
        /// </summary>
        public DataListView ListView {get;set;}

        /// <summary>
        /// Cards shown in the pickLayout strip: in the entry draft one per user-owned pick, in the
        /// expansion draft one per entry of Teams (same index), in the fantasy draft thirty
        /// numbered slots.
        /// </summary>
        private List<DraftItem> DraftItems { get; set; }

        /// <summary>
        /// Set once the draft has no work left; the bottom buttons and the Shoulder handler then
        /// exit or do nothing instead of simming.
        /// </summary>
        public bool DraftDone { get; private set; }

        /// <summary>
        /// Picks where ExitAction returns: Office when true, Calendar when false; the expansion and
        /// fantasy setups always set it to true.
        /// </summary>
        private bool FromOffice { get; set; }

        /// <summary>
        /// Expansion mode keeps one slot per entry of Teams, where Selected[i] is the player taken
        /// from Teams[i] and null means none yet; fantasy mode sizes it as 30 slots per team.
        /// </summary>
        private Player[] Selected { get; set; }

        private List<Team> Teams { get; set; }

        /// <summary>
        /// The team whose players the expansion list is showing; in fantasy mode it is set to the
        /// first team but not used to build the list.
        /// </summary>
        private Team DraftActiveTeam { get; set; }

        private Team ExpansionTeam { get; set; }

        private Team FantasyTeam { get; set; }

        private bool ExpansionDraft { get; set; }

        private bool IsFantasyDraft { get; set; }

        /// <summary>
        /// Makes the first-appearance filter in OnAppearing run only once per page instance.
        /// </summary>
        private bool OnAppearingDone { get; set; }

        private FantasyDraft FantasyDraft { get; set; }

        /// <summary>
        /// Guards the check-and-set of IsRunning so the three fantasy sim buttons cannot start a
        /// second run while one is going; IsRunning is cleared at the end of each handler.
        /// </summary>
        private Object _lockObject = new Object();
        private bool IsRunning;

        /// <summary>
        /// draftMode 1 builds the expansion draft for expansionTeam; any other value builds the
        /// entry draft, with fromOffice deciding where ExitAction returns. Controller input is
        /// wired afterwards because it needs the buttons and ListView created by the setup.
        /// </summary>
        public Draft(bool fromOffice = true, Team expansionTeam = null, int draftMode = 0) : base(true)
        {
            if (draftMode == 1)
            {
                Controller.UserTeam = League.UserTeam;
                ExpansionTeam = expansionTeam;
                SetExpansionConstructor();
            }
            else
            {
                SetDefaultConstructor(fromOffice);
            }
            SetGameController();
        }

        /// <summary>
        /// Fantasy-draft page; it runs only the fantasy setup, which takes its teams and pool from
        /// fantasyDraft.
        /// </summary>
        public Draft(Team fantasyTeam, FantasyDraft fantasyDraft) : base(true)
        {
            Controller.UserTeam = League.UserTeam;
            FantasyTeam = fantasyTeam;
            FantasyDraft = fantasyDraft;
            SetFantasyConstructor();
        }

        /// <summary>
        /// Maps gamepad input onto this page and rebuilds the controller navigation grid; it is
        /// called again whenever ListView is replaced, so the grid points at the current table.
        /// </summary>
        private void SetGameController()
        {
            // A horizontal stick push of at least half its range scrolls the candidate table when
            // a list row has focus, and the pick strip otherwise; smaller pushes are ignored.
            LeftThumbStick = (x, y) =>
            {
                if (Math.Abs(x) >= 0.5f)
                {
                    IGameController controller = GameControllerArray.Get();

                    if (controller != null && controller.GetType() == typeof(RowItem))
                    {
                        LayoutFactory.ScrollViewScrollX(ListView, listContainer, x);
                    }
                    else
                    {
                        LayoutFactory.ScrollViewScrollX(svSelection, pickLayout, x);
                    }
                }
            };

            // X on a focused list row acts as a long press, which opens the player or rookie card
            // for that row.
            ButtonX = () =>
            {
                IGameController controller = GameControllerArray.Get();

                if (controller != null && controller.GetType() == typeof(RowItem))
                {
                    ((RowItem)controller).OnLongClick();
                }
            };

            // Left shoulder opens the Trade/Depth Chart picker unless the draft is done; right
            // shoulder opens the results page that matches the current mode.
            Shoulder = (left) =>
            {
                if (left)
                {
                    if (DraftDone)
                    {
                        return;
                    }

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        pickerThirdPage.IsEnabled = true;
                        pickerThirdPage.Focus();
                    });
                }
                else
                {
                    if (IsFantasyDraft)
                    {
                        Controller.Push(new DraftResultList(FantasyDraft), true);
                        return;
                    }
                    else if (ExpansionDraft)
                    {
                        Controller.Push(new DraftResultList(Teams, Selected), true);
                        return;
                    }

                    Controller.Push(new DraftResultList(TheDraft, DraftPickList), true);
                }
            };

            // The current column X is read before the rows are cleared, so focus stays in the same
            // column on the button row after the rebuild.
            int selectedRow = GameControllerArray.X;
            GameControllerArray.ClearRows();
            GameControllerArray.AddRow(new List<IGameController>() { btnUser, btnSimPick, btnAction });
            GameControllerArray.AddListview(ListView, false);
            GameControllerArray.SetForceListViewScroll(ListView);
            GameControllerArray.SetActive(selectedRow, 0);
        }

        /// <summary>
        /// Expansion setup: sets the mode flags, builds Teams and the empty Selected slots, then
        /// the UI, then the first team's list and one card per team.
        /// </summary>
        private void SetExpansionConstructor()
        {
            ExpansionDraft = true;
            FromOffice = true;

            Controller.App.SetExitAction(ExitAction);

            // Every team except the expansion team and ID 54, sorted by City; the picker entries
            // are built from this same list, so a picker index is also an index into Teams and
            // Selected.
            Teams = League.TeamList.Where(x => x.ID != ExpansionTeam.ID && x.ID != 54).ToList().OrderBy(x => x.City).ToList();
            DraftActiveTeam = Teams.First();
            Selected = new Player[Teams.Count()];
            for (int i = 0; i < Selected.Count(); i++)
            {
                Selected[i] = null;
            }

            // Called only after Teams and Selected exist, and before any named control is touched.
            InitializeComponent();

            bottomNav.AddPages(new List<string> { "Draft", "Draft Board" });

            Render();

            svSelection.Orientation = ScrollOrientation.Horizontal;

            SetPlayerList(DraftActiveTeam);

            DraftItems = new List<DraftItem>();

            foreach (Team team in Teams)
            {
                DraftItem item = new DraftItem(UserTeam, team);
                item.Build(1);
                DraftItems.Add(item);
                pickLayout.Children.Add(item);
            }

            // In this mode the side buttons step to the previous and next team, and the middle one
            // shows the active city and opens the team picker.
            btnUser.Text = "  <  ";
            btnSimPick.Text = DraftActiveTeam.City.ToUpper();
            btnAction.Text = "  >  ";
            btnUser.OnClick = BtnUser2_Clicked;
            btnAction.OnClick = BtnSimDraft2_Clicked;
            btnSimPick.OnClick = BtnRound2_Clicked;

            List<string> pickerData = new List<string>();

            foreach (Team team in Teams)
            {
                pickerData.Add(team.City);
            }

            picker.ItemsSource = pickerData;
            // The team choice is applied when the picker loses focus; a negative SelectedIndex,
            // with nothing chosen, leaves the active team as it is.
            picker.Unfocused += (s, e) =>
            {
                int idx = picker.SelectedIndex;
                if (idx >= 0)
                {
                    SetActiveTeam(Teams[idx]);
                }
            };

            // Counts the chosen players by position and, when the salary cap is on, adds the
            // estimated salary of the selection against the cap; with nothing selected yet it
            // shows zero for every position.
            lblCurrentPick.Text = Selected.Where(x => x != null && x.Position == Position.LW).Count() + "LW - " +
                                                Selected.Where(x => x != null && x.Position == Position.C).Count() + "C - " +
                                                Selected.Where(x => x != null && x.Position == Position.RW).Count() + "RW - " +
                                                Selected.Where(x => x != null && x.Position == Position.D).Count() + "D - " +
                                                Selected.Where(x => x != null && x.Position == Position.G).Count() + "G" +
                                                (League.GameConfig.SalaryCap ? " | " + 
                                                Conv.ToString(UserTeam.LineUp.SalaryEstimation(Selected.ToList())) + "/" + 
                                                Conv.ToString(Model.League.SalaryCap): ""); ;
        }

        /// <summary>
        /// Fantasy setup: takes the teams from the FantasyDraft, resets the league and controller
        /// user team to the team with League.USER_TEAM, then builds the pool list and thirty
        /// numbered cards for the user.
        /// </summary>
        private void SetFantasyConstructor()
        {
            IsFantasyDraft = true;
            FromOffice = true;

            Controller.App.SetExitAction(ExitAction);

            Teams = FantasyDraft.Teams;
            // First throws if no team has the USER_TEAM id, so the fantasy team list must contain
            // it.
            League.UserTeam = Teams.First(x => x.ID == League.USER_TEAM);
            Controller.UserTeam = League.UserTeam;
            DraftActiveTeam = Teams.First();

            Selected = new Player[30 * Teams.Count()];
            for (int i = 0; i < Selected.Count(); i++)
            {
                Selected[i] = null;
            }

            InitializeComponent();

            bottomNav.AddPages(new List<string> { "Draft", "Draft Board" });

            Render();

            svSelection.Orientation = ScrollOrientation.Horizontal;

            SetPlayerList(FantasyDraft);

            DraftItems = new List<DraftItem>();

            // Thirty cards numbered 1 to 30; UpdateFantasyDraftItem fills them in the order the
            // user's players were selected.
            for (int i = 0; i < 30; i++)
            {
                DraftItem item = new DraftItem(UserTeam, i + 1);
                DraftItems.Add(item);
                pickLayout.Children.Add(item);
            }

            btnUser.OnClick = BtnUser3_Clicked;
            btnSimPick.OnClick = BtnRound3_Clicked;
            btnAction.OnClick = BtnSimDraft3_Clicked;

            // In this mode btnUser sims to the user's turn, btnSimPick sims one round and
            // btnAction sims the whole draft.
            btnAction.Text = "SIM DRAFT";
            btnSimPick.Text = "SIM ROUND";

            List<string> pickerData = new List<string>();

            foreach (Team team in Teams)
            {
                pickerData.Add(team.City);
            }

            picker.ItemsSource = pickerData;
            picker.Unfocused += (s, e) =>
            {
                int idx = picker.SelectedIndex;
                if (idx >= 0)
                {
                    SetActiveTeam(Teams[idx]);
                }
            };

            SetFantasyDraftTeamInformations();
            SetCurrentFantasyPick();
        }

        /// <summary>
        /// Switching teams rebuilds the table for that team and the controller grid, since
        /// SetPlayerList replaces ListView.
        /// </summary>
        private void SetActiveTeam(Team team)
        {
            DraftActiveTeam = team;
            btnSimPick.Text = DraftActiveTeam.City.ToUpper();
            SetPlayerList(DraftActiveTeam);
            SetGameController();
        }

        /// <summary>
        /// Builds the expansion table for one team: eligible, unprotected skaters and then goalies.
        /// Column 0 holds a 0-based row number that equals the row's index in Ids, which
        /// ExpansionLongPress and ListView_ItemTapped use without subtracting one. Players already
        /// in Selected are marked selected again, so the choice stays visible when the user comes
        /// back to that team.
        /// </summary>
        private DataListView SetPlayerList(Team team)
        {
            List<string[]> list = new List<string[]>();
            List<Color[]> colors = new List<Color[]>();
            List<int> ids = new List<int>();
            List<Color> backgroundColors = new List<Color>();
            // The VALUE header is blank, and its width set to 0, when GameConfig is missing or
            // HideTradeValue is on; each cell then carries "0" in that column.
            string[] info = new string[10] { "", "NAME", League.GameConfig == null || League.GameConfig.HideTradeValue ? "" : "VALUE", "POS", "TYPE", "AGE", "OVR", "POTENTIAL", "YL",  "SALARY" };
            List<FontAttributes[]> fontAttributes = new List<FontAttributes[]>();
            List<Color[]> textColors = new List<Color[]>();
            List<Skater> skaters = team.GetSkaters().Where(x => x.ExpansionEligible && !x.ExpansionProtected).ToList();
            List<Goalie> goalies = team.GetGoalies().Where(x => x.ExpansionEligible && !x.ExpansionProtected).ToList();
            int i = 0;
            foreach (Skater skater in skaters)
            {
                list.Add(new string[] { i.ToString(),
                    " " + skater.ShortFirstName + skater.LastName,
                    League.GameConfig == null || League.GameConfig.HideTradeValue ? "0" : skater.Value.ToString(),
                    skater.GetPositionString(),
                    skater.PlayerType.ToString(),
                    skater.GetAge().ToString(),
                    skater.Overall.ToString(),
                    skater.GetPotentialString(),
                    skater.GetLenght().ToString(),
                    Conv.ToString(skater.GetSalary()) });
                // Column 7, potential, is colored by the player's motivation in both the badge and
                // the text color arrays.
                Color[] col = LayoutFactory.GenerateColorArray(info.Count());
                col[7] = Controller.GetColor(skater.Motivation);
                colors.Add(col);
                ids.Add(skater.ID);
                FontAttributes[] font_attr = LayoutFactory.GenerateFontAttributeArray(info.Count(), FontAttributes.None);
                Color[] tcol = LayoutFactory.GenerateTextColorArray(info.Count());
                font_attr[7] = FontAttributes.Bold;
                tcol[7] = Controller.GetColor(skater.Motivation);
                fontAttributes.Add(font_attr);
                textColors.Add(tcol);

                // Rows alternate the theme's row and alternate colors by their build index, so the
                // stripes match the starting order.
                Color col2 = i % 2 == 0 ? Controller.Theme.RowColor : Controller.Theme.AlternateRowColor;
                backgroundColors.Add(col2);

                i++;
            }

            foreach (Goalie goalie in goalies)
            {
                list.Add(new string[] { i.ToString(),
                    " " + goalie.ShortFirstName + goalie.LastName,
                    League.GameConfig == null || League.GameConfig.HideTradeValue ? "0" : goalie.Value.ToString(),
                    goalie.GetPositionString(),
                    goalie.PlayerType.ToString(),
                    goalie.GetAge().ToString(),
                    goalie.Overall.ToString(),
                    goalie.GetPotentialString(),
                    goalie.GetLenght().ToString(),
                    Conv.ToString(goalie.GetSalary()) });
                Color[] col = LayoutFactory.GenerateColorArray(info.Count());
                col[7] = Controller.GetColor(goalie.Motivation);
                colors.Add(col);
                ids.Add(goalie.ID);
                FontAttributes[] font_attr = LayoutFactory.GenerateFontAttributeArray(info.Count(), FontAttributes.None);
                Color[] tcol = LayoutFactory.GenerateTextColorArray(info.Count());
                font_attr[7] = FontAttributes.Bold;
                tcol[7] = Controller.GetColor(goalie.Motivation);
                fontAttributes.Add(font_attr);
                textColors.Add(tcol);

                Color background = i % 2 == 0 ? Controller.Theme.RowColor : Controller.Theme.AlternateRowColor;
                backgroundColors.Add(background);

                i++;
            }

            ListView = new DataListView(list, info, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);

            ListView.Width = new int[] { 0,
                            Controller.GetListWidth(ListWidth.Name),
                            League.GameConfig == null || League.GameConfig.HideTradeValue ? 0 : Controller.GetListWidth(ListWidth.TradeValue),
                            Controller.GetListWidth(ListWidth.Position),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.Potential),
                            Controller.GetListWidth(ListWidth.SingleStat),
                            Controller.GetListWidth(ListWidth.Contract) };
            ListView.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
            ListView.AddBadge(colors);
            ListView.TextColor = textColors;
            ListView.AddPercentBar(2);
            ListView.SetId(ids);
            ListView.SetBackgroundColor(backgroundColors);

            ListView.LongPress = ExpansionLongPress;

            ListView.SetInformations(new List<string> { "", "Name", "Value", "Position", "Type", "Age", "Overall", "Potential", "Years left", "Salary" });

            ListView.Press = ListView_ItemTapped;

            ListView.Build();

            listContainer.Children.Clear();
            listContainer.Children.Add(ListView);

            // Starts sorted by value (column 2); each header click below re-sorts by its own
            // column with the matching comparison type.
            ListView.OrderBy(Order.Number, 2);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.ShortName, 1), 1);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Number, 2), 2);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Text, 3), 3);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Text, 4), 4);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Number, 5), 5);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Number, 6), 6);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Potential, 7), 7);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Number, 8), 8);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Salary, 9), 9);

            // Players chosen earlier from this team are marked; players from other teams are not
            // in Ids, so IndexOf returns -1 and they are skipped.
            foreach (Player p in Selected.Where(x => x != null))
            {
                int index = ListView.Ids.IndexOf(p.ID);
                if (index >= 0)
                {
                    ListView.Select(index);
                }
            }

            Device.BeginInvokeOnMainThread(() => ListView.Refresh());

            return ListView;
        }

        /// <summary>
        /// Builds the fantasy pool table sorted by value, highest first, with the same columns as
        /// the expansion table and a 0-based row number in column 0.
        /// </summary>
        private DataListView SetPlayerList(FantasyDraft fantasyDraft)
        {
            List<string[]> list = new List<string[]>();
            List<Color[]> colors = new List<Color[]>();
            List<int> ids = new List<int>();
            List<Color> backgroundColors = new List<Color>();
            List<string[]> images = new List<string[]>();
            // Unlike the expansion table, this reads GameConfig.HideTradeValue without a null
            // check, so a GameConfig must exist in fantasy mode.
            string[] info = new string[10] { "", "NAME", League.GameConfig.HideTradeValue ? "" : "VALUE", "POS", "TYPE", "AGE", "OVR", "POTENTIAL", "YL",  "SALARY" };
            List<FontAttributes[]> fontAttributes = new List<FontAttributes[]>();
            List<Color[]> textColors = new List<Color[]>();

            listContainer.Children.Clear();

            int i = 0;

            foreach (Player player in fantasyDraft.Players.OrderByDescending(x => x.Value))
            {
                list.Add(new string[] { i.ToString(),
                    " " + player.ShortFirstName + player.LastName,
                    League.GameConfig == null || League.GameConfig.HideTradeValue ? "0" : player.Value.ToString(),
                    player.GetPositionString(),
                    player.PlayerType.ToString(),
                    player.GetAge().ToString(),
                    player.Overall.ToString(),
                    player.GetPotentialString(),
                    player.GetLenght().ToString(),
                    Conv.ToString(player.GetSalary()) });
                Color[] col = LayoutFactory.GenerateColorArray(info.Count());
                col[7] = Controller.GetColor(player.Motivation);
                colors.Add(col);
                ids.Add(player.ID);
                FontAttributes[] font_attr = LayoutFactory.GenerateFontAttributeArray(info.Count(), FontAttributes.None);
                Color[] tcol = LayoutFactory.GenerateTextColorArray(info.Count());
                font_attr[7] = FontAttributes.Bold;
                tcol[7] = Controller.GetColor(player.Motivation);
                fontAttributes.Add(font_attr);
                textColors.Add(tcol);

                Color backgroundColor = i % 2 == 0 ? Controller.Theme.RowColor : Controller.Theme.AlternateRowColor;

                // A player found in Selected gets the primary team color as background and white
                // text in every column.
                if (Selected.Contains(player))
                {
                    backgroundColor = Controller.PrimaryColorFromBackground(ExpansionTeam, Theme.ItemColor);

                    for (int j = 0; j < info.Count(); j++)
                    {
                        tcol[j] = Color.White;
                    }
                }

                backgroundColors.Add(backgroundColor);

                i++;
            }

            ListView = new DataListView(list, info, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);

            ListView.Width = new int[] { 0,
                            Controller.GetListWidth(ListWidth.Name),
                            League.GameConfig.HideTradeValue ? 0 : Controller.GetListWidth(ListWidth.TradeValue),
                            Controller.GetListWidth(ListWidth.Position),
                            Controller.GetListWidth(ListWidth.TripleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.DoubleStat),
                            Controller.GetListWidth(ListWidth.Potential),
                            Controller.GetListWidth(ListWidth.SingleStat),
                            Controller.GetListWidth(ListWidth.Contract) };
            ListView.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
            // With DetailedList on, motivation colors show as badges; otherwise they go into text
            // color and a bold potential column.
            if (League.GameConfig.DetailedList)
            {
                ListView.AddBadge(colors);
            }
            else
            {
                ListView.TextColor = textColors;
                ListView.FontAttributes = fontAttributes;
            }
            ListView.AddPercentBar(2);
            ListView.SetInformations(new List<string> { "", "Name", "Value", "Position", "Type", "Age", "Overall", "Potential", "Years left", "Salary" });
            ListView.SetId(ids);
            ListView.LongPress = LongPressFantasyDraft;
            ListView.Press = ListView_ItemTapped;
            ListView.AddImages(images);
            ListView.Build();
            listContainer.Children.Add(ListView);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.ShortName, 1), 1);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Number, 2), 2);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Text, 3), 3);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Text, 4), 4);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Number, 5), 5);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Number, 6), 6);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Potential, 7), 7);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Number, 8), 8);

            ListView.AddHeaderClick(() => ListView.OrderBy(Order.Salary, 9), 9);

            // Keeps only the rows whose row number is at most 100, so 101 rows of the value-sorted
            // pool are shown at first.
            ListView.FilterBy(x => Convert.ToInt32(x.Text[0]) <= 100);

            return ListView;
        }

        /// <summary>
        /// Opens the player card for a long-pressed expansion row; the row number in column 0 is
        /// already a 0-based index into Ids.
        /// </summary>
        private void ExpansionLongPress(object o)
        {
            int ap = Convert.ToInt32(((IOnClick)o).Text);

            Controller.Push(new PlayerCard(League.GetPlayer(ListView.GetId(ap), true), true), true);
        }

        /// <summary>
        /// Entry-draft setup; everything, InitializeComponent included, runs only when
        /// League.Today.Draft is set. TheDraft and DraftPickList are built from next year's picks
        /// only when still null.
        /// </summary>
        private void SetDefaultConstructor(bool fromOffice)
        {
            if (League.Today.Draft)
            {
                FromOffice = fromOffice;

                Controller.App.SetExitAction(ExitAction);

                if (TheDraft == null)
                {
                    TheDraft = new Hockey_Legacy_2.Model.Draft(League.PickList.Where(x => x.Year == League.Year + 1).ToList());
                }

                if (DraftPickList == null)
                {
                    DraftPickList = League.PickList.Where(x => x.Year == League.Year + 1).OrderBy(x => x.Total).ToList();
                }

                InitializeComponent();

                bottomNav.AddPages(new List<string> { "Draft", "Draft Board", "Other" });

                Render();

                svSelection.Orientation = ScrollOrientation.Horizontal;

                // Item 1 sims to the end of the round and item 2 sims the whole draft; item 0,
                // Cancel, does nothing.
                picker.ItemsSource = new string[]
                {
                "Cancel",
                "Sim Round",
                "Sim Draft"
                };

                picker.Unfocused += (s, e) =>
                {
                    int idx = picker.SelectedIndex;
                    if (idx == 1)
                    {
                        SimRound();
                        UpdateProspectList();
                        UpdateDraftItem();
                        SetCurrentPick();
                        return;
                    }
                    else if (idx == 2)
                    {
                        // After SimAll no prospect is left to pick, so the rows are cleared and
                        // SetCurrentPick and SetExit move the page to its finished state.
                        TheDraft.SimAll();
                        ListView.RowItems.Clear();
                        UpdateDraftItem();
                        SetCurrentPick();
                        SetExit();
                        return;
                    }
                };

                // Reached from the third bottom tab and the left shoulder: item 1 opens Trade,
                // item 2 the Depth Chart; Cancel and no choice do nothing.
                pickerThirdPage.ItemsSource = new List<string>
                {
                    "Cancel",
                    "Trade",
                    "Depth Chart"
                };

                pickerThirdPage.Unfocused += (s, e) =>
                {
                    int idx = pickerThirdPage.SelectedIndex;
                    if (idx >= 0)
                    {
                        if (idx == 1)
                        {
                            Controller.Push(new Trade(false), true);
                            return;
                        }

                        if (idx == 2)
                        {
                            Controller.Push(new DepthChart(), true);
                            return;
                        }
                    }
                };

                List<string[]> list = new List<string[]>();
                List<string[]> flags = new List<string[]>();
                List<int> ids = new List<int>();
                List<Color[]> colors = new List<Color[]>();
                List<Color[]> textColors = new List<Color[]>();
                string[] info = new string[10] { "#", "NAME", "NAT", "POS", "PROJ", "TYPE", "OFF", "DEF", "POT", "POVR" };
                List<FontAttributes[]> fontAttributes = new List<FontAttributes[]>();

                List<Color[]> tierColors = new List<Color[]>();

                int i = 0;
                // Prospects eligible this year, ordered by scouting points, highest first. The "#"
                // column is filled with ++i, so it starts at 1, and every handler that maps it
                // back to Ids subtracts one.
                foreach (Rookie rookie in League.RookieList.Where(x => x.DraftEligibility == League.Year).OrderByDescending(x => x.PointScout).ToList())
                {
                    // A value of -1 in a Visible field blanks that column. Tiers below 4 show a
                    // 10-point range, so OffenseRange 60 shows "60-70"; tier 4 and up show the
                    // exact value.
                    string offense = rookie.VisibleOffense == -1 ? "" : rookie.Tier < 4 ? rookie.OffenseRange + "-" + (rookie.OffenseRange + 10) : rookie.OOffense.ToString();
                    string playertype = rookie.VisiblePlayerType == -1 ? "" : rookie.PlayerType.ToString();
                    string defense = rookie.VisibleDefense == -1 ? "" : rookie.Tier < 4 ? rookie.DefenseRange + "-" + (rookie.DefenseRange + 10) : rookie.ODefense.ToString();
                    string overall = rookie.VisibleProjectionOverall == -1 ? "" : rookie.VisibleProjectionOverall.ToString();
                    // Without visible handedness only the bare Position is shown; otherwise the
                    // full position string.
                    string position = rookie.VisibleHandeness == -1 ? rookie.Position.ToString() : rookie.GetPositionString();

                    list.Add(new string[] { (++i).ToString(),
                        rookie.ShortFirstName + rookie.LastName,
                        "",
                        position,
                        rookie.DraftClass.ToString(),
                        playertype,
                        offense,
                        defense,
                        rookie.VisibleMotivation == -1 ? " " : "???",
                        overall });
                    ids.Add(rookie.ID);
                    flags.Add(new string[] { "", "", Controller.GetFlag(rookie.Country, ImageSize.Small), "", "", "", "", "", "", "" });
                    Color[] col = LayoutFactory.GenerateColorArray(info.Count());
                    // When motivation is visible, column 8 is tinted with its color and a white
                    // badge text; when hidden it is transparent with black badge text.
                    if (rookie.VisibleMotivation != -1)
                    {
                        col[8] = Controller.GetColor(rookie.Motivation);
                        colors.Add(col);
                        tierColors.Add(new Color[] { Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.White, Color.Transparent });
                    }
                    else
                    {
                        col[8] = Color.Transparent;
                        colors.Add(col);
                        tierColors.Add(new Color[] { Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Black, Color.Transparent });
                    }
                    FontAttributes[] font_attr = LayoutFactory.GenerateFontAttributeArray(info.Count(), FontAttributes.None);
                    Color[] tcol = LayoutFactory.GenerateTextColorArray(info.Count());
                    font_attr[8] = FontAttributes.Bold;
                    tcol[8] = col[8];
                    fontAttributes.Add(font_attr);
                    textColors.Add(tcol);
                }

                ListView = new DataListView(list, info, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);

                ListView.Width = new int[] { Controller.GetListWidth(ListWidth.DoubleStat),
                                    Controller.GetListWidth(ListWidth.Name),
                                    Controller.GetListWidth(ListWidth.DoubleStat),
                                    Controller.GetListWidth(ListWidth.Position),
                                    Controller.GetListWidth(ListWidth.TripleStat),
                                    Controller.GetListWidth(ListWidth.TripleStat),
                                    Controller.GetListWidth(ListWidth.DoubleStat),
                                    Controller.GetListWidth(ListWidth.DoubleStat),
                                    Controller.GetListWidth(ListWidth.Status),
                                    Controller.GetListWidth(ListWidth.DoubleStat)
                };
                ListView.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
                ListView.AddImages(flags);
                ListView.SetId(ids);
                if (League.GameConfig.DetailedList)
                {
                    ListView.AddBadge(colors);
                    ListView.AddBadgeTextColor(tierColors);
                }
                else
                {
                    ListView.TextColor = textColors;
                    ListView.FontAttributes = fontAttributes;
                }
                // The header takes the active team's secondary color, with white text.
                ListView.HeaderBackgroundColor = Controller.GetSecondaryColor(League.ActiveTeam);
                ListView.HeaderTextColor = Color.White;
                ListView.LongPress = LongPress;
                ListView.SetInformations(new List<string> { "Rank", "Name", "Nationality", "Position", "Projection", "Type", "Offense", "Defense", "Potential", "Projected overall" });

                ListView.Press = ListView_ItemTapped;

                ListView.Build();

                // Header clicks sort each column with the fitting comparison; column 2,
                // nationality, is an image column and gets no sort.
                ListView.AddHeaderClick(() => ListView.OrderBy(Order.Number, 0), 0);

                ListView.AddHeaderClick(() => ListView.OrderBy(Order.ShortName, 1), 1);

                ListView.AddHeaderClick(() => ListView.OrderBy(Order.Text, 3), 3);

                ListView.AddHeaderClick(() => ListView.OrderBy(Order.DraftTier, 4), 4);

                ListView.AddHeaderClick(() => ListView.OrderBy(Order.Text, 5), 5);

                ListView.AddHeaderClick(() => ListView.OrderBy(Order.Text, 6), 6);

                ListView.AddHeaderClick(() => ListView.OrderBy(Order.Text, 7), 7);

                ListView.AddHeaderClick(() => ListView.OrderBy(Order.Potential, 8), 8);

                ListView.AddHeaderClick(() => ListView.OrderBy(Order.Number, 9), 9);

                listContainer.Children.Add(ListView);

                DraftItems = new List<DraftItem>();
                // One card per pick the user owns in DraftPickList, in pick order; UpdateDraftItem
                // later finds each card's rookie by its pick's Total.
                foreach (Pick pick in DraftPickList.Where(x => x.Owner == UserTeam.ID).OrderBy(x => x.Total))
                {
                    DraftItem item = new DraftItem(UserTeam, pick);
                    item.Build();
                    DraftItems.Add(item);
                    pickLayout.Children.Add(item);
                }

                // Sets the label, logo and highlight for the current selection, or switches to
                // exit if no pick is left.
                SetCurrentPick();


                // In this mode btnUser sims to the user's next pick, btnAction opens the sim
                // picker and btnSimPick sims one pick or exits once DraftDone is set.
                btnUser.OnClick = BtnUser_Clicked;
                btnAction.OnClick = BtnRound_Clicked;
                btnSimPick.OnClick = BtnSimDraft_Clicked;
            }
        }

        /// <summary>
        /// The Rank column of the results table is 1-based, so one is subtracted to get the index
        /// in Ids.
        /// </summary>
        private void LongPressPostDraft(object o)
        {
            int ap = Convert.ToInt32(((IOnClick)o).Text) - 1;

            Controller.Push(new PlayerCard(League.GetPlayer(ListView.GetId(ap), true), true), true);
        }

        /// <summary>
        /// Replaces the table with the players this team drafted for next year, ordered by
        /// Drafted[1] and then Drafted[2]. If there are none, the container is left empty and
        /// ListView still holds the old instance.
        /// </summary>
        private void SetDraftResult(Team team)
        {
            listContainer.Children.Clear();

            List<string[]> list = new List<string[]>();
            List<int> ids = new List<int>();
            List<Color[]> colors = new List<Color[]>();
            List<Color[]> textColors = new List<Color[]>();
            string[] info = new string[7] { "", "#", "NAME", "POS", "TYPE", "OVR", "POT" };
            List<FontAttributes[]> fontAttributes = new List<FontAttributes[]>();

            List<Color[]> tierColors = new List<Color[]>();

            int i = 0;
            int tc = League.TeamList.Count;
            List<Player> players = team.GetPlayers().Where(x => x.Drafted[0] == League.Year + 1 && x.Drafted[3] == team.ID).OrderBy(x => x.Drafted[1]).ThenBy(x => x.Drafted[2]).ToList();
            if (players.Count > 0)
            {
                foreach (Player player in players)
                {
                    // The overall number is (Drafted[1] - 1) times the league's team count plus
                    // Drafted[2]; with 32 teams, Drafted[1] = 2 and Drafted[2] = 5 give 37.
                    int order = ((player.Drafted[1] - 1) * tc) + player.Drafted[2];
                    list.Add(new string[] { (++i).ToString(),
                    order.ToString(),
                    player.ShortName,
                    player.GetPositionString(),
                    player.PlayerType.ToString(),
                    player.Overall.ToString(),
                    Controller.GetPotentialString(player.Potential, player.Position) });
                    ids.Add(player.ID);
                    Color[] col = LayoutFactory.GenerateColorArray(info.Count());
                    col[6] = Controller.GetColor(player.Motivation);
                    colors.Add(col);
                    tierColors.Add(new Color[] { Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.White });
                    FontAttributes[] font_attr = LayoutFactory.GenerateFontAttributeArray(info.Count(), FontAttributes.None);
                    Color[] tcol = LayoutFactory.GenerateTextColorArray(info.Count());
                    font_attr[6] = FontAttributes.Bold;
                    tcol[6] = col[6];
                    fontAttributes.Add(font_attr);
                    textColors.Add(tcol);
                }

                ListView = new DataListView(list, info, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);

                ListView.Width = new int[] { 0,
                                Controller.GetListWidth(ListWidth.DoubleStat),
                                Controller.GetListWidth(ListWidth.Name),
                                Controller.GetListWidth(ListWidth.Position),
                                Controller.GetListWidth(ListWidth.TripleStat),
                                Controller.GetListWidth(ListWidth.DoubleStat),
                                Controller.GetListWidth(ListWidth.Potential)
            };
                ListView.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
                ListView.SetId(ids);
                if (League.GameConfig.DetailedList)
                {
                    ListView.AddBadge(colors);
                    ListView.AddBadgeTextColor(tierColors);
                }
                else
                {
                    ListView.TextColor = textColors;
                    ListView.FontAttributes = fontAttributes;
                }
                ListView.HeaderBackgroundColor = Controller.GetSecondaryColor(team);
                ListView.HeaderTextColor = Color.White;
                ListView.LongPress = LongPressPostDraft;
                // A tap here does the same as a long press and opens the player card.
                ListView.Press = LongPressPostDraft;
                ListView.SetInformations(new List<string> { "", "Rank", "Name", "Position", "Type", "Overall", "Potential" });
                ListView.Build();

                ListView.AddHeaderClick(() => ListView.OrderBy(Order.Number, 1), 1);

                ListView.AddHeaderClick(() => ListView.OrderBy(Order.ShortName, 2), 2);

                ListView.AddHeaderClick(() => ListView.OrderBy(Order.Text, 3), 3);

                ListView.AddHeaderClick(() => ListView.OrderBy(Order.Text, 4), 4);

                ListView.AddHeaderClick(() => ListView.OrderBy(Order.Number, 5), 5);

                ListView.AddHeaderClick(() => ListView.OrderBy(Order.Potential, 6), 6);

                listContainer.Children.Add(ListView);
            }
        }

        /// <summary>
        /// Entry-draft long press: the 1-based "#" value minus one gives the index into Ids, and
        /// the rookie card for that id is opened.
        /// </summary>
        private void LongPress(object o)
        {
            int ap = Convert.ToInt32(((IOnClick)o).Text) - 1;

            Controller.Push(new RookieCard(League.GetRookie(ListView.GetId(ap))), true);
        }

        /// <summary>
        /// Fantasy rows carry a 0-based number, so no offset is applied before the lookup.
        /// </summary>
        private void LongPressFantasyDraft(object o)
        {
            int ap = Convert.ToInt32(((IOnClick)o).Text);

            Controller.Push(new PlayerCard(League.GetPlayer(ListView.GetId(ap), true), true), true);
        }

        /// <summary>
        /// On each appearance the entry draft rebuilds the pick strip from DraftPickList and
        /// refreshes the current pick, or, off draft day, pops the page and shows an error. The
        /// other modes apply their filter only on the first appearance.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!ExpansionDraft && !IsFantasyDraft)
            {
                if (League.Today.Draft)
                {
                    ResetDraftItem();
                    SetCurrentPick();
                }
                else
                {
                    Controller.Pop();
                    PopupNavigation.Instance.PushAsync(new Notification("Draft is only available on June 24th", NotificationType.Error));
                }
            }
            else
            {
                if (!OnAppearingDone)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Hides rows whose first column is an empty string; it runs on the main
                        // thread after the page has appeared.
                        ListView.FilterBy(x => x.Text[0] != "");
                    });
                    OnAppearingDone = true;
                }
            }
        }

        /// <summary>
        /// Handles a tap on a candidate row; what it does depends on the mode. The entry draft
        /// drafts for the user after a confirmation, or offers to sim to the user's pick. The
        /// fantasy draft checks the player and then works the same way. The expansion draft toggles
        /// the player in the active team's slot and moves to the next team.
        /// </summary>
        async void ListView_ItemTapped(object o)
        {
            int ap = Convert.ToInt32(((IOnClick)o).Text);

            // Entry-draft row numbers start at 1 and the others at 0, so only the entry draft
            // subtracts one to reach the index in Ids.
            ap -= ExpansionDraft || IsFantasyDraft ? 0 : 1;

            int id = ListView.GetId(ap);

            if (!ExpansionDraft && !IsFantasyDraft)
            {
                Rookie rookie = League.GetRookie(id);
                // The pick being made now is the one whose Total equals the current Selection; if
                // none matches, a line of values about the selection and the pick lists is shown
                // through SetInformation and the tap does nothing.
                Pick pick = DraftPickList.FirstOrDefault(x => x.Total == TheDraft.Selection);
                if (pick == null)
                {
                    Controller.SetInformation(TheDraft.Selection + " " + DraftPickList.Count(x => x.Total >= TheDraft.Selection) + " " + League.Year + " " + DraftPickList.Count(x => x.Total == TheDraft.Selection) + " " + League.Today.Date.ToShortDateString() + " " + Model.League.PickList.Where(x => x.Year == Model.League.Year + 1 && x.Total == TheDraft.Selection)?.ToString());
                    return;
                }
                if (pick.Owner == UserTeam.ID)
                {
                    string title = "Are you sure?";
                    string body = "Do you really want to select " + rookie.FirstName + " " + rookie.LastName + "?";
                    List<CustomButton> buttons = LayoutFactory.GetButtons(new List<string> { "SELECT", "DISMISS" }, new List<bool> { false, true });
                    buttons[0].OnClick = async () =>
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                        // Select records the rookie for the user, and Next moves the draft on
                        // before the strip, the prospect list and the label are refreshed.
                        TheDraft.Select(UserTeam, rookie);
                        TheDraft.Next();
                        UpdateDraftItem();
                        UpdateProspectList();
                        SetCurrentPick();
                    };

                    buttons[1].OnClick = async () =>
                    {
                        PopupNavigation.Instance.PopAllAsync();
                    };

                    await PopupNavigation.Instance.PushAsync(new Notifications.Alert(Model.League.UserTeam, title, body, buttons));
                }
                else
                {
                    string title = "Warning!";
                    string body = "It's not your turn to pick! Do you want to sim to your next pick?";
                    List<CustomButton> buttons = LayoutFactory.GetButtons(new List<string> { "SIM TO USER PICK", "DISMISS" }, new List<bool> { false, true });
                    buttons[0].OnClick = async () =>
                    {
                        // Sims until the user's next pick comes up, or to the end if the user has
                        // no pick left, and then closes the alert.
                        BtnUser_Clicked();
                        await PopupNavigation.Instance.PopAllAsync();
                    };

                    buttons[1].OnClick = async () =>
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                    };

                    await PopupNavigation.Instance.PushAsync(new Notifications.Alert(Model.League.UserTeam, title, body, buttons));
                }
            }
            else
            {
                if (IsFantasyDraft)
                {
                    Player player = League.GetPlayer(id, true);

                    // Runs the same verification as the expansion draft; any response other than
                    // Ok shows its message as an error and nothing is selected.
                    Response resp = Verification.CheckExpansionDraft(Selected, player);

                    if (resp == Response.Ok)
                    {
                        // Only the team FantasyDraft reports as selecting may pick; otherwise the
                        // user is offered a sim to their own turn.
                        if (FantasyDraft.SelectingTeam.ID == UserTeam.ID)
                        {
                            string title = "Are you sure?";
                            string body = "Do you really want to select " + player.FirstName + " " + player.LastName + "?";
                            List<CustomButton> buttons = LayoutFactory.GetButtons(new List<string> { "SELECT", "DISMISS" }, new List<bool> { false, true });
                            buttons[0].OnClick = async () =>
                            {
                                await PopupNavigation.Instance.PopAllAsync();
                                FantasyDraft.Select(UserTeam, player);
                                UpdateFantasyDraftItem();
                                UpdateFantasyDraftList();
                                SetCurrentFantasyPick();
                                SetFantasyDraftTeamInformations();
                            };

                            buttons[1].OnClick = async () =>
                            {
                                PopupNavigation.Instance.PopAllAsync();
                            };

                            await PopupNavigation.Instance.PushAsync(new Notifications.Alert(Model.League.UserTeam, title, body, buttons));
                        }
                        else
                        {
                            string title = "Warning!";
                            string body = "It's not your turn to pick! Do you want to sim to your next pick?";
                            List<CustomButton> buttons = LayoutFactory.GetButtons(new List<string> { "SIM TO USER PICK", "DISMISS" }, new List<bool> { false, true });
                            buttons[0].OnClick = async () =>
                            {
                                BtnUser3_Clicked();
                                await PopupNavigation.Instance.PopAllAsync();
                            };

                            buttons[1].OnClick = async () =>
                            {
                                await PopupNavigation.Instance.PopAllAsync();
                            };

                            await PopupNavigation.Instance.PushAsync(new Notifications.Alert(Model.League.UserTeam, title, body, buttons));
                        }
                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync(new Notification(Controller.GetMessage(resp), NotificationType.Error));
                    }
                }
                else
                {
                    Player player = League.GetPlayer(id, true);

                    // Removing a player already chosen needs no check, so the verification runs
                    // only when the player is being added.
                    Response resp = Response.Ok;

                    if (!Selected.Contains(player))
                    {
                        resp = Verification.CheckExpansionDraft(Selected, player);
                    }

                    if (resp == Response.Ok)
                    {
                        // Active team's position in Teams; Selected and DraftItems use the same
                        // index.
                        int index = Teams.IndexOf(DraftActiveTeam);

                        bool isRemove = false;
                        // Tapping the chosen player again clears the slot, empties its card and
                        // unmarks the row, and the active team stays the same.
                        if (Selected.Contains(player))
                        {
                            Selected[index] = null;
                            DraftItems[index].Update(null, 1);
                            isRemove = true;
                            int dlId = ListView.Ids.IndexOf(player.ID);
                            if (dlId >= 0)
                            {
                                ListView.UnSelect(dlId);
                            }
                        }
                        else
                        {
                            Selected[index] = player;
                            DraftItems[index].Update(player, 1);
                        }

                        if (!isRemove)
                        {
                            // The strip is scrolled to the card just filled, except for the last
                            // two teams; on Android the scroll starts without being awaited.
                            if (index <= Teams.Count - 3)
                            {
                                if (Device.RuntimePlatform == "Android")
                                {
                                    svSelection.ScrollToAsync(DraftItems[index].X, 0, true);
                                }
                                else
                                {
                                    await svSelection.ScrollToAsync(DraftItems[index].X, 0, true);
                                }
                            }

                            // After a choice the next team in Teams becomes active, going from the
                            // last back to the first.
                            SetActiveTeam(Teams[GetNextIndex(true)]);
                        }



                        lblCurrentPick.Text =   Selected.Where(x => x != null && x.Position == Position.LW).Count() + "LW - " +
                                                Selected.Where(x => x != null && x.Position == Position.C).Count() + "C - " +
                                                Selected.Where(x => x != null && x.Position == Position.RW).Count() + "RW - " +
                                                Selected.Where(x => x != null && x.Position == Position.D).Count() + "D - " +
                                                Selected.Where(x => x != null && x.Position == Position.G).Count() + "G" +
                                                (League.GameConfig.SalaryCap ? " | " + 
                                                Conv.ToString(UserTeam.LineUp.SalaryEstimation(Selected.ToList())) + "/" + 
                                                Conv.ToString(Model.League.SalaryCap): ""); 
                        // When no slot is null every team has given a player, so the pick buttons
                        // hide, btnAction becomes EXIT and the user team's draft results take the
                        // table's place.
                        if (Selected.Where(x => x == null).Count() == 0)
                        {
                            btnSimPick.IsVisible = false;
                            btnUser.IsVisible = false;
                            btnAction.Text = "EXIT";
                            DraftDone = true;

                            if (!IsFantasyDraft)
                            {
                                SetDraftResult(UserTeam);
                            }
                        }
                        else
                        {
                            btnSimPick.IsVisible = true;
                            btnUser.IsVisible = true;
                            DraftDone = false;
                            btnSimPick.Text = DraftActiveTeam.City.ToUpper();
                        }

                        Device.BeginInvokeOnMainThread(() => ListView.Refresh());
                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync(new Notification(Controller.GetMessage(resp), NotificationType.Error));
                    }
                }
            }
        }

        /// <summary>
        /// Entry-draft button: once the draft is done it exits; otherwise it sims one pick and
        /// refreshes the strip, the prospects and the label.
        /// </summary>
        private void BtnSimDraft_Clicked()
        {
            if (DraftDone)
            {
                ExitAction();
            }
            else
            {
                SimPick();
                UpdateDraftItem();
                UpdateProspectList();
                SetCurrentPick();
            }
        }

        /// <summary>
        /// Sims the rest of the fantasy draft behind a waiting popup, then clears and hides the
        /// table and switches to exit.
        /// </summary>
        private async void BtnSimDraft3_Clicked()
        {
            lock (_lockObject)
            {
                if (IsRunning)
                    return;
                IsRunning = true;
            }

            await PopupNavigation.Instance.PushAsync(new WaitingNotification(""));

            FantasyDraft.Sim();

            await PopupNavigation.Instance.PopAsync();

            ListView.RowItems.Clear();
            ListView.IsVisible = false;
            UpdateFantasyDraftItem();
            SetCurrentFantasyPick();
            SetExit();

            IsRunning = false;
        }

        /// <summary>
        /// Expansion next-team button, or exit once every slot is filled.
        /// </summary>
        private void BtnSimDraft2_Clicked()
        {
            if (DraftDone)
            {
                ExitAction();
            }
            else
            {
                SetActiveTeam(Teams[GetNextIndex(true)]);
            }
        }

        /// <summary>
        /// Expansion middle button: opens the team picker on the main thread, or exits when the
        /// draft is done.
        /// </summary>
        private void BtnRound2_Clicked()
        {
            if (DraftDone)
            {
                ExitAction();
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    picker.IsEnabled = true;
                    picker.Focus();
                });
            }
        }

        /// <summary>
        /// Index in Teams of the team after (plus) or before the active one, wrapping at both ends:
        /// with 3 teams, next of index 2 is 0 and previous of index 0 is 2.
        /// </summary>
        private int GetNextIndex(bool plus)
        {
            if (plus)
            {
                int ni = Teams.IndexOf(DraftActiveTeam);
                int ni2 = 0;
                if (ni < Teams.Count - 1)
                {
                    ni2 = ni + 1;
                }
                return ni2;
            }

            int index = Teams.IndexOf(DraftActiveTeam);
            int nindex = Teams.Count - 1;
            if (index > 0)
            {
                nindex = index - 1;
            }
            return nindex;
        }

        /// <summary>
        /// Entry-draft button that opens the Cancel/Sim Round/Sim Draft picker, or exits when the
        /// draft is done.
        /// </summary>
        private void BtnRound_Clicked()
        {
            if (DraftDone)
            {
                ExitAction();
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    picker.IsEnabled = true;
                    picker.Focus();
                });
            }
        }

        /// <summary>
        /// Sims one fantasy round; when FantasyDraft is already over it exits instead. If the round
        /// ends the draft, the table is cleared and exit mode is set; otherwise drafted players
        /// leave the table.
        /// </summary>
        private void BtnRound3_Clicked()
        {
            lock (_lockObject)
            {
                if (IsRunning)
                    return;
                IsRunning = true;
            }

            if (FantasyDraft.Ended)
            {
                ExitAction();
            }
            else
            {
                FantasyDraft.SimRound();
                UpdateFantasyDraftItem();
                SetCurrentFantasyPick();

                if (FantasyDraft.Ended)
                {
                    ListView.RowItems.Clear();
                    SetExit();
                }
                else
                {
                    UpdateFantasyDraftList();
                }
            }

            IsRunning = false;
        }

        /// <summary>
        /// If any pick is left: with a user pick still to come, SimDraft stops at it; with none,
        /// the whole draft is simulated. The prospect list, the strip and the label are refreshed
        /// behind a waiting popup.
        /// </summary>
        private async void BtnUser_Clicked()
        {
            await PopupNavigation.Instance.PushAsync(new WaitingNotification("Please wait..."));
            if (DraftPickList.Count(x => x.Total >= TheDraft.Selection) > 0)
            {
                if (DraftPickList.Count(x => x.Owner == UserTeam.ID && x.Total >= TheDraft.Selection) > 0)
                {
                    SimDraft();
                }
                else
                {
                    TheDraft.SimAll();
                }
                Controller.SetInformation("Round: " + TheDraft.Round + " Pick: " + TheDraft.Pick + " Selection: " + TheDraft.Selection);
                UpdateProspectList();
                UpdateDraftItem();
                SetCurrentPick();
            }
            await PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Expansion previous-team button, or exit once every slot is filled.
        /// </summary>
        private void BtnUser2_Clicked()
        {
            if (DraftDone)
            {
                ExitAction();
            }
            else
            {
                SetActiveTeam(Teams[GetNextIndex(false)]);
            }
        }

        /// <summary>
        /// Sims until it is the user's turn in the fantasy draft, then refreshes the label, the
        /// cards and the list, or switches to exit if the draft ended on the way.
        /// </summary>
        private async void BtnUser3_Clicked()
        {
            lock (_lockObject)
            {
                if (IsRunning)
                    return;
                IsRunning = true;
            }

            await PopupNavigation.Instance.PushAsync(new WaitingNotification("Please wait..."));
            FantasyDraft.SimToTeam(UserTeam);
            SetFantasyDraftTeamInformations();
            UpdateFantasyDraftItem();
            SetCurrentFantasyPick();
            if (FantasyDraft.Ended)
            {
                ListView.RowItems.Clear();
                SetExit();
            }
            else
            {
                UpdateFantasyDraftList();
            }
            await PopupNavigation.Instance.PopAsync();
            IsRunning = false;
        }

        private void SetFantasyDraftTeamInformations()
        {
            lblCurrentPick.Text =   UserTeam.SkaterList.Where(x => x.Position == Position.LW && !x.AutoGenerated).Count() + "LW | " +
                                    UserTeam.SkaterList.Where(x => x.Position == Position.C && !x.AutoGenerated).Count() + "C | " +
                                    UserTeam.SkaterList.Where(x => x.Position == Position.RW && !x.AutoGenerated).Count() + "RW | " +
                                    UserTeam.SkaterList.Where(x => x.Position == Position.D && !x.AutoGenerated).Count() + "D | " +
                                    UserTeam.GoalieList.Where(x => x.Position == Position.G && !x.AutoGenerated).Count() + "G" +
                                    (League.GameConfig.SalaryCap ? " | " + 
                                    Conv.ToString(UserTeam.CapSpend) + "/" + 
                                    Conv.ToString(Model.League.SalaryCap): ""); 
        }

        /// <summary>
        /// Sims one selection, then calls itself for as long as a pick is left and the pick at the
        /// new Selection - 1 belongs to another team, so it stops with the user on the clock or at
        /// the end. With Selection 5 after a sim, it checks DraftPickList[4].
        /// </summary>
        public void SimDraft()
        {
            TheDraft.Sim();

            if (TheDraft.Selection - 1 < DraftPickList.Count && DraftPickList[TheDraft.Selection - 1].Owner != UserTeam.ID)
            {
                SimDraft();
            }

            Controller.SetInformation("Round: " + TheDraft.Round + " Pick: " + TheDraft.Pick + " Selection: " + TheDraft.Selection);
        }

        /// <summary>
        /// In round 7 it sims the whole rest of the draft; in an earlier round it sims one pick at
        /// a time, calling itself until the Round value changes.
        /// </summary>
        private void SimRound()
        {
            if (TheDraft.Round == 7)
            {
                TheDraft.SimAll();
            }
            else
            {
                int r = TheDraft.Round;

                TheDraft.Sim();

                if (r == TheDraft.Round || r == 7)
                {
                    SimRound();
                }
            }
            Controller.SetInformation("Round: " + TheDraft.Round + " Pick: " + TheDraft.Pick);
        }

        /// <summary>
        /// Sims one pick only while Selection still points inside DraftPickList.
        /// </summary>
        private void SimPick()
        {
            if (TheDraft.Selection - 1 < DraftPickList.Count)
            {
                TheDraft.Sim();
            }
            Controller.SetInformation("Round: " + TheDraft.Round + " Pick: " + TheDraft.Pick);
        }

        /// <summary>
        /// Drops rows whose id is no longer among this year's eligible rookies, then re-stripes the
        /// rows left so colors alternate again, refreshes on the main thread and rebuilds the
        /// controller grid.
        /// </summary>
        public void UpdateProspectList()
        {
            List<int> remove = new List<int>();

            foreach (int id in ListView.Ids)
            {
                if (League.RookieList.Where(x => x.DraftEligibility == League.Year).Where(x => x.ID == id).Count() == 0)
                {
                    remove.Add(id);
                }
            }

            // Ids stay in build order, so a row's "#" keeps giving its id through GetId; only the
            // drafted rows leave the list.
            foreach (int id in remove)
            {
                ListView.RowItems.Remove(ListView.GetRow(id));
            }

            int i = 0;

            foreach (RowItem item in ListView.RowItems)
            {
                item.UpdateBackgroundColor(i % 2 == 0 ? Controller.Theme.RowColor : Controller.Theme.AlternateRowColor);
                i++;
            }

            Device.BeginInvokeOnMainThread(() => ListView.Refresh());

            SetGameController();
        }

        /// <summary>
        /// Drops rows of players no longer in the FantasyDraft pool, re-stripes the remaining rows
        /// and refreshes the table right away; the controller grid is rebuilt too.
        /// </summary>
        public void UpdateFantasyDraftList()
        {
            List<int> remove = new List<int>();

            foreach (int id in ListView.Ids)
            {
                if (FantasyDraft.Players.Where(x => x.ID == id).Count() == 0)
                {
                    remove.Add(id);
                }
            }

            // As in the entry draft list, Ids stay in build order; rows already gone are skipped.
            foreach (int id in remove)
            {
                ListView.RowItems.Remove(ListView.GetRow(id));
            }

            int i = 0;

            foreach (RowItem item in ListView.RowItems)
            {
                item.UpdateBackgroundColor(i % 2 == 0 ? Controller.Theme.RowColor : Controller.Theme.AlternateRowColor);
                i++;
            }

            ListView.Refresh();

            SetGameController();
        }

        /// <summary>
        /// Fills each user card with TheDraft.RookieList[Total - 1] once that many selections have
        /// been made; a card whose pick is still ahead stays as it is.
        /// </summary>
        public void UpdateDraftItem()
        {
            foreach (DraftItem item in DraftItems)
            {
                int index = item.Pick.Total - 1;
                if (TheDraft.RookieList.Count > index)
                {
                    item.Update(TheDraft.RookieList[index], 0);
                }
            }
        }

        /// <summary>
        /// Puts the user's selected players on the numbered cards in the order
        /// FantasyDraft.Selected lists them; players past the card count are not shown.
        /// </summary>
        public void UpdateFantasyDraftItem()
        {
            List<Player> selection = FantasyDraft.Selected.Where(x => x.TeamID == UserTeam.ID).ToList();
            int i = 0;
            foreach (Player sel in selection)
            {
                if (i < DraftItems.Count)
                {
                    DraftItems[i].Update(sel, 2);
                    i++;
                }
            }
        }

        /// <summary>
        /// Rebuilds the strip from the current DraftPickList ownership, so picks traded in or out
        /// show up; cards for picks already made get their rookie before Build. Once the draft is
        /// done the strip is left empty.
        /// </summary>
        public void ResetDraftItem()
        {
            pickLayout.Children.Clear();
            DraftItems = new List<DraftItem>();
            if (!DraftDone)
            {
                foreach (Pick pick in DraftPickList.Where(x => x.Owner == UserTeam.ID).OrderBy(x => x.Total))
                {
                    DraftItem item = new DraftItem(UserTeam, pick);
                    if (pick.Total <= TheDraft.RookieList.Count())
                    {
                        item.Rookie = TheDraft.RookieList[pick.Total - 1];
                    }
                    item.Build();
                    DraftItems.Add(item);
                    pickLayout.Children.Add(item);
                }
            }
        }

        /// <summary>
        /// With picks still existing for next year and Selection within DraftPickList, it shows
        /// round, pick and selection with the owner's logo, and highlights the bar when the user
        /// owns the pick. Otherwise it shows that the draft is over and calls SetExit.
        /// </summary>
        public void SetCurrentPick()
        {
            if (Model.League.PickList.Where(x => x.Year == Model.League.Year + 1).Count() > 0 && TheDraft.Selection <= DraftPickList.Count)
            {
                lblCurrentPick.Text = "Current Pick: Round " + TheDraft.Round + " Pick " + TheDraft.Pick + " (" + TheDraft.Selection + ")";
                imgCurrentPick.Source = Controller.GetTeamLogo(Model.League.GetTeam(DraftPickList[TheDraft.Selection - 1].Owner), ImageSize.Small);

                // Highlights the bar in amber when the user is on the clock; the label text color
                // is then derived from whichever background was set.
                if (DraftPickList[TheDraft.Selection - 1].Owner == UserTeam.ID)
                {
                    stkCurrentPick.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFB300");
                }
                else
                {
                    stkCurrentPick.BackgroundColor = Theme.ContentColor;
                }

                lblCurrentPick.TextColor = Controller.GetTextColor(stkCurrentPick.BackgroundColor);
            }
            else
            {
                lblCurrentPick.Text = "The draft is over.";
                imgCurrentPick.Source = "";
                stkCurrentPick.BackgroundColor = Theme.ContentColor;
                lblCurrentPick.TextColor = Controller.GetTextColor(stkCurrentPick.BackgroundColor);
                SetExit();
            }
        }

        /// <summary>
        /// Fantasy counterpart: highlights the bar when the user team is selecting, or shows the
        /// end state and calls SetExit.
        /// </summary>
        public void SetCurrentFantasyPick()
        {
            if (!FantasyDraft.Ended)
            {
                if (FantasyDraft.SelectingTeam.ID == UserTeam.ID)
                {
                    stkCurrentPick.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFB300");
                }
                else
                {
                    stkCurrentPick.BackgroundColor = Theme.ContentColor;
                }
                lblCurrentPick.TextColor = Controller.GetTextColor(stkCurrentPick.BackgroundColor);
                SetFantasyDraftTeamInformations();
            }
            else
            {
                lblCurrentPick.Text = "The draft is over.";
                imgCurrentPick.Source = "";
                stkCurrentPick.BackgroundColor = Theme.ContentColor;
                lblCurrentPick.TextColor = Controller.GetTextColor(stkCurrentPick.BackgroundColor);
                SetExit();
            }
        }

        /// <summary>
        /// Puts the page in finished state: only btnSimPick remains, labeled EXIT, and gets
        /// controller focus; each mode routes that button to ExitAction once done. Outside fantasy
        /// mode the table is replaced by the user team's draft results.
        /// </summary>
        private void SetExit()
        {
            btnAction.IsVisible = false;
            btnUser.IsVisible = false;
            DraftDone = true;
            btnSimPick.Text = "EXIT";
            GameControllerArray.SetActive(btnSimPick);
            if (!IsFantasyDraft)
            {
                SetDraftResult(UserTeam);
            }
        }

        /// <summary>
        /// Buttons use the active team's primary color over the item color, and their text color is
        /// derived from that background.
        /// </summary>
        public override void SetColors()
        {
            layout.BackgroundColor = Theme.ContentColor;
            btnSimPick.BackgroundColor = Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ItemColor);
            btnAction.BackgroundColor = Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ItemColor);
            btnUser.BackgroundColor = Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ItemColor);
            btnSimPick.TextColor = Controller.GetTextColor(btnSimPick.BackgroundColor);
            btnAction.TextColor = Controller.GetTextColor(btnAction.BackgroundColor);
            btnUser.TextColor = Controller.GetTextColor(btnUser.BackgroundColor);
            lblCurrentPick.TextColor = Theme.MainTextColor;
            stkBottom.BackgroundColor = Theme.ItemColor;
            svSelection.BackgroundColor = Theme.ItemColor;
        }

        /// <summary>
        /// The title names the mode, or next year's number for the entry draft.
        /// </summary>
        public override void SetText()
        {

            if (ExpansionDraft)
            {
                Title = "Expansion Draft";
            }
            else if (IsFantasyDraft)
            {
                Title = "Fantasy Draft";
            }
            else
            {
                Title = (Model.League.Year + 1) + " Draft";
            }

            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {

        }

        /// <summary>
        /// Only the entry draft has the third "Other" tab, which opens the Trade/Depth Chart picker
        /// until the draft is done; tab 1 opens the results page of the current mode.
        /// </summary>
        public override void SetGestures()
        {
            if (!IsFantasyDraft && !ExpansionDraft)
            {
                bottomNav.SetOnClick(2, () =>
                {
                    if (!DraftDone)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            pickerThirdPage.IsEnabled = true;
                            pickerThirdPage.Focus();
                        });
                    }
                });
            }

            bottomNav.SetOnClick(1, () =>
            {
                if (IsFantasyDraft)
                {
                    Controller.Push(new DraftResultList(FantasyDraft), true);
                    return;
                }
                else if (ExpansionDraft)
                {
                    Controller.Push(new DraftResultList(Teams, Selected), true);
                    return;
                }

                Controller.Push(new DraftResultList(TheDraft, DraftPickList), true);
            });

        }

        /// <summary>
        /// Leaves the page in the way that fits the mode. A finished expansion draft is applied
        /// with SetExpansionTeam; unfinished it only offers to leave for the main menu. The fantasy
        /// draft offers to simulate the rest before leaving. The entry draft warns that leaving
        /// simulates the rest. Each way of leaving that goes to Office or Calendar also restores
        /// the side bar, hides the Draft menu entry and clears the exit action.
        /// </summary>
        private void ExitAction()
        {
            if (ExpansionDraft)
            {
                if (DraftDone)
                {
                    League.SetExpansionTeam(Selected);
                    if (FromOffice)
                    {
                        Controller.ForcePush(new Office(), false);
                    }
                    else
                    {
                        Controller.ForcePush(new Calendar(), false);
                    }
                    Controller.App.SetAllVisible();
                    Controller.SetSideBar();
                    Controller.App.SetInvisible(new System.Collections.Generic.List<string> { "Draft" });
                    Controller.App.SetExitAction(null);
                }
                else
                {
                    var options = LayoutFactory.GetButtons(new List<string> { "EXIT", "CANCEL" }, new List<bool> { false, true });

                    options[0].OnClick = async () =>
                    {
                        // Leaves without applying the expansion picks: pops to the root page and
                        // shows the main menu.
                        await Controller.App.NavigationPage.PopToRootAsync();
                        Controller.App.SetMainMenu();
                        await PopupNavigation.Instance.PopAsync();
                    };

                    options[1].OnClick = async () =>
                    {
                        await PopupNavigation.Instance.PopAsync();
                    };

                    PopupNavigation.Instance.PushAsync(new Alert(UserTeam, "Exit", "What would you like to do?", options, true, false));
                }
            }
            else if (IsFantasyDraft)
            {
                if (!FantasyDraft.Ended)
                {
                    var options = LayoutFactory.GetButtons(new List<string> { "SIMULATE", "EXIT", "CANCEL" }, new List<bool> { false, false, true });

                    options[0].OnClick = async () =>
                    {
                        // Finishes the fantasy draft by simulation and restores the controller's
                        // user team before leaving.
                        FantasyDraft.Sim();
                        Controller.UserTeam = League.UserTeam;
                        await PopupNavigation.Instance.PopAsync();
                        if (FromOffice)
                        {
                            Controller.ForcePush(new Office(), false);
                        }
                        else
                        {
                            Controller.ForcePush(new Calendar(), false);
                        }
                        Controller.App.SetAllVisible();
                        Controller.SetSideBar();
                        Controller.App.SetInvisible(new System.Collections.Generic.List<string> { "Draft" });
                        Controller.App.SetExitAction(null);
                    };

                    options[1].OnClick = async () =>
                    {
                        await Controller.App.NavigationPage.PopToRootAsync();
                        Controller.App.SetMainMenu();
                        await PopupNavigation.Instance.PopAsync();
                    };

                    options[2].OnClick = async () =>
                    {
                        await PopupNavigation.Instance.PopAsync();
                    };

                    PopupNavigation.Instance.PushAsync(new Alert(UserTeam, "Exit", "What would you like to do?", options));
                }
                else
                {
                    Controller.UserTeam = League.UserTeam;
                    if (FromOffice)
                    {
                        Controller.ForcePush(new Office(), false);
                    }
                    else
                    {
                        Controller.ForcePush(new Calendar(), false);
                    }
                    Controller.App.SetAllVisible();
                    Controller.SetSideBar();
                    Controller.App.SetInvisible(new System.Collections.Generic.List<string> { "Draft" });
                    Controller.App.SetExitAction(null);
                }
            }
            else
            {
                if (!DraftDone)
                {
                    var options = LayoutFactory.GetButtons(new List<string> { "EXIT", "CANCEL" }, new List<bool> { false, true });

                    options[0].OnClick = async () =>
                    {
                        // Simulates the rest of the entry draft before leaving, as the warning
                        // text says.
                        TheDraft.SimAll();
                        await PopupNavigation.Instance.PopAsync();
                        if (FromOffice)
                        {
                            Controller.ForcePush(new Office(), false);
                        }
                        else
                        {
                            Controller.ForcePush(new Calendar(), false);
                        }
                        Controller.App.SetAllVisible();
                        Controller.SetSideBar();
                        Controller.App.SetInvisible(new System.Collections.Generic.List<string> { "Draft" });
                        Controller.App.SetExitAction(null);
                    };

                    options[1].OnClick = async () =>
                    {
                        await PopupNavigation.Instance.PopAsync();
                    };

                    PopupNavigation.Instance.PushAsync(new Alert(UserTeam, "Warning", "If you exit, the draft will be simulated", options));
                }
                else
                {
                    if (FromOffice)
                    {
                        Controller.ForcePush(new Office(), false);
                    }
                    else
                    {
                        Controller.ForcePush(new Calendar(), false);
                    }
                    Controller.App.SetAllVisible();
                    Controller.SetSideBar();
                    Controller.App.SetInvisible(new System.Collections.Generic.List<string> { "Draft" });
                    Controller.App.SetExitAction(null);
                }
            }
        }

        /// <summary>
        /// This page adds no toolbar items.
        /// </summary>
        public override void SetToolbar() { }
    }
}
