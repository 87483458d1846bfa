/*
 * Builds the standings page: a badge row switches between division tables and one league table.
 * Tapping a badge stores its index in ViewMode, moves the active highlight to that badge and calls
 * Constructor. Constructor empties the layout and the list of tables, then picks the team list of
 * the active league. It adds one DataListView per non-empty division, or one for the whole league,
 * through AddList. Last, it rebuilds the controller navigation from the badges and the new tables.
 * Tapping a row opens that team's card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ImageSize = LANTALIO.Enumerable.ImageSize;

namespace LANTALIO.View
{
    /// <summary>
    /// Standings of the active league, by division (one table per division) or as one league
    /// table. A tap on a team opens its TeamCard.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeamStanding : HLMPage
    {
        private List<Badge> Badges { get; set; }
        /// <summary>
        /// 0 division tables, 1 league table; the badges follow this order.
        /// </summary>
        private int ViewMode { get; set; }
        private List<DataListView> Lists { get; set; }

        public TeamStanding() : base(true)
        {
            InitializeComponent();
            Render();

            Badges = LayoutFactory.SetBadgeList(new string[] { "DIVISION", "LEAGUE" }, Controller.GetPrimaryColor(ActiveTeam));
            for (int i = 0; i < Badges.Count; i++)
            {
                // This copy matters because a C# for loop shares i across iterations. Without it,
                // every tap closure would read i after the loop ended (2) and set an invalid mode.
                int mode = i;
                Badges[i].AddTouch(() =>
                {
                    ViewMode = mode;
                    for (int j = 0; j < Badges.Count; j++) Badges[j].SetActive(j == mode);
                    Constructor();
                });
                stkBadges.Children.Add(Badges[i]);
            }
            // The first badge is marked active to match ViewMode's default of 0.
            Badges[0].SetActive(true);

            Constructor();
        }

        private void Constructor()
        {
            // Both the layout and Lists are cleared because this method runs again on every badge
            // tap. Otherwise the old tables would stay on screen and stay in the navigation.
            xLayout.Children.Clear();
            Lists = new List<DataListView>();

            bool major = League.ActiveLeague == LeagueId.Major;
            List<Team> teams = major ? League.TeamList : League.MinorTeamList;

            if (ViewMode == 0)
            {
                // The major league uses the first entry's division names. A minor league uses the
                // second entry, and falls back to the first when only one exists.
                HLMCore.Model.LeagueInformation info = major || League.Leagues.Count < 2 ? League.Leagues[0] : League.Leagues[1];
                string[] names = new string[] { info.DivisionOne, info.DivisionTwo, info.DivisionThree, info.DivisionFour };
                for (int division = 0; division < 4; division++)
                {
                    List<Team> divisionTeams = League.Standings(teams.Where(x => x.Division == division).ToList(), StandingType.League);
                    // A division with no teams gets no header or table. A league using two
                    // divisions shows only two tables.
                    if (divisionTeams.Count == 0) continue;
                    xLayout.Children.Add(new Block() { Text = names[division] });
                    AddList(divisionTeams);
                }
            }
            else
            {
                // In league mode every team of the active league is ranked in a single table.
                AddList(League.Standings(teams, StandingType.League));
            }

            SetGameController();
        }

        /// <summary>
        /// One standings table. PointSystem 0 shows W/L/OTL; any other value splits overtime wins
        /// into their own column, with W holding regulation wins only, as the office does.
        /// </summary>
        private void AddList(List<Team> teams)
        {
            bool otw = League.GameConfig.PointSystem != 0;
            var data = new List<string[]>();
            var images = new List<string[]>();
            var ids = new List<int>();
            for (int i = 0; i < teams.Count; i++)
            {
                Team team = teams[i];
                var row = new List<string> { (i + 1).ToString(), " " + team.ShortCity, team.Stats.GamePlayed.ToString() };
                // For example, 30 wins with 4 in overtime shows W 26 and OTW 4.
                row.Add(otw ? (team.Stats.Win - team.Stats.OTW).ToString() : team.Stats.Win.ToString());
                row.Add(team.Stats.Loss.ToString());
                if (otw) row.Add(team.Stats.OTW.ToString());
                row.Add(team.Stats.OTL.ToString());
                row.Add(team.Stats.Points.ToString());
                data.Add(row.ToArray());

                // There is one image slot per column, all empty except the team column, which gets
                // the small logo.
                string[] image = new string[row.Count];
                for (int j = 0; j < image.Length; j++) image[j] = "";
                image[1] = Controller.GetTeamLogo(team, ImageSize.Small);
                images.Add(image);
                ids.Add(team.ID);
            }

            // The header must have as many columns as each row: 8 with the OTW column, 7 without.
            string[] header = otw ? new[] { "#", "TEAM", "GP", "W", "L", "OTW", "OTL", "P" } : new[] { "#", "TEAM", "GP", "W", "L", "OTL", "P" };
            int[] width = new int[header.Length];
            TextAlignment[] alignment = new TextAlignment[header.Length];
            for (int j = 0; j < header.Length; j++)
            {
                width[j] = Controller.GetListWidth(ListWidth.DoubleStat);
                alignment[j] = TextAlignment.Center;
            }
            // Every column gets the stat width and centred text, then the team column is switched
            // to the name width and left alignment.
            width[1] = Controller.GetListWidth(ListWidth.Name);
            alignment[1] = TextAlignment.Start;

            var listview = new DataListView(data, header, Theme.RowColor, Theme.AlternateRowColor);
            listview.Width = width;
            listview.TextAlignment = alignment;
            listview.AddImages(images);
            listview.SetId(ids);
            listview.HeaderBackgroundColor = Controller.GetSecondaryColor(ActiveTeam);
            listview.HeaderTextColor = Color.White;
            listview.SetIsBounceEnabled(false);
            // The rank column starts at 1, so 1 is taken off to get the row index.
            listview.Press = (o) =>
            {
                int index = Convert.ToInt32(((IOnClick)o).Text) - 1;
                // Ids were added in row order, so GetId(index) returns the pressed row's team. For
                // example, rank "3" gives index 2, which is the third team's id.
                Controller.Push(new TeamCard(League.GetTeam(listview.GetId(index))));
            };
            // A long press does the same as a tap.
            listview.LongPress = listview.Press;
            listview.Build();

            Lists.Add(listview);
            // Each table sits in its own horizontal ScrollView, so a table wider than the page
            // scrolls sideways.
            xLayout.Children.Add(new ScrollView() { Orientation = ScrollOrientation.Horizontal, Content = listview });
        }

        private void SetGameController()
        {
            // The rows are cleared first because Constructor calls this after each mode change.
            GameControllerArray.ClearRows();
            GameControllerArray.ScrollView = sv;
            LeftThumbStick = (x, y) => LayoutFactory.ScrollViewScroll(sv, xLayout, y);
            // The left shoulder runs the DIVISION badge's Tapped action and the right shoulder
            // runs LEAGUE's, if one is set.
            Shoulder = (left) => Badges[left ? 0 : 1].Tapped?.Invoke();
            // The badges form the first navigation row, and each table follows in display order.
            // SetActive(0, 0) starts on the DIVISION badge.
            GameControllerArray.AddRow(Badges.Cast<IGameController>().ToList());
            foreach (var list in Lists)
            {
                GameControllerArray.AddListview(list, false);
            }
            GameControllerArray.SetActive(0, 0);
        }

        public override void SetColors()
        {
            layout.BackgroundColor = Theme.ContentColor;
            xLayout.BackgroundColor = Theme.ContentColor;
        }

        public override void SetText()
        {
            Title = "Standings";
            Controller.SetTitle(Title);
        }

        /// <summary>
        /// This page has no images, gestures or toolbar items, so these overrides do nothing.
        /// </summary>
        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
        }

        public override void SetToolbar()
        {
        }
    }
}
