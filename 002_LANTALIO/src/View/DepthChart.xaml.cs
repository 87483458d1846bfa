using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DepthChart : HLMPage
    {
        #region Variable
        /// <summary>
        /// Index into Teams, which is sorted by city, so it matches the picker's SelectedIndex.
        /// </summary>
        int TeamIndex { get; set; }
        private Team Team { get; set; }
        private List<Team> Teams { get; set; }
        /// <summary>
        /// Veteran admits players with OnRoster set and Rookie admits players without it; the tap
        /// handlers never leave both false.
        /// </summary>
        private bool Veteran { get; set; }
        private bool Rookie { get; set; }
        #endregion Variable

        public DepthChart() : base(true)
        {
            InitializeComponent();
            // Both filters must be set before Constructor, because SetTeam reads them.
            Veteran = true;
            Rookie = true;
            SetGameController();
            Constructor();
            Render();
        }

        #region GameController
        private void SetGameController()
        {
            Trigger = (left) =>
            {
                badge.Tapped();
            };
            ButtonX = () =>
            {
                var lineup = GameControllerArray.Get();
                // This is an exact type match, so only a focused LineupCard gets the long-press
                // action.
                if (lineup != null && lineup.GetType() == typeof(LineupCard))
                    ((LineupCard)lineup).LongPressedEvent();
            };
            Shoulder = (left) =>
            {
                if (left)
                {
                    // This wraps around: with 30 teams, pressing left at index 0 goes to index 29,
                    // and pressing right at 29 goes to 0.
                    TeamIndex--;
                    if (TeamIndex < 0) 
                        TeamIndex = Teams.Count - 1;
                }
                else
                {
                    TeamIndex++;
                    if (TeamIndex >= Teams.Count) 
                        TeamIndex = 0;
                }
                // The picker is kept in step so that a later Picker_Unfocused reads the same team.
                picker.SelectedIndex = TeamIndex;
                SetTeam(Teams[TeamIndex]);
            };
            LeftThumbStick = (x, y) =>
            {
                // The stick's x value scrolls the horizontal view and its y value scrolls the
                // second view.
                LayoutFactory.ScrollViewScrollX(sv, svstk, x);
                LayoutFactory.ScrollViewScroll(sv2, svstk2, y);
            };
        }
        #endregion GameController

        private void Constructor()
        {
            List<string> cityNames = new List<string>();
            // Picker entries are added in this same order, so a picker index is a valid Teams
            // index.
            Teams = League.TeamList.OrderBy(x=>x.CityName).ToList();
            foreach (var team in Teams)
            {
                cityNames.Add(team.CityName);
            }
            picker.ItemsSource = cityNames;

            bdVeteran.SetTouchEnabled(Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ContentColor));
            bdRookie.SetTouchEnabled(Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ContentColor));

            bdVeteran.SetActive(Veteran);
            bdRookie.SetActive(Rookie);

            // The toggles are labelled with the abbreviations of the first two leagues, so at
            // least two leagues must exist.
            bdVeteran.Text = League.Leagues[0].Abbreviation;
            bdRookie.Text = League.Leagues[1].Abbreviation;

            TeamIndex = Teams.IndexOf(UserTeam);
            picker.SelectedIndex = TeamIndex;
            SetTeam(UserTeam);
        }

        private void SetTeam(Team team)
        {
            // The grid is cleared first so that repeated calls replace the rows instead of
            // stacking them; the header row is badge, Veteran, Rookie.
            GameControllerArray.ClearRows();
            GameControllerArray.AddRow(new List<IGameController>() { badge, bdVeteran, bdRookie });
            GameControllerArray.SetActive(badge);
            Team = team;
            badge.Text = Team.CityName;
            lblLW.BackgroundColor = Controller.GetSecondaryColor(Team);
            lblC.BackgroundColor = Controller.GetSecondaryColor(Team);
            lblRW.BackgroundColor = Controller.GetSecondaryColor(Team);
            lblLD.BackgroundColor = Controller.GetSecondaryColor(Team);
            lblRD.BackgroundColor = Controller.GetSecondaryColor(Team);
            lblG.BackgroundColor = Controller.GetSecondaryColor(Team);

            lblLW.TextColor = Controller.GetTextColor(lblLW.BackgroundColor);
            lblC.TextColor = Controller.GetTextColor(lblC.BackgroundColor);
            lblRW.TextColor = Controller.GetTextColor(lblRW.BackgroundColor);
            lblLD.TextColor = Controller.GetTextColor(lblLD.BackgroundColor);
            lblRD.TextColor = Controller.GetTextColor(lblRD.BackgroundColor);
            lblG.TextColor = Controller.GetTextColor(lblG.BackgroundColor);

            // Holds one row per depth rank, with fixed slots 0 to 5 for LW, C, RW, LD, RD and G.
            var rows = new List<List<IGameController>>();
            SetPosition(Position.LW, stkLW, Handed.L, rows);
            SetPosition(Position.C, stkC, Handed.L, rows);
            SetPosition(Position.RW, stkRW, Handed.L, rows);
            // Defense is queried twice and split by handedness into the left and right columns.
            SetPosition(Position.D, stkLD, Handed.L, rows);
            SetPosition(Position.D, stkRD, Handed.R, rows);
            SetPosition(Position.G, stkG, Handed.L, rows);

            // Dropping the nulls compacts each row: a rank with only an LW and a G card becomes a
            // two-item row, so navigation skips empty columns.
            foreach (var row in rows)
            {
                row.RemoveAll(x=>x==null);
                GameControllerArray.AddRow(row);
            }
        }

        private void SetPosition(Position p, StackLayout layout, Handed h, List<List<IGameController>> lists)
        {
            // Removes the previous team's cards before adding new ones.
            layout.Children.Clear();
            int index = 0;
            if (p == Position.G)
                foreach (Goalie g in League.GoalieList.Where(x => !x.AutoGenerated && x.TeamID == Team.ID && ((Veteran && x.OnRoster) || (Rookie && !x.OnRoster))).OrderByDescending(x => x.Overall).ToList())
                {
                    var card = new LineupCard();
                    card.SetPlayer(g, 3);
                    card.HideLock();
                    layout.Children.Add(card);
                    // A row is created only when this position is the first to reach this depth;
                    // goalies always fill slot 5.
                    if (lists.Count <= index) lists.Add(new List<IGameController>() { null, null, null, null, null, null }); lists[index][5] = card;
                    index++;
                }
            else
            {
                var list = League.SkaterList.Where(x => !x.AutoGenerated && x.TeamID == Team.ID && x.Position == p && ((Veteran && x.OnRoster) || (Rookie && !x.OnRoster))).OrderByDescending(x => x.Overall).ToList();
                // Only defense is split by handedness; the forward and goalie columns ignore it.
                if (p == Position.D)
                    list = list.Where(x => x.Handed == h).ToList();
                foreach (var skater in list)
                {
                    var card = new LineupCard();
                    card.SetPlayer(skater, 3);
                    card.HideLock();
                    layout.Children.Add(card);
                    if (lists.Count <= index) lists.Add(new List<IGameController>() { null, null, null, null, null, null });
                    // Each card goes into its position's column in the row for its depth rank.
                    if (p == Position.LW) lists[index][0] = card;
                    else if (p == Position.C) lists[index][1] = card;
                    else if (p == Position.RW) lists[index][2] = card;
                    else if (p == Position.D && h == Handed.L) lists[index][3] = card;
                    else if (p == Position.D && h == Handed.R) lists[index][4] = card;
                    index++;
                }
            }
        }

        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ContentColor;
        }

        public override void SetText()
        {
            // The title is stored on the page before it is passed to Controller.
            Title = "Depth Chart";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
        }

        public override void SetUniqueGestures()
        {
            base.SetUniqueGestures();
            badge.Tapped = () =>
            {
                // The picker is enabled and focused on the main thread; choosing a team is handled
                // when it loses focus.
                Device.BeginInvokeOnMainThread(() =>
                {
                    picker.IsEnabled = true;
                    picker.Focus();
                });
            };
            bdVeteran.Tapped = () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // This reads the toggle's new state. If both filters would end up off, the
                    // toggle is switched back on, and no re-render is needed because the shown
                    // list is unchanged.
                    Veteran = bdVeteran.Active;
                    if (Veteran || Rookie)
                        SetTeam(Team);
                    else
                    {
                        bdVeteran.SetActive(true);
                        Veteran = true;
                    }
                });
            };
            bdRookie.Tapped = () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // This mirrors the Veteran handler so that at least one filter always stays
                    // on.
                    Rookie = bdRookie.Active;
                    if (Veteran || Rookie)
                        SetTeam(Team);
                    else
                    {
                        bdRookie.SetActive(true);
                        Rookie = true;
                    }
                });
            };

            picker.Unfocused += Picker_Unfocused;
        }

        private void Picker_Unfocused(object sender, FocusEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, and in that case the current team is
            // kept.
            int index = picker.SelectedIndex;
            if (index >= 0)
            {
                TeamIndex = index;
                SetTeam(Teams[index]);
            }
        }

        public override void SetToolbar()
        {
        }
    }
}
