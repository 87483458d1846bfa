/*
 * Shows a scrollable list of past trades. TradeHistory reads League.TradeHistory and filters it by
 * team, player, trade id and year. It puts the entries at the end of that list first, keeps at
 * most 50, and wraps each TradeOffer2 in a TradeHistoryHolder drawn through one shared
 * DataTemplate in a CustomListView. Each holder works out its display strings, row visibility
 * flags, team colours, logos and an id string once, when it is built. Tapping a holder opens a
 * popup with one button per traded player, and that button pushes a PlayerCard. Holders also act
 * as IGameController entries, so GameControllerArray can move a highlighted border through the
 * list and scroll to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using LANTALIO.Renderer;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.View;
using Hockey_Legacy_2.Model;
using HLMCore.Model;

using Rg.Plugins.Popup.Extensions;
using LANTALIO.Visual;
using Alert = LANTALIO.Notifications.Alert;
using Device = Xamarin.Forms.Device;

namespace LANTALIO.Lists
{
    /// <summary>
    /// One row of trade history. Only BorderColor raises PropertyChanged, so every other property
    /// is meant to be set once in the constructor and not changed later.
    /// </summary>
    public class TradeHistoryHolder : INotifyPropertyChanged, IGameController
    {
        #region INOTIFYPROPERTYCHANGED IMPLEMENTATION

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        private Color _BorderColor;

        #region PUBLIC PROPERTIES

        public Team One { get; set; }
        public Team Two { get; set; }

        public string ColorOne { get; set; }
        public string ColorTwo { get; set; }

        public string LogoOne { get; set; }
        public string LogoTwo { get; set; }

        public string HomeOne { get; set; }
        public string HomeTwo { get; set; }
        public string HomeThree { get; set; }
        public string HomeFour { get; set; }
        public string HomeFive { get; set; }

        public string AwayOne { get; set; }
        public string AwayTwo { get; set; }
        public string AwayThree { get; set; }
        public string AwayFour { get; set; }
        public string AwayFive { get; set; }

        public bool VisibleFive { get; set; }
        public bool VisibleFour { get; set; }
        public bool VisibleThree { get; set; }
        public bool VisibleTwo { get; set; }

        public string IdString { get; set; }

        public string DateText { get; set; }

        public Action OnClick { get; set; }
        public Action OnLongClick { get; set; }

        public bool _GCSelected { get; set; }
        /// <summary>
        /// Setting this property has side effects: true runs GCOnSelect and false runs
        /// GCOnUnselect, even when the value does not change.
        /// </summary>
        public bool GCSelected
        {
            get
            {
                return _GCSelected;
            }
            set
            {
                _GCSelected = value;
                if (value)
                {
                    GCOnSelect();
                }
                else
                {
                    GCOnUnselect();
                }
            }
        }

        /// <summary>
        /// Every trade row can always be selected; assigning this property has no effect.
        /// </summary>
        public bool GCIsSelectable
        {
            get
            {
                return true;
            }
            set
            {

            }
        }

        public string Year { get; set; }

        public CustomListView ListView { get; set; }

        /// <summary>
        /// This is the only property that notifies the view, because selection changes it after the
        /// cell is already shown.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return _BorderColor;
            }
            set
            {
                _BorderColor = value;
                OnPropertyChanged("BorderColor");
            }
        }
        #endregion

        /// <summary>
        /// fromThisCard is the player whose page opened the list, or null. That player's own id and
        /// pick entry are left as "-1" in IdString, so the row lists only the other assets.
        /// </summary>
        public TradeHistoryHolder(TradeOffer2 offer, Player fromThisCard)
        {
            #region IdString

            // Slots fill in order: players first, then picks. A matching player still uses up its
            // slot. For example, PlayerOneId {12, 7}, one pick with [3] = 30, and fromThisCard.ID
            // 7 give {"12","-1","-30","-1","-1"}.
            string[] p1 = { "-1", "-1", "-1", "-1", "-1" };

            int i = 0;

            foreach (int id in offer.PlayerOneId)
            {
                if (fromThisCard == null || fromThisCard.ID != id)
                {
                    p1[i] = id.ToString();
                }
                i++;
            }

            foreach (int[] pick in offer.PickOneId)
            {

                // Pick arrays shorter than four elements are skipped and do not use up a slot.
                // Picks are written as the negative of element 3, which keeps them apart from
                // player ids.
                if (pick.Length >= 4)
                {
                    if (fromThisCard == null || fromThisCard.ID != pick[3])
                    { 
                        p1[i] = (-pick[3]).ToString();
                    }

                    i++;
                }
            }

            string[] p2 = { "-1", "-1", "-1", "-1", "-1" };

            i = 0;

            foreach (int id in offer.PlayerTwoId)
            {
                if (fromThisCard == null || fromThisCard.ID != id)
                {
                    p2[i] = id.ToString();
                }
                i++;
            }

            foreach (int[] pick in offer.PickTwoId)
            {

                if (pick.Length >= 4)
                {
                    if (fromThisCard == null || fromThisCard.ID != pick[3])
                    {
                        p2[i] = (-pick[3]).ToString();
                    }

                    i++;
                }
            }

            // IdString starts as null, and concatenating null gives an empty string. The result is
            // ten tokens, each ending in ";": five for side one, then five for side two.
            foreach (string s in p1)
            {
                IdString = IdString + s + ";";
            }

            foreach (string s in p2)
            {
                IdString = IdString + s + ";";
            }

            #endregion

            One = League.GetTeam(offer.OneId);
            Two = League.GetTeam(offer.TwoId);

            ColorOne = Controller.GetHexString(Controller.GetPrimaryColor(One));
            ColorTwo = Controller.GetHexString(Controller.GetPrimaryColor(Two));

            LogoOne = Controller.GetTeamLogo(One, ImageSize.Medium, false);
            LogoTwo = Controller.GetTeamLogo(Two, ImageSize.Medium, false);

            BorderColor = Color.Transparent;

            // Slots 0 to 4 follow the same order as IdString, players then picks, but they always
            // show every asset, including fromThisCard.
            HomeOne = SetValue(0, offer.PlayerOneId, offer.PickOneId, offer.PlayerOneName);
            HomeTwo = SetValue(1, offer.PlayerOneId, offer.PickOneId, offer.PlayerOneName);
            HomeThree = SetValue(2, offer.PlayerOneId, offer.PickOneId, offer.PlayerOneName);
            HomeFour = SetValue(3, offer.PlayerOneId, offer.PickOneId, offer.PlayerOneName);
            HomeFive = SetValue(4, offer.PlayerOneId, offer.PickOneId, offer.PlayerOneName);

            AwayOne = SetValue(0, offer.PlayerTwoId, offer.PickTwoId, offer.PlayerTwoName);
            AwayTwo = SetValue(1, offer.PlayerTwoId, offer.PickTwoId, offer.PlayerTwoName);
            AwayThree = SetValue(2, offer.PlayerTwoId, offer.PickTwoId, offer.PlayerTwoName);
            AwayFour = SetValue(3, offer.PlayerTwoId, offer.PickTwoId, offer.PlayerTwoName);
            AwayFive = SetValue(4, offer.PlayerTwoId, offer.PickTwoId, offer.PlayerTwoName);

            // There is no flag for the first row; it is always shown. Rows two to five appear when
            // either side has text in that slot.
            VisibleFive = HomeFive != "" || AwayFive != "";
            VisibleFour = HomeFour != "" || AwayFour != "";
            VisibleThree = HomeThree != "" || AwayThree != "";
            VisibleTwo = HomeTwo != "" || AwayTwo != "";


            DateText = offer.Date.ToLongDateString();
            Year = offer.Date.Year.ToString();

            // A tap and a long press do the same thing. Each closure captures this row's offer.
            OnClick = () =>
            {
                ClickAction(offer);
            };

            OnLongClick = () =>
            {
                ClickAction(offer);
            };
        }

        /// <summary>
        /// The player list goes side two first, then side one. Ids with no active player fall back
        /// to the retired list and that year's saved record. Ids still not found are dropped from
        /// both l and names, so button i always matches l[i].
        /// </summary>
        private void ClickAction(TradeOffer2 offer)
        {
            #region Players Clicked

            List<int> ids = new List<int>();

            ids.AddRange(offer.PlayerTwoId);
            ids.AddRange(offer.PlayerOneId);

            List<Player> l = new List<Player>();

            List<string> names = new List<string>();
            List<bool> bolds = new List<bool>();

            foreach (int b in ids)
            {
                Player p = League.GetPlayer(b, true);

                if(p == null)
                {
                    Retired r = League.RetiredList.FirstOrDefault(x => x.Id == b);
                    if(r != null)
                    {
                        p = League.SaveFile.GetRetired(r.Year, r.Id);
                    }
                }

                if (p != null)
                {
                    l.Add(p);

                    names.Add(p.ShortName);

                    bolds.Add(false);
                }
            }

            // CANCEL is always added last, so the loop below can pick it out as the button at
            // index Count - 1. If no players resolve, it is the only button.
            names.Add("CANCEL");
            bolds.Add(true);

            List<CustomButton> buttons = LayoutFactory.GetButtons(names, bolds);

            for (int i = 0; i < buttons.Count; i++)
            {
                if (i == buttons.Count - 1)
                {
                    buttons[i].OnClick = () =>
                    {
                        Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    };
                }
                else
                {
                    // The loop variable i is shared by every iteration, so a closure that used it
                    // would see its final value. The copy i2 fixes the index for each button.
                    int i2 = i;

                    List<Player> pl = l;

                    buttons[i].OnClick = () =>
                    {
                        // The popup is closed before the player card is pushed, so the card does
                        // not open underneath the alert.
                        Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                        Controller.Push(new PlayerCard(pl[i2], true), true);
                    };
                }
            }

            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Alert(League.UserTeam, "", "", buttons, true, true), true);

            #endregion
        }

        /// <summary>
        /// Returns the text for slot index. Indexes below the player count name a player. Active
        /// players show ShortFirstName + LastName; players not found use the stored name with "
        /// (R)". Higher indexes move into picks. With 2 players and 2 picks, index 3 becomes
        /// picks[1] and index 4 gives "".
        /// </summary>
        private string SetValue(int index, List<int> player, List<int[]> picks, List<string> names)
        {
            if (index < player.Count)
            {
                Player p = League.GetPlayer(player[index], true);

                if(p == null)
                {
                    return names[index] + " (R)";
                }

                return p.ShortFirstName + p.LastName;
            }
            else if (index - player.Count < picks.Count)
            {
                index = index - player.Count;

                Team t = League.GetTeam(picks[index][0]);

                // Pick element 0 is a team id looked up for its short city, element 1 gets an
                // ordinal suffix followed by "Round", and element 2 is printed first.
                return picks[index][2].ToString() + " " + Controller.GetFullIntSuffix(picks[index][1], true) + " Round (" + t.ShortCity + ")";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// The controller's A button acts like a tap.
        /// </summary>
        public void GCButtonA()
        {
            OnClick?.Invoke();
        }

        /// <summary>
        /// The border and scroll changes run on the UI thread, because the controller may set
        /// GCSelected from somewhere else. ListView may be null, and then only the border changes.
        /// </summary>
        public void GCOnSelect()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                BorderColor = Controller.Theme.MainTextColor;

                ListView?.ScrollTo(this, ScrollToPosition.Center, true);
            });
        }

        public void GCOnUnselect()
        {
            Device.BeginInvokeOnMainThread(()=>
            {
                BorderColor = Color.Transparent;

            });
        }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TradeHistory : HLMPage
    {
        #region VIEW ATTRIBUTES

        private DataTemplate Template { get; set; }
        private ObservableCollection<TradeHistoryHolder> Items { get; set; }

        private CustomListView Listview { get; set; }

        private BottomSheet Filter { get; set; }

        #endregion

        #region CLASS ATTRIBUTES

        private List<Team> Teams { get; set; }
        private string SelectedTeam { get; set; }
        private string SelectedYear { get; set; }

        private bool HasToolbar { get; set; }
        #endregion

        private Player Player { get; set; }

        private int ID { get; set; }

        /// <summary>
        /// The default page shows the Filter toolbar and lists all trades. ID -1 switches off the
        /// single-trade filter in GetList.
        /// </summary>
        public TradeHistory() : base(true)
        {
            ID = -1;

            HasToolbar = true;

            InitializeComponent();
            Render();

            // Template must be set before Constructor runs, because SetList assigns it to the list
            // view as the item template.
            Template = GetTemplate();

            Constructor();
        }

        /// <summary>
        /// Lists only trades that include this player, with no toolbar. Rows also leave out this
        /// player's own id from IdString.
        /// </summary>
        public TradeHistory(Player player) : base(true)
        {
            ID = -1;
            Player = player;

            HasToolbar = false;

            InitializeComponent();
            Render();

            Template = GetTemplate();

            Constructor();
        }

        /// <summary>
        /// Shows only the trade with this Id, as long as it is 0 or more; there is no toolbar.
        /// </summary>
        public TradeHistory(int id) : base(true)
        {
            ID = id;
            HasToolbar = false;

            InitializeComponent();
            Render();

            Template = GetTemplate();

            Constructor();
        }

        /// <summary>
        /// Rebuilds controller navigation as one single-column row per holder, then puts the cursor
        /// on the first row. SetList calls this only when there is at least one item.
        /// </summary>
        private void SetGameController()
        {
            GameControllerArray.ClearRows();

            if (Items != null)
            {
                foreach (TradeHistoryHolder p in Items)
                {
                    GameControllerArray.AddRow(new List<IGameController>() { p });
                }

                GameControllerArray.SetActive(0, 0);
            }
        }

        /// <summary>
        /// Both filters start as "All". The filter sheet lists teams sorted by city and calls
        /// OnApply when its selection is applied.
        /// </summary>
        private void Constructor()
        {
            SelectedTeam = "All";
            SelectedYear = "All";

            Teams = (from x in League.TeamList orderby x.CityName ascending select x).ToList();

            Filter = new BottomSheet(LayoutFactory.GetTeamAndSeasonSelectionFilter(Teams, (arr) =>
            {
                OnApply(arr);
            }));

            LayoutFactory.GetNothingYet(stkNothing, "Nothing yet!");

            SetList();
        }

        /// <summary>
        /// arr[0] is a team city name or "All", and arr[1] is a year string or "All". A team is
        /// matched by CityName, so the name must match a team exactly.
        /// </summary>
        private void OnApply(object[] arr)
        {
            SelectedTeam = (string)arr[0];
            SelectedYear = (string)arr[1];

            if (SelectedTeam == "All")
            {
                Items = GetList(null, Player, ID, SelectedYear);
            }
            else
            {
                Items = GetList((from x in League.TeamList where x.CityName == SelectedTeam select x).First(), Player, ID, SelectedYear);
            }


            SetList(Items);
        }

        /// <summary>
        /// A non-empty list is attached and gets controller navigation. An empty list only switches
        /// visibility to the "Nothing yet!" panel.
        /// </summary>
        private void SetList(ObservableCollection<TradeHistoryHolder> list)
        {
            if (list.Count > 0)
            {
                listContainer.IsVisible = true;

                stkNothing.IsVisible = false;

                Items = list;

                Listview.ItemTemplate = Template;
                Listview.ItemsSource = Items;

                SetGameController();
            }
            else
            {
                listContainer.IsVisible = false;

                stkNothing.IsVisible = true;
            }

        }

        /// <summary>
        /// Rebuilds the list view from scratch. Listview is assigned before GetList runs because
        /// each holder stores a reference to it for ScrollTo.
        /// </summary>
        private void SetList()
        {
            listContainer.Children.Clear();

            // RecycleElement reuses cells while scrolling, so each cell is built once by the
            // template and then shown with different rows.
            Listview = new CustomListView(ListViewCachingStrategy.RecycleElement)
            {
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Footer = "",
                HasUnevenRows = true
            };

            // This uses the page's Player and ID but never a team, so the first load is not
            // filtered by team even if a team filter was chosen before.
            SetList(GetList(null, Player, ID, SelectedYear));

            listContainer.Children.Add(Listview);
        }

        private ObservableCollection<TradeHistoryHolder> GetList(Team team, Player player, int id, string year)
        {
            ObservableCollection<TradeHistoryHolder> list = new ObservableCollection<TradeHistoryHolder>();

            List<TradeOffer2> history = League.TradeHistory.ToList();

            if (team != null)
            {
                history = history.Where(x => x.OneId == team.ID || x.TwoId == team.ID).ToList();
            }

            if (player != null)
            {
                // Keeps trades where the player id appears on either side as a player; picks are
                // not checked.
                history = history.Where(x => x.PlayerOneId.Where(y => y == player.ID).Count() > 0 || x.PlayerTwoId.Where(y => y == player.ID).Count() > 0).ToList();
            }

            // The id filter applies only when neither a team nor a player is given.
            if (team == null && player == null && id >= 0)
            {
                history = history.Where(x => x.Id == id).ToList();
            }

            // The year is compared as text against the trade date's year, for example "2031".
            if (year != "All")
            {
                history = history.Where(x => x.Date.Year.ToString() == year).ToList();
            }


            // Reversing and then taking 50 keeps the last 50 matching entries of
            // League.TradeHistory, starting from the end. With 120 matches, the rows are entries
            // 120 down to 71.
            history.Reverse();

            foreach (TradeOffer2 to in history.Take(50))
            {
                // Passes the page's Player, not the player argument, as the card to leave out.
                // Holders get the current Listview so that selecting a row can scroll it.
                var h = new TradeHistoryHolder(to, Player)
                {
                    ListView = Listview
                };

                list.Add(h);
            }

            return list;
        }

        public DataTemplate GetTemplate()
        {
            return new DataTemplate(() =>
            {
                // Every cell gets the same layout from the factory, built with a null argument.
                StackLayout s = LayoutFactory.GetTradeHistoryItem(null);

                CustomViewCell c = new CustomViewCell()
                {
                    View = s
                };

                return c;
            });
        }

        public override void SetColors()
        {
            layout.BackgroundColor = Theme.ContentColor;
        }

        /// <summary>
        /// The title is also passed to Controller.SetTitle, so the shared title shows the page
        /// name.
        /// </summary>
        public override void SetText()
        {
            Title = "Trade History";

            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {

        }

        public override void SetGestures()
        {

        }

        /// <summary>
        /// Only the default constructor sets HasToolbar. The player and trade-id pages have no
        /// filter button, so their filters cannot be changed.
        /// </summary>
        public override void SetToolbar()
        {
            if (HasToolbar)
            {
                InitToolbar();
                AddToolbarItem("Filter", "icfilter.png", async () =>
                {
                    await Controller.PushNotification(Filter);
                });
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();


        }
    }
}
