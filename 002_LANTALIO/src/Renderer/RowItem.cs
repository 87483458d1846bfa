using System;
using System.ComponentModel;
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// One row of a DataListView. The per-column arrays are indexed by column number and read by
    /// ListViewViewCell (Text, TextColor, FontAttributesList directly; the rest through bindings).
    /// The row is also a game controller item: selection tints its background.
    /// </summary>
    public class RowItem : INotifyPropertyChanged, IGameController
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string[] Text { get; set; }
        public Color[] TextColor { get; set; }
        public FontAttributes[] FontAttributesList { get; set; }
        public string[] Images { get; set; }
        public int[] Width { get; set; }

        Color[] _Badges;
        /// <summary>
        /// Badge background per column. Color.Pink (LayoutFactory.GenerateColorArray) marks a
        /// column without a badge.
        /// </summary>
        public Color[] Badges
        {
            get { return _Badges; }
            set { _Badges = value; OnPropertyChanged(nameof(Badges)); }
        }

        public Color[] BadgesText { get; set; }

        Color _BackgroundColor;
        public Color BackgroundColor
        {
            get { return _BackgroundColor; }
            set { _BackgroundColor = value; OnPropertyChanged(nameof(BackgroundColor)); }
        }

        double _PercentBarValue;
        /// <summary>
        /// Fill width of the percent bar in layout units (not a fraction).
        /// </summary>
        public double PercentBarValue
        {
            get { return _PercentBarValue; }
            set { _PercentBarValue = value; OnPropertyChanged(nameof(PercentBarValue)); }
        }

        Color _PercentBarColor;
        public Color PercentBarColor
        {
            get { return _PercentBarColor; }
            set { _PercentBarColor = value; OnPropertyChanged(nameof(PercentBarColor)); }
        }

        /// <summary>
        /// Index of the owning list view in GameControllerArray.ListViews.
        /// </summary>
        public int Meta { get; set; }

        public Action OnClick { get; set; }
        public Action OnLongClick { get; set; }

        /// <summary>
        /// Background the row returns to when it loses controller focus.
        /// </summary>
        Color UnselectedColor { get; set; }
        bool Tinted { get; set; }

        public RowItem(string[] text, Color[] textColor, FontAttributes[] fontAttributes, int[] width, Color backgroundColor)
        {
            Text = text;
            TextColor = textColor;
            FontAttributesList = fontAttributes;
            Width = width;
            _BackgroundColor = backgroundColor;
        }

        public void UpdateText(string[] text)
        {
            Text = text;
            OnPropertyChanged(nameof(Text));
        }

        public void UpdateTextColor(Color[] textColor)
        {
            TextColor = textColor;
            OnPropertyChanged(nameof(TextColor));
        }

        public void UpdateBadgeColor(Color[] badges)
        {
            Badges = badges;
        }

        public void UpdateBackgroundColor(Color color)
        {
            BackgroundColor = color;
        }

        public bool _GCSelected { get; set; }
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
        /// Every row is selectable; assignments are ignored.
        /// </summary>
        public bool GCIsSelectable { get { return true; } set { } }

        public void GCButtonA()
        {
            OnClick?.Invoke();
        }

        public void GCOnSelect()
        {
            if (!Tinted)
            {
                UnselectedColor = BackgroundColor;
                Tinted = true;
            }
            BackgroundColor = Controller.Theme.SeparatorColor;
        }

        public void GCOnUnselect()
        {
            // Only a row that was tinted by GCOnSelect gets its colour back.
            if (Tinted)
            {
                Tinted = false;
                BackgroundColor = UnselectedColor;
            }
        }
    }
}
