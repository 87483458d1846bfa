/*
 * Xunit tests that start the app in a home directory, drive it with scripted taps, typing and
 * waits through phone.Do, and check the screen text against the state held by Controller, League
 * and the game config. Tests that check persistence reuse one home across several TestPhone.Start
 * calls, so each start reads back what the previous one wrote under Documents.
 * Connectivity.NetworkAccess, CrossInAppBilling.OwnedPurchases and the League years are
 * process-wide, so the tests that change them put them back in finally blocks, leaving later tests
 * offline, with no purchase, in 2020. OpenedUris snapshots the links the app asked the platform to
 * open, and tests skip the count taken before their taps to see only their own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using Plugin.InAppBilling;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace LANTALIO.Tests
{
    /// <summary>The start, the main menu's tiles (Pro, Feedback, Social, Settings), the banner and update
    /// check, and About, driven as a user does on the host's phone.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Makes an empty directory under the temp path, named with a GUID in "N" form, so no two
        /// tests share files, while a second Start on the same path finds what the first one wrote.
        /// </summary>
        static string NewHome()
        {
            var home = Path.Combine(Path.GetTempPath(), "hlmphone-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            return home;
        }

        /// <summary>
        /// The app keeps its configs, user id and roster packs in Documents under the home, which
        /// is where these tests look for them.
        /// </summary>
        static string Documents(string home) => Path.Combine(home, "Documents");

        /// <summary>The uris the app asked the platform to open (Device.OpenUri), as the stand-in keeps them.</summary>
        static List<Uri> OpenedUris()
        {
            // With throwOnError true, a missing platform services type fails the test here instead
            // of giving null; OpenedUris is read as a static property, hence GetValue(null).
            var services = Type.GetType("Xamarin.Forms.AndroidPlatformServices, Mono.Android", true);
            var list = (List<Uri>)services.GetProperty("OpenedUris").GetValue(null);
            // The list is copied under its lock, so callers count and skip over a snapshot while
            // the app may still be adding to it.
            lock (list)
                return list.ToList();
        }

        /// <summary>
        /// Returns the screen from the first "popup: " line to the end, or an empty string when
        /// there is none, so Assert.Equal("", ...) proves that no popup is left open; the match
        /// needs a preceding newline, so only lines after the first are searched.
        /// </summary>
        static string Popups(string screen) => screen.Contains("\npopup: ") ? screen.Substring(screen.IndexOf("\npopup: ")) : "";

        /// <summary>
        /// Opens a classic career, which gives the in-career side menu that Save and About are
        /// reached from.
        /// </summary>
        static void StartCareer(PhoneHost.Phone phone) =>
            phone.Do("tap New Career", "tap CLASSIC", "tap EASTWICK FOXES", "tap START CAREER", "tap START CAREER");

        // ---------------------------------------------------------------- the start

        [Fact]
        public void SecondStartReadsBackTheFilesOfTheFirst()
        {
            var home = NewHome();
            TestPhone.Start(home);
            // Each file name is passed as the assertion message, so a failure names the file the
            // first start did not write.
            foreach (var file in new[] { "config.chlm", "appconfig.txt", "apptime.txt", "userId.txt", "Roster/customplayers.txt", "Roster/custompicks.txt", "Roster/picks.txt", "Roster/rookie.txt" })
                Assert.True(File.Exists(Path.Combine(Documents(home), file)), file);
            Assert.True(Directory.Exists(Path.Combine(Documents(home), "Rosters/Default")));
            Assert.True(Directory.Exists(Path.Combine(Documents(home), "Rosters/October")));
            string userId = Controller.App.UserId;
            var rosters = Controller.Rosters.Select(r => r.RootPath).OrderBy(p => p).ToList();
            // Exactly one roster pack is active after a first start.
            Assert.Single(Controller.Rosters, r => r.Active);
            Assert.Equal(File.ReadAllText(Path.Combine(Documents(home), "userId.txt")).Trim(), userId);

            // The second start on the same home must reach the main menu, keep the user id and
            // find the same packs.
            var phone = TestPhone.Start(home);
            Assert.StartsWith("page: MainMenu", phone.Do("screen"));
            Assert.Equal(userId, Controller.App.UserId);
            // Both lists are sorted by root path, so only the set of packs is compared and not
            // their order.
            Assert.Equal(rosters, Controller.Rosters.Select(r => r.RootPath).OrderBy(p => p).ToList());
            // Assert.Same requires that League uses the very roster object the controller marks as
            // active.
            Assert.Same(Controller.Rosters.Single(r => r.Active), League.ActiveRoster);
        }

        [Fact]
        public void DamagedFilesAndRosterFoldersAreReplacedOnTheNextStart()
        {
            var home = NewHome();
            TestPhone.Start(home);
            string docs = Documents(home);
            // Text that is not a config, an unknown pack folder and a deleted default pack
            // together damage the home before the next start.
            File.WriteAllText(Path.Combine(docs, "config.chlm"), "not a config");
            File.WriteAllText(Path.Combine(docs, "appconfig.txt"), "garbage");
            Directory.CreateDirectory(Path.Combine(docs, "Rosters/Broken"));
            Directory.Delete(Path.Combine(docs, "Rosters/October"), true);

            var phone = TestPhone.Start(home);
            Assert.StartsWith("page: MainMenu", phone.Do("screen"));
            // The broken pack is deleted, the missing default copied again; the configs fall back to defaults.
            Assert.False(Directory.Exists(Path.Combine(docs, "Rosters/Broken")));
            Assert.True(Directory.Exists(Path.Combine(docs, "Rosters/October")));
            // Two packs remain after the repair: Default and the recopied October, with Broken
            // gone.
            Assert.Equal(2, Controller.Rosters.Count);
            // These are the default values the unreadable configs fall back to.
            Assert.Equal("My Name", Controller.App.GeneralGameConfig.ManagerName);
            Assert.True(Controller.Theme.IsDarkTheme);
            Assert.False(File.Exists(Path.Combine(docs, "config.chlm")));
            Assert.False(File.Exists(Path.Combine(docs, "appconfig.txt")));
            // The third start writes them again.
            TestPhone.Start(home);
            Assert.True(File.Exists(Path.Combine(docs, "config.chlm")));
        }

        // ---------------------------------------------------------------- Pro

        [Fact]
        public void WithoutAPurchaseRestoreFailsAndTheTrialStays()
        {
            // The finally block puts the network back to None, since Connectivity.NetworkAccess is
            // shared by every test in the process.
            try
            {
                // Restore must fail both offline and online while no purchase is owned.
                foreach (var network in new[] { NetworkAccess.None, NetworkAccess.Internet })
                {
                    Connectivity.NetworkAccess = network;
                    var phone = TestPhone.Start();
                    Assert.False(Controller.App.Pro);
                    Assert.True(Controller.App.Ads);
                    // A player without Pro gets a MAX_YEAR of 7; after a restore it is -1.
                    Assert.Equal(7, League.MAX_YEAR);
                    Assert.Contains("text: Unlock more features\n", phone.Do("screen"));

                    string pro = phone.Do("tap Pro", "screen");
                    Assert.Contains("popup: ProNotification", pro);
                    Assert.Contains("button: DOWNLOAD HLM22", pro);
                    // The next edition's store page: this phone has no store app.
                    Assert.Contains("Can't open the Google Play Store", phone.Do("tap DOWNLOAD HLM22", "screen"));
                    phone.Do("wait 5");

                    string restore = phone.Do("tap Restore", "wait 3", "screen");
                    Assert.Contains("popup: RestoreNotification", restore);
                    Assert.Contains("Restore failed", restore);
                    Assert.Contains("Verifying cache", restore);
                    Assert.False(Controller.App.Pro);
                    Assert.True(Controller.App.Ads);
                    Assert.Equal(7, League.MAX_YEAR);
                }
            }
            finally
            {
                Connectivity.NetworkAccess = NetworkAccess.None;
            }
        }

        [Fact]
        public void ABuyerRestoresProAndKeepsItOfflineOnTheNextStart()
        {
            var home = NewHome();
            try
            {
                var phone = TestPhone.Start(home);
                // Owned purchases are only touched under their lock, here and in the finally
                // block, since the list is shared.
                lock (CrossInAppBilling.OwnedPurchases)
                    CrossInAppBilling.OwnedPurchases.Add(new InAppBillingPurchase { Id = "order-1", ProductId = "lantalio.pro", TransactionDateUtc = DateTime.UtcNow });
                Connectivity.NetworkAccess = NetworkAccess.Internet;

                string restored = phone.Do("tap Pro", "tap Restore", "wait 1", "screen");
                Assert.Contains("LANTALIO restored", restored);
                Assert.True(Controller.App.Pro);
                Assert.False(Controller.App.Ads);
                Assert.StartsWith("page: MainMenu", restored);
                Assert.Contains("text: Thank you!\n", restored);
                // The screen above the first popup shows no dollar sign once Pro is restored.
                Assert.DoesNotContain("$", restored.Substring(0, restored.IndexOf("popup:")));

                // Offline, the key the restore stored keeps Pro on the next start.
                Connectivity.NetworkAccess = NetworkAccess.None;
                // The second start is offline, so Pro can only come from the key the restore
                // stored under this home.
                phone = TestPhone.Start(home);
                Assert.True(Controller.App.Pro);
                Assert.Equal(-1, League.MAX_YEAR);
                Assert.Contains("text: Thank you!\n", phone.Do("screen"));
                // The PRO settings are open to a buyer.
                string general = phone.Do("tap Settings", "tap General", "screen");
                Assert.DoesNotContain("text: PRO\n", general);
            }
            finally
            {
                // The purchase is cleared and the network turned off again, so later tests start
                // without Pro.
                lock (CrossInAppBilling.OwnedPurchases)
                    CrossInAppBilling.OwnedPurchases.Clear();
                Connectivity.NetworkAccess = NetworkAccess.None;
            }
        }

        // ---------------------------------------------------------------- update prompt and banner

        [Fact]
        public void NoUpdatePromptOfflineAndTheBannerAsksForTheStore()
        {
            var phone = TestPhone.Start();
            // Offline there is no update check, so no update prompt shows.
            Assert.DoesNotContain("NEW UPDATE", phone.Do("wait 2", "screen"));

            // Walks the menu's layout (a NavigationPage holding a ScrollView over a StackLayout
            // whose first child is the banner); a cast throws if that tree changes.
            var menu = (ContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
            var banner = (StackLayout)((StackLayout)((ScrollView)menu.Content).Content).Children[0];
            Assert.True(banner.IsVisible);
            // The banner is tapped through its single TapGestureRecognizer, then Settle lets the
            // app finish responding before any errors are collected.
            banner.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(banner);
            phone.Settle();
            Assert.Empty(phone.TakeErrors());
            Assert.Contains("Can't open the Google Play Store", phone.Do("screen"));
        }

        // ---------------------------------------------------------------- feedback and social

        [Fact]
        public void FeedbackAndSocialOpenTheirLinksThroughThePlatform()
        {
            var phone = TestPhone.Start();
            var review = (Plugin.StoreReview.StoreReviewImplementation)Plugin.StoreReview.CrossStoreReview.Current;
            // The review request count and the opened-uri count are taken first, so only this
            // test's taps are measured.
            int reviews = review.Requests;
            int opened = OpenedUris().Count;

            Assert.Contains("Are you enjoying LANTALIO?", phone.Do("tap Feedback", "screen"));
            // YES on the enjoyment question asks the platform for a store review, adding one
            // request.
            phone.Do("tap YES");
            Assert.Equal(reviews + 1, review.Requests);
            Assert.Equal("", Popups(phone.Do("tap NO", "screen")));
            phone.Do("tap Feedback", "tap CANCEL");
            phone.Do("tap Social", "tap REDDIT", "tap Social", "tap WEBSITE");
            Assert.Equal("", Popups(phone.Do("tap Social", "tap CANCEL", "screen")));

            var uris = OpenedUris().Skip(opened).Select(u => u.ToString()).ToList();
            // Three uris in tap order: the mail link from the feedback popups, then the two social
            // links.
            Assert.Equal(3, uris.Count);
            Assert.StartsWith("mailto:", uris[0]);
            Assert.Contains("reddit.com", uris[1]);
            Assert.StartsWith("http://www.", uris[2]);
        }

        // ---------------------------------------------------------------- settings

        [Fact]
        public void GeneralSettingsAreSavedAndReadBackOnTheNextStart()
        {
            var home = NewHome();
            try
            {
                var phone = TestPhone.Start(home);
                string main = phone.Do("tap Settings", "screen");
                // Each settings section must be listed and must open a GenericView page.
                foreach (var section in new[] { "General", "Performance", "Roster", "Notifications", "Trade", "Contracts", "Injuries", "Community rosters" })
                {
                    // A newline is appended so that the last line of the screen can match as well.
                    Assert.Contains("text: " + section + "\n", main + "\n");
                    Assert.StartsWith("page: GenericView", phone.Do("tap " + section, "screen"));
                    phone.Do("back");
                }
                Assert.DoesNotContain("Developer", main);

                // Auto-save every two months, the June 2020 start, switch #1 (the theme, which
                // comes back light) and the manager name are changed.
                phone.Do("tap General", "type Every Month=Every 2 Month", "type September 2020=June 2020", "tap switch #1", "type My Name=Wanda", "back");
                // Picking the June 2020 start sets League.Year to 2019.
                Assert.Equal(2019, League.Year);

                // A restart on the same home must read back each changed value, in the config and
                // in the pickers on screen.
                phone = TestPhone.Start(home);
                var config = Controller.App.GeneralGameConfig;
                Assert.Equal(2, config.AutoSaveFrequency);
                Assert.False(config.StartInSeptember);
                Assert.Equal("Wanda", config.ManagerName);
                Assert.False(Controller.Theme.IsDarkTheme);
                Assert.Equal(2019, League.Year);
                string general = phone.Do("tap Settings", "tap General", "screen");
                Assert.Contains("picker: [] Every 2 Month", general);
                Assert.Contains("picker: [] June 2020", general);
                Assert.Contains("entry: [] \"Wanda\"", general);
            }
            finally
            {
                // The June start set the process-wide years; a phone's next process starts from 2020 again.
                League.BASE_YEAR = League.YEAR = League.Year = 2020;
            }
        }

        [Fact]
        public void ProSettingsAreLockedAndForcedWithoutPro()
        {
            var phone = TestPhone.Start();
            var config = Controller.App.GeneralGameConfig;
            // Values a player without Pro cannot keep: opening General forces them back to 300, 2
            // and a salary increase of 1.
            config.DayTime = 100;
            config.Scoring = 4;
            bool salaryCap = config.SalaryCap;

            string general = phone.Do("tap Settings", "tap General", "screen");
            Assert.Equal(300, config.DayTime);
            Assert.Equal(2, config.Scoring);
            Assert.Equal(1f, config.SalaryIncrease);
            // The Salary Cap switch (the fifth) does not move; a tap on the row offers Pro instead.
            Assert.Contains("disabled", phone.Do("tap switch #5"));
            Assert.Equal(salaryCap, config.SalaryCap);
            Assert.Contains("popup: ProNotification", phone.Do("tap Salary Cap", "screen"));
            // At least ten rows in General carry a PRO label.
            Assert.True(general.Split('\n').Count(l => l == "text: PRO") >= 10);
            // Free switches still work.
            phone.Do("back", "back", "tap Settings", "tap Trade");
            bool confirm = config.ConfirmTrade;
            // Switch #7 on the Trade page is not locked: one tap flips ConfirmTrade.
            phone.Do("tap switch #7");
            Assert.Equal(!confirm, config.ConfirmTrade);
        }

        // ---------------------------------------------------------------- About

        [Fact]
        public async System.Threading.Tasks.Task AboutShowsTheUserSendsACareerAndListsCredits()
        {
            var phone = TestPhone.Start();
            // Two names are added to the patreon collection so that the credits page has entries
            // to list.
            var patreon = Google.Cloud.Firestore.FirestoreDb.Create("your-firebase-project-id").Collection("patreon");
            await patreon.AddAsync(new Dictionary<string, object> { { "name", "Ada Example" } });
            await patreon.AddAsync(new Dictionary<string, object> { { "name", "Ben Example" } });
            StartCareer(phone);
            // The career is saved before About is opened, so SEND CAREER has a save to upload.
            phone.Do("tap menu", "tap Save", "wait 5");
            int opened = OpenedUris().Count;

            string about = phone.Do("tap menu", "tap About", "screen");
            Assert.StartsWith("toolbar: menu\npage: About", about);
            Assert.Contains("text: Version ", about);
            Assert.Contains("text: " + Controller.App.UserId + "\n", about + "\n");
            // Without developer mode, About shows neither debug text nor the simulate option.
            Assert.DoesNotContain("DEBUG", about);
            Assert.DoesNotContain("Simulate to", about);

            // The contact button and CLICK HERE open a mail link and then a privacy link, in that
            // order.
            phone.Do("tap CONTACT #2", "tap CLICK HERE");
            var uris = OpenedUris().Skip(opened).Select(u => u.ToString()).ToList();
            Assert.StartsWith("mailto:", uris[0]);
            Assert.Contains("privacy", uris[1]);

            string credits = phone.Do("tap VIEW CREDITS", "screen") + "\n";
            Assert.Contains("text: Ada Example\n", credits);
            Assert.Contains("text: Ben Example\n", credits);
            phone.Do("back");

            // An empty issue is refused; a described one is uploaded with the save.
            Assert.Contains("text: Required", phone.Do("tap SEND CAREER", "tap SEND", "screen"));
            Assert.Contains("Upload succesful", phone.Do("type entry=Lines lost after a trade", "tap SEND", "screen"));
            // The upload is expected under the storage root's saves folder; Single requires
            // exactly one upload folder.
            var storage = Path.Combine(Firebase.FirebaseStandIn.Root, "storage", "YOUR_FIREBASE_BUCKET.appspot.com", "saves");
            var sent = Directory.GetDirectories(storage).Single();
            // info.txt holds exactly the typed description, and the folder holds one zip, the
            // save.
            Assert.Equal("Lines lost after a trade", File.ReadAllText(Path.Combine(sent, "info.txt")));
            Assert.Single(Directory.GetFiles(sent, "*.zip"));
        }

        [Fact]
        public void TheDeveloperPanelShowsOnlyWithTheDeveloperKey()
        {
            var home = NewHome();
            // Two starts on the same home, each typing one of the two keys into the prompt that
            // About opens.
            foreach (var key in new[] { "HLM20", "HLM20.HLM20" })
            {
                var phone = TestPhone.Start(home);
                Assert.False(Controller.App.DevMode);
                StartCareer(phone);
                phone.Do("tap menu", "tap About");
                // Nine taps on the version text open no popup; the tenth opens the key entry,
                // which is typed in and then cancelled.
                for (int i = 0; i < 9; i++)
                    phone.Do("tap Version 1");
                Assert.DoesNotContain("popup:", phone.Do("screen"));
                phone.Do("tap Version 1", "type entry=" + key, "tap CANCEL");
            }

            // On the third start DevMode is on, which adds the Developer settings section and the
            // simulate option in About.
            var dev = TestPhone.Start(home);
            Assert.True(Controller.App.DevMode);
            Assert.Contains("text: Developer", dev.Do("tap Settings", "screen"));
            Assert.Contains("text: Force crash", dev.Do("tap Developer", "screen"));
            dev.Do("back", "back");
            StartCareer(dev);
            Assert.Contains("text: Simulate to", dev.Do("tap menu", "tap About", "screen"));
        }
    }
}
