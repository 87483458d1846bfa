/*
 * Edits a team's look and identity and saves it to the active roster: it runs logo-choice popups,
 * an editor for retired numbers, field checks, change detection and the final write. A press on
 * the create button goes through Validate, then in edit mode Compare, then Create, which joins the
 * fields into one ';'-separated record and hands it to SaveTeam. SaveTeam writes that record, the
 * jersey, the logo file and the retired numbers, and puts the rebuilt team into the league's
 * lists. The numbers list and LogoPath are shared by the popups, the comparison and the save, so
 * what the popups change is what gets written. When IsFromGame is set, the editor writes straight
 * onto Team and does not call SaveTeam.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;
using Image = Xamarin.Forms.Image;
using Label = Xamarin.Forms.Label;
using Model = Hockey_Legacy_2.Model;

namespace LANTALIO.View {
    public partial class TeamEditor : HLMPage {
        /// <summary>
        /// There are three paths. Outside a game, a shown logo (placeholder hidden) opens an
        /// EDIT/DELETE/CANCEL menu. A visible placeholder with no LogoPath opens the picker
        /// directly. A visible placeholder with a LogoPath set opens the same menu. Inside a game,
        /// the player picks from a grid of logo files that already exist.
        /// </summary>
        private async void ImageClick() {
            if (!IsFromGame) {
                if (!stkImagePlus.IsVisible) {
                    // The handlers and colours below use indexes 0, 1 and 2 for EDIT, DELETE and
                    // CANCEL, so they must be set before the optional RemoveAt further down shifts
                    // the list.
                    var buttons = LayoutFactory.GetButtons(new List<string> {"EDIT", "DELETE", "CANCEL"}, new List<bool> {false, false, true});
                    buttons[0].OnClick = async () => {
                        await PopupNavigation.Instance.PopAsync();
                        SelectImage();
                    };
                    buttons[0].BackgroundColor = Controller.GetPrimaryColor(Team);
                    buttons[1].BackgroundColor = Controller.GetPrimaryColor(Team);
                    buttons[2].TextColor = Controller.GetPrimaryColor(Team);
                    // Delete clears LogoPath. Teams with an ID below 1000 go back to the image
                    // that GetTeamLogo returns with its last argument true. Other teams, which
                    // Create numbers from 1000 up, return to the plus placeholder. An empty
                    // LogoPath later makes SaveTeam delete the stored logo file for the ID.
                    buttons[1].OnClick = async () => {
                        LogoPath = "";
                        if (Team != null && Team.ID < 1000) teamLogo.Source = Controller.GetTeamLogo(Team, ImageSize.Medium, true);
                        else {
                            teamLogo.Source = "";
                            teamLogo.IsVisible = false;
                            stkImagePlus.IsVisible = true;
                        }

                        await PopupNavigation.Instance.PopAsync();
                    };
                    buttons[2].OnClick = async () => { await PopupNavigation.Instance.PopAsync(); };
                    // When the team has no stored logo, DELETE is dropped, leaving EDIT and
                    // CANCEL. This runs after the handlers are wired, so the removed entry takes
                    // its handler with it.
                    if (Team != null && string.IsNullOrEmpty(Team.Logo)) {
                        buttons.RemoveAt(1);
                    }

                    if (Team != null) {
                        // With no Team, the popup is titled "Logo" instead of the city.
                        await PopupNavigation.Instance.PushAsync(new Alert(Team, Team.City, "What would you like to do?", buttons));
                    } else {
                        await PopupNavigation.Instance.PushAsync(new Alert(null as Model.Team, "Logo", "What would you like to do?", buttons));
                    }
                } else if (string.IsNullOrEmpty(LogoPath)) {
                    SelectImage();
                } else {
                    var buttons = LayoutFactory.GetButtons(new List<string> {"EDIT", "DELETE", "CANCEL"}, new List<bool> {false, false, true});
                    buttons[0].OnClick = async () => {
                        await PopupNavigation.Instance.PopAsync();
                        SelectImage();
                    };
                    buttons[0].BackgroundColor = Controller.GetPrimaryColor(Team);
                    buttons[1].BackgroundColor = Controller.GetPrimaryColor(Team);
                    buttons[2].TextColor = Controller.GetPrimaryColor(Team);
                    buttons[1].OnClick = async () => {
                        LogoPath = "";
                        teamLogo.Source = "";
                        teamLogo.IsVisible = false;
                        stkImagePlus.IsVisible = true;
                        await PopupNavigation.Instance.PopAsync();
                    };
                    buttons[2].OnClick = async () => { await PopupNavigation.Instance.PopAsync(); };
                    await PopupNavigation.Instance.PushAsync(new Alert(Team, Team.City, "What would you like to do?", buttons));
                }
            } else {
                // Builds a three-column grid of logo images inside a scroll view. Each image is
                // also put into the alert's GameControllerArray, one row at a time, so controller
                // input can move through the grid.
                var wrapper = new StackLayout();
                var scroll = new ScrollView {Orientation = ScrollOrientation.Vertical};
                var vert = new StackLayout();
                vert.Orientation = StackOrientation.Vertical;
                vert.Padding = 20;
                vert.BackgroundColor = Controller.Theme.ItemColor;

                var lblLogo = new Label {FontAttributes = FontAttributes.Bold, FontSize = 18, Text = "Select a logo", HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Controller.Theme.MainTextColor};
                var lblDescription = new Label {FontSize = 13, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, Text = "To add a logo, create a team from the main roster menu", TextColor = Controller.Theme.MainTextColor};

                var grid = new Grid {Margin = new Thickness(0, 10), HorizontalOptions = LayoutOptions.FillAndExpand};
                grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
                grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
                grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
                // Only files whose name before the first dot is all digits are kept. For example
                // "/x/12.png" stays and "/x/pending.png" goes. A name with nothing before the dot
                // also stays, because Any over an empty string is false.
                var logos = Directory.GetFiles(Model.League.ActiveRoster.GetLogos()).ToList();
                logos.RemoveAll(x => x.Split('/').Last().Split('.').First().Any(y => !char.IsNumber(y)));
                // The result of GetTeamLogo with its last argument true is added as one more
                // choice only when it differs from the result with false.
                if (Controller.GetTeamLogo(Team, ImageSize.Small, false) != Controller.GetTeamLogo(Team, ImageSize.Small, true)) logos.Add(Controller.GetTeamLogo(Team, ImageSize.Small, true));
                var alert = new Alert();
                // With no logos, the description turns red and the alert gets no controller rows.
                if (logos.Count == 0) {
                    lblDescription.TextColor = Color.Red;
                    lblDescription.Text = "No logo available. To add a logo, create a team from the main roster menu";
                } else {
                    var list = new List<IGameController>();
                    var previous = 0;
                    for (var i = 0; i < logos.Count; i++) {
                        // Position i maps to column i % 3 and row i / 3. For example i = 4 goes to
                        // column 1, row 1.
                        var w = i % 3;
                        var h = i / 3;

                        var img = new CustomImage {
                            HeightRequest = 40,
                            WidthRequest = 40,
                            Aspect = Aspect.AspectFit,
                            Source = logos[i]
                        };
                        grid.Children.Add(img, w, h);
                        // Each image and its file path go to InGameLogoSelection.
                        InGameLogoSelection(img, logos[i]);
                        // Images are gathered into a list until the row number changes. Then the
                        // finished row is added and a new list starts with the current image.
                        // Seven logos give rows [0,1,2], [3,4,5] and then, after the loop, [6].
                        if (h == previous)
                            list.Add(img);
                        else {
                            previous = h;
                            alert.GameControllerArray.AddRow(list);
                            list = new List<IGameController> {img};
                        }
                    }

                    // The last row never sees a row change, so it is added after the loop.
                    alert.GameControllerArray.AddRow(list);
                }

                vert.Children.Add(lblLogo);
                vert.Children.Add(lblDescription);
                vert.Children.Add(grid);
                wrapper.Children.Add(scroll);
                scroll.Content = vert;
                alert.SetMainContent(wrapper);
                // Controller focus starts on the first image of the first row, and the scroll view
                // is handed over so the focused item can be scrolled to.
                alert.GameControllerArray.SetActive(0, 0);
                alert.GameControllerArray.ScrollView = scroll;
                alert.SetDismissable();
                await PopupNavigation.Instance.PushAsync(alert);
            }
        }

        /// <summary>
        /// Rebuilds stkRetired from numbers, sorted by jersey number for display only; the list
        /// itself keeps its order. Nothing is shown while Jersey is null. Tapping an item opens a
        /// popup that edits or deletes that entry and then calls this method again.
        /// </summary>
        private void SetRetiredNumbers() {
            stkRetired.Children.Clear();
            if (Jersey != null) {
                foreach (var number in numbers.OrderBy(x => x.Number)) {
                    var ji = new JerseyItem(Jersey, number.Name, number.Number);
                    // The tap handler holds this entry and uses it later to find and update its
                    // slot in numbers.
                    var retired = number;
                    ji.OnPress = () => {
                        var wrapper = new StackLayout();
                        wrapper.Orientation = StackOrientation.Vertical;
                        wrapper.Padding = 20;
                        wrapper.BackgroundColor = Controller.Theme.ItemColor;
                        var lblData = new Label {FontAttributes = FontAttributes.Bold, FontSize = 18, Text = "New Retired Number", TextColor = Controller.Theme.MainTextColor};
                        var tf = new TextField();
                        tf.Build("Name");
                        tf.Text = retired.Name;
                        var jerseyNumbers = new List<string>();
                        // The dropdown offers 1 to 99, minus numbers already retired by other
                        // entries, plus this entry's own number so its current value can still be
                        // selected. With 9 and 99 retired, editing 9 offers 9 but not 99.
                        for (var x = 1; x < 100; x++) {
                            if (numbers.Count(y => y.Number == x) == 0 || x == retired.Number) {
                                jerseyNumbers.Add(x.ToString());
                            }
                        }

                        var drop = new DropDown();
                        drop.ItemsSource = jerseyNumbers;
                        drop.Title = "Number";
                        drop.Build();
                        drop.SelectedItem = retired.Number.ToString();
                        var back = new CustomButton {
                            BackgroundColor = Theme.HLMRed,
                            TextColor = Color.White,
                            Text = "UPDATE",
                            OnClick = () => {
                                // An empty name keeps the popup open and shows an error.
                                if (string.IsNullOrEmpty(tf.Text)) {
                                    Controller.Notification("Enter a name", NotificationType.Error);
                                    return;
                                }

                                PopupNavigation.Instance.PopAsync();
                                // The index is looked up before any field changes. The updated
                                // value is then written back into that same slot.
                                var index = numbers.IndexOf(retired);
                                // Semicolons become commas, the same as the team fields in Create,
                                // because saved records are split on ';'.
                                retired.Name = tf.Text.Replace(";", ",");
                                retired.Number = Convert.ToInt32(drop.SelectedItem);
                                numbers[index] = retired;
                                // Redrawing puts the edited entry back into sorted order.
                                SetRetiredNumbers();
                            }
                        };
                        back.Build();
                        var delete = new CustomButton {
                            BackgroundColor = Color.Transparent,
                            TextColor = Theme.HLMRed,
                            Text = "DELETE",
                            OnClick = () => {
                                // The entry is removed from numbers only. Storage is updated when
                                // SaveTeam rewrites all retired numbers for the team.
                                PopupNavigation.Instance.PopAsync();
                                var index = numbers.IndexOf(retired);
                                numbers.RemoveAt(index);
                                SetRetiredNumbers();
                            }
                        };
                        delete.Build();
                        wrapper.Children.Add(lblData);
                        wrapper.Children.Add(tf);
                        wrapper.Children.Add(drop);
                        wrapper.Children.Add(back);
                        wrapper.Children.Add(delete);

                        var alert = new Alert(wrapper);
                        alert.SetDismissable();
                        PopupNavigation.Instance.PushAsync(alert);
                    };
                    stkRetired.Children.Add(ji);
                }
            }
        }

        /// <summary>
        /// Sets up the text fields and the create button, and draws the jersey when one exists.
        /// </summary>
        private void Constructor() {
            lblReset.FontSize = Controller.Theme.BigTextSize;
            tfCity.Build("City");
            tfAbreviation.Build("Abreviation");
            tfName.Build("Name");

            btnCreate.BackgroundColor = Controller.Theme.HLMRed;
            btnCreate.TextColor = Color.White;
            btnCreate.Build();
            btnCreate.OnClick = () => BtnCreate_Clicked();
            if (Jersey != null) UpdateJersey(JerseyModel);
        }

        /// <summary>
        /// The editor has three modes. IsFromGame copies the fields onto Team and calls
        /// OnTeamCreated. A new team goes through Create. An edit first runs Compare and refuses to
        /// save when nothing differs. Every mode shows "Some fields are incomplete" when Validate
        /// fails.
        /// </summary>
        private async void BtnCreate_Clicked() {
            if (IsFromGame) {
                if (Validate()) {
                    // Values are copied exactly as typed. This mode does not apply Create's ';'
                    // replacement, and it writes nothing to the roster.
                    Team.City = tfCity.Text;
                    Team.ShortCity = tfAbreviation.Text;
                    Team.Name = tfName.Text;
                    Team.PrimaryColor = Controller.GetHexString(PrimaryColor);
                    Team.SecondaryColor = Controller.GetHexString(SecondaryColor);
                    Team.ComplementaryColor = Controller.GetHexString(ComplementaryColor);
                    Team.Jersey = Jersey;
                    OnTeamCreated();
                    Controller.Pop();
                } else {
                    await PopupNavigation.Instance.PushAsync(new Notification("Some fields are incomplete", NotificationType.Error));
                }
            } else if (!Edit) {
                if (Validate()) {
                    Create();
                    Controller.Pop();
                } else await PopupNavigation.Instance.PushAsync(new Notification("Some fields are incomplete", NotificationType.Error));
            } else {
                if (Validate()) {
                    if (Compare()) {
                        await PopupNavigation.Instance.PushAsync(new Notification("Nothing has changed", NotificationType.Error));
                    } else {
                        Create();
                        Controller.Pop();
                    }
                } else await PopupNavigation.Instance.PushAsync(new Notification("Some fields are incomplete", NotificationType.Error));
            }
        }

        /// <summary>
        /// Compares the current fields with the stored StringArray and JerseyArray, element by
        /// element up to the current arrays' lengths. It then compares the retired numbers pairwise
        /// by ToString, in list order, so only a change in order also counts as a change. ForceEdit
        /// makes it report a change no matter what.
        /// </summary>
        private bool Compare() {
            var sa = BuildStringArray();
            var ja = BuildJerseyArray();
            var equal = true;
            if (equal)
                for (var i = 0; i < sa.Length && equal; i++)
                    equal = sa[i] == StringArray[i];

            if (equal)
                for (var i = 0; i < ja.Length && equal; i++)
                    equal = ja[i] == JerseyArray[i];

            if (equal) {
                // A different count means a change, and the item-by-item loop is skipped.
                equal = numbers.Count == Team.RetiredNumbers.Count;
                if (equal) {
                    for (var i = 0; i < numbers.Count && equal; i++) {
                        equal &= numbers[i].ToString() == Team.RetiredNumbers[i].ToString();
                    }
                }
            }

            if (ForceEdit) return false;
            return equal;
        }

        private void Create() {
            // Both values start at -1. A new team keeps leagueId -1, and Create also sets its
            // conference, division and affiliation to -1.
            int leagueId = -1, id = -1;
            var city = tfCity.Text.Replace(";", ",");
            var abrev = tfAbreviation.Text.Replace(";", ",");
            // Name may be null and then becomes "". City and abbreviation have already passed
            // Validate, so they are not empty.
            var name = tfName.Text == null ? "" : tfName.Text.Replace(";", ",");
            var conference = -1;
            var division = -1;
            var affiliation = -1;
            if (Edit) {
                // Minor maps to -1. Any other league ID is its enum value plus one, so value 0 is
                // written as 1.
                leagueId = Team.LeagueId == Hockey_Legacy_2.Enumerable.LeagueId.Minor ? -1 : (int) Team.LeagueId + 1;
                id = Team.ID;
                division = Team.Division;
                conference = Team.Conference;
                affiliation = Team.Affiliate;
            } else {
                // A new ID is 1000 when there are no custom teams, or else the larger of 1000 and
                // the highest custom ID plus one. With IDs 1000 and 1003, the new ID is 1004.
                if (Model.League.CustomTeamList.Count == 0) id = 1000;
                else id = Math.Max(1000, Model.League.CustomTeamList.Max(x => x.ID) + 1);
            }

            var sep = ";";
            // The record has 11 fields in this order: leagueId, id, city, abbreviation, name,
            // conference, division, affiliation, then the primary, secondary and complementary
            // colours. SaveTeam reads the ID from field 1.
            var data = leagueId + sep +
                       id + sep +
                       city + sep +
                       abrev + sep +
                       name + sep +
                       conference + sep +
                       division + sep +
                       affiliation + sep +
                       Controller.GetHexString(PrimaryColor) + sep +
                       Controller.GetHexString(SecondaryColor) + sep +
                       Controller.GetHexString(ComplementaryColor);
            // Newline sequences are removed from the whole record before it is saved.
            SaveTeam(data.Replace(Environment.NewLine, ""));
            OnTeamCreated();
        }

        /// <summary>
        /// This is the snapshot Compare checks against StringArray. Colours are uppercased so a
        /// difference in hex letter case is not seen as a change, and a null LogoPath counts as "".
        /// </summary>
        private string[] BuildStringArray() =>
            new[] {
                tfCity.Text,
                tfAbreviation.Text,
                tfName.Text,
                Controller.GetHexString(PrimaryColor).ToUpper(),
                Controller.GetHexString(SecondaryColor).ToUpper(),
                Controller.GetHexString(ComplementaryColor).ToUpper(),
                LogoPath == null ? "" : LogoPath
            };

        /// <summary>
        /// The jersey snapshot has seven uppercased colours followed by the model, and Compare
        /// checks it against JerseyArray.
        /// </summary>
        private string[] BuildJerseyArray() => new[] {
            Controller.GetHexString(JerseyColorOne).ToUpper(),
            Controller.GetHexString(JerseyColorTwo).ToUpper(),
            Controller.GetHexString(JerseyColorThree).ToUpper(),
            Controller.GetHexString(JerseyColorName).ToUpper(),
            Controller.GetHexString(JerseyColorNumber).ToUpper(),
            Controller.GetHexString(JerseyNameStroke).ToUpper(),
            Controller.GetHexString(JerseyNumberStroke).ToUpper(),
            JerseyModel.ToString()
        };

        private int[] BuildIntArray() => null;

        private void SaveTeam(string content) {
            // The ID comes from the second ';' field of the record built in Create.
            var id = Convert.ToInt32(content.Split(';')[1]);
            Model.League.ActiveRoster.SaveTeam(content);
            if (Jersey != null) {
                // A jersey with TeamId -1 is given the team's ID before it is saved.
                if (Jersey.TeamId == -1) {
                    Jersey.TeamId = id;
                }

                Model.League.ActiveRoster.SaveJersey(Jersey.Save());
            }

            // The saved record is parsed back into the team object that goes into the league
            // lists.
            var combo = Model.League.GetTeamFromString(content);
            combo.Jersey = Jersey;

            // A freshly picked logo waits as pending.png and, while LogoPath still points at it, is
            // moved over any existing file for this ID, since File.Move fails if the target already
            // exists.
            if (LogoPath == Model.League.ActiveRoster.GetLogos() + "pending.png" && File.Exists(Model.League.ActiveRoster.GetLogos() + "pending.png")) {
                if (File.Exists(Model.League.ActiveRoster.GetLogo(combo.ID))) File.Delete(Model.League.ActiveRoster.GetLogo(combo.ID));
                File.Move(Model.League.ActiveRoster.GetLogos() + "pending.png", Model.League.ActiveRoster.GetLogo(combo.ID));
                combo.Logo = Model.League.ActiveRoster.GetLogo(combo.ID);
            } else if (LogoPath == "" && File.Exists(Model.League.ActiveRoster.GetLogo(combo.ID))) File.Delete(Model.League.ActiveRoster.GetLogo(combo.ID));
            else combo.Logo = LogoPath;

            // An edit replaces the team in whichever list holds the ID, checked in the order
            // TeamList, MinorTeamList, CustomTeamList. The ID must be in one of them, or First
            // throws. A new team is appended to CustomTeamList.
            if (Edit) {
                if (Model.League.TeamList.Count(x => x.ID == id) > 0) {
                    var list = Model.League.TeamList.IndexOf(Model.League.TeamList.First(x => x.ID == id));
                    Model.League.TeamList[list] = combo;
                } else if (Model.League.MinorTeamList.Count(x => x.ID == id) > 0) {
                    var list = Model.League.MinorTeamList.IndexOf(Model.League.MinorTeamList.First(x => x.ID == id));
                    Model.League.MinorTeamList[list] = combo;
                } else {
                    var list = Model.League.CustomTeamList.IndexOf(Model.League.CustomTeamList.First(x => x.ID == id));
                    Model.League.CustomTeamList[list] = combo;
                }
            }

            else {
                Model.League.CustomTeamList.Add(combo);
            }

            // Retired numbers are rewritten in full: the stored ones for this ID are deleted, then
            // each entry is tagged with the ID and saved again. This is how deletions from the
            // popup take effect.
            combo.RetiredNumbers = new List<HLMCore.Model.RetiredNumber>();
            Model.League.ActiveRoster.DeleteRetired(combo.ID);
            foreach (var x in numbers) {
                x.TeamId = combo.ID;
                combo.RetiredNumbers.Add(x);
                Model.League.ActiveRoster.SaveRetired(x.ToString());
            }
        }

        /// <summary>
        /// City and abbreviation must not be blank, and a logo is required, so a visible
        /// placeholder fails. The &amp;= does not short-circuit, so both text fields always get
        /// their error state updated.
        /// </summary>
        private bool Validate() {
            var valid = ValidateTextField(tfCity);
            valid &= ValidateTextField(tfAbreviation);
            if (stkImagePlus.IsVisible) {
                lblImagePlus.TextColor = Color.Red;
                valid = false;
            } else {
                lblImagePlus.TextColor = Color.Gray;
            }

            // The length limit is checked only when everything else passed. For example "TORONTO",
            // with 7 characters, fails.
            if (valid && tfAbreviation.Text.Length > 5) {
                tfAbreviation.SetError(true);
                tfAbreviation.SetErrorText("5 characters maximum");
                valid = false;
            }

            return valid;
        }

        private bool ValidateTextField(TextField tf) {
            // IsNullOrWhiteSpace already covers null and empty. The field's error flag is set to
            // match the result.
            var result = string.IsNullOrEmpty(tf.Text) || string.IsNullOrWhiteSpace(tf.Text);
            tf.SetError(result);
            return !result;
        }

        /// <summary>
        /// The dropdown counts as invalid when its selected index equals badIndex, which is 0 by
        /// default.
        /// </summary>
        private bool ValidateDropDown(DropDown dd, int badIndex = 0) {
            var result = dd.SelectedIndex == badIndex;
            dd.SetError(result);
            return !result;
        }

        /// <summary>
        /// Source, handler and title are set before Build, and the first item is selected after it.
        /// </summary>
        private void BuildDropDown(List<string> list, Action<object> action, DropDown dropDown, string title) {
            dropDown.ItemsSource = list;
            dropDown.OnItemSelected = action;
            dropDown.Title = title;
            dropDown.Build();
            dropDown.SelectedIndex = 0;
        }

        /// <summary>
        /// Applies the theme and the chosen team and jersey colours to the labels, frames and
        /// buttons.
        /// </summary>
        public override void SetColors() {
            lblReset.TextColor = PrimaryColor;
            xLayout.BackgroundColor = Theme.ContentColor;
            sv.BackgroundColor = Theme.ContentColor;

            stkInfo.BackgroundColor = Theme.ItemColor;
            stkJersey.BackgroundColor = Theme.ItemColor;
            stkRetiredContainer.BackgroundColor = Theme.ItemColor;
            
            lblPrimaryColor.TextColor = Color.Gray;
            framePrimaryColor.SetColor(PrimaryColor);
            lblSecondaryColor.TextColor = Color.Gray;
            frameSecondaryColor.SetColor(SecondaryColor);
            lblComplementaryColor.TextColor = Color.Gray;
            frameComplementaryColor.SetColor(ComplementaryColor);

            lblAffiliation.TextColor = Color.Gray;

            lblLogoText.TextColor = Color.Gray;
            lblImagePlus.TextColor = Theme.LightTextColor;
            stkImagePlus.BackgroundColor = Theme.DrawerSelectedColor;

            lblJerseyColorOne.TextColor = Color.Gray;
            frameJerseyColorOne.SetColor(JerseyColorOne);
            lblJerseyColorTwo.TextColor = Color.Gray;
            frameJerseyColorTwo.SetColor(JerseyColorTwo);
            lblJerseyColorThree.TextColor = Color.Gray;
            frameJerseyColorThree.SetColor(JerseyColorThree);
            frameJerseyColorName.SetColor(JerseyColorName);
            frameJerseyColorNumber.SetColor(JerseyColorNumber);
            frameJerseyColorNameStroke.SetColor(JerseyNameStroke, true);
            frameJerseyColorNumberStroke.SetColor(JerseyNumberStroke, true);

            btnJerseyLeft.BackgroundColor = Theme.HLMRed;
            btnJerseyRight.BackgroundColor = Theme.HLMRed;
            btnAddRetired.BackgroundColor = Theme.HLMRed;
        }

        public override void SetText() {
            // The page title is also passed to Controller.SetTitle.
            Title = "Team Editor";
            Controller.SetTitle(Title);
        }

        public override void SetImages() {
        }
    }
}
