// Stand-in for Plugin.CrossPlatformTintedImage (not served here): TintedImage is a Xamarin.Forms
// Image with a TintColor; as in the library, the recolouring itself is the platform renderer's work.
using Xamarin.Forms;

namespace Plugin.CrossPlatformTintedImage.Abstractions
{
    public class TintedImage : Image
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(TintedImage), Color.Transparent);

        /// <summary>Every opaque pixel is drawn in this colour; Transparent keeps the image's own colours.</summary>
        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}
