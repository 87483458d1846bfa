/*
 * Builds the player editor menu page. The constructor loads the markup, calls Render, and then
 * fills the layout with five cards for creating, editing, renaming, adding faces to and trading
 * players. Each card gets one action that opens the matching page when Controller.App.Pro is set,
 * and otherwise shows a ProNotification popup. That action is bound both to touch, through
 * LayoutFactory.SetPress, and to controller input, through a GenericGameController placed in its
 * own row of GameControllerArray. The first card is made active at the end. The remaining
 * overrides set the title and background colors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using LANTALIO.Control;
using LANTALIO.Lists;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;

namespace LANTALIO.View {
	public partial class PlayerEditor : HLMPage
	{
        public PlayerEditor() : base(false) {
			InitializeComponent();
			Render();
			Constructor();
		}

		private void Constructor(){

			// The layout is cleared first, so any children from the markup are replaced rather
			// than followed by the cards.
			layout.Children.Clear();
			Controller.App.SetContentWidth(layout);
			// Caps the menu width at 600. For example, a width of 800 from Controller.GetWidth
			// gives 600, while 400 stays 400.
			layout.WidthRequest = Math.Min(600, Controller.GetWidth());

			// menus and menusDesc are parallel arrays: entry i of each labels the same card. The
			// loop index also selects the action below, so all three must be changed together to
			// keep titles, descriptions and destinations aligned.
			string[] menus = null;
			string[] menusDesc = null;
			menus = new string[]{
				"CREATE", 
				"EDIT",
				"NAME EDITOR",
				"FACE EDITOR",
				"TRADE" 
			};

			menusDesc = new string[] {
				"Create your own player",
				"Edit existing players",
				"Quickly rename players",
				"Quickly add player faces",
				"Trade players"
			};

			for(int i=0;i<menus.Length;i++){
				Frame frame = new Frame ();
				frame.HasShadow = false;
				frame.Padding = 0;
				frame.Margin = 0;
				frame.CornerRadius = 5;
				frame.BorderColor = Controller.Theme.SeparatorColor;
				frame.BackgroundColor = Controller.Theme.ItemColor;

				StackLayout layoutRow = new StackLayout ();
				layoutRow.Orientation = StackOrientation.Vertical;
				layoutRow.Padding = new Thickness (0, 12);
				layoutRow.Spacing = 8;

				Label lbl = new Label ();
				lbl.FontSize = Controller.Theme.VeryBigTextSize;
				lbl.HorizontalOptions = LayoutOptions.CenterAndExpand;
				lbl.TextColor = Controller.Theme.MainTextColor;
				lbl.FontAttributes = FontAttributes.Bold;
				lbl.Text = menus[i];

				StackLayout stkSeparator = new StackLayout ();
				stkSeparator.HeightRequest = 5;
				stkSeparator.WidthRequest = 30;
				stkSeparator.HorizontalOptions = LayoutOptions.Center;
				stkSeparator.BackgroundColor = Controller.Theme.HLMRed;

				Label desc = new Label ();
				desc.FontSize = Controller.Theme.SmallTextSize;
                desc.TextColor = Controller.Theme.LightTextColor;
				desc.HorizontalOptions = LayoutOptions.CenterAndExpand;
				desc.Text = menusDesc[i];

				layoutRow.Children.Add (lbl);
				layoutRow.Children.Add (stkSeparator);
				layoutRow.Children.Add (desc);

				frame.Content = layoutRow;

                layout.Children.Add(frame);

				// Index i picks the destination. Every branch checks Pro when the action runs, not
				// when the card is built, so a change to Pro takes effect on the next press.
				Action action = null;
				if (i == 0) {
					action = new Action (() => {
						if (Controller.App.Pro) {
							Controller.Push (new LANTALIO.Lists.CreatePlayerList (), true);
						} else {
							PopupNavigation.Instance.PushAsync (new ProNotification (null));
						}
					});
				} else if (i == 1) {
					action = new Action (() => {
						if (Controller.App.Pro) {
							Controller.Push (new LANTALIO.Lists.EditPlayerList (false), true);
						} else {
							PopupNavigation.Instance.PushAsync (new ProNotification (null));
						}
					});
				} else if (i == 2) {
					action = new Action (() => {
						if (Controller.App.Pro) {
							Controller.Push (new View.NameEditor (false), true);
						} else {
							PopupNavigation.Instance.PushAsync (new ProNotification (null));
						}
					});
				} else if (i == 3) {
					action = new Action (() => {
						if (Controller.App.Pro) {
							Controller.Push (new View.FaceEditor (false), true);
						} else {
							PopupNavigation.Instance.PushAsync (new ProNotification (null));
						}
					});
				} else if (i == 4) {
					action = new Action (() => {
						if (Controller.App.Pro) {
							Controller.Push (new LANTALIO.View.Trade (true), true);
						} else {
							PopupNavigation.Instance.PushAsync (new ProNotification (null));
						}
					});
				}

                LayoutFactory.SetPress(frame, action);

                // The first two delegates swap the border color to show controller focus, and the
                // third runs the same action as a tap. The fourth is empty. Because frame is
                // declared inside the loop, each closure changes its own card.
                var gameController = new GenericGameController (() => {
					frame.BorderColor = Theme.MainTextColor;
				}, () => {
					frame.BorderColor = Theme.SeparatorColor;
				}, action, () => {
				});

				// Each card is added as its own single-element row, in the same order as the menus
				// array.
				GameControllerArray.AddRow (new List<LANTALIO.Control.IGameController> () { gameController });
			}
			// Makes row 0, column 0 active, which is the CREATE card. This runs once all five rows
			// have been added.
			GameControllerArray.SetActive (0, 0);
		}

		public override void SetColors()
		{
            // The scroll view sv gets the same content color as the layout it holds.
            layout.BackgroundColor = Theme.ContentColor;
			sv.BackgroundColor = Theme.ContentColor;
		}

        public override void SetText()
		{
			Title = "Player Editor";
			Controller.SetTitle(Title);
		}

		/// <summary>
		/// These overrides are left empty, since the constructor builds everything this page shows.
		/// </summary>
		public override void SetImages()
		{
		}

		public override void SetGestures()
		{
		}

		public override void SetToolbar()
		{
		}
	}

}
