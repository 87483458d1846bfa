/*
 * Builds two parts of a rookie's card page: a table of career stats by season and a list of
 * transactions. SetSeasonStats chooses skater or goalie columns from Rookie.Position and fills
 * three parallel lists: row text, row images and row fonts. It then adds a totals row and passes
 * the lists to a new DataListView, which replaces whatever stkStats held. SetHistory adds one
 * colored badge and one label per Rookie.History entry as rows of the stkHistory grid. Both
 * methods read the page's shared Rookie, League and Controller state and assign the Listview
 * field.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
 
namespace LANTALIO.View
{
    public partial class RookieCard : HLMPage
    {
        /// <summary>
        /// Fills stkStats with one row per regular (non-playoff) stat line that has games played,
        /// followed by a TOTAL row. The rows in stats, image_list and font_list stay index-aligned
        /// because each pass through a loop adds exactly one entry to each list.
        /// </summary>
        private void SetSeasonStats()
        {
            List<string[]> stats = new List<string[]>();
            List<string[]> image_list = new List<string[]>();
            List<int> id_list = new List<int>();
            List<FontAttributes[]> font_list = new List<FontAttributes[]>();
 
            if (Rookie.Position != Position.G)
            {
                string[] headers = new string[] { "YEAR", "TEAM", "GP", "G", "A", "P", "S", "+/-", "TOI", "PIM" };
 
                // Playoff lines are skipped and so are lines with zero games. The TOTAL row below
                // sums all non-playoff lines without the games-played filter.
                foreach (HLMCore.Model.Stats stat in Rookie.CareerStats.Where(x => x.Type != HLMCore.Model.StatType.Playoffs).Where(x => x.GamePlayed > 0).ToList())
                {
                    Team team = League.GetTeam(stat.Team);
                    // For a four-digit season, year becomes "SSSS/TTTT". Characters 2-3 and 7-8
                    // are the last two digits of each year. For example, Season 2010 gives
                    // "2010/2011" and the cell shows "10/11 ".
                    string year = stat.Season.ToString() + "/" + (stat.Season + 1).ToString();
 
                    // The team column shows the team's ShortCity. International tournament lines
                    // show "WC" or "WJ" instead, but the logo is still taken from the team looked
                    // up above.
                    string any_string_name = team.ShortCity;
                    if (stat.Type == HLMCore.Model.StatType.WorldCup)
                        any_string_name = "WC";
                    else if (stat.Type == HLMCore.Model.StatType.WorldJuniors)
                        any_string_name = "WJ";
 
                    stats.Add(new string[]
                    {
                        year[2].ToString() + year[3].ToString() + "/" + year[7].ToString() + year[8].ToString() + " ",
                        any_string_name,
                        stat.GamePlayed.ToString(),
                        stat.Goal.ToString(),
                        stat.Assist.ToString(),
                        stat.Point.ToString(),
                        stat.Shot.ToString(),
                        Conv.ToPlusMinus(stat.PlusMinus),
                        stat.GetAverageTOI(),
                        stat.PenaltyMinutes.ToString()
                    });
                    // The image row lines up with the text row by column. Only index 1, the TEAM
                    // column, gets a logo, and empty strings mean no image in that cell.
                    image_list.Add(new string[]
                    {
                        "",
                        Controller.GetTeamLogo(team, ImageSize.Small),
                        "",
                        "",
                        "",
                        "",
                        "",
                        "",
                        ""
                    });
 
                    // One font attribute per header column. A row is bold only when its season
                    // equals League.Year, so the current season stands out.
                    FontAttributes[] list_1 = LayoutFactory.GenerateFontAttributeArray(headers.Length,
                    stat.Season == League.Year ? FontAttributes.Bold : FontAttributes.None);
                    font_list.Add(list_1);
                }
                
 
                // The TOTAL row leaves the team cell blank. Each column sums the non-playoff lines
                // again from Rookie.CareerStats.
                stats.Add(new string[]
                {
                    " TOTAL",
                    "   ", 
                    Rookie.CareerStats.Where(x => x.Type != HLMCore.Model.StatType.Playoffs).Sum(x => x.GamePlayed).ToString(),
                    Rookie.CareerStats.Where(x => x.Type != HLMCore.Model.StatType.Playoffs).Sum(x => x.Goal).ToString(),
                    Rookie.CareerStats.Where(x => x.Type != HLMCore.Model.StatType.Playoffs).Sum(x => x.Assist).ToString(),
                    Rookie.CareerStats.Where(x => x.Type != HLMCore.Model.StatType.Playoffs).Sum(x => x.Point).ToString(),
                    Rookie.CareerStats.Where(x => x.Type != HLMCore.Model.StatType.Playoffs).Sum(x => x.Shot).ToString(),
                    (Rookie.CareerStats.Where(x => x.Type != HLMCore.Model.StatType.Playoffs).Sum(x => x.PlusMinus) > 0 ? "+" : "")
                    + Rookie.CareerStats.Where(x => x.Type != HLMCore.Model.StatType.Playoffs).Sum(x => x.PlusMinus).ToString(),
                    Rookie.GetAverageTOI(
                        Rookie.CareerStats.Where(x => x.Type != HLMCore.Model.StatType.Playoffs).Sum(x => x.TimeOnIce),
                        Rookie.CareerStats.Where(x => x.Type != HLMCore.Model.StatType.Playoffs).Sum(x => x.GamePlayed)
                        ),
                    Rookie.CareerStats.Where(x => x.Type != HLMCore.Model.StatType.Playoffs).Sum(x => x.PenaltyMinutes).ToString()
                });
                // The totals row gets no images, keeping image_list the same length as stats.
                image_list.Add(new string[]
                {
                    "",
                    "", 
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    ""
                });
                // The totals row is never bold, whatever the season.
                font_list.Add(LayoutFactory.GenerateFontAttributeArray(headers.Length, FontAttributes.None));
 
                // The Width and TextAlignment arrays each hold one entry per header column, in
                // header order. Year, team, +/-, TOI and PIM get the wider TripleStat width, and
                // the other stat columns get DoubleStat.
                Listview = new DataListView(stats, headers, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
                {
                    Width = new int[]
                    {
                        Controller.GetListWidth(ListWidth.TripleStat),
                        Controller.GetListWidth(ListWidth.TripleStat),
                        Controller.GetListWidth(ListWidth.DoubleStat),
                        Controller.GetListWidth(ListWidth.DoubleStat),
                        Controller.GetListWidth(ListWidth.DoubleStat),
                        Controller.GetListWidth(ListWidth.DoubleStat),
                        Controller.GetListWidth(ListWidth.DoubleStat),
                        Controller.GetListWidth(ListWidth.TripleStat),
                        Controller.GetListWidth(ListWidth.TripleStat),
                        Controller.GetListWidth(ListWidth.TripleStat)
                    },
                    TextAlignment = new TextAlignment[]
                    {
                        TextAlignment.Center,
                        TextAlignment.Start,
                        TextAlignment.Center,
                        TextAlignment.Center,
                        TextAlignment.Center,
                        TextAlignment.Center,
                        TextAlignment.Center,
                        TextAlignment.Center,
                        TextAlignment.Center,
                        TextAlignment.Center
                    },
                };
                Listview.AddImages(image_list);
                // Full column names, given in the same order as headers.
                Listview.SetInformations(new List<string>
                {
                    "Year",
                    "Team",
                    "Games Played",
                    "Goals",
                    "Assists",
                    "Points",
                    "Shots",
                    "Plus-Minus",
                    "Time on ice",
                    "Penalty minutes"
                });
                Listview.SetIsBounceEnabled(false);
                Listview.FontAttributes = font_list;
                // Makes the table ignore touches, so it is display-only.
                Listview.InputTransparent = true;
                Listview.SetId(id_list);
                // Build runs only after images, informations, fonts and ids are set on the list
                // view.
                Listview.Build();
            }
            else
            {
                // The goalie table uses its own headers. Every array built in this branch is sized
                // to these columns.
                string[] headers = new string[] { "YEAR", "TEAM", "GP", "W", "GAA", "SVS", "SO" };
 
                // Materialized once so the GAA and save-percentage totals below reuse the same
                // filtered lines. The GP, W and SO totals instead re-query without the
                // games-played filter.
                List<HLMCore.Model.Stats> careers = Rookie.CareerStats.Where(x => x.Type != HLMCore.Model.StatType.Playoffs).Where(x => x.GamePlayed > 0).ToList();
                foreach (HLMCore.Model.Stats stat in careers)
                {
                    Team team = League.GetTeam(stat.Team);
                    string any_string_name = team.ShortCity;
                    if (stat.Type == HLMCore.Model.StatType.WorldCup)
                        any_string_name = "WC";
                    else if (stat.Type == HLMCore.Model.StatType.WorldJuniors)
                        any_string_name = "WJ";
 
                    string year = stat.Season.ToString() + "/" + (stat.Season + 1).ToString();
                    // GAA is formatted with two decimals and the save percentage with three, for
                    // example "2.50" and "0.915".
                    stats.Add(new string[]
                    {
                        year[2].ToString() + year[3].ToString() + "/" + year[7].ToString() + year[8].ToString() + " ",
                        any_string_name,
                        stat.GamePlayed.ToString(),
                        stat.Win.ToString(),
                        stat.GAA.ToString("0.00"),
                        stat.SVS.ToString("0.000"),
                        stat.Shutout.ToString()
                    });
 
                    image_list.Add(new string[]
                    {
                        "",
                        Controller.GetTeamLogo(team, ImageSize.Small),
                        "",
                        "",
                        "",
                        ""
                    });
 
                    // Same bolding rule as the skater rows: only the League.Year season is bold.
                    FontAttributes[] list_1 = LayoutFactory.GenerateFontAttributeArray(headers.Length,
                    stat.Season == League.Year ? FontAttributes.Bold : FontAttributes.None);
                    font_list.Add(list_1);
                }
 
                float goal_against = careers.Sum(x => x.GoalAgainst);
                float time_on_ice = careers.Sum(x => x.TOI);
                float shots = careers.Sum(x => x.Shot);
                float saves = careers.Sum(x => x.Save);
                // GAA is recomputed from summed totals rather than averaged per season, and it
                // falls back to 0 when there is no time on ice, avoiding a division by zero. For
                // example, 150 goals against with a TOI sum of 4500 gives 150 / 75 = 2.00.
                float total_gaa = time_on_ice > 0 ? goal_against / (time_on_ice / 60f) : 0;
                // Save percentage is summed saves over summed shots, or 0 when there are no saves.
                // For example, 900 saves on 1000 shots shows "0.900".
                float save_percentage = saves > 0 ? saves / shots : 0;
 
                stats.Add(new string[]
                {
                    " TOTAL",
                    "   ", 
                    Rookie.CareerStats.Where(x => x.Type != HLMCore.Model.StatType.Playoffs).Sum(x => x.GamePlayed).ToString(),
                    Rookie.CareerStats.Where(x => x.Type != HLMCore.Model.StatType.Playoffs).Sum(x => x.Win).ToString(),
                    total_gaa.ToString("0.00"),
                    save_percentage.ToString("0.000"),
                    Rookie.CareerStats.Where(x => x.Type != HLMCore.Model.StatType.Playoffs).Sum(x => x.Shutout).ToString()
                });
                // No images on the goalie totals row.
                image_list.Add(new string[]
                {
                    "",
                    "", 
                    "",
                    "",
                    "",
                    ""
                });
                font_list.Add(LayoutFactory.GenerateFontAttributeArray(headers.Length, FontAttributes.None));
 
                // Goalie column widths and alignments, one per header. Unlike the skater table,
                // the year column here is start-aligned.
                Listview = new DataListView(stats, headers, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
                {
                    Width = new int[]
                    {
                        Controller.GetListWidth(ListWidth.TripleStat),
                        Controller.GetListWidth(ListWidth.TripleStat),
                        Controller.GetListWidth(ListWidth.DoubleStat),
                        Controller.GetListWidth(ListWidth.DoubleStat),
                        Controller.GetListWidth(ListWidth.DoubleStat),
                        Controller.GetListWidth(ListWidth.DoubleStat),
                        Controller.GetListWidth(ListWidth.DoubleStat),
                    },
                    TextAlignment = new TextAlignment[]
                    {
                        TextAlignment.Start,
                        TextAlignment.Start,
                        TextAlignment.Center,
                        TextAlignment.Center,
                        TextAlignment.Center,
                        TextAlignment.Center,
                        TextAlignment.Center
                    },
                };
                Listview.AddImages(image_list);
                Listview.SetInformations(new List<string>
                {
                    "Year",
                    "Team",
                    "Games Played",
                    "Wins",
                    "Goals against average",
                    "Save percentage",
                    "Shutouts"
                });
                Listview.SetIsBounceEnabled(false);
                Listview.FontAttributes = font_list;
                Listview.InputTransparent = true;
                Listview.SetId(id_list);
                // As in the skater branch, Build is the last configuration call.
                Listview.Build();
            }
 
            // Applies to whichever list view either branch just built.
            Listview.ListViewVerticalOptions = LayoutOptions.FillAndExpand;
            // Clearing first makes a repeated call replace the old table rather than stack a
            // second one below it.
            stkStats.Children.Clear();
            stkStats.Children.Add(Listview);
        }
        /// <summary>
        /// Adds one grid row per Rookie.History entry, in enumeration order. Column 0 holds a badge
        /// naming the transaction type and column 1 holds the entry's Print text.
        /// </summary>
        private void SetHistory()
        {
            // Grid row counter that advances once per history entry, so each entry gets its own
            // row.
            int index = 0;
 
            foreach (History history in Rookie.History)
            {
                Color color = Color.Black;
                // Each transaction type gets a fixed badge color. Any type not listed falls to the
                // IndianRed default.
                switch(history.Transaction)
                {
                    case HistoryTransaction.Trade: color = Color.FromHex("2bbbad"); break;
                    case HistoryTransaction.Draft: color = Color.Orange; break;
                    case HistoryTransaction.Sign: color = Color.FromHex("4285f4"); break;
                    case HistoryTransaction.Award: color = Color.FromHex("ff3547"); break;
                    default: color = Color.IndianRed; break;
                }
 
                Badge bd_transaction = new Badge();
                // The badge text is the enum member name of the transaction.
                bd_transaction.Text = history.Transaction.ToString();
                bd_transaction.BackgroundColor = color;
                bd_transaction.TextColor = Color.White;
                bd_transaction.HorizontalOptions = LayoutOptions.Fill;
                bd_transaction.VerticalOptions = LayoutOptions.CenterAndExpand;
                bd_transaction.FontSize = Controller.Theme.TextSize;
                Label lbl_transaction = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = Controller.Theme.TextSize,
                    Text = history.Print,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
 
                // Grid.Children.Add(view, column, row) places the badge in column 0 and the label
                // in column 1 of the same row.
                stkHistory.Children.Add(bd_transaction, 0, index);
                stkHistory.Children.Add(lbl_transaction, 1, index);
                index++;
            }
        }
    }
}
