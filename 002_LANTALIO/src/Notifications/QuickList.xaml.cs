using System;
using System.Collections.Generic;
using LANTALIO.Control;
using LANTALIO.Renderer;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Notifications
{
    /// <summary>
    /// Popup list to pick from: a coloured header and a DataListView. The list's Press handler
    /// does the picking and closes the popup.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuickList : PopupPage, IGameControllerArray
    {
        public GameControllerArray GameControllerArray { get; set; }

        /// <summary>
        /// Runs whenever the popup closes, picked or not; callers clear it before closing after a
        /// pick.
        /// </summary>
        public Action OnDisappearingAction { get; set; }

        public QuickList()
        {
            InitializeComponent();

            GameControllerArray = new GameControllerArray();

            frame.WidthRequest = Math.Min(600, Convert.ToInt32(Controller.GetWidth() * Controller.GetNotificationRatio()));
            frame.BackgroundColor = Controller.Theme.ItemColor;
            listContainer.HeightRequest = Controller.App.GetHeight() * 0.6;
            lblHeader.FontSize = Controller.Theme.VeryBigTextSize;
        }

        public void SetHeader(Color background, string text)
        {
            header.BackgroundColor = background;
            lblHeader.TextColor = Controller.GetTextColor(background);
            lblHeader.Text = text;
        }

        public void SetDataListView(DataListView listView)
        {
            listContainer.Children.Clear();
            listContainer.Children.Add(listView);

            GameControllerArray.ScrollView = listView.ScrollView;
            GameControllerArray.AddListview(listView, true);
        }

        public void SetDismissable(bool dismissable)
        {
            CloseWhenBackgroundIsClicked = dismissable;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            OnDisappearingAction?.Invoke();
        }

        public void ButtonA()
        {
            GameControllerArray.Get()?.GCButtonA();
        }

        public void ButtonX()
        {
        }

        public void LeftJoyStick(float x, float y)
        {
        }

        /// <summary>
        /// Pad codes: 0 left, 1 up, 2 right, 3 down; any other value is ignored.
        /// </summary>
        public void Pad(int position)
        {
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
