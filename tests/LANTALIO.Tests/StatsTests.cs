/*
 * Drives a fresh career through the test phone's scripted commands and checks the screen text it
 * returns against the static League model. Each test starts with NewCareer, which walks the
 * new-career wizard to the same club. Helpers then advance the shared League by simulating days
 * and pick table rows out of the screen dump. Tests often change League directly (stats lines,
 * contracts, a trade, a tournament status) before opening a page, so that the page is built from
 * the changed state. Screen text is matched by its line prefixes such as "page:", "text:", "row:",
 * "popup:" and "button:".
 */
using System;
using System.IO;
using System.Linq;
using HLMCore.Model;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using PhoneHost;
using Xamarin.Forms;
using Xunit;

namespace LANTALIO.Tests
{
    /// <summary>Stats, profiles, search, inbox, manager career, in-career settings and the error report.</summary>
    public class StatsTests
    {
        /// <summary>
        /// Starts the phone and taps through the new-career wizard; the assertion makes sure
        /// League.UserTeam is set before any test dereferences it.
        /// </summary>
        static Phone NewCareer()
        {
            var phone = TestPhone.Start();
            phone.Do("tap New Career", "tap CLASSIC", "tap EASTWICK FOXES", "tap START CAREER", "tap START CAREER");
            Assert.NotNull(League.UserTeam);
            return phone;
        }

        /// <summary>
        /// Counts simmed games across the whole GameList, not just the user's games, and advances
        /// one calendar day per pass, so it can overshoot: with 38 simmed and a day of 4 games, it
        /// stops at 42.
        /// </summary>
        static void SimGames(int games)
        {
            while (League.GameList.Count(g => g.Simmed) < games)
            {
                // Before each day, an invalid lineup of the user club or its minor club is rebuilt
                // with BestLines; a null minor club is skipped.
                foreach (var team in new[] { League.UserTeam, League.MinorUserTeam })
                    if (team != null && !team.LineUp.IsValid())
                        team.LineUp.BestLines();
                League.Sim(League.Today.ID + 1);
            }
        }

        /// <summary>
        /// Keeps the "row: " prefix, so callers split on " | " and find the name in cell 1.
        /// </summary>
        static string[] Rows(string screen) => screen.Split('\n').Where(l => l.StartsWith("row: ")).ToArray();

        /// <summary>Player Stats from the side bar, past the Pro offers it may show first.</summary>
        static void OpenPlayerStats(Phone phone)
        {
            phone.Do("tap menu", "tap Player Stats");
            // Backs out of every ProNotification popup in turn, since one left open would sit over
            // the table that later taps aim at.
            while (phone.Screen().Contains("popup: ProNotification"))
                phone.Do("back");
        }

        // ---------------------------------------------------------------- stats, standings, records

        [Fact]
        public void StatsFilterByPositionAndCategoryAndSeasonRecordsFollowTheGames()
        {
            var phone = NewCareer();
            SimGames(40);
            // Widens the team filter to All and keeps only the D position, so every row must show
            // LD or RD in its position cell.
            phone.Do("tap menu", "tap Player Stats", "tap Filter", "type Eastwick Foxes=All", "tap D", "tap APPLY");
            var rows = Rows(phone.Do("screen"));
            Assert.NotEmpty(rows);
            Assert.All(rows, r => Assert.Matches(@"\| (LD|RD) \|", r));

            // No playoff game has been played yet, so the Playoffs season shows the empty-state
            // text.
            Assert.Contains("Nothing yet!", phone.Do("tap Filter", "type Season=Playoffs", "tap APPLY", "screen"));

            // The holder is read from the model, and the Season #2 tab must show the record title
            // followed by that team's city name.
            var record = League.SeasonRecordHolder.GetRecord(SeasonRecord.MostTeamPoints);
            string season = phone.Do("tap menu", "tap Records", "tap Season #2", "screen");
            Assert.Contains("text: Most Team Points\ntext: " + League.GetTeam(record.TeamId).CityName, season);
            Assert.StartsWith("toolbar: menu\npage: TeamStanding", phone.Do("tap menu", "tap Office", "tap TEAM STANDING", "screen"));

            // The minor league: the pad follows the rebuilt table, and a goalie of the club bought
            // out after his minor games leaves the goalie table buildable.
            League.GoalieList.First(g => g.TeamID == League.UserTeam.ID && g.ThisYearStats(LeagueId.Minor)?.GamePlayed > 0).Buyout();
            // The buyout comes before the table is opened; League switches to the minor table, and
            // the wait lets it rebuild.
            phone.Do("tap menu", "tap Player Stats", "tap Filter", "type Eastwick Foxes=All", "tap APPLY", "tap League", "wait 3");
            // The pad's row count must equal the rows on screen, so the pad reflects the rebuilt
            // table.
            Assert.Equal(Rows(phone.Do("screen")).Length, TestPhone.PadRows(Controller.App.Page.NavigationPage.CurrentPage));
            // The GAA heading shows that the goalie table was built despite the bought-out goalie.
            Assert.Contains("text: GAA", phone.Do("tap Filter", "tap G", "tap APPLY", "screen"));
        }

        [Fact]
        public void TheGoalieRecordsPutTheBestCareerGaaAndSavePercentageFirst()
        {
            var phone = NewCareer();
            // Every goalie but the last of the list has an ordinary career over two more seasons
            // (2.70 and .910); the last one has a single long season at 1.50 and .950.
            var best = League.GoalieList.Last();
            // Drops his earlier major-season lines, so only the single line added for him counts
            // toward his career.
            best.CareerStats.RemoveAll(s => s.Type == StatType.Season && s.League == LeagueId.Major && s.Season < League.Year);
            foreach (var g in League.GoalieList.Where(g => g != best))
                for (int year = League.Year - 5; year < League.Year - 3; year++)
                    g.CareerStats.Add(new Stats(LeagueId.Major, StatType.Season, gp: 60, w: 30, s: 1638, ga: 162, toi: 3600, sh: 3, year: year, team: g.TeamID, playerId: g.ID));
            // 180*60/7200 = 1.50 GAA and 3420/(3420+180) = 0.950, both better than every other
            // goalie's 2.70 and .910.
            best.CareerStats.Add(new Stats(LeagueId.Major, StatType.Season, gp: 120, w: 70, s: 3420, ga: 180, toi: 7200, sh: 12, year: League.Year - 1, team: best.TeamID, playerId: best.ID));
            // More than 50 others have the 100 games a goalie record asks for.
            Assert.True(League.GoalieList.Count(g => g != best && g.CareerStats.Where(s => s.Type == StatType.Season && s.League == LeagueId.Major).Sum(s => s.GamePlayed) >= 100) > 50);

            string records = phone.Do("tap menu", "tap Records", "tap Skater", "tap Goaltenders", "screen");
            string name = best.FirstName + " " + best.LastName;
            // The "text: 1" line is the rank shown before the holder's name and value.
            Assert.Contains("text: Goal Against\ntext: 1\ntext: " + name + " (1.50)\n", records);
            Assert.Contains("text: Save Percentage\ntext: 1\ntext: " + name + " (0.950)\n", records);
            // The full lists open with him on top as well.
            string row = "row: 1 | " + best.ShortFirstName + best.LastName + " | ";
            // "#n" picks the nth matching button; the third and fourth VIEW MORE open the GAA and
            // save-percentage lists.
            Assert.Contains(row, phone.Do("tap VIEW MORE #3", "screen"));
            Assert.Contains(row, phone.Do("back", "tap VIEW MORE #4", "screen"));
        }

        [Fact]
        public void AfterTheStatsCategoryChangesThePadOpensThePlayersOfTheNewTable()
        {
            var phone = NewCareer();
            var cup = League.Tournaments.Single(t => t.Name == "World Cup");
            // Returns this year's World Cup line of a goalie, or null if he has none.
            Stats CupLine(Goalie g) => g.CareerStats.FirstOrDefault(s => s.Season == League.Year && s.Type == StatType.WorldCup);
            // GetGoalies may be null before the rosters exist, so "!= true" treats null as not
            // yet. The loop stops when a cup goalie has played or September ends.
            while (cup.GetGoalies()?.Any(g => CupLine(g)?.GamePlayed > 0) != true && League.Today.Date.Month == 9)
                League.Sim(League.Today.ID + 1);
            // Still September means the loop stopped because a goalie played, not because the
            // month ran out.
            Assert.Equal(9, League.Today.Date.Month);

            // The season's goalies (none have played yet), then the World Cup's; the sheet is
            // closed without APPLY.
            OpenPlayerStats(phone);
            // The World Cup's skaters, built behind the waiting popup: X opens the first one's card.
            string skaters = phone.Do("gamepad", "wait 4", "tap Filter", "type Season=World Cup", "back", "wait 2", "screen");
            // Cell 1 of the first row is the focused skater's short name.
            string firstSkater = Rows(skaters)[0].Split(" | ")[1];
            string card = phone.Do("key X", "screen").Split('\n')[1];
            // The card title is checked by the first letter and by the text after the first space;
            // a cell "J. Smith" must give a title starting with J and ending with Smith.
            Assert.StartsWith("page: PlayerCard \"" + firstSkater[0], card);
            Assert.EndsWith(firstSkater.Substring(firstSkater.IndexOf(' ') + 1) + "\"", card);
            // Returns to the season table before the category is changed to goalies.
            phone.Do("back", "tap Filter", "type Season=Season", "back", "wait 2");
            phone.Do("tap Filter", "tap G", "tap APPLY", "tap Filter", "type Season=World Cup", "back");
            // Most cup wins first among goalies with a line; OrderByDescending is stable, so ties
            // keep GetGoalies' order.
            var top = cup.GetGoalies().Where(g => CupLine(g) != null).OrderByDescending(g => CupLine(g).Win).First();
            string table = phone.Do("screen");
            // No leftover popup may cover the table when the category changes.
            Assert.DoesNotContain("popup:", table);
            Assert.Contains("row: 1 | " + top.ShortFirstName + top.LastName + " | ", table);
            // X opens the card of the focused row: the first goalie of the World Cup table.
            Assert.Contains("page: PlayerCard \"" + top.FirstName + " " + top.LastName + "\"", phone.Do("key X", "screen"));
        }

        [Fact]
        public void TheWorldJuniorsGoalieTableSkipsAGoalieWithoutAStatsLineThisYear()
        {
            var phone = NewCareer();
            var juniors = League.Tournaments.Single(t => t.Name == "World Juniors");
            // The tournament starts as it does on its day: the rosters get this year's lines.
            juniors.ChangeStatus(HLMCore.Model.TournamentStatus.Started);
            var goalies = juniors.GetGoalies();
            // One goalie of the rosters still has only last year's line.
            var old = goalies.First();
            // Moves his only line of this year back a year; Single throws unless he has exactly
            // one, so the test fails early if the start did not create it.
            old.CareerStats.Single(s => s.Season == League.Year && s.Type == StatType.WorldJuniors).Season = League.Year - 1;

            OpenPlayerStats(phone);
            string table = phone.Do("tap Filter", "tap G", "tap APPLY", "tap Filter", "type Season=World Juniors", "back", "screen");
            var rows = Rows(table);
            // The table must show every roster goalie but the one with no line this year.
            Assert.Equal(goalies.Count - 1, rows.Length);
            Assert.DoesNotContain(rows, r => r.Contains("| " + old.ShortFirstName + old.LastName + " |"));
        }

        // ---------------------------------------------------------------- profiles

        [Fact]
        public void APlayerCardFromTheStatsAddsHimToTheWatchlist()
        {
            var phone = NewCareer();
            SimGames(20);
            // ThisYearStats may be null, and "?." drops those skaters; the top scorer outside the
            // user club is taken.
            var player = League.SkaterList.Where(p => p.TeamID != League.USER_TEAM && p.ThisYearStats(LeagueId.Major)?.GamePlayed > 0)
                .OrderByDescending(p => p.ThisYearStats(LeagueId.Major).Point).First();
            string name = player.ShortFirstName + player.LastName;
            phone.Do("tap menu", "tap Player Stats", "tap Filter", "type Eastwick Foxes=All", "tap APPLY");
            Assert.Contains("page: PlayerCard \"" + player.FirstName + " " + player.LastName + "\"", phone.Do("tap " + name, "screen"));
            Assert.Contains("button: FIND TRADE", phone.Do("tap Filter", "screen"));
            phone.Do("tap ADD TO WATCHLIST");
            // Checks the model's watch list by ID, not just the screen.
            Assert.Contains(League.WatchList, p => p.ID == player.ID);
            Assert.Contains(name, phone.Do("back", "tap menu", "tap Watchlist", "screen"));
        }

        // ---------------------------------------------------------------- search

        [Fact]
        public void SearchListsOnlyPlayersOfTheChosenPositionAndType()
        {
            var phone = NewCareer();
            // Position, type and nationality are set before SEARCH; a center shows as LC or RC in
            // the table.
            phone.Do("tap menu", "tap Search", "type Position=Center", "type Player Type=Sniper", "type Nationality=Canada");
            var rows = Rows(phone.Do("tap SEARCH", "screen"));
            Assert.NotEmpty(rows);
            Assert.All(rows, r => Assert.Matches(@"\| [LR]C \| SNP \|", r));
            int expected = League.SkaterList.Count(p => !p.AutoGenerated && p.Position == Position.C && p.PlayerType == PlayerType.SNP && p.Country == Country.CAN);
            Assert.Equal(expected, rows.Length);
        }

        [Fact]
        public void SearchTypesMatchTheirNamesAndAnEmptyResultSaysSo()
        {
            var phone = NewCareer();
            phone.Do("tap menu", "tap Search", "type Position=Defenseman", "type Player Type=Defensive Defenseman");
            Assert.All(Rows(phone.Do("tap SEARCH", "screen")), r => Assert.Contains("| DFD |", r));
            phone.Do("back", "type Player Type=Two Way Defenseman");
            Assert.All(Rows(phone.Do("tap SEARCH", "screen")), r => Assert.Contains("| TWD |", r));
            phone.Do("back", "type Position=Right Wing", "type Player Type=Enforcer");
            Assert.All(Rows(phone.Do("tap SEARCH", "screen")), r => Assert.Contains("| ENF |", r));
            // CLEAR resets every field; the wait lets the form settle before the next value is
            // typed.
            phone.Do("back", "tap CLEAR", "wait 3", "type Potential=Depth");
            Assert.All(Rows(phone.Do("tap SEARCH", "screen")), r => Assert.Contains("| Depth |", r));

            // With only a minimum salary, a player paid the league's maximum is found.
            var top = League.SkaterList.Where(p => p.Contract != null && !p.AutoGenerated).OrderByDescending(p => p.Overall).First();
            top.Contract.Salary = League.MaxSalary;
            phone.Do("back", "tap CLEAR", "wait 3", "type Salary Min=1000000");
            Assert.Contains(" " + top.ShortFirstName + top.LastName + " |", phone.Do("tap SEARCH", "screen"));

            // No player is 50 or older, so the page stays on Search and shows the empty-result
            // text.
            string none = phone.Do("back", "tap CLEAR", "wait 3", "type Age Min=50", "tap SEARCH", "screen");
            Assert.StartsWith("toolbar: menu\npage: Search", none);
            Assert.Contains("No player found", none);
        }

        // ---------------------------------------------------------------- inbox and news

        [Fact]
        public void ATradeOfTheLeagueArrivesInTheInboxAndOpensItsHistory()
        {
            var phone = NewCareer();
            Assert.Contains("page: Inbox", phone.Do("tap menu", "tap Inbox", "screen"));
            // A fresh career has no mail yet.
            Assert.Empty(Rows(phone.Do("screen")));

            // The first and last non-user clubs are two different teams as long as the league has
            // more than one non-user club.
            var one = League.TeamList.First(t => t.ID != League.USER_TEAM);
            var two = League.TeamList.Last(t => t.ID != League.USER_TEAM);
            // The lowest-Value skater of each club is taken, so the trade moves one player each
            // way.
            var p1 = one.SkaterList.OrderBy(p => p.Value).First();
            var p2 = two.SkaterList.OrderBy(p => p.Value).First();
            League.ForceTrade(one, two, new() { p1 }, new() { p2 }, new(), new(), new() { 0f }, new() { 0f });
            // The trade must create exactly one email, the one the inbox row and message are
            // checked against.
            Assert.Single(League.Emails);

            var rows = Rows(phone.Do("tap menu", "tap Inbox", "screen"));
            Assert.Single(rows);
            Assert.Contains("HLM Trade Registry", rows[0]);
            Assert.Contains(one.City, rows[0]);
            string message = phone.Do("tap HLM Trade Registry", "screen");
            Assert.Contains("page: InboxMessage", message);
            Assert.Contains("The league has approved a trade between " + one.City + " and " + two.City, message);
            // Opening the message clears its New flag in the model.
            Assert.False(League.Emails[0].New);
            Assert.Contains("page: TradeHistory", phone.Do("tap TRADE HISTORY", "screen"));

            // The news of the same trade, under its filter.
            string news = phone.Do("tap menu", "tap News", "tap TRADE", "screen");
            Assert.Contains(one.City + " trades ", news);
        }

        // ---------------------------------------------------------------- manager career

        [Fact]
        public void TheCareerPageShowsTheRecordAndChangesTheClub()
        {
            var phone = NewCareer();
            string career = phone.Do("tap MY CAREER", "screen");
            Assert.Contains("page: Career", career);
            // No game has been played, so the record is 0-0-0, and the current season row shows
            // the club's abbreviation.
            Assert.Contains("text: Record: 0-0-0", career);
            Assert.Contains("row:  2020/2021 | EWK", career);

            string choices = phone.Do("tap CHANGE TEAM", "screen");
            Assert.Contains("Westmere Owls", choices);
            // The user's current club is not offered as a choice.
            Assert.DoesNotContain("choice: Eastwick Foxes", choices);
            Assert.Contains("page: Office", phone.Do("tap Westmere Owls", "screen"));
            Assert.StartsWith("Westmere", League.UserTeam.CityName);
            // The side bar names the new club.
            Assert.Contains("page: ContentPage \"Menu\"\ntext: Westmere Owls\n", phone.Do("tap menu", "screen"));
        }

        // ---------------------------------------------------------------- in-career settings

        [Fact]
        public void InCareerSettingsEditTheRunningLeagueAndProItemsStayLocked()
        {
            var phone = NewCareer();
            // Both config values are captured before any switch is touched, so each change can be
            // compared.
            bool imperial = League.GameConfig.ImperialSystem;
            bool staticCap = League.GameConfig.StaticSalaryCap;
            string general = phone.Do("tap menu", "tap Settings", "tap General", "screen");
            Assert.Contains("text: Static Salary Cap\ntext: PRO", general);
            // The second switch toggles the imperial system, a free setting.
            phone.Do("tap switch #2");
            Assert.Equal(!imperial, League.GameConfig.ImperialSystem);
            // The fourth switch is the PRO static salary cap: the tap reports it disabled, and the
            // value stays the same.
            Assert.Contains("disabled", phone.Do("tap switch #4"));
            Assert.Equal(staticCap, League.GameConfig.StaticSalaryCap);
        }

        // ---------------------------------------------------------------- report a problem

        [Fact]
        public void SendToDeveloperUploadsTheSaveAndGoesToTheMainMenu()
        {
            var phone = NewCareer();
            // Saves first and waits for the save to finish before the error report is raised.
            phone.Do("tap menu", "tap Save", "wait 3");
            Controller.SendExceptionFile(new InvalidOperationException("test"), "statstest", "from a test");
            // Settle lets the report popup appear before the screen is read.
            phone.Settle();
            Assert.Contains("button: SEND TO DEVELOPER", phone.Do("screen"));
            Assert.StartsWith("page: MainMenu", phone.Do("tap SEND TO DEVELOPER", "screen"));
            // The upload folder is named by the tag passed with the exception; one zip must be
            // found anywhere below it, and info.txt must hold the message text exactly.
            string folder = Path.Combine(Controller.App.FirebaseStorage.Folder, "statstest");
            Assert.True(Directory.Exists(folder), folder);
            Assert.Single(Directory.GetFiles(folder, "*.zip", SearchOption.AllDirectories));
            Assert.Equal("from a test", File.ReadAllText(Directory.GetFiles(folder, "info.txt", SearchOption.AllDirectories).Single()));
        }
    }
}
