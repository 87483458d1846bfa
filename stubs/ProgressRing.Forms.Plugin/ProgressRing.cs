// Stand-in for ProgressRing.Forms.Plugin (not served here): a ring view with the properties the
// game's XAML sets, drawn with Xamarin.Forms shapes (a ring in ProgressRingColor).
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace ProgressRing.Forms.Plugin
{
    /// <summary>
    /// Shows a full ellipse whose stroke colour and thickness follow ProgressRingColor and
    /// MinStrokeWidth, over a transparent or default background chosen by BackgroundTransparent;
    /// every property registered through Create reruns Update on change, and the constructor runs
    /// it once for the defaults.
    /// </summary>
    public class ProgressRing : ContentView
    {
        public static readonly BindableProperty PercentSweepDegreeProperty = Create(nameof(PercentSweepDegree), typeof(double), 0.0);
        public static readonly BindableProperty MinStrokeWidthProperty = Create(nameof(MinStrokeWidth), typeof(double), 1.0);
        public static readonly BindableProperty DigitsProperty = Create(nameof(Digits), typeof(int), 0);
        public static readonly BindableProperty TextSizeProperty = Create(nameof(TextSize), typeof(double), 14.0);
        public static readonly BindableProperty ProgressRingColorProperty = Create(nameof(ProgressRingColor), typeof(Color), Color.Accent);
        public static readonly BindableProperty TextColorProperty = Create(nameof(TextColor), typeof(Color), Color.Black);
        public static readonly BindableProperty BackgroundTransparentProperty = Create(nameof(BackgroundTransparent), typeof(bool), false);

        readonly Ellipse ring = new Ellipse { Fill = Brush.Transparent };

        public ProgressRing()
        {
            Content = ring;
            Update();
        }

        public double PercentSweepDegree { get => (double)GetValue(PercentSweepDegreeProperty); set => SetValue(PercentSweepDegreeProperty, value); }
        public double MinStrokeWidth { get => (double)GetValue(MinStrokeWidthProperty); set => SetValue(MinStrokeWidthProperty, value); }
        public int Digits { get => (int)GetValue(DigitsProperty); set => SetValue(DigitsProperty, value); }
        public double TextSize { get => (double)GetValue(TextSizeProperty); set => SetValue(TextSizeProperty, value); }
        public Color ProgressRingColor { get => (Color)GetValue(ProgressRingColorProperty); set => SetValue(ProgressRingColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public bool BackgroundTransparent { get => (bool)GetValue(BackgroundTransparentProperty); set => SetValue(BackgroundTransparentProperty, value); }

        static BindableProperty Create(string name, System.Type type, object defaultValue) =>
            BindableProperty.Create(name, type, typeof(ProgressRing), defaultValue, propertyChanged: (b, o, n) => ((ProgressRing)b).Update());

        void Update()
        {
            ring.Stroke = new SolidColorBrush(ProgressRingColor);
            ring.StrokeThickness = MinStrokeWidth;
            BackgroundColor = BackgroundTransparent ? Color.Transparent : Color.Default;
        }
    }
}
