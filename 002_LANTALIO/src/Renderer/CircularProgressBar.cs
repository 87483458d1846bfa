/*
 * Draws a round gauge: a grey full ring with a coloured arc laid over it in a Grid, a centred
 * number on top, and a caption stacked underneath. Setting Percent stores the value and calls
 * Draw, which replaces the arc geometry and its colour. The constructor also calls Draw once, so
 * the arc starts hidden at Percent 0. Text reaches the caption label through the bindable
 * property's change callback. Number reads and writes the centre label directly.
 */
using System;
using LANTALIO.Control;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Round rating gauge: a ring filled clockwise from the top by Percent (0 to 1), Number in the
    /// middle and the Text caption under it. The ring colour runs from red to green with Percent.
    /// </summary>
    public class CircularProgressBar : ContentView
    {
        /// <summary>
        /// Ring, arc and grid all use this size and stroke, so the arc lies exactly on top of the
        /// grey ring.
        /// </summary>
        private const double GaugeSize = 50;
        private const double Stroke = 5;

        /// <summary>
        /// The callback is the only thing that copies Text into lblText. The default "" raises no
        /// change, so the caption label starts without text of its own.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CircularProgressBar), "",
            propertyChanged: (b, o, n) => ((CircularProgressBar)b).lblText.Text = (string)n);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Not bindable: it has no backing property, so it can only be set from code.
        /// </summary>
        public string Number
        {
            get { return lblNumber.Text; }
            set { lblNumber.Text = value; }
        }

        private float percent;
        /// <summary>
        /// A plain property, not bindable. Every assignment redraws, even when the value is
        /// unchanged.
        /// </summary>
        public float Percent
        {
            get { return percent; }
            set
            {
                percent = value;
                Draw();
            }
        }

        private readonly Label lblNumber;
        private readonly Label lblText;
        private readonly Path arc;
        private readonly Ellipse ring;

        public CircularProgressBar()
        {
            ring = new Ellipse
            {
                WidthRequest = GaugeSize,
                HeightRequest = GaugeSize,
                StrokeThickness = Stroke,
                Stroke = new SolidColorBrush(Controller.Theme.SeparatorColor)
            };
            arc = new Path
            {
                WidthRequest = GaugeSize,
                HeightRequest = GaugeSize,
                StrokeThickness = Stroke
            };
            lblNumber = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Controller.Theme.BigTextSize,
                TextColor = Controller.Theme.MainTextColor,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            lblText = new Label
            {
                FontSize = Controller.Theme.SmallTextSize,
                TextColor = Controller.Theme.LightTextColor,
                HorizontalTextAlignment = TextAlignment.Center
            };
            var gauge = new Grid
            {
                WidthRequest = GaugeSize,
                HeightRequest = GaugeSize,
                HorizontalOptions = LayoutOptions.Center,
                Children = { ring, arc, lblNumber }
            };
            Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 2,
                Children = { gauge, lblText }
            };
            Draw();
        }

        /// <summary>
        /// Overrides the theme's BigTextSize set in the constructor.
        /// </summary>
        public void SetNumberFontSize(int size)
        {
            lblNumber.FontSize = size;
        }

        /// <summary>
        /// Rebuilds the arc for Percent; values outside 0..1 are clamped.
        /// </summary>
        private void Draw()
        {
            // The upper bound is just under 1 because at exactly 1 the end point would equal the
            // start point and no arc would be drawn. The nearly full ring at 0.9999 looks closed.
            double p = Math.Max(0, Math.Min(Percent, 0.9999));
            // The radius is measured to the middle of the stroke. For example, (50 - 5) / 2 =
            // 22.5, so the outer edge sits at 22.5 + 2.5 = 25 from the centre, inside the 50 box.
            // The start point (25, 2.5) is the top of the ring.
            double r = (GaugeSize - Stroke) / 2;
            double c = GaugeSize / 2;
            // Example: p = 0.25 gives an angle of π/2, so the end point is (25 + 22.5, 25) =
            // (47.5, 25), the right side, reached clockwise from the top.
            double angle = 2 * Math.PI * p;
            var figure = new PathFigure { StartPoint = new Point(c, c - r), IsClosed = false };
            // IsLargeArc picks the long way round between the two points. Without it, p = 0.75
            // would draw the 90° arc instead of 270°.
            figure.Segments.Add(new ArcSegment
            {
                Point = new Point(c + r * Math.Sin(angle), c - r * Math.Cos(angle)),
                Size = new Size(r, r),
                SweepDirection = SweepDirection.Clockwise,
                IsLargeArc = p > 0.5
            });
            var geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            arc.Data = geometry;
            // The colour comes from the clamped p, with three colour stops at 0, 0.5 and 1.
            arc.Stroke = new SolidColorBrush(Controller.ColorFromGradient((float)p,
                new Color[] { Color.FromHex("#c53a3a"), Color.FromHex("#e5a50a"), Color.FromHex("#2e9e44") },
                new float[] { 0f, 0.5f, 1f }));
            // At 0 the arc has no length, so it is hidden and only the grey ring shows.
            arc.IsVisible = p > 0;
        }
    }
}
