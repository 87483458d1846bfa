/*
 * Shows a search result page listing either skaters or goalies in a sortable DataListView, with
 * one constructor for each player kind. Each constructor stores its list, builds the table through
 * SetSkaterList or SetGoalieList, creates the filter bottom sheet from that table and then wires
 * game controller input to it. Every row carries its position index as a first cell, which the tap
 * and long-press handlers parse back and map to a player ID. Tapping a player from another team
 * during the trade period opens a popup with profile, trade and trade search actions; otherwise
 * the player card opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.View;
using LANTALIO.Visual;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alert = LANTALIO.Notifications.Alert;
using Device = Xamarin.Forms.Device;

namespace LANTALIO.Lists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchList : HLMPage
    {
        /// <summary>
        /// Table built by SetSkaterList or SetGoalieList; it stays null when the given list is
        /// empty, which SetGameController and OnAppearing check for.
        /// </summary>
        private DataListView ListView { get; set; }
        /// <summary>
        /// Only one of SkaterList and GoalieList is set, depending on which constructor was used.
        /// </summary>
        private List<Skater> SkaterList { get; set; }
        private List<Goalie> GoalieList { get; set; }
        
        private BottomSheet Filter { get; set; }
        /// <summary>
        /// Set by both constructors so that the first OnAppearing swaps the initial filter once;
        /// OnAppearing clears it.
        /// </summary>
        private bool ForceRefresh { get; set; }
        
        /// <summary>
        /// SkaterList must be assigned before SetSkaterList, which reads it, and Filter and
        /// SetGameController come after it so they receive the built ListView.
        /// </summary>
        public SearchList(List<Skater> list) : base(false)
        {
            InitializeComponent();
            ForceRefresh = true;
            Render();
            SkaterList = list;
            SetText();
            SetSkaterList();
            Filter = new BottomSheet(LayoutFactory.GetSearchFilter(ListView, 1));
            SetGameController();
        }
        
        /// <summary>
        /// Same sequence as the skater constructor, building the goalie table instead.
        /// </summary>
        public SearchList(List<Goalie> list) : base(false)
        {
            InitializeComponent();
            Render();
            ForceRefresh = true;
            GoalieList = list;
            SetText();
            SetGoalieList();
            Filter = new BottomSheet(LayoutFactory.GetSearchFilter(ListView, 1));
            SetGameController();
        }
        /// <summary>
        /// Hooks gamepad input to the table only when it exists and has rows; otherwise ButtonX,
        /// Trigger and LeftThumbStick are left unassigned here. The type checks compare GetType
        /// exactly, so subclasses of RowItem or CustomLabel are not acted on.
        /// </summary>
        private void SetGameController()
        {
            if (ListView != null)
            {
                GameControllerArray.ScrollView = ListView.ScrollView;
                
                if (ListView != null && ListView.Items.Count > 0)
                {
                    GameControllerArray.AddListview(ListView, true);
                    // The X button acts as a long press on the currently selected row item.
                    ButtonX = () =>
                    {
                        var item = GameControllerArray.Get();
                        if (item != null && item.GetType() == typeof(RowItem))
                        {
                            ((RowItem)item).OnLongClick();
                        }
                    };
                    
                    // Either trigger clicks the secondary selection when it is a label; the left
                    // flag is not used.
                    Trigger = left =>
                    {
                        var item = GameControllerArray.SecondaryGet();
                        if (item != null && item.GetType() == typeof(CustomLabel))
                        {
                            ((CustomLabel)item).OnClick();
                        }
                    };
                    
                    // Horizontal stick movement scrolls the wide table sideways inside
                    // listContainer; y is ignored.
                    LeftThumbStick = (x, y) =>
                    {
                        LayoutFactory.ScrollViewScrollX(ListView, listContainer, x);
                    };
                }
            }
        }
        /// <summary>
        /// Builds parallel per-row lists (values, badge colors, text colors, font attributes,
        /// images, ids) in SkaterList order, so index i in each list describes the same skater,
        /// then configures and attaches a DataListView. When SkaterList is empty no table is built
        /// and the current ListView value is returned.
        /// </summary>
        private DataListView SetSkaterList()
        {
            List<string[]> values = new List<string[]>();
            List<Color[]> colors = new List<Color[]>();
            List<int> ids = new List<int>();
            
            List<string[]> images = new List<string[]>();
            
            // Ten column headers; index 7 is POTENTIAL, the cell that gets motivation styling
            // below. With HideTradeValue the VALUE header is blank and its width becomes 0.
            string[] informations = { "", "NAME", League.GameConfig.HideTradeValue ? "" : "VALUE", "POS", "TYPE", "AGE", "OVR", "POTENTIAL", "YL", "SALARY"};
            
            List<FontAttributes[]> fontAttribute = new List<FontAttributes[]>();
            List<Color[]> fontColors = new List<Color[]>();
            // Clears any earlier table so a rebuild does not stack views.
            listContainer.Children.Clear();
            
            if (SkaterList.Count > 0)
            {
                int index = 0;
                foreach(Skater item in SkaterList)
                {
                    // Centers get their handedness prepended to the position text, e.g. a Handed
                    // value rendering as L gives LC.
                    string position = item.Position.ToString();
                    if (item.Position == Position.C)
                    {
                        position = item.Handed + position;
                    }
                    // Cell 0 is the row's position index as text; the tap handlers parse it back
                    // to find the ID at that index. With HideTradeValue the value cell is fixed at
                    // 0.
                    values.Add(new[] { index.ToString(), " " + item.ShortFirstName + item.LastName, League.GameConfig.HideTradeValue ? "0" : item.Value.ToString(), position, item.PlayerType.ToString(), item.GetAge().ToString(), item.Overall.ToString(), item.GetPotentialString(), item.GetLenght().ToString(), Conv.ToString(item.GetSalary())});

                    // Colors used in badge mode: only the potential cell differs, tinted by the
                    // player's motivation.
                    Color[] temp = LayoutFactory.GenerateColorArray(informations.Length);
                    temp[7] = Controller.GetColor(item.Motivation);
                    
                    colors.Add(temp);
                    ids.Add(item.ID);
                    index++;
                    
                    // Text styling used in non-badge mode: the same potential cell is bold and
                    // motivation-colored.
                    FontAttributes[] temp2 = LayoutFactory.GenerateFontAttributeArray(informations.Length);
                    Color[] temp3 = LayoutFactory.GenerateTextColorArray(informations.Length);

                    temp2[7] = FontAttributes.Bold;
                    temp3[7] = Controller.GetColor(item.Motivation);
                    fontAttribute.Add(temp2);
                    fontColors.Add(temp3);
                    
                    // Teamless players get no logo; otherwise only the name cell shows the small
                    // team logo.
                    var team = item.GetTeam();
                    if (team == null)
                    {
                        images.Add(new string[] { "", "", "", "", "", "", "", "", "", "" });
                    }
                    else
                    {
                        images.Add(new string[] { "", Controller.GetTeamLogo(team, ImageSize.Small, false), "", "", "", "", "", "", "", "" });
                    }
                }
                
                ListView = new DataListView(values, informations, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
                // Widths follow the header order; column 0 has width 0, so the index cell takes no
                // space while handlers can still read it.
                ListView.Width = new[] { 0, Controller.GetListWidth(ListWidth.Name), League.GameConfig.HideTradeValue ? 0 : Controller.GetListWidth(ListWidth.TradeValue), Controller.GetListWidth(ListWidth.Position), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Potential), Controller.GetListWidth(ListWidth.SingleStat), Controller.GetListWidth(ListWidth.Contract) };
                ListView.TextAlignment = new[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
                
                // DetailedList chooses between badge colors and colored bold text for the
                // potential column; only one of the two prepared sets is applied.
                if (League.GameConfig.DetailedList)
                {
                    ListView.AddBadge(colors);
                }
                else
                {
                    ListView.TextColor = fontColors;
                    ListView.FontAttributes = fontAttribute;
                }
                ListView.AddPercentBar(2);
                // Readable column names, in the same order as the headers.
                ListView.SetInformations(new List<string>(){"", "Name", "Value", "Position", "Type", "Age", "Overall", "Potential", "Years left", "Salary"});
                ListView.SetId(ids);
                ListView.LongPress = LongPress;
                ListView.Press = ListView_ItemTapped;
                ListView.AddImages(images);
                ListView.Build();
                listContainer.Children.Add(ListView);
                
                // Each header click sorts by its own column index with a mode matching the
                // content: ShortName for names, Number for numeric cells, Text for position and
                // type, Potential and Salary for their formatted strings.
                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.ShortName, 1);
                }, 1);

                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 2);
                }, 2);

                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Text, 3);
                }, 3);

                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Text, 4);
                }, 4);
                
                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 5);
                }, 5);

                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 6);
                }, 6);

                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Potential, 7);
                }, 7);

                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 8);
                }, 8);

                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Salary, 9);
                }, 9);
                
                // The predicate accepts rows whose index cell is at most 100, that is the first
                // 101 rows in list order; with 250 skaters, rows 0 to 100 pass.
                ListView.FilterBy(x =>
                {
                    return Convert.ToInt32(x.Text[0]) <= 100;
                });
            }
            return ListView;
        }

        /// <summary>
        /// On the first appearance after construction, replaces the initial filter with one
        /// accepting every row whose index cell is non-empty; since every row gets an index string,
        /// that admits all rows. Later appearances keep whatever filter is active.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (ForceRefresh && ListView != null)
            {
                ForceRefresh = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    ListView.FilterBy(x => x.Text[0] != "");
                });
            }
        }

        /// <summary>
        /// Goalie version of SetSkaterList with eight columns and no position or type; index 5 is
        /// POTENTIAL, so the motivation styling targets cell 5.
        /// </summary>
        private DataListView SetGoalieList()
        {
            List<string[]> values = new List<string[]>();
            List<Color[]> colors = new List<Color[]>();
            List<int> ids = new List<int>();
            
            List<string[]> images = new List<string[]>();
            
            string[] informations = { "", "NAME", League.GameConfig.HideTradeValue ? "" : "VALUE", "AGE", "OVR", "POTENTIAL", "YL", "SALARY"};
            
            List<FontAttributes[]> fontAttribute = new List<FontAttributes[]>();
            List<Color[]> fontColors = new List<Color[]>();
            listContainer.Children.Clear();
            
            if (GoalieList.Count > 0)
            {
                int index = 0;
                foreach(Goalie item in GoalieList)
                {
                    values.Add(new[] { index.ToString(), " " + item.ShortFirstName + item.LastName, League.GameConfig.HideTradeValue ? "0" : item.Value.ToString(), item.GetAge().ToString(), item.Overall.ToString(), item.GetPotentialString(), item.GetLenght().ToString(), Conv.ToString(item.GetSalary())});

                    Color[] temp = LayoutFactory.GenerateColorArray(informations.Length);
                    temp[5] = Controller.GetColor(item.Motivation);
                    
                    colors.Add(temp);
                    ids.Add(item.ID);
                    index++;
                    
                    FontAttributes[] temp2 = LayoutFactory.GenerateFontAttributeArray(informations.Length);
                    Color[] temp3 = LayoutFactory.GenerateTextColorArray(informations.Length);

                    temp2[5] = FontAttributes.Bold;
                    temp3[5] = Controller.GetColor(item.Motivation);
                    fontAttribute.Add(temp2);
                    fontColors.Add(temp3);
                    
                    var team = item.GetTeam();
                    if (team == null)
                    {
                        images.Add(new string[] { "", "", "", "", "", "", "", "" });
                    }
                    else
                    {
                        images.Add(new string[] { "", Controller.GetTeamLogo(team, ImageSize.Small, false), "", "", "", "", "", "" });
                    }
                }
                
                ListView = new DataListView(values, informations, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
                // Fixed widths here instead of Controller.GetListWidth; the trade value column
                // drops to 0 when hidden and column 0 stays at 0.
                ListView.Width = new[] { 0, 150, League.GameConfig.HideTradeValue ? 0 : 100, 50, 50, 125, 50, 100 };
                ListView.TextAlignment = new[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
                
                if (League.GameConfig.DetailedList)
                {
                    ListView.AddBadge(colors);
                }
                else
                {
                    ListView.TextColor = fontColors;
                    ListView.FontAttributes = fontAttribute;
                }
                ListView.AddPercentBar(2);
                ListView.SetId(ids);
                ListView.LongPress = LongPress;

                ListView.AddImages(images);
                ListView.Press = ListView_ItemTapped;
                ListView.Build();
                listContainer.Children.Add(ListView);
                
                // Header indices 1 to 7 match the goalie headers: 2 value, 3 age, 4 overall and 6
                // years left sort as numbers, 5 as potential, 7 as salary.
                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.ShortName, 1);
                }, 1);

                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 2);
                }, 2);

                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 3);
                }, 3);

                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 4);
                }, 4);

                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Potential, 5);
                }, 5);

                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Number, 6);
                }, 6);

                ListView.AddHeaderClick(() =>
                {
                    ListView.OrderBy(Order.Salary, 7);
                }, 7);
                
                // Same first-101-rows predicate as the skater table.
                ListView.FilterBy(x =>
                {
                    return Convert.ToInt32(x.Text[0]) <= 100;
                });
            }
            return ListView;
        }
        
        /// <summary>
        /// Parses the index cell of the pressed item, maps it to a player ID through the ids list
        /// given to SetId and opens that player's card.
        /// </summary>
        private void LongPress(object o)
        {
            var i = Convert.ToInt32(((IOnClick)o).Text);
            Controller.Push(new PlayerCard(League.GetPlayer(ListView.GetId(i)), true));
        }

        /// <summary>
        /// Players on a team other than the user's, with a team ID below 100, get the options
        /// popup; teamless players and the user's own players open the card directly.
        /// </summary>
        private async void ListView_ItemTapped(object o)
        {
            var i = Convert.ToInt32(((IOnClick)o).Text);
            
            var player = League.GetPlayer(ListView.GetId(i));
            var team = player.GetTeam();
            if (team != null && team.ID != UserTeam.ID && team.ID < 100)
            {
                ShowPlayerOptions(player, team);
            }
            else
            {
                Controller.Push(new PlayerCard(player, true));
            }
        }

        /// <summary>
        /// Outside the trade period this opens the player card. Otherwise it shows a popup with
        /// four buttons colored from the player's team; the cancel button uses the team color for
        /// its text rather than its background.
        /// </summary>
        private async void ShowPlayerOptions(Player p, Team team)
        {
            if (League.Today.Trade)
            {
                List<CustomButton> buttons =
                    LayoutFactory.GetButtons(new List<string>() { "VIEW PROFILE", "TRADE", "FIND TRADE", "CANCEL" },
                        new List<bool>() { false, false, false, true });

                (buttons[0]).BackgroundColor = Controller.GetPrimaryColor(team);
                (buttons[1]).BackgroundColor = Controller.GetPrimaryColor(team);
                (buttons[2]).BackgroundColor = Controller.GetPrimaryColor(team);
                buttons[3].TextColor = Controller.GetPrimaryColor(team);

                // Each action pushes its page first and then closes every open popup.
                buttons[0].OnClick = async () =>
                {
                    Controller.Push(new PlayerCard(p, true));
                    await PopupNavigation.Instance.PopAllAsync();
                };

                buttons[1].OnClick = async () =>
                { 
                    // Opens the trade screen with the user's team offering nothing and requesting
                    // only this player; both pick lists start empty.
                    Controller.Push(new Trade(UserTeam, team, new List<Player>() { }, new List<Player>() { p },
                        new List<Pick>() { }, new List<Pick>() { }));
                    
                    await PopupNavigation.Instance.PopAllAsync();
                };

                buttons[2].OnClick = async () =>
                {
                    PopupNavigation.Instance.PopAsync();
                    
                    // Search type: a negative player value asks for a salary trade, a rebuilding
                    // team means Selling, anything else stays Normal.
                    TradeType type = TradeType.Normal;
                    if (p.Value < 0)
                    {
                        type = TradeType.Salary;
                    }
                    else if (team.Status == Status.Rebuilding || team.Status == Status.Rebuilding)
                    {
                        type = TradeType.Selling;
                    }
                    
                    List<TradeOffer2> trades = new List<TradeOffer2>();
                    
                    // From the only caller the team is never the user's, so Buy is the branch
                    // taken here; Sell2 would handle the user's own players.
                    if (team.ID != UserTeam.ID)
                    {
                        trades = TradeAI.Buy(p, UserTeam, type, false);
                    }
                    else
                    {
                        trades = TradeAI.Sell2(p, UserTeam, type, false);
                    }
                    
                    PopupNavigation.Instance.PopAsync();

                    // Results appear in a dismissable notification without an accept button;
                    // Decline closes it and Edit loads the selected offer into a new Trade page.
                    if (trades.Count > 0)
                    {
                        TradeNotification notif = new TradeNotification(trades);
                        notif.HideAccept();
                        notif.SetDismissable(true);
                        notif.GetDecline().OnClick = () =>
                        {
                            PopupNavigation.Instance.PopAsync();
                        };
                        notif.GetEdit().OnClick = () =>
                        {
                            Trade t = new Trade(false);
                            t.SetDefinedTrade(notif.TradeOffer);
                            Controller.Pop();
                            PopupNavigation.Instance.PopAsync();
                            Controller.Push(t);
                        };
                        PopupNavigation.Instance.PushAsync(notif);
                    }
                    else
                    {
                        // An empty search result shows a plain alert in the team's colors.
                        PopupNavigation.Instance.PushAsync(new Alert(team,"No trade found", "",null,false,false));
                    }
                };
                
                buttons[3].OnClick = async () =>
                {
                    await PopupNavigation.Instance.PopAllAsync();
                };

                // The popup title is the player's short first name joined directly to the last
                // name.
                await PopupNavigation.Instance.PushAsync(new Alert(team, p.ShortFirstName + p.LastName, "",
                    buttons, true, true));
            }
            else
            {
                Controller.Push(new PlayerCard(p, true));
            }
        }

        /// <summary>
        /// Only the stk container background follows the theme.
        /// </summary>
        public override void SetColors()
        {
            stk.BackgroundColor = Controller.Theme.ContentColor;
        }

        public override void SetText()
        {
            // The title is set on the page and also handed to Controller.
            Title = "Search Result";
            Controller.SetTitle(Title);
        }

        /// <summary>
        /// This page uses no images or gestures, so both overrides are empty.
        /// </summary>
        public override void SetImages()
        {
        }

        public override void SetGestures() 
        {
        }

        /// <summary>
        /// Rebuilds the toolbar with a single Filter item that opens the bottom sheet created in
        /// the constructor.
        /// </summary>
        public override void SetToolbar()
        {
            InitToolbar();

            AddToolbarItem("Filter", "icfilter.png", async () =>
            {
                await Controller.PushNotification(Filter);
            });
        }
    }
}
