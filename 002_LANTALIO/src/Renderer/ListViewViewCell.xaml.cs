/*
 * Builds one list row as a horizontal strip of Count columns, each chosen by the per-column flags
 * as an image with an optional label, a percent bar, a badge or a plain label. The constructor
 * stores the settings and then calls Build once, so the cell's layout is fixed for its lifetime.
 * Widths, images, badge colours and the bar are bound by path to the row's binding context. Label
 * text, colour and font attributes are not bound; OnBindingContextChanged copies them from a
 * RowItem into the labels that Build kept in the Label array.
 */
using System;
using FFImageLoading.Forms;
using LANTALIO.Control;
using LANTALIO.View;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Renderer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class ListViewViewCell : CustomViewCell
    {
        /// <summary>
        /// One slot per column, filled only where Build creates a text label (image with text,
        /// badge, plain label). Image-only and percent bar columns stay null, and
        /// OnBindingContextChanged relies on that to skip them.
        /// </summary>
        ListLabel[] Label;

        /// <summary>
        /// Number of columns. TextAlignments, IsImage, IsBadge and IsText must each hold at least
        /// this many entries, or Build throws IndexOutOfRangeException.
        /// </summary>
        int Count { get; set; }
        TextAlignment[] TextAlignments { get; set; }
        bool[] IsImage { get; set; }
        bool[] IsBadge { get; set; }
        bool[] IsText { get; set; }


        /// <summary>
        /// Index of the column drawn as a bar. A value outside 0..Count-1 makes no bar, and an
        /// image column at this index stays an image because IsImage is tested first.
        /// </summary>
        public int PercentBar { get; set; }
        /// <summary>
        /// Press and LongPress are attached only when column 0 ends up with a label from the
        /// image-with-text or plain branch; a badge, bar or image-only first column gets no
        /// handlers.
        /// </summary>
        public System.Action<object> LongPress { get; set; }
        public System.Action<object> Press { get; set; }

        /// <summary>
        /// Every setting is assigned before Build runs because Build reads all of them. Label is
        /// sized to count here so Build can fill it by index.
        /// </summary>
        public ListViewViewCell(int count, TextAlignment[] textAlignments, bool[] isImage, bool[] isBadge, bool[] isText, int percentBar, System.Action<object> press, System.Action<object> longPress)
        {
            Count = count;
            TextAlignments = textAlignments;
            Label = new ListLabel[count];
            IsImage = isImage;
            IsBadge = isBadge;
            IsText = isText;
            PercentBar = percentBar;
            LongPress = longPress;
            Press = press;

            View = Build();
        }

        /// <summary>
        /// Each column takes the first case that matches: image, then percent bar, then badge, then
        /// plain label. Example: count 3, isImage {false,false,true}, isText {true,true,false},
        /// percentBar 1 gives a label, a bar, then a centred image-only column.
        /// </summary>
        StackLayout Build()
        {
            StackLayout stack = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            // The whole row's colour follows the context's BackgroundColor, behind every column.
            stack.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor"));
            for (int i = 0; i < Count; i++)
            {
                if (IsImage[i])
                {
                    StackLayout imageAndLabel = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5, Margin = 0, Padding = 0 };
                    CachedImage image = new CachedImage();
                    image.BitmapOptimizations = true;
                    // With text the image gets a 5-unit right margin before the label. Without
                    // text the container is centred in its column instead.
                    if (IsText[i])
                    {
                        imageAndLabel.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width[" + i + "]"));
                        image.Margin = new Thickness(0, 0, 5, 0);
                    }
                    else
                    {
                        imageAndLabel.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width[" + i + "]"));
                        imageAndLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    }
                    // Images are fixed at 15 units wide and keep their aspect ratio inside that
                    // width.
                    image.WidthRequest = 15;

                    // OneTime, so the image is read when the binding is applied and later change
                    // notifications for Images do not replace it.
                    image.SetBinding(CachedImage.SourceProperty, new Binding("Images[" + i + "]", BindingMode.OneTime));
                    image.Aspect = Aspect.AspectFit;
                    image.VerticalOptions = LayoutOptions.CenterAndExpand;

                    imageAndLabel.Children.Add(image);
                    stack.Children.Add(imageAndLabel);

                    // In this branch IsImage[i] is already true, so the test depends only on
                    // IsText[i].
                    if ((IsImage[i] == false) || IsText[i])
                    {
                        Label[i] = new ListLabel();
                        Label[i].VerticalOptions = LayoutOptions.CenterAndExpand;
                        Label[i].FontSize = Controller.Theme.TextSize;
                        Label[i].HorizontalTextAlignment = TextAlignments[i];
                        Label[i].HorizontalOptions = LayoutOptions.FillAndExpand;
                        // Handlers are registered on the whole row stack, with the column 0 label
                        // passed along.
                        if (i == 0)
                        {
                            if (LongPress != null) LayoutFactory.SetLongPress(stack, LongPress, Label[i]);
                            if (Press != null) LayoutFactory.SetPress(stack, Press, Label[i]);
                        }
                        imageAndLabel.Children.Add(Label[i]);
                    }
                }
                else
                {
                    // The bar is a light grey frame as wide as the column, holding a coloured
                    // inner frame. Both are 8 units high with corner radius 3.
                    if (i == PercentBar)
                    {
                        StackLayout stackLayoutBar = new StackLayout();
                        stackLayoutBar.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width[" + i + "]"));
                        Frame background = new Frame();
                        background.VerticalOptions = LayoutOptions.CenterAndExpand;
                        background.CornerRadius = 3;
                        background.Padding = 0;
                        background.Margin = 0;
                        background.HasShadow = false;
                        background.HeightRequest = 8;
                        background.BackgroundColor = Color.LightGray;
                        background.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width[" + i + "]"));

                        Grid gridBar = new Grid
                        {
                            Padding = 0,
                            Margin = 0,
                            VerticalOptions = LayoutOptions.EndAndExpand,
                            RowSpacing = 0,
                            ColumnSpacing = 0,
                        };
                        gridBar.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                        Frame barColor = new Frame
                        {
                            CornerRadius = 3,
                            Padding = 0,
                            Margin = 0,
                            HasShadow = false,
                            HeightRequest = 8,                            
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                        };
                        // PercentBarValue is used directly as the inner frame's width request, in
                        // the same layout units as Width[i] and not scaled to it. For example,
                        // with Width[i] of 100 a value of 40 fills 40 units.
                        barColor.SetBinding(VisualElement.WidthRequestProperty, new Binding(nameof(RowItem.PercentBarValue)));
                        barColor.SetBinding(VisualElement.BackgroundColorProperty, new Binding(nameof(RowItem.PercentBarColor)));
                        background.Content = barColor;

                        stackLayoutBar.Children.Add(background);
                        stack.Children.Add(stackLayoutBar);
                    }
                    else
                    {
                        // The badge is a rounded frame coloured from Badges[i] around a label.
                        // That label's text, colour and font come from OnBindingContextChanged
                        // like the others.
                        if (IsBadge[i])
                        {
                            StackLayout stackBadge = new StackLayout();
                            stackBadge.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width[" + i + "]"));
                            stackBadge.VerticalOptions = LayoutOptions.CenterAndExpand;
                            Frame badge = new Frame();
                            badge.HasShadow = false;
                            badge.CornerRadius = 8;
                            badge.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Badges[" + i + "]"));
                            badge.HorizontalOptions = LayoutOptions.Center;
                            badge.VerticalOptions = LayoutOptions.Center;
                            badge.IsClippedToBounds = true;
                            badge.Padding = new Thickness(6, 3, 6, 3);
                            badge.Margin = 0;
                            Label[i] = new ListLabel();
                            Label[i].VerticalOptions = LayoutOptions.Center;
                            Label[i].HorizontalOptions = LayoutOptions.FillAndExpand;                            
                            Label[i].FontSize = Controller.Theme.TextSize;
                            Label[i].HorizontalTextAlignment = TextAlignments[i];
                            badge.Content = Label[i];
                            stackBadge.Children.Add(badge);
                            stack.Children.Add(stackBadge);
                        }
                        else
                        {
                            // IsImage[i] is false here, so this test always passes.
                            if ((IsImage[i] == false) || IsText[i])
                            {
                                try
                                {
                                    Label[i] = new ListLabel();
                                    Label[i].VerticalOptions = LayoutOptions.CenterAndExpand;
                                    Label[i].FontSize = Controller.Theme.TextSize;
                                    Label[i].HorizontalTextAlignment = TextAlignments[i];
                                    stack.Children.Add(Label[i]);
                                    if (i == 0)
                                    {
                                        if (LongPress != null) LayoutFactory.SetLongPress(stack, LongPress, Label[i]);
                                        if (Press != null) LayoutFactory.SetPress(stack, Press, Label[i]);
                                    }
                                }
                                catch (Exception e)
                                {
                                    var error = e.StackTrace;
                                    var inner = e.InnerException;
                                }
                            }
                        }
                    }
                }
            }
            return stack;
        }

        /// <summary>
        /// Returns early for a context that is not a RowItem, so base is not called then. For each
        /// non-null label it reads Text, TextColor and FontAttributesList at the same index, so
        /// those arrays must cover every label column.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            var item = BindingContext as RowItem;
            if (item == null) return;
            for (int i = 0; i < Count; i++)
            {
                if (Label[i] != null)
                {
                    Label[i].Text = item.Text[i];
                    Label[i].TextColor = item.TextColor[i];
                    Label[i].FontAttributes = item.FontAttributesList[i];
                }
            }
            // The base call comes after the labels are updated.
            base.OnBindingContextChanged();
        }
    }
}
