/*
 * Keeps a single, static, in-memory league news feed and builds its entries from game events:
 * buyouts, coach changes, jersey retirements, free-agent signings, serious injuries and trades.
 * Each Add method checks League.GameConfig.EnableNews, trims the oldest entries from the front of
 * the shared New list, and formats a sentence from the team and person. It then sets Popular by a
 * rating or role threshold and appends a NewsItem stamped with League.Today.Date. GetSaveNews and
 * LoadNews run Save or Load on every item around persistence, and Clear empties the feed.
 */
using System.Collections.Generic;

using Hockey_Legacy_2.Enumerable;

namespace Hockey_Legacy_2.Model
{
    public class News
    {
        /// <summary>
        /// Cap on stored items. Trimming removes from index 0, the oldest end, because new items
        /// are always appended at the end.
        /// </summary>
        private const int MAX_NEWS = 200;
        /// <summary>
        /// Shared feed used by every static method. LoadNews replaces this list object itself, so a
        /// reference taken earlier from GetNews stops tracking the feed after a load.
        /// </summary>
        public static List<NewsItem> New = new List<NewsItem>();
        private News n = new News();

        private News()
        {

        }

        public static List<NewsItem> GetNews()
        {
            return New;
        }

        /// <summary>
        /// Calls Save on each item and then returns the live list rather than a copy, so the caller
        /// holds the same objects the feed keeps adding to.
        /// </summary>
        public static List<NewsItem> GetSaveNews()
        {
            foreach(NewsItem n in New)
            {
                n.Save();
            }

            return New;
        }

        public static void LoadNews(List<NewsItem> list)
        {
            // Adopts the given list as the feed, then runs Load on each item. A list longer than
            // MAX_NEWS is kept whole until the next Add trims it.
            New = list;
            foreach (NewsItem n in New)
            {
                n.Load();
            }
        }

        public static void AddBuyout(Team t, Player p)
        {
            if (League.GameConfig.EnableNews)
            {
                // With Count at 200 the removed range is empty. With Count 205, which only a
                // larger list from LoadNews can give, the first 5 are removed, leaving 200 before
                // the new item is appended.
                if (New.Count >= MAX_NEWS)
                {
                    New.RemoveRange(0, New.Count - MAX_NEWS);
                }

                NewsItem ni = new NewsItem(NewsType.Contract, t, League.Today.Date, t.CityName + " has bought out " + p.FirstName + " " + p.LastName, p.ID);
                New.Add(ni);
            }
        }

        public static void AddCoachFiring(Team t, HLMCore.Model.Coach c)
        {
            if (League.GameConfig.EnableNews)
            {
                if (New.Count >= MAX_NEWS)
                {
                    New.RemoveRange(0, New.Count - MAX_NEWS);
                }

                // Any role other than the two checked below, including MajorHeadCoach, keeps the
                // head coach wording.
                string rl = "head coach";
                if (c.EmployedRole == HLMCore.Model.CoachingRole.MajorAssistantCoach)
                {
                    rl = "assistant coach";
                }
                else if (c.EmployedRole == HLMCore.Model.CoachingRole.MinorHeadCoach)
                {
                    rl = "minor head coach";
                }

                NewsItem ni = new NewsItem(NewsType.Staff, t, League.Today.Date, t.CityName + " have fired their " + rl + " " + c.FullName, c.Id);
                // Only the firing of the main head coach is flagged popular.
                ni.Popular = c.EmployedRole == HLMCore.Model.CoachingRole.MajorHeadCoach;
                New.Add(ni);
            }
        }

        public static void AddCoachHiring(Team t, HLMCore.Model.Coach c)
        {
            if (League.GameConfig.EnableNews)
            {
                if (New.Count >= MAX_NEWS)
                {
                    New.RemoveRange(0, New.Count - MAX_NEWS);
                }

                string rl = "head coach";
                if (c.EmployedRole == HLMCore.Model.CoachingRole.MajorAssistantCoach)
                {
                    rl = "assistant coach";
                }
                else if (c.EmployedRole == HLMCore.Model.CoachingRole.MinorHeadCoach)
                {
                    rl = "minor head coach";
                }

                NewsItem ni = new NewsItem(NewsType.Staff, t, League.Today.Date, t.CityName + " have hired " + c.FullName + " has their new " + rl, c.Id);
                ni.Popular = c.EmployedRole == HLMCore.Model.CoachingRole.MajorHeadCoach;
                New.Add(ni);
            }
        }

        public static void AddRetirement(Team t, HLMCore.Model.RetiredNumber r)
        {
            if(League.GameConfig.EnableNews)
            {
                if (New.Count >= MAX_NEWS)
                {
                    New.RemoveRange(0, New.Count - MAX_NEWS);
                }

                // The item is keyed by the team ID rather than the player, and the player's name
                // is looked up through League.GetPlayer with the flag set to true.
                NewsItem ni = new NewsItem(NewsType.Retirement, t, League.Today.Date, t.CityName + " retire " + League.GetPlayer(r.PlayerId, true).FullName + " No. " + r.Number.ToString() + " jersey", t.ID);
                ni.Popular = true;

                New.Add(ni);
            }
        }

        public static void AddFA(Team t, Player p, Contract c)
        {
            // The signing history, team change, contract flag and message to League.Emails are
            // recorded even when news is disabled. Only the feed entry depends on EnableNews.
            p.AddHistory(HistoryTransaction.Sign, p.TeamID, League.Today.Date, c);
            p.ChangedTeam();
            p.SetHadContract();
            League.Emails.Add(new HLMCore.Model.Message(p, t, League.Today.Date));

            if (League.GameConfig.EnableNews)
            {
                if (New.Count > MAX_NEWS)
                {
                    New.RemoveRange(0, New.Count - MAX_NEWS);
                }

                NewsItem ni = new NewsItem(NewsType.Contract, t, League.Today.Date, GetContractMessage(t, p, c), p.ID);
                // Signings of players rated 86 or higher are popular.
                ni.Popular = (p.Overall >= 86);
                New.Add(ni);
            }
        }

        private static string GetContractMessage(Team t, Player p, Contract c)
        {
            string s = "";
            // Next(0,2) yields 0 or 1, so each wording is chosen about half the time.
            if(League.Generator.Next(0,2) == 0)
            {
                s = t.CityName + " has signed " + p.GetPositionString() + " " + p.ShortFirstName + p.LastName + " (" + p.Overall + ") for " + c.ToString();
            }
            else
            {
                s = t.CityName + " agree to terms with " + p.GetPositionString() + " " + p.ShortFirstName + p.LastName + " (" + p.Overall + ") on a " + c.ToString() + " contract";
            }
            return s;
        }

        public static void AddInformation(string s)
        {
        }

        public static void AddInjury(Player p, HLMCore.Model.Injury i)
        {
            if (League.GameConfig.EnableNews)
            {
                // An item is made only when all three hold: High gravity, at least 30 days of
                // recovery and an overall of 88 or more. For example, a 90-rated player out 20
                // days produces no item.
                if (i.Gravity == Motivation.High)
                {
                    if (i.Recovery >= 30)
                    {
                        if (p.Overall >= 88)
                        {
                            if (New.Count > MAX_NEWS)
                            {
                                New.RemoveRange(0, New.Count - MAX_NEWS);
                            }

                            // The team comes from p.GetTeam() because no team is passed in.
                            NewsItem ni = new NewsItem(NewsType.Injury, p.GetTeam(), League.Today.Date, p.ShortFirstName + p.LastName + " " + i.Description + " and is expected to miss " + i.Recovery + " days.", p.ID);
                            ni.Popular = true;
                            New.Add(ni);
                        }
                    }
                }
            }
        }

        public static void AddTrade(Team t1, Team t2, List<Player> t1p, List<Player> t2p, List<Pick> t1pi, List<Pick> t2pi, int id)
        {
            string sp1 = "";
            string sp2 = "";
            string spi1 = "";
            string spi2 = "";
            bool pop = false;
            // Pick text gets a leading comma only when the same side also sends players, so it
            // reads after their names. For example, players [A] and picks [P1, P2] give sp1 "A"
            // and spi1 ", P1, P2"; with no players, spi1 is just "P1, P2".
            for (var i = 0; i < t1pi.Count; i++)
            {
                if (i == 0 && t1p.Count > 0)
                {
                    spi1 += ", ";
                }
                spi1 += t1pi[i].ToString();
                if (i < t1pi.Count - 1)
                {
                    spi1 += ", ";
                }
            }

            for (var i = 0; i < t2pi.Count; i++)
            {
                if (i == 0 && t2p.Count > 0)
                {
                    spi2 += ", ";
                }
                spi2 += t2pi[i].ToString();
                if (i < t2pi.Count - 1)
                {
                    spi2 += ", ";
                }
            }


            // Each traded player gets a Trade history entry with the receiving team first and the
            // sending team second, whether or not news is enabled. pop becomes true once any
            // player on either side is rated 86 or more.
            for (var i = 0; i < t1p.Count; i++)
            {
                pop = pop || t1p[i].Overall >= 86;
                t1p[i].AddHistory(HistoryTransaction.Trade, t2.ID, t1.ID, League.Today.Date);
                sp1 += t1p[i].GetPositionString() + " " + t1p[i].ShortFirstName + t1p[i].LastName + " (" + t1p[i].Overall + ")";
                if (i < t1p.Count - 1)
                {
                    sp1 += ", ";
                }
            }
            for (var i = 0; i < t2p.Count; i++)
            {
                pop = pop || t2p[i].Overall >= 86;
                t2p[i].AddHistory(HistoryTransaction.Trade, t1.ID, t2.ID, League.Today.Date);
                sp2 += t2p[i].GetPositionString() + " " + t2p[i].ShortFirstName + t2p[i].LastName + " (" + t2p[i].Overall + ")";
                if (i < t2p.Count - 1)
                {
                    sp2 += ", ";
                }
            }

            if (New.Count > MAX_NEWS)
            {
                New.RemoveAt(0);
            }

            if (League.GameConfig.EnableNews)
            {
                if (New.Count > MAX_NEWS)
                {
                    New.RemoveRange(0, New.Count - MAX_NEWS);
                }

                // Uses City rather than CityName. The item is filed under t1 and carries the
                // caller's id.
                NewsItem ni = new NewsItem(NewsType.Trade, t1, League.Today.Date, t1.City + " trades " + sp1 + spi1 + " to " + t2.City + " for " + sp2 + spi2, id);
                ni.Popular = pop;
                New.Add(ni);
            }
        }

        public static void Clear()
        {
            // Clears the current list object in place, so references obtained from GetNews see it
            // empty too.
            New.Clear();
        }
    }
}
