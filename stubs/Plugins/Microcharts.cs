// Stand-in for Microcharts and Microcharts.Forms (not served here): a line chart drawn with
// SkiaSharp, and ChartView, a canvas view that draws its Chart to fill its bounds.
using System;
using System.Collections.Generic;
using System.Linq;
using Microcharts;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Microcharts
{
    public enum LineMode
    {
        None,
        Spline,
        Straight
    }

    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>One value of a chart, with its label (under the point), value label (above it) and colour.</summary>
    public class ChartEntry
    {
        public ChartEntry(float value)
        {
            Value = value;
        }

        public float Value { get; }
        public string Label { get; set; }
        public string ValueLabel { get; set; }
        public SKColor Color { get; set; } = SKColors.Black;
        public SKColor TextColor { get; set; } = SKColors.Gray;
    }

    /// <summary>The library's former name for ChartEntry.</summary>
    public class Entry : ChartEntry
    {
        public Entry(float value) : base(value)
        {
        }
    }

    public abstract class Chart
    {
        public IEnumerable<ChartEntry> Entries { get; set; } = new ChartEntry[0];
        public SKColor BackgroundColor { get; set; } = SKColors.White;
        public float Margin { get; set; } = 20;
        public float LabelTextSize { get; set; } = 16;
        public float MinValue { get; set; }
        public float MaxValue { get; set; }

        /// <summary>Draws the chart on a canvas of width x height pixels, its background first.</summary>
        public void Draw(SKCanvas canvas, int width, int height)
        {
            canvas.Clear(BackgroundColor);
            var entries = (Entries ?? new ChartEntry[0]).ToList();
            if (entries.Count > 0)
                DrawContent(canvas, width, height, entries);
        }

        protected abstract void DrawContent(SKCanvas canvas, int width, int height, IList<ChartEntry> entries);
    }

    /// <summary>One point per entry, evenly spaced left to right, placed between MinValue and MaxValue,
    /// joined by lines; labels under the points and value labels above them.</summary>
    public class LineChart : Chart
    {
        public LineMode LineMode { get; set; } = LineMode.Spline;
        public float LineSize { get; set; } = 3;
        public float PointSize { get; set; } = 14;
        public Orientation LabelOrientation { get; set; } = Orientation.Horizontal;
        public Orientation ValueLabelOrientation { get; set; } = Orientation.Horizontal;

        protected override void DrawContent(SKCanvas canvas, int width, int height, IList<ChartEntry> entries)
        {
            using (var text = new SKPaint { IsAntialias = true, TextSize = LabelTextSize })
            {
                float labelSpace = Space(text, entries.Select(e => e.Label), LabelOrientation);
                float valueSpace = Space(text, entries.Select(e => e.ValueLabel), ValueLabelOrientation);
                float top = Margin + valueSpace;
                float bottom = height - Margin - labelSpace;
                float min = MinValue, max = MaxValue;
                if (max <= min)
                {
                    min = Math.Min(0, entries.Min(e => e.Value));
                    max = Math.Max(min + 1, entries.Max(e => e.Value));
                }
                float step = (width - 2 * Margin) / entries.Count;
                var points = entries.Select((e, i) => new SKPoint(
                    Margin + step * (i + 0.5f),
                    top + (bottom - top) * (1 - (Math.Min(Math.Max(e.Value, min), max) - min) / (max - min)))).ToList();

                using (var line = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = LineSize, StrokeCap = SKStrokeCap.Round })
                {
                    for (int i = 1; i < points.Count && LineMode != LineMode.None; i++)
                    {
                        line.Color = entries[i].Color;
                        using (var path = new SKPath())
                        {
                            path.MoveTo(points[i - 1]);
                            if (LineMode == LineMode.Spline)
                            {
                                float mid = (points[i - 1].X + points[i].X) / 2;
                                path.CubicTo(mid, points[i - 1].Y, mid, points[i].Y, points[i].X, points[i].Y);
                            }
                            else
                                path.LineTo(points[i]);
                            canvas.DrawPath(path, line);
                        }
                    }
                }

                // This stub always draws each point as a filled circle, while the library's
                // LineChart also has a PointMode property that can draw squares or no points at
                // all.
                using (var dot = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill })
                {
                    for (int i = 0; i < points.Count; i++)
                    {
                        dot.Color = entries[i].Color;
                        canvas.DrawCircle(points[i], PointSize / 2, dot);
                    }
                }

                for (int i = 0; i < points.Count; i++)
                {
                    text.Color = entries[i].TextColor;
                    DrawLabel(canvas, text, entries[i].Label, points[i].X, height - Margin, LabelOrientation);
                    text.Color = entries[i].Color;
                    DrawLabel(canvas, text, entries[i].ValueLabel, points[i].X, top - PointSize / 2, ValueLabelOrientation);
                }
            }
        }

        /// <summary>Room a row of labels takes across the chart's height.</summary>
        static float Space(SKPaint text, IEnumerable<string> labels, Orientation orientation)
        {
            var present = labels.Where(l => !string.IsNullOrEmpty(l)).ToList();
            if (present.Count == 0)
                return 0;
            return (orientation == Orientation.Vertical ? present.Max(l => text.MeasureText(l)) : text.TextSize) + text.TextSize / 2;
        }

        /// <summary>Draws a label centred on x with its baseline (horizontal) or its start (vertical,
        /// read bottom to top) at baseY.</summary>
        static void DrawLabel(SKCanvas canvas, SKPaint text, string label, float x, float baseY, Orientation orientation)
        {
            if (string.IsNullOrEmpty(label))
                return;
            if (orientation == Orientation.Vertical)
            {
                canvas.Save();
                canvas.Translate(x + text.TextSize * 0.35f, baseY);
                canvas.RotateDegrees(-90);
                text.TextAlign = SKTextAlign.Left;
                canvas.DrawText(label, 0, 0, text);
                canvas.Restore();
            }
            else
            {
                text.TextAlign = SKTextAlign.Center;
                canvas.DrawText(label, x, baseY, text);
            }
        }
    }
}

namespace Microcharts.Forms
{
    public class ChartView : SKCanvasView
    {
        public static readonly BindableProperty ChartProperty =
            BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView), null, propertyChanged: (b, o, n) => ((ChartView)b).InvalidateSurface());

        public ChartView()
        {
            BackgroundColor = Color.Transparent;
            PaintSurface += (s, e) => Chart?.Draw(e.Surface.Canvas, e.Info.Width, e.Info.Height);
        }

        public Chart Chart
        {
            get => (Chart)GetValue(ChartProperty);
            set => SetValue(ChartProperty, value);
        }
    }
}
