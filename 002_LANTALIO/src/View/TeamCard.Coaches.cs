/*
 * Builds the coaches table on the team card and wires up the card's other page behavior.
 * SetCoaches gathers the team's coaches and sorts them by overall rating. Each coach becomes a row
 * of display strings, with matching per-cell color and font arrays and an id list, and all of
 * these go to a DataListView placed in stkCoaches. Pressing or long-pressing a row parses the row
 * index from the clicked text, maps it to a coach id through that list, and opens the coach's
 * card. The remaining members set logos, the view-more and lineup handlers, and the toolbar color
 * while the page is shown.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using HLMCore.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace LANTALIO.View
{
	public partial class TeamCard : HLMPage
	{
        private void SetCoaches()
        {
            List<string[]> coachList = new List<string[]>();
            List<int> IdList = new List<int>();
            // Header positions fix the column layout: index 6 is OVR and indexes 7 to 12 are the
            // attribute letters, which the color code below indexes directly. The Width and
            // TextAlignment arrays are kept at the same 14 entries.
            string[] headers = { "", "NAME", "AGE", "ROLE", "STYLE", "INTEREST", "OVR", "OFF", "DEF", "GOA", "PP", "PK", "DEV", "MATCH" };
            List<Color[]> colors = new List<Color[]>();
            List<FontAttributes[]> fonts = new List<FontAttributes[]>();
            int i = 0;
            List<Coach> coaching;
            // Minor teams list only the head coach, and other teams list four roles. RemoveAll
            // then drops any unfilled (null) role so the loop never reads a null coach.
            if (Team.IsMinor)
            {
                coaching = new List<Coach> { Team.HeadCoach };
            }
            else
            {
                coaching = new List<Coach> { Team.HeadCoach, Team.AssociateCoach, Team.AssistantCoach, Team.MinorHeadCoach};
            }
            coaching.RemoveAll(x => x == null);

            // Rows go from highest overall to lowest. i numbers them from 0 into the first column,
            // which the press handlers turn back into a position in IdList.
            foreach (Coach c in coaching.OrderByDescending(x => x.Overall))
            {
                coachList.Add(new string[] { i.ToString(),
                    " " + c.ShortName,
                    c.Age.ToString(),
                    Controller.GetCoachingRoleString(c.EmployedRole),
                    Controller.GetPlayStyleString(c.Style),
                    c.TeamInterest.ToString(),
                    c.OverallString(),
                    c.ToLetter(c.Offense),
                    c.ToLetter(c.Defense),
                    c.ToLetter(c.Goaltending),
                    c.ToLetter(c.PowerPlay),
                    c.ToLetter(c.PenaltyKill),
                    c.ToLetter(c.Development),
                c.GetMatch(UserTeam.Status, UserTeam.PlayStyle).ToString() + "%"});
                // IdList, colors and fonts are appended in the same pass as the row, so index k in
                // each refers to the same coach.
                IdList.Add(c.Id);
                Color[] color = LayoutFactory.GenerateTextColorArray(headers.Length);
                FontAttributes[] font = LayoutFactory.GenerateFontAttributeArray(headers.Length);
                // Overall bands: 9 is High, 4 through 8 are Medium, 1 through 3 are Low, and
                // anything else is Null. For example, an overall of 5 gets the Medium color.
                if (c.Overall == 9)
                {
                    color[6] = Controller.GetColor(Motivation.High);
                }
                else if (c.Overall >= 7)
                {
                    color[6] = Controller.GetColor(Motivation.Medium);
                }
                else if (c.Overall >= 4)
                {
                    color[6] = Controller.GetColor(Motivation.Medium);
                }
                else if (c.Overall >= 1)
                {
                    color[6] = Controller.GetColor(Motivation.Low);
                }
                else
                {
                    color[6] = Controller.GetColor(Motivation.Null);
                }
                font[6] = FontAttributes.Bold;

                // Attribute j colors column 7 + j, so attribute 0 lands on OFF. Values of 8 or
                // more are High, 4 to 7 Medium, 2 to 3 Low, and below 2 Null. Since the arrays
                // hold 14 cells, 7 + j must stay at or below 13.
                for (int j = 0; j < c.Attributes.Length; j++)
                {
                    if (c.Attributes[j] >= 8)
                    {
                        color[7 + j] = Controller.GetColor(Motivation.High);
                    }
                    else if (c.Attributes[j] >= 6)
                    {
                        color[7 + j] = Controller.GetColor(Motivation.Medium);
                    }
                    else if (c.Attributes[j] >= 4)
                    {
                        color[7 + j] = Controller.GetColor(Motivation.Medium);
                    }
                    else if (c.Attributes[j] >= 2)
                    {
                        color[7 + j] = Controller.GetColor(Motivation.Low);
                    }
                    else
                    {
                        color[7 + j] = Controller.GetColor(Motivation.Null);
                    }
                    font[7 + j] = FontAttributes.Bold;
                }

                colors.Add(color);
                fonts.Add(font);
                i++;
            }


            // Widths and alignments follow header order, and the row-index column is given width
            // 0.
            Coaches = new DataListView(coachList, headers, Theme.RowColor, Theme.AlternateRowColor);
            Coaches.Width = new int[] { 0, Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.DoubleStat),
                        Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.Six),
            Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat),
                Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat),
                Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.TripleStat) };
            Coaches.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start,
            TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center,
            TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center,
            TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center};
            // Registering the ids lets GetId(row) in the handlers resolve a row back to its coach.
            Coaches.SetId(IdList);
            Coaches.SetIsBounceEnabled(false);
            Coaches.TextColor = colors;
            Coaches.FontAttributes = fonts;
            Coaches.Press = CoachPress;
            Coaches.LongPress = CoachLongPress;
            Coaches.SetIsBounceEnabled(false);
            // Build runs after every column, color, font and handler setting has been assigned.
            Coaches.Build();

            // Clearing first means a repeated SetCoaches call replaces the table instead of adding
            // a second one.
            stkCoaches.Children.Clear();
            stkCoaches.Children.Add(Coaches);
        }
        private async void CoachLongPress(object o)
        {
            // The sender's Text is parsed as the row index, so "2" becomes 2 and GetId(2) yields
            // the third coach in sorted order. Convert.ToInt32 throws if the text is not numeric.
            int row = Convert.ToInt32(((IOnClick)o).Text);
            Controller.Push(new CoachCard(League.GetCoach(Coaches.GetId(row))), true);
        }
        private async void CoachPress(object o)
        {
            // A short press opens the same coach card as a long press.
            int row = Convert.ToInt32(((IOnClick)o).Text);
            Controller.Push(new CoachCard(League.GetCoach(Coaches.GetId(row))), true);
        }
        public override void SetImages()
        {
            imgFace.Source = Controller.GetTeamLogo(Team, ImageSize.Large);
            // First throws if no league has this team's LeagueId.
            imgCountry.Source = Controller.GetLeagueLogo(League.Leagues.First(x => x.LeagueId == Team.LeagueId), ImageSize.Medium);
        }
        public override void SetGestures()
        {
            // Flips Full, redraws the stats through SetStats, and keeps the label text in step
            // with the new state.
            lblViewMore.OnClick = () => 
            {
                Full = !Full;
                SetStats(Full);
                lblViewMore.Text = Full ? "VIEW LESS" : "VIEW MORE";
            };
            lblViewMoreLineup.OnClick = () => 
            {
                // The user's own team opens the Lineup page. Any other team opens LineupViewLine
                // with the minor or main team list that matches its level.
                List<Team> TeamList = Team.IsMinor ? League.MinorTeamList : League.TeamList;
                if (Team.ID == UserTeam.ID)
                {
                    Controller.Push(new Lineup(), true);
                }
                else
                {
                    Controller.Push(new LineupViewLine(TeamList, Team, false, true, Team.LeagueId, true), true);
                }
            };
        }

        public override void SetToolbar() { }
        protected override void OnDisappearing()
        {
            // Calling SetToolbarColor with no argument undoes the team tint that OnAppearing
            // applied.
            Controller.SetToolbarColor();
            base.OnDisappearing();
        }
        protected override void OnAppearing()
        {
            // While the card is shown, the toolbar takes the team's primary color.
            Controller.SetToolbarColor(Controller.GetPrimaryColor(Team));
            base.OnAppearing();
        }
    }
}
