using System;
using System.Collections.Generic;
using System.Linq;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Position = Hockey_Legacy_2.Enumerable.Position;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FreeAgency : HLMPage
    {
        private List<Badge> Positions { get; set; }
        private List<Badge> Contracts { get; set; }
        private DataListView Listview { get; set; }
        private List<Player> FreeAgents { get; set; }

        public FreeAgency() : base(true)
        {
            InitializeComponent();
            Render();

            stkSalary.IsVisible = League.GameConfig.SalaryCap;

            lblSalary.Text = Conv.ToString(UserTeam.CapSpend) + "/" + Conv.ToString(League.SalaryCap);
            lblRoster.Text = UserTeam.LineUp.ForwardOnRoster() + "F | " + UserTeam.LineUp.DefenseOnRoster() + "D | " + UserTeam.LineUp.GoalieOnRoster() + "G (" + UserTeam.NumberContract + "/" + League.MaxContract + ")";


            lblSalary.FontSize = Controller.Theme.TextSize;
            lblRoster.FontSize = Controller.Theme.TextSize;


            var rows = new List<string[]>();
            var colors = new List<Xamarin.Forms.Color[]>();
            var id = new List<int>();
            string[] header = { "", "NAME", "OFS", "CONTRACT", "POS", "TYPE", "AGE", "OVR", "POTENTIAL", "STATUS" };

            var fontAttributes = new List<FontAttributes[]>();
            var textColor = new List<Xamarin.Forms.Color[]>();

            int i = 0;
            FreeAgents = League.GetFreeAgents();
            if (FreeAgents.Count == 0)
            {
                LayoutFactory.GetNothingYet(listContainer,"No free agents available");
                return;
            }
            var images = new List<string[]>();
            foreach (var player in FreeAgents)
            {
                var rowColor = LayoutFactory.GenerateColorArray(header.Length);
                player.GetAskContract();
                string contract = "";
                if (UserTeam.ID != player.TeamID && player.AskingContract.Lenght == 8)
                {
                    contract = "7x" + Conv.ToString(player.GetMoneyFromYear(7));
                }
                else
                {
                    contract = player.AskingContract.Lenght + "x" + Conv.ToString(player.AskingContract.Salary);
                }
                string pos = player.Position.ToString();
                if (player.Position == Position.D)
                {
                    pos = player.Handed + pos;
                }
                rows.Add(new[] { i + "", " " + player.ShortFirstName + player.LastName, player.Offers.Count() + "", contract, pos, player.PlayerType + "", player.Age + "", player.Overall + "", player.GetPotentialString(), player.IsRFA ? "RFA" : "UFA" });

                rowColor[8] = Controller.GetColor(player.Motivation);
                var fontAttribute = LayoutFactory.GenerateFontAttributeArray(header.Length, FontAttributes.None);
                var text = LayoutFactory.GenerateTextColorArray(header.Length);
                fontAttribute[8] = FontAttributes.Bold;
                text[8] = Controller.GetColor(player.Motivation);

                id.Add(player.ID);
                if (player.IsRFA)
                {
                    rowColor[9] = Controller.GetColor(Motivation.Poor);
                    fontAttribute[9] = FontAttributes.Bold;
                    text[9] = Controller.GetColor(Motivation.Poor);
                }
                else
                {
                    rowColor[9] = Controller.GetColor(Motivation.Null);
                    fontAttribute[9] = FontAttributes.Bold;
                    text[9] = Controller.GetColor(Motivation.Null);
                }
                if (player.Offers.Count(x => x.TeamID == League.UserTeam.ID) > 0)
                {
                    rowColor[9] = Controller.GetColor(Motivation.High);
                    text[9] = Controller.GetColor(Motivation.High);
                }
                fontAttributes.Add(fontAttribute);
                textColor.Add(text);
                i++;
                colors.Add(rowColor);
                var team = player.GetTeam();
                if (team == null)
                {
                    images.Add(new[]{"","","","","","","","","",""});
                }
                else
                {
                    images.Add(new[] { "", Controller.GetTeamLogo(team,ImageSize.Small), "", "", "", "", "", "", "", "" });
                }
            }
 

            Listview = new DataListView(rows, header, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
            {
                Width = new[] { 0, Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.Position), Controller.GetListWidth(ListWidth.Contract), Controller.GetListWidth(ListWidth.Position), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Potential), Controller.GetListWidth(ListWidth.Status) },
                TextAlignment = new[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center }
            };

            if (League.GameConfig.DetailedList)
            {
                Listview.AddBadge(colors);
            }
            else
            {
                Listview.TextColor = textColor;
                Listview.FontAttributes = fontAttributes;
            }
           

            Listview.SetId(id);
            Listview.SetInformations(new List<string> { "", "Name", "Offers", "Contract", "Position", "Type", "Age", "Overall", "Potential", "Status" });
            Listview.Press = ListView_ItemTapped;
            Listview.LongPress = LongPress;
            Listview.AddImages(images);
            Listview.Build();
            Positions = LayoutFactory.SetBadgeList(new[] { "ALL", "LW", "C", "RW", "D", "G" });
            Contracts = LayoutFactory.SetBadgeList(new[] { "UFA", "RFA" });
            Positions[0].SetActive(true);
            listContainer.Children.Add(Listview);
            Listview.OrderBy(Order.Number, 7);
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.ShortName, 1),1);
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.Number, 2),2);
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.SalaryYear, 3),3);
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.Text, 4),4);
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.Text, 5),5);
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.Number, 6),6);
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.Number, 7),7);
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.Potential, 8), 8);
            Listview.AddHeaderClick(() => Listview.OrderBy(Order.Text, 9),9);
            SetGameController();
        }

        private void SetGameController()
        {
            GameControllerArray.ScrollView = Listview.ScrollView;
            GameControllerArray.AddListview(Listview, true);
            ButtonX = () =>
            {
                var item = GameControllerArray.Get();
                if (item != null && item.GetType() == typeof(RowItem))
                {
                    ((RowItem)item).OnLongClick.Invoke();
                }
            };
            Trigger = left =>
            {
                var item = GameControllerArray.SecondaryGet();
                if (item != null && item.GetType() == typeof(CustomLabel))
                {
                    ((CustomLabel)item).OnClick.Invoke();
                }

            };
            LeftThumbStick =
                (x, y) => LayoutFactory.ScrollViewScrollX(Listview, listContainer, x);
        }

        private void LongPress(object o)
        {
            var row = Convert.ToInt32(((IOnClick)o).Text);
            Controller.Push(new PlayerCard(League.GetPlayer(Listview.GetId(row), true),true), true);
        }

        private async void ListView_ItemTapped(object o)
        {
            var row = Convert.ToInt32(((IOnClick)o).Text);
            var p = League.GetPlayer(Listview.GetId(row), true);
            Response response = Verification.CheckContractOffer(p,UserTeam);
            if (response == Response.Ok)
            {
                Controller.Push(new ContractCard(p,UpdateList,row,false),true);
            }
            else if (response != Response.Ok)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Notification(Controller.GetMessage(response, p.LastName),NotificationType.Error));
            }
            else
            {
                Controller.Push(new ContractCard(p, UpdateList, row,false), true);
            }
        }

        public override void SetColors()
        {
            stk.BackgroundColor = Controller.Theme.ContentColor;
        }

        public override void SetText()
        {
            Title = "Free Agency";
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
            InitToolbar();
            AddToolbarItem("Filter", "icfilter.png", async () =>
            {
                if (FreeAgents.Count > 0)
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new BottomSheet(
                        LayoutFactory.GetFreeAgentFilter(Listview, new List<List<Badge>> { Positions, Contracts })));
                }
            });
        }

        public void UpdateList(int row)
        {
                RowItem rowItem = Listview.RowItems.First(x => x.Text[0] == row + "");
                RowItem rowData = Listview.Data.First(x => x.Text[0] == row + "");
            if (rowItem.Badges != null)
            {
                Xamarin.Forms.Color[] c = new Xamarin.Forms.Color[rowItem.Badges.Length];
                for (int i = 0; i < c.Length; i++)
                {
                    c[i] = rowItem.Badges[i];
                }

                c[9] = Controller.GetColor(Motivation.High);
                rowData.UpdateBadgeColor(c);
                rowItem.UpdateBadgeColor(c);
            }
                var l = new string[rowItem.Text.Length];
                for (int i = 0; i < l.Length; i++)
                {
                    l[i] = rowItem.Text[i];
                }
                int offers = Convert.ToInt32(l[2]);
                l[2] = (offers + 1) + "";
                rowData.UpdateText(l);
                rowItem.UpdateText(l);
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Listview.Refresh());
        }
    }
}
