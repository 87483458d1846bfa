/*
 * Shows the app's About page: version and user id labels, plus themed buttons that send an email,
 * upload the career save with a message, open the privacy policy and show a credits list. Tapping
 * the version label exactly ten times opens a popup whose text is written to SecureStorage under
 * "email". In developer mode a debug frame is filled with league statistics and dropdowns that
 * simulate the league or a separate Sandbox forward, and the panel is rebuilt after each run.
 * Game-controller input is wired up last: the left stick scrolls the page and the three main
 * buttons form navigation rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Control;
using Xamarin.Essentials;
using LANTALIO.Visual;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using HLMCore.Model;

namespace LANTALIO.View
{
    using Config = Hockey_Legacy_2.Model.Config;
    using Alert = LANTALIO.Notifications.Alert;
    public partial class About : HLMPage
    {
        /// <summary>
        /// Counts taps on the version label; the popup opens only when the count equals 10, and the
        /// counter is not reset here, so further taps do nothing.
        /// </summary>
        private int TapCount { get; set; }
        /// <summary>
        /// Set only in developer mode; the debug builders read Sandbox.Goalies and Sandbox.Year, so
        /// Debug must not run before this is assigned.
        /// </summary>
        private Sandbox Sandbox { get; set; }

        public About() : base(true)
        {
            // Must run first: xLayout, lblVersion, the buttons and the other named elements come
            // from the XAML and are null until it runs.
            InitializeComponent();
            Render();

            Controller.App.SetContentWidth(xLayout, 500);

            TapCount = 0;
            // Shows the installed version and build number from Xamarin.Essentials, formatted as
            // "Version X (B)".
            lblVersion.Text = "Version " + VersionTracking.CurrentVersion + " (" + VersionTracking.CurrentBuild + ")";
            lblVersion.TextColor = Controller.Theme.MainTextColor;
            lblUserId.Text = Controller.App.UserId;
            lblUserId.TextColor = Controller.Theme.LightTextColor;

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                TapCount++;

                // Equality rather than >= means the popup opens once, on the tenth tap only.
                if (TapCount == 10)
                {
                    var content = new StackLayout() { Orientation = StackOrientation.Vertical };
                    content.Padding = 20;

                    var tf = new TextField();
                    tf.Build("");

                    var confirm = new CustomButton();
                    confirm.BackgroundColor = Controller.GetPrimaryColor(UserTeam);
                    confirm.TextColor = Controller.GetTextColor(confirm.BackgroundColor);
                    confirm.Text = "CANCEL";
                    confirm.OnClick = async () =>
                    {
                        try
                        {
                            // SecureStorage can throw on some platforms; the empty catch ignores
                            // the failure, and the popup still closes below.
                            await SecureStorage.SetAsync("email", tf.Text);
                        }
                        catch (Exception)
                        {
                        }
                        // Not awaited, so the handler returns while the close animation runs.
                        PopupNavigation.Instance.PopAsync(true);
                    };
                    confirm.Build();

                    content.Children.Add(tf);
                    content.Children.Add(confirm);
                    var alert = new Alert(content);
                    alert.SetDismissable(true);
                    // Pushed without await; the constructor's handler finishes immediately.
                    PopupNavigation.Instance.PushAsync(alert, true);
                }
            };

            lblVersion.GestureRecognizers.Add(tapGestureRecognizer);

            btnContact.Text = "CONTACT";
            // Each button takes the primary colour of the user's team, and its text colour is
            // derived from that background.
            btnContact.BackgroundColor = Controller.GetPrimaryColor(UserTeam);
            btnContact.TextColor = Controller.GetTextColor(btnContact.BackgroundColor);
            btnContact.OnClick = BtnContact_Clicked;
            btnContact.Build();

            btnSendCareer.Text = "SEND CAREER";
            btnSendCareer.BackgroundColor = Controller.GetPrimaryColor(UserTeam);
            btnSendCareer.TextColor = Controller.GetTextColor(btnSendCareer.BackgroundColor);
            btnSendCareer.OnClick = BtnSendCareer_Clicked;
            btnSendCareer.Build();

            btnPrivacyPolicy.Text = "CLICK HERE";
            btnPrivacyPolicy.BackgroundColor = Controller.GetPrimaryColor(UserTeam);
            btnPrivacyPolicy.TextColor = Controller.GetTextColor(btnPrivacyPolicy.BackgroundColor);
            btnPrivacyPolicy.OnClick = BtnPrivacyPolicy_Clicked;
            btnPrivacyPolicy.Build();

            btnCredits.Text = "VIEW CREDITS";
            btnCredits.BackgroundColor = Controller.GetPrimaryColor(UserTeam);
            btnCredits.TextColor = Controller.GetTextColor(btnPrivacyPolicy.BackgroundColor);
            btnCredits.OnClick = BtnCredits_Clicked;
            btnCredits.Build();

            // Only in developer mode is the Sandbox built and the hidden debug frame filled.
            if (Controller.App.DevMode)
            {
                Sandbox = new Sandbox();
                // Both lists are passed in before Debug, which counts goalies and reads the year
                // from the Sandbox.
                Sandbox.SetGoalies(League.GoalieList);
                Sandbox.SetSkaters(League.SkaterList);
                Debug();
            }

            // Gives the controller helper the scroll view; vertical stick movement is forwarded to
            // LayoutFactory to scroll xLayout inside it.
            GameControllerArray.ScrollView = sv;
            LeftThumbStick = (x, y) =>
            {
                LayoutFactory.ScrollViewScroll(sv, xLayout, y);
            };
            // Each AddRow call makes a row holding one button, so up and down move between
            // Contact, Send Career and Privacy Policy; Contact starts selected.
            GameControllerArray.AddRow(new List<IGameController>() { btnContact });
            GameControllerArray.AddRow(new List<IGameController>() { btnSendCareer });
            GameControllerArray.AddRow(new List<IGameController>() { btnPrivacyPolicy });
            GameControllerArray.SetActive(btnContact);
        }

        private void BtnSendRoster_Clicked()
        {
            Controller.App.UploadRoster();
        }

        private async void BtnCredits_Clicked()
        {
            // A waiting notification covers the await on GetCredits; the PopAsync further down
            // removes the top popup before the credits page is pushed.
            await Controller.PushNotification(new WaitingNotification(""));

            var scrollView = new ScrollView() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            var content = new StackLayout() { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 16 };

            var labelPatreon = new Label() { Text = "Patreon", FontAttributes = FontAttributes.Bold, FontSize = 25, TextColor = Controller.Theme.MainTextColor };
            content.Children.Add(labelPatreon);
            // Every string from the IHLM dependency service becomes its own label under the bold
            // heading, in the order returned.
            foreach (var item in await DependencyService.Get<IHLM>().GetCredits())
            {
                var label = new Label() { Text = item, FontSize = 15, TextColor = Controller.Theme.MainTextColor };
                content.Children.Add(label);
            }

            scrollView.Content = content;

            // The scroll view is wrapped in a GenericView titled "Credits" and pushed as a normal
            // page, not as a popup.
            var generic = new GenericView("Credits", scrollView);
            await PopupNavigation.Instance.PopAsync(true);
            Controller.Push(generic, true);
        }

        private void BtnPrivacyPolicy_Clicked()
        {
            // Hands the privacy-policy address to the platform, which opens it outside the app.
            Device.OpenUri(new Uri("https://www.game-site.example/privacy-policy"));
        }

        private void BtnSendCareer_Clicked()
        {
            // Builds a popup with a prompt, a text field and a SEND button that uploads the save
            // file with the typed message.
            var content = new StackLayout() { Orientation = StackOrientation.Vertical };
            content.Padding = 20;
            content.BackgroundColor = Controller.Theme.ItemColor;

            var titleOne = new Label();
            titleOne.FontAttributes = FontAttributes.Bold;
            titleOne.FontSize = 18;
            titleOne.Text = "What's your issue?";
            titleOne.TextColor = Controller.Theme.MainTextColor;
            var tf = new TextField();
            tf.Build("");

            var save = new CustomButton();
            save.BackgroundColor = Controller.GetPrimaryColor(UserTeam);
            save.TextColor = Color.White;
            save.Text = "SEND";
            save.OnClick = async () =>
            {
                // An empty or null message marks the field with a "Required" error and leaves the
                // popup open, so nothing is uploaded.
                if (tf.Text == null || tf.Text == "")
                {
                    tf.SetError(true);
                    tf.SetErrorText("Required");
                }
                else
                {
                    // The popup is closed before the upload starts; neither call is awaited.
                    PopupNavigation.Instance.PopAsync(true);
                    // Sends the league's save file with the message as the second argument and an
                    // empty third argument.
                    Controller.App.Upload(League.SaveFile, tf.Text == null ? "" : tf.Text, "");
                }

            };
            save.Build();

            content.Children.Add(titleOne);
            content.Children.Add(tf);
            content.Children.Add(save);
            var alert = new Alert(content);
            alert.SetDismissable(true);
            PopupNavigation.Instance.PushAsync(alert, true);
        }

        private void BtnContact_Clicked()
        {
            var email = "contact@game-site.example";
            // A mailto URI makes the platform open its mail client with the address filled in.
            Device.OpenUri(new Uri("mailto:" + email));
        }

        /// <summary>
        /// Repaints the frames and their labels from the current Theme; frameFive is the debug
        /// frame and lblDebug is its label.
        /// </summary>
        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ContentColor;
            sv.BackgroundColor = Theme.ContentColor;

            frameOne.BackgroundColor = Theme.ItemColor;
            frameOne.BorderColor = Theme.SeparatorColor;
            lblOne.TextColor = Theme.MainTextColor;

            frameTwo.BackgroundColor = Theme.ItemColor;
            frameTwo.BorderColor = Theme.SeparatorColor;
            lblTwo.TextColor = Theme.MainTextColor;

            frameThree.BackgroundColor = Theme.ItemColor;
            frameThree.BorderColor = Theme.SeparatorColor;
            lblThree.TextColor = Theme.MainTextColor;

            frameFour.BackgroundColor = Theme.ItemColor;
            frameFour.BorderColor = Theme.SeparatorColor;
            lblFour.TextColor = Theme.MainTextColor;

            frameSix.BackgroundColor = Theme.ItemColor;
            frameSix.BorderColor = Theme.SeparatorColor;
            lblSix.TextColor = Theme.MainTextColor;

            frameFive.BackgroundColor = Theme.ItemColor;
            frameFive.BorderColor = Theme.SeparatorColor;
            lblDebug.TextColor = Theme.MainTextColor;
        }

        public override void SetText()
        {
            // The title is stored on the page and passed to the Controller, which displays it.
            Title = "About";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
        }

        public override void SetToolbar()
        {
        }

        #region DEBUG

        /// <summary>
        /// Clearing debugLayout first lets Debug be called again after each simulation without
        /// duplicating the actions and statistics beneath it.
        /// </summary>
        private void Debug()
        {
            frameFive.IsVisible = true;
            debugLayout.Children.Clear();
            SetCareerSimulation();
            SetLeagueInformation();
        }

        private void SetLeagueInformation()
        {
            // Block acts as a section header here; the later Blocks have no text and serve as
            // separators.
            var hr = new Block();
            hr.Text = "League Informations";
            hr.SetColors(Theme.ItemColor, Theme.MainTextColor);
            debugLayout.Children.Add(hr);

            // Four overall buckets: 78–81, 82–84, 85–87 and 88+; a goalie rated 84 falls in the
            // second bucket, and goalies under 78 are left out entirely.
            int[] goaliesOverall = { League.GoalieList.Count(x => x.Overall >= 78 && x.Overall < 82), League.GoalieList.Count(x => x.Overall >= 82 && x.Overall < 85), League.GoalieList.Count(x => x.Overall >= 85 && x.Overall < 88), League.GoalieList.Count(x => x.Overall >= 88) };

            var goalies = new Label();
            goalies.Text = "Goalie overall distribution [71, 33, 19, 13, 6, 0]";
            goalies.FontAttributes = FontAttributes.Bold;
            goalies.TextColor = Theme.MainTextColor;
            var goaliesValue = new Label();
            // TOTAL counts goalies at 78 or above, so it always equals the sum of the four buckets
            // shown after it.
            goaliesValue.Text = "[TOTAL]: " + League.GoalieList.Count(x => x.Overall >= 78).ToString() + " [78-81]: " + goaliesOverall[0].ToString() + " [82-84]: " + goaliesOverall[1].ToString() + " [85-87]: " + goaliesOverall[2].ToString() + " [88-99]: " + goaliesOverall[3].ToString();
            goaliesValue.TextColor = Theme.MainTextColor;
            goaliesValue.FontSize = 13;

            debugLayout.Children.Add(goalies);
            debugLayout.Children.Add(goaliesValue);

            // Same buckets as above, applied to the Sandbox goalies so the two distributions can
            // be compared.
            int[] goaliesOverallSB = { Sandbox.Goalies.Count(x => x.Overall >= 78 && x.Overall < 82), Sandbox.Goalies.Count(x => x.Overall >= 82 && x.Overall < 85), Sandbox.Goalies.Count(x => x.Overall >= 85 && x.Overall < 88), Sandbox.Goalies.Count(x => x.Overall >= 88) };

            var goaliesSB = new Label();
            goaliesSB.Text = "Goalie overall distribution SB";
            goaliesSB.FontAttributes = FontAttributes.Bold;
            goaliesSB.TextColor = Theme.MainTextColor;
            var goaliesValueSB = new Label();
            goaliesValueSB.Text = "[TOTAL]: " + Sandbox.Goalies.Count(x => x.Overall >= 78).ToString() + " [78-81]: " + goaliesOverallSB[0].ToString() + " [82-84]: " + goaliesOverallSB[1].ToString() + " [85-87]: " + goaliesOverallSB[2].ToString() + " [88-99]: " + goaliesOverallSB[3].ToString();
            goaliesValueSB.TextColor = Theme.MainTextColor;
            goaliesValueSB.FontSize = 13;

            debugLayout.Children.Add(goaliesSB);
            debugLayout.Children.Add(goaliesValueSB);

            hr = new Block();
            hr.SetColors(Theme.ItemColor, Theme.MainTextColor);
            debugLayout.Children.Add(hr);

            // Only skaters with a major-league regular-season line for the current year are
            // counted; goals fall into six disjoint bands: 30+, 20–29, 15–19, 10–14, 5–9 and under
            // 5.
            int[] scorers = { League.SkaterList.Where(x => x.GetThisYearStats(StatType.Season, LeagueId.Major) != null).Count(x => x.GetThisYearStats(StatType.Season, LeagueId.Major).Goal >= 30), League.SkaterList.Where(x => x.GetThisYearStats(StatType.Season, LeagueId.Major) != null).Count(x => x.GetThisYearStats(StatType.Season, LeagueId.Major).Goal >= 20 && x.GetThisYearStats(StatType.Season, LeagueId.Major).Goal < 30), League.SkaterList.Where(x => x.GetThisYearStats(StatType.Season, LeagueId.Major) != null).Count(x => x.GetThisYearStats(StatType.Season, LeagueId.Major).Goal >= 15 && x.GetThisYearStats(StatType.Season, LeagueId.Major).Goal < 20), League.SkaterList.Where(x => x.GetThisYearStats(StatType.Season, LeagueId.Major) != null).Count(x => x.GetThisYearStats(StatType.Season, LeagueId.Major).Goal >= 10 && x.GetThisYearStats(StatType.Season, LeagueId.Major).Goal < 15), League.SkaterList.Where(x => x.GetThisYearStats(StatType.Season, LeagueId.Major) != null).Count(x => x.GetThisYearStats(StatType.Season, LeagueId.Major).Goal >= 5 && x.GetThisYearStats(StatType.Season, LeagueId.Major).Goal < 10), League.SkaterList.Where(x => x.GetThisYearStats(StatType.Season, LeagueId.Major) != null).Count(x => x.GetThisYearStats(StatType.Season, LeagueId.Major).Goal < 5) };

            // The "+" labels are not cumulative: a skater with 17 goals is counted only under
            // [15+], not under [10+] or [5+].
            var detailScorerOver = new Label() { Text = "[30+]: " + scorers[0].ToString() + " [20+]: " + scorers[1].ToString() + " [15+]: " + scorers[2].ToString() + " [10+]: " + scorers[3].ToString() + " [5+]: " + scorers[4].ToString() + " [0+]: " + scorers[5].ToString(), TextColor = Theme.MainTextColor, FontSize = 13 };
            debugLayout.Children.Add(detailScorerOver);

            hr = new Block();
            hr.SetColors(Theme.ItemColor, Theme.MainTextColor);
            debugLayout.Children.Add(hr);
        }

        private void SetCareerSimulation()
        {
            var hr = new Block();
            hr.Text = "Actions";
            hr.SetColors(Theme.ItemColor, Theme.MainTextColor);
            debugLayout.Children.Add(hr);

            var years = new List<string>();
            // Offers the 49 years from League.Year + 1 through League.Year + 49.
            for (int i = League.Year + 1; i < (League.Year + 50); i++)
            {
                years.Add(i.ToString());
            }

            // Runs a league simulation for the chosen year with automatic free-agent signing and
            // no autosave, then restores the settings and rebuilds the panel.
            var yearFour = new DropDown(years, async (object o) =>
            {
                // Copies the current settings so that the overrides below last only for this run.
                var config = new Config(League.GameConfig);
                League.GameConfig.AutoSignOwnFreeAgent = true;
                League.GameConfig.AutoSignFreeAgent = true;
                League.GameConfig.AutoSave = false;
                // The first element of the callback data is read as an int and one is added; if it
                // is the zero-based position, picking League.Year + 1 gives y = 1.
                var y = (int)((object[])o)[0] + 1;
                var content = new StackLayout() { Orientation = StackOrientation.Vertical };
                content.Padding = 20;
                content.BackgroundColor = Controller.Theme.ItemColor;

                var titleActions = new Label();
                titleActions.FontAttributes = FontAttributes.Bold;
                titleActions.FontSize = 18;
                titleActions.Text = "Simulating...";
                titleActions.TextColor = Controller.Theme.MainTextColor;

                content.Children.Add(titleActions);

                await PopupNavigation.Instance.PushAsync(new WaitingNotification("Simulating"), true);
                // League.Sim is called y times, each time with the ID one past the last entry in
                // DayList, so each call moves on from where the previous one stopped.
                for (int i = 0; i < y; i++) { League.Sim(League.DayList.Last().ID + 1); }
                // Puts back the settings copied before the run.
                League.GameConfig = config;
                // Rebuilding refreshes the statistics and recreates both dropdowns with year lists
                // that start after the new current year.
                Debug();
                PopupNavigation.Instance.PopAsync();
            });
            yearFour.SetTitle("Simulate to");
            yearFour.Build();
            yearFour.SelectedIndex = 0;
            debugLayout.Children.Add(yearFour);

            var years2 = new List<string>();
            // Built the same way as the league list, but counted from the Sandbox's own year.
            for (int i = Sandbox.Year + 1; i < (Sandbox.Year + 50); i++)
            {
                years2.Add(i.ToString());
            }

            var yearFour2 = new DropDown(years2, async (object o) =>
            {
                var y = (int)((object[])o)[0] + 1;
                await PopupNavigation.Instance.PushAsync(new WaitingNotification("Simulating"), true);
                // The Sandbox runs its own simulation, leaving the League and its settings
                // untouched.
                Sandbox.SimYear(y);
                Debug();
                PopupNavigation.Instance.PopAsync();
            });
            yearFour2.SetTitle("Simulate to (sandbox)");
            yearFour2.Build();
            yearFour2.SelectedIndex = 0;
            debugLayout.Children.Add(yearFour2);

            hr = new Block();
            hr.SetColors(Theme.ItemColor, Theme.MainTextColor);
            debugLayout.Children.Add(hr);
        }
        #endregion
    }
}
