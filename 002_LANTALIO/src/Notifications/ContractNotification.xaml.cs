/*
 * Lists the answers to the user's contract offers as striped grid rows, one row per string array,
 * with name, contract and answer columns in a 3:2:2 width ratio. Only the first three entries of
 * each array are read, so every array needs at least three. The answer column's colour comes from
 * its text, and the dismiss button takes the user team's primary colour. The controller array
 * holds only that button, focused from the start, so ButtonA presses it and the pad has nothing to
 * move to.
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
    /// <summary>
    /// Answers to the user's contract offers. Each row is { name, contract, answer, ... } as the
    /// core queues them in League.ContractAnswer; the caller gives DISMISS its action.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContractNotification : PopupPage, IGameControllerArray
    {
        public GameControllerArray GameControllerArray { get; set; }

        public ContractNotification(List<string[]> answers)
        {
            InitializeComponent();

            frame.WidthRequest = Math.Min(450, Convert.ToInt32(Controller.GetWidth() * Controller.GetNotificationRatio()));
            frame.BackgroundColor = Controller.Theme.ItemColor;
            lblTitle.TextColor = Controller.Theme.MainTextColor;
            // Each row is 35 high, so the scroll area fits the list exactly up to eight rows (280)
            // and stops at 300 beyond that; nine rows would need 315 and scroll instead. An empty
            // list gives a height of 0.
            scroll.HeightRequest = Math.Min(300, 35 * answers.Count);

            int index = 0;
            foreach (string[] answer in answers)
            {
                // index alternates the row colours: even rows use RowColor, odd rows
                // AlternateRowColor.
                var grid = new Grid
                {
                    Padding = new Thickness(5, 0),
                    HeightRequest = 35,
                    BackgroundColor = index % 2 == 0 ? Controller.Theme.RowColor : Controller.Theme.AlternateRowColor,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                    }
                };
                grid.Children.Add(new Label { Text = answer[0], FontSize = Controller.Theme.TextSize, TextColor = Controller.Theme.MainTextColor, VerticalTextAlignment = TextAlignment.Center }, 0, 0);
                grid.Children.Add(new Label { Text = answer[1], FontSize = Controller.Theme.TextSize, TextColor = Controller.Theme.MainTextColor, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center }, 1, 0);
                // Only the answer column is bold and coloured through GetAnswerColor, which
                // matches the text exactly and is case-sensitive.
                grid.Children.Add(new Label { Text = answer[2], FontSize = Controller.Theme.TextSize, FontAttributes = FontAttributes.Bold, TextColor = GetAnswerColor(answer[2]), VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.End }, 2, 0);
                rows.Children.Add(grid);
                index++;
            }

            // Dismiss follows League.UserTeam's colour, not that of any team named in the answers.
            Dismiss.BackgroundColor = Controller.GetPrimaryColor(Hockey_Legacy_2.Model.League.UserTeam);
            Dismiss.TextColor = Controller.GetTextColor(Dismiss.BackgroundColor);

            GameControllerArray = new GameControllerArray();
            GameControllerArray.AddRow(new List<IGameController>() { Dismiss });
            GameControllerArray.SetActive(0, 0);
        }

        /// <summary>
        /// Accepted in green, matched offer sheets in orange, anything else (rejected) in red.
        /// </summary>
        private Color GetAnswerColor(string answer)
        {
            if (answer == "Accepted")
            {
                return Color.FromRgb(92, 188, 110);
            }
            if (answer == "Matched")
            {
                return Color.Orange;
            }
            return Color.FromRgb(209, 54, 54);
        }

        /// <summary>
        /// Hands the button out so the caller can set its OnClick; nothing in this class closes the
        /// popup.
        /// </summary>
        public CustomButton GetDismiss()
        {
            return Dismiss;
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

        public void Pad(int position)
        {
        }
    }
}
