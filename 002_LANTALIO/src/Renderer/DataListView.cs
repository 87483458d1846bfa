using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// The table of the list pages: a header row of CustomLabels over a CustomListView of
    /// RowItems, both inside a horizontal ScrollView so wide tables scroll sideways.
    /// Callers pass the rows (one string[] per row, column 0 usually the row key read back by the
    /// Press/LongPress handlers), then set the per-column and per-row options and call Build().
    /// Width[i] == 0 hides column i.
    /// </summary>
    public class DataListView : ContentView
    {
        /// <summary>
        /// The rows as given to the constructor.
        /// </summary>
        public List<string[]> Items { get; set; }
        /// <summary>
        /// May be null. The header row is then hidden, and the column count comes from the first
        /// row.
        /// </summary>
        string[] HeaderText { get; set; }
        /// <summary>
        /// The number of columns. Every per-column array (Width, TextAlignment, the Build flags) is
        /// sized by it.
        /// </summary>
        int Count { get; set; }

        /// <summary>
        /// Hides VisualElement.Width. It holds one width per column and stays null until Build
        /// fills in defaults, unless the caller sets it first.
        /// </summary>
        public new int[] Width { get; set; }
        public TextAlignment[] TextAlignment { get; set; }
        /// <summary>
        /// One array per row, by constructor index. Rows past the end of the list get generated
        /// default arrays in Build.
        /// </summary>
        public List<Color[]> TextColor { get; set; }
        public List<FontAttributes[]> FontAttributes { get; set; }
        /// <summary>
        /// A cell of Color.Pink counts as no badge when Build decides which columns are badge
        /// columns.
        /// </summary>
        List<Color[]> Badges { get; set; }
        List<Color[]> BadgesText { get; set; }
        List<string[]> Images { get; set; }
        List<string> Informations { get; set; }
        /// <summary>
        /// When set, these colours replace the stripes, and SetRows no longer recolours rows after
        /// sorting or filtering.
        /// </summary>
        List<Color> BackgroundColors { get; set; }
        /// <summary>
        /// -1 means no column is drawn as a bar.
        /// </summary>
        int PercentBar { get; set; } = -1;

        Color RowBackgroundColor { get; set; }
        Color AlternateRowBackgroundColor { get; set; }
        ListViewCachingStrategy CachingStrategy { get; set; }

        /// <summary>
        /// Parallel to Data by constructor index. GetRow finds a row through its position in this
        /// list.
        /// </summary>
        public List<int> Ids { get; set; }

        /// <summary>
        /// Every row in constructor order; never sorted or filtered.
        /// </summary>
        public List<RowItem> Data { get; set; }

        /// <summary>
        /// The rows on screen, filtered and sorted.
        /// </summary>
        public ObservableCollection<RowItem> RowItems { get; set; }

        public List<CustomLabel> Header { get; set; }
        /// <summary>
        /// Kept apart from the labels so that clicks added before Build, or before a rebuild, are
        /// put back by BuildHeader.
        /// </summary>
        Dictionary<int, Action> HeaderClicks { get; set; }

        /// <summary>
        /// Receives a RowItemClick built from the row's column 0 text.
        /// </summary>
        public Action<object> Press { get; set; }
        public Action<object> LongPress { get; set; }

        /// <summary>
        /// Called after every FilterBy, so the game controller can rebuild its rows.
        /// </summary>
        public Action OnFilter { get; set; }

        /// <summary>
        /// Stored by FilterBy and cleared by Build. OrderBy sorts the rows already shown, so the
        /// filter still holds after a sort.
        /// </summary>
        public Func<RowItem, bool> ActiveFilter { get; set; }
        public Func<RowItem, object> ActiveOrder { get; set; }
        public bool ActiveOrderDescending { get; set; }
        /// <summary>
        /// -1 means no column sort is active. OrderBy and OrderByDescending compare against it to
        /// flip direction.
        /// </summary>
        int ActiveOrderColumn { get; set; } = -1;

        public Color SelectedBackgroundColor { get; set; }
        /// <summary>
        /// Indexed by constructor order. UnSelect checks it before the other colour sources.
        /// </summary>
        public List<Color> UnselectedBackgroundColor { get; set; }
        /// <summary>
        /// SetRows skips these rows when it restripes, so the highlight survives sorting and
        /// filtering.
        /// </summary>
        List<RowItem> Selected { get; set; }

        Color _HeaderBackgroundColor;
        public Color HeaderBackgroundColor
        {
            get { return _HeaderBackgroundColor; }
            // Also pushed into the existing header, so a change after Build shows at once.
            // BuildHeader uses the stored value on later builds.
            set
            {
                _HeaderBackgroundColor = value;
                if (HeaderLayout != null) HeaderLayout.BackgroundColor = value;
                if (Header != null) foreach (CustomLabel l in Header) l.BackgroundColor = value;
            }
        }

        Color _HeaderTextColor;
        public Color HeaderTextColor
        {
            get { return _HeaderTextColor; }
            set
            {
                _HeaderTextColor = value;
                if (Header != null) foreach (CustomLabel l in Header) l.TextColor = value;
            }
        }

        /// <summary>
        /// The stack is set as well, so the container sizes with the list rather than only the list
        /// inside it.
        /// </summary>
        public LayoutOptions ListViewVerticalOptions
        {
            get { return ListView.VerticalOptions; }
            set { ListView.VerticalOptions = value; Stack.VerticalOptions = value; }
        }

        public ScrollView ScrollView { get; set; }
        CustomListView ListView { get; set; }
        StackLayout Stack { get; set; }
        StackLayout HeaderLayout { get; set; }

        public DataListView(List<string[]> items, string[] header, Color backgroundColor, Color alternateBackgroundColor, ListViewCachingStrategy cachingStrategy = ListViewCachingStrategy.RecycleElement)
        {
            // A null list becomes empty, so Build produces no rows instead of failing.
            Items = items ?? new List<string[]>();
            HeaderText = header;
            // Example: a header of 5 names gives 5. With no header and a first row of 7 cells it
            // gives 7. With neither it gives 0.
            Count = header != null ? header.Length : (Items.Count > 0 ? Items[0].Length : 0);
            RowBackgroundColor = backgroundColor;
            AlternateRowBackgroundColor = alternateBackgroundColor;
            CachingStrategy = cachingStrategy;

            TextAlignment = new TextAlignment[Count];
            for (int i = 0; i < Count; i++) TextAlignment[i] = Xamarin.Forms.TextAlignment.Center;
            Ids = new List<int>();
            Data = new List<RowItem>();
            RowItems = new ObservableCollection<RowItem>();
            Header = new List<CustomLabel>();
            HeaderClicks = new Dictionary<int, Action>();
            Selected = new List<RowItem>();
            SelectedBackgroundColor = Controller.Theme.DrawerSelectedColor;
            _HeaderBackgroundColor = Controller.Theme.ItemColor;
            _HeaderTextColor = Controller.Theme.MainTextColor;

            // Rows have a fixed height of 36. The list's own selection is off because selection is
            // tracked in Selected and shown through backgrounds.
            ListView = new CustomListView(cachingStrategy)
            {
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = false,
                RowHeight = 36,
                SelectionMode = ListViewSelectionMode.None,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start,
            };
            HeaderLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, BackgroundColor = _HeaderBackgroundColor };
            Stack = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
            Stack.Children.Add(HeaderLayout);
            Stack.Children.Add(ListView);
            // Header and list scroll sideways together because both sit in the same stack inside
            // this ScrollView.
            ScrollView = new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = Stack };
            Content = ScrollView;
        }

        public void AddBadge(List<Color[]> badges)
        {
            Badges = badges;
        }

        public void AddBadgeTextColor(List<Color[]> badgesText)
        {
            BadgesText = badgesText;
        }

        public void AddImages(List<string[]> images)
        {
            Images = images;
        }

        /// <summary>
        /// Draws column `column` as a bar: its number (0 to 100) fills that share of the column.
        /// </summary>
        public void AddPercentBar(int column)
        {
            PercentBar = column;
        }

        public void SetId(List<int> ids)
        {
            Ids = ids;
        }

        /// <summary>
        /// Full column names, shown when a header is long pressed.
        /// </summary>
        public void SetInformations(List<string> informations)
        {
            Informations = informations;
        }

        /// <summary>
        /// One background per row, replacing the alternating colours.
        /// </summary>
        public void SetBackgroundColor(List<Color> colors)
        {
            BackgroundColors = colors;
            // Only rows already built are recoloured. Before Build, Data is empty and the colours
            // are only stored for Build to use.
            for (int i = 0; i < Data.Count && colors != null && i < colors.Count; i++)
            {
                Data[i].UpdateBackgroundColor(colors[i]);
            }
        }

        public void SetIsBounceEnabled(bool enabled)
        {
            ListView.IsBounceEnabled = enabled;
        }

        /// <summary>
        /// Builds the rows, the header and the list from everything set so far. Can be called
        /// again to start over (filter, sort and selection are cleared).
        /// </summary>
        public void Build()
        {
            if (Width == null)
            {
                Width = new int[Count];
                // Without caller widths, every column gets the DoubleStat list width.
                for (int i = 0; i < Count; i++) Width[i] = Controller.GetListWidth(ListWidth.DoubleStat);
            }

            // A column flag becomes true if any row has that kind of content there. Every cell
            // receives the same flags, so all rows share one column layout.
            var isImage = new bool[Count];
            var isText = new bool[Count];
            var isBadge = new bool[Count];

            // Starting from new lists drops earlier rows, selection, filter and sort, so a
            // repeated Build does not mix old and new state.
            Data = new List<RowItem>();
            Selected = new List<RowItem>();
            ActiveFilter = null;
            ActiveOrder = null;
            ActiveOrderColumn = -1;
            for (int r = 0; r < Items.Count; r++)
            {
                string[] text = Items[r];
                Color[] textColor = (TextColor != null && r < TextColor.Count) ? TextColor[r] : LayoutFactory.GenerateTextColorArray(Count);
                FontAttributes[] fa = (FontAttributes != null && r < FontAttributes.Count) ? FontAttributes[r] : LayoutFactory.GenerateFontAttributeArray(Count);
                // Example: without BackgroundColors, row 0 gets RowBackgroundColor and row 1 gets
                // AlternateRowBackgroundColor. A caller colour wins for each row it covers.
                Color background = (BackgroundColors != null && r < BackgroundColors.Count) ? BackgroundColors[r] : (r % 2 == 0 ? RowBackgroundColor : AlternateRowBackgroundColor);
                var row = new RowItem(text, textColor, fa, Width, background);

                if (Badges != null && r < Badges.Count)
                {
                    row.Badges = Badges[r];
                    for (int i = 0; i < Count && i < Badges[r].Length; i++)
                    {
                        if (Badges[r][i] != Color.Pink) isBadge[i] = true;
                    }
                }
                if (BadgesText != null && r < BadgesText.Count)
                {
                    row.BadgesText = BadgesText[r];
                }
                if (Images != null && r < Images.Count)
                {
                    row.Images = Images[r];
                    for (int i = 0; i < Count && i < Images[r].Length; i++)
                    {
                        if (!string.IsNullOrEmpty(Images[r][i])) isImage[i] = true;
                    }
                }
                for (int i = 0; i < Count && i < text.Length; i++)
                {
                    if (!string.IsNullOrEmpty(text[i])) isText[i] = true;
                }
                if (PercentBar >= 0 && PercentBar < text.Length)
                {
                    // The bar length is in pixels. Example: text "75" in a column of width 80
                    // gives 75 / 100 × 80 = 60. Text with no number gives double.MinValue, which
                    // is clamped to 0.
                    row.PercentBarValue = Math.Max(0, Math.Min(100, GetNumber(text[PercentBar]))) / 100.0 * Width[PercentBar];
                    row.PercentBarColor = Controller.Theme.PercentBarColor;
                }
                RowItem item = row;
                // Press and LongPress are read at click time, so they can be set after Build.
                // Column 0 is the key passed back.
                row.OnClick = () => Press?.Invoke(new RowItemClick(item.Text[0]));
                row.OnLongClick = () => LongPress?.Invoke(new RowItemClick(item.Text[0]));
                Data.Add(row);
            }

            // Badge labels take the badge text colour in place of the column's text colour.
            foreach (RowItem row in Data)
            {
                if (row.BadgesText == null) continue;
                // The clone keeps the caller's TextColor array, or the shared default, from being
                // changed by the badge colours.
                var colors = (Color[])row.TextColor.Clone();
                for (int i = 0; i < Count && i < colors.Length && i < row.BadgesText.Length; i++)
                {
                    if (isBadge[i]) colors[i] = row.BadgesText[i];
                }
                row.TextColor = colors;
            }

            BuildHeader();

            // The template lambda captures these locals. Reassigning the properties after Build
            // does not reach cells created later.
            var alignments = TextAlignment;
            var percentBar = PercentBar;
            var count = Count;
            var widths = Width;
            ListView.ItemTemplate = new DataTemplate(() =>
            {
                // Cell presses also look up Press and LongPress only when they happen.
                var cell = new ListViewViewCell(count, alignments, isImage, isBadge, isText, percentBar, o => Press?.Invoke(o), o => LongPress?.Invoke(o));
                // The cell sizes only some column kinds itself; every column gets its width here,
                // and a zero width hides the column.
                var stack = (StackLayout)cell.View;
                for (int i = 0; i < count && i < stack.Children.Count; i++)
                {
                    stack.Children[i].WidthRequest = widths[i];
                    stack.Children[i].IsVisible = widths[i] > 0;
                }
                return cell;
            });

            // The summed width lets the horizontal ScrollView scroll across all columns. Example:
            // widths 40, 0 and 60 give 100, and the hidden column adds nothing.
            int total = Width.Sum();
            ListView.WidthRequest = total;
            HeaderLayout.WidthRequest = total;

            SetRows(Data);
        }

        void BuildHeader()
        {
            // The header is rebuilt from scratch on each Build.
            HeaderLayout.Children.Clear();
            Header = new List<CustomLabel>();
            // Labels are still created when the header is hidden, so Header[i] always matches
            // column i.
            HeaderLayout.IsVisible = HeaderText != null;
            HeaderLayout.BackgroundColor = HeaderBackgroundColor;
            for (int i = 0; i < Count; i++)
            {
                var label = new CustomLabel
                {
                    Text = HeaderText != null && i < HeaderText.Length ? HeaderText[i] : "",
                    FontSize = Controller.Theme.SmallTextSize,
                    FontAttributes = Xamarin.Forms.FontAttributes.Bold,
                    TextColor = HeaderTextColor,
                    BackgroundColor = HeaderBackgroundColor,
                    HorizontalTextAlignment = TextAlignment[i],
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                    WidthRequest = Width[i],
                    HeightRequest = 30,
                    IsVisible = Width[i] > 0,
                };
                // This replays clicks stored by AddHeaderClick, including those added before this
                // build.
                if (HeaderClicks.ContainsKey(i))
                {
                    label.OnClick = HeaderClicks[i];
                }
                // An empty string means the column gets no long press.
                if (Informations != null && i < Informations.Count && Informations[i] != "")
                {
                    string info = Informations[i];
                    LayoutFactory.SetLongPress(label, () => Controller.Notification(info, Enumerable.NotificationType.Success));
                }
                Header.Add(label);
                HeaderLayout.Children.Add(label);
            }
        }

        /// <summary>
        /// Tapping header `column` (or the controller trigger on it) runs action.
        /// </summary>
        public void AddHeaderClick(Action action, int column)
        {
            // Stored for later builds. It is also applied now if that header label exists; a
            // column past Header.Count is only stored.
            HeaderClicks[column] = action;
            if (column < Header.Count)
            {
                Header[column].OnClick = action;
            }
        }

        void SetRows(IEnumerable<RowItem> rows)
        {
            // A new collection each time. Earlier references to RowItems keep the old rows.
            RowItems = new ObservableCollection<RowItem>(rows);
            // Rows keep their own colours when the caller gave them; otherwise the alternating
            // stripes follow the new order.
            if (BackgroundColors == null)
            {
                // The index counts selected rows too, so stripes follow display position. Example:
                // with the row at position 1 selected, positions 0 and 2 both get
                // RowBackgroundColor and position 1 keeps its highlight.
                int i = 0;
                foreach (RowItem row in RowItems)
                {
                    if (!Selected.Contains(row))
                    {
                        row.UpdateBackgroundColor(i % 2 == 0 ? RowBackgroundColor : AlternateRowBackgroundColor);
                    }
                    i++;
                }
            }
            ListView.ItemsSource = RowItems;
        }

        /// <summary>
        /// Redraws the rows, so changes made through RowItem.Update* show.
        /// </summary>
        public void Refresh()
        {
            // The source is the same instance, so clearing it first makes the list bind and draw
            // the rows again.
            ListView.ItemsSource = null;
            ListView.ItemsSource = RowItems;
        }

        /// <summary>
        /// Shows only the rows matching filter (null shows all), in the active order.
        /// </summary>
        public void FilterBy(Func<RowItem, bool> filter)
        {
            ActiveFilter = filter;
            // Filtering always starts from Data, so a new filter replaces the previous one rather
            // than narrowing it.
            IEnumerable<RowItem> rows = filter == null ? Data : Data.Where(filter);
            if (ActiveOrder != null)
            {
                // The last sort is applied again, so filtering keeps the current order.
                rows = ActiveOrderDescending ? rows.OrderByDescending(ActiveOrder) : rows.OrderBy(ActiveOrder);
            }
            SetRows(rows.ToList());
            // Raised only here, not after OrderBy.
            OnFilter?.Invoke();
        }

        public void OrderBy(Func<RowItem, object> order, bool descending)
        {
            ActiveOrder = order;
            ActiveOrderDescending = descending;
            // Sorts the rows shown now, so any filter stays. The stored order is reused by later
            // FilterBy calls.
            var rows = descending ? RowItems.OrderByDescending(order) : RowItems.OrderBy(order);
            SetRows(rows.ToList());
        }

        /// <summary>
        /// Sorts ascending on column; a second call on the same column reverses the order.
        /// </summary>
        public void OrderBy(Enumerable.Order order, int column)
        {
            // Example: the first call on column 3 sorts ascending, a second call flips to
            // descending, and a third returns to ascending. A different column starts ascending.
            bool descending = ActiveOrderColumn == column && !ActiveOrderDescending;
            ActiveOrderColumn = column;
            OrderBy(GetKey(order, column), descending);
        }

        /// <summary>
        /// Sorts descending on column; a second call on the same column reverses the order.
        /// </summary>
        public void OrderByDescending(Enumerable.Order order, int column)
        {
            // Descending, unless the same column is already descending; in that case it flips to
            // ascending.
            bool descending = !(ActiveOrderColumn == column && ActiveOrderDescending);
            ActiveOrderColumn = column;
            OrderBy(GetKey(order, column), descending);
        }

        /// <summary>
        /// The sort key of a column for each kind of formatted value.
        /// </summary>
        Func<RowItem, object> GetKey(Enumerable.Order order, int column)
        {
            switch (order)
            {
                case Enumerable.Order.Text:
                case Enumerable.Order.Letter:
                case Enumerable.Order.TeamStatus:
                    // A null cell sorts as "".
                    return x => x.Text[column] ?? "";
                case Enumerable.Order.ShortName:
                    // "J.Smith" sorts by the last name.
                    return x =>
                    {
                        string s = (x.Text[column] ?? "").Trim();
                        int dot = s.IndexOf('.');
                        // Example: "J.Smith" gives dot = 1 and the key "Smith J.Smith". The last
                        // name decides first and the full text breaks ties.
                        return (dot >= 0 ? s.Substring(dot + 1) : s).Trim() + " " + s;
                    };
                case Enumerable.Order.Potential:
                    // The key is the largest of three ToPotentialInt results for the same text,
                    // one for each second argument.
                    return x => Math.Max(Hockey_Legacy_2.Model.Conv.ToPotentialInt(x.Text[column], ""), Math.Max(Hockey_Legacy_2.Model.Conv.ToPotentialInt(x.Text[column], "Goaltender"), Hockey_Legacy_2.Model.Conv.ToPotentialInt(x.Text[column], "Defenseman")));
                case Enumerable.Order.Motivation:
                    return x => Hockey_Legacy_2.Model.Conv.ToMotivationInt(x.Text[column]);
                case Enumerable.Order.DraftTier:
                    return x => Hockey_Legacy_2.Model.Conv.ToProjectionInt(x.Text[column]);
                case Enumerable.Order.SalaryYear:
                    // "3 x $1.500M" or "$1.500M x 3": salary first, then years.
                    return x =>
                    {
                        string s = x.Text[column] ?? "";
                        // Example: "3 x $1.500M" splits into "3 " and " $1.500M". Years = 3 and
                        // salary = 1,500,000, giving 150,000,003. Salary dominates while years
                        // stay below 100.
                        string[] parts = s.Split('x');
                        double salary = 0, years = 0;
                        foreach (string p in parts)
                        {
                            if (p.Contains("$") || p.Contains("M") || p.Contains("K")) salary = GetMoney(p);
                            else years = GetNumber(p);
                        }
                        return salary * 100 + years;
                    };
                case Enumerable.Order.Salary:
                    return x => GetMoney(x.Text[column]);
                case Enumerable.Order.TimeOnIce:
                    return x =>
                    {
                        string[] parts = (x.Text[column] ?? "").Split(':');
                        // Example: "18:30" gives 18 × 60 + 30 = 1110. Text without exactly one
                        // colon is read as a plain number.
                        return parts.Length == 2 ? GetNumber(parts[0]) * 60 + GetNumber(parts[1]) : GetNumber(x.Text[column]);
                    };
                case Enumerable.Order.Record:
                    // "W-L-OTL": more wins first, then fewer losses.
                    return x =>
                    {
                        string[] parts = (x.Text[column] ?? "").Split('-');
                        double wins = GetNumber(parts[0]);
                        double losses = parts.Length > 1 ? GetNumber(parts[1]) : 0;
                        double otl = parts.Length > 2 ? GetNumber(parts[2]) : 0;
                        // Example: "40-30-12" gives 40,000,000 − 30,000 − 12 = 39,969,988. Wins
                        // dominate while losses and OTL stay below 1000.
                        return wins * 1000000 - losses * 1000 - otl;
                    };
                case Enumerable.Order.Size:
                    // 6'2" or plain numbers.
                    return x =>
                    {
                        string s = x.Text[column] ?? "";
                        int foot = s.IndexOf('\'');
                        // Example: 6'2" gives 6 × 12 + 2 = 74 inches. A quote at position 0 falls
                        // through to the plain number.
                        return foot > 0 ? GetNumber(s.Substring(0, foot)) * 12 + GetNumber(s.Substring(foot + 1)) : GetNumber(s);
                    };
                default:
                    // Number, PlusMinus, Float, Percent.
                    return x => GetNumber(x.Text[column]);
            }
        }

        /// <summary>
        /// First number in the text ("+5", "55%", ".550", "12 GP"); text without one sorts lowest.
        /// </summary>
        static double GetNumber(string text)
        {
            // The lowest possible value, so empty cells come first in ascending sorts and last in
            // descending ones.
            if (string.IsNullOrEmpty(text)) return double.MinValue;
            int start = -1, end = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                // A sign counts only before the number starts. Example: "+5" reads as 5 and "12
                // GP" stops at the space, giving 12. A "-" after digits ends the number.
                bool part = char.IsDigit(c) || c == '.' || ((c == '-' || c == '+') && start < 0);
                if (part && start < 0) start = i;
                if (!part && start >= 0) break;
                // Only the end reached after the start matters. The loop breaks at the first
                // character after the number.
                end = i + 1;
            }
            if (start < 0) return double.MinValue;
            double value;
            // Invariant culture keeps '.' as the decimal point on any device locale. Text such as
            // "1.2.3" fails to parse and gives double.MinValue.
            if (double.TryParse(text.Substring(start, end - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return value;
            return double.MinValue;
        }

        /// <summary>
        /// Money as written by Conv.ToString ("$1.234M", "-$0.045M", "750K").
        /// </summary>
        static double GetMoney(string text)
        {
            if (string.IsNullOrEmpty(text)) return double.MinValue;
            // Example: "-$0.045M" becomes "-0.045M", read as -0.045 and scaled to -45,000. "750K"
            // gives 750,000. M is checked before K.
            string s = text.Replace("$", "").Replace(",", "").Trim();
            double value = GetNumber(s);
            // The sentinel is returned unscaled, so multiplying it cannot push it out of range.
            if (value == double.MinValue) return value;
            if (s.Contains("M")) value *= 1000000;
            else if (s.Contains("K")) value *= 1000;
            return value;
        }

        public int GetId(int index)
        {
            // The index is in constructor order. An index outside Ids throws.
            return Ids[index];
        }

        /// <summary>
        /// The row of the given id (SetId), or null.
        /// </summary>
        public RowItem GetRow(int id)
        {
            // The position of the id in Ids is its Data index. With duplicate ids, the first one
            // wins.
            int index = Ids.IndexOf(id);
            return index >= 0 && index < Data.Count ? Data[index] : null;
        }

        /// <summary>
        /// Marks row `index` (constructor order) as selected; with toggle, a selected row is
        /// unselected instead.
        /// </summary>
        public void Select(int index, bool toggle = false)
        {
            // The index is in constructor order, not display position. An index outside Data
            // throws.
            RowItem row = Data[index];
            if (toggle && Selected.Contains(row))
            {
                UnSelect(index);
            }
            else
            {
                AddSelect(row);
            }
        }

        public void AddSelect(int index)
        {
            AddSelect(Data[index]);
        }

        public void AddSelect(RowItem row)
        {
            if (row == null) return;
            // The Contains check keeps Selected free of duplicates. The highlight colour is
            // applied again either way.
            if (!Selected.Contains(row)) Selected.Add(row);
            row.UpdateBackgroundColor(SelectedBackgroundColor);
        }

        public void UnSelect(int index)
        {
            RowItem row = Data[index];
            // The restored colour is taken in this order: UnselectedBackgroundColor, then
            // BackgroundColors, then the stripe for the row's current display position, falling
            // back to its index when the filter hides it.
            Selected.Remove(row);
            if (UnselectedBackgroundColor != null && index < UnselectedBackgroundColor.Count)
            {
                row.UpdateBackgroundColor(UnselectedBackgroundColor[index]);
            }
            else if (BackgroundColors != null && index < BackgroundColors.Count)
            {
                row.UpdateBackgroundColor(BackgroundColors[index]);
            }
            else
            {
                int position = RowItems.IndexOf(row);
                row.UpdateBackgroundColor((position >= 0 ? position : index) % 2 == 0 ? RowBackgroundColor : AlternateRowBackgroundColor);
            }
        }

        public void ScrollTo(RowItem row)
        {
            // Scrolls only as far as needed to show the row, without animation.
            ListView.ScrollTo(row, ScrollToPosition.MakeVisible, false);
        }

        public void ScrollTo(object item, ScrollToPosition position, bool animated)
        {
            ListView.ScrollTo(item, position, animated);
        }

        /// <summary>
        /// Scrolls to the row shown at position index.
        /// </summary>
        public void ScrollTo(int index)
        {
            // Unlike Select, the index here is a display position in RowItems. Out-of-range values
            // are ignored.
            if (index >= 0 && index < RowItems.Count)
            {
                ListView.ScrollTo(RowItems[index], ScrollToPosition.MakeVisible, false);
            }
        }
    }
}
