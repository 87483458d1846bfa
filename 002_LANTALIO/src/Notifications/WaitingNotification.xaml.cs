using LANTALIO.Control;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Notifications
{
    /// <summary>
    /// Blocking "please wait" popup. It cannot be dismissed by the user; whoever pushed it pops it
    /// when the work is done.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaitingNotification : PopupPage
    {
        /// <summary>
        /// An empty message shows the spinner alone.
        /// </summary>
        public WaitingNotification(string message)
        {
            InitializeComponent();

            frame.BackgroundColor = Controller.Theme.ItemColor;
            indicator.Color = Controller.Theme.HLMRed;
            label.TextColor = Controller.Theme.MainTextColor;
            label.Text = message;
            label.IsVisible = !string.IsNullOrEmpty(message);
        }
    }
}
