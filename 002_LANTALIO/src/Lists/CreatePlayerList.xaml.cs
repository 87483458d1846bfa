/*
 * Shows the league's custom players and custom rookies in one sortable, filterable table and lets
 * the user create, edit or delete them. SetList rebuilds the whole table from League.CustomPlayer
 * and then League.CustomRookie. Each row carries its position number in a hidden first column, and
 * SetId maps that number back to a player ID. Tapping a row reads the hidden number, finds the
 * player and offers edit, delete or cancel in a popup. Create and edit push a CreatePlayer page
 * that is handed SetList, while delete calls SetList itself.
 */
using FFImageLoading.Forms;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.View;
using LANTALIO.Visual;
using Hockey_Legacy_2.Model;
using Plugin.LatestVersion;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alert = LANTALIO.Notifications.Alert;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.Lists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreatePlayerList : HLMPage
    {
        /// <summary>
        /// Built once, so badge selections survive between openings of the filter sheet.
        /// </summary>
        private List<Badge> PositionsFilter { get; set; }
        public CreatePlayerList() : base(false)
        {
            InitializeComponent();
            Render();

            // The badge order ALL, LW, C, RW, D, G matches the values 0 to 5 tested in the filter
            // callback in SetToolbar; only ALL starts active.
            PositionsFilter = LayoutFactory.SetBadgeList(new string[] { "ALL", "LW", "C", "RW", "D", "G" });
            PositionsFilter[0].SetActive(true);
            SetList();
            // Adds the app's bottom margin to the usual 10-unit bottom margin.
            btnCreate.Margin = new Thickness(10, 10, 10, 10 + Controller.App.BottomMargin);
        }

        private DataListView Listview { get; set; }
        private void SetList()
        {
            // Clearing first lets SetList run again after a create, edit or delete and replace the
            // old table instead of adding a second one.
            listContainer.Children.Clear();
            List<string[]> item = new List<string[]>();
            List<int> IDs = new List<int>();
            // The first column has no title and is given width 0, so it holds the row number out
            // of sight.
            string[] title=new string[] { "", "NAME", "AGE", "POS", "OVR", "TYPE", "POTENTIAL", "CONTRACT" };
            List<Color[]> b = new List<Color[]>();
            // The counter runs through both loops, so rookies number on from the players: with 3
            // custom players, the first rookie is row "3".
            int index = 0;
            foreach(var p in League.CustomPlayer)
            {
                // Shows "$0M" when there is no contract or it has expired.
                item.Add(new string[] {index.ToString(), " " + p.ShortFirstName + p.LastName, p.Age.ToString(), p.Position.ToString(), p.Overall.ToString(), p.PlayerType.ToString(), p.GetPotentialString(), (p.Contract != null && !p.Contract.IsExpired) ? p.Contract.ToShortString() : "$0M"});
                var c = LayoutFactory.GenerateColorArray(title.Length);
                // Only column 6, POTENTIAL, gets a colour, taken from the player's Motivation.
                c[6] = Controller.GetColor(p.Motivation);
                IDs.Add(p.ID);
                b.Add(c);
                index++;
            }
            foreach (var p in League.CustomRookie)
            {
                item.Add(new string[] { index.ToString(), " " + p.ShortFirstName + p.LastName, p.Age.ToString(), p.Position.ToString(), p.Overall.ToString(), p.PlayerType.ToString(), p.GetPotentialString(), (p.Contract != null && !p.Contract.IsExpired) ? p.Contract.ToShortString() : "$0M" });
                var c = LayoutFactory.GenerateColorArray(title.Length);
                c[6] = Controller.GetColor(p.Motivation);
                IDs.Add(p.ID);
                b.Add(c);
                index++;
            }


            // Width and TextAlignment each hold one entry per title column, eight in all.
            Listview = new DataListView(item,title,Theme.RowColor,Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
            {
                Width = new int[] { 0, Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Position), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.Potential), Controller.GetListWidth(ListWidth.Contract)},
                TextAlignment= new TextAlignment[] { TextAlignment.Center, TextAlignment.Start,TextAlignment.Center,TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center,TextAlignment.Center }
            };
            Listview.SetId(IDs);
            Listview.AddBadge(b);
            Listview.Press = ListView_ItemTapped;
            Listview.Build();
            listContainer.Children.Add(Listview);
            // Each header gets a sort rule suited to its data: name, numbers for AGE and OVR, text
            // for POS and TYPE, and dedicated rules for potential and salary. Column 0 has none.
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.ShortName, 1), 1);
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.Number, 2), 2);
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.Text, 3), 3);
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.Number, 4), 4);
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.Text, 5), 5);
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.Potential, 6), 6);
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.SalaryYear, 7), 7);

            // Registers the table and the create button for controller-style navigation and puts
            // focus on the first entry.
            GameControllerArray.AddListview(Listview, false);
            GameControllerArray.SetForceListViewScroll(Listview);
            GameControllerArray.AddRow(new List<IGameController>() { btnCreate });
            GameControllerArray.SetActive(0, 0);
        }

        private async void ListView_ItemTapped(object o)
        {
            // The tapped item's Text is the hidden row number written in SetList; GetId turns it
            // back into the player ID.
            int index = Convert.ToInt32(((IOnClick)o).Text);
            int id = Listview.GetId(index);
            Player p = League.GetCustomPlayer(id);
            List<CustomButton> buttons = LayoutFactory.GetButtons(new List<string>() { "EDIT", "DELETE", "CANCEL" }, new List<bool>() { false, false, true });
            buttons[0].Clicked += async (s, e2) =>
            {
                // Opens the editor for this player, then closes the action popup.
                Controller.Push(new CreatePlayer(p, SetList, false),false);
                await PopupNavigation.Instance.PopAsync();
            };
            buttons[1].Clicked += async (s, e2) =>
             {
                 // A matching ID in the rookie list means the player is removed there; otherwise
                 // it is removed from the custom players. After that it also leaves the active
                 // roster, and the table is rebuilt before the popup closes.
                 if(League.CustomRookie.Count(x=> x.ID==p.ID)>0)
                     League.CustomRookie.RemoveAll(x => x.ID == p.ID);
                     else
                    League.CustomPlayer.RemoveAll(x => x.ID == p.ID);
                League.ActiveRoster.DeletePlayer(p.ID);
                SetList();
                await PopupNavigation.Instance.PopAsync();
                await PopupNavigation.Instance.PushAsync(new Notification("Player deleted", NotificationType.Success));
            };
            buttons[2].Clicked += async (s,e2) =>
            {
                await PopupNavigation.Instance.PopAsync();
            };
            // The popup is shown with no team attached.
            await  PopupNavigation.Instance.PushAsync(new Alert((Team)null, "What would you like to do?", "", buttons, true, true));
        }

        public override void SetColors()
        {
            btnCreate.BackgroundColor = Controller.Theme.HLMRed;
            btnCreate.TextColor = Color.White;
            stk.BackgroundColor = Theme.ContentColor;
        }

        private void SetTitle()
        {
            Title = "Created Players";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
            // Tapping the button opens an empty CreatePlayer page.
            btnCreate.OnClick = BtnCreate_Clicked;
        }

        private void BtnCreate_Clicked()
        {
            // Unlike edit, no player is passed, so the page starts blank.
            Controller.Push(new CreatePlayer(SetList, false),true);
        }

        public override void SetToolbar()
        {
            InitToolbar();
            AddToolbarItem("Filter", "icfilter.png", async () => await PopupNavigation.Instance.PushAsync(new BottomSheet(LayoutFactory.GetPositionFilter((int[] items) =>
            {
                // ALL (0) wins over any other choice. If ALL is missing, G (5) shows goalies only.
                // Otherwise rows are kept if their POS text matches any chosen skater position:
                // choosing {1, 4} keeps LW, D, RD and LD rows. If nothing is chosen, orCriteria
                // stays empty and every row is hidden.
                if (items.Count(x => x == 0) > 0)
                    Listview.FilterBy(x => true);
                else if (items.Count(x => x == 5) > 0)
                    Listview.FilterBy(x => x.Text[3] == "G");
                else
                {
                    var orCriteria = new List<Predicate<RowItem>>();
                    if (items.Count(x => x == 1) > 0)
                        orCriteria.Add(x => x.Text[3] == "LW");
                    if (items.Count(x => x == 2) > 0)
                        orCriteria.Add(x => x.Text[3] == "C");
                    if (items.Count(x => x == 3) > 0)
                        orCriteria.Add(x => x.Text[3] == "RW");
                    if (items.Count(x => x == 4) > 0)
                        orCriteria.Add(x => (x.Text[3] == "D" || x.Text[3] == "RD" || x.Text[3] == "LD"));
                    Listview.FilterBy(x => orCriteria.Any(y => y(x)));
                }
            }, PositionsFilter))));
        }

        public override void SetText()
        {
            // Also sets the page title, since SetTitle runs from here.
            btnCreate.Text = "CREATE A PLAYER";
            SetTitle();
        }


        protected override void OnAppearing()
        {
            // Adds no behaviour beyond the base page.
            base.OnAppearing();
        }
    }
}
