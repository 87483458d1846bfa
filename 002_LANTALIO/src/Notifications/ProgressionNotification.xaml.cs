/*
 * Shows a popup listing progression rows, with More and Dismiss buttons reachable by touch or by
 * game-controller input. The constructor themes the frame, list and buttons, then builds a two-row
 * navigation grid of the buttons and focuses More. Pad moves focus through that grid and ButtonA
 * activates the focused button.
 */
using System;
using System.Collections.Generic;
using LANTALIO.Control;
using LANTALIO.Renderer;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgressionNotification : PopupPage, IGameControllerArray
    {
        public GameControllerArray GameControllerArray { get; set; }

        public ProgressionNotification(List<string[]> items)
        {
            InitializeComponent();

            // Each row is copied into a new array one slot longer whose last slot holds the
            // theme's main text color as a hex string; a two-element row becomes three, and the
            // input arrays stay unchanged.
            List<string[]> myItems = new List<string[]>();

            foreach (string[] a in items)
            {
                string[] b = new string[a.Length + 1];

                for (int j = 0; j < a.Length; j++)
                {
                    b[j] = a[j];
                }

                b[a.Length] = Controller.GetHexString(Controller.Theme.MainTextColor);

                myItems.Add(b);
            }

            // Width is the screen width times the notification ratio, capped at 450; width 1000
            // and ratio 0.8 give 800, which becomes 450.
            frame.WidthRequest = Math.Min(450, Convert.ToInt32((Controller.GetWidth() * Controller.GetNotificationRatio())));

            More.BackgroundColor = Controller.GetPrimaryColor(Hockey_Legacy_2.Model.League.UserTeam);
            More.TextColor = Controller.GetTextColor(More.BackgroundColor);

            // With a transparent background, Dismiss takes its text color from the user team's
            // primary color contrasted against the item color.
            Dismiss.BackgroundColor = Color.Transparent;
            Dismiss.TextColor =
                Controller.PrimaryColorFromBackground(Hockey_Legacy_2.Model.League.UserTeam, Controller.Theme.ItemColor);

            listview.ItemsSource = myItems;
            listview.ItemTapped += Listview_ItemTapped;

            listview.BackgroundColor = Controller.Theme.ItemColor;
            frame.BackgroundColor = Controller.Theme.ItemColor;

            Title.TextColor = Controller.Theme.MainTextColor;

            GameControllerArray = new GameControllerArray();

            // Row 0 holds More then Dismiss, row 1 only Dismiss.
            GameControllerArray.AddRow(new List<IGameController>()
            {
                More,
                Dismiss
            });

            GameControllerArray.AddRow(new List<IGameController>()
            {
                Dismiss
            });

            GameControllerArray.SetActive(0, 0);
        }

        void Listview_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            // Clearing the selection keeps a tapped row from staying selected.
            if (sender is ListView listView)
                listView.SelectedItem = null;
        }

        public CustomButton GetDismiss()
        {
            return Dismiss;
        }

        public CustomButton GetMore()
        {
            return More;
        }

        public void ButtonA()
        {
            // Acts on whichever button has focus.
            GameControllerArray.Get().GCButtonA();
        }

        public void ButtonX()
        {
        }

        public void LeftJoyStick(float x, float y)
        {
        }

        public void Pad(int position)
        {
            // Positions 0 to 3 map to left, up, right and down; other values do nothing.
            switch (position)
            {
                case 0:
                    GameControllerArray.Left();
                    break;
                case 1:
                    GameControllerArray.Up();
                    break;
                case 2:
                    GameControllerArray.Right();
                    break;
                case 3:
                    GameControllerArray.Down();
                    break;
            }
        }
    }
}
