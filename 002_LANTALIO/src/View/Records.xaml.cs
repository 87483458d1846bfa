/*
 * Builds a records screen with two views that the bottom navigation switches between. The league
 * view shows cards of career leaders, and the season view lists single-season record holders. The
 * league view is rebuilt from the current filters every time a badge or picker changes them. The
 * filters are position, team, regular season versus playoffs, and active versus all-time.
 * BuildLeague asks GetSkaterRecord for each stat title, which goes to BuildSkaterList or
 * BuildGoalieList. Those merge retired and current players into rows of strings that are ranked,
 * cut to 50 and indexed by the constants below. BuildSeason fills the season view once, and
 * OnAppearing re-applies the icons it recorded.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Xamarin.Forms;
using Hockey_Legacy_2.Enumerable;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Enumerable;
using LANTALIO.Visual;
using System.Globalization;
using HLMCore.Model;
using static Hockey_Legacy_2.Model.League;
using Hockey_Legacy_2.Model;
using Device = Xamarin.Forms.Device;

namespace LANTALIO.View
{
    public partial class Records : HLMPage
    {
        /// <summary>
        /// Column positions in the skater rows from BuildSkaterList. Column 0 is the id, 1 the full
        /// name, 2 the position, then games, goals, assists, points, plus/minus and penalty
        /// minutes. The same positions are passed as lastIndex, the column a list is ranked by.
        /// </summary>
        const int
               GAMEPLAYED_INDEX = 3,
               GOAL_INDEX = 4,
               ASSIST_INDEX = 5,
               POINT_INDEX = 6,
               PLUSMINUS_INDEX = 7,
               PENALTYMINUTES_INDEX = 8;
        /// <summary>
        /// Column positions in the goalie rows from BuildGoalieList. Column 0 is the id, 1 the name
        /// and 2 games, then wins, goals-against average, save percentage and shutouts. The numbers
        /// overlap the skater constants, so which set applies depends only on which builder
        /// produced the row.
        /// </summary>
        const int
               WIN_INDEX = 3,
               GAA_INDEX = 4,
               SVS_INDEX = 5,
               SHUTOUT_INDEX = 6;

        /// <summary>
        /// Index into the position picker: 0 is all skaters, 1 forwards, 2 defensemen and 3
        /// goaltenders. Eligible and IsSkater read it.
        /// </summary>
        int SelectedPosition { get; set; }
        /// <summary>
        /// A team ID, or -1 for the whole league. Every stat filter treats -1 as "any team".
        /// </summary>
        int SelectedTeam { get; set; }
        /// <summary>
        /// True ranks regular-season stats and false ranks playoff stats. It picks both the record
        /// titles and the StatType that is summed.
        /// </summary>
        bool Season { get; set; }
        /// <summary>
        /// When true, retired players are left out of the rankings, so only current skaters and
        /// goalies are listed.
        /// </summary>
        bool Active { get; set; }
        List<Team> Teams { get; set; }
        /// <summary>
        /// Pairs of each season-record icon and its player, kept so OnAppearing can set the picture
        /// again. Entries may hold a null player when the lookup failed.
        /// </summary>
        List<(RoundImage, Player)> PlayerRecordsImages { get; set; }
        List<(RoundImage, Team)> TeamRecordsImages { get; set; }
        /// <summary>
        /// The filter fields must be set before BuildLeague runs, because it reads all of them. The
        /// season list is built once here and then hidden, so the league view shows first.
        /// </summary>
        public Records() : base(true)
        {
            InitializeComponent();
            bottomNav.AddPages("League", "Season");
            Render();

            SelectedPosition = 0;
            Season = true;
            Active = false;
            SelectedTeam = -1;
            List<string> teams = new List<string>();
            teams.Add("League");
            // The team picker lists "League" first, then team city names in alphabetical order.
            // The picker's Unfocused handler maps a chosen name back to an ID.
            Teams = TeamList.OrderBy(x => x.CityName).ToList();
            foreach(Team t in Teams)
            {
                teams.Add(t.CityName);
            }
            pickerTeam.ItemsSource = teams;
            pickerTeam.Unfocused += PickerTeam_Unfocused;

            // The order of these entries must match the SelectedPosition values that Eligible
            // tests, since the handler stores SelectedIndex directly.
            picker.ItemsSource = new[] { "Skater", "Forwards", "Defenseman", "Goaltenders" };            
            picker.Unfocused += Picker_Unfocused;            

            // The shoulder input toggles between the two bottom-navigation pages: from page 0 it
            // clicks 1, otherwise it clicks 0.
            Shoulder = (_) =>
            {
                if (bottomNav.Active == 0)
                    bottomNav.Click(1);
                else
                    bottomNav.Click(0);
            };
            BuildLeague();
            BuildSeason();
            seasonRecord.IsVisible = false;
            bottomNav.SetActive(0);
        }
        /// <summary>
        /// Resets the controller navigation so the filter badges form the first row. BuildLeague
        /// then adds one row per record card. It runs at the start of every rebuild, so rows from
        /// older cards do not pile up.
        /// </summary>
        void SetGameController()
        {
            GameControllerArray.ClearActive();
            GameControllerArray.ClearRows();
            LeftThumbStick = (x, y) =>
            {
                // The left stick's vertical axis scrolls the page's scroll view. The horizontal
                // value is ignored.
                LayoutFactory.ScrollViewScroll(xLayout, svstk, y);
            };
            GameControllerArray.ScrollView = xLayout;
            GameControllerArray.AddRow(new List<IGameController>() { badgeSkater, badgeSeason, badgeActive, badgeTeam });
        }
        /// <summary>
        /// Closing the picker without a selection leaves the filter unchanged. A selection sets the
        /// badge text and the team ID, with "League" meaning -1, and rebuilds the cards.
        /// </summary>
        private void PickerTeam_Unfocused(object sender, FocusEventArgs e)
        {
            if(pickerTeam.SelectedItem != null)
            {
                badgeTeam.Text = pickerTeam.SelectedItem.ToString();
                if(pickerTeam.SelectedItem.ToString() == "League")
                {
                    SelectedTeam = -1;
                }
                else
                {
                    // Looks up the ID by city name. Teams was built from TeamList, so the chosen
                    // name comes from that list, and the first team with that city name wins.
                    SelectedTeam = TeamList.First(x => x.CityName == pickerTeam.SelectedItem.ToString()).ID;
                }
                BuildLeague();
            }
        }
        /// <summary>
        /// SelectedIndex is stored as the position filter, so "Forwards" at index 1 gives
        /// SelectedPosition 1.
        /// </summary>
        private void Picker_Unfocused(object sender, FocusEventArgs e)
        {
            if(picker.SelectedItem != null)
            {
                badgeSkater.Text = picker.SelectedItem.ToString();
                SelectedPosition = picker.SelectedIndex;
                BuildLeague();
            }
        }
        /// <summary>
        /// Only index 3, goaltenders, switches the screen to goalie record titles.
        /// </summary>
        bool IsSkater()
        {
            return SelectedPosition != 3;
        }
        /// <summary>
        /// Maps the position filter onto a player's position. Index 0 takes every non-goalie, 1
        /// excludes goalies and defensemen, 2 takes only defensemen, and any other value takes only
        /// goalies.
        /// </summary>
        bool Eligible(Position p)
        {
            if(SelectedPosition == 0)
            {
                return p != Position.G;
            }
            else if(SelectedPosition == 1)
            {
                return p != Position.G && p != Position.D;
            }
            else if(SelectedPosition == 2)
            {
                return p == Position.D;
            }
            else
            {
                return p == Position.G;
            }
        }
        /// <summary>
        /// Starts fresh icon lists and appends one row per season record to seasonRecord. It does
        /// not clear seasonRecord's children, and the constructor calls it once.
        /// </summary>
        public void BuildSeason()
        {
            PlayerRecordsImages = new List<(RoundImage, Player)>();
            TeamRecordsImages = new List<(RoundImage, Team)>();
            foreach (var x in Hockey_Legacy_2.Model.League.SeasonRecordHolder.Records)
            {
                seasonRecord.Children.Add(SetSeasonRecordLayout(x));
            }
        }
        /// <summary>
        /// Builds one season-record row: an icon, the record name and description, and the stat
        /// right-aligned, with a 1-unit separator below. The icon is also registered for
        /// OnAppearing. Tapping the row opens the player or team card. A missing player falls back
        /// to the first league's logo and gives an error notification on tap. A missing team gets
        /// the same logo and no tap action.
        /// </summary>
        StackLayout SetSeasonRecordLayout(SeasonRecordItem sri)
        {
            StackLayout recordSLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Controller.Theme.ItemColor,
                Spacing = 0
            };
            StackLayout recordLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Margin = 5,
                Spacing = 10
            };
            RoundImage icon = new RoundImage()
            {
                HeightRequest = 50,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Fill
            };
            if (sri.IsPlayer)
            {
                // Retired players are searched as well, because a season record may belong to
                // someone no longer active.
                Player p = GetPlayerAndRetired(sri.PlayerId);
                PlayerRecordsImages.Add((icon, p));
                if(p == null)
                {
                    icon.SetLeague(Leagues[0]);
                    LayoutFactory.SetPress(recordSLayout, () =>
                    {
                        Controller.Notification("Player unavailable", NotificationType.Error);
                    });
                }
                else
                {
                    icon.SetPlayer(p);
                    LayoutFactory.SetPress(recordSLayout, () =>
                    {
                        Controller.Push(new PlayerCard(p, true), true);
                    });
                }
            }
            else
            {
                Team t = GetTeam(sri.TeamId);
                TeamRecordsImages.Add((icon, t));
                if (t == null)
                    icon.SetLeague(Leagues[0]);
                else
                {
                    icon.SetTeam(t);
                    LayoutFactory.SetPress(recordSLayout, () =>
                    {
                        Controller.Push(new TeamCard(t), true);
                    });
                }
            }
            StackLayout subsubRecord = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,                
                Spacing = 5
            };
            recordLayout.Children.Add(icon);
            recordLayout.Children.Add(subsubRecord);
            Label recordName = new Label()
            {
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Theme.MainTextColor,
                Text = sri.GetName()
            };

            Label recordDesc = new Label()
            {
                FontSize = 13,
                TextColor = Theme.LightTextColor,
                Text = sri.GetDescription()
            };
            subsubRecord.Children.Add(recordName);
            subsubRecord.Children.Add(recordDesc);
            StackLayout separator = new StackLayout()
            {
                BackgroundColor = Theme.SeparatorColor,
                HeightRequest = 1
            };
            Label recordStat = new Label()
            {
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Theme.MainTextColor,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = sri.StatString
            };
            recordLayout.Children.Add(recordStat);
            recordSLayout.Children.Add(recordLayout);
            recordSLayout.Children.Add(separator);
            return recordSLayout;
        }
        /// <summary>
        /// Rebuilds the league view from the current filters. It produces one card per record
        /// title, each showing the top 5 rows from GetSkaterRecord, and each card is added as its
        /// own controller row.
        /// </summary>
        public void BuildLeague()
        {
            SetGameController();
            layout.Children.Clear();
            string[] records = GetRecordFromParameters();
            for (int i = 0; i < records.Length; i++)
            {
                string record = records[i];
                SimpleCardItem box = new SimpleCardItem();
                // The card shows no description. Its button and its own click both open the full
                // list for that record.
                box.DescVisible = false;
                box.Title = record;
                box.TitlePosition = TextAlignment.Center;
                box.ButtonVisible = true;
                // Rank shown beside each entry, starting at 1.
                int count = 1;
                foreach (var x in GetSkaterRecord(record).Take(5))
                {
                    // Column 0 holds the ID from either a retired or a current player. The team
                    // logo comes from the looked-up player's current TeamID, and stays null if the
                    // lookup fails.
                    Player p = GetPlayer(System.Convert.ToInt32(x[0]), true);
                    Team t = null;
                    if(p != null)
                        t = GetTeam(p.TeamID);
                    string value = "";
                    // Chooses the column to show from the record title. Playoff titles use the
                    // same columns as their season versions. Plus/minus is stored as a plain
                    // integer, so ranking can parse it, and is formatted with its sign only here.
                    if (record == "Games Played")
                        value = x[GAMEPLAYED_INDEX];
                    else if (record == "Goals")
                        value = x[GOAL_INDEX];
                    else if (record == "Assists")
                        value = x[ASSIST_INDEX];
                    else if (record == "Points")
                        value = x[POINT_INDEX];
                    else if (record == "Plus/Minus")
                        value = Conv.ToPlusMinus(System.Convert.ToInt32(x[PLUSMINUS_INDEX]));
                    else if (record == "Penalty Minutes")
                        value = x[PENALTYMINUTES_INDEX];
                    else if (record == "Playoffs Games Played")
                        value = x[GAMEPLAYED_INDEX];
                    else if (record == "Playoffs Goals")
                        value = x[GOAL_INDEX];
                    else if (record == "Playoffs Assists")
                        value = x[ASSIST_INDEX];
                    else if (record == "Playoffs Points")
                        value = x[POINT_INDEX];
                    else if (record == "Playoffs Plus/Minus")
                        value = Conv.ToPlusMinus(System.Convert.ToInt32(x[PLUSMINUS_INDEX]));
                    else if (record == "Playoffs Penalty Minutes")
                        value = x[PENALTYMINUTES_INDEX];
                    else if (record == "Wins")
                        value = x[WIN_INDEX];
                    else if (record == "Goal Against")
                        value = x[GAA_INDEX];
                    else if (record == "Save Percentage")
                        value = x[SVS_INDEX];
                    else if (record == "Shutouts")
                        value = x[SHUTOUT_INDEX];
                    else if (record == "Playoffs Wins")
                        value = x[WIN_INDEX];
                    else if (record == "Playoffs Goal Against")
                        value = x[GAA_INDEX];
                    else if (record == "Playoffs Save Percentage")
                        value = x[SVS_INDEX];
                    else if (record == "Playoffs Shutouts")
                        value = x[SHUTOUT_INDEX];

                    // Each entry reads as "name (value)", for example "Name (512)", next to its
                    // rank and the small team logo.
                    box.AddItem(count.ToString(), Controller.GetTeamLogo(t, ImageSize.Small, false), x[1] + " (" + value + ")");
                    count++;
                }
                // The lambda reads Active, SelectedPosition and SelectedTeam when clicked. Each
                // filter change rebuilds the cards, so those values match the card shown.
                box.GetButton().Clicked += (object sender, EventArgs e) =>
                {
                    Controller.Push(new Lists.RecordList(record, Active, SelectedPosition, SelectedTeam), true);
                };
                layout.Children.Add(box);
                box.OnClick = () =>
                {
                    Controller.Push(new Lists.RecordList(record, Active, SelectedPosition, SelectedTeam), true);
                };
                GameControllerArray.AddRow(new List<IGameController>() { box });
            }
            // Called after all card rows exist, so the controller's active item refers to rows
            // that are present.
            GameControllerArray.SetActive(0, 1);
        }
        /// <summary>
        /// Picks the titles from the two flags: season or playoffs crossed with skater or goalie.
        /// That gives six skater titles or four goalie titles, and each title must match a branch
        /// in GetSkaterRecord.
        /// </summary>
        string[] GetRecordFromParameters()
        {
            string[] records = null;
            if(Season && IsSkater())
            {
                records = new string[] { "Games Played", "Goals", "Assists", "Points", "Plus/Minus", "Penalty Minutes" };
            }
            else if(Season && !IsSkater())
            {
                records = new string[] { "Wins", "Shutouts", "Goal Against", "Save Percentage" };
            }
            else if(!Season && IsSkater())
            {
                records = new string[] { "Playoffs Games Played", "Playoffs Goals", "Playoffs Assists", "Playoffs Points", "Playoffs Plus/Minus", "Playoffs Penalty Minutes" };
            }
            else if(!Season && !IsSkater())
            {
                records = new string[] { "Playoffs Wins", "Playoffs Shutouts", "Playoffs Goal Against", "Playoffs Save Percentage" };
            }
            return records;
        }
        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ContentColor;
        }
        /// <summary>
        /// Sets the page title and passes it to the controller so the shared header shows it.
        /// </summary>
        public override void SetText()
        {
            Title = "Records";
            Controller.SetTitle(Title);
        }
        public override void SetImages()
        {
        }
        public override void SetGestures()
        {
            // The position and team badges enable and focus their hidden pickers on the main
            // thread. The choice is then applied in the pickers' Unfocused handlers.
            badgeSkater.Tapped = () =>
            {
                Device.BeginInvokeOnMainThread(()=>
                {
                    picker.IsEnabled = true;
                    picker.Focus();
                });
            };
            badgeTeam.Tapped = () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    pickerTeam.IsEnabled = true;
                    pickerTeam.Focus();
                });
            };
            // The season badge flips between regular season and playoffs, relabels itself and
            // rebuilds the cards.
            badgeSeason.Tapped = () =>
            {
                Season = !Season;
                badgeSeason.Text = Season ? "Season" : "Playoffs";
                BuildLeague();
            };
            // The active badge flips between active-only and all-time, relabels itself and
            // rebuilds the cards.
            badgeActive.Tapped = () =>
            {
                Active = !Active;
                badgeActive.Text = Active ? "Active" : "All Time";
                BuildLeague();
            };
            bottomNav.SetOnClick(0, () => { SetPageVisibility(0); }, true);
            bottomNav.SetOnClick(1, () => { SetPageVisibility(1); }, true);
        }
        /// <summary>
        /// Page 0 shows the league records and page 1 the season records. Any other value hides
        /// both.
        /// </summary>
        void SetPageVisibility(int page)
        {
            leagueRecords.IsVisible = page == 0;
            seasonRecord.IsVisible = page == 1;
        }
        public override void SetToolbar()
        {
        }
        /// <summary>
        /// Turns a record title into at most 50 ranked rows. Titles that match no branch give an
        /// empty list. Skater stats sum integer columns. Goalie stats pass a minimum-games
        /// threshold and a sort direction: wins and shutouts have no minimum. Goals-against average
        /// needs 100 season or 15 playoff games and ranks low to high. Save percentage uses the
        /// same minimums and ranks high to low.
        /// </summary>
        public List<string[]> GetSkaterRecord(string record)
        {
            bool activeOnly = Active;
            List<string[]> toReturn = new List<string[]>();
            if (record == "Goals")
            {
                bool playoffs = false;
                toReturn = BuildSkaterList(playoffs, activeOnly, x => x.Goal, x => x.GetGoal(playoffs, SelectedTeam), GOAL_INDEX);
            }
            else if (record == "Points")
            {
                bool playoffs = false;
                toReturn = BuildSkaterList(playoffs, activeOnly, x => x.Point, x => x.GetPoint(playoffs, SelectedTeam), POINT_INDEX);
            }
            else if (record == "Assists")
            {
                bool playoffs = false;
                toReturn = BuildSkaterList(playoffs, activeOnly, x => x.Assist, x => x.GetAssist(playoffs, SelectedTeam), ASSIST_INDEX);
            }
            else if (record == "Games Played")
            {
                bool playoffs = false;
                toReturn = BuildSkaterList(playoffs, activeOnly, x => x.GamePlayed, x => x.GetGamePlayed(playoffs, SelectedTeam), GAMEPLAYED_INDEX);
            }
            else if (record == "Plus/Minus")
            {
                bool playoffs = false;
                toReturn = BuildSkaterList(playoffs, activeOnly, x => x.PlusMinus, x => x.GetPlusMinus(playoffs, SelectedTeam), PLUSMINUS_INDEX);
            }
            else if (record == "Penalty Minutes")
            {
                bool playoffs = false;
                toReturn = BuildSkaterList(playoffs, activeOnly, x => x.PenaltyMinutes, x => x.GetPenaltyMinutes(playoffs, SelectedTeam), PENALTYMINUTES_INDEX);
            }
            else if (record == "Playoffs Goals")
            {
                bool playoffs = true;
                toReturn = BuildSkaterList(playoffs, activeOnly, x => x.Goal, x => x.GetGoal(playoffs, SelectedTeam), GOAL_INDEX);
            }
            else if (record == "Playoffs Points")
            {
                bool playoffs = true;
                toReturn = BuildSkaterList(playoffs, activeOnly, x => x.Point, x => x.GetPoint(playoffs, SelectedTeam), POINT_INDEX);
            }
            else if (record == "Playoffs Assists")
            {
                bool playoffs = true;
                toReturn = BuildSkaterList(playoffs, activeOnly, x => x.Assist, x => x.GetAssist(playoffs, SelectedTeam), ASSIST_INDEX);
            }
            else if (record == "Playoffs Games Played")
            {
                bool playoffs = true;
                toReturn = BuildSkaterList(playoffs, activeOnly, x => x.GamePlayed, x => x.GetGamePlayed(playoffs, SelectedTeam), GAMEPLAYED_INDEX);
            }
            else if (record == "Playoffs Plus/Minus")
            {
                bool playoffs = true;
                toReturn = BuildSkaterList(playoffs, activeOnly, x => x.PlusMinus, x => x.GetPlusMinus(playoffs, SelectedTeam), PLUSMINUS_INDEX);
            }
            else if (record == "Playoffs Penalty Minutes")
            {
                bool playoffs = true;
                toReturn = BuildSkaterList(playoffs, activeOnly, x => x.PenaltyMinutes, x => x.GetPenaltyMinutes(playoffs, SelectedTeam), PENALTYMINUTES_INDEX);
            }
            else if (record == "Wins")
            {
                bool playoffs = false;
                toReturn = BuildGoalieList(playoffs, activeOnly, s => s.Sum(x => x.Win), x => (float)x.GetWin(playoffs, SelectedTeam), WIN_INDEX, 0, true);
            }
            else if (record == "Playoffs Wins")
            {
                bool playoffs = true;
                toReturn = BuildGoalieList(playoffs, activeOnly, s => s.Sum(x => x.Win), x => (float)x.GetWin(playoffs, SelectedTeam), WIN_INDEX, 0, true);
            }
            else if (record == "Playoffs Shutouts")
            {
                bool playoffs = true;
                toReturn = BuildGoalieList(playoffs, activeOnly, s => s.Sum(x => x.Shutout), x => (float)x.GetShutout(playoffs, SelectedTeam), SHUTOUT_INDEX, 0, true);
            }
            else if (record == "Shutouts")
            {
                bool playoffs = false;
                toReturn = BuildGoalieList(playoffs, activeOnly, s => s.Sum(x => x.Shutout), x => (float)x.GetShutout(playoffs, SelectedTeam), SHUTOUT_INDEX, 0, true);
            }
            else if (record == "Goal Against")
            {
                bool playoffs = false;
                // Goals-against average is total goals against divided by TOI/60, and 0 when TOI
                // is 0. For example, 120 goals against with TOI 3600 gives 120 / 60 = 2.0.
                toReturn = BuildGoalieList(playoffs, activeOnly, s => s.Sum(x => x.TOI) > 0 ? s.Sum(x => x.GoalAgainst) / (s.Sum(x => x.TOI) / 60f) : 0, x => x.GetGoalAgainstAverage(playoffs, SelectedTeam), GAA_INDEX, 100, false);
            }
            else if (record == "Playoffs Goal Against")
            {
                bool playoffs = true;
                toReturn = BuildGoalieList(playoffs, activeOnly, s => s.Sum(x => x.TOI) > 0 ? s.Sum(x => x.GoalAgainst) / (s.Sum(x => x.TOI) / 60f) : 0, x => x.GetGoalAgainstAverage(playoffs, SelectedTeam), GAA_INDEX, 15, false);
            }
            else if (record == "Save Percentage")
            {
                bool playoffs = false;
                // Save percentage is saves over shots against, and 0 when there are no saves. For
                // example, 900 saves on 1000 shots gives 0.9.
                toReturn = BuildGoalieList(playoffs, activeOnly, s => s.Sum(x => x.Save) > 0 ? (float)s.Sum(x => x.Save) / (float)s.Sum(x => x.ShotAgainst) : 0, x => x.GetSavePercentage(playoffs, SelectedTeam), SVS_INDEX, 100, true);
            }
            else if (record == "Playoffs Save Percentage")
            {
                bool playoffs = true;
                toReturn = BuildGoalieList(playoffs, activeOnly, s => s.Sum(x => x.Save) > 0 ? (float)s.Sum(x => x.Save) / (float)s.Sum(x => x.ShotAgainst) : 0, x => x.GetSavePercentage(playoffs, SelectedTeam), SVS_INDEX, 15, true);
            }
            return toReturn;
        }
        /// <summary>
        /// Merges retired and current skaters into one ranking by the lastIndex column. Retired
        /// players are fetched first, up to 50 by their own total. Current skaters are drawn from
        /// the top 50 by summed major-league stats of the chosen type and team. A current skater is
        /// added only when that sum beats the cutoff.
        /// </summary>
        private List<string[]> BuildSkaterList(bool playoffs, bool activeOnly, Func<Stats,int> playerSumBy, Func<Retired, int>retiredSumBy, int lastIndex)
        {
            List<string[]> returnList = new List<string[]>();
            StatType stat = playoffs? StatType.Playoffs : StatType.Season;
            // A skater qualifies by position and by having at least one major-league stat line of
            // the chosen type for the team filter.
            List<Skater> sList = SkaterList.Where(x => Eligible(x.Position) && x.CareerStats.Count(y => y.Type == stat && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)) > 0).OrderByDescending(x => x.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)).Sum(playerSumBy)).Take(50).ToList();
            // When activeOnly is set, no retired players are loaded, so the ranking holds only
            // current skaters.
            List<Retired> rList = activeOnly ? new List<Retired>() : RetiredList.Where(x => Eligible(x.Position) && x.PlayedFor(SelectedTeam)).
                                                                                OrderByDescending(retiredSumBy).Take(50).
                                                                                ToList();
            foreach (Retired r in rList)
            {
                // Retired players with no games under the current filter are dropped, so the count
                // can fall below 50.
                if (r.GetGamePlayed(playoffs, SelectedTeam) > 0)
                    returnList.Add(new string[] { r.Id.ToString(), r.Firstname + " " + r.Lastname, r.Position.ToString(), r.GetGamePlayed(playoffs, SelectedTeam).ToString(), r.GetGoal(playoffs, SelectedTeam).ToString(), r.GetAssist(playoffs, SelectedTeam).ToString(), r.GetPoint(playoffs, SelectedTeam).ToString(), r.GetPlusMinus(playoffs, SelectedTeam).ToString(), r.GetPenaltyMinutes(playoffs, SelectedTeam).ToString() });
            }
            // With fewer than 50 retired rows, every current skater scoring above -1000 is added.
            // Otherwise the last retired row's column value is the cutoff. For example, if the
            // 50th has 400 goals, a current skater needs 401, because the test is strict.
            int lastValue = returnList.Count < 50 ? -1000 : System.Convert.ToInt32(returnList.Last()[lastIndex]);
            foreach (Skater s in sList)
            {
                if (s.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major  && (SelectedTeam == -1 || y.Team == SelectedTeam)).Sum(playerSumBy) > lastValue)
                {
                    List<Stats> stats = s.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major  && (SelectedTeam == -1 || y.Team == SelectedTeam)).ToList();
                    if (stats.Count > 0)
                    {
                        if (stats.Sum(x => x.GamePlayed) > 0)
                            returnList.Add(new string[] { s.ID.ToString(), s.FirstName + " " + s.LastName, s.Position.ToString(), stats.Sum(y => y.GamePlayed).ToString(), stats.Sum(y => y.Goal).ToString(), stats.Sum(y => y.Assist).ToString(), stats.Sum(y => y.Point).ToString(), stats.Sum(y => y.PlusMinus).ToString(), stats.Sum(y => y.PenaltyMinutes).ToString() });
                    }
                }
            }
            // The merged rows are re-sorted by parsing the ranked column as an integer, then cut
            // to 50.
            return returnList.OrderByDescending(x => System.Convert.ToInt32(x[lastIndex])).Take(50).ToList();
        }
        /// <summary>
        /// The goalie version of the merge. It adds a minimum games total and a sort direction,
        /// because goals-against average ranks lowest first. Rows carry GAA as text with two
        /// decimals and save percentage with three, so the final sort parses them back as floats.
        /// </summary>
        private List<string[]> BuildGoalieList(bool playoffs, bool activeOnly, Func<IEnumerable<Stats>, float> playerSumBy, Func<Retired, float> retiredSumBy, int lastIndex, int minGame, bool orderByDescending)
        {
            StatType stat = playoffs ? StatType.Playoffs : StatType.Season;
            List<string[]> returnList = new List<string[]>();
            List<Goalie> gList = null;
            List<Retired> rList = null;
            if (orderByDescending)
            {
                // Current goalies qualify by summed games of the chosen type and team meeting
                // minGame, then are ranked by playerSumBy and cut to 50.
                gList = GoalieList.Where(x => x.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)).Sum(y => y.GamePlayed) >= minGame).
                                                                                 OrderByDescending(x => playerSumBy(x.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major  && (SelectedTeam == -1 || y.Team == SelectedTeam)))).Take(50).
                                                                                 ToList();
                // Retired goalies need position G, a stint with the team, and at least minGame
                // games before ranking.
                rList = activeOnly ? new List<Retired>() : RetiredList.Where(x => x.Position == Position.G && x.PlayedFor(SelectedTeam) && x.GetGamePlayed(playoffs, SelectedTeam) >= minGame).
                                                                       OrderByDescending(retiredSumBy).Take(50).
                                                                       ToList();
            }
            else
            {
                gList = GoalieList.Where(x => x.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major  && (SelectedTeam == -1 || y.Team == SelectedTeam)).Sum(y => y.GamePlayed) >= minGame).
                                                                                 OrderBy(x => playerSumBy(x.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major  && (SelectedTeam == -1 || y.Team == SelectedTeam)))).Take(50).ToList();

                rList = activeOnly ? new List<Retired>() : RetiredList.Where(x => x.Position == Position.G && x.PlayedFor(SelectedTeam) && x.GetGamePlayed(playoffs, SelectedTeam) >= minGame).
                                                                       OrderBy(retiredSumBy).Take(50).
                                                                       ToList();
            }
            foreach (Retired r in rList)
            {
                // GAA and save percentage are formatted and any comma is turned into a dot.
                // Cultures with a comma decimal separator would otherwise write "2,50", which the
                // invariant-culture parse below would misread.
                if (r.GetGamePlayed(playoffs, SelectedTeam) > 0)
                    returnList.Add(new string[] { r.Id.ToString(), r.Firstname + " " + r.Lastname, r.GetGamePlayed(playoffs, SelectedTeam).ToString(), r.GetWin(playoffs, SelectedTeam).ToString(), r.GetGoalAgainstAverage(playoffs, SelectedTeam).ToString("0.00").Replace(",","."), r.GetSavePercentage(playoffs, SelectedTeam).ToString("0.000").Replace(",", "."), r.GetShutout(playoffs, SelectedTeam).ToString() });
            }
            // With fewer than 50 retired rows the cutoff is 0 for descending lists and -1 for
            // ascending ones. In ascending lists -1 means accept everyone. In descending lists a
            // goalie whose value is 0 is not added.
            float lastValue = returnList.Count < 50 ? (orderByDescending?0:-1) : float.Parse(returnList.Last()[lastIndex], CultureInfo.InvariantCulture);
            foreach (Goalie s in gList)
            {
                bool isOk = false;
                if (orderByDescending)
                {
                    isOk = playerSumBy(s.CareerStats.Where(y => y.Type == StatType.Season && y.League == LeagueId.Major  && (SelectedTeam == -1 || y.Team == SelectedTeam))) > lastValue;
                }
                else
                {
                    // In ascending order a goalie passes when no cutoff is set (negative) or when
                    // its value is below the cutoff.
                    isOk = lastValue < 0 || playerSumBy(s.CareerStats.Where(y => y.Type == StatType.Season && y.League == LeagueId.Major  && (SelectedTeam == -1 || y.Team == SelectedTeam))) < lastValue;
                }
                if (isOk)
                {
                    List<Stats> stats = s.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)).ToList();
                    float GoalAgainst = stats.Sum(x => x.GoalAgainst);
                    float TOI = stats.Sum(x => x.TOI);
                    float SVA = stats.Sum(x => x.ShotAgainst);
                    float SVS = stats.Sum(x => x.Save);
                    // The same GAA and save percentage formulas as in GetSkaterRecord, with the
                    // same zero guards for TOI and saves.
                    float GAA = TOI > 0 ? GoalAgainst / (TOI / 60) : 0;
                    float SAVPCT = SVS > 0 ? SVS / SVA : 0;
                    if (stats.Count > 0)
                    {
                        if (stats.Sum(x => x.GamePlayed) > 0)
                            returnList.Add(new string[] { s.ID.ToString(), s.FirstName + " " + s.LastName, stats.Sum(y => y.GamePlayed).ToString(), stats.Sum(y => y.Win).ToString(), GAA.ToString("0.00").Replace(",", "."), SAVPCT.ToString("0.000").Replace(",", "."), stats.Sum(y => y.Shutout).ToString() });
                    }
                }
            }
            // Final ranking follows the same direction as the selection, parsing the column with
            // the invariant culture, and keeps at most 50 rows.
            if (orderByDescending)
                return returnList.OrderByDescending(x => float.Parse(x[lastIndex], CultureInfo.InvariantCulture)).Take(50).ToList();
            else
                return returnList.OrderBy(x =>
                {
                    return float.Parse(x[lastIndex], CultureInfo.InvariantCulture);
                }
                                                                        )
                                                                        .Take(50).ToList();
        }
        /// <summary>
        /// Re-applies player and team images to the season-record icons each time the page appears.
        /// Pairs with a null player or team keep the league logo set when they were built.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            foreach ((RoundImage, Player) tuple in PlayerRecordsImages)
                if (tuple.Item1 != null && tuple.Item2 != null)
                    tuple.Item1.SetPlayer(tuple.Item2);
            foreach ((RoundImage, Team) tuple in TeamRecordsImages)
                if (tuple.Item1 != null && tuple.Item2 != null)
                    tuple.Item1.SetTeam(tuple.Item2);

        }
    }
}
