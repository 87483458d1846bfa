/*
 * Builds and styles the team lineup page for one of two pages: page 0 shows the 5-on-5 forward
 * lines, defense pairs and goalies, and any other page number shows the power-play and
 * penalty-kill units. Constructor records the page, gives every LineupCard its observer and
 * numbered slot, fills team data, colors and line chemistry, and finally builds the
 * game-controller navigation grid for that page. The badge handlers share ViewMode and Lock with
 * the rest of the class: they switch which player detail the cards describe, or toggle locking.
 * LockBadgeTouch reads the card lists, so SetOffense, SetDefense and SetSpecialUnits must run
 * before it.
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

namespace LANTALIO.View {
    public partial class Lineup : HLMPage , IOnTeamChanged {
        /// <summary>
        /// Rebuilds the grid of focusable controls row by row, so each AddRow call is one
        /// navigation row. Rows are cleared first so a rebuild does not stack on old rows. Any
        /// ActivePage other than 0 takes the special-units branch. Initial focus goes to LW1 or to
        /// PP1.
        /// </summary>
        private void SetGameController() {
            GameControllerArray.ClearRows();
            GameControllerArray.ScrollView = svO;
            // Jumps the scroll view to the top without animation. The returned task is not
            // awaited, so the rows below are added straight away.
            svO.ScrollToAsync(0, 0, false);
            if (ActivePage == 0) {
                GameControllerArray.AddRow(new List<IGameController> { settingBackground });
                GameControllerArray.AddRow(new List<IGameController> { LW1, C1, RW1 });
                GameControllerArray.AddRow(new List<IGameController> { LW2, C2, RW2 });
                GameControllerArray.AddRow(new List<IGameController> { LW3, C3, RW3 });
                GameControllerArray.AddRow(new List<IGameController> { LW4, C4, RW4 });
                GameControllerArray.AddRow(new List<IGameController> { S1, S2, S3 });
                GameControllerArray.AddRow(new List<IGameController> { LD1, RD1 });
                GameControllerArray.AddRow(new List<IGameController> { LD2, RD2 });
                GameControllerArray.AddRow(new List<IGameController> { LD3, RD3 });
                GameControllerArray.AddRow(new List<IGameController> { SD1, SD2 });
                GameControllerArray.AddRow(new List<IGameController> { G1, G2 });
                GameControllerArray.AddRow(new List<IGameController> { G3, btnAutoRotation });
                GameControllerArray.AddRow(new List<IGameController> { I1, I2, I3 });
                GameControllerArray.SetActive(LW1);
            } else {
                GameControllerArray.AddRow(new List<IGameController> { settingBackground });
                GameControllerArray.AddRow(new List<IGameController> { PP1, PP2, PP3 });
                GameControllerArray.AddRow(new List<IGameController> { PP4, PP5, PP6 });
                GameControllerArray.AddRow(new List<IGameController> { PP1_2, PP2_2, PP3_2 });
                GameControllerArray.AddRow(new List<IGameController> { PP4_2, PP5_2, PP6_2 });
                GameControllerArray.AddRow(new List<IGameController> { PK1, PK2 });
                GameControllerArray.AddRow(new List<IGameController> { PK3, PK4 });
                GameControllerArray.AddRow(new List<IGameController> { PK5 });
                GameControllerArray.AddRow(new List<IGameController> { PK1_2, PK2_2 });
                GameControllerArray.AddRow(new List<IGameController> { PK3_2, PK4_2 });
                GameControllerArray.AddRow(new List<IGameController> { PK5_2 });
                GameControllerArray.SetActive(PP1);
            }

           
        }

        /// <summary>
        /// ViewMode codes as set by these handlers: 0 overall, 1 stats, 2 contract, 4 potential. No
        /// handler shown here sets 3. Each handler changes the mode, updates the badges, then
        /// refreshes the card text.
        /// </summary>
        private void OverallBadgeTouch() {
            ViewMode = 0;
            SetActiveBadge();
            SetLineupCardDescription();
        }

        private void ContractBadgeTouch() {
            ViewMode = 2;
            SetActiveBadge();
            SetLineupCardDescription();
        }

        private void StatsBadgeTouch() {
            ViewMode = 1;
            SetActiveBadge();
            SetLineupCardDescription();
        }

        private void PotentialBadgeTouch() {
            ViewMode = 4;
            SetActiveBadge();
            SetLineupCardDescription();
        }

        /// <summary>
        /// Flips Lock, then calls SetActive again on every card that is currently active, taken
        /// from all five card lists plus the extra cards. While locked, only the lock label shows
        /// and the four view-mode badges are hidden. Unlocking shows them again.
        /// </summary>
        private void LockBadgeTouch() {
            Lock = !Lock;
            List<LineupCard> cards = FowardCards.ToList();
            cards.Add(S1);
            cards.Add(S2);
            cards.Add(S3);
            cards.Add(SD1);
            cards.Add(SD2);
            cards.Add(G3);
            cards.AddRange(FowardCards);
            cards.AddRange(DefenseCards);
            cards.AddRange(GoalieCards);
            cards.AddRange(PowerPlayCards);
            cards.AddRange(PenaltyKillCards);
            foreach(LineupCard card in cards.Where(x => x.Active)) {
                card.SetActive();
            }
            lblOffenseLock.IsVisible = Lock;
            bdOffenseOverall.IsVisible = !Lock;
            bdOffensePotential.IsVisible = !Lock;
            bdOffenseStats.IsVisible = !Lock;
            bdOffenseContract.IsVisible = !Lock;
        }

        /// <summary>
        /// Ties each badge to its handler. The card lists and ViewMode must already be set up,
        /// because the handlers read them.
        /// </summary>
        private void SetBadgesTouch() {
            bdOffenseOverall.AddTouch(OverallBadgeTouch);
            bdOffenseContract.AddTouch(ContractBadgeTouch);
            bdOffenseStats.AddTouch(StatsBadgeTouch);
            bdOffensePotential.AddTouch(PotentialBadgeTouch);
            bdOffenseLock.AddTouch(LockBadgeTouch);
        }

        /// <summary>
        /// Order matters here. The cards get their observers and positions first, then team data
        /// and descriptions fill them in. SetGameController runs last, after the page's layouts
        /// have been shown or hidden. page 0 shows the 5-on-5 layout; any other value shows the
        /// special units.
        /// </summary>
        private void Constructor(int page) {
            ActivePage = page;
            Title = "Lineup";
            SetOffense();
            SetDefense();
            SetSpecialUnits();
            SetTeamData();
            SetLineupCardDescription();
            // In the offseason the alert is shown, and the settings control and the lock badge are
            // hidden.
            if (League.Today.Offseason) {
                stkAlertOffense.IsVisible = true;
                settingBackground.IsVisible = false;
                bdOffenseLock.IsVisible = false;
            }
            // One team color, chosen against the theme content color, enables touch on all the
            // badges, so they share a highlight.
            Color color = Controller.PrimaryColorFromBackground(Team, Theme.ContentColor);
            bdOffenseOverall.SetTouchEnabled(color);
            bdOffenseStats.SetTouchEnabled(color);
            bdOffenseContract.SetTouchEnabled(color);
            bdOffenseLock.SetTouchEnabled(color);
            bdOffensePotential.SetTouchEnabled(color);
            bdOffenseLock.SetTouchEnabled(color);
            lblOffenseLock.FontSize = Controller.Theme.SmallTextSize;
            lblOffenseLock.TextColor = Controller.Theme.MainTextColor;
            UpdateGoalieCardStatus();
            if (ActivePage == 0) {
                stk5on5.IsVisible = true;
                xLayout_SpecialUnits.IsVisible = false;
            } else {
                stk5on5.IsVisible = false;
                xLayout_SpecialUnits.IsVisible = true;
            }
            SetGameController();
        }

        /// <summary>
        /// Only turns badges off: each badge whose mode differs from ViewMode is set inactive, and
        /// the selected badge is left alone. For example, ViewMode 2 turns off overall, stats and
        /// potential and leaves contract unchanged. It also hides the lock label.
        /// </summary>
        private void SetActiveBadge() {
            lblOffenseLock.IsVisible = false;
            if (ViewMode != 0) {
                bdOffenseOverall.SetActive(false);
            }
            if (ViewMode != 1) {
                bdOffenseStats.SetActive(false);
            }
            if (ViewMode != 2) {
                bdOffenseContract.SetActive(false);
            }
            if (ViewMode != 4) {
                bdOffensePotential.SetActive(false);
            }
        }  

        private void SetOffense() {
            FowardCards = new List<LineupCard> { LW1, LW2, LW3, LW4, C1, C2, C3, C4, RW1, RW2, RW3, RW4, S1, S2, S3 };
            foreach(LineupCard card in FowardCards) {
                card.SetObserver(ListenerForward);
            }
            LW1.SetPosition(0);
            LW2.SetPosition(3);
            LW3.SetPosition(6);
            LW4.SetPosition(9);
            C1.SetPosition(1);
            C2.SetPosition(4);
            C3.SetPosition(7);
            C4.SetPosition(10);
            RW1.SetPosition(2);
            RW2.SetPosition(5);
            RW3.SetPosition(8);
            RW4.SetPosition(11);
            S1.SetPosition(12);
            S2.SetPosition(13);
            S3.SetPosition(-1);
        }

        /// <summary>
        /// Power-play skaters use positions 0 to 4 for unit 1 and 10 to 14 for unit 2, an offset of
        /// 10 between units. Unit is set to 1 or 2 on each card.
        /// </summary>
        private void SetSpecialUnits() {
            PowerPlayCards = new List<LineupCard> { PP1, PP2, PP3, PP4, PP5, PP6, PP1_2, PP2_2, PP3_2, PP4_2, PP5_2, PP6_2 };
            PP1.SetPosition(0);
            PP2.SetPosition(1);
            PP3.SetPosition(2);
            PP4.SetPosition(3);
            PP5.SetPosition(4);
            PP1.Unit = 1;
            PP2.Unit = 1;
            PP3.Unit = 1;
            PP4.Unit = 1;
            PP5.Unit = 1;
            PP6.Unit = 1;
            PP1_2.SetPosition(10);
            PP2_2.SetPosition(11);
            PP3_2.SetPosition(12);
            PP4_2.SetPosition(13);
            PP5_2.SetPosition(14);
            PP1_2.Unit = 2;
            PP2_2.Unit = 2;
            PP3_2.Unit = 2;
            PP4_2.Unit = 2;
            PP5_2.Unit = 2;
            PP6_2.Unit = 2;
            // The sixth power-play card of each unit holds no player. It is cleared, labeled
            // "Other" and given the normal color, and the negative positions -1 and -2 keep the
            // two units' Other cards apart.
            PP6.SetPosition(-1);
            PP6.SetPlayer(null, 0);
            PP6.SetText("Other");
            PP6.SetNormalColor();
            PP6_2.SetPosition(-2);
            PP6_2.SetPlayer(null, 0);
            PP6_2.SetText("Other");
            PP6_2.SetNormalColor();
            // Every power-play card, including the two Other cards, is flagged and reports to the
            // power-play listener.
            foreach (LineupCard card in PowerPlayCards) {
                card.SetObserver(ListenerPowerPlay);
                card.PowerPlayCard = true;
            }


            // Penalty-kill cards follow the same scheme with four skaters per unit: 0 to 3 for
            // unit 1 and 10 to 13 for unit 2. PK5 and PK5_2 are the Other cards, at -1 and -2.
            PenaltyKillCards = new List<LineupCard> { PK1, PK2, PK3, PK4, PK5, PK1_2, PK2_2, PK3_2, PK4_2, PK5_2 };
            foreach(LineupCard card in PenaltyKillCards) {
                card.SetObserver(ListenerPenaltyKill);
                card.PenaltyKillCard = true;
            }
            PK1.SetPosition(0);
            PK2.SetPosition(1);
            PK3.SetPosition(2);
            PK4.SetPosition(3);
            PK5.SetPosition(-1);
            PK5.SetPlayer(null,0);
            PK5.SetText("Other");
            PK5.SetNormalColor();
            PK1.Unit = 1;
            PK2.Unit = 1;
            PK3.Unit = 1;
            PK4.Unit = 1;
            PK5.Unit = 1;
            PK1_2.SetPosition(10);
            PK2_2.SetPosition(11);
            PK3_2.SetPosition(12);
            PK4_2.SetPosition(13);
            PK5_2.SetPosition(-2);
            PK5_2.SetPlayer(null, 0);
            PK5_2.SetText("Other");
            PK5_2.SetNormalColor();
            PK1_2.Unit = 2;
            PK2_2.Unit = 2;
            PK3_2.Unit = 2;
            PK4_2.Unit = 2;
            PK5_2.Unit = 2;
        }
        
        /// <summary>
        /// Defense slots alternate left and right per pair: for pair n, LD is 2(n-1) and RD is
        /// 2(n-1)+1, so pair 2 is 2 and 3. SD1 continues at 6 and SD2 gets -1. Goalies G1 and G2
        /// take 0 and 1, and G3 gets -1.
        /// </summary>
        private void SetDefense() {
            DefenseCards = new List<LineupCard> { LD1, LD2, LD3, RD1, RD2, RD3, SD1, SD2 };
            GoalieCards = new List<LineupCard> { G1, G2, G3 };
            foreach(LineupCard card in DefenseCards) {
                card.SetObserver(ListenerDefense);
            }

            foreach(LineupCard card in GoalieCards) {
                card.SetObserver(ListenerGoalie);
            }
            G1.SetPosition(0);
            G2.SetPosition(1);
            G3.SetPosition(-1);
            // Among the cards in this file, only G3 has CanClick set explicitly.
            G3.CanClick = true;
            SD1.SetPosition(6);
            SD2.SetPosition(-1);
            LD1.SetPosition(0);
            LD2.SetPosition(2);
            LD3.SetPosition(4);
            RD1.SetPosition(1);
            RD2.SetPosition(3);
            RD3.SetPosition(5);
            // The button's text color is derived from its team-color background, then Build
            // applies the settings.
            btnAutoRotation.Text = "AUTO ROTATION";
            btnAutoRotation.BackgroundColor = Controller.PrimaryColorFromBackground(Team, Theme.ContentColor);
            btnAutoRotation.TextColor = Controller.GetTextColor(btnAutoRotation.BackgroundColor);
            btnAutoRotation.Build();
        }
        

       


        /// <summary>
        /// Fills the header, the team ratings, colors, players, the injured grid and the line
        /// chemistry indicators.
        /// </summary>
        private void SetTeamData() {
            teamBackgroundColor.BackgroundColor = Controller.GetPrimaryColor(Team);
            settingBackground.IconBackgroundColor = Controller.GetPrimaryColor(Team);
            // Cap space appears in the text only when the league plays with a salary cap. The
            // label itself is visible only when the lineup reports that the salary cap is
            // required.
            if (League.GameConfig.SalaryCap) {
                lblTeamInformation.Text = "Cap Space: " + Conv.ToString(Team.CapSpace) + " Status: " + Team.Status.ToString();
            } else {
                lblTeamInformation.Text = "Status: " + Team.Status.ToString();
            }
            lblTeamInformation.IsVisible = Team.LineUp.SalaryCapRequired;
            teamLogo.Source = Controller.GetTeamLogo(Team, ImageSize.Medium);
            SetTeamOverall();
            SetColor();
            SetPlayers();
            // The injured-players grid is shown only if the league lists at least one injured
            // player for this team.
            GridInjured.IsVisible = League.GetInjuredPlayers(Team).Count() > 0;

            float[] factors = new float[] { Team.LineUp.GetOffenseLine(1).Count(x => x == null) > 0 ? 0 : Team.LineUp.GetCombinationFactor(Team.LineUp.GetLeftWing(1), Team.LineUp.GetCenter(1), Team.LineUp.GetRightWing(1)),
                                            Team.LineUp.GetOffenseLine(2).Count(x => x == null) > 0 ? 0 : Team.LineUp.GetCombinationFactor(Team.LineUp.GetLeftWing(2), Team.LineUp.GetCenter(2), Team.LineUp.GetRightWing(2)),
                                            Team.LineUp.GetOffenseLine(3).Count(x => x == null) > 0 ? 0 : Team.LineUp.GetCombinationFactor(Team.LineUp.GetLeftWing(3), Team.LineUp.GetCenter(3), Team.LineUp.GetRightWing(3)),
                                            Team.LineUp.GetOffenseLine(4).Count(x => x == null) > 0 ? 0 : Team.LineUp.GetCombinationFactor(Team.LineUp.GetLeftWing(4), Team.LineUp.GetCenter(4), Team.LineUp.GetRightWing(4)),
                                            Team.LineUp.GetDefensePair(1).Count(x => x == null) > 0 ? 0 : Team.LineUp.GetCombinationFactor(Team.LineUp.GetLeftDefense(1), Team.LineUp.GetRightDefense(1)),
                                            Team.LineUp.GetDefensePair(2).Count(x => x == null) > 0 ? 0: Team.LineUp.GetCombinationFactor(Team.LineUp.GetLeftDefense(2), Team.LineUp.GetRightDefense(2)),
                                            Team.LineUp.GetDefensePair(3).Count(x => x == null) > 0 ? 0: Team.LineUp.GetCombinationFactor(Team.LineUp.GetLeftDefense(3), Team.LineUp.GetRightDefense(3)) };
            StackLayout[] stackLayouts = new StackLayout[] { chemFOne, chemFTwo, chemFThree, chemFFour, chemDOne, chemDTwo, chemDThree };
            // Maps each factor to a color band. Up to 0.75 is Poor, so an incomplete line (0) is
            // Poor. Below 1.0 is Low, exactly 1 is Null, 1.15 and above is High, and anything
            // between 1 and 1.15 (for example 1.1) is Medium. The Null band needs an exact float
            // match to 1.
            for (int i = 0; i < 7; i++) {
                float value = factors[i];
                if (value <= 0.75) {
                    stackLayouts[i].BackgroundColor = Controller.GetColor(Motivation.Poor);
                } else if (value < 1.0) {
                    stackLayouts[i].BackgroundColor = Controller.GetColor(Motivation.Low);
                } else if (value == 1) {
                    stackLayouts[i].BackgroundColor = Controller.GetColor(Motivation.Null);
                } else if (value >= 1.15f) {
                    stackLayouts[i].BackgroundColor = Controller.GetColor(Motivation.High);
                } else {
                    stackLayouts[i].BackgroundColor = Controller.GetColor(Motivation.Medium);
                }
                
            }


        }

        /// <summary>
        /// Each rating is divided by 100 to give the bar fill. The displayed number is that
        /// fraction times 100 again, so a rating of 85 gives Percent 0.85 and Number "85".
        /// </summary>
        public  void SetTeamOverall() {
            progressOffense.Percent = (float)Team.Offense / 100f;
            progressDefense.Percent = (float)Team.Defense / 100f;
            progressGoalie.Percent = (float)Team.Goaltending / 100f;
            progressOffense.Number = (progressOffense.Percent * 100f).ToString();
            progressDefense.Number = (progressDefense.Percent * 100f).ToString();
            progressGoalie.Number = (progressGoalie.Percent * 100f).ToString();
        }

        /// <summary>
        /// Header and section labels take the team's secondary color, chosen against the theme
        /// content color. Each text color is computed from the background it sits on, so it stays
        /// readable whichever team color is used.
        /// </summary>
        public void SetColor() {
            SecondaryColor = Controller.SecondaryColorFromBackground(Team, Theme.ContentColor);

            xLayout.BackgroundColor = Controller.Theme.ContentColor;
            xLayout_SpecialUnits.BackgroundColor = Controller.Theme.ContentColor;

            lblTeamInformation.TextColor = Controller.Theme.TextColor;

            lblRW.BackgroundColor = SecondaryColor;
            lblC.BackgroundColor = SecondaryColor;
            lblLW.BackgroundColor = SecondaryColor;
            lblForwardInvisible.BackgroundColor = SecondaryColor;
            lblDefenseInvisible.BackgroundColor = SecondaryColor;
            lblDefenseScratchInvisible.BackgroundColor = SecondaryColor;
            lblGoalieInvisible.BackgroundColor = SecondaryColor;
            lblForwardScratchInvisible.BackgroundColor = SecondaryColor;

            lblRW.TextColor = Controller.GetTextColor(lblRW.BackgroundColor);
            lblC.TextColor = Controller.GetTextColor(lblC.BackgroundColor);
            lblLW.TextColor = Controller.GetTextColor(lblLW.BackgroundColor);

            // The four power-play and penalty-kill blocks share the secondary color and its
            // matching text color, and are all set to the small size.
            blockPP.SetColors(SecondaryColor, Controller.GetTextColor(SecondaryColor));
            blockPK.SetColors(SecondaryColor, Controller.GetTextColor(SecondaryColor));
            blockPP.SetSmallSize();
            blockPK.SetSmallSize();
            blockPP2.SetColors(SecondaryColor, Controller.GetTextColor(SecondaryColor));
            blockPK2.SetColors(SecondaryColor, Controller.GetTextColor(SecondaryColor));
            blockPP2.SetSmallSize();
            blockPK2.SetSmallSize();
            
            lblScratch.BackgroundColor = SecondaryColor;
            lblScratch1.BackgroundColor = SecondaryColor;
            lblScratch2.BackgroundColor = SecondaryColor;

            stkSratch.BackgroundColor = SecondaryColor;
            // lblScratchD and lblInjured take their text color from lblScratch's background, which
            // is also SecondaryColor.
            lblScratch.TextColor = Controller.GetTextColor(lblScratch.BackgroundColor);
            lblScratchD.TextColor = Controller.GetTextColor(lblScratch.BackgroundColor);
            lblInjured.TextColor = Controller.GetTextColor(lblScratch.BackgroundColor);

            lblD1.BackgroundColor = SecondaryColor;
            lblD2.BackgroundColor = SecondaryColor;
            lblD1.TextColor = Controller.GetTextColor(lblD1.BackgroundColor);
            lblD2.TextColor = Controller.GetTextColor(lblD2.BackgroundColor);
            stkSratchD.BackgroundColor = SecondaryColor;
            
            lblScratchD1.BackgroundColor = SecondaryColor;
            lblScratchD1.TextColor = Controller.GetTextColor(lblScratchD1.BackgroundColor);

            stkGoalie.BackgroundColor = SecondaryColor;
            lblGoalie1.BackgroundColor = SecondaryColor;
            // lblGoalie's text color is computed from lblD1's background, which was set to
            // SecondaryColor above.
            lblGoalie.TextColor = Controller.GetTextColor(lblD1.BackgroundColor);
            lblGoalie1.TextColor = Controller.GetTextColor(lblGoalie1.BackgroundColor);

            stkInjured.BackgroundColor = SecondaryColor;
            lblInjured1.BackgroundColor = SecondaryColor;
            lblInjured2.BackgroundColor = SecondaryColor;
            lblInjured1.TextColor = Controller.GetTextColor(lblInjured1.BackgroundColor);

            // Neutral areas such as the scroll view, the info strip and the separator use theme
            // colors rather than team colors.
            svO.BackgroundColor = Controller.Theme.ContentColor;
            stkTeamInformation.BackgroundColor = Controller.Theme.ItemColor;
            sepO.BackgroundColor = Controller.Theme.SeparatorColor;
        }


    }
}
