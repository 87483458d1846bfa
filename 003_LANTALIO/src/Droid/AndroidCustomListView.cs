/*
 * Renders the shared CustomListView as a standard Xamarin.Forms list on Android and turns on
 * nested scrolling for the native list whenever a new element is attached, so the list can
 * cooperate with a scrolling parent.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(LANTALIO.Renderer.CustomListView), typeof(LANTALIO.Droid.AndroidCustomListView))]
namespace LANTALIO.Droid
{
    class AndroidCustomListView : ListViewRenderer
    {
        public AndroidCustomListView(Context context) : base(context)
        {

        }

        void AndroidCustomListView_FocusChange(object sender, global::Android.Views.View.FocusChangeEventArgs e)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                var list = Control;

                list.NestedScrollingEnabled = true;
            }
        }
    }
}
