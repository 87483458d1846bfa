/*
 * Builds a jersey number picker. Each offered number becomes a button laid out five per row in the
 * grid, and the same buttons are grouped five at a time into controller rows, so pad moves follow
 * the grid. Each button is styled and wired by one of three cases, checked in order: the player's
 * current number first, then taken numbers, then free ones. Focus starts on the current number's
 * button when that number is among those offered, otherwise on the first button. The pad then
 * moves focus and ButtonA presses the focused button.
 */
using System;
using System.Collections.Generic;
using LANTALIO.Control;
using LANTALIO.Renderer;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Notifications
{
    /// <summary>
    /// Jersey number chooser: the offered numbers in a grid, the player's own number marked,
    /// numbers other players of the team wear greyed out. Picking a free number calls onSelected
    /// and closes the popup.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumberSelector : PopupPage, IGameControllerArray
    {
        private const int Columns = 5;

        public GameControllerArray GameControllerArray { get; set; }

        public NumberSelector(string name, Color teamColor, List<int> numbers, int current, List<int> taken, Action<int> onSelected)
        {
            InitializeComponent();

            frame.WidthRequest = Math.Min(450, Convert.ToInt32(Controller.GetWidth() * Controller.GetNotificationRatio()));
            frame.BackgroundColor = Controller.Theme.ItemColor;
            // The scroll area takes half the app height whatever the number count; it is handed to
            // GameControllerArray below as its ScrollView.
            scroll.HeightRequest = Controller.App.GetHeight() * 0.5;

            header.BackgroundColor = teamColor;
            lblName.TextColor = Controller.GetTextColor(teamColor);
            lblNumber.TextColor = lblName.TextColor;
            lblName.Text = name;
            lblNumber.Text = current == 0 ? "No number" : "#" + current;

            for (int c = 0; c < Columns; c++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }

            GameControllerArray = new GameControllerArray();
            GameControllerArray.ScrollView = scroll;
            var row = new List<IGameController>();
            CustomButton currentButton = null;

            for (int i = 0; i < numbers.Count; i++)
            {
                // number is declared inside the loop, so each click closure keeps its own value.
                int number = numbers[i];
                var button = new CustomButton
                {
                    Text = number.ToString(),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                // The current number is checked before taken, so it stays selectable even if it
                // also appears in taken; pressing it closes the popup without calling onSelected.
                if (number == current)
                {
                    button.BackgroundColor = teamColor;
                    button.TextColor = Controller.GetTextColor(teamColor);
                    button.OnClick = async () => await PopupNavigation.Instance.PopAsync();
                    currentButton = button;
                }
                else if (taken.Contains(number))
                {
                    button.BackgroundColor = Color.Transparent;
                    button.TextColor = Controller.Theme.DisabledColor;
                    // Taken numbers get an empty action, so pressing one leaves the popup open.
                    button.OnClick = () => { };
                }
                else
                {
                    button.BackgroundColor = Controller.Theme.ContentColor;
                    button.TextColor = Controller.Theme.MainTextColor;
                    button.OnClick = async () =>
                    {
                        onSelected(number);
                        await PopupNavigation.Instance.PopAsync();
                    };
                }

                // Index i maps to column i % 5 and row i / 5; for example, the number at index 7
                // goes to column 2, row 1.
                grid.Children.Add(button, i % Columns, i / Columns);

                row.Add(button);
                // A row is flushed when it holds five buttons or at the last number, so a short
                // last row is kept; with 12 numbers the rows hold 5, 5 and 2.
                if (row.Count == Columns || i == numbers.Count - 1)
                {
                    GameControllerArray.AddRow(row);
                    row = new List<IGameController>();
                }
            }

            // With an empty number list, no focus is set at all.
            if (currentButton != null)
            {
                GameControllerArray.SetActive(currentButton);
            }
            else if (numbers.Count > 0)
            {
                GameControllerArray.SetActive(0, 0);
            }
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
