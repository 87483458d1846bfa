using System.Linq;
using HLMCore.Model;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Trophies;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LANTALIO.Tests
{
    /// <summary>The core's rules on the shipped default league: the static League is shared, so tests run one at a time.</summary>
    public class CoreTests
    {
        /// <summary>A classic career with the shipped default roster, started as a user does on a clean phone.</summary>
        static void NewCareer()
        {
            TestPhone.Start().Do("tap New Career", "tap CLASSIC", "tap EASTWICK FOXES", "tap START CAREER", "tap START CAREER");
            Assert.NotNull(League.UserTeam);
        }

        static void SimGames(int games)
        {
            while (League.GameList.Count(g => g.Simmed) < games)
            {
                // As the day sheet asks the user to, injured players leave the user's lines first.
                foreach (var team in new[] { League.UserTeam, League.MinorUserTeam })
                    if (team != null && !team.LineUp.IsValid())
                        team.LineUp.BestLines();
                League.Sim(League.Today.ID + 1);
            }
        }

        [Fact]
        public void DefaultRosterLoadsWithValidLinesForEveryTeam()
        {
            NewCareer();
            Assert.Equal(31, League.TeamList.Count);
            Assert.All(League.TeamList, t => Assert.True(t.LineUp.IsValid(), t.CityName));
            Assert.All(League.MinorTeamList, t => Assert.True(t.LineUp.IsValid(), t.CityName));
            Assert.All(League.TeamList, t => Assert.Equal(82, League.GameList.Count(g => g.Home == t || g.Away == t)));
        }

        [Fact]
        public void SeasonRecordsFollowTheGamesAndAreBeaten()
        {
            NewCareer();
            SimGames(100);
            var points = League.SeasonRecordHolder.GetRecord(SeasonRecord.MostTeamPoints);
            int best = League.TeamList.Max(t => t.Stats.Points);
            Assert.Equal(best, points.Value);
            Assert.Equal(best, League.GetTeam(points.TeamId).Stats.Points);

            SimGames(200);
            var later = League.SeasonRecordHolder.GetRecord(SeasonRecord.MostTeamPoints);
            Assert.True(later.Value > points.Value);
            Assert.Equal(League.TeamList.Max(t => t.Stats.Points), later.Value);
        }

        [Fact]
        public void GoalScoringAwardGoesToTheTopScorer()
        {
            NewCareer();
            SimGames(150);
            TrophyManagement.GSA.Award();
            int top = League.SkaterList.Where(x => x.ThisYearStats(LeagueId.Major) != null).Max(x => x.ThisYearStats(LeagueId.Major).Goal);
            var winner = League.GetPlayer(TrophyManagement.GSA.WinnerList.Last());
            Assert.Equal(top, winner.ThisYearStats(LeagueId.Major).Goal);
        }

        [Fact]
        public void AwardsWithoutACandidateHaveNoWinnerOrGoToTheBestRookieSkater()
        {
            NewCareer();
            // Before any game no forward has a positive plus-minus: the award ends without a winner.
            int before = TrophyManagement.DFA.WinnerList.Count;
            Assert.True(System.Threading.Tasks.Task.Run(() => TrophyManagement.DFA.Award()).Wait(System.TimeSpan.FromSeconds(30)));
            Assert.Equal(before, TrophyManagement.DFA.WinnerList.Count);

            // No rookie goalie has this season's stats: the best rookie skater wins.
            foreach (var goalie in League.GoalieList.Where(g => g.Rookie))
                goalie.CareerStats.Remove(goalie.ThisYearStats(LeagueId.Major));
            TrophyManagement.RYA.Award();
            var rookie = League.SkaterList.Where(x => x.Rookie && x.ThisYearStats(LeagueId.Major) != null).OrderByDescending(x => x.ThisYearStats(LeagueId.Major).Point).First();
            Assert.Equal(rookie.ID, TrophyManagement.RYA.WinnerList.Last());
        }

        [Fact]
        public void ALosingContenderFiresItsCoachEvenWithNoAssistantLeftToHire()
        {
            NewCareer();
            foreach (var team in League.TeamList.Where(t => t.ID != League.UserTeam.ID))
            {
                team.SetStatus(0.8);
                team.HeadCoach?.Fire();
            }
            League.CoachList.RemoveAll(c => !c.Employed && c.Role == CoachingRole.MajorAssistantCoach);

            League.MidSeasonCoachFiring();

            Assert.Contains(League.TeamList, t => t.ID != League.UserTeam.ID && t.HeadCoach != null);
        }

        [Fact]
        public void AFantasyDraftEndsWhenNoGoalieRatedEightyIsLeft()
        {
            NewCareer();
            League.GoalieList.RemoveAll(g => g.Overall >= 80);
            var draft = new FantasyDraft(League.TeamList.ToList());
            draft.Sim();
            Assert.True(draft.Ended);
            Assert.Equal(FantasyDraft.ROUNDS * League.TeamList.Count, draft.Selected.Count);
        }

        [Fact]
        public void ScoutWeekScoutsTheProspectsOfItsListAndLearnsItsRegion()
        {
            NewCareer();
            var scout = Scout.Generate(1, Motivation.High, Country.CAN, false);
            var prospects = League.RookieList.Take(3).ToList();
            float[] before = prospects.Select(r => r.Scouted).ToArray();
            scout.SetAssignement(Country.SWE, 2, true);
            scout.SetProspectList(prospects.Select(r => r.ID).ToList());
            float swe = scout.Region[scout.GetRegionIndex(Country.SWE)];

            scout.Week();

            Assert.All(prospects.Select((r, i) => (r, i)), p => Assert.True(p.r.Scouted > before[p.i]));
            Assert.True(scout.Region[scout.GetRegionIndex(Country.SWE)] > swe);
            Assert.Equal(1, scout.AssignementLenght);
            scout.Week();
            scout.Week();
            Assert.Equal(0, scout.AssignementLenght);
        }

        [Fact]
        public void APenaltyLeavesItsSideShorthandedWhileTheClockRunsDownItsTwoMinutes()
        {
            NewCareer();
            Team home = League.TeamList[0], away = League.TeamList[1];
            var point = new PointDistribution2(0, 0, 0, 0, home, away, false, false, StatType.Season, false, new int[5], new int[5], home.SkaterList, away.SkaterList);
            // The game clock counts down from 3600: a penalty taken at 1000 runs to 880, and after
            // its first 80 seconds the second unit is on the ice.
            point.PenaltyHomeList.Add(new Penalty(home.SkaterList[0], 1000, PenaltyType.Tripping));
            point.PenaltyAwayList.Add(new Penalty(away.SkaterList[0], 2000, PenaltyType.Hooking));

            Assert.Equal(-1, point.IsTimePowerPlay(990, true));
            Assert.Equal(1, point.IsTimePowerPlay(990, false));
            Assert.Equal(-2, point.IsTimePowerPlay(900, true));
            Assert.Equal(2, point.IsTimePowerPlay(900, false));
            Assert.Equal(0, point.IsTimePowerPlay(1100, true));
            Assert.Equal(0, point.IsTimePowerPlay(800, false));

            Assert.Equal(1, point.IsTimePowerPlay(1990, true));
            Assert.Equal(-1, point.IsTimePowerPlay(1990, false));
            Assert.Equal(2, point.IsTimePowerPlay(1900, true));
            Assert.Equal(-2, point.IsTimePowerPlay(1900, false));
            Assert.Equal(0, point.IsTimePowerPlay(2100, false));
            Assert.Equal(0, point.IsTimePowerPlay(1800, true));

            // In played games a penalty placed at random, home ones first, starts neither during a
            // power play that ends in a goal nor during a penalty placed before it.
            SimGames(30);
            foreach (var game in League.GameList.Where(g => g.Simmed))
            {
                var pens = game.PenaltyHomeList.Concat(game.PenaltyAwayList).ToList();
                var random = pens.Where(x => x.Duration == 120).ToList();
                bool During(Penalty running, Penalty start) => start.Time >= running.Time - running.Duration && start.Time <= running.Time;
                Assert.DoesNotContain(random, r => pens.Any(pp => pp.Duration < 120 && During(pp, r)));
                Assert.DoesNotContain(random, r => random.Take(random.IndexOf(r)).Any(before => During(before, r)));
            }
        }

        [Fact]
        public void WorldJuniorsTeamsHoldOnlyJuniorsAndTheirFillersStayEligible()
        {
            NewCareer();
            // A junior is born on or after January 1 of the year nineteen years back.
            var cutoff = new System.DateTime(League.Year - 19, 1, 1);
            var teams = League.InternationalTeams.Select(t => t.Copy()).ToList();
            int players = League.SkaterList.Count + League.GoalieList.Count;

            TeamFactory.GenerateWJCTeams(teams, true);

            Assert.True(League.SkaterList.Count + League.GoalieList.Count > players);
            Assert.All(teams.SelectMany(t => t.SkaterList.Cast<Player>().Concat(t.GoalieList)), p => Assert.True(p.Birthday >= cutoff, p.FullName));
            // The players made for a country short of juniors are picked again next time.
            players = League.SkaterList.Count + League.GoalieList.Count;
            TeamFactory.GenerateWJCTeams(League.InternationalTeams.Select(t => t.Copy()).ToList(), true);
            Assert.Equal(players, League.SkaterList.Count + League.GoalieList.Count);
        }

        [Fact]
        public void ANewCareerKeepsTheFullCalendarChoiceOfTheGeneralSettings()
        {
            var phone = TestPhone.Start();
            // No switch shows the full calendar; the general config keeps it, and a new career
            // copies the general config into its settings and then into the league.
            var general = LANTALIO.Control.Controller.App.GeneralGameConfig;
            general.FullCalendar = true;
            general.SeenFullCalendar = true;
            phone.Do("tap New Career", "tap CLASSIC", "tap EASTWICK FOXES", "tap START CAREER", "tap START CAREER");
            Assert.True(League.GameConfig.FullCalendar);
            Assert.True(League.GameConfig.SeenFullCalendar);
        }
    }
}
