/*
 * Holds the display strings of one news entry for a list row and lets a game controller drive that
 * row. Selecting the row turns BorderColor to the theme's main text colour and scrolls ListView so
 * the row is centred, and unselecting turns it back to the separator colour. Both changes are
 * queued onto the main thread. Button A runs OnClick. BorderColor is the only property that raises
 * PropertyChanged, so it is the only value a bound row redraws after it has been set.
 */
using System;
using System.ComponentModel;
using LANTALIO.Control;
using LANTALIO.Renderer;
using Xamarin.Forms;

namespace LANTALIO.View
{
    /// <summary>
    /// One row of the News list (bound by News.GetTemplate) and a game controller item: selection
    /// outlines the row and scrolls the list to it.
    /// </summary>
    public class NewsRowItem : INotifyPropertyChanged, IGameController
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills propertyName when the caller leaves it out, but BorderColor
        /// passes its name explicitly.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// When this is null, selection only changes the outline and the list does not scroll.
        /// </summary>
        public CustomListView ListView { get; set; }
        public Action OnClick { get; set; }
        public Action OnLongClick { get; set; }

        /// <summary>
        /// Setting this directly changes the flag without running GCOnSelect or GCOnUnselect.
        /// </summary>
        public bool _GCSelected { get; set; }
        public bool GCSelected
        {
            get { return _GCSelected; }
            // Every assignment runs the select or unselect step, even when the value is unchanged.
            set
            {
                _GCSelected = value;
                if (value) GCOnSelect();
                else GCOnUnselect();
            }
        }
        /// <summary>
        /// Always reports true and ignores assignments, so every row can take controller focus.
        /// </summary>
        public bool GCIsSelectable
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// These fields raise no change notification, so a value assigned after binding does not
        /// refresh the row.
        /// </summary>
        public string Logo { get; set; }
        public string TeamColor { get; set; }
        public string City { get; set; }
        public string Date { get; set; }
        public string Content { get; set; }
        public string Type { get; set; }
        public string BadgeColor { get; set; }
        public string Id { get; set; }

        string _BorderColor;
        public string BorderColor
        {
            get { return _BorderColor; }
            set
            {
                _BorderColor = value;
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        /// <summary>
        /// Expects eight entries in this order: logo, team colour, city, date, content, type,
        /// badge colour, id.
        /// </summary>
        public NewsRowItem(string[] data)
        {
            // An array with fewer than eight entries throws IndexOutOfRangeException, and any
            // entries after the eighth are ignored.
            Logo = data[0];
            TeamColor = data[1];
            City = data[2];
            Date = data[3];
            Content = data[4];
            Type = data[5];
            BadgeColor = data[6];
            Id = data[7];

            // Starts with the outline used for the unselected state.
            BorderColor = Controller.GetHexString(Controller.Theme.SeparatorColor);
        }

        public void GCButtonA()
        {
            OnClick?.Invoke();
        }

        public void GCOnSelect()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                BorderColor = Controller.GetHexString(Controller.Theme.MainTextColor);
                // Centres the row without animation; this runs inside the queued action, after the
                // setter that triggered it has returned.
                ListView?.ScrollTo(this, ScrollToPosition.Center, false);
            });
        }

        public void GCOnUnselect()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                BorderColor = Controller.GetHexString(Controller.Theme.SeparatorColor);
            });
        }
    }
}
