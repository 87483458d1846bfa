/*
 * Acts as the Xamarin.Forms application root. At startup it sizes the screen, creates the local
 * folders and config files (or restores defaults), loads rosters, registers itself with
 * Controller, and opens the main menu. The shared Page property decides how navigation is routed:
 * it is null in main-menu mode, so calls go to NavigationPage, and it holds a MasterPage once
 * SetGameLayout runs, so calls forward to it. OnStart, OnSleep and OnResume add up active time and
 * save it to apptime.txt. The Upload methods zip saves or roster files and send them to Firebase
 * Storage under a folder named from the platform, the date and a fresh GUID.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Firebase.Storage;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Config;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.View;
using LANTALIO.Visual;
using PCLStorage;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using FileSystem = PCLStorage.FileSystem;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO
{
    public partial class App : Application
    {
        public FirebaseStorage FirebaseStorage { get; set; }
        public MasterPage Page { get; set; }
        public NavigationPage NavigationPage { get; set; }
        public bool IsMobile { get; set; }
        public string LastLoadSave { get; set; }
        public float NotificationRatio { get; private set; }
        private double Height { get; set; }
        private double Width { get; set; }
        public string ActivePage { get; set; }
        public UserConfig UserConfig { get; set; }
        public bool IsSmall { get; set; }
        public Hockey_Legacy_2.Model.Config GeneralGameConfig { get; set; }
        public int MaxContentWidth { get; set; } = 800;
        public bool IsMainMenu { get; set; }
        public bool RosterUpdate { get; set; }
        public bool Ads { get; set; }
        public bool AdsActive { get; set; } = true;
        public int AdsErrorCode { get; set; }
        public string AdsErrorDescription { get; set; }
        public bool Pro { get; set; }
        public bool DevMode { get; set; }
        private long ActiveTime { get; set; }
        public string UserId { get; set; }
        private DateTime StartTime { get; set; }
        private DateTime StopTime { get; set; }
        public int BottomMargin { get; set; }
        public bool Beta { get; set; } = false;
        public int MustShowIntersitial { get; set; } = 0;

        public string PriceString { get; set; }
        public App()
        {
            
            // Tablets, desktops and TV count as non-mobile. SetGameLayout then wraps the
            // MasterPage in a NavigationPage and uses a smaller notification ratio.
            IsMobile = Device.Idiom == TargetIdiom.Phone ||
                       Device.Idiom == TargetIdiom.Watch ||
                       Device.Idiom == TargetIdiom.Unsupported;

            InitializeComponent();

            // Must run before IsSmall is computed, and IsSmall must be set before Initialise,
            // because the default UserConfig and DarkTheme are built from IsSmall.
            SetScreenSize();
            // Width is in device-independent units. For example, 1080 px at density 3 gives 360,
            // which is not small, while 720 px at density 2.5 gives 288, which is small.
            IsSmall = Width <= 350;

            NotificationRatio = 0.8f;


            BottomMargin = DependencyService.Get<IHLM>().GetBottomMargin();

            FirebaseStorage = new FirebaseStorage("YOUR_FIREBASE_BUCKET.appspot.com");
            // Initialise must come before SetMainMenu, which reads Controller.Theme and loads the
            // League, and before CheckPro, which goes through Controller.
            Initialise();
            SetPriceString();

            // A Loading page is shown briefly; SetMainMenu below replaces MainPage with the menu's
            // NavigationPage.
            MainPage = new Loading(null);

            if (Beta)
            {
                Pro = true;
            }
            else
            {
                // The returned task is not awaited here, so Pro, Ads and League.MAX_YEAR only take
                // their final values once Controller.Restore finishes.
                CheckPro();
            }

            SetMainMenu();

            GetDevMode();
        }

        /// <summary>
        /// Only a region whose currency is CAD gets the Canadian price string; every other region,
        /// including ones using other currencies, gets the USD string.
        /// </summary>
        private void SetPriceString()
        {
            if (RegionInfo.CurrentRegion.ISOCurrencySymbol == "CAD")
            {
                PriceString = "$5.49 CAD";
            }
            else
            {
                PriceString = "$3.99 USD";
            }
        }

        /// <summary>
        /// Reads Pro only after Controller.Restore(false) completes. A Pro user gets MAX_YEAR -1,
        /// anyone else gets 7, and Ads is always the inverse of Pro. The return value is always 0.
        /// </summary>
        public async Task<int> CheckPro()
        {
            await Controller.Restore(false);
            if (Pro)
            {
                League.MAX_YEAR = -1;
            }
            else
            {
                League.MAX_YEAR = 7;
            }
            Ads = !Pro;
            return 0;
        }

        private void Initialise()
        {
            // Creating folders first guarantees the Rosters directory exists before LoadRosters
            // enumerates it.
            CreateRequiredFilesAndFolder();
            LoadRosters();
            Controller.SetApp(this);
            Controller.Init();
        }

        /// <summary>
        /// Runs as async void, so the constructor does not wait for it. DevMode becomes true only
        /// when the stored "email" value equals the fixed string; a missing value or a storage
        /// exception leaves DevMode false.
        /// </summary>
        private async void GetDevMode()
        {
            try
            {
                if (await SecureStorage.GetAsync("email") is string devMode && devMode == "HLM20.HLM20")
                {
                    DevMode = true;
                }
            }
            catch (Exception e)
            {
                //Possible that device doesn't support secure storage on device.
            }
            
        }

        /// <summary>
        /// Stores file names only, not full paths, of every file in the folder. When the folder is
        /// missing, League.FakeFacePack is left unchanged.
        /// </summary>
        public void LoadFakeFacePack()
        {
            if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/Facepack/fakefacepack"))
            {
                var fakeFacepack = new List<string>();

                DirectoryInfo d = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/Facepack/fakefacepack");

                foreach (FileInfo file in d.GetFiles())
                {
                    fakeFacepack.Add(file.Name);
                }

                League.FakeFacePack = fakeFacepack;
            }
        }

        public void CreateRequiredFilesAndFolder()
        {
            IFolder rootfolder = FileSystem.Current.LocalStorage;
            // CreateDirectory does nothing when the folder already exists, so these calls are safe
            // to repeat on every start.
            System.IO.Directory.CreateDirectory(Controller.GetPersonnalPath() + "/Rosters/");
            System.IO.Directory.CreateDirectory(rootfolder.Path + "/Roster");
            System.IO.Directory.CreateDirectory(rootfolder.Path + "/Logo");

            if (!System.IO.File.Exists(rootfolder.Path + "/Roster/customplayers.txt"))
            {
                // Dispose closes the handle that File.Create returns, leaving an empty file that
                // later readers can open.
                System.IO.File.Create(rootfolder.Path + "/Roster/customplayers.txt").Dispose();
            }

            if (!System.IO.File.Exists(rootfolder.Path + "/Roster/custompicks.txt"))
            {
                System.IO.File.Create(rootfolder.Path + "/Roster/custompicks.txt").Dispose();
            }
            CopyDefaultRoster();

            // A missing config gets the default values and is saved. A config that fails to load
            // is deleted, so the next start takes this branch and saves the defaults.
            if (!System.IO.File.Exists(rootfolder.Path + "/config.chlm"))
            {
                GeneralGameConfig = new Hockey_Legacy_2.Model.Config(1.1f, true, 0, true, true, false, false, false, true, 2, true,
                    true, true, true, false, true,
                    true, true, 2, false, false,
                    true, false, 1f, true, true,
                    3, true, false, 0, false, true, false, 10,
                    "My Name", true, 0, false, false, false, true, 1f, true, true
                    , 1, true, 1, false,true);
                //Default Config
                SaveUtil.SaveConfig(GeneralGameConfig, rootfolder.Path);
            }
            else
            {
                try
                {
                    GeneralGameConfig = SaveUtil.LoadConfig(rootfolder.Path);
                    // Sets League.Year, YEAR and BASE_YEAR together to the later start year when
                    // StartInSeptember is on, and the earlier one otherwise. When the config is
                    // new or unreadable, these fields are not touched here.
                    if (GeneralGameConfig.StartInSeptember)
                    {
                        League.Year = 2020;
                        League.YEAR = 2020;
                        League.BASE_YEAR = 2020;
                    }
                    else
                    {
                        League.Year = 2019;
                        League.YEAR = 2019;
                        League.BASE_YEAR = 2019;
                    }
                }
                catch (Exception)
                {
                    File.Delete(rootfolder.Path + "/config.chlm");
                    GeneralGameConfig = new Hockey_Legacy_2.Model.Config(1.1f, true, 0, true, true, false, false, false, true, 2, true,
                        true, true, true, false, true,
                        true, true, 2, false, false,
                        true, false, 1f, true, true,
                        3, true, false, 0, false, true, false, 10,
                        "My Name", true, 0, false, false, false, true, 1f, true, true
                        , 1, true, 1, false, true);
                }
            }

            if (!System.IO.File.Exists(rootfolder.Path + "/appconfig.txt"))
            {
                //Default Config
                Controller.UserConfig = new UserConfig(Lang.Fr, LANTALIO.Enumerable.Device.SmallPhone, new DarkTheme(IsSmall));
                SaveUtil.SaveAppConfig(Controller.UserConfig.Stringify(), rootfolder.Path);
            }
            else
            {
                try
                {
                    // Builds a UserConfig sized for the screen, then Loadify overwrites it with
                    // the saved settings string. Any parse failure deletes the file and falls back
                    // to the defaults.
                    UserConfig userConfig = new UserConfig(IsSmall);
                    userConfig.Loadify(SaveUtil.LoadAppConfig(rootfolder.Path));
                    Controller.UserConfig = userConfig;
                }
                catch (Exception)
                {
                    File.Delete(rootfolder.Path + "/appconfig.txt");
                    Controller.UserConfig = new UserConfig(Lang.Fr, LANTALIO.Enumerable.Device.SmallPhone, new DarkTheme(IsSmall));
                }
            }

            if (!System.IO.File.Exists(rootfolder.Path + "/apptime.txt"))
            {
                // A new install starts the saved active-time counter at 0, and the ActiveTime
                // property keeps its default of 0.
                SaveUtil.SaveTime(0, rootfolder.Path);
            }
            else
            {
                try
                {
                    ActiveTime = SaveUtil.LoadTime(rootfolder.Path);
                }
                catch (Exception)
                {
                    File.Delete(rootfolder.Path + "/apptime.txt");
                    // GetActiveTime adds the time since StartTime to ActiveTime. At this point in
                    // the constructor, OnStart has not yet set StartTime.
                    SaveUtil.SaveTime(GetActiveTime(), rootfolder.Path);
                }
            }

            if (!File.Exists(rootfolder.Path + "/userId.txt"))
            {
                // A random GUID is created once per install and persisted, so it stays the same
                // across launches. It is regenerated only when the file is missing or unreadable.
                UserId = Guid.NewGuid().ToString();
                SaveUtil.SaveUserId(this.UserId, rootfolder.Path);
            }
            else
            {
                try
                {
                    this.UserId = SaveUtil.LoadUserId(rootfolder.Path);
                }
                catch (Exception)
                {
                    this.UserId = Guid.NewGuid().ToString();
                    File.Delete(rootfolder.Path + "/userId.txt");
                    SaveUtil.SaveUserId(this.UserId, rootfolder.Path);
                }
            }

            // Runs after the folder setup so League.FakeFacePack is filled before LoadRosters and
            // Controller.Init.
            LoadFakeFacePack();
        }

        /// <summary>
        /// Copies only the built-in rosters whose folders are missing, so an existing Default or
        /// October folder is never overwritten here.
        /// </summary>
        public void CopyDefaultRoster()
        {
            if (!System.IO.Directory.Exists(Controller.GetPersonnalPath() + "/Rosters/Default/"))
            {
                CopyDefaultRosterForce("Default");
            }
            if (!System.IO.Directory.Exists(Controller.GetPersonnalPath() + "/Rosters/October/"))
            {
                CopyDefaultRosterForce("October");
            }
        }

        /// <summary>
        /// The embedded .hlr is a zip archive. For roster "October" the resource is
        /// "LANTALIO.Assets.Rosters.October.hlr". It is written to October.hlr, extracted into
        /// October/, then the .hlr is deleted.
        /// </summary>
        public void CopyDefaultRosterForce(string roster)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            Stream stream = assembly.GetManifestResourceStream("LANTALIO.Assets.Rosters." + roster + ".hlr");
            // OpenOrCreate writes over the start of any leftover .hlr file. The embedded stream is
            // copied in full before both streams are closed.
            var fileStream = System.IO.File.Open(Controller.GetPersonnalPath() + "/Rosters/" + roster + ".hlr",
                FileMode.OpenOrCreate);
            stream.CopyTo(fileStream);
            stream.Close();
            fileStream.Close();
            // ZipFile.ExtractToDirectory throws if a target file already exists, so the old folder
            // is removed first to allow a clean extraction.
            if (Directory.Exists(Controller.GetPersonnalPath() + "/Rosters/" + roster + "/"))
            {
                Directory.Delete(Controller.GetPersonnalPath() + "/Rosters/" + roster + "/", true);
            }

            Directory.CreateDirectory(Controller.GetPersonnalPath() + "/Rosters/" + roster + "/");
            ZipFile.ExtractToDirectory(Controller.GetPersonnalPath() + "/Rosters/" + roster + ".hlr",
                Controller.GetPersonnalPath() + "/Rosters/" + roster + "/");
            File.Delete(Controller.GetPersonnalPath() + "/Rosters/" + roster + ".hlr");
        }


        /// <summary>
        /// Rebuilds Controller.Rosters from every subfolder of Rosters. Folders that fail IsValid
        /// are deleted from disk. Afterwards exactly one roster is active and is also stored in
        /// League.ActiveRoster.
        /// </summary>
        public void LoadRosters()
        {
            Controller.Rosters = new List<HLMCore.Model.Roster>();
            foreach (string rosterPath in Directory.GetDirectories(Controller.GetPersonnalPath() + "/Rosters").ToList())
            {
                HLMCore.Model.Roster myRoster = new HLMCore.Model.Roster(rosterPath);
                if (myRoster.IsValid())
                {
                    Controller.Rosters.Add(myRoster);
                }
                else
                {
                    Directory.Delete(myRoster.RootPath, true);
                }
            }

            // When no valid roster remains, the built-in ones are extracted again and the scan
            // repeats. This relies on the extracted defaults passing IsValid.
            if (Controller.Rosters.Count == 0)
            {
                CopyDefaultRoster();
                LoadRosters();
            }

            int active = Controller.Rosters.Count(x => x.Active);
            // With no active roster, the first in directory order becomes active.
            if (active == 0)
            {
                League.ActiveRoster = Controller.Rosters[0];
                Controller.Rosters.ElementAt(0).SetActive(true);
            }
            else if (active > 1)
            {
                HLMCore.Model.Roster roster;
                // With several active rosters, an editable one wins. For example, with A active
                // and read-only and B active and editable, every active roster is switched off,
                // then B alone is switched back on.
                if (Controller.Rosters.Count(x => x.Active && x.Editable) > 0)
                {
                    roster = Controller.Rosters.First(x => x.Active && x.Editable);
                }
                else
                {
                    roster = Controller.Rosters.First(x => x.Active);
                }
                foreach (var r in Controller.Rosters.Where(x => x.Active == true))
                {
                    r.SetActive(false);
                }

                roster.SetActive(true);
                League.ActiveRoster = roster;
            }
            else
            {
                League.ActiveRoster = Controller.Rosters.First(x => x.Active);
            }
        }

    /// <summary>
    /// In game layout, Page holds a MasterPage, so the routing methods forward to it instead of
    /// NavigationPage.
    /// </summary>
    public void SetGameLayout()
        {
            IsMainMenu = false;
            Page = new MasterPage();
            Page.Initialize();

            Page.SetToolbarColor();
            if (IsMobile)
            {
                // On phones the MasterPage itself is the root, and the bar colours go to whatever
                // NavigationPage was last assigned, such as the main menu's.
                MainPage = Page;
                NavigationPage.BarBackgroundColor = Controller.GetPrimaryColor(League.ActiveTeam);
                NavigationPage.BarTextColor = Controller.UserConfig.Theme.PrimaryTextColor;
                DependencyService.Get<IHLM>().SetStatusBarColor(NavigationPage.BarBackgroundColor);
                NotificationRatio = 0.8f;
            }
            else
            {
                // On larger screens the MasterPage is wrapped in a new NavigationPage.
                // Notifications use half the width ratio instead of 0.8.
                NavigationPage = new NavigationPage(Page);
                NavigationPage.BarBackgroundColor = Controller.GetPrimaryColor(League.ActiveTeam);
                NavigationPage.BarTextColor = Controller.UserConfig.Theme.PrimaryTextColor;
                DependencyService.Get<IHLM>().SetStatusBarColor(NavigationPage.BarBackgroundColor);

                NotificationRatio = 0.5f;

                MainPage = NavigationPage;
            }
            SetTitle("Office");
            // The platform bottom margin is read again after the root page changes, because the
            // constructor value was taken before any layout.
            Controller.App.BottomMargin = DependencyService.Get<IHLM>().GetBottomMargin();



        }

        /// <summary>
        /// Does nothing in main-menu mode, because Page is null there.
        /// </summary>
        public void SetToolbarColor()
        {
            if (Page != null)
            {
                Page.SetToolbarColor();
            }
        }

        /// <summary>
        /// Without a MasterPage, the colour goes straight to the NavigationPage bar and the status
        /// bar, with white bar text.
        /// </summary>
        public void SetToolbarColor(Color background)
        {
            if (Page != null)
            {
                Page.SetToolbarColor(background);
            }
            else
            {
                NavigationPage.BarBackgroundColor = background;
                NavigationPage.BarTextColor = Color.White;
                DependencyService.Get<IHLM>().SetStatusBarColor(NavigationPage.BarBackgroundColor);
            }
        }

        /// <summary>
        /// Setting Page to null switches every routing method to main-menu mode. The MainMenu
        /// callback asks the platform service to watch for game controllers. The League is unloaded
        /// and then loaded again, so the menu starts from a fresh League state.
        /// </summary>
        public void SetMainMenu()
        {
            IsMainMenu = true;
            Page = null;
            NavigationPage = new NavigationPage(new MainMenu(() =>
            {
                DependencyService.Get<IHLM>().ObserveForGameController();
            }));
            NavigationPage.BarBackgroundColor = Controller.Theme.HLMRed;
            NavigationPage.BarTextColor = Color.White;
            DependencyService.Get<IHLM>().SetStatusBarColor(NavigationPage.BarBackgroundColor);
            MainPage = NavigationPage;

            SetTitle("LANTALIO");
            League.UnLoad();
            League.Load();
        }

        /// <summary>
        /// Titles appear only on non-mobile game layouts. On phones and on the main menu this call
        /// does nothing.
        /// </summary>
        public void SetTitle(string title)
        {
            if (!IsMobile && Page != null)
            {
                Page.Title = title;
            }
        }

        /// <summary>
        /// In game layout this toggles the MasterPage gesture flag. On the main menu it toggles the
        /// back button of the given page p. With no page given on the menu, nothing changes.
        /// </summary>
        public void IsGestureEnabled(bool isEnabled, Page p = null)
        {
            if (Page != null)
            {
                Page.IsGestureEnabled = isEnabled;
            }
            else if (IsMainMenu && p != null)
            {
                NavigationPage.SetHasBackButton(p, isEnabled);
            }
        }

        public void Push(Page page)
        {
            if (Page != null)
            {
                Page.Push(page);
            }
            else
            {
                NavigationPage.PushAsync(page);
            }

            // The bar uses the theme's red when no team is active, as on the main menu, and the
            // team's primary colour otherwise.
            NavigationPage.BarBackgroundColor = League.ActiveTeam == null
                ? Controller.UserConfig.Theme.HLMRed
                : Controller.GetPrimaryColor(League.ActiveTeam);
            NavigationPage.BarTextColor = Color.White;
        }

        public void UpdatePageColor()
        {
            if (Page != null)
            {
                Page.Update();
            }
        }


        /// <summary>
        /// Has no effect in main-menu mode.
        /// </summary>
        public void ForcePush(Page page)
        {
            if (Page != null)
            {
                Page.ForcePush(page);
            }
        }

        /// <summary>
        /// Unlike Push, this also recolours the status bar. It assumes NavigationPage is already
        /// set.
        /// </summary>
        public void UpdateToolBarColor()
        {
            NavigationPage.BarBackgroundColor = League.ActiveTeam == null
                ? Controller.UserConfig.Theme.HLMRed
                : Controller.GetPrimaryColor(League.ActiveTeam);
            NavigationPage.BarTextColor = Color.White;
            DependencyService.Get<IHLM>().SetStatusBarColor(NavigationPage.BarBackgroundColor);
        }

        /// <summary>
        /// Valid only in game layout; on the main menu Page is null and this call throws.
        /// </summary>
        public void PageSwitch(Page page)
        {
            Page.PageSwitch(page);
        }


        public void Pop()
        {
            if (Page == null)
            {
                NavigationPage.PopAsync();
            }
            else
            {
                Page.Pop();
            }

        }

        /// <summary>
        /// StartTime marks the start of the current foreground session. OnResume resets it, and
        /// OnSleep closes the session.
        /// </summary>
        protected override void OnStart()
        {
            StartTime = DateTime.UtcNow;
        }

        protected override void OnSleep()
        {
            StopTime = DateTime.UtcNow;
            // Adds only the length of the session just ended, measured in the units of
            // Controller.GetEpoch, and saves the new total. Save errors are swallowed so going to
            // sleep never throws.
            ActiveTime += Controller.GetEpoch(StopTime) - Controller.GetEpoch(StartTime);
            try
            {
                SaveUtil.SaveTime(ActiveTime, FileSystem.Current.LocalStorage.Path);

            }
            catch (Exception)
            {
                //Ignore
            }

        }

        protected override void OnResume()
        {
            StartTime = DateTime.UtcNow;
        }

        public double GetWidth()
        {
            return Width;
        }

        public double GetHeight()
        {
            return Height;
        }

        /// <summary>
        /// Converts pixels to device-independent units by dividing by density. GetWidth and
        /// GetHeight return the values from the last call.
        /// </summary>
        public void SetScreenSize()
        {
            //Set Screen Size
            Width = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            Height = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
        }

        /// <summary>
        /// On the main menu this is the full display width. In game layout with a split landscape
        /// master, it is only the detail pane's width, which excludes the master pane.
        /// </summary>
        public double GetMainWidth()
        {
            if (IsMainMenu)
            {
                return DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            }

            return Page.MasterBehavior == MasterBehavior.SplitOnLandscape ? Page.Detail.Width : DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
        }

        /// <summary>
        /// Phones and the main menu use the full display height. Larger game layouts use the
        /// MasterPage detail height.
        /// </summary>
        public double GetMainHeight()
        {
            if (IsMobile || IsMainMenu)
                return DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;

            return Page.Detail.Height;
        }

        /// <summary>
        /// This and the three visibility helpers below forward to the MasterPage and do nothing in
        /// main-menu mode.
        /// </summary>
        public void SetVisibleOnly(List<string> list)
        {
            if (Page != null)
            {
                Page.SetVisibleOnly(list);
            }
        }

        public void SetInvisible(List<string> list)
        {
            if (Page != null)
            {
                Page.SetInvisible(list);
            }
        }

        public void SetVisible(List<string> list)
        {
            if (Page != null)
            {
                Page.SetVisible(list);
            }
        }

        public void SetAllVisible()
        {
            if (Page != null)
            {
                Page.SetAllVisible();
            }
        }

        /// <summary>
        /// ExitAction is stored on the MasterPage, so an action set before SetGameLayout is lost
        /// and ExitAction() then does nothing.
        /// </summary>
        public void SetExitAction(Action action)
        {
            if (Page != null)
            {
                Page.ExitAction = action;
            }
        }

        public void ExitAction()
        {
            if (Page != null && Page.ExitAction != null)
            {
                Page.ExitAction();
            }
        }


        /// <summary>
        /// A width of 0 means MaxContentWidth. Content is capped and centred only when the screen
        /// is at least that wide. For example, Width 1024 with width 0 gives a request of 800,
        /// while Width 375 leaves the content untouched.
        /// </summary>
        public void SetContentWidth(StackLayout content, int width = 0)
        {
            if (Width >= (width == 0 ? MaxContentWidth : width))
            {
                content.WidthRequest = width == 0 ? MaxContentWidth : width;
                content.HorizontalOptions = LayoutOptions.CenterAndExpand;
            }
        }

        /// <summary>
        /// Zips the save and uploads BasePath + ".zip" to folder/platform-year-month-day-guid/name,
        /// where name is the last '/' segment of the path. Month and day are not zero-padded. With
        /// silent set, no popup is shown on success or failure.
        /// </summary>
        public async Task Upload(SaveFile saveFile, string message, string folder, bool silent)
        {
            try
            {
                saveFile.Zip();
                string filePath = saveFile.BasePath + ".zip";
                Guid guid = Guid.NewGuid();

                var bytes = System.Text.Encoding.ASCII.GetBytes(message);
                MemoryStream streamInfo = new MemoryStream(bytes);

                using (FileStream stream = File.Open(filePath, FileMode.Open))
                {
                    int day = DateTime.Now.Day;
                    int month = DateTime.Now.Month;
                    int year = DateTime.Now.Year;
                    string platform = Device.RuntimePlatform;
                    await FirebaseStorage.Child(folder).Child(platform + "-" + year + "-" + month + "-" + day + "-" + guid).Child(filePath.Split('/').Last()).PutAsync(stream);
                    stream.Close();
                    stream.Dispose();
                }

                streamInfo.Close();
                streamInfo.Dispose();
                if (!silent)
                {
                    await PopupNavigation.Instance.PushAsync(new Notification("Upload succesful", NotificationType.Success), true);

                }

            }
            catch (Exception e)
            {
                if (!silent)
                {
                    await PopupNavigation.Instance.PushAsync(new Notification("Upload failed", NotificationType.Error), true);
                }

            }

            // Outside the try block, so the zip is removed whether the upload succeeded or failed.
            saveFile.DeleteZip();


        }

        /// <summary>
        /// Unlike the silent overload, the zip path is prefixed with the League save path and the
        /// save's FolderPath. An empty folder maps to "saves". The message is uploaded as info.txt
        /// beside the zip, and a popup always reports the result.
        /// </summary>
        public async Task Upload(SaveFile saveFile, string message, string folder = "")
        {
            try
            {
                saveFile.Zip();
                string filePath = League.FileLoad.Path() + saveFile.FolderPath + saveFile.BasePath + ".zip";
                Guid guid = Guid.NewGuid();
                var bytes = System.Text.Encoding.ASCII.GetBytes(message);
                MemoryStream streamInfo = new MemoryStream(bytes);

                using (FileStream stream = File.Open(filePath, FileMode.Open))
                {
                    int day = DateTime.Now.Day;
                    int month = DateTime.Now.Month;
                    int year = DateTime.Now.Year;
                    string platform = Device.RuntimePlatform;
                    string folderName = folder == ""? "saves":folder;
                    await FirebaseStorage.Child(folderName).Child(platform + "-" + year + "-" + month + "-" + day + "-" + guid).Child(filePath.Split('/').Last()).PutAsync(stream);
                    // Uses the same GUID folder as the zip, so the message text and its save stay
                    // together. The bytes are ASCII-encoded.
                    await FirebaseStorage.Child(folderName).Child(platform + "-" + year + "-" + month + "-" + day + "-" + guid).Child("info.txt").PutAsync(streamInfo);
                    stream.Close();
                    stream.Dispose();
                }

                streamInfo.Close();
                streamInfo.Dispose();

                await PopupNavigation.Instance.PushAsync(new Notification("Upload succesful", NotificationType.Success), true);

            }
            catch (Exception e)
            {
                await PopupNavigation.Instance.PushAsync(new Notification("Upload failed", NotificationType.Error), true);
            }
            // The zip is deleted after either outcome, as in the silent overload.
            saveFile.DeleteZip();
        }

        /// <summary>
        /// Uploads whichever of the custom picks and custom players files exist. Both go into one
        /// rosters/ios-year-month-day-guid folder because they share a single GUID.
        /// </summary>
        public async Task UploadRoster()
        {
            try
            {
                Guid guid = Guid.NewGuid();
                int day = DateTime.Now.Day;
                int month = DateTime.Now.Month;
                int year = DateTime.Now.Year;
                if (File.Exists(Controller.FileLoader.LoadCustomPick()))
                {
                    using (FileStream stream = File.Open(Controller.FileLoader.LoadCustomPick(), FileMode.Open))
                    {
                        await FirebaseStorage.Child("rosters").Child("ios-" + year + "-" + month + "-" + day + "-" + guid).Child( "custompicks.txt").PutAsync(stream);
                        stream.Close();
                        stream.Dispose();
                    }
                }
                if (File.Exists(Controller.FileLoader.LoadCustomPlayer()))
                {
                    using (FileStream stream = File.Open(Controller.FileLoader.LoadCustomPlayer(), FileMode.Open))
                    {
                        await FirebaseStorage.Child("rosters").Child("ios-" + year + "-" + month + "-" + day + "-" + guid).Child("customplayers.txt").PutAsync(stream);
                        stream.Close();
                        stream.Dispose();
                    }
                }

                await PopupNavigation.Instance.PushAsync(new Notification("Upload succesful", NotificationType.Success), true);

            }
            catch (Exception e)
            {
                await PopupNavigation.Instance.PushAsync(new Notification("Upload failed", NotificationType.Error), true);
            }
        }

        /// <summary>
        /// Returns the saved total plus the running session since StartTime, so the value grows
        /// while the app is in the foreground.
        /// </summary>
        public long GetActiveTime()
        {
            return Controller.GetEpoch(DateTime.UtcNow) - Controller.GetEpoch(StartTime) + ActiveTime;
        }

        /// <summary>
        /// Switches between the Major and Minor leagues. It refreshes the toolbar and tells the
        /// current page if it implements IOnTeamChanged, then shows the new team's city and league
        /// abbreviation. It needs League.ActiveTeam to be non-null and a League entry with the
        /// matching id.
        /// </summary>
        public void OnLeagueChanged()
        {
            if (League.ActiveLeague == LeagueId.Major)
            {
                League.ActiveLeague = LeagueId.Minor;
            }
            else
            {
                League.ActiveLeague = LeagueId.Major;
            }

            if (Page != null)
            {
                Page.SetToolbarColor();
                var currentPage = Page.NavigationPage.CurrentPage;

                if (currentPage is IOnTeamChanged)
                {
                    ((IOnTeamChanged)currentPage).OnTeamChanged();
                }
            }
            
            PopupNavigation.Instance.PushAsync(new Notification("Now playing as " + League.ActiveTeam.City + " (" + League.Leagues.First(x => x.LeagueId == League.ActiveLeague).Abbreviation + ")", Controller.GetPrimaryColor(League.ActiveTeam), Controller.GetTeamLogo(League.ActiveTeam, ImageSize.Medium, false)), true);
        }

    }
}
