using System;
using System.Collections.Generic;
using LANTALIO.Control;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace LANTALIO.View
{
    /// <summary>
    /// One row of the Settings pages: a title and description on the left and, on the right, the
    /// control chosen by the constructor flags (a switch, a slider, a drop-down or a text entry;
    /// none for an information row). Values set from code (SetParameter, SetText) do not run the
    /// callbacks; only the user's changes do.
    /// SetPro() locks the row for users without Pro: the control no longer reacts and a tap
    /// offers Pro instead.
    /// </summary>
    public class SettingItem : ContentView, IGameController
    {
        public Action<bool> OnSwitchToggled { get; set; }
        public Action<int> OnSliderMoved { get; set; }
        public Action<string> OnTextChanged { get; set; }

        Frame frame;
        Label lblTitle;
        Label lblDescription;
        Label lblPro;
        Label lblValue;
        StackLayout controlLayout;
        Switch switchControl;
        Slider slider;
        Label lblSliderMin;
        Label lblSliderMax;
        DropDown dropDown;
        Entry entry;
        Color SliderColor { get; set; }

        /// <summary>
        /// True while code sets a value, so the change does not reach the callbacks.
        /// </summary>
        bool Updating { get; set; }
        bool Locked { get; set; }
        bool Disabled { get; set; }
        int SliderPosition { get; set; }

        public bool _GCSelected { get; set; }
        public bool GCSelected
        {
            get { return _GCSelected; }
            set
            {
                _GCSelected = value;
                if (value) GCOnSelect(); else GCOnUnselect();
            }
        }

        /// <summary>
        /// Selectable while visible; assignments are ignored.
        /// </summary>
        public bool GCIsSelectable { get { return IsVisible; } set { } }

        /// <summary>
        /// An information row: title and description only.
        /// </summary>
        public SettingItem(string title, string description) : this(title, description, false, false, false, false)
        {
        }

        public SettingItem(string title, string description, bool isSwitch, bool isSlider) : this(title, description, isSwitch, isSlider, false, false)
        {
        }

        public SettingItem(string title, string description, bool isSwitch, bool isSlider, bool isDropDown, bool isEntry)
        {
            lblTitle = new Label { Text = title, FontAttributes = FontAttributes.Bold, FontSize = Controller.Theme.TextSize };
            lblDescription = new Label { FontSize = Controller.Theme.SmallTextSize };
            lblPro = new Label { Text = "PRO", FontAttributes = FontAttributes.Bold, FontSize = Controller.Theme.SmallTextSize, TextColor = Controller.Theme.HLMRed, IsVisible = false };
            SetDescription(description);

            var titleLine = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 8 };
            titleLine.Children.Add(lblTitle);
            titleLine.Children.Add(lblPro);

            var textLayout = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 2, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center };
            textLayout.Children.Add(titleLine);
            textLayout.Children.Add(lblDescription);

            controlLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5, VerticalOptions = LayoutOptions.Center };
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10 };
            row.Children.Add(textLayout);
            row.Children.Add(controlLayout);
            var stack = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 5 };
            stack.Children.Add(row);

            if (isSwitch)
            {
                switchControl = new Switch { VerticalOptions = LayoutOptions.Center };
                switchControl.Toggled += (s, e) =>
                {
                    if (!Updating) OnSwitchToggled?.Invoke(e.Value);
                };
                controlLayout.Children.Add(switchControl);
            }
            else if (isSlider)
            {
                // The slider takes the whole width under the title, between its end captions.
                lblSliderMin = new Label { FontSize = Controller.Theme.SmallTextSize, VerticalOptions = LayoutOptions.Center };
                lblSliderMax = new Label { FontSize = Controller.Theme.SmallTextSize, VerticalOptions = LayoutOptions.Center };
                slider = new Slider { Minimum = 0, Maximum = 1, HorizontalOptions = LayoutOptions.FillAndExpand };
                slider.ValueChanged += Slider_ValueChanged;
                var sliderLine = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5 };
                sliderLine.Children.Add(lblSliderMin);
                sliderLine.Children.Add(slider);
                sliderLine.Children.Add(lblSliderMax);
                stack.Children.Add(sliderLine);
            }
            else if (isDropDown)
            {
                dropDown = new DropDown { WidthRequest = 160 };
                controlLayout.Children.Add(dropDown);
            }
            else if (isEntry)
            {
                entry = new CustomEntry { WidthRequest = 160, FontSize = Controller.Theme.TextSize };
                entry.TextChanged += (s, e) =>
                {
                    if (!Updating) OnTextChanged?.Invoke(e.NewTextValue);
                };
                controlLayout.Children.Add(entry);
            }
            else
            {
                lblValue = new Label { FontSize = Controller.Theme.TextSize, VerticalOptions = LayoutOptions.Center, IsVisible = false };
                controlLayout.Children.Add(lblValue);
            }

            frame = new Frame
            {
                Padding = new Thickness(15, 10),
                Margin = 0,
                HasShadow = false,
                CornerRadius = 0,
                Content = stack,
            };
            Content = frame;

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                if (Locked) OfferPro();
            };
            frame.GestureRecognizers.Add(tapGestureRecognizer);

            SetColors();
        }

        void Slider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // The slider stops on whole positions only.
            int position = (int)Math.Round(e.NewValue);
            if (Math.Abs(e.NewValue - position) > 0.001)
            {
                slider.Value = position;
                return;
            }
            if (position == SliderPosition) return;
            SliderPosition = position;
            if (!Updating) OnSliderMoved?.Invoke(position);
        }

        public void SetDescription(string description)
        {
            lblDescription.Text = description;
            lblDescription.IsVisible = !string.IsNullOrEmpty(description);
        }

        /// <summary>
        /// The entry's text.
        /// </summary>
        public void SetText(string text)
        {
            Updating = true;
            if (entry != null) entry.Text = text;
            Updating = false;
        }

        /// <summary>
        /// Slider from position 0 (min caption) to steps (max caption), drawn in color.
        /// </summary>
        public void SetSlider(string min, string max, int steps, Color color)
        {
            if (slider == null) return;
            lblSliderMin.Text = min;
            lblSliderMax.Text = max;
            SliderColor = color;
            Updating = true;
            slider.Maximum = Math.Max(1, steps);
            Updating = false;
            slider.MinimumTrackColor = color;
            slider.ThumbColor = color;
        }

        /// <summary>
        /// The drop-down's entries; onItemSelected gets object[] { index, text }.
        /// </summary>
        public void SetDropDown(List<string> items, Action<object> onItemSelected)
        {
            if (dropDown == null) return;
            dropDown.ItemsSource = items;
            dropDown.OnItemSelected = onItemSelected;
            dropDown.Build();
        }

        public void SetParameter(bool value)
        {
            Updating = true;
            if (switchControl != null) switchControl.IsToggled = value;
            Updating = false;
        }

        public void SetParameter(int value)
        {
            SetParameter((float)value);
        }

        /// <summary>
        /// The slider position (rounded to a whole position).
        /// </summary>
        public void SetParameter(float value)
        {
            if (slider == null) return;
            Updating = true;
            SliderPosition = (int)Math.Round(Math.Max(slider.Minimum, Math.Min(slider.Maximum, value)));
            slider.Value = SliderPosition;
            Updating = false;
        }

        /// <summary>
        /// The drop-down's selected entry; on an information row, the value shown on the right.
        /// </summary>
        public void SetParameter(string value)
        {
            Updating = true;
            if (dropDown != null) dropDown.SetSelectedItem(value);
            else if (lblValue != null)
            {
                lblValue.Text = value;
                lblValue.IsVisible = !string.IsNullOrEmpty(value);
            }
            Updating = false;
        }

        /// <summary>
        /// Locks the row when the user has not bought Pro.
        /// </summary>
        public void SetPro()
        {
            if (Controller.App.Pro) return;
            Locked = true;
            lblPro.IsVisible = true;
            LockControls();
        }

        /// <summary>
        /// Greys the row out and stops its control (fixed challenge rules).
        /// </summary>
        public void Disable()
        {
            Disabled = true;
            frame.Opacity = 0.5;
            LockControls();
        }

        void LockControls()
        {
            if (switchControl != null) switchControl.IsEnabled = false;
            if (slider != null) slider.IsEnabled = false;
            if (dropDown != null) dropDown.InputTransparent = true;
            if (entry != null) entry.IsEnabled = false;
        }

        void OfferPro()
        {
            PopupNavigation.Instance.PushAsync(new ProNotification(null));
        }

        public void SetColors()
        {
            frame.BackgroundColor = Controller.Theme.ItemColor;
            frame.BorderColor = GCSelected ? Controller.Theme.MainTextColor : Color.Transparent;
            lblTitle.TextColor = Controller.Theme.MainTextColor;
            lblDescription.TextColor = Controller.Theme.LightTextColor;
            if (lblValue != null) lblValue.TextColor = Controller.Theme.LightTextColor;
            if (lblSliderMin != null) lblSliderMin.TextColor = Controller.Theme.LightTextColor;
            if (lblSliderMax != null) lblSliderMax.TextColor = Controller.Theme.LightTextColor;
            if (dropDown != null) dropDown.SetColors();
            if (entry != null)
            {
                entry.TextColor = Controller.Theme.MainTextColor;
                entry.BackgroundColor = Controller.Theme.ChipBackgroundColor;
            }
        }

        /// <summary>
        /// Button A: flips the switch, moves the slider one position (wrapping to the start),
        /// opens the drop-down or focuses the entry. A locked row offers Pro.
        /// </summary>
        public void GCButtonA()
        {
            if (Locked)
            {
                OfferPro();
                return;
            }
            if (Disabled) return;
            if (switchControl != null) switchControl.IsToggled = !switchControl.IsToggled;
            else if (slider != null) slider.Value = SliderPosition >= slider.Maximum ? slider.Minimum : SliderPosition + 1;
            else if (dropDown != null) dropDown.GCButtonA();
            else if (entry != null) entry.Focus();
        }

        public void GCOnSelect()
        {
            frame.BorderColor = Controller.Theme.MainTextColor;
        }

        public void GCOnUnselect()
        {
            frame.BorderColor = Color.Transparent;
        }
    }
}
