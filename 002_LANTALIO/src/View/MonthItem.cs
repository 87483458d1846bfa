/*
 * Draws one month name above a white underline in a 120-wide stack. SetActive shows bold text at
 * full opacity with the underline, and SetInactive shows plain text at 0.7 opacity without it. The
 * constructor applies one of the two from its flag.
 */
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.View
{
    /// <summary>
    /// Month tab of the Calendar page (120 wide, on the team-coloured strip). The page adds the
    /// tap itself; SetActive marks the month shown.
    /// </summary>
    public class MonthItem : ContentView
    {
        public int Month { get; set; }

        Label lblMonth;
        BoxView underline;

        public MonthItem(int month, bool active)
        {
            Month = month;
            lblMonth = new Label
            {
                Text = Hockey_Legacy_2.Model.Conv.GetMonthString(month).ToUpper(),
                FontSize = Controller.Theme.TextSize,
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            // End places the underline at the bottom of the stack, under the label.
            underline = new BoxView { HeightRequest = 3, Color = Color.White, VerticalOptions = LayoutOptions.End };
            var stack = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0, WidthRequest = 120, Padding = new Thickness(0, 10, 0, 0) };
            stack.Children.Add(lblMonth);
            stack.Children.Add(underline);
            Content = stack;

            // The tab starts in exactly one of the two states, so the flag alone decides how it
            // first looks.
            if (active) SetActive(); else SetInactive();
        }

        public void SetActive()
        {
            lblMonth.FontAttributes = FontAttributes.Bold;
            lblMonth.Opacity = 1;
            underline.IsVisible = true;
        }

        public void SetInactive()
        {
            lblMonth.FontAttributes = FontAttributes.None;
            lblMonth.Opacity = 0.7;
            underline.IsVisible = false;
        }
    }
}
