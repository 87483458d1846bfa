using System;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Lays its children out left to right and starts a new line when the next child does not fit,
    /// with Spacing between children and between lines.
    /// </summary>
    public class WrapLayout : Layout<Xamarin.Forms.View>
    {
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(WrapLayout), 5.0,
            propertyChanged: (b, o, n) => ((WrapLayout)b).InvalidateLayout());

        public double Spacing
        {
            get { return (double)GetValue(SpacingProperty); }
            set { SetValue(SpacingProperty, value); }
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            Size size = Arrange(widthConstraint, false);
            return new SizeRequest(size);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            Arrange(width, true, x, y);
        }

        /// <summary>
        /// Walks the visible children line by line; with place set it also lays each one out. Returns
        /// the size the children take.
        /// </summary>
        private Size Arrange(double width, bool place, double x = 0, double y = 0)
        {
            double lineX = 0, lineY = 0, lineHeight = 0, usedWidth = 0;
            foreach (var child in Children)
            {
                if (!child.IsVisible)
                    continue;
                SizeRequest request = child.Measure(width, double.PositiveInfinity, MeasureFlags.IncludeMargins);
                double w = Math.Min(request.Request.Width, double.IsInfinity(width) ? request.Request.Width : width);
                double h = request.Request.Height;
                if (lineX > 0 && !double.IsInfinity(width) && lineX + w > width)
                {
                    lineX = 0;
                    lineY += lineHeight + Spacing;
                    lineHeight = 0;
                }
                if (place)
                {
                    LayoutChildIntoBoundingRegion(child, new Rectangle(x + lineX, y + lineY, w, h));
                }
                lineX += w + Spacing;
                usedWidth = Math.Max(usedWidth, lineX - Spacing);
                lineHeight = Math.Max(lineHeight, h);
            }
            return new Size(usedWidth, lineY + lineHeight);
        }
    }
}
