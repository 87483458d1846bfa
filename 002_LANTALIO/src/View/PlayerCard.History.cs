/*
 * Builds the history, injury and jersey sections of a player card page from the current Player and
 * League. SetHistory fills a two-column grid with one row per history entry: a coloured badge sits
 * beside the entry's printed text. SetInjuries and SetJerseys add one stacked block per injury or
 * jersey number, and hide their frame when the player has none. GetInjuryLayout builds each injury
 * block, and GetTrophyCount counts a player's trophies by exact name. The methods share no state
 * beyond the page's controls, Player, League and Theme.
 */
using LANTALIO.Control;
using LANTALIO.Renderer;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Trophies;
using System;
using System.Linq;
using Xamarin.Forms;
using Injury = HLMCore.Model.Injury;

namespace LANTALIO.View
{
    public partial class PlayerCard : Visual.HLMPage
    {
        private void SetHistory()
        {
            // Hides the trade-history link when no trade in the league lists this player's ID on
            // either side; otherwise its visibility is left as it was.
            if (League.TradeHistory.Count(x => x.PlayerOneId.Count(y => y == Player.ID) > 0 || x.PlayerTwoId.Count(y => y == Player.ID) > 0) == 0)
            {
                lblViewTradeHistory.IsVisible = false;
            }

            // Row counter for the grid; each history entry takes the next row, so entries appear
            // in the order Player.History yields them.
            int index = 0;
            foreach(History h in Player.History)
            {
                // Black never survives, because every branch below assigns a colour and the final
                // else catches all transactions not listed.
                Color c = Color.Black;

                if (h.Transaction == HistoryTransaction.Draft)
                {
                    c = Color.FromHex("#2bbbad");
                }
                else if (h.Transaction == HistoryTransaction.Retirement)
                {
                    c = Color.Orange;
                }
                else if (h.Transaction == HistoryTransaction.Sign)
                {
                    c = Color.FromHex("#4285f4");
                }
                else if (h.Transaction == HistoryTransaction.Buyout)
                {
                    c = Color.FromHex("#212121");
                }
                else if (h.Transaction == HistoryTransaction.Trade)
                {
                    c = Color.FromHex("#00c851");
                }
                else if (h.Transaction == HistoryTransaction.Trade)
                {
                    c = Color.FromHex("#ff3547");
                }
                else
                {
                    c = Color.IndianRed;
                }

                // The badge text is the transaction enum's name.
                Badge b = new Badge
                {
                    Text = h.Transaction.ToString(),
                    BackgroundColor = c,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = Controller.Theme.TextSize
                };

                Label lblHistory = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = Controller.Theme.TextSize,
                    Text = h.Print,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // The badge goes in column 0 and the printed entry in column 1 of the same row.
                stkHistory.Children.Add(b, 0, index);
                stkHistory.Children.Add(lblHistory, 1, index);
                index++;
            }
        }

        private void SetInjuries()
        {
            // With no injuries the whole injury frame is hidden rather than left empty.
            if (Player.Injuries.Count() > 0)
            {
                foreach (Injury i in Player.Injuries)
                {
                    stkInjury.Children.Add(GetInjuryLayout(i));
                }
            }
            else
            {
                frameInjury.IsVisible = false;
            }
        }

        private void SetJerseys()
        {
            // Returning early keeps the frame hidden and skips building any jersey blocks.
            if (Player.Numbers.Count == 0)
            {
                frameNumbers.IsVisible = false;
                return;
            }
            // Each entry is read as a pair: the first element is a team ID looked up in League,
            // and the second is the number drawn on that team's jersey.
            foreach (int[] n in Player.Numbers)
            {
                StackLayout stkLayout = new StackLayout();
                stkLayout.Orientation = StackOrientation.Vertical;
                Team t = League.GetTeam(n[0]);
                stkLayout.Children.Add(new JerseyItem(t.Jersey, Player, n[1]));
                Label teamName = new Label();
                teamName.TextColor = Theme.MainTextColor;
                teamName.FontSize = Theme.SmallTextSize;
                // The caption under each jersey is the team's city.
                teamName.Text = t.City;
                teamName.HorizontalOptions = LayoutOptions.FillAndExpand;
                teamName.HorizontalTextAlignment = TextAlignment.Center;
                stkLayout.Children.Add(teamName);


                stkNumbers.Children.Add(stkLayout);
            }
        }

        private StackLayout GetInjuryLayout(Injury inj)
        {

            StackLayout stkInjuryItem = new StackLayout { Orientation = StackOrientation.Vertical };


            Label lblInjury = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 18,
                TextColor = Theme.MainTextColor,
                Text = inj.InjuryType.ToString()
            };
            Label lblInjDate = new Label
            {
                FontSize = 13,
                Text = inj.Date.ToString("yy/MM/dd") + " | " + inj.GetRecoveryTimeShortString() + " recovery",
                TextColor = Theme.LightTextColor
            };

            // Days remaining are measured from the league's current date, not the device clock.
            int daysLeft = inj.GetTimeLeft(League.Today.Date);

            PercentBar b = new PercentBar()
            {
                StartText = "Recovery",
                EndText = daysLeft.ToString() + "/" + inj.Recovery.ToString() + " days",
                InsideColor = Controller.GetPrimaryColor(Team)
            };
            // Progress is the share of the recovery still remaining, as a whole percent: 5 days
            // left of 20 gives 5/20*100 = 25.
            b.SetProgress(Convert.ToInt16(((float)daysLeft / (float)inj.Recovery) * 100));



            stkInjuryItem.Children.Add(lblInjury);
            stkInjuryItem.Children.Add(lblInjDate);
            stkInjuryItem.Children.Add(b);

            return stkInjuryItem;
        }

        private int GetTrophyCount(string s)
        {
            // Counts trophies whose name matches exactly, with case-sensitive string equality, so
            // a player with none of that name gets zero.
            return Player.TrophyList.Count(x => x.Name == s);
        }
    }
}
