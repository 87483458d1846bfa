using System;
using Hockey_Legacy_2.Model;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Trophies;
using HLMCore.Model;
using Hockey_Legacy_2;
using MathNet.Numerics.Distributions;

namespace Hockey_Legacy_2.Model
{

    public static partial class League
    {
        // Loaders
        static void LoadPick(int maxYear)
        {
            // Rebuilds the league list from scratch. Each file line is semicolon-separated: year
            // offset, original team, owning team, round. For example "5;3;7;2" makes a 2005
            // round-2 pick originally from team 3 and owned by team 7; note that the owner is
            // passed to Pick before the original team.
            PickList = new List<Pick>();

            // id counts the picks added so far, so PickList[id - 1] is always the pick just
            // appended.
            int id = 1;
            StreamReader sr = new StreamReader(ActiveRoster.GetPicks());
            int pos = 1;
            while (!sr.EndOfStream)
            {
                string line = sr.ReadLine();
                string[] tokens = line.Split(';');


                int year = Convert.ToInt32(tokens[0]);
                Team team = TeamList.FirstOrDefault(x => x.ID == Convert.ToInt32(tokens[1]));

                // Lines whose original team is not in TeamList are skipped. maxYear is compared
                // with the raw offset before 2000 is added.
                if (team != null && year <= maxYear)
                {
                    int original = team.ID;
                    int owned = Convert.ToInt32(tokens[2]);
                    int round = Convert.ToInt32(tokens[3]);
                    PickList.Add(new Pick(2000 + year, owned, original, round));
                    // The owning team must exist in TeamList; otherwise indexing the empty result
                    // throws.
                    TeamList.Where(x => x.ID == owned).ToList()[0].PickList.Add(PickList[id++ - 1]);
                }
            }
            sr.Close();
            sr.Dispose();

            pos = 1;
            // Numbers picks overall for Year+1 through Year+3, restarting at 1 each year and going
            // in round order. OrderBy is stable, so picks keep their file order within a round.
            // With 32 picks per round, the first round-2 pick gets Total 33.
            for (int i = 1; i < 4; i++)
            {
                pos = 1;
                foreach (Pick p in PickList.Where(x => x.Year == Year + i).OrderBy(x => x.Round).ToList())
                {
                    p.Total = pos++;
                }
            }
        }

        /// <summary>
        /// Fills a draft class with a fixed quota per DraftClass. Pre-generated rookies for that
        /// year count against the quota, and RookieFactory makes the rest. With 32 teams and none
        /// pre-generated, it adds 1+2+2+5+10+10 rookies plus 32 for each of R2 to R6 and 64 for R7,
        /// which is 254 in all. It appends to RookieList and does not clear rookies already there.
        /// </summary>
        public static void CreateRookie2(int year)
        {
            if (RookieList == null)
            {
                RookieList = new List<Rookie>();
            }
            if (GeneratedRookieList == null)
            {
                GeneratedRookieList = new List<Rookie>();
            }

            // The loop bounds below re-count this snapshot on each pass, but it never changes, so
            // each bound stays fixed. If more rookies were pre-generated than a class's quota, the
            // bound is zero or negative and the loop adds none.
            List<Rookie> genRookie = GeneratedRookieList.Where(x => x.GeneratedDraftYear == year).ToList();

            if (genRookie.Count(x => x.DraftClass == DraftClass.TOP1) == 0)
            {
                RookieList.Add(RookieFactory.GetRookie(DraftClass.TOP1, year));
            }
            for (int i = 0; i < 2 - genRookie.Count(x => x.DraftClass == DraftClass.TOP3); i++)
            {
                RookieList.Add(RookieFactory.GetRookie(DraftClass.TOP3, year));
            }
            for (int i = 0; i < 2 - genRookie.Count(x => x.DraftClass == DraftClass.TOP5); i++)
            {
                RookieList.Add(RookieFactory.GetRookie(DraftClass.TOP5, year));
            }
            for (int i = 0; i < 5 - genRookie.Count(x => x.DraftClass == DraftClass.TOP10); i++)
            {
                RookieList.Add(RookieFactory.GetRookie(DraftClass.TOP10, year));
            }
            for (int i = 0; i < 10 - genRookie.Count(x => x.DraftClass == DraftClass.TOP20); i++)
            {
                RookieList.Add(RookieFactory.GetRookie(DraftClass.TOP20, year));
            }
            for (int i = 0; i < 10 - genRookie.Count(x => x.DraftClass == DraftClass.R1); i++)
            {
                RookieList.Add(RookieFactory.GetRookie(DraftClass.R1, year));
            }
            for (int i = 0; i < TeamList.Count - genRookie.Count(x => x.DraftClass == DraftClass.R2); i++)
            {
                RookieList.Add(RookieFactory.GetRookie(DraftClass.R2, year));
            }
            for (int i = 0; i < TeamList.Count - genRookie.Count(x => x.DraftClass == DraftClass.R3); i++)
            {
                RookieList.Add(RookieFactory.GetRookie(DraftClass.R3, year));
            }
            for (int i = 0; i < TeamList.Count - genRookie.Count(x => x.DraftClass == DraftClass.R4); i++)
            {
                RookieList.Add(RookieFactory.GetRookie(DraftClass.R4, year));
            }
            for (int i = 0; i < TeamList.Count - genRookie.Count(x => x.DraftClass == DraftClass.R5); i++)
            {
                RookieList.Add(RookieFactory.GetRookie(DraftClass.R5, year));
            }
            for (int i = 0; i < TeamList.Count - genRookie.Count(x => x.DraftClass == DraftClass.R6); i++)
            {
                RookieList.Add(RookieFactory.GetRookie(DraftClass.R6, year));
            }
            for (int i = 0; i < TeamList.Count*2 - genRookie.Count(x => x.DraftClass == DraftClass.R7); i++)
            {
                RookieList.Add(RookieFactory.GetRookie(DraftClass.R7, year));
            }

            // Pre-generated rookies are added last, each built from its stored definition, after
            // the factory rookies.
            foreach (Rookie r in genRookie)
            {
                RookieList.Add(RookieFactory.GetGeneratedRookie(r));
            }
        }

        /// <summary>
        /// With no argument, creates picks for Year+5 and then prunes every pick from Year+1 and
        /// earlier. With an explicit year, it only adds picks and prunes nothing.
        /// </summary>
        public static void AddPick(int year = -1)
        {
            int id = 1;
            bool twoYears = year == -1;
            if (twoYears)
            {
                year = Year + 5;
            }

            for (int i = 0; i < TeamList.Count; i++)
            {
                // for each round 
                for (int j = 0; j < 7; j++)
                {
                    Pick p = new Pick(year, TeamList[i].ID, TeamList[i].ID, j + 1);
                    // Skips a round if a pick with the same year, original team and round already
                    // exists, whoever owns it now. Calling this twice therefore adds no
                    // duplicates.
                    if (PickList.Count(x => x.Year == p.Year && x.Original == p.Original && x.Round == p.Round) == 0)
                    {
                        // Totals here run team by team rather than round by round. When none exist
                        // yet, the first team in TeamList gets 1 to 7 and the second gets 8 to 14.
                        // Only newly created picks get a number.
                        p.Total = id++;
                        PickList.Add(p);
                        TeamList[i].PickList.Add(p);
                    }
                }

                if (twoYears)
                {
                    // Pruning the team's own list happens inside the loop; the league list is
                    // pruned once after all teams are done.
                    TeamList[i].PickList.RemoveAll(x => x.Year <= Year + 1);
                }
            }

            if (twoYears)
            {
                PickList.RemoveAll(x => x.Year <= Year + 1);
            }
        }

        /// <summary>
        /// Deletes every pick of the given year from both the league list and each team's list.
        /// </summary>
        static void RemovePicks(int year)
        {
            // The ToList snapshot is needed because removing from PickList while enumerating a
            // live Where over it would throw InvalidOperationException.
            foreach (Pick p in PickList.Where(x => x.Year == year).ToList())
            {
                PickList.Remove(p);
            }

            for (int i = 0; i < TeamList.Count; i++)
            {
                foreach (Pick p in TeamList[i].PickList.Where(x => x.Year == year).ToList())
                {
                    TeamList[i].PickList.Remove(p);
                }
            }
        }

        // Generator Functions
        static Position GetPositionFromString(string p)
        {
            // Any string not matched below, including "G", null or lowercase letters, maps to
            // goalie. Both the one-letter and two-letter wing codes are accepted.
            Position pos = Position.G;
            if (p == "C")
            {
                pos = Position.C;
            }
            if (p == "L" || p == "LW")
            {
                pos = Position.LW;
            }
            if (p == "R" || p == "RW")
            {
                pos = Position.RW;
            }
            if (p == "D")
            {
                pos = Position.D;
            }
            return pos;
        }
        static Handed GetHandedFromChar(char h)
        {
            // Every character except 'R' gives left-handed.
            Handed hand = Handed.L;
            if (h == 'R')
            {
                hand = Handed.R;
            }
            return hand;
        }
        static PlayerType GetTypeFromInt(int t)
        {
            // 0, and any value outside 1 to 7, falls back to PWF.
            PlayerType type = PlayerType.PWF;
            if (t == 1)
            {
                type = PlayerType.DFD;
            }
            if (t == 2)
            {
                type = PlayerType.OFD;
            }
            if (t == 3)
            {
                type = PlayerType.TWD;
            }
            if (t == 4)
            {
                type = PlayerType.ENF;
            }
            if (t == 5)
            {
                type = PlayerType.PLM;
            }
            if (t == 6)
            {
                type = PlayerType.SNP;
            }
            if (t == 7)
            {
                type = PlayerType.TWF;
            }
            return type;
        }
        static Potential GetPotFromInt(int p)
        {
            // Codes run from 0 to 5; 6, and any other value including negatives, gives Franchise.
            Potential pot = Potential.Franchise;
            if (p == 0)
            {
                pot = Potential.Minor;
            }
            if (p == 1)
            {
                pot = Potential.Depth;
            }
            if (p == 2)
            {
                pot = Potential.Bottom9;
            }
            if (p == 3)
            {
                pot = Potential.Top9;
            }
            if (p == 4)
            {
                pot = Potential.Top6;
            }
            if (p == 5)
            {
                pot = Potential.Elite;
            }
            return pot;
        }
        static Motivation GetMotFromInt(int m)
        {
            // 0, and any value outside 1 to 5, gives Poor.
            Motivation mot = Motivation.Poor;
            if (m == 1)
            {
                mot = Motivation.Low;
            }
            if (m == 2)
            {
                mot = Motivation.Medium;
            }
            if (m == 3)
            {
                mot = Motivation.High;
            }
            if (m == 4)
            {
                mot = Motivation.Elite;
            }
            if (m == 5)
            {
                mot = Motivation.Exact;
            }
            return mot;
        }

        /// <summary>
        /// Returns the highest ID now in use, and callers add 1. SkaterList and GoalieList must be
        /// non-empty, because First throws on an empty sequence. RookieList must not be null, and
        /// it is included only when it has entries.
        /// </summary>
        public static int GetId()
        {
            if (RookieList.Count > 0)
            {
                return Math.Max(Math.Max(SkaterList.OrderByDescending(x => x.ID).First().ID, GoalieList.OrderByDescending(x => x.ID).First().ID), RookieList.OrderByDescending(x => x.ID).First().ID);
            }
            return Math.Max(SkaterList.OrderByDescending(x => x.ID).First().ID, GoalieList.OrderByDescending(x => x.ID).First().ID);
        }
        
        // Generate player for team (admin mode)
        public static Player GeneratePlayer(int teamID, Position p, PlayerType pt)
        {
            // Admin-mode creation of a random depth player: one of ten countries, a name to match,
            // a random hand and height, and weight derived from height. The player is registered
            // in the league list, on the team and in stat rows.
            Player player;

            Team tmp = GetTeam(teamID);

            Country[] countries = new Country[]{Country.CAN,Country.CZE,Country.FIN,Country.RUS,Country.SWE,Country.USA,Country.DEU,Country.DNK,Country.CHE,Country.SVK};
            Country country = countries[Generator.Next(0,countries.Length)];

            string[] name = RookieFactory.NameFromCountry(country);

            Handed hand = Handed.L;
            if (Generator.Next(0,2) == 0)
            {
                hand = Handed.R;
            }
            // Weight depends on this height, so the two stay consistent.
            int height = Generator.Next(57,64);
            int weight = RookieFactory.GetWeight(height);

            if (p != Position.G)
            {
                // Skater
                Skater skater = new Skater(GetId()+1, teamID, name[0], name[1], p, hand, Potential.Depth, Motivation.Exact, pt, Generator.Next(62,68), Generator.Next(62,68), 0, new Contract(MinSalary,1), new DateTime(Year-30,2,7), new int[] { 1950, 0, 0, 0 }, new List<Trophy>(), height, weight, country, 2, Generator.Next(2,League.UNSIGNED_RFA_TEAM_ID), Motivation.Medium);
                skater.SetAutoGenerated(true);
                // Only a team in the Major league puts the player on the active roster.
                skater.OnRoster = tmp.LeagueId == LeagueId.Major;
                SkaterList.Add(skater);
                tmp.Add(skater, false);

                // Add player to stat table
                player = skater;
                // Opens playoff stat rows for the current year with the team in the Major league
                // and its affiliate in the Minor league.
                skater.AddStat(LeagueId.Major, tmp.ID, StatType.Playoffs, Year);
                skater.AddStat(LeagueId.Minor, tmp.Affiliate, StatType.Playoffs, Year);
            }
            else
            {
                // Goalie
                Goalie goalie = new Goalie(GetId()+1, teamID, name[0], name[1], p, hand, Potential.Depth, Motivation.Exact, Generator.Next(62,68), 0, new Contract(MinSalary,1), new DateTime(Year-30,2,7), new int[] { 1950, 0, 0, 0 }, new List<Trophy>(), height, weight, country, 2, Generator.Next(1,League.UNSIGNED_RFA_TEAM_ID), Motivation.Medium);
                goalie.SetAutoGenerated(true);
                goalie.OnRoster = tmp.LeagueId == LeagueId.Major;
                GoalieList.Add(goalie);
                tmp.Add(goalie, false);

                // Add player to stat table
                player = goalie;
                goalie.AddStat(LeagueId.Major, tmp.ID, StatType.Playoffs, Year);
                goalie.AddStat(LeagueId.Minor, tmp.Affiliate, StatType.Playoffs, Year);
            }

            return player;
        }

        /// <summary>
        /// Builds a player around a target rating but registers it nowhere: it is not added to
        /// SkaterList, GoalieList or any team. The caller must add it, and two calls made before
        /// that return players with the same ID, since GetId reads those lists.
        /// </summary>
        public static Player GeneratePlayer(int teamId, Position p, PlayerType pt, Country country, int targetOverall, int marginOverall, Potential potential, int birthYear)
        {
            Player player = null;

            string[] name = RookieFactory.NameFromCountry(country);

            // Overall and physical ratings are drawn independently between target-margin and
            // target+margin. For example, a target of 70 with a margin of 5 calls Next(65, 75).
            int o = Generator.Next(targetOverall-marginOverall,targetOverall+marginOverall);
            int phy = Generator.Next(targetOverall-marginOverall,targetOverall+marginOverall);

            Handed hand = Handed.L;
            if (Generator.Next(0,2) == 0)
            {
                hand = Handed.R;
            }
            int height = Generator.Next(57,64);
            int weight = RookieFactory.GetWeight(height);

            if (p != Position.G)
            {
                // Skater
                Skater skater = new Skater(GetId()+1, teamId, name[0], name[1], p, hand, potential, Motivation.Medium, pt, o, phy, 0, new Contract(MinSalary,1), new DateTime(birthYear,2,7), new int[] { 1950, 0, 0, 0 }, new List<Trophy>(), height, weight, country, 2, Generator.Next(2,League.UNSIGNED_RFA_TEAM_ID), Motivation.Medium);
                skater.SetAutoGenerated(true);

                player = skater;
                // Only a Major-league stat row is opened, under the given team id, with no
                // affiliate row.
                skater.AddStat(LeagueId.Major, teamId, StatType.Playoffs, Year);
            }
            else
            {
                // Goalie
                Goalie goalie = new Goalie(GetId()+1, teamId, name[0], name[1], p, hand, potential, Motivation.Medium, o, 0, new Contract(MinSalary,1), new DateTime(birthYear,2,7), new int[] { 1950, 0, 0, 0 }, new List<Trophy>(), height, weight, country, 2, Generator.Next(1,League.UNSIGNED_RFA_TEAM_ID), Motivation.Medium);
                goalie.SetAutoGenerated(true);

                player = goalie;
                goalie.AddStat(LeagueId.Major, teamId, StatType.Playoffs, Year);
            }

            return player;
        }
        /// <summary>
        /// Like the admin GeneratePlayer, but with fixed attributes instead of random ones:
        /// left-handed, height 57, weight 150, skater ratings 77 and 77, and a goalie rating of 76.
        /// It also passes true to Team.Add and 1 instead of 2 for the argument after country.
        /// </summary>
        public static Player GeneratePlayerForce(int teamID, Position p, PlayerType pt)
        {
            Player player;

            // The team is looked up directly, so an unknown teamID throws instead of being
            // handled.
            Team tmp = TeamList.Where(x => x.ID == teamID).ToList()[0];

            Country[] countries = new Country[]{Country.CAN,Country.CZE,Country.FIN,Country.RUS,Country.SWE,Country.USA,Country.DEU,Country.DNK,Country.CHE,Country.SVK};
            Country country = countries[Generator.Next(0,countries.Length)];

            string[] name = RookieFactory.NameFromCountry(country);

            if (p != Position.G)
            {
                // Skater
                Skater skater = new Skater(GetId()+1, teamID, name[0], name[1], p, Handed.L, Potential.Depth, Motivation.Exact, pt, 77, 77, 0, new Contract(MinSalary,1), new DateTime(Year-30,2,7), new int[] { 1950, 0, 0, 0 }, new List<Trophy>(), 57, 150, country, 1, Generator.Next(2,League.UNSIGNED_RFA_TEAM_ID), Motivation.Medium);
                skater.SetAutoGenerated(true);
                skater.OnRoster = tmp.LeagueId == LeagueId.Major;
                SkaterList.Add(skater);
                tmp.Add(skater, true);

                // Add player to stat table
                player = skater;
                skater.AddStat(LeagueId.Major, tmp.ID, StatType.Playoffs, Year);
                skater.AddStat(LeagueId.Minor, tmp.Affiliate, StatType.Playoffs, Year);

            }
            else
            {
                // Goalie
                Goalie goalie = new Goalie(GetId()+1, teamID, name[0], name[1], p, Handed.L, Potential.Depth, Motivation.Exact, 76, 0, new Contract(MinSalary,1), new DateTime(Year-30,2,7), new int[] { 1950, 0, 0, 0 }, new List<Trophy>(), 57, 150, country, 1, Generator.Next(1,League.UNSIGNED_RFA_TEAM_ID), Motivation.Medium);
                goalie.SetAutoGenerated(true);
                goalie.OnRoster = tmp.LeagueId == LeagueId.Major;
                GoalieList.Add(goalie);
                tmp.Add(goalie, true);


                // Add player to stat table
                player = goalie;
                goalie.AddStat(LeagueId.Major, tmp.ID, StatType.Playoffs, Year);
                goalie.AddStat(LeagueId.Minor, tmp.Affiliate, StatType.Playoffs, Year);
            }

            return player;
        }

        // Mouvements par admin
        public static void Mouvement(Team teamUp, Team teamDown, List<Player> up, List<Player> down, bool update, bool force)
        {
            // The upper team's lineup takes the lists in the given order. The lower team's lineup
            // gets them swapped, and only when minor leagues are enabled.
            teamUp.LineUp.Mouvement(up, down, update, force);
            if (GameConfig.MinorLeague)
            {
                teamDown.LineUp.Mouvement(down, up, update, force);
            }
        }
        public static bool Trade(Team t1, Team t2, List<Player> t1p, List<Player> t2p, List<Pick> t1pi, List<Pick> t2pi, List<float> retainOne, List<float> retainTwo)
        {
            // Wraps the arguments into a TradeOffer2 and returns the result of the overload that
            // takes that offer.
            return League.Trade(new TradeOffer2( t1,  t2,  t1p,  t2p,  t1pi,  t2pi,  retainOne,  retainTwo));
        }
    }
}
