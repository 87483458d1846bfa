/*
 * Drives the display side of a hockey game-simulation page. It paints the page from the theme and
 * the two teams' colors, and fills in team names, logos and starting goalies. SetGestures wires
 * the start, sim and speed buttons and the tab taps and swipes; taps and swipes go through SetTab,
 * which picks one of three panels and then calls SetGameRows. As play advances, UpdateStatsGrid
 * takes the events between two clock values and adds them to the per-skater label rows and the
 * goalie lines. GameEndedAsync compiles results and turns the start button into an exit button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Visual;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayByPlay : HLMPage
    {
        /// <summary>
        /// Highlights one of the three tab strips with the home team's primary color, shown against
        /// the content color, and shows only the matching panel: 1 is the box score, 2 the
        /// play-by-play, 3 the stats. Any other index leaves the tabs and panels as they are. In
        /// every case it ends by calling SetGameRows.
        /// </summary>
        void SetTab(int index)
        {
            if(index == 1)
            {
                stkTabOne.BackgroundColor = Controller.PrimaryColorFromBackground(Game.Home, Theme.ContentColor);
                stkTabTwo.BackgroundColor = Theme.ItemColor;
                stkTabThree.BackgroundColor = Theme.ItemColor;
                stkBoxScore.IsVisible = true;
                stkPlayByPlay.IsVisible = false;
                stkStats.IsVisible = false;
            }
            else if (index == 2)
            {
                stkTabOne.BackgroundColor = Theme.ItemColor;
                stkTabTwo.BackgroundColor = Controller.PrimaryColorFromBackground(Game.Home, Theme.ContentColor);
                stkTabThree.BackgroundColor = Theme.ItemColor;
                stkBoxScore.IsVisible = false;
                stkPlayByPlay.IsVisible = true;
                stkStats.IsVisible = false;
            }

            if(index == 3)
            {
                stkTabOne.BackgroundColor = Theme.ItemColor;
                stkTabTwo.BackgroundColor = Theme.ItemColor;
                stkTabThree.BackgroundColor = Controller.PrimaryColorFromBackground(Game.Home, Theme.ContentColor);
                stkBoxScore.IsVisible = false;
                stkPlayByPlay.IsVisible = false;
                stkStats.IsVisible = true;
            }
            SetGameRows();
        }

        /// <summary>
        /// Turns a clock value in seconds into an "mm:ss" string within one period by taking off
        /// whole 1200-second periods. For example, 3000 becomes 600, which gives "10:00", and 1500
        /// becomes 300, which gives "05:00".
        /// </summary>
        string GetTimeString(int time)
        {
            // Values of 3600 or more are pinned to 1200 and shown as "20:00".
            if (time < 3600)
            {
                if (time > 2400)
                    time -= 2400;
                // Exactly 2400 skips the first subtraction but passes this one, so it becomes 1200
                // and shows "20:00".
                if (time > 1200)
                    time -= 1200;
                // A negative value counts back from an overtime length of 1200 seconds in the
                // playoffs and 300 otherwise. For example, -60 in a regular-season game becomes
                // 240, which shows "04:00".
                if (time < 0)
                    time = (Game.Playoff ? 1200 : 300) - Math.Abs(time);
            }
            else
                time = 1200;

            var minutes = time / 60;
            var seconds = time - (minutes * 60);
            // Pads each part to two digits, so 5 minutes and 7 seconds gives "05:07".
            return (minutes <= 9 ? "0" + minutes : minutes.ToString()) + ":" + (seconds <= 9 ? "0" + seconds : seconds.ToString());
        }

        /// <summary>
        /// Sets the power-play badge. When show is false the text is cleared and the background
        /// matches the time strip, so the badge blends in. When hasBothTeam is true the badge reads
        /// "4 on 4" and keeps its current colors. Otherwise it takes the team's primary color and
        /// reads "PP" plus the team's short city in upper case.
        /// </summary>
        void ShowPP(Team team, bool show, bool hasBothTeam)
        {
            if (!show)
            {
                lblPP.BackgroundColor = stkTimeLeft.BackgroundColor;
                lblPP.Text = "";
            }
            else
            {
                if(hasBothTeam)
                {
                    lblPP.Text = "4 on 4";
                }
                else
                {
                    lblPP.BackgroundColor = Controller.GetPrimaryColor(team);
                    lblPP.TextColor = Controller.ColorFromBackground(Color.White, BackgroundColor);
                    lblPP.Text = "PP " + team.ShortCity.ToUpper();
                }

            }
        }

        /// <summary>
        /// Applies theme colors to every label and strip. It also resets all three tab strips to
        /// ItemColor, so the highlight for the active tab has to be set again through SetTab.
        /// </summary>
        public override void SetColors()
        {
            layout.BackgroundColor = Theme.ContentColor;
            btnSim.BackgroundColor = Controller.PrimaryColorFromBackground(Game.Home, Theme.ContentColor);
            btnStart.BackgroundColor = Controller.PrimaryColorFromBackground(Game.Home, Theme.ContentColor);
            btnSpeed.BackgroundColor = Controller.PrimaryColorFromBackground(Game.Home, Theme.ContentColor);
            btnStart.TextColor = Controller.GetTextColor(btnStart.BackgroundColor);
            // All three buttons get the same background a few lines above, so btnStart's
            // background gives the right text color for each of them.
            btnSim.TextColor = Controller.GetTextColor(btnStart.BackgroundColor);
            btnSpeed.TextColor = Controller.GetTextColor(btnStart.BackgroundColor);

            stkLogoAway.BackgroundColor = Controller.GetPrimaryColor(Game.Away);
            stkLogoHome.BackgroundColor = Controller.GetPrimaryColor(Game.Home);

            lblShotHome.TextColor = Theme.MainTextColor;
            lblShotAway.TextColor = Theme.MainTextColor;
            lblGoalHome.TextColor = Theme.MainTextColor;
            lblGoalAway.TextColor = Theme.MainTextColor;
            lblTimeLeft.TextColor = Theme.MainTextColor;
            lblPeriod.TextColor = Theme.MainTextColor;

            lblPlaybyplay.TextColor = Theme.MainTextColor;
            lblBoxScore.TextColor = Theme.MainTextColor;
            lblStats.TextColor= Theme.MainTextColor;

            lblHeaderTeam.TextColor = Theme.MainTextColor;
            lblGoalBtPeriodOT.TextColor = Theme.MainTextColor;
            lblHeaderFirst.TextColor = Theme.MainTextColor;
            lblHeaderSecond.TextColor = Theme.MainTextColor;
            lblHeaderThird.TextColor = Theme.MainTextColor;
            lblHomeGoalByPeriod1.TextColor = Theme.MainTextColor;
            lblHomeGoalByPeriod2.TextColor = Theme.MainTextColor;
            lblHomeGoalByPeriod3.TextColor = Theme.MainTextColor;
            lblHomeGoalByPeriod4.TextColor = Theme.MainTextColor;
            lblAwayGoalByPeriod1.TextColor = Theme.MainTextColor;
            lblAwayGoalByPeriod2.TextColor = Theme.MainTextColor;
            lblAwayGoalByPeriod3.TextColor = Theme.MainTextColor;
            lblAwayGoalByPeriod4.TextColor = Theme.MainTextColor;
            lblAwayGoalByPeriod.TextColor = Theme.MainTextColor;
            lblHomeGoalByPeriod.TextColor = Theme.MainTextColor;
            stkGoalHome.BackgroundColor = Theme.ItemColor;
            stkTimeLeft.BackgroundColor = Theme.ItemColor;
            lblPP.BackgroundColor = Theme.ItemColor;
            stkGoalAway.BackgroundColor = Theme.ItemColor;
            stkTabBoxScore.BackgroundColor = Theme.ItemColor;
            stkTabPlayByPlay.BackgroundColor = Theme.ItemColor;
            stkTabStats.BackgroundColor = Theme.ItemColor;
            stkBoxScore.BackgroundColor = Theme.ContentColor;
            gridBoxScorePeriodGoals.BackgroundColor = Theme.ItemColor;
            stkTabOne.BackgroundColor = Theme.ItemColor;
            stkTabTwo.BackgroundColor = Theme.ItemColor;
            stkTabThree.BackgroundColor = Theme.ItemColor;
            stkGoalPeriod1.BackgroundColor = Theme.SimulationBottomSheetColor;
            stkGoalPeriod2.BackgroundColor = Theme.SimulationBottomSheetColor;
            stkGoalPeriod3.BackgroundColor = Theme.SimulationBottomSheetColor;
            stkGoalPeriod4.BackgroundColor = Theme.SimulationBottomSheetColor;

            sepOne.BackgroundColor = Theme.ItemColor;

            stkPbPHeader.BackgroundColor = Theme.ItemColor;
            lblPbPFirst.TextColor = Theme.MainTextColor;
            lblPbPSecond.TextColor = Theme.MainTextColor;
            lblPbPThird.TextColor = Theme.MainTextColor;
            lblPbPOt.TextColor = Theme.MainTextColor;

            stkHome.BackgroundColor = Theme.ItemColor;
            stkAway.BackgroundColor = Theme.ItemColor;
            stkAwayGoalie.BackgroundColor = Theme.ItemColor;
            stkHomeGoalie.BackgroundColor = Theme.ItemColor;

            lblStatsAway.TextColor = Theme.MainTextColor;
            lblStatsHome.TextColor = Theme.MainTextColor;
            lblHomeGoalieName.TextColor = Theme.MainTextColor;
            lblHomeGoalieStats.TextColor = Theme.MainTextColor;
            lblAwayGoalieName.TextColor = Theme.MainTextColor;
            lblAwayGoalieStats.TextColor = Theme.MainTextColor;

            sepTabTwo.BackgroundColor = Theme.SeparatorColor;
            imgHomeGoalie.ClearColor();
            imgAwayGoalie.ClearColor();
        }

        /// <summary>
        /// Sets the page title to the two short city names and passes the title to
        /// Controller.SetTitle. It then fills the city labels and each starting goalie's name and
        /// picture.
        /// </summary>
        public override void SetText()
        {
            Title = Game.Home.ShortCity + " vs " + Game.Away.ShortCity;
            Controller.SetTitle(Title);
            lblHomeGoalByPeriod.Text = Game.Home.City;
            lblAwayGoalByPeriod.Text = Game.Away.City;
            lblStatsHome.Text = Game.Home.City;
            lblStatsAway.Text = Game.Away.City;
            lblHomeGoalieName.Text = Game.StarterHome.FirstName + " " + Game.StarterHome.LastName;
            lblAwayGoalieName.Text = Game.StarterAway.FirstName + " " + Game.StarterAway.LastName;
            imgHomeGoalie.SetPlayer(Game.StarterHome, Game.Home);
            imgAwayGoalie.SetPlayer(Game.StarterAway, Game.Away);
        }

        public override void SetImages()
        {
            imgLogoAway.Source = Controller.GetTeamLogo(Game.Away, ImageSize.Medium, false);
            imgLogoHome.Source = Controller.GetTeamLogo(Game.Home, ImageSize.Medium, false);

            imgHomeGoalByPeriod.Source = Controller.GetTeamLogo(Game.Home, ImageSize.Small, false);
            imgAwayGoalByPeriod.Source = Controller.GetTeamLogo(Game.Away, ImageSize.Small, false);

            imgStatsHome.Source = Controller.GetTeamLogo(Game.Home, ImageSize.Medium, false);
            imgStatsAway.Source = Controller.GetTeamLogo(Game.Away, ImageSize.Medium, false);

            // Each goalie image sits on its team's primary color with the team logo as its source.
            imgHomeGoalie.BackgroundColor = Controller.GetPrimaryColor(Game.Home);
            imgHomeGoalie.Source = Controller.GetTeamLogo(Game.Home, ImageSize.Medium, false);
            imgAwayGoalie.BackgroundColor = Controller.GetPrimaryColor(Game.Away);
            imgAwayGoalie.Source = Controller.GetTeamLogo(Game.Away, ImageSize.Medium, false);
        }

        public override void SetGestures()
        {
            // The start button has three states. Once the game is over it exits. When the game is
            // idle it starts a live simulation at SimSpeed and disables sim and speed while play
            // runs. While play runs it stops the simulation and enables them again.
            btnStart.OnClick = async () =>
            {
                if(GameOver)
                {
                    ExitAction();
                }
                else if(!Simming)
                {
                    Simming = true;
                    btnStart.Text = "STOP";
                    btnSim.Disable(false);
                    btnSpeed.Disable(false);
                    stkTimeLeft.BackgroundColor = Theme.DrawerSelectedColor;
                    Simulate(SimSpeed, true);
                }
                else
                {
                    btnSpeed.Enable();
                    btnSim.Enable();
                    stkTimeLeft.BackgroundColor = Theme.ItemColor;
                    Simming = false;
                    btnStart.Text = "START";
                }
            };

            // Sim runs at most once, because SimmedClicked blocks any later click. It simulates
            // straight to the end, passing false as the second argument, where the start button
            // passes true.
            btnSim.OnClick = () =>
            {
                if(!SimmedClicked)
                {
                    btnSim.Disable(false);
                    SimmedClicked = true;
                    Simming = true;
                    // In overtime the target is extended by the size of the last event's time.
                    // Negative times belong to overtime, as GetTimeString shows.
                    if (Game.OT)
                        Simulate(Time + Math.Abs(GameEvents.Last().Time), false);
                    else
                        Simulate(Time, false);
                }
            };

            // After ChangeSimSpeed, the label is mapped from the new speed, with 60 taken as x1.
            // For example, 240 shows "x4", and any speed not listed shows "x0.25".
            btnSpeed.OnClick = () =>
            {
                ChangeSimSpeed();
                if (SimSpeed == 240)
                    btnSpeed.Text = "  x4  ";
                else if (SimSpeed == 120)
                    btnSpeed.Text = "  x2  ";
                else if (SimSpeed == 60)
                    btnSpeed.Text = "  x1  ";
                else if (SimSpeed == 30)
                    btnSpeed.Text = " x0.5 ";
                else
                    btnSpeed.Text = " x0.25 ";
            };

            // Each tab strip sets ActiveTab before calling SetTab, so the swipe handlers below
            // move from the tab that was tapped last.
            TapGestureRecognizer BoxScoreTap = new TapGestureRecognizer();
            BoxScoreTap.Tapped += (s, e) =>
            {
                ActiveTab = 1;
                SetTab(ActiveTab);
            };
            stkTabBoxScore.GestureRecognizers.Add(BoxScoreTap);

            TapGestureRecognizer PlayTap = new TapGestureRecognizer();
            PlayTap.Tapped += (s, e) =>
            {
                ActiveTab = 2;
                SetTab(ActiveTab);
            };
            stkTabPlayByPlay.GestureRecognizers.Add(PlayTap);

            TapGestureRecognizer StatsTap = new TapGestureRecognizer();
            StatsTap.Tapped += (s, e) =>
            {
                ActiveTab = 3;
                SetTab(ActiveTab);
            };
            stkTabStats.GestureRecognizers.Add(StatsTap);

            // The four period strips of the play-by-play tab pass 1 to 3 for regulation periods
            // and 4 for overtime.
            TapGestureRecognizer firstTap = new TapGestureRecognizer();
            firstTap.Tapped += (s, e) =>
            {
                ChangePlayByPlayPeriod(1);
            };
            stkTabFirst.GestureRecognizers.Add(firstTap);

            TapGestureRecognizer secondTap = new TapGestureRecognizer();
            secondTap.Tapped += (s, e) =>
            {
                ChangePlayByPlayPeriod(2);
            };
            stkTabSecond.GestureRecognizers.Add(secondTap);

            TapGestureRecognizer thirdTap = new TapGestureRecognizer();
            thirdTap.Tapped += (s, e) =>
            {
                ChangePlayByPlayPeriod(3);
            };
            stkTabThird.GestureRecognizers.Add(thirdTap);

            TapGestureRecognizer otTap = new TapGestureRecognizer();
            otTap.Tapped += (s, e) =>
            {
                ChangePlayByPlayPeriod(4);
            };
            stkTabOt.GestureRecognizers.Add(otTap);

            // A left swipe moves one tab to the right and a right swipe moves one tab to the left,
            // clamped to the range 1 to 3. A swipe at either end does nothing.
            SwipeGestureRecognizer swipeleft = new SwipeGestureRecognizer { Direction = SwipeDirection.Left };
            swipeleft.Swiped += (s, e) => 
            {
                if (ActiveTab < 3)
                {
                    ActiveTab++;
                    SetTab(ActiveTab);
                }
            };
            layout.GestureRecognizers.Add(swipeleft);

            SwipeGestureRecognizer swiperight = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
            swiperight.Swiped += (s, e) => 
            {
                if (ActiveTab > 1)
                {
                    ActiveTab--;
                    SetTab(ActiveTab);
                }
            };
            layout.GestureRecognizers.Add(swiperight);
        }

        /// <summary>
        /// Game.CompileStats and the series winner step run only when WasAlreadySimmed is false.
        /// The end-of-game UI below is applied in every case.
        /// </summary>
        async Task GameEndedAsync()
        {
            if(!WasAlreadySimmed)
            {
                Game.CompileStats();
                try
                {
                    if (Serie != null)
                    {
                        Serie.CompileWinner();
                    }
                }
                catch(Exception ex)
                {
                    // Builds a message about which series field is null. The checks run in order
                    // and each later match overwrites the earlier one, so the last null found is
                    // reported. The exception is then thrown again.
                    string str = "";
                    if(Serie.Games == null)
                        str = "Games is null";
                    if(Serie.Games[Serie.Game] == null)
                        str = "Games[Game] is null";
                    if(Serie.Games[Serie.Game].Winner == null)
                        str = "Games[Game].Winner is null";
                    if(Serie.Higher == null)
                        str = "Higher is null";
                    Controller.SetInformation(str);
                    throw ex;
                }
            }

            // From here on the start button acts as EXIT. The sim and speed buttons are hidden,
            // the power-play badge is cleared and the three stars are shown.
            GameOver = true;
            btnStart.Text = "EXIT";
            btnSim.IsVisible = false;
            btnSpeed.IsVisible = false;
            lblTimeLeft.Text = "ENDED";
            ShowPP(null, false, false);
            stkThreeStars.IsVisible = true;
        }

        /// <summary>
        /// Flashes the given layout by fading it to 0.1 opacity and back over 200 ms each. Because
        /// the method is async void, callers continue without waiting for the animation.
        /// </summary>
        async void GoalAnimation(StackLayout stk)
        {
            await stk.FadeTo(.1, 200);
            await stk.FadeTo(1, 200);
        }

        public override void SetToolbar()
        {
        }

        /// <summary>
        /// Adds to the stat rows of one team only the events whose Time falls in [time, oldTime).
        /// Each call therefore covers just the stretch of clock since the previous update, and no
        /// event is counted twice. The row lists and label lists are parallel, so row i of labels
        /// belongs to skaters[i].
        /// </summary>
        void UpdateStatsGrid(Team team, int time, int oldTime)
        {
            bool isHome = Game.Home.ID == team.ID;
            var skaters = isHome ? SkatersHome : SkatersAway;
            var labels = isHome ? StatsHomeList : StatsAwayList;
            foreach (var ev in GameEvents.Where(x => x.Time >= time && x.Time < oldTime && x.Team == team.ID))
            {
                if (ev.Action == GameEventType.Shot)
                    StatsGridShot(ev, labels, skaters);
                else if (ev.Action == GameEventType.Goal)
                {
                    // In a goal event, the first player is the scorer and any further players get
                    // an assist.
                    for (int i = 0; i < ev.Players.Count(); i++)
                    {
                        if (i == 0)
                            StatsGridGoal(ev, labels, skaters);
                        else
                            StatsGridAssist(ev, labels, skaters, i);
                    }
                }
                else if (ev.Action == GameEventType.Penalty)
                    StatsGridPenalty(ev, labels, skaters);
            }

            // These totals use every event with Time at or above time, with no upper bound. The
            // goalie lines therefore show cumulative totals for the game so far, not just the
            // latest stretch.
            int homeGoal = GameEvents.Count(x => x.Time >= time && x.Team == Game.Home.ID && x.Action == GameEventType.Goal);
            int homeShot = GameEvents.Count(x => x.Time >= time && x.Team == Game.Home.ID && x.Action == GameEventType.Shot);
            int awayGoal = GameEvents.Count(x => x.Time >= time && x.Team == Game.Away.ID && x.Action == GameEventType.Goal);
            int awayShot = GameEvents.Count(x => x.Time >= time && x.Team == Game.Away.ID && x.Action == GameEventType.Shot);

            // The home goalie faces the away team's shots plus its goals. For example, 20 shots
            // and 2 goals give "22 SA - 2 GA - 0.909 SV%". With no shots against, the line shows
            // "1.000" instead of dividing by zero.
            lblHomeGoalieStats.Text = ((awayShot + awayGoal)).ToString() + " SA - " + awayGoal + " GA - " + ((awayShot + awayGoal) == 0 ? "1.000" : (1 - ((float)awayGoal / (awayShot + awayGoal))).ToString("0.000")) + " SV%";
            lblAwayGoalieStats.Text = ((homeShot + homeGoal)).ToString() + " SA - " + homeGoal + " GA - " + ((homeShot + homeGoal) == 0 ? "1.000" : (1 - ((float)homeGoal / (homeShot + homeGoal))).ToString("0.000")) + " SV%";
        }

        /// <summary>
        /// Adds one to columns 1, 3 and 4 of the scorer's row. Shots also add to column 4, so that
        /// column counts goals as well. A player who is not in the skater list, where IndexOf
        /// returns -1, is skipped.
        /// </summary>
        void StatsGridGoal(GameEvent e, List<Label[]> labels, List<Player> skaters)
        {
            var p = League.GetPlayer(e.Players[0], true);
            var index = skaters.IndexOf(p);
            if (index >= 0)
            {
                var lbl = labels[index][1];
                var current = Convert.ToInt32(lbl.Text);
                lbl.Text = (current + 1).ToString();
                lbl = labels[index][3];
                current = Convert.ToInt32(lbl.Text);
                lbl.Text = (current + 1).ToString();
                lbl = labels[index][4];
                current = Convert.ToInt32(lbl.Text);
                lbl.Text = (current + 1).ToString();
            }
        }

        /// <summary>
        /// The player at position i of the event gets one added to columns 2 and 3. Like the goal
        /// method, it skips anyone not in the skater list.
        /// </summary>
        void StatsGridAssist(GameEvent e, List<Label[]> labels, List<Player> skaters, int i)
        {
            var p = League.GetPlayer(e.Players[i], true);
            var index = skaters.IndexOf(p);
            if (index >= 0)
            {
                var lbl = labels[index][2];
                var current = Convert.ToInt32(lbl.Text);
                lbl.Text = (current + 1).ToString();
                lbl = labels[index][3];
                current = Convert.ToInt32(lbl.Text);
                lbl.Text = (current + 1).ToString();
            }
        }

        /// <summary>
        /// Only the first player of a shot event is credited, with one added to column 4.
        /// </summary>
        void StatsGridShot(GameEvent e, List<Label[]> labels, List<Player> skaters)
        {
            var p = League.GetPlayer(e.Players.First(), true);
            var index = skaters.IndexOf(p);
            if (index >= 0)
            {
                var lbl = labels[index][4];
                var current = Convert.ToInt32(lbl.Text);
                lbl.Text = (current + 1).ToString();
            }
        }

        /// <summary>
        /// Column 5 holds minutes as "N:00". The suffix is removed, 2 is added and the suffix is
        /// put back, so "2:00" becomes "4:00".
        /// </summary>
        void StatsGridPenalty(GameEvent e, List<Label[]> labels, List<Player> skaters)
        {
            var p = League.GetPlayer(e.Players.First(), true);
            var index = skaters.IndexOf(p);
            if (index >= 0)
            {
                var lbl = labels[index][5];
                var current = Convert.ToInt32(lbl.Text.Replace(":00", ""));
                lbl.Text = (current + 2) + ":00";
            }
        }
    }
}
