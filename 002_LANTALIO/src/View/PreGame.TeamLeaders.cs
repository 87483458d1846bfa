/*
 * Fills a pre-game matchup page for one game between two teams. It applies theme colours to the
 * team records and team leaders panels, sets the page title, and shows team logos. SetTeamLeaders
 * reads Game.Home, Game.Away, Game.StatType and Game.LeagueId, and ranks each team's SkaterList by
 * this-year stats. It finds one leader per side in goals, assists, points and plus-minus, shows
 * each leader's short name in a clickable label, and puts both sides' values in one label per
 * stat. SetGestures and SetToolbar do nothing.
 */
using Hockey_Legacy_2.Model;
using System.Linq;
using Xamarin.Forms;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using Xamarin.Forms.Xaml;
using LANTALIO.Visual;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreGame : HLMPage
    {
        /// <summary>
        /// Styles and fills the team leaders panel; the theme colours for its row labels are
        /// applied here rather than in SetColors.
        /// </summary>
        void SetTeamLeaders()
        {
            stkTeamLeaders.BackgroundColor = Theme.ItemColor;

            lblHomeLeaderAssists.TextColor = Theme.MainTextColor;
            lblHomeLeaderGoals.TextColor = Theme.MainTextColor;
            lblHomeLeaderPlusMinus.TextColor = Theme.MainTextColor;
            lblHomeLeaderPoints.TextColor = Theme.MainTextColor;

            lblAwayLeaderAssists.TextColor = Theme.MainTextColor;
            lblAwayLeaderGoals.TextColor = Theme.MainTextColor;
            lblAwayLeaderPlusMinus.TextColor = Theme.MainTextColor;
            lblAwayLeaderPoints.TextColor = Theme.MainTextColor;

            lblDescLeaderGoals.TextColor = Theme.LightTextColor;
            lblDescLeaderAssists.TextColor = Theme.LightTextColor;
            lblDescLeaderPlusMinus.TextColor = Theme.LightTextColor;
            lblDescLeaderPoints.TextColor = Theme.LightTextColor;

            lblLeaderAssists.TextColor = Theme.MainTextColor;
            lblLeaderGoals.TextColor = Theme.MainTextColor;
            lblLeaderPlusMinus.TextColor = Theme.MainTextColor;
            lblLeaderPoints.TextColor = Theme.MainTextColor;


            // Slots 0 to 3 hold the goal, assist, point and plus-minus leaders; the away array and
            // the combined value labels below use the same slot order.
            var leadersHome = new Player[4];
            var home = Game.Home;
            // When a team is flagged IsMinor, its leaders are picked from the team that
            // GetAffiliate returns instead.
            if (home.IsMinor)
                home = Game.Home.GetAffiliate();

            var away = Game.Away;
            if (away.IsMinor)
                away = Game.Away.GetAffiliate();

            // OrderByDescending is a stable sort, so on a tie the skater earlier in SkaterList
            // wins; First throws InvalidOperationException on an empty list, so each team needs at
            // least one skater.
            leadersHome[0] = home.SkaterList.OrderByDescending(x => x.GetThisYearStats(Game.StatType, Game.LeagueId).Goal).First();
            leadersHome[1] = home.SkaterList.OrderByDescending(x => x.GetThisYearStats(Game.StatType, Game.LeagueId).Assist).First();
            leadersHome[2] = home.SkaterList.OrderByDescending(x => x.GetThisYearStats(Game.StatType, Game.LeagueId).Point).First();
            leadersHome[3] = home.SkaterList.OrderByDescending(x => x.GetThisYearStats(Game.StatType, Game.LeagueId).PlusMinus).First();
            lblHomeLeaderGoals.Text = leadersHome[0].ShortName;
            // The lambda captures the array rather than the player, so a click opens whichever
            // player is in that slot when it fires; the slots are not reassigned after this point.
            lblHomeLeaderGoals.OnClick = () => Controller.Push(new PlayerCard(leadersHome[0], true));
            lblHomeLeaderAssists.Text = leadersHome[1].ShortName;
            lblHomeLeaderAssists.OnClick = () => Controller.Push(new PlayerCard(leadersHome[1], true));
            lblHomeLeaderPoints.Text = leadersHome[2].ShortName;
            lblHomeLeaderPoints.OnClick = () => Controller.Push(new PlayerCard(leadersHome[2], true));
            lblHomeLeaderPlusMinus.Text = leadersHome[3].ShortName;
            lblHomeLeaderPlusMinus.OnClick = () => Controller.Push(new PlayerCard(leadersHome[3], true));
            // Every home leader row shows the same medium-size logo, taken from Game.Home.
            imgHomeLeaderGoals.Source = Controller.GetTeamLogo(Game.Home, ImageSize.Medium);
            imgHomeLeaderAssists.Source = Controller.GetTeamLogo(Game.Home, ImageSize.Medium);
            imgHomeLeaderPoints.Source = Controller.GetTeamLogo(Game.Home, ImageSize.Medium);
            imgHomeLeaderPlusMinus.Source = Controller.GetTeamLogo(Game.Home, ImageSize.Medium);

            var leadersAway = new Player[4];
            // Ranked the same way as the home side, so ties again go to the skater earlier in the
            // away SkaterList.
            leadersAway[0] = away.SkaterList.OrderByDescending(x => x.GetThisYearStats(Game.StatType, Game.LeagueId).Goal).First();
            leadersAway[1] = away.SkaterList.OrderByDescending(x => x.GetThisYearStats(Game.StatType, Game.LeagueId).Assist).First();
            leadersAway[2] = away.SkaterList.OrderByDescending(x => x.GetThisYearStats(Game.StatType, Game.LeagueId).Point).First();
            leadersAway[3] = away.SkaterList.OrderByDescending(x => x.GetThisYearStats(Game.StatType, Game.LeagueId).PlusMinus).First();
            lblAwayLeaderGoals.Text = leadersAway[0].ShortName;
            lblAwayLeaderGoals.OnClick = () => Controller.Push(new PlayerCard(leadersAway[0], true));
            lblAwayLeaderAssists.Text = leadersAway[1].ShortName;
            lblAwayLeaderAssists.OnClick = () => Controller.Push(new PlayerCard(leadersAway[1], true));
            lblAwayLeaderPoints.Text = leadersAway[2].ShortName;
            lblAwayLeaderPoints.OnClick = () => Controller.Push(new PlayerCard(leadersAway[2], true));
            lblAwayLeaderPlusMinus.Text = leadersAway[3].ShortName;
            lblAwayLeaderPlusMinus.OnClick = () => Controller.Push(new PlayerCard(leadersAway[3], true));
            imgAwayLeaderGoals.Source = Controller.GetTeamLogo(Game.Away, ImageSize.Medium);
            imgAwayLeaderAssists.Source = Controller.GetTeamLogo(Game.Away, ImageSize.Medium);
            imgAwayLeaderPoints.Source = Controller.GetTeamLogo(Game.Away, ImageSize.Medium);
            imgAwayLeaderPlusMinus.Source = Controller.GetTeamLogo(Game.Away, ImageSize.Medium);

            // Each value label holds the home leader's number, three spaces, then the away
            // leader's number; for example 12 home goals and 9 away goals give "12   9".
            lblLeaderGoals.Text = leadersHome[0].GetThisYearStats(Game.StatType, Game.LeagueId).Goal.ToString() + "   " + leadersAway[0].GetThisYearStats(Game.StatType, Game.LeagueId).Goal.ToString();
            lblLeaderAssists.Text = leadersHome[1].GetThisYearStats(Game.StatType, Game.LeagueId).Assist.ToString() + "   " + leadersAway[1].GetThisYearStats(Game.StatType, Game.LeagueId).Assist.ToString();
            lblLeaderPoints.Text = leadersHome[2].GetThisYearStats(Game.StatType, Game.LeagueId).Point.ToString() + "   " + leadersAway[2].GetThisYearStats(Game.StatType, Game.LeagueId).Point.ToString();
            // Plus-minus values pass through Conv.ToPlusMinus before being joined, while the other
            // three stats use plain ToString.
            lblLeaderPlusMinus.Text = Conv.ToPlusMinus(leadersHome[3].GetThisYearStats(Game.StatType, Game.LeagueId).PlusMinus) + "   " + Conv.ToPlusMinus(leadersAway[3].GetThisYearStats(Game.StatType, Game.LeagueId).PlusMinus);

        }

        /// <summary>
        /// Colours the page background, the team records panel and the team leaders heading; the
        /// other team leaders labels are coloured in SetTeamLeaders.
        /// </summary>
        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ContentColor;
            stk.BackgroundColor = Theme.ContentColor;

            //Team Records
            stkTeamRecords.BackgroundColor = Theme.ItemColor;
            lblTeamRecordsHome.TextColor = Theme.MainTextColor;
            lblTeamRecordsRecordsHome.TextColor = Theme.MainTextColor;
            lblTeamRecordsAway.TextColor = Theme.MainTextColor;
            lblTeamRecordsRecordsAway.TextColor = Theme.MainTextColor;
            //Team Leaders
            lblTeamLeaders.TextColor = Theme.MainTextColor;
        }
        public override void SetText()
        {
            // The title puts the home team's ShortCity first and the away team's second, then is
            // handed to Controller.SetTitle so it is shown there too.
            this.Title = Game.Home.ShortCity + " vs " + Game.Away.ShortCity;
            Controller.SetTitle(this.Title);
        }
        /// <summary>
        /// Sets medium-size logos for the team records and team stats rows, home and away.
        /// </summary>
        public override void SetImages()
        {
            //Team Records
            imgTeamRecodsHome.Source = Controller.GetTeamLogo(Game.Home, ImageSize.Medium);
            imgTeamRecodsAway.Source = Controller.GetTeamLogo(Game.Away, ImageSize.Medium);
            imgTeamStatsHome.Source = Controller.GetTeamLogo(Game.Home, ImageSize.Medium);
            imgTeamStatsAway.Source = Controller.GetTeamLogo(Game.Away, ImageSize.Medium);
        }
        /// <summary>
        /// Left empty, as is SetToolbar: this page adds no gestures or toolbar items of its own.
        /// </summary>
        public override void SetGestures()
        {
        }
        public override void SetToolbar()
        {
        }
    }
}
