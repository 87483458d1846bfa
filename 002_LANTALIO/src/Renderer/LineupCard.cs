/*
 * Draws one player or coach slot as a tappable frame: a bold name with injury, lock and optional
 * top-right icons, and a one-line description below. Pages fill it through SetPlayer, SetCoach,
 * SetText or SetAddMode and register a callback with SetObserver. Power play and penalty kill
 * flags make the lock display and SetLocked use the matching lineup lock of the skater's team. A
 * tap or button A goes through Tapped, which reports Identifier in roster move mode or else
 * toggles Active and reports Position. SetNormalColor paints the background and border, and
 * controller selection takes over the border.
 */
using System;
using HLMCore.Model;
using Hockey_Legacy_2.Enumerable;
using LANTALIO.Control;
using Xamarin.Forms;
using Player = Hockey_Legacy_2.Model.Player;
using Skater = Hockey_Legacy_2.Model.Skater;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// One player slot of the lines, depth chart and roster move pages: name, a description
    /// chosen by the page's view mode, and lock / injury / logo marks.
    /// A tap (or button A) on a clickable card toggles Active and then tells the observer the
    /// card's Position (its Identifier on the roster move page). A long press (or button X through
    /// LongPressedEvent) opens the player's or coach's card.
    /// </summary>
    public class LineupCard : ContentView, IGameController
    {
        /// <summary>
        /// Shown player; SetCoach, SetAddMode and SetPlayer(null) clear it, and UpdateLock and
        /// LongPressedEvent read it.
        /// </summary>
        public Player Player { get; set; }
        /// <summary>
        /// Set only by SetCoach; a long press opens its card when no player is shown.
        /// </summary>
        Coach Coach { get; set; }

        /// <summary>
        /// Lineup slot of the card; negative for the "Other" and extra cards.
        /// </summary>
        public int Position { get; set; }
        /// <summary>
        /// Special teams unit, 1 or 2.
        /// </summary>
        public int Unit { get; set; }
        /// <summary>
        /// Reported instead of Position in roster move mode, both on a tap and through
        /// OutsideLongPress.
        /// </summary>
        public int Identifier { get; set; }
        /// <summary>
        /// Highlight state; SetNormalColor picks the background from it.
        /// </summary>
        public bool Active { get; set; }
        /// <summary>
        /// Outside roster move mode a tap is ignored unless this is true and an observer is set.
        /// </summary>
        public bool CanClick { get; set; }
        public bool IsRosterMove { get; set; }
        /// <summary>
        /// Checked before PenaltyKillCard, so a card with both flags uses the power play lock.
        /// </summary>
        public bool PowerPlayCard { get; set; }
        public bool PenaltyKillCard { get; set; }
        /// <summary>
        /// Called with Identifier on a long press in roster move mode, and only while a player is
        /// shown.
        /// </summary>
        public Action<int> OutsideLongPress { get; set; }
        Action<int> Observer { get; set; }

        /// <summary>
        /// Description format read by UpdateDescription; the modes are listed on SetPlayer.
        /// </summary>
        int ViewMode { get; set; }
        /// <summary>
        /// League whose current-season stats view mode 1 shows.
        /// </summary>
        LeagueId League { get; set; }
        /// <summary>
        /// Once HideLock or HideInjury sets these, they stay true, and later SetPlayer calls keep
        /// the icons hidden.
        /// </summary>
        bool LockHidden { get; set; }
        bool InjuryHidden { get; set; }

        Frame frame;
        Label lblName;
        Label lblDescription;
        Image imgLock;
        Image imgInjury;
        /// <summary>
        /// Hidden until SetTopRightImage; only SetPlayer(null) hides it again.
        /// </summary>
        Image imgTopRight;

        public bool _GCSelected { get; set; }
        public bool GCSelected
        {
            get { return _GCSelected; }
            set
            {
                _GCSelected = value;
                // Every assignment repaints the border, even when the value is unchanged.
                if (value) GCOnSelect(); else GCOnUnselect();
            }
        }

        /// <summary>
        /// Selectable while visible; assignments are ignored.
        /// </summary>
        public bool GCIsSelectable { get { return IsVisible; } set { } }

        public LineupCard()
        {
            // Default league for season stats until SetDescription supplies another.
            League = Hockey_Legacy_2.Model.League.ActiveLeague;
            lblName = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Controller.Theme.TextSize,
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            lblDescription = new Label
            {
                FontSize = Controller.Theme.SmallTextSize,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            imgLock = new Image { Source = Controller.GetFile("iclock.png"), HeightRequest = 12, WidthRequest = 12, IsVisible = false };
            imgInjury = new Image { Source = Controller.GetFile("icinjury.png"), HeightRequest = 12, WidthRequest = 12, IsVisible = false };
            imgTopRight = new Image { HeightRequest = 15, WidthRequest = 15, IsVisible = false };

            var top = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 3 };
            top.Children.Add(lblName);
            top.Children.Add(imgInjury);
            top.Children.Add(imgLock);
            top.Children.Add(imgTopRight);

            var stack = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 2 };
            stack.Children.Add(top);
            stack.Children.Add(lblDescription);

            frame = new Frame
            {
                Padding = new Thickness(8, 6, 8, 6),
                Margin = 2,
                HasShadow = false,
                CornerRadius = 5,
                Content = stack,
            };
            Content = frame;
            // Paints the starting colours while Active and GCSelected are both still false.
            SetNormalColor();

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) => Tapped();
            frame.GestureRecognizers.Add(tapGestureRecognizer);
            // The long press sits on the same frame as the tap gesture.
            LayoutFactory.SetLongPress(frame, LongPressedEvent);
        }

        void Tapped()
        {
            // Roster move cards report on every tap whether or not CanClick is set, and they never
            // toggle Active.
            if (IsRosterMove)
            {
                Observer?.Invoke(Identifier);
                return;
            }
            if (!CanClick || Observer == null) return;
            // Active is toggled before the observer runs, so the observer sees the new state; a
            // second tap on the same card reports the same Position with Active back to false.
            SetActive();
            Observer.Invoke(Position);
        }

        public void SetObserver(Action<int> observer)
        {
            Observer = observer;
        }

        public void SetPosition(int position)
        {
            Position = position;
        }

        public void SetPlayer(Player player)
        {
            SetPlayer(player, 0);
        }

        /// <summary>
        /// Shows player (null empties the card) with the description of view mode (0 overall,
        /// 1 season stats, 2 contract, 3 overall and age, 4 potential).
        /// </summary>
        public void SetPlayer(Player player, int viewMode)
        {
            Player = player;
            // Clearing Coach keeps a long press from opening the coach card shown before.
            Coach = null;
            ViewMode = viewMode;
            // The null branch hides all three icons; the other branch sets the injury and lock
            // icons and leaves the top-right image as it was.
            if (player == null)
            {
                lblName.Text = "";
                lblDescription.Text = "";
                imgLock.IsVisible = false;
                imgInjury.IsVisible = false;
                imgTopRight.IsVisible = false;
            }
            else
            {
                lblName.Text = player.ShortFirstName + player.LastName;
                UpdateDescription();
                imgInjury.IsVisible = !InjuryHidden && player.Injured;
                UpdateLock();
            }
            // Active is kept as it was; the border returns to the separator colour unless the card
            // is controller-selected.
            SetNormalColor();
        }

        public void SetCoach(Coach coach, int index)
        {
            Player = null;
            Coach = coach;
            // Coach cards never show the lock or injury icons; the top-right image is left
            // unchanged.
            imgLock.IsVisible = false;
            imgInjury.IsVisible = false;
            if (coach == null)
            {
                lblName.Text = "";
                lblDescription.Text = "";
                return;
            }
            lblName.Text = coach.ShortName;
            // Index 0 gives the HC prefix, 1 gives ASC and any other value AC; for example, index
            // 5 shows "AC | " followed by the coach's overall string.
            lblDescription.Text = (index == 0 ? "HC" : index == 1 ? "ASC" : "AC") + " | " + coach.OverallString();
        }

        public void SetDescription(int viewMode, LeagueId league)
        {
            ViewMode = viewMode;
            League = league;
            // Changes only the description, and nothing happens while no player is shown.
            UpdateDescription();
        }

        void UpdateDescription()
        {
            // Coach, text and add cards keep the description they set themselves.
            if (Player == null) return;
            var p = Player;
            string text;
            switch (ViewMode)
            {
                case 1:
                    // Stats come from the card's League, so the same player can show different
                    // numbers per league.
                    var stats = p.ThisYearStats(League);
                    // A null stats row reads as "0 GP". Goalies show GAA with two decimals and SVS
                    // formatted as ".000", so 0.915 shows as .915.
                    if (stats == null)
                        text = "0 GP";
                    else if (p.Position == Hockey_Legacy_2.Enumerable.Position.G)
                        text = stats.GamePlayed + " GP | " + stats.GAA.ToString("0.00") + " GAA | " + stats.SVS.ToString(".000");
                    else
                        text = stats.GamePlayed + " GP | " + stats.Goal + "G " + stats.Assist + "A " + stats.Point + "P";
                    break;
                case 2:
                    // Contract view: the length from GetLenght, then the salary formatted by
                    // Conv.ToString.
                    text = p.GetLenght() + " x " + Hockey_Legacy_2.Model.Conv.ToString(p.GetSalary());
                    break;
                case 3:
                    text = p.Overall + " OVR | " + p.GetAge() + " y/o";
                    break;
                case 4:
                    text = p.GetPotentialString();
                    break;
                // Mode 0 and any unlisted mode show position and overall.
                default:
                    text = p.GetPositionString() + " | " + p.Overall + " OVR";
                    break;
            }
            lblDescription.Text = text;
        }

        void UpdateLock()
        {
            // A player that is not a Skater, or one without a team or lineup, shows no lock icon.
            var skater = Player as Skater;
            var team = skater?.GetTeam();
            if (LockHidden || team == null || team.LineUp == null)
            {
                imgLock.IsVisible = false;
                return;
            }
            // The card's role picks which lock is shown, in the same order of checks that
            // SetLocked uses.
            if (PowerPlayCard)
                imgLock.IsVisible = team.LineUp.IsPowerPlayLocked(skater);
            else if (PenaltyKillCard)
                imgLock.IsVisible = team.LineUp.IsPenaltyKillLocked(skater);
            else
                imgLock.IsVisible = team.LineUp.IsLocked(skater);
        }

        /// <summary>
        /// true toggles the lock of the card's skater in its team's lineup (the special teams
        /// lock on power play / penalty kill cards); false removes it.
        /// </summary>
        public void SetLocked(bool locked)
        {
            var skater = Player as Skater;
            var team = skater?.GetTeam();
            // Without a skater, a team or a lineup, nothing changes and the icon is not refreshed.
            if (team == null || team.LineUp == null) return;
            if (PowerPlayCard)
            {
                // Special teams locks are kept per Unit, so Unit must match the unit the card
                // stands for.
                if (locked) team.LineUp.PowerPlayLock(skater, Unit); else team.LineUp.PowerPlayUnlock(skater, Unit);
            }
            else if (PenaltyKillCard)
            {
                if (locked) team.LineUp.PenaltyKillLock(skater, Unit); else team.LineUp.PenaltyKillUnlock(skater, Unit);
            }
            else
            {
                if (locked) team.LineUp.Lock(skater); else team.LineUp.Unlock(skater);
            }
            // Reads the lineup again, so the icon shows whatever lock state the lineup holds after
            // the call.
            UpdateLock();
        }

        public void HideLock()
        {
            LockHidden = true;
            // Hides the icon at once as well as for later players.
            imgLock.IsVisible = false;
        }

        public void HideInjury()
        {
            InjuryHidden = true;
            imgInjury.IsVisible = false;
        }

        public void SetTopRightImage(string source)
        {
            imgTopRight.Source = source;
            // Made visible whatever the source is.
            imgTopRight.IsVisible = true;
        }

        public void SetText(string text)
        {
            lblName.Text = text;
            // Only the labels change; the icons, colours, Player and Coach stay as they were.
            lblDescription.Text = "";
        }

        /// <summary>
        /// Empty roster move slot, waiting for a player to be picked.
        /// </summary>
        public void SetAddMode()
        {
            // With both cleared, a long press does nothing, and in roster move mode
            // OutsideLongPress is not called.
            Player = null;
            Coach = null;
            lblName.Text = "+ ADD";
            lblDescription.Text = "";
            imgLock.IsVisible = false;
            imgInjury.IsVisible = false;
            SetNormalColor();
        }

        /// <summary>
        /// Toggles Active.
        /// </summary>
        public void SetActive()
        {
            SetActive(!Active);
        }

        public void SetActive(bool active)
        {
            Active = active;
            SetNormalColor();
        }

        /// <summary>
        /// Colours of the current state: the theme's card colours, highlighted while Active.
        /// </summary>
        public void SetNormalColor()
        {
            // An Active card uses the drawer's selected colour; otherwise the lineup card colour.
            frame.BackgroundColor = Active ? Controller.Theme.DrawerSelectedColor : Controller.Theme.LineupColor;
            // The border is left alone while the card is controller-selected, so the selection
            // highlight survives repaints.
            if (!GCSelected) frame.BorderColor = Controller.Theme.SeparatorColor;
            lblName.TextColor = Controller.Theme.MainTextColor;
            lblDescription.TextColor = Controller.Theme.LightTextColor;
        }

        public void Disable()
        {
            // Only lowers opacity; CanClick and the gestures are not changed.
            frame.Opacity = 0.5;
        }

        public void Enable()
        {
            frame.Opacity = 1;
        }

        public void LongPressedEvent()
        {
            // Roster move cards open no card themselves and leave the long press to
            // OutsideLongPress.
            if (IsRosterMove)
            {
                if (Player != null) OutsideLongPress?.Invoke(Identifier);
                return;
            }
            if (Player != null)
            {
                Controller.Push(new LANTALIO.View.PlayerCard(Player, true), true);
            }
            else if (Coach != null)
            {
                Controller.Push(new LANTALIO.View.CoachCard(Coach), true);
            }
        }

        public void GCButtonA()
        {
            // Button A follows the same rules as a tap, including the roster move and CanClick
            // checks.
            Tapped();
        }

        public void GCOnSelect()
        {
            frame.BorderColor = Controller.Theme.MainTextColor;
        }

        public void GCOnUnselect()
        {
            // Returns to the separator border that SetNormalColor uses, not to a transparent one.
            frame.BorderColor = Controller.Theme.SeparatorColor;
        }
    }
}
