/*
 * Runs the trade screen, where two teams each put up to five players or draft picks on a row of
 * trade cards. Pressing an empty card, or choosing Replace, opens TradeList for that side's team
 * and records the card in LastTouched. Listener then gets the chosen id and edits
 * PlayersTop/PicksTop or PlayersBottom/PicksBottom. It redraws the cards with players first, then
 * picks, then one add card and empty cards. SetValue then redraws the value bar and SetInfo
 * redraws cap space and contract counts. IsFromRoster switches off valuation, trade-block
 * colouring and the cap/contract info, and changes how ids are looked up.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Hockey_Legacy_2.Model;
using LANTALIO.Visual;
using LANTALIO.Renderer;
using LANTALIO.Notifications;
using LANTALIO.Control;
using Rg.Plugins.Popup.Services;
using Alert = LANTALIO.Notifications.Alert;

namespace LANTALIO.View
{
    public partial class Trade : HLMPage
    {
        /// <summary>
        /// Handles an id chosen from TradeList for the card in LastTouched and decides whether it
        /// adds, replaces, moves or removes an item. It then redraws both rows and the totals.
        /// </summary>
        public void Listener(int id, int row)
        {
            // Card identifiers 1–5 belong to the top row and 6–10 to the bottom row, so collumn is
            // the 0-based slot. For example, identifier 8 gives bottom slot 2.
            bool isTop = LastTouched.Identifier <= 5 ? true : false;
            int collumn = isTop ? LastTouched.Identifier - 1 : LastTouched.Identifier - 6;

            // From the roster, the id is looked up first among edited players and then among
            // custom players; otherwise it goes through League.GetPlayer. A null result sends the
            // id down the pick branch below.
            Player playerPlayer = null;
            if (IsFromRoster)
            {
                playerPlayer = League.GetEditedPlayer(id);

                if(playerPlayer == null)
                {
                    playerPlayer = League.CustomPlayer.FirstOrDefault(x => x.ID == id);
                }
            }
            else
            {
                playerPlayer = League.GetPlayer(id, true);
            }

            Player lastTouchedPlayerPlayer = LastTouched.Player;
            Pick lastTouchedPickPlayer = LastTouched.Pick;
            List<Pick> concernedListPick = isTop ? PicksTop : PicksBottom;
            List<Player> concernedList = isTop ? PlayersTop : PlayersBottom;

            if (playerPlayer != null)
            {
                // Choosing the player already shown in this slot takes it out of the trade.
                if (concernedList.Count() > collumn && playerPlayer.ID == concernedList[collumn].ID)
                {
                    concernedList.Remove(playerPlayer);
                }
                else if (lastTouchedPickPlayer == null && concernedList.Contains(playerPlayer))
                {
                    // The player is already in the trade under another slot and this card held no
                    // pick. The slot's current occupant is dropped and the player is moved to the
                    // end of the list.
                    if (collumn < concernedList.Count)
                    {
                        concernedList.RemoveAt(collumn);
                    }

                    concernedList.Remove(playerPlayer);
                    concernedList.Add(playerPlayer);
                }
                else if (lastTouchedPickPlayer != null)
                {
                    // The touched card held a pick, so the pick is dropped and the player is
                    // appended. This keeps the players list free of duplicates.
                    concernedListPick.Remove(lastTouchedPickPlayer);
                    if (concernedList.Contains(playerPlayer))
                    {
                        concernedList.Remove(playerPlayer);
                    }

                    concernedList.Add(playerPlayer);
                }
                else if (concernedList.Count() > collumn)
                {
                    // The slot held a different player, who is replaced in place.
                    concernedList[collumn] = playerPlayer;
                }
                else
                {
                    // The slot lies past the current players, for example the add card, so the
                    // player is appended.
                    concernedList.Add(playerPlayer);
                }
            }
            else
            {
                // Any id that is not a player here is looked up as a pick.
                Pick pickPlayer = League.GetPick(id);

                // Picks are drawn after the players, so the slot is shifted by the player count to
                // index the picks list. With 2 players, slot 3 becomes pick index 1.
                collumn -= concernedList.Count();
                // Unlike the player branch, the toggle-off case also requires that the touched
                // card did not show a player.
                if (lastTouchedPlayerPlayer == null && concernedListPick.Count() > collumn && pickPlayer.ID == concernedListPick[collumn].ID)
                {
                    concernedListPick.Remove(pickPlayer);
                }
                else if (lastTouchedPlayerPlayer == null && concernedListPick.Contains(pickPlayer))
                {
                    if (collumn < concernedListPick.Count)
                    {
                        concernedListPick.RemoveAt(collumn);
                    }

                    concernedListPick.Remove(pickPlayer);
                    concernedListPick.Add(pickPlayer);
                }
                else if (lastTouchedPlayerPlayer != null)
                {
                    // A player card was replaced by a pick: the player leaves the trade and the
                    // pick is appended.
                    concernedList.Remove(lastTouchedPlayerPlayer);
                    if (concernedListPick.Contains(pickPlayer))
                    {
                        concernedListPick.Remove(pickPlayer);
                    }

                    concernedListPick.Add(pickPlayer);
                }
                else if (concernedListPick.Count() > collumn)
                {
                    concernedListPick[collumn] = pickPlayer;
                }
                else
                {
                    concernedListPick.Add(pickPlayer);
                }
            }
            // Player cards are compared by reference and only rewritten when they differ. A top
            // player gets a green name when the bottom team's trade block lists him as a need.
            for (int i = 0; i < PlayersTop.Count; i++)
            {
                if (TopTradeCards[i].Player != PlayersTop[i])
                {
                    TopTradeCards[i].SetPlayer(PlayersTop[i]);

                    if (!IsFromRoster && TeamBottom.TradeBlock.IsNeed(PlayersTop[i], false))
                    {
                        TopTradeCards[i].SetNameColor(Color.Green);
                    }
                }
            }
            // Pick cards sit after the player cards and are always rewritten, so their index is
            // offset by the player count.
            for (int i = 0; i < PicksTop.Count; i++)
            {
                TopTradeCards[i + PlayersTop.Count()].SetPlayer(PicksTop[i]);

                if (!IsFromRoster && TeamBottom.TradeBlock.IsNeed(PicksTop[i]))
                {
                    TopTradeCards[i + PlayersTop.Count()].SetNameColor(Color.Green);
                }
            }
            // With fewer than five items, the next card becomes the add card and any after it are
            // cleared. With exactly five, no add card is shown.
            if ((PlayersTop.Count + PicksTop.Count) < 5)
            {
                TopTradeCards[PlayersTop.Count() + PicksTop.Count()].SetAdd();

                for (int i = (PlayersTop.Count + PicksTop.Count + 1); i < TopTradeCards.Count; i++)
                {
                    TopTradeCards[i].SetEmpty();
                }
            }

            // Bottom items are marked red when the bottom team's trade block marks them as
            // surplus.
            for (int i = 0; i < PlayersBottom.Count; i++)
            {
                if (BottomTradeCards[i].Player != PlayersBottom[i])
                {
                    BottomTradeCards[i].SetPlayer(PlayersBottom[i]);

                    if (!IsFromRoster && TeamBottom.TradeBlock.IsSurplus(PlayersBottom[i]))
                    {
                        BottomTradeCards[i].SetNameColor(Color.Red);
                    }
                }
            }
            for (int i = 0; i < PicksBottom.Count; i++)
            {
                BottomTradeCards[i + PlayersBottom.Count()].SetPlayer(PicksBottom[i]);

                if (!IsFromRoster && TeamBottom.TradeBlock.IsSurplus(PicksBottom[i]))
                {
                    BottomTradeCards[i + PlayersBottom.Count()].SetNameColor(Color.Red);
                }
            }
            if ((PlayersBottom.Count + PicksBottom.Count) < 5)
            {
                BottomTradeCards[PlayersBottom.Count() + PicksBottom.Count()].SetAdd();

                for (int i = (PlayersBottom.Count + PicksBottom.Count + 1); i < BottomTradeCards.Count; i++)
                {
                    BottomTradeCards[i].SetEmpty();
                }
            }

            // These steps run only after both lists are settled, because the value bar, the cap
            // and contract info, and the active controller row all read the final lists and cards.
            SetValue();
            SetInfo();
            GameControllerArray.SetActive();
        }

        /// <summary>
        /// An empty card goes straight to the selection list. A filled card opens an alert with
        /// Replace, Remove and Cancel.
        /// </summary>
        private void TradeCardPress(TradeCard tc, object data, bool isTop)
        {
            if (tc.Player == null && tc.Pick == null)
            {
                if (isTop)
                {
                    // The ids already on this side's cards are passed along with the filter and
                    // the opposing team when the list is built.
                    TradeList.Build(TeamTop, GetSelectedPlayersId(TopTradeCards), ActiveFilter, TeamBottom);
                }
                else
                {
                    TradeList.Build(TeamBottom, GetSelectedPlayersId(BottomTradeCards), ActiveFilter, TeamTop);
                }

                // LastTouched tells Listener which side and slot the coming selection is for.
                LastTouched = tc;
                Controller.Push(TradeList, true);
                PopupNavigation.Instance.PopAsync(true);
                return;
            }

            List<CustomButton> buttons = LayoutFactory.GetButtons(new List<string> { "REPLACE", "REMOVE", "CANCEL" },
                                                                                             new List<bool> { false, false, true });

            // Replace rebuilds the same list as the empty-card path. Listener then sees that
            // LastTouched still holds a player or pick and takes one of its replace branches.
            buttons[0].OnClick = (() =>
            {
                PopupNavigation.Instance.PopAsync(true);

                if (isTop)
                {
                    TradeList.Build(TeamTop, GetSelectedPlayersId(TopTradeCards), ActiveFilter, TeamBottom);
                }
                else
                {
                    TradeList.Build(TeamBottom, GetSelectedPlayersId(BottomTradeCards), ActiveFilter, TeamTop);
                }

                LastTouched = tc;
                Controller.Push(TradeList, true);
            });

            buttons[1].OnClick = (() =>
            {
                // Card data is an object array holding the player, the pick and the card
                // identifier, in that order.
                object[] datas = (object[])data;
                int id = (int)datas[2];
                // The same identifier mapping as in Listener applies: here isPlayer is true for
                // the top side (identifiers 1–5), and cell is the slot index.
                bool isPlayer = id <= 5 ? true : false;
                int cell = isPlayer ? id - 1 : id - 6;
                Player playerPlayer = datas[0] != null ? (Player)datas[0] : null;
                List<Pick> concernedListPick = isPlayer ? PicksTop : PicksBottom;
                List<Player> concernedList = isPlayer ? PlayersTop : PlayersBottom;

                if (playerPlayer != null)
                {
                    // A player is removed only if this slot still holds a player with the same ID.
                    if (concernedList.Count() > cell && playerPlayer.ID == concernedList[cell].ID)
                    {
                        concernedList.Remove(playerPlayer);
                    }
                }
                else
                {
                    Pick pickPlayer = datas[1] != null ? (Pick)datas[1] : null;

                    // Pick slots come after the player slots, so the player count is subtracted to
                    // get the pick index.
                    cell -= concernedList.Count();

                    if (concernedListPick.Count() > cell && pickPlayer.ID == concernedListPick[cell].ID)
                    {
                        concernedListPick.Remove(pickPlayer);
                    }
                }

                // This redraw matches the one in Listener, except that player cards are compared
                // by ID rather than by reference.
                for (int i = 0; i < PlayersTop.Count; i++)
                {
                    if (TopTradeCards[i].Player.ID != PlayersTop[i].ID)
                    {
                        TopTradeCards[i].SetPlayer(PlayersTop[i]);

                        if (!IsFromRoster && TeamBottom.TradeBlock.IsNeed(PlayersTop[i], false))
                        {
                            TopTradeCards[i].SetNameColor(Color.Green);
                        }
                    }
                }
                for (int i = 0; i < PicksTop.Count; i++)
                {
                    TopTradeCards[i + PlayersTop.Count()].SetPlayer(PicksTop[i]);

                    if (!IsFromRoster && TeamBottom.TradeBlock.IsNeed(PicksTop[i]))
                    {
                        TopTradeCards[i + PlayersTop.Count()].SetNameColor(Color.Green);
                    }
                }
                if ((PlayersTop.Count + PicksTop.Count) < 5)
                {
                    TopTradeCards[PlayersTop.Count() + PicksTop.Count()].SetAdd();

                    for (int i = (PlayersTop.Count + PicksTop.Count + 1); i < TopTradeCards.Count; i++)
                    {
                        TopTradeCards[i].SetEmpty();
                    }
                }

                for (int i = 0; i < PlayersBottom.Count; i++)
                {
                    if (BottomTradeCards[i].Player.ID != PlayersBottom[i].ID)
                    {
                        BottomTradeCards[i].SetPlayer(PlayersBottom[i]);

                        if (!IsFromRoster && TeamBottom.TradeBlock.IsSurplus(PlayersBottom[i]))
                        {
                            BottomTradeCards[i].SetNameColor(Color.Red);
                        }
                    }
                }
                for (int i = 0; i < PicksBottom.Count; i++)
                {
                    BottomTradeCards[i + PlayersBottom.Count()].SetPlayer(PicksBottom[i]);

                    if (!IsFromRoster && TeamBottom.TradeBlock.IsSurplus(PicksBottom[i]))
                    {
                        BottomTradeCards[i + PlayersBottom.Count()].SetNameColor(Color.Red);
                    }
                }
                if ((PlayersBottom.Count + PicksBottom.Count) < 5)
                {
                    BottomTradeCards[PlayersBottom.Count() + PicksBottom.Count()].SetAdd();

                    for (int i = (PlayersBottom.Count + PicksBottom.Count + 1); i < BottomTradeCards.Count; i++)
                    {
                        BottomTradeCards[i].SetEmpty();
                    }
                }

                SetValue();
                SetInfo();
                GameControllerArray.SetActive();
                // The alert is closed only after the lists and cards have been redrawn.
                PopupNavigation.Instance.PopAsync(true);
            });
            buttons[2].OnClick = (() => PopupNavigation.Instance.PopAsync(true));

            PopupNavigation.Instance.PushAsync(new Alert(UserTeam, "What would you like to do?", "", buttons, true, true), true);
        }

        /// <summary>
        /// A long press opens the full player card, only outside roster mode and only for a card
        /// holding a player; pick cards do nothing.
        /// </summary>
        private void TradeCardLongPress(object data)
        {
            if (!IsFromRoster)
            {
                object[] datas = (object[])data;
                int id = (int)datas[2];
                Player playerPlayer = datas[0] != null ? (Player)datas[0] : null;

                if (playerPlayer != null)
                {
                    Controller.Push(new PlayerCard(playerPlayer, true), true);
                }
            }
        }

        /// <summary>
        /// Turns the two side values into the top side's share of the total, as a percentage for
        /// the progress bar.
        /// </summary>
        private void SetValue()
        {
            int firstTotalValue = GetValue(true);
            int secondTotalValue = GetValue(false);

            float percentage = 0f;
            // When both totals are negative, both are raised by the larger magnitude. For example,
            // first -10 and second -30 become 20 and 0.
            if(secondTotalValue < 0 && firstTotalValue < 0)
            {
                int add = Math.Min(secondTotalValue, firstTotalValue);

                secondTotalValue += (-1 * add);
                firstTotalValue += (-1 * add);
            }
            else if(secondTotalValue < 0)
            {
                // When only one total is negative, its magnitude is added to the other side and it
                // is set to 0. For example, first 20 and second -5 become 25 and 0.
                firstTotalValue += (-1 * secondTotalValue);
                secondTotalValue = 0;
            }
            else if(firstTotalValue < 0)
            {
                secondTotalValue += (-1 * firstTotalValue);
                firstTotalValue = 0;
            }

            // When both are 0 they count as equal and give 0.5. Otherwise the share is
            // first/(first+second); for example, 30 and 10 give 0.75 and then 75.
            if (secondTotalValue == 0 && firstTotalValue != 0)
            {
                percentage = 1;
            }
            else if (secondTotalValue == firstTotalValue)
            {
                percentage = 0.5f;
            }
            else if (secondTotalValue != 0)
            {
                percentage = (float)firstTotalValue / (float)(firstTotalValue + secondTotalValue);
            }

            // The share is clamped so the bar is never fully empty or full. For example, first 0
            // and second 40 gives 0, which becomes .01 and then 1.
            if (percentage == 0)
            {
                percentage = .01f;
            }
            else if(percentage == 1)
            {
                percentage = .99f;
            }

            UpdateProgressBar(Convert.ToInt32(percentage * 100));
        }

        /// <summary>
        /// Sums player and pick values for one side. In roster mode it returns 0, so SetValue shows
        /// an even 50.
        /// </summary>
        private int GetValue(bool top)
        {
            if (!IsFromRoster)
            {
                int result = 0;
                if (top)
                {
                    foreach (Player p in PlayersTop)
                    {
                        // The salary retention is read from the card whose player has this ID.
                        float retention = TopTradeCards.First(x => x.Player.ID == p.ID).Retention;

                        if (retention > 0)
                        {
                            // A player with retained salary is valued on a contract copy that
                            // carries 1 - retention; for example, a retention of .25 gives a .75
                            // copy. The original salary is passed too.
                            result += p.GetValue(p.Contract.CopyWithRetention(1f - retention), (float)p.Contract.Salary);
                        }
                        else
                        {
                            result += p.Value;
                        }
                    }

                    return (result + (PicksTop.Count() > 0 ? PicksTop.Sum(x => x.Value) : 0));
                }

                foreach (Player p in PlayersBottom)
                {
                    float retention = BottomTradeCards.First(x => x.Player.ID == p.ID).Retention;

                    if (retention > 0)
                    {
                        result += p.GetValue(p.Contract.CopyWithRetention(1f - retention), (float)p.Contract.Salary);
                    }
                    else
                    {
                        result += p.Value;
                    }
                }

                return (result + (PicksBottom.Count() > 0 ? PicksBottom.Sum(x => x.Value) : 0));
            }

            return 0;
        }

        /// <summary>
        /// Collects the player or pick ID from each card, in card order, into one list. Cards
        /// holding neither are skipped.
        /// </summary>
        private List<int> GetSelectedPlayersId(List<TradeCard> data)
        {
            List<int> result = new List<int>();
            foreach (TradeCard c in data)
            {
                if (c.Player != null)
                {
                    result.Add(c.Player.ID);
                }
                else if (c.Pick != null)
                {
                    result.Add(c.Pick.ID);
                }
            }
            return result;
        }

        /// <summary>
        /// In roster mode the trade button is red; otherwise it uses the user team's primary colour
        /// against the content background. Text colours are derived from each button's background.
        /// </summary>
        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ContentColor;
            btnTrade.BackgroundColor = IsFromRoster ? Theme.HLMRed : Controller.PrimaryColorFromBackground(UserTeam, Theme.ContentColor);
            btnTrade.TextColor = Controller.GetTextColor(btnTrade.BackgroundColor);
            sv.BackgroundColor = Theme.ContentColor;
            stkMain.BackgroundColor = Theme.ContentColor;

            btnViewTradeBlock.BackgroundColor = Controller.PrimaryColorFromBackground(UserTeam, Theme.ContentColor);
            btnViewTradeBlock.TextColor = Controller.GetTextColor(btnViewTradeBlock.BackgroundColor);
            btnFindTrade.BackgroundColor = Controller.PrimaryColorFromBackground(UserTeam, Theme.ContentColor);
            btnFindTrade.TextColor = Controller.GetTextColor(btnFindTrade.BackgroundColor);

            lblNobodyTradeBlock.BackgroundColor = Theme.ItemColor;
            lblNobodyTradeBlock.TextColor = Theme.MainTextColor;

            lblNobodyUntradeable.BackgroundColor = Theme.ItemColor;
            lblNobodyUntradeable.TextColor = Theme.MainTextColor;

            lblRetainSalary.TextColor = Controller.PrimaryColorFromBackground(UserTeam, Theme.ContentColor);

            blockEdit.TextColor = Theme.MainTextColor;
            blockEditUntradeable.TextColor = Theme.MainTextColor;
        }
        public override void SetText()
        {
            Title = "Trade";
            Controller.SetTitle(Title);
        }
        public override void SetImages()
        {

        }
        public override void SetToolbar()
        {

        }

        /// <summary>
        /// Replaces the trade layout's content with a selectable list of teams for one side, and
        /// rebuilds the controller rows to match.
        /// </summary>
        public void BuildAllTeam(bool top)
        {
            GameControllerArray.ClearRows();
            allTeamLayout.Children.Clear();
            // The team on the other side is never listed, so a team cannot be chosen to trade with itself.
            foreach (Team team in (top ? GetTeamsWithoutBottom() : GetTeamsWithoutTop()))
            {
                TradeTeamItem tti = new TradeTeamItem();
                tti.ForceSelectable = true;

                tti.SetTeam(team);
                tti.ArrowVisible = false;
                // Team descriptions are shown only outside roster mode.
                tti.DescriptionVisible = !IsFromRoster;
                // Tapping a team restores the trade layout, clears this list and rebuilds the
                // controller. It then sets the new team on the chosen side, where the bottom side
                // goes through ChangeBottomTeam, and calls Listener(true).
                tti.AddGesture(() =>
                {
                    allTeamLayout.IsVisible = false;
                    tradeLayout.IsVisible = true;
                    allTeamLayout.Children.Clear();
                    SetGameController();
                    if (top)
                    {
                        topTeamTrade.SetTeam(team);
                    }
                    else
                    {
                        ChangeBottomTeam(team, true);
                    }
                    Listener(true);
                });
                allTeamLayout.Children.Add(tti);
                GameControllerArray.AddRow(new List<Control.IGameController>() { tti });
                // The current team of the side being changed starts as the active row.
                if (team.ID == (top ? TeamTop.ID : TeamBottom.ID))
                {
                    GameControllerArray.SetActive(tti);
                }
            }
        }

        /// <summary>
        /// Both helpers drop the team on one side and sort the rest by city; GetTeamsWithout does
        /// the same for any given team.
        /// </summary>
        private List<Team> GetTeamsWithoutTop()
        {
            return (Teams.Where(x => x.ID != TeamTop.ID).OrderBy(x => x.City)).ToList();
        }

        private List<Team> GetTeamsWithoutBottom()
        {
            return (Teams.Where(x => x.ID != TeamBottom.ID).OrderBy(x => x.City)).ToList();
        }

        private List<Team> GetTeamsWithout(Team team)
        {
            return (Teams.Where(x => x.ID != team.ID).OrderBy(x => x.City)).ToList();
        }

        /// <summary>
        /// Shows each team's projected cap space and contract count as if the trade went through.
        /// It is skipped in roster mode or while either team is unset.
        /// </summary>
        public void SetInfo()
        {
            if (!IsFromRoster && TeamTop != null && TeamBottom != null)
            {
                // The contract count subtracts outgoing players who hold a contract and adds
                // incoming ones. For example, 45 contracts with 2 sent and 1 received gives 44.
                int nbContractTop = TeamTop.NumberContract - PlayersTop.Count(x => x != null && x.Contract != null) +
                                                            PlayersBottom.Count(x => x != null && x.Contract != null);
                int nbContractBottom = TeamBottom.NumberContract - PlayersBottom.Count(x => x != null && x.Contract != null) +
                                                                PlayersTop.Count(x => x != null && x.Contract != null);

                List<float> retainAmountTop = GetRetainAmount(true);
                List<float> retainAmountBottom = GetRetainAmount(false);
                // Cap space is the league cap minus each team's projected cap. That projection
                // comes from a roster salary estimate taking, in order, incoming players, outgoing
                // players, incoming retention and outgoing retention.
                int capSpaceTop = League.SalaryCap - TeamTop.GetProjectedSalaryCap(TeamTop.LineUp.RosterSalaryEstimation(PlayersBottom, PlayersTop, retainAmountBottom, retainAmountTop));
                int capSpaceBottom = League.SalaryCap - TeamBottom.GetProjectedSalaryCap(TeamBottom.LineUp.RosterSalaryEstimation(PlayersTop, PlayersBottom, retainAmountTop, retainAmountBottom));

                topTeamTrade.SetDescription(capSpaceTop, nbContractTop);
                bottomTeamTrade.SetDescription(capSpaceBottom, nbContractBottom);
            }
        }

        /// <summary>
        /// Builds one retention entry per card, in card order, with non-positive values stored as
        /// 0. Because players fill the first slots, the first entries line up with that side's
        /// players.
        /// </summary>
        private List<float> GetRetainAmount(bool top)
        {
            List<float> result = new List<float>();

            if (top)
            {
                foreach (TradeCard tc in TopTradeCards)
                {
                    if (tc.Retention > 0)
                    {
                        result.Add(tc.Retention);
                    }
                    else
                    {
                        result.Add(0);
                    }
                }
            }
            else
            {
                foreach (TradeCard tc in BottomTradeCards)
                {
                    if (tc.Retention > 0)
                    {
                        result.Add(tc.Retention);
                    }
                    else
                    {
                        result.Add(0);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Empties one side's players and picks and resets its cards, so the first card becomes the
        /// add card and every other card is cleared.
        /// </summary>
        private void ClearPlayers(bool top)
        {
            if (top)
            {
                PlayersTop.Clear();
                PicksTop.Clear();
                TopTradeCards[0].SetAdd();
                for (int i = 1; i < TopTradeCards.Count; i++)
                {
                    TopTradeCards[i].SetEmpty();
                }
            }
            else
            {
                PlayersBottom.Clear();
                PicksBottom.Clear();
                BottomTradeCards[0].SetAdd();
                for (int i = 1; i < BottomTradeCards.Count; i++)
                {
                    BottomTradeCards[i].SetEmpty();
                }
            }

        }
    }
}
