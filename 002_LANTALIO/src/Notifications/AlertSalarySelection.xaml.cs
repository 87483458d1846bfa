/*
 * A popup lets the user pick a salary between a minimum and maximum in 250000 steps with a slider,
 * shows the current pick, and passes it to the callback when the button is pressed. Controller
 * input goes through a one-cell grid holding only that button, so button A presses it.
 */
using System;
using System.Collections.Generic;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace LANTALIO.Notifications
{
	public partial class AlertSalarySelection : PopupPage, IGameControllerArray
	{
		private Action<int> Back { get; set; }
		private int Salary { get; set; }
		private int Min { get; set; }
		private int Max { get; set; }
		public GameControllerArray GameControllerArray { get; set; }

		public AlertSalarySelection(Action<int> back, int salary, int min, int max)
		{
			Back = back;
			Salary = salary;
			Min = min;
			Max = max;

			InitializeComponent();

			frame.WidthRequest = Math.Min(450, Convert.ToInt32(Controller.GetWidth() * Controller.GetNotificationRatio()));

			slider.Minimum = 0;
			// Step count, truncated: min 1000000 and max 2100000 give 4 steps.
			slider.Maximum = Convert.ToInt32((max - min) / 250000);
			slider.MinimumTrackColor = Controller.GetPrimaryColor(League.UserTeam);
			// Subscribed before Value is set, so a nonzero start position runs through the
			// handler, which rewrites Salary to a step value.
			slider.ValueChanged += Slider_ValueChanged;
			slider.Value = Convert.ToInt32((salary - min) / 250000);

			lblLeft.Text = Conv.ToString(max);
			lblRight.Text = Conv.ToString(min);

			btnConfirm.BackgroundColor = Controller.GetPrimaryColor(League.UserTeam);
			btnConfirm.TextColor = Color.White;
			btnConfirm.HorizontalOptions = LayoutOptions.EndAndExpand;
			btnConfirm.Text = "CLOSE";
			btnConfirm.BuildSmall();
			btnConfirm.GetButton().OnClick = AlertSalarySelection_Clicked;

			lblSalary.Text = "Select Salary (" + Conv.ToString(Salary) + ")";

			frame.BackgroundColor = Controller.Theme.ItemColor;
			lblSalary.TextColor = Controller.Theme.MainTextColor;
			lblRight.TextColor = Controller.Theme.LightTextColor;
			lblLeft.TextColor = Controller.Theme.LightTextColor;

			GameControllerArray = new GameControllerArray();
			GameControllerArray.AddRow(new List<IGameController>() { btnConfirm });
			GameControllerArray.SetActive(0, 0);
		}

		private void Slider_ValueChanged(object sender, ValueChangedEventArgs e)
		{
			// Assigning the rounded value raises ValueChanged again, but rounding then yields the
			// same value, so it settles.
			slider.Value = Math.Round(e.NewValue);
			// The end steps map exactly to Min and Max, so a truncated remainder is still
			// reachable; e.g. min 1000000 at step 2 gives 1500000.
			if (slider.Value == slider.Maximum)
				Salary = Max;
			else if (slider.Value == 0)
				Salary = Min;
			else
				Salary = Convert.ToInt32(Math.Min(Max, Math.Max(Min, ((slider.Value * 250000) + Min))));
			lblSalary.Text = "Select Salary (" + Conv.ToString(Salary) + ")";
		}

		private async void AlertSalarySelection_Clicked()
		{
			// The callback receives the value before the popup is removed.
			Back.Invoke(Salary);
			await PopupNavigation.Instance.PopAsync(true);
		}

		public void ButtonA()
		{
			GameControllerArray.Get().GCButtonA();
		}

		public void ButtonX()
		{}

		public void LeftJoyStick(float x, float y)
		{}

		public void Pad(int position)
		{
			// Positions 0 to 3 are left, up, right and down; other values do nothing.
			if (position == 0)
				GameControllerArray.Left();
			else if (position == 1)
				GameControllerArray.Up();
			else if (position == 2)
				GameControllerArray.Right();
			else if (position == 3)
				GameControllerArray.Down();
		}
	}
}
