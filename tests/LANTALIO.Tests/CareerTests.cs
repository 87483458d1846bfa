/*
 * Drives the app's user flows through a scripted phone and checks both the rendered screen and the
 * static league state. Each test starts a phone with TestPhone.Start and sends it command strings
 * such as taps, waits, back, typed picker choices and screen reads. Screen text is read line by
 * line by its prefixes (page, row, text, button, popup), and table rows are split on '|'. The
 * static League, Controller.App, the billing purchase list and Connectivity are shared by all
 * tests, and the assembly setting in CoreTests turns off parallel runs. Tests that change billing
 * or connectivity put them back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using Hockey_Legacy_2.Model;
using HLMCore.Model;
using Hockey_Legacy_2.Trophies;
using LANTALIO.Control;
using Plugin.InAppBilling;
using Xamarin.Essentials;
using Xunit;

namespace LANTALIO.Tests
{
    /// <summary>Starting a career (classic, expansion, fantasy draft) with its league rules, saving, loading and
    /// deleting it, the challenges and the career's side bar, driven as a user does on the host's phone.</summary>
    public class CareerTests
    {
        /// <summary>
        /// Makes a fresh directory with a unique name (a GUID in "N" format, 32 hex digits without
        /// hyphens) under the temp path, so that two phones started on it see the same files. The
        /// directory is never deleted here.
        /// </summary>
        static string NewHome()
        {
            var home = Path.Combine(Path.GetTempPath(), "hlmphone-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            return home;
        }

        /// <summary>
        /// Single throws when no team, or more than one team, carries the city name, so a missing
        /// or duplicated club fails the test at once.
        /// </summary>
        static Team Team(string name) => League.TeamList.Single(t => t.CityName == name);

        /// <summary>The texts of the list rows on the screen, in order.</summary>
        static string[] Rows(string screen) =>
            screen.Split('\n').Where(l => l.StartsWith("row: ")).Select(l => l.Substring(5)).ToArray();

        /// <summary>
        /// START CAREER is tapped twice: the first tap leads from team selection to the Settings
        /// page and the second starts the career. The wait gives the start a second to finish
        /// before the caller reads the screen.
        /// </summary>
        static void StartClassic(PhoneHost.Phone phone, string team) =>
            phone.Do("tap New Career", "tap CLASSIC", "tap " + team, "tap START CAREER", "tap START CAREER", "wait 1");

        // ---------------------------------------------------------------- classic career

        [Fact]
        public void AClassicCareerStartsWithAReplacedTeamAndSwappedDivisions()
        {
            var phone = TestPhone.Start();
            phone.Do("tap New Career", "tap CLASSIC");
            // A team's popup cancelled changes nothing.
            Assert.StartsWith("page: TeamSelection", phone.Do("tap EASTWICK FOXES", "tap CANCEL", "screen"));
            // Replace Eastwick by the roster's spare team, then swap it with a team of another division
            // (a team tapped twice is only deselected).
            phone.Do("tap EASTWICK FOXES", "tap REPLACE", "tap Mistral Bay Tempest #2");
            // The first "tap switch" enters swap mode. Halden Bay, tapped twice, ends up
            // deselected, and the second "tap switch" swaps the two teams still selected.
            string swapped = phone.Do("tap switch", "tap HALDEN BAY ANCHORS", "tap HALDEN BAY ANCHORS",
                "tap MISTRAL BAY TEMPEST", "tap BRIGHTWATER BADGERS", "tap switch", "screen");
            Assert.DoesNotContain("EASTWICK FOXES", swapped);
            // IndexOf returns -1 for text that is absent. The check therefore needs both names on
            // screen and expects Brightwater to be listed above the South East heading and Mistral
            // Bay below it.
            Assert.True(swapped.IndexOf("BRIGHTWATER BADGERS") < swapped.IndexOf("text: South East"));
            Assert.True(swapped.IndexOf("MISTRAL BAY TEMPEST") > swapped.IndexOf("text: South East"));

            // Tapping the club makes it the user's team, and START CAREER then opens the Settings
            // page, not the game.
            Assert.StartsWith("page: Settings", phone.Do("tap HALDEN BAY ANCHORS", "tap START CAREER", "screen"));
            string office = phone.Do("tap START CAREER", "wait 1", "screen");

            Assert.Contains("page: Office", office);
            Assert.Equal("Halden Bay Anchors", League.UserTeam.CityName);
            Assert.DoesNotContain(League.TeamList, t => t.CityName == "Eastwick Foxes");
            Assert.Equal(1, Team("Mistral Bay Tempest").Division);
            Assert.Equal(0, Team("Brightwater Badgers").Division);
            // The count stays at 31 because the spare team replaced Eastwick instead of being
            // added.
            Assert.Equal(31, League.TeamList.Count);
            // The new club must appear in the schedule, which shows that the games were built
            // after the replacement.
            Assert.Contains(League.GameList, g => g.Home.CityName == "Mistral Bay Tempest" || g.Away.CityName == "Mistral Bay Tempest");
        }

        // ---------------------------------------------------------------- expansion career

        [Fact]
        public void AnExpansionCareerPlacesTheNewClubAndOpensTheExpansionDraft()
        {
            var phone = TestPhone.Start();
            // Tapping the new club a second time and then Eastwick swaps their division slots.
            phone.Do("tap New Career", "tap EXPANSION", "tap MISTRAL BAY TEMPEST");
            // The new club takes Eastwick's division, Eastwick takes the free slot.
            phone.Do("tap MISTRAL BAY TEMPEST", "tap EASTWICK FOXES", "tap START CAREER");
            string draft = phone.Do("tap START CAREER", "wait 2", "screen");

            Assert.Contains("page: Draft \"Expansion Draft\"", draft);
            Assert.Equal(55, League.UserTeam.ID);
            Assert.Equal("Mistral Bay Tempest", League.UserTeam.CityName);
            Assert.Equal(0, League.UserTeam.Division);
            Assert.Equal(2, Team("Eastwick Foxes").Division);
            // An expansion adds a club to the 31, and the asserts expect the career to begin in
            // June with the Expansion Draft page open.
            Assert.Equal(32, League.TeamList.Count);
            Assert.Equal(6, League.Today.Date.Month);

            // Leaving before every club has lost a player goes back to the main menu.
            string menu = phone.Do("tap menu", "tap Exit", "tap EXIT", "wait 1", "screen");
            Assert.StartsWith("page: MainMenu", menu);
        }

        /// <summary>
        /// The shipped roster needs its veterans' stats for this test: the draft pool is read from
        /// the screen, and a position with no eligible player fails the pick loop.
        /// </summary>
        [Fact]
        public void TheExpansionDraftFillsTheNewClub()
        {
            // The shipped roster pack carries three seasons of stats for its veterans: without them no
            // player is eligible for the expansion draft.
            var phone = TestPhone.Start();

            // Performance opens a settings section, and back returns to Settings before the second
            // START CAREER.
            phone.Do("tap New Career", "tap EXPANSION", "tap MISTRAL BAY TEMPEST", "tap START CAREER", "tap Performance");
            // "Use Historical Stats" is on unless the user turns it off.
            Assert.Contains("text: Enable or disable historical stats\nswitch: on", phone.Do("screen"));
            phone.Do("back", "tap START CAREER", "wait 2");
            // One player from each of the 30 other clubs: 3 goalies, 10 defencemen, 17 forwards, the cheapest.
            string[] wanted = System.Linq.Enumerable.Repeat("G", 3).Concat(System.Linq.Enumerable.Repeat("D", 10)).Concat(System.Linq.Enumerable.Repeat("F", 17)).ToArray();
            string screen = phone.Do("screen");
            Assert.Contains("page: Draft \"Expansion Draft\"", screen);
            foreach (string want in wanted)
            {
                // Columns are trimmed after the split on '|'. Column 0 is the name, 1 the position
                // and 7 the salary. A position of "G" is a goalie, one ending in "D" a defenceman,
                // and anything else a forward. A salary such as "$1.5M" loses its '$' and 'M' and
                // is parsed with the invariant culture, so the lowest value comes first.
                var pick = Rows(screen).Select(r => r.Split('|').Select(c => c.Trim()).ToArray())
                    .Where(c => want == "G" ? c[1] == "G" : want == "D" ? c[1].EndsWith("D") : c[1] != "G" && !c[1].EndsWith("D"))
                    .OrderBy(c => double.Parse(c[7].Trim('$', 'M'), System.Globalization.CultureInfo.InvariantCulture)).FirstOrDefault();
                // FirstOrDefault yields null when no row fits the wanted position. The failure
                // message then carries the position and the whole screen.
                Assert.True(pick != null, want + "\n" + screen);
                // The "#2" suffix taps the second element carrying that text. The screen is read
                // again after each pick because the pool shrinks.
                screen = phone.Do("tap " + pick[0] + " #2", "screen");
            }
            Assert.Contains("button: EXIT", screen);
            string office = phone.Do("tap EXIT", "wait 1", "screen");
            Assert.Contains("page: Office", office);
            Assert.Equal(17, League.UserTeam.SkaterList.Count(p => p.Position != Hockey_Legacy_2.Enumerable.Position.D && !p.AutoGenerated));
            Assert.Equal(10, League.UserTeam.SkaterList.Count(p => p.Position == Hockey_Legacy_2.Enumerable.Position.D && !p.AutoGenerated));
            Assert.Equal(3, League.UserTeam.GoalieList.Count(p => !p.AutoGenerated));
            Assert.Contains("text: Office\n", phone.Do("tap menu", "screen"));
        }

        [Fact]
        public void TheExpansionDraftRefusesAnEighteenthForward()
        {
            var phone = TestPhone.Start();
            phone.Do("tap New Career", "tap EXPANSION", "tap MISTRAL BAY TEMPEST", "tap START CAREER", "tap START CAREER", "wait 2");
            // The 18 cheapest non-defence skaters under contract are taken, and the check is
            // called directly without going through the screen.
            var forwards = League.SkaterList.Where(p => p.Position != Hockey_Legacy_2.Enumerable.Position.D && p.Contract != null)
                .OrderBy(p => p.GetSalary()).Take(18).Cast<Player>().ToList();
            // The array's slots stand for the 30 picks, and null slots count as no pick.
            var picked = new Player[30];
            for (int i = 0; i < 17; i++)
                picked[i] = forwards[i];
            // With 17 forwards already in slots 0 to 16, an 18th is refused.
            Assert.Equal(Hockey_Legacy_2.Enumerable.Response.TooManyForwards, Verification.CheckExpansionDraft(picked, forwards[17]));
            // Clearing slot 16 leaves 16 forwards, so the same player is then accepted.
            picked[16] = null;
            Assert.Equal(Hockey_Legacy_2.Enumerable.Response.Ok, Verification.CheckExpansionDraft(picked, forwards[17]));
        }

        // ---------------------------------------------------------------- fantasy-draft career

        [Fact]
        public void AFantasyCareerTakesTheDraftOrderAndTheUsersPick()
        {
            var phone = TestPhone.Start();
            string order = phone.Do("tap New Career", "tap FANTASY DRAFT", "tap EASTWICK FOXES", "tap START CAREER", "screen");
            Assert.Contains("page: GenericView \"Draft Order\"", order);
            var rows = Rows(order);
            // There is one row per club in the 31-team league.
            Assert.Equal(31, rows.Length);
            static string Name(string row) => row.Split('|')[1].Trim();

            // Two teams tapped swap places: the user's club takes the first pick.
            int mine = Array.FindIndex(rows, r => Name(r) == "Eastwick Foxes");
            // If the user's club already picks first, rows 1 and 2 are swapped. Otherwise the
            // first club is swapped with Eastwick. For example, with Eastwick at index 5, a is the
            // club at index 0 and b is Eastwick, and after the swap index 0 holds Eastwick and
            // index 5 holds a.
            string a = mine == 0 ? Name(rows[1]) : Name(rows[0]), b = mine == 0 ? Name(rows[2]) : "Eastwick Foxes";
            int ia = Array.FindIndex(rows, r => Name(r) == a), ib = Array.FindIndex(rows, r => Name(r) == b);
            // Each team is tapped through its second match ("#2"), and the rows are read again
            // after both taps.
            rows = Rows(phone.Do("tap " + a + " #2", "tap " + b + " #2", "screen"));
            Assert.Equal(b, Name(rows[ia]));
            Assert.Equal(a, Name(rows[ib]));
            // Both branches leave Eastwick first. When it was already first, only rows 1 and 2
            // moved.
            Assert.Equal("Eastwick Foxes", Name(rows[0]));

            // CONTINUE leaves the draft order for Settings, and START CAREER then opens the
            // fantasy draft.
            string draft = phone.Do("tap CONTINUE", "tap START CAREER", "wait 2", "screen");
            Assert.Contains("page: Draft \"Fantasy Draft\"", draft);
            Assert.Empty(League.UserTeam.SkaterList.Where(p => !p.AutoGenerated));

            // The first pick: the best player of the pool, confirmed in a popup.
            string name = Rows(draft)[0].Split('|')[0].Trim();
            string confirm = phone.Do("tap " + name + " #2", "screen");
            Assert.Contains("popup: Alert", confirm);
            // The popup's question ends with the row's name from its fourth character on, followed
            // by "?" and a line break.
            Assert.Contains(name.Substring(3) + "?\n", confirm);
            phone.Do("tap SELECT", "wait 1");
            // The pick may be a skater or a goalie, so both lists are searched. The match uses
            // ShortFirstName and LastName joined and trimmed, which equals the row's name column.
            Assert.Contains(League.UserTeam.SkaterList.Cast<Player>().Concat(League.UserTeam.GoalieList),
                p => (p.ShortFirstName + p.LastName).Trim() == name);
        }

        // ---------------------------------------------------------------- league rules of a new career

        [Fact]
        public void TheRulesChosenBeforeTheStartReachTheLeagueAndProRulesStayLocked()
        {
            var phone = TestPhone.Start();
            phone.Do("tap New Career", "tap CLASSIC", "tap EASTWICK FOXES", "tap START CAREER", "tap General");
            // A PRO rule does not move without Pro; a tap on it offers Pro.
            Assert.Contains("disabled", phone.Run("tap switch #5"));
            Assert.Contains("popup: ProNotification", phone.Do("tap Salary Cap", "screen"));
            phone.Do("back");
            // The "type old=new" command sets a picker from its current value to a new one and
            // reports an option the picker does not offer.
            Assert.Contains("no such choice", phone.Run("type Every Month=Every 5 Month"));
            phone.Do("type Every Month=Every 2 Month", "type September 2020=June 2020", "type 2-1-0=3-2-1-0",
                "tap switch #4", "type My Name=Pat Coach", "back", "tap START CAREER", "wait 1");

            // The asserts map the typed choices onto the league: "Every 2 Month" gives frequency
            // 2, a June 2020 start gives StartInSeptember false and League.Year 2019, "3-2-1-0"
            // gives PointSystem 3, and the toggled fourth switch leaves MinorLeague false.
            var config = League.GameConfig;
            Assert.True(config.AutoSave);
            Assert.Equal(2, config.AutoSaveFrequency);
            Assert.False(config.StartInSeptember);
            Assert.Equal(2019, League.Year);
            Assert.Equal(3, config.PointSystem);
            Assert.False(config.MinorLeague);
            Assert.Equal("Pat Coach", config.ManagerName);
            // The locked Pro rule keeps its default value, and the day length, which was never
            // touched, is expected at 300.
            Assert.True(config.SalaryCap);
            Assert.Equal(300, config.DayTime);
        }

        [Fact]
        public void ABuyerChangesAProRuleForANewCareer()
        {
            // The finally block empties the shared purchase list and takes the network away again,
            // so later tests run without Pro even when an assert here fails.
            try
            {
                var phone = TestPhone.Start();
                // The shared purchase list is locked while it is changed, as it is again in the
                // cleanup.
                lock (CrossInAppBilling.OwnedPurchases)
                    CrossInAppBilling.OwnedPurchases.Add(new InAppBillingPurchase { Id = "order-1", ProductId = "lantalio.pro", TransactionDateUtc = DateTime.UtcNow });
                Connectivity.NetworkAccess = NetworkAccess.Internet;
                // Restore runs with network access and a purchase of the Pro product on record.
                // The waits give it time before and after the popup closes.
                phone.Do("tap Pro", "tap Restore", "wait 3", "tap CLOSE", "wait 3");
                Assert.True(Controller.App.Pro);

                string general = phone.Do("tap New Career", "tap CLASSIC", "tap EASTWICK FOXES", "tap START CAREER", "tap General", "screen");
                Assert.DoesNotContain("text: PRO\n", general);
                // With Pro, the fifth switch toggles, and going by the final assert it holds the
                // salary cap.
                Assert.Contains("switch off", phone.Run("tap switch #5"));
                phone.Do("back", "tap START CAREER", "wait 1");
                Assert.False(League.GameConfig.SalaryCap);
            }
            finally
            {
                lock (CrossInAppBilling.OwnedPurchases)
                    CrossInAppBilling.OwnedPurchases.Clear();
                Connectivity.NetworkAccess = NetworkAccess.None;
            }
        }

        // ---------------------------------------------------------------- save, exit, load, delete

        [Fact]
        public void ACareerIsSavedLeftListedLoadedFromSaveAndAutosaveAndDeleted()
        {
            var phone = TestPhone.Start();
            Assert.Contains("No saved career", phone.Do("tap Load Career", "screen"));
            phone.Do("back");

            StartClassic(phone, "EASTWICK FOXES");
            // The first career is saved from the side bar and then left with a plain EXIT.
            phone.Do("tap menu", "tap Save", "wait 3", "tap menu", "tap Exit", "tap EXIT", "wait 1");
            StartClassic(phone, "WESTMERE OWLS");
            // The save file is captured while the second career is still the current one, so its
            // paths can be used after leaving.
            var westmere = League.SaveFile;
            // SAVE AND EXIT saves on the way out.
            Assert.StartsWith("page: MainMenu", phone.Do("tap menu", "tap Exit", "tap SAVE AND EXIT", "wait 1", "screen"));
            // An autosave of the second career (the file the game writes on the 1st of a month).
            File.Copy(westmere.GetDynamicSave(), westmere.GetDynamicAutoSave());

            string list = phone.Do("tap Load Career", "screen");
            Assert.Equal(2, Rows(list).Length);
            // The leading space is part of the text searched for.
            Assert.Contains(" Eastwick", list);

            string office = phone.Do("tap Eastwick #2", "tap LOAD", "wait 1", "screen");
            Assert.Contains("page: Office", office);
            Assert.Equal("Eastwick Foxes", League.UserTeam.CityName);

            phone.Do("tap menu", "tap Exit", "tap EXIT", "wait 1", "tap Load Career");
            // AUTOSAVE is expected for the career that has an autosave file.
            Assert.Contains("button: AUTOSAVE", phone.Do("tap Westmere #2", "screen"));
            phone.Do("tap AUTOSAVE", "wait 1");
            Assert.Equal("Westmere Owls", League.UserTeam.CityName);

            phone.Do("tap menu", "tap Exit", "tap EXIT", "wait 1", "tap Load Career");
            // DELETE asks first; CANCEL keeps the career.
            phone.Do("tap Eastwick #2", "tap DELETE", "tap CANCEL");
            Assert.Equal(2, Rows(phone.Do("screen")).Length);
            // The first DELETE asks for confirmation, and the second one, in the popup, removes
            // the career.
            string after = phone.Do("tap Eastwick #2", "tap DELETE", "tap DELETE", "wait 1", "screen");
            Assert.Single(Rows(after));
            Assert.DoesNotContain("Eastwick", after);
        }

        // ---------------------------------------------------------------- challenges

        [Fact]
        public void TheFirstChallengeStartsWithItsPresetRulesAndLockedOnesSayWhy()
        {
            var phone = TestPhone.Start();
            string menu = phone.Do("tap Challenges", "screen");
            // Progress starts at none of the 31 challenges done.
            Assert.Contains("text: 0/31\n", menu);
            // A locked challenge shows why, and the wait follows before the next tap.
            Assert.Contains("Complete the previous challenge", phone.Do("tap Cedar Point Cup Challenge", "screen"));
            phone.Do("wait 3");
            Assert.Contains("Get the pro version to unlock", phone.Do("tap Halden Bay Cup Challenge", "screen"));
            phone.Do("wait 3");

            Assert.StartsWith("page: Settings", phone.Do("tap Lakemont Cup Challenge", "screen"));
            string office = phone.Do("tap START CAREER", "wait 1", "screen");
            Assert.Contains("page: Office", office);
            Assert.Equal(14, League.UserTeam.ID);
            // The first challenge has Id 0 and presets a trade difficulty of 1.1, no forced trades
            // and a salary cap.
            Assert.Equal(0, League.Challenge.Id);
            Assert.Equal(1.1f, League.GameConfig.TradeDifficulty);
            Assert.False(League.GameConfig.ForceTrade);
            Assert.True(League.GameConfig.SalaryCap);

            // Saved from the side bar, the challenge offers LOAD next time.
            phone.Do("tap menu", "tap Save", "wait 3", "tap menu", "tap Exit", "tap EXIT", "wait 1");
            // After a save the challenge's entry offers LOAD, which reopens the same challenge and
            // club.
            Assert.Contains("button: LOAD", phone.Do("tap Challenges", "tap Lakemont Cup Challenge", "screen"));
            phone.Do("tap LOAD", "wait 1");
            Assert.Equal(0, League.Challenge.Id);
            Assert.Equal(14, League.UserTeam.ID);
        }

        [Fact]
        public void AWonChallengeIsRecordedAndUnlocksTheNextOneAndAnExpiredOneFails()
        {
            // Both phones use the same home, so the restarted phone reads the progress the first
            // one recorded.
            var home = NewHome();
            var phone = TestPhone.Start(home);
            phone.Do("tap Challenges", "tap Lakemont Cup Challenge", "tap START CAREER", "wait 1");

            // The playoffs end with the user's club as champion.
            TrophyManagement.LC.WinnerList.Add(League.UserTeam.ID);
            // With the user's club added as the latest cup winner, the check marks challenge 0 won
            // and unlocks challenge 1.
            League.Challenge.CheckChallenge();
            Assert.True(League.Challenges[0].Success);
            Assert.False(League.Challenges[1].Locked);
            // A notification with ID 50 is expected on the day two days after today.
            Assert.Contains(League.DayList.First(d => d.ID == League.Today.ID + 2).Notifications, n => n.ID == 50);

            // The progression survives a restart: 1/31, and the next challenge opens.
            phone = TestPhone.Start(home);
            Assert.Contains("text: 1/31\n", phone.Do("tap Challenges", "screen"));
            Assert.StartsWith("page: Settings", phone.Do("tap Cedar Point Cup Challenge", "screen"));
            phone.Do("tap START CAREER", "wait 1");
            Assert.Equal(1, League.Challenge.Id);

            // Another club wins the last allowed season: the challenge has failed.
            TrophyManagement.LC.WinnerList.Add(League.UserTeam.ID == 1 ? 2 : 1);
            // Setting the year to one before EndingYear makes this the last allowed season, so a
            // lost cup expires the challenge.
            League.Year = League.Challenge.EndingYear - 1;
            League.Challenge.CheckChallenge();
            Assert.True(League.Challenge.Expired);
            Assert.False(League.Challenge.Success);
            // A failed challenge does not unlock the next one, and the notification that follows
            // is ID 51.
            Assert.True(League.Challenges[2].Locked);
            Assert.Contains(League.DayList.First(d => d.ID == League.Today.ID + 2).Notifications, n => n.ID == 51);
        }

        // ---------------------------------------------------------------- the side bar

        [Fact]
        public void EverySideBarEntryOpensItsPageAndExitReturnsToTheMainMenu()
        {
            var phone = TestPhone.Start();
            StartClassic(phone, "EASTWICK FOXES");
            string menu = phone.Do("tap menu", "screen");
            // September: trading is open, no playoffs, lottery, draft or retirement.
            foreach (var shown in new[] { "Trade", "Free Agency", "Roster Moves", "Contracts" })
                Assert.Contains("text: " + shown + "\n", menu);
            // On a September start these entries stay out of the side bar.
            foreach (var hidden in new[] { "Playoffs", "Lottery", "Draft", "Retirement", "Trade History" })
                Assert.DoesNotContain("text: " + hidden + "\n", menu);

            // Each pair holds the side-bar label and the page name it is expected to open, which
            // differs from the label for some entries.
            var pages = new[] { ("Calendar", "Calendar"), ("Inbox", "Inbox"), ("News", "News"), ("Lineup", "Lineup"),
                ("Roster Moves", "RosterMove"), ("Injury Reserve", "InjuryReserve"), ("Staff", "Staff"), ("Contracts", "Contract"),
                ("Free Agency", "FreeAgency"), ("Trade", "Trade"), ("Watchlist", "Watchlist"), ("Prospects", "Prospect"),
                ("Player Stats", "PlayerStats"), ("Rankings", "Ranking"), ("Records", "Records"), ("Awards", "Awards"),
                ("Tournaments", "Tournaments"), ("Search", "Search"), ("Settings", "Settings"), ("About", "About"), ("Office", "Office") };
            phone.Do("tap menu");
            foreach (var (entry, page) in pages)
            {
                string screen = phone.Do("tap menu", "tap " + entry, "wait 1", "screen");
                // The trailing space stops a page name from passing when it is only the start of a
                // longer page name.
                Assert.Contains("page: " + page + " ", screen);
            }

            // Exit followed by EXIT, without saving, returns to the main menu.
            Assert.StartsWith("page: MainMenu", phone.Do("tap menu", "tap Exit", "tap EXIT", "wait 1", "screen"));
        }

        [Fact]
        public void WithoutProTheSideBarsEditorsOfferPro()
        {
            var phone = TestPhone.Start();
            StartClassic(phone, "EASTWICK FOXES");
            foreach (var entry in new[] { "Edit Players", "Edit Faces", "Edit Team" })
            {
                string screen = phone.Do("tap menu", "tap " + entry, "screen");
                // Each editor leaves the Office page in place and opens the Pro popup over it, and
                // back closes the popup before the next entry.
                Assert.StartsWith("toolbar: menu\npage: Office ", screen);
                Assert.Contains("popup: ProNotification", screen);
                phone.Do("back");
            }
        }

        [Fact]
        public void AnOffSeasonStartShowsThePlayoffEntries()
        {
            var phone = TestPhone.Start();
            // Moving the start to June begins the career in the off-season.
            phone.Do("tap New Career", "tap CLASSIC", "tap EASTWICK FOXES", "tap START CAREER", "tap General",
                "type September 2020=June 2020", "back", "tap START CAREER", "wait 1");
            string menu = phone.Do("tap menu", "screen");
            Assert.Contains("text: Playoffs\n", menu);
            Assert.Contains("text: Playoff Stats\n", menu);
            // First picks the first line that starts with "page:" and throws if there is none.
            Assert.StartsWith("page: Playoffs", phone.Do("tap Playoffs", "wait 1", "screen").Split('\n').First(l => l.StartsWith("page:")));
        }
    }
}
