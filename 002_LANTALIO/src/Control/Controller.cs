/*
 * Acts as the static hub between the app shell (`App`), the popup stack, the league model and the
 * platform services. Navigation goes through `App`, guarded by one busy flag. `Init` bootstraps
 * league data, team colours and logo paths, and the load and new-career entry points rebuild the
 * in-game layout afterwards. Around these sit helpers that turn enums and codes into display
 * strings, sort ranks, image names and readable colours. The pro-version state is kept in
 * `App.Pro`/`App.Ads` from in-app billing, a token file and a SecureStorage entry, and gamepad
 * input is dispatched to the top popup or current page. `SetUp`, `SetApp` and `Rosters` must be
 * set before `Init`, and `UserConfig` before anything that reads `Theme`.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Firebase.Auth;
using LANTALIO.Config;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.View;
using LANTALIO.Visual;
using HLMCore.Model;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using PCLStorage;
using Plugin.Media;
using Plugin.InAppBilling;
using Plugin.SimpleAudioPlayer;
using Plugin.StoreReview;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;
using FileSystem = PCLStorage.FileSystem;
using Alert = LANTALIO.Notifications.Alert;
using Device = Xamarin.Forms.Device;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.Control
{
    public static class Controller
    {
        /// <summary>
        /// Lock used only around the check-and-set of `IsRunning`, so two callers racing into a
        /// push cannot both see the flag clear.
        /// </summary>
        private static Object _lockObject = new Object();
        /// <summary>
        /// Busy flag shared by `PushNotification`, `Push` and `ForcePush`. While it is set, further
        /// calls return at once and their page is dropped, not queued. `Pop` also clears it.
        /// </summary>
        private static bool IsRunning = false;
        /// <summary>
        /// Reads through to `UserConfig.Theme` on every access, so `UserConfig` must be assigned
        /// before any view reads `Theme`, or the getter dereferences null.
        /// </summary>
        public static Visual.Theme Theme
        {
            get
            {
                return Controller.UserConfig.Theme;
            }
            // The setter discards whatever is assigned. `SetTheme` is the way to change the theme.
            private set { }
        }
        /// <summary>
        /// Holds the signed-in user's settings, credentials and theme. `Login`, `SaveAppConfig` and
        /// `CreateWithEmailPassword` read or write it directly.
        /// </summary>
        public static UserConfig UserConfig { get; set; }
        /// <summary>
        /// Written by `SetUp`. `GetFile` compares it against UWP to decide whether asset names get
        /// a folder prefix.
        /// </summary>
        public static Enumerable.Platform Platform { get; set; }
        /// <summary>
        /// Written by `SetApp`. Almost every navigation, layout and purchase method dereferences
        /// it, so it must be set before they run.
        /// </summary>
        public static App App { get; set; }
        public static FileLoader FileLoader { get; set; }
        /// <summary>
        /// Cached copy of `League.UserTeam`, refreshed after every new career, load and
        /// `ChangeTeam`.
        /// </summary>
        public static Team UserTeam { get; set; }
        /// <summary>
        /// Unlike `UserTeam`, this is not cached; it reads the league's current value each time.
        /// </summary>
        public static Team ActiveTeam
        {
            get
            {
                return League.ActiveTeam;
            }
        }
        /// <summary>
        /// Filled in `Init` by `SetTeamPrimaryColor`, keyed by team id including negative ids. The
        /// three colour tables share one key set.
        /// </summary>
        private static Dictionary<int, Color> PrimaryColor { get; set; }
        private static Dictionary<int, Color> SecondaryColor { get; set; }
        private static Dictionary<int, Color> ComplementaryColor { get; set; }
        /// <summary>
        /// Team id to bundled logo asset name, built in `LoadLogo` from the team's city.
        /// </summary>
        private static Dictionary<int, string> LogoPath { get; set; }
        /// <summary>
        /// Team id to a logo path without its ".png" extension, for numerically named files found
        /// in the active roster's logo folder by `LoadLogo`.
        /// </summary>
        public static Dictionary<int, string> CustomLogoPath { get; set; }
        public static bool NamepackLoaded { get; set; }

        /// <summary>
        /// Rolling window of the last five page names passed to `SetHistory`.
        /// </summary>
        private static List<string> PageHistory { get; set; }

        public static bool ControllerConnected { get; set; }

        public static int ImagePickerLastTeamId { get; set; }

        public static Action<string> OnImagePickerResult { get; set; }
        public static List<Roster> Rosters { get; set; }
        public static Action OnPrivacyAsk { get; set; }
        /// <summary>
        /// Must run before any asset name is built, since `GetFile` branches on `Platform`.
        /// </summary>
        public static void SetUp(Enumerable.Platform platform)
        {
            Platform = platform;
        }

        /// <summary>
        /// Prefixes the name with "Assets/" only on UWP; other platforms get it unchanged. For
        /// example "i5.png" becomes "Assets/i5.png" on UWP and stays "i5.png" elsewhere.
        /// </summary>
        public static string GetFile(string name)
        {
            if (Platform == Enumerable.Platform.UWP)
            {
                name = "Assets/" + name;
            }
            return name;
        }

        public static void SetApp(App app)
        {
            App = app;
        }

        /// <summary>
        /// Pushes a popup only when no other push is in progress, awaiting the popup push before
        /// clearing the busy flag. If `PushAsync` throws, the clearing line is skipped, and later
        /// pushes keep returning early until `Pop` resets the flag.
        /// </summary>
        public static async Task PushNotification(PopupPage page)
        {
            lock (_lockObject)
            {
                if (IsRunning)
                {
                    return;
                }
                else
                {
                    IsRunning = true;
                }
            }
            await PopupNavigation.Instance.PushAsync(page);
            IsRunning = false;
        }

        /// <summary>
        /// `async void`, so callers cannot await it and it returns at its first await. When
        /// `loading` is true, a waiting popup is shown around `App.Push`.
        /// </summary>
        public static async void Push(Page page, bool loading = true)
        {
            lock (_lockObject)
            {
                if (IsRunning)
                {
                    // The second caller's page is silently dropped while another push is running.
                    return;
                }
                else
                {
                    IsRunning = true;

                }
            }
            if (loading)
            {
                // The spinner goes on the popup stack before the page is pushed, so it is visible
                // while `App.Push` builds the page.
                await PopupNavigation.Instance.PushAsync(new WaitingNotification(""));
            }
            App.Push(page);
            // The flag is cleared before the spinner is popped, so a new push may start while the
            // spinner is still closing.
            IsRunning = false;
            if (loading)
            {
                // Pops whatever popup is on top at this moment, which is the spinner only if
                // nothing else was pushed meanwhile.
                await PopupNavigation.Instance.PopAsync();
            }
        }

        /// <summary>
        /// Same busy-flag and spinner sequence as `Push`, but hands the page to `App.ForcePush`.
        /// </summary>
        public static async void ForcePush(Page page, bool loading = true)
        {
            lock (_lockObject)
            {
                if (IsRunning)
                {
                    return;
                }
                else
                {
                    IsRunning = true;

                }
            }
            if (loading)
            {
                await PopupNavigation.Instance.PushAsync(new WaitingNotification(""));
            }
            App.ForcePush(page);
            IsRunning = false;
            if (loading)
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }

        /// <summary>
        /// Bypasses the busy flag entirely and goes straight to `App.PageSwitch`.
        /// </summary>
        public static void PageSwitch(Page page)
        {
            App.PageSwitch(page);
        }

        /// <summary>
        /// Besides the push methods themselves, this is the only place that clears the busy flag. A
        /// back navigation therefore also releases a push that never finished.
        /// </summary>
        public static void Pop()
        {
            App.Pop();
            IsRunning = false;
        }
        public static void IsGestureEnabled(bool enabled, Page p = null)
        {
            App.IsGestureEnabled(enabled, p);
        }
        /// <summary>
        /// Logs the exception message and stack trace through the platform `IHLM` service, then
        /// offers three choices in an alert. Sending uploads a copy of the career and then saves
        /// it. "SAVE AND QUIT" saves without uploading. "QUIT" returns to the main menu without
        /// saving.
        /// </summary>
        public static void SendExceptionFile(Exception exception, string method, string message = "")
        {
            DependencyService.Get<IHLM>().LogException(exception.Message + " STK: " + exception.StackTrace);
            // `GetButtons` pairs each label with the flag at the same index, so both lists must
            // stay the same length and order.
            var ButtonList = LayoutFactory.GetButtons(new List<string> { "SEND TO DEVELOPER", "SAVE AND QUIT", "QUIT" }, new List<bool> { false, false, true });
            ButtonList[0].OnClick = new Action(async () =>
            {
                await PopupNavigation.Instance.PushAsync(new WaitingNotification(""));
                try
                {
                    // The upload is built from a duplicate of the current save file, saved through
                    // a fresh `SaveUtil`; the live career is written separately by `Save()` below.
                    var saveFile = League.SaveFile.Duplicate();
                    var saveutil = new SaveUtil();
                    saveFile.Save(saveutil, false);
                    // `message` and `method` are passed to `App.Upload` as given, so callers
                    // identify where the error happened.
                    await App.Upload(saveFile, message, method);
                }
                catch (Exception)
                {

                }
                // Runs even when the upload failed, because the catch above is empty.
                Save();
                // Clears every popup, including the spinner and the error alert, before returning
                // to the main menu.
                await PopupNavigation.Instance.PopAllAsync();
                App.SetMainMenu();
            });
            ButtonList[1].OnClick = new Action(() =>
            {
                Save();
                App.SetMainMenu();
                // The pop is not awaited; the menu switch happens first and the alert closes
                // afterwards.
                PopupNavigation.Instance.PopAsync();
            });
            ButtonList[2].OnClick = new Action(() =>
            {
                App.SetMainMenu();
                PopupNavigation.Instance.PopAsync();
            });
            // The alert push is not awaited, so this method returns before the user answers.
            PopupNavigation.Instance.PushAsync(new Alert(null, "Error", "There's an error with your career. Do you want to send it to the developer for debugging? You don't need to send it more than once.", ButtonList, true, false));
        }
        public static void SetTitle(string title)
        {
            App.SetTitle(title);
        }
        public static double GetMainWidth()
        {
            return App.GetMainWidth();
        }
        public static double GetWidth()
        {
            return App.GetWidth();
        }
        public static double GetHeight()
        {
            return App.GetHeight();
        }
        public static float GetNotificationRatio()
        {
            return App.NotificationRatio;
        }
        /// <summary>
        /// Each channel is a 0–1 double scaled to 0–255 and truncated, and alpha is dropped. For
        /// example R=1.0, G=0.5, B=0 gives 255, 127, 0 and "#FF7F00".
        /// </summary>
        public static string GetHexString(this Xamarin.Forms.Color color)
        {
            int red = (int)(color.R * 255);
            int green = (int)(color.G * 255);
            int blue = (int)(color.B * 255);

            return $"#{red:X2}{green:X2}{blue:X2}";

        }
        /// <summary>
        /// Order matters here. `FileLoader` is assigned to `League.FileLoad` before any league
        /// call, the Save folder is created, and picks and rookies are seeded if missing. The
        /// league is loaded with two fallbacks. Colours and logos come afterwards because
        /// `LoadLogo` reads `League.TeamList` and `League.ActiveRoster`.
        /// </summary>
        public static void Init()
        {
            PageHistory = new List<string>();
            FileLoader = new FileLoader();
            League.FileLoad = FileLoader;
            // `CreateDirectory` does nothing if the folder already exists, so this is harmless on
            // later runs.
            System.IO.Directory.CreateDirectory(League.FileLoad.Path() + "/Save");
            // `false` means existing seeded files are kept, and only missing ones are copied from
            // the bundled originals.
            CreatePicks(false);
            CreateRookie(false);
            try
            {
                League.Load();
            }
            catch (Exception)
            {
                // First fallback. The currently active roster is deactivated, and the roster whose
                // `RootPath` contains "October" is made active and loaded. `Rosters` must already
                // be populated, or this lambda dereferences null.
                var a_ro = Rosters.FirstOrDefault(x => x.Active);
                if (a_ro != null)
                {
                    a_ro.SetActive(false);
                }
                try
                {
                    League.SetActiveRoster(Rosters.FirstOrDefault(x => x.RootPath.Contains("October")));
                    League.Load();
                }
                catch (Exception)
                {

                    // Second fallback, reached only when the October roster also fails to load.
                    // Both bundled rosters are copied over forcibly and the October one is loaded
                    // again. A third failure propagates out of `Init`.
                    var ac_ro = Rosters.FirstOrDefault(x => x.Active);
                    if (ac_ro != null)
                    {
                        ac_ro.SetActive(false);
                    }
                    App.CopyDefaultRosterForce("Default");
                    App.CopyDefaultRosterForce("October");
                    League.SetActiveRoster(Rosters.FirstOrDefault(x => x.RootPath.Contains("October")));
                    League.Load();
                }
            }
            // Each dictionary is created immediately before the method that fills it, since the
            // fillers only assign entries.
            PrimaryColor = new Dictionary<int, Color>();
            SetTeamPrimaryColor();
            SecondaryColor = new Dictionary<int, Color>();
            SetTeamSecondaryColor();
            ComplementaryColor = new Dictionary<int, Color>();
            SetTeamComplementaryColor();
            // Must follow the successful `League.Load`, because `LoadLogo` enumerates the loaded
            // teams and the active roster's logo folder.
            LoadLogo();
            // Name packs and roster listings start empty on every `Init` and `NamepackLoaded` is
            // reset, so they are repopulated elsewhere after startup.
            League.NamePacks = new List<RosterItem>();
            NamepackLoaded = false;
            League.Rosters = new List<RosterItem>();
            League.PendingRosters = new List<RosterItem>();
        }

        public static int GetNotificationStackCount()
        {
            // Counts Rg popups currently open, including transient notifications and spinners.
            return PopupNavigation.Instance.PopupStack.Count();
        }
        public static bool CanDismissCurrentNotification()
        {
            // Uses LINQ `Last()`, which throws `InvalidOperationException` on an empty stack, so
            // callers check the popup count first.
            return PopupNavigation.Instance.PopupStack.Last().CloseWhenBackgroundIsClicked;
        }
        /// <summary>
        /// When `App.Page` is null, the app is on the main menu and the root navigation page is
        /// counted. Otherwise the in-game page's own navigation stack is counted.
        /// </summary>
        public static int GetStackCount()
        {
            if (App.Page == null)
            {
                return App.NavigationPage.Navigation.NavigationStack.Count();
            }
            return App.Page.NavigationPage.Navigation.NavigationStack.Count();
        }
        /// <summary>
        /// Assumes the in-game page exists. On the main menu, `App.Page` is null and this line
        /// dereferences it.
        /// </summary>
        public static Page GetCurrentPage()
        {
            return App.Page.NavigationPage.Navigation.NavigationStack.Last();
        }
        /// <summary>
        /// Before back acts, the gamepad's section returns to the page: an open side bar closes.
        /// The main menu (no side bar) has nothing to reset.
        /// </summary>
        public static void ResetSwitchSection()
        {
            if (App.Page != null)
            {
                App.Page.HideSideBar();
            }
        }

        /// <summary>
        /// Builds two maps. Every team gets a bundled logo name from its city with spaces and dots
        /// removed, so "A B." becomes "AB". Custom logos come from PNG files in the active roster's
        /// logo folder whose base name is all digits.
        /// </summary>
        private static void LoadLogo()
        {
            LogoPath = new Dictionary<int, string>();
            CustomLogoPath = new Dictionary<int, string>();
            foreach (var t in League.TeamList)
            {
                LogoPath[t.ID] = GetFile(t.City.Replace(" ", "").Replace(".", ""));
            }
            // The logo folder is created on first use, so the file listing below never runs
            // against a missing directory.
            if (!System.IO.Directory.Exists(League.ActiveRoster.GetLogos()))
            {
                System.IO.Directory.CreateDirectory(League.ActiveRoster.GetLogos());
            }
            var l = Directory.GetFiles(League.ActiveRoster.GetLogos()).ToList();
            // Any path containing "x.png", such as a sized variant ending in "2x.png", is
            // excluded, as are "pending.png" files, so only plain id-named images remain.
            l.RemoveAll(x => x.Contains("x.png"));
            l.RemoveAll(x => x.Contains("pending.png"));
            foreach (var id in l.Where(x => x.Contains(".png")).ToList())
            {
                // The file name is the text after the last '/' and before its first '.'. For
                // example ".../Logos/12.png" gives "12", and `CustomLogoPath[12]` becomes
                // ".../Logos/12".
                var split = id.Split('/');
                var actualid = split[split.Length - 1].Split('.')[0];
                // Non-numeric names such as "logo.png" are skipped, so only team-id files become
                // custom logos.
                if (actualid.All(x => char.IsDigit(x)))
                {
                    var ti = Convert.ToInt32(actualid);
                    CustomLogoPath[ti] = id.Replace(".png", "");
                }

            }

        }
        
        /// <summary>
        /// Starts a fantasy-draft career. The root page gets the theme background, navigation pops
        /// to root, and the league is created from the fantasy order. The `FantasyDraft` is built
        /// before the game layout, and only the "Exit" entry stays visible. A `Loading` page is
        /// then pushed, and its action clears popups and opens the draft.
        /// </summary>
        public static void NewCareer(Team team, List<Team> teams, Hockey_Legacy_2.Model.Config config, List<Team> originalFantasyOrder)
        {
            App.NavigationPage.BackgroundColor = Theme.ContentColor;
            // Not awaited, so the pop to root runs alongside the rest of this method.
            App.NavigationPage.PopToRootAsync();
            League.NewGame(team.ID, originalFantasyOrder, config, false, null);
            UserTeam = League.UserTeam;
            // The bottom margin comes from the platform service and is stored on `App` before the
            // game layout is built.
            App.BottomMargin = DependencyService.Get<IHLM>().GetBottomMargin();
            var f = new FantasyDraft(teams);
            App.SetGameLayout();
            SetActiveTeam(team.City);
            App.SetVisibleOnly(new List<string> { "Exit" });
            // The `Loading` page receives the action that clears popups and opens the draft
            // screen. The draft push passes `false`, so no second spinner is shown.
            ForcePush(new Loading(new Action(async () =>
            {
                try
                {
                    // Any failure closing popups is ignored, so the draft still opens.
                    await PopupNavigation.PopAllAsync();
                }
                catch (Exception)
                {
                }
                ForcePush(new View.Draft(team, f), false);
            })));
        }
        /// <summary>
        /// Starts a normal or expansion career from a team list, config and optional challenge.
        /// Expansion careers go straight into a draft with only "Exit" visible. Other careers get
        /// the full side bar from the current league date.
        /// </summary>
        public static void NewCareer(Team team, List<Team> teams, Hockey_Legacy_2.Model.Config config, bool expansion, Challenge challenge)
        {
            App.NavigationPage.BackgroundColor = Theme.ContentColor;
            App.NavigationPage.PopToRootAsync();
            League.NewGame(team.ID, teams, config, expansion, challenge);
            UserTeam = League.UserTeam;
            App.SetGameLayout();
            SetActiveTeam(team.City);
            if (expansion)
            {
                App.SetVisibleOnly(new List<string> { "Exit" });
                ForcePush(new Loading(new Action(() =>
                {
                    try
                    {
                        // The pop-all is started without awaiting, so the `Draft` push below
                        // begins immediately.
                        PopupNavigation.PopAllAsync();
                    }
                    catch (Exception)
                    {
                    }
                    // `true` and `1` are passed to the `Draft` constructor as given, and the
                    // cached `UserTeam` is used, which was refreshed just above.
                    ForcePush(new View.Draft(true, UserTeam, 1), false);
                })));
            }
            else
            {
                SetSideBar();
            }
        }
        /// <summary>
        /// Returns the league's own success flag unchanged.
        /// </summary>
        public static bool Save()
        {
            return League.Save();
        }

        public static bool SaveChallenge(Challenge c, SaveFile saveFile, bool auto)
        {
            return League.SaveChallenge(c, saveFile, auto);
        }

        public static void Delete(SaveFile savefile)
        {
            savefile.Delete();
        }

        /// <summary>
        /// Deletes both the manual and the "-AUTOSAVE" file for the challenge. The names come from
        /// the challenge's string form under the Challenge folder of the league's file path.
        /// </summary>
        public static void Delete(Challenge challenge)
        {
            FileLoader.Delete(League.FileLoad.Path() + "/Challenge/" + challenge + ".hlm");
            FileLoader.Delete(League.FileLoad.Path() + "/Challenge/" + challenge + "-AUTOSAVE.hlm");
        }
        /// <summary>
        /// Restores a saved career. On success it records the save's `BasePath` as the last load
        /// and refreshes the cached user team, layout, side bar and active team name, returning
        /// true. On any exception it returns false at once and leaves an alert open offering to
        /// upload the file.
        /// </summary>
        public static bool Load(SaveFile saveFile, bool auto)
        {
            // Not awaited, so the navigation reset runs while the save is loading.
            App.NavigationPage.PopToRootAsync();
            try
            {
                SaveUtil.Load(saveFile, auto);
                App.LastLoadSave = saveFile.BasePath;
                UserTeam = League.UserTeam;
                App.SetGameLayout();
                SetSideBar();
                // Must follow `SaveUtil.Load`, since `UserTeam` was just refreshed from the loaded
                // league.
                SetActiveTeam(UserTeam.City);
                return true;
            }
            catch (Exception)
            {
                // Pops the top popup before the error alert goes up, without awaiting.
                PopupNavigation.Instance.PopAsync();

                var ButtonList = LayoutFactory.GetButtons(new List<string> { "SEND TO DEVELOPER", "CANCEL" }, new List<bool> { false, true });
                ButtonList[0].OnClick = new Action(() =>
                {
                    PopupNavigation.Instance.PopAsync();
                    var content = new StackLayout { Orientation = StackOrientation.Vertical, Padding = 20, BackgroundColor = Theme.ItemColor };
                    var label = new Label { FontAttributes = FontAttributes.Bold, FontSize = 18, Text = "Contact Email", TextColor = Theme.MainTextColor };
                    // The email field is optional. A null `Text` is sent as an empty string.
                    var tf = new TextField();
                    tf.Build("Email is optional");
                    var send = new CustomButton { BackgroundColor = Theme.HLMRed, TextColor = Color.White, Text = "SEND" };
                    send.OnClick = new Action(async () =>
                    {
                        PopupNavigation.Instance.PopAsync();
                        // Tagged "corruptedfiles"; the upload is neither awaited nor checked.
                        App.Upload(saveFile, tf.Text == null ? "" : tf.Text, "corruptedfiles");
                    });
                    send.Build();
                    content.Children.Add(label);
                    content.Children.Add(tf);
                    content.Children.Add(send);
                    var a = new Alert(content);
                    a.SetDismissable(true);
                    PopupNavigation.Instance.PushAsync(a);
                });
                ButtonList[1].OnClick = new Action(() =>
                {
                    PopupNavigation.Instance.PopAsync();
                });
                PopupNavigation.Instance.PushAsync(new Alert(null, "Error", "Unable to load the file. Do you want to send it to the developer for debugging?", ButtonList, true, true));
                return false;
            }
        }

        /// <summary>
        /// Same load and failure flow as `Load`. The only difference in the failure path is that
        /// the upload is sent with an empty tag.
        /// </summary>
        public static bool LoadChallenge(Challenge challenge, SaveFile saveFile, bool auto)
        {
            App.NavigationPage.PopToRootAsync();
            try
            {
                SaveUtil.Load(saveFile, auto);
                App.LastLoadSave = saveFile.BasePath;
                UserTeam = League.UserTeam;
                App.SetGameLayout();
                SetSideBar();
                SetActiveTeam(UserTeam.City);
                return true;
            }
            catch (Exception ex)
            {
                PopupNavigation.Instance.PopAsync();

                var ButtonList = LayoutFactory.GetButtons(new List<string> { "SEND TO DEVELOPER", "CANCEL" }, new List<bool> { false, true });
                ButtonList[0].OnClick = new Action(() =>
                {
                    PopupNavigation.Instance.PopAsync();
                    var content = new StackLayout { Orientation = StackOrientation.Vertical, Padding = 20, BackgroundColor = Theme.ItemColor };
                    var label = new Label { FontAttributes = FontAttributes.Bold, FontSize = 18, Text = "Contact Email", TextColor = Theme.MainTextColor };
                    var tf = new TextField();
                    tf.Build("Email is optional");
                    var send = new CustomButton { BackgroundColor = Theme.HLMRed, TextColor = Color.White, Text = "SEND" };
                    send.OnClick = new Action(async () =>
                    {
                        PopupNavigation.Instance.PopAsync();
                        App.Upload(saveFile, tf.Text == null ? "" : tf.Text, "");
                    });
                    send.Build();
                    content.Children.Add(label);
                    content.Children.Add(tf);
                    content.Children.Add(send);
                    var a = new Alert(content);
                    a.SetDismissable(true);
                    PopupNavigation.Instance.PushAsync(a);
                });
                ButtonList[1].OnClick = new Action(() =>
                {
                    PopupNavigation.Instance.PopAsync();
                });
                PopupNavigation.Instance.PushAsync(new Alert(null, "Error", "Unable to load the file. Do you want to send it to the developer for debugging?", ButtonList, true, true));
                return false;
            }
        }

        /// <summary>
        /// Picks a suffix by size, then applies the UWP prefix. Small and any other size give
        /// ".png", Medium gives "2x.png" and Large gives "3x.png". For example ("star", Large)
        /// becomes "star3x.png", or "Assets/star3x.png" on UWP.
        /// </summary>
        public static string GetIcon(string name, ImageSize size)
        {
            var ending = ".png";
            if (size == ImageSize.Medium)
            {
                ending = "2x.png";
            }
            else if (size == ImageSize.Large)
            {
                ending = "3x.png";
            }
            return GetFile(name + ending);
        }

        /// <summary>
        /// Builds "fl" plus the lower-cased code plus a suffix. Medium and Large both map to
        /// "2.png", so ("ABC", Large) gives "flabc2.png". This overload does not pass through
        /// `GetFile`.
        /// </summary>
        public static string GetFlag(string c, ImageSize size)
        {
            var ending = ".png";
            if (size == ImageSize.Medium)
            {
                ending = "2.png";
            }
            else if (size == ImageSize.Large)
            {
                ending = "2.png";
            }
            return "fl" + c.ToLower() + ending;
        }

        /// <summary>
        /// Like the string overload, but Large maps to "3.png", and the result goes through
        /// `GetFile`, so UWP gets the "Assets/" prefix.
        /// </summary>
        public static string GetFlag(this Country country, ImageSize size)
        {
            var ending = ".png";
            if (size == ImageSize.Medium)
            {
                ending = "2.png";
            }
            else if (size == ImageSize.Large)
            {
                ending = "3.png";
            }
            return GetFile("fl" + country.ToString().ToLower() + ending);
        }

        /// <summary>
        /// Returns "" for a null team. Otherwise the roster's logo file for `LogoId` is used,
        /// unless a bundled image is forced, the team has no `Logo` and an id below 1000, or the
        /// file is missing.
        /// </summary>
        public static string GetTeamLogo(this Team team, ImageSize size, bool forceold = false)
        {
            if (team == null)
            {
                return "";
            }
            var id = team.LogoId;
            var lPath = League.ActiveRoster.GetLogo(id);
            // A team with an id of 1000 or more still uses its roster file when the file exists,
            // even if `Logo` is empty.
            if (forceold || (String.IsNullOrEmpty(team.Logo) && id < 1000) || !System.IO.File.Exists(lPath))
            {
                // Negative logo ids resolve to national flags from `ShortCity`. Other ids resolve
                // to bundled "i"-prefixed images. For example `LogoId` 7 at Small with no roster
                // file gives "i7.png".
                if (team.LogoId < 0)
                {
                    return GetNationalLogo(team.ShortCity, size);
                }
                return GetLogo(team.LogoId, size);
            }
            return lPath;
        }

        /// <summary>
        /// League 1 uses the "maj" prefix and every other id uses "min". Without a custom
        /// `LogoPath`, or when forced, a bundled name such as "maj2x.png" for Medium is returned
        /// without `GetFile`. Otherwise the active roster's logo path for that prefix is returned.
        /// </summary>
        public static string GetLeagueLogo(LeagueInformation league, ImageSize size, bool forceold = false)
        {
            if (league == null)
            {
                return "";
            }
            string s = league.Id == 1 ? "maj" : "min";
            if (forceold || String.IsNullOrEmpty(league.LogoPath))
            {
                var ending = ".png";
                if (size == ImageSize.Medium)
                {
                    ending = "2x.png";
                }
                else if (size == ImageSize.Large)
                {
                    ending = "3x.png";
                }
                return s + ending;
            }
            return League.ActiveRoster.GetLogo(s);

        }

        /// <summary>
        /// Same naming as `GetFlag(string, ...)`. Medium and Large both give "2.png", and the
        /// result is not passed through `GetFile`.
        /// </summary>
        public static string GetNationalLogo(string shortcity, ImageSize size)
        {
            var ending = ".png";
            if (size == ImageSize.Medium)
            {
                ending = "2.png";
            }
            else if (size == ImageSize.Large)
            {
                ending = "2.png";
            }
            return "fl" + shortcity.ToString().ToLower() + ending;
        }

        /// <summary>
        /// The suffix puts "x" before the digit ("x2", "x3"), unlike `GetIcon`'s "2x". For example
        /// id 12 at Large gives "i12x3.png".
        /// </summary>
        private static string GetLogo(int id, ImageSize size)
        {
            var ending = ".png";
            if (size == ImageSize.Medium)
            {
                ending = "x2.png";
            }
            else if (size == ImageSize.Large)
            {
                ending = "x3.png";
            }
            return "i" + id + ending;
        }

        /// <summary>
        /// Fills the primary table by team id. Ids -10 to -19, 1–10, 12–26, 28–30, 52–55 and
        /// 100–132 are assigned. Entries are built from either hex strings or RGB triples, and both
        /// produce equivalent `Color` values.
        /// </summary>
        private static void SetTeamPrimaryColor()
        {
            PrimaryColor[-10] = Color.FromHex("#c20000");
            PrimaryColor[-11] = Color.FromHex("#0e1542");
            PrimaryColor[-12] = Color.FromHex("#001153");
            PrimaryColor[-13] = Color.FromHex("#004078");
            PrimaryColor[-14] = Color.FromHex("#c20000");
            PrimaryColor[-15] = Color.FromHex("#001f51");
            PrimaryColor[-16] = Color.FromHex("#c20000");
            PrimaryColor[-17] = Color.FromHex("#001f51");
            PrimaryColor[-18] = Color.FromHex("#f8ce46");
            PrimaryColor[-19] = Color.FromHex("#C60C30");
            PrimaryColor[1] = Color.FromRgb(206, 17, 38);
            PrimaryColor[2] = Color.FromRgb(0, 83, 155);
            PrimaryColor[3] = Color.FromRgb(0, 56, 168);
            PrimaryColor[4] = Color.FromRgb(247, 73, 2);
            PrimaryColor[5] = Color.FromRgb(0, 0, 0);
            PrimaryColor[6] = Color.FromRgb(252, 181, 20);
            PrimaryColor[7] = Color.FromRgb(0, 38, 84);
            PrimaryColor[8] = Color.FromRgb(166, 25, 46);
            PrimaryColor[9] = Color.FromRgb(200, 16, 46);
            PrimaryColor[10] = Color.FromRgb(0, 62, 126);
            PrimaryColor[53] = Color.FromRgb(140, 38, 51);
            PrimaryColor[12] = Color.FromRgb(226, 24, 54);
            PrimaryColor[13] = Color.FromRgb(4, 30, 66);
            PrimaryColor[14] = Color.FromRgb(0, 40, 104);
            PrimaryColor[15] = Color.FromRgb(200, 16, 46);
            PrimaryColor[16] = Color.FromRgb(207, 10, 44);
            PrimaryColor[17] = Color.FromRgb(206, 17, 36);
            PrimaryColor[18] = Color.FromRgb(255, 184, 28);
            PrimaryColor[19] = Color.FromRgb(0, 47, 135);
            PrimaryColor[20] = Color.FromRgb(200, 16, 46);
            PrimaryColor[21] = Color.FromRgb(111, 38, 61);
            PrimaryColor[22] = Color.FromRgb(4, 30, 66);
            PrimaryColor[23] = Color.FromRgb(0, 31, 91);
            PrimaryColor[24] = Color.FromRgb(252, 76, 2);
            PrimaryColor[25] = Color.FromRgb(0, 104, 71);
            PrimaryColor[26] = Color.FromRgb(17, 17, 17);
            PrimaryColor[54] = Color.FromRgb(185, 151, 91);
            PrimaryColor[28] = Color.FromRgb(0, 109, 117);
            PrimaryColor[29] = Color.FromRgb(0, 38, 84);
            PrimaryColor[30] = Color.FromRgb(2, 73, 48);
            PrimaryColor[52] = Color.FromRgb(4, 30, 66);
            PrimaryColor[55] = Color.FromHex("#fa424c");

            PrimaryColor[100] = Color.FromRgb(0, 0, 0);
            PrimaryColor[101] = Color.FromHex("#003087");
            PrimaryColor[102] = Color.FromHex("#C8102E");
            PrimaryColor[103] = Color.FromHex("#003C71");
            PrimaryColor[104] = Color.FromHex("#6D4F47");
            PrimaryColor[105] = Color.FromHex("#FF6720");
            PrimaryColor[106] = Color.FromHex("#010101");
            PrimaryColor[107] = Color.FromHex("#005EB8");
            PrimaryColor[108] = Color.FromHex("#010101");
            PrimaryColor[109] = Color.FromHex("#C8102E");
            PrimaryColor[110] = Color.FromHex("#C8102E");
            PrimaryColor[111] = Color.FromHex("#6F263D");
            PrimaryColor[112] = Color.FromHex("#A6192E");
            PrimaryColor[113] = Color.FromHex("#001489");
            PrimaryColor[114] = Color.FromHex("#00205B");
            PrimaryColor[115] = Color.FromHex("#00205B");
            PrimaryColor[116] = Color.FromHex("#00205B");
            PrimaryColor[117] = Color.FromHex("#862633");
            PrimaryColor[118] = Color.FromHex("#010101");
            PrimaryColor[119] = Color.FromHex("#154734");
            PrimaryColor[120] = Color.FromHex("#041E42");
            PrimaryColor[121] = Color.FromHex("#041E42");
            PrimaryColor[122] = Color.FromHex("#C8102E");
            PrimaryColor[123] = Color.FromHex("#010101");
            PrimaryColor[124] = Color.FromHex("#006341");
            PrimaryColor[125] = Color.FromHex("#FC4C02");
            PrimaryColor[126] = Color.FromHex("#051C2C");
            PrimaryColor[127] = Color.FromHex("#010101");
            PrimaryColor[128] = Color.FromHex("#FC4C02");
            PrimaryColor[129] = Color.FromHex("#006271");
            PrimaryColor[130] = Color.FromHex("#C8102E");
            PrimaryColor[131] = Color.FromHex("#862633");
            PrimaryColor[132] = Color.FromHex("#fa424c");
        }

        /// <summary>
        /// Fills the secondary table with exactly the same id set as the primary table, so lookups
        /// that succeed in one succeed in the other.
        /// </summary>
        private static void SetTeamSecondaryColor()
        {
            SecondaryColor[-10] = Color.FromRgb(17, 17, 17);
            SecondaryColor[-11] = Color.FromRgb(255, 255, 255);
            SecondaryColor[-12] = Color.FromRgb(255, 255, 255);
            SecondaryColor[-13] = Color.FromRgb(247, 205, 70);
            SecondaryColor[-14] = Color.FromRgb(16, 59, 160);
            SecondaryColor[-15] = Color.FromRgb(255, 255, 255);
            SecondaryColor[-16] = Color.FromRgb(255, 255, 255);
            SecondaryColor[-17] = Color.FromRgb(219, 56, 50);
            SecondaryColor[-18] = Color.FromRgb(203, 42, 29);
            SecondaryColor[-19] = Color.FromRgb(0, 0, 0);
            SecondaryColor[1] = Color.FromRgb(0, 0, 0);
            SecondaryColor[2] = Color.FromRgb(244, 125, 48);
            SecondaryColor[3] = Color.FromRgb(206, 17, 38);
            SecondaryColor[4] = Color.FromRgb(0, 0, 0);
            SecondaryColor[5] = Color.FromRgb(252, 181, 20);
            SecondaryColor[6] = Color.FromRgb(17, 17, 17);
            SecondaryColor[7] = Color.FromRgb(252, 181, 20);
            SecondaryColor[8] = Color.FromRgb(0, 30, 98);
            SecondaryColor[9] = Color.FromRgb(20, 0, 0);
            SecondaryColor[10] = Color.FromRgb(0, 62, 126);
            SecondaryColor[53] = Color.FromRgb(17, 17, 17);
            SecondaryColor[12] = Color.FromRgb(35, 31, 32);
            SecondaryColor[13] = Color.FromRgb(200, 16, 46);
            SecondaryColor[14] = Color.FromRgb(0, 40, 104);
            SecondaryColor[15] = Color.FromRgb(4, 30, 66);
            SecondaryColor[16] = Color.FromRgb(0, 0, 0);
            SecondaryColor[17] = Color.FromRgb(206, 17, 36);
            SecondaryColor[18] = Color.FromRgb(4, 30, 66);
            SecondaryColor[19] = Color.FromRgb(252, 181, 20);
            SecondaryColor[20] = Color.FromRgb(241, 190, 72);
            SecondaryColor[21] = Color.FromRgb(35, 97, 146);
            SecondaryColor[22] = Color.FromRgb(252, 76, 0);
            SecondaryColor[23] = Color.FromRgb(10, 134, 61);
            SecondaryColor[24] = Color.FromRgb(17, 17, 17);
            SecondaryColor[25] = Color.FromRgb(17, 17, 17);
            SecondaryColor[26] = Color.FromRgb(162, 170, 173);
            SecondaryColor[54] = Color.FromRgb(51, 63, 72);
            SecondaryColor[28] = Color.FromRgb(234, 114, 0);
            SecondaryColor[29] = Color.FromRgb(206, 17, 38);
            SecondaryColor[30] = Color.FromRgb(175, 35, 36);
            SecondaryColor[52] = Color.FromRgb(0, 76, 151);
            SecondaryColor[55] = Color.FromHex("#aee3e1");

            SecondaryColor[100] = Color.FromRgb(255, 255, 255);
            SecondaryColor[101] = Color.FromHex("#E03C31");
            SecondaryColor[102] = Color.FromHex("#010101");
            SecondaryColor[103] = Color.FromHex("#E4002B");
            SecondaryColor[104] = Color.FromHex("#D3BC8D");
            SecondaryColor[105] = Color.FromHex("#010101");
            SecondaryColor[106] = Color.FromHex("#FFB81C");
            SecondaryColor[107] = Color.FromHex("#C8102E");
            SecondaryColor[108] = Color.FromHex("#FFB81C");
            SecondaryColor[109] = Color.FromHex("#010101");
            SecondaryColor[110] = Color.FromHex("#010101");
            SecondaryColor[111] = Color.FromHex("#FFB81C");
            SecondaryColor[112] = Color.FromHex("#001E62");
            SecondaryColor[113] = Color.FromHex("#E4002B");
            SecondaryColor[114] = Color.FromHex("#8D9093");
            SecondaryColor[115] = Color.FromHex("#FFFFFF");
            SecondaryColor[116] = Color.FromHex("#00843D");
            SecondaryColor[117] = Color.FromHex("#F2A900");
            SecondaryColor[118] = Color.FromHex("#C8102E");
            SecondaryColor[119] = Color.FromHex("#A6192E");
            SecondaryColor[120] = Color.FromHex("#004C97");
            SecondaryColor[121] = Color.FromHex("#69B3E7");
            SecondaryColor[122] = Color.FromHex("#010101");
            SecondaryColor[123] = Color.FromHex("#676767");
            SecondaryColor[124] = Color.FromHex("#010101");
            SecondaryColor[125] = Color.FromHex("#041E42");
            SecondaryColor[126] = Color.FromHex("#F3D03E");
            SecondaryColor[127] = Color.FromHex("#A2AAAD");
            SecondaryColor[128] = Color.FromHex("#010101");
            SecondaryColor[129] = Color.FromHex("#E57200");
            SecondaryColor[130] = Color.FromHex("#F1BE48");
            SecondaryColor[131] = Color.FromHex("#DDCBA4");
            SecondaryColor[132] = Color.FromHex("#aee3e1");
        }

        /// <summary>
        /// Fills the complementary table over the same id set as the other two tables. `Init`
        /// creates all three before any team colour is read.
        /// </summary>
        private static void SetTeamComplementaryColor()
        {
            ComplementaryColor[-10] = Color.FromRgb(0, 0, 0);
            ComplementaryColor[-11] = Color.FromRgb(164, 49, 56);
            ComplementaryColor[-12] = Color.FromRgb(255, 255, 255);
            ComplementaryColor[-13] = Color.FromRgb(247, 205, 70);
            ComplementaryColor[-14] = Color.FromRgb(255, 255, 255);
            ComplementaryColor[-15] = Color.FromRgb(198, 47, 40);
            ComplementaryColor[-16] = Color.FromRgb(255, 255, 255);
            ComplementaryColor[-17] = Color.FromRgb(255, 255, 255);
            ComplementaryColor[-18] = Color.FromRgb(0, 0, 0);
            ComplementaryColor[-19] = Color.FromRgb(0, 0, 0);
            ComplementaryColor[1] = Color.FromRgb(149, 0, 0);
            ComplementaryColor[2] = Color.FromRgb(0, 43, 108);
            ComplementaryColor[3] = Color.FromRgb(0, 20, 120);
            ComplementaryColor[4] = Color.FromRgb(188, 0, 0);
            ComplementaryColor[5] = Color.FromRgb(252, 181, 20);
            ComplementaryColor[6] = Color.FromRgb(199, 136, 0);
            ComplementaryColor[7] = Color.FromRgb(0, 0, 43);
            ComplementaryColor[8] = Color.FromRgb(112, 0, 6);
            ComplementaryColor[9] = Color.FromRgb(169, 0, 17);
            ComplementaryColor[10] = Color.FromRgb(0, 25, 81);
            ComplementaryColor[53] = Color.FromRgb(89, 0, 13);
            ComplementaryColor[12] = Color.FromRgb(147, 0, 0);
            ComplementaryColor[13] = Color.FromRgb(0, 0, 28);
            ComplementaryColor[14] = Color.FromRgb(0, 0, 61);
            ComplementaryColor[15] = Color.FromRgb(143, 0, 7);
            ComplementaryColor[16] = Color.FromRgb(150, 0, 4);
            ComplementaryColor[17] = Color.FromRgb(149, 0, 0);
            ComplementaryColor[18] = Color.FromRgb(199, 136, 0);
            ComplementaryColor[19] = Color.FromRgb(0, 10, 89);
            ComplementaryColor[20] = Color.FromRgb(143, 0, 7);
            ComplementaryColor[21] = Color.FromRgb(64, 0, 23);
            ComplementaryColor[22] = Color.FromRgb(0, 0, 28);
            ComplementaryColor[23] = Color.FromRgb(0, 0, 49);
            ComplementaryColor[24] = Color.FromRgb(187, 75, 4);
            ComplementaryColor[25] = Color.FromRgb(0, 60, 31);
            ComplementaryColor[26] = Color.FromRgb(0, 0, 0);
            ComplementaryColor[54] = Color.FromRgb(130, 105, 47);
            ComplementaryColor[28] = Color.FromRgb(0, 66, 73);
            ComplementaryColor[29] = Color.FromRgb(0, 0, 43);
            ComplementaryColor[30] = Color.FromRgb(0, 32, 14);
            ComplementaryColor[52] = Color.FromRgb(0, 0, 28);
            ComplementaryColor[55] = Color.FromRgb(255, 255, 255);

            ComplementaryColor[100] = Color.FromRgb(255, 255, 255);
            ComplementaryColor[101] = Color.FromHex("#FFFFFF");
            ComplementaryColor[102] = Color.FromHex("#A2AAAD");
            ComplementaryColor[103] = Color.FromHex("#8D9093");
            ComplementaryColor[104] = Color.FromHex("#862633");
            ComplementaryColor[105] = Color.FromHex("#FFFFFF");
            ComplementaryColor[106] = Color.FromHex("#FFFFFF");
            ComplementaryColor[107] = Color.FromHex("#FFC72C");
            ComplementaryColor[108] = Color.FromHex("#FFFFFF");
            ComplementaryColor[109] = Color.FromHex("#FFFFFF");
            ComplementaryColor[110] = Color.FromHex("#FFFFFF");
            ComplementaryColor[111] = Color.FromHex("#FFFFFF");
            ComplementaryColor[112] = Color.FromHex("#FFFFFF");
            ComplementaryColor[113] = Color.FromHex("#FFFFFF");
            ComplementaryColor[114] = Color.FromHex("#FFFFFF");
            ComplementaryColor[115] = Color.FromHex("#FFFFFF");
            ComplementaryColor[116] = Color.FromHex("#FFFFFF");
            ComplementaryColor[117] = Color.FromHex("#010101");
            ComplementaryColor[118] = Color.FromHex("#FFFFFF");
            ComplementaryColor[119] = Color.FromHex("#DDCBA4");
            ComplementaryColor[120] = Color.FromHex("#A2AAAD");
            ComplementaryColor[121] = Color.FromHex("#BBBCBC");
            ComplementaryColor[122] = Color.FromHex("#FFFFFF");
            ComplementaryColor[123] = Color.FromHex("#C4CED4");
            ComplementaryColor[124] = Color.FromHex("#A2AAAD");
            ComplementaryColor[125] = Color.FromHex("#8D9093");
            ComplementaryColor[126] = Color.FromHex("#A6192E");
            ComplementaryColor[127] = Color.FromHex("#FFFFFF");
            ComplementaryColor[128] = Color.FromHex("#0088CE");
            ComplementaryColor[129] = Color.FromHex("#010101");
            ComplementaryColor[130] = Color.FromHex("#010101");
            ComplementaryColor[131] = Color.FromHex("#010101");
            ComplementaryColor[132] = Color.FromRgb(255, 255, 255);
        }

        /// <summary>
        /// Channel sum ranges 0–3. Below 1.5 counts as dark and gets white text; otherwise black.
        /// For example (0.2, 0.2, 0.2) sums to 0.6 and gives White.
        /// </summary>
        public static Color GetTextColor(this Color color)
        {
            return (color.R + color.G + color.B < 1.5) ? Color.White : Color.Black;
        }
        /// <summary>
        /// Compares brightness as channel sums and needs a gap of at least 0.25. For example white
        /// text (3.0) on (0.9, 0.9, 0.9), which sums to 2.7, differs by 0.3 and counts as visible.
        /// </summary>
        public static bool IsColorVisible(Color text, Color background)
        {
            var textScale = text.R + text.G + text.B;
            var bgScale = background.R + background.G + background.B;
            return Math.Abs(textScale - bgScale) >= 0.25;
        }
        /// <summary>
        /// Reads the team's own hex string, not the id tables above. A null team or null colour
        /// falls back to Black.
        /// </summary>
        public static Color GetPrimaryColor(this Team team)
        {
            if (team == null || team.PrimaryColor == null)
            {
                return Color.Black;
            }
            return Color.FromHex(team.PrimaryColor);
        }


        /// <summary>
        /// A null team or null secondary colour falls back to White, unlike the primary default of
        /// Black.
        /// </summary>
        public static Color GetSecondaryColor(this Team team)
        {
            if (team == null || team.SecondaryColor == null)
            {
                return Color.White;
            }
            return Color.FromHex(team.SecondaryColor);
        }

        /// <summary>
        /// A null team or null complementary colour falls back to White.
        /// </summary>
        public static Color GetComplementaryColor(this Team team)
        {
            if (team == null || team.ComplementaryColor == null)
            {
                return Color.White;
            }
            return Color.FromHex(team.ComplementaryColor);
        }

        /// <summary>
        /// High, Medium, Low and Poor each get a fixed RGB. Any other value gets grey (189, 189,
        /// 189).
        /// </summary>
        public static Color GetColor(this Motivation m)
        {
            if (m == Motivation.High)
            {
                return Color.FromRgb(33, 150, 243);
            }
            if (m == Motivation.Medium)
            {
                return Color.FromRgb(47, 200, 70);
            }
            if (m == Motivation.Low)
            {
                return Color.FromRgb(253, 189, 62);
            }
            if (m == Motivation.Poor)
            {
                return Color.FromRgb(252, 86, 82);
            }
            if (m == Motivation.Poor)
            {
                return Color.FromRgb(183, 28, 28);
            }
            return Color.FromRgb(189, 189, 189);
        }

        /// <summary>
        /// The listed countries get fixed hex colours, with France and Austria sharing one. Any
        /// other country gets "#123da0".
        /// </summary>
        public static Color GetColor(this Country c)
        {
            if (c == Country.CAN || c == Country.CAN)
            {
                return Color.FromHex("#c20000");
            }
            else if (c == Country.DEU)
            {
                return Color.FromHex("#0e1542");
            }
            else if (c == Country.NOR)
            {
                return Color.FromHex("#004078");
            }
            else if (c == Country.ITA)
            {
                return Color.FromHex("#001153");
            }
            else if (c == Country.CHE)
            {
                return Color.FromHex("#c20000");
            }
            else if (c == Country.FRA || c == Country.AUT)
            {
                return Color.FromHex("#001f51");
            }
            else if (c == Country.KAZ)
            {
                return Color.FromHex("#f8ce46");
            }
            else if (c == Country.DNK)
            {
                return Color.FromHex("#C60C30");
            }
            return Color.FromHex("#123da0");
        }

        /// <summary>
        /// Uses "You" as the subject, so for example `OverSalaryCap` reads "You would be over the
        /// salary cap".
        /// </summary>
        public static string GetMessage(this Response r)
        {
            return GetMessage(r, "You");
        }
        /// <summary>
        /// `team` is inserted as the subject for most responses, and for `ContractAlreadyOffered`
        /// as the offer's target. Several responses ignore it. Limits come from `League` at call
        /// time, so the text follows the current config. Any unlisted response yields "Error".
        /// </summary>
        public static string GetMessage(this Response r, string team)
        {
            var s = "Error";
            if (r == Response.OverSalaryCap)
            {
                s = team + " would be over the salary cap";
            }
            else if (r == Response.OverGoalieLimit)
            {
                s = team + " would be over the goalie limit";
            }
            else if (r == Response.MoreThan7Defense)
            {
                s = team + " would have more than 7 defensemen";
            }
            else if (r == Response.MoreThan2Goalies)
            {
                s = team + " would have more than 2 goalies";
            }
            else if (r == Response.MoreThan21Skaters)
            {
                s = team + " would have more than 21 skaters";
            }
            else if (r == Response.MoreThan14Forward)
            {
                s = team + " would have more than 14 forwards";
            }
            else if (r == Response.LessThan6Defense)
            {
                s = team + " would have less than 6 defensemen";
            }
            else if (r == Response.LessThan2Goalies)
            {
                s = team + " would have less than 2 goalies";
            }
            else if (r == Response.LessThan18Skaters)
            {
                s = team + " would have less than 18 skaters";
            }
            else if (r == Response.LessThan12Forward)
            {
                s = team + " would have less than 12 forwards";
            }
            else if (r == Response.OverContractLimit)
            {
                s = team + " would have more than " + League.MaxContract + " contracts";
            }
            else if (r == Response.UnderContractLimit)
            {
                s = team + " would have less than " + League.MinOnRoster + " contracts";
            }
            else if (r == Response.TradeNoItem)
            {
                s = team + " needs to add at least one asset";
            }
            else if (r == Response.PlayerUnderContract)
            {
                s = "This player is already under contract";
            }
            else if (r == Response.ContractAlreadyOffered)
            {
                s = "You already made an offer to " + team;
            }
            else if (r == Response.NotEnoughCapSpace)
            {
                s = "You don't have enough cap space";
            }
            else if (r == Response.ContractRfaAfterDecember)
            {
                s = "You can't offer a contract to an RFA after December 1st";
            }
            else if (r == Response.ContractOfferSheeted)
            {
                s = team + " can't sign a contract because he has an offer sheet";
            }
            else if (r == Response.ContractBoughtOut)
            {
                s = "You need to wait a year to offer a contract to a player that you bought out";
            }
            else if (r == Response.ScoutMaxContract)
            {
                s = "You already have " + League.MAX_SCOUT_TOTAL + " scouts";
            }
            else if (r == Response.CoachMaxContract)
            {
                s = "You already have " + League.MAX_COACH_TOTAL + " coaches";
            }
            else if (r == Response.TooManyForwards)
            {
                s = "You would have too many forwards";
            }
            else if (r == Response.TooManyDefensemens)
            {
                s = "You would have too many defensemen";
            }
            else if (r == Response.TooManyGoalies)
            {
                s = "You would have too many goalies";
            }
            else if (r == Response.OnTournament)
            {
                s = "You can't call up a player from a tournament";
            }
            else if (r == Response.OnInjuryReserve)
            {
                s = "You can't call up a player on injury reserve";
            }
            else if (r == Response.NextYearOverCap)
            {
                s = team + " would be over the salary cap next year";
            }
            else if (r == Response.HaveOfferSheet)
            {
                s = team + " is involved in an offer sheet";
            }
            else if (r == Response.RFADeadlinePassed)
            {
                s = "You can't sign an RFA after December 1st";
            }
            return s;
        }

        /// <summary>
        /// Both listed help topics share one sentence. Any other topic yields "".
        /// </summary>
        public static string GetMessage(this Help h)
        {
            var s = "";
            if (h == Help.RosterMoveAddPlayer)
            {
                s = "Click on an empty slot to add a player";
            }
            if (h == Help.TradeAddPlayer)
            {
                s = "Click on an empty slot to add a player";
            }
            return s;
        }

        /// <summary>
        /// Checks the 11/12/13 endings before 1/2/3, so 11, 112 and 213 get "th" while 21, 102 and
        /// 33 get "st", "nd" and "rd". Zero gets "th". With `keepNum`, 21 returns "21st"; otherwise
        /// just "st".
        /// </summary>
        public static string GetFullIntSuffix(int num, bool keepNum = false)
        {
            var value = num.ToString();
            string suffix = "th";
            if (value.EndsWith("11"))
                suffix = "th";

            else if (value.EndsWith("12"))
                suffix = "th";

            else if (value.EndsWith("13"))
                suffix = "th";

            else if (value.EndsWith("1"))
                suffix = "st";

            else if (value.EndsWith("2"))
                suffix = "nd";

            else if (value.EndsWith("3"))
                suffix = "rd";
            if (keepNum)
            {
                return value + suffix;
            }
            return suffix;
        }

        /// <summary>
        /// Ranks the labels `GetPotentialString` produces, from "Franchise" 7 down to "Depth" 1,
        /// with any other text 0. Position-specific labels share a rank, e.g. "Top 4" and "Starter"
        /// are both 5. This scale differs from the enum overload, where Franchise is 6.
        /// </summary>
        public static int GetPotentialOrder(string p)
        {
            int order;
            if (p == "Franchise")
            {
                order = 7;
            }
            else if (p == "Elite")
            {
                order = 6;
            }
            else if (p == "Top 4" || p == "Starter")
            {
                order = 5;
            }
            else if (p == "Top 6")
            {
                order = 4;
            }
            else if (p == "Top 9" || p == "Low Starter")
            {
                order = 3;
            }
            else if (p == "4th line" || p == "7th D" || p == "Backup")
            {
                order = 2;
            }
            else if (p == "Depth")
            {
                order = 1;
            }
            else
            {
                order = 0;
            }
            return order;
        }

        /// <summary>
        /// Splits a "a-b-c" record on '-'. With `PointSystem` 0 it computes a×2 + c; otherwise a×3
        /// + b×2 + c. For example "10-5-3" gives 23 under system 0 and 43 otherwise. Fewer than
        /// three parts or non-numeric parts throw.
        /// </summary>
        public static int GetPointsFromRecord(string record)
        {
            var split = record.Split('-');
            if (League.GameConfig.PointSystem == 0)
            {
                return Convert.ToInt32(split[0]) * 2 + Convert.ToInt32(split[2]);
            }
            else
            {
                return Convert.ToInt32(split[0]) * 3 + Convert.ToInt32(split[1]) * 2 + Convert.ToInt32(split[2]);
            }
        }

        /// <summary>
        /// Contender 3, Pretender 2, Retooling 1, Rebuilding 0. Any other text gets 4, which sorts
        /// above Contender.
        /// </summary>
        public static int GetStatusOrder(string p)
        {
            int order = 4;
            if (p == "Contender")
            {
                order = 3;
            }
            else if (p == "Pretender")
            {
                order = 2;
            }
            else if (p == "Retooling")
            {
                order = 1;
            }
            else if (p == "Rebuilding")
            {
                order = 0;
            }
            return order;
        }

        /// <summary>
        /// High 4, Medium 3, Low 2, Poor 1, and anything else 0.
        /// </summary>
        public static int GetMotivationOrder(string p)
        {
            int order = 5;
            if (p == "High")
            {
                order = 4;
            }
            else if (p == "Medium")
            {
                order = 3;
            }
            else if (p == "Low")
            {
                order = 2;
            }
            else if (p == "Poor")
            {
                order = 1;
            }
            else
            {
                order = 0;
            }
            return order;
        }

        /// <summary>
        /// Ranks the enum from Franchise 6 to Depth 1, with any other value 0. Do not compare these
        /// ranks with the string overload's, which run one higher at the top.
        /// </summary>
        public static int GetPotentialOrder(this Potential p)
        {
            int order;
            if (p == Potential.Franchise)
            {
                order = 6;
            }
            else if (p == Potential.Elite)
            {
                order = 5;
            }
            else if (p == Potential.Top6)
            {
                order = 4;
            }
            else if (p == Potential.Top9)
            {
                order = 3;
            }
            else if (p == Potential.Bottom9)
            {
                order = 2;
            }
            else if (p == Potential.Depth)
            {
                order = 1;
            }
            else
            {
                order = 0;
            }
            return order;
        }

        /// <summary>
        /// TOP1 ranks 11 down to R6 at 1. Any other string, including "R7", gets 0.
        /// </summary>
        public static int GetDraftTierOrder(string s)
        {
            if (s == "TOP1")
            {
                return 11;
            }
            else if (s == "TOP3")
            {
                return 10;
            }
            else if (s == "TOP5")
            {
                return 9;
            }
            else if (s == "TOP10")
            {
                return 8;
            }
            else if (s == "TOP20")
            {
                return 7;
            }
            else if (s == "R1")
            {
                return 6;
            }
            else if (s == "R2")
            {
                return 5;
            }
            else if (s == "R3")
            {
                return 4;
            }
            else if (s == "R4")
            {
                return 3;
            }
            else if (s == "R5")
            {
                return 2;
            }
            else if (s == "R6")
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// A leading '+' is stripped before conversion, while a leading '-' is handled by `Convert`
        /// itself. So "+5" gives 5, "-3" gives -3 and "0" gives 0. An empty string throws on
        /// `s[0]`.
        /// </summary>
        public static int GetPlusMinus(string s)
        {
            if (s[0] == '+')
            {
                return Convert.ToInt32(s.Substring(1, s.Length - 1));
            }
            return Convert.ToInt32(s);
        }

        /// <summary>
        /// Only `Handed.R` maps to "Right"; every other value reads "Left".
        /// </summary>
        public static string GetString(this Handed h)
        {
            if (h == Handed.R)
            {
                return "Right";
            }
            else
            {
                return "Left";
            }
        }

        /// <summary>
        /// Spells out each listed player-type code. Any other value gives "".
        /// </summary>
        public static string GetString(this PlayerType p)
        {
            if (p == PlayerType.DFD)
            {
                return "Defensive Defenseman";
            }
            else if (p == PlayerType.ENF)
            {
                return "Enforcer";
            }
            else if (p == PlayerType.HYB)
            {
                return "Hybrid";
            }
            else if (p == PlayerType.OFD)
            {
                return "Offensive Defenseman";
            }
            else if (p == PlayerType.PLM)
            {
                return "Playmaker";
            }
            else if (p == PlayerType.PWF)
            {
                return "Power Forward";
            }
            else if (p == PlayerType.SNP)
            {
                return "Sniper";
            }
            else if (p == PlayerType.TWD)
            {
                return "Two Way Defenseman";
            }
            else if (p == PlayerType.TWF)
            {
                return "Two Way Forward";
            }
            return "";
        }

        /// <summary>
        /// Ranks and rounds are spelled out with spaces, e.g. `TOP10` gives "TOP 10" and `R3` gives
        /// "ROUND 3". Unlisted values give "".
        /// </summary>
        public static string GetString(this DraftClass p)
        {
            switch (p)
            {
                case DraftClass.TOP1:
                    return "TOP 1";
                case DraftClass.TOP3:
                    return "TOP 3";
                case DraftClass.TOP5:
                    return "TOP 5";
                case DraftClass.TOP10:
                    return "TOP 10";
                case DraftClass.TOP20:
                    return "TOP 20";
                case DraftClass.R1:
                    return "ROUND 1";
                case DraftClass.R2:
                    return "ROUND 2";
                case DraftClass.R3:
                    return "ROUND 3";
                case DraftClass.R4:
                    return "ROUND 4";
                case DraftClass.R5:
                    return "ROUND 5";
                case DraftClass.R6:
                    return "ROUND 6";
                case DraftClass.R7:
                    return "ROUND 7";
                default:
                    return "";
            }
        }

        /// <summary>
        /// C, LW, RW and D are spelled out. Any other value reads "Goaltender".
        /// </summary>
        public static string GetString(this Position p)
        {
            if (p == Position.C)
            {
                return "Center";
            }
            if (p == Position.LW)
            {
                return "Left Wing";
            }
            if (p == Position.RW)
            {
                return "Right Wing";
            }
            if (p == Position.D)
            {
                return "Defenseman";
            }
            return "Goaltender";
        }

        /// <summary>
        /// Stores the page name on `App` and forwards it to the platform service. Unlike the
        /// neighbouring setters there is no try/catch, so a service failure propagates.
        /// </summary>
        public static void SetActivePage(string name)
        {
            App.ActivePage = name;
            DependencyService.Get<IHLM>().SetActivePage(name);
        }
        /// <summary>
        /// Forwards to the platform service. Any failure is ignored.
        /// </summary>
        public static void SetInformation(string name)
        {
            try
            {
                DependencyService.Get<IHLM>().SetInformation(name);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Forwards to the platform service. Any failure is ignored.
        /// </summary>
        public static void SetTouchedButton(string name)
        {
            try
            {
                DependencyService.Get<IHLM>().SetTouchedButton(name);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Keeps at most five names, dropping the oldest when a sixth arrives. The window is then
        /// sent as one string, e.g. "A, B, " for two entries, trailing separator included. Platform
        /// errors are ignored.
        /// </summary>
        public static void SetHistory(string name)
        {
            PageHistory.Add(name);
            if (PageHistory.Count() > 5)
            {
                PageHistory.RemoveAt(0);
            }
            try
            {
                string s = "";
                foreach (var his in PageHistory)
                {
                    s += his + ", ";
                }
                DependencyService.Get<IHLM>().SetHistory(s);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Forwards directly with no error handling.
        /// </summary>
        public static void SetActiveDate(string name)
        {
            DependencyService.Get<IHLM>().SetActiveDate(name);
        }

        /// <summary>
        /// Forwards directly. The new-career, load and challenge-load paths call this with the user
        /// team's city.
        /// </summary>
        public static void SetActiveTeam(string name)
        {
            DependencyService.Get<IHLM>().SetActiveTeam(name);
        }

        /// <summary>
        /// Asks the store-review plugin to show its review prompt.
        /// </summary>
        public static void RateUs()
        {
            CrossStoreReview.Current.RequestReview();
        }

        public static string GetActivePage()
        {
            return App.ActivePage;
        }

        public static bool IsSmall()
        {
            return App.IsSmall;
        }

        /// <summary>
        /// Column widths for list layouts depend on `IsSmall`. For example Name is 100 on small
        /// layouts and 125 otherwise, and SingleStat is 30 versus 40. Any unlisted column kind
        /// gives 0.
        /// </summary>
        public static int GetListWidth(ListWidth lw)
        {
            var isSmall = IsSmall();
            var width = 0;
            if (isSmall)
            {
                if (lw == ListWidth.Name)
                {
                    width = 100;
                }
                else if (lw == ListWidth.Contract)
                {
                    width = 80;
                }
                else if (lw == ListWidth.Position)
                {
                    width = 40;
                }
                else if (lw == ListWidth.DoubleStat)
                {
                    width = 40;
                }
                else if (lw == ListWidth.Potential)
                {
                    width = 80;
                }
                else if (lw == ListWidth.Status)
                {
                    width = 80;
                }
                else if (lw == ListWidth.TripleStat)
                {
                    width = 50;
                }
                else if (lw == ListWidth.TradeValue)
                {
                    width = 80;
                }
                else if (lw == ListWidth.SingleStat)
                {
                    width = 30;
                }
                else if (lw == ListWidth.Six)
                {
                    width = 60;
                }
                else if (lw == ListWidth.Seven)
                {
                    width = 70;
                }
            }
            else
            {

                if (lw == ListWidth.Name)
                {
                    width = 125;
                }
                else if (lw == ListWidth.Contract)
                {
                    width = 100;
                }
                else if (lw == ListWidth.Position)
                {
                    width = 50;
                }
                else if (lw == ListWidth.DoubleStat)
                {
                    width = 50;
                }
                else if (lw == ListWidth.Potential)
                {
                    width = 100;
                }
                else if (lw == ListWidth.Status)
                {
                    width = 100;
                }
                else if (lw == ListWidth.TripleStat)
                {
                    width = 60;
                }
                else if (lw == ListWidth.TradeValue)
                {
                    width = 100;
                }
                else if (lw == ListWidth.SingleStat)
                {
                    width = 40;
                }
                else if (lw == ListWidth.Six)
                {
                    width = 70;
                }
                else if (lw == ListWidth.Seven)
                {
                    width = 80;
                }
            }
            
            return width;
        }

        public static void SetToolbarColor(Xamarin.Forms.Color background)
        {
            App.SetToolbarColor(background);
        }

        public static void SetToolbarColor()
        {
            App.SetToolbarColor();
        }

        /// <summary>
        /// Copies the whole input, then closes output before input, so both streams are unusable
        /// afterwards.
        /// </summary>
        public static void CopyFile(Stream input, Stream output)
        {
            input.CopyTo(output);
            output.Close();
            input.Close();
        }

        /// <summary>
        /// Seeds the picks file from the bundled original when it is missing or `force` is set;
        /// `File.Create` truncates an existing file. The Roster folder under local storage must
        /// already exist, since `File.Create` does not create directories.
        /// </summary>
        public static void CreatePicks(bool force)
        {
            if (force || !System.IO.File.Exists(FileSystem.Current.LocalStorage.Path + "/Roster/picks.txt"))
            {
                Stream input = League.FileLoad.LoadOriginalPicks();
                Stream output = System.IO.File.Create(FileSystem.Current.LocalStorage.Path + "/Roster/picks.txt");
                CopyFile(input, output);
            }
        }

        /// <summary>
        /// Same seeding rule as `CreatePicks`, applied to the rookies file.
        /// </summary>
        public static void CreateRookie(bool force)
        {
            if (force || !System.IO.File.Exists(FileSystem.Current.LocalStorage.Path + "/Roster/rookie.txt"))
            {
                Stream input = League.FileLoad.LoadOriginalRookies();
                Stream output = System.IO.File.Create(FileSystem.Current.LocalStorage.Path + "/Roster/rookie.txt");
                CopyFile(input, output);
            }
        }
        /// <summary>
        /// Removes all custom data from the active roster and clears the league's edit and
        /// custom-player lists. `LoadTeamAssets` runs last, so assets are rebuilt without the
        /// cleared edits.
        /// </summary>
        public static void ResetRoster()
        {
            var allPlayers = League.CustomPlayer.Where(x => x.Custom).ToList();
            League.ActiveRoster.DeleteCustoms();
            League.EditedPick.Clear();
            League.EditedPlayer.Clear();
            League.CustomPlayer.Clear();
            League.LoadTeamAssets();
        }
        /// <summary>
        /// Shows or hides each side-bar entry from the current league day, and must be re-run
        /// whenever `League.Today` or the lottery and draft completion flags change.
        /// </summary>
        public static void SetSideBar()
        {
            // Lottery and Draft stay visible on their day only until the league marks them done.
            if (League.Today.Lottery && !League.LotteryDone)
            {
                App.SetVisible(new List<string> { "Lottery" });
            }
            else
            {
                App.SetInvisible(new List<string> { "Lottery" });
            }
            if (League.Today.Draft && !League.DraftDone)
            {
                App.SetVisible(new List<string> { "Draft" });
            }
            else
            {
                App.SetInvisible(new List<string> { "Draft" });
            }
            if (League.Today.RetirementDay)
            {
                App.SetVisible(new List<string> { "Retirement" });
            }
            else
            {
                App.SetInvisible(new List<string> { "Retirement" });
            }
            // Trade and TradeHistory are mutually exclusive: exactly one of them is visible on any
            // day.
            if (League.Today.Trade)
            {
                App.SetVisible(new List<string> { "Trade" });
                App.SetInvisible(new List<string> { "TradeHistory" });
            }
            else
            {
                App.SetVisible(new List<string> { "TradeHistory" });
                App.SetInvisible(new List<string> { "Trade" });
            }
            // FreeAgency opens only on trading days that are not the deadline day.
            if (League.Today.Trade && !League.Today.TradeDeadLineDay)
            {
                App.SetVisible(new List<string> { "FreeAgency" });
            }
            else
            {
                App.SetInvisible(new List<string> { "FreeAgency" });
            }
            if (League.Today.Offseason)
            {
                App.SetInvisible(new List<string> { "RosterMove" });
            }
            else
            {
                App.SetVisible(new List<string> { "RosterMove" });
            }
            // Playoff entries show during the playoffs and also from month 5 through month 8
            // inclusive. For example month 9 outside the playoffs hides them.
            if (League.Today.Playoff || (League.Today.Date.Month >= 5  && League.Today.Date.Month < 9))
            {
                App.SetVisible(new List<string> { "Playoffs", "PlayoffStats" });
            }
            else
            {
                App.SetInvisible(new List<string> { "Playoffs", "PlayoffStats" });
            }
            // Contract shows during the extension period or under the same condition as
            // FreeAgency.
            if (League.Today.ContractExtensionPeriod || (League.Today.Trade && !League.Today.TradeDeadLineDay))
            {
                App.SetVisible(new List<string> { "Contract" });
            }
            else
            {
                App.SetInvisible(new List<string> { "Contract" });
            }
        }

        /// <summary>
        /// Shows an interstitial only while ads are enabled. The call is marshalled onto the UI
        /// thread through the platform `IAdInterstitial` service.
        /// </summary>
        public static void Intersitial()
        {
            if (App.Ads)
            {
                Device.BeginInvokeOnMainThread(() =>
                   {
                       DependencyService.Get<IAdInterstitial>().ShowAd(true);
                   });
            }
        }

        /// <summary>
        /// Pushes the `ProNotification` popup without awaiting it.
        /// </summary>
        public static void DefaultInterstitial()
        {

            PopupNavigation.Instance.PushAsync(new ProNotification(null));
        }

        /// <summary>
        /// Increments the pending-interstitial counter, capped at 3. For example 3 stays 3.
        /// </summary>
        public static void AddIntersitial()
        {
            App.MustShowIntersitial++;
            App.MustShowIntersitial = Math.Min(App.MustShowIntersitial, 3);
        }

        /// <summary>
        /// Decrements the counter, floored at 0, so the counter always stays within 0–3.
        /// </summary>
        public static void RemoveIntersitial()
        {
            App.MustShowIntersitial--;
            App.MustShowIntersitial = Math.Max(App.MustShowIntersitial, 0);
        }

        /// <summary>
        /// `async void` result handler. A failure only shows an error. A success pops the top popup
        /// (errors ignored), thanks the user, writes the purchase token and switches to pro.
        /// </summary>
        public static async void PurchaseResult(bool success)
        {
            if (!success)
            {
                await PopupNavigation.PushAsync(new Notification("Purchase failed", NotificationType.Error));
            }
            else
            {
                try
                {
                        await PopupNavigation.Instance.PopAsync();
                }
                catch (Exception)
                {
                }
                await PopupNavigation.PushAsync(new Notification("Thank you for your purchase", NotificationType.Success));
                WriteToken();
                SetPro(success);
            }
        }

        /// <summary>
        /// Pro disables ads, writes the SecureStorage key without awaiting it and sets `MAX_YEAR`
        /// to -1. Non-pro resets the key and replaces `GeneralGameConfig` with a fixed default
        /// configuration.
        /// </summary>
        public static void SetPro(bool pro)
        {
            App.Pro = pro;
            App.Ads = !pro;
            if (pro)
            {
                WriteKey();
                League.MAX_YEAR = -1;
            }
            else
            {
                ResetKey();
                App.GeneralGameConfig = new Hockey_Legacy_2.Model.Config(1.1f, true, 0, true, true, false, false, false, true, 2, true, true, true, true, false, true, true, true, 2, false, false, true, false, 1f, true, true, 3, true, false, 0, false, true, false, 10, "My Name", true, 0, false, false, false, true, 1f, true, true, 1, true, 1, false, true);
            }
        }

        /// <summary>
        /// Any failure loading or validating the purchase token counts as no token.
        /// </summary>
        private static bool HasToken()
        {
            try
            {
                var purchase = new PurchaseToken();
                purchase.Load();
                return purchase.IsValid();
            }
            catch (Exception)
            {
                return false;
            }
        }
        private static void WriteToken()
        {
            var purchase = new PurchaseToken();
            purchase.Save();
        }

        /// <summary>
        /// Removes the token file "appsig.bin" from local storage if present. Errors are ignored.
        /// </summary>
        private static void DeleteToken()
        {
            try
            {
                if (System.IO.File.Exists(FileSystem.Current.LocalStorage.Path + "/appsig.bin"))
                {
                    System.IO.File.Delete(FileSystem.Current.LocalStorage.Path + "/appsig.bin");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the "install" entry from SecureStorage; null is treated as "". It is accepted when
        /// it equals the first constant, or when it contains the marker text followed by '-' and a
        /// "Y.M.D" date not earlier than now. A missing date, wrong part count, bad number or
        /// invalid date returns false, the last two through the catch.
        /// </summary>
        private static async Task<bool> HasKey()
        {
            try
            {
                var data3 = await SecureStorage.GetAsync("install");
                const string lastdigitkey = "4790292041";
                const string crackedKey = "hlmproSecuredKey";
                var s = data3 == null ? "" : data3.ToString();
                if (s == lastdigitkey || s.Contains(crackedKey))
                {
                    if (s.Contains(crackedKey))
                    {
                        // The date is the second '-'-separated piece and must split on '.' into
                        // exactly three integers.
                        var splits = s.Split('-');
                        if (splits.Length > 1)
                        {
                            var d = splits[1].Split('.');
                            if (d.Length == 3)
                            {
                                var year = Convert.ToInt32(d[0]);
                                var month = Convert.ToInt32(d[1]);
                                var ddd = Convert.ToInt32(d[2]);
                                var capturedDate = new DateTime(year, month, ddd);
                                if (capturedDate >= DateTime.Now)
                                {
                                    return true;
                                }
                            }
                        }
                        return false;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes a new key only when the current one fails `HasKey`. The key is the marker text
        /// plus the date 21 days ahead, formatted without padding. An existing valid key therefore
        /// keeps its expiry, and storage errors are ignored.
        /// </summary>
        public static async Task WriteKey()
        {
            try
            {
                if (!await HasKey())
                {
                    var date = DateTime.Now.AddDays(21);
                    var dateString = date.Year.ToString() + "." + date.Month.ToString() + "." + date.Day.ToString();
                    await SecureStorage.SetAsync("install", "hlmproSecuredKey-" + dateString);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Overwrites the entry with "0", which `HasKey` rejects. Errors are ignored.
        /// </summary>
        public static async Task ResetKey()
        {
            try
            {
                await SecureStorage.SetAsync("install", "0");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only full `NetworkAccess.Internet` counts as online. The method has no awaits, so it
        /// completes synchronously.
        /// </summary>
        public static async Task<bool> RestoreCheckInternet()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        /// <summary>
        /// A valid token sets the result true. When `App.Pro` is false, the SecureStorage key then
        /// overrides it: true only with a valid key, and otherwise false with the key reset. So
        /// with `App.Pro` false, a token alone is not enough.
        /// </summary>
        public static async Task<bool> RestoreVerifyCache()
        {
            var connected = false;
            if (HasToken())
            {
                connected = true;
            }
            if (!App.Pro)
            {
                if (await HasKey())
                {
                    connected = true;
                }
                else
                {
                    connected = false;
                    ResetKey();
                }
            }
            return connected;
        }

        /// <summary>
        /// Opens the billing connection for in-app purchases. `Restore` closes it in its finally
        /// block.
        /// </summary>
        public static async Task<bool> RestoreConnectStore()
        {
            var result = await CrossInAppBilling.Current.ConnectAsync(Plugin.InAppBilling.ItemType.InAppPurchase);
            return result;
        }

        /// <summary>
        /// A purchase of "lantalio.pro" in the store's list writes the token and key and returns
        /// true. A null list or no match deletes the token, resets the key and returns false.
        /// </summary>
        public static async Task<bool> RestoreItemPurchased()
        {
            var inAppBillingPurchases = await CrossInAppBilling.Current.GetPurchasesAsync(Plugin.InAppBilling.ItemType.InAppPurchase);
            string productid = "lantalio.pro";
            if (inAppBillingPurchases?.Any(p => p.ProductId == productid) ?? false)
            {
                WriteToken();
                WriteKey();
                return true;
            }
            else
            {
                DeleteToken();
                ResetKey();
                return false;
            }
        }

        public static async Task RestoreDisconnect()
        {
            await CrossInAppBilling.Current.DisconnectAsync();
        }

        /// <summary>
        /// Sets the pro flags from the best available source. Offline, or when the store cannot be
        /// reached, the cached token and key decide. Otherwise the store's purchase list decides.
        /// On errors without an alert, the token is used only if the store never connected.
        /// </summary>
        public static async Task Restore(bool showAlert = false)
        {
            var internet = await RestoreCheckInternet();
            bool connected = false;
            if (!internet)
            {
                if (await RestoreVerifyCache())
                {
                    App.Pro = true;
                    App.Ads = false;
                }
                else
                {
                    App.Pro = false;
                    App.Ads = true;
                }
                App.SetMainMenu();
            }
            else
            {
                try
                {
                    connected = await RestoreConnectStore();
                    if (!connected)
                    {
                        if (await RestoreVerifyCache())
                        {
                            App.Pro = true;
                            App.Ads = false;
                        }
                        else
                        {
                            App.Pro = false;
                            App.Ads = true;
                        }
                        App.SetMainMenu();
                        // Although this returns from inside the try, the finally block still runs,
                        // disconnecting billing and setting the main menu a second time.
                        return;
                    }
                    if (await RestoreItemPurchased())
                    {
                        if (showAlert)
                        {
                            // The "restored" notice appears only when the caller asked for alerts.
                            await PopupNavigation.PushAsync(new Notification("Item restored!", NotificationType.Success));
                        }
                        App.Pro = true;
                        App.Ads = false;
                        App.SetMainMenu();
                        return;
                    }
                    else
                    {
                        App.Pro = false;
                        App.Ads = true;
                    }

                }
                catch (InAppBillingPurchaseException pEx)
                {
                    if (showAlert)
                    {
                        await PopupNavigation.PushAsync(new Notification("An error prevented the item to be restored", NotificationType.Error));
                    }
                    else
                    {
                        // `connected` is false only when the exception happened before or during
                        // the store connection. In that case a stored token restores pro and
                        // rewrites the key; otherwise all cached pro state is cleared.
                        if (!connected && HasToken())
                        {
                            App.Pro = true;
                            App.Ads = false;

                            WriteKey();
                        }
                        else
                        {
                            App.Pro = false;
                            App.Ads = true;
                            DeleteToken();
                            ResetKey();
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (showAlert)
                    {
                        await PopupNavigation.PushAsync(new Notification("An error prevented the item to be restored", NotificationType.Error));
                    }
                    else
                    {
                        if (!connected && HasToken())
                        {
                            App.Pro = true;
                            App.Ads = false;

                            WriteKey();
                        }
                        else
                        {
                            App.Pro = false;
                            App.Ads = true;
                            DeleteToken();
                            ResetKey();
                        }
                    }
                }
                finally
                {
                    // Runs on every online path, including early returns and exceptions, so
                    // billing is always disconnected and the main menu refreshed.
                    await RestoreDisconnect();
                    App.SetMainMenu();
                }
            }
        }

        /// <summary>
        /// Checks pro status, quietly when `showAlert` is false. Only a quiet call with no network
        /// at all falls back to the token and key offline. Online, the store purchase list decides.
        /// Unlike `Restore`, a found purchase rewrites only the key, not the token.
        /// </summary>
        public static async Task CheckPurchase(bool showAlert)
        {
            bool connected = false;
            try
            {
                var internet = Connectivity.NetworkAccess;
                // Limited connectivity still goes to the store; only `NetworkAccess.None` takes
                // the offline branch.
                if (!showAlert && internet == NetworkAccess.None)
                {
                    if (HasToken())
                    {
                        App.Pro = true;
                        App.Ads = false;
                    }
                    if (!App.Pro)
                    {
                        if (await HasKey())
                        {
                            App.Pro = true;
                            App.Ads = false;
                        }
                        else
                        {
                            App.Pro = false;
                            App.Ads = true;
                            ResetKey();
                        }
                    }
                    // Returning from inside the try still runs the finally block, which
                    // disconnects and, for quiet calls, refreshes the main menu.
                    return;
                }
                connected = await CrossInAppBilling.Current.ConnectAsync(Plugin.InAppBilling.ItemType.InAppPurchase);
                // When `showAlert` is true, this branch shows an error but does not return, so
                // execution continues to the purchase query below.
                if (!connected)
                {
                    if (showAlert)
                    {
                        await PopupNavigation.PushAsync(new Notification("Can't connect with the server", NotificationType.Error));
                    }
                    else
                    {
                        if (await HasKey())
                        {
                            App.Pro = true;
                            App.Ads = false;
                        }
                        else
                        {
                            App.Pro = false;
                            App.Ads = true;
                            ResetKey();
                        }
                        App.SetMainMenu();
                        return;
                    }
                }
                var inAppBillingPurchases = await CrossInAppBilling.Current.GetPurchasesAsync(Plugin.InAppBilling.ItemType.InAppPurchase);
                string productid = "lantalio.pro";
                if (inAppBillingPurchases?.Any(p => p.ProductId == productid) ?? false)
                {
                    if (showAlert)
                    {
                        await PopupNavigation.PushAsync(new Notification("Thank you for buying the pro version", NotificationType.Success));
                    }
                    WriteKey();
                    App.Pro = true;
                    App.Ads = false;
                }
                else
                {
                    App.Pro = false;
                    App.Ads = true;
                    ResetKey();
                }
            }
            catch (InAppBillingPurchaseException pEx)
            {
                if (showAlert)
                {
                    await PopupNavigation.PushAsync(new Notification("An error prevented the item to be restored", NotificationType.Error));
                }
                else
                {
                    // After a billing error, the key is trusted only if the store never connected.
                    // The generic catch below trusts the key regardless.
                    if (!connected && await HasKey())
                    {
                        App.Pro = true;
                        App.Ads = false;
                    }
                    else
                    {
                        App.Pro = false;
                        App.Ads = true;
                        ResetKey();
                    }
                }
            }
            catch (Exception ex)
            {
                if (showAlert)
                {
                    await PopupNavigation.PushAsync(new Notification("An error prevented the item to be restored", NotificationType.Error));
                }
                else
                {
                    if (await HasKey())
                    {
                        App.Pro = true;
                        App.Ads = false;
                    }
                    else
                    {
                        App.Pro = false;
                        App.Ads = true;
                        ResetKey();
                    }
                }
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
                // Interactive calls leave the current screen in place; only quiet checks rebuild
                // the main menu.
                if (!showAlert)
                {
                    App.SetMainMenu();
                }
            }
        }

        /// <summary>
        /// Connects, then asks the store to buy "lantalio.pro". On non-Android platforms the result
        /// is handled here through `PurchaseResult`. On Android that is left to the `onPurchase`
        /// callback, which runs only for a non-null purchase. An "already owned" error restores pro
        /// locally. The connection is closed in every case.
        /// </summary>
        public static async Task Purchase(Action<InAppBillingPurchase> onPurchase)
        {
            try
            {
                string productId = "lantalio.pro";
                var connected = await CrossInAppBilling.Current.ConnectAsync(Plugin.InAppBilling.ItemType.InAppPurchase);
                if (!connected)
                {
                    await PopupNavigation.PushAsync(new Notification("Can't connect with the server", NotificationType.Error));
                    return;
                }
                var purchase = await CrossInAppBilling.Current.PurchaseAsync(productId, Plugin.InAppBilling.ItemType.InAppPurchase, "apppayload");
                // `PurchaseResult` is `async void`, so it is not awaited and continues after this
                // method moves on.
                if (Device.RuntimePlatform != "Android")
                {
                    PurchaseResult(purchase != null);
                }
                if (purchase != null)
                {
                    onPurchase?.Invoke(purchase);
                }
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                // Treats the owned item as a purchase: token and key are written and both pro
                // flags set. `SetPro` is not called, so `MAX_YEAR` is left as it is.
                if (purchaseEx.PurchaseError == PurchaseError.AlreadyOwned)
                {
                    WriteToken();
                    WriteKey();
                    App.Pro = true;
                    App.Ads = false;
                    await PopupNavigation.PushAsync(new Notification("You already bought LANTALIO pro", NotificationType.Success));
                }
                else
                {
                    await PopupNavigation.PushAsync(new Notification(purchaseEx.Message, NotificationType.Error));
                }
            }
            catch (Exception ex)
            {
                // This is the `Notification` helper below, not a popup constructor call.
                Notification("An error occured", NotificationType.Error);
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }

        /// <summary>
        /// Wall-clock milliseconds for the action. A null action is skipped, giving about 0.
        /// </summary>
        public static long GetTimeElapsed(Action action)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            action?.Invoke();
            stopwatch.Stop();
            return stopwatch.ElapsedMilliseconds;
        }

        /// <summary>
        /// The supported way to change the theme, since the `Theme` property setter is empty.
        /// </summary>
        public static void SetTheme(Visual.Theme t)
        {
            Controller.UserConfig.Theme = t;
        }

        /// <summary>
        /// Milliseconds since the Unix epoch. `DateTime` subtraction ignores `Kind`, so a local
        /// time yields a value shifted by the local offset.
        /// </summary>
        public static long GetEpoch(this DateTime d)
        {
            return (long)((d - new DateTime(1970, 1, 1)).TotalMilliseconds);
        }

        public static string SplitCap(this string s)
        {
            return Conv.ToSpaceCapital(s, true);
        }

        /// <summary>
        /// Top6, Top9 and Bottom9 are relabelled by position: defensemen get "Top 4", "Top 6" and
        /// "7th D", goalies "Starter", "Low Starter" and "Backup", and others "Top 6", "Top 9" and
        /// "4th line". Other potentials use the enum name, e.g. "Franchise". These are the strings
        /// `GetPotentialOrder(string)` ranks.
        /// </summary>
        public static string GetPotentialString(this Hockey_Legacy_2.Enumerable.Potential potential, Hockey_Legacy_2.Enumerable.Position position)
        {
            string s;
            if (potential == Potential.Top6)
            {
                if (position == Position.D)
                {
                    s = "Top 4";
                }
                else if (position == Position.G)
                {
                    s = "Starter";
                }
                else
                {
                    s = "Top 6";
                }
            }
            else if (potential == Potential.Top9)
            {
                if (position == Position.D)
                {
                    s = "Top 6";
                }
                else if (position == Position.G)
                {
                    s = "Low Starter";
                }
                else
                {
                    s = "Top 9";
                }
            }
            else if (potential == Potential.Bottom9)
            {
                if (position == Position.D)
                {
                    s = "7th D";
                }
                else if (position == Position.G)
                {
                    s = "Backup";
                }
                else
                {
                    s = "4th line";
                }
            }
            else
            {
                s = potential.ToString();
            }
            return s;
        }

        /// <summary>
        /// Major head and assistant roles get fixed codes. Any other role is labelled with
        /// `League.Leagues[1]`'s abbreviation, so at least two leagues must be loaded.
        /// </summary>
        public static string GetCoachingRoleString(this CoachingRole c)
        {
            if (c == CoachingRole.MajorHeadCoach)
            {
                return "HC";
            }
            if (c == CoachingRole.MajorAssistantCoach)
            {
                return "AS";
            }
            return League.Leagues[1].Abbreviation + " HC";
        }

        /// <summary>
        /// Major roles use `League.Leagues[0]`'s abbreviation and any other role uses
        /// `League.Leagues[1]`'s.
        /// </summary>
        public static string GetCoachingRoleFullString(this CoachingRole c)
        {
            if (c == CoachingRole.MajorHeadCoach)
            {
                return League.Leagues[0].Abbreviation + " Head Coach";
            }
            if (c == CoachingRole.MajorAssistantCoach)
            {
                return League.Leagues[0].Abbreviation + " Assistant Coach";
            }
            return League.Leagues[1].Abbreviation + " Head Coach";
        }

        /// <summary>
        /// Offensive gives "OFF", Defensive "DEF", and anything else "BAL".
        /// </summary>
        public static string GetPlayStyleString(this Hockey_Legacy_2.Enumerable.PlayStyle p)
        {
            if (p == PlayStyle.Offensive)
            {
                return "OFF";
            }
            else if (p == PlayStyle.Defensive)
            {
                return "DEF";
            }
            return "BAL";
        }
        /// <summary>
        /// Contender gives "CON", Pretender "PRE", and any other status "REB".
        /// </summary>
        public static string GetStatusString(this Hockey_Legacy_2.Enumerable.Status s)
        {
            if (s == Status.Contender)
            {
                return "CON";
            }
            else if (s == Status.Pretender)
            {
                return "PRE";
            }
            return "REB";
        }

        /// <summary>
        /// The first letter found in the order A–E sets 90 down to 50, and a "+" adds 1 or a "-"
        /// subtracts 1. For example "B+" gives 81, "C-" gives 69, "F" gives 0 and "F-" gives -1.
        /// Because this uses `Contains`, "AB" gives 90.
        /// </summary>
        public static int GetLetterInt(string letter)
        {
            int number = 0;
            if (letter.Contains("A"))
            {
                number = 90;
            }
            else if (letter.Contains("B"))
            {
                number = 80;
            }
            else if (letter.Contains("C"))
            {
                number = 70;
            }
            else if (letter.Contains("D"))
            {
                number = 60;
            }
            else if (letter.Contains("E"))
            {
                number = 50;
            }
            if (letter.Contains("+"))
            {
                number += 1;
            }
            else if (letter.Contains("-"))
            {
                number -= 1;
            }
            return number;
        }

        /// <summary>
        /// Same measurement as `GetTimeElapsed`, but the action is invoked without a null check.
        /// </summary>
        public static long EvaluateFunctionTime(Action action)
        {
            var sw = Stopwatch.StartNew();
            action();
            sw.Stop();
            return sw.ElapsedMilliseconds;
        }

        /// <summary>
        /// The toolbar takes the new team's primary colour first. `UserTeam` is refreshed from the
        /// league after the switch. `App.Page` must exist, since its `Update` is called unguarded.
        /// </summary>
        public static void ChangeTeam(Team team)
        {
            App.SetToolbarColor(team.GetPrimaryColor());
            League.ChangeTeam(team);
            UserTeam = League.UserTeam;
            App.Page.Update();
        }

        /// <summary>
        /// Pushes a notification popup without awaiting it. Notifications are ignored by the
        /// B-button dismissal logic.
        /// </summary>
        public static void Notification(string message, NotificationType nt)
        {
            PopupNavigation.Instance.PushAsync(new Notification(message, nt));
        }

        /// <summary>
        /// Keeps the preferred colour when brightness sums differ by at least 0.25. Otherwise it
        /// picks white or black from the preferred colour's brightness. For example (0.1, 0.1, 0.1)
        /// on black differs by 0.3 and is kept.
        /// </summary>
        public static Color ColorFromBackground(Color preferedColor, Color background)
        {
            var c1 = preferedColor.R + preferedColor.G + preferedColor.B;
            var b = background.R + background.G + background.B;
            if (Math.Abs(c1 - b) >= 0.25)
            {
                return preferedColor;
            }
            if (c1 < 1.5)
            {
                return Color.White;
            }
            return Color.Black;
        }

        /// <summary>
        /// The primary colour passes either a light-background rule (background above near-black,
        /// colour sum above 0.37, gap ≥0.37) or a dark rule (gap ≥0.75, or near-black background
        /// with colour above 0.5 and gap ≥0.5). Otherwise the secondary colour is tried at gap
        /// ≥0.37, then white or black by background brightness. For example black primary on white
        /// passes by its 3.0 gap.
        /// </summary>
        public static Color PrimaryColorFromBackground(Team team, Color background)
        {
            var c = team.GetPrimaryColor();
            var c1 = c.R + c.G + c.B;
            var b = background.R + background.G + background.B;
            var visiblePrimaryOnWhite = b >= 0.015f && c1 > 0.37f && Math.Abs(c1 - b) >= 0.37f;
            var visiblePrimaryOnBlack = Math.Abs(c1 - b) >= 0.75f || (b < 0.015f && c1 > 0.5f && Math.Abs(c1 - b) >= 0.5f);
            if (visiblePrimaryOnWhite || visiblePrimaryOnBlack)
            {
                return c;
            }
            var s = team.GetSecondaryColor();
            var s1 = s.R + s.G + s.B;
            var c2 = background.R + background.G + background.B;
            if (Math.Abs(s1 - c2) >= 0.37f)
            {
                return s;
            }
            else
            {
                b = background.R + background.G + background.B;
                if (b < 1.5)
                {
                    return Color.White;
                }
                return Color.Black;
            }
        }

        /// <summary>
        /// Keeps the secondary colour if it is brighter than 0.37 with a gap of at least 0.37, or
        /// if the gap is at least 0.75. Otherwise the primary colour is tried at gap ≥0.37, then
        /// white or black by background brightness. For example a white secondary on white fails
        /// and the primary is tried.
        /// </summary>
        public static Color SecondaryColorFromBackground(Team team, Color background)
        {
            var s = team.GetSecondaryColor();
            var s1 = s.R + s.G + s.B;
            var b = background.R + background.G + background.B;
            if ((s1 > 0.37f && Math.Abs(s1 - b) >= 0.37f) || Math.Abs(s1 - b) >= 0.75f)
            {
                return s;
            }
            else
            {
                var c = team.GetPrimaryColor();
                var c1 = c.R + c.G + c.B;
                var c2 = background.R + background.G + background.B;
                if (Math.Abs(c1 - c2) >= 0.37f)
                {
                    return c;
                }
                else
                {
                    b = background.R + background.G + background.B;
                    if (b < 1.5)
                    {
                        return Color.White;
                    }
                    return Color.Black;
                }
            }
        }

        /// <summary>
        /// Finds the first `percents` segment containing `percent`, defaulting to the first and
        /// last colours when none does. The blend weight assumes evenly spaced colours. For example
        /// with three colours, percents [0, 0.5, 1] and 0.75: start 1, range 0.5, weight (0.75 −
        /// 0.5)/0.5 = 0.5, an even mix of colours 1 and 2.
        /// </summary>
        public static Color ColorFromGradient(float percent, Color[] colors, float[] percents)
        {
            var start = 0;
            var end = colors.Length - 1;

            for (var i = 0; i < percents.Length - 1; i++)
            {
                if (percent >= percents[i] && percent <= percents[i + 1])
                {
                    start = i;
                    end = i + 1;
                    break;
                }
            }
            Color startColor = colors[start];
            Color endColor = colors[end];
            double range = 1.0 / (colors.Length - 1);
            double percentWeight = (percent - (start * range)) / range;
            var colorWeight = 1 - percentWeight;

            double r = (startColor.R * colorWeight) + (endColor.R * percentWeight);
            double g = (startColor.G * colorWeight) + (endColor.G * percentWeight);
            double b = (startColor.B * colorWeight) + (endColor.B * percentWeight);

            return new Color(r, g, b);
        }

        /// <summary>
        /// In game, A plays a click (when sounds are on) and goes to the page. On the main
        /// navigation, a top popup that takes controller input gets it first without sound.
        /// Otherwise the current page gets it, with a click for controller-array pages and a move
        /// sound for other `HLMPage`s. The sound is reloaded from the embedded resource on each
        /// press.
        /// </summary>
        public static void ControllerButtonA()
        {
            if (App.Page != null)
            {
                if (League.GameConfig != null && League.GameConfig.Sounds)
                {
                    var SimpleAudioPlayer = CrossSimpleAudioPlayer.Current;
                    var stream = typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("LANTALIO.Assets.Sounds.click.wav");
                    SimpleAudioPlayer.Load(stream);
                    SimpleAudioPlayer.Play();
                }
                App.Page.ButtonA();
            }
            else if (App.NavigationPage != null)
            {
                if (GetNotificationStackCount() > 0 && PopupNavigation.Instance.PopupStack.Last() is IGameControllerArray)
                {
                    ((IGameControllerArray)PopupNavigation.Instance.PopupStack.Last()).ButtonA();
                    return;
                }
                var page = App.NavigationPage.CurrentPage;
                if (page is IGameControllerArray)
                {
                    if (League.GameConfig != null && League.GameConfig.Sounds)
                    {
                        var SimpleAudioPlayer = CrossSimpleAudioPlayer.Current;
                        var stream = typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("LANTALIO.Assets.Sounds.click.wav");
                        SimpleAudioPlayer.Load(stream);
                        SimpleAudioPlayer.Play();
                    }
                    ((IGameControllerArray)page).ButtonA();
                }
                else if (page is HLMPage)
                {
                    if (League.GameConfig != null && League.GameConfig.Sounds)
                    {
                        var SimpleAudioPlayer = CrossSimpleAudioPlayer.Current;
                        var stream = typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("LANTALIO.Assets.Sounds.move.wav");
                        SimpleAudioPlayer.Load(stream);
                        SimpleAudioPlayer.Play();
                    }
                    ((HLMPage)page).ButtonA();
                }
            }
        }

        /// <summary>
        /// In game, B goes to the page. On the main navigation, a controller-aware top popup is
        /// closed. Otherwise a controller-array page closes its last non-notification popup if that
        /// popup allows it, or pops the page when nothing is open and the stack has more than one
        /// page. An `HLMPage` always pops.
        /// </summary>
        public static void ControllerButtonB()
        {
            if (Controller.App.Page != null)
            {
                App.Page.ButtonB();
            }
            else if (App.NavigationPage != null)
            {
                if (GetNotificationStackCount() > 0 && PopupNavigation.Instance.PopupStack.Last() is IGameControllerArray)
                {
                    PopupNavigation.Instance.PopAsync();
                    return;
                }
                var page = App.NavigationPage.CurrentPage;
                if (page is IGameControllerArray)
                {
                    var popup = PopupNavigation.Instance.PopupStack.ToList();
                    // Notifications are filtered out so a passing toast does not absorb the back
                    // press.
                    popup.RemoveAll(x => x is Notification);
                    if (popup.Count > 0)
                    {
                        // `CanDismissCurrentNotification` inspects the real top popup, which may
                        // differ from the last popup in this filtered list.
                        if (popup.Last() is IGameControllerArray && CanDismissCurrentNotification())
                        {
                            PopupNavigation.Instance.PopAsync(true);
                        }
                    }
                    else
                    {
                        if (GetStackCount() > 1)
                        {
                            Controller.Pop();
                        }
                    }
                }
                else if (page is HLMPage)
                {
                    Controller.Pop();
                }
            }
        }

        /// <summary>
        /// X is only forwarded while a game page is active.
        /// </summary>
        public static void ControllerButtonX()
        {
            if (App.Page != null)
            {
                App.Page.ButtonX();
            }
        }

        /// <summary>
        /// Y is only forwarded while a game page is active.
        /// </summary>
        public static void ControllerButtonY()
        {
            if (App.Page != null)
            {
                App.Page.ButtonY();
            }
        }

        /// <summary>
        /// Goes to the game page, or to a menu `HLMPage`'s optional `Shoulder` delegate when one is
        /// set.
        /// </summary>
        public static void ControllerShoudler(bool left)
        {
            if (App.Page != null)
            {
                App.Page.Shoulder(left);
            }
            else if (App.NavigationPage != null)
            {
                var page = App.NavigationPage.CurrentPage;
                if (page is HLMPage)
                {
                    (page as HLMPage).Shoulder?.Invoke(left);
                }
            }
        }

        /// <summary>
        /// Same routing as shoulders, using the page's optional `Trigger` delegate.
        /// </summary>
        public static void ControllerTrigger(bool left)
        {
            if (App.Page != null)
            {
                App.Page.Trigger(left);
            }
            else if (App.NavigationPage != null)
            {
                var page = App.NavigationPage.CurrentPage;
                if (page is HLMPage)
                {
                    (page as HLMPage).Trigger?.Invoke(left);
                }
            }
        }

        /// <summary>
        /// Thumbstick clicks are only forwarded while a game page is active.
        /// </summary>
        public static void ThumbStick(bool left)
        {
            if (App.Page != null)
            {
                App.Page.ThumbStick(left);
            }
        }

        /// <summary>
        /// D-pad presses follow the A-button routing, but with the move sound for every page type,
        /// and no sound when a popup receives the press.
        /// </summary>
        public static void ControllerPad(int position)
        {
            if (App.Page != null)
            {
                if (League.GameConfig != null && League.GameConfig.Sounds)
                {
                    var SimpleAudioPlayer = CrossSimpleAudioPlayer.Current;
                    var stream = typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("LANTALIO.Assets.Sounds.move.wav");
                    SimpleAudioPlayer.Load(stream);
                    SimpleAudioPlayer.Play();
                }
                App.Page.Pad(position);
            }
            else if (App.NavigationPage != null)
            {
                if (GetNotificationStackCount() > 0 && PopupNavigation.Instance.PopupStack.Last() is IGameControllerArray)
                {
                    ((IGameControllerArray)PopupNavigation.Instance.PopupStack.Last()).Pad(position);
                    return;
                }
                var page = App.NavigationPage.CurrentPage;
                if (page is IGameControllerArray)
                {
                    if (League.GameConfig != null && League.GameConfig.Sounds)
                    {
                        var SimpleAudioPlayer = CrossSimpleAudioPlayer.Current;
                        var stream = typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("LANTALIO.Assets.Sounds.move.wav");
                        SimpleAudioPlayer.Load(stream);
                        SimpleAudioPlayer.Play();
                    }
                    ((IGameControllerArray)page).Pad(position);
                }
                else if (page is HLMPage)
                {
                    if (League.GameConfig != null && League.GameConfig.Sounds)
                    {
                        var SimpleAudioPlayer = CrossSimpleAudioPlayer.Current;
                        var stream = typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("LANTALIO.Assets.Sounds.move.wav");
                        SimpleAudioPlayer.Load(stream);
                        SimpleAudioPlayer.Play();
                    }
                    (page as HLMPage).Pad.Invoke(position);
                }
            }
        }

        /// <summary>
        /// Game page first, then a controller-array menu page, then an `HLMPage`'s optional
        /// `LeftThumbStick` delegate.
        /// </summary>
        public static void ControllerLeftJoystick(float x, float y)
        {
            if (App.Page != null)
            {
                App.Page.LeftJoystick(x, y);
            }
            else if (App.NavigationPage != null)
            {
                var page = App.NavigationPage.CurrentPage;
                if (page is IGameControllerArray)
                {
                    ((IGameControllerArray)page).LeftJoyStick(x, y);
                }
                else if (page is HLMPage)
                {
                    (page as HLMPage).LeftThumbStick?.Invoke(x, y);
                }
            }
        }

        /// <summary>
        /// Right-stick motion is only forwarded while a game page is active.
        /// </summary>
        public static void ControllerRightJoystick(float x, float y)
        {
            if (App.Page != null)
            {
                App.Page.RightJoyStick(x, y);
            }
        }

        /// <summary>
        /// Stores the state, lets the active game page refresh its master behaviour, and always
        /// shows a connect or disconnect notice.
        /// </summary>
        public static void SetControllerConnected(bool connected)
        {
            ControllerConnected = connected;
            if (App.Page != null)
            {
                if (App.Page != null)
                {
                    App.Page.SetMasterBehavior();
                }
            }
            if (connected)
            {
                Notification("Controller connected", NotificationType.Success);
            }
            else
            {
                Notification("Controller disconnected", NotificationType.Warning);
            }
        }

        /// <summary>
        /// UWP uses the app's local storage folder; other platforms use the documents folder.
        /// </summary>
        public static string GetPersonnalPath()
        {
            if (Device.RuntimePlatform == "UWP")
            {
                return FileSystem.Current.LocalStorage.Path;
            }
            var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            return path;
        }

        /// <summary>
        /// Runs only when not already logged in, using the stored credentials with nulls turned
        /// into "". Success sets `LoggedIn`, which is not saved here. Failure logs out, closes
        /// every popup and pushes an empty `Login` page, which is dropped if another push holds the
        /// busy flag.
        /// </summary>
        public static async Task Login()
        {
            var email = UserConfig.Email == null ? "" : UserConfig.Email;
            var password = UserConfig.Password == null ? "" : UserConfig.Password;
            if (!UserConfig.LoggedIn)
            {
                if (await LoginWithEmailPassword(email, password) == 0)
                {
                    UserConfig.LoggedIn = true;
                }
                else
                {
                    UserConfig.Logout();
                    await PopupNavigation.Instance.PopAllAsync();
                    Push(new Login("", ""));
                }
            }
        }

        public static async Task<bool> CheckIfUserExists(string email, string username)
        {
            return await DependencyService.Get<IHLM>().CheckIfUserExists(email, username);
        }

        /// <summary>
        /// iOS receives an object-keyed dictionary and other platforms an anonymous object; both
        /// carry the same email and username to the "users" collection. The upload is not awaited.
        /// </summary>
        public static async Task Register(string email, string username)
        { 
            if (Device.RuntimePlatform == Device.iOS)
            {
                Dictionary<object, object> Dictionary = new Dictionary<object, object>();
                Dictionary.Add("email", email);
                Dictionary.Add("username", username);
                DependencyService.Get<IHLM>().FirestoreUpload(Dictionary, "users");
            }
            else
            {
                var Dictionary = new
                {
                    email = email,
                    username = username
                };
                DependencyService.Get<IHLM>().FirestoreUpload(Dictionary, "users");
            }
        }

        public static async Task<string> GetUsername(string email)
        {
            return await DependencyService.Get<IHLM>().GetUsername(email);
        }

        /// <summary>
        /// Writes the serialized `UserConfig` into local storage.
        /// </summary>
        public static void SaveAppConfig()
        {
            SaveUtil.SaveAppConfig(UserConfig.Stringify(), FileSystem.Current.LocalStorage.Path);
        }
        /// <summary>
        /// Returns 1 when the email or username already exists or on any failure, and 0 on success.
        /// On success the user is recorded remotely, credentials and login state are stored in
        /// `UserConfig`, and the config is saved immediately.
        /// </summary>
        public static async Task<int> CreateWithEmailPassword(string email, string username, string password)
        {
            try
            {
                if (await CheckIfUserExists(email, username))
                {
                    return 1;
                }
                var auth = "YOUR_FIREBASE_API_KEY";
                var firebaseAuth = new FirebaseAuthProvider(new FirebaseConfig(auth));
                var content = await firebaseAuth.CreateUserWithEmailAndPasswordAsync(email, password);
                await Register(email, username);
                UserConfig.Email = email;
                UserConfig.Username = username;
                UserConfig.Password = password;
                UserConfig.LoggedIn = true;
                SaveUtil.SaveAppConfig(UserConfig.Stringify(), FileSystem.Current.LocalStorage.Path);
                return 0;
            }
            catch (Exception ex)
            {
                return 1;
            }

        }

        /// <summary>
        /// Returns 0 when Firebase accepts the credentials and 3 on any exception. `Login` treats
        /// anything but 0 as failure.
        /// </summary>
        public static async Task<int> LoginWithEmailPassword(string email, string password)
        {
            try
            {
                var auth = "YOUR_FIREBASE_API_KEY";
                var firebaseAuth = new FirebaseAuthProvider(new FirebaseConfig(auth));
                var content = await firebaseAuth.SignInWithEmailAndPasswordAsync(email, password);
                return 0;
            }
            catch (Exception ex)
            {
                return 3;
            }
        }
        /// <summary>
        /// Records ad-attribution content only once. If "ads2.txt" is absent, it is created empty,
        /// the content is written with a trailing newline, and an event is logged. Later calls do
        /// nothing because the file exists.
        /// </summary>
        public static void SetFromAds(string content)
        {
            var folder = FileSystem.Current.LocalStorage;
            if (!System.IO.File.Exists(folder.Path + "/ads2.txt"))
            {
                using (var _ = new FileStream(Path.Combine(folder.Path, "ads2.txt"), FileMode.Create))
                {
                }
                using (var outputFile = new StreamWriter(Path.Combine(folder.Path, "ads2.txt")))
                {
                    outputFile.WriteLine(content);
                }
                DependencyService.Get<IHLM>().LogEvent("searchAdsDownload");
            }
        }

        /// <summary>
        /// True once `SetFromAds` has written its file; only the file's existence is checked, not
        /// its contents.
        /// </summary>
        public static bool CheckIfFromAds()
        {
            return System.IO.File.Exists(FileSystem.Current.LocalStorage.Path + "/ads2.txt");
        }
    }
}
