/*
 * Holds one history entry and formats it into Print as soon as it is constructed. Each constructor
 * fills only the fields its transaction kind uses and then calls GetString. GetString picks a
 * format by Transaction: trades and signings look up teams in League.TeamList, awards use the
 * trophy name when one is given, and other kinds use Text.
 */
using Hockey_Legacy_2.Trophies;
using Hockey_Legacy_2.Enumerable;
using System;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
    [Serializable]
    public class History
    {
        public HistoryTransaction Transaction { get; set; }
        public int TeamOne { get; set; }
        public int TeamTwo { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// Contract and Trophy are private and only feed GetString.
        /// </summary>
        Contract Contract { get; set; }
        public string Print { get; set; }
        Trophy Trophy { get; set; }
        public string Text { get; set; }


        /// <summary>
        /// TeamOne is the destination and TeamTwo the origin, because a trade prints "from TeamTwo
        /// to TeamOne".
        /// </summary>
        public History(HistoryTransaction t, int t1, int t2, DateTime date)
        {
            Transaction = t;
            TeamOne = t1;
            TeamTwo = t2;
            Date = date;

            GetString();
        }

        public History(HistoryTransaction t, int t1, DateTime date)
        {
            Transaction = t;
            TeamOne = t1;
            Date = date;

            GetString();
        }

        public History(HistoryTransaction t, DateTime date, string text)
        {
            Transaction = t;
            Date = date;
            Text = text;

            GetString();
        }

        public History(HistoryTransaction t, string text)
        {
            Transaction = t;
            Text = text;

            GetString();
        }

        public History(HistoryTransaction t, int t1, DateTime date, Contract c)
        {
            Transaction = t;
            TeamOne = t1;
            Date = date;
            Contract = c;

            GetString();
        }

        public History(HistoryTransaction t, DateTime date, Trophy tr)
        {
            Transaction = t;
            Date = date;
            Trophy = tr;

            GetString();
        }

        public string GetCity(int id)
        {
            // First throws when no team has the ID, so both team IDs of a trade must be present in
            // League.TeamList.
            return League.TeamList.Where(x => x.ID == id).First().City;
        }

        public void GetString()
        {
            // Injury and WorldJuniors entries print Text unchanged, with no date prefix.
            if (Transaction == HistoryTransaction.Injury || Transaction == HistoryTransaction.WorldJuniors)
            {
                Print = Text;
            }
            else if (Transaction == HistoryTransaction.Trade)
            {
                Print = Date.ToShortDateString() + " - Traded from " + GetCity(TeamTwo) + " to " + GetCity(TeamOne);
            }
            else if (Transaction == HistoryTransaction.Sign)
            {
                // A Sign entry needs Contract set, which only the Contract constructor does. A
                // contract whose TeamID is below League.UNSIGNED_RFA_TEAM_ID names the team's
                // ShortCity; other contracts print only the contract text.
                if (Contract.TeamID < League.UNSIGNED_RFA_TEAM_ID)
                {
                    Print = Date.ToShortDateString() + " - with " + League.TeamList.Where(x => x.ID == Contract.TeamID).First().ShortCity + " for " + Contract.ToString();
                }
                else
                {
                    Print = Date.ToShortDateString() + " - for " + Contract.ToString();
                }
            }
            else if (Transaction == HistoryTransaction.Buyout)
            {
                Print = Date.ToShortDateString() + " - " + Text;
            }
            else
            {
                if (Transaction == HistoryTransaction.Award)
                {
                    // An award entry built with the text constructors has no Trophy and falls back
                    // to Text.
                    if (Trophy == null)
                    {
                        Print = Date.ToShortDateString() + " - " + Text;
                    }
                    else
                    {
                        Print = Date.ToShortDateString() + " - " + Trophy.Name;
                    }
                }
                else
                {
                    // Any other transaction kind prints Text alone, so it is null when Text was
                    // never set.
                    Print = Text;
                }
            }
        }
    }
}
