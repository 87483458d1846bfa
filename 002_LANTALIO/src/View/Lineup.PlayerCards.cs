/*
 * Fills the lineup page's cards from the current team's lineup and handles taps on forward,
 * defense and power-play cards. SetPlayers reads lines, pairs, goalies, scratches, injuries and
 * both special-team units from the lineup, then sets whether each card group can be clicked. The
 * listeners find the tapped card by its Position value: zero and above goes straight to MovePlayer
 * or MovePowerPlay, while a negative one either opens a QuickList popup of candidates or holds a
 * player already picked. When the shared Lock flag is set, a tap only marks the card active and
 * locked. A pick from a popup is written into the tapped card, and the move runs once exactly two
 * cards in that group are active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Renderer;
using Rg.Plugins.Popup.Services;
using LANTALIO.Notifications;
using LANTALIO.Visual;

namespace LANTALIO.View
{
    public partial class Lineup : HLMPage, IOnTeamChanged
    {
        /// <summary>
        /// Call again after the lineup changes: every card, including the injury and placeholder
        /// cards, is rewritten or hidden, so nothing stale stays visible.
        /// </summary>
        public void SetPlayers()
        {
            // Counts every injured player the loop below sees, but only values 0 to 2 select a
            // card.
            int k = 0;

            Team current = Team;
            // One flag for all clickable groups: cards take taps only outside the offseason and
            // while current's ID matches Team's.
            bool canClick = (current.ID == Team.ID && !Hockey_Legacy_2.Model.League.Today.Offseason);

            // Element 0 of each offense line feeds the LW card, 1 the C card and 2 the RW card;
            // lines are numbered 1 to 4.
            LW1.SetPlayer(current.LineUp.GetOffenseLine(1)[0], 0);
            C1.SetPlayer(current.LineUp.GetOffenseLine(1)[1], 0);
            RW1.SetPlayer(current.LineUp.GetOffenseLine(1)[2], 0);

            LW2.SetPlayer(current.LineUp.GetOffenseLine(2)[0], 0);
            C2.SetPlayer(current.LineUp.GetOffenseLine(2)[1], 0);
            RW2.SetPlayer(current.LineUp.GetOffenseLine(2)[2], 0);

            LW3.SetPlayer(current.LineUp.GetOffenseLine(3)[0], 0);
            C3.SetPlayer(current.LineUp.GetOffenseLine(3)[1], 0);
            RW3.SetPlayer(current.LineUp.GetOffenseLine(3)[2], 0);

            LW4.SetPlayer(current.LineUp.GetOffenseLine(4)[0], 0);
            C4.SetPlayer(current.LineUp.GetOffenseLine(4)[1], 0);
            RW4.SetPlayer(current.LineUp.GetOffenseLine(4)[2], 0);

            // S1 and S2 stay hidden unless the scratch loop below fills them; S3 is decided by the
            // next block.
            S1.IsVisible = S2.IsVisible = false;

            // Only in the Major league, S3 becomes an empty "Other" slot when available forwards
            // minus forwards on the roster is more than 14, or a center spot is empty; for
            // example, 17 available and 2 on the roster gives 15, which shows it.
            if (current.LeagueId == LeagueId.Major && (current.LineUp.GetForwardAvailable() - current.LineUp.ForwardOnRoster() > 14 || current.LineUp.HasEmpty(Position.C)))
            {
                S3.IsVisible = true;
                S3.SetPlayer(null, 0);
                S3.SetText("Other");
                S3.SetNormalColor();
            }
            else
            {
                S3.IsVisible = false;
            }

            // Non-null, non-defense scratches count as forward scratches and take S1 to S3 in list
            // order.
            var skaters = current.LineUp.GetScratch().Where(x => x != null && x.Position != Position.D).ToList();
            for (int i = 0; i < skaters.Count; i++)
            {
                // A third scratch overwrites the S3 "Other" placeholder, and any fourth or later
                // scratch gets no card; with two scratches, S3 keeps whatever the block above set.
                if (i == 0)
                {
                    S1.IsVisible = true;
                    S1.SetPlayer(skaters[0], 0);
                }
                else if (i == 1)
                {
                    S2.IsVisible = true;
                    S2.SetPlayer(skaters[1], 0);
                }
                else if (i == 2)
                {
                    S3.IsVisible = true;
                    S3.SetPlayer(skaters[2], 0);
                }
            }

            // Element 0 of each pair feeds the left card and 1 the right card; pairs are numbered
            // 1 to 3.
            LD1.SetPlayer(current.LineUp.GetDefensePair(1)[0], 0);
            RD1.SetPlayer(current.LineUp.GetDefensePair(1)[1], 0);

            LD2.SetPlayer(current.LineUp.GetDefensePair(2)[0], 0);
            RD2.SetPlayer(current.LineUp.GetDefensePair(2)[1], 0);

            LD3.SetPlayer(current.LineUp.GetDefensePair(3)[0], 0);
            RD3.SetPlayer(current.LineUp.GetDefensePair(3)[1], 0);

            G1.SetPlayer(current.LineUp.GetGoalie(1), 0);
            G2.SetPlayer(current.LineUp.GetGoalie(2), 0);

            // SD1 starts hidden and is shown by the scratch loop below when a defenseman is
            // scratched.
            SD1.IsVisible = false;
            // Same rule as for S3, but with a margin of 7 and an empty D spot; SD2 is not touched
            // by the scratch loop, so it only ever shows as this placeholder.
            if (current.LeagueId == LeagueId.Major && (current.LineUp.GetDefenseAvailable() - current.LineUp.DefenseOnRoster() > 7 || current.LineUp.HasEmpty(Position.D)))
            {
                SD2.IsVisible = true;
                SD2.SetPlayer(null, 0);
                SD2.SetText("Other");
                SD2.SetNormalColor();
            }
            else
            {
                SD2.IsVisible = false;
            }

            // Goalies use a margin of 2 or an empty G spot, and G3 only ever appears as the
            // "Other" placeholder.
            if (current.LeagueId == LeagueId.Major && (current.LineUp.GetGoalieAvailable() - current.LineUp.GoalieOnRoster() > 2 || current.LineUp.HasEmpty(Position.G)))
            {
                G3.IsVisible = true;
                G3.SetPlayer(null, 0);
                G3.SetText("Other");
                G3.SetNormalColor();
            }
            else
            {
                G3.IsVisible = false;
            }

            // Unlike the forward query, this one has no null filter; GetScratch never returns a
            // null entry.
            var defense = current.LineUp.GetScratch().Where(x => x.Position == Position.D).ToList();
            // Only the first scratched defenseman gets a card (SD1); any later ones are not shown.
            for (int i = 0; i < defense.Count; i++)
            {
                if (i == 0)
                {
                    SD1.IsVisible = true;
                    SD1.SetPlayer(defense[0], 0);
                }
            }

            foreach (LineupCard goalieCard in GoalieCards)
            {
                goalieCard.CanClick = canClick;
            }

            foreach (LineupCard defenseCard in DefenseCards)
            {
                defenseCard.CanClick = canClick;
            }

            // Only the first three injured players get cards. I1 to I3 are cleared and hidden first,
            // so a team with fewer injuries does not keep the players shown before.
            I1.SetPlayer(null, 0);
            I1.IsVisible = false;
            I2.SetPlayer(null, 0);
            I2.IsVisible = false;
            I3.SetPlayer(null, 0);
            I3.IsVisible = false;
            foreach (Player p in Hockey_Legacy_2.Model.League.GetInjuredPlayers(current))
            {
                if (k == 0)
                {
                    I1.SetPlayer(p, 0);
                    I1.IsVisible = true;
                }
                else if (k == 1)
                {
                    I2.SetPlayer(p, 0);
                    I2.IsVisible = true;
                }
                else if (k == 2)
                {
                    I3.SetPlayer(p, 0);
                    I3.IsVisible = true;
                }
                // k keeps counting past three, but no branch matches beyond 2, so later injuries
                // are skipped.
                k++;
            }

            foreach (LineupCard forwardCard in FowardCards)
            {
                forwardCard.CanClick = canClick;
            }

            // GetPowerPlay takes (slot, unit): slots 0 to 4 for each of units 1 and 2.
            PP1.SetPlayer(current.LineUp.GetPowerPlay(0, 1), 0);
            PP2.SetPlayer(current.LineUp.GetPowerPlay(1, 1), 0);
            PP3.SetPlayer(current.LineUp.GetPowerPlay(2, 1), 0);
            PP4.SetPlayer(current.LineUp.GetPowerPlay(3, 1), 0);
            PP5.SetPlayer(current.LineUp.GetPowerPlay(4, 1), 0);

            PP1_2.SetPlayer(current.LineUp.GetPowerPlay(0, 2), 0);
            PP2_2.SetPlayer(current.LineUp.GetPowerPlay(1, 2), 0);
            PP3_2.SetPlayer(current.LineUp.GetPowerPlay(2, 2), 0);
            PP4_2.SetPlayer(current.LineUp.GetPowerPlay(3, 2), 0);
            PP5_2.SetPlayer(current.LineUp.GetPowerPlay(4, 2), 0);

            // Penalty-kill units have four slots each, 0 to 3, again for units 1 and 2.
            PK1.SetPlayer(current.LineUp.GetPenaltyKill(0, 1), 0);
            PK2.SetPlayer(current.LineUp.GetPenaltyKill(1, 1), 0);
            PK3.SetPlayer(current.LineUp.GetPenaltyKill(2, 1), 0);
            PK4.SetPlayer(current.LineUp.GetPenaltyKill(3, 1), 0);
            PK1_2.SetPlayer(current.LineUp.GetPenaltyKill(0, 2), 0);
            PK2_2.SetPlayer(current.LineUp.GetPenaltyKill(1, 2), 0);
            PK3_2.SetPlayer(current.LineUp.GetPenaltyKill(2, 2), 0);
            PK4_2.SetPlayer(current.LineUp.GetPenaltyKill(3, 2), 0);

            foreach (LineupCard powerPlayCard in PowerPlayCards)
            {
                powerPlayCard.CanClick = canClick;
            }


            foreach (LineupCard penaltyKillCard in PenaltyKillCards)
            {
                penaltyKillCard.CanClick = canClick;
            }

            // Runs after every card holds its player, so the descriptions see the final
            // assignment.
            SetLineupCardDescription();

            // Applied last, after the goalie cards' CanClick was set, so with AutoRotation on G1
            // and G2 end up disabled; this reads Team rather than current.
            if (Team.LineUp.AutoRotation)
            {
                G1.Disable();
                G2.Disable();
            }
        }

        /// <summary>
        /// position is a card's Position value; First throws InvalidOperationException if no
        /// forward card has it.
        /// </summary>
        public void ListenerForward(int position)
        {
            LineupCard selected = FowardCards.First(x => x.Position == position);
            if (!Lock)
            {
                // A card at zero or above hands the whole group to MovePlayer on every tap,
                // whatever the active count.
                if (selected.Position >= 0)
                {
                    MovePlayer(FowardCards);
                }
                else if (selected.Player == null)
                {
                    // A negative-position card with no player opens the candidate popup;
                    // Position.C here means any skater who is not a defenseman.
                    BuildQuickListOther(Position.C, selected);
                }
                else
                {
                    // Tapping a negative-position card that holds a player while it is not active
                    // drops the player and turns it back into the empty "Other" placeholder.
                    if (!selected.Active)
                    {
                        selected.SetPlayer(null, 0);
                        selected.SetText("Other");
                        selected.SetNormalColor();
                        return;
                    }

                    // Otherwise the move happens only once exactly two forward cards are active.
                    if (FowardCards.Count(x => x.Active) == 2)
                    {
                        MovePlayer(FowardCards);
                    }
                }
            }
            else
            {
                // While locked, no player moves; the tap only marks the card active and locked.
                selected.SetActive();
                selected.SetLocked(true);
            }
        }

        /// <summary>
        /// Same flow as ListenerForward, over the defense cards, with Position.D for the candidate
        /// popup.
        /// </summary>
        public void ListenerDefense(int position)
        {
            LineupCard selected = DefenseCards.First(x => x.Position == position);
            if (!Lock)
            {
                if (selected.Position >= 0)
                {
                    MovePlayer(DefenseCards);
                }
                else if (selected.Player == null)
                {
                    BuildQuickListOther(Position.D, selected);
                }
                else
                {
                    if (!selected.Active)
                    {
                        selected.SetPlayer(null, 0);
                        selected.SetText("Other");
                        selected.SetNormalColor();
                        return;
                    }

                    if (DefenseCards.Count(x => x.Active) == 2)
                    {
                        MovePlayer(DefenseCards);
                    }
                }
            }
            else
            {
                selected.SetActive();
                selected.SetLocked(true);
            }
        }

        /// <summary>
        /// Same flow as ListenerForward, but an empty card opens BuildQuickList and moves go
        /// through MovePowerPlay.
        /// </summary>
        public void ListenerPowerPlay(int position)
        {
            LineupCard selected = PowerPlayCards.First(x => x.Position == position);
            if (!Lock)
            {
                if (selected.Position >= 0)
                {
                    MovePowerPlay(PowerPlayCards);
                }
                else if (selected.Player == null)
                {
                    BuildQuickList(selected);
                }
                else
                {
                    if (!selected.Active)
                    {
                        selected.SetPlayer(null, 0);
                        selected.SetText("Other");
                        selected.SetNormalColor();
                        return;
                    }

                    if (PowerPlayCards.Count(x => x.Active) == 2)
                    {
                        MovePowerPlay(PowerPlayCards);
                    }
                }
            }
            else
            {
                selected.SetActive();
                selected.SetLocked(true);
            }
        }

        /// <summary>
        /// Builds and shows a popup of players who can fill an empty extra card; picking one writes
        /// the player into card and may trigger MovePlayer for that card's group.
        /// </summary>
        private void BuildQuickListOther(Position position, LineupCard card)
        {
            var resultList = new List<string[]>();
            var idList = new List<int>();
            var i = 0;
            var players = new List<Player>();

            if (position == Position.D)
            {
                // Candidates come from UserTeam but must be off the injury reserve, hold a valid
                // contract, and be neither on Team's lineup roster nor flagged OnRoster; best
                // Overall first.
                foreach (var p in UserTeam.GetSkaters().Where(x => x.Position == Position.D && x.OnInjuryReserve == 0 && x.HasValidContract() && !(Team.LineUp.IsOnRoster(x)) && !x.OnRoster).OrderByDescending(x => x.Overall))
                {
                    players.Add(p);
                }
            }
            else if (position == Position.C)
            {
                // Position.C admits every non-defense skater, not just centers.
                foreach (var p in UserTeam.GetSkaters().Where(x => x.Position != Position.D && x.OnInjuryReserve == 0 && x.HasValidContract() && !(Team.LineUp.IsOnRoster(x)) && !x.OnRoster).OrderByDescending(x => x.Overall))
                {
                    players.Add(p);
                }
            }
            else if (position == Position.G)
            {
                foreach (var p in UserTeam.GetGoalies().Where(x => x.HasValidContract() && x.OnInjuryReserve == 0 && !(Team.LineUp.IsOnRoster(x)) && !x.OnRoster).OrderByDescending(x => x.Overall))
                {
                    players.Add(p);
                }
            }

            // Each row starts with its index i, which Press later parses back to find the player;
            // an empty candidate list still opens an empty popup.
            foreach (var player in players)
            {
                resultList.Add(new string[] {
                    i.ToString(),
                    " " + player.ShortFirstName + player.LastName,
                    player.Position.ToString(),
                    player.PlayerType.ToString(),
                    player.Overall.ToString(),
                    player.Offense.ToString(),
                    player.Defense.ToString(),
                });

                // idList is parallel to the rows: idList[i] is the ID of the player on row i.
                idList.Add(player.ID);

                i++;
            }

            // The first header is blank and its width is 0, so the index column is hidden.
            string[] header = new string[] { "", "NAME", "POS", "PT", "OVR", "OFF", "DEF" };
            DataListView lv = new DataListView(resultList, header, Controller.Theme.RowColor, Controller.Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);

            int[] width = new int[] {
                0,
                Controller.GetListWidth(ListWidth.Name),
                Controller.GetListWidth(ListWidth.Position),
                Controller.GetListWidth(ListWidth.TripleStat),
                Controller.GetListWidth(ListWidth.DoubleStat),
                Controller.GetListWidth(ListWidth.DoubleStat),
                Controller.GetListWidth(ListWidth.DoubleStat),
            };

            lv.Width = width;
            lv.HeaderBackgroundColor = SecondaryColor;
            lv.HeaderTextColor = Color.White;
            lv.SetId(idList);
            lv.SetIsBounceEnabled(false);
            lv.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };

            QuickList ql = new QuickList();
            lv.Press = new Action<object>((o) =>
            {
                // Cleared before the popup is popped, so closing it after a pick does not run the
                // deactivate action set further down.
                ql.OnDisappearingAction = null;
                // The pressed item's Text is parsed as the row index, and GetId maps that index to
                // the player ID recorded in idList.
                int s = Convert.ToInt32(((IOnClick)o).Text);
                Player p = Hockey_Legacy_2.Model.League.GetPlayer(lv.GetId(s), true);

                // Nothing here activates the card, so the count below reaches two only if the card
                // and one other card in the group were already active.
                card.SetPlayer(p, 0);

                // Position.D uses the defense group, G the goalie group, and anything else the
                // forward group.
                if (position == Position.D)
                {
                    if (DefenseCards.Count(x => x.Active) == 2)
                    {
                        MovePlayer(DefenseCards);
                    }
                }
                else if (position != Position.G)
                {
                    if (FowardCards.Count(x => x.Active) == 2)
                    {
                        MovePlayer(FowardCards);
                    }
                }
                else
                {
                    if (GoalieCards.Count(x => x.Active) == 2)
                    {
                        MovePlayer(GoalieCards);
                    }
                }

                // The pop is not awaited; the handler returns while the popup closes.
                _ = PopupNavigation.Instance.PopAsync();
            });
            lv.Build();

            ql.SetHeader(Controller.PrimaryColorFromBackground(Team, Theme.ContentColor), "Select a player");
            ql.SetDataListView(lv);
            // Closing the popup without a pick deactivates the card.
            ql.OnDisappearingAction = new Action(() => card.SetActive(false));

            _ = PopupNavigation.Instance.PushAsync(ql);
        }

        /// <summary>
        /// Shows a popup of skaters already on the lineup but not yet on the power play, highest
        /// Offense first, to fill an empty power-play card.
        /// </summary>
        private void BuildQuickList(LineupCard card)
        {
            var resultList = new List<string[]>();
            var idList = new List<int>();
            var i = 0;

            foreach (var p in UserTeam.GetSkaters().Where(x => Team.LineUp.OnLineup(x) && !Team.LineUp.IsOnPowerPlay(x)).OrderByDescending(x => x.Offense))
            {
                resultList.Add(new string[] {
                    i.ToString(),
                    " " + p.ShortFirstName + p.LastName,
                    p.Position.ToString(),
                    p.PlayerType.ToString(),
                    p.Overall.ToString(),
                    p.Offense.ToString(),
                    p.Defense.ToString(),
                });

                idList.Add(p.ID);

                i++;
            }

            string[] header = new string[] { "", "NAME", "POS", "PT", "OVR", "OFF", "DEF" };
            DataListView lv = new DataListView(resultList, header, Controller.Theme.RowColor, Controller.Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);

            int[] width = new int[] {
                0,
                Controller.GetListWidth(ListWidth.Name),
                Controller.GetListWidth(ListWidth.Position),
                Controller.GetListWidth(ListWidth.TripleStat),
                Controller.GetListWidth(ListWidth.DoubleStat),
                Controller.GetListWidth(ListWidth.DoubleStat),
                Controller.GetListWidth(ListWidth.DoubleStat),
            };

            lv.Width = width;
            lv.HeaderBackgroundColor = SecondaryColor;
            lv.HeaderTextColor = Color.White;
            lv.SetId(idList);
            lv.SetIsBounceEnabled(false);
            lv.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };

            QuickList ql = new QuickList();
            lv.Press = new Action<object>((o) =>
            {
                ql.OnDisappearingAction = null;
                int s = Convert.ToInt32(((IOnClick)o).Text);
                Player p = Hockey_Legacy_2.Model.League.GetPlayer(lv.GetId(s), true);

                card.SetPlayer(p, 0);
                // Unlike BuildQuickListOther, the card is activated after the pick; for example,
                // if one other power-play card is already active, the count becomes two and
                // MovePowerPlay runs.
                card.SetActive(true);

                if (PowerPlayCards.Count(x => x.Active) == 2)
                {
                    MovePowerPlay(PowerPlayCards);
                }

                _ = PopupNavigation.Instance.PopAsync();
            });
            lv.Build();

            ql.SetHeader(Controller.PrimaryColorFromBackground(Team, Theme.ContentColor), "Replace With");
            ql.SetDataListView(lv);
            // Only this popup is made dismissable.
            ql.SetDismissable(true);
            ql.OnDisappearingAction = new Action(() => card.SetActive(false));

            // The other negative-position power-play card is cleared to an empty, inactive "Other"
            // slot before the popup opens; First throws if no such card exists.
            LineupCard otherCard = PowerPlayCards.First(x => x.Position < 0 && x.Position != card.Position);
            otherCard.SetActive(false);
            otherCard.SetPlayer(null, 0);
            otherCard.SetText("Other");
            otherCard.SetNormalColor();

            _ = PopupNavigation.Instance.PushAsync(ql);
        }
    }
}
