using System;
using System.Collections.Generic;
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Themed picker with an optional title above it, drawn like TextField. A choice made by the
    /// user runs OnItemSelected with object[] { index, text }; choices set from code do not.
    /// </summary>
    public class DropDown : ContentView, IGameController
    {
        public List<string> ItemsSource { get; set; }
        public Action<object> OnItemSelected { get; set; }
        public string Title { get; set; }

        public int SelectedIndex
        {
            get { return picker.SelectedIndex; }
            set { SetSelectedIndex(value); }
        }

        public string SelectedItem
        {
            get { return (string)picker.SelectedItem; }
            set { SetSelectedItem(value); }
        }

        private readonly Label lblTitle;
        private readonly Frame frame;
        private readonly Picker picker;
        /// <summary>
        /// True while code changes the selection, so only user choices reach OnItemSelected.
        /// </summary>
        private bool Updating { get; set; }
        /// <summary>
        /// Last index asked for or chosen; Build restores it on the new items.
        /// </summary>
        private int Index { get; set; } = -1;

        public bool _GCSelected { get; set; }
        public bool GCSelected
        {
            get
            {
                return _GCSelected;
            }
            set
            {
                _GCSelected = value;
                if (value) GCOnSelect(); else GCOnUnselect();
            }
        }

        /// <summary>
        /// Selectable exactly while visible; the setter ignores assignments.
        /// </summary>
        public bool GCIsSelectable { get => IsVisible; set { } }

        public DropDown()
        {
            ItemsSource = new List<string>();
            Title = "";
            lblTitle = new Label { TextColor = Color.Gray, FontSize = 13, IsVisible = false, Margin = new Thickness(10, 5) };
            picker = new Picker { FontSize = 13, HorizontalOptions = LayoutOptions.FillAndExpand };
            frame = new Frame { Padding = new Thickness(10, 0), Margin = 0, HasShadow = false, CornerRadius = 15, Content = picker };
            Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children = { lblTitle, frame }
            };
            picker.SelectedIndexChanged += Picker_SelectedIndexChanged;
            SetColors();
        }

        public DropDown(List<string> itemsSource, Action<object> onItemSelected) : this()
        {
            ItemsSource = itemsSource;
            OnItemSelected = onItemSelected;
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Updating) Index = picker.SelectedIndex;
            if (!Updating && picker.SelectedIndex >= 0)
            {
                OnItemSelected?.Invoke(new object[] { picker.SelectedIndex, (string)picker.SelectedItem });
            }
        }

        /// <summary>
        /// Puts ItemsSource and Title on screen; selections are set after this.
        /// </summary>
        public void Build()
        {
            SetColors();
            SetTitle(Title);
            // A selection made before Build (even before there were items) is kept when it still
            // fits the new items.
            int index = Index;
            Updating = true;
            picker.ItemsSource = ItemsSource;
            if (ItemsSource != null && index < ItemsSource.Count) picker.SelectedIndex = index;
            Updating = false;
            Index = picker.SelectedIndex;
        }

        public void SetColors()
        {
            frame.BackgroundColor = Controller.Theme.ChipBackgroundColor;
            picker.BackgroundColor = Controller.Theme.ChipBackgroundColor;
            picker.TextColor = Controller.Theme.MainTextColor;
        }

        public void SetTitle(string title)
        {
            Title = title ?? "";
            lblTitle.Text = Title;
            lblTitle.IsVisible = Title != "";
            picker.Title = Title;
        }

        public void SetItemSource(List<string> itemsSource)
        {
            ItemsSource = itemsSource;
            Updating = true;
            picker.ItemsSource = itemsSource;
            Updating = false;
        }

        public void SetSelectedIndex(int index)
        {
            Index = index;
            Updating = true;
            picker.SelectedIndex = index;
            Updating = false;
        }

        /// <summary>
        /// An item that is not in the list clears the selection.
        /// </summary>
        public void SetSelectedItem(string item)
        {
            SetSelectedIndex(picker.ItemsSource == null ? -1 : picker.ItemsSource.IndexOf(item));
        }

        public void SetError(bool error)
        {
            lblTitle.TextColor = error ? Color.Red : Color.Gray;
            frame.BorderColor = error ? Color.Red : (GCSelected ? Controller.Theme.MainTextColor : Color.Transparent);
        }

        /// <summary>
        /// Opens the list, as a tap on the picker does.
        /// </summary>
        public void GCButtonA()
        {
            picker.Focus();
        }

        public void GCOnSelect()
        {
            frame.BorderColor = Controller.Theme.MainTextColor;
        }

        public void GCOnUnselect()
        {
            frame.BorderColor = Color.Transparent;
        }
    }
}
