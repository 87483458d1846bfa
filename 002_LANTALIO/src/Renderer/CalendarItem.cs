/*
 * Renders one calendar day as a small rounded frame holding the day number, an optional 18-unit
 * logo or icon and a truncated game text. Most inputs arrive through bindable properties whose
 * change handlers update the labels, image and colours. The three colour properties are hex
 * strings parsed with Color.FromHex. The cell's own colour is kept in Background apart from the
 * controller highlight, so unselecting can restore it, and Active keeps the today border from
 * being replaced by OutsideColor. Taps on the frame and controller button A both run Tapped.
 */
using System;
using LANTALIO.Control;
using Xamarin.Forms;
using Day = Hockey_Legacy_2.Model.Day;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// One day cell of the calendar (Calendar page, Office week strip): day number, opponent logo
    /// or event icon, and a short game text. The colours are hex strings so the calendar rows
    /// (CalendarHolder) can bind them directly. A tap or button A runs Tapped.
    /// </summary>
    public class CalendarItem : ContentView, IGameController
    {
        public static readonly BindableProperty DateTextProperty = BindableProperty.Create(nameof(DateText), typeof(string), typeof(CalendarItem), "", propertyChanged: (b, o, n) => ((CalendarItem)b).lblDate.Text = (string)n);
        public string DateText
        {
            get { return (string)GetValue(DateTextProperty); }
            set { SetValue(DateTextProperty, value); }
        }

        /// <summary>
        /// Changes go through UpdateImage, which also hides the image when the value is empty.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(CalendarItem), "", propertyChanged: (b, o, n) => ((CalendarItem)b).UpdateImage());
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public static readonly BindableProperty GameTextProperty = BindableProperty.Create(nameof(GameText), typeof(string), typeof(CalendarItem), "", propertyChanged: (b, o, n) => ((CalendarItem)b).lblGame.Text = (string)n);
        public string GameText
        {
            get { return (string)GetValue(GameTextProperty); }
            set { SetValue(GameTextProperty, value); }
        }

        /// <summary>
        /// Defaults to null; an empty value leaves the current background in place.
        /// </summary>
        public static readonly BindableProperty InsideColorProperty = BindableProperty.Create(nameof(InsideColor), typeof(string), typeof(CalendarItem), null, propertyChanged: (b, o, n) => ((CalendarItem)b).UpdateInsideColor());
        /// <summary>
        /// Cell background, as a hex string.
        /// </summary>
        public string InsideColor
        {
            get { return (string)GetValue(InsideColorProperty); }
            set { SetValue(InsideColorProperty, value); }
        }

        /// <summary>
        /// An empty value makes the border transparent, unless the cell is marked as today.
        /// </summary>
        public static readonly BindableProperty OutsideColorProperty = BindableProperty.Create(nameof(OutsideColor), typeof(string), typeof(CalendarItem), null, propertyChanged: (b, o, n) => ((CalendarItem)b).UpdateOutsideColor());
        /// <summary>
        /// Cell border, as a hex string.
        /// </summary>
        public string OutsideColor
        {
            get { return (string)GetValue(OutsideColorProperty); }
            set { SetValue(OutsideColorProperty, value); }
        }

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(string), typeof(CalendarItem), null, propertyChanged: (b, o, n) => ((CalendarItem)b).UpdateTextColor());
        /// <summary>
        /// Colour of the day number, as a hex string.
        /// </summary>
        public string TextColor
        {
            get { return (string)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// Has no change handler; the value is only stored, and SetInfo fills DateText from it.
        /// </summary>
        public static readonly BindableProperty DayProperty = BindableProperty.Create(nameof(Day), typeof(Day), typeof(CalendarItem), null);
        public Day Day
        {
            get { return (Day)GetValue(DayProperty); }
            set { SetValue(DayProperty, value); }
        }

        /// <summary>
        /// Run by a tap on the frame and by controller button A; while null, both do nothing.
        /// </summary>
        public Action Tapped { get; set; }

        Frame frame;
        Label lblDate;
        Image image;
        Label lblGame;
        /// <summary>
        /// Unselected background colour, which GCOnUnselect paints back after the selection colour.
        /// </summary>
        Color Background { get; set; }
        /// <summary>
        /// True while marked as today; it stops OutsideColor from replacing the today border.
        /// </summary>
        bool Active { get; set; }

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

        public CalendarItem()
        {
            lblDate = new Label
            {
                FontSize = Controller.Theme.SmallTextSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Controller.Theme.MainTextColor,
            };
            image = new Image { HeightRequest = 18, WidthRequest = 18, HorizontalOptions = LayoutOptions.Center, IsVisible = false };
            lblGame = new Label
            {
                FontSize = Controller.Theme.VerySmallTextSize,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Controller.Theme.MainTextColor,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            var stack = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 1 };
            stack.Children.Add(lblDate);
            stack.Children.Add(image);
            stack.Children.Add(lblGame);

            // The theme's medium calendar colour, kept until SetBackgroundColor or InsideColor
            // changes it.
            Background = Controller.Theme.CalendarMedium;
            frame = new Frame
            {
                Padding = 2,
                Margin = 1,
                HasShadow = false,
                CornerRadius = 3,
                BackgroundColor = Background,
                BorderColor = Color.Transparent,
                Content = stack,
            };
            Content = frame;

            var tapGestureRecognizer = new TapGestureRecognizer();
            // The recognizer sits on the frame and reads Tapped at tap time, so a later assignment
            // still takes effect.
            tapGestureRecognizer.Tapped += (s, e) => Tapped?.Invoke();
            frame.GestureRecognizers.Add(tapGestureRecognizer);
        }

        /// <summary>
        /// Fills the cell from day: logo or icon, game text, and the hex colour of the day number.
        /// </summary>
        public void SetInfo(Day day, string source, string gameText, string color)
        {
            Day = day;
            // A null day shows no number; otherwise it shows the day of the month, such as "14"
            // for the fourteenth.
            DateText = day == null ? "" : day.Date.Day.ToString();
            Source = source;
            GameText = gameText;
            // A null or empty colour falls back to the theme's main text colour in
            // UpdateTextColor.
            TextColor = color;
        }

        public void SetBackgroundColor(Color color)
        {
            // The selection colour is not kept, so unselecting restores the day's own colour.
            if (color != Controller.Theme.DrawerSelectedColor) Background = color;
            // Painted at once, even when it is the selection colour.
            frame.BackgroundColor = color;
        }

        /// <summary>
        /// Marks the cell as today.
        /// </summary>
        public void SetActive()
        {
            Active = true;
            // This border outranks OutsideColor until SetInactive runs.
            frame.BorderColor = Controller.Theme.MainTextColor;
        }

        public void SetInactive()
        {
            Active = false;
            // Active is cleared first so UpdateOutsideColor does not return early and restores the
            // bound border.
            UpdateOutsideColor();
        }

        void UpdateImage()
        {
            image.Source = Source;
            image.IsVisible = !string.IsNullOrEmpty(Source);
        }

        void UpdateInsideColor()
        {
            // For example "#FF0000" paints the cell red and, being different from the selection
            // colour, also becomes the colour to restore.
            if (!string.IsNullOrEmpty(InsideColor)) SetBackgroundColor(Color.FromHex(InsideColor));
        }

        void UpdateOutsideColor()
        {
            if (Active) return;
            frame.BorderColor = string.IsNullOrEmpty(OutsideColor) ? Color.Transparent : Color.FromHex(OutsideColor);
        }

        void UpdateTextColor()
        {
            lblDate.TextColor = string.IsNullOrEmpty(TextColor) ? Controller.Theme.MainTextColor : Color.FromHex(TextColor);
        }

        public void GCButtonA()
        {
            Tapped?.Invoke();
        }

        public void GCOnSelect()
        {
            // Selection only repaints the frame; Background still holds the colour to return to.
            frame.BackgroundColor = Controller.Theme.DrawerSelectedColor;
        }

        public void GCOnUnselect()
        {
            frame.BackgroundColor = Background;
        }
    }
}
