/*
 * Handles taps and presses on the trade screen. SetUniqueGestures wires the team headers, trade
 * cards, bottom navigation, team picker, trade-block arrows and buttons. Some buttons open
 * sortable lists for editing the user's trade block or untradeable list, or for browsing every
 * other team's block; others open salary retention or run the trade finder. Handlers share page
 * state: TeamTop, TeamBottom, TeamBlock, the Players/Picks Top/Bottom collections and the trade
 * cards. OnButtonTradeClicked either checks a trade through Verification and then runs
 * ExecuteTrade, or, when IsFromRoster is set, moves players and picks straight between the two
 * teams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using Microcharts;
using Rg.Plugins.Popup.Services;
using SkiaSharp;
using Xamarin.Forms;
using Entry = Microcharts.Entry;
using Alert = LANTALIO.Notifications.Alert;
using Device = Xamarin.Forms.Device;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View {
    public partial class Trade : HLMPage {

        /// <summary>
        /// Replaces the top team and clears the side ClearPlayers(true) handles, then repaints the
        /// top header before recolouring the bottom cards against the new team's needs.
        /// </summary>
        void ChangeTopTeam(Team team) {
            TeamTop = team;
            ClearPlayers(true);
            topTeamTrade.SetTeam(TeamTop);
            // Each bottom card's colour is reset first, so a green mark left over from the
            // previous top team does not survive. Outside roster mode, a card turns green when
            // TeamTop's trade block needs its player. If the player is not needed or is null, the
            // card's pick is checked instead.
            foreach (var card in BottomTradeCards) {
                card.ClearNameColor();
                if(IsFromRoster == false) {
                    if (card.Player != null && TeamTop.TradeBlock.IsNeed(card.Player, false)) {
                        card.SetNameColor(Color.Green);
                    } else if (card.Pick != null && TeamTop.TradeBlock.IsNeed(card.Pick)) {
                        card.SetNameColor(Color.Green);
                    }    
                }
            }
            // SetInfo runs last, so it sees the new TeamTop and the cleared selection.
            SetInfo();
        }

        /// <summary>
        /// Picks the fill colour from three bands: below 45 uses the Poor colour, above 55 the High
        /// colour, and 45 to 55 inclusive keeps the Null colour. For example, 44 gives Poor, 50
        /// gives Null and 56 gives High. The bar's start label is TeamTop's short city and its end
        /// label is TeamBottom's.
        /// </summary>
        void UpdateProgressBar(int progress) {
            Color col = Controller.GetColor(Motivation.Null);
            if(progress < 45) {
                col = Controller.GetColor(Motivation.Poor);
            } else if(progress > 55) {
                col = Controller.GetColor(Motivation.High);
            }
            tradeProgress.SetProgress(progress);
            tradeProgress.InsideColor = col;
            tradeProgress.StartText = TeamTop.ShortCity;
            tradeProgress.EndText = TeamBottom.ShortCity;
        }

        /// <summary>
        /// Left empty; this page attaches all of its handlers in SetUniqueGestures.
        /// </summary>
        public override void SetGestures() {
        }

        /// <summary>
        /// Teams are sorted by City on every call, so the arrows step alphabetically whatever the
        /// order of Teams. Stepping left from index 0 wraps to the last team; with 30 teams, index
        /// 0 becomes 29.
        /// </summary>
        void TradeBlockArrowLeft() {
            var teams = Teams.OrderBy(x => x.City).ToList();
            int index = teams.IndexOf(TeamBlock);
            index--;
            if(index == -1) {
                index = teams.Count() - 1;
            }
            TeamBlock = teams[index];
            // When the step lands on the user's own team, TeamBlock still changes, but the bottom
            // trade partner stays as it was. Page 1 is shown in both cases.
            if(TeamBlock.ID != UserTeam.ID) {
                ChangeBottomTeam(TeamBlock, true);
            }
            ShowPage(1);
        }

        /// <summary>
        /// Stepping right from the last index wraps to 0. If TeamBlock is not in the list, IndexOf
        /// gives -1 and the step lands on index 0.
        /// </summary>
        void TradeBlockArrowRight() {
            var teams = Teams.OrderBy(x => x.City).ToList();
            int index = teams.IndexOf(TeamBlock);
            index++;
            if(index == teams.Count()) {
                index = 0;
            }
            TeamBlock = teams[index];
            if(TeamBlock.ID != UserTeam.ID) {
                ChangeBottomTeam(TeamBlock, true);
            }
            ShowPage(1);
        }

        public override void SetUniqueGestures() {
            // Tapping the bottom header hides the trade layout and shows the all-team layout,
            // built with false. The top header only gets the same handler in roster mode, and
            // there it builds with true.
            bottomTeamTrade.AddGesture(() => {
                allTeamLayout.IsVisible = true;
                tradeLayout.IsVisible = false;
                BuildAllTeam(false);
            });
            if(IsFromRoster) {
                topTeamTrade.AddGesture(() => {
                    allTeamLayout.IsVisible = true;
                    tradeLayout.IsVisible = false;
                    BuildAllTeam(true);
                });    
            }

            // Each press closure captures its own card and a side flag: true for top cards, false
            // for bottom cards. All cards share one long-press handler.
            foreach (TradeCard tc in TopTradeCards) {
                tc.SetPress(data => TradeCardPress(tc, data, true));
                tc.SetLongPress(TradeCardLongPress);
            }
            foreach (TradeCard tc in BottomTradeCards) {
                tc.SetPress(data => TradeCardPress(tc, data, false));
                tc.SetLongPress(TradeCardLongPress);
            }
            bottomNav.SetOnClick(0, () => ShowPage(0));
            bottomNav.SetOnClick(1, () => ShowPage(1));
            bottomNav.SetOnClick(2, () => ShowPage(2), false);
            // Tapping the team selection area or the block team label enables and focuses the
            // picker on the main thread. The choice is handled in Picker_Unfocused.
            var grTeam = new TapGestureRecognizer();
            grTeam.Tapped += async (sender, e) => {
                Device.BeginInvokeOnMainThread(() => {
                    picker.IsEnabled = true;
                    picker.Focus();
                });
            };
            teamSelection.GestureRecognizers.Add(grTeam);
            lblBlockTeamName.OnClick = () => {
                Device.BeginInvokeOnMainThread(() => {
                    picker.IsEnabled = true;
                    picker.Focus();
                });
            };
            picker.Unfocused += Picker_Unfocused;
            var grArrowLeft = new TapGestureRecognizer();
            grArrowLeft.Tapped += (sender, e) => {
                TradeBlockArrowLeft();
            };
            arrowLeft.GestureRecognizers.Add(grArrowLeft);
            var grArrowRight = new TapGestureRecognizer();
            grArrowRight.Tapped += (sender, e) => {
                TradeBlockArrowRight();
            };
            arrowRight.GestureRecognizers.Add(grArrowRight);
            blockEdit.Tapped = () => {
                List<Player> players = new List<Player>();
                List<int> blockIDs = new List<int>();
                foreach (Skater s in UserTeam.GetSkaters()) {
                    if (!UserTeam.TradeBlock.IsUntradeable(s)) {
                        players.Add(s);
                    }
                }
                foreach (Goalie g in UserTeam.GetGoalies()) {
                    if (!UserTeam.TradeBlock.IsUntradeable(g)) {
                        players.Add(g);
                    }
                }
                foreach (Player p in UserTeam.TradeBlock.OnTheBlock) {
                    blockIDs.Add(p.ID);
                }
                var leagueBlock = SetTradeBlockPlayer(UserTeam, players.Where(x => x.AutoGenerated == false).OrderByDescending(x => x.Value).ToList(), false, false);
                leagueBlock.Press += (data) => {
                    // The pressed item's Text holds a row index; GetId turns it into a player ID,
                    // which is looked up in League.
                    int row = Convert.ToInt32(((IOnClick)data).Text);
                    var p = League.GetPlayer(leagueBlock.GetId(row));
                    // A tap toggles the player's block membership by ID. Adding is refused with an
                    // error once three players are already on the block; that tap changes nothing.
                    // With three on the block, tapping one of them removes it, leaving two.
                    if(UserTeam.TradeBlock.OnTheBlock.Where(x => x.ID == p.ID).Count() > 0) {
                        UserTeam.TradeBlock.OnTheBlock.Remove(p);
                        leagueBlock.UnSelect(leagueBlock.Ids.IndexOf(p.ID));
                        leagueBlock.Refresh();
                    } else {
                        if (UserTeam.TradeBlock.OnTheBlock.Count >= 3) {
                            PopupNavigation.Instance.PushAsync(new Notification("You can only have 3 players on the trade block", NotificationType.Error));
                            return;
                        }
                        UserTeam.TradeBlock.OnTheBlock.Add(p);
                        leagueBlock.AddSelect(leagueBlock.Ids.IndexOf(p.ID));
                        leagueBlock.Refresh();
                    }
                };
                // A long press opens the player card for that row and leaves the block unchanged.
                leagueBlock.LongPress = (data) => {
                    int x = Convert.ToInt32(((IOnClick)data).Text);
                    Controller.Push(new PlayerCard(League.GetPlayer(leagueBlock.GetId(x))));
                };
                // The header clicks and the preselection are added after Build. Each header click
                // sorts its column (1 to 10) by a fixed kind: name, number, text, potential,
                // salary or salary year.
                leagueBlock.Build();
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.ShortName, 1); }, 1);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Number, 2); }, 2);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Text, 3); }, 3);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Text, 4); }, 4);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Number, 5); }, 5);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Number, 6); }, 6);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Potential, 7); }, 7);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Number, 8); }, 8);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Salary, 9); }, 9);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.SalaryYear, 10); }, 10);
                // GetRow maps each saved ID back to its row, so players already on the block start
                // selected.
                foreach (int id in blockIDs) {
                    leagueBlock.AddSelect(leagueBlock.GetRow(id));
                }
                Controller.Push(new GenericView("Edit Trade Block", leagueBlock, false));
            };
            // Mirrors the trade-block editor for the untradeable list. Players already on the
            // block are left out, and the same three-player cap applies.
            blockEditUntradeable.Tapped = () => {
                List<Player> players = new List<Player>();
                List<int> untradeableIDs = new List<int>();
                foreach (Skater s in UserTeam.GetSkaters()) {
                    if (!UserTeam.TradeBlock.IsOnTheBlock(s)) {
                        players.Add(s);
                    }
                }
                foreach (Goalie g in UserTeam.GetGoalies()) {
                    if (!UserTeam.TradeBlock.IsOnTheBlock(g)) {
                        players.Add(g);
                    }
                }
                foreach (Player p in UserTeam.TradeBlock.Untradeable) {
                    untradeableIDs.Add(p.ID);
                }
                var leagueBlock = SetTradeBlockPlayer(UserTeam, players.Where(x => x.AutoGenerated == false).OrderByDescending(x => x.Value).ToList(), false, false);
                leagueBlock.Press += (data) => {
                    int row = Convert.ToInt32(((IOnClick)data).Text);
                    var p = League.GetPlayer(leagueBlock.GetId(row));
                    // A tap toggles untradeable status by ID. A fourth addition is refused with an
                    // error and changes nothing.
                    if (UserTeam.TradeBlock.Untradeable.Where(x => x.ID == p.ID).Count() > 0) {
                        UserTeam.TradeBlock.Untradeable.Remove(p);
                        leagueBlock.UnSelect(leagueBlock.Ids.IndexOf(p.ID));
                        leagueBlock.Refresh();
                    } else {
                        if (UserTeam.TradeBlock.Untradeable.Count >= 3) {
                            PopupNavigation.Instance.PushAsync(new Notification("You can only have 3 untradeable players", NotificationType.Error));
                            return;
                        }
                        UserTeam.TradeBlock.Untradeable.Add(p);
                        leagueBlock.AddSelect(leagueBlock.Ids.IndexOf(p.ID));
                        leagueBlock.Refresh();
                    }
                };
                leagueBlock.LongPress = (data) => {
                    int x = Convert.ToInt32(((IOnClick)data).Text);
                    Controller.Push(new PlayerCard(League.GetPlayer(leagueBlock.GetId(x))));
                };
                leagueBlock.Build();
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.ShortName, 1); }, 1);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Number, 2); }, 2);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Text, 3); }, 3);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Text, 4); }, 4);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Number, 5); }, 5);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Number, 6); }, 6);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Potential, 7); }, 7);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Number, 8); }, 8);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Salary, 9); }, 9);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.SalaryYear, 10); }, 10);
                foreach (int id in untradeableIDs) {
                    leagueBlock.AddSelect(leagueBlock.GetRow(id));
                }
                Controller.Push(new GenericView("Edit Untradeable", leagueBlock, false));
            };
            // Builds a fresh position badge list with ALL first and active, and sets TradeFinder.
            // It then gathers the block players of every team except the user's, sorted by Value,
            // highest first.
            btnViewTradeBlock.OnClick = () => {
                LeagueTradeBlockPositions = LayoutFactory.SetBadgeList(new string[] { "ALL", "LW", "C", "RW", "D", "G" });
                LeagueTradeBlockPositions[0].SetActive(true);
                TradeFinder = true;
                List<Player> players = new List<Player>();
                foreach (Team t in League.TeamList.Where(x => x.ID != UserTeam.ID)) {
                    players.AddRange(t.TradeBlock.OnTheBlock);
                }
                var leagueBlock = SetTradeBlockPlayer(UserTeam, players.OrderByDescending(x => x.Value).ToList(), false, true);
                leagueBlock.LongPress = (data) => {
                    int x = Convert.ToInt32(((IOnClick)data).Text);
                    Controller.Push(new PlayerCard(League.GetPlayer(leagueBlock.GetId(x))));
                };
                // Choosing a player empties the bottom selection and loads that player's team as
                // the bottom team. It then activates only the position badges that team needs,
                // fills the trade finder list and shows page 0.
                leagueBlock.Press = (data) => {
                    int row = Convert.ToInt32(((IOnClick)data).Text);
                    PlayersBottom.Clear();
                    ClearPlayers(false);
                    var p = League.GetPlayer(leagueBlock.GetId(row));
                    ChangeBottomTeam(League.GetTeam(p.TeamID), true);
                    List<Position> poss = new List<Position>();
                    // For example, if the team's needs are C and D, the C and D badges become
                    // active and LW, RW and G inactive. ALL is not touched by this loop.
                    TeamBottom.TradeBlock.Needs.ForEach(x => poss.Add(x.Position));
                    // Index 0 of the badge list is "ALL", so the loop starts at 1. Each other badge's
                    // text (LW, C, RW, D, G) is the name of its Position.
                    for (int y = 1; y < LeagueTradeBlockPositions.Count; y++) {
                        // Enum.Parse fails on any badge text that is not a Position name, so the
                        // badge labels past ALL must match the enum.
                        var pos = (Position)Enum.Parse(typeof(Position), LeagueTradeBlockPositions[y].Text);
                        if (poss.Contains(pos)) {
                            LeagueTradeBlockPositions[y].SetActive(true);
                        } else {
                            LeagueTradeBlockPositions[y].SetActive(false);
                        }
                    }
                    SetTradeFinderList(TeamBottom);
                    ShowPage(0);
                };
                leagueBlock.Build();
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.ShortName, 1); }, 1);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Number, 2); }, 2);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Text, 3); }, 3);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Text, 4); }, 4);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Number, 5); }, 5);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Number, 6); }, 6);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Potential, 7); }, 7);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Number, 8); }, 8);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.Salary, 9); }, 9);
                leagueBlock.AddHeaderClick(() => { leagueBlock.OrderBy(Enumerable.Order.SalaryYear, 10); }, 10);
                var view = new GenericView("On The Block", leagueBlock, false);
                view.Build();
                // The Filter toolbar item gets the same badge list object, so whatever
                // PositionFilter changes there is what the press handler above reads and sets.
                view.AddToolbarItem("Filter", "icfilter.png", () => {
                    Controller.Push(new PositionFilter(LeagueTradeBlockPositions));
                });
                Controller.Push(view);
            };
            // Collects, for each side, the Retention of cards whose player has a valid contract
            // that can be retained. The lists follow card order and go to the SalaryRetention
            // popup together with both teams and player lists. OnSalaryRetentionClosed is called
            // when the popup closes.
            lblRetainSalary.OnClick = () => {
                List<float> topRetention = new List<float>();
                List<float> bottomRetention = new List<float>();

                foreach (var tc in TopTradeCards.Where(x => x.Player != null && x.Player.HasValidContract() && x.Player.Contract.CanBeRetain())) {
                    topRetention.Add(tc.Retention);
                }
                foreach (var tc in BottomTradeCards.Where(x => x.Player != null && x.Player.HasValidContract() && x.Player.Contract.CanBeRetain())) {
                    bottomRetention.Add(tc.Retention);
                }
                PopupNavigation.Instance.PushAsync(new SalaryRetention(TeamTop, TeamBottom, PlayersTop, PlayersBottom, topRetention, bottomRetention, OnSalaryRetentionClosed));
            };
            // The trade finder is filled for TeamBlock, the team chosen with the arrows or picker,
            // not for TeamBottom.
            btnFindTrade.OnClick = () => {
                SetTradeFinderList(TeamBlock);
            };
            btnTrade.OnClick = () => {
                OnButtonTradeClicked();
            };
        }

        /// <summary>
        /// In normal mode, HelpTrade and CheckTrade both run on the current selections. response[0]
        /// is the Response. response[1] may be a Team, a Skater or Goalie, or a Pick, and supplies
        /// the name in the message. Its type is compared exactly, so a player counts only if it is
        /// exactly a Skater or a Goalie.
        /// </summary>
        async void OnButtonTradeClicked() {
            if (IsFromRoster == false) {
                List<float> retentionTop = GetRetentionList(true), retentionBottom = GetRetentionList(false);
                Help help = Verification.HelpTrade(PlayersTop, PlayersBottom, PicksTop, PicksBottom);
                var response = Verification.CheckTrade(PlayersTop, PlayersBottom, PicksTop, PicksBottom, TeamTop, TeamBottom, retentionTop, retentionBottom);
                Response r = (Response)response[0];
                Team t = (response[1] != null && response[1].GetType() == typeof(Team)) ? (Team)response[1] : null;
                Player p = (response[1] != null && (response[1].GetType() == typeof(Skater) || response[1].GetType() == typeof(Goalie))) ? (Player)response[1] : null;
                Pick pick = (response[1] != null && response[1].GetType() == typeof(Pick)) ? (Pick)response[1] : null;

                // The order decides the message: a Help warning wins even when the Response is
                // also bad. Then errors naming a team, a player or a pick are tried in that order,
                // and a plain error comes last. The confirm path is reached only when both Help
                // and Response are Ok.
                if(help != Help.Ok) {
                    await PopupNavigation.Instance.PushAsync(new Notification(Controller.GetMessage(help), NotificationType.Warning));
                } else if (r != Response.Ok && t != null) {
                    await PopupNavigation.Instance.PushAsync(new Notification(Controller.GetMessage(r, t.City), NotificationType.Error));
                } else if (r != Response.Ok && p != null) {
                    await PopupNavigation.Instance.PushAsync(new Notification(Controller.GetMessage(r, p.ShortName), NotificationType.Error));
                } else if (r != Response.Ok && pick != null) {
                    await PopupNavigation.Instance.PushAsync(new Notification(Controller.GetMessage(r, pick.ToString()), NotificationType.Error));
                } else if (r != Response.Ok) {
                    await PopupNavigation.Instance.PushAsync(new Notification(Controller.GetMessage(r), NotificationType.Error));
                } else {
                    // TRADE runs ExecuteTrade and CANCEL pops the popup. With ConfirmTrade on, an
                    // alert asks first. Otherwise the TRADE handler is invoked directly, so the
                    // trade runs with no popup.
                    List<CustomButton> buttons = LayoutFactory.GetButtons(new List<string>() { "TRADE", "CANCEL" }, new List<bool>() { false, true });
                    buttons[0].OnClick = () => {
                        ExecuteTrade();
                    };
                    buttons[1].OnClick = async () => {
                        await PopupNavigation.Instance.PopAsync();
                    };
                    if (League.GameConfig.ConfirmTrade) {
                        await PopupNavigation.Instance.PushAsync(new Alert(League.UserTeam, "Are you sure?", "", buttons));    
                    } else {
                        buttons[0].OnClick.Invoke();
                    }
                    
                }    
            } else {
                // In roster mode nothing happens when both sides are empty.
                if (PlayersTop.Count() + PlayersBottom.Count() + PicksTop.Count() + PicksBottom.Count() > 0) {
                    // A team with ID 100 on either side cannot take part in any pick move. For
                    // example, one player plus one pick with team 100 shows an error and moves
                    // nothing; players alone still go through.
                    if (TeamTop.ID == 100 || TeamBottom.ID == 100) {
                        if (PicksTop.Count() + PicksBottom.Count() > 0) {
                            await PopupNavigation.Instance.PushAsync(new Notification("Can't trade draft pick to this team", NotificationType.Error));
                            return;
                        }
                    }
                    // Top players and picks go to the bottom team and bottom ones to the top team.
                    // The success notice is awaited before both sides are cleared and SetInfo
                    // refreshes the page.
                    TradeRoster(TeamBottom, PlayersTop);
                    TradeRoster(TeamTop, PlayersBottom);
                    TradePick(TeamBottom, PicksTop);
                    TradePick(TeamTop, PicksBottom);
                    await PopupNavigation.Instance.PushAsync(new Notification("Trade successful", NotificationType.Success));
                    ClearPlayers(false);
                    ClearPlayers(true);
                    SetInfo();
                }
            }
        }
    }
}
