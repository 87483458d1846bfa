/*
 * Handles the taps that edit a team's lineup on this page, the options menu, the toolbar and the
 * reloads that happen when the active league changes. Cards with a negative Position are "Other"
 * extra slots that take a player from a popup list. Cards with a Position of zero or more are
 * lineup slots. Tapping cards marks them active, and a swap only runs when exactly two cards in
 * one group are active. The swap updates the team's lineup model first, then exchanges the two
 * cards' displayed players, unlocks both cards and refreshes the team totals. Team changes and
 * league changes rebuild the page through Constructor(ActivePage), with the badge touch handlers
 * cleared beforehand and set again afterwards.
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
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using LANTALIO.Notifications;
using Alert = LANTALIO.Notifications.Alert;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
    public partial class Lineup : HLMPage, IOnTeamChanged
	{
        /// <summary>
        /// Builds a popup list of skaters to fill an extra penalty-kill slot. Picking a row puts
        /// that skater on the card, marks it active and swaps at once if another penalty-kill card
        /// is already active.
        /// </summary>
        private void BuildQuickListPK(LineupCard card)
        {
            var rows = new List<string[]>();
            var ids = new List<int>();
            var count = 0;
            // Only skaters already on the lineup and not yet on the penalty kill are offered, with
            // the best defenders at the top. The row counter also indexes ids, so the third row
            // shows "2" and maps to ids[2].
            foreach (var player in UserTeam.GetSkaters().Where(x => Team.LineUp.OnLineup(x) && !Team.LineUp.IsOnPenaltyKill(x)).OrderByDescending(x => x.Defense))
            {
                rows.Add(new string[] { count.ToString(), " " + player.ShortFirstName + player.LastName, player.Position.ToString(), player.PlayerType.ToString(), player.Overall.ToString(), player.Offense.ToString(), player.Defense.ToString() });
                ids.Add(player.ID);
                count++;
            }
            var header = new string[] { "", "NAME", "POS", "PT", "OVR", "OFF", "DEF" };
            // Widths and alignments match the seven header columns by position. The index column
            // gets width 0, so it is not visible but its text is still read back on press.
            var lv = new DataListView(rows, header, Controller.Theme.RowColor, Controller.Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
            {
                Width = new int[] { 0, Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.Position), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat) },
                HeaderBackgroundColor = Controller.GetSecondaryColor(Team),
                HeaderTextColor = Color.White,
                TextAlignment = new TextAlignment[]{ TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center }
            };
            // Row order and id order are the same, so GetId(index) in the press handler returns
            // the player of the tapped row.
            lv.SetId(ids);
            lv.SetIsBounceEnabled(false);
            var ql = new QuickList();
            lv.Press =
            o => {
                // The handler assigned further down deactivates the card when the popup goes away.
                // It is cleared here so that a completed pick keeps the card active while the
                // popup is popped.
                ql.OnDisappearingAction = null;
                // The tapped item's text is the hidden index column, which is parsed back into the
                // row index.
                var index = Convert.ToInt32(((IOnClick)o).Text);
                var player = League.GetPlayer(lv.GetId(index), true);
                card.SetPlayer(player, 0);
                card.SetActive(true);
                // This card has just been activated. A count of two means another penalty-kill
                // card was already selected, so the swap runs straight away.
                if (PenaltyKillCards.Count(x => x.Active) == 2)
                {
                    MovePenaltyKill(PenaltyKillCards);
                }
                PopupNavigation.Instance.PopAsync(true);
            };
            lv.Build();
            ql.SetHeader(Controller.PrimaryColorFromBackground(Team, Theme.ContentColor), "Replace With");
            ql.SetDataListView(lv);
            // If the popup is dismissed without a pick, the card this list was opened for is set
            // inactive again.
            ql.OnDisappearingAction = () => { card.SetActive(false); };
            // The other extra slot is reset to its empty "Other" state, so only one extra slot
            // holds a picked player at a time. First throws if there is no second card with a
            // negative Position.
            var other = PenaltyKillCards.First(x => x.Position < 0 && x.Position != card.Position);
            other.SetActive(false);
            other.SetPlayer(null, 0);
            other.SetText("Other");
            other.SetNormalColor();
            PopupNavigation.Instance.PushAsync(ql, true);
        }

        /// <summary>
        /// Handles a tap on a penalty-kill card. When unlocked, a lineup slot tries a swap, which
        /// does nothing unless two cards are active. An empty extra slot opens the pick list, and a
        /// filled but inactive extra slot is emptied. When locked, the card's state is only changed
        /// and marked locked, and no swap is attempted.
        /// </summary>
        public void ListenerPenaltyKill(int position)
        {
            var card = PenaltyKillCards.First(x => x.Position == position);
            if (!Lock)
            {
                if (card.Position >= 0)
                {
                    //Normal move
                    MovePenaltyKill(PenaltyKillCards);
                    PenaltyKillCards.Count(x => x.Active);
                    return;
                }
                else
                {
                    if (card.Player == null)
                    {
                        //Press
                        BuildQuickListPK(card);
                        return;
                    }
                    // A filled extra slot that is no longer active goes back to the "Other"
                    // placeholder instead of keeping its player.
                    if (!card.Active)
                    {
                        card.SetPlayer(null, 0);
                        card.SetText("Other");
                        card.SetNormalColor();
                        return;
                    }
                    if (PenaltyKillCards.Count(x => x.Active) == 2)
                    {
                        //Normal move
                        MovePenaltyKill(PenaltyKillCards);
                        return;
                    }
                }
            }
            else
            {
                card.SetActive();
                card.SetLocked(true);
            }
        }

        /// <summary>
        /// Handles a tap on a goalie card. With auto-rotation on, the Lock check is skipped. Filled
        /// starter slots show an error, while extra slots can still be filled, cleared or swapped.
        /// Without auto-rotation, the unlocked path works like the penalty-kill listener but swaps
        /// through MovePlayer, and nothing happens while locked.
        /// </summary>
        public void ListenerGoalie(int position)
        {
            var card = GoalieCards.First(x => x.Position == position);

            if (Team.LineUp.AutoRotation)
            {
                if (card.Position >= 0 && card.Player != null)
                {
                    PopupNavigation.Instance.PushAsync(new Notification("Disable auto-rotation to edit your goaltenders", NotificationType.Error), true);
                }
                else if (card.Position < 0 && card.Player == null)
                {
                    BuildQuickListOther(Position.G, card);
                }
                else if (card.Position < 0 && !card.Active)
                {
                    //Deactivate Extra Player
                    card.SetPlayer(null, 0);
                    card.SetText("Other");
                    card.SetNormalColor();
                }
                else if (GoalieCards.Count(x => x.Active) == 2)
                {
                    MovePlayer(GoalieCards);
                }
                // Every auto-rotation branch, the error branch included, ends with the tapped card
                // set active and returns before the Lock handling.
                card.SetActive(true);
                return;
            }

            if (!Lock)
            {
                if (card.Position >= 0)
                {
                    //Normal move
                    MovePlayer(GoalieCards);
                    return;
                }
                else
                {
                    if (card.Player == null)
                    {
                        //Press
                        BuildQuickListOther(Position.G, card);
                        return;
                    }
                    if (!card.Active)
                    {
                        card.SetPlayer(null, 0);
                        card.SetText("Other");
                        card.SetNormalColor();
                        return;
                    }
                    if (GoalieCards.Count(x => x.Active) == 2)
                    {
                        //Normal move
                        MovePlayer(GoalieCards);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the players on the two active cards. Cards are taken in list order and SetActive()
        /// is called on each. If either card holds a goalie, SwitchGoalies is used. Otherwise
        /// skaters are switched, and an empty card passes its position so the other skater moves
        /// into it.
        /// </summary>
        public void MovePlayer(List<LineupCard> list)
        {
            if (list.Count(x => x.Active) == 2)
            {
                var count = 0;
                var people = new Player[2];
                var cards = new LineupCard[2];
                var activate = true;
                foreach (var item in list.Where(x => x.Active))
                {
                    item.SetActive();
                    people[count] = item.Player;
                    cards[count] = item;
                    count++;

                    // One goalie on either card is enough to send the pair to SwitchGoalies. An
                    // empty card never clears the flag.
                    if (item.Player != null && item.Player.Position == Position.G)
                    {
                        activate = false;
                    }
                }
                if (activate)
                {
                    // Casting null gives null, so an empty card is allowed. Pairs containing a
                    // goalie-position player went to the other branch.
                    var skaterOne = (Skater)people[0];
                    var skaterTwo = (Skater)people[1];

                    // If card 0 is an empty slot at position 5 and card 1 holds a skater, that
                    // skater is switched to position 5. When both cards are empty, the model is
                    // left unchanged.
                    if (skaterOne == null && skaterTwo != null)
                    {
                        Team.LineUp.Switch(skaterTwo, cards[0].Position);
                    }
                    else if (skaterTwo == null & skaterOne != null)
                    {
                        Team.LineUp.Switch(skaterOne, cards[1].Position);
                    }
                    else if (skaterOne != null && skaterTwo != null)
                    {
                        Team.LineUp.Switch(skaterOne, skaterTwo);
                    }
                }
                else
                {
                    Team.LineUp.SwitchGoalies((Goalie)people[0], (Goalie)people[1]);
                }
                // The displayed players are exchanged crosswise to match the model, so each card
                // now shows the other card's former player.
                cards[0].SetPlayer(people[1], ViewMode);
                cards[1].SetPlayer(people[0], ViewMode);
                cards[0].SetLocked(false);
                cards[1].SetLocked(false);
                SetTeamOverall();
                SetTeamData();
                GameControllerArray.SetActive();
            }
        }
        /// <summary>
        /// Same two-card collection as MovePlayer, but both skaters and both slot positions go to
        /// SwitchPowerPlay, and nulls are passed through as they are. Unlike MovePlayer,
        /// SetTeamData is not called afterwards.
        /// </summary>
        public void MovePowerPlay(List<LineupCard> list)
        {
            if (list.Count(x => x.Active) == 2)
            {
                var count = 0;
                var people = new Player[2];
                var cards = new LineupCard[2];
                foreach (var item in list.Where(x => x.Active))
                {
                    item.SetActive();
                    people[count] = item.Player;
                    cards[count] = item;
                    count++;
                }

                var skaterOne = (Skater)people[0];
                var skaterTwo = (Skater)people[1];

                Team.LineUp.SwitchPowerPlay(skaterOne, skaterTwo, cards[0].Position, cards[1].Position);

                cards[0].SetPlayer(people[1], ViewMode);
                cards[1].SetPlayer(people[0], ViewMode);
                cards[0].SetLocked(false);
                cards[1].SetLocked(false);

                // After the exchange, an extra slot is returned to its empty "Other" state instead
                // of showing the player that came out. Card 0 is checked first, and only one card
                // is reset.
                if (cards[0].Position < 0)
                {
                    cards[0].SetPlayer(null, 0);
                    cards[0].SetText("Other");
                    cards[0].SetNormalColor();
                }
                else if (cards[1].Position < 0)
                {
                    cards[1].SetPlayer(null, 0);
                    cards[1].SetText("Other");
                    cards[1].SetNormalColor();
                }

                SetTeamOverall();
                GameControllerArray.SetActive();
            }
        }
        /// <summary>
        /// Penalty-kill version of MovePowerPlay. It passes both skaters and positions to
        /// SwitchPenaltyKill and resets an extra slot afterwards in the same way.
        /// </summary>
        public void MovePenaltyKill(List<LineupCard> list)
        {
            if (list.Count(x => x.Active) == 2)
            {
                var count = 0;
                var people = new Player[2];
                var cards = new LineupCard[2];
                foreach (var item in list.Where(x => x.Active))
                {
                    item.SetActive();
                    people[count] = item.Player;
                    cards[count] = item;
                    count++;
                }

                var skaterOne = (Skater)people[0];
                var skaterTwo = (Skater)people[1];

                Team.LineUp.SwitchPenaltyKill(skaterOne, skaterTwo, cards[0].Position, cards[1].Position);

                cards[0].SetPlayer(people[1], ViewMode);
                cards[1].SetPlayer(people[0], ViewMode);
                cards[0].SetLocked(false);
                cards[1].SetLocked(false);

                if (cards[0].Position < 0)
                {
                    cards[0].SetPlayer(null, 0);
                    cards[0].SetText("Other");
                    cards[0].SetNormalColor();
                }
                else if (cards[1].Position < 0)
                {
                    cards[1].SetPlayer(null, 0);
                    cards[1].SetText("Other");
                    cards[1].SetNormalColor();
                }

                SetTeamOverall();
                GameControllerArray.SetActive();
            }
        }
        /// <summary>
        /// The options menu is shown only outside the offseason. Button 0 refills the best lines,
        /// with different flags for a minor team. Button 1 opens roster moves, button 2 switches
        /// league when minor leagues are enabled, and the last button just closes the menu.
        /// </summary>
        async void ShowOptionsMenu()
        {
            if (!League.Today.Offseason)
            {
                var buttons = LayoutFactory.GetLineupAlertButtons();
                buttons[0].OnClick = () =>
                {
                    PopupNavigation.Instance.PopAsync();
                    if (Team.IsMinor)
                    {
                        Team.LineUp.BestLines(true, true, true);
                    }
                    else
                    {
                        Team.LineUp.BestLines(false, false, true);
                    }

                    SetTeamData();
                };

                buttons[1].OnClick = () =>
                {
                    PopupNavigation.Instance.PopAsync();
                    Controller.Push(new RosterMove(), true);
                };

                if (League.GameConfig.MinorLeague)
                {
                    buttons[2].OnClick = () =>
                    {
                        PopupNavigation.Instance.PopAsync();
                        // Outside the offseason, the league switch goes through the app. Otherwise
                        // this page jumps to the user team of the other league.
                        if (!League.Today.Offseason)
                        {
                            Controller.App.OnLeagueChanged();
                        }
                        else
                        {
                            OnTeamChanged(Team.LeagueId == LeagueId.Major ? League.MinorUserTeam : League.UserTeam);
                        }
                    };
                }
                else
                {
                    // The button is removed before the last-button handler is assigned, so that
                    // handler lands on whichever button is last after removal.
                    buttons.RemoveAt(2);
                }
                buttons[buttons.Count - 1].OnClick = () =>
                {
                    PopupNavigation.Instance.PopAsync();
                };
                await PopupNavigation.Instance.PushAsync(new Alert(Team, "What would you like to do?", "", buttons, true, true), true);
            }
        }
        /// <summary>
        /// Taps on the top offense grid and the settings background both open the options menu.
        /// Bottom tabs 0 and 1 rebuild this page for that tab index. Tab 2 opens a view of the
        /// other teams in the active league.
        /// </summary>
        private void SetGesture()
        {
            var tgr = new TapGestureRecognizer();
            tgr.Tapped += async (s, e) => {
                ShowOptionsMenu();
            };
            LayoutFactory.ClearPressAndLongPress(gridTopOffense);
            gridTopOffense.GestureRecognizers.Add(tgr);

            settingBackground.Tapped = ShowOptionsMenu;

            bottomNav.SetOnClick(0, () => { Constructor(0); }, true);
            bottomNav.SetOnClick(1, () => { Constructor(1); }, true);
            bottomNav.SetOnClick(2, () =>
            {
                if (League.ActiveLeague == LeagueId.Major)
                {
                    // The opening team is the first non-user team by city name. First throws if
                    // the league has no team besides the user's.
                    Controller.Push(new LineupViewLine(League.TeamList.Where(x => x.ID != UserTeam.ID).ToList(), League.TeamList.Where(x => x.ID != UserTeam.ID).OrderBy(x => x.CityName).First(), false, false, League.ActiveLeague, true), true);
                }
                else
                {
                    Controller.Push(new LineupViewLine(League.MinorTeamList.Where(x => x.ID != MinorUserTeam.ID).ToList(), League.MinorTeamList.Where(x => x.ID != MinorUserTeam.ID).OrderBy(x => x.CityName).First(), false, false, League.ActiveLeague, true), true);
                }
            }, false);
        }

        /// <summary>
        /// Applies the current ViewMode and league to every card group and to I1, I2 and I3, so
        /// they all describe players the same way.
        /// </summary>
        private void SetLineupCardDescription()
        {
            var league = FromLeague;
            foreach (var item in FowardCards)
            {
                item.SetDescription(ViewMode, league);
            }
            foreach (var item in DefenseCards)
            {
                item.SetDescription(ViewMode, league);
            }
            foreach (var item in GoalieCards)
            {
                item.SetDescription(ViewMode, league);
            }
            foreach (var item in PowerPlayCards)
            {
                item.SetDescription(ViewMode, league);
            }
            foreach (var item in PenaltyKillCards)
            {
                item.SetDescription(ViewMode, league);
            }
            I1.SetDescription(ViewMode, league);
            I2.SetDescription(ViewMode, league);
            I3.SetDescription(ViewMode, league);
        }

        /// <summary>
        /// The model flag is set before the goalie cards are refreshed, because
        /// UpdateGoalieCardStatus reads it.
        /// </summary>
        void OnAutoRotationSwitchToggle(bool toggle)
        {
            Team.LineUp.AutoRotation = toggle;
            UpdateGoalieCardStatus();
        }

        /// <summary>
        /// Only starter goalie slots are disabled under auto-rotation, while extra slots stay
        /// enabled. CanClick stays true on every card, so taps still reach ListenerGoalie, which
        /// shows the error for filled starter slots.
        /// </summary>
        void UpdateGoalieCardStatus()
        {
            foreach (var card in GoalieCards)
            {
                if (card.Position >= 0)
                {
                    if (Team.LineUp.AutoRotation)
                    {
                        card.Disable();
                    }
                    else
                    {
                        card.Enable();
                    }
                }
                card.CanClick = true;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A pending interstitial is removed and shown again each time the page appears while
            // the counter is above zero.
            if (Controller.App.MustShowIntersitial > 0)
	        {
                Controller.RemoveIntersitial();
                Controller.Intersitial();
            }
            // If the active league changed while this page was hidden, the page switches to the
            // affiliate team and rebuilds.
            if (FromLeague != League.ActiveLeague)
            {
                OnTeamChanged();
            }
        }
        /// <summary>
        /// Switches to the current team's affiliate in the now-active league. For example, a major
        /// team with Affiliate 12 leads to the minor team with ID 12, and going back finds the
        /// major team whose Affiliate is 12. First throws if no affiliate matches.
        /// </summary>
        public override void OnTeamChanged()
        {
            // FromLeague is updated first so the next OnAppearing does not trigger this reload
            // again.
            FromLeague = League.ActiveLeague;
            if (League.ActiveLeague == LeagueId.Minor)
            {
                Team = League.MinorTeamList.First(x => x.ID == Team.Affiliate);
            }
            else
            {
                Team = League.TeamList.First(x => x.Affiliate == Team.ID);
            }
            // Badge touch handlers are cleared before the page is rebuilt and set again
            // afterwards, so the rebuild starts from cleared handlers.
            bdOffenseContract.ClearTouch();
            bdOffenseLock.ClearTouch();
            bdOffenseOverall.ClearTouch();
            bdOffensePotential.ClearTouch();
            bdOffenseStats.ClearTouch();
            Constructor(ActivePage);
            SetBadgesTouch();
        }

        /// <summary>
        /// Loads a given team directly, using the same rebuild sequence as the affiliate switch.
        /// </summary>
        public void OnTeamChanged(Team team)
        {
            Team = team;
            FromLeague = League.ActiveLeague;
            bdOffenseContract.ClearTouch();
            bdOffenseLock.ClearTouch();
            bdOffenseOverall.ClearTouch();
            bdOffensePotential.ClearTouch();
            bdOffenseStats.ClearTouch();
            Constructor(ActivePage);
            SetBadgesTouch();
        }

        /// <summary>
        /// These base-page hooks have empty bodies here.
        /// </summary>
        public override void SetText()
        {

        }

        public override void SetColors()
        {

        }

        public override void SetImages()
        {

        }

        public override void SetGestures()
        {

        }

        /// <summary>
        /// The toolbar's league button exists only when minor leagues are enabled. It runs the same
        /// switch as the options menu's third button.
        /// </summary>
        public override void SetToolbar()
        {
            if (League.GameConfig.MinorLeague)
            {
                InitToolbar();
                AddToolbarItem("League", "icrenew", () => {
                    if (!League.Today.Offseason)
                    {
                        Controller.App.OnLeagueChanged();
                    }
                    else
                    {
                        OnTeamChanged(Team.LeagueId == LeagueId.Major ? League.MinorUserTeam : League.UserTeam);
                    }
                });
            }
        }
    }
}
