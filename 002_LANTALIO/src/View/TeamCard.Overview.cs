/*
 * Shows one team's profile. The constructor stores the team, builds the views and fills each
 * section in turn from that team, then sets up game-controller navigation. Team is assigned before
 * anything else because every section method reads it, and SetColors and SetText read it as well.
 * The history table starts with Full at its default of false, so it first shows only the last ten
 * seasons. The controller can scroll the page and move between the two "view more" labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Trophies;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Xamarin.Forms;

namespace LANTALIO.View
{
    /// <summary>
    /// Team profile: information, ratings, awards, first lines, draft picks, coaches and season
    /// history. The views are built by InitializeComponent in TeamCard.Layout.cs.
    /// </summary>
    public partial class TeamCard : HLMPage
    {
        private Team Team { get; set; }
        /// <summary>
        /// False shows the last ten seasons of history, true every season.
        /// </summary>
        private bool Full { get; set; }

        public TeamCard(Team team) : base(true)
        {
            Team = team;

            InitializeComponent();
            Render();

            SetInformation();
            SetRating();
            SetAwards();
            SetLineup();
            SetDraftPicks();
            SetCoaches();
            // Nothing sets Full before this call, so it passes false here.
            SetStats(Full);

            SetGameController();
        }

        private void SetGameController()
        {
            // The navigation array scrolls sv to keep the selected control in view. The left
            // thumbstick's vertical axis scrolls the page directly.
            GameControllerArray.ScrollView = sv;
            LeftThumbStick = (x, y) => LayoutFactory.ScrollViewScroll(sv, xLayout, y);
            // There are two rows with one label each: the lineup link comes first, then the
            // history link. SetActive(0, 0) then selects the lineup link.
            GameControllerArray.AddRow(new List<IGameController>() { lblViewMoreLineup });
            GameControllerArray.AddRow(new List<IGameController>() { lblViewMore });
            GameControllerArray.SetActive(0, 0);
        }

        private void SetInformation()
        {
            lblName.Text = Team.CityName;
            lblDescription.Text = Team.Stats.Fiche;

            // The cap bar only means something for a major team in a league with a salary cap.
            if (!Team.IsMinor && League.GameConfig.SalaryCap)
            {
                percentCap.StartText = "Cap space";
                percentCap.EndText = Conv.ToString(Team.CapSpace);
                // The float cast makes the division fractional. For example, a spend of 60 against
                // a cap of 80 gives 75. A spend of 90 against 80 gives 112.5, which
                // Convert.ToInt32 rounds to 112 (ties go to even), and the clamp then caps it at
                // 100.
                percentCap.SetProgress(Math.Max(0, Math.Min(100, Convert.ToInt32((float)Team.CapSpend / Team.SalaryCap * 100))));
            }
            else
            {
                percentCap.IsVisible = false;
            }
        }

        /// <summary>
        /// Ratings are stored as 0 to 100 and the ring takes a fraction.
        /// </summary>
        private void SetRating()
        {
            // For example, an offense rating of 82 fills 0.82 of the ring and shows "82".
            Offense.Percent = Team.Offense / 100f;
            Defense.Percent = Team.Defense / 100f;
            Goaltending.Percent = Team.Goaltending / 100f;
            Offense.Number = Team.Offense.ToString();
            Defense.Number = Team.Defense.ToString();
            Goaltending.Number = Team.Goaltending.ToString();
        }

        private void SetAwards()
        {
            // Trophies are matched on ShortDesc and counted, so each season's win of the same
            // trophy adds one.
            lblLegacy.Text = Team.TrophyList.Count(x => x.ShortDesc == TrophyManagement.LC.ShortDesc).ToString();
            descLegacy.Text = TrophyManagement.LC.Name;
            lblPreseident.Text = Team.TrophyList.Count(x => x.ShortDesc == TrophyManagement.P.ShortDesc).ToString();
            descPresident.Text = TrophyManagement.P.Name;
            // East and west section titles are added together into one count.
            lblSection.Text = Team.TrophyList.Count(x => x.ShortDesc == TrophyManagement.ESC.ShortDesc || x.ShortDesc == TrophyManagement.WSC.ShortDesc).ToString();
            descSection.Text = "Section Champion";
        }

        /// <summary>
        /// Shows the first forward line, the first defense pair and the starting goalie.
        /// </summary>
        private void SetLineup()
        {
            LW.SetPlayer(Team.LineUp.GetOffenseLine(1)[0]);
            C.SetPlayer(Team.LineUp.GetOffenseLine(1)[1]);
            RW.SetPlayer(Team.LineUp.GetOffenseLine(1)[2]);
            LD.SetPlayer(Team.LineUp.GetDefensePair(1)[0]);
            RD.SetPlayer(Team.LineUp.GetDefensePair(1)[1]);
            G.SetPlayer(Team.LineUp.GetGoalie(1));
        }

        public override void SetColors()
        {
            sv.BackgroundColor = Theme.ContentColor;
            xLayout.BackgroundColor = Theme.ContentColor;
            // The top row is painted in the team's primary colour, not the theme.
            stkRow.BackgroundColor = Controller.GetPrimaryColor(Team);

            foreach (var frame in new Frame[] { frameInfo, frameRating, frameAwards, frameLineup, frameDraftPicks, frameCoaches, frameStats })
            {
                frame.BackgroundColor = Theme.ItemColor;
                frame.BorderColor = Theme.SeparatorColor;
            }
            foreach (var label in new Label[] { lblName, lblRating, lblAwards, lblLineup, lblLegacy, lblPreseident, lblSection })
            {
                label.TextColor = Theme.MainTextColor;
            }
            foreach (var label in new Label[] { lblDescription, descLegacy, descPresident, descSection })
            {
                label.TextColor = Theme.LightTextColor;
            }

            // The section headers take the team colour, with a readable text colour on top.
            Color header = Controller.GetPrimaryColor(Team);
            stkDraftPicksHeader.BackgroundColor = header;
            stkCoachesHeader.BackgroundColor = header;
            stkStatsHeader.BackgroundColor = header;
            lblDraftPicksHeader.TextColor = Controller.GetTextColor(header);
            lblCoachesHeader.TextColor = Controller.GetTextColor(header);
            lblStatsHeader.TextColor = Controller.GetTextColor(header);

            // The link colour is worked out from both the team and the item background, so it
            // stays visible on the card.
            lblViewMore.TextColor = Controller.PrimaryColorFromBackground(Team, Theme.ItemColor);
            lblViewMoreLineup.TextColor = Controller.PrimaryColorFromBackground(Team, Theme.ItemColor);
            percentCap.InsideColor = Controller.GetPrimaryColor(Team);
        }

        public override void SetText()
        {
            // The page title is the team's city name, and it is also passed to the controller's
            // title bar.
            Title = Team.CityName;
            Controller.SetTitle(Title);
        }
    }
}
