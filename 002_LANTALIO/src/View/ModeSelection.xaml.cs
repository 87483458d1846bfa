/*
 * Lays out one bordered frame per career mode inside `layout`, each with a bold title, a short red
 * bar and a description. Each frame is also a one-item row of GameControllerArray, so the pad
 * moves top to bottom. A tap or a controller press pushes TeamSelection with that frame's index.
 * The toolbar is set to the theme's red each time the page appears.
 */
using System;
using System.Collections.Generic;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    /// <summary>
    /// New Career menu: each entry opens TeamSelection in its mode (0 classic, 1 expansion,
    /// 2 fantasy draft).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModeSelection : HLMPage
    {
        public ModeSelection() : base(false)
        {
            InitializeComponent();
            Render();
            Constructor();
        }

        private void Constructor()
        {
            // Clearing the layout first makes the frames added below its only children.
            layout.Children.Clear();
            Controller.App.SetContentWidth(layout);
            // The width is capped at 600. For example, a width of 1024 gives 600, and one of 400
            // stays 400.
            layout.WidthRequest = Math.Min(600, Controller.GetWidth());

            // Entry i opens TeamSelection(i), so the order of the titles is the mode number.
            string[] menus = new string[] {
                "CLASSIC",
                "EXPANSION",
                "FANTASY DRAFT"
            };
            // This array is indexed in parallel with menus, so the two must keep the same length
            // and order.
            string[] menusDesc = new string[] {
                "Take control of a team of the league",
                "Bring your own team into the league",
                "Every team drafts its roster from scratch"
            };

            for (int i = 0; i < menus.Length; i++)
            {
                Frame frame = new Frame();
                frame.HasShadow = false;
                frame.Padding = 0;
                frame.Margin = 0;
                frame.CornerRadius = 5;
                frame.BorderColor = Controller.Theme.SeparatorColor;
                frame.BackgroundColor = Controller.Theme.ItemColor;

                StackLayout layoutRow = new StackLayout();
                layoutRow.Orientation = StackOrientation.Vertical;
                layoutRow.Padding = new Thickness(0, 12);
                layoutRow.Spacing = 8;

                Label lbl = new Label();
                lbl.FontSize = Controller.Theme.VeryBigTextSize;
                lbl.HorizontalOptions = LayoutOptions.CenterAndExpand;
                lbl.TextColor = Controller.Theme.MainTextColor;
                lbl.FontAttributes = FontAttributes.Bold;
                lbl.Text = menus[i];

                StackLayout stkSeparator = new StackLayout();
                stkSeparator.HeightRequest = 5;
                stkSeparator.WidthRequest = 30;
                stkSeparator.HorizontalOptions = LayoutOptions.Center;
                stkSeparator.BackgroundColor = Controller.Theme.HLMRed;

                Label desc = new Label();
                desc.FontSize = Controller.Theme.SmallTextSize;
                desc.TextColor = Controller.Theme.LightTextColor;
                desc.HorizontalOptions = LayoutOptions.CenterAndExpand;
                desc.Text = menusDesc[i];

                layoutRow.Children.Add(lbl);
                layoutRow.Children.Add(stkSeparator);
                layoutRow.Children.Add(desc);

                frame.Content = layoutRow;
                layout.Children.Add(frame);

                // The index is copied for each pass because a C# for loop shares one i across all
                // its lambdas. Capturing i directly would make every entry push TeamSelection(3)
                // once the loop ends.
                int mode = i;
                Action action = new Action(() =>
                {
                    Controller.Push(new TeamSelection(mode), true);
                });

                // A tap runs the same action as the controller's press.
                LayoutFactory.SetPress(frame, action);

                // When focused, the border switches to the main text colour, and it goes back to
                // the separator colour when focus leaves. The last callback does nothing.
                var gameController = new GenericGameController(() => {
                    frame.BorderColor = Theme.MainTextColor;
                }, () => {
                    frame.BorderColor = Theme.SeparatorColor;
                }, action, () => {
                });

                GameControllerArray.AddRow(new List<IGameController>() { gameController });
            }
            // Focus starts on the first entry, CLASSIC.
            GameControllerArray.SetActive(0, 0);
        }

        public override void SetColors()
        {
            layout.BackgroundColor = Theme.ContentColor;
            sv.BackgroundColor = Theme.ContentColor;
        }

        public override void SetText()
        {
            Title = "New Career";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
        }

        public override void SetToolbar()
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, not only the first, so the bar is red again whenever
            // this page comes back into view.
            Controller.SetToolbarColor(Theme.HLMRed);
        }
    }
}
