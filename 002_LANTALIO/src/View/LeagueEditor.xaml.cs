/*
 * Edits an existing league's name, abbreviation, logo, four division names and trophy names, then
 * saves them to the active roster. The constructor keeps a snapshot of the starting values and
 * calls Constructor, which adds the controller rows in on-screen order. Pressing Create runs
 * Validate, then Compare against the snapshot, then Create, which packs the fields into a
 * semicolon-separated record. SaveLeague persists that record and copies it into League.Leagues
 * before the OnCreated callback runs and the page pops. On iOS a newly picked logo waits in
 * pending.png until saved, and OnDisappearing deletes any leftover copy; league Id 1 gets 19
 * trophy fields, while other leagues get one.
 */
using FFImageLoading.Cache;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Hockey_Legacy_2.Model;
using HLMCore.Model;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using LANTALIO.Control;
using LANTALIO.Notifications;

using Color = Xamarin.Forms.Color;
using Alert = LANTALIO.Notifications.Alert;
using Device = Xamarin.Forms.Device;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeagueEditor : HLMPage
    {
        #region Fields

        /// <summary>
        /// Starting values in the same 26-slot order BuildStringArray uses (name, abbreviation,
        /// logo path, four divisions, 19 trophies), so Compare can match them index by index.
        /// </summary>
        private string[] StringArray { get; set; }
        /// <summary>
        /// Invoked at the end of Create, after the record is saved and League.Leagues is updated.
        /// </summary>
        private Action OnCreated { get; set; }
        /// <summary>
        /// Holds the league's stored path at first, "" after DELETE, the pending.png path after an
        /// iOS pick, or the path an Android picker returns; SaveLeague picks its file handling from
        /// which of these it holds.
        /// </summary>
        private string LogoPath { get; set; }
        private int Id { get; set; }
        /// <summary>
        /// Replaced by the freshly loaded league when the reset gesture runs.
        /// </summary>
        private LeagueInformation LeagueInformation { get; set; }

        #endregion

        #region Constructors

        public LeagueEditor(LeagueInformation league, Action onCreated) : base(true)
        {
            LeagueInformation = league;
            Id = league.Id;
            // Trophies must have at least 19 entries, because indices 0 to 18 are read here.
            StringArray = new string[] { league.Name, league.Abbreviation, league.LogoPath, league.DivisionOne, league.DivisionTwo, league.DivisionThree, league.DivisionFour, league.Trophies[0], league.Trophies[1], league.Trophies[2], league.Trophies[3], league.Trophies[4], league.Trophies[5], league.Trophies[6], league.Trophies[7], league.Trophies[8], league.Trophies[9], league.Trophies[10], league.Trophies[11], league.Trophies[12], league.Trophies[13], league.Trophies[14], league.Trophies[15], league.Trophies[16], league.Trophies[17], league.Trophies[18] };

            OnCreated = onCreated;

            LogoPath = league.LogoPath;

            // InitializeComponent must run before any named control such as tfName or teamLogo is
            // touched.
            InitializeComponent();
            Render();

            tfName.Text = league.Name;
            tfAbreviation.Text = league.Abbreviation;

            teamLogo.IsVisible = true;
            teamLogo.Source = Controller.GetLeagueLogo(league, ImageSize.Medium, false);

            GameControllerArray.ScrollView = sv;
            // Only the vertical thumbstick value is used, to scroll sv within xLayout.
            LeftThumbStick = (x, y) =>
            {
                LayoutFactory.ScrollViewScroll(sv, xLayout, y);
            };

            // Rows are added here after the page is built; the reset gesture clears the rows and
            // calls this again.
            Constructor();
        }

        #endregion

        #region Private Methods

        private void Constructor()
        {
            lblReset.FontSize = Controller.Theme.BigTextSize;

            // The first two callbacks highlight and clear the logo selector's background, and the
            // third opens the same image menu as tapping it.
            GenericGameController logoController = new GenericGameController(() =>
            {
                stkImageSelector.BackgroundColor = Theme.DrawerSelectedColor;
            }, () =>
            {
                stkImageSelector.BackgroundColor = Color.Transparent;
            }, async () =>
            {
                ImageClick();
            }, () =>
            {
            });

            // Row order follows the layout: logo, name, abbreviation, divisions, awards, then the
            // Create button last.
            GameControllerArray.AddRow(new List<IGameController> { logoController });

            tfName.Build("Name");
            tfAbreviation.Build("Abreviation");
            GameControllerArray.AddRow(new List<IGameController> { tfName });
            GameControllerArray.AddRow(new List<IGameController> { tfAbreviation });

            btnCreate.BackgroundColor = Controller.Theme.HLMRed;
            btnCreate.TextColor = Color.White;
            btnCreate.Build();
            btnCreate.OnClick = BtnCreate_Clicked;
            btnCreate.Margin = new Thickness(0, 5, 0, Controller.App.BottomMargin);


            SetDivisions();
            SetAwards();

            GameControllerArray.AddRow(new List<IGameController> { btnCreate });
            // Starts controller focus on row 0, the logo selector.
            GameControllerArray.SetActive(0, 0);
        }

        private void SetDivisions()
        {
            tfDivisionOne.Build("North East");
            tfDivisionOne.Text = LeagueInformation.DivisionOne;

            tfDivisionTwo.Build("South East");
            tfDivisionTwo.Text = LeagueInformation.DivisionTwo;

            tfDivisionThree.Build("North West");
            tfDivisionThree.Text = LeagueInformation.DivisionThree;

            tfDivisionFour.Build("South West");
            tfDivisionFour.Text = LeagueInformation.DivisionFour;

            GameControllerArray.AddRow(new List<IGameController> { tfDivisionOne });
            GameControllerArray.AddRow(new List<IGameController> { tfDivisionTwo });
            GameControllerArray.AddRow(new List<IGameController> { tfDivisionThree });
            GameControllerArray.AddRow(new List<IGameController> { tfDivisionFour });
        }

        private void SetAwards()
        {
            string[] names = new string[] { "Eastern Section Champion", "Western Section Champion", "Major League Champion",
                "Season Champion", "World Cup", "World Juniors", "Defensive Forward Award", "Goalie of the Year Award",
                "Goal Scoring Award", "Most Valuable Player Award", "Offensive Defenseman Award", "Offensive Player of the Year Award",
                "Playmaking Award", "Rookie of the Year Award", "Defensive Defenseman Award", "Playoffs MVP",
                "World Cup MVP", "World Juniors MVP", "Coach of the Year Award"};
            // names and fields are both 19 long, so index i pairs a label with its field and with
            // Trophies[i].
            TextField[] fields = new TextField[] { tfA1, tfA2, tfA3, tfA4, tfA5, tfA6, tfA7, tfA8, tfA9, tfA10, tfA11, tfA12, tfA13, tfA14, tfA15, tfA16, tfA17, tfA18, tfA19 };
            // Only league 1 shows the full award list; every other league edits just one champion
            // trophy.
            if (LeagueInformation.Id == 1)
            {
                for (int i = 0; i < fields.Length; i++)
                {
                    fields[i].Build(names[i]);
                    fields[i].Text = LeagueInformation.Trophies[i];
                    GameControllerArray.AddRow(new List<IGameController> { fields[i] });
                }
            }
            else
            {
                for (int i = 0; i < fields.Length; i++)
                {
                    // Blanking every hidden field makes Create write empty entries for trophies 2
                    // to 19, which keeps the trophy list at 19 slots.
                    fields[i].Text = "";
                }

                tfA1.Build("Minor League Champion");
                tfA1.Text = LeagueInformation.Trophies[0];
                GameControllerArray.AddRow(new List<IGameController> { tfA1 });
                tfA2.IsVisible = false;
                tfA3.IsVisible = false;
                tfA4.IsVisible = false;
                tfA5.IsVisible = false;
                tfA6.IsVisible = false;
                tfA7.IsVisible = false;
                tfA8.IsVisible = false;
                tfA9.IsVisible = false;
                tfA10.IsVisible = false;
                tfA11.IsVisible = false;
                tfA12.IsVisible = false;
                tfA13.IsVisible = false;
                tfA14.IsVisible = false;
                tfA15.IsVisible = false;
                tfA16.IsVisible = false;
                tfA17.IsVisible = false;
                tfA18.IsVisible = false;
                tfA19.IsVisible = false;
            }
        }

        /// <summary>
        /// Validation runs before the change check, so incomplete fields are reported even when
        /// nothing has changed.
        /// </summary>
        private async void BtnCreate_Clicked()
        {
            if (Validate())
            {
                if (Compare())
                {
                    await PopupNavigation.Instance.PushAsync(new Notification("Nothing has changed", NotificationType.Error));
                }
                else
                {
                    Create();
                    // Pop runs only after Create, so the page closes only on a save.
                    Controller.Pop();
                }
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new Notification("Some fields are incomplete", NotificationType.Error));
            }
        }

        private bool Compare()
        {
            string[] stringArray = BuildStringArray();

          bool value = true;

            if (value)
            {
                // Stops at the first differing slot; true means all 26 values match the snapshot
                // and there is nothing to save.
                for (int i = 0; i < stringArray.Length && value; i++)
                {
                    value = stringArray[i] == StringArray[i];
                }
            }

            return value;
        }

        private void Create()
        {
            string id = Id.ToString();
                
            // Record layout is id;name;abbreviation;logoFlag;d1,d2,d3,d4;t1,...,t19, which
            // SaveLeague splits first by ';' and then by ','.
            string[] args = new string[6];

            args[0] = id;
            args[1] = Clean(tfName);
            args[2] = Clean(tfAbreviation);
            // The record holds only a flag: "" when the logo was deleted, "1" otherwise; the image
            // itself lives in a file.
            args[3] = LogoPath == "" ? "" : "1";

            args[4] = Clean(tfDivisionOne) + "," + Clean(tfDivisionTwo) + "," + Clean(tfDivisionThree) + "," + Clean(tfDivisionFour);
            // For a non-major league with trophy "Cup", this gives "Cup" followed by 18 commas,
            // because tfA2 to tfA19 are empty.
            args[5] = Clean(tfA1) + "," + Clean(tfA2) + "," + Clean(tfA3) + "," + Clean(tfA4) + "," + Clean(tfA5) + "," + Clean(tfA6) + "," + Clean(tfA7) + "," + Clean(tfA8) + "," + Clean(tfA9) + "," + Clean(tfA10) + "," + Clean(tfA11) + "," + Clean(tfA12) + "," + Clean(tfA13) + "," + Clean(tfA14) + "," + Clean(tfA15) + "," + Clean(tfA16) + "," + Clean(tfA17) + "," + Clean(tfA18) + "," + Clean(tfA19);

            string content = string.Join(";", args);

            // Newlines are removed so the record stays on one line.
            SaveLeague(content.Replace(Environment.NewLine, ""));

            OnCreated();
        }

        private string Clean(TextField tf)
        {
            // Separators are stripped so user text cannot shift the record's fields; "Boston, MA"
            // is saved as "Boston MA".
            return tf.Text.Replace(";", "").Replace(",", "");
        }

        private string[] BuildStringArray()
        {
            return new string[] { tfName.Text, tfAbreviation.Text, LogoPath == null ? "" : LogoPath, tfDivisionOne.Text, tfDivisionTwo.Text, tfDivisionThree.Text, tfDivisionFour.Text, tfA1.Text, tfA2.Text, tfA3.Text, tfA4.Text, tfA5.Text, tfA6.Text, tfA7.Text, tfA8.Text, tfA9.Text, tfA10.Text, tfA11.Text, tfA12.Text, tfA13.Text, tfA14.Text, tfA15.Text, tfA16.Text, tfA17.Text, tfA18.Text, tfA19.Text };
        }

        private void SaveLeague(string content)
        {
            string[] stringArray = content.Split(';');

            // This local Id is parsed back from the record and hides the field of the same name.
            int Id = Convert.ToInt32(stringArray[0]);

            // The raw record is persisted before the in-memory league is updated.
            League.ActiveRoster.SaveLeague(content);

            // The stored logo file is named by this suffix: "maj" for league 1, "min" for every
            // other league.
            string suffix = Id == 1 ? "maj" : "min";

            // League.Leagues is taken to be ordered by Id, so Id 2 updates index 1.
            League.Leagues[Id - 1].Name = stringArray[1];
            League.Leagues[Id - 1].Abbreviation = stringArray[2];
            League.Leagues[Id - 1].SetDivisions(stringArray[4].Split(','));
            League.Leagues[Id - 1].SetTrophies(stringArray[5].Split(','));

            // pending.png is used only while LogoPath still points at the newly picked image. It
            // replaces any previous logo file, and the in-memory path becomes the "1" flag to
            // match the saved record.
            if (LogoPath == League.ActiveRoster.GetLogos() + "pending.png" && File.Exists(League.ActiveRoster.GetLogos() + "pending.png"))
            {
                // check if a logo exits in app data
                if (File.Exists(League.ActiveRoster.GetLogo(suffix)))
                {
                    // delete file
                    File.Delete(League.ActiveRoster.GetLogo(suffix));
                }

                // now move
                File.Move(League.ActiveRoster.GetLogos() + "pending.png", League.ActiveRoster.GetLogo(suffix));

                League.Leagues[Id - 1].LogoPath = "1";
            }
            else
            {
                // in this case, if the image was removed, we should also delete the image from storage
                if (LogoPath == "" &&  File.Exists(League.ActiveRoster.GetLogo(suffix)))
                {
                    File.Delete(League.ActiveRoster.GetLogo(suffix));

                    // After deletion the in-memory path becomes "", which matches the empty logo
                    // flag in the saved record.
                    League.Leagues[Id - 1].LogoPath = LogoPath;
                }
                else
                {
                    // Covers an unchanged path or an Android picker path; no file is moved, and
                    // the path is kept as it is.
                    League.Leagues[Id - 1].LogoPath = LogoPath;
                }
            }
        }

        #region Validate

        private bool Validate()
        {
            bool b = true;

            // &= evaluates every ValidateTextField call, so all empty fields get their error state
            // at once rather than only the first.
            b &= ValidateTextField(tfName);
            b &= ValidateTextField(tfAbreviation);
            b &= ValidateTextField(tfDivisionOne);
            b &= ValidateTextField(tfDivisionTwo);
            b &= ValidateTextField(tfDivisionThree);
            b &= ValidateTextField(tfDivisionFour);
            b &= ValidateTextField(tfA1);
            // Trophy fields 2 to 19 are hidden and blank for other leagues, so they are checked
            // only for league 1.
            if (LeagueInformation.Id == 1)
            {
                b &= ValidateTextField(tfA2);
                b &= ValidateTextField(tfA3);
                b &= ValidateTextField(tfA4);
                b &= ValidateTextField(tfA5);
                b &= ValidateTextField(tfA6);
                b &= ValidateTextField(tfA7);
                b &= ValidateTextField(tfA8);
                b &= ValidateTextField(tfA9);
                b &= ValidateTextField(tfA10);
                b &= ValidateTextField(tfA11);
                b &= ValidateTextField(tfA12);
                b &= ValidateTextField(tfA13);
                b &= ValidateTextField(tfA14);
                b &= ValidateTextField(tfA15);
                b &= ValidateTextField(tfA16);
                b &= ValidateTextField(tfA17);
                b &= ValidateTextField(tfA18);
                b &= ValidateTextField(tfA19);
            }

            // check if image is null
            if (stkImagePlus.IsVisible)
            {
                lblImagePlus.TextColor = Color.Red;
                b = false;
            }
            else
            {
                lblImagePlus.TextColor = Color.Gray;
            }


            // Checked only once everything else passes; "MAJOR" (5 characters) passes, "MAJORS"
            // (6) fails.
            if (b && tfAbreviation.Text.Length > 5)
            {
                tfAbreviation.SetError(true);
                tfAbreviation.SetErrorText("5 characters maximum");
                b = false;
            }

            return b;
        }

        private bool ValidateTextField(TextField tf)
        {
            // Text that is only whitespace counts as empty.
            bool isNull = string.IsNullOrEmpty(tf.Text) || string.IsNullOrWhiteSpace(tf.Text);
            tf.SetError(isNull);
            return !isNull;
        }

        private bool ValidateDropDown(DropDown dd, int badIndex = 0)
        {
            // badIndex marks the placeholder entry, which is index 0 unless given.
            bool isBad = dd.SelectedIndex == badIndex;
            dd.SetError(isBad);
            return !isBad;
        }

        #endregion

        #region Build DropDown

        private void BuildDropDown(List<string> list, Action<object> action, DropDown dropDown, string title)
        {
            // Source, handler and title are set before Build; index 0 is selected afterwards.
            dropDown.ItemsSource = list;
            dropDown.OnItemSelected = action;
            dropDown.Title = title;
            dropDown.Build();
            dropDown.SelectedIndex = 0;
        }

        #endregion

        #endregion Main Methods

        #region Overrides

        public override void SetColors()
        {
            // Applies the theme colors to the section backgrounds and labels.
            stkAwards.BackgroundColor = Theme.ItemColor;
            stkDivisions.BackgroundColor = Theme.ItemColor;
            lblReset.TextColor = Theme.HLMRed;
            xLayout.BackgroundColor = Theme.ContentColor;
            sv.BackgroundColor = Theme.ContentColor;
            stkInfo.BackgroundColor = Theme.ItemColor;
            lblLogoText.TextColor = Color.Gray;
            lblImagePlus.TextColor = Theme.LightTextColor;
            stkImagePlus.BackgroundColor = Theme.DrawerSelectedColor;
        }

        public override void SetText()
        {
            Title = "League Editor";
            // Sends the page title to the shared controller as well.
            Control.Controller.SetTitle(Title);
        }

        public override void SetImages() { }

        /// <summary>
        /// The reset gesture deletes the league from the active roster, reads the leagues again and
        /// runs Constructor on the clean controller rows with the league as stored.
        /// </summary>
        public override void SetGestures()
        {
            TapGestureRecognizer gr = new TapGestureRecognizer();
            gr.Tapped += async (sender, e) =>
            {
                // Deleting the roster's league entry and reloading the leagues gives back the
                // stored values; First throws if no league with this Id remains.
                League.ActiveRoster.DeleteLeague(Convert.ToInt32(Id));
                League.LoadLeagues();
                LeagueInformation = League.Leagues.First(x => x.Id == Id);
                tfName.Text = LeagueInformation.Name;
                tfAbreviation.Text = LeagueInformation.Abbreviation;
                // Rows must be cleared before Constructor adds them again; otherwise every row
                // would appear twice.
                GameControllerArray.ClearRows();
                Constructor();
            };
            lblReset.GestureRecognizers.Add(gr);

            gr = new TapGestureRecognizer();
            gr.Tapped += (sender, e) =>
            {
                ImageClick();
            };
            stkImageSelector.GestureRecognizers.Add(gr);
        }

        private async void ImageClick()
        {
            // EDIT and DELETE are built with false and CANCEL with true in the flag list passed to
            // GetButtons.
            List<CustomButton> list = LayoutFactory.GetButtons(new List<string> { "EDIT", "DELETE", "CANCEL" }, new List<bool> { false, false, true });
            list[0].OnClick = async () =>
            {
                await PopupNavigation.Instance.PopAsync(true);
                SelectImage();
            };
            list[1].OnClick = async () =>
            {
                // An empty LogoPath makes Create write an empty logo flag and makes SaveLeague
                // delete the stored logo file.
                LogoPath = "";
                teamLogo.Source = Controller.GetLeagueLogo(LeagueInformation, ImageSize.Medium, true);
                await PopupNavigation.Instance.PopAsync(true);
            };
            list[2].OnClick = async () =>
            {
                await PopupNavigation.Instance.PopAsync(true);
            };


            // With no logo there is nothing to delete, so DELETE is removed; the handlers stay
            // attached to their button objects, so CANCEL still works at its new index.
            if (string.IsNullOrEmpty(LogoPath))
            {
                list.RemoveAt(1);
            }

            await PopupNavigation.Instance.PushAsync(new Alert(null, "", "What would you like to do?", list));
        }

        /// <summary>
        /// No toolbar items for this page.
        /// </summary>
        public override void SetToolbar()
        {

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // A picked but unsaved logo is dropped here; after a save SaveLeague has already moved
            // pending.png away.
            if (File.Exists(League.ActiveRoster.GetLogos() + "pending.png"))
                File.Delete(League.ActiveRoster.GetLogos() + "pending.png");
        }

        private async void SelectImage()
        {
            if (Device.RuntimePlatform == "iOS")
            {
                byte[] bytes;
                Stream stream = null;
                await CrossMedia.Current.Initialize();
                // The picked photo is limited to 75 in width and height; a cancelled pick returns
                // null and changes nothing.
                MediaFile file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { MaxWidthHeight = 75, PhotoSize = PhotoSize.MaxWidthHeight });
                if (file != null)
                {
                    stream = file.GetStream();
                    try
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            stream.CopyTo(ms);
                            bytes = ms.ToArray();
                        }

                        // This path is the one SaveLeague checks for, so only a logo written here
                        // is moved into the roster's logo file.
                        var _pathToNewFile = League.ActiveRoster.GetLogos() + "pending.png";

                        // Create truncates an existing file, so a larger pending.png left over
                        // leaves no trailing bytes after the new data.
                        using (var fs = new FileStream(_pathToNewFile, FileMode.Create))
                        {
                            await fs.WriteAsync(bytes, 0, bytes.Length);
                        }

                        // Swapping the placeholder for the logo also lets Validate pass its image
                        // check.
                        LogoPath = _pathToNewFile;
                        teamLogo.IsVisible = true;
                        stkImagePlus.IsVisible = false;
                        teamLogo.Source = LogoPath;
                    }
                    catch (Exception e)
                    {
                        // On any failure LogoPath and the shown logo keep their earlier values.
                        await PopupNavigation.Instance.PushAsync(new Notification("An error occured", NotificationType.Error));
                    }
                }
            }
            else if (Device.RuntimePlatform == "Android")
            {
                // Android returns its result through this callback on Controller instead of an
                // awaited call.
                Controller.OnImagePickerResult = OnAndrdoidImagePickerResult;
                DependencyService.Get<IHLM>().LoadImage(1000);
            }
        }

        /// <summary>
        /// Receives the path chosen on Android and shows it the same way the iOS branch does.
        /// </summary>
        private void OnAndrdoidImagePickerResult(string path)
        {
            LogoPath = path;
            teamLogo.Source = LogoPath;
            teamLogo.IsVisible = true;
            stkImagePlus.IsVisible = false;
        }

        #endregion
    }
}
