/*
 * Builds the statistics and awards sections of a player card page. SetSeasonStats turns the
 * player's career records of the requested stat types into a DataListView. It adds one row per
 * season played and a closing TOTAL row, using skater or goalie columns depending on position, and
 * puts the list into stkStats. SetAwards counts the trophies that match the player's position and
 * lists those won at least once in stkAwards, hiding the awards frame when there are none.
 * SetImages sets the flag, team logo and watch-list icon.
 */
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Trophies;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using HLMCore.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace LANTALIO.View
{
    public partial class PlayerCard : HLMPage
    {
        /// <summary>
        /// Rebuilds the season table from scratch on every call for the given stat types. The
        /// selected types filter both the season rows and the TOTAL row. After the table is built
        /// it is placed in stkStats.
        /// </summary>
        private void SetSeasonStats(List<StatType> type)
        {
            // These lists run in parallel: index n of the text, image and font lists all describe
            // table row n, so every row added must go into all three together.
            var seasonGridText = new List<string[]>();
            var seasonGridImage = new List<string[]>();
            var seasonGridTagId = new List<int>();
            var fontAttributesGrid = new List<FontAttributes[]>();

            // Goalies (position G) get the goalie column set in the else branch; every other
            // position gets the skater columns.
            if (this.Player.Position != Hockey_Legacy_2.Enumerable.Position.G)
            {
                var header = new string[] { "", "YEAR", "TEAM", "GP", "G", "A", "P", "S", "+/-", "TOI", "PIM", "PPG", "PPA", "PPP" };
                // Keeps only records of a requested type with at least one game played, oldest
                // season first; two records for the same season, such as two teams, become two
                // rows.
                var seasonList = this.Player.CareerStats.Where(x => type.Contains(x.Type)).Where(x => x.GamePlayed > 0).OrderBy(x => x.Season).ToList();

                var player = this.Player;
                foreach (var season in seasonList)
                {
                    var team = League.GetTeam(season.Team);
                    // A record whose team can't be resolved gets no row, but it is still included
                    // in the TOTAL sums below, which read CareerStats directly.
                    if (team != null)
                    {
                        var competition = "";
                        var leagueLogo = "";
                        // World Cup and World Juniors rows get a short competition tag after the
                        // year and no league logo.
                        if (season.Type == StatType.WorldCup)
                        {
                            competition = "WC";
                            leagueLogo = "";
                        }
                        else if (season.Type == StatType.WorldJuniors)
                        {
                            competition = "WJ";
                            leagueLogo = "";
                        }
                        else
                        {
                            // Uses the logo of the league whose id matches the team's LeagueId;
                            // FirstOrDefault yields null when no league matches.
                            leagueLogo = Controller.GetLeagueLogo(League.Leagues.FirstOrDefault(x => x.LeagueId == team.LeagueId), LANTALIO.Enumerable.ImageSize.Small);
                        }

                        // For Season 2023 this builds "2023/2024"; characters 2,3 and 7,8 then
                        // give "23/24", so the code relies on four-digit years.
                        var seasonName = season.Season.ToString() + "/" + (season.Season + 1).ToString();

                        // Cells are in header order; the first cell is blank, and the year cell
                        // ends with the competition tag, e.g. "23/24 WC" or "23/24 " for league
                        // play.
                        var textData = new string[]
                        {
                            "",
                            seasonName[2].ToString() + seasonName[3].ToString() + "/" + seasonName[7].ToString() + seasonName[8].ToString() + " " + competition,
                            team.ShortCity,
                            season.GamePlayed.ToString(),
                            season.Goal.ToString(),
                            season.Assist.ToString(),
                            season.Point.ToString(),
                            season.Shot.ToString(),
                            Conv.ToPlusMinus(season.PlusMinus),
                            season.GetAverageTOI(),
                            season.PenaltyMinutes.ToString(),
                            season.PowerPlayGoal.ToString(),
                            season.PowerPlayAssist.ToString(),
                            season.PowerPlayPoint.ToString(),
                        };

                        // Image cells line up with the text columns: index 1 puts the league logo
                        // beside the year and index 2 puts the team logo beside the team name.
                        var imageData = new string[]
                        {
                            "",
                            leagueLogo,
                            Controller.GetTeamLogo(team, LANTALIO.Enumerable.ImageSize.Small),
                            "",
                            "",
                            "",
                            "",
                            "",
                            "",
                            "",
                            "",
                            "",
                        };

                        // Every cell of the row is bold when the record belongs to the league's
                        // current year, otherwise plain.
                        var fonts = Control.LayoutFactory.GenerateFontAttributeArray(header.Length, season.Season == League.Year ? FontAttributes.Bold : FontAttributes.None);

                        seasonGridText.Add(textData);
                        seasonGridImage.Add(imageData);
                        fontAttributesGrid.Add(fonts);
                    }
                }

                // Each total sums every CareerStats record of a requested type whose League is not
                // International, without the games-played or team filters used for the rows, so it
                // can differ from the sum of the visible rows. Plus-minus gets a "+" only when the
                // sum is above zero: 5 shows "+5", -3 shows "-3", 0 shows "0". Average time on ice
                // comes from summed TimeOnIce and summed GamePlayed passed to the player's
                // GetAverageTOI.
                var totalText = new string[]
                {
                    "",
                    "TOTAL",
                    "   ",
                    player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.GamePlayed).ToString(),
                    player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.Goal).ToString(),
                    player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.Assist).ToString(),
                    player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.Point).ToString(),
                    player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.Shot).ToString(),
                    (player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.PlusMinus) > 0 ? "+" : "") +
                    player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.PlusMinus).ToString(),
                    player.GetAverageTOI(
                        player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.TimeOnIce),
                        player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.GamePlayed)),
                    player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.PenaltyMinutes).ToString(),
                    player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.PowerPlayGoal).ToString(),
                    player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.PowerPlayAssist).ToString(),
                    player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.PowerPlayPoint).ToString(),
                };
                // The TOTAL row shows the logo of League.Leagues[0] unless World Cup is among the
                // requested types; indexing [0] requires at least one league.
                var totalImage = new string[]
                {
                    "",
                    type.Contains(StatType.WorldCup) ? "" : Control.Controller.GetLeagueLogo(League.Leagues[0], LANTALIO.Enumerable.ImageSize.Small),
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                };

                seasonGridText.Add(totalText);
                seasonGridImage.Add(totalImage);
                // The TOTAL row is never bold, even when the current season is the only one.
                fontAttributesGrid.Add(Control.LayoutFactory.GenerateFontAttributeArray(header.Length, FontAttributes.None));

                // The widths and alignments each have 14 entries, one per header column; column 0
                // is a fixed 5 wide and holds an empty string in every row.
                this.Listview = new DataListView(seasonGridText, header,Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
                {
                    Width = new int[] { 5, Controller.GetListWidth(LANTALIO.Control.ListWidth.Six), Controller.GetListWidth(LANTALIO.Control.ListWidth.TripleStat), Controller.GetListWidth(LANTALIO.Control.ListWidth.DoubleStat),
                        Controller.GetListWidth(LANTALIO.Control.ListWidth.DoubleStat), Controller.GetListWidth(LANTALIO.Control.ListWidth.DoubleStat),
                        Controller.GetListWidth(LANTALIO.Control.ListWidth.DoubleStat), Controller.GetListWidth(LANTALIO.Control.ListWidth.DoubleStat),
                        Controller.GetListWidth(LANTALIO.Control.ListWidth.TripleStat), Controller.GetListWidth(LANTALIO.Control.ListWidth.TripleStat),
                        Controller.GetListWidth(LANTALIO.Control.ListWidth.TripleStat), Controller.GetListWidth(LANTALIO.Control.ListWidth.TripleStat),
                        Controller.GetListWidth(LANTALIO.Control.ListWidth.TripleStat), Controller.GetListWidth(LANTALIO.Control.ListWidth.TripleStat)},
                    TextAlignment = new TextAlignment[] { TextAlignment.Start, TextAlignment.Start, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center,
                        TextAlignment.Center,TextAlignment.Center,TextAlignment.Center,TextAlignment.Center,TextAlignment.Center,TextAlignment.Center,TextAlignment.Center},
                };
                Listview.AddImages(seasonGridImage);
                // Long column names, in the same order as the header abbreviations.
                Listview.SetInformations(new List<string> {"", "Year" , "Team" , "Games Played" , "Goals" ,
                    "Assists" ,"Points" , "Shots" , "Plus-Minus" , "Time on ice" , "Penalty minutes" , "Power play goals" ,
                        "Power play assists" , "Power play points" });

                this.Listview.FontAttributes = fontAttributesGrid;
                this.Listview.SetIsBounceEnabled(false);
                // The table takes no touch input, so taps pass through to whatever lies under it.
                this.Listview.InputTransparent = true;
                this.Listview.SetId(seasonGridTagId);
                // Build is called last, after images, column names, fonts and ids have been set on
                // the list.
                this.Listview.Build();
            }
            else
            {
                // Goalie columns: games, wins, goals against average, save percentage and
                // shutouts.
                var header = new[] { "", "YEAR", "TEAM", "GP", "W", "GAA", "SVS", "SO" };
                var seasonList = this.Player.CareerStats.Where(x => type.Contains(x.Type)).Where(x => x.GamePlayed > 0).OrderBy(x => x.Season).ToList();

                var player = this.Player;
                foreach (var season in seasonList)
                {
                    var team = League.GetTeam(season.Team);
                    // As in the skater branch, a season whose team can't be resolved is skipped.
                    if (team == null)
                        continue;
                    var teamname = team.ShortCity;
                    var competition = "";
                    var leagueLogo = "";
                    if (season.Type == StatType.WorldCup)
                    {
                        competition = "WC";
                        leagueLogo = "";
                    }
                    else if (season.Type == StatType.WorldJuniors)
                    {
                        competition = "WJ";
                        leagueLogo = "";
                    }
                    else
                    {
                        // Unlike the skater branch this uses First, which throws
                        // InvalidOperationException when no league has the team's LeagueId.
                        leagueLogo = Controller.GetLeagueLogo(League.Leagues.First(x => x.LeagueId == team.LeagueId), LANTALIO.Enumerable.ImageSize.Small);
                    }

                    var seasonName = season.Season.ToString() + "/" + (season.Season + 1).ToString();

                    // GAA is shown with two decimals and SVS with three, and any comma is turned
                    // into a dot so cultures with a comma decimal separator still show e.g. "2.45"
                    // and "0.912".
                    var textData = new string[]
                        {
                            "",
                            seasonName[2].ToString() + seasonName[3].ToString() + "/" + seasonName[7].ToString() + seasonName[8].ToString() + " " + competition,
                            teamname,
                            season.GamePlayed.ToString(),
                            season.Win.ToString(),
                            season.GAA.ToString("0.00").Replace(",", "."),
                            season.SVS.ToString("0.000").Replace(",", "."),
                            season.Shutout.ToString()
                        };

                    var imageData = new string[]
                    {
                            "",
                            leagueLogo,
                            Controller.GetTeamLogo(team, LANTALIO.Enumerable.ImageSize.Small),
                            "",
                            "",
                            "",
                            "",
                            "",
                    };

                    var fonts = Control.LayoutFactory.GenerateFontAttributeArray(header.Length, season.Season == League.Year ? FontAttributes.Bold : FontAttributes.None);

                    seasonGridText.Add(textData);
                    seasonGridImage.Add(imageData);
                    fontAttributesGrid.Add(fonts);
                }

                // These goalie totals are taken from seasonList, so they keep its type and
                // games-played filters and also drop International records.
                var totalGP = (float)seasonList.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Sum(x => x.GoalAgainst);
                var totalTOI = (float)seasonList.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Sum(x => x.TOI);
                var totalSHOT = (float)seasonList.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Sum(x => x.ShotAgainst);
                var totalSAVE = (float)seasonList.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International).Sum(x => x.Save);

                // GAA is the summed goals against divided by a sixtieth of the summed TOI, e.g.
                // 120 and 3600 give 120 / 60 = 2.00; with no TOI it shows 0.
                var gaa = totalTOI > 0 ? (totalGP / (totalTOI / 60f)) : 0;
                // Save percentage is saves over shots, e.g. 900 of 1000 gives "0.900"; with no
                // saves it is 0 rather than a division.
                var svs = totalSAVE > 0 ? totalSAVE / totalSHOT : 0f;

                // Games, wins and shutouts here come from CareerStats, not seasonList, so they
                // include records with zero games or an unknown team.
                var totalText = new string[]
                {
                    "",
                    "TOTAL",
                    "   ",
                    player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.GamePlayed).ToString(),
                    player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.Win).ToString(),
                    gaa.ToString("0.00").Replace(",", "."),
                    svs.ToString("0.000").Replace(",", "."),
                    player.CareerStats.Where(x => x.League != Hockey_Legacy_2.Enumerable.LeagueId.International && type.Contains(x.Type)).Sum(x => x.Shutout).ToString()
                };
                var totalImage = new string[]
                {
                    "",
                    type.Contains(StatType.WorldCup) ? "" : Control.Controller.GetLeagueLogo(League.Leagues[0], LANTALIO.Enumerable.ImageSize.Small),
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                };

                seasonGridText.Add(totalText);
                seasonGridImage.Add(totalImage);
                fontAttributesGrid.Add(Control.LayoutFactory.GenerateFontAttributeArray(header.Length, FontAttributes.None));

                // Same layout as the skater table but with 8 widths and alignments to match the 8
                // goalie header columns.
                this.Listview = new DataListView(seasonGridText, header, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
                {
                    Width = new int[] { 5, Controller.GetListWidth(LANTALIO.Control.ListWidth.Six), Controller.GetListWidth(LANTALIO.Control.ListWidth.TripleStat), Controller.GetListWidth(LANTALIO.Control.ListWidth.DoubleStat),
                        Controller.GetListWidth(LANTALIO.Control.ListWidth.DoubleStat), Controller.GetListWidth(LANTALIO.Control.ListWidth.DoubleStat),
                        Controller.GetListWidth(LANTALIO.Control.ListWidth.DoubleStat), Controller.GetListWidth(LANTALIO.Control.ListWidth.DoubleStat) },
                    TextAlignment = new TextAlignment[] { TextAlignment.Start, TextAlignment.Start, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center,
                        TextAlignment.Center, TextAlignment.Center},
                };
                this.Listview.SetIsBounceEnabled(false);
                this.Listview.AddImages(seasonGridImage);
                this.Listview.SetInformations(new List<string> {"", "Year" , "Team" , "Games Played" , "Wins" ,
                        "Goals against average" ,"Save percentage" , "Shutouts"});

                this.Listview.FontAttributes = fontAttributesGrid;
                this.Listview.SetIsBounceEnabled(false);
                this.Listview.InputTransparent = true;
                this.Listview.SetId(seasonGridTagId);
                this.Listview.Build();
            }

            // Both branches end here: the new list fills the stats area, replacing any table from
            // an earlier call.
            this.Listview.ListViewVerticalOptions = LayoutOptions.FillAndExpand;
            this.stkStats.Children.Clear();
            this.stkStats.Children.Add(this.Listview);
            this.SetGameController();
        }

        /// <summary>
        /// Lists trophy names and win counts, most-won first, in alternating row colors; trophies
        /// never won are left out.
        /// </summary>
        private void SetAwards()
        {
            var row = 0;
            this.stkAwards.Children.Clear();

            // Each entry is an object array holding the Trophy at index 0 and its count at index
            // 1; the casts below assume index 1 holds a boxed int.
            var trophyWon = new List<object[]>();

            foreach (var trophy in TrophyManagement.TrophyList)
            {
                // The Player flag check stands apart from the position chain below, which adds a
                // trophy by its Goalie, Defense or Forward flag.
                if (trophy.Player)
                    trophyWon.Add(new object[] { trophy, this.GetTrophyCount(trophy.Name) });
                if (this.Player.Position == Hockey_Legacy_2.Enumerable.Position.G && trophy.Goalie)
                    trophyWon.Add(new object[] { trophy, this.GetTrophyCount(trophy.Name) });
                else if (this.Player.Position == Hockey_Legacy_2.Enumerable.Position.D && trophy.Defense)
                    trophyWon.Add(new object[] { trophy, this.GetTrophyCount(trophy.Name) });
                else if (this.Player.Position != Hockey_Legacy_2.Enumerable.Position.D && this.Player.Position != Hockey_Legacy_2.Enumerable.Position.G && trophy.Forward)
                    trophyWon.Add(new object[] { trophy, this.GetTrophyCount(trophy.Name) });
            }

            // Sorted by count, highest first, so the most-won trophies appear at the top.
            trophyWon = trophyWon.OrderByDescending(x => (int)x[1]).ToList();

            // With no trophy won the frame is hidden; stkAwards was cleared above, so it holds
            // nothing in that case.
            if (trophyWon.Count(x => (int)x[1] > 0) == 0)
            {
                this.frameAwards.IsVisible = false;
                return;
            }

            foreach (var stat in trophyWon.Where(x => (int)x[1] > 0))
            {
                // The row counter only advances for shown trophies, so colors alternate cleanly
                // starting with Theme.RowColor.
                var stackMain = new StackLayout()
                {
                    Padding = 5,
                    BackgroundColor = row % 2 == 0 ? Theme.RowColor : Theme.AlternateRowColor,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };

                var lblTrophy = new Label()
                {
                    TextColor = Theme.MainTextColor,
                    FontSize = 13,
                    Text = ((Trophy)stat[0]).Name,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                };

                // The count label is right-aligned and shares the row width with the trophy name.
                var lblNumber = new Label()
                {
                    TextColor = Theme.MainTextColor,
                    FontSize = 13,
                    Text = stat[1].ToString(),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                };

                stackMain.Children.Add(lblTrophy);
                stackMain.Children.Add(lblNumber);
                this.stkAwards.Children.Add(stackMain);

                row++;
            }
        }


        /// <summary>
        /// Refreshes the header images from the current Player and Team.
        /// </summary>
        public override void SetImages()
        {
            this.imgCountry.Source = LANTALIO.Control.Controller.GetFlag(this.Player.Country, LANTALIO.Enumerable.ImageSize.Medium);
            // The team logo is cleared when the player has no team.
            this.imgLogo.Source = this.Team == null ? null : LANTALIO.Control.Controller.GetTeamLogo(this.Team, LANTALIO.Enumerable.ImageSize.Medium);
            // One icon is shown when the player's ID is in League.WatchList and the other when it
            // isn't.
            this.imgWatchList.Source = Hockey_Legacy_2.Model.League.WatchList.Count(x => x.ID == this.Player.ID) > 0 ? "icstarw2x.png" : "icstarwo2x.png";
            // The watch-list icon is hidden for retired players.
            this.imgWatchList.IsVisible = !this.Player.Retired;
        }
    }
}
