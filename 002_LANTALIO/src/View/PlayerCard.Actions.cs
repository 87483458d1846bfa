/*
 * Wires the player card's interactive parts: three stat badges that act as a single-choice
 * selector feeding SetSeasonStats, a header tap and a menu entry that toggle the player's
 * watch-list membership, and a toolbar action sheet offering a direct trade or an AI trade search.
 * SetOnWatchList is the shared toggle, and its argument means "currently on the list", so true
 * removes. Appearing tints the app toolbar with the team's primary color and disappearing resets
 * it. GetPopupContent returns the page layout for use inside a popup, with the trade-history link
 * hidden.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Visual;
using HLMCore.Model;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alert = LANTALIO.Notifications.Alert;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
	public partial class PlayerCard : HLMPage
	{
        public override void SetGestures()
        {
           // Each badge handler deactivates the other two before activating itself, so only the
           // tapped badge shows as active.
           badgeSeason.Tapped = () =>
           {
               this.badgePlayoffs.SetActive(false);
               this.badgeSeason.SetActive(true);
               this.badgeInternational.SetActive(false);
               this.SetSeasonStats(new List<StatType> { StatType.Season });
           };

           badgeSeason.SetColors(Controller.GetPrimaryColor(Team));

           badgePlayoffs.Tapped = () =>
           {
               this.badgeInternational.SetActive(false);
               this.badgeSeason.SetActive(false);
               this.badgePlayoffs.SetActive(true);
               this.SetSeasonStats(new List<StatType> { StatType.Playoffs });
           };

           badgePlayoffs.SetColors(Controller.GetPrimaryColor(Team));

           badgeInternational.Tapped = () =>
           {
               this.badgePlayoffs.SetActive(false);
               this.badgeSeason.SetActive(false);
               this.badgeInternational.SetActive(true);
               // The International badge passes both WorldCup and WorldJuniors, so its stats cover
               // both competitions.
               this.SetSeasonStats(new List<StatType> { StatType.WorldCup, StatType.WorldJuniors });
           };

           badgeInternational.SetColors(Controller.GetPrimaryColor(Team));

            TapGestureRecognizer watchListTapGestureRecognizer = new TapGestureRecognizer();
            watchListTapGestureRecognizer.Tapped += (s, e) =>
            {
                // Passes whether a watch-list entry with the same ID already exists, so each
                // header tap flips membership.
                SetOnWatchList(League.WatchList.Count(x => x.ID == Player.ID) > 0);
            };
            this.gridHeader.GestureRecognizers.Add(watchListTapGestureRecognizer);
            lblViewTradeHistory.Tapped = () => {
                Controller.Push(new Lists.TradeHistory(Player), true);
            };

        }

        /// <summary>
        /// A true argument removes the player and shows the outlined star, and false adds the
        /// player. Retired players are left unchanged and no notification appears.
        /// </summary>
        private void SetOnWatchList(bool on)
        {
            if (!Player.Retired)
            {
                if (on)
                {
                    imgWatchList.Source = "icstarwo2x.png";
                    League.WatchList.Remove(Player);
                    PopupNavigation.Instance.PushAsync(new Notification(Player.ShortFirstName + Player.LastName + " removed from watchlist", NotificationType.Success), true);
                }
                else
                {
                    imgWatchList.Source = "icstarw2x.png";
                    League.WatchList.Add(Player);
                    PopupNavigation.Instance.PushAsync(new Notification(Player.ShortFirstName + Player.LastName + " added to watchlist", NotificationType.Success), true);
                }
            }
        }

        public override void SetToolbar()
        {
            InitToolbar();

            // The action menu is offered only for active players and only when the page has a
            // toolbar.
            if (!Player.Retired && HasToolBar)
            {
                AddToolbarItem("Filter", "icdot.png", async () =>
                {
                    var buttons = LayoutFactory.GetButtons(new List<string>() { "TRADE", "FIND TRADE", "ADD TO WATCHLIST", "CANCEL" }, new List<bool>() { false, false, false, true });

                    // The three action buttons get the team color as background and CANCEL gets it
                    // as text color.
                    var color = Controller.GetPrimaryColor(Player.GetTeam());
                    buttons[0].BackgroundColor = color;
                    buttons[1].BackgroundColor = color;
                    buttons[2].BackgroundColor = color;
                    buttons[3].TextColor = color;

                    // The menu popup is closed and this card popped before the Trade page is
                    // pushed, so the trade screen replaces the card.
                    buttons[0].OnClick = () => {
                         PopupNavigation.Instance.PopAsync(true);
                        Controller.Pop();

                        // Player's team is user's team, meaning user wants to trade player away.
                        if (Player.TeamID == UserTeam.ID)
                        {
                            // For the user's own player, the player goes in the user's outgoing
                            // list, and the partner defaults to the first other team ordered by
                            // city.
                            Controller.Push(new Trade(UserTeam, League.TeamList.Where(x => x.ID != UserTeam.ID).OrderBy(x => x.City).First(), new List<Player>() { Player }, new List<Player>() , new List<Pick>(), new List<Pick>()), true);
                        }
                        // Player is an opponent, meaning user is requesting a trade for player.
                        else
                        {
                            // For another team's player, that team is the partner and the player
                            // goes in the requested list.
                            Controller.Push(new Trade(UserTeam, Player.GetTeam(), new List<Player>(), new List<Player>() { Player }, new List<Pick>(), new List<Pick>()), true);
                        }
                    };

                    buttons[1].OnClick = () =>
                    {
                        PopupNavigation.Instance.PopAsync(true);
                        var t = Player.GetTeam();

                        // A negative Value selects a Salary trade. The Elite/Contender branch and
                        // every other case keep Normal.
                        TradeType type = TradeType.Normal;
                        
                        if(Player.Value < 0)
                        {
                            type = TradeType.Salary;
                            
                        }
                        else if (t.Status == Status.Elite || t.Status == Status.Contender)
                        {
                            type = TradeType.Normal;
                            
                        }

                         List<TradeOffer2> offers = new List<TradeOffer2>();
                        // Another team's player is searched with Buy, and the user's own player
                        // with Sell2.
                        if(t.ID != UserTeam.ID)
                        {
                            offers = Hockey_Legacy_2.Model.TradeAI.Buy(Player, UserTeam, type, false);
                        }
                        else
                        {
                            offers = Hockey_Legacy_2.Model.TradeAI.Sell2(Player, UserTeam, type, false);
                        }

                        PopupNavigation.Instance.PopAsync(true);
                        if (offers.Count > 0)
                        {
                            var n = new TradeNotification(offers);
                            // With Accept hidden, a found offer can only be declined or opened in
                            // the trade editor.
                            n.HideAccept();
                            n.SetDismissable(true);
                            n.GetDecline().OnClick = () => {
                                PopupNavigation.Instance.PopAsync(true);
                            };
                            n.GetEdit().OnClick = () => {

                                // Edit pre-fills a new Trade page with the offer shown in the
                                // notification, then pops the card and popup before pushing it.
                                Trade trade = new Trade(false);
                                trade.SetDefinedTrade(n.TradeOffer);
                                Controller.Pop();
                                PopupNavigation.Instance.PopAsync(true);
                                Controller.Push(trade, true);

                            };

                            PopupNavigation.Instance.PushAsync(n,true);
                        }
                        else
                            PopupNavigation.Instance.PushAsync(new Alert(t, "No trade found", "", null, false, false), true);
                    };

                    buttons[2].OnClick = () => {

                        // The label switches to the opposite action before the toggle, matching
                        // the membership state after the call.
                        if (League.WatchList.Count(x => x.ID == Player.ID) > 0)
                        {
                            // Count - 2 always points at the watch-list button. With four buttons
                            // it is index 2, and after the two trade buttons are removed it is
                            // index 0 of two. The lambda reads the list when clicked, so it sees
                            // the removal.
                            buttons[buttons.Count - 2].Text = "ADD TO WATCHLIST";
                            SetOnWatchList(true);
                        }
                        else
                        {
                            buttons[buttons.Count - 2].Text = "REMOVE FROM WATCHLIST";
                            SetOnWatchList(false);
                        }
                     
                    };
                    // Cancel closes every open popup, not just the menu.
                    buttons[3].OnClick = () => { PopupNavigation.Instance.PopAllAsync(true); };

                    // Sets the initial label when the player is already watched, since the list is
                    // built with the add text.
                    if (League.WatchList.Count(x => x.ID == Player.ID) > 0)
                    {
                        buttons[buttons.Count - 2].Text = "REMOVE FROM WATCHLIST";
                    }

                    // When trading isn't allowed today or the TeamID is 99 or above, removing
                    // index 0 twice drops TRADE and then FIND TRADE.
                    if (!League.Today.Trade || Player.TeamID >= 99)
                    {
                        buttons.RemoveAt(0);
                        buttons.RemoveAt(0);
                      
                    }
                   await  PopupNavigation.Instance.PushAsync(new Alert(Player.GetTeam(), Player.ShortFirstName + Player.LastName, "", buttons, true, true), true);
                });
            }
        }

        protected override void OnDisappearing()
        {
            // Resets the shared toolbar color before the base call, then runs the optional
            // callback last.
            Controller.SetToolbarColor();
            base.OnDisappearing();
            OnDisappearAction?.Invoke();
        }

        protected override void OnAppearing()
        {
            Controller.SetToolbarColor(Controller.GetPrimaryColor(Team));
            base.OnAppearing();
        }

        public override StackLayout GetPopupContent()
        {
            // The trade-history link is hidden when the layout is reused as popup content.
            lblViewTradeHistory.IsVisible = false;
            return xLayout;
        }
    }
}
