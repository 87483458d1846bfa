/*
 * The main menu page builds two parallel sets of menu tiles, one in the horizontal grids and one
 * in the vertical grids, choosing phone or tablet grids by device idiom. Each set is tied to its
 * own GameControllerArray over the shared scroll view `sv`. Whichever array was built last becomes
 * the current one, and the constructor then activates position (0,0) on it. Tiles push new pages
 * through Controller, open the Pro popup, or open Feedback and Social alert popups whose buttons
 * close the popup and then open an external link. A tappable announcement banner opens a store
 * listing through a platform service.
 */
using LANTALIO.Control;
using LANTALIO.Notifications;
using Hockey_Legacy_2.Model;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alert = LANTALIO.Notifications.Alert;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenu : ContentPage, IGameControllerArray
    {
        /// <summary>
        /// Horizontal and vertical arrays are kept apart so each layout has its own selection
        /// state; GameControllerArray points at whichever of the two was created most recently.
        /// </summary>
        public GameControllerArray HorizontalGameControllerArray { get; set; }
        public GameControllerArray VerticalGameControllerArray { get; set; }
        public GameControllerArray GameControllerArray { get; set; }
        /// <summary>
        /// Set from the optional constructor argument, so it may be null.
        /// </summary>
        Action OnAppearingAction { get; set; }
        bool Appeared { get; set; }

        /// <summary>
        /// `onAppearing` defaults to null when the page is built without a callback.
        /// </summary>
        public MainMenu(Action onAppearing = null)
        {

            InitializeComponent();
            // Constructor is async void and is not awaited, but everything before its first await
            // runs synchronously. Both layouts and both arrays therefore already exist when the
            // next line runs, while CheckNewVersion may finish after this constructor returns.
            Constructor();
            // At this point GameControllerArray is the vertical array, because SetVertical runs
            // after SetHorizontal inside Constructor.
            GameControllerArray.SetActive(0, 0);
            OnAppearingAction = onAppearing;

            SetAnnoucement();
        }
        /// <summary>
        /// Shows the banner in the theme blue and caps the image width at 640. For example, an app
        /// width of 400 gives 400, and a width of 1024 gives 640.
        /// </summary>
        void SetAnnoucement()
        {
            anoucementStack.IsVisible = true;
            anoucementStack.BackgroundColor = Controller.Theme.HLMBlue;
            imgAnnoucement.Source = "hlm22featurereveal.png";
            imgAnnoucement.WidthRequest = Math.Min(640, Controller.App.GetWidth());
            TapGestureRecognizer tgr = new TapGestureRecognizer();
            // The store identifier is chosen by runtime platform on each tap, and IHLM is resolved
            // through DependencyService at that moment rather than when the handler is set up.
            tgr.Tapped += (s, e) =>
            {
                if(Device.RuntimePlatform == Device.iOS)
                {
                    DependencyService.Get<IHLM>().OpenApp("itunes.apple.com/app/idYOUR_APP_STORE_ID");
                }
                else
                {
                    DependencyService.Get<IHLM>().OpenApp("YOUR_ANDROID_PACKAGE_NAME");
                }
            };
            // Each call adds another recognizer, so this method relies on being called only once,
            // from the constructor.
            anoucementStack.GestureRecognizers.Add(tgr);
        }
        async void Constructor()
        {
            Title = "LANTALIO";
            // Clears the shared user team whenever the menu is built.
            Controller.UserTeam = null;
            sv.BackgroundColor = Color.Black;
            SetHorizontal();
            SetVertical();
            // Awaited last so that the synchronous layout work above is finished before any await
            // yields control.
            await CheckNewVersion();
        }

        /// <summary>
        /// Creates a fresh array bound to `sv` and makes it current, so the tiles added in
        /// SetHorizontal belong to the array that its final SetActive call targets.
        /// </summary>
        void SetHorizontalGameController()
        {
            HorizontalGameControllerArray = new GameControllerArray();
            HorizontalGameControllerArray.ScrollView = sv;

            GameControllerArray = HorizontalGameControllerArray;
        }
        /// <summary>
        /// Same as the horizontal version; because it runs second, the vertical array ends up as
        /// the current GameControllerArray.
        /// </summary>
        void SetVerticalGameController()
        {
            VerticalGameControllerArray = new GameControllerArray();
            VerticalGameControllerArray.ScrollView = sv;

            GameControllerArray = VerticalGameControllerArray;
        }
        /// <summary>
        /// On phones the tablet grid is hidden and eight rows each get one tile through AddDouble.
        /// On tablets AddSingles pairs two tiles in one row (New Career with Load Career, Settings
        /// with Feedback) and the remaining tiles use AddDouble. Phone order puts Feedback before
        /// Settings, while tablet order reverses them.
        /// </summary>
        void SetHorizontal()
        {
            SetHorizontalGameController();
            if (Device.Idiom == TargetIdiom.Phone)
            {
                gridHorizontalTablet.IsVisible = false;
                gridHorizontalPhone.IsVisible = true;
                AddDouble(rowOneOnePhone, SetMenuItem("New Career", "Classic, expansion or fantasy!", () => Controller.Push(new ModeSelection()), ""));
                AddDouble(rowOneTwoPhone, SetMenuItem("Load Career", "Play your latest career", () => Controller.Push(new LoadCareer()), ""));
                AddDouble(rowOneThreePhone, SetMenuItem("Challenges", "31 teams, 31 challenges", () => Controller.Push(new ChallengeMenu()), ""));
                AddDouble(rowOneFourPhone, SetMenuItem("Roster", "Create your own hockey universe", () => Controller.Push(new RosterMenu(HideRosterBanner)), ""));
                // The Pro tile's caption and last argument depend on Pro status: Pro users see
                // "Thank you!" with an empty string, and others see "Unlock more features" with
                // the app's price string.
                if (Controller.App.Pro)
                {
                    // The close callback checks Pro again, so SetMainMenu is called only if Pro is
                    // true when the popup calls back. This lets a purchase made in the popup
                    // rebuild the menu with the Pro caption.
                    AddDouble(rowTwoOnePhone, SetMenuItem("Pro", "Thank you!", async () => await PopupNavigation.Instance.PushAsync(new ProNotification(() =>
                    {
                        if (Controller.App.Pro)
                        {
                            Controller.App.SetMainMenu();
                        }
                    })), ""));
                }
                else
                {
                    AddDouble(rowTwoOnePhone, SetMenuItem("Pro", "Unlock more features", async () => await PopupNavigation.Instance.PushAsync(new ProNotification(() =>
                    {
                        if (Controller.App.Pro)
                        {
                            Controller.App.SetMainMenu();
                        }
                    })), Controller.App.PriceString));
                }
                AddDouble(rowTwoTwoPhone, SetMenuItem("Feedback", "Let us know", Feedback, ""));
                AddDouble(rowTwoThreePhone, SetMenuItem("Settings", "General settings", () => Controller.Push(new Settings(true), true), ""));
                AddDouble(rowTwoFourPhone, SetMenuItem("Social", "Reddit, Instagram, Twitter", Social, ""));
            }
            else
            {
                gridHorizontalPhone.IsVisible = false;
                gridHorizontalTablet.IsVisible = true;

                // Two tiles share one tablet row here, so this row holds two selectable items
                // instead of one.
                AddSingles(rowOneOne,
                    SetMenuItem("New Career", "Classic, expansion or fantasy!", () => Controller.Push(new ModeSelection()), ""),
                    SetMenuItem("Load Career", "Play your latest career", () => Controller.Push(new LoadCareer()), "")
                );
                AddDouble(rowOneTwo, SetMenuItem("Challenges", "31 teams, 31 challenges", () => Controller.Push(new ChallengeMenu()), ""));
                AddDouble(rowTwoOne, SetMenuItem("Roster", "Create your own hockey universe", () => Controller.Push(new RosterMenu(HideRosterBanner)), ""));
                if (Controller.App.Pro)
                {
                    AddDouble(rowTwoTwo, SetMenuItem("Pro", "Thank you!",  async () => await PopupNavigation.Instance.PushAsync(new ProNotification(() =>
                        {
                            if (Controller.App.Pro)
                            {
                                Controller.App.SetMainMenu();
                            }
                        })), ""));
                }
                else
                {
                    AddDouble(rowTwoTwo, SetMenuItem("Pro", "Unlock more features",  async () => await PopupNavigation.Instance.PushAsync(new ProNotification(() =>
                        {
                            if (Controller.App.Pro)
                            {
                                Controller.App.SetMainMenu();
                            }
                        })), Controller.App.PriceString));
                }
                AddSingles(rowThreeOne,
                    SetMenuItem("Settings", "General settings", () => Controller.Push(new Settings(true), true), ""),
                    SetMenuItem("Feedback", "Let us know", Feedback, "")
                );
                AddDouble(rowThreeTwo, SetMenuItem("Social", "Reddit, Instagram, Twitter", Social, ""));

            }

            // Activates the first cell of the horizontal array right after its tiles are added.
            GameControllerArray.SetActive(0, 0);
        }
        /// <summary>
        /// Mirrors SetHorizontal for the vertical grids, but both idioms place one tile per row
        /// control with AddDouble, and the phone and tablet variants use separate row names with
        /// the same tile order.
        /// </summary>
        void SetVertical()
        {
            SetVerticalGameController();
            if (Device.Idiom == TargetIdiom.Phone)
            {
                gridVerticalTablet.IsVisible = false;
                gridVerticalPhone.IsVisible = true;
                AddDouble(rowOneOnePhoneVert, SetMenuItem("New Career", "Classic, expansion or fantasy!", () => Controller.Push(new ModeSelection()), ""));
                AddDouble(rowOneTwoPhoneVert, SetMenuItem("Load Career", "Play your latest career", () => Controller.Push(new LoadCareer()), ""));
                AddDouble(rowTwoOnePhoneVert, SetMenuItem("Challenges", "31 teams, 31 challenges", () => Controller.Push(new ChallengeMenu()), ""));
                AddDouble(rowTwoTwoPhoneVert, SetMenuItem("Roster", "Create your own hockey universe", () => Controller.Push(new RosterMenu(HideRosterBanner)), ""));
                // The same Pro branching as the horizontal layout, repeated so the vertical tile
                // shows the matching caption and price.
                if (Controller.App.Pro)
                {
                    AddDouble(rowThreeOnePhoneVert, SetMenuItem("Pro", "Thank you!", async () => await PopupNavigation.Instance.PushAsync(new ProNotification(() =>
                        {
                            if (Controller.App.Pro)
                            {
                                Controller.App.SetMainMenu();
                            }
                        })), ""));
                }
                else
                {
                    AddDouble(rowThreeOnePhoneVert, SetMenuItem("Pro", "Unlock more features", async () => await PopupNavigation.Instance.PushAsync(new ProNotification(() =>
                        {
                            if (Controller.App.Pro)
                            {
                                Controller.App.SetMainMenu();
                            }
                        })), Controller.App.PriceString));
                }
                AddDouble(rowThreeTwoPhoneVert, SetMenuItem("Feedback", "Let us know", Feedback, ""));
                AddDouble(rowFourOnePhoneVert, SetMenuItem("Settings", "General settings", () => Controller.Push(new Settings(true), true), ""));
                AddDouble(rowFourTwoPhoneVert, SetMenuItem("Social", "Reddit, Instagram, Twitter", Social, ""));
            }
            else
            {
                // On tablets the vertical tablet grid is shown and the phone grid hidden, the
                // reverse of the phone branch above.
                gridVerticalTablet.IsVisible = true;
                gridVerticalPhone.IsVisible = false;
                AddDouble(rowOneOneVert, SetMenuItem("New Career", "Classic, expansion or fantasy!", () => Controller.Push(new ModeSelection()), ""));
                AddDouble(rowOneTwoVert, SetMenuItem("Load Career", "Play your latest career", () => Controller.Push(new LoadCareer()), ""));
                AddDouble(rowTwoOneVert, SetMenuItem("Challenges", "31 teams, 31 challenges", () => Controller.Push(new ChallengeMenu()), ""));
                AddDouble(rowTwoTwoVert, SetMenuItem("Roster", "Create your own hockey universe", () => Controller.Push(new RosterMenu(HideRosterBanner)), ""));
                if (Controller.App.Pro)
                {
                    AddDouble(rowThreeOneVert, SetMenuItem("Pro", "Thank you!", async () => await PopupNavigation.Instance.PushAsync(new ProNotification(() =>
                        {
                            if (Controller.App.Pro)
                            {
                                Controller.App.SetMainMenu();
                            }
                        })), ""));
                }
                else
                {
                    AddDouble(rowThreeOneVert, SetMenuItem("Pro", "Unlock more features", async () => await PopupNavigation.Instance.PushAsync(new ProNotification(() =>
                        {
                            if (Controller.App.Pro)
                            {
                                Controller.App.SetMainMenu();
                            }
                        })), Controller.App.PriceString));
                }
                AddDouble(rowThreeTwoVert, SetMenuItem("Feedback", "Let us know", Feedback, ""));
                AddDouble(rowFourOneVert, SetMenuItem("Settings", "General settings", () => Controller.Push(new Settings(true), true), ""));
                AddDouble(rowFourTwoVert, SetMenuItem("Social", "Reddit, Instagram, Twitter", Social, ""));

            }


            // Activates the vertical array's first cell; because the vertical array is built last,
            // the constructor's own SetActive(0,0) targets this same array.
            GameControllerArray.SetActive(0, 0);
        }

        /// <summary>
        /// Shows a three-button alert whose handlers are assigned by index, so the indices must
        /// match the order of the label list. The bool list runs parallel to the labels, and only
        /// CANCEL is flagged true. iOS shows RATE/CONTACT with an empty title, while other
        /// platforms ask the enjoyment question with YES/NO.
        /// </summary>
        void Feedback()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                var buttons = LayoutFactory.GetButtons(new List<string> { "RATE", "CONTACT", "CANCEL" }, new List<bool> { false, false, true });
                // Rating calls RateUs without popping the popup, unlike the other two buttons.
                buttons[0].OnClick = () =>
                {
                    Controller.RateUs();
                };
                buttons[1].OnClick = () =>
                {
                    // The popup is popped (not awaited) before the mail client is opened through a
                    // mailto URI.
                    PopupNavigation.Instance.PopAsync();
                    string email = "contact@gamestudio.example";
                    Device.OpenUri(new Uri($"mailto:{email}"));
                };
                buttons[2].OnClick = () =>
                {
                    PopupNavigation.Instance.PopAsync();
                };
                PopupNavigation.Instance.PushAsync(new Alert((Team)null, "", "", buttons, true, true));
            }
            else
            {
                // Same handlers as the iOS branch; only the labels and the alert title differ.
                var buttons = LayoutFactory.GetButtons(new List<string> { "YES", "NO", "CANCEL" }, new List<bool> { false, false, true });
                buttons[0].OnClick = () =>
                {
                    Controller.RateUs();
                };
                buttons[1].OnClick = () =>
                {
                    PopupNavigation.Instance.PopAsync();
                    string email = "contact@gamestudio.example";
                    Device.OpenUri(new Uri($"mailto:{email}"));
                };
                buttons[2].OnClick = () =>
                {
                    PopupNavigation.Instance.PopAsync();
                };
                // The null Team is cast so the call binds to the Alert constructor that takes a
                // Team.
                PopupNavigation.Instance.PushAsync(new Alert((Team)null, "Are you enjoying LANTALIO?", "", buttons, true, true));
            }
        }
        /// <summary>
        /// Builds a six-button alert. Indices 0 to 4 each pop the popup and then open one external
        /// page, and index 5 only pops. Adding or reordering labels requires updating both the
        /// index assignments and the parallel bool list, where only the last entry is true.
        /// </summary>
        void Social()
        {
            var buttons = LayoutFactory.GetButtons(new List<string> { "REDDIT", "INSTAGRAM", "FACEBOOK", "TWITTER", "WEBSITE", "CANCEL" }, new List<bool> { false, false, false, false, false, true });
            buttons[0].OnClick = () =>
            {
                PopupNavigation.Instance.PopAsync();
                Device.OpenUri(new Uri("https://www.reddit.com/r/ExampleGameStudio/"));
            };
            buttons[1].OnClick = () =>
            {
                PopupNavigation.Instance.PopAsync();
                Device.OpenUri(new Uri("https://www.instagram.com/examplegamestudio/"));
            };
            buttons[2].OnClick = () =>
            {
                PopupNavigation.Instance.PopAsync();
                Device.OpenUri(new Uri("https://www.facebook.com/ExampleGameStudio/"));
            };
            buttons[3].OnClick = () =>
            {
                PopupNavigation.Instance.PopAsync();
                Device.OpenUri(new Uri("https://twitter.com/examplegamestudio/"));
            };
            buttons[4].OnClick = () =>
            {
                PopupNavigation.Instance.PopAsync();
                Device.OpenUri(new Uri("http://www.gamestudio.example/"));
            };
            buttons[5].OnClick = () =>
            {
                PopupNavigation.Instance.PopAsync();
            };
            // Pushed without awaiting; the handlers above close it through PopAsync.
            PopupNavigation.Instance.PushAsync(new Alert((Team)null, "Follow us!", "", buttons, true, true));
        }
    }
}
