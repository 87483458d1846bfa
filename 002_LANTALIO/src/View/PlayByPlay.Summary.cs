/*
 * Builds the summary parts of the play-by-play page and handles leaving it. SetStatsGrid fills the
 * home or away stats grid with one row of labels per skater. Those labels start at zero and are
 * kept in the shared lists StatsHomeList, StatsAwayList and TeamStatsNameLabels, so other code can
 * reach them later. GetActionLayout builds one event row and GetGoalLayout builds a goal card,
 * while SetThreeStars fills the three-stars panel from Game.ThreeStars. ExitAction either
 * navigates straight back or, before the game is over, asks for confirmation and compiles the
 * stats first. OnAppearing and OnDisappearing switch the toolbar color between the home team and
 * the active team.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FFImageLoading;
using FFImageLoading.Forms;
using HLMCore.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Hockey_Legacy_2.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
	public partial class PlayByPlay : HLMPage
	{
        #region Private
        private void SetStatsGrid(Team team)
        {
            // The side is picked only by comparing IDs with Game.Home, so any team whose ID is not
            // the home ID is handled as away.
            bool isHome = Game.Home.ID == team.ID;
            List<Label[]> labelList = isHome ? StatsHomeList : StatsAwayList;
            Grid grid = isHome ? gridStatsHome : gridStatsAway;
            List<Player> skaterList = isHome ? SkatersHome : SkatersAway;
            // index alternates the row colors (even rows get RowColor, odd rows get
            // AlternateRowColor). It is incremented before the labels are placed, so the first
            // skater lands in grid row 1 and row 0 is not used by this loop.
            int index = 0;
            foreach(Player player in skaterList)
            {
                // The name gets a leading space, and ShortFirstName is joined straight to LastName
                // with no separator added here.
                CustomLabel lblName = new CustomLabel()
                {
                    Text = " " + player.ShortFirstName + player.LastName,
                    FontSize = 13,
                    BackgroundColor = index % 2 == 0 ? Controller.UserConfig.Theme.RowColor : Controller.UserConfig.Theme.AlternateRowColor,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.MainTextColor
                };
                // The stat labels start as "0" (and "0:00" for time) placeholders; they are stored
                // in labelList below so their values can be written later.
                CustomLabel lblGoal = new CustomLabel()
                {
                    Text = "0",
                    FontSize = 13,
                    BackgroundColor = index % 2 == 0 ? Controller.UserConfig.Theme.RowColor : Controller.UserConfig.Theme.AlternateRowColor,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.MainTextColor,
                };
                CustomLabel lblAssist = new CustomLabel()
                {
                    Text = "0",
                    FontSize = 13,
                    BackgroundColor = index % 2 == 0 ? Controller.UserConfig.Theme.RowColor : Controller.UserConfig.Theme.AlternateRowColor,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.MainTextColor,
                };
                CustomLabel lblShots = new CustomLabel()
                {
                    Text = "0",
                    FontSize = 13,
                    BackgroundColor = index % 2 == 0 ? Controller.UserConfig.Theme.RowColor : Controller.UserConfig.Theme.AlternateRowColor,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.MainTextColor,
                };
                CustomLabel lblHits = new CustomLabel()
                {
                    Text = "0",
                    FontSize = 13,
                    BackgroundColor = index % 2 == 0 ? Controller.UserConfig.Theme.RowColor : Controller.UserConfig.Theme.AlternateRowColor,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.MainTextColor,
                };
                CustomLabel lblTime = new CustomLabel()
                {
                    Text = "0:00",
                    FontSize = 13,
                    BackgroundColor = index % 2 == 0 ? Controller.UserConfig.Theme.RowColor : Controller.UserConfig.Theme.AlternateRowColor,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.MainTextColor
                };

                // The array order is the grid column order: name, goals, assists, shots, hits,
                // time.
                Label[] labelStats = new Label[] { lblName, lblGoal, lblAssist, lblShots, lblHits, lblTime };

                // labelList is only appended to and never cleared, so calling this twice for the
                // same team adds a second set of rows.
                labelList.Add(labelStats);
                index++;

                if (player.IsProspect)
                {
                    // Prospects open a RookieCard, looked up by ID in League.RookieList when the
                    // label is tapped. First throws if no rookie has that ID.
                    lblName.OnClick = () => { Controller.Push(new RookieCard(League.RookieList.First(x => x.ID == player.ID)), true); };
                    LayoutFactory.SetLongPress(lblName, () => { Controller.Push(new RookieCard(League.RookieList.First(x => x.ID == player.ID)), true); });
                }
                else
                {
                    // Other players open a PlayerCard. For both kinds, a tap and a long press do
                    // the same thing.
                    lblName.OnClick = () => { Controller.Push(new PlayerCard(player, true), true); };
                    LayoutFactory.SetLongPress(lblName, () => { Controller.Push(new PlayerCard(player, true), true); });
                }

                for(int i = 0; i < labelStats.Length; i ++)
                {
                    // Grid.Children.Add takes (view, column, row), so i is the column and index is
                    // the row.
                    grid.Children.Add(labelStats[i], i, index);
                }

                // TeamStatsNameLabels collects the name labels from both teams in one list.
                TeamStatsNameLabels.Add(lblName);
                // Each skater adds one 25-unit row definition to the grid.
                grid.RowDefinitions.Add(new RowDefinition() { Height = 25 });
            }
        }
        /// <summary>
        /// Builds one horizontal row with the event time, the acting team's small logo and the
        /// event text; index only picks the alternating background color.
        /// </summary>
        private StackLayout GetActionLayout(GameEvent e, int index)
        {
            StackLayout bg = new StackLayout() { Orientation = StackOrientation.Horizontal, Padding = new Thickness(8), BackgroundColor = index % 2 == 0 ? Controller.UserConfig.Theme.RowColor : Controller.UserConfig.Theme.AlternateRowColor };

            Label timeLabel = new Label() { FontSize = 13, TextColor = Theme.MainTextColor, Text = GetTimeString(e.Time) };

            Image logoImage = new Image()
            {
                HeightRequest = 15,
                WidthRequest = 15,
                Aspect = Aspect.AspectFit,
                Source = Controller.GetTeamLogo(League.GetTeam(e.Team), ImageSize.Small)
            };

            Label actionLabel = new Label() { FontSize = 13, TextColor = Theme.MainTextColor, Text = e.GetText() };
            // Goal events are shown in bold so they stand out in the list.
            if (e.Action == GameEventType.Goal) { actionLabel.FontAttributes = FontAttributes.Bold; };

            bg.Children.Add(timeLabel);
            bg.Children.Add(logoImage);
            bg.Children.Add(actionLabel);

            return bg;
        }
        private void SetThreeStars()
        {
            lblThreeStars.TextColor = Theme.MainTextColor;
            stkThreeStars.BackgroundColor = Theme.SimulationBottomSheetColor;

            frameStarOne.BackgroundColor = Theme.ItemColor;
            threeStarsNameOne.TextColor = Theme.MainTextColor;
            threeStarsStatsOne.TextColor = Theme.LightTextColor;
            threeStarsLabelOne.TextColor = Theme.MainTextColor;

            frameStarTwo.BackgroundColor = Theme.ItemColor;
            threeStarsNameTwo.TextColor = Theme.MainTextColor;
            threeStarsStatsTwo.TextColor = Theme.LightTextColor;
            threeStarsLabelTwo.TextColor = Theme.MainTextColor;

            frameStarThree.BackgroundColor = Theme.ItemColor;
            threeStarsNameThree.TextColor = Theme.MainTextColor;
            threeStarsStatsThree.TextColor = Theme.LightTextColor;
            threeStarsLabelThree.TextColor = Theme.MainTextColor;

            // Each Game.ThreeStars entry is read as: [0] player ID, [1] to [3] stats, and [4]
            // equal to 1 when the player is on the home team. The slot code below reads indexes 0
            // to 2 directly, so it relies on exactly three entries being present.
            Player[] players = new Player[3];
            bool[] homeTeam = new bool[3];
            int[][] threeStars = new int[3][];
            int[] numbers = new int[3];

            for(int i = 0; i < Game.ThreeStars.Count; i++)
            {
                Player p = League.GetPlayer(Game.ThreeStars[i][0]);
                players[i] = p;
                homeTeam[i] = Game.ThreeStars[i][4] == 1;
                threeStars[i] = new int[] { Game.ThreeStars[i][1], Game.ThreeStars[i][2], Game.ThreeStars[i][3] };
                // The jersey number is copied here so that a number of 0 can be left out of the
                // stats line.
                numbers[i] = p.Number;
            }

            //One
            threeStarsMugShotOne.SetPlayer(players[0], homeTeam[0] ? Game.Home : Game.Away);
            threeStarsNameOne.Text = players[0].ShortFirstName + players[0].LastName;
            // A first stat of -1 marks a goalie line, where [1] is saves and [2] is shots. Goals
            // against are shots minus saves, so (-1, 28, 30) gives "2GA 28SV". Otherwise the stats
            // are goals, assists and shots, so (1, 2, 5) gives "1G 2A 5S".
            string extra = threeStars[0][0] == -1 ? (threeStars[0][2] - threeStars[0][1]).ToString() + "GA " + threeStars[0][1].ToString() + "SV" : threeStars[0][0].ToString() + "G " + threeStars[0][1].ToString() + "A " + threeStars[0][2].ToString() + "S";
            // A number of 0 drops the "#n - " prefix. Number 17 gives "#17 - " + position + " - 1G
            // 2A 5S".
            threeStarsStatsOne.Text = (numbers[0] == 0 ? "" : "#" + numbers[0].ToString() + " - ") + players[0].Position.ToString() + " - " + extra;

            //Two
            threeStarsMugShotTwo.SetPlayer(players[1], homeTeam[1] ? Game.Home : Game.Away);
            threeStarsNameTwo.Text = players[1].ShortFirstName + players[1].LastName;
            // Same goalie and skater formatting as the first star, applied to the second entry.
            extra = threeStars[1][0] == -1 ? (threeStars[1][2] - threeStars[1][1]).ToString() + "GA " + threeStars[1][1].ToString() + "SV" : threeStars[1][0].ToString() + "G " + threeStars[1][1].ToString() + "A " + threeStars[1][2].ToString() + "S";
            threeStarsStatsTwo.Text = (numbers[1] == 0 ? "" : "#" + numbers[1].ToString() + " - ") + players[1].Position.ToString() + " - " + extra;

            //Three
            threeStarsMugShotThree.SetPlayer(players[2], homeTeam[2] ? Game.Home : Game.Away);
            threeStarsNameThree.Text = players[2].ShortFirstName + players[2].LastName;
            extra = threeStars[2][0] == -1 ? (threeStars[2][2] - threeStars[2][1]).ToString() + "GA " + threeStars[2][1].ToString() + "SV" : threeStars[2][0].ToString() + "G " + threeStars[2][1].ToString() + "A " + threeStars[2][2].ToString() + "S";
            // Here Position is converted by string concatenation instead of an explicit ToString,
            // which gives the same text.
            threeStarsStatsThree.Text = (numbers[2] == 0 ? "" : "#" + numbers[2].ToString() + " - ") + players[2].Position + " - " + extra;
        }
        #region Events
        /// <summary>
        /// Builds a rounded card for a goal event. e.Players[0] is the scorer and any later entries
        /// are the assisting players.
        /// </summary>
        private Frame GetGoalLayout(GameEvent e)
        {
            bool isHome = Game.Home.ID == e.Team;
            Team team = League.GetTeam(e.Team);
            Player player = League.GetPlayer(e.Players.First());
            // The scorer's count is the season goal total from GetThisYearStats plus GetGoalCount
            // for this player up to e.Time. It is shown in parentheses only when the game was not
            // already simmed.
            int playerCount = player.GetThisYearStats(Game.StatType, Game.LeagueId).Goal + GetGoalCount(isHome, e.Time, player.ID);

            Frame bg = new Frame() { CornerRadius = 10, BackgroundColor = Theme.ItemColor, HasShadow = false, Padding = 5, Margin = 10 };

            StackLayout allStk = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Theme.ItemColor,
                Spacing = 0
            };

            StackLayout stk = new StackLayout() { Orientation = StackOrientation.Horizontal, Margin = new Thickness(5), Spacing = 10 };

            RoundImage playerImage = new RoundImage();
            playerImage.SetPlayer(player, team);
            playerImage.HeightRequest = 50;
            playerImage.WidthRequest = 50;
            playerImage.VerticalOptions = LayoutOptions.StartAndExpand;
            playerImage.HorizontalOptions = LayoutOptions.Fill;

            StackLayout infoStk = new StackLayout() { Orientation = StackOrientation.Vertical, Spacing = 3 };

            stk.Children.Add(playerImage);
            stk.Children.Add(infoStk);

            Label playerNameLabel = new Label() { FontSize = 16, FontAttributes = FontAttributes.Bold, TextColor = Theme.MainTextColor, Text = player.FirstName + " " + player.LastName + (WasAlreadySimmed ? "" : " (" + playerCount.ToString() + ")") };
            Label assistLabel = new Label() { FontSize = 12, TextColor = Theme.LightTextColor};
            // A goal with only the scorer in e.Players is labeled "Unassisted".
            if (e.Players.Count == 1)
            {
                assistLabel.Text = "Unassisted";
            }
            else
            {
                for (int i = 1; i < e.Players.Count; i++)
                {
                    Player assistPlayer = League.GetPlayer(e.Players[i]);
                    // An assist count is built the same way as the goal count: season assists plus
                    // GetAssistCount for this player up to e.Time.
                    int count = assistPlayer.GetThisYearStats(Game.StatType, League.ActiveLeague).Assist + GetAssistCount(isHome, e.Time, assistPlayer.ID);
                    assistLabel.Text = assistLabel.Text + assistPlayer.ShortFirstName + assistPlayer.LastName + (WasAlreadySimmed ? ", " : " (" + count.ToString() + "), ");
                }

                assistLabel.Text = assistLabel.Text.Remove(assistLabel.Text.Length - 2);
            }
            // GetGoalCount with only a side and e.Time gives each team's running score at the
            // moment of this goal, not the final score.
            Label scoreLabel = new Label() { FontSize = 13, FontAttributes = FontAttributes.Bold, TextColor = Theme.LightTextColor, Text = GetTimeString(e.Time) + " " + Game.Home.ShortCity + " " + GetGoalCount(true, e.Time).ToString() + " - " + Game.Away.ShortCity + " " + GetGoalCount(false, e.Time).ToString() };

            infoStk.Children.Add(playerNameLabel);
            infoStk.Children.Add(assistLabel);
            infoStk.Children.Add(scoreLabel);

            // The "PP" label is always built but is only added to the card for power-play goals.
            Label specialLabel = new Label() { FontSize = 15, TextColor = Theme.MainTextColor, FontAttributes = FontAttributes.Bold | FontAttributes.Italic, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.End, Padding = new Thickness(5, 0), Text = "PP"};

            // For goal events, e.Informations must hold a boxed bool. Unboxing null throws a
            // NullReferenceException and any other type throws an InvalidCastException.
            if ((bool)e.Informations) //PP Goal
            {
                stk.Children.Add(specialLabel);
            }

            allStk.Children.Add(stk);

            bg.Content = allStk;

            return bg;
        }
        #endregion
        #endregion

        #region Protected
        /// <summary>
        /// Leaving the page sets the toolbar back to the active team's primary color, undoing the
        /// home-team color set in OnAppearing.
        /// </summary>
        protected override void OnDisappearing()
        {
            Controller.SetToolbarColor(Controller.GetPrimaryColor(ActiveTeam));

            base.OnDisappearing();
        }
        private void ExitAction()
        {
            try
            {
                // When the game is over and was already simmed, the page simply pops. Otherwise
                // the return page is chosen from FromPage.
                if (GameOver)
                {
                    if (WasAlreadySimmed)
                    {
                        Controller.Pop();
                    }
                    else
                    {
                        // A FromPage value not listed in this chain pushes no page, but the app
                        // state reset below still runs.
                        if (FromPage == FromPage.Office) //From Office Method
                        {
                            Controller.ForcePush(new Office());
                        }
                        else if (FromPage == FromPage.Calendar)  //From Calendar Method
                        {
                            Controller.ForcePush(new Calendar());
                        }
                        else if (FromPage == FromPage.TournamentWJC) //From World Junior Method
                        {
                            // The World Juniors tournament gets this game's result before its card
                            // is shown. First throws if there is no tournament of that type.
                            Tournament wj = League.Tournaments.First(x => x.Type == TournamentType.WJ);
                            wj.UpdateTournamentProgress(Game);
                            Controller.ForcePush(new TournamentCard(wj, 1));
                        }
                        else if (FromPage == FromPage.TournamentWC) //From World Championship Method
                        {
                            Tournament w = League.Tournaments.First(x => x.Type == TournamentType.WC);
                            w.UpdateTournamentProgress(Game);
                            Controller.ForcePush(new TournamentCard(w, 1));
                        }
                        else if (FromPage == FromPage.Playoffs) //From Playoffs
                        {
                            Controller.ForcePush(new Playoffs());
                        }

                        // These three resets run after every non-simmed exit, whichever page was
                        // pushed.
                        Controller.App.SetAllVisible(); //Makes all the layouts visible again
                        Controller.SetSideBar(); //Sets the sidebar to the generic one
                        Controller.App.SetExitAction(null);
                    }
                }
                else
                {
                    // While the game is still going, exiting needs confirmation through a popup
                    // with EXIT and CANCEL buttons.
                    List<CustomButton> buttons = LayoutFactory.GetButtons(new List<string>() { "EXIT", "CANCEL" }, new List<bool>() { false, true });
                    buttons[0].OnClick = () =>
                    {
                        // Confirming marks the game as exited and compiles its stats, matching the
                        // warning that the game will be simulated. A series winner is compiled
                        // only when the game belongs to a Serie.
                        GameExited = true;

                        Game.CompileStats();
                        if (Serie != null)
                        {
                            Serie.CompileWinner();
                        }
                        // The popup is dismissed before navigation starts. PopAsync is not
                        // awaited, so navigation does not wait for it to finish.
                        Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                        if (FromPage == FromPage.Office) //From Office Method
                        {
                            Controller.ForcePush(new Office());
                        }
                        else if (FromPage == FromPage.Calendar)  //From Calendar Method
                        {
                            Controller.ForcePush(new Calendar());
                        }
                        else if (FromPage == FromPage.TournamentWJC) //From World Junior Method
                        {
                            // In this path the World Juniors tournament is found by its Name
                            // string, not by its TournamentType.
                            Tournament wj = League.Tournaments.First(x => x.Name == "World Juniors");
                            wj.UpdateTournamentProgress(Game);
                            Controller.ForcePush(new TournamentCard(wj, 1));
                        }
                        else if (FromPage == FromPage.TournamentWC) //From World Championship Method
                        {
                            Tournament w = League.Tournaments.First(x => x.Type == TournamentType.WC);
                            w.UpdateTournamentProgress(Game);
                            Controller.ForcePush(new TournamentCard(w, 1));
                        }
                        else if (FromPage == FromPage.Playoffs) //From Playoffs
                        {
                            Controller.ForcePush(new Playoffs());
                        }

                        Controller.App.SetAllVisible(); //Makes all the layouts visible again
                        Controller.SetSideBar(); //Sets the sidebar to the generic one
                        Controller.App.SetExitAction(null);
                    };
                    // CANCEL only closes the popup, so the game stays as it is.
                    buttons[1].OnClick = () => { Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(); };

                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Notifications.Alert(UserTeam, "Warning", "If you exit, the game will be simulated", buttons));
                }
            }
            catch (Exception e)
            {
                // Any exception in the exit logic is reported with the tag "playbyplay" and then
                // swallowed, so the user stays on the current page.
                Controller.SendExceptionFile(e, "playbyplay");
            }
        }
        #endregion

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The toolbar takes the home team's primary color while this page is shown.
            // OnDisappearing restores the active team's color.
            Controller.SetToolbarColor(Controller.GetPrimaryColor(Game.Home));
        }
    }
}
