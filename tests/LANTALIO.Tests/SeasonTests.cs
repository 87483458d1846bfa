/*
 * Drives a career on a test phone the way a user does: each test starts a classic career as the
 * Eastwick Foxes, then taps the office, the day sheet, the calendar, a game and the league switch,
 * and checks the results in the static League state. TopPopup reads the topmost popup from the
 * screen. RunUntil lets a simulation go on, answering the popups it raises until a condition
 * holds. OpenFirstGameDay advances the core directly to the user's first game, so the UI is only
 * used for the part under test. Tests that restore Pro undo the owned purchase and the network
 * access in a finally block, so later tests still start locked.
 */
using System;
using System.Collections.Generic;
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
    /// <summary>The office, the day sheet's simulation and its events, the calendar, a game, the league switch.</summary>
    public class SeasonTests
    {
        /// <summary>
        /// Starts a fresh phone and a new classic career. The assert on DayID 0 means every test
        /// begins before any day is simmed.
        /// </summary>
        static Phone Career()
        {
            var phone = TestPhone.Start();
            phone.Do("tap New Career", "tap CLASSIC", "tap EASTWICK FOXES", "tap START CAREER", "tap START CAREER");
            Assert.Equal(0, League.DayID);
            return phone;
        }

        /// <summary>
        /// The last popup item in screen order is taken as the top one. Its buttons and texts are
        /// the items that share its Layer. With no popup it returns a null Name and empty lists, so
        /// callers can test Name == null.
        /// </summary>
        static (string Name, List<string> Buttons, List<string> Texts) TopPopup(Phone phone)
        {
            var screen = phone.ReadScreen();
            var top = screen.LastOrDefault(i => i.Kind == "popup");
            if (top == null)
                return (null, new List<string>(), new List<string>());
            // Filtering by Layer keeps out the buttons of the page, or of a lower popup, that lie
            // beneath the top one.
            var layer = screen.Where(i => i.Layer == top.Layer).ToList();
            return (top.Text, layer.Where(i => i.Kind == "button").Select(i => i.Text).ToList(), layer.Where(i => i.Kind == "text").Select(i => i.Text).ToList());
        }

        /// <summary>Lets the run go on, answering the popups it raises with the first of the given buttons, until done.</summary>
        static void RunUntil(Phone phone, Func<bool> done, params string[] answers)
        {
            // At most 300 rounds. If done never becomes true, the assert after the loop fails
            // instead of the test hanging.
            for (int i = 0; i < 300; i++)
            {
                var (name, buttons, _) = TopPopup(phone);
                // While the day sheet shows STOP SIM, a sim is still running, so the loop only
                // waits; done is not asked then, so a run in progress never counts as finished. A
                // ProNotification is closed with back. Any other popup gets the first of the
                // answers, in the given order, that it offers: with Dismiss, a popup showing
                // CONTINUE and DECLINE gets CONTINUE. A popup with none of the answers is left
                // alone while time passes.
                if (name == "BottomSheet" && buttons.Contains("STOP SIM"))
                    phone.Do("wait 1");
                else if (done())
                    return;
                else if (name == "ProNotification")
                    phone.Do("back");
                else if (name != null && answers.FirstOrDefault(buttons.Contains) is string answer)
                    phone.Do("tap " + answer);
                else
                    phone.Do("wait 1");
            }
            // Reached only after 300 rounds without done being true, so this fails with the
            // current state.
            Assert.True(done());
        }

        /// <summary>
        /// The answers that close the ordinary popups of a run. DECLINE is listed last, so a trade
        /// offer that has no DISMISS or CONTINUE button is turned down.
        /// </summary>
        static readonly string[] Dismiss = { "DISMISS", "CONTINUE", "DECLINE" };

        /// <summary>Simulates in the core up to the user's first game, then opens that day's sheet from the calendar.</summary>
        static Game OpenFirstGameDay(Phone phone)
        {
            // IsGame returns null on days without a user game, so this finds the first day the
            // user's team plays.
            var day = League.DayList.First(d => League.IsGame(League.UserTeam.ID, d) != null);
            // League.Sim is called one day at a time until DayID reaches that day's ID, which
            // leaves the game day itself unsimmed.
            while (League.DayID < day.ID)
                League.Sim(League.DayID + 1);
            // Sets best lines for the major team, and for the minor one when there is one, so that
            // a later SIM DAY is not stopped by an invalid lineup.
            League.UserTeam.LineUp.BestLines();
            League.MinorUserTeam?.LineUp.BestLines(true, true);
            // Taps the game day's date on the calendar. The sheet that opens is the one the caller
            // then acts on.
            phone.Do("tap CALENDAR", "tap " + day.Date.Day);
            Assert.Equal("BottomSheet", TopPopup(phone).Name);
            return League.IsGame(League.UserTeam.ID, day);
        }

        // ---------------------------------------------------------------- the office

        [Fact]
        public void TheOfficeShowsTheWeekRatingsProgressStandingsAndQuickNavigation()
        {
            var phone = Career();
            string screen = phone.Do("screen");
            var team = League.ActiveTeam;
            // The first page line is searched for, because in a career a toolbar line comes before
            // it.
            Assert.StartsWith("page: Office", screen.Split('\n').First(l => l.StartsWith("page:")));
            Assert.Contains("text: " + League.Today.Date.ToLongDateString() + "\n", screen);
            // The week strip shows the numbers 1 to 7, the first days of September in a new
            // career.
            for (int day = 1; day <= 7; day++)
                Assert.Contains("text: " + day + "\n", screen);
            foreach (var badge in League.Today.GetQuickNaviguation())
                Assert.Contains("text: " + badge + "\n", screen);
            Assert.Contains("text: " + team.Offense + "\ntext: OFF", screen);
            // The games-played progress. The game test later sees 1/82 after one game.
            Assert.Contains("text: 0/82\n", screen);
            foreach (var other in League.TeamList.Where(t => t.Division == team.Division))
                Assert.Contains(" | " + other.ShortCity + " | ", screen);
            Assert.Contains("row:  Contracts | " + team.NumberContract + "/" + League.MaxContract, screen);

            Assert.StartsWith("page: Calendar", phone.Do("tap CALENDAR", "screen").Split('\n')[1]);
        }

        // ---------------------------------------------------------------- simulate from the day sheet

        [Fact]
        public void SimDayAndSimToADateAdvanceTheLeagueAndAutosave()
        {
            var phone = Career();
            // No autosave exists before the first sim, so the later assert proves the sim wrote
            // one.
            Assert.False(File.Exists(League.SaveFile.GetDynamicAutoSave()));
            string sheet = phone.Do("tap 1", "screen");
            Assert.Contains("popup: BottomSheet", sheet);
            Assert.Contains("button: SIM DAY", sheet);
            // The sheet shows the team's place: its zero-based index in the standings plus one,
            // turned into text by GetFullIntSuffix.
            Assert.Contains("text: " + Controller.GetFullIntSuffix(League.GetLeagueStanding().IndexOf(League.ActiveTeam) + 1, true) + "\n", sheet);

            phone.Do("tap SIM DAY");
            RunUntil(phone, () => League.DayID == 1, Dismiss);
            // The 1st of a month is saved when AutoSave is on (every month by default).
            Assert.True(File.Exists(League.SaveFile.GetDynamicAutoSave()));
            Assert.Contains(League.Today.Date.ToLongDateString(), phone.Do("screen"));

            // Tapping a later date offers a sim up to that date, named on its button.
            Assert.Contains("button: SIM TO 7 SEPTEMBER 2020", phone.Do("tap 7", "screen"));
            phone.Do("tap SIM TO 7 SEPTEMBER 2020");
            // Requiring no popup makes RunUntil also answer the popups raised at the end of the
            // run.
            RunUntil(phone, () => League.Today.Date.Day == 7 && TopPopup(phone).Name == null, Dismiss);
            // Day IDs start at 0 on 1 September, so 7 September has ID 6, and IDs 0 to 5 must all
            // be simmed.
            Assert.Equal(6, League.DayID);
            Assert.True(League.DayList.Take(6).All(d => d.Simmed));
        }

        [Fact]
        public void InvalidLinesMissingCoachesAndTheCapStopTheRunWithTheirPopups()
        {
            var phone = Career();
            var game = OpenFirstGameDay(phone);
            int today = League.DayID;
            var lineup = League.UserTeam.LineUp;

            // Taking a forward out makes the lineup invalid. SIM DAY then stops with an alert, and
            // the day does not advance.
            lineup.RemoveFromLineup(lineup.Forwards.First(f => f != null));
            phone.Do("tap SIM DAY", "wait 1");
            var alert = TopPopup(phone);
            Assert.Equal("Invalid Lineup", alert.Texts[0]);
            Assert.Equal(today, League.DayID);
            phone.Do("tap BEST LINES");
            Assert.True(lineup.IsValid());

            var coach = League.UserTeam.HeadCoach;
            // With no head coach the sim stops on Invalid Coaches. The coach is put back
            // afterwards, so the cap check below is not blocked by it.
            League.UserTeam.HeadCoach = null;
            phone.Do("tap " + League.Today.Date.Day, "tap SIM DAY", "wait 1");
            Assert.Equal("Invalid Coaches", TopPopup(phone).Texts[0]);
            Assert.Contains("GO TO STAFF", TopPopup(phone).Buttons);
            phone.Do("tap DISMISS");
            Assert.Equal(today, League.DayID);
            League.UserTeam.HeadCoach = coach;

            int cap = League.SalaryCap;
            // A cap of 1 puts any roster over it. Texts[1] is read because the alert's first text
            // is its heading. FORFEIT with YES plays the game as a loss.
            League.SalaryCap = 1;
            phone.Do("tap " + League.Today.Date.Day, "tap SIM DAY", "wait 1");
            Assert.Equal("You are over the salary cap", TopPopup(phone).Texts[1]);
            Assert.Equal(today, League.DayID);
            phone.Do("tap FORFEIT", "tap YES");
            League.SalaryCap = cap;
            Assert.True(game.Simmed);
            // The forfeit counts exactly one loss, either in regulation or in overtime.
            Assert.Equal(1, League.UserTeam.Stats.Loss + League.UserTeam.Stats.OTL);
        }

        [Fact]
        public void TheTrialStopEndsTheRunUntilProIsRestored()
        {
            try
            {
                var phone = Career();
                Assert.False(Controller.App.Pro);
                Assert.Equal(7, League.MAX_YEAR);
                // What the new year leaves once MAX_YEAR seasons are played without Pro.
                League.GameOver = true;
                phone.Do("tap 1", "tap SIM DAY", "wait 1");
                var alert = TopPopup(phone);
                Assert.Equal("Trial ended!", alert.Texts[0]);
                // The trial stop leaves the day unchanged.
                Assert.Equal(0, League.DayID);

                // An owned purchase, plus network access, lets Restore find Pro from the trial
                // popup's button.
                lock (CrossInAppBilling.OwnedPurchases)
                    CrossInAppBilling.OwnedPurchases.Add(new InAppBillingPurchase { Id = "order-1", ProductId = "lantalio.pro", TransactionDateUtc = DateTime.UtcNow });
                Connectivity.NetworkAccess = NetworkAccess.Internet;
                phone.Do("tap GET HLM PRO", "tap Restore", "wait 3", "tap CLOSE", "wait 3");
                Assert.True(Controller.App.Pro);
                phone.Do("tap 1", "tap SIM DAY");
                RunUntil(phone, () => League.DayID == 1, Dismiss);
            }
            finally
            {
                // Cleared even on failure, so Pro does not leak into other tests through the
                // shared purchase list and network state.
                lock (CrossInAppBilling.OwnedPurchases)
                    CrossInAppBilling.OwnedPurchases.Clear();
                Connectivity.NetworkAccess = NetworkAccess.None;
            }
        }

        // ---------------------------------------------------------------- events raised while simulating

        internal static Alert TradeOffer(Player mine)
        {
            // Takes the other teams' contracted skater whose Value is closest to the given
            // player's, so the one-for-one offer is as even as possible.
            var theirs = League.TeamList.Where(t => t.ID != League.UserTeam.ID).SelectMany(t => t.SkaterList)
                .Where(p => p.Contract != null).OrderBy(p => Math.Abs(p.Value - mine.Value)).First();
            var other = League.GetTeam(theirs.TeamID);
            var alert = new Alert(League.DayID, new List<Player> { mine }, new List<Player> { theirs }, new List<Pick>(), new List<Pick>(), other);
            // On failure the message prints the values and team IDs that decide whether the offer
            // is valid.
            Assert.True(alert.IsValid(), $"{mine.Value} {mine.TeamID} {League.USER_TEAM} {theirs.Value} {theirs.TeamID} {other.ID} {League.GameConfig.TradeDifficulty}");
            return alert;
        }

        [Fact]
        public void ATradeOfferIsDeclinedThenAcceptedAndAnInjuryReportSetsBestLines()
        {
            var phone = Career();
            // Sorted by overall from best to worst: index 0 is the best skater, and indexes 3 and
            // 4 are the fourth and fifth best.
            var skaters = League.UserTeam.SkaterList.Where(p => p.Contract != null).OrderByDescending(p => p.Overall).ToList();
            var declined = TradeOffer(skaters[3]);
            League.Notifications.Add(declined);
            phone.Do("tap 1", "tap SIM DAY", "wait 1");
            var offer = TopPopup(phone);
            Assert.Equal("TradeNotification", offer.Name);
            Assert.Contains("ACCEPT", offer.Buttons);
            // Declining removes the offer from the notifications and keeps the player on the
            // user's team.
            phone.Do("tap DECLINE");
            RunUntil(phone, () => League.DayID == 1, Dismiss);
            Assert.DoesNotContain(declined, League.Notifications);
            Assert.Equal(League.UserTeam.ID, skaters[3].TeamID);

            var accepted = TradeOffer(skaters[4]);
            League.Notifications.Add(accepted);
            // ACCEPT asks for confirmation first. Only TRADE completes the exchange.
            phone.Do("tap 2", "tap SIM DAY", "wait 1", "tap ACCEPT");
            Assert.Equal("Are you sure?", TopPopup(phone).Texts[0]);
            phone.Do("tap TRADE");
            RunUntil(phone, () => League.DayID == 2, Dismiss);
            // The user's player goes to the offering team, and that team's player comes to the
            // user's team.
            Assert.Equal(accepted.AwayTeam.ID, skaters[4].TeamID);
            Assert.Equal(League.UserTeam.ID, accepted.AwayPlayer[0].TeamID);

            // An injury as a game leaves it: the player hurt, sent down, and a report for the next day.
            var hurt = skaters[0];
            // The player is injured and moved to the affiliate, and an injury alert is queued for
            // the next day.
            hurt.InjuryGenerator();
            League.Mouvement(League.UserTeam, League.GetTeam(League.UserTeam.Affiliate), new List<Player>(), new List<Player> { hurt }, false, true);
            League.Notifications.Add(new Alert(League.DayID + 1, hurt, false, true));
            phone.Do("tap 3", "tap SIM DAY");
            var seen = new List<string>();
            RunUntil(phone, () =>
            {
                var top = TopPopup(phone);
                if (top.Name == "Alert")
                    seen.Add(top.Texts[0] + ": " + top.Texts[1]);
                return League.DayID == 3 && top.Name == null;
            }, "BEST LINES", "DISMISS");
            Assert.Contains(seen, s => s.StartsWith("Injury Report: " + hurt.FirstName + " " + hurt.LastName));
            Assert.True(League.UserTeam.LineUp.IsValid());
        }

        [Fact]
        public void OfferSheetsProgressionContractAnswersAndTheChampionArePopupsOfTheRun()
        {
            var phone = Career();
            // The lowest-rated contracted skater receives an offer sheet from the first other
            // team.
            var rfa = League.UserTeam.SkaterList.Where(p => p.Contract != null).OrderBy(p => p.Overall).First();
            var other = League.TeamList.First(t => t.ID != League.UserTeam.ID);
            var sheet = new Contract(other.ID, 1000000, 2, true);
            League.UserTeam.AddOfferSheet(rfa, sheet);
            phone.Do("tap 1", "tap SIM DAY", "wait 1");
            var alert = TopPopup(phone);
            Assert.Equal("OFFER SHEET", alert.Texts[0]);
            // The exact buttons and their order are checked.
            Assert.Equal(new List<string> { "MATCH", "GIVE", "REMIND ME IN A WEEK" }, alert.Buttons);
            phone.Do("tap MATCH");
            RunUntil(phone, () => League.DayID == 1 && TopPopup(phone).Name == null, Dismiss);
            // MATCH keeps the very contract object of the sheet and keeps the player on the user's
            // team.
            Assert.Same(sheet, rfa.Contract);
            Assert.Equal(League.UserTeam.ID, rfa.TeamID);
            Assert.DoesNotContain(League.Notifications, n => n.IsContract && n.Player == rfa);

            // The report of the new season: overalls that changed, and day notification 13.
            rfa.PreviousOverall = rfa.Overall - 2;
            // The day's notification 13 is put first on day 2, a contract answer is queued, and a
            // notification carrying the other team's ID goes on day 3.
            League.DayList[2].Notifications.Insert(0, new Notification(13, "", "", Hockey_Legacy_2.Model.NotifType.Alert));
            League.ContractAnswer.Add(new[] { "A. Free", "2x$1.000M", "Accepted", "false", "0" });
            League.DayList[3].Notifications.Add(new Notification(0, other.ID.ToString(), "", Hockey_Legacy_2.Model.NotifType.Alert));
            var seen = new List<string>();
            // Popups from both days go into one list, so the asserts do not depend on which day
            // shows which popup.
            foreach (int day in new[] { 2, 3 })
            {
                phone.Do("tap " + day, "tap SIM DAY");
                RunUntil(phone, () =>
                {
                    var top = TopPopup(phone);
                    if (top.Name != null && top.Name != "BottomSheet")
                        seen.Add(top.Name + ": " + top.Texts.FirstOrDefault());
                    return League.DayID == day && top.Name == null;
                }, "DISMISS");
            }
            Assert.Contains("ContractNotification: Contract Offers", seen);
            Assert.Contains("ProgressionNotification: Progression Report", seen);
            Assert.Contains("ChampionNotification: Champions!", seen);
            // The queued contract answer is used up once its popup has been shown.
            Assert.Empty(League.ContractAnswer);
        }

        // ---------------------------------------------------------------- the calendar

        [Fact]
        public void TheCalendarShowsMonthsSimsAMonthAndGoesToTheNextGame()
        {
            var phone = Career();
            string october = phone.Do("tap CALENDAR", "tap OCTOBER", "screen");
            var firstGame = League.DayList.First(d => League.IsGame(League.UserTeam.ID, d) != null);
            var game = League.IsGame(League.UserTeam.ID, firstGame);
            // The October page lists the first game's day beside the game's short text.
            Assert.Contains(firstGame.Date.Day + " | " + game.GetSmallText(League.UserTeam.ID), october);

            phone.Do("tap SIM MONTH");
            // SIM MONTH runs until October has begun with no popup left. The next assert checks
            // that it stopped on the 1st.
            RunUntil(phone, () => League.Today.Date.Month == 10 && TopPopup(phone).Name == null, Dismiss);
            Assert.Equal(1, League.Today.Date.Day);
            Assert.Contains("page: Calendar \"" + League.Today.Date.ToString("d MMMM yyyy") + "\"", phone.Do("screen"));

            // The month sim may already have passed the first game. NEXT GAME is only tried when
            // that game still lies ahead.
            if (League.DayID < firstGame.ID)
            {
                phone.Do("tap NEXT GAME");
                RunUntil(phone, () => League.DayID == firstGame.ID && TopPopup(phone).Name == null, Dismiss);
                // NEXT GAME stops on the game day without playing the game.
                Assert.False(game.Simmed);
            }
        }

        // ---------------------------------------------------------------- a game

        [Fact]
        public void AGameIsReportedPlayedLiveWithThreeStarsAndLandsInTheStandings()
        {
            var phone = Career();
            var game = OpenFirstGameDay(phone);
            string report = phone.Do("tap PRE GAME REPORT", "screen");
            Assert.Contains("page: PreGame", report);
            Assert.Contains("text: " + game.Home.CityName + "\n", report);
            Assert.Contains("button: START GAME", report);

            Assert.Contains("button: START", phone.Do("tap START GAME", "screen"));
            // SIM plays the live game, and the wait lets it reach its end screen.
            string ended = phone.Do("tap SIM", "wait 5", "screen");
            Assert.Contains("text: ENDED", ended);
            Assert.Contains("text: Three Stars", ended);

            string office = phone.Do("tap EXIT", "screen");
            Assert.Contains("page: Office", office);
            Assert.True(game.Simmed);
            Assert.Equal(1, League.UserTeam.Stats.GamePlayed);
            // Back on the office, the result appears as the game's short text and the progress
            // moves to 1/82.
            Assert.Contains("text: " + game.GetSmallText(League.UserTeam.ID) + "\n", office);
            Assert.Contains("text: 1/82", office);
        }

        // ---------------------------------------------------------------- major and minor league

        [Fact]
        public void TheLeagueButtonSwitchesToTheMinorLeagueAndBack()
        {
            var phone = Career();
            // The minor league is on by default, so the League button has a minor team to switch
            // to.
            Assert.True(League.GameConfig.MinorLeague);
            string minor = phone.Do("tap League", "screen");
            Assert.Equal(Hockey_Legacy_2.Enumerable.LeagueId.Minor, League.ActiveLeague);
            Assert.Contains("Now playing as " + League.MinorUserTeam.City, minor);
            Assert.Contains(" | " + League.MinorUserTeam.ShortCity + " | ", minor);

            // After the switch, tapping League again returns to the major league.
            phone.Do("wait 5", "back", "tap League");
            Assert.Equal(Hockey_Legacy_2.Enumerable.LeagueId.Major, League.ActiveLeague);
        }
    }
}
