/*
 * A popup that lets the user split the staff salary cap between scouts and coaches with a
 * 21-position slider. Each slider move is checked against the team's current scout and coach
 * salaries. The split is saved to the team only when the new caps clear both salaries. Closing
 * invokes the exit callback only if the last move passed that check, and a game controller can
 * press the close button through a one-button grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANTALIO.Control;
using LANTALIO.Renderer;
using Hockey_Legacy_2.Model;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertStaffSalaryNotification : Rg.Plugins.Popup.Pages.PopupPage, IGameControllerArray
    {
        /// <summary>
        /// Callback run on close, but only when Valid is true.
        /// </summary>
        private Action OnExit { get; set; }
        private int ScoutSalary { get; set; }
        private int CoachesSalary { get; set; }
        /// <summary>
        /// Starts false, so closing without any accepted move skips OnExit.
        /// </summary>
        private bool Valid { get; set; }
        public GameControllerArray GameControllerArray { get; set; }
        public AlertStaffSalaryNotification(Action onExit)
        {
            InitializeComponent();

            this.OnExit = onExit;
            ScoutSalary = League.UserTeam.ScoutSalary();
            CoachesSalary = League.UserTeam.GetCoachSalaryCapHit();

            // Width is the notification share of screen width, capped at 450.
            frame.WidthRequest = Math.Min(450, Convert.ToInt32(Controller.GetWidth() * Controller.GetNotificationRatio()));

            slider.Minimum = 0;
            slider.Maximum = 20;
            slider.MinimumTrackColor = Controller.GetPrimaryColor(League.ActiveTeam);
            // Subscribing before assigning the initial value lets the handler validate that value
            // and set Valid whenever it differs from the slider's current value.
            slider.ValueChanged += Slider_ValueChanged;
            slider.ThumbColor = Color.White;
            // The stored split is a fraction from 0 to 1, so it is scaled to slider steps: 0.5
            // becomes 10.
            slider.Value = League.UserTeam.StaffCoachSplit * slider.Maximum;
            SetSalaryText();

            btnConfirm.BackgroundColor = Controller.GetPrimaryColor(League.ActiveTeam);
            btnConfirm.TextColor = Color.White;
            
            btnConfirm.HorizontalOptions = LayoutOptions.EndAndExpand;
            btnConfirm.Text = "SAVE AND CLOSE";
            btnConfirm.GetButton().OnClick = Click;

            btnConfirm.BuildSmall();

            frame.BackgroundColor = Controller.Theme.ItemColor;
            title.TextColor = Controller.Theme.MainTextColor;
            lblRight.TextColor = Controller.Theme.LightTextColor;
            lblLeft.TextColor = Controller.Theme.LightTextColor;

            GameControllerArray = new GameControllerArray();
            GameControllerArray.AddRow(new List<IGameController>() { btnConfirm });
            GameControllerArray.SetActive(0, 0);
        }
        private void Slider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Snaps to a whole step; for example, step 12 gives v = 0.6, so scouts get 40% and
            // coaches 60% of MAX_STAFF_CAP.
            var val = Math.Round(e.NewValue);
            float v = ((float)val/20);
            int scoutSalary = Convert.ToInt32(League.MAX_STAFF_CAP * (1 - v));
            int coachSalary = Convert.ToInt32(League.MAX_STAFF_CAP * v);
            // Both new caps must strictly exceed what is already paid, or the move is rejected.
            if (scoutSalary > League.UserTeam.ScoutSalary() && coachSalary > League.UserTeam.GetCoachSalaryCapHit())
            {
                btnConfirm.Text = "SAVE AND CLOSE";
                lblError.IsVisible = false;
                Valid = true;
                // Writing the rounded value back moves the thumb onto the step.
                slider.Value = Math.Round(e.NewValue);
                League.UserTeam.StaffCoachSplit = (float)slider.Value/(float)slider.Maximum;
                SetSalaryText();
                return;
            }
            // A rejected move leaves the slider where it is, but StaffCoachSplit keeps the last
            // accepted value.
            lblError.IsVisible = true;
            Valid = false;
            btnConfirm.Text = "CLOSE";
        }
        async void Click()
        {
            
            if (Valid)
            {
                OnExit?.Invoke();
            }
            // The popup closes whether or not the split was valid.
            await PopupNavigation.Instance.PopAsync(true);
        }
        private void SetSalaryText()
        {
            lblRight.Text = "Coaches (" + Conv.ToString(League.UserTeam.GetCoachSalaryCap()) + ")";
            lblLeft.Text = "Scouts (" + Conv.ToString(League.UserTeam.GetScoutSalaryCap()) + ")";
        }
        #region Controller
        public void ButtonA()
        {
            // Forwards to the active grid element, which is btnConfirm at (0,0).
            GameControllerArray.Get().GCButtonA();
        }
        public void ButtonX()
        {
        }

        public void LeftJoyStick(float x, float y)
        {
        }

        public void Pad(int position)
        {
            // Pad codes 0 to 3 map to left, up, right and down, and any other value is ignored.
            if (position == 0 /* Left */)
                GameControllerArray.Left();
            if (position == 1 /* Up */)
                GameControllerArray.Up();
            if (position == 2 /* Right */)
                GameControllerArray.Right();
            if (position == 3 /* Down */)
                GameControllerArray.Down();
        }
        #endregion
    }
}
