/*
 * Shows the current colour as a Frame swatch, with a "NONE" label when the colour is fully
 * transparent. Tapping the swatch or pressing controller button A builds a new popup grid of
 * palette swatches, six per row. A transparent "none" swatch is added when the last SetColor call
 * allowed it. Picking a swatch shows that colour, passes it to OnColorPicked and pops the popup.
 * SetColor itself never calls OnColorPicked, so code can set the displayed colour without
 * triggering the callback. The Color property holds the shown colour so the palette can outline
 * the current choice.
 */
using System;
using LANTALIO.Control;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace LANTALIO.View
{
    /// <summary>
    /// Colour swatch of the team editor. A tap (or button A) opens a palette; the chosen colour is
    /// shown and passed to OnColorPicked. SetColor only shows a colour.
    /// </summary>
    public class ColorPicker : ContentView, IGameController
    {
        /// <summary>
        /// Team colours offered by the palette.
        /// </summary>
        static readonly string[] Palette =
        {
            "#000000", "#FFFFFF", "#A2AAAD", "#53565A", "#C8102E", "#A6192E", "#862633", "#FF4C00",
            "#F47A38", "#FFB81C", "#FCB514", "#B9975B", "#006847", "#00843D", "#154734", "#6CACE4",
            "#0038A8", "#003087", "#041E42", "#002654", "#00205B", "#5F259F", "#4B2E83", "#8B2332",
        };

        /// <summary>
        /// Called only from a palette tap, after the swatch has already been updated. It may be
        /// null.
        /// </summary>
        public Action<Color> OnColorPicked { get; set; }

        /// <summary>
        /// The last colour passed to Show. OpenPalette compares each palette entry against it to
        /// outline the current one.
        /// </summary>
        Color Color { get; set; }
        /// <summary>
        /// Set by SetColor(color, true): the palette also offers "none" (transparent), as jersey
        /// strokes may have none.
        /// </summary>
        bool AllowNone { get; set; }

        Frame frame;
        Label lblNone;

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

        public ColorPicker()
        {
            lblNone = new Label { Text = "NONE", FontSize = 11, TextColor = Color.Gray, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsVisible = false };
            frame = new Frame
            {
                Padding = 0,
                Margin = 2,
                HasShadow = false,
                CornerRadius = 5,
                BorderColor = Color.LightGray,
                Content = lblNone,
            };
            Content = frame;

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) => OpenPalette();
            frame.GestureRecognizers.Add(tapGestureRecognizer);
        }

        public void SetColor(Color color)
        {
            // The one-argument form resets AllowNone to false. The palette then drops the "none"
            // swatch until SetColor(color, true) is called again.
            SetColor(color, false);
        }

        public void SetColor(Color color, bool allowNone)
        {
            AllowNone = allowNone;
            Show(color);
        }

        void Show(Color color)
        {
            Color = color;
            frame.BackgroundColor = color;
            // The check uses alpha only. Any fully transparent colour shows "NONE", whatever its
            // RGB components.
            lblNone.IsVisible = color.A == 0;
        }

        void OpenPalette()
        {
            var grid = new Grid { RowSpacing = 6, ColumnSpacing = 6 };
            // Cells are placed row by row. Index i goes to column i % 6 and row i / 6.
            int columns = 6;
            // The palette has 24 entries, filling rows 0 to 3 exactly. With AllowNone the count is
            // 25, and the extra swatch lands alone at column 0, row 4.
            int count = Palette.Length + (AllowNone ? 1 : 0);
            for (int i = 0; i < count; i++)
            {
                // An index past the palette can only be the single extra "none" entry, so it
                // becomes Color.Transparent.
                Color color = i < Palette.Length ? Color.FromHex(Palette[i]) : Color.Transparent;
                // The swatch equal to the shown colour gets a MainTextColor border. All others get
                // light grey.
                var swatch = new Frame
                {
                    HeightRequest = 36,
                    WidthRequest = 36,
                    Padding = 0,
                    HasShadow = false,
                    CornerRadius = 18,
                    BackgroundColor = color,
                    BorderColor = color == Color ? Controller.Theme.MainTextColor : Color.LightGray,
                    Content = color.A == 0 ? new Label { Text = "NONE", FontSize = 9, TextColor = Color.Gray, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center } : null,
                };
                var tap = new TapGestureRecognizer();
                // The color variable is declared inside the loop body, so each handler captures
                // its own swatch's colour.
                tap.Tapped += async (s, e) =>
                {
                    // Show runs before the callback, so OnColorPicked sees the picker already
                    // showing the new colour. The popup is closed last.
                    Show(color);
                    OnColorPicked?.Invoke(color);
                    await PopupNavigation.Instance.PopAsync(true);
                };
                swatch.GestureRecognizers.Add(tap);
                grid.Children.Add(swatch, i % columns, i / columns);
            }

            var page = new Rg.Plugins.Popup.Pages.PopupPage
            {
                Content = new Frame
                {
                    Padding = 15,
                    HasShadow = false,
                    CornerRadius = 10,
                    BackgroundColor = Controller.Theme.ItemColor,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Content = grid,
                }
            };
            // The push is not awaited, so OpenPalette returns before the popup appears. Each call
            // pushes a newly built page.
            PopupNavigation.Instance.PushAsync(page, true);
        }

        public void GCButtonA()
        {
            OpenPalette();
        }

        /// <summary>
        /// The selected border uses the main text colour. GCOnUnselect restores the light grey the
        /// constructor gave the frame.
        /// </summary>
        public void GCOnSelect()
        {
            frame.BorderColor = Controller.Theme.MainTextColor;
        }

        public void GCOnUnselect()
        {
            frame.BorderColor = Color.LightGray;
        }
    }
}
