/*
 * Wraps a DatePicker in a rounded, theme-coloured frame, with a grey title label above it that
 * stays hidden until a non-empty title is set. Callers bound and set the date through SetDate or
 * SetSelectedItem and read it back with GetDate. The game-controller members show selection as a
 * border highlight and open the calendar on button A.
 */
using System;
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Date picker drawn like DropDown: an optional title above a themed frame.
    /// </summary>
    public class DateDropDown : ContentView, IGameController
    {
        private readonly Label lblTitle;
        private readonly Frame frame;
        private readonly DatePicker picker;

        /// <summary>
        /// Backing value of GCSelected; assigning it directly changes no border colour.
        /// </summary>
        public bool _GCSelected { get; set; }
        public bool GCSelected
        {
            get
            {
                return _GCSelected;
            }
            set
            {
                _GCSelected = value;
                // Every assignment repaints the border, even when the value is unchanged.
                if (value) GCOnSelect(); else GCOnUnselect();
            }
        }

        /// <summary>
        /// Selectable exactly while visible; the setter ignores assignments.
        /// </summary>
        public bool GCIsSelectable { get => IsVisible; set { } }

        public DateDropDown()
        {
            lblTitle = new Label { TextColor = Color.Gray, FontSize = 13, IsVisible = false, Margin = new Thickness(10, 5) };
            picker = new DatePicker { FontSize = 13, Format = "yyyy-MM-dd", HorizontalOptions = LayoutOptions.FillAndExpand };
            frame = new Frame { Padding = new Thickness(10, 0), Margin = 0, HasShadow = false, CornerRadius = 15, Content = picker };
            Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children = { lblTitle, frame }
            };
            // Theme colours are read once here, so a theme change made later does not reach this
            // control.
            frame.BackgroundColor = Controller.Theme.ChipBackgroundColor;
            picker.BackgroundColor = Controller.Theme.ChipBackgroundColor;
            picker.TextColor = Controller.Theme.MainTextColor;
        }

        public void SetTitle(string title)
        {
            lblTitle.Text = title;
            // A null or empty title hides the label, so the frame starts at the top with no title
            // gap.
            lblTitle.IsVisible = !string.IsNullOrEmpty(title);
        }

        /// <summary>
        /// Limits the choice to min..max and selects date.
        /// </summary>
        public void SetDate(DateTime min, DateTime max, DateTime date)
        {
            // The range is set before the date so the date is checked against the new bounds
            // rather than the previous ones.
            picker.MinimumDate = min;
            picker.MaximumDate = max;
            picker.Date = date;
        }

        public void SetSelectedItem(DateTime date)
        {
            // Unlike SetDate, this keeps the current minimum and maximum.
            picker.Date = date;
        }

        public DateTime GetDate()
        {
            return picker.Date;
        }

        /// <summary>
        /// Opens the calendar, as a tap on the picker does.
        /// </summary>
        public void GCButtonA()
        {
            picker.Focus();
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
