using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Banner slot placed on pages. It holds an AdView only while the app shows ads (App.Ads, false
    /// for Pro users); otherwise the slot is hidden and takes no room.
    /// </summary>
    public class AdRenderer : ContentView
    {
        private readonly StackLayout layout;

        public AdRenderer()
        {
            layout = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
            Content = layout;
            IsVisible = Controller.App != null && Controller.App.Ads;
            if (IsVisible)
            {
                layout.Children.Add(new AdView { HorizontalOptions = LayoutOptions.FillAndExpand });
            }
        }

        /// <summary>
        /// Adds an empty section bar under the banner, to set it apart from the page content.
        /// </summary>
        public void AddBlock()
        {
            if (IsVisible)
            {
                layout.Children.Add(new Block());
            }
        }

        public void SetBackgroundColor(Color color)
        {
            BackgroundColor = color;
        }
    }
}
