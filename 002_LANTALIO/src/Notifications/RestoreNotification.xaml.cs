/*
 * Shows a popup that restores a prior purchase in up to four on-screen step rows: an internet
 * check, a store connection, a purchase lookup and a cache check. Each row shows a spinner and
 * then a green check or a red error icon. Start runs whenever the page appears. Whenever an
 * earlier check fails, it reuses the next row as a cache check and runs that instead. Success
 * marks the app as pro with ads off and invokes the caller's callback, while failure pushes an
 * alert. The single button closes every popup and is the only entry in the game-controller grid.
 */
using LANTALIO.Control;
using LANTALIO.Enumerable;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestoreNotification : PopupPage, IGameControllerArray
    {
        /// <summary>
        /// Callback run by OnRestoreSuccess after a restore succeeds; it may be null, since it is
        /// invoked with ?.
        /// </summary>
        private Action OnPurchase { get; set; }

        /// <summary>
        /// Grid used to route controller input; the constructor fills it with a single row that
        /// holds only btnClose.
        /// </summary>
        public GameControllerArray GameControllerArray { get; set; }

        public RestoreNotification(Action onPurchase)
        {
            InitializeComponent();

            OnPurchase = onPurchase;

            // Width is the screen width times the notification ratio, capped at 800. For example,
            // 1200 × 0.5 gives 600, while 2000 × 0.5 gives 1000, which is clamped to 800.
            layout.WidthRequest = Math.Min(800, Convert.ToInt32(Controller.GetWidth() * Controller.GetNotificationRatio()));

            layout.BackgroundColor = Controller.Theme.ItemColor;

            lblRestore.FontSize = 25;
            lblRestore.TextColor = Controller.Theme.MainTextColor;

            lblStep1.TextColor = Controller.Theme.MainTextColor;
            lblStep2.TextColor = Controller.Theme.MainTextColor;
            lblStep3.TextColor = Controller.Theme.MainTextColor;
            lblStep4.TextColor = Controller.Theme.MainTextColor;

            waitStep1.Color = Controller.Theme.MainTextColor;
            waitStep2.Color = Controller.Theme.MainTextColor;
            waitStep3.Color = Controller.Theme.MainTextColor;
            waitStep4.Color = Controller.Theme.MainTextColor;

            // The button reads CANCEL while the checks run and is relabelled CLOSE on either
            // outcome; in both cases it pops every popup.
            btnClose.OnClick = BtnBuy_Clicked;
            btnClose.Text = "CANCEL";
            btnClose.FontSize = Controller.Theme.VeryBigTextSize;
            btnClose.BackgroundColor = Controller.Theme.HLMRed;
            btnClose.TextColor = Color.White;

            // With one row and one control, directional input has nowhere else to go, and ButtonA
            // always reaches btnClose.
            GameControllerArray = new GameControllerArray();
            GameControllerArray.AddRow(new List<IGameController> { btnClose });
            GameControllerArray.SetActive(btnClose);

            stkGradient.BackgroundColor = Controller.Theme.HLMRed;
        }

        /// <summary>
        /// Async void and started without being awaited from OnAppearing, so callers never see its
        /// result or its exceptions. Each branch ends in exactly one OnRestoreSuccess or
        /// OnRestoreFailed.
        /// </summary>
        private async void Start()
        {
            // All four rows start as spinners, so rows that are never resolved keep spinning.
            SetStepWaiting(frameStep1, imgStep1, waitStep1);
            SetStepWaiting(frameStep2, imgStep2, waitStep2);
            SetStepWaiting(frameStep3, imgStep3, waitStep3);
            SetStepWaiting(frameStep4, imgStep4, waitStep4);

            var hasInternet = await Controller.RestoreCheckInternet();

            // The internet result is shown only after a further 500 ms pause.
            await Task.Delay(500);

            if (hasInternet)
            {
                SetStepSuccess(frameStep1, imgStep1, waitStep1);

                // Row 2 is labelled as the store step only on the online path; the offline path
                // relabels it for the cache check.
                lblStep2.Text = "Store connection";

                var isConnected = await Controller.RestoreConnectStore();

                if (isConnected)
                {
                    SetStepSuccess(frameStep2, imgStep2, waitStep2);

                    // An exception from the purchase lookup is handled like a not-found result:
                    // row 3 fails, row 4 runs the cache check, and the exception message is added
                    // to the failure alert.
                    try
                    {
                        var itemPurchased = await Controller.RestoreItemPurchased();

                        if (itemPurchased)
                        {
                            SetStepSuccess(frameStep3, imgStep3, waitStep3);

                            OnRestoreSuccess();
                        }
                        else
                        {
                            SetStepFailure(frameStep3, imgStep3, waitStep3);

                            lblStep4.Text = "Verifying cache";

                            // Row 4 is made visible here, and only when the purchase lookup fails.
                            stkStep4.IsVisible = true;
                            var isPurchaseCached = await Controller.RestoreVerifyCache();

                            if (isPurchaseCached)
                            {
                                SetStepSuccess(frameStep4, imgStep4, waitStep4);

                                OnRestoreSuccess();
                            }
                            else
                            {
                                SetStepFailure(frameStep4, imgStep4, waitStep4);

                                OnRestoreFailed("LANTALIO Pro not found. If this is an error, contact the developer");
                            }
                        }
                    } catch(Exception e)
                    {
                        // Same fallback as the not-purchased branch above, except that the failure
                        // message also carries e.Message on a new line.
                        SetStepFailure(frameStep3, imgStep3, waitStep3);

                        lblStep4.Text = "Verifying cache";

                        stkStep4.IsVisible = true;
                        var isPurchaseCached = await Controller.RestoreVerifyCache();

                        if (isPurchaseCached)
                        {
                            SetStepSuccess(frameStep4, imgStep4, waitStep4);

                            OnRestoreSuccess();
                        }
                        else
                        {
                            SetStepFailure(frameStep4, imgStep4, waitStep4);

                            OnRestoreFailed("LANTALIO Pro not found. If this is an error, contact the developer" + Environment.NewLine + e.Message);
                        }
                    }
                }
                else
                {
                    SetStepFailure(frameStep2, imgStep2, waitStep2);

                    // When the store connection fails, row 3 is reused for the cache check, and
                    // row 4 is left untouched.
                    lblStep3.Text = "Verifying cache";

                    var isPurchaseCached = await Controller.RestoreVerifyCache();

                    if (isPurchaseCached)
                    {
                        SetStepSuccess(frameStep3, imgStep3, waitStep3);

                        OnRestoreSuccess();
                    }
                    else
                    {
                        SetStepFailure(frameStep3, imgStep3, waitStep3);

                        OnRestoreFailed("LANTALIO pro not found. If this is an error, contact the developer");
                    }
                }
            }
            else
            {
                SetStepFailure(frameStep1, imgStep1, waitStep1);

                lblStep2.Text = "Verifying cache";

                // Offline, row 3 is hidden and row 2 is reused for the cache check, so only two
                // rows show results.
                stkStep3.IsVisible = false;
                var isPurchaseCached = await Controller.RestoreVerifyCache();

                if (isPurchaseCached)
                {
                    SetStepSuccess(frameStep2, imgStep2, waitStep2);

                    OnRestoreSuccess();
                }
                else
                {
                    SetStepFailure(frameStep2, imgStep2, waitStep2);

                    OnRestoreFailed("LANTALIO pro not found. If this is an error, contact the developer");
                }
            }

            // Runs after whichever branch finished, provided no exception escaped the cache
            // checks.
            await Controller.RestoreDisconnect();
        }

        /// <summary>
        /// Shows a success notification, switches the button to CLOSE, sets Pro to true and Ads to
        /// false, and then runs the callback.
        /// </summary>
        private void OnRestoreSuccess()
        {
            Controller.Notification("LANTALIO restored", NotificationType.Success);

            btnClose.Text = "CLOSE";

            Controller.App.Pro = true;
            Controller.App.Ads = false;

            OnPurchase?.Invoke();
        }

        private void OnRestoreFailed(string message)
        {
            btnClose.Text = "CLOSE";

            // Empty label and flag lists are passed to the button factory for the failure alert.
            var btns = LayoutFactory.GetButtons(new List<string> { }, new List<bool> { });
            Controller.PushNotification(new Alert(null, "Restore failed", message, btns, false, true));
        }

        /// <summary>
        /// Wired to btnClose in the constructor; it pops every popup on the navigation stack, not
        /// only this one.
        /// </summary>
        private async void BtnBuy_Clicked()
        {
            await PopupNavigation.Instance.PopAllAsync();
        }

        /// <summary>
        /// Hides the result frame and shows the spinner; the image is left unchanged.
        /// </summary>
        private void SetStepWaiting(Frame frameStep, Image imageStep, ActivityIndicator waitStep)
        {
            frameStep.IsVisible = false;
            waitStep.IsVisible = true;
        }

        /// <summary>
        /// Shows the frame in green (92, 188, 110) with the check icon and hides the spinner.
        /// </summary>
        private void SetStepSuccess(Frame frameStep, Image imageStep, ActivityIndicator waitStep)
        {
            frameStep.IsVisible = true;
            waitStep.IsVisible = false;

            imageStep.Source = Controller.GetFile("iccheck2x.png");
            frameStep.BackgroundColor = Color.FromRgb(92, 188, 110);
        }

        /// <summary>
        /// Shows the frame in red (209, 54, 54) with the error icon and hides the spinner.
        /// </summary>
        private void SetStepFailure(Frame frameStep, Image imageStep, ActivityIndicator waitStep)
        {
            frameStep.IsVisible = true;
            waitStep.IsVisible = false;

            imageStep.Source = Controller.GetFile("icerror2x.png");
            frameStep.BackgroundColor = Color.FromRgb(209, 54, 54);
        }

        /// <summary>
        /// Hides both the frame and the spinner, leaving the row blank.
        /// </summary>
        private void SetStepInactive(Frame frameStep, Image imageStep, ActivityIndicator waitStep)
        {
            frameStep.IsVisible = false;
            waitStep.IsVisible = false;
        }

        //GAMECONTROLLER

        public void ButtonA()
        {
            // Forwards the press to the grid's current control, which here is btnClose.
            GameControllerArray.Get().GCButtonA();
        }

        public void ButtonX()
        {

        }

        public void LeftJoyStick(float x, float y)
        {

        }

        /// <summary>
        /// Maps 0 to left, 1 to up, 2 to right and 3 to down; any other value is ignored.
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

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Restarts the whole sequence each time the page appears; Start is not awaited.
            Start();
        }
    }
}
