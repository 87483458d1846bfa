/*
 * Lets the user pick a group of players (free agents, prospects or one city's team) and attach,
 * replace or remove a face image for each player. The constructor fills the picker, selects a
 * starting team and calls Build, which draws one row per player. Tapping a row's image area either
 * starts image selection at once, when no face exists, or opens an Edit/Delete/Cancel popup.
 * SelectImage stores the target image, placeholder and player in the Last* properties. On iOS it
 * handles the picked photo inline, while on Android the result arrives later through a callback
 * that reads those properties. Both paths write the image as the player's ID plus ".png" in the
 * faces folder and update FacePath, and the namepack is saved when the page disappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FFImageLoading.Forms;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FaceEditor : HLMPage
    {
        /// <summary>
        /// LastImage, LastPlus and LastPlayer hold the row targeted by the most recent SelectImage
        /// call, so the Android callback knows which controls and player to update. They stay null
        /// until the first selection.
        /// </summary>
        private CachedImage LastImage { get; set; } = null;
        private StackLayout LastPlus { get; set; } = null;
        private Player LastPlayer { get; set; } = null;
        /// <summary>
        /// Besides real team IDs, Build treats 100 as the free-agent list and 150 as the prospect
        /// list.
        /// </summary>
        private int TeamId { get; set; }

        public FaceEditor(bool isFromGame = false) : base(false)
        {
            InitializeComponent();

            Render();

            // Picker order matters: index 0 is "Free Agent" and index 1 is "Prospects", followed
            // by cities sorted by name. Picker_Unfocused maps index 0 to 100 and any other
            // unmatched entry to 150.
            List<string> list = new List<string>();
            list.Add("Free Agent");
            list.Add("Prospects");

            foreach (Team team in League.TeamList.OrderBy(x => x.CityName))
            {
                list.Add(team.CityName);
            }

            picker.ItemsSource = list;
            // First() throws if League.TeamList is empty, so at least one team is required here.
            Team tm = League.TeamList.OrderBy(x => x.CityName).First();
            if (isFromGame)
            {
                SetTeam(UserTeam.ID, UserTeam.CityName);
            }
            else
            {
                SetTeam(tm.ID, tm.CityName);
            }
           

            // Build must come after SetTeam because it reads TeamId to choose the player list.
            Build();
        }

        void SetGameController()
        {
            // Resets the controller's navigation rows so that only the team button is the active
            // target.
            GameControllerArray.ClearRows();
            GameControllerArray.SetActive(btnTeam);
        }

        void SetTeam(int id, string name)
        {
            TeamId = id;
            btnTeam.Text = name;
        }

        /// <summary>
        /// Rebuilds stkFace from scratch for the current TeamId. Every row owns its own image,
        /// placeholder and tap handler, all captured per player by the closures below.
        /// </summary>
        void Build()
        {
            stkFace.Children.Clear();
            League.GetTeam(TeamId);

            List<Player> list = null;
            // For example, TeamId 100 lists free agents, 150 lists custom-generated rookies cast
            // to Player, and 12 lists custom players whose TeamID is 12.
            if (TeamId == 100)
            {
               list = League.GetFreeAgents();
            }
            else if (TeamId == 150)
            {
                list = League.GetCustomGeneratedRookieList().OrderBy(x => x.LastName).ToList().ConvertAll(x => (Player)x);
            }
            else
            {
                list = League.GetCustomPlayerList().Where(x => x.TeamID == TeamId).ToList();
            }


            foreach (Player p in list.OrderBy(x => x.LastName))
            {
                StackLayout layout = new StackLayout()
                {
                    BackgroundColor = Controller.Theme.ItemColor,
                    Padding = 10,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                };
                Label lblPlayer = new Label()
                {
                    Text = p.FullName + " (" + p.ID.ToString() + ")",
                    TextColor = Controller.Theme.MainTextColor,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                StackLayout imgLayout = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                // does file exist?
                bool hasFile = ((p.FacePath != "") && (System.IO.File.Exists(League.ActiveRoster.GetFace(p.ID, false))));

                StackLayout imgStackPlus = new StackLayout()
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    BackgroundColor = Theme.DrawerSelectedColor,
                    VerticalOptions = LayoutOptions.Center,
                };
                Label plus = new Label()
                {
                    Text = "+",
                    TextColor = Controller.Theme.LightTextColor,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontSize = 30,
                    FontAttributes = FontAttributes.Bold
                };



                // The image and the placeholder share imgLayout, and the IsVisible assignments
                // below keep exactly one of them visible.
                CachedImage img = new CachedImage()
                {
                    CacheType = FFImageLoading.Cache.CacheType.Disk,
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center,
                    Source = League.ActiveRoster.GetFace(p.ID, false),
                };
                imgStackPlus.Children.Add(plus);
                imgLayout.Children.Add(imgStackPlus);
                imgLayout.Children.Add(img);

                img.IsVisible = hasFile;
                imgStackPlus.IsVisible = !hasFile;

                StackLayout rightLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.End
                };

                CustomButton btnEdit = new CustomButton()
                {
                    BackgroundColor = Controller.Theme.HLMRed,
                    TextColor = Color.White,
                    Text = "FULL EDIT",
                    VerticalOptions = LayoutOptions.Center,
                    OnClick = () =>
                    {
                        
                        // Build is passed to CreatePlayer as a delegate alongside the player.
                        Controller.Push(new CreatePlayer(p, Build, false), false);
                    }
                };
                rightLayout.Children.Add(btnEdit);

                layout.Children.Add(imgLayout);
                layout.Children.Add(lblPlayer);
                layout.Children.Add(rightLayout);

                stkFace.Children.Add(layout);

                // The recognizer sits on imgLayout, so taps on either the image or the "+"
                // placeholder reach it.
                TapGestureRecognizer gr = new TapGestureRecognizer();
                gr.Tapped += async (sender, e) =>
                {

                    // Delete clears FacePath and swaps the row back to the placeholder before
                    // touching disk. It then deletes the file only if PCLStorage finds it, and
                    // finally closes the alert popup.
                    System.Action btnDelete = async () =>
                    {
                        // The path is read with the same call used to build the row, before
                        // FacePath is cleared.
                        string file = League.ActiveRoster.GetFace(p.ID, false);
                        p.FacePath = "";
                        img.IsVisible = false;
                        imgStackPlus.IsVisible = true;
                        img.Source = "";

                        var f = await PCLStorage.FileSystem.Current.GetFileFromPathAsync(file);
                        if (f != null)
                        {
                            await f.DeleteAsync();
                        }


                        await PopupNavigation.Instance.PopAsync();
                    };

                    // The alert is popped before selection starts, so the picker does not open on
                    // top of it.
                    System.Action btnEditFace = async () =>
                    {
                        await PopupNavigation.Instance.PopAsync();

                        SelectImage(p, img, imgStackPlus);
                    };

                    // Button order fixes the indexes used below: 0 is EDIT, 1 is DELETE and 2 is
                    // CANCEL.
                    List<CustomButton> btns = LayoutFactory.GetButtons(new List<string>()
                    {
                        "EDIT", "DELETE", "CANCEL"
                    }, new List<bool> { false, false, true });

                    btns[0].OnClick = btnEditFace;
                    btns[1].OnClick = btnDelete;
                    btns[2].OnClick = async () =>
                    {
                        await PopupNavigation.Instance.PopAsync();
                    };

                    // A visible placeholder means there is no face, so selection starts directly
                    // with no menu. The scroll offset is recorded first and reapplied afterwards
                    // without animation.
                    if (imgStackPlus.IsVisible)
                    {
                        double sx = svFace.ScrollX;
                        double sy = svFace.ScrollY;

                        SelectImage(p, img, imgStackPlus);

                        await svFace.ScrollToAsync(sx, sy, false);
                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync(new Notifications.Alert(null, "Face", "What would you like to do?", btns, true, true), true);
                    }
                };

                imgLayout.GestureRecognizers.Add(gr);

            }
        }

        public override void SetColors()
        {
            btnTeam.BackgroundColor = Controller.Theme.HLMRed;
            btnTeam.TextColor = Color.White;

            xLayout.BackgroundColor = Theme.ContentColor;
        }

        void SetTitle()
        {
            Title = "Face Editor";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {

        }

        public override void SetGestures()
        {
           
            btnTeam.OnClick = BtnCreate_Clicked;

            picker.Unfocused += Picker_Unfocused;

        }

        void BtnCreate_Clicked()
        {
            // Team selector
            picker.Focus();
        }

        /// <summary>
        /// Acts only when an item is selected. A waiting popup covers the rebuild and is popped
        /// once Build returns.
        /// </summary>
        async void Picker_Unfocused(object sender, FocusEventArgs e)
        {
            if (picker.SelectedItem != null)
            {
                // push spinner
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new LANTALIO.Notifications.WaitingNotification(""), true);

                // A city name resolves to that team. "Free Agent" and "Prospects" find no team and
                // fall to the else branch, where index 0 maps to 100 and index 1 maps to 150.
                Team t = League.TeamList.FirstOrDefault(x => x.CityName == picker.SelectedItem.ToString());

                if (t != null)
                {
                    SetTeam(t.ID, t.CityName);
                }
                else
                {
                    SetTeam(picker.SelectedIndex == 0 ? 100 : 150, picker.SelectedItem.ToString());
                }




                Build();



                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            }
        }

        public override void SetToolbar()
        {

        }

        public override void SetText()
        {
            SetTitle();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
          
        }

        /// <summary>
        /// Saving the namepack here persists the FacePath values changed by selection and deletion
        /// on this page.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            League.ActiveRoster.SaveNamepack();
        }

        /// <summary>
        /// The targets are stored before the platform branch because the Android result is handled
        /// in a separate callback that has no parameters for them.
        /// </summary>
        private async void SelectImage(Player player, CachedImage img, StackLayout plus)
        {
            LastImage = img;
            LastPlus = plus;
            LastPlayer = player;

            if (Device.RuntimePlatform == Device.iOS)
            {
                Byte[] imgArray;
                System.IO.Stream stream = null;
                await CrossMedia.Current.Initialize();
                // The picked photo is scaled so its larger side is at most 150 pixels.
                MediaFile file = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                {
                    MaxWidthHeight = 150,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Custom 
                });

                // A null file means nothing was picked, so the row is left unchanged.
                if (file != null)
                {
                    stream = file.GetStream();
                    try
                    {
                        // The whole picked stream is buffered into a byte array before the
                        // destination file is touched.
                        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                        {
                            stream.CopyTo(memoryStream);
                            imgArray = memoryStream.ToArray();
                        }

                        // The file name is the player ID plus ".png" in the faces folder, for
                        // example player 42 gives the faces folder followed by "42.png". The old
                        // file is deleted first because FileMode.OpenOrCreate does not truncate,
                        // and a longer previous image would otherwise leave trailing bytes.
                        string path = League.ActiveRoster.GetFaces() + LastPlayer.ID.ToString() + ".png";
                        if (System.IO.File.Exists(path))
                        {
                            System.IO.File.Delete(path);
                        }
                        using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate))
                        {
                            fs.Write(imgArray, 0, imgArray.Length);
                        }

                        // The image is shown and the placeholder hidden only after the write
                        // succeeds.
                        img.IsVisible = true;
                        plus.IsVisible = false;
                        img.Source = path;
                        LastPlayer.FacePath = League.ActiveRoster.GetFace(player.ID, true);
                        
                    }
                    catch (Exception ex)
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Notifications.Notification("An error occured", NotificationType.Error), true);
                    }
                }

                
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                // On Android the result is not returned here. The callback is registered on
                // Controller, and the platform service then delivers the picked file path to
                // OnAndrdoidImagePickerResult.
                Controller.OnImagePickerResult = OnAndrdoidImagePickerResult;
                Xamarin.Forms.DependencyService.Get<IHLM>().LoadImage(2000);
            }
        }

        /// <summary>
        /// Moves the picked file into the faces folder as the player ID plus ".png". The existing
        /// file is deleted first because the two-argument File.Move throws when the destination
        /// exists.
        /// </summary>
        private void OnAndrdoidImagePickerResult(string path)
        {
            string filePath = League.ActiveRoster.GetFaces() + LastPlayer.ID.ToString() + ".png";
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
            System.IO.File.Move(path, filePath);

            // Setting Source to null first forces the image to reload, since the new path can
            // equal the previous one.
            LastImage.Source = null;
            LastImage.Source = filePath;

            LastImage.IsVisible = true;
            LastPlus.IsVisible = false;

            LastPlayer.FacePath = League.ActiveRoster.GetFace(LastPlayer.ID, true);
        }
    }
}
