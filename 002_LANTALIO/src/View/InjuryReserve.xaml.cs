/*
 * Shows the injured players of one team at a time and lets the user move players onto injury
 * reserve. The constructor picks the user's team plus every team with injured players, sorted by
 * city name, and fills the picker with those city names. SetInjuredPlayers then rebuilds the
 * injury items and their controller rows. The shoulder buttons, the picker and Refresh all rebuild
 * the list from TeamIndex. The button opens an InjuryList whose observer is Listener, which flips
 * the chosen player's reserve state and rebuilds the current list.
 */
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Hockey_Legacy_2.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InjuryReserve : HLMPage
    {
        /// <summary>
        /// Kept in the same order as the picker's entries, so TeamIndex and picker.SelectedIndex
        /// refer to the same team.
        /// </summary>
        List<Team> Teams { get; set; }
        int TeamIndex { get; set; }
        List<InjuryItem> InjuryItems { get; set; }


        public InjuryReserve() : base(true)
        {
            InitializeComponent();
            Render();
            SetGameController();

            btnInjury.FontAttributes = FontAttributes.Italic | FontAttributes.Bold;


            List<string> dlist = new List<string>();
            Teams = League.TeamList.Where(x => x.ID == UserTeam.ID || League.GetInjuredPlayers(x).Count > 0).
                OrderBy(x => x.CityName).ToList();

            // The page opens on the user's team, found by its position in the filtered, sorted
            // list.
            TeamIndex = Teams.IndexOf(UserTeam);

            foreach (Team team in Teams)
                dlist.Add(team.CityName);

            picker.ItemsSource = dlist;
            picker.SelectedIndex = TeamIndex;

            SetInjuredPlayers(UserTeam);
        }

        void SetGameController()
        {
            // Routes the controller trigger to the same tap handler that enables and focuses the
            // picker.
            Trigger = (left) => teamSelection.Tapped.Invoke();

            ButtonX = () =>
            {
                IGameController igb = GameControllerArray.Get();

                // Only rows whose exact runtime type is InjuryItem react to X, so the team
                // selector row at the top is ignored.
                if (igb != null && igb.GetType() == typeof(InjuryItem))
                {
                    InjuryItem injuryitem = (InjuryItem)igb;
                    injuryitem.GCButtonA();
                }
            };

            // Steps through Teams with wrap-around; with three teams, left from index 0 goes to 2
            // and right from 2 goes to 0.
            Shoulder = (left) =>
            {
                if (left)
                {
                    TeamIndex--;
                    if (TeamIndex < 0)
                        TeamIndex = Teams.Count - 1;
                }
                else
                {
                    TeamIndex++;
                    if (TeamIndex >= Teams.Count)
                        TeamIndex = 0;
                }
                picker.SelectedIndex = TeamIndex;
                SetInjuredPlayers(Teams[TeamIndex]);
            };

            LeftThumbStick = (x, y) =>
            {
                LayoutFactory.ScrollViewScroll(xLayout, stk, y);
            };


            // Row 0 is always the team selector, and SetInjuredPlayers keeps that row while
            // replacing every row below it.
            GameControllerArray.ScrollView = xLayout;

            GameControllerArray.AddRow(new List<IGameController> { teamSelection });
            GameControllerArray.SetActive(teamSelection);
        }

        public void SetInjuredPlayers(Team team)
        {
            InjuryItems = new List<InjuryItem>();
            // Drops the previous team's item rows but leaves the selector row in place.
            if (GameControllerArray.RowCount() > 1)
                GameControllerArray.RemoveRange(1, GameControllerArray.RowCount() - 1);

            injuryContainer.Children.Clear();
            foreach (Player player in League.GetInjuredPlayers(team))
            {
                InjuryItem ii = new InjuryItem();
                // Each item calls back into Refresh, which rebuilds the list for whichever team
                // TeamIndex points to.
                ii.Refresh = Refresh;
                ii.SetPlayer(player, team);
                injuryContainer.Children.Add(ii);
                GameControllerArray.AddRow(new List<IGameController> { ii });
                InjuryItems.Add(ii);
            }

            // Get Minor League Players
            if (League.GameConfig.MinorLeague)
            {
                // When minor leagues are on, the affiliate's injured players are added below the
                // main team's, each bound to the affiliate team.
                Team minor = League.GetTeam(team.Affiliate);
                foreach (Player player in League.GetInjuredPlayers(minor))
                {
                    InjuryItem ii = new InjuryItem();
                    ii.Refresh = Refresh;
                    ii.SetPlayer(player, minor);
                    injuryContainer.Children.Add(ii);
                    GameControllerArray.AddRow(new List<IGameController> { ii });
                    InjuryItems.Add(ii);
                }
            }

            GameControllerArray.SetActive(teamSelection);
            btnInjury.IsVisible = team.ID == UserTeam.ID;

            teamSelection.Text = team.CityName;
            // The button's final visibility depends only on whether the user's team has injured
            // players not on reserve, whatever team is shown.
            btnInjury.IsVisible = League.GetInjuredPlayersNotIR(UserTeam).Count() > 0;
        }

        public void Refresh()
        {
            SetInjuredPlayers(Teams[TeamIndex]);
        }

        public void Listener(int id)
        {
            Player player = League.GetPlayer(id, true);
            // Players on the roster get 1 and all others get -1.
            player.OnInjuryReserve = player.OnRoster ? 1 : -1;
            Refresh();
        }

        public override void SetColors()
        {
            btnInjury.BackgroundColor = Controller.GetPrimaryColor(UserTeam);

            Content.BackgroundColor = Theme.ContentColor;
        }

        public override void SetText()
        {
            Title = "Injury Reserve";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
        }

        public override void SetUniqueGestures()
        {
            base.SetUniqueGestures();

            teamSelection.Tapped += () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    picker.IsEnabled = true;
                    picker.Focus();
                });
            };

            picker.Unfocused += Picker_Unfocused;
            btnInjury.Clicked += BtnInjury_Clicked;
        }

        private void BtnInjury_Clicked(object sender, EventArgs e)
        {
            // The list is given its observer and built before it is pushed, so a selection there
            // reaches Listener.
            var injuryList = new Lists.InjuryList();
            injuryList.SetObserver(Listener);
            injuryList.Build();
            Controller.Push(injuryList);
        }

        private void Picker_Unfocused(object sender, FocusEventArgs e)
        {
            int i = picker.SelectedIndex;

            if (i >= 0)
            {
                TeamIndex = i;
                // The selected city name is looked up in the full league list, and the first team
                // with that name is shown.
                SetInjuredPlayers(League.TeamList.First(x => x.CityName == picker.SelectedItem.ToString()));
                picker.SelectedIndex = TeamIndex;
            }
        }

        public override void SetToolbar()
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The constructor fills InjuryItems before the page appears, and each item refreshes
            // its own display on return from another page.
            foreach (InjuryItem ii in InjuryItems)
                ii.Refresh();
        }
    }
}
