/*
 * Replays an already simulated hockey game on a countdown clock that starts at 3600 and goes
 * negative in overtime. The constructor has the game played if needed, sorts its events by
 * descending clock value (oldest first) and builds one goal card and one play-by-play row per
 * event. Simulate then moves the shared Time field down in steps. After each step, the scoreboard,
 * period labels, stats grids and card visibility are recomputed from events whose clock value is
 * at or above the new time. The visibility helpers rely on StackGoalList and StackPlayByPlayList
 * being filled in the same order as GameEvents. Controller callbacks switch tabs, play-by-play
 * periods and scrolling.
 */
using FFImageLoading;
using FFImageLoading.Transformations;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Plugin.SimpleAudioPlayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    public partial class PlayByPlay : HLMPage
    {
        /// <summary>
        /// Sets up state in a fixed order: game result, then XAML controls, then cards built from
        /// events, then every display refreshed at clock 3600. A game that was already simmed is
        /// then jumped straight to its final state.
        /// </summary>
        public PlayByPlay(Game game, FromPage fromPage = FromPage.Office) : base(true)
        {
            FromPage = fromPage;
            Game = game;

            // Playoff games look up their series by the home team's ID plus the series holding
            // exactly one game on this date, from the minor or major bracket depending on the
            // active team.
            if (Game.Playoff)
            {
                if (ActiveTeam.IsMinor)
                    Serie = League.MinorPlayoffs.PlayoffList.First(x => (x.Higher.ID == game.Home.ID || x.Lower.ID == game.Home.ID) && x.Games.Count(y => y.Date == game.Date) == 1);
                else 
                    Serie = League.MajorPlayoffs.PlayoffList.First(x => (x.Higher.ID == game.Home.ID || x.Lower.ID == game.Home.ID) && x.Games.Count(y => y.Date == game.Date) == 1);
            }

            // Captured before Play is called, so it records whether the game was simulated before
            // this page opened; the exit action is only registered for games simulated here.
            WasAlreadySimmed = Game.Simmed;

            if (!WasAlreadySimmed)
                Controller.App.SetExitAction(ExitAction);

            if (!Game.Simmed)
                Game.Play();
            
            // Named controls such as btnSim and the stk containers exist only after
            // InitializeComponent, so everything that touches them comes later.
            InitializeComponent();

            ad.AddBlock();
            Render();

            //Default
            ActiveTab = 1;
            // Clock value in seconds counting down: 3600 is the opening faceoff, 1200 per period,
            // and negative values are overtime.
            Time = 3600;
            Period = 1;

            SimSpeed = 120;

            //Events
            btnSim.Build();
            btnSpeed.Build();
            btnStart.Build();

            GameEvents = new List<GameEvent>();
            StackGoalList = new List<Frame>();
            StackPlayByPlayList = new List<StackLayout>();

            StatsHomeList = new List<Label[]>();
            StatsAwayList = new List<Label[]>();

            TeamStatsNameLabels = new List<CustomLabel>();

            // Descending clock order puts the oldest event first, which makes every "already
            // happened" set a prefix of this list and of the card lists built below.
            GameEvents = Game.Events.OrderByDescending(x => x.Time).ToList();

            SkatersHome = new List<Player>();
            SkatersAway = new List<Player>();

            foreach (int ID in Game.SkaterHome)
                SkatersHome.Add(League.GetPlayer(ID, true));

            foreach (int ID in Game.SkaterAway)
                SkatersAway.Add(League.GetPlayer(ID, true));

            // Player lookups that return null are dropped before sorting by last name.
            SkatersHome = SkatersHome.Where(x => x != null).OrderBy(x => x.LastName).ToList();
            SkatersAway = SkatersAway.Where(x => x != null).OrderBy(x => x.LastName).ToList();

            int eventIndex = 0;

            // Each event is routed to its period's stack by GetPeriodFromTime; goals get an extra
            // card in the box score as well as a play-by-play row.
            foreach (GameEvent gameEvent in GameEvents)
            {
                int period = GetPeriodFromTime(gameEvent.Time);

                if (gameEvent.Action == GameEventType.Goal)
                {
                    Frame goalFrame = GetGoalLayout(gameEvent);
                    
                    if (period == 1)
                        stkGoalPeriod1.Children.Add(goalFrame);
                    else if (period == 2)
                        stkGoalPeriod2.Children.Add(goalFrame);
                    else if (period == 3)
                        stkGoalPeriod3.Children.Add(goalFrame);
                    else if (period == 4)
                        stkGoalPeriod4.Children.Add(goalFrame);

                    // Goal cards are appended in the same order as goals appear in GameEvents,
                    // which SetBoxScoreGoals depends on when it shows the first N cards.
                    StackGoalList.Add(goalFrame);
                }

                StackLayout stk = GetActionLayout(gameEvent, eventIndex);

                if (period == 1)
                    stkPbPFirst.Children.Add(stk);
                else if (period == 2)
                    stkPbPSecond.Children.Add(stk);
                else if (period == 3)
                    stkPbPThird.Children.Add(stk);
                else if (period == 4)
                    stkPbPOt.Children.Add(stk);

                // Index i here matches GameEvents[i], which SetPlayByPlayeEvent relies on.
                StackPlayByPlayList.Add(stk);
                eventIndex++;
            }

            SetTab(ActiveTab);
            SetScroreboard(Time);
            ChangePeriod(Period);
            SetGoalByPeriod(Time, Period);
            SetBoxScoreGoals(Time);
            SetPlayByPlayeEvent(Time);
            SetStatsGrid(Game.Home);
            SetStatsGrid(Game.Away);
            // At clock 3600 the stats grids are updated with a one-second window from Time to Time
            // + 1.
            UpdateStatsGrid(Game.Home, Time, Time + 1);
            UpdateStatsGrid(Game.Away, Time, Time + 1);
            SetThreeStars();

            if (Game.Simmed)
            {
                Simming = true;
                // Lower covers the whole game including overtime, so one step reaches the end;
                // e.g. a last event at -150 gives 3750, and 3600 - 3750 = -150 stops at that
                // event. With animation off no await is reached, so this runs to completion before
                // the constructor continues.
                Simulate(3600 + Math.Abs(Math.Min(0, GameEvents.Last().Time)), false);
            }

            PlayByPlayActivePeriod = 1;
            SetGameController();
        }

        private void SetGameController()
        {
            Shoulder = (left) =>
            {
                if (left)
                {
                    // The shoulder buttons cycle through the tabs. Going left from tab 1 wraps to
                    // 3 and going right from tab 3 wraps to 1.
                    ActiveTab--;

                    if (ActiveTab == 0)
                        ActiveTab = 3;
                }
                else
                {
                    ActiveTab++;

                    if (ActiveTab == 4)
                        ActiveTab = 1;
                }

                SetTab(ActiveTab);
            };

            // Triggers only act on tab 2 and cycle its periods, wrapping at 3 or at 4 when the
            // overtime tab is visible.
            Trigger = (left) =>
            {
                if (ActiveTab == 2)
                {
                    int numberOfPeriods = stkTabOt.IsVisible ? 4 : 3;

                    if (left)
                    {
                        PlayByPlayActivePeriod--;

                        if (PlayByPlayActivePeriod <= 0)
                            PlayByPlayActivePeriod = numberOfPeriods;
                    }
                    else
                    {
                        PlayByPlayActivePeriod++;

                        if (PlayByPlayActivePeriod == (numberOfPeriods + 1))
                            PlayByPlayActivePeriod = 1;
                    }

                    ChangePlayByPlayPeriod(PlayByPlayActivePeriod);
                }
            };

            GameControllerArray.ScrollView = sv;

            // Only the vertical axis of the left stick is used, to scroll the page.
            LeftThumbStick = (x, y) =>
            {
                LayoutFactory.ScrollViewScroll(sv, svstk, y);
            };
        }

        /// <summary>
        /// The button row always comes first with Start focused; on tab 3 each team stats name
        /// label becomes its own selectable row.
        /// </summary>
        private void SetGameRows()
        {
            GameControllerArray.ClearRows();
            GameControllerArray.AddRow(new List<IGameController>() { btnSim, btnStart, btnSpeed });

            if (ActiveTab == 3)
            {
                foreach (var item in TeamStatsNameLabels)
                    GameControllerArray.AddRow(new List<IGameController> { item });
            }

            GameControllerArray.SetActive(btnStart);
        }

        /// <summary>
        /// Moves the clock down by lower seconds per step until it passes the last event, the page
        /// is exited or Simming is cleared. Clearing Simming stops it after the current step. With
        /// animation, each step is shortened to stop exactly at the first goal inside it, so a goal
        /// animation plays once per goal.
        /// </summary>
        private async void Simulate(int lower, bool animation)
        {
            // GameEvents is sorted descending, so Last() is the smallest clock value; minTime
            // keeps the loop running to 0 even when every event is in regulation.
            int minTimeEvent = GameEvents.Last().Time;
            int minTime = Math.Min(0, minTimeEvent);

            while(!GameExited && Simming && Time > minTime)
            {
                bool homeAdressGoal = false;
                bool awayAdressGoal = false;

                int homeGoalTime = -1;
                int awayGoalTime = -1;

                // The floor is 0 in regulation and the last event's time when the game has
                // overtime. E.g. Time 1300 with lower 120 gives 1180 in regulation.
                int time = Math.Max(Time - lower, Game.OT ? minTimeEvent : 0);

                if (animation)
                {
                    // Finds the earliest home goal in the step (highest clock value) within Time >
                    // x.Time >= time; the next query does the same for the away side.
                    GameEvent goalHome = GameEvents.OrderByDescending(x => x.Time).FirstOrDefault(x => x.Time < Time && x.Time >= time && x.Action == GameEventType.Goal && x.Team == Game.Home.ID);

                    if (goalHome != null)
                    {
                        homeGoalTime = goalHome.Time;
                        homeAdressGoal = true;
                    }

                    GameEvent goalAway = GameEvents.OrderByDescending(x => x.Time).FirstOrDefault(x => x.Time < Time && x.Time >= time && x.Action == GameEventType.Goal && x.Team == Game.Away.ID);

                    if (goalAway != null)
                    {
                        awayGoalTime = goalAway.Time;
                        awayAdressGoal = true;
                    }

                    if (homeAdressGoal || awayAdressGoal)
                    {
                        if (homeAdressGoal && awayAdressGoal)
                        {
                            //If both teams score in the same step, keep the earlier goal
                            homeAdressGoal = homeGoalTime >= awayGoalTime;
                            awayAdressGoal = homeGoalTime < awayGoalTime;
                        }

                        // Unmatched sides keep -1. In regulation Max picks the real goal time,
                        // e.g. home 1250 and away -1 gives 1250. In overtime, goal times are below
                        // -1, so Min is needed instead, e.g. -40 and -1 gives -40.
                        if (Period == 4)
                            time = Math.Min(awayGoalTime, homeGoalTime);
                        else
                            time = Math.Max(awayGoalTime, homeGoalTime); //we test the higher goal time to only to a single batch per goal
                    }
                }

                // Period is still the previous value here, so a step that crosses a period
                // boundary is detected and the display switches.
                int timePeriod = GetPeriodFromTime(time);
                int oldPeriod = Period;

                if (timePeriod != Period)
                    ChangePeriod(timePeriod);

                SetScroreboard(time);
                UpdateStatsGrid(Game.Home, time, Time);
                UpdateStatsGrid(Game.Away, time, Time);
                SetPlayByPlayeEvent(time);

                // Periods skipped by this step get their full-period totals before the current
                // period gets its partial count.
                for (int i = oldPeriod; i < timePeriod; i++)
                    SetGoalByPeriod(i);
                SetGoalByPeriod(time, timePeriod);

                SetBoxScoreGoals(time);

                // Time is only advanced after all displays have been refreshed against the old and
                // new values.
                Time = time;

                // The overtime UI is revealed once, the first time the clock goes negative.
                if (time < 0 && !OtVisible)
                {
                    OtVisible = true;
                    OT();
                }

                // Normal steps pause 800 ms, and steps ending on a goal pause 1600 ms while the
                // scoring team's logo animates.
                if (animation)
                {
                    int waitMs = 800;

                    if (homeAdressGoal)
                    {
                        GoalAnimation(stkLogoHome);
                        waitMs = 1600;
                    }
                    else if (awayAdressGoal)
                    {
                        GoalAnimation(stkLogoAway);
                        waitMs = 1600;
                    }

                    await Task.Delay(waitMs);
                }
            }

            // Reached after the end, a pause or an exit; both buttons become usable again.
            Simming = false;
            btnSpeed.Enable();
            btnSim.Enable();

            if (!GameExited && !GameOver)
            {
                // At exactly 0, a tie shown on the scoreboard labels opens overtime instead of
                // ending the game. In overtime, the game ends once the labels differ. Any other
                // stop is a pause, so Start is relabelled.
                if (Time == 0)
                {
                    if (lblGoalHome.Text == lblGoalAway.Text)
                    {
                        OT();
                        ChangePeriod(4);
                    }
                    else
                        GameEndedAsync();
                }
                else if (Time < 0 && lblGoalHome.Text != lblGoalAway.Text)
                    GameEndedAsync();
                else
                    btnStart.Text = "START";
            }
        }

        /// <summary>
        /// Makes every overtime element visible: period column, goal labels, goal stack,
        /// play-by-play stack and tab.
        /// </summary>
        private void OT()
        {
            lblGoalBtPeriodOT.IsVisible = true;
            lblHomeGoalByPeriod4.IsVisible = true;
            lblAwayGoalByPeriod4.IsVisible = true;
            stkGoalPeriod4.IsVisible = true;
            blockOT.IsVisible = true;
            stkPbPOt.IsVisible = true;
            stkTabOt.IsVisible = true;
        }

        /// <summary>
        /// Cycles 15, 30, 60, 120, 240 and back to 15; from the default 120 the next values are 240
        /// then 15.
        /// </summary>
        private void ChangeSimSpeed()
        {
            SimSpeed = SimSpeed * 2;

            if (SimSpeed == 480)
                SimSpeed = 15;
        }

        /// <summary>
        /// A penalty counts as active while the clock is between pen.Time - Duration and pen.Time
        /// inclusive, e.g. Time 1500 and Duration 120 covers 1380 to 1500. HasHomePenalty applies
        /// the same rule to the home list.
        /// </summary>
        private bool HasAwayPenalty(int time)
        {
            foreach (HLMCore.Model.Penalty pen in Game.PenaltyAwayList)
            {
                if (pen.Time >= time && (pen.Time - pen.Duration) <= time)
                    return true;
            }

            return false;
        }

        private bool HasHomePenalty(int time)
        {
            foreach (HLMCore.Model.Penalty pen in Game.PenaltyHomeList)
            {
                if (pen.Time >= time && (pen.Time - pen.Duration) <= time)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Goals count as shots. Threshold T keeps events with clock value &gt;= T, i.e. those
        /// already played when the clock reads T.
        /// </summary>
        private int GetShotCount(bool home, int threshold)
        {
            return GameEvents.Count(x => (x.Action == GameEventType.Shot || x.Action == GameEventType.Goal) && x.Team == (home ? Game.Home.ID : Game.Away.ID) && x.Time >= threshold);
        }

        private int GetShotCount(bool home)
        {
            return GameEvents.Count(x => (x.Action == GameEventType.Shot || x.Action == GameEventType.Goal) && x.Team == (home ? Game.Home.ID : Game.Away.ID));
        }

        private int GetGoalCount(bool home, int threshold)
        {
            return GetGoalList(threshold).Count(x => x.Team == (home ? Game.Home.ID : Game.Away.ID));
        }

        private List<GameEvent> GetGoalList(int threshold)
        {
            return GameEvents.Where(x => x.Action == GameEventType.Goal && x.Time >= threshold).ToList();
        }

        /// <summary>
        /// The scorer is the first entry of Players; GetAssistCount treats every later entry as an
        /// assist.
        /// </summary>
        private int GetGoalCount(bool home, int threshold, int player)
        {
            return GameEvents.Count(x => x.Action == GameEventType.Goal && x.Team == (home ? Game.Home.ID : Game.Away.ID) && x.Time >= threshold && x.Players.First() == player);
        }

        private int GetAssistCount(bool home, int threshold, int player)
        {
            return GameEvents.Count(x => x.Action == GameEventType.Goal && x.Team == (home ? Game.Home.ID : Game.Away.ID) && x.Time >= threshold && x.Players.Skip(1).Count(y => y == player) > 0);
        }

        /// <summary>
        /// Returns the lowest clock value inside period 1 (2401) or 2 (1201), and 0 otherwise.
        /// </summary>
        private int GetPeriodThreshold(int period)
        {
            if (period == 1)
                return 2401;
            if (period == 2)
                return 1201;

            return 0;
        }

        /// <summary>
        /// E.g. 2401 gives 1, 2400 gives 2, 0 gives 3 and -1 gives overtime (4).
        /// </summary>
        private int GetPeriodFromTime(int time)
        {
            if (time >= 2401)
                return 1;

            if (time >= 1201)
                return 2;

            if (time < 0)
                return 4;

            return 3;
        }

        /// <summary>
        /// Goals with clock &gt;= time are the first goalCount entries of StackGoalList because
        /// both follow GameEvents' order; those are shown and the rest hidden.
        /// </summary>
        private void SetBoxScoreGoals(int time)
        {
            int goalCount = GameEvents.Count(x => x.Action == GameEventType.Goal && x.Time >= time);

            for (int i = 0; i < goalCount; i++)
            {
                StackGoalList[i].IsVisible = true;
            }

            for (int i = goalCount; i < GameEvents.Count(x => x.Action == GameEventType.Goal); i++)
            {
                StackGoalList[i].IsVisible = false;
            }
        }

        /// <summary>
        /// Same prefix rule as SetBoxScoreGoals, applied to every event row.
        /// </summary>
        private void SetPlayByPlayeEvent(int time)
        {
            int eventCount = GameEvents.Count(x => x.Time >= time);

            for (int i = 0; i < eventCount; i++)
            {
                StackPlayByPlayList[i].IsVisible = true;
            }

            for (int i = eventCount; i < GameEvents.Count; i++)
            {
                StackPlayByPlayList[i].IsVisible = false;
            }
        }

        /// <summary>
        /// The goals label text is read back by Simulate to detect ties.
        /// </summary>
        private void SetScroreboard(int time)
        {
            lblTimeLeft.Text = GetTimeString(time);
            lblGoalHome.Text = GetGoalCount(true, time).ToString();
            lblGoalAway.Text = GetGoalCount(false, time).ToString();
            SetShotText(true, GetShotCount(true, time));
            SetShotText(false, GetShotCount(false, time));

            bool hasAwayPP = HasAwayPenalty(time);
            bool hasHomePP = HasHomePenalty(time);

            // Passes the team that is not penalized, with the third argument set when both sides
            // are penalized. If only away is penalized, home is passed; if home is penalized, away
            // is passed.
            if (hasAwayPP || hasHomePP)
                ShowPP(hasHomePP ? Game.Away : Game.Home, true, hasAwayPP && hasHomePP);
            else
                ShowPP(null, false, false);
        }

        /// <summary>
        /// Period 4 is labelled "OT"; others get the number plus a suffix from the controller. Also
        /// switches the play-by-play view to that period.
        /// </summary>
        private void ChangePeriod(int period)
        {
            lblPeriod.Text = period == 4 ? "OT" : period.ToString() + Controller.GetFullIntSuffix(period, false);
            Period = period;

            ChangePlayByPlayPeriod(period);
        }

        /// <summary>
        /// Underlines the selected period's tab in the home team's colour and shows only that
        /// period's stack; values outside 1 to 4 change nothing but the stored period.
        /// </summary>
        private void ChangePlayByPlayPeriod(int period)
        {
            PlayByPlayActivePeriod = period;

            if (period == 1)
            {
                stkTabFirstBottom.BackgroundColor = Controller.PrimaryColorFromBackground(Game.Home, Theme.ContentColor);
                stkTabSecondBottom.BackgroundColor = Theme.ItemColor;
                stkTabThirdBottom.BackgroundColor = Theme.ItemColor;
                stkTabOtBottom.BackgroundColor = Theme.ItemColor;

                stkPbPFirst.IsVisible = true;
                stkPbPSecond.IsVisible = false;
                stkPbPThird.IsVisible = false;
                stkPbPOt.IsVisible = false;
            }
            else if (period == 2)
            {
                stkTabFirstBottom.BackgroundColor = Theme.ItemColor;
                stkTabSecondBottom.BackgroundColor = Controller.PrimaryColorFromBackground(Game.Home, Theme.ContentColor);
                stkTabThirdBottom.BackgroundColor = Theme.ItemColor;
                stkTabOtBottom.BackgroundColor = Theme.ItemColor;

                stkPbPFirst.IsVisible = false;
                stkPbPSecond.IsVisible = true;
                stkPbPThird.IsVisible = false;
                stkPbPOt.IsVisible = false;
            }
            else if (period == 3)
            {
                stkTabFirstBottom.BackgroundColor = Theme.ItemColor;
                stkTabSecondBottom.BackgroundColor = Theme.ItemColor;
                stkTabThirdBottom.BackgroundColor = Controller.PrimaryColorFromBackground(Game.Home, Theme.ContentColor);
                stkTabOtBottom.BackgroundColor = Theme.ItemColor;

                stkPbPFirst.IsVisible = false;
                stkPbPSecond.IsVisible = false;
                stkPbPThird.IsVisible = true;
                stkPbPOt.IsVisible = false;
            }
            else if (period == 4)
            {
                stkTabFirstBottom.BackgroundColor = Theme.ItemColor;
                stkTabSecondBottom.BackgroundColor = Theme.ItemColor;
                stkTabThirdBottom.BackgroundColor = Theme.ItemColor;
                stkTabOtBottom.BackgroundColor = Controller.PrimaryColorFromBackground(Game.Home, Theme.ContentColor);

                stkPbPFirst.IsVisible = false;
                stkPbPSecond.IsVisible = false;
                stkPbPThird.IsVisible = false;
                stkPbPOt.IsVisible = true;
            }
        }

        /// <summary>
        /// Gives a finished period its full total by using the period's lowest clock value; period
        /// 3 stops at 0, so overtime goals are excluded. Simulate only calls this for periods 1 to
        /// 3.
        /// </summary>
        private void SetGoalByPeriod(int period)
        {
            int threshold = 2401;

            if (period == 2)
                threshold = 1201;
            else if (period == 3)
                threshold = 0;

            SetGoalByPeriod(threshold, period);
        }

        private void SetGoalByPeriod(int time, int period)
        {
            Label homeLabel = null;
            Label awayLabel = null;
            // Exclusive upper bound of the period's clock range; 3601 lets a goal at exactly 3600
            // count in period 1, and 0 limits period 4 to negative times.
            int oldTime = 3601;

            if (period == 1)
            {
                homeLabel = lblHomeGoalByPeriod1;
                awayLabel = lblAwayGoalByPeriod1;
            }
            else if (period == 2)
            {
                homeLabel = lblHomeGoalByPeriod2;
                awayLabel = lblAwayGoalByPeriod2;
                oldTime = 2401;
            }
            else if (period == 3)
            {
                homeLabel = lblHomeGoalByPeriod3;
                awayLabel = lblAwayGoalByPeriod3;
                oldTime = 1201;
            }
            else if (period == 4)
            {
                homeLabel = lblHomeGoalByPeriod4;
                awayLabel = lblAwayGoalByPeriod4;
                oldTime = 0;
            }

            // Counts goals with time <= clock < oldTime; e.g. period 2 at time 1800 counts goals
            // from 1800 up to 2400.
            homeLabel.Text = GameEvents.Count(x => x.Action == GameEventType.Goal && x.Time >= time && x.Time < oldTime && x.Team == Game.Home.ID).ToString();
            awayLabel.Text = GameEvents.Count(x => x.Action == GameEventType.Goal && x.Time >= time && x.Time < oldTime && x.Team == Game.Away.ID).ToString();
        }

        private void SetShotText(bool home, int count)
        {
            if (home)
                lblShotHome.Text = count.ToString() + (count > 0 ? " shots" : " shot");
            else
                lblShotAway.Text = count.ToString() + (count > 0 ? " shots" : " shot");
        }
    }
}
