/*
 * Shows a percentage as a grid with two star-sized columns whose widths are in the ratio p : 100 -
 * p. The left column holds a rounded BoxView drawn in InsideColor, and an optional caption label
 * sits at each end of the bar. The StartText and EndText bindable properties pass their values to
 * the labels through SetCaption, which hides a label while its text is null or empty. The
 * constructor builds the layout once and calls SetProgress(0), so the bar starts empty. Later
 * SetProgress calls rebuild only the column definitions.
 */
using System;
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Horizontal progress bar with a caption at each end. SetProgress takes a percentage; the
    /// filled part is drawn in InsideColor.
    /// </summary>
    public class PercentBar : ContentView
    {
        /// <summary>
        /// The callback runs when the value changes, not for the default "". This is why the
        /// constructor creates both labels hidden.
        /// </summary>
        public static readonly BindableProperty StartTextProperty = BindableProperty.Create(nameof(StartText), typeof(string), typeof(PercentBar), "",
            propertyChanged: (b, o, n) => ((PercentBar)b).SetCaption(((PercentBar)b).lblStart, (string)n));

        public string StartText
        {
            get { return (string)GetValue(StartTextProperty); }
            set { SetValue(StartTextProperty, value); }
        }

        public static readonly BindableProperty EndTextProperty = BindableProperty.Create(nameof(EndText), typeof(string), typeof(PercentBar), "",
            propertyChanged: (b, o, n) => ((PercentBar)b).SetCaption(((PercentBar)b).lblEnd, (string)n));

        public string EndText
        {
            get { return (string)GetValue(EndTextProperty); }
            set { SetValue(EndTextProperty, value); }
        }

        /// <summary>
        /// This property is not bindable. It writes straight to the fill BoxView, so the colour
        /// applies at once.
        /// </summary>
        public Color InsideColor
        {
            get { return inside.Color; }
            set { inside.Color = value; }
        }

        private readonly Label lblStart;
        private readonly Label lblEnd;
        private readonly BoxView inside;
        private readonly Grid bar;

        public PercentBar()
        {
            lblStart = new Label { FontSize = Controller.Theme.SmallTextSize, TextColor = Controller.Theme.LightTextColor, VerticalTextAlignment = TextAlignment.Center, IsVisible = false };
            lblEnd = new Label { FontSize = Controller.Theme.SmallTextSize, TextColor = Controller.Theme.LightTextColor, VerticalTextAlignment = TextAlignment.Center, IsVisible = false };
            inside = new BoxView { Color = Controller.Theme.MainTextColor, CornerRadius = 4 };
            bar = new Grid
            {
                HeightRequest = 8,
                MinimumWidthRequest = 60,
                WidthRequest = 100,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Controller.Theme.PercentBarColor
            };
            // The fill sits in cell (0, 0), the first column, so its width follows the p-star
            // column that SetProgress defines.
            bar.Children.Add(inside, 0, 0);
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Children = { lblStart, bar, lblEnd }
            };
            // The grid has no column definitions until SetProgress runs. This call gives the bar
            // its initial empty state.
            SetProgress(0);
        }

        private void SetCaption(Label label, string text)
        {
            label.Text = text;
            label.IsVisible = !string.IsNullOrEmpty(text);
        }

        /// <summary>
        /// progress is a percentage; values outside 0..100 are clamped.
        /// </summary>
        public void SetProgress(int progress)
        {
            // For example, 130 becomes 100 and -5 becomes 0. A value of 42 stays 42 and gives
            // columns 42* and 58*.
            int p = Math.Max(0, Math.Min(100, progress));
            // Two star columns share the width in the ratio p : 100 - p.
            bar.ColumnDefinitions.Clear();
            bar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(p, GridUnitType.Star) });
            bar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100 - p, GridUnitType.Star) });
            // At 0 the fill column has zero weight. The BoxView is also hidden, so nothing of it
            // is drawn.
            inside.IsVisible = p > 0;
        }

        /// <summary>
        /// This overload widens the value and forwards it, so the same clamping applies.
        /// </summary>
        public void SetProgress(short progress)
        {
            SetProgress((int)progress);
        }
    }
}
