using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// ListView drawn by the Android head's AndroidCustomListView (nested scrolling inside a
    /// scrolling parent). IsBounceEnabled is the iOS overscroll bounce.
    /// </summary>
    public class CustomListView : ListView
    {
        public static readonly BindableProperty IsBounceEnabledProperty = BindableProperty.Create(nameof(IsBounceEnabled), typeof(bool), typeof(CustomListView), true);

        public bool IsBounceEnabled
        {
            get { return (bool)GetValue(IsBounceEnabledProperty); }
            set { SetValue(IsBounceEnabledProperty, value); }
        }

        public CustomListView() : base()
        {
        }

        public CustomListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
        }
    }
}
