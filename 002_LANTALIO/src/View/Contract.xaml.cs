/*
 * Lists the user team's players whose contract is missing, expired or flagged QA, shows each as a
 * row colored by contract status, and routes taps to contract offers, qualifying, buyouts or the
 * player profile. The constructor renders the page, builds the row template, fills the header
 * labels and the list, and then registers every row with GameControllerArray for controller
 * navigation. Whenever data changes, the list is rebuilt from scratch with a new list view and a
 * new Items collection. This happens after a qualify, a buyout, an offer callback, a return from
 * ContractList or a simulated day. LastTouchedIndex carries the acted-on row across a rebuild so
 * the new list can scroll back to it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LANTALIO.Renderer;
using System.Linq;
using LANTALIO.Control;
using Rg.Plugins.Popup.Services;
using LANTALIO.Enumerable;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Enumerable;
using LANTALIO.Notifications;
using Xamarin.Forms;
using LANTALIO.Lists;
using LANTALIO.Visual;
using Alert = LANTALIO.Notifications.Alert;
using Device = Xamarin.Forms.Device;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
    public partial class Contract : HLMPage
    {
        /// <summary>
        /// Built once in the constructor and reused by every rebuilt list view, so it must be
        /// assigned before Constructor reaches SetList.
        /// </summary>
        DataTemplate Template { get; set; }
        ObservableCollection<ContractRowItem> Items { get; set; }
        CustomListView Listview { get; set; }
        /// <summary>
        /// Set when leaving for ContractList so OnAppearing rebuilds the page on return, and
        /// cleared after every appearance.
        /// </summary>
        bool RefreshState { get; set; }

        /// <summary>
        /// Index into Items of the row last acted on, recorded before a rebuild or a push and read
        /// by SetList to restore scrolling. A value of -1 means no scroll is restored.
        /// </summary>
        int LastTouchedIndex { get; set; }
        /// <summary>
        /// Order matters: Template is assigned before Constructor because SetList hands it to the
        /// new list view. The final SetGameController call leaves focus on cell (0,0) even though
        /// SetList had restored the earlier position.
        /// </summary>
        public Contract() : base(true)
        {
            InitializeComponent();
            Render();
            Template = GetTemplate();
            Constructor();
            // The salary row only appears when the league config enables a salary cap.
            stkSalary.IsVisible = League.GameConfig.SalaryCap;
            SetGameController();
        }

        /// <summary>
        /// Builds one controller row per list item, each holding just that item, then a last row
        /// with the two buttons. For example, 3 items give player rows 0 to 2 and the buttons on
        /// row 3. Focus starts at (0,0), which lands on the buttons when Items is empty.
        /// </summary>
        private void SetGameController()
        {
            GameControllerArray.ClearRows();
            foreach(IGameController row in Items)
            {
                GameControllerArray.AddRow(new List<IGameController>(){row});
            }

            GameControllerArray.AddRow(new List<IGameController>() { btnAdvanceDay, btnViewAll });
            GameControllerArray.SetActive(0, 0);
            ButtonX = () => { 
                IGameController o = GameControllerArray.Get();
                if(o != null)
                {
                    // The exact type check means the X button only acts on player rows, while the
                    // SIM DAY and MORE buttons ignore it.
                    if (o.GetType() == typeof(ContractRowItem))
                    {
                        ((ContractRowItem)o).OnLongClick();
                    }
                }
            };
        }

        void Constructor()
        {
            LastTouchedIndex = -1;
            // Shows cap spend over the league cap, both formatted through Conv.ToString.
            lblSalary.Text = Hockey_Legacy_2.Model.Conv.ToString(UserTeam.CapSpend) + "/" + Hockey_Legacy_2.Model.Conv.ToString(League.SalaryCap);
            // Produces text such as "12F | 7D | 2G (21/50)": forwards, defensemen and goalies on
            // the roster, followed by contracts used out of the league maximum.
            lblRoster.Text = UserTeam.LineUp.ForwardOnRoster().ToString() + "F | " + UserTeam.LineUp.DefenseOnRoster().ToString() + "D | " + UserTeam.LineUp.GoalieOnRoster().ToString() + "G (" + UserTeam.NumberContract.ToString() + "/" + League.MaxContract.ToString() + ")";
            SetList();
        }
        /// <summary>
        /// Drops the old list view and creates a new one instead of editing the existing
        /// collection, so every row reflects the current league data.
        /// </summary>
        void SetList()
        {
            listContainer.Children.Clear();
            Listview = new CustomListView(ListViewCachingStrategy.RecycleElement)
            {
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Footer = "",
                HasUnevenRows = true
            };

            Items = GetList();
            Listview.ItemTemplate = Template;
            Listview.ItemsSource = Items;
            listContainer.Children.Add(Listview);
            // The controller position is captured before SetGameController resets focus to (0,0),
            // and restored afterward so the user stays on the same cell.
            int[] i = new int[2] { GameControllerArray.X, GameControllerArray.Y };
            SetGameController();
            GameControllerArray.SetActive(i[0], i[1]);
            // The bounds check matters because the list can shrink after a qualify or buyout,
            // leaving the stored index past the end.
            if(LastTouchedIndex >= 0 && LastTouchedIndex < Items.Count())
            {
                // On Android the list scrolls to the row four above the target and aligns it to
                // the top. Index 10 scrolls to row 6; index 2 clamps to row 0. Other platforms
                // center the target row.
                if (Device.RuntimePlatform == "Android")
                {
                    Listview.ScrollTo(Items[Math.Max(0, LastTouchedIndex - 4)], ScrollToPosition.Start, false);
                }
                else
                {
                    Listview.ScrollTo(Items[LastTouchedIndex], ScrollToPosition.Center, false);
                }
            }
        }
        /// <summary>
        /// Adds skaters first, then goalies, each group sorted by Overall from highest to lowest.
        /// The badge color follows a fixed precedence: a remembered status for today wins, then the
        /// contract string decides, and any other string keeps the Null motivation color.
        /// </summary>
        ObservableCollection<ContractRowItem> GetList()
        {
            ObservableCollection<ContractRowItem> L = new ObservableCollection<ContractRowItem>();
            foreach (Skater s in League.GetSkaterList(UserTeam.ID).Where(x => x.Contract == null || x.Contract.IsExpired || x.QA).OrderByDescending(x => x.Overall))
            {
                string c = s.GetShortContractString();
                // A player counts as remembered when an entry in PreviousStatusInfo has his ID
                // first and today's day ID second. A null PreviousStatusInfo counts as not
                // remembered.
                bool Remembered = (League.PreviousStatusInfo != null && League.PreviousStatusInfo.Count(x => x[0] == s.ID.ToString() && x[1] == League.Today.ID.ToString()) > 0);
                Color c2 = LANTALIO.Control.Controller.GetColor(Motivation.Null);
                if (Remembered) { c2 = LANTALIO.Control.Controller.GetColor(Motivation.Low); }
                else if (c == "RFA") { c2 = LANTALIO.Control.Controller.GetColor(Motivation.High); }
                else if (c == "RFA | QO") { c2 = LANTALIO.Control.Controller.GetColor(Motivation.Low); }
                else if (c == "Unsigned") { c2 = LANTALIO.Control.Controller.GetColor(Motivation.Medium); }

                string subtitle = s.GetPositionString() + " | Age: " + s.Age.ToString() + " | Ovr: " + s.Overall.ToString() + " | " + s.PlayerType.ToString();

                // Must run before the next line reads AskingContract, because the asking length
                // and salary come from it.
                s.GetAskContract();
                // The array order is name, contract string, status color hex, subtitle, potential,
                // motivation color hex, asking "lengthxsalary" and ID. For skaters, the salary
                // comes from GetMoneyFromYear for the asking length.
                ContractRowItem cri = new ContractRowItem(new string[] {  s.ShortFirstName + s.LastName, c, LANTALIO.Control.Controller.GetHexString(c2), subtitle, s.GetPotentialString(), LANTALIO.Control.Controller.GetHexString(LANTALIO.Control.Controller.GetColor(s.Motivation)), s.AskingContract.Lenght.ToString() + "x" + Hockey_Legacy_2.Model.Conv.ToString(s.GetMoneyFromYear(s.AskingContract.Lenght)), s.ID.ToString() });
                // Press and LongPress cast their argument to IOnClick and parse its Text as the
                // player ID, so the ID is wrapped in a RowItemClick.
                cri.OnClick = () => { Press(new RowItemClick(s.ID.ToString())); };
                cri.OnLongClick = () => { LongPress(new RowItemClick(s.ID.ToString())); };
                // GetList only runs after SetList or UpdateList has created the new Listview, so
                // each row points at the list that displays it.
                cri.ListView = Listview;
                L.Add(cri);
            }
            foreach (Goalie s in League.GetGoalieList(UserTeam.ID).Where(x => x.Contract == null || x.Contract.IsExpired || x.QA).OrderByDescending(x => x.Overall))
            {
                string c = s.GetShortContractString();
                bool Remembered = (League.PreviousStatusInfo != null && League.PreviousStatusInfo.Count(x => x[0] == s.ID.ToString() && x[1] == League.Today.ID.ToString()) > 0);
                Color c2 = LANTALIO.Control.Controller.GetColor(Motivation.Null);
                if (Remembered) { c2 = LANTALIO.Control.Controller.GetColor(Motivation.Low); }
                else if (c == "RFA") { c2 = LANTALIO.Control.Controller.GetColor(Motivation.High); }
                else if (c == "RFA | QO") { c2 = LANTALIO.Control.Controller.GetColor(Motivation.Low); }
                else if (c == "Unsigned") { c2 = LANTALIO.Control.Controller.GetColor(Motivation.Medium); }

                // Goalies show their Position and no player type, unlike skaters.
                string subtitle = s.Position.ToString() + " | Age: " + s.Age.ToString() + " | Ovr: " + s.Overall.ToString() + " | ";

                s.GetAskContract();
                // Goalies take the asking salary directly from AskingContract.Salary.
                ContractRowItem cri = new ContractRowItem(new string[] {  s.ShortFirstName + s.LastName, c, LANTALIO.Control.Controller.GetHexString(c2), subtitle, s.GetPotentialString(), LANTALIO.Control.Controller.GetHexString(LANTALIO.Control.Controller.GetColor(s.Motivation)), s.AskingContract.Lenght.ToString() + "x" + Hockey_Legacy_2.Model.Conv.ToString(s.AskingContract.Salary), s.ID.ToString() });
                cri.OnClick = () => { Press(new RowItemClick(s.ID.ToString())); };
                cri.OnLongClick = () => { LongPress(new RowItemClick(s.ID.ToString())); };
                cri.ListView = Listview;
                L.Add(cri);
            }
            return L;
        }

        /// <summary>
        /// Resolves the player from the ID and validates an offer. When the offer is valid, an RFA
        /// gets an options popup and anyone else opens ContractCard. When it is not valid, an
        /// under-contract player gets profile and buyout options on or after June 21, and an RFA
        /// past the deadline gets a qualify popup. Any other case falls through to an error
        /// notification.
        /// </summary>
        private async void Press(Object o)
        {
            IOnClick ioc = (IOnClick)o;
            int id = Convert.ToInt32(ioc.Text);
            Hockey_Legacy_2.Model.Player p = League.GetPlayer(id, true);
            Response r = Verification.CheckContractOffer(p, UserTeam);
            if(r != Response.Ok)
            {
                if(r == Response.PlayerUnderContract)
                {
                    // Buyout options only appear from June 21 to June 30. On June 20 or July 1 the
                    // check falls through to the error notification.
                    if(League.Today.Date.Month == 6)
                    {
                        if(League.Today.Date.Day >= 21)
                        {
                            List<CustomButton> L = LayoutFactory.GetButtons(new List<string>() { "VIEW PROFILE", "BUYOUT", "DISMISS" }, new List<bool>() { false, false, true });
                            L[0].OnClick = async () => { await PopupNavigation.Instance.PopAsync(true); LANTALIO.Control.Controller.Push(new PlayerCard(p, true), true); };
                            L[1].OnClick = async () =>
                            {
                                await PopupNavigation.Instance.PopAsync(true);
                                List<CustomButton> B = LayoutFactory.GetButtons(new List<string>() { "BUYOUT", "CANCEL" }, new List<bool>() { false, true });
                                // The penalty lasts twice the remaining length, so a 3-year
                                // contract gives 6 years. The yearly amount comes from
                                // GetBuyoutSalary using the player's age.
                                int years = p.Contract.Lenght * 2;
                                int penalty = p.Contract.GetBuyoutSalary(p.Age);
                                await PopupNavigation.Instance.PushAsync(new Alert(UserTeam, "Are you sure?", "You will receive a " + years.ToString() + "x" + Hockey_Legacy_2.Model.Conv.ToString(penalty) + " penalty", B), true);
                                // The confirm and cancel handlers are attached after the alert is
                                // pushed, which still works because they are read when a button is
                                // clicked. SetList runs after the buyout so the row reflects the
                                // changed contract.
                                B[0].OnClick = async () => { p.Buyout(); SetList(); await PopupNavigation.Instance.PopAsync(true); };
                                B[1].OnClick = async () => { await PopupNavigation.Instance.PopAsync(true); };
                            };
                            L[2].OnClick = async () => { await PopupNavigation.Instance.PopAsync(true); };
                            await PopupNavigation.Instance.PushAsync(new Alert(UserTeam, p.FirstName + " " + p.LastName, "", L), true);
                            return;
                        }
                    }
                }
                else if(r == Response.RFADeadlinePassed)
                {
                    if(p.GetShortContractString() == "RFA")
                    {
                        List<CustomButton> L = LayoutFactory.GetButtons(new List<string>() { "QUALIFY", "DISMISS" }, new List<bool>() { false, true });
                        // The row index is recorded before SetList so the rebuilt list scrolls
                        // back to this player.
                        L[0].OnClick = async () => { p.Qualify(); ContractRowItem cri = Items.First(x => x.Id == id.ToString()); LastTouchedIndex = Items.IndexOf(cri); SetList(); await PopupNavigation.Instance.PopAsync(true); };
                        L[1].OnClick = async () => { await PopupNavigation.Instance.PopAsync(true); };
                        await PopupNavigation.Instance.PushAsync(new Alert(UserTeam, p.FirstName + " " + p.LastName, "", L), true);
                        return;
                    }
                }
                // Shared fallback for every failed check not handled above, with a message built
                // from the response and the player's name.
                await PopupNavigation.Instance.PushAsync(new Notification(LANTALIO.Control.Controller.GetMessage(r, p.ShortFirstName + p.LastName), LANTALIO.Enumerable.NotificationType.Error), true);
                return;
            }
            else
            {
                if(p.GetShortContractString() == "RFA")
                {
                    List<CustomButton> L = LayoutFactory.GetButtons(new List<string>() { "OFFER CONTRACT", "QUALIFY", "DISMISS" }, new List<bool>() { false, false, true });
                    // The index is stored before ContractCard opens so the rebuild triggered by
                    // OnOfferSent can scroll back to this row.
                    L[0].OnClick = async () => { await PopupNavigation.Instance.PopAsync(true); ContractRowItem cri = Items.First(x => x.Id == id.ToString()); LastTouchedIndex = Items.IndexOf(cri);  LANTALIO.Control.Controller.Push(new ContractCard(p, OnOfferSent, false), true); };
                    L[1].OnClick = async () => { p.Qualify(); ContractRowItem cri = Items.First(x => x.Id == id.ToString()); LastTouchedIndex = Items.IndexOf(cri); SetList(); await PopupNavigation.Instance.PopAsync(true); };
                    L[2].OnClick = async () => { await PopupNavigation.Instance.PopAsync(true); };
                    if(r != Response.Ok)
                    {
                        L.RemoveAt(0);
                    }
                    await PopupNavigation.Instance.PushAsync(new Alert(UserTeam, p.FirstName + " " + p.LastName, "", L), true);
                    return;
                }
                // Valid non-RFA players skip the options popup and go straight to the offer card.
                ContractRowItem c = Items.First(x => x.Id == id.ToString()); LastTouchedIndex = Items.IndexOf(c); LANTALIO.Control.Controller.Push(new ContractCard(p, OnOfferSent, false), true);
                return;
            }
        }

        /// <summary>
        /// Passed to ContractCard as its callback and also called from OnAppearing. It refreshes
        /// both header labels and then rebuilds the list.
        /// </summary>
        void OnOfferSent()
        {
            lblSalary.Text = Hockey_Legacy_2.Model.Conv.ToString(UserTeam.CapSpend) + "/" + Hockey_Legacy_2.Model.Conv.ToString(League.SalaryCap);
            lblRoster.Text = UserTeam.LineUp.ForwardOnRoster().ToString() + "F | " + UserTeam.LineUp.DefenseOnRoster().ToString() + "D | " + UserTeam.LineUp.GoalieOnRoster().ToString() + "G (" + UserTeam.NumberContract.ToString() + "/" + League.MaxContract.ToString() + ")";
            SetList();
        }

        /// <summary>
        /// Handed to the simulation sheet and marshalled onto the main thread because it replaces
        /// UI elements. Unlike SetList, it restores neither the controller position nor the scroll,
        /// so focus returns to (0,0).
        /// </summary>
        private async void UpdateList()
        {
            Device.BeginInvokeOnMainThread(() => {
                lblSalary.Text = Hockey_Legacy_2.Model.Conv.ToString(UserTeam.CapSpend) + "/" + Hockey_Legacy_2.Model.Conv.ToString(League.SalaryCap);
                lblRoster.Text = UserTeam.LineUp.ForwardOnRoster().ToString() + "F | " + UserTeam.LineUp.DefenseOnRoster().ToString() + "D | " + UserTeam.LineUp.GoalieOnRoster().ToString() + "G (" + UserTeam.NumberContract.ToString() + "/" + League.MaxContract.ToString() + ")";
                listContainer.Children.Clear();
                Listview = new CustomListView(ListViewCachingStrategy.RecycleElement)
                {
                    SeparatorVisibility = SeparatorVisibility.None,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent,
                    Footer = "",
                    HasUnevenRows = true
                };

                Items = GetList();
                Listview.ItemTemplate = Template;
                Listview.ItemsSource = Items;
                listContainer.Children.Add(Listview);
                SetGameController();
            });
        }

        /// <summary>
        /// Opens the player profile whatever the contract state, so profiles stay reachable even
        /// when Press would show an error.
        /// </summary>
        private void LongPress(Object o)
        {
            IOnClick ioc = (IOnClick)o;
            int id = Convert.ToInt32(ioc.Text);
            Hockey_Legacy_2.Model.Player p = League.GetPlayer(id, true);
            LANTALIO.Control.Controller.Push(new PlayerCard(p, true), true);
        }

        /// <summary>
        /// Each cell is a rounded frame holding a name and salary line above a description,
        /// potential and status line. The hidden label bound to Id is the object the gesture
        /// handlers receive and parse.
        /// </summary>
        public DataTemplate GetTemplate()
        {
            return new DataTemplate(() =>
            {
                DataLabel id = new DataLabel() { IsVisible = false };
                id.SetBinding(DataLabel.TextProperty, "Id");

                Frame frame = new Frame() { HasShadow = false, CornerRadius = 10, Margin = new Thickness(5, 5), Padding = new Thickness(10), BackgroundColor = LANTALIO.Control.Controller.Theme.ItemColor };
                // The border starts from the bound color, but the controller highlight lambdas
                // below overwrite it directly.
                frame.SetBinding(Frame.BorderColorProperty, "BorderColor");
     
                LayoutFactory.SetLongPress(frame, new Action<Object>(LongPress), id);
                LayoutFactory.SetPress(frame, new Action<Object>(Press), id);

                StackLayout stk = new StackLayout() { VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };

                StackLayout stk0 = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
                stk0.Children.Add(id);

                StackLayout stk1 = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 5 };

                Label lblname = new Label();
                lblname.FontAttributes = FontAttributes.Bold;
                lblname.SetBinding(Label.TextProperty, "Name");
                lblname.FontSize = LANTALIO.Control.Controller.Theme.VeryBigTextSize;
                lblname.HorizontalTextAlignment = TextAlignment.Start;
                lblname.HorizontalOptions = LayoutOptions.FillAndExpand;
                lblname.TextColor = LANTALIO.Control.Controller.Theme.MainTextColor;
                stk0.Children.Add(lblname);

                Badge lblstatus = new Badge();
                lblstatus.SetBinding(Badge.TextProperty, "Contract");
                lblstatus.TextColor = Color.White;
                lblstatus.SetBinding(Badge.BackgroundColorProperty, "Color");
                lblstatus.HorizontalOptions = LayoutOptions.EndAndExpand;

                Label lblposition = new Label();
                lblposition.SetBinding(Label.TextProperty, "Description");
                lblposition.FontSize = LANTALIO.Control.Controller.Theme.TextSize;
                lblposition.HorizontalTextAlignment = TextAlignment.Start;
                lblposition.VerticalOptions = LayoutOptions.FillAndExpand;
                lblposition.VerticalTextAlignment = TextAlignment.Center;
                lblposition.TextColor = LANTALIO.Control.Controller.Theme.LightTextColor;

                Badge lblpot = new Badge();
                lblpot.SetBinding(Badge.TextProperty, "Potential");
                lblpot.TextColor = Color.White;
                lblpot.SetBinding(Badge.BackgroundColorProperty, "Motivation");

                stk1.Children.Add(lblposition);
                stk1.Children.Add(lblpot);
                stk1.Children.Add(lblstatus);

                Label lblsalary = new Label();
                lblsalary.SetBinding(Label.TextProperty, "Salary");
                lblsalary.FontSize = LANTALIO.Control.Controller.Theme.BigTextSize;
                lblsalary.HorizontalTextAlignment = TextAlignment.End;
                lblsalary.HorizontalOptions = LayoutOptions.EndAndExpand;
                lblsalary.TextColor = LANTALIO.Control.Controller.Theme.LightTextColor;
                stk0.Children.Add(lblsalary);

                stk.Children.Add(stk0);
                stk.Children.Add(stk1);

                frame.Content = stk;

                // The lambdas after frame set the border to the main text color, reset it to the
                // separator color, and forward to Press and LongPress with the hidden id label.
                GenericGameController c = new GenericGameController(frame, () => { frame.BorderColor = Theme.MainTextColor; }, () => { frame.BorderColor = LANTALIO.Control.Controller.Theme.SeparatorColor; }, () => { Press(id); }, () => { LongPress(id); });

                CustomViewCell cvc = new CustomViewCell()
                {
                    View = c
                };
                return cvc;
            });
        }

        /// <summary>
        /// Both buttons take the active team's primary color against the content background. Their
        /// text color is then picked from that background, so the background must be set first, and
        /// Build runs after all properties are in place.
        /// </summary>
        public override void SetColors()
        {
            layout.BackgroundColor = Theme.ContentColor;
            btnAdvanceDay.BackgroundColor = LANTALIO.Control.Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ContentColor);
            btnViewAll.BackgroundColor = LANTALIO.Control.Controller.PrimaryColorFromBackground(ActiveTeam, Theme.ContentColor);

            btnAdvanceDay.Text = "SIM DAY";
            btnViewAll.Text = "MORE";

            btnAdvanceDay.TextColor = LANTALIO.Control.Controller.GetTextColor(btnAdvanceDay.BackgroundColor);
            btnViewAll.TextColor = LANTALIO.Control.Controller.GetTextColor(btnViewAll.BackgroundColor);

            btnAdvanceDay.Build();
            btnViewAll.Build();

            // SIM DAY is only offered during the contract extension period.
            btnAdvanceDay.IsVisible = League.Today.ContractExtensionPeriod;
        }

        public override void SetUniqueGestures()
        {
            base.SetUniqueGestures();
            // The base gestures are set first, then the two button actions are attached.
            btnAdvanceDay.OnClick = BtnAdvanceDay_Clicked;
            btnViewAll.OnClick = BtnViewAll_Clicked;
        }
   
        private async void BtnAdvanceDay_Clicked()
        {
            // The sheet targets the day whose ID is one after today, and First throws if no such
            // day exists. UpdateList is handed in as one of its callbacks, while the others are
            // empty or null.
            Renderer.SimulationBottomSheet sbs = new Renderer.SimulationBottomSheet(League.DayList.First(x => x.ID == (League.Today.ID) + 1), () => {  }, (bool b) => { }, null, null, null, UpdateList, null, true);
            await PopupNavigation.Instance.PushAsync(sbs.BuildDefault(), true);
        }

        private void BtnViewAll_Clicked()
        {
            // Set before pushing ContractList so the page rebuilds when it appears again.
            RefreshState = true;
            LANTALIO.Control.Controller.Push(new ContractList(), true);
        }

        public override void SetText()
        {
            Title = "Contracts";
            LANTALIO.Control.Controller.SetTitle(Title);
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

        /// <summary>
        /// Rebuilds only when returning from ContractList, and the flag is then cleared so later
        /// appearances skip the rebuild.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (RefreshState)
            {
                OnOfferSent();
            }
            RefreshState = false;
        }
    }
}
