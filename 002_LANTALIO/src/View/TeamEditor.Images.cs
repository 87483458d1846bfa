/*
 * Wires the team editor's controls and handles logo and jersey editing. SetGestures attaches
 * callbacks to the color pickers, buttons and tap recognizers. Each jersey color callback stores
 * the picked Color in a page field, copies it into the Jersey model as an RGB int array through
 * ColorToIntArray, and rebuilds the preview through UpdateJersey. Logo picking in SelectImage
 * takes one of two paths: on iOS the photo is written to pending.png in the roster logo folder,
 * while on Android a platform service loads the image and reports its path to
 * OnAndrdoidImagePickerResult. OnDisappearing deletes the pending file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FFImageLoading.Forms;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using HLMCore;
using HLMCore.Model;
using Plugin.Media;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace LANTALIO.View
{
    public partial class TeamEditor : HLMPage
    {
        public override void SetGestures()
        {
            // The team colors only update page properties. Unlike the jersey pickers, they leave
            // Jersey untouched and do not redraw the preview.
            framePrimaryColor.OnColorPicked = color =>
            {
                PrimaryColor = color;
            };

            frameSecondaryColor.OnColorPicked = color =>
            {
                SecondaryColor = color;
            };

            frameComplementaryColor.OnColorPicked = color =>
            {
                ComplementaryColor = color;
            };

            // Copies the team palette into the three jersey colors. It updates the jersey picker
            // frames, the Jersey arrays and the preview together, so all three stay in sync.
            btnCopyTeam.Tapped = () =>
            {
                JerseyColorOne = PrimaryColor;
                JerseyColorTwo = SecondaryColor;
                JerseyColorThree = ComplementaryColor;
                frameJerseyColorOne.SetColor(JerseyColorOne, false);
                frameJerseyColorTwo.SetColor(JerseyColorTwo, false);
                frameJerseyColorThree.SetColor(JerseyColorThree, false);
                Jersey.ColorOne = ColorToIntArray(JerseyColorOne);
                Jersey.ColorTwo = ColorToIntArray(JerseyColorTwo);
                Jersey.ColorThree = ColorToIntArray(JerseyColorThree);
                UpdateJersey(Jersey.Model);
            };

            // Every jersey picker below follows the same three steps: store the Color, mirror it
            // into Jersey as RGB, then redraw at the current JerseyModel.
            frameJerseyColorOne.OnColorPicked = color =>
            {
                JerseyColorOne = color;
                Jersey.ColorOne = ColorToIntArray(JerseyColorOne);
                UpdateJersey(JerseyModel);
            };

            frameJerseyColorTwo.OnColorPicked = color =>
            {
                JerseyColorTwo = color;
                Jersey.ColorTwo = ColorToIntArray(JerseyColorTwo);
                UpdateJersey(JerseyModel);
            };

            frameJerseyColorThree.OnColorPicked = color =>
            {
                JerseyColorThree = color;
                Jersey.ColorThree = ColorToIntArray(JerseyColorThree);
                UpdateJersey(JerseyModel);
            };

            frameJerseyColorName.OnColorPicked = color =>
            {
                JerseyColorName = color;
                Jersey.NameColor = ColorToIntArray(JerseyColorName);
                UpdateJersey(JerseyModel);
            };

            // The stroke color is stored here even when it is transparent. UpdateJersey later
            // decides from its alpha whether the stroke is drawn at all.
            frameJerseyColorNameStroke.OnColorPicked = color =>
            {
                JerseyNameStroke = color;
                Jersey.NameStrokeColor = ColorToIntArray(JerseyNameStroke);
                UpdateJersey(JerseyModel);
            };

            frameJerseyColorNumber.OnColorPicked = color =>
            {
                JerseyColorNumber = color;
                Jersey.NumberColor = ColorToIntArray(JerseyColorNumber);
                UpdateJersey(JerseyModel);
            };

            frameJerseyColorNumberStroke.OnColorPicked = color =>
            {
                JerseyNumberStroke = color;
                Jersey.NumberStrokeColor = ColorToIntArray(JerseyNumberStroke);
                UpdateJersey(JerseyModel);
            };

            // Removes the team from the active roster by its ID and then calls Constructor.
            var reset = new TapGestureRecognizer();
            reset.Tapped += (sender, e) =>
            {
                League.ActiveRoster.DeleteTeam(Team.ID);
                Constructor();
            };
            lblReset.GestureRecognizers.Add(reset);

            var select = new TapGestureRecognizer();
            select.Tapped += (sender, e) =>
            {
                ImageClick();
            };
            stkImageSelector.GestureRecognizers.Add(select);

            // The jersey model cycles through 1..MAX_JERSEY_MODEL and wraps at both ends. Pressing
            // left at model 1 jumps to MAX_JERSEY_MODEL, and pressing right at the maximum returns
            // to 1.
            btnJerseyLeft.OnClick = () =>
            {
                JerseyModel--;
                if (JerseyModel < 1)
                {
                    JerseyModel = MAX_JERSEY_MODEL;
                }
                UpdateJersey(JerseyModel);
            };
            btnJerseyRight.OnClick = () =>
            {
                JerseyModel++;
                if (JerseyModel > MAX_JERSEY_MODEL)
                {
                    JerseyModel = 1;
                }
                UpdateJersey(JerseyModel);
            };
            btnAddRetired.OnClick = () =>
            {
                // The list is capped at 50 entries. Since fewer than 50 entries can occupy at most
                // 49 of the numbers 1..99, the picker below always has free numbers to offer.
                if (numbers.Count < 50)
                {
                    StackLayout stk = new StackLayout()
                    {
                        Orientation = StackOrientation.Vertical,
                        Padding = 20,
                        BackgroundColor = Controller.Theme.ItemColor
                    };

                    Label title = new Label()
                    {
                        FontAttributes = FontAttributes.Bold,
                        FontSize = 18,
                        Text = "New Retired Number",
                        TextColor = Controller.Theme.MainTextColor,
                    };

                    TextField tf = new TextField();
                    tf.Build("Name");

                    var available = new List<string>();
                    var availableInt = 0;
                    // Offers only numbers 1..99 that are not already retired and preselects the
                    // lowest free one. For example, if 1 and 2 are taken, the list starts at "3"
                    // and availableInt becomes 3.
                    for (var i = 1; i < 100; i++)
                    {
                        if (numbers.Count(x => x.Number == i) == 0)
                        {
                            available.Add(i.ToString());
                            if (availableInt == 0)
                            {
                                availableInt = i;
                            }
                        }
                    }

                    var dropDown = new DropDown()
                    {
                        ItemsSource = available,
                        Title = "Number",
                    };
                    dropDown.Build();
                    dropDown.SelectedItem = availableInt.ToString();

                    CustomButton btn = new CustomButton()
                    {
                        BackgroundColor = Controller.Theme.HLMRed,
                        TextColor = Color.White,
                        Text = "ADD",

                        OnClick = () =>
                        {
                            // An empty name shows an error and keeps the popup open so the user
                            // can correct it.
                            if (string.IsNullOrEmpty(tf.Text))
                            {
                                Controller.Notification("Enter a name", NotificationType.Error);
                                return;
                            }
                            PopupNavigation.Instance.PopAsync(true);

                            // Semicolons in the name become commas. The selected dropdown string
                            // is converted back to the int number before the entry is added and
                            // the list is redrawn.
                            RetiredNumber newNumber = new RetiredNumber(tf.Text.Replace(";", ","), -1, Convert.ToInt32(dropDown.SelectedItem));
                            numbers.Add(newNumber);
                            SetRetiredNumbers();
                        }
                    };
                    btn.Build();

                    stk.Children.Add(title);
                    stk.Children.Add(tf);
                    stk.Children.Add(dropDown);
                    stk.Children.Add(btn);

                    LANTALIO.Notifications.Alert alert = new LANTALIO.Notifications.Alert(stk);
                    alert.SetDismissable(true);
                    PopupNavigation.Instance.PushAsync(alert, true);
                }
                else
                {
                    Controller.Notification("You already have 50 retired numbers", NotificationType.Error);
                }
            };
        }

        /// <summary>
        /// Attaches the logo choice to an image in the selection popup. A path without any '/'
        /// resets to the generated team logo, with LogoId set to the team's own ID. Otherwise the
        /// id is read from the file name, so "logos/12.png" gives 12. Either branch closes the
        /// popup.
        /// </summary>
        private void InGameLogoSelection(CustomImage img, string path)
        {
            img.OnClick = () =>
            {
                if (path.Split('/').Length == 1)
                {
                    LogoPath = "";
                    teamLogo.Source = Controller.GetTeamLogo(Team, ImageSize.Medium, true);
                    Team.Logo = "";
                    Team.LogoId = Team.ID;
                }
                else
                {
                    teamLogo.Source = path;
                    Team.Logo = path;
                    Team.LogoId = Convert.ToInt32(path.Split('/').Last().Split('.').First());
                }

                PopupNavigation.Instance.PopAsync(true);
            };
        }

        public override void SetToolbar()
        {
            return;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Removes the staging file written by SelectImage every time the page leaves the
            // screen.
            if (System.IO.File.Exists(League.ActiveRoster.GetLogos() + "pending.png"))
            {
                System.IO.File.Delete(League.ActiveRoster.GetLogos() + "pending.png");
            }
        }

        /// <summary>
        /// This method is async void, so callers cannot await it. On iOS the picked photo is scaled
        /// down to at most 75 pixels on its longer side.
        /// </summary>
        private async void SelectImage()
        {
            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                await CrossMedia.Current.Initialize();
                var media = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                {
                    MaxWidthHeight = 75,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.MaxWidthHeight,
                });

                if (media != null)
                {
                    // The stream is buffered into memory and then written with FileMode.Create, so
                    // each new pick overwrites the same pending.png.
                    var stream = media.GetStream();
                    try
                    {
                        byte[] file;
                        using (var memoryStream = new System.IO.MemoryStream())
                        {
                            stream.CopyTo(memoryStream);
                            file = memoryStream.ToArray();
                        }

                        string path = League.ActiveRoster.GetLogos() + "pending.png";
                        using (var fileStream = new System.IO.FileStream(path, System.IO.FileMode.Create))
                        {
                            fileStream.Write(file, 0, file.Length);
                        }

                        // LogoPath now points at the staging file. The logo image is shown and the
                        // plus placeholder is hidden.
                        LogoPath = path;

                        teamLogo.IsVisible = true;
                        stkImagePlus.IsVisible = false;
                        teamLogo.Source = LogoPath;
                    }
                    catch (Exception)
                    {
                        await PopupNavigation.Instance.PushAsync(
                            new LANTALIO.Notifications.Notification("An error occured", NotificationType.Error));
                    }
                }
            }
            else if (Device.RuntimePlatform == "Android")
            {
                // The callback is registered before LoadImage is called so that the result can
                // reach OnAndrdoidImagePickerResult. The value 1000 is passed to LoadImage
                // unchanged.
                Controller.OnImagePickerResult = OnAndrdoidImagePickerResult;
                DependencyService.Get<LANTALIO.Control.IHLM>().LoadImage(1000);
            }
        }

        /// <summary>
        /// Applies a path returned by the Android picker the same way the iOS branch applies
        /// pending.png: it sets LogoPath, shows the logo and hides the placeholder.
        /// </summary>
        private void OnAndrdoidImagePickerResult(string path)
        {
            LogoPath = path;

            teamLogo.Source = LogoPath;
            teamLogo.IsVisible = true;
            stkImagePlus.IsVisible = false;
        }

        /// <summary>
        /// Sets the model and its label, then refreshes the name and number colors. A stroke is
        /// enabled only when its color's alpha is nonzero. A fully transparent stroke turns the
        /// flag off and leaves the previous stroke color in Jersey.
        /// </summary>
        private void UpdateJersey(int model)
        {
            JerseyModel = model;
            lblJersey.Text = "Model " + model.ToString();
            Jersey.Model = model;
            Jersey.NameColor = ColorToIntArray(JerseyColorName);
            Jersey.NumberColor = ColorToIntArray(JerseyColorNumber);

            bool stroke = JerseyNameStroke.A != 0;
            Jersey.HasNameStroke = stroke;
            if (stroke)
            {
                Jersey.NameStrokeColor = ColorToIntArray(JerseyNameStroke);
            }

            stroke = JerseyNumberStroke.A != 0;
            Jersey.HasNumberStroke = stroke;
            if (stroke)
            {
                Jersey.NumberStrokeColor = ColorToIntArray(JerseyNumberStroke);
            }

            // Builds the preview with the sample name "HLM" and number 21. It replaces whatever
            // preview was shown before and then redraws the retired numbers.
            JerseyItem preview = new JerseyItem(Jersey, "HLM", 21);

            stkJerseyHolder.Children.Clear();
            stkJerseyHolder.Children.Add(preview);

            SetRetiredNumbers();
        }

        /// <summary>
        /// Color channels run from 0 to 1 and are scaled to 0..255 and truncated, so 0.5 becomes
        /// 127. Alpha is not included in the array.
        /// </summary>
        private int[] ColorToIntArray(Color c)
        {
            return new int[] { (int)(c.R * 255), (int)(c.G * 255), (int)(c.B * 255) };
        }
    }
}
