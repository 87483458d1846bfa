/*
 * Runs the draft lottery screen: it lists the teams from the league's lottery standing, one row
 * for each team beyond the first sixteen, with each row's two odds columns, and then reveals the
 * drawn first-round order. The constructor builds the rows and shows the owners of the top three
 * picks in three logo slots. The first press of btnOne calls League.Lottery and stores the ordered
 * picks in LotteryResult. btnTwo then reveals one row at a time from the bottom up, and btnThree
 * reveals every row at once. After that, btnOne becomes the exit. ExitAction decides whether
 * leaving the page first runs the lottery, and then returns to the office or the calendar.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Hockey_Legacy_2.Model;

using LANTALIO.Control;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;

using Rg.Plugins.Popup.Services;
using LANTALIO.Enumerable;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alert = LANTALIO.Notifications.Alert;
using Device = Xamarin.Forms.Device;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Lottery : HLMPage
    {
        /// <summary>
        /// Lottery standing captured before the draw; a team's index here is its starting row, and
        /// UpdateList measures movement against it.
        /// </summary>
        List<Team> OriginalPosition { get; set; }
        /// <summary>
        /// First-round picks for next season after the draw, ordered by Total and cut to the number
        /// of lottery rows; it stays null until btnOne is first pressed.
        /// </summary>
        List<Pick> LotteryResult { get; set; }

        DataListView Listview { get; set; }

        /// <summary>
        /// Number of rows revealed so far, counted from the bottom of the list.
        /// </summary>
        int ShowCount { get; set; }

        /// <summary>
        /// Set only once every row has been revealed; it switches btnOne to exiting and lets
        /// ExitAction leave without a prompt.
        /// </summary>
        public bool LotteryDone { get; private set; }

        /// <summary>
        /// Chooses the page ExitAction returns to: the office when true, otherwise the calendar.
        /// </summary>
        bool FromOffice { get; set; }

        public Lottery(bool fromOffice = true) : base(true)
        {
            InitializeComponent();

            Render();

            FromOffice = fromOffice;

            // The app's exit action is routed through ExitAction so that leaving early can warn
            // about simulating the lottery.
            Controller.App.SetExitAction(ExitAction);

            // The page reads next season's picks throughout, so picks are added for League.Year +
            // 1 when none exist yet.
            int pickCountYearPlusOne = League.PickList.Count(x => x.Year == League.Year + 1);
            if (pickCountYearPlusOne == 0)
            {
                League.AddPick(League.Year + 1);
            }

            // Both lists hold 15 entries, one per lottery row of a league with fewer than 32
            // teams. This first list fills the column headed "Top 3 odds".
            List<string> lotteryPercentage = new List<string>
            {
                "49.4%", "38.8%", "33.9%", "28.8%", "26.1%", "23.3%", "20.4%", "19.0%", "16.0%", "11.4%", "9.8%", "8.2%", "6.6%", "5.0%", "3.3%"
            };

            // This list fills the column headed "Top 1 odds".
            List<string> lotteryTopThreePercentage = new List<string>
            {
                "18.5%", "13.5%", "11.5%", "9.5%", "8.5%", "7.5%", "6.5%", "6.0%", "5.0%", "3.5%", "3.0%", "2.5%", "2.0%", "1.5%", "1.0%"
            };

            // A 32-team league has 32 - 16 = 16 lottery rows. The last entry of each list is
            // replaced and the same value is added once more, so both lists reach 16 entries.
            if(League.TeamList.Count == 32)
            {
                lotteryPercentage[lotteryPercentage.Count - 1] = "2.0%";
                lotteryPercentage.Add("2.0%");

                lotteryTopThreePercentage[lotteryTopThreePercentage.Count - 1] = "0.5%";
                lotteryTopThreePercentage.Add("0.5%");
            }

            List <string[]> rows = new List<string[]>();
            List<string[]> images = new List<string[]>();

            string[] informations = new string[] {"#", "", "Team", "Record", "P", "TOP3", "TOP1"}; 

            // Only the first TeamList.Count - 16 teams of this standing are listed. For example,
            // 31 teams give 15 rows.
            OriginalPosition = League.GetLotteryStanding();

            int i = 0;
            foreach (Team item in OriginalPosition.Take(League.TeamList.Count - 16))
            {
                // The row is built from the team's own first-round pick for next season, so a
                // traded pick is shown under its current owner.
                Pick pick = League.PickList.FirstOrDefault(x => x.Year == League.Year + 1 && x.Round == 1 && x.Original == item.ID);

                if(pick == null)
                {
                    // Shows the team's city, its pick count for next season and the league year as
                    // an on-screen message.
                    Controller.SetInformation($"{item.City} {League.PickList.Count(x => x.Original == item.ID && x.Year == League.Year + 1)} {League.Year}");
                }
                Team t = League.GetTeam(pick.Owner);

                string rank = item.Stats.GamePlayed == 0 ? "(0-0-0)" : item.Stats.Fiche.Replace(" ", "");
                string rankPoint = item.Stats.GamePlayed == 0 ? "0" : item.Stats.Points.ToString();

                // When the team still owns its pick, the row shows only its city and logo.
                // Otherwise it shows "Owner (Original)" with the owner's logo.
                if(t.ID == item.ID)
                {
                    rows.Add(new [] { (i + 1).ToString(), "", item.ShortCity, rank, rankPoint, lotteryPercentage[i], lotteryTopThreePercentage[i] });
                    images.Add(new[] { "", "", Controller.GetTeamLogo(item, ImageSize.Small, false), "", "", "", "" });
                }
                else
                {
                    rows.Add(new[] { (i + 1).ToString(), "", $"{t.ShortCity} ({item.ShortCity})", rank, rankPoint, lotteryPercentage[i], lotteryTopThreePercentage[i] });
                    images.Add(new[] { "", "", Controller.GetTeamLogo(t, ImageSize.Small, false), "", "", "", "" });
                }
                i++;
            }

            // Fills the three top slots with the owners of the picks held by the first three teams
            // in the standing, before any draw.
            SetLogos();

            // Seven columns: rank, movement (empty until the draw), team, record, points and the
            // two odds.
            Listview = new DataListView(rows, informations, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
            {
                Width = new[] { Controller.GetListWidth(ListWidth.SingleStat), Controller.GetListWidth(ListWidth.SingleStat), Controller.GetListWidth(ListWidth.Seven),
                    Controller.GetListWidth(ListWidth.Seven), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.TripleStat)},

                TextAlignment = new[] { TextAlignment.Center, TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center,
                TextAlignment.Center, TextAlignment.Center }
            };

            Listview.AddImages(images);
            Listview.SetInformations(new List<string> {"Rank", "", "Team", "Record", "Points", "Top 3 odds", "Top 1 odds"});
            Listview.HeaderBackgroundColor = Controller.GetSecondaryColor(League.ActiveTeam);
            Listview.HeaderTextColor = Color.White;
            Listview.Build();

            listContainer.Children.Add(Listview);

            btnOne.OnClick = BtnOne_Clicked;
            btnTwo.OnClick = BtnTwo_Clicked;
            btnThree.OnClick = BtnThree_Clicked;

            // Runs after Listview is built because the controller navigation registers it.
            SetGameController();
        }

        void SetGameController()
        {
            // The left stick is turned into a no-op on this page.
            LeftThumbStick = (x, y) => { return; };

            // X triggers a long click on the focused row when the focused element is a RowItem.
            ButtonX = () =>
            {
                IGameController g = GameControllerArray.Get();
                if (g != null && g.GetType() == typeof(RowItem)) ((RowItem)g).OnLongClick();
                return;
            };

            // The navigation grid is the button row on top of the list, and focus starts on the
            // first button.
            GameControllerArray.AddRow(new List<IGameController> { btnOne, btnTwo, btnThree });
            GameControllerArray.AddListview(Listview, false);
            GameControllerArray.SetForceListViewScroll(Listview);
            GameControllerArray.SetActive(0, 0);
        }

        void SetLogos()
        {
            // Each slot looks up the next-season, round-one pick whose Original is the team at
            // index 0, 1 or 2 of the standing, and shows that pick's owner.
            SetFirstLogo(League.GetTeam(League.PickList.First(x => x.Year == League.Year + 1 && x.Round == 1 && x.Original == OriginalPosition[0].ID).Owner));
            SetSecondLogo(League.GetTeam(League.PickList.First(x => x.Year == League.Year + 1 && x.Round == 1 && x.Original == OriginalPosition[1].ID).Owner));
            SetThirdLogo(League.GetTeam(League.PickList.First(x => x.Year == League.Year + 1 && x.Round == 1 && x.Original == OriginalPosition[2].ID).Owner));
        }

        /// <summary>
        /// Rows before whiteTo are reduced to their rank number, and rows from whiteTo to the end
        /// show the drawn result. The odds tables must be rebuilt here exactly as in the
        /// constructor, because each revealed row takes its odds from its team's starting index.
        /// </summary>
        public void UpdateList(int whiteTo)
        {
            List<string> lotteryPercentage = new List<string>
            {
                "49.4%", "38.8%", "33.9%", "28.8%", "26.1%", "23.3%", "20.4%", "19.0%", "16.0%", "11.4%", "9.8%", "8.2%", "6.6%", "5.0%", "3.3%"
            };

            List<string> lotteryTopThreePercentage = new List<string>
            {
                "18.5%", "13.5%", "11.5%", "9.5%", "8.5%", "7.5%", "6.5%", "6.0%", "5.0%", "3.5%", "3.0%", "2.5%", "2.0%", "1.5%", "1.0%"
            };

            if (League.TeamList.Count == 32)
            {
                lotteryPercentage[lotteryPercentage.Count - 1] = "2.0%";
                lotteryPercentage.Add("2.0%");

                lotteryTopThreePercentage[lotteryTopThreePercentage.Count - 1] = "0.5%";
                lotteryTopThreePercentage.Add("0.5%");
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // The blanking runs on the main thread, while the filling loop below writes
                // RowItems directly.
                for (int i = 0; i < whiteTo; i++)
                {
                    Listview.RowItems[i].Text = new[] { (i + 1).ToString(), "", "", "", "", "", "" };
                    Listview.RowItems[i].Images = new[] { "", "", "", "", "", "", "" };
                }
            });

            // Each revealed row i shows the pick drawn at position i, with that pick's original
            // team's record and odds.
            for (int i = whiteTo; i < League.TeamList.Count - 16; i++)
            {
                Pick p = LotteryResult[i];

                Team original = League.GetTeam(p.Original);
                Team owner = League.GetTeam(p.Owner);

                int idx = OriginalPosition.IndexOf(original);

                Color[] teamTextColor = new Color[] { Theme.MainTextColor, Theme.MainTextColor, Theme.MainTextColor, Theme.MainTextColor, Theme.MainTextColor, Theme.MainTextColor, Theme.MainTextColor };

                string diff = "";

                // The team's starting row is compared with its drawn row. If a team starts at
                // index 4 and is drawn to row 0, its row shows "+4" in green. If a team starts at
                // index 0 and lands at row 2, its row shows "-2" in red. An unchanged position
                // leaves the column empty in the main text color.
                int dbIdx = OriginalPosition.IndexOf(original);

                if (dbIdx > i)
                {
                    diff = $"+{dbIdx - i}";
                    teamTextColor[1] = Color.Green;
                }  
                else if (dbIdx < i)
                {
                    diff = (dbIdx - i).ToString();
                    teamTextColor[1] = Color.Red;
                }

                string rank = original.Stats.GamePlayed == 0 ? "(0-0-0)" : original.Stats.Fiche.Replace(" ", "");
                string rankPoint = original.Stats.GamePlayed == 0 ? "0" : original.Stats.Points.ToString();

                if (owner.ID == original.ID)
                {
                    Listview.RowItems[i].Text = new[] { (i + 1).ToString(), diff, original.ShortCity, rank, rankPoint, lotteryPercentage[idx], lotteryTopThreePercentage[idx] };
                    Listview.RowItems[i].Images = new[] { "", "", Controller.GetTeamLogo(original, ImageSize.Small, false), "", "", "", "" };
                }
                else
                {
                    Listview.RowItems[i].Text = new[] { (i + 1).ToString(), diff, $"{owner.ShortCity} ({original.ShortCity})", rank, rankPoint, lotteryPercentage[idx], lotteryTopThreePercentage[idx] };
                    Listview.RowItems[i].Images = new[] { "", "", Controller.GetTeamLogo(owner, ImageSize.Small, false), "", "", "", "" };
                }

                Listview.RowItems[i].UpdateTextColor(teamTextColor);

                // A top-three slot is filled only when its row is revealed, so the slots stay
                // blank until the reveal reaches the top.
                if (i == 0) SetFirstLogo(owner);
                else if(i == 1) SetSecondLogo(owner);
                else if(i == 2) SetThirdLogo(owner);
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // The refresh and scroll are queued on the main thread after the row edits, and
                // they bring the newest revealed row into view.
                Listview.Refresh();
                Listview.ScrollTo(whiteTo - 1);
            });
        }

        void BtnThree_Clicked()
        {
            // Marks every row as revealed at once: whiteTo becomes 0, so UpdateList fills all rows
            // from LotteryResult.
            ShowCount = League.TeamList.Count - 16;

            UpdateList(ShowCount - ShowCount);
            Listview.ScrollTo(Listview.RowItems[ShowCount - ShowCount], ScrollToPosition.MakeVisible, false);

            // Only btnOne, already relabeled EXIT, stays visible, and controller focus moves to
            // it.
            btnOne.IsVisible = true;
            btnTwo.IsVisible = false;
            btnThree.IsVisible = false;

            LotteryDone = true;
            GameControllerArray.SetActive(btnOne);
        }

        void BtnTwo_Clicked()
        {
            // Each press reveals one more row from the bottom. With 16 rows, the first press sets
            // ShowCount to 1 and calls UpdateList(15), which fills only row 15. The sixteenth
            // press calls UpdateList(0), which fills row 0.
            int remaining = League.TeamList.Count - 16;

            if (ShowCount < remaining)
            {
                ShowCount++;
                Controller.SetInformation(ShowCount.ToString());
                UpdateList(remaining - ShowCount);
                Listview.ScrollTo(Listview.RowItems[remaining - ShowCount], ScrollToPosition.MakeVisible, false);
            }

            // When the last row has been shown, the page switches to the exit state, the same way
            // btnThree does.
            if (ShowCount >= remaining)
            {
                btnOne.IsVisible = true;
                btnTwo.IsVisible = false;
                btnThree.IsVisible = false;

                LotteryDone = true;
                GameControllerArray.SetActive(btnOne);
            }
            else
            {
                GameControllerArray.SetActive(btnTwo);
            }
        }

        void BtnOne_Clicked()
        {
            // The first press draws the lottery, and later presses (after a full reveal) leave the
            // page.
            if (!LotteryDone)
            {
                int remaining = League.TeamList.Count - 16;

                League.Lottery(League.GetLotteryStanding());

                // The round-one picks for next season are sorted ascending by Total, and the first
                // `remaining` become the drawn order used by UpdateList.
                LotteryResult = League.PickList.Where(x => x.Year == League.Year + 1 && x.Round == 1).OrderBy(x => x.Total).ToList().Take(remaining).ToList();

                btnOne.IsVisible = false;
                btnTwo.IsVisible = true;
                btnThree.IsVisible = true;

                btnOne.Text = "EXIT";

                // The three top slots are cleared so that the reveal can fill them later.
                SetFirstLogo(null); SetSecondLogo(null); SetThirdLogo(null);

                ShowCount = 0;
                // With ShowCount at 0, whiteTo equals the row count, so every row is blanked and
                // none is filled yet.
                UpdateList(remaining - ShowCount);

                GameControllerArray.SetActive(btnTwo);
            }
            else
            {
                ExitAction();
            }
        }

        public override void SetColors()
        {
            layout.BackgroundColor = Theme.ContentColor;

            // All three buttons use the same background, taken from the active team's primary
            // color against Theme.ItemColor, with a text color chosen for that background.
            btnOne.BackgroundColor = Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ItemColor);
            btnOne.TextColor = Controller.GetTextColor(btnOne.BackgroundColor);
            btnOne.Build();

            btnTwo.BackgroundColor = Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ItemColor);
            btnTwo.TextColor = Controller.GetTextColor(btnTwo.BackgroundColor);
            btnTwo.Build();

            btnThree.BackgroundColor = Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ItemColor);
            btnThree.TextColor = Controller.GetTextColor(btnThree.BackgroundColor);
            btnThree.Build();

            stkOne.BackgroundColor = Theme.ItemColor;
            stkTwo.BackgroundColor = Theme.ItemColor;
            stkThree.BackgroundColor = Theme.ItemColor;

            lblOvrOne.TextColor = Theme.MainTextColor;
            lblOvrTwo.TextColor = Theme.MainTextColor;
            lblOvrThree.TextColor = Theme.MainTextColor;

            lblTeamOne.TextColor = Theme.MainTextColor;
            lblTeamTwo.TextColor = Theme.MainTextColor;
            lblTeamThree.TextColor = Theme.MainTextColor;
        }

        public override void SetText()
        {
            Title = "Lottery";
            Controller.SetTitle(Title);
        }

        /// <summary>
        /// A null team clears the slot's label and image, and otherwise the slot shows the team's
        /// city and large logo. SetSecondLogo and SetThirdLogo do the same for the other slots.
        /// </summary>
        public void SetFirstLogo(Team team)
        {
            if(team != null)
            {
                lblTeamOne.Text = team.City;
                imgOne.Source = Controller.GetTeamLogo(team, ImageSize.Large, false);
            }
            else
            {
                lblTeamOne.Text = "";
                imgOne.Source = "";
            }
        }

        public void SetSecondLogo(Team team)
        {
            if(team != null)
            {
                lblTeamTwo.Text = team.City;
                imgTwo.Source = Controller.GetTeamLogo(team, ImageSize.Large, false);
            }
            else
            {
                lblTeamTwo.Text = "";
                imgTwo.Source = "";
            }
        }

        public void SetThirdLogo(Team team)
        {
            if(team != null)
            {
                lblTeamThree.Text = team.City;
                imgThree.Source = Controller.GetTeamLogo(team, ImageSize.Large, false);
            }
            else
            {
                lblTeamThree.Text = "";
                imgThree.Source = "";
            }
        }

        public override void SetImages() { }
        public override void SetGestures() { }
        public override void SetToolbar() { }

        void ExitAction()
        {
            // Leaving before the reveal finishes opens a warning. Its EXIT button calls
            // League.Lottery, closes the popup, navigates, restores the sidebar and visibility,
            // and clears the exit action. Its CANCEL button only closes the popup.
            if (!LotteryDone)
            {
                List<CustomButton> alerButtons = LayoutFactory.GetButtons(new List<string> { "EXIT", "CANCEL" }, new List<bool> { false, true });
                alerButtons[0].OnClick = () =>
                {
                    League.Lottery(League.GetLotteryStanding());

                    PopupNavigation.Instance.PopAsync(true);
                    if (FromOffice) Controller.ForcePush(new Office(null), false);
                    else Controller.ForcePush(new Calendar(), false);

                    Controller.App.SetAllVisible();
                    Controller.SetSideBar();
                    Controller.App.SetExitAction(null);
                };
                alerButtons[1].OnClick = () => { PopupNavigation.Instance.PopAsync(true); };

                PopupNavigation.Instance.PushAsync(new Alert(UserTeam, "Warning", "If you exit, the lottery will be simulated", alerButtons, true, true), true);
            }
            else
            {
                // After a completed reveal, the page navigates straight away with the same cleanup
                // as the alert's EXIT path.
                if (FromOffice) Controller.ForcePush(new Office(null), false);
                else Controller.ForcePush(new Calendar(), false);

                Controller.App.SetAllVisible();
                Controller.SetSideBar();
                Controller.App.SetExitAction(null);
            }
        }

        /// <summary>
        /// Only defers to the base page.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
