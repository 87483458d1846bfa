using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;

namespace Hockey_Legacy_2.Model
{
    [Serializable]
    public  class TradeItem
    {
        /// <summary>
        /// Fied Item - The Position
        /// </summary>
        public NeedSurplus Item { get; set; }
        /// <summary>
        /// Filed Player List
        /// </summary>
        public List<Player> Players { get; set; }
        /// <summary>
        /// Fied Team
        /// </summary>
        public Team Team { get; set; }
        /// <summary>
        /// Field Forbidden - Item Forbidden in Forbidden
        /// </summary>
        public List<TradeItem> Forbidden { get; set; }

        /// <summary>
        /// Default Constructor 
        /// </summary>
        /// <param name="ns"></param>
        /// <param name="t"></param>
        public TradeItem(NeedSurplus ns, Team t)
        {
            this.Item = ns;
            this.Team = t;
            // Update reads Item and Team, so both must be set before this call, and Team must not
            // be null.
            this.Update();
            this.Forbidden = new List<TradeItem>();
        }

        /// <summary>
        /// Update Players in Function Of Team Roster
        /// </summary>
        public void Update()
        {
            // The same list object is cleared and refilled instead of being replaced, so anything
            // holding a reference to Players sees the refreshed contents.
            if (this.Players == null)
            {
                this.Players = new List<Player>();
            }
            else
            {
                this.Players.Clear();
            }
            // Goalie needs are looked up only in GoalieList. Every other need is looked up in
            // SkaterList.
            if (this.Item != NeedSurplus.StartingGoalie && this.Item != NeedSurplus.BackupGoalie)
            {
                this.Players.AddRange(this.Team.SkaterList.Where(x => x.Correspondance == this.Item).ToList());
            }
            else
            {
                this.Players.AddRange(this.Team.GoalieList.Where(x => x.Correspondance == this.Item).ToList());
            }
        }
        /// <summary>
        /// Return If Current Item is a foward or a Defender
        /// </summary>
        /// <returns></returns>
        public bool IsFoward()
        {
            // This returns true only for the eight forward needs listed here. Every other value,
            // goalies included, gives false.
            return (this.Item == NeedSurplus.FirstLineCenter || 
                this.Item == NeedSurplus.FirstLineWinger
                || this.Item == NeedSurplus.FourthLine
                || this.Item == NeedSurplus.SecondLineCenter 
                || this.Item == NeedSurplus.SecondLineWinger 
                || this.Item == NeedSurplus.Top6Center 
                || this.Item == NeedSurplus.Top9Center
                || this.Item == NeedSurplus.Top9Winger);
        }
    }
}
