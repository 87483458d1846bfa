/*
 * Produces a DataTemplate for list rows that lays out Count columns with the same column types as
 * the view cell: image with an optional label, percent bar, badge or plain label. All of the
 * content is bound by path to the row's binding context, including label text, colour and font
 * attributes, so no per-cell code runs when the context changes. The template's factory reads the
 * public flag arrays each time it creates a cell, so they must be set before the list starts
 * creating cells. Each created view is wrapped in a CustomViewCell.
 */
using LANTALIO.Control;
using LANTALIO.View;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Renderer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class ResponsiveDataTemplate
    {

        /// <summary>
        /// Set only by the constructor. It fixes the number of columns and the size of
        /// TextAlignments.
        /// </summary>
        int Count { get; set; }

        /// <summary>
        /// IsImage, IsText and IsBadge are not created by the constructor. They must be assigned
        /// with at least Count entries before the factory runs, or it fails on null or index
        /// access.
        /// </summary>
        public bool[] IsImage { get; set; }
        /// <summary>
        /// PercentBar defaults to 0, so column 0 becomes the bar unless this is set or IsImage[0]
        /// is true. An index outside 0..Count-1 means no bar.
        /// </summary>
        public int PercentBar { get; set; }
        public bool[] IsText { get; set; }
        public bool[] IsBadge { get; set; }
        public int RowHeight { get; set; }
        public TextAlignment[] TextAlignments { get; set; }
        public System.Action<object> LongPress { get; set; }

        public System.Action<object> Press { get; set; }

        /// <summary>
        /// Every column starts centred; callers can overwrite individual TextAlignments entries
        /// before cells are created.
        /// </summary>
        public ResponsiveDataTemplate(int count)
        {
            Count = count;
            TextAlignments = new TextAlignment[count];
            for (var i = 0; i < count; i++)
            {
                TextAlignments[i] = TextAlignment.Center;
            }
        }

        /// <summary>
        /// The lambda captures this object and runs once per created cell, reading the current
        /// property values at that moment. Changes made after some cells exist affect only cells
        /// created later.
        /// </summary>
        public DataTemplate Build()
        {
            return new DataTemplate(() =>
            {

                StackLayout stack = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
                stack.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor"));
                for (int i = 0; i < Count; i++)
                {
                    // Columns are checked in this order: image, then percent bar, then badge, then
                    // plain label.
                    if (IsImage[i])
                    {
                        StackLayout imageAndLabel = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5, Margin = 0, Padding = 0 };
                        Image image = new Image();
                        if (IsText[i])
                        {
                            // The width binding is the same in both branches. Only the margin and
                            // the centring differ.
                            imageAndLabel.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width[" + i + "]"));
                            image.Margin = new Thickness(0, 0, 5, 0);
                        }
                        else
                        {
                            imageAndLabel.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width[" + i + "]"));
                            imageAndLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                        }
                        image.WidthRequest = 15;

                        // This uses the default binding mode, so Images[i] changes that the
                        // context reports update the image.
                        image.SetBinding(Image.SourceProperty, new Binding("Images[" + i + "]"));
                        image.Aspect = Aspect.AspectFit;
                        image.VerticalOptions = LayoutOptions.CenterAndExpand;

                        imageAndLabel.Children.Add(image);
                        stack.Children.Add(imageAndLabel);

                        // IsImage[i] is true in this branch, so only IsText[i] decides whether a
                        // label follows the image.
                        if ((IsImage[i] == false) || IsText[i])
                        {
                            DataLabel label = new DataLabel();

                            // Colour, text and font attributes are all bound per column index,
                            // unlike the view cell, which copies them by hand.
                            label.SetBinding(Label.TextColorProperty, new Binding("TextColor[" + i + "]"));
                            label.SetBinding(Label.TextProperty, new Binding("Text[" + i + "]"));
                            label.VerticalOptions = LayoutOptions.CenterAndExpand;
                            label.FontSize = Controller.Theme.TextSize;
                            label.SetBinding(Label.FontAttributesProperty, new Binding("FontAttributesList[" + i + "]"));
                            label.HorizontalTextAlignment = TextAlignments[i];
                            label.HorizontalOptions = LayoutOptions.FillAndExpand;
                            // Only a column 0 label hooks Press and LongPress, on the whole row
                            // stack.
                            if (i == 0)
                            {
                                if (LongPress != null) LayoutFactory.SetLongPress(stack, LongPress, label);
                                if (Press != null) LayoutFactory.SetPress(stack, Press, label);
                            }
                            imageAndLabel.Children.Add(label);
                        }
                    }
                    else
                    {
                        // The outer grey frame spans Width[i]. The inner frame's width request is
                        // PercentBarValue, in the same units and not scaled, so a value of 40 in a
                        // 100-wide column fills 40 units.
                        if (i == PercentBar)
                        {
                            StackLayout stackLayoutBar = new StackLayout();
                            stackLayoutBar.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width[" + i + "]"));
                            stackLayoutBar.VerticalOptions = LayoutOptions.CenterAndExpand;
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
                            barColor.SetBinding(VisualElement.WidthRequestProperty, new Binding(nameof(RowItem.PercentBarValue)));
                            barColor.SetBinding(VisualElement.BackgroundColorProperty, new Binding(nameof(RowItem.PercentBarColor)));
                            background.Content = barColor;

                            stackLayoutBar.Children.Add(background);
                            stack.Children.Add(stackLayoutBar);
                        }
                        else
                        {
                            // The badge frame colour comes from Badges[i], with 6 by 3 padding and
                            // corner radius 8.
                            if (IsBadge[i])
                            {
                                var stackBadge = new StackLayout();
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
                                DataLabel label = new DataLabel();
                                // Badge text colour comes from BadgesText[i], not TextColor[i], so
                                // badge columns need entries in that array.
                                label.SetBinding(Label.TextColorProperty, new Binding("BadgesText[" + i + "]"));
                                label.SetBinding(Label.TextProperty, new Binding("Text[" + i + "]"));
                                label.VerticalOptions = LayoutOptions.Center;
                                label.SetBinding(Label.FontAttributesProperty, new Binding("FontAttributesList[" + i + "]"));
                                label.VerticalTextAlignment = TextAlignment.Center;
                                label.FontSize = Controller.Theme.TextSize;
                                label.HorizontalTextAlignment = TextAlignments[i];
                                badge.Content = label;
                                stackBadge.Children.Add(badge);
                                stack.Children.Add(stackBadge);
                            }
                            else
                            {
                                // IsImage[i] is false here, so the plain label is always created.
                                if ((IsImage[i] == false) || IsText[i])
                                {
                                    DataLabel label = new DataLabel();

                                    label.SetBinding(Label.TextColorProperty, new Binding("TextColor[" + i + "]"));
                                    label.SetBinding(Label.TextProperty, new Binding("Text[" + i + "]"));
                                    label.VerticalOptions = LayoutOptions.CenterAndExpand;
                                    label.FontSize = Controller.Theme.TextSize;
                                    // Only plain labels bind their own width to Width[i]; in the
                                    // other columns the width is set on the containing layout.
                                    label.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width[" + i + "]"));
                                    label.SetBinding(Label.FontAttributesProperty, new Binding("FontAttributesList[" + i + "]"));
                                    label.HorizontalTextAlignment = TextAlignments[i];

                                    stack.Children.Add(label);
                                    if (i == 0)
                                    {
                                        if (LongPress != null) LayoutFactory.SetLongPress(stack, LongPress, label);
                                        if (Press != null) LayoutFactory.SetPress(stack, Press, label);
                                    }
                                }
                            }
                        }
                    }
                }

                // A new stack and cell are built for each item the list asks the template to
                // create.
                return new CustomViewCell { View = stack };
            });
        }
    }
}
