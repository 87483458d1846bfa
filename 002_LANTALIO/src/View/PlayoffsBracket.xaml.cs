/*
 * Builds the playoff bracket for the major or minor league, with one PlayoffsCard per series
 * placed in the column of its round (up to four rounds). The game-controller items of each card
 * become one controller row. Rows are added round by round, so moving down walks through every
 * series of round one before it reaches round two. If the playoffs are not active, the first
 * column shows a placeholder and no controller rows are added. The left thumbstick scrolls the
 * bracket sideways when |x| is at least 0.5, and otherwise scrolls the page vertically.
 */
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Model;
using HLMCore.Model;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    /// <summary>
    /// The whole playoff tree, one column per round; rounds not reached yet stay empty.
    /// viewMode is the seeding shown next to each team: 0 league rank, 1 division seed.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayoffsBracket : HLMPage
    {
        private bool Major { get; set; }
        private int ViewMode { get; set; }

        public PlayoffsBracket(bool major, int viewMode) : base(true)
        {
            Major = major;
            ViewMode = viewMode;

            InitializeComponent();
            Render();
            Constructor();
        }

        private void Constructor()
        {
            var p = Major ? League.MajorPlayoffs : League.MinorPlayoffs;
            // The minor league seeds from the division standings, as the playoffs page does.
            var standings = Major ? League.GetLeagueStanding() : League.Standings(League.MinorTeamList, Hockey_Legacy_2.Enumerable.StandingType.Division);

            // Clears existing rows first, so rows from an earlier build are not kept alongside the
            // new ones.
            GameControllerArray.ClearRows();
            GameControllerArray.ScrollView = sv;
            LeftThumbStick = (x, y) =>
            {
                // Horizontal movement takes priority. For example, x = 0.3 and y = -0.8 scrolls
                // vertically, while x = -0.6 scrolls sideways and y is ignored.
                if (System.Math.Abs(x) >= 0.5f) LayoutFactory.ScrollViewScrollX(svBracket, xLayout, x);
                else LayoutFactory.ScrollViewScroll(sv, xLayout, y);
            };

            // Round r is placed in columns[r - 1].
            StackLayout[] columns = new StackLayout[] { roundOne, roundTwo, roundThree, roundFour };
            if (!p.IsActive())
            {
                // Only the first column gets the placeholder, and the other columns are left as
                // the XAML defines them.
                LayoutFactory.GetNothingYet(roundOne, "Nothing yet!");
                return;
            }
            for (int round = 1; round <= 4; round++)
            {
                // Each column is emptied before its cards are added, so a round with no series
                // ends up empty.
                columns[round - 1].Children.Clear();
                foreach (Serie series in p.GetRound(round))
                {
                    var card = new PlayoffsCard();
                    card.SetSerie(series, standings);
                    card.SetStandingMode(ViewMode, Major ? 1 : 2);
                    columns[round - 1].Children.Add(card);
                    GameControllerArray.AddRow(card.GetGameControllers());
                }
            }
            // Focus starts on the first row added, which is the first series of round one.
            GameControllerArray.SetActive(0, 0);
        }

        public override void SetColors()
        {
            sv.BackgroundColor = Theme.ContentColor;
            xLayout.BackgroundColor = Theme.ContentColor;
        }

        public override void SetText()
        {
            Title = "Bracket";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
        }

        public override void SetToolbar()
        {
        }
    }
}
