using System.Collections.Generic;
using Hockey_Legacy_2.Model;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Xamarin.Forms;

namespace LANTALIO.View
{
    /// <summary>
    /// State of the live game page; the views come from PlayByPlay.xaml.
    /// </summary>
    public partial class PlayByPlay : HLMPage
    {
        private Game Game { get; set; }
        private FromPage FromPage { get; set; }
        /// <summary>
        /// The playoff series this game belongs to; null outside the playoffs.
        /// </summary>
        private Serie Serie { get; set; }

        /// <summary>
        /// 0 box score, 1 play by play, 2 stats.
        /// </summary>
        private int ActiveTab { get; set; }
        private int PlayByPlayActivePeriod { get; set; }
        private int Period { get; set; }
        /// <summary>
        /// Seconds left in regulation, counting down from 3600.
        /// </summary>
        private int Time { get; set; }
        /// <summary>
        /// Game seconds simulated per tick: 15, 30, 60, 120 or 240.
        /// </summary>
        private int SimSpeed { get; set; }

        private bool Simming { get; set; }
        private bool GameOver { get; set; }
        private bool GameExited { get; set; }
        private bool OtVisible { get; set; }
        private bool WasAlreadySimmed { get; set; }
        /// <summary>
        /// Set once SIM has run the game to its end.
        /// </summary>
        private bool SimmedClicked { get; set; }

        private List<GameEvent> GameEvents { get; set; }
        private List<Frame> StackGoalList { get; set; }
        private List<StackLayout> StackPlayByPlayList { get; set; }
        private List<Player> SkatersHome { get; set; }
        private List<Player> SkatersAway { get; set; }
        private List<Label[]> StatsHomeList { get; set; }
        private List<Label[]> StatsAwayList { get; set; }
        private List<CustomLabel> TeamStatsNameLabels { get; set; }
    }
}
