/*
 * A popup that advertises a separate app. The constructor sizes and themes its labels from
 * Controller, links the restore label to a RestoreNotification, and sends the buy button to a
 * store entry for the current platform. Gamepad input is routed through a two-row
 * GameControllerArray: Pad moves the selection and ButtonA acts on the current element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LANTALIO.Control;
using LANTALIO.Renderer;
using PCLStorage;
using Plugin.InAppBilling;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace LANTALIO.Notifications
{
    public partial class ProNotification : PopupPage, IGameControllerArray
    {
        public GameControllerArray GameControllerArray { get; set; }
        /// <summary>
        /// Stored so the same callback can be handed on to the restore flow.
        /// </summary>
        private Action OnPurchase { get; set; }

        public ProNotification(Action onPurchase)
        {
            OnPurchase = onPurchase;

            InitializeComponent();

            // The width is a share of the screen, capped at 800. For example, a width of 1200 and
            // a ratio of 0.5 give 600, while a width of 2000 gives 1000, which is capped to 800.
            layout.WidthRequest = Math.Min(800, Convert.ToInt32(Controller.GetWidth() * Controller.GetNotificationRatio()));
            layout.BackgroundColor = Controller.Theme.ItemColor;
            lblHlm.FontSize = 25;
            lblHlm.TextColor = Controller.Theme.MainTextColor;
            lblFeature1.TextColor = Controller.Theme.MainTextColor;
            lblFeature2.TextColor = Controller.Theme.MainTextColor;
            lblFeature3.TextColor = Controller.Theme.MainTextColor;
            lblFeature4.TextColor = Controller.Theme.MainTextColor;
            lblFeature5.TextColor = Controller.Theme.MainTextColor;
            lblFeature6.TextColor = Controller.Theme.MainTextColor;
            lblFeature7.TextColor = Controller.Theme.MainTextColor;
            lblFeature8.TextColor = Controller.Theme.MainTextColor;
            lblFeature1.FontSize = Controller.Theme.BigTextSize;
            lblFeature2.FontSize = Controller.Theme.BigTextSize;
            lblFeature3.FontSize = Controller.Theme.BigTextSize;
            lblFeature4.FontSize = Controller.Theme.BigTextSize;
            lblFeature5.FontSize = Controller.Theme.BigTextSize;
            lblFeature6.FontSize = Controller.Theme.BigTextSize;
            lblFeature7.FontSize = Controller.Theme.BigTextSize;
            lblFeature8.FontSize = Controller.Theme.BigTextSize;
            
            lblRestore.TextColor = Controller.Theme.HLMRed;
            lblRestore.OnClick += async () => {
                // Passes OnPurchase along unchanged, so a successful restore can run the same
                // callback a purchase would.
                Controller.PushNotification(new RestoreNotification(OnPurchase));
            };
            btnBuy.OnClick = BtnBuy_Clicked;
            btnBuy.Text = "DOWNLOAD HLM22";
            btnBuy.FontSize = Controller.Theme.VeryBigTextSize;
            btnBuy.BackgroundColor = Controller.Theme.HLMRed;
            btnBuy.TextColor = Color.White;
            btnBuy.IsVisible = true;

            // The restore label forms the first row and the buy button the second. The buy button
            // starts active, so gamepad focus opens on it.
            GameControllerArray = new GameControllerArray();
            GameControllerArray.AddRow(new List<IGameController>{lblRestore});
            GameControllerArray.AddRow(new List<IGameController>{btnBuy});
            GameControllerArray.SetActive(btnBuy);
            stkGradient.BackgroundColor = Controller.Theme.HLMRed;
        }

        private async void BtnBuy_Clicked()
        {
            // iOS is given an App Store path and other platforms a package identifier. Both go to
            // OpenApp on the platform's IHLM service, which is resolved through DependencyService.
            if (Device.RuntimePlatform == Device.iOS)
            {
                DependencyService.Get<IHLM>().OpenApp("itunes.apple.com/app/idAPP_STORE_ID");
            }
            else
            {
                DependencyService.Get<IHLM>().OpenApp("com.example.a22");
            }
        }

        /// <summary>
        /// Returns the contents of a file in local storage, or a not-found message if it is absent.
        /// Any exception is returned as its message text instead of being thrown.
        /// </summary>
        private string GetAdMetadata()
        {
            try
            {
                var adsFile = "/ads2.txt";
                var destFile = FileSystem.Current.LocalStorage.Path + adsFile;
                string result = "File " + adsFile + " does not exists";
                if (File.Exists(destFile))
                {
                    result = "File exists, but content is empty";
                    using (var r = new StreamReader(destFile))
                    {
                        result = r.ReadToEnd();
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        public void ButtonA()
        {
            // Forwards the A press to whichever element the controller array returns.
            GameControllerArray.Get().GCButtonA();
        }

        /// <summary>
        /// Left empty, so X and the joystick have no effect on this popup.
        /// </summary>
        public void ButtonX()
        {
        }

        public void LeftJoyStick(float x, float y)
        {
        }

        /// <summary>
        /// Maps pad positions 0–3 to left, up, right and down. Any other value is ignored.
        /// </summary>
        public void Pad(int position)
        {
            if (position == 0)
            {
                GameControllerArray.Left();
            }
            else if (position == 1)
            {
                GameControllerArray.Up();
            }
            else if (position == 2)
            {
                GameControllerArray.Right();
            }
            else if (position == 3)
            {
                GameControllerArray.Down();
            }
        }
    }
}
