/*
 * Projects player development over simulated years on its own goalie and skater lists, filled
 * through SetGoalies and SetSkaters and advanced by SimYear. Each simulated year ages every
 * player, calls Progression and reassigns a team id. It then drops players aged 36 or more whose
 * Retire() returns true, and finally appends a new draft class whose IDs come from GetId. The year
 * counter starts from League.Year, and the size of the later draft rounds depends on
 * League.TeamList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;

namespace HLMCore.Model
{
    public class Sandbox
    {
        public List<Goalie> Goalies { get; set; }
        public List<Skater> Skaters { get; set; }
        public int Year { get; set; }

        public Sandbox()
        {
            Goalies = new List<Goalie>();
            Skaters = new List<Skater>();
            Year = League.Year;
        }

        /// <summary>
        /// Appends the objects returned by Copy() rather than the passed ones, so the yearly
        /// changes act on those objects. Calling it twice adds the players twice.
        /// </summary>
        public void SetGoalies(List<Goalie> goalies)
        {
            foreach(var x in goalies)
            {
                Goalies.Add((Goalie)x.Copy());
            }
        }

        public void SetSkaters(List<Skater> goalies)
        {
            foreach (var x in goalies)
            {
                Skaters.Add((Skater)x.Copy());
            }
        }

        /// <summary>
        /// The order matters: players are aged and progressed before the retirement age test, and
        /// rookies are added last, so they skip this year's progression.
        /// </summary>
        private void NewYear()
        {
            Year++;

            foreach (var goalie in Goalies)
            {
                // Moves the birth year back by one, which makes the player a year older; the month
                // and day are reset to January 1.
                goalie.Birthday = new DateTime(goalie.Birthday.Year - 1, 1, 1);
                goalie.Progression();
                // Players aged 27 or more with Overall 76 or less get team id 100 and all others
                // get 8. Age 30 with Overall 75 gives 100; age 30 with 80 gives 8.
                goalie.TeamID = (goalie.Age >= 27 && goalie.Overall <= 76) ? 100 : 8;
            }

            foreach (var skater in Skaters)
            {   
                skater.Birthday = new DateTime(skater.Birthday.Year - 1, 1, 1);
                skater.Progression();
                skater.TeamID = (skater.Age >= 27 && skater.Overall <= 76) ? 100 : 8;
            }

            Retirement();

            GenerateRookies();
        }

        public void Retirement()
        {
            List<Goalie> RetiredGoalies = new List<Goalie>();
            List<Skater> RetiredSkaters = new List<Skater>();

            // ToList takes a snapshot of the players aged 36 or more. Only those whose Retire()
            // returns true are collected, and removal waits until both loops finish.
            foreach (var skater in Skaters.Where(x => x.Age >= 36).ToList())
            {
                if(skater.Retire())
                {
                    RetiredSkaters.Add(skater);
                }
            }

            foreach (var goalie in Goalies.Where(x => x.Age >= 36).ToList())
            {
                if(goalie.Retire())
                {
                    RetiredGoalies.Add(goalie);
                }
            }

            foreach(var goalie in RetiredGoalies)
            {
                Goalies.Remove(goalie);
            }

            foreach (var skater in RetiredSkaters)
            {
                Skaters.Remove(skater);
            }
        }

        /// <summary>
        /// A count of zero or less simulates no year.
        /// </summary>
        public void SimYear(int count)
        {
            for (int i = 0; i < count; i++)
                NewYear();
        }

        public void GenerateRookies()
        {
            var year = League.Year;
            List<Player> rookies = new List<Player>();
            List<Rookie> rookieList = new List<Rookie>();

            // rookieList starts empty, so every Count here is 0 and each class gets its full
            // quota. With 32 teams that is 1+2+2+5+10+10 = 30, plus 5 x 32 = 160 for R2 to R6 and
            // 64 for R7, giving 254 rookies.
            if (rookieList.Count(x => x.DraftClass == DraftClass.TOP1) == 0)
                rookies.Add(RookieFactory.GetRookie(DraftClass.TOP1, year));

            for (int i = 0; i < 2-rookieList.Count(x => x.DraftClass == DraftClass.TOP3); i++)
            {
                rookies.Add(RookieFactory.GetRookie(DraftClass.TOP3, year));

            }

            for (int i = 0; i < 2 - rookieList.Count(x => x.DraftClass == DraftClass.TOP5); i++)
            {
                rookies.Add(RookieFactory.GetRookie(DraftClass.TOP5, year));

            }

            for (int i = 0; i < 5-rookieList.Count(x => x.DraftClass == DraftClass.TOP10); i++)
            {
                rookies.Add(RookieFactory.GetRookie(DraftClass.TOP10, year));

            }

            for (int i = 0; i < 10-rookieList.Count(x => x.DraftClass == DraftClass.TOP20); i++)
            {
                rookies.Add(RookieFactory.GetRookie(DraftClass.TOP20, year));

            }

            for (int i = 0; i < 10-rookieList.Count(x => x.DraftClass == DraftClass.R1); i++)
            {
                rookies.Add(RookieFactory.GetRookie(DraftClass.R1, year));

            }

            for (int i = 0; i < League.TeamList.Count-rookieList.Count(x => x.DraftClass == DraftClass.R2); i++)
            {
                rookies.Add(RookieFactory.GetRookie(DraftClass.R2, year));

            }

            for (int i = 0; i < League.TeamList.Count-rookieList.Count(x => x.DraftClass == DraftClass.R3); i++)
            {
                rookies.Add(RookieFactory.GetRookie(DraftClass.R3, year));
            }

            for (int i = 0; i < League.TeamList.Count-rookieList.Count(x => x.DraftClass == DraftClass.R4); i++)
            {
                rookies.Add(RookieFactory.GetRookie(DraftClass.R4, year));
            }

            for (int i = 0; i < League.TeamList.Count-rookieList.Count(x => x.DraftClass == DraftClass.R5); i++)
            {
                rookies.Add(RookieFactory.GetRookie(DraftClass.R5, year));

            }

            for (int i = 0; i < League.TeamList.Count-rookieList.Count(x => x.DraftClass == DraftClass.R6); i++)
            {
                rookies.Add(RookieFactory.GetRookie(DraftClass.R6, year));

            }

            for (int i = 0; i < League.TeamList.Count * 2 - rookieList.Count(x => x.DraftClass == DraftClass.R7); i++)
            {
                rookies.Add(RookieFactory.GetRookie(DraftClass.R7, year));
            }

            foreach (Rookie r in rookies)
            {
                // GetId rises with each rookie because the previous one is already in a list when
                // the next id is computed.
                var player = r.ToPlayer(GetId(), new int[3], false);
                if (r.Position == Position.G)
                {
                    Goalies.Add((Goalie)player);
                }
                else
                {
                    Skaters.Add((Skater)player);
                }
            }
        }

        /// <summary>
        /// Adds the highest goalie ID and the highest skater ID, plus one, taking an empty list's
        /// maximum as 0. Maxima 40 and 120 give 161; once that skater is added, the next call gives
        /// 40 + 161 + 1 = 202. With non-negative IDs the result exceeds every existing ID.
        /// </summary>
        private int GetId()
        {
            return (Goalies.Count == 0 ? 0 : Goalies.Max(x => x.ID)) +
                (Skaters.Count == 0 ? 0 : Skaters.Max(x => x.ID)) +
                1;
        }
    }
}
