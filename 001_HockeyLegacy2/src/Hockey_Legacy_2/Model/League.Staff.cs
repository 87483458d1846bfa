/*
 * Creates, contracts and places the league's coaches and scouts, working on the shared static
 * lists CoachList, ScoutList and TeamList and the shared Generator. Free-agent pools are refilled
 * by comparing the count of unsigned staff against random or fixed targets and generating the
 * difference. Each generated coach gets a CAN or USA nationality, a name from RookieFactory for
 * that country and a birth year 40 to 60 years before Year. Contract upkeep counts lengths down
 * one step per call, and CoachContract then hands off to CoachSigning, which renews, promotes or
 * replaces each team's coaches within its coach salary cap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;
using HLMCore.Model;

namespace Hockey_Legacy_2.Model
{
    public static partial class League
    {
        /// <summary>
        /// Gives each minor-league team whose first coach slot is empty a newly generated minor
        /// head coach, hired at its asking terms. It then trims the affiliate's coach salaries
        /// until they fit under that team's cap. Does nothing unless GameConfig.MinorLeague is set.
        /// </summary>
        private static void GenerateMinorLeagueCoach()
        {
            if (GameConfig.MinorLeague)
            {
                foreach (Team team in MinorTeamList)
                {
                    if (team.Coaches[0] == null)
                    {
                        // Goodness and play style are drawn from enum values 0 to 2, because Next
                        // excludes its upper bound.
                        CoachingGoodness goodnessType = (CoachingGoodness)Generator.Next(0, 3);
                        var role = CoachingRole.MinorHeadCoach;
                        PlayStyle playStyle = (PlayStyle)Generator.Next(0, 3);
                        Country nat = Generator.Next(0, 2) == 0 ? Country.CAN : Country.USA;
                        // The birth year falls between Year - 60 and Year - 40. The day is capped
                        // at 28, so the DateTime constructor accepts it in any month, February
                        // included.
                        int year = Generator.Next(Year - 60, Year - 39);
                        int month = Generator.Next(1, 13);
                        int day = Generator.Next(1, 29);
                        string[] sa = RookieFactory.NameFromCountry(nat);
                        var coach = new Coach(sa[0], sa[1], new DateTime(year, month, day), nat);
                        coach.GenerateCoach(role, goodnessType, playStyle);
                        team.HeadCoach = coach;
                        coach.Hire(coach.GetAskingSalary(), coach.GetAskingLenght(), role, team);
                        CoachList.Add(coach);

                        // The cap check below runs on the affiliate returned here, not on the
                        // minor team that just hired the coach.
                        Team affiliate = team.GetAffiliate();

                        // Each pass cuts every affiliate coach salary by 5 percent, rounded by
                        // Convert.ToInt32, and repeats while the cap hit is still at or above the
                        // cap. For example, a salary of 1000 becomes 950 after one pass.
                        while (affiliate.GetCoachSalaryCapHit() >= affiliate.GetCoachSalaryCap())
                        {
                            foreach (Coach c in affiliate.Coaches)
                            {
                                c.Contract.Salary = Convert.ToInt32(c.Contract.Salary * 0.95f);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tops up the free-agent coach pool for each role. It counts the unemployed coaches of
        /// that role and generates as many new ones as a random target exceeds that count. The new
        /// coaches are added to CoachList unhired.
        /// </summary>
        public static void GenerateLeagueCoaches()
        {
            int cheadCount = CoachList.Count(x => !x.Employed && x.Role == CoachingRole.MajorHeadCoach);
            int cacCount = CoachList.Count(x => !x.Employed && x.Role == CoachingRole.MajorAssistantCoach);
            int cmheadCount = CoachList.Count(x => !x.Employed && x.Role == CoachingRole.MinorHeadCoach);

            // The targets are 10 to 17 major head coaches, 16 to 24 major assistants and 20 to 34
            // minor head coaches. With a target of 14 and 9 free head coaches, 5 are added;
            // Math.Max keeps the count at zero when the pool already exceeds the target.
            int toAddChead = Math.Max(0, Generator.Next(10, 18) - cheadCount);
            int toAddCac = Math.Max(0, Generator.Next(16, 25) - cacCount);
            int toAddCmhead = Math.Max(0, Generator.Next(20, 35) - cmheadCount);

            // The roles are queued in one list so that a single loop can generate every coach, in
            // role order.
            List<CoachingRole> list = new List<CoachingRole>();
            for (int i = 0; i < toAddChead; i++)
            {
                list.Add(CoachingRole.MajorHeadCoach);
            }
            for (int i = 0; i < toAddCac; i++)
            {
                list.Add(CoachingRole.MajorAssistantCoach);
            }
            for (int i = 0; i < toAddCmhead; i++)
            {
                list.Add(CoachingRole.MinorHeadCoach);
            }
            for (int i = 0; i < list.Count; i++)
            {
                CoachingGoodness goodnessType = (CoachingGoodness)Generator.Next(0, 3);
                CoachingRole role = list[i];
                if (role == CoachingRole.MajorHeadCoach)
                {
                    // Major head coaches get Amazing when the roll is 0 or 1, a 2 in 20 chance.
                    // Otherwise their goodness is enum value 1 or 2, so they never get value 0,
                    // which the other roles can get.
                    if (Generator.Next(0, 20) <= 1)
                    {
                        goodnessType = CoachingGoodness.Amazing;
                    }
                    else
                    {
                        goodnessType = (CoachingGoodness)Generator.Next(1, 3);
                    }
                }
                PlayStyle playStyle = (PlayStyle)Generator.Next(0, 3);
                Country nat = Generator.Next(0, 2) == 0 ? Country.CAN : Country.USA;
                int year = Generator.Next(Year - 60, Year - 39);
                int month = Generator.Next(1, 13);
                int day = Generator.Next(1, 29);
                string[] sa = RookieFactory.NameFromCountry(nat);
                var coach = new Coach(sa[0], sa[1], new DateTime(year, month, day), nat);
                coach.GenerateCoach(role, goodnessType, playStyle);
                CoachList.Add(coach);
            }
        }

        /// <summary>
        /// Refreshes the pool of unsigned scouts (Salary 0). Scouts whose grade sorts into the Low
        /// bucket are removed, then new scouts are generated until 30 unsigned ones exist. Their
        /// motivations come in order from a queue that adds High and Medium entries where those
        /// grades are scarce.
        /// </summary>
        public static void GenerateLeagueScout()
        {
            List<Motivation> listMot = new List<Motivation>();
            List<Scout> scoutHigh = new List<Scout>();
            List<Scout> scoutMedium = new List<Scout>();
            List<Scout> scoutLow = new List<Scout>();
            foreach (Scout s in ScoutList.Where(x => x.Salary == 0))
            {
                // Region scores are walked from highest down. The first one graded High or Elite,
                // Medium, or Low decides the bucket; a scout with no such grade goes in no bucket
                // and is kept.
                foreach (float r in s.Region.ToList().OrderByDescending(x => x))
                {
                    if (s.GetRegionEnum(r) == Motivation.High || s.GetRegionEnum(r) == Motivation.Elite)
                    {
                        scoutHigh.Add(s);
                        break;
                    }
                    if (s.GetRegionEnum(r) == Motivation.Medium)
                    {
                        scoutMedium.Add(s);
                        break;
                    }
                    if (s.GetRegionEnum(r) == Motivation.Low)
                    {
                        scoutLow.Add(s);
                        break;
                    }
                }
            }
            foreach (Scout s in scoutLow)
            {
                ScoutList.Remove(s);
            }
            // The queue holds up to two High entries to bring the High pool to two, Medium entries
            // to bring the Medium pool to eight, then five Low and fifteen Poor. With one High and
            // three Medium scouts, it holds 1 High, 5 Medium, 5 Low and 15 Poor.
            if (scoutHigh.Count == 0) {
                listMot.Add(Motivation.High);
                listMot.Add(Motivation.High);
            } else if (scoutHigh.Count == 1) {
                listMot.Add(Motivation.High);
            }
            for (int i = 0; i < Math.Max(0, 8 - scoutMedium.Count); i++)
            {
                listMot.Add(Motivation.Medium);
            }
            for (int i = 0; i < Math.Max(0, 5); i++)
            {
                listMot.Add(Motivation.Low);
            }
            for (int i = 0; i < 15; i++)
            {
                listMot.Add(Motivation.Poor);
            }

            // This count is taken after the Low removals, so the removed scouts are replaced too.
            // New scouts take listMot entries from the front, so the High and Medium ones are
            // generated first.
            int askingScout = ScoutList.Count(x => x.Salary == 0);
            for (int i = 0; i < 30 - askingScout; i++)
            {
                // The country value is 0 to 4 five times in six. A roll of 5 is redrawn in 5 to 8,
                // spreading the last sixth over four values.
                int rand = Generator.Next(0, 6);
                if (rand == 5)
                {
                    rand = Generator.Next(5, 9);
                }

                // The new id is one above the largest id in ScoutList, or 0 for an empty list, so
                // it cannot collide with any scout still listed.
                int id = ScoutList.Count > 0 ? ScoutList.Max(x => x.Id) + 1 : 0;

                Scout news = Scout.Generate(id, listMot[i], (Country)rand, true);

                ScoutList.Add(news);
            }
        }

        /// <summary>
        /// Assigns the user team's signed scouts (positive Salary and Lenght) to regions, at most
        /// maxRegion per region. Each scout first goes to its favourite region, and the
        /// lowest-rated overflow is redistributed. Finally every placed scout gets a 24-length
        /// assignment and a prospect list.
        /// </summary>
        public static void ScoutAutoAssign()
        {
            List<Scout> notUsedList = new List<Scout>();
            List<Scout> listFIN = new List<Scout>();
            List<Scout> listSWE = new List<Scout>();
            List<Scout> listCAN = new List<Scout>();
            List<Scout> listUSA = new List<Scout>();
            List<Scout> listRUS = new List<Scout>();
            List<Scout> listWRD = new List<Scout>();

            Team team = TeamList.First(x => x.ID == USER_TEAM);

            // Capacity per region grows with staff size: 3 when the team has at least MIN_FOWARD
            // scouts, 2 from 6 up to that, otherwise 1.
            int maxRegion = 1;
            int teamScoutListCount = team.ScoutList.Count();
            if (teamScoutListCount >= MIN_FOWARD)
            {
                maxRegion = 3;
            }
            else if (teamScoutListCount >= 6 && teamScoutListCount < MIN_FOWARD)
            {
                maxRegion = 2;
            }

            foreach (Scout s in team.ScoutList.Where(x => x.Salary > 0 && x.Lenght > 0))
            {
                // Assignments are cleared first, so a scout that ends up in no region keeps none.
                s.ClearAssignement();
                Country c = s.GetFavoriteRegion();

                if (c == Country.CAN)
                {
                    listCAN.Add(s);
                }
                else if (c == Country.FIN)
                {
                    listFIN.Add(s);
                }
                else if (c == Country.SWE)
                {
                    listSWE.Add(s);
                }
                else if (c == Country.USA)
                {
                    listUSA.Add(s);
                }
                else if (c == Country.RUS)
                {
                    listRUS.Add(s);
                }
                else if (c == Country.WRD)
                {
                    listWRD.Add(s);
                }
            }

            // Each region list is ordered by the scout's score for that region, so the trim below
            // keeps the best-rated scouts there.
            listFIN = listFIN.OrderByDescending(x => x.Region[x.GetRegionIndex(Country.FIN)]).ToList();
            listSWE = listSWE.OrderByDescending(x => x.Region[x.GetRegionIndex(Country.SWE)]).ToList();
            listCAN = listCAN.OrderByDescending(x => x.Region[x.GetRegionIndex(Country.CAN)]).ToList();
            listUSA = listUSA.OrderByDescending(x => x.Region[x.GetRegionIndex(Country.USA)]).ToList();
            listRUS = listRUS.OrderByDescending(x => x.Region[x.GetRegionIndex(Country.RUS)]).ToList();
            listWRD = listWRD.OrderByDescending(x => x.Region[x.GetRegionIndex(Country.WRD)]).ToList();

            // Removing index maxRegion repeatedly moves everything past the first maxRegion
            // entries into notUsedList. With maxRegion 2 and four FIN scouts, the third and fourth
            // move.
            while (listFIN.Count > maxRegion)
            {
                notUsedList.Add(listFIN[maxRegion]);
                listFIN.RemoveAt(maxRegion);
            }
            while (listSWE.Count > maxRegion)
            {
                notUsedList.Add(listSWE[maxRegion]);
                listSWE.RemoveAt(maxRegion);
            }
            while (listCAN.Count > maxRegion)
            {
                notUsedList.Add(listCAN[maxRegion]);
                listCAN.RemoveAt(maxRegion);
            }
            while (listUSA.Count > maxRegion)
            {
                notUsedList.Add(listUSA[maxRegion]);
                listUSA.RemoveAt(maxRegion);
            }
            while (listRUS.Count > maxRegion)
            {
                notUsedList.Add(listRUS[maxRegion]);
                listRUS.RemoveAt(maxRegion);
            }
            while (listWRD.Count > maxRegion)
            {
                notUsedList.Add(listWRD[maxRegion]);
                listWRD.RemoveAt(maxRegion);
            }

            // The array order must match GetRegionIndex, because the overflow loop indexes
            // scoutTeam by it. The entries are the same list objects, so additions show up in
            // listCAN and the others.
            List<Scout>[] scoutTeam = new List<Scout>[] { listCAN, listUSA, listSWE, listFIN, listRUS, listWRD };

            // Overflow scouts, highest Value first, try regions in their familiarity order and
            // join the first one still under capacity. A scout that finds every region full stays
            // unassigned.
            foreach (Scout s in notUsedList.OrderByDescending(x => x.Value()))
            {
                foreach (Country e in s.GetOrderedRegionFamiliarity())
                {
                    if (scoutTeam[s.GetRegionIndex(e)].Count() < maxRegion)
                    {
                        scoutTeam[s.GetRegionIndex(e)].Add(s);
                        break;
                    }
                }
            }

            // Sorted again so that scouts added from the overflow take their place by score. The
            // reassignment leaves scoutTeam pointing at the old lists, which are not used after
            // this.
            listFIN = listFIN.OrderByDescending(x => x.Region[x.GetRegionIndex(Country.FIN)]).ToList();
            listSWE = listSWE.OrderByDescending(x => x.Region[x.GetRegionIndex(Country.SWE)]).ToList();
            listCAN = listCAN.OrderByDescending(x => x.Region[x.GetRegionIndex(Country.CAN)]).ToList();
            listUSA = listUSA.OrderByDescending(x => x.Region[x.GetRegionIndex(Country.USA)]).ToList();
            listRUS = listRUS.OrderByDescending(x => x.Region[x.GetRegionIndex(Country.RUS)]).ToList();
            listWRD = listWRD.OrderByDescending(x => x.Region[x.GetRegionIndex(Country.WRD)]).ToList();

            foreach (Scout s in listFIN)
            {
                s.ClearAssignement();
                s.SetAssignement(Country.FIN, 24, true);
                // GetUnscoutedRookie receives team.ScoutList, so a later scout in the same region
                // is looked up with the earlier scout's prospect list already set. Each list is
                // capped at MAX_SCOUT_PROSPECT.
                s.SetProspectList(GetUnscoutedRookie(team.ScoutList, Country.FIN).Take(MAX_SCOUT_PROSPECT).ToList());
            }
            foreach (Scout s in listSWE)
            {
                s.ClearAssignement();
                s.SetAssignement(Country.SWE, 24, true);
                s.SetProspectList(GetUnscoutedRookie(team.ScoutList, Country.SWE).Take(MAX_SCOUT_PROSPECT).ToList());
            }
            foreach (Scout s in listCAN)
            {
                s.ClearAssignement();
                s.SetAssignement(Country.CAN, 24, true);
                s.SetProspectList(GetUnscoutedRookie(team.ScoutList, Country.CAN).Take(MAX_SCOUT_PROSPECT).ToList());
            }
            foreach (Scout s in listUSA)
            {
                s.ClearAssignement();
                s.SetAssignement(Country.USA, 24, true);
                s.SetProspectList(GetUnscoutedRookie(team.ScoutList, Country.USA).Take(MAX_SCOUT_PROSPECT).ToList());
            }
            foreach (Scout s in listRUS)
            {
                s.ClearAssignement();
                s.SetAssignement(Country.RUS, 24, true);
                s.SetProspectList(GetUnscoutedRookie(team.ScoutList, Country.RUS).Take(MAX_SCOUT_PROSPECT).ToList());
            }
            foreach (Scout s in listWRD)
            {
                s.ClearAssignement();
                s.SetAssignement(Country.WRD, 24, true);
                s.SetProspectList(GetUnscoutedRookie(team.ScoutList, Country.WRD).Take(MAX_SCOUT_PROSPECT).ToList());
            }
        }

        /// <summary>
        /// Counts down the length of every league scout contract and of the user team's dead scout
        /// contracts. Returns true when at least one scout contract reached zero in this call. When
        /// GameConfig.AutoSignScout is on, the user team signs scouts itself and the result is
        /// false instead.
        /// </summary>
        public static bool ScoutContract()
        {
            bool rtn = false;
            foreach (var s in ScoutList.Where(x => x.Lenght > 0))
            {
                s.Lenght--;
                // A scout whose contract just ended gets Salary 0, which GenerateLeagueScout
                // counts as unsigned. GetAskingSalary is then called with AskingSalary zeroed, and
                // its return value is not kept here.
                if (s.Lenght == 0)
                {
                    rtn = true;
                    s.Salary = 0;
                    s.AskingSalary = 0;
                    s.GetAskingSalary();
                }
            }

            Team UserTeam = TeamList.First(x => x.ID == USER_TEAM);

            foreach (Contract c in UserTeam.DeadScoutContract)
            {
                c.Lenght--;
            }
            // Dead contracts are dropped once their remaining length reaches zero.
            UserTeam.DeadScoutContract.RemoveAll(x => x.Lenght == 0);

            if (GameConfig.AutoSignScout)
            {
                UserTeam.AutoSignScouts();

                return false;
            }
            else
            {
                return rtn;
            }
        }

        /// <summary>
        /// Counts down each employed coach's contract by one and clears the asking salary and
        /// length of free or expired coaches, then runs CoachSigning. The clearing comes before
        /// CoachSigning calls GetAskingSalary and GetAskingLenght on those coaches.
        /// </summary>
        public static void CoachContract()
        {
            foreach (Coach c in CoachList)
            {
                if (c.Employed)
                {
                    c.Contract.Lenght--;
                }

                if (!c.Employed || c.Contract.Lenght == 0)
                {
                    c.AskingLenght = 0;
                    c.AskingSalary = 0;
                }
            }

            CoachSigning();
        }

        /// <summary>
        /// Walks each team's coach slots in order: head, associate, assistant, plus the minor head
        /// when GameConfig.MinorLeague is on. A coach with a running contract is left alone. An
        /// expired one is offered renewal within cap space and replaced by a promotion on refusal;
        /// failing both, the slot is filled with the best available coach or a newly generated
        /// Average one.
        /// </summary>
        public static void CoachSigning()
        {
            // The user team is skipped unless GameConfig.AutoSignCoaches is on.
            foreach (Team t in TeamList.Where(x => GameConfig.AutoSignCoaches || x.ID != UserTeam.ID))
            {
                CoachingRole[] rolearray;
                Coach[] coarray;
                if (!GameConfig.MinorLeague)
                {
                    rolearray = new CoachingRole[] { CoachingRole.MajorHeadCoach, CoachingRole.MajorAssistantCoach, CoachingRole.MajorAssistantCoach };
                    // rolearray and coarray are parallel: the slot at index i is filled with the
                    // role at index i.
                    coarray = new Coach[] { t.HeadCoach, t.AssociateCoach, t.AssistantCoach };
                }
                else
                {
                    rolearray = new CoachingRole[] { CoachingRole.MajorHeadCoach, CoachingRole.MajorAssistantCoach, CoachingRole.MajorAssistantCoach, CoachingRole.MinorHeadCoach };
                    coarray = new Coach[] { t.HeadCoach, t.AssociateCoach, t.AssistantCoach, t.MinorHeadCoach };
                }

                for (int i = 0; i < rolearray.Length; i++)
                {
                    CoachingRole role = rolearray[i];
                    Coach c = coarray[i];

                    // An empty slot goes straight to signing. noContract stays false for it, so
                    // the renewal branch is skipped.
                    bool signCoach = c == null;
                    bool noContract = false;

                    if (!signCoach)
                    {
                        noContract = c.Contract == null || c.Contract.Lenght == 0;
                    }

                    // Cap space is read for each slot, so it reflects hires already made for
                    // earlier slots of the same team.
                    int capSpace = t.GetCoachCapSpace();
                    if (noContract)
                    {
                        // A major head coach found in the minor head slot is released, and the
                        // slot is filled anew rather than renewed.
                        if (role == CoachingRole.MinorHeadCoach && c.Role == CoachingRole.MajorHeadCoach)
                        {
                            signCoach = true;
                            c.LeaveTeam();
                        }
                        else
                        {
                            int salary = c.GetAskingSalary();
                            //There's a limit...
                            if (salary > capSpace)
                            {
                                // When the asking salary exceeds cap space, a 10 percent discount
                                // is applied if that brings it under. With cap space 100, an ask
                                // of 105 becomes 94; an ask of 120 is still 108 after the
                                // discount, so the coach is released.
                                if (c.GetAskingSalary() > capSpace && (c.GetAskingSalary() * 0.9f) < capSpace)
                                {
                                    salary = Convert.ToInt32(salary * 0.9f);
                                }
                                else
                                {
                                    signCoach = true;
                                    c.LeaveTeam();
                                }
                            }

                            if (!signCoach)
                            {
                                // The renewal is hired at the possibly discounted salary and the
                                // coach's asking length, but only if Offer accepts it given the
                                // team's Status and PlayStyle.
                                if (c.Offer(salary, c.GetAskingLenght(), role, t.Status, t.PlayStyle))
                                {
                                    c.Hire(salary, c.GetAskingLenght(), role, t);
                                }
                                else
                                {
                                    c.LeaveTeam();

                                    // On refusal, a team coach with a running contract and a Role
                                    // equal to the slot's role is promoted. The associate or
                                    // assistant qualifies only for the major head slot, and the
                                    // minor head for either major slot. With no candidate, the
                                    // slot goes to signing.
                                    if (t.AssociateCoach != null && t.AssociateCoach.Contract != null && t.AssociateCoach.Contract.Lenght > 0 && t.AssociateCoach.Role == role && role == CoachingRole.MajorHeadCoach)
                                    {
                                        t.AssociateCoach.Promote(role, t);
                                    }
                                    else if (t.AssistantCoach != null && t.AssistantCoach.Contract != null && t.AssistantCoach.Contract.Lenght > 0 && t.AssistantCoach.Role == role && role == CoachingRole.MajorHeadCoach)
                                    {
                                        t.AssistantCoach.Promote(role, t);
                                    }
                                    else if (t.MinorHeadCoach != null && t.MinorHeadCoach.Contract != null && t.MinorHeadCoach.Contract.Lenght > 0 && t.MinorHeadCoach.Role == role && role != CoachingRole.MinorHeadCoach)
                                    {
                                        t.MinorHeadCoach.Promote(role, t);
                                    }
                                    else
                                    {
                                        signCoach = true;
                                    }
                                }
                            }
                        }
                    }

                    if (signCoach)
                    {
                        // When FindBestCoachAvailable finds nobody, an Average coach is generated
                        // and hired at its asking terms. The team's coach salaries are then cut by
                        // 5 percent per pass until the cap hit is below the cap.
                        Coach nc = FindBestCoachAvailable(t, role, null);
                        if (nc == null)
                        {
                            CoachingGoodness goodnessType = CoachingGoodness.Average;
                            PlayStyle playStyle = (PlayStyle)Generator.Next(0, 3);
                            Country nat = Generator.Next(0, 2) == 0 ? Country.CAN : Country.USA;
                            int year = Generator.Next(Year - 60, Year - 39);
                            int month = Generator.Next(1, 13);
                            int day = Generator.Next(1, 29);
                            string[] sa = RookieFactory.NameFromCountry(nat);
                            var coach = new Coach(sa[0], sa[1], new DateTime(year, month, day), nat);
                            coach.GenerateCoach(role, goodnessType, playStyle);
                            coach.Hire(coach.GetAskingSalary(), coach.GetAskingLenght(), role, t);
                            CoachList.Add(coach);

                            while (t.GetCoachSalaryCapHit() >= t.GetCoachSalaryCap())
                            {
                                foreach (Coach tc in t.Coaches)
                                {
                                    tc.Contract.Salary = Convert.ToInt32(tc.Contract.Salary * 0.95f);
                                }
                            }

                        }
                        else
                        {
                            nc.Hire(nc.GetAskingSalary(), nc.GetAskingLenght(), role, t);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes from the user team's ScoutList every league scout whose length is zero, such as
        /// those ScoutContract has just counted down. Scouts are matched by Id, then Remove is
        /// called with the league's scout object.
        /// </summary>
        public static void RemoveExpiredScout()
        {
            Team t = TeamList.First(x => x.ID == USER_TEAM);

            foreach (Scout scout in ScoutList.Where(x => x.Lenght == 0))
            {
                if (t.ScoutList.Count(x => x.Id == scout.Id) > 0)
                {
                    t.ScoutList.Remove(scout);
                }
            }
        }
    }
}
