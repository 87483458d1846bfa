/*
 * Builds the career statistics table on the contract card. SetSeasonStats filters the player's
 * CareerStats by the requested stat types and writes one row per matching record that has games
 * played and a known team. It then adds a TOTAL row and swaps the resulting DataListView into
 * stkStats. Skaters and goalies take separate branches with their own column sets, but both fill
 * parallel lists of text, images and font attributes that the list view reads row by row.
 * OnAppearing and OnDisappearing tint the toolbar with the player's team colour while the page is
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HLMCore.Model;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Visual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using PCLStorage;
using Plugin.FilePicker.Abstractions;
using Plugin.StoreReview;
using LANTALIO.Renderer;
using Xamarin.Forms.PlatformConfiguration;

namespace LANTALIO.View
{
    public partial class ContractCard : HLMPage
    {
        /// <summary>
        /// Rebuilds the stats table for the given stat types, then calls SetGameController once the
        /// new list view is in place.
        /// </summary>
        private void SetSeasonStats(List<StatType> type)
        {
            // Parallel per-row lists: entry n of nls, img and fa all describe row n, so a row is
            // added to each list at the same step or not at all.
            List<string[]> nls = new List<string[]>();
            List<string[]> img = new List<string[]>();
            List<int> id = new List<int>();
            List<FontAttributes[]> fa = new List<FontAttributes[]>();

            // Goalies get a different column set (wins, GAA, save percentage, shutouts) from every
            // other position.
            if (Player.Position != Position.G)
            {
                string[] items = new string[] { "", "YEAR", "TEAM", "GP", "G", "A", "P", "S", "+/-", "TOI", "PIM", "PPG", "PPA", "PPP" };

                // Records with zero games played are dropped here, and the rest are sorted oldest
                // season first so rows read chronologically.
                List<Stats> list = Player.CareerStats.Where(x => type.Contains(x.Type)).Where(x => x.GamePlayed > 0).OrderBy(x => x.Season).ToList();

                foreach (Stats stats in list)
                {
                    Team team = League.GetTeam(stats.Team);
                    // Records whose team no longer resolves are skipped entirely, so they produce
                    // no row, image or font entry.
                    if (team != null)
                    {

                        string tmn = team.ShortCity;
                        string prefix = "";
                        string logo = "";

                        // International tournaments are marked with a WC or WJ suffix after the
                        // year and show no league logo.
                        if (stats.Type == StatType.WorldCup)
                        {
                            prefix = "WC";
                            logo = "";
                        }
                        else if (stats.Type == StatType.WorldJuniors)
                        {
                            prefix = "WJ";
                            logo = "";
                        }
                        else
                        {
                            // The team's LeagueId must match an entry in League.Leagues, or First
                            // throws.
                            logo = Controller.GetLeagueLogo(League.Leagues.First(x => x.LeagueId == team.LeagueId), LANTALIO.Enumerable.ImageSize.Small);
                        }

                        // Example: Season 2023 gives "2023/2024". Indices 2, 3, 7 and 8 then yield
                        // "23/24", so Season must have four digits or the indexing throws.
                        string season = stats.Season.ToString() + "/" + (stats.Season + 1).ToString();

                        nls.Add(new string[] { "", season[2] + "" + season[3] + "/" + season[7] + season[8] + " " + prefix, tmn, stats.GamePlayed.ToString(), stats.Goal.ToString(), stats.Assist.ToString(), stats.Point.ToString(), stats.Shot.ToString(), Conv.ToPlusMinus(stats.PlusMinus), stats.GetAverageTOI(), stats.PenaltyMinutes.ToString(), stats.PowerPlayGoal.ToString(), stats.PowerPlayAssist.ToString(), stats.PowerPlayPoint.ToString() });
                        // Column 1 carries the league logo next to the year and column 2 carries
                        // the team logo; every other cell has no image.
                        img.Add(new string[] { "", logo, Controller.GetTeamLogo(team, LANTALIO.Enumerable.ImageSize.Small), "", "", "", "", "", "", "", "", "" });

                        // Rows for the league's current year are bold across every column.
                        FontAttributes[] fat = LayoutFactory.GenerateFontAttributeArray(items.Length, stats.Season == League.Year ? FontAttributes.Bold : FontAttributes.None);
                        fa.Add(fat);
                    }
                }

                // The TOTAL row shows the first league's logo unless World Cup stats are included.
                string lgs = type.Contains(StatType.WorldCup) ? "" : Controller.GetLeagueLogo(League.Leagues[0], LANTALIO.Enumerable.ImageSize.Small);

                // Totals are summed from all of CareerStats matching the types, excluding
                // International-league records. This is wider than the row list, so zero-game
                // records and records with an unresolved team still count. Plus-minus gets a
                // leading "+" only when the sum is positive. Average TOI is recomputed from total
                // time and total games rather than averaged across rows.
                nls.Add(new string[] { "", "TOTAL", "   ", Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.GamePlayed).ToString(), Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.Goal).ToString(), Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.Assist).ToString(), Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.Point).ToString(), Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.Shot).ToString(), (Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.PlusMinus) > 0 ? "+" : "") + Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.PlusMinus).ToString(), Player.GetAverageTOI(Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.TimeOnIce), Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.GamePlayed)), Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.PenaltyMinutes).ToString(), Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.PowerPlayGoal).ToString(), Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.PowerPlayAssist).ToString(), Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.PowerPlayPoint).ToString() });
                img.Add(new string[] { "", lgs, "", "", "", "", "", "", "", "", "", "", "" });

                // The TOTAL row is never bold.
                fa.Add(LayoutFactory.GenerateFontAttributeArray(items.Length, FontAttributes.None));

                Listview = new DataListView(nls, items, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
                // Widths, alignments and the information labels are indexed by column and hold one
                // entry per header in items. Column 0 is a fixed 5-wide spacer.
                Listview.Width = new int[] { 5, Controller.GetListWidth(ListWidth.Six), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.TripleStat) };
                Listview.TextAlignment = new TextAlignment[] { TextAlignment.Start, TextAlignment.Start, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
                Listview.AddImages(img);
                // One descriptive label per column, in the same order as the headers.
                Listview.SetInformations(new List<string> { "", "Year", "Team", "Games Played", "Goals", "Assists", "Points", "Shots", "Plus-Minus", "Time on ice", "Penalty minutes", "Power play goals", "Power play assists", "Power play points" });
                Listview.FontAttributes = fa;
                Listview.SetIsBounceEnabled(false);
                // The table ignores touches, so rows cannot be selected.
                Listview.InputTransparent = true;
                Listview.SetId(id);
                Listview.Build();
            }
            else
            {
                string[] items = new string[] { "", "YEAR", "TEAM", "GP", "W", "GAA", "SVS", "SO" };

                List<Stats> list = Player.CareerStats.Where(x => type.Contains(x.Type)).Where(x => x.GamePlayed > 0).OrderBy(x => x.Season).ToList();

                foreach (Stats stats in list)
                {
                    Team team = League.GetTeam(stats.Team);
                    if (team != null)
                    {
                        string tmn = team.ShortCity;
                        string prefix = "";
                        string logo = "";

                        if (stats.Type == StatType.WorldCup)
                        {
                            prefix = "WC";
                            logo = "";
                        }
                        else if (stats.Type == StatType.WorldJuniors)
                        {
                            prefix = "WJ";
                            logo = "";
                        }
                        else
                        {
                            logo = Controller.GetLeagueLogo(League.Leagues.First(x => x.LeagueId == team.LeagueId), LANTALIO.Enumerable.ImageSize.Small);
                        }

                        string season = stats.Season.ToString() + "/" + (stats.Season + 1).ToString();

                        // GAA uses two decimals and save percentage three. Commas are replaced
                        // with periods so cultures with a comma decimal separator still show
                        // "2.50" and ".915" style values.
                        nls.Add(new string[] { "", season[2] + "" + season[3] + "/" + season[7] + season[8] + " " + prefix, tmn, stats.GamePlayed.ToString(), stats.Win.ToString(), stats.GAA.ToString("0.00").Replace(",", "."), stats.SVS.ToString("0.000").Replace(",", "."), stats.Shutout.ToString() });
                        // Same image layout as the skater rows: league logo in column 1 and team
                        // logo in column 2.
                        img.Add(new string[] { "", logo, Controller.GetTeamLogo(team, LANTALIO.Enumerable.ImageSize.Small), "", "", "", "", "" });

                        FontAttributes[] fat = LayoutFactory.GenerateFontAttributeArray(items.Length, stats.Season == League.Year ? FontAttributes.Bold : FontAttributes.None);
                        fa.Add(fat);
                    }
                }

                // Goalie totals here come from the filtered, played-games list, excluding
                // International-league records.
                float tga = list.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Sum(x => x.GoalAgainst);
                float tto = list.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Sum(x => x.TOI);
                float tsa = list.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Sum(x => x.ShotAgainst);
                float tsv = list.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Sum(x => x.Save);

                // GAA is goals against per 60 units of TOI. Example: 120 goals over 3600 gives 120
                // / 60 = 2.00. Zero TOI yields 0 instead of dividing by zero.
                float att = tto > 0 ? tga / (tto / 60) : 0;
                // Save percentage is saves over shots against, for example 900 / 1000 = 0.900. It
                // falls back to 0 when there are no saves.
                float svs = tsv > 0 ? tsv / tsa : 0;

                string lgs = type.Contains(StatType.WorldCup) ? "" : Controller.GetLeagueLogo(League.Leagues[0], LANTALIO.Enumerable.ImageSize.Small);

                // Games, wins and shutouts are summed from CareerStats (non-International,
                // matching types), while GAA and save percentage use the values computed above
                // from the filtered list.
                nls.Add(new string[] { "", "TOTAL", "   ", Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.GamePlayed).ToString(), Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.Win).ToString(), att.ToString("0.00").Replace(",", "."), svs.ToString("0.000").Replace(",", "."), Player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Where(x => type.Contains(x.Type)).Sum(x => x.Shutout).ToString() });
                img.Add(new string[] { "", lgs, "", "", "", "", "", "" });

                fa.Add(LayoutFactory.GenerateFontAttributeArray(items.Length, FontAttributes.None));

                Listview = new DataListView(nls, items, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
                Listview.Width = new int[] { 5, Controller.GetListWidth(ListWidth.Six), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat) };
                Listview.TextAlignment = new TextAlignment[] { TextAlignment.Start, TextAlignment.Start, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
                Listview.SetIsBounceEnabled(false);
                Listview.AddImages(img);
                Listview.SetInformations(new List<string> { "", "Year", "Team", "Games Played", "Wins", "Goals against average", "Save percentage", "Shutouts" });
                Listview.FontAttributes = fa;
                Listview.SetIsBounceEnabled(false);
                Listview.InputTransparent = true;
                Listview.SetId(id);
                Listview.Build();
            }

            // Lets the table take the remaining vertical space in its container.
            Listview.ListViewVerticalOptions = LayoutOptions.FillAndExpand;

            // Old content is cleared first so repeated calls replace the table instead of stacking
            // a second one.
            stkStats.Children.Clear();
            stkStats.Children.Add(Listview);

            SetGameController();
        }

        /// <summary>
        /// Empty, so this page adds no toolbar items of its own.
        /// </summary>
        public override void SetToolbar()
        {

        }
        protected override void OnDisappearing()
        {
            // Calls the argument-less overload on leaving, undoing the team tint applied in
            // OnAppearing.
            Controller.SetToolbarColor();
            base.OnDisappearing();
        }
        protected override void OnAppearing()
        {
            // Tints the toolbar with the primary colour of the player's current team while the
            // page is visible.
            Controller.SetToolbarColor(Controller.GetPrimaryColor(Player.GetTeam()));
            base.OnAppearing();
        }
    }
}
