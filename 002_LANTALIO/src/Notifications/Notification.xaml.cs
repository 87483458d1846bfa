/*
 * Shows a short popup notification with an icon, a coloured backdrop behind the icon and a
 * message, using the Rg.Plugins.Popup navigation stack. Either constructor applies the theme's
 * text and item colours, stores the message and makes a tap on the layout remove the page. It then
 * fills the icon and label through a Build overload. One overload picks the icon and colour from
 * the notification type, and the other takes a colour and image source from the caller. When the
 * page appears, it waits two seconds and removes itself.
 */
using LANTALIO.Control;
using LANTALIO.Enumerable;
using Hockey_Legacy_2.Enumerable;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace LANTALIO.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Notification : Rg.Plugins.Popup.Pages.PopupPage
    {
        #region Properties

        public string Message { get; set; }

        public string BackgroundColor { get; set; }

        public NotificationType Type { get; set; }

        #endregion Properties

        #region Construction

        public Notification()
        {
            InitializeComponent();
        }

        public Notification(string message, NotificationType type)
        {
            InitializeComponent();

            // Theme colours are read from Controller once, at construction, so a later theme
            // change does not restyle a notification that is already open.
            label.TextColor = Controller.Theme.MainTextColor;
            layout.BackgroundColor = Controller.Theme.ItemColor;

            Message = message;
            Type = type;

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (s, e) =>
            {
                await PopupNavigation.RemovePageAsync(this);
            };
            layout.GestureRecognizers.Add(tapGestureRecognizer);

            // HidePopup's catch path later sets this back to false.
            InputTransparent = true;

            Build();
        }

        public Notification(string message, Color color, string source)
        {
            InitializeComponent();

            label.TextColor = Controller.Theme.MainTextColor;
            layout.BackgroundColor = Controller.Theme.ItemColor;

            Message = message;

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (s, e) =>
            {
                await PopupNavigation.RemovePageAsync(this);
            };
            layout.GestureRecognizers.Add(tapGestureRecognizer);

            InputTransparent = true;

            // Type is left at its default on this path, because the Build overload called here
            // never reads it.
            Build(color, source);
        }

        #endregion Construction

        #region Private Method

        private async void Build(Color color, string source)
        {
            img.Source = source;

            
            imgBackground.BackgroundColor = color;

            label.Text = Message;

            await Task.Delay(500);
        }

        private async void Build()
        {
            // Only Success and Warning are matched, so every other type value falls through to the
            // error icon and red backdrop.
            if (Type == NotificationType.Success)
            {
                img.Source = Controller.GetFile("iccheck2x.png");
                imgBackground.BackgroundColor = Color.FromRgb(92, 188, 110);
            }
            else if (Type == NotificationType.Warning)
            {
                img.Source = Controller.GetFile("icwarning2x.png");
                imgBackground.BackgroundColor = Controller.GetColor(Motivation.Null);
            }
            else
            {
                img.Source = Controller.GetFile("icerror2x.png");
                imgBackground.BackgroundColor = Color.FromRgb(209, 54, 54);
            }

            label.Text = Message;

            await Task.Delay(500);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // HidePopup is async void, so OnAppearing returns at once and the removal runs about
            // two seconds later without being awaited.
            HidePopup();
        }

        private async void HidePopup()
        {
            await Task.Delay(2000);
            try
            {
                // If removal throws, the exception is swallowed and InputTransparent is turned off
                // so the page accepts input again.
                await PopupNavigation.RemovePageAsync(this);
            }
            catch (Exception)
            {
                InputTransparent = false;
                return;
            }
        }

        #endregion Private Method
    }
}
