/*
 * A page for choosing a scout's region and up to League.MAX_SCOUT_PROSPECT draft-eligible rookies
 * from that region for the scout to follow. The constructor fills the region picker, copies the
 * scout's prospects into Selected, picks a starting Region and then builds the list. Choosing a
 * new region in the picker clears the selection and rebuilds the list for that region. Taps add or
 * remove rows in Selected, rookies held by the user's other scouts are greyed and refused, and
 * long presses open a rookie card. The assign button writes the region and selection back to the
 * scout, runs the Update callback and pops the page.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Lists;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.View;
using LANTALIO.Visual;
using HLMCore.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.Lists {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScoutAssignment : HLMPage {

        DataListView Listview { get; set; }
        Country Region { get; set; }
        /// <summary>
        /// Rookie IDs chosen for this scout. They are kept in a new list made by ToList, so the
        /// scout itself is unchanged until BtnAssign_Clicked.
        /// </summary>
        List<int> Selected { get; set; }
        /// <summary>
        /// IDs of rookies in the current region that another scout of the user team already lists.
        /// SetList rebuilds this each time it runs.
        /// </summary>
        List<int> AlreadyScouted { get; set; }

        Scout Scout { get; set; }
        Action Update { get; set; }

        /// <summary>
        /// The picker names are built from this array in the same order, so picker.SelectedIndex
        /// indexes it directly.
        /// </summary>
        Country[] CountryArray { get; set; }

        public ScoutAssignment(Scout scout, Action update) : base(false) {
            Update = update;
            Scout = scout;
            InitializeComponent();
            Render();

            this.CountryArray = new Country[] { Country.CAN, Country.USA, Country.SWE, Country.FIN, Country.RUS, Country.WRD };
            string[] names = new string[CountryArray.Length];
            for (int i = 0; i < names.Length; i++) {
                names[i] = Hockey_Legacy_2.Model.Conv.GetFullCountry(CountryArray[i]);
            }

            picker.ItemsSource = names;

            Selected = Scout.Prospect.ToList();
            // With no stored assignment, the scout's own country is used if fewer than
            // MAX_SCOUT_REGION of the user's scouts cover it. Otherwise the first region in the
            // scout's familiarity order that still has room is used. If no region has room, Region
            // keeps its default value.
            if (!Scout.AssignementRegion.HasValue) {
                if (UserTeam.NbScout(Scout.Country) < League.MAX_SCOUT_REGION) {
                    // Enum values above 4 fold into WRD: a value of 5 gives WRD, while 3 keeps the
                    // scout's country.
                    Region = (int)Scout.Country > 4 ? Country.WRD : Scout.Country;
                }
                else {
                    var regions = Scout.GetOrderedRegionFamiliarity();
                    foreach (var region in regions) {
                        if (UserTeam.NbScout(region) < League.MAX_SCOUT_REGION) {
                            Region = region;
                            break;
                        }
                    }
                }
            }
            else {
                Region = Scout.AssignementRegion.Value;
            }
            // These need Region and Selected set first. SetList also rewires the game controller
            // for the new list.
            SetSelectedText();
            SetBadge();
            SetTitle();
            SetList();
            
            country.Source = Controller.GetFlag(Region, ImageSize.Medium);

            // The region change is applied when the picker loses focus, not on each index change.
            picker.Unfocused += Picker_Unfocused;
        }
        /// <summary>
        /// Registers the list and assign button for controller navigation. Y opens the region
        /// picker, X long-presses the focused RowItem and the trigger clicks the focused
        /// CustomLabel. Runs on every SetList so the handlers use the current Listview.
        /// </summary>
        void SetGameController() {
            GameControllerArray.ScrollView = Listview.ScrollView;
            GameControllerArray.AddListview(Listview, true);

            ButtonY = delegate {
                Device.BeginInvokeOnMainThread(() => {
                    picker.IsEnabled = true;
                    picker.Focus();
                });
            };
            ButtonX = delegate {
                IGameController ig = GameControllerArray.Get();
                // The type comparison is exact, so subclasses of RowItem are not matched.
                if (ig != null && ig.GetType() == typeof(RowItem)) {
                    RowItem item = (RowItem)ig;
                    item.OnLongClick.Invoke();
                }
            };

            Trigger = delegate (bool left) {
                IGameController ig = GameControllerArray.SecondaryGet();
                if (ig != null && ig.GetType() == typeof(CustomLabel)) {
                    CustomLabel item = (CustomLabel)ig;
                    item.OnClick.Invoke();
                }
            };

            LeftThumbStick = delegate (float x, float y) {
                LayoutFactory.ScrollViewScrollX(Listview, listContainer, x);
            };

            GameControllerArray.AddRow(new List<IGameController>() { btnAssign });
        }
        void SetList() {
            AlreadyScouted = new List<int>();
            // First pass: a region rookie goes into AlreadyScouted once, at the first other scout
            // found listing him; break stops further checks.
            foreach (Rookie p in League.RookieList.Where(x => x.DraftEligibility == League.Year).OrderByDescending(x => x.PointScout).Where(x => x.PlayingCountry == Region)) {
                foreach (Scout scout in UserTeam.ScoutList.Where(x => x.Id != Scout.Id)) {
                    if (scout.Id != Scout.Id && scout.Prospect.Contains(p.ID)) {
                        AlreadyScouted.Add(p.ID);
                        break;
                    }
                }
            }
            // Second pass uses the same filter and PointScout-descending order, so row i shows
            // rank i+1 within the region.
            listContainer.Children.Clear();
            List<string[]> tosend = new List<string[]>();
            List<int> tosendid = new List<int>();
            string[] header = { "#", "NAME", "POS", "PROJ" };

            int i = 0;
            List<int> alreadySelectedItem = new List<int>();
            List<int> alreadyScoutedItem = new List<int>();
            List<Color> colors = new List<Color>();
            foreach (Rookie p in League.RookieList.Where(x => x.PlayingCountry == Region && x.DraftEligibility == League.Year).OrderByDescending(x => x.PointScout)) {
                Color rowColor = i % 2 == 0 ? Theme.RowColor : Theme.AlternateRowColor;
                // Selected takes precedence. A rookie in both lists keeps its normal row color and
                // is marked selected, so it can still be removed.
                if (Selected.Contains(p.ID)) {
                    alreadySelectedItem.Add(i);
                }
                else if (AlreadyScouted.Contains(p.ID)) {
                    alreadyScoutedItem.Add(i);
                    rowColor = Color.LightGray;
                }
                tosend.Add(new string[] { (i + 1).ToString(), p.FirstName + " " + p.LastName, p.Position.ToString(), p.DraftClass.ToString() });
                tosendid.Add(p.ID);
                colors.Add(rowColor);
                i++;
            }

            Listview = new DataListView(tosend, header, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
            Listview.Width = new int[] { Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.Position), Controller.GetListWidth(ListWidth.TripleStat) };
            Listview.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center };
            // Row index to rookie ID mapping, read back by GetId in the tap and long-press
            // handlers.
            Listview.SetId(tosendid);

            Listview.UnselectedBackgroundColor = colors;
            Listview.Press = ListView_ItemTapped;
            Listview.LongPress = this.LongPress;
            Listview.Build();
            listContainer.Children.Add(Listview);

            // Selection is applied only after Build and after the list is added to the container.
            foreach (int selected in alreadySelectedItem) {
                Listview.Select(selected);
            }
            SetGameController();
        }

        void LongPress(object o) {
            var x = (IOnClick)o;
            // The clicked item's Text is read as a 1-based row number. For example, "3" gives row
            // 2, whose ID came from tosendid.
            var item = Convert.ToInt32(x.Text) - 1;
            Controller.Push(new RookieCard(League.GetRookie(Listview.GetId(item))), true);
        }
        async void ListView_ItemTapped(object o) {
            var x = (IOnClick)o;
            var item = Convert.ToInt32(x.Text) - 1;
            var id = Listview.GetId(item);
            // Removing an own pick is checked first, then the already-scouted refusal, then the
            // cap. If MAX_SCOUT_PROSPECT IDs are already selected, a new tap shows the error
            // instead.
            if (Selected.Contains(id)) {
                Selected.Remove(id);
                Listview.Select(item, true);
                Listview.Refresh();
            }
            else if (AlreadyScouted.Contains(id)) {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Notification("This prospect is already scouted", NotificationType.Error), true);
            }
            else if (Selected.Count() < League.MAX_SCOUT_PROSPECT) {
                Selected.Add(id);
                Listview.Select(item, true);
                Listview.Refresh();
            }
            else {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Notification("You have reached the maximum amount of prospects", NotificationType.Error), true);
            }
            SetSelectedText();
        }

        void SetSelectedText() {
            // Shows the count against the cap, e.g. "3/" followed by MAX_SCOUT_PROSPECT.
            lblCount.Text = Selected.Count().ToString() + "/" + League.MAX_SCOUT_PROSPECT;
        }
        void SetBadge() {
            // The badge reflects the scout's Region entry at the index for the current Region. It
            // is updated whenever Region changes.
            var motivation = Scout.GetRegionEnum(Scout.Region[Scout.GetRegionIndex(Region)]);
            countryBadge.BackgroundColor = Controller.GetColor(motivation);
            countryBadge.TextColor = Color.White;
            countryBadge.Text = motivation.ToString();
        }
        public override void SetColors() {
            btnAssign.BackgroundColor = Controller.GetPrimaryColor(UserTeam);
            btnAssign.TextColor = Color.White;
            stk.BackgroundColor = Controller.Theme.ContentColor;
        }
        public override void SetText() {
            SetTitle();
            btnAssign.Text = "SET ASSIGNMENT";
        }
        void SetTitle() {
            var region = Region;
            Title = Conv.GetFullCountry(region);
            Controller.SetTitle(Title);
        }
        public override void SetImages() {

        }
        public override void SetGestures() {
            // Tapping the filter area enables and focuses the picker, the same as button Y.
            btnAssign.OnClick = BtnAssign_Clicked;
            var tap = new TapGestureRecognizer();
            tap.Tapped += async (sender, e) => {
                Device.BeginInvokeOnMainThread(() => {
                    picker.IsEnabled = true;
                    picker.Focus();
                });


            };
            filter.GestureRecognizers.Add(tap);
        }

        void Picker_Unfocused(object sender, FocusEventArgs e) {
            var tmp = picker.SelectedIndex;
            // A negative index means nothing was chosen, so the current region and selection stay.
            // Otherwise the old picks are cleared, because they belong to the previous region's
            // list.
            if (tmp >= 0) {
                Region = CountryArray[tmp];
                Selected.Clear();
                SetSelectedText();
                SetBadge();
                SetTitle();
                SetList();
                country.Source = Controller.GetFlag(Region, ImageSize.Medium);
            }
        }

        async void BtnAssign_Clicked() {
            // The scout is updated before Update runs, so the callback sees the new region and
            // prospects. The page is then popped and the success notice is shown.
            Scout.SetAssignement(Region, 24, true);
            Scout.SetProspectList(Selected);
            Update.Invoke();
            Controller.Pop();
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Notification("Prospects updated", NotificationType.Success), true);
        }

        public override void SetToolbar() {

        }
    }
}
