/*
 * Builds a card for one tournament game, showing both team logos and cities, a date and
 * description line, the score, and three buttons. The constructor applies theme colours, fills the
 * labels, wires the buttons to push play-by-play or lineup pages, then calls Update. Update can be
 * called again to refresh the score and the watch/results button from the game's current state.
 * GetButtons hands the three buttons to the caller.
 */
using System;
using System.Collections.Generic;
using HLMCore.Model;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.View;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Renderer
{
    public partial class GameCard : ContentView
    {
        private Game Game { get; set; }
        
        private Tournament Tournament { get; set; }
        
        public GameCard(Game game, Tournament tournament)
        {
            InitializeComponent();
            Tournament = tournament;
            Game = game;
            lblScore.TextColor = Controller.Theme.MainTextColor;
            lblTitle.TextColor = Controller.Theme.MainTextColor;
            lblTitle2.TextColor = Controller.Theme.MainTextColor;
            lblDesc.TextColor = Controller.Theme.LightTextColor;
            
            frame.BackgroundColor = Controller.Theme.ItemColor;
            frame.BorderColor = Controller.Theme.SeparatorColor;

            imgHeader.Source = Controller.GetTeamLogo(Game.Home, ImageSize.Small);
            imgHeader2.Source = Controller.GetTeamLogo(Game.Away, ImageSize.Small);
            lblTitle.Text = Game.Home.City + " vs";
            lblTitle2.Text = Game.Away.City;
            // The conference name is appended only when both teams share a conference, and that
            // conference value is used as the index into ConferenceNames.
            lblDesc.Text = Game.Date.ToShortDateString() + " | " + Game.GameDescription + (Game.Home.Conference == Game.Away.Conference ? " | " + Tournament.ConferenceNames[Game.Home.Conference] : "");
            btnFour.BackgroundColor = Controller.Theme.DrawerSelectedColor;
            btnFour.TextColor = Color.White;
            // This text is replaced straight away by the Update call at the end of the
            // constructor.
            btnFour.Text = "WATCH";
            btnFour.OnClick = delegate
            {
                // The page passed to PlayByPlay is Office unless the tournament type is WC or WJ.
                FromPage from = FromPage.Office;
                if (Tournament.Type == TournamentType.WC) from = FromPage.TournamentWC;
                else if (Tournament.Type == TournamentType.WJ) from = FromPage.TournamentWJC;
                if (Game.Simmed) Controller.Push(new PlayByPlay(game, from), true);
                else
                {
                    // For a game not yet simmed, only "Exit" is left visible and the page is
                    // opened with ForcePush instead of Push.
                    Controller.App.SetVisibleOnly(new List<string>{"Exit"});
                    Controller.ForcePush(new PlayByPlay(game, from), true);
                }
            };
            
            btnFour.Build();
            btnTwo.BackgroundColor = Controller.Theme.DrawerSelectedColor;
            btnTwo.TextColor = Color.White;
            btnTwo.Text = game.Home.ShortCity.ToUpper();
            btnTwo.OnClick = delegate
            {
                // The league is WorldJuniors for a WJ tournament and WorldCup for every other
                // type.
                Controller.Push(new LineupViewLine(Tournament.Teams, game.Home, true, false, Tournament.Type == TournamentType.WJ ? LeagueId.WorldJuniors : LeagueId.WorldCup, false), true);
            };
            btnTwo.Build();
            btnThree.BackgroundColor = Controller.Theme.DrawerSelectedColor;
            btnThree.TextColor = Color.White;
            btnThree.Text = game.Away.ShortCity.ToUpper();
            btnThree.OnClick = delegate
            {
                Controller.Push(new LineupViewLine(Tournament.Teams, game.Away, true, false, Tournament.Type == TournamentType.WJ ? LeagueId.WorldJuniors : LeagueId.WorldCup, false), true);
            };
            btnThree.Build();
            Update();
        }
        
        public void Update()
        {
            // The score text is always set, but it is only shown once the game is simmed.
            lblScore.IsVisible = Game.Simmed;
            lblScore.Text = Game.ScoreHome + " - " + Game.ScoreAway;
            btnFour.Text = Game.Simmed ? "RESULTS" : "WATCH";
            // The time of day is dropped so the game is compared by calendar day. For a game today
            // at 19:00 the difference is 0 days and the button shows; with the time kept it would
            // be about -0.79 days and stay hidden.
            var gameDate = new DateTime(Game.Date.Year, Game.Date.Month, Game.Date.Day);
            btnFour.IsVisible = (Hockey_Legacy_2.Model.League.Today.Date - gameDate).TotalDays >= 0;
        }
        
        public List<CustomButton> GetButtons()
        {
            return new List<CustomButton> { btnFour, btnTwo, btnThree };
        }
    }
}
