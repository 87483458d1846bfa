/*
 * Removes the native Android styling from the shared CustomEntry once its native edit text exists.
 * It gives the edit text a transparent background drawable in place of the default one, turns off
 * typing suggestions, and zeroes all padding so the text sits flush with the Forms layout.
 */
using Xamarin.Forms;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using Android.Text;
using Android.Graphics.Drawables;

[assembly: ExportRenderer(typeof(LANTALIO.Renderer.CustomEntry), typeof(LANTALIO.Droid.AndroidEntry))]
namespace LANTALIO.Droid
{
    class AndroidEntry : EntryRenderer
    {
        public AndroidEntry(Context c) : base(c)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                GradientDrawable gd = new GradientDrawable();
                gd.SetColor(global::Android.Graphics.Color.Transparent);
                Control.SetBackgroundDrawable(gd);
                // SetRawInputType sets the whole input type, so only the no-suggestions flag is in
                // effect afterwards.
                Control.SetRawInputType(InputTypes.TextFlagNoSuggestions);
                Control.SetPadding(0, 0, 0, 0);
            }
        }
    }
}
