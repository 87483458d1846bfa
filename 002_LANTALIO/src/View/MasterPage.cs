/*
 * Builds the in-career shell and the entries of its side bar. AddItem wraps each entry in a
 * GenericGameController and registers it three times: as a view in Items, as a (name, controller,
 * label) tuple in MenuItems, and as a one-item row in SideBarController. All three follow the
 * order of the AddItem calls. The visibility methods find entries by name through MenuItems,
 * Update recolours entries through the same tuples, and pad focus moves through SideBarController.
 * Navigation goes through the NavigationPage property. ForcePush replaces it, while Push,
 * PageSwitch, Pop, SetToolbarColor and the controller routing use whichever page it holds when
 * they run. Initialize must run before Update, the visibility methods or any navigation, because
 * it creates the views those methods read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace LANTALIO.View
{
    /// <summary>
    /// In-career shell: the side bar (master) lists the career pages by the names
    /// Controller.SetSideBar shows and hides; the detail is a NavigationPage holding the pages.
    /// Game controller input goes to the open side bar, else the top popup, else the current page.
    /// </summary>
    public class MasterPage : MasterDetailPage
    {
        /// <summary>
        /// ForcePush and Initialize replace this property with a new object, so a reference kept
        /// from earlier can point to a detail that is no longer shown.
        /// </summary>
        public NavigationPage NavigationPage { get; set; }

        /// <summary>
        /// Set by pages that must handle leaving themselves (draft, lottery, live game); the side
        /// bar's Exit then calls it instead of leaving the career.
        /// </summary>
        public Action ExitAction { get; set; }

        private ContentPage SideBar { get; set; }
        private StackLayout Header { get; set; }
        private Image Logo { get; set; }
        private Label TeamName { get; set; }
        private StackLayout Items { get; set; }
        private ScrollView ItemsScroll { get; set; }
        /// <summary>
        /// Item1 is the key that SetVisibleOnly, SetVisible and SetInvisible match against, Item2
        /// is the row whose IsVisible they set, and Item3 is the label that Update recolours. A
        /// menu text such as "Roster Moves" can differ from its key "RosterMove".
        /// </summary>
        private List<Tuple<string, GenericGameController, Label>> MenuItems { get; set; }
        /// <summary>
        /// Each entry is its own row, so each Up or Down in Pad moves focus by exactly one entry.
        /// </summary>
        private GameControllerArray SideBarController { get; set; }

        public MasterPage()
        {
            // Both collections are created here rather than in Initialize, because AddItem writes
            // to them during Initialize.
            MenuItems = new List<Tuple<string, GenericGameController, Label>>();
            SideBarController = new GameControllerArray();
        }

        /// <summary>
        /// Builds the side bar and starts the career on the Office.
        /// </summary>
        public void Initialize()
        {
            // Pages built below may already ask the shell for its bar, so one exists from the start.
            NavigationPage = new NavigationPage();

            // These start empty; Update fills the logo, the colour and the city name from
            // League.ActiveTeam.
            Logo = new Image { HeightRequest = 50, WidthRequest = 50, Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.Start };
            TeamName = new Label { FontAttributes = FontAttributes.Bold, FontSize = Controller.Theme.VeryBigTextSize, VerticalTextAlignment = TextAlignment.Center };
            Header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(15, 20),
                Spacing = 10,
                Children = { Logo, TeamName }
            };

            // The bottom padding comes from Controller.App.BottomMargin, which leaves that much
            // room under the last entry.
            Items = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0, Padding = new Thickness(0, 5, 0, Controller.App.BottomMargin) };
            ItemsScroll = new ScrollView { Orientation = ScrollOrientation.Vertical, Content = Items, VerticalOptions = LayoutOptions.FillAndExpand };
            SideBarController.ScrollView = ItemsScroll;

            // Most entries open their page with Controller.ForcePush(..., false). The editor
            // entries further down use Controller.Push instead.
            AddItem("Office", "Office", () => Controller.ForcePush(new Office(), false));
            AddItem("Calendar", "Calendar", () => Controller.ForcePush(new Calendar(), false));
            AddItem("Inbox", "Inbox", () => Controller.ForcePush(new Inbox(), false));
            AddItem("News", "News", () => Controller.ForcePush(new News(), false));
            AddItem("Lineup", "Lineup", () => Controller.ForcePush(new Lineup(), false));
            // The visibility lists must use the first argument ("RosterMove"), not the text shown
            // ("Roster Moves").
            AddItem("RosterMove", "Roster Moves", () => Controller.ForcePush(new RosterMove(), false));
            AddItem("InjuryReserve", "Injury Reserve", () => Controller.ForcePush(new InjuryReserve(), false));
            AddItem("Staff", "Staff", () => Controller.ForcePush(new Staff(), false));
            AddItem("Contract", "Contracts", () => Controller.ForcePush(new Contract(), false));
            AddItem("FreeAgency", "Free Agency", () => Controller.ForcePush(new FreeAgency(), false));
            AddItem("Trade", "Trade", () => Controller.ForcePush(new Trade(), false));
            AddItem("TradeHistory", "Trade History", () => Controller.ForcePush(new Lists.TradeHistory(), false));
            AddItem("Watchlist", "Watchlist", () => Controller.ForcePush(new Watchlist(), false));
            AddItem("Prospect", "Prospects", () => Controller.ForcePush(new Prospect(), false));
            AddItem("DraftHistoryList", "Draft History", () =>
            {
                // Opens on the latest draft the league holds; there is none before the first one.
                if (League.DraftItemList.Count == 0)
                {
                    Controller.Notification("No draft yet", NotificationType.Warning);
                    return;
                }
                // Max over Year picks the newest draft. Enumerable.Max throws on an empty
                // sequence, which the check above avoids.
                Controller.ForcePush(new Lists.DraftHistoryList(League.DraftItemList.Max(x => x.Year)), false);
            });
            // Lottery and draft run with only Exit left in the side bar, as when opened from the
            // day sheet.
            AddItem("Lottery", "Lottery", () =>
            {
                // This hides every entry except Exit until SetVisible or SetAllVisible is called.
                // This class makes neither call itself. Because the press wrapper closes the side
                // bar before running this action, the bar is already closed when the hiding
                // happens.
                SetVisibleOnly(new List<string> { "Exit" });
                Controller.ForcePush(new Lottery(true), false);
            });
            AddItem("Draft", "Draft", () =>
            {
                SetVisibleOnly(new List<string> { "Exit" });
                Controller.ForcePush(new Draft(true), false);
            });
            AddItem("Retirement", "Retirement", () => Controller.ForcePush(new Retirement(), false));
            AddItem("Playoffs", "Playoffs", () => Controller.ForcePush(new Playoffs(), false));
            // The argument 1 is shown under "Playoff Stats" and 0 under "Player Stats".
            AddItem("PlayoffStats", "Playoff Stats", () => Controller.ForcePush(new PlayerStats(1), false));
            AddItem("PlayerStats", "Player Stats", () => Controller.ForcePush(new PlayerStats(0), false));
            AddItem("Ranking", "Rankings", () => Controller.ForcePush(new Ranking(), false));
            AddItem("Records", "Records", () => Controller.ForcePush(new Records(), false));
            AddItem("Awards", "Awards", () => Controller.ForcePush(new Awards(), false));
            AddItem("Tournaments", "Tournaments", () => Controller.ForcePush(new Tournaments(), false));
            AddItem("Search", "Search", () => Controller.ForcePush(new Search(), false));
            // The in-game editors close themselves with Controller.Pop, so they go on top of the
            // current page.
            // Like the main menu's editors, they open only with Pro.
            AddItem("EditPlayerList", "Edit Players", () =>
            {
                if (Controller.App.Pro) Controller.Push(new Lists.EditPlayerList(true), false);
                else PopupNavigation.Instance.PushAsync(new Notifications.ProNotification(null));
            });
            AddItem("FaceEditor", "Edit Faces", () =>
            {
                if (Controller.App.Pro) Controller.Push(new FaceEditor(true), false);
                else PopupNavigation.Instance.PushAsync(new Notifications.ProNotification(null));
            });
            AddItem("TeamEditor", "Edit Team", () =>
            {
                // After the user's team is edited, this callback reapplies the team colours to the
                // bar and repaints the side bar header, since both are read from the team.
                if (Controller.App.Pro) Controller.Push(new TeamEditor(League.UserTeam, () =>
                {
                    SetToolbarColor();
                    Update();
                }, true), false);
                else PopupNavigation.Instance.PushAsync(new Notifications.ProNotification(null));
            });
            AddItem("Settings", "Settings", () => Controller.ForcePush(new Settings(false), false));
            AddItem("About", "About", () => Controller.ForcePush(new About(), false));
            // Save and Exit are bound to the methods below rather than to page pushes. Exit defers
            // to ExitAction when it is set.
            AddItem("Save", "Save", Save);
            AddItem("Exit", "Exit", Exit);

            // The header sits outside the ScrollView, so only the entries scroll and the team
            // header stays in place.
            SideBar = new ContentPage
            {
                Title = "Menu",
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Children = { Header, ItemsScroll }
                }
            };
            Master = SideBar;

            // This replaces the empty NavigationPage made at the top of Initialize, so the Office
            // becomes the root of the detail.
            var office = new Office();
            NavigationPage = new NavigationPage(office);
            Detail = NavigationPage;

            // These calls run last because Update reads SideBar, Header, Items and NavigationPage,
            // which must exist by then.
            SetMasterBehavior();
            Update();
        }

        /// <summary>
        /// Adds one side bar entry. The label is wrapped in a padded StackLayout, which becomes a
        /// GenericGameController with select and deselect callbacks that switch its background.
        /// Touch and controller share one press action.
        /// </summary>
        private void AddItem(string name, string text, Action action)
        {
            var label = new Label
            {
                Text = text,
                FontSize = Controller.Theme.BigTextSize,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The variable is declared before it is assigned so the select and deselect lambdas
            // can capture it. They only run after the assignment below.
            GenericGameController item = null;
            // The wrapper closes the side bar first, then runs the entry's action, so every entry
            // opens its page with the bar already out of the way.
            Action press = () =>
            {
                HideSideBar();
                action();
            };
            item = new GenericGameController(new StackLayout { Padding = new Thickness(20, 12), Children = { label } },
                () => item.BackgroundColor = Controller.Theme.DrawerSelectedColor,
                () => item.BackgroundColor = Color.Transparent,
                press, null);
            // A tap runs the same press action as the controller, so both inputs close the bar the
            // same way.
            LayoutFactory.SetPress(item, press);

            Items.Children.Add(item);
            MenuItems.Add(Tuple.Create(name, item, label));
            // A single-item row means the side bar has one column of focus.
            SideBarController.AddRow(new List<IGameController> { item });
        }

        private void Save()
        {
            // A challenge career is written with SaveChallenge to League.SaveFile; any other
            // career goes through Controller.Save. Both return whether the write worked, and that
            // result chooses which toast is shown.
            bool saved = League.Challenge != null ? Controller.SaveChallenge(League.Challenge, League.SaveFile, false) : Controller.Save();
            if (saved)
            {
                Controller.Notification("Career saved", NotificationType.Success);
            }
            else
            {
                Controller.Notification("Save failed", NotificationType.Error);
            }
        }

        /// <summary>
        /// Leaves the career for the main menu, after asking whether to save first.
        /// </summary>
        private void Exit()
        {
            // When ExitAction is set, the return below skips the save dialog entirely.
            if (ExitAction != null)
            {
                ExitAction();
                return;
            }

            // Buttons 0, 1 and 2 follow the order of the label list.
            var buttons = LayoutFactory.GetButtons(new List<string> { "SAVE AND EXIT", "EXIT", "CANCEL" }, new List<bool> { false, false, true });
            // The career is left even when Save reports a failure; the failure only appears as
            // Save's error toast.
            buttons[0].OnClick = async () =>
            {
                Save();
                // PopAllAsync clears the alert and any other popups before the main menu is set.
                await PopupNavigation.Instance.PopAllAsync();
                Controller.App.SetMainMenu();
            };
            buttons[1].OnClick = async () =>
            {
                await PopupNavigation.Instance.PopAllAsync();
                Controller.App.SetMainMenu();
            };
            buttons[2].OnClick = async () =>
            {
                // Cancel removes only the top popup, which is the alert, and leaves the career as
                // it was.
                await PopupNavigation.Instance.PopAsync();
            };
            PopupNavigation.Instance.PushAsync(new Notifications.Alert(League.UserTeam, "Exit", "What would you like to do?", buttons));
        }

        public void HideSideBar()
        {
            // When the side bar is fixed beside the page, CanChangeIsPresented is false and the
            // bar stays where it is.
            if (IsPresented && CanChangeIsPresented)
            {
                IsPresented = false;
            }
        }

        public void Push(Page page)
        {
            HideSideBar();
            // The push is not awaited, so this returns before the page finishes appearing.
            NavigationPage.PushAsync(page);
        }

        /// <summary>
        /// The page becomes the only page of the detail, so back from it leads to the Office.
        /// </summary>
        public void ForcePush(Page page)
        {
            // The bar colour is applied to the new NavigationPage before it becomes the Detail,
            // because SetToolbarColor colours whatever this property holds.
            NavigationPage = new NavigationPage(page);
            SetToolbarColor();
            Detail = NavigationPage;
            HideSideBar();
        }

        /// <summary>
        /// Replaces the current page with the given one, keeping the pages under it.
        /// </summary>
        public async void PageSwitch(Page page)
        {
            // With only the root page, removing it would leave an empty stack, so the page becomes
            // the new root instead. For example, a stack of [Office] becomes [page], while
            // [Office, Inbox] becomes [Office, page].
            if (NavigationPage.Navigation.NavigationStack.Count < 2)
            {
                ForcePush(page);
                return;
            }

            var current = NavigationPage.CurrentPage;
            // The new page is pushed before the old one is removed, so the stack is never left
            // without a current page. The false turns off the push animation, so the swap is not
            // animated.
            await NavigationPage.PushAsync(page, false);
            NavigationPage.Navigation.RemovePage(current);
        }

        public void Pop()
        {
            // On the root page this does nothing, so back never empties the detail.
            if (NavigationPage.Navigation.NavigationStack.Count > 1)
            {
                NavigationPage.PopAsync();
            }
        }

        /// <summary>
        /// Repaints the side bar and the bar after a theme or team change.
        /// </summary>
        public void Update()
        {
            // The background and entry text colours come from the current theme. The header below
            // uses the team's colour.
            SideBar.BackgroundColor = Controller.Theme.ContentColor;
            Items.BackgroundColor = Controller.Theme.ContentColor;
            foreach (var item in MenuItems)
            {
                item.Item3.TextColor = Controller.Theme.MainTextColor;
            }

            // The name's text colour is chosen against the header colour just set, so this order
            // must stay. When ActiveTeam is null, the name becomes null through ?..
            Header.BackgroundColor = Controller.GetPrimaryColor(League.ActiveTeam);
            TeamName.TextColor = Controller.GetTextColor(Header.BackgroundColor);
            TeamName.Text = League.ActiveTeam?.CityName;
            Logo.Source = Controller.GetTeamLogo(League.ActiveTeam, ImageSize.Medium);

            SetToolbarColor();
        }

        public void SetToolbarColor()
        {
            Color color = Controller.GetPrimaryColor(League.ActiveTeam);
            NavigationPage.BarBackgroundColor = color;
            // The text colour here comes from Controller.UserConfig.Theme, while the overload
            // below always uses white. The status bar colour is set through the platform's IHLM
            // service.
            NavigationPage.BarTextColor = Controller.UserConfig.Theme.PrimaryTextColor;
            DependencyService.Get<IHLM>().SetStatusBarColor(color);
        }

        /// <summary>
        /// This overload takes a given background in place of the team colour, with white text.
        /// </summary>
        public void SetToolbarColor(Color background)
        {
            NavigationPage.BarBackgroundColor = background;
            NavigationPage.BarTextColor = Color.White;
            DependencyService.Get<IHLM>().SetStatusBarColor(background);
        }

        /// <summary>
        /// Any entry whose name is not in the list is hidden, and names that match no entry are
        /// ignored. An empty list hides every entry.
        /// </summary>
        public void SetVisibleOnly(List<string> list)
        {
            foreach (var item in MenuItems)
            {
                item.Item2.IsVisible = list.Contains(item.Item1);
            }
        }

        /// <summary>
        /// Only the named entries are shown; every other entry keeps its current state.
        /// </summary>
        public void SetVisible(List<string> list)
        {
            foreach (var item in MenuItems.Where(x => list.Contains(x.Item1)))
            {
                item.Item2.IsVisible = true;
            }
        }

        /// <summary>
        /// Only the named entries are hidden; every other entry keeps its current state.
        /// </summary>
        public void SetInvisible(List<string> list)
        {
            foreach (var item in MenuItems.Where(x => list.Contains(x.Item1)))
            {
                item.Item2.IsVisible = false;
            }
        }

        public void SetAllVisible()
        {
            foreach (var item in MenuItems)
            {
                item.Item2.IsVisible = true;
            }
        }

        /// <summary>
        /// The side bar floats over the page on phones and with a game controller (opened with B on
        /// a root page); on larger screens it stays beside the page in landscape.
        /// </summary>
        public void SetMasterBehavior()
        {
            // These conditions are read only when this runs, so the behaviour changes only when it
            // is called again.
            MasterBehavior = Controller.App.IsMobile || Controller.ControllerConnected ? MasterBehavior.Popover : MasterBehavior.SplitOnLandscape;
        }

        #region Game controller

        /// <summary>
        /// The top popup, passing over the short toasts, which take no input.
        /// </summary>
        private PopupPage TopPopup
        {
            // The top of PopupStack is its last element.
            get { return PopupNavigation.Instance.PopupStack.LastOrDefault(x => !(x is Notifications.Notification)); }
        }

        private HLMPage CurrentPage
        {
            // For a page that is not an HLMPage this is null, so the ?. calls in the input methods
            // do nothing.
            get { return NavigationPage.CurrentPage as HLMPage; }
        }

        public void ButtonA()
        {
            if (IsPresented)
            {
                // A goes to the entry SideBarController has focused, or nowhere if Get returns
                // null.
                SideBarController.Get()?.GCButtonA();
            }
            else if (TopPopup != null)
            {
                (TopPopup as IGameControllerArray)?.ButtonA();
            }
            else
            {
                CurrentPage?.ButtonA?.Invoke();
            }
        }

        /// <summary>
        /// Back: closes the side bar, else a popup that may be dismissed, else the current page;
        /// on a root page it opens the side bar.
        /// </summary>
        public void ButtonB()
        {
            if (IsPresented)
            {
                HideSideBar();
            }
            else if (TopPopup != null)
            {
                // A popup that does not close on a background click also ignores B.
                if (TopPopup.CloseWhenBackgroundIsClicked)
                {
                    PopupNavigation.Instance.PopAsync();
                }
            }
            else if (NavigationPage.Navigation.NavigationStack.Count > 1)
            {
                Controller.Pop();
            }
            else if (CanChangeIsPresented)
            {
                // Reached only on a root page with no popup, such as the Office right after
                // ForcePush.
                IsPresented = true;
                // Focus goes to the first entry shown when the one it was on is hidden.
                if (!SideBarController.Get().GCIsSelectable)
                {
                    SideBarController.SetActive(MenuItems.First(x => x.Item2.IsVisible).Item2);
                }
            }
        }

        public void ButtonX()
        {
            // X is ignored while the side bar is open.
            if (IsPresented)
            {
                return;
            }
            if (TopPopup != null)
            {
                (TopPopup as IGameControllerArray)?.ButtonX();
            }
            else
            {
                CurrentPage?.ButtonX?.Invoke();
            }
        }

        public void ButtonY()
        {
            // Y, the shoulders, the triggers and the stick presses reach only the current page,
            // and only when neither the side bar nor a popup covers it.
            if (!IsPresented && TopPopup == null)
            {
                CurrentPage?.ButtonY?.Invoke();
            }
        }

        public void Shoulder(bool left)
        {
            if (!IsPresented && TopPopup == null)
            {
                CurrentPage?.Shoulder?.Invoke(left);
            }
        }

        public void Trigger(bool left)
        {
            if (!IsPresented && TopPopup == null)
            {
                CurrentPage?.Trigger?.Invoke(left);
            }
        }

        public void ThumbStick(bool left)
        {
            if (!IsPresented && TopPopup == null)
            {
                CurrentPage?.ThumbStick?.Invoke(left);
            }
        }

        /// <summary>
        /// Pad codes: 0 left, 1 up, 2 right, 3 down.
        /// </summary>
        public void Pad(int position)
        {
            if (IsPresented)
            {
                // The side bar is a single column, so only up (1) and down (3) move focus; left
                // and right are dropped.
                if (position == 1)
                {
                    SideBarController.Up();
                }
                else if (position == 3)
                {
                    SideBarController.Down();
                }
            }
            else if (TopPopup != null)
            {
                (TopPopup as IGameControllerArray)?.Pad(position);
            }
            else
            {
                CurrentPage?.Pad?.Invoke(position);
            }
        }

        public void LeftJoystick(float x, float y)
        {
            // The sticks are ignored while the side bar is open.
            if (IsPresented)
            {
                return;
            }
            if (TopPopup != null)
            {
                (TopPopup as IGameControllerArray)?.LeftJoyStick(x, y);
            }
            else
            {
                CurrentPage?.LeftThumbStick?.Invoke(x, y);
            }
        }

        /// <summary>
        /// The right stick scrolls too (Android sends it for scrolling).
        /// </summary>
        public void RightJoyStick(float x, float y)
        {
            // Pages receive this through their LeftThumbStick callback, the same as the left
            // stick.
            LeftJoystick(x, y);
        }

        #endregion Game controller
    }
}
