/*
 * Builds a ranked all-time leaderboard page for one named record, such as "Goals" or "Playoffs
 * Save Percentage", from active players' career stats and the league's retired list.
 * GetSkaterRecord picks a builder and a ranking column for the record. BuildSkaterList or
 * BuildGoalieList then merge up to 50 retired and 50 active candidates into a top-50 list of
 * string rows whose first cell is the player id. Build reads only that id from each row and
 * recomputes the shown stats from the player or retired entry. It hands the rows, widths, fonts
 * and logos to a DataListView with sort handlers on the column headers. The constructor sets the
 * position, active and team filters before Build runs, because every query reads them; tapping a
 * row opens the player's card.
 */
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.View;
using LANTALIO.Visual;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using HLMCore.Model;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.Lists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecordList : HLMPage
    {
        /// <summary>
        /// Column positions inside the rows built by BuildSkaterList ([id, name, pos, GP, G, A, P,
        /// +/-, PIM]) and BuildGoalieList ([id, name, GP, W, GAA, SVS, SO]). They choose the
        /// ranking column there, and GetFontAttributes adds 2 to land on the displayed column, e.g.
        /// GOAL_INDEX 4 becomes column 6, "G".
        /// </summary>
        private const int GAMEPLAYED_INDEX = 3, GOAL_INDEX = 4, ASSIST_INDEX = 5, POINT_INDEX = 6, PLUSMINUS_INDEX = 7, PENALTYMINUTES_INDEX = 8,
            GOALIE_GAMEPLAYED_INDEX = 2, WIN_INDEX = 3, GAA_INDEX = 4, SVS_INDEX = 5, SHUTOUT_INDEX = 6;
        /// <summary>
        /// Replaced on every Build call; SetGameController and ListView_ItemTapped read whichever
        /// instance is current.
        /// </summary>
        private DataListView ListView { get; set; }
        /// <summary>
        /// When true, the builders receive activeOnly = true and skip the retired list, so only
        /// players still in the league are ranked.
        /// </summary>
        private bool Active { get; set; }
        /// <summary>
        /// Read by Eligible for skater records: 0 all non-goalies, 1 forwards (neither G nor D), 2
        /// defensemen, any other value goalies.
        /// </summary>
        private int SelectedPosition { get; set; }
        /// <summary>
        /// Team id that limits every stat sum and retired lookup to time spent with that team; -1
        /// means all teams.
        /// </summary>
        private int SelectedTeam { get; set; }

        /// <summary>
        /// record is both the page title and the key that picks the stat, so it must match a string
        /// tested in GetSkaterRecord; an unknown string falls into the skater layout with no rows.
        /// </summary>
        public RecordList(string record, bool active, int position, int selectedTeam) : base(false)
        {
            InitializeComponent();
            Render();
            // The filters are assigned before Build on the last line because Build and both list
            // builders read them; calling Build earlier would run with the defaults 0, false and
            // team 0.
            SelectedPosition = position;
            Active = active;
            Title = record;
            SelectedTeam = selectedTeam;
            Controller.SetTitle(Title);
            Build(record);
        }

        /// <summary>
        /// Binds gamepad input to the current ListView: X long-clicks the focused row, a trigger
        /// clicks the secondary focused label, and the left stick scrolls the table sideways. It
        /// runs at the end of Build, once the new ListView exists, because it takes that list's
        /// ScrollView.
        /// </summary>
        private void SetGameController()
        {
            GameControllerArray.ScrollView = ListView.ScrollView;
            GameControllerArray.AddListview(ListView, true);
            ButtonX = () => 
            {
                var o = GameControllerArray.Get();
                // The exact-type check means only a RowItem reacts; a null focus or any other
                // type, including a subclass, is ignored.
                if (o != null && o.GetType() == typeof(RowItem))
                {
                    var l = (RowItem)o;
                    l.OnLongClick();
                }
            };
            Trigger = (left) => 
            {
                var o = GameControllerArray.SecondaryGet();
                // Same exact-type guard for CustomLabel on the secondary focus.
                if (o != null && o.GetType() == typeof(CustomLabel))
                {
                    var l = (CustomLabel)o;
                    l.OnClick();
                }
            };
            LeftThumbStick = (x, y) =>
            {
                LayoutFactory.ScrollViewScrollX(ListView, listContainer, x);
            };
        }

        /// <summary>
        /// Example: with SelectedPosition 1 a forward passes while D and G fail; with 2 only D
        /// passes. Goalie records never call this, since BuildGoalieList reads the goalie list
        /// directly.
        /// </summary>
        private bool Eligible(Position p)
        {
            if (SelectedPosition == 0) return p != Position.G;
            if (SelectedPosition == 1) return p != Position.G && p != Position.D;
            if (SelectedPosition == 2) return p == Position.D;
            return p == Position.G;
        }

        /// <summary>
        /// Clears and rebuilds the whole table for one record: it fills parallel per-row lists
        /// (header cells, ids, logo paths, fonts), builds the DataListView, attaches header sorting
        /// and rebinds the game controller. The per-row lists must stay in step, one entry per
        /// ranked row and in the same order.
        /// </summary>
        public void Build(string record)
        {
            // Clearing first makes a second call replace the previous table instead of stacking
            // another beneath it.
            listContainer.Children.Clear();
            SetTitle();
            List<string[]> header = new List<string[]>();
            List<int> id = new List<int>();
            List<string[]> images = new List<string[]>();
            string[] columns = null;
            int[] width = null;
            TextAlignment[] alignment = null;
            List<FontAttributes[]> font = new List<FontAttributes[]>();
            int counter = 0;
            List<string> info = new List<string>();
            // Decides which set of header sort handlers is attached after the list is built.
            bool skaterRecord = true;
            // The eight goalie records are matched explicitly; any other string, including an
            // unknown one, takes the skater layout.
            if (record != "Wins" && record != "Playoffs Wins" &&
                record != "Shutouts" && record != "Playoffs Shutouts" &&
                record != "Goal Against" && record != "Playoffs Goal Against" &&
                record != "Save Percentage" && record != "Playoffs Save Percentage")
            {
                #region Record Skater
                // Column 0 has width 0 and holds the row counter. Counter and the id list grow
                // together on each pass, so that hidden value equals the row's position in the id
                // list.
                columns = new string[] { "", "#", "NAME", "POS", "OVR", "GP", "G", "A", "P", "+/-", "PIM" };
                width = new int[] { 0, Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.Position), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.TripleStat) };
                alignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
                // One array is added to font for every row, so the bold column runs down the whole
                // table.
                var fontAttribute = GetFontAttributes(record);
                info = new List<string> { "", "Rank", "Name", "Position", "Overall", "Games played", "Goals", "Assists", "Points", "Plus-Minus", "Penalty minutes" };
                // Only s[0], the player id, is used from each ranked row. The order comes from
                // GetSkaterRecord, while the numbers shown are recomputed below from the same
                // filters.
                foreach (string[] s in GetSkaterRecord(record))
                {
                    bool playoffs = record.Contains("Playoffs");
                    int playerId = Convert.ToInt32(s[0]);
                    // An active player is tried first; null means the id belongs to a retired
                    // entry or to nobody.
                    var skater = League.GetPlayer(playerId, true);
                    Team team = null;
                    if (skater != null) team = League.GetTeam(skater.TeamID);
                    if (skater != null)
                    {
                        int gamePlayed = 0, goal = 0, assist = 0, plusMinus = 0, penaltyMinutes = 0;
                        if (skater.Position != Position.G && !playoffs)
                        {
                            if (skater.CareerStats.Where(y => y.Type == StatType.Season) != null)
                            {
                                // Only Major-league rows of the season type count, and only rows
                                // with the selected team unless SelectedTeam is -1. With no
                                // matching rows every sum stays 0.
                                List<Stats> stat = skater.CareerStats.Where(y => y.Type == StatType.Season && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)).ToList();
                                gamePlayed = stat.Sum(x => x.GamePlayed);
                                goal = stat.Sum(x => x.Goal);
                                assist = stat.Sum(x => x.Assist);
                                plusMinus = stat.Sum(x => x.PlusMinus);
                                penaltyMinutes = stat.Sum(x => x.PenaltyMinutes);
                            }
                        }
                        // The playoff branch mirrors the season one with StatType.Playoffs.
                        if (skater.Position != Position.G && playoffs)
                        {
                            if (skater.CareerStats.Where(y => y.Type == StatType.Playoffs) != null)
                            {
                                List<Stats> stat = skater.CareerStats.Where(y => y.Type == StatType.Playoffs && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)).ToList();
                                gamePlayed = stat.Sum(x => x.GamePlayed);
                                goal = stat.Sum(x => x.Goal);
                                assist = stat.Sum(x => x.Assist);
                                plusMinus = stat.Sum(x => x.PlusMinus);
                                penaltyMinutes = stat.Sum(x => x.PenaltyMinutes);
                            }
                        }
                        // Points are shown as goal + assist, e.g. 30 G and 45 A give 75. The name
                        // is the first initial plus the last name, and +/- goes through
                        // Conv.ToPlusMinus for display.
                        header.Add(new string[]
                        {
                            counter.ToString(), (counter + 1).ToString(), skater.FirstName[0] + ". " + skater.LastName, skater.Position.ToString(), skater.Overall.ToString(),
                            gamePlayed.ToString(), goal.ToString(), assist.ToString(), (goal + assist).ToString(), Conv.ToPlusMinus(plusMinus), penaltyMinutes.ToString()
                        });
                        counter++;
                    }
                    else
                    {
                        // Retired entries supply their own per-phase, per-team totals, and the OVR
                        // cell shows "R" in place of a rating.
                        var retired = League.RetiredList.FirstOrDefault(x => x.Id == playerId);
                        if (retired == null)
                        {
                            header.Add(new string[] { counter.ToString(), (counter + 1).ToString(), "Unavailable", "", "0", "0", "0", "0", "0" });
                        }
                        else
                        {
                            header.Add(new string[] { counter.ToString(), (counter + 1).ToString(), retired.ShortName, retired.Position.ToString(), "R", retired.GetGamePlayed(playoffs, SelectedTeam).ToString(), retired.GetGoal(playoffs, SelectedTeam).ToString(), retired.GetAssist(playoffs, SelectedTeam).ToString(), retired.GetPoint(playoffs, SelectedTeam).ToString(), Conv.ToPlusMinus(retired.GetPlusMinus(playoffs, SelectedTeam)), retired.GetPenaltyMinutes(playoffs, SelectedTeam).ToString() });
                        }
                        counter++;
                    }
                    // team stays null for retired or missing players; the logo path sits in the
                    // third cell, beside the name.
                    images.Add(new string[] { "", "", Controller.GetTeamLogo(team, ImageSize.Small, false), "", "", "", "", "", "" });
                    // Added once per ranked row, in step with header, so the row with counter n
                    // has its id at index n.
                    id.Add(playerId);
                    font.Add(fontAttribute);
                }
                #endregion
            }
            else
            {
                // The goalie layout has 9 columns and no POS column; otherwise it follows the same
                // flow as the skater branch.
                skaterRecord = false;
                #region Record Goalie
                columns = new string[] { "", "#", "NAME", "OVR", "GP", "W", "GAA", "SVS", "SO" };
                width = new int[] { 0, Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.Position), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat) };
                info = new List<string> { "", "Rank", "Name", "Overall", "Games played", "Wins", "Goals against average", "Save percentage", "Shutout" };
                alignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
                // The bold column here is the ranked goalie stat, shifted by 2 as in
                // GetFontAttributes.
                var fontAttribute = GetFontAttributes(record);
                foreach (string[] s in GetSkaterRecord(record))
                {
                    bool playoffs = record.Contains("Playoffs");
                    int playerId = Convert.ToInt32(s[0]);
                    var goalie = League.GetPlayer(playerId, true);
                    Team team = null;
                    if (goalie != null) team = League.GetTeam(goalie.TeamID);
                    if (goalie != null)
                    {
                        int gamePlayed = 0, win = 0, shutout = 0;
                        float goalAgainstAverage = 0, savePercentage = 0;
                        if (!playoffs)
                        {
                            if (goalie.CareerStats.Where(y => y.Type == StatType.Season) != null)
                            {
                                List<Stats> stat = goalie.CareerStats.Where(y => y.Type == StatType.Season && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)).ToList();
                                gamePlayed = stat.Sum(x => x.GamePlayed);
                                win = stat.Sum(x => x.Win);
                                shutout = stat.Sum(x => x.Shutout);
                                float goalAgainst = stat.Sum(x => x.GoalAgainst);
                                float timeOnIce = stat.Sum(x => x.TOI);
                                float shotAgainst = stat.Sum(x => x.ShotAgainst);
                                float save = stat.Sum(x => x.Save);
                                // GAA divides goals against by TOI / 60, e.g. 120 goals over 3600
                                // TOI gives 120 / 60 = 2.00. Zero TOI yields 0 instead of a
                                // division by zero.
                                goalAgainstAverage = timeOnIce > 0 ? goalAgainst / (timeOnIce / 60) : 0;
                                // Save percentage is saves over shots, e.g. 900 / 1000 = 0.900. A
                                // goalie with no saves gets 0.
                                savePercentage = save > 0 ? save / shotAgainst : 0;
                            }
                        }
                        if (playoffs)
                        {
                            if (goalie.CareerStats.Where(y => y.Type == StatType.Playoffs) != null)
                            {
                                // Playoff totals use the same formulas over StatType.Playoffs
                                // rows.
                                List<Stats> stat = goalie.CareerStats.Where(y => y.Type == StatType.Playoffs && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)).ToList();
                                gamePlayed = stat.Sum(x => x.GamePlayed);
                                win = stat.Sum(x => x.Win);
                                shutout = stat.Sum(x => x.Shutout);
                                float goalAgainst = stat.Sum(x => x.GoalAgainst);
                                float timeOnIce = stat.Sum(x => x.TOI);
                                float shotAgainst = stat.Sum(x => x.ShotAgainst);
                                float save = stat.Sum(x => x.Save);
                                goalAgainstAverage = timeOnIce > 0 ? goalAgainst / (timeOnIce / 60) : 0;
                                savePercentage = save > 0 ? save / shotAgainst : 0;
                            }
                        }
                        // Replace(",", ".") keeps a decimal point in cultures that format with a
                        // comma, e.g. "2,46" becomes "2.46", so these cells read the same
                        // everywhere.
                        header.Add(new string[]
                        {
                            counter.ToString(), (counter + 1).ToString(), goalie.FirstName[0] + ". " + goalie.LastName, goalie.Overall.ToString(),
                            gamePlayed.ToString(), win.ToString(),  goalAgainstAverage.ToString("0.00").Replace(",", "."), savePercentage.ToString("0.000").Replace(",", "."), shutout.ToString()
                        });
                        counter++;
                    }
                    else
                    {
                        var retired = League.RetiredList.FirstOrDefault(x => x.Id == playerId);
                        if (retired == null)
                        {
                            header.Add(new string[] { counter.ToString(), (counter + 1).ToString(), "Unavailable", "", "0", "0", "0" });
                        }
                        else
                        {
                            // Retired goalies use their stored per-phase, per-team values with the
                            // same formatting, and "R" in the OVR cell.
                            header.Add(new string[] { counter.ToString(), (counter + 1).ToString(), retired.ShortName, "R", retired.GetGamePlayed(playoffs, SelectedTeam).ToString(), retired.GetWin(playoffs, SelectedTeam).ToString(), retired.GetGoalAgainstAverage(playoffs, SelectedTeam).ToString("0.00").Replace(",", "."), retired.GetSavePercentage(playoffs, SelectedTeam).ToString("0.000").Replace(",", "."), retired.GetShutout(playoffs, SelectedTeam).ToString() });
                        }
                        counter++;
                    }
                    images.Add(new string[] { "", "", Controller.GetTeamLogo(team, ImageSize.Small, false), "", "", "", "" });
                    id.Add(playerId);
                    font.Add(fontAttribute);
                }
                #endregion
            }
            // RecycleElement lets row cells be reused while scrolling. header, id, images and font
            // must all be in the same row order when passed in.
            ListView = new DataListView(header, columns, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
            ListView.SetId(id);
            ListView.TextAlignment = alignment;
            ListView.Width = width;
            ListView.SetInformations(info);
            ListView.AddImages(images);
            // Both a long press and a normal press open the player card.
            ListView.LongPress = ListView_ItemTapped;
            ListView.FontAttributes = font;
            ListView.Press = ListView_ItemTapped;
            // The setters above run before Build; the header click handlers are attached after it.
            ListView.Build();
            if (skaterRecord)
            {
                #region Sorting
                // Each handler sorts its column with a matching comparer: Number for numeric
                // cells, ShortName for the name, Text for position and PlusMinus for the signed
                // +/- strings. The hidden counter column 0 gets no handler.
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
                    ListView.OrderBy(Order.PlusMinus, 9);
                }, 9);
                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 10);
                }, 10);
                #endregion
            }
            else
            {
                #region Sorting
                // Goalie columns 3 (OVR), 4 (GP), 5 (W) and 8 (SO) sort as numbers, 6 (GAA) and 7
                // (SVS) as floats, and 2 by name.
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
                    ListView.OrderBy(Order.Number, 3);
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
                    ListView.OrderBy(Order.Float, 6);
                }, 6);
                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Float, 7);
                }, 7);
                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 8);
                }, 8);
                #endregion
            }
            // The list is shown before SetGameController so the controller binds to the displayed
            // instance and its scroll view.
            listContainer.Children.Add(ListView);
            SetGameController();
        }

        /// <summary>
        /// async void because this is a callback that awaits a popup. The tapped item's Text is
        /// parsed as an integer and passed to GetId, in line with the counter column set up in
        /// Build. Active players open at once; retired players are loaded from the save file first.
        /// </summary>
        private async void ListView_ItemTapped(object o)
        {
            int c = Convert.ToInt32(((IOnClick)o).Text);
            int playerId = ListView.GetId(c);
            Player p = League.GetPlayer(playerId, true);
            if (p != null)
            {
                Controller.Push(new PlayerCard(p, true), true);
            }
            else
            {
                Retired r = League.RetiredList.FirstOrDefault(x => x.Id == playerId);
                if (r != null)
                {
                    // A retired entry only holds summary values, so the full Player is read from
                    // the save file by year and id; that lookup can still return null.
                    p = League.SaveFile.GetRetired(r.Year, r.Id);
                    if (p != null)
                    {
                        Controller.Push(new PlayerCard(p, true), true);
                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync(new Notification("Player unavailable", NotificationType.Error), true);
                    }
                }
                else
                {
                    Controller.Notification("Player unavailable", NotificationType.Error);
                }
            }
        }

        public override void SetColors()
        {
            listContainer.BackgroundColor = Theme.ContentColor;
            layout.BackgroundColor = Theme.ContentColor;
        }

        public void SetTitle()
        {
        }

        public override void SetText()
        {
            SetTitle();
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
        }

        public override void SetToolbar()
        {
        }

        /// <summary>
        /// Maps a record name to up to 50 ranked rows from BuildSkaterList or BuildGoalieList, and
        /// serves goalie records too. Each case passes a selector for active Stats, a selector for
        /// Retired entries and the row index to rank by. An unmatched name returns the empty list.
        /// </summary>
        public List<string[]> GetSkaterRecord(string record)
        {
            // Active is handed to the builders as activeOnly.
            bool active = Active;
            List<string[]> list = new List<string[]>();
            if (record == "Goals")
            {
                #region Skater
                bool playoffs = false;
                // Skater records differ only in the summed field and ranking index; the playoff
                // variants below flip playoffs to true.
                list = BuildSkaterList(playoffs, active, y => y.Goal, x => x.GetGoal(playoffs, SelectedTeam), GOAL_INDEX);
                #endregion
            }
            else if (record == "Points")
            {
                #region Skater
                bool playoffs = false;
                list = BuildSkaterList(playoffs, active, y => y.Point, x => x.GetPoint(playoffs, SelectedTeam), POINT_INDEX);
                #endregion
            }
            else if (record == "Assists")
            {
                #region Skater
                bool playoffs = false;
                list = BuildSkaterList(playoffs, active, y => y.Assist, x => x.GetAssist(playoffs, SelectedTeam), ASSIST_INDEX);
                #endregion
            }
            else if (record == "Games Played")
            {
                #region Skater
                bool playoffs = false;
                list = BuildSkaterList(playoffs, active, y => y.GamePlayed, x => x.GetGamePlayed(playoffs, SelectedTeam), GAMEPLAYED_INDEX);
                #endregion
            }
            else if (record == "Plus/Minus")
            {
                #region Skater
                bool playoffs = false;
                list = BuildSkaterList(playoffs, active, y => y.PlusMinus, x => x.GetPlusMinus(playoffs, SelectedTeam), PLUSMINUS_INDEX);
                #endregion
            }
            else if (record == "Penalty Minutes")
            {
                #region Skater
                bool playoffs = false;
                list = BuildSkaterList(playoffs, active, y => y.PenaltyMinutes, x => x.GetPenaltyMinutes(playoffs, SelectedTeam), PENALTYMINUTES_INDEX);
                #endregion
            }
            else if (record == "Playoffs Goals")
            {
                #region Skater
                bool playoffs = true;
                list = BuildSkaterList(playoffs, active, y => y.Goal, x => x.GetGoal(playoffs, SelectedTeam), GOAL_INDEX);
                #endregion
            }
            else if (record == "Playoffs Points")
            {
                #region Skater
                bool playoffs = true;
                list = BuildSkaterList(playoffs, active, y => y.Point, x => x.GetPoint(playoffs, SelectedTeam), POINT_INDEX);
                #endregion
            }
            else if (record == "Playoffs Assists")
            {
                #region Skater
                bool playoffs = true;
                list = BuildSkaterList(playoffs, active, y => y.Assist, x => x.GetAssist(playoffs, SelectedTeam), ASSIST_INDEX);
                #endregion
            }
            else if (record == "Playoffs Games Played")
            {
                #region Skater
                bool playoffs = true;
                list = BuildSkaterList(playoffs, active, y => y.GamePlayed, x => x.GetGamePlayed(playoffs, SelectedTeam), GAMEPLAYED_INDEX);
                #endregion
            }
            else if (record == "Playoffs Plus/Minus")
            {
                #region Skater
                bool playoffs = true;
                list = BuildSkaterList(playoffs, active, y => y.PlusMinus, x => x.GetPlusMinus(playoffs, SelectedTeam), PLUSMINUS_INDEX);
                #endregion
            }
            else if (record == "Playoffs Penalty Minutes")
            {
                #region Skater
                bool playoffs = true;
                list = BuildSkaterList(playoffs, active, y => y.PenaltyMinutes, x => x.GetPenaltyMinutes(playoffs, SelectedTeam), PENALTYMINUTES_INDEX);
                #endregion
            }
            else if (record == "Wins")
            {
                #region Goalie
                bool playoffs = false;
                // Wins and shutouts rank highest first with no games minimum (0).
                list = BuildGoalieList(playoffs, active, s => s.Sum(y => y.Win), x => x.GetWin(playoffs, SelectedTeam), WIN_INDEX, 0, true);
                #endregion
            }
            else if (record == "Playoffs Wins")
            {
                #region Goalie
                bool playoffs = true;
                list = BuildGoalieList(playoffs, active, s => s.Sum(y => y.Win), x => x.GetWin(playoffs, SelectedTeam), WIN_INDEX, 0, true);
                #endregion
            }
            else if (record == "Playoffs Shutouts")
            {
                #region Goalie
                bool playoffs = true;
                list = BuildGoalieList(playoffs, active, s => s.Sum(y => y.Shutout), x => x.GetShutout(playoffs, SelectedTeam), SHUTOUT_INDEX, 0, true);
                #endregion
            }
            else if (record == "Shutouts")
            {
                #region Goalie
                bool playoffs = false;
                list = BuildGoalieList(playoffs, active, s => s.Sum(y => y.Shutout), x => x.GetShutout(playoffs, SelectedTeam), SHUTOUT_INDEX, 0, true);
                #endregion
            }
            else if (record == "Goal Against")
            {
                #region Goalie
                bool playoffs = false;
                // Lowest GAA ranks first and needs at least 100 games, or 15 in the playoffs. The
                // key is the career GAA over the goalie's seasons, as displayed. It sets which
                // active goalies make the pre-cut of 50, while the final order uses the displayed
                // value.
                list = BuildGoalieList(playoffs, active, s => s.Sum(y => y.TOI) > 0 ? (s.Sum(y => y.GoalAgainst) / (s.Sum(y => y.TOI) / 60f)) : 0, x => x.GetGoalAgainstAverage(playoffs, SelectedTeam), GAA_INDEX, 100, false);
                #endregion
            }
            else if (record == "Playoffs Goal Against")
            {
                #region Goalie
                bool playoffs = true;
                // Playoff GAA uses the same key, ranked lowest first, with a 15-game minimum.
                list = BuildGoalieList(playoffs, active, s => s.Sum(y => y.TOI) > 0 ? (s.Sum(y => y.GoalAgainst) / (s.Sum(y => y.TOI) / 60f)) : 0, x => x.GetGoalAgainstAverage(playoffs, SelectedTeam), GAA_INDEX, 15, false);
                #endregion
            }
            else if (record == "Save Percentage")
            {
                #region Goalie
                bool playoffs = false;
                // Goalie selectors take the whole set of Stats because a ratio must come from
                // summed parts. Seasons of 900/1000 and 95/100 give 995/1100 = 0.905, not the
                // 0.925 average. Save percentage ranks highest first and needs 100 games, or 15 in
                // the playoffs.
                list = BuildGoalieList(playoffs, active, s => s.Sum(y => y.Save) > 0 ? ((float)s.Sum(y => y.Save) / (float)s.Sum(y => y.ShotAgainst)) : 0, x => x.GetSavePercentage(playoffs, SelectedTeam), SVS_INDEX, 100, true);
                #endregion
            }
            else if (record == "Playoffs Save Percentage")
            {
                #region Goalie
                bool playoffs = true;
                list = BuildGoalieList(playoffs, active, s => s.Sum(y => y.Save) > 0 ? ((float)s.Sum(y => y.Save) / (float)s.Sum(y => y.ShotAgainst)) : 0, x => x.GetSavePercentage(playoffs, SelectedTeam), SVS_INDEX, 15, true);
                #endregion
            }
            return list;
        }

        /// <summary>
        /// Returns one font row for the record: every cell None except the ranked stat in bold.
        /// Lengths 11 and 9 match the skater and goalie column counts in Build, and +2 moves a
        /// builder row index onto the displayed column, e.g. SVS_INDEX 5 becomes column 7, "SVS".
        /// An unmatched record returns null.
        /// </summary>
        public FontAttributes[] GetFontAttributes(string record)
        {
            FontAttributes[] temp = null;
            int skaterLength = 11, goalieLength = 9;
            if (record == "Goals")
            {
                temp = new FontAttributes[skaterLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[GOAL_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Points")
            {
                temp = new FontAttributes[skaterLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[POINT_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Assists")
            {
                temp = new FontAttributes[skaterLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[ASSIST_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Games Played")
            {
                temp = new FontAttributes[skaterLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[GAMEPLAYED_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Plus/Minus")
            {
                temp = new FontAttributes[skaterLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[PLUSMINUS_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Penalty Minutes")
            {
                temp = new FontAttributes[skaterLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[PENALTYMINUTES_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Playoffs Goals")
            {
                temp = new FontAttributes[skaterLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[GOAL_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Playoffs Points")
            {
                temp = new FontAttributes[skaterLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[POINT_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Playoffs Assists")
            {
                temp = new FontAttributes[skaterLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[ASSIST_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Playoffs Games Played")
            {
                temp = new FontAttributes[skaterLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[GAMEPLAYED_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Playoffs Plus/Minus")
            {
                temp = new FontAttributes[skaterLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[PLUSMINUS_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Playoffs Penalty Minutes")
            {
                temp = new FontAttributes[skaterLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[PENALTYMINUTES_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Wins")
            {
                temp = new FontAttributes[goalieLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[WIN_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Playoffs Wins")
            {
                temp = new FontAttributes[goalieLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[WIN_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Playoffs Shutouts")
            {
                temp = new FontAttributes[goalieLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[SHUTOUT_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Shutouts")
            {
                temp = new FontAttributes[goalieLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[SHUTOUT_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Playoffs Save Percentage")
            {
                temp = new FontAttributes[goalieLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[SVS_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Save Percentage")
            {
                temp = new FontAttributes[goalieLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[SVS_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Playoffs Goal Against")
            {
                temp = new FontAttributes[goalieLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[GAA_INDEX + 2] = FontAttributes.Bold;
            }
            else if (record == "Goal Against")
            {
                temp = new FontAttributes[goalieLength];
                for (int i = 0; i < temp.Length; i++) temp[i] = FontAttributes.None;
                temp[GAA_INDEX + 2] = FontAttributes.Bold;
            }
            return temp;
        }

        /// <summary>
        /// Merges up to 50 retired and up to 50 active skaters into rows [id, name, pos, GP, G, A,
        /// P, +/-, PIM] and returns the top 50 by the column at lastIndex. playerSumBy reads one
        /// field from each matching Stats row and is summed; retiredSumBy gives a retired player's
        /// total for the same field.
        /// </summary>
        private List<string[]> BuildSkaterList(bool playoffs, bool activeOnly, Func<Stats, int> playerSumBy, Func<Retired, int> retiredSumBy, int lastIndex)
        {
            List<string[]> list = new List<string[]>();
            StatType stat = playoffs ? StatType.Playoffs : StatType.Season;
            // Active candidates need an eligible position and at least one Major-league row of
            // this phase for the selected team. They are ranked by the summed field and cut to 50.
            List<Skater> skater = League.SkaterList.Where(x => Eligible(x.Position) && x.CareerStats.Count(y => y.Type == stat && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)) > 0).OrderByDescending(x => x.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)).Sum(playerSumBy)).Take(50).ToList();
            // With activeOnly no retired players are considered; otherwise the top 50 eligible
            // retired players who played for the selected team.
            List<Retired> retired = activeOnly ? new List<Retired>() : League.RetiredList.Where(x => Eligible(x.Position) && x.PlayedFor(SelectedTeam)).OrderByDescending(retiredSumBy).Take(50).ToList();
            foreach (Retired s in retired)
            {
                // Retired players with no games in this phase and team are dropped, so someone
                // with no playoff games stays off playoff lists.
                if (s.GetGamePlayed(playoffs, SelectedTeam) > 0)
                {
                    list.Add(new string[] { s.Id.ToString(), s.Firstname + " " + s.Lastname, s.Position.ToString(), s.GetGamePlayed(playoffs, SelectedTeam).ToString(), s.GetGoal(playoffs, SelectedTeam).ToString(), s.GetAssist(playoffs, SelectedTeam).ToString(), s.GetPoint(playoffs, SelectedTeam).ToString(), s.GetPlusMinus(playoffs, SelectedTeam).ToString(), s.GetPenaltyMinutes(playoffs, SelectedTeam).ToString() });
                }
            }
            // Once the retired rows reach 50, the last one (the lowest, since they came in
            // descending order) sets a bar an active skater must beat. If the 50th retired scorer
            // has 300 goals, a skater with 300 or fewer is skipped, as the stable final sort keeps
            // the retired row ahead on a tie. Below 50 rows, -1000 lets nearly everyone through,
            // including negative plus-minus.
            var min = list.Count < 50 ? -1000 : Convert.ToInt32(list.Last()[lastIndex]);
            foreach (Skater s in skater)
            {
                if (s.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)).Sum(playerSumBy) > min)
                {
                    List<Stats> temp = s.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)).ToList();
                    if (temp.Count > 0)
                    {
                        // A skater whose matching rows add up to zero games is left out even
                        // though rows exist.
                        if (temp.Sum(x => x.GamePlayed) > 0)
                        {
                            list.Add(new string[] { s.ID.ToString(), s.FirstName + " " + s.LastName, s.Position.ToString(), temp.Sum(y => y.GamePlayed).ToString(), temp.Sum(y => y.Goal).ToString(), temp.Sum(y => y.Assist).ToString(), temp.Sum(y => y.Point).ToString(), temp.Sum(y => y.PlusMinus).ToString(), temp.Sum(y => y.PenaltyMinutes).ToString() });
                        }
                    }
                }
            }
            // The final ranking parses the chosen column back to an integer. Ties keep insertion
            // order, so retired rows come before active ones.
            return list.OrderByDescending(x => Convert.ToInt32(x[lastIndex])).Take(50).ToList();
        }

        /// <summary>
        /// Same merge as BuildSkaterList for goalies, with rows [id, name, GP, W, GAA, SVS, SO].
        /// minGame drops goalies with fewer games for the phase and team. orderByDescending sets
        /// whether high or low values rank first; it is false only for GAA, where lower is better.
        /// </summary>
        private List<string[]> BuildGoalieList(bool playoffs, bool activeOnly, Func<IEnumerable<Stats>, float> playerSumBy, Func<Retired, float> retiredSumBy, int lastIndex, int minGame, bool orderByDescending)
        {
            StatType stat = playoffs ? StatType.Playoffs : StatType.Season;
            List<string[]> list = new List<string[]>();
            List<Goalie> goalie = null;
            List<Retired> retired = null;
            // Both candidate sets are sorted in the chosen direction before the 50 cut, so each
            // keeps its best 50 under that record's rule.
            if (orderByDescending)
            {
                goalie = League.GoalieList.Where(x => x.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)).Sum(y => y.GamePlayed) >= minGame).OrderByDescending(x => playerSumBy(x.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)))).Take(50).ToList();
                retired = activeOnly ? new List<Retired>() : League.RetiredList.Where(x => x.Position == Position.G && x.PlayedFor(SelectedTeam) && x.GetGamePlayed(playoffs, SelectedTeam) >= minGame).OrderByDescending(retiredSumBy).Take(50).ToList();
            }
            else
            {
                goalie = League.GoalieList.Where(x => x.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)).Sum(y => y.GamePlayed) >= minGame).OrderBy(x => playerSumBy(x.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)))).Take(50).ToList();
                retired = activeOnly ? new List<Retired>() : League.RetiredList.Where(x => x.Position == Position.G && x.PlayedFor(SelectedTeam) && x.GetGamePlayed(playoffs, SelectedTeam) >= minGame).OrderBy(retiredSumBy).Take(50).ToList();
            }
            foreach (Retired s in retired)
            {
                if (s.GetGamePlayed(playoffs, SelectedTeam) > 0)
                {
                    list.Add(new string[] { s.Id.ToString(), s.Firstname + " " + s.Lastname, s.GetGamePlayed(playoffs, SelectedTeam).ToString(), s.GetWin(playoffs, SelectedTeam).ToString(), s.GetGoalAgainstAverage(playoffs, SelectedTeam).ToString("0.00").Replace(",", "."), s.GetSavePercentage(playoffs, SelectedTeam).ToString("0.000").Replace(",", "."), s.GetShutout(playoffs, SelectedTeam).ToString() });
                }
            }
            // The bar comes from the 50th retired row, parsed with the invariant culture because
            // the cells were written with '.'. With fewer than 50 rows the sentinel is 0 for
            // descending and -1 for ascending, where a negative min means no bound.
            float min = list.Count < 50 ? orderByDescending ? 0 : -1 : float.Parse(list.Last()[lastIndex], CultureInfo.InvariantCulture);
            foreach (Goalie s in goalie)
            {
                bool run = false;
                if (orderByDescending)
                {
                    // A goalie is kept only if its playerSumBy value beats the bar, e.g. more than
                    // 40 shutouts when the 50th retired goalie has 40.
                    run = playerSumBy(s.CareerStats.Where(y => y.Type == StatType.Season && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam))) > min;
                }
                else
                {
                    // For ascending order the value must be strictly below the bar, e.g. a GAA of
                    // 2.10 passes when the 50th retired GAA is 2.15.
                    run = (min < 0 || playerSumBy(s.CareerStats.Where(y => y.Type == StatType.Season && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam))) < min);
                }
                if (run)
                {
                    List<Stats> temp = s.CareerStats.Where(y => y.Type == stat && y.League == LeagueId.Major && (SelectedTeam == -1 || y.Team == SelectedTeam)).ToList();
                    float goalAgainst = temp.Sum(x => x.GoalAgainst);
                    float timeOnIce = temp.Sum(x => x.TOI);
                    float shotAgainst = temp.Sum(x => x.ShotAgainst);
                    float save = temp.Sum(x => x.Save);
                    // The shown GAA and save percentage use the same guarded formulas as Build, so
                    // zero TOI or zero saves give 0.
                    float goalAgainstAverage = timeOnIce > 0 ? goalAgainst / (timeOnIce / 60) : 0;
                    float savePercentage = save > 0 ? save / shotAgainst : 0;
                    if (temp.Count > 0)
                    {
                        if (temp.Sum(x => x.GamePlayed) > 0)
                        {
                            // Only goalies with games in the phase and team get a row; ratio cells
                            // get '.' decimals so the final parse below reads them.
                            list.Add(new string[] { s.ID.ToString(), s.FirstName + " " + s.LastName, temp.Sum(y => y.GamePlayed).ToString(), temp.Sum(y => y.Win).ToString(), goalAgainstAverage.ToString("0.00").Replace(",", "."), savePercentage.ToString("0.000").Replace(",", "."), temp.Sum(y => y.Shutout).ToString() });
                        }
                    }
                }
            }
            // The final sort re-parses the ranking column as a float in the chosen direction and
            // keeps the top 50.
            if (orderByDescending) return list.OrderByDescending(x => float.Parse(x[lastIndex], CultureInfo.InvariantCulture)).Take(50).ToList();
            else return list.OrderBy(x => float.Parse(x[lastIndex], CultureInfo.InvariantCulture)).Take(50).ToList();
        }
    }
}
