/*
 * Shows the scouts who are free agents as a sortable table and lets the user open a scout's card
 * to make an offer. The rows are ordered by asking salary, highest first. The constructor sets the
 * header labels, builds the table, and then wires the controller buttons; that wiring reads the
 * table's scroll view, so it must come after the table exists. When a tap passes the verification
 * check, a card opens with OnOfferAccepted as its callback. That callback rebuilds the header and
 * the table and then runs the refresh action the caller passed in.
 */
using Hockey_Legacy_2;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.View;
using LANTALIO.Visual;
using HLMCore.Model;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.Lists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScoutList : HLMPage
    {
        /// <summary>
        /// Replaced with a new instance each time SetDataTable runs, so handlers must read it when
        /// called rather than keep an old reference.
        /// </summary>
        private DataListView Listview { get; set; }
        /// <summary>
        /// Called after an accepted offer so the page that opened this list can update itself.
        /// </summary>
        private Action OnRefresh { get; set; }

        public ScoutList(Action onRefresh) : base(false)
        {
            InitializeComponent();

            Render();
            SetHeaderText();

            lblSalary.FontSize = Controller.Theme.TextSize;
            lblRoster.FontSize = Controller.Theme.TextSize;

            OnRefresh = onRefresh;

            // Must come before SetGameController, which reads Listview.ScrollView and would find
            // Listview still null.
            SetDataTable();
            SetGameController();
        }

        private void SetGameController()
        {
            GameControllerArray.ScrollView = Listview.ScrollView;

            GameControllerArray.AddListview(Listview, true);

            // Fires the long-click only when the focused item's exact type is RowItem; the GetType
            // equality check does not match subclasses.
            ButtonX = () =>
            {
                var gameController = GameControllerArray.Get();

                if (gameController != null)
                {
                    if (gameController.GetType() == typeof(RowItem))
                    {
                        ((RowItem)gameController).OnLongClick();
                    }
                }
            };

            // The left argument is ignored; only a CustomLabel exactly matched in the secondary
            // selection is clicked.
            Trigger = left =>
            {
                var gameController = GameControllerArray.SecondaryGet();

                if (gameController != null)
                {
                    if (gameController.GetType() == typeof(CustomLabel))
                    {
                        ((CustomLabel)gameController).OnClick();
                    }
                }
            };

            LeftThumbStick = (x, y) =>
            {
                LayoutFactory.ScrollViewScrollX(Listview, listContainer, x);
            };
        }

        private void SetDataTable()
        {
            var table = new List<string[]>();
            var ids = new List<int>();

            var countryColors = new List<string[]>();
            var fontAttributes = new List<FontAttributes[]>();
            var textColors = new List<Color[]>();

            // Eleven columns; every per-row array built below (text, attributes, colors, images)
            // and the width, alignment and information lists follow this index order.
            var headerList = new[] { "", "NAME", "AGE", "NAT", "CONTRACT", "CAN", "USA", "SWE", "FIN", "RUS", "WRD" };

            // The row index is stored as the text of column 0 and later parsed by the tap
            // handlers. It is mapped back through GetId to the entry at the same position in ids,
            // so the third scout gets the text "2" and ids[2] holds its Id.
            var counter = 0;
            foreach (var scout in League.GetScoutFreeAgents().OrderByDescending(x => x.GetAskingSalary()))
            {
                // The name column is the first initial plus last name, so "John Smith" becomes "
                // J. Smith". The contract column is the length, then "x", then the salary.
                // Nationality text stays empty because a flag image fills that cell. Region is
                // read at indexes 0 to 5, one per region column.
                table.Add(new[] { counter.ToString(), " " + scout.Firstname[0] + ". " + scout.Lastname, scout.Age.ToString(), "", scout.GetAskingLenght().ToString() + "x" + Conv.ToString(scout.GetAskingSalary()), scout.GetRegionLetter(scout.Region[0]), scout.GetRegionLetter(scout.Region[1]), scout.GetRegionLetter(scout.Region[2]), scout.GetRegionLetter(scout.Region[3]), scout.GetRegionLetter(scout.Region[4]), scout.GetRegionLetter(scout.Region[5]) });
                ids.Add(scout.Id);

                var attributes = LayoutFactory.GenerateFontAttributeArray(headerList.Length, FontAttributes.None);
                var colors = LayoutFactory.GenerateTextColorArray(headerList.Length);

                // Columns 5 to 10 are the region letters, drawn bold and colored by region below.
                attributes[5] = FontAttributes.Bold;
                attributes[6] = FontAttributes.Bold;
                attributes[7] = FontAttributes.Bold;
                attributes[8] = FontAttributes.Bold;
                attributes[9] = FontAttributes.Bold;
                attributes[10] = FontAttributes.Bold;

                colors[5] = Controller.GetColor(scout.GetRegionEnum(scout.Region[0]));
                colors[6] = Controller.GetColor(scout.GetRegionEnum(scout.Region[1]));
                colors[7] = Controller.GetColor(scout.GetRegionEnum(scout.Region[2]));
                colors[8] = Controller.GetColor(scout.GetRegionEnum(scout.Region[3]));
                colors[9] = Controller.GetColor(scout.GetRegionEnum(scout.Region[4]));
                colors[10] = Controller.GetColor(scout.GetRegionEnum(scout.Region[5]));

                fontAttributes.Add(attributes);
                textColors.Add(colors);

                // Only index 3, the nationality column, carries an image; the other cells get
                // empty strings.
                countryColors.Add(new[] { "", "", "", Controller.GetFlag(scout.Country, ImageSize.Small), "", "", "", "", "", "", "" });
                counter++;
            }

            Listview = new DataListView(table, headerList, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
            // Column 0 gets width 0, which keeps the index text from showing.
            Listview.Width = new[] { 0, Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.SingleStat), Controller.GetListWidth(ListWidth.Contract), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat) };
            Listview.TextAlignment = new[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
            Listview.TextColor = textColors;
            Listview.FontAttributes = fontAttributes;
            Listview.SetId(ids);
            Listview.AddImages(countryColors);
            Listview.SetInformations(new List<string> { "", "Name", "Age", "Nationality", "Contract", "Canada", "United States", "Sweden", "Finland", "Russia", "World" });
            Listview.LongPress = LongPress;
            Listview.Press = ListView_ItemTapped;
            Listview.Build();

            // Sorting is attached to columns 1, 2, 4 and 5 to 10: name, age, contract and the
            // region letters. Column 0 and the nationality column 3 have no header click.
            Listview.AddHeaderClick(() =>
            {
                Listview.OrderBy(Order.ShortName, 1);
            }, 1);
            Listview.AddHeaderClick(() =>
            {
                Listview.OrderBy(Order.Number, 2);
            }, 2);
            Listview.AddHeaderClick(() =>
            {
                Listview.OrderBy(Order.SalaryYear, 4);
            }, 4);
            Listview.AddHeaderClick(() =>
            {
                Listview.OrderBy(Order.Letter, 5);
            }, 5);
            Listview.AddHeaderClick(() =>
            {
                Listview.OrderBy(Order.Letter, 6);
            }, 6);
            Listview.AddHeaderClick(() =>
            {
                Listview.OrderBy(Order.Letter, 7);
            }, 7);
            Listview.AddHeaderClick(() =>
            {
                Listview.OrderBy(Order.Letter, 8);
            }, 8);
            Listview.AddHeaderClick(() =>
            {
                Listview.OrderBy(Order.Letter, 9);
            }, 9);
            Listview.AddHeaderClick(() =>
            {
                Listview.OrderBy(Order.Letter, 10);
            }, 10);

            // Clearing first keeps a rebuild from stacking a second table under the old one.
            listContainer.Children.Clear();
            listContainer.Children.Add(Listview);
        }

        async void ListView_ItemTapped(object o)
        {
            // Text is the row index written into column 0, not the scout's Id.
            var id = Convert.ToInt32(((IOnClick)o).Text);
            var scout = League.GetScout(Listview.GetId(id));
            // Any result other than Ok shows an error popup whose message is built from the
            // response and the scout's last name. Only an Ok result opens the card.
            var response = Verification.CheckScout(scout, UserTeam);

            if (response != Response.Ok)
            {
                await PopupNavigation.Instance.PushAsync(new Notification(Controller.GetMessage(response, scout.Lastname), NotificationType.Error), true);
            }
            else
            {
                await Navigation.PushAsync(new ScoutCard(scout, true, OnOfferAccepted));
            }
        }

        void OnOfferAccepted()
        {
            // The header is refreshed first, then the table is rebuilt, then the caller is
            // notified.
            SetHeaderText();
            SetDataTable();
            OnRefresh();
        }

        void SetHeaderText()
        {
            // Shows the current scout salary against the cap. The label is hidden when the staff
            // cap is disabled, but its text is still set, and nothing here makes it visible again.
            lblSalary.Text = Conv.ToString(UserTeam.ScoutSalary()) + "/" + Conv.ToString(League.UserTeam.GetScoutSalaryCap());

            if (League.GameConfig.StaffCapDisabled)
            {
                lblSalary.IsVisible = false;
            }

            // Only scouts marked Employed are counted, so with three employed and a maximum of
            // five the text reads "3/5 scouts".
            lblRoster.Text = UserTeam.ScoutList.Where(x => x.Employed).Count().ToString() + "/" + League.MAX_SCOUT_TOTAL.ToString() + " scouts";
        }

        void LongPress(object o)
        {
            var id = Convert.ToInt32(((IOnClick)o).Text);
            // A long press opens the card with false and no callback, and it skips the
            // verification check that a tap goes through.
            Controller.Push(new ScoutCard(League.GetScout(Listview.GetId(id)), false, null), true);
        }

        /// <summary>
        /// Left empty; this page sets colors, images, gestures and toolbar nowhere in these
        /// overrides.
        /// </summary>
        public override void SetColors()
        {
            
        }

        public override void SetText()
        {
            // The title is also handed to Controller so the shared title display matches.
            Title = "Free Agents";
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
           
        }
    }
}
