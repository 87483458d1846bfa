/*
 * Draws the shared IconView as a native ImageView tinted with the element's Foreground colour. The
 * native view is created when the renderer first gets an element. UpdateBitmap rebuilds the
 * drawable on attach and whenever Source or Foreground changes. A disposed flag stops later
 * property changes from touching the control after disposal.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using LANTALIO.Renderer;
using SkiaSharp;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(LANTALIO.Renderer.IconView), typeof(LANTALIO.Droid.AndroidIconViewRenderer))]
namespace LANTALIO.Droid
{
    public class AndroidIconViewRenderer : ViewRenderer<IconView, global::Android.Widget.ImageView>
    {
        private bool _isDisposed = false;

        public AndroidIconViewRenderer()
        {
            // AutoPackage is turned off so the base renderer does not package child elements
            // itself.
            AutoPackage = false;
        }

        /// <summary>
        /// The guard makes a second Dispose call do nothing, and the flag lets UpdateBitmap tell
        /// that the renderer is gone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            _isDisposed = true;
            base.Dispose(disposing);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<IconView> e)
        {
            base.OnElementChanged(e);

            // OldElement is null only on the first attach, so the ImageView is created once for
            // the renderer.
            if (e.OldElement == null)
            {
                SetNativeControl(new global::Android.Widget.ImageView(Context));
            }

            if (e.NewElement != null)
                UpdateBitmap(e.OldElement);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == IconView.SourceProperty.PropertyName)
            {
                UpdateBitmap();
            } else if (e.PropertyName == IconView.ForegroundProperty.PropertyName)
            {
                UpdateBitmap();
            }
        }

        /// <summary>
        /// Mutate gives this drawable its own state, so the colour filter does not tint other users
        /// of the same resource. The lighting filter multiplies by and adds the same colour, which
        /// pushes the image toward Foreground, and the drawable takes Foreground's alpha.
        /// NativeSizeChanged lets Forms measure the view again for the new image. A blank Source
        /// leaves the previous image in place.
        /// </summary>
        private void UpdateBitmap(IconView previous = null)
        {
            if (!_isDisposed && !string.IsNullOrWhiteSpace(Element.Source))
            {
                Drawable drawable = ResourceManager.GetDrawable(this.Resources, Element.Source).Mutate();
                drawable.SetColorFilter(new LightingColorFilter(Element.Foreground.ToAndroid(), Element.Foreground.ToAndroid()));
                drawable.Alpha = Element.Foreground.ToAndroid().A;
                Control.SetImageDrawable(drawable);
                ((Xamarin.Forms.IVisualElementController)Element).NativeSizeChanged();
            }
        }
    }
}
