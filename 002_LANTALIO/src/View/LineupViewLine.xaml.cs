/*
 * Shows one team's lineup on a line-based page: four forward lines, three defense pairs, two
 * goalies, power-play and penalty-kill units, scratches, injured players and coaches, with a
 * chemistry colour for each line. Constructor picks the team, sets up the badges and taps, and
 * calls SetViewLine. SetViewLine gathers the XAML cards into lists and fills the team picker, then
 * SetTeamData paints colours, ratings and players. SetPlayers, SetLineupCardDescription, ShowLogo
 * and HideInjuries all walk those card lists, so SetViewLine has to run before them. Picking
 * another team runs SetTeamData again, and cards accept clicks only for the user's own team
 * outside the offseason.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace LANTALIO.View
{
    public partial class LineupViewLine : HLMPage, IOnTeamChanged
    {
        /// <summary>
        /// Builds the page state once, in this order: team, card lists and data through
        /// SetViewLine, then badge colours and touch handlers, then power-play and penalty-kill
        /// unit taps.
        /// </summary>
        private void Constructor()
        {
            // Mode 0 is the overall view, which SetActiveBadge pairs with bdLineOverall.
            ViewMode = 0;
            // With no team given, the first entry of TeamList is shown.
            if (Team == null)
            {
                Team = TeamList.First();
            }
            Title = Team.CityName;
            SetViewLine();

            // The touch highlight colour is the team's primary colour, adjusted against the
            // theme's content background.
            Color primary = Controller.PrimaryColorFromBackground(Team, Theme.ContentColor);
            bdLineOverall.SetTouchEnabled(primary);
            bdLineStats.SetTouchEnabled(primary);
            bdLineContract.SetTouchEnabled(primary);
            bdOffensePotential.SetTouchEnabled(primary);

            bdLineOverall.AddTouch(() => OverallBadgeTouch());
            bdLineContract.AddTouch(() => ContractBadgeTouch());
            bdLineStats.AddTouch(() => StatsBadgeTouch());
            bdOffensePotential.AddTouch(() => PotentialBadgeTouch());
            // SetActiveBadge only switches badges off, so the overall badge is switched on
            // explicitly on the next line to match ViewMode 0.
            SetActiveBadge();

            bdLineOverall.SetActive(true);
            // The badges are checked in this order and only the first one reporting Active gets
            // the team's primary colour as its background.
            if (bdLineContract.Active)
            {
                bdLineContract.BackgroundColor = Controller.GetPrimaryColor(Team);
            }
            else if (bdLineStats.Active)
            {
                bdLineStats.BackgroundColor = Controller.GetPrimaryColor(Team);
            }
            else if (bdLineContract.Active)
            {
                bdLineContract.BackgroundColor = Controller.GetPrimaryColor(Team);
            }
            else if (bdOffensePotential.Active)
            {
                bdOffensePotential.BackgroundColor = Controller.GetPrimaryColor(Team);
            }

            // Each unit badge stores the chosen unit (1 or 2) and calls SetPowerPlayView or
            // SetPenaltyKillView to show it; team logos are applied again afterwards when
            // ShowTeamLogo is on.
            badgePP1.Tapped += () =>
            {
                this.ActivePowerPlayUnit = 1;
                SetPowerPlayView();
                if (ShowTeamLogo)
                {
                    ShowLogo();
                }
            };

            badgePP2.Tapped += () =>
            {
                this.ActivePowerPlayUnit = 2;
                SetPowerPlayView();
                if (ShowTeamLogo)
                {
                    ShowLogo();
                }
            };

            badgePK1.Tapped += () =>
            {
                this.ActivePenaltyKillUnit = 1;
                SetPenaltyKillView();
                if (ShowTeamLogo)
                {
                    ShowLogo();
                }
            };

            badgePK2.Tapped += () =>
            {
                this.ActivePenaltyKillUnit = 2;
                SetPenaltyKillView();
                if (ShowTeamLogo)
                {
                    ShowLogo();
                }
            };

            // When coaches are turned off, both the coach header block and its grid are hidden,
            // but the coach cards are still filled by SetPlayers.
            if (!ShowCoaches)
            {
                blockCoaches_Line.IsVisible = false;
                GridCoaches_Line.IsVisible = false;
            }
        }

        /// <summary>
        /// Maps ViewMode to a badge: 0 overall, 1 stats, 2 contract, 4 potential. Every badge not
        /// matching the mode is switched off and the matching one is left as it was; for example,
        /// ViewMode 1 switches off overall, contract and potential and leaves stats untouched.
        /// </summary>
        private void SetActiveBadge()
        {
            if (ViewMode != 0)
            {
                bdLineOverall.SetActive(false);
            }
            if (ViewMode != 1)
            {
                bdLineStats.SetActive(false);
            }
            if (ViewMode != 2)
            {
                bdLineContract.SetActive(false);
            }
            if (ViewMode != 4)
            {
                bdOffensePotential.SetActive(false);
            }
        }

        /// <summary>
        /// Collects the XAML cards into lists so later methods can loop over them. The forward list
        /// holds all left wings, then all centres, then all right wings, not one line after
        /// another.
        /// </summary>
        private void SetViewLine()
        {
            FowardCardsLine = new List<LineupCard>()
            {
                LW1_L,
                LW2_L,
                LW3_L,
                LW4_L,
                C1_L,
                C2_L,
                C3_L,
                C4_L,
                RW1_L,
                RW2_L,
                RW3_L,
                RW4_L
            };

            DefenseCardsLine = new List<LineupCard>()
            {
                LD1_L,
                LD2_L,
                LD3_L,
                RD1_L,
                RD2_L,
                RD3_L
            };

            GoalieCardsLine = new List<LineupCard>()
            {
                G1_L,
                G2_L
            };

            PowerPlayCardsLine = new List<LineupCard>()
            {
                PP1_L,
                PP2_L,
                PP3_L,
                PP4_L,
                PP5_L,
            };

            PenaltyKillCardsLine = new List<LineupCard>()
            {
                PK1_L,
                PK2_L,
                PK3_L,
                PK4_L,
            };

            // Coach cards are only in this list for the CanClick loop in SetPlayers;
            // SetLineupCardDescription, ShowLogo and HideInjuries do not touch them.
            CoachesCardLine = new List<LineupCard>()
            {
                CO1_L,
                CO2_L,
                CO3_L
            };

            List<string> itemList = new List<string>();
            // The picker lists every team except the user's, sorted by city name, so the user's
            // own team can never be picked from it.
            foreach (Team t in TeamList.Where(x => x.ID != UserTeam.ID).OrderBy(x => x.CityName))
            {
                itemList.Add(t.CityName);
            }
            teamPicker.ItemsSource = itemList;
            SetTeamData();
            SetGesture();
        }

        /// <summary>
        /// Repaints the whole page for the current Team. It runs at construction and again after
        /// each picker selection, so every label and card must be reset here and never only added
        /// to.
        /// </summary>
        private void SetTeamData()
        {
            Title = Team.City;
            Controller.SetToolbarColor(Controller.GetPrimaryColor(Team));
            bdLineStats.SetColors(Controller.GetPrimaryColor(Team));
            bdLineOverall.SetColors(Controller.GetPrimaryColor(Team));
            bdLineContract.SetColors(Controller.GetPrimaryColor(Team));
            bdOffensePotential.SetColors(Controller.GetPrimaryColor(Team));
            bdLineStats.Draw();
            bdLineOverall.Draw();
            bdOffensePotential.Draw();
            bdLineContract.Draw();

            teamBackgroundColor_Line.BackgroundColor = Controller.GetPrimaryColor(Team);
            settingBackground_Line.IconBackgroundColor = Controller.GetPrimaryColor(Team);
            // Cap space appears only when the league's salary cap setting is on; otherwise only
            // the status is shown.
            if (League.GameConfig.SalaryCap)
            {
                lblTeamInformation_Line.Text = "Cap Space: " + Conv.ToString(Team.CapSpace) + " Status: " + Team.Status.ToString();
            }
            else
            {
                lblTeamInformation_Line.Text = "Status: " + Team.Status.ToString();
            }
            // The whole information label is shown only when the lineup reports that the salary
            // cap is required, whatever text was set above.
            lblTeamInformation_Line.IsVisible = Team.LineUp.SalaryCapRequired;
            teamLogo_Line.Source = Controller.GetTeamLogo(Team, ImageSize.Medium, false);           
            SetTeamOverall();
            SetColor();
            SetPlayers();
            SetLineupCardDescription();
            // The injured section and the separator above it are shown only when the team has at
            // least one injured player.
            GridInjured_Line.IsVisible = League.GetInjuredPlayers(Team).Count() > 0;
            viewLineSeparator3_Line.IsVisible = GridInjured_Line.IsVisible;

            // Logos are applied after SetPlayers so that the cards already hold this team's
            // players.
            if (ShowTeamLogo)
            {
                ShowLogo();
            }
            if (!ShowInjury)
            {
                HideInjuries();
            }

            float[] ChemistryList = new float[7]
            {
                Team.LineUp.GetOffenseLine(1).Count(x => x == null) > 0 ? 0 : Team.LineUp.GetCombinationFactor
                                (Team.LineUp.GetLeftWing(1), Team.LineUp.GetCenter(1), Team.LineUp.GetRightWing(1)),
                Team.LineUp.GetOffenseLine(2).Count(x => x == null) > 0 ? 0 : Team.LineUp.GetCombinationFactor
                                (Team.LineUp.GetLeftWing(2), Team.LineUp.GetCenter(2), Team.LineUp.GetRightWing(2)),
                Team.LineUp.GetOffenseLine(3).Count(x => x == null) > 0 ? 0 : Team.LineUp.GetCombinationFactor
                                (Team.LineUp.GetLeftWing(3), Team.LineUp.GetCenter(3), Team.LineUp.GetRightWing(3)),
                Team.LineUp.GetOffenseLine(4).Count(x => x == null) > 0 ? 0 : Team.LineUp.GetCombinationFactor
                                (Team.LineUp.GetLeftWing(4), Team.LineUp.GetCenter(4), Team.LineUp.GetRightWing(4)),
                Team.LineUp.GetDefensePair(1).Count(x => x == null) > 0 ? 0 : Team.LineUp.GetCombinationFactor
                                (Team.LineUp.GetLeftDefense(1), Team.LineUp.GetRightDefense(1)),
                Team.LineUp.GetDefensePair(2).Count(x => x == null) > 0 ? 0 : Team.LineUp.GetCombinationFactor
                                 (Team.LineUp.GetLeftDefense(2), Team.LineUp.GetRightDefense(2)),
                Team.LineUp.GetDefensePair(3).Count(x => x == null) > 0 ? 0 : Team.LineUp.GetCombinationFactor
                                (Team.LineUp.GetLeftDefense(3), Team.LineUp.GetRightDefense(3)),
            };

            // Listed in the same index order as ChemistryList, so index i colours the strip for
            // unit i.
            StackLayout[] StackList = new StackLayout[7]
              {
                chemFOne,
                chemFTwo,
                chemFThree,
                chemFFour,
                chemDOne,
                chemDTwo,
                chemDThree
              };

            // Value bands: up to 0.75 is Poor, so an incomplete unit at 0 shows Poor. Below 1 is
            // Low, for example 0.9, and exactly 1 is Null. From 1.15 up is High, for example 1.2.
            // Anything else above 1 is Medium, for example 1.1.
            for (int i = 0; i < ChemistryList.Length; i++)
            {
                float value = ChemistryList[i];

                if (value <= 0.75f)
                {
                    StackList[i].BackgroundColor = Controller.GetColor(Motivation.Poor);
                }
                else if (value < 1f)
                {
                    StackList[i].BackgroundColor = Controller.GetColor(Motivation.Low);
                }
                else if (value == 1)
                {
                    StackList[i].BackgroundColor = Controller.GetColor(Motivation.Null);
                }
                else if (value >= 1.15f)
                {
                    StackList[i].BackgroundColor = Controller.GetColor(Motivation.High);
                }
                else
                {
                    StackList[i].BackgroundColor = Controller.GetColor(Motivation.Medium);
                }
            }
        }

        /// <summary>
        /// Team ratings are treated as 0–100 and scaled to a fraction, so 82 becomes 0.82. The
        /// number label is then derived back from Percent, so the bar and its label use the same
        /// value.
        /// </summary>
        public void SetTeamOverall()
        {
            progressOffense_Line.Percent = (float)Team.Offense / 100;
            progressDefense_Line.Percent = (float)Team.Defense / 100;
            progressGoalie_Line.Percent = (float)Team.Goaltending / 100;
            progressOffense_Line.Number = (progressOffense_Line.Percent * 100).ToString();
            progressDefense_Line.Number = (progressDefense_Line.Percent * 100).ToString();
            progressGoalie_Line.Number = (progressGoalie_Line.Percent * 100).ToString();
        }

        /// <summary>
        /// Recolours every header, label and block from the team's secondary colour. The secondary
        /// colour is derived against the theme's content colour so it stays visible on the current
        /// theme.
        /// </summary>
        public void SetColor()
        {
            SecondaryColor = Controller.SecondaryColorFromBackground(Team, Theme.ContentColor);
            xLayout_Line.BackgroundColor = Controller.Theme.ContentColor;
            lblTeamInformation_Line.TextColor = Controller.Theme.TextColor;

            blockPP_Line.SetColors(SecondaryColor, Controller.GetTextColor(SecondaryColor));
            blockPK_Line.SetColors(SecondaryColor, Controller.GetTextColor(SecondaryColor));

            blockPP_Line.SetSmallSize();
            blockPK_Line.SetSmallSize();

            stkPowerPlayHeader.BackgroundColor = SecondaryColor;
            stkPenaltyKillHeader.BackgroundColor = SecondaryColor;

            badgePP1.SetColors(Controller.GetPrimaryColor(Team));
            badgePP2.SetColors(Controller.GetPrimaryColor(Team));
            badgePK1.SetColors(Controller.GetPrimaryColor(Team));
            badgePK2.SetColors(Controller.GetPrimaryColor(Team));

            blockCoaches_Line.SetColors(SecondaryColor, Controller.GetTextColor(SecondaryColor));
            blockCoaches_Line.SetSmallSize();

            lblRW_Line.BackgroundColor = SecondaryColor;
            lblC_Line.BackgroundColor = SecondaryColor;
            lblLW_Line.BackgroundColor = SecondaryColor;

            // Text colours come from each label's own background, so the text contrasts with the
            // secondary colour.
            lblRW_Line.TextColor = Controller.GetTextColor(lblRW_Line.BackgroundColor);
            lblC_Line.TextColor = Controller.GetTextColor(lblC_Line.BackgroundColor);
            lblLW_Line.TextColor = Controller.GetTextColor(lblLW_Line.BackgroundColor);

            lblScratch_Line.BackgroundColor = SecondaryColor;
            lblScratch1_Line.BackgroundColor = SecondaryColor;
            lblScratch2_Line.BackgroundColor = SecondaryColor;
            stkScratch_Line.BackgroundColor = SecondaryColor;

            lblScratch_Line.TextColor = Controller.GetTextColor(lblScratch_Line.BackgroundColor);
            lblInjured_Line.TextColor = Controller.GetTextColor(lblScratch_Line.BackgroundColor);

            lblD1_Line.BackgroundColor = SecondaryColor;
            lblD2_Line.BackgroundColor = SecondaryColor;

            lblD1_Line.TextColor = Controller.GetTextColor(lblC_Line.BackgroundColor);
            lblD2_Line.TextColor = Controller.GetTextColor(lblC_Line.BackgroundColor);

            stkGoalie_Line.BackgroundColor = SecondaryColor;
            lblGoalie1_Line.BackgroundColor = SecondaryColor;

            lblDefenseInvisible.BackgroundColor = SecondaryColor;
            lblForwardInvisible.BackgroundColor = SecondaryColor;
            lblGoalieInvisible.BackgroundColor = SecondaryColor;

            lblGoalie1_Line.TextColor = Controller.GetTextColor(lblC_Line.BackgroundColor);
            lblGoalie_Line.TextColor = Controller.GetTextColor(lblC_Line.BackgroundColor);

            stkInjured_Line.BackgroundColor = SecondaryColor;
            lblInjured1_Line.BackgroundColor = SecondaryColor;
            lblInjured2_Line.BackgroundColor = SecondaryColor;

            lblInjured1_Line.TextColor = Controller.GetTextColor(lblInjured1_Line.BackgroundColor);

            // The scroll view and team selection strip follow the theme, not the team colours.
            svL.BackgroundColor = Controller.Theme.ContentColor;
            stkTeamInformation_Line.BackgroundColor = Controller.Theme.ItemColor;
            stkTeamSelection.BackgroundColor = Controller.Theme.SeparatorColor;
        }

        /// <summary>
        /// Fills every card from Team.LineUp and sets whether the cards can be clicked.
        /// </summary>
        public void SetPlayers()
        {
            int i = 0;
            Team team = Team;
            // Editing is allowed only for the user's own team and only outside the offseason. A
            // team chosen from the picker is never the user's team, so its cards are always
            // read-only.
            bool edit = team.ID == UserTeam.ID && !League.Today.Offseason;
            // Forward lines return left wing, centre and right wing at indexes 0, 1 and 2; defense
            // pairs return left at 0 and right at 1.
            LW1_L.SetPlayer(team.LineUp.GetOffenseLine(1)[0], 0);
            C1_L.SetPlayer(team.LineUp.GetOffenseLine(1)[1], 0);
            RW1_L.SetPlayer(team.LineUp.GetOffenseLine(1)[2], 0);
            LW2_L.SetPlayer(team.LineUp.GetOffenseLine(2)[0], 0);
            C2_L.SetPlayer(team.LineUp.GetOffenseLine(2)[1], 0);
            RW2_L.SetPlayer(team.LineUp.GetOffenseLine(2)[2], 0);
            LW3_L.SetPlayer(team.LineUp.GetOffenseLine(3)[0], 0);
            C3_L.SetPlayer(team.LineUp.GetOffenseLine(3)[1], 0);
            RW3_L.SetPlayer(team.LineUp.GetOffenseLine(3)[2], 0);
            LW4_L.SetPlayer(team.LineUp.GetOffenseLine(4)[0], 0);
            C4_L.SetPlayer(team.LineUp.GetOffenseLine(4)[1], 0);
            RW4_L.SetPlayer(team.LineUp.GetOffenseLine(4)[2], 0);
            LD1_L.SetPlayer(team.LineUp.GetDefensePair(1)[0], 0);
            RD1_L.SetPlayer(team.LineUp.GetDefensePair(1)[1], 0);
            LD2_L.SetPlayer(team.LineUp.GetDefensePair(2)[0], 0);
            RD2_L.SetPlayer(team.LineUp.GetDefensePair(2)[1], 0);
            LD3_L.SetPlayer(team.LineUp.GetDefensePair(3)[0], 0);
            RD3_L.SetPlayer(team.LineUp.GetDefensePair(3)[1], 0);
            G1_L.SetPlayer(team.LineUp.GetGoalie(1), 0);
            G2_L.SetPlayer(team.LineUp.GetGoalie(2), 0);

            List<Skater> scratchList = team.LineUp.GetScratch().ToList();
            // The scratch grid is shown only when the team has at least one scratched skater.
            GridScratch.IsVisible = scratchList.Count > 0;
            // The scratch cards are cleared and hidden first, so a team with fewer scratches does
            // not keep players from the team shown before.
            S1_L.SetPlayer(null, 0);
            S1_L.IsVisible = false;
            S2_L.SetPlayer(null, 0);
            S2_L.IsVisible = false;
            S3_L.SetPlayer(null, 0);
            S3_L.IsVisible = false;
            // Only three scratch cards exist, so scratched skaters after the third are not shown.
            for (int a = 0; a < scratchList.Count; a++)
            {
                if (a == 0)
                {
                    S1_L.SetPlayer(scratchList[0], 0);
                    S1_L.IsVisible = true;
                }
                else if (a == 1)
                {
                    S2_L.SetPlayer(scratchList[1], 0);
                    S2_L.IsVisible = true;
                }
                else if (a == 2)
                {
                    S3_L.SetPlayer(scratchList[2], 0);
                    S3_L.IsVisible = true;
                }
            }
            // The injured cards follow the same reset-then-fill pattern as the scratch cards,
            // counting with i declared at the top. A fourth or later injured player is counted but
            // not shown.
            I1_L.SetPlayer(null, 0);
            I1_L.IsVisible = false;
            I2_L.SetPlayer(null, 0);
            I2_L.IsVisible = false;
            I3_L.SetPlayer(null, 0);
            I3_L.IsVisible = false;
            foreach (Player p in League.GetInjuredPlayers(team))
            {
                if (i == 0)
                {
                    I1_L.SetPlayer(p, 0);
                    I1_L.IsVisible = true;
                }
                else if (i == 1)
                {
                    I2_L.SetPlayer(p, 0);
                    I2_L.IsVisible = true;
                }
                else if (i == 2)
                {
                    I3_L.SetPlayer(p, 0);
                    I3_L.IsVisible = true;
                }
                i++;
            }

            foreach (LineupCard l in FowardCardsLine)
            {
                l.CanClick = edit;
            }

            foreach (LineupCard l in DefenseCardsLine)
            {
                l.CanClick = edit;
            }

            foreach (LineupCard l in GoalieCardsLine)
            {
                l.CanClick = edit;
            }
            // Power-play and penalty-kill cards are filled by their own views for the currently
            // active unit, not here.
            SetPowerPlayView();
            SetPenaltyKillView();

            CO1_L.SetCoach(team.HeadCoach, 0);
            // Only the Major league shows all three coaches; other leagues show only the head
            // coach, and the two other cards are hidden without being refilled.
            if (League.ActiveLeague == LeagueId.Major)
            {
                CO2_L.SetCoach(team.AssociateCoach, 1);
                CO3_L.SetCoach(team.AssistantCoach, 2);
                CO2_L.IsVisible = true;
                CO3_L.IsVisible = true;
            }
            else
            {
                CO2_L.IsVisible = false;
                CO3_L.IsVisible = false;
            }
            foreach (LineupCard l in PowerPlayCardsLine)
            {
                l.CanClick = edit;
            }
            foreach (LineupCard l in PenaltyKillCardsLine)
            {
                l.CanClick = edit;
            }
            foreach (LineupCard l in CoachesCardLine)
            {
                l.CanClick = edit;
            }
        }

        /// <summary>
        /// Both the top grid and the settings icon open the team picker. The selection takes effect
        /// on Unfocused, so the team changes once the picker closes, not on every index change.
        /// </summary>
        private void SetGesture()
        {
            TapGestureRecognizer recognizer = new TapGestureRecognizer();
            recognizer.Tapped += async (object sender, EventArgs e) =>
            {
                // Enabling and focusing the picker is posted to the main thread, because the
                // picker is a UI control.
                Device.BeginInvokeOnMainThread(() =>
                {
                    teamPicker.IsEnabled = true;
                    teamPicker.Focus();
                });
            };
            // Press handlers already on the grid are cleared before the tap recognizer is added.
            LayoutFactory.ClearPressAndLongPress(gridTopViewLine);
            gridTopViewLine.GestureRecognizers.Add(recognizer);
            teamPicker.Unfocused += TeamPicker_Unfocused;
            settingBackground_Line.Tapped += () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    teamPicker.IsEnabled = true;
                    teamPicker.Focus();
                });
            };
        }

        /// <summary>
        /// Passes the current ViewMode and FromLeague to every player card so each one shows the
        /// matching detail. The scratch and injured cards are included even when they are hidden,
        /// so they are ready when they are shown.
        /// </summary>
        private void SetLineupCardDescription()
        {
            LeagueId league = FromLeague;
            foreach (LineupCard l in FowardCardsLine)
            {
                l.SetDescription(ViewMode, league);
            }
            foreach (LineupCard l in DefenseCardsLine)
            {
                l.SetDescription(ViewMode, league);
            }
            foreach (LineupCard l in GoalieCardsLine)
            {
                l.SetDescription(ViewMode, league);
            }
            foreach (LineupCard l in PowerPlayCardsLine)
            {
                l.SetDescription(ViewMode, league);
            }
            foreach (LineupCard l in PenaltyKillCardsLine)
            {
                l.SetDescription(ViewMode, league);
            }

            I1_L.SetDescription(ViewMode, league);
            I2_L.SetDescription(ViewMode, league);
            I3_L.SetDescription(ViewMode, league);
            S1_L.SetDescription(ViewMode, league);
            S2_L.SetDescription(ViewMode, league);
            S3_L.SetDescription(ViewMode, league);
        }

        /// <summary>
        /// Runs when the picker closes. A negative index means nothing was selected, and the page
        /// is left unchanged.
        /// </summary>
        private void TeamPicker_Unfocused(object sender, FocusEventArgs e)
        {
            int selectedTeamIndex = teamPicker.SelectedIndex;
            if (selectedTeamIndex >= 0)
            {
                // The picker leaves out the user's team (see Constructor), so its index is
                // looked up in that same list, then mapped back to TeamList for the shoulders.
                Team = TeamList.Where(x => x.ID != UserTeam.ID).ElementAt(selectedTeamIndex);
                // SelectedIndex records the team's position in the full TeamList, which includes
                // the user's team, not its position in the picker.
                SelectedIndex = TeamList.IndexOf(Team);
                SetTeamData();
            }
        }

        /// <summary>
        /// Resets the toolbar to the team colour each time the page appears again.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Controller.SetToolbarColor(Controller.GetPrimaryColor(Team));

            // When the app asks for an interstitial, the previous one is removed before a new one
            // is requested.
            if (Controller.App.MustShowIntersitial > 0)
            {
                Controller.RemoveIntersitial();
                Controller.Intersitial();
            }
        }

        /// <summary>
        /// Puts each player's own team logo in the top-right corner of the card. Empty cards and
        /// prospects are skipped.
        /// </summary>
        public void ShowLogo()
        {
            // All card lists are assigned together in SetViewLine, so checking the forward list is
            // enough to know they all exist.
            if (FowardCardsLine != null)
            {
                foreach (LineupCard l in FowardCardsLine)
                {
                    if (l.Player != null && !l.Player.IsProspect)
                    {
                        l.SetTopRightImage(Controller.GetTeamLogo(l.Player.GetTeam(), ImageSize.Small, false));
                    }
                }

                foreach (LineupCard l in DefenseCardsLine)
                {
                    if (l.Player != null && !l.Player.IsProspect)
                    {
                        l.SetTopRightImage(Controller.GetTeamLogo(l.Player.GetTeam(), ImageSize.Small, false));
                    }
                }

                foreach (LineupCard l in GoalieCardsLine)
                {
                    if (l.Player != null && !l.Player.IsProspect)
                    {
                        l.SetTopRightImage(Controller.GetTeamLogo(l.Player.GetTeam(), ImageSize.Small, false));
                    }
                }

                foreach (LineupCard l in PowerPlayCardsLine)
                {
                    if (l.Player != null && !l.Player.IsProspect)
                    {
                        l.SetTopRightImage(Controller.GetTeamLogo(l.Player.GetTeam(), ImageSize.Small, false));
                    }
                }

                foreach (LineupCard l in PenaltyKillCardsLine)
                {
                    if (l.Player != null && !l.Player.IsProspect)
                    {
                        l.SetTopRightImage(Controller.GetTeamLogo(l.Player.GetTeam(), ImageSize.Small, false));
                    }
                }
            }
        }

        /// <summary>
        /// Hides the injury mark on forward, defense and goalie cards that hold a non-prospect
        /// player. Power-play and penalty-kill cards keep theirs.
        /// </summary>
        private void HideInjuries()
        {
            if (FowardCardsLine != null)
            {
                foreach (LineupCard l in FowardCardsLine)
                {
                    if (l.Player != null && !l.Player.IsProspect)
                    {
                        l.HideInjury();
                    }
                }

                foreach (LineupCard l in DefenseCardsLine)
                {
                    if (l.Player != null && !l.Player.IsProspect)
                    {
                        l.HideInjury();
                    }
                }

                foreach (LineupCard l in GoalieCardsLine)
                {
                    if (l.Player != null && !l.Player.IsProspect)
                    {
                        l.HideInjury();
                    }
                }
            }
        }
    }
}
