/*
 * Shows the user team's players as a sortable table, either those on the roster (titled "Send
 * Down") or those off it (titled "Call Up"), and lets the user toggle players in or out of a
 * shared selection. The caller runs Build with the side and the selected id list, and registers a
 * callback with SetObserver. Each tap flips the player's id in that list, pops the page and
 * reports the id and row to the callback. A long press opens the player card, and gamepad input is
 * wired to the same rows and headers.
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
using LANTALIO.Visual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.Lists
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RosterMoveList : HLMPage
	{
        /// <summary>
        /// Position badges for the filter sheet. They are created at the end of Build, and the
        /// toolbar's filter action reads them when it is tapped.
        /// </summary>
        private List<Badge> Positions { get; set; }
        
        private DataListView ListView { get; set; }
        
        private Action<int, int> Observer { get; set; }
        
        private bool OnRoster { get; set; }
        
        /// <summary>
        /// Holds the caller's list itself, not a copy, so the adds and removes in
        /// ListView_ItemTapped are seen by the caller.
        /// </summary>
        private List<int> Selected { get; set; }
        
        public RosterMoveList() : base(false)
        {
            InitializeComponent();
            Render();
        }

        /// <summary>
        /// Builds eight parallel per-row lists (cells, badge colors, ids, fonts, text colors,
        /// backgrounds) in the same order, so entry N of each list describes row N. The lists are
        /// then handed to a new DataListView that replaces any earlier one in listContainer.
        /// </summary>
        public void Build(bool onRoster, List<int> selected)
        {
            if (onRoster)
            {
                Title = "Send Down";
                Controller.SetTitle(Title);
            }
            else
            {
                Title = "Call Up";
                Controller.SetTitle(Title);
            }
            
            Selected = selected;
            OnRoster = onRoster;
            
            List<string[]> rows = new List<string[]>();
            List<Color[]> colors = new List<Color[]>();
            List<int> ids = new List<int>();
            List<Color> backgroundColors = new List<Color>();
            string[] headers = new[]
            {
                "",
                "NAME",
                "POS",
                "TYPE",
                "AGE",
                "OVR",
                "POTENTIAL",
                "SALARY"
            };
            List<FontAttributes[]> fontsAttributes = new List<FontAttributes[]>();
            List<Color[]> textsColors = new List<Color[]>();
            
            // Running row index shared by both loops, so goalies follow skaters and keep the
            // alternating stripes. With three skaters, the first goalie gets index 3 and
            // AlternateRowColor.
            int count = 0;
            foreach (Skater skater in onRoster ? UserTeam.GetOnRosterSkaters() : UserTeam.GetNotOnRosterSkaters())
            {
                // Column 0 holds the row index as text; taps and long presses parse it back with
                // Convert.ToInt32 and look up the id at that position in ids.
                rows.Add(new[] { count.ToString(), " " + skater.ShortFirstName + skater.LastName, skater.GetPositionString(), skater.PlayerType.ToString(), skater.Age.ToString(), skater.Overall.ToString(), skater.GetPotentialString(), Conv.ToString(skater.Contract.Salary) });
                Color[] rowColors = LayoutFactory.GenerateColorArray(headers.Length);
                // Index 6 is the POTENTIAL column, tinted by the player's Motivation; this array
                // is used only as badge colors when DetailedList is on.
                rowColors[6] = Controller.GetColor(skater.Motivation);
                colors.Add(rowColors);
                ids.Add(skater.ID);
                FontAttributes[] rowsFonts = LayoutFactory.GenerateFontAttributeArray(headers.Length, FontAttributes.None);
                Color[] rowsTexts = LayoutFactory.GenerateTextColorArray(headers.Length);
                rowsFonts[6] = FontAttributes.Bold;
                // Without DetailedList there are no badges, so the motivation color is carried by
                // the potential text itself instead.
                if (!League.GameConfig.DetailedList)
                {
                    rowsTexts[6] = Controller.GetColor(skater.Motivation);
                }

                fontsAttributes.Add(rowsFonts);
                textsColors.Add(rowsTexts);
                
                Color color = count%2 == 0 ? Controller.Theme.RowColor : Controller.Theme.AlternateRowColor;
                if (Selected.Contains(skater.ID))
                {
                    color = Controller.GetPrimaryColor(UserTeam);
                    for (int i = 0; i < headers.Length; i++)
                    {
                        // textsColors[count] is the rowsTexts array added just above, because
                        // textsColors has grown by one per row. A selected row gets the team's
                        // primary background and white text in every column, which overrides the
                        // motivation text color.
                        textsColors[count][i] = Color.White;
                    }
                }
                backgroundColors.Add(color);
                
                count++;
            }

            foreach (Goalie goalie in onRoster ? UserTeam.GetOnRosterGoalies() : UserTeam.GetNotOnRosterGoalies())
            {
                rows.Add(new[] { count.ToString(),  " " + goalie.ShortFirstName + goalie.LastName, goalie.GetPositionString(), goalie.PlayerType.ToString(), goalie.Age.ToString(), goalie.Overall.ToString(), goalie.GetPotentialString(), Conv.ToString(goalie.Contract.Salary) });
                Color[] rowColors = LayoutFactory.GenerateColorArray(headers.Length);
                rowColors[6] = Controller.GetColor(goalie.Motivation);
                colors.Add(rowColors);
                ids.Add(goalie.ID);
                FontAttributes[] rowsFonts = LayoutFactory.GenerateFontAttributeArray(headers.Length, FontAttributes.None);
                Color[] rowsTexts = LayoutFactory.GenerateTextColorArray(headers.Length);
                rowsFonts[6] = FontAttributes.Bold;
                if (!League.GameConfig.DetailedList)
                {
                    rowsTexts[6] = Controller.GetColor(goalie.Motivation);
                }

                fontsAttributes.Add(rowsFonts);
                textsColors.Add(rowsTexts);
                
                Color color = count%2 == 0 ? Controller.Theme.RowColor : Controller.Theme.AlternateRowColor;
                if (Selected.Contains(goalie.ID))
                {
                    color = Controller.GetPrimaryColor(UserTeam);
                    for (int i = 0; i < headers.Length; i++)
                    {
                        textsColors[count][i] = Color.White;
                    }
                }
                backgroundColors.Add(color);
                
                count++;
            }

            ListView = new DataListView(rows, headers, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
            // Column 0 is given width 0, so the index column that drives row lookup stays out of
            // view.
            ListView.Width = new[] { 0, Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.Position), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Potential), Controller.GetListWidth(ListWidth.Contract) };
            ListView.TextAlignment = new[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
            
            if (League.GameConfig.DetailedList)
            {
                ListView.AddBadge(colors);
            }
            else
            {
                ListView.FontAttributes = fontsAttributes;       
            }
            ListView.TextColor = textsColors;
            ListView.SetBackgroundColor(backgroundColors);
            ListView.HeaderBackgroundColor = Controller.GetSecondaryColor(UserTeam);
            ListView.SetId(ids);
            ListView.LongPress = LongPress;
            ListView.SetInformations(
                new List<string> { "", "Name", "Position", "Type", "Age", "Overall", "Potential", "Salary" });
            ListView.Press = ListView_ItemTapped;
            ListView.Build();
            
            listContainer.Children.Clear();
            listContainer.Children.Add(ListView);
            
            // Header clicks sort columns 1 to 7; column 0 gets no sorter.
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.ShortName, 1); }, 1);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Text, 2); }, 2);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Text, 3); }, 3);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Number, 4); }, 4);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Number, 5); }, 5);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Potential, 6); }, 6);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Salary, 7); }, 7);
            // Initial order is numeric on column 5, the OVR column.
            ListView.OrderBy(Order.Number, 5);
            
            Positions = LayoutFactory.SetBadgeList(new[] { "ALL", "LW", "C", "RW", "D", "G" }, default(Color?));
            
            SetGameController();
        }

        /// <summary>
        /// On-roster players can always be toggled. Off-roster players are toggled only when
        /// CanBeCallUp returns Response.Ok; any other response shows an error popup, and the
        /// selection and the page stay unchanged.
        /// </summary>
        private async void ListView_ItemTapped(object o)
        {
            int row = Convert.ToInt32(((IOnClick) o).Text);
            int id = ListView.GetId(row);
            Response response = League.GetPlayer(id, true).CanBeCallUp();
            if (OnRoster || response == Response.Ok)
            {
                // The page is popped before the selection changes and Observer is called, so
                // Observer must have been set through SetObserver before any accepted tap.
                Controller.Pop();
                if (Selected.Contains(id))
                {
                    Selected.Remove(id);
                }
                else
                {
                    Selected.Add(id);
                }

                Observer(id, row);
            }
            else
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Notification(Controller.GetMessage(response, "You"), NotificationType.Error), true);
            }
        }

        /// <summary>
        /// Resolves the player from the same hidden index column as a tap and pushes their
        /// PlayerCard without changing the selection.
        /// </summary>
        private void LongPress(object o)
        {
            int row = Convert.ToInt32(((IOnClick) o).Text);
            Controller.Push(new View.PlayerCard(League.GetPlayer(ListView.GetId(row), true), true), true);
        }

        public void ResetSelected(List<int> ids)
        {
        }
        
        public override void SetColors()
        {
            // Only the outer stack follows the theme; row and header colors are chosen in Build.
            stk.BackgroundColor = Theme.ContentColor;
        }
        
        public override void SetText()
        {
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
            // The lambda reads ListView and Positions when Filter is tapped, so it filters
            // whichever list the latest Build created.
            AddToolbarItem("Filter", "icfilter.png", async () => await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new BottomSheet(LayoutFactory.GetRosterMoveFilter(ListView, new List<List<Badge>> { Positions })), true));
        }
        
        public void SetObserver(Action<int, int> observer)
        {
            Observer = observer;
        }

        /// <summary>
        /// Points the gamepad navigator at the current list's scroll view and rows. Build calls it
        /// last, after ListView exists.
        /// </summary>
        private void SetGameController()
        {
            GameControllerArray.ScrollView = ListView.ScrollView;
            GameControllerArray.AddListview(ListView, true);

            ButtonX = delegate
            {
                IGameController element = GameControllerArray.Get();
                // The exact type comparison ignores subclasses of RowItem. A long click on the
                // focused row goes through the same path as a touch long press.
                if (element != null && element.GetType() == typeof(RowItem))
                {
                    ((RowItem)element).OnLongClick();
                }
            };
            Trigger = delegate(bool left)
            {
                // Takes the secondary focus and clicks it only when it is exactly a CustomLabel.
                // The left flag is not used.
                IGameController element = GameControllerArray.SecondaryGet();
                if (element != null && element.GetType() == typeof(CustomLabel))
                {
                    ((CustomLabel)element).OnClick();
                }
            };
            LeftThumbStick = delegate(float x, float y)
            {
                // Only the x axis is used, to scroll the table sideways inside listContainer.
                LayoutFactory.ScrollViewScrollX(ListView, listContainer, x);
            };
        }
    }
}
