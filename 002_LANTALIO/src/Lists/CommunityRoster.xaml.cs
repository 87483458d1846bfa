/*
 * Lists downloadable community rosters and namepacks as cards and installs the one the user picks.
 * CommunityRoster starts RosterStorage loading, and the storage's completion callback runs SetList
 * on the main thread. SetList merges, filters and sorts the items and wraps each RosterItem in a
 * CommunityRosterHolder. Each holder is both a card's binding context and a game-controller cell:
 * a tap, a long press or button A runs ClickAction, which checks Pro and offers the download.
 * Download saves a namepack as the active pack's namepack.txt, or unzips a roster pack into the
 * personal Rosters folder, and reports the result with a notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.View;
using LANTALIO.Visual;
using HLMCore.Model;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alert = LANTALIO.Notifications.Alert;
using Device = Xamarin.Forms.Device;

namespace LANTALIO.Lists
{
    public class CommunityRosterHolder : INotifyPropertyChanged,  IGameController
    {
        #region INotifyPropertyChanged Implementation
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Only the BorderColor setter raises this, so every other property is read once when a
        /// card binds.
        /// </summary>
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

        /// <summary>
        /// Raising the change lets the card frame's border follow game-controller selection.
        /// </summary>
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
        public bool _GCSelected { get; set; }
        /// <summary>
        /// Each assignment runs the select or unselect hook, even when the value does not change.
        /// </summary>
        public bool GCSelected
        {
            get => _GCSelected;
            set
            {
                _GCSelected = value;
                if (value) GCOnSelect();
                else GCOnUnselect();
            }
        }

        /// <summary>
        /// Every card can be selected, and assignments are ignored.
        /// </summary>
        public bool GCIsSelectable
        {
            get { return true; }
            set { }
        }
        /// <summary>
        /// SetList sets this so that selecting the card can scroll it into view. A null value skips
        /// the scroll.
        /// </summary>
        public CustomListView ListView { get; set; }

        public CommunityRosterHolder(RosterItem roster)
        {
            RosterItem = roster;
            Downloads = roster.Downloads;
            Author = roster.Author;
            Name = roster.Name;
            Description = roster.Description;
            Id = roster.FirestoreId.ToString();
            // Example: a Size of 2.5 ends the line with "- 2.50MB".
            Meta = Author + " on " + RosterItem.Date.ToShortDateString() + " - " + roster.Size.ToString("#0.00") + "MB";
            New = roster.IsNew;
            Verified = roster.IsVerified;
            DownloadsString = FormatNumber(Downloads);
            // A tap and a long press do the same thing.
            OnClick = () => ClickAction();
            OnLongClick = () => ClickAction();
        }

        /// <summary>
        /// Examples: 1234 gives "1,234"; 12345 gives "12.3K"; 99999 gives "100K", because 99.999
        /// rounds under "0.#"; 123456 recurses on 123 and gives "123K".
        /// </summary>
        private string FormatNumber(int num)
        {
            if (num >= 100000) return FormatNumber(num / 1000) + "K";
            if (num >= 10000) return (num / 1000D).ToString("0.#") + "K";
            return num.ToString("#,0");
        }

        /// <summary>
        /// Offers the roster for download. Bringing a roster in is a Pro feature, as the import of
        /// the roster selector is.
        /// </summary>
        private async void ClickAction()
        {
            // Without Pro, a Pro popup is shown and nothing is downloaded.
            if (!Controller.App.Pro)
            {
                await PopupNavigation.Instance.PushAsync(new ProNotification(null));
                return;
            }
            var buttons = LayoutFactory.GetButtons(new List<string>() { "DOWNLOAD", "CANCEL" }, new List<bool>() { false, true });
            buttons[0].OnClick = async () =>
            {
                // The alert is closed first so that the waiting popup Download pushes is the top
                // popup it later pops.
                await PopupNavigation.Instance.PopAsync();
                await Download();
            };
            buttons[1].OnClick = async () => await PopupNavigation.Instance.PopAsync();
            await PopupNavigation.Instance.PushAsync(new Alert(null, Name, Description, buttons));
        }

        /// <summary>
        /// Fetches the roster pack (a zip) into the rosters folder, extracts it like an import,
        /// and adds it to the roster list when it checks as valid. The download is counted once
        /// the roster is in.
        /// </summary>
        private async System.Threading.Tasks.Task Download()
        {
            // Checked before the waiting popup appears, so this early return leaves no popup to
            // close.
            if (!CrossConnectivity.Current.IsConnected)
            {
                Controller.Notification("No internet connection", NotificationType.Error);
                return;
            }
            // Each result branch pops this popup before showing its notification.
            await PopupNavigation.Instance.PushAsync(new WaitingNotification("Downloading..."));
            try
            {
                // A namepack is the "ID;FirstName;LastName" text of Roster.SaveNamepack; it becomes
                // the active pack's namepack and renames its players now and in new careers.
                if (RosterItem.Collection == "namepack")
                {
                    using (WebClient wc = new WebClient())
                    {
                        // The file goes into the active roster's root folder as namepack.txt.
                        await wc.DownloadFileTaskAsync(new Uri(RosterItem.URL), Path.Combine(Hockey_Legacy_2.Model.League.ActiveRoster.RootPath, "namepack.txt"));
                    }
                    await PopupNavigation.Instance.PopAsync();
                    // The download count is updated only when LoadNamePack accepts the file.
                    if (Hockey_Legacy_2.Model.League.LoadNamePack())
                    {
                        await DependencyService.Get<IHLM>().UpdateDownloadCount(RosterItem.Collection, RosterItem.FirestoreId);
                        Controller.Notification("Namepack downloaded", NotificationType.Success);
                    }
                    else
                    {
                        Controller.Notification("Invalid namepack", NotificationType.Error);
                    }
                    return;
                }
                // A fresh GUID in the name gives each download its own archive and its own
                // extraction folder.
                string path = Controller.GetPersonnalPath() + "/Rosters/" + "roster" + Guid.NewGuid().ToString() + ".hlr";
                using (WebClient wc = new WebClient())
                {
                    await wc.DownloadFileTaskAsync(new Uri(RosterItem.URL), path);
                }
                // Unpacks into a folder at the same path without ".hlr", then removes the archive.
                ZipFile.ExtractToDirectory(path, path.Replace(".hlr", ""));
                File.Delete(path);
                // Removes a "_MACOSX" folder at the top of the Rosters folder if one exists.
                if (Directory.Exists(Controller.GetPersonnalPath() + "/Rosters/_MACOSX")) Directory.Delete(Controller.GetPersonnalPath() + "/Rosters/_MACOSX", true);

                Roster r = new Roster(path.Replace(".hlr", ""));
                await PopupNavigation.Instance.PopAsync();
                // Only a valid roster is added to Controller.Rosters and counted as a download.
                if (r.IsValid())
                {
                    Controller.Rosters.Add(r);
                    await DependencyService.Get<IHLM>().UpdateDownloadCount(RosterItem.Collection, RosterItem.FirestoreId);
                    Controller.Notification("Roster downloaded", NotificationType.Success);
                }
                else
                {
                    Controller.Notification("Invalid roster", NotificationType.Error);
                }
            }
            catch (Exception)
            {
                // Any exception inside the try pops the top popup and reports a generic failure.
                await PopupNavigation.Instance.PopAsync();
                Controller.Notification("Download failed", NotificationType.Error);
            }
        }

        /// <summary>
        /// Button A acts like a tap.
        /// </summary>
        public void GCButtonA()
        {
            OnClick?.Invoke();
        }

        public void GCOnSelect()
        {
            // Posts the border change and the scroll to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                BorderColor = Controller.Theme.MainTextColor;
                ListView?.ScrollTo(this, ScrollToPosition.Center, true);
            });
        }

        public void GCOnUnselect()
        {
            // Hiding the border marks the card as no longer selected.
            Device.BeginInvokeOnMainThread(() => { BorderColor = Color.Transparent; });
        }
    }

    /// <summary>
    /// Community rosters: the list kept by RosterStorage, with the namepacks of League.NamePacks,
    /// filtered by type (All, New, Verified) and by a search text. A tap on a row downloads it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommunityRoster : HLMPage
    {
        private RosterStorage Storage { get; set; }
        private CustomListView Listview { get; set; }
        private ObservableCollection<CommunityRosterHolder> Items { get; set; }
        /// <summary>
        /// 0 All, 1 New, 2 Verified, as GetCommunityRosterFilter numbers them.
        /// </summary>
        private int SelectedFilter { get; set; }
        /// <summary>
        /// Empty or whitespace means no text search.
        /// </summary>
        private string SearchText { get; set; }

        public CommunityRoster() : base(false)
        {
            // Start with all types and no search text.
            SelectedFilter = 0;
            SearchText = "";

            InitializeComponent();
            Render();

            // A loading placeholder is shown and the list hidden until SetList runs.
            LayoutFactory.GetNothingYet(stkNothing, "Loading...");
            listContainer.IsVisible = false;

            Storage = new RosterStorage();
            // Hooked before Load starts, so the storage's completion is not missed.
            Storage.OnCompleted = () => Device.BeginInvokeOnMainThread(SetList);
            Load();
        }

        private async void Load()
        {
            await Storage.Load();
            // Offline with no fresh cache, the storage never completes and nothing can be shown.
            if (Storage.Rosters.Count == 0 && !CrossConnectivity.Current.IsConnected)
            {
                stkNothing.Children.Clear();
                LayoutFactory.GetNothingYet(stkNothing, "No internet connection");
            }
        }

        private void SetList()
        {
            // The namepacks are appended each time the list is built, so they pass through the
            // same filters as rosters.
            IEnumerable<RosterItem> rosters = Storage.Rosters.Concat(Hockey_Legacy_2.Model.League.NamePacks);
            if (SelectedFilter == 1)
            {
                rosters = rosters.Where(x => x.IsNew);
            }
            else if (SelectedFilter == 2)
            {
                rosters = rosters.Where(x => x.IsVerified);
            }
            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                string search = SearchText.ToLower();
                // The search ignores case and treats a null name, author or description as empty.
                // For example, "ice" matches the author "Ice Cold".
                rosters = rosters.Where(x => (x.Name ?? "").ToLower().Contains(search) || (x.Author ?? "").ToLower().Contains(search) || (x.Description ?? "").ToLower().Contains(search));
            }

            listContainer.Children.Clear();
            // A new list view is created on every call, and each holder below keeps a reference to
            // it.
            Listview = new CustomListView(ListViewCachingStrategy.RecycleElement)
            {
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Footer = "",
                HasUnevenRows = true
            };

            Items = new ObservableCollection<CommunityRosterHolder>();
            // Newest items come first.
            foreach (RosterItem item in rosters.OrderByDescending(x => x.Date))
            {
                var holder = new CommunityRosterHolder(item);
                holder.ListView = Listview;
                Items.Add(holder);
            }

            stkNothing.Children.Clear();
            // With no match, the "Nothing yet!" placeholder replaces the list.
            if (Items.Count == 0)
            {
                LayoutFactory.GetNothingYet(stkNothing, "Nothing yet!");
                listContainer.IsVisible = false;
                stkNothing.IsVisible = true;
            }
            else
            {
                listContainer.IsVisible = true;
                stkNothing.IsVisible = false;
            }

            Listview.ItemTemplate = GetTemplate();
            Listview.ItemsSource = Items;
            listContainer.Children.Add(Listview);

            // Controller rows are rebuilt to match the cards, one single-cell row each. The first
            // card is selected when there is one.
            GameControllerArray.ClearRows();
            foreach (CommunityRosterHolder holder in Items)
            {
                GameControllerArray.AddRow(new List<IGameController>() { holder });
            }
            if (Items.Count > 0)
            {
                GameControllerArray.SetActive(0, 0);
            }
        }

        private void OnApply(object[] arr)
        {
            // The filter sheet passes the type index first and the search text second. A null
            // search becomes an empty string.
            SelectedFilter = Convert.ToInt32(arr[0]);
            SearchText = arr[1] == null ? "" : arr[1].ToString();
            SetList();
        }

        /// <summary>
        /// One card per roster: name with New and Verified tags, author line, description and
        /// download count. A tap runs the holder's OnClick.
        /// </summary>
        private DataTemplate GetTemplate()
        {
            // The factory runs once for each cell that is created.
            return new DataTemplate(() =>
            {
                var name = new Label { FontSize = 16, FontAttributes = FontAttributes.Bold, TextColor = Theme.MainTextColor, HorizontalOptions = LayoutOptions.StartAndExpand };
                name.SetBinding(Label.TextProperty, new Binding("Name"));

                var isNew = new Label { Text = "NEW", FontSize = 11, FontAttributes = FontAttributes.Bold, TextColor = Color.White, BackgroundColor = Theme.HLMRed, Padding = new Thickness(5, 2), VerticalOptions = LayoutOptions.Center };
                isNew.SetBinding(Label.IsVisibleProperty, new Binding("New"));

                var verified = new Label { Text = "VERIFIED", FontSize = 11, FontAttributes = FontAttributes.Bold, TextColor = Color.White, BackgroundColor = Color.Green, Padding = new Thickness(5, 2), VerticalOptions = LayoutOptions.Center };
                verified.SetBinding(Label.IsVisibleProperty, new Binding("Verified"));

                var meta = new Label { FontSize = 12, TextColor = Theme.LightTextColor };
                meta.SetBinding(Label.TextProperty, new Binding("Meta"));

                var description = new Label { FontSize = 13, TextColor = Theme.MainTextColor };
                description.SetBinding(Label.TextProperty, new Binding("Description"));

                var downloads = new Label { FontSize = 12, TextColor = Theme.LightTextColor, HorizontalOptions = LayoutOptions.End };
                downloads.SetBinding(Label.TextProperty, new Binding("DownloadsString", stringFormat: "{0} downloads"));

                var frame = new Frame
                {
                    Margin = new Thickness(10, 5),
                    Padding = new Thickness(10),
                    HasShadow = false,
                    CornerRadius = 5,
                    BackgroundColor = Theme.ItemColor,
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Spacing = 5,
                        Children =
                        {
                            new StackLayout { Orientation = StackOrientation.Horizontal, Children = { name, isNew, verified } },
                            meta,
                            description,
                            downloads
                        }
                    }
                };
                // Binds to the holder's notifying BorderColor, which is how selection shows on the
                // card.
                frame.SetBinding(Frame.BorderColorProperty, new Binding("BorderColor"));

                var tap = new TapGestureRecognizer();
                // The holder is read from BindingContext at tap time, because recycled cells are
                // rebound to other holders.
                tap.Tapped += (sender, e) => (frame.BindingContext as CommunityRosterHolder)?.OnClick?.Invoke();
                frame.GestureRecognizers.Add(tap);

                return new CustomViewCell() { View = frame };
            });
        }

        public override void SetColors()
        {
            layout.BackgroundColor = Theme.ContentColor;
        }

        public override void SetText()
        {
            Title = "Community Rosters";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
        }

        public override void SetToolbar()
        {
            // A new sheet is built on each press, seeded with the current search text and filter.
            InitToolbar();
            AddToolbarItem("Filter", "icfilter.png", async () =>
            {
                await Controller.PushNotification(new BottomSheet(LayoutFactory.GetCommunityRosterFilter(SearchText, SelectedFilter, OnApply)));
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Set after base.OnAppearing so this color stays on the toolbar.
            Controller.SetToolbarColor(Theme.HLMRed);
        }
    }
}
