/*
 * Builds a bordered Frame card whose vertical stack holds, top to bottom: a header row (image plus
 * bold title), a description label, an item list, a holder for a caller-supplied layout, and a
 * "VIEW MORE" button. The header image, custom holder and button start hidden. They appear only
 * through SetHeaderImage, SetCustomLayout or ButtonVisible. Items mirrors the rows shown in
 * itemsLayout, because AddItem appends to both and ClearItems empties both. A tap on the frame and
 * controller button A both run OnClick. Controller selection is shown by switching the frame
 * border between MainTextColor and SeparatorColor.
 */
using System;
using System.Collections.Generic;
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Titled card (awards, records, rankings, tournaments): optional header image, title,
    /// description, a short list of items (text, small image, text), an optional custom layout
    /// and an optional "VIEW MORE" button. Tapping the card or button A runs OnClick.
    /// </summary>
    public class SimpleCardItem : ContentView, IGameController
    {
        /// <summary>
        /// This may stay null. Both the tap handler and GCButtonA use a null-conditional call, so
        /// an unset action does nothing.
        /// </summary>
        public Action OnClick { get; set; }

        /// <summary>
        /// The added items, each { left text, image, right text }.
        /// </summary>
        public List<string[]> Items { get; set; }

        Frame frame;
        Image imgHeader;
        Label lblTitle;
        Label lblDescription;
        StackLayout itemsLayout;
        ContentView customHolder;
        /// <summary>
        /// Keeps the layout last passed to SetCustomLayout so GetCustomLayout can return it.
        /// customHolder.Content holds the same instance.
        /// </summary>
        StackLayout CustomLayout { get; set; }
        CustomButton button;

        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public TextAlignment TitlePosition
        {
            get { return lblTitle.HorizontalTextAlignment; }
            set { lblTitle.HorizontalTextAlignment = value; }
        }

        /// <summary>
        /// Only this property changes the description's visibility. SetDescription sets just the
        /// text.
        /// </summary>
        public bool DescVisible
        {
            get { return lblDescription.IsVisible; }
            set { lblDescription.IsVisible = value; }
        }

        public bool ButtonVisible
        {
            get { return button.IsVisible; }
            set { button.IsVisible = value; }
        }

        public bool _GCSelected { get; set; }
        /// <summary>
        /// Each assignment calls GCOnSelect or GCOnUnselect, even when the value is unchanged. A
        /// repeat therefore only reassigns the same border colour.
        /// </summary>
        public bool GCSelected
        {
            get { return _GCSelected; }
            set
            {
                _GCSelected = value;
                if (value) GCOnSelect(); else GCOnUnselect();
            }
        }

        /// <summary>
        /// Selectable while visible; assignments are ignored.
        /// </summary>
        public bool GCIsSelectable { get { return IsVisible; } set { } }

        /// <summary>
        /// The child controls are created here before any property that reads them, so Title,
        /// TitlePosition, DescVisible and ButtonVisible can be used once construction ends.
        /// </summary>
        public SimpleCardItem()
        {
            Items = new List<string[]>();

            imgHeader = new Image { HeightRequest = 25, WidthRequest = 25, IsVisible = false, VerticalOptions = LayoutOptions.Center };
            lblTitle = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Controller.Theme.BigTextSize,
                TextColor = Controller.Theme.MainTextColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
            };
            var header = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 8 };
            header.Children.Add(imgHeader);
            header.Children.Add(lblTitle);

            lblDescription = new Label
            {
                FontSize = Controller.Theme.TextSize,
                TextColor = Controller.Theme.LightTextColor,
            };
            itemsLayout = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 4 };
            customHolder = new ContentView { IsVisible = false };

            button = new CustomButton
            {
                Text = "VIEW MORE",
                TextColor = Controller.Theme.MainTextColor,
                BackgroundColor = Color.Transparent,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
            };
            button.Build();

            var stack = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 6 };
            stack.Children.Add(header);
            stack.Children.Add(lblDescription);
            stack.Children.Add(itemsLayout);
            stack.Children.Add(customHolder);
            // The order of these Add calls sets the vertical order of the card's sections.
            stack.Children.Add(button);

            frame = new Frame
            {
                Padding = 10,
                Margin = new Thickness(10, 5),
                HasShadow = false,
                CornerRadius = 5,
                BackgroundColor = Controller.Theme.ItemColor,
                BorderColor = Controller.Theme.SeparatorColor,
                Content = stack,
            };
            Content = frame;

            var tapGestureRecognizer = new TapGestureRecognizer();
            // OnClick is read at tap time, so an action assigned after construction still takes
            // effect.
            tapGestureRecognizer.Tapped += (s, e) => OnClick?.Invoke();
            frame.GestureRecognizers.Add(tapGestureRecognizer);
        }

        /// <summary>
        /// Sets title, description and button visibility in one call. Items, header image and
        /// custom layout are left unchanged, so calling Build again keeps them.
        /// </summary>
        public void Build(string title, string description, bool showButton)
        {
            Title = title;
            SetDescription(description);
            ButtonVisible = showButton;
        }

        public void SetHeaderImage(string source)
        {
            imgHeader.Source = source;
            // No method here hides the image again once a source has been set.
            imgHeader.IsVisible = true;
        }

        public void SetDescription(string description)
        {
            lblDescription.Text = description;
        }

        /// <summary>
        /// For example, AddItem("Goals", "", "42") stores { "Goals", "", "42" } and adds a row
        /// whose 15x15 image is hidden because the source is empty. The right label fills the
        /// remaining width.
        /// </summary>
        public void AddItem(string left, string image, string right)
        {
            Items.Add(new[] { left, image, right });
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 8 };
            row.Children.Add(new Label { Text = left, FontSize = Controller.Theme.TextSize, TextColor = Controller.Theme.MainTextColor, VerticalTextAlignment = TextAlignment.Center });
            row.Children.Add(new Image { Source = image, HeightRequest = 15, WidthRequest = 15, VerticalOptions = LayoutOptions.Center, IsVisible = !string.IsNullOrEmpty(image) });
            row.Children.Add(new Label { Text = right, FontSize = Controller.Theme.TextSize, TextColor = Controller.Theme.MainTextColor, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand });
            itemsLayout.Children.Add(row);
        }

        public void ClearItems()
        {
            Items.Clear();
            itemsLayout.Children.Clear();
        }

        public CustomButton GetButton()
        {
            return button;
        }

        /// <summary>
        /// A new layout replaces the previous one. Passing null empties and hides the holder, and
        /// GetCustomLayout then returns null.
        /// </summary>
        public void SetCustomLayout(StackLayout layout)
        {
            CustomLayout = layout;
            customHolder.Content = layout;
            customHolder.IsVisible = layout != null;
        }

        public StackLayout GetCustomLayout()
        {
            return CustomLayout;
        }

        public void GCButtonA()
        {
            OnClick?.Invoke();
        }

        public void GCOnSelect()
        {
            // The selected border uses the main text colour. GCOnUnselect restores SeparatorColor,
            // the same border the constructor gives the frame.
            frame.BorderColor = Controller.Theme.MainTextColor;
        }

        public void GCOnUnselect()
        {
            frame.BorderColor = Controller.Theme.SeparatorColor;
        }
    }
}
