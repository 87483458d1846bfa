/*
 * Builds the main menu's tappable tiles and routes game-controller input through them. SetMenuItem
 * creates each tile and appends a matching controller row to whichever GameControllerArray is
 * current, so tiles and rows share one order. OnSizeAllocated swaps between the horizontal and
 * vertical arrays and grids as the page's shape changes. The Button, stick and pad handlers then
 * act on the selected row. The page also checks the store for a newer version and runs one-shot
 * actions when it appears.
 */
using Firebase.Storage;
using LANTALIO.Control;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using Hockey_Legacy_2.Model;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Text.RegularExpressions;
using Plugin.LatestVersion;
using Alert = LANTALIO.Notifications.Alert;

namespace LANTALIO.View
{
    public partial class MainMenu : ContentPage, IGameControllerArray
    {
        /// <summary>
        /// Each call appends one controller row, so tiles must be created in the order they should
        /// be navigated, while the intended array is current.
        /// </summary>
        public Frame SetMenuItem(string title, string description, Action action, string bannerText = "")
        {
            StackLayout banner = new StackLayout
            {
                Padding = 5,
                BackgroundColor = Controller.Theme.HLMRed,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.End,
                Children =
                {
                    new Label
                    {
                        FontSize=18,
                        FontAttributes = FontAttributes.Bold,
                        Text = bannerText,
                        TextColor = Color.White
                    }
                }
            };
            Frame frame = new Frame
            {
                HasShadow = false,
                CornerRadius = 0,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 10,
                Margin = 0
            };
            StackLayout content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            TapGestureRecognizer tap = new TapGestureRecognizer();
            // A tap and the controller's confirm callbacks run the same action, so touch and
            // gamepad behave alike.
            tap.Tapped += (s, e) =>
            {
                action?.Invoke();
            };
            Label titleLabel = new Label
            {
                FontSize = Device.Idiom == TargetIdiom.Phone ? 25 : 30,
                TextColor = Color.White,
                Text = title,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };
            StackLayout divider = new StackLayout
            {
                HeightRequest = Device.Idiom == TargetIdiom.Phone ? 6 : 8,
                WidthRequest = 50,
                BackgroundColor = Color.FromHex("#c53a3a"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End
            };
            Label desc = new Label
            {
                FontSize = Device.Idiom == TargetIdiom.Phone ? 11 : 13,
                TextColor = Color.White,
                Text = description,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Start
            };
            frame.GestureRecognizers.Add(tap);
            frame.Content = content;

            // The banner is added only for a non-empty bannerText, and it is added before the
            // title so it sits above it.
            if (bannerText != "")
                content.Children.Add(banner);

            content.Children.Add(titleLabel);
            content.Children.Add(divider);
            content.Children.Add(desc);

            // The first two callbacks switch the border between white and transparent to mark the
            // tile; the last two run the tile's action.
            GenericGameController controller = new GenericGameController
                (
                    () => { frame.BorderColor = Color.White; },
                    () => { frame.BorderColor = Color.Transparent; },
                    () => { action?.Invoke(); },
                    () => { action?.Invoke(); }
                );
            GameControllerArray.AddRow(new List<IGameController> { controller });
            return frame;
        }

        /// <summary>
        /// Adds a single tile directly to the row, where it takes the full width.
        /// </summary>
        private void AddDouble(StackLayout row, Frame frame)
        {
            row.Children.Add(frame);
        }

        /// <summary>
        /// Places two tiles side by side with a 10-unit black strip between them, added to the row
        /// as one child.
        /// </summary>
        private void AddSingles(StackLayout row, Frame frameOne, Frame frameTwo)
        {
            StackLayout singleBox = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            StackLayout divider = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Black,
                WidthRequest = 10
            };
            singleBox.Children.Add(frameOne);
            singleBox.Children.Add(divider);
            singleBox.Children.Add(frameTwo);
            row.Children.Add(singleBox);
        }

        public async Task CheckNewVersion()
        {
            try {
				// Letters and spaces are stripped, and each dotted part is weighted by 10^(6-2i),
				// so "1.2.3" becomes 1*1000000 + 2*10000 + 3*100 = 1020300.
				string[] currentversion = Regex.Replace(CrossLatestVersion.Current.InstalledVersionNumber, "[A-Za-z ]", "").Split('.');
				int last = 0;
				for (int i = 0; i < currentversion.Length; i++)
					last += Convert.ToInt32(currentversion[i]) * Convert.ToInt32(Math.Pow(10, 6 - (i * 2)));

				// The store version is reduced the same way, so the two numbers can be compared
				// directly.
				string[] newVersion = Regex.Replace(await CrossLatestVersion.Current.GetLatestVersionNumber(), "[A-Za-z ]", "").Split('.');
				int newest = 0;
				for (int i = 0; i < newVersion.Length; i++)
					newest += Convert.ToInt32(newVersion[i]) * Convert.ToInt32(Math.Pow(10, 6 - (i * 2)));

				// The prompt appears only when the store number is strictly greater; equal or
				// older versions show nothing.
				if (last < newest)
				{
					List<CustomButton> buttons = LayoutFactory.GetButtons(new List<string> { "UPDATE", "LATER" }, new List<bool> { false, true });

					// UPDATE closes the alert before opening the store page; LATER only closes it.
					buttons[0].OnClick += async () => {
						PopupNavigation.Instance.PopAsync();
						await CrossLatestVersion.Current.OpenAppInStore();
					};

					buttons[1].OnClick += () => {
						PopupNavigation.Instance.PopAsync();
					};

					PopupNavigation.Instance.PushAsync(new Alert(null, "NEW UPDATE", "There's a new update available", buttons, true, false));
				}
			}
            catch(Exception e) { 
			}
        }

        private void NewUpdateButton_Clicked(object sender, EventArgs e)
        {
            // A failure to open the store is ignored.
            try { CrossLatestVersion.Current.OpenAppInStore(); }
            catch (Exception exception) { }
        }

        private void HideRosterBanner()
        {
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Only a strictly wider size counts as landscape; a square size takes the vertical
            // branch.
            if (width > height)
            {
                // Input switches to the array that belongs to the visible layout, so navigation
                // follows the tiles on screen.
                GameControllerArray = HorizontalGameControllerArray;
                gridHorizontal.IsVisible = true;
                gridVertical.IsVisible = false;
                // Exactly one of the four phone and tablet grids stays visible after either
                // branch.
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    gridHorizontalPhone.IsVisible = true;
                    gridHorizontalTablet.IsVisible = false;
                }
                else
                {
                    gridHorizontalTablet.IsVisible = true;
                    gridHorizontalPhone.IsVisible = false;
                }
            }
            else
            {
                GameControllerArray = VerticalGameControllerArray;
                gridHorizontal.IsVisible = false;
                gridVertical.IsVisible = true;
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    gridVerticalTablet.IsVisible = false;
                    gridVerticalPhone.IsVisible = true;
                }
                else
                {
                    gridVerticalPhone.IsVisible = false;
                    gridVerticalTablet.IsVisible = true;
                }
            }
        }

        public void ButtonA()
        {
            // Forwards the press to the controller selected in the current array, which for a tile
            // runs its action.
            GameControllerArray.Get().GCButtonA();
        }

        public void ButtonX()
        {
        }

        public void LeftJoyStick(float x, float y)
        {
            // Only the vertical axis scrolls the menu; x is ignored.
            LayoutFactory.ScrollViewScroll(sv, svstk, y);
        }

        public void Pad(int position)
        {
            // Positions 0 and 1 both move the selection up, and positions 2 and 3 both move it
            // down; any other value does nothing.
            if (position == 0)
                GameControllerArray.Up();
            else if (position == 1)
                GameControllerArray.Up();
            else if (position == 2)
                GameControllerArray.Down();
            else if (position == 3)
                GameControllerArray.Down();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The action is cleared after it runs, so it fires on one appearance only.
            if (OnAppearingAction != null)
            {
                OnAppearingAction.Invoke();
                OnAppearingAction = null;
            }

            // The Appeared flag limits the privacy callback to this page's first appearance.
            if (!Appeared)
            {
                Controller.OnPrivacyAsk?.Invoke();
                Appeared = true;
            }
        }
    }
}
