/*
 * Builds a team-picking page whose contents and tap behaviour depend on an integer mode: modes 0
 * and 2 show league teams grouped into four divisions, mode 1 shows a flat list of custom teams,
 * and mode 3 (set only by the Team constructor) shows divisions with a start button. Constructor
 * rebuilds every row from Teams, clearing xLayout, Layouts and the page's GameControllerArray
 * rows, so each swap or replacement ends by calling it again. Taps and gamepad presses both reach
 * OnTeamClick, which either swaps the division and conference of two picked teams in edit mode or
 * passes the team to OnClick. OnClick opens an alert leading to Settings, a replacement popup or,
 * in mode 2, a draft-order view where two picked rows trade places.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ImageSize = LANTALIO.Enumerable.ImageSize;

namespace LANTALIO.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TeamSelection : HLMPage
	{
		/// <summary>
		/// Set only by the Team constructor, where it ends up holding the patched ID 55 list entry,
		/// and handed to Settings by the START CAREER button.
		/// </summary>
		Team ExpansionTeam { get; set;}
		List<Team> Teams { get; set; }
		/// <summary>
		/// Teams picked in edit mode; it never holds more than two, because reaching two triggers a
		/// swap and a clear.
		/// </summary>
		List<Team> ActiveTeams { get; set;}
		/// <summary>
		/// Rows built for the current team list, emptied at the start of every Constructor call.
		/// </summary>
		List<Grid> Layouts { get; set; }
		/// <summary>
		/// 0, 1 or 2 come from the caller; 3 is set only by the Team constructor.
		/// </summary>
		int Mode { get; set; }
		bool EditMode { get; set; }

		public TeamSelection(int mode) : base(false)
		{
			InitializeComponent();
			Render();

			Mode = mode;
			ActiveTeams = new List<Team>();
			Layouts = new List<Grid>();

			// Loads the league lists before League.TeamList and League.CustomTeamList are read
			// below.
			League.LoadTeams();

			// Mode 1 lists the custom teams plus the ID 55 entry from TeamList; other modes list
			// every TeamList entry except ID 55. First throws InvalidOperationException when no ID
			// 55 team exists. Sorting by ID after CityName gives equal city names a fixed order.
			if (Mode == 1)
			{
				Teams = League.CustomTeamList.ToList();
				Teams.Add(League.TeamList.First(x => x.ID == 55));
				var sorted = Teams.OrderBy(x => x.CityName).ThenBy(x => x.ID);
				Teams = sorted.ToList();
			}
			else
			{
				var sorted = League.TeamList.Where(x => x.ID != 55).OrderBy(x => x.CityName).ThenBy(x => x.ID);
				Teams = sorted.ToList();
			}
			Constructor();
			// Called after Constructor so the width applies to the filled layout.
			Controller.App.SetContentWidth(xLayout);
		}

        /// <summary>
        /// Builds the mode 3 page from a team whose identity fields are written onto the ID 55 slot
        /// of the full, sorted league list.
        /// </summary>
        public TeamSelection(Team team) : base(false)
        {
            InitializeComponent();
            Render();

			League.LoadTeams();
			this.Title = "Division Configuration";
			Controller.SetTitle(this.Title);

			ExpansionTeam = team;
            Mode = 3;
            ActiveTeams = new List<Team>();
            Layouts = new List<Grid>();

            var sorted = League.TeamList.OrderBy(x => x.CityName).ThenBy(x => x.ID);
            var teams = sorted.ToList();
            var expansion = teams.IndexOf(teams.First(x => x.ID == 55));
            // The slot is replaced by the object Copy returns before any field is written, so the
            // writes below land on that returned object.
            teams[expansion] = teams[expansion].Copy();
            teams[expansion].City = team.City;
            teams[expansion].Name = team.Name;
            teams[expansion].ShortCity = team.ShortCity;
            teams[expansion].PrimaryColor = team.PrimaryColor;
            teams[expansion].SecondaryColor = team.SecondaryColor;
            teams[expansion].ComplementaryColor = team.ComplementaryColor;
            teams[expansion].Logo = team.Logo;
            teams[expansion].LogoId = team.LogoId;
            teams[expansion].Jersey = team.Jersey;
            // The Team argument serves only as a field source; Settings later receives this list
            // entry, the same object that sits inside Teams.
            ExpansionTeam = teams[expansion];
            Teams = teams;

            Constructor();
			Controller.App.SetContentWidth(xLayout);
        }

		void Constructor()
		{
            // Clearing the shared controller rows first keeps gamepad rows matched to the rows
            // shown; without it rows from earlier builds would pile up ahead of the new ones.
            GameControllerArray.ClearRows();
            xLayout.Children.Clear();
            this.Layouts.Clear();

			if (Mode != 1)
			{
				if (Mode == 3)
				{
					StackLayout SLExpansion = new StackLayout()
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Padding = 5
					};
					CustomButton btnExpansion = new CustomButton
					{
						Padding = 5,
                        Text = "START CAREER",
                        BackgroundColor = Theme.HLMRed,
						HorizontalOptions = LayoutOptions.FillAndExpand
					};
					btnExpansion.OnClick = new Action(() => 
					{
						Controller.Push(new Settings(this.ExpansionTeam, this.Teams, true));
					});
					SLExpansion.Children.Add(btnExpansion);
					xLayout.Children.Add(SLExpansion);

					// Mode 3 turns edit mode on before the switch is built, so taps there swap
					// divisions straight away.
					this.EditMode = true;
					GameControllerArray.AddRow(new List<IGameController>() { btnExpansion});
				}


				StackLayout SLEdit = new StackLayout()
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = 5,
					BackgroundColor = Theme.ItemColor,
				};

				CustomLabel lblEdit = new CustomLabel
				{
					Text = "Edit division configuration",
					TextColor = Theme.MainTextColor,
					FontSize = 14,
					VerticalOptions = LayoutOptions.Center
				};

				var switchLocation = new Switch
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					IsToggled = this.EditMode
				};

				switchLocation.OnColor = Xamarin.Forms.Color.Green;
				switchLocation.ThumbColor = Xamarin.Forms.Color.White;

				// The handler flips EditMode instead of reading the new switch value, so the two
				// stay in step only while every change goes through the switch; tapping the label
				// toggles the switch and reaches here the same way.
				switchLocation.Toggled += (s, e) =>
				{
					this.EditMode = !this.EditMode;
				};

				lblEdit.OnClick = new Action(() =>
				{
					switchLocation.IsToggled = !switchLocation.IsToggled;
				});

				SLEdit.Children.Add(lblEdit);
				GameControllerArray.AddRow(new List<IGameController>() { lblEdit });
				if (Mode != 3)
                {
                    SLEdit.Children.Add(switchLocation);
                } 
				xLayout.Children.Add(SLEdit);
				// Teams are grouped under the four division names of League.Leagues[0] by Division
				// values 0 to 3; a team with any other Division value gets no row in these modes.
				Block div1 = new Block();
				div1.Text = League.Leagues[0].DivisionOne;
				xLayout.Children.Add(div1);
				foreach (var item in Teams.Where(x => x.Division == 0))
				{
					Grid g = GetItem(item);
					Layouts.Add(g);
					xLayout.Children.Add(g);
				}
				var div2 = new Block();
				div2.Text = League.Leagues[0].DivisionTwo;
				xLayout.Children.Add(div2);
				foreach (var item in Teams.Where(x => x.Division == 1))
				{
					var g = GetItem(item);
					Layouts.Add(g);
					xLayout.Children.Add(g);
				}
				var div3 = new Block();
				div3.Text = League.Leagues[0].DivisionThree;
				xLayout.Children.Add(div3);
				foreach (var item in Teams.Where(x => x.Division == 2))
				{
					var g = GetItem(item);
					Layouts.Add(g);
					xLayout.Children.Add(g);
				}
				var div4 = new Block();
				div4.Text = League.Leagues[0].DivisionFour;
				xLayout.Children.Add(div4);
				foreach (var item in Teams.Where(x => x.Division == 3))
				{
					var g = GetItem(item);
					Layouts.Add(g);
					xLayout.Children.Add(g);
				}
			}
			else
			{
				// Mode 1 shows every team in sorted order with no edit row and no division
				// headers.
				foreach(var item in Teams)
				{
					var g = GetItem(item);
					Layouts.Add(g);
					xLayout.Children.Add(g);
				}
			}

			GameControllerArray.ScrollView = sv;
			// Focus starts on the first row: the start button in mode 3, the edit label in modes 0
			// and 2, the first team in mode 1. The left stick scrolls sv by its vertical value.
			GameControllerArray.SetActive(0, 0);
            LeftThumbStick = new Action<float, float>((x, y) =>
            {
                LayoutFactory.ScrollViewScroll(sv, xLayout, y);
            });
        }

		/// <summary>
		/// Builds one team row as a two-column grid split 1:5, logo cell then name cell; at 600
		/// units wide that is 100 and 500 because ColumnSpacing is 0. In the dark theme the logo
		/// cell takes the team's primary colour and the name cell ItemColor; in the light theme the
		/// logo cell is white and the name cell takes the primary colour.
		/// </summary>
		Grid GetItem(Team team)
		{
			Grid GLayout = new Grid()
			{
				ColumnSpacing = 0
			};
           
			GLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			GLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            var layoutColor = Theme.IsDarkTheme ? Theme.ItemColor : Controller.GetPrimaryColor(team);
            // Colour the name cell takes while the team is picked in edit mode.
            var selectedColor = Theme.IsDarkTheme ? Theme.SeparatorColor : Color.White;
            StackLayout layout = new StackLayout();
			layout.Orientation = StackOrientation.Horizontal;
			layout.Spacing = 0;
			layout.Padding = new Thickness(5);
			if (Theme.IsDarkTheme)
			{
				layout.BackgroundColor = Controller.GetPrimaryColor(team);
			}
			else
			{
				layout.BackgroundColor = Color.White;
            }

			Image img = new Image();
			img.HeightRequest = 40;
			img.WidthRequest = 40;
			img.Source = Controller.GetTeamLogo(team, ImageSize.Medium);
			img.Aspect = Aspect.AspectFit;
			img.HorizontalOptions = LayoutOptions.CenterAndExpand;
            img.VerticalOptions = LayoutOptions.CenterAndExpand;

            StackLayout stackText = new StackLayout();
            stackText.Orientation = StackOrientation.Horizontal;
            stackText.Spacing = 0;
            stackText.BackgroundColor = layoutColor;
            Label lblName = new Label();
			lblName.Margin = new Thickness(5);
			lblName.FontSize = 25;
			lblName.TextColor = Color.White;
			lblName.Text = team.CityName.ToUpper();
			lblName.FontAttributes = FontAttributes.Bold | FontAttributes.Italic;
			lblName.HorizontalOptions = LayoutOptions.StartAndExpand;
            lblName.VerticalOptions = LayoutOptions.CenterAndExpand;

            layout.Children.Add(img);
            
            stackText.Children.Add(lblName);

            GLayout.Children.Add(layout, 0, 0);
			GLayout.Children.Add(stackText, 1, 0);

			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += (object sender, EventArgs e) =>
			{
				// Tap and gamepad press pass the same name cell and colours, so a team picked
				// either way is highlighted the same way.
				OnTeamClick(layoutColor, selectedColor, team, stackText);
			};
			GLayout.GestureRecognizers.Add(tapGestureRecognizer);

			// Gamepad focus paints the name cell with DrawerSelectedColor and losing focus
			// restores layoutColor; the fourth callback does nothing.
			GenericGameController GC = new GenericGameController(() =>
			{
                stackText.BackgroundColor = Theme.DrawerSelectedColor;
            }, () =>
			{
                stackText.BackgroundColor = layoutColor;
            }, () =>
			{
				OnTeamClick(layoutColor, selectedColor, team, stackText);
			}, () =>
			{

			});
			// One controller row per team, appended in the same order the grids go into xLayout,
			// so gamepad rows follow the on-screen order.
			GameControllerArray.AddRow(new List<IGameController>() { GC });
			return GLayout;
		}

		async void OnTeamClick(Color layoutColor, Color selectedColor, Team team, StackLayout stackText)
		{
			var unselctedColor = layoutColor;
			var selected = selectedColor;

			// In edit mode a tap toggles the team in ActiveTeams and its highlight; otherwise the
			// team goes to OnClick.
			if (this.EditMode)
			{
				if (this.ActiveTeams.Contains(team))
				{
					this.ActiveTeams.Remove(team);
					stackText.BackgroundColor = unselctedColor;
				}
				else
				{
					this.ActiveTeams.Add(team);
					stackText.BackgroundColor = selected;
				}

				// Two picks trade Conference and Division. Example: A in conference 0, division 0
				// and B in conference 1, division 2 become A in 1/2 and B in 0/0. The rebuild then
				// moves both rows under their new headers and drops the highlights, since every
				// row is recreated.
				if (this.ActiveTeams.Count == 2)
				{
					// A's conference and division are saved before they are overwritten.
					var conf = new int[] { this.ActiveTeams[0].Conference, this.ActiveTeams[0].Division };
					this.ActiveTeams[0].Division = this.ActiveTeams[1].Division;
					this.ActiveTeams[0].Conference = this.ActiveTeams[1].Conference;
					this.ActiveTeams[1].Division = conf[1];
					this.ActiveTeams[1].Conference = conf[0];
					this.ActiveTeams.Clear();
					Constructor();
				}
			}
			else
			{
				OnClick(team);
			}
		}

		/// <summary>
		/// Does nothing in mode 3. In mode 2 with no spare teams, nothing happens either.
		/// </summary>
		public void OnClick(Team team)
		{
            if (this.Mode != 3)
            {
                // Offers the alert when the league and custom lists together hold more teams than
                // are shown. Example: 32 TeamList entries including ID 55 and no custom teams give
                // 32 > 31 shown in mode 0 or 2, so the alert appears. Each alert button closes the
                // popup before acting.
                if (League.TeamList.Count + League.CustomTeamList.Count > this.Teams.Count && this.Mode != 1)
                {
                    List<CustomButton> btnList = LayoutFactory.GetButtons(new List<string>() { "START CAREER", "REPLACE", "CANCEL" }, new List<bool>() { false, false, true });
                    btnList[0].OnClick = new Action(() =>
                    {
                        PopupNavigation.Instance.PopAsync(true);
                        if (this.Mode == 0)
                        {
                            Controller.Push(new Settings(team, this.Teams, false));
                        }
                        else if (this.Mode == 2)
                        {
                            FantasyDraftTeamOrder(this.Teams, team);
                        }
                    });
                    btnList[1].OnClick = new Action(() =>
                    {
                        PopupNavigation.Instance.PopAsync(true);
                        BuildQuickList(team);
                    });
                    btnList[2].OnClick = new Action(() =>
                    {
                        PopupNavigation.Instance.PopAsync(true);
                    });
                    Controller.PushNotification(new LANTALIO.Notifications.Alert(team, team.City, "What would you like to do?", btnList));
                }
                else
                {
                    if (this.Mode == 0)
                    {
                        Controller.Push(new Settings(team, this.Teams, false));

                    }
                    else if (this.Mode == 1)
                    {
                        // Mode 1 opens a new page in mode 3 built around the chosen team.
                        Controller.Push(new TeamSelection(team));
                    }
                }
            }
		}

        public override void SetColors()
        {
            this.xLayout.BackgroundColor = Theme.ContentColor;
            this.sv.BackgroundColor = Theme.ContentColor;
        }

		public override void SetText()
		{
            this.Title = "Team Selection";
            Controller.SetTitle(this.Title);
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

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Sets the toolbar colour each time the page appears.
            Controller.SetToolbarColor(Theme.HLMRed);
        }

        /// <summary>
        /// Lists every league and custom team whose ID is not already in Teams, sorted by City;
        /// picking one puts it in the place of toReplace.
        /// </summary>
        void BuildQuickList(Team toReplace, bool minor = false)
        {
			bool canPress = true;
            List<string[]> data = new List<string[]>();
            List<string[]> rank = new List<string[]>();
            List<int> ids = new List<int>();
            int i = 0;

			var avaliableTeams = League.TeamList.ToList();
			foreach(var item in League.CustomTeamList)
			{
				avaliableTeams.Add(item);
			}
			// Matching is by ID, so the patched copy in mode 3 also excludes its ID 55 source.
			avaliableTeams.RemoveAll(x => this.Teams.Count(y => y.ID == x.ID) > 0);

			foreach (var item in avaliableTeams.OrderBy(x => x.City))
            {
                // The first column holds the row's position; the Press handler parses it back to
                // look up the team ID stored by SetId.
                data.Add(new string[] { i.ToString(), "", item.CityName });
                rank.Add(new string[] { "", "", Controller.GetTeamLogo(item, ImageSize.Small) });
                ids.Add(item.ID);

                i++;
            }
            string[] header = new string[] { "", "", "NAME" };
            DataListView lv = new DataListView(data, header, Controller.Theme.RowColor, Controller.Theme.AlternateRowColor);
            // A zero-width first column keeps the position text out of view while it is still read
            // on press.
            lv.Width = new int[] { 0, 10, Controller.GetListWidth(ListWidth.Name) };
            lv.HeaderTextColor = Color.White;
            lv.AddImages(rank);
            lv.SetId(ids);
            lv.SetIsBounceEnabled(false);
            lv.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Start };
            lv.Press = new Action<object>((o) =>
            {
				// A fresh flag for each popup, so a second press before the popup closes is
				// ignored.
				if (canPress)
				{
					canPress = false;
                    int index = Convert.ToInt32(((Control.IOnClick)o).Text);
                    // The replacement takes toReplace's conference, division and position in
                    // Teams, and the page is rebuilt before the popup is closed.
                    var q = League.GetTeamAndCustom(lv.GetId(index));
					(q as Team).Conference = toReplace.Conference;
                    (q as Team).Division = toReplace.Division;
					Teams[this.Teams.IndexOf(toReplace)] = q as Team;
					Constructor();
					PopupNavigation.Instance.PopAsync(true);
                }
                

            });
            lv.Build();

            var quickList = new LANTALIO.Notifications.QuickList();
            quickList.SetHeader(Theme.HLMRed, "Replace With");
            quickList.SetDataListView(lv);
            quickList.SetDismissable(true);
            PopupNavigation.Instance.PushAsync(quickList, true);
        }

		/// <summary>
		/// Shows the draft order, first sorted by each team's Random value, highest first. The
		/// parameter is reassigned to a new sorted list, so the page's Teams list keeps its order.
		/// orderBefore keeps the order from before the sort and is passed to Settings along with
		/// the current order.
		/// </summary>
		void FantasyDraftTeamOrder(List<Team> teams, Team userTeam)
        {
            Controller.SetTitle(this.Title);
            List<Team> orderBefore = teams.ToList();
			teams = teams.OrderByDescending(x => x.Random).ToList();
			// l stacks the RANDOMISE button on top and CONTINUE at the bottom; the list view is
			// inserted between them at index 1.
			StackLayout l = new StackLayout() { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };
			StackLayout b = new StackLayout() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.End, Padding = 5, };
			StackLayout bb = new StackLayout() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start, Padding = 5, };
			CustomButton btn = new CustomButton();
			btn.Text = "CONTINUE";
			btn.BackgroundColor = Theme.HLMRed;
			btn.TextColor = Controller.GetTextColor(btn.BackgroundColor);
			b.Children.Add(btn);
			CustomButton btn2 = new CustomButton();
			btn2.Text = "RANDOMISE";
			btn2.BackgroundColor = Theme.HLMRed;
			btn2.TextColor = Controller.GetTextColor(btn.BackgroundColor);
			bb.Children.Add(btn2);
			l.Children.Add(bb); l.Children.Add(b);
			var gv = new GenericView("Draft Order", l, false);
			BuildFantasyDraftOrderListView(teams, userTeam, l, 0, btn, btn2, gv);
			btn.OnClick = new Action(() =>
			{
				// The lambda reads the captured local teams, so it sees the order after any swaps
				// or re-sorting.
				Controller.Push(new Settings(userTeam, teams, orderBefore));
			});
			btn2.OnClick = new Action(() =>
			{
				// Re-sorts by Random and rebuilds; the order changes only if Random gives new
				// values.
				teams = teams.OrderByDescending(x => x.Random).ToList();
				BuildFantasyDraftOrderListView(teams, userTeam, l, 0, btn, btn2, gv);
			});
			gv.Build();
			Controller.Push(gv, true);
		}

		/// <summary>
		/// Rows are numbered from 1 and the user's team is shown in bold. Selection state lives in
		/// locals, so each rebuild starts with nothing picked.
		/// </summary>
		DataListView BuildFantasyDraftOrderListView(List<Team> teams, Team userTeam, StackLayout layout, int scrollTo, CustomButton btn, CustomButton btn2, GenericView gv)
		{
			Team selectedOne = null;
			Team selectedTwo = null;

			List<string[]> data = new List<string[]>();
			List<string[]> rank = new List<string[]>();
			List<int> ids = new List<int>();

			var header = new string[] { " #", "TEAM" };
			List<FontAttributes[]> listFontArrays = new List<FontAttributes[]>();

			int i = 1;
            foreach (var item in teams)
			{
				data.Add(new string[] { " " + i.ToString(), " " + item.CityName });
				ids.Add(item.ID);
				rank.Add(new string[] { "", LANTALIO.Control.Controller.GetTeamLogo(item, LANTALIO.Enumerable.ImageSize.Small) });
				listFontArrays.Add(LayoutFactory.GenerateFontAttributeArray(header.Length, (item.ID == userTeam.ID ? FontAttributes.Bold : FontAttributes.None)));
				i++;
			}
			DataListView listview = new DataListView(data, header, Theme.RowColor, Theme.AlternateRowColor);

			listview.Width = new int[] { LANTALIO.Control.Controller.GetListWidth(ListWidth.DoubleStat), LANTALIO.Control.Controller.GetListWidth(ListWidth.Name) * 2 };
			listview.TextAlignment = new TextAlignment[] { TextAlignment.Start, TextAlignment.Start, };
			listview.AddImages(rank);
			listview.FontAttributes = listFontArrays;
			listview.SelectedBackgroundColor = Theme.HLMRed;
			listview.SetId(ids);
			listview.Press = new Action<object>((o) =>
			{
                // The number column " 3" parses to 3 (surrounding spaces are allowed), giving list
                // index 2.
                int index = Convert.ToInt32(((Control.IOnClick)o).Text) - 1;
				var q = League.GetTeam(listview.GetId(index));
				// Tapping a picked row unpicks it; otherwise the tap fills the first empty slot.
				if (selectedOne != null && selectedOne.ID == q.ID)
				{
					selectedOne = null;
                    listview.UnSelect(index);
					listview.Refresh();
				}
				else if (selectedTwo != null && selectedTwo.ID == q.ID)
				{
					selectedTwo = null;
					listview.UnSelect(index);
					listview.Refresh();
				}
				else if (selectedOne == null)
				{
					selectedOne = q;
					listview.AddSelect(index);
					listview.Refresh();
				}
				else if (selectedTwo == null)
				{
					selectedTwo = q;
					listview.AddSelect(index);
					listview.Refresh();
				}

				// Two picks swap places in teams. Example: picking rows 2 then 7 swaps indexes 1
				// and 6, and the rebuild centres on index 6, where the first pick now sits.
				if (selectedOne != null && selectedTwo != null)
				{
					int one = teams.IndexOf(selectedOne);
					int two = teams.IndexOf(selectedTwo);

					teams[one] = selectedTwo;
					teams[two] = selectedOne;

					BuildFantasyDraftOrderListView(teams, userTeam, layout, two, btn, btn2, gv);
				}
			});

			listview.Build();
            
			listview.ScrollTo(listview.RowItems[scrollTo], ScrollToPosition.Center, false);

			// The first build finds only the two button stacks; later builds remove the previous
			// list at index 1 before inserting the new one, so the buttons stay at the ends.
			if (layout.Children.Count == 3)
			{
				layout.Children.RemoveAt(1);
			}
			layout.Children.Insert(1, listview);

			// Each build creates a new controller array of RANDOMISE, the list and CONTINUE and
			// gives it to the view, so the gamepad targets the list just built.
			GameControllerArray gca = new GameControllerArray();
			gca.AddRow(new List<IGameController>() { btn2 });
			gca.AddListview(listview, false);
			gca.SetForceListViewScroll(listview);
			gca.AddRow(new List<IGameController>() { btn });

			gv.SetGameController(gca);

			return listview;
		}
	}
}
