/*
 * Draws a section header: a bold label on the content colour, padded, with bindable text and text
 * colour so XAML can set both. Each property's change handler copies the new value straight onto
 * the label, and SetColors and SetSmallSize adjust the look afterwards.
 */
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Section header bar with a title. Without text it is a plain bar that separates sections.
    /// </summary>
    public class Block : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Block), "",
            propertyChanged: (b, o, n) => ((Block)b).label.Text = (string)n);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Block), Color.Default,
            propertyChanged: (b, o, n) => ((Block)b).label.TextColor = (Color)n);

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        private readonly Label label;

        public Block()
        {
            // The label must exist before TextColor is set below, because the TextColor change
            // handler writes to it.
            label = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Controller.Theme.BigTextSize,
                VerticalTextAlignment = TextAlignment.Center
            };
            Content = label;
            Padding = new Thickness(10, 10, 10, 5);
            BackgroundColor = Controller.Theme.ContentColor;
            TextColor = Controller.Theme.MainTextColor;
        }

        public void SetColors(Color background, Color text)
        {
            BackgroundColor = background;
            // Goes through the bindable property, so its change handler recolours the label.
            TextColor = text;
        }

        /// <summary>
        /// Smaller title and padding, for headers inside cards.
        /// </summary>
        public void SetSmallSize()
        {
            // Sets the label directly; the two-value Thickness gives 10 left and right and 5 top
            // and bottom.
            label.FontSize = Controller.Theme.TextSize;
            Padding = new Thickness(10, 5);
        }
    }
}
