/*
 * Lets the user sign in, or create an account with an email, a password and a username, then
 * closes the page on success. SetMode switches the form and sets RegisterMode, which Validate and
 * Confirm read to choose which fields to check and which Controller call to make. Confirm shows a
 * waiting popup while the request runs. It uses IsRunning so that a second tap during a pending
 * request does nothing. The fields, the button and the switch label each form one game-controller
 * row, in screen order.
 */
using System;
using System.Collections.Generic;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    /// <summary>
    /// Sign in, or register a new account, for the community features. The link under the
    /// button switches between the two forms.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : HLMPage
    {
        private bool RegisterMode { get; set; }
        private bool IsRunning { get; set; }

        /// <summary>
        /// The email and password passed in prefill the form, and the page always opens in sign-in
        /// mode.
        /// </summary>
        public Login(string email, string password) : base(false)
        {
            InitializeComponent();

            tfEmail.Build("Email");
            tfUsername.Build("Username");
            tfPassword.Build("Password");
            tfPassword.SetPassword();
            tfEmail.Text = email;
            tfPassword.Text = password;

            Render();
            SetMode(false);

            // tfUsername keeps its controller row even while it is hidden in sign-in mode.
            GameControllerArray.AddRow(new List<IGameController>() { tfEmail });
            GameControllerArray.AddRow(new List<IGameController>() { tfUsername });
            GameControllerArray.AddRow(new List<IGameController>() { tfPassword });
            GameControllerArray.AddRow(new List<IGameController>() { btnConfirm });
            GameControllerArray.AddRow(new List<IGameController>() { lblSwitch });
            GameControllerArray.SetActive(0, 0);
        }

        private void SetMode(bool register)
        {
            RegisterMode = register;
            tfUsername.IsVisible = register;
            lblTitle.Text = register ? "Create an account" : "Sign in";
            lblDescription.Text = register ? "Your username is shown on the rosters you share" : "Sign in to share rosters with the community";
            btnConfirm.Text = register ? "REGISTER" : "SIGN IN";
            lblSwitch.Text = register ? "I already have an account" : "Create an account";
        }

        /// <summary>
        /// Checks only the fields the current mode shows, such as email and password when signing
        /// in. Every field is checked instead of stopping at the first empty one, so all missing
        /// fields are marked at once. SetError(false) clears any mark left from an earlier attempt.
        /// </summary>
        private bool Validate()
        {
            bool valid = true;
            foreach (var tf in RegisterMode ? new TextField[] { tfEmail, tfUsername, tfPassword } : new TextField[] { tfEmail, tfPassword })
            {
                bool empty = string.IsNullOrWhiteSpace(tf.Text);
                tf.SetError(empty);
                if (empty)
                {
                    tf.SetErrorText("Required");
                    valid = false;
                }
            }
            return valid;
        }

        private async void Confirm()
        {
            // IsRunning is set before the first await, so a tap that arrives while a request is
            // pending returns here.
            if (IsRunning || !Validate()) return;
            IsRunning = true;

            // The email and username are trimmed, but the password is used exactly as typed.
            string email = tfEmail.Text.Trim();
            string password = tfPassword.Text;

            await PopupNavigation.Instance.PushAsync(new Notifications.WaitingNotification("Please wait..."));
            if (RegisterMode)
            {
                // Registration also signs the user in and saves the account in the app config.
                int result = await Controller.CreateWithEmailPassword(email, tfUsername.Text.Trim(), password);
                await PopupNavigation.Instance.PopAsync();
                // A result of 0 means success. Any other value is reported as an email or username
                // already in use.
                if (result == 0)
                {
                    Controller.Notification("Welcome " + Controller.UserConfig.Username, NotificationType.Success);
                    Controller.Pop();
                }
                else
                {
                    Controller.Notification("Email or username already used", NotificationType.Error);
                }
            }
            else
            {
                // As with registration, 0 means success and any other value is shown as a wrong
                // email or password.
                int result = await Controller.LoginWithEmailPassword(email, password);
                if (result == 0)
                {
                    // The username is looked up while the waiting popup is still up. Email,
                    // username and password are stored in UserConfig only after a result of 0.
                    string username = await Controller.GetUsername(email);
                    await PopupNavigation.Instance.PopAsync();
                    Controller.UserConfig.Login(email, username, password);
                    Controller.Notification("Signed in", NotificationType.Success);
                    Controller.Pop();
                }
                else
                {
                    await PopupNavigation.Instance.PopAsync();
                    Controller.Notification("Wrong email or password", NotificationType.Error);
                }
            }
            IsRunning = false;
        }

        public override void SetColors()
        {
            layout.BackgroundColor = Theme.ContentColor;
            sv.BackgroundColor = Theme.ContentColor;
            lblTitle.TextColor = Theme.MainTextColor;
            lblDescription.TextColor = Theme.LightTextColor;
            lblSwitch.TextColor = Theme.HLMRed;
            btnConfirm.BackgroundColor = Theme.HLMRed;
            btnConfirm.TextColor = Color.White;
            tfEmail.SetColors();
            tfUsername.SetColors();
            tfPassword.SetColors();
        }

        public override void SetText()
        {
            Title = "Account";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
            btnConfirm.OnClick = Confirm;
            // Switching modes keeps whatever has been typed into the fields.
            lblSwitch.OnClick = () => SetMode(!RegisterMode);
        }

        public override void SetToolbar()
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Controller.SetToolbarColor(Theme.HLMRed);
        }
    }
}
