/*
 * Builds the popup bottom sheet for one calendar day and runs the day-by-day league simulation
 * behind its sim button. BuildDefault fills the sheet with the day's event, the active team's game
 * and the action buttons. Simulation starts a background task that calls League.Sim once per day
 * until League.Today reaches Day. Before and after each simmed day it checks game-over, lineup,
 * salary-cap and coaching rules and raises notification popups. Popups that wait for the user
 * cancel the shared Token through PauseSimulation, which ends the loop. Their buttons call
 * UnpauseSimulation, which creates a new token and calls Simulation again.
 */
using Notification = Hockey_Legacy_2.Model.Notification;
using Firebase.Storage;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Lists;
using LANTALIO.Notifications;
using LANTALIO.View;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using PCLStorage;
using Plugin.Media;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.Xaml;
using static LANTALIO.Control.LayoutFactory;
using Device = Xamarin.Forms.Device;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// The host page passes its callbacks in the constructor and then calls BuildDefault. Every
    /// later method relies on the BottomSheet and SimButton that BuildDefault creates. IsSimming
    /// and Token are the only state that the UI buttons and the background loop share.
    /// </summary>
    public class SimulationBottomSheet
    {
        /// <summary>
        /// Starts as the day the sheet shows. When that day is today, DaySimmed moves it one day
        /// forward, so afterwards it holds the day the simulation loop must reach.
        /// </summary>
        public Day Day { get; set; }
        /// <summary>
        /// The active team's game on the day given to the constructor, or null when the lookup
        /// finds none. It is not updated when DaySimmed moves Day forward.
        /// </summary>
        public Game Game { get; set; }
        /// <summary>
        /// Called after each League.Sim step so the host can refresh the day it shows.
        /// </summary>
        public Action OnDaySimmed { get; set; }
        /// <summary>
        /// Receives an object[] of { Day, location text such as "vs X" or "@ Y", opponent logo }
        /// for each playoff game of the user's series.
        /// </summary>
        public Action<object> AddPlayoffGame { get; set; }
        /// <summary>
        /// Receives a Day whose playoff game marker should be removed after the user's series ended
        /// early.
        /// </summary>
        public Action<object> RemovePlayoffGame { get; set; }
        /// <summary>
        /// Tells the host whether a run is in progress. The loop passes true when it starts and
        /// StopSimulation passes false.
        /// </summary>
        public Action<bool> SetSimming { get; set; }
        Action NewYearAction { get; set; }
        public Label Info { get; set; }
        public CustomButton SimButton { get; set; }
        /// <summary>
        /// Flipped on every Simulation call, so one button both starts and stops a run.
        /// Notification methods set it to false before pausing, so the Simulation(false) call in
        /// UnpauseSimulation flips it back to true and resumes.
        /// </summary>
        public bool IsSimming { get; set; }
        StackLayout GameLayout { get; set; }
        public Action OnSimulationStopped { get; set; }
        public Action OnSimulationPaused { get; set; }
        /// <summary>
        /// When true, BuildDefault starts the simulation as soon as the sheet is built, without
        /// waiting for a tap.
        /// </summary>
        public bool ForceSim { get; set; }
        /// <summary>
        /// True only until the first run. That run waits 100 ms before its background task starts.
        /// </summary>
        bool FirstOpen { get; set; }
        /// <summary>
        /// The popup that BuildDefault creates. UnpauseSimulation pushes it again when the popup
        /// stack has emptied.
        /// </summary>
        LANTALIO.Notifications.BottomSheet BottomSheet { get; set; }
        /// <summary>
        /// A cancelled CancellationTokenSource stays cancelled, so UnpauseSimulation replaces it
        /// before every restart. Without the new source, the loop would stop again at its first
        /// token check.
        /// </summary>
        CancellationTokenSource Token { get; set; }

        /// <summary>
        /// Only stores state. Nothing is built or simulated until BuildDefault runs.
        /// </summary>
        public SimulationBottomSheet(Day day, Action onDaySimmed, Action<bool> setSimming, Action<object> addPlayoffsGame, 
            Action<object> removePlayoffsGame, Action newYear, Action onSimulationStopped, Action onSimulationPaused, bool forceSim = false)
        {
            Day = day;
            // The third argument is passed as true here but omitted elsewhere in this class. Game
            // stays null when the active team does not play on this day.
            Game = League.IsGame(League.ActiveTeam.ID, day, true);
            OnDaySimmed = onDaySimmed;
            SetSimming = setSimming;
            IsSimming = false;
            AddPlayoffGame = addPlayoffsGame;
            RemovePlayoffGame = removePlayoffsGame;
            this.NewYearAction = newYear;
            OnSimulationStopped = onSimulationStopped;
            OnSimulationPaused = onSimulationPaused;
            // A fresh source per instance, so a pause on one sheet does not cancel another sheet's
            // run.
            Token = new CancellationTokenSource();
            ForceSim = forceSim;
            // Makes the first Simulation call wait 100 ms before the loop starts.
            FirstOpen = true;
        }
        /// <summary>
        /// Builds the sheet in a fixed order: description, game section, event button, sim button
        /// or header, Build. Only after Build does it start a forced simulation. The returned sheet
        /// is also kept in the BottomSheet field for UnpauseSimulation to push again.
        /// </summary>
        public LANTALIO.Notifications.BottomSheet BuildDefault()
        {
            BottomSheet = new LANTALIO.Notifications.BottomSheet();

            StackLayout ResultLayout = new StackLayout() { Orientation = StackOrientation.Vertical };
            StackLayout InfoLayout = new StackLayout() { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 10 };

            string desc = "";
            string buttonText = "";
            
            // The first matching flag wins. For example, a day flagged as both trade deadline and
            // retirement shows "Trade Deadline". Lottery and Draft count only while League has not
            // marked them done. With no match the description is "No event today" and buttonText
            // stays empty, so no event button is added.
            if(Day.ScoutingAssignement)
            {
                desc = "Scouts Assignment";
                buttonText = "GO TO SCOUTING STAFF";
            }
            else if(Day.TradeDeadLineDay)
            {
                desc = "Trade Deadline";
                buttonText = "GO TO TRADE";
            }
            else if(Day.RetirementDay)
            {
                desc = "Retirement";
                buttonText = "GO TO RETIREMENT";
            } 
            else if(Day.Lottery && !League.LotteryDone)
            {
                desc = "Draft Lottery";
                buttonText = "GO TO DRAFT LOTTERY";
            }
            else if(Day.Draft && !League.DraftDone)
            {
                desc = "Draft";
                buttonText = "GO TO DRAFT";
            }
            else if(Day.ContractExtensionPeriod)
            {
                desc = "Contract Extension";
                buttonText = "GO TO CONTRACTS";
            }
            else if(Day.FreeAgencyDay)
            {
                desc = "Free Agency";
                buttonText = "GO TO FREE AGENCY";
            }
            else
            {
                desc = "No event today";
            }
            
            // The description is set before Build, together with the other sheet contents.
            BottomSheet.SetDescription(desc);

            CustomButton playbyplay = null;
            GameLayout = null;
            // Adds the game card and, when allowed, the play-by-play and pre-game buttons. The
            // local playbyplay passed in is null here.
            if (Game != null)
                GameNotNull(playbyplay);

            // The event button appears only on the sheet for today, because its handler opens the
            // page for today's event.
            if (buttonText != "" && Day.ID == League.Today.ID)
            {
                CustomButton CalendarButton = new CustomButton() 
                { 
                    Text = buttonText, 
                    BackgroundColor = Controller.PrimaryColorFromBackground(League.ActiveTeam, Controller.Theme.ContentColor),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(15, 5, 15, 5),
                    OnClick = async () =>
                    {
                        // The handler re-reads League.Today's flags when it is tapped, in the same
                        // order as the description chain but without the LotteryDone and DraftDone
                        // checks. Each branch pushes the page first and then closes the sheet.
                        if(League.Today.ScoutingAssignement)
                        {
                            Controller.Push(new Staff(1), false);
                            await PopupNavigation.Instance.PopAsync();
                        }
                        else if(League.Today.TradeDeadLineDay)
                        {
                            Controller.Push(new View.Trade(false), false);
                            await PopupNavigation.Instance.PopAsync();
                        }
                        else if(League.Today.RetirementDay)
                        {
                            Controller.Push(new Retirement(), false);
                            await PopupNavigation.Instance.PopAsync();
                        }
                        else if(League.Today.Lottery)
                        {
                            // The lottery and draft branches hide every menu entry except "Exit"
                            // and use ForcePush, unlike the other branches, which use Push.
                            Controller.App.SetVisibleOnly(new List<string> { "Exit" });
                            Controller.ForcePush(new LANTALIO.View.Lottery(true), false);
                            await PopupNavigation.Instance.PopAsync();
                        }
                        else if(League.Today.Draft)
                        {
                            Controller.App.SetVisibleOnly(new List<string> { "Exit" });
                            Controller.ForcePush(new View.Draft(true), false);
                            await PopupNavigation.Instance.PopAsync();
                        }
                        else if (League.Today.ContractExtensionPeriod)
                        {
                            Controller.Push(new View.Contract(), false);
                            await PopupNavigation.Instance.PopAsync();
                        }
                        else if(League.Today.FreeAgencyDay)
                        {
                            Controller.Push(new FreeAgency(), false);
                            await PopupNavigation.Instance.PopAsync();
                        }
                    }
                };
                // Text colour is derived from the background colour that was just assigned, so the
                // label stays readable on the team colour.
                CalendarButton.TextColor = Controller.GetTextColor(CalendarButton.BackgroundColor);
                BottomSheet.AddButton(CalendarButton);
            }
            

            // An unsimmed day gets the sim button (DaySimmed also sets the header). A simmed day
            // gets only the dated header.
            if (!Day.Simmed)
            {
                DaySimmed(playbyplay);
            }
            else
            {
                // The date format gives the day without a leading zero, the full month name and a
                // four-digit year.
                BottomSheet.SetHeader(Controller.PrimaryColorFromBackground(League.ActiveTeam, Controller.Theme.ContentColor), Day.Date.ToString("d MMMM yyyy"));
            }
            ResultLayout.Children.Add(InfoLayout);
            
            // Build has to run before Simulation, because StartSimulation and the later
            // notification popups work on the built sheet.
            BottomSheet.Build();

            if (ForceSim)
            {
                // !ForceSim is false inside this branch, so a forced run starts with animate set
                // to false.
                Simulation(!ForceSim);
            }

            return BottomSheet;
        }
        

        /// <summary>
        /// Adds the game card and, when League.Today has PlayByPlay set, the play-by-play and
        /// pre-game buttons. Assigning the playbyplay parameter does not change the caller's
        /// variable.
        /// </summary>
        void GameNotNull(CustomButton playbyplay)
        {
            BottomSheet.AddGame(Game);
            // The PlayByPlay flag is read from League.Today, not from Day, so it applies to every
            // sheet opened on the current date.
            if (League.Today.PlayByPlay)
            {
                CustomButton preGame = new CustomButton()
                {
                    Text = "PRE GAME REPORT",
                };
                playbyplay = new CustomButton();
                // A past day shows play-by-play only when the game recorded events. A past game
                // with no events, or a day after today, falls through to the return below and gets
                // no buttons.
                if (Day.Date < League.Today.Date && Game.Events != null && Game.Events.Count > 0)
                {
                    playbyplay.Text = "PLAY BY PLAY";
                    BottomSheet.AddButton(playbyplay);
                }
                else
                {
                    // On today's date the button appears for an unsimmed game (to watch it live)
                    // or for a simmed game with events. The pre-game button is added only while
                    // the game is unsimmed.
                    if (Day.Date == League.Today.Date && (!Game.Simmed || (Game.Events != null && Game.Events.Count > 0)))
                    {
                        playbyplay.Text = "PLAY BY PLAY";
                        BottomSheet.AddButton(playbyplay);

                        if (!Game.Simmed)
                        {
                            preGame.IsVisible = true;
                            preGame.BackgroundColor = Controller.PrimaryColorFromBackground(League.ActiveTeam, Controller.Theme.ContentColor);
                            preGame.FontAttributes = FontAttributes.Bold;
                            preGame.TextColor = Controller.GetTextColor(preGame.BackgroundColor);
                            preGame.HorizontalOptions = LayoutOptions.FillAndExpand;
                            preGame.Padding = new Thickness(15, 5, 15, 5);
                            BottomSheet.AddButton(preGame);
                        }
                    }
                    else
                        return;
                }
                
                // Styling and handlers are reached only when one of the branches above added the
                // button.
                playbyplay.BackgroundColor = Controller.PrimaryColorFromBackground(League.ActiveTeam, Controller.Theme.ContentColor);
                playbyplay.FontAttributes = FontAttributes.Bold;
                playbyplay.TextColor = Controller.GetTextColor(playbyplay.BackgroundColor);
                playbyplay.HorizontalOptions = LayoutOptions.FillAndExpand;
                playbyplay.Padding = new Thickness(15, 5, 15, 5);
                // For a simmed game it opens the replay and then clears the popups. For an
                // unsimmed game it first runs the three checks, and && stops at the first failing
                // check, so only that check's alert appears.
                playbyplay.OnClick = async () =>
                {
                    // The live branch clears the popups before ForcePush and hides the menu except
                    // "Exit". The replay branch pushes first.
                    if (Game.Simmed)
                    {
                        Controller.Push(new PlayByPlay(Game, FromPage.Office), true);
                        await PopupNavigation.Instance.PopAllAsync();
                    }
                    else if(!InvalidLineupNotification() && !InvalidSalaryCapNotification() && !InvalidCoachesNotification())
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                        Controller.App.SetVisibleOnly(new List<string> { "Exit" });
                        Controller.ForcePush(new PlayByPlay(Game, FromPage.Office), true);
                    }
                };
                // Opening the pre-game report needs the same three checks as the live
                // play-by-play.
                preGame.OnClick = async () =>
                {
                    if (!InvalidLineupNotification() && !InvalidSalaryCapNotification() && !InvalidCoachesNotification())
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                        Controller.Push(new PreGame(Game, FromPage.Office), false);
                    }
                };
            }
        }

        /// <summary>
        /// Creates SimButton and sets the header from Day before Day may be moved forward. Both the
        /// header and the button text therefore show the day the user tapped.
        /// </summary>
        private void DaySimmed(CustomButton playbyplay)
        {
            // The button reads "SIM DAY" for today. For a later day it reads "SIM TO" followed by
            // that day's date in upper case.
            SimButton = new CustomButton()
            {
                Text = Day.ID == League.Today.ID ? "SIM DAY" : $"SIM TO {Day.Date.ToString("d MMMM yyyy").ToUpper()}",
                BackgroundColor = Controller.PrimaryColorFromBackground(League.ActiveTeam, Controller.Theme.ContentColor),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 5, 15, 5)
            };
            SimButton.TextColor = Controller.GetTextColor(SimButton.BackgroundColor);
            // The header is set before the Day shift below, so it keeps the tapped date.
            BottomSheet.SetHeader(Controller.PrimaryColorFromBackground(League.ActiveTeam, Controller.Theme.ContentColor), Day.Date.ToString("d MMMM yyyy"));
            // Simming today must advance one day, so the target becomes the next entry in DayList.
            // For example, with today's ID 40, Day becomes the entry after it and the loop runs
            // once. When Day's ID equals the last index of DayList, Day stays the same and the
            // loop does not run.
            if (Day.ID == League.Today.ID)
            {
                if(Day.ID == League.DayList.Count-1)
                    Day = League.DayList[League.DayList.IndexOf(Day)];
                else
                    Day = League.DayList[League.DayList.IndexOf(Day) + 1];
            }

            // The handler hides the playbyplay button when one was passed in, then calls
            // Simulation(true) to start the run or, when one is running, to stop it.
            SimButton.OnClick = async () =>
            {
                if (playbyplay != null)
                    playbyplay.IsVisible = false;
                Simulation(true);
            };

            BottomSheet.AddButton(SimButton);
        }

        /// <summary>
        /// Each call flips IsSimming. When the flip gives true, the call starts the background
        /// loop. When it gives false, it stops the run through StopSimulation. Near the end of the
        /// day list it goes to NewYear instead of simulating.
        /// </summary>
        async void Simulation(bool animate)
        {
            // The flip comes first, so every branch below sees the new state.
            IsSimming = !IsSimming;
            // For example, with a last day ID of 300, a League.DayID of 298 or more skips the loop
            // and hands over to NewYear.
            if (League.DayID >= League.DayList.Last().ID - 2)
            {
                NewYear();
            }
            else
            {                
                // StartSimulation runs on both a start and a stop call.
                BottomSheet.StartSimulation(Day, animate);
                if (IsSimming)
                {
                    Task simulation = null;
                    SimButton.Text = "STOP SIM";
                    SimButton.IsVisible = true;
                    // The 100 ms wait happens only on the first run of this instance.
                    if (FirstOpen)
                    {
                        await Task.Delay(100);
                        FirstOpen = false;
                    }
                    // Per-day work runs off the calling thread. Pauses and stops end it by
                    // throwing TaskCanceledException, which the catch below ignores.
                    simulation = Task.Run(async () =>
                    {
                        try
                        {
                            // Tells the host the run has started (true at this point).
                            SetSimming(IsSimming);
                            // When League.Today already equals Day there is nothing to sim. The
                            // else-if below then only handles the end of the season.
                            if (League.Today.ID != Day.ID)
                            {
                                // One iteration sims exactly one day. The order is: end checks,
                                // validity checks, pending notifications, token check, sim, UI
                                // updates, notifications for the new day, playoff markers, season
                                // end, token check.
                                while (League.Today.ID < Day.ID)
                                {
                                    // GameOver may call StopSimulation, which cancels Token. The
                                    // loop then ends at a later token check, before League.Sim
                                    // runs.
                                    GameOver();
                                    // A user game today with an invalid lineup cannot be simmed.
                                    // The alert is already pushed, injury notices are shown, the
                                    // host is told the run stopped, and the throw leaves the loop.
                                    if (InvalidLineupNotification())
                                    {
                                        List<PopupPage> notif = new List<PopupPage>();
                                        await InjuryNotifications();
                                        foreach (PopupPage n in notif)
                                            await PopupNavigation.Instance.PushAsync(n);
                                        OnSimulationStopped();
                                        throw new TaskCanceledException(simulation);
                                    }
                                    // Same exit path when the user team is over the cap on a
                                    // non-playoff game day.
                                    if (InvalidSalaryCapNotification())
                                    {
                                        List<PopupPage> notif = new List<PopupPage>();
                                        await InjuryNotifications();
                                        foreach (PopupPage n in notif)
                                            await PopupNavigation.Instance.PushAsync(n);
                                        OnSimulationStopped();
                                        throw new TaskCanceledException(simulation);
                                    }
                                    // Same exit path when the user team's coaching staff is
                                    // invalid on a game day.
                                    if (InvalidCoachesNotification())
                                    {
                                        List<PopupPage> notif = new List<PopupPage>();
                                        await InjuryNotifications();
                                        foreach (PopupPage n in notif)
                                            await PopupNavigation.Instance.PushAsync(n);
                                        OnSimulationStopped();
                                        throw new TaskCanceledException(simulation);
                                    }

                                    // Shows notifications still pending for the current day before
                                    // moving on. A notification that pauses cancels Token
                                    // synchronously, so the check below catches it.
                                    Notifications();

                                    // Checked before League.Sim, so a pause or stop never advances
                                    // an extra day.
                                    if (Token.IsCancellationRequested)
                                        throw new TaskCanceledException(simulation);

                                    // Advances the league to the next day ID. The UI calls that
                                    // follow read the new League.Today.
                                    League.Sim(League.Today.ID + 1);
                                    Controller.SetActiveDate(League.Today.Date.ToLongDateString());
                                    Controller.SetSideBar();
                                    // Interstitial reads the new League.Today.ID, so it matches
                                    // against the day just reached.
                                    Interstitial();
                                    OnDaySimmed();
                                    BottomSheet.Sim();
                                    
                                    // Notifications raised by the sim for the new day are shown
                                    // before the next iteration.
                                    Notifications();
                                    // Both playoff methods look at the day before the new today to
                                    // decide whether to add markers.
                                    PlayoffsMatchup();
                                    Playoffs();
                                    // NewYear does nothing until the last days of DayList are
                                    // reached.
                                    NewYear();

                                    // A notification shown after the sim may have paused the run.
                                    // The day is already simmed, so only the next iteration is
                                    // prevented.
                                    if (Token.IsCancellationRequested)
                                        throw new TaskCanceledException(simulation);
                                }
                            }
                            else if (League.Today.ID > League.DayList.Last().ID - 3)
                            {
                                // Reached only when Today already equals Day. It covers pressing
                                // sim on one of the last days of the list.
                                NewYear();
                            }

                            // Runs only when the loop ended because Today reached Day. The pause
                            // and stop paths throw past it, since they already did their own
                            // stopping.
                            StopSimulation();
                        }
                        catch (Exception e)
                        {
                            // TaskCanceledException is the normal exit for pauses and stops, so it
                            // is ignored. Any other exception is logged with its message and stack
                            // trace.
                            if (e.GetType() != typeof(TaskCanceledException))
                            {
                                string stack = e.StackTrace;
                                DependencyService.Get<IHLM>().LogException(e.Message + " STK: " + stack);
                            }
                        }

                    }).ContinueWith(t =>
                    {
                        if (t.IsFaulted)
                        {
                            throw t.Exception;
                        }
                    });
                }
                else
                {
                    // A second tap while running only stops the run. Token is cancelled, so the
                    // loop ends at its next check.
                    StopSimulation();
                }
            }
        }

        /// <summary>
        /// Both branches need League.GameOver. Without the paid unlock, the trial-ended alert comes
        /// first. Otherwise, with an active challenge, the challenge-ended alert is shown. Each
        /// branch stops the run before pushing its alert.
        /// </summary>
        void GameOver()
        {
            if (League.GameOver && !Controller.App.Pro)
            {
                StopSimulation();
                var buttons = LayoutFactory.GetButtons(new List<string> { "GET HLM PRO", "DISMISS" }, new List<bool> { false, true });
                // The first button replaces this alert with the upgrade popup. The second only
                // closes it.
                buttons[0].OnClick = () =>
                {
                    PopupNavigation.Instance.PopAsync();
                    PopupNavigation.Instance.PushAsync(new ProNotification(null));
                };
                buttons[1].OnClick = () =>
                {
                    PopupNavigation.Instance.PopAsync();
                };
                PopupNavigation.Instance.PushAsync(
                        new LANTALIO.Notifications.Alert(League.ActiveTeam, "Trial ended!", $"You reached the maximum amount of seasons allowed in the trial version. If you liked the game, you can get the Pro version to continue.",
                        buttons));
            }
            else if(League.GameOver && League.Challenge != null)
            {
                StopSimulation();
                var buttons = LayoutFactory.GetButtons(new List<string> { "SAVE AND QUIT", "DISMISS" }, new List<bool> { false, true });
                buttons[0].OnClick = () =>
                {
                    // Saves the challenge to League.SaveFile before returning to the main menu.
                    Controller.SaveChallenge(League.Challenge,League.SaveFile,false);
                    Controller.App.SetMainMenu();
                    PopupNavigation.Instance.PopAsync();
                };
                buttons[1].OnClick = () =>
                {
                    PopupNavigation.Instance.PopAsync();
                };
                PopupNavigation.Instance.PushAsync(
                        new LANTALIO.Notifications.Alert(League.ActiveTeam, "Challenge ended!", $"This challenge is over. You can start again or try the next one!",
                        buttons));
            }
        }

        /// <summary>
        /// Calls Controller.AddIntersitial only when League.Today.ID is one of the three listed
        /// IDs.
        /// </summary>
        private void Interstitial()
        {
            if (League.Today.ID == 15 ||
                League.Today.ID == 296 ||
                League.Today.ID == 135)
                Controller.AddIntersitial();
        }

        /// <summary>
        /// Runs the checks in a fixed order. Each method that needs the user pauses the run before
        /// its popup appears, so several popups can stack in one pass. UnpauseSimulation resumes
        /// only when at most two popups remain.
        /// </summary>
        void Notifications()
        {            
            ContractNotifications();
            TradeNotifications();
            ProgressionNotifications();
            InjuryNotifications();
            RFANotifications();
            GeneralNotifications();

        }

        /// <summary>
        /// Ends the season once League.Today is within the last days of DayList. It stops the run,
        /// sims past the last day ID on the main thread while a Loading page shows, and then
        /// returns to the Office or Calendar page.
        /// </summary>
        void NewYear()
        {
            // For example, with a last day ID of 300, today's IDs 298, 299 and 300 trigger it,
            // because each is above 297.
            if (League.Today.ID > League.DayList.Last().ID - 3)
            {
                StopSimulation();
                // The active page is read before StopSimulation and the page pushes, so the return
                // page matches where the user started.
                var isFormOffice = Controller.App.ActivePage == "Office";

                Device.BeginInvokeOnMainThread(() =>
                {
                    Controller.ForcePush(new View.Loading(), false);
                    // Passing the last ID plus one makes League.Sim run past the final day. The
                    // one-second wait that follows keeps the Loading page on screen.
                    Hockey_Legacy_2.Model.League.Sim(League.DayList.Last().ID + 1);
                    System.Threading.Thread.Sleep(1000);
                    if (isFormOffice)
                    {
                        Controller.ForcePush(new View.Office(), false);
                    }
                    else
                    {
                        Controller.ForcePush(new View.Calendar(), false);
                    }
                });                
            }
        }

        /// <summary>
        /// Adds calendar markers for every game of the user's new series. It works on the minor or
        /// major bracket, chosen by whether the active team is a minor team, and only when the day
        /// before today is flagged PlayoffMatchup.
        /// </summary>
        void PlayoffsMatchup()
        {
            // Yesterday is used because the loop calls this after League.Sim has already advanced
            // today.
            var day = League.DayList.FirstOrDefault(x => x.ID == League.Today.ID - 1);
            var playoffRound = League.ActiveTeam.IsMinor ? League.MinorPlayoffs.ActiveRound : League.MajorPlayoffs.ActiveRound;
            var playoffs = League.ActiveTeam.IsMinor ? League.MinorPlayoffs.PlayoffList : League.MajorPlayoffs.PlayoffList;
            
            if (day != null && day.PlayoffMatchup)
            {
                foreach (var s in playoffs.Where(x => x.Round == playoffRound))
                {
                    if(s.Higher.ID == League.ActiveTeam.ID || s.Lower.ID == League.ActiveTeam.ID)
                    {
                        foreach (var g in s.Games)
                        {
                            // The calendar day is found by day of month and month only, so the
                            // year is not compared. First throws when no day matches.
                            var gameDay = League.DayList.First(x => x.Date.Day == g.Date.Day && x.Date.Month == g.Date.Month);
                            var otherTeam = g.GetOtherTeam(League.ActiveTeam);
                            string location = "";
                            // A home game reads "vs" plus the visitor's short city name. An away
                            // game reads "@" plus the host's short city name.
                            if (g.Home.ID == League.ActiveTeam.ID)
                                location = $"vs {g.Away.ShortCity}";
                            else
                                location = $"@ {g.Home.ShortCity}";
                            AddPlayoffGame(new object[] { gameDay, location, Controller.GetTeamLogo(otherTeam, ImageSize.Medium) });
                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the major bracket and then, when the minor league is enabled, the minor bracket
        /// in the same way. A decided series of the active team clears its leftover markers, and a
        /// new round adds markers for the next series.
        /// </summary>
        void Playoffs()
        {
            if (League.Today.Playoff)
            {
                // Finds the active-round series that has a winner and in which the active team is
                // either the winner or the loser.
                var serie = League.MajorPlayoffs.PlayoffList.Where(x => x.Round == League.MajorPlayoffs.ActiveRound).FirstOrDefault(x => x.Winner != null && (x.Winner.ID == League.ActiveTeam.ID || x.Looser.ID == League.ActiveTeam.ID));

                if (serie != null)
                {
                    // Shorter than seven games with every game simmed means the series ended
                    // early. Markers for the day IDs from today to today plus 7 are removed. For
                    // example, a series won in five games clears those eight days.
                    if (serie.Games.Count(x => !x.Simmed) == 0 && serie.Games.Count() < 7)
                    {
                        foreach(var d in League.DayList.Where(x => x.ID >= League.Today.ID && x.ID <= League.Today.ID + 7))
                        {
                            RemovePlayoffGame?.Invoke(d);
                        }
                    }
                }

                // Yesterday flagged NewPlayoffRound means the next round was just drawn, so the
                // active team's games in it get markers.
                if (League.DayList.FirstOrDefault(x => x.ID == League.Today.ID - 1).NewPlayoffRound)
                {
                    foreach (var s in League.MajorPlayoffs.PlayoffList.Where(x => x.Round == League.MajorPlayoffs.ActiveRound))
                    {
                        if(s.Higher.ID == League.ActiveTeam.ID || s.Lower.ID == League.ActiveTeam.ID)
                        {
                            foreach (var g in s.Games)
                            {
                                // Here each game supplies its own Day through GetDay, instead of
                                // the date lookup used in PlayoffsMatchup.
                                Day day = g.GetDay();
                                string location = "";
                                if (g.Home.ID == League.ActiveTeam.ID)
                                    location = $"vs {g.Away.ShortCity}";
                                else
                                    location = $"@ {g.Home.ShortCity}";
                                AddPlayoffGame(new object[] { day, location, Controller.GetTeamLogo(g.GetOtherTeam(League.ActiveTeam), ImageSize.Medium) });
                                
                            }
                        }
                    }
                }

                // The minor bracket is checked only when the league runs a minor league, and it
                // uses the separate NewPlayoffRoundMinor flag.
                if (League.GameConfig.MinorLeague)
                {
                    serie = League.MinorPlayoffs.PlayoffList.Where(x => x.Round == League.MinorPlayoffs.ActiveRound).FirstOrDefault(x => x.Winner != null && (x.Winner.ID == League.ActiveTeam.ID || x.Looser.ID == League.ActiveTeam.ID));

                    if (serie != null)
                    {
                        if (serie.Games.Count(x => !x.Simmed) == 0 && serie.Games.Count() < 7)
                        {
                            foreach(var d in League.DayList.Where(x => x.ID >= League.Today.ID && x.ID <= League.Today.ID + 7))
                            {
                                RemovePlayoffGame?.Invoke(d);
                            }
                        }
                    }

                    if (League.DayList.FirstOrDefault(x => x.ID == League.Today.ID - 1).NewPlayoffRoundMinor)
                    {
                        foreach (var s in League.MinorPlayoffs.PlayoffList.Where(x => x.Round == League.MinorPlayoffs.ActiveRound))
                        {
                            if(s.Higher.ID == League.ActiveTeam.ID || s.Lower.ID == League.ActiveTeam.ID)
                            {
                                foreach (var g in s.Games)
                                {
                                    Day day = g.GetDay();
                                    string location = "";
                                    if (g.Home.ID == League.ActiveTeam.ID)
                                        location = $"vs {g.Away.ShortCity}";
                                    else
                                        location = $"@ {g.Home.ShortCity}";
                                    AddPlayoffGame(new object[] { day, location, Controller.GetTeamLogo(g.GetOtherTeam(League.ActiveTeam), ImageSize.Medium) });
                                    
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the first trade offer aimed at the user today, when trade alerts are enabled.
        /// Decline, accept and edit each remove the offer. Decline and a successful trade resume
        /// the run; edit goes to the trade page and leaves it stopped.
        /// </summary>
        async void TradeNotifications()
        {
            if (League.GameConfig.TradeAlert)
            {
                // Only offers dated today are considered, and only the first is handled per call.
                List<Hockey_Legacy_2.Model.Alert> n = League.Notifications.Where(x => x.DayID == League.Today.ID && x.IsTrade).ToList();
                if (n.Count > 0)
                {
                    // From the 25th day of the eighth month on, or on a day that does not allow
                    // trades, the first offer is dropped without being shown.
                    if (League.Today.Date.Month == 8 && League.Today.Date.Day >= 25 || !League.Today.Trade)
                    {
                        Hockey_Legacy_2.Model.Alert notification = n.First();
                        League.Notifications.Remove(notification);
                    }
                    else
                    {
                        Hockey_Legacy_2.Model.Alert notification = n.First();
                        // An offer that fails IsValid is removed without being shown.
                        if (notification.IsValid())
                        {
                            var team = notification.AwayTeam;
                            var userPlayer = notification.UserPlayer;
                            var userPick = notification.UserPick;
                            var awayPlayer = notification.AwayPlayer;
                            var awayPick = notification.AwayPick;
                            // Both sides must give at least one player or pick. For example, one
                            // user player for one away pick qualifies, but picks from only one
                            // side do not.
                            if (userPlayer.Count + userPick.Count > 0 && awayPick.Count + awayPlayer.Count > 0)
                            {
                                // IsSimming is cleared before pausing, so the later
                                // Simulation(false) in UnpauseSimulation flips it back to running.
                                IsSimming = false;
                                PauseSimulation();
                                var alert = new TradeNotification(new TradeOffer2(League.UserTeam, team, userPlayer, awayPlayer, userPick, awayPick));
                                await PopupNavigation.Instance.PushAsync(alert);
                                // The handlers are attached after the await, once the popup has
                                // been pushed.
                                alert.GetDecline().OnClick = () =>
                                {
                                    League.Notifications.Remove(notification);
                                    UnpauseSimulation();
                                };
                                // With ConfirmTrade on, an "Are you sure?" alert wraps the TRADE
                                // action. With it off, the TRADE handler runs at once.
                                alert.GetAccept().OnClick = () =>
                                {
                                    var buttons = LayoutFactory.GetButtons(new List<string> { "TRADE", "CANCEL" }, new List<bool> { false, true });
                                    buttons[0].OnClick = async () =>
                                    {
                                        // The confirmation popup is closed only when one was
                                        // shown.
                                        if (League.GameConfig.ConfirmTrade)
                                            await PopupNavigation.Instance.PopAsync();
                                        League.Notifications.Remove(notification);
                                        // The offer is removed before League.Trade runs, so a
                                        // failed trade does not show it again.
                                        if (League.Trade(League.UserTeam, team, userPlayer, awayPlayer, userPick, awayPick, null, null))
                                        {
                                            UnpauseSimulation();
                                        }
                                        else
                                        {
                                            // On failure only the error notice appears.
                                            // UnpauseSimulation is not called on this path.
                                            Controller.Notification("Trade failed", NotificationType.Error);
                                        }
                                    };
                                    buttons[1].OnClick = () =>
                                    {
                                        PopupNavigation.Instance.PopAsync();
                                    };
                                    if (League.GameConfig.ConfirmTrade)
                                        PopupNavigation.Instance.PushAsync(new LANTALIO.Notifications.Alert(League.UserTeam, "Are you sure?", "", buttons, true, true));
                                    else
                                        buttons[0].OnClick();
                                };
                                // Opens the trade page prefilled with the offer's teams, players
                                // and picks, so the user can change it.
                                alert.GetEdit().OnClick = () =>
                                {
                                    League.Notifications.Remove(notification);
                                    PopupNavigation.Instance.PopAllAsync();
                                    Controller.Push(new View.Trade(League.UserTeam, team, userPlayer, awayPlayer, userPick, awayPick), true);
                                };
                            }
                        }
                        else
                        {
                            League.Notifications.Remove(notification);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When today carries the notification with ID 13 and notifications are enabled, lists
        /// every user-team skater and goalie whose overall changed. Dismiss removes that
        /// notification and resumes. More removes it and opens the full list, which leaves the run
        /// stopped.
        /// </summary>
        async void ProgressionNotifications()
        {
            if (League.GameConfig.Notification)
            {
                if (League.Today.Notifications.Count(x => x.ID == 13) > 0)
                {
                    List<string[]> progressions = new List<string[]>();
                    int count = 0;
                    // Skaters come first, ordered from the largest gain to the largest loss.
                    // Goalies follow in their own order.
                    foreach (var s in League.SkaterList.Where(x => x.TeamID == League.UserTeam.ID && x.GetDeltaOverall() != 0).OrderByDescending(x => x.GetDeltaOverall()))
                    {
                        int delta = s.GetDeltaOverall();
                        string deltaStr = delta.ToString();
                        // Red is the default, and only a positive delta switches to green with a
                        // leading "+". For example, a delta of 3 with an overall of 72 gives
                        // "+3(72)" in green; -2 with 65 gives "-2(65)" in red.
                        string hexColor = Controller.GetHexString(Color.Red);
                        if (delta > 0)
                        {
                            hexColor = Controller.GetHexString(Color.Green);
                            deltaStr = "+" + delta.ToString();
                        }
                        // The row array holds name, potential, change text, motivation colour, row
                        // stripe colour, change colour, text size and player ID. count keeps
                        // running across skaters and goalies, so the stripes alternate without a
                        // break between the two lists.
                        progressions.Add(new string[] { s.ShortFirstName + s.LastName, s.GetPotentialString(),deltaStr +"("+ s.Overall.ToString()+")", $"{Controller.GetHexString(Controller.GetColor(s.Motivation))}", count % 2 == 0 ? Controller.GetHexString(Controller.UserConfig.Theme.RowColor) : Controller.GetHexString(Controller.UserConfig.Theme.AlternateRowColor), hexColor,
                                                    Controller.Theme.TextSize.ToString(), s.ID.ToString()});
                        count++;
                    }
                    foreach (var s in League.GoalieList.Where(x => x.TeamID == League.UserTeam.ID && x.GetDeltaOverall() != 0).OrderByDescending(x => x.GetDeltaOverall()))
                    {
                        int delta = s.GetDeltaOverall();
                        string deltaStr = delta.ToString();
                        string hexColor = Controller.GetHexString(Color.Red);
                        if (delta > 0)
                        {
                            hexColor = Controller.GetHexString(Color.Green);
                            deltaStr = "+" + delta.ToString();
                        }
                        progressions.Add(new string[] { s.ShortFirstName + s.LastName, s.GetPotentialString(), deltaStr + "(" + s.Overall.ToString() + ")", $"{Controller.GetHexString(Controller.GetColor(s.Motivation))}", count % 2 == 0 ? Controller.GetHexString(Controller.UserConfig.Theme.RowColor) : Controller.GetHexString(Controller.UserConfig.Theme.AlternateRowColor), hexColor,
                                                    Controller.Theme.TextSize.ToString(), s.ID.ToString()});
                        count++;
                    }

                    // The popup and pause happen only when at least one player changed.
                    if (progressions.Count > 0)
                    {
                        IsSimming = false;
                        PauseSimulation();
                        ProgressionNotification n = new ProgressionNotification(progressions);
                        // Both handlers remove the ID 13 entry with FirstOrDefault, so a second
                        // tap does not fail when it is already gone.
                        n.GetDismiss().OnClick = async () =>
                        {
                            var notification = League.Today.Notifications.FirstOrDefault(x => x.ID == 13);
                            if (notification != null)
                                League.Today.Notifications.Remove(notification);
                            UnpauseSimulation();
                        };
                        n.GetMore().OnClick = async () =>
                        {
                            var notification = League.Today.Notifications.FirstOrDefault(x => x.ID == 13);
                            if (notification != null)
                                League.Today.Notifications.Remove(notification);
                            await PopupNavigation.Instance.PopAllAsync();
                            Controller.Push(new ProgressionList(), true);
                        };
                        await PopupNavigation.Instance.PushAsync(n);
                    }
                }
            }
        }

        /// <summary>
        /// Shows today's offer-sheet alerts one at a time. Each choice removes its alert. If more
        /// remain, it closes the popup and calls itself for the next one; after the last, it
        /// resumes the run.
        /// </summary>
        async void RFANotifications()
        {
            if (League.Notifications.Count(x => x.DayID == League.Today.ID && x.IsContract) > 0)
            {
                List<Hockey_Legacy_2.Model.Alert> n = League.Notifications.Where(x => x.DayID == League.Today.ID && x.IsContract).ToList();
                if (n.Count > 0)
                {
                    Hockey_Legacy_2.Model.Alert notification = n.First();
                    // A snapshot taken before any removal. For example, with three offer sheets
                    // today, the first popup sees 3, the recursive calls see 2 and then 1, and
                    // only that last one resumes.
                    var count = League.Notifications.Count(x => x.DayID == League.Today.ID && x.IsContract);
                    if (notification != null)
                    {
                        // Cap space equal to the salary still counts as room to match.
                        var capspace = League.UserTeam.CapSpace - notification.Contract.Salary >= 0;
                        var compensation = League.RFACompensation(notification.Contract.Salary, notification.Contract.Lenght, League.TeamList.First(x => x.ID == notification.Contract.TeamID));
                        // A null compensation makes the offer sheet invalid instead of showing a
                        // popup.
                        if (compensation != null)
                        {
                            // Only the first popup pauses. Recursive calls run with IsSimming
                            // already false.
                            if (IsSimming)
                            {
                                IsSimming = false;
                                PauseSimulation();
                            }

                            if (notification.IsContract)
                            {
                                string message = "";
                                List<CustomButton> buttons;

                                // A first-time offer allows MATCH, GIVE or a reminder. A recalled
                                // offer allows only MATCH or GIVE.
                                if (!notification.Recall)
                                {
                                    message = "";
                                    buttons = LayoutFactory.GetButtons(new List<string> { "MATCH", "GIVE", "REMIND ME IN A WEEK" }, new List<bool> { false, false, true });

                                    // Without cap space, MATCH is disabled and the message says
                                    // so, but the picks are still listed.
                                    if (!capspace)
                                    {
                                        buttons[0].Disable(false);
                                        message = notification.Player.FirstName + " " + notification.Player.LastName
                                            + " has received an offer sheet from " + League.TeamList.First(x => x.ID == notification.Contract.TeamID).City
                                            + " worth " + notification.Contract.Lenght + "x" + Conv.ToString(notification.Contract.Salary) + ". You can either match the offer and keep the player"
                                            + " or give the player and receive these draft picks.  However, you don't have the cap space to match the offer." + Environment.NewLine + Environment.NewLine;
                                    }
                                    else
                                    {
                                        message = notification.Player.FirstName + " " + notification.Player.LastName
                                            + " has received an offer sheet from " + League.TeamList.First(x => x.ID == notification.Contract.TeamID).City
                                            + " worth " + notification.Contract.Lenght + "x" + Conv.ToString(notification.Contract.Salary) + ". You can either match the offer and keep the player"
                                            + " or give the player and receive these draft picks. You have a week to make your decision." + Environment.NewLine + Environment.NewLine;
                                    }

                                    // With an empty list the message ends in "no draft pick.";
                                    // otherwise each pick is on its own line.
                                    if (compensation.Count == 0)
                                        message += "no draft pick.";
                                    else
                                    {
                                        foreach (var p in compensation)
                                            message += p.ToString() + Environment.NewLine;
                                    }
                                    // Matching keeps the player (true). GIVE passes false to
                                    // MatchOfferSheet, which releases him for the picks.
                                    buttons[0].OnClick = async () =>
                                    {
                                        League.Notifications.Remove(notification);
                                        League.UserTeam.MatchOfferSheet(true, notification.Player);

                                        if (count == 1)
                                            UnpauseSimulation();
                                        else
                                        {
                                            await PopupNavigation.Instance.PopAsync();
                                            RFANotifications();
                                        }
                                    };
                                    buttons[1].OnClick = async () =>
                                    {
                                        League.Notifications.Remove(notification);
                                        League.UserTeam.MatchOfferSheet(false, notification.Player);
                                        if (count == 1)
                                            UnpauseSimulation();
                                        else
                                        {
                                            await PopupNavigation.Instance.PopAsync();
                                            RFANotifications();
                                        }
                                    };
                                    // The reminder only removes today's alert and does not call
                                    // MatchOfferSheet.
                                    buttons[2].OnClick = async () =>
                                    {
                                        League.Notifications.Remove(notification);
                                        if (count == 1)
                                            UnpauseSimulation();
                                        else
                                        {
                                            await PopupNavigation.Instance.PopAsync();
                                            RFANotifications();
                                        }
                                    };
                                }
                                else
                                {
                                    message = "";
                                    buttons = LayoutFactory.GetButtons(new List<string> { "MATCH", "GIVE" }, new List<bool> { false, true });
                                    // Matching here needs cap space strictly above the salary.
                                    // With equal amounts, MATCH is disabled, unlike the >= test
                                    // used for first-time offers.
                                    if (League.UserTeam.CapSpace > notification.Contract.Salary)
                                    {
                                        message = notification.Player.FirstName + " " + notification.Player.LastName
                                            + " has received an offer sheet from " + League.TeamList.First(x => x.ID == notification.Contract.TeamID).City
                                            + " worth " + notification.Contract.Lenght + "x" + Conv.ToString(notification.Contract.Salary) + ". You can either match the offer and keep the player"
                                            + " or give the player and receive these draft picks. You need to decide now." + Environment.NewLine + Environment.NewLine;

                                        if (compensation.Count == 0)
                                            message += "no draft pick.";
                                        else
                                        {
                                            foreach (var p in compensation)
                                                message += p.ToString() + Environment.NewLine;
                                        }
                                    }
                                    else
                                    {
                                        message = notification.Player.FirstName + " " + notification.Player.LastName
                                            + " has received an offer sheet from " + League.TeamList.First(x => x.ID == notification.Contract.TeamID).City
                                            + " worth " + notification.Contract.Lenght + "x" + Conv.ToString(notification.Contract.Salary) + ". However you don't have the cap space to match the offer. "
                                            + "You will receive these draft pick in compensation." + Environment.NewLine + Environment.NewLine;

                                        if (compensation.Count == 0)
                                            message += "no draft pick.";
                                        else
                                        {
                                            foreach (var p in compensation)
                                                message += p.ToString() + Environment.NewLine;
                                        }

                                        buttons[0].Disable(false);
                                    }

                                    // In this branch the decision is applied before the alert is
                                    // removed. The continuation or resume logic matches the
                                    // first-time branch.
                                    buttons[0].OnClick = async () =>
                                    {
                                        League.UserTeam.MatchOfferSheet(true, notification.Player);
                                        League.Notifications.Remove(notification);
                                        if (count == 1)
                                            UnpauseSimulation();
                                        else
                                        {
                                            await PopupNavigation.Instance.PopAsync();
                                            RFANotifications();
                                        }
                                    };
                                    buttons[1].OnClick = async () =>
                                    {
                                        League.UserTeam.MatchOfferSheet(false, notification.Player);
                                        League.Notifications.Remove(notification);

                                        if (count == 1)
                                            UnpauseSimulation();
                                        else
                                        {
                                            await PopupNavigation.Instance.PopAsync();
                                            RFANotifications();
                                        }
                                    };
                                }
                                // Both branches share the alert, built with the user team for its
                                // colours.
                                await PopupNavigation.Instance.PushAsync(new LANTALIO.Notifications.Alert(League.UserTeam, "OFFER SHEET", message, buttons));
                            }
                        }
                        else
                        {
                            // Reached when League.RFACompensation returned null for this offer.
                            League.InvalidateOfferSheet(notification.Player, notification.Contract);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a Task so the invalid-lineup exit in the loop can await it. Healed players are
        /// handled first, as one combined alert. Then only the first new injury of the day is
        /// reported. When the matching injury setting is off, the user's lineups are reset with
        /// BestLines and no popup appears.
        /// </summary>
        async Task InjuryNotifications()
        {
            // Healed players are injury alerts dated today with IsInjuryHealty set.
            List<Hockey_Legacy_2.Model.Alert> healty = League.Notifications.Where(x => x.DayID == League.Today.ID && x.IsInjury && x.IsInjuryHealty).ToList();

            if (healty.Count() > 0)
            {
                // The first alert's team decides whether the minor or the major injury setting
                // applies to the whole group.
                var isMinor = healty.First().AwayTeam.IsMinor;
                if ((isMinor && League.GameConfig.MinorInjuryNotification) || (!isMinor && League.GameConfig.InjuryNotification))
                {
                    string name = "";
                    List<Team> teams = new List<Team>();
                    foreach (Hockey_Legacy_2.Model.Alert n in healty)
                    {
                        teams.Add(n.AwayTeam);
                        // For example, two players "A B" and "C D" build "A B, C D, ", and
                        // removing the last two characters leaves "A B, C D".
                        name += n.Player.FirstName + " " + n.Player.LastName + ", ";
                    }
                    name = name.Remove(name.Length - 2);
                    // Distinct drops repeated team entries, so BEST LINES runs BestLines once per
                    // team.
                    teams = teams.Distinct().OrderBy(x => x.ID).ToList();

                    var buttons = LayoutFactory.GetButtons(new List<string> { "BEST LINES", "EDIT LINES", "CONTINUE" }, new List<bool> { false, false, true });
                    // All three buttons remove every healed alert, so the group is not reported
                    // again.
                    buttons[0].OnClick = () =>
                    {
                        foreach (var h in healty)
                        {
                            League.Notifications.Remove(h);
                        }
                        foreach(var t in teams)
                            t.LineUp.BestLines(true);
                        UnpauseSimulation();
                    };
                    // Opens the lineup of the first team's league, with League.ActiveLeague
                    // switched to it. The run stays stopped.
                    buttons[1].OnClick = () =>
                    {
                        foreach (var h in healty)
                        {
                            League.Notifications.Remove(h);
                        }
                        PopupNavigation.Instance.PopAllAsync();
                        League.ActiveLeague = teams.First().LeagueId;
                        Controller.Push(new View.Lineup(), true);
                    };

                    buttons[2].OnClick = () =>
                    {
                        foreach (var h in healty)
                        {
                            League.Notifications.Remove(h);
                        }
                        UnpauseSimulation();
                    };
                    // If there are also new injuries, a second alert is pushed after this one and
                    // both stay stacked.
                    IsSimming = false;
                    PauseSimulation();
                    await PopupNavigation.Instance.PushAsync(new LANTALIO.Notifications.Alert(teams.First(), "Injury Report", $"{name} has fully recovered from his injury and is ready to play. Do you want to edit your lineup?", buttons));
                }
                else
                {
                    // With popups off, both user lineups are rebuilt, the minor one only when it
                    // exists.
                    League.UserTeam.LineUp.BestLines(true);
                    if(League.MinorUserTeam != null)
                        League.MinorUserTeam.LineUp.BestLines(true);
                }
            }

            // Injury alerts dated today without IsInjuryHealty are new injuries.
            List<Hockey_Legacy_2.Model.Alert> injured = League.Notifications.Where(x => x.DayID == League.Today.ID && x.IsInjury && !x.IsInjuryHealty).ToList();

            if (injured.Count() > 0)
            {
                var isMinor = injured.First().AwayTeam.IsMinor;
                if ((isMinor && League.GameConfig.MinorInjuryNotification) || (!isMinor && League.GameConfig.InjuryNotification))
                {
                    // Only the first new injury is shown. Its text comes from the player's most
                    // recent injury entry.
                    var notification = injured.First();
                    var injury = notification.Player.Injuries.LastOrDefault();
                    if (injury != null)
                    {
                        var name = notification.Player.FirstName + " " + notification.Player.LastName;

                        var buttons = LayoutFactory.GetButtons(new List<string> { "BEST LINES", "EDIT LINES", "CONTINUE" }, new List<bool> { false, false, true });
                        buttons[0].OnClick = () =>
                        {
                            League.Notifications.Remove(notification);
                            // With CallUpOnInjury on, BestLines gets true as its second argument.
                            // When a minor league exists and the team is a major team, its
                            // affiliate's lineup is also rebuilt.
                            notification.AwayTeam.LineUp.BestLines(true, League.GameConfig.CallUpOnInjury);
                            if (League.GameConfig.CallUpOnInjury && League.GameConfig.MinorLeague && !notification.AwayTeam.IsMinor)
                            {
                                notification.AwayTeam.GetAffiliate().LineUp.BestLines(true, true);
                            }
                            UnpauseSimulation();
                        };
                        buttons[1].OnClick = () =>
                        {
                            League.Notifications.Remove(notification);
                            PopupNavigation.Instance.PopAllAsync();
                            League.ActiveLeague = notification.AwayTeam.LeagueId;
                            Controller.Push(new View.Lineup(), true);
                        };
                        buttons[2].OnClick = () =>
                        {
                            League.Notifications.Remove(notification);
                            UnpauseSimulation();
                        };
                        IsSimming = false;
                        PauseSimulation();
                        await PopupNavigation.Instance.PushAsync(new LANTALIO.Notifications.Alert(notification.AwayTeam, "Injury Report", $"{name} {injury.Description} and is expected to miss {injury.Recovery} days. " +
                                                            $"He has been placed on injury reserve. What would you like to do?", buttons));
                    }
                }
                else
                {
                    // Same automatic reset as for healed players when injury popups are off.
                    League.UserTeam.LineUp.BestLines(true);
                    if (League.MinorUserTeam != null)
                        League.MinorUserTeam.LineUp.BestLines(true);
                }
            }
        }

        /// <summary>
        /// Returns true after pushing an alert when a user team that plays today has an invalid
        /// lineup. The major team is checked first and returns at once, so at most one alert
        /// appears. The minor team is checked only when the minor league is enabled.
        /// </summary>
        bool InvalidLineupNotification()
        {
            // No game today means the lineup is not checked.
            var game = League.IsGame(League.UserTeam.ID, League.Today);
            if (game != null)
            {
                if(!League.UserTeam.LineUp.IsValid())
                {
                    // Each button clears all popups before acting. DISMISS only clears them, and
                    // the run is not resumed.
                    var buttons = LayoutFactory.GetButtons(new List<string> {"BEST LINES", "EDIT LINES", "ROSTER MOVES", "DISMISS" }, new List<bool> {false, false, false, true});
                    buttons[0].OnClick = () =>
                    {
                        PopupNavigation.Instance.PopAllAsync();
                        League.UserTeam.LineUp.BestLines();
                    };
                    buttons[1].OnClick = () =>
                    {
                        PopupNavigation.Instance.PopAllAsync();
                        Controller.Push(new View.Lineup(), true);
                    };
                    buttons[2].OnClick = () =>
                    {
                        PopupNavigation.Instance.PopAllAsync();
                        Controller.Push(new RosterMove(), true);
                    };
                    buttons[3].OnClick = () =>
                    {
                        PopupNavigation.Instance.PopAllAsync();
                    };
                    PopupNavigation.Instance.PushAsync(new LANTALIO.Notifications.Alert(League.UserTeam, "Invalid Lineup", "Your lineup is invalid", buttons));
                    // The caller treats true as "do not sim today". In the loop that leads to
                    // OnSimulationStopped and the loop exit.
                    return true;
                }
            }
            if (League.GameConfig.MinorLeague)
            {
                game = League.IsGame(League.MinorUserTeam.ID, League.Today);
                if (game != null)
                {
                    if (!League.MinorUserTeam.LineUp.IsValid())
                    {
                        var buttons = LayoutFactory.GetButtons(new List<string> { "BEST LINES", "EDIT LINES", "ROSTER MOVES", "DISMISS" }, new List<bool> { false, false, false, true });
                        buttons[0].OnClick = () =>
                        {
                            PopupNavigation.Instance.PopAllAsync();
                            // The minor lineup is rebuilt with both flags true, and EDIT LINES
                            // opens the minor league's lineup page.
                            League.MinorUserTeam.LineUp.BestLines(true, true);
                        };
                        buttons[1].OnClick = () =>
                        {
                            PopupNavigation.Instance.PopAllAsync();
                            Controller.Push(new View.Lineup(0,LeagueId.Minor), true);
                        };
                        buttons[2].OnClick = () =>
                        {
                            PopupNavigation.Instance.PopAllAsync();
                            Controller.Push(new RosterMove(), true);
                        };
                        buttons[3].OnClick = () =>
                        {
                            PopupNavigation.Instance.PopAllAsync();
                        };
                        PopupNavigation.Instance.PushAsync(new LANTALIO.Notifications.Alert(League.MinorUserTeam, "Invalid Lineup", "Your lineup is invalid", buttons));
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same pattern as the lineup check, for the major user team's coaches only: true means an
        /// alert was pushed and today's game must not be simmed.
        /// </summary>
        bool InvalidCoachesNotification()
        {
            var game = League.IsGame(League.UserTeam.ID, League.Today);
            if (game != null)
            {
                if (!League.UserTeam.HasValidCoaches())
                {
                    var buttons = LayoutFactory.GetButtons(new List<string> { "GO TO STAFF", "DISMISS" }, new List<bool> { false, true });
                    buttons[0].OnClick = () =>
                    {
                        PopupNavigation.Instance.PopAllAsync();
                        Controller.Push(new Staff(0), true);
                    };
                    buttons[1].OnClick = () =>
                    {
                        PopupNavigation.Instance.PopAllAsync();
                    };
                    PopupNavigation.Instance.PushAsync(new LANTALIO.Notifications.Alert(League.UserTeam, "Invalid Coaches", "Your coaching staff is invalid", buttons));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Blocks a regular-season game day when the user team's cap space is below zero. Cap space
        /// of exactly zero passes. During playoffs the check is skipped.
        /// </summary>
        bool InvalidSalaryCapNotification()
        {
            if(!League.Today.Playoff)
            {
                var game = League.IsGame(League.UserTeam.ID, League.Today, false);
                if (game != null)
                {
                    if (League.UserTeam.CapSpace < 0)
                    {
                        var buttons = LayoutFactory.GetButtons(new List<string> { "EDIT LINES", "ROSTER MOVES", "FORFEIT", "DISMISS" }, new List<bool> { false, false, false, true });
                        buttons[0].OnClick = () =>
                        {
                            PopupNavigation.Instance.PopAllAsync();
                            Controller.Push(new View.Lineup(), true);
                        };
                        buttons[1].OnClick = () =>
                        {
                            PopupNavigation.Instance.PopAllAsync();
                            Controller.Push(new RosterMove(), true);
                        };
                        // FORFEIT asks for confirmation first. YES forfeits today's user game,
                        // tells the host the run stopped and clears the popups. CANCEL closes only
                        // the confirmation.
                        buttons[2].OnClick = () =>
                        {
                            var confirmButtons = LayoutFactory.GetButtons(new List<string> { "YES", "CANCEL" }, new List<bool> { false, true });
                            confirmButtons[0].OnClick = () =>
                            {
                                // The game is looked up again here with two arguments, not with
                                // the false used in the check above.
                                League.IsGame(League.UserTeam.ID, League.Today).Forfeit(League.UserTeam.ID);
                                OnSimulationStopped();
                                PopupNavigation.Instance.PopAllAsync();
                            };
                            confirmButtons[1].OnClick = () =>
                            {
                                PopupNavigation.Instance.PopAsync();
                            };
                            PopupNavigation.Instance.PushAsync(new LANTALIO.Notifications.Alert(League.UserTeam, "Are you sure?", "The game will be lost", confirmButtons));
                        };
                        buttons[3].OnClick = () =>
                        {
                            PopupNavigation.Instance.PopAllAsync();
                        };
                        PopupNavigation.Instance.PushAsync(new LANTALIO.Notifications.Alert(League.UserTeam, "Invalid Lineup", "You are over the salary cap", buttons));
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shows the contract answers collected by the league in one popup, when contract
        /// notifications are enabled. Dismiss clears the list and resumes the run.
        /// </summary>
        async void ContractNotifications()
        {
            if (League.ContractAnswer.Count > 0)
            {
                // The rows are copied into a new list, so the popup keeps them after
                // ContractAnswer.Clear runs on dismiss.
                var stats = new List<string[]>(League.ContractAnswer);

                if (stats.Count > 0)
                {
                    if (League.GameConfig.ContractNotification)
                    {
                        // The pause happens only when the popup is going to be shown.
                        IsSimming = false;
                        PauseSimulation();
                        ContractNotification n = new ContractNotification(stats);
                        n.GetDismiss().OnClick = () =>
                        {
                            League.ContractAnswer.Clear();
                            UnpauseSimulation();
                        };
                        PopupNavigation.Instance.PushAsync(n);
                    }
                }
            }
        }

        /// <summary>
        /// Shows at most one of today's general notifications per call, always the first in the
        /// list. The list empties one entry per pass: the loop calls Notifications again after each
        /// resume.
        /// </summary>
        async void GeneralNotifications()
        {
            var notification = League.Today.Notifications.FirstOrDefault();
            // Lottery or draft notices for events already done are dropped first, and null is
            // returned for them.
            notification = RemoveDepreciatedNotifications(notification);
            
            // With notifications enabled, every ID up to 20 except 13 (handled by
            // ProgressionNotifications) goes here, including 0 and the negative IDs.
            if (notification != null && League.GameConfig.Notification && notification.ID <= 20 && notification.ID != 13)
            {
                IsSimming = false;
                PauseSimulation();
                PopupPage alert = BuildAlert(notification);
                PopupNavigation.Instance.PushAsync(alert);
                // Removal is by index 0, which is the entry read above.
                if (League.Today.Notifications.Count > 0)
                    League.Today.Notifications.RemoveAt(0);
            }
            else if(notification != null && League.GameConfig.ChampionNotification && notification.ID == 0)
            {
                // ID 0 reaches this branch only when the first branch did not take it. It then
                // depends on the champion setting.
                IsSimming = false;
                PauseSimulation();
                PopupPage alert = BuildAlert(notification);
                PopupNavigation.Instance.PushAsync(alert);
                if (League.Today.Notifications.Count > 0)
                    League.Today.Notifications.RemoveAt(0);
            }
            else if (notification != null)
            {
                // The challenge results 50 and 51 are shown regardless of either notification
                // setting.
                if (notification.ID == 50 || notification.ID == 51)
                {
                    IsSimming = false;
                    PauseSimulation();
                    PopupPage alert = BuildAlert(notification);
                    PopupNavigation.Instance.PushAsync(alert);
                    if (League.Today.Notifications.Count > 0)
                        League.Today.Notifications.RemoveAt(0);
                }
            }
            
        }

        /// <summary>
        /// Returns null, and removes the entry at index 0, when the first notification is the
        /// lottery notice (ID 2) on a lottery day already done, or the draft notice (ID 5) on a
        /// draft day already done. Otherwise it returns the notification unchanged.
        /// </summary>
        Notification RemoveDepreciatedNotifications(Notification notification)
        {
            if(notification != null)
            {
                // The notification was read with FirstOrDefault, so index 0 is the same entry
                // being dropped.
                if (League.Today.Lottery && League.LotteryDone && notification.ID == 2)
                {
                    if (League.Today.Notifications.Count > 0)
                        League.Today.Notifications.RemoveAt(0);
                    notification = null;
                }
                else if (League.Today.Draft && League.DraftDone && notification.ID == 5)
                {
                    if (League.Today.Notifications.Count > 0)
                        League.Today.Notifications.RemoveAt(0);
                    notification = null;
                }

                return notification;
            }
            return null;
        }

        /// <summary>
        /// Chooses title, message and buttons by notification ID. DISMISS-style buttons call
        /// UnpauseSimulation. Buttons that open a page clear the popups first and leave the run
        /// stopped. IDs 0, 50 and 51 return their own popups early. Any other ID leaves the title
        /// empty, and the method then returns null.
        /// </summary>
        PopupPage BuildAlert(Notification notification)
        {
            string title = "";
            string message = "";
            // The team sets the alert's colours. It is the user team except for the tournament
            // champion notices, which use the winning tournament team.
            Team team = League.UserTeam;
            List<CustomButton> buttons = null;

            if (notification.ID == 9)
            {
                title = "Scouting Staff";
                message = "Your scouting staff is ready for assignment!";
                buttons = LayoutFactory.GetScoutingStaffAlertButtons();
                // The first button opens the staff page with argument 1. The second runs
                // League.ScoutAutoAssign and resumes. The third only resumes.
                buttons[0].OnClick = async () =>
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    Controller.Push(new View.Staff(1), true);
                };
                buttons[1].OnClick = () =>
                {
                    League.ScoutAutoAssign();
                    UnpauseSimulation();
                };
                buttons[2].OnClick = () =>
                {
                    UnpauseSimulation();
                };
            }
            else if(notification.ID == 6)
            {
                title = "The new season is starting soon!";
                message = "Check your lineup to see if you are ready!";
                buttons = LayoutFactory.GetNewSeasonAlert();
                buttons[0].OnClick = async () =>
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    Controller.Push(new View.Lineup(), true);
                };
                buttons[1].OnClick = () =>
                {
                    UnpauseSimulation();
                };
            }
            else if(notification.ID == 50)
            {
                title = "Challenge Completed!";
                message = $"Congratulations on completing the {League.Challenge.GetTitle()}!";
                buttons = LayoutFactory.GetButtons(new List<string> { "DISMISS" }, new List<bool> { true });
                // Dismissing forces the Office page and sets League.GameOver. GameOver() then
                // shows its end alerts on later simulation passes.
                buttons[0].OnClick = async () =>
                {
                    Controller.ForcePush(new Office(), true);
                    League.GameOver = true;
                    await PopupNavigation.Instance.PopAllAsync();
                };
                // The challenge alerts get a coloured background, an icon and cannot be dismissed.
                // They are returned before the shared alert at the end.
                var alert = new LANTALIO.Notifications.Alert(League.UserTeam, title, message, buttons);
                alert.SetBackgroundImageColor(Color.FromRgb(92, 188, 110));
                alert.SetBackgroundImage(Controller.GetFile("iccheck2x.png"));
                alert.SetDismissable(false);
                return alert;
            }
            else if (notification.ID == 51)
            {
                title = "Challenge Failed!";
                message = $"Unfortunately, you have failed the {League.Challenge.GetTitle()}";
                buttons = LayoutFactory.GetButtons(new List<string> { "DISMISS" }, new List<bool> { true });
                buttons[0].OnClick = async () =>
                {
                    Controller.ForcePush(new Office(), true);
                    League.GameOver = true;
                    await PopupNavigation.Instance.PopAllAsync();
                };
                var alert = new LANTALIO.Notifications.Alert(League.UserTeam, title, message, buttons);
                alert.SetBackgroundImageColor(Color.FromRgb(209, 54, 54));
                alert.SetBackgroundImage(Controller.GetFile("icerror2x.png"));
                alert.SetDismissable(false);
                return alert;
            }
            else if(notification.ID == 1)
            {
                title = "Trade Deadline";
                message = "Today is the last day to trade before the playoffs";
                buttons = LayoutFactory.GetTradeDeadlineAlert();
                buttons[0].OnClick = async () =>
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    Controller.Push(new View.Trade(false), true);
                };
                buttons[1].OnClick = () =>
                {
                    UnpauseSimulation();
                };
            }
            else if(notification.ID == 8)
            {
                title = "The regular season has ended";
                buttons = LayoutFactory.GetDismissButton();
                buttons[0].OnClick = () =>
                {
                    UnpauseSimulation();
                };
            }
            else if(notification.ID == 0)
            {
                // Message holds a team ID as text. Convert.ToInt32 parses it, and the champion
                // team comes from that ID.
                var alert = new ChampionNotification(League.GetTeam(Convert.ToInt32(notification.Message)));
                alert.GetDismissButton().OnClick = () =>
                {
                    UnpauseSimulation();
                };
                return alert;
            }
            else if(notification.ID == 7)
            {
                title = "Retirement";
                message = "Some players and coaches have retired";
                buttons = LayoutFactory.GetButtons(new List<string> { "GO TO RETIREMENT", "DISMISS" }, new List<bool> { false, true });
                buttons[0].OnClick = async () =>
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    Controller.Push(new Retirement(), true);
                };
                buttons[1].OnClick = () =>
                {
                    UnpauseSimulation();
                };
            }
            else if(notification.ID == 2)
            {
                title = "Draft Lottery";
                message = "Today is the draft lottery";
                buttons = LayoutFactory.GetButtons(new List<string> { "GO TO DRAFT LOTTERY", "DISMISS" }, new List<bool> { false, true });
                buttons[0].OnClick = async () =>
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    Controller.App.SetVisibleOnly(new List<string> { "Exit" });
                    Controller.ForcePush(new LANTALIO.View.Lottery(true), false);
                };
                buttons[1].OnClick = () =>
                {
                    UnpauseSimulation();
                };
            }
            else if(notification.ID == 5)
            {
                title = "Draft";
                message = "Today is the draft";
                buttons = LayoutFactory.GetButtons(new List<string> { "GO TO DRAFT", "DISMISS" }, new List<bool> { false, true });
                buttons[0].OnClick = async () =>
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    Controller.App.SetVisibleOnly(new List<string> { "Exit" });
                    Controller.ForcePush(new View.Draft(true), false);
                };
                buttons[1].OnClick = () =>
                {
                    UnpauseSimulation();
                };
            }
            else if(notification.ID == 3)
            {
                title = "Contract Extension";
                message = "Today begins the contract extension period";
                buttons = LayoutFactory.GetButtons(new List<string> { "GO TO CONTRACTS", "DISMISS" }, new List<bool> { false, true });
                buttons[0].OnClick = async () =>
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    Controller.Push(new View.Contract(), true);
                };
                buttons[1].OnClick = () =>
                {
                    UnpauseSimulation();
                };
            }
            else if(notification.ID == 12)
            {
                title = "Free Agency";
                message = "Today begins the free agency period";
                buttons = LayoutFactory.GetButtons(new List<string> { "GO TO FREE AGENCY", "DISMISS" }, new List<bool> { false, true });
                buttons[0].OnClick = async () =>
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    Controller.Push(new FreeAgency(), true);
                };
                buttons[1].OnClick = () =>
                {
                    UnpauseSimulation();
                };
            }
            else if(notification.ID == 14)
            {
                title = "Coaches Extension";
                message = "One or more of your coaches need new contracts";
                buttons = LayoutFactory.GetButtons(new List<string> { "GO TO STAFF", "DISMISS" }, new List<bool> { false, true });
                buttons[0].OnClick = async () =>
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    Controller.Push(new Staff(0), true);
                };
                buttons[1].OnClick = () =>
                {
                    UnpauseSimulation();
                };
            }
            else if(notification.ID == 4)
            {
                title = "Contract Extension";
                message = $"Today is the last day to sign your players without a contract. Any player from your team without a contract will be available for the entire league";
                // When the contract page is already open, only DISMISS is offered, since a button
                // to that page would add nothing.
                if (Controller.GetCurrentPage().GetType() == typeof(View.Contract))
                {
                    buttons = LayoutFactory.GetButtons(new List<string> { "DISMISS" }, new List<bool> { true });
                    buttons[0].OnClick = () =>
                    {
                        UnpauseSimulation();
                    };
                }
                else
                {
                    buttons = LayoutFactory.GetButtons(new List<string> { "GO TO CONTRACTS", "DISMISS" }, new List<bool> { false, true });
                    buttons[0].OnClick = async () =>
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                        Controller.Push(new View.Contract(), true);
                    };
                    buttons[1].OnClick = () =>
                    {
                        UnpauseSimulation();
                    };
                }
            }
            else if(notification.ID == 10 || notification.ID == 11)
            {
                title = "Scouting Staff";
                message = notification.Message;
                buttons = LayoutFactory.GetButtons(new List<string> { "GO TO STAFF", "DISMISS" }, new List<bool> { false, true });
                buttons[0].OnClick = async () =>
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    Controller.Push(new Staff(1), true);
                };
                buttons[1].OnClick = () =>
                {
                    UnpauseSimulation();
                };
            }
            else if(notification.ID == -1)
            {
                title = "World Juniors";
                // Message is a comma-separated list. For example, "A,B" adds the lines "A" and "B"
                // under the invitation text.
                var countries = notification.Message.Split(',');
                message = $"World Juniors starts today!";
                // The invitation text appears only when at least one entry is not empty. An empty
                // Message splits into a single empty entry and adds nothing.
                if (countries.Count(x => x != "") > 0)
                {
                    message += " Some of your players have been invited:" + Environment.NewLine + Environment.NewLine;
                    for (int i = 0; i < countries.Length; i++) 
                        message += countries[i] + Environment.NewLine;
                }
                buttons = LayoutFactory.GetButtons(new List<string> { "GO TO TOURNAMENTS", "DISMISS" }, new List<bool> { false, true });
                buttons[0].OnClick = async () =>
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    Controller.Push(new TournamentCard(League.Tournaments.First(x=>x.Name == "World Juniors")), true);
                };
                buttons[1].OnClick = () =>
                {

                    UnpauseSimulation();
                };
            }
            else if(notification.ID == -2)
            {
                title = "World Juniors";
                // Message is placed straight before "are the" with no added space.
                message = $"{notification.Message}are the {League.Year} World Juniors Champions!";
                // The last character of Message is dropped, and the rest must equal a team City in
                // the tournament of that type. First throws when none matches.
                var country = notification.Message.Substring(0, notification.Message.Length - 1);
                // The found tournament team replaces the user team, so the alert uses the
                // champion's colours.
                team = League.Tournaments.First(x => x.Type == HLMCore.Model.TournamentType.WJ).Teams.First(x => x.City == country);
                buttons = LayoutFactory.GetButtons(new List<string> { "GO TO TOURNAMENTS", "DISMISS" }, new List<bool> { false, true });
                buttons[0].OnClick = async () =>
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    Controller.Push(new TournamentCard(League.Tournaments.First(x => x.Name == "World Juniors")), true);
                };
                buttons[1].OnClick = () =>
                {

                    UnpauseSimulation();
                };
            }
            else if (notification.ID == -3)
            {
                title = "World Cup";
                var countries = notification.Message.Split(',');
                message = $"World Cup starts today!";
                if (countries.Count(x => x != "") > 0)
                {
                    message += " Some of your players have been invited:" + Environment.NewLine + Environment.NewLine;
                    for (int i = 0; i < countries.Length; i++)
                        message += countries[i] + Environment.NewLine;
                }
                buttons = LayoutFactory.GetButtons(new List<string> { "GO TO TOURNAMENTS", "DISMISS" }, new List<bool> { false, true });
                buttons[0].OnClick = async () =>
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    Controller.Push(new TournamentCard(League.Tournaments.First(x => x.Name == "World Cup")), true);
                };
                buttons[1].OnClick = () =>
                {

                    UnpauseSimulation();
                };
            }
            else if (notification.ID == -4)
            {
                title = "World Cup";
                message = $"{notification.Message}are the {League.Year} World Cup Champions!";
                var country = notification.Message.Substring(0, notification.Message.Length - 1);
                team = League.Tournaments.First(x => x.Type == HLMCore.Model.TournamentType.WC).Teams.First(x => x.City == country);
                buttons = LayoutFactory.GetButtons(new List<string> { "GO TO TOURNAMENTS", "DISMISS" }, new List<bool> { false, true });
                buttons[0].OnClick = async () =>
                {
                    await PopupNavigation.Instance.PopAllAsync();
                    Controller.Push(new TournamentCard(League.Tournaments.First(x => x.Name == "World Cup")), true);
                };
                buttons[1].OnClick = () =>
                {

                    UnpauseSimulation();
                };
            }
            // The shared alert is built for every ID that reaches this point and marked not
            // dismissable. It is discarded when no branch set a title.
            var result = new LANTALIO.Notifications.Alert(team, title, message, buttons);
            result.SetDismissable(false);
            if (title == "")
                return null;
            else
                return result;
        }

        /// <summary>
        /// Closes the alert the user answered. When that leaves at most the sheet, the run
        /// restarts; otherwise only that popup closes and the run stays paused.
        /// </summary>
        async void UnpauseSimulation()
        {
            // For example, the sheet plus one alert makes 2, so the alert is popped and the run
            // resumes. The sheet plus two alerts makes 3, so only the top alert closes.
            if (PopupNavigation.Instance.PopupStack.Count() <= 2)
            {
                await PopupNavigation.Instance.PopAsync();
                // When the sheet was no longer on the stack, it is pushed again so the restarted
                // run has its UI.
                if (PopupNavigation.Instance.PopupStack.Count() == 0)
                    await PopupNavigation.Instance.PushAsync(BottomSheet);
                // The previous source was cancelled by PauseSimulation and cannot be reused.
                Token = new CancellationTokenSource();
                // IsSimming is false after a pause, so this call flips it to true and starts the
                // loop again, without the sheet's start animation.
                Simulation(false);
            }
            else
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }

        /// <summary>
        /// Cancels Token so the loop exits at its next check and notifies the host if it
        /// subscribed. IsSimming is left to the callers, which clear it beforehand.
        /// </summary>
        async void PauseSimulation()
        {
            // Cancel is called on the current source. It is replaced only in UnpauseSimulation.
            Token.Cancel();

            OnSimulationPaused?.Invoke();
        }

        /// <summary>
        /// Ends the run for good: it cancels Token, clears IsSimming, tells the host through both
        /// callbacks and closes the top popup if there is one. The run restarts only when
        /// Simulation is called again.
        /// </summary>
        async void StopSimulation()
        {
            Token.Cancel();
            IsSimming = false;
            SetSimming(IsSimming);
            OnSimulationStopped();
            
            // Only one popup is removed, the one on top at the time of the call.
            if (PopupNavigation.Instance.PopupStack.Count() > 0)
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }
    }
}
