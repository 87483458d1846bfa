/*
 * Lineup page of the team management UI: the constructor picks which team and league to show,
 * builds the layout and wires game-controller input to the page's controls. The gesture handlers
 * share ActivePage, ViewMode and Lock with the rest of the page, so they only act correctly when
 * those fields match the selected tab and badge. Shoulders move between the bottom-navigation
 * tabs, triggers cycle the display badges, X long-presses the focused card, and Y switches league
 * through the same rules as the toolbar button.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Rg.Plugins.Popup.Services;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Lineup : HLMPage, IOnTeamChanged
    {
        #region Page Specific Properties
        /// <summary>
        /// Card collections grouped by unit: forwards, defense, goalies, power play and penalty
        /// kill.
        /// </summary>
        private List<LineupCard> FowardCards { get; set; }
        private List<LineupCard> DefenseCards { get; set; }
        private List<LineupCard> GoalieCards { get; set; }
        private List<LineupCard> PowerPlayCards { get; set; }
        private List<LineupCard> PenaltyKillCards { get; set; }

        private Color SecondaryColor { get; set; }
        private Team Team { get; set; }
        private int ViewMode { get; set; }
        private bool Lock { get; set; }
        private int ActivePage { get; set; }

        private LeagueId FromLeague { get; set; }
        #endregion

        /// <summary>
        /// A null forceLeague uses the active team and league, and Minor uses the user's
        /// minor-league team. Any other value leaves Team and FromLeague at their defaults.
        /// </summary>
        public Lineup(int page = 0, LeagueId? forceLeague = null) : base(true)
        {
            if (forceLeague == null)
            {
                Team = League.ActiveTeam;
                FromLeague = League.ActiveLeague;
            }
            else if (forceLeague == LeagueId.Minor)
            {
                Team = League.MinorUserTeam;
                FromLeague = (LeagueId)forceLeague;
            }
            // Must run before anything touches bottomNav, btnAutoRotation or the badges, since
            // those XAML-named controls are created here.
            InitializeComponent();
            ControllerGestures();
            //Layout
            bottomNav.AddPages(new List<string> { "Lineup", "Special Units", "Browse" });
            SetGesture();
            Constructor(page);

            // The popup receives OnAutoRotationSwitchToggle as a callback, so the rotation setting
            // changes only when the popup reports back.
            btnAutoRotation.OnClick = () => { PopupNavigation.Instance.PushAsync(new AlertGoalieRotation(OnAutoRotationSwitchToggle)); };
            SetBadgesTouch();
            SetActiveBadge();

            //Event
            if (League.GameConfig.MinorLeague)
            {
                // The league-switch button appears only when minor leagues are enabled, and during
                // the offseason it shows an error instead of switching.
                ToolbarItems.Add(new ToolbarItem("League", "icrenew.png", async () =>
                {
                    if (League.Today.Offseason == false)
                    {
                        Controller.App.OnLeagueChanged();
                    }
                    else
                    {
                        PopupNavigation.Instance.PushAsync(new Notification("Minor League will be available on september 1st", NotificationType.Error));
                    }
                }, ToolbarItemOrder.Default, 0));
            }

            //Stats
            bdOffenseOverall.SetActive(true);
        }

        #region Controller Gestures
        private void ControllerGestures()
        {
            LeftThumbStick = (x, y) =>
            {
                LayoutFactory.ScrollViewScroll(svO, xLayout, y);
            };
            // Right shoulder steps forward from tab 0 to 1 and from 1 to 2. Left shoulder goes
            // from 1 to 0, or wraps from 0 to 2. On tab 2 neither shoulder does anything.
            Shoulder = (left) =>
            {
                if (left == false)
                {
                    if (ActivePage == 0)
                    {
                        bottomNav.Click(1);
                    }
                    else if (ActivePage == 1)
                    {
                        bottomNav.Click(2);
                    }
                }
                else
                {
                    if (ActivePage == 1)
                    {
                        bottomNav.Click(0);
                    }
                    else if (ActivePage == 0)
                    {
                        bottomNav.Click(2);
                    }
                }
            };
            // Right trigger steps Overall, Stats, Contract, Potential, Lock, then back to Overall,
            // keyed on ViewMode 0, 1, 2, 4 and Lock. Left trigger walks the same cycle backwards.
            // ViewMode 3 matches no branch.
            Trigger = (left) =>
            {
                if (left == false)
                {
                    if (Lock == true)
                    {
                        // Leaving the locked state calls LockBadgeTouch first, before the new
                        // badge is tapped.
                        LockBadgeTouch();
                        // Tapped updates the badge visually, and ActivePress, when set, applies
                        // the matching view.
                        bdOffenseOverall.Tapped();
                        bdOffenseOverall.ActivePress?.Invoke();
                    }
                    else if (ViewMode == 0)
                    {
                        bdOffenseStats.Tapped();
                        bdOffenseStats.ActivePress?.Invoke();
                    }
                    else if (ViewMode == 1)
                    {
                        bdOffenseContract.Tapped();
                        bdOffenseContract.ActivePress?.Invoke();
                    }
                    else if (ViewMode == 2)
                    {
                        bdOffensePotential.Tapped();
                        bdOffensePotential.ActivePress?.Invoke();
                    }
                    else if (ViewMode == 4)
                    {
                        LockBadgeTouch();
                    }
                }
                else
                {
                    if (Lock == true)
                    {
                        LockBadgeTouch();
                        bdOffensePotential.Tapped();
                        bdOffensePotential.ActivePress?.Invoke();
                    }
                    else if (ViewMode == 0)
                    {
                        LockBadgeTouch();
                    }
                    else if (ViewMode == 1)
                    {
                        bdOffenseOverall.Tapped();
                        bdOffenseOverall.ActivePress?.Invoke();
                    }
                    else if (ViewMode == 2)
                    {
                        bdOffenseStats.Tapped();
                        bdOffenseStats.ActivePress?.Invoke();
                    }
                    else if (ViewMode == 4)
                    {
                        bdOffenseContract.Tapped();
                        bdOffenseContract.ActivePress?.Invoke();
                    }
                }
            };
            ButtonX = () =>
            {
                // Get returns the control that currently has controller focus, or null if none
                // does.
                var control = GameControllerArray.Get();
                // An exact type comparison, so a subclass of LineupCard would not respond to X.
                if (control != null && control.GetType() == typeof(LineupCard))
                {
                    ((LineupCard)control).LongPressedEvent();
                }
            };
            // Uses the same offseason check as the toolbar item, so both inputs behave
            // identically.
            ButtonY = () =>
            {
                if (League.GameConfig.MinorLeague)
                {
                    if (League.Today.Offseason == false)
                    {
                        Controller.App.OnLeagueChanged();
                    }
                    else
                    {
                        PopupNavigation.Instance.PushAsync(new Notification("Minor League will be available on september 1st", NotificationType.Error));
                    }
                }
            };
        }
        #endregion
    }
}
