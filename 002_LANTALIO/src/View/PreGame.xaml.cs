/*
 * Builds the pre-game screen for one Game from league data: both teams' records and leaders and,
 * for Major and Minor league games only, a ranked stat comparison and the list of this season's
 * meetings between the two clubs. The constructor fills the controls, then registers
 * game-controller navigation over them. The start button stays visible only when the game has not
 * been simmed and its month and day match League.Today. Pressing it leaves only Exit visible and
 * force-pushes PlayByPlay with the same Game and FromPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
namespace LANTALIO.View
{
    public partial class PreGame : HLMPage
    {
        private Game Game { get; set; }
        private FromPage FromPage { get; set; }
        public PreGame(Game game, FromPage fromPage) : base(true)
        {
            Game = game;
            InitializeComponent();
            Render();
            FromPage = fromPage;
            // Writes to the named controls, so it must run after InitializeComponent and after
            // Game is assigned.
            Constructor();
            // Runs last because the navigation rows refer to labels whose text and click actions
            // the steps above have already set.
            SetGameController();
        }
        private void SetGameController()
        {
            // Only the vertical axis y scrolls the layout; the horizontal value x is ignored.
            LeftThumbStick = new Action<float, float>((x, y) =>
            {
                LayoutFactory.ScrollViewScroll(xLayout, svstk, y);
            });
            ButtonX = new Action(() =>
            {
                // Gets the control that currently has focus, or null if none does.
                IGameController gc = GameControllerArray.Get();
                if (gc != null)
                {
                    // Exact type comparison, so a subclass of RowItem would not get the long click
                    // here.
                    if (gc.GetType() == typeof(RowItem))
                        (gc as RowItem).OnLongClick();
                }

            });
            // Rows are listed top to bottom, and the home and away leader labels share a row, so
            // the controller can move left and right between them.
            GameControllerArray.ScrollView = xLayout;
            GameControllerArray.AddRow(new List<IGameController>() { lblTeamRecordsHome });
            GameControllerArray.AddRow(new List<IGameController>() { lblTeamRecordsAway });
            GameControllerArray.AddRow(new List<IGameController>() { lblHomeLeaderGoals, lblAwayLeaderGoals });
            GameControllerArray.AddRow(new List<IGameController>() { lblHomeLeaderAssists, lblAwayLeaderAssists });
            GameControllerArray.AddRow(new List<IGameController>() { lblHomeLeaderPoints, lblAwayLeaderPoints });
            GameControllerArray.AddRow(new List<IGameController>() { lblHomeLeaderPlusMinus, lblAwayLeaderPlusMinus });
            GameControllerArray.AddRow(new List<IGameController>() { btnStartGame });
            // Focus starts on the home team's record label, the first row.
            GameControllerArray.SetActive(lblTeamRecordsHome);
        }
        private void Constructor()
        {
            SetTeamRecords();
            SetTeamLeaders();
            // Other leagues hide both panels rather than leaving them empty.
            if(Game.LeagueId == LeagueId.Major || Game.LeagueId == LeagueId.Minor)
            {
                SetTeamStats();
                SetTeamMeetings();
            }
            else
            {
                stkTeamStats.IsVisible = false;
                stkTeamMeetings.IsVisible = false;
            }
            
            if (!Game.Simmed)
            {
                // Only month and day are compared with League.Today, not the year.
                if(Game.Date.Month == League.Today.Date.Month)
                {
                    if (Game.Date.Day == League.Today.Date.Day)
                    {
                        btnStartGame.BackgroundColor = Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ContentColor);
                        btnStartGame.TextColor = Controller.GetTextColor(btnStartGame.BackgroundColor);
                        // Keeps the existing margins and adds App.BottomMargin to the bottom only.
                        btnStartGame.Margin = new Thickness(btnStartGame.Margin.Left, btnStartGame.Margin.Top, btnStartGame.Margin.Right, btnStartGame.Margin.Bottom + Controller.App.BottomMargin);
                        btnStartGame.OnClick = new Action(() =>
                        {
                            // Everything except the item named "Exit" is hidden before the
                            // play-by-play page opens.
                            Controller.App.SetVisibleOnly(new System.Collections.Generic.List<string>() { "Exit" });
                            Controller.ForcePush(new PlayByPlay(Game, FromPage), true);
                        });
                        // Returning here is the only path that skips hiding the button below;
                        // every other case hides it.
                        return;
                    }
                }
            }
            btnStartGame.IsVisible = false;
        }
        private void SetTeamMeetings()
        {
            stkTeamMeetings.BackgroundColor = Theme.ItemColor;
            lblTeamMeetings.TextColor = Theme.MainTextColor;
            lblTeamSeasonDescription.TextColor = Theme.LightTextColor;
            // Keeps games whose home and away teams are each one of the two clubs, so meetings at
            // either venue, and this game itself, are listed.
            List<Game> games = League.GameList.Where(x => (x.Home.ID == Game.Home.ID || x.Home.ID == Game.Away.ID) && (x.Away.ID == Game.Home.ID || x.Away.ID == Game.Away.ID)).ToList();
            int hw = 0;
            int aw = 0;
            foreach(var g in games)
            {
                PlayoffsCard playoffsCard = new PlayoffsCard();
                // Builds the month name, the day and its suffix from GetFullIntSuffix.
                string date = g.Date.ToString("MMMM") + " " + g.Date.Day.ToString() + Controller.GetFullIntSuffix(g.Date.Day);
                // Upper-cases the first character, so a month name returned in lower case, such as
                // "march", becomes "March".
                date = date[0].ToString().ToUpper() + date.Substring(1, date.Length - 1);

                if (g.Simmed)
                {
                    // A played meeting shows its score, home first, in place of the date.
                    date = g.ScoreHome.ToString() + " - " + g.ScoreAway.ToString();
                }

                if (g.Simmed)
                {
                    // Wins are counted from Game.Home's side by ID; any simmed meeting whose
                    // winner is not Game.Home is added to aw. For example, three simmed meetings
                    // with Game.Home winning two give "HOM 2 - AWY 1".
                    if (g.Winner.ID == Game.Home.ID) hw++;
                    else aw++;

                }
                playoffsCard.Build(Controller.GetTeamLogo(g.Home, ImageSize.Small), g.Home.ShortCity, date, g.Away.ShortCity, Controller.GetTeamLogo(g.Away, ImageSize.Small));
                // Hides the card's watch control, so meetings are shown only as date or score.
                playoffsCard.HideWatch();
                stkTeamMeetingsList.Children.Add(playoffsCard);
            }
            // Unplayed meetings add to neither count.
            lblTeamSeasonDescription.Text = Game.Home.ShortCity + " " + hw.ToString() + " - " + Game.Away.ShortCity + " " + aw.ToString();
        }
        private void SetTeamStats()
        {
            stkTeamStats.BackgroundColor = Theme.ItemColor;
            lblTeamStats.TextColor = Theme.MainTextColor;

            lblTeamStatsDescPowerPlay.TextColor = Theme.MainTextColor;
            lblTeamStatsAwayPowerPlay.TextColor = Theme.MainTextColor;
            lblTeamStatsHomePowerPlay.TextColor = Theme.MainTextColor;
            lblTeamStatsAwayPowerPlayRank.TextColor = Theme.LightTextColor;
            lblTeamStatsHomePowerPlayRank.TextColor = Theme.LightTextColor;

            lblTeamStatsDescPenaltyKill.TextColor = Theme.MainTextColor;
            lblTeamStatsAwayPenaltyKill.TextColor = Theme.MainTextColor;
            lblTeamStatsHomePenaltyKill.TextColor = Theme.MainTextColor;
            lblTeamStatsAwayPenaltyKillRank.TextColor = Theme.LightTextColor;
            lblTeamStatsHomePenaltyKillRank.TextColor = Theme.LightTextColor;

            lblTeamStatsDescGF.TextColor = Theme.MainTextColor;
            lblTeamStatsAwayGF.TextColor = Theme.MainTextColor;
            lblTeamStatsHomeGF.TextColor = Theme.MainTextColor;
            lblTeamStatsAwayGFRank.TextColor = Theme.LightTextColor;
            lblTeamStatsHomeGFRank.TextColor = Theme.LightTextColor;

            lblTeamStatsDescGA.TextColor = Theme.MainTextColor;
            lblTeamStatsAwayGA.TextColor = Theme.MainTextColor;
            lblTeamStatsHomeGA.TextColor = Theme.MainTextColor;
            lblTeamStatsAwayGARank.TextColor = Theme.LightTextColor;
            lblTeamStatsHomeGARank.TextColor = Theme.LightTextColor;

            lblTeamStatsDescPts.TextColor = Theme.MainTextColor;
            lblTeamStatsAwayPts.TextColor = Theme.MainTextColor;
            lblTeamStatsHomePts.TextColor = Theme.MainTextColor;
            lblTeamStatsAwayPtsRank.TextColor = Theme.LightTextColor;
            lblTeamStatsHomePtsRank.TextColor = Theme.LightTextColor;

            // Ranks are taken within the league the game belongs to: the league standing for
            // Major, the minor team standing otherwise.
            List<Team> standing = Game.LeagueId == LeagueId.Major ? League.GetLeagueStanding() : League.GetStanding(League.MinorTeamList);

            // Rank is position in each ordering plus one; LINQ ordering is stable, so tied teams
            // keep their order from the standing.
            List<Team> powerPlay = standing.OrderByDescending(x => x.Stats.PowerPlayPercentage).ToList();
            List<Team> penaltyKill = standing.OrderByDescending(x => x.Stats.PenaltyKillPercentage).ToList();
            List<Team> gf = standing.OrderByDescending(x => x.Stats.GFG).ToList();
            // Goals against is sorted ascending because fewer goals against ranks higher; every
            // other stat is sorted descending.
            List<Team> ga = standing.OrderBy(x => x.Stats.GAG).ToList();
            List<Team> pts = standing.OrderByDescending(x => x.Stats.Points).ToList();
            // Formats to one decimal and swaps a comma for a period so cultures with a comma
            // separator still show a period, e.g. 23.456 becomes "23.5".
            lblTeamStatsHomePowerPlay.Text = Game.Home.Stats.PowerPlayPercentage.ToString("0.0").Replace(",", ".");
            // If the team is not in the list, IndexOf returns -1 and the rank passed on is 0.
            lblTeamStatsHomePowerPlayRank.Text = Controller.GetFullIntSuffix(powerPlay.IndexOf(Game.Home) + 1, true);
            lblTeamStatsAwayPowerPlay.Text = Game.Away.Stats.PowerPlayPercentage.ToString("0.0").Replace(",", ".");
            lblTeamStatsAwayPowerPlayRank.Text = Controller.GetFullIntSuffix(powerPlay.IndexOf(Game.Away) + 1, true);

            lblTeamStatsHomePenaltyKill.Text = Game.Home.Stats.PenaltyKillPercentage.ToString("0.0").Replace(",", ".");
            lblTeamStatsHomePenaltyKillRank.Text = Controller.GetFullIntSuffix(penaltyKill.IndexOf(Game.Home) + 1, true);
            lblTeamStatsAwayPenaltyKill.Text = Game.Away.Stats.PenaltyKillPercentage.ToString("0.0").Replace(",", ".");
            lblTeamStatsAwayPenaltyKillRank.Text = Controller.GetFullIntSuffix(penaltyKill.IndexOf(Game.Away) + 1, true);

            lblTeamStatsHomeGF.Text = Game.Home.Stats.GFG.ToString("0.0").Replace(",", ".");
            lblTeamStatsHomeGFRank.Text = Controller.GetFullIntSuffix(gf.IndexOf(Game.Home) + 1, true);
            lblTeamStatsAwayGF.Text = Game.Away.Stats.GFG.ToString("0.0").Replace(",", ".");
            lblTeamStatsAwayGFRank.Text = Controller.GetFullIntSuffix(gf.IndexOf(Game.Away) + 1, true);

            lblTeamStatsHomeGA.Text = Game.Home.Stats.GAG.ToString("0.0").Replace(",", ".");
            lblTeamStatsHomeGARank.Text = Controller.GetFullIntSuffix(ga.IndexOf(Game.Home) + 1, true);
            lblTeamStatsAwayGA.Text = Game.Away.Stats.GAG.ToString("0.0").Replace(",", ".");
            lblTeamStatsAwayGARank.Text = Controller.GetFullIntSuffix(ga.IndexOf(Game.Away) + 1, true);

            // Points are an integer count, shown without decimal formatting.
            lblTeamStatsHomePts.Text = Game.Home.Stats.Points.ToString();
            lblTeamStatsHomePtsRank.Text = Controller.GetFullIntSuffix(pts.IndexOf(Game.Home) + 1, true);
            lblTeamStatsAwayPts.Text = Game.Away.Stats.Points.ToString();
            lblTeamStatsAwayPtsRank.Text = Controller.GetFullIntSuffix(pts.IndexOf(Game.Away) + 1, true);
        }
        private void SetTeamRecords()
        {
            // Team names come from CityName; the record text Fiche is shown exactly as the model
            // holds it.
            lblTeamRecordsHome.Text = Game.Home.CityName;
            lblTeamRecordsRecordsHome.Text = Game.Home.Stats.Fiche;
            lblTeamRecordsAway.Text = Game.Away.CityName;
            lblTeamRecordsRecordsAway.Text = Game.Away.Stats.Fiche;
            // Only Major and Minor league team labels open a TeamCard when clicked; in other
            // leagues the labels do nothing when clicked.
            if(Game.LeagueId == LeagueId.Major || Game.LeagueId == LeagueId.Minor)
            {
                lblTeamRecordsHome.OnClick = new Action(() =>
                {
                    Controller.Push(new TeamCard(Game.Home), true);
                });

                lblTeamRecordsAway.OnClick = new Action(() =>
                {
                    Controller.Push(new TeamCard(Game.Away), true);
                });
            }
        }
    }
}
