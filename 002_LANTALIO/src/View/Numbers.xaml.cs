/*
 * Shows one team's captains, current jersey numbers and retired numbers, with a team picker and
 * two tabs: page 0 for captains and numbers, page 1 for retired numbers. Constructor(team, page)
 * is the central rebuild: it stores Team and Page, rebuilds the three content areas, switches
 * which tab is visible, then rebuilds the game-controller grid from the children it just created.
 * The private properties Team, TeamIndex, Teams and Page are shared state, read later by the
 * controller callbacks, tab buttons and picker handler. Editing (assigning or removing captains,
 * changing numbers, unretiring) happens through popups and is offered when the displayed team, or
 * for a filled captain slot the player's team, is the user's team; otherwise a tap opens the
 * player card.
 */
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    public partial class Numbers : Visual.HLMPage
    {
        /// <summary>
        /// Team currently displayed; reassigned by every Constructor call and read by the callbacks
        /// created in SetCaptains and SetGameController.
        /// </summary>
        private Team Team { get; set; }
        /// <summary>
        /// Position of Team inside Teams, kept equal to picker.SelectedIndex so the trigger handler
        /// and the picker move through the same order.
        /// </summary>
        private int TeamIndex { get; set; }
        /// <summary>
        /// All league teams sorted by CityName; the picker items are built from this same list, so
        /// one index is valid for both.
        /// </summary>
        private List<Team> Teams { get; set; }
        /// <summary>
        /// 0 shows captains and jersey numbers, 1 shows retired numbers; SetGameController and the
        /// Shoulder handler read it.
        /// </summary>
        private int Page { get; set; }
        /// <summary>
        /// One image per captain slot, in slot order, filled by SetCaptains so OnAppearing can
        /// refresh the pictures by index.
        /// </summary>
        private List<Renderer.RoundImage> CaptainsImages { get; set; } 
        #region Built in Methods
        /// <summary>
        /// page selects the starting tab; teamId -1 opens the user's team, any other value is
        /// looked up with League.GetTeam.
        /// </summary>
        public Numbers(int page = 0, int teamId = -1) : base(true)
        {
            this.InitializeComponent();
            bottomNav.AddPages("Numbers", "Retired");

            Render();


            // sets the teams list
            List<string> pickerOptions = new List<string>();
            // The picker options come from this list in the same order, which keeps picker indexes
            // and Teams indexes aligned.
            Teams = League.TeamList.OrderBy(x => x.CityName).ToList();
            foreach (Team team in Teams)
            {
                pickerOptions.Add(team.CityName);
            }
            picker.ItemsSource = pickerOptions;
           
            Team = teamId == -1 ? UserTeam : League.GetTeam(teamId);
            // The picker and TeamIndex start from the same index, so the first trigger press steps
            // from the displayed team.
            TeamIndex = Teams.IndexOf(Team);
            picker.SelectedIndex = TeamIndex;


            // Builds every section and the controller grid for the starting team and tab.
            Constructor(Team, page);
        }
        #endregion
        /// <summary>
        /// Rebuilds controller navigation: the team selector is the first row, then on page 0 one
        /// row holding every captain tile and one row per jersey in forwards, defense, goalie
        /// order; on page 1 one row per retired jersey. It reads the current children, so it must
        /// run after the lists are rebuilt.
        /// </summary>
        private void SetGameController()
        {
            GameControllerArray.ClearRows();
            // The shoulder buttons ignore their argument and just switch to the other tab for the
            // same team.
            Shoulder = (index) =>
            {
                if (Page == 0)
                {
                    Constructor(Team, 1);
                }
                else
                {
                    Constructor(Team, 0);
                }
            };
            // Forwards a long press to the active item; types are compared exactly, so only these
            // two concrete types react.
            ButtonX = () =>
            {
                var obj = GameControllerArray.Get();
                if(obj != null && obj.GetType() == typeof(Renderer.JerseyItem))
                {
                    ((Renderer.JerseyItem)obj).OnLongPress();
                }
                else if (obj != null && obj.GetType() == typeof(Renderer.GenericGameController))
                {
                    ((Renderer.GenericGameController)obj).OnLongPress();
                }
            };
            // true steps to the previous team and false to the next, wrapping at both ends.
            // Example with 30 teams: from index 0, true gives 29; from 29, false gives 0.
            Trigger = (index) =>
            {
                if (index)
                {
                    TeamIndex--;
                    if (TeamIndex < 0)
                    {
                        TeamIndex = Teams.Count - 1;
                    }
                }
                else
                {
                    TeamIndex++;
                    if (TeamIndex >= Teams.Count)
                    {
                        TeamIndex = 0;
                    }
                }

                // Updates the picker display before rebuilding so both show the same team.
                picker.SelectedIndex = TeamIndex;

                Constructor(Teams[TeamIndex], Page);
            };
            LeftThumbStick = (x, y) =>
            {
                // Only the vertical stick value scrolls the page.
                LayoutFactory.ScrollViewScroll(sv, svstk, y);
            };
            GameControllerArray.ScrollView = sv;
            // The content was just rebuilt, so the view jumps back to the top without animation.
            sv.ScrollToAsync(0, 0, false);
            GameControllerArray.AddRow(new List<IGameController>() { teamSelection });
            // Focus starts on the team selector after every rebuild.
            GameControllerArray.SetActive(teamSelection);
            if (Page == 0)
            {
                List<IGameController> gameControllers = new List<IGameController>();
                // Only the GenericGameController wrappers are collected; SetCaptains adds one per
                // slot, so they share one row.
                foreach (Xamarin.Forms.View child in stkCaptains.Children)
                {
                    if (child.GetType() == typeof(Renderer.GenericGameController))
                    {
                        gameControllers.Add((Renderer.GenericGameController)child);
                    }
                }
                GameControllerArray.AddRow(gameControllers);
                foreach (Xamarin.Forms.View child in numberForwards.Children)
                {
                    if (child.GetType() == typeof(Renderer.JerseyItem))
                    {
                        GameControllerArray.AddRow(new List<IGameController>() { (Renderer.JerseyItem)child });
                    }
                }
                foreach (Xamarin.Forms.View child in numberDefenses.Children)
                {
                    if (child.GetType() == typeof(Renderer.JerseyItem))
                    {
                        GameControllerArray.AddRow(new List<IGameController>() { (Renderer.JerseyItem)child });
                    }
                }
                foreach (Xamarin.Forms.View child in numberGoalies.Children)
                {
                    if (child.GetType() == typeof(Renderer.JerseyItem))
                    {
                        GameControllerArray.AddRow(new List<IGameController>() { (Renderer.JerseyItem)child });
                    }
                }
            }
            else
            {
                foreach (Xamarin.Forms.View child in retiredNumbers.Children)
                {
                    if (child.GetType() == typeof(Renderer.JerseyItem))
                    {
                        GameControllerArray.AddRow(new List<IGameController>() { (Renderer.JerseyItem)child });
                    }
                }
            }
        }
        /// <summary>
        /// Builds a tile per slot returned by Team.GetCaptains: slot 0 is labelled Captain and
        /// every other slot Alternate. An empty slot shows the team image and the text Empty. Tap
        /// and controller press both go to SetCaptainClick, long press to SetCaptainLongClick.
        /// </summary>
        private void SetCaptains()
        {
            stkCaptains.Children.Clear();
            Skater[] captains = Team.GetCaptains();
            // Recreated on every rebuild so OnAppearing works only with the current tiles.
            CaptainsImages = new List<Renderer.RoundImage>();
            for (int i = 0; i < captains.Length; i++)
            {
                Frame tile = new Frame
                {
                    HasShadow = false,
                    CornerRadius = 10,
                    Padding = 7,
                    Margin = 0,
                    BackgroundColor = Theme.ItemColor
                };

                StackLayout tileStk = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                Renderer.RoundImage ri = new Renderer.RoundImage();
                ri.SetSmall();
                if (captains[i] != null)
                {
                    ri.SetPlayer(captains[i]);
                }
                else
                {
                    // An empty slot falls back to the team image.
                    ri.SetTeam(Team);
                }
                CaptainsImages.Add(ri);

                StackLayout textContainer = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 1,
                    Padding = new Thickness(5, 0, 15, 0)
                };

                Label position = new Label
                {
                    Text = i == 0 ? "Captain" : "Alternate",
                    TextColor = Theme.LightTextColor,
                    FontSize = 15
                };

                Label number = new Label
                {
                    Text = captains[i] == null ? "Empty" : captains[i].ShortName,
                    TextColor = Theme.MainTextColor,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 17
                };

                tile.Content = tileStk;
                tileStk.Children.Add(ri);
                tileStk.Children.Add(textContainer);
                textContainer.Children.Add(position);
                textContainer.Children.Add(number);
                // Copies the loop counter so each closure keeps its own slot; a captured for-loop
                // variable would hold captains.Length by the time a tile is pressed.
                int index = i;
                LayoutFactory.SetPress(tile, () => SetCaptainClick(captains[index], index));
                LayoutFactory.SetLongPress(tile, () => SetCaptainLongClick(captains[index]));

                // The first callback outlines the tile and scrolls the captain scroller so the
                // tile is visible; the second clears the outline; the last two repeat the touch
                // press and long-press actions.
                Renderer.GenericGameController gc = new Renderer.GenericGameController(tile, () =>
                {
                    tile.BorderColor = Controller.Theme.MainTextColor;
                    capSV.ScrollToAsync(tile, ScrollToPosition.MakeVisible, true);
                }, () =>
                {
                    tile.BorderColor = Color.Transparent;
                }, () => SetCaptainClick(captains[index], index), () => SetCaptainLongClick(captains[index]));

                stkCaptains.Children.Add(gc);
              
            }
        }
        /// <summary>
        /// Opens the player card for a filled slot; an empty slot ignores long presses.
        /// </summary>
        private void SetCaptainLongClick(Player player)
        {
            if (player != null)
            {
                Controller.Push(new PlayerCard(player, true), true);
            }
        }
        /// <summary>
        /// A filled slot whose player belongs to the user's team opens a REMOVE / PROFILE / CANCEL
        /// popup; a player from another team opens the card directly. An empty slot opens the
        /// player chooser for slot captainId, but only when the displayed team is the user's team.
        /// </summary>
        private void SetCaptainClick(Player player, int captainId) 
        {

            if (player != null)
            {
                if (player.TeamID == UserTeam.ID)
                {
                    List<Renderer.CustomButton> bts = LayoutFactory.GetButtons(new List<string>() { "REMOVE", "PROFILE", "CANCEL" }, new List<bool>() { false, false, true });
                    bts[0].OnClick = () =>
                    {
                        player.ClearCaptain(UserTeam);
                        // Rebuilds the user's team on page 0 so the emptied slot is shown before
                        // the popup closes.
                        Constructor(UserTeam,0);
                        PopupNavigation.Instance.PopAsync(true);
                    };
                    bts[1].OnClick = () =>
                    {
                        // Closes the popup first so the player card is not opened beneath it.
                        PopupNavigation.Instance.PopAsync(true);
                        Controller.Push((new PlayerCard(player, true)), true);
                    };
                    bts[2].OnClick = () =>
                    {
                        PopupNavigation.Instance.PopAsync(true);
                    };

                    PopupNavigation.Instance.PushAsync(new Notifications.Alert(UserTeam, player.ShortName, "What would you like to do", bts, true, true), true);
                }
                else
                {
                    Controller.Push((new PlayerCard(player, true)), true);
                }
            }
            else
            {
                if(Team.ID == UserTeam.ID)
                {
                    BuildQuickList(captainId);
                }
            }
        }
        /// <summary>
        /// Lists roster and injury-reserve players of the given team by Overall, highest first:
        /// skaters at position D go to the defense list, every other skater to forwards, goalies to
        /// the goalie list. The allowed numbers are 1 to 99 minus every retired number, computed
        /// once per rebuild and shared by all number pickers.
        /// </summary>
        private void SetJerseyNumbers(Team team)
        {
            numberForwards.Children.Clear();
            numberDefenses.Children.Clear();
            numberGoalies.Children.Clear();

            List<int> numbers = new List<int>();
            // Example: with 9 and 99 retired, the list holds 97 numbers, 1 to 8 and 10 to 98.
            for(int i = 1; i < 100; i++)
            {
                if(team.RetiredNumbers.Count(x => x.Number == i) == 0)
                {
                    numbers.Add(i);
                }
            }

            foreach (Skater p in team.SkaterList.Where(x => x.OnRoster || x.OnInjuryReserve > 0).OrderByDescending(x => x.Overall))
            {
                // During the offseason players still without a number (0) are left out; at any
                // other time every listed player is shown.
                if (!League.Today.Offseason || p.Number != 0)
                {
                    Renderer.JerseyItem jersey = new Renderer.JerseyItem(team.Jersey, p);
                    if (p.Position == Hockey_Legacy_2.Enumerable.Position.D)
                    {
                        numberDefenses.Children.Add(jersey);
                    }
                    else
                    {
                        numberForwards.Children.Add(jersey);
                    }
                    jersey.OnLongPress = () =>
                    {
                        Controller.Push((new PlayerCard(p, true)), true);
                    };
                    // On the user's team a tap opens the number selector; the chosen number is set
                    // on the player and the jersey tile is updated in place, without rebuilding
                    // the list. On other teams a tap only opens the card.
                    jersey.OnPress = () =>
                    {
                        if(team.ID != UserTeam.ID)
                        {
                            Controller.Push((new PlayerCard(p, true)), true);
                        }
                        else
                        {
                            Action<int> OnClick = (int number) =>
                            {
                                p.SetNumber(number);
                                jersey.Update(number);
                            };
                            Notifications.NumberSelector ns = new Notifications.NumberSelector(p.FirstName + " " + p.LastName, Controller.GetPrimaryColor(UserTeam),numbers, p.Number, UserTeam.Numbers, OnClick);
                            PopupNavigation.Instance.PushAsync(ns,true);
                        }
                    };
                }
            }
            // Goalies follow the same filter, order and tap rules as skaters but all go to the
            // goalie list.
            foreach (Goalie p in team.GoalieList.Where(x => x.OnRoster || x.OnInjuryReserve > 0).OrderByDescending(x => x.Overall))
            {
                if (!League.Today.Offseason || p.Number != 0)
                {
                    Renderer.JerseyItem jersey = new Renderer.JerseyItem(team.Jersey, p);
                    numberGoalies.Children.Add(jersey);
                    jersey.OnLongPress = () =>
                    {
                        Controller.Push((new PlayerCard(p, true)), true);
                    };
                    jersey.OnPress = () =>
                    {
                        if (team.ID != UserTeam.ID)
                        {
                            Controller.Push((new PlayerCard(p, true)), true);
                        }
                        else
                        {
                            Action<int> OnClick = (int number) =>
                            {
                                p.SetNumber(number);
                                jersey.Update(number);
                            };
                            Notifications.NumberSelector ns = new Notifications.NumberSelector(p.FirstName + " " + p.LastName, Controller.GetPrimaryColor(UserTeam), numbers, p.Number, UserTeam.Numbers, OnClick);
                            PopupNavigation.Instance.PushAsync(ns, true);
                        }
                    };
                }
            }
        }
        /// <summary>
        /// Lists the team's retired numbers in ascending order, with a header showing the count out
        /// of 50. Each jersey uses the stored name and number, so it displays even when the player
        /// can't be loaded.
        /// </summary>
        private void SetRetiredNumbers(Team team)
        {
            blockRetired.Text = "Retired Numbers " + team.RetiredNumbers.Count() + "/" + 50;
            retiredNumbers.Children.Clear();
            foreach (HLMCore.Model.RetiredNumber rn in team.RetiredNumbers.OrderBy(x => x.Number))
            {
                // Looked up once while building; may be null, in which case the retired list and
                // save file are tried when the jersey is pressed.
                Player player = League.GetPlayer(rn.PlayerId, true);
                Renderer.JerseyItem jersey = new Renderer.JerseyItem(team.Jersey, rn.Name, rn.Number);
                retiredNumbers.Children.Add(jersey);
                jersey.OnLongPress = () =>
                {
                    if (player != null)
                    {
                        Controller.Push((new PlayerCard(player, true)), true);
                    }
                    else
                    {
                        // Fallback: find the retired entry by player id, then load that player
                        // from the save file by its year; if either step fails an error
                        // notification is shown.
                        HLMCore.Model.Retired r = League.RetiredList.FirstOrDefault(x => x.Id == rn.PlayerId);
                        if(r != null)
                        {
                            // player is declared inside the loop body, so this assignment is seen
                            // by every handler of this jersey and later taps skip the lookup.
                            player = League.SaveFile.GetRetired(r.Year, rn.PlayerId);
                            if(player != null)
                            {
                                Controller.Push((new PlayerCard(player, true)), true);
                            }
                            else
                            {
                                Controller.Notification("Player unavailable", LANTALIO.Enumerable.NotificationType.Error);
                            }
                           
                        }
                        else
                        {
                            Controller.Notification("Player unavailable", LANTALIO.Enumerable.NotificationType.Error);
                        }
                    }
                };
                // For another team a tap only opens the profile; for the user's team it opens an
                // UNRETIRE / PROFILE / CANCEL popup.
                jersey.OnPress = () =>
                {
                    if(team.ID != UserTeam.ID)
                    {
                        if (player != null)
                        {
                            Controller.Push((new PlayerCard(player, true)), true);
                        }
                        else
                        {
                            HLMCore.Model.Retired r = League.RetiredList.FirstOrDefault(x => x.Id == rn.PlayerId);
                            if (r != null)
                            {
                                player = League.SaveFile.GetRetired(r.Year, rn.PlayerId);
                                if (player != null)
                                {
                                    Controller.Push((new PlayerCard(player, true)), true);
                                }
                                else
                                {
                                    Controller.Notification("Player unavailable", LANTALIO.Enumerable.NotificationType.Error);
                                }

                            }
                            else
                            {
                                Controller.Notification("Player unavailable", LANTALIO.Enumerable.NotificationType.Error);
                            }
                        }
                    }
                    else
                    {
                        List<Renderer.CustomButton> bts = LayoutFactory.GetButtons(new List<string>() { "UNRETIRE", "PROFILE", "CANCEL" }, new List<bool>() { false, false, true });
                        bts[0].OnClick += () =>
                        {
                            // Unretires on the displayed team, then rebuilds only the retired list
                            // before closing the popup.
                            Team.UnRetireNumber(rn.Number);
                            SetRetiredNumbers(team);
                            PopupNavigation.Instance.PopAsync(true);
                        };
                        bts[1].OnClick += () =>
                        {
                            // Closes the popup before pushing the card, then resolves the player
                            // with the same fallback as the long press.
                            PopupNavigation.Instance.PopAsync(true);
                            if (player != null)
                            {
                                Controller.Push((new PlayerCard(player, true)), true);
                            }
                            else
                            {
                                HLMCore.Model.Retired r = League.RetiredList.FirstOrDefault(x => x.Id == rn.PlayerId);
                                if (r != null)
                                {
                                    player = League.SaveFile.GetRetired(r.Year, rn.PlayerId);
                                    if (player != null)
                                    {
                                        Controller.Push((new PlayerCard(player, true)), true);
                                    }
                                    else
                                    {
                                        Controller.Notification("Player unavailable", LANTALIO.Enumerable.NotificationType.Error);
                                    }

                                }
                                else
                                {
                                    Controller.Notification("Player unavailable", LANTALIO.Enumerable.NotificationType.Error);
                                }
                            }
                        };
                        bts[2].OnClick = () =>
                        {
                            PopupNavigation.Instance.PopAsync(true);
                        };

                        PopupNavigation.Instance.PushAsync(new Notifications.Alert(UserTeam, rn.Name + " #" + rn.Number, "What would you like to do?", bts, true, true), true);
                    }
                };
            }
            
        }
        #region Methods
        /// <summary>
        /// Order matters: Team must be set before SetCaptains, which reads the field, and
        /// SetGameController must come last, since it reads Page and gathers the children the Set
        /// methods create.
        /// </summary>
        private void Constructor(Team team, int page)
        {
            Team = team;
            teamSelection.Text = team.CityName;
            Page = page;

            SetCaptains();
            SetJerseyNumbers(team);
            SetRetiredNumbers(team);
           
            // Only one tab's stack is visible; page values other than 0 show the retired tab.
            if(page == 0)
            {
                stkJerseyNumber.IsVisible = true;
                stkRetiredNumbers.IsVisible = false;
            }
            else
            {
                stkJerseyNumber.IsVisible = false;
                stkRetiredNumbers.IsVisible = true;
            }

            SetGameController();

        }
        /// <summary>
        /// Page hook: only the content background follows the theme.
        /// </summary>
        public override void SetColors()
        {
            stk.BackgroundColor = Theme.ContentColor;
        }
        /// <summary>
        /// Sets the page title and passes it on to Controller.
        /// </summary>
        public override void SetText()
        {
            this.Title = "Numbers";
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
        /// <summary>
        /// A tap on the team selector enables and focuses the picker on the main thread; the two
        /// bottom tabs rebuild the current team on their page; losing picker focus applies the
        /// selection.
        /// </summary>
        public override void SetUniqueGestures()
        {
            base.SetUniqueGestures();
            teamSelection.Tapped = () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    picker.IsEnabled = true;
                    picker.Focus();
                });

            };
            bottomNav.SetOnClick(0, () => Constructor(Team, 0), true);
            bottomNav.SetOnClick(1, () => Constructor(Team, 1), true);
            picker.Unfocused += Picker_Unfocused;
        }
        /// <summary>
        /// Applies the picked team only when an item is selected (index 0 or more), keeps TeamIndex
        /// in step for the triggers and stays on the current tab.
        /// </summary>
        private void Picker_Unfocused(object sender, FocusEventArgs e)
        {
            int index = picker.SelectedIndex;
            if (index >= 0)
            {
                TeamIndex = index;
                Constructor(Teams[index], Page);
            }
        }
        /// <summary>
        /// Opens a list of the user's skaters who are on the roster or have OnInjuryReserve equal
        /// to 1, sorted by Overall, highest first, with current captains left out. Selecting a row
        /// assigns that player to slot captainId: 0 sets Captain, 1 AlternateOne, any other value
        /// AlternateTwo.
        /// </summary>
        private void BuildQuickList(int captainId)        
        {
            List<string[]> data = new List<string[]>();
            List<int> ids = new List<int>();
            int counter = 0;
            List<Skater> sortedSkaters = UserTeam.SkaterList.Where(x =>  (x.OnRoster || x.OnInjuryReserve == 1)).OrderByDescending(x => x.Overall).ToList();
            Skater[] captains = UserTeam.GetCaptains();
            // Current captains can't be chosen again; each Remove deletes one match and does
            // nothing when the slot's value isn't in the list.
            sortedSkaters.Remove(captains[0]);
            sortedSkaters.Remove(captains[1]);
            sortedSkaters.Remove(captains[2]);
            foreach (var item in sortedSkaters)
            {
                // The first column holds the row counter as text, and ids gets the matching ID at
                // the same index. Example: the third row shows "2", and ids[2] is that skater's
                // ID.
                data.Add(new string[] {counter.ToString(),
                                       " " + item.ShortFirstName + item.LastName,
                                       item.Position.ToString(),
                                       item.Overall.ToString(),
                                       item.Age.ToString()});
                ids.Add(item.ID);
                counter++;
            }


            string[] headers = new string[] { "", "NAME", "POS", "OVR", "AGE" };
            // Column widths follow the header order; the counter column gets width 0.
            int[] width = new int[] { 0, Controller.GetListWidth(ListWidth.Name),
                                        Controller.GetListWidth(ListWidth.Position),
                                        Controller.GetListWidth(ListWidth.TripleStat),
                                        Controller.GetListWidth(ListWidth.DoubleStat)};
            TextAlignment[] textAlignments = new TextAlignment[] { TextAlignment.Center,
                                                                   TextAlignment.Start,
                                                                   TextAlignment.Center,
                                                                   TextAlignment.Center,
                                                                   TextAlignment.Center};

            Renderer.DataListView lv = new Renderer.DataListView(data, headers, Controller.Theme.RowColor, Controller.Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);

            lv.Width = width;
            lv.HeaderBackgroundColor = Controller.GetSecondaryColor(Team);
            lv.HeaderTextColor = Color.White;
            lv.SetId(ids);
            lv.SetIsBounceEnabled(false);
            lv.TextAlignment = textAlignments;
            lv.Press = (o) =>
            {
                // Parses the row's counter text back to an index and passes it to lv.GetId, which
                // was given ids in the same order, to reach the player ID.
                int id = Convert.ToInt32(((IOnClick)o).Text);
                Player player = League.GetPlayer(lv.GetId(id), true);
                if (captainId == 0)
                {
                    UserTeam.Captain = player.ID;
                }
                else if (captainId == 1)
                {
                    UserTeam.AlternateOne = player.ID;
                }
                else
                {
                    UserTeam.AlternateTwo = player.ID;
                }
                // Rebuilds the user's team on page 0 so the new captain appears, then closes the
                // list.
                Constructor(UserTeam, 0);
                PopupNavigation.Instance.PopAsync(true);
            };
            lv.Build();
            Notifications.QuickList qL = new Notifications.QuickList();
            qL.SetHeader(Controller.GetPrimaryColor(Team), "Select a player");
            qL.SetDataListView(lv);

            PopupNavigation.Instance.PushAsync(qL, true);
        }
        #endregion
        /// <summary>
        /// Every time the page appears, refreshes each captain image from Team.GetCaptains, pairing
        /// images and slots by index; empty slots keep their current image.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            int index = 0;
            Skater[] captains = Team.GetCaptains();
            foreach(Renderer.RoundImage ri in CaptainsImages)
            {
                if (captains[index] != null)
                {
                    ri?.SetPlayer(captains[index]);
                }
                index++;
            }
        }
    }
}
