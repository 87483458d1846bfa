/*
 * Drives a coach profile page's contract offer controls and its read-only career views. The year
 * and salary steppers clamp their values between league or page bounds, then update their labels.
 * SendOffer clamps the salary again and asks the coach to accept. If he accepts, it hires him into
 * the user's team, awaits a success popup, raises OnOfferAccepted and pops the page. SetStats
 * builds a per-season results table with a head-coach total row, and SetHistory fills a grid with
 * one badge-and-label row per history entry, while the appearing and disappearing overrides tint
 * the toolbar with the team's primary color and reset it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

using Rg.Plugins.Popup.Services;

using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;

using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Enumerable;
using Color = Xamarin.Forms.Color;
using HLMCore.Model;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
    public partial class CoachCard : Visual.HLMPage
    {
        private void YearPlusclick()
        {
            UpdateYear(true);
        }

        private void YearMinusClick()
        {
            UpdateYear(false);
        }

        private void SalaryPlusClick()
        {
            // Both salary buttons step by a fixed 100000, and UpdateSalary clamps the result, so
            // with MaxSalary 950000 and Salary 900000 a plus click lands on 950000, not 1000000.
            UpdateSalary(true, 100000);
        }

        private void SalaryMinusClick()
        {
            UpdateSalary(false, 100000);
        }

        private async void SendOffer()
        {
            // Clamps again so an out-of-range Salary is never offered; for example, Salary 50000
            // with MinSalary 100000 sends 100000. The same clamped value is passed to both Offer
            // and Hire, so the hired terms match the accepted ones.
            int salary = Math.Max(MinSalary, Math.Min(MaxSalary, Salary));
            if (!Coach.Offer(salary, Year, Role, UserTeam.Status, UserTeam.PlayStyle))
            {
                // The decline popup is not awaited and the page stays open, so the user can change
                // the terms and send again.
                _ = PopupNavigation.Instance.PushAsync(new Notification("Offer declined", NotificationType.Error), true);
            }
            else
            {
                Coach.Hire(salary, Year, Role, UserTeam);
                // Awaited so the popup push completes before the callback runs and the page is
                // popped.
                await PopupNavigation.Instance.PushAsync(new Notification("Offer accepted", NotificationType.Success), true);
                OnOfferAccepted?.Invoke();
                Controller.Pop();
            }
        }

        private void UpdateYear(bool plus)
        {
            if (plus)
            {
                // At MAX_COACH_YEAR a plus click just reassigns the same value, and the minus
                // branch behaves the same way at MIN_COACH_YEAR.
                Year = Math.Min(Year + 1, League.MAX_COACH_YEAR);
            }
            else
            {
                Year = Math.Max(Year - 1, League.MIN_COACH_YEAR);
            }

            // Runs after the clamp, so it sees the final Year.
            SetButtonsEnabled();

            // Only a Year of exactly 1 takes the singular form: 1 gives "1 year" and 3 gives "3
            // years".
            lblYear.Text = Year.ToString() + (Year > 1 ? " years" : " year");
        }

        private void UpdateSalary(bool plus, int amount)
        {
            if (plus)
            {
                Salary = Math.Min(Salary + amount, MaxSalary);
            }
            else
            {
                Salary = Math.Max(Salary - amount, MinSalary);
            }

            SetButtonsEnabled();

            lblSalary.Text = Conv.ToString(Salary);
        }

        private void SetStats()
        {
            List<string[]> stats = new List<string[]>();
            List<string[]> images = new List<string[]>();
            List<Color[]> badge = new List<Color[]>();

            // The collection is materialised once because it is filtered twice, once for the
            // season rows and once for the head-coach total.
            List<CoachStats> all = Coach.Stats.ToList();
            string[] header = new string[] { "YEAR", "TEAM", "ROLE", "G", "W", "L", "OTL", "P", "RESULT" };


            // Seasons with zero games get no row at all.
            foreach (CoachStats m in all.Where(x => x.GamePlayed > 0))
            {
                Team t = League.GetTeam(m.TeamId);

                stats.Add(new string[] {
                    " " + m.Season + " ",
                    t.ShortCity,
                    Controller.GetCoachingRoleString(m.Role),
                    m.GamePlayed.ToString(),
                    m.Win.ToString(),
                    m.Loss.ToString(),
                    m.OTL.ToString(),
                    m.Points.ToString(),
                    Conv.ToShotTeamResult(m.Result)
                });

                // The result badge is colored by the season outcome: Champion is High, Final and
                // ThirdRound are Medium, FirstRound and SecondRound are Low, and Out is Poor. Any
                // other result stays transparent.
                Color c = Color.Transparent;

                if (m.Result == TeamResult.Champion)
                {
                    c = Controller.GetColor(Motivation.High);
                }
                else if (m.Result == TeamResult.FirstRound)
                {
                    c = Controller.GetColor(Motivation.Low);
                }
                else if (m.Result == TeamResult.SecondRound)
                {
                    c = Controller.GetColor(Motivation.Low);
                }
                else if (m.Result == TeamResult.Final)
                {
                    c = Controller.GetColor(Motivation.Medium);
                }
                else if (m.Result == TeamResult.ThirdRound)
                {
                    c = Controller.GetColor(Motivation.Medium);
                }
                else if (m.Result == TeamResult.Out)
                {
                    c = Controller.GetColor(Motivation.Poor);
                }

                // One color per column; only index 8, the RESULT column, gets the outcome color,
                // which depends on the header keeping nine entries.
                Color[] color = LayoutFactory.GenerateColorArray(header.Length);
                color[8] = c;
                badge.Add(color);

                // This array runs parallel to the stats row, and only column 1 carries an image,
                // the team logo.
                images.Add(new string[] {
                    "",
                    Controller.GetTeamLogo(t, ImageSize.Small, false),
                    "", "", "", "", "", "", ""
                });
            }

            // The total counts only MajorHeadCoach seasons. Zero-game entries add nothing to the
            // sums, and the row appears only if at least one such season has games.
            List<CoachStats> sum = all.Where(x => x.Role == CoachingRole.MajorHeadCoach).ToList();
            if (sum.Count(x => x.GamePlayed > 0) > 0)
            {
                stats.Add(new string[] {
                    " TOTAL ",
                    "",
                    Controller.GetCoachingRoleString(CoachingRole.MajorHeadCoach),
                    sum.Sum(x => x.GamePlayed).ToString(),
                    sum.Sum(x => x.Win).ToString(),
                    sum.Sum(x => x.Loss).ToString(),
                    sum.Sum(x => x.OTL).ToString(),
                    sum.Sum(x => x.Points).ToString(),
                    ""
                });

                Color[] color = LayoutFactory.GenerateColorArray(header.Length);
                color[8] = Color.Transparent;
                badge.Add(color);

                // Blank images and a transparent badge keep stats, images and badge at one entry
                // per row, so the lists stay aligned.
                images.Add(new string[] { "",  "", "", "", "", "", "", "",  "" });
            }

            // The Width array has nine entries, one per header column, in header order.
            Stats = new DataListView(stats, header, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
            {
                Width = new int[] {
                    90,
                    Controller.GetListWidth(ListWidth.TripleStat),
                    Controller.GetListWidth(ListWidth.TripleStat),
                    40,
                    40,
                    40,
                    40,
                    40,
                    100
                }
            };
            Stats.SetIsBounceEnabled(false);
            Stats.AddImages(images);
            Stats.SetInformations(new List<string> {
                "Year",
                "Team",
                "Role",
                "Games Coached",
                "Wins",
                "Losses",
                "Overtime losses",
                "Points",
                "Result"
            });
            Stats.TextAlignment = new TextAlignment[] {
                TextAlignment.Start,
                TextAlignment.Start,
                TextAlignment.Center,
                TextAlignment.Center,
                TextAlignment.Center,
                TextAlignment.Center,
                TextAlignment.Center,
                TextAlignment.Center,
                TextAlignment.Center
            };
            Stats.AddBadge(badge);
            // The table is display-only and does not take touches.
            Stats.InputTransparent = true;
            Stats.Build();

            // Clearing first means a repeated call replaces the table instead of stacking a second
            // one.
            stkStats.Children.Clear();
            stkStats.Children.Add(Stats);
        }

        private void SetHistory()
        {
            // Grid row index: each history entry gets one row, with its badge in column 0 and its
            // text in column 1.
            int row = 0;

            foreach (History p in Coach.History)
            {
                // Sign is green, Fired is red and every other transaction is IndianRed, so the
                // Black default is always overwritten.
                Color c = Color.Black;
                if (p.Transaction == HistoryTransaction.Sign)
                {
                    c = Color.FromHex("#00c851");
                }
                else if (p.Transaction == HistoryTransaction.Fired)
                {
                    c = Color.FromHex("#ff3547");
                }
                else
                {
                    c = Color.IndianRed;
                }

                Badge b = new Badge
                {
                    Text = p.Transaction.ToString(),
                    BackgroundColor = c,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = LANTALIO.Control.Controller.Theme.TextSize
                };

                Label l = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = LANTALIO.Control.Controller.Theme.TextSize,
                    Text = p.Print,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };

                stkHistory.Children.Add(b, 0, row);
                stkHistory.Children.Add(l, 1, row);

                row++;
            }
        }

        public override void SetImages()
        {
            imgCountry.Source = Controller.GetFlag(Coach.Country, ImageSize.Medium);
            imgLogo.Source = Controller.GetTeamLogo(Team, ImageSize.Medium, false);
        }

        public override void SetGestures()
        {
            btnPlayerProfile.OnClick = () =>
            {
                // The coach's linked player is looked up among active players first. If that
                // fails, the retired list is searched by id and the full player is loaded from the
                // save file by retirement year and id. If none of these finds him, the click does
                // nothing.
                Player p = League.GetPlayer(Coach.PlayerId, true);
                if (p != null)
                {
                    Controller.Push(new PlayerCard(p, true), true);
                }
                else
                {
                    Retired retired = League.RetiredList.FirstOrDefault(x => x.Id == Coach.PlayerId);
                    if (retired != null)
                    {
                        p = League.SaveFile.GetRetired(retired.Year, retired.Id);
                        if (p != null)
                        {
                            Controller.Push(new PlayerCard(p, true), true);
                        }
                    }
                }
            };
        }

        public override void SetToolbar() { }

        protected override void OnDisappearing()
        {
            // Called without a color when leaving, undoing the team tint applied in OnAppearing.
            Controller.SetToolbarColor();
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            // The toolbar takes the primary color of the page's Team while the card is visible.
            Controller.SetToolbarColor(Controller.GetPrimaryColor(Team));
            base.OnAppearing();
        }
    }
}
