/*
 * Shows one playoff series as a card with two teams, their logos, seeds and the series score,
 * styled from Controller.Theme. SetSerie fills the card from a Serie and a standings list. It
 * shows a watch label only while the series is undecided and its next game is unplayed and
 * scheduled for today. Tapping or long-pressing a team's name or logo pushes that team's card,
 * using the teams stored by SetSerie. SetStandingMode can then relabel the seeds, and HideWatch
 * keeps later SetSerie calls from showing the watch label.
 */
using System;
using System.Collections.Generic;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.View;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Renderer
{
    public partial class PlayoffsCard : ContentView
    {
        public PlayoffsCard()
        {
            InitializeComponent();

            layout.BackgroundColor = Controller.Theme.ItemColor;
            teamOne.TextColor = Controller.Theme.MainTextColor;
            teamTwo.TextColor = Controller.Theme.MainTextColor;
            result.TextColor = Controller.Theme.MainTextColor;
            sep.BackgroundColor = Controller.Theme.SeparatorColor;

            teamOne.FontSize = Controller.Theme.TextSize;
            teamTwo.FontSize = Controller.Theme.TextSize;
            // The watch label uses the active team's primary color, chosen to contrast with the
            // item background.
            lblWatch.TextColor = Controller.PrimaryColorFromBackground(League.ActiveTeam, Controller.Theme.ItemColor);

            // A long press on a name or a logo runs the same handler as a tap on it.
            LayoutFactory.SetLongPress(teamOne, PressOne);
            LayoutFactory.SetLongPress(logoOne, PressOne);
            LayoutFactory.SetLongPress(teamTwo, PressTwo);
            LayoutFactory.SetLongPress(logoTwo, PressTwo);

            // Logos need a gesture recognizer, while the name labels use their own OnClick
            // property.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) => { PressOne(); };
            teamOne.OnClick = PressOne;
            logoOne.GestureRecognizers.Add(tapGestureRecognizer);

            TapGestureRecognizer tapGestureRecognizer2 = new TapGestureRecognizer();
            tapGestureRecognizer2.Tapped += (s, e) => { PressTwo(); };
            teamTwo.OnClick = PressTwo;
            logoTwo.GestureRecognizers.Add(tapGestureRecognizer2);
        }

        void PressOne()
        {
            Controller.Push(new TeamCard(TeamOne));
        }

        void PressTwo()
        {
            Controller.Push(new TeamCard(TeamTwo));
        }

        /// <summary>
        /// SetSerie sets TeamOne to the higher seed and TeamTwo to the lower seed.
        /// </summary>
        Team TeamOne { get; set; }
        Team TeamTwo { get; set; }
        /// <summary>
        /// HideWatch sets this flag, and it stays set, so every later SetSerie leaves the watch
        /// label hidden.
        /// </summary>
        bool Hide { get; set; }
        int StandingMode { get; set; }

        /// <summary>
        /// Fills the card straight from display strings and makes it visible.
        /// </summary>
        public void Build(string teamOneLogo, string teamOneCity, string resultText, string teamTwoCity, string teamTwoLogo)
        {
            layout.IsVisible = true;
            logoOne.Source = teamOneLogo;
            teamOne.Text = teamOneCity;
            result.Text = resultText;
            teamTwo.Text = teamTwoCity;
            logoTwo.Source = teamTwoLogo;
        }

        public List<IGameController> GetGameControllers()
        {
            // The order is team one, watch label, team two.
            return new List<IGameController> { teamOne, lblWatch, teamTwo };
        }

        public void HideWatch()
        {
            lblWatch.IsVisible = false;
            Hide = true;
        }

        public void SetSerie(Serie serie, List<Team> standing)
        {
            TeamOne = serie.Higher;
            TeamTwo = serie.Lower;

            layout.IsVisible = true;
            logoOne.Source = Controller.GetTeamLogo(serie.Higher, LANTALIO.Enumerable.ImageSize.Small);
            // The seed is the position in the given standing plus one, so index 2 shows "(3)".
            teamOne.Text = serie.Higher.ShortCity + " (" + (standing.IndexOf(serie.Higher) + 1) + ")";
            logoTwo.Source = Controller.GetTeamLogo(serie.Lower, LANTALIO.Enumerable.ImageSize.Small);
            teamTwo.Text = serie.Lower.ShortCity + " (" + (standing.IndexOf(serie.Lower) + 1) + ")";
            // Win[0] belongs to the higher seed, so a score of 3 and 1 reads "3 - 1".
            result.Text = serie.Win[0] + " - " + serie.Win[1];

            // The series is still going only while neither side has four wins.
            if (serie.Win[0] < 4 && serie.Win[1] < 4)
            {
                // The games played equal the sum of the wins, so this is the index of the next
                // game: a 2-1 series gives Games[3].
                var gameNumber = serie.Win[0] + serie.Win[1];

                // Watching is offered only when that game is not simmed and falls on today's day.
                if (!serie.Games[gameNumber].Simmed && serie.Games[gameNumber].GetDay().ID == League.Today.ID)
                {
                    lblWatch.TextColor = Controller.PrimaryColorFromBackground(League.ActiveTeam, Controller.Theme.ItemColor);
                    lblWatch.IsVisible = !Hide;

                    // The handler captures serie and gameNumber, so tapping later still opens this
                    // same game.
                    lblWatch.OnClick = () =>
                    {
                        Controller.App.SetVisibleOnly(new List<string> { "Exit" });
                        Controller.ForcePush(new PlayByPlay(serie.Games[gameNumber], FromPage.Playoffs), true);
                    };
                }
                else
                {
                    // The label is hidden and also colored like the background.
                    lblWatch.TextColor = Controller.Theme.ItemColor;
                    lblWatch.IsVisible = false;
                }
            }
            else
            {
                lblWatch.TextColor = Controller.Theme.ItemColor;
                lblWatch.IsVisible = false;
            }
        }

        /// <summary>
        /// Mode 0 shows league-wide seeds and any other mode shows division seeds. League 1 uses
        /// TeamList and any other value uses MinorTeamList. TeamOne and TeamTwo must already be set
        /// by SetSerie.
        /// </summary>
        public void SetStandingMode(int mode, int league)
        {
            List<Team> standing;
            if (league == 1)
                standing = League.TeamList;
            else
                standing = League.MinorTeamList;

            if (mode == 0)
            {
                // The list is re-sorted by league standings before the positions are read.
                standing = League.Standings(standing, Hockey_Legacy_2.Enumerable.StandingType.League);
                teamOne.Text = TeamOne.ShortCity + " (" + (standing.IndexOf(TeamOne) + 1) + ")";
                teamTwo.Text = TeamTwo.ShortCity + " (" + (standing.IndexOf(TeamTwo) + 1) + ")"; ;
            }
            else
            {
                var divisionSeedHigh = League.GetDivisionStanding(standing, TeamOne);
                var divisionSeedLow = League.GetDivisionStanding(standing, TeamTwo);
                teamOne.Text = TeamOne.ShortCity + " (" + divisionSeedHigh + ")";
                teamTwo.Text = TeamTwo.ShortCity + " (" + divisionSeedLow + ")";
            }
        }
    }
}
