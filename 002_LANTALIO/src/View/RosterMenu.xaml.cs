/*
 * Builds the roster hub as six tappable cards. Each card is wrapped in a GenericGameController
 * that outlines it on focus and runs the same action as a tap, and each card is one controller
 * row. The first three cards push their pages directly. TEAMS, COACHES and LEAGUE open only when
 * Controller.App.Pro is set and otherwise show a ProNotification popup. TEAMS and COACHES go
 * through EditorList, whose refill action is handed to the editors through an onSaved callback, so
 * the list rebuilds after a save. LEAGUE offers its choices in an Alert popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Model;
using HLMCore.Model;
using LANTALIO.Control;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alert = LANTALIO.Notifications.Alert;
using ImageSize = LANTALIO.Enumerable.ImageSize;

namespace LANTALIO.View
{
    /// <summary>
    /// Roster hub of the main menu: roster packs, community rosters and the player, team, coach
    /// and league editors of the active roster.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RosterMenu : HLMPage
    {
        /// <summary>
        /// Handed in by the main menu; runs when the hub is shown.
        /// </summary>
        private Action OnOpened { get; set; }

        /// <summary>
        /// Constructor depends on the layout created by InitializeComponent, so it runs last.
        /// </summary>
        public RosterMenu(Action onOpened) : base(false)
        {
            OnOpened = onOpened;
            InitializeComponent();
            Render();
            Constructor();
        }

        private void Constructor()
        {
            // Empties the layout so only the cards built below are shown.
            layout.Children.Clear();
            Controller.App.SetContentWidth(layout);
            // Caps the width at 600. A 1024-wide screen gives 600, and a 360-wide screen keeps
            // 360.
            layout.WidthRequest = Math.Min(600, Controller.GetWidth());

            // menus and menusDesc are parallel arrays, and the branches below follow their order.
            string[] menus = new string[] {
                "ROSTERS",
                "COMMUNITY",
                "PLAYERS",
                "TEAMS",
                "COACHES",
                "LEAGUE"
            };
            string[] menusDesc = new string[] {
                "Manage your roster packs",
                "Download rosters made by the community",
                "Create and edit players",
                "Create and edit teams",
                "Create and edit coaches",
                "Edit league names, divisions and trophies"
            };

            // The index i selects the title, the description and, further down, the action of each
            // card.
            for (int i = 0; i < menus.Length; i++)
            {
                Frame frame = new Frame();
                frame.HasShadow = false;
                frame.Padding = 0;
                frame.Margin = 0;
                frame.CornerRadius = 5;
                frame.BorderColor = Controller.Theme.SeparatorColor;
                frame.BackgroundColor = Controller.Theme.ItemColor;

                StackLayout layoutRow = new StackLayout();
                layoutRow.Orientation = StackOrientation.Vertical;
                layoutRow.Padding = new Thickness(0, 12);
                layoutRow.Spacing = 8;

                Label lbl = new Label();
                lbl.FontSize = Controller.Theme.VeryBigTextSize;
                lbl.HorizontalOptions = LayoutOptions.CenterAndExpand;
                lbl.TextColor = Controller.Theme.MainTextColor;
                lbl.FontAttributes = FontAttributes.Bold;
                lbl.Text = menus[i];

                // A short coloured bar between the title and the description.
                StackLayout stkSeparator = new StackLayout();
                stkSeparator.HeightRequest = 5;
                stkSeparator.WidthRequest = 30;
                stkSeparator.HorizontalOptions = LayoutOptions.Center;
                stkSeparator.BackgroundColor = Controller.Theme.HLMRed;

                Label desc = new Label();
                desc.FontSize = Controller.Theme.SmallTextSize;
                desc.TextColor = Controller.Theme.LightTextColor;
                desc.HorizontalOptions = LayoutOptions.CenterAndExpand;
                desc.Text = menusDesc[i];

                layoutRow.Children.Add(lbl);
                layoutRow.Children.Add(stkSeparator);
                layoutRow.Children.Add(desc);

                frame.Content = layoutRow;
                layout.Children.Add(frame);

                // Each index from 0 to 5 assigns an action, so with six entries no card is left
                // with a null action.
                Action action = null;
                if (i == 0)
                {
                    action = new Action(() => Controller.Push(new RosterSelector(), true));
                }
                else if (i == 1)
                {
                    action = new Action(() => Controller.Push(new LANTALIO.Lists.CommunityRoster(), true));
                }
                else if (i == 2)
                {
                    // PlayerEditor checks Pro on each of its own entries.
                    action = new Action(() => Controller.Push(new PlayerEditor(), true));
                }
                else if (i == 3)
                {
                    // The editors write into the active roster, as the player editors do, so they
                    // take the same Pro check.
                    action = new Action(() =>
                    {
                        // Pro is read when the card is pressed rather than when the menu is built,
                        // so a change to Pro while the hub is open applies on the next press.
                        if (Controller.App.Pro) TeamList();
                        else PopupNavigation.Instance.PushAsync(new ProNotification(null));
                    });
                }
                else if (i == 4)
                {
                    action = new Action(() =>
                    {
                        if (Controller.App.Pro) CoachList();
                        else PopupNavigation.Instance.PushAsync(new ProNotification(null));
                    });
                }
                else if (i == 5)
                {
                    action = new Action(() =>
                    {
                        if (Controller.App.Pro) LeagueList();
                        else PopupNavigation.Instance.PushAsync(new ProNotification(null));
                    });
                }

                // A tap and controller button A share this one action instance.
                LayoutFactory.SetPress(frame, action);

                // Focus draws the outline in the main text colour and losing focus restores the
                // separator colour. Button A runs the card's action, and the last callback does
                // nothing.
                var gameController = new GenericGameController(() => {
                    frame.BorderColor = Theme.MainTextColor;
                }, () => {
                    frame.BorderColor = Theme.SeparatorColor;
                }, action, () => {
                });

                // One card per row, so up and down move from card to card.
                GameControllerArray.AddRow(new List<IGameController>() { gameController });
            }
            // Focus starts on the ROSTERS card.
            GameControllerArray.SetActive(0, 0);
        }

        /// <summary>
        /// A page holding a CREATE button over a list. refill rebuilds the list after an editor
        /// saves, so the page shows the saved state when it comes back.
        /// </summary>
        private void EditorList(string title, Action onCreate, Func<DataListView> buildList, out Action refill)
        {
            // l holds the CREATE bar at index 0 and, once refill has run, the list at index 1.
            StackLayout l = new StackLayout() { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };
            StackLayout b = new StackLayout() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start, Padding = 5 };
            CustomButton btn = new CustomButton();
            btn.Text = "CREATE";
            btn.BackgroundColor = Theme.HLMRed;
            btn.TextColor = Controller.GetTextColor(btn.BackgroundColor);
            btn.OnClick = onCreate;
            b.Children.Add(btn);
            l.Children.Add(b);

            // The page wraps l, so changes refill makes to l show on the page that is already
            // pushed.
            var gv = new GenericView(title, l, false);
            // refill captures l, btn and gv, and runs again each time an editor reports a save.
            refill = () =>
            {
                // On the first call l has one child, so nothing is removed. Later calls remove the
                // old list, which keeps at most one list on the page.
                if (l.Children.Count == 2) l.Children.RemoveAt(1);
                var list = buildList();
                l.Children.Add(list);

                // A new controller array is built on each refill, so it points at the newly built
                // list. CREATE sits on row 0 and the list follows below it.
                GameControllerArray gca = new GameControllerArray();
                gca.AddRow(new List<IGameController>() { btn });
                gca.AddListview(list, false);
                gca.SetForceListViewScroll(list);
                gv.SetGameController(gca);
            };
            // The first fill happens before Build and Push, so the page opens with its list
            // already present.
            refill();
            gv.Build();
            Controller.Push(gv, true);
        }

        /// <summary>
        /// Lists league teams and custom teams together. Pressing a row opens TeamEditor for that
        /// team, and CREATE opens an empty editor.
        /// </summary>
        private void TeamList()
        {
            // refill starts as null because the lambdas capture it before EditorList sets it
            // through out. onSaved reads it only when called, and by then it has been assigned.
            Action refill = null;
            Action onSaved = () => refill?.Invoke();
            EditorList("Teams", () => Controller.Push(new TeamEditor(onSaved), true), () =>
            {
                // ToList makes a new list, so AddRange does not change League.TeamList.
                List<Team> teams = League.TeamList.ToList();
                teams.AddRange(League.CustomTeamList);
                // Teams are sorted by city and then by ID, so teams with the same city keep a
                // fixed order between refills.
                teams = teams.OrderBy(x => x.CityName).ThenBy(x => x.ID).ToList();

                List<string[]> data = new List<string[]>();
                List<string[]> logos = new List<string[]>();
                List<int> ids = new List<int>();
                int i = 0;
                foreach (var team in teams)
                {
                    // The first cell is the row index that the press reads back.
                    data.Add(new string[] { i.ToString(), "", " " + team.CityName });
                    // The logo goes in the 30-wide second column, and the other image cells stay
                    // empty.
                    logos.Add(new string[] { "", Controller.GetTeamLogo(team, ImageSize.Small), "" });
                    ids.Add(team.ID);
                    i++;
                }
                DataListView lv = new DataListView(data, new string[] { "", "", "NAME" }, Theme.RowColor, Theme.AlternateRowColor);
                // A width of 0 hides the index column.
                lv.Width = new int[] { 0, 30, Controller.GetListWidth(ListWidth.Name) * 2 };
                lv.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Center, TextAlignment.Start };
                lv.AddImages(logos);
                lv.SetId(ids);
                lv.Press = (o) =>
                {
                    // The pressed cell's text is the row index. For example, pressing the third
                    // row reads "2", and GetId(2) gives the ID of the third team in sorted order.
                    int row = Convert.ToInt32(((IOnClick)o).Text);
                    // The list mixes league teams and custom teams, so the lookup covers both.
                    Controller.Push(new TeamEditor(League.GetTeamAndCustom(lv.GetId(row)), onSaved), true);
                };
                lv.Build();
                return lv;
            }, out refill);
        }

        private void CoachList()
        {
            Action refill = null;
            Action onSaved = () => refill?.Invoke();
            EditorList("Coaches", () => Controller.Push(new CoachEditor(onSaved), true), () =>
            {
                // Only the coaches of the roster's own coach file are listed.
                League.LoadCustomCoaches();
                // League.LoadCustomCoaches is called on every rebuild, just before this list is
                // read.
                List<Coach> coaches = League.CustomsCoaches.OrderBy(x => x.LastName).ToList();

                List<string[]> data = new List<string[]>();
                List<int> ids = new List<int>();
                int i = 0;
                foreach (var coach in coaches)
                {
                    data.Add(new string[] { i.ToString(), " " + coach.FirstName + " " + coach.LastName, coach.OverallString() });
                    ids.Add(coach.Id);
                    i++;
                }
                DataListView lv = new DataListView(data, new string[] { "", "NAME", "OVR" }, Theme.RowColor, Theme.AlternateRowColor);
                lv.Width = new int[] { 0, Controller.GetListWidth(ListWidth.Name) * 2, Controller.GetListWidth(ListWidth.DoubleStat) };
                lv.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center };
                lv.SetId(ids);
                // A press opens an EDIT / DELETE / CANCEL popup for the coach on that row.
                lv.Press = (o) =>
                {
                    int row = Convert.ToInt32(((IOnClick)o).Text);
                    // First throws InvalidOperationException if no custom coach has that ID.
                    Coach coach = League.CustomsCoaches.First(x => x.Id == lv.GetId(row));
                    List<CustomButton> btns = LayoutFactory.GetButtons(new List<string>() { "EDIT", "DELETE", "CANCEL" }, new List<bool>() { false, false, true });
                    btns[0].OnClick = async () =>
                    {
                        // The editor page is pushed first and the popup is closed after it.
                        Controller.Push(new CoachEditor(coach, onSaved), true);
                        await PopupNavigation.Instance.PopAsync();
                    };
                    btns[1].OnClick = async () =>
                    {
                        // The coach is deleted and the list rebuilt before the popup closes, so
                        // the list no longer shows the coach once the popup is gone.
                        League.ActiveRoster.DeleteCoaches(coach.Id);
                        refill();
                        await PopupNavigation.Instance.PopAsync();
                    };
                    btns[2].OnClick = async () => await PopupNavigation.Instance.PopAsync();
                    PopupNavigation.Instance.PushAsync(new Alert(null, "What would you like to do?", "", btns));
                };
                lv.Build();
                return lv;
            }, out refill);
        }

        /// <summary>
        /// The leagues are fixed, so the choice is a popup rather than a list page.
        /// </summary>
        private void LeagueList()
        {
            // One button per league, in League.Leagues order, with CANCEL appended last, so
            // btns[i] matches League.Leagues[i] for every league.
            List<string> names = League.Leagues.Select(x => x.Name.ToUpper()).ToList();
            List<bool> dismiss = names.Select(x => false).ToList();
            names.Add("CANCEL");
            dismiss.Add(true);
            List<CustomButton> btns = LayoutFactory.GetButtons(names, dismiss);
            for (int i = 0; i < League.Leagues.Count; i++)
            {
                // league is declared inside the loop, so each button's lambda captures its own
                // league.
                LeagueInformation league = League.Leagues[i];
                btns[i].OnClick = async () =>
                {
                    // The popup closes before the editor is pushed, which is the reverse of the
                    // coach EDIT order.
                    await PopupNavigation.Instance.PopAsync();
                    // The callback is empty, so nothing is refreshed after this editor saves.
                    Controller.Push(new LeagueEditor(league, () => { }), true);
                };
            }
            btns[btns.Count - 1].OnClick = async () => await PopupNavigation.Instance.PopAsync();
            PopupNavigation.Instance.PushAsync(new Alert(null, "League", "Which league would you like to edit?", btns));
        }

        public override void SetColors()
        {
            layout.BackgroundColor = Theme.ContentColor;
            sv.BackgroundColor = Theme.ContentColor;
        }

        public override void SetText()
        {
            Title = "Roster";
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

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including returns from pages pushed from the hub.
            Controller.SetToolbarColor(Theme.HLMRed);
            // OnOpened runs each time the hub appears, not only the first time.
            OnOpened?.Invoke();
        }
    }
}
