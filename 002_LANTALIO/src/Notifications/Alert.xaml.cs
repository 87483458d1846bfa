using System;
using System.Collections.Generic;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Notifications
{
    /// <summary>
    /// Generic dialog: a title, a message and a column of buttons, or a layout handed in whole.
    /// The buttons' own OnClick decides what happens, including closing the popup.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Alert : PopupPage, IGameControllerArray
    {
        public GameControllerArray GameControllerArray { get; set; }

        /// <summary>
        /// Empty dialog, filled afterwards with SetMainContent; the caller fills GameControllerArray.
        /// </summary>
        public Alert()
        {
            InitializeComponent();
            GameControllerArray = new GameControllerArray();
            SetFrame();
        }

        /// <summary>
        /// The layout replaces the title, message and buttons. Every selectable control found in it
        /// becomes a row for the game controller, in layout order.
        /// </summary>
        public Alert(StackLayout content) : this()
        {
            SetMainContent(content);

            AddRows(content);
            if (GameControllerArray.RowCount() > 0)
            {
                GameControllerArray.SetActive(0, 0);
            }
        }

        public Alert(Team team, string title, string message, List<CustomButton> buttons) : this(team, title, message, buttons, true, true)
        {
        }

        /// <summary>
        /// team gives the logo on top (none when null). fade dims the page behind; isClosable lets a
        /// tap on the background close it. A dialog without buttons can always be closed that way,
        /// since nothing else could close it.
        /// </summary>
        public Alert(Team team, string title, string message, List<CustomButton> buttons, bool fade, bool isClosable) : this()
        {
            if (team != null)
            {
                img.Source = (ImageSource)Controller.GetTeamLogo(team, ImageSize.Medium);
                imgBackground.IsVisible = true;
            }

            lblTitle.Text = title;
            lblTitle.IsVisible = !string.IsNullOrEmpty(title);
            lblMessage.Text = message;
            lblMessage.IsVisible = !string.IsNullOrEmpty(message);

            if (!fade)
            {
                BackgroundColor = Color.Transparent;
            }

            if (buttons != null)
            {
                foreach (var button in buttons)
                {
                    btnLayout.Children.Add(button);
                    GameControllerArray.AddRow(new List<IGameController>() { button });
                }
            }

            // Focus starts on the first button, so ButtonA without pad input presses it.
            if (buttons != null && buttons.Count > 0)
            {
                GameControllerArray.SetActive(buttons[0]);
            }

            SetDismissable(isClosable || buttons == null || buttons.Count == 0);
        }

        /// <summary>
        /// Width follows the screen like the other popups, capped at 450.
        /// </summary>
        private void SetFrame()
        {
            frame.WidthRequest = Math.Min(450, Convert.ToInt32(Controller.GetWidth() * Controller.GetNotificationRatio()));
            frame.BackgroundColor = Controller.Theme.ItemColor;
            lblTitle.TextColor = Controller.Theme.MainTextColor;
            lblMessage.TextColor = Controller.Theme.MainTextColor;
            lblTitle.FontSize = Controller.Theme.VeryBigTextSize;
            lblMessage.FontSize = Controller.Theme.BigTextSize;
        }

        /// <summary>
        /// Replaces everything in the dialog with the given layout; it keeps its own padding and
        /// colours.
        /// </summary>
        public void SetMainContent(StackLayout content)
        {
            layout.Padding = 0;
            layout.Children.Clear();
            layout.Children.Add(content);
        }

        /// <summary>
        /// A horizontal layout holding selectable controls gives one row; otherwise each selectable
        /// control is a row of its own.
        /// </summary>
        private void AddRows(Layout<Xamarin.Forms.View> parent)
        {
            var row = new List<IGameController>();
            foreach (var child in parent.Children)
            {
                if (child is IGameController gc)
                {
                    if (parent is StackLayout stk && stk.Orientation == StackOrientation.Horizontal)
                    {
                        row.Add(gc);
                    }
                    else
                    {
                        GameControllerArray.AddRow(new List<IGameController>() { gc });
                    }
                }
                else if (child is Layout<Xamarin.Forms.View> l)
                {
                    AddRows(l);
                }
                else if (child is ScrollView sv && sv.Content is Layout<Xamarin.Forms.View> svl)
                {
                    GameControllerArray.ScrollView = sv;
                    AddRows(svl);
                }
            }

            if (row.Count > 0)
            {
                GameControllerArray.AddRow(row);
            }
        }

        public void SetBackgroundImage(string source)
        {
            img.Source = source;
            imgBackground.IsVisible = true;
        }

        public void SetBackgroundImageColor(Color color)
        {
            imgBackground.BackgroundColor = color;
            imgBackground.IsVisible = true;
        }

        public void SetDismissable()
        {
            SetDismissable(true);
        }

        public void SetDismissable(bool dismissable)
        {
            CloseWhenBackgroundIsClicked = dismissable;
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
