// Stand-in for Rg.Plugins.Popup (not served here): the platform entry points that the Android head
// calls (Popup.Init, Popup.SendBackPressed), and the namespaces the pages import
// (Rg.Plugins.Popup.Animations, .Enums, .Extensions) with the library's types there.
using System;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Called by the activity; the context and bundle are the Android activity and its state.</summary>
        public static void Init(object context, object bundle = null)
        {
            IsInitialized = true;
        }

        /// <summary>The back button: with a popup shown, the top one gets it (and is popped unless it
        /// handles it) and true is returned; with none, backPressedHandler runs and false is returned.</summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var top = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (top != null)
            {
                if (!top.SendBackButtonPressed())
                    _ = PopupNavigation.Instance.PopAsync();
                return true;
            }
            backPressedHandler?.Invoke();
            return false;
        }
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }
}

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>The library's default popup animation. The stand-in shows and hides popups at once,
    /// so it carries only its settings.</summary>
    public class ScaleAnimation
    {
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
        public bool HasBackgroundAnimation { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this Xamarin.Forms.INavigation sender, PopupPage page, bool animate = true)
            => PopupNavigation.Instance.PushAsync(page, animate);

        public static Task PopPopupAsync(this Xamarin.Forms.INavigation sender, bool animate = true)
            => PopupNavigation.Instance.PopAsync(animate);

        public static Task PopAllPopupAsync(this Xamarin.Forms.INavigation sender, bool animate = true)
            => PopupNavigation.Instance.PopAllAsync(animate);

        public static Task RemovePopupPageAsync(this Xamarin.Forms.INavigation sender, PopupPage page, bool animate = true)
            => PopupNavigation.Instance.RemovePageAsync(page, animate);
    }
}
