// Stand-in for Rg.Plugins.Popup (not served here): PopupPage, a page that PopupNavigation shows
// over the current page. As on Android, a pushed popup is parented to the application's MainPage
// and fills the screen over it with a dimmed background; the host draws it on top.
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public static readonly BindableProperty HasSystemPaddingProperty =
            BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);

        /// <summary>Raised when a touch lands outside the popup's content.</summary>
        public event EventHandler BackgroundClicked;

        public PopupPage()
        {
            // The library's default look: a semi-transparent black layer over the page below.
            BackgroundColor = Color.FromHex("#80000000");
        }

        /// <summary>True: a touch outside the content (or the back button) closes the popup.</summary>
        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        /// <summary>False: the content may extend under the system bars.</summary>
        public bool HasSystemPadding
        {
            get => (bool)GetValue(HasSystemPaddingProperty);
            set => SetValue(HasSystemPaddingProperty, value);
        }

        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

        /// <summary>False: the back button closes the popup (Popup.SendBackPressed pops it).</summary>
        protected override bool OnBackButtonPressed() => false;

        /// <summary>What the platform does on a touch outside the content: raise BackgroundClicked,
        /// then remove the popup when it closes on such a touch.</summary>
        public Task SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            return OnBackgroundClicked() ? PopupNavigation.Instance.RemovePageAsync(this) : Task.CompletedTask;
        }
    }
}
