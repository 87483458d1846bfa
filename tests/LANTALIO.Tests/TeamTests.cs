using System;
using System.Linq;
using HLMCore.Model;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using PhoneHost;
using Xamarin.Forms;
using Xunit;

namespace LANTALIO.Tests
{
    /// <summary>Lines, roster moves, injury reserve, coaching and scouting staff, played through the phone.</summary>
    public class TeamTests
    {
        static Phone NewCareer()
        {
            var phone = TestPhone.Start();
            phone.Do("tap New Career", "tap CLASSIC", "tap EASTWICK FOXES", "tap START CAREER", "tap START CAREER");
            return phone;
        }

        /// <summary>A row of the app's data lists takes its touch on its cells (the name label, the second match after the row).</summary>
        static void TapRow(Phone phone, string text) => phone.Do("tap " + text + " #2");

        /// <summary>Days go by as on the calendar, one at a time; injured players leave the user's lines first, as the day sheet asks.</summary>
        static void SimTo(DateTime date)
        {
            while (League.Today.Date < date)
            {
                foreach (var team in new[] { League.UserTeam, League.MinorUserTeam })
                    if (team != null && !team.LineUp.IsValid())
                        team.LineUp.BestLines();
                League.Sim(League.Today.ID + 1);
            }
        }

        static Slider Slider(Phone phone) => (Slider)phone.ReadScreen().Last(i => i.Kind == "slider").Element;

        [Fact]
        public void LinesSwapLockBestLinesViewModesGoaliesSpecialUnitsMinorAndOtherTeams()
        {
            var phone = NewCareer();
            var lineup = League.UserTeam.LineUp;
            var star = lineup.GetLeftWing(1);
            var extra = lineup.GetScratch().First(x => x.Position != Position.D);
            // The scratched defenseman has his card under the pairs; tapped with the third pair's right defenseman, they change places.
            var spare = lineup.GetScratch().Single(x => x.Position == Position.D);
            var third = lineup.GetRightDefense(3);
            Assert.Contains("text: " + spare.ShortName + "\n", phone.Do("tap menu", "tap Lineup", "screen"));
            phone.Do("tap " + spare.ShortName, "tap " + third.ShortName);
            Assert.Same(spare, lineup.GetRightDefense(3));
            Assert.True(lineup.IsScratched(third));
            phone.Do("tap " + star.ShortName, "tap " + extra.ShortName);
            Assert.Same(extra, lineup.GetLeftWing(1));
            Assert.False(lineup.OnLineup(star));

            // Locked, the scratch stays on the first line through BEST LINES; the rest is sorted again.
            phone.Do("tap Lock", "tap " + extra.ShortName, "tap Lock");
            Assert.True(lineup.IsLocked(extra));
            phone.Do("tap Cap Space", "tap BEST LINES");
            Assert.Same(extra, lineup.GetLeftWing(1));
            Assert.True(lineup.OnLineup(star));

            Assert.Contains("text: " + star.GetLenght() + " x " + Conv.ToString(star.GetSalary()), phone.Do("tap Contract", "screen"));
            Assert.Contains("text: " + star.GetPotentialString(), phone.Do("tap Potential", "screen"));

            // With auto rotation the goalies cannot be moved; switched off, they swap.
            var starter = lineup.GetGoalie(1);
            var backup = lineup.GetGoalie(2);
            // The starter stays picked: once rotation is off, a tap on the backup swaps them.
            Assert.Contains("Disable auto-rotation to edit your goaltenders", phone.Do("tap " + starter.ShortName, "screen"));
            phone.Do("wait 3", "tap AUTO ROTATION", "tap switch", "tap CLOSE");
            Assert.False(lineup.AutoRotation);
            phone.Do("tap " + backup.ShortName);
            Assert.Same(backup, lineup.GetGoalie(1));

            Assert.Contains("text: Power Play #1", phone.Do("tap Special Units", "screen"));
            // The user's players on injury reserve are listed under Injured, each club only its own:
            // the minor team's one replaces the two of the club.
            var ownHurt = new[] { lineup.GetForwardScratch(0), lineup.GetForwardScratch(1) };
            var minorHurt = League.MinorUserTeam.LineUp.GetCenter(4);
            foreach (var p in ownHurt.Append(minorHurt))
                p.Injuries.Add(new Injury(League.Today.Date, 10, Motivation.Low));
            ownHurt[0].OnInjuryReserve = ownHurt[1].OnInjuryReserve = 1;
            minorHurt.OnInjuryReserve = -1;
            var injured = phone.Do("tap Lineup", "screen");
            Assert.All(ownHurt, p => Assert.Contains("text: " + p.ShortName + "\n", injured.Substring(injured.IndexOf("text: Injured\n"))));
            // The minor team's lines, then the other teams' lines, one team after the other.
            var minorScreen = phone.Do("tap League", "screen");
            Assert.Contains("Now playing as " + League.MinorUserTeam.City, minorScreen);
            Assert.Contains("text: " + League.MinorUserTeam.LineUp.GetCenter(1).ShortName + "\n", minorScreen);
            Assert.All(ownHurt, p => Assert.DoesNotContain("text: " + p.ShortName + "\n", minorScreen));
            phone.Do("wait 3", "tap League", "wait 3");
            var others = League.TeamList.Where(t => t.ID != League.UserTeam.ID).OrderBy(t => t.CityName).ToList();
            // A club's player on injury reserve, taken off its lines, is listed under Injured.
            var hurt = others[0].LineUp.GetLeftWing(3);
            hurt.Injuries.Add(new Injury(League.Today.Date, 10, Motivation.Low));
            hurt.OnInjuryReserve = 1;
            others[0].LineUp.BestLines();
            Assert.False(others[0].LineUp.OnLineup(hurt) || others[0].LineUp.IsScratched(hurt) || others[0].LineUp.IsOnPowerPlay(hurt) || others[0].LineUp.IsOnPenaltyKill(hurt));
            var first = phone.Do("tap Browse", "screen");
            Assert.StartsWith("page: LineupViewLine \"" + others[0].City + "\"", first.Split('\n')[1]);
            Assert.Contains("text: Injured\ntext: " + hurt.ShortName + "\n", first);
            // Its scratches are listed; the next club, with no spare defenseman, keeps none of them.
            var spareOfFirst = others[0].LineUp.GetDefenseScratch();
            Assert.Contains("text: " + spareOfFirst.ShortName + "\n", first);
            others[1].LineUp.Defenses[6] = null;
            var next = phone.Do("gamepad", "key R1", "screen");
            Assert.Contains("page: LineupViewLine \"" + others[1].City + "\"", next);
            Assert.Contains("text: " + others[1].LineUp.GetForwardScratch(0).ShortName + "\n", next);
            Assert.DoesNotContain("text: " + spareOfFirst.ShortName + "\n", next);
            Assert.Contains("text: " + others[1].LineUp.GetCenter(1).ShortName + "\n", next);
            // A club's card (from the office standings) shows its lines; the header lists the other clubs, the user's left out.
            var rival = League.TeamList.First(t => t.Division == League.UserTeam.Division && t.ID != League.UserTeam.ID);
            var chosen = phone.Do("wait 3", "tap menu", "tap Office", "tap " + rival.ShortCity, "tap VIEW MORE", "tap OFF", "tap " + others.Last().CityName, "screen");
            Assert.Contains("page: LineupViewLine \"" + others.Last().City + "\"", chosen);
            Assert.Contains("text: " + others.Last().LineUp.GetCenter(1).ShortName + "\n", chosen);
        }

        [Fact]
        public void RosterMoveCallsUpAndSendsDownAndRefusesTooManyForwards()
        {
            var phone = NewCareer();
            var team = League.UserTeam;
            var down = team.GetOnRosterSkaters().Where(x => x.Position != Position.D).OrderBy(x => x.Overall).First();
            var up = team.GetNotOnRosterSkaters().Where(x => x.Position != Position.D && x.CanBeCallUp() == Response.Ok).OrderByDescending(x => x.Overall).First();

            Assert.Contains("Click on an empty slot to add a player", phone.Do("tap menu", "tap Roster Moves", "tap CONFIRM", "screen"));
            phone.Do("wait 3", "tap + ADD #5");
            TapRow(phone, up.ShortName);
            var screen = phone.Do("tap CONFIRM", "screen");
            Assert.Contains("text: 15F | 7D | 2G", screen);
            Assert.Contains("You would have more than 14 forwards", screen);
            Assert.False(up.OnRoster);

            phone.Do("wait 3", "tap + ADD");
            TapRow(phone, down.ShortName);
            var projected = team.GetProjectedSalaryCap(team.LineUp.RosterMoveSalaryEstimation(new() { up }, new() { down }));
            Assert.Contains("text: " + Conv.ToString(projected) + "/" + Conv.ToString(League.SalaryCap), phone.Do("screen"));
            Assert.Contains("Lineup Updated", phone.Do("tap CONFIRM", "screen"));
            Assert.True(up.OnRoster);
            Assert.False(down.OnRoster);
            Assert.StartsWith("page: Lineup", phone.Do("tap GO TO LINEUP", "screen").Split('\n')[1]);
        }

        [Fact]
        public void InjuryReserveTakesAnInjuredPlayerAndHisRecoveryTakesHimOff()
        {
            var phone = NewCareer();
            var hurt = League.UserTeam.GetOnRosterSkaters().OrderBy(x => x.Overall).First();
            Assert.DoesNotContain("button: ADD A PLAYER", phone.Do("tap menu", "tap Injury Reserve", "screen"));

            // Hurt in a game the user plays himself: injured, not yet on the reserve.
            hurt.Injuries.Add(new Injury(League.Today.Date, 4, Motivation.Low));
            phone.Do("tap menu", "tap Office", "tap menu", "tap Injury Reserve", "tap ADD A PLAYER");
            TapRow(phone, hurt.ShortName);
            Assert.Equal(1, hurt.OnInjuryReserve);
            var screen = phone.Do("screen");
            Assert.StartsWith("page: InjuryReserve", screen.Split('\n')[1]);
            Assert.Contains("text: " + hurt.FirstName + " " + hurt.LastName, screen);
            Assert.DoesNotContain("button: ADD A PLAYER", screen);

            // Healed, he leaves the reserve.
            hurt.Injuries[0].Date = League.Today.Date.AddDays(-hurt.Injuries[0].Recovery);
            SimTo(League.Today.Date.AddDays(1));
            Assert.Equal(0, hurt.OnInjuryReserve);
            Assert.DoesNotContain(hurt.FirstName + " " + hurt.LastName, phone.Do("tap menu", "tap Office", "tap menu", "tap Injury Reserve", "screen"));

            // Another club's reserve, chosen from the team badge.
            var club = League.TeamList.First(t => t.ID != League.UserTeam.ID);
            var theirs = club.GetOnRosterSkaters().First();
            theirs.Injuries.Add(new Injury(League.Today.Date, 10, Motivation.Low));
            theirs.OnInjuryReserve = 1;
            var other = phone.Do("tap menu", "tap Office", "tap menu", "tap Injury Reserve", "tap " + League.UserTeam.CityName, "tap " + club.CityName, "screen");
            Assert.Contains("text: " + theirs.FirstName + " " + theirs.LastName, other);
        }

        [Fact]
        public void CoachesAreFiredPromotedAndHiredWithOffersTheyAcceptOrRefuse()
        {
            var phone = NewCareer();
            var team = League.UserTeam;
            var head = team.HeadCoach;
            var associate = team.AssociateCoach;
            var assistant = team.AssistantCoach;
            var minor = team.MinorHeadCoach;

            // A full staff cannot take one more coach.
            var best = League.CoachList.Where(c => !c.Employed).OrderByDescending(c => c.Overall).First();
            phone.Do("tap menu", "tap Staff");
            TapRow(phone, best.ShortName);
            var refused = phone.Do("screen");
            Assert.Contains("popup: Notification", refused);
            Assert.StartsWith("page: Staff", refused.Split('\n')[1]);

            phone.Do("wait 3");
            TapRow(phone, head.ShortName);
            phone.Do("tap FIRE", "tap YES", "wait 3");
            TapRow(phone, associate.ShortName);
            phone.Do("tap FIRE", "tap YES", "wait 3");
            Assert.Null(team.HeadCoach);
            Assert.False(head.Employed);
            // With both a head and an assistant slot open, the assistant moves up to head coach, then the
            // minor head coach to an assistant slot.
            TapRow(phone, assistant.ShortName);
            phone.Do("tap PROMOTE");
            Assert.Same(assistant, team.HeadCoach);
            Assert.Equal(CoachingRole.MajorHeadCoach, assistant.EmployedRole);
            TapRow(phone, minor.ShortName);
            phone.Do("tap PROMOTE");
            Assert.Equal(CoachingRole.MajorAssistantCoach, minor.EmployedRole);
            Assert.Same(minor, team.AssistantCoach);
            Assert.Null(team.MinorHeadCoach);
            Assert.Equal(2, team.GetCoachCount());

            // Hired from the coach list (one that fits the club, so that the match does not count against him):
            // far under his asking salary he refuses, well over it he signs.
            var free = League.CoachList.Where(c => !c.Employed && c.Role == CoachingRole.MajorAssistantCoach && c.GetAskingSalary() >= 500000 && c.GetAskingSalary() <= 1700000
                    && c.GetMatch(team) >= 70)
                .OrderByDescending(c => c.Overall).First();
            phone.Do("tap VIEW MORE");
            TapRow(phone, free.ShortName);
            for (int i = 0; i < 20; i++)
                phone.Do("tap - #2");
            Assert.Contains("Offer declined", phone.Do("tap SEND OFFER", "screen"));
            Assert.False(free.Employed);
            phone.Do("wait 3");
            for (int i = 0; i < 20; i++)
                phone.Do("tap + #2");
            // The role chooser offers the open slots: he signs as the minor club's head coach.
            phone.Do("tap " + LANTALIO.Control.Controller.GetCoachingRoleFullString(CoachingRole.MajorAssistantCoach), "tap " + LANTALIO.Control.Controller.GetCoachingRoleFullString(CoachingRole.MinorHeadCoach));
            phone.Do("tap SEND OFFER", "wait 3");
            Assert.True(free.Employed);
            Assert.Same(free, team.MinorHeadCoach);
            Assert.Equal(3, team.GetCoachCount());
        }

        [Fact]
        public void StaffBudgetSplitIsSavedOnlyWhenBothSharesCoverTheirSalaries()
        {
            var phone = NewCareer();
            var team = League.UserTeam;
            phone.Do("tap menu", "tap Staff", "tap Budget");
            Slider(phone).Value = 20;
            float split = team.StaffCoachSplit;
            Assert.Contains("button: CLOSE", phone.Do("screen"));
            phone.Do("tap CLOSE");
            Assert.Equal(split, team.StaffCoachSplit);

            // A step where both shares cover what the team pays now, another than the current one where there is one.
            phone.Do("tap Budget");
            int step = System.Linq.Enumerable.Range(0, 21).OrderBy(v => v == (int)Math.Round(team.StaffCoachSplit * 20))
                .First(v => League.MAX_STAFF_CAP * (1 - v / 20f) > team.ScoutSalary() && League.MAX_STAFF_CAP * (v / 20f) > team.GetCoachSalaryCapHit());
            Slider(phone).Value = step;
            Assert.Equal(step / 20f, team.StaffCoachSplit, 3);
            var screen = phone.Do("tap SAVE AND CLOSE", "screen");
            Assert.Contains("text: " + Conv.ToString(team.GetCoachSalaryCapHit()) + "/" + Conv.ToString(team.GetCoachSalaryCap()), screen);
            Assert.Equal(Convert.ToInt32(League.MAX_STAFF_CAP * (step / 20f)), team.GetCoachSalaryCap());
        }

        [Fact]
        public void ScoutsAreHiredAssignedAndReportTheirProspectsAfterWeeks()
        {
            var phone = NewCareer();
            var team = League.UserTeam;
            SimTo(new DateTime(League.Year, 9, 7));
            Assert.True(League.Today.Scouting);

            // Hired from the free agents: under his asking salary he refuses, at it he signs.
            int room = team.GetScoutSalaryCap() - team.ScoutSalary();
            var hire = League.GetScoutFreeAgents().Where(s => s.GetAskingSalary() > League.MIN_SCOUT_SALARY && s.GetAskingSalary() <= room).OrderBy(s => s.GetAskingSalary()).First();
            phone.Do("tap menu", "tap Staff", "tap Scouts", "tap HIRE SCOUTS");
            TapRow(phone, hire.Firstname[0] + ". " + hire.Lastname);
            Assert.Contains("Offer declined", phone.Do("tap - #2", "tap SEND OFFER", "screen"));
            phone.Do("wait 3", "tap + #2", "tap SEND OFFER", "wait 3");
            Assert.True(hire.Employed);
            Assert.Contains(hire, team.ScoutList);
            Assert.Contains("text: " + team.ScoutList.Count(s => s.Employed) + "/12 scouts", phone.Do("back", "screen"));

            // The best scout is sent to Sweden and follows three of its prospects; another one goes to the rest of the world.
            var scout = team.ScoutList.Where(s => s.Employed && s.Id != hire.Id).OrderByDescending(s => s.Value()).First();
            var other = team.ScoutList.First(s => s.Employed && s.Id != hire.Id && s.Id != scout.Id);
            var prospects = League.RookieList.Where(r => r.PlayingCountry == Country.SWE && r.DraftEligibility == League.Year).OrderByDescending(r => r.PointScout).Take(4).ToList();
            var before = prospects.Select(r => r.Scouted).ToList();
            phone.Do("tap " + scout.Firstname + " " + scout.Lastname, "tap ASSIGN PROSPECTS");
            phone.Do("tap image", "tap Sweden");
            foreach (var r in prospects.Take(3))
                phone.Do("tap " + r.FirstName + " " + r.LastName);
            phone.Do("tap SET ASSIGNMENT", "wait 3", "tap " + other.Firstname + " " + other.Lastname, "tap ASSIGN PROSPECTS");
            phone.Do("tap image", "tap World");
            phone.Do("tap SET ASSIGNMENT", "wait 3");
            Assert.Equal(Country.SWE, scout.AssignementRegion);
            Assert.Equal(prospects.Take(3).Select(r => r.ID), scout.Prospect);
            Assert.Equal(Country.WRD, other.AssignementRegion);
            // The region counters of the staff page: CAN, USA, SWE, FIN, RUS, WRD.
            var counters = phone.Do("screen").Split('\n').Where(l => l.EndsWith("/3")).ToList();
            Assert.Equal(new[] { "text: 0/3", "text: 0/3", "text: 1/3", "text: 0/3", "text: 0/3", "text: 1/3" }, counters);

            // Three weeks later the three are better known, the fourth is not.
            SimTo(League.Today.Date.AddDays(21));
            for (int i = 0; i < 3; i++)
                Assert.True(prospects[i].Scouted > before[i]);
            Assert.Equal(before[3], prospects[3].Scouted);
            Assert.Equal(21, scout.AssignementLenght);

            var card = phone.Do("tap menu", "tap Office", "tap menu", "tap Staff", "tap Scouts", "tap " + scout.Firstname + " " + scout.Lastname, "tap VIEW PROFILE",
                "tap " + prospects[0].FirstName + " " + prospects[0].LastName, "screen");
            Assert.StartsWith("page: RookieCard", card.Split('\n')[1]);
            Assert.Contains("text: Scouted by " + scout.Firstname + " " + scout.Lastname, card);
        }

        [Fact]
        public void ScoutContractAndAssignmentRules()
        {
            NewCareer();
            var team = League.UserTeam;
            var scout = League.GetScoutFreeAgents().First();
            int asking = scout.GetAskingSalary(), years = scout.GetAskingLenght();

            Assert.False(scout.Hire(asking - 5000, years));
            Assert.False(scout.Hire(asking, years + 2));
            Assert.False(scout.Employed);
            Assert.True(scout.Hire(asking, years + 1));
            Assert.Contains(scout, team.ScoutList);
            Assert.DoesNotContain(scout, League.GetScoutFreeAgents());

            // Unassigned, a week changes nothing; assigned, each week scouts the list and uses a week.
            var rookie = League.RookieList.First(r => r.PlayingCountry == Country.CAN && r.DraftEligibility == League.Year);
            float scouted = rookie.Scouted;
            scout.Week();
            Assert.Equal(scouted, rookie.Scouted);
            scout.SetAssignement(Country.CAN, 2, true);
            scout.SetProspectList(new() { rookie.ID });
            float can = scout.Region[0];
            scout.Week();
            scout.Week();
            scout.Week();
            Assert.True(rookie.Scouted > scouted);
            Assert.Equal(0, scout.AssignementLenght);
            Assert.Equal(Math.Min(Scout.MAX_REGION_VALUE, can + 2 * League.SCOUT_WEEK_BOOST), scout.Region[0], 4);

            // Fired, the rest of his contract stays as a dead contract and he is a free agent again.
            int dead = team.DeadScoutContract.Count;
            scout.Fire();
            Assert.Equal(dead + 1, team.DeadScoutContract.Count);
            Assert.DoesNotContain(scout, team.ScoutList);
            Assert.Contains(scout, League.GetScoutFreeAgents());
            Assert.Empty(scout.Prospect);
        }
    }
}
