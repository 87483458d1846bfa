/*
 * Popup dialog for the active team's goalie rotation: a switch shows the line-up's AutoRotation
 * flag and reports changes to the caller's callback, and a stepped slider edits the starter
 * rotation directly on the line-up. A gamepad can drive it through a one-row control grid that
 * holds only the close button.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using LANTALIO.Control;
using LANTALIO.Renderer;

namespace LANTALIO.Notifications
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AlertGoalieRotation : PopupPage, IGameControllerArray
	{
        private int Min;
        private int Max;
        private Action<bool> OnSwitchToggle;
        public GameControllerArray GameControllerArray { get; set; }

        public AlertGoalieRotation(Action<bool> onSwitchToggle)
		{
            Min = 41;
            Max = 71;

            InitializeComponent ();

            // Width follows the screen size scaled by the notification ratio, but is capped at
            // 450.
            frame.WidthRequest = Math.Min(450, Convert.ToInt32(Controller.GetWidth() * Controller.GetNotificationRatio()));
            OnSwitchToggle = onSwitchToggle;

            // The slider covers 0 to 4 and stores its value minus one, so it maps to rotations 1
            // to 5.
            slider.Minimum = 0;
            slider.Maximum = 4;
            slider.MinimumTrackColor = Controller.GetPrimaryColor(Hockey_Legacy_2.Model.League.ActiveTeam);
            // The handler is attached before Value is set, so the initial assignment also writes
            // the current rotation back. For example, rotation 3 gives slider 2, which calls
            // UpdateStarterRotation(3).
            slider.ValueChanged += Slider_ValueChanged;
            slider.Value = Hockey_Legacy_2.Model.League.ActiveTeam.LineUp.StarterGameRotation - 1;

            lblRight.Text = Min + " games";
            lblLeft.Text = Max + " games";

            sw.IsToggled = Hockey_Legacy_2.Model.League.ActiveTeam.LineUp.AutoRotation;
            sw.Toggled += Sw_Toggled;
            
            btnConfirm.BackgroundColor = Controller.GetPrimaryColor(Hockey_Legacy_2.Model.League.ActiveTeam);
            btnConfirm.TextColor = Color.White;
            btnConfirm.HorizontalOptions = LayoutOptions.EndAndExpand;
            btnConfirm.Text = "CLOSE";
            btnConfirm.GetButton().OnClick = Click;
            btnConfirm.BuildSmall();

            frame.BackgroundColor = Controller.Theme.ItemColor;
            title.TextColor = Controller.Theme.MainTextColor;
            lblRotation.TextColor = Controller.Theme.MainTextColor;
            lblRight.TextColor = Controller.Theme.LightTextColor;
            lblLeft.TextColor = Controller.Theme.LightTextColor;
            slider.ThumbColor = Controller.Theme.MainTextColor;
            sw.ThumbColor = Color.White;

            GameControllerArray = new GameControllerArray();
            GameControllerArray.AddRow(new List<IGameController> { btnConfirm });
            GameControllerArray.SetActive(0, 0);
        }

        /// <summary>
        /// The slider is usable only while the switch is on. The new state is passed to the
        /// callback given to the constructor.
        /// </summary>
        private void Sw_Toggled(object sender, ToggledEventArgs e)
        {
            slider.IsEnabled = sw.IsToggled;
            OnSwitchToggle.Invoke(sw.IsToggled);
        }

        private void Slider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Snaps the thumb to whole steps. Setting Value here raises this handler again, but
            // the value is already whole by then.
            slider.Value = Math.Round(e.NewValue);
            Hockey_Legacy_2.Model.League.ActiveTeam.LineUp.UpdateStarterRotation(Convert.ToInt16(slider.Value) + 1);
        }

        private async void Click()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        public void ButtonA()
        {
            GameControllerArray.Get().GCButtonA();
        }

        public void ButtonX() { }
        public void LeftJoyStick(float x, float y) { }

        /// <summary>
        /// Positions 0 to 3 are left, up, right and down. Any other value is ignored.
        /// </summary>
        public void Pad(int position)
        {
            switch (position)
            {
                case 0: GameControllerArray.Left(); break;
                case 1: GameControllerArray.Up(); break;
                case 2: GameControllerArray.Right(); break;
                case 3: GameControllerArray.Down(); break;
                default: break;
            }
        }
    }
}
