using System.Linq;
using System.Text.RegularExpressions;
using Hockey_Legacy_2.Model;
using PhoneHost;
using Xunit;

namespace LANTALIO.Tests
{
    /// <summary>Season events: lottery, drafts, prospects, retirement, playoffs, tournaments.</summary>
    public class DraftTests
    {
        /// <summary>A classic career started in the off-season (Settings, Start date June 2020): it opens on 22 June.</summary>
        static Phone JuneCareer()
        {
            var phone = TestPhone.Start();
            phone.Do("tap New Career", "tap CLASSIC", "tap EASTWICK FOXES", "tap START CAREER",
                "tap General", "type September 2020=June 2020", "back", "tap START CAREER");
            Assert.Equal(new System.DateTime(2020, 6, 22), League.Today.Date);
            return phone;
        }

        /// <summary>Closes the "Get Pro" popups shown where an interstitial ad has nothing to show.</summary>
        static void CloseAds(Phone phone)
        {
            while (phone.Screen().Contains("popup: ProNotification"))
                phone.Do("back");
        }

        /// <summary>Sims the core up to (not through) the given date, as the day sheet's sim does, day by day.</summary>
        static void SimTo(int month, int day)
        {
            while (!(League.Today.Date.Month == month && League.Today.Date.Day == day))
            {
                foreach (var team in new[] { League.UserTeam, League.MinorUserTeam })
                    if (team != null && !team.LineUp.IsValid())
                        team.LineUp.BestLines();
                League.Sim(League.Today.ID + 1);
            }
            // As the day sheet does after each day: the side bar follows the date.
            LANTALIO.Control.Controller.SetSideBar();
        }

        /// <summary>The page on top of the app's navigation.</summary>
        static T Page<T>() where T : class => LANTALIO.Control.Controller.App.Page.NavigationPage.CurrentPage as T;

        /// <summary>The first prospect row's name on the screen ("row: 3 | J. Name | ...").</summary>
        static string FirstRow(Phone phone)
        {
            var m = Regex.Match(phone.Screen(), @"^row: \d+ \| ([^|\n]+?) \|", RegexOptions.Multiline);
            Assert.True(m.Success, phone.Screen());
            return m.Groups[1].Value.Trim();
        }

        /// <summary>From the June start: the calendar's day sheet sims to 24 June, draft day.</summary>
        static void ToDraftDay(Phone phone)
        {
            phone.Do("tap CALENDAR", "tap 24", "tap SIM TO 24 JUNE 2020", "wait 3");
            Assert.Contains("Today is the draft", phone.Screen());
        }

        [Fact]
        public void EntryDraftPicksAProspectForTheUser()
        {
            var phone = JuneCareer();
            ToDraftDay(phone);
            phone.Do("tap GO TO DRAFT");
            CloseAds(phone);
            Assert.Contains("page: Draft \"2020 Draft\"", phone.Screen());
            int userPick = League.PickList.Where(p => p.Year == League.Year + 1 && p.Owner == League.UserTeam.ID).Min(p => p.Total);
            Assert.True(userPick > 1);

            // Not the user's turn: the page says so and offers to sim to the user's pick.
            phone.Do("tap " + FirstRow(phone));
            Assert.Contains("It's not your turn to pick!", phone.Screen());
            phone.Do("tap SIM TO USER PICK");
            var draft = Page<LANTALIO.View.Draft>().TheDraft;
            Assert.Equal(userPick, draft.Selection);
            Assert.Contains("Current Pick: Round 1 Pick " + userPick, phone.Screen());

            string name = FirstRow(phone);
            // Prospects' names can repeat: the chosen one's row leaves the list.
            int rows = Regex.Matches(phone.Screen(), @"\| " + Regex.Escape(name) + @" \|").Count;
            phone.Do("tap " + name);
            Assert.Contains("Do you really want to select " , phone.Screen());
            phone.Do("tap SELECT");
            var chosen = draft.RookieList[userPick - 1];
            Assert.Equal(name, chosen.ShortFirstName + chosen.LastName);
            Assert.Equal(rows - 1, Regex.Matches(phone.Screen(), @"\| " + Regex.Escape(name) + @" \|").Count);

            // SIM PICK makes the next pick; the draft board lists the picks made.
            phone.Do("tap SIM PICK");
            Assert.Equal(userPick + 2, draft.Selection);
            phone.Do("tap Draft Board");
            Assert.Contains(name, phone.Screen());
        }

        [Fact]
        public void EntryDraftPickersOpenDepthChartAndTradeAndSimARoundThenTheDraft()
        {
            var phone = JuneCareer();
            ToDraftDay(phone);
            phone.Do("tap GO TO DRAFT");
            CloseAds(phone);
            var draft = Page<LANTALIO.View.Draft>().TheDraft;
            int userPicks = League.PickList.Count(p => p.Year == League.Year + 1 && p.Owner == League.UserTeam.ID);

            // The "Other" tab and the left shoulder offer the depth chart and a trade.
            Assert.Contains("choice: Depth Chart", phone.Do("tap Other", "screen"));
            Assert.Contains("page: DepthChart", phone.Do("tap Depth Chart", "screen"));
            phone.Do("back", "gamepad", "key L1", "tap Trade");
            Assert.Contains("page: Trade", phone.Screen());
            phone.Do("wait 3", "back");

            // ACTION: Cancel leaves the draft as it is, Sim Round makes a round's picks, Sim Draft the rest.
            phone.Do("tap ACTION", "tap Cancel");
            Assert.Equal(1, draft.Selection);
            phone.Do("tap ACTION", "tap Sim Round");
            Assert.Equal(League.TeamList.Count + 1, draft.Selection);
            Assert.Contains("Current Pick: Round 2 Pick 1", phone.Screen());
            var screen = phone.Do("tap ACTION", "tap Sim Draft", "screen");
            Assert.Contains("The draft is over.", screen);
            Assert.Equal(userPicks, screen.Split('\n').Count(l => l.StartsWith("row: ")));
        }

        [Fact]
        public void ExpansionDraftListsTheClubChosenFromItsButton()
        {
            var phone = TestPhone.Start();
            phone.Do("tap New Career", "tap EXPANSION", "tap MISTRAL BAY TEMPEST", "tap START CAREER", "tap START CAREER", "wait 2");
            var club = League.TeamList.First(t => t.City == "Cedar Point");
            var screen = phone.Do("tap BRIGHTWATER", "tap Cedar Point", "screen");
            Assert.Contains("button: CEDAR POINT", screen);
            var names = Regex.Matches(screen, @"^row: +([^|]+?) \|", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
            Assert.NotEmpty(names);
            Assert.All(names, n => Assert.Contains(club.GetPlayers(), p => p.ShortName == n));
        }

        [Fact]
        public void FantasyDraftSimulatedThenLeftForTheOffice()
        {
            var phone = TestPhone.Start();
            phone.Do("tap New Career", "tap FANTASY DRAFT", "tap EASTWICK FOXES", "tap START CAREER", "tap CONTINUE", "tap START CAREER");
            Assert.Contains("page: Draft \"Fantasy Draft\"", phone.Screen());
            phone.Do("tap SIM TO USER");
            Assert.Empty(League.UserTeam.SkaterList);
            // SIM DRAFT drafts for every club, then EXIT leaves for the Office with the drafted rosters.
            phone.Do("tap SIM DRAFT", "tap EXIT");
            Assert.Contains("page: Office", phone.Screen());
            Assert.All(League.TeamList, t => Assert.NotEmpty(t.SkaterList));
        }

        [Fact]
        public void ProspectCardStarsTheProspectAndDraftHistoryShowsThePastDraft()
        {
            var phone = JuneCareer();
            // Before any draft the side bar's Draft History says so.
            phone.Do("tap menu", "tap Draft History");
            Assert.Contains("No draft yet", phone.Screen());
            Assert.DoesNotContain("page: DraftHistoryList", phone.Screen());

            phone.Do("wait 5", "tap menu", "tap Prospects");
            string name = FirstRow(phone);
            phone.Do("tap " + name);
            Assert.Contains("page: RookieCard", phone.Screen());
            string full = Page<Xamarin.Forms.Page>().Title;
            var rookie = League.RookieList.Single(r => r.FirstName + " " + r.LastName == full);
            Assert.DoesNotContain(League.WatchList, p => p.ID == rookie.ID);
            // The star (gamepad X; the host cannot touch an image) puts him on the watch list, and takes him off again.
            phone.Do("gamepad", "key X");
            Assert.Contains(League.WatchList, p => p.ID == rookie.ID);
            phone.Do("key X");
            Assert.DoesNotContain(League.WatchList, p => p.ID == rookie.ID);

            // The shoulder key toward May, a month with no days left, keeps the calendar on June.
            Assert.Contains("JUNE", phone.Do("back", "wait 5", "tap menu", "tap Calendar", "key L1", "screen"));
            // Draft day passes (the league drafts for every club), then the history lists the 2020 draft.
            phone.Do("tap 24", "tap SIM TO 24 JUNE 2020", "wait 3");
            // The sim stops on draft day; dismissed, the next day's sim drafts for every club.
            phone.Do("tap DISMISS", "tap 25", "tap SIM TO 25 JUNE 2020", "wait 3");
            Assert.True(League.DraftDone);
            CloseAds(phone);
            while (phone.Screen().Contains("popup: Alert"))
                phone.Do("tap " + (phone.Screen().Contains("button: DISMISS") ? "DISMISS" : "NO"));
            phone.Do("tap menu", "tap Draft History");
            string history = phone.Screen();
            Assert.Contains("page: DraftHistoryList", history);
            Assert.Contains(name, history);
        }

        [Fact]
        public void WorldCupOpensBeforeItStartsAndPlaysItsGames()
        {
            var phone = TestPhone.Start();
            phone.Do("tap New Career", "tap CLASSIC", "tap EASTWICK FOXES", "tap START CAREER", "tap START CAREER");
            var cup = League.Tournaments.Single(t => t.Name == "World Cup");
            // Before it starts, the card opens on its home only: nothing to play yet.
            phone.Do("tap menu", "tap Tournaments");
            Assert.Contains("Starting on 09/03/2020", phone.Screen());
            phone.Do("tap World Cup");
            Assert.Contains("page: TournamentCard \"World Cup\"", phone.Screen());
            Assert.DoesNotContain("ADVANCE DAY", phone.Screen());

            // The day sheet sims to its start; the list then shows it among the active ones.
            phone.Do("back", "tap menu", "tap Calendar", "tap 3", "tap SIM TO 3 SEPTEMBER 2020", "wait 3");
            CloseAds(phone);
            Assert.NotEqual(HLMCore.Model.TournamentStatus.Inactive, cup.Status);
            phone.Do("tap menu", "tap Tournaments");
            Assert.DoesNotContain("Starting on 09/03/2020", phone.Screen());
            phone.Do("tap World Cup", "tap Teams");
            Assert.Contains("text: Canada", phone.Screen());
            int played = cup.Games.Count(g => g.Simmed);
            // ADVANCE DAY sims the league's next day; the first one stops on the World Cup's alert.
            for (int day = 0; day < 3 && cup.Games.Count(g => g.Simmed) == played; day++)
            {
                phone.Do("tap Home", "tap ADVANCE DAY", "wait 3");
                while (phone.Screen().Contains("button: DISMISS"))
                    phone.Do("tap DISMISS");
            }
            Assert.True(cup.Games.Count(g => g.Simmed) > played, phone.Screen());
            // Back on Home, the pad holds only the rebuilt tables, as on a reopened card.
            phone.Do("tap Games", "tap Home");
            int padRows = TestPhone.PadRows(Page<LANTALIO.View.TournamentCard>());

            // After ADVANCE DAY the Teams tab shows the records that reopening the card shows.
            string teams = phone.Do("tap Teams", "screen");
            Assert.Contains("(1 - 0 - 0)", teams);
            string reopened = phone.Do("back", "tap World Cup", "tap Teams", "screen");
            Assert.Equal(Regex.Matches(reopened, @"text: \(.*").Select(m => m.Value), Regex.Matches(teams, @"text: \(.*").Select(m => m.Value));
            phone.Do("tap Home");
            Assert.Equal(padRows, TestPhone.PadRows(Page<LANTALIO.View.TournamentCard>()));

            // The card's Stats tab opens its own tournament's players, some of whom have played.
            string stats = phone.Do("tap Stats", "wait 1", "screen");
            Assert.Contains("page: PlayerStats", stats);
            Assert.Matches(@"row: 1 \| [^|]+\| \w+ \| [1-9]", stats);
        }


        /// <summary>Retirement day: a veteran leaves the club wearing a number it already retired, so RETIRE NUMBER
        /// sends the user to the Numbers page: retired numbers, captain and alternates, jersey numbers, other teams.</summary>
        [Fact]
        public void NumbersPageFromRetirementSetsCaptainsAndJerseyNumbers()
        {
            var phone = TestPhone.Start();
            phone.Do("tap New Career", "tap CLASSIC", "tap EASTWICK FOXES", "tap START CAREER", "tap START CAREER");
            var team = League.UserTeam;
            var roster = team.SkaterList.Where(p => p.OnRoster && p.Number > 0).OrderByDescending(p => p.Age).ToList();
            var veteran = roster[0];
            var number = veteran.Numbers.First(x => x[0] == team.ID)[1];
            veteran.OnRoster = false;
            Assert.True(team.RetireNumber(roster[1], number));
            League.Retired.Add(veteran);
            League.Today.RetirementDay = true;
            LANTALIO.Control.Controller.SetSideBar();

            phone.Do("tap menu", "tap Retirement", "tap RETIRE NUMBER");
            Assert.Contains("The number " + number + " is already retired", phone.Screen());
            Assert.Contains("text: Retired Numbers 1/50", phone.Do("tap GO TO NUMBERS", "screen"));

            // Captain: the letter is taken off, then given to a player picked from the list.
            phone.Do("tap Numbers", "tap Captain", "tap REMOVE");
            Assert.Equal(0, team.Captain);
            var captain = team.SkaterList.Where(p => p.OnRoster && !team.GetCaptains().Contains(p)).OrderByDescending(p => p.Overall).ElementAt(2);
            Assert.Contains("popup: QuickList", phone.Do("tap Empty", "screen"));
            var screen = phone.Do("tap " + captain.ShortName, "screen");
            Assert.Equal(captain.ID, team.Captain);
            Assert.Contains("text: Captain\ntext: " + captain.ShortName + "\n", screen);

            // Jersey numbers: the first forward's jersey takes a free number.
            var forward = team.SkaterList.Where(p => p.OnRoster || p.OnInjuryReserve > 0).OrderByDescending(p => p.Overall).First(p => p.Position != Hockey_Legacy_2.Enumerable.Position.D);
            int free = System.Linq.Enumerable.Range(1, 99).First(n => !team.Numbers.Contains(n) && team.RetiredNumbers.All(r => r.Number != n));
            Assert.Contains(forward.FirstName + " " + forward.LastName, phone.Do("tap image #1", "screen"));
            phone.Do("tap " + free);
            Assert.Equal(free, forward.Number);

            // Another club's numbers, chosen from the team badge.
            var other = League.TeamList.First(t => t.CityName == "Kingsbridge Lynx");
            phone.Do("tap Eastwick Foxes", "tap Kingsbridge Lynx");
            Assert.Contains("text: Captain\ntext: " + other.GetCaptains()[0].ShortName + "\n", phone.Screen());
        }

        /// <summary>One season (the core simmed day by day as the day sheet does): playoffs in April, retirement day, the lottery.</summary>
        [Fact]
        public void PlayoffsRetirementAndLotteryThroughASeason()
        {
            var phone = TestPhone.Start();
            phone.Do("tap New Career", "tap CLASSIC", "tap EASTWICK FOXES", "tap START CAREER", "tap START CAREER");
            // Before the season's end the side bar offers none of them.
            phone.Do("tap menu");
            Assert.DoesNotContain("text: Lottery\n", phone.Screen());
            phone.Do("tap menu");

            SimTo(4, 12);
            phone.Do("tap Office", "wait 3", "tap menu", "tap Playoffs");
            Assert.Contains("text: East Round One", phone.Screen());
            phone.Do("tap ADVANCE DAY", "tap SIM TO 13 APRIL 2021", "wait 3");
            Assert.Equal(new System.DateTime(2021, 4, 13), League.Today.Date);
            while (phone.Screen().Contains("popup: "))
                phone.Do("back");
            phone.Do("tap Bracket");
            Assert.Contains("page: PlayoffsBracket", phone.Screen());

            SimTo(6, 19);
            phone.Do("tap menu", "tap Office", "wait 3", "tap menu", "tap Retirement");
            Assert.Contains("page: Retirement", phone.Screen());
            if (League.UserTeam.GetPlayedFor(League.Retired).Count > 0)
            {
                // A former player of the club: his number can be retired.
                phone.Do("tap RETIRE NUMBER");
                Assert.Contains("is now retired", phone.Screen());
            }
            // With no coach reorienting, the Reorientation tab still opens its empty list.
            League.ReorientingCoaches.Clear();
            Assert.Contains("\"Reorientation\"", phone.Do("tap Reorientation", "screen"));
            phone.Do("back");

            SimTo(6, 21);
            phone.Do("tap menu", "tap Office", "wait 3", "tap menu", "tap Lottery");
            Assert.Contains("button: START LOTTERY", phone.Screen());
            Assert.False(League.LotteryDone);
            phone.Do("tap START LOTTERY");
            Assert.True(League.LotteryDone);
            phone.Do("tap REVEAL PICK", "tap REVEAL ALL");
            Assert.Contains("button: EXIT", phone.Screen());
            phone.Do("tap EXIT");
            Assert.Contains("page: Office", phone.Screen());
            phone.Do("tap menu");
            Assert.DoesNotContain("text: Lottery\n", phone.Screen());
        }
    }
}
