using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    /// <summary>
    /// Quick renaming, one team at a time. Names of the roster's own players are kept in memory
    /// and written to the namepack when the page is left; created players are rewritten in the
    /// custom player file at once.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NameEditor : HLMPage
    {
        private int TeamId { get; set; }

        public NameEditor(bool isFromGame = false) : base(false)
        {
            InitializeComponent();

            Render();

            // Index 0 is the free agents; the team names follow in the order of the team list.
            List<string> list = new List<string>();
            list.Add("Free Agent");
            foreach (Team team in League.TeamList.OrderBy(x => x.CityName))
            {
                list.Add(team.CityName);
            }
            picker.ItemsSource = list;

            Team tm = League.TeamList.OrderBy(x => x.CityName).First();
            if (isFromGame)
            {
                SetTeam(UserTeam.ID, UserTeam.CityName);
            }
            else
            {
                SetTeam(tm.ID, tm.CityName);
            }

            Build();
        }

        void SetTeam(int id, string name)
        {
            TeamId = id;
            btnTeam.Text = name;
        }

        void Build()
        {
            stkName.Children.Clear();
            GameControllerArray.ClearRows();
            GameControllerArray.ScrollView = svName;

            // 100 is not a team id; it stands for the "Free Agent" entry of the picker.
            List<Player> list;
            if (TeamId == 100)
            {
                list = League.GetFreeAgents();
            }
            else
            {
                list = League.GetCustomPlayerList().Where(x => x.TeamID == TeamId).ToList();
            }

            foreach (Player p in list.OrderBy(x => x.LastName))
            {
                Player player = p;
                StackLayout row = new StackLayout()
                {
                    BackgroundColor = Theme.ItemColor,
                    Padding = 5,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                TextField tfFirst = new TextField() { HorizontalOptions = LayoutOptions.FillAndExpand };
                tfFirst.Build("");
                tfFirst.Text = player.FirstName;
                tfFirst.SetColors();
                TextField tfLast = new TextField() { HorizontalOptions = LayoutOptions.FillAndExpand };
                tfLast.Build("");
                tfLast.Text = player.LastName;
                tfLast.SetColors();

                Action save = () => SaveName(player, tfFirst, tfLast);
                tfFirst.OnUnfocused = save;
                tfLast.OnUnfocused = save;

                row.Children.Add(tfFirst);
                row.Children.Add(tfLast);
                stkName.Children.Add(row);

                GameControllerArray.AddRow(new List<IGameController>() { tfFirst, tfLast });
            }
            GameControllerArray.AddRow(new List<IGameController>() { btnTeam });
            GameControllerArray.SetActive(0, 0);
        }

        /// <summary>
        /// Empty names are refused and the field goes back to the current name. Semicolons are
        /// the field separator of the roster files, so they are removed.
        /// </summary>
        void SaveName(Player player, TextField tfFirst, TextField tfLast)
        {
            string first = (tfFirst.Text ?? "").Replace(";", "").Trim();
            string last = (tfLast.Text ?? "").Replace(";", "").Trim();
            if (first == "" || last == "")
            {
                tfFirst.Text = player.FirstName;
                tfLast.Text = player.LastName;
                return;
            }
            if (first == player.FirstName && last == player.LastName) return;

            player.FirstName = first;
            player.LastName = last;
            if (player.Custom || player.Edited)
            {
                League.ActiveRoster.SaveName(player.ID + ";" + first + ";" + last, true);
                // An edited player is listed as a copy of its edited line, so that line is read
                // again for the namepack written on leaving.
                if (player.Edited) League.LoadCustomPlayer();
            }
        }

        public override void SetColors()
        {
            btnTeam.BackgroundColor = Theme.HLMRed;
            btnTeam.TextColor = Color.White;
            xLayout.BackgroundColor = Theme.ContentColor;
        }

        public override void SetText()
        {
            Title = "Name Editor";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
            btnTeam.OnClick = () => picker.Focus();
            picker.Unfocused += Picker_Unfocused;
        }

        async void Picker_Unfocused(object sender, FocusEventArgs e)
        {
            if (picker.SelectedItem != null)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new LANTALIO.Notifications.WaitingNotification(""), true);

                Team t = League.TeamList.FirstOrDefault(x => x.CityName == picker.SelectedItem.ToString());
                if (t != null)
                {
                    SetTeam(t.ID, t.CityName);
                }
                else
                {
                    SetTeam(100, picker.SelectedItem.ToString());
                }
                Build();

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            }
        }

        public override void SetToolbar()
        {
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Names of the roster's own players are only held in memory until this save.
            League.ActiveRoster.SaveNamepack();
        }
    }
}
