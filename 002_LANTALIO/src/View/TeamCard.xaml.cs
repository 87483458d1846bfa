/*
 * Fills two panels of a team page: a draft-pick grid that spans three consecutive years, and a
 * table of stats by season. SetDraftPicks hides its frame for minor teams. Otherwise it applies
 * the theme to the labels, takes the earliest pick year as its starting point, and places a small
 * logo for each pick into the stack for that pick's year and round. SetStats builds rows of
 * strings and a matching list of color arrays, using an 11- or 12-column layout depending on the
 * league's point system. It passes both to a new DataListView stored in Listview and then makes
 * that view the only child of stkStats.
 */
namespace LANTALIO.View
{
    using Control;
    using Enumerable;
    using Firebase.Storage;
    using Hockey_Legacy_2.Enumerable;
    using Hockey_Legacy_2.Model;
    using Microcharts;
    using Microcharts.Forms;
    using Plugin.Media;
    using Plugin.Media.Abstractions;
    using Renderer;
    using SkiaSharp;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Visual;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeamCard : HLMPage
    {
        #region Methods

        /// <summary>
        /// Three year buckets are filled: the smallest Year in PickList and the two years after it.
        /// Each pick in a bucket becomes a logo in the stack for its round.
        /// </summary>
        private void SetDraftPicks()
        {
            // A minor team returns here, so none of the labels or stacks below are touched.
            if (Team.IsMinor)
            {
                frameDraftPicks.IsVisible = false;
                return;
            }

                lblPicksYear.TextColor = Theme.MainTextColor;
                lblPicksYear.BackgroundColor = Theme.DrawerSelectedColor;
                lblPicksOne.TextColor = Theme.MainTextColor;
                lblPicksOne.BackgroundColor = Theme.DrawerSelectedColor;
                lblPicksTwo.TextColor = Theme.MainTextColor;
                lblPicksTwo.BackgroundColor = Theme.DrawerSelectedColor;
                lblPicksThree.TextColor = Theme.MainTextColor;
                lblPicksThree.BackgroundColor = Theme.DrawerSelectedColor;
                lblPicksFour.TextColor = Theme.MainTextColor;
                lblPicksFour.BackgroundColor = Theme.DrawerSelectedColor;
                lblPicksFive.TextColor = Theme.MainTextColor;
                lblPicksFive.BackgroundColor = Theme.DrawerSelectedColor;
                lblPicksSix.TextColor = Theme.MainTextColor;
                lblPicksSix.BackgroundColor = Theme.DrawerSelectedColor;
                lblPicksSeven.TextColor = Theme.MainTextColor;
                lblPicksSeven.BackgroundColor = Theme.DrawerSelectedColor;

                // Min throws on an empty sequence, so an empty PickList falls back to 0. The year
                // labels then read 0, 1 and 2, and all three row lists are empty. Example: picks
                // in 2021, 2022 and 2024 give minYear 2021 and columns 2021, 2022 and 2023.
                int minYear = Team.PickList.Count == 0 ? 0 : Team.PickList.Min(x => x.Year);

                // Only minYear and the next two years are selected. In the example above, the 2024
                // picks land in none of these lists and are not shown.
                var rows = Team.PickList.Where(x => x.Year == minYear).ToList();
                var rows2 = Team.PickList.Where(x => x.Year == minYear + 1).ToList();
                var rows3 = Team.PickList.Where(x => x.Year == minYear + 2).ToList();


                // Each year label must match the row list of the same index: rows goes with
                // Content, rows2 with Content2 and rows3 with Content3.
                lblPicksYearContent.Text = minYear.ToString();
                lblPicksYearContent.FontSize = Theme.TextSize;
                lblPicksYearContent.TextColor = Theme.MainTextColor;
                lblPicksYearContent.BackgroundColor = Theme.RowColor;
                lblPicksYearContent2.Text = (minYear + 1).ToString();
                lblPicksYearContent2.FontSize = Theme.TextSize;
                lblPicksYearContent2.TextColor = Theme.MainTextColor;
                lblPicksYearContent2.BackgroundColor = Theme.RowColor;
                lblPicksYearContent3.Text = (minYear + 2).ToString();
                lblPicksYearContent3.FontSize = Theme.TextSize;
                lblPicksYearContent3.TextColor = Theme.MainTextColor;
                lblPicksYearContent3.BackgroundColor = Theme.RowColor;

                gridDraftPicks.BackgroundColor = Theme.RowColor;

                // Each first-year pick becomes a 20x20 logo of the team returned by
                // League.GetTeam(row.Original). The logo is appended to the stack for its round,
                // in PickList order. A Round outside 1 to 7 matches no branch and adds nothing.
                foreach (var row in rows)
                {
                    Image image = new Image()
                    {
                        HeightRequest = 20,
                        WidthRequest = 20,
                        Aspect = Aspect.AspectFit,
                        Source = Controller.GetTeamLogo(League.GetTeam(row.Original), ImageSize.Small)
                    };

                    if (row.Round == 1)
                    {
                        stkRoundOne.Children.Add(image);
                    }
                    else if (row.Round == 2)
                    {
                        stkRoundTwo.Children.Add(image);
                    }
                    else if (row.Round == 3)
                    {
                        stkRoundThree.Children.Add(image);
                    }
                    else if (row.Round == 4)
                    {
                        stkRoundFour.Children.Add(image);
                    }
                    else if (row.Round == 5)
                    {
                        stkRoundFive.Children.Add(image);
                    }
                    else if (row.Round == 6)
                    {
                        stkRoundSix.Children.Add(image);
                    }
                    else if (row.Round == 7)
                    {
                        stkRoundSeven.Children.Add(image);
                    }
                }

                // Uses the same round-to-stack mapping as the loop above, but for the second year,
                // filling the stacks whose names end in 2.
                foreach (var row in rows2)
                {
                    Image image = new Image()
                    {
                        HeightRequest = 20,
                        WidthRequest = 20,
                        Aspect = Aspect.AspectFit,
                        Source = Controller.GetTeamLogo(League.GetTeam(row.Original), ImageSize.Small)
                    };

                    if (row.Round == 1)
                    {
                        stkRoundOne2.Children.Add(image);
                    }
                    else if (row.Round == 2)
                    {
                        stkRoundTwo2.Children.Add(image);
                    }
                    else if (row.Round == 3)
                    {
                        stkRoundThree2.Children.Add(image);
                    }
                    else if (row.Round == 4)
                    {
                        stkRoundFour2.Children.Add(image);
                    }
                    else if (row.Round == 5)
                    {
                        stkRoundFive2.Children.Add(image);
                    }
                    else if (row.Round == 6)
                    {
                        stkRoundSix2.Children.Add(image);
                    }
                    else if (row.Round == 7)
                    {
                        stkRoundSeven2.Children.Add(image);
                    }
                }

                // Uses the same mapping for the third year, filling the stacks whose names end in
                // 3.
                foreach (var row in rows3)
                {
                    Image image = new Image()
                    {
                        HeightRequest = 20,
                        WidthRequest = 20,
                        Aspect = Aspect.AspectFit,
                        Source = Controller.GetTeamLogo(League.GetTeam(row.Original), ImageSize.Small)
                    };

                    if (row.Round == 1)
                    {
                        stkRoundOne3.Children.Add(image);
                    }
                    else if (row.Round == 2)
                    {
                        stkRoundTwo3.Children.Add(image);
                    }
                    else if (row.Round == 3)
                    {
                        stkRoundThree3.Children.Add(image);
                    }
                    else if (row.Round == 4)
                    {
                        stkRoundFour3.Children.Add(image);
                    }
                    else if (row.Round == 5)
                    {
                        stkRoundFive3.Children.Add(image);
                    }
                    else if (row.Round == 6)
                    {
                        stkRoundSix3.Children.Add(image);
                    }
                    else if (row.Round == 7)
                    {
                        stkRoundSeven3.Children.Add(image);
                    }
                }
        }

        /// <summary>
        /// When full is false, only the 10 most recent seasons with games are kept. They are first
        /// ordered newest-first, trimmed, then reversed so the table reads oldest to newest.
        /// Example: 14 seasons from 2008 to 2021 give rows 2012 through 2021. The current
        /// Team.Stats row follows, and the TOTAL row comes last.
        /// </summary>
        private void SetStats(bool full)
        {
            List<string[]> data = new List<string[]>();
            List<Color[]> colors = new List<Color[]>();

            // Seasons with no games are filtered out before Take(10), so empty seasons never use
            // up one of the ten slots.
            List<TeamStats> statLists = full ? Team.StatsList.Where(x => x.GamePlayed > 0).OrderByDescending(x => x.Season).ToList() : Team.StatsList.Where(x => x.GamePlayed > 0).OrderByDescending(x => x.Season).ToList().Take(10).ToList();

            // Flips the newest-first order to oldest-first, so the current season appended next
            // sits at the bottom.
            statLists.Reverse();

            // The current season is added only if it has games. This means every entry in
            // statLists has GamePlayed > 0.
            if (Team.Stats.GamePlayed > 0)
            {
                statLists.Add(Team.Stats);
            }

            // With PointSystem 0 the table has 11 columns and no OTW column. Any other value gives
            // 12 columns, with OTW shown separately.
            if (League.GameConfig.PointSystem == 0)
            {
                string[] descriptor = new string[] { "YEAR", "W", "L", "OTL", "P", "+/-", "GF", "GA", "PP%", "PK%", "RESULT" };

                foreach (var row in statLists)
                {
                    // Values follow descriptor order. Plus-minus gets a "+" when it is 0 or more,
                    // so 0 shows as "+0". Percentages are formatted to one decimal, and any comma
                    // is replaced with a period, so a culture that writes "23,5" still shows
                    // "23.5".
                    data.Add(new string[] { " " + row.Season + " ", row.Win.ToString(), row.Loss.ToString(), row.OTL.ToString(), row.Points.ToString(), row.PlusMinus >= 0 ? "+" + row.PlusMinus.ToString() : row.PlusMinus.ToString(), row.GF.ToString(), row.GA.ToString(), row.PowerPlayPercentage.ToString("0.0").Replace(",", "."), row.PenaltyKillPercentage.ToString("0.0").Replace(",", "."), Conv.ToShotTeamResult(row.Result) });

                    // Maps the playoff result to a badge color: Champion is High; Final and
                    // ThirdRound are Medium; SecondRound and FirstRound are Low; Out is Poor. Any
                    // other result stays transparent.
                    Color color = Color.Transparent;

                    if (row.Result == TeamResult.Champion)
                    {
                        color = Controller.GetColor(Motivation.High);
                    }
                    else if (row.Result == TeamResult.Final)
                    {
                        color = Controller.GetColor(Motivation.Medium);
                    }
                    else if (row.Result == TeamResult.ThirdRound)
                    {
                        color = Controller.GetColor(Motivation.Medium);
                    }
                    else if (row.Result == TeamResult.SecondRound)
                    {
                        color = Controller.GetColor(Motivation.Low);
                    }
                    else if (row.Result == TeamResult.FirstRound)
                    {
                        color = Controller.GetColor(Motivation.Low);
                    }
                    else if (row.Result == TeamResult.Out)
                    {
                        color = Controller.GetColor(Motivation.Poor);
                    }

                    // One color is made per descriptor column. Only index 10, the RESULT column in
                    // this layout, is overwritten with the result color.
                    Color[] colorLayer = LayoutFactory.GenerateColorArray(descriptor.Length);

                    colorLayer[10] = color;

                    colors.Add(colorLayer);
                }

                // Every entry already has games, so this test passes whenever statLists is not
                // empty. An empty list produces no TOTAL row, and the table has only headers.
                if (statLists.Where(x => x.GamePlayed > 0).Count() > 0)
                {
                    // W, L, OTL and plus-minus are summed. P and the other columns are left blank
                    // in the total. The total plus-minus gets "+" only when it is strictly
                    // positive, so a zero total shows as "0", not "+0".
                    var plusMinus = statLists.Where(x => x.GamePlayed > 0).Sum(x => x.PlusMinus);

                    data.Add(new string[] { " TOTAL",
                    statLists.Where(x=>x.GamePlayed>0).Sum(x => x.Win).ToString(),
                    statLists.Where(x=>x.GamePlayed>0).Sum(x => x.Loss).ToString(),
                    statLists.Where(x=>x.GamePlayed>0).Sum(x => x.OTL).ToString(),
                    "",
                    plusMinus > 0 ? "+" + plusMinus.ToString() : plusMinus.ToString(),
                    "", "","","",""});

                    // The TOTAL row needs its own color array, because each entry in colors lines
                    // up with the row at the same index in data.
                    Color[] colorLayer = LayoutFactory.GenerateColorArray(descriptor.Length);

                    colorLayer[10] = Color.Transparent;

                    colors.Add(colorLayer);
                }

                // Width has one entry per column: 90 for the year, 100 for the result and 40 for
                // every other column. Width, TextAlignment and SetInformations must each keep the
                // same length as descriptor.
                Listview = new DataListView(data, descriptor, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
                {
                    Width = new int[] { 90, 40, 40, 40, 40, 40, 40, 40, 40, 40, 100 },
                };
                // Turns off bounce scrolling on the list.
                Listview.SetIsBounceEnabled(false);

                Listview.TextAlignment = new TextAlignment[]
                {
                    TextAlignment.Start,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center
                };

                // Adds the color arrays as badges. The list is built row-aligned with data: one
                // array per season row, plus one for TOTAL.
                Listview.AddBadge(colors);

                // With InputTransparent set, the list itself takes no touch input.
                Listview.InputTransparent = true;

                // Gives the full name of each short header, in descriptor order.
                Listview.SetInformations(new List<string>() { "Year", "Wins", "Losses", "Overtime losses", "Points", "Plus-Minus", "Goals for", "Goals against","Power play percentage", "Penalty kill percentage", "Result" });
                // Called after widths, alignment, badges and names are all set.
                Listview.Build();
            }
            else
            {
                // In this layout, OTW sits between L and OTL, which shifts every later column one
                // place to the right. RESULT is therefore at index 11.
                string[] descriptor = new string[] { "YEAR", "W", "L", "OTW", "OTL", "P", "+/-", "GF", "GA", "PP%", "PK%", "RESULT" };

                foreach (var row in statLists)
                {
                    // The W column shows Win minus OTW, so overtime wins are counted only in their
                    // own column. Example: Win 45 and OTW 6 show as W 39 and OTW 6.
                    data.Add(new string[] { " " + row.Season + " ", (row.Win - row.OTW).ToString(), row.Loss.ToString(), row.OTW.ToString(), row.OTL.ToString(), row.Points.ToString(), row.PlusMinus >= 0 ? "+" + row.PlusMinus.ToString() : row.PlusMinus.ToString(), row.GF.ToString(), row.GA.ToString(), row.PowerPlayPercentage.ToString("0.0").Replace(",", "."), row.PenaltyKillPercentage.ToString("0.0").Replace(",", "."), Conv.ToShotTeamResult(row.Result) });

                    Color color = Color.Transparent;

                    // Uses the same result-to-color mapping as the 11-column layout.
                    if (row.Result == TeamResult.Champion)
                    {
                        color = Controller.GetColor(Motivation.High);
                    }
                    else if (row.Result == TeamResult.Final)
                    {
                        color = Controller.GetColor(Motivation.Medium);
                    }
                    else if (row.Result == TeamResult.ThirdRound)
                    {
                        color = Controller.GetColor(Motivation.Medium);
                    }
                    else if (row.Result == TeamResult.SecondRound)
                    {
                        color = Controller.GetColor(Motivation.Low);
                    }
                    else if (row.Result == TeamResult.FirstRound)
                    {
                        color = Controller.GetColor(Motivation.Low);
                    }
                    else if (row.Result == TeamResult.Out)
                    {
                        color = Controller.GetColor(Motivation.Poor);
                    }

                    Color[] colorLayer = LayoutFactory.GenerateColorArray(descriptor.Length);

                    // The result color goes to index 11, which is the last column in this layout.
                    colorLayer[11] = color;

                    colors.Add(colorLayer);
                }

                if (statLists.Where(x => x.GamePlayed > 0).Count() > 0)
                {
                    var plusMinus = statLists.Where(x => x.GamePlayed > 0).Sum(x => x.PlusMinus);

                    // Totals use the same split as the season rows: W sums Win minus OTW, and OTW
                    // is summed separately. As before, the plus-minus total gets "+" only when it
                    // is above zero.
                    data.Add(new string[] { " TOTAL",
                    statLists.Where(x=>x.GamePlayed>0).Sum(x =>  x.Win-x.OTW).ToString(),
                    statLists.Where(x=>x.GamePlayed>0).Sum(x => x.Loss).ToString(),
                    statLists.Where(x=>x.GamePlayed>0).Sum(x => x.OTW).ToString(),
                    statLists.Where(x=>x.GamePlayed>0).Sum(x => x.OTL).ToString(),
                    "",
                    plusMinus > 0 ? "+" + plusMinus.ToString() : plusMinus.ToString(),
                    "", "","","",""});

                    Color[] colorLayer = LayoutFactory.GenerateColorArray(descriptor.Length);

                    colorLayer[9] = Color.Transparent;

                    colors.Add(colorLayer);
                }

                // Widths match the 12 columns: 90 for the year, ten columns of 40, and 100 for the
                // result.
                Listview = new DataListView(data, descriptor, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
                {
                    Width = new int[] { 90, 40, 40, 40, 40, 40, 40, 40, 40, 40, 40, 100 },
                };
                Listview.SetIsBounceEnabled(false);
                // The full names follow the 12-column descriptor, with "Overtime wins" fourth.
                Listview.SetInformations(new List<string>() { "Year", "Wins", "Losses", "Overtime wins",
                    "Overtime losses", "Points", "Plus-Minus", "Goals for", "Goals against","Power play percentage", "Penalty kill percentage", "Result" });
                Listview.TextAlignment = new TextAlignment[]
                {
                    TextAlignment.Start,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center
                };

                Listview.AddBadge(colors);

                Listview.InputTransparent = true;

                Listview.Build();
            }

            // Clearing first means a second call replaces the previous table instead of adding
            // another one below it.
            stkStats.Children.Clear();
            stkStats.Children.Add(Listview);
        }
        #endregion
    }
}
