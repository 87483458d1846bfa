/*
 * A popup sheet at the bottom of the screen with two uses, picked by its constructor. With no
 * arguments it shows one game, a message or day-by-day simulation progress, along with the active
 * team's record, standing, leaders and last five results. With a StackLayout it shows that form
 * instead, and builds a grid of controls that gamepad input can move through. The setters only
 * store the header, description and buttons, and Build applies them, so call the setters first.
 * During simulation, StartSimulation switches to the progress view, and each Sim call refreshes it
 * on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using Hockey_Legacy_2;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Notifications
{
    using View = Xamarin.Forms.View;
    using Device = Xamarin.Forms.Device;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomSheet : Rg.Plugins.Popup.Pages.PopupPage, IGameControllerArray
    {
        /// <summary>
        /// Header colour, text and buttons are only stored here; Build copies them onto the
        /// controls.
        /// </summary>
        private Color HeaderBackgroundColor { get; set; }
        private List<CustomButton> Buttons { get; set; }
        
        private string HeaderText { get; set; }
        private string DescriptionText { get; set; }
        
        /// <summary>
        /// Day IDs that bound the progress bar: the start is today's ID when the sheet is built,
        /// and the end is set by StartSimulation.
        /// </summary>
        private int ProgressStartId { get; set; }
        private int ProgressEndId { get; set; }
        
        /// <summary>
        /// Rows of controls for gamepad navigation; Pad and ButtonA act on whichever entry it marks
        /// active.
        /// </summary>
        public GameControllerArray GameControllerArray { get; set; }
        
        /// <summary>
        /// Builds the simulation and game variant, styled from the current theme, with the game
        /// block hidden until AddGame is called.
        /// </summary>
        public BottomSheet()
        {
            InitializeComponent();
            
            // The width is 90% of the screen, capped at 600; a 500-wide screen gives 450, and an
            // 800-wide screen gives 720, capped to 600.
            frame.WidthRequest = Math.Min(600, Convert.ToInt32(Controller.GetWidth() * 0.9f));

            GameControllerArray = new GameControllerArray();
            
            HeaderBackgroundColor = Color.White;
            Buttons = new List<CustomButton>();

            gameLayout.IsVisible = false;
            
            // The progress bar's fill is a team colour chosen against the sheet's background
            // colour.
            percentBar.InsideColor = Controller.PrimaryColorFromBackground(League.ActiveTeam,
                Controller.Theme.SimulationBottomSheetColor);
            percentBar.StartText = League.Today.Date.ToShortDateString();

            // Saved now so GetProgress can measure how far League.Today has moved since the sheet
            // was created.
            ProgressStartId = League.Today.ID;
            
            // Leaders are hidden in the offseason; StartSimulation shows them again.
            stkLeaders.IsVisible = !League.Today.Offseason;
            
            lblGoalLeaderDesc.FontSize =  Controller.Theme.SmallTextSize;
            lblLast10Desc.FontSize =  Controller.Theme.SmallTextSize;
            lblPointsLeaderDesc.FontSize =  Controller.Theme.SmallTextSize;
            lblPositionDesc.FontSize =  Controller.Theme.SmallTextSize;
            lblRecordDesc.FontSize =  Controller.Theme.SmallTextSize;
            lblGoalLeader.FontSize =  Controller.Theme.SmallTextSize;
            lblLast10.FontSize =  Controller.Theme.SmallTextSize;
            lblPointsLeader.FontSize =  Controller.Theme.SmallTextSize;
            lblPosition.FontSize =  Controller.Theme.SmallTextSize;
            lblRecord.FontSize =  Controller.Theme.SmallTextSize;
            lblAssistLeaderDesc.FontSize = Controller.Theme.SmallTextSize;
            lblAssistLeader.FontSize = Controller.Theme.SmallTextSize;

            lblLast5.FontSize =  Controller.Theme.VeryBigTextSize;
            
            lblDesc1.FontSize = Controller.Theme.SmallTextSize;
            lblDesc2.FontSize = Controller.Theme.SmallTextSize;
            lblDesc3.FontSize = Controller.Theme.SmallTextSize;
            lblDesc4.FontSize = Controller.Theme.SmallTextSize;
            lblDesc5.FontSize = Controller.Theme.SmallTextSize;
            
            lblGame1.FontSize = Controller.Theme.SmallTextSize;
            lblGame2.FontSize = Controller.Theme.SmallTextSize;
            lblGame3.FontSize = Controller.Theme.SmallTextSize;
            lblGame4.FontSize = Controller.Theme.SmallTextSize;
            lblGame5.FontSize = Controller.Theme.SmallTextSize;

            frame.BackgroundColor = Controller.Theme.SimulationBottomSheetColor;
            
            lblDayEvent.TextColor = Controller.Theme.MainTextColor;
            homeDesc.TextColor = Controller.Theme.MainTextColor;
            homeCity.TextColor = Controller.Theme.MainTextColor;
            versus.TextColor = Controller.Theme.MainTextColor;
            awayDesc.TextColor = Controller.Theme.MainTextColor;
            awayCity.TextColor = Controller.Theme.MainTextColor;
            lblLast5.TextColor = Controller.Theme.MainTextColor;
            lblGame1.TextColor = Controller.Theme.MainTextColor;
            lblDesc1.TextColor = Controller.Theme.MainTextColor;
            lblGame2.TextColor = Controller.Theme.MainTextColor;
            lblDesc2.TextColor = Controller.Theme.MainTextColor;
            lblGame3.TextColor = Controller.Theme.MainTextColor;
            lblDesc3.TextColor = Controller.Theme.MainTextColor;
            lblGame4.TextColor = Controller.Theme.MainTextColor;
            lblDesc4.TextColor = Controller.Theme.MainTextColor;
            lblGame5.TextColor = Controller.Theme.MainTextColor;
            lblDesc5.TextColor = Controller.Theme.MainTextColor;
            lblAssistLeader.TextColor = Controller.Theme.MainTextColor;
            lblGoalLeader.TextColor = Controller.Theme.MainTextColor;
            lblLast10.TextColor = Controller.Theme.MainTextColor;
            lblPointsLeader.TextColor = Controller.Theme.MainTextColor;
            lblRecord.TextColor = Controller.Theme.MainTextColor;
            lblPosition.TextColor = Controller.Theme.MainTextColor;
            lblAssistLeaderDesc.TextColor = Controller.Theme.MainTextColor;
            lblGoalLeaderDesc.TextColor = Controller.Theme.MainTextColor;
            lblLast10Desc.TextColor = Controller.Theme.MainTextColor;
            lblPointsLeaderDesc.TextColor = Controller.Theme.MainTextColor;
            lblRecordDesc.TextColor = Controller.Theme.MainTextColor;
            lblPositionDesc.TextColor = Controller.Theme.MainTextColor;
        }
        
        /// <summary>
        /// Builds the form variant: the XAML content is swapped for the supplied stack, and gamepad
        /// rows are built from it.
        /// </summary>
        public BottomSheet(StackLayout stack)
        {
            GameControllerArray = new GameControllerArray();
            InitializeComponent();
            
            frame.WidthRequest = Math.Min(600, Convert.ToInt32(Controller.GetWidth() * 0.9f));
            
            frame.VerticalOptions = LayoutOptions.EndAndExpand;
            
            layout.Margin = new Thickness(10);
            
            frame.Padding = new Thickness(0);
            
            frame.BackgroundColor = Controller.Theme.ItemColor;
            
            // Clearing first leaves the supplied stack as the layout's only child.
            layout.Children.Clear();
            layout.Children.Add(stack);

            // Has to run after the stack is attached, because it reads the stack's children
            // directly.
            SetGameController(stack);
        }

        /// <summary>
        /// Expects a fixed shape: stack.Children[0] is a StackLayout whose first child holds two
        /// StackLayouts, each with a CustomButton at index 0. Any other shape throws
        /// InvalidCastException or an index error.
        /// </summary>
        private void SetGameController(StackLayout stack)
        {
            StackLayout defaultGrid = (StackLayout)((StackLayout)stack.Children[0]).Children[0];
            
            StackLayout yesLayout = (StackLayout)defaultGrid.Children[0];
            StackLayout noLayout = (StackLayout)defaultGrid.Children[1];
            
            CustomButton yesButton = (CustomButton)yesLayout.Children[0];
            CustomButton noButton = (CustomButton)noLayout.Children[0];

            // The yes and no buttons form the first row, so left and right move between them.
            GameControllerArray.AddRow(new List<IGameController>() {yesButton, noButton});
            
            // Each child of the stack, including the first one, adds at most one row, in the order
            // the children appear on screen.
            foreach (View view in stack.Children)
            {
                if (view is DropDown dropDownItem)
                {
                    GameControllerArray.AddRow(new List<IGameController>() {dropDownItem});
                }
                else if (view is TextField textFieldItem)
                {
                    GameControllerArray.AddRow(new List<IGameController>() {textFieldItem});
                }
                else if (view is StackLayout selectionLayout)
                {
                    // A nested StackLayout counts as a badge selection only if its second child
                    // holds Badge views; if none of them are Badges, no row is added.
                    if (selectionLayout.Children.Count > 1)
                    {
                        StackLayout badgeLayout = (StackLayout)selectionLayout.Children[1];
                        List<IGameController> badges = new List<IGameController>();
                        foreach (View badge in badgeLayout.Children)
                        {
                            if (badge is Badge badgeItem)
                            {
                                badges.Add(badgeItem);
                            }
                        }

                        if (badges.Count > 0)
                        {
                            GameControllerArray.AddRow(badges);
                        }
                    }
                }
            }
            
            // Makes the entry at (1, 0) active; the yes/no pair was added first, at index 0.
            GameControllerArray.SetActive(1, 0);
        }

        /// <summary>
        /// Only stores the values; Build puts them on the header.
        /// </summary>
        public void SetHeader(Color backgroudColor, string text)
        {
            HeaderBackgroundColor = backgroudColor;
            HeaderText = text;
        }

        public void SetDescription(string text)
        {
            DescriptionText = text;
        }

        /// <summary>
        /// A button added after Build is never shown and gets no gamepad row.
        /// </summary>
        public void AddButton(CustomButton button)
        {
            Buttons.Add(button);
        }

        /// <summary>
        /// Shows one matchup in place of the day message. A finished game shows each team's score
        /// in large bold text. An unplayed game shows, in small text, either the playoff series
        /// record or the season record.
        /// </summary>
        public void AddGame(Game game)
        {
            gameLayout.IsVisible = true;
            lblDayEvent.IsVisible = false;

            homeLogo.Source = (ImageSource)Controller.GetTeamLogo(game.Home, ImageSize.Medium);
            homeCity.Text = game.Home.City;
            
            // Simmed games show the final score, so the playoff lookup below is skipped.
            if (game.Simmed)
            {
                homeDesc.FontSize = 30;
                homeDesc.FontAttributes = FontAttributes.Bold;
                homeDesc.Text = game.ScoreHome.ToString();
            }
            else
            {
                homeDesc.FontSize = 10;

                // Minor and major teams keep separate playoff trees, so the team's league decides
                // which one is searched.
                if (game.Playoff)
                {
                    Serie currentSerie = null;
                
                    if (game.Home.IsMinor)
                    {
                        // Only series with both teams known are considered, and the highest round
                        // containing the team is taken, which is its current series.
                        currentSerie = League.MinorPlayoffs.PlayoffList.ToList().Where(x => x.Higher != null && x.Lower != null).OrderByDescending(x => x.Round).FirstOrDefault(x => x.Higher.ID == game.Home.ID || x.Lower.ID == game.Home.ID);
                    }
                    else
                    {
                        currentSerie = League.MajorPlayoffs.PlayoffList.ToList().Where(x => x.Higher != null && x.Lower != null).OrderByDescending(x => x.Round).FirstOrDefault(x => x.Higher.ID == game.Home.ID || x.Lower.ID == game.Home.ID);
                    }
                    
                    // Win is indexed 0 for the higher seed and 1 for the lower, so this finds
                    // which slot belongs to the home team.
                    int homeRank = currentSerie.Higher.ID == game.Home.ID ? 0 : 1;

                    // Math.Abs(homeRank - 1) flips 0 and 1, so the team's own wins come first.
                    // With Win = [3, 1] and home as the lower seed, homeRank is 1 and the text is
                    // "(1-3)".
                    homeDesc.Text = "(" + currentSerie.Win[homeRank] + "-" + currentSerie.Win[Math.Abs(homeRank - 1)] + ")";
                }
                else
                {
                    homeDesc.Text = game.Home.Stats.Fiche;
                }
            }
            
            awayLogo.Source = (ImageSource) Controller.GetTeamLogo(game.Away, ImageSize.Medium);
            awayCity.Text = game.Away.City;
            
            if (game.Simmed)
            {
                awayDesc.FontSize = 30;
                awayDesc.FontAttributes = FontAttributes.Bold;
                awayDesc.Text = game.ScoreAway.ToString();
            }
            else
            {
                awayDesc.FontSize = 10;
                
                if (game.Playoff)
                {
                    Serie currentSerie = null;
                
                    if (game.Away.IsMinor)
                    {
                        currentSerie = League.MinorPlayoffs.PlayoffList.ToList().Where(x => x.Higher != null && x.Lower != null).OrderByDescending(x => x.Round).FirstOrDefault(x => x.Higher.ID == game.Away.ID || x.Lower.ID == game.Away.ID);
                    }
                    else
                    {
                        currentSerie = League.MajorPlayoffs.PlayoffList.ToList().Where(x => x.Higher != null && x.Lower != null).OrderByDescending(x => x.Round).FirstOrDefault(x => x.Higher.ID == game.Away.ID || x.Lower.ID == game.Away.ID);
                    }
                    
                    // The same series lookup as for home, seen from the away team's side.
                    int awayRank = currentSerie.Higher.ID == game.Away.ID ? 0 : 1;
                
                    awayDesc.Text = "(" + currentSerie.Win[awayRank] + "-" + currentSerie.Win[Math.Abs(awayRank - 1)] + ")";
                }
                else
                {
                    awayDesc.Text = game.Away.Stats.Fiche;
                }
            }
        }

        /// <summary>
        /// Applies the stored header, description and buttons, then fills in the stats. Each button
        /// becomes its own row below any rows already present, and the first one is made active.
        /// </summary>
        public void Build()
        {
            header.BackgroundColor = HeaderBackgroundColor;
            // Text colour is worked out from the header background so the text stays readable on
            // any colour.
            lblHeader.TextColor = Controller.GetTextColor(HeaderBackgroundColor);
            lblHeader.Text = HeaderText;
            
            lblDayEvent.Text = DescriptionText;

            SetDynamicText();
            
            foreach (var button in Buttons)
            {
                GameControllerArray.AddRow(new List<IGameController>() {button});
                btnLayout.Children.Add(button);
            }

            // Without buttons, whichever entry was active before stays active.
            if (Buttons.Count > 0)
            {
                GameControllerArray.SetActive(Buttons[0]);
            }
        }

        /// <summary>
        /// Refreshes the record, standing, leaders and last five games from the current league
        /// state; Sim calls it after every simulated day.
        /// </summary>
        public void SetDynamicText()
        {
            lblRecord.Text = League.ActiveTeam.Stats.Fiche;
            lblLast10.Text = League.ActiveTeam.GetLastTenGameRecord();
            
            int position = 0;
            if (League.ActiveLeague == LeagueId.Major)
            {
                // If the team is not in the standings, IndexOf returns -1, so the position becomes
                // 0.
                position = League.GetLeagueStanding().IndexOf(League.ActiveTeam) + 1; // IndexOf starts at 0
            }
            else
            {
                position =  League.GetStanding(League.MinorTeamList).IndexOf(League.ActiveTeam) + 1; // IndexOf starts at 0
            }
            
            lblPosition.Text = Controller.GetFullIntSuffix(position, true);
            
            // Leaders come from the user's team, not the active team, and only skaters with stats
            // for the active league this season count.
            List<Skater> eligibleSkaters = League.UserTeam.SkaterList.Where(x => x.ThisYearStats(League.ActiveLeague) != null).ToList();

            if (eligibleSkaters.Count == 0)
            {
                lblGoalLeader.Text = "None";
                lblAssistLeader.Text = "None";
                lblPointsLeader.Text = "None";
            }
            else
            {
                // OrderByDescending is stable, so a tie goes to the skater who comes first in
                // SkaterList.
                Skater leadingGoaler = eligibleSkaters.OrderByDescending(x => x.ThisYearStats(League.ActiveLeague).Goal).First();
                Skater leadingAssistor = eligibleSkaters.OrderByDescending(x => x.ThisYearStats(League.ActiveLeague).Assist).First();
                Skater leadingPointer = eligibleSkaters.OrderByDescending(x => x.ThisYearStats(League.ActiveLeague).Point).First();
            
                lblGoalLeader.Text = leadingGoaler.ShortFirstName + leadingGoaler.LastName + " (" + leadingGoaler.ThisYearStats(League.ActiveLeague).Goal + ")";
                lblAssistLeader.Text = leadingAssistor.ShortFirstName + leadingAssistor.LastName + " (" + leadingAssistor.ThisYearStats(League.ActiveLeague).Assist + ")";
                lblPointsLeader.Text = leadingPointer.ShortFirstName + leadingPointer.LastName + " (" + leadingPointer.ThisYearStats(League.ActiveLeague).Point + ")";
            }
            
            // Only the first five of the ten stored games are shown, in LastTenGames order.
            List<Game> last5 = League.ActiveTeam.LastTenGames.Take(5).ToList();

            Image[] images = {imgLast1, imgLast2, imgLast3, imgLast4, imgLast5};
            Label[] descriptions = {lblDesc1, lblDesc2, lblDesc3, lblDesc4, lblDesc5};
            Label[] games = {lblGame1, lblGame2, lblGame3, lblGame4, lblGame5};
            
            // Slots with no matching game are hidden, so a team with two games played shows two
            // rows.
            for (int i = 0; i < images.Length; i++) {
                if (last5.Count >= i + 1) {
                    Game game = last5[i];
                    Team otherTeam = game.GetOtherTeam(League.ActiveTeam);
                    images[i].Source = (ImageSource) Controller.GetTeamLogo(otherTeam, ImageSize.Small);
                    // "@ " means the opponent was at home; "vs " means the active team was.
                    descriptions[i].Text = (otherTeam.ID == game.Home.ID ? "@ " : "vs ") + otherTeam.City;
                    int[] result = game.GetResult();
                    // A win or loss is judged against the opponent. If the opponent won it is L
                    // (or OTL), otherwise W (or OTW), followed by the two numbers from GetResult.
                    if (game.OT) {
                        games[i].Text = (otherTeam.ID == game.Winner.ID ? "OTL " : "OTW ") + result[0] + "-" + result[1];
                    } else {
                        games[i].Text = (otherTeam.ID == game.Winner.ID ? "L " : "W ") + result[0] + "-" + result[1];
                    }

                    images[i].IsVisible = true;
                    descriptions[i].IsVisible = true;
                    games[i].IsVisible = true;
                } else {
                    images[i].IsVisible = false;
                    descriptions[i].IsVisible = false;
                    games[i].IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Switches the sheet from game or message view to progress view, moves the bar's end to
        /// the target day, and stops the background tap from closing the sheet. It contains no
        /// await, so it runs to the end before returning.
        /// </summary>
        public async void StartSimulation(Day day, bool animate)
        {
            // Only the stored header field changes here; lblHeader is updated by the next Sim
            // call.
            Device.BeginInvokeOnMainThread(() =>
            {
                HeaderText = League.Today.Date.ToString("d MMMM yyyy");
            });
            
            foreach (var button in Buttons)
            {
                button.IsVisible = false;
            }

            if (animate)
            {
                // Grows the frame from its current height to 415 to fit the progress and stats
                // blocks.
                Animate.Expand(frame, Convert.ToInt32(frame.Height), 415, 100, 1, Easing.Linear);
            }
            
            lblDayEvent.IsVisible = false;
            gameLayout.IsVisible = false;
            stkLast5.IsVisible = true;
            percentBar.IsVisible = true;
            stkLeaders.IsVisible = true;
            
            // Moving the end ID changes GetProgress's denominator; the start ID stays at the day
            // the sheet was built.
            ProgressEndId = day.ID;
            percentBar.EndText = day.Date.ToShortDateString();
            
            // The sheet stays open until SetDismissable(true) is called.
            SetDismissable(false);
        }

        /// <summary>
        /// Called once per simulated day. It updates the header text, then, on the main thread,
        /// refreshes the stats and moves the progress bar.
        /// </summary>
        public void Sim()
        {
            HeaderText = League.Today.Date.ToString("d MMMM yyyy");
            
            // Any exception thrown during the refresh is caught inside the callback, so it never
            // reaches the dispatcher.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    SetDynamicText();
                    lblHeader.Text = HeaderText;
                    percentBar.SetProgress(GetProgress());
                }
                catch (Exception ex)
                {
                    // Reads today's day when a refresh fails.
                    Day crashDay = League.Today;
                }
            });
        }

        /// <summary>
        /// Returns the share of days simulated, as a whole percentage clamped to 0–100. With a
        /// start of 10, an end of 110 and today at 35, it is 25/100, which gives 25.
        /// </summary>
        private int GetProgress()
        {
            int daysInSeason = ProgressEndId - ProgressStartId;
            int simmed = League.Today.ID - ProgressStartId;

            // The float division keeps the fraction; integer division would give 0 until the end
            // is reached.
            return Math.Min(100, Math.Max(0, Convert.ToInt32(100f * ((float)simmed / (float)daysInSeason))));
        }

        /// <summary>
        /// Controls whether tapping outside the popup closes it.
        /// </summary>
        public void SetDismissable(bool dismissable)
        {
            CloseWhenBackgroundIsClicked = dismissable;
        }
        
        /// <summary>
        /// Turns a pad direction into movement in the control grid; any value that is not one of
        /// the four directions is ignored.
        /// </summary>
        public void Pad(int position)
        {
            if (GameControllerArray != null)
            {
                if (position == (int)PadPosition.Left)
                {
                    GameControllerArray.Left();
                    return;
                }
                else if (position == (int)PadPosition.Up)
                {
                    GameControllerArray.Up();
                    return;
                }
                else if (position == (int)PadPosition.Right)
                {
                    GameControllerArray.Right();
                    return;
                }
                else if (position == (int)PadPosition.Down)
                {
                    GameControllerArray.Down();
                    return;
                }    
            }
        }

        /// <summary>
        /// Passes the A press to the active control, if one is selected.
        /// </summary>
        public void ButtonA()
        {
            if (GameControllerArray != null)
            {
                IGameController controller = GameControllerArray.Get();

                if (controller != null)
                {
                    controller.GCButtonA();
                }
            }
        }

        /// <summary>
        /// X presses have no effect on this sheet.
        /// </summary>
        public void ButtonX()
        {
            
        }

        /// <summary>
        /// Stick movement has no effect on this sheet; navigation uses only the pad.
        /// </summary>
        public void LeftJoyStick(float x, float y)
        {
            
        }
    }
}
