using System;
using System.Collections.Generic;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Bottom tab bar: one label per page. A tab runs the action given to SetOnClick and, unless
    /// that call said otherwise, becomes the active (highlighted) tab.
    /// </summary>
    public class BottomNavigation : ContentView
    {
        /// <summary>
        /// Index of the highlighted tab, or -1 when none is.
        /// </summary>
        public int Active { get; set; }

        private readonly Grid grid;
        private readonly List<CustomLabel> labels = new List<CustomLabel>();
        private readonly Dictionary<int, Action> actions = new Dictionary<int, Action>();
        private readonly Dictionary<int, bool> activates = new Dictionary<int, bool>();

        public BottomNavigation()
        {
            grid = new Grid { ColumnSpacing = 0, RowSpacing = 0, BackgroundColor = Controller.Theme.ItemColor };
            Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new BoxView { HeightRequest = 1, Color = Controller.Theme.SeparatorColor },
                    grid
                }
            };
            Active = 0;
        }

        public void AddPages(List<string> pages)
        {
            AddPages(pages.ToArray());
        }

        /// <summary>
        /// Replaces the tabs with one per page name, the first one active.
        /// </summary>
        public void AddPages(params string[] pages)
        {
            grid.Children.Clear();
            grid.ColumnDefinitions.Clear();
            labels.Clear();
            for (int i = 0; i < pages.Length; i++)
            {
                int index = i;
                var label = new CustomLabel
                {
                    Text = pages[i],
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Controller.Theme.TextSize,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HeightRequest = 50,
                    OnClick = () => Click(index)
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.Children.Add(label, i, 0);
                labels.Add(label);
            }
            SetActive(0);
        }

        /// <summary>
        /// setActive false keeps the highlight where it is (tabs that open a popup or another page).
        /// </summary>
        public void SetOnClick(int index, Action action, bool setActive = true)
        {
            actions[index] = action;
            activates[index] = setActive;
        }

        /// <summary>
        /// Same as a tap on tab index.
        /// </summary>
        public void Click(int index)
        {
            if (!activates.ContainsKey(index) || activates[index])
            {
                SetActive(index);
            }
            if (actions.ContainsKey(index))
            {
                actions[index]?.Invoke();
            }
        }

        public void SetActive(int index)
        {
            Active = index;
            Color color = League.ActiveTeam == null ? Controller.Theme.MainTextColor : Controller.PrimaryColorFromBackground(League.ActiveTeam, Controller.Theme.ItemColor);
            for (int i = 0; i < labels.Count; i++)
            {
                labels[i].TextColor = i == index ? color : Controller.Theme.LightTextColor;
            }
        }

        public void SetAllInactive()
        {
            SetActive(-1);
        }

        /// <summary>
        /// The tab label, for controller navigation (its button A is a tap on the tab).
        /// </summary>
        public CustomLabel GetLabel(int index)
        {
            return labels[index];
        }
    }
}
