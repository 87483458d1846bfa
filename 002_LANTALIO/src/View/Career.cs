/*
 * Builds the career page for the user's manager: the win-loss record, a season-by-season history
 * grid, trophy counts and a picker for moving to another team. The constructor fills the controls
 * through Constructor, which sets labels and colors, loads the picker, then calls SetStats and
 * SetAwards. Picking a team is handled when the picker loses focus. The chosen index is mapped
 * back to a team through a list built with the same filter and sort as the picker's items. After
 * the team changes, the Office page is pushed and Constructor runs again.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace LANTALIO.View {
    
    
    /// <summary>
    /// Career
    /// </summary>
    public partial class Career : global::LANTALIO.Visual.HLMPage {
        
        public Career() : 
                base(true) {
            this.InitializeComponent();
            this.Render();
            Constructor();
        }
        
        /// <summary>
        /// Runs on construction and again after a team change, so it sets every value outright
        /// rather than adding to what is already there.
        /// </summary>
        private void Constructor() {
            frameHistory.BorderColor = Theme.SeparatorColor;
            frameHistory.BackgroundColor = Theme.ItemColor;
            stkHistoryHeader.BackgroundColor = LANTALIO.Control.Controller.GetSecondaryColor(UserTeam);
            var career = Hockey_Legacy_2.Model.League.Manager.GetCareerStat();
            // Joins the three counts with dashes, so Win 40, Loss 30 and OTL 12 show as "Record:
            // 40-30-12".
            lblDescription.Text = "Record: " + career.Win + "-" + career.Loss + "-" + career.OTL;

            List<string> CityList = new List<string>();
            // The user team is left out and the rest are sorted by CityName, and Picker_Unfocused1
            // depends on this exact order to turn a picker index back into a team.
            foreach (Hockey_Legacy_2.Model.Team t in Hockey_Legacy_2.Model.League.TeamList.OrderBy(x => x.CityName)) //teamlist is im memory and public quick to sort
            {
                if (t.ID != Hockey_Legacy_2.Model.League.USER_TEAM) //won't include user team
                    CityList.Add(t.CityName); //list of cities will always be in alpha order for default
            }
            picker.ItemsSource = CityList;

            lblName.Text = Hockey_Legacy_2.Model.League.Manager.FullName;
            imgCountry.Source = LANTALIO.Control.Controller.GetTeamLogo(Hockey_Legacy_2.Model.League.UserTeam, Enumerable.ImageSize.Small);
            btnChangeTeam.BackgroundColor = LANTALIO.Control.Controller.GetPrimaryColor(UserTeam);
            btnChangeTeam.TextColor = LANTALIO.Control.Controller.GetTextColor(btnChangeTeam.BackgroundColor);
            // Any Challenge that is not null hides the change-team button, so the picker cannot be
            // opened from this page.
            if (Hockey_Legacy_2.Model.League.Challenge != null) //hide during challenge
            {
                btnChangeTeam.IsVisible = false;
            }
            SetStats();
            SetAwards();
        }

        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ContentColor;
            lblName.TextColor = Theme.MainTextColor;
            frameInfo.BackgroundColor = Theme.ItemColor;
            frameAwards.BackgroundColor = Theme.ItemColor;
            frameAwards.BorderColor = Theme.SeparatorColor;
            lblAwards.TextColor = Theme.MainTextColor;
            frameInfo.BorderColor = Theme.SeparatorColor;
            lblLegacy.TextColor = Theme.MainTextColor;
            descLegacy.TextColor = Theme.MainTextColor;
            lblPresident.TextColor = Theme.MainTextColor;
            descPresident.TextColor = Theme.MainTextColor;
            lblMinor.TextColor = Theme.MainTextColor;
            descMinor.TextColor = Theme.MainTextColor;
            lblDescription.TextColor = Theme.LightTextColor;
        }

        private void SetAwards()
        {
            // Counts the manager's trophies whose ShortDesc matches the code, so a manager without
            // any shows "0".
            lblLegacy.Text = Hockey_Legacy_2.Model.League.Manager.Trophies.Count(x => x.ShortDesc == "LC").ToString();
            descLegacy.Text = Hockey_Legacy_2.Trophies.TrophyManagement.LC.Name;
            lblPresident.Text = Hockey_Legacy_2.Model.League.Manager.Trophies.Count(x => x.ShortDesc == "P").ToString();
            descPresident.Text = Hockey_Legacy_2.Trophies.TrophyManagement.P.Name;

            // When minor leagues are off, the whole minor row is hidden and the method returns
            // before the minor labels get text.
            if (!Hockey_Legacy_2.Model.League.GameConfig.MinorLeague)
            {
                stkMinor.IsVisible = false;
                return;
            }
            lblMinor.Text = Hockey_Legacy_2.Model.League.Manager.Trophies.Count(x => x.ShortDesc == "MLC").ToString();
            descMinor.Text = Hockey_Legacy_2.Trophies.TrophyManagement.MLC.Name;
        }

        public override void SetText()
        {
            Title = "Career";
            Control.Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {

        }

        public override void SetUniqueGestures()
        {
            base.SetUniqueGestures();
            // A click enables the picker and focuses it on the main thread, which opens the list
            // for a choice.
            btnChangeTeam.Clicked += (s, e) => Device.BeginInvokeOnMainThread(() =>
            {
                picker.IsEnabled = true;
                picker.Focus();
            });
            // The choice is read when focus leaves the picker, not when the selected index
            // changes.
            picker.Unfocused += Picker_Unfocused1;

        }

        private void Picker_Unfocused1(object sender, FocusEventArgs e)
        {
            var index = picker.SelectedIndex;
            // Resetting to -1 leaves the picker with no selection the next time it opens. If the
            // user closed it without choosing, index stays -1 and nothing changes.
            picker.SelectedIndex = -1;

            if (index >= 0)
            {
                // Rebuilds the list with the same filter and order as the picker's items, so index
                // 0 is the alphabetically first city other than the user's. The list is built
                // before ChangeTeam, while USER_TEAM still names the old team.
                LANTALIO.Control.Controller.ChangeTeam((Hockey_Legacy_2.Model.League.TeamList.Where(x => x.ID != Hockey_Legacy_2.Model.League.USER_TEAM).OrderBy(x => x.CityName).ToList())[index]);
                LANTALIO.Control.Controller.ForcePush(new Office());
                // Rerunning Constructor reloads the picker so that it now leaves out the new user
                // team, and it refreshes the record, history and awards.
                Constructor();
            }
        }

        public override void SetToolbar()
        {

        }


        private void SetStats()
        {
            var data = new List<string[]>();
            var images = new List<string[]>();

            // season stats
            var teamHistory = Hockey_Legacy_2.Model.League.Manager.TeamStats.OrderBy(x => x.Season).ToList();

            string[] cols = { "YEAR", "TEAM", "W", "L", "OTL" };
            int j = 0;
            foreach (var h in teamHistory )
            {
                var myTeam = Hockey_Legacy_2.Model.League.GetTeam(h.TeamId);
                // Each row's label runs to the next entry's Year, or to League.Year + 1 for the
                // last entry. With entries of Year 10 and 11 and League.Year 11, the labels read "
                // 10/11" and " 11/12".
                var nextYr = (j + 1) < teamHistory.Count() ? teamHistory[j + 1].Year : Hockey_Legacy_2.Model.League.Year + 1;
                data.Add(new string[]{ " " + h.Year + "/" + nextYr, myTeam.ShortCity,
                    h.Win.ToString(), h.Loss.ToString(),h.OTL.ToString() });
                // Kept parallel to data with five slots per row, and only the TEAM slot holds a
                // logo.
                images.Add(new string[] {"", LANTALIO.Control.Controller.GetTeamLogo(myTeam, Enumerable.ImageSize.Small), "", "", "" });

                j++;
            }
            var gridView = new Renderer.DataListView(data, cols, Theme.RowColor,Theme.AlternateRowColor , ListViewCachingStrategy.RecycleElement);
            // One width per column, in the same order as cols.
            gridView.Width = new int[] { 60, 40, 40, 40, 40 };
            gridView.SetIsBounceEnabled(false);
            gridView.TextAlignment = new TextAlignment[] { TextAlignment.Start, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
            gridView.AddImages(images);
            gridView.Build();
            // Clearing first stops a rerun of Constructor from stacking a second grid under the
            // first.
            stkHistory.Children.Clear();
            this.stkHistory.Children.Add(gridView);
        }
    }
}

#pragma warning restore 1591
