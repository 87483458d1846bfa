/*
 * Part of the trade screen: it applies salary-retention choices, shows popup menus for a single
 * player or draft pick that can preload a trade or ask TradeAI for offers, switches between the
 * trade builder, the trade block and history, and writes traded players and picks back into the
 * league's active roster. Popups live on PopupNavigation's stack, so handlers pop the current
 * popup before changing page through ShowPage. When the page was opened with TradeFinder set, they
 * clear the flag and pop the page through Controller. TradeRoster and TradePick save a changed
 * copy only when its text differs from the league's base list, and otherwise delete the stored
 * edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LANTALIO.Renderer;
using LANTALIO.Control;
using LANTALIO.Visual;
using LANTALIO.Enumerable;
using Hockey_Legacy_2.Model;
using Rg.Plugins.Popup.Services;
using Hockey_Legacy_2.Enumerable;
using SkiaSharp;
using LANTALIO.Notifications;
using Alert = LANTALIO.Notifications.Alert;

namespace LANTALIO.View
{
    public partial class Trade : HLMPage
    {
        /// <summary>
        /// Applies the percentages returned by the salary-retention dialog. Each list is matched by
        /// position to the cards that pass the filter, in card order: the i-th percent goes to the
        /// i-th card whose player has a valid contract that CanBeRetain allows. Each list needs at
        /// least one entry per matching card. An empty list leaves that side unchanged. SetInfo and
        /// SetValue then refresh the shown totals.
        /// </summary>
        private void OnSalaryRetentionClosed(List<float> percentTop, List<float> percentBottom)
        {
            int index = 0;
            if (percentTop.Count > 0)
            {
                foreach (TradeCard card in TopTradeCards.Where(x => x.Player != null && x.Player.HasValidContract() && x.Player.Contract.CanBeRetain()))
                {
                    card.SetRetention(percentTop[index]);
                    index++;
                }
            }
            // The counter is reset so the bottom list is read from its first entry, independently
            // of the top side.
            index = 0;
            if (percentBottom.Count > 0)
            {
                foreach (TradeCard card in BottomTradeCards.Where(x => x.Player != null && x.Player.HasValidContract() && x.Player.Contract.CanBeRetain()))
                {
                    card.SetRetention(percentBottom[index]);
                    index++;
                }
            }
            SetInfo();
            SetValue();
        }

        /// <summary>
        /// Opens a menu for one player with TRADE, FIND TRADE, VIEW PROFILE and CANCEL. The first
        /// three buttons take the team's primary colour as background, and CANCEL takes it as text
        /// colour.
        /// </summary>
        private void ShowFindTradeNotification(Player p, Team team)
        {
            List<CustomButton> buttons = LayoutFactory.GetButtons(new List<string> { "TRADE", "FIND TRADE", "VIEW PROFILE", "CANCEL" }, new List<bool> { false, false, false, true });
            buttons[0].BackgroundColor = Controller.GetPrimaryColor(team);
            buttons[1].BackgroundColor = Controller.GetPrimaryColor(team);
            buttons[2].BackgroundColor = Controller.GetPrimaryColor(team);
            buttons[3].TextColor = Controller.GetPrimaryColor(team);
            // Preloads the builder (page 0) with just this player. If the player belongs to the
            // user team, he goes on the user side against the current TeamBottom. Otherwise the
            // trade is set between the user team and the player's team, with him on the other
            // side.
            buttons[0].OnClick = () =>
            {
                PopupNavigation.Instance.PopAsync();
                ShowPage(0);
                if (team.ID == UserTeam.ID)
                {
                    SetDefinedTrade(UserTeam, TeamBottom, new List<Player> { p }, new List<Player> { }, new List<Pick> { }, new List<Pick> { });
                }
                else
                {
                    SetDefinedTrade(UserTeam, team, new List<Player> { }, new List<Player> { p }, new List<Pick> { }, new List<Pick> { });
                }
                if(TradeFinder)
                {
                    TradeFinder = false;
                    Controller.Pop();
                }
            };
            // Picks the trade type for an offer search. A negative player value gives Salary
            // before status is checked, so p.Value = -3 yields Salary even for a rebuilding team.
            // Otherwise a rebuilding team gives Selling, and anything else stays Normal.
            buttons[1].OnClick = () =>
            {
                TradeType tt = TradeType.Normal;
                if (p.Value < 0)
                {
                    tt = TradeType.Salary;
                }
                else if (team.Status == Status.Rebuilding || team.Status == Status.Rebuilding)
                {
                    tt = TradeType.Selling;
                }
                List<TradeOffer2> offer = new List<TradeOffer2>();
                // For another team's player, Buy builds offers for the user to acquire him, using
                // tt. For a user player, Sell2 runs for Selling and then Normal, and the merge
                // keeps only the first offer per counterpart team (Two.ID). Example: Selling gives
                // teams 4 and 7 and Normal gives 7 and 9, so the kept offers are 4 and 7 from
                // Selling and 9 from Normal.
                if (team.ID != UserTeam.ID)
                {
                    offer = TradeAI.Buy(p, UserTeam, tt, false);
                }
                else
                {
                    List<TradeOffer2> offers = TradeAI.Sell2(p, UserTeam, TradeType.Selling, false);
                    offers.AddRange(TradeAI.Sell2(p, UserTeam, TradeType.Normal, false));
                    foreach (TradeOffer2 t in offers)
                    {
                        if (offer.Count(x => x.Two.ID == t.Two.ID) == 0)
                        {
                            offer.Add(t);
                        }
                    }
                }
                // The menu is popped before either the offers popup or the "No trade found" alert
                // is pushed, so only one of them is shown on top.
                PopupNavigation.Instance.PopAsync(true);
                if (offer.Count > 0)
                {
                    // The notification's TradeOffer property supplies the offer that Accept passes
                    // to League.Trade and that Edit loads into the builder.
                    TradeNotification notification = new TradeNotification(offer);
                    notification.SetDismissable(true);
                    notification.GetDecline().OnClick = () =>
                    {
                        PopupNavigation.Instance.PopAsync();
                    };
                    notification.GetAccept().OnClick = () =>
                    {
                        List<CustomButton> confirmButtons = LayoutFactory.GetButtons(new List<string> { "TRADE", "CANCEL" }, new List<bool> { false, true });
                        // With ConfirmTrade on, this runs from the "Are you sure?" alert, so that
                        // alert is awaited off the stack first. With it off, this is called
                        // directly below and there is nothing extra to pop. On success the offer
                        // popup is popped and the trade block (page 1) is shown. On failure an
                        // error notification appears and the offer popup stays open.
                        confirmButtons[0].OnClick = async () =>
                        {
                            if (League.GameConfig.ConfirmTrade)
                            {
                                await PopupNavigation.Instance.PopAsync();
                            }
                            bool t = League.Trade(notification.TradeOffer);
                            if (t)
                            {
                                PopupNavigation.Instance.PopAsync();
                                ShowPage(1);
                                if (TradeFinder)
                                {
                                    TradeFinder = false;
                                    Controller.Pop();
                                }
                            }
                            else
                            {
                                Controller.Notification("Trade failed", NotificationType.Error);
                            }
                        };
                        confirmButtons[1].OnClick = () =>
                        {
                            PopupNavigation.Instance.PopAsync();
                        };
                        // The ConfirmTrade setting decides whether the user must confirm in an
                        // extra alert or the trade runs at once.
                        if (League.GameConfig.ConfirmTrade)
                        {
                            PopupNavigation.Instance.PushAsync(new Alert(League.UserTeam, "Are you sure?", "", confirmButtons, true, true), true);
                        }
                        else
                        {
                            confirmButtons[0].OnClick();
                        }
                    };
                    // Edit closes the offers popup and opens the selected offer in the builder, so
                    // the user can change it before trading.
                    notification.GetEdit().OnClick = () =>
                    {
                        PopupNavigation.Instance.PopAsync();
                        SetDefinedTrade(notification.TradeOffer);
                        ShowPage(0);
                        if (TradeFinder)
                        {
                            TradeFinder = false;
                            Controller.Pop();
                        }
                    };
                    PopupNavigation.Instance.PushAsync(notification, true);
                }
                else
                {
                    PopupNavigation.Instance.PushAsync(new Alert(team, "No trade found", "", null, false, false), true);
                }
            };
            // Closes the menu and pushes the player's profile page.
            buttons[2].OnClick = () =>
            {
                PopupNavigation.Instance.PopAsync();
                Controller.Push(new PlayerCard(p, true), true);
            };
            buttons[3].OnClick = () =>
            {
                PopupNavigation.Instance.PopAsync();
            };
            // The alert title joins ShortFirstName and LastName with no separator added here.
            PopupNavigation.Instance.PushAsync(new Alert(team, p.ShortFirstName + p.LastName, "", buttons, true, true), true);
        }

        /// <summary>
        /// Pick version of the menu, without a profile button, so CANCEL sits at index 2. The
        /// offer, confirmation and edit flow matches the player version.
        /// </summary>
        private void ShowFindTradeNotification(Pick p, Team team)
        {
            List<CustomButton> buttons = LayoutFactory.GetButtons(new List<string> { "TRADE", "FIND TRADE", "CANCEL" }, new List<bool> { false, false, true });
            buttons[0].BackgroundColor = Controller.GetPrimaryColor(team);
            buttons[1].BackgroundColor = Controller.GetPrimaryColor(team);
            buttons[2].TextColor = Controller.GetPrimaryColor(team);
            buttons[0].OnClick = () =>
            {
                PopupNavigation.Instance.PopAsync();
                ShowPage(0);
                // A user-owned pick goes in the user side's pick list against TeamBottom.
                // Otherwise it goes in the other side's list against the pick's team.
                if (team.ID == UserTeam.ID)
                {
                    SetDefinedTrade(UserTeam, TeamBottom, new List<Player> { }, new List<Player> { }, new List<Pick>() { p }, new List<Pick> { });
                }
                else
                {
                    SetDefinedTrade(UserTeam, team, new List<Player> { }, new List<Player> { }, new List<Pick> { }, new List<Pick>() { p });
                }
                if (TradeFinder)
                {
                    TradeFinder = false;
                    Controller.Pop();
                }
            };
            buttons[1].OnClick = () =>
            {
                TradeType tt = TradeType.Normal;
                if (p.Value < 0)
                {
                    tt = TradeType.Salary;
                }
                else if (team.Status == Status.Rebuilding || team.Status == Status.Rebuilding)
                {
                    tt = TradeType.Selling;
                }
                List<TradeOffer2> offers1 = new List<TradeOffer2>();
                List<TradeOffer2> offer = new List<TradeOffer2>();
                // Ownership is read from p.Owner rather than team.ID. A user pick gets only
                // Selling offers from Sell2. Buy uses the computed tt.
                if (p.Owner != UserTeam.ID)
                {
                    offer = TradeAI.Buy(p, UserTeam, tt, false);
                }
                else
                {
                    offer = TradeAI.Sell2(p, UserTeam, TradeType.Selling, false);
                }
                // Keeps only the first offer per counterpart team (Two.ID), the same rule as for
                // players.
                foreach (TradeOffer2 t in offer)
                {
                    if (offers1.Count(x => x.Two.ID == t.Two.ID) == 0)
                    {
                        offers1.Add(t);
                    }
                }
                PopupNavigation.Instance.PopAsync(true);
                if (offers1.Count > 0)
                {
                    TradeNotification notification = new TradeNotification(offers1);
                    notification.SetDismissable(true);
                    notification.GetDecline().OnClick = () =>
                    {
                        PopupNavigation.Instance.PopAsync();
                    };
                    notification.GetAccept().OnClick = () =>
                    {
                        List<CustomButton> confirmButtons = LayoutFactory.GetButtons(new List<string> { "TRADE", "CANCEL" }, new List<bool> { false, true });
                        confirmButtons[0].OnClick = async () =>
                        {
                            if (League.GameConfig.ConfirmTrade)
                            {
                                await PopupNavigation.Instance.PopAsync();
                            }
                            bool t = League.Trade(notification.TradeOffer);
                            if (t)
                            {
                                // As in the player version, the offer notification is popped
                                // after a successful trade.
                                await PopupNavigation.Instance.PopAsync();
                                ShowPage(1);
                                if (TradeFinder)
                                {
                                    TradeFinder = false;
                                    Controller.Pop();
                                }
                            }
                            else
                            {
                                Controller.Notification("Trade failed", NotificationType.Error);
                            }
                        };
                        confirmButtons[1].OnClick = () =>
                        {
                            PopupNavigation.Instance.PopAsync();
                        };
                        if (League.GameConfig.ConfirmTrade)
                        {
                            PopupNavigation.Instance.PushAsync(new Alert(League.UserTeam, "Are you sure?", "", confirmButtons, true, true), true);
                        }
                        else
                        {
                            confirmButtons[0].OnClick();
                        }
                    };
                    notification.GetEdit().OnClick = () =>
                    {
                        PopupNavigation.Instance.PopAsync();
                        SetDefinedTrade(notification.TradeOffer);
                        ShowPage(0);
                        if (TradeFinder)
                        {
                            TradeFinder = false;
                            Controller.Pop();
                        }
                    };
                    PopupNavigation.Instance.PushAsync(notification, true);
                }
                else
                {
                    PopupNavigation.Instance.PushAsync(new Alert(team, "No trade found", "", null, false, false), true);
                }
            };
            buttons[2].OnClick = () =>
            {
                PopupNavigation.Instance.PopAsync();
            };
            PopupNavigation.Instance.PushAsync(new Alert(team, p.ToString(), "", buttons, true, true), true);
        }

        /// <summary>
        /// Runs when the team picker loses focus. SelectedIndex is -1 when nothing is chosen, and
        /// that is ignored. Teams must be in the same order as the picker items. The chosen team is
        /// shown on the trade block and, unless it is the user team, also becomes the bottom trade
        /// partner.
        /// </summary>
        private void Picker_Unfocused(object sender, FocusEventArgs e)
        {
            int index = picker.SelectedIndex;
            if (index >= 0)
            {
                Team t = Teams[index];
                SetTradeBlock(t);
                if (t != UserTeam)
                {
                    ChangeBottomTeam(t, true);
                }
            }
        }

        /// <summary>
        /// Switches views and records ActivePage. Page 0 shows the builder scroll view. Page 1
        /// shows the trade block, defaulting TeamBlock to UserTeam the first time. Both refresh the
        /// game controller. Page 2 only pushes the history page and does not change visibility. Any
        /// other value just sets ActivePage.
        /// </summary>
        private void ShowPage(int page)
        {
            ActivePage = page;
            if (page == 0)
            {
                sv.IsVisible = true;
                stkTradeBlock.IsVisible = false;
                SetInfo();
                SetGameController();
            }
            else if (page == 1)
            {
                if (TeamBlock == null)
                {
                    TeamBlock = UserTeam;
                }
                sv.IsVisible = false;
                stkTradeBlock.IsVisible = true;
                SetTradeBlock(TeamBlock);
                SetGameController();
            }
            else if (page == 2)
            {
                SetHistory();
            }
        }

        private void SetHistory()
        {
            Controller.Push(new Lists.TradeHistory(), true);
        }

        /// <summary>
        /// Returns one retention value per player in PlayersTop or PlayersBottom, in that list's
        /// order, taken from the card whose player has the same ID. First throws
        /// InvalidOperationException if a listed player has no such card.
        /// </summary>
        private List<float> GetRetentionList(bool top)
        {
            List<TradeCard> list = null;
            List<Player> players = null;
            List<float> list2 = new List<float>();
            if (top)
            {
                list = TopTradeCards;
                players = PlayersTop;
            }
            else
            {
                list = BottomTradeCards;
                players = PlayersBottom;
            }
            foreach (Player p in players)
            {
                TradeCard card = list.First(x => x.Player.ID == p.ID);
                list2.Add(card.Retention);
            }
            return list2;
        }

        /// <summary>
        /// Writes each traded pick as an edit of the league data. A copy gets the new owner and is
        /// serialized with ToText, then compared with the base PickList entry of the same ID. If
        /// the text differs, it is saved to the active roster and inserted into EditedPick, or
        /// replaces the entry with that ID. If it equals the base, as when a pick returns to its
        /// base owner, the stored edit is removed from both places.
        /// </summary>
        private void TradePick(Team team, List<Pick> picks)
        {
            foreach (Pick pick in picks)
            {
                // Only the copy's Owner is set here; the Pick object in the passed list keeps its
                // owner.
                Pick pick3 = pick.Copy();
                pick3.Owner = team.ID;
                string str = pick3.ToText();
                if (League.PickList.First(x => x.ID == pick3.ID).ToText() != str)
                {
                    League.ActiveRoster.SavePick(str);
                    pick3.Edited = true;
                    if (League.EditedPick.Count(x => x.ID == pick3.ID) == 0)
                    {
                        League.EditedPick.Add(pick3);
                    }
                    else
                    {
                        Pick pick2 = League.EditedPick.First(x => x.ID == pick3.ID);
                        League.EditedPick[League.EditedPick.IndexOf(pick2)] = pick3;
                    }
                }
                else
                {
                    League.EditedPick.RemoveAll(x => x.ID == pick3.ID);
                    League.ActiveRoster.DeletePick(pick3.ID);
                }
            }
        }

        /// <summary>
        /// Moves each player to the given team as a copy and stores it as roster data. Team ID 100
        /// is handled apart: a player coming from team 100 gets a contract built from his asking
        /// salary and length, and a player going to team 100 gets Contract(100, 0, 0).
        /// </summary>
        private void TradeRoster(Team team, List<Player> players)
        {
            foreach (Player p in players)
            {
                Player player1 = p.Copy();
                player1.TeamID = team.ID;
                if (p.TeamID == 100)
                {
                    // GetAskContract is called before AskingContract is read, so the new contract
                    // uses values from that call.
                    p.GetAskContract();
                    player1.Contract = new Hockey_Legacy_2.Model.Contract(team.ID, p.AskingContract.Salary, p.AskingContract.Lenght);
                }
                if (team.ID == 100)
                {
                    player1.Contract = new Hockey_Legacy_2.Model.Contract(100, 0, 0);
                }
                // The text form depends on position, so a player with Position.G must be a Goalie
                // object and any other a Skater, or the cast throws.
                string str = (player1.Position == Position.G) ? ((Goalie)player1).ToText() : ((Skater)player1).ToText();
                string str2 = "";
                // Custom players are always saved with a "1;" prefix and inserted into
                // CustomPlayer, or replace the entry with the same ID. Only here is the passed
                // player's own TeamID also changed.
                if (player1.Custom)
                {
                    p.TeamID = team.ID;
                    str = "1;" + str;
                    League.ActiveRoster.SavePlayer(str);
                    if (League.CustomPlayer.Count(x => x.ID == player1.ID) == 0)
                    {
                        League.CustomPlayer.Add(player1);
                    }
                    else
                    {
                        Player p2 = League.CustomPlayer.First(x => x.ID == player1.ID);
                        League.CustomPlayer[League.CustomPlayer.IndexOf(p2)] = player1;
                    }
                }
                else
                {
                    // Other players are compared with their base entry in SkaterList or
                    // GoalieList. The comparison uses the text before any prefix is added.
                    if (player1.Position != Position.G)
                    {
                        str2 = League.SkaterList.First(x => x.ID == player1.ID).ToText();
                    }
                    else
                    {
                        str2 = League.GoalieList.First(x => x.ID == player1.ID).ToText();
                    }
                    // A differing player is saved with a "2;" prefix and inserted into
                    // EditedPlayer, or replaces the entry with the same ID. A player matching his
                    // base data has his stored edit deleted instead.
                    if (str2 != str)
                    {
                        str = "2;" + str;
                        League.ActiveRoster.SavePlayer(str);
                        if (League.EditedPlayer.Count(x => x.ID == player1.ID) == 0)
                        {
                            League.EditedPlayer.Add(player1);
                        }
                        else
                        {
                            Player p2 = League.EditedPlayer.First(x => x.ID == player1.ID);
                            League.EditedPlayer[League.EditedPlayer.IndexOf(p2)] = player1;
                        }
                    }
                    else
                    {
                        League.EditedPlayer.RemoveAll(x => x.ID == player1.ID);
                        League.ActiveRoster.DeletePlayer(player1.ID);
                    }
                }
            }
        }

        /// <summary>
        /// Reads both team selectors, then sets TeamTop to the top team and TeamBlock to the bottom
        /// team. The bottom flag is passed on to ChangeBottomTeam. When IsFromRoster is set, each
        /// selector's list leaves out the team picked in the other, so one team cannot be on both
        /// sides. The progress bar is then set to 50.
        /// </summary>
        public void Listener(bool bottom = true)
        {
            TeamTop = topTeamTrade.Team;
            TeamBlock = bottomTeamTrade.Team;
            ChangeBottomTeam(bottomTeamTrade.Team, bottom);
            if(IsFromRoster)
            {
                topTeamTrade.TeamList = GetTeamsWithoutBottom();
                bottomTeamTrade.TeamList = GetTeamsWithoutTop();
            }
            UpdateProgressBar(50);
        }
    }
}
