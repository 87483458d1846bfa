/*
 * Fills national teams for two tournaments from the league's player pool: a junior one with an age
 * cutoff and a senior one without. For each team, the country is resolved from the team's short
 * city, and GenerateTeamFromCountry picks the best 2 goalies, 6 defensemen and 12 forwards by
 * Overall. Any missing slots are filled by generating new players, who are also added to the
 * league lists. The caller gets back forwards, defensemen and goalies in that order. The two
 * public methods then turn Rookie entries into real players, store the lists on the team, switch
 * off automatic line rotation and set the international and junior flags.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HLMCore.Model
{
    public static class TeamFactory
    {
        public static void GenerateWJCTeams(List<Team> teams, bool notOnRoster)
        {
            // Only players born on or after January 1 of League.Year - 19 qualify; a League.Year
            // of 2024 gives a cutoff of 2005-01-01.
            DateTime ageCutOff = new DateTime(League.Year + 1 - 20, 1, 1);

            foreach (var team in teams)
            {
                // Junior teams use a base overall of 50 and an age of 19 for any players that must
                // be generated.
                var playersList = GenerateTeamFromCountry(Conv.GetCountryFromShort(team.ShortCity), ageCutOff, team.ID, 50, 19, notOnRoster);
                var skaterList = new List<Skater>();
                var goalieList = new List<Goalie>();

                foreach (var player in playersList[0])
                {
                    // This is an exact type match, so a subclass of Rookie would go to the direct
                    // cast instead of being converted.
                    if (typeof(Rookie) == player.GetType())
                    {
                        skaterList.Add((Skater)((Rookie)player).ToPlayer(0, new[] { 0, 0, 0 }, true));
                    }
                    else
                    {
                        skaterList.Add((Skater)player);
                    }
                }
                // Index 1 holds defensemen, who join the same skater list as the forwards.
                foreach (var player in playersList[1])
                {
                    if (typeof(Rookie) == player.GetType())
                    {
                        skaterList.Add((Skater)((Rookie)player).ToPlayer(0, new[] { 0, 0, 0 }, true));
                    }
                    else
                    {
                        skaterList.Add((Skater)player);
                    }
                }
                // Index 2 holds goalies, so ToPlayer's result must be a Goalie here or the cast
                // throws.
                foreach (var player in playersList[2])
                {
                    if (typeof(Rookie) == player.GetType())
                    {
                        goalieList.Add((Goalie)((Rookie)player).ToPlayer(0, new[] { 0, 0, 0 }, true));
                    }
                    else
                    {
                        goalieList.Add((Goalie)player);
                    }
                }

                team.SkaterList = skaterList;
                team.GoalieList = goalieList;
                team.LineUp.AutoRotation = false;
                team.IsInternationTeam = true;
                team.IsJuniorTeam = true;
            }
        }

        public static void GenerateWCTeams(List<Team> teams)
        {
            foreach (var team in teams)
            {
                // A null cutoff removes the age filter, and generated senior players start from a
                // base overall of 75 and an age of 34.
                var playersList = GenerateTeamFromCountry(Conv.GetCountryFromShort(team.ShortCity), null, team.ID, 75, 34, false);
                var skaterList = new List<Skater>();
                var goalieList = new List<Goalie>();

                foreach (var player in playersList[0])
                {
                    if (typeof(Rookie) == player.GetType())
                    {
                        skaterList.Add((Skater)((Rookie)player).ToPlayer(0, new[] { 0, 0, 0 }, true));
                    }
                    else
                    {
                        skaterList.Add((Skater)player);
                    }
                }
                foreach (var player in playersList[1])
                {
                    if (typeof(Rookie) == player.GetType())
                    {
                        skaterList.Add((Skater)((Rookie)player).ToPlayer(0, new[] { 0, 0, 0 }, true));
                    }
                    else
                    {
                        skaterList.Add((Skater)player);
                    }
                }
                foreach (var player in playersList[2])
                {
                    if (typeof(Rookie) == player.GetType())
                    {
                        goalieList.Add((Goalie)((Rookie)player).ToPlayer(0, new[] { 0, 0, 0 }, true));
                    }
                    else
                    {
                        goalieList.Add((Goalie)player);
                    }
                }

                team.SkaterList = skaterList;
                team.GoalieList = goalieList;
                team.LineUp.AutoRotation = false;
                team.IsInternationTeam = true;
                team.IsJuniorTeam = false;
            }
        }

        /// <summary>
        /// Skaters and goalies must be from the country, uninjured and inside the age cutoff; with
        /// notOnRoster set, they must also be off any roster. Rookies are matched only on country
        /// and age.
        /// </summary>
        private static List<List<Player>> GenerateTeamFromCountry(Country country, DateTime? ageCutoff, int teamId, int baseOvr, int age, bool notOnRoster)
        {
            List<Player> players = new List<Player>();
            //Getting all players from country
            foreach (var skater in League.SkaterList.Where(x => x.Country == country && x.Injuries.Count == 0 && (ageCutoff == null ? true : x.Birthday >= ageCutoff)))
            {
                if (notOnRoster)
                {
                    if (!skater.OnRoster)
                    {
                        players.Add(skater);
                    }
                }
                else
                {
                    players.Add(skater);
                }
            }
            foreach (var goalie in League.GoalieList.Where(x => x.Country == country && x.Injuries.Count == 0 && (ageCutoff == null ? true : x.Birthday >= ageCutoff)))
            {
                if (notOnRoster)
                {
                    if (!goalie.OnRoster)
                    {
                        players.Add(goalie);
                    }
                }
                else
                {
                    players.Add(goalie);
                }
            }
            foreach (var rookie in League.RookieList.Where(x => x.Country == country && (ageCutoff == null ? true : x.Birthday >= ageCutoff)))
            {
                players.Add(rookie);
            }
            //Choosing best 2 goalie, 6 def, 12 fws

            players = players.OrderByDescending(x => x.Overall).ToList();
            List<Player> goalieList = new List<Player>();
            List<Player> defList = new List<Player>();
            List<Player> fwList = new List<Player>();

            goalieList.AddRange(players.Where(x => x.Position == Position.G).Take(2));
            defList.AddRange(players.Where(x => x.Position == Position.D).Take(6));
            // Any position other than D or G counts as a forward.
            fwList.AddRange(players.Where(x => x.Position != Position.D && x.Position != Position.G).Take(12));

            // The counts are saved first because the lists grow inside the fill loops.
            var goalieCount = goalieList.Count;
            var defCount = defList.Count;
            var fwCount = fwList.Count;
            if (goalieCount < 2)
            {
                for (var i = 0; i < 2 - goalieCount; i++)
                {
                    // Generated players get the team id, a birth year of League.Year - age and
                    // minor potential, and are added to the league pool as well as to the team.
                    var goalie = League.GeneratePlayer(teamId, Position.G, PlayerType.HYB, country, baseOvr, 8, Potential.Minor, League.Year - age);
                    League.GoalieList.Add((Goalie)goalie);
                    goalieList.Add(goalie);
                }
            }
            if (defCount < 6)
            {
                for (var i = 0; i < 6 - defCount; i++)
                {
                    var def = League.GeneratePlayer(teamId, Position.D, PlayerType.TWD, country, baseOvr, 8, Potential.Minor, League.Year - age);
                    League.SkaterList.Add((Skater)def);
                    defList.Add(def);
                }
            }
            if (fwCount < 12)
            {
                for (var i = 0; i < 12 - fwCount; i++)
                {
                    // Missing forwards are always generated as centers.
                    var fw = League.GeneratePlayer(teamId, Position.C, PlayerType.TWF, country, baseOvr, 8, Potential.Minor, League.Year - age);
                    League.SkaterList.Add((Skater)fw);
                    fwList.Add(fw);
                }
            }

            // The order is forwards, defensemen, goalies, and both Generate methods rely on these
            // indexes.
            return (new List<List<Player>> { fwList, defList, goalieList });
        }
    }
}
