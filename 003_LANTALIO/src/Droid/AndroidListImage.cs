/*
 * Shows a ListImage's Source string in a native ImageView. An empty Source hides the view but
 * still loads the drawable named maj. A Source that contains a slash is parsed directly as a URI.
 * Any other value is treated as a drawable name with ".png" removed and becomes an
 * android.resource URI built from its resource id. The same mapping runs when the element is
 * attached and on every property change, whichever property changed.
 */
using System;
using Android.Content;
using Android.Views;
using LANTALIO.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Net;
using Android.Widget;
using Android.OS;
using Android.Graphics.Drawables;
using Android.Graphics;

[assembly: ExportRenderer(typeof(ListImage), typeof(LANTALIO.Droid.AndroidListImage))]
namespace LANTALIO.Droid
{
    public class AndroidListImage : ViewRenderer
    {
        /// <summary>
        /// Created in OnElementChanged; OnElementPropertyChanged expects it to exist already.
        /// </summary>
        ImageView ImageView { get; set; }
        /// <summary>
        /// Package of the context, kept from construction for building resource URIs.
        /// </summary>
        string PackageName { get; set; }

        public AndroidListImage(Context context) : base(context)
        {
            PackageName = context.PackageName;
        }

        /// <summary>
        /// Looks up a resource id by name, type and package. GetIdentifier returns 0 when nothing
        /// matches, and an exception also gives 0, so an unknown name produces a URI ending in
        /// "/0".
        /// </summary>
        private int GetResourceId(string pVariableName, string pResourcename, string pPackageName)
        {
            try
            {
                return Resources.GetIdentifier(pVariableName, pResourcename, pPackageName);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);
            // With no element there is nothing to show, and no native control is created.
            if (Element == null)
            {
                return;
            }

            this.ImageView = new global::Android.Widget.ImageView(this.Context);
            var view = ((ListImage)Element);
            if (view.Source == "")
            {
                ImageView.Visibility = ViewStates.Invisible;
                ImageView.SetImageURI(global::Android.Net.Uri.Parse("android.resource://" + PackageName + "/" + GetResourceId("maj", "drawable", PackageName).ToString()));
            }
            else
            {
                ImageView.Visibility = ViewStates.Visible;
                if (view.Source.Contains("/"))
                {
                    ImageView.SetImageURI(global::Android.Net.Uri.Parse(view.Source));
                }
                else
                {
                    ImageView.SetImageURI(global::Android.Net.Uri.Parse("android.resource://" + PackageName + "/" + GetResourceId(view.Source.Replace(".png",""), "drawable", PackageName).ToString()));
                }
            }

            SetNativeControl(ImageView);
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Rebuilds the image and resets its visibility on every property change, not only when
            // Source changes.
            base.OnElementPropertyChanged(sender, e);
            var view = ((ListImage)Element);
            if (view.Source == "")
            {
                ImageView.Visibility = ViewStates.Invisible;
                ImageView.SetImageURI(global::Android.Net.Uri.Parse("android.resource://" + PackageName + "/" + GetResourceId("maj", "drawable", PackageName).ToString()));
            }
            else
            {
                ImageView.Visibility = ViewStates.Visible;
                if (view.Source.Contains("/"))
                {
                    ImageView.SetImageURI(global::Android.Net.Uri.Parse(view.Source));
                }
                else
                {
                    ImageView.SetImageURI(global::Android.Net.Uri.Parse("android.resource://" + PackageName + "/" + GetResourceId(view.Source.Replace(".png", ""), "drawable", PackageName).ToString()));
                }
            }
        }
    }
}
