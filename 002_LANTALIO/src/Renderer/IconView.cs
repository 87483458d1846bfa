/*
 * Declares a custom Xamarin.Forms view with two two-way bindable properties, a foreground color
 * and a string source, and no drawing logic of its own.
 */
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    public class IconView : Xamarin.Forms.View
    {
        public static readonly BindableProperty ForegroundProperty = BindableProperty.Create(nameof(Foreground), typeof(Color), typeof(IconView), default(Color), BindingMode.TwoWay);


        public Color Foreground
        {
            get { return (Color)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        /// <summary>
        /// Source is null until it is set or bound.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(IconView), null, BindingMode.TwoWay);

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public IconView()
        {
        }
    }
}
