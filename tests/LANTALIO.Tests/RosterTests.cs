/*
 * Tests that drive the roster hub the way a user does: roster packs, community rosters and
 * namepacks, accounts and sharing, and the player, team, coach and league editors. The owned
 * purchases list and the network state are static, so Reset clears them before and after every
 * test. StartPro then adds a purchase, goes online and restores Pro through the Pro tile before a
 * test begins. Many tests make their changes and then start a second phone over the same HOME
 * folder, reading League and Controller again to check what reached the disk. Note reads a screen
 * and then waits so its toast is gone before the next tap.
 */
using System;
using System.IO;
using System.Linq;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using PhoneHost;
using Plugin.InAppBilling;
using Xamarin.Essentials;
using Xunit;

namespace LANTALIO.Tests
{
    /// <summary>
    /// The roster hub and what it leads to: roster packs, community
    /// rosters, accounts and the player, team, coach and league editors. Most of it sits behind
    /// Pro: those tests start as a user who bought Pro and restores it through the Pro tile.
    /// </summary>
    public class RosterTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each fact, so this constructor clears the shared
        /// purchase and network state before every test.
        /// </summary>
        public RosterTests()
        {
            Reset();
        }

        /// <summary>
        /// Runs after each fact so the next test starts with no purchases and no network, whether
        /// it is in this class or in another class that uses the same statics.
        /// </summary>
        public void Dispose()
        {
            Reset();
        }

        /// <summary>
        /// Locks the owned purchases list before clearing it, as every writer of that list in these
        /// tests does.
        /// </summary>
        static void Reset()
        {
            lock (CrossInAppBilling.OwnedPurchases)
                CrossInAppBilling.OwnedPurchases.Clear();
            // Offline is the starting state, so any test that needs the store or the community
            // pages has to go online itself, as StartPro does.
            Connectivity.NetworkAccess = NetworkAccess.None;
        }

        /// <summary>
        /// The phone argument is ignored and the value comes from the HOME variable. Passing that
        /// value to TestPhone.Start gives a new phone over the same files, and the tests rely on
        /// this to check what was saved.
        /// </summary>
        static string Home(Phone phone) => Environment.GetEnvironmentVariable("HOME");

        /// <summary>
        /// The Rosters folder under the controller's personal path.
        /// </summary>
        static string RosterDir => Path.Combine(Controller.GetPersonnalPath(), "Rosters");

        /// <summary>A user who bought Pro, online, restores it from the Pro tile's Restore link.</summary>
        static Phone StartPro(string home = null)
        {
            var phone = TestPhone.Start(home);
            // Goes online before Restore is tapped, because Restore asks the store for the owned
            // purchases.
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            // Restore finds this purchase of product lantalio.pro and unlocks Pro.
            lock (CrossInAppBilling.OwnedPurchases)
                CrossInAppBilling.OwnedPurchases.Add(new InAppBillingPurchase { Id = "1", ProductId = "lantalio.pro", TransactionDateUtc = DateTime.UtcNow });
            // The five second wait lets the asynchronous restore finish before CLOSE dismisses its
            // popup.
            phone.Do("tap Pro", "tap Restore", "wait 5", "tap CLOSE");
            Assert.True(Controller.App.Pro);
            // Checks the thank-you text as well as the flag, so a failed restore shows up here and
            // not deep inside a test.
            Assert.Contains("text: Thank you!", phone.Screen());
            return phone;
        }

        /// <summary>Lets the last notification go away.</summary>
        static string Note(Phone phone)
        {
            // The screen is read before the wait, while the toast is still on it. The wait then
            // lets the toast go so it does not cover later taps or appear in later screens.
            string screen = phone.Screen();
            phone.Do("wait 4");
            return screen;
        }

        // ---------------------------------------------------------------- 11: the hub

        [Fact]
        public void HubOpensEveryPartAndKeepsTheEditorsBehindPro()
        {
            // A plain start without Pro, so the gates are the ones a non-Pro user sees.
            var phone = TestPhone.Start();
            string hub = phone.Do("tap Roster", "screen");
            Assert.StartsWith("page: RosterMenu", hub);
            // The trailing newline makes each check match a whole line, so "text: TEAMS" could not
            // be satisfied by a longer label that starts with it.
            foreach (var part in new[] { "ROSTERS", "COMMUNITY", "PLAYERS", "TEAMS", "COACHES", "LEAGUE" })
                Assert.Contains("text: " + part + "\n", hub);

            // Each gated tile shows the Pro popup. Back must close only that popup, which the
            // RosterMenu check confirms before the next tile is tapped.
            foreach (var gated in new[] { "TEAMS", "COACHES", "LEAGUE" })
            {
                Assert.Contains("popup: ProNotification", phone.Do("tap " + gated, "screen"));
                phone.Do("back");
                Assert.StartsWith("page: RosterMenu", phone.Screen());
            }
            // The player editor opens; each of its entries asks for Pro.
            Assert.StartsWith("page: PlayerEditor", phone.Do("tap PLAYERS", "screen"));
            // The player editor itself opens without Pro, but every one of these entries brings up
            // the Pro popup, and back closes it each time.
            foreach (var entry in new[] { "CREATE", "EDIT", "NAME EDITOR", "FACE EDITOR", "TRADE" })
            {
                Assert.Contains("popup: ProNotification", phone.Do("tap " + entry, "screen"));
                phone.Do("back");
            }
            Assert.StartsWith("page: PlayerEditor", phone.Screen());
        }

        // ---------------------------------------------------------------- 12: roster packs

        [Fact]
        public void WithoutProOnlyTheBuiltInPacksCanBeSetActive()
        {
            // Without Pro the selector offers no IMPORT.
            string screen = TestPhone.Start().Do("tap Roster", "tap ROSTERS", "screen");
            Assert.StartsWith("page: RosterSelector", screen);
            Assert.DoesNotContain("IMPORT", screen);
            var phone = TestPhone.Start();
            // The #2 suffix picks a later element with the same text, here a row for the October
            // pack.
            phone.Do("tap Roster", "tap ROSTERS", "tap October #2");
            screen = phone.Screen();
            Assert.Contains("button: SET ACTIVE", screen);
            // Without Pro a built-in pack can still be made active but cannot be duplicated.
            Assert.DoesNotContain("DUPLICATE", screen);
            phone.Do("tap SET ACTIVE");
            Assert.Equal("October", League.ActiveRoster.Name);
        }

        [Fact]
        public void ANonProRowActsOnTheRosterItShows()
        {
            // A pack made while Pro is hidden once Pro is gone; the rows still name their packs.
            var phone = StartPro();
            // The duplicate is written under this phone's HOME, so the second phone below starts
            // with it on disk.
            phone.Do("tap Roster", "tap ROSTERS", "tap Default #2", "tap DUPLICATE");
            string home = Home(phone);
            phone = TestPhone.Start(home);
            // Pro is switched off on the app after the restart, so the selector lists what a
            // non-Pro user sees.
            Controller.App.Pro = false;
            string screen = phone.Do("tap Roster", "tap ROSTERS", "screen");
            // The copy is hidden. Tapping October #2 must still act on October, which the active
            // roster's name confirms.
            Assert.DoesNotContain("Copy", screen);
            phone.Do("tap October #2", "tap SET ACTIVE");
            Assert.Equal("October", League.ActiveRoster.Name);
        }

        [Fact]
        public void ProDuplicatesRenamesSetsActiveMergesAndDeletesAPack()
        {
            var phone = StartPro();
            phone.Do("tap Roster", "tap ROSTERS", "tap Default #2");
            Assert.DoesNotContain("RENAME", phone.Screen()); // built-in packs are not editable
            phone.Do("tap DUPLICATE");
            // A duplicate is named after its source with " - Copy" appended.
            Assert.Contains("Default - Copy", phone.Screen());

            phone.Do("tap Copy #2", "tap SET ACTIVE");
            Assert.Equal("Default - Copy", League.ActiveRoster.Name);

            // An empty name is refused.
            phone.Do("tap Copy #2", "tap RENAME", "tap CONFIRM");
            Assert.Contains("text: Required", phone.Screen());
            // The slash is dropped from the stored name: the typed "My/Pack" becomes "MyPack".
            phone.Do("type entry=My/Pack", "tap CONFIRM");
            Assert.Equal("MyPack", League.ActiveRoster.Name);

            // Merge: nothing chosen is refused; then the stats of October.
            phone.Do("tap MyPack #2", "tap MERGE", "tap MERGE");
            // The first MERGE opens the merge screen. The second, with no source chosen, is
            // refused with this toast.
            Assert.Contains("Select a roster to merge from", Note(phone));
            // October is picked as the source and the sixth switch on the screen is turned on
            // before merging.
            phone.Do("tap October", "tap switch #6", "tap MERGE");
            Assert.Contains("Roster merged", Note(phone));

            // Deleting the active pack makes another one active.
            phone.Do("tap MyPack #2", "tap DELETE", "tap YES");
            // The deleted pack must be gone from the screen and from Controller.Rosters, and the
            // active pack must have moved to another one.
            Assert.DoesNotContain("MyPack", phone.Screen());
            Assert.DoesNotContain(Controller.Rosters, r => r.Name == "MyPack");
            Assert.NotEqual("MyPack", League.ActiveRoster.Name);
        }

        [Fact]
        public void ACopyOfTheActivePackStaysInactiveAfterARename()
        {
            var phone = StartPro();
            phone.Do("tap Roster", "tap ROSTERS", "tap Default #2", "tap DUPLICATE", "tap Copy #2", "tap RENAME", "type entry=Mine", "tap CONFIRM");
            // After the rename the copy is reread from disk. It must not have become active, and
            // Default stays active.
            TestPhone.Start(Home(phone));
            Assert.Equal("Default", League.ActiveRoster.Name);
            Assert.False(Controller.Rosters.Single(r => r.Name == "Mine").Active);
        }

        [Fact]
        public void ProExportsAPackToTheDeviceAndImportsItBack()
        {
            var phone = StartPro();
            phone.Do("tap Roster", "tap ROSTERS", "tap Default #2", "tap DUPLICATE", "tap Copy #2", "tap EXPORT", "tap DEVICE");
            // Exporting to the device writes exactly one .hlr file into the download folder, and
            // Single enforces that count.
            Assert.Contains("Exported to download folder", Note(phone));
            string exported = Directory.GetFiles(DependencyServiceDownloads(), "*.hlr").Single();

            // A text file in HOME stands for a file that is not a roster, and importing it is
            // refused.
            string bad = Path.Combine(Home(phone), "notes.txt");
            File.WriteAllText(bad, "not a roster");
            phone.Do("tap IMPORT", "pick " + bad);
            Assert.Contains("Invalid format", Note(phone));

            int before = Controller.Rosters.Count;
            phone.Do("tap IMPORT", "pick " + exported);
            Assert.Contains("Roster imported", Note(phone));
            // The import adds one pack and keeps the exported name, so two packs named "Default -
            // Copy" now exist.
            Assert.Equal(before + 1, Controller.Rosters.Count);
            Assert.Equal(2, Controller.Rosters.Count(r => r.Name == "Default - Copy"));
        }

        /// <summary>
        /// Asks the IHLM dependency service for the download folder path, which is where the device
        /// export places its file.
        /// </summary>
        static string DependencyServiceDownloads() => Xamarin.Forms.DependencyService.Get<IHLM>().GetDownloadFolderPath();

        // ---------------------------------------------------------------- 13: community rosters

        static void Publish(string url)
        {
            // Both pending items point at the same pack file URL. They differ in author, name,
            // description and size, which the filter test relies on.
            var hlm = Xamarin.Forms.DependencyService.Get<IHLM>();
            // What the moderators publish (the moderation API has no page).
            hlm.UploadPendingRoster(new HLMCore.Model.RosterItem("roster") { Author = "LANTALIO", Name = "Season pack", Description = "All teams", Size = 0.2f, FilePath = url }).Wait();
            // Its description "Old timers" is what the text filter "OLD" matches and what the
            // download test taps.
            hlm.UploadPendingRoster(new HLMCore.Model.RosterItem("roster") { Author = "bob", Name = "Classic", Description = "Old timers", Size = 0.3f, FilePath = url }).Wait();
        }

        [Fact]
        public void CommunityRostersAreFilteredAndDownloadedIntoTheRosters()
        {
            var phone = StartPro();
            string dir = Path.Combine(Home(phone), "pack");
            // Writes a copy of the active pack into HOME/pack, so pack.hlr there can serve as the
            // download URL.
            League.ActiveRoster.Duplicate(dir, "pack");
            Publish(new Uri(Path.Combine(dir, "pack.hlr")).AbsoluteUri);

            string screen = phone.Do("tap Roster", "tap COMMUNITY", "screen");
            Assert.Contains("row: Classic", screen);
            // Only Season pack carries the NEW and VERIFIED marks on its row, and Classic's row
            // shows its name alone.
            Assert.Contains("row: Season pack | NEW | VERIFIED", screen);
            phone.Do("tap Filter", "type picker=Verified", "tap APPLY");
            screen = phone.Screen();
            Assert.Contains("Season pack", screen);
            Assert.DoesNotContain("Classic", screen);
            // With the picker back on All, the text "OLD" keeps Classic, whose description is "Old
            // timers", and drops Season pack. The match ignores case.
            phone.Do("tap Filter", "type picker=All", "type entry=OLD", "tap APPLY");
            screen = phone.Screen();
            Assert.Contains("Classic", screen);
            Assert.DoesNotContain("Season pack", screen);

            int before = Controller.Rosters.Count;
            phone.Do("tap Old timers", "tap DOWNLOAD");
            Assert.Contains("Roster downloaded", Note(phone));
            Assert.Equal(before + 1, Controller.Rosters.Count);
            // The downloaded pack is appended last in Controller.Rosters and passes IsValid.
            Assert.True(Controller.Rosters.Last().IsValid());
            var listed = Xamarin.Forms.DependencyService.Get<IHLM>().GetRosters(false).Result;
            // Download counters come back as strings. Classic's count goes from "0" to "1", while
            // Season pack, which was not downloaded, stays at "0".
            Assert.Equal("1", listed.Single(r => r["name"] == "Classic")["download"]);
            Assert.Equal("0", listed.Single(r => r["name"] == "Season pack")["download"]);
        }

        [Fact]
        public void CommunityRostersNeedTheInternetAndDownloadsNeedPro()
        {
            var phone = TestPhone.Start();
            Connectivity.NetworkAccess = NetworkAccess.None;
            // While offline, the community page shows this message.
            Assert.Contains("No internet connection", phone.Do("tap Roster", "tap COMMUNITY", "screen"));

            phone = TestPhone.Start();
            // The URL leads nowhere because the Pro popup appears when a roster is opened, before
            // any download is attempted.
            Publish("file:///nowhere/pack.hlr");
            phone.Do("tap Roster", "tap COMMUNITY", "tap Old timers");
            Assert.Contains("popup: ProNotification", phone.Screen());
        }

        [Fact]
        public void ACommunityNamepackRenamesThePlayersOfTheActivePack()
        {
            var phone = StartPro();
            var player = League.SkaterList.First();
            string file = Path.Combine(Home(phone), "names.txt");
            // A namepack line is ID;first name;last name. After the download, the player with that
            // ID carries the third field as its last name.
            File.WriteAllText(file, player.ID + ";Zed;Zamboni");
            var hlm = Xamarin.Forms.DependencyService.Get<IHLM>();
            hlm.FirestoreUpload(new { author = "bob", url = new Uri(file).AbsoluteUri, name = "Real names", description = "Names", download = 0, size = 0.01 }, "namepack");

            phone.Do("tap Roster", "tap COMMUNITY", "tap Real names", "tap DOWNLOAD");
            Assert.Contains("Namepack downloaded", phone.Screen());
            // The player object already loaded in League is renamed in place, without a restart.
            Assert.Equal("Zamboni", player.LastName);
            Assert.Equal("1", hlm.GetNamepacks().Result.Single()["download"]);
        }

        // ---------------------------------------------------------------- 14, 15: sharing and accounts

        [Fact]
        public void SharingAPackRegistersThenUploadsOncePerDay()
        {
            var phone = StartPro();
            phone.Do("tap Roster", "tap ROSTERS", "tap Default #2", "tap DUPLICATE", "tap Copy #2", "tap EXPORT", "tap COMMUNITY");
            // Sharing to the community first asks for an account.
            Assert.StartsWith("page: Login", phone.Screen());
            phone.Do("tap Create an account", "tap REGISTER");
            Assert.Contains("text: Required", phone.Screen());
            // The three entries are the email, the username and the password. The welcome toast
            // then names the username.
            phone.Do("type entry #1=me@example.org", "type entry #2=mee", "type entry #3=secret1", "tap REGISTER");
            Assert.Contains("Welcome mee", Note(phone));
            Assert.True(Controller.UserConfig.LoggedIn);

            phone.Do("tap Copy #2", "tap EXPORT", "tap COMMUNITY");
            Assert.Contains("Community Sharing", phone.Screen());
            // Entry #2 on the sharing form holds the description, which is later found in the
            // pending record.
            phone.Do("type entry #2=Updated lines", "tap SEND");
            Assert.Contains("Upload succesful", phone.Screen());
            string cloud = Firebase.FirebaseStandIn.Root;
            // The upload stores one Roster.hlr file and one pending roster record. Both are found
            // by searching the cloud root's storage and firestore folders.
            Assert.Single(Directory.GetFiles(Path.Combine(cloud, "storage"), "Roster.hlr", SearchOption.AllDirectories));
            string pending = Directory.GetFiles(Path.Combine(cloud, "firestore"), "*.json", SearchOption.AllDirectories).Single(f => f.Contains("pendingroster"));
            Assert.Contains("Updated lines", File.ReadAllText(pending));

            phone.Do("back", "tap Copy #2", "tap EXPORT", "tap COMMUNITY");
            // A second share right after a successful upload is refused with the quota message.
            Assert.Contains("reached your upload quota", phone.Screen());
        }

        [Fact]
        public void AnAccountSignsOutAndInAgain()
        {
            var phone = StartPro();
            // The four second wait lets the welcome toast clear before the following back taps.
            phone.Do("tap Roster", "tap ROSTERS", "tap Default #2", "tap DUPLICATE", "tap Copy #2", "tap EXPORT", "tap COMMUNITY",
                "tap Create an account", "type entry #1=me@example.org", "type entry #2=mee", "type entry #3=secret1", "tap REGISTER", "wait 4");

            // Settings › Account signs out.
            phone.Do("back", "back", "tap Settings", "tap Community rosters");
            Assert.Contains("text: Logged in", phone.Screen());
            // LOGOUT clears the logged-in flag, so the next export asks for the login again.
            phone.Do("tap LOGOUT");
            Assert.False(Controller.UserConfig.LoggedIn);
            phone.Do("back", "back", "tap Roster", "tap ROSTERS", "tap Copy #2", "tap EXPORT", "tap COMMUNITY");
            Assert.StartsWith("page: Login", phone.Screen());
            phone.Do("type entry #1=me@example.org", "type entry #2=wrong", "tap SIGN IN");
            // A wrong password leaves the user signed out.
            Assert.Contains("Wrong email or password", Note(phone));
            phone.Do("type entry #2=secret1", "tap SIGN IN");
            Assert.Contains("Signed in", Note(phone));
            Assert.True(Controller.UserConfig.LoggedIn);
            // Signing in restores the username that was given at registration.
            Assert.Equal("mee", Controller.UserConfig.Username);
        }
        // ---------------------------------------------------------------- 16-20, 24: players

        static Team FirstTeam => League.TeamList.OrderBy(x => x.CityName).First();

        /// <summary>
        /// Both properties are computed on each read. FirstTeam is the team first by city name, and
        /// FirstPlayer is that team's first custom skater by last name.
        /// </summary>
        static Player FirstPlayer => League.GetCustomSkaterList().Where(x => x.TeamID == FirstTeam.ID).OrderBy(x => x.LastName).First();

        /// <summary>
        /// Writes a blank 300x300 PNG to HOME/picture.png, replacing any earlier one, for the image
        /// picker to return.
        /// </summary>
        static string Png(Phone phone)
        {
            string png = Path.Combine(Home(phone), "picture.png");
            using (var bmp = new SkiaSharp.SKBitmap(300, 300))
            using (var f = File.Create(png))
                bmp.Encode(f, SkiaSharp.SKEncodedImageFormat.Png, 100);
            return png;
        }

        [Fact]
        public void CreatedPlayersAndProspectsAreWrittenToTheRoster()
        {
            var phone = StartPro();
            phone.Do("tap Roster", "tap PLAYERS", "tap CREATE", "tap CREATE A PLAYER", "tap CREATE");
            // CREATE on an empty form is refused.
            Assert.Contains("Some fields are incomplete", Note(phone));
            string team = League.TeamList.OrderBy(x => x.CityName).Last().CityName;
            phone.Do("type entry #1=Jean", "type entry #2=Tremblay", "type Team=" + team, "type entry #6=88", "type entry #9=1.5", "type entry #10=2", "tap CREATE");
            // The first entry #9 value, 1.5, is refused; 1500000 is then accepted. The reload
            // confirms that this entry is the salary, and that entry #6 at 88 became OOffense.
            Assert.Contains("Some fields are incomplete", Note(phone)); // a salary is whole dollars
            phone.Do("type entry #9=1500000", "tap CREATE");
            // A created player's row shows the first initial and the last name after two spaces.
            Assert.Contains("row:  J. Tremblay", Note(phone));

            // With the switch turned on the form creates a prospect, which is read back into
            // League.CustomRookie as a goalie.
            phone.Do("tap CREATE A PLAYER", "tap switch", "type entry #1=Max", "type entry #2=Keeper", "type Position=G", "tap CREATE");
            Assert.Contains("row:  M. Keeper", Note(phone));

            // Another start reads them back from the roster.
            TestPhone.Start(Home(phone));
            // After the restart the new player's team, salary and offense come from the roster
            // files.
            var jean = League.CustomPlayer.Single(x => x.LastName == "Tremblay");
            Assert.Equal(League.TeamList.Single(x => x.CityName == team).ID, jean.TeamID);
            Assert.Equal(1500000, jean.Contract.Salary);
            Assert.Equal(88, jean.OOffense);
            Assert.Contains(League.CustomRookie, x => x.LastName == "Keeper" && x.Position == Hockey_Legacy_2.Enumerable.Position.G);
        }

        [Fact]
        public void AnExistingPlayerIsEditedAndRenamed()
        {
            var phone = StartPro();
            var player = FirstPlayer;
            int id = player.ID;
            phone.Do("tap Roster", "tap PLAYERS", "tap EDIT", "tap " + player.LastName + " #2");
            string form = phone.Screen();
            Assert.StartsWith("page: CreatePlayer \"Edit Player\"", form);
            // The edit form opens filled with the player's values, here his height in an entry.
            Assert.Contains("entry: [] \"" + player.Height + "\"", form);
            // Entry #7 set to 90 comes back after the restart as the player's ODefense.
            phone.Do("type entry #7=90", "tap UPDATE");
            Assert.Contains("Player updated", Note(phone));
            Assert.StartsWith("page: EditPlayerList", phone.Screen());

            // The name editor: the first row is the same player.
            var named = League.GetCustomPlayerList().Where(x => x.TeamID == FirstTeam.ID).OrderBy(x => x.LastName).First();
            phone.Do("back", "tap NAME EDITOR", "type entry #1=Zed", "back");
            // Name editor changes are written to namepack.txt in the pack's root as lines of the
            // form ID;first name;last name.
            Assert.Contains(named.ID + ";Zed;", File.ReadAllText(Path.Combine(League.ActiveRoster.RootPath, "namepack.txt")));

            TestPhone.Start(Home(phone));
            Assert.Equal(90, League.GetEditedPlayer(id).ODefense);
            Assert.Equal("Zed", League.GetCustomPlayerList().Single(x => x.ID == named.ID).FirstName);
        }

        [Fact]
        public void APickedImageBecomesAPlayersFace()
        {
            var phone = StartPro();
            int id = FirstPlayer.ID;
            // The face editor's first + opens the picker, and the picked 300x300 image is saved as
            // the player's face.
            phone.Do("tap Roster", "tap PLAYERS", "tap FACE EDITOR", "tap + #1", "pick " + Png(phone), "back");
            string face = League.ActiveRoster.GetFace(id, false);
            Assert.True(File.Exists(face));
            using (var s = File.OpenRead(face))
                Assert.Equal(150, SkiaSharp.SKBitmap.Decode(s).Width);
        }

        [Fact]
        public void PlayersAreMovedBetweenTeamsInTheRoster()
        {
            var phone = StartPro();
            // ADD #1 fills the first side of the trade. Each side takes the lowest-overall custom
            // player of the first and the second team by city name.
            phone.Do("tap Roster", "tap PLAYERS", "tap TRADE", "tap ADD #1");
            var first = League.GetCustomPlayerList().Where(x => x.TeamID == FirstTeam.ID).OrderBy(x => x.Overall).First();
            phone.Do("tap " + first.LastName + " #2", "tap ADD #2");
            var secondTeam = League.TeamList.OrderBy(x => x.CityName).ElementAt(1);
            var second = League.GetCustomPlayerList().Where(x => x.TeamID == secondTeam.ID).OrderBy(x => x.Overall).First();
            phone.Do("tap " + second.LastName + " #2", "tap TRADE");
            Assert.Contains("Trade successful", Note(phone));

            TestPhone.Start(Home(phone));
            // After the restart the two players have swapped teams.
            Assert.Equal(secondTeam.ID, League.GetEditedPlayer(first.ID).TeamID);
            Assert.Equal(FirstTeam.ID, League.GetEditedPlayer(second.ID).TeamID);
        }

        // ---------------------------------------------------------------- 21-23: teams, coaches, leagues

        [Fact]
        public void ATeamIsCreatedWithALogoAndARetiredNumber()
        {
            var phone = StartPro();
            phone.Do("tap Roster", "tap TEAMS", "tap CREATE", "tap CREATE");
            Assert.Contains("Some fields are incomplete", Note(phone));
            // The form is filled with city, abbreviation and name, a logo picked through the first
            // +, and one retired number, number 9.
            phone.Do("type entry #1=Harbor City", "type entry #2=HBC", "type entry #3=Gulls", "tap + #1", "pick " + Png(phone),
                "tap ADD RETIRED NUMBER", "type entry=Old Legend", "type Number=9", "tap ADD", "tap CREATE");
            Assert.Contains("row:  Harbor City", Note(phone));

            var team = League.CustomTeamList.Single(x => x.CityName.StartsWith("Harbor City"));
            Assert.True(File.Exists(League.ActiveRoster.GetLogo(team.ID)));
            // The logo file exists for the new team's ID, and the custom retired file holds a line
            // of the form ID;9;Old Legend.
            Assert.Contains(team.ID + ";9;Old Legend", File.ReadAllText(League.ActiveRoster.GetCustomRetired()));

            // A league team opened for editing shows the jersey it has: its colours and its model.
            var major = League.TeamList.OrderBy(x => x.CityName).First(x => x.LeagueId == Hockey_Legacy_2.Enumerable.LeagueId.Major && x.Jersey != null);
            string editor = phone.Do("tap " + major.CityName, "screen");
            Assert.StartsWith("page: TeamEditor", editor);
            Assert.Contains("text: Jersey\ntext: SET TEAM COLORS\n", editor);
            Assert.Contains("text: Model " + major.Jersey.Model + "\n", editor);
        }

        [Fact]
        public void ACoachIsCreatedAndALeagueRenamed()
        {
            var phone = StartPro();
            phone.Do("tap Roster", "tap COACHES", "tap CREATE", "tap CREATE");
            // The first CREATE opens the coach form. The second, on an empty form, leaves the user
            // on it.
            Assert.StartsWith("page: CoachEditor", Note(phone));
            // The coach form's pickers take a nationality, an interest, a style and letter grades
            // for each skill.
            phone.Do("type entry #1=Pat", "type entry #2=Burns", "type Nationality=Canada", "type Interest=Contender", "type Style=Balanced",
                "type Offense=A", "type Defense=B+", "type Goaltending=C", "type Power Play=B", "type Penalty Kill=B", "type Development=A+",
                "tap switch", "tap CREATE");
            Assert.Contains("row:  Pat Burns", Note(phone));

            // The league row is tapped by its name in upper case. Clearing entry #1, the league's
            // name, makes the update incomplete.
            phone.Do("back", "tap LEAGUE", "tap " + League.Leagues[0].Name.ToUpper(), "type entry #1=", "tap UPDATE");
            Assert.Contains("Some fields are incomplete", Note(phone));
            phone.Do("type entry #1=Global Hockey League", "type entry #3=Atlantic", "tap UPDATE");
            // A complete update returns to the hub, and after the restart the new league name and
            // the created coach are read back.
            Assert.StartsWith("page: RosterMenu", phone.Screen());

            TestPhone.Start(Home(phone));
            Assert.Equal("Global Hockey League", League.Leagues[0].Name);
            Assert.Contains(League.CustomsCoaches, x => x.LastName == "Burns");
        }

        [Fact]
        public void ACustomCoachIsDeletedFromTheHub()
        {
            var phone = StartPro();
            phone.Do("tap Roster", "tap COACHES", "tap CREATE", "type entry #1=Pat", "type entry #2=Burns", "type Nationality=Canada", "type Interest=Contender",
                "type Style=Balanced", "type Offense=A", "type Defense=B+", "type Goaltending=C", "type Power Play=B", "type Penalty Kill=B", "type Development=A+",
                "tap switch", "tap CREATE", "wait 4", "tap Pat Burns", "tap DELETE");
            Assert.DoesNotContain("Burns", phone.Screen());
            // Deleting the only custom coach leaves League.CustomsCoaches empty.
            Assert.Empty(League.CustomsCoaches);
        }
    }
}
