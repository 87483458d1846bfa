using System;
using System.IO;
using System.Linq;
using Android.App;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using Plugin.InAppBilling;
using Plugin.SimpleAudioPlayer;
using SkiaSharp;
using Xamarin.Essentials;
using Xunit;

namespace LANTALIO.Tests
{
    /// <summary>The gamepad (main menu, popups, a career through its side bar), the phone's back button,
    /// the image picker's answer and a purchase result from the store, driven as a user does on the host's phone.</summary>
    public class PadTests
    {
        static void StartClassic(PhoneHost.Phone phone) =>
            phone.Do("tap New Career", "tap CLASSIC", "tap HALDEN BAY ANCHORS", "tap START CAREER", "tap START CAREER", "wait 1");

        /// <summary>The first page line of the screen (after the side bar's toolbar line in a career).</summary>
        static string Page(string screen) => screen.Split('\n').First(l => l.StartsWith("page: "));

        static string Popups(string screen) => screen.Contains("\npopup: ") ? screen.Substring(screen.IndexOf("\npopup: ")) : "";

        static void RestorePro(PhoneHost.Phone phone)
        {
            lock (CrossInAppBilling.OwnedPurchases)
                CrossInAppBilling.OwnedPurchases.Add(new InAppBillingPurchase { Id = "order-1", ProductId = "lantalio.pro", TransactionDateUtc = DateTime.UtcNow });
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            phone.Do("tap Pro", "tap Restore", "wait 3", "tap CLOSE", "wait 3");
            Assert.True(Controller.App.Pro);
        }

        static void ForgetPro()
        {
            lock (CrossInAppBilling.OwnedPurchases)
                CrossInAppBilling.OwnedPurchases.Clear();
            Connectivity.NetworkAccess = NetworkAccess.None;
        }

        static string Image(int width, int height)
        {
            var path = Path.Combine(Path.GetTempPath(), "hlmpick-" + Guid.NewGuid().ToString("N") + ".png");
            using (var bitmap = new SKBitmap(width, height))
            {
                bitmap.Erase(SKColors.Crimson);
                using (var data = bitmap.Encode(SKEncodedImageFormat.Png, 100))
                using (var file = File.Create(path))
                    data.SaveTo(file);
            }
            return path;
        }

        static (int, int) Size(string path)
        {
            using (var bitmap = SKBitmap.Decode(path))
                return (bitmap.Width, bitmap.Height);
        }

        // ---------------------------------------------------------------- gamepad

        [Fact]
        public void TheGamepadMovesThroughTheMainMenuAndItsPopups()
        {
            var phone = TestPhone.Start();
            // Without a gamepad the keys do nothing.
            Assert.Contains("no gamepad", phone.Run("key A"));
            Assert.Contains("Controller connected", phone.Do("gamepad", "screen"));
            phone.Do("wait 4");

            // The tiles in their order: New Career, Load Career, Challenges...
            Assert.StartsWith("page: ChallengeMenu", phone.Do("key DOWN", "key DOWN", "key A", "screen"));
            Assert.StartsWith("page: MainMenu", phone.Do("key B", "screen"));
            // B on the menu itself leaves it be.
            Assert.StartsWith("page: MainMenu", phone.Do("key B", "screen"));

            // ...Roster, Pro: the Pro popup then takes the pad (its buy button first, Restore above it).
            string pro = phone.Do("key DOWN", "key DOWN", "key A", "screen");
            Assert.Contains("popup: ProNotification", pro);
            string restore = phone.Do("key UP", "key A", "wait 3", "screen");
            Assert.Contains("popup: RestoreNotification", restore);
            Assert.Contains("Restore failed", restore);
            Assert.False(Controller.App.Pro);
            // B closes the popups one by one.
            Assert.DoesNotContain("Restore failed", phone.Do("wait 3", "key B", "screen"));
            Assert.DoesNotContain("RestoreNotification", phone.Do("key B", "screen"));
            Assert.Equal("", Popups(phone.Do("key B", "screen")));
            Assert.StartsWith("page: MainMenu", phone.Do("screen"));
        }

        [Fact]
        public void InACareerTheGamepadDrivesTheSideBarThenTheCurrentPageAndItsPopups()
        {
            var phone = TestPhone.Start();
            StartClassic(phone);
            phone.Do("gamepad", "wait 4");

            // On the Office: a badge opens the team card; B goes back.
            Assert.StartsWith("page: TeamCard", Page(phone.Do("key DOWN", "key A", "screen")));
            Assert.StartsWith("page: Office", Page(phone.Do("key B", "screen")));

            // B on a root page opens the side bar; the pad moves in it (Office, Calendar, Inbox...), A opens.
            Assert.StartsWith("toolbar: close menu", phone.Do("key B", "screen"));
            // B closes it again.
            Assert.StartsWith("toolbar: menu", phone.Do("key B", "screen"));
            string calendar = phone.Do("key B", "key DOWN", "key A", "screen");
            Assert.StartsWith("toolbar: menu\npage: Calendar", calendar);

            // The shoulders change the month.
            var page = (LANTALIO.View.Calendar)((LANTALIO.View.MasterPage)Controller.App.Page).NavigationPage.CurrentPage;
            var month = typeof(LANTALIO.View.Calendar).GetProperty("ActiveMonth", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Assert.Equal(9, month.GetValue(page));
            phone.Do("key R1", "key R1");
            Assert.Equal(11, month.GetValue(page));
            phone.Do("key L1");
            Assert.Equal(10, month.GetValue(page));

            // Y opens the toolbar's actions; the popup takes the pad and B closes it.
            string actions = phone.Do("key Y", "screen");
            Assert.Contains("popup: Alert", actions);
            Assert.Contains("button: LINEUP", actions);
            Assert.Equal("", Popups(phone.Do("key B", "screen")));

            // The page's buttons: right to NEXT GAME, A opens the day's sheet.
            Assert.Contains("popup: BottomSheet", phone.Do("key RIGHT", "key A", "screen"));
            Assert.Equal(2020, League.Today.Date.Year);
            Assert.Equal(9, League.Today.Date.Month);
        }

        [Fact]
        public void TheGamepadSoundsPlayOnlyWhenTheCareerSettingsSaySo()
        {
            var phone = TestPhone.Start();
            StartClassic(phone);
            phone.Do("gamepad", "wait 4");
            long click = typeof(App).Assembly.GetManifestResourceStream("LANTALIO.Assets.Sounds.click.wav").Length;
            long move = typeof(App).Assembly.GetManifestResourceStream("LANTALIO.Assets.Sounds.move.wav").Length;
            Assert.NotEqual(click, move);
            lock (SimpleAudioPlayerImplementation.Played)
                SimpleAudioPlayerImplementation.Played.Clear();

            // Off by default.
            Assert.False(League.GameConfig.Sounds);
            phone.Do("key DOWN", "key A", "key B");
            Assert.Empty(SimpleAudioPlayerImplementation.Played);

            // Switched on in the career's settings: a move sound on the pad, a click on A.
            string general = phone.Do("tap menu", "tap Settings", "tap General", "screen");
            var lines = general.Split('\n').ToList();
            int sounds = lines.IndexOf("text: Sounds");
            int n = lines.Take(sounds).Count(l => l.StartsWith("switch: ")) + 1;
            Assert.Contains("switch on", phone.Run("tap switch #" + n));
            Assert.True(League.GameConfig.Sounds);
            phone.Do("key DOWN", "key A");
            Assert.Equal(new[] { move, click }, SimpleAudioPlayerImplementation.Played);
        }

        [Fact]
        public void WithAGamepadATradeOfferShowsAndThePadAnswersIt()
        {
            var phone = TestPhone.Start();
            StartClassic(phone);
            phone.Do("gamepad", "wait 4");
            var mine = League.UserTeam.SkaterList.Where(p => p.Contract != null).OrderByDescending(p => p.Overall).ElementAt(3);
            var offer = SeasonTests.TradeOffer(mine);
            League.Notifications.Add(offer);
            Assert.Contains("popup: TradeNotification", phone.Do("tap 1", "tap SIM DAY", "wait 1", "screen"));
            // ACCEPT has the focus; down past EDIT to DECLINE, and A declines.
            phone.Do("key DOWN", "key DOWN", "key A");
            Assert.DoesNotContain(offer, League.Notifications);
            Assert.Equal(League.UserTeam.ID, mine.TeamID);
        }

        // ---------------------------------------------------------------- the back button

        [Fact]
        public void BackClosesThePopupThenThePageAndNeverLeavesTheMainMenu()
        {
            var phone = TestPhone.Start();
            Assert.Equal("back", phone.Run("back"));
            Assert.StartsWith("page: MainMenu", phone.Do("screen"));
            Assert.StartsWith("page: Settings", phone.Do("tap Settings", "screen"));
            Assert.StartsWith("page: MainMenu", phone.Do("back", "screen"));

            Assert.Contains("popup: ProNotification", phone.Do("tap Pro", "screen"));
            string closed = phone.Do("back", "screen");
            Assert.Equal("", Popups(closed));
            Assert.StartsWith("page: MainMenu", closed);
        }

        [Fact]
        public void InACareerBackLeadsToTheOfficeAndLeavingADraftAsks()
        {
            var phone = TestPhone.Start();
            StartClassic(phone);
            // The Office is the end of the way back.
            Assert.StartsWith("page: Office", Page(phone.Do("back", "screen")));
            // A page pushed over it pops; a page opened from the side bar leads back to the Office.
            Assert.StartsWith("page: TeamCard", Page(phone.Do("tap image", "screen")));
            Assert.StartsWith("page: Office", Page(phone.Do("back", "screen")));
            Assert.StartsWith("page: Calendar", Page(phone.Do("tap menu", "tap Calendar", "screen")));
            Assert.StartsWith("page: Office", Page(phone.Do("back", "screen")));
            // A popup the user may close goes first.
            string exitCareer = phone.Do("tap menu", "tap Calendar", "tap menu", "tap Exit", "screen");
            Assert.Contains("button: SAVE AND EXIT", exitCareer);
            string closed = phone.Do("back", "screen");
            Assert.Equal("", Popups(closed));
            Assert.StartsWith("page: Calendar", Page(closed));

            // The expansion draft: back asks to leave (a popup back cannot close), CANCEL stays.
            phone = TestPhone.Start();
            phone.Do("tap New Career", "tap EXPANSION", "tap MISTRAL BAY TEMPEST", "tap MISTRAL BAY TEMPEST", "tap EASTWICK FOXES",
                "tap START CAREER", "tap START CAREER", "wait 2");
            string exit = phone.Do("back", "screen");
            Assert.StartsWith("page: Draft \"Expansion Draft\"", Page(exit));
            Assert.Contains("popup: Alert\n  text: Exit\n  text: What would you like to do?\n  button: EXIT\n  button: CANCEL", exit);
            Assert.Equal(exit, phone.Do("back", "screen"));
            Assert.Equal("", Popups(phone.Do("tap CANCEL", "screen")));
            Assert.StartsWith("page: MainMenu", phone.Do("back", "tap EXIT", "screen"));
        }

        [Fact]
        public void BackOnTheOfficeClosesTheOpenSideBar()
        {
            var phone = TestPhone.Start();
            StartClassic(phone);
            Assert.StartsWith("toolbar: close menu", phone.Do("tap menu", "screen"));
            Assert.StartsWith("toolbar: menu\npage: Office ", phone.Do("back", "screen"));
        }

        // ---------------------------------------------------------------- the image picker

        [Fact]
        public void APickedLogoAndFaceReachTheirEditorResizedAndANonImageIsRefused()
        {
            var phone = TestPhone.Start();
            try
            {
                RestorePro(phone);
                string logo = Image(300, 200);
                string face = Image(100, 300);

                // A new team's logo: the picker opens, its answer is fitted into 150x150 and shown.
                phone.Do("tap Roster", "tap TEAMS", "tap CREATE");
                Assert.Contains("picker: open", phone.Do("tap +", "screen"));
                string shown = phone.Do("pick " + logo, "screen");
                Assert.DoesNotContain("picker: open", shown);
                Assert.Contains("image: pending.png", shown);
                Assert.Equal((150, 100), Size(League.ActiveRoster.GetLogos() + "pending.png"));
                // Back in the picker changes nothing.
                phone.Do("tap image", "tap EDIT");
                Assert.Equal("back: closed the picker", phone.Run("back"));
                Assert.Contains("image: pending.png", phone.Do("screen"));

                // A player's face, in the face editor.
                phone.Do("back", "back", "tap PLAYERS", "tap FACE EDITOR", "tap + #2");
                string faces = phone.Do("pick " + face, "screen");
                var saved = Directory.GetFiles(League.ActiveRoster.GetFaces(), "*.png").Single();
                Assert.Contains("image: " + Path.GetFileName(saved), faces);
                Assert.Equal((50, 150), Size(saved));

                // A file that is not an image: the phone says so and the face stays.
                string notes = Path.Combine(Path.GetTempPath(), "hlmpick-" + Guid.NewGuid().ToString("N") + ".txt");
                File.WriteAllText(notes, "not a picture");
                phone.Do("tap image", "tap EDIT", "pick " + notes);
                Assert.Contains("toast: Can't load image", phone.Do("screen"));
                Assert.Equal((50, 150), Size(saved));
            }
            finally
            {
                ForgetPro();
            }
        }

        // ---------------------------------------------------------------- a purchase result

        [Fact]
        public void APurchaseTheStoreReportsUnpaidFailsAndProStaysLocked()
        {
            var phone = TestPhone.Start();
            phone.Activity.PerformActivityResult(1001, Result.Canceled, null);
            phone.Settle();
            Assert.Empty(phone.TakeErrors());
            Assert.Contains("Purchase failed", phone.Do("screen"));
            Assert.False(Controller.App.Pro);
            Assert.True(Controller.App.Ads);
            // Another activity's result is not a purchase.
            phone.Do("wait 5");
            phone.Activity.PerformActivityResult(1000, Result.Canceled, null);
            phone.Settle();
            Assert.Equal("", Popups(phone.Do("screen")));
        }
    }
}
