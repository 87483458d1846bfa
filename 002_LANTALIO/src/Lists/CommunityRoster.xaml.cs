using System;
using System.ComponentModel;
using LANTALIO.Control;
using LANTALIO.Renderer;
using HLMCore.Model;
using Xamarin.Forms;

namespace LANTALIO.Lists
{
    public class CommunityRosterHolder : INotifyPropertyChanged,  IGameController
    {
        #region INotifyPropertyChanged Implementation
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged == null) return;
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public int Downloads { get; set; }

        public string DownloadsString { get; set; }
        public string Author { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public RosterItem RosterItem { get; set; }
        public string Id { get; set; }
        public string Meta { get; set; }
        public bool New { get; set; }
        public bool Verified { get; set; }

        private Color _BorderColor;

        public Color BorderColor
        {
            get
            {
                return this._BorderColor;
            }
            set
            {
                this._BorderColor = value;
                this.OnPropertyChanged("BorderColor");
            }
        }

        public Action OnClick { get; set; }
        public Action OnLongClick { get; set; }
        /// <summary>
        /// Backing value for GCSelected, set without running the select or unselect callbacks.
        /// </summary>
        public bool _GCSelected { get; set; }
        public bool GCSelected
        {
            get => _GCSelected;
            // Setting this to true highlights the item and scrolls it into view; setting it to
            // false removes the highlight.
            set
            {
                _GCSelected = value;
                if (value) GCOnSelect();
                else GCOnUnselect();
            }
        }

        /// <summary>
        /// Always selectable, and the setter ignores any value given to it.
        /// </summary>
        public bool GCIsSelectable
        {
            get { return true; }
            set { }
        }
        public CustomListView ListView { get; set; }

        public CommunityRosterHolder(RosterItem roster)
        {
            RosterItem = roster;
            Downloads = roster.Downloads;
            Author = roster.Author;
            Name = roster.Name;
            Description = roster.Description;
            Id = roster.FirestoreId.ToString();
            // Example: an author, a short date and a 1.5 size give "Author on <date> - 1.50MB".
            Meta = Author + " on " + RosterItem.Date.ToShortDateString() + " - " + roster.Size.ToString("#0.00") + "MB";
            New = roster.IsNew;
            Verified = roster.IsVerified;
            DownloadsString = FormatNumber(Downloads);
            OnClick = () => ClickAction();
            OnLongClick = () => ClickAction();
        }

        /// <summary>
        /// Example: 999 gives "999", 12345 gives "12.3K", and 250000 gives "250K". From 100000
        /// upward the value is divided by 1000 and formatted again, so 1234567 gives "1,234K".
        /// </summary>
        private string FormatNumber(int num)
        {
            if (num >= 100000) return FormatNumber(num / 1000) + "K";
            if (num >= 10000) return (num / 1000D).ToString("0.#") + "K";
            return num.ToString("#,0");
        }

        private void ClickAction()
        {
        }

        public void GCButtonA()
        {
            OnClick?.Invoke();
        }

        public void GCOnSelect()
        {
            // The border and scroll changes touch bound UI, so they are marshalled to the main
            // thread because a controller may set the selection from elsewhere.
            Device.BeginInvokeOnMainThread(() =>
            {
                BorderColor = Controller.Theme.MainTextColor;
                // ListView may be unset, and then the item is only highlighted without scrolling.
                ListView?.ScrollTo(this, ScrollToPosition.Center, true);
            });
        }

        public void GCOnUnselect()
        {
            Device.BeginInvokeOnMainThread(() => { BorderColor = Color.Transparent; });
        }
    }
}
